using System;
using System.Collections.Generic;

namespace CityServer.DataTypes
{
    /// <summary>
    /// Classifies features by up to three fields. field2 and field3 are optional. infos has no
    /// initializer, so it stays null until it is set.
    /// </summary>
    public class UniqueValueRenderer : Renderer
    {
        public UniqueValueRenderer() : base() { }
        /// <summary>
        /// Type:String
        /// 适用于该渲染器的值，为“uniqueValue”，表示唯一值符号渲染。
        /// </summary>
        public string type
        {
            get { return "uniqueValue"; }
            // The value is ignored, so type always returns "uniqueValue".
            set { }
        }
        /// <summary>
        /// Type:String
        /// 定义通过唯一值渲染器使用以创建类似的值类的第一个分类字段。
        /// </summary>
        public string field { set; get; }
        /// <summary>
        /// Type:String
        /// 可选字段。
        /// </summary>
        public string field2 { set; get; }
        /// <summary>
        /// Type:String
        /// 可选字段。
        /// </summary>
        public string field3 { set; get; }
        /// <summary>
        /// Type:String
        /// 这个字串参数告诉服务器如何连接多个字段。为能连接的字符串。
        /// </summary>
        public string fieldDelimiter { set; get; }
        /// <summary>
        /// Type:String
        /// 符号在默认字段中，不属于任何特定类的默认标签。
        /// </summary>
        public string defaultLabel { set; get; }
        /// <summary>
        /// Type:Symbol
        /// 如果不可能匹配的渲染值进行分类属于任何创建的唯一值类，则用于所有要素的符号。
        /// </summary>
        public Symbol defaultSymbol { set; get; }
        /// <summary>
        /// Type:Array
        /// 唯一值信息数组。 
        /// </summary>
        public List<UniqueValueInfo> infos { set; get; }
    }
}
