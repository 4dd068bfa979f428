/*
 * Declares a ContextMenu subclass that has its own default style lookup.
 */
using System.Windows;
using System.Windows.Controls;

namespace VelnoLin.Fundamentals.UI.Controls.CakeMenu
{
    public class CakeMenu : ContextMenu
    {

        static CakeMenu()
        {
            // WPF looks for a theme style keyed by the CakeMenu type instead of inheriting
            // ContextMenu's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CakeMenu), new FrameworkPropertyMetadata(typeof(CakeMenu)));
        }
    }
}
