/*
 * Defines what a pluggable info-exchange implementation must provide. It handles violation-report
 * exchanges, project records, and storing, listing and deleting user-drawn graphics. The REST
 * service resolves one implementation per server name and forwards each request to it. Cloning and
 * service-factory duties come from the inherited interfaces.
 */
using System;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.InfoExchange
{
    /// <summary>
    /// Implementations are obtained through AssemblyTool.IPlugInstance in InfoExchangeService,
    /// keyed by a lowercased server name. For the three drawing methods, the connection string and
    /// database type come from the host's appSettings and are read on every call.
    /// </summary>
    public interface IInfoExchangeFactory : IServiceFactory, ICloneable
    {
        /// <summary>
        /// Receives an InfoExchangeinfo whose numbers and geometry were already parsed from the
        /// query text, so malformed input never reaches this method.
        /// </summary>
        InfoExchangeResult Infoexchange(InfoExchangeinfo info);

        /// <summary>
        /// Called by both the GET and the form-POST project routes; in both cases serverName in the
        /// info has already been lowercased.
        /// </summary>
        ProjectManagerResult ProjectManager(ProjectManagerInfo info);
        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="ConnectionString">链接字符串</param>
        /// <param name="dbType">数据动态库类型</param>
        /// <param name="name">保存的名字</param>
        /// <param name="graphics">保存的图形</param>
        /// <param name="userID">保存人ID</param>
        /// <returns></returns>
        InsertDynamicDrawPainting InsertDynamicPainting(string ConnectionString, string dbType,
            string name, string graphics, string userID);
        /// <summary>
        /// 删除图形
        /// </summary>
        /// <param name="ConnectionString">链接字符串</param>
        /// <param name="dbType">数据动态库类型</param>
        /// <param name="ids">逗号分隔的ID</param>
        DeleteDynamicDrawPainting DeleteDynamicPainting(string ConnectionString, string dbType, string ids);
        /// <summary>
        /// 查询绘制的图形数据
        /// </summary>
        /// <param name="ConnectionString">链接字符串</param>
        /// <param name="dbType">数据动态库类型</param>
        /// <param name="userID">保存人ID</param>
        /// <returns></returns>
        GetDynamicDrawPaintings GetDynamicPaintings(string ConnectionString, string dbType, string userID);
    }
}
