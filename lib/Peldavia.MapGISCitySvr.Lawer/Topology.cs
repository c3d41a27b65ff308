using System.Collections.ObjectModel;
using System.Linq;
using Nts = NetTopologySuite.Geometries;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    /// The Lawer's geometries as NetTopologySuite ones and back, for the tests and clipping that
    /// Polygon and Polyline offer.
    /// </summary>
    internal static class Topology
    {
        private static readonly Nts.GeometryFactory factory = new Nts.GeometryFactory();

        private static Nts.Coordinate[] Coordinates(PointCollection points, bool closed)
        {
            var cs = points.Select(p => new Nts.Coordinate(p.X, p.Y)).ToList();
            if (closed && cs.Count > 0 && !cs[0].Equals2D(cs[cs.Count - 1]))
            {
                cs.Add(cs[0].Copy());
            }
            return cs.ToArray();
        }

        /// <summary>
        /// Each ring is taken as an area; where rings overlap (a hole in an outer ring) the
        /// overlap is left out.
        /// </summary>
        internal static Nts.Geometry ToNts(Polygon polygon)
        {
            Nts.Geometry area = factory.CreatePolygon();
            foreach (var ring in polygon.Rings.Where(r => r != null && r.Count >= 3))
            {
                area = area.SymmetricDifference(factory.CreatePolygon(Coordinates(ring, true)));
            }
            return area;
        }

        internal static Nts.Geometry ToNts(Polyline polyline)
        {
            return factory.CreateMultiLineString(polyline.Paths.Where(p => p != null && p.Count >= 2)
                .Select(p => factory.CreateLineString(Coordinates(p, false))).ToArray());
        }

        internal static Nts.Geometry ToNts(Envelope envelope)
        {
            return factory.ToGeometry(new Nts.Envelope(envelope.XMin, envelope.XMax, envelope.YMin, envelope.YMax));
        }

        internal static Nts.Geometry ToNts(MapPoint point)
        {
            return factory.CreatePoint(new Nts.Coordinate(point.X, point.Y));
        }

        internal static Polygon ToPolygon(Nts.Geometry area, SpatialReference sr)
        {
            var polygon = new Polygon();
            polygon.SpatialReference = sr == null ? new SpatialReference() : sr.Clone();
            for (int i = 0; i < area.NumGeometries; i++)
            {
                var part = area.GetGeometryN(i) as Nts.Polygon;
                if (part == null || part.IsEmpty)
                {
                    continue;
                }
                foreach (var ring in new[] { part.ExteriorRing }.Concat(part.InteriorRings))
                {
                    var pc = new PointCollection();
                    foreach (var c in ring.Coordinates)
                    {
                        pc.Add(new MapPoint(c.X, c.Y));
                    }
                    polygon.Rings.Add(pc);
                }
            }
            return polygon;
        }

        /// <summary>
        /// 1 where the limit area holds all of the other geometry, 0 where they only meet, -1
        /// where they are apart.
        /// </summary>
        internal static short Relation(Nts.Geometry limit, Nts.Geometry other)
        {
            if (limit.Covers(other))
            {
                return 1;
            }
            return (short)(limit.Intersects(other) ? 0 : -1);
        }

        /// <summary>
        /// The common part of the two areas, as a polygon; false where they have none.
        /// </summary>
        internal static bool Intersection(Nts.Geometry limit, Nts.Geometry other, SpatialReference sr, out Polygon result)
        {
            var common = limit.Intersection(other);
            result = ToPolygon(common, sr);
            return result.Rings.Count > 0 && common.Area > 0;
        }
    }

    public partial class Polygon
    {
        public bool IsPointIn(MapPoint pt)
        {
            return pt != null && Topology.ToNts(this).Covers(Topology.ToNts(pt));
        }

        public short IsEnvelopeWithIn(Envelope rect)
        {
            return Topology.Relation(Topology.ToNts(this), Topology.ToNts(rect));
        }

        public bool IsEnvelopeIn(Envelope rect, out Polygon result)
        {
            return Topology.Intersection(Topology.ToNts(this), Topology.ToNts(rect), SpatialReference, out result);
        }

        public short IsPolygonWithIn(Polygon polygon)
        {
            return Topology.Relation(Topology.ToNts(this), Topology.ToNts(polygon));
        }

        public bool IsPolygonIn(Polygon polygon, out Polygon result)
        {
            return Topology.Intersection(Topology.ToNts(this), Topology.ToNts(polygon), SpatialReference, out result);
        }

        /// <summary>
        /// Whether the polygon is one axis-aligned rectangle; if so, that rectangle.
        /// </summary>
        public bool IsEnvelope(out Envelope envelope)
        {
            envelope = null;
            var area = Topology.ToNts(this);
            if (Rings.Count != 1 || !(area is Nts.Polygon) || !area.IsRectangle)
            {
                return false;
            }
            var e = area.EnvelopeInternal;
            envelope = new Envelope(e.MinX, e.MinY, e.MaxX, e.MaxY);
            envelope.SpatialReference = SpatialReference == null ? new SpatialReference() : SpatialReference.Clone();
            return true;
        }
    }

    public partial class Polyline
    {
        /// <summary>
        /// The area within distance of the line.
        /// </summary>
        public Polygon Buf(double distance)
        {
            return Topology.ToPolygon(Topology.ToNts(this).Buffer(distance), SpatialReference);
        }
    }
}
