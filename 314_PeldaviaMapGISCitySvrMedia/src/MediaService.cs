/*
 * Resolves a media plug-in for each request and delegates every media operation to it, while also
 * acting as a WCF service behavior. Each underscore method calls InstanceMedia, which lowercases
 * and validates the server name. InstanceMedia then loads an IMediaFactory through the assembly
 * file path derived from this DLL's name, and the method forwards its arguments to that factory.
 * The path helpers join the DLL file name to EnvironmentTool roots. As a behavior, the class
 * attaches one shared FaultErrorHandler to every channel dispatcher of the host.
 */
using System;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Reflection;

namespace Peldavia.MapGISCitySvr.Media
{
    /// <summary>
    /// 媒体服务
    /// </summary>
    public class MediaService : IServiceLawer, IDisposable, System.ServiceModel.Description.IServiceBehavior
    {
        #region 基础部分
        public string GetDllFullName()
        {
            string stCurrentPath = Assembly.GetExecutingAssembly().CodeBase;
            return stCurrentPath.Replace("file:///", "");
        }

        /// <summary>
        /// 获取服务目录
        /// </summary>
        /// <returns></returns>
        public string GetServiceDic()
        {
            // Only the file name without extension is kept, so C:/Svc/Media.dll contributes Media.
            // That name is appended to ServicesPath with no separator added.
            string strDllName = System.IO.Path.GetFileNameWithoutExtension(GetDllFullName());
            return EnvironmentTool.ServicesPath + strDllName;
        }

        /// <summary>
        /// 获取装配文件目录
        /// </summary>
        /// <returns></returns>
        public string GetAssemblyFilePath()
        {
            // With a DLL named Media, this gives
            // ConfCenterCityInterface\Assembly\Media\Assembly.xml. InstanceMedia passes this path
            // to the plug-in loader.
            return EnvironmentTool.ConfCenterCityInterface + "\\Assembly\\" + System.IO.Path.GetFileNameWithoutExtension(GetDllFullName()) + "\\Assembly.xml";
        }

        /// <summary>
        /// 获取配置文件目录
        /// </summary>
        /// <returns></returns>
        public string GetConfigDic()
        {
            // The path ends with a backslash, so a file name can be appended directly.
            return EnvironmentTool.ConfCenterCityInterface + "\\Conf\\" + System.IO.Path.GetFileNameWithoutExtension(GetDllFullName()) + "\\";
        }

        /// <summary>
        /// 实例化影像服务
        /// </summary>
        /// <param name="ServerName"></param>
        /// <returns></returns>
        protected IMediaFactory InstanceMedia(string ServerName)
        {
            // Lowercasing first means validation and plug-in lookup both see the same form, so
            // CITY and city resolve alike. A null name throws NullReferenceException here, before
            // validation.
            ServerName = ServerName.ToLower();
            if (!SvrTool.IsSvrValidate(ServerName))
            {
                // An unknown name becomes a FaultException that carries the lowercased name, and
                // no factory is loaded.
                throw new FaultException("服务名" + ServerName + "无效");
            }
            // A factory is requested on every call, and this class keeps no reference to it
            // between calls.
            return AssemblyTool.IPlugInstance<IMediaFactory>(GetAssemblyFilePath(), "Media", ServerName);
        }
        #endregion
        
        /// <summary>
        /// 添加绑定参数
        /// </summary>
        /// <param name="serviceDescription"></param>
        /// <param name="serviceHostBase"></param>
        /// <param name="endpoints"></param>
        /// <param name="bindingParameters"></param>
        public void AddBindingParameters(System.ServiceModel.Description.ServiceDescription serviceDescription, System.ServiceModel.ServiceHostBase serviceHostBase, System.Collections.ObjectModel.Collection<System.ServiceModel.Description.ServiceEndpoint> endpoints, System.ServiceModel.Channels.BindingParameterCollection bindingParameters)
        {
        }

        /// <summary>
        /// 为各通道分发器添加错误处理
        /// </summary>
        /// <param name="serviceDescription"></param>
        /// <param name="serviceHostBase"></param>
        public void ApplyDispatchBehavior(System.ServiceModel.Description.ServiceDescription serviceDescription, System.ServiceModel.ServiceHostBase serviceHostBase)
        {
            // One handler instance is shared by all dispatchers and therefore by concurrent
            // requests, so it must not hold per-request state.
            System.ServiceModel.Dispatcher.IErrorHandler errorHanlder = new FaultErrorHandler();
            foreach (System.ServiceModel.Dispatcher.ChannelDispatcher item in serviceHostBase.ChannelDispatchers)
            {
                item.ErrorHandlers.Add(errorHanlder);
            }
        }

