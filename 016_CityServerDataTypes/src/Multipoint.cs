/*
 * Multipoint geometry: a list of coordinate lists plus flags and an optional spatial reference,
 * written in the fixed order set by DataMember Order. ToJSON and fromJSON round-trip it through
 * DataContractJsonSerializer in UTF-8. Clone returns a deep copy typed as the Geometry base.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CityServer.DataTypes
{
    [DataContract(
        Namespace = "http://www.gisvendor.example/civ"
        )]
    public class Multipoint : Geometry
    {
        [DataMember(Order = 1)]
        public bool hasM { get; set; }

        [DataMember(Order = 2)]
        public bool hasZ { get; set; }

        [DataMember(Order = 3)]
        public List<List<double>> points{ get; set; }

        /// <summary>
        /// This is a public field rather than a property, but the data-contract serializer still
        /// includes it because it carries DataMember.
        /// </summary>
        [DataMember(Order = 4)]
        public SpatialReference spatialReference;

        public string ToJSON()
        {
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                System.Runtime.Serialization.Json.DataContractJsonSerializer serializer =
                    new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(Multipoint));
                serializer.WriteObject(ms, this);
                // Rewinding is needed so that ReadToEnd starts at the written JSON rather than at
                // the end of the stream.
                ms.Position = 0;
                using (System.IO.StreamReader sr = new System.IO.StreamReader(ms, System.Text.Encoding.UTF8))
                {
                    return sr.ReadToEnd();
                }
            }
        }

        public static Multipoint fromJSON(string jsonString)
        {
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(jsonString)))
            {
                System.Runtime.Serialization.Json.DataContractJsonSerializer serializer =
                    new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(Multipoint));
                return (Multipoint)serializer.ReadObject(ms);
            }
        }

        /// <summary>
        /// Each inner list is rebuilt value by value, so editing a point in the copy leaves the
        /// original untouched. A null outer list stays null, and a null inner entry stays null at
        /// its index, so [[1,2],null] becomes a new [[1,2],null]. Callers that need a Multipoint
        /// must cast the returned Geometry.
        /// </summary>
        public override Geometry Clone()
        {
            Multipoint multipoint = new Multipoint();

            multipoint.hasM = this.hasM;

            multipoint.hasZ = this.hasZ;

            if (this.points != null)
            {
                multipoint.points = new List<List<double>>();

                for (int i = 0; i < this.points.Count; i++)
                {
                    if (this.points[i] != null)
                    {
                        List<double> point = new List<double>();                        

                        for (int j = 0; j < this.points[i].Count; j++)
                        {
                            point.Add(this.points[i][j]);
                        }

                        multipoint.points.Add(point);
                    }
                    else
                    {
                        multipoint.points.Add(null);
                    }
                }
            }

            if (this.spatialReference != null) multipoint.spatialReference = this.spatialReference.Clone();

            return multipoint;
        }

        public override string geometryType()
        {
            return MULTIPOINT;
        }
    }
}
