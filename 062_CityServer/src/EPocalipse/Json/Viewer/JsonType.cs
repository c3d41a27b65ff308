/*
 * Classifies a JSON viewer node as an object, an array or a plain value.
 */
namespace EPocalipse.Json.Viewer
{
    using System;

    public enum JsonType
    {
        Object,
        Array,
        Value
    }
}
