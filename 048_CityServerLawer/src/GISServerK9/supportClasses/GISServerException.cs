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
        /// The values are inserted without JSON escaping, so a quote or backslash in the message,
        /// code or errmsg produces invalid JSON. When the code/errmsg constructor was not used,
        /// code and errmsg are null and come out as empty strings.
        /// </summary>
        public string ToJSONFault()
        {
            return "{\"error\":{\"message\":\"" + this.Message + "\",\"code\":\"GISServer\", \"details\":[\"" + this.code + "\",\"" + this.errmsg + "\",\"[GIS服务器消息]\"]}}";
        }

        public string ToJSONFault(string message)
        {
            return "{\"error\":{\"message\":\"" + message + "\",\"code\":\"GISServer\", \"details\":[\"" + this.code + "\",\"" + this.errmsg + "\",\"[GIS服务器消息]\"]}}";
        }
    }
}
