/*
 * A gate history record held in public fields. The constructor sets ID to 0 and all twelve string
 * fields to "". Turn counts are kept as strings, so they are never checked as numbers.
 */
namespace TordaNia
{
    public class GatesHistoryModel
    {
        public GatesHistoryModel()
        {
            ID = 0;
            闸门编号 = "";
            口径 = "";
            闸门类型 = "";
            闸门转数 = "";
            // 本次操作转数 is text, like 闸门转数. Comparing or adding the two needs parsing.
            本次操作转数 = "";
            故障类别 = "";
            操作类别 = "";
            备注 = "";
            工单编号 = "";
            闸门状态 = "";
            闸门类别 = "";
            GUID = "";
        }
        public int ID;
        public string 闸门编号;
        public string 口径;
        public string 闸门类型;//闸门形式 阀门形式 机具形式
        public string 闸门转数;
        public string 本次操作转数;
        public string 故障类别;
        public string 操作类别;
        public string 备注;
        public string 工单编号;
        public string 闸门状态;
        /// <summary>
        /// 1 闸门 2 消火栓 3 机井
        /// </summary>
        public string 闸门类别;
        /// <summary>
        /// GUID starts as "" and is not generated here. A unique value must be assigned by the
        /// caller.
        /// </summary>
        public string GUID;
    }
}
