/*
 * Extends the toolkit's decimal spinner so that, once both Minimum and Maximum have values, typed
 * text, Space, pastes and focus loss are checked against a pattern built from the current culture
 * and FormatString. Out-of-range numbers are replaced by the formatted bound. Edits go through
 * GetProposedText and IsValidUserInput. Leaving the field goes through
 * IsValidUserInputWithMinCheck, which also lifts values below a positive minimum that typing let
 * through. OnValueChanged keeps _LastValidValue, which refills the box when input is rejected
 * without a bound or the box is left blank. MaxLength is copied to the inner TextBox and can be
 * computed from the formatted bounds.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using System.Text.RegularExpressions;

using Xceed.Wpf.Toolkit;

using Jalrovik.Driver.DesktopApp.Helpers.Controls;
using System.Linq;
using System.Globalization;


namespace Jalrovik.Driver.DesktopApp.Helpers.Controls
{
    public class RestrictedDecimalUpDown : DecimalUpDown
    {
        public RestrictedDecimalUpDown()
        {
            // Lets the control itself take keyboard focus. OnPropertyChanged tests IsFocused on
            // this control, not on the inner TextBox.
            this.Focusable = true;

            // Routes paste commands inside the control through Pasting, which may cancel them. The
            // sender there is this control.
            DataObject.AddPastingHandler(this, Pasting);

            // The inner TextBox comes from the template and may not exist yet when MaxLength is
            // set, so the limit is copied again after every layout pass. A MaxLength of 0, the
            // default, leaves the TextBox without a length limit.
            LayoutUpdated += (sender, e) =>
            {
                if (TextBox != null)
                    this.TextBox.MaxLength = this.MaxLength;
            };
        }

        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }

        /// <summary>
        /// Defaults to 0. The change callback forwards each new value to the inner TextBox when it
        /// exists, and the coerce and validate callbacks accept any value unchanged.
        /// </summary>
        public static readonly DependencyProperty MaxLengthProperty = DependencyProperty.Register("MaxLength", typeof(int), typeof(RestrictedDecimalUpDown), new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback(OnMaxLengthChanged), new CoerceValueCallback(CoerceMaxLength)), new ValidateValueCallback(IsValidMaxLength));

        private static void OnMaxLengthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RestrictedDecimalUpDown control = d as RestrictedDecimalUpDown;

            if (control != null)
                if (control.TextBox != null)
                    control.TextBox.MaxLength = (int)e.NewValue;
        }

        private static object CoerceMaxLength(DependencyObject d, object value)
        {
            return value;
        }

        private static bool IsValidMaxLength(object value)
        {
            return true;
        }

        /// <summary>
        /// When set to true, MaxLength is recomputed at once from the formatted bounds. Setting it
        /// back to false keeps the last computed MaxLength.
        /// </summary>
        public bool AutoMaxLength
        {
            get { return (bool)GetValue(AutoMaxLengthProperty); }
            set { SetValue(AutoMaxLengthProperty, value); }
        }

        public static readonly DependencyProperty AutoMaxLengthProperty = DependencyProperty.Register("AutoMaxLength", typeof(bool), typeof(RestrictedDecimalUpDown), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback(OnAutoMaxLengthChanged), new CoerceValueCallback(CoerceAutoMaxLength)), new ValidateValueCallback(IsValidAutoMaxLength));

        private static void OnAutoMaxLengthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RestrictedDecimalUpDown control = d as RestrictedDecimalUpDown;

            if (control != null)
                control.UpdateMaxLength();
        }

        private static object CoerceAutoMaxLength(DependencyObject d, object value)
        {
            return value;
        }

        private static bool IsValidAutoMaxLength(object value)
        {
            return true;
        }

        /// <summary>
        /// Sets MaxLength to the longer of Minimum and Maximum formatted with FormatString, so
        /// either bound fits in full. Example: Minimum -100, Maximum 50 and F2 give "-100.00" (7
        /// characters) and "50.00" (5), so MaxLength becomes 7. Nothing changes while AutoMaxLength
        /// is false, either bound is null or FormatString is null.
        /// </summary>
        protected void UpdateMaxLength()
        {
            if (this.AutoMaxLength)
            {
                if (this.Minimum != null)
                {
                    if (this.Minimum.HasValue)
                    {
                        if (this.Maximum != null)
                        {
                            if (this.Maximum.HasValue && this.FormatString != null)
                            {
                                this.MaxLength = Math.Max(this.Minimum.Value.ToString(this.FormatString).Length, this.Maximum.Value.ToString(this.FormatString).Length);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The Minimum, Maximum and FormatString overrides all refresh the automatic MaxLength
        /// before the base handling runs.
        /// </summary>
        protected override void OnMinimumChanged(decimal? oldValue, decimal? newValue)
        {
            this.UpdateMaxLength();

            base.OnMinimumChanged(oldValue, newValue);
        }

        protected override void OnMaximumChanged(decimal? oldValue, decimal? newValue)
        {
            this.UpdateMaxLength();

            base.OnMaximumChanged(oldValue, newValue);
        }

        protected override void OnFormatStringChanged(string oldValue, string newValue)
        {
            this.UpdateMaxLength();

            base.OnFormatStringChanged(oldValue, newValue);
        }

        /// <summary>
        /// Remembers the latest non-null Value so that rejected or blank text can be rolled back to
        /// it. A null Value leaves the remembered one as it was.
        /// </summary>
        protected override void OnValueChanged(decimal? oldValue, decimal? newValue)
        {
            if (newValue != null)
                if (newValue.HasValue)
                    _LastValidValue = newValue;

            base.OnValueChanged(oldValue, newValue);
        }

        /// <summary>
        /// Null until Value first becomes non-null.
        /// </summary>
        private Nullable<decimal> _LastValidValue;

        /// <summary>
        /// While this control reports focus, a change of the property named Text is dropped if the
        /// on-screen text and the new text both parse and format to the same string with
        /// FormatString. The early return skips the base handling, which the comments below tie to
        /// undo behaviour. Example with F2: on-screen "1.5" and new "1.50" both give "1.50", so
        /// nothing is passed on. Without focus, or when either side fails to parse, the base always
        /// runs.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // NOTE: Issues with undo behaviors
            // http://wpftoolkit.codeplex.com/discussions/391464

            // Only perform percision matching within value which has focus (That allows dynamically changing the format string)
            if (this.IsFocused && e.Property.Name == "Text")
            {
                // Fixing undo issues which are caused by format string matching to Value
                // http://wpftoolkit.codeplex.com/discussions/391464

                string currentValueString = RestrictedDecimalUpDown.GetActualDisplayedText(this.TextBox);
                string formatString = this.FormatString;

                decimal currentValue = 0;
                decimal newValue = 0;
                if (decimal.TryParse(currentValueString, out currentValue) && decimal.TryParse(e.NewValue as string, out newValue))
                {
                    if (currentValue.ToString(formatString) == newValue.ToString(formatString))
                        return;
                }
            }

            base.OnPropertyChanged(e);
        }

        /// <summary>
        /// Checks typed text before the TextBox inserts it, but only when both bounds have values,
        /// and never for Tab. On rejection the box gets the clamped bound if one is returned,
        /// otherwise the last valid value. The input is then marked handled, so the typed
        /// characters are not inserted. The base handler runs in every case, after Handled is set.
        /// </summary>
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            // Check the last press key is Tab or Not
            if (e.Text != "\t")
            {
                if (this.Minimum != null)
                {
                    if (this.Minimum.HasValue)
                    {
                        if (this.Maximum != null)
                        {
                            if (this.Maximum.HasValue)
                            {
                                decimal minValue = this.Minimum.Value;
                                decimal maxValue = this.Maximum.Value;
                                string format = this.FormatString;

                                string newText;
                                // Example with Minimum 0, Maximum 100, F2, a dot separator and
                                // "99" with the caret at the end: typing "9" proposes "999". That
                                // is above 100, so newText is "100.00" and replaces the text.
                                if (!RestrictedDecimalUpDown.IsValidUserInput(RestrictedDecimalUpDown.GetProposedText(this.TextBox, e.Text), minValue, maxValue, format, out newText))
                                {
                                    // A null newText means the pattern failed or Minimum exceeds
                                    // Maximum, so no bound applies and the last valid value is
                                    // shown. If Value was never set, the text stays as it was.
                                    if (newText != null)
                                    {
                                        this.TextBox.Text = newText;
                                    }
                                    else if (_LastValidValue != null)
                                    {
                                        if (_LastValidValue.HasValue)
                                        {
                                            this.TextBox.Text = _LastValidValue.Value.ToString(format);
                                        }
                                    }

                                    e.Handled = true;
                                }
                            }
                        }
                    }
                }
            }

            base.OnPreviewTextInput(e);
        }

        /// <summary>
        /// Runs the final check as focus leaves, again only when both bounds have values. Blank or
        /// whitespace-only text is refilled with the last valid value. Other text goes through the
        /// stricter focus-loss check. The event is not marked handled, so only the text may change.
        /// </summary>
        protected override void OnPreviewLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            if (this.Minimum != null)
            {
                if (this.Minimum.HasValue)
                {
                    if (this.Maximum != null)
                    {
                        if (this.Maximum.HasValue)
                        {
                            decimal minValue = this.Minimum.Value;
                            decimal maxValue = this.Maximum.Value;
                            string format = this.FormatString;
                            string currentValue = this.TextBox.Text;

                            if (String.IsNullOrWhiteSpace(currentValue))
                            {
                                if (_LastValidValue != null)
                                {
                                    if (_LastValidValue.HasValue)
                                    {
                                        this.TextBox.Text = _LastValidValue.Value.ToString(format);
                                    }
                                }
                            }
                            else
                            {
                                string newText;
                                // Example with Minimum 10, Maximum 50 and F0: typing accepted "7",
                                // but here 7 is below 10, so the text becomes "10". A failure
                                // without a bound leaves the text untouched.
                                if (!RestrictedDecimalUpDown.IsValidUserInputWithMinCheck(currentValue, minValue, maxValue, format, out newText))
                                {
                                    if (newText != null)
                                    {
                                        this.TextBox.Text = newText;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            base.OnPreviewLostKeyboardFocus(e);
        }

        /// <summary>
        /// Space is checked by proposing a single space at the caret. The restricted patterns allow
        /// whitespace only next to a percent symbol, so a failed check swallows the key and
        /// replaces the text only when a bound is returned. Other keys, and Space with unrestricted
        /// formats, pass straight to the base.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Avoid the Space Key Press on FormatString like X0
            if (this.Minimum != null)
            {
                if (this.Minimum.HasValue)
                {
                    if (this.Maximum != null)
                    {
                        if (this.Maximum.HasValue)
                        {
                            decimal minValue = this.Minimum.Value;
                            decimal maxValue = this.Maximum.Value;
                            string format = this.FormatString;

                            if (e.Key == Key.Space)
                            {
                                string newText;

                                if (!RestrictedDecimalUpDown.IsValidUserInput(RestrictedDecimalUpDown.GetProposedText(this.TextBox, " "), minValue, maxValue, format, out newText))
                                {
                                    if (newText != null)
                                    {
                                        this.TextBox.Text = newText;
                                    }

                                    e.Handled = true;
                                }
                            }
                        }
                    }
                }
            }

            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// Validates a paste against the text it would produce, when both bounds have values.
        /// Non-string data is always cancelled. String data that fails is cancelled, and the box
        /// shows the returned bound if there is one. Unlike typing, there is no fallback to the
        /// last valid value.
        /// </summary>
        private static void Pasting(object sender, DataObjectPastingEventArgs e)
        {
            var upDown = sender as RestrictedDecimalUpDown;

            if (upDown.Minimum != null)
            {
                if (upDown.Minimum.HasValue)
                {
                    if (upDown.Maximum != null)
                    {
                        if (upDown.Maximum.HasValue)
                        {
                            decimal minValue = upDown.Minimum.Value;
                            decimal maxValue = upDown.Maximum.Value;
                            string format = upDown.FormatString;

                            if (e.DataObject.GetDataPresent(typeof(string)))
                            {
                                var pastedText = e.DataObject.GetData(typeof(string)) as string;

                                string newText;

                                if (!RestrictedDecimalUpDown.IsValidUserInput(RestrictedDecimalUpDown.GetProposedText(upDown.TextBox, pastedText), minValue, maxValue, format, out newText))
                                {
                                    if (newText != null)
                                    {
                                        upDown.TextBox.Text = newText;
                                    }

                                    e.CancelCommand();
                                }
                            }
                            else
                            {
                                e.CancelCommand();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Judges text proposed while editing. It returns true to accept. It returns false to
        /// reject, with newText set to the formatted bound when the text parsed but lay out of
        /// range, and null when the pattern or the bounds rule it out. Minimum above Maximum
        /// rejects everything, and formats other than the three recognised kinds accept everything.
        /// </summary>
        private static bool IsValidUserInput(string text, decimal min, decimal max, string format, out string newText)
        {
            newText = null;

            // Recognised formats: "0" and "0.00" style zero formats, "F"/"Fn" and "P"/"Pn".
            // Formats such as "N2" or "C" match none of the three.
            Regex zeroFormatRegex = new Regex("^[0][.]?[0]*$");
            Regex numberFormatRegex = new Regex("^[F][\\d]*$");
            Regex percentFormatRegex = new Regex("^[P][\\d]*$");
            if (min > max)
                return false;
            if (!zeroFormatRegex.IsMatch(format) && !numberFormatRegex.IsMatch(format) && !percentFormatRegex.IsMatch(format))
                return true;

            // Currency : C
            // Scientific(Exponential) : E/e
            // Fixed-Point : F
            // General : G
            // Number : N
            // Percent : P
            // Round-Trip : R
            // Pad with leading zeros : D/d
            // Hexadecimal : X/x
            // Date : D/d
            // Time : T/t
            // Round-Trip : O/o
            // Year Month : Y

            // In Double, 2 decimal means 0.01
            // In integer, 0 decimal means Zero

            StringBuilder regexText = new StringBuilder();
            regexText.Append("^");

            int numberOfDecimals = 0;
            string negativeSign = null;
            string positiveSign = null;
            bool isPercentagePattern = false;

            // Custom : "0.00"
            if (format.StartsWith("0") && format.Contains('.'))
            {
                // The decimal count is the number of characters after the first dot, so "0.00"
                // gives 2. A zero format without a dot, such as "00", takes no branch and allows
                // no decimals.
                numberOfDecimals = format.Split('.')[1].Length;
            }
            // Fixed-Point : "F"
            else if (format.StartsWith("F"))
            {
                // "F3" gives 3 decimals, and a bare "F" uses the culture's default number of
                // decimal digits.
                numberOfDecimals = format.Length > 1 ? int.Parse(format.TrimStart('F')) : CultureInfo.CurrentCulture.NumberFormat.NumberDecimalDigits;
            }
            // Percent : "P"
            else if (format.StartsWith("P"))
            {
                numberOfDecimals = format.Length > 1 ? int.Parse(format.TrimStart('P')) : CultureInfo.CurrentCulture.NumberFormat.PercentDecimalDigits;
                // The culture decides where the percent symbol sits. If 1 formatted with P0 starts
                // with the symbol, negativeSign holds it as an optional prefix; otherwise
                // positiveSign holds it as an optional suffix. Neither variable holds a minus sign
                // here.
                if (1.ToString("P0").StartsWith(CultureInfo.CurrentCulture.NumberFormat.PercentSymbol))
                    negativeSign = CultureInfo.CurrentCulture.NumberFormat.PercentSymbol;
                else
                    positiveSign = CultureInfo.CurrentCulture.NumberFormat.PercentSymbol;

                isPercentagePattern = true;
            }

            if (!String.IsNullOrEmpty(negativeSign))
            {
                regexText.Append("[" + negativeSign + "]?");
                regexText.Append("\\s*");
            }

            // A minus sign is required when the whole range is negative, optional when the range
            // spans zero, and not allowed when Minimum is zero or more.
            if (min < 0)
            {
                if (max < 0)
                    regexText.Append("[" + CultureInfo.CurrentCulture.NumberFormat.NegativeSign + "]{1}");
                else
                    regexText.Append("[" + CultureInfo.CurrentCulture.NumberFormat.NegativeSign + "]?");
            }

            regexText.Append("[\\d]*");

            // Example with Minimum 0, Maximum 100, F2 and a dot separator: the pattern is
            // ^[\d]*[.]?[\d]{0,2}$. "12.34" passes, "12.345" and "-1" fail, and "" or a lone "."
            // pass so the box can be cleared or a number started.
            if (numberOfDecimals > 0)
            {
                regexText.Append("[" + CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + "]?");
                regexText.Append("[\\d]{0,");
                regexText.Append(numberOfDecimals);
                regexText.Append("}");
            }

            if (!String.IsNullOrEmpty(positiveSign))
            {
                regexText.Append("\\s*");
                regexText.Append("[" + positiveSign + "]?");
            }

            regexText.Append("$");

            Regex regex = new Regex(regexText.ToString());

            if (!regex.IsMatch(text))
                return false;

            // Additional process. Value validation
            string targetText = text;

            // Only a trailing percent symbol is stripped, by its first character, and then the
            // surrounding whitespace: "50 %" becomes "50".
            if (!String.IsNullOrEmpty(positiveSign))
            {
                targetText = targetText.TrimEnd(positiveSign.ToCharArray()[0]);
                targetText = targetText.Trim();
            }

            // Value Check. In this case use out value
            decimal currentValue;
            // Parsing uses the current culture. Text that matched the pattern but does not parse,
            // such as "" or ".", is accepted so partial input stays editable.
            if (Decimal.TryParse(targetText, out currentValue))
            {
                if (isPercentagePattern)
                {
                    // Percent text is typed in hundreds while the bounds are fractions, so "50"
                    // becomes 0.5 before it is compared with Minimum and Maximum.
                    currentValue /= new decimal(100);
                }

                // A non-negative value below a positive Minimum passes, since more digits may
                // bring it into range. With Minimum 10, typing "1" on the way to "15" is allowed.
                // The focus-loss check later replaces it with Minimum if it stays too low.
                if (min > 0 && currentValue >= 0 && currentValue < min)
                {
                    // Do Nothing. Give a chance to the user to complete the value. After losing focus, user can't input anymore and results will be min value (if empty).

                    return true;   // Small value is validated here. On losing the focus, value will be min if it's below
                }
                else if (currentValue < min)
                {
                    // Example with Minimum -5, Maximum 5 and F0: "-7" gives newText "-5".
                    newText = min.ToString(format);
                }
                else if (currentValue > max)
                {
                    newText = max.ToString(format);
                }
                else
                {
                    // This value is valid
                    return true;
                }
            }
            else
            {
                // Value can't be converted to number, but valid String format.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Uses the same pattern and parsing as IsValidUserInput but runs when focus leaves, with
        /// two differences. First, Minimum above Maximum or an unrecognised format returns false
        /// with newText null, so the caller leaves the text alone. Second, there is no leniency:
        /// any value below Minimum becomes the formatted Minimum.
        /// </summary>
        private static bool IsValidUserInputWithMinCheck(string text, decimal min, decimal max, string format, out string newText)
        {
            newText = null;

            Regex zeroFormatRegex = new Regex("^[0][.]?[0]*$");
            Regex numberFormatRegex = new Regex("^[F][\\d]*$");
            Regex percentFormatRegex = new Regex("^[P][\\d]*$");
            if (min > max || !zeroFormatRegex.IsMatch(format) && !numberFormatRegex.IsMatch(format) && !percentFormatRegex.IsMatch(format))
                return false;

            // Currency : C
            // Scientific(Exponential) : E/e
            // Fixed-Point : F
            // General : G
            // Number : N
            // Percent : P
            // Round-Trip : R
            // Pad with leading zeros : D/d
            // Hexadecimal : X/x
            // Date : D/d
            // Time : T/t
            // Round-Trip : O/o
            // Year Month : Y

            // In Double, 2 decimal means 0.01
            // In integer, 0 decimal means Zero

            StringBuilder regexText = new StringBuilder();
            regexText.Append("^");

            int numberOfDecimals = 0;
            string negativeSign = null;
            string positiveSign = null;
            bool isPercentagePattern = false;

            // Custom : "0.00"
            if (format.StartsWith("0") && format.Contains('.'))
            {
                numberOfDecimals = format.Split('.')[1].Length;
            }
            // Fixed-Point : "F"
            else if (format.StartsWith("F"))
            {
                numberOfDecimals = format.Length > 1 ? int.Parse(format.TrimStart('F')) : CultureInfo.CurrentCulture.NumberFormat.NumberDecimalDigits;
            }
            // Percent : "P"
            else if (format.StartsWith("P"))
            {
                numberOfDecimals = format.Length > 1 ? int.Parse(format.TrimStart('P')) : CultureInfo.CurrentCulture.NumberFormat.PercentDecimalDigits;
                if (1.ToString("P0").StartsWith(CultureInfo.CurrentCulture.NumberFormat.PercentSymbol))
                    negativeSign = CultureInfo.CurrentCulture.NumberFormat.PercentSymbol;
                else
                    positiveSign = CultureInfo.CurrentCulture.NumberFormat.PercentSymbol;

                isPercentagePattern = true;
            }

            if (!String.IsNullOrEmpty(negativeSign))
            {
                regexText.Append("[" + negativeSign + "]?");
                regexText.Append("\\s*");
            }

            if (min < 0)
            {
                if (max < 0)
                    regexText.Append("[" + CultureInfo.CurrentCulture.NumberFormat.NegativeSign + "]{1}");
                else
                    regexText.Append("[" + CultureInfo.CurrentCulture.NumberFormat.NegativeSign + "]?");
            }

            regexText.Append("[\\d]*");

            if (numberOfDecimals > 0)
            {
                regexText.Append("[" + CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + "]?");
                regexText.Append("[\\d]{0,");
                regexText.Append(numberOfDecimals);
                regexText.Append("}");
            }

            if (!String.IsNullOrEmpty(positiveSign))
            {
                regexText.Append("\\s*");
                regexText.Append("[" + positiveSign + "]?");
            }

            regexText.Append("$");

            Regex regex = new Regex(regexText.ToString());

            if (!regex.IsMatch(text))
                return false;

            // Additional process. Value validation
            string targetText = text;

            if (!String.IsNullOrEmpty(positiveSign))
            {
                targetText = targetText.TrimEnd(positiveSign.ToCharArray()[0]);
                targetText = targetText.Trim();
            }

            // Value Check. In this case use out value

            decimal currentValue;
            if (Decimal.TryParse(targetText, out currentValue))
            {
                if (isPercentagePattern)
                {
                    currentValue /= new decimal(100);
                }

                if (currentValue < min)
                {
                    newText = min.ToString(format);

                    // Invalid
                }
                else if (currentValue > max)
                {
                    newText = max.ToString(format);

                    // Invalid
                }
                else
                {
                    // Valid
                    return true;
                }
            }
            else
            {
                // Value can't be converted to number, but valid String format.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Rebuilds the TextBox content from GetLineText line by line, with a line break between
        /// lines but none after the last. A single-line box yields its one line.
        /// </summary>
        private static string GetActualDisplayedText(TextBox textBox)
        {
            StringBuilder displayText = new StringBuilder();
            for (int i = 0; i < textBox.LineCount; i++)
            {
                if (i + 1 < textBox.LineCount)
                    displayText.AppendLine(textBox.GetLineText(i));
                else
                    displayText.Append(textBox.GetLineText(i));
            }

            return displayText.ToString();
        }

        /// <summary>
        /// Predicts the text after an edit by removing the selected span and then inserting newText
        /// at CaretIndex. Example: "1234" with "23" selected and the caret at 1, typing "9", gives
        /// "194". A null newText only removes the selection.
        /// </summary>
        private static string GetProposedText(TextBox textBox, string newText)
        {
            string text = RestrictedDecimalUpDown.GetActualDisplayedText(textBox);

            if (textBox.SelectionStart != -1)
            {
                text = text.Remove(textBox.SelectionStart, textBox.SelectionLength);
            }

            if (newText != null)
            {
                text = text.Insert(textBox.CaretIndex, newText);
            }

            return text;
        }
    }
}
