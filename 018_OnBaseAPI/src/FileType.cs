using System;
using System.Linq;

namespace OnBaseAPI
{
	/// 	<summary>
	/// 		The FileType class defines a type of document, i.e. .txt, .html, .pdf, etc..
	/// 		Each FileType has a name that is used to identify it on the screen and a mime-type 	
	///			equivalent identifier in which documents of this type can be viewed.
	///			This is also the class used to define a rendition (a plain text document) that 
	///			is returned from the server when a rendition is requested.
	///	</summary>
	public class FileType : IIdentifierKey
	{
		public FileType()
		{
		}
		
		public FileType(long id, string name, string displayType, string extension, string mime)
		{
			this.ID = id;
			this.Name = name;
            this.DisplayType = displayType;
			this.Extension = extension;
			// A null mime argument throws here.
			this.MimeType = mime.Trim();
 		}
		
		public bool IsPdf
		{
			get {
				// Case-insensitive, so "PDF" and "Pdf" also count; the extension must not include
				// a leading dot.
				return String.Compare(this.Extension,"pdf",true) == 0;
			}
		}

        public bool IsImage
        {
            get
            {
                return String.Compare(this.DisplayType, "Image", true) == 0;
            }
        }


        public long ID { get; private set; }
        public string Name { get; private set; }
        public string DisplayType { get; private set; }
        public string Extension { get; private set; }
        public string MimeType { get; private set; }


        public override string ToString()
        {
            return Name;
        }

	}

	public class FileTypeList : KeyedList<FileType> { }
  
}
