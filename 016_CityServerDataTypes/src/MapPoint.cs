/*
 * A point geometry with x and y coordinates and an optional spatial reference. It can be turned
 * into data contract JSON and back, and copied with Clone. Only members marked DataMember are
 * written, in their Order: x, then y, then spatialReference.
 */
using Newtonsoft.Json;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;

namespace CityServer.DataTypes
{
    /**
	 * 点几何对象。
	 */
    [DataContract(Namespace = "http://www.gisvendor.example/civ")]
    public class MapPoint : Geometry
    {

        /// <summary>
        /// Because EmitDefaultValue is false, a null spatialReference is left out of the JSON
        /// instead of being written as null.
        /// </summary>
        [DataMember(Order = 5,EmitDefaultValue = false)]
        public SpatialReference spatialReference;

        [DataMember(Order = 1)]
        public double x { get; set; }

        [DataMember(Order = 2)]
        public double y { get; set; }

        public MapPoint() { }

        public MapPoint(double x, double y)
        {
            this.x = x;
            this.y = y;
        }
        public string toJSON()
        {
            using (var m = new MemoryStream())
            {
                #region 序列化展示json格式
                DataContractJsonSerializer json = new DataContractJsonSerializer(typeof(MapPoint));
                json.WriteObject(m, this);
                // Rewinds the stream after writing; without this the reader would start at the end
                // and return an empty string.
                m.Position = 0;

                // The stream is read back as UTF-8.
                using (StreamReader sr = new System.IO.StreamReader(m, Encoding.UTF8))
                {
                    return sr.ReadToEnd();
                }
                #endregion
            }
        }
        /// <summary>
        /// Members absent from the input keep their default values, and text that is not valid JSON
        /// for this contract throws.
        /// </summary>
        public static MapPoint fromJSON(string jsonString)
        {
            using (var m = new MemoryStream(Encoding.UTF8.GetBytes(jsonString)))
            {
                DataContractJsonSerializer jsonThree = new DataContractJsonSerializer(typeof(MapPoint));
                MapPoint d = (MapPoint)jsonThree.ReadObject(m);
                return d;
            }
        }

        /// <summary>
        /// Makes a new point; spatialReference is copied through its own Clone, and a null one
        /// stays null.
        /// </summary>
        public override Geometry Clone()
        {
            var g = new DataTypes.MapPoint();
            g.x = this.x;
            g.y = this.y;
            if (this.spatialReference != null)
            {
                g.spatialReference = this.spatialReference.Clone();
            }
            return g;
        }


        public override string geometryType()
        {
            return MAPPOINT;
        }



    }
}
