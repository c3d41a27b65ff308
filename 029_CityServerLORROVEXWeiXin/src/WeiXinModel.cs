/*
 * The data shapes exchanged with the external service. PojDoneHistory rows are returned by
 * GetPojHistory, PojStatusCallBack is the body posted on each stage change, and the remaining
 * classes are the replies Json.NET deserializes from the authorize, token and sync calls. All
 * members are public fields, so the serializers map them by field name.
 */
using CityServer.Lawer;
using System.Web;

namespace CityServer.LORROVEX.WeiXin
{
    /// <summary>
    /// 操作记录
    /// </summary>
    public class PojDoneHistory
    {
        /// <summary>
        /// 步骤名称
        /// </summary>
        public string stepName;

        /// <summary>
        /// 开始时间
        /// </summary>
        public string startTime;

        /// <summary>
        /// 完成时间
        /// </summary>
        public string endTime;

        /// <summary>
        /// 操作人
        /// </summary>
        public string doneMan;

        /// <summary>
        /// 操作人电话
        /// </summary>
        public string doneManTel;

        /// <summary>
        /// 是否沉淀
        /// </summary>
        public bool isDepost;

        /// <summary>
        /// 沉淀原因
        /// </summary>
        public string depostReason;
    }

    /// <summary>
    /// 给微信推送的字段
    /// </summary>
    public class PojStatusCallBack
    {
        /// <summary>
        /// 工单号
        /// </summary>
        public string orderCode;   

        /// <summary>
        /// 业务类型
        /// </summary>
        public string busKey;

        /// <summary>
        /// 步骤代码
        /// </summary>
        public string stepKey;

        /// <summary>
        /// 步骤名称
        /// </summary>
        public string stepName;

        /// <summary>
        /// 步骤时间（最新操作时间）
        /// </summary>
        public string stepTime;
    }

    /// <summary>
    /// Only Suc is read from the sync reply. Json.NET ignores any other JSON members by default.
    /// </summary>
    public class PojStatusCallBackRet
    {
        public bool Suc;

    }

    /// <summary>
    /// The envelope for the authorize and token replies. Result is read only after Suc has been
    /// checked as true.
    /// </summary>
    public class WeiXinRet<T>
    {
        public bool Suc;

        public T Result;
    }

    public class AuthorizeRet
    {
        public string code;
    }

    public class AccessTokenRet
    {
        public string AccessToken;

        public string RefreshToken;

        /// <summary>
        /// Kept as a string, which GetAccesstoken parses with DateTime.Parse. So it must hold a
        /// parseable date-time, not a count of seconds.
        /// </summary>
        public string ExpiresIn;
    }
}
