/*
 * Turns a passport string into an IPassport for strings that begin with the tcp protocol word. It
 * returns null instead of throwing when the string is null, blank, names another protocol, or is
 * rejected by the passport's Initialize.
 */
namespace Seldenor.Impl
{
    using System;
    using Seldenor.Tcp;

    /// Factory for making passport
    public sealed class PassportFactory
    {
        /// String to Passport Object
        ///
        /// Format: $PROTOCOL [$OPTIONS]
        ///
        /// e.g. tcp IP:203.0.113.1 PORT:123
        ///
        public static IPassport CreatePassport(string strPassport)
        {
            if (strPassport == null)
                return null;

            string trimmedpassport = strPassport.Trim();
            if (trimmedpassport.Length == 0)
                return null;

            // After Trim, the word tcp must be followed by a whitespace character, so a bare "tcp"
            // or "tcpx ..." returns null.
            if (trimmedpassport.StartsWith("tcp ") ||
                trimmedpassport.StartsWith("tcp\n") ||
                trimmedpassport.StartsWith("tcp\t") ||
                trimmedpassport.StartsWith("tcp\r"))
            {
                IPassport l_passport = new TcpPassport(null);

                // A false return and an InvalidPassportException both give null; any other
                // exception reaches the caller.
                try
                {
                    if (false == l_passport.Initialize(trimmedpassport))
                    {
                        l_passport = null;
                    }
                }
                catch (InvalidPassportException)
                {
                    l_passport = null;
                }

                return l_passport;
            }
            
            return null;
        }
    }
}
