/*
 * Implements the mobile-business REST service by forwarding calls to helper classes for plans and
 * task state, doing cases, patrol feedback, pending-message counts, repair tasks, configuration
 * reads and trace-based arrival checks. Most methods build a fresh helper per request, and the
 * class has no fields, so nothing is kept between calls. Some methods return the helper's result
 * object, while others serialize it to a JSON string. GetBurstDisplayFields is the one method with
 * its own logic: it reads burst-analysis display settings straight from the database.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.ServiceModel.Web;
using System.Data.SqlClient;
using Robot;
using CityServer.Lawer;
using VelroMex.Code.Entity.MyPlan;
using VelroMex.Code.Module;
using VelroMex.Code.Entity;
using VelroMex.Code.Entity.FlowCase;

namespace VelroMex.Code.Common
{
    public class MobileBusinessREST : IMobileBusinessREST
    {
        #region 任务派遣

        public ResultData<PatrolTask> GetPlan(int userID)
        {
            MyPlanList mpl = new MyPlanList();
            return mpl.GetPlan(userID);
        }

        public ResultWithoutData SetTaskRead(string TaskID)
        {
            MyPlanState mps = new MyPlanState();
            return mps.SetTaskRead(TaskID);
        }

        public ResultData<int> GetTaskNum(string UserID)
        {
            MyPlanState mps = new MyPlanState();
            return mps.GetTaskNum(UserID);
        }

        public ResultWithoutData ReportArrived(int TaskID, int Index)
        {
            MyPlanState mps = new MyPlanState();
            return mps.ReportArrived(TaskID, Index);
        }

        #endregion

        #region 我的工单

        public ResultData<DoingCase> GetDoingCase(int userID, int planID)
        {
            FlowCaseManager manager = new FlowCaseManager();
            return manager.GetDoingCase(userID, planID);
        }
        #endregion

        #region 巡检反馈

        public ResultData<Entity.FeedBack.FeedBackItem> GetFbGroupByType(string PatrolTypeList)
        {
            MyPlanFeedback mpf = new MyPlanFeedback();
            return mpf.GetFbGroupByType(PatrolTypeList);
        }

        public ResultWithoutData FeedBack(List<Entity.FeedBack.FeedItem> items)
        {
            MyPlanFeedback mpf = new MyPlanFeedback();
            return mpf.FeedBack(items);
        }
        #endregion

        #region app8.0代办消息通知界面
        public GetCurrMsgResult GetMyCurrMsg(int userID, string flowid, string casenos)
        {
            ModuleCount mc = new ModuleCount();
            return mc.GetMyCurrMsg(userID, flowid, casenos);
        }
        public ResultData<TipMessage> GetTipMessage(int userID, string flowid, string casenos)
        {
            ModuleCount mc = new ModuleCount();
            return mc.GetTipMessage(userID, flowid, casenos);
        }
        #endregion

        #region 我的维修任务

        /// <summary>
        /// The helper's result is turned into a JSON string here, so the caller receives text
        /// rather than a typed result. ReportRepairTask below returns the helper's string
        /// unchanged.
        /// </summary>
        public string GetRepairTask(int userID)
        {
            MyRepairTask mrt = new MyRepairTask();
            return ConvertToJson.ToJson(mrt.GetRepairTask(userID));
        }

        public string GetRepairTaskDetail(string type, int TaskID, int userId, string position, int orderId)
        {
            MyRepairTask mrt = new MyRepairTask();
            return ConvertToJson.ToJson(mrt.GetRepairTaskDetail(type, TaskID, userId, position, orderId));
        }

        public string ReportRepairTask(int taskID, int userId, string picName, string description, int nodeType, string position, string Depth, string Diameter, string Material, string AddrDes)
        {
            MyRepairTask mrt = new MyRepairTask();
            return mrt.ReportRepairTask(taskID, userId, picName, description, nodeType, position, Depth, Diameter, Material, AddrDes);
        }
        #endregion

        #region 巡检任务反馈
        public string GetTaskState(int userID)
        {
            MyPlanList mpl = new MyPlanList();
            return ConvertToJson.ToJson(mpl.GetTaskState(userID));
        }
        #endregion

        #region 讨论反馈
        /// <summary>
        /// Shares its work with FeedBack above, because both call MyPlanFeedback.FeedBack with the
        /// same list. A change to that helper affects both routes.
        /// </summary>
        public ResultWithoutData UploadFeedItems(List<Entity.FeedBack.FeedItem> items)
        {
            MyPlanFeedback mpf = new MyPlanFeedback();
            return mpf.FeedBack(items);
        }
        #endregion

        #region 暴管分析
        public ResultWithoutData GetPipeBrokenConfig()
        {
            // Unlike its neighbours, this calls a static reader and needs no helper instance.
            return ConfigReadUtil.GetPipeBrokenConfig();
        }
        #endregion

        #region 巡检
        /// <summary>
        /// 扫描轨迹表
        /// </summary>
        public ResultData<string> CheckByTrace(string day)
        {
            // Delegates to a new TaskArriveChecker and passes the day string through unparsed.
            return new TaskArriveChecker().CheckByTrace(day);
        }
        /// <summary>
        /// 根据任务ID，开始时间，结束时间判断是否已达到
        /// </summary>
        public ResultWithoutData CheckOneTask(int taskID, string start, string end)
        {
            return new TaskArriveChecker().CheckOneTask(taskID, start, end);
        }

        #endregion

        #region 爆管

        /// <summary>
        /// Returns the display-field rows for one burst-analysis kind. Every failure, from bad
        /// input to a database error, is caught and reported as ResultCode -100 with the exception
        /// message; success is ResultCode 200.
        /// </summary>
        public ResultData<BurstDisplayFieldConfig> GetBurstDisplayFields(string burstType)
        {
            ResultData<BurstDisplayFieldConfig> response = new ResultData<BurstDisplayFieldConfig>();
            try
            {
                // Null, empty or whitespace-only input is rejected before ToLower, which would
                // otherwise throw on null.
                if (string.IsNullOrWhiteSpace(burstType))
                {
                    throw new Exception("参数不能为空");
                }
                // Lowering makes matching case-insensitive. For example, "GAS" becomes "gas" and
                // maps to the gas burst name, and "Pipe" maps to the plain one. Anything else,
                // such as "water", ends with ResultCode -100 and the unknown-type message.
                burstType = burstType.ToLower();
                string burstName;
                if (burstType.Equals("gas"))
                {
                    burstName = "燃气爆管分析";
                }
                else if (burstType.Equals("pipe"))
                {
                    burstName = "爆管分析";
                }
                else
                {
                    throw new Exception("未知类型："+burstType);
                }
                string tableExistMsg;
                // Checking for the table first gives a specific message when the configuration
                // table is absent, instead of a raw query error.
                bool existTable = DatabaseHelper.Instance.ExistTable("BURST_ANALYZE_DISPLAY_CONFIG", out tableExistMsg);
                if (!existTable)
                {
                    throw new Exception("爆管分析展示配置不存在");
                }
                // Only one of the two fixed burst names above can reach this query, never the
                // caller's raw text.
                string strSql= string.Format("SELECT * FROM BURST_ANALYZE_DISPLAY_CONFIG WHERE BurstType = '{0}'", burstName);
                string readMsg;
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, out readMsg);
                // The helper reports read errors through readMsg. Any non-empty message is turned
                // into an exception so that it lands in the catch below.
                if(!string.IsNullOrEmpty(readMsg))
                {
                    throw new Exception(readMsg);
                }
                // With no matching rows the loop does nothing, and the response still succeeds
                // with an empty DataList.
                foreach (DataRow row in dt.Rows)
                {
                    BurstDisplayFieldConfig burstDisplayFieldConfig = new BurstDisplayFieldConfig();

                    burstDisplayFieldConfig.ID = DBTool.ToInt(row["ID"]);
                    burstDisplayFieldConfig.BurstType = Convert.ToString(row["BurstType"]);
                    burstDisplayFieldConfig.FeatureMetaTypeName = Convert.ToString(row["FeatureMetaTypeName"]);
                    burstDisplayFieldConfig.LayerName = Convert.ToString(row["LayerName"]);
                    burstDisplayFieldConfig.DisplayFields = Convert.ToString(row["DisplayFields"]);
                    burstDisplayFieldConfig.MobileDisplayFields = Convert.ToString(row["MobileDisplayFields"]);
                    response.DataList.Add(burstDisplayFieldConfig);

                }
                response.ResultCode = 200;
                response.ResultMessage = "";
            }
            catch (Exception ex)
            {
                response.ResultCode = -100;
                response.ResultMessage = ex.Message;
            }
            return response;
        }

        #endregion
    }
}
