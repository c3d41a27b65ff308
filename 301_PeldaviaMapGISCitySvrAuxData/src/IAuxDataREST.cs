/*
 * Declares the WCF web-HTTP contract for the auxiliary attribute-data service. Each operation
 * pairs a URI template with a method, and WCF binds the method's string, int, bool and short
 * arguments from path segments and query variables by name, so clients see only URLs and never the
 * method names. Most operations are GETs that take every input from the query string. Several have
 * POST twins on the same path that keep only the server name and layer in the URI and receive the
 * raw request body as a Stream, whose parsing is left to the implementing class. WCF dispatches on
 * both path and HTTP method, so a GET and a POST that share a template never collide.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Channels;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;

namespace Peldavia.MapGISCitySvr.AuxData
{
    /// <summary>
    /// The contract namespace becomes the XML namespace of this contract's metadata and messages,
    /// so changing it changes the names clients see. WCF validates every template against its
    /// method's parameters when the host opens. A GET parameter with no matching template variable,
    /// or two equivalent templates on the same method, stops the service from starting. Literal
    /// segments win over variables: a GET to {ServerName}/AuxDataServer/Layers reaches
    /// GetAuxLayerList, not GetAuxTableInfo with auxid "Layers". An aux file called Layers,
    /// download, fieldlimit, StatReport or GetWholeAuxData therefore cannot be fetched through
    /// GetAuxTableInfo. Query values that fail to convert to int or bool fail the request before
    /// any method runs.
    /// </summary>
    [ServiceContract(Namespace = "http://www.civ-platform.example/civ")]
    public interface IAuxDataREST
    {
        /// <summary>
        /// 获取所有非空间图层信息
        /// </summary>
        /// <param name="ServerName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{ServerName}/AuxDataServer/Layers")]
        [CityOperationInterceptor(InterceptionType.NoSecurity)]
        GetAuxLayersResult GetAuxLayerList(string ServerName);

        /// <summary>
        /// 根据指定的条件和参数获取辅助属性数据列表(条件查询)
        /// </summary>
        /// <param name="ServerName">服务名</param>
        /// <param name="layerid">图层id</param>
        /// <param name="tag">查询标签</param>
        /// <param name="f">数据返回形式:图形(graphic)、标准(json)、约简(info)</param>
        /// <returns>文本附件数据列表</returns>
        [OperationContract]
        [WebGet(UriTemplate = "{ServerName}/AuxDataServer/?layerid={layerid}&tag={tag}&f={f}")]
        [CityOperationInterceptor(InterceptionType.NoSecurity)]
        AuxDataList GetAuxDataList(string ServerName, string layerid, string tag, string f);

        /// <summary>
        /// 根据辅助属性附件信息，返回数据
        /// </summary>
        /// <param name="ServerName">服务名称</param>
        /// <param name="layerid">图层id</param>
        /// <param name="tag">查询标签</param>
        /// <param name="f">数据返回形式:图形(graphic)、标准(json)、约简(info)或完整属性(wjson)</param>
        /// <param name="auxid">辅助属性文本附件id（辅助属性文件名称）</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{ServerName}/AuxDataServer/download?layerid={layerid}&tag={tag}&auxid={auxid}&f={f}")]
        [CityOperationInterceptor(InterceptionType.NoSecurity)]
        AuxDataResult GetAuxData(string ServerName, string layerid, string tag, string auxid, string f);


        /// <summary>
        /// 按照条件请求获取辅助数据的定义（接口弃用）
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="strLayerID">图层号</param>
        /// <param name="strAuxTabName">辅助数据表名</param>
        /// <returns>辅助数据数据表</returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetAuxDataAttStru?mapServerName={mapServerName}&strLayerID={strLayerID}&strAuxTabName={strAuxTabName}")]
        [CityOperationInterceptor(InterceptionType.AllSecurity)]
        AuxAttStru GetAuxDataAttStru(string mapServerName, string strLayerID, string strAuxTabName);

        /// <summary>
        /// 根据调用方法参数指定的多个辅助信息文件列表，返回完整的辅助数据（多张数据表）的信息
        /// </summary>
        /// <param name="ServerName">辅助服务名称</param>
        /// <param name="stream">图层集合</param>
        [OperationContract]
        [WebInvoke(Method="POST",UriTemplate = "{ServerName}/AuxDataServer/download")]
        [CityOperationInterceptor(InterceptionType.NoSecurity)]
        AuxDataResult GetAuxDataPost(string ServerName, Stream stream);


        /// <summary>
        /// 获取该图层的完整的辅助数据
        /// </summary>
        /// <param name="ServerName">辅助服务名称</param>
        /// <param name="layerid">图层Ⅰ</param>
        /// <param name="f">返回数据格式</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{ServerName}/AuxDataServer/GetWholeAuxData?layerid={layerid}&f={f}")]
        [CityOperationInterceptor(InterceptionType.NoSecurity)]
        AuxDataResult GetWholeAuxData(string ServerName, string layerid, string f);

        /// <summary>
        /// 根据辅助文件ID返回辅助属性文件的表头字段信息
        /// </summary>
        /// <param name="ServerName">服务名</param>
        /// <param name="auxid">辅助属性文本附件id（辅助属性文件名称）</param>
        /// <param name="f">数据返回格式标准(json)，完整属性(wjson)</param>
        /// <returns>字段信息</returns>
        [OperationContract]
        [WebGet(UriTemplate = "{ServerName}/AuxDataServer/{auxid}?f={f}")]
        [CityOperationInterceptor(InterceptionType.NoSecurity)]
        List<MapGISField> GetAuxTableInfo(string ServerName, string auxid, string f);

        /// <summary>
        /// 根据底图地物ID,附件uuid所有信息
        /// </summary>
        /// <param name="ServerName">服务名</param>
        /// <param name="auxid">辅助文件附件编号</param>
        /// <param name="guid">关联的底图地物ID（以逗号分隔）</param>
        /// <param name="fields">附件的关联字段（以逗号分隔）</param>
        /// <param name="f">返回格式类型</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{ServerName}/AuxDataServer/fieldlimit?auxid={auxid}&guid={guid}&fields={fields}&f={f}")]
        [CityOperationInterceptor(InterceptionType.NoSecurity)]
        FieldLimit[] GetFieldLimit(string ServerName, string auxid, string guid, string fields, string f);
         
        /// <summary>
        /// 根据底图地物ID统计报表数据
        /// </summary>
        /// <param name="ServerName">服务名</param>
        /// <param name="guid">关联的底图地物ID（以逗号分隔）</param>
        /// <param name="xFields">统计的字段</param>
        /// <param name="yFields">关联的字段</param>
        /// <param name="reportType">统计类型</param>
        /// <param name="f">返回类型</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{ServerName}/AuxDataServer/StatReport?guid={guid}&xFields={xFields}&yFields={yFields}&reportType={reportType}&f={f}")]
        [CityOperationInterceptor(InterceptionType.NoSecurity)]
        ReportResult StatReport(string ServerName, string guid, string xFields, string yFields, string reportType, string f);

        /// <summary>
        /// 条件查询非空间数据（仅适用于<see cref=">IMapGISMapREST</see>REST服务。）
        /// 详情参考WIKI文档。
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="layerId">图层号</param>
        /// <param name="geometryType">所使用的几何约束图形的类型。
        /// 几何图形类型RegionQueryMode：
        /// Query_Point-点  Query_Polyline-线  Query_Polygon-面  Query_GPoint-用点几何体查询  Query_GPolyline - 用线几何体查询 Query_GPolygon-用面几何体查询</param>
        /// <param name="geometry">几何查询条件。</param>
        /// <param name="inSR">几何约束图形的空间参考ID
        /// <param name="text">文本约束。它可以包含空间参考(CoordSysDesc)名称,<see cref="">参考子图层位置信息深圳</see></param>
        /// <param name="where">属性查询约束条件。Where的格式为("SMID>1 AND SMID<5")
        /// Where条件表达式参照GP查询条件格式，不能填写别名
        /// (4)not between range_value1 and range_value2，结果是范围值1不小于表达式和范围值2不大于表是
        /// 1） value1. 2）单值判断表达式。3）范围判断表达式。4）带not的范围判断表达式。
        /// Where各种情况举例：CLASS2 = <数字> ；CLASS2 = '<字符串>' ；CLASS2 like '_<字符串>' ； 
        /// CLASS2 like ‘<字符串>%<非数字字符串>’ #无线基站# 
        /// CLASS2 BETWEEN '<数字>' AND '<数字>' ；和loginname <> '导出' CLASS2 NOT BETWEEN '<数字>' AND '<数字>'
        /// </param>
        /// <param name="spatialRel">要应用到特征图层上的空间查询。
        /// 相交 等 wikiJS</param>
        /// <param name="returnGeometry">是否返回特征几何结果图形。
        /// 空间数据返回true；非空间数据返回false
        /// </param>
        /// <param name="outSR">特征图层数据的返回结果图形使用指定的空间参考。若设置为-1，表示返回结果图形使用图层的原始空间参考
        /// 见IMapGISMapREST中空间参考部分</param>
        /// <param name="outFields">连接字段列表，通过字段连接两张地图。
        /// 如果连接的字段有同名字段，则连接的结果会导致部分连接字段值的丢失。</param>
        /// <param name="paging">分页查询控制参数
        /// </param>
        /// <param name="orderby">排序规则</param>
        /// <param name="f">Query返回数据格式</param>
        /// <param name="limitPolygon">用于空间限制的面对象，多个面用","隔开</param>
        /// <param name="limitType">空间限制方式:含参数GEO_EXTSECTION相交  GEO_CONTAIN包含  GEO_ONLYCONTAIN完全包含 GEO_BEYOND在范围以外  GEO_SEPARATE相离 </param>
        /// <param name="limitSR">空间限制的空间参考</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/AuxDataServer/{layerId}/query?geometryType={geometryType}&geometry={geometry}&inSR={inSR}&text={text}&where={where}&spatialRel={spatialRel}&returnGeometry={returnGeometry}&outSR={outSR}&outFields={outFields}&paging={paging}&orderby={orderby}&f={f}&limitPolygon={limitPolygon}&limitType={limitType}&limitSR={limitSR}")]
        [CityOperationInterceptor(InterceptionType.NoSecurity)]
        AuxDataResult GetAuxDataByCon(string mapServerName, string layerId,
                string geometryType, string geometry, int inSR, string text,
                string where, string spatialRel, bool returnGeometry,
                int outSR, string outFields,
                string paging, string orderby, string f,
                string limitPolygon, string limitType, int limitSR);

        /// <summary>
        /// 单条件辅助文本属性统计业务
        /// </summary>
        /// <param name="ServerName">辅助文本服务</param>
        /// <param name="layerid0">图层id0</param>
        /// <param name="geometryType0">几何约束类型0</param>
        /// <param name="geometry0">约束0</param>
        /// <param name="inSR0">空间参考0</param>
        /// <param name="layerid1">图层id1</param>
        /// <param name="geometryType1">几何约束类型1</param>
        /// <param name="geometry1">约束1</param>
        /// <param name="inSR1">空间参考1</param>
        /// <param name="searchFields0">特征图层返回字段</param>
        /// <param name="searchFields1">文本图层返回字段</param>
        /// <param name="cumulationFlds0">特征图层累加字段</param>
        /// <param name="cumulationFlds1">文本图层累加字段</param>
        /// <param name="auxName">文本名称</param>
        /// <param name="searchType">查询类型</param>
        /// <param name="saveFlg">是否保存</param>
        /// <param name="physicsFile">保存文件</param>
        /// <param name="bkCumulationOnly">是否仅获取统计字段</param>
        /// <param name="limitPolygon">空间限制面</param>
        /// <param name="limitType">空间限制类型</param>
        /// <param name="limitSR">空间限制参考</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{ServerName}/AuxDataServer/UnnConAsk?layerid0={layerid0}&geometryType0={geometryType0}&geometry0={geometry0}&inSR0={inSR0}&" +
            "layerid1={layerid1}&geometryType1={geometryType1}&geometry1={geometry1}&inSR1={inSR1}&searchFields0={searchFields0}&searchFields1={searchFields1}&" +
            "cumulationFlds0={cumulationFlds0}&cumulationFlds1={cumulationFlds1}&auxNames0={auxName0}&auxNames1={auxName1}&searchType={searchType}&saveFlg={saveFlg}&" +
            "physicsFile={physicsFile}&bkCumulationOnly={bkCumulationOnly}&limitPolygon={limitPolygon}&limitType={limitType}&limitSR={limitSR}")]
        [CityOperationInterceptor(InterceptionType.NoSecurity)]
        UnnFindResult UnnConAsk(string ServerName, string layerid0, string geometryType0,
                string geometry0, int inSR0, string layerid1, string geometryType1, string geometry1, int inSR1,
                string searchFields0, string searchFields1, string cumulationFlds0, string cumulationFlds1,
                string auxName0, string auxName1, string searchType, string saveFlg, string physicsFile, string bkCumulationOnly,
                string limitPolygon, string limitType, int limitSR);

        /// <summary>
        /// 获取某一专题层的某一张文本属性表的详细信息(仅适用于AuxDataServer REST服务)
        /// </summary>
        /// <param name="ServerName">辅助服务名（范例:demo_UIframe）</param>
        /// <param name="layerId">图层ID(范例:edu)</param>
        /// <param name="auxTabName">指定辅助属性文件的名字(出参서文件名区分大小写)</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{ServerName}/AuxDataServer/{layerId}/GetAuxTblAttStru?auxTabName={auxTabName}")]
        [CityOperationInterceptor(InterceptionType.NoSecurity)]
        AuxTblAttStru GetAuxTblAttStru(string ServerName, string layerId, string auxTabName);

        /// <summary>
        /// 向指定的图层下的指定的属性表中追加添加一条记录(仅适用于AuxDataServer REST服务)
        /// </summary>
        /// <param name="ServerName">辅助服务名（范例:demo_UIframe）</param>
        /// <param name="layerId">图层ID(范例:edu)</param>
        /// <param name="featureOID">待添加属性记录的文本图层的要素(Feature)的OID(范例:2-单点，格式:OID)</param>
        /// <param name="auxTabName">指定辅助属性文件的名字(范例:0.att,范例:0)</param>
        /// <param name="record">待添加的一条记录(范例:1,'创意产业',1,'武值路',1)</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{ServerName}/AuxDataServer/{layerId}/AppendAuxRecord?featureOID={featureOID}&auxTabName={auxTabName}&record={record}")]
        [CityOperationInterceptor(InterceptionType.NoSecurity)]
        AuxEditResult AppendAuxRecord(string ServerName, string layerId, string featureOID, string auxTabName, string record);

        /// <summary>
        /// 根据记录OID更新指定属性表中的一条记录(仅适用于AuxDataServer REST服务)
        /// </summary>
        /// <param name="ServerName">辅助服务名（范例:demo_UIframe）</param>
        /// <param name="layerId">图层ID(范例:edu)</param>
        /// <param name="auxTabName">指定辅助属性文件的名字(范例:0.att,范例:0)</param>
        /// <param name="recordOID">要更新的记录的OID(范例:1,格式:OID)</param>
        /// <param name="record">更新后的记录(范例:4,'创意产业2',2,'太平南',2)</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{ServerName}/AuxDataServer/{layerId}/UpdateAuxRecord?auxTabName={auxTabName}&recordOID={recordOID}&record={record}")]
        [CityOperationInterceptor(InterceptionType.NoSecurity)]
        AuxEditResult UpdateAuxRecord(string ServerName, string layerId, string auxTabName, string recordOID, string record);

        /// <summary>
        /// 根据记录OID删除指定属性表中的一条或多条记录(仅适用于AuxDataServer REST服务)
        /// </summary>
        /// <param name="ServerName">辅助服务名（范例:demo_UIframe）</param>
        /// <param name="layerId">图层ID(范例:edu)</param>
        /// <param name="auxTabName">指定辅助属性文件的名字(范例:0.att,范例:0)</param>
        /// <param name="auxRecordOIDs">要删除的记录(范例: 2，格式:OID1,OID2,OID3)</param>
        /// <returns></returns>>
        [OperationContract]
        [WebGet(UriTemplate = "{ServerName}/AuxDataServer/{layerId}/DeleteAuxRecord?auxTabName={auxTabName}&auxRecordOIDs={auxRecordOIDs}")]
        [CityOperationInterceptor(InterceptionType.NoSecurity)]
        AuxEditResult DeleteAuxRecord(string ServerName, string layerId, string auxTabName, string auxRecordOIDs);

        /// <summary>
        /// 根据指定的条件约束条件查询满足条件的文本附件属性数据(仅适用于AuxDataServer REST服务)
        /// </summary>
        /// <param name="mapServerName">辅助地图服务名（范例:demo_UIframe）（必选参数）</param>
        /// <param name="layerId">图层ID(范例:edu)（必选参数）</param>
        /// <param name="geometryType">查询时的几何图形类型(范例:Query_Polyline, 即是Query_Point选择点对象，Query_Polygon选择面对象，Query_Polyline选择线对象等，更多约束类型请参考WIKI技术文档)</param>
        /// <param name="geometry">查询时的几何图（范例:{ "points" : [[116.38685604684504,39.93342454299429],[116.41512870149139,39.9149533179221],[116.41513066956427,39.9147241081104],[116.42754464770587,39.91085253681346],[116.40377173175234,39.898040758856865],[116.40023108359557,39.89874244389303],[116.42931262427321,39.91781540666444],[116.43647837324242,39.92060569679373],[116.45189725915795,39.92953748771843],[116.5713394005877,39.90314082614347],[116.60198944800048,39.870904674343176],[116.64923973519544,39.88407715355265],[116.64923960595648,39.88407883181114],[116.64981259361398,39.88386759598825],[116.67552623060284,39.86238962934945],[116.6351927768793,39.8462440235866],[116.5503442091043,39.81265512611366],[116.54552370262388,39.81192072368887],[116.52815370109884,39.80836850853786],[116.51320136664049,39.80939817758385],[116.50905591488785,39.80707653365407],[116.49924514700628,39.809287303791624],[116.48477678320742,39.80496431242452]]}）</param>
        /// <param name="inSR">查询时使用的空间参考(范例:)</param>
        /// <param name="text">查询时的文本条件(范例:)</param>
        /// <param name="where">查询时的属性条件约束条件(范例:)</param>
        /// <param name="spatialRel">空间约束的关系(范例:esriSpatialRelIntersects)</param>
        /// <param name="returnGeometry">查询空间数据(范例:true，flase)</param>
        /// <param name="outSR">要查询结果的空间参考(范例:)</param>
        /// <param name="outFields">需要返回结果的字段(范例：bh)</param>
        /// <param name="paging">查询时暂时没用(范例:)</param>
        /// <param name="orderby">输出排序结果的字段名称(范例:OID)</param>
        /// <param name="f">输出的数据格式(范例:json, graphic, info)，其中该统计业务中使用info, 输出Json格式的简要信息</param>
        /// <param name="limitPolygon">空间限制条件的面范围（多个面时以，隔开）范例:{"hasZ":false,"hasM":false,"rings":[[[13306998.6984,6076100.3153],[16213847.946,6076100.3153],[16213847.946,738409.8579],[13306998.6984,738409.8579],[13306998.6984,6076100.3153]]]}</param>
        /// <param name="limitType">空间限制方式(范例:GEO_CONTAIN,GEO_EXTSECTION,GEO_SEPARATE等,参数含义请浏览wiki文档中关于QueryVecClientLimitType的说明)</param>
        /// <param name="limitSR">空间限制条件约束的空间参考(范例:102100)</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/AuxDataServer/{layerId}/AuxQueryByAuxCon?geometryType={geometryType}&geometry={geometry}&inSR={inSR}&text={text}&where={where}&spatialRel={spatialRel}&returnGeometry={returnGeometry}&outSR={outSR}&outFields={outFields}&paging={paging}&orderby={orderby}&f={f}&limitPolygon={limitPolygon}&limitType={limitType}&limitSR={limitSR}&strAuxTableName={strAuxTableName}&strCon={strCon}")]
        [CityOperationInterceptor(InterceptionType.NoSecurity)]
        AuxDataResult AuxQueryByAuxCon(
            string mapServerName,
            string layerId,
            string geometryType,
            string geometry,
            int inSR,
            string text,
            string where,
            string spatialRel,
            bool returnGeometry,
            int outSR,
            string outFields,
            string paging,
            string orderby,
            string f,
            string limitPolygon,
            string limitType,
            int limitSR,
            string strAuxTableName,
            string strCon);

        /// <summary>
        /// 根据空间进行文本属性信息查询(仅适用于AuxDataServer REST服务)
        /// </summary>
        /// <param name="mapServerName">辅助地图服务名（范例:demo_UIframe）（必选参数）</param>
        /// <param name="layerId">图层ID(范例:edu)（必选参数）</param>
        /// <param name="AuxTableName">要查询的文本表名(范例:1,通过"GetAuxDataTablesInfo"方法获取某个专题层下可用的属性表名字及标记)</param>
        /// <param name="strOID">要查询的文本单元的OID，一次只能查询一个要素OID(范例:1,格式:要素OID)</param>
        /// <param name="bRecord">查询时是否只需要得到文本记录的标识，如果是"true"，推荐使用方法”GetAuxTableData”来获取记录信息的详细内容(范例:true)</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/AuxDataServer/{layerId}/DevQueryByAuxInfo?AuxTableName={AuxTableName}&strOID={strOID}&bRecord={bRecord}")]
        [CityOperationInterceptor(InterceptionType.NoSecurity)]
        FindResult DevQueryByAuxInfo(string mapServerName, string layerId, string AuxTableName, string strOID, short bRecord);

        /// <summary>
        /// 获取某一专题层的属性表列表(仅适用于AuxDataServer REST服务)
        /// </summary>
        /// <param name="mapServerName">辅助地图服务名（范例:demo_UIframe）（必选参数）</param>
        /// <param name="LayerId">图层ID(范例:edu)（必选参数）</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/AuxDataServer/{layerId}/GetAuxDataTablesInfo")]
        [CityOperationInterceptor(InterceptionType.NoSecurity)]
        AuxTablesInfo GetAuxDataTablesInfo(string mapServerName, string LayerId);

        /// <summary>
        /// 获取辅助数据服务，属性图层下属性表数据列表（返回完整JSON格式）
        /// </summary>
        /// <param name="mapServerName">辅助地图服务名（范例:demo_UIframe）（必选参数）</param>
        /// <param name="layerId">图层ID(范例:edu)（必选参数）</param>
        /// <param name="OIDs">待获取的记录OID范围标记(范例：1)</param>
        /// <param name="tableName">属性表名字(范例：2)</param>
        /// <param name="paging">暂时没用(范例:页大小及数据偏移量：[pagesize,startoffset])</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/AuxDataServer/{layerId}/GetAuxTableData?tableName={tableName}&OIDs={OIDs}&paging={paging}")]
        [CityOperationInterceptor(InterceptionType.NoSecurity)]
        GetAuxDataResult GetAuxTableData(string mapServerName, string LayerId, string OIDs, string tableName, string paging);

        /// <summary>
        /// POST twin of GetAuxTableData on the same path; WCF picks between the two by HTTP method
        /// alone. Only mapServerName and LayerId come from the URI. WCF binds LayerId to the
        /// {layerId} variable because template variable matching ignores case, so a rename must
        /// keep the same spelling apart from case. The signature has no tableName, OIDs or paging
        /// argument, so any such values can only arrive inside the body. The Stream is the raw
        /// request body: forward-only, readable once, and in a format this contract does not fix.
        /// The result type is the same GetAuxDataResult as the GET form.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method="POST",UriTemplate = "{mapServerName}/AuxDataServer/{layerId}/GetAuxTableData")]
        [CityOperationInterceptor(InterceptionType.NoSecurity)]
        GetAuxDataResult GetAuxTableDataPost(string mapServerName, string LayerId, Stream stream);

        /// <summary>
        /// 获取辅助数据服务，属性图层下属性表数据列表（返回EXCEL可读取格式）
        /// </summary>
        /// <param name="mapServerName">辅助地图服务名（范例:demo_UIframe）（必选参数）</param>
        /// <param name="layerId">图层ID(范例:edu)（必选参数）</param>
        /// <param name="OIDs">待获取的记录OID范围标记(范例：1)</param>
        /// <param name="tableName">属性表名字(范例：2)</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/AuxDataServer/{layerId}/ExportAuxTableData?tableName={tableName}&OIDs={OIDs}")]
        [CityOperationInterceptor(InterceptionType.NoSecurity)]
        ExportResult ExportAuxTableData(string mapServerName, string LayerId, string tableName, string OIDs);

        /// <summary>
        /// POST twin of ExportAuxTableData, sharing its path and its ExportResult return type.
        /// mapServerName and LayerId are bound from the URI, and LayerId matches {layerId}
        /// case-insensitively. There is no tableName or OIDs argument, so the implementation must
        /// obtain them from the body. In WCF a raw Stream must be the only parameter not taken from
        /// the URI. Adding any other non-URI parameter here would make the contract invalid when
        /// the host opens. A GET to this path still reaches ExportAuxTableData, but only if the
        /// query string carries the keys its template names.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method="POST",UriTemplate = "{mapServerName}/AuxDataServer/{layerId}/ExportAuxTableData")]
        [CityOperationInterceptor(InterceptionType.NoSecurity)]
        ExportResult ExportAuxTableDataPost(string mapServerName, string LayerId, Stream stream);

        /// <summary>
        /// 根据指定的条件查询满足条件的文本附件属性数据，并返回查询结果对应的文本ID（字符格式返回）（仅适用于）AuxDataServer REST服务)
        /// </summary>
        /// <param name="mapServerName">辅助地图服务名（范例:demo_UIframe）（必选参数）e</param>
        /// <param name="layerId">图层ID(范例:edu)（必选参数）</param>
        /// <param name="geometryType">geometryType查询的几何图形类型(范例:Query_Polyline, 即是Query_Point选择点对象，Query_Polygon选择面对象，Query_Polyline选择线对象等，更多约束类型请参考WIKI技术文档)</param>
        /// <param name="geometry">查询时的几何图（范例:{ "points" : [[116.38685604684504,39.93342454299429],[116.41512870149139,39.9149533179221],[116.41513066956427,39.9147241081104],[116.42754464770587,39.91085253681346],[116.40377173175234,39.898040758856865],[116.40023108359557,39.89874244389303],[116.42931262427321,39.91781540666444],[116.43647837324242,39.92060569679373],[116.45189725915795,39.92953748771843],[116.5713394005877,39.90314082614347],[116.60198944800048,39.870904674343176],[116.64923973519544,39.88407715355265],[116.64923960595648,39.88407883181114],[116.64981259361398,39.88386759598825],[116.67552623060284,39.86238962934945],[116.6351927768793,39.8462440235866],[116.5503442091043,39.81265512611366],[116.54552370262388,39.81192072368887],[116.52815370109884,39.80836850853786],[116.51320136664049,39.80939817758385],[116.50905591488785,39.80707653365407],[116.49924514700628,39.809287303791624],[116.48477678320742,39.80496431242452]]}）</param>
        /// <param name="inSR">查询时使用的空间参考(范例:)</param>
        /// <param name="text">查询时的文本条件(范例:)</param>
        /// <param name="where">查询时的属性条件约束条件(范例:)</param>
        /// <param name="spatialRel">空间约束的关系(范例:esriSpatialRelIntersects)</param>
        /// <param name="returnGeometry">查询空间数据(范例:true，flase)</param>
        /// <param name="outSR">要查询结果的空间参考(范例:)</param>
        /// <param name="outFields">需要返回结果的字段(范例：bh)</param>
        /// <param name="paging">查询时暂时没用(范例:)</param>
        /// <param name="orderby">输出排序结果的字段名称(范例:OID)</param>
        /// <param name="f">输出的数据格式(范例:json, graphic, info)，其中该统计业务中使用info, 输出Json格式的简要信息</param>
        /// <param name="limitPolygon">空间限制条件的面范围（多个面时以，隔开）范例:{"hasZ":false,"hasM":false,"rings":[[[13306998.6984,6076100.3153],[16213847.946,6076100.3153],[16213847.946,738409.8579],[13306998.6984,738409.8579],[13306998.6984,6076100.3153]]]}</param>
        /// <param name="limitType">空间限制方式(范例:GEO_CONTAIN,GEO_EXTSECTION,GEO_SEPARATE等,参数含义请浏览wiki文档中关于QueryVecClientLimitType的说明)</param>
        /// <param name="limitSR">空间限制条件约束的空间参考(范例:102100)</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/AuxDataServer/{layerId}/GetAuxDataIDs?geometryType={geometryType}&geometry={geometry}&inSR={inSR}&text={text}&where={where}&spatialRel={spatialRel}&returnGeometry={returnGeometry}&outSR={outSR}&outFields={outFields}&paging={paging}&orderby={orderby}&f={f}&limitPolygon={limitPolygon}&limitType={limitType}&limitSR={limitSR}&strAuxTableName={strAuxTableName}&strCon={strCon}")]
        [CityOperationInterceptor(InterceptionType.NoSecurity)]
        GetAuxDataIDsResult GetAuxDataIDs(
            string mapServerName,
            string layerId,
            string geometryType,
            string geometry,
            int inSR,
            string text,
            string where,
            string spatialRel,
            bool returnGeometry,
            int outSR,
            string outFields,
            string paging,
            string orderby,
            string f,
            string limitPolygon,
            string limitType,
            int limitSR,
            string strAuxTableName,
            string strCon);

        /// <summary>
        /// 根据指定的条件查询满足条件的文本附件属性数据，并返回查询结果对应的文本ID（字符格式返回）（仅适用于）AuxDataServer REST服务)
        /// </summary>
        /// <param name="mapServerName">辅助地图服务名（范例:demo_UIframe）（必选参数）e</param>
        /// <param name="layerId">图层ID(范例:edu)（必选参数）</param>
        /// <param name="geometryType">geometryType查询的几何图形类型(范例:Query_Polyline, 即是Query_Point选择点对象，Query_Polygon选择面对象，Query_Polyline选择线对象等，更多约束类型请参考WIKI技术文档)</param>
        /// <param name="geometry">查询时的几何图（范例:{ "points" : [[116.38685604684504,39.93342454299429],[116.41512870149139,39.9149533179221],[116.41513066956427,39.9147241081104],[116.42754464770587,39.91085253681346],[116.40377173175234,39.898040758856865],[116.40023108359557,39.89874244389303],[116.42931262427321,39.91781540666444],[116.43647837324242,39.92060569679373],[116.45189725915795,39.92953748771843],[116.5713394005877,39.90314082614347],[116.60198944800048,39.870904674343176],[116.64923973519544,39.88407715355265],[116.64923960595648,39.88407883181114],[116.64981259361398,39.88386759598825],[116.67552623060284,39.86238962934945],[116.6351927768793,39.8462440235866],[116.5503442091043,39.81265512611366],[116.54552370262388,39.81192072368887],[116.52815370109884,39.80836850853786],[116.51320136664049,39.80939817758385],[116.50905591488785,39.80707653365407],[116.49924514700628,39.809287303791624],[116.48477678320742,39.80496431242452]]}）</param>
        /// <param name="inSR">查询时使用的空间参考(范例:)</param>
        /// <param name="text">查询时的文本条件(范例:)</param>
        /// <param name="where">查询时的属性条件约束条件(范例:)</param>
        /// <param name="spatialRel">空间约束的关系(范例:esriSpatialRelIntersects)</param>
        /// <param name="returnGeometry">查询空间数据(范例:true，flase)</param>
        /// <param name="outSR">要查询结果的空间参考(范例:)</param>
        /// <param name="outFields">需要返回结果的字段(范例：bh)</param>
        /// <param name="paging">查询时暂时没用(范例:)</param>
        /// <param name="orderby">输出排序结果的字段名称(范例:OID)</param>
        /// <param name="f">输出的数据格式(范例:json, graphic, info)，其中该统计业务中使用info, 输出Json格式的简要信息</param>
        /// <param name="limitPolygon">空间限制条件的面范围（多个面时以，隔开）范例:{"hasZ":false,"hasM":false,"rings":[[[13306998.6984,6076100.3153],[16213847.946,6076100.3153],[16213847.946,738409.8579],[13306998.6984,738409.8579],[13306998.6984,6076100.3153]]]}</param>
        /// <param name="limitType">空间限制方式(范例:GEO_CONTAIN,GEO_EXTSECTION,GEO_SEPARATE等,参数含义请浏览wiki文档中关于QueryVecClientLimitType的说明)</param>
        /// <param name="limitSR">空间限制条件约束的空间参考(范例:102100)</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method="POST",UriTemplate = "{mapServerName}/AuxDataServer/{layerId}/GetAuxDataIDs")]
        [CityOperationInterceptor(InterceptionType.NoSecurity)]
        GetAuxDataIDsResult GetAuxDataIDsPost(
            string mapServerName,
            string layerId,
            Stream stream);

        /// <summary>
        /// 根据文本属性图层的ID列表获取对应文本属性记录详细信息(仅适用于AuxDataServer REST服务)
        /// </summary>
        /// <param name="mapServerName">辅助地图服务名（范例:demo_UIframe）（必选参数）e</param>
        /// <param name="layerId">图层ID(范例:edu)（必选参数）</param>
        /// <param name="strOIDs">要获取的属性数据ID(文本ID)(范例:1,中间用，分开)</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/AuxDataServer/{layerId}/QueryAuxAttByIDs?auxTableName={strAuxTableName}&OIDs={strAuxIDs}")]
        [CityOperationInterceptor(InterceptionType.NoSecurity)]
        AuxDataResult QueryAuxAttByIDs(string mapServerName, string layerId, string strAuxTableName, string strAuxIDs);

        /// <summary>
        /// Export counterpart of QueryAuxAttByIDs, with the same route shape but an
        /// ExportDataResult return. The query keys and the template variables have different names.
        /// A client sends ?auxTableName=0&amp;OIDs=1,2, and the method receives "0" in
        /// strAuxTableName and "1,2" in strAuxIDs, still as one comma-joined string. WCF passes an
        /// omitted query key as its type's default, which is null for these strings. Renaming a key
        /// breaks existing clients, while renaming a variable must be matched by renaming the
        /// parameter.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/AuxDataServer/{layerId}/ExportAuxAttByIDs?auxTableName={strAuxTableName}&OIDs={strAuxIDs}")]
        [CityOperationInterceptor(InterceptionType.NoSecurity)]
        ExportDataResult ExportAuxAttByIDs(string mapServerName, string layerId, string strAuxTableName, string strAuxIDs);
        
        /// <summary>
        /// POST twin of ExportAuxAttByIDs on the same path, returning the same ExportDataResult.
        /// Only mapServerName and layerId come from the URI. The table name and ID list that the
        /// GET form reads from auxTableName and OIDs have no parameter here, so they can only
        /// travel in the body. The stream is consumed once by whatever parser the implementation
        /// applies. This contract fixes no content type for the body, so clients and implementation
        /// must agree on it between themselves.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method="POST",UriTemplate = "{mapServerName}/AuxDataServer/{layerId}/ExportAuxAttByIDs")]
        [CityOperationInterceptor(InterceptionType.NoSecurity)]
        ExportDataResult ExportAuxAttByIDsPost(string mapServerName, string layerId, Stream stream);

        /// <summary>
        /// 根据文本属性图层的OID列表获取对应文本属性记录详细信息(仅适用于AuxDataServer REST服务)
        /// </summary>
        /// <param name="mapServerName">辅助地图服务名（范例:demo_UIframe）（必选参数）e</param>
        /// <param name="layerId">图层ID(范例:edu)（必选参数）</param>
        /// <param name="strOIDs">要获取的属性OID(范例:1,中间用，分开)</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/AuxDataServer/{layerId}/QueryAuxAttByDevIDs?auxTableName={strAuxTableName}&OIDs={strOIDs}")]
        [CityOperationInterceptor(InterceptionType.NoSecurity)]
        AuxDataResult QueryAuxAttByDevIDs(string mapServerName, string layerId, string strAuxTableName, string strOIDs);

        /// <summary>
        /// Export counterpart of QueryAuxAttByDevIDs. It uses the same query keys as
        /// ExportAuxAttByIDs, auxTableName and OIDs, but here OIDs binds to strOIDs rather than
        /// strAuxIDs. Only the literal route segment decides which kind of ID the list is taken to
        /// hold. Example: .../ExportAuxAttByDevIDs?auxTableName=0&amp;OIDs=3,4 yields
        /// strAuxTableName "0" and strOIDs "3,4". The same URL sent to ExportAuxAttByIDs would put
        /// "3,4" into strAuxIDs instead. An omitted key arrives as null.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/AuxDataServer/{layerId}/ExportAuxAttByDevIDs?auxTableName={strAuxTableName}&OIDs={strOIDs}")]
        [CityOperationInterceptor(InterceptionType.NoSecurity)]
        ExportDataResult ExportAuxAttByDevIDs(string mapServerName, string layerId, string strAuxTableName, string strOIDs);
        
        /// <summary>
        /// POST twin of ExportAuxAttByDevIDs, sharing its path and ExportDataResult return. The URI
        /// supplies only mapServerName and layerId. The signature has no table-name or ID argument,
        /// so both must be carried in the body stream and parsed by the implementation. The GET and
        /// POST forms differ only in where those two values travel, and WCF selects the form by
        /// HTTP method. A client switching between them keeps the same URL path but must move the
        /// query values into the body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method="POST",UriTemplate = "{mapServerName}/AuxDataServer/{layerId}/ExportAuxAttByDevIDs")]
        [CityOperationInterceptor(InterceptionType.NoSecurity)]
        ExportDataResult ExportAuxAttByDevIDsPost(string mapServerName, string layerId, Stream stream);

        /// <summary>
        /// 根据指定的条件约束条件查询（文本属性图层）满足条件的属性OID（范围返回) (仅适用于AuxDataServer REST服务)
        /// </summary>
        /// <param name="mapServerName">辅助地图服务名（范例:demo_UIframe）（必选参数）</param>
        /// <param name="layerId">图层ID(范例:edu)（必选参数）</param>
        /// <param name="geometryType">查询时的几何图形类型(范例:Query_Polyline, 即是Query_Point选择点对象，Query_Polygon选择面对象，Query_Polyline选择线对象等，更多约束类型请参考WIKI技术文档)</param>
        /// <param name="geometry">查询时的几何图（范例:{ "points" : [[116.38685604684504,39.93342454299429],[116.41512870149139,39.9149533179221],[116.41513066956427,39.9147241081104],[116.42754464770587,39.91085253681346],[116.40377173175234,39.898040758856865],[116.40023108359557,39.89874244389303],[116.42931262427321,39.91781540666444],[116.43647837324242,39.92060569679373],[116.45189725915795,39.92953748771843],[116.5713394005877,39.90314082614347],[116.60198944800048,39.870904674343176],[116.64923973519544,39.88407715355265],[116.64923960595648,39.88407883181114],[116.64981259361398,39.88386759598825],[116.67552623060284,39.86238962934945],[116.6351927768793,39.8462440235866],[116.5503442091043,39.81265512611366],[116.54552370262388,39.81192072368887],[116.52815370109884,39.80836850853786],[116.51320136664049,39.80939817758385],[116.50905591488785,39.80707653365407],[116.49924514700628,39.809287303791624],[116.48477678320742,39.80496431242452]]}）</param>
        /// <param name="inSR">查询时使用的空间参考(范例:)</param>
        /// <param name="text">查询时的文本条件(范例:)</param>
        /// <param name="where">查询时的属性条件约束条件(范例:)</param>
        /// <param name="spatialRel">空间约束的关系(范例:esriSpatialRelIntersects)</param>
        /// <param name="returnGeometry">查询空间数据(范例:true，flase)</param>
        /// <param name="outSR">要查询结果的空间参考(范例:)</param>
        /// <param name="outFields">需要返回结果的字段(范例：bh)</param>
        /// <param name="paging">查询时暂时没用(范例:)</param>
        /// <param name="orderby">输出排序结果的字段名称(范例:OID)</param>
        /// <param name="f">输出的数据格式(范例:json, graphic, info)，其中该统计业务中使用info, 输出Json格式的简要信息</param>
        /// <param name="limitPolygon">空间限制条件的面范围（多个面时以，隔开）范例:{"hasZ":false,"hasM":false,"rings":[[[13306998.6984,6076100.3153],[16213847.946,6076100.3153],[16213847.946,738409.8579],[13306998.6984,738409.8579],[13306998.6984,6076100.3153]]]}</param>
        /// <param name="limitType">空间限制方式(范例:GEO_CONTAIN,GEO_EXTSECTION,GEO_SEPARATE等,参数含义请浏览wiki文档中关于QueryVecClientLimitType的说明)</param>
        /// <param name="limitSR">空间限制条件约束的空间参考(范例:102100)</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/AuxDataServer/{layerId}/GetDataIDs?geometryType={geometryType}&geometry={geometry}&inSR={inSR}&text={text}&where={where}&spatialRel={spatialRel}&returnGeometry={returnGeometry}&outSR={outSR}&outFields={outFields}&paging={paging}&orderby={orderby}&f={f}&limitPolygon={limitPolygon}&limitType={limitType}&limitSR={limitSR}")]
        [CityOperationInterceptor(InterceptionType.NoSecurity)]

        GetAuxDataIDsResult GetDataIDs(
            string mapServerName,
            string layerId,
            string geometryType,
            string geometry,
            int inSR,
            string text,
            string where,
            string spatialRel,
            bool returnGeometry,
            int outSR,
            string outFields,
            string paging,
            string orderby,
            string f,
            string limitPolygon,
            string limitType,
            int limitSR);

        /// <summary>
        /// 根据指定的条件查询满足条件的文本附件属性数据，并返回查询结果对应的底图数据ID（字符格式返回）（仅适用于）AuxDataServer REST服务)
        /// </summary>
        /// <param name="mapServerName">辅助地图服务名（范例:demo_UIframe）（必选参数）e</param>
        /// <param name="layerId">图层ID(范例:edu)（必选参数）</param>
        /// <param name="geometryType">geometryType查询的几何图形类型(范例:Query_Polyline, 即是Query_Point选择点对象，Query_Polygon选择面对象，Query_Polyline选择线对象等，更多约束类型请参考WIKI技术文档)</param>
        /// <param name="geometry">查询时的几何图（范例:{ "points" : [[116.38685604684504,39.93342454299429],[116.41512870149139,39.9149533179221],[116.41513066956427,39.9147241081104],[116.42754464770587,39.91085253681346],[116.40377173175234,39.898040758856865],[116.40023108359557,39.89874244389303],[116.42931262427321,39.91781540666444],[116.43647837324242,39.92060569679373],[116.45189725915795,39.92953748771843],[116.5713394005877,39.90314082614347],[116.60198944800048,39.870904674343176],[116.64923973519544,39.88407715355265],[116.64923960595648,39.88407883181114],[116.64981259361398,39.88386759598825],[116.67552623060284,39.86238962934945],[116.6351927768793,39.8462440235866],[116.5503442091043,39.81265512611366],[116.54552370262388,39.81192072368887],[116.52815370109884,39.80836850853786],[116.51320136664049,39.80939817758385],[116.50905591488785,39.80707653365407],[116.49924514700628,39.809287303791624],[116.48477678320742,39.80496431242452]]}）</param>
        /// <param name="inSR">查询时使用的空间参考(范例:)</param>
        /// <param name="text">查询时的文本条件(范例:)</param>
        /// <param name="where">查询时的属性条件约束条件(范例:)</param>
        /// <param name="spatialRel">空间约束的关系(范例:esriSpatialRelIntersects)</param>
        /// <param name="returnGeometry">查询空间数据(范例:true，flase)</param>
        /// <param name="outSR">要查询结果的空间参考(范例:)</param>
        /// <param name="outFields">需要返回结果的字段(范例：bh)</param>
        /// <param name="paging">查询时暂时没用(范例:)</param>
        /// <param name="orderby">输出排序结果的字段名称(范例:OID)</param>
        /// <param name="f">输出的数据格式(范例:json, graphic, info)，其中该统计业务中使用info, 输出Json格式的简要信息</param>
        /// <param name="limitPolygon">空间限制条件的面范围（多个面时以，隔开）范例:{"hasZ":false,"hasM":false,"rings":[[[13306998.6984,6076100.3153],[16213847.946,6076100.3153],[16213847.946,738409.8579],[13306998.6984,738409.8579],[13306998.6984,6076100.3153]]]}</param>
        /// <param name="limitType">空间限制方式(范例:GEO_CONTAIN,GEO_EXTSECTION,GEO_SEPARATE等,参数含义请浏览wiki文档中关于QueryVecClientLimitType的说明)</param>
        /// <param name="limitSR">空间限制条件约束的空间参考(范例:102100)</param>
        /// <param name="strAuxTableName">指定辅助属性文件的名字(范例:0.att,范例:0),如不知道文本属性表的名称，可通过ServerName和layerid参数调用方法"GetAuxDataTablesInfo"获取该属性下的所有文本属性表信息</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/AuxDataServer/{layerId}/GetLinkedDataIDs?geometryType={geometryType}&geometry={geometry}&inSR={inSR}&text={text}&where={where}&spatialRel={spatialRel}&returnGeometry={returnGeometry}&outSR={outSR}&outFields={outFields}&paging={paging}&orderby={orderby}&f={f}&limitPolygon={limitPolygon}&limitType={limitType}&limitSR={limitSR}&strAuxTableName={strAuxTableName}")]
        [CityOperationInterceptor(InterceptionType.NoSecurity)]
        GetAuxDataIDsResult GetLinkedDataIDs(
            string mapServerName,
            string layerId,
            string geometryType,
            string geometry,
            int inSR,
            string text,
            string where,
            string spatialRel,
            bool returnGeometry,
            int outSR,
            string outFields,
            string paging,
            string orderby,
            string f,
            string limitPolygon,
            string limitType,
            int limitSR,
            string strAuxTableName);

        /// <summary>
        /// 获取辅助属性图层的属性数据（通过数据ID获取）(仅适用于AuxDataServer REST服务)
        /// </summary>
        /// <param name="mapServerName">辅助地图服务名（范例:demo_UIframe）（必选参数）e</param>
        /// <param name="layerId">图层ID(范例:edu)（必选参数）</param>
        /// <param name="strOIDs">图层要素节点的OID(范例:1,中间用，分开)</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/AuxDataServer/{layerId}/QueryDataAttByIDs?OIDs={strOIDs}")]
        [CityOperationInterceptor(InterceptionType.NoSecurity)]
        AuxDataResult QueryDataAttByIDs(string mapServerName, string layerId, string strOIDs);

        /// <summary>
        /// Export counterpart of QueryDataAttByIDs. Unlike the ByIDs and ByDevIDs exports it takes
        /// no table name at all, only the layer and an ID list. The OIDs query key binds to
        /// strOIDs, so .../ExportDataAttByIDs?OIDs=1,2,3 delivers the single string "1,2,3".
        /// Splitting it and handling blanks or repeats is the implementation's job. A missing OIDs
        /// key arrives as null rather than an empty string. The return type is ExportDataResult,
        /// the same as the other attribute exports.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/AuxDataServer/{layerId}/ExportDataAttByIDs?OIDs={strOIDs}")]
        [CityOperationInterceptor(InterceptionType.NoSecurity)]
        ExportDataResult ExportDataAttByIDs(string mapServerName, string layerId, string strOIDs);
        
        /// <summary>
        /// POST twin of ExportDataAttByIDs on the same path. Only mapServerName and layerId are
        /// bound from the URI. Because there is no ID-list argument, the IDs the GET form reads
        /// from OIDs can only be supplied in the body. A POST with an empty body reaches the method
        /// normally and still gets a Stream, one that yields no bytes. What that produces depends
        /// entirely on the implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method="POST",UriTemplate = "{mapServerName}/AuxDataServer/{layerId}/ExportDataAttByIDs")]
        [CityOperationInterceptor(InterceptionType.NoSecurity)]
        ExportDataResult ExportDataAttByIDsPost(string mapServerName, string layerId, Stream stream);

        /// <summary>
        /// 根据属性条件查询某一属性字段的属性值去重后的值列表(仅适用于AuxDataServer REST服务)
        /// </summary>
        /// <param name="mapServerName">辅助地图服务名（范例:demo_UIframe）（必选参数）e</param>
        /// <param name="layerId">图层ID(范例:edu)（必选参数）</param>
        /// <param name="geometryType">geometryType查询的几何图形类型(范例:Query_Polyline, 即是Query_Point选择点对象，Query_Polygon选择面对象，Query_Polyline选择线对象等，更多约束类型请参考WIKI技术文档)</param>
        /// <param name="geometry">查询时的几何图（范例:{ "points" : [[116.38685604684504,39.93342454299429],[116.41512870149139,39.9149533179221],[116.41513066956427,39.9147241081104],[116.42754464770587,39.91085253681346],[116.40377173175234,39.898040758856865],[116.40023108359557,39.89874244389303],[116.42931262427321,39.91781540666444],[116.43647837324242,39.92060569679373],[116.45189725915795,39.92953748771843],[116.5713394005877,39.90314082614347],[116.60198944800048,39.870904674343176],[116.64923973519544,39.88407715355265],[116.64923960595648,39.88407883181114],[116.64981259361398,39.88386759598825],[116.67552623060284,39.86238962934945],[116.6351927768793,39.8462440235866],[116.5503442091043,39.81265512611366],[116.54552370262388,39.81192072368887],[116.52815370109884,39.80836850853786],[116.51320136664049,39.80939817758385],[116.50905591488785,39.80707653365407],[116.49924514700628,39.809287303791624],[116.48477678320742,39.80496431242452]]}）</param>
        /// <param name="inSR">查询时使用的空间参考(范例:)</param>
        /// <param name="text">查询时的文本条件(范例:)</param>
        /// <param name="where">查询时的属性条件约束条件(范例:)</param>
        /// <param name="spatialRel">空间约束的关系(范例:esriSpatialRelIntersects)</param>
        /// <param name="returnGeometry">查询空间数据(范例:true，flase)</param>
        /// <param name="outSR">要查询结果的空间参考(范例:)</param>
        /// <param name="outFields">需要返回结果的字段(范例：bh)</param>
        /// <param name="paging">查询时暂时没用(范例:)</param>
        /// <param name="orderby">输出排序结果的字段名称(范例:OID)</param>
        /// <param name="f">输出的数据格式(范例:json, graphic, info)，其中该统计业务中使用info, 输出Json格式的简要信息</param>
        /// <param name="limitPolygon">空间限制条件的面范围（多个面时以，隔开）范例:{"hasZ":false,"hasM":false,"rings":[[[13306998.6984,6076100.3153],[16213847.946,6076100.3153],[16213847.946,738409.8579],[13306998.6984,738409.8579],[13306998.6984,6076100.3153]]]}</param>
        /// <param name="limitType">空间限制方式(范例:GEO_CONTAIN,GEO_EXTSECTION,GEO_SEPARATE等,参数含义请浏览wiki文档中关于QueryVecClientLimitType的说明)</param>
        /// <param name="limitSR">空间限制条件约束的空间参考(范例:102100)</param>
        /// <param name="fldName">字段名(范例:CLASS1)</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/AuxDataServer/{layerId}/GetDataFldValues?geometryType={geometryType}&geometry={geometry}&inSR={inSR}&text={text}&where={where}&spatialRel={spatialRel}&returnGeometry={returnGeometry}&outSR={outSR}&outFields={outFields}&paging={paging}&orderby={orderby}&f={f}&limitPolygon={limitPolygon}&limitType={limitType}&limitSR={limitSR}&fldName={fldName}")]
        [CityOperationInterceptor(InterceptionType.NoSecurity)]
        FldValuesResult GetDataFldValues(
            string mapServerName,
            string layerId,
            string geometryType,
            string geometry,
            int inSR,
            string text,
            string where,
            string spatialRel,
            bool returnGeometry,
            int outSR,
            string outFields,
            string paging,
            string orderby,
            string f,
            string limitPolygon,
            string limitType,
            int limitSR,
            string fldName);

        /// <summary>
        /// 根据数据ID获取点图层要素的空间信息
        /// </summary>
        /// <param name="mapServerName">辅助地图服务名</param>
        /// <param name="layerId">图层ID</param>
        /// <param name="strDataIDs">数据ID(中间用，分开)</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/AuxDataServer/{layerId}/QueryPntSpaceInfo?strDataIDs={strDataIDs}")]
        [CityOperationInterceptor(InterceptionType.NoSecurity)]
        SpaceInfoResult QueryPntSpaceInfo(string mapServerName, string layerId, string strDataIDs);

        /// <summary>
        /// 根据数据ID获取线图层要素的空间信息
        /// </summary>
        /// <param name="mapServerName">辅助地图服务名</param>
        /// <param name="layerId">图层ID</param>
        /// <param name="strDataIDs">数据ID(中间用，分开)</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/AuxDataServer/{layerId}/QueryLinSpaceInfo?strDataIDs={strDataIDs}")]
        [CityOperationInterceptor(InterceptionType.NoSecurity)]
        SpaceInfoResult QueryLinSpaceInfo(string mapServerName, string layerId, string strDataIDs);

        /// <summary>
        /// 根据属性条件查询某一属性字段的属性值去重后的值列表(仅适用于AuxDataServer REST服务)
        /// </summary>
        /// <param name="mapServerName">辅助地图服务名（范例:demo_UIframe）（必选参数）e</param>
        /// <param name="layerId">图层ID(范例:edu)（必选参数）</param>
        /// <param name="geometryType">geometryType查询的几何图形类型(范例:Query_Polyline, 即是Query_Point选择点对象，Query_Polygon选择面对象，Query_Polyline选择线对象等，更多约束类型请参考WIKI技术文档)</param>
        /// <param name="geometry">查询时的几何图（范例:{ "points" : [[116.38685604684504,39.93342454299429],[116.41512870149139,39.9149533179221],[116.41513066956427,39.9147241081104],[116.42754464770587,39.91085253681346],[116.40377173175234,39.898040758856865],[116.40023108359557,39.89874244389303],[116.42931262427321,39.91781540666444],[116.43647837324242,39.92060569679373],[116.45189725915795,39.92953748771843],[116.5713394005877,39.90314082614347],[116.60198944800048,39.870904674343176],[116.64923973519544,39.88407715355265],[116.64923960595648,39.88407883181114],[116.64981259361398,39.88386759598825],[116.67552623060284,39.86238962934945],[116.6351927768793,39.8462440235866],[116.5503442091043,39.81265512611366],[116.54552370262388,39.81192072368887],[116.52815370109884,39.80836850853786],[116.51320136664049,39.80939817758385],[116.50905591488785,39.80707653365407],[116.49924514700628,39.809287303791624],[116.48477678320742,39.80496431242452]]}）</param>
        /// <param name="inSR">查询时使用的空间参考(范例:)</param>
        /// <param name="text">查询时的文本条件(范例:)</param>
        /// <param name="where">查询时的属性条件约束条件(范例:)</param>
        /// <param name="spatialRel">空间约束的关系(范例:esriSpatialRelIntersects)</param>
        /// <param name="returnGeometry">查询空间数据(范例:true，flase)</param>
        /// <param name="outSR">要查询结果的空间参考(范例:)</param>
        /// <param name="outFields">需要返回结果的字段(范例：bh)</param>
        /// <param name="paging">查询时暂时没用(范例:)</param>
        /// <param name="orderby">输出排序结果的字段名称(范例:OID)</param>
        /// <param name="f">输出的数据格式(范例:json, graphic, info)，其中该统计业务中使用info, 输出Json格式的简要信息</param>
        /// <param name="limitPolygon">空间限制条件的面范围（多个面时以，隔开）范例:{"hasZ":false,"hasM":false,"rings":[[[13306998.6984,6076100.3153],[16213847.946,6076100.3153],[16213847.946,738409.8579],[13306998.6984,738409.8579],[13306998.6984,6076100.3153]]]}</param>
        /// <param name="limitType">空间限制方式(范例:GEO_CONTAIN,GEO_EXTSECTION,GEO_SEPARATE等,参数含义请浏览wiki文档中关于QueryVecClientLimitType的说明)</param>
        /// <param name="limitSR">空间限制条件约束的空间参考(范例:102100)</param>
        /// <param name="fldName">字段名(范例:CLASS1)</param>
        /// <param name="strAuxTableName">指定辅助属性文件的名字(范例:0.att),如不知道文本属性表的名称，可通过ServerName和layerid参数调用方法"GetAuxDataTablesInfo"获取该属性下的所有文本属性表信息</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/AuxDataServer/{layerId}/GetAuxDataFldValues?geometryType={geometryType}&geometry={geometry}&inSR={inSR}&text={text}&where={where}&spatialRel={spatialRel}&returnGeometry={returnGeometry}&outSR={outSR}&outFields={outFields}&paging={paging}&orderby={orderby}&f={f}&limitPolygon={limitPolygon}&limitType={limitType}&limitSR={limitSR}&fldName={fldName}&strAuxTableName={strAuxTableName}&strCon={strCon}")]
        [CityOperationInterceptor(InterceptionType.NoSecurity)]
        FldValuesResult GetAuxDataFldValues(
            string mapServerName,
            string layerId,
            string geometryType,
            string geometry,
            int inSR,
            string text,
            string where,
            string spatialRel,
            bool returnGeometry,
            int outSR,
            string outFields,
            string paging,
            string orderby,
            string f,
            string limitPolygon,
            string limitType,
            int limitSR,
            string fldName,
            string strAuxTableName,
            string strCon);

        /// <summary>
        /// The only route in this contract with no AuxDataServer segment and no layer: it is just
        /// {mapServerName}/ExportAuxDataByAuxIDs. No GET template has this two-segment shape, so a
        /// GET to this path matches nothing and WCF answers with a method-not-allowed error.
        /// Everything beyond the server name, including the layer, must come from the body stream.
        /// The return is a plain string rather than a result object. WCF web-HTTP serializes it in
        /// the endpoint's configured message format instead of writing it as raw text.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method="POST",UriTemplate = "{mapServerName}/ExportAuxDataByAuxIDs")]
        [CityOperationInterceptor(InterceptionType.NoSecurity)]
        string ExportAuxDataByAuxIDs(string mapServerName, Stream stream);

        /// <summary>
        /// 0.通过Json 格式的logic2D表达式查询辅助数据表中的信息（范围返回，只返回OID）(仅适用于AuxDataServer REST服务)
        /// </summary>
        /// <param name="mapServerName">辅助地图服务名（范例:san_ShiJieZhuanTiTu）（必选参数）e</param>
        /// <param name="layerId">图层ID(范例:6-名人)（必选参数）</param>
        /// <param name="TableName">属性表名字(范例:0)</param>
        /// <param name="ReferenceIDs">辅助数据的参考图形文件中的图层节点索引值(ID)值(范例:1,2,3)</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/AuxDataServer/{layerId}/QueryAuxDataIDs?TableName={TableName}&ReferenceIDs={ReferenceIDs}")]
        [CityOperationInterceptor(InterceptionType.NoSecurity)]
        GetAuxDataIDsResult QueryAuxDataIDs(string mapServerName, string LayerId, string TableName, string ReferenceIDs);

        /// <summary>
        /// POST twin of QueryAuxDataIDs, sharing its path and GetAuxDataIDsResult return. LayerId
        /// binds to {layerId} case-insensitively. The TableName and ReferenceIDs values of the GET
        /// form have no parameter here, so they must travel in the body. The GET form's query keys
        /// TableName and ReferenceIDs match its parameter names exactly. Renaming either side of
        /// that GET form breaks the host's startup check. This POST form is not tied to either
        /// name.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method="POST",UriTemplate = "{mapServerName}/AuxDataServer/{layerId}/QueryAuxDataIDs")]
        [CityOperationInterceptor(InterceptionType.NoSecurity)]
        GetAuxDataIDsResult QueryAuxDataIDsPost(string mapServerName, string LayerId, Stream stream);

        /// <summary>
        /// 通过指定的表名字获取某一份属性表的数据（返回完整JSON格式）
        /// </summary>
        /// <param name="mapServerName">辅助地图服务名（范例:san_ShiJieZhuanTiTu）（必选参数）e</param>
        /// <param name="layerId">图层ID(范例:6-名人)（必选参数）</param>
        /// <param name="OIDs">待获取的记录OID范围标记(范例:1,2,3)</param>
        /// <param name="TableName">属性表名字(范例:0)</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/AuxDataServer/{layerId}/QueryAuxTableData?TableName={TableName}&OIDs={OIDs}")]
        [CityOperationInterceptor(InterceptionType.NoSecurity)]
        GetAuxDataResult QueryAuxTableData(string mapServerName, string LayerId, string TableName, string OIDs);

        /// <summary>
        /// POST twin of QueryAuxTableData, returning the same GetAuxDataResult. The URI gives only
        /// mapServerName and LayerId, and LayerId is matched to {layerId} ignoring case. The
        /// TableName and OIDs of the GET form can only come from the body. The body stream is
        /// read-once and owned by the WCF request, so the implementation must finish reading it
        /// before returning. WCF keys dispatch on path plus method, so this form and the GET form
        /// never collide.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method="POST",UriTemplate = "{mapServerName}/AuxDataServer/{layerId}/QueryAuxTableData")]
        [CityOperationInterceptor(InterceptionType.NoSecurity)]
        GetAuxDataResult QueryAuxTableDataPost(string mapServerName, string LayerId, Stream stream);

        /// <summary>
        /// POST-only route with no GET twin, so a GET to this path is refused by WCF as
        /// method-not-allowed. Its literal segment differs from ExportAuxTableData, so neither
        /// route can capture the other's requests. It returns GetAuxDataResult, the type of the
        /// GetAuxTableData and QueryAuxTableData families. It does not return the ExportResult of
        /// ExportAuxTableDataPost, so a client moving between the two export routes receives a
        /// different response shape. Apart from mapServerName and LayerId, all input must come from
        /// the body stream.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method="POST",UriTemplate = "{mapServerName}/AuxDataServer/{layerId}/ExportAuxTableDataNew")]
        [CityOperationInterceptor(InterceptionType.NoSecurity)]
        GetAuxDataResult ExportAuxTableDataNew(string mapServerName, string LayerId, Stream stream);
    }
}
