/*
 * Declares the REST contract of a map service. Each operation pairs a WCF OperationContract with a
 * WebGet or WebInvoke UriTemplate, and the host binds URL path segments and query values to the
 * method parameters by name. Most routes start with the map service name and a literal MapServer
 * segment, and the literal segment after that (export, query, download, identify and so on)
 * selects the operation. Many operations come as a GET form that spells out each parameter in the
 * query string and a POST form whose only unbound parameter is the raw request body as a Stream.
 * Every operation carries CityOperationInterceptor with InterceptionType.Authentication.
 * Operations returning Stream hand back raw bytes, while all others return objects the host
 * serializes.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Channels;
using ICSharpCode.SharpZipLib.Zip;
using System.Web;
using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;

namespace Peldavia.MapGISCitySvr.Map
{
    /// <summary>
    /// Template variables bind to parameters by name, ignoring case and parameter order. Renaming a
    /// parameter without its template variable, or the reverse, stops the host from opening the
    /// service. Variables in the path part must bind to string parameters. Query variables may be
    /// int, long, short, double, bool or enum, which the query string converter parses, and a value
    /// it cannot parse fails the request before the method runs. A query variable missing from the
    /// URL arrives as its type's default: null, 0 or false.
    /// </summary>
    [ServiceContract(Namespace = "http://www.citysvr.example/civ")]
    public interface IMapREST
    {
        /// <summary>
        /// 对中劝鹏祷owNotes
        /// </summary>
        /// <param name="layerId">底层服务的编码</param>
        /// <returns>要素集对象集</returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MapServer/{layerId}/querySpaceInfo?geometryType={geometryType}&geometry={geometry}&rcdFlg={rcdFlg}&inSR={inSR}&bufdistance={bufdistance}&text={text}&where={where}&spatialRel={spatialRel}&customfields={customfields}&returnGeometry={returnGeometry}&outSR={outSR}&outFields={outFields}&paging={paging}&orderby={orderby}&f={f}&limitPolygon={limitPolygon}&limitType={limitType}&limitSR={limitSR}")]
        [CityOperationInterceptor(InterceptionType.Authentication)]
        FindResult QuryMapLayerFeaturesSpaceInfo(string mapServerName, string layerId, string geometryType, string geometry, string rcdFlg, int inSR, double bufdistance, string text, string where, string spatialRel, bool returnGeometry, int outSR, string outFields, string customfields, string paging, string orderby, string f, string limitPolygon, string limitType, int limitSR);

        /// <summary>
        /// POST counterpart of querySpaceInfo on the same path. mapServerName and layerId still
        /// come from the path, but none of the eighteen query options of the GET form are bound, so
        /// the implementation has to read them out of stream. WCF only accepts a Stream body when
        /// it is the sole parameter not taken from the UriTemplate, which is why no other values
        /// appear here. In the GET form, city/MapServer/5/querySpaceInfo?where=a binds layerId to
        /// "5" and leaves inSR, outSR, limitSR and bufdistance at 0 and returnGeometry false.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "{mapServerName}/MapServer/{layerId}/querySpaceInfo")]
        [CityOperationInterceptor(InterceptionType.Authentication)]
        FindResult QuryMapLayerFeaturesSpaceInfoPost(string mapServerName, string layerId, Stream stream); 

        /// <summary>
        /// 获取地图服务信息，对应攻防的MapServer
        /// </summary>
        /// <returns></returns>
        /// 
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MapServer/?userid={userid}")]
        [CityOperationInterceptor( InterceptionType.Authentication)]
        MapInfo GetMapInfo(string mapServerName, string userid = "");

        /// <summary>
        /// Mobile route for map info. The literal mobleAnn segment in front of the service name
        /// gives this path a different shape from GetMapInfo's, so both can coexist with identical
        /// parameters. The empty-string default on userid is a C# optional value that only applies
        /// to code calling the method directly. Requests dispatched from a URL get userid from the
        /// query binding instead, and it is null when omitted.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "mobleAnn/{mapServerName}/MapServer/?userid={userid}")]
        [CityOperationInterceptor(InterceptionType.Authentication)]
        MapInfo GetMapInfo2(string mapServerName, string userid = "");

        /// <summary>
        /// Map info restricted by a limit region. The literal limit segment sits in the position
        /// where GetLayerInfo has its {layerID} variable, and the two templates otherwise differ
        /// only in their query variables. limitSR is bound as raw text here, while most other
        /// routes bind it as int, so a non-numeric value reaches the implementation instead of
        /// failing conversion.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MapServer/limit?limitPolygon={limitPolygon}&limitType={limitType}&limitSR={limitSR}")]
        [CityOperationInterceptor(InterceptionType.Authentication )]
        MapInfo GetMapInfo_Limit(string mapServerName, string limitPolygon, string limitType, string limitSR ); 
      
        /// <summary>
        /// 获取地图服务中的某一底层的详细信息，对应攻防的MapServer/layerID
        /// </summary> 
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="layerID">图层ID或者名称，　如为空，则返回单图层或单子图类型的图层信息
        ///  如图层ID为“０”，则返回单图层或单子图信息
        ///  如为具体id，则需返回子图图层ID返回子图图层信息
        /// </param>
        /// <returns>返回图层信息</returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MapServer/{layerID}?f={f}&limitPolygon={limitPolygon}&limitType={limitType}&limitSR={limitSR}")]
        [CityOperationInterceptor(InterceptionType.Authentication)]
        LayerInfo GetLayerInfo(string mapServerName, string layerID, string f,string limitPolygon, string limitType, int limitSR);
        /// <summary>
        /// 对于中劝鹏祷owNotes
        /// </summary>
        /// <param name="mapServerName">地图名称</param>
        /// <param name="bbox">地图范围</param>
        /// <param name="bboxSR">地图坐标</param>
        /// <param name="layers">图层</param>
        /// <param name="layerdefs">图层表达图层定义过滤器</param>
        /// <param name="size">设置输出大小（高和宽）</param>
        /// <param name="imageSR">输出地图坐标系</param>
        /// <param name="format">地图输出格式</param>
        /// <param name="transparent">是否背景透明</param>
        /// <param name="dpi">设置输出dpi</param>
        /// <param name="f">输出json或者jsonp或者image</param>
        /// <param name="limitPolygon">限制字符串</param>
        /// <param name="limitType">限制类型，０表示限制的是显示范围，１表示屏蔽，２表示必须有交集，３表示完全包括在内</param>
        /// <param name="limitSR">限制范围字符的坐标系</param>
        /// <returns>图像的二进制流</returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MapServer/export?bbox={bbox}&bboxSR={bboxSR}&layers={layers}&layerdefs={layerdefs}&size={size}&imageSR={imageSR}&format={format}&transparent={transparent}&dpi={dpi}&f={f}&limitPolygon={limitPolygon}&limitType={limitType}&limitSR={limitSR}&themeState={themeState}")]
        [CityOperationInterceptor(InterceptionType.Authentication)]
        Stream MapExport(string mapServerName, string bbox, string bboxSR, string layers, string layerdefs, string size, string imageSR, string format, bool transparent, int dpi, string f, string limitPolygon, string limitType, int limitSR, string themeState);

        #region 手机专用接口
        /// <summary>
        /// Mobile copy of MapExport under the mobleAnn prefix, with an identical parameter list and
        /// query. A parameter added to one of the two routes has to be added to both templates and
        /// both signatures to keep them in step. The Stream result is written to the response
        /// as-is, so the implementation alone decides its content. transparent must read true or
        /// false, and dpi and limitSR must be integers, or the request fails before reaching the
        /// method.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "mobleAnn/{mapServerName}/MapServer/export?bbox={bbox}&bboxSR={bboxSR}&layers={layers}&layerdefs={layerdefs}&size={size}&imageSR={imageSR}&format={format}&transparent={transparent}&dpi={dpi}&f={f}&limitPolygon={limitPolygon}&limitType={limitType}&limitSR={limitSR}&themeState={themeState}")]
        [CityOperationInterceptor(InterceptionType.Authentication)]
        Stream MapExport2(string mapServerName, string bbox, string bboxSR, string layers, string layerdefs, string size, string imageSR, string format, bool transparent, int dpi, string f, string limitPolygon, string limitType, int limitSR, string themeState);
       #endregion 

        /// <summary>
        /// 打印地图
        /// </summary>
        /// <param name="mapServerName">地图名称</param>
        /// <param name="bbox">地图范围</param>
        /// <param name="bboxSR">地图坐标</param>
        /// <param name="layers">图层</param>
        /// <param name="layerdefs">图层表达图层定义过滤器</param>
        /// <param name="format">地图输出格式</param>
        /// <param name="transparent">是否背景透明</param>
        /// <param name="dpi">设置输出dpi</param>
        /// <param name="f">输出json或者jsonp或者image</param>
        /// <param name="scale">比例尺信息</param>
        /// <param name="pageEdge">页面边距，顺序是：0 -- 左边距 1 -- 下边距 2 -- 右边距 3 -- 上边距 如："1,1,1,1"</param>
        /// <param name="pageDirection">页面方向，默认为：0（横向 ： 1；纵向：自动判断）</param>
        /// <param name="pageSize">纸张大小，最少要提供两个比例，用逗号间隔，如果提供三个比例，那么第三个比例自动找所提供的第一、第二个比例中间的那个比值 比如： */宽A0:*/高A4:*/</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MapServer/printMap?bbox={bbox}&bboxSR={bboxSR}&layers={layers}&layerdefs={layerdefs}&format={format}&transparent={transparent}&dpi={dpi}&f={f}&scale={scale}&pageEdge={pageEdge}&pageDirection={pageDirection}&pageSize={pageSize}&reduce={reduce}&dynamicAnnotationLayers={dynamicAnnotationLayers}")]
        [CityOperationInterceptor(InterceptionType.Authentication)]
        PrintMapResult printMap(string mapServerName, string bbox, string bboxSR, string layers, string layerdefs, string format, bool transparent, int dpi, string f, double scale, string pageEdge, int pageDirection, string pageSize, string reduce, string dynamicAnnotationLayers);

        #region 报图
        /// <summary>
        /// 报图　
        ///2013.05 根据需求文档下载地图 要在原有的下载地图上继续开发需求中所需各种空间查询方式
        ///修改结果如下：增加了空间查询，根据图元组定义修改。
        ///公共参数：　bboxSR   当前地图的坐标系，应该和geometrySR的数据一致， dScale  外接矩形与当前范围的比例
        ///           paperscale 图框的比例        
        /// </summary>
        /// <param name="geometrytype">空间查询中的什么要素地物类型　：　圆　rect(外接矩形) / MultPnt  / LineStruct / Point / CPolygon</param>
        /// <param name="geometry">x0,y0,v0|x1,y1,×１| ... xn,yn,×ｎ 空间查询中的图形数据:用圆中矩形的左下角坐标＋圆半径表示　/ rect（xmin,ymin,xmax,ymax） / 点集坐标 /</param>
        /// <param name="layers">需要显示的图层列表</param>
        ///<param name="bboxSR">当前显示范围的坐标系　对应于坐标分量中的x/y坐标系，　如果不传，默认和当前地图坐标系一致</param>
        ///<param name="direction">版面纸张横竖方向　-1　纵横自动/  0 横  / 1 竖</param>
        ///<param name="papersize">版面大小（纸张大小）：默认为Ａ０　</param>
        ///<param name="pageedge">页面边距　左右联动</param>
        ///<param name="paperscale">版面和屏幕显示比例　－１　为自动设置　０＜ａ＜１　自动设置，　自动设置为0.9, a >1 a是真实比例尺</param>
        ///<param name="printSR">报图坐标系　也就是　将当前地图按照此坐标引用打印</param>
        ///<param name="dpi">打印精度</param>
        ///<param name="printtype">打印内容（过滤器）　０　wornames　／　１　othernames　／　其它为自定义名字</param>
        ///<param name="dScale">扩大倍数　大于１数表示报图范围要扩大，否则类上</param>
        ///<param name="isUnzip">下载的文件是否统一解压，采取排斥方式，即没有压缩文件夹这一概念</param>
        ///<param name="format">下载文件格式　ＰＤＦ／　ＪＰＧ</param>
        ///<param name="tileserverurl">访问瓦片服务的URL，需要离线下载，默认一定提供ＩＰ和端口号</param>
        ///<param name="screensize">屏幕大小（当前地图窗口大小）：主要是在控件中获取高宽。</param>
        ///<param name="imgsize">输出图像大小　：　主要是通过控件获取的打印效果估算所得。需要的倍数大小</param>
        ///<param name="framevar">图幅编号:　主要用再有图号列表中，标注下载污文档时那些图网络下载，那些图不可下载．－１表示所有图都可下载权限足够时</param>
        ///<param name="isdownload">是否下载或者是否获取压缩文件目录列表的形式输出</param>
        ///<param name="f">返回的包是json还是ｓｔｒｅａｍ</param>
        /// 图元组：　格式说明列出
        [OperationContract]
        //2013年５月１４日 增加了限制范围的参数
        [WebGet(UriTemplate = "{mapServerName}/MapServer/download?geometryType={geometryType}&geometry={geometry}&bboxSR={bboxSR}&direction={direction}&layers={layers}&papersize={papersize}&pageedge={pageedge}&paperscale={paperscale}&printSR={printSR}&dpi={dpi}&printtype={printtype}&dScale={dScale}&isUnzip={isUnzip}&format={format}&tempvar={tempvar}&tileserverurl={tileserverurl}&screensize={screensize}&imgsize={imgsize}&framevar={framevar}&f={f}&limitPolygon={limitPolygon}&limitType={limitType}&limitSR={limitSR}&bRapidOut={bRapidOut}&classificationField={classificationField}")]
        [CityOperationInterceptor(InterceptionType.Authentication)]
        Downloadlist MapDownload(string mapServerName, string geometryType, string geometry, int bboxSR, string direction, string layers, string papersize, string pageedge, string paperscale, int printSR, int dpi, string printtype, string dScale, bool isUnzip, string format,
          string  tempvar, string tileserverurl, string screensize, string imgsize, string framevar, ExportEnum f, string limitPolygon, string limitType, int limitSR,bool bRapidOut, string classificationField);

        /// <summary>
        /// POST form of download. Only mapServerName comes from the path. The twenty-five query
        /// options of MapDownload must be parsed from stream by the implementation, including f,
        /// which the GET form converts from query text into ExportEnum. In the GET form, omitting
        /// isUnzip or bRapidOut yields false, and omitting bboxSR, printSR or dpi yields 0. Both
        /// forms return the same Downloadlist type.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "{mapServerName}/MapServer/download")]
        [CityOperationInterceptor(InterceptionType.Authentication)]
        Downloadlist MapDownloadPost(string mapServerName, Stream stream);
        #endregion

        /// <summary>
        /// 条件查询
        /// </summary>
        /// <param name="mapServerName">地图名称</param>
        /// <param name="layers">以空格或者逗号分隔的地图图层名称或者ID</param>
        /// <param name="contains">是否包含搜索， 如果ｔｒｕｅ，使用指定的搜索文本查找一席话啊的异常其他属性值： EQUALS:相等;LIKE:左右模糊查找;FLEQ:左模糊或相等;FLLIKE左模糊查找;FROLIKE;右模糊搜索</param>
        /// <param name="searchFields">要搜索的属性列表</param>
        /// <param name="returnGeometry">是否返回几何坐标数据</param>
        /// <param name="outSR">输出地图的坐标系统参考编码，如未提供，则为地图默认坐标系统</param>
        /// <param name="paging">分页信息:第一位数表示页号，从１开始，０为返回所有；　第二位数为返回的记录条数，还有可能是值０，表示用地理索引索取与inSR对应的地图同坐标系的所有记录</param>
        /// <param name="outFields">返回的属性列表，没有返回记录ＩＤ，　　格式为：outFields = AA,BB</param>
        /// <param name="orderby">排序　　field:DESC|ASC|,field2dDESC|ASC....</param>
        /// <param name="f">返回格式　默认为json; 补充：当该值为JML时，对应的数据类型FindResult.ModelType为FeatureClassModel</param>
        /// <param name="limitPolygon">限制字符串</param>
        /// <param name="limitType">限制类型，０表示限制的是显示范围，１表示屏蔽，２表示必须有交集，３表示完全包括在内</param>
        /// <param name="limitSR">限制范围字符的坐标系</param>
        /// <returns></returns>
        /// 补充：当该值为JML时，对应的数据类型FindResult.ModelType为FeatureClassModel
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MapServer/conask?layers={layers}&geometryType={geometryType}&geometry={geometry}&inSR={inSR}&searchText={searchText}&contains={contains}&searchFields={searchFields}&returnGeometry={returnGeometry}&outSR={outSR}&paging={paging}&orderby={orderby}&outFields={outFields}&f={f}&limitPolygon={limitPolygon}&limitType={limitType}&limitSR={limitSR}")]
        [CityOperationInterceptor(InterceptionType.Authentication)]
        FindResult MapConAsk(string mapServerName, string layers, string geometryType, string geometry, int inSR, string searchText, bool contains, string searchFields, bool returnGeometry, int outSR, string paging, string orderby, string outFields, string f, string limitPolygon, string limitType, int limitSR);

        /// <summary>
        /// Query across several layers in one request. layerIds arrives as a single string, and the
        /// result is an array of FindResult rather than one. Unlike the single-layer query route,
        /// this template has no bufdistance, sortType or ExportFlag, so a buffer distance or sort
        /// type cannot be passed through it. The remaining options carry the same names and types
        /// as in the single-layer query.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MapServer/mulquery?layerIds={layerIds}&geometryType={geometryType}&geometry={geometry}&inSR={inSR}&text={text}&where={where}&spatialRel={spatialRel}&returnGeometry={returnGeometry}&outSR={outSR}&outFields={outFields}&paging={paging}&orderby={orderby}&f={f}&limitPolygon={limitPolygon}&limitType={limitType}&limitSR={limitSR}")]
        [CityOperationInterceptor(InterceptionType.Authentication)]
        FindResult[] MulLayerQuery(string mapServerName, string layerIds, string geometryType, string geometry, int inSR, string text, string where, string spatialRel, bool returnGeometry, int outSR, string outFields, string paging, string orderby, string f, string limitPolygon, string limitType, int limitSR); 

        /// <summary>
        /// POST form of mulquery. Only the service name is bound from the URL, and the layer list
        /// and every query option travel in the body stream. Like the GET form, it yields a
        /// FindResult array.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "{mapServerName}/MapServer/mulquery")]
        [CityOperationInterceptor(InterceptionType.Authentication)]
        FindResult[] MulLayerQueryPost(string mapServerName, Stream stream);

        /// <summary>
        /// POST form of the single-layer query declared next: layerId still comes from the path and
        /// everything else from stream. In the GET form, ExportFlag is a short, so a query value
        /// outside -32768 to 32767, or one that is not an integer, fails conversion, while omitting
        /// it passes 0. sortType is a string separate from orderby there.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "{mapServerName}/MapServer/{layerId}/query")]
        [CityOperationInterceptor(InterceptionType.Authentication)]
        FindResult MapQueryLayerPost(string mapServerName, string layerId, Stream stream); 
        /// <summary>
        /// 属性查询
        /// </summary>
        /// <param name="mapServerName">地图名称</param>
        /// <param name="layerId">图层菠Id或者情报</param>
        /// <param name="geometrytype">地理查询形状</param>
        /// <param name="geometry">地理查询范围</param>
        /// <param name="where">查询表达式</param>
        /// <param name="spatialRel">查询空间关系</param>
        /// <param name="returnGeometry">返回查询坐标数据</param>
        /// <param name="outSR">输出地图坐标系统的参考编码</param>
        /// <param name="outFields">返回的属性列表，ObjectID列不包含在其中</param>
        /// <param name="paging">分页信息:第一位数表示页号，从１开始，０为返回所有；　第二位数为返回的记录条数，还有可能是值０，表示用地理索引索取与inSR对应的地图同坐标系的所有记录</param>
        /// <param name="orderby">排序　　field:DESC|ASC|,field2dDESC|ASC....</param>
        /// <param name="f">返回格式　默认为json; 补充：当该值为JML时，对应的数据类型FindResult.ModelType为FeatureClassModel</param>
        /// <param name="limitPolygon">限制字符串</param>
        /// <param name="limitType">限制类型，０表示限制的是显示范围，１表示屏蔽，２表示必须有交集，３表示完全包括在内</param>
        /// <param name="limitSR">限制范围字符的坐标系</param>
        /// <returns></returns>
        /// 补充：当该值为JML时，对应的数据类型FindResult.ModelType为FeatureClassModel
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MapServer/{layerId}/query?geometryType={geometryType}&geometry={geometry}&inSR={inSR}&bufdistance={bufdistance}&text={text}&where={where}&spatialRel={spatialRel}&returnGeometry={returnGeometry}&outSR={outSR}&outFields={outFields}&paging={paging}&orderby={orderby}&sortType={sortType}&f={f}&limitPolygon={limitPolygon}&limitType={limitType}&limitSR={limitSR}&ExportFlag={ExportFlag}")]
        [CityOperationInterceptor(InterceptionType.Authentication)]
        FindResult MapQueryLayer(string mapServerName, string layerId, string geometryType, string geometry, int inSR, double bufdistance, string text, string where, string spatialRel, bool returnGeometry, int outSR, string outFields, string paging, string orderby, string sortType, string f, string limitPolygon, string limitType, int limitSR,short ExportFlag);

        /// <summary>
        /// Query that returns an ExportResult instead of a FindResult. It takes the same query
        /// options as the single-layer query except sortType and ExportFlag. For example,
        /// city/MapServer/2/QueryExport?where=a&amp;outFields=A,B binds layerId to "2" and
        /// outFields to "A,B". It leaves bufdistance at 0 and returnGeometry false because those
        /// values were not given.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MapServer/{layerId}/QueryExport?geometryType={geometryType}&geometry={geometry}&inSR={inSR}&bufdistance={bufdistance}&text={text}&where={where}&spatialRel={spatialRel}&returnGeometry={returnGeometry}&outSR={outSR}&outFields={outFields}&paging={paging}&orderby={orderby}&f={f}&limitPolygon={limitPolygon}&limitType={limitType}&limitSR={limitSR}")]
        [CityOperationInterceptor(InterceptionType.Authentication)]
        ExportResult QueryExportToExcel(string mapServerName, string layerId, string geometryType, string geometry, int inSR, double bufdistance, string text, string where, string spatialRel, bool returnGeometry, int outSR, string outFields, string paging, string orderby, string f, string limitPolygon, string limitType, int limitSR);

        /// <summary>
        /// POST counterpart of QueryExport: layerId comes from the path and every query option from
        /// the body stream. It returns the same ExportResult type.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "{mapServerName}/MapServer/{layerId}/QueryExport")]
        [CityOperationInterceptor(InterceptionType.Authentication)]
        ExportResult QueryExportToExcelPost(string mapServerName, string layerId, Stream stream); 
        /// <summary>
        /// 捕捉
        /// </summary>
        /// <param name="mapServerName">地图名称</param>
        /// <param name="layers">图层Ｉｄ或者名称</param>
        /// <param name="geometrytype">地理查询形状</param>
        /// <param name="geometry">地理查询范围</param>
        /// <param name="mapExtent">当前显示范围</param>
        /// <param name="imageDisplay">当前屏幕范围</param>
        /// <param name="tolerance">容差</param>
        /// <param name="sr">坐标系统</param>
        /// <param name="returnGeometry">返回查询坐标数据</param>
        /// <param name="f">返回格式　默认为json</param>
        /// <param name="limitPolygon">限制字符串</param>
        /// <param name="limitType">限制类型，０表示限制的是显示范围，１表示屏蔽，２表示必须有交集，３表示完全包括在内</param>
        /// <param name="limitSR">限制范围字符的坐标系</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MapServer/identify?layers={layers}&geometryType={geometryType}&geometry={geometry}&mapExtent={mapExtent}&imageDisplay={imageDisplay}&tolerance={tolerance}&sr={sr}&returnGeometry={returnGeometry}&f={f}&limitPolygon={limitPolygon}&limitType={limitType}&limitSR={limitSR}")]
        [CityOperationInterceptor(InterceptionType.Authentication)]
        SnapResult MapIdentify(string mapServerName, string layers, string geometryType, string geometry, string mapExtent, string imageDisplay, int tolerance, int sr, bool returnGeometry, string f, string limitPolygon, string limitType, int limitSR);


        /// <summary>
        /// 获取专题服务信息，对应攻防的
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="layers"> 定义图层成员的ＩＤ或者名称</param>
        /// <param name="limitvalue">是否需要限制值，有利于减少数据量</param>
        /// <param name="f">返回格式</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MapServer/scheme?layers={layers}&limitvalue={limitvalue}&f={f}")]
        [CityOperationInterceptor(InterceptionType.Authentication)]
        SchemeResult[] MapScheme(string mapServerName, string layers, bool limitvalue, string f); 

        /// <summary>
        /// Attribute change taken entirely from the query string. The service name variable here is
        /// ServerName rather than mapServerName, and it binds because the parameter carries that
        /// same name. All five values, layerid included, arrive as strings, so no numeric
        /// conversion happens before the implementation sees them.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{ServerName}/MapServer/ModifyAtt?layerid={layerid}&tag={tag}&fieldkey={fieldkey}&fieldvalue={fieldvalue}&f={f}")]
        [CityOperationInterceptor(InterceptionType.Authentication)]
        ModifyAttResult _ModifyAtt(string ServerName, string layerid, string tag, string fieldkey, string fieldvalue, string f);

        /// <summary>
        /// POST form of ModifyAtt. ServerName comes from the path, and the implementation reads the
        /// layer, tag, key and value from the body stream.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "{ServerName}/MapServer/ModifyAtt")]
        [CityOperationInterceptor(InterceptionType.Authentication)]
        ModifyAttResult _ModifyAttPost(string ServerName, Stream stream);

        /// <summary>
        /// Returns a plain string, which the host serializes in the response format like the other
        /// object results, unlike the Stream returns of the export routes. layerName, columns and
        /// oper are all left as strings for the implementation to interpret.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MapServer/HideColumns?layerName={layerName}&columns={columns}&oper={oper}&f={f}")]
        [CityOperationInterceptor(InterceptionType.Authentication)]
        string HideColumns(string mapServerName, string layerName, string columns, string oper, string f);

        /// <summary>
        /// Looks up features of one layer by object id. OIDs is a single string. space and record
        /// are booleans that come out false when omitted from the query, so a request naming
        /// neither passes both as false.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MapServer/{layerId}/MapQueryLayerByOID?OIDs={OIDs}&space={space}&record={record}")]
        [CityOperationInterceptor(InterceptionType.Authentication)]
        FindResult MapQueryLayerByOID(string mapServerName, string layerId, string OIDs, bool space, bool record);

        /// <summary>
        /// List form of the by-OID lookup. It takes the same values as MapQueryLayerByOID plus
        /// propertys, a string the implementation receives unparsed. Omitting propertys passes
        /// null.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MapServer/{layerId}/MapQueryLayerByOIDList?OIDs={OIDs}&space={space}&record={record}&propertys={propertys}")]
        [CityOperationInterceptor(InterceptionType.Authentication)]
        FindResult MapQueryLayerByOIDList(string mapServerName, string layerId, string OIDs, bool space, bool record, string propertys);

        /// <summary>
        /// POST form of MapQueryLayerByOIDList: layerId comes from the path, while OIDs, space,
        /// record and propertys come from the body stream. The GET form's boolean conversion does
        /// not apply here, so the implementation handles the text of those flags itself.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "{mapServerName}/MapServer/{layerId}/MapQueryLayerByOIDList")]
        [CityOperationInterceptor(InterceptionType.Authentication)]
        FindResult MapQueryLayerByOIDListPost(string mapServerName, string layerId, Stream stream); 

        /// <summary>
        /// Export variant of the by-OID list lookup, with the same four query values. It returns
        /// ExportExcelResult, a different type from the ExportResult that QueryExport returns.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MapServer/{layerId}/ExportMapQueryLayerByOIDList?OIDs={OIDs}&space={space}&record={record}&propertys={propertys}")]
        [CityOperationInterceptor(InterceptionType.Authentication)]
        ExportExcelResult ExportMapQueryLayerByOIDList(string mapServerName, string layerId, string OIDs, bool space, bool record, string propertys);

        /// <summary>
        /// POST form of the OID list export. layerId comes from the path, and the OID list and
        /// flags come from the body stream. It returns the same ExportExcelResult type.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "{mapServerName}/MapServer/{layerId}/ExportMapQueryLayerByOIDList")]
        [CityOperationInterceptor(InterceptionType.Authentication)]
        ExportExcelResult ExportMapQueryLayerByOIDListPost(string mapServerName, string layerId, Stream stream);

        /// <summary>
        /// Takes a layer id and an object id as strings (strLayerID, strOID) and returns an array
        /// of FindResult. Neither value is converted before the implementation sees it, and each is
        /// null when omitted from the query.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MapServer/LineQuery?strLayerID={strLayerID}&strOID={strOID}")]
        [CityOperationInterceptor(InterceptionType.Authentication)]
        FindResult[] LineQuery(string mapServerName, string strLayerID, string strOID);

        /// <summary>
        /// Collects from one layer inside a geometry. nLayerID is bound as a 64-bit long and inSR
        /// as an int. An omitted value becomes 0, and text that is not an integer fails the
        /// request. The result is a plain string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MapServer/EquipmentCollect?nLayerID={nLayerID}&geometryType={geometryType}&geometry={geometry}&inSR={inSR}")]
        [CityOperationInterceptor(InterceptionType.Authentication)]
        string EquipmentCollect(string mapServerName, long nLayerID, string geometryType, string geometry, int inSR);

        /// <summary>
        /// POST form of EquipmentCollect on the same path. Only mapServerName is bound, and the
        /// layer id, geometry type, geometry and coordinate system come from the body stream.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "{mapServerName}/MapServer/EquipmentCollect")]
        [CityOperationInterceptor(InterceptionType.Authentication)]
        string EquipmentCollectPost(string mapServerName, Stream stream);

        /// <summary>
        /// The capitalized template variables (LayerIDs, GeometryType, Geometry, InSR) bind to the
        /// same-named parameters. Unlike EquipmentCollect, the layer ids arrive as one string
        /// rather than a number, so the host does no conversion on them.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{MapServerName}/MapServer/DesignatedDeviceCollect?LayerIDs={LayerIDs}&GeometryType={GeometryType}&Geometry={Geometry}&InSR={InSR}")]
        [CityOperationInterceptor(InterceptionType.Authentication)]
        string DesignatedDeviceCollect(string MapServerName,string LayerIDs,string GeometryType,string Geometry,int InSR);

        /// <summary>
        /// POST form of DesignatedDeviceCollect sharing its exact path. WCF tells the two apart by
        /// HTTP method, so the different C# method name, with its trailing s, plays no part in
        /// routing.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "{MapServerName}/MapServer/DesignatedDeviceCollect")]
        [CityOperationInterceptor(InterceptionType.Authentication)]
        string DesignatedDeviceCollects(string MapServerName,Stream stream);

        /// <summary>
        /// Single-layer collect. LayerID is an int here, and a non-integer value fails the request.
        /// LayerFilter comes last in the signature but second in the query; binding goes by name,
        /// so the order mismatch has no effect.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{MapServerName}/MapServer/SingleDeviceCollect?LayerID={LayerID}&LayerFilter={LayerFilter}&GeometryType={GeometryType}&Geometry={Geometry}&InSR={InSR}")]
        [CityOperationInterceptor(InterceptionType.Authentication)]
        string SingleDeviceCollect(string MapServerName, int LayerID, string GeometryType, string Geometry, int InSR,string LayerFilter);

        /// <summary>
        /// POST form of single-device collect. Its path ends in SingleDeviceCollectPost, whereas
        /// every other POST form in this contract reuses its GET path. A POST to the plain
        /// .../SingleDeviceCollect path therefore does not reach this operation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "{MapServerName}/MapServer/SingleDeviceCollectPost")]
        [CityOperationInterceptor(InterceptionType.Authentication)]
        string SingleDeviceCollectPost(string MapServerName, Stream stream);

        /// <summary>
        /// 插入一条查询字段记录到数据库中，首先判断是否已经存在该记录，如果已经存在则直接返回错误；如果不存在则插入到数据库中
        /// </summary>
        /// <param name="layerName">查询字段对应的图层</param>
        /// <param name="whereStr">查询字段内容</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MapServer/InsertQueryWhereStr?layerName={layerName}&isNet={isNet}&loginUserName={loginUserName}&whereStr={whereStr}")]
        [CityOperationInterceptor(InterceptionType.Authentication)]
        OperateQueryWhereStrResult InsertQueryWhereStr(string mapServerName, string layerName, string isNet, string loginUserName, string whereStr);

        /// <summary>
        /// 获取数据库中保存的字段内容
        /// </summary>
        /// <param name="layerName">保存的图层名称</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MapServer/GetQueryWhereStr?layerName={layerName}&isNet={isNet}&loginUserName={loginUserName}")]
        [CityOperationInterceptor(InterceptionType.Authentication)]
        GetQueryWhereStrResult GetQueryWhereStr(string mapServerName, string layerName, string isNet, string loginUserName);

        /// <summary>
        /// 删除数据库中保存的查询字段
        /// </summary>
        /// <param name="layerName">保存的图层名称</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MapServer/DeleteQueryWhereStr?layerName={layerName}&isNet={isNet}&loginUserName={loginUserName}")]
        [CityOperationInterceptor(InterceptionType.Authentication)]
        OperateQueryWhereStrResult DeleteQueryWhereStr(string mapServerName, string layerName, string isNet, string loginUserName);

        #region [获取动态注记列表]
        /// <summary>
        /// 获取动态注记列表
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="layerID">图层ID</param>
        /// <param name="bbox">下载窗口坐标</param>
        /// <param name="height"></param>
        /// <param name="width"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MapServer/GetDispLabel?LayerID={layerID}&bbox={bbox}&height={height}&width={width}")]
        [CityOperationInterceptor(InterceptionType.Authentication)]
        GetDispLabelOperResult GetDispLabel(string mapServerName, string layerID, string bbox, string height, string width);

        #endregion

        #region [获取专题列表]
        /// <summary>
        /// 获取专题列表
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="userid">用户名</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MapServer/GetThemeList?userid={userid}")]
        [CityOperationInterceptor(InterceptionType.Authentication)]
        GetThemeListOperResult GetThemeList(string mapServerName, string userid);
        #endregion
        #region [获取动态注记列表]
        /// <summary>
        /// 获取动态注记列表
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="userid">用户名</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MapServer/GetDynamicAnnotationList?userid={userid}")]
        [CityOperationInterceptor(InterceptionType.Authentication)]
        GetDynamicAnnotationListOperResult GetDynamicAnnotationList(string mapServerName, string userid);
        #endregion
        #region [输出动态注记]
        /// <summary>
        /// 对于中劝鹏祷owNotes
        /// </summary>
        /// <param name="mapServerName">地图名称</param>
        /// <param name="bbox">地图范围</param>
        /// <param name="bboxSR">地图坐标</param>
        /// <param name="layers">图层</param>
        /// <param name="layerdefs">图层表达图层定义过滤器</param>
        /// <param name="size">设置输出大小（高和宽）</param>
        /// <param name="imageSR">输出地图坐标系</param>
        /// <param name="format">地图输出格式</param>
        /// <param name="transparent">是否背景透明</param>
        /// <param name="dpi">设置输出dpi</param>
        /// <param name="f">输出json或者jsonp或者image</param>
        /// <param name="limitPolygon">限制字符串</param>
        /// <param name="limitType">限制类型，０表示限制的是显示范围，１表示屏蔽，２表示必须有交集，３表示完全包括在内</param>
        /// <param name="limitSR">限制范围字符的坐标系</param>
        /// <returns>图像的二进制流</returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MapServer/DynamicAnnotationMapExport?bbox={bbox}&bboxSR={bboxSR}&layers={layers}&layerdefs={layerdefs}&size={size}&imageSR={imageSR}&format={format}&transparent={transparent}&dpi={dpi}&f={f}&limitPolygon={limitPolygon}&limitType={limitType}&limitSR={limitSR}&themeState={themeState}")]
        [CityOperationInterceptor(InterceptionType.Authentication)]
        Stream DynamicAnnotationMapExport(string mapServerName, string bbox, string bboxSR, string layers, string layerdefs, string size, string imageSR, string format, bool transparent, int dpi, string f, string limitPolygon, string limitType, int limitSR, string themeState);
        #endregion
        #region [等值线输出]
        /// <summary>
        /// 等值线输出
        /// </summary>
        /// <param name="mapServerName">地图名称</param>
        /// <param name="bbox">地图范围</param>
        /// <param name="size">设置输出大小（高和宽）</param>
        /// <param name="layers">图层</param>
        /// <param name="fieldNames">字段名称</param>
        /// <returns>图像的二进制流</returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MapServer/IsobarExport?bbox={bbox}&layers={layers}&size={size}&fieldNames={fieldNames}")]
        [CityOperationInterceptor(InterceptionType.Authentication)]
        Stream IsobarExport(string mapServerName, string bbox, string size, string layers,string fieldNames);
        #endregion
		#region [刷新缓存服务]
        /// <summary>
        /// 刷新缓存服务
        /// </summary>
        /// <returns>true：成功；false：失败</returns>
        [OperationContract]
        [WebGet(UriTemplate = "RefreshMapServiceCache")]
        [CityOperationInterceptor(InterceptionType.Authentication)]
        string RefreshMapServiceCache();
        #endregion
    }
}
