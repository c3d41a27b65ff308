/*
 * Runs site-related database work. InitChildSite replaces the 站点代码 data dictionary entry, and the
 * GetSiteInfo overloads read site rows joined with enterprise and user tables. SQL is built as
 * text: string values pass through EscapeSqlText and text IDs through NumericOrNull before being
 * spliced in.
 */
using CityServer.OMS;
using CityServer.Lawer;
using System;
using System.Data;
using System.Security.Cryptography;
using System.Web;
using ThriftInterface;
using Robot;
using CityServer.Lawer;
using System.Text.RegularExpressions;
using QCloudAPI_SDK.Module;
using CityServer.OMS;
using CityServer.Portal.Model;
using VelroMex;
using Thrift.Transport;
using Thrift.Protocol;
using CityWorkFlow;
using Newtonsoft.Json;

namespace CityServer.Portal
{
    /// <summary>
    /// 站点管理部分执行方法
    /// </summary>
    public class SiteManager
    {
        #region 增加

        /// <summary>
        /// 初始化子站点
        /// </summary>
        /// <param name="siteCode"></param>
        /// <returns></returns>
        public static ResultWithoutData InitChildSite(string siteCode)
        {
            ResultWithoutData result = new ResultWithoutData();
            try
            {
                // The common configuration ID is the parent node of the site code entry. If it is
                // empty, the method stops here with an exception.
                string commonConfigId = DbOper.GetCommonConfigId();
                if (String.IsNullOrEmpty(commonConfigId)) throw new Exception("获取通用配置节点ID为空");
                string message = "";
                // Deleting every existing 站点代码 child before adding one leaves a single entry with
                // the new code, however many existed before.
                string sql = "DELETE FROM SYSDATADICTIONARY WHERE PARENTID=" + commonConfigId + " AND NODENAME='站点代码'";
                DataBaseHelper.ExecuteNonQuery(sql, out message);
                CityServer.OMS.DbOper.DataDictionaryAdd(commonConfigId, "站点代码", siteCode);
                result.Success();
            }
            catch (Exception ex)
            {
                // Any failure, including the empty-ID case, is stored in the result instead of
                // being thrown.
                result.Exception(ex);
            }
            return result;
        }

        #endregion

        #region 查询

        /// <summary>
        /// 获取站点信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="corpID"></param>
        /// <returns></returns>
        public static DataTable GetSiteInfo(int userID, int corpID)
        {
            string message = "";
            // Both IDs are ints. If the user's enterprise is not corpID, the result is an empty
            // table.
            return DataBaseHelper.ExecuteDataTable("SELECT S.*,Q.机构ID,F.* FROM CIV_门户_用户信息扩展表 U,CIV_门户_企业信息表 Q, CIV_门户_站点资源表 S,FLOW_USERS F WHERE U.所属企业ID = Q.ID AND Q.站点ID = S.ID AND U.用户ID = F.用户ID AND U.用户ID = " + userID + " AND Q.ID = " + corpID, out message);
        }

        /// <summary>
        /// 根据站点代码获取站点信息
        /// </summary>
        /// <param name="site"></param>
        /// <returns></returns>
        public static DataTable GetSiteInfoBySite(string site)
        {
            string message = "";
            // Quotes in the code are doubled first, so a'b becomes 'a''b'. A null code
            // concatenates as empty and matches only an empty 站点代码.
            return DataBaseHelper.ExecuteDataTable("SELECT * FROM CIV_门户_站点资源表 WHERE 站点代码 = '" + EscapeSqlText(site) + "'", out message);
        }

        /// <summary>
        /// 根据用户ID和站点代码获取站点信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="site"></param>
        /// <returns></returns>
        public static DataTable GetSiteInfo(string userID, string site)
        {
            string message = "";
            // NumericOrNull keeps 42 as 42 but turns 42x into NULL. E.用户ID = NULL matches no rows,
            // so the table comes back empty.
            return DataBaseHelper.ExecuteDataTable("SELECT S.*,Q.机构ID,U.* FROM CIV_门户_用户信息扩展表 E,CIV_门户_企业信息表 Q, CIV_门户_站点资源表 S,FLOW_USERS U WHERE E.所属企业ID = Q.ID AND Q.站点ID = S.ID AND E.用户ID = U.用户ID AND E.用户ID = " + NumericOrNull(userID) + " AND S.站点代码 = '" + EscapeSqlText(site) + "'", out message);
        }


        #endregion

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            // Null stays null; C# concatenates it as an empty string.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 非数字的值以NULL代替
        /// </summary>
        private static string NumericOrNull(string value)
        {
            // Only an optional minus sign followed by digits passes, such as -7; empty strings,
            // spaces or 1.5 become NULL.
            return value != null && Regex.IsMatch(value, "^-?\\d+$") ? value : "NULL";
        }

    }
}
