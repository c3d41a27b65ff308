/*
 * Handles patrol event reporting. GetEventType lists rows from EVENTTYPE. Both reporting paths
 * first create a PATROL_EVENTINFO row through an AddEventMedia overload, then use the ID it
 * returns as EVENT_SID of a new EVENTINFO row. ReportEvent collects form fields and the request
 * body into an EventDetail for InsertEventInfo, which also records comma-separated media names
 * through saveSounds. ReportEvent2 wraps InsertEventInfo2, which takes an EventInfo and returns
 * the new EVENT_ID. New IDs are read back with MAX queries while the static insertLock is held.
 * GetUserCanCreateCaseFlow pairs the user's creatable flows with the patrol event types.
 */
using MelveTec.EgovInterface;
using CityServer.Lawer;
using MelveTec.Membership;
using MelveTec.Security;
using Robot;
using System.Data;
using System.IO;
using System.ServiceModel.Web;
using SyraTix.Entity;

namespace SyraTix.Module
{
    /// <summary>
    /// 巡检事件控制(Web.Api.FlowEvent.cs)
    /// </summary>
    class FlowEvent
    {
        /// <summary>
        /// Static, so every FlowEvent instance uses the same monitor for media and event inserts.
        /// Each insert and the MAX(ID) or MAX(EVENT_ID) read that follows it run inside one hold of
        /// this lock.
        /// </summary>
        private static readonly object insertLock = new object();

        /// <summary>
        /// 获取事件类型
        /// </summary> 
        public ResultData<EventType> GetEventType(string EventSource)
        {
            ResultData<EventType> resultData = new ResultData<EventType>();

            //（巡检上报，服务监督，监督考核，早期预警）
            string ErrMsg = "";
            // Without a source every event type is returned. With one, the WHERE clause is
            // appended and the source is bound as a parameter, so a blank or whitespace-only
            // EventSource yields the unfiltered list.
            string sqlStr = "select EVENT_TYPEID,EVENT_TYPE from EVENTTYPE ";
            DbParam[] sqlParams = new DbParam[0];
            if (!string.IsNullOrWhiteSpace(EventSource))
            {
                sqlStr += " where EVENT_SOURCE = @eventSource";
                sqlParams = new DbParam[] { DbParam.New("eventSource", EventSource) };
            }

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlStr, ref ErrMsg, sqlParams);
            // A null table or any error text maps to code 1004 with an empty DataList. An empty
            // but valid table falls through and returns code 0 with no items.
            if (dt == null || ErrMsg != "")
            {
              resultData.ResultCode = 1004;
              resultData.ResultMessage = "获取事件类型失败";
              return resultData;
            }

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                EventType et = new EventType();
                // Both columns go through ToString, so a DBNull cell becomes an empty string
                // instead of failing.
                et.TypeID = dt.Rows[i]["EVENT_TYPEID"].ToString();
                et.TypeName = dt.Rows[i]["EVENT_TYPE"].ToString();
                resultData.DataList.Add(et);
            }

