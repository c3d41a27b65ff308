using System;

namespace ZalraVia.EbpFx.Exceptions
{
    /// <summary>A configuration of the application that is missing or wrong.</summary>
    [Serializable]
    public class ConfigurationException : Exception
    {
        public ConfigurationException(string message) : base(message) { }
        public ConfigurationException(string message, Exception inner) : base(message, inner) { }
    }
}
