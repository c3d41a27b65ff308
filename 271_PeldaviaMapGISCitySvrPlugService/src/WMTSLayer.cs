/*
 * Wraps an XPath navigator that sits on one layer of a WMTS capabilities document. Its properties
 * run XPath queries through the WMTSCapabilities helpers on every access, so nothing is cached and
 * each read queries the XML again. TileMatrixSets steps up to the layer's parent, finds each tile
 * matrix set the layer links to by identifier, and builds a TileMatrixSet for each, passing along
 * this layer's identifier, title and bounding boxes.
 */
using System;
using System.Xml;
using System.Xml.XPath;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    public class WMTSLayer
    {
        /// <summary>
        /// An individual layer
        /// </summary>
        /// <param name="nav"></param>
        internal WMTSLayer(XPathNavigator nav)
        {
            // Every property queries relative to this navigator's current node, so it must stay on
            // the layer element.
            this.nav = nav;
        }

        private XPathNavigator nav;
        /// <summary>
        /// Hands out a clone, so a caller moving it cannot shift the node that every property
        /// queries from.
        /// </summary>
        public XPathNavigator Navigator { get { return nav.Clone(); } }

        /// <summary>
        /// WGS84BoundingBox 
        /// </summary>
        public BoundingBoxType WGS84BoundingBox
        {
            get
            {
                // Crs is set to CRS:84 rather than read, and the corners are kept as their raw
                // text.
                BoundingBoxType box = new BoundingBoxType();
                box.Crs = "CRS:84";
                box.LowerCorner = WMTSCapabilities.GetStringInstance(nav, "./ows:WGS84BoundingBox/ows:LowerCorner");
                box.UpperCorner = WMTSCapabilities.GetStringInstance(nav, "./ows:WGS84BoundingBox/ows:UpperCorner");
                return box;
            }
        }

        /// <summary>
        /// An array of BoundingBoxes
        /// </summary>
        public BoundingBoxType[] BoundingBoxes
        {
            get
            {
                // Both 'ows' and 'OWS' map to the OWS 1.1 namespace, so patterns written with
                // either prefix resolve.
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(nav.NameTable);

                nsmgr.AddNamespace("ows", "http://www.opengis.net/ows/1.1");
                nsmgr.AddNamespace("OWS", "http://www.opengis.net/ows/1.1");

                XPathNodeIterator iterator = nav.Select(WMTSCapabilities.ExpandPattern("./BoundingBox|./ows:BoundingBox"), nsmgr);
                // The array is sized from the match count and filled by CurrentPosition, which
                // starts at 1; with no matches an empty array is returned.
                BoundingBoxType[] boxes = new BoundingBoxType[iterator.Count];
                int index;
                if (iterator.MoveNext() == true)
                {
                    do
                    {
                        index = iterator.CurrentPosition - 1;
                        boxes[index] = new BoundingBoxType();
                        boxes[index].LowerCorner = WMTSCapabilities.GetStringInstance(iterator.Current, "./ows:LowerCorner");
                        boxes[index].UpperCorner = WMTSCapabilities.GetStringInstance(iterator.Current, "./ows:UpperCorner");
                        // The crs may be an attribute or a child element, in either case; the
                        // union takes whichever is present.
                        boxes[index].Crs = WMTSCapabilities.GetStringInstance(iterator.Current, "./@crs|./@CRS|./ows:crs|./ows:CRS");
                    }
                    while (iterator.MoveNext() == true);
                }

                return boxes;
            }
        }

        /// <summary>
        /// Layer identification
        /// </summary>
        public string Identifier { get { return WMTSCapabilities.GetStringInstance(nav, "./ows:Identifier"); } }

        /// <summary>
        /// Layer title
        /// </summary>
        public string Title { get { return WMTSCapabilities.GetStringInstance(nav, "./ows:Title"); } }

        /// <summary>
        /// Image format
        /// </summary>
        public string Format { get { return WMTSCapabilities.GetStringInstance(nav, "./Format"); } }

        /// <summary>
        /// Image description
        /// </summary>
        public string Abstract { get { return WMTSCapabilities.GetStringInstance(nav, "./ows:Abstract"); } }

        /// <summary>
        /// TileMatrixSet Members
        /// </summary>
        public string[] TileMatrixSetLink { get { return WMTSCapabilities.GetStringsInstance(nav, "./TileMatrixSetLink/TileMatrixSet"); } }
        public TileMatrixSet[] TileMatrixSets
        {
            get
            {
                // One slot per linked identifier, in link order; a slot stays null when no sibling
                // TileMatrixSet has that identifier, and all slots stay null if the layer has no
                // parent.
                TileMatrixSet[] sets = new TileMatrixSet[TileMatrixSetLink.Length];
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(nav.NameTable);

                nsmgr.AddNamespace("ows", "http://www.opengis.net/ows/1.1");
                // A clone is moved to the parent, so nav itself stays on the layer.
                XPathNavigator navigator = Navigator;
                if (navigator.MoveToParent())
                {
                    int i;
                    for (i = 0; i < sets.Length; i++)
                    {
                        // Each identifier is placed in single quotes inside the predicate;
                        // TileMatrixSetLink is queried again on every iteration.
                        XPathNodeIterator iterator =
                            navigator.Select("./TileMatrixSet[ows:Identifier='" + TileMatrixSetLink[i] + "']",
                                nsmgr);
                        if (iterator.MoveNext() == true)
                        {
                            sets[i] = new TileMatrixSet(iterator.Current, Identifier, this.Title, this.BoundingBoxes);
                        }
                    }
                }
                return sets;
            }
        }

        public override string ToString()
        {
            // Lists identifier, title, the WGS84 box only when both its corners are non-empty,
            // then every other box, each entry on its own line indented by two spaces.
            String result = "Identifier:\r\n  " + this.Identifier + "\r\nTitle:\r\n  " + this.Title + "\r\nBoundingBoxes:\r\n  ";

            if (!String.IsNullOrEmpty(this.WGS84BoundingBox.LowerCorner) && !String.IsNullOrEmpty(this.WGS84BoundingBox.UpperCorner))
            { result += this.WGS84BoundingBox.ToString() + "\r\n  "; }

            foreach (BoundingBoxType box in this.BoundingBoxes)
            {
                result += box.ToString() + "\r\n  ";
            }

            return result;
        }

        /// <summary>
        /// Corners stay as the coordinate text from the XML; ToString gives for example "CRS:84
        /// [-180 -90 180 90]".
        /// </summary>
        public class BoundingBoxType
        {
            public String Crs;
            public String LowerCorner;
            public String UpperCorner;
            public override string ToString()
            {
                return Crs + " [" + LowerCorner + " " + UpperCorner + "]";
            }
        }
    }
}
