using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace DmsNetCommon.IconHelper
{
  /// <summary>
  /// Reads the shell's icons for a file type (by the name's extension; the file need not exist)
  /// and for a folder. An IconSize value is the side in pixels.
  /// </summary>
  public static class IconReader
  {
    /// <summary>
    /// Each value is the icon's side in pixels. GetIcon maps Small to the shell's small icon and
    /// every other value to the large one.
    /// </summary>
    public enum IconSize { Small = 16, Large = 32 }
    public enum FolderType { Open, Closed }

    public static Icon GetFileIcon(string name, IconSize size, bool linkOverlay)
    {
      return GetIcon(name, FILE_ATTRIBUTE_NORMAL, SHGFI_ICON | SHGFI_USEFILEATTRIBUTES, size, linkOverlay);
    }

    public static Icon GetFolderIcon(IconSize size, FolderType folderType, bool linkOverlay)
    {
      uint flags = SHGFI_ICON | SHGFI_USEFILEATTRIBUTES | (folderType == FolderType.Open ? SHGFI_OPENICON : 0);
      // The name only carries the request. With SHGFI_USEFILEATTRIBUTES and the directory
      // attribute, the shell returns the generic folder icon whatever the name.
      return GetIcon("folder", FILE_ATTRIBUTE_DIRECTORY, flags, size, linkOverlay);
    }

    private static Icon GetIcon(string name, uint attributes, uint flags, IconSize size, bool linkOverlay)
    {
      if (linkOverlay) flags |= SHGFI_LINKOVERLAY;
      // SHGFI_LARGEICON is zero, so only the small size adds a bit to the flags.
      flags |= size == IconSize.Small ? SHGFI_SMALLICON : SHGFI_LARGEICON;
      SHFILEINFO info = new SHFILEINFO();
      SHGetFileInfo(name, attributes, ref info, (uint)Marshal.SizeOf(info), flags);
      // The shell's handle is copied, so it can be destroyed here.
      Icon icon = (Icon)Icon.FromHandle(info.hIcon).Clone();
      DestroyIcon(info.hIcon);
      return icon;
    }

    /// <summary>
    /// SHGFI_USEFILEATTRIBUTES and FILE_ATTRIBUTE_DIRECTORY share the value 0x10 but travel in
    /// different arguments, flags and attributes.
    /// </summary>
    private const uint SHGFI_ICON = 0x100, SHGFI_LARGEICON = 0x0, SHGFI_SMALLICON = 0x1, SHGFI_OPENICON = 0x2;
    private const uint SHGFI_LINKOVERLAY = 0x8000, SHGFI_USEFILEATTRIBUTES = 0x10;
    private const uint FILE_ATTRIBUTE_DIRECTORY = 0x10, FILE_ATTRIBUTE_NORMAL = 0x80;

    /// <summary>
    /// The struct and the import must both be Unicode, so that the wide SHGetFileInfo fills these
    /// strings as UTF-16.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    private struct SHFILEINFO
    {
      public IntPtr hIcon;
      public int iIcon;
      public uint dwAttributes;
      /// <summary>
      /// Marshal.SizeOf counts these fixed buffers, so cbFileInfo matches the layout the shell
      /// writes.
      /// </summary>
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)] public string szDisplayName;
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)] public string szTypeName;
    }

    [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
    private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

    [DllImport("user32.dll")]
    private static extern bool DestroyIcon(IntPtr hIcon);
  }
}
