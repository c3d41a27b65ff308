/*
 * Exposes the pipe-burst analysis, notification and valve or user query operations as thin REST
 * entry points over the inherited PipeAccidentService. Each plain method receives its values as
 * parameters. Each Post variant reads a UTF-8 form body, decodes every field with
 * Uri.UnescapeDataString and puts "" or 0 in place of absent keys. The search methods first pass
 * the input geometry and the limit polygon through LimitTool.AreaLimitToGeo, whose out values
 * overwrite geometryType and geometry. They then pack everything into a PipeAccientInfo or
 * PipeGasAccInfo and return the result of the matching underscore method of the base class. The
 * class itself keeps no state between calls.
 */
using System;
using System.Text;
using System.IO;
using System.Web;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Map;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Newtonsoft.Json.Linq;
using System.Xml.Serialization;
using System.Collections.Specialized;
using Peldavia.MapGISCitySvr.PipeAccident.Models;
using Peldavia.MapGISCitySvr.Lawer.Base.TableStructure;
using System.Drawing;
using System.Drawing.Drawing2D;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.XSSF.UserModel;

namespace Peldavia.MapGISCitySvr.PipeAccident
{
    /// <summary>
    /// ConcurrencyMode.Multiple lets WCF dispatch several requests into one service instance at the
    /// same time without locking, so anything the base class keeps on the instance can be reached
    /// by parallel calls. The compatibility attribute lets the service start whether or not ASP.NET
    /// compatibility mode is switched on.
    /// </summary>
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]//省略WCF里面配置并发模式
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class PipeAccidentREST : PipeAccidentService, IPipeAccidentREST
    {
        /// <summary>
        /// 爆管分析
        /// </summary>
        /// <param name="barco"></param>
        /// <returns></returns>
        public AccidentResult AccidentSearch(string mapServerName, string layers,
            string geometryType, string geometry, string valveNods, string f, int inSR, int outSR, string imageDisplay,
            string mapExtent, int tolerance, string isexactAcc, string limitPolygon, string limitType, int limitSR)
        {
            // This must run before the info object is built, because the out arguments replace
            // geometryType and geometry and the constructor reads the replaced values.
            LimitTool.AreaLimitToGeo(geometryType, geometry, inSR, limitType, limitPolygon, limitSR, out geometryType, out geometry);
            // The map name is lowercased before it reaches the base method, so a null
            // mapServerName throws NullReferenceException here rather than in the analysis.
            PipeAccientInfo barco = new PipeAccientInfo(mapServerName.ToLower(),layers, geometryType, geometry, valveNods, 
                f, inSR, outSR, imageDisplay,mapExtent, tolerance,isexactAcc);
            return _AccidentSearch(barco);
        }

        /// <summary>
        /// 爆管分析
        /// </summary>
        /// <param name="barco"></param>
        /// <returns></returns>
        public AccidentResult AccidentSearchPost(string mapServerName, System.IO.Stream stream)
        {
            // The whole body is read as UTF-8 text and split into name/value pairs. Keys missing
            // from that collection return null, which the checks below turn into defaults.
            NameValueCollection form = Tools.FillFromString(new StreamReader(stream, System.Text.Encoding.UTF8).ReadToEnd());

            // The body field is named layers but is held as visibleLayers. Each present value is
            // percent-decoded, so "1%2C2" becomes "1,2"; a plus sign is not turned into a space by
            // UnescapeDataString.
            string visibleLayers = form["layers"] != null ? System.Uri.UnescapeDataString(form["layers"].ToString()) : "";
            String geometryType = form["geometryType"] != null ? System.Uri.UnescapeDataString(form["geometryType"].ToString()) : "";
            string geometry = form["geometry"] != null ? System.Uri.UnescapeDataString(form["geometry"].ToString()) : "";
            string valveNods = form["valveNods"] != null ? System.Uri.UnescapeDataString(form["valveNods"].ToString()) : "";
            string f = form["f"] != null ? System.Uri.UnescapeDataString(form["f"].ToString()) : "";
            // A missing key gives 0, but a key that is present with an empty or non-numeric value
            // makes Convert.ToInt32 throw FormatException. A value above int.MaxValue throws
            // OverflowException.
            int inSR = form["inSR"] != null ? Convert.ToInt32(System.Uri.UnescapeDataString(form["inSR"].ToString())) : 0;
            int outSR = form["outSR"] != null ? Convert.ToInt32(System.Uri.UnescapeDataString(form["outSR"].ToString())) : 0;
            string imageDisplay = form["imageDisplay"] != null ? System.Uri.UnescapeDataString(form["imageDisplay"].ToString()) : "";
            string mapExtent = form["mapExtent"] != null ? System.Uri.UnescapeDataString(form["mapExtent"].ToString()) : "";
            int tolerance = form["tolerance"] != null ? Convert.ToInt32(System.Uri.UnescapeDataString(form["tolerance"].ToString())) : 0;
            // A missing isexactAcc becomes "", which PipeAccientInfo reads as false.
            string isexactAcc = form["isexactAcc"] != null ? System.Uri.UnescapeDataString(form["isexactAcc"].ToString()) : "";

            // Absent limit fields become "" and 0, and are passed to AreaLimitToGeo just as the
            // GET method passes its own values.
            string limitPolygon = form["limitPolygon"] != null ? System.Uri.UnescapeDataString(form["limitPolygon"].ToString()) : "";
            string limitType = form["limitType"] != null ? System.Uri.UnescapeDataString(form["limitType"].ToString()) : "";
            int limitSR = form["limitSR"] != null ? Convert.ToInt32(System.Uri.UnescapeDataString(form["limitSR"].ToString())) : 0;

            // Same order as the GET method: the limit step rewrites the geometry, and then the
            // info object is packed from the rewritten values.
            LimitTool.AreaLimitToGeo(geometryType, geometry, inSR, limitType, limitPolygon, limitSR, out geometryType, out geometry);
            PipeAccientInfo barco = new PipeAccientInfo(mapServerName.ToLower(),visibleLayers, geometryType, geometry, valveNods, 
                f, inSR, outSR, imageDisplay, mapExtent, tolerance,isexactAcc);
            return _AccidentSearch(barco);
        }

        /// <summary>
        /// 爆管分析(new)
        /// </summary>
        /// <param name="barco"></param>
        /// <returns></returns>
        public AccidentResultNew AccidentSearchNew(string mapServerName, string layers,
            string geometryType, string geometry, string valveNods, string f, int inSR, int outSR, string imageDisplay,
            string mapExtent, int tolerance, string isexactAcc, string limitPolygon, string limitType, int limitSR)
        {
            // Input handling matches AccidentSearch, but the base method returns
            // AccidentResultNew, whose members are strings plus an IsSuccess flag.
            LimitTool.AreaLimitToGeo(geometryType, geometry, inSR, limitType, limitPolygon, limitSR, out geometryType, out geometry);
            PipeAccientInfo barco = new PipeAccientInfo(mapServerName.ToLower(), layers, geometryType, geometry, valveNods,
                f, inSR, outSR, imageDisplay, mapExtent, tolerance, isexactAcc);
            return _AccidentSearchNew(barco);
        }

        /// <summary>
        /// 爆管分析(new)
        /// </summary>
        /// <param name="barco"></param>
        /// <returns></returns>
        public AccidentResultNew AccidentSearchSX(string mapServerName, string layers,
            string geometryType, string geometry, string valveNods, string f, int inSR, int outSR, string imageDisplay,
            string mapExtent, int tolerance, string isexactAcc, string limitPolygon, string limitType, int limitSR, string openValves, string closeValves, int IsOpenFlg, string barrier)
        {
            LimitTool.AreaLimitToGeo(geometryType, geometry, inSR, limitType, limitPolygon, limitSR, out geometryType, out geometry);
            PipeAccientInfo barco = new PipeAccientInfo(mapServerName.ToLower(), layers, geometryType, geometry, valveNods,
                f, inSR, outSR, imageDisplay, mapExtent, tolerance, isexactAcc);

            // openValves, closeValves, IsOpenFlg and barrier are not stored in the info object.
            // They go unchanged as separate arguments to the base method.
            return _AccidentSearchSX(barco, openValves, closeValves, IsOpenFlg, barrier);
        }

        /// <summary>
        /// 爆管分析（燃气） 调压路由
        /// </summary>
        /// <param name="barco"></param>
        /// <returns></returns>
        public AccidentForGasResultHF AccidentSearchForGas(string mapServerName, string layers,
            string geometryType, string geometry, string valveNods, string f, int bIsExport,  int inSR, int outSR, string imageDisplay,
            string mapExtent, int tolerance, string limitPolygon, string limitType, int limitSR)
        {
            LimitTool.AreaLimitToGeo(geometryType, geometry, inSR, limitType, limitPolygon, limitSR, out geometryType, out geometry);
            // The gas search uses PipeGasAccInfo, which has no exact-analysis flag. It carries the
            // caller's bIsExport value instead.
            PipeGasAccInfo barco = new PipeGasAccInfo(mapServerName.ToLower(), layers, geometryType, geometry, valveNods,
                f, bIsExport, inSR, outSR, imageDisplay, mapExtent, tolerance);

            return _AccidentSearchForGas(barco);
        }

        /// <summary>
        /// 爆管分析（燃气） 调压站路由修改
        /// </summary>
        /// <param name="barco"></param>
        /// <returns></returns>
        public AccidentForGasResult AccidentSearchForGas2(string mapServerName, string layers,
            string geometryType, string geometry, string valveNods, string f, int inSR, int outSR, string imageDisplay,
            string mapExtent, int tolerance, string limitPolygon, string limitType, int limitSR)
        {
            LimitTool.AreaLimitToGeo(geometryType, geometry, inSR, limitType, limitPolygon, limitSR, out geometryType, out geometry);
            // The export flag is fixed at 0 here, and the result type is the FindResult-based
            // AccidentForGasResult rather than the string-based HF one.
            PipeGasAccInfo barco = new PipeGasAccInfo(mapServerName.ToLower(), layers, geometryType, geometry, valveNods,
                f, 0, inSR, outSR, imageDisplay, mapExtent, tolerance);

            return _AccidentSearchForGas2(barco);
        }

        /// <summary>
        /// 爆管分析指定每次停水通报接口（区分性能）
        /// </summary>
        /// <param name="mapServerName">SDE地图名</param>
        /// <param name="guid">给定的标识</param>
        /// <param name="datetime">下达时间</param>
        /// <param name="userid">登录人ID</param>
        /// <param name="point">点位Json:{“Point”[{“x”:“”,“y”:“”},{“x”:“”,“y”:“”}]}</param>
        /// <param name="addiinfo">其它信息Json</param>
        /// <param name="type">0:异常阀门，1：设备异常，2：采集</param>
        /// 
        /// <param name="f">返回结果类型</param>
        /// <returns></returns>
        public AccReportResult AccReport(string mapServerName, string guid, string datetime, string userid, string point,
            string addiinfo, string type, ExportEnum f)
        {
            // Only the map name is lowercased. guid, datetime, userid, point, addiinfo and type go
            // through as the raw strings received.
            return _AccReport(mapServerName.ToLower(), guid, datetime, userid, point, addiinfo, type, f);
        }

        /// <summary>
        /// 压办阀门信息存储
        /// </summary>
        public Rnt SendAccidentResult(string mapServerName, string sendStr, string sendText)
        {
            // Unlike the analysis methods, this passes mapServerName in the case it was received.
            return _SendAccidentResult(mapServerName, sendStr, sendText);
        }

        /// <summary>
        /// 压办阀门信息存储
        /// </summary>
        public Rnt SendAccidentResultPost(string mapServerName, System.IO.Stream stream)
        {
            NameValueCollection form = Tools.FillFromString(new StreamReader(stream, System.Text.Encoding.UTF8).ReadToEnd());

            // Missing sendStr or sendText becomes "", so the base method never receives null for
            // these two from the POST route.
            string sendStr = form["sendStr"] != null ? System.Uri.UnescapeDataString(form["sendStr"].ToString()) : "";
            string sendText = form["sendText"] != null ? System.Uri.UnescapeDataString(form["sendText"].ToString()) : "";

            return _SendAccidentResult(mapServerName,sendStr,sendText);
        }

        /// <summary>
        /// 执行压办的查询操作*** 
        ///（与接口runMapGISSteward类似，但是返回的类型变化，这个接口给压办调用）
        ///此接口注意与得到压办下达的任务操作的 接口（http://127.0.0.1:8163/PublicSvr/rest/services/Service.svc/getSearchByUID）区分
        /// </summary>
        public QueryAccResult queryAccidentResult(string mapServerName, string startTime, string endTime)
        {
            // startTime and endTime are forwarded as strings, and the map name is not lowercased.
            return _queryAccidentResult(mapServerName, startTime,endTime);
        }

        /// <summary>
        /// 功能：根据付属表内的设备ID（阀门ID）查询受此阀门影响的用户ID
        /// </summary>
        /// <param name="MapServerName">地图名称</param>
        /// <param name="AuxTableName">付属表名称</param>
        /// <param name="LayerID">付属表关联层ID</param>
        /// <param name="IDs">查询的设备ID组合（格式：【ID1,ID2,ID3】）</param>
        /// <returns>用户ID(用户ID之间用“,”分开)</returns>
        public SXUserIdsResult QueryUserIdsByDevIds(string MapServerName, string AuxTableName, string LayerID,string IDs)
        {
            // IDs stays one comma-joined string; no splitting or checking happens at this level.
            return _QueryUserIdsByDevIds(MapServerName, AuxTableName, LayerID,IDs);
        }
        /// <summary>
        /// 功能：根据付属表内的设备ID（阀门ID）查询受此阀门影响的用户ID(Post)
        /// </summary>
        /// <param name="MapServerName">地图名称</param>
        /// <param name="AuxTableName">付属表名称</param>
        /// <param name="LayerID">付属表关联层ID</param>
        /// <param name="IDs">查询的设备ID组合（格式：【ID1,ID2,ID3】）</param>
        /// <returns>用户ID(用户ID之间用“,”分开)</returns>
        public SXUserIdsResult QueryUserIdsByDevIdsPost(string MapServerName, System.IO.Stream stream)
        {
            NameValueCollection form = Tools.FillFromString(new StreamReader(stream, System.Text.Encoding.UTF8).ReadToEnd());

            // MapServerName comes from the route parameter, not from the body; only the table,
            // layer and ID fields are read from the form.
            string AuxTableName = form["AuxTableName"] != null ? System.Uri.UnescapeDataString(form["AuxTableName"].ToString()) : "";
            string LayerID = form["LayerID"] != null ? System.Uri.UnescapeDataString(form["LayerID"].ToString()) : "";
            string IDs = form["IDs"] != null ? System.Uri.UnescapeDataString(form["IDs"].ToString()) : "";

            return _QueryUserIdsByDevIds(MapServerName, AuxTableName, LayerID,IDs);
        }

        /// <summary>
        /// 功能：根据受影响的用户ID查询用户的信息
        /// </summary>
        /// <param name="MapServerName">地图名称</param>
        /// <param name="AuxTableName">付属表名称</param>
        /// <param name="LayerID">付属表关联层ID</param>
        /// <param name="IDs">查询的用户ID组合（格式：【ID1,ID2,ID3】）</param>
        /// <param name="Fields">需要导出的用户字段</param>
        /// <param name="ExportFlag">导出标记：0，导出受影响区域内的所有用户资料；1，不导出受影响区域内的所有用户资料</param>
        /// <returns>用户记录相关信息</returns>
        public SXUserInfosResult QueryUserInfoByUserIds(string MapServerName, string AuxTableName, string LayerID,
                                                string IDs, string Fields, int ExportFlag)
        {
            return _QueryUserInfoByUserIds(MapServerName, AuxTableName, LayerID,IDs, Fields, ExportFlag);
        }
        /// <summary>
        /// 功能：根据受影响的用户ID查询用户的信息(Post)
        /// </summary>
        /// <param name="MapServerName">地图名称</param>
        /// <param name="AuxTableName">付属表名称</param>
        /// <param name="LayerID">付属表关联层ID</param>
        /// <param name="IDs">查询的用户ID组合（格式：【ID1,ID2,ID3】）</param>
        /// <param name="Fields">需要导出的用户字段</param>
        /// <param name="ExportFlag">导出标记：0，导出受影响区域内的所有用户资料；1，不导出受影响区域内的所有用户资料</param>
        /// <returns>用户记录相关信息</returns>
        public SXUserInfosResult QueryUserInfoByUserIdsPost(string MapServerName, System.IO.Stream stream)
        {
            NameValueCollection form = Tools.FillFromString(new StreamReader(stream, System.Text.Encoding.UTF8).ReadToEnd());

            string AuxTableName = form["AuxTableName"] != null ? System.Uri.UnescapeDataString(form["AuxTableName"].ToString()) : "";
            string LayerID = form["LayerID"] != null ? System.Uri.UnescapeDataString(form["LayerID"].ToString()) : "";
            string IDs = form["IDs"] != null ? System.Uri.UnescapeDataString(form["IDs"].ToString()) : "";
            string Fields = form["Fields"] != null ? System.Uri.UnescapeDataString(form["Fields"].ToString()) : "";
            // A missing ExportFlag becomes 0, the value the documentation above describes as
            // exporting all users in the affected area.
            int ExportFlag = form["ExportFlag"] != null ? Convert.ToInt32(System.Uri.UnescapeDataString(form["ExportFlag"].ToString())) : 0;

            return _QueryUserInfoByUserIds(MapServerName, AuxTableName, LayerID, IDs, Fields, ExportFlag);
        }
    }
}
