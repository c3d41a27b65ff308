/*
 * Declares a WCF service contract with one remotely callable string-returning operation.
 */
using System.ServiceModel;
using System.ServiceModel.Web;

namespace TelnoDex
{
    [ServiceContract]
    public interface IFilePreview
    {
        /// <summary>
        /// Without this attribute WCF would not expose the method to clients.
        /// </summary>
        [OperationContract]
        string GetPreview(string filePath, string previewPath, int millisecondsTimeout);
    }
}
