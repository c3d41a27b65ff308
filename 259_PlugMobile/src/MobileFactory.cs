/*
 * Serves mobile patrol clients by recording GPS positions, saving reported events and opening
 * workflow cases for them, listing tasks, plans and short messages, recording arrival and
 * feedback, and moving repair and leak cases through their workflow steps. Most methods build SQL
 * text for the patrol database. Text is escaped with SqlText, numbers with SqlNumber and table
 * names with SqlName before being concatenated. MobileConfig.xml and HandoverForms.xml under the
 * application base directory are read again on every call that needs them. Methods that advance a
 * case share one order: look up the current activity, mark its first step finished, then hand the
 * step over to chosen or automatic receivers. Most failures are caught and returned as status
 * strings, nulls or partly filled tables instead of being thrown.
 */
using System;
using System.Text;
using System.Linq;
using System.Data;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.Common;
using MelveTec.WebSysModule;
using MelveTec.WorkFlowDotNet;
using MelveTec.WorkFlowDotNet.Entity;
using MelveTec.WFServices;
using MelveTec.EgovInterface.DataProvider;
using static MelveTec.EgovInterface.SysObjects;
using MelveTec.WorkFlowModel.Entity;
using MelveTec.Security;
using MelveTec.Utility;
using CIVClient;
using Peldavia_MapGISCitySvr_Mobile;
using Peldavia.MapGISCitySvr.Lawer.Base;
using DatabaseDAL;

using FlowTypeModel = SyraTix.Entity.FlowTypeModel;
// The workflow engine's tree of hand-over users (205's), which its hand-over fills.
using TreeNodeSerializable = MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable;
using ConvertToJson = Robot.ConvertToJson;
namespace Plug.Mobile
{
    /// <summary>
    /// One instance serves all the mobile calls. Clone is a MemberwiseClone, so a clone shares the
    /// same dbOper object rather than getting its own.
    /// </summary>
    public class MobileFactory : IMobileFactory, IServiceFactory, ICloneable
    {
        /// <summary>
        /// Shared by event reporting, login, logout, feedback and message counting for the life of
        /// the instance. GetPlan builds a separate PhoneDBOper of its own instead of using this
        /// one.
        /// </summary>
        PhoneDBOper dbOper = new PhoneDBOper();

        /// <summary>
        /// 文本值写入SQL字符串常量前转义单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // Doubling each single quote keeps the value inside a quoted SQL literal, so O'Neil
            // becomes O''Neil. Null is passed through. When it is then concatenated or formatted
            // between quotes it produces the empty literal ''.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 数值写入SQL,非数值时按字符串常量写入
        /// </summary>
        private static string SqlNumber(string value)
        {
            // Chooses between a bare number, a quoted literal and NULL, so the caller never adds
            // quotes itself.
            double number;
            if (value == null)
            {
                return "NULL";
            }
            // Parsing uses the invariant culture with NumberStyles.Float. "12.5", "-3" and "1e3"
            // are therefore written unquoted as given. "1,000" does not parse because thousands
            // separators are not allowed, so it is quoted.
            if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return value;
            }
            // Any non-numeric text is written as an escaped string literal. For example, abc
            // becomes 'abc', so a numeric column gets a value the database itself must convert or
            // reject.
            return "'" + value.Replace("'", "''") + "'";
        }

        /// <summary>
        /// 表名写入SQL,只允许字母、数字、下划线和点
        /// </summary>
        private static string SqlName(string name)
        {
            // char.IsLetterOrDigit accepts any Unicode letter, so Chinese table names pass. A
            // single space, quote, dash or semicolon rejects the whole name. A rejected or empty
            // name becomes an empty string, so the SQL built around it has no table name and fails
            // when executed.
            if (string.IsNullOrEmpty(name) || !name.All(ch => char.IsLetterOrDigit(ch) || ch == '_' || ch == '.'))
            {
                return string.Empty;
            }
            return name;
        }

        /// <summary>
        /// 判断文件路径是否位于指定目录内
        /// </summary>
        private static bool IsInFolder(string folder, string path)
        {
            // GetFullPath resolves relative segments, so folder and path are compared in the same
            // normalised form.
            string root = Path.GetFullPath(folder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                // The trailing separator stops a sibling folder that only shares the prefix from
                // matching. Without it, C:\Up would accept C:\Upload\a.jpg.
                root += Path.DirectorySeparatorChar;
            }
            // The comparison ignores case. For example, C:\A\Up\..\b.jpg normalises to C:\A\b.jpg,
            // which does not start with C:\A\Up\, so the result is false.
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 报备位置
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="x">该用X坐标值</param>
        /// <param name="y">该用Y坐标值</param>
        /// <param name="reportTime">上报时间</param>
        /// <param name="cpu">CPU信息</param>
        /// <param name="battery">电量信息</param>
        /// <param name="memory">内存信息</param>
        /// <param name="speed">速度信息</param>
        /// <param name="accuracy">精度信息</param>
        /// <returns></returns>
        public string ReportPosition(int userId, double x, double y, string reportTime, string cpu = "", string battery = "", string memory = "", string speed = "0", string accuracy = "")
        {
            #region GPS轨迹详情功能
            //部分用户该功能属于测试功能,因工人流动性强,该功能上线后将传轨迹历史库
            try
            {
                // Optional detailed track: the data dictionary row holds a comma-separated list of
                // user ids, and only users on that list get an extra row in CIV_TRACE_HISTORY.
                // Matching is by whole list item after Split, so with the list "12,35" user 35 is
                // recorded and user 3 is not. The surrounding empty catch means any failure here
                // never stops the normal position report below.
                var pdb = DatabaseHelper.PatrolDBInstance;
                var trackHistorySql = "SELECT NODEVALUE FROM SYSDATADICTIONARY WHERE NODENAME='记录轨迹详情人员'";
                var authorizedUsers = Convert.ToString(pdb.ExecuteScalar(trackHistorySql));
                var s = "";
                if (!string.IsNullOrEmpty(authorizedUsers)
                    && authorizedUsers.Split(',').Contains(userId.ToString())
                    && pdb.ExistTable("CIV_TRACE_HISTORY", out s))
                {
                    // Columns are filled purely by placeholder position on the next line. Adding
                    // or reordering a column means shifting every later index and argument
                    // together.
                    trackHistorySql = "INSERT INTO CIV_TRACE_HISTORY(UserID,ReportTime,X,Y,Longitude,Latitude,Provider,Accuracy,Speed,CPU,Memory,Battery) VALUES({0},'{1}',{2},{3},{4},{5},'{6}',{7},{8},'{9}','{10}','{11}')";
                    // Text values are escaped with SqlText. An empty speed is written as 0; any
                    // other speed goes through SqlNumber, so "3.5" is stored unquoted and a
                    // non-numeric speed is quoted.
                    trackHistorySql = string.Format(trackHistorySql, userId, SqlText(reportTime), x, y, 0, 0, SqlText(accuracy), 0, string.IsNullOrEmpty(speed) ? "0" : SqlNumber(speed), SqlText(cpu), SqlText(memory), SqlText(battery));
                    pdb.ExecuteNonQuery(trackHistorySql);
                }
            }
            catch
            {
            }
            #endregion

            #region 限定位置上报
            //轨迹上报服务内部已限制该项,超出配置范围的位置不再保存
            var findString = "";
            var dataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            // The configuration file is read on every report and outside any try block. If the
            // file is missing or unreadable, the exception leaves ReportPosition instead of
            // becoming a status string.
            string configPath = AppDomain.CurrentDomain.BaseDirectory + "Services\\Peldavia_MapGISCitySvr_Mobile\\Conf\\MobileConfig.xml";
            var mobileConfig = new DataSet();
            using (var sr = new StreamReader(configPath, Encoding.Default))
            {
                mobileConfig.ReadXml(sr);
            }
            // The configuration's first table is used as a key/value list. Only the first
            // LimitedExtend row counts.
            var find = mobileConfig.Tables[0].Select("key='LimitedExtend'");
            if (find != null && find.Length != 0)
            {
                findString = Convert.ToString(find[0]["value"]);
            }

            if (!String.IsNullOrEmpty(findString))
            {
                // LimitedExtend is read as four comma-separated bounds in the order
                // minX,maxX,minY,maxY. With "100,120,30,40" and x = 99, the point lies outside the
                // bounds. It is dropped, yet the caller receives the same success string as a
                // stored point. Any other number of parts turns the filter off.
                var range = findString.Split(',');

                if (range.Length == 4 && (x < Convert.ToDouble(range[0]) || x > Convert.ToDouble(range[1]) || y < Convert.ToDouble(range[2]) || y > Convert.ToDouble(range[3])))
                {
                    return "GpsReportSuccess";
                }
            }
            #endregion

            // An unparseable reportTime falls back to the current time, but only for the
            // statistics call. The raw reportTime string is still passed unchanged to
            // dbOper.ReportPosition.
            DateTime repotTm = DateTime.Now;
            if (!DateTime.TryParse(reportTime, out repotTm))
            {
                repotTm = DateTime.Now;
            }
            //保存轨迹点
            PatrolStatistics.Instance.Report(userId, x, y, repotTm);

            try
            {
                // The position is passed as one "x,y" text. A positive count from the database
                // layer means the point was stored. Zero returns the report-failure string, and an
                // exception returns DBOperError.
                if (this.dbOper.ReportPosition(userId, x + "," + y, reportTime, 300, 50f, cpu, battery, memory, speed, accuracy) > 0)
                {
                    return "GpsReportSuccess";
                }
                else
                {
                    return "GpsReortFalse";
                }
            }
            catch
            {
                return "DBOperError";
            }
        }

        /// <summary>
        /// 获取巡检员可新上报的事件的流程
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public List<FlowTypeModel> GetUserCanCreateCaseFlow(int userID)
        {
            try
            {
                // The workflow layer lists the flows this user may start, then turns them into a
                // DataSet. In each row, column 0 is the flow id and column 1 is the flow name.
                DataSet useableFlow = MelveTec.EgovInterface.FlowManage.GetFlowNameIDCollection(MelveTec.EgovInterface.FlowManage.GetUserCanCreateCaseFlow(Convert.ToInt64(userID)));
                // Event types come only from the patrol-report source. Each one is later sent to
                // the client as the text "typeId,typeName".
                string sql = "SELECT EVENT_TYPEID,EVENT_TYPE FROM EVENTTYPE WHERE EVENT_SOURCE = '巡检上报'";
                DataSet eventTypes = dbOper.GetQueryResult(sql);
                // An empty or missing event type table still lets flows be returned, but without
                // descriptions.
                bool hasEventTypes = eventTypes != null && eventTypes.Tables.Count > 0 && eventTypes.Tables[0].Rows.Count > 0;
                if (useableFlow != null)
                {
                    // Builds the cross product of usable flows and event types, with one row per
                    // pair. For example, 2 flows and 3 event types give 6 rows. With no event
                    // types, each flow gets one row with an empty description.
                    DataTable flowTable = new DataTable();
                    flowTable.TableName = "BackDs";
                    flowTable.Columns.Add("FLOWID");
                    flowTable.Columns.Add("FLOWNAME");
                    flowTable.Columns.Add("DESCRIPTION");
                    for (int i = 0; i < useableFlow.Tables[0].Rows.Count; i++)
                    {
                        string flowID = useableFlow.Tables[0].Rows[i][0].ToString();
                        string flowName = useableFlow.Tables[0].Rows[i][1].ToString();
                        if (hasEventTypes)
                        {
                            foreach (DataRow eventType in eventTypes.Tables[0].Rows)
                            {
                                flowTable.Rows.Add(flowID, flowName, eventType[0] + "," + eventType[1]);
                            }
                        }
                        else
                        {
                            flowTable.Rows.Add(flowID, flowName, "");
                        }
                    }

                    // Folds the rows back into one model per flow id. The first row of a flow
                    // builds the model from the whole row, and every later row only appends its
                    // DESCRIPTION.
                    Dictionary<string, FlowTypeModel> flows = new Dictionary<string, FlowTypeModel>();
                    foreach (DataRow row in flowTable.Rows)
                    {
                        string flowID = row["FLOWID"].ToString();
                        if (!flows.ContainsKey(flowID))
                        {
                            flows.Add(flowID, new FlowTypeModel(row));
                        }
                        else
                        {
                            flows[flowID].Descriptions.Add((string)row["DESCRIPTION"]);
                        }
                    }
                    return flows.Values.ToList();
                }

                // Without a usable-flow DataSet, the client still gets a single entry with flow id
                // "0" that carries every event type. ReportEvent only opens a workflow case when
                // FlowID is above zero, so reporting against this entry just saves the event
                // record.
                FlowTypeModel unknownFlow = new FlowTypeModel();
                unknownFlow.FlowID = "0";
                unknownFlow.FlowName = "<类型不详>";
                if (hasEventTypes)
                {
                    foreach (DataRow eventType in eventTypes.Tables[0].Rows)
                    {
                        unknownFlow.Descriptions.Add(eventType[0] + "," + eventType[1]);
                    }
                }
                return new List<FlowTypeModel>() { unknownFlow };
            }
            catch
            {
                // Any failure returns null rather than an empty list, so callers must check for
                // null.
                return null;
            }
        }

        /// <summary>
        /// 保存上报的事件信息,指定流程时先创建流程
        /// </summary>
        /// <param name="userID">上报人ID</param>
        /// <param name="FlowID">流程ID</param>
        /// <param name="caseName">事件类型ID</param>
        /// <param name="eventDetail">事件详情</param>
        /// <param name="eventSituation">移交意见</param>
        /// <param name="time">上报时间</param>
        /// <param name="eventSource">事件来源</param>
        /// <returns>事件ID或错误信息</returns>
        public string ReportEvent(int userID, int FlowID, string caseName, Peldavia_MapGISCitySvr_Mobile.EventDetail eventDetail, string eventSituation, string time, string eventSource)
        {
            // The report time is normalised to one text format before it is written. Text that
            // cannot be parsed falls back to the current time. A null time does not throw, because
            // Convert.ToDateTime returns DateTime.MinValue for null and that value is formatted
            // instead.
            try
            {
                DateTime dt1 = Convert.ToDateTime(time);
                time = dt1.ToString("yyyy/MM/dd HH:mm:ss");
            }
            catch
            {
                DateTime dt1 = DateTime.Now;
                time = dt1.ToString("yyyy/MM/dd HH:mm:ss");
            }

            string caseNo = "";
            // A positive FlowID opens the workflow case first, using the event content as the case
            // name. Any result other than the success text is returned as it is, and no EVENTINFO
            // row is written. For FlowID zero or below, caseNo stays empty.
            if (FlowID > 0)
            {
                string result = this.ReportEvent(userID, FlowID, eventDetail.eventcontent, eventSituation, out caseNo);
                if (result != "事件上报成功")
                {
                    return result;
                }
            }

            string userName = MemberQuery.GetUserNameByUserID(userID);
            // The media record is saved before the event row, and its id is stored as EVENT_SID.
            // Only the first picture is passed on, and a missing picture array passes null.
            string sid = dbOper.AddEventMedia(eventDetail.pipeID0, eventDetail.tableName, eventDetail.firstPics == null ? null : eventDetail.firstPics[0]);
            // A null event source defaults to the patrol-report source, which is the same source
            // GetUserCanCreateCaseFlow uses to list event types.
            string source = eventSource ?? "巡检上报";
            // caseName carries the event type id here. A numeric id goes in unquoted, and a null
            // id becomes the empty literal ''.
            string typeID = caseName == null ? "''" : SqlNumber(caseName);
            string dbType = ConfigurationManager.AppSettings["DataServerType"];
            // The statement shape depends on the DataServerType app setting. Only the exact values
            // SQLSERVER and ORACLE write anything.
            if (dbType == "SQLSERVER")
            {
                // The insert and SELECT @@IDENTITY run as one batch, so the query result is the
                // new EVENT_ID. HANDLEVEL and TEL are always written empty.
                string sql = "INSERT INTO EVENTINFO (EVENT_SOURCE,EVENT_SID,REPORT_Time,HANDLEVEL,EVENT_TYPEID,EVENTDESC,EVENTADDR,TEL,REPORTERID,REPORTER,CASENO,PATROLPOSITION) VALUES('" + SqlText(source) + "','" + SqlText(sid) + "','" + SqlText(time) + "',''," +
                             typeID + ",'" + SqlText(eventDetail.eventcontent) + "','" + SqlText(eventDetail.roadname) + "',''," +
                             userID + ",'" + SqlText(userName) + "','" + SqlText(caseNo) + "','" + SqlText(eventDetail.position) + "')SELECT @@IDENTITY";
                DataSet ds = dbOper.GetQueryResult(sql);
                // The identity comes back as a decimal and is passed through Convert.ToInt32
                // before being returned as text, for example "1057".
                return Convert.ToString(Convert.ToInt32(ds.Tables[0].Rows[0][0]));
            }
            else if (dbType == "ORACLE")
            {
                // The Oracle branch converts the time text with to_date inside the statement
                // instead of sending it as a plain literal.
                string sql = "INSERT INTO EVENTINFO (EVENT_SOURCE,EVENT_SID,REPORT_Time,HANDLEVEL,EVENT_TYPEID,EVENTDESC,EVENTADDR,TEL,REPORTERID,REPORTER,CASENO,PATROLPOSITION) VALUES('" +
                             SqlText(source) + "','" + SqlText(sid) + "',to_date('" + SqlText(time) + "','yyyy-mm-dd hh24:mi:ss'),''," +
                             typeID + ",'" + SqlText(eventDetail.eventcontent) + "','" + SqlText(eventDetail.roadname) + "',''," +
                             userID + ",'" + SqlText(userName) + "','" + SqlText(caseNo) + "','" + SqlText(eventDetail.position) + "')";
                // After a successful Oracle insert, the new id is taken as the largest EVENT_ID in
                // the table. A failed read of that id returns an empty string instead of throwing.
                if (DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql) > 0)
                {
                    sql = "select max(EVENT_ID) from EVENTINFO";
                    string id;
                    try
                    {
                        id = Convert.ToString(DatabaseHelper.PatrolDBInstance.ExecuteScalar(sql));
                    }
                    catch
                    {
                        id = "";
                    }
                    return id;
                }
                // An empty string means the Oracle insert changed no rows. The media record and
                // any workflow case created above are not removed.
                return "";
            }
            else
            {
                // Any other DataServerType returns an empty string without writing the event row.
                // The media record saved above and any workflow case created above stay in place.
                return "";
            }
        }

