/*
 * Declares the logging contract. Errors and operation records are written through it and read back
 * as text, either the recent ones or all of them. It also gives a report of call counts per
 * service and per method, and clears each of the three stores separately, with each clear
 * returning a bool. Besides these it carries IServiceFactory and ICloneable, so a holder can hand
 * out copies with Clone, as XmlToDatabaseTool does for its own interface.
 */
using System;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    public interface ICityLog : IServiceFactory, ICloneable
    {
        /// <summary>
        /// 写错误日志
        /// </summary>
        /// <param name="error">错误信息</param>
        void LogError(Exception  error);

        /// <summary>
        /// 写操作日志
        /// </summary>
        /// <param name="log">svrName，operation记录必须写，其他信息自行决定要不要写</param>
        void LogOperation(OperLog log);

        /// <summary>
        /// 获取最近几次错误日志
        /// </summary>
        String LastErrors();

        /// <summary>
        /// 获取所有的错误日志
        /// </summary>
        String AllErrors();

        /// <summary>
        /// 获取最近几次操作日志
        /// </summary>
        String LastOperations();

        /// <summary>
        /// 获取所有操作日志
        /// </summary>
        String AllOperations();

        /// <summary>
        /// 获取每个服务的每个方法的调用次数的统计
        /// </summary>
        String OperationReport();

        /// <summary>
        /// 清空错误日志
        /// </summary>
        bool ClearErrors();

        /// <summary>
        /// 清空操作日志
        /// </summary>
        bool ClearOperations();

        /// <summary>
        /// 清空操作统计数据
        /// </summary>
        bool ClearOperationReport();
        
    }
}
