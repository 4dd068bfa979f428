/*
 * Keeps a GridView column from being dragged narrower than the header's MinWidth. A static class
 * handler receives every Thumb drag on these headers, even ones already handled, and passes only
 * drags of the template's PART_HeaderGripper on to the clamp, which writes the column's width, or
 * the header's own width when no column is attached.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;

namespace VelnoLin.Fundamentals.UI.Controls;

/// <summary>
/// Fixes header column resizing for GridView
/// </summary>
public class CustomGridViewColumnHeader : GridViewColumnHeader
{
    public CustomGridViewColumnHeader()
    {
    }

    static CustomGridViewColumnHeader()
    {
        EventManager.RegisterClassHandler(typeof(CustomGridViewColumnHeader), Thumb.DragDeltaEvent, new DragDeltaEventHandler(OnDragDelta), true);
    }

    private static void OnDragDelta(object sender, DragDeltaEventArgs e)
    {
        if (sender is CustomGridViewColumnHeader header)
        {
            header.OnColumnResize(sender, e);
        }
    }

    private void OnColumnResize(object sender, DragDeltaEventArgs e)
    {
        var headerGripper = GetTemplateChild("PART_HeaderGripper") as Thumb;

        if (e.OriginalSource != headerGripper)
        {
            return;
        }

        double newWidthValue;
        if (Column != null)
        {
            newWidthValue = Column.Width;
        }
        else
        {
            newWidthValue = Width;
        }

        // A column dragged to 5 with MinWidth 20 is set back to 20.
        newWidthValue = Math.Max(newWidthValue, MinWidth);

        if (Column != null && Column.Width != newWidthValue)
        {
            Column.Width = newWidthValue;
        }
        else if (Column == null && Width != newWidthValue)
        {
            Width = newWidthValue;
        }
    }
}
