/*
 * Abstracts looking up strings and bitmaps by resource name.
 */
using System;
using System.Drawing;

namespace DmsNetCommon
{
    #region interfaces 

    public interface IResourceLoader
    {
        String GetString(String resName);
        Bitmap GetBitmap(String resName);
    }

    #endregion
}
