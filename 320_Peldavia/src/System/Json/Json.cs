using System;
using System.Json;

namespace System.Json
{
    /// <summary>
    /// Handler that receives a JsonObject so the caller can add or change its properties; the code
    /// shown declares it but does not invoke it.
    /// </summary>
    public delegate void SetProperties(JsonObject Property);
    
    #region JsonType
    /// <summary>
    /// 表示返回 Json 节点的类型
    /// </summary>
    public enum JsonType
    {
        /// <summary>
        /// 字符串类型
        /// </summary>
        @String,
        /// <summary>
        /// 对象类型
        /// </summary>
        Object,
        /// <summary>
        /// 数组类型
        /// </summary>
        Array,
        /// <summary>
        /// 数字类型
        /// </summary>
        Number,
        /// <summary>
        /// 布尔类型
        /// </summary>
        Bool,
        /// <summary>
        /// 空类型
        /// </summary>
        Null
    }
    #endregion
}
