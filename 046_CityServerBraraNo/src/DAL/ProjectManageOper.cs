/*
 * Builds SQL text against the workflow tables (FLOWCTRLTBL, FLOWNODE, FLOWTEMPRLA, LANDFLOWGLOB,
 * FLOWDOINGCASE) and the work-order configuration tables, runs it through DatabaseHelper, and
 * shapes the rows into model objects. GetProjectFlowData walks a flow's nodes in 序号 order and, for
 * each distinct node name, gathers its configured field values, file fields, progress counts and
 * finished or in-progress state for one case. The two box methods build a base query, run a count
 * and a data query in parallel on one shared CaseThreadMethod, then map each row to a list item
 * with summary text, delay and overtime data. GetDoingBoxSql also adds missing columns and tables
 * as a side effect of building its query. GetFieldSql and EscapeSql turn comma lists and raw
 * values into quoted SQL IN lists and literals.
 */
using CityServer.BraraNo.Model;
using CityWorkFlow.Model;
using MelveTec.EgovInterface;
using MelveTec.WorkFlowModel.Entity;
using Robot;
using TelnoDex.Model.ProjectManage;
using TelnoDex;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using TelnoDex.Model;
using Robot;
using CityWorkFlow.Module;
using DBTool = CityServer.Lawer.DBTool;

