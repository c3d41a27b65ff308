namespace Seldenor
{
    /// <summary>
    /// Invalid or unsupported passport used
    /// </summary>
    public class InvalidPassportException : SeldenorException
    {
        public InvalidPassportException() { }
        public InvalidPassportException(string message) : base(message) { }
    }

    /// <summary>
    /// Methods called on destroyed object.
    /// </summary>
    public class InvalidStateException : SeldenorException
    {
        public InvalidStateException() { }
        public InvalidStateException(string message) : base(message) { }
    }
}
