/*
 * Converts a PointCollection to and from text in which points are separated by single spaces and
 * each point is written "X,Y", for example "1,2 3.5,4" for two points. Parsing trims the whole
 * text and splits it into point tokens. It parses each token's parts as doubles with the invariant
 * culture and adds a MapPoint only when a token holds exactly two numbers. Formatting walks the
 * collection in order and writes the same layout.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    public class PointCollectionConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string) || sourceType == typeof(PointCollection))
            {
                return true;  
            }
            return base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string) || destinationType == typeof(PointCollection))
            {
                return true; 
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Non-string values, including a PointCollection, become null through the as-cast and
            // produce null.
            return convertFromString(value as string);
        }

        private object convertFromString(String text)
        {
            if (text == null) return null;

            String s = text.Trim();
            // Null or blank text yields null, not an empty collection. An empty collection formats
            // to "" and so comes back as null.
            if (s.Length == 0) return null; 

            CultureInfo cultureInfo = CultureInfo.InvariantCulture;
            Char separator = ',';
            Char separator1 = ' ';
            // Only the outer text is trimmed, so two spaces between points leave an empty token
            // that Double.Parse rejects with a format error.
            String[] strArray = s.Split(new Char[] { separator1 });
            PointCollection pts = new PointCollection();
            for (int i = 0; i < strArray.Length; i++)
            {
                String[] strArray1 = strArray[i].Split(new Char[] { separator });
                Double[] numArray = new Double[strArray1.Length];
                for (int j = 0; j < strArray1.Length; j++)
                {
                    numArray[j] = Double.Parse(strArray1[j], cultureInfo);
                }
                if (numArray.Length != 2)
                {
                    // One bad token aborts the whole parse, and no partial collection is returned.
                    throw new ArgumentException("Text Parse Failed", "X,Y");
                }
                pts.Add(new MapPoint(numArray[0], numArray[1]));
            }
            return pts;
        }


        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }
            if (destinationType == typeof(string) && value is PointCollection)
            {
                return convertToString(value as PointCollection);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        private string convertToString(object value)
        {
            if (!(value is PointCollection))
            {
                throw new NotSupportedException(); 
            }
            PointCollection pts = (PointCollection)value;
            CultureInfo cultureInfo = CultureInfo.InvariantCulture;
            StringBuilder strBuilder = new StringBuilder();
            foreach (MapPoint pt in pts)
            {
                // A space is written before every point except the first, so no separator leads or
                // trails.
                if (strBuilder.Length > 0)
                {
                    strBuilder.Append(' ');
                }
                strBuilder.AppendFormat(cultureInfo, "{0},{1}", new object[] { pt.X, pt.Y });       
            }

            return strBuilder.ToString();
        }

    }
}
