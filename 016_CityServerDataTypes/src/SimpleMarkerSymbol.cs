using System;

namespace CityServer.DataTypes
{
    /// <summary>
    /// Marker symbol for points. size is in points and the offsets are in pixels, so the two kinds
    /// of value are not in the same unit. alpha is stored apart from the fourth element of color,
    /// and nothing keeps the two in agreement.
    /// </summary>
    public class SimpleMarkerSymbol : Symbol
    {
        public SimpleMarkerSymbol() : base() { }
        /// <summary>
        ///Type:String
        ///该符号的名称。该属性由服务器通过检查用于表示该符号的 Java 类型并将其映射到支持的字符串值这一过程隐式设置。
        /// </summary>
        public string type
        {
            get { return SIMPLE_MARKER_SYMBOL; }
            // The value is ignored, so type always stays SIMPLE_MARKER_SYMBOL after
            // deserialization.
            set { }
        }
        /// <summary>
        ///Type:Number(Float)
        ///与符号关联的透明度。
        /// </summary>
        public double alpha { get; set; }
        /// <summary>
        ///Type:Array of Number
        ///用于表示要素的填充的颜色。[red, green, blue, alpha] 1-255 格式的 RGBA 颜色数组。
        /// </summary>
        public int[] color { get; set; }
        /// <summary>
        ///Type:LineSymbol
        ///用于绘制标记的轮廓的符号。
        /// </summary>
        public SimpleLineSymbol outline { get; set; }
        /// <summary>
        /// Type:Number
        /// 标记符号的大小（以点表示）。
        /// </summary>
        public double size { get; set; }

        /// <summary>
        /// Type:String
        /// 此符号的标记类型。
        /// </summary>
        public string style { get; set; }
        /// <summary>
        /// Type:Number
        /// 从标记的中心应用的 x 偏移量，以像素为单位。
        /// </summary>
        public double xoffset { get; set; }
        /// <summary>
        /// Type:Number
        /// 从标记的中心应用的 y 偏移量，以像素为单位。
        /// </summary>
        public double yoffset { get; set; }

        /// <summary>
        /// These are the allowed values for style. Nothing here enforces them.
        /// </summary>
        public const string STYLE_CIRCLE = "civSMSCircle";
        public const string STYLE_SQUARE = "civSMSSquare";
        public const string STYLE_DIAMOND = "civSMSDiamond";
        public const string STYLE_CROSS = "civSMSCross";
        public const string STYLE_X = "civSMSX";
        public const string STYLE_TRIANGLE = "civSMSTriangle";
    }
}
