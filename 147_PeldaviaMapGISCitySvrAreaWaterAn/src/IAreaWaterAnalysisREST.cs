/*
 * Declares the WCF web contract for the area water analysis as two GET operations. In both URI
 * templates the map server name is the first path segment and every other input comes from the
 * query string. WCF binds each placeholder to the parameter of the same name and converts flowDir
 * to int, so a non-numeric flowDir fails before the method runs. AreaWaterAnalysisREST implements
 * both operations. Each operation is marked with CityOperationInterceptorAttribute using
 * InterceptionType.Authentication.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.AreaWaterAnalysis
{
	/// <summary>
	/// The Namespace set here replaces the default contract namespace in the service's metadata.
	/// </summary>
	[ServiceContract(Namespace="http://citysvr.example/civ")]
    public interface IAreaWaterAnalysisREST
    {
        /// <summary>
        /// 获得下级图层在分析图层上范围的地图文档
        /// </summary>
        /// <param name="mapServerName">地图文档名</param>
        /// <param name="layers">地图文档下起始分析图层编号</param>
        /// <param name="OIDs">地图文档下起始分析图层内点或线要素OID</param>
        /// <param name="tarLayers">在地图文档下可选的分析目标图层编号</param>
        /// <param name="flowDir">分析方式（算法）</param>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/AreaWaterAnalysis/Getsublist?layers={layers}&OIDs={OIDs}&tarLayers={tarLayers}&flowDir={flowDir}")]
        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
		AWAnalysisSublist_Out Getsublist(string mapServerName,string layers, string OIDs, string tarLayers, int flowDir);

		/// <summary>
		/// 通过各字段之间算术运算（求和与作差）得到结果
		/// </summary>
		/// <param name="mapServerName">地图文档名</param>
		/// <param name="sumLayerIDs">待汇总字段所在图层编号</param>
		/// <param name="sumOIDs">待汇总字段所在图层OID编号</param>
		/// <param name="sumFlds">待汇总字段名及别名</param>
		/// <param name="subLayerIDs">待被减字段所在图层编号</param>
		/// <param name="subOIDs">待被减字段所在图层OID编号</param>
		/// <param name="subFlds">待被减字段名及别名</param>
		/// <param name="CalcType">数值运算类型。（0：求和； 1：作差）</param>
		/// <param name="f">返回结果格式（仅限json）</param>
		[OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/AreaWaterAnalysis/Calc?" +
            "sumLayerIDs={sumLayerIDs}" +
            "&sumOIDs={sumOIDs}" +
            "&sumFlds={sumFlds}" +
            "&subLayerIDs={subLayerIDs}" +
            "&subOIDs={subOIDs}" +
            "&subFlds={subFlds}" +
            "&CalcType={CalcType}" +
            "&f={f}")]
        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
		AWAnalysisCalc_Out AWACalculate(string mapServerName,
			string sumLayerIDs, string sumOIDs,
			string sumFlds, string subLayerIDs,
			string subOIDs, string subFlds,
			string CalcType, string f);
    }
}
