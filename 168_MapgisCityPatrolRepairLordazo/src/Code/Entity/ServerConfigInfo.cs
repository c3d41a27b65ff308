using System.Collections.Generic;
using System.Web;

namespace MapgisCity_PatrolRepair_Lordazo.Code.Entity
{
    /// <summary>
    /// Plain settings holder with no validation. Port is kept as a string, so any numeric check or
    /// conversion is left to whoever builds the connection from it.
    /// </summary>
    public class ServerConfigInfo
    {
        /// <summary>
        /// 服务器IP地址
        /// </summary>
        public string IpAddress { get; set; }

        /// <summary>
        /// 登录数据库端口
        /// </summary>
        public string Port { get; set; }

        /// <summary>
        /// 登录数据库虚拟目录
        /// </summary>
        public string VirtualPath { get; set; }

        /// <summary>
        /// 登录工作流的帐号
        /// </summary>
        public string LoginName { get; set; }

        /// <summary>
        /// 登录工作流的密码
        /// </summary>
        public string LoginPassword { get; set; }

        /// <summary>
        /// web服务器Ip
        /// </summary>
        public string WebHost { get; set; }

        /// <summary>
        /// 当前登录单位小班行续
        /// </summary>
        public string CorpName { get; set; }

        /// <summary>
        /// 当前登录用户是否是顶级部门
        /// </summary>
        public bool IsTopCorp { get; set; }

        /// <summary>
        /// 部门集合
        /// </summary>
        public List<string> Corps { get; set; }
    }

}
