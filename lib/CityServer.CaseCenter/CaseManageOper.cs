/*
 * Reads the case centre's event configuration rows for the named events, or for all of them, and
 * turns them into one CaseEventConfig per event table. The names are passed as SQL parameters.
 * Rows come back in display order, and only the first row for each table is kept. A failed query
 * throws with the error message from the database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Robot;

namespace CityServer.CaseCenter
{
    /// <summary>
    /// The case centre's event configuration (工单事件配置表) as 007's, 026's and 047's statistics read it.
    /// </summary>
    public static class CaseManageOper
    {
        /// <summary>
        /// The configurations of the event types named (comma-separated; none named: every type), one for each
        /// event table: the statistics select each table's events once, whichever types share it.
        /// </summary>
        public static List<CaseEventConfig> GetCaseEventConfig(string eventTypes)
        {
            // Splits on both the ASCII and the full-width comma, then trims the names and drops
            // repeats, so "A， B,A" gives [A, B].
            List<string> names = (eventTypes ?? "").Split(new[] { ',', '，' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(n => n.Trim()).Where(n => n.Length > 0).Distinct().ToList();
            // The first name becomes parameter type0, the second type1, and so on, so the names
            // themselves never go into the SQL text.
            List<DbParam> paras = names.Select((n, i) => DbParam.New("type" + i, n)).ToList();
            // With no names there is no where clause, so every row is read. The ordering decides
            // which row wins when several rows share a table.
            string sql = "select 业务编码, 业务类型, 事件名称, 事件主表, 字段集, 摘要字段, 事件权限, 显示字段集, 编辑字段集, 是否发起, 是否上报, 是否编辑 from 工单事件配置表"
                + (names.Count == 0 ? "" : " where 事件名称 in (" + string.Join(",", paras.Select(p => "@" + p.Name)) + ")")
                + " order by 显示顺序, ID";
            string err;
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out err, paras);
            // A null table is taken as a failed query, and err holds the reason.
            if (dt == null)
            {
                throw new Exception(err);
            }
            List<CaseEventConfig> configs = new List<CaseEventConfig>();
            foreach (DataRow row in dt.Rows)
            {
                string table = Convert.ToString(row["事件主表"]);
                // Table names are compared without regard to case, so "T_A" and "t_a" count as one
                // table. Rows with a blank table name are skipped.
                if (string.IsNullOrWhiteSpace(table) || configs.Any(c => string.Equals(c.eventTable, table, StringComparison.OrdinalIgnoreCase)))
                {
                    continue;
                }
                configs.Add(new CaseEventConfig
                {
                    bizCode = Convert.ToString(row["业务编码"]),
                    bizType = Convert.ToString(row["业务类型"]),
                    eventName = Convert.ToString(row["事件名称"]),
                    eventTable = table,
                    fieldset = Convert.ToString(row["字段集"]),
                    summaryFields = Convert.ToString(row["摘要字段"]),
                    eventLimit = Convert.ToString(row["事件权限"]),
                    showFields = Convert.ToString(row["显示字段集"]),
                    editFields = Convert.ToString(row["编辑字段集"]),
                    isSend = row["是否发起"] == DBNull.Value ? 0 : Convert.ToInt32(row["是否发起"]),
                    isReport = row["是否上报"] == DBNull.Value ? 0 : Convert.ToInt32(row["是否上报"]),
                    isEdit = row["是否编辑"] == DBNull.Value ? 0 : Convert.ToInt32(row["是否编辑"]),
                });
            }
            return configs;
        }
    }
}
