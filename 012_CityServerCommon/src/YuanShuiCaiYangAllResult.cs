/*
 * Reply with a success flag, a message and a list of rows, each a dictionary from string to
 * string.
 */
using System;
using System.Collections.Generic;

namespace CityServer.Common
{
    public class YuanShuiCaiYangAllResult
    {
        public bool success;
        public String message;
        public List<Dictionary<string, string>> list;
        public YuanShuiCaiYangAllResult()
        {
            // The list is created up front, so a new instance always has an empty list to add to.
            this.list = new List<Dictionary<string, string>>();
        }
    }
}
