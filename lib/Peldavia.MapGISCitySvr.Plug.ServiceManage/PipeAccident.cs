using System;
using System.ServiceModel;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;
using Peldavia.MapGISCitySvr.PipeAccident;
using Peldavia.MapgisK9.GisSever.Client;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 323's pipe accident plug-in (the "PipeAccident" group of the services' Assembly.xml), which no part holds: the
    /// valves to close for a broken pipe, found by the GIS server's closed-valve analysis (GVP_IncidentOper.IncidentOperNew,
    /// with 262's PwAccidentOpr) round the point clicked, as its reply's '#'-separated groups of "layer:oid,oid|...".
    /// Its other jobs (the feature and gas analyses, the report, the published accidents, the users of devices) are
    /// not written: each answers a fault that says so.
    /// </summary>
    public class PipeAccident : IPipeAccidentFactory
    {
        public object Clone()
        {
            return MemberwiseClone();
        }

        public AccidentResultNew _AccidentSearchNew(PipeAccientInfo info)
        {
            return _AccidentSearchSX(info, "", "", 0, "");
        }

        public AccidentResultNew _AccidentSearchSX(PipeAccientInfo info, string openValves, string closeValves, int IsOpenFlg, string barrier)
        {
            MapInfo map = SvrTool.GetMapInfo(info.mapServerName);
            if (map == null)
            {
                throw new FaultException("服务不存在");
            }
            MapPoint point;
            double distance;
            if (!info.GeomCon.GetQueryPoint(out point, out distance))
            {
                return new AccidentResultNew("爆管点须是一个点，且容差大于0");
            }
            PwAccidentOpr operation = new PwAccidentOpr();
            operation.opName = "GVP_IncidentOper.IncidentOperNew";
            operation.mapName = map.LayersInfo.MapDataSource.Aux2;
            operation.pntDot.x = point.X;
            operation.pntDot.y = point.Y;
            operation.dRect.xmin = point.X - distance;
            operation.dRect.ymin = point.Y - distance;
            operation.dRect.xmax = point.X + distance;
            operation.dRect.ymax = point.Y + distance;
            int[] layerIds = info.LayerCon.GetLayerIDs(map.LayersInfo);
            operation.LayerIDs = layerIds == null ? "" : string.Join(",", layerIds);
            operation.IsExact = info.IsExactAcc ? "1" : "0";
            operation.strExtPara = info.valveNods ?? "";
            operation.strOpenValves = openValves;
            operation.strClosedValves = closeValves;
            operation.IsOpenFlg = IsOpenFlg;
            operation.Barrier = barrier;

            GisSeverClient client = new GisSeverClient();
            client.InitWebSvr(map.LayersInfo.MapDataSource.DSN, int.Parse(map.LayersInfo.MapDataSource.Aux1), "", false);
            BaseResultInfo reply = client.SendRequest(operation);
            if (reply.ErrFlag != 1)
            {
                return new AccidentResultNew(reply.ErrDisc);
            }
            // The broken pipe, the valves to close, the users and pipes cut off, the region, the loading points, the
            // sources cut off, the failed valves passed, the valves to open, the assisting valves, the valves already closed.
            string[] groups = System.Text.Encoding.UTF8.GetString(reply.rtnData, 0, reply.rtnData.Length).Split('#');
            if (groups.Length < 11 || groups[0] == "")
            {
                return new AccidentResultNew("爆管点附近没有管段");
            }
            AccidentResultNew result = new AccidentResultNew();
            result.IdentifyResult = groups[0];
            result.ValveResult = groups[1];
            result.UserResult = groups[2];
            result.LineResult = groups[3];
            result.CenterResult = groups[5];
            result.SourceResult = groups[6];
            result.UnValveResult = groups[7];
            result.OffValveResult = groups[8];
            result.auxValveResult = groups[9];
            result.ClosedValveResult = groups[10];
            result.IsSuccess = true;
            result.guid = Guid.NewGuid().ToString();
            return result;
        }

        public AccidentResult _AccidentSearch(PipeAccientInfo info)
        {
            throw new FaultException("爆管分析（要素结果）不在本服务中：请用 accidentNew");
        }

        public AccidentForGasResultHF _AccidentSearchForGas(PipeGasAccInfo info)
        {
            throw new FaultException("燃气爆管分析不在本服务中");
        }

        public AccidentForGasResult _AccidentSearchForGas2(PipeGasAccInfo info)
        {
            throw new FaultException("燃气爆管分析不在本服务中");
        }

        public AccReportResult _AccReport(string mapServerName, string guid, string datetime, string userid, string point, string addiinfo, string type, ExportEnum f)
        {
            throw new FaultException("爆管处置上报不在本服务中");
        }

        public Rnt _SendAccidentResult(string mapServerName, string sendStr, string sendText)
        {
            throw new FaultException("发布事故不在本服务中");
        }

        public QueryAccResult _queryAccidentResult(string mapServerName, string startTime, string endTime)
        {
            throw new FaultException("查询事故不在本服务中");
        }

        public SXUserIdsResult _QueryUserIdsByDevIds(string MapServerName, string AuxTableName, string LayerID, string IDs)
        {
            throw new FaultException("按设备查询用户不在本服务中");
        }

        public SXUserInfosResult _QueryUserInfoByUserIds(string MapServerName, string AuxTableName, string LayerID, string IDs, string Fields, int ExportFlag)
        {
            throw new FaultException("按用户号查询用户信息不在本服务中");
        }
    }
}
