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
    public class DeviceMaintanceUtils
    {
        /// <summary>
        /// The trace fences of upkeep tasks given by their IDs (CIV_TRACE_FENCE, the fences 181 makes for its patrol tasks
        /// and 009 stops for the upkeep tasks done): one for each undertaker (养护人ID) of each task, its area that of the
        /// task's device (设备养护区域表's 区域坐标 of the device's 区域名称 in the task's business), each once; a task whose
        /// device is in no area gets none. Failures are only logged, as 181's are.
        /// </summary>
        public static void CreateMaintanceTraceFence(string taskIds, string taskTable, string accountTable)
        {
            string errMsg;
            List<long> ids = (taskIds ?? "").Split(',').Select(a => { long id; return long.TryParse(a.Trim(), out id) ? id : 0; }).Where(id => id > 0).ToList();
            if (ids.Count == 0 || !DatabaseHelper.Instance.ExistTable("CIV_TRACE_FENCE", out errMsg) || !DatabaseHelper.Instance.ExistColumn(accountTable, "区域名称", out errMsg))
            {
                return;
            }
            DataTable tasks = DatabaseHelper.Instance.ExecuteDataTable("select t.任务编号, t.养护人ID, a.区域坐标 from " + taskTable + " t join " + accountTable + " d on d.ID = t.计划ID " +
                "join 设备养护区域表 a on a.区域名称 = d.区域名称 and a.业务名称 = t.业务名称 where t.ID in (" + string.Join(",", ids) + ")", out errMsg);
            if (tasks == null)
            {
                CityServer.LogManager.Logger.Append(DateTime.Now, "生成电子围栏", "CreateMaintanceTraceFence", 1, "电子围栏生成失败", "失败原因：" + errMsg + "；", DBTool.GetClientIP());
                return;
            }
            foreach (DataRow row in tasks.Rows)
            {
                foreach (string user in DBTool.ToString(row["养护人ID"]).Split(','))
                {
                    long userID;
                    if (!long.TryParse(user.Trim(), out userID) || string.IsNullOrWhiteSpace(DBTool.ToString(row["区域坐标"])))
                    {
                        continue;
                    }
                    DatabaseHelper.Instance.ExecuteNonQuery("insert into CIV_TRACE_FENCE (任务编号, 区域坐标, 用户ID, 是否执行, 是否删除) select @Code, @Area, @User, 1, 0 " +
                        "where not exists (select 1 from CIV_TRACE_FENCE where 任务编号 = @Code and 用户ID = @User)", out errMsg,
                        DbPara.New("Code", DBTool.ToString(row["任务编号"])), DbPara.New("Area", DBTool.ToString(row["区域坐标"])), DbPara.New("User", userID));
                }
            }
        }
    }
}
