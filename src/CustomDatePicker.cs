/*
 * Extends the WPF date picker so typed digits become a date when focus leaves its text box. Text
 * is first parsed normally, then by TryParse, which inserts the culture's date separator into
 * digit runs; empty text becomes DateTime.MaxValue, which the focus handler clears to null along
 * with MinValue. The Watermark property is pushed into the template's PART_Watermark content by
 * UpdateWatermark, which needs the text box captured in OnApplyTemplate, so a value set earlier
 * takes effect once the template is applied.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace VelnoLin.Fundamentals.UI.Controls;

/// <summary>
/// Date picker that accepts abbreviated numeric date input and supports a custom watermark.
/// When opened without a date, the calendar starts at the year 1970.
/// </summary>
public class CustomDatePicker : DatePicker
{
    #region Private fields

    /// <summary>
    /// Null until OnApplyTemplate runs, and watermark updates are skipped while it is null.
    /// </summary>
    private DatePickerTextBox _datePickerTextBox;

    private object _defaultContent;

    #endregion Private fields

    #region Constructors

    public CustomDatePicker()
    {
        // The designer gets a plain picker with no calendar handler and no date range limits.
        if (DesignerProperties.GetIsInDesignMode(this))
            return;

        CalendarOpened += CustomDatePickerCalendarOpened;
        // Limits the calendar to 1910 through today; the invariant format makes the string parse
        // the same in every culture, and DisplayDateEnd is fixed at construction time.
        DisplayDateStart = DateTime.Parse("01.01.1910", DateTimeFormatInfo.InvariantInfo);
        DisplayDateEnd = DateTime.Today;
    }

    #endregion Constructors

    #region Properties

    /// <summary>
    /// Defaults to an empty string, which keeps the template's own watermark; each change goes
    /// through HandleWatermarkChanged.
    /// </summary>
    public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register("Watermark", typeof(string), typeof(CustomDatePicker), new PropertyMetadata(string.Empty, HandleWatermarkChanged));

    public string Watermark
    {
        get
        {
            return (string)GetValue(WatermarkProperty);
        }
        set
        {
            SetValue(WatermarkProperty, value);
        }
    }

    #endregion Properties

    /// <summary>
    /// Enables the automatic completion and evaluation of the date in the textfield. Shortcut entries are also supported.
    /// </summary>
    /// <param name="e">KeyEvent</param>
    protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
    {
        // Only reacts when focus leaves the inner text box, not when it moves between other parts
        // of the control.
        if (!(e.OldFocus is DatePickerTextBox calendarDatePickerTextBox))
            return;
          
        var text = calendarDatePickerTextBox.Text;
        // An entry neither parser accepts comes back null here, clearing the selection.
        SelectedDate = ConvertInputDate(text);
        if (SelectedDate == null) return;
        string shortDate = SelectedDate.Value.ToShortDateString();
        // Empty text arrives as DateTime.MaxValue from ConvertInputDate; comparing short-date
        // strings turns that value, and MinValue, into no selection.
        if (shortDate.Equals(DateTime.MaxValue.ToShortDateString()) || shortDate.Equals(DateTime.MinValue.ToShortDateString())) SelectedDate = null;
    }

    /// <summary>
    /// Suppresses letter keys. No alphabets should be transferred.
    /// </summary>
    /// <param name="e">KeyEvent</param>
    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);
        // Runs after the base handler so its own key handling still happens; marking the event
        // handled stops later handlers on the route from acting on A to Z.
        if (e.Key >= Key.A && e.Key <= Key.Z)
            e.Handled = true;
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        // Falls back to a detached text box so later code does not see null when the template
        // lacks PART_TextBox.
        _datePickerTextBox = GetTemplateChild("PART_TextBox") as DatePickerTextBox ?? new DatePickerTextBox();

        //Watermark
        UpdateWatermark();
    }

    private static void HandleWatermarkChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (!(d is CustomDatePicker datePicker))
            return;

        // Before the template is applied this returns early, and OnApplyTemplate applies the value
        // later.
        datePicker.UpdateWatermark();
    }

    private void UpdateWatermark()
    {
        if (_datePickerTextBox == null)
            return;

        var watermarkContentControl = _datePickerTextBox.Template.FindName("PART_Watermark", _datePickerTextBox) as ContentControl;

        // Template parts exist only after the template is applied, so it is forced here and the
        // search repeated.
        if (watermarkContentControl == null)
        {
            _datePickerTextBox.ApplyTemplate();
        }

        watermarkContentControl = _datePickerTextBox.Template.FindName("PART_Watermark", _datePickerTextBox) as ContentControl;

        if (watermarkContentControl == null)
            return;
          
        // The template's own watermark is kept the first time, so a blank Watermark shows it.
        if (_defaultContent == null)
            _defaultContent = watermarkContentControl.Content;

        // A whitespace-only Watermark counts as blank.
        if (!string.IsNullOrWhiteSpace(Watermark))
        {
            watermarkContentControl.Content = Watermark;
        }
        else
        {
            watermarkContentControl.Content = _defaultContent;
        }
    }

    private static bool TryParse(string inputText, out DateTime result)
    {
        if (inputText == null)
        {
            result = DateTime.MaxValue;
            return false;
        }

        // Fewer than six or exactly seven characters fail at once, with MaxValue as the out value.
        if (inputText.Length < 6)
        {
            result = DateTime.MaxValue;
            return false;
        }
        else if (inputText.Length == 7)
        {
            result = DateTime.MaxValue;
            return false;
        }
        else
        {
            // Defaults used when the current culture supplies no separator or pattern.
            string divider = ".";
            string formatOrder = "dd.mm.yyyy";

            CultureInfo localCultureInfo = CultureInfo.CurrentCulture;

            if (localCultureInfo != null && localCultureInfo.DateTimeFormat != null)
            {
                if (!string.IsNullOrWhiteSpace(localCultureInfo.DateTimeFormat.DateSeparator))
                    divider = localCultureInfo.DateTimeFormat.DateSeparator;

                if (!string.IsNullOrWhiteSpace(localCultureInfo.DateTimeFormat.ShortDatePattern))
                    formatOrder = localCultureInfo.DateTimeFormat.ShortDatePattern.ToLower();
            }

            string dString = inputText;

            // Six characters are split two, two, two: with separator '.', 010290 becomes 01.02.90,
            // leaving DateTime.TryParse to settle field order and the two-digit year.
            if (inputText.Length == 6)
            {
                dString = dString.Insert(2, divider);
                dString = dString.Insert(5, divider);
                return DateTime.TryParse(dString, out result);
            }

            // The year's place is judged against the pattern's separators: before the first,
            // between the two, or after the second.
            int firstIndexOfY = formatOrder.IndexOf('y');
            int firstDividerIndex = formatOrder.IndexOf(divider);
            int secondDividerIndex = formatOrder.IndexOf(divider, firstDividerIndex + 1);

            if (firstIndexOfY < firstDividerIndex)
            {
                // Year first, as in pattern yyyy-mm-dd with separator '-': 19900102 becomes
                // 1990-01-02.
                dString = dString.Insert(4, divider);
                dString = dString.Insert(7, divider);
            }
            else if (firstIndexOfY < secondDividerIndex)
            {
                // Year in the middle: the four-digit year sits between two-digit fields on each
                // side.
                dString = dString.Insert(2, divider);
                dString = dString.Insert(7, divider);
            }
            else
            {
                // Year last, as in pattern dd.mm.yyyy: 01021990 becomes 01.02.1990.
                dString = dString.Insert(2, divider);
                dString = dString.Insert(5, divider);
            }

            return DateTime.TryParse(dString, out result);
        }
    }

    private DateTime? ConvertInputDate(string inputText)
    {
        // MaxValue marks empty input; OnLostKeyboardFocus turns it into null.
        if (string.IsNullOrEmpty(inputText))
            return DateTime.MaxValue;

        DateTime date;
        // Dates typed with separators parse here in the current culture; otherwise the digit-run
        // parser gets a try.
        if (DateTime.TryParse(inputText, out date))
        {
            return date;
        }
        else
        {
            if (TryParse(inputText, out date))
            {
                return date;
            }
        }

        // Neither parser accepted the text.
        return null;
    }

    /// <summary>
    /// When no date is entered, the calendar opens at the year 1970,
    /// so users do not have to scroll back far to reach a year such as their birth year.
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">RoutedEventArgs</param>
    private void CustomDatePickerCalendarOpened(object sender, RoutedEventArgs e)
    {
        // Text is empty when no date is set; the invariant format keeps this string
        // culture-independent.
        if (string.IsNullOrEmpty(Text)) DisplayDate = DateTime.Parse("01.01.1970", DateTimeFormatInfo.InvariantInfo);
    }
}
