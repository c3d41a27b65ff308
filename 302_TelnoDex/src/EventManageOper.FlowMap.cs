/*
 * Reads work-order event and flow configuration through Robot.DatabaseHelper and turns the rows
 * into client data objects, reporting the outcome through out status codes where "0000" means
 * success. GetFlowCenterDataAppointEventName lists the reporting entry points configured for one
 * event name, with a built-in record for "GIS属性上报". GetFlowMapDataForCaseNo builds a diagram for
 * one case in a fixed order: done nodes, then doing nodes, then, on request, nodes not yet
 * reached. It then links consecutive nodes with routes. BindEventFeedBackData stamps an event's
 * code onto feedback rows, and the two private helpers quote table names and value lists for the
 * SQL it builds.
 */
using Robot;
using System;
using System.Data;
using System.Collections.Generic;

namespace TelnoDex
{
    public partial class EventManageOper
    {
        /// <summary>
        /// 获取事件列表
        /// </summary>
        /// <param name="eventName">事件名称</param>
        /// <param name="strStatusCode">状态码</param>
        /// <param name="strErrMsg">错误信息</param>
        /// <param name="eventType">事件类型</param>
        /// <returns></returns>
        public List<FlowCenterData> GetFlowCenterDataAppointEventName(string eventName, string eventType, out string strStatusCode, out string strErrMsg)
        {
            // Starts at "1003" so every early return reports failure; only the two success paths
            // change it to "0000".
            strStatusCode = "1003";
            strErrMsg = "";


            // Every return path gives back this list, so callers get an empty list rather than
            // null when nothing matches.
            List<FlowCenterData> flowCenterDatas = new List<FlowCenterData>();
            if (string.IsNullOrWhiteSpace(eventName))
            {
                strErrMsg = "事件名不能为空";
                return flowCenterDatas;
            }

            string strSql = "";
            // Builds one filter fragment that is appended to all three UNION branches; the type is
            // optional, so type "A" with name "B" gives " and eventConf.业务类型='A' and
            // eventConf.事件名称='B'".
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                strSql = " and eventConf.业务类型='" + EscapeSqlLiteral(eventType) + "'";
            }
            // Blank names have already returned above, so the name filter is always appended here.
            if (!string.IsNullOrWhiteSpace(eventName))
            {
                strSql += " and eventConf.事件名称='" + EscapeSqlLiteral(eventName) + "'";
            }

            //剔除掉隐藏的事件配置，取符合要求的事件
            string strSql1 = @"SELECT DISTINCT eventConf.显示顺序, eventConf.业务类型, eventConf.字段集, eventConf.业务编码, eventConf.事件主表
	                            , eventConf.事件名称, eventConf.视图模块, eventConf.摘要字段, eventConf.是否发起, NULL AS 流程名称
	                            , NULL AS 节点名称, NULL AS 操作类型, NULL AS 移交方式
                            FROM dbo.工单事件配置表 eventConf
                            WHERE 1=1 " + strSql + @" and 是否发起 = 0
	                            AND 是否上报 = 1
                            UNION ALL
                            SELECT DISTINCT eventConf.显示顺序, eventConf.业务类型, eventConf.字段集, eventConf.业务编码, eventConf.事件主表
	                            , eventConf.事件名称, eventConf.视图模块, eventConf.摘要字段, eventConf.是否发起, flowConf.流程名称
	                            , nodeConf.节点名称, nodeConf.操作类型, nodeConf.移交方式
                            FROM dbo.工单事件配置表 eventConf LEFT JOIN dbo.工单事件流程配置表 flowConf ON flowConf.事件名称 = eventConf.事件名称 LEFT JOIN dbo.工单流程节点配置表 nodeConf ON nodeConf.流程名称 = flowConf.流程名称
                            WHERE 1=1 " + strSql + @" and 是否发起 = 2
	                            AND 是否上报 = 1
	                            AND nodeConf.操作类型 = '上报'
                            UNION ALL
                            (SELECT DISTINCT eventConf.显示顺序, eventConf.业务类型, nodeConf.字段集, eventConf.业务编码, eventConf.事件主表
	                            , eventConf.事件名称, eventConf.视图模块, eventConf.摘要字段, eventConf.是否发起, flowConf.流程名称
	                            , nodeConf.节点名称, nodeConf.操作类型, nodeConf.移交方式
                            FROM dbo.工单事件配置表 eventConf LEFT JOIN dbo.工单事件流程配置表 flowConf ON flowConf.事件名称 = eventConf.事件名称 LEFT JOIN dbo.工单流程节点配置表 nodeConf ON nodeConf.流程名称 = flowConf.流程名称
                            WHERE 1=1 " + strSql + @" and 是否发起 = 1
	                            AND 是否上报 = 1
	                            AND (nodeConf.操作类型 = '上报'
		                            OR nodeConf.操作类型 = '分派'))
                            ORDER BY eventConf.显示顺序";

