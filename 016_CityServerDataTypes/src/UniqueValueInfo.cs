using System;

namespace CityServer.DataTypes
{
    /// <summary>
    /// One class of a unique-value renderer. value is a string, so numeric classes have to be
    /// written as text.
    /// </summary>
    public class UniqueValueInfo
    {
        public UniqueValueInfo() { }
        /// <summary>
        /// Type:String
        /// 描述唯一值。
        /// </summary>
        public string description { get; set; }
        /// <summary>
        /// Type:String
        /// 这种唯一值渲染的标签。
        /// </summary>
        public string label { get; set; }
        /// <summary>
        /// Type:String
        /// 渲染唯一值的符号。
        /// </summary>
        public Symbol symbol { get; set; }
        /// <summary>
        /// Type:Varies
        /// 用于定义类的实际唯一值。
        /// </summary>
        public string value { get; set; }
    }
}
