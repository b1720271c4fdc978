/*
 * Data holders for a template and its documents, as listed by GetTemplates(); TemplateBrowseInfo
 * fixes its Id and Name at construction.
 */
using System.Collections.Generic;

namespace SD
{
    public class DocumentInfo
    {
        public string Description { get; set; }
        public string DocumentMessage { get; set; }
        public string Filename { get; set; }
        public string Id { get; set; }
        public string Name { get; set; }
        public string Thumbnail { get; set; }

        /// <summary>
        /// Takes name before id, unlike the property order, so argument positions must be matched
        /// with care.
        /// </summary>
        public DocumentInfo(string name, string id, string description, string message, string filename, string thumbnail) {
            this.Name = name;
            this.Id = id;
            this.Description = description;
            this.DocumentMessage = message;
            this.Filename = filename;
            this.Thumbnail = thumbnail;
        }
    }

    public class TemplateBrowseInfo
    {
        public string Id { get; }

        public string Name { get; }

        /// <summary>
        /// Public mutable field that holds the same list reference passed to the constructor, not a
        /// copy.
        /// </summary>
        public List<DocumentInfo> Documents;

        public TemplateBrowseInfo(string id, string name, List<DocumentInfo> docs) {
            this.Id = id;
            this.Name = name;
            this.Documents = docs;
        }
    }
}
