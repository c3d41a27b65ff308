/*
 * Kinds of JSON node: string, object, array, number, bool or null.
 */
namespace System.Json
{
    using System;

    /// <summary>
    /// Json节点的类别。
    /// </summary>
    public enum JsonType
    {
        String,
        Object,
        Array,
        Number,
        Bool,
        Null
    }
}
