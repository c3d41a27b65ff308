using Newtonsoft.Json;
using TelnoDex;
using CityWorkFlow;
using CitySupport;
using CityServer.LogManager;
using System.Linq.Expressions;
namespace PelraRel
{
    /// <summary>
    /// 工单
    /// <para>施工事件/第三方施工事件</para>
    /// </summary>
    public class ConstructEvent
    {
        /// <summary>
        /// 工程名称
        /// </summary>
        public string pojName;
        /// <summary>
        /// 工程地址
        /// </summary>
        public string pojAdds;
        /// <summary>
        /// 事件编号
        /// <para>系统生成唯一</para>
        /// </summary>
        public string eventCode;
        /// <summary>
        /// 流水号
        /// </summary>
        public string caseno;
        /// <summary>
        /// 非办理数量
        /// </summary>
        public string fbCount;
        /// <summary>
        /// 流程名称
        /// <para>查询流水号所用关键字</para>
        /// </summary>
        public string applyBizType;
        /// <summary>
        /// 流程名称
        /// <para>根据流程名称获取数据库信息</para>
        /// </summary>
        public string bizType;
        /// <summary>
        /// 上报人
        /// </summary>
        public string applyMan;
        //商业用水设计图编号
        public string designNo;
    }
}
