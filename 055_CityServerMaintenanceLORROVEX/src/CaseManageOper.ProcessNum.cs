/*
 * Builds SQL text for case-flow statistics, detail lists, maintenance feedback and
 * construction-team reports, runs it through the database helpers, and maps the rows into model
 * objects. Each method starts from a fixed or caller-supplied query and appends " and ..." clauses
 * for every non-blank filter, doubling single quotes in values. Failures come back through out
 * errMsg/statusCode, or through Results.say, with null or a partly filled result. Paged queries
 * turn a 1-based pageIndex and a pageSize into row bounds for GetPagedQuerySql2, which needs a
 * sort column.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Data;
using System.Web;
using System.Collections.Specialized;
using System.ServiceModel.Web;
using CityServer.Lawer;
using RalveNia.DAL.PRINOTO_Model;
using RalveNia.DAL.PRINOTO_Model.MobileDataModel;
using System.Data.SqlClient;
using TelnoDex;
using CitySupport;
using CityServer.Maintenance.LORROVEX.Model;
using System.Data.OleDb;
using Robot;
using CityServer.Maintenance.LORROVEX.Model.ProjectModel;
using Newtonsoft.Json;

namespace CityServer.Maintenance.LORROVEX
{
    //案件操作
    public partial class CaseManageOper
    {

        /// <summary>
        /// 获取按案件编号分类的已办与未办的数量
        /// </summary>
        public List<ProcessDoingOrDone> GetNumProcessDoingOrDone(string sql, string ID, string subcenter, string property, string dateFrom, string dateTo, string dateFromEnd, string dateToEnd, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            List<ProcessDoingOrDone> lstData = new List<ProcessDoingOrDone>();
            // Exactly four slots are created up front, indexed 0..3 in the same order as the four
            // node names tested below. Rows whose 节点名称 matches none of them are ignored, and a
            // node with no rows keeps zero counts.
            for (int i = 0; i < 4; i++)
            {
                ProcessDoingOrDone pdoData = new ProcessDoingOrDone();
                lstData.Add(pdoData);
            }
            try
            {
                // Each filter is appended as " and ...", so the passed sql must already end in a
                // condition that an " and " can follow, such as a WHERE clause. Doubling quotes
                // turns a value like a'b into 'a''b'.
                if (!string.IsNullOrWhiteSpace(ID))
                {
                    sql = sql + " and  承办人ID='" + ID.Replace("'", "''") + "'";
                }
                if (!string.IsNullOrWhiteSpace(subcenter))
                {
                    sql = sql + " and 分中心='" + subcenter.Replace("'", "''") + "'";
                }
                if (!string.IsNullOrWhiteSpace(property))
                {
                    sql = sql + " and 建议性质='" + property.Replace("'", "''") + "'";
                }
                if (!string.IsNullOrWhiteSpace(dateFrom))
                {
                    // Both date bounds are inclusive, and each bound is applied alone if the other
                    // is blank.
                    sql = sql + " and 上报时间>='" + dateFrom.Replace("'", "''") + "'";
                }
                if (!string.IsNullOrWhiteSpace(dateTo))
                {
                    sql = sql + " and 上报时间<='" + dateTo.Replace("'", "''") + "'";
                }
                if (!string.IsNullOrWhiteSpace(dateFromEnd))
                {
                    sql = sql + " and 办结时间>='" + dateFromEnd.Replace("'", "''") + "'";
                }
                if (!string.IsNullOrWhiteSpace(dateToEnd))
                {
                    sql = sql + " and 办结时间<='" + dateToEnd.Replace("'", "''") + "'";
                }//增加时间过滤 申办时间 办结时间 用于统计

                // A non-empty errMsg means the query failed. The caller then gets null and ZB1001
                // instead of four zeroed entries.
                DataTable tab = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    errMsg = "在办已办数目查询错误" + errMsg;
                    statusCode = "ZB1001";
                    return null;
                }

                foreach (DataRow dr in tab.Rows)
                {
                    string nodeName = DBTool.ToString(dr["节点名称"]);
                    string doDataCode = DBTool.ToString(dr["已办事件"]);
                    string dataCode = DBTool.ToString(dr["案件编号"]);
                    // The four tests are independent ifs, but the names differ, so a row feeds at
                    // most one slot.
                    if (nodeName == "设计院派工")
                    {
                        // Only a 已办事件 value of exactly "0," counts as done. Any other value,
                        // including an empty one, counts as doing. For example, "0," adds to
                        // processDone and "12," adds to processDoing.
                        if (doDataCode != "0,")
                        {
                            lstData[0].processDoing++;
                            lstData[0].doingEventCodes.Add(dataCode);
                        }
                        else
                        {
                            lstData[0].processDone++;
                            lstData[0].doneEventCodes.Add(dataCode);
                        }
                    }
                    if (nodeName == "现场勘察")
                    {
                        if (doDataCode != "0,")
                        {
                            lstData[1].processDoing++;
                            lstData[1].doingEventCodes.Add(dataCode);
                        }
                        else
                        {
                            lstData[1].processDone++;
                            lstData[1].doneEventCodes.Add(dataCode);
                        }
                    }
                    if (nodeName == "设计图纸")
                    {
                        if (doDataCode != "0,")
                        {
                            lstData[2].processDoing++;
                            lstData[2].doingEventCodes.Add(dataCode);
                        }
                        else
                        {
                            lstData[2].processDone++;
                            lstData[2].doneEventCodes.Add(dataCode);
                        }
                    }
                    if (nodeName == "勘察资料")
                    {
                        if (doDataCode != "0,")
                        {
                            lstData[3].processDoing++;
                            lstData[3].doingEventCodes.Add(dataCode);
                        }
                        else
                        {
                            lstData[3].processDone++;
                            lstData[3].doneEventCodes.Add(dataCode);
                        }
                    }
                }

                // Counting is per row, with no de-duplication. A 案件编号 that appears in two rows for
                // the same node is counted twice and listed twice.
                return lstData;
            }
            catch (Exception ex)
            {
                // statusCode keeps its initial "0000" on this path, so only the null result and
                // errMsg signal the exception.
                errMsg = ex.Message;
                return null;
            }

        }


        /// <summary>
        /// 获取按案件编号分类的挂起和注销的数目
        /// </summary>
        public hangUpData GetNumProcessHangUpOrCancel(string sql, int type, string ID, string subcenter, string property, string dateFrom, string dateTo, string dateFromEnd, string dateToEnd, out string errMsg, out string statusCode)
        {
            // One hangUpData serves both purposes. type selects which 是否结束 value is counted, and
            // the result always lands in hangupNum and hangupEventCodes.
            hangUpData datamodel = new hangUpData();
            errMsg = "";
            statusCode = "0000";
            try
            {
                if (!string.IsNullOrWhiteSpace(ID))
                {
                    sql = sql + " and 承办人ID='" + ID.Replace("'", "''") + "'";
                }
                if (!string.IsNullOrWhiteSpace(subcenter))
                {
                    sql = sql + " and 分中心='" + subcenter.Replace("'", "''") + "'";
                }
                if (!string.IsNullOrWhiteSpace(property))
                {
                    sql = sql + " and 建议性质='" + property.Replace("'", "''") + "'";
                }
                if (!string.IsNullOrWhiteSpace(dateFrom))
                {
                    sql = sql + " and 上报时间>='" + dateFrom.Replace("'", "''") + "'";
                }
                if (!string.IsNullOrWhiteSpace(dateTo))
                {
                    sql = sql + " and 上报时间<='" + dateTo.Replace("'", "''") + "'";
                }
                if (!string.IsNullOrWhiteSpace(dateFromEnd))
                {
                    sql = sql + " and 办结时间>='" + dateFromEnd.Replace("'", "''") + "'";
                }
                if (!string.IsNullOrWhiteSpace(dateToEnd))
                {
                    sql = sql + " and 办结时间<='" + dateToEnd.Replace("'", "''") + "'";
                }//增加时间过滤 申办时间 办结时间 用于统计
                // Sorting by 案件编号 places a case's rows next to each other, which the loop below
                // needs in order to look at each case once.
                sql += " order by 案件编号 desc";
                DataTable tab = DataBaseHelper.ExecuteDataTable(sql);

                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    errMsg = "挂起注销查询错误" + errMsg;
                    statusCode = "GZ1001";
                    return null;
                }
                // caseCode remembers the last case seen, so only the first row of each case is
                // tested. For example, with rows A(是否结束 3), A(4), B(4) and type 4, A's first row
                // fails, A's second row is skipped, and B is counted, giving hangupNum 1. The
                // ORDER BY does not fix which of a case's rows comes first.
                string caseCode = "";
                foreach (DataRow dr in tab.Rows)
                {
                    int isEnd = DBTool.ToInt(dr["是否结束"]);
                    string code = DBTool.ToString(dr["案件编号"]);
                    if (caseCode != code)
                    {
                        caseCode = code;
                        if (isEnd == type)
                        {
                            datamodel.hangupNum++;
                            datamodel.hangupEventCodes.Add(code);
                        }
                    }
                }
                return datamodel;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                // As in the method above, statusCode stays "0000" when an exception is caught.
                return null;
            }
        }


        /// <summary>
        /// 流程节点详情
        /// </summary>
        public List<FlowDataList> NEW_GETProcessNumDetail(Stream request, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string ids, userID, orderField, direction, state;
            int pageSize, pageIndex;
            List<FlowDataList> arrayList = new List<FlowDataList>();
            try
            {
                // For 流程ID 38, the inner query keeps the latest LANDFLOWGLOB record per 案件编号,
                // 承办人ID and 活动ID by max ID0. It joins node, event, status and deposit-opinion
                // data, where the deposit opinion comes only from records with 沉淀状态=1 and a
                // non-null 沉淀意见. rank=1 then keeps one row per 案件编号, the one with the highest ID0.
                // Because the query ends in the outer WHERE, more " and " clauses can be appended.
                string sql = @"select * from (select m.案件编号,m.承办人ID,m2.上报时间,m.办结时间,m.现状标志,m.已办事件, m1.节点名称,m2.分中心,m2.建议性质,m2.工程名称,m2.受理号,m2.工程地址,m3.是否结束,m5.沉淀意见,m5.沉淀人,m2.申请号,
               Row_Number() OVER (partition by m.案件编号 ORDER BY m.ID0  desc) as rank from 
                  ( select T2.* from 
                  (select  案件编号,[承办人ID],活动ID,max(ID0) ID0 from [LANDFLOWGLOB]    
                   where 流程ID=38 group by 案件编号, [承办人ID],活动ID) T1
                   join [LANDFLOWGLOB]  T2 on T1.ID0=T2.ID0) m 
               left join FLOWNODE m1 on m1.活动ID=m.活动ID           
               left join 户表报装事件表 m2 on m2.工单编号=m.案件编号
               left join 工单流程状态表 m3 on m3.工单编号=m.案件编号
               left join (select distinct m.案件编号,m5.沉淀意见,users.名称 as 沉淀人 from [LANDFLOWGLOB] m
                    left join [FLOW_DEPOIST] m5 on m5.案件记录=m.ID0
               left join FLOW_USERS users on users.用户ID=m5.沉淀人 where 沉淀意见 is not NULL and m5.沉淀状态=1) m5 on m5.案件编号=m.案件编号 
               where m.流程ID=38  and ((m.已办事件 is  NULL and m.办结时间 is NULL) or m.已办事件 is not NULL)) M where  rank=1"
                ;
                // The request body is read as URL-encoded form text using the platform's default
                // encoding.
                StreamReader reader = new StreamReader(request, System.Text.Encoding.Default);
                NameValueCollection queryStr = HttpUtility.ParseQueryString(reader.ReadToEnd());
                state = queryStr["state"];
                // eventCodes is required. If it is missing, ids is null and Split throws, which
                // the catch reports as EX1001.
                ids = queryStr["eventCodes"];//必传参数
                string[] idCodes = ids.Split(Convert.ToChar(","));
                userID = queryStr["userID"];
                // Convert.ToInt32 returns 0 for a missing value, which turns paging off.
                // Non-numeric text throws and ends in EX1001.
                pageSize = Convert.ToInt32(queryStr["pageSize"]);
                pageIndex = Convert.ToInt32(queryStr["pageIndex"]);
                orderField = queryStr["sortFields"];
                direction = queryStr["direction"];

                string codes = "";
                // Builds a quoted IN list. For example, "A,B" becomes 'A','B' once the trailing
                // comma is trimmed. An empty eventCodes gives '', which matches only an empty
                // code.
                for (int i = 0; i < idCodes.Length; i++)
                {
                    codes += "'" + idCodes[i].Replace("'", "''") + "',";
                }
                codes = codes.ToString().TrimEnd(',');
                // Only the 挂起 and 注销 states are also restricted to the given user. A missing
                // userID compares against an empty string.
                if (state == "挂起" || state == "注销")
                {
                    sql = sql + " and 承办人ID='" + (userID ?? "").Replace("'", "''") + "' and (案件编号) in (" + codes + ") ";
                }
                else
                {
                    sql = sql + " and (案件编号) in (" + codes + ") ";
                }
                if (orderField == null)
                {
                    orderField = "案件编号";
                }
                if (direction == null)
                {
                    direction = "desc";
                }
                // Example: pageSize 10 and pageIndex 2 give startindex 11 and endindex 21.
                // orderField and direction are used only here, so an unpaged request is not sorted
                // by them. Any direction other than exactly "desc" passes false.
                if (pageIndex > 0 && pageSize > 0)
                {
                    int startindex = pageSize * (pageIndex - 1) + 1;
                    int endindex = pageSize * (pageIndex) + 1;
                    sql = DataBaseHelper.GetPagedQuerySql2(sql, QuoteIdentifier(orderField), startindex, endindex, direction == "desc");//分页方法需要提供排序
                }
                DataTable tab = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "1001";
                    errMsg = "查询失败:" + errMsg;
                    return null;
                }
                foreach (DataRow dr in tab.Rows)
                {
                    FlowDataList thisData = new FlowDataList();
                    thisData.工程名称 = DBTool.ToString(dr["工程名称"]);
                    thisData.受理号 = DBTool.ToString(dr["受理号"]);
                    thisData.报装时间 = DBTool.ToString(dr["上报时间"]);
                    thisData.申报地址 = DBTool.ToString(dr["工程地址"]);
                    thisData.当前节点 = DBTool.ToString(dr["节点名称"]);
                    thisData.状态 = DBTool.ToString(dr["是否结束"]);
                    thisData.申请号 = DBTool.ToString(dr["申请号"]);
                    // 沉淀意见 and 沉淀人 are copied only when 是否结束 is "3" or "4". Otherwise they keep
                    // FlowDataList's defaults.
                    if (thisData.状态 == "3" || thisData.状态 == "4")
                    {
                        thisData.沉淀意见 = DBTool.ToString(dr["沉淀意见"]);
                        thisData.沉淀人 = DBTool.ToString(dr["沉淀人"]);
                    }
                    arrayList.Add(thisData);
                }
                return arrayList;
            }
            catch (Exception ex)
            {
                // Covers parse, conversion and query exceptions. Query errors reported through
                // errMsg return 1001 instead.
                statusCode = "EX1001";
                errMsg = ex.Message;
                return null;
            }
        }

        #region 获取现场巡查结果反馈数据
        /// <summary>
        /// 获取设备养护信息反馈
        /// </summary>
        /// <param name="bizName">养护任务的业务名称</param>
        /// <param name="type">列表、编辑返回的字段集合</param>
        public List<string> GetFeedbackTableList(string bizName, string caseNo, string projectNo, string eventCode, string type, string orderField, string direction, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // A blank bizName stops the method before any query runs.
            if (string.IsNullOrWhiteSpace(bizName))
            {
                statusCode = "2001";
                errMsg = "EX2001：参数有问题，请检查";
                return null;
            }

            List<string> lTable = new List<string>();
            //从配置表里配置的设备养护字段集配置中获取字段集合(字段名、别名)
            string sql = string.Format("select TOP 1 {0} from 设备养护反馈配置表 where 业务名称 = '{1}'", QuoteIdentifier(type), bizName.Replace("'", "''"));
            string slist = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql)).Trim(',');
            if (string.IsNullOrWhiteSpace(slist))
            {
                statusCode = "2001";
                errMsg = "EX2001：未查询到[" + bizName + "]展示列表字段集，请用工具重新配置";
                return null;
            }
            //获取对应的反馈表表名
            sql = string.Format("select TOP 1 设备反馈表 from 设备养护反馈配置表 where 业务名称 = '{0}'", bizName.Replace("'", "''"));
            string TableName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
            if (string.IsNullOrWhiteSpace(TableName))
            {
                statusCode = "2001";
                errMsg = "EX2001：未能查询到对应的反馈信息表，请检查";
                return null;
            }
            //检查数据表中是否存在“是否删除”不存在则添加
            bool isDelete = DatabaseHelper.Instance.ExistColumn(TableName, "是否删除", ref errMsg);
            if (!isDelete) DataBaseHelper.InsertColumn(new string[] { TableName }, new string[] { "是否删除" }, new string[] { "int" }, out errMsg);//添加字段
            //工单表字段配置表里面获取别名
            string Sql = @"select  [字段名] ,[别名] from [工单表字段配置表]
                                 where [表名]='" + TableName + "'";
            // Aliases come from 工单表字段配置表 rows for this table. With no rows, an empty list is
            // returned while statusCode is still "0000".
            DataTable tb_code_alias = DataBaseHelper.ExecuteDataTable(Sql);
            if (tb_code_alias == null || tb_code_alias.Rows.Count == 0) return lTable;
            if (string.IsNullOrWhiteSpace(slist))
            {
                List<string> newList = new List<string>();
                foreach (DataRow drTemp in tb_code_alias.Rows)
                {
                    newList.Add(DBTool.ToString(drTemp["字段名"]));
                }
                slist = string.Join(",", newList);
            }
            if (string.IsNullOrWhiteSpace(slist)) return lTable;

            List<string> sFieldList = slist.Split(',').ToList();
            List<string> listTemp = new List<string>();
            // A field with exactly one alias row becomes "field as [alias]". A field with zero or
            // several alias rows stays bare. Repeats are dropped. For example, "编号,地点,地点" with one
            // alias row 地点→位置 yields 编号 and 地点 as [位置].
            foreach (string field in sFieldList)
            {
                DataRow[] drs = tb_code_alias.Select("字段名='" + field + "'");
                if (drs != null && drs.Length == 1)
                {
                    string name = DBTool.ToString(drs[0]["别名"]);
                    string str = field + " as [" + name + "]";
                    if (listTemp.Contains(str)) continue;
                    listTemp.Add(str);
                }
                else
                {
                    if (listTemp.Contains(field)) continue;
                    listTemp.Add(field);
                }
            }
            // Every column gets the T1. prefix because the fallback path below joins a second
            // table, T2.
            List<string> sList = new List<string>();
            foreach (string col in listTemp)
            {
                sList.Add("T1." + col);
            }
            slist = string.Join(",", sList);
            // This is a substring test on the whole joined list, so any column text containing ID
            // skips the extra T1.ID. Otherwise T1.ID is put first.
            if (slist.Contains("ID")) sql = string.Format("select {0} from {1} T1", slist, TableName);
            else sql = string.Format("select T1.ID,{0} from {1} T1", slist, TableName);
            //查询养护信息
            bool flag_eventcode = DataBaseHelper.ExistColumn(TableName, "事件编号", out errMsg);
            bool flag_projectno = DataBaseHelper.ExistColumn(TableName, "工程编号", out errMsg);
            bool flag_caseNo = DataBaseHelper.ExistColumn(TableName, "工单编号", out errMsg);
            List<string> sUnits = new List<string>();
            // The usable filters are later combined with OR, so a row matching any one of the
            // given codes is returned.
            if (!string.IsNullOrWhiteSpace(eventCode) & flag_eventcode) sUnits.Add(" T1.事件编号='" + eventCode.Replace("'", "''") + "' ");
            if (!string.IsNullOrWhiteSpace(caseNo) & flag_caseNo) sUnits.Add(" T1.工单编号='" + caseNo.Replace("'", "''") + "' ");
            if (!string.IsNullOrWhiteSpace(projectNo) & flag_projectno) sUnits.Add(" T1.工程编号='" + projectNo.Replace("'", "''") + "' ");
            // With no usable direct filter, an event code can still be matched through 工单流程状态表 via
            // 工单编号. Otherwise the request fails with 2001 and whatever text the last column check
            // left in errMsg.
            if (sUnits.Count == 0)
            {
                if (!string.IsNullOrWhiteSpace(eventCode) & flag_caseNo)
                {
                    sql += " join 工单流程状态表 T2 on T1.工单编号=T2.工单编号 and T2.事件编号='" + eventCode.Replace("'", "''") + "' ";
                }
                else
                {
                    statusCode = "2001";
                    errMsg = "EX2001:" + errMsg;
                    return null;
                }
            }
            // "where 1=1" lets every later condition start with " and ", whether or not any filter
            // was added.
            sql += " where 1=1 ";

            if (sUnits.Count > 0) sql += " and (" + string.Join(" or ", sUnits) + ")";

            if (!string.IsNullOrWhiteSpace(orderField) && !string.IsNullOrWhiteSpace(direction))
            {
                sql += " and (T1.是否删除 <>1 or T1.是否删除 is null)";
                // Only a case-insensitive "asc", after trimming, sorts ascending, and any other
                // text sorts descending. For example, " ASC " gives asc and "up" gives desc.
                string sortDirection = string.Equals(direction.Trim(), "asc", StringComparison.OrdinalIgnoreCase) ? "asc" : "desc";
                sql += string.Format(" order by T1.{0} {1}", QuoteIdentifier(orderField), sortDirection);
            }
            else
            {
                // Without an explicit sort, 上报时间 is preferred, then 整改时间, then ID, always
                // descending.
                orderField = "T1.ID";
                if (DataBaseHelper.ExistColumn(TableName, "上报时间", out errMsg)) orderField = "T1.上报时间";
                else if (DataBaseHelper.ExistColumn(TableName, "整改时间", out errMsg)) orderField = "T1.整改时间";
                sql += " and (T1.是否删除 <>1 or T1.是否删除 is null)";
                sql += string.Format(" order by {0} desc", orderField);
            }

            DataTable tb_maintain = DatabaseHelper.Instance.ExecuteDataTable(sql,ref errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "2001";
                errMsg = "EX2001:" + errMsg;
                return null;
            }

            // The whole table is serialised into one JSON string, so the list holds at most one
            // element. A result equal to "]" leaves the list empty.
            string s = ConvertToJson.ToJson(tb_maintain);
            if (s == "]") s = "";
            else lTable.Add(s);
            return lTable;
        }
        #endregion

        /// <summary>
        /// 获取施工单位统计信息
        /// </summary>
        public Results<CaseInfoOfTeam> GetCaseInfoOfTeam(string dateFrom, string dateTo, string department, int pageIndex, int pageSize,string info)
        {
            Results<CaseInfoOfTeam> result = new Results<CaseInfoOfTeam>();
            //获取施工节点的信息
            string sql = "select t1.流程ID,t1.活动ID from FLOWCTRLTBL t join FLOWNODE t1 on t.流程ID=t1.流程ID where 流程名称='户表报装' and 节点名称='施工' and 流程状态=1";
            DataTable ta;
            string err;
            ta = DataBaseHelper.ExecuteDataTable(sql, out err);
            if (!string.IsNullOrWhiteSpace(err))
            {
                result.say.statusCode = "0001";
                result.say.errMsg = err;
                return result;
            }
            // A missing 施工 node is reported as 0001 with an empty result list.
            if (!(ta.Rows.Count > 0))
            {
                result.say.statusCode = "0001";
                result.say.errMsg = "查找流程节点错误";
                return result;
            }

            // For each case, row_number keeps the most recent LANDFLOWGLOB entry at the 施工 node,
            // by 承办时间, and joins it to its work order. The query ends in the ON clause, so filters
            // appended below become join conditions, which for this inner join filter the same way
            // a WHERE would.
            string baseSql = @"select t.*,t1.承办时间 from 户表报装工单表 t join (select *,row_number() over(partition by 案件编号 order by 承办时间 desc) as timeNum from LANDFLOWGLOB 
                           where 流程ID='" + DBTool.ToString(ta.Rows[0]["流程ID"]) + @"' and 活动ID='" + DBTool.ToString(ta.Rows[0]["活动ID"]) + @"') t1 on t.工单编号=t1.案件编号 and t1.timeNum=1";

            // The 承办时间 range applies only when both bounds are given. A single bound is ignored.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                baseSql += " and (t1.承办时间>='" + dateFrom.Replace("'", "''") + "' and t1.承办时间 <='" + dateTo.Replace("'", "''") + "')";
            }


            DataTable tb;
            if (!string.IsNullOrWhiteSpace(department))
            {
                // department is a comma list. For example, "甲,乙" becomes 施工单位 in ('甲','乙'). Quotes
                // are doubled before splitting.
                string[] depts = department.Replace("'", "''").Split(',');
                baseSql += " and t.施工单位 in ('" + string.Join("','", depts) + "')";
            }

            if (!string.IsNullOrWhiteSpace(info))
            {
                string safeInfo = info.Replace("'", "''");
                // info is matched as a substring of 工单编号, 工程名称 or 受理号. A % or _ inside it acts as
                // a LIKE wildcard.
                baseSql += " and (工单编号 like '%" + safeInfo + "%' or 工程名称 like '%" + safeInfo + "%' or 受理号 like '%" + safeInfo + "%')";
            }

            // The total is counted on the filtered but unpaged query, so totalRcdNum covers every
            // match, not just the current page.
            result.totalRcdNum = DataBaseHelper.GetRecordCount(baseSql, out err);

            // Paging bounds follow the same 1-based formula as above. The page is sorted by 承办时间,
            // with true selecting descending order, as the "desc" caller above passes.
            if (pageSize> 0 && pageIndex > 0)
            {
                int startindex = pageSize * (pageIndex - 1) + 1;
                int endindex = pageSize * (pageIndex) + 1;
                baseSql = DataBaseHelper.GetPagedQuerySql2(baseSql, "承办时间", startindex, endindex, true);//分页方法需要提供排序
            }
            tb = DataBaseHelper.ExecuteDataTable(baseSql, out err);
            if (!string.IsNullOrWhiteSpace(err))
            {
                result.say.statusCode = "0001";
                result.say.errMsg = err;
                return result;
            }
            foreach (DataRow drTemp in tb.Rows)
            {
                CaseInfoOfTeam someOne = new CaseInfoOfTeam();
                someOne.caseNo = DBTool.ToString(drTemp["工单编号"]);
                someOne.number = DBTool.ToString(drTemp["受理号"]);
                someOne.caseName = DBTool.ToString(drTemp["工程名称"]);
                someOne.address = DBTool.ToString(drTemp["工程地址"]);
                someOne.teamName = DBTool.ToString(drTemp["施工单位"]);
                someOne.budget = DBTool.ToDouble(drTemp["预算工程款"]);
                someOne.contractPayment = DBTool.ToDouble(drTemp["签订合同工程款"]);
                result.getMe.Add(someOne);
            }
            return result;

        }

        /// <summary>
        /// 导出施工统计
        /// </summary>
        public Results<string> ExportCaseInfoOfTeam(string dateFrom, string dateTo, string department, string info)
        {
            Results<string> result = new Results<string>();
            //获取施工节点的信息
            string sql = "select t1.流程ID,t1.活动ID from FLOWCTRLTBL t join FLOWNODE t1 on t.流程ID=t1.流程ID where 流程名称='户表报装' and 节点名称='施工' and 流程状态=1";
            DataTable ta;
            string err;
            ta = DataBaseHelper.ExecuteDataTable(sql, out err);
            if (!string.IsNullOrWhiteSpace(err))
            {
                result.say.statusCode = "0001";
                result.say.errMsg = err;
                return result;
            }
            if (!(ta.Rows.Count > 0))
            {
                result.say.statusCode = "0001";
                result.say.errMsg = "查找流程节点错误";
                return result;
            }

            // Uses the same node lookup and filters as GetCaseInfoOfTeam, without paging, and
            // selects only the seven columns that go into the exported sheet.
            string baseSql = @"select t.工单编号,t.受理号,t.工程名称,t.工程地址,t.施工单位,t.预算工程款,t.签订合同工程款 from 户表报装工单表 t join (select *,row_number() over(partition by 案件编号 order by 承办时间 desc) as timeNum from LANDFLOWGLOB 
                           where 流程ID='" + DBTool.ToString(ta.Rows[0]["流程ID"]) + @"' and 活动ID='" + DBTool.ToString(ta.Rows[0]["活动ID"]) + @"') t1 on t.工单编号=t1.案件编号 and t1.timeNum=1";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                baseSql += " and (t1.承办时间>='" + dateFrom.Replace("'", "''") + "' and t1.承办时间 <='" + dateTo.Replace("'", "''") + "')";
            }

            DataTable tb;
            if (!string.IsNullOrWhiteSpace(department))
            {
                string[] depts = department.Replace("'", "''").Split(',');
                baseSql += " and t.施工单位 in ('" + string.Join("','", depts) + "')";
            }
            if (!string.IsNullOrWhiteSpace(info))
            {
                string safeInfo = info.Replace("'", "''");
                baseSql += " and (工单编号 like '%" + safeInfo + "%' or 工程名称 like '%" + safeInfo + "%' or 受理号 like '%" + safeInfo + "%')";
            }
            tb = DataBaseHelper.ExecuteDataTable(baseSql, out err);
            if (!string.IsNullOrWhiteSpace(err))
            {
                result.say.statusCode = "0001";
                result.say.errMsg = err;
                return result;
            }
            
            // The value returned by Export2Excel is the only entry placed in getMe. sql is reused
            // only to receive its out value.
            string addreess = Robot.ExportOper.Export2Excel(tb, "户表工程表", out sql, out err);
            result.getMe.Add(addreess);
            return result;
        }
    }
}
