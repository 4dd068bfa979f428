/*
 * Declares a MenuItem subclass that has its own default style lookup.
 */
using System.Windows;
using System.Windows.Controls;

namespace VelnoLin.Fundamentals.UI.Controls.CakeMenu
{
    public class CakeMenuItem : MenuItem
    {
        static CakeMenuItem()
        {
            // WPF looks for a theme style keyed by the CakeMenuItem type instead of inheriting
            // MenuItem's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CakeMenuItem), new FrameworkPropertyMetadata(typeof(CakeMenuItem)));
        }
    }
}
