/*
 * Holds one linked-event record as a plain mutable object: a plan item, a case number and report
 * time, a table name with a key word and its value, and a GUID. Every property reads and writes
 * its private backing field directly, with no checks, conversion or side effects, so any value,
 * including null, is kept exactly as given.
 */
namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model
{
    /// <summary>
    /// 为表xj_EventLinkMessage映射的类
    /// </summary>
    public class EventLink
    {
        /// <summary>
        /// Until set, the int fields read as 0 and the string fields and reportTime as null, so a
        /// freshly built object carries ID 0 and PlanItemID 0.
        /// </summary>
        private int id;
        private int planItemID;
        private string tableName;
        private string caseNo;
        private System.DateTime? reportTime;
        /// <summary>
        /// LinkWord and LinkValue are two independent strings; nothing here checks that one is set
        /// when the other is, or that TableName is filled in.
        /// </summary>
        private string linkWord;
        private string linkValue;
        /// <summary>
        /// The GUID is kept as plain text, and no format is checked or generated here.
        /// </summary>
        private string guid;

        /// <summary>
        /// ID
        /// </summary>
        public int ID
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        /// <summary>
        /// 巡查计划中含有计划项ID
        /// </summary>
        public int PlanItemID
        {
            get
            {
                return planItemID;
            }
            set
            {
                planItemID = value;
            }
        }

        /// <summary>
        /// 待请求的表名
        /// </summary>
        public string TableName
        {
            get
            {
                return tableName;
            }
            set
            {
                tableName = value;
            }
        }

        /// <summary>
        /// 案件CaseNo
        /// </summary>
        public string CaseNo
        {
            get
            {
                return caseNo;
            }
            set
            {
                caseNo = value;
            }
        }

        /// <summary>
        /// 案件上报时间
        /// </summary>
        public System.DateTime? ReportTime
        {
            get
            {
                return reportTime;
            }
            set
            {
                reportTime = value;
            }
        }

        /// <summary>
        /// 与待请求表关联的关键词
        /// </summary>
        public string LinkWord
        {
            get
            {
                return linkWord;
            }
            set
            {
                linkWord = value;
            }
        }

        /// <summary>
        /// LinkWord的值
        /// </summary>
        public string LinkValue
        {
            get
            {
                return linkValue;
            }
            set
            {
                linkValue = value;
            }
        }

        /// <summary>
        /// 标识创建联动信息的唯一GUID
        /// </summary>
        public string GUID
        {
            get
            {
                return guid;
            }
            set
            {
                guid = value;
            }
        }
    }
}
