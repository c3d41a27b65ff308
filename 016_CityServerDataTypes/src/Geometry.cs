/*
 * Abstract base for all geometries, with the type names used to tag them and two ways to build one
 * from JSON. fromJSON with a type name sends the text to the matching subclass's own parser.
 * Without a type name, or with any name not handled by the switch, it falls back to Newtonsoft
 * deserialization. JsonGeometryConverter then picks the concrete class from which keys the JSON
 * object contains. The default intersects, extent and geometryType are there for subclasses to
 * override.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CityServer.DataTypes
{
    [DataContract(Namespace="http://www.civ-server.example/civ")]
    public abstract class Geometry
    {
        public const string MAPPOINT = "civGeometryPoint";
        public const string MULTIPOINT = "civGeometryMultipoint";
        public const string POLYLINE = "civGeometryPolyline";
        public const string POLYGON = "civGeometryPolygon";
        public const string EXTENT = "civGeometryEnvelope";
        public const string CIRCLE = "civGeometryCircle";
        public const string ESRIMAPPOINT = "esriGeometryPoint";
        public const string ESRIMULTIPOINT = "esriGemetryMultipoint";
        public const string ESRIPOLYLINE = "esriGeometryPolyline";
        public const string ESRIPOLYGON = "esriGeometryPolygon";
        public const string ESRIEXTENT = "esriGeometryEnvelope";

        /// <summary>
        /// Each subclass supplies its own copy.
        /// </summary>
        public abstract Geometry Clone();

        /// <summary>
        /// Null or empty text gives null; otherwise the concrete type comes from
        /// JsonGeometryConverter's key checks.
        /// </summary>
        public static Geometry fromJSON(string json)
        {
            if (string.IsNullOrEmpty(json)) return null;
            return JsonConvert.DeserializeObject<Geometry>(json, new JsonGeometryConverter());
        }
        /// <summary>
        /// The base answer is false; Extent overrides this with real tests.
        /// </summary>
        public virtual bool intersects(Geometry geometry)
        {
            return false;
        }
        /// <summary>
        /// No extent by default; the polyline and polygon tests in Extent call this on their
        /// argument.
        /// </summary>
        public virtual Extent extent()
        {
            return null;
        }
        /// <summary>
        /// The base throws for a geometry with no type name; Extent overrides it to return EXTENT.
        /// </summary>
        public virtual string geometryType()
        {
            throw new Exception("未知的Geometry类型");
        }

        /// <summary>
        /// Only the civ type names are handled by the switch; the esri names, unknown names and an
        /// empty name all fall back to key-based detection.
        /// </summary>
        public static Geometry fromJSON(string json, string geometryType)
        {
            if (string.IsNullOrEmpty(geometryType)) return Geometry.fromJSON(json);
            switch (geometryType)
            {
                case Geometry.MAPPOINT:
                    return MapPoint.fromJSON(json);
                case Geometry.MULTIPOINT:
                    return Multipoint.fromJSON(json);
                case Geometry.POLYLINE:
                    return Polyline.fromJSON(json);
                case Geometry.POLYGON:
                    return Polygon.fromJSON(json);
                case Geometry.EXTENT:
                    return Extent.fromJSON(json);
                case Geometry.CIRCLE:
                    return Circle.fromJSON(json);
                default:
                    return Geometry.fromJSON(json);
            }
        }
    }

    /// <summary>
    /// Chooses the class to create from the keys present, checked in a fixed order. For example
    /// {"x":1,"y":2,"radius":3} becomes a Circle, not a MapPoint, because radius is tested first.
    /// An object with xmin and ymin becomes an Extent. Null is returned when none of the keys
    /// match.
    /// </summary>
    public class JsonGeometryConverter : JsonCreationConverter<Geometry>
    {
        protected override Geometry Create(Type objectType, JObject jsonObject)
        {
            if (jsonObject["rings"] != null)
            {
                return new Polygon();
            }
            else if (jsonObject["paths"] != null)
            {
                return new Polyline();
            }
            else if (jsonObject["radius"] != null)
            {
                return new Circle();
            }
            else if (jsonObject["xmin"] != null && jsonObject["ymin"] != null)
            {
                return new Extent();
            }
            else if (jsonObject["points"] != null)
            {
                return new Multipoint();
            }
            else if (jsonObject["x"] != null && jsonObject["y"] != null)
            {
                return new MapPoint();
            }
            return null;
        }
    }
}
