/*
 * Describes one booster record exchanged as a data contract: identity, name, area, map point,
 * address, image list, and a reading with upper and lower limits plus a sensor id. The reading and
 * both limits are strings, so this type does no numeric checking.
 */
using System;
using System.Collections.Generic;


using System.Runtime.Serialization;
using CityServer.DataTypes;

namespace CityServer.Common
{
    /// <summary>
    /// The namespace and the member Order values fix the serialized names and their sequence.
    /// </summary>
    [DataContract(Namespace = "http://www.gisvendor.example/civ")]
    public class Booster
    {
        [DataMember(Order = 0)]
        public String id;
        [DataMember(Order = 1)]
        public String name;
        [DataMember(Order = 2)]
        public String area;
        [DataMember(Order = 3)]
        public MapPoint geometry;
        [DataMember(Order = 4)]
        public String address;
        [DataMember(Order = 5)]
        public List<String> images;
        /// <summary>
        /// 数值
        /// </summary>
        [DataMember(Order = 6)]
        public String value;
        /// <summary>
        /// 上限
        /// </summary>
        [DataMember(Order = 7)]
        public String uplimit;
        /// <summary>
        /// 下限
        /// </summary>
        [DataMember(Order = 8)]
        public String lowlimit;
        /// <summary>
        /// 传感器ID
        /// </summary>
        [DataMember(Order = 9)]
        public String sensorID;
    }
}
