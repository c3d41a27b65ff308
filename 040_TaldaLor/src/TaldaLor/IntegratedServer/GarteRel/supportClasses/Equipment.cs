using System;
using System.Runtime.Serialization;

namespace CityServer.IntegratedServer.GarteRel.supportClasses
{
    /// <summary>
    /// 设备属性
    /// </summary>
    [DataContract( Namespace = "http://www.gisvendor.example/civ" )]
    public class Equipment
    {
        /// <summary>
        /// 设备Id
        /// </summary>
        [DataMember]
        public int EquipmentID;

        /// <summary>
        /// 设备类型
        /// </summary>
        [DataMember]
        public String Type;

        /// <summary>
        /// 设备编码
        /// </summary>
        [DataMember]
        public String Code;

        /// <summary>
        /// X坐标
        /// </summary>
        [DataMember]
        public double X;

        /// <summary>
        /// Y坐标
        /// </summary>
        [DataMember]
        public double Y;
    }
}
