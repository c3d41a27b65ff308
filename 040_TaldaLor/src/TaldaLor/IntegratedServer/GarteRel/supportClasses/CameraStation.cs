/*
 * Serializable camera station with a string StationID, Name and Logo. There is no constructor, so
 * each member starts as null.
 */
using System;
using System.Runtime.Serialization;

namespace CityServer.IntegratedServer.GarteRel.supportClasses
{
    /// <summary>
    /// 摄像机站点
    /// </summary>
    [DataContract( Namespace = "http://www.gisvendor.example/civ" )]
    public class CameraStation
    {
        [DataMember]
        public String StationID;

        [DataMember]
        public String Name;

        [DataMember]
        public String Logo;
    }
}
