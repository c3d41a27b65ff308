/*
 * Returns patrol events filtered by event source, a report-time range and, optionally, a set of
 * reporters. The result holds a header list, a width list and rows of string values. GetEventList
 * first looks up the event source in an XML config. If it finds a matching entry, it builds a
 * SELECT whose columns, aliases, extra tables and join conditions come from parallel
 * comma-separated lists in that entry. If the config file is missing, has no entry for the source,
 * or any step throws, it falls through to a fixed default query. Both paths put EVENT_ID and
 * PATROLPOSITION first and, via IsSameExceptFirstField, drop rows that match an already kept row
 * in every column except EVENT_ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Peldavia.MapGISCitySvr.NewPatrol;
using System.IO;
using DatabaseDAL;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 新巡更
    /// </summary>
    public partial class NewPatrol : INewPatrolFactory
    {
        #region INewPatrolFactory 成员

        /// <summary>
        /// 获取事件列表（巡检）
        /// </summary>
        /// <param name="DBType">数据库类型：SQLSERVER或者ORACLE</param>
        /// <param name="EventSource">事件来源（巡检）</param>
        /// <param name="STime">开始时间，格式：2016-06-26 11:25:54</param>
        /// <param name="ETime">结束时间，格式：2016-06-26 11:25:54</param>
        /// <param name="ReporterID">人员ID集合（需要自行组装,示例：'U2026074301001','U2026074301002','U2026074301003'），为空则忽略条件</param>
        /// <returns>事件列表（巡检）</returns>
        public GetEventListResult GetEventList(string DBType, string EventSource, string STime, string ETime, string ReporterID)
        {
            // oRes collects headers, widths and rows; the catch block empties these lists so that
            // the default query below starts from empty ones.
            GetEventListResult oRes = new GetEventListResult();
            string sSQL = "";
            //转义单引号，防止拼接语句被注入
            EventSource = EventSource == null ? null : EventSource.Replace("'", "''");
            STime = STime == null ? null : STime.Replace("'", "''");
            ETime = ETime == null ? null : ETime.Replace("'", "''");
            //1 读取配置文件
            try
            {
                // The path is relative to the application base directory; if the file is absent,
                // control leaves the try block and goes straight to the default query.
                string sPath = AppDomain.CurrentDomain.BaseDirectory + @"Services\Peldavia_MapGISCitySvr_NewPatrol\Conf\EventConfig.xml";
                if (File.Exists(sPath))
                {
                    StreamReader fs = new StreamReader(sPath, System.Text.Encoding.Default);
                    DataSet ds = new DataSet();
                    // ReadXml infers tables from the XML; the first inferred table is expected to
                    // hold one row per event source, with the columns read below.
                    ds.ReadXml(fs);
                    fs.Close();
                    fs.Dispose();
                    DataRow[] rows = null;
                    // The quote doubling done above also suits the DataTable.Select expression,
                    // where '' inside a quoted literal stands for one quote. Only the first
                    // matching row is used; no match leaves the try block and runs the default
                    // query.
                    rows = ds.Tables[0].Select("SourceName='" + EventSource + "'");
                    if (rows != null && rows.Length > 0)
                    {
                        //同时配置了节点，则采集上报不同节点时，需要配置文件在对应的节点存在（在标签后添加文件名称）
                        string sExTableName = rows[0]["ExTableName"].ToString();//其他表名
                        string sForeignKey = rows[0]["ForeignKey"].ToString();//其他表关键字
                        string sExPicField = rows[0]["ExPicField"].ToString();//巡更图片在其他表存储的字段名
                        string sExPicStoreType = rows[0]["ExPicStoreType"].ToString();//图片存储方式（主要说明是直接存储为成图片二进制流，还是存储的路径）Store/Path
                        string sFieldName = rows[0]["FieldName"].ToString();//需要动态获取的字段
                        string sFieldAlias = rows[0]["FieldAlias"].ToString();//需要动态获取的字段别名
                        string sFieldSource = rows[0]["FieldSource"].ToString();//需要动态获取的字段来源
                        string sFieldShow = rows[0]["FieldShow"].ToString();//需要动态获取的字段是否显示
                        string sFieldWidth = rows[0]["FieldWidth"].ToString();//需要动态获取的字段的宽度
                        string sFieldExInfo = rows[0]["FieldExInfo"].ToString();//需要动态获取的字段的额外配置信息（如果此字段值来自其他表，验证一下这个字段是什么，其他表A内部的关系字段是什么，显示内容对应的字段名是什么）

                        // ExTableName, ForeignKey and FieldExInfo may be blank, but the five
                        // per-field lists are required; a blank one returns 3003 at once, without
                        // trying the default query.
                        if (string.IsNullOrWhiteSpace(sFieldName) || string.IsNullOrWhiteSpace(sFieldAlias) || string.IsNullOrWhiteSpace(sFieldSource) ||
                            string.IsNullOrWhiteSpace(sFieldShow) || string.IsNullOrWhiteSpace(sFieldWidth))
                        {
                            oRes.Say.StatusCode = "3003";
                            oRes.Say.Message = "配置文件有误，因此无法获取数据";
                            return oRes;
                        }
                        // The lists are parallel: entry i of each describes field i of FieldName,
                        // so the others need at least as many entries, or the indexing below
                        // throws and the catch falls back to the default query. Example: FieldName
                        // "EVENTDESC,EVENTADDR" with FieldShow "1,2" selects only EVENTDESC.
                        string[] sArrayFieldName = sFieldName.Split(',');
                        string[] sArrayFieldAlias = sFieldAlias.Split(',');
                        string[] sArrayFieldSource = sFieldSource.Split(',');
                        string[] sArrayFieldShow = sFieldShow.Split(',');
                        string[] sArrayFieldWidth = sFieldWidth.Split(',');
                        string[] sArrayFieldExInfo = null;
                        if (!string.IsNullOrWhiteSpace(sFieldExInfo))
                        {
                            // Entries are separated by '|' and each is a comma list: [0] the field
                            // name as in FieldName, [1] the lookup table, [2] that table's join
                            // column, [3] the column to display.
                            sArrayFieldExInfo = sFieldExInfo.Split('|');
                        }

                        //1.1 拼装SQL
                        sSQL = "select ";
                        // These two columns lead every row, matching the EVENT_ID and
                        // PATROLPOSITION headers added with width 0 further down.
                        string sSQLSelect = " EVENTINFO.EVENT_ID,EVENTINFO.PATROLPOSITION,";//默认查出ID和上报位置，地图定位需要
                        string sSQLFrom = " from ";
                        string sSQLWhere = " where ";
                        // The base joins end with a comma so that the extra table and any lookup
                        // tables can be appended as comma joins; their conditions go into
                        // sSQLWhere, and the last trailing comma is trimmed after the loop.
                        sSQLFrom = " from EVENTINFO left join PATROL_EVENTINFO on EVENTINFO.EVENT_SID = PATROL_EVENTINFO.ID left join PATROLMAN on EVENTINFO.REPORTERID = PATROLMAN.USERID left join PATROL_PHONE on PATROLMAN.PHONE_ID = PATROL_PHONE.PHONE_ID,";
                        if (!string.IsNullOrWhiteSpace(sExTableName))
                        {
                            sSQLFrom = sSQLFrom + sExTableName + ",";
                        }
                        if (sArrayFieldName.Length == 0)
                        {
                            sSQLSelect = " * ";
                        }
                        else
                        {
                            for (int i = 0; i < sArrayFieldName.Length; i++)
                            {
                                //如果不显示，则不需要查询出来
                                if (sArrayFieldShow[i] == "2")//不显示
                                { 
                                    continue; 
                                }
                                bool bFoundExInfo = false;//是否在额外配置信息中找到此字段
                                if (sArrayFieldExInfo != null && sArrayFieldExInfo.Length > 0)
                                {
                                    for (int j = 0; j < sArrayFieldExInfo.Length; j++)
                                    {
                                        string[] sBufferArrayFieldExInfo = sArrayFieldExInfo[j].Split(',');
                                        // Example: the entry
                                        // "EVENT_TYPEID,EVENTTYPE,EVENT_TYPEID,EVENT_TYPE", for a
                                        // field with source 0 and alias 类型, adds
                                        // "EVENTTYPE.EVENT_TYPE 类型," to the select list,
                                        // "EVENTTYPE," to the from list and
                                        // "EVENTINFO.EVENT_TYPEID = EVENTTYPE.EVENT_TYPEID and "
                                        // to the where clause.
                                        if (sBufferArrayFieldExInfo[0] == sArrayFieldName[i])
                                        {
                                            sSQLSelect = sSQLSelect + " " + sBufferArrayFieldExInfo[1] + "." + sBufferArrayFieldExInfo[3];//取其他表中在EventConfig.xml中设置的字段
                                            // Oracle aliases are double-quoted so the alias text
                                            // is kept exactly, including case and non-ASCII
                                            // characters; SQL Server takes the bare alias.
                                            if (DBType == "SQLSERVER")
                                            {
                                                sSQLSelect = sSQLSelect + " " + sArrayFieldAlias[i] + ",";
                                            }
                                            else if (DBType == "ORACLE")
                                            {
                                                sSQLSelect = sSQLSelect + " \"" + sArrayFieldAlias[i] + "\",";
                                            }
                                            else
                                            {
                                                oRes.Say.StatusCode = "1005";
                                                oRes.Say.Message = "仅支持SQLSERVER和ORACLE数据库";
                                                return oRes;
                                            }

                                            sSQLFrom = sSQLFrom + sBufferArrayFieldExInfo[1] + ",";
                                            // Only sources 0 and 1 add a join condition here; any
                                            // other source leaves the lookup table in the from
                                            // list without one.
                                            if (sArrayFieldSource[i] == "0")//0是事件表
                                            {
                                                sSQLWhere = sSQLWhere + "EVENTINFO." + sBufferArrayFieldExInfo[0] + " = " + sBufferArrayFieldExInfo[1] + "." + sBufferArrayFieldExInfo[2] + " and ";//关联条件
                                            }
                                            else if (sArrayFieldSource[i] == "1")//1是巡更表
                                            {
                                                sSQLWhere = sSQLWhere + "PATROL_EVENTINFO." + sBufferArrayFieldExInfo[0] + " = " + sBufferArrayFieldExInfo[1] + "." + sBufferArrayFieldExInfo[2] + " and ";//关联条件
                                            }
                                            bFoundExInfo = true;
                                            break;
                                        }
                                    }
                                }
                                // A field handled through FieldExInfo is not also added from its
                                // plain source below.
                                if (bFoundExInfo)
                                {
                                    continue;
                                }
                                //未在额外配置信息中找到，则按字段来源自动拼装
                                if (sArrayFieldSource[i] == "0")//0是事件表
                                {
                                    sSQLSelect = sSQLSelect + "EVENTINFO." + sArrayFieldName[i];
                                    if (DBType == "SQLSERVER")
                                    {
                                        sSQLSelect = sSQLSelect + " " + sArrayFieldAlias[i] + ",";
                                    }
                                    else if (DBType == "ORACLE")
                                    {
                                        sSQLSelect = sSQLSelect + " \"" + sArrayFieldAlias[i] + "\",";
                                    }
                                    else
                                    {
                                        oRes.Say.StatusCode = "1005";
                                        oRes.Say.Message = "仅支持SQLSERVER和ORACLE数据库";
                                        return oRes;
                                    }
                                }
                                else if (sArrayFieldSource[i] == "1")//1是巡更表
                                {
                                    if (sArrayFieldName[i] == "PATROL_PHONE")//巡更表中的联系电话，即联系方式
                                    {
                                        // The pseudo field name PATROL_PHONE is read as
                                        // PHONE_NUMBER from the PATROL_PHONE join, not as a
                                        // PATROL_EVENTINFO column.
                                        sSQLSelect = sSQLSelect + "PATROL_PHONE.PHONE_NUMBER";
                                        if (DBType == "SQLSERVER")
                                        {
                                            sSQLSelect = sSQLSelect + " " + sArrayFieldAlias[i] + ",";
                                        }
                                        else if (DBType == "ORACLE")
                                        {
                                            sSQLSelect = sSQLSelect + " \"" + sArrayFieldAlias[i] + "\",";
                                        }
                                        else
                                        {
                                            oRes.Say.StatusCode = "1005";
                                            oRes.Say.Message = "仅支持SQLSERVER和ORACLE数据库";
                                            return oRes;
                                        }
                                    }
                                    else
                                    {
                                        sSQLSelect = sSQLSelect + "PATROL_EVENTINFO." + sArrayFieldName[i];
                                        if (DBType == "SQLSERVER")
                                        {
                                            sSQLSelect = sSQLSelect + " " + sArrayFieldAlias[i] + ",";
                                        }
                                        else if (DBType == "ORACLE")
                                        {
                                            sSQLSelect = sSQLSelect + " \"" + sArrayFieldAlias[i] + "\",";
                                        }
                                        else
                                        {
                                            oRes.Say.StatusCode = "1005";
                                            oRes.Say.Message = "仅支持SQLSERVER和ORACLE数据库";
                                            return oRes;
                                        }
                                    }
                                }
                                else if (sArrayFieldSource[i] == "2")//来自其他表
                                {
                                    // Source 2 prefixes the field with ExTableName, which is
                                    // joined to EVENTINFO by the ForeignKey condition added after
                                    // the loop.
                                    sSQLSelect = sSQLSelect + sExTableName + "." + sArrayFieldName[i];
                                    if (DBType == "SQLSERVER")
                                    {
                                        sSQLSelect = sSQLSelect + " " + sArrayFieldAlias[i] + ",";
                                    }
                                    else if (DBType == "ORACLE")
                                    {
                                        sSQLSelect = sSQLSelect + " \"" + sArrayFieldAlias[i] + "\",";
                                    }
                                    else
                                    {
                                        oRes.Say.StatusCode = "1005";
                                        oRes.Say.Message = "仅支持SQLSERVER和ORACLE数据库";
                                        return oRes;
                                    }
                                }
                            }
                        }
                        // Every select item and appended table ends in a comma; removing the last
                        // one leaves well-formed lists.
                        sSQLSelect = sSQLSelect.TrimEnd(',');
                        sSQLFrom = sSQLFrom.TrimEnd(',');
                        if (!string.IsNullOrWhiteSpace(sExTableName))
                        {
                            // Example: ExTableName T with ForeignKey EID adds "EVENTINFO.EVENT_ID
                            // = T.EID and ".
                            sSQLWhere = sSQLWhere + " EVENTINFO.EVENT_ID = " + sExTableName + "." + sForeignKey + " and ";//关联条件
                        }
                        if (!string.IsNullOrWhiteSpace(ReporterID))
                        {
                            // The reporter filter is added only when ReporterID is not blank, and
                            // the IDs are rewritten by QuoteIdList before they go into the IN
                            // list.
                            sSQLWhere = sSQLWhere + " EVENTINFO.REPORTERID in (" + QuoteIdList(ReporterID) + ") and ";//过滤条件
                        }

                        // Every earlier condition ends in " and ", and these three conditions are
                        // always appended last, so the where clause never ends with a dangling
                        // and. SQL Server compares REPORT_TIME with the string literals directly;
                        // Oracle converts them with to_date in yyyy-mm-dd hh24:mi:ss, so STime and
                        // ETime must be in that form.
                        if (DBType == "SQLSERVER")
                        {
                            sSQLWhere = sSQLWhere + "EVENTINFO.EVENT_SOURCE = '" + EventSource + "' and EVENTINFO.REPORT_TIME >= '" + STime + "' and EVENTINFO.REPORT_TIME <= '" + ETime + "'";
                        }
                        else if (DBType == "ORACLE")
                        {
                            sSQLWhere = sSQLWhere + "EVENTINFO.EVENT_SOURCE = '" + EventSource + "' and EVENTINFO.REPORT_TIME >= to_date('" + STime + "','yyyy-mm-dd hh24:mi:ss') and EVENTINFO.REPORT_TIME <= to_date('" + ETime + "','yyyy-mm-dd hh24:mi:ss')";
                        }
                        else
                        {
                            oRes.Say.StatusCode = "1005";
                            oRes.Say.Message = "仅支持SQLSERVER和ORACLE数据库";
                            return oRes;
                        }

                        // Rows come back newest report first.
                        sSQL = sSQL + sSQLSelect + " " + sSQLFrom + " " + sSQLWhere + " order by EVENTINFO.REPORT_TIME desc";
                        //EVENT_ID和PATROLPOSITION默认添加
                        oRes.GetMe.EventField.Add("EVENT_ID");
                        oRes.GetMe.EventField.Add("PATROLPOSITION");
                        oRes.GetMe.FieldWidth.Add(0);//默认ID隐藏
                        oRes.GetMe.FieldWidth.Add(0);
                        // Headers use the same FieldShow skip as the select loop, so after the two
                        // leading columns, header i lines up with result column i.
                        for (int i = 0; i < sArrayFieldAlias.Length; i++)
                        {
                            if (sArrayFieldShow[i] == "2")//不显示
                            {
                                continue;
                            }
                            oRes.GetMe.EventField.Add(sArrayFieldAlias[i]);
                            // A blank entry, such as the middle one in "100,,80", gets width 120;
                            // a non-numeric entry throws in Convert.ToInt32, which sends control
                            // to the catch and the default query.
                            if (string.IsNullOrWhiteSpace(sArrayFieldWidth[i])) sArrayFieldWidth[i] = "120";
                            oRes.GetMe.FieldWidth.Add(Convert.ToInt32(sArrayFieldWidth[i]));
                        }

                        DataTable dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sSQL);
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                List<string> oneEvent = new List<string>();
                                for (int j = 0; j < dt.Columns.Count; j++)
                                {
                                    // Each cell is stored as its string form, so DBNull becomes an
                                    // empty string.
                                    oneEvent.Add(dt.Rows[i][j].ToString());
                                }
                                // Each new row is compared with every kept row, ignoring column 0;
                                // of rows that differ only in EVENT_ID, only the first in query
                                // order is kept.
                                var hasItem = oRes.GetMe.EventValue.FirstOrDefault(k => IsSameExceptFirstField(k, oneEvent));
                                if (hasItem == null)  //去除除EVENT_ID外的重复项
                                    oRes.GetMe.EventValue.Add(oneEvent);
                            }
                        }
                        // Status 0000 is set even when the query returned no rows.
                        oRes.Say.StatusCode = "0000";
                        return oRes;
                    }
                }
            }
            catch (Exception er)
            {
                // The exception is not rethrown. Its message stays in Say.Message, the partly
                // filled lists are emptied and the default query below runs; if that succeeds,
                // StatusCode becomes 0000 while this message remains.
                oRes.Say.Message = er.Message;
                oRes.GetMe.EventField.Clear();
                oRes.GetMe.FieldWidth.Clear();
                oRes.GetMe.EventValue.Clear();
            }
            //2 默认查询
            string sReporterFilter = string.IsNullOrWhiteSpace(ReporterID) ? "" : " and EVENTINFO.REPORTERID in (" + QuoteIdList(ReporterID) + ")";
            // EVENTTYPE is joined through the where clause, so events whose EVENT_TYPEID has no
            // EVENTTYPE row are left out. The eight selected columns match the eight headers added
            // below.
            sSQL = "select EVENTINFO.EVENT_ID,EVENTINFO.PATROLPOSITION,EVENTINFO.REPORTER 上报人,EVENTINFO.REPORT_TIME 上报时间,PATROL_PHONE.PHONE_NUMBER 联系电话\r\n                , EVENTTYPE.EVENT_TYPE 事件类型,EVENTINFO.EVENTDESC 事件内容,EVENTINFO.EVENTADDR 地址  \r\n                from EVENTINFO left join PATROL_EVENTINFO on EVENTINFO.EVENT_SID = PATROL_EVENTINFO.ID \r\n                left join PATROLMAN on EVENTINFO.REPORTERID = PATROLMAN.USERID \r\n                left join PATROL_PHONE on PATROLMAN.PHONE_ID = PATROL_PHONE.PHONE_ID,EVENTTYPE  \r\n                where EVENTINFO.EVENT_TYPEID = EVENTTYPE.EVENT_TYPEID and EVENTINFO.EVENT_SOURCE = '" + EventSource + "' \r\n                and EVENTINFO.REPORT_TIME >= '" + STime + "' and EVENTINFO.REPORT_TIME <= '" + ETime + "'" + sReporterFilter + " \r\n                order by EVENTINFO.REPORT_TIME desc";
            if (DBType == "SQLSERVER")
            {
                //此处默认查询语句为SQLSERVER语法，无需修改

            }
            else if (DBType == "ORACLE")
            {
                // This is the same query, with to_date conversions on the two time bounds.
                sSQL = "select EVENTINFO.EVENT_ID,EVENTINFO.PATROLPOSITION,EVENTINFO.REPORTER 上报人,EVENTINFO.REPORT_TIME 上报时间,PATROL_PHONE.PHONE_NUMBER 联系电话\r\n                    , EVENTTYPE.EVENT_TYPE 事件类型,EVENTINFO.EVENTDESC 事件内容,EVENTINFO.EVENTADDR 地址  \r\n                    from EVENTINFO left join PATROL_EVENTINFO on EVENTINFO.EVENT_SID = PATROL_EVENTINFO.ID \r\n                    left join PATROLMAN on EVENTINFO.REPORTERID = PATROLMAN.USERID \r\n                    left join PATROL_PHONE on PATROLMAN.PHONE_ID = PATROL_PHONE.PHONE_ID,EVENTTYPE  \r\n                    where EVENTINFO.EVENT_TYPEID = EVENTTYPE.EVENT_TYPEID and EVENTINFO.EVENT_SOURCE = '" + EventSource + "' \r\n                    and EVENTINFO.REPORT_TIME >= to_date('" + STime + "','yyyy-mm-dd hh24:mi:ss') and EVENTINFO.REPORT_TIME <= to_date('" + ETime + "','yyyy-mm-dd hh24:mi:ss')" + sReporterFilter + " \r\n                    order by EVENTINFO.REPORT_TIME desc";
            }
            else
            {
                oRes.Say.StatusCode = "1005";
                oRes.Say.Message = "仅支持SQLSERVER和ORACLE数据库";
                return oRes;
            }
            // No FieldWidth entries are added on this path, so FieldWidth stays empty for the
            // default query.
            oRes.GetMe.EventField.Add("EVENT_ID");
            oRes.GetMe.EventField.Add("PATROLPOSITION");
            oRes.GetMe.EventField.Add("上报人");
            oRes.GetMe.EventField.Add("上报时间");
            oRes.GetMe.EventField.Add("联系电话");
            oRes.GetMe.EventField.Add("事件类型");
            oRes.GetMe.EventField.Add("事件内容");
            oRes.GetMe.EventField.Add("地址");

            // Rows are converted and deduplicated the same way as on the configured path.
            DataTable dt1 = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sSQL);
            if (dt1 != null && dt1.Rows.Count > 0)
            {
                for (int i = 0; i < dt1.Rows.Count; i++)
                {
                    List<string> oneEvent = new List<string>();
                    for (int j = 0; j < dt1.Columns.Count; j++)
                    {
                        oneEvent.Add(dt1.Rows[i][j].ToString());
                    }
                    var hasItem = oRes.GetMe.EventValue.FirstOrDefault(k => IsSameExceptFirstField(k, oneEvent));
                    if (hasItem == null)  //去除除EVENT_ID外的重复项
                        oRes.GetMe.EventValue.Add(oneEvent);
                }
            }
            oRes.Say.StatusCode = "0000";
            return oRes;

        }

        //将逗号分隔的人员ID集合重新组装为带单引号的字面量列表
        private static string QuoteIdList(string sList)
        {
            // Example: "'U1', U2,,'O''B'" becomes "'U1','U2','O''B'"; the empty item between the
            // commas is skipped.
            List<string> items = new List<string>();
            foreach (string sPart in sList.Split(','))
            {
                string sItem = sPart.Trim();
                if (sItem.Length == 0) continue;
                if (sItem.Length >= 2 && sItem.StartsWith("'") && sItem.EndsWith("'"))
                    sItem = sItem.Substring(1, sItem.Length - 2).Replace("''", "'");
                items.Add("'" + sItem.Replace("'", "''") + "'");
            }
            // Input with only commas and spaces yields an empty string.
            return string.Join(",", items);
        }

        //除第一个字段相同以外，其它字段是否相同
        private bool IsSameExceptFirstField(List<string> srcItem, List<string> destItem)
        {
            // The loop starts at index 1 to skip EVENT_ID. destItem needs at least srcItem.Count
            // entries, which holds for rows taken from one query result.
            for (int i = 1; i < srcItem.Count; i++)
            {
                if (srcItem[i] != destItem[i])
                {
                    return false;
                }
            }
            return true;
        }

        #endregion
    }
}
