/*
 * Holds one key/value string pair as a data contract, serialized with Key first and Value second
 * by their Order.
 */
using System.Runtime.Serialization;

namespace RalveNia.DAL.Common_Model.Security
{
    [DataContract]
    public class ProjectDictionary
    {
        /// <summary>
        /// Key
        /// </summary>
        [DataMember(Order = 1)]
        public string Key { get; set; }
        /// <summary>
        /// 值
        /// </summary>
        [DataMember(Order = 2)]
        public string Value { get; set; }

    }
}
