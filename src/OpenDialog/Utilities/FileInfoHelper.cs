/*
 * Turns Windows shell icons into WPF images and gives a file's shell type name. Icons come either
 * by index from a system DLL via ExtractIconEx or per file path via SHGetFileInfo. Each native
 * icon handle is converted to a bitmap first and destroyed afterwards. Results can be cached in
 * two static dictionaries, one for small and one for large icons. Both key most files by their
 * lower-case extension, so all ".pdf" files share one entry, but key .exe, .ico, extensionless and
 * shortcut files by full path; the folder icon sits under the fixed key "!!!".
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace VelnoLin.Fundamentals.UI.Controls.OpenDialog.Utilities
{
    internal static class FileInfoHelper
    {
        /// <summary>
        /// Small-icon cache, shared by GetSmallImage, GetImage(string, bool) and GetFolderImage, so
        /// whichever of them fills a key first serves the others.
        /// </summary>
        private static IDictionary<string, ImageSource> _cache = new Dictionary<string, ImageSource>();

        /// <summary>
        /// The large icons under the same path and extension keys, so a small one is never
        /// returned for them.
        /// </summary>
        private static IDictionary<string, ImageSource> _largeCache = new Dictionary<string, ImageSource>();

        /// <summary>
        /// P/Invoke declarations and the flag constants combined by bitwise OR in the shell calls
        /// below.
        /// </summary>
        internal class Win32
        {
            public const uint FileAttributeNormal = 0x00000080;
            public const uint FileAttributeDirectory = 0x00000010;
            public const uint ShgfiTypename = 0x000000400;

            /// <summary>
            /// Makes SHGetFileInfo work from the passed attributes and the name's extension without
            /// opening the file, so the path need not exist.
            /// </summary>
            public const uint ShgfiUsefileattributes = 0x000000010;
            internal const uint ShgfiSysiconindex = 0x00004000;
            internal const int IldTransparent = 0x00000001;
            internal const uint ShgfiIcon = 0x000000100;
            /// <summary>
            /// Zero, so a large icon is what SHGetFileInfo gives when the small-icon bit is absent.
            /// </summary>
            internal const uint ShgfiLargeicon = 0x000000000;
            internal const uint ShgfiSmallicon = 0x000000001;

            /// <summary>
            /// Fills the passed structure; with the system-icon-index flag its return value is the
            /// system image list handle.
            /// </summary>
            [DllImport("shell32.dll")]
            internal static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref Shfileinfo psfi, uint cbSizeFileInfo, uint uFlags);

            /// <summary>
            /// Extracts nIcons icons starting at nIconIndex, writing the large and small handles
            /// into the two ref arguments.
            /// </summary>
            [DllImport("shell32.dll", CharSet = CharSet.Auto)]
            internal static extern int ExtractIconEx(
                string stExeFileName,
                int nIconIndex,
                ref IntPtr phiconLarge,
                ref IntPtr phiconSmall,
                int nIcons);

            [DllImport("comctl32.dll", SetLastError = true)]
            internal static extern IntPtr ImageList_GetIcon(IntPtr himl, int i, int flags);

            [DllImport("user32.dll")]
            internal static extern bool DestroyIcon(IntPtr hIcon);
        }

        /// <summary>
        /// Sequential layout mirrors the native SHFILEINFO; 260 and 80 are its fixed character
        /// buffers, and the size is passed through Marshal.SizeOf.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct Shfileinfo
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)] public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)] public string szTypeName;
        }

        internal static ImageSource GetComputerImage(bool large)
        {
            return GetImage("shell32.dll", 15, large);
        }

        internal static ImageSource GetFavoritesImage(bool large)
        {
            return GetImage("shell32.dll", 43, large);
        }

        /// <summary>
        /// Cached under "!!!" at whichever size was first asked for; after that the large argument
        /// has no effect.
        /// </summary>
        internal static ImageSource GetFolderImage(bool large)
        {
            if (_cache.ContainsKey("!!!"))
                return _cache["!!!"];

            ImageSource img = GetImage("shell32.dll", 4, large);
            _cache.Add("!!!", img);
            return img;
        }

        internal static ImageSource GetNetworkNeighborhoodImage(bool large)
        {
            return GetImage("shell32.dll", 17, large);
        }

        internal static ImageSource GetWarningImage(bool large)
        {
            return GetImage("user32.dll", 1, large);
        }

        internal static ImageSource GetQuestionImage(bool large)
        {
            return GetImage("user32.dll", 2, large);
        }

        internal static ImageSource GetErrorImage(bool large)
        {
            return GetImage("user32.dll", 3, large);
        }

        internal static ImageSource GetInformationImage(bool large)
        {
            return GetImage("user32.dll", 4, large);
        }

        internal static ImageSource GetLibrariesImage(bool large)
        {
            return GetImage("imageres.dll", 202, large);
        }

        /// <summary>
        /// Extracts one icon at both sizes, converts only the requested one, then destroys both
        /// handles, so no native icon outlives the call.
        /// </summary>
        private static ImageSource GetImage(string file, int index, bool large)
        {
            IntPtr iconSmall = IntPtr.Zero;
            IntPtr iconLarge = IntPtr.Zero;

            Win32.ExtractIconEx(file, index, ref iconLarge, ref iconSmall, 1);

            ImageSource icon = large ? GetImage(iconLarge) : GetImage(iconSmall);

            Win32.DestroyIcon(iconLarge);
            Win32.DestroyIcon(iconSmall);

            return icon;
        }

        /// <summary>
        /// With useCache, the lookup order is full-path key, extension key, then the folder check;
        /// only on a miss is the shell asked. Example: "C:\x\Report.PDF" looks up ".pdf", and after
        /// the first call every other PDF returns that entry.
        /// </summary>
        internal static ImageSource GetSmallImage(string filename, bool useCache)
        {
            // Lower-cased so ".PDF" and ".pdf" share one entry; a name without an extension gives
            // an empty string.
            string ext = Path.GetExtension(filename).ToLower();

            if (useCache)
            {
                if (_cache.ContainsKey(filename))
                    return _cache[filename];

                if (_cache.ContainsKey(ext))
                    return _cache[ext];

                // The first step that touches the disk, so a path that does not exist throws here.
                // It is needed because the shell call below passes normal-file attributes and
                // would not yield a folder icon.
                if ((File.GetAttributes(filename) & FileAttributes.Directory) == FileAttributes.Directory && !ShortcutHelper.IsShortcut(filename))
                {
                    if (_cache.ContainsKey("!!!"))
                        return _cache["!!!"];

                    ImageSource image = GetFolderImage(false);
                    // Indexer rather than Add, because GetFolderImage has just stored this key and
                    // Add would throw on the duplicate.
                    _cache["!!!"] = image;

                    return image;
                }
            }

            Shfileinfo shinfo = new Shfileinfo();

            // The return value is ignored; the icon handle arrives in shinfo.hIcon and is
            // destroyed right after conversion.
            Win32.SHGetFileInfo(filename, Win32.FileAttributeNormal, ref shinfo, (uint)Marshal.SizeOf(shinfo), Win32.ShgfiUsefileattributes | Win32.ShgfiSmallicon | Win32.ShgfiIcon);
            var icon = GetImage(shinfo.hIcon);
            Win32.DestroyIcon(shinfo.hIcon);

            if (useCache)
            {
                // These kinds are keyed by full path so two such files never share one cached
                // icon; all others share their extension's entry.
                if(ext == ".exe" || ext == ".ico" || ext == String.Empty || ShortcutHelper.IsShortcut(filename))
                    _cache.Add(filename, icon);
                else
                    _cache.Add(ext, icon);
            }

            return icon;
        }

        /// <summary>
        /// Same lookup and caching rules as GetSmallImage, with the same keys in the large icons'
        /// cache, but asks for the large icon.
        /// </summary>
        internal static ImageSource GetLargeImage(string filename, bool useCache)
        {
            string ext = Path.GetExtension(filename).ToLower();

            if (useCache)
            {
                if (_largeCache.ContainsKey(filename))
                    return _largeCache[filename];

                if (_largeCache.ContainsKey(ext))
                    return _largeCache[ext];

                if ((File.GetAttributes(filename) & FileAttributes.Directory) == FileAttributes.Directory && !ShortcutHelper.IsShortcut(filename))
                {
                    if (_cache.ContainsKey("!!!"))
                        return _cache["!!!"];

                    ImageSource image = GetFolderImage(false);
                    _cache["!!!"] = image;

                    return image;
                }
            }

            Shfileinfo shinfo = new Shfileinfo();

            // Same call as in GetSmallImage, with the small-icon flag swapped for ShgfiLargeicon.
            Win32.SHGetFileInfo(filename, Win32.FileAttributeNormal, ref shinfo, (uint)Marshal.SizeOf(shinfo), Win32.ShgfiUsefileattributes | Win32.ShgfiLargeicon | Win32.ShgfiIcon);
            var icon = GetImage(shinfo.hIcon);
            Win32.DestroyIcon(shinfo.hIcon);

            if (useCache)
            {
                if (ext == ".exe" || ext == ".ico" || ext == String.Empty || ShortcutHelper.IsShortcut(filename))
                    _largeCache.Add(filename, icon);
                else
                    _largeCache.Add(ext, icon);
            }

            return icon;
        }

        /// <summary>
        /// Any exception in the conversion, for example from an invalid or zero handle, yields null
        /// instead of propagating.
        /// </summary>
        private static ImageSource GetImage(IntPtr hIcon)
        {
            try
            {
                return Imaging.CreateBitmapSourceFromHIcon(Icon.FromHandle(hIcon).Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Same cache rules and keys as GetSmallImage, sharing its dictionary, but draws the icon
        /// from the system image list by index instead of taking a handle from SHGetFileInfo.
        /// </summary>
        internal static ImageSource GetImage(string filename, bool useCache)
        {
            string ext = Path.GetExtension(filename).ToLower();

            if (useCache)
            {
                if (_cache.ContainsKey(filename))
                    return _cache[filename];

                if (_cache.ContainsKey(ext))
                    return _cache[ext];

                if ((File.GetAttributes(filename) & FileAttributes.Directory) == FileAttributes.Directory && !ShortcutHelper.IsShortcut(filename))
                {
                    if (_cache.ContainsKey("!!!"))
                        return _cache["!!!"];

                    ImageSource image = GetFolderImage(false);
                    _cache["!!!"] = image;

                    return image;
                }
            }

            Shfileinfo shinfo = new Shfileinfo();

            // Asks only for the index in the system small-icon list; h is that list's handle.
            var h = Win32.SHGetFileInfo(filename, Win32.FileAttributeNormal, ref shinfo, (uint)Marshal.SizeOf(shinfo), Win32.ShgfiUsefileattributes | Win32.ShgfiSysiconindex | Win32.ShgfiSmallicon);
            // Draws the indexed entry with the transparent flag, giving a new icon handle that
            // must be destroyed below.
            var hIcon = Win32.ImageList_GetIcon(h, shinfo.iIcon, Win32.IldTransparent);

            var icon = GetImage(hIcon);

            // Freed only after GetImage has built the bitmap from it. The image list is the
            // system's and stays.
            Win32.DestroyIcon(hIcon);

            if (useCache)
            {
                if (ext == ".exe" || ext == ".ico" || ext == String.Empty || ShortcutHelper.IsShortcut(filename))
                    _cache.Add(filename, icon);
                else
                    _cache.Add(ext, icon);
            }

            return icon;
        }

        /// <summary>
        /// With the use-attributes flag, the type name comes from the extension and normal-file
        /// attributes, so the file need not exist.
        /// </summary>
        internal static string GetFileType(string filename)
        {
            Shfileinfo shinfo = new Shfileinfo();
            Win32.SHGetFileInfo(filename, Win32.FileAttributeNormal, ref shinfo, (uint)Marshal.SizeOf(shinfo),
                Win32.ShgfiUsefileattributes | Win32.ShgfiTypename);

            return shinfo.szTypeName;
        }
    }
}
