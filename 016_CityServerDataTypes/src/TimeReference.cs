/*
 * Holds a time zone name and a daylight-saving flag for layer time data; TimeInfo.Clone copies it
 * through Clone.
 */
using System;
using System.Runtime.Serialization;

namespace CityServer.DataTypes
{
    [DataContract(Namespace = "http://www.schemas.example/civ")]
    public class TimeReference
    {
        /// <summary>
        /// Type:Boolean
        /// 支持夏时制。
        /// </summary>
        [DataMember]
        public bool respectsDaylightSaving { get; set; }
        /// <summary>
        /// Type:String
        /// 时区。
        /// </summary>
        [DataMember]
        public string timeZone { get; set; }

        /// <summary>
        /// A bool and an immutable string are all it holds, so this field-by-field copy is complete
        /// and shares nothing mutable with the source.
        /// </summary>
        public TimeReference Clone()
        {
            TimeReference timeReference = new TimeReference();
            timeReference.respectsDaylightSaving = this.respectsDaylightSaving;
            timeReference.timeZone = this.timeZone;
            return timeReference;
        }
    }
}
