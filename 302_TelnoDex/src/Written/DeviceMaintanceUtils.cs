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
        public static void CreateMaintanceTraceFence(string arg0, string taskTable, string accountTable) => throw Pending.Of("DeviceMaintanceUtils.CreateMaintanceTraceFence");
    }
}
