/*
 * Returns one user's online information together with a success flag and a message.
 */
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.Security
{
    public class CurrentUserInfoResult
    {
        /// <summary>
        /// UserInfo is created at once, so callers never get a null UserInfo; its State starts as
        /// "不在线" from the UserOnLineInfo constructor.
        /// </summary>
        public CurrentUserInfoResult() {
            Success = false;
            Msg = "";
            this.UserInfo = new UserOnLineInfo();
        }
        [DataMember(Order=1)]
        public bool Success { set; get; }
        [DataMember(Order=2)]
        public string Msg { set; get; }
        [DataMember(Order=3)]
        public UserOnLineInfo UserInfo {set;get;}
    }
}
