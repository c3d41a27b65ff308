/*
 * Wraps a list of UserContactInfo with a success flag, an error message and a Code string.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.Security
{
    [DataContract]
    public class UserContactInfoList
    {
        /// <summary>
        /// The default is a failure with empty text and an empty list, so data is never null at
        /// first.
        /// </summary>
        public UserContactInfoList()
        {
            success = false;
            ErrMsg = "";
            Code = "";
            data = new List<UserContactInfo>();
        }
        [DataMember(Order = 1)]
        public bool success { get; set; }
        [DataMember(Order = 2)]
        public string ErrMsg { get; set; }
        [DataMember(Order = 3)]
        public string Code { get; set; }
        [DataMember(Order = 4)]
        public List<UserContactInfo> data { get; set; }
    }
}
