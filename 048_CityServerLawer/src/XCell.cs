/*
 * Plain data holder for one cell: the ints tci and tcl, row and text elements, a field name and an
 * XText.
 */
using System.Xml.Linq;

namespace CityServer.Lawer
{
    public class XCell
    {
        public int tci;
        public int tcl;
        public XElement erow;
        public XElement etext;
        public string field;

        public XText text;
    }
}
