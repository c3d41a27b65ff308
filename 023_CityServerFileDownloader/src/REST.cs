/*
 * Exposes the downloader as a WCF REST endpoint. A GET to DownloadToLocalDirectory with query
 * parameters is handed to FileDownloader.DownLoadFileToLocalDirectory, and its Status is returned
 * as JSON.
 */
using System;
using CityServer.Lawer;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;

namespace CityServer.FileDownloader
{
    [ServiceContract(Namespace = "http://www.gisvendor.example/civ")]
    public interface IREST
    {
        /// <summary>
        /// The request does not return until the download ends, because the handler waits on it.
        /// </summary>
        [OperationContract]
        [WebGet(
            UriTemplate = "DownloadToLocalDirectory?fileWebUrl={fileWebUrl}&fileLocalDirectory={fileLocalDirectory}&fileName={fileName}",
            ResponseFormat = WebMessageFormat.Json)]
        Status DownloadToLocalDirectory(string fileWebUrl, string fileLocalDirectory, string fileName);
        
    }

    public class REST : IREST
    {

        public Status DownloadToLocalDirectory(string fileWebUrl, string fileLocalDirectory, string fileName)
        {
            return FileDownloader.DownLoadFileToLocalDirectory(fileWebUrl, fileLocalDirectory, fileName);
        }
    }
}
