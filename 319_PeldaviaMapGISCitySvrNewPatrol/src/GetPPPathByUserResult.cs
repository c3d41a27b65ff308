/*
 * Serializable response pairing a Status with GetMe, a list of PPPathBase routes. Both are created
 * in the constructor, so returning it untouched yields a default Status and zero routes.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// 根据当前用户获取巡查线路返回结果集描述类
    /// </summary>
    [DataContract]
    public class GetPPPathByUserResult
    {
        /// <summary>
        /// 根据当前用户获取巡查线路返回结果集描述类
        /// </summary>
        public GetPPPathByUserResult()
        {
            Say = new Status();
            GetMe = new List<PPPathBase>();
        }


        /// <summary>
        /// 状态描述对象
        /// </summary>
        [DataMember(Order = 1)]
        public Status Say { get; set; }

        /// <summary>
        /// 巡查线路列表
        /// </summary>
        [DataMember(Order = 2)]
        public List<PPPathBase> GetMe { get; set; }
    }
}
