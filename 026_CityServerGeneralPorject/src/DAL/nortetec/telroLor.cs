/*
 * Serves report and configuration queries for construction-site, pipe-burst and valve open/close
 * events, and builds an Excel export with embedded photos. The three paged box queries share one
 * pattern: build the overview SQL through EventMethod, run a count query and a data query on two
 * threads over one shared CaseThreadMethod, join both threads, then enrich each row with detail
 * lists from per-table helper queries. The burst-display methods maintain BURST_SHOW_SETTING,
 * where the (burstmax, burstmin) pair acts as the key. StatisticsSquibData groups burst events per
 * GIS number and attaches geometry fetched from a GIS map service. All SQL is built as text, and
 * values pass through SqlText or SqlNumber first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Text;
using System.Data;
using CityServer.Lawer;
using DbPara = CityServer.Lawer.DbPara;
using Robot;
using CityServer.GeneralPorject.Model;
using System.Threading;
using TelnoDex;
using CityServer.GeneralPorject.Service;
using CityServer.DataTypes;
using CityServer.Lawer.GISServerK9;
using CityServer.LogManager;
using Newtonsoft.Json;
using CityServer.Lawer.GISServerK9.supportClasses;
using Peldavia_MapGISCitySvr_Map;
using CityServer.Lawer.GISServerK9.CADOper;
using CityServer.GeneralPorject.DAL.PublisherInterface;
using CityServer.GeneralPorject.DAL;
using NPOI;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using System.IO;
using System.Globalization;
using NPOI.XSSF.UserModel;
using DBTool = CityServer.Lawer.DBTool;

namespace CityServer.GeneralPorject.DAL.nortetec
{
    /// <summary>
    /// Holds no fields, so every method is independent. The only state shared between threads lives
    /// in the per-call CaseThreadMethod instance.
    /// </summary>
    class telroLor
    {
        /// <summary>
        /// 在建工地事件查询
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sysType"></param>
        /// <param name="eventType"></param>
        /// <param name="businessType"></param>
        /// <param name="operType"></param>
        /// <param name="station"></param>
        /// <param name="eventState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="flowName"></param>
        /// <param name="flowNodeName"></param>
        /// <param name="caseState"></param>
        /// <param name="userId"></param>
        /// <param name="reporDateFrom"></param>
        /// <param name="reporDateTo"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<CaseItemGD> GetGDexportBox(int pageSize, int pageIndex, string sortFields, string direction, string sysType, string eventType,
                                         string businessType, string operType, string station, string eventState, string eventInfo,
                                         string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userId,
                                         string reporDateFrom, string reporDateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            // Defaults describe success and are overwritten only on the failure path below.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            List<CaseItemGD> results = new List<CaseItemGD>();

            // The filter SQL is shared with the BG and FM queries. Only the wrapping and the
            // enrichment differ between them.
            string sql = EventMethod.GetCaseOverviewBoxSqlV2(sysType, eventType,
                                                             businessType, operType, station, eventState, eventInfo,
                                                             dateFrom, dateTo, flowName, flowNodeName, caseState, userId,
                                                             reporDateFrom, reporDateTo);
            CaseThreadMethod threadMethod = new CaseThreadMethod();
            // The count query gets the SQL before paging is applied, so totalNum counts every
            // matching row, not just one page.
            threadMethod.sqlCount = sql;

            // Paging applies only when size, index and a sort field are all given. Otherwise the
            // full result set is loaded.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Example: pageSize 20 and pageIndex 3 give startNum 41 and endNum 61, the bounds
                // handed to GetPagedQuerySql2.
                int startNum = pageSize * (pageIndex - 1) + 1;
                int endNum = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startNum, endNum, direction == "desc");
            }
            threadMethod.sqlDt = sql;
            // Count and page are fetched concurrently on two threads that write into the same
            // CaseThreadMethod instance. Both Joins must finish before count or dt is read.
            System.Threading.Thread threadCount = new Thread(new ParameterizedThreadStart(threadMethod.GetRecordCount));
            threadCount.Start(threadMethod);
            Thread threadDataTable = new Thread(new ParameterizedThreadStart(threadMethod.GetDataTable));
            threadDataTable.Start(threadMethod);
            threadCount.Join();
            threadDataTable.Join();

            // Read only after both Joins, so the values written by the worker threads are
            // complete.
            totalNum = threadMethod.count;
            DataTable dt = threadMethod.dt;
            if (dt == null || (errMsg != ""))
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }

            // The event codes on this page drive a single IN query for the second-level list
            // instead of one query per row.
            List<string> caseLists = dt.AsEnumerable().Select(c => c.Field<string>("事件编号")).ToList();
            // 查询二级列表
            List<CaseInfoGD> caseInfoList = this.CaseInfoQuery(caseLists);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                CaseItemGD item = new CaseItemGD();
                item.caseNo = DBTool.ToString(dr["工单编号"]);
                item.eventCode = DBTool.ToString(dr["事件编号"]);
                // Filters the preloaded list in memory. An event code with no detail row yields an
                // empty caselist, not null.
                item.caselist = caseInfoList.Where(d => d.eventCode == item.eventCode).ToList();
                // Two extra scalar queries run for every row, one for the review opinion and one
                // for the patrol count, so cost grows with the page size.
                var sqlop = "select 审核意见 from 在建工地上报工单表 where 工单编号 = '" + SqlText(item.caseNo) + "' ";
                string op = DBTool.ToString(DataBaseHelper.ExecuteScalar(sqlop, out errMsg));
                item.opinion = op;
                // Counts patrol feedback rows for this case, excluding rows flagged 是否删除 = 1. A
                // NULL flag counts as not deleted.
                string sqlXg = string.Format("select count(巡管时间) from [日常巡管反馈表] where 工单编号 = '{0}' and (是否删除 is null or 是否删除 <> 1 )", SqlText(item.caseNo));
                var count = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sqlXg, out errMsg));
                item.countXG = count;
                results.Add(item);
            }
            return results;
        }

        /// <summary>
        /// 在建二级列表查询
        /// </summary>
        /// <param name="caseList"></param>
        /// <returns></returns>
        public List<CaseInfoGD> CaseInfoQuery(List<string> caseList)
        {
            List<CaseInfoGD> results = new List<CaseInfoGD>();
            // An empty code list returns an empty result without querying, because an IN clause
            // with no values is not valid SQL.
            if (caseList.Count < 1)
            {
                return results;
            }
            // Each code is quoted after its apostrophes are doubled; for example, A1 and B'2
            // become 'A1','B''2'.
            string list = string.Join(",", caseList.Select(s => string.Format("'{0}'", SqlText(s))));
            string sql = "select * from [在建工地上报事件表] where 事件编号 in (" + list + ")";
            string errMsg;
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // A database error is not passed on; the caller sees only an empty list.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                return results;
            }
            foreach (DataRow dr in dt.Rows)
            {
                results.Add(new CaseInfoGD()
                {
                    eventCode = DBTool.ToString(dr["事件编号"]),
                    reporter = DBTool.ToString(dr["上报人名称"]),
                    reportTime = DBTool.ToDateString(dr["上报时间"]),
                    address = DBTool.ToString(dr["施工地址"]),
                    gdxy = DBTool.ToString(dr["工地坐标位置"]),
                    overTime = DBTool.ToDateString(dr["工地完工时间"]),
                    remark = DBTool.ToString(dr["备注"])
                });
            }
            return results;
        }

        /// <summary>
        /// 爆管事件查询
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="sysType"></param>
        /// <param name="eventType"></param>
        /// <param name="businessType"></param>
        /// <param name="operType"></param>
        /// <param name="station"></param>
        /// <param name="eventState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="flowName"></param>
        /// <param name="flowNodeName"></param>
        /// <param name="caseState"></param>
        /// <param name="userId"></param>
        /// <param name="reporDateFrom"></param>
        /// <param name="reporDateTo"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<CaseItemBG> GetBGexportBox(int pageSize, int pageIndex, string sortFields, string direction, string sysType, string eventType,
                                         string businessType, string operType, string station, string eventState, string eventInfo,
                                         string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userId,
                                         string reporDateFrom, string reporDateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            List<CaseItemBG> results = new List<CaseItemBG>();
            //排序后翻页特殊处理
            string sql = EventMethod.GetCaseOverviewBoxSqlV2(sysType, eventType,
                                                             businessType, operType, station, eventState, eventInfo,
                                                             dateFrom, dateTo, flowName, flowNodeName, caseState, userId,
                                                             reporDateFrom, reporDateTo);
            CaseThreadMethod threadMethod = new CaseThreadMethod();
            // As in GetGDexportBox, the count runs on the plain overview SQL, before paging and
            // before the distinct wrapper below.
            threadMethod.sqlCount = sql;

            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int startNum = pageSize * (pageIndex - 1) + 1;
                int endNum = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startNum, endNum, direction == "desc");
            }
            // Collapses the page to distinct event codes in code order, so each event appears once
            // even when the overview returns several rows for it. A page can therefore hold fewer
            // items than pageSize.
            sql = string.Concat("select distinct 事件编号 from (", sql, ") t order by 事件编号");

            threadMethod.sqlDt = sql;
            System.Threading.Thread threadCount = new Thread(new ParameterizedThreadStart(threadMethod.GetRecordCount));
            threadCount.Start(threadMethod);
            Thread threadDataTable = new Thread(new ParameterizedThreadStart(threadMethod.GetDataTable));
            threadDataTable.Start(threadMethod);
            threadCount.Join();
            threadDataTable.Join();

            totalNum = threadMethod.count;
            DataTable dt = threadMethod.dt;
            if (dt == null || (errMsg != ""))
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }

            // Only 事件编号 survives the distinct wrapper, which is why every other field comes from
            // the detail queries.
            List<string> caseLists = dt.AsEnumerable().Select(c => c.Field<string>("事件编号")).ToList();
            // 查询二级列表
            List<EventInfoBG> caseInfoList = this.EventInfoQueryBG(caseLists);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                CaseItemBG item = new CaseItemBG();
                item.eventCode = DBTool.ToString(dr["事件编号"]);
                item.eventList = caseInfoList.Where(d => d.eventCode == item.eventCode).ToList();
                // Workflow details are queried once per event, unlike the event details, which
                // were batched above.
                item.caselist = this.CaseInfoQueryBG(item.eventCode);
                results.Add(item);
            }
            return results;
        }

        /// <summary>
        /// 爆管事件查询
        /// </summary>
        /// <param name="caseList"></param>
        /// <returns></returns>
        public List<EventInfoBG> EventInfoQueryBG(List<string> caseList)
        {
            List<EventInfoBG> results = new List<EventInfoBG>();
            // An empty list returns at once, avoiding an empty IN clause.
            if (caseList.Count < 1)
            {
                return results;
            }
            string list = string.Join(",", caseList.Select(s => string.Format("'{0}'", SqlText(s))));
            string sql = "select * from 爆管上报事件表  where 事件编号 in (" + list + ")";
            string errMsg;
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                return results;
            }
            // Column 管径 fills 爆管口径 and column 上报人部门 fills 上报部门. The other properties read columns
            // of the same name.
            foreach (DataRow dr in dt.Rows)
            {
                results.Add(new EventInfoBG()
                {
                    eventCode = DBTool.ToString(dr["事件编号"]),
                    爆管类型 = DBTool.ToString(dr["爆管类型"]),
                    爆管原因 = DBTool.ToString(dr["爆管原因"]),
                    爆管地址 = DBTool.ToString(dr["爆管地址"]),
                    爆管口径 = DBTool.ToString(dr["管径"]),
                    爆管材质 = DBTool.ToString(dr["爆管材质"]),
                    爆管时间 = DBTool.ToDateString(dr["爆管时间"]),
                    上报部门 = DBTool.ToString(dr["上报人部门"]),
                    上报人 = DBTool.ToString(dr["上报人名称"]),
                    上报时间 = DBTool.ToDateString(dr["上报时间"]),
                    GIS编号 = DBTool.ToString(dr["GIS编号"]),
                    设备坐标 = DBTool.ToString(dr["设备坐标"]),
                    是否走赔付流程 = DBTool.ToString(dr["是否走赔付流程"]),
                    是否坐标纠正 = DBTool.ToString(dr["是否坐标纠正"]),
                    处理完成时间 = DBTool.ToString(dr["处理完成时间"]),
                    处理人 = DBTool.ToString(dr["处理人"])
                });
            }
            return results;
        }

        /// <summary>
        /// 爆管事件查询
        /// </summary>
        /// <param name="eventCode"></param>
        /// <returns></returns>
        public List<CaseInfoBG> CaseInfoQueryBG(string eventCode)
        {
            // When the workflow query succeeds, the result always holds exactly one CaseInfoBG,
            // even if no rows match. On error the list is empty.
            List<CaseInfoBG> results = new List<CaseInfoBG>();

            // The ordering by 更新时间 matters because all rows write into one object: a later work
            // order of the same flow overwrites fields set by an earlier one.
            string sql = "select * from 工单流程状态表  where 事件编号 = '" + SqlText(eventCode) + "' order by 更新时间 ";
            string errMsg;
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                return results;
            }
            // This single object gathers payment, coordinate-correction and closing details from
            // different work orders of one event.
            CaseInfoBG r = new CaseInfoBG();
            foreach (DataRow dr in dt.Rows)
            {
                string an = DBTool.ToString(dr["工单编号"]);
                string fn = DBTool.ToString(dr["流程名称"]);
                // Branches on the flow name. Each branch re-reads the same work-order table but
                // copies a different group of columns.
                if (!string.IsNullOrWhiteSpace(fn) && fn == "爆管赔付")
                {
                    string sql1 = "select * from 爆管上报工单表 where 工单编号 ='" + SqlText(an) + "'";
                    DataTable dt1 = DatabaseHelper.Instance.ExecuteDataTable(sql1, out errMsg);
                    // Only the first matching work-order row is used.
                    if (dt1.Rows.Count > 0)
                    {
                        r.赔付结果 = DBTool.ToString(dt1.Rows[0]["赔付结果"]);
                        r.保险报案时间 = DBTool.ToDateString(dt1.Rows[0]["保险报案时间"]);
                        r.提交理赔资料时间 = DBTool.ToDateString(dt1.Rows[0]["提交理赔资料时间"]);
                        r.赔付完成时间 = DBTool.ToDateString(dt1.Rows[0]["赔付完成时间"]);
                        r.赔付金额 = DBTool.ToString(dt1.Rows[0]["赔付金额"]);
                        r.赔付未通过原因 = DBTool.ToString(dt1.Rows[0]["赔付未通过原因"]);
                        r.赔偿结果 = DBTool.ToString(dt1.Rows[0]["赔偿结果"]);
                        r.赔偿金额 = DBTool.ToString(dt1.Rows[0]["赔偿金额"]);
                        r.未赔偿原因 = DBTool.ToString(dt1.Rows[0]["未赔偿原因"]);
                        r.备注说明 = DBTool.ToString(dt1.Rows[0]["备注说明"]);
                    }
                }
                else if (!string.IsNullOrWhiteSpace(fn) && fn == "爆管坐标纠正")
                {
                    string sql1 = "select * from 爆管上报工单表 where 工单编号 ='" + SqlText(an) + "'";
                    DataTable dt1 = DatabaseHelper.Instance.ExecuteDataTable(sql1, out errMsg);
                    if (dt1.Rows.Count > 0)
                    {
                        r.受理时间 = DBTool.ToDateString(dt1.Rows[0]["受理时间"]);
                        r.纠正人员 = DBTool.ToString(dt1.Rows[0]["纠正人员"]);
                        r.纠正时间 = DBTool.ToDateString(dt1.Rows[0]["纠正时间"]);
                        r.纠正完成 = DBTool.ToString(dt1.Rows[0]["纠正完成"]);
                    }
                }
                else if (!string.IsNullOrWhiteSpace(fn) && fn == "爆管结案")
                {
                    string sql1 = "select * from 爆管上报工单表 where 工单编号 ='" + SqlText(an) + "'";
                    DataTable dt1 = DatabaseHelper.Instance.ExecuteDataTable(sql1, out errMsg);
                    if (dt1.Rows.Count > 0)
                    {
                        r.审核意见 = DBTool.ToString(dt1.Rows[0]["审核意见"]);
                    }
                }
            }
            results.Add(r);
            return results;
        }

        /// <summary>
        /// 爆管频率显示配置查询
        /// </summary>
        /// <returns></returns>
        public List<BurstShowBG> GetBurstShowList(out int totalNum, out string statusCode, out string msg)
        {
            // On failure it returns null with statusCode 1004. Otherwise it returns the whole
            // table, with totalNum set.
            msg = "";
            totalNum = 0;
            statusCode = "0000";
            List<BurstShowBG> results = new List<BurstShowBG>();
            string sql = string.Format("select * from BURST_SHOW_SETTING");
            string errMsg;
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if ((dt == null) || (errMsg != ""))
            {
                statusCode = "1004";
                msg = errMsg;
                return null;
            }

            // A second round trip counts the same unfiltered rows, so totalNum equals the number
            // of items returned.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            foreach (DataRow dr in dt.Rows)
            {
                results.Add(new BurstShowBG()
            {
                ID = DBTool.ToString(dr["ID"]),
                burstmin = DBTool.ToString(dr["burstmin"]),
                burstmax = DBTool.ToString(dr["burstmax"]),
                color = DBTool.ToString(dr["color"]),
                remark = DBTool.ToString(dr["remark"])
            });
            }
            return results;

        }
        /// <summary>
        /// 新增爆管频率展示配置
        /// </summary>
        /// <returns></returns>
        public List<BurstShowBG> AddBurstShowItem(string burstmax, string burstmin, string color, string remark, out string statusCode, out string msg,out string decodeColor)
        {
            // This method reports status as 0 and -1, not the 0000/1004 codes the query methods
            // use. Success returns an empty list and failure returns null.
            statusCode = "0";
            msg = "操作成功";
            // The color arrives URL-encoded (for example %23FF0000 decodes to #FF0000), and only
            // the decoded form is stored.
            decodeColor = HttpUtility.UrlDecode(color);
            List<BurstShowBG> results = new List<BurstShowBG>();
            // Only color is validated here. Empty bounds are still accepted and written.
            if (string.IsNullOrWhiteSpace(color))
            {
                msg = "爆管频率和展示颜色不能为空";
                statusCode = "-1";
                return null;
            }
            //先验证数据库中是否已有该配置
            string sql = "select * from BURST_SHOW_SETTING where burstmax = '" + SqlText(burstmax) + "' and burstmin = '" + SqlText(burstmin) + "'";

            // This overload returns no error message, so the row count alone decides between
            // update and insert.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dt.Rows.Count > 0)
            {
                //该条配置已存在，更新数据库
                string sql_up = "update BURST_SHOW_SETTING set color='" + SqlText(decodeColor) + "',remark='" + SqlText(remark) + "' where burstmax = '" + SqlText(burstmax) + "' and burstmin = '" + SqlText(burstmin) + "'";
                string errMsg;
                DatabaseHelper.Instance.ExecuteNonQuery(sql_up, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    msg = errMsg;
                    statusCode = "-1";
                    return null;
                }

            }
            else
            {
                //新增数据库记录
                string sql_insert = @"insert into BURST_SHOW_SETTING(burstmax,burstmin, color,remark)
                        values('" + SqlText(burstmax) + "','" + SqlText(burstmin) + "','" + SqlText(decodeColor) + @"','" + SqlText(remark) + "')";
                int res;
                string errMsg;
                res = DatabaseHelper.Instance.ExecuteNonQuery(sql_insert, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    msg = errMsg;
                    statusCode = "-1";
                    return null;
                }
            }
            return results;
        }

        /// <summary>
        /// 删除爆管频率展示配置
        /// </summary>
        /// <returns></returns>
        public List<BurstShowBG> DeleteBurstShowItem(string ID, out string statusCode, out string msg)
        {
            // Existence is checked first so that an unknown ID returns 删除失败 instead of a silent
            // delete of nothing.
            msg = "删除成功";
            statusCode = "0";
            List<BurstShowBG> results = new List<BurstShowBG>();
            string sql = "select * from BURST_SHOW_SETTING where ID = '" + SqlText(ID) + "'";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dt.Rows.Count > 0)
            {
                //有该记录，可以删除
                string sql_del = "delete from BURST_SHOW_SETTING where ID = '" + SqlText(ID) + "'";
                DataTable dt_del;
                string errMsg;
                // The delete runs through ExecuteDataTable. Failure is judged by a null table or a
                // non-empty error message.
                dt_del = DatabaseHelper.Instance.ExecuteDataTable(sql_del, out errMsg);
                if ((dt_del == null) || (errMsg != ""))
                {
                    statusCode = "-1";
                    msg = errMsg;
                    return null;
                }
            }
            else
            {
                statusCode = "-1";
                msg = "删除失败";

                //没有该记录
                return null;
            }
            return results;

        }
        /// <summary>
        /// 修改爆管频率展示配置
        /// </summary>
        /// <returns></returns>
        public List<BurstShowBG> UpdateBurstShowItem(string ID, string color, string burstmax, string burstmin, string remark, out string statusCode, out string msg)
        {
            // Unlike AddBurstShowItem, this method stores color as given, without URL decoding.
            msg = "修改成功";
            statusCode = "0";
            List<BurstShowBG> results = new List<BurstShowBG>();

            string sql = "select * from BURST_SHOW_SETTING where ID = '" + SqlText(ID) + "'";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dt.Rows.Count > 0)
            {
                //查询该爆管频率范围是否已有配置
                string sql_chech = "select * from BURST_SHOW_SETTING where burstmax = '" + SqlText(burstmax) + "' and burstmin = '" + SqlText(burstmin) + "'";
                DataTable dt_check = DatabaseHelper.Instance.ExecuteDataTable(sql_chech);
                // When the range exists, the update matches by range, not by ID. Every row with
                // that range receives the new color and remark, and the row named by ID keeps its
                // own range.
                if (dt_check.Rows.Count > 0)
                {
                    //频率范围没有改变，只更新颜色和备注
                    string sql_up = "update BURST_SHOW_SETTING set color='" + SqlText(color) + "',remark='" + SqlText(remark) + "'  where burstmax = '" + SqlText(burstmax) + "' and burstmin = '" + SqlText(burstmin) + "'";
                    string errMsg;
                    DatabaseHelper.Instance.ExecuteNonQuery(sql_up, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        msg = errMsg;
                        statusCode = "-1";
                        return null;
                    }
                }
                else
                {
                    //频率范围发生变化，按ID更新整条配置
                    string sql_up = @"update BURST_SHOW_SETTING set color='" + SqlText(color) + "',remark='" + SqlText(remark) + @"',burstmax = '" + SqlText(burstmax) + "' , burstmin = '" + SqlText(burstmin) + "' where ID = '" + SqlText(ID) + "'";

                    string errMsg;
                    DatabaseHelper.Instance.ExecuteNonQuery(sql_up, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        msg = errMsg;
                        statusCode = "-1";
                        return null;
                    }

                }
            }
            else
            {
                statusCode = "-1";
                msg = "修改失败";

                //ID错误,没有记录
                return null;
            }
            return results;
        }
        /// <summary>
        /// 获取爆管事件中包含的阀门信息列表
        /// </summary>
        /// <param name="eventCode"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        internal List<ValveSwitchModel> GetValveInfo(string eventCode, string caseNo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // Either number is enough. The call fails with 1001 only when both are blank.
            if (string.IsNullOrWhiteSpace(eventCode) && string.IsNullOrWhiteSpace(caseNo))
            {
                statusCode = "1001";
                errMsg = "参数为空";
                return null;
            }

            // The empty-string guards stop a blank parameter from matching rows whose column is
            // blank. With eventCode empty and caseNo C1, only rows whose 工单编号 is C1 are returned.
            string sql = string.Format(@"SELECT * FROM dbo.阀门开关信息表 WHERE 
                    (事件编号 IS NOT NULL AND 事件编号 <> '' AND 事件编号 = '{0}') 
                    OR (工单编号 IS NOT NULL AND 工单编号 <> '' AND 工单编号 = '{1}')",
                    SqlText(eventCode), SqlText(caseNo));
            var dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            // An error yields 1004 and null. No matching rows yields an empty list with 0000.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1004";
                return null;
            }
            List<ValveSwitchModel> models = new List<ValveSwitchModel>();
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    ValveSwitchModel model = new ValveSwitchModel();
                    // Column 编号 fills valveNo, and column 开度要求 fills switchState.
                    model.id = CityServer.Lawer.DBTool.ToInt(dr["ID"]);
                    model.eventNo = CityServer.Lawer.DBTool.ToString(dr["事件编号"]);
                    model.caseNo = CityServer.Lawer.DBTool.ToString(dr["工单编号"]);
                    model.valveNo = CityServer.Lawer.DBTool.ToString(dr["编号"]);
                    model.layerName = CityServer.Lawer.DBTool.ToString(dr["GIS图层"]);
                    model.coordinate = CityServer.Lawer.DBTool.ToString(dr["坐标位置"]);
                    model.diameter = CityServer.Lawer.DBTool.ToString(dr["口径"]);
                    model.valveType = CityServer.Lawer.DBTool.ToString(dr["阀门类型"]);
                    model.operateType = CityServer.Lawer.DBTool.ToString(dr["操作类型"]);
                    model.switchState = CityServer.Lawer.DBTool.ToString(dr["开度要求"]);
                    models.Add(model);
                }
            }
            return models;
        }
        /// <summary>
        /// 获取工单中包含的阀门信息列表
        /// </summary>
        /// <param name="eventCode"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<ValveModel> GetValveOrderInfo(string eventCode, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // Unlike GetValveInfo, only the event number is accepted, and a blank one is reported
            // with 1004.
            if (string.IsNullOrWhiteSpace(eventCode))
            {
                statusCode = "1004";
                errMsg = "EX1004：事件编号不能为空";
                return null;
            }

            string sql = string.Format(@"select * from dbo.阀门开关信息表 where 事件编号 = '{0}' ", SqlText(eventCode));
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            // Returns null both for a null table and for zero rows. statusCode stays 0000 in both
            // cases.
            if (dt == null || dt.Rows.Count < 1)
            {
                return null;
            }
            List<ValveModel> models = new List<ValveModel>();
            ValveModel model;
            foreach (DataRow row in dt.Rows)
            {
                model = new ValveModel();
                model.ID = CityServer.Lawer.DBTool.ToInt(row["ID"]);
                model.编号 = CityServer.Lawer.DBTool.ToString(row["编号"]);
                model.坐标位置 = CityServer.Lawer.DBTool.ToString(row["坐标位置"]);
                model.口径 = CityServer.Lawer.DBTool.ToString(row["口径"]);
                model.阀门类型 = CityServer.Lawer.DBTool.ToString(row["阀门类型"]);
                model.操作类型 = CityServer.Lawer.DBTool.ToString(row["操作类型"]);
                model.开度要求 = CityServer.Lawer.DBTool.ToString(row["开度要求"]);
                models.Add(model);
            }
            return models;
        }
        /// <summary>
        /// 阀门启闭事件查询
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="sysType"></param>
        /// <param name="eventType"></param>
        /// <param name="businessType"></param>
        /// <param name="operType"></param>
        /// <param name="station"></param>
        /// <param name="eventState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="flowName"></param>
        /// <param name="flowNodeName"></param>
        /// <param name="caseState"></param>
        /// <param name="userId"></param>
        /// <param name="reporDateFrom"></param>
        /// <param name="reporDateTo"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<CaseItemFM> GetFMexportBox(int pageSize, int pageIndex, string sortFields, string direction, string sysType, string eventType,
                                         string businessType, string operType, string station, string eventState, string eventInfo,
                                         string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userId,
                                         string reporDateFrom, string reporDateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            List<CaseItemFM> results = new List<CaseItemFM>();

            string sql = EventMethod.GetCaseOverviewBoxSqlV2(sysType, eventType,
                                                         businessType, operType, station, eventState, eventInfo,
                                                         dateFrom, dateTo, flowName, flowNodeName, caseState, userId,
                                                         reporDateFrom, reporDateTo);
            // Left-joins the overview to the valve table and to the application event table. An
            // event with three valves therefore yields three rows, and an event with none yields
            // one row with empty valve fields. The aliases 阀门备注 and 事件备注 keep the two 备注 columns
            // apart.
            sql = string.Concat(@"select FM.工单编号,FM.事件编号,FM.节点名称, fminfo.*, fminfo.备注 as 阀门备注, T1.*,T1.备注 as 事件备注 from (", sql, @") FM 
			left join dbo.阀门开关信息表 fminfo on fminfo.事件编号 =  FM.事件编号 
			left join 阀门启闭申请事件表 T1 on T1.事件编号 =  FM.事件编号 ");
            CaseThreadMethod threadMethod = new CaseThreadMethod();
            // Count and data use the same joined SQL, and no paging is applied. totalNum therefore
            // equals the number of joined rows, and the whole set is returned.
            threadMethod.sqlCount = sql;
            threadMethod.sqlDt = sql;
            System.Threading.Thread threadCount = new Thread(new ParameterizedThreadStart(threadMethod.GetRecordCount));
            threadCount.Start(threadMethod);
            Thread threadDataTable = new Thread(new ParameterizedThreadStart(threadMethod.GetDataTable));
            threadDataTable.Start(threadMethod);
            threadCount.Join();
            threadDataTable.Join();

            totalNum = threadMethod.count;
            DataTable dt = threadMethod.dt;
            if (dt == null || (errMsg != ""))
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                CaseItemFM item = new CaseItemFM();
                item.caseNo = DBTool.ToString(dr["工单编号"]);
                item.eventCode = DBTool.ToString(dr["事件编号"]);
                item.activeName = DBTool.ToString(dr["节点名称"]);
                item.上报时间 = DBTool.ToString(dr["上报时间"]);
                item.上报人 = DBTool.ToString(dr["上报人名称"]);
                item.操作原因 = DBTool.ToString(dr["操作原因"]);
                item.事件备注 = DBTool.ToString(dr["事件备注"]);
                // 最终开度 and 开度要求 both read the valve's 开度要求 column, and 执行人员 and 执行时间 come from 操作人
                // and 操作时间.
                item.最终开度 = DBTool.ToString(dr["开度要求"]);
                item.阀门状态 = DBTool.ToString(dr["阀门状态"]);
                item.执行人员 = DBTool.ToString(dr["操作人"]);
                item.执行时间 = DBTool.ToString(dr["操作时间"]);
                item.备注 = DBTool.ToString(dr["阀门备注"]);
                item.编号 = CityServer.Lawer.DBTool.ToString(dr["编号"]);
                item.坐标位置 = CityServer.Lawer.DBTool.ToString(dr["坐标位置"]);
                item.口径 = CityServer.Lawer.DBTool.ToString(dr["口径"]);
                item.阀门类型 = CityServer.Lawer.DBTool.ToString(dr["阀门类型"]);
                item.操作类型 = CityServer.Lawer.DBTool.ToString(dr["操作类型"]);
                item.开度要求 = CityServer.Lawer.DBTool.ToString(dr["开度要求"]);

                results.Add(item);
            }
            return results;
        }



        /// <summary>
        /// 阀门启闭事件查询
        /// </summary>
        /// <param name="caseList"></param>
        /// <returns></returns>
        public List<EventInfoFM> EventInfoQueryFM(List<string> caseList)
        {
            List<EventInfoFM> results = new List<EventInfoFM>();
            // An empty code list returns an empty result without querying.
            if (caseList.Count < 1)
            {
                return results;
            }
            string list = string.Join(",", caseList.Select(s => string.Format("'{0}'", SqlText(s))));
            string sql = "select * from 阀门启闭申请事件表  where 事件编号 in (" + list + ")";
            string errMsg;
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                return results;
            }
            foreach (DataRow dr in dt.Rows)
            {
                results.Add(new EventInfoFM()
                {
                    eventCode = DBTool.ToString(dr["事件编号"]),
                    上报时间 = DBTool.ToString(dr["上报时间"]),
                    上报人 = DBTool.ToString(dr["上报人名称"]),
                    操作原因 = DBTool.ToString(dr["操作原因"]),
                    事件备注 = DBTool.ToString(dr["备注"])
                });
            }
            return results;
        }

        /// <summary>
        /// 阀门启闭工单查询
        /// </summary>
        /// <param name="caseList"></param>
        /// <returns></returns>
        public List<CaseInfoFM> CaseInfoQueryFM(List<string> caseList)
        {
            List<CaseInfoFM> results = new List<CaseInfoFM>();
            if (caseList.Count < 1)
            {
                return results;
            }
            // These lookups go by work-order number (工单编号), not by event code as in
            // EventInfoQueryFM.
            string list = string.Join(",", caseList.Select(s => string.Format("'{0}'", SqlText(s))));
            string sql = "select * from 阀门启闭申请工单表  where 工单编号 in (" + list + ")";
            string errMsg;
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                return results;
            }
            foreach (DataRow dr in dt.Rows)
            {
                results.Add(new CaseInfoFM()
                {
                    caseNo = DBTool.ToString(dr["工单编号"]),
                    最终开度 = DBTool.ToString(dr["最终开度"]),
                    阀门状态 = DBTool.ToString(dr["阀门状态"]),
                    执行人员 = DBTool.ToString(dr["执行人员"]),
                    执行时间 = DBTool.ToString(dr["执行时间"]),
                    备注 = DBTool.ToString(dr["备注"])
                });
            }
            return results;
        }

        /// <summary>
        /// 爆管次数统计
        /// </summary>
        /// <returns></returns>
        public Results<SquibInfo> StatisticsSquibData(string mapServerName, string dateFrom, string dateTo, string frequency, string type, string pageIndex, string pageSize)
        {
            // Errors are reported in results.say, with -0001 for setup problems and -0002 for the
            // statistics query. The method never returns null.
            Results<SquibInfo> results = new Results<SquibInfo>();

            string errMsg = "";
            //查询爆管上报事件主表
            string sql = "SELECT 事件主表 FROM 工单事件配置表 WHERE 事件名称 = '爆管上报'";
            string pageWhere = "";
            string eventTable = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, ref errMsg));
            if (string.IsNullOrWhiteSpace(mapServerName))
            {
                results.say.errMsg = "服务名称不能为空";
                results.say.statusCode = "-0001";
                return results;
            }

            // The map service and its GIS query client are resolved before the eventTable check
            // below, so this lookup runs even when that check fails.
            CityServer.DataTypes.MapServiceInfo mapInfo = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            QueryOperClient queryOper = new QueryOperClient(mapInfo.GetGISServerIP(), mapInfo.GetGISServerPort(), DBTool.GetClientIP());

            if (!string.IsNullOrWhiteSpace(errMsg) || string.IsNullOrWhiteSpace(eventTable))
            {
                results.say.errMsg = errMsg;
                results.say.statusCode = "-0001";
                return results;
            }

            //计算爆管次数
            sql = "SELECT S.* FROM 工单流程状态表 G LEFT JOIN " + eventTable + " S ON G.事件编号 = S.事件编号 WHERE G.是否结束 = 1 and S.GIS编号 is not null and GIS编号 <> '' ";
            // The date range applies only when both ends are given. One end on its own is ignored.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sql += " and 爆管时间 >= '" + SqlText(dateFrom) + "' AND 爆管时间 <= '" + SqlText(dateTo) + "'";
            }
            if (!string.IsNullOrWhiteSpace(type))
            {
                sql += " and 爆管类型 ='" + SqlText(type) + "'";
            }
            // Groups bursts per asset: 次数 is the burst count and 爆管时间 is the latest burst. The
            // row_number r ranks assets by that latest time, newest first, and is used for paging.
            // Example: three bursts on pipe P1 give one row with 次数 3.
            sql = "SELECT * ,row_number() over (order by 爆管时间 desc) r FROM (SELECT GIS编号,管径,所属道路,建设时间,设备空间信息,GIS图层,MAX(爆管时间) AS 爆管时间,COUNT(GIS编号) AS 次数 FROM (" + sql + @") A 
                                        GROUP BY GIS编号,管径,所属道路,建设时间,设备空间信息,GIS图层) B WHERE 1=1  ";

            // frequency is a |-separated list of ranges such as 1-3|>=10|<=0. Each range becomes a
            // condition on 次数, and the conditions are joined with or.
            if (!string.IsNullOrWhiteSpace(frequency))
            {
                sql += " and (";
                string[] ranges = frequency.Split('|');
                foreach (string range in ranges)
                {
                    if (range.IndexOf("-") > -1)
                    {
                        // An a-b range keeps both bounds inclusive, so 1-3 becomes (次数 >= 1 AND 次数
                        // <= 3).
                        sql += "(次数 >= " + SqlNumber(range.Split('-')[0]) + " AND 次数 <= " + SqlNumber(range.Split('-')[1]) + ") or ";
                    }
                    else if (range.IndexOf("<=") > -1)
                    {
                        // <=5 splits on '=' into '<' and '5', which gives 次数 <= 5.
                        sql += "次数 <= " + SqlNumber(range.Split('=')[1]) + " or ";
                    }
                    if (range.IndexOf(">=") > -1)
                    {
                        // >=10 likewise splits on '=' and gives 次数 >= 10.
                        sql += "次数 >= " + SqlNumber(range.Split('=')[1]) + " or ";
                    }
                }
                // Strips the trailing or: after Trim the text ends in "or", and Trim('r') then
                // Trim('o') remove it before the closing parenthesis is appended. The leading end
                // is unaffected because the SQL starts with SELECT.
                sql = sql.Trim().Trim('r').Trim('o') + ")";
            }

            if (!string.IsNullOrWhiteSpace(pageIndex) && !string.IsNullOrWhiteSpace(pageSize))
            {
                // Example: pageSize 10 and pageIndex 2 give startNum 11 and endNum 21. Because the
                // filter uses r < endNum, rows 11 through 20 are returned.
                int startNum = DBTool.ToInt(pageSize) * (DBTool.ToInt(pageIndex) - 1) + 1;
                int endNum = DBTool.ToInt(pageSize) * DBTool.ToInt(pageIndex) + 1;
                pageWhere += " where t.r >= " + startNum + " and t.r < " + endNum;
            }

            string querySql = "select * from (" + sql + ") t " + pageWhere;
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(querySql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                results.say.errMsg = errMsg;
                results.say.statusCode = "-0002";
                return results;
            }

            foreach (DataRow dr in dt.Rows)
            {
                SquibInfo info = new SquibInfo();
                info.gisCode = DBTool.ToString(dr["GIS编号"]);
                info.squibNumber = DBTool.ToString(dr["次数"]);
                info.caliber = DBTool.ToString(dr["管径"]);
                info.located = DBTool.ToString(dr["所属道路"]);
                info.createTime = DBTool.ToString(dr["建设时间"]);
                info.layerName = DBTool.ToString(dr["GIS图层"]);
                info.burstTime = DBTool.ToString(dr["爆管时间"]);

                string layerName = DBTool.ToString(dr["GIS图层"]);
                // The geometry lookup is attempted only when the group has a layer name. Otherwise
                // coordinate stays unset.
                if (!string.IsNullOrWhiteSpace(layerName))
                {
                    try
                    {
                        // An unknown layer yields null, and the row is kept without a coordinate.
                        LayerDetails layer = mapInfo.GetLayerDetails(layerName);
                        if (layer != null)
                        {
                            // Finds the feature IDs whose 编号 equals the GIS number, then fetches
                            // geometry with the query that matches the layer's geometry type.
                            var idsstr = queryOper.QuerySortDataIDs(mapInfo.mapName, layer.id, "编号='" + info.gisCode + "'", null, null, null, null);
                            if (idsstr.Count > 0)
                            {
                                var ids = string.Join(",", idsstr);
                                List<Feature> features = new List<Feature>();
                                if (layer.geometryType == "civGeometryPoint")
                                {
                                    features = queryOper.QueryPntSpaceByIDs(mapInfo.mapName, layer.id, ids);
                                }
                                else if (layer.geometryType == "civGeometryPolyline")
                                {
                                    features = queryOper.QueryLinSpaceByIDs(mapInfo.mapName, layer.id, ids);
                                }
                                else if (layer.geometryType == "civGeometryPolygon")
                                {
                                    features = queryOper.QueryRegSpaceByIDs(mapInfo.mapName, layer.id, ids);
                                }
                                else
                                {
                                    // Any other geometry type aborts the whole statistics call,
                                    // because the exception is rethrown below rather than recorded
                                    // in results.say.
                                    throw new Exception("图层类型不支持该查询[Cityinterface]");
                                }
                                if (features.Count > 0)
                                {
                                    // Only the first feature's geometry is serialized to JSON.
                                    info.coordinate = JsonConvert.SerializeObject(features[0].geometry);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
                results.getMe.Add(info);
            }

            return results;
        }

        /// <summary>
        /// 上报事件关联的阀门信息
        /// </summary>
        /// <param name="eventTable"></param>
        /// <param name="eventId"></param>
        /// <param name="items"></param>
        /// <returns></returns>
        public Status AddValveWithEvent(string eventTable, string eventId, List<ValveModel> items)
        {
            Status status = new Status();
            status.statusCode = "0000";
            status.errMsg = "";
            // Requires an event ID and at least one valve. eventTable is used directly as a table
            // name.
            if (string.IsNullOrWhiteSpace(eventId) || items == null || items.Count == 0)
            {
                status.statusCode = "1004";
                status.errMsg = "EX1004：事件ID和阀门列表不能为空";
                return status;
            }

            // Resolves the table row ID to its event code. If there is no match, the call fails
            // with 1004 before any insert.
            string sql = string.Format("select 事件编号 from {0} where id = '{1}'", eventTable, SqlText(eventId));
            string errMsg;
            string eventCode = CityServer.Lawer.DBTool.ToString(DataBaseHelper.ExecuteScalar(sql, out errMsg));
            if (string.IsNullOrEmpty(eventCode))
            {
                status.statusCode = "1004";
                status.errMsg = "EX1004：阀门信息上报失败";
                return status;
            }

            // Takes the event's case number from the workflow table. With several work orders,
            // ExecuteScalar returns the first row's value.
            sql = "select [工单编号] from [工单流程状态表] where 事件编号='" + SqlText(eventCode) + "'";
            string caseNo = CityServer.Lawer.DBTool.ToString(DataBaseHelper.ExecuteScalar(sql));
            // Each valve adds one insert statement, and the whole batch goes to the database in a
            // single call.
            foreach (ValveModel item in items)
            {
                sql = sql + @"insert into 阀门开关信息表 (事件编号,工单编号,编号,GIS图层,口径,坐标位置,阀门类型,操作类型,开度要求) 
                    values ('" + SqlText(eventCode) + "','" + SqlText(caseNo) + "','" + SqlText(item.编号) + "','" + SqlText(item.GIS图层) + "','" + SqlText(item.口径) + "','" + SqlText(item.坐标位置) + "','" + SqlText(item.阀门类型) + "','" + SqlText(item.操作类型) + "','" + SqlText(item.开度要求) + "');";
            }
            int count = DataBaseHelper.ExecuteNonQuery(sql, new DbPara[0]);
            // Success is judged by the affected row count: any count of one or more is treated as
            // success.
            if (count < 1)
            {
                status.statusCode = "1004";
                status.errMsg = "EX1004：阀门信息上报失败";
                return status;
            }
            return status;
        }

        public string DownProjectDoingData(List<string> data)
        {
            // Builds a quoted IN list; for example, C1 and C'2 become ('C1','C''2'). Trim(',')
            // removes only the trailing comma because the list starts with '('.
            string list = "(";
            for (var i = 0; i < data.Count; i++)
            {
                list = list + "'" + SqlText(data[i]) + "',";
            }
            list = list.Trim(',') + ")";
            // Joins each site event to its workflow row and its work-order row, so each selected
            // case number gives one report line per matching join.
            var sql = @"select A.上报时间,A.上报人名称,A.施工地址,A.工地坐标位置,C.工地完工时间,C.备注,C.审核意见,A.工地照片,A.管道保护函,C.工地完工照片,C.工单编号 from 在建工地上报事件表 A join 工单流程状态表 B on A.事件编号 = B.事件编号 join 在建工地上报工单表 C on B.工单编号 = C.工单编号
                            where C.工单编号 in " + list;
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);

            // All patrol feedback rows for the selected cases are loaded once and counted per case
            // in memory below.
            var sql_ = "select * from 日常巡管反馈表 where 工单编号 in " + list;
            DataTable dt_ = DatabaseHelper.Instance.ExecuteDataTable(sql_);

            List<ZaiJianEventInfo> list_ = new List<ZaiJianEventInfo>();

            foreach (DataRow dr in dt.Rows)
            {
                ZaiJianEventInfo model = new ZaiJianEventInfo();
                // DataTable.Select filters the preloaded feedback rows by case number, and the
                // match count becomes the patrol count for this report line.
                model.cishu = dt_.Select("工单编号 = '" + DBTool.ToString(dr["工单编号"]) + "'").Length;
                model.time = DBTool.ToString(dr["上报时间"]);
                model.man = DBTool.ToString(dr["上报人名称"]);
                model.address = DBTool.ToString(dr["施工地址"]);
                model.finshTime = DBTool.ToString(dr["工地完工时间"]);
                model.position = DBTool.ToString(dr["工地坐标位置"]);
                model.remark = DBTool.ToString(dr["备注"]);
                model.yj = DBTool.ToString(dr["审核意见"]);
                model.img = DBTool.ToString(dr["工地照片"]);
                model.img1 = DBTool.ToString(dr["管道保护函"]);
                model.img2 = DBTool.ToString(dr["工地完工照片"]);
                list_.Add(model);
            }
            
            string _path = "";
            // A fresh GUID folder for each export keeps concurrent exports from overwriting each
            // other's 在建工地事件报表.xlsx.
            string _uid = Guid.NewGuid().ToString();
            string _url = "\\BufFile\\OutFiles\\DownLoadFiles\\ExportExcel\\" + _uid ;
            // The folder is placed two directory levels above the application base directory,
            // while the caller receives only the relative _url form of the path.
            _path = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + _url;
            if (!Directory.Exists(_path))
            {
                Directory.CreateDirectory(_path);
            }
            string excelPath = _path + "\\在建工地事件报表.xlsx";
            // excelPath is where the file is written. excelPath1 is the relative path returned to
            // the caller.
            string excelPath1 = _url + "\\在建工地事件报表.xlsx";

            string[] columnName = { "序号", "上报时间", "上报人", "施工地址", "工地坐标位置", "工地巡管次数", "工地完工时间", "备注", "审核意见", "工地照片", "管道保护函", "工地完工照片"
                                  };//表头名称

            // Two styles are used: bold 10 pt for the title and headers, and regular 9 pt for
            // data. Both are centered.
            XSSFWorkbook hssfWorkBook = new XSSFWorkbook();

            XSSFCellStyle cellStyle = hssfWorkBook.CreateCellStyle() as XSSFCellStyle;
            XSSFFont font = hssfWorkBook.CreateFont() as XSSFFont;
            // FontBoldWeight.Bold is converted to the short value that the Boldweight property
            // takes.
            font.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);//字体加粗
            font.FontName = "宋体";
            font.FontHeightInPoints = 10;
            cellStyle.Alignment = HorizontalAlignment.Center;
            cellStyle.VerticalAlignment = VerticalAlignment.Center;
            cellStyle.SetFont(font);


            XSSFCellStyle cellStyle2 = hssfWorkBook.CreateCellStyle() as XSSFCellStyle;
            XSSFFont font2 = hssfWorkBook.CreateFont() as XSSFFont;
            font2.FontName = "宋体";
            font2.FontHeightInPoints = 9;
            cellStyle2.Alignment = HorizontalAlignment.Center;
            cellStyle2.VerticalAlignment = VerticalAlignment.Center;
            cellStyle2.SetFont(font2);

            XSSFSheet sheet = hssfWorkBook.CreateSheet("sheet") as XSSFSheet;

            int row = 0; //从第一行开始
            sheet.CreateRow(row);
            // Row height is in twentieths of a point, so 400 makes a 20 pt title row.
            sheet.GetRow(row).Height = 400;
            sheet.GetRow(row).CreateCell(0).CellStyle = cellStyle as XSSFCellStyle;
            sheet.GetRow(row).GetCell(0).SetCellValue("在建工地事件报表");
            // The title cell is merged across rows 0 and 1 and all twelve columns, which is why
            // the headers start at row 2.
            sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(row, row + 1, 0, columnName.Length - 1)); //合并列标题 
            row = row + 2;
            sheet.CreateRow(row); //创建列标题
            for (int j = 0; j < columnName.Length; j++)
            {
                sheet.GetRow(row).CreateCell(j).SetCellValue(columnName[j]); //创建列标题值
                sheet.GetRow(row).GetCell(j).CellStyle = cellStyle; //设置列标题格式为刚才新建的列标题格式
                // Column width is in 1/256ths of a character, so 6400 gives 25 characters.
                sheet.SetColumnWidth(j, 6400);
            }
            // Data rows start at row 3.
            row = row + 1;
           
            //为数据区域设置格式和赋值
            for (int i = 0; i < list_.Count; i++)
            {
                IRow dataRow = sheet.CreateRow(row);
                // Column 0 holds a 1-based sequence number.
                dataRow.CreateCell(0, CellType.String).SetCellValue(i + 1);
                sheet.GetRow(row).GetCell(0).CellStyle = cellStyle2 as XSSFCellStyle; //设置数据格式为刚才新建的数据格式
                dataRow.CreateCell(1, CellType.String).SetCellValue(list_[i].time);
                sheet.GetRow(row).GetCell(1).CellStyle = cellStyle2 as XSSFCellStyle; //设置数据格式为刚才新建的数据格式
                dataRow.CreateCell(2, CellType.String).SetCellValue(list_[i].man);
                sheet.GetRow(row).GetCell(2).CellStyle = cellStyle2 as XSSFCellStyle; //设置数据格式为刚才新建的数据格式
                dataRow.CreateCell(3, CellType.String).SetCellValue(list_[i].address);
                sheet.GetRow(row).GetCell(3).CellStyle = cellStyle2 as XSSFCellStyle; //设置数据格式为刚才新建的数据格式
                dataRow.CreateCell(4, CellType.String).SetCellValue(list_[i].position);
                sheet.GetRow(row).GetCell(4).CellStyle = cellStyle2 as XSSFCellStyle; //设置数据格式为刚才新建的数据格式
                dataRow.CreateCell(5, CellType.String).SetCellValue(list_[i].cishu);
                sheet.GetRow(row).GetCell(5).CellStyle = cellStyle2 as XSSFCellStyle; //设置数据格式为刚才新建的数据格式
                dataRow.CreateCell(6, CellType.String).SetCellValue(list_[i].finshTime);
                sheet.GetRow(row).GetCell(6).CellStyle = cellStyle2 as XSSFCellStyle; //设置数据格式为刚才新建的数据格式
                dataRow.CreateCell(7, CellType.String).SetCellValue(list_[i].remark);
                sheet.GetRow(row).GetCell(7).CellStyle = cellStyle2 as XSSFCellStyle; //设置数据格式为刚才新建的数据格式
                dataRow.CreateCell(8, CellType.String).SetCellValue(list_[i].yj);
                sheet.GetRow(row).GetCell(8).CellStyle = cellStyle2 as XSSFCellStyle; //设置数据格式为刚才新建的数据格式
                // Photo columns 9 to 11 are filled only when the row has that photo. Each one
                // widens its column to 8960 (35 characters) and raises the row to 2500 twips (125
                // pt) so the anchored picture fits.
                if (!string.IsNullOrWhiteSpace(list_[i].img))
                {
                    int cellIndex = 9;
                    sheet.SetColumnWidth(cellIndex, 8960);
                    dataRow.Height = 2500;
                    InserPic(list_[i].img, sheet, hssfWorkBook, cellIndex, row);
                }
                if (!string.IsNullOrWhiteSpace(list_[i].img1))
                {
                    int cellIndex = 10;
                    sheet.SetColumnWidth(cellIndex, 8960);
                    dataRow.Height = 2500;
                    InserPic(list_[i].img1, sheet, hssfWorkBook, cellIndex, row);
                }
                if (!string.IsNullOrWhiteSpace(list_[i].img2))
                {
                    int cellIndex = 11;
                    sheet.SetColumnWidth(cellIndex, 8960);
                    dataRow.Height = 2500;
                    InserPic(list_[i].img2, sheet, hssfWorkBook, cellIndex, row);
                }
                
                row = row + 1;
            }

            // The workbook is written only after all rows and pictures are added. File.Create
            // replaces any file with the same name.
            using (FileStream fs = File.Create(excelPath))
            {
                hssfWorkBook.Write(fs);
            }

            return excelPath1;
        }

        private string getName(string[] names)
        {
            // Joins the path segments with Path.Combine and prefixes a backslash; for example,
            // segments files and a.png become \files\a.png on Windows.
            return '\\' + Path.Combine(names);
        }
        /// <summary>    
        /// 插入照片    
        /// </summary>    
        /// <returns></returns>
        public int InserPic(string imgPath, ISheet sheet, XSSFWorkbook hssfWorkBook, int col, int row)
        {
            // Returns the workbook picture index on success, 0 when there is no path or no file,
            // and -1 after logging an exception, so one bad photo never stops the export.
            try
            {
                //当图片为空时直接返回
                if (string.IsNullOrWhiteSpace(imgPath))
                {
                    return 0;
                }
                imgPath = imgPath.Split(',')[0];
                string[] split = imgPath.Split('/');
                string name = HttpUtility.UrlDecode(getName(split), Encoding.UTF8);

                byte[] bytes;
                using (MemoryStream ms = new MemoryStream())
                {
                    // The bytes come from FileDownload.FileCenter under that name. A null stream
                    // means no picture is added.
                    Stream filestream = FileDownload.FileCenter.FetchFile(name);
                    if (filestream == null)
                    {
                        return 0;
                    }
                    filestream.CopyTo(ms);
                    bytes = ms.ToArray();
                }
                // The picture type comes from the extension of the first path: .png in any case is
                // PNG, and everything else is treated as JPEG.
                string extension = Path.GetExtension(imgPath).ToLower();
                PictureType pictureType;
                if (extension == ".png")
                {
                    pictureType = PictureType.PNG;
                }
                else
                {
                    pictureType = PictureType.JPEG;
                }

                //添加一个图片到集合里  
                int pictureIdx = hssfWorkBook.AddPicture(bytes, pictureType);
                //插入图片  
                XSSFDrawing patriarch = (XSSFDrawing)sheet.CreateDrawingPatriarch();
                // Anchors the picture inside a single cell, from 5,5 to 243,162 pixels, about 238
                // by 157 pixels. This fits within the widened column and the 125 pt row set by the
                // caller.
                XSSFClientAnchor anchor = new XSSFClientAnchor(5 * XSSFShape.EMU_PER_PIXEL, 5 * XSSFShape.EMU_PER_PIXEL, 243 * XSSFShape.EMU_PER_PIXEL, 162 * XSSFShape.EMU_PER_PIXEL, col, row, col, row);
                XSSFPicture pict = (XSSFPicture)patriarch.CreatePicture(anchor, pictureIdx);
                return pictureIdx;
            }
            catch (Exception ex)
            {
                //记录异常信息
                AppUtil.WriteLog(ex.Message);
                return -1;
            }
        }

        private static string SqlText(string value)
        {
            // Doubles single quotes so the value can sit inside a quoted SQL literal; for example,
            // O'Hara becomes O''Hara. Null stays null and concatenates as an empty string.
            return value == null ? null : value.Replace("'", "''");
        }

        private static string SqlNumber(string value)
        {
            decimal number;
            // Parses with the invariant culture, allowing a sign, a decimal point and thousands
            // separators, so '1,000' becomes 1000. 'abc' or null becomes the literal NULL, so that
            // bound compares as unknown and matches no rows.
            if (value == null || !decimal.TryParse(value.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out number))
            {
                return "NULL";
            }
            // Invariant formatting keeps a dot as the decimal separator whatever the server
            // culture.
            return number.ToString(CultureInfo.InvariantCulture);
        }
    }
         }
