/*
 * Serializable spatial reply. SpaceInfoResult carries a success flag, a message and a SpaceInfo
 * list, and each SpaceInfo pairs an Oid with its MapPoint list.
 */
using System.Collections.Generic;
using System.Web;
using System.Runtime.Serialization;

namespace CityServer.AuxDataServer.supportClasses
{
    [DataContract]
    public class SpaceInfoResult
    {
        /// <summary>
        /// Defaults to failure with an empty message and an empty listInfo.
        /// </summary>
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

    [DataContract]
    public class SpaceInfo
    {
        /// <summary>
        /// Oid starts at 0 and points starts empty, so an unfilled entry still serializes with a
        /// list.
        /// </summary>
        public SpaceInfo()
        {
            Oid = 0;
            points = new List<CityServer.DataTypes.MapPoint>();
        }

        [DataMember(Order = 1)]
        public long Oid { get; set; }

        [DataMember(Order = 2)]
        public List<CityServer.DataTypes.MapPoint> points { get; set; }
    }

}
