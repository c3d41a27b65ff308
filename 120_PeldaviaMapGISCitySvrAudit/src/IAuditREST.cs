using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.Audit
{
    /// <summary>
    /// “IAuditREST”接口
    /// </summary>
    [ServiceContract]
    public interface IAuditREST
    {
        /// <summary>
        /// 插入编辑属性表
        /// </summary>
        /// <param name="MapFlag">资源图层标识</param>
        /// <param name="EquipFlag">设备目录标识</param>
        /// <param name="Oper">OPER取1代表增加,2代表修改,3代表删除</param>
        /// <param name="AttrField">属性名A1,A2</param>
        /// <param name="OldValue">原值,如果是增加时原值是空</param>
        /// <param name="NewValue">新值</param>
        /// <param name="Reporter">录入人员</param>
        /// <param name="AuditUser">审核人</param>
        /// <param name="EventID">点位事件ID</param>
        /// <returns>操作结果</returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.WEBGET)]
        [WebGet()]
        InsertRnt InsertAttr(string MapFlag, string EquipFlag, string Oper, string AttrField, string OldValue, string NewValue,
         string Reporter, string AuditUser,string EventID);

        /// <summary>
        /// 获取编辑属性表记录
        /// </summary>
        /// <param name="AuditState">审核状态</param>
        /// <returns>编辑属性表记录</returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.WEBGET)]
        [WebGet(UriTemplate = "GetAttrEdit?AuditState={AuditState}")]
        AttrEditList GetAttrEdit(string AuditState);

        /// <summary>
        /// 更新审核信息
        /// </summary>
        /// <param name="ID">主键</param>
        /// <param name="AuditState">审核状态</param>
        /// <param name="AuditInfo">审核结论</param>
        /// <param name="Auditor">审核人</param>
        /// <param name="CASENO">案号</param>
        /// <returns>操作结果</returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.WEBGET)]
        [WebGet(UriTemplate = "UpdateAudit?ID={ID}&AuditState={AuditState}&AuditInfo={AuditInfo}&Auditor={Auditor}&CASENO={CASENO}")]
        Rnt UpdateAudit(string ID, string AuditState, string AuditInfo, string Auditor,string CASENO);

        /// <summary>
        /// 插入编辑属性表
        /// </summary>
        /// <returns>操作结果</returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.WEBGET)]
        [WebGet(UriTemplate = "InsertAttrForGeo?Oper={OPER}&Reporter={REPORTER}&GeoType={GEOTYPE}&" +
                                        "GeoExtent={GEOEXTENT}&Discribe={DISCRIBE}&AuditUser={AUDITUSER}")]
        InsertRnt InsertAttrForGeo(string Oper, string Reporter,
         string GeoType, string GeoExtent, string Discribe, string AuditUser);

        /// <summary>
        /// 插入编辑属性表
        /// </summary>
        /// <param name="MapFlag">资源图层标识</param>
        /// <param name="EquipFlag">设备目录标识</param>
        /// <param name="Oper">OPER取1代表增加,2代表修改,3代表删除</param>
        /// <param name="AttrField">属性名A1,A2</param>
        /// <param name="NewValue">新值</param>
        /// <param name="Reporter">录入人员</param>
        /// <param name="AuditUser">审核人</param>
        /// <param name="EventID">点位事件ID</param>
        /// <param name="Geometry">Geometry</param>
        /// <param name="GeometryType">GeometryType</param>
        /// <returns>操作结果</returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.WEBGET)]
        [WebGet()]
        InsertRnt InsertAttrForEquip(string MapFlag, string EquipFlag, string Oper, string AttrField, string NewValue,
            string Reporter, string AuditUser, string EventID, string Geometry, string GeometryType);

        /// <summary>
        /// SubmitEnteringData(数据录入)
        /// </summary>
        /// <returns>操作结果</returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.WEBGET)]
        [WebGet()]
        Rnt SubmitEnteringData(string ID, string AuditState, string Auditor, string AuditInfo, string mapServerName);

        /// <summary>
        /// 获取编辑属性表记录
        /// </summary>
        /// <returns>编辑属性表记录</returns>
        /// <param name="AuditState">审核状态</param>
        /// <param name="Reporter">录入人</param>
        /// <param name="StartTime">开始时间</param>
        /// <param name="EndTime">结束时间</param>
        /// <param name="Oper">操作类型</param>
        /// <param name="AuditUser">审核人</param>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.WEBGET)]
        [WebGet(UriTemplate = "SelectAttrEdit?Oper={OPER}&Reporter={REPORTER}&" +
                                        "AuditState={AUDITSTATE}&StartTime={STARTTIME}&EndTime={ENDTIME}&AuditUser={AUDITUSER}")]
        AttrEditList SelectAttrEdit( string AuditState, string Reporter, string StartTime, string EndTime, string Oper, string AuditUser);

        /// <summary>
        /// 根据角色名称获取全部用户的名称记录
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.WEBGET)]
        [WebGet(UriTemplate = "GetAuditRoleName?roleName={roleName}")]
        AuditRoleUserNamesResult GetAuditRoleUserNames(string roleName);

        /// <summary>
        /// 变更一条数据的审核人
        /// </summary>
        /// <param name="ID">主键ID</param>
        /// <param name="AuditUser">审核人</param>
        /// <returns>操作结果</returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.WEBGET)]
        [WebGet(UriTemplate = "AlterAuditUser?ID={ID}&AuditUser={AuditUser}")]
        Rnt AlterAuditUser(string ID,string AuditUser);

        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="ID">主键</param>
        /// <param name="Folder">文件保存文件夹</param>
        /// <param name="stream">上传文件流</param>
        /// <returns>操作结果</returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.WEBINVOKE)]
        [WebInvoke(UriTemplate = "UpLoad?ID={ID}&Folder={Folder}")]
        Rnt UpLoadPost(string ID, string Folder, Stream stream);

        /// <summary>
        /// 插入编辑属性表
        /// </summary>
        /// <returns>操作结果</returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.WEBINVOKE)]
        [WebInvoke(Method = "POST", UriTemplate = "InsertAttr")]
        InsertRnt InsertAttrPOST(System.IO.Stream stream);

        /// <summary>
        /// 插入编辑属性表
        /// </summary>
        /// <returns>操作结果</returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.WEBINVOKE)]
        [WebInvoke(Method = "POST", UriTemplate = "InsertAttrForEquip")]
        InsertRnt InsertAttrForEquipPost(System.IO.Stream stream);

        /// <summary>
        /// 更新审核信息
        /// </summary>
        /// <returns>操作结果</returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.WEBINVOKE)]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateAudit")]
        Rnt UpdateAuditPOST(System.IO.Stream stream);
    }
}
