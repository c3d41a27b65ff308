/*
 * Serializable reply that pairs a Success flag with a list of FeatureSet under the key Result.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using CityServer.DataTypes;

namespace CityServer.AuxDataServer.supportClasses
{
    [DataContract]
    public class AuxDataResult
    {
        /// <summary>
        /// Starts with an empty list, so callers can add to it without a null check.
        /// </summary>
        public AuxDataResult() {
            result = new List<FeatureSet>();
        }

        [DataMember(Order = 0, Name = "Success")]
        public bool Success { get; set; }

        [DataMember(Order = 1, Name = "Result")]
        public List<FeatureSet> result { get; set; }
    }
}
