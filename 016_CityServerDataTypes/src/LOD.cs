/*
 * Serializable LOD record whose Clone copies every member into a new instance; since all members
 * are value types or strings, the copy shares no mutable state with the original.
 */
using System.Runtime.Serialization;

namespace CityServer.DataTypes
{
    [DataContract(
        Namespace = "http://www.gisvendor.example/civ"
        )]
    public class LOD
    {
        [DataMember]
        public int level { get; set; }

        /// <summary>
        /// EmitDefaultValue=false drops levelValue from the serialized output when it is null, and
        /// levelRef is treated the same way.
        /// </summary>
        [DataMember(EmitDefaultValue=false)]
        public string levelValue { get; set; }

        [DataMember]
        public double resolution { get; set; }

        [DataMember]
        public double scale { get; set; }

        [DataMember(EmitDefaultValue=false)]
        public string levelRef { get; set; }

        public LOD Clone()
        {
            LOD lod = new LOD();

            lod.level = this.level;

            lod.levelValue = this.levelValue;

            lod.resolution = this.resolution;

            lod.scale = this.scale;

            lod.levelRef = this.levelRef;

            return lod;
        }
    }
}
