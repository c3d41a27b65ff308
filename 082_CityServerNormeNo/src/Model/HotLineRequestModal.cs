/*
 * Result code, message text and an untyped payload as public fields.
 */
using System;

namespace CityServer.NormeNo.Model
{
    public class HotLineRequestModal
    {
        public int Result;
        public string Msg;
        public Object Data;
    }
}
