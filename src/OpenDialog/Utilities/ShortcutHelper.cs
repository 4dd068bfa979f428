/*
 * Checks whether a file is a shell link by asking the Shell automation object about the item's
 * IsLink. A path for which File.Exists is false, which includes directories, returns false without
 * creating any COM object. Each call creates a new Shell instance, and any COM failure also gives
 * false.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Shell32;

namespace VelnoLin.Fundamentals.UI.Controls.OpenDialog.Utilities
{
    internal static class ShortcutHelper
    {
        internal static bool IsShortcut(string path)
        {
            if (!File.Exists(path))
                return false;

            string directory = Path.GetDirectoryName(path);
            string fileName = Path.GetFileName(path);

            try
            {
                // The COM class is resolved by its CLSID and created late-bound, then cast to the
                // Shell interface from the Shell32 interop.
                Type shellAppType = Type.GetTypeFromCLSID(new Guid("13709620-C279-11CE-A49E-444553540000"));
                Shell shell = (Shell)Activator.CreateInstance(shellAppType);
                Folder folder = shell.NameSpace(directory);
                // ParseName gives null when the name is not found in the folder, which falls
                // through to false.
                FolderItem folderItem = folder.ParseName(fileName);

                if (folderItem != null)
                    return folderItem.IsLink;
            }
            catch
            {
                //same as return false
            }

            return false;
        }
    }
}
