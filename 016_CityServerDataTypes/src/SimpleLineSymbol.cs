using System;

namespace CityServer.DataTypes
{
    /// <summary>
    /// Line symbol, also used as the outline of fill and marker symbols. color is expected to hold
    /// four ints, but nothing here checks the length or range.
    /// </summary>
    public class SimpleLineSymbol : Symbol
    {
        public SimpleLineSymbol() : base() { }

        /// <summary>
        ///Type:String
        /// "civSLSSolid"表实线，"civSLSDash"表划线，"civSLSDot"表点线，
        /// "civSLSDashDot"表划点线，"civSLSDashDotDot"表划点点线，"civSLSNull"表空线。
        /// 该符号的名称。该属性由服务器通过检查用于表示该符号的 Java 类型并将其映射到支持的字符串值这一过程隐式设置。
        /// </summary>
        public string type
        {
            get { return SIMPLE_LINE_SYMBOL; }
            // The value is ignored. type always returns SIMPLE_LINE_SYMBOL, whatever the incoming
            // data says.
            set { }
        }
        /// <summary>
        /// These are the allowed values for style. The string is not validated, so an unknown value
        /// passes through unchanged.
        /// </summary>
        public const string STYLE_SOLID = "civSLSSolid";
        public const string STYLE_DASH = "civSLSDash";
        public const string STYLE_DOT = "civSLSDot";
        public const string STYLE_DASHDOT = "civSLSDashDot";
        public const string STYLE_DASHDOTDOT = "civSLSDashDotDot";
        public const string STYLE_NULL = "civSLSNull";
        /// <summary>
        ///Type:Array of Number
        ///用于表示要素的填充的颜色。
        ///[red, green, blue, alpha] 1-255 格式的 RGBA 颜色数组。
        /// </summary>
        public int[] color { get; set; }
        /// <summary>
        ///Type:String
        ///"civSLSSolid"表实线，"civSLSDash"表划线，"civSLSDot"表点线，
        ///"civSLSDashDot"表划点线，"civSLSDashDotDot"表划点点线，"civSLSNull"表空线。
        /// </summary>
        public string style { get; set; }
        /// <summary>
        ///Type:Number(Float)
        ///  线宽。
        /// </summary>
        public double width { get; set; }
    }
}
