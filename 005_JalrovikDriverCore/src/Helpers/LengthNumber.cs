using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Jalrovik.Driver.Core.Helpers
{
    // This structure was created to solve a problem with Bug 64926 - also happens in RL4
    // Essentially when values are converted between Microns to 1/10000th inch and & visa versa, they don't always get converted back to themselves
    // Consider 21.531 mm coming in - 21531 microns - which when converted to 1/10000th of an inch is 847.675 (847/10000's of an inch, or 8475 1/1000000's of an inch)
    // 847.675/10000ths converts back to 21530 microns (casting off the .675 in to int)
    // This structure keeps a running calculation in Microns, and in 1/1000000ths of an Inch.  Doing that, the round trip of calculation always ends up with 847.675 1/10000th's of an inch
    // BugzillaFB595 RL4 This checkin Also added the Hundredths of an inch as numbers are passed out of driver so they meet PPD spec
    // Implicit is a dirty word - The coding rule for this code base is to be explicit on every cast.  You'll notice the explicit casts.
    [DataContract]
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1307:AccessibleFieldsMustBeginWithUpperCaseLetter", Justification = "Data contract")]
    public struct LengthNumber
    {
        // Will roundtrip back to the same number no matter where it came from or what it is new calculated value is
        [DataMember]
        private int _Microns;

        // Not precise but will match PPD files - which means it appears more natural to a software developer
        [DataMember]
        private int _ThousanthsOfAnInch;

        private static readonly Tuple<int, int, int>[] MicronsToThousanthsOfAnInch = new[]
            {
                new Tuple<int, int, int>(431800, 431990, 17000)
            };
        
        private LengthNumber(int microns, int thousanthsOfAnInch)
        {
            _Microns = microns;
            _ThousanthsOfAnInch = thousanthsOfAnInch;
        }
        
        [DataMember]
        public decimal Inches
        {
            get
            {
                /* Double is faster but is imprecise and causes problems with layout
                 * That said, all calculations need to reflect this - it is what the printer expects
                 */ 

                return ((decimal)ThousanthsOfAnInch / 1000);
            }
            set
            {
                _Microns = (int)(value * 25400);
                _ThousanthsOfAnInch = (int)(value * 1000.0m);
            }
        }

        [DataMember]
        public int ThousanthsOfAnInch
        {
            get
            {
                return _ThousanthsOfAnInch;
            }
            set
            {
                _Microns = ((value * 254) / 10);
                _ThousanthsOfAnInch = value;
            }
        }

        [DataMember]
        public int HunderedthsOfAnInch
        {
            get
            {
                return _ThousanthsOfAnInch / 10;
            }
            set
            {
                _Microns = value * 254;
                _ThousanthsOfAnInch = value * 10;
            }
        }

        [DataMember]
        public decimal MM
        {
            // Will roundtrip back to the same number no matter where it came from or what it is new calculated value is
            get
            {
                return ((decimal)Microns / 1000);
            }
            set
            {
                _Microns = (int)(value * 1000);
                _ThousanthsOfAnInch = (int)(value / 0.0254m);
            }
        }

        [DataMember]
        public int Microns
        {
            get
            {
                return _Microns;
            }
            set
            {
                _Microns = value;
                _ThousanthsOfAnInch = (int)(value / (double)25.4);

                foreach (var tuple in MicronsToThousanthsOfAnInch)
                {
                    if (value >= tuple.Item1 && value <= tuple.Item2)
                    {
                        _ThousanthsOfAnInch = tuple.Item3;
                    }
                }
            }
        }

        public static LengthNumber operator +(LengthNumber x, LengthNumber y)
        {
            return new LengthNumber(x.Microns + y.Microns, x._ThousanthsOfAnInch + y._ThousanthsOfAnInch);
        }

        public static LengthNumber operator -(LengthNumber x, LengthNumber y)
        {
            return new LengthNumber(x.Microns - y.Microns, x._ThousanthsOfAnInch - y._ThousanthsOfAnInch);
        }

        public static LengthNumber operator *(LengthNumber x, LengthNumber y)
        {
            return new LengthNumber(x.Microns * y.Microns, x._ThousanthsOfAnInch * y._ThousanthsOfAnInch);
        }

        public static LengthNumber operator /(LengthNumber x, LengthNumber y)
        {
            return new LengthNumber { Microns = x.Microns / y.Microns };
        }

        public override int GetHashCode()
        {
            return _ThousanthsOfAnInch.GetHashCode() + _Microns.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if ((obj as LengthNumber?) == this)
            {
                return true;
            }

            return false;
        }

        public static bool operator ==(LengthNumber x, LengthNumber y)
        {
            if (x._ThousanthsOfAnInch == y._ThousanthsOfAnInch && x._Microns == y._Microns)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool operator !=(LengthNumber x, LengthNumber y)
        {
            return !(x == y);
        }

        public static bool operator >(LengthNumber x, LengthNumber y)
        {
            if ((x._ThousanthsOfAnInch > y._ThousanthsOfAnInch && x._Microns < y._Microns)
                || x._ThousanthsOfAnInch < y._ThousanthsOfAnInch && x._Microns > y._Microns)
            {
                // We don't support Irrational Numbers (think Pi)
                throw new InvalidOperationException("Cannot compare LengthNumber");
            }

            if ((x._ThousanthsOfAnInch > y._ThousanthsOfAnInch && x._Microns >= y._Microns)
                || (x._ThousanthsOfAnInch >= y._ThousanthsOfAnInch && x._Microns > y._Microns))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool operator >=(LengthNumber x, LengthNumber y)
        {
            return x > y || x == y;
        }

        public static bool operator <(LengthNumber x, LengthNumber y)
        {
            return !(x >= y);
        }

        public static bool operator <=(LengthNumber x, LengthNumber y)
        {
            return !(x > y);
        }
    }
}
