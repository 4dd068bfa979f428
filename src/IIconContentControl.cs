using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace VelnoLin.Fundamentals.UI.Controls
{
    /// <summary>
    /// Defines a content control with icon.
    /// </summary>
    public interface IIconContentControl
    {
        /// <summary>
        /// Gets or sets the content placement.
        /// </summary>
        /// <value>
        /// The content placement.
        /// </value>
        Dock ContentPlacement { get; set; }

        /// <summary>
        /// Gets or sets the height of the icon.
        /// </summary>
        /// <value>
        /// The height of the icon.
        /// </value>
        double IconHeight { get; set; }

        /// <summary>
        /// Gets or sets the width of the icon.
        /// </summary>
        /// <value>
        /// The width of the icon.
        /// </value>
        double IconWidth { get; set; }

        /// <summary>
        /// Gets or sets the icon brush.
        /// </summary>
        /// <value>
        /// The icon brush.
        /// </value>
        Brush IconBrush { get; set; }

        /// <summary>
        /// Gets or sets the icon source.
        /// </summary>
        /// <value>
        /// The icon source.
        /// </value>
        [TypeConverter(typeof(ImageSourceConverter))]
        ImageSource IconSource { get; set; }
    }
}
