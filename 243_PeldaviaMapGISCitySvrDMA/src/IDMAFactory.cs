using System;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Peldavia.MapGISCitySvr.DMA
{
    /// <summary>
    /// DMA服务方法集合
    /// </summary>
    [ServiceContract]
    public interface IDMAFactory : IServiceFactory, ICloneable
    {
        /// <summary>
        /// 绑定水表于某DMA区域
        /// </summary>
        /// <param name="areaNo">区域编号</param>
        /// <param name="areaLayerName">区域图层名</param>
        /// <param name="areaLevel">区域级别</param>
        /// <param name="meterLayerNames">水表图层名，业务图层名之间用半角逗号分隔（”,”）</param>
        /// <param name="meterNos">水表编号，水表编号之间用半角逗号分隔（”,”），与水表图层名一一对应</param>
        /// <returns>取值范围 {True | False}，True表示数据库更新成功，反之表示更新失败</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/bind_meter")]
        Rnt BindMeterToArea(string areaNo, string areaLayerName, string areaLevel, string meterLayerNames, string meterNos);

        /// <summary>
        /// 获取DMA配置
        /// </summary>
        /// <returns>返回区域等级，取值为字符串，不同级别之间用半角逗号分隔（”,”），以∑结尾</returns>
        /// <remarks>MDA是MapGIS district metered ares的缩写，为了系统中配置方便，将所有与DMA区域相关的表命名为MDA开头</remarks>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/get_dmaconf")]
        GetMDAConfResult GetMDAConf();

        /// <summary>
        /// 查询指定区域已绑定的水表
        /// </summary>
        /// <param name="areaLayerName">区域图层名</param>
        /// <param name="areaNo">区域编号</param>
        /// <returns>返回指定区域已绑定的水表信息（水表归属性层、编号）。取值格式：水表图层名1，水表编号1#水表图层名2，水表编号2#∑</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/query_binded_meters")]
        QuerySingleAreaBindedMetersResult QueryBindedMeters(string areaLayerName, string areaNo);

        /// <summary>
        /// 解绑区域与水表的关联关系
        /// </summary>
        /// <param name="areaLayerName">区域图层名</param>
        /// <param name="areaNo">区域编号</param>
        /// <param name="meterLayerName">水表业务图层名</param>
        /// <param name="meterNo">水表编码</param>
        /// <returns>取值范围 {True | False}，True表示数据库更新成功，反之表示更新失败</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/unbind_meter")]
        UnBindAreaMeterResult UnBindedMeter(string areaLayerName, string areaNo, string meterLayerName, string meterNo);

        /// <summary>
        /// 获取某业务图层下未与DMA区域绑定的水表
        /// </summary>
        /// <param name="meterLayerName">业务图层名</param>
        /// <param name="meterNos">水表编号列表，水表编号之间用半角逗号分隔（”,”）</param>
        /// <returns>返回未与DMA区域绑定的水表，格式为：水表编号1,水表编号2∑</returns>
        /// <remarks>为了方便添加水表与DMA绑定关系，需要对满足条件的水表编号过滤掉已绑定的水表编号，只有未绑定的水表编号才可添加成功</remarks>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/filter_unbinded_meter")]
        FilterUnBindedMeterResult FilterUnBindedMeter(string meterLayerName, string meterNos);

        /// <summary>
        /// 保存区域规则
        /// </summary>
        /// <param name="areaNo">区域编号</param>
        /// <param name="areaLayerName">区域图层名</param>
        /// <param name="ruleContent">规则内容，规则之间用半角逗号分隔（”,”）</param>
        /// <returns>取值范围 {True | False}，True表示数据库更新成功，反之表示更新失败</returns>
        /// <remarks>规则内容所用的符号都是字符串类型，之间的逻辑关系可以用半角逗号分隔（’,’），其子元素之间逻辑为交，其元素间逻辑为并</remarks>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/save_area_rules")]
        Rnt SaveAreaRules(string areaNo, string areaLayerName, string ruleContent);

        /// <summary>
        /// 查询客户属性
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="geometry">客户的几何信息</param>
        /// <param name="geometryType">客户的几何类型</param>
        /// <param name="inSR">几何参考坐标系，取值为esriSRUnitType枚举类型，esriSRUnit_Meter(9001)表示单位为米，esriSRUnit_Kilometer（9036)表示公里单位</param>
        /// <param name="where">查询条件表达式</param>
        /// <param name="layerName">查询数据所在的图层</param>
        /// <returns>CUSTID#NAME#ADDRESS#SHORT_ADDRESS#PROROOM_ID#SAFETY#ELECTYPE#IS_STOP  #EMAIL#文本#8#56#230#102#50#156#156#0#</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/query_userinfo")]
        QueryUserResult QueryUserInfo(string mapServerName, string geometry, string geometryType, int inSR, string where, string layerName);

        /// <summary>
        /// 查询DMA分区及其规则信息
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <returns>
        /// 表示查询分区操作状态信息，取值范围{True | False}。
        /// True表示成功，False表示失败。
        /// 分区及其规则信息，格式如下：
        /// [分区对象]{注册表编号}{空间几何信息}{分区编号}{父分区}{图层名}{图层要素序号}{规则内容}
        /// 空间几何信息，格式如下：
        /// {strType}[type编号]{个数}[strBody](x1,y1)(x2,y2)……
        /// 规则内容，格式如下：
        /// {规则规范}{规则类型}{处理}[设备阀][设备启]#[处理]#[表泄漏阀][]#[备注]#
        /// 不同分区及其规则信息之间用‘,’相隔。
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/query_areas_and_their_rules")]
        QueryAreasAndTheirRulesResult QueryAreasAndTheirRules(string mapServerName);

        /// <summary>
        /// 漏失分析
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="areaInfoList">分区编号与其父分区编号信息，主要待分析，未分析的分区。格式：分区编号$父分区编号,分区编号$父分区编号</param>
        /// <param name="handleValueInfo">已处理的漏失分析信息</param>
        /// <param name="ruleType">规则类型，polygon(分区)、line(管段)、point(设备)、session(会话表)</param>
        /// <param name="startDate">开始日期</param>
        /// <param name="endDate">结束日期</param>
        /// <param name="useHistoryResult">是否使用历史分析结果，取值范围{True | False}。True表示使用历史分析结果，反之True则表示只有当规则更改后才使用历史分析结果，False表示重新计算。</param>
        /// <returns>漏失分析结果</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/analysis_leakage")]
        AnalysisLeakageResults AnalysisLeakage(string mapServerName, string areaInfoList, string handleValueInfo, string ruleType, string startDate, string endDate, bool useHistoryResult);

        /// <summary>
        /// 单个区域漏失分析
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="areaLayerFlag">图层名称</param>
        /// <param name="areaFlag">要素序号</param>
        /// <param name="geometry">几何数组</param>
        /// <param name="geometryType">几何类型</param>
        /// <param name="inSR">几何参考坐标系</param>
        /// <param name="returnHistoryRsult">是否使用历史分析结果，取值范围{True | False}。当规则更改后才使用历史分析结果，True表示使用历史分析结果，反之表示重新计算。</param>
        /// <param name="level">分析程度，1直接分析，0或其它默认查找标志*RATIODB*</param>
        /// <param name="startDate">开始日期</param>
        /// <param name="endDate">结束日期</param>
        /// <param name="tempDMA">临时区域标识</param>
        /// <returns>DMA单个区域漏失分析结果</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/dma_single_area_analisis")]
        DmaSingleAreaAnalisisResult DmaSingleAreaAnalisis(string mapServerName, string areaLayerFlag, string areaFlag, string geometry, string geometryType, int inSR, bool returnHistoryRsult, string level, string startDate, string endDate, string tempDMA);

        /// <summary>
        /// 一层DMA分析
        /// </summary>
        /// <param name="startYear">开始日期年份</param>
        /// <param name="startMonth">开始日期月份</param>
        /// <param name="endYear">结束日期年份</param>
        /// <param name="endMonth">结束日期月份</param>
        /// <returns>DMA分析结果</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/query_onelevel_dma")]
        AnalysisLeakageResults QueryOnelevelDMA(string startYear, string startMonth, string endYear, string endMonth);

        /// <summary>
        /// 两层DMA分析
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="layerName">参数数据集或图层名称</param>
        /// <param name="layerID">要素OID，为-1时代表不要素查询，仅以数据集或图层查询</param>
        /// <param name="geometry">几何数组</param>
        /// <param name="geometryType">几何类型</param>
        /// <param name="InSR">几何参考坐标系</param>
        /// <param name="startYear">开始日期年份</param>
        /// <param name="startMonth">开始日期月份</param>
        /// <param name="endYear">结束日期年份</param>
        /// <param name="endMonth">结束日期月份</param>
        /// <returns>DMA分析结果</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/query_twolevel_dma")]
        AnalysisLeakageResults QueryTwoLevelDMA(string mapServerName, string layerName, string layerID, string geometry, string geometryType, string InSR, string startYear, string startMonth, string endYear, string endMonth);
    }
}
