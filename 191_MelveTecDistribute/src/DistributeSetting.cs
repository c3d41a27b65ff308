/*
 * Decides once per process whether it is the application server, a remote client or local, and
 * holds the address clients connect to. GetInstance builds the single instance on first call, and
 * the constructor reads the entry assembly name and the ServiceAddress app setting.
 */
using System;
using System.Reflection;
using System.Runtime.Remoting;
using System.Configuration;

namespace MelveTec.Distribute
{
    /// <summary>
    /// 对客户端的反射进行管理，系统中维护唯一的实例
    /// </summary>
    public class DistributeSetting
    {
        private bool m_isRemote = false;    //是否是远程访问服务
        private bool m_isAppServer = false; //是否是应用服务器
        private string m_strRemoteSvrAdd = "tcp://127.0.0.1:8888";
        
        DistributeSetting()
        {
            Assembly assemb = Assembly.GetEntryAssembly();
            // An entry assembly whose full name contains "service", in any letter case, marks the
            // app server, which never goes remote; a null entry assembly takes the client branch.
            if (assemb != null && assemb.FullName.ToLower().Contains("service"))//应用服务器上只有项目程序集
            {
                m_isAppServer = true;
                m_isRemote = false;
            }
            else
            {
                m_isAppServer = false;

                // This replaces the default address, so a missing or empty setting leaves the
                // process local.
                m_strRemoteSvrAdd = ConfigurationSettings.AppSettings["ServiceAddress"];

                if (string.IsNullOrEmpty(m_strRemoteSvrAdd))
                    m_isRemote = false;
                else
                    m_isRemote = true;
            }
        }

        public bool isRemote()
        {
            return m_isRemote;
        }

        public bool isAppServer()
        {
            return m_isAppServer;
        }

        public bool isWebServer()
        {
            return !isAppServer();
        }

        public string GetRemoteAddr()
        {
            return this.m_strRemoteSvrAdd;
        }

        public string GetRemoteAddr(string name)
        {
            return GetRemoteAddr() + "/" + name;
        }
        static DistributeSetting g_RemoteSetting = null;
        /// <summary>
        /// 获得实例
        /// </summary>
        /// <returns></returns>
        static public DistributeSetting GetInstance()
        {
            if (g_RemoteSetting == null)
            {
                g_RemoteSetting = new DistributeSetting();
            }
            return g_RemoteSetting;
        }
    }
}
