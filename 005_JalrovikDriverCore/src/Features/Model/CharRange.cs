/*
 * Holds an integer pair printed as "min:max"; for example, 3 and 9 give "3:9".
 */
namespace Jalrovik.Driver.Core.Features.Model
{
    public class CharRange
    {
        public int MinValue { get; set; }

        public int MaxValue { get; set; }

        public override string ToString()
        {
            return string.Format("{0}:{1}", MinValue, MaxValue);
        }
    }
}
