using System;
using System.ServiceModel;
using System.Web;

using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.PipeAccident
{
    /// <summary>
    /// 爆管(关阀)服务工厂接口
    /// </summary>
    public interface IPipeAccidentFactory : IServiceFactory, ICloneable
    {
        /// <summary>
        /// 爆管（关阀）搜索（主要用于独立运行部署服务）
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        AccidentResult _AccidentSearch(PipeAccientInfo info);

        /// <summary>
        /// 爆管（关阀）搜索新接口（增值信息收集器接口整合）
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        AccidentResultNew _AccidentSearchNew(PipeAccientInfo info);

        /// <summary>
        /// 爆管（关阀）搜索新接口（城运接口）
        /// </summary>
        /// <param name="info"></param>
        /// <param name="openValves"></param>
        /// <param name="closeValves"></param>
        /// <param name="IsOpenFlg"></param>
        /// <returns></returns>
        AccidentResultNew _AccidentSearchSX(PipeAccientInfo info, string openValves, string closeValves,
            int IsOpenFlg, string barrier);

        /// <summary>
        /// 燃气爆管（关阀）搜索（主要用于独立运行部署服务）
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        AccidentForGasResultHF _AccidentSearchForGas(PipeGasAccInfo info);

        /// <summary>
        /// 燃气爆管（关阀）搜索新接口2（增值信息收集器接口整合）
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        AccidentForGasResult _AccidentSearchForGas2(PipeGasAccInfo info);

        /// <summary>
        /// 生成爆管直单
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        AccReportResult _AccReport(string mapServerName, string guid, string datetime, 
            string userid, string point, string addiinfo, string type, ExportEnum f);

        /// <summary>
        /// 向数据中心发送爆管结果
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="sendStr"></param>
        /// <param name="sendText"></param>
        /// <returns></returns>
        Rnt _SendAccidentResult(string mapServerName, string sendStr, string sendText);
        
        /// <summary>
        /// 由数据中心查询爆管结果
        /// </summary>
        /// <returns></returns>
        QueryAccResult _queryAccidentResult(string mapServerName, string startTime, string endTime);

        /// <summary>
        /// 根据设备id查询相关的用户id
        /// </summary>
        /// <param name="MapServerName"></param>
        /// <param name="AuxTableName"></param>
        /// <param name="LayerID"></param>
        /// <param name="IDs"></param>
        /// <returns></returns>
        SXUserIdsResult _QueryUserIdsByDevIds(string MapServerName, string AuxTableName, string LayerID, string IDs);

        /// <summary>
        /// 根据用户id查询相关的详细信息
        /// </summary>
        /// <param name="MapServerName"></param>
        /// <param name="AuxTableName"></param>
        /// <param name="LayerID"></param>
        /// <param name="IDs"></param>
        /// <returns></returns>
        SXUserInfosResult _QueryUserInfoByUserIds(string MapServerName, string AuxTableName, string LayerID, string IDs, string Fields, int ExportFlag);
    }
}
