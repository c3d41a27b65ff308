using System;

namespace TelnoDex
{
    /// <summary>
    /// The members of 302's classes that its code calls and no part holds, whose work is not yet
    /// written: each throws this (README.md lists them).
    /// </summary>
    internal static class Pending
    {
        internal static NotImplementedException Of(string member)
        {
            return new NotImplementedException(member + " is not yet written");
        }
    }
}
