/*
 * Carries the result of a password change in the order success, RowNumber, Errmsg.
 */
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.Security
{
    [DataContract]
    public class ChangePasswordOperationResult
    {
        /// <summary>
        /// Starts as a failure with zero rows and an empty message, so a result that is never
        /// filled in never reads as success.
        /// </summary>
        public ChangePasswordOperationResult()
        {
            success = false;
            RowNumber = 0;
            Errmsg = "";
        }
        [DataMember(Order = 1)]
        public bool success { set; get; }
        [DataMember(Order = 2)]
        public int RowNumber { set; get; }
        [DataMember(Order=3)]
        public string Errmsg { set; get; }
    }
}
