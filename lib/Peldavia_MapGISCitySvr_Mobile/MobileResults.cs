using System.Runtime.Serialization;

namespace Peldavia_MapGISCitySvr_Mobile
{
    // The mobile service's data, which no part holds: written from what 259's plug-in reads and fills
    // (and 100's leak sync, which hands an EventDetail to the mobile service).

    /// <summary>A reported event: where it is (road, position), what it is, the device it is on (its layer and id) and its pictures.</summary>
    [DataContract]
    public class EventDetail
    {
        [DataMember]
        public string roadname { get; set; }
        [DataMember]
        public string eventcontent { get; set; }
        [DataMember]
        public string position { get; set; }
        [DataMember]
        public string pipeID0 { get; set; }
        [DataMember]
        public string tableName { get; set; }
        [DataMember]
        public byte[][] firstPics { get; set; }
    }

    /// <summary>An item of a feedback or form: its name, its type ("0" text, else a picture) and its value.</summary>
    [DataContract]
    public class FeedItem
    {
        public FeedItem()
        {
            Name = "";
            Type = "";
            Value = "";
        }

        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Type { get; set; }
        [DataMember]
        public string Value { get; set; }
    }

    /// <summary>A check of a landmark (FastSlowRecords): its circle number, axis, start time and checker.</summary>
    [DataContract]
    public class FastSlowCheckInfo
    {
        [DataMember]
        public int CircleNo { get; set; }
        [DataMember]
        public string Axis { get; set; }
        [DataMember]
        public string StartTime { get; set; }
        [DataMember]
        public string Checker { get; set; }
    }

    /// <summary>The outcome of a position report: kept, not kept, failed.</summary>
    public enum ErrorMsg
    {
        OneError,
        TwoError,
        ThreeError
    }

    /// <summary>A call's success and its message; failure with no message until set.</summary>
    [DataContract]
    public class Rnt
    {
        public Rnt()
        {
            IsSuccess = false;
            Msg = "";
        }

        [DataMember]
        public bool IsSuccess { get; set; }
        [DataMember]
        public string Msg { get; set; }
    }

    /// <summary>The numbers of a patroller's new messages, plans, tasks, valve tasks, jobs and repair tasks.</summary>
    [DataContract]
    public class GetCurrMsgResult
    {
        public GetCurrMsgResult()
        {
            rnt = new Rnt();
        }

        [DataMember]
        public Rnt rnt { get; set; }
        [DataMember]
        public int newShortMessageCount { get; set; }
        [DataMember]
        public int newMyPlanCount { get; set; }
        [DataMember]
        public int newOwnTaskCount { get; set; }
        [DataMember]
        public int newOwnValveCount { get; set; }
        [DataMember]
        public int newOwnJobCount { get; set; }
        [DataMember]
        public int newMyRepairTaskCount { get; set; }
    }

    /// <summary>GetCurrMsgResult with the pipe and point patrol plans and the project notices.</summary>
    [DataContract]
    public class GetCurrMsgResult_SX : GetCurrMsgResult
    {
        [DataMember]
        public int PipeAndPointNum { get; set; }
        [DataMember]
        public int newSZGCNoteCount { get; set; }
    }

    /// <summary>A reported event's record: its source, time, description, address, reporter, case, position and pictures.</summary>
    [DataContract]
    public class FlowReportInfo
    {
        [DataMember]
        public string EventSource { get; set; }
        [DataMember]
        public string ReportTime { get; set; }
        [DataMember]
        public string EventDesc { get; set; }
        [DataMember]
        public string EventAddr { get; set; }
        [DataMember]
        public string Reporter { get; set; }
        [DataMember]
        public int ReporterId { get; set; }
        [DataMember]
        public string CaseNo { get; set; }
        [DataMember]
        public string Position { get; set; }
        [DataMember]
        public string ImageNames { get; set; }
    }

    /// <summary>A patrol plan table of PTMTTBL: its name, alias, whether it needs feedback and its area type.</summary>
    [DataContract]
    public class PatrolNameModel
    {
        [DataMember]
        public string PlanName { get; set; }
        [DataMember]
        public string PlanAlias { get; set; }
        [DataMember]
        public int IsFeedback { get; set; }
        [DataMember]
        public string PlanType { get; set; }
    }

    /// <summary>A call's status code ("0000" done) and its message.</summary>
    [DataContract]
    public class Status
    {
        [DataMember]
        public string StatusCode { get; set; }
        [DataMember]
        public string Message { get; set; }
    }
}
