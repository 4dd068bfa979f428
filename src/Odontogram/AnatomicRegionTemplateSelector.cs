/*
 * Picks one of four item templates from the shared resources by a tooth's quadrant, with quadrants
 * 5 to 8 sharing the template of 1 to 4. Any item that isn't an OdontogramAnatomicRegion, or a
 * container that isn't a FrameworkElement, goes to the base selector.
 */
namespace VelnoLin.Fundamentals.UI.Controls.Odontogram
{
    using System.Windows;
    using System.Windows.Controls;
    using VelnoLin.Fundamentals.UI.Controls.Odontogram.Model;

    /// <summary>
    /// Chooses a tooth's item template by its quadrant, the first digit of its FDI number:
    /// 1 and 5 right top, 2 and 6 left top, 3 and 7 left bottom, 4 and 8 right bottom.
    /// </summary>
    public class AnatomicRegionTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The container must be a FrameworkElement, because FindResource below is called on
            // it.
            if (!(item is OdontogramAnatomicRegion anatomicRegion) || !(container is FrameworkElement element))
            {
                return base.SelectTemplate(item, container);
            }

            ComponentResourceKey templateKey;
            // Integer division keeps the tens digit: 47 / 10 is 4.
            switch ((int)anatomicRegion.LogicalName / 10)
            {
                case 1:
                case 5:
                    templateKey = SharedResources.OdontogramRightTopItemTemplateKey;
                    break;
                case 2:
                case 6:
                    templateKey = SharedResources.OdontogramLeftTopItemTemplateKey;
                    break;
                case 3:
                case 7:
                    templateKey = SharedResources.OdontogramLeftBottomItemTemplateKey;
                    break;
                // Covers 4 and 8, and also any other quadrant digit such as 0 or 9.
                default:
                    templateKey = SharedResources.OdontogramRightBottomItemTemplateKey;
                    break;
            }

            // FindResource looks upward from the container and throws if the key is not found. The
            // as cast returns null if the resource is not a DataTemplate.
            return element.FindResource(templateKey) as DataTemplate;
        }
    }
}
