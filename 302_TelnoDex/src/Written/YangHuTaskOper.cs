using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using CityServer.Lawer;
using MelveTec.WorkFlowDotNet.Utility;
using Robot;
using DbPara = Robot.DbPara;
using DBTool = CityServer.Lawer.DBTool;
using TelnoDex.Model.EventManage;
using TelnoDex.Model.WorkFlow.FlowMark;

namespace TelnoDex
{
    public class YangHuTaskOper
    {
        public static ResultData<int> FetchYangHuTaskOpers(string bizName) => throw Pending.Of("YangHuTaskOper.FetchYangHuTaskOpers");
        public static ResultWithoutData DelayStopGasForTask(string bizName, string caseNo, string time, string reason, string man) => throw Pending.Of("YangHuTaskOper.DelayStopGasForTask");
        /// <summary>
        /// A maintenance task (its 任务编号) delayed to the time given, with the reason and the person, in
        /// the columns of the business's task table that 064's case manager makes for them (延期时间,
        /// 延期原因, 延期人); only where the business's 设备养护配置表 row allows delays (能否延期 1).
        /// </summary>
        public static ResultWithoutData DelayTask(string bizName, string caseNo, string time, string reason, string man)
        {
            ResultWithoutData result = new ResultWithoutData();
            string taskTable = YangHuTaskTable(bizName, "能否延期", "该业务的养护任务不能延期", result);
            if (taskTable == null)
            {
                return result;
            }
            return YangHuTaskUpdate(string.Format("update {0} set 延期时间 = @time, 延期原因 = @reason, 延期人 = @man where 任务编号 = @caseNo", taskTable), caseNo, time, reason, man, result);
        }

        /// <summary>
        /// A maintenance task (its 任务编号) sent back (退单) at the time given, with the reason and the
        /// person (064's 退单时间, 退单原因, 退单人): its state 退单, done at that time (181's reports count
        /// the tasks 退单 among those done, 是否完成 1, by their 完成时间); only where the business's
        /// 设备养护配置表 row allows it (能否退单 1).
        /// </summary>
        public static ResultWithoutData RollbackTask(string bizName, string caseNo, string time, string reason, string man)
        {
            ResultWithoutData result = new ResultWithoutData();
            string taskTable = YangHuTaskTable(bizName, "能否退单", "该业务的养护任务不能退单", result);
            if (taskTable == null)
            {
                return result;
            }
            return YangHuTaskUpdate(string.Format("update {0} set 审核状态 = '退单', 是否完成 = 1, 完成时间 = @time, 退单时间 = @time, 退单原因 = @reason, 退单人 = @man where 任务编号 = @caseNo", taskTable), caseNo, time, reason, man, result);
        }

        /// <summary>
        /// The business's task table (设备养护配置表.设备任务表) when its flag column is 1; else null, with
        /// why in the result.
        /// </summary>
        private static string YangHuTaskTable(string bizName, string flagColumn, string refused, ResultWithoutData result)
        {
            string errMsg;
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select 设备任务表, " + flagColumn + " from 设备养护配置表 where 业务名称 = @bizName", out errMsg, DbParam.New("bizName", bizName ?? ""));
            if (dt == null || errMsg != "" || dt.Rows.Count == 0 || string.IsNullOrWhiteSpace(DBTool.ToString(dt.Rows[0]["设备任务表"])))
            {
                result.ResultMessage = "没有配置该业务的设备任务表" + errMsg;
                return null;
            }
            if (DBTool.ToInt(dt.Rows[0][flagColumn]) != 1)
            {
                result.ResultMessage = refused;
                return null;
            }
            return DBTool.ToString(dt.Rows[0]["设备任务表"]);
        }

        private static ResultWithoutData YangHuTaskUpdate(string sql, string caseNo, string time, string reason, string man, ResultWithoutData result)
        {
            string errMsg;
            int count = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg, DbParam.New("time", time ?? ""), DbParam.New("reason", reason ?? ""), DbParam.New("man", man ?? ""), DbParam.New("caseNo", caseNo ?? ""));
            if (errMsg != "")
            {
                result.ResultMessage = errMsg;
                return result;
            }
            if (count < 1)
            {
                result.ResultMessage = "没有该任务";
                return result;
            }
            return result.Success();
        }
    }
}
