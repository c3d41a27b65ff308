/*
 * Represents an axis-aligned rectangle by its four bounds, where NaN marks a bound that has not
 * been set, and offers center, intersection, union, containment and parsing from XML. It also
 * keeps per-instance state for moving itself out of overlaps. Dodeg repeatedly shifts the
 * rectangle away from another one with growing steps, and DoWithin pulls it back inside a bounding
 * rectangle. Both record the starting rectangle on their first move and share the direction flags,
 * so calling DoWithin before Dodeg limits which way Dodeg may push. Every coordinate setter raises
 * the base class's GeometryChanged event.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml;
using System.ComponentModel;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    /// a geometry that defines an envelope 
    /// it's composed of upper-left corner and lower-right corner
    /// </summary>
    [TypeConverter(typeof(EnvelopeConverter))]
    [DataContract]
    public class Envelope : Geometry, IEquatable<Envelope>
    {
              
        /// <summary>
        /// Bounds backing XMin through YMax. The four-number constructor sorts them so min is not
        /// above max, but the property setters store values as given.
        /// </summary>
        private  Double xmax;
        private  Double xmin;
        private  Double ymax;
        private  Double ymin;
        /// <summary>
        /// Copy of the rectangle as it was before the first DoWithin or Dodeg move; it is taken
        /// only while Dodeged is false.
        /// </summary>
        private Envelope orgRect = null;
        /// <summary>
        /// Result of the most recent Dodeg call: true when it ended with no overlap, false when the
        /// step limit was passed.
        /// </summary>
        private bool bDodegSuc = false; 
        private bool bDodeged = false;
        /// <summary>
        /// Multiplier for each Dodeg shift. It starts at 0, so the first pass moves nothing and
        /// only clears the direction flags; it grows by one each time all four directions are used
        /// up.
        /// </summary>
        private short dedegStep = 0;
        /// <summary>
        /// Direction flags. A direction may still be tried only while its flag is true, and a move
        /// one way clears the opposite flag.
        /// </summary>
        private bool bUp = true;
        private bool bDown = true;
        private bool bRight = true;
        private bool bLeft = true;

        public Envelope()
        {
            xmax = double.NaN;
            xmin = double.NaN;
            ymax = double.NaN;
            ymin = double.NaN;
            GeomtryType = "Envelope";
        }

        public Envelope(Envelope enve)
        {
            XMin = enve.XMin;
            YMin = enve.YMin;
            XMax = enve.XMax;
            YMax = enve.YMax;
            GeomtryType = "Envelope";
            // A new SpatialReference is built from the source's ReferenceID, so the copy does not
            // share the reference object.
            this.SpatialReference = new SpatialReference(enve.SpatialReference.ReferenceID);
        }

        public Envelope(MapPoint p1, MapPoint p2)
        {
            xmax = double.NaN;
            xmin = double.NaN;
            ymax = double.NaN;
            ymin = double.NaN;
            GeomtryType = "Envelope";
            // With one point null, the envelope collapses to the other point; with both null, all
            // bounds stay NaN.
            if (p1 != null || p2 != null)
            {
                if (p1 != null && p2 != null)
                {
                    xmin = Math.Min(p1.X, p2.X);
                    ymin = Math.Min(p1.Y, p2.Y);
                    xmax = Math.Max(p1.X, p2.X);
                    ymax = Math.Max(p1.Y, p2.Y);
                }
                else if (p1 == null)
                {
                    xmin = p2.X;
                    ymin = p2.Y;
                    xmax = p2.X;
                    ymax = p2.Y;
                }
                else if (p2 == null)
                {
                    xmin = p1.X;
                    ymin = p1.Y;
                    xmax = p1.X;
                    ymax = p1.Y;
                }
            }
        }

        public Envelope(double x1, double y1, double x2, double y2)
        {
            xmin = double.NaN;
            xmax = double.NaN;
            ymin = double.NaN;
            ymax = double.NaN;
            xmin = Math.Min(x1, x2);
            ymin = Math.Min(y1, y2);
            xmax = Math.Max(x1, x2);
            ymax = Math.Max(y1, y2);
            GeomtryType = "Envelope";
        }

        /// <summary>
        /// Visits the corners min-min, max-min, max-max and min-max, then repeats the first point
        /// to close the single ring.
        /// </summary>
        internal Polygon AsPolygon()
        {
            Polygon ret = new Polygon();
            PointCollection ps = new PointCollection();
            ps.Add(new MapPoint(this.XMin, this.YMin));
            ps.Add(new MapPoint(this.XMax, this.YMin));
            ps.Add(new MapPoint(this.XMax, this.YMax));
            ps.Add(new MapPoint(this.XMin, this.YMax));
            ps.Add(new MapPoint(this.XMin, this.YMin));
            ret.Rings.Add(ps);
            return ret;
        }

        public Envelope Clone()
        {
            // MemberwiseClone copies every field, including the dodge flags, step and stored
            // original rectangle reference; only the SpatialReference is replaced with its own
            // clone.
            Envelope ret = this.MemberwiseClone() as Envelope;
            if (this.SpatialReference != null)
            {
                ret.SpatialReference = this.SpatialReference.Clone();
            }
            return ret;
        }

        /// <summary>
        /// whether extent is equal to this envelope
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(Envelope other)
        {
            if (other == null)
                return false;
            // If AreEqual reports a reference mismatch, the envelopes are unequal regardless of
            // their coordinates.
            if (!SpatialReference.AreEqual(this.SpatialReference, other.SpatialReference, true))
                return false;
            // Uses exact double comparison. Because NaN never equals NaN, an envelope with any
            // unset bound is not equal even to an identical copy.
            return this.XMin == other.XMin && this.YMin == other.YMin
                && this.XMax == other.XMax && this.YMax == other.YMax;
        }

        /// <summary>
        /// get center point's coordinates
        /// </summary>
        /// <returns></returns>
        public MapPoint GetCenter()
        {
            MapPoint ret = new MapPoint();
            // Each axis is averaged only when both of its bounds are set; for example, xmin 2 and
            // xmax 6 give X 4. An unset axis leaves the point's NaN, and the point shares this
            // envelope's SpatialReference object.
            if (!double.IsNaN(xmin) && !double.IsNaN(xmax))
            {
                ret.X = ( xmin + xmax) / 2;
            }
            if (!double.IsNaN(ymin) && !double.IsNaN(ymax))
            {
                ret.Y = (ymin + ymax) / 2;
            }
            ret.SpatialReference = this.SpatialReference;
            return ret;
        }

        /// <summary>
        /// get intersection between envelope and extent
        /// </summary>
        /// <param name="extent"></param>
        /// <returns></returns>
        public Envelope Intersection(Envelope extent)
        {
            // Returns null for disjoint rectangles or a mismatched reference. Because Intersects
            // counts touching edges, rectangles that share only an edge give a zero-width or
            // zero-height result.
            if (!this.Intersects(extent))
                return null;
            Envelope ret = new Envelope(Math.Max(this.xmin,extent.XMin), 
                Math.Max(this.ymin, extent.YMin), 
                Math.Min(this.xmax, extent.XMax),
                Math.Min(this.ymax, extent.YMax));
            ret.SpatialReference = this.SpatialReference ?? extent.SpatialReference;
            return ret;
        }

        /// <summary>
        /// return true if extent and this envelope have certain intersection on screen
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Intersects(Envelope other)
        {
            if (other == null)
            {
                return false;
            }
            if (!SpatialReference.AreEqual(this.SpatialReference, other.SpatialReference, true))
            {
                return false;
            }
            // Edge-inclusive overlap test on both axes; for example, [0,10] and [10,20] on x count
            // as overlapping.
            return other.XMin <= this.xmax && other.XMax >= this.xmin && other.YMin <= this.ymax && other.YMax >= this.ymin;
        }

        /// <summary>
        /// returns string presentations of envelope
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", new object[] { this.xmin, this.ymin, this.xmax, this.ymax });
        }

        /// <summary>
        /// Creates and returns an Envelope that encompasses both this Envelope and extent
        /// </summary>
        /// <param name="extent"></param>
        /// <returns></returns>
        public Envelope Union(Envelope extent)
        {
            Envelope ret = new Envelope();
            // A null argument makes the result a copy of this envelope's bounds.
            if (extent == null)
                extent = this;
            if (!SpatialReference.AreEqual(extent.SpatialReference, this.SpatialReference, true))
            {
                throw new ArgumentException("Cannot union two features with different spatial references");
            }

            ret.SpatialReference = this.SpatialReference ?? extent.SpatialReference;

            // For each bound, a NaN on one side yields the other side's value, so a union with an
            // empty envelope returns the set bounds unchanged; for example, this xmin NaN and
            // extent XMin 3 give 3.
            if (double.IsNaN(this.xmin))
            {
                ret.XMin = extent.XMin;
            }
            else if (double.IsNaN(extent.XMin))
            {
                ret.XMin = this.XMin;
            }
            else
            {
                ret.XMin = Math.Min(extent.XMin, this.xmin);
            }

            if (double.IsNaN(this.xmax))
            {
                ret.XMax = extent.XMax;
            }
            else if (double.IsNaN(extent.XMax))
            {
                ret.XMax = this.XMax;
            }
            else
            {
                ret.XMax = Math.Max(extent.XMax, this.xmax);
            }

            if (double.IsNaN(this.ymin))
            {
                ret.YMin = extent.YMin;
            }
            else if (double.IsNaN(extent.YMin))
            {
                ret.YMin = this.YMin;
            }
            else
            {
                ret.YMin = Math.Min(extent.YMin, this.ymin);
            }

            if (double.IsNaN(this.ymax))
            {
                ret.YMax = extent.YMax;
                return ret;
            }
            else if (double.IsNaN(extent.YMax))
            {
                ret.YMax = this.YMax;
                return ret;
            }
            else
            {
                ret.YMax = Math.Max(extent.YMax, this.ymax);
                return ret;
            }
        }

        
        internal bool Within(Envelope other)
        {
            // Containment is inclusive, so an envelope equal to the other counts as within it; any
            // NaN bound makes the result false.
            return (this.xmin >= other.XMin && this.xmax <= other.XMax && this.ymin >= other.YMin && this.ymax <= other.YMax);
        }

        /// <summary>
        /// 避免遮挡
        /// </summary>
        /// <param name="beDodegedRect"></param>
        /// <returns></returns>
        public bool Dodeg(Envelope beDodegedRect)
        {
            // Gives up once the step multiplier exceeds 100, which also bounds the recursion
            // below.
            if (this.dedegStep > 100)
            {
                bDodegSuc = false;
                return false;
            }
            if (!this.Intersects(beDodegedRect))
            {
                bDodegSuc = true;
                return true;
            }
            // Keeps the starting rectangle only on the first overlap found since Dodeged was last
            // cleared.
            if (!bDodeged)
            {
                orgRect = new Envelope(XMin, YMin, XMax, YMax);
            }
            bDodeged = true;

            Envelope Intersection = this.Intersection(beDodegedRect);
            //无交集
            if (Intersection == null)
            {
                bDodegSuc = true;
                return true;
            }
            //当各方向都已移动过时，增大步幅
            if (!bUp && !bDown && !bLeft && !bRight)
            {
                bUp = true;
                bDown = true;
                bLeft = true;
                bRight = true;
                dedegStep = (short)(dedegStep + 1);
            }
            // Overlap depth on each side, meaning how far this rectangle must travel in that
            // direction to clear the other one. For example, this (0,0)-(10,10) against
            // (8,2)-(20,5) gives left 2, right 20, up 5 and down 8.
            double leftLen = XMax - beDodegedRect.XMin;
            double rightLen = beDodegedRect.XMax - XMin;
            double upLen = beDodegedRect.YMax - YMin;
            double downLen = YMax - beDodegedRect.YMin;

            double oldXMin = XMin;
            double oldYMin = YMin;
            bool bMove = true;

            // A direction is taken only if its depth is positive and no other still-allowed
            // direction has a smaller depth. In the example, left wins and both x bounds shift by
            // -2 times the step. With equal depths, more than one direction can move in the same
            // call.
            if (bLeft && leftLen > 0)
            {
                if (bRight && rightLen < leftLen) bMove = false;
                if (bUp && upLen < leftLen) bMove = false;
                if (bDown && downLen < leftLen) bMove = false;
                if (bMove)
                {
                    this.XMin -= (leftLen * dedegStep);
                    this.XMax -= (leftLen * dedegStep);
                    bRight = false;
                }
            }

            bMove = true;
            if (bRight && rightLen > 0)
            {
                if (bLeft && leftLen < rightLen) bMove = false;
                if (bUp && upLen < rightLen) bMove = false;
                if (bDown && downLen < rightLen) bMove = false;
                if (bMove)
                {
                    this.XMin += (rightLen * dedegStep);
                    this.XMax += (rightLen * dedegStep);
                    bLeft = false;
                }
            }

            bMove = true;
            if (bUp && upLen > 0)
            {
                if (bLeft && leftLen < upLen) bMove = false;
                if (bRight && rightLen < upLen) bMove = false;
                if (bDown && downLen < upLen) bMove = false;
                if (bMove)
                {
                    this.YMin += (upLen * dedegStep);
                    this.YMax += (upLen * dedegStep);
                    bDown = false;
                }
            }

            bMove = true;
            if (bDown && downLen > 0)
            {
                if (bLeft && leftLen < downLen) bMove = false;
                if (bRight && rightLen < downLen) bMove = false;
                if (bUp && upLen < downLen) bMove = false;
                if (bMove)
                {
                    this.YMin -= (downLen * dedegStep);
                    this.YMax -= (downLen * dedegStep);
                    bUp = false;
                }
            }

            // With no shift made, clear all flags so the next call widens the step.
            if (XMin == oldXMin && YMin == oldYMin)
            {
                bUp = false;
                bDown = false;
                bLeft = false;
                bRight = false;
            }

            // Recurses after every pass until the overlap is gone or the step limit is passed; the
            // result is that final outcome.
            return Dodeg(beDodegedRect);
        }

        public bool DoWithin(Envelope beWithined)
        {
            //交集为自己看，避免防出界
            if (this.Within(beWithined))
            {
                return true;
            }
            // Fails without moving when this rectangle is wider or taller than the bounds, since
            // no shift could make it fit.
            if ((beWithined.XMax - beWithined.XMin - (XMax - XMin)) < 0 || ((beWithined.YMax - beWithined.YMin) - (YMax - YMin)) < 0)
            {
                return false;
            }
            if (!bDodeged)
            {
                orgRect = new Envelope(XMin, YMin, XMax, YMax);
            }
            bDodeged = true;

            // Overhang past each side of the bounds. Each positive overhang shifts the rectangle
            // back by exactly that amount; for example, bounds (0,0)-(100,100) and this
            // (95,10)-(105,20) overhang right by 5 and end at (90,10)-(100,20).
            double rightLen = XMax - beWithined.XMax;
            double leftLen = beWithined.XMin - XMin;
            double upLen = beWithined.YMin - YMin;
            double downLen = YMax - beWithined.YMax;

            // Each move clears the flag for the side that overhung, so a later Dodeg will not push
            // the rectangle back out that way.
            if (rightLen > 0)
            {
                this.XMin -= rightLen;
                this.XMax -= rightLen;
                bRight = false;
            }

            if (leftLen > 0)
            {
                this.XMin += leftLen;
                this.XMax += leftLen;
                bLeft = false;
            }

            if (upLen > 0)
            {
                this.YMax += upLen;
                this.YMin += upLen;
                bDown = false;
            }

            if (downLen > 0)
            {
                this.YMax -= downLen;
                this.YMin -= downLen;
                bUp = false;
            }

            // Returns true whenever the rectangle fits, whether or not a shift was needed.
            return true;
        }

        public bool DodegSuc
        {
            get
            {
                return bDodegSuc;
            }
            set
            {
                bDodegSuc = value;
            }
        }

        /// <summary>
        /// EnvelopeCollection clears this between passes so the next pass can tell whether any
        /// overlap was found.
        /// </summary>
        public bool Dodeged
        {
            get
            {
                return bDodeged;
            }
            set
            {
                bDodeged = value;
            }
        }


        /// <summary>
        /// 把XML转换为矩形
        /// </summary>
        /// <param name="xmldoc">XML</param>
        /// <param name="tagName">节点名</param>
        /// <returns></returns>
        public static Envelope XmlToEnvelope(XmlDocument xmldoc, string tagName)
        {
            // Returns null only when the document is null and the tag name is also empty.
            if (null == xmldoc && string.IsNullOrEmpty(tagName))
            {
                return null;
            }

            Envelope env = new Envelope();

            XmlNodeList nodeList = xmldoc.GetElementsByTagName(tagName);
            // Bounds are parsed with the current culture's number format. When several elements
            // match the tag, the last one's values remain, and each matched element must contain
            // gis:XMin, gis:XMax, gis:YMin and gis:YMax children.
            foreach (XmlElement xe in nodeList)
            {                
                env.XMin = double.Parse(xe.GetElementsByTagName("gis:XMin")[0].InnerText);
                env.XMax = double.Parse(xe.GetElementsByTagName("gis:XMax")[0].InnerText);
                env.YMin = double.Parse(xe.GetElementsByTagName("gis:YMin")[0].InnerText);
                env.YMax = double.Parse(xe.GetElementsByTagName("gis:YMax")[0].InnerText);
            }

            // The reference ID is taken from the first gis:WKID anywhere in the document, not only
            // inside the matched element.
            XmlNodeList tempNodeList = xmldoc.GetElementsByTagName("gis:WKID");
            if ( tempNodeList.Count > 0 )
            {
                env.SpatialReference.ReferenceID = int.Parse(tempNodeList[0].InnerText);
            }

            return env;
        }

        /// <summary>
        /// 获取最大最小坐标点构成的矩形范围
        /// </summary>
        public override Envelope Extent
        {
            get
            {
                // Null when any bound is unset. Otherwise returns a new envelope with min and max
                // sorted per axis, so bounds set in reverse order through the setters come out
                // ordered.
                if (double.IsNaN(this.xmin) || double.IsNaN(this.ymin) || double.IsNaN(this.xmax) || double.IsNaN(this.ymax))
                    return null;
                Envelope ret = new Envelope();
                ret.XMin = Math.Min(xmin, xmax);
                ret.YMin = Math.Min(ymin, ymax);
                ret.XMax = Math.Max(xmin, xmax);
                ret.YMax = Math.Max(ymin, ymax);
                if (this.SpatialReference != null)
                {
                    ret.SpatialReference = this.SpatialReference.Clone();
                }
                return ret;
            }
        }


        /// <summary>
        /// Retrieve the height of the envelope
        /// </summary>
        public double Height
        {
            // NaN when either bound is unset, and negative if the bounds were set in reverse
            // order.
            get { return this.ymax - this.ymin; }
        }

        /// <summary>
        /// Retrieve the width of the envelope
        /// </summary>
        public double Width
        {
            get { return this.xmax - this.xmin; }
        }

        /// <summary>
        /// Retrieve the max x coordinate of the envelope
        /// </summary>
        [DataMember(Order = 2, Name = "xmax")]
        public double XMax
        {
            // The data member orders 0 to 3 serialize the bounds as xmin, ymin, xmax, ymax. Each
            // setter here raises GeometryChanged even when the value is unchanged, unlike
            // MapPoint's setters.
            get { return  this.xmax; }
            set 
            { 
                this.xmax = value;
                this.raiseGeometryChanged();
            }
        }
        /// <summary>
        /// Retrieve the min x coordinate of the envelope
        /// </summary>
        [DataMember(Order = 0, Name = "xmin")]
        public double XMin
        {
            get { return this.xmin; }
            set 
            { 
                this.xmin = value; 
                this.raiseGeometryChanged();
            }
        }

        /// <summary>
        /// Retrieve the max y coordinate of the envelope
        /// </summary>
        [DataMember(Order = 3, Name = "ymax")]
        public double YMax
        {
            get { return this.ymax; }
            set 
            { 
                this.ymax = value;
                this.raiseGeometryChanged();
            }
        }

        /// <summary>
        /// Retrieve the min y coordinate of the envelope
        /// </summary>
        [DataMember(Order = 1, Name = "ymin")]
        public double YMin
        {
            get { return this.ymin; }
            set 
            { 
                this.ymin = value;
                this.raiseGeometryChanged();
            }
        }
    }
}
