/*
 * Provides one unique resource key whose new object() id means only this field can find the
 * resource.
 */
namespace VelnoLin.Fundamentals.UI.Controls.ContentSelectControl
{
    using System.Windows;

    public static class ContentSelectResourceKeys
    {
        public static readonly ComponentResourceKey ImageTemplateKey = new ComponentResourceKey(typeof(ContentSelectResourceKeys), new object());
    }
}
