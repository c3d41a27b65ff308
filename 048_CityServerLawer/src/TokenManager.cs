using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CityServer.Lawer
{
    /// <summary>
    /// Tokens of signed-in users, kept in FLOW_USERS (token, and tokenexpiration in milliseconds
    /// since 1970 as Utils.ToMilliseconds1970 gives it), and what a token's user may see of a
    /// client (webgis, ...): its map roles (FLOW_GROUPS of type 2 named 地图_&lt;map service&gt;
    /// for that client) and its menus (the IDs of the client's config.xml widgets that the OMS
    /// grants its roles of that client in CIVROLEMENU).
    /// </summary>
    public static class TokenManager
    {
        private const string UserRoles = "select 机构ID from FLOW_USER_ROLE where 用户ID in (select 用户ID from FLOW_USERS where token = @token)";

        /// <summary>
        /// True while the token belongs to a user and has not expired.
        /// </summary>
        public static bool IsTokenVaild(string token)
        {
            if (string.IsNullOrWhiteSpace(token))
            {
                return false;
            }
            object count = DataBaseHelper.ExecuteScalar("select count(*) from FLOW_USERS where token = @token and tokenexpiration >= @now",
                DbPara.New("token", token), DbPara.New("now", Utils.ToMilliseconds1970(DateTime.Now)));
            return count != null && count != DBNull.Value && Convert.ToInt32(count) > 0;
        }

        /// <summary>
        /// Names of the token's map roles for the client; empty when it has none.
        /// </summary>
        public static List<string> GetWebGISLayerRoleByToken(string client, string token)
        {
            return Column("select 名称 from FLOW_GROUPS where 类型 = 2 and 名称 like '地图[_]%' and VISIBLE = @client and 机构ID in (" + UserRoles + ")",
                DbPara.New("client", client), DbPara.New("token", token));
        }

        /// <summary>
        /// The map services the token's map roles for the client grant (the role names less 地图_).
        /// </summary>
        public static List<string> GetWebGISLayerByToken(string client, string token)
        {
            List<string> layers = new List<string>();
            foreach (string role in GetWebGISLayerRoleByToken(client, token))
            {
                layers.Add(role.Substring("地图_".Length));
            }
            return layers;
        }

        /// <summary>
        /// IDs of the client's menus granted to the token's roles of that client; null when no
        /// role of the client is granted any menu, so that nothing is filtered.
        /// </summary>
        public static List<string> GetWebGISMenuByToken(string client, string token)
        {
            object menus = DataBaseHelper.ExecuteScalar("select count(*) from CIVROLEMENU where 角色ID in (select 机构ID from FLOW_GROUPS where 类型 = 2 and VISIBLE = @client)", DbPara.New("client", client));
            if (menus == null || menus == DBNull.Value || Convert.ToInt32(menus) == 0)
            {
                return null;
            }
            return Column("select distinct 菜单ID from CIVROLEMENU where 角色ID in (select 机构ID from FLOW_GROUPS where 类型 = 2 and VISIBLE = @client and 机构ID in (" + UserRoles + "))",
                DbPara.New("client", client), DbPara.New("token", token));
        }

        /// <summary>
        /// True when the solution asks for complex passwords: the OMS switch UserPasswordSolution
        /// (OMS/OMSState.txt) set to "1".
        /// </summary>
        public static bool NeedComplexPassword()
        {
            return CityServer.OMS.OMSState.state["UserPasswordSolution"] == "1";
        }

        /// <summary>
        /// A complex password: at least 8 characters holding three of upper-case letters,
        /// lower-case letters, digits and other signs; else false with the rule as the message.
        /// </summary>
        public static bool IsComplexPassword(string password, out string message)
        {
            password = password ?? "";
            int kinds = (password.Any(char.IsUpper) ? 1 : 0) + (password.Any(char.IsLower) ? 1 : 0)
                + (password.Any(char.IsDigit) ? 1 : 0) + (password.Any(c => !char.IsLetterOrDigit(c)) ? 1 : 0);
            if (password.Length >= 8 && kinds >= 3)
            {
                message = "";
                return true;
            }
            message = "登陆密码要求至少8位，且包含大写字母、小写字母、数字或特殊符号中的三个";
            return false;
        }

        /// <summary>
        /// The token of the user of the login name: the one given while it has not expired (its expiration
        /// tokenExpiration), else a new one valid for 30 days, kept in FLOW_USERS.
        /// </summary>
        public static UserToken GetToken(string loginName, string client, string token, string tokenExpiration)
        {
            double expires;
            if (!string.IsNullOrEmpty(token) && double.TryParse(tokenExpiration, out expires) && expires >= Utils.ToMilliseconds1970(DateTime.Now))
            {
                return new UserToken { token = token, tokenexpiration = tokenExpiration };
            }
            UserToken issued = new UserToken { token = Guid.NewGuid().ToString("N"), tokenexpiration = Utils.ToMilliseconds1970(DateTime.Now.AddDays(30)).ToString() };
            DataBaseHelper.ExecuteNonQuery("update FLOW_USERS set token = @token, tokenexpiration = @expiration where 工号 = @loginName",
                new[] { new System.Data.SqlClient.SqlParameter("@token", issued.token), new System.Data.SqlClient.SqlParameter("@expiration", issued.tokenexpiration),
                    new System.Data.SqlClient.SqlParameter("@loginName", loginName ?? "") });
            return issued;
        }

        private static List<string> Column(string sql, params DbPara[] paras)
        {
            List<string> values = new List<string>();
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, paras);
            if (dt != null)
            {
                foreach (DataRow row in dt.Rows)
                {
                    values.Add(Convert.ToString(row[0]));
                }
            }
            return values;
        }
    }

    /// <summary>
    /// A user's token and its expiration (milliseconds since 1970).
    /// </summary>
    public class UserToken
    {
        public string token;
        public string tokenexpiration;
    }
}
