using System;

namespace CityServer.DataTypes
{
    /// <summary>
    /// Font settings for TextSymbol. decoration, style and weight are free strings. Only placement
    /// has named constants.
    /// </summary>
    public class TextFormat
    {
        public TextFormat() { }
        /// <summary>
        /// Type:String
        /// 字体的名称。
        /// </summary>
        public string family { get; set; }
        /// <summary>
        /// Type:Number
        /// 字体大小，以磅为单位。
        /// </summary>
        public Double size { get; set; }
        /// <summary>
        /// Type:String
        /// 文本修饰。可能的值：
        /// Underline：文本带下划线。
        /// LineThrough：画一条横线穿过文本。
        /// none：没带修饰的正常文本。
        /// </summary>
        public string decoration { get; set; }
        /// <summary>
        /// Type:String
        /// 设置样式：
        /// Normal：正常样式
        /// Italic：斜体。
        /// Oblique：倾斜的文字。
        /// </summary>
        public string style { get; set; }
        /// <summary>
        /// Type:String
        /// 设置是否为细体或粗体。可能的值：
        //        normal
        //        bold
        /// </summary>
        public string weight { get; set; }
        /// <summary>
        /// Type:String
        /// Specifies where the text should be placed relative to the geometry.
        //start
        //middle
        //end
        //below
        //above
        /// </summary>
        public string placement { get; set; }

        /// <summary>
        /// These are the allowed values for placement, which is not validated.
        /// </summary>
        public const string PLACEMENT_START = "start";
        public const string PLACEMENT_MIDDLE = "middle";
        public const string PLACEMENT_END = "end";
        public const string PLACEMENT_BELOW = "below";
        public const string PLACEMENT_ABOVE = "above";
    }
}
