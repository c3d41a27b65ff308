/*
 * Defines the WCF contract for chunked file upload. Each ActionUpload call carries one chunk and
 * says whether it extends the file or starts it anew.
 */
using System.ServiceModel;

namespace Peldavia.MapGISCitySvr.InfoExchange
{
    /// <summary>
    /// 文件上传服务契约
    /// </summary>
    [ServiceContract]
    public interface IUploadService
    {
        [OperationContract]
        void DoWork();

        /// <summary>
        /// 大文件分批上传
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="fileContext">当前块数据</param>
        /// <param name="isAppend">增量上传</param>
        [OperationContract]
        void ActionUpload(string filePath, byte[] fileContext, bool isAppend);
    }
}
