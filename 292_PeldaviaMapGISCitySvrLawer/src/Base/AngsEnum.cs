/*
 * Names the two angle units, degrees and radians, as a data contract enum that services can send
 * and receive.
 */
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    [DataContract]
    public enum AngsEnum
    {
        /// <summary>
        ///角度_degree
        /// </summary>
        [EnumMember]
        degree,
        /// <summary>
        ///弧度_radian
        /// </summary>
        [EnumMember]
        radian
    }

}
