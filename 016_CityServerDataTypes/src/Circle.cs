/*
 * Represents a circle as centre coordinates and a radius with an optional spatial reference.
 * Data-contract serialization writes the members in the order x, y, radius, spatialReference.
 * fromJSON builds an instance from JSON text, and Clone builds a new Circle from this one's
 * values.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;

namespace CityServer.DataTypes
{
    /**
	 * 圆几何对象：圆心与半径。
	 */
    [DataContract(Namespace = "http://www.gisvendor.example/civ")]
    public class Circle : Geometry
    {
        /// <summary>
        /// With EmitDefaultValue set to false, spatialReference is left out of the serialized
        /// output when it is null.
        /// </summary>
        [DataMember(Order = 5, EmitDefaultValue = false)]
        public SpatialReference spatialReference;

        [DataMember(Order = 1)]
        public double x { get; set; }

        [DataMember(Order = 2)]
        public double y { get; set; }

        [DataMember(Order = 3)]
        public double radius { get; set; }

        public static Circle fromJSON(string jsonString)
        {
            // The text is encoded as UTF-8 so the JSON serializer can read it from a stream, and
            // the stream is disposed once ReadObject returns.
            using (var m = new MemoryStream(Encoding.UTF8.GetBytes(jsonString)))
            {
                DataContractJsonSerializer json = new DataContractJsonSerializer(typeof(Circle));
                return (Circle)json.ReadObject(m);
            }
        }

        public override Geometry Clone()
        {
            var g = new Circle();
            g.x = this.x;
            g.y = this.y;
            g.radius = this.radius;
            // A null spatialReference stays null on the copy; otherwise the copy gets the result
            // of the reference's own Clone.
            if (this.spatialReference != null)
            {
                g.spatialReference = this.spatialReference.Clone();
            }
            return g;
        }

        public override string geometryType()
        {
            return CIRCLE;
        }
    }
}
