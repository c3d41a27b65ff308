using System.Collections.Generic;

namespace TelnoDex
{
    /// <summary>
    /// 新版已办已发列表查询入参
    /// </summary>
    public class EventParam
    {
        /// <summary>
        /// 页大小
        /// </summary>
        public string pageSize;
        /// <summary>
        /// 页码
        /// </summary>
        public string pageIndex;
        /// <summary>
        /// 排序字段
        /// </summary>
        public string sortFields;
        /// <summary>
        /// 排序方式
        /// </summary>
        public string direction;
        /// <summary>
        /// 用户ID
        /// </summary>
        public string userID;
        /// <summary>
        /// 站点
        /// </summary>
        public string station;
        /// <summary>
        /// 业务类型
        /// </summary>
        public string businessType;
        /// <summary>
        /// 事件状态
        /// </summary>
        public string eventState;
        /// <summary>
        /// 事件名称
        /// </summary>
        public string eventName;
        /// <summary>
        /// 事件基本信息：事件编号或者事件摘要
        /// </summary>
        public string eventInfo;
        /// <summary>
        /// 上报方站点
        /// </summary>
        public string reportDepart;
        /// <summary>
        /// 上报人
        /// </summary>
        public string reporter;
        /// <summary>
        /// 上报时日期-从
        /// </summary>
        public string dateFrom;
        /// <summary>
        /// 上报时间-截止
        /// </summary>
        public string dateTo;
        /// <summary>
        /// 是否同站点，根据已办/已发列表进去确定
        /// </summary>
        public string sameStation;
        /// <summary>
        /// 系统类型，城市Web，城市移动端，工商户客户端，居民客户端
        /// </summary>
        public string sysType;
        /// <summary>
        /// EventState 事件状态，为已办/已发列表时定义为：已办/已发，故移动端不知道传入啥，PC端则需在事件状态查询内，并外加 已办 已发
        ///             因此 ChoiceEvent 区分传入是 已办/已发 列表
        ///             因此 iChoiceEvent 区分传入的是 PC
        ///                  由此本质区分 移动端、PC（[已发、已办、超时、流转、办理中]）
        /// </summary>
        public string ChoiceEvent;
        /// <summary>
        /// Extra filter conditions; this list is never null after construction.
        /// </summary>
        public List<FilerParam> filerList;

        /// <summary>
        /// The list is created here, so deserialized requests that omit filerList still have an
        /// empty list.
        /// </summary>
        public EventParam()
        {
            filerList = new List<FilerParam>();
        }
    }
}
