/*
 * Plain data for one file entry: name, type, date and size held as display strings, plus an icon
 * image and a full path.
 */
using System;
using System.Windows.Media;

namespace VelnoLin.Fundamentals.UI.Controls.OpenDialog.Model
{
    public class FileItem
    {
        public string Name { get; set; }

        public string Type { get; set; }

        public string Date { get; set; }

        public string Size { get; set; }

        public ImageSource Image { get; set; }

        public string Path { get; set; }
    }
}
