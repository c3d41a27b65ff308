/*
 * Wraps one Layer element of a WMTS capabilities document and reads its fields lazily through
 * XPath. Each property queries the stored navigator again on every access, using helpers of
 * WMTSCapabilities, so nothing is cached. TileMatrixSets joins the layer's TileMatrixSetLink names
 * to the TileMatrixSet elements found under the layer's parent. ToString combines the identifier,
 * title and boxes into a readable dump.
 */
using System.Linq;
using System.Xml;
using System.Xml.XPath;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    public class WMTSLayer
    {
        XPathNavigator nav;

        public XPathNavigator Navigator
        {
            // Returns a clone, so a caller that moves it cannot shift the position the other
            // properties read from.
            get { return nav.Clone(); }
        }

        internal WMTSLayer(XPathNavigator nav)
        {
            this.nav = nav;
        }

        public BoundingBoxType WGS84BoundingBox
        {
            get
            {
                // The CRS is fixed to CRS:84, and the corners come from the ows-qualified
                // WGS84BoundingBox child as raw strings.
                return new BoundingBoxType()
                {
                    Crs = "CRS:84",
                    LowerCorner = WMTSCapabilities.GetStringInstance(nav, "./ows:WGS84BoundingBox/ows:LowerCorner"),
                    UpperCorner = WMTSCapabilities.GetStringInstance(nav, "./ows:WGS84BoundingBox/ows:UpperCorner")
                };
            }
        }

        public BoundingBoxType[] BoundingBoxes
        {
            get
            {
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(nav.NameTable);
                // Both prefix spellings map to the same OWS namespace, so patterns written in
                // either case resolve.
                nsmgr.AddNamespace("ows", "http://www.opengis.net/ows/1.1");
                nsmgr.AddNamespace("OWS", "http://www.opengis.net/ows/1.1");

                XPathNodeIterator nodes = nav.Select(WMTSCapabilities.ExpandPattern("./BoundingBox|./ows:BoundingBox"), nsmgr);

                // Count sizes the array up front, so a layer with no matching box gives an empty
                // array rather than null.
                BoundingBoxType[] boxes = new BoundingBoxType[nodes.Count];
                if (nodes.MoveNext())
                {
                    do
                    {
                        // CurrentPosition is 1-based, so the first match (position 1) fills slot
                        // 0.
                        int i = nodes.CurrentPosition - 1;
                        boxes[i] = new BoundingBoxType();
                        boxes[i].LowerCorner = WMTSCapabilities.GetStringInstance(nodes.Current, "./ows:LowerCorner");
                        boxes[i].UpperCorner = WMTSCapabilities.GetStringInstance(nodes.Current, "./ows:UpperCorner");
                        // The pattern accepts the CRS as an attribute or as an ows child element,
                        // in either letter case.
                        boxes[i].Crs = WMTSCapabilities.GetStringInstance(nodes.Current, "./@crs|./@CRS|./ows:crs|./ows:CRS");
                    } while (nodes.MoveNext());
                }
                return boxes;
            }
        }

        public string Identifier
        {
            get
            {
                return WMTSCapabilities.GetStringInstance(nav, "./ows:Identifier");
            }
        }

        public string Title
        {
            get
            {
                return WMTSCapabilities.GetStringInstance(nav, "./ows:Title");
            }
        }

        public string Format
        {
            get
            {
                return WMTSCapabilities.GetStringInstance(nav, "./Format");
            }
        }

        public string Abstract
        {
            get
            {
                return WMTSCapabilities.GetStringInstance(nav, "./ows:Abstract");
            }
        }

        public string[] TileMatrixSetLink
        {
            get
            {
                return WMTSCapabilities.GetStringsInstance(nav, "./TileMatrixSetLink/TileMatrixSet");
            }
        }

        public TileMatrixSet[] TileMatrixSets
        {
            get
            {
                TileMatrixSet[] sets = new TileMatrixSet[this.TileMatrixSetLink.Length];

                XmlNamespaceManager nsmgr = new XmlNamespaceManager(this.nav.NameTable);
                nsmgr.AddNamespace("ows", "http://www.opengis.net/ows/1.1");
                XPathNavigator nav = this.Navigator;
                // TileMatrixSet elements are siblings of the layer, so the search starts from the
                // parent; if there is no parent, every slot stays null.
                if (nav.MoveToParent())
                {
                    for (int i = 0; i < sets.Length; i++)
                    {
                        XPathNodeIterator iter = nav.Select("./TileMatrixSet[ows:Identifier='" + this.TileMatrixSetLink[i] + "']", nsmgr);
                        if (iter.MoveNext())
                        {
                            // A link name with no matching set leaves its slot null, so callers
                            // must check each entry.
                            sets[i] = new TileMatrixSet(iter.Current, this.Identifier, this.Title, this.BoundingBoxes);
                        }
                    }
                }
                return sets;
            }
        }

        public override string ToString()
        {
            string res = "Identifier:\r\n  " + Identifier + "\r\n"
                + "Title:\r\n  " + Title + "\r\n" +
                "BoundingBoxes:\r\n  ";

            // The WGS84 box is listed only when both corners are non-empty, while every other box
            // is always listed.
            if (!string.IsNullOrEmpty(WGS84BoundingBox.LowerCorner)
                && !string.IsNullOrEmpty(WGS84BoundingBox.UpperCorner))
                res += WGS84BoundingBox.ToString() + "\r\n  ";

            foreach (var bb in BoundingBoxes)
            {
                res += bb.ToString() + "\r\n  ";
            }
            return res;
        }

        public class BoundingBoxType
        {
            public string Crs;
            public string LowerCorner;
            public string UpperCorner;

            public override string ToString()
            {
                // For example, Crs EPSG:4326 with corners -180 -90 and 180 90 gives EPSG:4326
                // [-180 -90 180 90].
                return Crs + " [" + LowerCorner + " " + UpperCorner + "]";
            }
        }
    }
}
