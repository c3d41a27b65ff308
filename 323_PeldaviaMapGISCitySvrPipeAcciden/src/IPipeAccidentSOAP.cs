using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;

using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.PipeAccident
{
    /// <summary>
    /// 爆管SOAP服务接口
    /// </summary>
    [ServiceContract]
    public interface IPipeAccidentSOAP
    {
        #region IPipeAccidentSOAP接口
        /// <summary>
        /// 上传爆管附件
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="files"></param>
        /// <returns></returns>
        [OperationContract]
        string UploadRecordFiles(string guid, List<FileEntry> files);

        /// <summary>
        /// 获取爆管附件文件列表
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        [OperationContract]
        List<string> DownloadRecordFiles(string guid);

        /// <summary>
        /// 获取信息单
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        [OperationContract]
        byte[] DownloadRecordExcel(string info);

        /// <summary>
        /// 获取爆管上传文件
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        [OperationContract]
        byte[] DownloadRecordFile(string guid, string name);

        /// <summary>
        /// 删除爆管上传附件
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        [OperationContract]
        string DropRecordFiles(string guid);
        #endregion
    }
}
