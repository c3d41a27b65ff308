/*
 * Plain data holders for construction inspection detail, non-destructive testing detail and
 * inspection flow rows, with no logic beyond property storage and constructor defaults.
 * ConstructInspectDetailInfo and NDTDetailExInfo extend existing record types with child lists,
 * while ConstructInspectExInfo and ProjectInspectFlowInfo are flat records. Constructors only set
 * starting values, so a new object is usable before any caller fills it.
 */
using System.Collections.Generic;


/*
 * 巡检详细信息
 */

namespace ValsaTix
{
    /// <summary>
    /// Flat inspection record whose properties are all strings except the integer ID; with no
    /// constructor, every string property starts as null until assigned.
    /// </summary>
    public class ConstructInspectExInfo
    {
        public int ID { get; set; }
        public string ProjectID { get; set; }
        public string LaunchUnit { get; set; }
        public string LaunchUnitID { get; set; }
        public string LaunchMan { get; set; }
        public string LaunchManID { get; set; }
        public string LaunchTime { get; set; }
        public string CaseNo { get; set; }
        public string LaunchSource { get; set; }
        public string Process { get; set; }
        public string InspectLevel { get; set; }
        public string ContentInfo { get; set; }
        public string PlanAcceptanceTime { get; set; }
        public string RealAcceptanceTime { get; set; }
        public string Attachment { get; set; }
        public string IsSupervisorArrive { get; set; }
        public string IsWorkArrive { get; set; }
        public string IsLeaderArrive { get; set; }
        public string IsQualified { get; set; }
        public string Stage { get; set; }
        public string NextUserID { get; set; }
        public string Option { get; set; }
        public string FeedBackMan { get; set; }
        public string FeedBackManID { get; set; }
        public string FeedBackTime { get; set; }
        public string Image { get; set; }
        public string Record { get; set; }
        public string Result { get; set; }
        public string Description { get; set; }
        public string Position { get; set; }
        public string FeedBackOpinion { get; set; }
    }

    /// <summary>
    /// 施工巡检
    /// </summary>
    public class ConstructInspectDetailInfo:ConstructInspectInfo
    {
        public ConstructInspectDetailInfo()
        {
            // The list is created here so a new detail object has an empty feedback list rather
            // than null; the public setter can still replace it or set it to null.
            FeedBackList=new List<ProjectFeedBackInfo>();
        }

        public List<ProjectFeedBackInfo> FeedBackList { get; set; }
    }

    /// <summary>
    /// 无损探伤
    /// </summary>
    public class NDTDetailExInfo : NDTInfo
    {
        public NDTDetailExInfo()
        {
            // Both lists start empty so callers can add weld records and welds to a new instance
            // without a null check; the setters can still swap them out.
            WeldRecordList = new List<NDTWeldRecordInfo>();
            WeldList = new List<NDTWeldInfo>();
        }

        public List<NDTWeldRecordInfo> WeldRecordList { get; set; }

        public List<NDTWeldInfo> WeldList { get; set; }
    }


    public class ProjectInspectFlowInfo
    {
        public ProjectInspectFlowInfo()
        {
            // A new flow row starts at level "1", which the WarnLevel doc comment lists as normal,
            // and IsQualified starts as an empty string instead of null.
            WarnLevel = "1";
            IsQualified = "";
        }
        public string ProjectID { get; set; }
        public string FlowName { get; set; }

        public string CaseNO { get; set; }

        public string LaunchMan { get; set; }

        public string LaunchTime { get; set; }

        public string ActiveNode { get; set; }

        public string DoingMan { get; set; }

        public string FinishTime { get; set; }

        /// <summary>
        /// 1,正常,2，预警，3，报警
        /// </summary>
        public string WarnLevel { get; set; }

        /// <summary>
        /// 合格情况
        /// </summary>
        public string IsQualified { get; set; }


        public string Process { get; set; }

        public string PlanAcceptanceTime { get; set; }

        public string Address { get; set; }
    }
}