            // The query keeps only rows with 是否上报 = 1 and splits on 是否发起. A value of 0 gives event
            // rows with NULL flow, node, operation and handover columns. A value of 2 joins flows
            // and nodes and keeps 上报 nodes. A value of 1 keeps 上报 or 分派 nodes and takes 字段集 from
            // the node rather than the event. Rows are sorted by 显示顺序.
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(strSql1, out strErrMsg);
            // A null or empty result is handled the same way; only the event named "GIS属性上报" falls
            // back to a built-in configuration.
            if (dt == null || dt.Rows.Count < 1)
            {
                //只有GIS属性上报事件可以不在配置信息中有流程配置
                if ("GIS属性上报".Equals(eventName))
                {
                    // The built-in GIS record is returned as the only list entry, with IsCreate 1
                    // and a single 上报 node.
                    strStatusCode = "0000";
                    strErrMsg = "";
                    FlowCenterData flowCenterData = new FlowCenterData();
                    flowCenterData.BizCode = "GIS";
                    flowCenterData.BusinessType = "GIS属性上报";
                    flowCenterData.EventName = "GIS属性上报";
                    flowCenterData.FieldGroup = ",现场图片,";
                    flowCenterData.FlowName = "GIS属性更新流程";
                    flowCenterData.HandoverMode = "移交默认人";
                    flowCenterData.TableName = "CIV_PATROL_ATT_REPORT";
                    flowCenterData.OperType = "上报";
                    flowCenterData.NodeName = "GIS属性上报";
                    flowCenterData.IsCreate = 1;
                    flowCenterDatas.Add(flowCenterData);
                    return flowCenterDatas;
                }
                else
                {
                    // Any other unmatched name keeps status "1003" and replaces whatever message
                    // the query returned.
                    strErrMsg = "事件名错误";
                    return flowCenterDatas;
                }
            }
            // Each result row becomes one FlowCenterData; 显示顺序 and 摘要字段 are selected but not
            // copied.
            foreach (DataRow dr in dt.Rows)
            {
                FlowCenterData flowCenterData = new FlowCenterData();
                flowCenterData.EventName = CityServer.Lawer.DBTool.ToString(dr["事件名称"]);
                flowCenterData.HandoverMode = CityServer.Lawer.DBTool.ToString(dr["移交方式"]);
                flowCenterData.OperType = CityServer.Lawer.DBTool.ToString(dr["操作类型"]);
                flowCenterData.BusinessType = CityServer.Lawer.DBTool.ToString(dr["业务类型"]);
                flowCenterData.BizCode = CityServer.Lawer.DBTool.ToString(dr["业务编码"]);
                flowCenterData.TableName = CityServer.Lawer.DBTool.ToString(dr["事件主表"]);
                flowCenterData.FlowName = CityServer.Lawer.DBTool.ToString(dr["流程名称"]);
                flowCenterData.NodeName = CityServer.Lawer.DBTool.ToString(dr["节点名称"]);
                flowCenterData.FieldGroup = CityServer.Lawer.DBTool.ToString(dr["字段集"]);
                flowCenterData.IsCreate = CityServer.Lawer.DBTool.ToInt(dr["是否发起"]);
                flowCenterData.ViewModule = CityServer.Lawer.DBTool.ToString(dr["视图模块"]);
                flowCenterDatas.Add(flowCenterData);
            }
            // Success is reported even when rows come from several UNION branches for the same
            // event.
            strStatusCode = "0000";
            strErrMsg = "";
            return flowCenterDatas;
        }

