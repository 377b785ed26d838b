// Stand-in for the spin-box base of the Xceed WPF Toolkit (Xceed.Wpf.Toolkit), which no package registry
// serves here. It holds only what RestrictedDecimalUpDown / RestrictedIntegerUpDown use: Value, Minimum,
// Maximum, FormatString, Text, the TextBox part and the On...Changed hooks, plus working up/down buttons
// and Up/Down keys.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// Text box with up/down buttons holding a nullable number kept between Minimum and Maximum.
    /// The text is parsed into Value while typing and written back in FormatString when the focus leaves.
    /// </summary>
    public abstract class NumericUpDown<T> : ContentControl where T : struct, IComparable<T>, IFormattable
    {
        #region Fields
        private bool _IsSyncing;
        #endregion

        #region Constructors
        /// <summary>
        /// The parts are built in code inside a ContentControl, so there is no control template or
        /// PART_TextBox to restyle, unlike the templated Xceed control. Spinning with the mouse
        /// wheel, which the toolkit supports, is not handled here.
        /// </summary>
        protected NumericUpDown()
        {
            IsTabStop = false;

            TextBox = new TextBox();
            TextBox.SetBinding(TextBox.TextProperty, new Binding("Text") { Source = this, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

            RepeatButton upButton = new RepeatButton() { Content = "\u25B2", FontSize = 6, Focusable = false };
            RepeatButton downButton = new RepeatButton() { Content = "\u25BC", FontSize = 6, Focusable = false };
            upButton.Click += (sender, e) => Spin(true);
            downButton.Click += (sender, e) => Spin(false);

            UniformGrid buttons = new UniformGrid() { Rows = 2, Columns = 1 };
            buttons.Children.Add(upButton);
            buttons.Children.Add(downButton);

            DockPanel panel = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Right);
            panel.Children.Add(buttons);
            panel.Children.Add(TextBox);
            Content = panel;
        }
        #endregion

        #region Dependency Properties
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(Nullable<T>), typeof(NumericUpDown<T>), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValue));

        public Nullable<T> Value
        {
            get { return (Nullable<T>)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Minimum and Maximum default to null here, which means no bound. Xceed's IntegerUpDown
        /// and DecimalUpDown instead default them to the type's MinValue and MaxValue.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(Nullable<T>), typeof(NumericUpDown<T>), new PropertyMetadata(null, OnMinimumChanged));

        public Nullable<T> Minimum
        {
            get { return (Nullable<T>)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(Nullable<T>), typeof(NumericUpDown<T>), new PropertyMetadata(null, OnMaximumChanged));

        public Nullable<T> Maximum
        {
            get { return (Nullable<T>)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public static readonly DependencyProperty FormatStringProperty = DependencyProperty.Register("FormatString", typeof(string), typeof(NumericUpDown<T>), new PropertyMetadata(String.Empty, OnFormatStringChanged));

        public string FormatString
        {
            get { return (string)GetValue(FormatStringProperty); }
            set { SetValue(FormatStringProperty, value); }
        }

        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(NumericUpDown<T>), new FrameworkPropertyMetadata(String.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnTextChanged));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        #endregion

        #region Properties
        /// <summary>
        /// The text box part the number is typed into
        /// </summary>
        protected TextBox TextBox { get; private set; }
        #endregion

        #region Number handling
        protected abstract bool TryParse(string text, out T value);

        /// <summary>
        /// Each spin moves by whatever Step returns, which is 1 in both subclasses. There is no
        /// Increment property, unlike the toolkit, where the step size can be set and defaults to
        /// 1.
        /// </summary>
        protected abstract T Step(T value, bool up);

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((NumericUpDown<T>)d).OnValueChanged((Nullable<T>)e.OldValue, (Nullable<T>)e.NewValue);
        }

        private static void OnMinimumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((NumericUpDown<T>)d).OnMinimumChanged((Nullable<T>)e.OldValue, (Nullable<T>)e.NewValue);
        }

        private static void OnMaximumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((NumericUpDown<T>)d).OnMaximumChanged((Nullable<T>)e.OldValue, (Nullable<T>)e.NewValue);
        }

        private static void OnFormatStringChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((NumericUpDown<T>)d).OnFormatStringChanged((string)e.OldValue, (string)e.NewValue);
        }

        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((NumericUpDown<T>)d).SyncValueFromText();
        }

        private static object CoerceValue(DependencyObject d, object value)
        {
            NumericUpDown<T> control = (NumericUpDown<T>)d;
            Nullable<T> number = (Nullable<T>)value;

            if (!number.HasValue)
                return value;

            if (control.Minimum.HasValue && number.Value.CompareTo(control.Minimum.Value) < 0)
                return control.Minimum.Value;

            if (control.Maximum.HasValue && number.Value.CompareTo(control.Maximum.Value) > 0)
                return control.Maximum.Value;

            return value;
        }

        protected virtual void OnValueChanged(Nullable<T> oldValue, Nullable<T> newValue)
        {
            if (!_IsSyncing)
                SyncTextFromValue();
        }

        protected virtual void OnMinimumChanged(Nullable<T> oldValue, Nullable<T> newValue)
        {
            CoerceValue(ValueProperty);
        }

        protected virtual void OnMaximumChanged(Nullable<T> oldValue, Nullable<T> newValue)
        {
            CoerceValue(ValueProperty);
        }

        protected virtual void OnFormatStringChanged(string oldValue, string newValue)
        {
            SyncTextFromValue();
        }

        private void SyncValueFromText()
        {
            if (_IsSyncing)
                return;

            _IsSyncing = true;
            try
            {
                T number;
                if (String.IsNullOrWhiteSpace(Text))
                    Value = null;
                else if (TryParse(Text.Trim(), out number))
                    Value = number;
            }
            finally
            {
                _IsSyncing = false;
            }
        }

        private void SyncTextFromValue()
        {
            _IsSyncing = true;
            try
            {
                // Text is always formatted and parsed with the current culture. The toolkit
                // instead uses its own CultureInfo property, which can be set on the control.
                Text = Value.HasValue ? Value.Value.ToString(FormatString, CultureInfo.CurrentCulture) : String.Empty;
            }
            finally
            {
                _IsSyncing = false;
            }
        }

        private void Spin(bool up)
        {
            SyncValueFromText();

            if (Value.HasValue)
                Value = Step(Value.Value, up);
            else
                Value = up ? (Minimum ?? default(T)) : (Maximum ?? default(T));

            SyncTextFromValue();
        }
        #endregion

        #region Overrides
        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);

            if (e.NewFocus == this)
                TextBox.Focus();
        }

        protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsKeyboardFocusWithinChanged(e);

            if (!(bool)e.NewValue)
            {
                SyncValueFromText();
                SyncTextFromValue();
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);

            if (!e.Handled && (e.Key == Key.Up || e.Key == Key.Down))
            {
                Spin(e.Key == Key.Up);
                e.Handled = true;
            }
        }
        #endregion
    }
}
