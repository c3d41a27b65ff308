/*
 * Returns the outcome of adding, updating or deleting a link man, together with the link man
 * involved.
 */
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.Security
{
    [DataContract]
    public class LinkManOperationResult
    {
        /// <summary>
        /// linkman starts as a new LinkMan whose ID is 0, so its ID is left out of the output until
        /// a real ID is set.
        /// </summary>
        public LinkManOperationResult()
        {
            success = false;
            Errmsg = "";
            linkman = new LinkMan();
        }
        [DataMember(Order=1)]
        public bool success { set; get; }
        [DataMember(Order = 2)]
        public string Errmsg { set; get; }
        [DataMember(Order = 3)]
        public LinkMan linkman { set; get; }
    }
}
