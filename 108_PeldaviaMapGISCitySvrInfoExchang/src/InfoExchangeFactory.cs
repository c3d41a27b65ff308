/*
 * Defines the data contracts used by the info-exchange routes and the REST endpoint class that
 * builds them from requests. InfoExchangeREST reads query parameters or a form-encoded body. It
 * then builds an InfoExchangeinfo or ProjectManagerInfo, or passes the raw drawing fields, to the
 * InfoExchangeService base, which picks a plugin by server name. Attachment upload and deletion
 * are handled here directly on the file system, under a ProjectManager folder of the configured
 * upload path. Every built path is checked to resolve inside that folder before it is touched.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Runtime.Serialization;
using System.IO;
using System.Collections.Specialized;
using HttpMultipartParser = CityServer.Lawer.HttpMultipartParser;

namespace Peldavia.MapGISCitySvr.InfoExchange
{
    /// <summary>
    /// Result of the two attachment routes. It starts as a failure with an empty message, so
    /// success becomes true only where a route explicitly sets it.
    /// </summary>
    [DataContract]
    public class OperationResult
    {
        public OperationResult()
        {
            this.success = false;
            this.Number = 0;
            this.Errmsg = "";
        }

        /// <summary>
        /// The Order values fix the member sequence in serialized output: success, then Number,
        /// then Errmsg.
        /// </summary>
        [DataMember(Order = 1)]
        public bool success { get; set; }
        [DataMember(Order = 2)]
        public int Number { get; set; }
        [DataMember(Order = 3)]
        public string Errmsg { get; set; }
    }

    /// <summary>
    /// Request model for one violation report exchange, built from raw query strings. Numeric and
    /// geometry fields are parsed in the constructor, so a malformed value throws here, before any
    /// plugin is resolved.
    /// </summary>
    [DataContract]
    public class InfoExchangeinfo
    {
        public InfoExchangeinfo(string ServerName, string sendname,
            string receivename, string datetime, string text, string geometryType, string geometry, string inSR, string read, string complete, string type, string media)
        {
            this.ServerName = ServerName;
            this.sendname = sendname;
            this.receivename = receivename;
            this.datetime = datetime;
            this.text = text;
            // Geometry is parsed only when a geometry type is given. In that case inSR must be an
            // integer spatial reference; otherwise int.Parse throws FormatException, or
            // ArgumentNullException when inSR is absent.
            if (!string.IsNullOrEmpty(geometryType))
            {
                Geometry = Filter_Con_Geom.StringToGeom(geometryType, geometry, int.Parse(inSR));
            }
            else
            {
                Geometry = null;
            }
            // An empty or absent read or complete leaves the field at its default 0, so an
            // explicit "0" and a missing value look the same to the plugin.
            if (!string.IsNullOrEmpty(read))
            {
                this.read = int.Parse(read);
            }
            if (!string.IsNullOrEmpty(complete))
            {
                this.complete = int.Parse(complete);
            }
            this.type = type;
            // When media is empty it is left unassigned, so the plugin sees null rather than an
            // empty string.
            if (!string.IsNullOrEmpty(media))
            {
                this.media = media;
            }
        }

        public string ServerName { get; set; }
        public string sendname { get; set; }
        public string receivename { get; set; }
        public string datetime { get; set; }
        public string text { get; set; }
        public Lawer.Base.Geometry Geometry { get; set; }
        public int read { get; set; }
        public int complete { get; set; }
        public string type { get; set; }
        public string media { get; set; }
    }

    /// <summary>
    /// Wraps the exchange records returned by a plugin. The list is created empty so a plugin can
    /// add entries without a null check.
    /// </summary>
    [DataContract]
    public class InfoExchangeResult
    {
        public InfoExchangeResult()
        {
            this.infoexchangeresult = new List<EveryExchange>();
        }
        [DataMember]
        public List<EveryExchange> infoexchangeresult { get; set; }
    }
    /// <summary>
    /// One exchanged record as returned to clients. Success is text rather than a bool, and
    /// Geometry is text rather than the parsed Geometry object of the request.
    /// </summary>
    [DataContract]
    public class EveryExchange
    {
        public EveryExchange()
        {

        }
        [DataMember(Order = 0)]
        public string Success { get; set; }
        [DataMember(Order = 1)]
        public string Message { get; set; }
        [DataMember(Order = 2)]
        public string sendname { get; set; }
        [DataMember(Order = 3)]
        public string receivename { get; set; }
        [DataMember(Order = 4)]
        public string datetime { get; set; }
        [DataMember(Order = 5)]
        public string text { get; set; }
        [DataMember(Order = 6)]
        public string Geometry { get; set; }
        [DataMember(Order = 7)]
        public int read { get; set; }
        [DataMember(Order = 8)]
        public bool isdelete { get; set; }
        [DataMember(Order = 9)]
        public int complete { get; set; }
        [DataMember(Order = 10)]
        public string media { get; set; }
    }

    /// <summary>
    /// Request model for project records; all values are kept exactly as the strings received.
    /// areaRings is optional and defaults to an empty string, and both REST project routes fill it
    /// from projectarea.
    /// </summary>
    [DataContract]
    public class ProjectManagerInfo
    {
        public ProjectManagerInfo(string serverName, string guid,
             string sendPersonName, string sendPersonTel, string datetime, string projectNo, string projectName, string projectState, string projectInfor, string projectNote, string upLoadFileName, string deleteUpLoadFileName,string type,string areaRings="")
        {
            this.GUID = guid;
            this.serverName = serverName;
            this.sendPersonName = sendPersonName;
            this.sendPersonTel = sendPersonTel;
            this.datetime = datetime;
            this.projectNo = projectNo;
            this.projectName = projectName;
            this.projectState = projectState;
            this.projectInfor = projectInfor;
            this.projectNote = projectNote;
            this.upLoadFileName = upLoadFileName;
            this.deleteUpLoadFileName = deleteUpLoadFileName;
            this.type = type;
            this.arearings = areaRings;
        }

        public string serverName { get; set; }
        public string GUID { get; set; }
        public string sendPersonName { get; set; }
        public string sendPersonTel { get; set; }
        public string datetime { get; set; }
        public string projectNo { get; set; }
        public string projectName { get; set; }
        public string projectState { get; set; }
        public string projectInfor { get; set; }
        public string projectNote { get; set; }
        public string upLoadFileName { get; set; }
        public string deleteUpLoadFileName { get; set; }
        public string type { get; set; }
        public string arearings { get; set; }
    }

    /// <summary>
    /// Wraps the project entries returned by a plugin; the list starts empty.
    /// </summary>
    [DataContract]
    public class ProjectManagerResult
    {
        public ProjectManagerResult()
        {
            this.projectManagerResult = new List<EachProjectManager>();
        }
        [DataMember]
        public List<EachProjectManager> projectManagerResult { get; set; }
    }

    /// <summary>
    /// One project entry. upLoadFile starts as an empty list so attachment names can be appended
    /// without creating it first.
    /// </summary>
    [DataContract]
    public class EachProjectManager
    {
        public EachProjectManager()
        {
            this.upLoadFile = new List<string>();
        }
        [DataMember(Order = 1)]
        public string Success { get; set; }
        [DataMember(Order = 2)]
        public string Message { get; set; }
        [DataMember(Order = 3)]
        public string GUID { get; set; }
        [DataMember(Order = 4)]
        public string sendPersonName { get; set; }
        [DataMember(Order = 5)]
        public string sendPersonTel { get; set; }
        [DataMember(Order = 6)]
        public string datetime { get; set; }
        [DataMember(Order = 7)]
        public string projectNo { get; set; }
        [DataMember(Order = 8)]
        public string projectName { get; set; }
        [DataMember(Order = 9)]
        public string projectState { get; set; }
        [DataMember(Order = 10)]
        public string projectInfor { get; set; }
        [DataMember(Order = 11)]
        public string projectNote { get; set; }
        [DataMember(Order = 12)]
        public List<string> upLoadFile { get; set; }
        [DataMember(Order = 13)]
        public string arearings { get; set; }
    }

    /// <summary>
    /// One stored drawing, made of its ID, name and graphics text, as listed in
    /// GetDynamicDrawPaintings.GraphicsList.
    /// </summary>
    [DataContract]
    public class DynamicDrawPainting
    {
        public DynamicDrawPainting(){}
        //绘制图形ID
        [DataMember(Order = 1)]
        public string ID { get; set; }
        //绘制图形Name
        [DataMember(Order = 2)]
        public string Name { get; set; }
        //绘制图形geo
        [DataMember(Order = 3)]
        public string Graphics { get; set; }
    }
    /// <summary>
    /// Result of a drawing query. It starts as a failure with an empty message and an empty list,
    /// so a plugin only fills in what it found.
    /// </summary>
    public class GetDynamicDrawPaintings
    {
        public GetDynamicDrawPaintings()
        {
            this.IsSuccess = false;
            this.Msg = "";
            this.GraphicsList = new List<DynamicDrawPainting>();
        }
        /// <summary>
        /// 是否成功查询
        /// </summary>
        [DataMember(Order = 1)]
        public bool IsSuccess { get; set; }
        /// <summary>
        /// 操作提示消息
        /// </summary>
        [DataMember(Order = 2)]
        public string Msg { get; set; }
        /// <summary>
        /// 查询到的图形列表
        /// </summary>
        [DataMember(Order = 3)]
        public List<DynamicDrawPainting> GraphicsList { get; set; }
    }

    /// <summary>
    /// Result of a drawing deletion. It starts as a failure, and IdList starts empty.
    /// </summary>
    public class DeleteDynamicDrawPainting
    {
        public DeleteDynamicDrawPainting() 
        {
            this.IsSuccess = false;
            this.Msg = "";
            this.IdList = new List<string>();
        }
        /// <summary>
        /// 是否操作成功
        /// </summary>
        [DataMember(Order = 1)]
        public bool IsSuccess { get; set; }
        /// <summary>
        /// 操作提示消息
        /// </summary>
        [DataMember(Order = 2)]
        public string Msg { get; set; }
        /// <summary>
        /// 需要删除的图形ID列表
        /// </summary>
        [DataMember(Order = 3)]
        public List<string> IdList { get; set; }
    }

    /// <summary>
    /// Result of a drawing insertion. It starts as a failure with an empty message.
    /// </summary>
    public class InsertDynamicDrawPainting
    {
        public InsertDynamicDrawPainting()
        {
            this.IsSuccess = false;
            this.Msg = "";
        }
        /// <summary>
        /// 是否操作成功
        /// </summary>
        [DataMember(Order = 1)]
        public bool IsSuccess { get; set; }
        /// <summary>
        /// 操作提示消息
        /// </summary>
        [DataMember(Order = 2)]
        public string Msg { get; set; }
    }

    /// <summary>
    /// REST endpoint: each operation normalises its inputs and delegates to the InfoExchangeService
    /// base. AspNetCompatibility Allowed lets it run with or without the ASP.NET pipeline.
    /// ConcurrencyMode.Multiple lets one instance serve concurrent calls, which depends on the
    /// class keeping no per-request fields.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]//添加Http上下文
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]//实现对同一实例点上的多个线程的访问
    public class InfoExchangeREST : InfoExchangeService, IInfoExchangeREST
    {
        /// <summary>
        /// ServerName is lowercased before it is stored in the info and lowercased again when the
        /// plugin is resolved. A bad geometry or number throws from the InfoExchangeinfo
        /// constructor.
        /// </summary>
        public InfoExchangeResult Infoexchange(string ServerName, string sendname,
            string receivename, string datetime, string text, string geometryType, string geometry, string inSR, string read, string complete, string type, string media,string f)
        {
            InfoExchangeinfo info = new InfoExchangeinfo(ServerName.ToLower(), sendname, receivename, datetime, text, geometryType, geometry, inSR, read, complete, type, media);

            return this._Infoexchange(info);
        }


        /// <summary>
        /// Follows the same pattern as Infoexchange, but for projects; projectarea becomes the
        /// info's arearings.
        /// </summary>
        public ProjectManagerResult ProjectManager(string serverName, string guid,
            string sendPersonName, string sendPersonTel, string datetime, string projectNo,
            string projectName, string projectState, string projectInfor, string projectNote,
            string upLoadFileName, string deleteUpLoadFileName, string type, string projectarea,string f)
        {
            ProjectManagerInfo info = new ProjectManagerInfo(serverName.ToLower(), guid, sendPersonName, sendPersonTel, datetime, projectNo,
                projectName, projectState, projectInfor, projectNote, upLoadFileName, deleteUpLoadFileName, type, projectarea);

            return this._ProjectManager(info);
        }

        public OperationResult UpLoadPost(string ProjectUID, string f, Stream stream)
        {
            OperationResult retOpt = new OperationResult();
            try
            {
                // OutFilesUploadPath is joined by plain concatenation, so it must end with a
                // separator for "ProjectManager" to land inside it.
                string path = EnvironmentTool.OutFilesUploadPath + "ProjectManager\\" + ProjectUID;
                // Rejects a ProjectUID that resolves outside the ProjectManager folder. For
                // example, "..\other" resolves to <upload path>other and fails the prefix test,
                // while an empty ProjectUID resolves to the ProjectManager folder itself and
                // passes.
                if (!IsUnderFolder(EnvironmentTool.OutFilesUploadPath + "ProjectManager\\", path))
                {
                    throw new ArgumentException("项目标识无效");
                }
                // The project folder is created before the body is parsed, so a request that fails
                // afterwards can still leave an empty folder behind.
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                // Parses the whole body once; Filename and FileContents both come from the part
                // named filedata.
                HttpMultipartParser httpFileParser = new HttpMultipartParser(stream, "filedata");
                // The check runs on the joined path, so a file name containing ".." segments that
                // climb out of the project folder is rejected.
                if (!IsUnderFolder(path, EnvironmentTool.OutFilesUploadPath + "ProjectManager\\" + ProjectUID + "\\" + httpFileParser.Filename))
                {
                    throw new ArgumentException("文件名无效");
                }
                // FileMode.Create overwrites any existing attachment with the same name.
                using (FileStream fs = new FileStream(EnvironmentTool.OutFilesUploadPath + "ProjectManager\\" + ProjectUID + "\\" + httpFileParser.Filename, FileMode.Create, FileAccess.Write))
                {
                    fs.Write(httpFileParser.FileContents, 0, httpFileParser.FileContents.Length);
                    fs.Flush();
                }
            }
            catch (Exception ex)
            {
                retOpt.success = false;
                retOpt.Errmsg = ex.Message;
                return retOpt;
            }
            retOpt.success = true;
            return retOpt;
        }
        /// <summary>
        /// 删除附件
        /// </summary>
        /// <param name="ProjectUID">项目标识</param>
        /// <param name="FileName">要删除的附件名</param>
        /// <returns>操作结果</returns>
        public OperationResult DeleteAccessory(string ProjectUID, string FileName, string f)
        {
            // Each failed check below returns the same not-found message. An exception from
            // File.Delete is not caught here and leaves the method.
            OperationResult retOpt = new OperationResult();
            // FileName is percent-decoded before the paths are built, so the checks below see the
            // decoded name; for example "a%20b.txt" becomes "a b.txt".
            FileName = System.Uri.UnescapeDataString(FileName); 
            string filePath = EnvironmentTool.OutFilesUploadPath + "ProjectManager\\" + ProjectUID + "\\" + FileName;
            string projectFolder = EnvironmentTool.OutFilesUploadPath + "ProjectManager\\" + ProjectUID;
            // Both checks are required. The first keeps ProjectUID inside the ProjectManager
            // folder, and the second keeps FileName inside that project folder. Because of the &&
            // order, evaluation stops at the first failure, before File.Exists is reached.
            if (IsUnderFolder(EnvironmentTool.OutFilesUploadPath + "ProjectManager\\", projectFolder)
                && IsUnderFolder(projectFolder, filePath)
                && File.Exists(filePath))
            {
                File.Delete(filePath);
            }
            else
            {
                retOpt.success = false;
                retOpt.Errmsg = "文件不存在";
                return retOpt;
            }
            retOpt.success = true;
            return retOpt;
        }

        private static bool IsUnderFolder(string baseFolder, string path)
        {
            string root = Path.GetFullPath(baseFolder).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Form-POST version of ProjectManager. The body is read with Encoding.Default, split into
        /// fields by Tools.FillFromString, and each field is percent-decoded. A missing field
        /// becomes an empty string before the same ProjectManagerInfo is built.
        /// </summary>
        public ProjectManagerResult ProjectManagerPost(string ServerName, string f, Stream stream)
        {
            NameValueCollection formValues = Tools.FillFromString(new StreamReader(stream, Encoding.Default).ReadToEnd());
            string guid = System.Uri.UnescapeDataString(formValues["guid"] ?? "");
            string sendPersonName = System.Uri.UnescapeDataString(formValues["sendPersonName"] ?? "");
            string sendPersonTel = System.Uri.UnescapeDataString(formValues["sendPersonTel"] ?? "");
            string datetime = System.Uri.UnescapeDataString(formValues["datetime"] ?? "");
            string projectNo = System.Uri.UnescapeDataString(formValues["projectNo"] ?? "");
            string projectName = System.Uri.UnescapeDataString(formValues["projectName"] ?? "");
            string projectState = System.Uri.UnescapeDataString(formValues["projectState"] ?? "");
            string projectInfor = System.Uri.UnescapeDataString(formValues["projectInfor"] ?? "");
            string projectNote = System.Uri.UnescapeDataString(formValues["projectNote"] ?? "");
            string upLoadFileName = System.Uri.UnescapeDataString(formValues["upLoadFileName"] ?? "");
            string deleteUpLoadFileName = System.Uri.UnescapeDataString(formValues["deleteUpLoadFileName"] ?? "");
            string type = System.Uri.UnescapeDataString(formValues["type"] ?? "");
            string projectarea = System.Uri.UnescapeDataString(formValues["projectarea"] ?? "");

            ProjectManagerInfo info = new ProjectManagerInfo(ServerName.ToLower(), guid, sendPersonName, sendPersonTel, datetime, projectNo,
                projectName, projectState, projectInfor, projectNote, upLoadFileName, deleteUpLoadFileName, type, projectarea);
            return this._ProjectManager(info);
        }


        /// <summary>
        /// 将图形插入数据库
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        public InsertDynamicDrawPainting InsertDynamicPaintingPost(string ServerName, Stream stream)
        {
            // Reads the form body as UTF-8, unlike the project POST route. name, graphics and
            // userID become empty strings when absent and are percent-decoded otherwise.
            NameValueCollection formValues = Tools.FillFromString(new StreamReader(stream, Encoding.UTF8).ReadToEnd());

            string NAME = "";
            if (formValues["name"] != null)
            {
                NAME = System.Uri.UnescapeDataString(formValues["name"].ToString());
            }
            
            string GRAPHICS = "";
            if (formValues["graphics"] != null)
            {
                GRAPHICS = System.Uri.UnescapeDataString(formValues["graphics"].ToString());
            }

            string userID = "";
            if (formValues["userID"] != null)
            {
                userID = System.Uri.UnescapeDataString(formValues["userID"].ToString());
            }
            return _InsertDynamicPainting(ServerName, NAME, GRAPHICS, userID);
        }

        /// <summary>
        /// 将图形插入数据库
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="name"></param>
        /// <param name="graphics"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public InsertDynamicDrawPainting InsertDynamicPainting(string ServerName, string name, string graphics, string userID)
        {
            // The GET values are passed on as bound by the route, without the extra
            // percent-decoding the POST version applies.
            return _InsertDynamicPainting(ServerName, name, graphics, userID);
        }


        /// <summary>
        /// 查询服务
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public GetDynamicDrawPaintings GetDynamicPaintings(string ServerName, string userID)
        {
            return this._GetDynamicPaintings(ServerName, userID);
        }

        /// <summary>
        /// 删除服务
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="ids"></param>
        /// <returns></returns>
        public DeleteDynamicDrawPainting DeleteDynamicPainting(string ServerName, string ids)
        {
            // ids is passed through as one unparsed string.
            return this._DeleteDynamicPainting(ServerName, ids);
        }

        /// <summary>
        /// 删除服务-post
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        public DeleteDynamicDrawPainting DeleteDynamicPaintingPost(string ServerName, Stream stream)
        {
            // Reads ids from a UTF-8 form body and percent-decodes it; ids becomes an empty string
            // when the field is absent.
            NameValueCollection formValues = Tools.FillFromString(new StreamReader(stream, Encoding.UTF8).ReadToEnd());
            string ids = "";
            if (formValues["ids"] != null)
            {
                ids = System.Uri.UnescapeDataString(formValues["ids"].ToString());
            }

            return this._DeleteDynamicPainting(ServerName, ids);
        }
    }
}
