/*
 * Holds a mutable pair of DateTime bounds with no check that Begin precedes End; any bound not
 * supplied stays at DateTime.MinValue.
 */
using System;
using System.ComponentModel;

namespace QuareRex.DataStruct
{
    /// <summary>
    /// Registers DateRangeTypeConverter with TypeDescriptor, so designers and property grids
    /// convert this type through that converter.
    /// </summary>
    [TypeConverter(typeof(DateRangeTypeConverter))]
    public class DateRange
    {
        DateTime begin = DateTime.MinValue;
        DateTime end = DateTime.MinValue;

        public DateRange()
        {
        }

        public DateRange(DateTime begin, DateTime end)
        {
            this.begin = begin;
            this.end = end;
        }

        public DateRange(DateTime begin)
        {
            this.begin = begin;
            // Matches the field initializer, so a range built from one date always reports End as
            // DateTime.MinValue.
            this.end = DateTime.MinValue;
        }

        public DateTime Begin
        {
            get
            {
                return this.begin;
            }
            set
            {
                this.begin = value;
            }
        }

        public DateTime End
        {
            get
            {
                return this.end;
            }
            set
            {
                this.end = value;
            }
        }

        public override string ToString()
        {
            // Each date uses DateTime's default current-culture format, so the comma-joined text
            // varies with the thread culture.
            return String.Format("{0},{1}", begin, end);
        }
    }
}
