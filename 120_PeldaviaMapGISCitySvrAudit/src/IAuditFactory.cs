/*
 * Declares the contract that a pluggable audit backend must implement for AuditService to delegate
 * to it. Every data method except UpLoadPost takes the connection string as its first argument,
 * followed by the request fields in the same order the REST layer receives them. Results come back
 * as Rnt, InsertRnt, AttrEditList or AuditRoleUserNamesResult, whose constructors default to
 * failure and empty content.
 */
using System;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.IO;

namespace Peldavia.MapGISCitySvr.Audit
{
    /// <summary>
    /// The interface inherits IServiceFactory and ICloneable, so an implementation must also
    /// provide Clone and whatever IServiceFactory declares. AuditService obtains a new instance
    /// from AssemblyTool for every call and keeps none of them, so an implementation should not
    /// count on state surviving from one request to the next.
    /// </summary>
    public interface IAuditFactory : Peldavia.MapGISCitySvr.Lawer.Base.IServiceFactory, ICloneable
    {
        /// <summary>
        /// 插入编辑属性表
        /// </summary>
        /// <returns>操作结果</returns>
        /// <param name="ConnMsg">地图服务连接参数</param>
        /// <param name="MapFlag">资源图层标识</param>
        /// <param name="EquipFlag">资源目录标识</param>
        /// <param name="Oper">编辑类型,1代表增加,2代表修改,3代表删除</param>
        /// <param name="AttrField">属性名A1,A2</param>
        /// <param name="OldValue">原值,如果是增加时原值为空</param>
        /// <param name="NewValue">新值</param>
        /// <param name="Reporter">录入人员</param>
        /// <param name="AuditUser">审核人</param>
        /// <param name="EventID">点位事件ID</param>
        InsertRnt InsertAttr(string ConnMsg,string MapFlag, string EquipFlag, string Oper, string AttrField, string OldValue, string NewValue, string Reporter, string AuditUser, string EventID);

        /// <summary>
        /// 插入编辑属性表
        /// </summary>
        /// <returns>操作结果</returns>
        /// <param name="ConnMsg">地图服务连接参数</param>
        /// <param name="MapFlag">资源图层标识</param>
        /// <param name="EquipFlag">资源目录标识</param>
        /// <param name="Oper">编辑类型,1代表增加,2代表修改,3代表删除</param>
        /// <param name="AttrField">属性名A1,A2</param>
        /// <param name="NewValue">新值</param>
        /// <param name="Reporter">录入人员</param>
        /// <param name="AuditUser">审核人</param>
        /// <param name="EventID">点位事件ID</param>
        /// <param name="Geometry">Geometry</param>
        /// <param name="GeometryType">GeometryType</param>
        InsertRnt InsertAttrForEquip(string ConnMsg, string MapFlag, string EquipFlag, string Oper, string AttrField, 
            string NewValue, string Reporter, string AuditUser,string EventID,string Geometry, string GeometryType);

        /// <summary>
        /// 插入编辑属性表
        /// </summary>
        /// <returns>操作结果</returns>
        /// <param name="ConnectionString">数据库连接参数</param>
        /// <param name="ID">主键</param>
        /// <param name="AuditState">审核状态</param>
        /// <param name="Auditor">审核人</param>
        /// <param name="AuditInfo">审核结论</param>
        /// <param name="mapServerName">地址服务名称</param>
        Rnt SubmitEnteringData(string ConnectionString, string ID, string AuditState, string Auditor, string AuditInfo, string mapServerName);

        /// <summary>
        /// 获取编辑属性表记录
        /// </summary>
        /// <returns>编辑属性表记录</returns>
        /// <param name="ConnMsg">地图服务连接参数</param>
        /// <param name="AuditState">审核状态</param>
        AttrEditList GetAttrEdit(string ConnMsg, string AuditState);

        /// <summary>
        /// 更新审核信息
        /// </summary>
        /// <returns>操作结果</returns>
        /// <param name="ConnMsg">地图服务连接参数</param>
        /// <param name="ID">主键</param>
        /// <param name="AuditState">审核状态</param>
        /// <param name="AuditInfo">审核结论</param>
        /// <param name="Auditor">审核人</param>
        /// <param name="CASENO">案号</param>
        Rnt UpdateAudit(string ConnMsg, string ID, string AuditState, string AuditInfo, string Auditor,string CASENO);

        /// <summary>
        /// 插入编辑属性表
        /// </summary>
        /// <returns>操作结果</returns>
        /// <param name="ConnMsg">地图服务连接参数</param>
        InsertRnt InsertAttrForGeo(string ConnMsg, string Oper, string Reporter, string GeoType, string GeoExtent, string Discribe, string AuditUser);

        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="ID">主键</param>
        /// <param name="Folder">文件保存文件夹</param>
        /// <param name="stream">上传文件流</param>
        /// <returns>操作结果</returns>
        Rnt UpLoadPost(string ID, string Folder, Stream stream);

        /// <summary>
        /// 获取编辑属性表记录
        /// </summary>
        /// <returns>编辑属性表记录</returns>
        /// <param name="ConnMsg">地图服务连接参数</param>
        /// <param name="AuditState">审核状态</param>
        /// <param name="Reporter">录入人</param>
        /// <param name="StartTime">开始时间</param>
        /// <param name="EndTime">结束时间</param>
        /// <param name="Oper">操作类型</param>
        /// <param name="AuditUser">审核人</param>
        AttrEditList SelectAttrEdit(string ConnMsg, string AuditState, string Reporter, string StartTime, string EndTime, string Oper, string AuditUser);

        /// <summary>
        /// 根据角色名称获取全部用户的名称记录
        /// </summary>
        AuditRoleUserNamesResult GetAuditRoleUserNames(string ConnMsg, string roleName);

        /// <summary>
        /// 变更一条数据的审核人
        /// </summary>
        /// <param name="ConnMsg">数据库连接参数</param>
        /// <param name="ID">主键ID</param>
        /// <param name="AuditUser">审核人</param>
        /// <returns>操作结果</returns>
        Rnt AlterAuditUser(string ConnMsg, string ID,string AuditUser);
    }
}
