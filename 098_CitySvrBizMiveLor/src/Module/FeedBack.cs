namespace CitySvr_Biz_MiveLor.Module
{
    /// <summary>
    /// 返修记录
    /// </summary>
    public class FeedBack
    {
        /// <summary>
        /// 反馈人员角色
        /// </summary>
        public int level;
        /// <summary>
        /// 反馈人员数据ID
        /// </summary>
        public int uid;
        /// <summary>
        /// 根据反馈情况的同意情况进行跳转 1同意 2不同意
        /// </summary>
        public int isAgree = 1;
        /// <summary>
        /// 工单ID
        /// </summary>
        public int GDID;
        /// <summary>
        /// 返修意见或跟踪详细备注
        /// </summary>
        public string meto = "已完成，请审核";
        
    }
}
