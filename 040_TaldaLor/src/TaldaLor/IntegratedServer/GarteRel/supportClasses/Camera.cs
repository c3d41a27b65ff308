/*
 * Serializable description of one camera: an int id, the owning station's id and name, the port
 * and Dvr strings, and CameraX/CameraY as doubles.
 */
using System;
using System.Runtime.Serialization;

namespace CityServer.IntegratedServer.GarteRel.supportClasses
{
    /// <summary>
    /// 摄像头
    /// </summary>
    [DataContract( Namespace = "http://www.gisvendor.example/civ" )]
    public class Camera
    {
        [DataMember]
        public int CameraID;

        /// <summary>
        /// This is a string like CameraStation.StationID, while CameraID is an int.
        /// </summary>
        [DataMember]
        public String StationID;

        [DataMember]
        public String StationName;

        [DataMember]
        public String CameraPort;

        [DataMember]
        public String CameraName;

        [DataMember]
        public String CameraDvr;

        [DataMember]
        public String CameraDvrPort;

        [DataMember]
        public double CameraX;

        [DataMember]
        public double CameraY;
    }
}