        /// <summary>
        /// 把上报的事件生成流程
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="FlowID"></param>
        /// <param name="caseName"></param>
        /// <param name="opinion"></param>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public string ReportEvent(int userID, int FlowID, string caseName, string opinion, out string caseNo)
        {
            // caseNo is assigned before anything can fail, so the out value is defined on every
            // early return.
            caseNo = "";

            try
            {
                // This engine instance performs the final hand-over below. The case is created
                // through the static workflow driver.
                WorkFlowEngine wf = new WorkFlowEngine();
                //
                //创建事件上报对话框中选中的流程
                //
                MwCaseStep step = MelveTec.EgovInterface.Runtime.WFCaseDrivers.CreateNewCase(userID, FlowID, null, caseName, "正常", "新增案件");
                // The case number from the new first step is the key used to look the case up and,
                // on failure, to delete it again.
                caseNo = step.CaseNo;

                MelveTec.EgovInterface.Runtime.WFCaseDrivers wfDrivers = new MelveTec.EgovInterface.Runtime.WFCaseDrivers();
                string id0 = string.Empty;
                string activeID = string.Empty;

                // The case lookup must give both the step id (ID0) and the activity id (活动ID). If
                // either is missing or the lookup is empty, the case that was just created is
                // deleted and a message is returned.
                DataSet ds = dbOper.GetCaseInfoByCaseNo(caseNo);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    id0 = ds.Tables[0].Rows[0]["ID0"].ToString();
                    activeID = ds.Tables[0].Rows[0]["活动ID"].ToString();
                    if (id0.Length <= 0 || activeID.Length <= 0)
                    {
                        //如果活动节点为空,那么就要把刚刚创建的流程清除
                        wfDrivers.DeleteNewCase(caseNo);
                        return "没有活动节点";
                    }
                }
                else
                {
                    //如果没有查到id0,可能也是这么个状况
                    wfDrivers.DeleteNewCase(caseNo);
                    return "没有查询到案件信息";
                }

                try
                {
                    //
                    //手机巡检员把任务移交到管段长
                    //
                    HandoverInfo hoi = new HandoverInfo();
                    // HandDirection 1 is the value this class always uses for forward hand-overs.
                    // StepID0 ties the hand-over to the first step found above.
                    hoi.CurrentUserID = userID;
                    hoi.HandDirection = 1;
                    hoi.Opinion = opinion;
                    hoi.StepID0 = Convert.ToInt32(id0);

                    try
                    {
                        // The first step of the current activity must be marked finished before it
                        // can be handed over. If that fails, the case is deleted both through the
                        // workflow driver and through dbOper, and a message is returned.
                        long firstEventCodeByActiveID = MelveTec.EgovInterface.FlowManage.GetFirstEventCodeByActiveID(Convert.ToInt32(activeID));
                        workflow.SetThisStepFinish(Convert.ToInt32(id0), firstEventCodeByActiveID);
                    }
                    catch
                    {
                        //如果设置首步骤完成失败,那么就要把刚刚创建的流程清除
                        wfDrivers.DeleteNewCase(caseNo);
                        dbOper.deleteNewCase(caseNo);
                        return "设置首步骤完成失败";
                    }

                    string result = string.Empty;
                    //启用管理员管理所有人的时候,只移交给自己的上级
                    int[] arrCharge = MemberQuery.GetChargerByUserID(userID);

                    List<int> charge = new List<int>();
                    //
                    //经测试的出的结论为，无论moregateway中电话还是coms中电话如果是00000000000（没有电话时）getchargerbyuserid函数会返回id为0的人
                    //添加是否为0 的判定
                    //
                    for (int i = 0; i < arrCharge.Length; i++)
                    {
                        if (arrCharge[i] != 0)
                        {
                            charge.Add(arrCharge[i]);
                        }
                    }

                    //
                    //默认情况下，任务移交到个人默认移交人处理人上
                    string handOverList = string.Empty;
                    // A patroller's own default receivers are stored in PATROLMEN as one
                    // comma-separated text value.
                    var dtPatrolUserDefinedHandOverTo = "SELECT DefaultHandOverTo FROM PATROLMEN WHERE PATROLMANID=" + userID;
                    var dsPatrolUserDefinedHandOverTo = dbOper.GetQueryResult(dtPatrolUserDefinedHandOverTo);
                    if (dsPatrolUserDefinedHandOverTo != null && dsPatrolUserDefinedHandOverTo.Tables.Count > 0 && dsPatrolUserDefinedHandOverTo.Tables[0].Rows.Count > 0)
                    {
                        handOverList = dsPatrolUserDefinedHandOverTo.Tables[0].Rows[0][0].ToString();
                    }

                    // The extra receivers are used only when the list contains a comma after its
                    // first character. The loop stops one element before the end, so a trailing
                    // comma is expected. For example, "12,15," gives 12 and 15, while "12,15"
                    // gives only 12 and "12" gives nothing. Ids already in the charger list are
                    // skipped, and a non-numeric entry throws and ends in the hand-over exception
                    // message.
                    if (handOverList.IndexOf(',') > 0)
                    {
                        string[] handOverTos = handOverList.Split(',');
                        for (int i = 0; i < (handOverTos.Length - 1); i++)
                        {
                            if (!charge.Contains(Convert.ToInt32(handOverTos[i])))
                            {
                                charge.Add(Convert.ToInt32(handOverTos[i]));
                            }
                        }
                    }

                    int[] acceptor = charge.ToArray();

                    #region  以下是上报过程中移交的默认设置

                    // With explicit receivers, every receiver is paired with every next activity,
                    // grouped by receiver. For example, 2 receivers and 3 next activities give 6
                    // pairs: receiver 1 with activities 1 to 3, then receiver 2 with the same
                    // activities.
                    if (acceptor.Length != 0)
                    {
                        MwFlowNode[] nextNodes = MelveTec.EgovInterface.FlowManage.GetNextActives(Convert.ToInt32(activeID));
                        ActivityAndUserPolymer[] actUserPloy = new ActivityAndUserPolymer[(acceptor.Length * nextNodes.Length)];
                        int k = 0;
                        for (int j = 0; j < acceptor.Length; j++)
                        {
                            for (int i = 0; i < nextNodes.Length; i++)
                            {
                                ActivityAndUserPolymer planStepUsers = new ActivityAndUserPolymer(Convert.ToInt32(nextNodes[i].ID), acceptor[j]);
                                actUserPloy[k] = planStepUsers;
                                k++;
                            }
                        }
                        result = wf.HandoverThisStep(hoi, actUserPloy);
                    }
                    else
                    {
                        try
                        {
                            // With no receivers left after filtering, the engine chooses the
                            // receivers itself. A failure here returns the hand-over failure
                            // message instead of the general exception message.
                            result = wf.HandoverThisStepAuto(hoi);
                        }
                        catch
                        {
                            return "事件移交失败";
                        }
                    }

                    #endregion
                    // The engine reports success with an empty or null result. Any other text is
                    // its own message and is passed back unchanged.
                    if (string.IsNullOrEmpty(result))
                    {
                        return "事件上报成功";
                    }
                    else
                    {
                        return result;
                    }
                }
                catch
                {
                    return "事件移交发生异常";
                }
            }
            catch
            {
                return "事件移交发生异常";
            }
        }

        /// <summary>
        /// 克隆对象
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // The copy is shallow, so the clone and the original share dbOper and anything else
            // held by reference.
            return MemberwiseClone();
        }

        /// <summary>
        /// 如果任务要求上报
        /// 巡检员及时上报
        /// 查询某种表类型的巡检计划名称
        /// </summary>
        /// <param name="patrolType">巡检类型</param>
        /// <returns>计划名称列表</returns>
        public List<PatrolNameModel> GetPatrolName(string patrolType)
        {
            List<PatrolNameModel> patrolModel = new List<PatrolNameModel>();
            try
            {
                // Only leaf plan tables of the given region type are listed (有无子类=0).
                string planSql = "SELECT 计划表名,计划别名,是否需反馈,区域类型 FROM PTMTTBL WHERE 区域类型='" + SqlText(patrolType) + "' AND 有无子类=0";
                DataTable dtPatrolNames = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(planSql);
                if (dtPatrolNames != null && dtPatrolNames.Rows.Count > 0)
                {
                    foreach (DataRow rowPatrolName in dtPatrolNames.Rows)
                    {
                        PatrolNameModel pnm = new PatrolNameModel();
                        // The string casts throw on a DBNull value. The empty catch then ends the
                        // loop, and the plans read so far are still returned.
                        pnm.PlanName = (string)rowPatrolName["计划表名"];
                        pnm.PlanAlias = (string)rowPatrolName["计划别名"];
                        pnm.IsFeedback = Convert.ToInt32(rowPatrolName["是否需反馈"]);
                        pnm.PlanType = (string)rowPatrolName["区域类型"];
                        patrolModel.Add(pnm);
                    }
                }
            }
            catch
            {
            }
            return patrolModel;
        }

        /// <summary>
        /// 如果任务要求上报
        /// 巡检员及时上报
        /// 查询某种表类型的巡检计划任务
        /// </summary>
        /// <param name="userID">巡检员ID</param>
        /// <param name="tableName">查询的巡检类型(计划表名称)</param>
        /// <returns>查询的巡检任务</returns>
        public DataSet GetPatrolPlans(int userID, string tableName)
        {
            string sql = "";
            // Two query shapes exist. A named plan table goes through SqlName and matches the
            // patroller id as quoted text, and it also requires the plan to be unreported, not
            // timed out and enabled. The literal area table name only checks assignment. Both
            // shapes keep only plans whose start and end times include the database's current
            // time, which GetDbSystemDate inserts as an unquoted expression.
            if (tableName != "区域巡检")
            {
                sql = "SELECT * FROM " + SqlName(tableName) +
                    " WHERE 巡检员编号='" + userID +
                    "' AND 计划结束时间>=" + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() +
                    " AND 计划开始时间<=" + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() +
                    " AND 是否已分配=1 AND 是否已反馈=0 AND 是否已超时=0 AND 是否启用=1";
            }
            else
            {
                sql = "SELECT * FROM " + tableName +
                    " WHERE 巡检员编号=" + userID +
                    " AND 计划结束时间>=" + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() +
                    " AND 计划开始时间<=" + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() +
                    " AND 是否已分配=1";
            }
            // Nothing is caught here, so a rejected table name or a database error reaches the
            // caller. JudgePolygonArrived relies on its own catch for this.
            return DatabaseHelper.PatrolDBInstance.ExcuteDataSet(sql);
        }

        /// <summary>
        /// 如果任务要求上报
        /// 巡检员及时上报
        /// 查询某表线计划任务的所有管线点
        /// </summary>
        /// <param name="planName">巡检计划名称</param>
        /// <param name="planId">巡检计划ID</param>
        /// <returns>逐条管线点信息</returns>
        public DataTable GetPointsInLinePlan(string planName, string planId)
        {
            // planId goes through SqlNumber, so "15" is matched as the number 15 and non-numeric
            // text is matched as a quoted literal.
            string sql = "SELECT * FROM LinePoints WHERE 计划ID=" + SqlNumber(planId) + " AND 计划表名='" + SqlText(planName) + "'";
            return DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
        }

        /// <summary>
        /// 修改线路上管线点的是否已到位
        /// </summary>
        /// <param name="tableName">计划表名 空表示巡检LinePoints</param>
        /// <param name="id">线路节点ID</param>
        /// <returns>修改是否成功</returns>
        public bool ArrivePoint(string tableName, string id)
        {
            try
            {
                string sql = "";
                // An empty tableName updates the shared LinePoints table. Any other name must pass
                // SqlName. The arrival time comes from the database clock, not the client.
                if (!string.IsNullOrEmpty(tableName))
                {
                    sql = "UPDATE " + SqlName(tableName) + " SET 是否已到位=1,到位时间=" + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + " WHERE ID=" + SqlNumber(id);
                }
                else
                {
                    sql = "UPDATE LinePoints SET 是否已到位=1,到位时间=" + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + " WHERE ID=" + SqlNumber(id);
                }
                // The result is true only when at least one row changed. An unknown id and any
                // exception, including a rejected table name, both return false.
                return (DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql) > 0);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 判断面状巡检点是否已到位
        /// </summary>
        /// <param name="userID">巡检员ID</param>
        /// <param name="x">经度</param>
        /// <param name="y">纬度</param>
        /// <returns>到位情况</returns>
        public string JudgePolygonArrived(int userID, double x, double y)
        {
            try
            {
                //调用SQLSERVER自定函数判断
                DataSet ds = GetPatrolPlans(userID, "区域巡检");
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    // The decision is left to a database-side SQL Server function that takes the
                    // user id and the coordinates. Only a scalar result of exactly "1" counts as
                    // arrived.
                    string sql = "SELECT dbo.fCS_CheckInArea(" + userID + "," + x + "," + y + ")";
                    // A null scalar makes ToString throw, and that ends up as the exception text
                    // below.
                    if (DatabaseHelper.PatrolDBInstance.ExecuteScalar(sql).ToString() == "1")
                    {
                        return "已到位";
                    }
                    else
                    {
                        return "未到位";
                    }
                }
                return "无计划";
            }
            catch
            {
                return "出异常";
            }
        }

        /// <summary>
        /// 获取未读消息并标记为已读
        /// </summary>
        /// <param name="userID">接受消息用户ID</param>
        /// <returns>读取信息</returns>
        public DataSet GetShortMessage(int userID)
        {
            // Unread messages are joined to FLOW_USERS so each one carries the sender's name. A
            // left join keeps messages whose sender cannot be found.
            string sql = "select MSG_DETAIL,MSG_TIME,名称 from PATROLSHORTMESSAGE p left join FLOW_USERS f on p.SENDERID = f.用户ID where PATROLERID = " + userID + " and ISGET = 0";
            try
            {
                // The messages are read first and marked as read afterwards. If the read throws,
                // nothing is marked. If the update throws, null is returned even though the read
                // succeeded.
                DataSet ds = DatabaseHelper.PatrolDBInstance.ExcuteDataSet(sql);
                DatabaseHelper.PatrolDBInstance.ExecuteNonQuery("UPDATE PATROLSHORTMESSAGE SET ISGET = 1 WHERE PATROLERID = " + userID);

                return ds;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取巡检员的待办任务列表
        /// </summary>
        /// <param name="userID">巡检员的用户ID</param>
        /// <returns>待办任务</returns>
        public DataSet GetOwnTask(int userID)
        {
            // The empty oper value matches neither "yes" nor "no", so no flow filter is applied
            // and no rows are removed afterwards.
            return GetOwnTaskByFlowid(userID, "", "");
        }

        /// <summary>
        /// 获取巡检员的待办任务列表
        /// </summary>
        /// <param name="userID">巡检员的用户ID</param>
        /// <returns>待办任务</returns>
        public DataSet GetOwnTaskByFlowid(int userID, string flowid, string oper)
        {
            try
            {
                QueryFilterCollection filters = new QueryFilterCollection();

                //如果oper为no并且flowid不为空,那么查询时不加flowid的限制
                if (oper == "yes")
                {
                    // With oper "yes", the query itself is limited to flowid. With oper "no", the
                    // limit is applied after the query through getShouldDeleteRows, and any other
                    // value applies no flow limit at all.
                    filters.Add(new QueryFilter(QueryFilterEnum.FlowId, flowid));
                }
                //只需要未处理的
                filters.Add(new QueryFilter(QueryFilterEnum.IsFinished));
                //只需要具备移交权限的
                filters.Add(new QueryFilter(QueryFilterEnum.HasHandOverAthourity));
                // The step query returns at most 1000 steps. Super administrators skip the group
                // filter and see steps from every group.
                filters.Add(new QueryFilter(QueryFilterEnum.MaxNumber, "1000"));
                //不是管理员的话，只能看到自己的待办任务
                if (!MemberQuery.IsSuperAdmin(userID))
                {
                    filters.Add(new QueryFilter(QueryFilterEnum.UserHaveGroup, userID.ToString()));
                }

                QueryStepData query = new QueryStepData(filters);

                query.QueryTotalNum();
                // Query returns step ids, which FieldStuffing turns into one table row per step
                // holding the fields listed below.
                string[] tempStepIds = query.Query();

                FieldCollection fields = new FieldCollection();
                fields.Add(FieldEnum.SysCode);
                fields.Add(FieldEnum.FlowName);
                fields.Add(FieldEnum.CaseName);
                fields.Add(FieldEnum.CaseNo);
                fields.Add(FieldEnum.ActiveName);
                fields.Add(FieldEnum.BeginDate);
                fields.Add(FieldEnum.CaseOption);
                fields.Add(FieldEnum.Position);

                FieldStuffing fs = new FieldStuffing(tempStepIds, fields);

                DataTable stepTable = fs.Stuff();
                if (stepTable != null)
                {
                    if (oper == "no")
                    {
                        // Rows to drop are collected first and removed afterwards, because
                        // removing rows while enumerating Rows throws.
                        List<DataRow> lstDelRows = getShouldDeleteRows(stepTable, flowid);
                        foreach (DataRow dr in lstDelRows)
                        {
                            stepTable.Rows.Remove(dr);
                        }
                    }
                    foreach (DataRow dr in stepTable.Rows)
                    {
                        // The Replace target is the literal characters backslash and n followed by
                        // the opinion label, not a real newline, since "\\n" escapes the
                        // backslash.
                        dr["Opinion"] = Convert.ToString(dr["Opinion"]).ToString().Replace("\\n承办意见:", "");
                    }

                    // The stuffed table becomes the only table of a new DataSet.
                    return new DataSet() { Tables = { stepTable } };
                }
                // Null is returned both when stuffing gives no table and when anything throws, so
                // callers cannot tell the two cases apart.
                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取应该删除的rows
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private List<DataRow> getShouldDeleteRows(DataTable dt, string flowid)
        {
            // Returns the rows that the "no" mode of GetOwnTaskByFlowid removes from a patroller's
            // task list. Any exception ends the search and returns the rows collected so far.
            var result = new List<DataRow>();
            try
            {
                //步骤1:
                //删除那些是管理员查看的，但是同时存在管理员上报的任务，那么就要把管理员查看的任务干掉
                //界面上显示的是管辖范围内的所有任务，但是已经被人接受的任务对于管辖范围内的其他人来说就应该不可见
                foreach (DataRow dr in dt.Rows)
                {
                    // A row for the area administrator's viewing activity is dropped when the same
                    // case also has a row for the area administrator's reporting activity. For
                    // example, if case A has both rows, its viewing row is dropped. If case B has
                    // only the viewing row, that row is kept.
                    if (dr["ActiveName"].ToString() == "片区管理员查看")
                    {
                        // The case number is placed inside the DataTable filter between quotes. A
                        // quote in the number breaks the expression, and the outer catch then
                        // returns the partial result.
                        DataRow[] drs = dt.Select("CaseNo='" + dr["CaseNo"] + "' AND ActiveName='片区管理员上报'");
                        if (drs != null && drs.Length > 0)
                        {
                            result.Add(dr);
                            continue;
                        }
                    }
                }
                // Without a flow id, only the first step applies.
                if (string.IsNullOrEmpty(flowid))
                {
                    return result;
                }
                var flowName = MelveTec.EgovInterface.FlowManage.GetFlowNameByFlowID(Convert.ToInt64(flowid));
                //步骤2:
                result.AddRange(dt.Select("FlowName='" + flowName + "'").Except(result));

                //步骤3:
                //如果配置文件中配置"当前上报时只显示手机端上报的内容"
                //任何手机端上报都要有对应的表单,否则不显示
                var settingXml = AppDomain.CurrentDomain.BaseDirectory +
                                 "Services\\Peldavia_MapGISCitySvr_Mobile\\Conf\\MobileConfig.xml";
                // The third step is optional. It runs only when the configuration file exists and
                // its OnlyShowHandoverFormEvent value is exactly "1".
                if (!File.Exists(settingXml))
                {
                    return result;
                }
                DataSet ds = new DataSet();
                using (var sr = new StreamReader(settingXml, Encoding.Default))
                {
                    ds.ReadXml(sr);
                }
                var find = ds.Tables[0].Select("key='OnlyShowHandoverFormEvent'");
                if (find == null || find.Length == 0 || Convert.ToString(find[0]["value"]) != "1")
                {
                    return result;
                }
                var filePath = AppDomain.CurrentDomain.BaseDirectory + "Services\\Peldavia_MapGISCitySvr_Mobile\\Conf\\HandoverForms.xml";
                ds = new DataSet();
                // Only the schema is read, because just the form table names are needed. If
                // HandoverForms.xml is missing, ReadXmlSchema throws and the result of the first
                // two steps is returned.
                ds.ReadXmlSchema(filePath);
                var names = new List<string>();
                foreach (DataTable table in ds.Tables)
                {
                    names.Add(table.TableName);
                }
                foreach (DataRow dr in dt.Rows)
                {
                    if (Convert.ToString(dr["FlowName"]) == flowName)
                    {
                        continue;
                    }
                    else
                    {
                        // Rows of other flows stay only when a form table named flow name,
                        // underscore, activity name exists. For example, a valve-closing step of
                        // the repair flow is kept only if the schema has a table named 维修抢修_关阀.
                        if (!names.Contains(dr["FlowName"] + "_" + dr["ActiveName"]) && !result.Contains(dr))
                        {
                            result.Add(dr);
                        }
                    }
                }
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// 全图比对表单图纸资料上传
        /// </summary>
        /// <param name="fileName">文件类型名称</param>
        /// <param name="file">文件流</param>
        /// <param name="infoNo">热线工单号</param>
        /// <returns></returns>
        public bool UploadFile(string fileName, Stream file, string tableName, string infoNo)
        {
            // The first seven characters of fileName select the photo kind, so the name must start
            // with one of the two seven-character photo prefixes. A name shorter than seven
            // characters throws ArgumentOutOfRangeException.
            string type = fileName.Substring(0, 7);
            string str = "";
            // Only the two listed tables and two photo kinds produce a SET clause.
            switch (tableName)
            {
                case "JINANANLOUINFO":
                    if (type.Equals("暗漏维修前照片"))
                    {
                        str = "JINANANLOUINFO SET 前照片 = '" + SqlText(fileName) + "'";
                    }
                    else if (type.Equals("暗漏维修后照片"))
                    {
                        str = "JINANANLOUINFO SET 后照片 = '" + SqlText(fileName) + "'";
                    }
                    break;
                case "JINANFIXINFO":
                    if (type.Equals("暗漏维修前照片"))
                    {
                        str = "JINANFIXINFO SET 前照片 = '" + SqlText(fileName) + "'";
                    }
                    else if (type.Equals("暗漏维修后照片"))
                    {
                        str = "JINANFIXINFO SET 后照片 = '" + SqlText(fileName) + "'";
                    }
                    break;
            }
            // Every row with that hotline order number receives the file name. The result is true
            // when at least one row changed.
            string sql = "UPDATE " + str + " WHERE 热线工单号 = '" + SqlText(infoNo) + "'";
            return DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql) > 0;
        }

        /// <summary>
        /// StatusCode "0000" means the photo row was written. "1001" means the insert changed
        /// nothing or reported a message. After an exception only Message is set, and StatusCode
        /// keeps whatever Status starts with.
        /// </summary>
        public Status InsertPhotoInfo(string GUID, string Name, string Remark, string Time)
        {
            Status status = new Status();
            string msg = "";
            string sql = "";
            DateTime dateTime = DateTime.Now; ;
            try
            {
                // A blank or unparseable Time silently keeps the current time.
                if (!string.IsNullOrWhiteSpace(Time))
                {
                    try
                    {
                        dateTime = Convert.ToDateTime(Time);
                    }
                    catch
                    {
                    }
                } 
                // ConvertDate supplies a date expression suited to the database, inserted unquoted
                // between the escaped text values.
                sql = "insert into PHOTOINFO(GUID,PHOTONAME,TIME,REMARK) values('" + SqlText(GUID) + "','" + SqlText(Name) + "'," + DatabaseHelper.PatrolDBInstance.Oper.ConvertDate(dateTime) + ",'" + SqlText(Remark) + "')";
                // Success needs both a positive row count and an empty message from the database
                // layer.
                if (DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql, out msg) > 0 && msg == "")
                {
                    status.StatusCode = "0000";
                }
                else
                {
                    status.StatusCode = "1001";
                    status.Message = "添加照片附属数据失败";
                }
            }
            catch
            {
                status.Message = "添加照片附属数据时失败";
            }
            return status;
        }

        /// <summary>
        /// 反馈事件
        /// </summary>
        /// <param name="userID">反馈人ID</param>
        /// <param name="caseNo">事件案件编号</param>
        /// <param name="caseID0">事件活动ID0</param>
        /// <param name="opinion">反馈意见</param>
        /// <param name="backpics">反馈图片</param>
        /// <returns>反馈结果</returns>
        public string FeedbackEvent(int userID, string caseNo, int caseID0, string opinion, byte[][] backpics)
        {
            try
            {
                //保存附件
                if (backpics != null && backpics.Length != 0 && backpics[0] != null)
                {
                    //目前只支持一张照片
                    dbOper.FeedbackEvent(caseNo, backpics[0]);
                }

                //开始移交
                string activeID = string.Empty;

                // The current activity is looked up from the step id the client sent, not from the
                // case number.
                DataSet ds = dbOper.GetCaseInfoByID0(caseID0);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    activeID = ds.Tables[0].Rows[0]["活动ID"].ToString();
                    if (activeID.Length <= 0)
                    {
                        return "通过ID0获取到当前在办节点失败";
                    }
                }
                else
                {
                    return "没有查询到案件信息";
                }

                WorkFlowEngine wf = new WorkFlowEngine();
                //设置当前办理节点的首步骤完成
                long firstEventCodeByActiveID = MelveTec.EgovInterface.FlowManage.GetFirstEventCodeByActiveID(Convert.ToInt32(activeID));
                // The first step of the activity is marked finished before the hand-over,
                // following the same order as the event report hand-over.
                wf.SetThisStepFinish(caseID0, firstEventCodeByActiveID);

                HandoverInfo hoi = new HandoverInfo();
                hoi.CurrentUserID = userID;
                hoi.HandDirection = 1;
                hoi.Opinion = opinion;
                hoi.StepID0 = caseID0;
                // Receivers are always chosen automatically here. Chargers and default receivers
                // are not looked up, unlike ReportEvent and ATHandoverForm.
                string result = wf.HandoverThisStepAuto(hoi);

                if (string.IsNullOrEmpty(result))
                {
                    return "移交成功";
                }
                else
                {
                    return result;
                }
            }
            catch (Exception ex)
            {
                // The raw exception message is returned, so callers can only recognise success by
                // comparing with the exact success text.
                return ex.Message;
            }
        }

        /// <summary>
        /// 登陆
        /// </summary>
        /// <param name="userName">登录名</param>
        /// <param name="password">密码</param>
        /// <returns>
        /// 二维表
        /// 1:UserID
        /// 2:IsOnline
        /// 3:PatrolPlanID
        /// 或者返回错误信息</returns>
        public DataTable UserLogin(string userName, string password, string ip)
        {
            // Every outcome comes back as a key/value table. A failure gets an ErrMsg row, and a
            // success gets the configuration rows followed by UserId, IsOnline, an optional Type
            // row, and a token row in every case.
            string errMsg = string.Empty;
            DataTable dt = null;
            bool loggedIn = false;
            try
            {
                // An unknown login name throws at once. The catch below turns the message into the
                // ErrMsg row.
                int userID = MemberQuery.GetUserIDByLoginName(userName);
                if (userID <= 0)
                {
                    throw new Exception("当前用户名无效");
                }
                // The default is "1", so a missing or unreadable configuration restricts login to
                // active patrolmen.
                String OnlyPatrolmanLogin = "1";
                StreamReader sr = null;
                try
                {
                    sr = new StreamReader(AppDomain.CurrentDomain.BaseDirectory + "Services\\Peldavia_MapGISCitySvr_Mobile\\Conf\\MobileConfig.xml", Encoding.Default);
                    DataSet dSet = new DataSet();
                    dSet.ReadXml(sr);
                    sr.Close();
                    sr.Dispose();
                    DataRow[] dr = dSet.Tables[0].Select("key='OnlyPatrolmanLogin'");
                    if (dr != null && dr.Length != 0)
                    {
                        OnlyPatrolmanLogin = Convert.ToString(dr[0]["value"]);
                    }

                }
                catch
                {
                    OnlyPatrolmanLogin = "1";
                    if (sr != null)
                    {
                        sr.Close();
                        sr.Dispose();
                    }
                }

                if (OnlyPatrolmanLogin == "1")
                {
                    string sql = "select USERID from PATROLMAN where USERID = " + userID + " and EXIST = 1";
                    // Login is refused when the user has no active PATROLMAN row or when the count
                    // query reports any error text.
                    int num = DatabaseHelper.PatrolDBInstance.GetRecordCount(sql, out errMsg);
                    if (num <= 0 || errMsg != "")
                    {
                        throw new Exception("当前未具备登陆权限");
                    }
                }

                string excuteSql = "";
                // The patrolman row is read before login. If the read fails, dtExcute stays null
                // and the Type row is left out.
                excuteSql = "select * from patrolman where userid='" + userID + "' and exist=1";
                DataTable dtExcute = null;
                try
                {
                    dtExcute = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(excuteSql);
                }
                catch { }

                //是否登陆前在线
                bool isOnline = MemberRuntime.IsUserOnline(userID, "");

                //登陆
                MelveTec.WebSysModule.UserInfo userInfo = MemberRuntime.UserLogin(userName, password, "", out errMsg);
                // isOnline was read before MemberRuntime.UserLogin, so IsOnline reports whether
                // the user already had a session. Login counts as successful only with an empty
                // error text and a user object.
                if (string.IsNullOrEmpty(errMsg) && userInfo != null)
                {
                    // loggedIn is the only thing that later allows a token to be issued.
                    loggedIn = true;
                    //67系统 
                    Compatible67.Instance.UserLogin(userID);
                    //记录登录时间
                    dbOper.LogIn(userID);

                    // Login side effects run in a fixed order: the compatibility login, the login
                    // time, the statistics log, then clearing the error record that UserLogOut
                    // starts.
                    PatrolStatistics.Instance.RecordPatrolManLog(userID, "login");

                    //清空异常记录
                    dbOper.FinishError(userID.ToString());

                    string configPath = AppDomain.CurrentDomain.BaseDirectory + "Services\\Peldavia_MapGISCitySvr_Mobile\\Conf\\MobileConfig.xml";
                    if (File.Exists(configPath))
                    {
                        DataSet mobileConfig = new DataSet();
                        using (var reader = new StreamReader(configPath, Encoding.Default))
                        {
                            mobileConfig.ReadXml(reader);
                        }
                        // The response table is the configuration table itself, so every key/value
                        // pair in MobileConfig.xml reaches the client together with the rows added
                        // below.
                        dt = mobileConfig.Tables[0];
                    }
                    else
                    {
                        dt = new DataTable("Parameter");
                        dt.Columns.Add("Key");
                        dt.Columns.Add("Value");
                    }

                    // The plan id must be resolved before any other row is added, because the
                    // whole table is sent back to the client.
                    checkPatrolPlanId(dt);
                    // Rows are added by position, so the first two columns of the configuration
                    // table must be the key and the value.
                    dt.Rows.Add("UserId", userID.ToString());
                    dt.Rows.Add("IsOnline", isOnline ? "1" : "0");

                    //user type  施工方（施工队 0） 监理方（监理公司 1） 管网公司 （水司项目经理 2）
                    int type = 0;
                    if (dtExcute != null)
                    {
                        // The patrolman TYPE text maps to 0, 1 or 2 for the three known party
                        // names, and any other text maps to 3.
                        if (dtExcute.Rows[0]["TYPE"].ToString() == "施工方")
                        {
                            type = 0;
                        }
                        else if (dtExcute.Rows[0]["TYPE"].ToString() == "监理方")
                        {
                            type = 1;
                        }
                        else if (dtExcute.Rows[0]["TYPE"].ToString() == "水司项目经理")
                        {
                            type = 2;
                        }
                        else
                        {
                            type = 3;
                        }
                        dt.Rows.Add("Type", type);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception after dt was built leaves dt as it is. The error text is then
                // dropped, because the ErrMsg row is only written when dt is null.
                errMsg = ex.Message;
            }
            if (dt == null)
            {
                // Failed logins get a new two-column table holding only the ErrMsg row.
                dt = new DataTable("Parameter");
                dt.Columns.Add("Key");
                dt.Columns.Add("Value");
                dt.Rows.Add("ErrMsg", errMsg);
            }
            //添加Tocken
            try
            {
                // Tokens are kept in the shared TokenTool.TokenList and keyed by client ip and
                // login name. The same user logging in from another ip gets a second token.
                if (BaseConfig.RequestToken && loggedIn)
                {
                    string token = string.Empty;
                    Peldavia.MapGISCitySvr.Lawer.Base.Token usrTk = TokenTool.TokenList.Find(
                        t => t.IP == ip && t.LoginName == userName);
                    if (usrTk == null)
                    {
                        //用户不存在，表示没有登录过系统，此时需要生成一个唯一的Token
                        usrTk = new Peldavia.MapGISCitySvr.Lawer.Base.Token(System.DateTime.Now, Guid.NewGuid().ToString().Replace("-", ""), userName, ip);
                        //添加登录用户到 TokenList 列表中进行管理
                        TokenTool.TokenList.Add(usrTk);
                    }
                    else
                    {
                        //用户存在，则更新用户的最近访问时间
                        usrTk.LastTime = System.DateTime.Now;
                    }
                    token = usrTk.token;
                    dt.Rows.Add("token", token);
                }
                else
                {
                    // Every path adds a token row, which is empty when tokens are disabled, login
                    // failed or token handling threw.
                    dt.Rows.Add("token", "");
                }
            }
            catch
            {
                dt.Rows.Add("token", "");
            }
            return dt;
        }

        /// <summary>
        /// Makes the PatrolPlanID row hold a numeric flow id. A value that already parses as a long
        /// is left alone. Any other value, or the default plan flow name when the row is missing,
        /// is treated as a flow name and replaced by that flow's id.
        /// </summary>
        private void checkPatrolPlanId(DataTable dt)
        {
            try
            {
                var rows = dt.Select("key='PatrolPlanID'");
                DataRow row = null;
                string planID = "巡检计划";
                if (rows.Length != 0)
                {
                    row = rows[0];
                    planID = Convert.ToString(row["value"]);
                    long lngID = 0;
                    if (long.TryParse(planID, out lngID))
                    {
                        return;
                    }
                }
                else
                {
                    row = dt.NewRow();
                    row["key"] = "PatrolPlanID";
                    dt.Rows.Add(row);
                }
                // The flow name is looked up in the workflow's flow list. For example, a
                // configured value of 日常巡检 is replaced by the 流程ID of the flow with that name. If
                // no flow matches, indexing [0] throws, the empty catch swallows it, and a newly
                // added row keeps a null value.
                row["value"] = MelveTec.EgovInterface.FlowManage.GetFlowNameIDCollection().Table.Select("流程名称='" + planID + "'")[0]["流程ID"];
            }
            catch
            {
            }
        }

        /// <summary>
        /// 退出登录并生成异常记录
        /// </summary>
        /// <param name="userID">巡检员用户ID</param>
        public void UserLogOut(int userID)
        {
            try
            {
                // Logout side effects run in one try block, so an exception in any step skips all
                // later steps, including the error record.
                MemberRuntime.UserLogOut(userID, "");
                MemberRuntime.SetUserOffLine(userID);

                //记录退出时间
                dbOper.LogOut(userID);

                PatrolStatistics.Instance.RecordPatrolManLog(userID, "logout");

                //生成异常记录
                dbOper.StartError(userID.ToString());
            }
            catch
            {
            }
        }

        /// <summary>
        /// 获取计划表的反馈词
        /// </summary>
        /// <param name="tablename">查表的名称</param>
        /// <returns>表内容</returns>
        public DataSet GetFeedbackWords(string tablename)
        {
            try
            {
                // Feedback words are joined to event words by their description text, which
                // attaches a FLOWID. The FLOWID is null where no event word matches.
                string sql = "SELECT p.*,e.FLOWID FROM PatrolFeedBackWords p left join EVENTWORDS e on p.事件描述=e.WORDDETAIL WHERE 计划表名称='" + SqlText(tablename) + "'";
                return DatabaseHelper.PatrolDBInstance.ExcuteDataSet(sql);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 巡检员反馈巡视计划
        /// userID,planID是反馈人ID和计划ID
        /// feedWord中第一个值是反馈的结果描述
        /// </summary>        
        /// <returns>反馈结果</returns>
        public string Feedback(List<FeedItem> items)
        {
            // This class's ReportEvent is passed to FeedbackOper as a method group. Which overload
            // binds depends on the delegate type FeedbackOper expects.
            FeedbackOper feedback = new FeedbackOper(ReportEvent);
            return feedback.Feedback(items);
        }

        /// <summary>
        /// 获取任务列表，界面显示的任务列表
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public DataTable GetPlan(int userID, string flowid)
        {
            try
            {
                // Takes the patroller's unfinished steps inside flowid, then lets GetMyPlan attach
                // plan details for those steps. An empty result at either stage, or any exception,
                // returns null.
                DataSet ds = GetOwnTaskByFlowid(userID, flowid, "yes");
                if (ds == null || (ds.Tables.Count == 0) || (ds.Tables[0].Rows.Count == 0))
                {
                    return null;
                }
                ds = (new PhoneDBOper()).GetMyPlan(userID, ds.Tables[0]);
                if (ds == null || (ds.Tables.Count == 0) || (ds.Tables[0].Rows.Count == 0))
                {
                    return null;
                }
                return ds.Tables[0];
            }
            catch
            {
                return null;
            }
        }

        public DataTable GetTaskState(int userID, string flowid)
        {
            // The output has one row per equipment point or line segment. An empty table is
            // returned when there is no plan, and rows added before an exception are kept.
            DataTable dt = new DataTable();
            dt.Columns.Add("taskId");
            dt.Columns.Add("layerName");
            dt.Columns.Add("pipeId");
            dt.Columns.Add("isArrive");
            dt.Columns.Add("isFeedback");
            dt.Columns.Add("feedbackTotal");

            try
            {
                DataTable dt1 = GetPlan(userID, flowid);
                if (dt1 == null || dt1.Rows.Count == 0)
                {
                    return dt;
                }

                foreach (DataRow row in dt1.Rows)
                {
                    // feedbackTotal counts the distinct feedback times of the task, so each
                    // feedback submission counts once however many result rows it wrote.
                    DataTable dt2 = DatabaseHelper.PatrolDBInstance.ExcuteDataTable("SELECT FB_TIME FROM PATROL_FBRESULTS WHERE TaskID=" + row["Task_ID"] + " GROUP BY FB_TIME");
                    int feedbackTotal = dt2 == null ? 0 : dt2.Rows.Count;
                    string[] arriveState = Convert.ToString(row["Arrive_State"]).Split(',');
                    // A non-empty EquipAREA marks a point plan, and every point gets its own row.
                    if (!string.IsNullOrEmpty(Convert.ToString(row["EquipAREA"])))
                    {
                        //如果是设备类型不是空的就是点状

                        string[] fbStat = Convert.ToString(row["Feedback_State"]).Split(',');
                        string[] equipTypes = Convert.ToString(row["EQUIP_TYPE"]).Split(',');
                        // EQUIP_TYPE is a comma-separated list of layers. EQUIP_ENTITIES holds one
                        // '|'-separated group of comma-separated ids per layer. j runs across all
                        // groups, so it lines up with the flat Arrive_State list.
                        string[] equipEntities = Convert.ToString(row["EQUIP_ENTITIES"]).Split('|');
                        int j = 0;
                        for (int i = 0; i < equipTypes.Length; i++)
                        {
                            string[] equipEntity = equipEntities[i].Split(',');
                            foreach (string e in equipEntity)
                            {
                                string doFbStat = "";
                                // Feedback state is used only when its list is as long as the
                                // arrival list. Otherwise it is left empty. For example,
                                // EQUIP_TYPE "A,B", EQUIP_ENTITIES "1,2|7" and Arrive_State
                                // "1,0,0" give the rows (A,1,1), (A,2,0) and (B,7,0).
                                if (arriveState.Length == fbStat.Length)
                                {
                                    doFbStat = fbStat[j];
                                }
                                dt.Rows.Add(row["Task_ID"], equipTypes[i], e, arriveState[j], doFbStat, feedbackTotal);
                                j++;
                            }

                        }
                    }
                    else
                    {
                        // Line plans have no entity ids, so each arrival flag becomes a row whose
                        // pipeId is its index and whose feedback state is 0.
                        for (int i = 0; i < arriveState.Length; i++)
                        {
                            dt.Rows.Add(row["Task_ID"], "", i, arriveState[i], 0, feedbackTotal);
                        }
                    }
                }
            }
            catch { }
            return dt;

        }

        /// <summary>
        /// 获取实时消息数量
        /// </summary>
        /// <param name="userID">巡检员ID</param>
        /// <returns>消息类型</returns>
        public virtual GetCurrMsgResult GetMyCurrMsg(int userID, string flowid, string casenos)
        {
            // Collects the badge counts shown on the client. Any exception marks the result
            // unsuccessful with the message, and counts set before the failure stay filled.
            GetCurrMsgResult result = new GetCurrMsgResult();
            try
            {
                //记录登陆信息
                dbOper.LogIn(userID);
                string[] caseNos;
                // casenos lists the case numbers the client already knows. Every task row with one
                // of those numbers lowers its count, so only new cases are counted.
                if (!string.IsNullOrEmpty(casenos))
                {
                    caseNos = casenos.Split(',');
                }
                else
                {
                    caseNos = new string[0];
                }

                // Messages are counted without marking them read, unlike GetShortMessage.
                string sql = "select count(*) from PATROLSHORTMESSAGE where ISGET= 0 and PATROLERID= " + userID;
                result.newShortMessageCount = Convert.ToInt32(DatabaseHelper.PatrolDBInstance.ExecuteScalar(sql));

                DataTable dtOwnTask = GetPlan(userID, flowid);
                if (dtOwnTask != null && dtOwnTask.Rows.Count > 0)
                {
                    // Counts plan tasks inside flowid. For example, 5 rows of which 2 cases are
                    // known give newMyPlanCount 3.
                    int count = dtOwnTask.Rows.Count;
                    foreach (DataRow dr in dtOwnTask.Rows)
                    {
                        if (caseNos.Contains(Convert.ToString(dr["CASENO"])))
                        {
                            count--;
                        }
                    }
                    result.newMyPlanCount = count;
                }
                else
                {
                    result.newMyPlanCount = 0;
                }

                // The "no" mode counts the steps outside flowid after getShouldDeleteRows has
                // filtered them.
                DataSet ds = GetOwnTaskByFlowid(userID, flowid, "no");
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    int count = ds.Tables[0].Rows.Count;
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        if (caseNos.Contains(Convert.ToString(dr["CaseNo"])))
                        {
                            count--;
                        }
                    }

                    // Valve work is counted separately and then subtracted. The valve count does
                    // not exclude known cases, so the difference can drop below zero and is
                    // clamped. For example, 4 rows with 3 known and 2 valve steps give 1 − 2 = −1,
                    // which is reported as 0.
                    int valveCount = ds.Tables[0].Select(
                        "(FlowName='闸门操作' AND ActiveName='录入操作反馈') OR " +
                        "(FlowName='维修抢修' AND (ActiveName='关阀' OR ActiveName='开阀'))").Length;
                    int s = count - valveCount;
                    result.newOwnTaskCount = s >= 0 ? s : 0;
                    result.newOwnValveCount = valveCount;
                }
                else
                {
                    result.newOwnTaskCount = 0;
                    result.newOwnValveCount = 0;
                }

                //结合任务列表的查询条件与结果查询各类型作业的新作业数
                DataTable dt = GetPlanTask(userID, "today");
                if (dt != null)
                {
                    int i = dt.Rows.Count;
                    result.newOwnJobCount = i;
                }
                else
                {
                    result.newOwnJobCount = 0;
                }

                //查询新抢修任务
                dt = GetRepairTask(userID);
                // Every open repair order currently handled by the user counts, whether new or
                // not.
                if (dt != null)
                {
                    result.newMyRepairTaskCount = dt.Rows.Count;
                }

                else
                {
                    result.newMyRepairTaskCount = 0;
                }

                result.rnt.IsSuccess = true;
            }
            catch (Exception e)
            {
                result.rnt.IsSuccess = false;
                result.rnt.Msg = e.Message;
            }
            return result;
        }

        public virtual GetCurrMsgResult_SX GetMyCurrMsg_SX(int userID, string flowid, string casenos)
        {
            // Same counts as GetMyCurrMsg, plus the pipe-plan count and the project notice count.
            // Unlike there, a failure while counting pipe plans is swallowed and leaves that count
            // unset.
            GetCurrMsgResult_SX result = new GetCurrMsgResult_SX();
            try
            {
                //记录登陆信息
                dbOper.LogIn(userID);
                string[] caseNos;
                if (!string.IsNullOrEmpty(casenos))
                {
                    caseNos = casenos.Split(',');
                }
                else
                {
                    caseNos = new string[0];
                }

                string sql = "select count(*) from PATROLSHORTMESSAGE where ISGET= 0 and PATROLERID= " + userID;
                result.newShortMessageCount = Convert.ToInt32(DatabaseHelper.PatrolDBInstance.ExecuteScalar(sql));

                DataTable dtOwnTask = GetPlan(userID, flowid);
                if (dtOwnTask != null && dtOwnTask.Rows.Count > 0)
                {
                    int count = dtOwnTask.Rows.Count;
                    foreach (DataRow dr in dtOwnTask.Rows)
                    {
                        if (caseNos.Contains(Convert.ToString(dr["CASENO"])))
                        {
                            count--;
                        }
                    }
                    result.newMyPlanCount = count;
                }
                else
                {
                    result.newMyPlanCount = 0;
                }

                try
                {
                    var path = AppDomain.CurrentDomain.BaseDirectory + "Services\\Peldavia_MapGISCitySvr_Mobile\\Conf\\MobileConfig.xml";
                    DataSet config = new DataSet();
                    using (var sr = new StreamReader(path, Encoding.Default))
                    {
                        config.ReadXml(sr);
                    }
                    var find = config.Tables[0].Select("key='管线巡检'");
                    // The 管线巡检 value lists plan types separated by commas. For example, "A,B"
                    // becomes the filter PLANTYPE in ('A','B').
                    var pipePlanArray = "";
                    if (find != null && find.Length != 0)
                    {
                        pipePlanArray = Convert.ToString(find[0]["value"]);
                    }

                    if (!string.IsNullOrEmpty(pipePlanArray))
                    {
                        // When there is no plan table, dtOwnTask is null, Select throws, and the
                        // empty catch leaves PipeAndPointNum unset.
                        var fi2 = dtOwnTask.Select("PLANTYPE in ('" + pipePlanArray.Replace(",", "','") + "')");
                        if (fi2 != null)
                        {
                            result.PipeAndPointNum = fi2.Length;
                        }
                        else
                        {
                            result.PipeAndPointNum = 0;
                        }
                    }
                }
                catch
                {

                }
                DataSet ds = GetOwnTaskByFlowid(userID, flowid, "no");
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    int count = ds.Tables[0].Rows.Count;
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        if (caseNos.Contains(Convert.ToString(dr["CaseNo"])))
                        {
                            count--;
                        }
                    }

                    int valveCount = ds.Tables[0].Select(
                        "(FlowName='闸门操作' AND ActiveName='录入操作反馈') OR " +
                        "(FlowName='维修抢修' AND (ActiveName='关阀' OR ActiveName='开阀'))").Length;
                    int s = count - valveCount;
                    result.newOwnTaskCount = s >= 0 ? s : 0;
                    result.newOwnValveCount = valveCount;
                }
                else
                {
                    result.newOwnTaskCount = 0;
                    result.newOwnValveCount = 0;
                }

                //结合任务列表的查询条件与结果查询各类型作业的新作业数
                DataTable dt = GetPlanTask(userID, "today");
                if (dt != null)
                {
                    int i = dt.Rows.Count;
                    result.newOwnJobCount = i;
                }
                else
                {
                    result.newOwnJobCount = 0;
                }

                //查询新抢修任务
                dt = GetRepairTask(userID);
                if (dt != null)
                {
                    result.newMyRepairTaskCount = dt.Rows.Count;
                }
                else
                {
                    result.newMyRepairTaskCount = 0;
                }

                // This query runs on the business database, not the patrol database. It counts
                // distinct projects where the user is the supervisor and the patrol notification
                // flag is set.
                sql = string.Format(@"select distinct t1.* from dbo.PROJECTBASEINFO t1,dbo.PROJECTSTART t2,dbo.PROJECTPATROL t3
                                where t1.PROJECTNUM = t2.PROJECTNUM and t1.PROJECTNUM = t3.PROJECTNUM
                                and t3.ISNOTIFY = 1 and t2.SUPMAN = '{0}'", userID);
                dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
                // A null table leaves newSZGCNoteCount at its default.
                if (dt != null)
                {
                    result.newSZGCNoteCount = dt.Rows.Count;
                }

                result.rnt.IsSuccess = true;
            }
            catch (Exception e)
            {
                result.rnt.IsSuccess = false;
                result.rnt.Msg = e.Message;
            }
            return result;
        }

        /// <summary>
        /// 读取反馈信息按类型
        /// </summary>
        /// <param name="PatrolTypeList"></param>
        /// <returns></returns>
        public DataTable GetFbGroupByType(string PatrolTypeList)
        {
            string sql = "";
            // A blank list returns feedback settings for every plan type.
            if (string.IsNullOrWhiteSpace(PatrolTypeList))
            {
                sql = " select PLANTYPEID,FB_DESC,FB_TYPE,FB_GROUP from PATROL_FBBASEINFO";
            }
            else
            {
                // Each item is trimmed of spaces and single quotes and then passed through
                // SqlNumber. For example, " 1,'2', x" becomes 1,2,'x' inside the IN list.
                string typeList = string.Join(",", PatrolTypeList.Split(',').Select(t => SqlNumber(t.Trim().Trim('\''))));
                sql = " select PLANTYPEID,FB_DESC,FB_TYPE,FB_GROUP from PATROL_FBBASEINFO where PLANTYPEID in (" + typeList + ")";
            }
            return DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
        }

        /// <summary>
        /// 暗漏维修单管理
        /// 获取维修单中的所有信息
        /// </summary>
        /// <param name="guid">维修单的ID</param>
        /// <returns>维修单的信息</returns>
        public DataSet GetMaintainInfo(string guid, string tableName)
        {
            // guid must be integer text. Non-numeric text throws FormatException, and null becomes
            // 0 through Convert.ToInt32.
            int id = Convert.ToInt32(guid);
            return Patch_JN.Instance.GetMaintainInfo(id, tableName);
        }

        /// <summary>
        /// 模式简易化，审核通过(改变表的状态)
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="infoNo">热线工单编号</param>
        /// <param name="deviceNo">设备编号</param>
        /// <param name="deviceType">设备类型</param>
        /// <param name="checkDate">抽查时间</param>
        /// <returns>是否操作成功</returns>
        public bool PassMaintainInfo(string tableName, string infoNo, long deviceNo, long deviceType, string checkDate, string userName)
        {
            return Patch_JN.Instance.PassMaintainInfo(tableName, infoNo, deviceNo, deviceType, checkDate, userName);
        }

        /// <summary>
        /// 模式简易化，更新位置相关信息，并添加轨迹
        /// </summary>
        /// <param name="infoNo">任务单号</param>
        /// <param name="att">任务单信息描述</param>
        /// <param name="xy">经纬度</param>
        /// <param name="type">任务表名</param>
        /// <returns>操作状态</returns>
        public string JoinLocationInfo(string infoNo, string att, string xy, string type)
        {
            return Patch_JN.Instance.JoinLocationInfo(infoNo, att, xy, type);
        }

        /// <summary>
        /// 模式简易化，审核未通过(改变表的状态)
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="infoNo">热线工单编号</param>
        /// <param name="rollbackInfo">回滚原因</param>
        /// <param name="checkDate">抽查时间</param>
        /// <returns>是否操作成功</returns>
        public bool RollbackMaintainInfo(string tableName, string infoNo, string rollbackInfo, string userName, string checkDate)
        {
            return Patch_JN.Instance.RollbackMaintainInfo(tableName, infoNo, rollbackInfo, userName, checkDate);
        }

        /// <summary>
        /// 施工上报
        /// </summary>
        /// <param name="userName">人员名称</param>
        /// <param name="type">类型</param>
        /// <param name="content">描述内容</param>
        /// <param name="FirstPics">图片二进制内容</param>
        /// <returns></returns>
        public string SignIn(string userName, string userNo, string projectName, string signInLocation, string date, string type, string content, byte[] FirstPics)
        {
            return Patch_CZ.Instance.SignIn(userName, userNo, projectName, signInLocation, date, type, content, FirstPics);
        }

        /// <summary>
        /// 工程日志上报
        /// </summary>
        /// <param name="userId">人员ID</param>
        /// <param name="projectName">工程名称</param>
        /// <param name="weather">天气</param>
        /// <param name="projectState">工程状态</param>
        /// <param name="progress">工程进展</param>
        /// <param name="materials">材料信息</param>
        /// <param name="quantity">数量信息</param>
        /// <param name="labour">人员信息</param>
        /// <param name="workContent">工作内容</param>
        /// <param name="location">上报地点</param>
        /// <param name="remarks">备注</param>
        /// <param name="FirstPics">图片二进制内容</param>
        /// <returns></returns>
        public string ProjectDiaryReport(int userId, string projectName, string weather, string projectState, string progress, string materials, string quantity, string labour, string workContent, string location, string remarks, byte[] FirstPics)
        {
            return Patch_CZ.Instance.ProjectDiaryReport(userId, projectName, weather, projectState, progress, materials, quantity, labour, workContent, location, remarks, FirstPics);
        }

        /// <summary>
        /// 根据用户ID获取当前用户关联的工程名
        /// </summary>
        /// <param name="UserId"></param>
        /// <returns></returns>
        public string GetProjectNamesByUserId(string UserId)
        {
            return Patch_CZ.Instance.GetProjectNamesByUserId(UserId);
        }

        /// <summary>
        /// 维修队拒绝任务
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="infoNo">热线工单编号</param>
        /// <returns>是否操作成功</returns>
        public bool RejectMaintainInfo(string tableName, string infoNo)
        {
            var str = "";
            // Each table marks rejection in its own way. The repair table sets its approval status
            // to 5, and the leak table sets its order status to the withdrawn text.
            switch (tableName)
            {
                case "JINANFIXINFO":
                    str = "是否审核通过=5";
                    break;
                case "JINANANLOUINFO":
                    str = "工单状态='退单'";
                    break;
            }
            // Every row with the hotline order number is changed. The result is true when at least
            // one row changed.
            var sql = "UPDATE " + SqlName(tableName) + " SET " + str + " WHERE 热线工单号='" + SqlText(infoNo) + "'";
            return DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql) > 0;
        }

        #region 附件表单的全部内容

        /// <summary>
        /// 读取表单配置文件，发送表单
        /// </summary>
        /// <param name="activeName">活动节点的名称</param>
        /// <returns></returns>
        public DataTable GetHandoverForm(string activeName)
        {
            // Each form is a table in HandoverForms.xml named after an activity, with one row per
            // field. GetHandoverForm matches by activity name only, while getShouldDeleteRows
            // reads the same file's schema and matches flow name plus activity name.
            string formsXml = AppDomain.CurrentDomain.BaseDirectory +
                                   "Services\\Peldavia_MapGISCitySvr_Mobile\\Conf\\HandoverForms.xml";
            DataSet ds = new DataSet();
            // The file is loaded again on every call, and a missing file throws to the caller.
            ds.ReadXml(formsXml);
            foreach (DataTable dt in ds.Tables)
            {
                if (dt.TableName == activeName)
                {
                    // The storage columns (target table and column) are removed before the form is
                    // sent, so the client only sees the field layout. UploadHandoverForm maps
                    // those columns again on the server from the same file.
                    dt.Columns.Remove("表名");
                    dt.Columns.Remove("列名");
                    return dt;
                }
            }
            return null;
        }

        /// <summary>
        /// 主动上报活动表单
        /// </summary>
        /// <param name="items">表单内容</param>
        /// <returns>返回提交结果</returns>
        public string UploadHandoverForm(List<FeedItem> items)
        {
            //附件全部传 zip,然后返回一个$$MAPGISIMAGE[i]
            //服务器搜索配置XML中类型是文件类型的节点，把文件压缩后存储
            try
            {
                // Items with Type "0" carry control values such as activeName, caseNo, userID and
                // caseID0. The remaining items are form fields matched by their configured 名称.
                string activeName = items.Find(i => i.Type == "0" && i.Name == "activeName").Value;
                var filePath = AppDomain.CurrentDomain.BaseDirectory +
                               "Services\\Peldavia_MapGISCitySvr_Mobile\\Conf\\HandoverForms.xml";
                DataSet forms = new DataSet();
                forms.ReadXml(filePath);
                string result = "";
                Dictionary<string, List<FeedItem>> dic = new Dictionary<string, List<FeedItem>>();
                Dictionary<string, byte[]> dicImage = new Dictionary<string, byte[]>();
                int picNo = 0;
                // Only the first table whose name equals the activity is used. Each configured
                // field pulls the submitted item of the same name, and empty values are skipped.
                foreach (DataTable dt in forms.Tables)
                {
                    if (dt.TableName == activeName)
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            FeedItem item = items.Find(i => i.Name == Convert.ToString(dr["名称"]));
                            if (string.IsNullOrEmpty(item.Value)) continue;
                            FeedItem feedItem = new FeedItem();
                            // FeedItem is reused as a holder: Name keeps the target table and Type
                            // keeps the target column.
                            feedItem.Name = Convert.ToString(dr["表名"]);
                            feedItem.Type = Convert.ToString(dr["列名"]);
                            string type = Convert.ToString(dr["类型"]);
                            switch (type)
                            {
                                case "图片":
                                    // A picture field lists file names relative to the upload
                                    // folder, separated by commas. A name is zipped only if it
                                    // resolves inside that folder, so names that climb out with
                                    // ".." are skipped.
                                    string picPath =  new MobileService().GetConfigDic()+"/gis/UploadFiles/";
                                    List<string> lstPic = new List<string>();
                                    foreach (string item1 in item.Value.Split(','))
                                    {
                                        if(!string.IsNullOrEmpty(item1) && IsInFolder(picPath, picPath+item1))
                                        lstPic.Add(picPath+item1);
                                    }
                                    byte[] pn = CIVClient.ZipOper.ZipFiles(lstPic);
                                    // If zipping returns null, the whole field is skipped.
                                    if (pn == null) continue;
                                    // Each zipped field gets a placeholder made of the image
                                    // prefix and a running number, so the first picture field gets
                                    // 0 and the second gets 1. dicImage keeps the bytes under that
                                    // placeholder.
                                    var vi = "$$MAPGISIMAGE" + (picNo++);
                                    dicImage.Add(vi, pn);
                                    feedItem.Value = vi;
                                    break;
                                default:
                                    feedItem.Value = item.Value;
                                    break;
                            }
                            // Fields are grouped by target table so that each table receives a
                            // single INSERT.
                            if (!dic.ContainsKey(feedItem.Name))
                            {
                                dic.Add(feedItem.Name, new List<FeedItem>());
                            }
                            dic[feedItem.Name].Add(feedItem);
                        }
                        break;
                    }
                }
                // No grouped fields means the activity has no form, or every submitted value was
                // empty. Both report that the form configuration was not found.
                if (dic.Count == 0)
                {
                    result = "未找到活动节点的表单配置文件";
                    return result;
                }
                // picNo is reused here to add up the rows inserted across all tables.
                picNo = 0;
                foreach (KeyValuePair<string, List<FeedItem>> dkv in dic)
                {
                    var ps = new List<DbParameter>();
                    var tableName = dkv.Key;
                    // Every insert starts with the case number and activity name columns, followed
                    // by the configured columns in form order. Table and column names come from
                    // the configuration file and are not escaped.
                    result = "INSERT INTO " + tableName + "(案卷编号,流程节点,";
                    foreach (FeedItem valueItem in dkv.Value)
                    {
                        result += valueItem.Type + ",";
                    }
                    result = result.TrimEnd(',') + ") VALUES('" + SqlText(items.Find(i => i.Type == "0" && i.Name == "caseNo").Value) +
                             "','" + SqlText(items.Find(i => i.Type == "0" && i.Name == "activeName").Value) + "',";
                    foreach (FeedItem valueItem in dkv.Value)
                    {
                        // Placeholder values become binary parameters. Trimming the leading '$'
                        // characters gives the parameter name, and the zipped bytes looked up by
                        // the placeholder become its value.
                        if (valueItem.Value.StartsWith("$$MAPGISIMAGE"))
                        {
                            result += DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter(valueItem.Value.TrimStart('$')) + ",";
                            var param = DatabaseHelper.PatrolDBInstance.Oper.GetImageDbParameter(valueItem.Value.TrimStart('$'));
                            param.Value = dicImage[valueItem.Value];
                            ps.Add(param);
                        }
                        else
                        {
                            result += "'" + SqlText(valueItem.Value) + "',";
                        }
                    }
                    result = result.TrimEnd(',') + ")";
                    // The overall result is success if any table gained a row, even when another
                    // table's insert changed nothing.
                    picNo += DatabaseHelper.PatrolDBInstance.ParameterExcuteNoQuery(result, ps, CommandType.Text);
                }
                // ATHandoverForm runs when the app setting's text contains the activity name as a
                // substring. A setting of "关阀,开阀" therefore also matches an activity named "阀".
                // Its returned text is not part of the result.
                if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["ATHandoverForm"]) && ConfigurationManager.AppSettings["ATHandoverForm"].Contains(activeName))
                {
                    ATHandoverForm(Convert.ToInt32(items.Find(i => i.Type == "0" && i.Name == "userID").Value), items.Find(i => i.Type == "0" && i.Name == "caseNo").Value, Convert.ToInt32(items.Find(i => i.Type == "0" && i.Name == "caseID0").Value), "移动端成功移交任务");
                }
                result = (picNo > 0) ? "操作成功" : "操作失败";
                return result;
            }

            catch (Exception ex)
            {
                return "操作失败，可能原因:" + ex.Message;
            }
        }

        /// <summary>
        /// Hands the step over after a form submission: finish the current activity's first step,
        /// then give it to the user's non-zero chargers for every next activity, or let the engine
        /// choose when there are none. Unlike the event report hand-over, the patroller's default
        /// receiver list is not used.
        /// </summary>
        public string ATHandoverForm(int userID, string caseNo, int caseID0, string opinion)
        {

            try
            {
                string activeID = string.Empty;

                // The current activity is found from the step id, and a missing case or activity
                // ends with a message before the workflow is touched.
                DataSet ds = dbOper.GetCaseInfoByID0(caseID0);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    activeID = ds.Tables[0].Rows[0]["活动ID"].ToString();
                    if (activeID.Length <= 0)
                    {
                        return "通过ID0获取到当前在办节点失败";
                    }
                }
                else
                {
                    return "没有查询到案件信息";
                }

                WorkFlowEngine wf = new WorkFlowEngine();
                //设置当前办理节点的首步骤完成
                long firstEventCodeByActiveID = MelveTec.EgovInterface.FlowManage.GetFirstEventCodeByActiveID(Convert.ToInt32(activeID));
                wf.SetThisStepFinish(caseID0, firstEventCodeByActiveID);

                HandoverInfo hoi = new HandoverInfo();
                hoi.CurrentUserID = userID;
                hoi.HandDirection = 1;
                hoi.Opinion = opinion;
                hoi.StepID0 = caseID0;

                string result = string.Empty;
                int[] arrCharge = MemberQuery.GetChargerByUserID(userID);

                List<int> charge = new List<int>();
                for (int i = 0; i < arrCharge.Length; i++)
                {
                    if (arrCharge[i] != 0)
                    {
                        charge.Add(arrCharge[i]);
                    }
                }

                int[] acceptor = charge.ToArray();

                if (acceptor.Length != 0)
                {
                    MwFlowNode[] nextNodes = MelveTec.EgovInterface.FlowManage.GetNextActives(Convert.ToInt32(activeID));
                    // Each charger is paired with each next activity, with the pairs for one
                    // charger grouped together.
                    ActivityAndUserPolymer[] actUserPloy = new ActivityAndUserPolymer[(acceptor.Length * nextNodes.Length)];
                    int k = 0;
                    for (int j = 0; j < acceptor.Length; j++)
                    {
                        for (int i = 0; i < nextNodes.Length; i++)
                        {
                            ActivityAndUserPolymer planStepUsers = new ActivityAndUserPolymer(Convert.ToInt32(nextNodes[i].ID), acceptor[j]);
                            actUserPloy[k] = planStepUsers;
                            k++;
                        }
                    }
                    result = wf.HandoverThisStep(hoi, actUserPloy);
                }
                else
                {
                    result = wf.HandoverThisStepAuto(hoi);
                }

                if (string.IsNullOrEmpty(result))
                {
                    // Success returns the same text as the event report hand-over, not the text
                    // FeedbackEvent uses.
                    return "事件上报成功";
                }
                else
                {
                    return result;
                }
            }
            catch
            {
                return "事件移交发生异常";
            }

        }

        /// <summary>
        /// A value with '+' where the date and time are separated, as URL form encoding produces
        /// for a space, is returned with spaces if the result then parses as a date. Any other
        /// value comes back unchanged.
        /// </summary>
        private string convertDateTime(string iv)
        {
            try
            {
                if (iv.Contains("+"))
                {
                    DateTime dt = DateTime.Now;
                    string iv1 = iv.Replace("+", " ");
                    if (DateTime.TryParse(iv1, out dt))
                    {
                        return iv1;
                    }
                }
            }
            catch { }
            return iv;

        }
        #endregion

        /// <summary>
        /// (阀门管理)根据案件编号获取阀门管理表的信息
        /// </summary>
        /// <param name="CaseNO">案件编号</param>
        /// <returns></returns>
        public string GetValveInfoByCaseNO(string CaseNO)
        {
            string result = "";
            // Links the case's valve event rows to the temporary valve records. Only the listed
            // valve columns and the feedback flag are read.
            string sql = "select t2.EVENTID,t2.FMBH,t2.SZWZ,t2.GG,t2.ZB,t2.IsFeedBack from SZ_FMSJ t1,SZ_FMTMP t2 where t1.关联阀门ID = t2.EVENTID and t1.关联案件 = '" + SqlText(CaseNO) + "'";
            DataTable dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
            // The rows are returned as JSON text, or as an empty string when the case has no
            // linked valves.
            if (dt != null && dt.Rows.Count > 0)
            {
                result = ConvertToJson.ToJson(dt);
            }
            return result;
        }

        /// <summary>
        /// (阀门管理)修改阀门信息
        /// </summary>
        /// <param name="items">前端提交的参数</param>
        /// <returns></returns>
        public string UpdateValveInfo(List<FeedItem> items)
        {
            //附件全部传 zip,然后返回一个$$MAPGISIMAGE[i]
            //服务器搜索配置XML中类型是文件类型的节点，把文件压缩后存储
            try
            {
                // Reads the form fields and pictures in the same way as UploadHandoverForm, but
                // writes them as an UPDATE of existing valve rows instead of inserts.
                string activeName = items.Find(i => i.Type == "0" && i.Name == "activeName").Value;
                var filePath = AppDomain.CurrentDomain.BaseDirectory +
                               "Services\\Peldavia_MapGISCitySvr_Mobile\\Conf\\HandoverForms.xml";
                DataSet forms = new DataSet();
                forms.ReadXml(filePath);
                string result = "";
                Dictionary<string, List<FeedItem>> dic = new Dictionary<string, List<FeedItem>>();//用于获取附件
                Dictionary<string, byte[]> dicImage = new Dictionary<string, byte[]>();//用于获取附件
                int picNo = 0;
                foreach (DataTable dt in forms.Tables)
                {
                    if (dt.TableName == activeName)
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            FeedItem item = items.Find(i => i.Name == Convert.ToString(dr["名称"]));
                            if (string.IsNullOrEmpty(item.Value)) continue;
                            FeedItem feedItem = new FeedItem();
                            feedItem.Name = Convert.ToString(dr["表名"]);
                            feedItem.Type = Convert.ToString(dr["列名"]);
                            string type = Convert.ToString(dr["类型"]);
                            switch (type)
                            {
                                case "图片":
                                    string picPath = new MobileService().GetConfigDic() + "/gis/UploadFiles/";
                                    List<string> lstPic = new List<string>();
                                    foreach (string item1 in item.Value.Split(','))
                                    {
                                        if (!string.IsNullOrEmpty(item1) && IsInFolder(picPath, picPath + item1))
                                            lstPic.Add(picPath + item1);
                                    }
                                    byte[] pn = CIVClient.ZipOper.ZipFiles(lstPic);
                                    if (pn == null) continue;
                                    var vi = "$$MAPGISIMAGE" + (picNo++);
                                    dicImage.Add(vi, pn);
                                    feedItem.Value = vi;
                                    break;
                                default:
                                    feedItem.Value = item.Value;
                                    break;
                            }
                            if (!dic.ContainsKey(feedItem.Name))
                            {
                                dic.Add(feedItem.Name, new List<FeedItem>());
                            }
                            dic[feedItem.Name].Add(feedItem);
                        }
                        break;
                    }
                }
                if (dic.Count == 0)
                {
                    result = "未找到活动节点的表单配置文件";
                    return result;
                }
                picNo = 0;
                foreach (KeyValuePair<string, List<FeedItem>> dkv in dic)
                {
                    var ps = new List<DbParameter>();
                    var tableName = dkv.Key;//对应的数据库表名
                    result = "update " + tableName + " set ";
                    foreach (FeedItem valueItem in dkv.Value)
                    {
                        // EVENTID and FMBH identify the row in the WHERE clause, so they are never
                        // written in the SET list.
                        if (valueItem.Type == "EVENTID") continue;
                        if (valueItem.Type == "FMBH") continue;
                        if (valueItem.Value.StartsWith("$$MAPGISIMAGE"))
                        {
                            result += valueItem.Type + "=" + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter(valueItem.Value.TrimStart('$')) + ",";
                            var param = DatabaseHelper.PatrolDBInstance.Oper.GetImageDbParameter(valueItem.Value.TrimStart('$'));
                            param.Value = dicImage[valueItem.Value];
                            ps.Add(param);
                        }
                        else
                        {
                            // The two operation time columns have '+' turned back into spaces
                            // before they are written.
                            if (valueItem.Type.Equals("CZSJ") || valueItem.Type.Equals("CZSJ1"))
                            {
                                valueItem.Value = valueItem.Value.Replace("+", " ");
                            }
                            result += valueItem.Type + "='" + SqlText(valueItem.Value) + "',";
                        }
                    }
                    // IsFeedBack is always appended last. This closes the SET list after the
                    // trailing comma of the previous field and marks the valve as reported.
                    result += "IsFeedBack='1'";
                    // The key values are found by item name alone, without the Type "0" check used
                    // for the control values.
                    result = result + " where EVENTID='" + SqlText(items.Find(i => i.Name == "EVENTID").Value) + "' and FMBH='" + SqlText(items.Find(i => i.Name == "FMBH").Value) + "'";
                    picNo += DatabaseHelper.PatrolDBInstance.ParameterExcuteNoQuery(result, ps, CommandType.Text);
                }

                result = (picNo > 0) ? "操作成功" : "操作失败";
                return result;
            }

            catch (Exception ex)
            {
                return "操作失败，可能原因:" + ex.Message;
            }
        }

        /// <summary>
        /// 记录到位
        /// </summary>
        /// <param name="flowId">计划flowid</param>
        /// <param name="index">对应的节点序号</param>
        /// <returns></returns>
        public string ReportArrived(int flowId, int index)
        {
            // Sets one arrival flag of the patrol task unit whose time window includes the current
            // moment. ISARRIVE holds flags separated by commas.
            try
            {
                var dataBaseType = ConfigurationManager.AppSettings["DataServerType"];
                var result = -1;
                var sql = "";
                if (dataBaseType == "SQLSERVER")
                {
                    // The SQL Server path opens the shared default connection itself and closes it
                    // in the finally block.
                    var connection = DatabaseHelper.PatrolDBInstance.DefaultConnection;
                    connection.Open();
                    var sqlCmd = connection.CreateCommand();
                    var tran = connection.BeginTransaction();
                    sqlCmd.Transaction = tran;
                    try
                    {
                        // Flag i sits at character 2i, so the text is rebuilt around it. For
                        // example, "0,0,0" with index 1 gives Left "0," plus '1' plus Right ",0",
                        // which is "0,1,0". UPDLOCK inside the transaction keeps concurrent calls
                        // from reading the same old text between this read and the update.
                        sql =
                            "select Left(isarrive," + index + "*2)+'1'+Right(isarrive,Len(isarrive)-" + index +
                            "*2-1) from PATROL_TASKUNIT  WITH (UPDLOCK) where planflowid=" + flowId
                            + " and getdate() between taskstart and taskend";
                        sqlCmd.CommandText = sql;
                        var obj = sqlCmd.ExecuteScalar();
                        if (obj == null)
                        {
                            // No current task unit makes the scalar null. That throws, rolls back,
                            // and gives the failure text.
                            throw new Exception("不存在计划");
                        }
                        var sqlUpdateIsArrived =
                            "update PATROL_TASKUNIT set isarrive='{0}' where planflowid=" + flowId +
                            " and getdate() between taskstart and taskend";
                        sqlCmd.CommandText = string.Format(sqlUpdateIsArrived, Convert.ToString(obj));
                        sqlCmd.ExecuteNonQuery();
                        tran.Commit();
                        result = 1;
                    }
                    catch (Exception)
                    {
                        tran.Rollback();
                        result = -1;
                    }
                    finally
                    {
                        connection.Close();
                    }
                }
                else if (dataBaseType == "ORACLE")
                {
                    sql = "select ISARRIVE from PATROL_TASKUNIT where planflowid=" + flowId + " and sysdate between taskstart and taskend";
                    var str = Convert.ToString(DatabaseHelper.PatrolDBInstance.ExecuteScalar(sql));
                    // The Oracle path splits, sets and joins the list instead. An index beyond the
                    // list throws, and the exception message is returned.
                    var isArrives = str.Split(',');
                    isArrives[index] = "1";
                    result = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery("UPDATE PATROL_TASKUNIT SET ISARRIVE='" + string.Join(",", isArrives) + "' where planflowid=" + flowId + " and sysdate between taskstart and taskend");
                   
                }
                else
                {
                    return "上报失败";
                }
                return result > 0 ? "上报成功" : "上报失败";
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }



        /// <summary>
        /// 发送短信
        /// </summary> 
        /// <param name="MsgDetail">消息内容</param>
        /// <param name="SenderID">发送人ID</param>   
        /// <param name="ReceiverID">接收人ID（如果为空则发给所有人）</param>         
        /// <returns>消息发送是否成功</returns> 
        public string SendMessage(string MsgDetail, string SenderID, string ReceiverID = "")
        {
            // A blank receiver is stored as -1.
            if (string.IsNullOrWhiteSpace(ReceiverID))
            {
                ReceiverID = "-1";
            }
            try
            {
                // One row is inserted per receiver. i keeps only the last insert's count, so for
                // "3,5" the returned text depends only on receiver 5.
                string[] arrReceiver = ReceiverID.Split(',');
                int i = 0;
                for (int ii = 0; ii < arrReceiver.Length; ii++)
                {
                    string sql = "insert into PATROLSHORTMESSAGE(MSG_TIME,PATROLERID,MSG_DETAIL,ISGET,SENDERID) values(" +
                    DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate()+"," + SqlNumber(arrReceiver[ii]) + ",'" + SqlText(MsgDetail) + "',0," + SqlNumber(SenderID) + ")";
                    i = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql);
                }
                return i > 0 ? "发送成功" : "发送失败";
            }
            catch
            {
                return "发送失败";
            }
        }

        /// <summary>
        /// 根据caseNo列表返回任务列表 warn!当只有一个caseno时返回的数据不同。
        /// </summary>
        /// <param name="caseNo">caseNo以,分隔</param>
        /// <returns></returns>
        public DataSet GetOwnTaskDetail(string caseNo)
        {
            // A single case number returns the event details with the pictures unpacked. A
            // comma-separated list returns only PATROLPOSITION of the first case. Any exception
            // returns what was built before it, which may be null.
            DataSet ds = null;
            try
            {
                if (!caseNo.Contains(','))
                {
                    string sql = "select t3.EVENT_TYPE as EVENT_SOURCE,t1.REPORT_Time,t1.EVENTDESC,t1.EVENTADDR,t2.FIRSTPICS from EVENTINFO t1 left join PATROL_EVENTINFO t2 on t1.CASENO = t2.CASENO left join EVENTTYPE t3 on t1.EVENT_TYPEID = T3.EVENT_TYPEID where t1.CASENO = '" + SqlText(caseNo) + "'";
                    string dataBaseType = ConfigurationManager.AppSettings["DataServerType"];
                    if (dataBaseType == "SQLSERVER")
                    {
                        sql = "select t3.EVENT_TYPE as EVENT_SOURCE,t1.REPORT_Time as REPORT_Time,t1.EVENTDESC,t1.EVENTADDR,t2.FIRSTPICS from EVENTINFO t1 left join PATROL_EVENTINFO t2 on t1.CASENO = t2.CASENO left join EVENTTYPE t3 on t1.EVENT_TYPEID = T3.EVENT_TYPEID where t1.CASENO = '" + SqlText(caseNo) + "'";
                    }
                    else if (dataBaseType == "ORACLE")
                    {
                        sql = "select t3.EVENT_TYPE \"EVENT_SOURCE\",t1.REPORT_Time \"REPORT_Time\",t1.EVENTDESC,t1.EVENTADDR,t2.FIRSTPICS from EVENTINFO t1 left join PATROL_EVENTINFO t2 on t1.CASENO = t2.CASENO left join EVENTTYPE t3 on t1.EVENT_TYPEID = T3.EVENT_TYPEID where t1.CASENO = '" + SqlText(caseNo) + "'";
                    }
                    else
                    {
                        return null;
                    }
                    ds = DatabaseHelper.PatrolDBInstance.ExcuteDataSet(sql);
                    if (ds == null || (ds.Tables.Count == 0) || (ds.Tables[0].Rows.Count == 0))
                    {
                        return null;
                    }
                    DataRow dr = ds.Tables[0].Rows[0];

                    // FIRSTPICS holds a zip blob. It is unpacked into the DownPic download folder,
                    // and the resulting file names go into a new ImageNames column. When the blob
                    // is null, the column is never added.
                    if (dr["FIRSTPICS"] != DBNull.Value)
                    {
                        byte[] _byte = (byte[])dr["FIRSTPICS"];
                        string zipPath = Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.OutFilesDownloadPath + "DownPic";
                        if (!Directory.Exists(zipPath))
                        {
                            Directory.CreateDirectory(zipPath);
                        }
                        ZipOper mapZipOper = new ZipOper();
                        string fileNames = mapZipOper.ZipToFile(mapZipOper.GetByteToZip(_byte, Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.OutFilesDownloadPath), zipPath, _byte.Length);

                        ds.Tables[0].Columns.Add("ImageNames");
                        dr["ImageNames"] = fileNames;
                    }
                    // The blob column is always removed, so the client never receives raw picture
                    // bytes.
                    ds.Tables[0].Columns.Remove("FIRSTPICS");
                }
                else
                {
                    var caseNos = caseNo.Split(',');
                    ds = DatabaseHelper.PatrolDBInstance.ExcuteDataSet("select PATROLPOSITION from EVENTINFO where CASENO = '" + SqlText(caseNos[0]) + "'");
                }
            }
            catch { }
            return ds;
        }

        /// <summary>
        /// 获取可移交人列表
        /// </summary>
        /// <param name="caseID0"></param>
        /// <returns></returns>
        public TreeNodeSerializable GetUserList(string caseID0)
        {
            // The list is built for a forward hand-over with no filter, the plan assignment option
            // and back id 0.
            Int64 id = Convert.ToInt64(caseID0);
            return this.GetStepHandoverToUsers(id, HandoverDirection.Approve, false, "计划分派", 0);
        }


        private TreeNodeSerializable GetStepHandoverToUsers(long id, HandoverDirection direction, bool filter, string option, int backID)
        {
            TreeNodeSerializable node1 = new TreeNodeSerializable();
            // An unknown step id returns null.
            MwCaseStep caseStepInfo = MelveTec.EgovInterface.CaseManage.GetCaseStepInfo(id);
            if (caseStepInfo == null)
            {
                return null;
            }
            HandOverInfoStru stru;
            stru = new HandOverInfoStru();
            stru.ActiveID = caseStepInfo.ActiveID;
            stru.CaseNo = caseStepInfo.CaseNo;
            stru.CaseOption = option;
            stru.FlowID = caseStepInfo.FlowID;
            stru.HandDirect = direction;
            bool isConfirm = false;
            // Filling the tree fills node1 and returns empty text on success. Any other text means
            // failure, and null is returned.
            if (!string.IsNullOrEmpty(workflow.SmartHandOver_FillHandOverTree(stru, ref node1, filter, out isConfirm, backID)))
            {
                return null;
            }
            return node1;

        }

        /// <summary>
        /// 移交工作任务
        /// </summary>
        /// <param name="activeID">活动ID</param>
        /// <param name="id">ID0</param>
        /// <param name="userID">当前办理人ID</param>
        /// <param name="activityAndUserPolymers">下一步活动及办理人ID,格式为 活动ID/人员ID,以,分隔</param>
        /// <param name="option">办理意见</param>
        /// <returns>是否成功移交成功</returns>
        public string HandoverCase(int activeID, int id, int userID, string activityAndUserPolymers, string option)
        {
            //设置活动首节点完成
            long firstEventCodeByActiveID = MelveTec.EgovInterface.FlowManage.GetFirstEventCodeByActiveID(activeID);
            // The activity's first step is finished before the hand-over, because only a finished
            // step can be handed on.
            workflow.SetThisStepFinish(id, firstEventCodeByActiveID);

            // activityAndUserPolymers pairs an activity id with a user id separated by '/'. For
            // example, "501/12,502/15" gives two receivers. Each pair gets a preset time limit of
            // 72, and a malformed pair throws to the caller.
            string[] arrUserID = activityAndUserPolymers.Split(',');
            ActivityAndUserPolymer[] actUserPloy = new ActivityAndUserPolymer[arrUserID.Length];
            for (int i = 0; i < arrUserID.Length; i++)
            {
                ActivityAndUserPolymer planStepUsers =
                    new ActivityAndUserPolymer(Convert.ToInt32(arrUserID[i].Split('/')[0])
                        , Convert.ToInt32(arrUserID[i].Split('/')[1]))
                    { Preset_TimeLimite = 72 };
                actUserPloy[i] = planStepUsers;
            }
            string result = MelveTec.EgovInterface.Runtime.WFCaseDrivers.HandoverThisStep(
                MelveTec.EgovInterface.CaseHandOverCtrl.FillHandOverInfo(id, userID,
                    HandoverDirection.Approve, option), actUserPloy);
            // Both a null result and the driver's "not in handling state" message are reported as
            // success.
            if (result == null || result.Equals("当前节点未处于办理状态!"))
            {
                return "移交成功...";
            }

            return "移交失败...";
        }

        /// <summary>
        /// 获取消息发受者列表
        /// </summary>
        /// <returns></returns>
        public DataSet GetShortMsgUserList()
        {
            // Only groups of type 1 are used. A user in several such groups appears once per
            // group.
            string sql = @"select distinct t1.名称,t1.用户ID,t2.机构ID ,t3.名称 部门名称 from FLOW_USERS t1, FLOW_USER_ROLE t2,FLOW_GROUPS t3
								where t1.用户ID=t2.用户ID and t2.机构ID = t3.机构ID and t3.类型 = 1";
            return DatabaseHelper.PatrolDBInstance.ExcuteDataSet(sql);
        }

        public string SetTaskRead(string PlanFlowID)
        {
            // The PlanFlowID argument is matched against Task_ID.
            string sql = "update PATROL_TASKUNIT set IsRead = 1 where Task_ID =" + SqlNumber(PlanFlowID);
            if (DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql) > 0)
            {
                return "success";
            }
            else
            {
                return "fail";
            }
        }

        #region 兼容6.7
        /// <summary>
        /// 获取巡检员可新上报的事件的流程
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public List<FlowTypeModel> GetUserCanCreateCaseFlow67(int userID)
        {
            return Compatible67.Instance.GetUserCanCreateCaseFlow(userID);
        }

        public string ReportEvent67(int userID, int FlowID, string caseName, Peldavia_MapGISCitySvr_Mobile.EventDetail eventDetail, string eventSituation)
        {
            return Compatible67.Instance.ReportEvent(userID, FlowID, caseName, eventDetail, eventSituation);
        }
        /// <summary>
        /// 获取未读消息
        /// </summary>
        /// <param name="userID">接受消息用户ID</param>
        /// <returns>读取信息</returns>
        public DataSet GetShortMessage67(int userID)
        {
            return Compatible67.Instance.GetShortMessage(userID);
        }

        /// <summary>
        /// 如果任务要求上报
        /// 巡检员及时上报
        /// 查询当前巡检计划(当前表名是计划,应该用GetPatrolPlans代替)
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public DataSet GetPatrolPlan67(int userID)
        {
            return Compatible67.Instance.GetPatrolPlan(userID);
        }

        /// <summary>
        /// (6.5是否建议)
        /// 如果任务要求上报
        /// 巡检员及时上报
        /// 某计划某用户已完成巡检,上报系统
        /// </summary>
        /// <param name="planID">巡检计划ID</param>
        /// <param name="userID">巡检计划用户ID</param>
        /// <param name="starTime">计划开始时间(异常重传时间)</param>
        /// <param name="endTime">计划结束时间(异常重传时间)</param>
        /// <returns>是否操作成功</returns>
        public bool FedBackPatrolPoint67(string planID, string userID, string starTime, string endTime)
        {
            return Compatible67.Instance.FedBackPatrolPoint(planID, userID, starTime, endTime);
        }

        /// <summary>
        /// 停办查勘
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="startTime">计划开始时间(异常重传时间)</param>
        /// <param name="endTime">计划结束时间(异常重传时间)</param>
        /// <returns>速度大于规定值的浦边矩形经纬度范围</returns>
        public string SlowCheck67(string userID, string startTime, string endTime)
        {
            return Compatible67.Instance.SlowCheck(userID, startTime, endTime);
        }

        public string UploadFastSlowCheckInfo67(List<Peldavia_MapGISCitySvr_Mobile.FastSlowCheckInfo> infoes)
        {
            return Compatible67.Instance.UploadFastSlowCheckInfo(infoes);
        }

        public string UploadPipeLeakInfo67(string info)
        {
            return Compatible67.Instance.UploadPipeLeakInfo(info);
        }

        #endregion


        /// <summary>
        /// 根据用户id获取爆管计划信息
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public DataTable GetPlanTask(int userId, string dateFlag)
        {
            var sql = string.Empty;
            // Receivers are stored as a comma-separated list. The four LIKE patterns match the id
            // only as a whole item: in the middle, at the start, at the end, or alone. For
            // example, "3,12,40" matches user 12, while "112" does not.
            if ("today".Equals(dateFlag))
            {
                sql =
                    "select t2.编号 Id ,t1.结果名称,t2.图层名称,t2.操作类型,t2.设备编号,t1.爆管时间 from 爆管结果 t1 left join 爆管结果关联设备 t2 on t1.编号 = t2.结果编号 " +
                    "where t2.是否处理 = 0 and (t1.接收人员 like '%," + userId + ",%' or t1.接收人员 like '" + userId + ",%' or " +
                    "t1.接收人员 like '%," + userId + "' or t1.接收人员 = '" + userId + "') AND CONVERT(VARCHAR(10),t1.爆管时间,120) = CONVERT(VARCHAR(10),GETDATE(),120) " +
                    "order by t1.爆管时间 desc";
            }
            else
            {
                sql =
                    "select t2.编号 Id ,t1.结果名称,t2.图层名称,t2.操作类型,t2.设备编号,t1.爆管时间 from 爆管结果 t1 left join 爆管结果关联设备 t2 on t1.编号 = t2.结果编号 " +
                    "where t2.是否处理 = 0 and (t1.接收人员 like '%," + userId + ",%' or t1.接收人员 like '" + userId + ",%' or " +
                    "t1.接收人员 like '%," + userId + "' or t1.接收人员 = '" + userId + "') AND CONVERT(VARCHAR(10),t1.爆管时间,120) < CONVERT(VARCHAR(10),GETDATE(),120) " +
                    "order by t1.爆管时间 desc";
            }
            return DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
        }

        /// <summary>
        /// 根据任务id更新任务的状态
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public string UpdatePlanTaskState(int taskId)
        {
            // Marks one device job as handled using the database clock. It stays out of
            // GetPlanTask results from then on.
            var sql = "update 爆管结果关联设备 set 是否处理 = 1,处理时间 = getdate() where 编号 =" + taskId;
            if (DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql) > 0)
            {
                return "success";
            }
            else
            {
                return "fail";
            }
        }

        /// <summary>
        /// 获取漏失呈报上级领导计划
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public DataTable getLeakPlan(int userID)
        {
            // Lists leak tasks that have already started and whose current step is the plan
            // execution node handled by the user, newest first. The check state is null when no
            // flow info row exists.
            var sql =
                "SELECT   SX_LEAK_TASK.ID, SX_LEAK_TASK.CaseNo, SX_LEAK_TASK.Name, SX_LEAK_TASK.StartTime, SX_LEAK_TASK.EndTime, FLOWNODE.活动ID AS ActiveID, FLOWNODE.流程ID AS FlowID, FLOWNODE.节点ID,  " +
                "FLOWDOINGCASE.ID0, SX_LEAK_TASK_FLOW_INFO.CheckState " +
                "FROM         SX_LEAK_TASK INNER JOIN " +
                "FLOWDOINGCASE ON SX_LEAK_TASK.CaseNo = FLOWDOINGCASE.案件编号 INNER JOIN " +
                "FLOWNODE ON FLOWDOINGCASE.活动ID = FLOWNODE.活动ID AND  " +
                "FLOWDOINGCASE.流程ID = FLOWNODE.流程ID LEFT OUTER JOIN " +
                "SX_LEAK_TASK_FLOW_INFO ON FLOWDOINGCASE.ID0 = SX_LEAK_TASK_FLOW_INFO.FlowID0 " +
                "WHERE   (FLOWNODE.节点名称 = '计划执行') AND (FLOWDOINGCASE.承办人ID = " + userID + ") AND (GETDATE()  > SX_LEAK_TASK.StartTime) " +
                "ORDER BY FLOWDOINGCASE.承办时间 DESC";
            return DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
        }

        /// <summary>
        /// 通过漏失计划编号获取漏失结果图层
        /// </summary>
        /// <param name="TaskId"></param>
        /// <returns></returns>
        public DataTable getLeakLocation(int TaskId)
        {
            var sql =
                "SELECT t1.ID, t1.TaskID, t1.PlanID, t2.ID AS Expr1, t2.Name, t2.Position,t2.UserName, t2.UserID, t2.CreateTime FROM " +
                "(SELECT ID, TaskID, PlanID FROM SX_LEAK_TASK_PlANLIST WHERE (TaskID =" + TaskId + ")) AS t1 LEFT OUTER JOIN " +
                "SX_LEAK_PLAN_SUB AS t2 ON t1.PlanID = t2.ID";
            return DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
        }

        /// <summary>
        /// 通过漏失计划编号,图层ID获取要素图形
        /// </summary>
        /// <param name="PlanId">-1代表全部图层</param>
        /// <returns></returns>
        public DataTable getLeakShow(int TaskId, int PlanId)
        {
            var sql = "";
            // A PlanId of -1 returns the shapes of every plan in the task. Any other value returns
            // the shapes of that plan only.
            if (PlanId == -1)
            {
                sql = "SELECT t1.ID, t1.TaskID, t1.PlanID, t2.AreaType, t2.AreaRange, t2.Color, t3.Name FROM SX_LEAK_TASK_PLANLIST AS t1 LEFT OUTER JOIN  SX_LEAK_PLAN_REG_LINE_SUB AS t2 ON t1.PlanID = t2.PlanID LEFT OUTER JOIN SX_LEAK_TASK AS t3 ON t1.PlanID = t3.ID  WHERE (t1.TaskID = " + TaskId + ")";
            }
            else
            {
                sql = "SELECT t1.ID, t1.TaskID, t1.PlanID, t2.AreaType, t2.AreaRange, t2.Color, t3.Name FROM SX_LEAK_TASK_PLANLIST AS t1 LEFT OUTER JOIN  SX_LEAK_PLAN_REG_LINE_SUB AS t2 ON t1.PlanID = t2.PlanID LEFT OUTER JOIN SX_LEAK_TASK AS t3 ON t1.PlanID = t3.ID  WHERE (t1.TaskID = " + TaskId + ") and (t1.PlanID = " + PlanId + ")";
            }
            return DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
        }

        /// <summary>
        /// 移交漏失呈报的流程节点
        /// </summary>
        /// <param name="ID0"></param>
        /// <exception cref="Exception"></exception>
        public string uploadLeakPlan(string userID, string ID0, string CaseNo, string FlowID, string ActiveID)
        {
            var id0 = ID0;
            var caseNo = CaseNo;
            var flowId = FlowID;
            var activeId = ActiveID;

            // Unlike the other hand-overs, a missing argument throws to the caller instead of
            // being returned as text.
            if (string.IsNullOrEmpty(id0))
            {
                throw new Exception("Request中 ID0 没有值");
            }

            if (string.IsNullOrEmpty(flowId))
            {
                throw new Exception("Request中 FlowID 没有值");
            }

            if (string.IsNullOrEmpty(caseNo))
            {
                throw new Exception("Request中 CaseNo 没有值");
            }

            if (string.IsNullOrEmpty(activeId))
            {
                throw new Exception("Request中 ActiveID 没有值");
            }

            var firstEventCodeByActiveID =
                MelveTec.EgovInterface.FlowManage.GetFirstEventCodeByActiveID(Convert.ToInt64(activeId));
            // The current step is finished first. After that, only the first next activity is
            // used.
            MelveTec.EgovInterface.Runtime.WFCaseDrivers.SetThisStepFinish(Convert.ToInt64(id0),
                firstEventCodeByActiveID);

            var nextNodes = MelveTec.EgovInterface.FlowManage.GetNextActives(Convert.ToInt64(activeId));
            // Receivers come from the activity's configured acceptors, and every acceptor is
            // assigned. The first acceptor also becomes the undertaking person.
            var arrUserID = MelveTec.EgovInterface.FlowManage.GetAcceptorsByActivityID(Convert.ToInt32(nextNodes[0].ID));
            ActivityAndUserPolymer[] actUserPloy = null;
            if (arrUserID == null || arrUserID.Length < 1)
            {
                throw new Exception("没有设置承办人");
            }

            actUserPloy = new ActivityAndUserPolymer[arrUserID.Length];
            for (var i = 0; i < arrUserID.Length; i++)
            {
                actUserPloy[i] = new ActivityAndUserPolymer(Convert.ToInt32(nextNodes[0].ID), Convert.ToInt32(arrUserID[i]));
            }
            MelveTec.WorkFlowDotNet.HandOverInfoStru info;
            info = new MelveTec.WorkFlowDotNet.HandOverInfoStru();
            info.ActiveID = nextNodes[0].ID;
            info.CaseNo = caseNo;
            info.CurrentManCode = Convert.ToInt32(userID);
            info.CaseOption = "";
            info.FlowID = Convert.ToInt32(flowId);
            info.HandDirect = MelveTec.WorkFlowDotNet.HandoverDirection.Approve;
            info.ID0 = Convert.ToInt32(id0);
            info.UnderTakeMan = int.Parse(arrUserID[0]);

            var result = MelveTec.EgovInterface.Runtime.WFCaseDrivers.HandoverThisStep(info, actUserPloy);

            // A non-empty driver result is thrown as an exception, so a normal return always
            // carries the empty or null result.
            if (!string.IsNullOrEmpty(result))
            {
                throw new Exception(result);
            }

            return result;
        }

        /// <summary>
        /// 获取抢修任务
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public DataTable GetRepairTask(int userID)
        {
            // Repair tasks currently at the order-handling node for this user. NodeType is the
            // highest progress node the user has reported, or -1 before any report.
            var sql =
                      "SELECT FLOWDOINGCASE.ID0,SX_REPAIR_ODER.编号,t1.CaseNo as 案件编号,FLOWCTRLTBL.流程名称, FLOWNODE.节点名称 as 活动名称,t1.Name as 案件名称," +
                      "t1.ID as TaskID,FLOWDOINGCASE.活动ID, FLOWDOINGCASE.流程ID,EVENTINFO.PATROLPOSITION,EVENTINFO.EVENT_SOURCE, isnull(t2.NodeType,-1) as NodeType,FLOWDOINGCASE.承办时间,EVENTINFO.EVENTADDR, SX_REPAIR_ODER.ID as OrderID,SX_REPAIR_ODER.处理时限 " +
                      "from FLOWDOINGCASE,FLOWNODE,FLOWCTRLTBL,EVENTINFO,SX_REPAIR_ODER, SX_REPAIR_TASK t1 left join (select TASKID,ReporterID," +
                      "max(NodeType) as NodeType from SX_REPAIR_FBINFO group by TASKID,ReporterID) t2 on t1.ID = t2.TASKID and t2.ReporterID = " + userID +
                      " where t1.CaseNo = FLOWDOINGCASE.案件编号 and t1.EVENTID = EVENTINFO.EVENT_ID and FLOWCTRLTBL.流程ID = FLOWDOINGCASE.流程ID and FLOWNODE.活动ID = FLOWDOINGCASE.活动ID and FLOWNODE.流程ID = FLOWDOINGCASE.流程ID " +
                      "and t1.IsExist = 1 and FLOWNODE.节点名称 = '工单处理' and FLOWDOINGCASE.承办人ID = " + userID +
                      " and t1.OrderID = SX_REPAIR_ODER.ID " +
                      "order by FLOWDOINGCASE.承办时间 desc";

            return DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
        }

        /// <summary>
        /// 获取抢修任务详细
        /// </summary>
        /// <param name="type">rejectRecord:获取驳回记录</param>
        /// <param name="TaskID"></param>
        /// <param name="userId"></param>
        /// <param name="position"></param>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public DataTable GetRepairTaskDetail(string type, int TaskID, int userId, string position, int orderId)
        {
            var sql = "";

            // The first time a task is opened without any progress record, a node 0 record is
            // written with the user's name and position. A later GetRepairTask then shows NodeType
            // 0 instead of -1.
            if (DatabaseHelper.PatrolDBInstance.ExcuteDataTable("select max(NodeType) as NodeType from SX_REPAIR_FBINFO  where TASKID = " + TaskID).Rows[0]["NodeType"] == DBNull.Value)
            {
                var user = DatabaseHelper.PatrolDBInstance.ExcuteDataTable("select 名称 from FLOW_USERS where 用户ID = " + userId).Rows[0]["名称"].ToString();
                sql = "insert into SX_REPAIR_FBINFO (TaskID,  NodeType, Reporter, ReporterID, ReportTime, Position) values (" + TaskID + ", 0,'" + SqlText(user) + "'," + userId + "," + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + ",'" + SqlText(position) + "')";
                DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
            }

            // Returns the repair order joined to its leak detail by the order number. The left
            // join keeps orders that have no leak detail.
            sql = "select t1.*,t2.漏点管径 from SX_REPAIR_ODER t1 left join JIANLOUDETAIL t2 on t1.编号 = t2.EVENT_ID where t1.ID = " + orderId;

            return DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
        }

        /// <summary>
        /// 上报抢修任务进度
        /// </summary>
        /// <param name="taskID"></param>
        /// <param name="userId"></param>
        /// <param name="picName"></param>
        /// <param name="description"></param>
        /// <param name="nodeType"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        public string ReportRepairTask(int taskID, int userId, string picName, string description, int nodeType, string position)
        {
            // The reporter's name is looked up before anything else. An unknown user id throws to
            // the caller.
            var send = DatabaseHelper.PatrolDBInstance.ExcuteDataTable("select 名称 from FLOW_USERS where 用户ID = " + userId).Rows[0]["名称"].ToString();

            //到达现场
            if (nodeType == 1)
            {
                var imageName = "";
                if (picName != null && picName.Length > 0)
                {
                    // Picture names are stored as paths relative to the repair image upload
                    // folder. Without a picture, an empty path is stored.
                    imageName = "BufFile/OutFiles/UpLoadFiles/SXRepairImage/" + picName;
                }

                var sql = "insert into SX_REPAIR_FBINFO (TaskID, Description, Picture, NodeType, Reporter, ReporterID, ReportTime, Position) values (" + taskID + ",'" + SqlText(description) + "','" + SqlText(imageName) + "', " + nodeType + ",'" + SqlText(send) + "'," + userId + "," + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + ",'" + SqlText(position) + "')";
                if (DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql) <= 0)
                {
                    return "上报失败";
                }

                return "上报成功";
            }

            //修复现场
            if (nodeType == 2)
            {
                var imageName = "";
                if (picName != null && picName.Length > 0)
                {
                    imageName = "BufFile/OutFiles/UpLoadFiles/SXRepairImage/" + picName;
                }

                var sql = "insert into SX_REPAIR_FBINFO (TaskID, Description, Picture, NodeType, Reporter, ReporterID, ReportTime, Position) values (" + taskID + ",'" + SqlText(description) + "','" + SqlText(imageName) + "', " + nodeType + ",'" + SqlText(send) + "'," + userId + "," + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + ",'" + SqlText(position) + "')";
                if (DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql) <= 0)
                {
                    return "上报失败";
                }

                return "上报成功";
            }

            //工单完成
            if (nodeType == 3)
            {
                var imageName = "";
                if (picName != null && picName.Length > 0)
                {
                    imageName = "BufFile/OutFiles/UpLoadFiles/SXRepairImage/" + picName;
                }

                var sql = "insert into SX_REPAIR_FBINFO (TaskID, Description, Picture, NodeType, Reporter, ReporterID, ReportTime, Position) values (" + taskID + ",'" + SqlText(description) + "','" + SqlText(imageName) + "', " + nodeType + ",'" + SqlText(send) + "'," + userId + "," + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + ",'" + SqlText(position) + "')";

                // Node 3 stores the completion record and then hands the case to the next
                // activity. The case is found again through the task id, and a non-empty hand-over
                // message replaces the success text.
                if (DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql) > 0)
                {
                    var sql2 =
                        "SELECT FLOWDOINGCASE.ID0,t1.CaseNo as 案件编号,FLOWCTRLTBL.流程名称,FLOWNODE.节点名称 as 活动名称, t1.Name as 案件名称,t1.ID as TaskID,FLOWDOINGCASE.活动ID,FLOWDOINGCASE.流程ID,EVENTINFO.PATROLPOSITION, EVENTINFO.EVENT_SOURCE,t2.NodeType,FLOWDOINGCASE.承办时间,EVENTINFO.EVENTADDR from FLOWDOINGCASE,FLOWNODE,FLOWCTRLTBL,EVENTINFO,SX_REPAIR_TASK t1 left join (select TASKID,ReporterID,max(NodeType) as NodeType from SX_REPAIR_FBINFO group by TASKID,ReporterID) t2 on t1.ID = t2.TASKID and t1.UserID = t2.ReporterID where t1.CaseNo = FLOWDOINGCASE.案件编号 and t1.EVENTID = EVENTINFO.EVENT_ID and FLOWCTRLTBL.流程ID = FLOWDOINGCASE.流程ID and FLOWNODE.活动ID = FLOWDOINGCASE.活动ID and FLOWNODE.流程ID = FLOWDOINGCASE.流程ID and t1.IsExist = 1 and t1.ID = " + taskID +
                        " order by FLOWDOINGCASE.承办时间 desc";

                    var result1 = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql2);

                    var result = CaseHandOver(userId + "", send, Convert.ToInt64(result1.Rows[0]["ID0"]),
                        result1.Rows[0]["案件编号"].ToString(), Convert.ToInt32(result1.Rows[0]["流程ID"]),
                        Convert.ToInt64(result1.Rows[0]["活动ID"]), description);

                    if (!result.Trim().Equals(""))
                    {
                        return result;
                    }

                    else
                    {
                        return "上报成功";
                    }
                }
                else
                {
                    return "上报失败";
                }
            }

            //工单驳回
            if (nodeType == 4)
            {
                var sql2 =
                    "SELECT FLOWDOINGCASE.ID0,t1.CaseNo as 案件编号,FLOWCTRLTBL.流程名称,FLOWNODE.节点名称 as 活动名称, t1.Name as 案件名称,t1.ID as TaskID,FLOWDOINGCASE.活动ID,FLOWDOINGCASE.流程ID,EVENTINFO.PATROLPOSITION, EVENTINFO.EVENT_SOURCE,t2.NodeType,FLOWDOINGCASE.承办时间,EVENTINFO.EVENTADDR from FLOWDOINGCASE,FLOWNODE,FLOWCTRLTBL,EVENTINFO,SX_REPAIR_TASK t1 left join (select TASKID,ReporterID,max(NodeType) as NodeType from SX_REPAIR_FBINFO group by TASKID,ReporterID) t2 on t1.ID = t2.TASKID and t1.UserID = t2.ReporterID where t1.CaseNo = FLOWDOINGCASE.案件编号 and t1.EVENTID = EVENTINFO.EVENT_ID and FLOWCTRLTBL.流程ID = FLOWDOINGCASE.流程ID and FLOWNODE.活动ID = FLOWDOINGCASE.活动ID and FLOWNODE.流程ID = FLOWDOINGCASE.流程ID and t1.IsExist = 1 and t1.ID = " + taskID +
                    " order by FLOWDOINGCASE.承办时间 desc";

                var result2 = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql2);

                // Node 4 stores no progress record and sends the case back to the previous step. A
                // null result gives the success text. The empty string that CaseHandBack returns
                // when there is no previous step is returned as it is.
                var re = CaseHandBack(userId + "", send, Convert.ToInt32(result2.Rows[0]["ID0"]),
                    Convert.ToInt32(result2.Rows[0]["流程ID"]), Convert.ToInt32(result2.Rows[0]["活动ID"]),
                    result2.Rows[0]["案件编号"].ToString(), description);

                if (re != null)
                {
                    return re;
                }

                else
                {
                    return "上报成功";
                }
            }

            return "没有该节点!";
        }

        /// <summary>
        /// 工作流移交
        /// </summary>
        /// <param name="strUserID"></param>
        /// <param name="strUserName"></param>
        /// <param name="nID0"></param>
        /// <param name="strCaseNo"></param>
        /// <param name="nFlowID"></param>
        /// <param name="nActiveID"></param>
        /// <param name="strOption"></param>
        /// <returns></returns>
        private string CaseHandOver(string strUserID, string strUserName, long nID0, string strCaseNo, int nFlowID, long nActiveID, string strOption)
        {
            try
            {
                // Missing values are turned into exceptions, so the catch below returns them as
                // messages like any other failure.
                if (string.IsNullOrEmpty(strCaseNo))
                {
                    throw new Exception("CaseNo 没有CaseNo值!");
                }

                if (nID0 < 1)
                {
                    throw new Exception("ID0 没有nID0值!");
                }

                if (nActiveID < 1)
                {
                    throw new Exception("ActiveID 没有ActiveID值!");
                }

                if (nFlowID < 1)
                {
                    throw new Exception("FlowID 没nFlowID值!");
                }

                var nextNodes = MelveTec.EgovInterface.FlowManage.GetNextActives(nActiveID);
                // When the activity has no next node, nothing is finished or handed over, and the
                // empty string still signals success.
                if (nextNodes != null && nextNodes.Length >= 1)
                {
                    var firstEventCodeByActiveID = MelveTec.EgovInterface.FlowManage.GetFirstEventCodeByActiveID(nActiveID);
                    MelveTec.EgovInterface.Runtime.WFCaseDrivers.SetThisStepFinish(Convert.ToInt64(nID0), firstEventCodeByActiveID);

                    List<string> arrUserIDs = new List<string>();

                    var roles = MelveTec.EgovInterface.SysObjects.ModelEntityObject.GetActivityPermissions(nextNodes[0].ID);
                    // Receivers are gathered for the first next activity from each permission. The
                    // configured default undertakers are used when present, and otherwise every
                    // user in the permission's group is used. For example, ",12,15," becomes 12
                    // and 15. Duplicates across permissions are kept.
                    foreach (var item in roles)
                    {
                        var userIDs = item.DefaultUnderTakeMan;
                        if (string.IsNullOrWhiteSpace(userIDs))
                        {
                            var MU = MelveTec.Security.MemberQuery.GetAllUsersInRole(MelveTec.Security.MemberQuery.GetRoleCodeByRoleID(item.GroupID));
                            if (MU != null && MU.Count >= 1)
                            {
                                foreach (MelveTec.Security.MemberUser user in MU)
                                {
                                    arrUserIDs.Add(user.UserID.ToString());
                                }
                            }
                        }
                        else
                        {
                            userIDs = userIDs.Trim(',');
                            arrUserIDs.AddRange(userIDs.Split(','));
                        }
                    }

                    ActivityAndUserPolymer[] actUserPloy = null;
                    if (arrUserIDs == null || arrUserIDs.Count < 1)
                    {
                        throw new Exception("没?有®D设¦¨¨置?承D办ã¨¬人¨?");
                    }

                    actUserPloy = new ActivityAndUserPolymer[arrUserIDs.Count];
                    for (var i = 0; i < arrUserIDs.Count; i++)
                    {
                        actUserPloy[i] = new ActivityAndUserPolymer(Convert.ToInt32(nextNodes[0].ID), Convert.ToInt32(arrUserIDs[i]));
                    }

                    MelveTec.WorkFlowDotNet.HandOverInfoStru info;
                    info = new MelveTec.WorkFlowDotNet.HandOverInfoStru();
                    info.ActiveID = nextNodes[0].ID;
                    info.CaseNo = strCaseNo;
                    info.CurrentManCode = Convert.ToInt32(strUserID);
                    info.CurrentnManName = strUserName;
                    info.CaseOption = strOption;
                    info.FlowID = nFlowID;
                    info.HandDirect = MelveTec.WorkFlowDotNet.HandoverDirection.Approve;
                    info.ID0 = Convert.ToInt32(nID0);
                    // The first collected user also becomes the undertaking person.
                    info.UnderTakeMan = int.Parse(arrUserIDs[0]);

                    var result = MelveTec.EgovInterface.Runtime.WFCaseDrivers.HandoverThisStep(info, actUserPloy);

                    if (!string.IsNullOrEmpty(result))
                    {
                        throw new Exception(result);
                    }
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }

            return "";
        }

        /// <summary>
        /// 回退到上一个节点
        /// </summary>
        /// <param name="strUserID"></param>
        /// <param name="strUserName"></param>
        /// <param name="nID0"></param>
        /// <param name="nFlowID"></param>
        /// <param name="nActiveID"></param>
        /// <param name="strCaseNo"></param>
        /// <param name="strOption"></param>
        /// <returns></returns>
        public static string CaseHandBack(string strUserID, string strUserName, int nID0, int nFlowID, int nActiveID, string strCaseNo, string strOption = "")
        {
            MelveTec.WorkFlowDotNet.Entity.MwCaseStep step = MelveTec.EgovInterface.CaseManage.GetCaseStepInfo(Convert.ToInt64(nID0));
            // A step without a previous step (PreStep 0) returns an empty string and changes
            // nothing.
            if (step.PreStep == 0)
            {
                return "";
            }

            var firstEventCodeByActiveID =
                MelveTec.EgovInterface.FlowManage.GetFirstEventCodeByActiveID(nActiveID);
            MelveTec.EgovInterface.Runtime.WFCaseDrivers.SetThisStepFinish(nID0, firstEventCodeByActiveID);

            // The previous step gives back both the activity and the person who handled it, so the
            // case returns to that same person.
            MelveTec.WorkFlowDotNet.Entity.MwCaseStep step2 = MelveTec.EgovInterface.CaseManage.GetCaseStepInfo(Convert.ToInt64(step.PreStep));

            ActivityAndUserPolymer[] actUserPloy = null;


            actUserPloy = new ActivityAndUserPolymer[1];
            actUserPloy[0] = new ActivityAndUserPolymer(step2.ActiveID, Convert.ToInt32(step2.UnderTakeManID));
            var result = MelveTec.EgovInterface.Runtime.WFCaseDrivers.HandoverThisStep(
                    new MelveTec.WorkFlowDotNet.HandOverInfoStru()
                    {
                        ActiveID = step2.ActiveID,
                        CaseNo = strCaseNo,
                        CurrentManCode = Convert.ToInt32(strUserID),
                        CurrentnManName = strUserName,
                        CaseOption = strOption,
                        FlowID = nFlowID,
                        HandDirect = MelveTec.WorkFlowDotNet.HandoverDirection.Revert,
                        ID0 = nID0,
                        UnderTakeMan = step2.UnderTakeManID
                    },
                    actUserPloy);

            return result;
        }

        /// <summary>
        /// 判断巡检计划中的设备点是否到位,到位的点记录到位
        /// </summary>        
        /// <returns>到位结果</returns>
        public string IsPlanPointArrived(int userId, string location, double distance)
        {
            var result = "没有设备到位";
            try
            {
                // Only plans inside any flow, as GetPlan returns them, are checked. Every point of
                // every plan is tested against the one client position given as "lng,lat".
                var dt = GetPlan(userId, "");
                if (dt != null && dt.Rows.Count > 0)
                {
                    var lng = Convert.ToDouble(location.Split(',')[0]);
                    var lat = Convert.ToDouble(location.Split(',')[1]);

                    for (var i = 0; i < dt.Rows.Count; i++)
                    {
                        // EQUIP_POS groups are '|'-separated and points are '*'-separated. Turning
                        // '|' into '*' flattens them so that index j lines up with Arrive_State.
                        var equipPoss = dt.Rows[i]["EQUIP_POS"].ToString().Replace('|', '*').Split('*');
                        var arriveStates = dt.Rows[i]["Arrive_State"].ToString().Split(',');
                        for (var j = 0; j < equipPoss.Length; j++)
                        {
                            // Any entry containing '-' is skipped, and that includes an entry with
                            // a negative coordinate.
                            if (equipPoss[j].Contains('-'))
                            {
                                continue;
                            }

                            var equipLng = Convert.ToDouble(equipPoss[j].Split(',')[0]);
                            var equipLat = Convert.ToDouble(equipPoss[j].Split(',')[1]);

                            // Distance is straight-line distance in coordinate units, compared
                            // squared. For example, an offset of (0.0003, 0.0004) gives
                            // 0.00000025, which counts as arrived for a distance of 0.0006
                            // (squared 0.00000036). Points already flagged 1 are not reported
                            // again.
                            if (((equipLng - lng) * (equipLng - lng) + (equipLat - lat) * (equipLat - lat) < distance * distance)
                                && (arriveStates[j].Equals("0")))
                            {
                                result = "有设备到位";
                                this.ReportArrived(Convert.ToInt32(dt.Rows[i]["flowid"]), j);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The full exception text, including the stack trace, is returned instead of the
                // arrival result.
                result = ex.ToString();
            }

            return result;
        }

        /// <summary>
        /// 用户登陆--排水专用
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        public string UserLogin2014(string userName, string password, out DataTable dt)
        {
            // The empty-string return means success, and dt then holds UserId, IsOnline,
            // PatrolPlanID and Role. Any other return is the reason, and dt stays empty.
            dt = new DataTable("Parameter");
            dt.Columns.Add("Key");
            dt.Columns.Add("Value");
            try
            {
                var errMsg = "";
                // The checks below run only after MemberRuntime.UserLogin returns an empty error
                // text. A check that fails afterwards returns its message without calling a
                // logout.
                var userInfo = MemberRuntime.UserLogin(userName, password, "", out errMsg);
                if (string.IsNullOrEmpty(errMsg))
                {
                    var userId = MemberQuery.GetUserIDByLoginName(userName);
                    if (userId <= 0)
                    {
                        return "当前用户名无效";
                    }

                    var num = Convert.ToInt32(DatabaseHelper.PatrolDBInstance.ExecuteScalar("select count(*) from PATROLMAN where USERID = " + userId + " and EXIST = 1"));
                    if (num <= 0)
                    {
                        return "当前用户不是巡检员";
                    }

                    var flows = MelveTec.EgovInterface.FlowManage.GetFlowNameIDCollection().Table.Select("流程名称='巡检计划'");
                    if (flows.Length == 0)
                    {
                        return "工作流中未检测到<巡检计划>流程";
                    }

                    // The role is the name of a type-2 group marked as visible to the handheld
                    // system. A user without such a group is refused.
                    var role = DatabaseHelper.PatrolDBInstance.ExecuteScalar("select g.名称 from flow_user_role r,flow_groups g where r.机构ID=g.机构ID and r.用户ID=" + userId + " and g.类型=2 and g.VISIBLE='手持系统'");
                    if (role == null || role.Equals(DBNull.Value))
                    {
                        return "该用户未关联到有效的<手持系统>角色";
                    }

                    // The login bookkeeping matches UserLogin: login time, statistics log, then
                    // clearing the error record.
                    dbOper.LogIn(userId);
                    PatrolStatistics.Instance.RecordPatrolManLog(userId, "login");

                    dbOper.FinishError(userId.ToString());

                    dt.Rows.Add("UserId", userId);
                    dt.Rows.Add("IsOnline", MemberRuntime.IsUserOnline(userId, "") ? "1" : "0");
                    dt.Rows.Add("PatrolPlanID", flows[0]["流程ID"]);
                    dt.Rows.Add("Role", Convert.ToString(role));

                    return string.Empty;
                }

                return errMsg;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        public string TestDB()
        {
            try
            {
                // Success only means the default connection opened. The two messages let the
                // client tell a network failure apart from a database failure.
                DatabaseHelper.PatrolDBInstance.DefaultConnection.Open();
                return "网络和数据库连接测试通过";
            }
            catch
            {
                return "网络测试通过,打开数据库连接失败";
            }
        }

        public FlowReportInfo GetFlowReportedInfo(string caseNo)
        {
            var result = new FlowReportInfo();
            DataSet ds = null;
            // Only a single case number is looked up. A comma-separated list, an unknown database
            // type or an unknown case returns an empty result object.
            if (!caseNo.Contains(','))
            {
                string sql = "select t3.EVENT_TYPE as EVENT_SOURCE,t1.REPORT_Time," +
                    "t1.*,t2.FIRSTPICS from EVENTINFO t1 left join PATROL_EVENTINFO t2 on " +
                    "t1.CASENO = t2.CASENO left join EVENTTYPE t3 on t1.EVENT_TYPEID = T3.EVENT_TYPEID where t1.CASENO = '" + SqlText(caseNo) + "'";
                string dataBaseType = ConfigurationManager.AppSettings["DataServerType"];
                if (dataBaseType == "SQLSERVER")
                {
                    sql = "select t3.EVENT_TYPE as EVENT_SOURCE,t1.REPORT_Time as REPORT_Time," +
                        "t1.*,t2.FIRSTPICS from EVENTINFO t1 left join PATROL_EVENTINFO t2 on " +
                        "t1.CASENO = t2.CASENO left join EVENTTYPE t3 on t1.EVENT_TYPEID = T3.EVENT_TYPEID where t1.CASENO = '" + SqlText(caseNo) + "'";
                }
                else if (dataBaseType == "ORACLE")
                {
                    sql = "select t3.EVENT_TYPE \"EVENT_SOURCE\",t1.REPORT_Time \"REPORT_Time\"," +
                          "t1.*,t2.FIRSTPICS from EVENTINFO t1 left join PATROL_EVENTINFO t2 on " +
                          "t1.CASENO = t2.CASENO left join EVENTTYPE t3 on t1.EVENT_TYPEID = T3.EVENT_TYPEID where t1.CASENO = '" + SqlText(caseNo) + "'";
                }
                else
                {
                    return result;
                }
                ds = DatabaseHelper.PatrolDBInstance.ExcuteDataSet(sql);
                if (ds == null || (ds.Tables.Count == 0) || (ds.Tables[0].Rows.Count == 0))
                {
                    return result;
                }
                DataRow dr = ds.Tables[0].Rows[0];

                // ImageNames is always added here, unlike GetOwnTaskDetail, so reading it below
                // works even when there is no picture.
                ds.Tables[0].Columns.Add("ImageNames");

                if (dr["FIRSTPICS"] != DBNull.Value)
                {
                    // The picture blob is unpacked into the DownPic download folder in the same
                    // way as in GetOwnTaskDetail.
                    byte[] _byte = (byte[])dr["FIRSTPICS"];
                    string zipPath = Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.OutFilesDownloadPath + "DownPic";
                    if (!Directory.Exists(zipPath))
                    {
                        Directory.CreateDirectory(zipPath);
                    }
                    ZipOper mapZipOper = new ZipOper();
                    string fileNames = mapZipOper.ZipToFile(mapZipOper.GetByteToZip(_byte, Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.OutFilesDownloadPath), zipPath, _byte.Length);

                    dr["ImageNames"] = fileNames;
                }
                ds.Tables[0].Columns.Remove("FIRSTPICS");

                result.EventSource = dr["EVENT_SOURCE"].ToString();
                // Column lookup ignores case, so REPORT_TIME finds the aliased REPORT_Time column.
                result.ReportTime = dr["REPORT_TIME"].ToString();
                result.EventDesc = dr["EVENTDESC"].ToString();
                result.EventAddr = dr["EVENTADDR"].ToString();
                result.Reporter = dr["REPORTER"].ToString();
                // A null REPORTERID throws InvalidCastException, and nothing in this method
                // catches it.
                result.ReporterId = Convert.ToInt32(dr["REPORTERID"]);
                result.CaseNo = dr["CASENO"].ToString();
                result.Position = dr["PATROLPOSITION"].ToString();
                result.ImageNames = dr["ImageNames"].ToString();
            }
            return result;
        }
    }
}
