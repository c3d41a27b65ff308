/*
 * Serializable reply that carries a success flag, a message, a string array of OIDs and a
 * tableName.
 */
using System.Runtime.Serialization;

namespace CityServer.AuxDataServer.supportClasses
{
    [DataContract]
   public class GetAuxDataIDsResult
    {
        /// <summary>
        /// OIDs starts null, unlike the lists in the sibling replies, and tableName is left null as
        /// well.
        /// </summary>
        public GetAuxDataIDsResult()
       {
           isSuccess = false;
        Msg = "";
         OIDs =null;
       }
          
        [DataMember(Order = 1)]
        public bool isSuccess{ get; set; }

        [DataMember(Order = 2)]
        public string Msg { get; set; }

        [DataMember(Order = 3)]
        public string[] OIDs { get; set; }

        /// <summary>
        /// This is a field rather than a property, yet it is still serialized because it carries
        /// DataMember.
        /// </summary>
        [DataMember(Order = 4)]
        public string tableName;
    }
}
