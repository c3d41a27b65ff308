// Stand-in for the NetServ.Net.Json library (a JSON object model, writer and pull parser that no
// registry serves): the members that 030's GP service calls, written from those calls. Values are
// JsonObject (keys in the order added), JsonArray, JsonString, JsonNumber, JsonBoolean and JsonNull;
// a value's ToString() is its plain value (a string without quotes), JsonWriter collects the JSON
// text that Write produces, and JsonParser reads JSON text back into these values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace NetServ.Net.Json
{
    /// <summary>A JSON value.</summary>
    public interface IJsonType
    {
        void Write(JsonWriter writer);
    }

    /// <summary>Collects the JSON text of the values written to it.</summary>
    public class JsonWriter
    {
        private readonly StringBuilder text = new StringBuilder();

        public void WriteRaw(string json)
        {
            text.Append(json);
        }

        public override string ToString()
        {
            return text.ToString();
        }
    }

    public class JsonString : IJsonType
    {
        public JsonString(string value)
        {
            Value = value ?? "";
        }

        public string Value { get; private set; }

        public void Write(JsonWriter writer)
        {
            writer.WriteRaw(Quote(Value));
        }

        public override string ToString()
        {
            return Value;
        }

        internal static string Quote(string s)
        {
            StringBuilder sb = new StringBuilder("\"");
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
            return sb.Append('"').ToString();
        }
    }

    public class JsonNumber : IJsonType
    {
        public JsonNumber(double value)
        {
            Value = value;
        }

        public double Value { get; private set; }

        public void Write(JsonWriter writer)
        {
            writer.WriteRaw(ToString());
        }

        public override string ToString()
        {
            return Value.ToString("R", CultureInfo.InvariantCulture);
        }
    }

    public class JsonBoolean : IJsonType
    {
        public JsonBoolean(bool value)
        {
            Value = value;
        }

        public bool Value { get; private set; }

        public void Write(JsonWriter writer)
        {
            writer.WriteRaw(ToString());
        }

        public override string ToString()
        {
            return Value ? "true" : "false";
        }
    }

    public class JsonNull : IJsonType
    {
        public static readonly JsonNull Null = new JsonNull();

        public void Write(JsonWriter writer)
        {
            writer.WriteRaw("null");
        }

        public override string ToString()
        {
            return "";
        }
    }

    /// <summary>A JSON object; its members keep the order in which they were added.</summary>
    public class JsonObject : IJsonType
    {
        private readonly List<KeyValuePair<string, IJsonType>> members = new List<KeyValuePair<string, IJsonType>>();

        public int Count { get { return members.Count; } }

        /// <summary>The member's value; null when the object has no such member. Set, the member's value is replaced (added when not there).</summary>
        public IJsonType this[string key]
        {
            get
            {
                foreach (KeyValuePair<string, IJsonType> m in members)
                    if (m.Key == key) return m.Value;
                return null;
            }
            set
            {
                for (int i = 0; i < members.Count; i++)
                    if (members[i].Key == key)
                    {
                        members[i] = new KeyValuePair<string, IJsonType>(key, value ?? JsonNull.Null);
                        return;
                    }
                Add(key, value);
            }
        }

        public bool ContainsKey(string key)
        {
            foreach (KeyValuePair<string, IJsonType> m in members)
                if (m.Key == key) return true;
            return false;
        }

        public void Add(string key, IJsonType value)
        {
            members.Add(new KeyValuePair<string, IJsonType>(key, value ?? JsonNull.Null));
        }

        public void Add(string key, string value)
        {
            Add(key, value == null ? (IJsonType)JsonNull.Null : new JsonString(value));
        }

        public void Add(string key, double value)
        {
            Add(key, new JsonNumber(value));
        }

        public void Add(string key, bool value)
        {
            Add(key, new JsonBoolean(value));
        }

        public void Write(JsonWriter writer)
        {
            writer.WriteRaw("{");
            for (int i = 0; i < members.Count; i++)
            {
                if (i > 0) writer.WriteRaw(",");
                writer.WriteRaw(JsonString.Quote(members[i].Key));
                writer.WriteRaw(":");
                members[i].Value.Write(writer);
            }
            writer.WriteRaw("}");
        }

        public override string ToString()
        {
            JsonWriter w = new JsonWriter();
            Write(w);
            return w.ToString();
        }
    }

    public class JsonArray : List<IJsonType>, IJsonType
    {
        public void Add(string value)
        {
            Add(value == null ? (IJsonType)JsonNull.Null : new JsonString(value));
        }

        public void Add(double value)
        {
            Add(new JsonNumber(value));
        }

        public void Add(bool value)
        {
            Add(new JsonBoolean(value));
        }

        public void Write(JsonWriter writer)
        {
            writer.WriteRaw("[");
            for (int i = 0; i < Count; i++)
            {
                if (i > 0) writer.WriteRaw(",");
                (this[i] ?? JsonNull.Null).Write(writer);
            }
            writer.WriteRaw("]");
        }

        public override string ToString()
        {
            JsonWriter w = new JsonWriter();
            Write(w);
            return w.ToString();
        }
    }

    /// <summary>
    /// Reads JSON text: NextToken() tells the kind of the next value without taking it,
    /// ParseNext() takes that value whole.
    /// </summary>
    public class JsonParser
    {
        public enum TokenType
        {
            EOF,
            OBJECT_START,
            ObjectStart = OBJECT_START,
            ARRAY_START,
            ArrayStart = ARRAY_START,
            STRING,
            NUMBER,
            BOOLEAN,
            NULL
        }

        private readonly string text;
        private int pos;

        public JsonParser(TextReader reader, bool ownsReader)
        {
            text = reader.ReadToEnd();
            if (ownsReader) reader.Dispose();
        }

        public TokenType NextToken()
        {
            SkipSpace();
            if (pos >= text.Length) return TokenType.EOF;
            switch (text[pos])
            {
                case '{': return TokenType.OBJECT_START;
                case '[': return TokenType.ARRAY_START;
                case '"': return TokenType.STRING;
                case 't':
                case 'f': return TokenType.BOOLEAN;
                case 'n': return TokenType.NULL;
                default: return TokenType.NUMBER;
            }
        }

        public IJsonType ParseNext()
        {
            switch (NextToken())
            {
                case TokenType.OBJECT_START:
                    {
                        pos++;
                        JsonObject obj = new JsonObject();
                        SkipSpace();
                        if (Peek() == '}') { pos++; return obj; }
                        while (true)
                        {
                            SkipSpace();
                            string key = ReadString();
                            Expect(':');
                            obj.Add(key, ParseNext());
                            SkipSpace();
                            char c = Take();
                            if (c == '}') return obj;
                            if (c != ',') throw Error("',' or '}'");
                        }
                    }
                case TokenType.ARRAY_START:
                    {
                        pos++;
                        JsonArray arr = new JsonArray();
                        SkipSpace();
                        if (Peek() == ']') { pos++; return arr; }
                        while (true)
                        {
                            arr.Add(ParseNext());
                            SkipSpace();
                            char c = Take();
                            if (c == ']') return arr;
                            if (c != ',') throw Error("',' or ']'");
                        }
                    }
                case TokenType.STRING:
                    return new JsonString(ReadString());
                case TokenType.BOOLEAN:
                    if (TakeWord("true")) return new JsonBoolean(true);
                    if (TakeWord("false")) return new JsonBoolean(false);
                    throw Error("true or false");
                case TokenType.NULL:
                    if (TakeWord("null")) return JsonNull.Null;
                    throw Error("null");
                case TokenType.NUMBER:
                    {
                        int start = pos;
                        while (pos < text.Length && "+-.0123456789eE".IndexOf(text[pos]) >= 0) pos++;
                        double d;
                        if (!double.TryParse(text.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                            throw Error("a value");
                        return new JsonNumber(d);
                    }
                default:
                    throw Error("a value");
            }
        }

        private string ReadString()
        {
            if (Take() != '"') throw Error("'\"'");
            StringBuilder sb = new StringBuilder();
            while (true)
            {
                char c = Take();
                if (c == '"') return sb.ToString();
                if (c != '\\') { sb.Append(c); continue; }
                char e = Take();
                switch (e)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u':
                        if (pos + 4 > text.Length) throw Error("four hex digits");
                        sb.Append((char)int.Parse(text.Substring(pos, 4), NumberStyles.HexNumber));
                        pos += 4;
                        break;
                    default: sb.Append(e); break;
                }
            }
        }

        private bool TakeWord(string word)
        {
            if (string.CompareOrdinal(text, pos, word, 0, word.Length) != 0) return false;
            pos += word.Length;
            return true;
        }

        private void Expect(char c)
        {
            SkipSpace();
            if (Take() != c) throw Error("'" + c + "'");
        }

        private char Peek()
        {
            return pos < text.Length ? text[pos] : '\0';
        }

        private char Take()
        {
            if (pos >= text.Length) throw Error("more text");
            return text[pos++];
        }

        private void SkipSpace()
        {
            while (pos < text.Length && char.IsWhiteSpace(text[pos])) pos++;
        }

        private FormatException Error(string expected)
        {
            return new FormatException("JSON: " + expected + " expected at " + pos);
        }
    }
}
