/*
 * Holds one patrol point's basic record: an integer ID, address, optional X/Y coordinates, point
 * number, pipe diameter, pipe type, burial depth, patrol department, remarks, creator, optional
 * patrol type and road name. Each public property reads and writes its private backing field
 * directly, with no validation or conversion. The parameterless constructor puts every field into
 * a fixed empty state, while the second constructor copies its thirteen arguments as given. The
 * class is marked Serializable, so its private fields make up its serialized form.
 */
using System;

namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model
{
    /// <summary>
    /// 系统巡检点基本信息。实体:巡检点
    /// </summary>
    [Serializable]
    public class PatrolPointInfo
    {
        #region constructer构造函数
        /// <summary>
        /// 默认构造函数
        /// </summary>
        public PatrolPointInfo()
        {
            // The ID starts at 0, and nothing in this class assigns IDs, so the point keeps 0
            // until PatrolPointID is set.
            this.patrolPointID = 0;
            // String fields start as String.Empty rather than null, so reading them right after
            // this constructor never yields null; a setter can still store null later.
            this.address = String.Empty;
            // The nullable coordinates are set to 0 instead of being left null, so a fresh object
            // reports HasValue true and reads as 0 and 0.
            this.positionX = 0;
            this.positionY = 0;
            this.pointNo = String.Empty;
            // The pipe diameter also starts at 0 rather than null, so HasValue is true on a fresh
            // object.
            this.pipeRcd = 0;
            this.pipeType = String.Empty;
            this.pipeDeep = String.Empty;
            this.patrolDept = String.Empty;
            this.remarks = String.Empty;
            this.addby = String.Empty;
            // The patrol type follows the same pattern and starts at 0, not null.
            this.patrolType = 0;
            this.roadname = String.Empty;
        }

        /// <summary>
        /// 非默认构造函数
        /// </summary>
        public PatrolPointInfo(int patrolPointID, string address, double? positionX, double? positionY, string pointNo, double? pipeRcd, string pipeType, string pipeDeep, string patrolDept, string remarks, string addby, int? patrolType, string roadname)
        {
            // Each argument is stored as given, with no null, range or format check: passing null
            // for a string or a nullable number stores null, unlike the defaults the parameterless
            // constructor uses.
            this.patrolPointID = patrolPointID;
            this.address = address;
            this.positionX = positionX;
            this.positionY = positionY;
            this.pointNo = pointNo;
            this.pipeRcd = pipeRcd;
            this.pipeType = pipeType;
            this.pipeDeep = pipeDeep;
            this.patrolDept = patrolDept;
            this.remarks = remarks;
            this.addby = addby;
            this.patrolType = patrolType;
            // Road name is the last parameter, and its field is declared last, after the private
            // region.
            this.roadname = roadname;
        }
        #endregion

        #region private member variables
        /// <summary>
        /// 巡检点ID
        /// </summary>
        private int patrolPointID;
        /// <summary>
        /// 位置
        /// </summary>
        private string address;
        /// <summary>
        /// X坐标
        /// </summary>
        private Nullable<double> positionX;
        /// <summary>
        /// Y坐标
        /// </summary>
        private Nullable<double> positionY;
        /// <summary>
        /// 点号
        /// </summary>
        private string pointNo;
        /// <summary>
        /// 管径
        /// </summary>
        private Nullable<double> pipeRcd;
        /// <summary>
        /// 管线类型
        /// </summary>
        private string pipeType;
        /// <summary>
        /// 埋深
        /// </summary>
        private string pipeDeep;
        /// <summary>
        /// 巡检部门
        /// </summary>
        private string patrolDept;
        /// <summary>
        /// 备注
        /// </summary>
        private string remarks;
        /// <summary>
        /// 添加者
        /// </summary>
        private string addby;
        /// <summary>
        /// 巡检点类型
        /// </summary>
        private Nullable<int> patrolType;
        #endregion

        #region properties属性
        /// <summary>
        /// 巡检点ID
        /// </summary>
        public int PatrolPointID
        {
            get
            {
                return this.patrolPointID;
            }
            set
            {
                // Setters overwrite the backing field directly, with no validation or change
                // notification.
                this.patrolPointID = value;
            }
        }
        /// <summary>
        /// 位置
        /// </summary>
        public string Address
        {
            get
            {
                return this.address;
            }
            set
            {
                this.address = value;
            }
        }
        /// <summary>
        /// X坐标
        /// </summary>
        public Nullable<double> PositionX
        {
            // Yields null only when null was passed to the second constructor or assigned, because
            // the parameterless constructor sets 0.
            get
            {
                return this.positionX;
            }
            set
            {
                this.positionX = value;
            }
        }
        /// <summary>
        /// Y坐标
        /// </summary>
        public Nullable<double> PositionY
        {
            get
            {
                return this.positionY;
            }
            set
            {
                this.positionY = value;
            }
        }
        /// <summary>
        /// 点号
        /// </summary>
        public string PointNo
        {
            get
            {
                return this.pointNo;
            }
            set
            {
                this.pointNo = value;
            }
        }
        /// <summary>
        /// 管径
        /// </summary>
        public Nullable<double> PipeRcd
        {
            get
            {
                return this.pipeRcd;
            }
            set
            {
                this.pipeRcd = value;
            }
        }
        /// <summary>
        /// 管线类型
        /// </summary>
        public string PipeType
        {
            get
            {
                return this.pipeType;
            }
            set
            {
                this.pipeType = value;
            }
        }
        /// <summary>
        /// 埋深
        /// </summary>
        public string PipeDeep
        {
            // Burial depth is kept as a string, while pipe diameter is a nullable double, so this
            // value is not parsed as a number.
            get
            {
                return this.pipeDeep;
            }
            set
            {
                this.pipeDeep = value;
            }
        }
        /// <summary>
        /// 巡检部门
        /// </summary>
        public string PatrolDept
        {
            get
            {
                return this.patrolDept;
            }
            set
            {
                this.patrolDept = value;
            }
        }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remarks
        {
            get
            {
                return this.remarks;
            }
            set
            {
                this.remarks = value;
            }
        }
        /// <summary>
        /// 添加者
        /// </summary>
        public string Addby
        {
            get
            {
                return this.addby;
            }
            set
            {
                this.addby = value;
            }
        }
        /// <summary>
        /// 巡检点类型
        /// </summary>
        public Nullable<int> PatrolType
        {
            get
            {
                return this.patrolType;
            }
            set
            {
                this.patrolType = value;
            }
        }
        /// <summary>
        /// 路名
        /// </summary>
        private string roadname;
        /// <summary>
        /// 路名
        /// </summary>
        public string RoadName
        {
            // Uses the roadname field declared just above, which both constructors set.
            get { return this.roadname; }
            set { this.roadname = value; }
        }

        #endregion
    }
}
