/*
 * Identifies a coordinate system by wkid, optional wkt text and an optional vertical wkid, with a
 * copy method.
 */
using System;
using System.Runtime.Serialization;

namespace CityServer.DataTypes
{
    /// <summary>
    /// 空间参照
    /// </summary>
    [DataContract(Namespace = "http://www.schemas.example/civ")]
    public class SpatialReference
    {
        [DataMember]
        public Int32 wkid { get; set; }
        /// <summary>
        /// EmitDefaultValue false drops wkt from the output when it is null and vcsWkid when it is
        /// 0; wkid is always written, even as 0.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string wkt { get; set; }
        [DataMember(EmitDefaultValue= false)]
        public Int32 vcsWkid { get; set; }

        /// <summary>
        /// All three fields are value types or immutable strings, so the copy shares nothing
        /// mutable with the source.
        /// </summary>
        public SpatialReference Clone()
        {
            SpatialReference sr = new SpatialReference();
            sr.wkid = this.wkid;
            sr.wkt = this.wkt; 
            sr.vcsWkid = this.vcsWkid;
            return sr;
        }
    }
}
