/*
 * Declares the component resource keys for the odontogram's per-tooth brushes, item templates,
 * styles, converters and template selector. Each key pairs the SharedResources type with a fresh
 * object as its id, so a key equals only itself. XAML and code must therefore refer to these
 * static fields to define or look up the matching resources, because a key built again elsewhere
 * would never match.
 */
using System.Windows;
using VelnoLin.Fundamentals.UI.Controls.Converter;

namespace VelnoLin.Fundamentals.UI.Controls.Odontogram
{
    /// <summary>
    /// Using typeof(SharedResources) ties every key to this assembly, which is where WPF looks in
    /// its theme dictionaries for resources keyed by ComponentResourceKey.
    /// </summary>
    public static class SharedResources
    {
        /// <summary>
        /// One brush key for each tooth number named 11 through 18; static initialization creates
        /// each key object once and keeps it for the application domain's lifetime.
        /// </summary>
        public static readonly ComponentResourceKey Tooth11BrushKey = new ComponentResourceKey(typeof(SharedResources), new object());
        public static readonly ComponentResourceKey Tooth12BrushKey = new ComponentResourceKey(typeof(SharedResources), new object());
        public static readonly ComponentResourceKey Tooth13BrushKey = new ComponentResourceKey(typeof(SharedResources), new object());
        public static readonly ComponentResourceKey Tooth14BrushKey = new ComponentResourceKey(typeof(SharedResources), new object());
        public static readonly ComponentResourceKey Tooth15BrushKey = new ComponentResourceKey(typeof(SharedResources), new object());
        public static readonly ComponentResourceKey Tooth16BrushKey = new ComponentResourceKey(typeof(SharedResources), new object());
        public static readonly ComponentResourceKey Tooth17BrushKey = new ComponentResourceKey(typeof(SharedResources), new object());
        public static readonly ComponentResourceKey Tooth18BrushKey = new ComponentResourceKey(typeof(SharedResources), new object());
        /// <summary>
        /// The second set of brush keys follows the same pattern for tooth numbers 41 through 48.
        /// </summary>
        public static readonly ComponentResourceKey Tooth41BrushKey = new ComponentResourceKey(typeof(SharedResources), new object());
        public static readonly ComponentResourceKey Tooth42BrushKey = new ComponentResourceKey(typeof(SharedResources), new object());
        public static readonly ComponentResourceKey Tooth43BrushKey = new ComponentResourceKey(typeof(SharedResources), new object());
        public static readonly ComponentResourceKey Tooth44BrushKey = new ComponentResourceKey(typeof(SharedResources), new object());
        public static readonly ComponentResourceKey Tooth45BrushKey = new ComponentResourceKey(typeof(SharedResources), new object());
        public static readonly ComponentResourceKey Tooth46BrushKey = new ComponentResourceKey(typeof(SharedResources), new object());
        public static readonly ComponentResourceKey Tooth47BrushKey = new ComponentResourceKey(typeof(SharedResources), new object());
        public static readonly ComponentResourceKey Tooth48BrushKey = new ComponentResourceKey(typeof(SharedResources), new object());

        /// <summary>
        /// Item template keys for the four positions, named by left or right and by top or bottom.
        /// </summary>
        public static readonly ComponentResourceKey OdontogramLeftTopItemTemplateKey = new ComponentResourceKey(typeof(SharedResources), new object());
        public static readonly ComponentResourceKey OdontogramLeftBottomItemTemplateKey = new ComponentResourceKey(typeof(SharedResources), new object());
        public static readonly ComponentResourceKey OdontogramRightTopItemTemplateKey = new ComponentResourceKey(typeof(SharedResources), new object());
        public static readonly ComponentResourceKey OdontogramRightBottomItemTemplateKey = new ComponentResourceKey(typeof(SharedResources), new object());
        /// <summary>
        /// Style keys for the toggle button and for the item container.
        /// </summary>
        public static readonly ComponentResourceKey OdontogramToggleButtonStyleKey = new ComponentResourceKey(typeof(SharedResources), new object());
        public static readonly ComponentResourceKey OdontogramItemContainerStyleKey = new ComponentResourceKey(typeof(SharedResources), new object());
        /// <summary>
        /// Keys for the two converters and the template selector; like the others, they carry no
        /// value, only their identity.
        /// </summary>
        public static readonly ComponentResourceKey InvertBooleanConverterKey = new ComponentResourceKey(typeof(SharedResources), new object());
        public static readonly ComponentResourceKey AnatomicRegionToBrushConverterKey = new ComponentResourceKey(typeof(SharedResources), new object());
        public static readonly ComponentResourceKey AnatomicRegionTemplateSelectorKey = new ComponentResourceKey(typeof(SharedResources), new object());
    }
}
