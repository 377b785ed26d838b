// Stand-in for Xceed.Wpf.Toolkit.IntegerUpDown (Xceed WPF Toolkit, not served here): a spin box over int?,
// stepping by 1. See NumericUpDown.cs.
using System.Globalization;

namespace Xceed.Wpf.Toolkit
{
    public class IntegerUpDown : NumericUpDown<int>
    {
        protected override bool TryParse(string text, out int value)
        {
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.CurrentCulture, out value);
        }

        protected override int Step(int value, bool up)
        {
            if (up)
                return value == int.MaxValue ? value : value + 1;

            return value == int.MinValue ? value : value - 1;
        }
    }
}
