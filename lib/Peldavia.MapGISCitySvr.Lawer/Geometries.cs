/*
 * Data-contract types for geometries on the wire. Polygon, Polyline and MultiPoint keep their
 * points in PointCollection lists for code to use. Each also has a private double-array property
 * that is the member the serializer actually reads and writes, converted through PointLists. A
 * geometry's Extent is the union of the envelopes of its parts. SpatialReference carries only the
 * WKID.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    /// The spatial reference of a geometry: its WKID, written as "wkid".
    /// </summary>
    [DataContract(Name = "spatialReference")]
    public class SpatialReference
    {
        public SpatialReference()
        {
        }

        public SpatialReference(int referenceID)
        {
            ReferenceID = referenceID;
        }

        [DataMember(Name = "wkid")]
        public int ReferenceID { get; set; }

        public SpatialReference Clone()
        {
            // The copy is a new instance with the same WKID, so changing it leaves the original
            // alone.
            return new SpatialReference(ReferenceID);
        }

        /// <summary>
        /// Two references are equal when their WKIDs are; where one of them is missing, they count
        /// as equal only when ignoreNull is true.
        /// </summary>
        public static bool AreEqual(SpatialReference sr, SpatialReference other, bool ignoreNull)
        {
            // E.g. AreEqual(null, a, false) is false and AreEqual(null, a, true) is true; two
            // nulls are equal either way.
            if (sr == null || other == null)
            {
                return ignoreNull || (sr == null && other == null);
            }
            return sr.ReferenceID == other.ReferenceID;
        }
    }

    /// <summary>
    /// Point lists on the wire: [[x,y],...].
    /// </summary>
    internal static class PointLists
    {
        internal static double[][] ToWire(PointCollection points)
        {
            // Only X and Y are written, as two-element arrays; a null collection stays null.
            return points == null ? null : points.Select(p => new[] { p.X, p.Y }).ToArray();
        }

        internal static PointCollection FromWire(double[][] points)
        {
            // A null array gives an empty collection, not null; each inner array needs at least
            // two entries, and a shorter one throws IndexOutOfRangeException.
            var pc = new PointCollection();
            if (points != null)
            {
                foreach (var p in points)
                {
                    pc.Add(new MapPoint(p[0], p[1]));
                }
            }
            return pc;
        }

        internal static double[][][] ToWire(ObservableCollection<PointCollection> parts)
        {
            return parts == null ? null : parts.Select(ToWire).ToArray();
        }

        internal static ObservableCollection<PointCollection> FromWire(double[][][] parts)
        {
            // At this level null stays null, unlike the point level, where null becomes an empty
            // collection.
            return parts == null ? null : new ObservableCollection<PointCollection>(parts.Select(FromWire));
        }

        internal static Envelope Extent(IEnumerable<PointCollection> parts)
        {
            // Null parts and parts without an envelope are skipped; with no parts, or none that
            // has an envelope, the extent is null.
            Envelope extent = null;
            if (parts != null)
            {
                foreach (var part in parts)
                {
                    var e = part == null ? null : part.GetEnvelope();
                    if (e != null)
                    {
                        extent = extent == null ? e : extent.Union(e);
                    }
                }
            }
            return extent;
        }
    }

    /// <summary>
    /// A polygon: its rings, written as "rings":[[[x,y],...],...].
    /// </summary>
    [DataContract(Name = "polygon")]
    public partial class Polygon : Geometry
    {
        public Polygon()
        {
            Rings = new ObservableCollection<PointCollection>();
            GeomtryType = "Polygon";
        }

        public ObservableCollection<PointCollection> Rings { get; set; }

        /// <summary>
        /// Reading builds new arrays from Rings, and writing replaces Rings entirely, so edits to
        /// the returned arrays never reach Rings. The data contract serializer doesn't run the
        /// constructor, so JSON without "rings" leaves Rings null, which Extent reports as no
        /// extent.
        /// </summary>
        [DataMember(Name = "rings")]
        private double[][][] rings
        {
            get { return PointLists.ToWire(Rings); }
            set { Rings = PointLists.FromWire(value); }
        }

        public override Envelope Extent
        {
            get { return PointLists.Extent(Rings); }
        }
    }

    /// <summary>
    /// A polyline: its paths, written as "paths":[[[x,y],...],...].
    /// </summary>
    [DataContract(Name = "polyline")]
    public partial class Polyline : Geometry
    {
        public Polyline()
        {
            Paths = new ObservableCollection<PointCollection>();
            GeomtryType = "Polyline";
        }

        public ObservableCollection<PointCollection> Paths { get; set; }

        [DataMember(Name = "paths")]
        private double[][][] paths
        {
            // Same rule as rings: JSON without "paths" leaves Paths null after deserialization.
            get { return PointLists.ToWire(Paths); }
            set { Paths = PointLists.FromWire(value); }
        }

        public override Envelope Extent
        {
            get { return PointLists.Extent(Paths); }
        }
    }

    /// <summary>
    /// Several points, written as "points":[[x,y],...].
    /// </summary>
    [DataContract(Name = "multipoint")]
    public class MultiPoint : Geometry
    {
        public MultiPoint()
        {
            Points = new PointCollection();
            GeomtryType = "MultiPoint";
        }

        public PointCollection Points { get; set; }

        [DataMember(Name = "points")]
        private double[][] points
        {
            // JSON "points":null gives an empty collection through FromWire, but a missing
            // "points" leaves Points null, which Extent checks for.
            get { return PointLists.ToWire(Points); }
            set { Points = PointLists.FromWire(value); }
        }

        public override Envelope Extent
        {
            get { return Points == null ? null : Points.GetEnvelope(); }
        }
    }
}
