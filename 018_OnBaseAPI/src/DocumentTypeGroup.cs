/*
 * Pairs a document type group's ID with its name, which ToString returns. DocumentTypeGroupList
 * keys these groups by ID.
 */
using System.Runtime.Serialization;
namespace OnBaseAPI
{
    [DataContract]

    public class DocumentTypeGroup : IIdentifierKey
    {
        public DocumentTypeGroup() { }

		public DocumentTypeGroup(long id,  string  name)
		{
			this.ID = id;
			this.Name = name;
		}

        public long ID { get; private set; }
        public string Name { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }

    public class DocumentTypeGroupList : KeyedList<DocumentTypeGroup> { }
}
