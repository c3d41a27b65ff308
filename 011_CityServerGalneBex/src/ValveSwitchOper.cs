/*
 * Builds and runs one parameterized query over the valve switch table and maps each result row to
 * a ValveSwitch. The query returns the newest operation per valve number, optionally narrowed by
 * keyword, operator and station. Failures never throw: they come back as statusCode EX1001 with
 * the helper's text in errMsg and an empty list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using CityServer.Lawer;
using CityServer.GalneBex.Model;

namespace CityServer.GalneBex
{
    /// <summary>
    /// 阀门启闭记录：阀门开关信息表（工单上报的阀门及其操作）
    /// </summary>
    public class ValveSwitchOper
    {
        /// <summary>
        /// 获取最近的阀门启闭记录：编号含关键字的每个阀门最近一次操作，新的在前；
        /// 给了用户名只取该用户操作的，给了站点只取该站点（角色 站点_站点名）人员操作的；
        /// 操作人单位为其所在部门（FLOW_GROUPS 类型 1）
        /// </summary>
        public List<ValveSwitch> GetValveSwitchRecord(string valveNoSearchKeyword, string userName, string station, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            var list = new List<ValveSwitch>();
            var parameters = new List<SqlParameter>();
            // The always-true start lets every optional filter be appended the same way with " and
            // ...". With no filters, every valve is returned.
            string where = " where 1=1";
            if (!string.IsNullOrWhiteSpace(valveNoSearchKeyword))
            {
                where += " and v.编号 like @keyword";
                // The trimmed keyword is wrapped in % signs for a contains match, so "F12" becomes
                // "%F12%" and matches a valve numbered "DN-F12-03".
                parameters.Add(new SqlParameter("@keyword", "%" + valveNoSearchKeyword.Trim() + "%"));
            }
            if (!string.IsNullOrWhiteSpace(userName))
            {
                where += " and v.操作人 = @userName";
                parameters.Add(new SqlParameter("@userName", userName));
            }
            if (!string.IsNullOrWhiteSpace(station))
            {
                where += @" and v.操作人 in (select u.名称 from FLOW_USERS u join FLOW_USER_ROLE r on r.用户ID = u.用户ID
                            join FLOW_GROUPS g on g.机构ID = r.机构ID where g.名称 = @station)";
                // The station argument is prefixed before the comparison, so station "East"
                // matches only the group named "站点_East".
                parameters.Add(new SqlParameter("@station", "站点_" + station));
            }
            // The filters sit inside the subquery, before the numbering. As a result, rn = 1 is
            // the latest operation among the rows that passed the filters, not the latest
            // operation of the valve overall. The department column takes one matching type-1
            // group and is null when the operator has none.
            string sql = @"select t.* from (select v.GIS图层, v.编号, v.口径, v.坐标位置, v.操作类型, v.操作时间, v.操作人,
                            (select top 1 g.名称 from FLOW_USERS u join FLOW_USER_ROLE r on r.用户ID = u.用户ID
                             join FLOW_GROUPS g on g.机构ID = r.机构ID where u.名称 = v.操作人 and g.类型 = 1) as 操作人单位,
                            ROW_NUMBER() over (partition by v.编号 order by v.操作时间 desc) as rn
                            from 阀门开关信息表 v" + where + ") t where t.rn = 1 order by t.操作时间 desc";
            // The helper reports failure through the errMsg text rather than an exception, so any
            // non-empty errMsg is handled as a failure.
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, parameters.ToArray(), out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "获取阀门启闭记录失败：" + errMsg;
                return list;
            }
            foreach (DataRow row in dt.Rows)
            {
                list.Add(new ValveSwitch
                {
                    layerName = DBTool.ToString(row["GIS图层"]),
                    valveNo = DBTool.ToString(row["编号"]),
                    valveCaliber = DBTool.ToString(row["口径"]),
                    valveCoordinate = DBTool.ToString(row["坐标位置"]),
                    valveOper = DBTool.ToString(row["操作类型"]),
                    operTime = DBTool.ToDateString(row["操作时间"]),
                    operPerson = DBTool.ToString(row["操作人"]),
                    operPersonDept = DBTool.ToString(row["操作人单位"])
                });
            }
            return list;
        }
    }
}
