/*
 * Holds a download's file id and destination alongside the inherited ProgressData fields.
 */
using DmsNetCommon.Forms;

namespace GoogleDrive
{
 public class DownloadProgressData : ProgressData
 {
   public string FileId { get; set; }
   public string Destination{get; set;}
 }
}
