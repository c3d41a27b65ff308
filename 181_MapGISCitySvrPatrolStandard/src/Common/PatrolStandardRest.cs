/*
 * Serves the patrol and maintenance back end as a per-call WCF REST service. Each public operation
 * either builds a small result envelope from an engine object, or hands its arguments to a static
 * helper and returns that helper's result unchanged. The engines include MaintainTaskMng,
 * PatrolOper, ManualPatrolOper, TaskArriveChecker and LiveMonitor; the helpers include MyPlan,
 * MobileTask, MobileTrace, UpkeepOper and ReportOper. A new instance serves every request, so the
 * only state shared between calls is the pair of static trace-cache fields, which BatchReportTrace
 * and WriteLocusCache2DB read. Robot.ResultsEx uses string codes: 0000 for success, and 3001,
 * 0001, 1001, 0004 or 4000 for failures. CityServer.Lawer results use a numeric ResultCode, where
 * 200 means success. WebGet operations take their arguments from the query string, while WebInvoke
 * operations read a request body, either as a raw stream handed on unread or as form-encoded text
 * parsed here.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.IO;
using System.ServiceModel.Web;
using System.ComponentModel;
using System.Text;
using System.Text.RegularExpressions;
using Peldavia.MapGISCitySvr.NewPatrol;
using Peldavia.MapGISCitySvr.BaseManager;
using MapGISCitySvr_Patrol_Standard.Module;
using MapGISCitySvr_Patrol_Standard.Entity;
using TelnoDex;
using CityWorkFlow;
using Peldavia.MapGISCitySvr.Lawer.Base;
using TaskInfo = MapGISCitySvr_Patrol_Standard.Entity.TaskInfo;
using UserInfo = MapGISCitySvr_Patrol_Standard.Entity.UserInfo;
using MapGISCitySvr_Patrol_Standard.SvrForModule;
namespace MapGISCitySvr_Patrol_Standard.Common
{
    /// <summary>
    /// RST风格接口
    /// </summary>
    [ServiceContract]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, MaxItemsInObjectGraph = 65536000, InstanceContextMode = InstanceContextMode.PerCall)]
    [JavascriptCallbackBehavior(UrlParameterName = "callback")]
    public class PatrolStandardRest
    {
        /// <summary>
        /// Name of the table that buffers reported trace points. It is read from the workflow data
        /// dictionary once, when the type is initialised, and every per-call instance sees the same
        /// value. A changed dictionary entry therefore takes effect only after the service's
        /// application domain is reloaded.
        /// </summary>
        public static String cacheLocusTable = CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("cacheLocusTable");
        /// <summary>
        /// Caching is on only when both the table name above and the locusCache connection string
        /// are non-blank. For example, a configured table with no locusCache connection gives
        /// false, and trace batches then go straight to the database. Static initialisers run in
        /// textual order, so this must stay after cacheLocusTable; reading that field before it is
        /// set would see null and give false.
        /// </summary>
        public static bool cacheLocus = !String.IsNullOrWhiteSpace(PatrolStandardRest.cacheLocusTable) && !String.IsNullOrWhiteSpace(CityServer.Lawer.ConnectionStringManager.GetConnString("locusCache"));
        #region 基础服务 

        /// <summary>
        /// 快捷操作
        /// </summary>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public CityServer.Lawer.ResultData<String> HelloWorld()
        {
            // Builds a CityServer.Lawer result, whose success convention is the numeric ResultCode
            // 200 rather than the 0000 string used by Robot.ResultsEx in most other operations of
            // this class.
            CityServer.Lawer.ResultData<String> rst = new CityServer.Lawer.ResultData<String>();

            rst.ResultCode = 200;
            rst.ResultMessage = "Congratulations！";
            System.Threading.Thread.Sleep(60000);
            rst.DataList.Add("thks,Hello World!");
            return rst;
        }

        #endregion

        #region 养护服务
        /// <summary>
        /// 获取养护类型列表
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> GetBizNameList()
        {
            // Reports 0000 unconditionally. There is no try block, so a failure inside
            // MaintainTaskMng reaches the caller as a WCF fault instead of a coded error in the
            // envelope.
            Robot.ResultsEx<String> rst = new Robot.ResultsEx<string>();
            MaintainTaskMng iisEngine = new MaintainTaskMng();
            // getMe is replaced wholesale by the list of business names the engine returns, which
            // may be empty.
            rst.getMe = iisEngine.GetBizNameList();
            rst.say.statusCode = "0000";
            rst.say.errMsg = "操作成功";
            return rst;
        }
        
        /// <summary>
        /// 根据某类型工单规则生成工单
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> CreateAllDevMaintainTask()
        {
            // Walks every maintenance type the engine knows and generates its work orders,
            // choosing the generator by the columns of each type's task table. One exception
            // aborts the remaining types, while work already generated for earlier types stays in
            // place.
            Robot.ResultsEx<String> rst = new Robot.ResultsEx<string>();
            try
            {
                MaintainTaskMng iisEngine = new MaintainTaskMng();

                List<DevMaintainInfo> lstDevMaintainInfo = iisEngine.GetAllMaintainInfo();
                // A null or empty type list is treated as success with nothing to do, returning
                // 0000 before any table is inspected.
                if (lstDevMaintainInfo == null || lstDevMaintainInfo.Count < 1)
                {
                    rst.say.statusCode = "0000";
                    rst.say.errMsg = "操作成功";
                    return rst;
                }
                // Receives the matched column name from ExistColumn; only the boolean results
                // choose the branch.
                string strColName = String.Empty;
                foreach (DevMaintainInfo devMaintainInfo in lstDevMaintainInfo)
                {
                    // A task table with a 计划ID column is driven by the ledger, so CreateLedgerTask
                    // runs with an empty region name. A table with only 设备ID goes to
                    // CreateStationTask. A table with neither column is skipped silently, and 计划ID
                    // wins when both exist.
                    if (Robot.DatabaseHelper.Instance.ExistColumn(devMaintainInfo.devTaskTblName, "计划ID", out strColName))
                    {
                        // The start and end entries bracket each generation call, so the gap
                        // between them in the log shows how long one type took; both record the
                        // calling client's IP.
                        CityServer.LogManager.Logger.Append(DateTime.Now, "设备养护", "CreateAllDevMaintainTask", 1d, "info", devMaintainInfo.maintainName + "任务生成开始",
                                    CityServer.Lawer.DBTool.GetClientIP());

                        // The integer result is discarded; only an exception stops the loop and
                        // turns the response into an error.
                        iisEngine.CreateLedgerTask(devMaintainInfo.maintainName, "");

                        CityServer.LogManager.Logger.Append(DateTime.Now, "设备养护", "CreateAllDevMaintainTask", 1d, "info", devMaintainInfo.maintainName + "任务生成结束",
                                    CityServer.Lawer.DBTool.GetClientIP());
                    }
                    else if (Robot.DatabaseHelper.Instance.ExistColumn(devMaintainInfo.devTaskTblName, "设备ID", out strColName))
                    {
                        CityServer.LogManager.Logger.Append(DateTime.Now, "场站养护", "CreateAllDevMaintainTask", 1d, "info", devMaintainInfo.maintainName + "任务生成开始",
                                    CityServer.Lawer.DBTool.GetClientIP());

                        // Called with empty device type and ID arguments; as in the ledger branch,
                        // the integer result is not examined.
                        iisEngine.CreateStationTask(devMaintainInfo.maintainName, "", "");

                        CityServer.LogManager.Logger.Append(DateTime.Now, "场站养护", "CreateAllDevMaintainTask", 1d, "info", devMaintainInfo.maintainName + "任务生成结束",
                                    CityServer.Lawer.DBTool.GetClientIP());
                    }
                }

                rst.say.statusCode = "0000";
                rst.say.errMsg = "操作成功";
            }
            catch (Exception ex)
            {
                // Any exception from the column checks, the logging or the generation ends the
                // whole run with 0004 and the exception text; types processed before it are not
                // rolled back.
                rst.say.statusCode = "0004";
                rst.say.errMsg = ex.Message;

            }
            return rst;
        }
        

        /// <summary>
        /// 根据某类型工单规则生成工单
        /// </summary>
        /// <param name="maintainTypeName">工单规则类型</param>
        /// <param name="regName">分区名称</param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> CreateDevMaintainTask(String maintainTypeName, String regName)
        {
            // Generates ledger-driven work orders for one maintenance type. It runs either for a
            // single region, or for every region followed by one more run with no region, and it
            // maps the engine's last error text onto 3001.
            Robot.ResultsEx<String> rst = new Robot.ResultsEx<string>();
            try
            {
                // Each CreateLedgerTask result is stored here in turn, but success is decided from
                // GetLastErrorInfo rather than from this value.
                int iret = 0;
                MaintainTaskMng iisEngine = new MaintainTaskMng();
                // A null, empty or 全部 region name means all regions; any other value is passed
                // through as one region name.
                if (String.IsNullOrEmpty(regName) || regName == "全部")
                {
                    List<DevMaintainRegInfo> lstDevMaintainRegInfo = iisEngine.GetAllRegInfo(maintainTypeName);
                    // A null region list leads to a single run with an empty region name. That run
                    // is reported as 0000 without consulting the engine's error text.
                    if (lstDevMaintainRegInfo == null)
                    {
                        iret = iisEngine.CreateLedgerTask(maintainTypeName, "");
                        rst.say.statusCode = "0000";
                        rst.say.errMsg = "操作成功";
                    }
                    else
                    {
                        // Runs once per region, then once more with an empty region name after the
                        // loop; regions A and B give three calls: A, B, then the empty name.
                        foreach (DevMaintainRegInfo devMaintainRegInfo in lstDevMaintainRegInfo)
                        {
                            iret = iisEngine.CreateLedgerTask(maintainTypeName, devMaintainRegInfo.regName);
                        }
                        iret = iisEngine.CreateLedgerTask(maintainTypeName, "");

                        // Only the error text the engine holds after the final call is checked. It
                        // is read twice from the same instance, once for the test and once for the
                        // message.
                        if (!String.IsNullOrEmpty(iisEngine.GetLastErrorInfo()))
                        {
                            rst.say.statusCode = "3001";
                            rst.say.errMsg = iisEngine.GetLastErrorInfo();
                        }
                        else
                        {
                            rst.say.statusCode = "0000";
                            rst.say.errMsg = "操作成功";
                        }
                    }
                }
                else
                {
                    // Single-region path: one call for exactly the supplied region name, followed
                    // by the same error-text check as the all-regions path.
                    iret = iisEngine.CreateLedgerTask(maintainTypeName, regName);

                    if (!String.IsNullOrEmpty(iisEngine.GetLastErrorInfo()))
                    {
                        rst.say.statusCode = "3001";
                        rst.say.errMsg = iisEngine.GetLastErrorInfo();
                    }
                    else
                    {
                        rst.say.statusCode = "0000";
                        rst.say.errMsg = "操作成功";
                    }
                }

                
                
            }
            catch (Exception ex)
            {
                // The exception is written to the application log through Robot.AppUtil and not
                // rethrown; the envelope is still returned to the caller.
                Robot.AppUtil.WriteLog(ex.Message);
            }
            return rst;
        }

        // 根据养护类型生成设备养护工单任务，不考虑上次运行结果，只为测试
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> CreateStationMaintainTask(String maintainTypeName, String deviceType, String ids)
        {
            // Station generation for one type, optionally narrowed by deviceType and ids, which
            // are forwarded exactly as received.
            Robot.ResultsEx<String> rst = new Robot.ResultsEx<string>();
            MaintainTaskMng iisEngine = new MaintainTaskMng();
            int iret = iisEngine.CreateStationTask(maintainTypeName, deviceType, ids);
            
            // Only an integer result of exactly 1 counts as success; 0, negative or larger values
            // all become 3001 with the engine's error text.
            if (iret == 1)
            {
                rst.say.statusCode = "0000";
                // On success the message is the engine's own success text rather than the fixed
                // 操作成功 used by most other operations.
                rst.say.errMsg = iisEngine.GetLastSuccessInfo();
            }
            else
            {
                rst.say.statusCode = "3001";
                rst.say.errMsg = iisEngine.GetLastErrorInfo();
            }
            return rst;
        }

        /// <summary>
        /// 根据台账ID生成工单
        /// </summary>
        /// <param name="maintainTypeName">工单规则类型</param>
        /// <param name="ledgerID">台账ID</param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> CreateDevMaintainTaskByLedgerID(String maintainTypeName, int ledgerID)
        {
            // Generates the task for a single ledger row, with ledgerID bound from the query
            // string as an integer.
            Robot.ResultsEx<String> rst = new Robot.ResultsEx<string>();
            MaintainTaskMng iisEngine = new MaintainTaskMng();
            bool bret = iisEngine.CreateTaskByID(maintainTypeName, ledgerID); 

            // CreateTaskByID's boolean alone chooses between 0000 and 3001; on failure the
            // engine's last error text becomes the message.
            if (bret)
            {
                rst.say.statusCode = "0000";
                rst.say.errMsg = "操作成功";
            }
            else
            {
                rst.say.statusCode = "3001";
                rst.say.errMsg = iisEngine.GetLastErrorInfo();
            }
            return rst;
        }

        /// <summary>
        /// 更新设备台账信息
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> UpdateLedgerInfo(String maintainTypeName, String regName, String userId)
        {
            // Rebuilds ledger rows for one maintenance type, region by region, then syncs the
            // commercial table. Paths that return early skip both the unmatched-region clean-up
            // and the sync.
            Robot.ResultsEx<String> rst = new Robot.ResultsEx<string>();
            // A null or empty type is rejected with 3001 before any engine is created or any table
            // is touched.
            if (String.IsNullOrEmpty(maintainTypeName))
            {
                rst.say.statusCode = "3001";
                rst.say.errMsg = "传入参数有误";
                return rst;
            }
            MaintainTaskMng iisEngine = new MaintainTaskMng();
            // A null, empty or 全部 region selects every region of the type; any other value is
            // looked up together with userId.
            if (String.IsNullOrEmpty(regName) || regName == "全部")
            {
                List<DevMaintainRegInfo> lstDevMaintainRegInfo = iisEngine.GetAllRegInfo(maintainTypeName);
                // With no region list, the whole ledger is updated in one call with a null region.
                // Its error text is copied into the message even on success, and a failure returns
                // 0001 at once, skipping DelRegNotPairLedger and the sync below.
                if (lstDevMaintainRegInfo == null)
                {
                    bool bret = iisEngine.UpdateLedgerTbl(maintainTypeName, null);
                    rst.say.statusCode = bret ? "0000" : "0001";
                    rst.say.errMsg = iisEngine.GetLastErrorInfo();
                    if (!bret)
                    {
                        return rst;
                    }
                }
                else
                {
                    int iCount = 0;
                    string errMsg = "";
                    foreach (DevMaintainRegInfo devMaintainRegInfo in lstDevMaintainRegInfo)
                    {
                        // Rows named 未分区 are never updated region by region; they are skipped and
                        // counted neither as success nor as failure.
                        if (devMaintainRegInfo.regName == "未分区")
                        {
                            continue;
                        }
                        bool bret = iisEngine.UpdateLedgerTbl(maintainTypeName, devMaintainRegInfo);
                        if (bret)
                        {
                            iCount++;
                        }
                        else
                        {
                            // Failures are concatenated with no separator, each prefixed by its
                            // region name, so two failing regions produce one run-on message.
                            errMsg = errMsg + devMaintainRegInfo.regName + "更新数据失败：" + iisEngine.GetLastErrorInfo();
                        }
                    }
                    // Zero successes returns 0001 with the collected errors. For example, regions
                    // A, 未分区 and B, with A failing and B succeeding, give iCount 1 and a 0000
                    // result, and A's error text is dropped. A list holding only 未分区 gives iCount
                    // 0 and an empty error message.
                    if (iCount == 0)
                    {
                        rst.say.statusCode = "0001";
                        rst.say.errMsg = errMsg;
                        return rst;
                    }
                    
                    rst.say.statusCode = "0000";
                    rst.say.errMsg = "操作成功";
                }
                // Reached only on the all-regions path, after the whole-table update or after at
                // least one region succeeded; its result is not checked.
                iisEngine.DelRegNotPairLedger(maintainTypeName);
            }
            else
            {
                // The single-region lookup also takes userId; a null list skips straight to the
                // success status below.
                List<DevMaintainRegInfo> lstDevMaintainRegInfo = iisEngine.GetRegInfo(regName, userId, maintainTypeName);
                if (lstDevMaintainRegInfo!=null)
                {
                    int iCount = 0;
                    foreach (DevMaintainRegInfo devMaintainRegInfo in lstDevMaintainRegInfo)
                    {
                        if (devMaintainRegInfo.regName == "未分区")
                        {
                            continue;
                        }
                        bool bret = iisEngine.UpdateLedgerTbl(maintainTypeName, devMaintainRegInfo);
                        if (bret)
                        {
                            iCount++;
                        }
                    }
                    // An empty list counts as success. A non-empty list in which no region updated
                    // returns 0001 with only the engine's last error, whereas the all-regions path
                    // collects every region's error.
                    if (lstDevMaintainRegInfo.Count>0 && iCount==0)
                    {
                        rst.say.statusCode = "0001";
                        rst.say.errMsg = regName + "更新数据失败：" + iisEngine.GetLastErrorInfo();
                        return rst;
                    }
                }
                rst.say.statusCode = "0000";
                rst.say.errMsg = "操作成功";
            }

            //--------------------------
            //如果是养护流程，额外处理：yung提交表
            TelnoDex.DAL.Xa.CommercialOper commericalOper = new TelnoDex.DAL.Xa.CommercialOper();
            // Runs on every path that did not return early, including the single-region one, with
            // an empty second argument; its outcome does not alter the status already set.
            commericalOper.SyncCommericalTable(maintainTypeName, "");
            //--------------------------

            

            return rst;
        }

        /// <summary>
        /// 初始化设备台账，重建设备台账数据
        /// </summary>
        /// <returns>初始化结果</returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> InitDevLedgerTbl(String maintainTypeName)
        {
            // Rebuilds the device ledger for one type in a single engine call. The boolean maps to
            // 0000, or to 3001 with the engine's last error text.
            Robot.ResultsEx<String> rst = new Robot.ResultsEx<string>();
            MaintainTaskMng iisEngine = new MaintainTaskMng();
            bool bret = iisEngine.InitLedgerTbl(maintainTypeName);

            if (bret)
            {
                rst.say.statusCode = "0000";
                rst.say.errMsg = "操作成功";
            }
            else
            {
                rst.say.statusCode = "3001";
                rst.say.errMsg = iisEngine.GetLastErrorInfo();
            }
            return rst;
        }

        /// <summary>
        /// 更新GIS图层中设备对应的运检分区信息
        /// </summary>
        /// <param name="layerName">GIS设备图层名称</param>
        /// <param name="layerKeyFld">GIS图层关键字名称</param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> UpdateGisRegInfo(string layerName, string layerKeyFld)
        {
            // Hands the layer name and its key field to the engine without checking either. The
            // engine's boolean decides between 0000 and 3001.
            Robot.ResultsEx<String> rst = new Robot.ResultsEx<string>();
            MaintainTaskMng iisEngine = new MaintainTaskMng();
            bool bret = iisEngine.UpdateGisRegInfo(layerName, layerKeyFld);

            if (bret)
            {
                rst.say.statusCode = "0000";
                rst.say.errMsg = "操作成功";
            }
            else
            {
                rst.say.statusCode = "3001";
                rst.say.errMsg = iisEngine.GetLastErrorInfo();
            }
            return rst;
        }

        /// <summary>
        /// 更新GIS设备数据的不更改属性值
        /// </summary>
        /// <param name="layerName">GIS设备图层名称</param>
        /// <param name="layerKeyFld">GIS图层关键字名称</param>
        /// <param name="regName">分区名称</param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> UpdateGisDataFldVal(string layerName, string layerKeyFld, String regName)
        {
            // Runs the engine's field-value update for one named region. A null, empty or 全部
            // region instead runs it for every plan area in turn.
            Robot.ResultsEx<String> rst = new Robot.ResultsEx<string>();
            MaintainTaskMng iisEngine = new MaintainTaskMng();
            if (String.IsNullOrEmpty(regName) || regName == "全部")
            {
                List<DevMaintainRegInfo> lstDevMaintainRegInfo = iisEngine.GetPlanAreaInfo();
                // Only a failure to read the area list is reported; a null list returns 3001
                // before any layer is touched.
                if (lstDevMaintainRegInfo == null)
                {
                    rst.say.statusCode = "3001";
                    rst.say.errMsg = "操作失败，原因：获取区域信息失败";
                    return rst;
                }
                foreach (DevMaintainRegInfo item in lstDevMaintainRegInfo)
                {
                    // Per-area results are not checked, so the all-areas path reports 0000
                    // whatever each area's update returned.
                    iisEngine.UpdateGisDataFldVal(layerName, layerKeyFld, item.regName);
                }
                rst.say.statusCode = "0000";
                rst.say.errMsg = "操作成功";
            }
            else
            {
                // Single region: the boolean is checked, and a failure returns 3001 with the
                // engine's error text.
                bool bret = iisEngine.UpdateGisDataFldVal(layerName, layerKeyFld, regName);

                if (bret)
                {
                    rst.say.statusCode = "0000";
                    rst.say.errMsg = "操作成功";
                }
                else
                {
                    rst.say.statusCode = "3001";
                    rst.say.errMsg = iisEngine.GetLastErrorInfo();
                }
            }
            
            return rst;
        }
        /// <summary>
        ///维修后数据更新
        /// 出现了一处故障修复了，故障列表中更新为已修复
        /// </summary>
        /// <param name="maintainTypeName">台账类型名称，多个以逗号分隔</param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> UpdateDevMaintainTime(String maintainTypeName)
        {
            // Runs updateMaintainTaskTime for each comma-separated ledger type and collects every
            // failure rather than stopping at the first.
            Robot.ResultsEx<String> rst = new Robot.ResultsEx<string>();
            MaintainTaskMng iisEngine = new MaintainTaskMng();
            // Empty segments are dropped, so A,,B, yields A and B. An empty string yields no types
            // and ends in 0000 without any engine call, while a null argument makes Split throw
            // before any work.
            String[] maintainTypeNames = maintainTypeName.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            bool bret = true;
            String errMsg = String.Empty;
            foreach (String typeName in maintainTypeNames)
            {
                // Every type is attempted, even after an earlier one has failed.
                if (!iisEngine.updateMaintainTaskTime(typeName))
                {
                    bret = false;
                    // Messages are appended with no separator. With A failing for reason X and B
                    // for reason Y, the text reads 台账:A执行失败，原因:X台账:B执行失败，原因:Y.
                    errMsg += String.Format("台账:{0}执行失败，原因:{1}", typeName, iisEngine.GetLastErrorInfo());
                }
            }

            if (bret)
            {
                // On success errMsg is left unset, unlike most operations here, which write 操作成功.
                rst.say.statusCode = "0000";
            }
            else
            {
                rst.say.statusCode = "3001";
                rst.say.errMsg = errMsg;
            }
            return rst;
        }

        #endregion


        #region 巡检服务 
          
        /// <summary>
        /// 获取巡视计划
        /// </summary>
        /// <param name="planID">计划ID</param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<PlanInfo> GetPlanInfo(String planID)
        {
            // Forwards the plan ID string to MyPlan.GetPlanInfo. This wrapper adds no parsing,
            // check or try block, so MyPlan's envelope or exception reaches the caller directly.
            return MyPlan.GetPlanInfo(planID);
        }
        /// <summary>
        /// 获取巡视查看范围
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<AreaInfo> FetchAreaList(String userID, String areaType, Boolean flag, String AreaIDs, Boolean findNoExist, String station, String patrolType = "")
        {
            // All seven filters, including patrolType, go to MyPlan.FetchAreaList in the same
            // order, and its envelope is returned as is.
            return MyPlan.FetchAreaList(userID, areaType, flag, AreaIDs, findNoExist, station, patrolType);
        }

        /// <summary>
        /// 获取巡视查看范围2
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<AreaInfo> FetchAreaList2(String areaType, Boolean flag, String AreaIDs, Boolean findNoExist, String station)
        {
            // Same call shape as FetchAreaList but without userID and patrolType; the five
            // remaining values go to MyPlan.FetchAreaList2 unchanged.
            return MyPlan.FetchAreaList2(areaType, flag, AreaIDs, findNoExist, station);
        }

        /// <summary>
        /// 获取巡检区域是否有下级区域
        /// </summary>
        /// <param name="id">区域ID</param>
        /// <param name="type">类型</param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<int> GetAreaHasChild(String id, String type)
        {
            // Returns MyPlan's integer answer inside a ResultsEx envelope untouched; id and type
            // are not validated here.
            return MyPlan.GetAreaHasChild(id, type);
        }


        /// <summary>
        /// 获取运检区域信息
        /// </summary>
        /// <param name="userID">当前用户ID</param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<工单设备反馈配置表> FetchEquipmentList(String userID)
        {
            // Delegates to MyPlan.FetchEquipmentList with the caller's user ID; the configuration
            // rows come back typed as 工单设备反馈配置表.
            return MyPlan.FetchEquipmentList(userID);
        }

        /// <summary>
        /// 获取指定计划下所有重大隐患巡视点
        /// </summary>
        /// <param name="planId">巡检计划Id</param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public CityServer.Lawer.Results<CheckEqment> GetCheckKeyPointEqmentList(String planId)
        {
            // Uses the CityServer.Lawer.Results envelope instead of Robot.ResultsEx, so callers
            // read status from that type's fields.
            return MyPlan.GetCheckKeyPointEqmentList(planId);
        }

        /// <summary>
        /// 获取巡视计划所有点
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public CityServer.Lawer.Results<PlanPointInfo> GetExoprtEqumentList(String planId)
        {
            // Lists every point of one plan through MyPlan.GetExoprtEqumentList. The plan ID stays
            // a string and is not checked here.
            return MyPlan.GetExoprtEqumentList(planId);
        }

        /// <summary>
        /// 获取巡视反馈配置
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<工单表字段配置表> FetchFeedbackItem(String equipmentID)
        {
            // Returns the field configuration rows for one equipment ID, as built by
            // MyPlan.FetchFeedbackItem.
            return MyPlan.FetchFeedbackItem(equipmentID);
        }

        /// <summary>
        /// 获取巡视路线
        /// </summary>
        /// <param name="userID">当前用户ID</param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<TravelInfo> FetchTravelList(String userID)
        {
            // Route list for the user, produced entirely by MyPlan.FetchTravelList.
            return MyPlan.FetchTravelList(userID);
        }

        /// <summary>
        /// 新增巡视计划
        /// </summary>
        [OperationContract, WebInvoke, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> InsertPlanStandard(System.IO.Stream stream)
        {
            // The raw request body is handed on unread, so MyPlan.InsertPlanStandard alone defines
            // the body format and its parsing.
            return MyPlan.InsertPlanStandard(stream);
        }


        /// <summary>
        /// 编辑巡视计划
        /// </summary>
        [OperationContract, WebInvoke, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> EditPlanStandard(System.IO.Stream stream)
        {
            // Edit counterpart of InsertPlanStandard; the body stream again goes to MyPlan unread.
            return MyPlan.EditPlanStandard(stream);
        }

        /// <summary>
        /// 创建巡检任务[已过时，实现太简单]
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> CreatePatrolPlanTask()
        {
            // Creates tasks through IISCreatePatrolTask without supplying any input.
            // DelRepeatedTask in the finally block runs after success, failure and exception
            // alike.
            Robot.ResultsEx<String> rst = new Robot.ResultsEx<String>();
            IISCreatePatrolTask iisEngine = new IISCreatePatrolTask();
            try
            {
                // Sixteen empty strings fill every positional argument of CreatePatrolTask, so
                // none of its inputs is supplied by the caller.
                bool bret = iisEngine.CreatePatrolTask("", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
                if (bret)
                {
                    rst.say.statusCode = "0000";
                    rst.say.errMsg = "操作成功";
                }
                else
                {
                    rst.say.statusCode = "3001";
                    rst.say.errMsg = iisEngine.GetLastErrorInfo();
                }
            }
            catch (Exception ex)
            {
                // Exceptions map to 4000 here, a different code from the 0004 used by
                // CreateAllDevMaintainTask.
                rst.say.statusCode = "4000";
                rst.say.errMsg = ex.Message;
            }
            finally
            {
                // Runs in finally, however creation ended; if it throws, that exception replaces
                // the envelope and reaches the caller as a fault.
                iisEngine.DelRepeatedTask();
            }

            return rst;
        }

        /// <summary>
        /// 创建巡检任务
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> CreateAllPatrolPlanTask(
            String myUser, String name, String regName, String filter, String cycleName, String dateFrom,
            String dateTo, String datePlanFrom, String datePlanTo, String station, String creator, String patroler, String description, String useflag, String sqlWhere,
            string sysType = ""
            )
        {
            // The status is preset to 0000 with an empty message, so a blank return from the
            // engine needs no further handling.
            Robot.ResultsEx<String> rst = new Robot.ResultsEx<String>();
            try
            {
                rst.say.statusCode = "0000";
                rst.say.errMsg = "";

                ManualPatrolOper iisEngine = new ManualPatrolOper();
                // Sixteen values, ending with sysType, are forwarded positionally, so their order
                // must stay aligned with ManualPatrolOper.CreateAllPatrolTask.
                String info = iisEngine.CreateAllPatrolTask(myUser, name, regName, filter, cycleName, dateFrom, dateTo, datePlanFrom, datePlanTo, station, creator, patroler, description, useflag, sqlWhere,sysType);
                // Non-blank text from the engine is taken as the failure reason and reported under
                // 3001.
                if (!String.IsNullOrWhiteSpace(info))
                {
                    rst.say.statusCode = "3001";
                    rst.say.errMsg = info;
                }
            }
            catch (Exception ex)
            {
                // Exceptions during engine construction or task creation become 4000 with the
                // exception message.
                rst.say.statusCode = "4000";
                rst.say.errMsg = ex.Message;
            }

            return rst;
        }
        /// <summary>
        /// Finds patrol tasks whose stored totals disagree with their point rows and rebuilds each
        /// one's key points through PatrolOper. Three independent queries cover count mismatches,
        /// length mismatches and tasks with no points; a task matched by more than one query is
        /// rebuilt once per match.
        /// </summary>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> UpdatePatrolTaskErrKeyPoints()
        {
            Robot.ResultsEx<String> rst = new Robot.ResultsEx<String>();
            PatrolOper iisEngine = new PatrolOper();


            // Point tasks: the number of Type 1 point rows differs from TotalSum, so a task with
            // TotalSum 12 and 10 such rows is selected. The inner join leaves out tasks with no
            // Type 1 rows. Because != against NULL is never true in SQL, tasks whose CheckState is
            // NULL are excluded. Archived (归档) tasks are excluded, but a NULL TaskState is kept.
            string strSql = string.Format(
                            @"select t1.Code from 
                                            CIV_PATROL_TASK t1 join (select COUNT(*) as 实际数量,TaskID from CIV_PATROL_TASK_POINT where CIV_PATROL_TASK_POINT.Type= 1 group by TaskID) t2
                                            on t1.ID = t2.TaskID  
                                            where t1.TotalSum != t2.实际数量 and (t1.TaskState != '归档' or t1.TaskState is null) and t1.CheckState != '已派发' and t1.IsExist = 1 ");
            // A null result is handled the same as an empty one: nothing is rebuilt for this
            // query.
            System.Data.DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(strSql);
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (System.Data.DataRow item in dt.Rows)
                {
                    // The query selects Code but the row is read as code; DataRow lookup falls
                    // back to a case-insensitive column match, so this resolves.
                    string taskCode = item["code"].ToString();
                    // The result is not checked, so one failing task does not stop the rest and
                    // the final status stays 0000.
                    iisEngine.UpdatePatrolTaskKeyPointsByTaskCode(taskCode);
                }
            }

            // Line tasks: the summed lenth of Type 2 rows differs from TotalLenth by more than 10
            // either way. TotalLenth 500 with a sum of 488 (difference 12) is rebuilt; with 495
            // (difference 5) it is not. GETDATE() - EndTime <= 30 compares a SQL Server datetime
            // difference in days, keeping tasks that ended within the last 30 days or whose
            // EndTime is still ahead; a NULL EndTime drops the row.
            strSql = string.Format(
                                @" select t1.Code from 
                                        CIV_PATROL_TASK t1 join (select sum(lenth) as 实际数量,TaskID from CIV_PATROL_TASK_POINT where CIV_PATROL_TASK_POINT.Type= 2 group by TaskID) t2
                                        on t1.ID = t2.TaskID  
                                     where t1.CheckState != '已派发'  and  (t1.TotalLenth - t2.实际数量 > 10 or t1.TotalLenth - t2.实际数量 < -10) and t1.IsExist = 1 and (GETDATE() - t1.EndTime <= 30 )");
            dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(strSql);
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (System.Data.DataRow item in dt.Rows)
                {
                    string taskCode = item["code"].ToString();
                    iisEngine.UpdatePatrolTaskKeyPointsByTaskCode(taskCode);
                }
            }

            // Tasks with no point rows at all: the left join leaves 数量 NULL, which the is null
            // test catches. Only IsExist = 1 and the same 30-day window apply; there is no
            // TaskState or CheckState filter in this query.
            strSql = string.Format(@"select a.Code  from 
                                    ( 
                                        select  Code, EndTime, t2.数量 from  
                                        (select ID,code, EndTime from CIV_PATROL_TASK a  where 1=1 and a.IsExist = 1) t1   
                                        left join  
                                        (select count(*) as 数量, TaskID  from CIV_PATROL_TASK_POINT group by TaskID) t2 
                                        on t1.ID = t2.TaskID ) a
                                        where (数量 < 1 or 数量 is null) and (GETDATE() - EndTime <= 30)");


            dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(strSql);
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (System.Data.DataRow item in dt.Rows)
                {
                    string taskCode = item["code"].ToString();
                    iisEngine.UpdatePatrolTaskKeyPointsByTaskCode(taskCode);
                }
            }



            // Always 0000, regardless of how many tasks were found or whether any rebuild failed.
            rst.say.statusCode = "0000";
            rst.say.errMsg = "操作成功";
            return rst;
        }

        /// <summary>
        /// Purges logically deleted patrol data with set-based deletes, in an order where each step
        /// exposes the orphans for the next.
        /// </summary>
        private void UpdatePatrolTaskErrKeyPointsThread()
        {
            // The task delete runs first in the same batch, so points of the removed tasks become
            // orphans. The second statement sweeps them by deleting every point whose taskid no
            // longer exists in CIV_PATROL_TASK.
            string strSql = @"
                delete from CIV_PATROL_TASK where IsExist=0;
                delete from civ_patrol_task_point where taskid in
                (
                    select distinct taskid from civ_patrol_task_point
                    except
                    select id from civ_patrol_task
                )";
            Robot.DatabaseHelper.Instance.ExecuteNonQuery(strSql);

            // Runs after the task purge, so an area flagged IsExist = 0 whose only tasks were just
            // deleted is no longer referenced and is removed; flagged areas still used by any
            // surviving task are kept.
            string strSql2 = @"  delete  from CIV_PATROL_AREA  where IsExist =0 and ID in 
                     (
					select distinct ID from CIV_PATROL_AREA
                    except
                    select AreaID from civ_patrol_task )";
            Robot.DatabaseHelper.Instance.ExecuteNonQuery(strSql2);

        }

        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> UpdatePatrolTaskKeyPointsByTaskCode(String strCode)
        {
            // On-demand rebuild for one task code: the same per-task call the bulk scan makes, but
            // here its boolean is reported as 0000, or as 3001 with the engine's error text.
            Robot.ResultsEx<String> rst = new Robot.ResultsEx<string>();
            PatrolOper iisEngine = new PatrolOper();
            bool bret = iisEngine.UpdatePatrolTaskKeyPointsByTaskCode(strCode);
            if (bret)
            {
                rst.say.statusCode = "0000";
                rst.say.errMsg = "操作成功";
            }
            else
            {
                rst.say.statusCode = "3001";
                rst.say.errMsg = iisEngine.GetLastErrorInfo();
            }
            return rst;
        }

        /// <summary>
        /// 根据巡检计划ID生成巡检任务
        /// </summary>
        /// <param name="tmpID">巡检计划ID</param>
        /// <returns>True表示成功，False表示失败</returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> CreatePatrolPlanTaskByID(long tmpID)
        {
            var rst = new Robot.ResultsEx<String>();
            // The status starts as 0000 and changes only when the engine returns error text.
            rst.say.statusCode = "0000";
            rst.say.errMsg = "操作成功";
            List<long> messageIDLst = null;   

            #region proxy
            //创建代理计划的依据字段
            String str = String.Empty;
            // Adds a VarChar(50) Condition column to CIV_PATROL_PLAN when it is missing, so the
            // schema is extended on first use. The out string receives the helper's message and is
            // then reused for the engine's result below.
            if (!Robot.DatabaseHelper.Instance.ExistColumn("CIV_PATROL_PLAN", "Condition", out str))
            {
                Robot.DatabaseHelper.Instance.InsertColumn(new string[] { "CIV_PATROL_PLAN" }, new string[] { "Condition" }
                    , new string[] { "VarChar(50)" }, out str);
            }

            //创建发起计划的巡视类型
            String strPatrolType = "";
            // PatrolType is ensured on both CIV_PATROL_PLAN and CIV_PATROL_TASK before the engine
            // runs. These existence checks repeat on every call, costing one schema lookup per
            // table each time.
            if (!Robot.DatabaseHelper.Instance.ExistColumn("CIV_PATROL_PLAN", "PatrolType", out strPatrolType))
            {
                Robot.DatabaseHelper.Instance.InsertColumn(new string[] { "CIV_PATROL_PLAN" }, new string[] { "PatrolType" }
                    , new string[] { "VarChar(50)" }, out strPatrolType);
            }
            if (!Robot.DatabaseHelper.Instance.ExistColumn("CIV_PATROL_TASK", "PatrolType", out strPatrolType))
            {
                Robot.DatabaseHelper.Instance.InsertColumn(new string[] { "CIV_PATROL_TASK" }, new string[] { "PatrolType" }
                    , new string[] { "VarChar(50)" }, out strPatrolType);
            }
            #endregion

            ManualPatrolOper iisEngine = new ManualPatrolOper();
            // Returns error text, blank on success, and fills messageIDLst with the IDs of what
            // was generated.
            str = iisEngine.CreatePatrolTask_Mannul(tmpID, out messageIDLst);
            if (!String.IsNullOrWhiteSpace(str))
            {
                // Failure here uses 1001, a code not used by the other plan operations.
                rst.say.statusCode = "1001";
                rst.say.errMsg = str;
            }
            else
            {
                // Three IDs give 成功生成3条任务, while a null or empty list keeps 操作成功.
                rst.say.errMsg = (messageIDLst == null ||messageIDLst.Count <= 0 ) ? "操作成功" : "成功生成" + messageIDLst.Count  + "条任务";
            }

            return rst;

        }

        /// <summary>
        /// 根据巡检任务恢复巡检任务
        /// </summary>
        /// <param name="taskId">巡检任务ID</param>
        /// <returns>恢复结果信息</returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public String CreatePatrolTaskByID(long taskId)
        {
            // Restores one task from its plan and then re-checks arrivals against the trace. It
            // returns plain text instead of an envelope, so success and failure are told apart
            // only by the message.
            try
            {
                ManualPatrolOper engine = new ManualPatrolOper();
                TaskInfo taskInfo = engine.GetTaskInfo(taskId);
                // A missing task ends early with 当前任务不存在, before any restoration is attempted.
                if (taskInfo == null)
                {
                    return "当前任务不存在";
                }
                // The plan ID comes from the stored task; a non-blank return is the failure reason
                // and is returned verbatim.
                string errMsg = engine.CreatePatrolTaskByID(taskInfo.PlanID, taskId);
                if (!String.IsNullOrWhiteSpace(errMsg))
                {
                    return errMsg;
                }

                // Arrival checking reruns with empty start and end, which CheckOneTask's
                // description ties to the plan's own time window, and its result is ignored.
                // taskId is narrowed to int, so IDs above Int32.MaxValue wrap in the default
                // unchecked context.
                CheckOneTask((int)taskId, "", "");

                return "任务【" + taskId + "】恢复成功";
            }
            catch (Exception ex)
            {
                // Any exception's message becomes the response text, indistinguishable in type
                // from a success message.
                return ex.Message;
            }


        }

        /// <summary>
        /// 删除巡检任务
        /// </summary>
        /// <param name="tmpID">巡检任务ID</param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> DeletePatrolTaskByID(long tmpID)
        {
            Robot.ResultsEx<String> rst = new Robot.ResultsEx<string>();
            // Deletes by numeric task ID through PatrolOper; the boolean maps to 0000, or to 3001
            // with the engine's last error text.
            PatrolOper iisEngine = new PatrolOper();
            bool bret = iisEngine.DeletePatrolTask(tmpID);
            if (bret)
            {
                rst.say.statusCode = "0000";
                rst.say.errMsg = "操作成功";
            }
            else
            {
                rst.say.statusCode = "3001";
                rst.say.errMsg = iisEngine.GetLastErrorInfo();
            }
            return rst;
        }

        /// <summary>
        /// 获取巡检计划归档规则
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<XmlInfo> GetPatrolPlanConfig()
        {
            Robot.ResultsEx<XmlInfo> rst = new Robot.ResultsEx<XmlInfo>();
            // Wraps the plan archive configuration in a one-element list.
            PatrolOper iisEngine = new PatrolOper();

            // Whatever GetXmlInfo returns, including null, is added as the single element.
            rst.getMe.Add(iisEngine.GetXmlInfo());

            // Status is always 0000, while errMsg carries the engine's last error text, which
            // callers must inspect to notice a problem.
            rst.say.statusCode = "0000";
            rst.say.errMsg = iisEngine.GetLastErrorInfo();
            return rst;
        }

        /// <summary>
        /// 反馈关联设备清单导出
        /// </summary>
        [OperationContract, WebInvoke, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<PlanPointInfo> ExportEquipmentList(System.IO.Stream stream)
        {
            // Reads the export request from the body stream inside MyPlan.ExportEquipmentList and
            // returns its point list unchanged.
            return MyPlan.ExportEquipmentList(stream);
        }
               
        

        /// <summary>
        /// 更新多媒体分析结果到地图
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> UpdateMediaToGis()
        {
            Robot.ResultsEx<String> rst = new Robot.ResultsEx<string>();
            // Runs the media-to-map update in one PatrolOper call; the boolean maps to 0000, or to
            // 3001 with the engine's error text.
            PatrolOper iisEngine = new PatrolOper();
            bool bret = iisEngine.UpdateMediaToGis();
            if (bret)
            {
                rst.say.statusCode = "0000";
                rst.say.errMsg = "操作成功";
            }
            else
            {
                rst.say.statusCode = "3001";
                rst.say.errMsg = iisEngine.GetLastErrorInfo();
            }
            return rst;
        }

        /// <summary>
        /// 巡检易用性相关接口 
        /// </summary>
        #region 计划管理
        /// <summary>
        /// 获取人工巡检计划基本信息
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<TaskInfo> GetTempPlanInfo(String id)
        {
            // Reads one temporary plan through MyPlan.GetTempPlanInfo; the id string is neither
            // parsed nor checked here.
            return MyPlan.GetTempPlanInfo(id);
        }

        /// <summary>
        /// 新增巡视计划
        /// </summary>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> InsertTempPlan(String name, int cycleID, 
            int areaID, String filterIDs, String travel, String startTime, String endTime,
                String userIDs, int creatorID, String description, String planType, String where)
        {
            // Twelve query values are forwarded in order to MyPlan.InsertTempPlan. The integer
            // parameters must parse as whole numbers for WCF to bind them, otherwise the request
            // fails before this body runs.
            return MyPlan.InsertTempPlan(name, cycleID, areaID, filterIDs, travel, startTime, endTime, userIDs, creatorID, description, planType, where);
        }


        /// <summary>
        /// 编辑巡视计划
        /// </summary>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> EditTempPlan(String id, String name, int cycleID, 
            int areaID, String filterIDs, String travel, String startTime, String endTime,
                String userIDs, int creatorID, String description)
        {
            // Edit counterpart of InsertTempPlan, taking the plan id first; planType and where are
            // not in this signature, so only the remaining fields reach MyPlan.EditTempPlan.
            return MyPlan.EditTempPlan(id, name, cycleID, areaID, filterIDs, travel, startTime, endTime, userIDs, creatorID, description);
        }

        /// <summary>
        /// 将临时巡检线路保存到数据库
        /// </summary>
        /// <param name="stream">前端JSON字符串流</param>
        /// <returns></returns>
        [OperationContract, WebInvoke, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<AreaInfo> AddTempArea(System.IO.Stream stream)
        {
            // Saves a temporary line from a JSON body; the stream is passed unread to
            // MyPlan.AddTempArea.
            return MyPlan.AddTempArea(stream);
        }

        /// <summary>
        /// 获取站点树数据
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> FetchPlanStationList(String userID, String sysType)
        {
            // Station tree for plan pages, delegated to MyPlan with the caller's user ID and
            // system type.
            return MyPlan.FetchPlanStationList(userID, sysType);
        }

        /// <summary>
        /// 获取防汛级别
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> FetchFangXunLevel(String userID, String sysType)
        {
            // Delegates to MyPlan.FetchFangXunLevel with the same user and system-type arguments
            // as the station tree.
            return MyPlan.FetchFangXunLevel(userID, sysType);
        }

        

        /// <summary>
        /// 获取计划周期集合
        /// </summary>
        /// <param name="userID">当前用户ID</param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<CycleInfo> FetchPlanCycleList(String userID)
        {
            // Plan cycle list for the user, returned exactly as MyPlan.FetchPlanCycleList builds
            // it.
            return MyPlan.FetchPlanCycleList(userID);
        }

        /// <summary>
        /// 获取片区树数据
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> FetchPlanMenList(String station, String userID, String sysType)
        {
            // Area tree for a station; station comes first here and in the call to
            // MyPlan.FetchPlanMenList.
            return MyPlan.FetchPlanMenList(station, userID, sysType);
        }

        /// <summary>
        /// 获取巡守员树数据
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> FetchPlanPatrolList(String station,String userID, String sysType)
        {
            // Patroller tree for a station, using the same argument order as FetchPlanMenList.
            return MyPlan.FetchPlanPatrolList(station, userID, sysType);
        }

        /// <summary>
        /// 获取计划清单数据集合
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<PlanInfo> FetchPlanlist(int pageIndex, int pageSize, String SXisFlag, String sortFields, String direction,
            String myUser, String name, String regName, String filter, String cycleName, String dateFrom, String dateTo,
            String datePlanFrom, String datePlanTo, String station, String creator, String patroler, String description, String useflag, String sqlWhere, String sysType, String isSend, String fangxunLevel,String encryption,string patrolType)
        {
            // Twenty-five query values, paging and sorting first and then filters, are forwarded
            // positionally to MyPlan.FetchPlanlist. Adding a filter means changing both signatures
            // in step, because a shifted argument would land in the wrong slot without any compile
            // error, since all are strings.
            return MyPlan.FetchPlanlist(pageIndex, pageSize, SXisFlag, sortFields, direction, myUser, name, regName, filter,
                cycleName, dateFrom, dateTo, datePlanFrom, datePlanTo, station, creator, patroler, description, useflag, sqlWhere, sysType, isSend, fangxunLevel,encryption, patrolType);
        }

        /// <summary>
        /// 删除计划
        /// </summary>
        /// <param name="userID">当前用户ID</param>
        /// <param name="planID">当前计划ID</param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.StatusEx DeletePlan(String userID, String planID)
        {
            // Deletion is done by MyPlan.DeletePlan; the StatusEx it returns is the whole
            // response, with no data list.
            return MyPlan.DeletePlan(userID, planID);
        }

        /// <summary>
        /// 设置计划启用状态
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.StatusEx ModifyUseStatus(String planID, String useStatus)
        {
            // useStatus is passed as text; the values accepted are decided by
            // MyPlan.ModifyUseStatus.
            return MyPlan.ModifyUseStatus(planID, useStatus);
        }
        #endregion

        #region 任务管理

        /// <summary>
        /// 获取计划任务清单数据集合
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<TaskInfo> FetchTasklist(int pageIndex, int pageSize, String sortFields, String direction,
            String myUser, String type, String name, String regName, String filter, String cycleName, String dateFrom,
            String dateTo, String station, String description, String creator, String patroler, String checkState, String sqlWhere, String sysType, String isSend, string department, string patrolType)
        {
            // GET form of the task list. Twenty-two values are forwarded positionally, so their
            // order must stay aligned with MyPlan.FetchTasklist and with the POST variant below.
            return MyPlan.FetchTasklist(pageIndex, pageSize, sortFields, direction, myUser, type, name, regName, filter,
                cycleName, dateFrom, dateTo, station, description, creator, patroler, checkState, sqlWhere, sysType, isSend, department, patrolType);
        }



        /// <summary>
        /// 获取计划任务清单数据集合
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebInvoke, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<TaskInfo> FetchTasklistPost(System.IO.Stream stream)
        {
            // Form-encoded alternative to FetchTasklist: the body is read as text in the system's
            // default ANSI code page.
            StreamReader reader = new StreamReader(stream, Encoding.Default);
            // ParseQueryString URL-decodes percent escapes as UTF-8. A key missing from the body
            // yields null, and a key sent twice yields its values joined by a comma.
            System.Collections.Specialized.NameValueCollection parameters = System.Web.HttpUtility.ParseQueryString(reader.ReadToEnd());

            // pageIndex and pageSize go through DBTool.ToInt, and every other value is passed as
            // the raw string, in exactly the order of the GET operation's arguments.
            return MyPlan.FetchTasklist(CityServer.Lawer.DBTool.ToInt(parameters["pageIndex"]), CityServer.Lawer.DBTool.ToInt(parameters["pageSize"]),
                parameters["sortFields"], parameters["direction"], parameters["myUser"], parameters["type"], parameters["name"], parameters["regName"], parameters["filter"],
                parameters["cycleName"], parameters["dateFrom"], parameters["dateTo"], parameters["station"], parameters["description"],
                parameters["creator"], parameters["patroler"], parameters["checkState"], parameters["sqlWhere"], parameters["sysType"], parameters["isSend"], parameters["department"], parameters["patrolType"]);
        }
        

        /// <summary>
        /// 获取计划任务数量数据集合
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<TaskItemState> GetTaskInfoStateNum(
            String myUser, String type, String name, String regName, String filter, String cycleName, String dateFrom,
            String dateTo, String station, String description, String creator, String patroler, String checkState, string sqlWhere, String sysType, String isSend,string department, string patrolType)
        {
            // Counts tasks per state using the same filter set as FetchTasklist, minus paging and
            // sorting.
            return MyPlan.GetTaskInfoStateNum(myUser, type, name, regName, filter,
                cycleName, dateFrom, dateTo, station, description, creator, patroler, checkState, sqlWhere, sysType, isSend, department, patrolType);
        }

        [OperationContract, WebInvoke, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<TaskItemState> GetTaskInfoStateNumPost(System.IO.Stream stream)
        {
            // Body-based twin of GetTaskInfoStateNum, read and parsed exactly as in
            // FetchTasklistPost.
            StreamReader reader = new StreamReader(stream, Encoding.Default);
            System.Collections.Specialized.NameValueCollection parameters = System.Web.HttpUtility.ParseQueryString(reader.ReadToEnd());

            // Eighteen values in the same order as the GET version; any key absent from the body
            // becomes null.
            return MyPlan.GetTaskInfoStateNum(parameters["myUser"], parameters["type"], parameters["name"], parameters["regName"], parameters["filter"],
                parameters["cycleName"], parameters["dateFrom"], parameters["dateTo"], parameters["station"], parameters["description"],
                parameters["creator"], parameters["patroler"], parameters["checkState"], parameters["sqlWhere"], parameters["sysType"], parameters["isSend"], parameters["department"], parameters["patrolType"]);
        }

        /// <summary>
        /// 获取计划任务清单数据集合
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<TaskInfoV1> FetchTasklistV1(int pageIndex, int pageSize, String sortFields, String direction,
            String myUser, String type, String name, String regName, String filter, String cycleName, String dateFrom,
            String dateTo, String station, String description, String creator, String patroler, String checkState, String sqlWhere, String sysType, String isSend)
        {
            // Older list variant without department and patrolType, returning TaskInfoV1 rows from
            // MyPlan.FetchTasklistV1.
            return MyPlan.FetchTasklistV1(pageIndex, pageSize, sortFields, direction, myUser, type, name, regName, filter,
                cycleName, dateFrom, dateTo, station, description, creator, patroler, checkState, sqlWhere, sysType, isSend);
        }

        /// <summary>
        /// 获取计划任务清单数据集合
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<TaskInfo> FetchTasklistByPlanID(int pageIndex, int pageSize, String sortFields, String direction,
            String planID)
        {
            // Task list narrowed to one plan, with paging and sorting passed through unchanged.
            return MyPlan.FetchTasklistByPlanID(pageIndex, pageSize, sortFields, direction, planID);
        }

        /// <summary>
        /// 删除任务
        /// </summary>
        /// <param name="userID">当前用户ID</param>
        /// <param name="taskID">当前任务ID</param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.StatusEx DeleteTask(String userID, String taskID)
        {
            // Single-task delete; MyPlan.DeleteTask receives the acting user as well as the task
            // ID.
            return MyPlan.DeleteTask(userID, taskID);
        }

        /// <summary>
        /// 删除任务--批量
        /// </summary>
        /// <param name="userID">当前用户ID</param>
        /// <param name="taskIDs">当前任务ID集合</param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.StatusEx DeleteTasks(String userID, String taskIDs)
        {
            // Batch delete with the task IDs packed into one string; how it is split is up to
            // MyPlan.DeleteTasks.
            return MyPlan.DeleteTasks(userID, taskIDs);
        }

        /// <summary>
        /// 删除任务--批量
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebInvoke, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.StatusEx DeleteTasksPost(System.IO.Stream stream)
        {
            // Body-based batch delete: the body is read in the default ANSI code page and parsed
            // as form data.
            StreamReader reader = new StreamReader(stream, Encoding.Default);
            System.Collections.Specialized.NameValueCollection parameters = System.Web.HttpUtility.ParseQueryString(reader.ReadToEnd());

            // Calls the same MyPlan.DeleteTasks as the GET form; a missing userID or taskIDs key
            // arrives as null.
            return MyPlan.DeleteTasks(parameters["userID"], parameters["taskIDs"]);
        }

        /// <summary>
        /// 获取任务树数据
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> FetchTaskStationList(String userID, String sysType)
        {
            // Task station tree for the user and system type, delegated to
            // MyPlan.FetchTaskStationList.
            return MyPlan.FetchTaskStationList(userID, sysType);
        }

        /// <summary>
        /// 获取任务片区树数据
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> FetchTaskMenList(String station, String userID, String sysType)
        {
            // Task area tree for a station, with station first, as in the plan-side
            // FetchPlanMenList.
            return MyPlan.FetchTaskMenList(station, userID, sysType);
        }

        /// <summary>
        /// 获取任务巡守员树数据
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> FetchTaskPatrolList(String station, String dept, String userID, String sysType)
        {
            // Patroller tree that also takes a department, passed between station and userID in
            // the same order as MyPlan.FetchTaskPatrolList.
            return MyPlan.FetchTaskPatrolList(station, dept, userID, sysType);
        }
        /// <summary>
        /// 获取任务巡守员树数据（新增巡检机构分支）
        /// </summary>
        /// <param name="station"></param>
        /// <param name="userID"></param>
        /// <param name="sysType"></param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> GetDeptByStationWithPatrol(String station, String userID, String sysType) {
            // Department-branch patroller tree from MyPlan.GetDeptByStationWithPatrol, returned
            // unchanged.
            return MyPlan.GetDeptByStationWithPatrol(station, userID, sysType);
        }

        /// <summary>
        /// 获取任务巡守员树数据(不需要巡守员的配置信息，直接根据条线来查)
        /// </summary>
        /// <param name="station"></param>
        /// <param name="userID"></param>
        /// <param name="sysType"></param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> FetchTaskPatrolListNoConfig(String station, String userID, String sysType)
        {
            // Patroller tree built without patroller configuration, through
            // MyPlan.FetchTaskPatrolListNoConfig.
            return MyPlan.FetchTaskPatrolListNoConfig(station, userID, sysType);
        }

        #endregion

        #region 任务稽查管理

        /// <summary>
        /// 获取任务稽查数据信息集合
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<TaskCheckInfo> FetchCheckInfoList(int pageIndex, int pageSize, String sortFields, String direction, String myUser)
        {
            // Paged list of check records for myUser, with paging and sorting handed to
            // MyPlan.FetchCheckInfoList.
            return MyPlan.FetchCheckInfoList(pageIndex, pageSize, sortFields, direction, myUser);
        }

        /// <summary>
        /// 任务稽查-发起流程
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.StatusEx SendTaskCheck(String senderID, String senderName, String checkName, String ids, String myUser, String type, String name, String regName,
           String filter, String cycleName, String dateFrom, String dateTo, String station, String description, String creator, String patroler, String checkState)
        {
            // Starts a check flow; seventeen values, including the task filters, go to
            // MyPlan.SendTaskCheck in the order shown.
            return MyPlan.SendTaskCheck(senderID, senderName, checkName, ids, myUser, type, name, regName,
            filter, cycleName, dateFrom, dateTo, station, description, creator, patroler, checkState);
        }

        /// <summary>
        /// 任务稽查-发起流程
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.StatusEx SendTaskCheckV1(String senderID, String senderName, String checkName, String ids)
        {
            // Shorter variant driven only by explicit IDs, without the filter set.
            return MyPlan.SendTaskCheckV1(senderID, senderName, checkName, ids);
        }
        
        /// <summary>
        /// 任务稽查-审核
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.StatusEx ExamineTaskCheck(String ExaminerID, String ExaminerName, String ExamineResult, String checkName, String ids)
        {
            // Review step of a check; ExamineResult is forwarded as text and interpreted by
            // MyPlan.ExamineTaskCheck.
            return MyPlan.ExamineTaskCheck(ExaminerID, ExaminerName, ExamineResult, checkName, ids);
        }

        /// <summary>
        /// 巡检稽查-重新分派
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.StatusEx SendPatrolTask(String senderID, String senderName, String checkName, String ids, String myUser, String type, String name, String regName,
           String filter, String cycleName, String dateFrom, String dateTo, String station, String description, String creator, String patroler, String checkState)
        {
            // Re-dispatch with the same seventeen-argument shape as SendTaskCheck, handled by
            // MyPlan.SendPatrolTask.
            return MyPlan.SendPatrolTask(senderID, senderName, checkName, ids, myUser, type, name, regName,
            filter, cycleName, dateFrom, dateTo, station, description, creator, patroler, checkState);
        }

        /// <summary>
        /// 稽查-审批退回
        /// </summary>
        /// <param name="id">稽查表主键</param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.StatusEx DrawBackCheckInfo(String id)
        {
            // Sends a check record back by its primary key string through
            // MyPlan.DrawBackCheckInfo.
            return MyPlan.DrawBackCheckInfo(id);
        }

        /// <summary>
        /// 整改单专用-稽查-审批不通过
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.StatusEx PatrolNoPassCheckInfo(String checkID, String checkName, String reason, String eventCode, String caseNo, int stepID)
        {
            // Rejection path for rectification checks; stepID is the only integer argument and is
            // bound from the query string.
            return MyPlan.PatrolNoPassCheckInfo(checkID, checkName, reason, eventCode, caseNo, stepID);
        }

        /// <summary>
        /// 整改单专用-稽查-审批通过
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.StatusEx PatrolPassCheckInfo(String userId, String checkID, String checkName, String eventCode, String caseNo, int id0)
        {
            // Approval path for rectification checks; id0 is bound as an integer and forwarded
            // last.
            return MyPlan.PatrolPassCheckInfo(userId, checkID, checkName, eventCode, caseNo, id0);
        }

       

        /// <summary>
        /// 获取任务稽查数据信息集合
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<TaskInfo> FetchCheckTaskInfoList(int pageIndex, int pageSize, String sortFields, String direction, String caseNo)
        {
            // Paged task list tied to a case number, delegated to MyPlan.FetchCheckTaskInfoList.
            return MyPlan.FetchCheckTaskInfoList(pageIndex, pageSize, sortFields, direction, caseNo);
        }

        #endregion

        /// <summary>
        /// 巡检易用性相关接口 C
        /// </summary>
        #region 任务流转-流程提供用户获取任务接口

        /// <summary>
        /// 获取用户当前任务
        /// </summary>
        /// <param name="userID">当前用户ID</param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public CityServer.Lawer.ResultData<TaskInfo> FetchCurrentTask(int userID)
        {
            // Mobile call returning the user's current task in a CityServer.Lawer.ResultData
            // envelope built by MobileTask.
            return MobileTask.FetchCurrentTask(userID);
        }

        /// <summary>
        /// 当前巡检人更换
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public CityServer.Lawer.ResultWithoutData ChangePartolMan(String taskID, String oldMan, String newMan)
        {
            // Swaps the patroller on one task; the old and new values are forwarded as text to
            // MobileTask.ChangePartolMan.
            return MobileTask.ChangePartolMan(taskID, oldMan, newMan);
        }

        /// <summary>
        /// 获取用户当前任务
        /// </summary>
        /// <param name="userID">当前用户ID</param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public CityServer.Lawer.ResultData<TaskInfo> FetchPatrolTaskByGisCode(int userID, String gisCode)
        {
            // Looks up the user's task that covers one GIS code through
            // MobileTask.FetchPatrolTaskByGisCode.
            return MobileTask.FetchPatrolTaskByGisCode(userID, gisCode);
        }

        /// <summary>
        /// 获取用户当前任务
        /// </summary>
        /// <param name="userID">当前用户ID</param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public CityServer.Lawer.ResultData<TaskInfo> FetchCurrentTaskNoPoints(int userID, String existIDs, String patrolType, int requireUnbrokenLine)
        {
            // Only the value 1 turns requireUnbrokenLine on; 0, 2 or any other number passes
            // false.
            return MobileTask.FetchCurrentTaskNoPoints(userID, existIDs, patrolType, requireUnbrokenLine == 1);
        }

        /// <summary>
        /// 获取用户当前任务（v2）不包即时巡线点
        /// </summary>
        /// <param name="userID">当前用户ID</param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public CityServer.Lawer.ResultData<TaskInfo> FetchCurrentTaskNoPointsV2(int userID, String existIDs, String patrolType, int requireUnbrokenLine)
        {
            // Same argument mapping as FetchCurrentTaskNoPoints, routed to the V2 helper.
            return MobileTask.FetchCurrentTaskNoPointsV2(userID, existIDs, patrolType, requireUnbrokenLine == 1);
        }
        
        /// <summary>
        /// 根据任务ID获取关键点(采用压缩数据返回)
        /// </summary>
        /// <param name="taskID">任务ID</param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.None)]
        public CityServer.Lawer.ResultData<String> FetchPointsByZip(int taskID)
        {
            // Declared with InterceptionType.None instead of the Log setting most operations use;
            // the compressed points come back inside a string envelope.
            return MobileTask.FetchPointsByZip(taskID);
        }


        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Stream FetchPointsWithGZip(int taskID)
        {
            // Returns the helper's stream as the raw body; unlike FetchPointStateByGZip, no
            // encoding headers are set here.
            return MobileTask.FetchPointsWithGZip(taskID);
        }

        /// <summary>
        /// 获取巡视点状态列表(压缩数据返回)
        /// </summary>
        /// <param name="userID">当前用户ID</param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Stream FetchPointStateByGZip(int userID)
        {
            // Content-Encoding gzip tells the client to decompress the body, so the stream from
            // FetchPointStateByGZip must already hold gzip data; Content-Type labels the
            // decompressed content as UTF-8 JSON.
            WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Encoding", "gzip");
            WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Type", "application/json; charset=utf-8");

            return MobileTask.FetchPointStateByGZip(userID);
        }

        /// <summary>
        /// 获取巡视反馈字典项
        /// </summary>
        /// <param name="planID">计划ID为0表示临时计划</param>
        /// <param name="filterID">过滤条件ID</param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public CityServer.Lawer.ResultData<FeedbackDicItem> FetchFeedbackDicItems(int planID, int filterID)
        {
            // Both integers are forwarded as received to MobileTask.FetchFeedbackDicItems.
            return MobileTask.FetchFeedbackDicItems(planID, filterID);
        }

        /// <summary>
        /// [暂未使用]获取重大隐患
        /// </summary>
        /// <param name="taskID">任务ID</param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public CityServer.Lawer.ResultData<KeyPoint> FetchKeyPoints(int taskID)
        {
            // Returns the key points of one task from MobileTask.FetchKeyPoints without filtering.
            return MobileTask.FetchKeyPoints(taskID);
        }

        /// <summary>
        /// 巡检员到位
        /// </summary>
        /// <param name="id">巡视表iD</param>
        /// <param name="userID">巡视人ID</param>
        /// <param name="arriveTime">到位时间</param>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public CityServer.Lawer.ResultWithoutData ArriveKeyPoint(int id, int userID, string arriveTime)
        {
            // The arrival time is forwarded as text; parsing and validation happen in
            // MobileTask.ArriveKeyPoint.
            return MobileTask.ArriveKeyPoint(id, userID, arriveTime);
        }

        /// <summary>
        /// 批量到位回传
        /// 指令方式：重发机制，如果到位时间为空，那么将任务转为当前时间进行到位重发
        /// </summary>
        /// <param name="userID">巡视人ID</param>
        [OperationContract, WebInvoke(UriTemplate = "ArriveKeyPoints?userID={userID}"), CityOperationInterceptor(InterceptionType.Log)]
        public CityServer.Lawer.ResultWithoutData ArriveKeyPoints(int userID, List<ArrivedTask> taskList)
        {
            // userID comes from the URI template, and the task list is deserialized from the
            // request body.
            return MobileTask.ArriveKeyPoints(userID, taskList);
        }

        /// <summary>
        /// 反馈
        /// </summary>
        /// <param name="pointID">巡视表iD</param>
        /// <param name="userID">巡视人ID</param>
        /// <param name="items">反馈信息</param>
        [OperationContract, WebInvoke(UriTemplate = "Feedback?pointID={pointID}&userID={userID}"), CityOperationInterceptor(InterceptionType.Log)]
        public CityServer.Lawer.ResultWithoutData Feedback(int pointID, int userID, List<FeedbackItem> items)
        {
            // pointID and userID are bound from the URI template, and the feedback items are
            // deserialized from the body.
            return MobileTask.Feedback(pointID, userID, items);
        }

        /// <summary>
        /// 轨迹上报
        /// </summary>
        [OperationContract, WebInvoke(UriTemplate = "ReportTrace?userID={userID}"), CityOperationInterceptor(InterceptionType.Log)]
        CityServer.Lawer.ResultWithoutData ReportTrace(int userID, List<TracePoint> points)
        {
            // Has no access modifier and is therefore private, yet WCF still exposes it because it
            // carries OperationContract.
            return MobileTrace.ReportTrace(userID, points);
        }

        /// <summary>
        /// 轨迹批量上报
        /// </summary>
        /// <param name="userID">当前用户ID</param>
        /// <returns></returns>
        [OperationContract, WebInvoke(UriTemplate = "BatchReportTrace?userID={userID}&version={version}"), CityOperationInterceptor(InterceptionType.Log)]
        public CityServer.Lawer.ResultData<int> BatchReportTrace(int userID, string version, List<TracePoint> points)
        {
            // Whatever version the client sends is replaced by v4 here, so each request is handled
            // by the v4 branch.
            version = "v4";//FTP录像上传数据出了问题
            if (!String.IsNullOrWhiteSpace(version) && version == "v2")
            {
                // Groups points by the calendar day of ReportTime and sends each day's group to
                // BatchReportTrace2.
                Dictionary<string, List<TracePoint>> dicPoints = new Dictionary<string, List<TracePoint>>();
                for (int i = 0; i < points.Count; i++)
                {
                    // DateTime.Parse uses the server's current culture and throws FormatException
                    // on an unreadable or null ReportTime, failing the whole batch. Points at
                    // 23:50 and 00:10 on consecutive days fall into two groups.
                    String reportDay = DateTime.Parse(points[i].ReportTime).ToString("yyyy-MM-dd");
                    if (!dicPoints.ContainsKey(reportDay))
                    {
                        dicPoints.Add(reportDay, new List<TracePoint>());
                    }
                    List<TracePoint> lstPnts = dicPoints[reportDay];
                    lstPnts.Add(points[i]);
                }

                CityServer.Lawer.ResultData<int> rst = new CityServer.Lawer.ResultData<int>();
                foreach (String key in dicPoints.Keys)
                {
                    // rst is overwritten for each day, so the response reflects only the last
                    // group processed.
                    rst = MobileTrace.BatchReportTrace2(userID, dicPoints[key]);
                }
                return rst;
            }
            else if (!String.IsNullOrWhiteSpace(version) && version == "v3")
            {
                Dictionary<string, List<TracePoint>> dicPoints = new Dictionary<string, List<TracePoint>>();
                for (int i = 0; i < points.Count; i++)
                {
                    double lotW = points[i].Longitude;
                    double latW = points[i].Latitude;
                    double xC = 0d , yC = 0d;
                    // Converts each point's latitude and longitude with the app coordinate
                    // transform before grouping.
                    CityServer.Lawer.CivCoorTrans.CoorTrans.CoordinateTrans_App(latW, lotW, out xC, out yC);

                    // The transform's outputs are stored crosswise: its second output becomes X
                    // and its first becomes Y.
                    points[i].X = yC;
                    points[i].Y = xC;

                    String reportDay = DateTime.Parse(points[i].ReportTime).ToString("yyyy-MM-dd");
                    if (!dicPoints.ContainsKey(reportDay))
                    {
                        dicPoints.Add(reportDay, new List<TracePoint>());
                    }
                    List<TracePoint> lstPnts = dicPoints[reportDay];
                    lstPnts.Add(points[i]);
                }

                CityServer.Lawer.ResultData<int> rst = new CityServer.Lawer.ResultData<int>();
                foreach (String key in dicPoints.Keys)
                {
                    // As in the other branches, only the last day's result is kept in rst.
                    rst = MobileTrace.BatchReportTrace2(userID, dicPoints[key]);
                }
                return rst;
            }
            else if (version == "v4")
            {
                Dictionary<string, List<TracePoint>> dicPoints = new Dictionary<string, List<TracePoint>>();
                // A null or empty list creates no groups, and the fresh ResultData below is
                // returned without any write.
                if (points != null && points.Count > 0)
                {
                    foreach (TracePoint point in points)
                    {
                        // Grouping is by the yyyy-MM-dd form of the parsed ReportTime; three
                        // points on one day and two on the next make two calls to
                        // BatchReportTrace4.
                        String reportDay = DateTime.Parse(point.ReportTime).ToString("yyyy-MM-dd");
                        if (!dicPoints.ContainsKey(reportDay))
                        {
                            dicPoints.Add(reportDay, new List<TracePoint>());
                        }
                        List<TracePoint> lstPnts = dicPoints[reportDay];
                        lstPnts.Add(point);
                    } 
                }

                CityServer.Lawer.ResultData<int> rst = new CityServer.Lawer.ResultData<int>();
                foreach (String key in dicPoints.Keys)
                {
                    // Only the last day's result survives in rst, so a failure on an earlier day
                    // is not reported when a later day succeeds.
                    rst = MobileTrace.BatchReportTrace4(userID, dicPoints[key]);
                }
                return rst;
            }
            else
            {
                //添加轨迹缓存的支持
                if (PatrolStandardRest.cacheLocus)
                {
                    // When caching is enabled it is tried first, and only ResultCode 200 returns
                    // the cache result. Any other code, or a null result, falls through to the
                    // direct database write below.
                    CityServer.Lawer.ResultData<int> rst = MobileTrace.CacheLocus(userID, points, cacheLocusTable);
                    if (rst != null && rst.ResultCode == 200)
                    {
                        return rst;
                    }
                }

                return MobileTrace.BatchReportTrace(userID, points);
            }
            
        }


        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public CityServer.Lawer.ResultData<int> WriteLocusCache2DB()
        {
            // Flushes buffered trace points from the table named by cacheLocusTable. This
            // operation does not look at cacheLocus, so it calls the helper with that name even
            // when it is blank or null.
            return MobileTrace.WriteLocusCache2DB(cacheLocusTable);
        }

        /// <summary>
        /// 完成任务
        /// </summary>
        /// <param name="id">临时计划为0表示当天计划，新增传ID</param>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public CityServer.Lawer.ResultWithoutData FinishTask(int id)
        {
            // Forwards the id to MobileTask.FinishTask and returns its ResultWithoutData as the
            // whole response.
            return MobileTask.FinishTask(id);
        }

        /// <summary>
        /// 任务反馈
        /// </summary>
        /// <param name="id">任务ID</param>
        /// <param name="userID">巡视人ID</param>
        /// <param name="feedbackID">选项ID</param>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public CityServer.Lawer.ResultWithoutData FeedbackTask(int id, int userID, int feedbackID)
        {
            // Records one task-level feedback option; all three integers are forwarded unchanged
            // to MobileTask.FeedbackTask.
            return MobileTask.FeedbackTask(id, userID, feedbackID);
        }


        /// <summary>
        /// 巡视点表单反馈
        /// </summary>
        /// <param name="userId">巡视人ID</param>
        /// <param name="taskPointId">任务巡视点ID</param>
        /// <param name="feedbackData">反馈数据</param>
        [OperationContract, WebInvoke(UriTemplate = "PatrolPointFeedback?userId={userId}&taskPointId={taskPointId}"), CityOperationInterceptor(InterceptionType.Log)]
        public CityServer.Lawer.Results<int> PatrolPointFeedback(int userId, int taskPointId, FeedbackData feedbackData)
        {
            // userId and taskPointId are bound from the URI and the form data from the body; the
            // result uses the CityServer.Lawer.Results envelope.
            return MobileTask.PatrolPointFeedback(userId, taskPointId, feedbackData);
        }


        #endregion

        #region 巡检易用性相关接口B
        /// <summary>
        /// 工作日志查询
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public CityServer.Lawer.ResultData<NoteInfo> FetchTodayNote(int userID)
        {
            // Today's work note for the user, built by MobileTask.FetchTodayNote.
            return MobileTask.FetchTodayNote(userID);
        }


        /// <summary>
        /// 根据计划Code获取上传视频日志
        /// 视频日志取计划内工单Code
        /// </summary>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public CityServer.Lawer.ResultData<LogInfo> FetchLogListByCode(String code)
        {
            // Calls a static PatrolOper method, so no PatrolOper instance is created, unlike the
            // other PatrolOper operations here.
            return PatrolOper.FetchLogListByCode(code);
        }

        /// <summary>
        /// 工作日志更新
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="detail">工作内容</param>
        /// <param name="remark">备注</param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public CityServer.Lawer.ResultWithoutData ReportTodayNoteRemark(String userID, String detail, String remark)
        {
            // detail and remark are forwarded as text to MobileTask.ReportTodayNoteRemark; no
            // length or content check is made here.
            return MobileTask.ReportTodayNoteRemark(userID, detail, remark);
        }

        /// <summary>
        /// 巡检轨迹统计
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public CityServer.Lawer.ResultData<TracePoint> FetchTraceStatistics(int userID, string start, string end)
        {
            // Trace statistics for one user between start and end, which stay strings until
            // MobileTrace parses them.
            return MobileTrace.FetchTraceStatistics(userID, start, end);
        }

        /// <summary>
        /// 获取实时位置
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet(ResponseFormat = WebMessageFormat.Json)]
        public Stream FetchRealtimePosition(int isOnlyOnline, String callback)
        {
            System.Web.Script.Serialization.JavaScriptSerializer jss = new System.Web.Script.Serialization.JavaScriptSerializer();
            CityServer.Lawer.ResultData<TracePoint> rst = MobileTrace.FetchRealtimePosition(isOnlyOnline);
            string json = String.Format("/**/{0}({1})", ToCallbackName(callback), jss.Serialize(rst));

            // Encoded as UTF-8 bytes; no Content-Type header is set here.
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(json);
            MemoryStream ms = new MemoryStream(bytes);
            return ms;
        }

        /// <summary>
        /// 一天的轨迹历史
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet(ResponseFormat = WebMessageFormat.Json)]
        public Stream FetchHistoryTrace(String loginName, String startTime, String endTime, int isOptimize, String callback)
        {
            // Same JSONP construction as FetchRealtimePosition, applied to one login name's trace
            // between startTime and endTime.
            CityServer.Lawer.ResultData<TracePoint> rst = MobileTrace.FetchHistoryTrace(loginName, startTime, endTime, isOptimize);
            System.Web.Script.Serialization.JavaScriptSerializer jss = new System.Web.Script.Serialization.JavaScriptSerializer();
            string json = String.Format("/**/{0}({1})", ToCallbackName(callback), jss.Serialize(rst));

            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(json);
            MemoryStream ms = new MemoryStream(bytes);
            return ms;
        }

        /// <summary>
        /// Accepts only a dotted path of JavaScript identifiers. app.onData, $cb and _x1 pass; 1cb,
        /// cb() and a.b. fail and become an empty string, so text outside that pattern never
        /// reaches the response.
        /// </summary>
        private static String ToCallbackName(String callback)
        {
            // Null or empty input also returns String.Empty rather than null, so the caller's
            // String.Format always receives a string.
            if (String.IsNullOrEmpty(callback) || !Regex.IsMatch(callback, @"^[A-Za-z_$][\w$]*(\.[A-Za-z_$][\w$]*)*$"))
            {
                return String.Empty;
            }
            return callback;
        }

        /// <summary>
        /// 巡轨迹路查检统计
        /// </summary>
        /// <param name="day">日期yyyy-MM-dd</param>
        /// <returns></returns>
        [OperationContract, Description("根据轨迹自动计算未到位巡线点到位情况，默认当天所有计划"), WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public CityServer.Lawer.ResultData<String> CheckByTrace(String day)
        {
            // A new TaskArriveChecker is built per call, and the day string goes to CheckByTrace
            // unchanged, including null or empty.
            TaskArriveChecker checker = new TaskArriveChecker();
            return checker.CheckByTrace(day);
        }
        
        /// <summary>
        /// 单条计划根据轨迹校正未到位巡线点
        /// </summary>
        /// <returns></returns>
        [OperationContract, Description("单条计划的根据轨迹校正未到位巡线点，不传时间默认使用计划时间"), WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public CityServer.Lawer.ResultWithoutData CheckOneTask(int taskID, String start, String end)
        {
            // Also called by CreatePatrolTaskByID, with empty start and end, after a task is
            // restored.
            TaskArriveChecker checker = new TaskArriveChecker();
            return checker.CheckOneTask(taskID, start, end);
        }


        /// <summary>
        /// 获取日志列表
        /// </summary>
        /// <returns></returns>
        [OperationContract, Description("获取巡线日志列表"), WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public CityServer.Lawer.ResultData<NoteInfo> FetchPatrolNotes(int pageSize, int pageNum, String sortFields, String direction)
        {
            // FetchPatrolNotes is an instance method, so a MobileTask is created just for this
            // call, unlike the static MobileTask calls elsewhere.
            MobileTask engine = new MobileTask();
            return engine.FetchPatrolNotes(pageSize, pageNum, sortFields, direction);
        }

        /// <summary>
        /// 获取轨迹聚集点
        /// </summary>
        /// <returns></returns>
        [OperationContract, Description("获取轨迹聚集点"), WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public CityServer.Lawer.ResultData<ClusterPoint> ClusterTrace(int userID, String startTime, String endTime)
        {
            // Trace clustering for one user over a time range, computed by MobileTrace.Cluster.
            return MobileTrace.Cluster(userID, startTime, endTime);
        }

        /// <summary>
        /// 获取多用户轨迹聚集点
        /// </summary>
        /// <returns></returns>
        [OperationContract, Description("获取多用户轨迹聚集点"), WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public CityServer.Lawer.ResultData<ClusterPointUserList> ClusterTraceList(String userInfo, String startTime, String endTime)
        {
            // Multi-user clustering; the users are packed into the single userInfo string passed
            // to MobileTrace.ClusterList.
            return MobileTrace.ClusterList(userInfo, startTime, endTime);
        }

        /// <summary>
        /// 获取一天的轨迹详情
        /// </summary>
        /// <returns></returns>
        [OperationContract, Description("获取一天的轨迹详情"), WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<TracePoint> FetchOneDayTrace(String station, String userID, String day, int pageIndex, int pageSize, String accuracy)
        {
            // Paged trace detail for one day, with accuracy forwarded as text to
            // MobileTrace.FetchOneDayTrace.
            return MobileTrace.FetchOneDayTrace(station, userID, day, pageIndex, pageSize, accuracy);
        }

        /// <summary>
        /// 根据日期获取当天巡检员及编号
        /// </summary>
        /// <param name="day">日期</param>
        [OperationContract, Description("根据日期获取当天巡检员及编号"), WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> TrackManOneDayInfo(String day, String station)
        {
            // Patrollers and their numbers for one day and station, from
            // MobileTrace.TrackManOneDayInfo.
            return MobileTrace.TrackManOneDayInfo(day, station);
        }

        /// <summary>
        /// 导出一天的轨迹详情
        /// </summary>
        /// <returns></returns>
        [OperationContract, Description("导出一天的轨迹详情"), WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> ExportFetchOneDayTrace(String station, String userID, String day, String accuracy)
        {
            // Export form of FetchOneDayTrace, without paging, returning whatever string payload
            // MobileTrace provides.
            return MobileTrace.ExportFetchOneDayTrace(station, userID, day, accuracy);
        }
        #endregion

        #region 直播相关接口
        /// <summary>
        /// 开启现场视频直播
        /// </summary>
        /// <returns></returns>
        [OperationContract, Description("开启现场视频直播"), WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public CityServer.Lawer.ResultWithoutData StartLive(int userID, string userName, string streamID, string previewImage)
        {
            // Each live operation builds its own LiveMonitor, so no live state is held in this
            // service instance between calls.
            LiveMonitor engine = new LiveMonitor();
            return engine.StartLive(userID, userName, streamID, previewImage);
        }

        /// <summary>
        /// 停止现场视频直播
        /// </summary>
        /// <returns></returns>
        [OperationContract, Description("停止现场视频直播"), WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public CityServer.Lawer.ResultWithoutData StopLive(int userID)
        {
            LiveMonitor engine = new LiveMonitor();
            // Stops the user's live session through a fresh LiveMonitor and returns its result
            // unchanged.
            return engine.StopLive(userID);
        }

        /// <summary>
        /// 获取正在直播用户列表
        /// </summary>
        /// <returns></returns>
        [OperationContract, Description("获取正在直播用户列表"), WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public CityServer.Lawer.ResultData<LiveUserInfo> FetchLiveUsers()
        {
            LiveMonitor engine = new LiveMonitor();
            // Lists users currently live, as LiveMonitor.FetchLiveUsers reports them.
            return engine.FetchLiveUsers();
        }

        /// <summary>
        /// 唤醒用户启动直播功能
        /// </summary>
        /// <returns></returns>
        [OperationContract, Description("唤醒用户启动直播功能"), WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public CityServer.Lawer.ResultWithoutData AwakenLive(int userID)
        {
            LiveMonitor engine = new LiveMonitor();
            // Sends the wake request for one user through LiveMonitor.AwakenLive.
            return engine.AwakenLive(userID);
        }

        /// <summary>
        /// 检查直播状态，维系最后更新时间和检查是否需要被唤醒
        /// </summary>
        /// <returns></returns>
        [OperationContract, Description("检查直播状态，维系最后更新时间和检查是否需要被唤醒"), WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public CityServer.Lawer.ResultWithoutData CheckLiveState(int userID, int isLive)
        {
            LiveMonitor engine = new LiveMonitor();
            // isLive is forwarded as an integer flag to LiveMonitor.CheckLiveState, which keeps
            // the state described in the operation's Description.
            return engine.CheckLiveState(userID, isLive);
        }
        #endregion

        #endregion

        #region  管理平台接口  
        /// <summary>
        /// 获取巡视人员用户信息列表
        /// </summary>
        /// <param name="userID">当前用户ID</param>
        /// <returns>巡视人员用户列表</returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<UserInfo> GetPatrolerInfoList(String userID)
        {
            // Patroller user list for the given user, from MyPlan.GetPatrolerInfoList.
            return MyPlan.GetPatrolerInfoList(userID);
        }

        /// <summary>
        /// 获取巡视人员用户信息列表(支持树形结构)
        /// </summary>
        /// <param name="userID">当前用户ID</param>
        /// <returns>巡视人员用户列表</returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<StationPersonTree> GetPatrolerInfoTreeList(String userID)
        {
            // Tree-shaped variant of the patroller list, returned as StationPersonTree nodes.
            return MyPlan.GetPatrolerInfoTreeList(userID);
        }

        /// <summary>
        /// 新增巡视区域
        /// </summary>
        [OperationContract, WebInvoke, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<AreaInfo> AddNewArea(System.IO.Stream stream)
        {
            // Creates an area from the body stream, which MyPlan.AddNewArea reads itself.
            return MyPlan.AddNewArea(stream);
        }

        /// <summary>
        /// 编辑已有的巡视区域
        /// </summary>
        [OperationContract, WebInvoke, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<AreaInfo> EditAreaInfo(System.IO.Stream stream)
        {
            // Edits an existing area described in the body stream, read by MyPlan.EditAreaInfo.
            return MyPlan.EditAreaInfo(stream);
        }
                
        /// <summary>
        /// 将区域中巡检员表查询出并转换处理为userids
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public String FixAreaUserIds()
        {
            // Returns MyPlan's text output directly as the response; no envelope or status code is
            // added.
            return MyPlan.FixAreaUserIds();
        }
        /// <summary>
        /// 删除区域
        /// </summary>
        [OperationContract, WebInvoke, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<AreaInfo> DeleteOneArea(System.IO.Stream stream)
        {
            // Deletes an area described in the body stream; the stream is passed on unread.
            return MyPlan.DeleteOneArea(stream);
        }

        /// <summary>
        /// 获取站点巡检人员
        /// </summary>
        /// <param name="userID">当前用户</param>
        /// <param name="sysType">系统类型</param>
        /// <param name="isAll">是否需要获取全部(null:代表不需要)</param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<StationPersonTree> GetStationPersonTree(String userID, String sysType, String isAll)
        {
            // isAll is forwarded as text, and per its parameter description a null value means the
            // full list is not required.
            return MyPlan.GetStationPersonTree(userID, sysType, isAll);
        }

        /// <summary>
        /// 重大隐患巡视点导出
        /// </summary>
        [OperationContract, WebInvoke, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<PatrolKeyPointInfo> ExportKeyPointList(System.IO.Stream stream)
        {
            // Export request read from the body by MyPlan.ExportKeyPointList; its point list is
            // returned unchanged.
            return MyPlan.ExportKeyPointList(stream);
        }

        /// <summary>
        /// 获取计划基本信息
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<PlanInfo> GetPlanLoc(String ID)
        {
            // Plan location data for one ID string, from MyPlan.GetPlanLoc.
            return MyPlan.GetPlanLoc(ID);
        }

        /// <summary>
        /// 获取任务基本信息
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<RetrospectInfo> GetTaskLoc(int ID)
        {
            // Task location data for one integer ID, returned as RetrospectInfo rows.
            return MyPlan.GetTaskLoc(ID);
        }


        /// <summary>
        /// 获取具体巡视任务巡视点属性信息列表
        /// </summary>
        /// <param name="ID">任务ID</param>
        /// <param name="client">检索客户区范围</param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<KeyPoint> GetTaskPointAttr(int ID, String client)
        {
            // Point attributes of one task; client is forwarded as text to
            // MyPlan.GetTaskPointAttr.
            return MyPlan.GetTaskPointAttr(ID, client);
        }

        /// <summary>
        /// 获取具体巡视任务巡视点属性信息列表
        /// </summary>
        /// <param name="ID">任务ID</param>
        /// <param name="client">检索客户区范围</param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<KeyPoint> GetTaskPointAttr2(int ID, String client, String state, String sortField, String direction)
        {
            // Extended variant that adds a state filter and sorting to GetTaskPointAttr's
            // arguments.
            return MyPlan.GetTaskPointAttr2(ID, client, state, sortField, direction);
        }

        /// <summary>
        /// 获取具体巡视计划巡视点属性信息列表
        /// </summary>
        /// <param name="ID">计划ID</param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<KeyPoint> GetPlanPointAttr(int ID)
        {
            // Point attributes of one plan by integer ID, from MyPlan.GetPlanPointAttr.
            return MyPlan.GetPlanPointAttr(ID);
        }



        /// <summary>
        /// 修改临时任务巡视点属性信息[废弃不用]
        /// </summary>
        [OperationContract, WebInvoke, CityOperationInterceptor(InterceptionType.Log)]
        public CityServer.Lawer.Status EditTempTaskPointAttr(List<KeyPoint> points)
        {
            // The point list is deserialized from the request body, and the response type is
            // CityServer.Lawer.Status.
            return MyPlan.EditTempTaskPointAttr(points);
        }


        /// <summary>
        /// 获取指定任务，在区域内部的点数
        /// </summary>
        /// <param name="taskID">任务ID</param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<KeyPoint> GetKeyPointGeometryFilterByExtent(String taskID, String geometry, String type, String client)
        {
            // geometry and type are forwarded as text; the spatial filtering is performed by
            // MyPlan.GetKeyPointGeometryFilterByExtent.
            return MyPlan.GetKeyPointGeometryFilterByExtent(taskID, geometry, type, client);
        }

        /// <summary>
        /// 获取具体巡视任务巡视点属性信息列表
        /// </summary>
        /// <param name="FeedbackID">巡视点Feedback</param>
        /// <param name="LayerName">获取图层</param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<SingleFeedbackDetailInfo> GetSingleTaskPointDetail(String FeedbackID, String LayerName)
        {
            // Detail for one feedback record, with the layer name choosing where MyPlan reads it
            // from.
            return MyPlan.GetSingleTaskPointDetail(FeedbackID, LayerName);
        }

        /// <summary>
        /// 获取第三方
        /// </summary>
        /// <param name="Reporter"></param>
        /// <param name="Station"></param>
        /// <param name="DateFrom"></param>
        /// <param name="DateTo"></param>
        /// <param name="EventType"></param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<ThirdPatryEventInfo> GetThirdPatryEventInfoList(String Reporter, String Station, String DateFrom, String DateTo, String EventType)
        {
            // Event list filtered by reporter, station, date range and event type, all forwarded
            // as strings.
            return MyPlan.GetThirdPatryEventInfoList(Reporter, Station, DateFrom, DateTo, EventType);
        }

        /// <summary>
        /// 获取第三方施工地图数据
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<ThirdPatryEventInfo> GetThirdPartyWorkMapList(String keyWord, String station)
        {
            // Construction map data filtered by keyword and station, from
            // MyPlan.GetThirdPartyWorkMapList.
            return MyPlan.GetThirdPartyWorkMapList(keyWord, station);
        }

        /// <summary>
        /// 根据第三方施工ID获取地图数据
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<ThirdPatryEventInfo> GetThirdPartyWorkMapInfo(String id)
        {
            // Map data for one construction ID, returned unchanged.
            return MyPlan.GetThirdPartyWorkMapInfo(id);
        }

        /// <summary>
        /// 根据第三方施工监管-是否监督获取地图数据
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<第三方施工监管表> GetThirdPartyWorkWatchList(String id)
        {
            // Watch rows for one ID, typed as 第三方施工监管表.
            return MyPlan.GetThirdPartyWorkWatchList(id);
        }


        /// <summary>
        /// 获取第三方施工地图数据(带是否监督条件)
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<ThirdPatryEventInfo> GetThirdPartyWorkMapListV2(String sfjd, String bhfa, String yjya, String gxwz, String sgzq, string yljb, string gxlx)
        {
            // The seven filters sfjd, bhfa, yjya, gxwz, sgzq, yljb and gxlx go to MyPlan in the
            // same order.
            return MyPlan.GetThirdPartyWorkMapListV2(sfjd, bhfa, yjya, gxwz, sgzq, yljb, gxlx);
        }

        /// <summary>
        /// 根据第三方施工ID获取地图数据(带是否监督条件)
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<ThirdPatryEventInfo> GetThirdPartyWorkMapInfoV2(String id)
        {
            // V2 single-record lookup, forwarded to MyPlan.GetThirdPartyWorkMapInfoV2.
            return MyPlan.GetThirdPartyWorkMapInfoV2(id);
        }

        /// <summary>
        /// 获取第三方施工信息(参数设置)
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<ThirdPatryEventInfo> GetThirdPartyWorkMapListV3(String keyWord, string paramName, string paramValue)
        {
            // Filters by keyword plus one parameter name and value pair, through
            // MyPlan.GetThirdPartyWorkMapListV3.
            return MyPlan.GetThirdPartyWorkMapListV3(keyWord, paramName, paramValue);
        }

        /// <summary>
        /// 页面加载展示缓冲区
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<string> GetMaxRectangleByPostion()
        {
            // No arguments: whatever buffer geometry MyPlan.GetMaxRectangleByPostion builds is
            // returned as strings.
            return MyPlan.GetMaxRectangleByPostion();
        }


        /// <summary>
        /// 获取第三方施工信息(参数设置)
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<工单表字段配置表> GetThirdPartyWorkParameterList()
        {
            // Returns parameter configuration rows typed as 工单表字段配置表.
            return MyPlan.GetThirdPartyWorkParameterList();
        }

        /// <summary>
        /// 获取工作日志站点树数据
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> FetchNoteStationList()
        {
            // Station tree for the work-note pages, taking no arguments.
            return MyPlan.FetchNoteStationList();
        }

        /// <summary>
        /// 获取工作日志片区树数据
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> FetchNoteMenList(String stationName)
        {
            // Area tree under one station name for the work-note pages.
            return MyPlan.FetchNoteMenList(stationName);
        }

        /// <summary>
        /// 获取工作日志列表
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<NoteInfo> FetchNotelist(int pageIndex, int pageSize, String sortFields, String direction, String station, String userName, String dateFrom, String dateTo)
        {
            // Paged work-note list filtered by station, user name and date range, all forwarded as
            // strings.
            return MyPlan.FetchNotelist(pageIndex, pageSize, sortFields, direction, station, userName, dateFrom, dateTo);
        }


        /// <summary>
        /// 获取巡查员清单信息站点树数据
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> FetchPatrolStationList()
        {
            // Station tree for the patroller list pages.
            return MyPlan.FetchPatrolStationList();
        }

        /// <summary>
        /// 获取巡查员清单信息片区树数据
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> FetchPatrolMenList(String stationName)
        {
            // Area tree under one station name for the patroller list pages.
            return MyPlan.FetchPatrolMenList(stationName);
        }

        /// <summary>
        /// 获取巡查员清单数据集合
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<PatrolInfo> FetchPatrollist(String station, String userName, String dateFrom)
        {
            // Patroller list for one station, user name and start date, from
            // MyPlan.FetchPatrollist.
            return MyPlan.FetchPatrollist(station, userName, dateFrom);
        }



        /// <summary>
        /// 巡查员清单数据导出
        /// </summary>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> ExportPatrollistReport(String station, String userName, String dateFrom)
        {
            // The operation name has no version suffix, but it calls ExportPatrollistReportV1.
            return MyPlan.ExportPatrollistReportV1(station, userName, dateFrom);
        }


        /// <summary>
        /// 获取巡查任务站点树数据
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> FetchPatrolTaskStationList(String sysType)
        {
            // Station tree for patrol tasks, narrowed only by system type.
            return MyPlan.FetchPatrolTaskStationList(sysType);
        }

        /// <summary>
        /// 获取统计信息站点树数据
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> FetchStationList(String sysType)
        {
            // Station tree for the statistics pages, narrowed by system type.
            return MyPlan.FetchStationList(sysType);
        }


        /// <summary>
        /// 获取统计信息片区树数据
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> FetchRegionList(String stationName)
        {
            // Region tree under one station for the statistics pages.
            return MyPlan.FetchRegionList(stationName);
        }

        /// <summary>
        /// 人员工作量统计报表
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<PersonnelWorkSumInfo> PersonnelWorkReport(String station, string dateFrom, string dateTo, string sysType, String UserID,String sortFields, String direction, string department,string role,string patrolType)
        {
            // Calls MyPlan.PersonnelWorkReportByStation; the department-based report is the
            // separate operation below.
            return MyPlan.PersonnelWorkReportByStation(station, dateFrom, dateTo, sysType, UserID, sortFields, direction, department, role, patrolType);
        }

        /// <summary>
        /// 人员工作量统计报表(新增科室站点树展示)
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<PersonnelWorkSumInfo> PersonnelWorkReportByDept(String dept, string dateFrom, string dateTo, string sysType, String UserID, string patrolType)
        {
            // Department-based workload report, forwarding dept in place of station.
            return MyPlan.PersonnelWorkReportByDept(dept, dateFrom, dateTo, sysType, UserID, patrolType);
        }

        /// <summary>
        /// 人员工作量统计报表-导出
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> ExportPersonnelWorkReport(String station, string dateFrom, string dateTo, string sysType, String UserID, String showType,
            String sortFields, String direction, String department, String role,String mileageType)
        {
            // Export form of PersonnelWorkReport that also takes showType and mileageType, routed
            // to ExportPersonnelWorkReportV1.
            return MyPlan.ExportPersonnelWorkReportV1(station, dateFrom, dateTo, sysType, UserID, showType, sortFields, direction, department, role, mileageType);
        }

        /// <summary>
        /// 人员工作量统计报表--导出(新增科室分支)
        /// </summary>
        /// <param name="dept"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="sysType"></param>
        /// <param name="UserID"></param>
        /// <param name="showType"></param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> ExportPersonnelWorkReportByDept(string dept, string dateFrom, string dateTo, string sysType, String UserID, 
            String showType
            )
        {
            // Department-based export, forwarding showType last.
            return MyPlan.ExportPersonnelWorkReportByDept(dept, dateFrom, dateTo, sysType, UserID, showType);
        }

        /// <summary>
        /// 任务工作量统计报表
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public String TaskStatisticalReport(String dept,String taskType, String station, string dateFrom, string dateTo, string userName, string cycle, string sysType, String UserID,string patrolType)
        {
            // Serialises the envelope with Json.NET and returns the text. The declared result is
            // therefore a string containing JSON, which WCF then writes in the endpoint's response
            // format.
            Robot.ResultsEx<TaskStatisticalSum> rst = MyPlan.TaskStatisticalReport(dept, taskType, station, dateFrom, dateTo, userName, cycle, sysType, UserID, patrolType);
            String s = Newtonsoft.Json.JsonConvert.SerializeObject(rst);
            return s;
        }

        /// <summary>
        /// 巡视任务量统计报表
        /// 插件调用
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public String TaskStatisticalReportByTask(String taskType, String station, string dateFrom, string dateTo, string userName, string cycle, string sysType, String UserID)
        {
            // Same Json.NET-to-string pattern as TaskStatisticalReport, over the by-task report
            // without dept or patrolType.
            Robot.ResultsEx<TaskStatisticalSum> rst = MyPlan.TaskStatisticalReportByTask(taskType, station, dateFrom, dateTo, userName, cycle, sysType, UserID);
            String s = Newtonsoft.Json.JsonConvert.SerializeObject(rst);
            return s;
        }

        /// <summary>
        /// 巡视任务量统计报表
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public String TaskStatisticalReportNew(String taskType, String station, string dateFrom, string dateTo, string userName, string cycle, string sysType, String UserID)
        {
            // Same string-returning pattern for the TaskStatisticalSumNew report.
            Robot.ResultsEx<TaskStatisticalSumNew> rst = MyPlan.TaskStatisticalReportNew(taskType, station, dateFrom, dateTo, userName, cycle, sysType, UserID);
            String s = Newtonsoft.Json.JsonConvert.SerializeObject(rst);
            return s;
        }

        /// <summary>
        /// 任务工作量统计报表-导出
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> ExportTaskStatisticalReport(String dept, String taskType, String station, string dateFrom, string dateTo, string userName, string cycle, string sysType,string patrolType)
        {
            // Export of the task workload report through ExportTaskStatisticalReportV1, with dept
            // first and patrolType last.
            return MyPlan.ExportTaskStatisticalReportV1(dept, taskType, station, dateFrom, dateTo, userName, cycle, sysType, patrolType);
        }

        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> ExportTaskStatisticalByTaskReport(String taskType, String station, string dateFrom, string dateTo, string userName, string cycle, string sysType)
        {
            // By-task export, routed to ExportTaskStatisticalByTaskReportV1.
            return MyPlan.ExportTaskStatisticalByTaskReportV1(taskType, station, dateFrom, dateTo, userName, cycle, sysType);
        }


        /// <summary>
        /// 任务工作量统计报表-导出
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> ExportTaskStatisticalReportNew(String taskType, String station, string dateFrom, string dateTo, string userName, string cycle, string sysType)
        {
            // Export for the New report, routed to ExportTaskStatisticalReportV1New.
            return MyPlan.ExportTaskStatisticalReportV1New(taskType, station, dateFrom, dateTo, userName, cycle, sysType);
        }


        /// <summary>
        /// 点工人员绩效统计
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<PersonnelWork> DgPersonnelWorkReport(String station, string dateFrom, string dateTo)
        {
            // Performance figures for one station and date range, from
            // MyPlan.DgPersonnelWorkReport.
            return MyPlan.DgPersonnelWorkReport(station, dateFrom, dateTo);
        }

        /// <summary>
        /// 点工人员绩效统计-导出
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> DgExportPersonnelWorkReport(String station, string dateFrom, string dateTo)
        {
            // Export of the same figures, routed to DgExportPersonnelWorkReportV1.
            return MyPlan.DgExportPersonnelWorkReportV1(station, dateFrom, dateTo);
        }


        /// <summary>
        /// 点工单位绩效统计
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<TaskStatistical> DgTaskStatisticalReport(String station, string dateFrom, string dateTo)
        {
            // Unit-level figures for one station and date range, returned as TaskStatistical rows.
            return MyPlan.DgTaskStatisticalReport(station, dateFrom, dateTo);
        }

        /// <summary>
        /// 点工单位绩效统计-导出
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> DgExportTaskStatisticalReport(String station, string dateFrom, string dateTo)
        {
            // Export of the unit-level figures through DgExportTaskStatisticalReportV1.
            return MyPlan.DgExportTaskStatisticalReportV1(station, dateFrom, dateTo);
        }


        /// <summary>
        /// 任务情况统计
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<TaskConditionReport> TaskConditionReport(String station, String type, string dateFrom, string dateTo, String UserID)
        {
            // Task condition figures filtered by station, type, dates and user, from
            // MyPlan.TaskConditionReport.
            return MyPlan.TaskConditionReport(station, type, dateFrom, dateTo, UserID);
        }

        /// <summary>
        /// 任务情况统计-导出
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> ExportTaskConditionReport(String station, String type, string dateFrom, string dateTo, String UserID)
        {
            // Export of the task condition figures through ExportTaskConditionReportV1.
            return MyPlan.ExportTaskConditionReportV1(station, type, dateFrom, dateTo, UserID);
        }

        /// <summary>
        /// GPS设置有效性统计
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<GPSReport> GetGPSReportInfos(String department, string dateFrom, string UserID, string patroler)
        {
            // GPS report rows for a department and start date, additionally narrowed by patroler.
            return MyPlan.GetGPSReportInfos(department,  dateFrom, UserID , patroler);
        }

        /// <summary>
        /// 获取GPS站点信息
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> FetchGPSStationList()
        {
            // GPS station list, taking no arguments.
            return MyPlan.FetchGPSStationList();
        }

        /// <summary>
        /// GPS量统计-导出
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> ExportGPSReport(String department, string dateFrom, string UserID)
        {
            // patroler is not a parameter of this operation, so an empty string fills that slot of
            // ExportGPSReportV1.
            return MyPlan.ExportGPSReportV1(department, dateFrom, UserID, "");
        }


        /// <summary>
        /// 第三方施工统计信息
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<ThirdPartyReportInfo> FetchThirdPartyConstructReport(String reportDepartment, String status,
            String constructType, String constructStatus, String whetherReal, String whetherVerifyPipeline,
            String whetherAlert, String whetherMakeProtectPlan, String constructProgress)
        {
            // Nine filter strings are forwarded positionally to
            // MyPlan.FetchThirdPartyConstructReport.
            return MyPlan.FetchThirdPartyConstructReport(reportDepartment, status, constructType, constructStatus, whetherReal, whetherVerifyPipeline, whetherAlert, whetherMakeProtectPlan, constructProgress);
        }

        /// <summary>
        /// 第三方施工统计信息-导出
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> ExportCSThirdPartyReport(String reportDepartment, String status,
            String constructType, String constructStatus, String whetherReal, String whetherVerifyPipeline,
            String whetherAlert, String whetherMakeProtectPlan, String constructProgress)
        {
            // Export with the same nine filters, routed to ExportCSThirdPartyReportV1.
            return MyPlan.ExportCSThirdPartyReportV1(reportDepartment, status, constructType, constructStatus, whetherReal, whetherVerifyPipeline, whetherAlert, whetherMakeProtectPlan, constructProgress);
        }

        /// <summary>
        /// 第三方施工统计信息
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<LFThirdPartyReportInfo> FetchLFThirdPartyConstructReport(
            string dateFrom, string dateTo, String eventStatus, String department, String reporter,
            String constructWay, String whetherCustody, String constructProgress)
        {
            // Date range plus six filters, forwarded in order to
            // MyPlan.FetchLFThirdPartyConstructReport.
            return MyPlan.FetchLFThirdPartyConstructReport(dateFrom, dateTo, eventStatus, department, reporter, constructWay, whetherCustody, constructProgress);
        }

        /// <summary>
        /// 第三方施工统计信息-获取上传人
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> FetchLFThirdPartyConstructReporterName(String department)
        {
            // Reporter names for one department, used alongside the report above.
            return MyPlan.FetchLFThirdPartyConstructReporterName(department);
        }


        /// <summary>
        /// 第三方施工统计信息-导出
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> ExportLFThirdPartyReport(
            string dateFrom, string dateTo, String eventStatus, String department, String reporter,
            String constructWay, String whetherCustody, String constructProgress)
        {
            // Export with the same eight arguments, routed to ExportLFThirdPartyReportV1.
            return MyPlan.ExportLFThirdPartyReportV1(dateFrom, dateTo, eventStatus, department, reporter, constructWay, whetherCustody, constructProgress);
        }

        /// <summary>
        /// 第三方施工统计月报报表
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<LFThirdPartyMonthReportSumInfo> FetchLFThirdPartyConstructMonthReport(String dateFrom, String dateTo)
        {
            // Monthly figures for a date range, returned as LFThirdPartyMonthReportSumInfo rows.
            return MyPlan.FetchLFThirdPartyConstructMonthReport(dateFrom, dateTo);
        }

        /// <summary>
        /// 第三方施工统计月报报表-导出
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> ExportLFThirdPartyMonthReport(String dateFrom, String dateTo)
        {
            // Export of the monthly figures through ExportLFThirdPartyMonthReportV1.
            return MyPlan.ExportLFThirdPartyMonthReportV1(dateFrom, dateTo);
        }

        /// <summary>
        /// 专业管理部门为巡线任务写入GIS记录
        /// 供Gis记录触发
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.StatusEx GisPropertyUpdate(String caseNo, string userID)
        {
            // Also called by CorrectGisPropertyUpdate with an empty userID; the StatusEx from
            // MyPlan.UpdateGisPropertyData is returned unchanged.
            return MyPlan.UpdateGisPropertyData(caseNo, userID);
        }

        /// <summary>
        /// 把有问题的库，备份后，重新处理一遍，解决隐患缺陷的问题，一旦成功，就不再处理
        /// 另外还需要修改数据库字段类型，改成短文本，容纳长度要改为 20 位
        /// </summary>
        /// <param name="caseNo">指定流程ID则仅处理指定流程，没有指定参数则处理全部</param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public CityServer.Lawer.ResultWithoutData CorrectGisPropertyUpdate(String caseNo)
        {
            // Re-runs GisPropertyUpdate for stored reports, marking each row as claimed while it
            // is processed.
            CityServer.Lawer.ResultWithoutData rsp = new CityServer.Lawer.ResultWithoutData();
            try
            {
                string strSql = "";
                string errMsg = "";
                List<String> lstCaseNo = new List<string>();
                if (string.IsNullOrEmpty(caseNo))
                {
                    // Without a case number, every row with ISUPDATE = 1 is queued, oldest 上报时间
                    // first.
                    strSql = @"SELECT 工单编号 FROM CIV_PATROL_ATT_REPORT WHERE ISUPDATE=1 ORDER BY 上报时间";
                    // A null table here throws inside the outer try and produces -400 with the
                    // exception message.
                    DataTable dtResultWork = Robot.DatabaseHelper.Instance.ExecuteDataTable(strSql, out errMsg);
                    foreach (DataRow dr in dtResultWork.Rows)
                    {
                        lstCaseNo.Add(Convert.ToString(dr["工单编号"]));
                    }
                }
                else
                {
                    lstCaseNo.Add(caseNo);
                }

                int rows = 0;
                int succ = 0;

                foreach (string item in lstCaseNo)
                {
                    // An empty case number counts as a success without any database work.
                    if (string.IsNullOrEmpty(item))
                    {
                        ++succ;
                        continue;
                    }

                    try
                    {
                        // Marks the row ISUPDATE = 2 before the update. Single quotes are doubled,
                        // so a case number such as A'1 becomes the literal 'A''1'.
                        strSql = "UPDATE CIV_PATROL_ATT_REPORT SET ISUPDATE=2 WHERE 工单编号='" + item.Replace("'", "''") + "'";
                        rows = Robot.DatabaseHelper.Instance.ExecuteNonQuery(strSql, out errMsg);
                        // No matching row means nothing to process; continue still passes through
                        // the finally block.
                        if ( rows < 1)
                        {
                            continue;
                        }

                        // Calls this service's own GisPropertyUpdate; success means a non-null
                        // status with an empty errMsg.
                        Robot.StatusEx rst = GisPropertyUpdate(item, "");
                        if(rst != null && string.IsNullOrEmpty(rst.errMsg))
                        ++succ;
                    }
                    catch
                    {
                    }
                    finally
                    {
                        // Runs for every item, whatever the outcome, and sets ISUPDATE back to 1.
                        strSql = "UPDATE CIV_PATROL_ATT_REPORT SET ISUPDATE=1 WHERE 工单编号='" + item.Replace("'", "''") + "'";
                        Robot.DatabaseHelper.Instance.ExecuteNonQuery(strSql, out errMsg);
                    }
                }

                rsp.ResultCode = 200;
                // With five queued rows and three successes the message is 成功更新：3 条，总计： 5 条; empty
                // case numbers count in both figures.
                rsp.ResultMessage = "成功更新：" + succ + " 条，总计： " + lstCaseNo.Count + " 条";
            }
            catch (Exception ex)
            {
                // -400 reports a failure outside the per-item handling, such as the initial query.
                rsp.ResultCode = -400;
                rsp.ResultMessage = ex.Message;
            }
            return rsp;
        }

        /// <summary>
        /// 专业管理部门为巡线任务移除GIS记录
        /// 供Gis记录触发
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.StatusEx GisPropertyClose(String caseNo, string userID)
        {
            // Removal counterpart of GisPropertyUpdate, returning MyPlan.CloseGisPropertyData's
            // StatusEx unchanged.
            return MyPlan.CloseGisPropertyData(caseNo, userID);
        }

        /// <summary>
        /// 添加GIS注记信息
        /// </summary>
        /// <param name="svrName">GIS服务名称</param>
        /// <param name="locName">注释文字</param>
        /// <param name="dx">注释X坐标</param>
        /// <param name="dy">注释Y坐标</param>
        /// <param name="dWidth">文字宽度</param>
        /// <param name="dHeight">文字高度</param>
        /// <param name="nFontDir">文字角度</param>
        /// <returns>True表示成功，False表示失败</returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.StatusEx AddLocName(string svrName, string locName, double dx, double dy, double dWidth, double dHeight, int nFontDir)
        {
            // Coordinates and text size are doubles and nFontDir an integer, all bound from the
            // query string and forwarded in order.
            return MyPlan.AddLocName(svrName, locName, dx, dy, dWidth, dHeight, nFontDir);
        }

        /// <summary>
        /// 添加GIS注记信息
        /// </summary>
        /// <param name="projectID">项目ID</param>
        /// <returns>True表示成功，False表示失败</returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public CityServer.Lawer.ResultWithoutData GisGatherOperLocName(String projectID)
        {
            // Annotation for one project ID, from MyPlan.GisGatherOperLocName.
            return MyPlan.GisGatherOperLocName(projectID);
        }

        /// <summary>
        /// 修改GIS注记信息
        /// </summary>
        /// <param name="svrName">GIS服务名称</param>
        /// <param name="keyValue">关键属性</param>
        /// <param name="locName">注释文字</param>
        /// <param name="dx">注释X坐标</param>
        /// <param name="dy">注释Y坐标</param>
        /// <param name="dWidth">文字宽度</param>
        /// <param name="dHeight">文字高度</param>
        /// <param name="nFontDir">文字角度</param>
        /// <returns>True表示成功，False表示失败</returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.StatusEx EditLocName(string svrName, string keyValue, string locName, double dx, double dy, double dWidth, double dHeight, int nFontDir)
        {
            // Edit form of AddLocName, with keyValue inserted after svrName to select the
            // annotation.
            return MyPlan.EditLocName(svrName, keyValue, locName, dx, dy, dWidth, dHeight, nFontDir);
        }

        /// <summary>
        /// 巡视计划新功能 巡养合一
        /// </summary>
        /// <summary>
        /// 获取巡线路及分段计划区域列表
        /// </summary>
        /// <param name="userID">当前用户ID</param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<AreaInfo> FetchUpkeepAreaList(String userID, String areaType, string upkeepType)
        {
            // Line and segment area list for the user, narrowed by areaType and upkeepType in
            // UpkeepOper.
            return UpkeepOper.FetchUpkeepAreaList(userID, areaType, upkeepType);
        }

        /// <summary>
        /// 新增巡线路或分段区域
        /// </summary>
        [OperationContract, WebInvoke, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<AreaInfo> AddNewUpkeepArea(System.IO.Stream stream)
        {
            // Creates a line or segment area from the body stream, read by
            // UpkeepOper.AddNewUpkeepArea.
            return UpkeepOper.AddNewUpkeepArea(stream);
        }

        /// <summary>
        /// 编辑养护线路或分段
        /// </summary>
        [OperationContract, WebInvoke, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<AreaInfo> EditUpkeepAreaInfo(System.IO.Stream stream)
        {
            // Edits a line or segment area described in the body stream.
            return UpkeepOper.EditUpkeepAreaInfo(stream);
        }

        /// <summary>
        /// 删除养护线路或分段
        /// </summary>
        [OperationContract, WebInvoke, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<AreaInfo> DeleteOneUpkeepArea(System.IO.Stream stream)
        {
            // Deletes a line or segment area described in the body stream.
            return UpkeepOper.DeleteOneUpkeepArea(stream);
        }
        
        /// <summary>
        /// 获取台账标准化相关数据
        /// </summary>
        /// <param name="id">区域id</param>
        /// <param name="tableName">按照区域查找出的标准化对应点的名称</param>
        /// <param name="layer">在点上或者线上扫码</param>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.StatusEx BindEquipToStandBooking(String id, String tableName, String layer, String equipCode, String geometry)
        {
            // Five strings, including the scanned equipCode and geometry, are forwarded in order
            // to UpkeepOper.BindEquipToStandBooking.
            return UpkeepOper.BindEquipToStandBooking(id, tableName, layer, equipCode, geometry);
        }
        
        /// <summary>
        /// 线路、分段养护重建测量点
        /// </summary>
        /// <param name="taskID">任务ID</param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<MeasurePoint> FetchMeasurePointsList(string taskID, string taskCode,string taskTable, string measurePointType)
        {
            // MeasurePointOper reports status through out parameters, which are copied into the
            // envelope unchanged, and getMe is replaced by the returned list.
            MeasurePointOper measurePointOper = new MeasurePointOper();
            Robot.ResultsEx<MeasurePoint> response = new Robot.ResultsEx<MeasurePoint>();
            string statusCode,errMsg;
            response.getMe = measurePointOper.GetTaskMeasurePointsList(taskID,taskCode, taskTable, measurePointType,
                out statusCode, out errMsg);
            response.say.statusCode = statusCode;
            response.say.errMsg = errMsg;
            return response;
        }


        

        /// <summary>
        /// 临时功能，一线人员查询巡视范围。查询条件不传人员名称
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="areaType"></param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<AreaInfo> FetchAreaList_YC(String userID, String areaType)
        {
            // Area list for the user and area type, from MyPlan.FetchAreaList_YC.
            return MyPlan.FetchAreaList_YC(userID, areaType);
        }
        /// <summary>
        /// 临时功能，修改范围名称
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        [OperationContract, WebInvoke, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<AreaInfo> EditAreaInfo_YC(System.IO.Stream stream)
        {
            // Renames an area described in the body stream, through MyPlan.EditAreaInfo_YC.
            return MyPlan.EditAreaInfo_YC(stream);
        }
        /// <summary>
        /// 临时功能，创建区域范围，不获取STATIONID
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        [OperationContract, WebInvoke, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<AreaInfo> AddNewArea_YC(System.IO.Stream stream)
        {
            // Creates an area from the body stream through MyPlan.AddNewArea_YC.
            return MyPlan.AddNewArea_YC(stream);
        }

        /// <summary>
        /// 第三方施工统计报表报表
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<ThirdPartyConstructionInfo> GetThirdPartyConstructInfoList(String station, string dateFrom, string dateTo)
        {
            // Construction figures for one station and date range, from the static MapShowOper.
            return MapShowOper.GetThirdPartyConstructInfoList(station, dateFrom, dateTo);
        }

        /// <summary>
        /// 管廊管线预警统计报表报表
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<ThirdPartyConstructionInfo> GetPipeNetworkInfoList(String station, string dateFrom, string dateTo)
        {
            // Pipe network figures, using the same station and date arguments and the same row
            // type as the construction list.
            return MapShowOper.GetPipeNetworkInfoList(station, dateFrom, dateTo);
        }


        /// <summary>
        /// 设备隐患缺陷预警统计报表报表
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<ThirdPartyConstructionInfo> GetEquipmentYHInfoList(String station, string dateFrom, string dateTo)
        {
            // Equipment figures, again returning ThirdPartyConstructionInfo rows for station and
            // dates.
            return MapShowOper.GetEquipmentYHInfoList(station, dateFrom, dateTo);
        }

        /// <summary>
        /// 巡检人员绩效量化统计报表
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<PerformanceAppraisal> GetPerformanceAppraisalReport(string dateFrom, string dateTo, string station)
        {
            // Performance figures from ReportOper for a date range and station.
            return ReportOper.GetPerformanceAppraisalReport(dateFrom, dateTo, station);
        }
        /// <summary>
        /// 巡检人员绩效量化统计报表导出
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> GetPerformanceAppraisalReportExportUrl(string dateFrom, string dateTo, string station)
        {
            // Export link for the same figures, returned as strings.
            return ReportOper.GetPerformanceAppraisalReportExportUrl(dateFrom, dateTo, station);
        }
        /// <summary>
        /// 养护工作积分统计表
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<MaintenanceIntegral> GetMaintenanceIntegralReport(string dateFrom, string dateTo, string station)
        {
            // Maintenance points figures from ReportOper.GetMaintenanceIntegralReport.
            return ReportOper.GetMaintenanceIntegralReport(dateFrom, dateTo, station);
        }
        /// <summary>
        /// 养护工作积分统计表导出
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> GetMaintenanceIntegralReportExportUrl(string dateFrom, string dateTo, string station)
        {
            // Export link for the maintenance points figures.
            return ReportOper.GetMaintenanceIntegralReportExportUrl(dateFrom, dateTo, station);
        }
        /// <summary>
        /// 供统计页面使用的任务进度接口
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<ProductionTask> GetProductionTaskReport(string dateFrom)
        {
            // Task progress for one start date, from ReportOper.GetProductionTaskReport.
            return ReportOper.GetProductionTaskReport(dateFrom);
        }
        /// <summary>
        /// 供统计页面使用的任务进度的导出接口
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> GetProductionTaskReportExportUrl(string dateFrom)
        {
            // Export link for the task progress figures.
            return ReportOper.GetProductionTaskReportExportUrl(dateFrom);
        }

        /// <summary>
        /// 巡检设备养护计划完成情况统计表
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<EquipmentMaintancePlanFinishSumInfo> GetEquipmentMaintancePlanFinishReport(string dateFrom, string dateTo)
        {
            // Plan completion figures for a date range, typed as
            // EquipmentMaintancePlanFinishSumInfo.
            return ReportOper.GetEquipmentMaintancePlanFinishReport(dateFrom, dateTo);
        }
        /// <summary>
        /// 巡检设备养护计划完成情况统计表导出
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> GetEquipmentMaintancePlanFinishReportExportUrl(string dateFrom, string dateTo)
        {
            // Export link for the plan completion figures.
            return ReportOper.GetEquipmentMaintancePlanFinishReportExportUrl(dateFrom, dateTo);
        }
        /// <summary>
        /// 巡检设备养护年计划完成情况一览表
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<EquipmentMaintanceYearPlanFinishSumInfo> GetEquipmentMaintanceYearPlanFinishReport(string dateFrom, string dateTo)
        {
            // Yearly plan completion figures for a date range.
            return ReportOper.GetEquipmentMaintanceYearPlanFinishReport(dateFrom, dateTo);
        }
        /// <summary>
        /// 巡检设备养护年计划完成情况一览表导出
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> GetEquipmentMaintanceYearPlanFinishReportExportUrl(string dateFrom, string dateTo)
        {
            // Export link for the yearly completion figures.
            return ReportOper.GetEquipmentMaintanceYearPlanFinishReportExportUrl(dateFrom, dateTo);
        }
        /// <summary>
        /// 设备缺陷隐患及检修记录统计表
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<HiddenDangerRectificationSumInfo> GetHiddenDangerRectificationReport(string dateFrom, string dateTo)
        {
            // Defect and repair figures for a date range, from ReportOper.
            return ReportOper.GetHiddenDangerRectificationReport(dateFrom, dateTo);
        }
        /// <summary>
        /// 设备缺陷隐患及检修记录统计表导出
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> GetHiddenDangerRectificationReportExportUrl(string dateFrom, string dateTo)
        {
            // Export link for the defect and repair figures.
            return ReportOper.GetHiddenDangerRectificationReportExportUrl(dateFrom, dateTo);
        }
        /// <summary>
        /// 检修详情
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<HiddenDangerDatailInfo> GetHiddenDangerDatailInfo(string param)
        {
            // Detail rows for one param string, interpreted by
            // ReportOper.GetHiddenDangerDatailInfo.
            return ReportOper.GetHiddenDangerDatailInfo(param);
        }
        /// <summary>
        /// 检修详情导出
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> GetHiddenDangerDatailInfoExportUrl(string param)
        {
            // Export link for the detail rows selected by the same param string.
            return ReportOper.GetHiddenDangerDatailInfoExportUrl(param);
        }
        /// <summary>
        /// 妨碍生产运营情况统计表
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<ImpingBusinessSumInfo> GetImpingBusinessMonthReport(string dateFrom, string dateTo)
        {
            // Monthly figures for a date range, typed as ImpingBusinessSumInfo.
            return ReportOper.GetImpingBusinessMonthReport(dateFrom, dateTo);
        }
        /// <summary>
        /// 妨碍生产运营情况统计表导出
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> GetImpingBusinessReportExportUrl(string dateFrom, string dateTo)
        {
            // Export link for the same date range.
            return ReportOper.GetImpingBusinessReportExportUrl(dateFrom, dateTo);
        }
        /// <summary>
        /// 设备管理故障记录与养护评价日报记录查询
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<EquipmentMaintanceAppraiseInfo> GetEquipmentMaintanceAppraiseDairyReport(string dateFrom, string dateTo, string station)
        {
            // Daily appraisal records for a date range and station.
            return ReportOper.GetEquipmentMaintanceAppraiseDairyReport(dateFrom, dateTo, station);
        }
        /// <summary>
        /// 设备管理故障记录与养护评价日报记录查询导出
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> GetEquipmentMaintanceAppraiseDairyReportExportUrl(string dateFrom, string dateTo, string station)
        {
            // Export link for the daily appraisal records.
            return ReportOper.GetEquipmentMaintanceAppraiseDairyReportExportUrl(dateFrom, dateTo, station);
        }


        /// <summary>
        /// 为了查询出有哪几类事件
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<CaseType> CaseType()
        {
            // Event types from ReportOper.CaseType; the operation shares its name with the
            // returned type.
            return ReportOper.CaseType();
        }


        /// <summary>
        /// 巡检人员绩效统计
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<PatrolAndKeyPointArriveStatic> GetPatrolAndKeyPointArriveStaticReport(string taskType, string userID, string station, string userName, string planCreator, string dateFrom, string dateTo , String name ,string isExist,String showUserStation)
        {
            // Ten filters, including isExist and showUserStation as strings, are forwarded in
            // order to ReportOper.
            return ReportOper.GetPatrolAndKeyPointArriveStaticReport(taskType, userID, station, userName, planCreator, dateFrom, dateTo, name, isExist, showUserStation);
        }
        /// <summary>
        /// 巡检人员绩效统计Excel文件导出
        /// </summary>
        /// <param name="station"></param>
        /// <param name="userName"></param>
        /// <param name="planCreator"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="name"></param>
        /// <param name="isExist"></param>
        /// <param name="showUserStation"></param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> ExportPatrolAndKeyPointArriveStaticReport(string taskType, string userID, string station, string userName, string planCreator, string dateFrom, string dateTo, String name, string isExist, String showUserStation)
        {
            // Export with the same ten arguments as the report above.
            return ReportOper.ExportPatrolAndKeyPointArriveStaticReport(taskType, userID, station, userName, planCreator, dateFrom, dateTo, name, isExist, showUserStation);
        }


        /// <summary>
        /// 分页 巡检任务及巡视点统计
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<PatrolAndKeyPointArriveInfo> GetPatrolAndKeyPointArriveInfoByPage(int pageSize,int pageIndex, string sortFields,
            string direction, string taskID)
        {
            // Paged detail for one task; note that pageSize comes before pageIndex in this
            // signature.
            return ReportOper.GetPatrolAndKeyPointArriveInfoByPage(pageSize, pageIndex, sortFields,
             direction, taskID);
        }

        /// <summary>
        /// 巡检人员绩效统计子报表导出
        /// </summary>
        /// <param name="taskID"></param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> ExportPatrolAndKeyPointArriveInfo(string taskID)
        {
            // Export of one task's detail rows.
            return ReportOper.ExportPatrolAndKeyPointArriveInfo(taskID);
        }

        /// <summary>
        /// 巡检人员绩效统计子报表 根据Id 查询该条数据
        /// </summary>
        /// <param name="pointID"></param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<PatrolPointFeedbackInfo> GetPatrolPointFeedbackInfo(string pointID)
        {
            // Feedback detail for one point ID string.
            return ReportOper.GetPatrolPointFeedbackInfo(pointID);
        }

        /// <summary>
        /// 获取设备隐患缺陷统计数据
        /// 卡尺度的 
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<PatrolAndKeyPointFeedbackInfo> GetDeviceFeedbackInfoByPage(int pageSize, int pageIndex
            , string sortFields, string direction, 
            string feedbackinfo, string gisName, string station, string reporter, string dateFrom, string dateTo)
        {
            // Paged device feedback filtered by text, GIS name, station, reporter and dates;
            // pageSize again precedes pageIndex.
            return ReportOper.GetDeviceFeedbackInfoByPage(pageSize, pageIndex
                , sortFields, direction,
            feedbackinfo, gisName, station, reporter, dateFrom, dateTo);
        }


        /// <summary>
        /// 获取巡线隐患缺陷统计数据
        /// 
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<PatrolAndKeyPointFeedbackInfo> GetPatrolAndKeyPointFeedbackInfoByPage(int pageSize,int pageIndex
            , string sortFields, string direction, string taskID,
            string filterName, string param1,string param2, string feedbackinfo ,string feedBackTimeFrom ,string feedBackTimeTo)
        {
            // Paged line feedback for one task, with filterName, param1 and param2 narrowing the
            // rows.
            return ReportOper.GetPatrolAndKeyPointFeedbackInfoByPage(pageSize, pageIndex
                ,sortFields, direction, taskID,filterName,param1,param2, feedbackinfo,  feedBackTimeFrom,  feedBackTimeTo);
        }

        /// <summary>
        /// 导出设备隐患缺陷统计数据
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> ExportDeviceFeedbackInfoByPage( string feedbackinfo,string gisName, string station, string reporter, string dateFrom, string dateTo)
        {
            // Export of device feedback with the same filters as the paged query, minus paging and
            // sorting.
            return ReportOper.ExportDeviceFeedbackInfo(feedbackinfo, gisName, station, reporter, dateFrom, dateTo);
        }
        /// <summary>
        /// 导出巡线隐患缺陷统计数据
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> ExportPatrolAndKeyPointFeedbackInfo(string taskID ,string filterName, string param1,string param2, 
            string feedbackinfo, string sortFields , bool noPicture ,string feedBackTimeFrom ,string feedBackTimeTo)
        {
            // Export of line feedback; noPicture is a boolean bound from the query string.
            return ReportOper.ExportPatrolAndKeyPointFeedbackInfo( taskID, filterName, param1,param2, feedbackinfo, sortFields, noPicture,  feedBackTimeFrom,  feedBackTimeTo);
        }

        /// <summary>
        /// 隐患缺陷管理-保存入GIS
        /// </summary>
        /// <param name="id">主键</param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> EditPatrolPointFeedbackInfo(string id)
        {
            // Saves one feedback record to GIS by its id string through ReportOper.
            return ReportOper.EditPatrolPointFeedbackInfo(id);
        }

        /// <summary>
        /// 获取参数2列表
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> FetchParam2List(String taskID, String filterName, String param1)
        {
            // Lists values for the second parameter, given task, filter name and the first
            // parameter.
            return ReportOper.FetchParam2List(taskID, filterName, param1);
        }




        /// <summary>
        /// 将老的事件上报数据复制到新表中
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log), Description("老的事件上报数据复制到新表中")]
        public String CopyAllEvent()
        {
            // Runs the whole event copy within one request and returns the engine's text as the
            // response.
            AllEventCopyer engine = new AllEventCopyer();
            return engine.Start();
        }


        /// <summary>
        /// 将老的巡检计划表中的工单复制到新表中
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log), Description("老的巡检计划数据复制到新表中")]
        public String CopyPatrolTask(string days, string clearHistory)
        {
            // days and clearHistory are passed as raw strings; how they are read is up to
            // PatrolTaskCopyer.Start.
            PatrolTaskCopyer engine = new PatrolTaskCopyer();
            return engine.Start(days,clearHistory);
        }

        /// <summary>
        /// 逻辑删除或者恢复其未开始的
        /// </summary>
        /// <param name="taskid"></param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public CityServer.Lawer.ResultWithoutData SetPatroloPlanState(String taskid, string taskState)
        {
            CityServer.Lawer.ResultWithoutData rsp = new CityServer.Lawer.ResultWithoutData();
            PatrolOper engine = new PatrolOper();
            // taskState is forwarded as text to PatrolOper.SetPatroloPlanState.
            bool brst = engine.SetPatroloPlanState(taskid, taskState);
            if (!brst)
            {
                // Failure is expressed by passing an exception that carries the engine's error
                // text to ResultWithoutData.Exception; success calls Success().
                rsp.Exception(new Exception(engine.GetLastErrorInfo()));
                return rsp;
            }
            rsp.Success();
            return rsp;
        }



        /// <summary>
        /// 根据用户站点及角色来过滤巡检员
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log), Description("根据用户站点及角色来过滤巡检员")]
        public PatrolerPosition GetPatrolerPosition(String userId, String isShowAllDept, String isShowSelfStation, String roleFilter)
        {
            // Returns a PatrolerPosition object rather than an envelope; the three flag arguments
            // are forwarded as strings.
            PatrolPoiPath engine = new PatrolPoiPath();
            return engine.GetPatrolerPosition(userId, isShowAllDept, isShowSelfStation, roleFilter);
        }


        #endregion


        /// <summary>
        /// 运维平台统计
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<OperationManagementPlatformDataStatisticsInfo> GetOperationManagementPlatformDataStatisticsInfo(string dateFrom, string dateTo)
        {
            // Platform figures for a date range, from ReportOper.
            return ReportOper.GetOperationManagementPlatformDataStatisticsInfo(dateFrom, dateTo);
        }

        /// <summary>
        /// 运维平台统计导出
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> GetOperationManagementPlatformDataStatisticsExportUrl(string dateFrom, string dateTo)
        {
            // Export link for the platform figures.
            return ReportOper.GetOperationManagementPlatformDataStatisticsExportUrl(dateFrom, dateTo);
        }

        /// <summary>
        /// 巡检点组合工作量统计
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<PersonCompregensiveWorkInfo> PersonCompregensiveWork(String station, string dateFrom, string dateTo, string sysType)
        {

            // Combined workload figures for a station, date range and system type, from MyPlan.
            return MyPlan.PersonCompregensiveWork(station, dateFrom, dateTo, sysType);

        }

        /// <summary>
        /// 设备巡视统计报表
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<DevicePatrolStaticInfo> DevicePatrolStatic(String station, string dateFrom, string dateTo,string userName,string userID, string sysType)
        {
            // Device patrol figures, filtered by station, dates, user name, user ID and system
            // type.
            return MyPlan.DevicePatrolStatic(station, dateFrom, dateTo, userName, userID, sysType);
        }

        /// <summary>
        /// 监管中心反馈型统计报表
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<RegulatorFeedbackInfo> GetRegulatorFeedbackInfo(int pageSize, int pageIndex, string sortFields, string direction,
            String station, string dateFrom, string dateTo, string userName, string userID, string sysType)
        {

            // Paged feedback figures; pageSize precedes pageIndex, as in the other ReportOper
            // paging calls.
            return MyPlan.GetRegulatorFeedbackInfo(pageSize, pageIndex, sortFields, direction, station, dateFrom, dateTo, userName, userID, sysType);

        }

        /// <summary>
        /// 监管中心反馈型统计报表 导出
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> ExportRegulatorFeedbackUrl(string sortFields, string direction,
            String station, string dateFrom, string dateTo, string userName, string userID, string sysType)
        {

            // Export of the feedback figures, with the same filters minus paging.
            return MyPlan.ExportRegulatorFeedbackUrl(sortFields, direction, station, dateFrom, dateTo, userName, userID, sysType);



        }

        /// <summary>
        /// 气体报表统计
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<GasInfo> GetGasStatisticReport(string dateFrom, string dateTo)
        {
            // Gas figures for a date range, from ReportOper.GetGasStatisticReport.
            return ReportOper.GetGasStatisticReport(dateFrom, dateTo);
        }

        /// <summary>
        /// 气体报表统计 导出
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> GetGasStatisticReportExportUrl(string dateFrom, string dateTo)
        {
            // Export link for the gas figures.
            return ReportOper.GetGasStatisticReportExportUrl(dateFrom, dateTo);
        }

        /// <summary>
        /// 分析报表统计
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<GasInfo> GetGasLevelStatistic(string dateFrom, string dateTo,string level)
        {
            // Gas figures narrowed by a level string.
            return ReportOper.GetGasLevelStatistic(dateFrom, dateTo, level);
        }

        /// <summary>
        /// 气体事件
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<GasInfo> GetGasTypeStatistic(string dateFrom, string dateTo,string type)
        {
            // Gas figures narrowed by a type string.
            return ReportOper.GetGasTypeStatistic(dateFrom, dateTo, type);
        }

        /// <summary>
        /// 气体分类统计
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<EventTypeStatisInfo> GetEventTypeStatisReport(string dateFrom, string dateTo)
        {
            // Event type figures for a date range.
            return ReportOper.GetEventTypeStatisReport(dateFrom, dateTo);
        }


        /// <summary>
        /// 气体分类统计 导出
        /// </summary>   
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.ResultsEx<String> GetEventTypeStatisReportExportUrl(string dateFrom, string dateTo)
        {
            // Export link for the event type figures.
            return ReportOper.GetEventTypeStatisReportExportUrl(dateFrom, dateTo);
        }

        /// <summary>
        /// 巡视台账同步到养护
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public CityServer.Lawer.ResultWithoutData XJSynchronizationYH(string regionalName, string level)
        {
            // Builds a MaintainTaskMng for this call and returns its ResultWithoutData unchanged.
            MaintainTaskMng iisEngine = new MaintainTaskMng();
            return iisEngine.XJSynchronizationYH(regionalName, level);
        }

        /// <summary>
        /// 养护台账同步到巡视
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public CityServer.Lawer.ResultWithoutData DWXSynchronizationXJ(string mapServerName, string keyfield, string station)
        {
            // Same pattern with a map server name, key field and station forwarded in order.
            MaintainTaskMng iisEngine = new MaintainTaskMng();
            return iisEngine.DWXSynchronizationXJ(mapServerName, keyfield, station);
        }

        /// <summary>
        /// 获取行政区名字
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public CityServer.Lawer.ResultWithoutData GetXZName(string keyword)
        {
            // Name lookup by keyword through MaintainTaskMng.GetXZName.
            MaintainTaskMng iisEngine = new MaintainTaskMng();
            return iisEngine.GetXZName(keyword);
        }

        /// <summary>
        /// 行政区台账同步到巡视
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebInvoke, CityOperationInterceptor(InterceptionType.Log)]
        public CityServer.Lawer.ResultWithoutData XZSynchronizationXJ(System.IO.Stream stream)
        {
            // The body stream is handed unread to MaintainTaskMng.XZSynchronizationXJ.
            MaintainTaskMng iisEngine = new MaintainTaskMng();
            return iisEngine.XZSynchronizationXJ(stream);
        }

        /// <summary>
        /// 百度转坐标接口
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebInvoke, CityOperationInterceptor(InterceptionType.Log)]
        public CityServer.Lawer.ResultWithoutData BDChangeGW(string coords)
        {
            // coords is forwarded as one string to MaintainTaskMng.BDChangeGW.
            MaintainTaskMng iisEngine = new MaintainTaskMng();
            return iisEngine.BDChangeGW(coords);
        }

        /// <summary>
        /// 查重油计划优先级区域列表
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public CityServer.Lawer.Results<string> GetPriorAreaList()
        {
            // Returns MyPlan.GetPriorAreaList's string list unchanged.
            return MyPlan.GetPriorAreaList();
        }
        

        /// <summary>
        /// 获取巡检图层
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public CityServer.Lawer.Results<string> GetPatrolLayerName()
        {
            // Preset to success with an empty message, so an empty or failed query still reports
            // 0000.
            CityServer.Lawer.Results<string> rz = new CityServer.Lawer.Results<string>();
            rz.say.errMsg = "";
            rz.say.statusCode = "0000";

            // Selects distinct, non-empty layer names configured for the 巡检反馈 node of the 巡检流程
            // workflow, excluding rows whose 是否删除 is 1; a NULL 是否删除 counts as not deleted.
            string sql = @"select distinct [图层名称] from [工单设备反馈配置表]
                           where ([是否删除]=0 or [是否删除] is null) 
                           and [流程名称] = '巡检流程' and[节点名称] = '巡检反馈'
                           and 图层名称 is not null and 图层名称<>''";
            DataTable dtCheck = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);
            // A null table returns the empty list with 0000.
            if (dtCheck == null)
            {
                return rz;
            }
            foreach (DataRow dr in dtCheck.Rows)
            {
                // DBTool.ToString turns each cell into text before it is added.
                rz.getMe.Add(CityServer.Lawer.DBTool.ToString(dr["图层名称"]));
            }
            return rz;
        }



        /// <summary>
        /// 统计--主站上报-只看稽查单位合格计算方式增加上报合格率
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public CityServer.Lawer.Results<string> ReportCheckedOrAll(int pageIndex, int pageSize, String sortFields, String direction,
            String myUser, String type, String name, String regName, String filter, String cycleName, String dateFrom,
            String dateTo, String station, String description, String creator, String patroler, String checkState, String sqlWhere, String sysType, String isSend, string department
            , string idArr)
        {
            // Twenty-three values, ending with idArr, are forwarded positionally to
            // MyPlan.ReportCheckedOrAll.
            return MyPlan.ReportCheckedOrAll(pageIndex, pageSize, sortFields, direction, myUser, type, name, regName, filter,
                cycleName, dateFrom, dateTo, station, description, creator, patroler, checkState, sqlWhere, sysType, isSend, department
                , idArr);
        }

        /// <summary>
        /// 为支撑现场工作业务，重置计划时间表，该函数暂存，有问题查询！
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public String UpdatePatrolTaskAfterNowTime()
        {
            // Returns MyPlan's text result directly, not an envelope.
            return MyPlan.UpdatePatrolTaskAfterNowTime();
        }






        /// <summary>
        /// 获取机构列表
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log), Description("获取机构列表")]
        public CityServer.Lawer.Results<Departsinfo> GetDeparts()
        {
            // Static call, so no PatrolStatistic instance is created for this department list.
            return PatrolStatistic.GetDeparts();
        }



        /// <summary>
        /// 上下线记录
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log), Description("上下线记录")]
        public CityServer.Lawer.Results<LogTimeInfo> StatisticLog(String userid,String stime,String endtime)
        {
            // PatrolStatistic is instantiated per call, and the user ID and time strings go to
            // StaticLog unchanged.
            PatrolStatistic cls = new PatrolStatistic();
            return cls.StaticLog(userid,stime,endtime);
        }
        /// <summary>
        /// 导出时长统计
        /// </summary>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log), Description("导出有效在线时长")]
        public String Export2ExcelRealTimeLen3(String unit, String sttime, String endtime,String departID)
        {
            // Export of online time as text, returned directly without an envelope.
            PatrolStatistic cls = new PatrolStatistic();
            return cls.Export2ExcelRealTimeLen3(unit,sttime,endtime,departID);
        }


        /// <summary>
        /// 获得时长统计报表 
        /// </summary>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log), Description("获取有效在线时长统计分析")]
        public CityServer.Lawer.Results<StaticRealTime> StaticRealTimeLenByPer3(String unit, String sttime, String endtime, String departID)
        {
            // Per-person online time figures for a unit, period and department.
            PatrolStatistic cls = new PatrolStatistic();
            return cls.StaticRealTimeLenByPer3(unit, sttime, endtime,departID);
        }

        /// <summary>
        /// 计算时长求和
        /// * @param step 用来判断是计算有效时长还是计算里程的
        ///     * 1.自然上下线
        ///     * 2.离线上下线 
        ///     * 9.计算里程
        /// </summary>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log), Description("有效在线时长构成图")]
        public CityServer.Lawer.Results<StaticParameter> StaticRealTimeLenSum3(String unit, String sttime, String endtime, int step,String departID)
        {
            PatrolStatistic cls = new PatrolStatistic();
            return cls.StaticRealTimeLenSum3(unit, sttime, endtime, 1,departID);
        }

        /// <summary>
        /// 获得巡检里程统计报表 
        /// </summary>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log), Description("获取巡检里程统计分析")]
        public CityServer.Lawer.Results<StaticRealMil> StaticRealMilByPer3(String unit, String stime, String endtime, String departID)
        {
            // Per-person mileage figures for a unit, period and department.
            PatrolStatistic cls = new PatrolStatistic();
            return cls.StaticRealMilByPer3(unit, stime, endtime,departID);
        }

        /// <summary>
        /// 计算巡检里程
        /// </summary>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log), Description("巡检里程构成图")]
        public CityServer.Lawer.Results<StaticParameter> StaticRealMilSum3(String unit, String stime, String endtime, int step,String departID)
        {
            // step and departID are forwarded in order to StaticRealMilSum3.
            PatrolStatistic cls = new PatrolStatistic();
            return cls.StaticRealMilSum3(unit, stime, endtime, step,departID);
        }

        /// <summary>
        /// 导出巡检里程
        /// </summary>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log), Description("导出巡检里程")]
        public String Export2ExcelRealMil3(String unit, String stime, String endtime,String departID)
        {
            // Mileage export returned as text, without an envelope.
            PatrolStatistic cls = new PatrolStatistic();
            return cls.Export2ExcelRealMil3(unit, stime, endtime,departID);
        }

        /// <summary>
        /// 专业管理部门为巡线任务写入GIS记录
        /// </summary>
        /// <returns></returns>
        [OperationContract, WebGet, CityOperationInterceptor(InterceptionType.Log)]
        public Robot.StatusEx GisPropertyUpdateForFailMedia(String caseNo,string time, string oper)
        {
            // time and oper are forwarded as strings to MyPlan.GisPropertyUpdateForFailMedia,
            // whose StatusEx is returned unchanged.
            return MyPlan.GisPropertyUpdateForFailMedia(caseNo,time,oper);
        }
    }
}
