/*
 * Provides two unique resource keys, one per brush. Each key uses its own new object() as id, so
 * only these exact fields can look the resources up.
 */
using System.Windows;

namespace VelnoLin.Fundamentals.UI.Controls.CakeMenu
{
    public class CakeMenuResourceKeys
    {
        public static readonly ComponentResourceKey MenuSelectionBrushKey = new ComponentResourceKey(typeof(CakeMenuResourceKeys), new object());

        public static readonly ComponentResourceKey MenuBackgroundBrushKey = new ComponentResourceKey(typeof(CakeMenuResourceKeys), new object());
    }
}
