/*
 * Pairs a Document with a version number. The document is fixed at construction, and the number
 * can change later.
 */
using System;
using System.Collections.Generic;

namespace OnBaseAPI
{
    public class DocumentVersion
    {
        public Document Document { get; private set; }
        public int Version { get; set; }

        public DocumentVersion(Document d, int version)
        {
            this.Document = d;
            this.Version = version;
        }
    }

    public class DocumentVersionList : List<DocumentVersion>
    {

    }
}
