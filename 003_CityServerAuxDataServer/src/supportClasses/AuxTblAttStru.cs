/*
 * Serializable reply that pairs a Success flag with a list of Field under the key Fields.
 */
using System.Collections.Generic;
using CityServer.DataTypes;
using System.Runtime.Serialization;

namespace CityServer.AuxDataServer.supportClasses
{
    [DataContract]
    public class AuxTblAttStru
    {
        private List<Field> fields = new List<Field>();

        [DataMember(Order = 0, Name = "Success")]
        public bool Success { get; set; }

        [DataMember(Order=1,Name = "Fields")]
        public List<Field> Fields {
            get { return fields; }
            // Stores a copy, so later changes to the caller's list do not show here; assigning
            // null throws.
            set { fields = new List<Field>(value); }
        }
    }
}
