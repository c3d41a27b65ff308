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
        public static ResultWithoutData DelayTask(string bizName, string caseNo, string time, string reason, string man) => throw Pending.Of("YangHuTaskOper.DelayTask");
        public static ResultWithoutData RollbackTask(string bizName, string caseNo, string time, string reason, string man) => throw Pending.Of("YangHuTaskOper.RollbackTask");
    }
}
