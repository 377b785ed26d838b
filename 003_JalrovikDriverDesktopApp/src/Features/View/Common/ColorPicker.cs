/*
 * Builds a colour dialog entirely in code: sixteen basic swatches, a row of custom swatches, red,
 * green and blue sliders from 0 to 255 with number readouts, a sample rectangle, and the +, OK and
 * Cancel buttons. SelectedColor is the single current value. Swatch clicks and slider moves set
 * it, and its setter pushes it back into the sliders and the sample through ShowColor. The
 * _Updating flag keeps that push from setting SelectedColor again. The custom row is rebuilt from
 * CustomColors on Loaded and after each '+', so callers can fill the list before showing the
 * dialog.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Jalrovik.Driver.DesktopApp.Features.View.Common
{
    /// <summary>
    /// Colour dialog: basic colours, the caller's custom colours, red/green/blue sliders and a sample.
    /// "+" adds the current colour to CustomColors, which the caller reads back after OK.
    /// </summary>
    public class ColorPicker : Window
    {
        #region Fields
        private static readonly Color[] _BasicColors =
        {
            Colors.Black, Colors.Gray, Colors.Silver, Colors.White,
            Colors.Maroon, Colors.Red, Colors.Olive, Colors.Yellow,
            Colors.Green, Colors.Lime, Colors.Teal, Colors.Cyan,
            Colors.Navy, Colors.Blue, Colors.Purple, Colors.Magenta,
        };

        /// <summary>
        /// Backs CustomColors. The '+' handler checks for duplicates before adding, and colours a
        /// caller adds directly are shown as given.
        /// </summary>
        private readonly List<Color> _CustomColors = new List<Color>();
        private readonly WrapPanel _CustomPanel = new WrapPanel() { Width = 176 };
        private readonly Slider[] _Sliders = new Slider[3];
        private readonly Rectangle _Sample = new Rectangle() { Height = 32, Stroke = Brushes.Gray, Margin = new Thickness(0, 4, 0, 4) };
        /// <summary>
        /// Starts black, so the sliders read 0, 0, 0 after the constructor's ShowColor call.
        /// </summary>
        private Color _SelectedColor = Colors.Black;
        /// <summary>
        /// True while ShowColor writes the sliders, so their ValueChanged handlers then only update
        /// the readouts.
        /// </summary>
        private bool _Updating;
        #endregion

        #region Constructors
        public ColorPicker()
        {
            ShowInTaskbar = false;
            ResizeMode = ResizeMode.NoResize;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // Owned by whichever application window is active. With no Application or no active
            // window, Owner stays null.
            Owner = Application.Current?.Windows.OfType<Window>().FirstOrDefault(x => x.IsActive);

            StackPanel panel = new StackPanel() { Margin = new Thickness(8) };

            // The 176-wide panels fit eight swatches of 22 units (20 plus a margin of 1 on each
            // side) per row, so the sixteen basic colours fill two rows.
            WrapPanel basicPanel = new WrapPanel() { Width = 176 };
            foreach (Color color in _BasicColors)
            {
                basicPanel.Children.Add(CreateSwatch(color));
            }
            panel.Children.Add(basicPanel);
            panel.Children.Add(new Separator());
            panel.Children.Add(_CustomPanel);

            string[] names = { "R", "G", "B" };
            for (int i = 0; i < 3; i++)
            {
                DockPanel row = new DockPanel();
                TextBlock value = new TextBlock() { Width = 28, TextAlignment = TextAlignment.Right };
                // Snapping to ticks of 1 keeps each slider on whole numbers, so the byte casts
                // below see integers from 0 to 255.
                _Sliders[i] = new Slider() { Minimum = 0, Maximum = 255, IsSnapToTickEnabled = true, TickFrequency = 1, Width = 120 };
                // Each handler updates its own readout, then rebuilds the colour from all three
                // sliders. For example, sliders at 255, 128 and 0 give #FF8000.
                _Sliders[i].ValueChanged += (sender, e) =>
                {
                    value.Text = ((int)e.NewValue).ToString();
                    // Skipped during ShowColor. Otherwise, writing the first slider would build a
                    // colour from the new red and the two old values, and that colour would
                    // overwrite the one being shown.
                    if (!_Updating)
                    {
                        SelectedColor = Color.FromRgb((byte)_Sliders[0].Value, (byte)_Sliders[1].Value, (byte)_Sliders[2].Value);
                    }
                };
                // The readout is docked right before it is added, so the slider, added last, fills
                // the remaining width.
                DockPanel.SetDock(value, Dock.Right);
                row.Children.Add(new TextBlock() { Text = names[i], Width = 16 });
                row.Children.Add(value);
                row.Children.Add(_Sliders[i]);
                panel.Children.Add(row);
            }
            panel.Children.Add(_Sample);

            StackPanel buttons = new StackPanel() { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            Button add = new Button() { Content = "+", MinWidth = 24, Margin = new Thickness(0, 0, 16, 0) };
            add.Click += (sender, e) =>
            {
                // Adds a colour only once, then rebuilds every custom swatch from the list.
                if (!_CustomColors.Contains(SelectedColor))
                {
                    _CustomColors.Add(SelectedColor);
                    RefreshCustomColors();
                }
            };
            Button ok = new Button() { Content = "OK", MinWidth = 64, IsDefault = true, Margin = new Thickness(0, 0, 4, 0) };
            // Closes the dialog with a true result; Cancel closes it through IsCancel instead.
            ok.Click += (sender, e) => DialogResult = true;
            buttons.Children.Add(add);
            buttons.Children.Add(ok);
            buttons.Children.Add(new Button() { Content = "Cancel", MinWidth = 64, IsCancel = true });
            panel.Children.Add(buttons);

            Content = panel;
            // Filling the row on Loaded shows the colours a caller added to CustomColors after
            // construction.
            Loaded += (sender, e) => RefreshCustomColors();
            // Pushes the starting black into the sliders and the sample before the window is
            // shown.
            ShowColor();
        }
        #endregion

        #region Properties
        /// <summary>
        /// The colour chosen in the dialog
        /// </summary>
        public Color SelectedColor
        {
            get { return _SelectedColor; }
            set
            {
                _SelectedColor = value;
                // Every assignment, whether from code, a swatch or a slider, redraws the sliders
                // and the sample.
                ShowColor();
            }
        }

        /// <summary>
        /// The user's custom colours, shown under the basic ones
        /// </summary>
        public List<Color> CustomColors
        {
            // Returns the live list itself, so a caller can read the colours added with '+' after
            // OK.
            get { return _CustomColors; }
        }
        #endregion

        #region UI
        private Button CreateSwatch(Color color)
        {
            Button swatch = new Button()
            {
                Width = 20,
                Height = 20,
                Margin = new Thickness(1),
                Background = new SolidColorBrush(color),
                ToolTip = "#" + color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2"),
            };
            // Captures this swatch's colour, and a click selects it through the SelectedColor
            // setter.
            swatch.Click += (sender, e) => SelectedColor = color;

            return swatch;
        }

        private void RefreshCustomColors()
        {
            // Clearing first means a refresh never shows a swatch twice.
            _CustomPanel.Children.Clear();
            foreach (Color color in _CustomColors)
            {
                _CustomPanel.Children.Add(CreateSwatch(color));
            }
        }

        private void ShowColor()
        {
            _Updating = true;
            _Sliders[0].Value = _SelectedColor.R;
            _Sliders[1].Value = _SelectedColor.G;
            _Sliders[2].Value = _SelectedColor.B;
            _Updating = false;

            _Sample.Fill = new SolidColorBrush(_SelectedColor);
        }
        #endregion
    }
}
