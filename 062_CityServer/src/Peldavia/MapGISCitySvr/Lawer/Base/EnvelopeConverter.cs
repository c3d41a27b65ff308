/*
 * Converts envelopes to and from text of four invariant-culture numbers in the order XMin, YMin,
 * XMax, YMax. The numbers are joined by the invariant list separator (a comma), the same layout
 * Envelope.ToString produces. Envelope names this class in its TypeConverter attribute, so
 * component-model conversions of Envelope go through it.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    public class EnvelopeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType != typeof(string) && sourceType != typeof(Envelope))
            {
                return base.CanConvertFrom(context, sourceType);
            }
            return true;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType != typeof(string) && destinationType != typeof(Envelope))
            {
                return base.CanConvertTo(context, destinationType);
            }
            return true;
        }

        /// <summary>
        /// Any value that is not a string is read as null text and yields null.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return this.convertFromString(value as string);
        }


        private object convertFromString(string text)
        {
            if (text == null)
                return null;
            // Null, empty or whitespace-only text gives null rather than an empty envelope.
            var strValues = text.Trim();
            if (strValues.Length == 0)
            {
                return null;
            }

            var ci = CultureInfo.InvariantCulture;
            //从数字区域性信息数据中提取分隔每个元素的字符
            char seperator = ci.TextInfo.ListSeparator[0];
            //按指定字符数组分隔符，分割字符串
            var strPara = strValues.Split(seperator);

            var parsedValues = new double[strPara.Length];

            // Expecting: XMin YMin XMax YMax
            for (int i = 0; i < strPara.Length; i++)
            {
                parsedValues[i] = double.Parse(strPara[i], ci);
            }
            //数字个数不等于4
            if (parsedValues.Length != 4)
            {
                throw new ArgumentException("Text Parse Failed", "XMin,YMin,XMax,YMax");
            }
            //建立一个新的Envelope
            var ret = new Envelope();
            //将parsedValues数组值赋值
            ret.XMin = parsedValues[0];
            ret.YMin = parsedValues[1];
            ret.XMax = parsedValues[2];
            ret.YMax = parsedValues[3];
            return ret;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }

            // Only Envelope-to-string conversion is handled here; other targets go to the base
            // converter.
            if ((destinationType == typeof(string)) && (value is Envelope))
            {
                return this.convertToString(value as Envelope);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        private string convertToString(object value)
        {
            if (!(value is Envelope))
            {
                throw new NotSupportedException();
            }
            var obj = (Envelope)value;
            // An envelope with all four bounds unset converts to null, while a partly unset one
            // prints NaN for the missing values.
            if (double.IsNaN(obj.XMin) && double.IsNaN(obj.YMin) && double.IsNaN(obj.XMax) && double.IsNaN(obj.YMax))
            {
                return null;
            }
            var ci = CultureInfo.InvariantCulture;
            String separator = ci.TextInfo.ListSeparator;
            return String.Format(ci, "{0}{4}{1}{4}{2}{4}{3}",
                obj.XMin, obj.YMin, obj.XMax, obj.YMax, separator);
        }
    }
}
