using System;

namespace CityServer.DataTypes
{
    /// <summary>
    /// Renderer that draws every feature with the one symbol. The symbol is held as the base Symbol
    /// type, so it can be any subclass.
    /// </summary>
    public class SimpleRenderer : Renderer
    {
        public SimpleRenderer() : base() { }

        /// <summary>
        ///Type:String
        ///适用于该渲染器的值，为“simple”，表示单一符号渲染。该属性由服务器通过检查用于表示该渲染器的 Java 类型并将其映射到支持的字符串值这一过程隐式设置。 
        /// </summary>
        public string type
        {
            get { return "simple"; }
            // The setter accepts a value only so that input carrying "type" can be read. type
            // always returns "simple".
            set { }
        }
        /// <summary>
        ///Type:String
        ///渲染器的描述。
        /// </summary>
        public string description { get; set; }
        /// <summary>
        ///Type:String
        ///这种渲染方法的标签。 
        /// </summary>
        public string label { get; set; }
        /// <summary>
        ///Type:Symbol
        ///单一符号渲染使用的符号。
        /// </summary>
        public Symbol symbol { get; set; }
    }
}
