/*
 * Builds the valve views and the personal to-do box for workflow cases. GetValveOrderInfo and
 * GetValveNotifyInfo read 阀门开关信息表 for one event: the first returns a filtered, ordered list, and
 * the second returns a sentence with the total, open and closed counts to check before hand-over.
 * GetCurrentUserDoingBox takes the base to-do SQL from EventMethod and wraps it in layers for read
 * state, follow marks, deadlines and time-record counts. It counts the result, pages it, and turns
 * each row into a CaseItem, calling workflow helpers per row for the next node, node type, summary
 * labels, overtime data and read time.
 */
using CityWorkFlow.Module;
using MelveTec.EgovInterface;
using MelveTec.WorkFlowModel.Entity;
using Robot;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using TelnoDex;

namespace PelraRel
{
    public partial class ProjectManageOper
    {
        /// <summary>
        /// Single quotes are doubled before the values go into the SQL. When info is given, it is
        /// matched as a substring of 位置, 开阀描述 or 关阀描述, and the results are ordered by 阀门编号
        /// ascending.
        /// </summary>
        public List<ValveModel> GetValveOrderInfo(string eventCode,string info,out string statusCode,out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // A blank event code is rejected before any query runs, because without it the filter
            // would not limit the rows to one event.
            if ( string.IsNullOrWhiteSpace(eventCode))
            {
                statusCode = "1004";
                errMsg = "EX1004：事件编号不能为空";
                return null;
            }
            string sql = string.Format( "select * from dbo.阀门开关信息表 where 事件编号 = '{0}' ", eventCode.Replace("'", "''"));

            if (!string.IsNullOrWhiteSpace(info))
            {
                sql += string.Format(" and (位置 like '%{0}%' or 开阀描述 like '%{0}%' or 关阀描述 like '%{0}%')", info.Replace("'", "''"));
            }

            sql += " order by 阀门编号 ASC";

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // A failed query and an event with no valves both return null. statusCode stays "0000"
            // in both cases, and only errMsg carries the driver's message.
            if (dt == null || dt.Rows.Count < 1)
            {
                return null;
            }

            List<ValveModel> lstValve = new List<ValveModel>();
            foreach (DataRow dr in dt.Rows)
            {
                ValveModel valve = new ValveModel();
                valve.ID = DBTool.ToInt(dr["ID"]);
                valve.事件编号 = DBTool.ToString(dr["事件编号"]);
                valve.工单编号 = DBTool.ToString(dr["工单编号"]);
                valve.编号 = DBTool.ToString(dr["阀门编号"]);
                valve.GIS图层 = DBTool.ToString(dr["GIS图层"]);
                valve.坐标 = DBTool.ToString(dr["坐标"]);
                valve.设备规格 = DBTool.ToString(dr["设备规格"]);
                valve.位置 = DBTool.ToString(dr["位置"]);
                valve.开关状态 = DBTool.ToString(dr["开关状态"]);
                valve.关阀人 = DBTool.ToString(dr["关阀人"]);
                valve.关阀时间 = DBTool.ToDateString(dr["关阀时间"]);
                valve.关阀图片 = DBTool.ToString(dr["关阀图片"]);
                valve.关阀描述 = DBTool.ToString(dr["关阀描述"]);
                valve.开阀人 = DBTool.ToString(dr["开阀人"]);
                valve.开阀时间 = DBTool.ToDateString(dr["开阀时间"]);
                valve.开阀图片 = DBTool.ToString(dr["开阀图片"]);
                valve.开阀描述 = DBTool.ToString(dr["开阀描述"]);
                
                lstValve.Add( valve );
            }

            return lstValve;
        }

