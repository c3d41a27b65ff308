/*
 * Holds two forms of third-party construction record: a patrol report of a construction hazard,
 * and a registration of protection details. Both share the case-handling fields and the
 * linked-case strings, but only the first has the progress, distance and photo values. The
 * constructors fill most strings with "" and ints with 0, and any field they skip stays null.
 */
using System;
using System.Web;

namespace TelnoDex
{
    /// <summary>
    /// 第三方施工人员巡查上报施工隐患登记
    /// </summary>
    public class ThirdConstructionRecord
    {
        public int ID;//数据库主键ID
        public string EventCode;//案卷编码

        public string FlowName;//流程名称
        public string ConstructionPlace;//施工地点
        public string ConstructionAddr;//详细位置
        public string Progress;//施工进度
        /// <summary>
        /// Distance is kept as text, so no unit or numeric range is enforced here.
        /// </summary>
        public string Distance;//距离
        public string Trend;//反应趋势
        public string Reporter;//上报人
        public string ReportTime;//上报时间

        // 2016-08-18 办件管理2.0
        public string BizCode;
        public string EventName;
        public string EventState;
        public string BusinessType;
        public string EventMainTable;
        public string FieldGroup;
        public string SummaryField;
        public string IsCreate;
        public string IsReport;
        /// <summary>
        /// IsRelatedCase and IsStick are int flags that start at 0, while IsCreate and IsReport are
        /// strings that start empty.
        /// </summary>
        public int IsRelatedCase;
        public int IsStick;

        // 2016-10-10 关联案令的CASEID集合和 字段记录
        public string RelateEvents;// 关联案q令的CASEID集合
        public string RelateFields;//关联案令的字段记录

        public string Picture;//施工现场照片

        /// <summary>
        /// EventState and BusinessType are not assigned here and stay null, unlike the other
        /// strings.
        /// </summary>
        public ThirdConstructionRecord()
        {
            ID = 0;
            EventCode = "";
            FlowName = "";
            ConstructionPlace = "";
            ConstructionAddr = "";
            Progress = "";
            Distance = "";
            Trend = "";
            Reporter = "";
            ReportTime = "";
            BizCode = "";
            EventName = "";
            EventMainTable = "";
            FieldGroup = "";
            SummaryField = "";
            IsCreate = "";
            IsReport = "";
            IsRelatedCase = 0;
            IsStick = 0;
            RelateEvents = "";
            RelateFields = "";
            Picture = "";
        }

    }

    /// <summary>
    /// 第三方施工信息登记
    /// </summary>
    public class ThirdConstructionRecordDG
    {
        public int ID;//数据库主键ID
        public string EventCode;//案卷编码
        public string ConstructionPlace;//施工地点
        public string Trend;//反应趋势
        /// <summary>
        /// The protection, probe, warning and care fields are free text, with no fixed set of
        /// values enforced here.
        /// </summary>
        public string ProtectionAndNotification; //保护方案及措施告知情况
        public string ProtectScheme; //保护方案说明
        public string probeComplete;//  探测情况
        public string probeWay;// 施工方式
        public string WarningMark; //警方标志
        public string NeedToCare; //监护情况
        public string Reporter;//上报人
        public string ReportTime;//上报时间

        // 2016-08-18 办件管理2.0
        public string BizCode;
        public string EventName;
        public string EventState;
        public string BusinessType;
        public string EventMainTable;
        public string FieldGroup;
        public string SummaryField;
        public string IsCreate;
        public string IsReport;
        public int IsRelatedCase;
        public int IsStick;

        // 2016-10-10 关联案令的CASEID集合和 字段记录
        public string RelateEvents;// 关联案q令的CASEID集合
        public string RelateFields;//关联案令的字段记录

        /// <summary>
        /// Only the shared fields are set here. ProtectionAndNotification, ProtectScheme,
        /// probeComplete, probeWay, WarningMark, NeedToCare, EventState and BusinessType stay null
        /// until assigned.
        /// </summary>
        public ThirdConstructionRecordDG()
        {
            ID = 0;
            EventCode = "";
            ConstructionPlace = "";
            Trend = "";
            Reporter = "";
            ReportTime = "";
            BizCode = "";
            EventName = "";
            EventMainTable = "";
            FieldGroup = "";
            SummaryField = "";
            IsCreate = "";
            IsReport = "";
            IsRelatedCase = 0;
            IsStick = 0;
            RelateEvents = "";
            RelateFields = "";
        }

    }
}
