using System;

namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model
{
    /// <summary>
    /// 系统信息类
    /// </summary>
    public class PatrolMessage
    {
        /// <summary>
        /// 日期时间
        /// </summary>
        private DateTime dtmSendTime;

        /// <summary>
        /// 操作员ID
        /// </summary>
        private int nUserId;

        /// <summary>
        /// 消息内容
        /// </summary>
        private string strDetail;

        /// <summary>
        /// 是否已读
        /// </summary>
        private int nIsGet;

        /// <summary>
        /// 日期时间属性
        /// </summary>
        public DateTime DtmSendTime
        {
            // No default is set, so an unsent message reads as DateTime.MinValue.
            get 
            { return dtmSendTime; }
            set
            { dtmSendTime = value; }
        }
        /// <summary>
        /// 操作员ID属性
        /// </summary>
        public int NUserId
        {
            get
            { return nUserId; }
            set
            { nUserId = value; }
        }
        /// <summary>
        /// 消息内容属性
        /// </summary>
        public string StrDetail
        {
            get
            { return strDetail; }
            set
            { strDetail = value; }
        }
        /// <summary>
        /// 是否已读属性
        /// </summary>
        public int NIsGet
        {
            // An int rather than a bool; nothing here limits it to 0 and 1, so readers should not
            // assume only those values occur.
            get
            { return nIsGet; }
            set
            { nIsGet = value; }
        }
        /// <summary>
        /// 空参构造函数
        /// </summary>
        public PatrolMessage()
        { }
    }
}
