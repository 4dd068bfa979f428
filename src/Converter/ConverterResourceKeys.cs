/*
 * Provides one component resource key whose identity rests on a fresh object, so only this field
 * matches it.
 */
using System.Windows;

namespace VelnoLin.Fundamentals.UI.Controls.Converter
{
    public class ConverterResourceKeys
    {

        public static readonly ComponentResourceKey MultiplyConverterKey = new ComponentResourceKey(typeof(ConverterResourceKeys), new object());
    }
}
