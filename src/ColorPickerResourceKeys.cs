/*
 * Defines theme resource keys owned by this type, each made unique by a fresh object id, for the
 * color picker's styles and converters.
 */
using System.Windows;

namespace VelnoLin.Fundamentals.UI.Controls;

public static class ColorPickerResourceKeys
{
    public static readonly ComponentResourceKey ColorPickerBorderStyleKey =
        new ComponentResourceKey(typeof(ColorPickerResourceKeys), new object ());
    
    public static readonly ComponentResourceKey BooleanToVisibilityHiddenConverter =
        new ComponentResourceKey(typeof(ColorPickerResourceKeys), new object());
}
