/*
 * Serializable row holding double x and y, a long oid, an int count, a string value and a string
 * list.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.WelriTra
{
    [DataContract]
    public class GroupRow
    {
        [DataMember]
        public double x { get; set; }
        [DataMember]
        public double y { get; set; }
        [DataMember]
        public long oid { get; set; }
        [DataMember]
        public int userCount { get; set; }
        [DataMember]
        public string foreignValue { get; set; }
        /// <summary>
        /// Starts null, and nothing here checks its length against any other list.
        /// </summary>
        [DataMember]
        public List<string> attributes { get; set; }
    }
}
