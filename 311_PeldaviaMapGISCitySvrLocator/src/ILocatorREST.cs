using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer;
using System.IO;

namespace Peldavia.MapGISCitySvr.Locator
{
    /// <summary>
    /// 地址定位
    /// </summary>
    [ServiceContract(Namespace = "http://www.citysvr.example/civ")]
    public interface ILocatorREST
    {
        /// <summary>
        /// 基于MapGIS地址定位
        /// </summary>
        /// <param name="ServerName">发布名</param>
        /// <param name="keyfield">关键字查询</param>
        /// <param name="outfield">输出字段</param>
        /// <param name="userid">多用户字符串</param>
        /// <param name="type">分词类型</param>
        /// <param name="f">返回值类型</param>
        /// <param name="paging">（可选）分页字符串</param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.CityAop)]
        [WebGet(UriTemplate = "{ServerName}/GeocodeServer/findAddressCandidates?KeyField={keyfield}&outFields={outfield}&UserId={userid}&paging={paging}&type={type}&f={f}")]
        ListCandidate Locator_mapgis(string ServerName, string keyfield, string outfield, string userid,string type,ExportEnum f,string paging);

        /// <summary>
        /// 基于MapGIS地址定位
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="keyfield"></param>
        /// <param name="outfield"></param>
        /// <param name="userid"></param>
        /// <param name="type"></param>
        /// <param name="f"></param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.CityAop)]
        [WebGet(UriTemplate = "{ServerName}/GeoCodeServer/findAddressCandidatesByFile?KeyField={keyfield}&outFields={outfield}&UserId={userid}&type={type}&f={f}")]
        FindCandidateByFile Locator_mapgisByFile(string ServerName, string keyfield, string outfield, string userid, string type, ExportEnum f);

        /// <summary>
        /// 基于MapGIS与定位联想
        /// </summary>
        /// <param name="ServerName">发布名</param>
        /// <param name="keyfield">关键字查询</param>
        /// <param name="locationfield">已知分词信息</param>
        /// <param name="userid">用户IＤ</param>
        /// <param name="type">搜索分支</param>
        /// <param name="f">返回值类型</param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.CityAop)]
        [WebGet(UriTemplate = "{ServerName}/GeocodeServer/tipCandidates?KeyField={keyfield}&locationFields={locationfield}&UserId={userid}&type={type}&f={f}")]
        TipCandidate Locator_tip(string ServerName, string keyfield, string locationfield, string userid, string type, ExportEnum f);

        /// <summary>
        /// 地址联想
        /// </summary>
        /// <param name="ServerName">发布名</param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.CityAop)]
        [WebGet(UriTemplate = "{ServerName}/GeocodeServer/tipAllCandidates")]
        ListAddress Locator_tipall(string ServerName);

        /// <summary>
        /// 热区管理功能
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="operation">操作类型，可选为query,add,delete,edit</param>
        /// <param name="geomtry">JSON字符串。热区几何对象</param>
        /// <param name="geomtrytype">几何对象类型，可选为point、polyline、polygon</param>
        /// <param name="hotName">用于增加时自定义的热区名称</param>
        /// <param name="hotExt">非必选，若分类为快速询问，则必须在此参数输入所查询的表名</param>
        /// <param name="inSR">输入参数范围:wkid</param>
        /// <param name="outSR">输出参数范围:wkid</param>
        /// <param name="ftype">热区的类型，可选为quick、citygeo、anno</param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.CityAop)]
        [WebGet(UriTemplate = "{mapServerName}/GeocodeServer/hotarea?operation={operation}&geomtry={geomtry}&geomtrytype={geomtrytype}&hotName={hotName}&hotExt={hotExt}&inSR={inSR}&outSR={outSR}&ftype={ftype}")]
        HotArea HotArea(string mapServerName, string operation, string geomtry, string geomtrytype, string hotName, string hotExt, int inSR, int outSR, string ftype);

