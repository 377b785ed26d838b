// Stand-in for Xceed.Wpf.Toolkit.DecimalUpDown (Xceed WPF Toolkit, not served here): a spin box over decimal?,
// stepping by 1. See NumericUpDown.cs.
using System.Globalization;

namespace Xceed.Wpf.Toolkit
{
    public class DecimalUpDown : NumericUpDown<decimal>
    {
        protected override bool TryParse(string text, out decimal value)
        {
            return decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out value);
        }

        protected override decimal Step(decimal value, bool up)
        {
            return up ? value + 1 : value - 1;
        }
    }
}
