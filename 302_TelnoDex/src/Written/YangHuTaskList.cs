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
    public class YangHuTaskList
    {
        public static ResultTableData<ScheduleTask> FetchYHTaskList(string bizName, int userID, string position, string condition, string taskType, int pageSize, int pageIndex, string sort, string whereStr, string dateFrom, string dateTo = "", string accountFilterFields = "") => throw Pending.Of("YangHuTaskList.FetchYHTaskList");
        public static ResultData<CareTaskInfo> FetchYHTaskByGisCode(string bizName, string userID, string gisCode) => throw Pending.Of("YangHuTaskList.FetchYHTaskByGisCode");
        public static ResultData<string> FetchYHBizNames() => throw Pending.Of("YangHuTaskList.FetchYHBizNames");
        public static string FetchYHPositionList(string bizName, int userID, string taskType, string dateFrom, string dateTo) => throw Pending.Of("YangHuTaskList.FetchYHPositionList");
    }
}
