/*
 * Builds the department and member lists and the event report data behind the statistics pages.
 * GetDepartment loads every active user with their group code in one query, then filters that
 * table in memory for each fixed department and its sub-groups. The event methods share
 * EventDataTotalDt, which builds one SELECT per requested event table from eventFieldDic and adds
 * the date, department and reporter filters. EventDataTotal returns the rows as JSON, and
 * ExportEventDataTotal passes the same rows to the Excel export.
 */
using CityServer.Lawer;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CityServer.TZ
{
    public class EventStatisticsOper
    {
        /// <summary>
        /// Only these group names are reported, and their order here is the order of the returned
        /// list.
        /// </summary>
        static string[] deps = new string[] { "供水部", "管网工程部", "技术发展部", "客户服务部" };

        /// <summary>
        /// Doubles single quotes so a value can sit inside a SQL string literal, e.g. a'b becomes
        /// a''b; null is returned unchanged.
        /// </summary>
        static string Quote(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        internal static List<EventDep> GetDepartment(out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            List<EventDep> ed = new List<EventDep>();
            // All users are read once up front so each department below needs only an in-memory
            // Select, not another user query.
            DataTable dt = DataBaseHelper.ExecuteDataTable(@" select D.编码, U.用户ID id,U.名称 name   from [FLOW_USERS] U 
                            join dbo.FLOW_USER_ROLE R on U.用户ID = R.用户ID
                            join dbo.FLOW_GROUPS D on R.机构ID = D.机构ID
                            where U.状态 = '正常' ");//部门处室名称及下属用户
            foreach (string d in deps)
            {
                string depCode = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 编码 from FLOW_GROUPS where [名称]='" + Quote(d) + "'"));
                // A name with no matching FLOW_GROUPS row is skipped, so it is left out of the
                // result.
                if (string.IsNullOrWhiteSpace(depCode)) continue;
                EventDep ddd = new EventDep();
                ddd.department = d;
                // Matches the group itself and every code under it: for code 01, both 01 and 01-03
                // match, but 010 does not.
                DataRow[] rows = dt.Select("(编码 like '" + Quote(depCode) + "-%' or 编码 ='" + Quote(depCode) + "')");
                // Departments without any active users are omitted rather than returned empty.
                if (rows == null || rows.Length == 0) continue;
                foreach (var r in rows)
                {
                    DepartmentMember dm = new DepartmentMember();
                    dm.id = DBTool.ToInt(r["id"]);
                    dm.name = DBTool.ToString(r["name"]);
                    ddd.person.Add(dm);
                }
                ed.Add(ddd);
            }
            return ed;
        }

        /// <summary>
        /// Keys are used directly as table names in FROM, and values as the select list. The
        /// hotline entry aliases its columns, with '' standing in for GIS图层, so they carry the same
        /// names as the burst-repair fields.
        /// </summary>
        static Dictionary<string, string> eventFieldDic = new Dictionary<string, string>
        {
            { "爆漏维修事件", "上报人名称,上报人部门,上报时间,地址,反映问题大类,反映问题小类,GIS图层,现场图片,备注"},
            { "热线事件表", "上报人名称,上报人部门,上报时间,发生地址 地址,反映来源 反映问题大类,反映内容 反映问题小类,'' GIS图层,现场图片, 受理内容 备注"},
            { "阀门启闭事件", "上报人名称,上报人部门,上报时间,发生地址,阀门口径,阀门类型,阀门井情况,操作人员,操作时间,操作完成启闭状态,操作原因,目前状态,现场图片,备注"},
            { "测漏事件表", "上报人名称,上报人部门,上报时间,发生地址,工作内容,工作人员,覆盖管网长度,完成情况,现场图片,描述,备注"},
            { "疑漏点事件表", "上报人名称,上报人部门,上报时间,工单编号,业务类型,发生地址,GIS图层,受理内容,现场图片"},
            { "稽查事件表", "上报人名称,上报人部门,上报时间,GIS图层,类别,工作内容,工作人员,覆盖管网长度,稽查情况,现场图片,描述"},
            { "阀门管理事件表", "上报人名称,上报人部门,上报时间,工作人员,发生地址,GIS图层,类别,启闭阀门数量,维护阀门井数量,维护消防栓数量,完成情况,工作单号,现场图片,描述"},
            {  "巡检事件表", "上报人名称,上报人部门,上报时间,业务类型,工单编号,发生地址,GIS图层,受理内容,现场图片"},
            {  "二次供水巡检上报事件表", "上报人名称,上报人部门,上报时间,发生地址,GIS图层,处理措施,巡检内容,巡检时间,项目名称,发现问题,处理结果,现场图片,水质仪表显示值,显示值拍照,PH值,余氯,浊度"},
        };

        

        static DataTable EventDataTotalDt(string dateFrom, string dateTo, string eventType, string department, string reportPerson)
        {
            // Items are not trimmed, so a name with a space beside the comma will not match a key
            // and is ignored.
            string[] eventTypes = eventType.Split(',');
            List<string> sql = new List<string>();
            foreach (var et in eventTypes)
            {
                if (string.IsNullOrWhiteSpace(et) || !eventFieldDic.ContainsKey(et)) continue;
                string s1 = @"select " + eventFieldDic[et] + " from " + et + " where 1=1 ";//拼成数据表
                if (!string.IsNullOrWhiteSpace(dateFrom))
                {
                    s1 += " and 上报时间>='" + Quote(dateFrom) + "'";
                }
                if (!string.IsNullOrWhiteSpace(dateTo))
                {
                    s1 += " and 上报时间<='" + Quote(dateTo) + "'";
                }
                if (!string.IsNullOrWhiteSpace(department))
                {
                    string depCode = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 编码 from FLOW_GROUPS where [名称]='" + Quote(department) + "'"));
                    // If the department name has no code, this table is dropped entirely, so an
                    // unknown department gives no rows for any type.
                    if(string.IsNullOrWhiteSpace(depCode)) continue;
                    // Filters reporters to the named department or any sub-group, using the same
                    // code-prefix rule as GetDepartment.
                    string subDep = "select 名称 from [FLOW_GROUPS] where  编码 like '" + Quote(depCode) + "-%' or 编码 = '" + Quote(depCode) + "'";
                    s1 += " and 上报人部门 in (" + subDep + ")";
                }  //部门处室
                if (!string.IsNullOrWhiteSpace(reportPerson))
                {
                    s1 += " and 上报人名称='" + Quote(reportPerson) + "'";
                } //部门处室人员
                sql.Add(s1);
            }
           
            // Results of all selected tables are merged by column name and duplicate rows removed,
            // so identical reports appear once and field lists may differ between types.
            if (sql.Count < 2) return DataBaseHelper.ExecuteDataTable(string.Join(" union ", sql));
            DataTable merged = new DataTable();
            foreach (var q in sql)
            {
                // MissingSchemaAction.Add adds columns that only some tables have; rows from
                // tables without such a column get DBNull there.
                merged.Merge(DataBaseHelper.ExecuteDataTable(q), false, MissingSchemaAction.Add);
            }
            return merged.DefaultView.ToTable(true, merged.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray());
        }

        internal static List<string> EventDataTotal(string dateFrom, string dateTo, string eventType, string department, string reportPerson, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            
            List<string> result = new List<string>();
            // An empty type list returns an empty list without touching the database.
            if (string.IsNullOrWhiteSpace(eventType)) return result;
            DataTable dt = EventDataTotalDt(dateFrom, dateTo, eventType, department, reportPerson);
            result.Add(JsonConvert.SerializeObject(dt));//单个事件统计表 "热线事件表"
            return result;
        }

        internal static List<string> ExportEventDataTotal(string dateFrom, string dateTo, string eventType, string department, string reportPerson, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";

            List<string> result = new List<string>();
            if (string.IsNullOrWhiteSpace(eventType)) return result;
            DataTable dt = EventDataTotalDt(dateFrom, dateTo, eventType, department, reportPerson);
            // Several types share one fixed file prefix: "热线事件表" exports under its own name, while
            // "热线事件表,测漏事件表" uses "热线上报".
            string filePrefix = eventType.Contains(',') ? "热线上报" : eventType;
            // The export call overwrites statusCode and errMsg, so its result is what the caller
            // sees.
            string filePath = CitySupport.ExportOper.Export2Excel(dt, filePrefix, out statusCode, out errMsg);
            result.Add(filePath);//单个事件统计表 "热线事件表"
            return result;
        }
    }
}
