/*
 * Gives each thread its own TileOper and uses it to build a CMapViewPort for a named tile service
 * from that service's metadata. GetInstance lazily creates the per-thread instance. InstanceOper
 * then looks up the map info with SvrTool.GetMapInfo and opens the viewport from the tile data
 * source's DSN and its Aux1 value. Every failure reaches the caller as a FaultException.
 */
using System;
using System.Collections.Generic;
using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Base;
using DORVANIA.EnterpriseLib;
using System.ServiceModel;
namespace Peldavia.MapGISCitySvr.Plug.IMS
{
    /// <summary>
    /// 功能：IMS内核包装类操作类（每个线程只有一个操作应用),非线程安全
    /// 创建日期:2011年8月2日
    /// 版本：1.0.0.0
    /// </summary>
    ///<exception cref="System.ServiceModel.FaultException">严重的操作或系统错误</exception>
    public sealed class TileOper
    {
        /// <summary>
        /// 线程临时静态类实例
        /// </summary>
        [ThreadStatic]
        private static TileOper instance = null;
        /// <summary>
        /// 获取当前操作线程实例
        /// </summary>
        ///<exception cref="System.ServiceModel.FaultException">严重的操作或系统错误</exception>
        private static TileOper Instance
        {
            get
            {
                // A ThreadStatic field is null on every thread except where it was set, so this
                // check gives each thread its own instance without locking.
                if (instance == null) instance = new TileOper();
                return instance;
            }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        private TileOper()
        {

        }
        /// <summary>
        /// 获得线程实例化对象
        /// </summary>
        ///<exception cref="System.ServiceModel.FaultException">严重的操作或系统错误</exception>
        public static TileOper GetInstance()
        {
            return Instance;
        }
        [ThreadStatic]
        private static Dictionary<string, CMapViewPort> operpool = null;
        /// <summary>
        /// 实例化操作池
        /// </summary>
        private static Dictionary<string, CMapViewPort> OperPool
        {
            get
            {
                // Created lazily for the same reason, so each thread gets a separate dictionary.
                if (operpool == null)
                    operpool = new Dictionary<string, CMapViewPort>();
                return operpool;
            }
        }
        /// <summary>
        /// 为具体的服务实例化DORVANIA的操作类
        /// </summary>
        /// <param name="svrName">切片服务名</param>
        /// <returns></returns>
        ///<exception cref="System.ServiceModel.FaultException">严重的操作或系统错误</exception>
        public CMapViewPort InstanceOper(string svrName)
        {
            Peldavia.MapGISCitySvr.Lawer.Map.MapInfo mapInfo=SvrTool.GetMapInfo(svrName);
            // Missing metadata is raised as a fault instead of being returned as null.
            if (mapInfo == null)
                throw new System.ServiceModel.FaultException("服务名为:"+svrName+"的服务无法找到元数据");
                CMapViewPort oper = null;
                try
                {
                    // Aux1 must hold an integer string, such as "5000". A null or non-numeric
                    // value makes int.Parse throw, and the catch below turns that into a fault
                    // carrying the exception message.
                    oper = new CMapViewPort(mapInfo.MapTileInfo.TileDataSource.DSN,
                                    int.Parse(mapInfo.MapTileInfo.TileDataSource.Aux1), 2048);
                }
                catch (Exception ex)
                {
                    throw new System.ServiceModel.FaultException("DorvaNia连接失败，可能原因是:" + ex.Message);
                }
                if (oper == null)
                {
                    throw new System.ServiceModel.FaultException("DorvaNia连接失败");
                }
            
            // Each call builds a new viewport, which belongs to the caller.
            return oper;
        }
    }
}
