/*
 * Defines the print result model, which starts as a failure with an empty message and an empty
 * list of image names, so callers fill in only what actually succeeded.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Peldavia.MapGISCitySvr.Map
{
    /// <summary>
    /// 打印结果模型
    /// </summary>
    [DataContract]
    public class PrintMapResult
    {
        /// <summary>
        /// zipFileUrl and filePath are not set here and stay null until a caller assigns them.
        /// </summary>
        public PrintMapResult()
        {
            IsSuccess = false;
            Msg = "";
            fileNameList = new List<string>();
        }

        /// <summary>
        /// 是否图形均保存成功
        /// </summary>
        [DataMember(Order = 1)]
        public bool IsSuccess { set; get; }

        /// <summary>
        /// 成功失败描述信息
        /// </summary>
        [DataMember(Order = 2)]
        public string Msg { set; get; }
        /// <summary>
        /// 压缩包相对路径
        /// </summary>
        [DataMember(Order = 3)]
        public string zipFileUrl { set; get; }
        /// <summary>
        /// 图片保存文件夹路径
        /// </summary>
        [DataMember(Order = 4)]
        public string filePath { set; get; }
        /// <summary>
        /// 打印结果的图片名称列表
        /// </summary>
        [DataMember(Order = 5)]
        public List<string> fileNameList { set; get; }
    }
 
}
