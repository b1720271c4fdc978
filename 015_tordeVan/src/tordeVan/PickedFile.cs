/*
 * Carries the ID, name, extension and version of a chosen file as read-only values; the
 * parameterless constructor leaves all four null.
 */
namespace tordeVan
{
    public class PickedFile
    {
        protected string id_;
        protected string name_;
        protected string ext_;
        protected string ver_;

        public PickedFile()
        {
        }

        public PickedFile(string id, string name, string ext, string version)
        {
            id_ = id;
            name_ = name;
            ext_ = ext;
            ver_ = version;
        }

        public string ID
        {
            get { return id_; }
        }

        public string Name
        {
            get { return name_; }
        }

        public string Ext
        {
            get { return ext_; }
        }
        public string Ver
        {
            get { return ver_; }
        }
    }
}
