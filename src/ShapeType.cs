/*
 * Defines nine named shape variants as plain enum values numbered from 0.
 */
namespace VelnoLin.Fundamentals.UI.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    public enum ShapeType
    {
        Default,
        Right,
        Left,
        Both,
        RightInversed,
        LeftInversed,
        BothInversed,
        RightInversedLeft,
        LeftInversedRight
    }
}