        /// <summary>
        /// 获取流程的办理情况，用于地图退改，流程追踪
        /// </summary>
        /// <param name="caseNo">工单编号</param>
        /// <param name="userId">查看人的ID</param>
        /// <param name="isAll">是否包含未办节点</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误消息</param>
        public List<FlowMapData> GetFlowMapDataForCaseNo(string caseNo, string userId, string isAll, out string statusCode, out string errMsg)
        {
            // Failures overwrite these values and return null, not an empty list.
            statusCode = "0000";
            errMsg = "";
            List<FlowMapData> flowMapDatas = new List<FlowMapData>();
            List<Node> nodes = new List<Node>();
            List<Route> routes = new List<Route>();
            string sql = "";

            //获取流程操作记录
            sql = @"select t.*,t1.用户ID as 用户ID from 工单历史操作记录表 t 
                    left join FLOW_USERS t1 on t.操作人名称 = t1.名称 
                    where 工单编号 = '" + EscapeSqlLiteral(caseNo) + "' and 移交方向 <> 0 order by 操作时间 desc";
            // History rows are ordered newest first, so the later Select(...)[0] lookups by node
            // name get the latest operation on that node.
            DataTable dtHis = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // Success here is judged by the message alone; the returned table is not null-checked.
            if (errMsg != "")
            {
                statusCode = "1001";
                errMsg = "EX1001：获取历史操作记录失败，原因：" + errMsg;
                return null;
            }

            //取工单办理 已办和正在办
            sql = string.Format(@"select distinct T1.* from (
                        SELECT T.*,f.流程名称,ROW_NUMBER() OVER(PARTITION BY 节点ID ORDER BY ID0 DESC) NUM FROM (
                        select T.*,land.承办意见 from LANDFLOWGLOB land,(
                        select a.序号,b.ID0,a.节点ID,a.流程ID,a.节点名称,a.节点类型,b.案件编号,b.承办人ID,b.办结时间,u.名称,node.X,node.Y
                        from flownode a,dbo.FLOWTEMPRNA node,
                        (SELECT t1.活动ID,t1.案件编号,t1.承办人ID,t1.办结时间,t1.ID0
                          FROM [dbo].[LANDFLOWGLOB] t1 left join [dbo].[LANDFLOWGLOB] t2 on t2.PRESTEP = t1.ID0
                          where t1.案件编号='{0}' and t1.已办事件 is not null 
                          group by t1.活动ID,t1.案件编号,t1.承办人ID,t1.办结时间,t1.ID0) b
                          left join FLOW_USERS u on u.用户ID = b.承办人ID
                          where a.活动ID = b.活动ID and node.流程ID = a.流程ID and node.节点ID = a.节点ID) T
                          where T.ID0 = land.ID0
                          ) T left join dbo.FLOWCTRLTBL f on f.流程ID = T.流程ID
                          ) T1 left join dbo.FLOWDOINGCASE d on d.案件编号 = T1.案件编号
                          where T1.NUM = 1", EscapeSqlLiteral(caseNo));
            // The main query keeps, for each 节点ID, only the LANDFLOWGLOB row with the highest ID0
            // (NUM = 1). It carries node coordinates, handler name, opinion and flow name. The
            // case's end flag is read here.
            int i_isEnd = CityServer.Lawer.DBTool.ToInt(Robot.DatabaseHelper.Instance.ExecuteScalar(string.Format("select 是否结束 from dbo.工单流程状态表 where 工单编号 = '{0}'", EscapeSqlLiteral(caseNo))));
            // For a case still running, done nodes are capped at the highest 序号 among its doing
            // activities. For example, doing activities at 序号 3 and 5 append "and T1.序号 <=5"; a
            // result of 0 adds no cap.
            if (i_isEnd == 0)
            {
                //正在办
                string sql_max = @"select max(node.序号) from dbo.FLOWDOINGCASE doing 
                                        left join FLOWNODE node on doing.活动ID = node.活动ID
                                        where 案件编号 = '" + EscapeSqlLiteral(caseNo) + "'";
                int pos = CityServer.Lawer.DBTool.ToInt(Robot.DatabaseHelper.Instance.ExecuteScalar(sql_max));
                if (pos > 0)
                {
                    sql += " and T1.序号 <=" + pos + " ";
                }
            }

            // ORDER BY is appended after the optional cap so it stays the last clause.
            sql += " order by 序号";
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // Both a null table and a non-empty message end with status "4001".
            if (dt == null || errMsg != "")
            {
                statusCode = "4001";
                errMsg = "EX4001：无法查询到流程的办理数据";
                return null;
            }

            //  最低点
            int lowX = 100;
            // These counters are shared by all three node sections. Each node adds 60 to x and 80
            // to y before use, so the first node sits at (160, 280), the second at (220, 360), and
            // so on down a diagonal in list order.
            int lowY = 200;  //第一个节点 最低点  循环后做++处理
            #region 已办和正在办
            if (dt.Rows.Count > 0)
            {
                // The flow name of the first done row finds the owning event's 是否发起 value;
                // ExecuteScalar takes the first match.
                string sql2 = string.Format("select 是否发起 from 工单事件配置表 t1 left join 工单事件流程配置表 t2 on t2.事件名称 = t1.事件名称 where t2.流程名称 = '{0}'", EscapeSqlLiteral(dt.Rows[0]["流程名称"].ToString()));
                int isCreate = CityServer.Lawer.DBTool.ToInt(Robot.DatabaseHelper.Instance.ExecuteScalar(sql2));
                //获取上报节点
                if (isCreate == 0)
                {
                    // For events with 是否发起 = 0, the flow itself holds no report step. The case's
                    // event main table name is looked up from the status table so the report row
                    // can be read from it.
                    string str_sql = "select 工单事件配置表.事件主表 from 工单流程状态表,工单事件配置表 where 工单编号 = '" + EscapeSqlLiteral(caseNo) + "'"
                        + " and 工单流程状态表.事件名称 = 工单事件配置表.事件名称";
                    string str_table = CityServer.Lawer.DBTool.ToString(Robot.DatabaseHelper.Instance.ExecuteScalar(str_sql));
                    // The table name found above is placed into the FROM clause as returned.
                    sql2 = string.Format(@"select t1.*
                                        from {0} t1 left join 工单流程状态表 t2 on t2.事件编号 = t1.事件编号 where t2.工单编号 = '{1}'",
                        str_table, EscapeSqlLiteral(caseNo));
                    DataTable dt_report = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql2);
                    //创建上报节点数据 最后添加
                    DataRow dr2 = dt.NewRow();
                    // The synthetic row copies case number, flow ID and flow name from the first
                    // done row. Reporter and report time come from the first report row, or DBNull
                    // when none exists. Its 节点ID and 节点类型 stay empty.
                    dr2["案件编号"] = dt.Rows[0]["案件编号"];
                    dr2["节点名称"] = "事件上报";
                    dr2["流程ID"] = dt.Rows[0]["流程ID"];
                    dr2["名称"] = dt_report != null && dt_report.Rows.Count > 0 ? dt_report.Rows[0]["上报人名称"] : DBNull.Value;
                    dr2["流程名称"] = dt.Rows[0]["流程名称"];
                    dr2["办结时间"] = dt_report != null && dt_report.Rows.Count > 0 ? dt_report.Rows[0]["上报时间"] : DBNull.Value;
                    dr2["承办意见"] = "";
                    // Inserting at index 0 makes the report row the first node, so it gets
                    // nodeType 1 and becomes the origin of the first route.
                    dt.Rows.InsertAt(dr2, 0);
                }
                string flowId = CityServer.Lawer.DBTool.ToString(dt.Rows[0]["流程ID"]);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    Node node = new Node();
                    node.nodeID = CityServer.Lawer.DBTool.ToInt(dt.Rows[i]["节点ID"]);
                    lowX += 60;
                    node.x = lowX;
                    lowY += 80;
                    node.y = lowY;
                    node.nodeName = CityServer.Lawer.DBTool.ToString(dt.Rows[i]["节点名称"]);
                    node.remark = CityServer.Lawer.DBTool.ToString(dt.Rows[i]["承办意见"]);
                    int nodeType = CityServer.Lawer.DBTool.ToInt(dt.Rows[i]["节点类型"]);
                    // Only the first row is marked as the start node; the stored 节点类型 is used only
                    // to choose the image below.
                    node.nodeType = i == 0 ? 1 : 0;

                    UnderMan underMan = new UnderMan();
                    underMan.manID = CityServer.Lawer.DBTool.ToInt(dt.Rows[i]["承办人ID"]);
                    underMan.manName = CityServer.Lawer.DBTool.ToString(dt.Rows[i]["名称"]);
                    underMan.type = 0;
                    // Handler details come from the latest history operation whose node name
                    // matches; nodes without one keep these fields unset.
                    DataRow[] hisRows = dtHis.Select("节点名称 = '" + node.nodeName + "'");
                    if (hisRows != null && hisRows.Length != 0)
                    {
                        underMan.userID = CityServer.Lawer.DBTool.ToString(hisRows[0]["用户ID"]);
                        underMan.userName = CityServer.Lawer.DBTool.ToString(hisRows[0]["操作人名称"]);
                        underMan.userDept = CityServer.Lawer.DBTool.ToString(hisRows[0]["操作人部门"]);
                        underMan.userTime = CityServer.Lawer.DBTool.ToString(hisRows[0]["操作时间"]);
                        node.userNameMan = CityServer.Lawer.DBTool.ToString(hisRows[0]["操作人名称"]);
                        node.userTimeMan = CityServer.Lawer.DBTool.ToString(hisRows[0]["操作时间"]);
                    }
                    node.underMan.Add(underMan);
                    node.undertakeMan = CityServer.Lawer.DBTool.ToString(dt.Rows[i]["名称"]);
                    // Every node from this section is marked "DONE" and has a single handler of
                    // type 0.
                    node.nodeState = "DONE";
                    node.finishTime = CityServer.Lawer.DBTool.ToDateString(dt.Rows[i]["办结时间"]);
                    // Stored type 0 uses User2, 1 uses User1, and any other value, including an
                    // empty one, uses User3.
                    if (nodeType == 0)
                    {
                        node.img = "Images\\flowgraph\\User2.png";
                    }
                    else if (nodeType == 1)
                    {
                        node.img = "Images\\flowgraph\\User1.png";
                    }
                    else
                    {
                        node.img = "Images\\flowgraph\\User3.png";
                    }
                    nodes.Add(node);
                }
            }
            #endregion

            #region 正在办
            // The doing section reads the case's current rows (现状标志 = 1) that match FLOWDOINGCASE
            // by ID0, with node, flow and user names.
            sql = string.Format(@"select node.节点ID,node.节点名称,node.节点类型,land.承办人ID,u.名称,land.承办意见 from LANDFLOWGLOB land
	                             join FLOWDOINGCASE doing on land.案件编号 = land.案件编号 and land.ID0 = doing.ID0
	                             left join FLOWNODE node on node.活动ID = land.活动ID
	                             left join dbo.FLOWCTRLTBL flow on flow.流程ID = land.流程ID
	                             left join FLOW_USERS u on u.用户ID = land.承办人ID
	                             where 
                                 land.案件编号 = '{0}'
	                             and land.现状标志= 1", EscapeSqlLiteral(caseNo));
            // A non-blank userId narrows the doing nodes to those handled by that user.
            if (!string.IsNullOrWhiteSpace(userId))
            {
                sql = sql + "and land.承办人ID='" + EscapeSqlLiteral(userId) + "'";
            }
            dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // A null result skips this section without changing the status.
            if (dt != null)
            {
                List<Node> doingNodes = new List<Node>();
                foreach (DataRow dr in dt.Rows)
                {
                    string nodeName = CityServer.Lawer.DBTool.ToString(dr["节点名称"]);
                    // Duplicates are removed by node name only within this section, keeping the
                    // first handler. A node can still appear both as DONE above and as DOING here.
                    Node existNode = doingNodes.Find(item => item.nodeName == nodeName);
                    if (existNode != null)
                    {
                        continue;
                    }
                    Node node = new Node();
                    node.nodeID = CityServer.Lawer.DBTool.ToInt(dr["节点ID"]);
                    lowX += 60;
                    node.x = lowX;
                    lowY += 80;
                    node.y = lowY;
                    node.nodeName = nodeName;
                    node.remark = "";
                    int nodeType = CityServer.Lawer.DBTool.ToInt(dr["节点类型"]);
                    // Only a stored type of 1 keeps start-node styling; any other value becomes 0.
                    node.nodeType = nodeType == 1 ? 1 : 0;
                    UnderMan underMan = new UnderMan();
                    underMan.manID = CityServer.Lawer.DBTool.ToInt(dr["承办人ID"]);
                    underMan.manName = CityServer.Lawer.DBTool.ToString(dr["名称"]);
                    // Once the case has ended, doing handlers get type 0 and image User4;
                    // otherwise they get type 1 and image User3. The route styling below reads
                    // this type.
                    underMan.type = i_isEnd == 1 ? 0 : 1;
                    node.underMan.Add(underMan);
                    node.undertakeMan = CityServer.Lawer.DBTool.ToString(dr["名称"]);
                    node.nodeState = "DOING";
                    node.img = i_isEnd == 1 ? "Images\\flowgraph\\User4.png" : "Images\\flowgraph\\User3.png";
                    doingNodes.Add(node);
                }
                nodes.AddRange(doingNodes);
            }
            #endregion

            #region 未办
            // Any non-blank isAll value, including "0", turns on the not-yet-done nodes.
            if (!string.IsNullOrWhiteSpace(isAll))
            {
                // This takes the latest doing row by ID0, then lists every node of the same flow
                // with a greater 序号, in ascending order.
                sql = @"select * from FLOWNODE fn
                        join
                        (select top 1 FLOWDOINGCASE.*,FLOWNODE.序号 from FLOWDOINGCASE,FLOWNODE where FLOWDOINGCASE.活动ID=FLOWNODE.活动ID and 案件编号 = '" + EscapeSqlLiteral(caseNo) + @"' order by ID0 desc) t
                        on t.流程ID = fn.流程ID and fn.序号 > t.序号 order by fn.序号 asc";
                DataTable dtWill = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                foreach (DataRow dr in dtWill.Rows)
                {
                    Node node = new Node();
                    node.nodeName = CityServer.Lawer.DBTool.ToString(dr["节点名称"]);
                    node.nodeType = CityServer.Lawer.DBTool.ToInt(dr["节点类型"]);
                    node.nodeID = CityServer.Lawer.DBTool.ToInt(dr["节点ID"]);
                    node.nodeState = "WILLDO";
                    node.img = "Images\\flowgraph\\Usernext.png";
                    lowX += 60;
                    lowY += 80;
                    node.x = lowX;
                    node.y = lowY;
                    DataRow[] hisRows = null;
                    // A failing Select is swallowed, leaving hisRows null so the node gets no
                    // history details.
                    try
                    {
                        hisRows = dtHis.Select("节点名称 = '" + node.nodeName + "'");
                    }
                    catch
                    {
                    }
                    UnderMan underMan = new UnderMan();
                    underMan.manID = 0;
                    underMan.manName = "";
                    // Type 2 marks a pending handler, which the route logic treats as not yet
                    // reached.
                    underMan.type = 2;
                    if (hisRows != null && hisRows.Length != 0)
                    {
                        underMan.userID = CityServer.Lawer.DBTool.ToString(hisRows[0]["用户ID"]);
                        underMan.userName = CityServer.Lawer.DBTool.ToString(hisRows[0]["操作人名称"]);
                        underMan.userDept = CityServer.Lawer.DBTool.ToString(hisRows[0]["操作人部门"]);
                        underMan.userTime = CityServer.Lawer.DBTool.ToString(hisRows[0]["操作时间"]);
                        node.userNameMan = CityServer.Lawer.DBTool.ToString(hisRows[0]["操作人名称"]);
                        node.userTimeMan = CityServer.Lawer.DBTool.ToString(hisRows[0]["操作时间"]);
                    }
                    node.underMan.Add(underMan);
                    //已存在的节点不再添加
                    Node existNode = nodes.Find(n => n.nodeName == node.nodeName);
                    // The check runs after the node is built and the layout counters have moved,
                    // so a skipped node leaves a gap on the diagonal.
                    if (existNode != null && !string.IsNullOrWhiteSpace(existNode.nodeName))
                    {
                        continue;
                    }
                    nodes.Add(node);
                }
            }
            #endregion

            #region 连线
            // Routes link each node to the next in list order by nodeID, and carry the origin
            // node's opinion as remark. A single node or none yields no routes.
            if (nodes.Count > 1)
            {
                for (int i = 1; i < nodes.Count; i++)
                {
                    Route route = new Route();
                    route.start = nodes[i - 1].nodeID;
                    route.end = nodes[i].nodeID;
                    route.remark = nodes[i - 1].remark;
                    // With isAll, a route is type 1 only when its target's handler is type 0; for
                    // example, targets DONE, DOING, WILLDO give 1, 0, 0. Without isAll, every
                    // route is type 1 except the last one when it ends on a doing node of type 1.
                    if (!string.IsNullOrWhiteSpace(isAll))
                    {
                        route.type = 0;
                        if (nodes[i].underMan[0].type == 0)
                        {
                            route.type = 1;
                        }
                    }
                    else
                    {
                        route.type = 1;
                        if (nodes[i].underMan[0].type == 1 && i == nodes.Count - 1)
                        {
                            route.type = 0;
                        }
                    }
                    routes.Add(route);
                }
            }
            #endregion

            // The whole diagram is returned as a single FlowMapData in the list.
            FlowMapData flowMapData = new FlowMapData();
            flowMapData.nodes = nodes;
            flowMapData.routes = routes;
            flowMapDatas.Add(flowMapData);
            // Success is restated here, clearing any message left by the doing or pending queries.
            statusCode = "0000";
            errMsg = "";
            return flowMapDatas;
        }

        /// <summary>
        /// 将反馈数据绑定到事件编号
        /// </summary>
        /// <param name="tableName">反馈数据表</param>
        /// <param name="dataIds">反馈数据ID，逗号分隔</param>
        /// <param name="eventId">事件ID</param>
        /// <param name="eventTable">事件主表</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="strErrMsg">错误信息</param>
        internal static void BindEventFeedBackData(string tableName, string dataIds, string eventId, string eventTable, out string statusCode, out string strErrMsg)
        {
            // Only a thrown exception sets status "0001". An error reported by ExecuteNonQuery
            // arrives in strErrMsg while the status stays "0000".
            statusCode = "0000";
            strErrMsg = "";
            try
            {
                // The event code is read by id from the event table, whose name is bracket-quoted
                // first.
                string sqlEventCode = "select 事件编号 from " + QuoteSqlIdentifier(eventTable) + " where id='" + EscapeSqlLiteral(eventId) + "'";
                string eventCode = CityServer.Lawer.DBTool.ToString(Robot.DatabaseHelper.Instance.ExecuteScalar(sqlEventCode));
                // Every listed feedback row gets that event code; dataIds such as "1, '2'" become
                // "'1','2'".
                string sqlUpdate = "update " + QuoteSqlIdentifier(tableName) + " set 事件编号='" + EscapeSqlLiteral(eventCode) + "' where id in (" + ToSqlLiteralList(dataIds) + ")";
                Robot.DatabaseHelper.Instance.ExecuteNonQuery(sqlUpdate, out strErrMsg);
            }
            catch (Exception ex)
            {
                statusCode = "0001";
                strErrMsg = ex.Message;
            }
        }

        /// <summary>
        /// The name is split on dots, each part is trimmed, one existing bracket pair is removed
        /// with "]]" unescaped, and the part is rewrapped with "]" doubled. For example,
        /// "dbo.[A]]B]" becomes "[dbo].[A]]B]". Null or empty names are returned unchanged.
        /// </summary>
        private static string QuoteSqlIdentifier(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }
            string[] parts = name.Split('.');
            for (int i = 0; i < parts.Length; i++)
            {
                string part = parts[i].Trim();
                if (part.Length >= 2 && part.StartsWith("[") && part.EndsWith("]"))
                {
                    part = part.Substring(1, part.Length - 2).Replace("]]", "]");
                }
                parts[i] = "[" + part.Replace("]", "]]") + "]";
            }
            return string.Join(".", parts);
        }

        /// <summary>
        /// A comma-separated list becomes quoted SQL literals joined by commas; null input gives an
        /// empty string.
        /// </summary>
        private static string ToSqlLiteralList(string values)
        {
            List<string> items = new List<string>();
            if (values == null)
            {
                return "";
            }
            foreach (string raw in values.Split(','))
            {
                string item = raw.Trim();
                // One surrounding quote pair is removed and doubled quotes are undone, so
                // already-quoted input such as "'a''b'" is not quoted twice.
                if (item.Length >= 2 && item.StartsWith("'") && item.EndsWith("'"))
                {
                    item = item.Substring(1, item.Length - 2).Replace("''", "'");
                }
                // Items that are empty after trimming and unquoting, such as "" or "''", are
                // dropped.
                if (item.Length == 0)
                {
                    continue;
                }
                items.Add("'" + EscapeSqlLiteral(item) + "'");
            }
            return string.Join(",", items.ToArray());
        }
    }
}
