/*
 * Extends ProgressData with the settings of one upload as plain properties that callers fill in
 * and read.
 */
using System.Collections.Generic;
using DmsNetCommon.Forms;

namespace GoogleDrive
{
 public class UploadProgressData : ProgressData
 {
    public string SourceFile { get; set; }
    public string DestinationFile { get; set; }
    /// <summary>
    /// Starts as null until a caller assigns a list.
    /// </summary>
    public List<string> Parents { get; set; }
    public bool UploadModeCreate { get; set; }
    public string FileID { get; set; }
 }
}
