/*
 * Models map-client geometries as a small class tree read from and written to System.Json objects.
 * Geometry.fromJson picks the concrete class by which members the JSON has, then calls that
 * class's readJson. Each toJson writes only the members its class owns. Point lists travel as
 * arrays of [x, y] pairs through ReadPoints and WritePoints, and every class keeps
 * spatialReference as read and writes it back only when present. Clone builds new point lists so a
 * copy can be edited apart from its source.
 */
using System.Collections.Generic;
using System.Json;
using System.Linq;

namespace MapGIS.WMC
{
    /// <summary>
    /// The web map client's geometries in their JSON form (x/y, points, paths, rings, xmin...;
    /// "spatialReference" kept as it came): what 062's case manager reads, converts and writes back.
    /// </summary>
    public abstract class Geometry
    {
        /// <summary>
        /// Type returns one of these strings; fromJson never reads them and goes by JSON members
        /// alone.
        /// </summary>
        public const string POINT = "civGeometryPoint";
        public const string MULTIPOINT = "civGeometryMultipoint";
        public const string POLYLINE = "civGeometryPolyline";
        public const string POLYGON = "civGeometryPolygon";
        public const string ENVELOPE = "civGeometryEnvelope";
        public const string CIRCLE = "civGeometryCircle";

        /// <summary>
        /// The geometry's "spatialReference" member, or null.
        /// </summary>
        public JsonProperty spatialReference;

        public abstract string Type { get; }

        public abstract Geometry Clone();

        public abstract void readJson(JsonObject jo);

        public abstract JsonObject toJson();

        protected void srFromJson(JsonObject jo)
        {
            // Sets null when the member is absent, so reading into a reused object drops a
            // reference left by earlier JSON.
            spatialReference = jo.HasProperty("spatialReference") ? jo["spatialReference"] : null;
        }

        protected void srToJson(JsonObject jo)
        {
            // Only a non-null reference is written, so a geometry read without spatialReference is
            // written back without it.
            if (spatialReference != null)
            {
                jo["spatialReference"] = spatialReference;
            }
        }

        /// <summary>
        /// The geometry that the JSON holds, known by its members: radius (a circle), x and y (a
        /// point), points, paths, rings or xmin (an envelope); other JSON is refused.
        /// </summary>
        public static Geometry fromJson(JsonObject jo)
        {
            Geometry g;
            // The order of tests settles ties: an object with radius is a circle even if it also
            // has x and y, and one with x but no y falls through to the later tests and, lacking
            // them, is refused.
            if (jo.HasProperty("radius")) g = new CityServer.OMS.CaseManager.Circle();
            else if (jo.HasProperty("x") && jo.HasProperty("y")) g = new MapPoint();
            else if (jo.HasProperty("points")) g = new Multipoint();
            else if (jo.HasProperty("paths")) g = new Polyline();
            else if (jo.HasProperty("rings")) g = new Polygon();
            else if (jo.HasProperty("xmin")) g = new Extent();
            else throw new System.NotSupportedException("不支持的 Geometry 类型: " + jo);
            // readJson runs on the chosen instance, so its members and spatialReference come from
            // the same object that picked the class.
            g.readJson(jo);
            return g;
        }

        internal static List<MapPoint> ReadPoints(JsonProperty array)
        {
            // Each element is read as a pair by index, p[0] as x and p[1] as y; entries past the
            // second are not read, and the new points carry no spatialReference.
            return array.Select(p => new MapPoint { x = p[0], y = p[1] }).ToList();
        }

        internal static JsonProperty WritePoints(IEnumerable<MapPoint> points)
        {
            // Each point becomes a two-element array of x and y, so a point's own spatialReference
            // is not written here.
            return points.Select(p => (JsonProperty)new List<JsonProperty> { p.x, p.y }).ToList();
        }
    }

    public class MapPoint : Geometry
    {
        public double x, y;

        public override string Type { get { return POINT; } }

        public override Geometry Clone()
        {
            return new MapPoint { x = x, y = y, spatialReference = spatialReference };
        }

        public override void readJson(JsonObject jo)
        {
            x = jo["x"]; y = jo["y"];
            srFromJson(jo);
        }

        public override JsonObject toJson()
        {
            var jo = new JsonObject();
            jo["x"] = x; jo["y"] = y;
            srToJson(jo);
            return jo;
        }
    }

    public class Multipoint : Geometry
    {
        public List<MapPoint> points = new List<MapPoint>();

        public override string Type { get { return MULTIPOINT; } }

        public override Geometry Clone()
        {
            // Each point is cloned into a new list, so adding or moving points in the copy leaves
            // this one unchanged.
            return new Multipoint { points = points.Select(p => (MapPoint)p.Clone()).ToList(), spatialReference = spatialReference };
        }

        public override void readJson(JsonObject jo)
        {
            points = ReadPoints(jo["points"]);
            srFromJson(jo);
        }

        public override JsonObject toJson()
        {
            var jo = new JsonObject();
            jo["points"] = WritePoints(points);
            srToJson(jo);
            return jo;
        }
    }

    public class Polyline : Geometry
    {
        public List<List<MapPoint>> paths = new List<List<MapPoint>>();

        public override string Type { get { return POLYLINE; } }

        public override Geometry Clone()
        {
            // Paths are copied two levels deep: a new list per path, filled with cloned points.
            return new Polyline { paths = paths.Select(p => p.Select(q => (MapPoint)q.Clone()).ToList()).ToList(), spatialReference = spatialReference };
        }

        public override void readJson(JsonObject jo)
        {
            // Each path array goes through ReadPoints, so a polyline with three paths yields three
            // point lists in the same order.
            paths = jo["paths"].Select(ReadPoints).ToList();
            srFromJson(jo);
        }

        public override JsonObject toJson()
        {
            var jo = new JsonObject();
            jo["paths"] = paths.Select(WritePoints).ToList();
            srToJson(jo);
            return jo;
        }
    }

    public class Polygon : Geometry
    {
        public List<List<MapPoint>> rings = new List<List<MapPoint>>();

        public override string Type { get { return POLYGON; } }

        public override Geometry Clone()
        {
            return new Polygon { rings = rings.Select(p => p.Select(q => (MapPoint)q.Clone()).ToList()).ToList(), spatialReference = spatialReference };
        }

        public override void readJson(JsonObject jo)
        {
            // Rings are read like polyline paths; nothing here closes a ring or changes its point
            // order.
            rings = jo["rings"].Select(ReadPoints).ToList();
            srFromJson(jo);
        }

        public override JsonObject toJson()
        {
            var jo = new JsonObject();
            jo["rings"] = rings.Select(WritePoints).ToList();
            srToJson(jo);
            return jo;
        }
    }

    public class Extent : Geometry
    {
        public double xmin, ymin, xmax, ymax;

        public override string Type { get { return ENVELOPE; } }

        public override Geometry Clone()
        {
            return new Extent { xmin = xmin, ymin = ymin, xmax = xmax, ymax = ymax, spatialReference = spatialReference };
        }

        public override void readJson(JsonObject jo)
        {
            // All four bounds are read as numbers with no check that xmin ≤ xmax or ymin ≤ ymax.
            xmin = jo["xmin"]; ymin = jo["ymin"]; xmax = jo["xmax"]; ymax = jo["ymax"];
            srFromJson(jo);
        }

        public override JsonObject toJson()
        {
            var jo = new JsonObject();
            jo["xmin"] = xmin; jo["ymin"] = ymin; jo["xmax"] = xmax; jo["ymax"] = ymax;
            srToJson(jo);
            return jo;
        }
    }
}