        /// <summary>
        /// Runs three counts over the same event: valves marked 开, valves marked 关, and all valves.
        /// For example, 5 valves with 3 open and 1 closed report 5, 3 and 1. Open plus closed can
        /// be smaller than the total when 开关状态 holds another value or is empty. Count errors go
        /// into strErr and are not returned.
        /// </summary>
        public string GetValveNotifyInfo( string eventCode)
        {
            string strErr = "";
            string safeCode = (eventCode ?? "").Replace("'", "''");
            string sql = " select * from 阀门开关信息表 where 事件编号 = '" + safeCode + "' and 开关状态 = '" + "开" + "'";
            int recoredCountModel1 = DBTool.ToInt(DatabaseHelper.Instance.GetRecordCount(sql, ref strErr));

            sql = " select * from 阀门开关信息表 where 事件编号 = '" + safeCode + "' and 开关状态 = '" + "关" + "'";
            int recoredCountModel2 = DBTool.ToInt(DatabaseHelper.Instance.GetRecordCount(sql, ref strErr));

            sql = " select * from 阀门开关信息表 where 事件编号 = '" + safeCode + "'";
            int recoredCountModel = DBTool.ToInt(DatabaseHelper.Instance.GetRecordCount(sql, ref strErr));

            
            return "该事件一共关联"+ recoredCountModel+"个阀门，当前开启状态有" + recoredCountModel1 + "个，关闭状态有" + recoredCountModel2 + "个；请先核查阀门状态，再进行工单移交。";
        }
        public List<CaseItem> GetCurrentUserDoingBox(string nodeName, string userID, int pageSize, int pageIndex, string sortFields, string direction,
    string sysType, string businessType, string operType, string eventState, string flowName, string eventInfo, string dateFrom, string dateTo, string isReaded, string isFav, string isOverTime, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            List<CaseItem> lstCase = new List<CaseItem>();

            // 查询待办数据sql
            string sqlcase = EventMethod.GetDoingBoxSqlByNodeName(userID, sysType, businessType, operType, eventState,flowName, eventInfo, dateFrom, dateTo, nodeName, isFav,"");
            // When isReaded is set, the query is wrapped and left-joined to this user's history of
            // hand-overs with 移交方向 0, grouped per case and node. "1" keeps the cases that have
            // such history and "0" keeps the ones without it. Any other non-empty value adds the
            // join but filters nothing.
            if (!string.IsNullOrEmpty(isReaded))
            {
                string userName = WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));
                sqlcase = "SELECT T.* FROM (" +
                    sqlcase +
                    ") T LEFT JOIN (SELECT 工单编号,节点名称 FROM 工单历史操作记录表 WHERE 操作人名称='" + (userName ?? "").Replace("'", "''") + "' AND 移交方向=0 GROUP BY 工单编号,节点名称) H ON H.工单编号 = T.案件编号 AND H.节点名称 = T.活动名称";
                if (isReaded == "1")
                {
                    sqlcase += " WHERE H.工单编号 IS NOT NULL";
                }
                else if (isReaded == "0")
                {
                    sqlcase += " WHERE H.工单编号 IS NULL";
                }
            }
            // 加上关注标记
            sqlcase = string.Format(@"select distinct T.*,CASE when t1.ID is null then '0' else '1' end as isfav, N.ID, N.预计完成时间 from ({0}) T
                                      left join 工单用户关注表 t1 on t1.工单编号=T.案件编号 and t1.用户ID={1}
                                      left join (select  timeRec.*, timeSet.流程名称, timeSet.规则名称, timeSet.开始节点, 
						    timeSet.结束节点, timeSet.默认时限, timeSet.时限对应字段
						    from 工单时限记录表 timeRec
						    left join 工单时限规则配置表 timeSet on timeRec.规则ID = timeSet.ID
						    where 1= 1 ) N on N.工单编号 = T.案件编号 and N.结束节点 = T.活动名称", sqlcase, DBTool.ToInt(userID));

            // Wrapping once more makes the computed isfav column a plain column, so the filters
            // below can refer to it in WHERE.
            sqlcase = string.Format("select * from ({0}) T where 1=1 ", sqlcase);
            // 加上筛选条件：只看我关注的、只看我超时的
            if (!string.IsNullOrWhiteSpace(isFav))
            {
                sqlcase += string.Format(" and T.isfav='{0}'", isFav.Replace("'", "''"));
            }
            // "1" keeps the cases with a deadline record whose 预计完成时间 has passed. Any other
            // non-empty value keeps the cases with no deadline or a future one. A deadline exactly
            // equal to GETDATE() matches neither.
            if (!string.IsNullOrWhiteSpace(isOverTime))
            {
                if (isOverTime == "1")
                {
                    sqlcase += string.Format(" and (T.ID is not null and T.ID <> '' and T.预计完成时间 < GETDATE())");
                }
                else
                {
                    sqlcase += string.Format(" and (T.预计完成时间 is null or T.预计完成时间 > GETDATE())");
                }
            }

            // 时限记录 counts all deadline records for the case. It is added here so that the row loop
            // calls OverTimeQuery only for cases that have at least one.
            sqlcase = string.Format("select distinct *,(select COUNT(*) from dbo.工单时限记录表 r where T1.案件编号 = r.工单编号) as 时限记录 from ({0}) T1", sqlcase);

            totalNum = DatabaseHelper.Instance.GetRecordCount(sqlcase, ref errMsg);

            // 添加排序、分页selectsql
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Page bounds follow the same formula as the completion-drawing list. For example,
                // pageSize 10 and pageIndex 2 give 11 and 21.
                int lowerBound = pageSize * (pageIndex - 1) + 1;
                int upperBound = pageSize * pageIndex + 1;
                sqlcase = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sqlcase, sortFields, lowerBound, upperBound, direction == "desc");
            }
            DataTable dataTableCase = DatabaseHelper.Instance.ExecuteDataTable(sqlcase, out errMsg);
            if (dataTableCase == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败"+ errMsg;
                return null;
            }

            // 数据库表中，一种业务类型对应同一组摘要字段即一组中文名(因为：工单事件配置表 的摘要字段配置，同一业务类型中，多个事件名称对应同一组摘要字段)，但是字段顺序可能不同，这里分组查询摘要数据
            Dictionary<string, List<string>> 事件名_中文名_Dic = new Dictionary<string, List<string>>();
            // Each row becomes one CaseItem. The dictionary above caches the summary labels per
            // event name, but only for this call.
            for (int i = 0; i < dataTableCase.Rows.Count; i++)
            {
                DataRow dtrow = dataTableCase.Rows[i];
                CaseItem caseItem = new CaseItem();

                caseItem.CaseNo = DBTool.ToString(dtrow["案件编号"]);
                caseItem.EventCode = DBTool.ToString(dtrow["事件编号"]);
                caseItem.EventName = DBTool.ToString(dtrow["事件名称"]);
                caseItem.EventState = DBTool.ToString(dtrow["事件状态"]);
                caseItem.Station = DBTool.ToString(dtrow["处理站点"]);
                caseItem.ReportTime = DBTool.ToDateString(dtrow["上报时间"]);
                caseItem.ReporterName = DBTool.ToString(dtrow["上报人名称"]);
                caseItem.ReporterDepart = DBTool.ToString(dtrow["上报人部门"]);
                
                caseItem.StepID = DBTool.ToString(dtrow["ID0"]);
                caseItem.FlowName = DBTool.ToString(dtrow["流程名称"]);
                caseItem.FlowID = DBTool.ToString(dtrow["流程ID"]);
                caseItem.ActiveID = DBTool.ToString(dtrow["活动ID"]);
                caseItem.XY = DBTool.ToString(dtrow["坐标位置"]);
                caseItem.GeoPath = Convert.ToString(dataTableCase.Rows[i]["路径位置"]);
                caseItem.GeoArea = Convert.ToString(dataTableCase.Rows[i]["区域位置"]);

                // An empty value counts as "0" and "1" gives 1. "-1" leaves IsArrive at its
                // default, and any other value gives 0. 是否已反馈 follows the same rule, but a
                // positive 工单是否反馈 later forces IsFeedback to 1.
                string tmpStr = Convert.ToString(dataTableCase.Rows[i]["是否已到位"]);
                if (string.IsNullOrEmpty(tmpStr)) tmpStr = "0";
                if (tmpStr != "-1")
                    caseItem.IsArrive = tmpStr == "1" ? 1 : 0;
                tmpStr = Convert.ToString(dataTableCase.Rows[i]["是否已反馈"]);
                if (string.IsNullOrEmpty(tmpStr)) tmpStr = "0";
                if (tmpStr != "-1")
                    caseItem.IsFeedback = tmpStr == "1" ? 1 : 0;
                MwFlowNode[] nextNodes = FlowManage.GetNextActives(Convert.ToInt64(caseItem.ActiveID));
                // Only the first following node is kept, and a null result from the flow manager
                // records "0".
                caseItem.NextNodeID = nextNodes == null ? "0" : nextNodes[0].ID.ToString();
                caseItem.ActiveName = DBTool.ToString(dtrow["活动名称"]);
                caseItem.UnderTakeTime = DBTool.ToDateString(dtrow["承办时间"]);
                caseItem.UnderTakeManID = DBTool.ToString(dtrow["承办人ID"]);
                caseItem.UnderTakeMan = DBTool.ToString(dtrow["承办人"]);
                caseItem.PreUnderTakeMan = DBTool.ToString(dtrow["前承办人"]);
                caseItem.Direction = DBTool.ToString(dtrow["移交方向"]);
                caseItem.Opinion = DBTool.ToString(dtrow["承办意见"]);
                caseItem.BusinessType = DBTool.ToString(dtrow["业务类型"]);
                caseItem.IsFav = DBTool.ToInt(dtrow["关注"]);
                // 如果有案卷反馈信息，则该环节的节点状态为已反馈
                if (DBTool.ToInt(dtrow["工单是否反馈"]) > 0)
                {
                    caseItem.IsFeedback = 1;
                }
                caseItem.NodeType = DBTool.ToString(FlowMethod.GetFlowNodeType(caseItem.FlowName, caseItem.ActiveName));

                List<string> lstDesc = new List<string>();
                if (!事件名_中文名_Dic.ContainsKey(caseItem.EventName))
                {
                    lstDesc = EventMethod.GetSummaryFieldName(caseItem.BusinessType, caseItem.EventName, "");
                    事件名_中文名_Dic.Add(caseItem.EventName, lstDesc);
                }
                else
                {
                    lstDesc = 事件名_中文名_Dic[caseItem.EventName];
                }
                // lstDesc[0] holds the comma-separated labels, and label j pairs with column 摘要j.
                // Empty values are skipped. For example, labels "地址,电话" with 摘要0 "X" and an empty
                // 摘要1 give Summary "X — " and SummaryDetail "地址：X&emsp;".
                string[] split = lstDesc[0].Split(',');
                for (int j = 0; j < split.Length; j++)
                {
                    string strvalue = dataTableCase.Rows[i]["摘要" + j].ToString();
                    if (string.IsNullOrWhiteSpace(strvalue))
                    {
                        continue;
                    }
                    caseItem.Summary += dataTableCase.Rows[i]["摘要" + j].ToString() + " — ";
                    caseItem.SummaryDetail += split[j] + "：" + dataTableCase.Rows[i]["摘要" + j].ToString() + "&emsp;";
                }

                // 去掉最后的几个特殊符号
                int index = caseItem.SummaryDetail.Trim().LastIndexOf('&');
                // The trailing separator "&emsp;" is six characters long, so a six-character tail
                // after the last '&' is cut. For Summary, trimming "X — " leaves "X —", whose last
                // '—' has a tail of length 1 and is removed, leaving "X".
                if (index >= 0)
                {
                    if (caseItem.SummaryDetail.Trim().Substring(index).Length == 6)
                    {
                        caseItem.SummaryDetail = caseItem.SummaryDetail.Remove(index).Trim();
                    }     
                }
                index = caseItem.Summary.Trim().LastIndexOf('—');
                if (index >= 0)
                {
                    if (caseItem.Summary.Trim().Substring(index).Length == 1)
                    {
                        caseItem.Summary = caseItem.Summary.Remove(index).Trim();
                    }
                }
                caseItem.DoingPage = DBTool.ToString(dtrow["办理页面"]);
                caseItem.MobileDoingPage = DBTool.ToString(dtrow["手持办理页面"]);
                caseItem.CloseEvent = DBTool.ToInt(dtrow["关闭事件"]);
                caseItem.OperType = DBTool.ToString(dtrow["操作类型"]);
                // The three returned entries are used in order as the overtime flag, the overtime
                // text and the overtime record ID.
                if (DBTool.ToInt(dtrow["时限记录"]) > 0)
                {
                    List<string> lstTime = EventMethod.OverTimeQuery(caseItem.CaseNo, caseItem.ActiveName);
                    caseItem.IsOverTime = lstTime[0];
                    caseItem.OverTimeInfo = lstTime[1];
                    caseItem.OverTimeID = lstTime[2];
                }
                caseItem.BusinessCode = DBTool.ToString(dtrow["业务编码"]);
                caseItem.EventMainTable = DBTool.ToString(dtrow["事件主表"]);
                caseItem.FieldGroup = DBTool.ToString(dtrow["字段集"]);
                caseItem.SummaryField = DBTool.ToString(dtrow["摘要字段"]);
                caseItem.EventPurview = DBTool.ToString(dtrow["事件权限"]);
                caseItem.IsCreate = DBTool.ToString(dtrow["是否发起"]);
                caseItem.IsReport = DBTool.ToString(dtrow["是否上报"]);
                caseItem.InterfaceConfig = DBTool.ToString(dtrow["接口配置"]);
                // The read time is looked up separately for each row, by case, activity and user.
                caseItem.ReadCaseTime = GetReadCaseTime(caseItem.CaseNo, caseItem.ActiveName, userID);
                caseItem.CaseNoExtend = DBTool.ToString(dtrow["客服工单编号"]);

                lstCase.Add(caseItem);
            }

            return lstCase;
        }

        /// <summary>
        /// Maps each project field to the tables that keep their own copy of it. For example, 竣工图
        /// and 竣工图编号 are listed under 户表报装申请 and GIS更新工单表, the same pair that
        /// CompletionFigureInfoSync writes. The dictionary is static and shared by every instance.
        /// </summary>
        private static Dictionary<string, List<string>> allNeedSyncDic = new Dictionary<string, List<string>>()
        {
            {"工程名称", new List<string> {"户表报装申请", "户表报装资料录入"}},
            {"工程地址", new List<string> {"户表报装申请", "户表报装资料录入"}},
            {"工程区域", new List<string> {"户表报装申请", "户表报装勘察设计表"}},
            {"用水押金", new List<string> {"户表报装申请", "户表报装预算表", "户表报装资料录入"}},
            {"消防预付款", new List<string> {"户表报装申请", "户表报装预算表", "户表报装资料录入"}},
            {"设计图", new List<string> {"户表报装申请", "户表报装勘察设计表", "GIS更新工单表"}},
            {"设计图编号",new List<string> {"户表报装申请", "户表报装勘察设计表", "GIS更新工单表"}},
            {"竣工图", new List<string> {"户表报装申请", "GIS更新工单表"}},
            {"竣工图编号", new List<string> {"户表报装申请", "GIS更新工单表"}},
        };
    }
}
