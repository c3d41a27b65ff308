using System;

namespace MelveTec.WorkFlowDotNet
{
    /// <summary>
    /// 评论对象类。
    /// </summary>
    [Serializable()]
    public class MeetingOpinion:Entity.MwCaseMeetingOponion
    {
        #region 构造函数

        /// <summary>
        /// 构造评论体对象。
        /// </summary>
        public MeetingOpinion()
            : base()
        { }

        /// <summary>
        /// 构造带有选项的评论体对象。
        /// </summary>
        public MeetingOpinion(int Option,string OpinionEx)
            : base(Option,OpinionEx)
        { }

        #endregion
    }
}
