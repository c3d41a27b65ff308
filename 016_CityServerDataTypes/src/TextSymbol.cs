using System;

namespace CityServer.DataTypes
{
    /// <summary>
    /// Text label symbol. angle is in degrees, clockwise. The three color arrays are independent
    /// and may each be null. font stays null unless it is set.
    /// </summary>
    public class TextSymbol : Symbol
    {
        public TextSymbol() : base() { }
        /// <summary>
        /// Type:String
        /// 该符号的名称。该属性由服务器通过检查用于表示该符号的 Java 类型并将其映射到支持的字符串值这一过程隐式设置。
        /// </summary>
        public string type
        {
            get { return TEXT_SYMBOL; }
            // The value is ignored, so type always reports TEXT_SYMBOL.
            set { }
        }
        /// <summary>
        /// Type:Number
        /// 绕标注中心顺时针旋转文本的角度数。
        /// </summary>
        public double angle { get; set; }
        /// <summary>
        ///Type:Array of Number
        ///用于表示要素的填充的颜色。[red, green, blue, alpha] 1-255 格式的 RGBA 颜色数组。
        /// </summary>
        public int[] backgroundColor { get; set; }
        /// <summary>
        /// Type:Array of Number
        /// 用于表示环绕文本的边框的颜色。
        /// red、green、blue、alpha 数组（范围均为 1 到 255）。
        /// </summary>
        public int[] borderLineColor { get; set; }
        /// <summary>
        /// Type:Array of Number
        /// 用于表示要素的填充的颜色。
        /// red、green、blue、alpha 数组（范围均为 1 到 255）。
        /// </summary>
        public int[] color { get; set; }
        /// <summary>
        /// Type:Number
        /// 从标记中心应用的 x 偏移量，以像素为单位。
        /// </summary>
        public double xoffset { get; set; }
        /// <summary>
        /// Type:Number
        /// 从标记中心应用的 y 偏移量，以像素为单位。
        /// </summary>
        public double yoffset { get; set; }
        /// <summary>
        /// Type:Object
        /// Specifies the font used to display the text.
        /// </summary>
        public TextFormat font { get; set; }
    }
}
