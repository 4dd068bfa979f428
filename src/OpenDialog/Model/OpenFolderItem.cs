/*
 * A node of a lazily loaded folder tree, used as a view model. A folder's subfolders are read from
 * disk the first time Children is read, and that list is then kept for the node's lifetime, so
 * later changes on disk are not seen. IsExpanded raises a change notification only when the value
 * actually changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Media;
using VelnoLin.Fundamentals.UI.Controls.OpenDialog.Framework;
using VelnoLin.Fundamentals.UI.Controls.OpenDialog.Utilities;

namespace VelnoLin.Fundamentals.UI.Controls.OpenDialog.Model
{
    public class OpenFolderItem : ViewModelBase
    {
        private ICollection<OpenFolderItem> _children;
        private bool _isExpanded;

        public OpenFolderItem()
        {
        }

        public OpenFolderItem(string path)
        {
            Path = path;
        }

        public virtual ICollection<OpenFolderItem> Children
        {
            // The result is cached even when empty, so a folder that failed to list is not
            // retried.
            get { return _children ?? (_children = LoadChildren()); }
            // Values assigned here are discarded; only a subclass that overrides Children can hold
            // a list that was set.
            set { }
        }

        public ImageSource Image { get; set; }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (value != _isExpanded)
                {
                    _isExpanded = value;
                    OnPropertyChanged("IsExpanded");
                }
            }
        }

        public string Name { get; set; }

        public string Path { get; set; }

        /// <summary>
        /// Each subfolder gets its last path segment as Name and the shared folder icon. Denied
        /// access, a missing folder or a bad Path, including null (ArgumentNullException is an
        /// ArgumentException), all throw inside GetDirectories before any item is added, so the
        /// node ends up with no children.
        /// </summary>
        private ICollection<OpenFolderItem> LoadChildren()
        {
            var dirs = new List<OpenFolderItem>();

            try
            {
                foreach (var dir in Directory.GetDirectories(Path))
                {
                    var fi = new OpenFolderItem(dir)
                    {
                        Name = System.IO.Path.GetFileName(dir),
                        Image = FileInfoHelper.GetFolderImage(false)
                    };
                    dirs.Add(fi);
                }
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (ArgumentException)
            {
            }
            catch (DirectoryNotFoundException)
            {
            }

            // Wrapped read-only so callers cannot add or remove nodes in the cached list.
            return new ReadOnlyCollection<OpenFolderItem>(dirs);
        }
    }
}
