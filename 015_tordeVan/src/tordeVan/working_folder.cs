using System.Diagnostics;
using DmsNetCommon;

namespace tordeVan
{
    /// <summary>
    /// The local working copies of server documents: each one in a folder of its own under the
    /// recent documents folder, so that closing the document can remove the folder with it.
    /// </summary>
    public static class working_folder
    {
        private const int LogID = 1;

        /// <summary>
        /// For "Memo", "pdf", number 123 and version 2 this gives
        /// "&lt;recent docs folder&gt;\&lt;guid&gt;\Memo(123.2).pdf"; the folder is created, the file is not.
        /// </summary>
        public static string get_new_localfilename(TraceSource_decorated log, string database, string workspace, string name, string ext, string number, string version)
        {
            string fp = Document.generate_temp_file(Document.generate_file_name(name, number, version, ext));
            log.TraceEvent(TraceEventType.Information, LogID, string.Format("working copy of {0}!{1}.{2} ({3}): {4}", database, number, version, workspace, fp));
            return fp;
        }
    }
}
