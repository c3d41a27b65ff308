using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// 修改方案接口结果
    /// </summary>
    [DataContract]
    public class UpdatePlanResult
    {
        /// <summary>
        /// 修改方案接口结果
        /// </summary>
        public UpdatePlanResult()
        {
            // GetMe starts as the string "-1", so a reply that never sets it carries that value
            // rather than an empty string.
            Say = new Status();
            // Callers should read Say for success; GetMe is a free string whose meaning is set by
            // the service.
            GetMe = "-1";
        }


        /// <summary>
        /// 状态描述对象
        /// </summary>
        [DataMember(Order = 1)]
        public Status Say { get; set; }

        /// <summary>
        /// 修改结果
        /// </summary>
        [DataMember(Order = 2)]
        public string GetMe { get; set; }
    }
}
