using System.Collections.Generic;
using System.Net;
using System.ServiceModel.Web;
using CityServer.GeneralPorject.Model;
using CityServer.Lawer;
using TelnoDex;
using Peldavia.MapGISCitySvr.NewPatrol;
using Status = CityServer.Lawer.Status;

namespace CityServer.GeneralPorject.DAL.诸暨
{
    /// <summary>
    /// The alarm devices' binding and alarms (by IMEI), which 026's service calls and no file holds: no file shows the
    /// alarm platform's requests or the tables its alarms are kept in, so each answers 501 Not Implemented.
    /// </summary>
    public class AlarmOper
    {
        public Status BindDevice(string IMEI) { throw new WebFaultException(HttpStatusCode.NotImplemented); }
        public Status UnbindDevice(string IMEI) { throw new WebFaultException(HttpStatusCode.NotImplemented); }
        public Status SyncHisAlarm() { throw new WebFaultException(HttpStatusCode.NotImplemented); }
        public Results<AlarmData> GetRealTimeAlarm() { throw new WebFaultException(HttpStatusCode.NotImplemented); }
    }

    /// <summary>
    /// The upload of a CL data file, which 026's service calls and no file holds: no file shows the file's layout or
    /// where its data go, so it answers 501 Not Implemented.
    /// </summary>
    public class DataOper
    {
        public string UploadCLData(string filePath) { throw new WebFaultException(HttpStatusCode.NotImplemented); }
    }

    /// <summary>
    /// The devices' maintenance jobs (the CZ task's creation, a device's feedback, the accounts' list), which 026's
    /// service calls and no file holds: no file shows the tables and columns of the CZ task, so it answers 501 Not
    /// Implemented. A task's feedback is 053's device feedback on the task's device, found as 026's
    /// GetFeedbackSchemaByDeviceId finds it; the accounts' list is 053's ledger list (the same values, in the same order).
    /// </summary>
    public class EquipOper
    {
        public string CreateCZTask() { throw new WebFaultException(HttpStatusCode.NotImplemented); }
        public Status DeviceFeedback(FlowNodeMeta flowNodeMeta, string userID, string taskNo)
        {
            string deviceId = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 A.设备ID from 设备管理_养护任务设备点表 A join 设备管理_养护任务表 B on A.任务ID = B.ID where B.任务编号 = @taskNo", DbPara.New("taskNo", taskNo ?? "")));
            return new CityServer.Maintenance.REST().DeviceFeedback(flowNodeMeta, userID, "", deviceId, taskNo).say;
        }
        public string GetAccountListZJ(string fault, string sys, bool all, string startTime, string endTime, string startTimeBF, string endTimeBF, string status, string station, string dept, string info, string groupValue, int pageIndex, int pageSize, string fj, string userName, string sortFields, string direction, out int totalRcdNum, out string statusCode, out string errMsg)
        {
            return new CityServer.Maintenance.AccountOper().GetAccountList(fault, sys, all, startTime, endTime, startTimeBF, endTimeBF, status, station, dept, info, groupValue, pageIndex, pageSize, fj, userName, sortFields, direction, out totalRcdNum, out statusCode, out errMsg);
        }
    }

    /// <summary>
    /// The case overview box with its export, and the repair orders' statistics by type and source, which 026's
    /// service calls and no file holds. The box takes 302's case overview's values and answers its CaseItem, so it is
    /// 302's; no file shows which flow tables and columns the others read, so each answers 501 Not Implemented.
    /// </summary>
    public class CaseOper
    {
        public List<CaseItem> GetCaseOverviewBoxWithPaging(int pageSize, int pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userId, string reporDateFrom, string reporDateTo, out int totalRcdNum, out string statusCode, out string errMsg)
        {
            return new EventManageOper().GetCaseOverviewBoxWithPaging(pageSize, pageIndex, sortFields, direction, sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName, caseState, userId, reporDateFrom, reporDateTo, out totalRcdNum, out statusCode, out errMsg);
        }
        public List<string> ExportCaseOverViewData(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string reporDateFrom, string reporDateTo, string flowName, string flowNodeName, string caseState, string userId, out string statusCode, out string errMsg) { throw new WebFaultException(HttpStatusCode.NotImplemented); }
        public Results<string> GetRepairOrderStatisticOfGalreMex(string startTime, string endTime, string state) { throw new WebFaultException(HttpStatusCode.NotImplemented); }
        public Results<string> GetRepairTypeOfGalreMex(string startTime, string endTime, string state, string source) { throw new WebFaultException(HttpStatusCode.NotImplemented); }
        public string GetRepairSourceOfGalreMex(string tableName, string fieldName) { throw new WebFaultException(HttpStatusCode.NotImplemented); }
    }
}
