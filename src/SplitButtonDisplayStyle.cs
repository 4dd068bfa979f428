/*
 * Names three display choices: text, image, or both.
 */
namespace VelnoLin.Fundamentals.UI.Controls
{
    public enum SplitButtonDisplayStyle
    {
        Text,
        Image,
        TextAndImage
    }
}
