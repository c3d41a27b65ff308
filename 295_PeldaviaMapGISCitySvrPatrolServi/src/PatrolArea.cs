/*
 * Models a patrol area and its assignment life cycle as a mutable data object. It covers the
 * geometry (coordinate text, bounding rectangle, a byte grid and a boundary string), the assigned
 * person and department, and the plan with its time window. It also holds a series of status
 * flags, each paired with a timestamp, for assignment, acceptance, arrival and processing, plus
 * who created the area and when. Every property is a straight get/set, the last two as
 * auto-properties with no declared field, so nothing here computes geometry, checks times or moves
 * the status forward.
 */
namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model
{
    /// <summary>
    /// 巡检区域
    /// </summary>
    public class PatrolArea
    {
        /// <summary>
        /// id starts at 0, so a new area reads as ID 0 until assigned.
        /// </summary>
        private int id;
        private string areaName;
        /// <summary>
        /// OriginalArea, CircumRectangle and AreaBoundary are plain strings with no parsing or
        /// consistency check between them, so a rectangle that does not enclose the points is
        /// accepted as is.
        /// </summary>
        private string originalArea;
        private string circumRectangle;
        /// <summary>
        /// AreaGrid stores the array reference it is given and returns that same reference, so a
        /// caller who changes the returned bytes changes this object's grid too; it is null until
        /// set.
        /// </summary>
        private byte[] areaGrid;
        private string areaBoundary;
        /// <summary>
        /// patrolManID defaults to 0 until set, and patrolManName and patrolDept are separate
        /// strings that are not looked up from that ID here, so they can drift apart from it.
        /// </summary>
        private int patrolManID;
        private string patrolManName;
        private string patrolDept;
        /// <summary>
        /// NPlanID links the area to a plan only by number; an unset value reads as 0, which cannot
        /// be told apart from a stored 0.
        /// </summary>
        private int nPlanID;
        /// <summary>
        /// The plan start and end times are nullable and independent; no check keeps PlanStartTime
        /// before PlanEndTime, and null means no time is recorded.
        /// </summary>
        private System.DateTime? planStartTime;
        private System.DateTime? planEndTime;
        private string remark;
        /// <summary>
        /// Each status flag starts false and each paired time starts null; the setters do not stamp
        /// a time when a flag turns true, so setting BIsAssigned alone leaves DtmAssignTime null.
        /// </summary>
        private bool bIsAssigned;
        private System.DateTime? dtmAssignTime;
        private string strAssignMan;
        /// <summary>
        /// StrAssignType is free text, so the two kinds of assignment are not enforced as fixed
        /// values.
        /// </summary>
        private string strAssignType;
        /// <summary>
        /// BIsGeted, BIsArrived and the processing flag can be set in any order; nothing here
        /// requires assignment before acceptance or acceptance before arrival.
        /// </summary>
        private bool bIsGeted;
        private System.DateTime? dtmGetTime;
        private bool bIsArrived;
        private System.DateTime? dtmArriveTime;
        private string strAddMan;
        /// <summary>
        /// dtmAddTime, like the other timestamps, is nullable and stays null unless a caller sets
        /// it; nothing here fills in the current time on creation.
        /// </summary>
        private System.DateTime? dtmAddTime;

        /// <summary>
        /// 值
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
        /// 区域名称
        /// </summary>
        public string AreaName
        {
            get
            {
                return areaName;
            }
            set
            {
                areaName = value;
            }
        }

        /// <summary>
        /// 坐标集合 例如：421375,2895931 344321,2344343 344321,3234243
        /// </summary>
        public string OriginalArea
        {
            get
            {
                return originalArea;
            }
            set
            {
                originalArea = value;
            }
        }

        /// <summary>
        /// 生成点阵区域的最小矩型范围
        /// </summary>
        public string CircumRectangle
        {
            get
            {
                return circumRectangle;
            }
            set
            {
                circumRectangle = value;
            }
        }

        /// <summary>
        /// 存储区域内点阵
        /// </summary>
        public byte[] AreaGrid
        {
            get
            {
                return areaGrid;
            }
            set
            {
                areaGrid = value;
            }
        }

        /// <summary>
        /// 用于分析进入准入区域事件
        /// </summary>
        public string AreaBoundary
        {
            get
            {
                return areaBoundary;
            }
            set
            {
                areaBoundary = value;
            }
        }

        /// <summary>
        /// 巡检人ID 承办人ID
        /// </summary>
        public int PatrolManID
        {
            get
            {
                return patrolManID;
            }
            set
            {
                patrolManID = value;
            }
        }

        /// <summary>
        /// 巡检人姓名
        /// </summary>
        public string PatrolManName
        {
            get
            {
                return patrolManName;
            }
            set
            {
                patrolManName = value;
            }
        }

		/// <summary>
		/// 巡检部门
		/// </summary>
		public string PatrolDept
        {
            get
            {
                return patrolDept;
            }
            set
            {
                patrolDept = value;
            }
        }

        /// <summary>
        /// 巡检计划ID
        /// </summary>
        public int NPlanID
        {
            get
            {
                return nPlanID;
            }
            set
            {
                nPlanID = value;
            }
        }

        /// <summary>
        /// 巡检开始时间
        /// </summary>
        public System.DateTime? PlanStartTime
        {
            get
            {
                return planStartTime;
            }
            set
            {
                planStartTime = value;
            }
        }

        /// <summary>
        /// 巡检结束时间
        /// </summary>
        public System.DateTime? PlanEndTime
        {
            get
            {
                return planEndTime;
            }
            set
            {
                planEndTime = value;
            }
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get
            {
                return remark;
            }
            set
            {
                remark = value;
            }
        }

        /// <summary>
        /// 区域是否被派遣
        /// </summary>
        public bool BIsAssigned
        {
            get
            {
                return bIsAssigned;
            }
            set
            {
                bIsAssigned = value;
            }
        }

        /// <summary>
        /// 区域被派遣时间
        /// </summary>
        public System.DateTime? DtmAssignTime
        {
            get
            {
                return dtmAssignTime;
            }
            set
            {
                dtmAssignTime = value;
            }
        }

        /// <summary>
        /// 派遣人
        /// </summary>
        public string StrAssignMan
        {
            get
            {
                return strAssignMan;
            }
            set
            {
                strAssignMan = value;
            }
        }

        /// <summary>
        /// 派遣方式  （计划派遣，按需派遣）
        /// </summary>
        public string StrAssignType
        {
            get
            {
                return strAssignType;
            }
            set
            {
                strAssignType = value;
            }
        }

        /// <summary>
        /// 是否被接受
        /// </summary>
        public bool BIsGeted
        {
            get
            {
                return bIsGeted;
            }
            set
            {
                bIsGeted = value;
            }
        }

        /// <summary>
        /// 接受任务时间
        /// </summary>
        public System.DateTime? DtmGetTime
        {
            get
            {
                return dtmGetTime;
            }
            set
            {
                dtmGetTime = value;
            }
        }

        /// <summary>
        /// 区域是否巡检完毕
        /// </summary>
        public bool BIsArrived
        {
            get
            {
                return bIsArrived;
            }
            set
            {
                bIsArrived = value;
            }
        }

        /// <summary>
        /// 到达时间
        /// </summary>
        public System.DateTime? DtmArriveTime
        {
            get
            {
                return dtmArriveTime;
            }
            set
            {
                dtmArriveTime = value;
            }
        }

        /// <summary>
        /// 制订人
        /// </summary>
        public string StrAddMan
        {
            get
            {
                return strAddMan;
            }
            set
            {
                strAddMan = value;
            }
        }

        /// <summary>
        /// 制订时间
        /// </summary>
        public System.DateTime? DtmAddTime
        {
            get
            {
                return dtmAddTime;
            }
            set
            {
                dtmAddTime = value;
            }
        }

        /// <summary>
        /// 是否已处理
        /// </summary>
        public bool BIsProcess { get; set; }

        /// <summary>
        /// 处理时间
        /// </summary>
        public System.DateTime? DtmProcessTime { get; set; }
    }
}