            resultData.ResultCode = 0;
            resultData.ResultMessage = "";
            return resultData;
        }

        /// <summary>
        /// 上报事件
        /// </summary>
        public ResultWithoutData ReportEvent(string ESource, string EType, string Desc, string Addr, string UserID, string CaseNO, string Position, string ETime, string EquipEntity, string EquipType, Stream file)
        {
            ResultWithoutData result = new ResultWithoutData();
            // Only the user ID is mandatory. A blank one ends the call with 3001 before any field
            // or the request body is read.
            if (string.IsNullOrWhiteSpace(UserID))
            {
                result.ResultCode = 3001;
                result.ResultMessage = "用户未登录或已退出";
                return result;
            }

            EventDetail oneEvent = new EventDetail();
            oneEvent.UserID = UserID;

            // A blank source falls back to the same source literal that GetUserCanCreateCaseFlow
            // filters EVENTTYPE by, so events reported without a source still match those types.
            if (string.IsNullOrWhiteSpace(ESource))
            {
                oneEvent.EventSource = "巡检上报";
            }
            else
            {
                oneEvent.EventSource = ESource;
            }

            // The optional fields are copied only when non-blank. InsertEventInfo later binds
            // empty strings for text fields that are still null.
            if (!string.IsNullOrWhiteSpace(EType))
            {
                oneEvent.EventType = EType;
            }

            if (!string.IsNullOrWhiteSpace(Desc))
            {
                oneEvent.Desc = Desc;
            }

            if (!string.IsNullOrWhiteSpace(Addr))
            {
                oneEvent.Addr = Addr;
            }

            // CaseNO carries comma-separated media file names here. InsertEventInfo moves them to
            // saveSounds and clears CaseNO before the EVENTINFO insert.
            if (!string.IsNullOrWhiteSpace(CaseNO))
            {
                oneEvent.CaseNO = CaseNO;
            }

            if (!string.IsNullOrWhiteSpace(Position))
            {
                oneEvent.Position = Position;
            }

            if (!string.IsNullOrWhiteSpace(ETime))
            {
                try
                {
                    // A parsable time is normalised to a 24-hour yyyy-MM-dd HH:mm:ss string. An
                    // unparsable one is ignored, and ReportTime keeps whatever EventDetail already
                    // held.
                    oneEvent.ReportTime = System.Convert.ToDateTime(ETime).ToString("yyyy-MM-dd HH:mm:ss");
                }
                catch (System.Exception)
                {
                }
            }

            if (!string.IsNullOrWhiteSpace(EquipEntity))
            {
                oneEvent.EquipEntity = EquipEntity;
            }

            if (!string.IsNullOrWhiteSpace(EquipType))
            {
                oneEvent.EquipType = EquipType;
            }

            //根据请求取出流中的bytes，转化为图片，并存入數據庫
            //流的大小
            long fileLength = WebOperationContext.Current.IncomingRequest.ContentLength;
            // The choice uses the request's Content-Length, not the stream. Any positive value
            // copies the whole stream into a byte array. Zero or a negative value stores null, so
            // AddEventMedia takes its branch without a picture.
            if (fileLength > 0)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    file.CopyTo(ms);
                    oneEvent.files = ms.ToArray();
                }
            }
            else
            {
                //不传图片，置为空
                oneEvent.files = null;
            }



            //方法一：调用InsertEventInfo
            int StatusCode = -1;
            string ErrMsg = "";
            // InsertEventInfo always assigns both out values, so its code and message are passed
            // back unchanged: 0 on success, or 3001, 1001 or 1 on failure.
            InsertEventInfo(oneEvent, out StatusCode, out ErrMsg);

            result.ResultCode = StatusCode;
            result.ResultMessage = ErrMsg;

            return result;
        }

        /// <summary>
        /// 插入一件事件信息
        /// </summary>
        private void InsertEventInfo(EventDetail OneEvent, out int StatusCode, out string ErrMsg)
        {
            // Status codes here are 3001 for a null event, 1001 when the media row or the
            // EVENTINFO row is not written, 1 when anything throws, and 0 on success.
            if (OneEvent == null)
            {
                StatusCode = 3001;
                ErrMsg = "事件内容为空";
                return;
            }

            // Resolves to the byte[] overload. The PATROL_EVENTINFO ID it returns becomes
            // EVENT_SID. An empty string means that row was not written, and then nothing goes
            // into EVENTINFO.
            string eventId = AddEventMedia(OneEvent.EquipEntity, OneEvent.EquipType, OneEvent.files);
            if (eventId == "")
            {
                StatusCode = 1001;
                ErrMsg = "插入文件失败";
                return;
            }

            try
            {
                // The report time is turned into a database date literal and spliced into the SQL
                // text; every other value is bound as a parameter. A failed time conversion, or a
                // UserID that is not an Int32, lands in the catch with code 1.
                string reportTime = DatabaseHelper.Instance.Oper.ConvertDate(System.Convert.ToDateTime(OneEvent.ReportTime));
                string reporter = MemberQuery.GetUserNameByUserID(System.Convert.ToInt32(OneEvent.UserID));

                string caseNO = "";
                // CaseNO is taken out and cleared, so the EVENTINFO row stores an empty CASENO and
                // the list goes to saveSounds after a successful insert. For example,
                // 'a.jpg,b.wav' gives CASENO '' and two file rows.
                if (!string.IsNullOrEmpty(OneEvent.CaseNO))
                {
                    caseNO = OneEvent.CaseNO;
                    OneEvent.CaseNO = "";
                }

                string sqlStr = "INSERT INTO EVENTINFO (EVENT_SOURCE,EVENT_SID,REPORT_Time,HANDLEVEL,EVENT_TYPEID,EVENTDESC,EVENTADDR,TEL,REPORTERID,REPORTER,CASENO,PATROLPOSITION) "
                               + "VALUES(@eventSource,@eventSid," + reportTime + ",'',@eventTypeId,@eventDesc,@eventAddr,'',@reporterId,@reporter,@caseNo,@patrolPosition)";
                ErrMsg = "";
                // The EVENTINFO insert and saveSounds share this hold of the lock, so no other
                // insert made through this class can land between the insert and the MAX(EVENT_ID)
                // read.
                lock (insertLock)
                {
                    int nRet = DatabaseHelper.Instance.ExecuteNonQuery(sqlStr, ref ErrMsg,
                        DbParam.New("eventSource", OneEvent.EventSource ?? ""),
                        DbParam.New("eventSid", eventId),
                        DbParam.New("eventTypeId", OneEvent.EventType),
                        DbParam.New("eventDesc", OneEvent.Desc ?? ""),
                        DbParam.New("eventAddr", OneEvent.Addr ?? ""),
                        DbParam.New("reporterId", OneEvent.UserID),
                        DbParam.New("reporter", reporter ?? ""),
                        DbParam.New("caseNo", OneEvent.CaseNO ?? ""),
                        DbParam.New("patrolPosition", OneEvent.Position ?? ""));
                    // A negative row count or any error text counts as failure, and saveSounds is
                    // then skipped.
                    if (nRet < 0 || ErrMsg != "")
                    {
                        StatusCode = 1001;
                        ErrMsg = "插入事件信息失败";
                        return;
                    }
                    else
                    {

                        // Runs with the lock still held. It swallows its own errors, so the status
                        // stays 0 even if no file row is written.
                        saveSounds(caseNO);

                        StatusCode = 0;
                        ErrMsg = "";
                    }
                }
            }
            catch 
            {
                StatusCode = 1;
                ErrMsg = "插入事件信息失败";
                return;
            }
        }

        /// <summary>
        /// Records each name from a comma-separated list against the newest EVENTINFO row. Names
        /// ending in '.jpg' get type 1, names ending in '.wav' get type 2, and others are skipped.
        /// The suffix match is case-sensitive, so 'a.JPG' is skipped. For example,
        /// 'a.jpg,b.wav,c.txt' writes two CIV_XJ_FILEINFO rows with types 1 and 2. All exceptions
        /// are swallowed.
        /// </summary>
        private static void saveSounds(string sounds)
        {
            try
            {
                if (!string.IsNullOrEmpty(sounds))
                {
                    // The event ID is the highest EVENT_ID, which depends on the caller still
                    // holding insertLock. An empty list never reaches this query.
                    int event_id = System.Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar("SELECT MAX(EVENT_ID) FROM EVENTINFO"));
                    //PICCODE字段新建， fileName包含了具体的拓展名
                    string sqlInsert = "INSERT INTO CIV_XJ_FILEINFO VALUES(" + event_id + ",@fileName,{0},'cityweb_eventinfo','',1)";
                    // The {0} slot in the statement text is filled with the numeric type for each
                    // file, while the name is bound as @fileName. Every file gets the same event
                    // ID.
                    foreach (string str in sounds.Split(','))
                    {
                        int eventType = 0;
                        if (str.EndsWith(".jpg"))
                            eventType = 1;
                        else if (str.EndsWith(".wav"))
                            eventType = 2;
                        else
                            continue;
                        // Each file insert has its own error string, which is not checked, so one
                        // failed row does not stop the rest.
                        string errMsg = "";
                        DatabaseHelper.Instance.ExecuteNonQuery(string.Format(sqlInsert, eventType), ref errMsg, DbParam.New("fileName", str));
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 插入一件事件信息 方式2.0
        /// </summary>
        /// <returns>-1表示插入失败， >0表示插入成功，返回的值为EventID</returns>
        public int InsertEventInfo2(EventInfo OneEvent, out int StatusCode, out string ErrMsg)
        {
            // Returns the new EVENT_ID, or -1 on failure. Failure codes are negative (-3001 null
            // event, -1001 media or event insert, -1004 ID query error, -4001 non-numeric ID, -1
            // exception) and success is 200, unlike the 0-based codes of InsertEventInfo.
            if (OneEvent == null)
            {
                StatusCode = -3001;
                ErrMsg = "EX13001:事件内容为空";
                return -1;
            }

            // Resolves to the string overload, which stores OneEvent.FileName as text in
            // PATROL_EVENTINFO instead of image bytes.
            string eventId = AddEventMedia(OneEvent.EquipEntity, OneEvent.EquipType, OneEvent.FileName);
            if (eventId == "")
            {
                StatusCode = -1001;
                ErrMsg = "EX21001:保存图片信息失败";
                return -1;
            }

            try
            {
                string reportTime = DatabaseHelper.Instance.Oper.ConvertDate(System.Convert.ToDateTime(OneEvent.ReportTime));
                string reporter = MemberQuery.GetUserNameByUserID(System.Convert.ToInt32(OneEvent.UserID));
                // Same EVENTINFO statement as InsertEventInfo, but CaseNO stays in the row and no
                // file rows are written.
                string sqlStr = "INSERT INTO EVENTINFO (EVENT_SOURCE,EVENT_SID,REPORT_Time,HANDLEVEL,EVENT_TYPEID,EVENTDESC,EVENTADDR,TEL,REPORTERID,REPORTER,CASENO,PATROLPOSITION) "
                               + "VALUES(@eventSource,@eventSid," + reportTime + ",'',@eventTypeId,@eventDesc,@eventAddr,'',"
                               + "@reporterId,@reporter,@caseNo,@patrolPosition)";
                ErrMsg = "";
                lock (insertLock)
                {
                    int nRet = DatabaseHelper.Instance.ExecuteNonQuery(sqlStr, ref ErrMsg,
                        DbParam.New("eventSource", OneEvent.EventSource ?? ""),
                        DbParam.New("eventSid", eventId),
                        DbParam.New("eventTypeId", OneEvent.EventType),
                        DbParam.New("eventDesc", OneEvent.Desc ?? ""),
                        DbParam.New("eventAddr", OneEvent.Addr ?? ""),
                        DbParam.New("reporterId", OneEvent.UserID),
                        DbParam.New("reporter", reporter ?? ""),
                        DbParam.New("caseNo", OneEvent.CaseNO ?? ""),
                        DbParam.New("patrolPosition", OneEvent.Position ?? ""));
                    if (nRet < 0 || ErrMsg != "")
                    {
                        StatusCode = -1001;
                        ErrMsg = "EX31001:插入事件信息失败";
                        return -1;
                    }

                    string ErrMsg1 = "";
                    // Read in the same lock hold as the insert, so the highest EVENT_ID is the row
                    // just written through this class.
                    sqlStr = "select max(EVENT_ID) from EVENTINFO";

                    object eventID = DatabaseHelper.Instance.ExecuteScalar(sqlStr, ref ErrMsg1);
                    if (ErrMsg1 != "")
                    {
                        StatusCode = -1004;
                        ErrMsg = "EX41004:获取事件ID失败";

                        return -1;
                    }

                    try
                    {
                        // nRet is reused to hold the ID. A DBNull or non-numeric result throws
                        // here and maps to -4001.
                        nRet = System.Convert.ToInt32(eventID);
                    }
                    catch (System.Exception)
                    {
                        StatusCode = -4001;
                        ErrMsg = "EX54001:错误的数据类型,请联系管理员检查数据库";
                        return -1;
                    }

                    StatusCode = 200;
                    ErrMsg = "";

                    return nRet;
                }
            }
            catch (System.Exception)
            {
                // Covers failed time or user ID conversion and database exceptions outside the
                // inner checks.
                StatusCode = -1;
                ErrMsg = "插入事件信息失败";
                return -1;
            }
        }

        /// <summary>
        /// Static wrapper that copies InsertEventInfo2's status and message onto the result. It
        /// always adds exactly one item to DataList: the event ID, or -1.
        /// </summary>
        public static ResultData<int> ReportEvent2(EventInfo oneEvent)
        {
            ResultData<int> resultData = new ResultData<int>();

            int eventId = -1;
            int StatusCode = -1;
            string ErrMsg = "";

            FlowEvent fe = new FlowEvent();
            eventId = fe.InsertEventInfo2(oneEvent, out StatusCode, out ErrMsg);

            resultData.ResultCode = StatusCode;
            resultData.ResultMessage = ErrMsg;
            resultData.DataList.Add(eventId);

            return resultData;
        }

        /// <summary>
        /// Creates the PATROL_EVENTINFO row for InsertEventInfo and returns its ID as a string. It
        /// returns an empty string when nothing was written or the ID could not be read. The
        /// eventId variable holds SQL text until the final read.
        /// </summary>
        private string AddEventMedia(string EquipEntity, string EquipType, byte[] Files)
        {
            string eventId = "";
            int nRet = -1;

            lock (insertLock)
            {
                // With picture bytes, the placeholders and typed parameters come from
                // DatabaseHelper.Instance.Oper, so the bytes go through an image-typed parameter.
                // The three values are assigned by index in the order the parameters were added.
                if (Files != null)
                {
                    eventId = "INSERT INTO PATROL_EVENTINFO(FIRSTPICS,PIPEID0,TABLENAME) VALUES(" + DatabaseHelper.Instance.Oper.GetDbParameter("FIRSTPICS") + "," + DatabaseHelper.Instance.Oper.GetDbParameter("PIPEID0") + "," + DatabaseHelper.Instance.Oper.GetDbParameter("TABLENAME") + ")";
                    System.Collections.Generic.List<System.Data.Common.DbParameter> parameter = new System.Collections.Generic.List<System.Data.Common.DbParameter>();
                    parameter.Add(DatabaseHelper.Instance.Oper.GetImageDbParameter("FIRSTPICS"));
                    parameter.Add(DatabaseHelper.Instance.Oper.GetStringDbParameter("PIPEID0", 4000));
                    parameter.Add(DatabaseHelper.Instance.Oper.GetStringDbParameter("TABLENAME", 4000));
                    parameter[0].Value = Files;
                    parameter[1].Value = EquipEntity ?? "";
                    parameter[2].Value = EquipType ?? "";

                    nRet = DatabaseHelper.Instance.ParameterExecuteNoQuery(eventId, parameter, System.Data.CommandType.Text);
                }
                else
                {
                    // Without bytes, only the equipment entity and type are stored, as bound
                    // parameters.
                    string errMsg = "";
                    eventId = "INSERT INTO PATROL_EVENTINFO(PIPEID0,TABLENAME) VALUES(@pipeId,@tableName)";
                    nRet = DatabaseHelper.Instance.ExecuteNonQuery(eventId, ref errMsg,
                        DbParam.New("pipeId", EquipEntity ?? ""),
                        DbParam.New("tableName", EquipType ?? ""));
                }

                // Any positive row count triggers the read-back of the highest ID. A failure in
                // that read also returns an empty string, which callers treat as a failed media
                // insert.
                if (nRet > 0)
                {
                    eventId = "select max(ID) from PATROL_EVENTINFO";
                    try
                    {
                        string str = DatabaseHelper.Instance.ExecuteScalar(eventId).ToString();
                        return str;
                    }
                    catch (System.Exception)
                    {
                        return "";
                    }
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// 修正
        /// </summary>
        private string AddEventMedia(string EquipEntity, string EquipType, string FileName)
        {
            string eventId = "";
            int nRet = -1;
            string errMsg = "";

            lock (insertLock)
            {
                // Overload for InsertEventInfo2. A non-blank file name is stored in EVENT_DESC
                // with EVENT_TYPEID fixed to 1; otherwise only the equipment fields are inserted.
                // A call with a bare null literal as the third argument would not compile, because
                // it matches both overloads.
                if (!string.IsNullOrWhiteSpace(FileName))
                {
                    eventId = "INSERT INTO PATROL_EVENTINFO(EVENT_TYPEID,EVENT_DESC,PIPEID0,TABLENAME) VALUES(1,@eventDesc,@pipeId,@tableName)";
                    nRet = DatabaseHelper.Instance.ExecuteNonQuery(eventId, ref errMsg,
                        DbParam.New("eventDesc", FileName),
                        DbParam.New("pipeId", EquipEntity ?? ""),
                        DbParam.New("tableName", EquipType ?? ""));
                }
                else
                {
                    eventId = "INSERT INTO PATROL_EVENTINFO(PIPEID0,TABLENAME) VALUES(@pipeId,@tableName)";
                    nRet = DatabaseHelper.Instance.ExecuteNonQuery(eventId, ref errMsg,
                        DbParam.New("pipeId", EquipEntity ?? ""),
                        DbParam.New("tableName", EquipType ?? ""));
                }

                // Same read-back as the byte[] overload: the highest ID as a string, or an empty
                // string on any failure.
                if (nRet > 0)
                {
                    eventId = "select max(ID) from PATROL_EVENTINFO";
                    try
                    {
                        string str = DatabaseHelper.Instance.ExecuteScalar(eventId).ToString();
                        return str;
                    }
                    catch (System.Exception)
                    {
                        return "";
                    }
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// 获取用户可用的流程
        /// </summary>
        public System.Collections.Generic.List<FlowTypeModel> GetUserCanCreateCaseFlow(int userID)
        {
            try
            {
                // Gets the creatable flows for the user, with the ID widened to Int64. The event
                // types queried are only those of the patrol-report source.
                string[] flows = FlowManage.GetUserCanCreateCaseFlow(System.Convert.ToInt64(userID));
                DataSet dsFlows = FlowManage.GetFlowNameIDCollection(flows);
                DataSet dssub = DatabaseHelper.Instance.ExecuteDataSet("SELECT EVENT_TYPEID,EVENT_TYPE FROM EVENTTYPE WHERE EVENT_SOURCE = '巡检上报'");

                // With flow data, every flow is paired with every event type, so 2 flows and 3
                // types give 6 rows. With no types, each flow gets one row with an empty
                // description.
                if (dsFlows != null)
                {
                    DataTable dtFlows = new DataTable();
                    dtFlows.TableName = "BackDs";
                    dtFlows.Columns.Add("FLOWID"); dtFlows.Columns.Add("FLOWNAME"); dtFlows.Columns.Add("DESCRIPTION");

                    DataRow drFlows = null;
                    for (int i = 0; i < dsFlows.Tables[0].Rows.Count; i++)
                    {
                        if (dssub != null && dssub.Tables.Count > 0 && dssub.Tables[0].Rows.Count > 0)
                        {
                            for (int xx = 0; xx < dssub.Tables[0].Rows.Count; xx++)
                            {
                                drFlows = dtFlows.NewRow();
                                drFlows["FLOWID"] = dsFlows.Tables[0].Rows[i][0].ToString();
                                drFlows["FLOWNAME"] = dsFlows.Tables[0].Rows[i][1].ToString();
                                // The description is 'typeId,typeName', joined from the two
                                // EVENTTYPE columns.
                                drFlows["DESCRIPTION"] = dssub.Tables[0].Rows[xx][0]+","+dssub.Tables[0].Rows[xx][1];
                                dtFlows.Rows.Add(drFlows);
                            }
                        }
                        else
                        {
                            drFlows = dtFlows.NewRow();
                            drFlows["FLOWID"] = dsFlows.Tables[0].Rows[i][0].ToString();
                            drFlows["FLOWNAME"] = dsFlows.Tables[0].Rows[i][1].ToString();
                            drFlows["DESCRIPTION"] = "" ;
                            dtFlows.Rows.Add(drFlows);
                        }
                    }

                    // Rows are grouped by FLOWID. The first row of a flow builds its FlowTypeModel
                    // from that row, and each later row only appends its description. For 2 flows
                    // and 3 types this gives 2 models, each with the second and third descriptions
                    // appended.
                    System.Collections.Generic.Dictionary<string,FlowTypeModel> ftms = new System.Collections.Generic.Dictionary<string,FlowTypeModel>();

                    foreach(DataRow dr in dtFlows.Rows)
                    {
                        string key = dr["FLOWID"].ToString();
                        if (!ftms.ContainsKey(key))
                        {
                            ftms.Add(key,new FlowTypeModel(dr));
                            continue;
                        }
                        //添加到描述队列
                        ftms[key].Descriptions.Add((string)dr["DESCRIPTION"]);
                    }
                    return new System.Collections.Generic.List<FlowTypeModel>(ftms.Values);
                }
                else
                {
                    // With no flow data, a single placeholder model with FlowID '0' is returned,
                    // carrying every patrol event type as a description.
                    FlowTypeModel m = new FlowTypeModel();
                    m.FlowID = "0";
                    m.FlowName = "<类型不详>";
                    if (dssub != null && dssub.Tables.Count > 0 && dssub.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow dr in dssub.Tables[0].Rows)
                        {
                            m.Descriptions.Add(dr[0]+","+dr[1]);
                        }
                    }
                    return new System.Collections.Generic.List<FlowTypeModel>() { m };
                }
            }
            catch
            {
            }
            // Reached only when something above threw, so callers get null rather than an empty
            // list.
            return null;
        }
    }
}
