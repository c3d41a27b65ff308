/*
 * Logon page base class that can limit sign-in to a dotted IPv4 address range before passing the
 * credentials to LogonManager. Login reads the allowed range from the site configuration and
 * rejects a client outside it with an error message. Otherwise LogonManager performs the login and
 * fills ErrorMsg, and Logout goes straight to LogonManager. IPCompare supplies the
 * segment-by-segment ordering used for the range test.
 */
using System;
using System.Web.SessionState;
using System.Web;
using System.Web.UI;
using MelveTec.UI.Security;
using MelveTec.UI.Configure;
using MelveTec.UI.Utility;
using MelveTec.UI.Exceptions;

namespace MelveTec.UI.Framework
{
	/// <summary>
	/// 登陆页面的自动对象
    /// 功能:
    /// 1、进行IP检测
	/// </summary>
	public class LogonPage : OriginalPage
	{
        #region IP段检测
        private Page m_Page;
        private bool m_CheckIPAddr;
        /// <summary>
        /// 得到或是设置是否检测IP地址
        /// </summary>
        public bool CheckIPAddr
        {
            get { return m_CheckIPAddr; }
            set { m_CheckIPAddr = value; }
        }

        private string m_IPBound;
        /// <summary>
        /// 得到或是设置允许访问的IP段
        /// </summary>
        public string IPBound
        {
            get { return m_IPBound; }
            set { m_IPBound = value; }
        }


        public LogonPage()
		{
			m_Page = this;
		}

        /// <summary>
        /// 登陆操作
        /// </summary>
        /// <param name="LoginName">登陆名</param>
        /// <param name="Password">登陆密码</param>
        /// <param name="Mac">客户端的Mac地址</param>
        /// <param name="ErrorMsg">用于登陆失败的错误信息</param>
        public void Login(string LoginName, string Password, string Mac, out string ErrorMsg)
        {
            // The configured range replaces any value set through IPBound before this call. The
            // check runs only when CheckIPAddr is true and the range is not empty.
            m_IPBound = Configure.WebSiteConfig.IPBound;
            if (m_CheckIPAddr && !string.IsNullOrEmpty(m_IPBound))
            {
                #region check ip segment

                string ClientIP = Request.UserHostAddress;
                string strIP = m_IPBound;
                if (!string.IsNullOrEmpty(ClientIP) && ClientIP != "127.0.0.1" && ClientIP != "::1")
                {
                    string[] IPWhiteList = strIP.Split('-');
                    if (IPWhiteList != null && IPWhiteList.Length == 2)
                    {
                        if (IPCompare(ClientIP, IPWhiteList[0]) < 0 || IPCompare(ClientIP, IPWhiteList[1]) > 0)
                        {
                            string errors = "你的ip[" + ClientIP + "]不允许访问。";
                            ErrorMsg = errors;
                            return;
                        }
                    }
                }
                #endregion
            }
            LogonManager lm = new LogonManager(this);
            lm.Login(LoginName, Password, Mac, out ErrorMsg);
        }

        /// <summary>
        /// 用户退出操作
        /// </summary>
        public void Logout()
        {
            LogonManager lm = new LogonManager(this);
            lm.Logout();
		}

		/// <summary>
        /// 判断ip1是否大于ip2．是返回1，否返回-1，等返回0．
		/// </summary>
		/// <param name="ip1"></param>
		/// <param name="ip2"></param>
		/// <returns></returns>
		protected int IPCompare(string ip1,string ip2)
		{
			if(string.IsNullOrEmpty(ip1)||string.IsNullOrEmpty(ip2))
			{
				throw new System.ArgumentNullException("ip1,ip2 都不能为空。");
			}
			string[] str1=ip1.Split('.');
			string[] str2=ip2.Split('.');
			if(str1.Length!=str2.Length)
			{
				throw new System.Exception("ip1[" + ip1+ "],ip2[" + ip2 + "]"+"长度不一致。");
			}
			int flag=0;
			for(int i=0;i<str1.Length;i++)
			{
				int ipInt1=Convert.ToInt32(str1[i]);
				int ipInt2=Convert.ToInt32(str2[i]);
				if(ipInt1>ipInt2)
				{
					flag=1;
					break;
				}
				else if(ipInt1<ipInt2)
				{
					flag=-1;
					break;
				}
			}
			return flag;
		}
        #endregion
    }
}
