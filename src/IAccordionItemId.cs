using System.Windows;

namespace VelnoLin.Fundamentals.UI.Controls
{
    /// <summary>
    /// Implement this inside <see cref="AccordionItem"/> content to provide an identifier for the item which will be used to restore selection state upon successful drop of moved items.
    /// </summary>
    public interface IAccordionItemId
    {
        /// <summary>
        /// Gets the item identifier.
        /// </summary>
        string GetItemId();
    }
}
