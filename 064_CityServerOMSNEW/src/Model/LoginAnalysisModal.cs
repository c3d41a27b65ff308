/*
 * Result of the login-log analysis: a time label, per-system login totals and individual login
 * records. Each constructor sets strings to "", count to 0 and the lists to empty, so a result
 * with no logins carries empty lists rather than null.
 */
using System.Collections.Generic;
using System.Web;
using CityServer.OMSNew.Model;

namespace CityServer.OMSNew.Model
{
    /// <summary>
    /// 登录日志统计分析实体
    /// </summary>
    public class LoginAnalysisModal
    {
        public string time;

        public List<SystemTotalModal> total;

        public List<SystemDetailModal> detail;

        public LoginAnalysisModal()
        {
            time = "";
            total = new List<SystemTotalModal>();
            detail = new List<SystemDetailModal>();
        }
    }

    public class SystemTotalModal
    {
        public string sysName;

        /// <summary>
        /// count is an integer total for one sysName.
        /// </summary>
        public int count;

        public SystemTotalModal()
        {
            this.sysName = "";
            this.count = 0;
        }
    }

    public class SystemDetailModal
    {
        public string ID;

        public string loginName;

        public string userName;

        public string systemType;

        public string terminal;

        public string IP;

        /// <summary>
        /// logTime, like the other record fields, is held as text, so it is not parsed or checked
        /// here.
        /// </summary>
        public string logTime;

        public SystemDetailModal()
        {
            this.ID = "";
            this.loginName = "";
            this.userName = "";
            this.systemType = "";
            this.terminal = "";
            this.IP = "";
            this.logTime = "";
        }
    }
}
