/*
 * Holds three result lists, regCon, regNotCon and endnodes, each made of QueryIdsResult entries
 * and null until set.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace CityServer.DataTypes
{
    public class SelRegConnectionAnlyResult
    {
        [DataMember]
        public List<QueryIdsResult> regCon { get;set;}

        [DataMember]
        public List<QueryIdsResult> regNotCon { get; set; }

        [DataMember]
        public List<QueryIdsResult> endnodes { get; set; }
    }
}
