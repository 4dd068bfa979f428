/*
 * Tree root whose Children is a plain settable property in place of the base class's lazy
 * directory listing, plus a network-path flag.
 */
using System.Collections.Generic;
using VelnoLin.Fundamentals.UI.Controls.OpenDialog.Framework;

namespace VelnoLin.Fundamentals.UI.Controls.OpenDialog.Model
{
    public class OpenFolderRoot : OpenFolderItem
    {
        public override ICollection<OpenFolderItem> Children { get; set; }

        public bool IsNetworkPath { get; set; }
    }
}
