/*
 * Returns the distinct names of active users whose role's organization name is in a
 * comma-separated station list, taking that list from the given user's own stations when no
 * station is passed.
 */
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CityServer.CaseCenter
{
    public  class UserOper
    {

        /// <summary>
        /// 通过岗位获取指定用户
        /// </summary>
        /// <param name="userId">用户id，如果为空则按照岗位来查询</param>
        /// <param name="station">岗位 </param>
        /// <returns></returns>
        internal static Results<string> GetUserNamesByStation(string userId, string station)
        {
            Results<string> res = new Results<string>();
            string strCmd = @"select distinct U.名称 from [FLOW_USERS] U
                          join [FLOW_USER_ROLE] R on U.[用户ID]=R.[用户ID]
                          join [FLOW_GROUPS]  G on R.机构ID=G.机构ID
                          where  U.状态='正常'";
            // If both arguments are given, the passed station wins and the user id is ignored.
            if (!string.IsNullOrWhiteSpace(userId) && string.IsNullOrWhiteSpace(station))
            {//依据登录人取所有岗位
                
                List<string> stations = TelnoDex.WorkFlowManageOper.GetStation(userId, "0", "").getMe;
                station = string.Join(",", stations);
            }
            // An empty station list, including one built for a user who has no stations, adds no
            // filter, so every active user is returned.
            if (!string.IsNullOrWhiteSpace(station))
            {
                string[] stations = station.Split(',');
                // Each name is quoted with inner quotes doubled, so "A,B'C" becomes in
                // ('A','B''C').
                strCmd += string.Concat(" and G.[名称] in (", string.Join(",", stations.Select(a => string.Concat("'", a.Replace("'", "''"), "'"))), ")");
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(strCmd);
            if (dt == null)  return res;
            foreach (DataRow row in dt.Rows)
                res.getMe.Add(DBTool.ToString(row["名称"]));

            return res;
        }
    }
}