namespace CityServer.BraraNo.DAL
{
    /// <summary>
    /// Holds no instance state, so each call is independent; every query is composed as a string
    /// and any caller-supplied literal is passed through EscapeSql before being embedded.
    /// </summary>
    public class ProjectManageOper
    {
        /// <summary>
        /// 转义sql字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Doubling each single quote keeps the value inside one SQL string literal, e.g.
            // O'Neil becomes O''Neil; a null input is returned as null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns one ProjectFlowModal per distinct node name of the flow, in node order. The out
        /// parameter count ends as the largest per-node item count (files plus text fields plus one
        /// when feedback exists).
        /// </summary>
        public List<ProjectFlowModal> GetProjectFlowData(string flowName, string caseNo, out string statusCode, out string errMsg,out int count)
        {
           
            // These defaults are what the caller sees on success; errMsg is overwritten by the out
            // parameter of the first ExecuteDataTable call.
            statusCode = "0000";
            errMsg = "";
            count = 0;
            List<ProjectFlowModal> list = new List<ProjectFlowModal>();
            //获取节点数据
            string sql = $@"select B.* from FLOWCTRLTBL A join FLOWNODE B on A.流程ID = B.流程ID
                                where A.流程名称 = '{EscapeSql(flowName)}' order by B.序号";
            DataTable nodeDt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // Any failure to read the node list returns an empty list with the message appended;
            // statusCode is left at "0000" in this case.
            if (nodeDt == null || nodeDt.Rows.Count < 1 || errMsg != "")
            {
                errMsg += "获取节点信息失败！";
                return list;
            }
            // The flow ID is taken from the first node row and reused for every GetStnod call in
            // the loop.
            string flowId = DBTool.ToString(nodeDt.Rows[0]["流程ID"]);
            List<string> nameList = new List<string>();

            foreach (DataRow row in nodeDt.Rows)
            {
                string nodeId = DBTool.ToString(row["节点ID"]);
                string nodeName = DBTool.ToString(row["节点名称"]);
                // A node name is added only once: it is skipped if an identical entry exists or if
                // some entry contains it wrapped in commas, e.g. an entry ",A,B," blocks A and B.
                if (nameList.Find(item => { return item == nodeName; }) == null && nameList.Find(item => { return item.Contains("," + nodeName + ","); }) == null)
                {
                    //获取起始节点名称
                    string stnod = GetStnod(flowId, nodeId);
                    nameList.Add(nodeName);
                }
            }
            // Fields whose 形态 is one of these values are treated as file attachments and go to
            // fileList; every other field becomes a text value.
            string[] strArray = {"可预览图片","图片","附件","可预览附件","录音","视频" };
            for (int i = 0; i < nameList.Count; i++)
            {
                ProjectFlowModal m = new ProjectFlowModal();
                List<FileDataModal> fileList = new List<FileDataModal>();//附件列表
                OtherModal o = new OtherModal();
                FlowNodeMeta flowNodeMeta = new FlowNodeMeta();//节点信息列表
                List<OtherModal> otherList = new List<OtherModal>();//其他信息 （非附件）
                // indexAll counts the node's text fields and indexDone the ones that have a value;
                // together they form the node's "done/all" progress string.
                int indexAll = 0;
                int indexDone = 0;
                // Surrounding commas are trimmed; name keeps this configured node name for all
                // queries, while m.name may be renamed just below for display.
                m.name = nameList[i].Trim(',');
                string name = m.name;
                // Only the display names change here: m.name or o.name is swapped for the
                // work-order wording, but the SQL lookups and GetFinish/GetDoing still use the
                // configured name.
                if (m.name == "立项申请")//还原成工单中的节点名称
                {
                    o.name = "立项信息";
                }
                else if (m.name == "资料上传")//还原成工单中的节点名称
                {
                    m.name = "图纸设计";
                }
                else if (m.name == "施工进度管理")
                {
                    m.name = "施工管理";//还原成工单中的节点名称
                }
                else if (m.name == "招标管理")
                {
                    o.name = "招标情况";//还原成工单中的节点名称
                }
                else if (m.name == "结算管理")
                {
                    o.name = "结算情况";//还原成工单中的节点名称
                }
                else if (m.name == "归档管理")
                {
                    o.name = "归档情况";//还原成工单中的节点名称
                }
                // sg collects the read-only schema of every text field of the node so the whole
                // node can be shown as one "信息" group.
                List<SchemaGroup> sgrount = new List<SchemaGroup>();
                SchemaGroup sg = new SchemaGroup();
                sg.GroupName = "信息";
                sg.Visible = 1;
                sg.Schema = new List<FieldSchema>();
                List<TableValue> valueList = new List<TableValue>();//所有字段集和
                flowNodeMeta.Modules = new List<AssistModule>();
                // The node's field set and table come from 工单流程节点配置表; a node can map to several
                // rows, each with its own table.
                string selectSql = $@"select 字段集,表名 from 工单流程节点配置表  where 流程名称 = '{EscapeSql(flowName)}' and 节点名称 = '{EscapeSql(name)}'";

                // A comma-joined node name is looked up as several nodes at once via an IN list,
                // e.g. "A,B" becomes 节点名称 in ('A','B').
                if (name.Contains(','))
                {

                    string nodeFields = GetFieldSql(name);
                    selectSql = $@"select 字段集,表名 from 工单流程节点配置表  where 流程名称 = '{EscapeSql(flowName)}' and 节点名称 in ({nodeFields})";

                }
                // Each returned row names a work-order table and the comma-separated fields of
                // that table shown for this node.
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(selectSql);
                foreach (DataRow rowMain in dt.Rows)//工单表
                {
                    string tabelName = DBTool.ToString(rowMain["表名"]);//工单表
                    string field = DBTool.ToString(rowMain["字段集"]);//字段
                    // Converts the field list into a quoted IN list, e.g. "f1,f2" becomes
                    // 'f1','f2'.
                    string fieldSql = GetFieldSql(field);
                    // Rows with a blank 字段集 contribute nothing to the node.
                    if (!string.IsNullOrWhiteSpace(field))
                    {
                        string sqlFiled = $@"select * from 工单表字段配置表 where 表名 = '{tabelName}' and 字段名 in ({fieldSql})";
                        DataTable dtFiled = DatabaseHelper.Instance.ExecuteDataTable(sqlFiled);
                        if (dtFiled != null && dtFiled.Rows.Count >= 1)
                        {
                            foreach (DataRow rowFiled in dtFiled.Rows)
                            {
                                string fieldName = DBTool.ToString(rowFiled["字段名"]);//字段名
                                string filedAlias = DBTool.ToString(rowFiled["别名"]);//字段别名
                                // When no alias is configured the raw field name is used as the
                                // display name.
                                if (filedAlias == "")
                                {
                                    filedAlias = fieldName;
                                }
                                //获取字段值(数据库*
                                string fieldValue = $"select {fieldName} from {tabelName} where 工单编号 = '{EscapeSql(caseNo)}'";
                                // One scalar query per field reads the value from the table row of
                                // this case; it runs on DatabaseHelper.CaseInstance rather than
                                // Instance.
                                string value = DBTool.ToString(DatabaseHelper.CaseInstance.ExecuteScalar(fieldValue));//获取到值*


                                // A separate FlowNodeMeta with its own group and value list is
                                // built per field so each text field can also be shown on its own
                                // in otherModalList.
                                FlowNodeMeta f = new FlowNodeMeta();
                                List<SchemaGroup> sgrount1 = new List<SchemaGroup>();
                                SchemaGroup sg1 = new SchemaGroup();
                                sg1.GroupName = "信息";
                                sg1.Visible = 1;
                                sg1.Schema = new List<FieldSchema>();
                                List<TableValue> valueList1 = new List<TableValue>();//单个字段补全
                                f.Modules = new List<AssistModule>();
                                // File-type fields keep their stored value as the paths string and
                                // are never counted in indexAll or indexDone.
                                if (strArray.Contains(DBTool.ToString(rowFiled["形态"])))//非普通文本字段
                                {

                                    FileDataModal f3 = new FileDataModal();
                                    f3.fieldName = DBTool.ToString(rowFiled["字段名"]);
                                    FileTypeModal ff3 = new FileTypeModal();
                                    ff3.type = DBTool.ToString(rowFiled["形态"]);
                                    ff3.paths = DBTool.ToString(value);
                                    f3.fileData = ff3;
                                    // For the node shown as 图纸设计 only the 施工图纸上传 field is kept as
                                    // a file; other file fields of that node are dropped.
                                    if (m.name=="图纸设计")
                                    {
                                        if (f3.fieldName =="施工图纸上传")
                                        {
                                            fileList.Add(f3);
                                        }
                                    }
                                    else
                                    {
                                        fileList.Add(f3);
                                    }
                                   
                                }
                                else
                                {
                                    TableValue tv = new TableValue();
                                    tv.FieldName = fieldName;
                                    // For time or date fields any value containing "1900" is
                                    // cleared, so it counts as empty in the progress totals below.
                                    if (DBTool.ToString(rowFiled["形态"]).Contains("时间")|| DBTool.ToString(rowFiled["形态"]).Contains("日期"))
                                    {
                                        if (!string.IsNullOrWhiteSpace(value)&&value.Contains("1900"))
                                        {
                                            value = "";
                                        }
                                    }
                                    // Date-only fields keep the part before the first space, e.g.
                                    // "YYYY-MM-DD hh:mm:ss" becomes "YYYY-MM-DD".
                                    if (DBTool.ToString(rowFiled["形态"]).Contains("日期")&& !string.IsNullOrWhiteSpace(value) && !value.Contains("1900"))
                                    {
                                        value= value.Split(' ')[0];
                                    }
                                    tv.FieldValue = value;
                                    valueList.Add(tv);//所有字段值
                                    valueList1.Add(tv);//给节点对象
                                    // The same FieldSchema instance is added to both the node-wide
                                    // group and the single-field group, always marked read-only.
                                    FieldSchema fs = FlowConfigOper.GetFieldSchemaByDataRow(rowFiled, 0);
                                    fs.ReadOnly = 1;
                                    sg.Schema.Add(fs);//配置项
                                    sg1.Schema.Add(fs);
                                    indexAll++;
                                    int isdone = 0;
                                    // A field counts as done only when its value is non-blank
                                    // after the date clean-up above; e.g. five text fields with
                                    // three filled give "3/5".
                                    if (!string.IsNullOrWhiteSpace(value))//有值
                                    {
                                        indexDone++;
                                        isdone = 1;
                                    }


                                    OtherModal o1 = new OtherModal();
                                    o1.name = filedAlias;//别名*
                                    sgrount1.Add(sg1);
                                    // Per-field progress is always "1/1" or "0/1".
                                    o1.indexVal = isdone + "/" + 1;
                                    f.Groups = sgrount1;//配置项补全
                                    f.Values = valueList1;//值
                                    o1.flowNodeMeta = f;//节点对象 (字段)
                                    otherList.Add(o1);//其他字段列表

                                }

                            }
                        }
                    }



                }
                // Feedback records are loaded only for the node displayed as 施工管理, which includes
                // the renamed 施工进度管理.
                if (m.name == "施工管理")
                {
                    m.feedList = GetFeedBackList(caseNo);
                }
                sgrount.Add(sg);
                o.indexVal = indexDone + "/" + indexAll;
                flowNodeMeta.Groups = sgrount;//配置项
                flowNodeMeta.Values = valueList;//值
                o.flowNodeMeta = flowNodeMeta;//节点对象 (附件)
                m.files = fileList;

                // The node's item count is files plus text fields, plus one when feedback exists;
                // count keeps the maximum over all nodes, e.g. nodes with 3, 7 and 5 items give 7.
                int fileCount = fileList.Count + otherList.Count;
                if (m.feedList.Count > 0)
                {
                    fileCount++;
                }
                if (fileCount > count)
                {
                    count = fileCount;
                }
                m.otherData = o;
                // A node found finished is not checked for being in progress, so isDoing stays at
                // its default for finished nodes.
                m.isFinish = GetFinish(flowName, caseNo, name);
                if (!m.isFinish)
                {
                    m.isDoing = GetDoing(flowName, caseNo, name);
                }
                m.otherModalList = otherList;
                list.Add(m);
            }
            return list;
        }
        /// <summary>
        /// 获取流程节点名称
        /// </summary>
        /// <param name="flowId"></param>
        /// <param name="nodeId"></param>
        /// <returns></returns>
        public string GetStnod(string flowId,string nodeId)//获取起始节点名称
        {
            // Looks up the transition whose end node is nodeId and returns its start node; only
            // the first matching row is read.
            string sql = $@"select STNOD from FLOWTEMPRLA where 流程ID = '{EscapeSql(flowId)}' and ENDNOD = '{EscapeSql(nodeId)}'";
            return DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
        }
        /// <summary>
        /// 处理sql中参数处理
        /// </summary>
        /// <param name="str">','分割字段集</param>
        /// <returns>用于sql in后面参数</returns>
        public string GetFieldSql(string str)
        {
            string re = "";
            // The string is re-split on every use inside the loop; each split yields the same
            // pieces, so the indexes stay consistent.
            for (int i = 0; i < str.Split(',').Length; i++)
            {
                if (str.Split(',')[i] == "")
                {
                    continue;
                }
                re += "'" + EscapeSql(str.Split(',')[i]) + "',";
            }
            re = re.Trim(',');
            return re;
        }
        /// <summary>
        /// 判断是否办理完成
        /// </summary>
        /// <param name="flowName"></param>
        /// <param name="caseNo"></param>
        /// <param name="nodeNames"></param>
        /// <returns></returns>
        public bool GetFinish(string flowName, string caseNo, string nodeNames)
        {
            //工单是否办理完成
            bool isOver = false;
            //获取节点名称集
            string nodeFields = GetFieldSql(nodeNames);
            // Finds a completed step (办结时间 set, 移交方向 > 0) of this case at any of the named nodes;
            // ExecuteScalar yields only the first such ID0, and idFlow is 0 when none exists.
            string sqlFlow = $@"select T.ID0 from LANDFLOWGLOB T join (select B.流程ID,B.活动ID from FLOWCTRLTBL A join FLOWNODE B on A.流程ID = B.流程ID 
                            where A.流程名称 = '{EscapeSql(flowName)}' and B.节点名称 in ({nodeFields})) C on T.流程ID = C.流程ID and T.活动ID = C.活动ID
                            where 案件编号 = '{EscapeSql(caseNo)}'  and T.办结时间 is not NULL and 移交方向 > 0"; //判断工单是否办理过
            string returnSql = "";
            int idFlow = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sqlFlow, ref returnSql));
            // Counts current steps (现状标志 '1') that came from that completed step with 移交方向 -1.
            sqlFlow = $@"select * from LANDFLOWGLOB where 现状标志 = '1' and PRESTEP = '{idFlow}' and 移交方向 = '-1'";
            int c1 = DatabaseHelper.Instance.GetRecordCount(sqlFlow, ref returnSql);

            // Counts current steps of the case that sit at any of the named nodes.
            sqlFlow = $@"select T.ID0 from LANDFLOWGLOB T join (select B.流程ID,B.活动ID from FLOWCTRLTBL A join FLOWNODE B on A.流程ID = B.流程ID 
                            where A.流程名称 = '{EscapeSql(flowName)}' and B.节点名称 in ({nodeFields})) C on T.流程ID = C.流程ID and T.活动ID = C.活动ID
                            where 案件编号 = '{EscapeSql(caseNo)}' and 现状标志 = '1'";
            int c2 = DatabaseHelper.Instance.GetRecordCount(sqlFlow, ref returnSql);

            // Finished means the node was completed once, no current step came back from it with
            // 移交方向 -1, and no current step sits on it; e.g. idFlow 42, c1 0, c2 0 gives true.
            if (c1 < 1 && idFlow > 0 && c2 < 1)//办理过 且无现状标志 且返回至开始节点时
            {
                isOver = true;

            }
            return isOver;
        }
        /// <summary>
        /// 判断是否正在办理
        /// </summary>
        /// <param name="flowName"></param>
        /// <param name="caseNo"></param>
        /// <param name="nodeNames"></param>
        /// <returns></returns>
        public bool GetDoing(string flowName, string caseNo, string nodeNames)
        {
            bool isDoing = false;
            //获取节点名称集
            string nodeFields = GetFieldSql(nodeNames);
            // In progress means the case has at least one current step (现状标志 '1') at any of the
            // named nodes; the node names are matched through the flow name, so several flows with
            // the same name all match.
            string sqlFlow = $@"select T.ID0 from LANDFLOWGLOB T join (select B.流程ID,B.活动ID from FLOWCTRLTBL A join FLOWNODE B on A.流程ID = B.流程ID 
                            where A.流程名称 = '{EscapeSql(flowName)}' and B.节点名称 in ({nodeFields})) C on T.流程ID = C.流程ID and T.活动ID = C.活动ID
                            where 案件编号 = '{EscapeSql(caseNo)}' and 现状标志 = '1'";
               
            string returnSql = "";
            if (DatabaseHelper.Instance.GetRecordCount(sqlFlow, ref returnSql)>0)//有现状标志
            {
                isDoing = true;
            }
            return isDoing;
        }
        /// <summary>
        /// 获取反馈信息
        /// </summary>
        /// <param name="caseNO"></param>
        /// <returns></returns>
        public List<FlowNodeMeta> GetFeedBackList(string caseNO)
        {          
            // The feedback field list comes from the first configuration row for business 工程日常监管;
            // when none exists the list stays empty.
            string sqlfea = $"select top 1 * from dbo.设备养护反馈配置表 where 业务名称 = '工程日常监管'";
            string statusCode = "0000";
            string errMsg = "";
            DataTable dtfea = DatabaseHelper.Instance.ExecuteDataTable(sqlfea);
            string fieldsTr = "";
            if (dtfea != null&&dtfea.Rows.Count>0)
            {
                fieldsTr = dtfea.Rows[0]["包含字段集"].ToString();
            }
            // Leading and trailing commas are removed before the list is passed on as a field set.
            fieldsTr = fieldsTr.Trim(',');
            FlowConfigOper flowOper = new FlowConfigOper();

            List<FlowNodeMeta> flowNodeMetas = new List<FlowNodeMeta>();
            string sqlWhere = "";
            string sqlClo = $@"select * from 工程施工监管表 where 工单编号 = '{EscapeSql(caseNO)}'";
            // Rows flagged as deleted are excluded only when the table has a 是否删除 column.
            if (DatabaseHelper.Instance.ExistColumn("工程施工监管表", "是否删除", out sqlWhere))
            {
                sqlClo += " and (是否删除 IS NULL or 是否删除 <> '1')";
            }
            // Feedback entries are returned newest first by 监管时间.
            sqlClo+=" order by 监管时间 desc";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlClo);
            foreach (DataRow row in dt.Rows)
            {
                // For every feedback row a FlowNodeMeta for the table and case is requested and
                // its first element taken; its Values are then overwritten with this row's
                // columns, so each Values FieldName must exist as a column of 工程施工监管表 or the
                // DataRow indexer throws.
                FlowNodeMeta fm = flowOper.GetTableDataInfo("工程施工监管表", "工单编号", caseNO, fieldsTr, "", out statusCode, out errMsg, "1")[0];
                for (int i = 0; i < fm.Values.Count; i++)
                {
                    fm.Values[i].FieldValue = "";
                    string fieldNmae = fm.Values[i].FieldName;
                    fm.Values[i].FieldValue = DBTool.ToString(row[fieldNmae]);
                }
                flowNodeMetas.Add(fm);
            }
            return flowNodeMetas;
        }

        /// <summary>
        /// 工程主页工单列表查询
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="sysType"></param>
        /// <param name="eventType"></param>
        /// <param name="businessType"></param>
        /// <param name="operType"></param>
        /// <param name="station"></param>
        /// <param name="eventState"></param>
        /// <param name="eventState">工单状态（1在办，2办结，3终止）</param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="account"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <returns></returns>
        public List<ProjcetCaseItem> GetCaseOverviewBoxWithPaging(int pageSize, int pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, //IsOver代表结束
            string dateTo, string flowName, string flowNodeName, string caseState, string userId, string reporDateFrom, string reporDateTo,
            out int totalNum, out string statusCode, out string errMsg)
        {
            // Returns null with statusCode "1004" when the data query fails; otherwise totalNum
            // holds the unpaged row count.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<ProjcetCaseItem> list = new List<ProjcetCaseItem>();

            CaseThreadMethod caseThread = new CaseThreadMethod();
            // The unpaged query is kept in caseThread.sqlCount for counting before sqlCount is
            // reassigned to the paged text.
            string sqlCount = EventMethod.GetCaseOverviewBoxSqlV2(sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName, caseState, userId,reporDateFrom,reporDateTo);
            caseThread.sqlCount = sqlCount;
            // Paging is applied only when page size, page index and sort fields are all given;
            // otherwise all rows are returned.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))//分页
            {
                // Row-number bounds for the page, e.g. pageSize 20 and pageIndex 3 give p1 41 and
                // p2 61.
                var p1 = (pageSize * (pageIndex - 1) + 1);
                var p2 = (pageSize * pageIndex + 1);
                //sqlDt 如果不改需要识别是否排序，xxx 排序：(关注 desc,承办时间 desc)
                sqlCount = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sqlCount, sortFields, p1, p2, direction == "desc");
            }
            caseThread.sqlDt = sqlCount;
            // Count and data queries run on two threads sharing caseThread; both must be joined
            // before count and dt are read.
            Thread countThread = new Thread(caseThread.GetRecordCount);
            countThread.Start(caseThread);

            Thread dtThread = new Thread(caseThread.GetDataTable);
            dtThread.Start(caseThread);

            countThread.Join();
            dtThread.Join();
            totalNum = caseThread.count;
            var dt = caseThread.dt;
            
            // errMsg is still empty at this point, so only a null data table triggers the failure
            // result.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            // Delay information for all cases on the page is fetched in one call and filtered per
            // row below.
            var delayInfos = EventMethod.ApplyDelayQuery(dt.AsEnumerable().Select(c => c.Field<string>("工单编号")).ToList());
            // Summary field names are cached per event name so GetSummaryFieldName runs once per
            // event type on a page.
            Dictionary<string, List<string>> typeFieldNames = new Dictionary<string, List<string>>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                ProjcetCaseItem item = new ProjcetCaseItem();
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
                // 关注 is read only when a user ID was supplied.
                if (!string.IsNullOrWhiteSpace(userId))
                {
                    item.IsFav = DBTool.ToInt(row["关注"]);
                }
                item.NextNodeID = "0";
                item.ActiveName = DBTool.ToString(row["节点名称"]);
                //获取办理页面所有节点名称
                item.nodeNames = GetFlowDoingNodeName(item.CaseNo);
                if (string.IsNullOrWhiteSpace(item.nodeNames))
                {
                    item.nodeNames = item.ActiveName;
                }
                item.UnderTakeTime = DBTool.ToDateString(row["承办时间"]);
                item.UnderTakeMan = DBTool.ToString(row["承办人"]);
                item.Direction = DBTool.ToString(row["移交方向"]);
                item.Opinion = DBTool.ToString(row["承办意见"]);

                item.BusinessType = DBTool.ToString(row["业务类型"]);
                item.caseState = DBTool.ToString(row["工单当前状态"]);

                // 根据配置的摘要字段集合格式化摘要及摘要详情
                List<string> SummaryFieldNames = new List<string>();
                if (!typeFieldNames.ContainsKey(item.EventName))
                {
                    SummaryFieldNames = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "");
                    typeFieldNames.Add(item.EventName, SummaryFieldNames);
                }
                else
                {
                    SummaryFieldNames = typeFieldNames[item.EventName];
                }

                // The first entry of SummaryFieldNames is a comma list of aliases; alias j labels
                // column 摘要j, and blank values are skipped.
                string[] FieldAlias = SummaryFieldNames[0].Split(',');
                for (int j = 0; j < FieldAlias.Length; j++)
                {                                    
                    if ( !string.IsNullOrWhiteSpace(dt.Rows[i]["摘要"+j].ToString()))
                    {
                            // Each value is appended with " — " and each alias/value pair with
                            // "&emsp;", e.g. values A and B give "A — B — " and
                            // "x：A&emsp;y：B&emsp;".
                            item.Summary += dt.Rows[i]["摘要" + j].ToString() + " — ";
                            item.SummaryDetail += FieldAlias[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                    }
                }
                int index;

                // Removes the last "&emsp;" when it is the exact tail of the trimmed detail text.
                index = item.SummaryDetail.Trim().LastIndexOf('&');
                if (index >= 0 && item.SummaryDetail.Trim().Substring(index).Length == "&emsp;".Length)
                {
                    item.SummaryDetail = item.SummaryDetail.Remove(index).Trim();
                }
                // After Trim the summary ends in the single character "—", which has the same
                // length as "-", so "A — B — " becomes "A — B".
                index = item.Summary.Trim().LastIndexOf('—');
                if (index >= 0 && item.Summary.Trim().Substring(index).Length == "-".Length)
                {
                    item.Summary = item.Summary.Remove(index).Trim();
                }

                item.DoingPage = DBTool.ToString(row["办理页面"]);
                item.MobileDoingPage = DBTool.ToString(row["手持办理页面"]);
                item.CloseEvent = DBTool.ToInt(row["关闭事件"]);
                item.OperType = DBTool.ToString(row["操作类型"]);

                // OverTimeQuery returns an array whose first two entries are used as the overtime
                // flag and text.
                var overTimeInfo = EventMethod.OverTimeQuery(item.CaseNo, item.ActiveName);
                item.IsOverTime = overTimeInfo[0];
                item.OverTimeInfo = overTimeInfo[1];

                //查询延期信息
                item.delayInfo = delayInfos.Where(d => d.caseNo == item.CaseNo).ToList();
                item.IsApplyDelay = item.delayInfo.Count > 0 ? "1" : "0";

                // The read time is requested without a user ID here.
                item.ReadCaseTime = new EventManageOper().GetReadCaseTime(item.CaseNo, item.ActiveName, "");

                item.BusinessCode = DBTool.ToString(row["业务编码"]);
                item.EventMainTable = DBTool.ToString(row["事件主表"]);
                item.FieldGroup = DBTool.ToString(row["字段集"]);
                item.SummaryField = DBTool.ToString(row["摘要字段"]);
                item.EventPurview = DBTool.ToString(row["事件权限"]);
                item.IsCreate = DBTool.ToString(row["是否发起"]);
                item.IsReport = DBTool.ToString(row["是否上报"]);
                string sqlWhere = "";
                // Latest supervision time of the case, ignoring rows flagged deleted when the 是否删除
                // column exists; empty when no row exists.
                string sqlWhere2 = $@"select top 1 监管时间 from 工程施工监管表 where 工单编号 = '{EscapeSql(item.CaseNo)}'";
                if (DatabaseHelper.Instance.ExistColumn("工程施工监管表", "是否删除", out sqlWhere))
                {
                    sqlWhere2 += " and (是否删除 IS NULL or 是否删除 <> '1')";
                }
                sqlWhere2 += " order by 监管时间 desc";
                item.jgTime = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlWhere2));
                list.Add(item);

            }
            return list;
        }
        /// <summary>
        /// 获取falowid 所在流程下 的flowdoingcase节点名称
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public string GetFlowDoingNodeName(string caseNo)
        {
            // Returns the distinct current node names of the case except 归档管理, comma-joined in row
            // order; an empty string when there are none.
            string nodeName = "";
            List<string> li = new List<string>();
            string sqlSelect = $@"select B.节点名称 from landflowglob A join flownode B 
                            on A.流程ID = B.流程ID and A.活动ID = B.活动ID 
                            where A.案件编号 = '{EscapeSql(caseNo)}' and A.现状标志 = '1'
                            and B.节点名称 <> '归档管理'";
            var dt = DatabaseHelper.Instance.ExecuteDataTable(sqlSelect);
            foreach (DataRow row in dt.Rows)
            {
                //节点名称
                nodeName = DBTool.ToString(row["节点名称"]);
                if (!li.Contains(nodeName))
                {
                    li.Add(nodeName);
                }
            }
            return string.Join(",", li.ToArray());
        }
        /// <summary>
        /// 手持端，工程平台 在办工单箱 节点名称传list版
        /// </summary>
        /// <returns></returns>
        public List<CaseItem> GetCurrentUserDoingBox(string userID, int pageSize, int pageIndex, string sortFields, string direction, string sysType, string businessType, string operType, string eventState, string flowName, string nodeName, string eventInfo, string dateFrom,
             string dateTo, string isReaded, string isFav, out int totalNum, out string statusCode, out string errMsg, string caseStatus = "")
        {
            // Returns null with statusCode "1004" when the data query fails; totalNum is the count
            // of the full filtered query before paging.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<CaseItem> list = new List<CaseItem>();
            string sql = GetDoingBoxSqlByNodeName(userID, sysType, businessType, operType, eventState, flowName, eventInfo, dateFrom, dateTo, nodeName,isFav, caseStatus);
            // isReaded filters by whether this user has a history record with 移交方向 0 for the same
            // case and node; "1" keeps handled rows, "0" keeps unhandled rows, and any other
            // non-empty value keeps all rows.
            if (!string.IsNullOrEmpty(isReaded))
            {
                //此人 已办案件 不管是否为承办人
                string userName = WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));
                sql = $@"SELECT T.* FROM ({sql}) T LEFT JOIN (SELECT 工单编号,节点名称 FROM 工单历史操作记录表 WHERE 操作人名称='{EscapeSql(userName)}' AND 移交方向=0 GROUP BY 工单编号,节点名称) H ON H.工单编号 = T.案件编号 AND H.节点名称 = T.活动名称";
                if (isReaded == "1")//以办
                {
                    sql += " WHERE H.工单编号 IS NOT NULL";
                }
                else if (isReaded == "0")//未办
                {
                    sql += " WHERE H.工单编号 IS NULL";
                }
            }

            //sql SELECT 别名加逗号，处理时候 多拼接*
            sql = $"select distinct *,(select COUNT(*) from dbo.工单时限记录表 r where T1.案件编号 = r.工单编号) as 时限记录 from ({sql}) T1";

            CaseThreadMethod caseThread = new CaseThreadMethod();
            caseThread.sqlCount = sql;
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))//分页
            {
                // Row-number bounds for the page, e.g. pageSize 10 and pageIndex 2 give p1 11 and
                // p2 21.
                var p1 = (pageSize * (pageIndex - 1) + 1);
                var p2 = (pageSize * pageIndex + 1);
                //sql 如果不改需要识别是否排序，xxx 排序：(关注 desc,承办时间 desc)
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, p1, p2, direction == "desc");
            }
            caseThread.sqlDt = sql;
            // Count and data queries run on two threads sharing caseThread; both joins must finish
            // before count and dt are read.
            Thread countThread = new Thread(caseThread.GetRecordCount);
            countThread.Start(caseThread);

            Thread dtThread = new Thread(caseThread.GetDataTable);
            dtThread.Start(caseThread);

            countThread.Join();
            dtThread.Join();
            totalNum = caseThread.count;
            var dt = caseThread.dt;
            if (dt == null)
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            // Delay information for every case number on the page is fetched in one call and
            // matched per row below.
            var delayInfos = EventMethod.ApplyDelayQuery(dt.AsEnumerable().Select(c => c.Field<string>("案件编号")).ToList());
            Dictionary<string, List<string>> typeFieldNames = new Dictionary<string, List<string>>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                CaseItem item = new CaseItem();
                item.CaseNo = DBTool.ToString(row["案件编号"]);
                item.EventCode = DBTool.ToString(row["事件编号"]);
                item.EventName = DBTool.ToString(row["事件名称"]);
                item.EventState = DBTool.ToString(row["事件状态"]);
                item.Station = DBTool.ToString(row["处理站点"]);
                item.ReportTime = DBTool.ToDateString(row["上报时间"]);
                item.ReporterName = DBTool.ToString(row["上报人名称"]);
                item.ReporterDepart = DBTool.ToString(row["上报人部门"]);
                item.StepID = DBTool.ToString(row["ID0"]);
                item.FlowName = DBTool.ToString(row["流程名称"]);
                item.FlowID = DBTool.ToString(row["流程ID"]);
                item.ActiveID = DBTool.ToString(row["活动ID"]);
                item.XY = DBTool.ToString(row["坐标位置"]);
                item.GeoPath = Convert.ToString(dt.Rows[i]["路径位置"]);
                item.GeoArea = Convert.ToString(dt.Rows[i]["区域位置"]);

                // GetDoingBoxSql emits '-1' for 是否已到位 when the event table lacks that column; then
                // IsArrive is left unset, while empty counts as 0.
                string isArrive = Convert.ToString(dt.Rows[i]["是否已到位"]);
                if (string.IsNullOrEmpty(isArrive)) isArrive = "0";
                if (isArrive!="-1") item.IsArrive = isArrive == "1" ? 1 : 0;

                // Same rule as above for 是否已反馈: '-1' leaves IsFeedback unset and empty counts as
                // 0.
                string isFeedback = Convert.ToString(dt.Rows[i]["是否已反馈"]);
                if (string.IsNullOrEmpty(isFeedback)) isFeedback = "0";
                if (isFeedback != "-1") item.IsFeedback = isFeedback == "1" ? 1 : 0;

                // Next node IDs and names are comma-joined from the flow's next activities; when
                // none are returned the ID is "0" and the name empty.
                MwFlowNode[] node = FlowManage.GetNextActives(Convert.ToInt64(item.ActiveID));
                if (node != null)
                {
                    foreach (MwFlowNode n in node)
                    {
                        item.NextNodeID += n.ID.ToString() + ",";
                        item.NextNodeName += n.Name.ToString() + ",";
                    }
                    item.NextNodeID = item.NextNodeID.TrimEnd(',');
                    item.NextNodeName = item.NextNodeName.TrimEnd(',');
                }
                else
                {
                    item.NextNodeID = "0";
                    item.NextNodeName = "";
                }
                item.ActiveName = DBTool.ToString(row["活动名称"]);
                item.UnderTakeTime = DBTool.ToDateString(row["承办时间"]);
                item.UnderTakeManID = DBTool.ToString(row["承办人ID"]);
                item.UnderTakeMan = DBTool.ToString(row["承办人"]);
                item.PreUnderTakeMan = DBTool.ToString(row["前承办人"]);
                item.Direction = DBTool.ToString(row["移交方向"]);
                item.Opinion = DBTool.ToString(row["承办意见"]);
                item.BusinessType = DBTool.ToString(row["业务类型"]);
                item.caseState= DBTool.ToString(row["工单当前状态"]);
                item.IsFav = DBTool.ToInt(row["关注"]);
                item.LastFeedbackTime = DBTool.ToDateString(row["最新反馈时间"]);
                // A positive 工单是否反馈 on the status table sets IsFeedback to 1 regardless of the
                // event-table flag.
                if (DBTool.ToInt(row["工单是否反馈"])>0)
                {
                    item.IsFeedback = 1;
                }
                item.NodeType= DBTool.ToString(FlowMethod.GetFlowNodeType(item.FlowName, item.ActiveName));

                // 根据配置的摘要字段集合格式化摘要及摘要详情
                List<string> SummaryFieldNames = new List<string>();
                // Summary field names are cached per event name so the lookup runs once per event
                // type on the page.
                if (!typeFieldNames.ContainsKey(item.EventName))
                {
                    SummaryFieldNames = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "");
                    typeFieldNames.Add(item.EventName, SummaryFieldNames);
                }
                else
                {
                    SummaryFieldNames = typeFieldNames[item.EventName];
                }

                // Alias j labels column 摘要j; blank values are skipped and the separators are
                // trimmed below as in the overview box.
                string[] FieldAlias = SummaryFieldNames[0].Split(',');
                for (int j = 0; j < FieldAlias.Length; j++)
                {
                    if (!string.IsNullOrWhiteSpace(dt.Rows[i]["摘要" + j].ToString()))
                    {
                        item.Summary += dt.Rows[i]["摘要" + j].ToString() + " — ";
                        item.SummaryDetail += FieldAlias[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";

                    }
                }
                int index;

                index = item.SummaryDetail.Trim().LastIndexOf('&');
                if (index >= 0 && item.SummaryDetail.Trim().Substring(index).Length == "&emsp;".Length)
                {
                    item.SummaryDetail = item.SummaryDetail.Remove(index).Trim();
                }
                // The trimmed summary ends with the one-character "—", whose length equals
                // "-".Length, so the trailing separator is removed.
                index = item.Summary.Trim().LastIndexOf('—');
                if (index >= 0 && item.Summary.Trim().Substring(index).Length == "-".Length)
                {
                    item.Summary = item.Summary.Remove(index).Trim();
                }

                item.DoingPage = DBTool.ToString(row["办理页面"]);
                item.MobileDoingPage = DBTool.ToString(row["手持办理页面"]);
                item.CloseEvent = DBTool.ToInt(row["关闭事件"]);
                item.OperType = DBTool.ToString(row["操作类型"]);

                // The overtime lookup runs only for cases that have time-limit records; its four
                // entries fill flag, text, ID and seconds.
                if (DBTool.ToInt(row["时限记录"]) > 0)
                {
                    var overTimeInfo = EventMethod.OverTimeQuery(item.CaseNo, item.ActiveName);
                    item.IsOverTime = overTimeInfo[0];
                    item.OverTimeInfo = overTimeInfo[1];
                    item.OverTimeID = overTimeInfo[2];
                    item.OverTimeSec = overTimeInfo[3];
                }

                //查询延期信息
                item.delayInfo = delayInfos.Where(d => d.caseNo == item.CaseNo).ToList();
                item.IsApplyDelay = item.delayInfo.Count > 0 ? "1" : "0";

                item.BusinessCode = DBTool.ToString(row["业务编码"]);
                item.EventMainTable = DBTool.ToString(row["事件主表"]);
                item.FieldGroup = DBTool.ToString(row["字段集"]);
                item.SummaryField = DBTool.ToString(row["摘要字段"]);
                item.EventPurview = DBTool.ToString(row["事件权限"]);
                item.IsCreate = DBTool.ToString(row["是否发起"]);
                item.IsReport = DBTool.ToString(row["是否上报"]);
                item.InterfaceConfig = DBTool.ToString(row["接口配置"]);
                // Unlike the overview box, the read time here is looked up for the given user.
                item.ReadCaseTime = new EventManageOper().GetReadCaseTime(item.CaseNo, item.ActiveName, userID);
                item.CaseNoExtend = DBTool.ToString(row["客服工单编号"]);

                list.Add(item);
            }
            return list;
        }
        /// <summary>
        /// 获取当前用户的 办理箱工单
        /// </summary>
        /// <param name="userId">用户登录ID</param>
        /// <param name="sortFields">排序可分页</param>
        /// <param name="sortTime">按承办时间</param>
        /// <param name="pageSize">分也大小</param>
        /// <param name="pageIndex">起始页</param>
        /// <param name="sysType">系统类型</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="operType">操作类型</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="flowName">流程名</param>
        /// <param name="eventInfo">工单编号或摘要</param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        /// 
        public static string GetDoingBoxSqlByNodeName(string userID, string sysType = "", string businessType = "", string operType = "", string eventState = "", string flowName = "", string eventInfo = "", string dateFrom = "", string dateTo = "", string nodeName = "", string isFav = "", string caseStatus = "")
        {
            // Adds a node filter to the doing-box query, e.g. nodeName "A,B" appends " and 活动名称 in
            // ('A','B')".
            string strNooExit = GetDoingBoxSql(userID, sysType, businessType, operType, eventState, flowName, eventInfo, dateFrom, dateTo, isFav, caseStatus);
            if (!string.IsNullOrWhiteSpace(nodeName))
            {
                strNooExit += string.Format(" and 活动名称 in ({0})", string.Join(",", nodeName.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }

            return strNooExit;
        }
        /// <summary>
        /// Builds the in-progress box query: a union of every selected event main table, joined
        /// with the case status, current doing steps, node and flow tables, then filtered and
        /// joined with node and flow configuration. Building it may alter the schema by adding
        /// missing columns and a favourites table.
        /// </summary>
        public static string GetDoingBoxSql(string userID, string sysType = "业务系统", string businessType = "", string operType = "", string eventState = "", string flowName = "", string eventInfo = "", string dateFrom = "", string dateTo = "", string isFav = "", string caseStatus = "")
        {
            //取得摘要字段
            //取得字段集
            string sqlWhere = "";
            string sqlEvent = "select * from 工单事件配置表 where 1=1";
            // 活动ID of the 归档管理 node in 工程管理流程, used below to hide archive steps of cases that also
            // have another current step.
            string zlNodeId=DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar($@"select A.活动ID from flowNode A join  flowctrltbl  B on A.流程ID = B.流程ID
                                where B.流程名称 = '工程管理流程' and A.节点名称 = '归档管理'"));
            // With a flow name, only events configured for one of those flows are used.
            if (!string.IsNullOrEmpty(flowName))//传流程名
            {
                sqlEvent = $@"select * from 工单事件配置表 
                                join 工单事件流程配置表 on 工单事件配置表.事件名称 = 工单事件流程配置表.事件名称 
                                and 工单事件流程配置表.流程名称 in ({string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a))))}) where 1=1 ";
            }
            // Events marked as not counted in the box are excluded only when the 是否计入在办 column
            // exists.
            if (DatabaseHelper.Instance.ExistColumn("工单事件配置表", "是否计入在办", out sqlWhere))
            {
                sqlEvent += " and (工单事件配置表.是否计入在办 =1 or 工单事件配置表.是否计入在办 is null) ";
            }

            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sqlEvent += string.Format(" and 工单事件配置表.业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }

            if (!string.IsNullOrWhiteSpace(sysType))
            {
                // "业务系统" excludes events whose permission contains ",工程管理", "工程管理" keeps only
                // those, and any other value matches its own text.
                switch (sysType)
                {
                    case "业务系统":
                        sqlEvent += " and 工单事件配置表.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sqlEvent += $" and 工单事件配置表.事件权限 like '%,{sysType}%'";
                        break;
                    default:
                        sqlEvent += $" and 工单事件配置表.事件权限 like '%,{EscapeSql(sysType)}%'";
                        break;
                }
            }

            DataTable dtEvent = DatabaseHelper.Instance.ExecuteDataTable(sqlEvent);

            // Every union branch must return the same columns, so the widest summary list decides
            // how many 摘要 columns each branch emits; e.g. "a,b" and "c,d,e" give 3, and the first
            // event pads 摘要2 with ''.
            int maxSummaryCount = 0;
            foreach (DataRow row in dtEvent.Rows)
            {
                maxSummaryCount = Math.Max(row["摘要字段"].ToString().Split(',').Length, maxSummaryCount);
            }
            // Common leading columns of every union branch; the branches differ only in their
            // summary and optional columns.
            sqlEvent = "select ID as 事件ID,事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,上报站点,处理站点,坐标位置,是否删除";
            List<string> listCreatedAddDelete = new List<string>();
            for (int i = 0; i < dtEvent.Rows.Count; i++)
            {
                DataRow row = dtEvent.Rows[i];
                string[] strArray = row["摘要字段"].ToString().Split(',');
                // Joining the field configuration with information_schema.columns keeps only
                // fields that really exist in the table and supplies their DATA_TYPE.
                string sqlTable = $@"select * from 工单表字段配置表, information_schema.columns 
                                        where 表名 = '{EscapeSql(row["事件主表"].ToString())}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME";
                // string.Split always returns at least one element, so this field-name filter is
                // always added.
                if (strArray.Length != 0)
                {
                    sqlTable += $" and 字段名 in ({string.Join(",", strArray.Select(a => string.Format("'{0}'", EscapeSql(a))))})";
                }
                DataTable dtTable = DatabaseHelper.Instance.ExecuteDataTable(sqlTable);
                //行数<最大摘要数+1
                for (int j = 0; j < maxSummaryCount; j++)
                {
                    bool isSummray = false;
                    //如果节点是配置4个摘要，而该行只配置了0个
                    if (strArray.Length <= j || strArray[j] == "")
                    {
                        sqlEvent += $",'' as 摘要{j}";
                        continue;
                    }

                    //遍历主表的每个字段，字段是配置表中的摘要字段
                    for (int k = 0; k < dtTable.Rows.Count; k++)
                    {
                        if (dtTable.Rows[k]["字段名"].ToString().Equals(strArray[j]))
                        {
                            //获取到每行摘要 要7位float小数点及一行字段过长问题
                            //bigint nvarchar
                            if (dtTable.Rows[k]["DATA_TYPE"].ToString().Equals("datetime") || dtTable.Rows[k]["DATA_TYPE"].ToString().Equals("date"))
                            {
                                sqlEvent += $", convert(varchar(500),{strArray[j]},20) as 摘要{j}";
                            }
                            else
                            {
                                sqlEvent += $", convert(varchar(500),{strArray[j]}) as 摘要{j}";
                            }

                            isSummray = true;
                            break;
                        }
                    }
                    // A configured summary field not found among the table's real columns is
                    // emitted as an empty string.
                    if (!isSummray)
                    {
                        sqlEvent += $",'' as 摘要{j}";
                    }
                }
                var roomName = "";
                // Optional columns come from the table when present; otherwise flag columns
                // starting with 是否 get '-1' and the rest ''. GetCurrentUserDoingBox reads '-1' as
                // not applicable.
                foreach (string columName in new string[] { "路径位置", "区域位置", "是否已到位", "是否已反馈", "客服工单编号" })
                {
                    if (DatabaseHelper.Instance.ExistColumn(System.Convert.ToString(row["事件主表"]), columName, out roomName))
                    {
                        sqlEvent += $",{columName}";
                    }
                    else if (columName.StartsWith("是否"))
                    {
                        sqlEvent += $",'-1' as {columName}";
                    }
                    else
                    {
                        sqlEvent += $",'' as {columName}";
                    }
                }

                // Every branch selects 是否删除, so tables without it are collected and given the
                // column below before the query can run.
                if (!DatabaseHelper.Instance.ExistColumn(row["事件主表"].ToString(), "是否删除", out sqlWhere))
                {
                    listCreatedAddDelete.Add(row["事件主表"].ToString());
                }

                string eventName = DBTool.ToString(row["事件名称"]);
                string eventMainTable = DBTool.ToString(row["事件主表"]);
                // Each branch returns only this event's rows and skips those whose state is 无效.
                sqlEvent += $" from {eventMainTable}" +
                    $" where 事件名称 = '{EscapeSql(eventName)}'" +
                    $" and 事件状态 <> '无效'";
                if (eventMainTable == "CIV_PATROL_ATT_REPORT")//巡检问题 此种巡检已删除
                {
                    sqlEvent += $" and [IsUpdate]<>2 ";
                }
                //最后一条摘要后带有"," 需重置
                if (i + 1 >= dtEvent.Rows.Count)
                {
                    break;
                }

                sqlEvent += " union all select ID as 事件ID, 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,上报站点,处理站点,坐标位置,是否删除";
            }

            if (listCreatedAddDelete.Count > 0)
            {
                // Adds the int column 是否删除 to each collected table.
                DatabaseHelper.Instance.InsertColumn(listCreatedAddDelete.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref sqlWhere);
            }

            // The main query selects 工单是否反馈 and 最新反馈时间, so the status table is given these columns
            // when missing.
            if (!DatabaseHelper.Instance.ExistColumn("工单流程状态表", "工单是否反馈", out sqlWhere))
            {
                string sql = "alter Table dbo.工单流程状态表 add 工单是否反馈 int null ";
                DatabaseHelper.Instance.ExecuteNonQuery(sql, ref sqlWhere);
            }
            if (!DatabaseHelper.Instance.ExistColumn("工单流程状态表", "最新反馈时间", out sqlWhere))
            {
                string sql = "ALTER TABLE 工单流程状态表 ADD 最新反馈时间 DATETIME";
                DatabaseHelper.Instance.ExecuteNonQuery(sql, ref sqlWhere);
            }


            // Joins case status rows with the event union, event configuration, current doing
            // steps, node and flow tables; doing rows at the archive node are dropped when the
            // same case has another current step at a different node.
            string sqlCaseFlowDoing = $@"SELECT distinct caseJoin.工单是否反馈, caseJoin.最新反馈时间, caseJoin.更新状态 as 工单当前状态, eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报,evet.*,doing.ID0,doing.案件编号
            ,doing.流程ID,doing.活动名称,doing.活动ID,doing.承办人,doing.前承办人
            ,doing.承办人ID,doing.承办时间,doing.移交方向,node.节点类型,node.节点ID,doing.承办意见,caseInfo.流程名称
            FROM [工单流程状态表] caseJoin JOIN ({sqlEvent}) evet ON caseJoin.[事件编号] = evet.[事件编号] and evet.事件名称 = caseJoin.事件名称 JOIN 工单事件配置表 eventConfig ON eventConfig.事件名称 = evet.事件名称
            ,FLOWDOINGCASE doing
            ,FLOWNODE node, FLOWCTRLTBL caseInfo
            --,LANDFLOWGLOB landNow LEFT JOIN LANDFLOWGLOB landPre ON landNow.PRESTEP = landPre.ID0 
            WHERE 
            --landNow.ID0 = doing.ID0 AND 
            doing.活动ID = node.活动ID AND doing.流程ID = caseInfo.流程ID AND caseJoin.工单编号 = doing.案件编号 and evet.事件编号 !='' 
            and doing.ID0 not in (select distinct A.ID0 from flowdoingcase A join (select * from flowdoingcase where 活动ID <> '{zlNodeId}')
            B on A.案件编号 = B.案件编号  and A.活动ID = '{zlNodeId}')";

            // The date filter applies only when both ends are given; a start that fails to parse
            // becomes DateTime.MinValue.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dtFrom;
                DateTime.TryParse(dateFrom, out dtFrom);
                DateTime dtTo = ToolMethod.GetRightDateTo(dateTo);
                sqlCaseFlowDoing += string.Format(" and doing.承办时间 >= '{0}' and doing.承办时间 <= '{1}'", dtFrom.ToString(), dtTo.ToString());//不用级联算法此处优化
            }
            
            if (!string.IsNullOrEmpty(caseStatus))
            {
                // CHARINDEX makes caseStatus a substring match against 更新状态.
                sqlCaseFlowDoing += string.Format(" and (CHARINDEX('{0}', caseJoin.更新状态) > 0)", EscapeSql(caseStatus));
            }


            // The favourites table is created when missing because the query below left-joins it.
            if (!DatabaseHelper.Instance.ExistTable("工单用户关注表", ref sqlWhere))
            {
                string sql = @"
                    SET ANSI_NULLS ON
                    SET QUOTED_IDENTIFIER ON
                    SET ANSI_PADDING ON
                    CREATE TABLE[dbo].[工单用户关注表]
                            (
                    [ID][bigint] IDENTITY(1,1) NOT NULL,
                    [用户ID] [int] NULL,
                    [流程名称] [varchar] (200) NULL,
                    [工单编号] [varchar] (200) NULL,
                     CONSTRAINT[PK_工单用户关注表] PRIMARY KEY CLUSTERED
                    (
                    [ID] ASC
                    )WITH(PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON[PRIMARY]
                    ) ON[PRIMARY]
                    SET ANSI_PADDING OFF";
                DatabaseHelper.Instance.ExecuteNonQuery(sql);
            }

            // 关注 is 1 when the favourites table holds this case for the step's handler, otherwise
            // 0.
            string strNooExit = string.Format(@"select mainTable.*,
					(case when fav.工单编号 is null then 0 else 1 end) as 关注 from ({0}) mainTable left join 工单用户关注表 fav on mainTable.案件编号 = fav.工单编号 and mainTable.承办人ID = fav.用户ID where 1 =1", sqlCaseFlowDoing);
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                strNooExit += string.Format(" and 事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                strNooExit += string.Format(" and mainTable.流程名称 in ({0}) ", string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // The search text is trimmed and escaped once and then reused in every LIKE below.
                eventInfo = EscapeSql(eventInfo.Trim());
                // The opening parenthesis groups the OR terms; the summary terms are added before
                // it is closed.
                strNooExit += $" and (事件编号 like '%{eventInfo}%' or 案件编号 like '%{eventInfo}%' or 上报人名称 like '%{eventInfo}%' or 上报人部门 like '%{eventInfo}%' or mainTable.流程名称 like '%{eventInfo}%' or 活动名称 like '%{eventInfo}%'";
                string summarySql = "";
                for (int i = 0; i < maxSummaryCount; i++)
                {
                    // The interpolated string leaves a literal {0} that string.Format fills, e.g.
                    // maxSummaryCount 2 adds " or 摘要0 like '%x%' or 摘要1 like '%x%'".
                    summarySql += string.Format($" or 摘要{i} like '%{{0}}%'", eventInfo);
                }
                strNooExit += $"{summarySql})";
            }

            // Restricts to the handler only when the user ID converts to a non-zero integer.
            if (!string.IsNullOrWhiteSpace(userID) && DBTool.ToInt(userID) != 0)
            {
                strNooExit += $" and 承办人ID={DBTool.ToInt(userID)}";
            }

            if (!string.IsNullOrWhiteSpace(eventState))
            {
                strNooExit += string.Format(" and 事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            else
            {
                // Without an event-state filter, 无效 events are excluded.
                strNooExit += string.Format(" and 事件状态 <> '无效' ", string.Join(",", ""));
            }
            // Rows flagged deleted in their event table are excluded; a null flag counts as not
            // deleted.
            strNooExit += " and (是否删除 is null or 是否删除 <> 1)";

            // Adds operation type and page settings from node and flow configuration; steps
            // without a matching configuration row drop out of the result.
            strNooExit = $@"select T.*,t1.操作类型,t2.办理页面,t2.手持办理页面,t2.关闭事件,t2.接口配置 from ({strNooExit}) T,工单流程节点配置表 t1,工单流程配置表 t2
                                    where T.流程名称 = t1.流程名称 and T.活动名称 = t1.节点名称 and T.流程名称 = t2.流程名称";
            if (!string.IsNullOrWhiteSpace(operType))
            {
                strNooExit += $" and 操作类型='{EscapeSql(operType)}'";
            }
            if (!string.IsNullOrWhiteSpace(isFav))
            {
                // isFav is compared with the computed 关注 value, which is always 0 or 1.
                strNooExit += $" and 关注 = '{EscapeSql(isFav)}'";
            }
            
            // The permission filter is repeated on the outer query with the same three cases as
            // the event selection above.
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                if (sysType == "业务系统")
                {
                    strNooExit += " and T.事件权限 not like '%,工程管理%'";
                }
                else if (sysType == "工程管理")
                {
                    strNooExit += " and T.事件权限 like '%,工程管理%'";
                }
                else
                {
                    strNooExit += $" and T.事件权限 like '%,{EscapeSql(sysType)}%'";
                }
            }

            return strNooExit;
        }
    }
}
