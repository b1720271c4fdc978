/*
 * Wraps the ID of a chosen location, fixed at construction and exposed read-only.
 */
namespace tordeVan
{
    public class PickedLocation
    {
        protected string id_;

        public PickedLocation(string id)
        {
            id_ = id;
        }

        public string ID
        {
            get { return id_; }
        }
    }
}
