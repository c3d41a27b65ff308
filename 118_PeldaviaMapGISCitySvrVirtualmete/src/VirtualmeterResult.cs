using System.Runtime.Serialization;
using Peldavia.MapGISCitySvr.Lawer.Map;

namespace Peldavia.MapGISCitySvr.Virtualmeter
{
    /// <summary>
    /// 操作失败时返回的对象
    /// </summary>
    [DataContract]
    public class VirtualmeterResult
    {
        /// <summary>
        /// 节点类型
        /// </summary>
        [DataMember(Name = "IsPipe", Order = 1)]
        public bool IsPipe;
        /// <summary>
        /// 是否增加了面
        /// </summary>
        [DataMember(Name = "IsAdded", Order = 2)]
        public bool IsAdded;
        /// <summary>
        /// 是否修改了原有面
        /// </summary>
        [DataMember(Name = "IsEdited", Order = 3)]
        public bool IsEdited;
        /// <summary>
        /// 是否删除了原有面
        /// </summary>
        [DataMember(Name = "IsDeleted", Order = 4)]
        public bool IsDeleted;
        /// <summary>
        /// 管线的漏损
        /// </summary>
        [DataMember(Name = "Lose", Order = 5)]
        public double Lose;
        /// <summary>
        /// 管线的漏损率
        /// </summary>
        [DataMember(Name = "LoseRate", Order = 6)]
        public double LoseRate;
        /// <summary>
        /// 面点查询结果
        /// </summary>
        [DataMember(Name = "VirtualWaterMeters", Order = 7)]
        public FindResult VirtualWaterMeters;
        /// <summary>
        /// 定位点类型
        /// </summary>
        [DataMember(Name = "rectype", Order = 8)]
        public string rectype;
        /// <summary>
        /// 错误消息
        /// </summary>
        [DataMember(Name = "errorMsg", Order = 9)]
        string errorMsg = "";
        /// <summary>
        /// 构造方法
        /// </summary>
        public VirtualmeterResult()
        {
        }
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="errorMsg">错误消息</param>
        public VirtualmeterResult(string errorMsg)
        {
            // The message is kept in a private field marked as a DataMember, so DataContract
            // serialization includes it in the reply. A result built this way is sent with all
            // flags false, Lose and LoseRate zero, and VirtualWaterMeters and rectype null.
            this.errorMsg = errorMsg;
        }
    }
}
