/*
 * Holds data for an options dialog. An Option is a description with an optional icon, and
 * OptionsDialogData groups a caption, a question and a collection of options.
 * YesNoOptionsDialogData fixes that collection at two entries.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace VelnoLin.Fundamentals.UI.Controls.Dialog
{
    public class Option
    {
        private readonly string _description;

        public Option(string description, Uri iconUri)
        {
            _description = description;
            // BitmapFrame.Create loads the image from the URI, and freezing makes it read-only so
            // it can be shared; the description-only constructor leaves Icon null.
            Icon = BitmapFrame.Create(iconUri);
            Icon.Freeze();
        }

        public Option(string description)
        {
            _description = description;
        }

        public string Description => _description;

        /// <summary>
        /// Gets the image for the icon.
        /// </summary>
        public ImageSource Icon { get; private set; }
    }

    public class OptionsDialogData
    {
        public OptionsDialogData(string caption, string question, IReadOnlyCollection<Option> options)
        {
            Question = question;
            Caption = caption;
            Options = options;
        }

        public string Question { get; }

        public string Caption { get; }

        public IReadOnlyCollection<Option> Options { get; }
    }

    public class YesNoOptionsDialogData : OptionsDialogData
    {
        /// <summary>
        /// The array keeps the yes option first and the no option second.
        /// </summary>
        public YesNoOptionsDialogData(string caption, string question, Option yesOption, Option noOption) : base(caption, question, new[] { yesOption, noOption })
        {
        }
    }
}
