using System.Collections.Generic;
namespace TelnoDex
{
    /// <summary>
    /// 待办列表查询入参
    /// </summary>
    public class StardEventDoingParam
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public string UserId;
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
        /// 系统类型，城市Web，城市移动端，工商户客户端，居民客户端
        /// </summary>
        public string sysType;
        /// <summary>
        /// 业务类型
        /// </summary>
        public string businessType;
        /// <summary>
        /// 事件状态（事件、案件）
        /// </summary>
        public string operType;
        /// <summary>
        /// 提取哪些状态的事件（已完成等）。默认为空： 待办、未存档
        /// </summary>
        public string eventState;
        /// <summary>
        /// 案件状态，办结、未办结
        /// </summary>
        public string caseStatus;
        /// <summary>
        /// 流程名称
        /// </summary>
        public string flowName;
        /// <summary>
        /// 流程节点名称
        /// </summary>
        public string flowNodeName;
        /// <summary>
        /// 事件编号/事件摘要
        /// </summary>
        public string eventInfo;
        /// <summary>
        /// 上报时日期-从
        /// </summary>
        public string dateFrom;
        /// <summary>
        /// 上报时间-截止
        /// </summary>
        public string dateTo;
        /// <summary>
        /// 已阅/未阅事件 0：未读 1：已读
        /// </summary>
        public string isReaded;
        /// <summary>
        /// 待办列表左右滑动菜单操作识别：收藏 1、取消收藏 2
        /// </summary>
        public string isFav;
        /// <summary>
        /// Extra filter conditions on top of the named fields; FilerParam's shape is defined
        /// elsewhere.
        /// </summary>
        public List<FilerParam> filerList;
        /// <summary>
        /// The constructor creates an empty filter list, so callers can add to it without a null
        /// check. A payload that omits the list still gets an empty one rather than null when the
        /// serializer runs this constructor.
        /// </summary>
        public StardEventDoingParam()
        {
            filerList = new List<FilerParam>();
        }
    }
}
