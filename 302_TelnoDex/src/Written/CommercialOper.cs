/*
 * Declares operations on a business's account table and its units: adding, editing and deleting a
 * unit, setting up and syncing the table, and a step after an event's state changes.
 */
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

namespace TelnoDex.DAL.Xa
{
    public class CommercialOper
    {
        /// <summary>
        /// Each member's body throws what Pending.Of builds from that member's own qualified name,
        /// e.g. "CommercialOper.DeleteUnit", so none returns a value.
        /// </summary>
        public string DeleteUnit(string bizAccountTable, string deviceID) => throw Pending.Of("CommercialOper.DeleteUnit");
        public string InitCommericalTable(string bizName, string arg1, string arg2) => throw Pending.Of("CommercialOper.InitCommericalTable");
        public void SyncCommericalTable(string bizName, string accountTable) => throw Pending.Of("CommercialOper.SyncCommericalTable");
        public string EditUnit(string bizAccountTable, string arg1) => throw Pending.Of("CommercialOper.EditUnit");
        public string AddUnit(string bizAccountTable, string newGUID) => throw Pending.Of("CommercialOper.AddUnit");
        public string AfterEditEventState(string eventCode) => throw Pending.Of("CommercialOper.AfterEditEventState");
    }
}
