using System;

namespace CityServer.DataTypes
{
    /// <summary>
    /// Fill symbol for polygons. It has its own color and style, and the outline stays null unless
    /// a caller sets it.
    /// </summary>
    public class SimpleFillSymbol : Symbol
    {
        public SimpleFillSymbol() : base() { }

        /// <summary>
        ///Type:String
        ///该符号的名称。该属性由服务器通过检查用于表示该符号的 Java 类型并将其映射到支持的字符串值这一过程隐式设置。
        /// </summary>
        public string type
        {
            get { return SIMPLE_FILL_SYMBOL; }
            // The setter discards its input, so a deserialized "type" can never change the kind
            // this symbol reports.
            set { }
        }
        /// <summary>
        ///Type:Array of Number
        ///用于表示要素的填充的颜色。[red, green, blue, alpha] 1-255 格式的 RGBA 颜色数组。
        /// </summary>
        public int[] color { get; set; }
        /// <summary>
        /// These are the allowed values for style. The property is a plain string, and nothing in
        /// this class checks it against this list.
        /// </summary>
        public const string STYLE_SOLID = "civSFSSolid";
        public const string STYLE_VERTICAL = "civSFSVertical";
        public const string STYLE_HORIZONTAL = "civSFSHorizontal";
        public const string STYLE_CROSS = "civSFSCross";
        public const string STYLE_DIAGONAL_CROSS = "civSFSDiagonalCross";
        public const string STYLE_FORWARD_DIAGONAL = "civSFSForwardDiagonal";
        public const string STYLE_BACKWARD_DIAGONAL = "civSFSBackwardDiagonal";
        public const string STYLE_NULL = "civSFSNull";
        /// <summary>
        ///Type:String
        ///样式属性包含预定义填充样式的列表。
        //civSFSSolid
        //civSFSVertical
        //civSFSHorizontal
        //civSFSCross
        //civSFSDiagonalCross
        //civSFSForwardDiagonal
        //civSFSBackwardDiagonal
        //civSFSNull
        /// </summary>
        public string style { get; set; }
        /// <summary>
        ///Type:SimpleLineSymbol
        ///用于绘制要素边线的线符号。
        /// </summary>
        public SimpleLineSymbol outline { get; set; }
    }
}
