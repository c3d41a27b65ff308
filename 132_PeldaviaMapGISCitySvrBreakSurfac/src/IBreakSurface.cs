using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.BreakSurface
{
    /// <summary>
    /// 打断面工厂接口
    /// </summary>
    public interface IBreakSurfaceFactory : IServiceFactory,ICloneable
    {

        #region 判断管线是否连通
        /// <summary>
        /// 判断管线是否连通
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="geometryType">几何类型</param>
        /// <param name="geometry1">要素1几何信息</param>
        /// <param name="geometry2">要素2几何信息</param>
        /// <param name="inSR"></param>
        /// <param name="imageDisplay">影像图窗口参数</param>
        /// <param name="mapExtent">地图范围</param>
        /// <param name="tolerance">鼠标偏移值</param>
        /// <returns></returns>
        ConnectedPipeResult _ConnectionJudge(string mapServerName, string geometryType, string geometry1, string geometry2, int inSR, string imageDisplay, string mapExtent,
                                                    int tolerance);
        #endregion

        #region 判断设备设施之间的连通性
        /// <summary>
        /// 判断设备设施之间的连通性
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="equipOne"></param>
        /// <param name="equipTwo"></param>
        /// <returns></returns>
        ConnectionJudgeResult _judgeConnectionNew(string mapServerName, string equipOne, string equipTwo);
        #endregion

        #region 打断面
        /// <summary>
        /// 打断面
        /// </summary>
        /// <param name="breaksurfaceinfo"></param>
        /// <returns></returns>
        BreakSurfaceResult _BreakSurfaceProduce(BreakSurfaceInfo breaksurfaceinfo);
        #endregion
    }

    /// <summary>
    /// All three operations are HTTP GET. The map service name is the first path segment, and every
    /// other argument comes from the query string by name, so geometries, extents and limit
    /// polygons must be URL-encoded. inSR, tolerance and limitSR bind to int, so they must be
    /// numeric. Clients call the URI paths rather than the method names, which means a method can
    /// be renamed without changing its URL, while editing a UriTemplate changes the public address.
    /// The contract Namespace identifies the contract in metadata, so changing it changes the
    /// contract clients see. BreakSurfaceProduce and judgeconnection take limitPolygon, limitType
    /// and limitSR, and the implementation applies them to both input geometries before the plug-in
    /// is called. judgeConnectionNew takes only the two equipment identifiers and is not clipped to
    /// an area. The same CityOperationInterceptorAttribute setting is declared on every operation,
    /// so a new operation needs it too to get the same handling.
    /// </summary>
    [ServiceContract(Namespace = "http://www.gisvendor.example/civ")]
    public interface IBreakSurfaceREST
    {

        #region 打断面
        /// <summary>
        /// 打断面
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="breaksurfacetype">打断面类型</param>
        /// <param name="geometryType">几何类型</param>
        /// <param name="geometry1">端点1几何信息</param>
        /// <param name="geometry2">端点2几何信息</param>
        /// <param name="inSR"></param>
        /// <param name="nObjIDs">被打断的管线要素oid集合</param>
        /// <param name="lineSFName">被打断的管线要素图层名</param>
        /// <param name="hs">水平向偏移量</param>
        /// <param name="vs">垂直向偏移量</param>
        /// <param name="limitPolygon">相交的区域要素对象</param>
        /// <param name="limitType">相交的区域要素的几何类型</param>
        /// <param name="limitSR">相交区域要素的坐标系统</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/BreakSurfaceServer/breaksurface?breaksurfacetype={breaksurfacetype}&geometryType={geometryType}&geometry1={geometry1}&geometry2={geometry2}&inSR={inSR}&nObjIDs={nObjIDs}" +
            "&lineSFName={lineSFName}&hs={hs}&vs={vs}&limitPolygon={limitPolygon}&limitType={limitType}&limitSR={limitSR}")]
        [CityOperationInterceptorAttribute(InterceptionType.TryCatchFinallyandPerformanceInterception)]
        BreakSurfaceResult BreakSurfaceProduce(string mapServerName, string breaksurfacetype, string geometryType, string geometry1, string geometry2, int inSR, string nObjIDs,
                                                    string lineSFName, string hs, string vs, string limitPolygon, string limitType, int limitSR);
        #endregion

        #region 判断管线是否连通
        /// <summary>
        /// 判断管线是否连通 
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="geometryType">几何类型</param>
        /// <param name="geometry1">要素1几何信息</param>
        /// <param name="geometry2">要素2几何信息</param>
        /// <param name="inSR"></param>
        /// <param name="imageDisplay">影像图窗口参数</param>
        /// <param name="mapExtent">地图范围</param>
        /// <param name="tolerance">鼠标偏移值</param>
        /// <param name="limitPolygon">相交的区域要素对象</param>
        /// <param name="limitType">相交的区域要素的几何类型</param>
        /// <param name="limitSR">相交区域要素的坐标系统</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/BreakSurfaceServer/judgeconnection?geometryType={geometryType}&geometry1={geometry1}&geometry2={geometry2}&inSR={inSR}&imageDisplay={imageDisplay}&mapExtent={mapExtent}&tolerance={tolerance}" +
            "&limitPolygon={limitPolygon}&limitType={limitType}&limitSR={limitSR}")]
        [CityOperationInterceptorAttribute(InterceptionType.TryCatchFinallyandPerformanceInterception)]
        ConnectedPipeResult _ConnectionJudge(string mapServerName, string geometryType, string geometry1, string geometry2, int inSR, string imageDisplay, string mapExtent,
                                                    int tolerance, string limitPolygon, string limitType, int limitSR);
        #endregion

        #region 按需查询
        /// <summary>
        /// 判断连通性
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="equipOne"></param>
        /// <param name="equipTwo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/BreakSurfaceServer/judgeConnectionNew?equipOne={equipOne}&equipTwo={equipTwo}")]
        [CityOperationInterceptorAttribute(InterceptionType.TryCatchFinallyandPerformanceInterception)]
        ConnectionJudgeResult _judgeConnectionNew(string mapServerName, string equipOne, string equipTwo);
        #endregion
    }
}
