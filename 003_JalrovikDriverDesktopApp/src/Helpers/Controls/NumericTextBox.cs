using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Jalrovik.Driver.DesktopApp.Helpers.Controls
{
    /// <summary>
    /// NumericTextBox
    /// </summary>
    public class NumericTextBox : TextBox
    {

        #region .ctor

        /// <summary>
        /// .ctor
        /// </summary>
        public NumericTextBox()
        {
            //Add pasting mechanism
            DataObject.AddPastingHandler(this, Pasting);
            
        }

        #endregion
        #region Dependency Properties
        /// <summary>
        /// The coerce and validate callbacks accept every value, so nothing here orders MinValue
        /// against MaxValue. Only input validation rejects min &gt; max.
        /// </summary>
        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue", typeof(decimal), typeof(NumericTextBox), new FrameworkPropertyMetadata(decimal.MinValue, FrameworkPropertyMetadataOptions.None, OnMinValueChanged, CoerceMinValue), IsValidMinValue);

        #endregion
        #region Min/Max Value

        /// <summary>
        /// The minimum allowed value
        /// </summary>
        public decimal MinValue
        {
            get { return (decimal)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }
        private static void OnMinValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textBox = d as NumericTextBox;
            if (textBox != null)
            {
                textBox.UpdateMaxLength();
            }
        }
        private static object CoerceMinValue(DependencyObject d, object value)
        {
            return value;
        }
        private static bool IsValidMinValue(object value)
        {
            return true;
        }

        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(decimal), typeof(NumericTextBox), new FrameworkPropertyMetadata(decimal.MaxValue, FrameworkPropertyMetadataOptions.None, OnMaxValueChanged, CoerceMaxValue), IsValidMaxValue);

        /// <summary>
        /// The maximum allowed value
        /// </summary>
        public decimal MaxValue
        {
            get { return (decimal)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }
        private static void OnMaxValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textBox = d as NumericTextBox;
            if (textBox != null)
            {
                textBox.UpdateMaxLength();
            }
        }
        private static object CoerceMaxValue(DependencyObject d, object value)
        {
            return value;
        }
        private static bool IsValidMaxValue(object value)
        {
            return true;
        }

        #endregion

        #region Value

        /// <summary>
        /// Binds two-way by default, so typed values flow back to the bound source.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(decimal), typeof(NumericTextBox), new FrameworkPropertyMetadata(decimal.Zero, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValue), IsValidValue);
        /// <summary>
        /// The current value of the NumericBox
        /// </summary>
        public decimal Value
        {
            get { return (decimal)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textBox = d as NumericTextBox;
            if (textBox != null)
            {
                // The percent symbol is stripped before parsing. Raw Text is tried second if the
                // displayed text does not parse.
                string actualText = GetActualDisplayedText(textBox).Replace(CultureInfo.CurrentCulture.NumberFormat.PercentSymbol, "").Trim();
                String Format = textBox.StringFormat;
                bool isPercent = Format != null && Format.StartsWith("P");
                decimal val;
                // Validate User input fro Prent Format /Decimal Format Values
                if (decimal.TryParse(actualText, out val) || decimal.TryParse(textBox.Text, out val))
                {
                    // Rewrites Text only when the typed text formats differently from Value. This
                    // way, setting Value from the text being typed does not reset it. With "F2",
                    // typing "1." parses to 1, and "1.00" equals Value's "1.00", so the text is
                    // kept.
                    if ((isPercent ? val / 100 : val).ToString(Format) != textBox.Value.ToString(Format))
                    {
                        textBox.Text = textBox.Value.ToString(textBox.StringFormat);
                    }
                }
                else
                {
                    // Unparseable text, such as an empty box, is replaced whenever Value changes,
                    // for example from a binding.
                    textBox.Text = textBox.Value.ToString(textBox.StringFormat);
                }
            }
        }
        private static object CoerceValue(DependencyObject d, object value)
        {
            return value;
        }
        private static bool IsValidValue(object value)
        {
            return true;
        }

        #endregion

        #region StringFormat

        /// <summary>
        /// The default "0" allows no decimals.
        /// </summary>
        public static readonly DependencyProperty StringFormatProperty = DependencyProperty.Register("StringFormat", typeof(String), typeof(NumericTextBox), new FrameworkPropertyMetadata("0", FrameworkPropertyMetadataOptions.None, OnStringFormatChanged, CoerceStringFormat), IsValidStringFormat);

        /// <summary>
        /// The string format used to display the number as text
        /// </summary>
        public String StringFormat
        {
            get { return (String)GetValue(StringFormatProperty); }
            set { SetValue(StringFormatProperty, value); }
        }
        private static void OnStringFormatChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textBox = d as NumericTextBox;
            if (textBox != null)
            {
                textBox.UpdateMaxLength();
                // A new format reformats the current Value at once, not only on the next edit.
                textBox.Text = textBox.Value.ToString(textBox.StringFormat);
            }
        }
        private static object CoerceStringFormat(DependencyObject d, object value)
        {
            return value;
        }
        private static bool IsValidStringFormat(object value)
        {
            return true;
        }

        #endregion

        #region AutoMaxLength

        public static readonly DependencyProperty AutoMaxLengthProperty = DependencyProperty.Register("AutoMaxLength", typeof(bool), typeof(NumericTextBox), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None, OnAutoMaxLengthChanged, CoerceAutoMaxLength), IsValidAutoMaxLength);
        /// <summary>
        /// Indicates if we are allowed to update the MaxLength of the control to prevent values bigger/smaller than min/max to fail
        /// </summary>
        public bool AutoMaxLength
        {
            get { return (bool)GetValue(AutoMaxLengthProperty); }
            set { SetValue(AutoMaxLengthProperty, value); }
        }
        private static void OnAutoMaxLengthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textBox = d as NumericTextBox;
            if (textBox != null)
            {
                textBox.UpdateMaxLength();
            }
        }
        private static object CoerceAutoMaxLength(DependencyObject d, object value)
        {
            return value;
        }
        private static bool IsValidAutoMaxLength(object value)
        {
            return true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Update the MaxLength of the textbox
        /// </summary>
        protected void UpdateMaxLength()
        {
            if (AutoMaxLength && StringFormat != null)
            {
                // MaxLength is the longer of the two formatted bounds. With min 0, max 999.99 and
                // "F2", "0.00" has length 4 and "999.99" has length 6, so MaxLength is 6.
                MaxLength = Math.Max(MinValue.ToString(StringFormat).Length, MaxValue.ToString(StringFormat).Length);
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Ensures the text is properly formatted
        /// </summary>
        /// <param name="e">The event arguments</param>
        protected override void OnInitialized(EventArgs e)
        {
            // Shows the initial Value in the current format before the base initialization runs.
            Text = Value.ToString(StringFormat);
            base.OnInitialized(e);
        }
        /// <summary>
        /// Ensures the text is properly formatted
        /// </summary>
        /// <param name="e">The event arguments</param>
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            string newText = null;
            if (!IsValidUserInputWithMinCheck(Text, MinValue, MaxValue, StringFormat, out newText))
            {
                if (newText != null)
                {
                    // newText is only ever the formatted min or max. Equality with the formatted
                    // min selects MinValue, and anything else selects MaxValue.
                    Value = newText == MinValue.ToString(StringFormat) ? MinValue : MaxValue;
                }
            }
            // Text is always reformatted from Value on leaving. Leftover partial text such as "-"
            // reverts to the last committed value.
            Text = Value.ToString(StringFormat);
            base.OnLostFocus(e);
        }
        /// <summary>
        /// While the text has the focus, we still allow incomplete/overflow values to be entered
        /// If suddenly the entry is valid -> update value
        /// </summary>
        /// <param name="e">The event arguments</param>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Value follows Text only while focused. Text set from code while unfocused does not
            // change Value.
            if (IsFocused)
            {
                if (e.Property.Name == "Text")
                {
                    string newText = null;
                    decimal val;
                    if (IsValidUserInputWithMinCheck(e.NewValue as string, MinValue, MaxValue, StringFormat, out newText))
                    {
                        if (decimal.TryParse((e.NewValue as string).Replace(CultureInfo.CurrentCulture.NumberFormat.PercentSymbol, "").Trim(), out val))
                        {
                            // A "P" format shows Value multiplied by 100, so the typed number is
                            // divided back. "50" commits 0.5.
                            this.Value = StringFormat.StartsWith("P") ? val / 100 : val;
                        }
                    }
                    
                }              
            }
            base.OnPropertyChanged(e);
        }
        /// <summary>
        /// Intercepts user input as we want to make sure that only valid input gets through
        /// </summary>
        /// <param name="e">The event arguments</param>
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            //If the garbage is accepted, we have to reset the text to our last good value
            decimal min = MinValue;
            decimal max = MaxValue;
            string format = StringFormat;
            string newText;
            if (!IsValidUserInput(GetProposedText(this, e.Text), min, max, format, out newText))
            {
                if (newText != null)
                {
                    // The clamped bound replaces the text, and the typed character is swallowed by
                    // e.Handled.
                    Text = newText;
                }
                else
                {
                    // The input cannot be clamped, so the last committed value is shown again
                    // instead of the rejected text.
                    Text = Value.ToString(StringFormat);
                }
                e.Handled = true;
            }
            base.OnPreviewTextInput(e);
        }
        /// <summary>
        /// Intercepts the space key as we want to accept it (usefull for percentage), 
        /// but TextCompositionEventArgs is not raised for space key
        /// </summary>
        /// <param name="e">The event arguments</param>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            decimal min = MinValue;
            decimal max = MaxValue;
            string format = StringFormat;
            string newText;
            // Space raises no TextInput, so it is checked here. A valid space is not handled and
            // reaches the TextBox.
            if (e.Key == Key.Space && !IsValidUserInput(GetProposedText(this, " "), min, max, format, out newText))
            {
                if (newText != null)
                {
                    Text = newText;
                }
                e.Handled = true;
            }
            base.OnPreviewKeyDown(e);
        }
        #endregion

        #region Static Methods

        /// <summary>
        /// Called when the paste command is fired
        /// </summary>
        /// <param name="sender">The control</param>
        /// <param name="e">The event args</param>
        private static void Pasting(object sender, DataObjectPastingEventArgs e)
        {
            // The handler is registered only on this control in the constructor, so sender is this
            // NumericTextBox.
            NumericTextBox textBox = sender as NumericTextBox;
            decimal min = textBox.MinValue;
            decimal max = textBox.MaxValue;
            string format = textBox.StringFormat;

            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                //If the pasted data is not valid acording to our settings, reject the pasting
                String pasteText = e.DataObject.GetData(typeof(String)) as String;
                String newText;
                if (!IsValidUserInput(GetProposedText(textBox, pasteText), min, max, format, out newText))
                {
                    if (newText != null)
                    {
                        textBox.Text = newText;
                    }   
                    // The paste is cancelled even when the text was clamped, so the pasted string
                    // is not inserted on top of the bound.
                    e.CancelCommand();
                }
            }
            else
            {
                // Clipboard content without a string form is never pasted.
                e.CancelCommand();
            }
        }


        /// <summary>
        /// Check to see if it is acceptable to type the text into the textbox while 
        /// keeping in mind the minimum and maximum values
        /// </summary>
        /// <param name="text">The new text</param>
        /// <param name="min">The minimum accepted value</param>
        /// <param name="max">The maximum accepted value</param>
        /// <param name="format">The string format of the value</param>
        /// <param name="newText">Set to null, or modify this value to change the text that will actually applied instead of the typed text</param>
        /// <returns>True if the operation is applyable</returns>
        private static bool IsValidUserInput(string text, decimal min, decimal max, string format, out string newText)
        {
            //Init out variables
            newText = null;

            Regex decimalRegEx = new Regex(@"^[0][.]?[0]*$");
            Regex fixedPointRegEx = new Regex(@"^[F][\d]*$");
            Regex percentRegEx = new Regex(@"^[P][\d]*$");

            // When min > max or the format is not "0", "0.", "0.00…", "F<n>" or "P<n>", all input
            // is rejected with newText null. OnPreviewTextInput then resets Text to Value.
            if (min > max || (!decimalRegEx.IsMatch(format) && !fixedPointRegEx.IsMatch(format) && !percentRegEx.IsMatch(format)))
            {
                //Format not supported
                return false;
            }

            //Build VRE
            StringBuilder sb = new StringBuilder();
            sb.Append("^");
            int decimals = 0;
            string prefixSymbol = null;
            string suffixSymbol = null;
            bool isPercent = false;
            if (format.StartsWith("0") && format.Contains('.'))
            {
                // For "0.00", the part after the dot is "00", giving 2 allowed decimals.
                decimals = format.Split('.')[1].Length;
            }
            else
            {
                if (format.StartsWith("F"))
                {
                    // A bare "F" uses the culture's NumberDecimalDigits. "F3" allows 3 decimals.
                    decimals = format.Length > 1 ? int.Parse(format.TrimStart('F')) : CultureInfo.CurrentCulture.NumberFormat.NumberDecimalDigits;
                }
                else if (format.StartsWith("P"))
                {
                    decimals = format.Length > 1 ? int.Parse(format.TrimStart('P')) : CultureInfo.CurrentCulture.NumberFormat.PercentDecimalDigits;
                    // Formats 1 as "P0" to learn whether the current culture puts the percent sign
                    // before or after the number. Only one of prefixSymbol or suffixSymbol is set.
                    if (1.ToString("P0").StartsWith(CultureInfo.CurrentCulture.NumberFormat.PercentSymbol))
                    {
                        prefixSymbol = CultureInfo.CurrentCulture.NumberFormat.PercentSymbol;
                    }
                    else
                    {
                        suffixSymbol = CultureInfo.CurrentCulture.NumberFormat.PercentSymbol;
                    }
                    isPercent = true;
                }
            }
            if (!string.IsNullOrEmpty(prefixSymbol))
            {
                sb.Append("[" + prefixSymbol + "]?");
                sb.Append(@"\s*");
            }
            // Both bounds negative makes the minus sign mandatory. A range spanning zero makes it
            // optional. When min ≥ 0, no sign is allowed at all.
            if (min < 0)
            {
                if (max < 0)
                {
                    sb.Append("[" + CultureInfo.CurrentCulture.NumberFormat.NegativeSign + "]{1}");
                }
                else
                {
                    sb.Append("[" + CultureInfo.CurrentCulture.NumberFormat.NegativeSign + "]?");
                }
            }
            sb.Append("[\\d]*");
            if (decimals > 0)
            {
                sb.Append("[" + CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + "]?");
                // The digit count after the separator is capped at the format's decimals, so "F2"
                // rejects "1.234" while typing.
                sb.Append("[\\d]{0," + decimals + "}");
            }
            if (!string.IsNullOrEmpty(suffixSymbol))
            {
                sb.Append(@"\s*");
                sb.Append("[" + suffixSymbol + "]?");
            }
            sb.Append("$");

            Regex reg = new Regex(sb.ToString());
            if (reg.IsMatch(text))
            {
                string textToValidate = text;
                if (!string.IsNullOrEmpty(suffixSymbol))
                {
                    // TrimEnd removes the trailing percent sign, and Trim removes the whitespace
                    // that the pattern allows before it, so TryParse sees only the number.
                    textToValidate = textToValidate.TrimEnd(suffixSymbol[0]).Trim(); //remove the percentage symbol for validation
                }
                decimal v;
                if (decimal.TryParse(textToValidate, out v))
                {
                    if (isPercent)
                    {
                        // Percent text is entered in hundreds while min, max and Value are
                        // fractions. "25 %" becomes 0.25 before the range check.
                        v = v / 100;
                    }
                    // Accepts a non-negative value below a positive minimum as partial input, so
                    // the user can get there by typing. With MinValue 25, typing "2" gives v = 2,
                    // which is accepted here. The range is enforced later by
                    // IsValidUserInputWithMinCheck on focus loss.
                    if (min > 0 && v >= 0 && v < min)
                    {
                        //Works when doing partial input of a proper min number. ie: 0.2 -> 0.25 (partial value 0.25)
                        return true;
                    }
                    else if (v < min)
                    {
                        //Only works when the user enters a number less than min, this is not for partial input
                        newText = min.ToString(format);
                    }
                    else if (v > max)
                    {
                        //Only works to force user to max if number is too big
                        newText = max.ToString(format);
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    // The text matches the pattern but does not parse, for example "", "-" or a
                    // lone separator. It is accepted as incomplete input, and Value is left
                    // unchanged.
                    return true;
                }                
            }
            return false;           
        }


        /// <summary>
        /// This is the same pattern check as IsValidUserInput, but values below min are always
        /// clamped. It is used to commit Value while focused and on focus loss.
        /// </summary>
        private static bool IsValidUserInputWithMinCheck(string text, decimal min, decimal max, string format, out string newText)
        {
            //Init out variables
            newText = null;

            Regex decimalRegEx = new Regex(@"^[0][.]?[0]*$");
            Regex fixedPointRegEx = new Regex(@"^[F][\d]*$");
            Regex percentRegEx = new Regex(@"^[P][\d]*$");

            if (min > max || (!decimalRegEx.IsMatch(format) && !fixedPointRegEx.IsMatch(format) && !percentRegEx.IsMatch(format)))
            {
                //Format not supported
                return false;
            }

            //Build VRE
            StringBuilder sb = new StringBuilder();
            sb.Append("^");
            int decimals = 0;
            string prefixSymbol = null;
            string suffixSymbol = null;
            bool isPercent = false;
            if (format.StartsWith("0") && format.Contains('.'))
            {
                decimals = format.Split('.')[1].Length;
            }
            else
            {
                if (format.StartsWith("F"))
                {
                    decimals = format.Length > 1 ? int.Parse(format.TrimStart('F')) : CultureInfo.CurrentCulture.NumberFormat.NumberDecimalDigits;
                }
                else if (format.StartsWith("P"))
                {
                    decimals = format.Length > 1 ? int.Parse(format.TrimStart('P')) : CultureInfo.CurrentCulture.NumberFormat.PercentDecimalDigits;
                    if (1.ToString("P0").StartsWith(CultureInfo.CurrentCulture.NumberFormat.PercentSymbol))
                    {
                        prefixSymbol = CultureInfo.CurrentCulture.NumberFormat.PercentSymbol;
                    }
                    else
                    {
                        suffixSymbol = CultureInfo.CurrentCulture.NumberFormat.PercentSymbol;
                    }
                    isPercent = true;
                }
            }
            if (!string.IsNullOrEmpty(prefixSymbol))
            {
                sb.Append("[" + prefixSymbol + "]?");
                sb.Append(@"\s*");
            }
            if (min < 0)
            {
                if (max < 0)
                {
                    sb.Append("[" + CultureInfo.CurrentCulture.NumberFormat.NegativeSign + @"]{1}");
                }
                else
                {
                    sb.Append("[" + CultureInfo.CurrentCulture.NumberFormat.NegativeSign + "]?");
                }
            }
            sb.Append("[\\d]*");
            if (decimals > 0)
            {
                sb.Append("[" + CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + "]?");
                sb.Append("[\\d]{0," + decimals + "}");
            }
            if (!string.IsNullOrEmpty(suffixSymbol))
            {
                sb.Append(@"\s*");
                sb.Append("[" + suffixSymbol + "]?");
            }
            sb.Append("$");

            Regex reg = new Regex(sb.ToString());
            if (reg.IsMatch(text))
            {
                string textToValidate = text;
                if (!string.IsNullOrEmpty(suffixSymbol))
                {
                    textToValidate = textToValidate.TrimEnd(suffixSymbol[0]).Trim(); //remove the percentage symbol for validation
                }
                decimal v;
                if (decimal.TryParse(textToValidate, out v))
                {
                    if (isPercent)
                    {
                        v = v / 100;
                    }
                    // Unlike IsValidUserInput there is no partial-input exception. Any value below
                    // min is clamped, so Value is only committed from text that is within range.
                    if (v < min)
                    {
                        //Only works when the user enters a number less than min, this is not for partial input
                        newText = min.ToString(format);
                    }
                    else if (v > max)
                    {
                        //Only works to force user to max if number is too big
                        newText = max.ToString(format);
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    // Incomplete text such as "" or "-" is accepted here. OnLostFocus then
                    // restores Text from the last committed Value.
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Helper method to get the text that is actually displayed by the TextBox (carriage returns)
        /// </summary>
        /// <param name="textBox">The TextBox</param>
        /// <returns>The actual text displayed in the TextBox</returns>
        private static string GetActualDisplayedText(TextBox textBox)
        {
            StringBuilder builder = new StringBuilder();
            // LineCount is -1 when layout information is not yet available, so the raw Text is
            // used instead.
            if (textBox.LineCount == -1)
            {
                return textBox.Text;
            }
            else
            {
                for (int i = 0; i < textBox.LineCount; i++)
                {
                    // Lines are joined with line breaks, except after the last one, to mirror the
                    // displayed text.
                    if (i + 1 < textBox.LineCount)
                    {
                        builder.AppendLine(textBox.GetLineText(i));
                    }
                    else
                    {
                        builder.Append(textBox.GetLineText(i));
                    }
                }
            }
            return builder.ToString();
        }
        /// <summary>
        /// Gets the text that will be inputted into the TextBox if the incoming text is accepted
        /// </summary>
        /// <param name="textBox">The textbox</param>
        /// <param name="newText">The new text that will be incoming</param>
        /// <returns>The text that will be applied to the textbox</returns>
        private static string GetProposedText(TextBox textBox, string newText)
        {
            string proposed = GetActualDisplayedText(textBox);
            //Remove selection
            if (textBox.SelectionStart != -1)
            {
                // The selected text is dropped first, so the incoming text replaces it as the
                // TextBox itself would.
                proposed = proposed.Remove(textBox.SelectionStart, textBox.SelectionLength);
            }
            //Take subset at caret position
            proposed = proposed.Insert(textBox.CaretIndex, newText);
            return proposed;
        }
        #endregion
    }
}
