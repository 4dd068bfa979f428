/*
 * Resolves a KnownFolder to its path. The enum value is looked up in a static table of shell
 * known-folder GUIDs, then shell32's SHGetKnownFolderPath is called. A failure HRESULT becomes a
 * managed exception, and the returned string buffer is freed in every case.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace VelnoLin.Fundamentals.UI.Controls.OpenDialog.Helper
{
    /// <summary>
    /// Resolves a <see cref="KnownFolder"/> to its path through the Windows shell.
    /// </summary>
    public static class KnownFolders
    {
        /// <summary>
        /// Holds eleven entries; any KnownFolder value not listed throws KeyNotFoundException at
        /// the lookup, before the shell is called.
        /// </summary>
        private static readonly Dictionary<KnownFolder, Guid> _knownFolderIds = new Dictionary<KnownFolder, Guid>
        {
            { KnownFolder.Contacts, new Guid("56784854-C6CB-462B-8169-88E350ACB882") },
            { KnownFolder.Desktop, new Guid("B4BFCC3A-DB2C-424C-B029-7FE99A87C641") },
            { KnownFolder.Documents, new Guid("FDD39AD0-238F-46AF-ADB4-6C85480369C7") },
            { KnownFolder.Downloads, new Guid("374DE290-123F-4565-9164-39C4925E467B") },
            { KnownFolder.Favorites, new Guid("1777F761-68AD-4D8A-87BD-30B759FA33DD") },
            { KnownFolder.Links, new Guid("BFB9D5E0-C6A9-404C-B2B2-AE6DB6AF4968") },
            { KnownFolder.Music, new Guid("4BD8D571-6D19-48D3-BE97-422220080E43") },
            { KnownFolder.Pictures, new Guid("33E28130-4E1E-4676-835A-98395C3BC3BB") },
            { KnownFolder.SavedGames, new Guid("4C5C32FF-BB9D-43B0-B5B4-2D72E54EAAA4") },
            { KnownFolder.SavedSearches, new Guid("7D1D3A04-DEBB-4115-95CF-2F29DA2920DA") },
            { KnownFolder.Videos, new Guid("18989B1D-99B5-455B-841C-AB7C74E4DDFC") }
        };

        /// <summary>
        /// LPStruct passes the Guid as a pointer to a GUID, which is how the native function takes
        /// the folder id.
        /// </summary>
        [DllImport("shell32.dll")]
        private static extern int SHGetKnownFolderPath([MarshalAs(UnmanagedType.LPStruct)] Guid rfid, uint dwFlags, IntPtr hToken, out IntPtr ppszPath);

        /// <summary>
        /// Returns the folder's current path; a failed shell call throws.
        /// </summary>
        public static string GetPath(KnownFolder knownFolder)
        {
            // Flags 0 asks for default behaviour; a zero token means the current user's folder.
            int result = SHGetKnownFolderPath(_knownFolderIds[knownFolder], 0, IntPtr.Zero, out IntPtr outPath);
            try
            {
                // Throws only for failure HRESULTs; success codes fall through. The finally block
                // runs either way.
                Marshal.ThrowExceptionForHR(result);
                // Copies the UTF-16 text into a managed string, so freeing the native buffer
                // afterwards leaves the result intact.
                return Marshal.PtrToStringUni(outPath);
            }
            finally
            {
                // The shell allocates the string with CoTaskMemAlloc, even on failure, so the
                // caller frees it.
                Marshal.FreeCoTaskMem(outPath);
            }
        }
    }
}
