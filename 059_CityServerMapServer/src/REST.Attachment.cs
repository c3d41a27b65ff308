using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Web;
using CityServer.Lawer;
using Newtonsoft.Json;

namespace CityServer.MapServer
{
    /// <summary>
    /// A feature's attachments: the media files kept for it (CIV_MEDIAFILE, which 003's media jobs keep,
    /// each under CityTemp\solution\store name\store file name), listed by their record ids, and one of
    /// them by its id.
    /// </summary>
    public partial class REST
    {
        public Message GetAttachmentsInfo(string mapServerName, string layerId, string objectId, string f)
        {
            DataTable dt = DataBaseHelper.ExecuteDataTable("SELECT ID, FILENAME, FILESIZE FROM CIV_MEDIAFILE WHERE MAPSERVERNAME = @mapServerName AND LAYERID = @layerId AND DEVOID = @oid ORDER BY ID",
                new[] { new SqlParameter("@mapServerName", mapServerName), new SqlParameter("@layerId", layerId), new SqlParameter("@oid", objectId) });
            List<object> infos = new List<object>();
            foreach (DataRow row in dt.Rows)
            {
                string name = row["FILENAME"].ToString();
                infos.Add(new { id = DBTool.ToInt(row["ID"]), contentType = MimeMapping.GetMimeMapping(name), size = DBTool.ToInt(row["FILESIZE"]), name });
            }
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(new { attachmentInfos = infos }), "application/json; charset=utf-8");
        }

        public Message GetAttachmentsInfoPost(string mapServerName, string layerId, string objectId, Stream requestStream)
        {
            return GetAttachmentsInfo(mapServerName, layerId, objectId, PostParams(requestStream)["f"]);
        }

        /// <summary>The attachment's file; 404 for an id the feature has not, or a file that is gone.</summary>
        public Stream GetAttachment(string mapServerName, string layerId, string objectId, string attachmentId)
        {
            DataTable dt = DataBaseHelper.ExecuteDataTable("SELECT FILENAME, STORENAME, STOREFILENAME FROM CIV_MEDIAFILE WHERE MAPSERVERNAME = @mapServerName AND LAYERID = @layerId AND DEVOID = @oid AND ID = @id",
                new[] { new SqlParameter("@mapServerName", mapServerName), new SqlParameter("@layerId", layerId), new SqlParameter("@oid", objectId), new SqlParameter("@id", DBTool.ToInt(attachmentId)) });
            string path = dt.Rows.Count == 0 ? null : AppHome.CityTemp + "\\" + AppConfigXml.SolutionName + "\\" + dt.Rows[0]["STORENAME"] + "\\" + dt.Rows[0]["STOREFILENAME"];
            if (path == null || !File.Exists(path))
            {
                throw new WebFaultException(System.Net.HttpStatusCode.NotFound);
            }
            WebOperationContext.Current.OutgoingResponse.ContentType = MimeMapping.GetMimeMapping(dt.Rows[0]["FILENAME"].ToString());
            return new MemoryStream(File.ReadAllBytes(path));
        }

        public Stream GetAttachmentPost(string mapServerName, string layerId, string objectId, string attachmentId, Stream requestStream)
        {
            return GetAttachment(mapServerName, layerId, objectId, attachmentId);
        }

        /// <summary>
        /// The files uploaded before (path: comma-separated, under the upload folder OutFiles\UpLoadFiles) taken
        /// in as the media files of the feature of the layer whose relation field (fldName) holds elemGuid, by
        /// the media service (314) on the GIS server; this server named by the address the request came to.
        /// </summary>
        public Status UpLoadMediaFile(string mapServerName, string layerName, string fldName, string elemGuid, string path, string uploader)
        {
            Peldavia.MapGISCitySvr.Media.UpLoadResultInfo result = new Peldavia.MapGISCitySvr.Media.MediaREST().UpLoadMobileMediaFile(mapServerName, layerName, fldName, elemGuid,
                WebOperationContext.Current.IncomingRequest.UriTemplateMatch.BaseUri.Host, path, uploader);
            if (result == null)
                return new Status("1001", "没有找到要上传的媒体文件：" + path);
            if (result.m_strToGISServerSuccess != "true")
                return new Status("1002", result.m_strToGISServerMsgInfo);
            return new Status { info = result.m_strToGISServerMsgInfo };
        }
    }
}
