/*
 * Exposes the patrol, construction follow-up, manhole-test and assist-disposal workflows as WCF
 * web operations, and routes each one through the CityOperationInterceptor attribute. Most
 * operations pass their query-string or body arguments to static classes (PlanTaskManager,
 * ThreePartConstruction, TouchPassManager, AssistEventManager, FeedbackList) and return those
 * results unchanged. A few build SQL text themselves and run it through the shared
 * DatabaseHelper.Instance: patrol completion, app-inventory upload, read records and the two-table
 * construction report. Free text is quoted by SqlText, while ID lists are checked as numbers
 * before they go into SQL. Success codes differ between operations (200 in some, 1 in others), so
 * callers must follow each endpoint's own convention.
 */
using CitySvr_Biz_BRARILIN.Entity;
using CitySvr_Biz_BRARILIN.Module;
using MapgisCity_WorkFlowForm.Code.Entity.GD;
using MapgisCity_WorkFlowForm.Code.Module;
using Newtonsoft.Json;
using Robot;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace CitySvr_Biz_BRARILIN.Common
{
    /// <summary>
    /// Holds no fields, so every operation is independent of the others and keeps no state between
    /// requests. Operations marked WebGet without a UriTemplate are reached by the method name,
    /// with parameters taken from query-string keys of the same name.
    /// </summary>
    [ServiceContract]
    public class BizBRARILINRest
    {
        #region 网络调试

        /// <summary>
        /// 获取用户数量
        /// </summary>
        [OperationContract, WebGet]
        [CityOperationInterceptorAttribute(InterceptionType.All)]
        public ResultData<string> HelloWorld()
        {
            // Connectivity probe: code 200 and the fixed message show that the service answered,
            // and the count query shows that the database is reachable.
            var result = new ResultData<string>();
            result.ResultCode = 200;
            result.ResultMessage = "Congratulations！this is from BizBRARILINRest";
            // The result table has one row and one USERCOUNT column, so the payload is a
            // single-row table.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("SELECT COUNT(*) AS USERCOUNT FROM FLOW_USERS");//从数据库的用户表中，查找
            // Json.NET writes a DataTable as an array of row objects, so the client receives a
            // JSON string such as [{"USERCOUNT":42}] as the first DataList item.
            result.DataList.Add(JsonConvert.SerializeObject(dt));//将结果对象序列化后存入数据模型中
            return result;
        }

        #endregion

        #region 处置反馈流程

        /// <summary>
        /// 处置反馈流程
        /// </summary>
        /// <param name="caseNo">案卷编号</param>
        /// <returns>结果集</returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptorAttribute(InterceptionType.All)]
        public ResultDataTable FetchFeedbackList(string caseNo)
        {
            // Returns whatever FetchAllFeedbakcList builds for the case number, with no checks
            // here.
            return FeedbackList.FetchAllFeedbakcList(caseNo);
        }

        #endregion

        #region 长外巡线流程

        /// <summary>
        /// 长外巡线流程 
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <returns>长外巡线流程任务分配结果</returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetPlanBRARILIN?userId={userId}")]
        [CityOperationInterceptorAttribute(InterceptionType.All)]
        public ResultData<PatrolTask> GetPlanBRARILIN(string userId)
        {
            // The userId from the UriTemplate is passed straight through, and the PatrolTask
            // result is returned as PlanTaskManager built it.
            return PlanTaskManager.GetPlan(userId);
        }

        /// <summary>
        /// 获取长外巡线任务中任务单元的工作状态个数
        /// </summary>
        /// <param name="userId">用户ID</param>
        [OperationContract]
        [WebGet(UriTemplate = "GetTaskStateBRARILIN?userId={userId}")]
        [CityOperationInterceptorAttribute(InterceptionType.All)]
        public string GetTaskStateBRARILIN(string userId)
        {
            // Unlike the operations around it, this returns a hand-made JSON string produced by
            // ConvertToJson rather than a result object, so clients must parse the body
            // themselves.
            return ConvertToJson.ToJson(PlanTaskManager.GetTaskStateBRARILIN(userId));
        }

        /// <summary>
        /// 完成任务
        /// </summary>
        /// <param name="IDList">任务和任务点ID列表(格式：(1,2,3...))</param>
        /// <param name="userId">用户</param>
        [OperationContract]
        [WebInvoke(UriTemplate = "CompletePatrolTask?IDList={IDList}&userId={userId}")]
        [CityOperationInterceptorAttribute(InterceptionType.Modify)]
        public ResultWithoutData CompletePatrolTask(string IDList, string userId)
        {
            // Returns code 1 on success and -1 on every failure path, including exceptions. A null
            // IDList throws at Trim and ends in the catch with the exception message.
            ResultWithoutData result = new ResultWithoutData();
            try
            {
                string sql = "";
                string ErrorString = "";
                // The whole list is trimmed once, and this trimmed text is what goes into the IN
                // clause. The per-item trimming below only affects validation.
                string _IDList = IDList.Trim();
                // An empty or all-blank list is rejected before any SQL is built.
                if (_IDList.Length <= 0)
                {
                    result.ResultCode = -1;
                    result.ResultMessage = "传递巡线任务ID为空";
                    return result;
                }
                // Every comma-separated item must parse as a long before the list is used in SQL.
                // For example, "12, 15,20" passes, because " 15" is trimmed for the check. "1,2,"
                // fails on the empty last item and returns "ID invalid" without touching the
                // database.
                foreach (string idText in _IDList.Split(','))
                {
                    long id;
                    if (!long.TryParse(idText.Trim(), out id))
                    {
                        result.ResultCode = -1;
                        result.ResultMessage = "传递巡线任务ID无效";
                        return result;
                    }
                }
                // Only task units with PLANLB = 0 are marked with state 100. For "12, 15,20" the
                // text becomes "... TASK_ID in (12, 15,20)", and rows with another PLANLB are left
                // unchanged even when their TASK_ID is listed. userId takes no part in the update.
                sql = "update PATROL_TASKUNIT set TASKSTATE = 100" + " where PLANLB =0 and TASK_ID in (" + _IDList + ")";
                // Zero affected rows counts as failure, so IDs that match no PLANLB = 0 unit
                // return -1. ErrorString is appended to the message but may be empty when the
                // statement ran without error.
                if (DatabaseHelper.Instance.ExecuteNonQuery(sql, ref ErrorString) <= 0)
                {
                    result.ResultCode = -1;
                    result.ResultMessage = "完成巡线任务失败，" + ErrorString;
                    return result;
                }
                // Success is code 1 here, not the 200 used by HelloWorld and ReadCase.
                result.ResultCode = 1;
                result.ResultMessage = "完成巡线任务成功";
                return result;
            }
            catch (Exception ex)
            {
                // Any exception, including a null IDList, becomes code -1 with the exception
                // message instead of a fault response.
                result.ResultCode = -1;
                result.ResultMessage = ex.Message;
                return result;
            }
        }

        /// <summary>
        /// 设置任务完成状态（任务状态设置为100） 
        /// </summary>
        /// <param name="taskId">任务单元一体机上的ID号</param>
        /// <param name="userId">用户编号</param>
        [OperationContract]
        [WebInvoke(UriTemplate = "SetTaskStateDone?taskId={taskId}&userId={userId}")]
        [CityOperationInterceptorAttribute(InterceptionType.Modify)]
        public ResultWithoutData SetTaskStateDone(string taskId, string userId)
        {
            ResultWithoutData result = new ResultWithoutData();
            try
            {
                long id;
                // The ID must parse as a long before it is used, so input like "5 or 1=1" returns
                // the invalid-ID message without any SQL being run.
                if (!long.TryParse(taskId, out id))
                {
                    result.ResultCode = -1;
                    result.ResultMessage = "设置任务表完成状态失败，任务ID无效";
                    return result;
                }
                // The original taskId string is concatenated, not the parsed id. Unlike
                // CompletePatrolTask, there is no PLANLB filter, so every unit with this TASK_ID
                // is set to 100.
                string sql = "update PATROL_TASKUNIT set TASKSTATE=100 where TASK_ID=" + taskId;
                string errInfo = "";
                // Success means at least one row changed. An unknown task ID gives -1 with
                // errInfo, which may be blank.
                if (DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errInfo) > 0)
                {
                    result.ResultCode = 1;
                    result.ResultMessage = "设置任务表完成状态成功";
                }
                else
                {
                    result.ResultCode = -1;
                    result.ResultMessage = "设置任务表完成状态失败，" + errInfo;
                }
            }
            catch (Exception ex)
            {
                result.ResultCode = -1;
                result.ResultMessage = ex.Message;
            }
            return result;
        }

        #endregion

        #region 上报三防系统App信息

        /// <summary>
        /// The only operation that is explicitly POST, and the only one using
        /// InterceptionType.Intercept. The body is read as a JSON or XML list of AppInfo objects.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "ReportAppInfo")]
        [CityOperationInterceptorAttribute(InterceptionType.Intercept)]
        public ResultWithoutData ReportAppInfo(List<AppInfo> appInfoList)
        {
            // In the catch block only the message is set, so the code keeps whatever value
            // ResultWithoutData starts with. A null appInfoList throws at Count and ends there.
            ResultWithoutData result = new ResultWithoutData();
            string sql = "";
            string errInfo = "";
            string sqlDel = "";
            try
            {//删除本终端设备的应用信息
                // Replaces the device's stored inventory instead of appending to it. Old rows are
                // deleted using the first entry's serial number, which treats the whole list as
                // one device; rows for any other serial in the list are not removed. The delete's
                // outcome is not checked.
                if (appInfoList.Count > 0)
                {
                    sqlDel = "delete from APPLICATION_INFO where DEVICE_SERIAL_NUM='{0}'";
                    sqlDel = string.Format(sqlDel, SqlText(appInfoList[0].deviceSerialNum));
                    DatabaseHelper.Instance.ExecuteNonQuery(sqlDel, ref errInfo);
                }

                // Builds one batch of semicolon-separated INSERT statements, one per app, and runs
                // it in a single call. Three apps give three statements of twelve positional
                // values each, so the column order of APPLICATION_INFO must match this list.
                for (int i = 0; i < appInfoList.Count; i++)
                {
                    // The first value is the server's current time in the server culture's default
                    // format, not a time sent by the client.
                    sql += string.Format("insert into APPLICATION_INFO values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}','{11}');",
                        DateTime.Now.ToString(),//上报数据库的时间
                        SqlText(appInfoList[i].deviceSerialNum),//设备序列号
                        SqlText(appInfoList[i].brandName),//设备品牌
                        SqlText(appInfoList[i].userID),//人类型和载人头盔的人员编号
                        SqlText(appInfoList[i].userNum),//三防系统登录的警号
                        SqlText(appInfoList[i].userName),//人类型和载人头盔的人员姓名
                        SqlText(appInfoList[i].appName),//应用名称
                        SqlText(appInfoList[i].packageName),//应用包名
                        SqlText(appInfoList[i].versionCode),//版本编号
                        SqlText(appInfoList[i].versionName),//版本名称
                        SqlText(appInfoList[i].firstInstallTime),//第一次安装时间
                        SqlText(appInfoList[i].lastUpdateTime)//最后一次更新时间
                        );
                }

                // Only reached with an empty list, where no delete ran either. It still reports
                // success (code 1), with a message saying that no app data was submitted.
                if (sql.Length == 0)
                {
                    result.ResultCode = 1;
                    result.ResultMessage = "提交的数据中没有安装应用信息";
                    return result;
                }

                // Treats a positive affected-row count as success.
                if (DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errInfo) > 0)
                {
                    result.ResultCode = 1;
                    result.ResultMessage = "已安装应用信息写入数据库成功";
                }
                else
                {
                    result.ResultCode = -1;
                    result.ResultMessage = "已安装应用信息写入数据库失败";
                }
            }
            catch (Exception ex)
            {
                // Only the message is set when an exception occurs. By this point, the earlier
                // delete may already have removed the device's rows with no replacement written.
                result.ResultMessage = ex.Message;
            }
            return result;
        }
        #endregion

        #region 三防系统三方施工

        /// <summary>
        /// 三防系统三方施工上报列表查询
        /// </summary>
        /// <param name="uid">用户编号</param>
        /// <param name="type">查询类型（0：全部 1：按时间 2：按编号 3：按地址）</param>
        /// <param name="key">查询关键词</param>
        /// <param name="reportName">用于关联"MapgisCity_WorkFlowForm/Code/Module/TableConfig.cs"中的类</param>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptorAttribute(InterceptionType.All)]
        public ResultData<ThreePartConstructionEntity> FetchConstructList(string uid, string type, string startTime, string endTime, int startIndex, int endIndex, string key, string reportName)
        {
            // Forwards all paging and filter arguments unchanged. startIndex and endIndex are
            // ints, so WCF rejects non-numeric values before this method runs.
            return ThreePartConstruction.FetchConstructList(uid, type, startTime, endTime, startIndex, endIndex, key, reportName);
        }

        /// <summary>
        /// 三防系统三方施工上报
        /// </summary>
        /// <param name="table">GD配置个单表名</param>
        /// <param name="controls">表内控件列表（控件Value值为null或者""代表无值传入）</param>
        [OperationContract]
        [WebInvoke(UriTemplate = "ReportThreePartGDFormForBRARILIN?table={table}")]
        [CityOperationInterceptorAttribute(InterceptionType.All)]
        public ResultData<string> ReportThreePartGDFormForBRARILIN(string table, List<GDControlBase> controls)
        {
            // GetThreePartData turns the submitted controls into the field set for the main form,
            // and ReportGDForm writes it to the given table. The follow-up record is only written
            // when this returns a positive code.
            var result = SourceEventManager.ReportGDForm(table, ThreePartConstruction.GetThreePartData(controls));

            if (result.ResultCode > 0)
            {
                #region 加入三方施工跟进数据
                // This timestamp becomes the follow-up time of the first follow-up record.
                string followDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // The table parameter is reused to point at the follow-up table, so the caller's
                // table name is not used after this point.
                table = "CIV_THREEPART_CONSTUCTION_FOLLOW";
                // Takes the highest ID in CIV_THREEPART_CONSTRUCTION as the row that was just
                // written. The follow-up record is linked by this value, so it relies on no other
                // insert landing between the two calls.
                string constractionId = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar("select top(1) ID from CIV_THREEPART_CONSTRUCTION order by ID DESC"));
                var controlsFollow = ThreePartConstruction.GetFollowFiled(controls);
                // CONSTRUCTIONID ties the follow-up row to the main row. The other follow-up
                // fields come from GetFollowFiled, which picks them out of the same submitted
                // controls.
                controlsFollow.Add(ThreePartConstruction.getGDControlBase("CONSTRUCTIONID", constractionId));
                controlsFollow.Add(ThreePartConstruction.getGDControlBase("跟进时间", followDate));
                // The follow-up result replaces the main result, so the caller only sees the
                // outcome of the second write.
                result = SourceEventManager.ReportGDForm(table, controlsFollow);
                if (result.ResultCode < 0)
                {
                    // Rolls back by hand: if the follow-up write fails, the main row found above
                    // is deleted, so no construction record is left without a first follow-up. The
                    // delete's own result is not checked.
                    DatabaseHelper.Instance.ExecuteNonQuery("delete CIV_THREEPART_CONSTRUCTION where ID=" + constractionId);
                }
                return result;
                
                #endregion
            }
            else
            {
                return result;
            }
        }
        #endregion

        #region 三防系统施工跟进

        [OperationContract]
        [WebGet]
        [CityOperationInterceptorAttribute(InterceptionType.All)]
        public ResultData<ConstructionBaseEntity> FetchConstructBaseList(string departID, string userID, string state, string key, string startTime, string endTime)
        {
            // Filtering by department, user, state, key and time range is done entirely in
            // ThreePartConstruction.
            return ThreePartConstruction.FetchConstructBaseList(departID, userID, state, key, startTime, endTime);
        }


        [OperationContract]
        [WebGet]
        [CityOperationInterceptorAttribute(InterceptionType.All)]
        public ResultData<ConstructionBaseEntity2> FetchConstructBaseList2(string departID, string userID, string state, string key, string startTime, string endTime)
        {
            // Same arguments as FetchConstructBaseList but a different entity type, so the two
            // lists are served side by side with different row shapes.
            return ThreePartConstruction.FetchConstructBaseList2(departID, userID, state, key, startTime, endTime);
        }



        /// <summary>
        /// 根据记录ID，查询施工基本信息
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptorAttribute(InterceptionType.All)]
        public ConstructionDetailResult GetConstructionDetaiByID(string id)
        {
            // The ID is passed as text, and any checks happen in ThreePartConstruction.
            return ThreePartConstruction.GetConstructionDetaiByID(id);
        }

        /// <summary>
        /// 根据Construction表ID获取Follow表中施工信息
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptorAttribute(InterceptionType.All)]
        public ResultData<ConstructionFollowEntity> GetConstructFollowList(string constructionID, string startTime, string endTime)
        {
            // Returns the follow-up history of one construction record, limited by the time range.
            return ThreePartConstruction.GetConstructFollowList(constructionID, startTime, endTime);
        }

        /// <summary>
        /// 根据Construction表ID获取Follow表中施工最后一次记录
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptorAttribute(InterceptionType.All)]
        public ResultData<ConstructionFollowEntity> GetLastFollowInfo(string constructID)
        {
            // Only the latest follow-up is returned, which lets clients show the current state
            // without loading the whole history.
            return ThreePartConstruction.GetConstructLastFollow(constructID);
        }

        /// <summary>
        /// 三方施工跟进上报接口
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "FollowReport")]
        [CityOperationInterceptorAttribute(InterceptionType.All)]
        public ResultWithoutData FollowReport(ConstructionFollowEntity followEntity)
        {
            // The request body is read as a ConstructionFollowEntity, and all checks and writes
            // happen in ThreePartConstruction.FollowReport.
            return ThreePartConstruction.FollowReport(followEntity);
        }
        #endregion

        #region 三防系统浅开井盖流程【测报+检测】

        /// <summary>
        /// 浅开井报结案（设置为失效，目前该接口提供三防系统V1.2.0版本使用）
        /// </summary>
        /// <param name="touchid">数据</param>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptorAttribute(InterceptionType.All)]
        public ResultWithoutData CloseTouchEvent(int touchid)
        {
            // touchid is an int query parameter, so a non-numeric value is rejected by WCF before
            // the manager is called.
            return TouchPassManager.CloseTouchEvent(touchid);
        }

        /// <summary>
        /// 浅开井报上报
        /// </summary>
        [OperationContract, WebInvoke]
        [CityOperationInterceptorAttribute(InterceptionType.All)]
        public ResultWithoutData ReportTouchPassEvent(TouchPassEntity entity)
        {
            // WebInvoke without a UriTemplate takes the body at the method name's path, using the
            // default POST method.
            return TouchPassManager.ReportTouchPassEvent(entity);
        }

        #endregion

        #region 浅开井盖流程【测报+检测+登记+志愿者】

        /// <summary>
        /// 获取测报列表
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptorAttribute(InterceptionType.All)]
        public ResultData<TouchPassDetailEntity> FetchTouchPassList(string departID, string userID, string state, string key, string startTime, string endTime)
        {
            // Same filter parameters as the construction lists, applied by TouchPassManager to the
            // manhole-test records.
            return TouchPassManager.FetchTouchPassList(departID, userID, state, key, startTime, endTime);
        }

        /// <summary>
        /// 获取检测列表
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptorAttribute(InterceptionType.All)]
        public ResultData<TouchPassEntity> FetchTouchTestList(int uid, int startIndex, int endIndex)
        {
            // Paging is by start and end index, as in FetchConstructList.
            return TouchPassManager.FetchTouchTestList(uid, startIndex, endIndex);
        }

        /// <summary>
        /// 浅开井检测-查询
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptorAttribute(InterceptionType.All)]
        public ResultData<TouchPassEntity> QueryTouchTestList(int startIndex, int endIndex, string key)
        {
            return TouchPassManager.QueryTouchTestList(startIndex, endIndex, key);
        }

        /// <summary>
        /// 获取最近一次测试检测情况
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptorAttribute(InterceptionType.All)]
        public ResultData<TouchPassTestEntity> GetLastTestInfo(int touchID, int type)
        {
            // type is passed through to decide which kind of latest test is returned. Its values
            // are set in TouchPassManager.
            return TouchPassManager.GetLastTestInfo(touchID, type);
        }

        /// <summary>
        /// 浅开井检测-上报
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "TestReport")]
        [CityOperationInterceptorAttribute(InterceptionType.All)]
        public ResultWithoutData TestReport(TouchPassTestEntity testEntity)
        {
            return TouchPassManager.TestReport(testEntity);

        }

        /// <summary>
        /// 获取测试情况供志愿者使用，返回“PLANE/DOT”
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptorAttribute(InterceptionType.All)]
        public ResultData<string> GetTestType(int touchID)
        {
            // The returned text is what the volunteer client uses to decide the test mode.
            return TouchPassManager.GetTestType(touchID);
        }

        /// <summary>
        /// 根据浅开井盖ID获取扯开井盖的详细详细数据
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptorAttribute(InterceptionType.All)]
        public TouchPassDetailResult GetTouchPassDetaiByID(string id)
        {
            return TouchPassManager.GetTouchPassDetaiByID(id);
        }

        /// <summary>
        /// 浅开井表中状态改为无效
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptorAttribute(InterceptionType.All)]
        public ResultWithoutData InvalidTouchPass(int touchID, string invalidReason)
        {
            // The reason text is sent as a query parameter to a GET, and the state change itself
            // is done in TouchPassManager.
            return TouchPassManager.InvalidTouchPass(touchID, invalidReason);
        }

        /// <summary>
        /// 浅开井测试状态回退
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptorAttribute(InterceptionType.All)]
        public ResultWithoutData RollBackTouchPass(int touchID)
        {
            // The state change is done by a GET request. Clients or proxies that repeat GETs could
            // send it more than once.
            return TouchPassManager.RollBackTouchPass(touchID);
        }

        #region 浅开井盖 志愿者 上报 
        /// <summary>
        /// 浅开井盖登记-志愿者上报接口
        /// </summary>
        [OperationContract, WebInvoke]
        [CityOperationInterceptorAttribute(InterceptionType.All)]
        public ResultWithoutData ReportEXTouchPassEvent(TouchPassEntity entity)
        {
            // A separate entry point from ReportTouchPassEvent that takes the same entity type, so
            // that volunteer reports follow their own path in TouchPassManager.
            return TouchPassManager.ReportEXTouchPassEvent(entity);
        }
        #endregion
        #endregion

        #region 施工流程已读记录接口
        /// <summary>
        /// 记录流程已读
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptorAttribute(InterceptionType.All)]
        public ResultWithoutData ReadCase(string caseNo, string flowName, string userID, string userName)
        {
            ResultWithoutData result = new ResultWithoutData();
            try
            {
                //先查询记录
                string sql = string.Format("select * from CIV_GD_READRECORD where CASENO='{0}' and USERID='{1}'", SqlText(caseNo), SqlText(userID));
                // Lookup is by case number and user only, so the first read is kept and flowName
                // and userName on later calls are ignored.
                DataTable dtTemp = DatabaseHelper.Instance.ExecuteDataTable(sql);
                // A record that already exists counts as success, so repeated calls return 200
                // without adding duplicate rows.
                if (dtTemp != null && dtTemp.Rows.Count > 0)//如果已经存在此记录
                {
                    result.ResultCode = 200;
                }
                else
                {
                    // The time is stored as "yyyy-MM-dd HH:mm:ss" server-local text, and every
                    // caller value is passed through SqlText first.
                    sql = string.Format("insert into CIV_GD_READRECORD(CASENO,FLOWNAME,USERID,USERNAME,TIME) values('{0}','{1}','{2}','{3}','{4}')",
                    SqlText(caseNo), SqlText(flowName), SqlText(userID), SqlText(userName), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    // This overload takes no error output, so a failed insert only shows as code
                    // -400 with a fixed message.
                    if (DatabaseHelper.Instance.ExecuteNonQuery(sql) > 0)
                    {
                        result.ResultCode = 200;
                    }
                    else
                    {
                        // Codes here: 200 means recorded or already recorded, -400 means the
                        // insert changed no rows, -100 means an exception.
                        result.ResultCode = -400;
                        result.ResultMessage = "插入失败";
                    }
                }
            }
            catch (Exception ex)
            {
                result.ResultCode = -100;
                result.ResultMessage = ex.Message;
            }
            return result;
        }
        #endregion

        #region 市政协助处置流程

        /// <summary>
        /// 获取桥梁协助流程处置列表，根据用户ID获取文件夹列表，如无 自动建立
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <returns>策略下发列表</returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptorAttribute(InterceptionType.All)]
        public ResultData<TYEventEntity> GetTYEventList(string userId)
        {
            // Per the summary, the user's folder list is built by AssistEventManager and created
            // there if missing, so this GET can also write data.
            return AssistEventManager.GetTYEventList(userId);
        }

        /// <summary>
        /// 桥梁 跟新状态接口
        /// </summary>
        /// <param name="id">桥梁协助处置流程表ID</param>
        /// <param name="state">状态，目前可取“接收”、“提前”、“完成”、“开始”</param>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptorAttribute(InterceptionType.All)]
        public ResultWithoutData UpdateTYState(string id, string state)
        {
            // state is passed on as free text, and which values are accepted is decided in
            // AssistEventManager.
            return AssistEventManager.UpdateTYState(id, state);
        }

        /// <summary>
        /// 获取乱丢垃圾协助流程处置列表，根据用户ID获取文件夹列表，如无 自动建立
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <returns>策略下发列表</returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptorAttribute(InterceptionType.All)]
        public ResultData<FMEventEntity> GetFMEventList(string userId)
        {
            return AssistEventManager.GetFMEventList(userId);
        }

        /// <summary>
        /// 乱丢垃圾 跟新状态接口
        /// </summary>
        /// <param name="id">乱丢垃圾协助处置流程表ID</param>
        /// <param name="state">状态，目前可取“接收”、“提前”、“完成”、“开始”</param>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptorAttribute(InterceptionType.All)]
        public ResultWithoutData UpdateFMState(string id, string state)
        {
            return AssistEventManager.UpdateFMState(id, state);
        }

        /// <summary>
        /// 根据FM（抛撒） 执法观察事件流程的轨迹点ID查询反馈列表（GD_FkDetail****）
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptorAttribute(InterceptionType.All)]
        public FMfkListResult GetFMfkList(string ptID)
        {
            // Looks up feedback by track-point ID, not by event ID as the equipment queries below
            // do.
            return AssistEventManager.GetFMfkList(ptID);
        }

        /// <summary>
        /// 根据TY（天选） 执法观察事件流程的轨迹点ID查询反馈列表（GD_FkDetail****）
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptorAttribute(InterceptionType.All)]
        public TYfkListResult GetTYfkList(string ptID)
        {
            return AssistEventManager.GetTYfkList(ptID);
        }

        /// <summary>
        /// 根据ID获取当前节点反馈详情（FM（抛撒） 执法观察事件流程）
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptorAttribute(InterceptionType.All)]
        public FMfkDetailResult GetFMfkDetailByID(string id)
        {
            return AssistEventManager.GetFMfkDetailByID(id);
        }

        /// <summary>
        /// 根据ID获取当前节点反馈详情 （TY（天选） 执法观察事件流程）
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptorAttribute(InterceptionType.All)]
        public TYOldfkDetailResult GetTYOldfkDetailByID(string id)
        {
            return AssistEventManager.GetTYOldfkDetailByID(id);
        }

        /// <summary>
        /// 根据ID获取当前节点反馈详情 （TY（天选） 执法反馈事件流程）
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptorAttribute(InterceptionType.All)]
        public TYNewfkDetailResult GetTYNewfkDetailByID(string id)
        {
            return AssistEventManager.GetTYNewfkDetailByID(id);
        }

        /// <summary>
        /// 获取桥梁视频监视设备的基础信息列表
        /// </summary>
        /// <param name="eventID">流程ID</param>
        /// <returns>视频监视设备的基础信息列表</returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptorAttribute(InterceptionType.All)]
        public EquipBaseInfoResult GetTYEquipBaseInfo(string eventID)
        {
            // Takes the event (flow) ID, unlike the feedback queries, which take a track-point or
            // record ID.
            return AssistEventManager.GetTYEquipBaseInfo(eventID);
        }

        /// <summary>
        /// 获取乱丢垃圾视频监视设备的基础信息列表
        /// </summary>
        /// <param name="eventID">流程ID</param>
        /// <returns>量丢垃圾视频监视设备的基础信息列表</returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptorAttribute(InterceptionType.All)]
        public EquipBaseInfoResult GetFMEquipBaseInfo(string eventID)
        {
            return AssistEventManager.GetFMEquipBaseInfo(eventID);
        }

        #endregion

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(object value)
        {
            // Null becomes an empty string, and each single quote is doubled so the value stays
            // inside its SQL literal. For example, O'Neil becomes O''Neil, and a stored value of
            // null is written as ''.
            return value == null ? "" : value.ToString().Replace("'", "''");
        }
    }
}
