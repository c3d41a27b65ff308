namespace MapgisCity_Maintenance_GM
{
    /// <summary>
    /// 人员满意度统计
    /// </summary>
    public class UserSatisfactionInfo
    {
        /// <summary>
        /// 维修人员
        /// </summary>
        public string maintenancePerson;
        /// <summary>
        /// 非常满意
        /// </summary>
        public int verySatisfaction;
        /// <summary>
        /// 满意
        /// </summary> 
        public int Satisfaction;
        /// <summary>
        /// 不满意
        /// </summary>
        public int noSatisfaction;
        /// <summary>
        /// 总次数
        /// </summary>
        public int sum;
    }
}
