using System.Runtime.Serialization;



namespace Peldavia.MapGISCitySvr.Edit
{
    /// <summary>
    /// 文件上传时返回的实体结果类
    /// </summary>
    [DataContract]
    public class UpLoadPostResult
    {
        /// <summary>
        /// 是否上传成功， 成功为true, 失败为false
        /// </summary>
        [DataMember(Order = 1)]
        public bool success;
        /// <summary>
        /// 成功或失败的message信息
        /// </summary>
        [DataMember(Order = 2)]
        public string message;
        /// <summary>
        /// 文件在Server上保存后的文件名
        /// </summary>
        [DataMember(Order = 3)]
        public string fileName;
    }
}
