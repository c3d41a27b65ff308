/*
 * Lists the open cases of one of two pipeline project flows and wraps them in a Results object
 * with a status code. The flow name selects a query that joins the doing-case table to that flow's
 * project-event table. An optional keyword is matched with LIKE against the summary fields
 * configured for that flow. When fbTable is given, its rows are counted once per case number, and
 * each case looks up its count. Any exception, including a reported database error, becomes status
 * "0001" with its message.
 */
using MelveTec.EgovInterface;
using MelveTec.WorkFlowModel.Entity;
using Robot;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;

namespace PelraRel
{
    public class GDConstruct
    {
        public static Results<GDConstructEvent> FetchGDConstructList(string flowName, string keyWrod, string fbTable)
        {
            Results<GDConstructEvent> result = new Results<GDConstructEvent>();
            try
            {
                // The config lookup and the main query share this error string. ExecuteDataTable
                // assigns it through out, so a message left over from the scalar call is replaced.
                string strErr = "";
                if(string.IsNullOrWhiteSpace(flowName))
                {
                    throw new Exception("流程不能为空");
                }

                // Equals is an exact, case-sensitive match. Any name other than the two below
                // leaves sql empty and throws the flow-name error.
                string sql = "";
                if (flowName.Equals("管道工程招标流程"))
                {
                    sql = @"SELECT 
                              GDZBEVENT.工单编号,GDZBEVENT.[事件编号],GDZBEVENT.[工程地址], GDZBEVENT.[工程名称],GDZBEVENT.[工程性质],GDZBEVENT.[上报人名称],GDZBEVENT.[立项日期]
                              FROM FLOWDOINGCASE
                              LEFT JOIN [管道招标立项事件] AS GDZBEVENT 
                              ON FLOWDOINGCASE.案件编号=GDZBEVENT.工单编号
                              WHERE 工单编号 IS NOT NULL";
                }
                if(flowName.Equals("管道工程自建流程"))
                {
                    sql = @"SELECT 
                              GDZJEVENT.工单编号,GDZJEVENT.[事件编号],GDZJEVENT.[工程地址], GDZJEVENT.[工程名称],GDZJEVENT.[工程性质],GDZJEVENT.[上报人名称],GDZJEVENT.[立项日期]
                              FROM FLOWDOINGCASE
                              LEFT JOIN [管道自建立项事件] AS GDZJEVENT 
                              ON FLOWDOINGCASE.案件编号=GDZJEVENT.工单编号
                              WHERE 工单编号 IS NOT NULL";
                }
                if (string.IsNullOrWhiteSpace(sql))
                {
                    throw new Exception("流程名称错误");
                }

                // The keyword filter is applied only when the keyword is non-blank and the
                // configuration returns summary fields. Otherwise every row is returned.
                if (!string.IsNullOrWhiteSpace(keyWrod))
                {
                    string dis = @"select [摘要字段] from [工单事件配置表] T1 left join [工单事件流程配置表] T2 
                                    on T1.[业务类型]=T2.[业务类型] and T1.[事件名称]=T2.[事件名称]
                                    where T2.[流程名称]='{0}'";

                    // Doubling single quotes keeps the flow name inside its SQL literal.
                    dis = string.Format(dis, flowName.Replace("'", "''"));
                    string str = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(dis, ref strErr));
                    if (!string.IsNullOrWhiteSpace(strErr))
                    {
                        throw new Exception(strErr);
                    }

                    if (!string.IsNullOrWhiteSpace(str))
                    {
                        // Example: the config value "A,,B" with keyword x yields " and ( A like
                        // '%x%' or  B like '%x%')". Blank entries are skipped, and if every entry
                        // is blank no clause is added.
                        string[] fields = str.Split(',');
                        List<string> _strDis = new List<string>();
                        foreach (string s in fields)
                        {
                            if (string.IsNullOrWhiteSpace(s))
                            {
                                continue;
                            }

                            _strDis.Add(string.Format(" {0} like '%{1}%'", s,keyWrod.Replace("'", "''")));
                        }

                        if (_strDis.Count > 0)
                        {
                            // The base query already has a WHERE clause, so this is joined with
                            // AND. The parentheses keep the ORs from escaping it.
                            sql += string.Format(" and ({0})", string.Join(" or ", _strDis));
                        }
                    }
                }

                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out strErr);
                if (!string.IsNullOrWhiteSpace(strErr))
                {
                    throw new Exception(strErr);
                }

                DataTable dtReport = null;
                if (!string.IsNullOrWhiteSpace(fbTable))
                {
                    // Grouping gives at most one row per case number, which the lookup below
                    // relies on.
                    string sqlReport = "select [工单编号],count(*) as NUM " + " from " + QuoteTableName(fbTable) + " group by [工单编号]";
                    dtReport = DatabaseHelper.Instance.ExecuteDataTable(sqlReport);
                }

                List<GDConstructEvent> llst = new List<GDConstructEvent>();
                foreach(DataRow drow in dt.Rows)
                {
                    GDConstructEvent ge = new GDConstructEvent();
                    ge.caseno = DBTool.ToString(drow["工单编号"]);
                    ge.pojAdds = DBTool.ToString(drow["工程地址"]);
                    ge.pojName = DBTool.ToString(drow["工程名称"]);
                    ge.eventCode = DBTool.ToString(drow["事件编号"]);
                    ge.pojType = DBTool.ToString(drow["工程性质"]);
                    ge.reportMan = DBTool.ToString(drow["上报人名称"]);
                    ge.startTime = DBTool.ToString(drow["立项日期"]);
                    // The count stays 0 when no fbTable is given or the case has no rows in it.
                    ge.reportCount = 0;
                    if (dtReport != null)
                    {
                        // This is a DataTable.Select filter expression, with quotes doubled as in
                        // SQL. Only a single match is read, so a case missing from the grouped
                        // table keeps 0.
                        DataRow[] drows = dtReport.Select(string.Format("工单编号='{0}'", (ge.caseno ?? "").Replace("'", "''")));
                        if(drows != null && drows.Length==1)
                        {
                            ge.reportCount = DBTool.ToInt(drows[0]["NUM"]);
                        }
                    }

                    llst.Add(ge);
                }

                result.getMe = llst;
                result.say.statusCode = "0000";
                result.say.errMsg = "";
            }
            catch (Exception e)
            {
                // On this path getMe is never assigned here; only the status and message are set.
                result.say.errMsg = e.Message;
                result.say.statusCode = "0001";
                return result;
            }
            return result;
        }

        /// <summary>
        /// Splits the name on dots, trims each part, removes an existing bracket pair and turns
        /// "]]" back into "]", then re-brackets the part with "]" doubled. Example: "dbo.[a]]b]"
        /// becomes "[dbo].[a]]b]". Empty parts stay empty, so "x..y" becomes "[x]..[y]".
        /// </summary>
        private static string QuoteTableName(string name)
        {
            string[] parts = name.Split('.');
            for (int i = 0; i < parts.Length; i++)
            {
                string p = parts[i].Trim();
                if (p.Length == 0)
                {
                    parts[i] = p;
                    continue;
                }
                if (p.Length >= 2 && p.StartsWith("[") && p.EndsWith("]"))
                {
                    p = p.Substring(1, p.Length - 2).Replace("]]", "]");
                }
                parts[i] = "[" + p.Replace("]", "]]") + "]";
            }
            return string.Join(".", parts);
        }
    }
}
