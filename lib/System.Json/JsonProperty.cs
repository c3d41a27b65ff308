/*
 * Holds a JSON value tree in memory, converts it to and from .NET values, and reads and writes
 * JSON text. A JsonProperty keeps a type tag plus one of three stores: value for scalars, members
 * for objects, items for arrays. MakeObject and MakeArray switch the store in place and drop the
 * others. Implicit conversions build scalars and read them back; ToString writes through Write and
 * WriteString, and Parse reads through ReadValue and ReadString, which share one position passed
 * by ref. Parsed objects are JsonObject instances, while objects made by indexing a plain
 * JsonProperty keep that class.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace System.Json
{
    /// <summary>
    /// One JSON value: a string, number, bool, null, array or object. Reading a missing member of
    /// an object adds it (as null), so that nested members can be set in one expression
    /// (jo["a"]["b"] = "c"); setting a member turns a null value into an object, adding an item
    /// turns it into an array.
    /// </summary>
    public class JsonProperty : IEnumerable<JsonProperty>
    {
        /// <summary>
        /// A new property is Null with all three stores null, which is why Count, HasProperty and
        /// the enumerator check each store for null.
        /// </summary>
        private JsonType type = JsonType.Null;
        private object value;
        /// <summary>
        /// A list of pairs rather than a dictionary, so members keep the order they were added in
        /// and Write emits them in that order.
        /// </summary>
        private List<KeyValuePair<string, JsonProperty>> members;
        private List<JsonProperty> items;

        public JsonProperty()
        {
        }

        /// <summary>
        /// Changes only the type of this instance; it does not become a JsonObject, so a later "as
        /// JsonObject" on it still fails.
        /// </summary>
        protected void MakeObject()
        {
            type = JsonType.Object;
            value = null;
            items = null;
            members = new List<KeyValuePair<string, JsonProperty>>();
        }

        /// <summary>
        /// The given list itself becomes the items, so changes made through the original list show
        /// up in this array.
        /// </summary>
        private void MakeArray(List<JsonProperty> list)
        {
            type = JsonType.Array;
            value = null;
            members = null;
            items = list;
        }

        public JsonType Type
        {
            get { return type; }
        }

        public bool IsJsonObject { get { return type == JsonType.Object; } }
        public bool IsArray { get { return type == JsonType.Array; } }
        public bool IsNull { get { return type == JsonType.Null; } }
        public bool IsString { get { return type == JsonType.String; } }
        public bool IsNumber { get { return type == JsonType.Number; } }
        public bool IsBool { get { return type == JsonType.Bool; } }

        /// <summary>
        /// The number of items of an array or members of an object (0 for other values).
        /// </summary>
        public int Count
        {
            get { return items != null ? items.Count : members != null ? members.Count : 0; }
        }

        public bool HasProperty(string name)
        {
            return members != null && members.Any(m => m.Key == name);
        }

        public JsonProperty this[string name]
        {
            get
            {
                // Reading a member of a string, number, array or null turns the whole value into
                // an empty object first, discarding what it held.
                if (type != JsonType.Object)
                {
                    MakeObject();
                }
                int i = members.FindIndex(m => m.Key == name);
                if (i >= 0)
                {
                    return members[i].Value;
                }
                // A missing name is added as a Null child and returned, so jo["a"]["b"] = "c" on a
                // new property gives {"a":{"b":"c"}}; reading an absent name therefore grows the
                // object, which HasProperty does not.
                var child = new JsonProperty();
                members.Add(new KeyValuePair<string, JsonProperty>(name, child));
                return child;
            }
            set
            {
                if (type != JsonType.Object)
                {
                    MakeObject();
                }
                // A null value is stored as a Null property, so Write never meets a C# null child.
                var pair = new KeyValuePair<string, JsonProperty>(name, value ?? new JsonProperty());
                int i = members.FindIndex(m => m.Key == name);
                // An existing name is replaced in its original position; otherwise the pair goes
                // at the end.
                if (i >= 0)
                {
                    members[i] = pair;
                }
                else
                {
                    members.Add(pair);
                }
            }
        }

        public JsonProperty this[int index]
        {
            // Valid only on an array; for other values items is null.
            get { return items[index]; }
            set { items[index] = value ?? new JsonProperty(); }
        }

        public void Add(JsonProperty item)
        {
            if (type != JsonType.Array)
            {
                MakeArray(new List<JsonProperty>());
            }
            // A null item becomes a Null property, which is written as null.
            items.Add(item ?? new JsonProperty());
        }

        public IEnumerator<JsonProperty> GetEnumerator()
        {
            // Arrays yield their items and objects their member values in insertion order, without
            // the names; scalars and null yield nothing.
            IEnumerable<JsonProperty> all = items != null ? items : members != null ? members.Select(m => m.Value) : Enumerable.Empty<JsonProperty>();
            return all.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public static implicit operator JsonProperty(string s)
        {
            var p = new JsonProperty();
            // A null string gives a Null property, not a String holding null.
            if (s != null)
            {
                p.type = JsonType.String;
                p.value = s;
            }
            return p;
        }

        public static implicit operator JsonProperty(double d)
        {
            return new JsonProperty { type = JsonType.Number, value = d };
        }

        public static implicit operator JsonProperty(bool b)
        {
            return new JsonProperty { type = JsonType.Bool, value = b };
        }

        public static implicit operator JsonProperty(List<JsonProperty> list)
        {
            var p = new JsonProperty();
            // A null list gives an empty array.
            p.MakeArray(list ?? new List<JsonProperty>());
            return p;
        }

        public static implicit operator string(JsonProperty p)
        {
            if (p == null || p.type == JsonType.Null)
            {
                return null;
            }
            if (p.type == JsonType.String)
            {
                return (string)p.value;
            }
            // Values that are not strings come back as their JSON text, e.g. the number 2.5 as
            // "2.5" and an object as its braces-and-members text.
            return p.ToString();
        }

        public static implicit operator double(JsonProperty p)
        {
            switch (p.type)
            {
                case JsonType.Number:
                    return (double)p.value;
                case JsonType.Bool:
                    return (bool)p.value ? 1 : 0;
                case JsonType.String:
                    // Text is read with the invariant culture, so "1.5" is 1.5 whatever the
                    // thread's culture; text that is not a number throws FormatException.
                    return double.Parse((string)p.value, CultureInfo.InvariantCulture);
                default:
                    // Null, arrays and objects cannot become numbers.
                    throw new InvalidCastException("Json 值不是数字");
            }
        }

        public static implicit operator int(JsonProperty p)
        {
            // Goes through double and truncates toward zero: 2.9 becomes 2 and -2.9 becomes -2.
            return (int)(double)p;
        }

        public static implicit operator bool(JsonProperty p)
        {
            switch (p.type)
            {
                case JsonType.Bool:
                    return (bool)p.value;
                case JsonType.Number:
                    return (double)p.value != 0;
                case JsonType.String:
                    // bool.Parse accepts true and false in any letter case; other text, such as
                    // "1", throws FormatException.
                    return bool.Parse((string)p.value);
                default:
                    // Null, arrays and objects count as false.
                    return false;
            }
        }

        /// <summary>
        /// The value as JSON text.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }

        private void Write(StringBuilder sb)
        {
            switch (type)
            {
                case JsonType.String:
                    WriteString(sb, (string)value);
                    break;
                case JsonType.Number:
                    // "R" keeps enough digits for the double to read back unchanged, and the
                    // invariant culture keeps the decimal point a dot.
                    sb.Append(((double)value).ToString("R", CultureInfo.InvariantCulture));
                    break;
                case JsonType.Bool:
                    sb.Append((bool)value ? "true" : "false");
                    break;
                case JsonType.Array:
                    sb.Append('[');
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (i > 0) sb.Append(',');
                        items[i].Write(sb);
                    }
                    sb.Append(']');
                    break;
                case JsonType.Object:
                    sb.Append('{');
                    for (int i = 0; i < members.Count; i++)
                    {
                        if (i > 0) sb.Append(',');
                        WriteString(sb, members[i].Key);
                        sb.Append(':');
                        members[i].Value.Write(sb);
                    }
                    sb.Append('}');
                    break;
                default:
                    sb.Append("null");
                    break;
            }
        }

        private static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ') sb.AppendFormat("\\u{0:x4}", (int)c);
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        /// <summary>
        /// Reads JSON text; objects come back as JsonObject.
        /// </summary>
        public static JsonProperty Parse(string json)
        {
            int pos = 0;
            var p = ReadValue(json, ref pos);
            SkipSpace(json, ref pos);
            // Only whitespace may follow the value: "1 2" reads 1 and then throws FormatException
            // at position 2.
            if (pos != json.Length)
            {
                throw new FormatException("Json 文本在位置 " + pos + " 处有多余内容");
            }
            return p;
        }

        private static void SkipSpace(string s, ref int pos)
        {
            while (pos < s.Length && char.IsWhiteSpace(s[pos])) pos++;
        }

        private static void Expect(string s, ref int pos, char c)
        {
            SkipSpace(s, ref pos);
            if (pos >= s.Length || s[pos] != c)
            {
                throw new FormatException("Json 文本在位置 " + pos + " 处应为 '" + c + "'");
            }
            pos++;
        }

        /// <summary>
        /// Dispatches on the first non-space character: a brace, a bracket, either quote, or else a
        /// bare word that must be null, true, false or a number.
        /// </summary>
        private static JsonProperty ReadValue(string s, ref int pos)
        {
            SkipSpace(s, ref pos);
            if (pos >= s.Length)
            {
                throw new FormatException("Json 文本不完整");
            }
            char c = s[pos];
            if (c == '{')
            {
                var o = new JsonObject();
                pos++;
                SkipSpace(s, ref pos);
                if (pos < s.Length && s[pos] == '}')
                {
                    pos++;
                    return o;
                }
                while (true)
                {
                    SkipSpace(s, ref pos);
                    string name = ReadString(s, ref pos);
                    Expect(s, ref pos, ':');
                    // Goes through the string indexer, so a name that appears twice keeps its
                    // first position with the last value.
                    o[name] = ReadValue(s, ref pos);
                    SkipSpace(s, ref pos);
                    // After a comma the loop reads another member, so {"a":1,} fails in ReadString
                    // at the closing brace.
                    if (pos < s.Length && s[pos] == ',') { pos++; continue; }
                    Expect(s, ref pos, '}');
                    return o;
                }
            }
            if (c == '[')
            {
                var list = new List<JsonProperty>();
                pos++;
                SkipSpace(s, ref pos);
                if (pos < s.Length && s[pos] == ']')
                {
                    pos++;
                    // The list converts implicitly into an array property.
                    return list;
                }
                while (true)
                {
                    // A trailing comma, as in [1,], reaches the bare-word case with an empty word
                    // and throws FormatException.
                    list.Add(ReadValue(s, ref pos));
                    SkipSpace(s, ref pos);
                    if (pos < s.Length && s[pos] == ',') { pos++; continue; }
                    Expect(s, ref pos, ']');
                    return list;
                }
            }
            // Single-quoted strings are accepted as well as double-quoted ones, for values and for
            // names.
            if (c == '"' || c == '\'')
            {
                return ReadString(s, ref pos);
            }
            // The word runs over letters, digits, signs and dots, so "1e-5" and "-3.25" are
            // scanned whole before being parsed.
            int start = pos;
            while (pos < s.Length && (char.IsLetterOrDigit(s[pos]) || s[pos] == '-' || s[pos] == '+' || s[pos] == '.')) pos++;
            string word = s.Substring(start, pos - start);
            switch (word)
            {
                case "null": return new JsonProperty();
                case "true": return true;
                case "false": return false;
            }
            double d;
            if (!double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
            {
                throw new FormatException("Json 文本在位置 " + start + " 处不是合法的值");
            }
            return d;
        }

        private static string ReadString(string s, ref int pos)
        {
            SkipSpace(s, ref pos);
            if (pos >= s.Length || (s[pos] != '"' && s[pos] != '\''))
            {
                throw new FormatException("Json 文本在位置 " + pos + " 处应为字符串");
            }
            // The closing quote must match the opening one, so the other kind of quote may appear
            // inside unescaped.
            char quote = s[pos++];
            var sb = new StringBuilder();
            while (pos < s.Length && s[pos] != quote)
            {
                char c = s[pos++];
                if (c != '\\')
                {
                    sb.Append(c);
                    continue;
                }
                char e = s[pos++];
                switch (e)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u': sb.Append((char)Convert.ToInt32(s.Substring(pos, 4), 16)); pos += 4; break;
                    // Any other escaped character stands for itself, which covers \", \\, \/ and
                    // \'.
                    default: sb.Append(e); break;
                }
            }
            if (pos >= s.Length)
            {
                throw new FormatException("Json 字符串没有结束");
            }
            pos++;
            return sb.ToString();
        }
    }

    /// <summary>
    /// A JSON object (a JsonProperty that starts as an empty object).
    /// </summary>
    public class JsonObject : JsonProperty
    {
        public JsonObject()
        {
            // Starts as an empty object, so Count is 0 and ToString gives {} before any member is
            // set.
            MakeObject();
        }

        /// <summary>
        /// Reads JSON text that holds an object.
        /// </summary>
        public static new JsonObject Parse(string json)
        {
            // ReadValue creates every object as a JsonObject, so the cast fails only when the top
            // value of the text is an array, string, number, bool or null.
            var p = JsonProperty.Parse(json) as JsonObject;
            if (p == null)
            {
                throw new FormatException("Json 文本不是对象");
            }
            return p;
        }
    }
}
