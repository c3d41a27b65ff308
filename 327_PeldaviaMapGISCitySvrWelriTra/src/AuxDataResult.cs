/*
 * Serializable data contract for a query outcome: a success flag, error text, a list of
 * string-keyed string maps, a file path and a total count, each a public field.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.WelriTra
{
    /// <summary>
    /// 附属信息查询的返回结果
    /// </summary>
    [DataContract]
    public class AuxDataResult
    {
        /// <summary>
        /// 操作是否成功
        /// </summary>
        [DataMember] public bool isSuccess;
        /// <summary>
        /// 错误信息
        /// </summary>
        [DataMember] public string errMsg;
        /// <summary>
        /// 属性集合
        /// </summary>
        [DataMember] public List<Dictionary<string, string>> attributes;
        /// <summary>
        /// 文件地址，仅当查询属性总记录大于limited时使用
        /// </summary>
        [DataMember] public string filePath;
        /// <summary>
        /// 记录总数，仅当查询属性总记录小于等于limited时使用
        /// </summary>
        [DataMember] public int totalNum;

        /// <summary>
        /// Starts as a failed, empty result, so callers must set isSuccess to true themselves.
        /// </summary>
        public AuxDataResult()
        {
            this.isSuccess = false;
            this.errMsg = "";
            // Created here so callers can add rows without a null check.
            this.attributes = new List<Dictionary<string, string>>();
            this.filePath = "";
            this.totalNum = 0;
        }
    }
}
