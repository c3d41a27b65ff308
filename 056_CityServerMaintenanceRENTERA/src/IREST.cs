using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using CityServer.DataTypes;
using CityServer.Lawer;
using CityServer.Maintenance.LORROVEX;

namespace CityServer.Maintenance.RENTERA
{
    /// <summary>
    /// REST的相关接口
    /// </summary>
    [ServiceContract(Namespace = "http://www.citygis.example/civ")]
    public interface IREST
    {
        /// <summary>
        /// 测试http
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/test", ResponseFormat = WebMessageFormat.Json)]
        string test();

        /// <summary>
        /// 同步热线信息到GIS
        /// </summary>
        /// <param name="hotLineInfo">热线信息</param>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = @"HotLine/SyncHotLine2GIS", ResponseFormat = WebMessageFormat.Json)]
        string SyncHotLine2GIS(HotLineInfo hotLineInfo);

        /// <summary>
        /// 热线退单
        /// </summary>
        /// <param name="hotid">热线编号</param>
        /// <param name="reason">退单原因</param>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = @"HotLine/DrawBack?hotid={hotid}&reason={reason}", ResponseFormat = WebMessageFormat.Json)]
        string HotLineDrawBack(string hotid, string reason);

        /// <summary>
        /// 定时任务  更新数据到大数据
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = @"UpdateYWdataToBigData", ResponseFormat = WebMessageFormat.Json)]
        string UpdateYWdataToBigData();

        /// <summary>
        /// 获取对讲机列表接口，包含最新一次上线时间
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetDuiJiangJiList", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetDuiJiangJiList();

        /// <summary>
        /// 获取对讲机轨迹
        /// </summary>
        /// <param name="equipNo">设备编号</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetDuiJiangjiPatrol?equipNo={equipNo}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetDuiJiangjiPatrol(string equipNo, string startTime, string endTime);

        /// <summary>
        /// 根据传进来的Url中的各个参数得到一个结果并返回
        /// </summary>
        /// <param name="mapServerName">从mallservice/rest/services/这里开始</param>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json, UriTemplate = "{mapServerName}?callback={callback}&client={client}&token={token}&f={f}&annotation={annotation}")]
        Message GetMapInfo(string mapServerName, string callback, string client, string token, string f,string annotation);

        /// <summary>
        /// 根据传进来的Url中的参数得到图像并返回，由于不能出现"/"符号，因而无法按照ArcGIS的show方式了，只能使用export方式。
        /// </summary>
        /// <param name="mapServerName">从mallservice/rest/services/这里开始</param>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/export?f={f}&bbox={bbox}&size={size}&dpi={dpi}&imageSR={imageSR}&bboxSR={bboxSR}&format={format}&layerDefs={layerDefs}&layers={layers}&transparent={transparent}&time={time}&layerTimeOptions={layerTimeOptions}&dynamicLayers={dynamicLayers}&gdbVersion={gdbVersion}&mapScale={mapScale}&annotation={annotation}&disableCache={disableCache}&token={token}")]
        System.IO.Stream Export(
            string mapServerName,
            string f, 
            string bbox, 
            string size,
            string dpi, 
            string imageSR,
            string bboxSR, 
            string format, 
            string layerDefs, 
            string layers, 
            string transparent, 
            string time,
            string layerTimeOptions,
            string dynamicLayers,
            string gdbVersion,
            string mapScale,
            string annotation,
            string disableCache,
            string token);
    }
}
