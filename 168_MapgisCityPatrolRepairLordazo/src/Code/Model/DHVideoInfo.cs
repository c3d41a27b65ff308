/*
 * Plain data holder for one video account record: a user name tied to DhName/DhPwd credentials,
 * DomID, channel code, SIP number and session value, with operation time and alarm state kept as
 * strings.
 */
using MapgisCity_PatrolRepair_Lordazo.Code.Entity;
using System.Web;

namespace MapgisCity_PatrolRepair_Lordazo.Code.Model
{
    /// <summary>
    /// 视频对接账号信息
    /// </summary>
    public class DHVideoInfo 
    {
        public int ID { get; set; }
        public string UserName { get; set; }
        public string DhName { get; set; }
        public string DhPwd { get; set; }
        public string DomID { get; set; }
        public string ChnCode { get; set; }
        public string SipTel { get; set; }
        public string Jsession { get; set; }
        public string OperTime { get; set; }
        public string AlermState { get; set; }

    }
}