        /// <summary>
        /// 检验服务可行性
        /// </summary>
        /// <param name="serviceDescription"></param>
        /// <param name="serviceHostBase"></param>
        public void Validate(System.ServiceModel.Description.ServiceDescription serviceDescription, System.ServiceModel.ServiceHostBase serviceHostBase)
        {

        }

        /// <summary>
        /// 释放服务
        /// </summary>
        public void Dispose()
        {
        }

        public MediaList _GetMediafilelist(MediaInfo info)
        {
            // The server name comes from info, so a MediaInfo whose ServerName is null fails in
            // InstanceMedia before any factory is reached.
            return InstanceMedia(info.ServerName)._GetMediafilelist(info);
        }

        public MediaPath _GetMediafile(MediaInfo info)
        {
            return InstanceMedia(info.ServerName)._GetMediafile(info);
        }


        public UpLoadResultInfo _UpLoadMedia(string mapServerName, string strLayerID, string strOID, string cityServerIp, string strUID, System.IO.Stream stream)
        {
            return InstanceMedia(mapServerName).UpLoadMedia(mapServerName, strLayerID, strOID, cityServerIp, strUID, stream);
        }

        public CommonRtnStru _DeleteMediaFile(string mapServerName, string strLayerID, string strOID, string strFiles)
        {
            return InstanceMedia(mapServerName).DeleteMediaFile(mapServerName, strLayerID, strOID, strFiles);
        }

        public CommonRtnStru _UpdateMediaFile(string mapServerName, string strLayerID, string strOID, string strFileName, string strFileList, string strFileRemark)
        {
            return InstanceMedia(mapServerName).UpdateMediaFile(mapServerName, strLayerID, strOID, strFileName, strFileList, strFileRemark);
        }

        public MediaDataList _GetMediaDataList(string mapServerName, int layerID, string mediaKeyWord, string devCon, string geometryType, string geometry)
        {
            return InstanceMedia(mapServerName).GetMediaDataList(mapServerName, layerID, mediaKeyWord, devCon, geometryType, geometry);
        }

        public MediaDataList _QueryProjectMediaFile(string mapServerName, int layerID, int OID)
        {
            return InstanceMedia(mapServerName).QueryProjectMediaFile(mapServerName, layerID, OID);
        }

        public UpLoadResultInfo _UpLoadMobileMediaFile(string mapServerName, string layerName, string fldName, string elemGuid, string cityServerIp, string path, string uploader)
        {
            // Always passes isDelete as true and leaves strBase64s at its default, so REST callers
            // cannot change either value.
            return InstanceMedia(mapServerName).UpLoadMobileMediaFile(mapServerName, layerName, fldName, elemGuid, cityServerIp, path, uploader,true);
        }

        public CityServer.Lawer.ResultWithoutData _UpLoadDeviceMediaFile(string mapServerName,MobileMediaData data)
        {
            // mapServerName picks the factory, but the factory receives only data, and this method
            // does not compare data's own mapServerName field with the URI value.
            return InstanceMedia(mapServerName).UpLoadDeviceMediaFile(data);
        }

        public MediaPath _DownMobileMediaFile(string mapServerName, string layerName, string fldName, string elemGuid, string fileNames, bool isproject, bool iszip)
        {
            return InstanceMedia(mapServerName).DownMobileMediaFile(mapServerName, layerName, fldName, elemGuid, fileNames, isproject, iszip);
        }

        public CityServer.Lawer.ResultData<string> _QueryMobileMediaFile(string mapServerName, string layerName, string fldName, string elemGuid)
        {
            return InstanceMedia(mapServerName).QueryMobileMediaFile(mapServerName, layerName, fldName, elemGuid);
        }


        public CityServer.Lawer.ResultWithoutData _DeleteMobileMediaTempDir(string mapServerName, string dirPath)
        {
            return InstanceMedia(mapServerName).DeleteMobileMediaTempDir(mapServerName, dirPath);
        }
    }
}
