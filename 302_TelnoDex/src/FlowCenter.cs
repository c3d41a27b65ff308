/*
 * Builds a station list for a business type with two queries: first the rows of 设备关系配置表 for that
 * 业务类型 (and 级别 when given), then ID, 名称 and 设备类型 from every distinct table named in their 设备台账表
 * column. Rows are merged by ID, and the first row read wins. Any failure becomes result code -400
 * with the exception's message, and success sets 200.
 */
namespace TelnoDex
{
    using Robot;
    using CityServer.Lawer;
    using System;
    using System.Collections.Generic;
    using System.Data;

    public class FlowCenter
    {
        public static ResultData<Station> FetchStationList(string userID, string bizName, string level)
        {
            ResultData<Station> data = new ResultData<Station>();
            try
            {
                if (string.IsNullOrWhiteSpace(userID) || string.IsNullOrWhiteSpace(bizName))
                {
                    throw new Exception("用户未登录或业务名称不能为空");
                }
                string sql = string.Format("select * from 设备关系配置表 where 业务类型='{0}'", bizName.Replace("'", "''"));
                if (!string.IsNullOrWhiteSpace(level))
                {
                    sql = sql + string.Format(" and 级别='{0}'", level.Replace("'", "''"));
                }
                string errMsg = "";
                DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                // A business type with no configuration rows is treated as an error even when
                // errMsg is empty.
                if ((table == null) || (errMsg != "") || (table.Rows.Count == 0))
                {
                    throw new Exception(errMsg + "或未配置设备信息");
                }
                sql = "";
                List<string> list = new List<string>();
                foreach (DataRow row in table.Rows)
                {
                    string item = Convert.ToString(row["设备台账表"]);
                    // Table names are deduplicated so that each ledger table is queried only once.
                    if (!list.Contains(item))
                    {
                        list.Add(item);
                    }
                }
                for (int i = 0; i < list.Count; i++)
                {
                    // Example: tables A and B give "select ID,名称,设备类型 from A union all select
                    // ID,名称,设备类型 from B"; the table names go into the SQL as they are, without
                    // quotes.
                    sql = sql + string.Format("select ID,名称,设备类型 from {0}", list[i]);
                    if (i < (list.Count - 1))
                    {
                        sql = sql + string.Format(" union all ", new object[0]);
                    }
                }
                DataTable table2 = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                if ((table2 == null) || (errMsg != ""))
                {
                    throw new Exception(errMsg + "或未配置设备信息");
                }
                foreach (DataRow row2 in table2.Rows)
                {
                    int num2 = Convert.ToInt32(row2["ID"]);
                    // union all keeps duplicate rows, so an ID that appears in several tables
                    // keeps only the first row read.
                    if (data.DataList.FindIndex((Station s) => s.ID == num2) < 0)
                    {
                        data.DataList.Add(new Station { ID = num2, Name = Convert.ToString(row2["名称"]), DeviceType = Convert.ToString(row2["设备类型"]) });
                    }
                }
                data.ResultCode = 200;
                data.ResultMessage = "获取成功";
            }
            catch (Exception exception)
            {
                data.ResultCode = -400;
                data.ResultMessage = exception.Message;
            }
            return data;
        }
    }
}
