/*
 * These methods serve workflow case boxes and 户表报装 lookups, and each reports through
 * statusCode/errMsg out parameters, with "0000" for success. GetCaseOverviewBoxWithPaging takes
 * SQL from EventMethod, can narrow it to one 分中心 by joining against work-order numbers, counts and
 * pages it, then maps each row to a CaseItem with summary text, overtime data and delay data.
 * GetCurrentUserDoingBox_GL wraps EventManageOper's doing box and adds a hand-over flag and a
 * budget flag to each case. GetOverTimeCaseData computes on-time and overdue counts per user and
 * per node; two threads per node fill one shared dictionary, which is then summed into per-node
 * totals. The rest look up handlers, group meter statistics per project and re-run payment totals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lawer = CityServer.Lawer;
using Peldavia.MapGISCitySvr.Lawer;
using System.Threading;
using TelnoDex;
//using SoldeNex;
using DatabaseDAL;
using System.Data;
//using LORROVEX_CaseManage;
//using Peldavia.MapGisCity.WaterDataSvr;
//using Peldavia.MapGISCitySvr.CityInteface;
using Newtonsoft.Json;
using CityServer.Maintenance.LORROVEX.Model.ProjectModel;
//using Peldavia.MapGISCitySvr.MapGisExchange;
//using WFInterface;
//using Peldavia.CityWorkFlow.DataFormat;
//using PRINOTO_Model;
using CityServer.Lawer;

namespace CityServer.Maintenance.LORROVEX
{
    public partial class CaseManageOper
    {
        /// <summary>
        /// 消息盒子查询（增加筛选条件：分中心）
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
        /// <param name="subCenter">分中心</param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<CaseItem> GetCaseOverviewBoxWithPaging(
            int pageSize, int pageIndex, string sortFields, string direction, string sysType, string eventType,
            string businessType, string operType, string station, string eventState, string eventInfo,
            string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userId,
            string subCenter,
            out int totalNum, out string statusCode, out string errMsg
            )
        {
            // The outputs are set first, so the early return for empty SQL reports success with a
            // total of zero and an empty list.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<CaseItem> caseList = new List<CaseItem>();
            string queryStr = EventMethod.GetCaseOverviewBoxSqlV2(
                sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom,
                dateTo, flowName, flowNodeName, caseState, userId, "", "");
            if (string.IsNullOrEmpty(queryStr))
            {
                return caseList;
            }
            string whereSub = "";
            if (!string.IsNullOrWhiteSpace(subCenter))
            {
                // Single quotes are doubled because the 分中心 value is embedded in SQL string
                // literals.
                string safeSubCenter = subCenter.Replace("'", "''");
                // 户表报装 and 户表简易流程 each read only their own order table. Any other flow name, or
                // none, reads both through union all, because the case may belong to either table.
                if (!string.IsNullOrWhiteSpace(flowName))
                {
                    if (flowName.Equals("户表报装"))
                    {
                        whereSub = string.Format("select 工单编号 from 户表报装工单表 where 分中心='{0}'", safeSubCenter);
                    }
                    else if (flowName.Equals("户表简易流程"))
                    {
                        whereSub = string.Format("select 工单编号 from 户表简易流程工单表 where 分中心='{0}'", safeSubCenter);
                    }
                    else
                    {
                        whereSub = string.Format("select 工单编号 from 户表报装工单表 where 分中心='{0}'", safeSubCenter);
                        whereSub += " union all ";
                        whereSub += string.Format("select 工单编号 from 户表简易流程工单表 where 分中心='{0}'", safeSubCenter);
                    }
                }
                else
                {
                    whereSub = string.Format("select 工单编号 from 户表报装工单表 where 分中心='{0}'", safeSubCenter);
                    whereSub += " union all ";
                    whereSub += string.Format("select 工单编号 from 户表简易流程工单表 where 分中心='{0}'", safeSubCenter);
                }
                // The original query becomes the derived table M and is inner-joined to the
                // work-order numbers in N. Only cases whose order row names this 分中心 remain.
                queryStr = string.Format("select M.* from ({0})M join ({1})N on M.工单编号=N.工单编号", queryStr, whereSub);
            }
            // The count runs on the unpaged query, so totalNum covers every match, not just the
            // current page.
            totalNum = DataBaseHelper.GetRecordCount(queryStr, out errMsg);
            // Paging needs all three inputs. Example: pageSize 20, pageIndex 3 gives left 41 and
            // right 61, one past the page's last row number, 60. Only the exact string "desc"
            // gives a descending sort. If any input is missing, the whole result is returned.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int leftIndex = pageSize * (pageIndex - 1) + 1;
                int rightIndex = (pageSize * pageIndex) + 1;
                queryStr = DataBaseHelper.GetPagedQuerySql2(queryStr, sortFields, leftIndex, rightIndex, "desc" == direction);
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(queryStr, out errMsg);
            // On failure this method returns null, not an empty list, with status 1004. Callers
            // must handle both shapes.
            if (null == dt || "" != errMsg)
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            // The page's case numbers are gathered so that delay applications are queried once for
            // the whole page and then matched to each item further down.
            List<string> caseNoList = dt.AsEnumerable().Select(c => c.Field<string>("工单编号")).ToList();
            //查延期
            List<DelayInfo> delayInfoList = EventMethod.ApplyDelayQuery(caseNoList);
            //取得字段名
            Dictionary<string, List<string>> eventSumDic = new Dictionary<string, List<string>>();
            //转化为集合
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                CaseItem item = new CaseItem();
                item.CaseNo = DBTool.ToString(row["工单编号"]);
                item.EventCode = DBTool.ToString(row["事件编号"]);
                item.EventName = DBTool.ToString(row["事件名称"]);
                item.IsOver = DBTool.ToString(row["是否结束"]);
                item.EventState = DBTool.ToString(row["事件状态"]);
                item.Station = DBTool.ToString(row["处理站点"]);
                item.ReportTime = DBTool.ToDateString(row["上报时间"]);
                item.ReporterName = DBTool.ToString(row["上报人名称"]);
                item.ReporterDepart = DBTool.ToString(row["上报人部门"]);
                item.XY = DBTool.ToString(row["坐标位置"]);
                item.StepID = DBTool.ToString(row["ID0"]);
                item.FlowName = DBTool.ToString(row["流程名称"]);
                item.FlowID = DBTool.ToString(row["流程ID"]);
                item.ActiveID = DBTool.ToString(row["活动ID"]);
                //如果是查在办日志，只有当前人才能查出关注
                if (!string.IsNullOrWhiteSpace(userId))
                {
                    // The 关注 column is read only when a user is given; otherwise IsFav keeps its
                    // default.
                    item.IsFav = DBTool.ToInt(row["关注"]);
                }
                item.NextNodeID = "0";
                //当前节点名称
                item.ActiveName = DBTool.ToString(row["节点名称"]);
                item.UnderTakeTime = DBTool.ToDateString(row["承办时间"]);
                item.UnderTakeMan = DBTool.ToString(row["承办人"]);
                item.Direction = DBTool.ToString(row["移交方向"]);
                item.Opinion = DBTool.ToString(row["承办意见"]);
                item.BusinessType = DBTool.ToString(row["业务类型"]);
                item.caseState = DBTool.ToString(row["工单当前状态"]);
                //从字典中取值
                List<string> labels = new List<string>();
                if (!eventSumDic.ContainsKey(item.EventName))
                {
                    labels = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "");
                    eventSumDic.Add(item.EventName, labels);
                }
                else
                {
                    labels = eventSumDic[item.EventName];
                }
                // labels[0] is a comma-separated label list whose positions line up with the
                // columns 摘要0, 摘要1, and so on. Blank values are skipped. Summary joins values with
                // " — ", and SummaryDetail writes "label：value" followed by "&emsp;".
                string[] labs = labels[0].Split(',');
                for (int j = 0; j < labs.Length; j++)
                {
                    string sumValue = dt.Rows[i]["摘要" + j].ToString();
                    if (string.IsNullOrWhiteSpace(sumValue))
                    {
                        continue;
                    }
                    item.Summary += dt.Rows[i]["摘要" + j].ToString() + " — ";
                    //图上的需要带标签
                    item.SummaryDetail += labs[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                }
                //处理摘要和摘要详情
                int endIndex = item.SummaryDetail.Trim().LastIndexOf('&');
                // "&emsp;" is six characters long, so a tail of exactly that length after the last
                // '&' is the trailing separator, and it is cut. Example: "压力：0.3&emsp;" becomes
                // "压力：0.3".
                if (endIndex >= 0)
                {
                    //摘要详情拼接的时候会拼接上两个空格符号
                    if (item.SummaryDetail.Trim().Substring(endIndex).Length == 6)
                    {
                        item.SummaryDetail = item.SummaryDetail.Remove(endIndex).Trim();
                    }
                }
                //摘要最后一位是-表示没有摘要，那么摘要应该是空的
                endIndex = item.Summary.Trim().LastIndexOf('—');
                // Trimming turns the trailing " — " into "—", so a tail of length 1 is that
                // separator alone. Example: "A — B — " trims to "A — B —", and the cut leaves "A —
                // B".
                if (endIndex >= 0)
                {
                    //根据已拼接的字符串长度去掉错拼接上的空格符号
                    if (item.Summary.Trim().Substring(endIndex).Length == 1)
                    {
                        item.Summary = item.Summary.Remove(endIndex).Trim();
                    }
                }
                item.DoingPage = DBTool.ToString(row["办理页面"]);
                item.MobileDoingPage = DBTool.ToString(row["手持办理页面"]);
                item.CloseEvent = DBTool.ToInt(row["关闭事件"]);
                item.OperType = DBTool.ToString(row["操作类型"]);
                // OverTimeQuery runs once per row. Index 0 of its result is the overtime flag and
                // index 1 is the overtime text.
                List<string> overTimeAndOverTimeInfo = EventMethod.OverTimeQuery(item.EventCode, item.ActiveName);
                item.IsOverTime = overTimeAndOverTimeInfo[0];
                item.OverTimeInfo = overTimeAndOverTimeInfo[1];
                item.delayInfo = delayInfoList.Where(d => d.caseNo == item.CaseNo).ToList();
                // IsApplyDelay is "1" when at least one delay record from the page query carries
                // this case number.
                item.IsApplyDelay = item.delayInfo.Count > 0 ? "1" : "0";
                //设置最后阅读时间
                item.ReadCaseTime = GetReadCaseTime(item.CaseNo, item.ActiveName, "");
                item.BusinessCode = DBTool.ToString(row["业务编码"]);
                item.EventMainTable = DBTool.ToString(row["事件主表"]);
                item.FieldGroup = DBTool.ToString(row["字段集"]);
                item.SummaryField = DBTool.ToString(row["摘要字段"]);
                item.EventPurview = DBTool.ToString(row["事件权限"]);
                item.IsCreate = DBTool.ToString(row["是否发起"]);
                item.IsReport = DBTool.ToString(row["是否上报"]);
                caseList.Add(item);
            }
            return caseList;
        }

        //从流程表中拿到对应的办理人
        public List<string> GetDeptUser(string CaseNo, string value, out string statusCode, out string errMsg)
        {
            // The query returns the member names of type-2 groups. With a value, the group must be
            // named exactly that. Without one, the group name is "分区角色_" plus the 分中心 stored on
            // the case's 户表报装工单表 row.
            errMsg = "";
            statusCode = "0000";
            string dbSQL = "";
            List<string> returnV = new List<string>();
            if (string.IsNullOrEmpty(CaseNo))
            {
                errMsg = "传入参数有误！";
                statusCode = "1001";
                // A blank case number returns null with 1001, even though the case number is
                // unused when a value is given.
                return null;
            }

            dbSQL = @"select t2.名称 from FLOW_GROUPS t left join FLOW_USER_ROLE t1 on t.机构ID = t1.机构ID
                               left join FLOW_USERS t2 on t1.用户ID = t2.用户ID where t.类型 = 2 ";
            if (!string.IsNullOrEmpty(value))
            {
                dbSQL += " and t.名称 = '" + value.Replace("'", "''") + "'";
            }
            else
            {
                dbSQL = @"select t2.名称 from FLOW_GROUPS t left join FLOW_USER_ROLE t1 on t.机构ID = t1.机构ID
                               left join FLOW_USERS t2 on t1.用户ID = t2.用户ID where t.类型 = 2 and 
                               t.名称 = '分区角色_" + DBTool.ToString(DataBaseHelper.ExecuteScalar("select 分中心 from 户表报装工单表 where 工单编号 = '" + CaseNo.Replace("'", "''") + "'")).Replace("'", "''") + "'";
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(dbSQL, out errMsg);
            // A query error returns null with 1001, and errMsg holds the database message.
            if (errMsg != "")
            {
                statusCode = "1001";
                return null;
            }
            foreach (DataRow dr in dt.Rows)
            {
                returnV.Add(DBTool.ToString(dr["名称"]));
            }
            return returnV;
        }

        //获取节点办理者
        public List<string> GetFlowNodeUser(string CaseNo, string node, out string statusCode, out string errMsg)
        {
            errMsg = "";
            statusCode = "0000";
            string dbSQL = "";
            // The flow defaults to 户表报装; only the node 局部资料审核 is looked up in the 户表局部验收 flow.
            string flowName = "户表报装";
            List<string> returnV = new List<string>();
            if (string.IsNullOrEmpty(CaseNo) || string.IsNullOrEmpty(node))
            {
                errMsg = "传入参数有误！";
                statusCode = "1001";
                return null;
            }
            if (node == "局部资料审核")
            {
                flowName = "户表局部验收";
            }
            // Only completed records count (已办事件 not null), newest 承办时间 first.
            dbSQL = @"  select t3.名称 from LANDFLOWGLOB t left join FLOWCTRLTBL t1 on t.流程ID = t1.流程ID 
                                                    left join FLOWNODE t2 on t.活动ID = t2.活动ID 
                                                    left join FLOW_USERS t3 on t.承办人ID = t3.用户ID
                                                    where t1.流程名称 = '" + flowName + "' and t2.节点名称 = '" + node.Replace("'", "''") + "' and t.案件编号 = '" + CaseNo.Replace("'", "''") + "' and 已办事件 is not null order by t.承办时间 desc";
            DataTable dt = DataBaseHelper.ExecuteDataTable(dbSQL, out errMsg);
            if (errMsg != "")
            {
                statusCode = "1001";
                return null;
            }
            // With no match the list is empty rather than null. Otherwise it holds only the newest
            // handler's name.
            if (dt.Rows.Count <= 0)
            {
                return returnV;
            }
            returnV.Add(DBTool.ToString(dt.Rows[0]["名称"]));
            return returnV;
        }

        /// <summary>
        /// 查询户表报装工程信息
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<HBProjectInfo> QueryHBProjectInfo(string startTime, string endTime, out string statusCode, out string errMsg)
        {
            errMsg = "";
            statusCode = "0000";
            string dbSQL = "";
            // Both queries here use the "casedb" connection instead of the default one.
            string caseConn = ConnectionStringManager.GetConnString("casedb");
            List<HBProjectInfo> projectInfo = new List<HBProjectInfo>();

            //获取时间条件
            string timeSQL = "";
            // The time filter is applied only when both bounds are given. It goes inside the
            // subquery, so it limits which 户表_用户信息整合表 rows are counted, not which orders are
            // listed.
            if (!string.IsNullOrWhiteSpace(startTime) && !string.IsNullOrWhiteSpace(endTime))
            {
                timeSQL = string.Format(" and 挂接时间>='{0}' and 挂接时间<='{1}'", startTime.Replace("'", "''"), endTime.Replace("'", "''"));
            }
            //查询户表工程信息
            dbSQL = string.Format(
@"select 
	                                    works.工单编号 ,works.工程名称, works.工程区域, works.建议性质, works.受理号, works.分中心,
	                                    userInfo.表务类型,num 
                                    from 户表报装工单表  works, 
                                    (
	                                    select count(表务类型) num,表务类型,工单编号 
	                                    from 户表_用户信息整合表 
	                                    where (是否删除=0 or 是否删除 is null)
	                                    {0}
                                        group by 表务类型,工单编号
                                    ) userInfo 
                                    where userInfo.工单编号 = works.工单编号
                                    and (works.是否删除=0 or works.是否删除 is null) and works.分中心<>'桂林自来水公司' "
                                    ,timeSQL
                                );
            // Each result row is one order paired with one 表务类型 and that type's count. Rows with a
            // fixed 分中心 value, and deleted rows in either table, are excluded.
            DataTable dt = DataBaseHelper.ExecuteDataTable(dbSQL, caseConn, out errMsg);
            if (errMsg != "" || dt == null)
            {
                // On error an empty list is returned, not null, with status 1008.
                errMsg = "户表工程信息查询错误！" + errMsg;
                statusCode = "1008";
                return projectInfo;
            }
            foreach (DataRow row in dt.Rows)
            {
                string caseNo = DBTool.ToString(row["工单编号"]);
                // Rows are grouped by 工单编号: the first row of an order creates its entry, and every
                // row adds one type/count pair. Example: an order with rows (X, 3) and (Y, 1)
                // yields one HBProjectInfo holding two WaterMeterInfos.
                HBProjectInfo hbInfo = projectInfo.FirstOrDefault(p => p.工单编号 == caseNo);
                if (hbInfo == null)
                {
                    hbInfo = new HBProjectInfo();
                    hbInfo.工单编号 = caseNo;
                    hbInfo.工程名称 = DBTool.ToString(row["工程名称"]);
                    hbInfo.工程区域 = DBTool.ToString(row["工程区域"]);
                    hbInfo.建议性质 = DBTool.ToString(row["建议性质"]);
                    hbInfo.受理号 = DBTool.ToString(row["受理号"]);
                    hbInfo.分中心 = DBTool.ToString(row["分中心"]);
                    projectInfo.Add(hbInfo);
                }
                WaterMeterInfos waterInfo = new WaterMeterInfos();
                waterInfo.num = DBTool.ToInt(row["num"]);
                waterInfo.type = DBTool.ToString(row["表务类型"]);
                hbInfo.统计信息.Add(waterInfo);
            }
            return projectInfo;
        }

        /// <summary>
        /// 计算付费单的总金额
        /// </summary>
        /// <param name="errMsg"></param>
        /// <param name="statusCode"></param>
        public void PaySumMoney(out string errMsg,out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            string dbSQL = "";
            // Only rows whose 付费状态 is '已付费' are revisited.
            dbSQL = string.Format("select ID from 户表_用户付费信息表 where 付费状态='已付费'");
            PatrolInterface patr = new PatrolInterface();
            DataTable dt = DataBaseHelper.ExecuteDataTable(dbSQL, out errMsg);
            if(errMsg != "" || dt == null)
            {
                errMsg = "查询已付费ID出错:"+errMsg;
                statusCode = "1008";
                return;
            }
            bool retTrue = true;
            foreach(DataRow dr in dt.Rows)
            {
                // AfterTableEdit is rerun for each paid row, and statusCode and errMsg are
                // overwritten on every call. After a full pass they hold the last call's values;
                // an empty table leaves "0000".
                retTrue = patr.AfterTableEdit("户表_用户付费信息表", "ID", DBTool.ToString(dr["ID"]), null, "", out statusCode, out errMsg);

                // The first failure stops the loop with 1007, and the failing ID is named in the
                // message. Rows handled before it are not undone.
                if (!retTrue)
                {
                    errMsg = "ID为"+DBTool.ToString(dr["ID"]) + "的付费单在维护已收总金额与未收总金额时失败:"+ errMsg;
                    statusCode = "1007";
                    break;
                }
            }
        }


        #region 户表基于施工数智审核

        /// <summary>
        /// 获取消息盒子首页数据
        /// </summary>
        /// <param name="userID">用户id，必填</param>
        /// <param name="pageSize">当前页面工单数，分页参数，必填</param>
        /// <param name="pageIndex">页数，分页参数，必填</param>
        /// <param name="sortFields">排序字段，必填</param>
        /// <param name="direction">排序方向，必填</param>
        /// <param name="businessType">必填，来自eventBusinessConfig配置表</param>
        /// <param name="operType">选填，操作类型</param>
        /// <param name="eventState">选填，表示未办理中等等</param>
        /// <param name="flowName">非必</param>
        /// <param name="nodeName">非必，强烈建议</param>
        /// <param name="eventInfo">选，用于模糊搜索</param>
        /// <param name="dateFrom">选填，承办时间，起</param>
        /// <param name="dateTo">选填，承办时间，止</param>
        /// <param name="isReaded">选填，</param>
        /// <param name="isFav">选填，</param>
        /// <param name="totalNum">总共的数量</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <param name="sysType">业务类型</param>
        /// <returns></returns>
        public List<CaseItem_GL> GetCurrentUserDoingBox_GL(
                        string userID, int pageSize, int pageIndex, string sortFields, string direction, string sysType,
                        string businessType, string operType, string eventState, string flowName, string nodeName,
                        string eventInfo, string dateFrom, string dateTo, string isReaded,
                        string isFav, out int totalNum, out string statusCode, out string errMsg,
                        string caseStatus = ""
                        )
        {
            // This overload only reorders arguments: nodeName moves to the front, caseStatus sits
            // after eventState, and sysType goes last.
            return GetCurrentUserDoingBox_GL(nodeName, userID, pageSize, pageIndex, sortFields, direction, businessType, operType,
                                  eventState, caseStatus, flowName,
                                  eventInfo, dateFrom, dateTo, isReaded, isFav, out totalNum, out statusCode, out errMsg, sysType);
        }

        public List<CaseItem_GL> GetCurrentUserDoingBox_GL(string nodeName, string userID, int pageSize, int pageIndex, string sortFields, string direction,
                string businessType, string operType, string eventState, string caseStatus, string flowName,
                string eventInfo, string dateFrom, string dateTo, string isReaded,
                string isFav, out int totalNum, out string statusCode, out string errMsg,
                string sysType = "")
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<CaseItem> caseList = new List<CaseItem>();
            List<CaseItem_GL> caseList_GL = new List<CaseItem_GL>();
            EventManageOper eventManageO = new EventManageOper();
            // The count, status and message come from EventManageOper. This method adds per-case
            // data to whatever list it returns.
            caseList = eventManageO.GetCurrentUserDoingBox(nodeName, userID, pageSize, pageIndex, sortFields, direction, businessType, operType,
                                  eventState, caseStatus, flowName,
                                  eventInfo, dateFrom, dateTo, isReaded, isFav, out totalNum, out statusCode, out errMsg, sysType);

            //判断案件是否可以移交
            foreach (CaseItem item in caseList)
            {
                CaseItem_GL item_GL = new CaseItem_GL();
                // A null case number is treated as empty, so the lookup below simply matches
                // nothing.
                string safeCaseNo = (item.CaseNo ?? "").Replace("'", "''");
                // The query gives '否' when the case has more than one FLOWDOINGCASE row and the
                // highest FLOWNODE 序号 among them equals 20. Every other case gives '能'. It is
                // evaluated for the doing row that matches this item's active name.
                string isHandOver = CityServer.Lawer.DBTool.ToString(CityServer.Lawer.DataBaseHelper.ExecuteScalar(@"select  case when (select count(doing.活动名称) from FLOWDOINGCASE doing 
                                left join FLOWNODE node on doing.活动ID = node.活动ID
                                where 案件编号 = '" + safeCaseNo + @"')>1 and (select max(node.序号) from FLOWDOINGCASE doing 
                                left join FLOWNODE node on doing.活动ID = node.活动ID
                                where 案件编号 = '" + safeCaseNo + @"')=20 then '否'else '能' end as 能否移交
                                from FLOWDOINGCASE doing
                                left join FLOWNODE node on doing.活动ID = node.活动ID
                                where 案件编号 = '" + safeCaseNo + "' and doing.活动名称 = '" + (item.ActiveName ?? "").Replace("'", "''") + @"' ", out errMsg));
                // A failed lookup sets 1007 and names the case, but the loop goes on, and this
                // item is still added.
                if (errMsg != "")
                {
                    errMsg = item.CaseNo + "单子有问题:" + errMsg;
                    statusCode = "1007";
                }
                item_GL.ActiveID = item.ActiveID;
                item_GL.ActiveName = item.ActiveName;
                item_GL.BusinessCode = item.BusinessCode;
                item_GL.BusinessType = item.BusinessType;
                item_GL.CaseNo = item.CaseNo;
                item_GL.CaseNoExtend = item.CaseNoExtend;
                item_GL.caseState = item.caseState;
                item_GL.CloseEvent = item.CloseEvent;
                item_GL.delayInfo = item.delayInfo;
                item_GL.Direction = item.Direction;
                item_GL.DoingActiveNames = item.DoingActiveNames;
                item_GL.DoingPage = item.DoingPage;
                item_GL.DrawBack = item.DrawBack;
                item_GL.EventCode = item.EventCode;
                item_GL.EventMainTable = item.EventMainTable;
                item_GL.EventName = item.EventName;
                item_GL.EventPurview = item.EventPurview;
                item_GL.EventState = item.EventState;
                item_GL.FieldGroup = item.FieldGroup;
                item_GL.FinishTime = item.FinishTime;
                item_GL.FlowID = item.FlowID;
                item_GL.FlowMap = item.FlowMap;
                item_GL.FlowName = item.FlowName;
                item_GL.GeoArea = item.GeoArea;
                item_GL.GeoPath = item.GeoPath;
                item_GL.InterfaceConfig = item.InterfaceConfig;
                item_GL.IsApplyDelay = item.IsApplyDelay;
                item_GL.IsArrive = item.IsArrive;
                item_GL.IsCreate = item.IsCreate;
                item_GL.IsFav = item.IsFav;
                item_GL.IsFeedback = item.IsFeedback;
                item_GL.IsOver = item.IsOver;
                item_GL.IsOverTime = item.IsOverTime;
                item_GL.IsReport = item.IsReport;
                item_GL.LastFeedbackTime = item.LastFeedbackTime;
                item_GL.MobileDoingPage = item.MobileDoingPage;
                item_GL.NextNodeID = item.NextNodeID;
                item_GL.NextStepID = item.NodeType;
                item_GL.OperType = item.OperType;
                item_GL.Opinion = item.Opinion;
                item_GL.OverTimeID = item.OverTimeID;
                item_GL.OverTimeInfo = item.OverTimeInfo;
                item_GL.OverTimeSec = item.OverTimeSec;
                item_GL.PreUnderTakeMan = item.PreUnderTakeMan;
                item_GL.progress = item.progress;
                item_GL.ReadCaseTime = item.ReadCaseTime;
                item_GL.ReceivedState = item.ReceivedState;
                item_GL.ReporterDepart = item.ReporterDepart;
                item_GL.ReporterName = item.ReporterName;
                item_GL.ReportTime = item.ReportTime;
                item_GL.Station = item.Station;
                item_GL.StepID = item.StepID;
                item_GL.Summary = item.Summary;
                item_GL.SummaryDetail = item.SummaryDetail;
                item_GL.SummaryField = item.SummaryField;
                item_GL.UnderTakeMan = item.UnderTakeMan;
                item_GL.UnderTakeManID = item.UnderTakeManID;
                item_GL.UndertakeNodes = item.UndertakeNodes;
                item_GL.UnderTakeTime = item.UnderTakeTime;
                item_GL.XY = item.XY;
                item_GL.isHandOver = isHandOver;
                // An order whose 预算工程款 is greater than 30000 gets isDy set to true. At exactly
                // 30000, or with no amount, isDy is left as it was.
                string dbSQL = "select 预算工程款 from 户表报装工单表 where 工单编号 = '" + (item_GL.CaseNo ?? "").Replace("'", "''") + "'";
                double sumMon = CityServer.Lawer.DBTool.ToDouble(CityServer.Lawer.DataBaseHelper.ExecuteScalar(dbSQL));
                if (sumMon > 30000) item_GL.isDy = true;
                caseList_GL.Add(item_GL);
            }
            return caseList_GL;
        }

        /// <summary>
        /// 获取超期工单数据
        /// </summary>
        /// <param name="dbLabel"></param>
        /// <param name="role"></param>
        /// <param name="group"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="statuCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<OverTimeCaseModel> GetOverTimeCaseData( string dbLabel, string role, string group, string dateFrom, string dateTo,
            out string statuCode, out string errMsg)
        {
            statuCode = "0000";
            errMsg = "";
            string roleSQL = "";
            string caseSQL = "";
            string doingSQL = "";
            // The fixed list of node names controls both the keys of the totals dictionary and the
            // order of node entries in each user's result.
            string[] nodes = new string[] {
                "设计院派工",
                "二次加压确认",
                "现场勘察",
                "分中心项目审核",
                "经营科预算审核",
                "客服部合同审核",
                "中型合同审核",
                "大型合同审核",
                "通知缴费",
                "施工派工",
                "施工",
                "竣工资料审核",
                "用户结算",
                "二供验收",
                "管网测量审核",
                "项目验收",
                "工程结算",
                "财务结算",
            };
            // Each node gets two keys, node+"及时数" and node+"超期数", each with a list that the two
            // helper methods add to. The totals reported at the end are the sizes of these lists.
            Dictionary<string, List<string>> nodeAdDic = new Dictionary<string, List<string>>();
            foreach (string nodeName in nodes)
            {
                List<string> overtimeList = new List<string>();
                List<string> nomarlList = new List<string>();
                string overtimeName = nodeName + "及时数";
                string nomarlName = nodeName + "超期数";
                nodeAdDic.Add(overtimeName, overtimeList);
                nodeAdDic.Add(nomarlName, nomarlList);
            }
            roleSQL = @"select distinct t.用户ID,t.名称,t5.名称 as 部门名称 from FLOW_USERS t 
                     left join FLOW_USER_ROLE t1 on t.用户ID = t1.用户ID 
                     left join FLOW_GROUPS t2 on t1.机构ID = t2.机构ID 
                     left join (select t3.用户ID,t4.名称 from FLOW_USER_ROLE t3 left join FLOW_GROUPS t4 on t3.机构ID = t4.机构ID where t4.类型 = 1) t5 on t.用户ID = t5.用户ID
                     where 1=1 ";
            // A role containing a comma selects users from a fixed set of type-2 group names. Any
            // other role matches one type-2 group exactly, and a blank role applies no role
            // filter.
            if (!string.IsNullOrWhiteSpace(role))
            {
                if (role.IndexOf(',') > -1)
                {
                    roleSQL += @" and t2.类型 = 2 and t2.名称 in ('设计院派工','设计勘察','二次加压确认','图纸审核','分中心项目审核','经营科','客服部','领导合同审核',
                                        '通知缴费','施工派工','施工_技术员','施工','管网测量审核','二供验收','客服部财务结算')";
                }
                else
                {
                    roleSQL += " and t2.类型 = 2 and t2.名称 = '" + role.Replace("'", "''") + "'";
                }
            };
            if (!string.IsNullOrWhiteSpace(group))
            {
                // With a group given, the user list is intersected with the members of the type-1
                // group bearing that name. The department column then has to match that name for a
                // row to survive.
                roleSQL = "(" + roleSQL + ") Intersect (select distinct t.用户ID,t.名称,t2.名称 as 部门名称 from FLOW_USERS t left join FLOW_USER_ROLE t1 on t.用户ID = t1.用户ID left join FLOW_GROUPS t2 on t1.机构ID = t2.机构ID where t2.类型 = 1 and t2.名称 = '" + group.Replace("'", "''") + "')";
            };
            // The connection named by dbLabel is used for all three queries below.
            string conn = ConnectionStringManager.GetConnString(dbLabel);
            DataTable dtRole = DataBaseHelper.ExecuteDataTable(roleSQL, conn,out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statuCode = "1001";
                errMsg = "获取角色下用户失败:" + errMsg;
                return new List<OverTimeCaseModel>();
            }
            // caseSQL lists handled steps of the 户表报装 flow: 承办时间 must be set, 是否结束 must not be 4,
            // and deleted orders are excluded. doingSQL lists steps still in progress.
            caseSQL = @"select t1.受理号,t1.计划结束时间 as 施工计划结束时间,t1.预计设计完成时间, t.*,t3.节点名称 from LANDFLOWGLOB t 
                     left join 户表报装工单表 t1 on t.案件编号 = t1.工单编号 
                     left join FLOWCTRLTBL t2 on t.流程ID = t2.流程ID 
                     left join FLOWNODE t3 on t.活动ID = t3.活动ID 
                     left join 工单流程状态表 t4 on t.案件编号 = t4.工单编号 
                     where t2.流程名称 = '户表报装' 
                     and t.承办时间 is not null and t4.是否结束 <> 4 and (t1.是否删除 <> 1 or t1.是否删除 is null)";
            doingSQL = @"select t.*,t1.受理号,t1.计划结束时间 as 施工计划结束时间,t1.预计设计完成时间 from FLOWDOINGCASE t left join 户表报装工单表 t1 on t.案件编号 = t1.工单编号
                            where 流程名称 = '户表报装' and (t1.是否删除 <> 1 or t1.是否删除 is null) ";
            // The date range is applied only when both ends are given, as an inclusive BETWEEN on
            // 承办时间 in both queries.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                caseSQL += " and t.承办时间 BETWEEN '" + dateFrom.Replace("'", "''") + "' and '" + dateTo.Replace("'", "''") + "'";
                doingSQL += " and t.承办时间 BETWEEN '" + dateFrom.Replace("'", "''") + "' and '" + dateTo.Replace("'", "''") + "'";
            }
            DataTable dtCase = DataBaseHelper.ExecuteDataTable(caseSQL, conn, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statuCode = "1001";
                 errMsg = "获取工单办理数量失败："+errMsg;
                return new List<OverTimeCaseModel>();
            }
            DataTable dtDoing = DataBaseHelper.ExecuteDataTable(doingSQL, conn, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statuCode = "1001";
                errMsg = "获取在办工单失败：" + errMsg;
                return new List<OverTimeCaseModel>();
            }
            // All users go into one OverTimeCaseModel, which is returned as the only element of
            // the list.
            OverTimeCaseModel result = new OverTimeCaseModel();
            List<OverTimeCaseModel> returnV = new List<OverTimeCaseModel>();
            foreach (DataRow row in dtRole.Rows)
            {
                OverTimeCase info = new OverTimeCase();
                info.userID = DBTool.ToString(row["用户ID"]);
                info.userName = DBTool.ToString(row["名称"]);
                info.deptName = DBTool.ToString(row["部门名称"]);
                foreach (string node in nodes)
                {
                    nodesHandleNub nodeOvertime = new nodesHandleNub();
                    nodeOvertime.name = node + "及时数";
                    nodesHandleNub nodeNormal = new nodesHandleNub();
                    nodeNormal.name = node + "超期数";
                    // For each node, two threads compute the on-time and the overdue entries from
                    // the shared tables and the shared nodeAdDic. Both are joined before the
                    // entries are added, so each node adds 及时数 first, then 超期数. The foreach
                    // variable is a fresh copy each iteration, so each lambda sees its own node.
                    Thread t1 = new Thread(() => {
                        nodeOvertime.node = GetFlowNodeHandleOnTimeNub(info.userID, node, dtCase, nodeAdDic);
                    });
                    Thread t2 = new Thread(() => {
                        nodeNormal.node = GetFlowNodeHandleOverTimeNub(info.userID, node, dtCase, dtDoing, nodeAdDic);
                    });
                    t1.Start();
                    t2.Start();
                    t1.Join();
                    t2.Join();
                    info.nodes.Add(nodeOvertime);
                    info.nodes.Add(nodeNormal);
                }
                result.list.Add(info);
            }
            // Each key's total is the number of entries its list collected across all users.
            foreach (KeyValuePair<string, List<string>> item in nodeAdDic)
            {
                TableValue ele = new TableValue();
                ele.FieldName = item.Key;
                ele.FieldValue = item.Value.Count.ToString();
                result.nodeTotal.Add(ele);
            }
            returnV.Add(result);
            return returnV;
        }
        #endregion
    }
}
