using System.Collections.Generic;

namespace VelroMex
{
    /// <summary>
    /// 企业微信应用详情（agent/get 的返回）
    /// </summary>
    public class WAppInfo : WXRet
    {
        public int agentid;
        public string name;
        /// <summary>
        /// 1: 应用已停用
        /// </summary>
        public int close;
    }

    /// <summary>
    /// 企业微信部门列表（department/list 的返回）
    /// </summary>
    public class WXDepartRet : WXRet
    {
        public List<WXDepart> department;

        public class WXDepart
        {
            public int id;
            public string name;
            public int parentid;
        }
    }

    /// <summary>
    /// 企业微信部门成员（user/simplelist 的返回）
    /// </summary>
    public class WXDepartUserRet : WXRet
    {
        public List<WxDepartUser> userlist;

        public class WxDepartUser
        {
            public string userid;
            public string name;
            public int[] department;
        }
    }
}

namespace VelroMex
{
    /// <summary>
    /// 企业微信 getuserinfo 的返回（成员的 UserId）
    /// </summary>
    public class WXAdminInfo : WXRet
    {
        public string UserId;
        public string DeviceId;
    }

    /// <summary>
    /// 企业微信 get_jsapi_ticket 的返回
    /// </summary>
    public class WXJSTicket : WXRet
    {
        public string ticket;
        public int expires_in;
    }
}
