/*
 * Serializable entity for one patrol plan type: its ID, its name, and whether that type has a
 * feedback field. The only constructor takes all three values, so there is no parameterless way to
 * create an instance.
 */
using System;
namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model
{
	/// <summary>
    /// 巡检计划类型类(PatrolPlanType)，是PatrolPlanType的实体映射
	/// </summary>
    [Serializable]
    public class PatrolPlanTypeMod
    {
        #region  构造函数
        public PatrolPlanTypeMod(int nID, string strName,int nHasFdBk)
        {
            nPatrolPlanType_ID = nID;
            strPatrolPlanType_Name = strName;
            nHasFdBkField = nHasFdBk;
        }
        #endregion

        private int nPatrolPlanType_ID;
        /// <summary>
        /// 巡检计划类型顺序号
        /// </summary>
        public int PatrolPlanTypeID
        {
            get { return nPatrolPlanType_ID; }
            set { nPatrolPlanType_ID = value; }
        }

        private string strPatrolPlanType_Name;
        /// <summary>
        /// 巡检计划类型名称
        /// </summary>
        public string PatrolPlanTypeName
        {
            get { return strPatrolPlanType_Name; }
            set { strPatrolPlanType_Name = value; }
        }

        /// <summary>
        /// The feedback flag is an int, and no range is enforced on it.
        /// </summary>
        private int nHasFdBkField;
        /// <summary>
        /// 该巡检计划类型是否有反馈字段
        /// </summary>
        public int HasFdBkField
        {
            get { return nHasFdBkField; }
            set { nHasFdBkField = value; }
        }
    }
}
