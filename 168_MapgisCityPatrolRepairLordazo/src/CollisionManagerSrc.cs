/*
 * Two plain data holders for registration records: one for billed connection entries and one for
 * replacement entries. Each is keyed by a long ID and an event serial number, with every other
 * field kept as a string. Their constructors set ID to zero and every string to empty, so a new
 * instance never hands null fields to code that reads it.
 */
using TelnoDex;
using Robot;
using System.Web;

namespace MapgisCity_PatrolRepair_Lordazo
{
    /// <summary>
    /// 计费单登记数据类
    /// </summary>
    public class BillCollisionModel
    {
        public long ID;//主键ID
        public string EventCode;//事件流水号
        public string BelongStation;//归属站点
        public string BelongArea;//归属地址
        public string ProjectName;//工程名称
        public string ProjectStation;//工程地点
        public string ProjectCode;//工程编码
        public string BillCollisionScale;//计费碰接规模
        /// <summary>
        /// OverTime is kept as text like the other fields, so no date parsing or validation happens
        /// in this class; the format is whatever the caller writes.
        /// </summary>
        public string OverTime;//截止时间
        public string BillCollisionMan;//计费碰接计划录入人员
        /// <summary>
        /// Default state: ID 0 and all strings empty, e.g. new BillCollisionModel().ProjectCode is
        /// "" rather than null.
        /// </summary>
        public BillCollisionModel()
        {
            ID = 0;
            EventCode = "";
            BelongStation = "";
            BelongArea = "";
            ProjectName = "";
            ProjectStation = "";
            ProjectCode = "";
            BillCollisionScale = "";
            OverTime = "";
            BillCollisionMan = "";
        }
    }


    /// <summary>
    /// 置换登记数据类
    /// </summary>
    public class PermuteModel
    {
        public long ID;//主键ID
        public string EventCode;//事件流水号
        public string BelongStation;//归属站点
        public string BelongArea;//归属地址
        public string UserName;//置换户名称
        public string Positon;//地址
        public string PermuteType;//置换类别
        public string UserType;//置换户类型
        public string PermuteTime;//预置换时间
        public string PermuteMan;//置换录入人员
        /// <summary>
        /// Same defaults as BillCollisionModel: ID 0, every string "".
        /// </summary>
        public PermuteModel()
        {
            ID = 0;
            EventCode = "";
            BelongStation = "";
            BelongArea = "";
            UserName = "";
            Positon = "";
            PermuteType = "";
            UserType = "";
            PermuteTime = "";
            PermuteMan = "";
        }
    }

}
