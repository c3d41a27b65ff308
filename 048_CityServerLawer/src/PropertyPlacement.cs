/*
 * Plain data holder pairing the rFrom and rTo XElement rows with the int fields cFrom and cTo, a
 * string value, and a list of XText nodes in via.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using System.IO.Compression;

namespace CityServer.Lawer
{
    public class PropertyPlacement
    {

        public XElement rFrom;
        public int cFrom;
        public XElement rTo;
        public int cTo;

        public string value;
        public List<XText> via = new List<XText>();
    }
}
