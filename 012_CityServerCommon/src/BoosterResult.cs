/*
 * Single reply that carries a count plus lists of Booster, Property and Record items, serialized
 * in that member order.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CityServer.Common
{
    [DataContract(Namespace = "http://www.gisvendor.example/civ")]
    public class BoosterResult
    {
        /// <summary>
        /// Set separately from the lists, so nothing here ties it to boosterList.Count.
        /// </summary>
        [DataMember(Order = 0)]
        public int totalCount;
        [DataMember(Order = 1)]
        public List<Booster> boosterList;
        [DataMember(Order = 2)]
        public List<Property> propertyList;
        [DataMember(Order = 3)]
        public List<Record> recordList;
    }
}
