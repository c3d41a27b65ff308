/*
 * Defines the serializable reply of a spatial query: a success flag, a message and a list of
 * features. Each feature has an OID, a Covered value, its map points, layer and display names and
 * an icon number. The constructors start the reply as a failure with an empty message and an empty
 * list, and each feature with zero OID and Covered and no points.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    [DataContract()]
    public class SpaceInfoResult
    {
        public SpaceInfoResult()
        {
            isSuccess = false;
            Msg = "";
            listInfo = new List<SpaceInfo>();
        }

        [DataMember(Order = 1)]
        public bool isSuccess { get; set; }

        [DataMember(Order = 2)]
        public string Msg { get; set; }

        [DataMember(Order = 3)]
        public List<SpaceInfo> listInfo { get; set; }

    }

    [DataContract()]
    public class SpaceInfo
    {
        public SpaceInfo()
        {
            OID = 0;
            Covered = 0;
            points = new List<MapPoint>();
        }
         [DataMember(Order = 1)]
        public long OID { get; set; }

        [DataMember(Order = 1)]
        public int Covered { get; set; }

        [DataMember(Order = 2)]
         public List<MapPoint> points{ get; set; }

        /// <summary>
        /// layerName and showName are not set in the constructor, so they stay null until assigned,
        /// as does iconNo's default of zero.
        /// </summary>
        [DataMember(Order = 2)]
        public string layerName{ get; set; }

        [DataMember(Order = 3)]
        public string showName{ get; set; }
        [DataMember(Order= 4)]
        public int iconNo { get; set; }

    }
}
