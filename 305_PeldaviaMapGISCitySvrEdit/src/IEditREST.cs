/*
 * Declares the WCF HTTP contract for map editing, file import and state queries: each operation
 * binds a UriTemplate under a service name followed by /MapServer/ and is tagged with a
 * CityOperationInterceptor type, MapOpGet or MapOpPost. WebGet operations read every argument from
 * the path and query string, and WCF converts bool, int, long and double values from text before
 * the method runs, failing the request when conversion is impossible. WebInvoke operations use the
 * default POST verb and receive the request body as a raw Stream, which the implementation must
 * read and parse itself.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Map;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.Edit
{
    /// <summary>
    /// The Namespace value sets the XML namespace of the contract in its messages and metadata, so
    /// changing it changes what clients see. Several paths are shared by a GET and a POST
    /// operation, e.g. edit, edit3 and del, and WCF chooses by verb; OuterDataImport,
    /// OuterDataImportNew, PolygonIntersects and ChangeFldByAttCon also have Stream POST twins.
    /// UpLoadPost and EditPost combine an f query value with a body Stream. QueryState returns text
    /// and StateTest an int for the same executeID.
    /// </summary>
    [ServiceContract(Namespace = "http://www.gis-platform.example/civ")]
    public interface IEditREST
    {
        /// <summary>
        /// 按图元OID移动图元，对特征点有偏移旋转控制
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="moveDataInfo"></param>
        /// <param name="dx"></param>
        /// <param name="dy"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{ServerName}/MapServer/MoveClsByOID?moveDataInfo={moveDataInfo}&dx={dx}&dy={dy}")]
        [CityOperationInterceptor(InterceptionType.MapOpGet)]
        SnapResult MoveClsByOID(string ServerName, string moveDataInfo, double dx, double dy);

        /// <summary>
        /// layerID stays a string here and in IEditFactory._FieldExt, so no numeric conversion
        /// happens while binding.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{ServerName}/MapServer/fieldext?layerid={layerID}")]
        [CityOperationInterceptor(InterceptionType.MapOpGet)]
        FieldExt[] FieldExt(string ServerName, string layerID);

        /// <summary>
        /// A query such as ?layerid=2&amp;addnew=true&amp;inSR=4326&amp;limitSR=0 binds layerID to
        /// the string 2, addnew to true and inSR to the int 4326; addnew=yes or inSR=abc cannot be
        /// converted and fails the request. IEditFactory._Edit takes none of limitPolygon,
        /// limitType or limitSR, so only the first eight arguments have a matching factory
        /// parameter.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{ServerName}/MapServer/edit?layerid={layerID}&addnew={addnew}&geomID={geomID}&geometry={geometry}&inSR={inSR}&fieldkey={fieldkey}&fieldvalue={fieldvalue}&limitPolygon={limitPolygon}&limitType={limitType}&limitSR={limitSR}")]
        [CityOperationInterceptor(InterceptionType.MapOpGet)]
        SnapResult Edit(string ServerName, string layerID, bool addnew, string geomID, string geometry, int inSR, string fieldkey, string fieldvalue, string limitPolygon, string limitType, int limitSR);

        /// <summary>
        /// Adds bBreakLin and log to the edit parameters and keeps the three limit values, which
        /// IEditFactory._Edit3 does not take. Both bool flags must be text WCF can convert, such as
        /// true or false.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{ServerName}/MapServer/edit3?layerid={layerID}&addnew={addnew}&bBreakLin={bBreakLin}&geomID={geomID}&geometry={geometry}&inSR={inSR}&fieldkey={fieldkey}&fieldvalue={fieldvalue}&limitPolygon={limitPolygon}&limitType={limitType}&limitSR={limitSR}&log={log}")]
        [CityOperationInterceptor(InterceptionType.MapOpGet)]
        SnapResult Edit3(string ServerName, string layerID, bool addnew, bool bBreakLin, string geomID, string geometry, int inSR, string fieldkey, string fieldvalue, string limitPolygon, string limitType, int limitSR, string log);

        /// <summary>
        /// Shares the edit3 path with the GET form but is a POST, so its values arrive in the body
        /// Stream instead of the query string; only ServerName comes from the path.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{ServerName}/MapServer/edit3")]
        [CityOperationInterceptor(InterceptionType.MapOpPost)]
        SnapResult Edit3Post(string ServerName, Stream stream);

        /// <summary>
        /// limitSR and bRemoveLine are ints, so a non-numeric value fails binding before the method
        /// runs. Of the values after the name, IEditFactory._Del takes only delDataInfo and
        /// bRemoveLine.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{ServerName}/MapServer/del?delDataInfo={delDataInfo}&limitPolygon={limitPolygon}&limitType={limitType}&limitSR={limitSR}&bRemoveLine={bRemoveLine}")]
        [CityOperationInterceptor(InterceptionType.MapOpGet)]
        bool Del(string ServerName, string delDataInfo, string limitPolygon, string limitType, int limitSR, int bRemoveLine);

        /// <summary>
        /// Same path as the GET del, selected by the POST verb; the delete description is read from
        /// the body Stream rather than from delDataInfo.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{ServerName}/MapServer/del")]
        [CityOperationInterceptor(InterceptionType.MapOpPost)]
        bool DelPost(string ServerName, Stream stream);

        /// <summary>
        /// Takes no limit parameters, so its three values map one to one onto IEditFactory._Del2.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{ServerName}/MapServer/del2?layerID={layerID}&strFindVal={strFindVal}")]
        [CityOperationInterceptor(InterceptionType.MapOpGet)]
        bool Del2(string ServerName, string layerID, string strFindVal);

        /// <summary>
        /// The nine values after the name reach IEditFactory._IDAsk as one FILTER_CON, whose
        /// ServerName also chooses the factory. returnGeometry binds as a bool and outSR and
        /// limitSR as ints, so text such as returnGeometry=1 must be convertible by WCF or the
        /// request fails.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{ServerName}/MapServer/idask?layerid={layerID}&geomIDs={geomIDs}&searchText={searchText}&searchFields={searchFields}&returnGeometry={returnGeometry}&outSR={outSR}&limitPolygon={limitPolygon}&limitType={limitType}&limitSR={limitSR}")]
        [CityOperationInterceptor(InterceptionType.MapOpGet)]
        FindResult IDAsk(string ServerName, string layerID, string geomIDs, string searchText, string searchFields, bool returnGeometry, int outSR, string limitPolygon, string limitType, int limitSR);

        /// <summary>
        /// 得到关联属性
        /// </summary>
        /// <param name="ServerName">服务名</param>
        /// <param name="layerID">图层id</param>
        /// <param name="OID">对象id</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{ServerName}/MapServer/GetJoin?layerID={layerID}&OID={OID}")]
        [CityOperationInterceptor(InterceptionType.MapOpGet)]
        SnapResult GetJoin(string ServerName, int layerID, string OID);

        /// <summary>
        /// 上传文件
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/MapServer/UpLoad?f={f}")]
        [CityOperationInterceptor(InterceptionType.MapOpGet)]
        UpLoadPostResult UpLoadPost(string mapServerName, string f, Stream stream);

        /// <summary>
        /// 获取需要导入的数据结构
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="dotFileName"></param>
        /// <param name="lineFileName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MapServer/GetFileStruct?dotFileName={dotFileName}&lineFileName={lineFileName}")]
        [CityOperationInterceptor(InterceptionType.MapOpGet)]
        GetFileStructResult GetFileStruct(string mapServerName, string dotFileName, string lineFileName);

        /// <summary>
        /// 获取当前地图管网实体数据
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="f"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MapServer/GetNetData?f={f}")]
        [CityOperationInterceptor(InterceptionType.MapOpGet)]
        GetNetDataResult GetNetData(string mapServerName, string f);

        /// <summary>
        /// 获取管网图层字段
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="pipeNetName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MapServer/GetNetInfo?pipeNetName={pipeNetName}")]
        [CityOperationInterceptor(InterceptionType.MapOpGet)]
        GetNetInfoResult GetNetInfo(string mapServerName, string pipeNetName);

        /// <summary>
        /// 外部数据检查
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="dotFileName"></param>
        /// <param name="lineFileName"></param>
        /// <param name="checkAll"></param>
        /// <param name="checkType"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MapServer/OuterDataCheck?dotFileName={dotFileName}&lineFileName={lineFileName}&checkAll={checkAll}&checkType={checkType}")]
        [CityOperationInterceptor(InterceptionType.MapOpGet)]
        OuterDataCheckResult OuterDataCheck(string mapServerName, string dotFileName, string lineFileName, string checkAll, string checkType);

        /// <summary>
        /// 外部数据导入
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="dotFileName"></param>
        /// <param name="lineFileName"></param>
        /// <param name="dateType"></param>
        /// <param name="netName"></param>
        /// <param name="layerMap"></param>
        /// <param name="executeID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MapServer/OuterDataImport?dotFileName={dotFileName}&lineFileName={lineFileName}&dateType={dateType}&netName={netName}&layerMap={layerMap}&executeID={executeID}")]
        [CityOperationInterceptor(InterceptionType.MapOpGet)]
        OuterDataImportResult OuterDataImport(string mapServerName, string dotFileName, string lineFileName, string dateType, string netName, string layerMap, string executeID);

        /// <summary>
        /// 外部数据导入
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/MapServer/OuterDataImport")]
        [CityOperationInterceptor(InterceptionType.MapOpGet)]
        OuterDataImportResult OuterDataImportPost(string mapServerName, Stream stream);

        /// <summary>
        /// 外部数据检查
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="dotFileName"></param>
        /// <param name="lineFileName"></param>
        /// <param name="checkAll"></param>
        /// <param name="checkType"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MapServer/OuterDataCheckNew?dotFileName={dotFileName}&lineFileName={lineFileName}&checkAll={checkAll}&checkType={checkType}")]
        [CityOperationInterceptor(InterceptionType.MapOpGet)]
        OuterDataCheckResult OuterDataCheckNew(string mapServerName, string dotFileName, string lineFileName, string checkAll, string checkType);

        /// <summary>
        /// 外部数据导入
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="dotFileName"></param>
        /// <param name="lineFileName"></param>
        /// <param name="dateType"></param>
        /// <param name="netName"></param>
        /// <param name="layerMap"></param>
        /// <param name="executeID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MapServer/OuterDataImportNew?dotFileName={dotFileName}&lineFileName={lineFileName}&dateType={dateType}&netName={netName}&layerMap={layerMap}&executeID={executeID}")]
        [CityOperationInterceptor(InterceptionType.MapOpGet)]
        OuterDataImportResult OuterDataImportNew(string mapServerName, string dotFileName, string lineFileName, string dateType, string netName, string layerMap, string executeID);

        /// <summary>
        /// 外部数据导入
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/MapServer/OuterDataImportNew")]
        [CityOperationInterceptor(InterceptionType.MapOpGet)]
        OuterDataImportResult OuterDataImportNewPost(string mapServerName, Stream stream);

        /// <summary>
        /// 查询外部线程状态
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="executeID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MapServer/QueryState?executeID={executeID}")]
        [CityOperationInterceptor(InterceptionType.MapOpGet)]
        string QueryState(string mapServerName, string executeID);


        /// <summary>
        /// 查询外部线程状态2
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="executeID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MapServer/StateTest?executeID={executeID}")]
        [CityOperationInterceptor(InterceptionType.MapOpGet)]
        int StateTest(string mapServerName, string executeID);

        /// <summary>
        /// 编辑元素处理
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "{ServerName}/MapServer/edit?f={f}")]
        [CityOperationInterceptor(InterceptionType.MapOpPost)]
        SnapResult EditPost(string ServerName, string f, Stream stream);

        /// <summary>
        /// 与面相交对象空间查询
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="polygon"></param>
        /// <param name="polygons"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MapServer/PolygonIntersects?polygon={polygon}&polygons={polygons}")]
        [CityOperationInterceptor(InterceptionType.MapOpGet)]
        PolygonIntersectsResult PolygonIntersects(string mapServerName, string polygon, string polygons);

        /// <summary>
        /// 与面相交对象空间查询
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/MapServer/PolygonIntersects")]
        [CityOperationInterceptor(InterceptionType.MapOpPost)]
        PolygonIntersectsResult PolygonIntersectsPost(string mapServerName, Stream stream);

        /// <summary>
        /// 按属性批量修改（支持原始属性）
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="attCon">属性过滤条件</param>
        /// <param name="layerName">图层名称</param>
        /// <param name="fldName">字段名称</param>
        /// <param name="fldVal">字段值</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MapServer/ChangeFldByAttCon?attCon={attCon}&layerName={layerName}&fldName={fldName}&fldVal={fldVal}")]
        [CityOperationInterceptor(InterceptionType.MapOpGet)]
        bool ChangeFldByAttCon(string mapServerName, string attCon, string layerName, string fldName, string fldVal);

        /// <summary>
        /// 按属性批量修改（支持原始属性）
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/MapServer/ChangeFldByAttCon")]
        [CityOperationInterceptor (InterceptionType.MapOpPost)]
        bool ChangeFldByAttConPost(string mapServerName, Stream stream);

        /// <summary>
        /// 修改特征点类型
        /// </summary>
        /// <param name="mapServerName">管网服务名</param>
        /// <param name="nSrcLayerID">原带转换类型特征点图层ID</param>
        /// <param name="strSrcOid">带转换类型特征点ID，多个用“，”分割</param>
        /// <param name="nDesLayerID">目标类型图层ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MapServer/ChangePipePointType?nSrcLayerID={nSrcLayerID}&strSrcOid={strSrcOid}&nDesLayerID={nDesLayerID}")]
        [CityOperationInterceptor(InterceptionType.MapOpPost)]
        bool ChangePipePointType(string mapServerName, long nSrcLayerID, string strSrcOid, long nDesLayerID);

        /// <summary>
        /// 线打点
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="lineLayerID">线图层ID</param>
        /// <param name="lineLayerOID">线ID</param>
        /// <param name="pointLayerID">点图层ID</param>
        /// <param name="pointLayerOID">点ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{ServerName}/MapServer/interrupt?lineLayerID={lineLayerID}&lineLayerOID={lineLayerOID}&pointLayerID={pointLayerID}&pointLayerOID={pointLayerOID}")]
        [CityOperationInterceptor(InterceptionType.MapOpGet)]
        bool interrupt(string ServerName, string lineLayerID, string lineLayerOID, string pointLayerID, string pointLayerOID);
    }
}
