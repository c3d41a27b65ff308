/*
 * Carries one enterprise's settings as plain string fields: where its database and services are,
 * and the credentials and connection string used to reach them.
 */
using System.Web;

namespace TelnoDex
{
    /// <summary>
    /// 企业配置信息
    /// </summary>
    public class EnterpriseConfig
    {
        public string ID;                //主键

        public string District;          //区域
        public string EnterpriseCode;    //企业编码
        public string EnterpriseName;    //企业名称
        public string DatabaseIP;        //数据库服务器IP
        public string DatabaseName;      //企业数据库名称
        public string UserName;          //企业用户名
        public string Password;          //企业密码
        public string PCServerAddr;      //Web服务器IP
        public string ServiceAddr;       //企业平台IP
        public string ChildDepart;       //下属企业
        public string ConnectStr;        //连接字符串

        /// <summary>
        /// All twelve fields start as the empty string, so an unconfigured entry shows up as ""
        /// rather than null.
        /// </summary>
        public EnterpriseConfig()
        {
            ID = "";
            District = "";
            EnterpriseCode = "";
            EnterpriseName = "";
            DatabaseIP = "";
            DatabaseName = "";
            UserName = "";
            Password = "";
            PCServerAddr = "";
            ServiceAddr = "";
            ChildDepart = "";
            ConnectStr = "";
        }

    }
}
