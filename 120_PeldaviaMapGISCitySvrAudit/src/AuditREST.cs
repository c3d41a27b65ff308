/*
 * Exposes the audit workflow as REST operations. Each method only adapts the HTTP request and then
 * delegates to the matching underscore method inherited from AuditService, which reads the
 * connection string and forwards the call to the loaded factory. The GET forms take parameters
 * bound from the URL. The POST forms read a UTF-8 form body, parse it into a NameValueCollection,
 * percent-unescape each field, and turn missing fields into empty strings.
 * ConcurrencyMode.Multiple lets calls overlap, which works because AuditService keeps no
 * per-instance state.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Web;
using System.Text;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.Audit
{
    /// <summary>
    /// 审核流程服务提供外部Rest请求功能
    /// </summary>
    [AspNetCompatibilityRequirementsAttribute(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class AuditREST : AuditService, IAuditREST
    {
        /// <summary>
        /// 插入编辑属性表
        /// </summary>
        /// <returns>操作结果</returns>
        public InsertRnt InsertAttr(string MapFlag, string EquipFlag, string Oper, string AttrField, string OldValue, string NewValue, string Reporter, string AuditUser, string EventID)
        {
            // Query values are passed on exactly as WCF bound them, with no extra unescaping step
            // here.
            return _InsertAttr(MapFlag, EquipFlag, Oper, AttrField, OldValue, NewValue, Reporter, AuditUser, EventID);
        }

        /// <summary>
        /// 插入编辑属性表
        /// </summary>
        /// <returns>操作结果</returns>
        public InsertRnt InsertAttrPOST(System.IO.Stream stream)
        {
            // The whole body is read into memory as UTF-8 before any parsing, so large bodies are
            // held in full as a string.
            string strMessage = new StreamReader(stream, Encoding.UTF8).ReadToEnd();
            // FillFromString turns the body text into name/value pairs. Its indexer returns null
            // for a key that is absent, and each field below relies on that to choose between the
            // value and an empty string.
            System.Collections.Specialized.NameValueCollection Par = Tools.FillFromString(strMessage);

            // A field that is missing becomes an empty string, never null, so _InsertAttr always
            // receives non-null arguments. A field present as "a%20b" is unescaped to "a b".
            string MapFlag = Par["MapFlag"] != null
                        ? Uri.UnescapeDataString(Par["MapFlag"].ToString())
                        : ""; ;
            string EquipFlag = Par["EquipFlag"] != null
                        ? Uri.UnescapeDataString(Par["EquipFlag"].ToString())
                        : ""; ;
            string Oper = Par["Oper"] != null
                        ? Uri.UnescapeDataString(Par["Oper"].ToString())
                        : ""; ;
            string AttrField = Par["AttrField"] != null
                        ? Uri.UnescapeDataString(Par["AttrField"].ToString())
                        : ""; ;
            string OldValue = Par["OldValue"] != null
                        ? Uri.UnescapeDataString(Par["OldValue"].ToString())
                        : ""; ;
            string NewValue = Par["NewValue"] != null
                        ? Uri.UnescapeDataString(Par["NewValue"].ToString())
                        : ""; ;
            string Reporter = Par["Reporter"] != null
                        ? Uri.UnescapeDataString(Par["Reporter"].ToString())
                        : ""; ;
            string AuditUser = Par["AuditUser"] != null
                        ? Uri.UnescapeDataString(Par["AuditUser"].ToString())
                        : ""; ;
            // EventID stays a string here and is handed on as text, with no numeric parsing at
            // this layer.
            string EventID = Par["EventID"] != null
                        ? Uri.UnescapeDataString(Par["EventID"].ToString())
                        : ""; ;
            // The same factory method serves both the GET and POST forms, so the two can only
            // differ in how their arguments were decoded.
            return _InsertAttr(MapFlag, EquipFlag, Oper, AttrField, OldValue, NewValue, Reporter, AuditUser, EventID);
        }

        /// <summary>
        /// 插入编辑属性表(设备验证)
        /// </summary>
        /// <returns>操作结果</returns>
        public InsertRnt InsertAttrForEquip(string MapFlag, string EquipFlag, string Oper, string AttrField, string NewValue,
            string Reporter, string AuditUser, string EventID, string Geometry, string GeometryType)
        {
            // The equipment form carries Geometry and GeometryType but no OldValue, and the
            // arguments are passed on without unescaping.
            return _InsertAttrForEquip(MapFlag, EquipFlag, Oper, AttrField, NewValue, Reporter, AuditUser, EventID,Geometry,GeometryType);
        }

        /// <summary>
        /// SubmitEnteringData(数据录入)
        /// </summary>
        /// <returns>操作结果</returns>
        public Rnt SubmitEnteringData(string ID, string AuditState, string Auditor, string AuditInfo, string mapServerName)
        {
            // Arguments go to _SubmitEnteringData unchanged, which adds the connection string
            // ahead of ID.
            return _SubmitEnteringData( ID,  AuditState,  Auditor,  AuditInfo,  mapServerName);
        }

        /// <summary>
        /// 插入编辑属性表(设备验证)
        /// </summary>
        /// <returns>操作结果</returns>
        public InsertRnt InsertAttrForEquipPost(System.IO.Stream stream)
        {
            // The body is read and parsed the same way as in InsertAttrPOST.
            string strMessage = new StreamReader(stream, Encoding.UTF8).ReadToEnd();
            System.Collections.Specialized.NameValueCollection Par = Tools.FillFromString(strMessage);

            // Missing fields become empty strings, and present ones are percent-unescaped, exactly
            // as in InsertAttrPOST.
            string MapFlag = Par["MapFlag"] != null
                        ? Uri.UnescapeDataString(Par["MapFlag"].ToString())
                        : ""; ;
            string EquipFlag = Par["EquipFlag"] != null
                        ? Uri.UnescapeDataString(Par["EquipFlag"].ToString())
                        : ""; ;
            string Oper = Par["Oper"] != null
                        ? Uri.UnescapeDataString(Par["Oper"].ToString())
                        : ""; ;
            string AttrField = Par["AttrField"] != null
                        ? Uri.UnescapeDataString(Par["AttrField"].ToString())
                        : ""; ;
            string NewValue = Par["NewValue"] != null
                        ? Uri.UnescapeDataString(Par["NewValue"].ToString())
                        : ""; ;
            string Reporter = Par["Reporter"] != null
                        ? Uri.UnescapeDataString(Par["Reporter"].ToString())
                        : ""; ;
            string AuditUser = Par["AuditUser"] != null
                        ? Uri.UnescapeDataString(Par["AuditUser"].ToString())
                        : ""; ;
            string EventID = Par["EventID"] != null
                        ? Uri.UnescapeDataString(Par["EventID"].ToString())
                        : ""; ;
            string Geometry = Par["Geometry"] != null
                        ? Uri.UnescapeDataString(Par["Geometry"].ToString())
                        : ""; ;
            string GeometryType = Par["GeometryType"] != null
                        ? Uri.UnescapeDataString(Par["GeometryType"].ToString())
                        : ""; ;
            // The parsed fields are passed in the order the factory expects, with Geometry and
            // GeometryType last.
            return _InsertAttrForEquip(MapFlag, EquipFlag, Oper, AttrField, NewValue, Reporter, AuditUser, EventID, Geometry, GeometryType);
        }

        /// <summary>
        /// 获取编辑属性表记录
        /// </summary>
        /// <returns>编辑属性表记录</returns>
        public AttrEditList GetAttrEdit(string AuditState)
        {
            // AuditState is unescaped before it is used as the filter. Uri.UnescapeDataString
            // throws ArgumentNullException when it is given null.
            return _GetAttrEdit(Uri.UnescapeDataString(AuditState));
        }

        /// <summary>
        /// 更新审核信息
        /// </summary>
        /// <returns>操作结果</returns>
        public Rnt UpdateAudit(string ID, string AuditState, string AuditInfo, string Auditor, string CASENO)
        {
            // AuditState, AuditInfo and Auditor are unescaped, while ID and CASENO are passed on
            // as bound.
            return _UpdateAudit(ID, Uri.UnescapeDataString(AuditState), Uri.UnescapeDataString(AuditInfo), Uri.UnescapeDataString(Auditor), CASENO);
        }

        /// <summary>
        /// 更新审核信息
        /// </summary>
        /// <returns>操作结果</returns>
        public Rnt UpdateAuditPOST(System.IO.Stream stream)
        {
            // The body is parsed into pairs in the same way as the other POST handlers.
            string strMessage = new StreamReader(stream, Encoding.UTF8).ReadToEnd();
            System.Collections.Specialized.NameValueCollection Par = Tools.FillFromString(strMessage); ;

            // Each field defaults to an empty string when absent, so the unescape calls below
            // never receive null.
            string ID =Par["ID"] != null
                        ? Uri.UnescapeDataString(Par["ID"].ToString())
                        : ""; ;
            string AuditState = Par["AuditState"] != null
                        ? Uri.UnescapeDataString(Par["AuditState"].ToString())
                        : ""; ;
            string AuditInfo = Par["AuditInfo"] != null
                        ? Uri.UnescapeDataString(Par["AuditInfo"].ToString())
                        : ""; ;
            string Auditor = Par["Auditor"] != null
                        ? Uri.UnescapeDataString(Par["Auditor"].ToString())
                        : ""; ;
            string CASENO = Par["CASENO"] != null
                        ? Uri.UnescapeDataString(Par["CASENO"].ToString())
                        : ""; ;
            // The same argument pattern as the GET UpdateAudit is applied to values that were
            // already unescaped above.
            return _UpdateAudit(ID, Uri.UnescapeDataString(AuditState), Uri.UnescapeDataString(AuditInfo), Uri.UnescapeDataString(Auditor), CASENO);
        }

        /// <summary>
        /// 插入编辑属性表
        /// </summary>
        /// <returns>操作结果</returns>
        public InsertRnt InsertAttrForGeo(string Oper, string Reporter, string GeoType, string GeoExtent, string Discribe, string AuditUser)
        {
            // GeoExtent and Discribe reach _InsertAttrForGeo unchanged.
            return _InsertAttrForGeo(Oper, Reporter, GeoType, GeoExtent, Discribe, AuditUser);
        }

        /// <summary>
        /// 获取编辑属性表记录
        /// </summary>
        /// <returns>编辑属性表记录</returns>
        public AttrEditList SelectAttrEdit(string AuditState, string Reporter, string StartTime, string EndTime, string Oper, string AuditUser)
        {
            // All six filters are passed on as bound, with no unescaping. Note that the interface
            // template maps its query names to differently cased variables.
            return _SelectAttrEdit(AuditState, Reporter, StartTime, EndTime, Oper, AuditUser);
        }

        /// <summary>
        /// 获取审核角色下用户名称集合
        /// </summary>
        /// <returns>用户名称集合</returns>
        public AuditRoleUserNamesResult GetAuditRoleUserNames(string roleName)
        {
            // roleName is passed through unchanged and returned in an AuditRoleUserNamesResult.
            return _GetAuditRoleUserNames(roleName);
        }

        /// <summary>
        /// 变更一条数据的审核人
        /// </summary>
        /// <returns>操作结果</returns>
        public Rnt AlterAuditUser(string ID, string AuditUser)
        {
            // Reassigns a single record, identified by ID, to a new AuditUser by delegating to
            // _AlterAuditUser.
            return _AlterAuditUser(ID, AuditUser);
        }

        /// <summary>
        /// 上传文件
        /// </summary>
        /// <returns>操作结果</returns>
        public Rnt UpLoadPost(string ID, string Folder, Stream stream)
        {
            // The raw request stream is handed on unread, so the factory consumes the uploaded
            // bytes itself. ID and Folder come from the query string.
            return _UpLoadPost(ID, Folder, stream);
        }
    }
}
