/*
 * Declares a WCF contract for writing file bytes to the server's disk, either replacing a file or
 * appending to it chunk by chunk.
 */
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Peldavia.MapGISCitySvr.InfoExchange
{
    [ServiceContract]
    public interface IUploadService
    {
        /// <summary>
        /// Takes nothing and returns nothing; UploadService implements it as an empty method.
        /// </summary>
        [OperationContract]
        void DoWork();
        /// <summary>
        /// 动作上传
        /// </summary>
        /// <param name="filePath">文件保存路径</param>
        /// <param name="fileContext">文件内容</param>
        /// <param name="isAppend">是否是追加模式</param>
        [OperationContract]
        void ActionUpload(string filePath, byte[] fileContext, bool isAppend);
    }
}
