/*
 * Lists the units a map can report: meters, kilometers, decimal degrees and degree-minute-second
 * (ddffmm), serialized by member name as a data contract.
 */
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    [DataContract]
    public enum MapUnitsEnum
    {
        /// <summary>
        ///米_meters
        /// </summary>
        [EnumMember]
        meters,
        /// <summary>
        ///千米_kilometers
        /// </summary>
        [EnumMember]
        kilometers,
        /// <summary>
        ///度_degree
        /// </summary>
        [EnumMember]
        degree,
        /// <summary>
        /// 度分秒 ddffmm
        /// </summary>
        [EnumMember]
        ddffmm
    }

}
