/*
 * Declares the plug-in contract that does the real patrol and maintenance data work behind the web
 * service. Most operations take the connection text as their first argument, ConnMsg. The service
 * layer reads that text from configuration and passes it in on every call. The remaining
 * operations receive only business keys: the hotline insert and the valve-operation, flow,
 * department and user-case lookups. The service layer gets an implementation through
 * AssemblyTool.IPlugInstance and makes one call on it per request.
 */
using Peldavia.MapGISCitySvr.Lawer.Base;
using System;
using System.Collections.Generic;
using System.Data;

namespace Peldavia.MapGISCitySvr.PatrolMaintain
{
    /// <summary>
    /// 巡检维护服务工厂接口
    /// </summary>
    public interface IPatrolMaintainFactory : IServiceFactory, ICloneable
    {
        InsertRnt InsertEspecialArea(string ConnMsg, string EVENT_ID, string AreaType, string AreaWorkType, string EArea_name, string EArea_DESC, string EAreaRange, string GEOMType,
string CHECKER_ID, string CHECKER_NAME);
        Rnt UpdateEspecialArea(string ConnMsg, string EAreaID, string EVENT_ID, string AreaType, string AreaWorkType, string EArea_name, string EArea_DESC, string EAreaRange, string GEOMType,
        string CHECKER_ID);
        Rnt DelEspecialArea(string ConnMsg, string EAreaID);
        EspecialArea GetEspecialArea(string ConnMsg, string EAreaID, string EAreaNAME, string AreaType, string StartTime, string EndTime);
        pEventlist GetpEventlist(string ConnMsg, string ID, string TIME, string unit);
        EventSource GetEventSource(string ConnMsg);
        EventType GetETypeBySource(string ConnMsg, string ESource);
        EventDescList GetEDescBySource(string ConnMsg, string ESource, string Sidlist, string STTime, string ENDTime, string ReporterID, string TableName = "", string DisplayFields = "", string DisplayName = "");
        InsertRnt InsertValvetemp(string ConnMsg, string text);
        string GetValveInfoByEventID(string ConnMsg, string EventID);
        System.Data.DataTable GetMaintainEvent(string ConnMsg, string SelectInfo);
        System.Data.DataTable GetTemFmByID(string ConnMsg, string fmid);
        System.Data.DataTable GetMaintainHistory(string ConnMsg, string EquipID);
        List<Dictionary<string, string>> GetLouDianEvent(string ConnMsg, string stime, string etime);
        /// <summary>
        /// The TableName and KeyField defaults apply only when a caller compiled against this
        /// interface leaves them out. No ConnMsg is passed, so the caller does not choose the data
        /// source this insert writes to.
        /// </summary>
        int InsertHotline(string KeyValue, string Position,
                string TableName = "SZ_EVENTEXPAND", string KeyField = "信息编号");

        /// <summary>
        /// This operation and the four lookups after it take no ConnMsg either; the service layer
        /// forwards only the identifiers it receives.
        /// </summary>
        ValveOperateResult GetValveOperateRecords(string operateIDs);
        GetFlowInfoResult GetFlowInfo(string FlowCode);
        GetDeptInfoResult GetDeptInfo(string DeptID);
        GetUserCaseInfoResult GetUserCseInfo(string FlowID);
        GetUserCaseInfoResult GetUserCseInfo(string FlowID, string ActivityID, string STime, string ETime);
    }
}
