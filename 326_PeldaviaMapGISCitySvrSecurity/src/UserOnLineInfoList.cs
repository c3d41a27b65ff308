/*
 * Wraps a list of UserOnLineInfo entries with a success flag and an error message.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.Security
{
    [DataContract]
    public class UserOnLineInfoList
    {
        /// <summary>
        /// The default is a failure with an empty message and an empty list, so data is never null
        /// at first.
        /// </summary>
        public UserOnLineInfoList()
        {
            success = false;
            ErrMsg = "";
            data = new List<UserOnLineInfo>();
        }
        [DataMember(Order = 1)]
        public bool success { set; get; }
        [DataMember(Order=2)]
        public string ErrMsg { set; get; }
        [DataMember(Order=3)]
        public List<UserOnLineInfo> data { set; get; }

    }
}
