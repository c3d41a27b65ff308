/*
 * Axis-aligned bounding rectangle geometry stored as four doubles, where NaN in a bound means that
 * side is unset. Constructors sort corners per axis, and every coordinate setter raises the
 * geometry-changed notification. Besides set tests and operations (Intersects, Intersection,
 * Union, Within), it carries mutable placement state for nudging a box. Dodeg recursively shifts
 * it off another box, and DoWithin pulls it back inside a container. Both record the pre-move
 * rectangle and set the Dodeged flag, which EnvelopeCollection reads to repeat Dodeg passes over
 * its members before adding the box. XmlToEnvelope reads bounds and a WKID from gis-prefixed XML
 * elements.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Xml;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    ///外接矩形
    [DataContract]
    [TypeConverter(typeof(EnvelopeConverter))]
    public class Envelope : Geometry, IEquatable<Peldavia.MapGISCitySvr.Lawer.Base.Envelope>
    {
       #region 类成员

        /// <summary>
        /// Most methods read these bounds directly. NaN marks an unset side, and comparisons with
        /// NaN are false, so an envelope with a NaN bound neither intersects nor lies within
        /// anything.
        /// </summary>
        private double xmax;

        private double xmin;

        private double ymax;

        private double ymin;

        /// <summary>
        /// Copy of the bounds taken the first time Dodeg or DoWithin starts moving this box; later
        /// moves leave it unchanged.
        /// </summary>
        private Envelope orgRect = null;

        /// <summary>
        /// Result of the latest Dodeg call; EnvelopeCollection reads it to decide whether another
        /// pass may run.
        /// </summary>
        private bool bDodegSuc = false;

        /// <summary>
        /// Set when Dodeg finds an overlap or DoWithin reaches its shifting step; only the Dodeged
        /// setter clears it.
        /// </summary>
        private bool bDodeged = false;

        /// <summary>
        /// Multiplier for every Dodeg shift. It starts at 0 and grows by one each time all four
        /// direction flags are found cleared. It is never reset, so the 100 limit counts across all
        /// Dodeg calls on this instance.
        /// </summary>
        private short dedegStep = 0;
        /// <summary>
        /// Directions Dodeg may still use: a move one way clears the flag of the opposite way so
        /// the box does not bounce back, and DoWithin clears them as well.
        /// </summary>
        private bool bUp = true;
        private bool bDown = true;
        private bool bRight = true;
        private bool bLeft = true;
        #endregion 类成员

        #region 构造函数

        /// <summary>
        /// Creates an empty envelope with all four bounds NaN.
        /// </summary>
        public Envelope()
        {
            this.xmax = double.NaN;

            this.xmin = double.NaN;

            this.ymax = double.NaN;

            this.ymin = double.NaN;

            this.GeomtryType = "Envelope";
        }

        /// <summary>
        /// Copies the bounds through the setters and builds a new SpatialReference from the
        /// source's ReferenceID instead of reusing the source's object; dodge state starts fresh.
        /// </summary>
        public Envelope(Envelope enve)
        {
            XMin = enve.XMin;
            YMin = enve.YMin;
            XMax = enve.XMax;
            YMax = enve.YMax;
            GeomtryType = "Envelope";
            this.SpatialReference = new SpatialReference(enve.SpatialReference.ReferenceID);
        }


        /// <summary>
        /// With both points null every bound stays NaN; with one null the box collapses onto the
        /// other point, e.g. p1 = null, p2 = (3, 4) gives 3,4,3,4.
        /// </summary>
        public Envelope(MapPoint p1, MapPoint p2)
        {
            this.xmax = double.NaN;

            this.xmin = double.NaN;

            this.ymax = double.NaN;

            this.ymin = double.NaN;

            this.GeomtryType = "Envelope";

            if (p1 != null || p2 != null)
            {
                if (p1 != null && p2 != null)
                {
                    // Min and Max per axis, so the two corners may be given in any order.
                    this.xmin = Math.Min(p1.X, p2.X);

                    this.ymin = Math.Min(p1.Y, p2.Y);

                    this.xmax = Math.Max(p1.X, p2.X);

                    this.ymax = Math.Max(p1.Y, p2.Y);
                }
                else if (p1 == null)
                {
                    this.xmin = p2.X;

                    this.ymin = p2.Y;

                    this.xmax = p2.X;

                    this.ymax = p2.Y;
                }
                else if (p2 == null)
                {
                    this.xmin = p1.X;

                    this.ymin = p1.Y;

                    this.xmax = p1.X;

                    this.ymax = p1.Y;
                }
            }
        }

        /// <summary>
        /// Corners may be given in any order: (5, 1, 2, 3) yields xmin 2, ymin 1, xmax 5, ymax 3.
        /// The fields are written directly, so no change notification is raised here.
        /// </summary>
        public Envelope(double x1, double y1, double x2, double y2)
        {
            this.xmin = double.NaN;

            this.xmax = double.NaN;

            this.ymin = double.NaN;

            this.ymax = double.NaN;

            this.xmin = Math.Min(x1, x2);

            this.ymin = Math.Min(y1, y2);

            this.xmax = Math.Max(x1, x2);

            this.ymax = Math.Max(y1, y2);


            this.GeomtryType = "Envelope";
        }

        #endregion 构造函数
        #region 公共方法

        /// <summary>
        /// Builds a one-ring polygon of five points: (XMin,YMin), (XMax,YMin), (XMax,YMax),
        /// (XMin,YMax) and the start again so the ring is closed. No spatial reference is set on
        /// the polygon.
        /// </summary>
        internal Polygon AsPolygon()
        {
            Polygon polygon = new Polygon();

            PointCollection pc = new PointCollection();

            pc.Add(new MapPoint(this.XMin, this.YMin));

            pc.Add(new MapPoint(this.XMax, this.YMin));

            pc.Add(new MapPoint(this.XMax, this.YMax));

            pc.Add(new MapPoint(this.XMin, this.YMax));

            pc.Add(new MapPoint(this.XMin, this.YMin));

            polygon.Rings.Add(pc);

            return polygon;
        }

        /// <summary>
        /// MemberwiseClone copies every field, including the dodge flags, the step and the orgRect
        /// reference. Only the SpatialReference is replaced by its own clone so the copy does not
        /// share it.
        /// </summary>
        public Envelope Clone()
        {
            Envelope envelope = this.MemberwiseClone() as Envelope;

            if (this.SpatialReference != null)
            {
                envelope.SpatialReference = this.SpatialReference.Clone();
            }
            return envelope;
        }

        /// <summary>
        /// Bounds are compared with ==, so an envelope with a NaN bound is never equal to another,
        /// not even to itself.
        /// </summary>
        public bool Equals(Envelope other)
        {
            if (other == null)
                return false;
            if (!Peldavia.MapGISCitySvr.Lawer.Base.SpatialReference.AreEqual(this.SpatialReference, other.SpatialReference, true))
                return false;
            return (this.XMin == other.XMin && this.YMin == other.YMin && this.XMax == other.XMax && this.YMax == other.YMax);
        }
        /// <summary>
        /// An axis whose min or max is NaN leaves that coordinate of the new MapPoint at its
        /// default; e.g. 0,0,10,4 gives (5, 2).
        /// </summary>
        public MapPoint GetCenter()
        {
            MapPoint center = new MapPoint();
            if (!Double.IsNaN(xmin) && !Double.IsNaN(xmax))
            {
                center.X = (xmin + xmax) / 2.0;
            }
            if (!Double.IsNaN(ymin) && !Double.IsNaN(ymax))
            {
                center.Y = (ymin + ymax) / 2.0;
            }
            center.SpatialReference = this.SpatialReference;
            return center;
        }
        /// <summary>
        /// Returns null when the boxes do not meet or their references differ. Otherwise it takes
        /// the larger mins and smaller maxes: 0,0,10,10 with 5,5,20,20 gives 5,5,10,10. Boxes that
        /// only touch give a zero-width or zero-height result.
        /// </summary>
        public Envelope Intersection(Envelope extent)
        {
            if (!this.Intersects(extent))
                return null;
            var result = new Envelope(Math.Max(this.xmin, extent.XMin), Math.Max(this.ymin, extent.YMin), Math.Min(this.xmax, extent.XMax), Math.Min(this.ymax, extent.YMax));
            result.SpatialReference = this.SpatialReference ?? extent.SpatialReference;
            return result;

        }
        /// <summary>
        /// Closed-interval overlap test on both axes, so shared edges or corners count as
        /// intersecting; a differing spatial reference or any NaN bound gives false.
        /// </summary>
        public bool Intersects(Envelope other)
        {
            if (other == null)
            {
                return false;
            }
            if (!Peldavia.MapGISCitySvr.Lawer.Base.SpatialReference.AreEqual(this.SpatialReference, other.SpatialReference, true))
            {
                return false;
            }
            return other.XMin <= this.xmax && other.XMax >= this.xmin && other.YMin <= this.ymax && other.YMax >= this.ymin;
        }

        /// <summary>
        /// Invariant culture keeps a period as the decimal mark on every locale, giving e.g.
        /// 0,1.5,10,20.
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", new object[] { 
this.xmin, 
this.ymin, 
this.xmax, 
this.ymax });
        }
        /// <summary>
        /// 合并两个矩形
        /// </summary>
        /// <param name="extent">被合并矩形</param>
        /// <returns>合并后的矩形</returns>
        public Envelope Union(Envelope extent)
        {
            Envelope union = new Envelope();
            // A null extent makes the union a copy of this box.
            if (extent == null)
                extent = this;
            if (!SpatialReference.AreEqual(extent.SpatialReference, this.SpatialReference, true))
            {
                throw new ArgumentException("Cannot union two features with different spatial references");
            }
            union.SpatialReference = this.SpatialReference ?? extent.SpatialReference;
            // Per side, a NaN bound on one box takes the other box's value; otherwise Min or Max
            // is used, so 0,0,5,5 with 3,-2,8,4 gives 0,-2,8,5.
            if (double.IsNaN(xmin))
            {
                union.XMin = extent.XMin;
            }
            else if (double.IsNaN(extent.XMin))
            {
                union.XMin = this.XMin;
            }
            else
            {
                union.XMin = Math.Min(extent.XMin, xmin);
            }

            if (double.IsNaN(xmax))
            {
                union.XMax = extent.XMax;
            }
            else if (double.IsNaN(extent.XMax))
            {
                union.XMax = this.XMax;
            }
            else
            {
                union.XMax = Math.Max(extent.XMax, xmax);
            }
            if (double.IsNaN(ymin))
            {
                union.YMin = extent.YMin;
            }
            else if (double.IsNaN(extent.YMin))
            {
                union.YMin = this.YMin;
            }
            else
            {
                union.YMin = Math.Min(extent.YMin, ymin);
            }
            if (double.IsNaN(ymax))
            {
                union.YMax = extent.YMax;
                return union;
            }
            else if (double.IsNaN(extent.YMax))
            {
                union.YMax = this.YMax;
                return union;
            }
            else
            {
                union.YMax = Math.Max(extent.YMax, ymax);
                return union;
            }
        }

        /// <summary>
        /// Closed containment: equal edges count as within, and a NaN bound on either box gives
        /// false.
        /// </summary>
        internal bool Within(Envelope other)
        {
            return (this.xmin >= other.XMin &&
                    this.xmax <= other.XMax &&
                    this.ymin >= other.YMin &&
                    this.ymax <= other.YMax);
        }

        /// <summary>
        /// Moves this box by recursion until it no longer overlaps beDodegedRect, then returns
        /// true; returns false once dedegStep passes 100. At each level it compares the four
        /// distances needed to clear the other box and shifts by the shortest one still allowed,
        /// times dedegStep.
        /// </summary>
        public bool Dodeg(Envelope beDodegedRect)
        {
            if (dedegStep > 100)
            {
                bDodegSuc = false;
                return false;
            }
            // Normal exit of the recursion, also taken at once when the box starts clear.
            if (!Intersects(beDodegedRect))
            {
                bDodegSuc = true;
                return true;
            }
            // orgRect is captured only before the first move.
            if (!bDodeged)
            {
                orgRect = new Envelope(this.XMin, this.YMin, this.XMax, this.YMax);
            }
            bDodeged = true;
            Envelope intEnv = Intersection(beDodegedRect);
            if (intEnv == null)
            {
                bDodegSuc = true;
                return true;
            }
            //计算上下左右的相交边缘长度
            if (!bUp && !bDown && !bLeft && !bRight)
            {
                // Reached when the previous level moved nothing: every direction is re-enabled and
                // the multiplier grows. On the first overlap the step is still 0, so the first
                // level shifts by zero and clears the flags below. The recursive call then lands
                // here and starts at step 1.
                bUp = true;
                bDown = true;
                bLeft = true;
                bRight = true;
                dedegStep++;
            }
            // Distances to clear by moving left, right, up and down respectively. Example: this
            // 0,0,4,4 and other 3,1,10,10 give 1, 10, 10 and 3. At step 1 only the left block runs
            // and the box becomes -1,0,3,4.
            double xLength = this.XMax - beDodegedRect.XMin;
            double xnLength = beDodegedRect.XMax - this.XMin;
            double yLength = beDodegedRect.YMax - this.YMin;
            double ynLength = this.YMax - beDodegedRect.YMin;

            // Saved to detect whether any of the four blocks below moved the box.
            double oldXMin = this.XMin;
            double oldYMin = this.YMin;
            bool bCanDoIt = true;
            // A direction runs only if its distance is positive and no other allowed direction is
            // strictly shorter, so on a tie more than one block can run. All four distances were
            // computed before any move, so later blocks still use the original values.
            if (bLeft && xLength > 0)
            {
                if (bRight && xnLength < xLength)
                    bCanDoIt = false;
                if (bUp && yLength < xLength)
                    bCanDoIt = false;
                if (bDown && ynLength < xLength)
                    bCanDoIt = false;
                if (bCanDoIt)
                {
                    // Moving left forbids a right move for the rest of this level and beyond.
                    this.XMin -= xLength * dedegStep; this.XMax -= xLength * dedegStep; bRight = false;
                }
            }
            bCanDoIt = true;
            if (bRight && xnLength > 0)
            {
                if (bLeft && xLength < xnLength)
                    bCanDoIt = false;
                if (bUp && yLength < xnLength)
                    bCanDoIt = false;
                if (bDown && ynLength < xnLength)
                    bCanDoIt = false;
                if (bCanDoIt)
                {
                    this.XMin += xnLength * dedegStep; this.XMax += xnLength * dedegStep; bLeft = false;
                }
            }
            bCanDoIt = true;
            if (bUp && yLength > 0)
            {
                if (bLeft && xLength < yLength)
                    bCanDoIt = false;
                if (bRight && xnLength < yLength)
                    bCanDoIt = false;
                if (bDown && ynLength < yLength)
                    bCanDoIt = false;
                if (bCanDoIt)
                {
                    this.YMin += yLength * dedegStep; this.YMax += yLength * dedegStep; bDown = false;
                }
            }
            bCanDoIt = true;
            if (bDown && ynLength > 0)
            {
                if (bLeft && xLength < ynLength)
                    bCanDoIt = false;
                if (bRight && xnLength < ynLength)
                    bCanDoIt = false;
                if (bUp && yLength < ynLength)
                    bCanDoIt = false;
                if (bCanDoIt)
                {
                    this.YMin -= ynLength * dedegStep; this.YMax -= ynLength * dedegStep; bUp = false;
                }
            }

            // With no shift made, clear all flags so the next call widens the step.
            if (this.XMin == oldXMin && this.YMin == oldYMin)
            {
                bUp = false;
                bDown = false;
                bLeft = false;
                bRight = false;
            }

            // Recurse from the new position; the next level tests intersection again first.
            return Dodeg(beDodegedRect);
        }
        /// <summary>
        /// Returns early (true) when this box is already inside beWithined. Otherwise it shifts
        /// back inside by the outside overhang. It returns false only when this box is larger than
        /// beWithined on either axis.
        /// </summary>
        public bool DoWithin(Envelope beWithined)
        {
            if (this.Within(beWithined))
                return true;
            // Returns false without moving when this box is wider or taller than beWithined, since
            // no shift could fit it.
            if (beWithined.XMax - beWithined.XMin - (XMax - XMin) < 0 || beWithined.YMax - beWithined.YMin - (YMax - YMin) < 0)
                return false;
            // Same one-time capture of orgRect as in Dodeg. Dodeged is also set here, and
            // EnvelopeCollection reads it in its later passes.
            if (!bDodeged)
            {
                orgRect = new Envelope(this.XMin, this.YMin, this.XMax, this.YMax);
            }
            bDodeged = true;

            //计算上下左右的相交边缘长度
            double maxX = this.XMax - beWithined.XMax;
            // Overhangs past each side of beWithined; only positive values trigger a shift.
            // Example: beWithined 0,0,10,10 and this 8,2,12,4 give maxX 2, so the box moves to
            // 6,2,10,4.
            double minX = beWithined.XMin - this.XMin;
            double minY = beWithined.YMin - this.YMin;
            double maxY = this.YMax - beWithined.YMax;
            if (maxX > 0)
            {
                this.XMin -= maxX;
                this.XMax -= maxX;
                bRight = false;
            }
            if (minX > 0)
            {
                this.XMin += minX;
                this.XMax += minX;
                bLeft = false;
            }
            // Like the X ones, Y corrections move the box back inside: a bottom overhang moves it
            // up.
            if (minY > 0)
            {
                this.YMax += minY;
                this.YMin += minY;
                bDown = false;
            }
            if (maxY > 0)
            {
                this.YMax -= maxY;
                this.YMin -= maxY;
                bUp = false;
            }
            return true;
        }
        /// <summary>
        /// Written by Dodeg; EnvelopeCollection reads it after each pass.
        /// </summary>
        public bool DodegSuc
        {
            set
            {
                bDodegSuc = value;
            }
            get
            {
                return bDodegSuc;
            }
        }
        /// <summary>
        /// EnvelopeCollection clears this before a repeat pass so it can tell whether that pass
        /// found an overlap.
        /// </summary>
        public bool Dodeged
        {
            set
            {
                bDodeged = value;
            }
            get
            {
                return bDodeged;
            }
        }
        /// <summary>
        /// 从XML 信息转为Envelope对象
        /// </summary>
        /// <param name="xmldoc"></param>
        /// <param name="tagName"></param>
        /// <returns>Envelope对象</returns>
        public static Envelope XmlToEnvelope(XmlDocument xmldoc, string tagName)
        {
            // Returns null only when the document is null and the tag name is empty too.
            if (xmldoc == null && string.IsNullOrEmpty(tagName))
            {
                return null;
            }
            Envelope envelope = new Envelope();

            XmlNodeList xmlEnvelopeValues = xmldoc.GetElementsByTagName(tagName);
            // Each matching element overwrites the bounds, so the last one wins. Every bound child
            // element must exist, and double.Parse uses the current culture.
            foreach (XmlElement item in xmlEnvelopeValues)
            {
                envelope.XMin = double.Parse(item.GetElementsByTagName("gis:XMin")[0].InnerText);
                envelope.XMax = double.Parse(item.GetElementsByTagName("gis:XMax")[0].InnerText);
                envelope.YMin = double.Parse(item.GetElementsByTagName("gis:YMin")[0].InnerText);
                envelope.YMax = double.Parse(item.GetElementsByTagName("gis:YMax")[0].InnerText);
            }
            //处理投影控制系统
            XmlNodeList xmlWKIDs = xmldoc.GetElementsByTagName("gis:WKID");
            // The first gis:WKID anywhere in the document is used, not only one inside the matched
            // element.
            if (xmlWKIDs.Count > 0)
            {
                envelope.SpatialReference.ReferenceID = int.Parse(xmlWKIDs[0].InnerText);
            }

            return envelope;
        }
        #endregion
        #region Data Contract 数据序列化契约==========================================================
        /// <summary>
        /// 空间范围
        /// </summary>
        public override Envelope Extent
        {
            get
            {
                // Null if any bound is NaN. Otherwise it returns a fresh envelope with min and max
                // sorted per axis, which covers bounds set out of order through the setters, plus
                // a cloned spatial reference.
                if (!(!double.IsNaN(this.xmin) && !double.IsNaN(this.ymin) && !double.IsNaN(this.xmax) && !double.IsNaN(this.ymax)))
                {
                    return null;
                }

                Envelope envelope = new Envelope();

                envelope.XMin = Math.Min(this.xmin, this.xmax);

                envelope.YMin = Math.Min(this.ymin, this.ymax);

                envelope.XMax = Math.Max(this.xmin, this.xmax);

                envelope.YMax = Math.Max(this.ymin, this.ymax);

                Envelope rect = envelope;

                if (this.SpatialReference != null)
                {
                    rect.SpatialReference = this.SpatialReference.Clone();
                }

                return rect;
            }
        }

        /// <summary>
        /// Computed straight from the fields: NaN for an empty box, negative if ymin was set above
        /// ymax.
        /// </summary>
        public double Height
        {
            get
            {
                return this.ymax - this.ymin;
            }
        }

        /// <summary>
        /// Same as Height on the X axis: NaN when empty, negative if xmin exceeds xmax.
        /// </summary>
        public double Width
        {
            get
            {
                return this.xmax - this.xmin;
            }
        }
        #region XMax
        /// <summary>
        /// The DataMember orders serialize xmin, ymin, xmax, ymax in that order. Each setter raises
        /// raiseGeometryChanged, so setting all four bounds notifies four times.
        /// </summary>
        [DataMember(Order = 2, Name = "xmax")]
        public double XMax
        {
            get
            {
                return this.xmax;
            }
            set
            {
                this.xmax = value;

                this.raiseGeometryChanged();
            }
        }
        #endregion

        #region XMin
        [DataMember(Order = 0, Name = "xmin")]
        public double XMin
        {
            get
            {
                return this.xmin;
            }
            set
            {
                this.xmin = value;

                this.raiseGeometryChanged();
            }
        }
        #endregion

        #region YMax
        [DataMember(Order = 3, Name = "ymax")]
        public double YMax
        {
            get
            {
                return this.ymax;
            }
            set
            {
                this.ymax = value;

                this.raiseGeometryChanged();
            }
        }
        #endregion

        #region YMin
        [DataMember(Order = 1, Name = "ymin")]
        public double YMin
        {
            get
            {
                return this.ymin;
            }
            set
            {
                this.ymin = value;

                this.raiseGeometryChanged();
            }
        }
        #endregion
        #endregion
    }

    /// <summary>
    /// Observable list of placed envelopes; each add raises the collection-changed notification
    /// after the new box has already been moved.
    /// </summary>
    public class EnvelopeCollection
        : System.Collections.ObjectModel.ObservableCollection<Envelope>
    {
        public void AddEnvelopeByDodeg(Envelope rect)
        {
            Dodeg(rect);
            this.Add(rect);
        }
        /// <summary>
        /// Runs rect.Dodeg against every member in turn. The whole pass repeats while Dodeged is
        /// set and the last Dodeg succeeded, because moving away from a later box can push rect
        /// onto an earlier one. A pass with no overlap leaves Dodeged false and ends the recursion,
        /// and so does a failed Dodeg.
        /// </summary>
        private void Dodeg(Envelope rect)
        {
            foreach (Envelope env in this)
            {
                rect.Dodeg(env);
            }
            if (!rect.Dodeged || !rect.DodegSuc)
            {
                return;
            }
            // Cleared so the next pass reports only its own overlaps.
            rect.Dodeged = false;
            Dodeg(rect);
        }
        public void AddEnvelopeByWithin(Envelope rect, Envelope within)
        {
            rect.DoWithin(within);
            this.Add(rect);
        }
        /// <summary>
        /// The box is first pulled inside within, and the dodge passes run afterwards; their shifts
        /// are not checked against within.
        /// </summary>
        public void AddEnvelopeByDodegAndWithin(Envelope rect, Envelope within)
        {
            rect.DoWithin(within);
            Dodeg(rect);
            this.Add(rect);
        }
    }
}
