/*
 * A minimal success-and-message result that starts as a failure with an empty message. Its Order
 * numbering starts at 0.
 */
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.Security
{
    [DataContract]
    public class Rnt
    {
        public Rnt()
        {
            IsSuccess = false;
            Msg = "";
        }
        [DataMember(Order = 0)]
        public bool IsSuccess { get; set; }
        [DataMember(Order = 1)]
        public string Msg { get; set; }
    }
}
