namespace CityServer.Lawer.GISServerK9.supportClasses
{
    using System;
    using System.Runtime.Serialization;

    public class GISServerException : Exception
    {
        public string code;
        public string errmsg;

        public GISServerException() { }

        public GISServerException(string message) : base(message) { }

        public GISServerException(string message, Exception innerException) : base(message, innerException) { }

        protected GISServerException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// The message joins code and errmsg with no separator, e.g. "E01" + "timeout" gives
        /// "E01timeout[GIS服务器消息]".
        /// </summary>
        public GISServerException(string code, string errmsg)
            : base(code + errmsg + "[GIS服务器消息]")
        {
            this.code = code;
            this.errmsg = errmsg;
        }

        /// <summary>
        /// The values are JSON-escaped, so a quote or backslash in the message, code or errmsg
        /// is kept in the output as text. When the code/errmsg constructor was not used,
        /// code and errmsg are null and come out as empty strings.
        /// </summary>
        public string ToJSONFault()
        {
            return "{\"error\":{\"message\":\"" + JsonEscape(this.Message) + "\",\"code\":\"GISServer\", \"details\":[\"" + JsonEscape(this.code) + "\",\"" + JsonEscape(this.errmsg) + "\",\"[GIS服务器消息]\"]}}";
        }

        public string ToJSONFault(string message)
        {
            return "{\"error\":{\"message\":\"" + JsonEscape(message) + "\",\"code\":\"GISServer\", \"details\":[\"" + JsonEscape(this.code) + "\",\"" + JsonEscape(this.errmsg) + "\",\"[GIS服务器消息]\"]}}";
        }

        private static string JsonEscape(string s)
        {
            if (s == null) return string.Empty;
            var sb = new System.Text.StringBuilder(s.Length);
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    default:
                        if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }
    }
}
