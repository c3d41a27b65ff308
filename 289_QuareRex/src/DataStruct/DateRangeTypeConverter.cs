/*
 * Turns a DateRange into text through its ToString and parses a comma-separated "start,end" string
 * back into a DateRange. Other inputs, and strings that fail to parse, go to the base
 * TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace QuareRex.DataStruct
{
	public class DateRangeTypeConverter : TypeConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// The cast requires value to be a DateRange, and destinationType is not consulted.
			DateRange dtRange = ((DateRange)value);
			return dtRange.ToString();
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				// A string with fewer than two parts, or with a half that DateTime.Parse rejects,
				// throws here and is handed to the base converter.
				try
				{  
					//Split the value string into its two halves, using a comma as the delimiter
					string[] halves = ((string)value).Split(',');
					//Create a new DateRange from both halves of the string
					return new DateRange(DateTime.Parse(halves[0]), DateTime.Parse(halves[1]));
				}
				catch
				{
					return base.ConvertFrom(context, culture, value);
				}
			}
			else
				return base.ConvertFrom(context, culture, value);
		}
	}
}
