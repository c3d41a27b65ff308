/*
 * Data contract pairing WORDS text with a CASETYPE and a TCTYPE; the Order values fix their
 * serialized sequence.
 */
using System.Runtime.Serialization;
namespace RalveNia.DAL.Model
{
    [DataContractAttribute]
    public class CommonWords
    {
        [DataMemberAttribute(Order = 1)]
        public string CASETYPE { get; set; }
        [DataMemberAttribute(Order = 2)]
        public string TCTYPE { get; set; }
        [DataMemberAttribute(Order = 3)]
        public string WORDS { get; set; }
    }    
}
