using System.Collections.Generic;
using System.Data;
using System.Runtime.Serialization;
using Peldavia.MapGISCitySvr.Lawer.Base;
using TalreLia;

namespace Peldavia.MapGISCitySvr.SOLDANIAEmergency
{
    // The results and items of 306's operations that no part holds, written from their callers: their members are those
    // the part's classes set and read. Each result is a Rnt (312's: IsSuccess, Msg, sql), its lists from order 3, as the
    // part's own results are (CaseEmergencyRecordList, DepartListResult).

    /// <summary>The groups of the SMS address book with their people (MailManage.GetMailGroupData).</summary>
    [DataContract]
    public class MailGroupResult : Rnt
    {
        public MailGroupResult() { MailGroupList = new List<MailGroup>(); }
        [DataMember(Order = 3)]
        public List<MailGroup> MailGroupList { get; set; }
    }

    [DataContract]
    public class MailGroup
    {
        public MailGroup() { UserList = new List<MailUser>(); }
        [DataMember(Order = 1)] public string ID { get; set; }
        [DataMember(Order = 2)] public string GroupName { get; set; }
        [DataMember(Order = 3)] public List<MailUser> UserList { get; set; }
    }

    [DataContract]
    public class MailUser
    {
        [DataMember(Order = 1)] public string ID { get; set; }
        [DataMember(Order = 2)] public string Name { get; set; }
        [DataMember(Order = 3)] public string Sex { get; set; }
        [DataMember(Order = 4)] public string Phone { get; set; }
        [DataMember(Order = 5)] public string Email { get; set; }
        [DataMember(Order = 6)] public string Address { get; set; }
        [DataMember(Order = 7)] public string Unit { get; set; }
    }

    /// <summary>The gas cut-off SMS templates (停气短信模板).</summary>
    [DataContract]
    public class GasTemplateResult : Rnt
    {
        public GasTemplateResult() { TemplateList = new List<GasTemplate>(); }
        [DataMember(Order = 3)]
        public List<GasTemplate> TemplateList { get; set; }
    }

    [DataContract]
    public class GasTemplate
    {
        [DataMember(Order = 1)] public string ID { get; set; }
        [DataMember(Order = 2)] public string Name { get; set; }
        [DataMember(Order = 3)] public string Content { get; set; }
        [DataMember(Order = 4)] public int Level { get; set; }
        [DataMember(Order = 5)] public int IsEnable { get; set; }
    }

    /// <summary>The users' addresses picked by estate (小区), building (楼栋), unit (单元) and room (室号).</summary>
    [DataContract]
    public class UserAdressListResult : Rnt
    {
        public UserAdressListResult() { UserAdressList = new List<AdressInfo>(); }
        [DataMember(Order = 3)]
        public List<AdressInfo> UserAdressList { get; set; }
    }

    [DataContract]
    public class AdressInfo
    {
        [DataMember(Order = 1)] public string Xq { get; set; }
        [DataMember(Order = 2)] public string Ch { get; set; }
        [DataMember(Order = 3)] public string Dy { get; set; }
        [DataMember(Order = 4)] public string Sh { get; set; }
        [DataMember(Order = 5)] public string DisLbl { get; set; }
    }

    /// <summary>A page of the messages the SMS service sent.</summary>
    [DataContract]
    public class ResultSendNoteDataTable : Rnt
    {
        public ResultSendNoteDataTable() { List = new List<SendMailNote>(); }
        [DataMember(Order = 3)] public int Total { get; set; }
        [DataMember(Order = 4)] public int CurrentPage { get; set; }
        [DataMember(Order = 5)] public List<SendMailNote> List { get; set; }
    }

    [DataContract]
    public class SendMailNote
    {
        [DataMember(Order = 1)] public int ID { get; set; }
        [DataMember(Order = 2)] public string Mobile { get; set; }
        [DataMember(Order = 3)] public string Message { get; set; }
        [DataMember(Order = 4)] public string SendTime { get; set; }
        [DataMember(Order = 5)] public string Status { get; set; }
        [DataMember(Order = 6)] public string CodeType { get; set; }
        [DataMember(Order = 7)] public string SendBetch { get; set; }
    }

    /// <summary>A result holding a list of items (ResultBigUser and the exports' file names).</summary>
    public class ResultFlowData<T> : Rnt
    {
        public ResultFlowData() { DataList = new List<T>(); }
        public List<T> DataList { get; set; }
    }

    /// <summary>A page of cases as a table.</summary>
    [DataContract]
    public class ResultFlowDataTable : Rnt
    {
        [DataMember(Order = 3)] public int Total { get; set; }
        [DataMember(Order = 4)] public DataTable Data { get; set; }
    }

    /// <summary>A stage of a case's emergency handling (CaseEmergencyFlowRecord).</summary>
    [DataContract]
    public class OperateRecord
    {
    }

    /// <summary>The result of the gas accident analyses (SOLDANIAEmergencyService): the ids found in each group of the reply.</summary>
    [DataContract]
    public class AccidentForGasResult
    {
        public AccidentForGasResult() { ErrorMsg = ""; }
        public AccidentForGasResult(string errorMsg) { ErrorMsg = errorMsg; }
        [DataMember(Order = 0, Name = "identify")] public string IdentifyResult { get; set; }
        [DataMember(Order = 1, Name = "valve")] public string ValveResult { get; set; }
        [DataMember(Order = 2, Name = "auxValve")] public string AuxValveResult { get; set; }
        [DataMember(Order = 3, Name = "station")] public string StattionResult { get; set; }
        [DataMember(Order = 4, Name = "auxStation")] public string AuxStattionResult { get; set; }
        [DataMember(Order = 5, Name = "offStation")] public string OffStattionResult { get; set; }
        [DataMember(Order = 6, Name = "offUser")] public string OffUserResult { get; set; }
        [DataMember(Order = 7, Name = "offBigUser")] public string OffBigUserResult { get; set; }
        [DataMember(Order = 8, Name = "offLine")] public string OffLineResult { get; set; }
        [DataMember(Order = 9, Name = "offEffectDev")] public string OffEffectDev { get; set; }
        [DataMember(Order = 10, Name = "effectBigUser")] public string EffectBigUserResult { get; set; }
        [DataMember(Order = 11, Name = "effectUser")] public string EffectUserResult { get; set; }
        [DataMember(Order = 12, Name = "area")] public Polygon AreaPolygon { get; set; }
        [DataMember(Order = 13, Name = "errorMsg")] public string ErrorMsg { get; set; }
    }

    // The results and inputs of the operations that answer 501 (no file shows what they read or write): named by the
    // contract alone, without members.
    [DataContract] public class UserIdResult : Rnt { }
    [DataContract] public class QueryUserResult : Rnt { }
    [DataContract] public class HistoryCaseInfoResult : Rnt { }
    [DataContract] public class EventCaseDetailResult : Rnt { }
    [DataContract] public class FeedBackListResult : Rnt { }
    [DataContract] public class CaseSumUpDataResult : Rnt { }
    [DataContract] public class CaseSumUpData { }
    [DataContract] public class HotlineReportEvent { }
    [DataContract] public class TemporaryReportEvent { }

    /// <summary>A department's people (GetPatrolUserListByDepartID), 179's DepartUser as 179's result of that name holds them.</summary>
    [DataContract]
    public class DepartUserListResult : Rnt
    {
        [DataMember(Order = 3)]
        public List<MapgisCity_BRITENIX_Product.DepartUser> DepartUserList { get; set; }
    }
}
