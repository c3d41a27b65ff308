/*
 * Plain data holder pairing a field string with two XElements, an XText node and two integers.
 */
using System.Xml.Linq;

namespace CityServer.Maintenance.Zallato.DAL
{
    public class XCell
    {
        public string field;
        public XElement tr;
        public XElement t;
        public XText text;
        public int tci;
        public int tcl;
    }
}
