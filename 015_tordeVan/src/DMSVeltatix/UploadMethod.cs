/*
 * Enum, tagged with a GUID, choosing how an upload is saved.
 */
namespace DMSVeltatix
{
    [System.Runtime.InteropServices.GuidAttribute("EBF4A2F8-F16B-4C79-BFE1-388935DEAD86")]
    public enum UploadMethod
    {
        SAVE_NEW_DOC,
        SAVE_NEW_DOC_RELATED,
        SAVE_NEW_VERSION,
    }
}
