/*
 * Converts a MapPoint to and from text of the form "X,Y". The invariant culture's list separator
 * goes between the two coordinates, so text written by ConvertTo parses back through ConvertFrom.
 * Parsing splits the trimmed text on that separator, parses every part as a double and accepts the
 * result only when exactly two numbers come out.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    public class MapPointConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string) || sourceType == typeof(MapPoint))
            {
                return true;  
            }
            return base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string) || destinationType == typeof(MapPoint))
            {
                return true; 
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Only strings are parsed; any other value, including a MapPoint, becomes null through
            // the as-cast and yields null.
            return convertFromString(value as string);
        }

        private object convertFromString(String text)
        {
            if (text == null) return null;

            String s = text.Trim();
            // Null, empty or all-whitespace text yields null rather than a point.
            if (s.Length == 0) return null; 

            CultureInfo cultureInfo = CultureInfo.InvariantCulture;  
            // The invariant list separator is a comma, so "1.5,2" splits into "1.5" and "2".
            Char separator = cultureInfo.TextInfo.ListSeparator[0];
            String[] strArray = s.Split(new Char[] { separator });
            Double[] numArray = new Double[strArray.Length];
            for (int i = 0; i < strArray.Length; i++)
            {
                // Every part is parsed before the count is checked. So "1,x" throws Double.Parse's
                // format error, while "1,2,3" reaches the ArgumentException below. Spaces around a
                // number, as in "1, 2", are accepted by the default number style.
                numArray[i] = Double.Parse(strArray[i], cultureInfo);
            }
            if (numArray.Length != 2)
            {
                throw new ArgumentException("Text Parse Failed", "X,Y");
            }
            MapPoint mp = new MapPoint();
            mp.X = numArray[0];
            mp.Y = numArray[1];

            return mp;
        }


        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }
            if (destinationType == typeof(string) && value is MapPoint)
            {
                return convertToString(value as MapPoint);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        private string convertToString(object value)
        {
            if (!(value is MapPoint))
            {
                throw new NotSupportedException(); 
            }
            MapPoint mp = (MapPoint)value;
            CultureInfo cultureInfo = CultureInfo.InvariantCulture;
            string list = cultureInfo.TextInfo.ListSeparator;
            // Argument 2 is the separator placed between X and Y, so X=1.5, Y=2 gives "1.5,2".
            return string.Format(cultureInfo, "{0}{2}{1}", new object[] { mp.X, mp.Y, list });
        }

    }
}
