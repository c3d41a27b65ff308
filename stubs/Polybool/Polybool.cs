// Stand-in for the polygon boolean library Polybool.Net (not served): the polygons, regions and points
// that 039's project areas (RenmeVexBi) build and the union it takes of them, handing the union on to
// NetTopologySuite. A polygon's regions are its rings; the union's rings come back as regions, each
// without its closing point.
using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.Geometries;

namespace Polybool.Net.Objects
{
    public class Point
    {
        public decimal X { get; set; }
        public decimal Y { get; set; }

        public Point(decimal x, decimal y)
        {
            X = x;
            Y = y;
        }
    }

    public class Region
    {
        public List<Point> Points { get; set; }
    }

    public class Polygon
    {
        public List<Region> Regions { get; set; }
    }
}

namespace Polybool.Net.Logic
{
    using Polybool.Net.Objects;

    public static class SegmentSelector
    {
        public static Objects.Polygon Union(Objects.Polygon a, Objects.Polygon b)
        {
            Geometry union = ToGeometry(a).Union(ToGeometry(b));
            var result = new Objects.Polygon { Regions = new List<Region>() };
            for (int i = 0; i < union.NumGeometries; i++)
            {
                var part = (NetTopologySuite.Geometries.Polygon)union.GetGeometryN(i);
                foreach (LineString ring in new[] { part.ExteriorRing }.Concat(part.InteriorRings))
                {
                    var points = ring.Coordinates.Take(ring.Coordinates.Length - 1)
                        .Select(c => new Point((decimal)c.X, (decimal)c.Y)).ToList();
                    result.Regions.Add(new Region { Points = points });
                }
            }
            return result;
        }

        // The regions as polygons (each ring closed), joined by their symmetric difference as an even-odd fill.
        private static Geometry ToGeometry(Objects.Polygon polygon)
        {
            var factory = GeometryFactory.Default;
            Geometry geometry = factory.CreatePolygon();
            foreach (Region region in polygon.Regions ?? new List<Region>())
            {
                if (region.Points == null || region.Points.Count < 3)
                {
                    continue;
                }
                var coordinates = region.Points.Select(p => new Coordinate((double)p.X, (double)p.Y)).ToList();
                coordinates.Add(coordinates[0]);
                geometry = geometry.SymmetricDifference(factory.CreatePolygon(coordinates.ToArray()).Buffer(0));
            }
            return geometry;
        }
    }
}
