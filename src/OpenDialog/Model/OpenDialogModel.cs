/*
 * Builds the "Computer" root of a folder tree and fills its children on demand. The constructor
 * creates the root with its name and a small computer icon. Each GetComputer call lists one item
 * per ready drive, then one per enabled known folder (Desktop, Documents, Downloads, Pictures, in
 * that order), and replaces the root's children with that list, so repeated calls do not pile up
 * entries. Each builder catches its own exceptions, writes them to the console and returns null,
 * so one failing drive or folder is left out instead of aborting the list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using VelnoLin.Fundamentals.UI.Controls.OpenDialog.Helper;
using VelnoLin.Fundamentals.UI.Controls.OpenDialog.Utilities;

namespace VelnoLin.Fundamentals.UI.Controls.OpenDialog.Model
{
    public class OpenDialogModel
    {
        private readonly OpenFolderRoot _root;
        /// <summary>
        /// Order here is the order the known folders appear after the drives.
        /// </summary>
        private KnownFolder[] _enabledKnownFolder = new[] { KnownFolder.Desktop, KnownFolder.Documents, KnownFolder.Downloads, KnownFolder.Pictures };

        public OpenDialogModel()
        {
            _root = new OpenFolderRoot
            {
                Name = "Computer",
                Image = FileInfoHelper.GetComputerImage(false)
            };
        }

        public OpenFolderRoot Root
        {
            get { return _root; }
        }

        /// <summary>
        /// Returns the same root instance on every successful call; null comes back only when
        /// something outside the two builders throws, such as drive enumeration itself.
        /// </summary>
        public OpenFolderRoot GetComputer()
        {
            try
            {
                List<OpenFolderItem> list = new List<OpenFolderItem>();

                foreach (DriveInfo drive in DriveInfo.GetDrives())
                {
                    OpenFolderItem ofi = BuildFolderItemFromDrive(drive);
                    if (ofi != null)
                        list.Add(ofi);
                }

                foreach (KnownFolder kf in _enabledKnownFolder)
                {
                    OpenFolderItem ofi = BuildFolderItemForSpecialFolders(kf);
                    if (ofi != null)
                        list.Add(ofi);
                }

                // Stored because OpenFolderRoot overrides Children with a real auto-property; on a
                // plain OpenFolderItem this setter would discard the list.
                _root.Children = list;

                return _root;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return null;
            }
        }

        private OpenFolderItem BuildFolderItemForSpecialFolders(KnownFolder knownFolder)
        {
            try
            {
                // The item's Name is the enum member's name, e.g. "Downloads", not the folder's
                // name on disk.
                var dir = new OpenFolderItem(KnownFolders.GetPath(knownFolder))
                {
                    Name = knownFolder.ToString()
                };

                dir.Image = FileInfoHelper.GetSmallImage(dir.Path, false);

                return dir;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return null;
            }
        }

        private OpenFolderItem BuildFolderItemFromDrive(DriveInfo drive)
        {
            try
            {
                // A drive that is not ready, such as an empty removable drive, is skipped; reading
                // VolumeLabel on it would throw.
                if (!drive.IsReady)
                    return null;

                StringBuilder stringBuilder = new StringBuilder();

                stringBuilder.Append(drive.VolumeLabel);
                stringBuilder.Append(" (");
                // Drive.Name ends in a backslash, which is dropped: label "Data" and name "D:\"
                // give "Data (D:) ", trailing space included.
                stringBuilder.Append(drive.Name, 0, drive.Name.Length - 1);
                stringBuilder.Append(") ");

                // The path keeps the trailing backslash, so it is the drive root that the icon
                // lookup and later directory listing use.
                var dir = new OpenFolderItem(drive.Name)
                {
                    Name = stringBuilder.ToString()
                };

                dir.Image = FileInfoHelper.GetSmallImage(dir.Path, false);

                return dir;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return null;
            }
        }
    }
}
