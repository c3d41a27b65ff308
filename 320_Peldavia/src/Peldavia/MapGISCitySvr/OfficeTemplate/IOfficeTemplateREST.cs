using System;
using System.Net.Security;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Dynamic;
using System.Json;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.OfficeTemplate
{
    /// <summary>
    /// 基于 REST 风格的 Office 模板文档生成服务
    /// </summary>
    [ServiceContract]
    public interface IOfficeTemplateREST
    {
        /// <summary>
        /// 获得文档列表
        /// </summary>
        /// <returns></returns>
        [OperationContract, Description("获得文档列表"), WebGet(UriTemplate = "List"), CityOperationInterceptor(InterceptionType.AfterCalled)]
        string[] List();

        /// <summary>
        /// 获得生成文档需要提交的 Json 架构
        /// </summary>
        /// <param name="template"></param>
        /// <returns></returns>
        [OperationContract, Description("获得生成文档需要提交的 Json 架构"), WebGet(UriTemplate = "Detail?Template={template}"), CityOperationInterceptor(InterceptionType.AfterCalled)]
        Stream Detail(string template);

        /// <summary>
        /// 下载文档
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="template"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        [OperationContract, Description("下载文档, 仅支持 POST 调用, WORD 可在高级设置中关闭扩展名不一致的提示, EXCEL 创建注册表项: HKEY_CURRENT_USER\\Software\\Microsoft\\Office\\12.0\\Excel\\Security\\ExtensionHardening, DWORD 类型, 值为 0, 12.0 是 2007, 14.0 是 2010, 15.0 是 2013, 根据版本建"), WebInvoke(UriTemplate = "Download/{filename}?Template={template}"), CityOperationInterceptor(InterceptionType.AfterCalled)]
        Stream Download(string filename, string template, Stream stream);

        /// <summary>
        /// 下载文档
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="template"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        [OperationContract, Description("下载文档, 仅支持 POST 调用, WORD 可在高级设置中关闭扩展名不一致的提示, EXCEL 创建注册表项: HKEY_CURRENT_USER\\Software\\Microsoft\\Office\\12.0\\Excel\\Security\\ExtensionHardening, DWORD 类型, 值为 0, 12.0 是 2007, 14.0 是 2010, 15.0 是 2013, 根据版本建"), WebInvoke(UriTemplate = "DownloadModular/{filename}?Template={template}"), CityOperationInterceptor(InterceptionType.AfterCalled)]
        Stream DownloadModular(string filename, string template, Stream stream);

        /// <summary>
        /// 导出文件到指定位置
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="template"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        [OperationContract, Description("导出文件到指定目录，目录可不传使用默认目录"), WebInvoke(UriTemplate = "Export2AppointPath/{filename}?Template={template}&targetDir={targetDir}"), CityOperationInterceptor(InterceptionType.AfterCalled)]
        string Export2AppointPath(string filename, string template, string targetDir, Stream stream);

        /// <summary>
        /// 下载文档
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="template"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        [OperationContract, Description("下载文档, 单个模板复制多页, 仅支持 POST 调用"), WebInvoke(UriTemplate = "DownloadWordCopy2Mult/{filename}?Template={template}"), CityOperationInterceptor(InterceptionType.AfterCalled)]
        Stream DownloadWordCopy2Mult(string filename, string template, Stream stream);

        /// <summary>
        /// 下载HTML
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="template"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        [OperationContract, Description("下载 HTML，仅支持 POST 调用"), WebInvoke(UriTemplate = "DownloadHtml/{filename}?Template={template}"), CityOperationInterceptor(InterceptionType.AfterCalled)]
        Message DownloadHtml(string filename, string template, Stream stream);

        /// <summary>
        /// 云存储
        /// </summary>
        /// <param name="template"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        [OperationContract, Description("生成文档, 并放入服务器缓存, 返回缓存标识"), WebInvoke(UriTemplate = "Cache?Template={template}"), CityOperationInterceptor(InterceptionType.AfterCalled)]
        Stream Cache(string template, Stream stream);

        /// <summary>
        /// 下载服务器缓存的文档
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="cacheKey"></param>
        /// <returns></returns>
        [OperationContract, Description("下载服务器缓存的文档"), WebGet(UriTemplate = "DownloadCache/{filename}?CacheKey={cacheKey}"), CityOperationInterceptor(InterceptionType.AfterCalled)]
        Stream DownloadCache(string filename, string cacheKey);
    }
}
