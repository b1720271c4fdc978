/*
 * Caches shell icons by file extension, turning each one into a WPF BitmapImage and adding it to
 * lists owned by the caller. Each new extension takes two consecutive slots: the plain icon, and
 * the variant fetched with the flag set to true, which is the one returned when bLink is set. In
 * two-size mode a small list and a large list are filled in step, so one index addresses both as
 * long as they start with equal counts. Folders share the cache under the empty-string key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Windows.Media.Imaging;

namespace DmsNetCommon.IconHelper
{
  #region Overview
  //  The 24-bit Colors pixel icon takes a lots of space than 16-bit pixel icon. For a high
  // color vision you need to add the following piece of code which sales with getting
  // the correct format. This methods allow you to set the color format
  // COLOR16
  // Four bits for each RGB color 
  // and 
  //COLOR32 
  //Eight bits for each RGB color. 
  //
  //  Also, the following code can be useful in displaying a list of icons.
  //Example of using of using 32Bit color 
  //And resizing of the image.
  #endregion

  public class IconListManager2
  {
	  private IconReader.IconSize _iconSize;
    /// <summary>
    /// Maps an upper-cased extension to the index of its first slot; the empty string stands for
    /// the folder icon.
    /// </summary>
    private Hashtable _extensionList = new Hashtable();
    /// <summary>
    /// Holds the caller's own list instances, so the images added here appear in the lists the
    /// caller passed in.
    /// </summary>
    private ArrayList _imageLists = new ArrayList();

    public IconListManager2(List<BitmapImage> imageList, IconReader.IconSize iconSize)
    {
      _imageLists.Add(imageList);
      _iconSize = iconSize;
    }

    public IconListManager2(List<BitmapImage> smallImageList, List<BitmapImage> largeImageList)
    {
      _imageLists.Add(smallImageList);
      _imageLists.Add(largeImageList);
      ManageBothSizes = true;
    }

    private bool ManageBothSizes = false;

    private void AddExtension(string Extension, int ImageListPosition)
    {
      _extensionList.Add(Extension, ImageListPosition);
    }

    public int AddFileIcon(string filePath, bool bLink)
    {
      // The key is the text after the last dot, upper-cased so that matching ignores case:
      // "report.pdf" gives "PDF". A path with no dot uses the whole path as its key.
      System.String[] splitted = filePath.Split(new[] { '.' });
      System.String newString = (String)splitted.GetValue((splitted.GetUpperBound(0)));
      if (_extensionList.ContainsKey(newString.ToUpper()))
      {
        // A cached extension returns its stored slot, plus 1 for the link variant.
        return ((int)_extensionList[newString.ToUpper()]) + (bLink ? 1 : 0);
      }
      // New icons are appended at the current end: with 4 images already in the list, slots 4 and
      // 5 are used and the call returns 4, or 5 when bLink is set.
      int pos = (_imageLists[0] as List<BitmapImage>).Count;
      if (ManageBothSizes)
      {
        (_imageLists[0] as List<BitmapImage>).Add(ImageToBitmapImage(IconReader.GetFileIcon(filePath, IconReader.IconSize.Small, false), true));
        (_imageLists[0] as List<BitmapImage>).Add(ImageToBitmapImage(IconReader.GetFileIcon(filePath, IconReader.IconSize.Small, true), true));
        (_imageLists[1] as List<BitmapImage>).Add(ImageToBitmapImage(IconReader.GetFileIcon(filePath, IconReader.IconSize.Large, false), false));
        (_imageLists[1] as List<BitmapImage>).Add(ImageToBitmapImage(IconReader.GetFileIcon(filePath, IconReader.IconSize.Large, true), false));
      }
      else
      {
        (_imageLists[0] as List<BitmapImage>).Add(ImageToBitmapImage(IconReader.GetFileIcon(filePath, _iconSize, false), null));
        (_imageLists[0] as List<BitmapImage>).Add(ImageToBitmapImage(IconReader.GetFileIcon(filePath, _iconSize, true), null));
      }
      AddExtension(newString.ToUpper(), pos);
      return pos + (bLink ? 1 : 0);
    }

    /// <summary>
    /// The icon goes through a 32-bit ImageList to be drawn at the target size (16, 32, or the
    /// numeric value of _iconSize when IsSmall is null), then is encoded as PNG into a memory
    /// stream.
    /// </summary>
    private BitmapImage ImageToBitmapImage(Icon icon, bool? IsSmall)
    {
      ImageList imageList = new ImageList();
      imageList.ColorDepth = ColorDepth.Depth32Bit;
      if (IsSmall == true)
        imageList.ImageSize = new Size(16, 16);
      else if (IsSmall == false)
        imageList.ImageSize = new Size(32, 32);
      else
        imageList.ImageSize = new Size((int)_iconSize, (int)_iconSize);

      imageList.Images.Add(icon);
      Image image = imageList.Images[0];
      BitmapImage bitmapImage = new BitmapImage();
      if (image != null)
      {
        using (MemoryStream stream = new MemoryStream())
        {
          image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
          stream.Seek(0, SeekOrigin.Begin);
          bitmapImage.BeginInit();
          // OnLoad reads the whole stream during EndInit, so the image stays usable after the
          // using block disposes the stream.
          bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
          bitmapImage.StreamSource = stream;
          bitmapImage.EndInit();
        }
      }
      return bitmapImage;
    }

    public int AddFolderIcon(bool bLink)
    {
      // The folder icon is fetched once and then served from the same cache as file extensions,
      // under the empty-string key.
      if (_extensionList.ContainsKey(""))
      {
        return ((int)_extensionList[""]) + (bLink ? 1 : 0);
      }

      int pos = (_imageLists[0] as List<BitmapImage>).Count;
      if (ManageBothSizes)
      {
        (_imageLists[0] as List<BitmapImage>).Add(ImageToBitmapImage(IconReader.GetFolderIcon(IconReader.IconSize.Small, IconReader.FolderType.Closed, false), true));
        (_imageLists[0] as List<BitmapImage>).Add(ImageToBitmapImage(IconReader.GetFolderIcon(IconReader.IconSize.Small, IconReader.FolderType.Closed, true), true));
        (_imageLists[1] as List<BitmapImage>).Add(ImageToBitmapImage(IconReader.GetFolderIcon(IconReader.IconSize.Large, IconReader.FolderType.Closed, false), false));
        (_imageLists[1] as List<BitmapImage>).Add(ImageToBitmapImage(IconReader.GetFolderIcon(IconReader.IconSize.Large, IconReader.FolderType.Closed, true), false));
      }
      else
      {
        (_imageLists[0] as List<BitmapImage>).Add(ImageToBitmapImage(IconReader.GetFolderIcon(_iconSize, IconReader.FolderType.Closed, false), true));
        (_imageLists[0] as List<BitmapImage>).Add(ImageToBitmapImage(IconReader.GetFolderIcon(_iconSize, IconReader.FolderType.Closed, true), true));
      }

      AddExtension("", pos);
      return pos + (bLink ? 1 : 0);
    }
  }
}
