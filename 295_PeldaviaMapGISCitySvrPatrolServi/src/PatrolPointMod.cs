/*
 * Describes one patrol point record with 22 values: ids, coordinates, people, planned and
 * send-back times, address and department text, pipe attributes and several int flags. Each value
 * lives in a private field behind a plain get/set property. The full constructor copies its
 * arguments into these fields in order, and the empty one leaves them at their defaults. The
 * fields are declared after the constructors, which C# allows, so that placement changes nothing
 * about construction. Unlike several sibling models it is not marked Serializable.
 */
using System;

namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model
{
    /// <summary>
    /// 巡查点
    /// </summary>
    public class PatrolPointMod
    {
        /// <summary>
        ///巡查点mod
        /// </summary>
        public PatrolPointMod()
        {
        }
        /// <summary>
        ///巡查点mod
        /// </summary>
        /// <param name="nPPNT_ID">巡查点ID</param>
        /// <param name="nPPNT_PPC_ID">巡查内容类型ID（外键）</param>
        /// <param name="nPPNT_PPL_ID">巡查线ID（外键）</param>
        /// <param name="dbPPNT_PatrolCoordX">巡查点坐标x</param>
        /// <param name="dbPPNT_PatrolCoordY">巡查点坐标y</param>
        /// <param name="nPPNT_PTMen_ID">巡查人ID</param>
        /// <param name="strPPNT_Creator">创建者</param>
        /// <param name="dtmPPNT_CreateTime">创建时间</param>
        /// <param name="dtmPPNT_StartTime">计划巡查开始时间</param>
        /// <param name="dtmPPNT_EndTime">计划巡查结束时间</param>
        /// <param name="nPPNT_IfBack">是否返回（0-是，1-否）</param>
        /// <param name="dtmPPNT_BackTime">回传时间</param>
        /// <param name="strPPNT_Position">地址</param>
        /// <param name="strPPNT_Department">所属部门/辖区</param>
        /// <param name="strPPNT_Remark">备注</param>
        /// <param name="strPPNT_PntType">点类型</param>
        /// <param name="strPPNT_PntNo">点编号</param>
        /// <param name="dbPPNT_PipeRound">管径</param>
        /// <param name="strPPNT_PipeType">管道类型</param>
        /// <param name="dbPPNT_Deep">深度</param>
        /// <param name="nPPNT_IfOpen">是否查开</param>
        /// <param name="nPPNT_Sign">回传标志</param>

        public PatrolPointMod(int nPPNT_ID, int nPPNT_PPC_ID, int nPPNT_PPL_ID, double dbPPNT_PatrolCoordX, double dbPPNT_PatrolCoordY, int nPPNT_PTMen_ID, string strPPNT_Creator, DateTime dtmPPNT_CreateTime, DateTime dtmPPNT_StartTime, DateTime dtmPPNT_EndTime, int nPPNT_IfBack, DateTime dtmPPNT_BackTime, string strPPNT_Position, string strPPNT_Department, string strPPNT_Remark, string strPPNT_PntType, string strPPNT_PntNo, double dbPPNT_PipeRound, string strPPNT_PipeType, double dbPPNT_Deep, int nPPNT_IfOpen, int nPPNT_Sign)
        {
            // No argument is checked or transformed. Types repeat along the list: the first three
            // ints, the two coordinate doubles, the three DateTimes in a row, and the closing ints
            // nPPNT_IfOpen and nPPNT_Sign. Any of these can be swapped without a compile error.
            this.nPPNT_ID = nPPNT_ID;
            this.nPPNT_PPC_ID = nPPNT_PPC_ID;
            this.nPPNT_PPL_ID = nPPNT_PPL_ID;
            this.dbPPNT_PatrolCoordX = dbPPNT_PatrolCoordX;
            this.dbPPNT_PatrolCoordY = dbPPNT_PatrolCoordY;
            this.nPPNT_PTMen_ID = nPPNT_PTMen_ID;
            this.strPPNT_Creator = strPPNT_Creator;
            this.dtmPPNT_CreateTime = dtmPPNT_CreateTime;
            this.dtmPPNT_StartTime = dtmPPNT_StartTime;
            this.dtmPPNT_EndTime = dtmPPNT_EndTime;
            this.nPPNT_IfBack = nPPNT_IfBack;
            this.dtmPPNT_BackTime = dtmPPNT_BackTime;
            this.strPPNT_Position = strPPNT_Position;
            this.strPPNT_Department = strPPNT_Department;
            this.strPPNT_Remark = strPPNT_Remark;
            this.strPPNT_PntType = strPPNT_PntType;
            this.strPPNT_PntNo = strPPNT_PntNo;
            this.dbPPNT_PipeRound = dbPPNT_PipeRound;
            this.strPPNT_PipeType = strPPNT_PipeType;
            this.dbPPNT_Deep = dbPPNT_Deep;
            this.nPPNT_IfOpen = nPPNT_IfOpen;
            this.nPPNT_Sign = nPPNT_Sign;
        }
        /// <summary>
        /// Property names drop the n/db/str/dtm prefix of their fields, so code that maps by
        /// property name sees PPNT_ID, not nPPNT_ID.
        /// </summary>
        private int nPPNT_ID;
        /// <summary>
        /// 巡查点ID
        /// </summary>
        public int PPNT_ID
        {
            get { return this.nPPNT_ID; }
            set { this.nPPNT_ID = value; } 
        }

        private int nPPNT_PPC_ID;
        /// <summary>
        /// 巡查内容类型ID（外键）
        /// </summary>
        public int PPNT_PPC_ID
        {
            get { return this.nPPNT_PPC_ID; }
            set { this.nPPNT_PPC_ID = value; } 
        }

        private int nPPNT_PPL_ID;
        /// <summary>
        /// 巡查线ID（外键）
        /// </summary>
        public int PPNT_PPL_ID
        {
            get { return this.nPPNT_PPL_ID; }
            set { this.nPPNT_PPL_ID = value; } 
        }

        /// <summary>
        /// Coordinates are non-nullable doubles here, whereas the line model uses decimal? and the
        /// hydrant model decimal, so moving values between them needs a conversion. A double can
        /// also carry binary rounding; 0.1, for example, is not stored exactly.
        /// </summary>
        private double dbPPNT_PatrolCoordX;
        /// <summary>
        /// 巡查点坐标X
        /// </summary>
        public double PPNT_PatrolCoordX
        {
            get { return this.dbPPNT_PatrolCoordX; }
            set { this.dbPPNT_PatrolCoordX = value; } 
        }

        private double dbPPNT_PatrolCoordY;
        /// <summary>
        /// 巡查点坐标Y
        /// </summary>
        public double PPNT_PatrolCoordY
        {
            get { return this.dbPPNT_PatrolCoordY; }
            set { this.dbPPNT_PatrolCoordY = value; } 
        }

        private int nPPNT_PTMen_ID;
        /// <summary>
        /// 巡查人ID
        /// </summary>
        public int PPNT_PTMen_ID
        {
            get { return this.nPPNT_PTMen_ID; }
            set { this.nPPNT_PTMen_ID = value; } 
        }

        private string strPPNT_Creator;
        /// <summary>
        /// 创建者
        /// </summary>
        public string PPNT_Creator
        {
            get { return this.strPPNT_Creator; }
            set { this.strPPNT_Creator = value; } 
        }

        /// <summary>
        /// All four DateTime fields are non-nullable. An object from the empty constructor reports
        /// DateTime.MinValue for each, and "no time" can only be recorded as some chosen value.
        /// </summary>
        private DateTime dtmPPNT_CreateTime;
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime PPNT_CreateTime
        {
            get { return this.dtmPPNT_CreateTime; }
            set { this.dtmPPNT_CreateTime = value; } 
        }

        /// <summary>
        /// Start and end are stored independently; nothing rejects an end before the start.
        /// </summary>
        private DateTime dtmPPNT_StartTime;
        /// <summary>
        /// 计划巡查开始时间
        /// </summary>
        public DateTime PPNT_StartTime
        {
            get { return this.dtmPPNT_StartTime; }
            set { this.dtmPPNT_StartTime = value; } 
        }

        private DateTime dtmPPNT_EndTime;
        /// <summary>
        /// 计划巡查结束时间
        /// </summary>
        public DateTime PPNT_EndTime
        {
            get { return this.dtmPPNT_EndTime; }
            set { this.dtmPPNT_EndTime = value; } 
        }

        /// <summary>
        /// Exposed as IfBack, without the PPNT_ prefix the other properties carry, so code that
        /// looks properties up by name must use IfBack. The value is a plain int, so any number,
        /// not only the two listed codes, is stored unchanged.
        /// </summary>
        private int nPPNT_IfBack;
        /// <summary>
        /// 是否返回（0-是，1-否）
        /// </summary>
        public int IfBack
        {
            get { return this.nPPNT_IfBack; }
            set { this.nPPNT_IfBack = value; } 
        }

        /// <summary>
        /// Required by the full constructor even for a point that has not been sent back, so
        /// callers must pass some DateTime there.
        /// </summary>
        private DateTime dtmPPNT_BackTime;
        /// <summary>
        /// 回传时间
        /// </summary>
        public DateTime PPNT_BackTime
        {
            get { return this.dtmPPNT_BackTime; }
            set { this.dtmPPNT_BackTime = value; } 
        }

        private string strPPNT_Position;
        /// <summary>
        /// 地址
        /// </summary>
        public string PPNT_Position
        {
            get { return this.strPPNT_Position; }
            set { this.strPPNT_Position = value; } 
        }

        private string strPPNT_Department;
        /// <summary>
        /// 所属部门/辖区
        /// </summary>
        public string PPNT_Department
        {
            get { return this.strPPNT_Department; }
            set { this.strPPNT_Department = value; } 
        }

        private string strPPNT_Remark;
        /// <summary>
        /// 备注
        /// </summary>
        public string PPNT_Remark
        {
            get { return this.strPPNT_Remark; }
            set { this.strPPNT_Remark = value; } 
        }

        private string strPPNT_PntType;
        /// <summary>
        /// 点类型
        /// </summary>
        public string PPNT_PntType
        {
            get { return this.strPPNT_PntType; }
            set { this.strPPNT_PntType = value; } 
        }

        private string strPPNT_PntNo;
        /// <summary>
        /// 点编号
        /// </summary>
        public string PPNT_PntNo
        {
            get { return this.strPPNT_PntNo; }
            set { this.strPPNT_PntNo = value; } 
        }

        /// <summary>
        /// Pipe diameter and depth are doubles with no unit or range check, and negative values are
        /// stored as given.
        /// </summary>
        private double dbPPNT_PipeRound;
        /// <summary>
        /// 管径
        /// </summary>
        public double PPNT_PipeRound
        {
            get { return this.dbPPNT_PipeRound; }
            set { this.dbPPNT_PipeRound = value; } 
        }

        private string strPPNT_PipeType;
        /// <summary>
        /// 管道类型
        /// </summary>
        public string PPNT_PipeType
        {
            get { return this.strPPNT_PipeType; }
            set { this.strPPNT_PipeType = value; } 
        }

        private double dbPPNT_Deep;
        /// <summary>
        /// 深度
        /// </summary>
        public double PPNT_Deep
        {
            get { return this.dbPPNT_Deep; }
            set { this.dbPPNT_Deep = value; } 
        }

        /// <summary>
        /// An int rather than a bool, so any integer is accepted and the meaning of each value is
        /// left to the code that reads it.
        /// </summary>
        private int nPPNT_IfOpen;
        /// <summary>
        /// 是否查开
        /// </summary>
        public int PPNT_IfOpen
        {
            get { return this.nPPNT_IfOpen; }
            set { this.nPPNT_IfOpen = value; } 
        }

        /// <summary>
        /// Also a plain int with no allowed set checked here. It is separate from IfBack, and
        /// nothing keeps the two in step.
        /// </summary>
        private int nPPNT_Sign;
        /// <summary>
        /// 回传标志
        /// </summary>
        public int PPNT_Sign
        {
            get { return this.nPPNT_Sign; }
            set { this.nPPNT_Sign = value; } 
        }
    }
}
