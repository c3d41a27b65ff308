/*
 * Groups two lists of strings, pictures and docs. Both start null.
 */
using System;
using System.Collections.Generic;

namespace CityServer.Common
{
    public class BoosterAttachment
    {
        public List<String> pictures;
        public List<String> docs;
    }
}
