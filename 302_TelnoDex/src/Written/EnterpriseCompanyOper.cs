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
    public class EnterpriseCompanyOper
    {
        public List<EquipmentsMaintenanceModel> EquipmentsMaintenance(string dateFrom, string dateTo, string equipmentType, out string statusCode, out string message) => throw Pending.Of("EnterpriseCompanyOper.EquipmentsMaintenance");
        public List<string> ExportEquipmentsMaintenance(string dateFrom, string dateTo, string equipmentType, out string statusCode, out string message) => throw Pending.Of("EnterpriseCompanyOper.ExportEquipmentsMaintenance");
        public List<HiddenDangerModel> GetHiddenDangerinfo(string dateFrom, string dateTo, string arg2, out string statusCode, out string message) => throw Pending.Of("EnterpriseCompanyOper.GetHiddenDangerinfo");
        public List<string> ExportHiddenDangerinfo(string dateFrom, string dateTo, out string statusCode, out string message) => throw Pending.Of("EnterpriseCompanyOper.ExportHiddenDangerinfo");
        public List<GroupCompanyModel> EnterpriseRepairRemoveChangeinfo(string dateFrom, string dateTo, string station, string eventName, string userID, out string statusCode, out string errMsg) => throw Pending.Of("EnterpriseCompanyOper.EnterpriseRepairRemoveChangeinfo");
        public List<string> ExportEnterpriseRepairRemoveChangeinfo(string dateFrom, string dateTo, string station, string eventName, string userID, out string statusCode, out string errMsg) => throw Pending.Of("EnterpriseCompanyOper.ExportEnterpriseRepairRemoveChangeinfo");
        public List<StaticEventReportModel> GetEnterpriseEventReportList(string dateFrom, string dateTo, string station, out string statusCode, out string errMsg) => throw Pending.Of("EnterpriseCompanyOper.GetEnterpriseEventReportList");
        public List<string> ExportEnterpriseEventReportList(string dateFrom, string dateTo, string station, out string statusCode, out string errMsg) => throw Pending.Of("EnterpriseCompanyOper.ExportEnterpriseEventReportList");
        public List<StaticCaseReportModel> GetEnterpriseCaseReportList(string dateFrom, string dateTo, string station, out string statusCode, out string errMsg) => throw Pending.Of("EnterpriseCompanyOper.GetEnterpriseCaseReportList");
        public List<string> ExportEnterpriseCaseReportList(string dateFrom, string dateTo, string station, out string statusCode, out string errMsg) => throw Pending.Of("EnterpriseCompanyOper.ExportEnterpriseCaseReportList");
    }
}