        /// <summary>
        /// 列出所有的热区
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.CityAop)]
        [WebGet(UriTemplate = "{mapServerName}/GeocodeServer/allhotareas")]
        HotArea[] AllHotArea(string mapServerName);

        /// <summary>
        /// 查询定位指示线
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="locLinKey">查询条件,SQL语句片段，如果为空表示查询表中所有的定位指示线记录</param>
        /// <returns>查询到的目标要素－－－>Candidate[]</returns>
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.CityAop)]
        [WebGet(UriTemplate = "{mapServerName}/GeocodeServer/QueryLocLin?locLinKey={locLinKey}")]
        ListCandidate QueryLocLin(string mapServerName, string locLinKey);

        /// <summary>
        /// 增加定位指示线记录
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="locName">一：主级定位名．如果不控制定位层次，则将一级定位层等同于二级定位层，这样的定位层次比较单一，如果后续还有其他定位范围的补充，定位层会自动变为三级定位场景</param>
        /// <param name="geometry">定位指示线图元Json字符串(简单要素)<![LDP[{"geoType":3,"pts"[{"y":2031156.5,"x":191616.26},...]}]]></param>
        /// <returns>增加定位指示线操作结果</returns>
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.CityAop)]
        [WebGet(UriTemplate = "{mapServerName}/GeocodeServer/AddLocLinOper?locName={locName}&geometry={geometry}")]
        OperResult AddLocLinOper(string mapServerName, string locName, string geometry);

        /// <summary>
        /// 巡查区与定位指示线表的拓扑功能操作
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <returns>定位点拓扑操作结果</returns>
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.CityAop)]
        [WebGet(UriTemplate = "{mapServerName}/GeocodeServer/PatrolAreaToLocLinOper")]
        OperResult PatrolAreaToLocLinOper(string mapServerName);

        /// <summary>
        /// 增加定位指示线记录分装数据
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="stream">定位名与定位指示线图元Json字符串(简单要素)</param>
        /// <returns>增加定位指示线操作结果</returns>
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.CityAop)]
        [WebInvoke(Method = "POST", UriTemplate = "{mapServerName}/GeocodeServer/AddLocLinOper")]
        OperResult AddLocLinOperPost(string mapServerName, Stream stream);

        /// <summary>
        /// 根据主键删除定位指示线
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="OIDList">定位指示线编辑ＩＤ列表用“，”分开</param>
        /// <returns>删除定位指示线操作结果</returns>
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.CityAop)]
        [WebGet(UriTemplate = "{mapServerName}/GeocodeServer/DelLocLinOper?OIDList={OIDList}")]
        OperResult DelLocLinOper(string mapServerName, string OIDList);

        /// <summary>
        /// 编辑定位指示线表的属性字段
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="OID">编辑ID</param>
        /// <param name="level">定位指示线类型</param>
        /// <param name="firstLoc">一级定位字段</param>
        /// <param name="secondLoc">二级定位字段</param>
        /// <param name="thirdLoc">三级定位字段</param>
        /// <param name="fourthLoc">四级定位字段</param>
        /// <returns>属性编辑操作结果</returns>
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.CityAop)]
        [WebGet(UriTemplate = "{mapServerName}/GeocodeServer/EditLocLinAttOper?OID={OID}&level={level}&firstLoc={firstLoc}&secondLoc={secondLoc}&thirdLoc={thirdLoc}&fourthLoc={fourthLoc}")]
        OperResult EditLocLinAttOper(string mapServerName, string OID, string level, string firstLoc, string secondLoc, string thirdLoc, string fourthLoc);

        /// <summary>
        /// 编辑定位指示线表的几何字段
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="OID">编辑ID</param>
        /// <param name="geometry">新的几何要素json字符串</param>
        /// <returns>几何编辑操作结果</returns>
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.CityAop)]
        [WebGet(UriTemplate = "{mapServerName}/GeocodeServer/EditLocLinGeoOper?OID={OID}&geometry={geometry}")]
        OperResult EditLocLinGeoOper(string mapServerName, string OID, string geometry);

        /// <summary>
        /// 编辑定位指示线表的几何字段分装函数
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="stream">新的几何要素json</param>
        /// <returns>几何编辑操作结果</returns>
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.CityAop)]
        [WebInvoke(Method = "POST", UriTemplate = "{mapServerName}/GeocodeServer/EditLocLinGeoOper")]
        OperResult EditLocLinGeoOperPost(string mapServerName, Stream stream);

        /// <summary>
        /// 根据位置差异量移动定位指示线图元
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="OIDList">定位指示线ID列表，ID之间用“，”分开</param>
        /// <param name="dx">x位置差异量</param>
        /// <param name="dy">y位置差异量</param>
        /// <returns>移动定位指示线机械图元操作结果</returns>
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.CityAop)]
        [WebGet(UriTemplate = "{mapServerName}/GeocodeServer/MoveLocLinOper?OIDList={OIDList}&dx={dx}&dy={dy}")]
        OperResult MoveLocLinOper(string mapServerName, string OIDList, double dx, double dy);

        /// <summary>
        /// 基于MapGIS地址定位
        /// </summary>
        /// <param name="mapServerName">发布名</param>
        /// <param name="keyfield">关键字查询</param>
        /// <param name="paging">（可选）分页字符串</param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.CityAop)]
        [WebGet(UriTemplate = "{mapServerName}/GeocodeServer/Locator_LordaZo?keyfield={keyfield}&paging={paging}")]
        ListCandidate Locator_LordaZo(string mapServerName, string keyfield, string paging);

        /// <summary>
        /// 基于谷歌地址定位
        /// </summary>
        /// <param name="mapServerName">发布名</param>
        /// <param name="location">参考坐标</param>
        /// <param name="name">类别关键字</param>
        /// <param name="radius">位置点向四周查找的半径距离，单位米</param>
        /// <param name="method">返回值类型</param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.CityAop)]
        [WebGet(UriTemplate = "{mapServerName}/GeocodeServer/findAddressByRadius?location={location}&name={name}&radius={radius}&method={method}")]
        GoogleLocResult Locator_Google(string mapServerName, string location, string name, double radius, string method);

        /// <summary>
        /// 基于百度地址定位
        /// </summary>
        /// <param name="mapServerName">发布名</param>
        /// <param name="keyWord">查询关键字</param>
        /// <param name="region">参考坐标</param>
        /// <param name="pageSize">每页显示数量</param>
        /// <param name="pageNum">显示第几页</param>
        /// <param name="v">接口版本号</param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.CityAop)]
        [WebGet(UriTemplate = "{mapServerName}/GeocodeServer/Locator_Baidu?keyWord={keyWord}&region={region}&pageSize={pageSize}&pageNum={pageNum}&v={v}")]
        BaiduPlaceLocResult Locator_BaiduV2(string mapServerName, string keyWord, string region, int pageSize, int pageNum, string v);

        /// <summary>
        /// 获取路口中心坐标
        /// </summary>
        /// <param name="mapServerName">发布名</param>
        /// <param name="firstRoadName">地址1</param>
        /// <param name="secondRoadName">地址2</param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.CityAop)]
        [WebGet(UriTemplate = "{mapServerName}/GeocodeServer/GetRoadCrossPos?firstRoadName={firstRoadName}&secondRoadName={secondRoadName}")]
        RoadCrossPos GetRoadCrossPos(string mapServerName, string firstRoadName, string secondRoadName);

        /// <summary>
        /// 基于MapGIS特殊位置查询的表名及信息返回
        /// </summary>
        /// <param name="mapServerName">发布名</param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.CityAop)]
        [WebGet(UriTemplate = "{mapServerName}/GeocodeServer/QuerySpecialPlaceTableInfo")]
        SpecialPlaceResult QuerySpecialPlaceTableInfo(string mapServerName);

        /// <summary>
        /// 基于MapGIS特殊位置的增加、删除、编辑的操作
        /// </summary>
        /// <param name="mapServerName">发布名</param>
        /// <param name="fields">插入字段，多字段，分割</param>
        /// <param name="values">插入字段对应值，多字段，分割</param>
        /// <param name="operType">操作类型（add增加；edit编辑；del删除）</param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.CityAop)]
        [WebGet(UriTemplate = "{mapServerName}/GeocodeServer/SpecialPlaceOper?fields={fields}&values={values}&operType={operType}")]
        SpecialPlaceResult SpecialPlaceOper(string mapServerName, string fields, string values, string operType);

        /// <summary>
        /// 基于MapGIS特殊位置的查询
        /// </summary>
        /// <param name="mapServerName">发布名</param>
        /// <param name="key">特殊位置名查询Like，空表示所有</param>
        /// <returns></returns>
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.CityAop)]
        [WebGet(UriTemplate = "{mapServerName}/GeocodeServer/QuerySpecialPlace?key={key}")]
        SpecialPlaceResult QuerySpecialPlace(string mapServerName, string key);

        /// <summary>
        /// 基于批量地址定位
        /// </summary>
        /// <param name="stream">批量地址信息</param>
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.CityAop)]
        [WebInvoke(Method = "POST", UriTemplate = "PointTipsOper")]
        PointTipsResult PointTipsOper(Stream stream);

        /// <summary>
        /// 基于批量地址定位
        /// </summary>
        /// <param name="address">地址所在字段</param>
        /// <param name="description">地址描述所在字段</param>
        /// <param name="reporter">上报人字段</param>
        /// <param name="extent">查询范围JSON字符串</param>
        /// <param name="showAll">1 为显示全部，2为显示最匹配记录</param>
        /// <param name="stations">换算标准点集合（四层结构）的JSON字符串，为了进行大比例尺插标，需按照所需换算路线的前后顺序传入,传入时为批量的组合数组，一组认为路线上的一个点的标准值，一条线路上有两个及以上个点构成。JSON字符串示例：[[{ Mile:"10.0km",Side:1,X:182508.34,Y:2030603.95},{Mile:"10.2km",Side:1,X:183508.34,Y:2030603.95}],[],[]...]　　（必选）&gt;</param>
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.CityAop)]
        [WebGet(UriTemplate = "GetPointTips?address={address}&description={description}&reporter={reporter}&extent={extent}&showAll={showAll}&stations={stations}")]
        PointTipsResult GetPointTips(string address, string description, string reporter, string extent, string showAll, string stations);

        /// <summary>
        /// 基于批量地址定位(POST方式)
        /// </summary>
        /// <param name="stream">参数信息{Addresses：[{Address:”XX省XX市”,Description：”XX省XX市XX镇XX村”,Reporter:”XX”},{…}]，extent:””｝</param>
        /// ５１００　拓扑错误 5105 要素不在查找范围　5200 查找失败　5300　找到多个结果
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.CityAop)]
        [WebInvoke(Method = "POST", UriTemplate = "PointTipsOper2")]
        PointTipsResult PointTipsOper2(Stream stream);

        /// <summary>
        /// 基于批量地址定位2
        /// </summary>
        /// <param name="address">地址所在字段</param>
        /// <param name="description">地址描述所在字段</param>
        /// <param name="reporter">上报人字段</param>
        /// <param name="extent">JSON字符串格式，范围如：{"xmin":113.05880801700001, "xmax":114.438579829, "ymin":22.094356457,  "ymax":23.130682626999999, "scale":2400000, "center":{"x":113.74870, "y":22.61250 }} （必选）</param>
        /// <param name="showAll">1 为显示全部，2为显示最匹配记录</param>
        /// <param name="tableName">换算标准点表名(为空时将不进行精确换算)</param>
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.CityAop)]
        [WebGet(UriTemplate = "GetPointTips2?address={address}&description={description}&reporter={reporter}&extent={extent}&showAll={showAll}&tableName={tableName}")]
        PointTipsResult GetPointTips2(string address, string description, string reporter, string extent, string showAll, string tableName);
    }
}
