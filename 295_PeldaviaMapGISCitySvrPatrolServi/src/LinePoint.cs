/*
 * Describes one point on a patrol route as a mutable data object: the route it belongs to, its
 * coordinates and text description, its scheduled time window, and whether and when it was reached
 * or has overrun. Each property simply reads or writes its private field, so no rule between
 * fields is enforced. For example, IsArrived can be true while ArriveTime is still null, and
 * callers keep such pairs in step themselves.
 */
namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model
{
    /// <summary>
    /// 为xj_LinePoint表映射类
    /// </summary>
    public class LinePoint
    {
        private int id;
        private string planTypeName;
        private int planID;
        /// <summary>
        /// The coordinates are nullable, so a point may exist with only a text Position and no
        /// location; null means not supplied, whereas 0 is a real coordinate value.
        /// </summary>
        private double? coordernateX;
        private double? coordernateY;
        private string position;
        private string remark;
        /// <summary>
        /// StartTime and EndTime are held as raw strings rather than DateTime values, so no parsing
        /// or format check happens here, and comparing them with ArriveTime needs a conversion by
        /// the caller.
        /// </summary>
        private string startTime;
        private string endTime;
        /// <summary>
        /// Both flags start false and arriveTime starts null, so a new point reads as not reached
        /// and not overdue until a caller sets them.
        /// </summary>
        private bool isArrived;
        private System.DateTime? arriveTime;
        /// <summary>
        /// IsOverTime is stored, not computed; nothing here derives it from EndTime or ArriveTime.
        /// </summary>
        private bool isOverTime;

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
        /// 所属路线名称
        /// </summary>
        public string PlanTypeName
        {
            get
            {
                return planTypeName;
            }
            set
            {
                planTypeName = value;
            }
        }

        /// <summary>
        /// 所属路线ID
        /// </summary>
        public int PlanID
        {
            get
            {
                return planID;
            }
            set
            {
                planID = value;
            }
        }


        /// <summary>
        /// 点的X坐标
        /// </summary>
        public double? CoordernateX
        {
            get
            {
                return coordernateX;
            }
            set
            {
                coordernateX = value;
            }
        }

        /// <summary>
        /// 点的Y坐标
        /// </summary>
        public double? CoordernateY
        {
            get
            {
                return coordernateY;
            }
            set
            {
                coordernateY = value;
            }
        }

        /// <summary>
        /// 点的文字描述
        /// </summary>
        public string Position
        {
            get
            {
                return position;
            }
            set
            {
                position = value;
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
        /// 巡检起始时间
        /// </summary>
        public string StartTime
        {
            get
            {
                return startTime;
            }
            set
            {
                startTime = value;
            }
        }

        /// <summary>
        /// 巡查何时结束 允许用时
        /// </summary>
        public string EndTime
        {
            get
            {
                return endTime;
            }
            set
            {
                endTime = value;
            }
        }

        /// <summary>
        /// 本点检查完毕
        /// </summary>
        public bool IsArrived
        {
            get
            {
                return isArrived;
            }
            set
            {
                isArrived = value;
            }
        }

        /// <summary>
        /// 实际达到时间
        /// </summary>
        public System.DateTime? ArriveTime
        {
            get
            {
                return arriveTime;
            }
            set
            {
                arriveTime = value;
            }
        }

        /// <summary>
        /// 超时未达
        /// </summary>
        public bool IsOverTime
        {
            get
            {
                return isOverTime;
            }
            set
            {
                isOverTime = value;
            }
        }
    }
}
