/*
 * Reply that holds a success flag, a message and rows of string-to-string dictionaries.
 */
using System;
using System.Collections.Generic;

namespace CityServer.Common
{
    public class ChuChangShuiCaiYangAllResult
    {
        public bool success;
        public String message;
        public List<Dictionary<string, string>> list;
        public ChuChangShuiCaiYangAllResult()
        {
            // Starts the list empty, so callers can add rows without a null check.
            this.list = new List<Dictionary<string, string>>();
        }
    }
}
