/*
 * Runs media-file operations for a map service and reports the outcome in result objects. Each
 * public method looks up the map's data-source settings with SvrTool.GetMapInfo, fills a request
 * object with the map name from Aux2, an operation name and the caller's parameters, then sends it
 * through a GisSeverClient aimed at the DSN host and the port parsed from Aux1. Uploads first land
 * in the upload folder, then the GIS server is told either a local disk path or an HTTP URL,
 * chosen by comparing the caller-given host with the DSN. Downloads split the reply into an XML
 * header and a payload, write the payload under a fresh GUID folder, may run an external zip tool,
 * and schedule deletion tasks ten minutes later. Failures come back as flags and messages, except
 * when the named map service is unknown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;
using System.IO;
using Peldavia.MapGISCitySvr.Media;
using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Map;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapgisK9.GisSever.Client;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;
using System.Net;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;



using System.Collections.Concurrent;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using CityWorkFlow.Module;
using Robot;
using CityServer.Lawer;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 媒体资料管理
    /// </summary>
    [BasicHttpBindingService("BasicBufferInfo")]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class Media : IMediaFactory, IServiceFactory, ICloneable
    {
        #region 媒体资料管理接口

        /// <summary>
        /// 更新媒体文件
        /// </summary>
        /// <param name="strMapServerName">资源目录名</param>
        /// <param name="strLayerID">媒体内容层ID</param>
        /// <param name="strOID">媒体内容层特征OID</param>
        /// <param name="strFileList">操作后媒体文件矢量名及文件GUID列表（“;”分割同一条媒体记录多个文件，“|”分割不同媒体记录）：媒体文件矢量名+','+文件GUID_1+;+文件GUID2|媒体文件矢量名+','+文件GUID_1+;+文件GUID2……</param>
        /// <returns></returns>
        public CommonRtnStru UpdateMediaFile(string mapServerName, string strLayerID, string strOID, string strFileName, string strFileList, string strFileRemark)
        {
            // The map settings drive the whole call: Aux2 becomes the map name in the request, DSN
            // is the GIS server host and Aux1 must hold its port as a decimal integer.
            MapInfo MapInfo = GetMapInfo(mapServerName);
            // Every return path below sets m_strSuccess to the string "true" or "false" and fills
            // m_strMsgInfo, so callers compare strings rather than a boolean.
            CommonRtnStru m_CommonRtnStru = new CommonRtnStru();
            //构建操作请求信息
            PwMediaUpdateOpr UpdateSerialOper = new PwMediaUpdateOpr();
            UpdateSerialOper.mapName = MapInfo.LayersInfo.MapDataSource.Aux2;
            // The operation name is sent verbatim and selects the handler on the GIS server, so it
            // has to match that server's registered name character for character.
            UpdateSerialOper.opName = "GVP_MediaOpr.MediaUpdate";
            UpdateSerialOper.nLayerID = strLayerID;
            UpdateSerialOper.nOID = strOID;
            UpdateSerialOper.strFileName = strFileName;
            // The list is forwarded unparsed; its ';' and '|' layout described in the summary is
            // interpreted only by the GIS server.
            UpdateSerialOper.strFileList = strFileList;
            UpdateSerialOper.strFileRemark = strFileRemark;
            //构造Web服务请求客户端
            GisSeverClient gisSeverClient = new GisSeverClient();
            // Int32.Parse runs outside the try block, so a non-numeric Aux1 throws FormatException
            // straight to the caller instead of producing a "false" result.
            gisSeverClient.InitWebSvr(MapInfo.LayersInfo.MapDataSource.DSN, Int32.Parse(MapInfo.LayersInfo.MapDataSource.Aux1), "", false);
            BaseResultInfo rult;
            try
            {
                // Only the network send is guarded; a transport or server exception becomes a
                // failure whose message carries the full ex.ToString(), stack trace included.
                rult = gisSeverClient.SendRequest(UpdateSerialOper);
            }
            catch (Exception ex)
            {
                m_CommonRtnStru.m_strSuccess = "false";
                m_CommonRtnStru.m_strMsgInfo = "向 GIS Sever 发送请求时失败，原因是: " + ex.ToString();
                return m_CommonRtnStru;
            }
            // Here an ErrFlag of exactly 0 means the server rejected the request and RtnCode is
            // appended to the message; any other flag value goes on to the reply check.
            if (0 == rult.ErrFlag)
            {
                m_CommonRtnStru.m_strSuccess = "false";
                m_CommonRtnStru.m_strMsgInfo = "GIS Sever 已将本次请求置为失败, 原因是:" + rult.RtnCode;
                return m_CommonRtnStru;
            }
            else
            {
                // A non-zero flag is not enough: the reply bytes, decoded with the system default
                // code page, must contain at least one non-whitespace character, otherwise the
                // call is reported as failed.
                if (string.IsNullOrWhiteSpace(System.Text.Encoding.Default.GetString(rult.rtnData, 0, rult.rtnData.Length)))
                {
                    m_CommonRtnStru.m_strSuccess = "false";
                    m_CommonRtnStru.m_strMsgInfo = "GIS Sever 未反馈数据, City Sever 将本次请求记为失败";
                    return m_CommonRtnStru;
                }
            }
            // Success is reached only after the request was delivered, flagged non-zero and
            // answered with non-blank data.
            m_CommonRtnStru.m_strSuccess = "true";
            m_CommonRtnStru.m_strMsgInfo = "图片更新成功";
            return m_CommonRtnStru;
        }


        /// <summary>
        /// 删除媒体文件
        /// </summary>
        /// <param name="strMapServerName">地图名</param>
        /// <param name="strLayerID">媒体内容层ID</param>
        /// <param name="strOID">媒体内容层特征OID</param>
        /// <param name="strFiles">删除的媒体文件矢量名──：媒体文件矢量名,文件GUID|媒体文件矢量名,文件GUID……</param>
        /// <returns>操作结果信息（包含成功标志和操作信息字段成员）</returns>
        public CommonRtnStru DeleteMediaFile(string mapServerName, string strLayerID, string strOID, string strFiles)
        {
            // Follows the same request, send and check sequence as UpdateMediaFile, differing only
            // in the request type, the operation name and the success message.
            MapInfo MapInfo = GetMapInfo(mapServerName);
            CommonRtnStru m_CommonRtnStru = new CommonRtnStru();

            PwMediaDeleteOpr DeleteSerialOper = new PwMediaDeleteOpr();
            DeleteSerialOper.mapName = MapInfo.LayersInfo.MapDataSource.Aux2;
            // The operation name must match the GIS server's delete handler exactly.
            DeleteSerialOper.opName = "GVP_MediaOpr.MediaDelete";
            DeleteSerialOper.nLayerID = strLayerID;
            DeleteSerialOper.nOID = strOID;
            // strFiles is forwarded unparsed; its "name,GUID|name,GUID" layout is read only by the
            // GIS server.
            DeleteSerialOper.strFiles = strFiles;

            GisSeverClient gisSeverClient = new GisSeverClient();
            // As in the update, the port parse sits outside the try, so a bad Aux1 surfaces as an
            // exception, not as a "false" result.
            gisSeverClient.InitWebSvr(MapInfo.LayersInfo.MapDataSource.DSN, Int32.Parse(MapInfo.LayersInfo.MapDataSource.Aux1), "", false);

            BaseResultInfo rult;
            try
            {
                rult = gisSeverClient.SendRequest(DeleteSerialOper);
            }
            catch (Exception ex)
            {
                m_CommonRtnStru.m_strSuccess = "false";
                m_CommonRtnStru.m_strMsgInfo = "向 GIS Sever 发送请求时失败，原因是: " + ex.ToString();
                return m_CommonRtnStru;
            }
            // Zero ErrFlag marks a rejected request; the reason code is put into the message.
            if (0 == rult.ErrFlag)
            {
                m_CommonRtnStru.m_strSuccess = "false";
                m_CommonRtnStru.m_strMsgInfo = "GIS Sever 已将本次请求置为失败, 原因是:" + rult.RtnCode;
                return m_CommonRtnStru;
            }
            else
            {
                // A flagged-successful reply with blank content is still treated as a failure.
                if (string.IsNullOrWhiteSpace(System.Text.Encoding.Default.GetString(rult.rtnData, 0, rult.rtnData.Length)))
                {
                    m_CommonRtnStru.m_strSuccess = "false";
                    m_CommonRtnStru.m_strMsgInfo = "GIS Sever 未反馈数据, City Sever 将本次请求记为失败";
                    return m_CommonRtnStru;
                }
            }
            // Reached only when the send succeeded, the flag was non-zero and the reply had
            // content.
            m_CommonRtnStru.m_strSuccess = "true";
            m_CommonRtnStru.m_strMsgInfo = "图片删除成功";
            return m_CommonRtnStru;
        }

        /// <summary>
        /// 上传媒体文件
        /// </summary>
        /// <param name="strMapServerName">地图名</param>
        /// <param name="strLayerID">媒体内容层ID</param>
        /// <param name="strOID">媒体内容层特征OID</param>
        /// <param name="cityServerIp">CityServerIp（非默认端口时，为“ip:端口”）</param>
        /// <param name="strUID">文件UID</param>
        /// <param name="stream">上传文件流</param>
        /// <returns>操作结果信息（包含成功标志和操作信息字段成员），包含无GIS信息失败提醒</returns>
        public UpLoadResultInfo UpLoadMedia(string mapServerName, string strLayerID, string strOID, string cityServerIp, string strUID, Stream stream)
        {
            // The result has two halves: m_strToWeb* reports saving the file on this server,
            // m_strToGISServer* reports forwarding it to the GIS server; the second half stays
            // unset if the first fails.
            UpLoadResultInfo uploadResultInfo = new UpLoadResultInfo();
            string savefileExtName = "";
            string orignalFileName = "";
            try
            {
                // The upload folder is created on demand, so the first upload after deployment
                // works without a prepared directory.
                string savePath = EnvironmentTool.OutFilesUploadPath;
                if (!Directory.Exists(savePath))
                {
                    Directory.CreateDirectory(savePath);
                }
                // The parser reads the multipart request body and looks for the part named
                // "filedata"; its Filename and FileContents feed the rest of the method.
                HttpMultipartParser parser = new HttpMultipartParser(stream, "filedata");

                //原始文件名  
                orignalFileName = parser.Filename;
                // The extension is the text after the last dot, e.g. "site.photo.jpg" gives "jpg";
                // a name with no dot gives the whole name as the extension.
                string[] filesplit = parser.Filename.Split('.');
                savefileExtName = filesplit[filesplit.Length - 1];
                // Path.GetFileName strips any directory part, so the equality holds only when
                // neither value contains a separator; e.g. strUID "..\\x" yields "x", mismatches,
                // and the ArgumentException is turned into a web-side failure by the catch below.
                if (strUID != Path.GetFileName(strUID) || savefileExtName != Path.GetFileName(savefileExtName))
                {
                    throw new ArgumentException("文件名无效");
                }
                // The folder and name are joined by plain concatenation, so the file lands inside
                // the folder only when OutFilesUploadPath ends with a separator; FileMode.Create
                // overwrites an earlier file with the same UID and extension.
                using (FileStream fileStream = new FileStream(EnvironmentTool.OutFilesUploadPath + strUID + "." + savefileExtName, FileMode.Create, FileAccess.Write))
                {
                    fileStream.Write(parser.FileContents, 0, parser.FileContents.Length);
                    fileStream.Flush();
                }
            }
            catch (Exception ex)
            {
                // Any failure in parsing, validating or writing ends the call here with only the
                // web half filled in and the exception's Message as text.
                uploadResultInfo.m_strToWebSuccess = "false";
                uploadResultInfo.m_strToWebMsgInfo = ex.Message;
                return uploadResultInfo;
            }
            // From this point the web half is recorded as successful, even if forwarding to the
            // GIS server fails afterwards.
            uploadResultInfo.m_strToWebSuccess = "true";
            uploadResultInfo.m_strToWebMsgInfo = "媒体文件上传到Web成功！";

            MapInfo MapInfo = GetMapInfo(mapServerName);
            string cityServerName = Dns.GetHostName();
            string strOwnerCityServerName = cityServerIp;
            string strGISServerName = MapInfo.LayersInfo.MapDataSource.DSN;
            string strHttpPath = "http://" + strOwnerCityServerName + ":" + WebOperationContext.Current.IncomingRequest.UriTemplateMatch.BaseUri.Port +
                                            "/OutFile/UpLoadFiles/" + strUID + "." + savefileExtName;
            // The same concatenation as the write above, so this is exactly the file just saved.
            string strLocalPath = EnvironmentTool.OutFilesUploadPath + strUID + "." + savefileExtName;
            PwMediaUpLoadOpr UpLoadSerialOper = new PwMediaUpLoadOpr();
            //构建操作请求信息
            UpLoadSerialOper.mapName = MapInfo.LayersInfo.MapDataSource.Aux2;
            UpLoadSerialOper.opName = "GVP_MediaOpr.MediaUpLoad";
            UpLoadSerialOper.nLayerID = strLayerID;
            UpLoadSerialOper.nOID = strOID;
            UpLoadSerialOper.strFileName = orignalFileName;

            // A plain, case-sensitive string comparison decides locality: when the caller-given
            // host equals the DSN, the GIS server gets the disk path; otherwise it gets the HTTP
            // URL.
            UpLoadSerialOper.url = (strOwnerCityServerName == strGISServerName) ? strLocalPath : strHttpPath;
            // The flag travels as the string "1" or "0" alongside the url and must agree with
            // which form the url took.
            UpLoadSerialOper.bLocal = (strOwnerCityServerName == strGISServerName) ? "1" : "0";

            //构造Web服务请求客户端
            GisSeverClient gisSeverClient = new GisSeverClient();
            // The port is parsed outside the try, so a bad Aux1 throws here even though the web
            // half already succeeded.
            gisSeverClient.InitWebSvr(MapInfo.LayersInfo.MapDataSource.DSN, Int32.Parse(MapInfo.LayersInfo.MapDataSource.Aux1), "", false);
            BaseResultInfo rult;
            try
            {
                rult = gisSeverClient.SendRequest(UpLoadSerialOper);
            }
            catch (Exception ex)
            {
                uploadResultInfo.m_strToGISServerSuccess = "false";
                uploadResultInfo.m_strToGISServerMsgInfo = "向 GIS Sever 发送请求时失败，原因是: " + ex.ToString();
                // In the remote case the saved copy is removed on this failure path; in the local
                // case it stays on disk.
                if (strOwnerCityServerName != strGISServerName)
                {
                        File.Delete(strLocalPath);
                }
                return uploadResultInfo;
            }
            // Zero ErrFlag is a rejection; the saved copy is removed under the same remote-only
            // rule.
            if (0 == rult.ErrFlag)
            {
                uploadResultInfo.m_strToGISServerSuccess = "false";
                uploadResultInfo.m_strToGISServerMsgInfo = "GIS Sever 已将本次请求置为失败, 原因是:" + rult.RtnCode;
                if (strOwnerCityServerName != strGISServerName)
                {
                    File.Delete(strLocalPath);
                }
                return uploadResultInfo;
            }
            else
            {
                // A flagged-successful but blank reply still counts as failure, with the same
                // remote-only cleanup.
                if (string.IsNullOrWhiteSpace(System.Text.Encoding.Default.GetString(rult.rtnData, 0, rult.rtnData.Length)))
                {
                    uploadResultInfo.m_strToGISServerSuccess = "false";
                    uploadResultInfo.m_strToGISServerMsgInfo = "GIS Sever 未反馈数据, City Sever 将本次请求记为失败";
                    if (strOwnerCityServerName != strGISServerName)
                    {
                        File.Delete(strLocalPath);
                    }
                    return uploadResultInfo;
                }
            }
            // On success too, the saved copy is deleted once the request returns when the hosts
            // differ, and kept when the GIS server was given the local path.
            if (strOwnerCityServerName != strGISServerName)
            {
                File.Delete(strLocalPath);
            }
            uploadResultInfo.m_strToGISServerSuccess = "true";
            uploadResultInfo.m_strToGISServerMsgInfo = "媒体文件上传至GISServer成功";
            return uploadResultInfo;
        }

        /// <summary>
        /// 获取MapInfo
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <returns></returns>
        private MapInfo GetMapInfo(string mapServerName)
        {
            // Returns whatever SvrTool gives, including null for an unknown name; the callers in
            // the first region dereference the result without checking.
            return SvrTool.GetMapInfo(mapServerName);
        }
        #endregion

        public object Clone()
        {
            // MemberwiseClone makes a shallow copy; the class declares no fields, so the copy
            // carries no state of its own.
            return this.MemberwiseClone();
        }

        /// <summary>
        /// 获取媒体文件列表
        /// </summary>
        /// <param name="info">请求媒体结构体</param>
        /// <returns>媒体文件列表</returns>
        public MediaList _GetMediafilelist(MediaInfo info)
        {
            // Unlike the first region, this method checks for an unknown map service and reports
            // it as a FaultException, which reaches the client as a service fault.
            MapInfo mapinfo = SvrTool.GetMapInfo(info.ServerName);
            if(null==mapinfo)
            {
                throw new FaultException("服务不存在");
            }
            GisSeverClient gisclient = new GisSeverClient();
            gisclient.InitWebSvr(mapinfo.LayersInfo.MapDataSource.DSN,Int32.Parse(mapinfo.LayersInfo.MapDataSource.Aux1),"", false);
            PwMdiOpr opr = new PwMdiOpr();
            opr.mapName = mapinfo.LayersInfo.MapDataSource.Aux2;
            // The operation name is sent verbatim and must match the GIS server's handler name.
            opr.opName = "GVP_MediaOper.MediaLst";
            // long.Parse on layerid and tag runs before the try, so non-numeric text throws
            // FormatException to the caller.
            opr.nLayerID = long.Parse(info.layerid);
            opr.nOID = long.Parse(info.tag);
            BaseResultInfo rultinfo;
            MediaList medialist = new MediaList();
            try
            {
                // Any exception from the send yields Success false with no message text.
                rultinfo = gisclient.SendRequest(opr);
            }
            catch
            {
                medialist.Success = false;
                return medialist;
            }
            // Here success requires ErrFlag exactly 1, a stricter test than the zero check used by
            // update, delete and upload: a flag of 2 fails here but passes there.
            if (1 != rultinfo.ErrFlag)
            {
                medialist.Success = false;
                return medialist;
            }
            else
            {
                DataSet ds = new DataSet();
                // The reply is decoded with the default code page and parsed into a DataSet;
                // Success is set before the contents are inspected, so an empty or tableless reply
                // is a success with empty collections.
                rultinfo.ResultStr = Encoding.Default.GetString(rultinfo.rtnData, 0, rultinfo.rtnData.Length);
                Lawer.Base.Tools.GetDSFromXML(rultinfo.ResultStr, out ds);
                medialist.Success = true;
                if (null == ds)
                {
                    return medialist;
                }
                if (0 == ds.Tables.Count)
                {
                    return medialist;
                }
                // Only the first table is read; each row adds its OID column as key and its
                // FILENAME column as value to both collections.
                for (int i = 0; ds.Tables.Count > 0 && i < ds.Tables[0].Rows.Count; i++)
                {
                    medialist.fileguid_name.Add(ds.Tables[0].Rows[i]["OID"].ToString(), ds.Tables[0].Rows[i]["FILENAME"].ToString());
                    medialist.fileguid_path.Add(ds.Tables[0].Rows[i]["OID"].ToString(), ds.Tables[0].Rows[i]["FILENAME"].ToString());
                }
                return medialist;
            }
        }

        /// <summary>
        /// 下载媒体文件
        /// </summary>
        /// <param name="info">媒体文件下载的要素对象</param>
        /// <returns></returns>
        public MediaPath _GetMediafile(MediaInfo info)
        {
            MapInfo mapinfo = Lawer.Base.SvrTool.GetMapInfo(info.ServerName);
            if (null == mapinfo)
            {
                throw new FaultException("服务不存在");
            }
            
            // Starts optimistic; every failure path below flips Success to false before returning.
            MediaPath mediapath = new MediaPath();
            mediapath.Success = true;
            mediapath.HasFolder = true;
            // The deletion time is fixed here, ten minutes from the start of the call; the extra
            // zip-deletion tasks further down compute their own time when they are built.
            DateTime dealytime = DateTime.Now.AddMinutes(10);
            TaskCenter taskcenter = new TaskCenter();
            // One deferred deletion task is created up front, but its JobParam is filled and the
            // task is started only on the successful return paths.
            MediaFileDelete deletetask = new MediaFileDelete(new ScheduleExecutionOnce(dealytime));
            GisSeverClient gisclient = new GisSeverClient();
            gisclient.InitWebSvr(mapinfo.LayersInfo.MapDataSource.DSN,Int32.Parse(mapinfo.LayersInfo.MapDataSource.Aux1),"", false);
            PwMdiOpr opr = new PwMdiOpr();
            opr.mapName = mapinfo.LayersInfo.MapDataSource.Aux2;
            opr.opName = "GVP_MediaOper.MediaDownLoad";
            opr.nLayerID = long.Parse(info.layerid);
            opr.nOID = long.Parse(info.tag);
            opr.strFile = info.filename;
            opr.strGUID = info.fileguid;
            // The boolean is sent as the integer 1 or 0.
            opr.bProjectPic = info.isproject ? 1 : 0;
            MediaList medialist = new MediaList();
            BaseResultInfo rultinfo;
            try
            {
                rultinfo = gisclient.SendRequest(opr);
            }
            catch
            {
                mediapath.Success = false;
                return mediapath;
            }
            // Only an ErrFlag of exactly 1 is accepted before the reply bytes are examined.
            if (1 != rultinfo.ErrFlag)
            {
                mediapath.Success = false;
                return mediapath;
            }
            else
            {
                // The reply is a header, one separator byte with value 35, then the payload; e.g.
                // a 100-byte reply whose separator is at index 40 gives a 40-byte header (indexes
                // 0 to 39), and a payload that starts at 41 with datalen 100 - 40 - 1 = 59.
                int rufbyteslen = rultinfo.rtnData.Length;
                int rufheaderlen = 0;
                int index = 0;
                int len = 0;
                int isdecomp = - 1;
                string filepath = string.Empty;
                string ziplist = string.Empty;
                // If no byte 35 occurs, the scan stops at the end, the whole reply becomes the
                // header and datalen works out to -1, so the payload steps throw and the empty
                // catch turns that into Success false.
                while (index < rufbyteslen && rultinfo.rtnData[index]!=35)
                {
                    index++;
                }
                rufheaderlen = index;
                byte[] headerbytes = new byte[index];
                Array.Copy(rultinfo.rtnData,0, headerbytes, 0, index);
                string rult = string.Empty;
                // A new GUID per call gives each download its own folder, so concurrent requests
                // do not write into each other's files.
                string Uid = System.Guid.NewGuid().ToString();
                string strPath = EnvironmentTool.OutFilesDownloadPath+ Uid+"\\";
                try
                {
                    rult = Encoding.Default.GetString(headerbytes);
                    // The header is wrapped in an XML declaration and a single root element so
                    // that GetDSFromXML can parse it as one document.
                    rult = "<?xml version=\"1.0\" standalone=\"yes\"?><xmlDocument>" + rult + "</xmlDocument>";
                    DataSet info1 = new DataSet();
                    Lawer.Base.Tools.GetDSFromXML(rult, out info1);
                    // Columns are read by position from the first row only: 7 is the file name, 8
                    // a length, 9 a '|' separated list and 10 a flag whose value 1 marks a
                    // compressed payload.
                    if (info1.Tables.Count>0)
                    {
                        filepath = info1.Tables[0].Rows[0][7].ToString();
                        // A name ending in "zip" is written directly into the download root, e.g.
                        // root + "pack.zip"; any other name goes into the GUID subfolder, created
                        // if needed, e.g. root + guid + "\\p1.jpg". A name shorter than three
                        // characters makes Substring throw, which ends in Success false.
                        if(filepath.Substring(filepath.Length-3,3)=="zip")
                        {
                            filepath = EnvironmentTool.OutFilesDownloadPath + filepath;
                        }
                        else
                        {
                            DirectoryInfo directionInfo = new DirectoryInfo(strPath);
                            if (!directionInfo.Exists)
                            {
                                directionInfo.Create();
                            }
                            filepath = strPath + filepath;
                        }
                        // The length only gates the payload handling (it must be above 0); the
                        // bytes actually copied are datalen, derived from the reply size.
                        len = Int32.Parse(info1.Tables[0].Rows[0][8].ToString());
                        isdecomp = Int32.Parse(info1.Tables[0].Rows[0][10].ToString());
                    }
                    if (len>0)
                    {
                        index = index + 1;
                        int datalen = rufbyteslen - rufheaderlen - 1;
                        byte[] data;
                        // For a compressed payload the array is one byte longer than the data
                        // copied into it, so the written file ends with one extra zero byte; e.g.
                        // datalen 59 writes a 60-byte file.
                        if (isdecomp==1)
                        {
                            data = new byte[datalen + 1];
                        }
                        else
                        {
                            data = new byte[datalen];
                        }                       
                        Array.Copy(rultinfo.rtnData, index, data, 0, datalen);
                        // CreateFile swallows its own errors, so a failed write does not stop the
                        // steps that follow.
                        CreateFile(filepath, data);
                        // 说明_GetMediafile客户端发送请求下载到的是压缩包文件，这个压缩包文件只包含偏房地图以及矢量数据----临时统计方法
                        if (isdecomp==1)
                        {
                            // Compressed payload, folder wanted: the column-9 list is kept for the
                            // response and ZipDecompData.exe under bin is run with -D and the
                            // quoted file path; system blocks until the tool exits.
                            if (!info.iszip)
                            {
                                ziplist = info1.Tables[0].Rows[0][9].ToString();
                                string appPath = AppDomain.CurrentDomain.BaseDirectory + "bin\\ZipDecompData.exe";
                                string args = " -D \"" + filepath + "\"";
                                system(appPath, args);
                            }
                            else
                            {
                                // Compressed payload, zip wanted: the zip is handed back
                                // unchanged, HasFolder is false, and the zip in the download root
                                // is scheduled for deletion.
                                mediapath.Success = true;
                                mediapath.HasFolder = false;
                                mediapath.Pathroot = info1.Tables[0].Rows[0][7].ToString();
                                deletetask.JobParam = EnvironmentTool.OutFilesDownloadPath + mediapath.Pathroot;
                                taskcenter.AddTask(deletetask);
                                taskcenter.StartTask(deletetask);
                                return mediapath;
                            }
                        }
                        // Uncompressed payload with a zip requested: the tool is run with -Z on
                        // the GUID folder (its trailing backslash removed) and the response names
                        // "<guid>.zip" with an empty file list.
                        if (info.iszip)
                        {
                            string appPath = AppDomain.CurrentDomain.BaseDirectory + "bin\\ZipDecompData.exe";
                            string args = " -Z \"" + strPath.Substring(0, strPath.Length - 1) + "\"";
                            system(appPath, args);
                            mediapath.HasFolder = false;
                            mediapath.Pathroot = Uid + ".zip";
                            mediapath.Zipfilenames.Clear();
                            // Removing the last four characters turns Pathroot "g.zip" back into
                            // the folder name "g", so the first task removes the GUID folder; the
                            // second task gets Pathroot with ".zip" appended.
                            deletetask.JobParam = EnvironmentTool.OutFilesDownloadPath + mediapath.Pathroot.Substring(0, mediapath.Pathroot.Length-4);
                            taskcenter.AddTask(deletetask);
                            taskcenter.StartTask(deletetask);
                            MediaFileDelete zipdeletetask = new MediaFileDelete(new ScheduleExecutionOnce(DateTime.Now.AddMinutes(10)));
                            zipdeletetask.JobParam = EnvironmentTool.OutFilesDownloadPath + mediapath.Pathroot + ".zip";
                            taskcenter.AddTask(zipdeletetask);
                            taskcenter.StartTask(zipdeletetask);
                            return mediapath;
                        }
                        // An empty list means a single file: the folder is the GUID and the only
                        // listed name is the header's file name.
                        if (ziplist == string.Empty)
                        {  
                            mediapath.Success = true;
                            mediapath.HasFolder = true;
                            mediapath.Pathroot = Uid;
                            mediapath.Zipfilenames.Add(info1.Tables[0].Rows[0][7].ToString());
                        }
                        else
                        {
                            // With a list, the folder name is the header file name minus its last
                            // four characters and each '|' part becomes an entry; e.g. "pack.zip"
                            // with "a.jpg|b.jpg" gives Pathroot "pack" and entries "a.jpg" and
                            // "b.jpg".
                            string zipfilepath = info1.Tables[0].Rows[0][7].ToString();
                            zipfilepath = zipfilepath.Substring(0, zipfilepath.Length-4);
                            mediapath.Success = true;
                            mediapath.HasFolder = true;
                            mediapath.Pathroot = zipfilepath;
                            string[] zipfilenames = ziplist.Split(new char[] {'|'});
                            foreach (string filename in zipfilenames)
                            {
                                mediapath.Zipfilenames.Add(filename);                          
                            }
                        }
                        // When a folder is returned, that folder is scheduled for deletion, and
                        // for a compressed payload a second task is scheduled for the zip file
                        // named after it.
                        if(mediapath.HasFolder)
                        {
                            deletetask.JobParam = EnvironmentTool.OutFilesDownloadPath + mediapath.Pathroot;
                            if (isdecomp==1)
                            {
                                MediaFileDelete zipdeletetask = new MediaFileDelete(new ScheduleExecutionOnce(DateTime.Now.AddMinutes(10)));
                                zipdeletetask.JobParam = EnvironmentTool.OutFilesDownloadPath + mediapath.Pathroot + ".zip";
                                taskcenter.AddTask(zipdeletetask);
                                taskcenter.StartTask(zipdeletetask);
                            }
                        }
                        else
                        {
                            deletetask.JobParam = EnvironmentTool.OutFilesDownloadPath + mediapath.Pathroot.Substring(0, mediapath.Pathroot.Length-4);
                        }
                        // Each task is added to the TaskCenter before StartTask is called on it,
                        // the same order used on every return path.
                        taskcenter.AddTask(deletetask);
                        taskcenter.StartTask(deletetask);
                        return mediapath;
                    }
                }
                catch
                {
                }
                // Reached when the header held no table, the length was not above zero, or any
                // step inside the try threw.
                mediapath.Success = false;
                return mediapath;
            }
        }


        /// <summary>
        /// Reads every row of a fixed table over a fixed connection and writes each row's DATA
        /// column to savebasepath + FILENAME, reading in chunks the size of the DATALEN column; any
        /// error is swallowed and the result is always 1.
        /// </summary>
        private int DownloadfileFromDataBaseORC(string DBString, string filename, string fileguid, string tablename, string savebasepath)
        {
            try
            {
                using (System.Data.OracleClient.OracleConnection conn = new System.Data.OracleClient.OracleConnection("Data Source='ZALLATO';User Id='system';Password='<password>';"))
                {
                    String sql = "select FILENAME,DATALEN,DATA from 吴江管网.ma48";
                    System.Data.OracleClient.OracleCommand cmd = new System.Data.OracleClient.OracleCommand(sql, conn);
                    conn.Open();
                    // SequentialAccess lets GetBytes stream the large DATA column from an offset
                    // instead of loading the whole row first.
                    System.Data.OracleClient.OracleDataReader reader = cmd.ExecuteReader(CommandBehavior.SequentialAccess);
                    while (reader.Read())
                    {
                        int len = (int)reader.GetInt32(1);
                        byte[] buffer = (byte[])new byte[len];
                        filename = (string)reader.GetString(0);
                        FileStream fs = new FileStream(savebasepath+filename, FileMode.OpenOrCreate, FileAccess.Write);
                        BinaryWriter bin = new BinaryWriter(fs);
                        long index = 0;
                        long retLen = 0;
                        index = 0;
                        // GetBytes returns how many bytes it copied; the loop keeps going while a
                        // full chunk arrives, so with DATALEN 1000 and 2500 stored bytes it copies
                        // 1000, 1000, then gets 500 and leaves the loop, after which the buffer is
                        // written once more in full.
                        retLen = reader.GetBytes(2, index, buffer, 0, len);
                        while (retLen == len)
                        {
                            bin.Write(buffer);
                            bin.Flush();
                            index += len;
                            retLen = reader.GetBytes(2, index, buffer, 0, len);
                        }
                        bin.Write(buffer);
                        bin.Flush();
                        bin.Close();
                        fs.Close();
                    }
                    reader.Close();

                    conn.Close();
                }
            }
            catch 
            {
                
            }
            // The return value does not reflect whether any row was read or written.
            return 1;
        }
        /// <summary>
        /// Same chunked copy as the Oracle variant, but over SqlClient with the connection string
        /// taken from DBString; errors are swallowed and 1 is always returned.
        /// </summary>
        private int DownloadfileFromDataBaseSQL(string DBString, string filename, string fileguid, string tablename, string savebasepath) {
            try {
                using(System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(DBString)){
                    String sql = "select FILENAME,DATALEN,DATA from 吴江管网.ma48";
                    System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sql, conn);
                    conn.Open();
                    System.Data.SqlClient.SqlDataReader reader = cmd.ExecuteReader(CommandBehavior.SequentialAccess);
                    while (reader.Read()) {
                        int len = (int)reader.GetInt32(1);
                        byte[] buffer = (byte[])new byte[len];
                        filename = (string)reader.GetString(0);
                        FileStream fs = new FileStream(savebasepath + filename, FileMode.OpenOrCreate, FileAccess.Write);
                        BinaryWriter bin = new BinaryWriter(fs);
                        long index = 0;
                        long retLen = 0;
                        index = 0;
                        retLen = reader.GetBytes(2, index, buffer, 0, len);
                        // Continues while GetBytes fills the whole buffer; a short read ends the
                        // loop.
                        while (retLen == len) {
                            bin.Write(buffer);
                            bin.Flush();
                            index += len;
                            retLen = reader.GetBytes(2, index, buffer, 0, len);
                        }
                        bin.Write(buffer);
                        bin.Flush();
                        bin.Close();
                        fs.Close();
                    }
                    reader.Close();

                    conn.Close();
                }
            }
            catch
            {

            }
            // Returns 1 whatever happened inside the try.
            return 1;
        }

        /// <summary>
        /// Fetches ftppath to filepath with WebClient, whose DownloadFile accepts http and ftp
        /// URIs; returns 0 if anything throws, 1 otherwise.
        /// </summary>
        private int DownloadfileFromFTPHTTP(string ftppath, string filepath)
        {
            MediaPath mediapath = new MediaPath();
            WebClient httpclient = new WebClient();
            try
            {
                httpclient.DownloadFile(new Uri(ftppath), filepath);
            }
            catch
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// 通过文件名称，文件内容生成文件
        /// </summary>
        /// <param name="fname">文件名称</param>
        /// <param name="recdData">文件内容</param>
        private void CreateFile(string fname, byte[] recdData)
        {
            // FileMode.Create replaces an existing file of the same name; FileShare.ReadWrite lets
            // other handles open it meanwhile. Any exception is swallowed, so callers cannot tell
            // whether the file was written.
            try
            {
                //创建文件流，然后将得到的表溜着盗附给他
                FileStream fls = new FileStream(fname, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                BinaryWriter bw = new BinaryWriter(fls);
                bw.Write(recdData, 0, recdData.Length);
                //关闭结果文件
                bw.Close();
                fls.Close();//释放资源
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Starts the program hidden and without the shell, blocks the calling thread until it
        /// exits and returns its exit code; a start failure also returns 0, the same value as a
        /// clean exit.
        /// </summary>
        private static int system(String fileName, String args)
        {
            try
            {
                Process p = Process.Start(
                    new ProcessStartInfo()
                    {
                        UseShellExecute = false,
                        WindowStyle = ProcessWindowStyle.Hidden,
                        Arguments = args,
                        FileName = fileName
                    });
                p.WaitForExit();
                // After WaitForExit with no timeout the process has already exited, so ExitCode is
                // readable here.
                if (p.HasExited)
                {
                    return p.ExitCode;
                }
            }
            catch 
            { 
            
            }
            return 0;
        }



        /// <summary>
        /// 获取媒体文件列表
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="layerID">搜索图层ID>=0</param>
        /// <param name="mediaKeyWord">关键字查询字符串，默认填""，如果为null，则表示不以媒体表字段为查询依据</param>
        /// <param name="devCon">可空CityGML设备过滤语句，如 devCon=DevID='1' or DevID='110'</param>
        /// <param name="geometryType">几何对象，空间查询条件ArcGIS定义枚举，如Polygon,Polyline,Envelope</param>
        /// <param name="geometry">空间查询条件，如Polygon则为 x1,y1,...xn,yn，其他类型以此类推，必须为所在地图文档的真实地理坐标集</param>
        /// <returns>媒体记录信息类</returns> 
        public MediaDataList GetMediaDataList(string mapServerName, int layerID, string mediaKeyWord, string devCon, string geometryType, string geometry)
        {
            // Success is reported once the request was delivered; a reply with another flag still
            // returns success with an empty list.
            MediaDataList mediaDataList = new MediaDataList();

            MapInfo mapInfo = SvrTool.GetMapInfo(mapServerName);
            if (null == mapInfo)
            {
                throw new FaultException("服务不存在");
            }

            GisSeverClient opRequest = new GisSeverClient();
            // The port parse runs before the try, so a bad Aux1 throws to the caller.
            opRequest.InitWebSvr(mapInfo.LayersInfo.MapDataSource.DSN, Int32.Parse(mapInfo.LayersInfo.MapDataSource.Aux1), "", false);

            //构建查询操作
            PwMediaSelectOpr pwMediaSelOpr = new PwMediaSelectOpr();
            pwMediaSelOpr.mapName = mapInfo.LayersInfo.MapDataSource.Aux2;
            pwMediaSelOpr.opName = "GVP_MediaOpr.SelectMediaFile";
            pwMediaSelOpr.nLayerID = layerID;
            pwMediaSelOpr.strMediaKeyWord = mediaKeyWord;
            pwMediaSelOpr.strDevCon = devCon;
            BaseResultInfo mapResult;
            // geometryType picks the spatial filter; the match is case-sensitive and null or any
            // other text falls to the default, meaning no spatial filter.
            switch (geometryType)
            {
                case "Polyline":
                // Polyline input is handled exactly like Polygon: the text is parsed as a polygon
                // and sent as a polygon query.
                case "Polygon":
                    pwMediaSelOpr.nType = Convert.ToInt16(QUERY_RTYPE.QUERY_POLYGON);
                    Peldavia.MapGISCitySvr.Lawer.Base.Geometry polygon = Filter_Con_Geom.StringToGeom("Polygon", geometry, 1);
                    List<D_Dot> list = new List<D_Dot>();
                    // Points of all rings are concatenated in ring order into one flat array, and
                    // nPolyLen is that total count.
                    foreach (PointCollection pointCollection in (polygon as Polygon).Rings)
                    {
                        foreach (MapPoint mapPoint in pointCollection)
                        {
                            D_Dot tempDot = new D_Dot();
                            tempDot.x = mapPoint.X;
                            tempDot.y = mapPoint.Y;
                            list.Add(tempDot);
                        }
                    }
                    pwMediaSelOpr.nPolyLen = list.Count;
                    pwMediaSelOpr.pPolyXY = list.ToArray();
                    break;
                case "Envelope":
                    pwMediaSelOpr.nType = Convert.ToInt16(QUERY_RTYPE.QUERY_RECT);
                    D_Rect rect = new D_Rect();
                    // The text is read as "xmin,ymin,xmax,ymax" by position, e.g. "1,2,3,4" gives
                    // xmin 1, ymin 2, xmax 3, ymax 4; fewer than four parts or non-numeric text
                    // throws before the request is sent.
                    rect.xmin = double.Parse(geometry.Split(new char[] { ',' })[0]);
                    rect.ymin = double.Parse(geometry.Split(new char[] { ',' })[1]);
                    rect.xmax = double.Parse(geometry.Split(new char[] { ',' })[2]);
                    rect.ymax = double.Parse(geometry.Split(new char[] { ',' })[3]);
                    pwMediaSelOpr.rect = rect;
                    break;
                default:
                    pwMediaSelOpr.nType = Convert.ToInt16(QUERY_RTYPE.QUERY_ALL);
                    break;
            }

            try
            {
                mapResult = opRequest.SendRequest(pwMediaSelOpr);
            }
            catch
            {
                mediaDataList.success = false;
                return mediaDataList;
            }
            // Rows are read only when ErrFlag is 1; any other flag skips parsing and still ends in
            // success with no items.
            if (mapResult.ErrFlag == 0x01)
            {
                //构建返回数据集
                DataSet ds = new DataSet();
                mapResult.ResultStr = System.Text.Encoding.Default.GetString(mapResult.rtnData, 0, mapResult.rtnData.Length);
                // Wrapping the reply in a single <result> element lets several row fragments parse
                // as one XML document.
                mapResult.ResultStr = "<result>" + mapResult.ResultStr + "</result>";
                Lawer.Base.Tools.GetDSFromXML(mapResult.ResultStr, out ds);

                // A null DataSet or one without tables skips the loop; otherwise every row of the
                // first table becomes an item, read by column names that must match the server's
                // reply exactly.
                for (int i = 0; ds != null && ds.Tables.Count > 0 && i < ds.Tables[0].Rows.Count; i++)
                {
                    MediaDataItem tempData = new MediaDataItem();
                    // int.Parse and long.Parse throw on non-numeric cells, and that exception is
                    // not caught here.
                    tempData.layerID = int.Parse(ds.Tables[0].Rows[i]["LayerID"].ToString());
                    tempData.layerName = ds.Tables[0].Rows[i]["设备名称"].ToString();
                    tempData.OID = long.Parse(ds.Tables[0].Rows[i]["设备OID"].ToString());
                    tempData.fileName = ds.Tables[0].Rows[i]["文件名称"].ToString();
                    tempData.upLoadUser = ds.Tables[0].Rows[i]["上传用户"].ToString();
                    tempData.fileRemark = ds.Tables[0].Rows[i]["文件备注"].ToString();
                    tempData.fileGuid = ds.Tables[0].Rows[i]["OID"].ToString();
                    mediaDataList.mediaDataItemList.Add(tempData);
                }
            }
            mediaDataList.success = true;
            return mediaDataList;
        }
        
        /// <summary>
        /// 查询项目上传图片文件
        /// </summary>
        /// <param name="mapServerName">地图名称</param>
        /// <param name="layerID">用于数据下载请求的图层ID</param>
        /// <param name="OID">用于数据下载请求的要素OID</param>
        /// <returns>媒体记录信息类</returns>
        public MediaDataList QueryProjectMediaFile(string mapServerName, int layerID, int OID)
        {
            // Same request and parse pattern as GetMediaDataList, but the query is fixed to one
            // feature given by layer ID and OID.
            MediaDataList mediaDataList = new MediaDataList();

            MapInfo mapInfo = SvrTool.GetMapInfo(mapServerName);
            if (null == mapInfo)
            {
                throw new FaultException("服务不存在");
            }

            GisSeverClient opRequest = new GisSeverClient();
            opRequest.InitWebSvr(mapInfo.LayersInfo.MapDataSource.DSN, Int32.Parse(mapInfo.LayersInfo.MapDataSource.Aux1), "", false);

            //构建查询操作
            PwProjectMediaQueryOpr pwMediaSelOpr = new PwProjectMediaQueryOpr();
            pwMediaSelOpr.mapName = mapInfo.LayersInfo.MapDataSource.Aux2;
            pwMediaSelOpr.opName = "GVP_MediaOpr.QueryProjectMediaFile";
            pwMediaSelOpr.nLayerId = layerID;
            pwMediaSelOpr.nOid = OID;
            BaseResultInfo mapResult;
            try
            {
                mapResult = opRequest.SendRequest(pwMediaSelOpr);
            }
            catch
            {
                mediaDataList.success = false;
                return mediaDataList;
            }
            // Only an ErrFlag of 1 leads to parsing; any other value returns success with an empty
            // list.
            if (mapResult.ErrFlag == 0x01)
            {
                //构建返回数据集
                DataSet ds = new DataSet();
                mapResult.ResultStr = System.Text.Encoding.Default.GetString(mapResult.rtnData, 0, mapResult.rtnData.Length);
                mapResult.ResultStr = "<result>" + mapResult.ResultStr + "</result>";
                Lawer.Base.Tools.GetDSFromXML(mapResult.ResultStr, out ds);

                // Tables[0] is indexed directly, so the reply must contain at least one table when
                // the flag is 1.
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    MediaDataItem tempData = new MediaDataItem();
                    // Layer ID and OID are taken from the arguments and the layer name from the
                    // map's feature layer lookup, not from the reply; only the file columns come
                    // from each row.
                    tempData.layerID = layerID;
                    tempData.layerName = mapInfo.GetFeatureLayerByID(layerID).FeatureName;
                    tempData.OID = OID;
                    tempData.fileName = ds.Tables[0].Rows[i]["文件名"].ToString();
                    tempData.upLoadUser = ds.Tables[0].Rows[i]["上传人员"].ToString();
                    tempData.fileRemark = ds.Tables[0].Rows[i]["备注"].ToString();
                    tempData.fileType = ds.Tables[0].Rows[i]["文件类别"].ToString();
                    tempData.upLoadTime = ds.Tables[0].Rows[i]["上传时间"].ToString();
                    mediaDataList.mediaDataItemList.Add(tempData);
                }
            }
            mediaDataList.success = true;
            return mediaDataList;
        }


        /// <summary>
        /// 移动端文件上传
        /// </summary>
        /// <param name="data">上传数据</param>
        /// <returns>返回实体</returns>
        public ResultWithoutData UpLoadDeviceMediaFile(MobileMediaData data)
        {
            // The defaults stand for failure: code -404 and a failure message, returned unchanged
            // when the inner upload gives null.
            ResultWithoutData result = new ResultWithoutData();
            result.ResultCode = -404;
            result.ResultMessage = "上报失败";

            string mapServerName = data.mapServerName;
            string layerName = data.layerName;
            string elemGuid = data.elemGuid;
            string cityServerIp = data.cityServerIp;
            string path = data.path;
            string uploader = data.uploader;
            string fldName = data.fldName;
            bool isDelete = data.isDelete;
            // A null or whitespace Base64 string is normalised to empty before being passed on.
            string base64s = string.IsNullOrWhiteSpace(data.strBase64s) ? string.Empty : data.strBase64s;
            
            UpLoadResultInfo uploadResultInfo = UpLoadMobileMediaFile(mapServerName, layerName, fldName, elemGuid, cityServerIp, path, uploader, isDelete, base64s);
            // A null result means the path list was blank or none of its entries named an existing
            // file inside the upload folder.
            if (uploadResultInfo == null)
            {
                return result;
            }

            // Code 200 is set only when the GIS half reports the string "true"; the GIS message is
            // copied in either case.
            if (uploadResultInfo.m_strToGISServerSuccess.Equals("true"))
            {
                result.ResultCode = 200;
            }
            result.ResultMessage = uploadResultInfo.m_strToGISServerMsgInfo;
            return result;
        }
        /// <summary>
        /// 移动端文件上传
        /// </summary>
        /// <param name="mapServerName">资源目录名</param>
        /// <param name="layerName">关联层</param>
        /// <param name="fldName">关联字段</param>
        /// <param name="elemGuid">OID</param>
        /// <param name="cityServerIp">本机IP</param>
        /// <param name="path">文件路径</param>
        /// <param name="uploader">上传人员</param>
        /// <returns>操作结果信息（包含成功标志和操作信息字段成员）</returns>
        public UpLoadResultInfo UpLoadMobileMediaFile(string mapServerName, string layerName, 
            string fldName, string elemGuid, string cityServerIp, string path, string uploader, 
            bool isDelete, string strBase64s = "")
        {
            // A blank path list returns null instead of a result object; UpLoadDeviceMediaFile
            // maps that to its failure code.
            if(string.IsNullOrWhiteSpace(path))
            {
                return null;
            }
            UpLoadResultInfo uploadResultInfo = new UpLoadResultInfo();
            
            MapInfo mapInfo = GetMapInfo(mapServerName);
            string cityServerName = Dns.GetHostName();
            string strOwnerCityServerName = cityServerIp;
            string strGISServerName = mapInfo.LayersInfo.MapDataSource.DSN;
            // path is a comma-separated list of file names relative to the upload folder, e.g.
            // "a.jpg,b.jpg".
            string[] pathArr = path.Split(',');
            List<string> fileNameList = new List<string>();
            List<string> localAddrList = new List<string>();
            List<string> httpAddrList = new List<string>();
            string httpAddrHead = "http://" + strOwnerCityServerName + ":" + 
                WebOperationContext.Current.IncomingRequest.UriTemplateMatch.BaseUri.Port + 
                "/buffile/OutFiles/UpLoadFiles/";

            //本机IP和端口配置字典，如果有的话，使用它，不使用默认的CityServer地址
            string cityServerAddrFromDict = WorkFlowSupport.getDataDictValue("本机IP和端口");
            if (!string.IsNullOrWhiteSpace(cityServerAddrFromDict)) { httpAddrHead = "http://" + cityServerAddrFromDict + "/buffile/OutFiles/UpLoadFiles/"; }

            // The root is normalised to a full path ending in exactly one separator, so the prefix
            // test below cannot accept a sibling folder such as "UpLoadFiles2".
            string uploadRoot = Path.GetFullPath(EnvironmentTool.OutFilesUploadPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            for (int i = 0; i < pathArr.Count(); i++)
            {
                string onePath = pathArr[i];
                string localPath = EnvironmentTool.OutFilesUploadPath + onePath;
                // An entry is kept only if the file exists and its resolved full path stays under
                // the upload root; e.g. "..\\x.jpg" resolves outside and is skipped silently. The
                // three lists stay aligned by index.
                if (File.Exists(localPath) && Path.GetFullPath(localPath).StartsWith(uploadRoot, StringComparison.OrdinalIgnoreCase))
                {
                    fileNameList.Add(Path.GetFileName(localPath));
                    localAddrList.Add(localPath);
                    httpAddrList.Add(httpAddrHead + onePath);
                }
            }
            // If no entry survived the checks, the method returns null rather than sending an
            // empty request.
            if (fileNameList.Count == 0 || (localAddrList.Count + httpAddrList.Count) == 0)
            {
                return null;
            }

            PwMobileMediaUpLoadOpr UpLoadSerialOper = new PwMobileMediaUpLoadOpr();
            UpLoadSerialOper.mapName = mapInfo.LayersInfo.MapDataSource.Aux2;
            UpLoadSerialOper.opName = "GVP_MobileMediaOper.UpLoadMediaFile";
            UpLoadSerialOper.strLayerName = layerName;
            UpLoadSerialOper.strElemGUID = elemGuid;
            // File names, and the URLs below, are comma-joined in the same order, so the GIS
            // server can pair them by position.
            UpLoadSerialOper.strFileName = ListToString(fileNameList);
            UpLoadSerialOper.strBase64s = strBase64s;
            // The same case-sensitive host comparison as UpLoadMedia chooses between disk paths
            // with bLocal 1 and HTTP URLs with bLocal 0.
            if (strOwnerCityServerName == strGISServerName)
            {
                UpLoadSerialOper.bLocal = 1;
                UpLoadSerialOper.url = ListToString(localAddrList);
            }
            else
            {
                UpLoadSerialOper.bLocal = 0;
                UpLoadSerialOper.url = ListToString(httpAddrList);
            }
            UpLoadSerialOper.strUploader = uploader;
            UpLoadSerialOper.strFldName = fldName;

            GisSeverClient gisSeverClient = new GisSeverClient();
            // The host is the DSN captured earlier; the port is parsed outside the try, so a bad
            // Aux1 throws to the caller.
            gisSeverClient.InitWebSvr(strGISServerName, Int32.Parse(mapInfo.LayersInfo.MapDataSource.Aux1), "", false);
            BaseResultInfo rult;
            try
            {
                rult = gisSeverClient.SendRequest(UpLoadSerialOper);
            }
            catch (Exception ex)
            {
                uploadResultInfo.m_strToGISServerSuccess = "false";
                uploadResultInfo.m_strToGISServerMsgInfo = "向 GIS Sever 发送请求时失败，原因是: " + ex.ToString();
                // Local copies are removed only when the caller set isDelete and the GIS server is
                // a different host; the same rule holds on every outcome below.
                if (isDelete&&strOwnerCityServerName != strGISServerName)
                {
                    DelFileList(localAddrList);
                }
                return uploadResultInfo;
            }
            // Zero ErrFlag is a rejection; other values go on to the blank-reply check.
            if (0 == rult.ErrFlag)
            {
                uploadResultInfo.m_strToGISServerSuccess = "false";
                uploadResultInfo.m_strToGISServerMsgInfo = "GIS Sever 已将本次请求置为失败, 原因是:" + rult.RtnCode;
                if (isDelete&&strOwnerCityServerName != strGISServerName)
                {
                    DelFileList(localAddrList);
                }
                return uploadResultInfo;
            }
            else
            {
                // A flagged-successful reply with blank content is counted as a failure.
                if (string.IsNullOrWhiteSpace(System.Text.Encoding.Default.GetString(rult.rtnData, 0, rult.rtnData.Length)))
                {
                    uploadResultInfo.m_strToGISServerSuccess = "false";
                    uploadResultInfo.m_strToGISServerMsgInfo = "GIS Sever 未反馈数据, City Sever 将本次请求记为失败";
                    if (isDelete&&strOwnerCityServerName != strGISServerName)
                    {
                        DelFileList(localAddrList);
                    }
                    return uploadResultInfo;
                }
            }
            // On success, cleanup follows the same isDelete and remote-host rule.
            if (isDelete&&strOwnerCityServerName != strGISServerName)
            {
                DelFileList(localAddrList);
            }
            uploadResultInfo.m_strToGISServerSuccess = "true";
            uploadResultInfo.m_strToGISServerMsgInfo = "媒体文件上传至GISServer成功";
            return uploadResultInfo;
        }

        /// <summary>
        /// Joins items with commas and no trailing comma, e.g. ["a","b","c"] gives "a,b,c"; null or
        /// empty input gives "".
        /// </summary>
        private string ListToString(List<string> list)
        {
            string str = "";
            if (list == null || list.Count == 0)
            {
                return str;
            }
            for (int i = 0; i < list.Count; i++)
            {
                if (i == (list.Count - 1))
                {
                    str += list[i];
                }
                else
                {
                    str += (list[i] + ",");
                }
            }
            return str;
        }
        /// <summary>
        /// File.Delete does not throw for a missing file, but any other I/O error stops the loop
        /// and propagates, leaving later files in place.
        /// </summary>
        private void DelFileList(List<string> pathList)
        {
            foreach (string path in pathList)
            {
                File.Delete(path);
            }
        }
        
        /// <summary>
        /// 移动端文件获取
        /// </summary>
        /// <param name="mapServerName">资源目录名</param>
        /// <param name="layerName">关联层</param>
        /// <param name="fldName">关联字段</param>
        /// <param name="elemGuid">OID</param>
        /// <param name="fileNames">文件名集合（逗号分隔）</param>
        /// <param name="isproject"></param>
        /// <param name="iszip"></param>
        /// <returns>操作结果信息（包含成功标志和操作信息字段成员）</returns>
        public MediaPath DownMobileMediaFile(string mapServerName, string layerName,
            string fldName, string elemGuid, string fileNames, bool isproject, bool iszip)
        {
            // Follows the same download flow as _GetMediafile; only the request differs, naming
            // the feature by layer name, element GUID and field, and the files by a
            // comma-separated list.
            MapInfo mapinfo = Lawer.Base.SvrTool.GetMapInfo(mapServerName);
            if (null == mapinfo)
            {
                throw new FaultException("服务不存在");
            }
            MediaPath mediapath = new MediaPath();
            mediapath.Success = true;
            mediapath.HasFolder = true;
            DateTime dealytime = DateTime.Now.AddMinutes(10);
            TaskCenter taskcenter = new TaskCenter();
            MediaFileDelete deletetask = new MediaFileDelete(new ScheduleExecutionOnce(dealytime));
            GisSeverClient gisclient = new GisSeverClient();
            gisclient.InitWebSvr(mapinfo.LayersInfo.MapDataSource.DSN, Int32.Parse(mapinfo.LayersInfo.MapDataSource.Aux1), "", false);
            PwMobileMediaOpr opr = new PwMobileMediaOpr();
            opr.mapName = mapinfo.LayersInfo.MapDataSource.Aux2;
            opr.opName = "GVP_MobileMediaOper.DownMediaFile";
            opr.strLayerName = layerName;
            opr.strElemGUID = elemGuid;
            opr.strFiles = fileNames;
            // The boolean is sent as the integer 1 or 0.
            opr.bProjectPic = isproject ? 1 : 0;
            
            opr.strFldName = fldName;
            MediaList medialist = new MediaList();
            BaseResultInfo rultinfo;
            try
            {
                rultinfo = gisclient.SendRequest(opr);
            }
            catch
            {
                mediapath.Success = false;
                return mediapath;
            }
            // Only an ErrFlag of exactly 1 leads on to reading the reply bytes.
            if (1 != rultinfo.ErrFlag)
            {
                mediapath.Success = false;
                return mediapath;
            }
            else
            {
                int rufbyteslen = rultinfo.rtnData.Length;
                int rufheaderlen = 0;
                int index = 0;
                int len = 0;
                int isdecomp = - 1;
                string filepath = string.Empty;
                string ziplist = string.Empty;
                // Finds the separator byte 35 that ends the XML header; without one the whole
                // reply is treated as header and the later payload steps fail into Success false.
                while (index < rufbyteslen && rultinfo.rtnData[index]!=35)
                {
                    index++;
                }
                rufheaderlen = index;
                byte[] headerbytes = new byte[index];
                Array.Copy(rultinfo.rtnData,0, headerbytes, 0, index);
                string rult = string.Empty;
                // A fresh GUID per call keeps each download in its own folder.
                string Uid = System.Guid.NewGuid().ToString();
                string strPath = EnvironmentTool.OutFilesDownloadPath+ Uid+"\\";
                try
                {
                    rult = Encoding.Default.GetString(headerbytes);
                    rult = "<?xml version=\"1.0\" standalone=\"yes\"?><xmlDocument>" + rult + "</xmlDocument>";
                    DataSet info1 = new DataSet();
                    Lawer.Base.Tools.GetDSFromXML(rult, out info1);
                    // Reads only the first header row, by position: 7 file name, 8 length, 9 '|'
                    // list, 10 compressed flag.
                    if (info1.Tables.Count>0)
                    {
                        filepath = info1.Tables[0].Rows[0][7].ToString();
                        // Names ending in "zip" go straight into the download root; others go into
                        // the GUID subfolder, created on demand.
                        if(filepath.Substring(filepath.Length-3,3)=="zip")
                        {
                            filepath = EnvironmentTool.OutFilesDownloadPath + filepath;
                        }
                        else
                        {
                            DirectoryInfo directionInfo = new DirectoryInfo(strPath);
                            if (!directionInfo.Exists)
                            {
                                directionInfo.Create();
                            }
                            filepath = strPath + filepath;
                        }
                        len = Int32.Parse(info1.Tables[0].Rows[0][8].ToString());
                        isdecomp = Int32.Parse(info1.Tables[0].Rows[0][10].ToString());
                    }
                    // The payload is handled only when the header's length is above zero; the
                    // copied byte count still comes from the reply size.
                    if (len>0)
                    {
                        index = index + 1;
                        int datalen = rufbyteslen - rufheaderlen - 1;
                        byte[] data;
                        if (isdecomp==1)
                        {
                            data = new byte[datalen + 1];
                        }
                        else
                        {
                            data = new byte[datalen];
                        }
                        Array.Copy(rultinfo.rtnData, index, data, 0, datalen);
                        // CreateFile swallows write errors, so processing continues even if the
                        // file was not written.
                        CreateFile(filepath, data);
                        // 说明_GetMediafile客户端发送请求下载到的是压缩包文件，这个压缩包文件只包含偏房地图以及矢量数据----临时统计方法
                        if (isdecomp==1)
                        {
                            // Compressed payload without a zip request: keep the '|' list and
                            // unpack with ZipDecompData.exe -D, waiting for it to exit.
                            if (!iszip)
                            {
                                ziplist = info1.Tables[0].Rows[0][9].ToString();
                                string appPath = AppDomain.CurrentDomain.BaseDirectory + "bin\\ZipDecompData.exe";
                                string args = " -D \"" + filepath + "\"";
                                system(appPath, args);
                            }
                            else
                            {
                                // Compressed payload with a zip request: hand back the zip as is
                                // and schedule its deletion.
                                mediapath.Success = true;
                                mediapath.HasFolder = false;
                                mediapath.Pathroot = info1.Tables[0].Rows[0][7].ToString();
                                deletetask.JobParam = EnvironmentTool.OutFilesDownloadPath + mediapath.Pathroot;
                                taskcenter.AddTask(deletetask);
                                taskcenter.StartTask(deletetask);
                                return mediapath;
                            }
                        }
                        // Uncompressed payload with a zip request: pack the GUID folder with -Z
                        // and return "<guid>.zip" with an empty file list.
                        if (iszip)
                        {
                            string appPath = AppDomain.CurrentDomain.BaseDirectory + "bin\\ZipDecompData.exe";
                            string args = " -Z \"" + strPath.Substring(0, strPath.Length - 1) + "\"";
                            system(appPath, args);
                            mediapath.HasFolder = false;
                            mediapath.Pathroot = Uid + ".zip";
                            mediapath.Zipfilenames.Clear();
                            deletetask.JobParam = EnvironmentTool.OutFilesDownloadPath + mediapath.Pathroot.Substring(0, mediapath.Pathroot.Length-4);
                            taskcenter.AddTask(deletetask);
                            taskcenter.StartTask(deletetask);
                            MediaFileDelete zipdeletetask = new MediaFileDelete(new ScheduleExecutionOnce(DateTime.Now.AddMinutes(10)));
                            zipdeletetask.JobParam = EnvironmentTool.OutFilesDownloadPath + mediapath.Pathroot + ".zip";
                            taskcenter.AddTask(zipdeletetask);
                            taskcenter.StartTask(zipdeletetask);
                            return mediapath;
                        }
                        // Without a list the response is the GUID folder holding the single
                        // header-named file; with a list it is the zip name minus its last four
                        // characters plus each '|' entry.
                        if (ziplist == string.Empty)
                        {  
                            mediapath.Success = true;
                            mediapath.HasFolder = true;
                            mediapath.Pathroot = Uid;
                            mediapath.Zipfilenames.Add(info1.Tables[0].Rows[0][7].ToString());
                        }
                        else
                        {
                            string zipfilepath = info1.Tables[0].Rows[0][7].ToString();
                            zipfilepath = zipfilepath.Substring(0, zipfilepath.Length-4);
                            mediapath.Success = true;
                            mediapath.HasFolder = true;
                            mediapath.Pathroot = zipfilepath;
                            string[] zipfilenames = ziplist.Split(new char[] {'|'});
                            foreach (string filename in zipfilenames)
                            {
                                mediapath.Zipfilenames.Add(filename);                          
                            }
                        }
                        // Folder responses get a deletion task for the folder, plus one for the
                        // zip file when the payload was compressed.
                        if(mediapath.HasFolder)
                        {
                            deletetask.JobParam = EnvironmentTool.OutFilesDownloadPath + mediapath.Pathroot;
                            if (isdecomp==1)
                            {
                                MediaFileDelete zipdeletetask = new MediaFileDelete(new ScheduleExecutionOnce(DateTime.Now.AddMinutes(10)));
                                zipdeletetask.JobParam = EnvironmentTool.OutFilesDownloadPath + mediapath.Pathroot + ".zip";
                                taskcenter.AddTask(zipdeletetask);
                                taskcenter.StartTask(zipdeletetask);
                            }
                        }
                        else
                        {
                            deletetask.JobParam = EnvironmentTool.OutFilesDownloadPath + mediapath.Pathroot.Substring(0, mediapath.Pathroot.Length-4);
                        }
                        // Added before being started, as on every other return path.
                        taskcenter.AddTask(deletetask);
                        taskcenter.StartTask(deletetask);
                        return mediapath;
                    }
                }
                catch
                {
                }
                // Reached when the header had no table, the length was not above zero or any step
                // threw.
                mediapath.Success = false;
                return mediapath;
            }
        }

        /// <summary>
        /// 移动端文件获取
        /// </summary>
        /// <param name="mapServerName">资源目录名</param>
        /// <param name="layerName">关联层</param>
        /// <param name="fldName">关联字段</param>
        /// <param name="elemGuid">OID</param>
        /// <returns>操作结果信息（包含成功标志和操作信息字段成员）</returns>
        public ResultData<string> QueryMobileMediaFile(string mapServerName, string layerName,
            string fldName, string elemGuid)
        {
            // Defaults mean failure; code 200 is set only after every entry has been built.
            ResultData<string> result = new ResultData<string>();
            result.ResultCode = -1;
            result.ResultMessage = "查询失败";

            MapInfo mapInfo = Lawer.Base.SvrTool.GetMapInfo(mapServerName);
            if (null == mapInfo)
            {
                throw new FaultException("服务不存在");
            }
            GisSeverClient gisclient = new GisSeverClient();
            gisclient.InitWebSvr(mapInfo.LayersInfo.MapDataSource.DSN, Int32.Parse(mapInfo.LayersInfo.MapDataSource.Aux1), "", false);
            PwMobileMediaOpr opr = new PwMobileMediaOpr();
            opr.mapName = mapInfo.LayersInfo.MapDataSource.Aux2;
            opr.opName = "GVP_MobileMediaOper.QueryMediaFile";
            opr.strLayerName = layerName;
            opr.strElemGUID = elemGuid;
            opr.strFldName = fldName;
            MediaList medialist = new MediaList();
            BaseResultInfo rultinfo;
            try
            {
                rultinfo = gisclient.SendRequest(opr);
            }
            catch
            {
                return result;
            }
            // Only an ErrFlag of exactly 1 proceeds to reading the payload.
            if (1 != rultinfo.ErrFlag)
            {
                return result;
            }
            else
            {
                // Same header and payload split as the download methods: the header runs up to the
                // first byte equal to 35 and the payload follows that byte.
                int rufbyteslen = rultinfo.rtnData.Length;
                int rufheaderlen = 0;
                int index = 0;
                int len = 0;
                int isdecomp = -1;
                string filepath = string.Empty;
                while (index < rufbyteslen && rultinfo.rtnData[index] != 35)
                {
                    index++;
                }
                rufheaderlen = index;
                byte[] headerbytes = new byte[index];
                Array.Copy(rultinfo.rtnData, 0, headerbytes, 0, index);
                string rult = string.Empty;
                string Uid = Guid.NewGuid().ToString();
                string strPath = EnvironmentTool.OutFilesDownloadPath + Uid + "\\";
                // The GUID folder is created before the header is parsed, so it exists even if
                // parsing fails afterwards.
                DirectoryInfo directionInfo = new DirectoryInfo(strPath);
                if (!directionInfo.Exists)
                {
                    directionInfo.Create();
                }
                try
                {
                    rult = Encoding.Default.GetString(headerbytes);
                    rult = "<?xml version=\"1.0\" standalone=\"yes\"?><xmlDocument>" + rult + "</xmlDocument>";
                    DataSet info1 = new DataSet();
                    Lawer.Base.Tools.GetDSFromXML(rult, out info1);
                    // Only the first header row is read; column 7 is joined onto the GUID folder,
                    // so the payload always lands inside that folder.
                    if (info1.Tables.Count > 0)
                    {
                        filepath = info1.Tables[0].Rows[0][7].ToString();
                        filepath = strPath + filepath;
                        len = Int32.Parse(info1.Tables[0].Rows[0][8].ToString());
                        isdecomp = Int32.Parse(info1.Tables[0].Rows[0][10].ToString());
                    }
                    
                    // Unlike the download methods there is no length gate here: the payload is
                    // always written, even when the header carried no table.
                    index = index + 1;
                    int datalen = rufbyteslen - rufheaderlen - 1;
                    byte[] data;
                    if (isdecomp == 1)
                    {
                        data = new byte[datalen + 1];
                    }
                    else
                    {
                        data = new byte[datalen];
                    }
                    Array.Copy(rultinfo.rtnData, index, data, 0, datalen);
                    CreateFile(filepath, data);
                    // 说明_GetMediafile客户端发送请求下载到的是压缩包文件，这个压缩包文件只包含偏房地图以及矢量数据----临时统计方法
                    if (isdecomp == 1)
                    {
                        // A compressed payload is extracted next to itself, and column 9 lists,
                        // separated by '|', the image names expected in that folder.
                        UnZip(filepath, Path.GetDirectoryName(filepath));
                        foreach (string onePicPath in info1.Tables[0].Rows[0][9].ToString().Split('|'))
                        {
                            string fName = Path.Combine(Path.GetDirectoryName(filepath), onePicPath);
                            ImageClass ic = new ImageClass();
                            DateTime beginTime = DateTime.Now;
                            // Spins without any delay until OpenSrcImage succeeds or about ten
                            // seconds have passed, and then carries on whether or not an image was
                            // opened.
                            while ((DateTime.Now - beginTime).Seconds < 10)
                            {
                                if (ic.OpenSrcImage(fName))
                                {
                                    break;
                                }
                            }
                            // The thumbnail is "small" plus the image's base name with a .jpg
                            // extension in the same folder, e.g. "p1.png" gives "smallp1.jpg".
                            string small = string.Format("{0}\\{1}{2}.jpg", Path.GetDirectoryName(filepath), "small", Path.GetFileNameWithoutExtension(onePicPath));
                            ic.GetReducedImage(200, 200, small);
                            // Each entry is the relative path
                            // "BufFile\\OutFiles\\DownLoadFiles\\<guid>\\<name>" followed by '|'
                            // and the thumbnail file name; this literal prefix has to stay in step
                            // with where OutFilesDownloadPath points.
                            string strRet = string.Format("BufFile\\OutFiles\\DownLoadFiles\\{0}\\{1}", Uid, onePicPath);
                            strRet += string.Format("|{0}", Path.GetFileName(small)); ;
                            result.DataList.Add(strRet);
                        }
                    }
                    else
                    {
                        // An uncompressed payload is a single image: the same open-wait, thumbnail
                        // and entry format are applied to the written file itself.
                        ImageClass ic = new ImageClass();
                        DateTime beginTime = DateTime.Now;
                        while ((DateTime.Now - beginTime).Seconds < 10)
                        {
                            if (ic.OpenSrcImage(filepath))
                            {
                                break;
                            }
                        }
                        string small = string.Format("{0}\\{1}{2}.jpg", Path.GetDirectoryName(filepath), "small", Path.GetFileNameWithoutExtension(filepath));
                        ic.GetReducedImage(200, 200, small);
                        string strRet = string.Format("BufFile\\OutFiles\\DownLoadFiles\\{0}\\{1}", Uid, Path.GetFileName(filepath));
                        strRet += string.Format("|{0}", Path.GetFileName(small));
                        result.DataList.Add(strRet);
                    }
                }
                catch
                {
                    // Any exception returns code -1, but entries added before the failure remain
                    // in DataList.
                    return result;
                }
            }
            result.ResultCode = 200;
            result.ResultMessage = "查询成功";
            return result;
        }

        /// <summary>
        /// 删除临时文件目录
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="dirPath"></param>
        /// <returns></returns>
        public ResultWithoutData DeleteMobileMediaTempDir(string mapServerName, string dirPath)
        {
            // The result is returned without exceptions: invalid, missing or failing deletes
            // become code -1 with a message.
            ResultWithoutData result = new ResultWithoutData();
            try
            {
                string filePath = EnvironmentTool.BufFilePath;
                // The site root is everything in BufFilePath before the first "BufFile", e.g.
                // "D:\\site\\BufFile\\" gives "D:\\site\\"; a path without "BufFile" makes Remove
                // throw, which the catch reports.
                string rootPath = filePath.Remove(filePath.IndexOf("BufFile"));
                // The allowed root is normalised to a full path with one trailing separator, e.g.
                // "D:\\site\\BufFile\\".
                string bufRoot = Path.GetFullPath(Path.Combine(rootPath, "BufFile")).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                // dirPath is relative to the site root, e.g. "BufFile\\OutFiles\\DownLoadFiles\\g"
                // resolves inside the allowed root, while "..\\other" resolves outside and is
                // rejected below.
                string targetPath = Path.GetFullPath(rootPath + dirPath);
                if (!targetPath.StartsWith(bufRoot, StringComparison.OrdinalIgnoreCase))
                {
                    result.ResultCode = -1;
                    result.ResultMessage = "目录无效，删除失败";
                    return result;
                }
                DirectoryInfo info = new DirectoryInfo(targetPath);
                if (info.Exists)
                {
                    // Deletes the folder recursively, including everything inside it.
                    info.Delete(true);
                }
                else
                {
                    result.ResultCode = -1;
                    result.ResultMessage = "目录不存在，删除失败";
                    return result;
                }
            }
            catch (Exception ex)
            {
                result.ResultCode = -1;
                result.ResultMessage = ex.Message;
                return result;
            }
            result.ResultCode = 200;
            result.ResultMessage = "删除成功";
            return result;
        }

        /// <summary>
        /// A missing archive returns silently; otherwise every entry is written into ZipedFolder.
        /// </summary>
        private void UnZip(string FileToUpZip, string ZipedFolder)
        {
            if (!File.Exists(FileToUpZip))
            {
                return;
            }
            if (!Directory.Exists(ZipedFolder))
            {
                Directory.CreateDirectory(ZipedFolder);
            }

            ZipInputStream s = null;
            ZipEntry theEntry = null;
            string fileName;
            FileStream streamWriter = null;
            try
            {
                s = new ZipInputStream(File.OpenRead(FileToUpZip));

                while ((theEntry = s.GetNextEntry()) != null)
                {
                    if (theEntry.Name != String.Empty)
                    {
                        // Path.GetFileName drops any folders inside the archive, so all entries
                        // land directly in ZipedFolder and entries sharing a base name overwrite
                        // one another through File.Create.
                        fileName = Path.Combine(ZipedFolder, Path.GetFileName(theEntry.Name));
                        if (fileName.EndsWith("/") || fileName.EndsWith("\\"))
                        {
                            Directory.CreateDirectory(fileName);
                            continue;
                        }

                        streamWriter = File.Create(fileName);
                        int size = 2048;
                        byte[] data = new byte[2048];
                        while (true)
                        {
                            // Copies the current entry in chunks of up to 2048 bytes until Read
                            // returns 0 at the end of that entry.
                            size = s.Read(data, 0, data.Length);
                            if (size > 0)
                            {
                                streamWriter.Write(data, 0, size);
                            }
                            else
                            {
                                break;
                            }
                        }
                        streamWriter.Close();
                        streamWriter = null;
                    }
                }
            }
            finally
            {
                // Closes a half-written output file and the archive stream even when extraction
                // throws part way.
                if (streamWriter != null)
                {
                    streamWriter.Close();
                    streamWriter = null;
                }
                if (theEntry != null)
                {
                    theEntry = null;
                }
                if (s != null)
                {
                    s.Close();
                    s = null;
                }
                // Runs a full collection and then a generation-1 collection after every
                // extraction, whether or not it succeeded.
                GC.Collect();
                GC.Collect(1);
            }
        }

        /// <summary>
        /// 为图片生成缩略图
        /// </summary>
        /// <param name="originalImagePath">源图路径（物理路径）</param>
        /// <param name="thumbnailPath">缩略图路径（物理路径）</param>
        /// <param name="width">缩略图宽度</param>
        /// <param name="height">缩略图高度</param>
        /// <param name="mode">生成缩略图的方式 HW指定高宽缩放（可能变形）；W指定宽，高按比例；H指定高，宽按比例；Cut指定高宽裁减（不变形）</param>
        public static void MakeThumbnail(string originalImagePath, string thumbnailPath, int width, int height, string mode)
        {
            // Image.FromFile keeps the source file open until the finally block disposes the
            // image.
            Image originalImage = Image.FromFile(originalImagePath);

            int towidth = width;
            int toheight = height;

            int x = 0;
            int y = 0;
            int ow = originalImage.Width;
            int oh = originalImage.Height;

            // Integer arithmetic throughout: for an 800x600 source at 200x200, "W" gives 200x150
            // (600*200/800), "H" gives 266x200 (800*200/600 truncated), "HW" or any unknown mode
            // stretches to 200x200.
            switch (mode)
            {
                case "W":
                    toheight = originalImage.Height * width / originalImage.Width;
                    break;
                case "H":
                    towidth = originalImage.Width * height / originalImage.Height;
                    break;
                case "Cut":
                    // "Cut" keeps the target shape by cropping the centre: for 800x600 to 200x200
                    // the source is wider, so a 600x600 square starting at x = 100 is taken.
                    if ((double)originalImage.Width / (double)originalImage.Height > (double)towidth / (double)toheight)
                    {
                        oh = originalImage.Height;
                        ow = originalImage.Height * towidth / toheight;
                        y = 0;
                        x = (originalImage.Width - ow) / 2;
                    }
                    else
                    {
                        ow = originalImage.Width;
                        // For a source that is not wider, e.g. 600x800 to 200x200, the full width
                        // is kept and a 600x600 square starting at y = 100 is taken.
                        oh = originalImage.Width * height / towidth;
                        x = 0;
                        y = (originalImage.Height - oh) / 2;
                    }
                    break;
                case "HW"://指定高宽缩放（可能变形）                 
                default:
                    break;
            }
            //新建一个bmp图片
            Image bitmap = new System.Drawing.Bitmap(towidth, toheight);
            //新建一个画板
            Graphics g = System.Drawing.Graphics.FromImage(bitmap);
            //设置高质量插值法
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
            //设置高质量,低速度呈现平滑程度
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            //清空画布并以透明背景色填充
            g.Clear(Color.Transparent);
            //在指定位置并且按指定大小绘制原图片的指定部分
            g.DrawImage(originalImage, new Rectangle(0, 0, towidth, toheight),
            new Rectangle(x, y, ow, oh),
            GraphicsUnit.Pixel);
            // An exception from Save still reaches the caller, and in every case the finally
            // disposes the source image, the bitmap and the Graphics object.
            try
            {
                //以jpg格式保存缩略图
                bitmap.Save(thumbnailPath, System.Drawing.Imaging.ImageFormat.Jpeg);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                originalImage.Dispose();
                bitmap.Dispose();
                g.Dispose();
            }
        }

    }
}
