using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.ServiceModel;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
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
    /// The users of the devices cut off and their records (GVP_QueryOper.QueryByOIDSX, QueryExportSX), as 030's GP service
    /// asks them. Its other jobs (the feature and gas analyses, the report, the published accidents) are not written: each
    /// answers a fault that says so.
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

        /// <summary>The records of the users' table linked to the devices IDs of the layer (GVP_QueryOper.QueryByOIDSX), as "oid,oid".</summary>
        public SXUserIdsResult _QueryUserIdsByDevIds(string MapServerName, string AuxTableName, string LayerID, string IDs)
        {
            SXUserIdsResult result = new SXUserIdsResult();
            BaseResultInfo reply = SendAux(MapServerName, "GVP_QueryOper.QueryByOIDSX", LayerID, AuxTableName, IDs, null);
            if (reply.ErrFlag != 1)
            {
                result.Msg = reply.RtnCode;
                return result;
            }
            result.IDs = System.Text.Encoding.UTF8.GetString(reply.rtnData, 0, reply.rtnData.Length);
            result.IsSuccess = true;
            return result;
        }

        /// <summary>
        /// The users' records IDs with the fields asked (GVP_QueryOper.QueryExportSX), each a field-to-value dictionary; with
        /// ExportFlag 1 an .xls of them (without the GIS server's own columns) under OutFiles/DownLoadFiles, and its address.
        /// </summary>
        public SXUserInfosResult _QueryUserInfoByUserIds(string MapServerName, string AuxTableName, string LayerID, string IDs, string Fields, int ExportFlag)
        {
            SXUserInfosResult result = new SXUserInfosResult();
            BaseResultInfo reply = SendAux(MapServerName, "GVP_QueryOper.QueryExportSX", LayerID, AuxTableName, IDs, Fields);
            if (reply.ErrFlag != 1)
            {
                result.Msg = reply.RtnCode;
                return result;
            }
            DataSet set;
            Tools.GetDSFromXML(System.Text.Encoding.UTF8.GetString(reply.rtnData, 0, reply.rtnData.Length), out set);
            DataTable table = set.Tables.Count > 0 ? set.Tables[0] : new DataTable();
            if (ExportFlag != 1)
            {
                foreach (DataRow row in table.Rows)
                {
                    Dictionary<string, string> user = new Dictionary<string, string>();
                    foreach (DataColumn column in table.Columns)
                    {
                        user.Add(column.ColumnName, row[column].ToString());
                    }
                    result.UserInfos.Add(user);
                }
                result.IsSuccess = true;
                return result;
            }
            foreach (string own in new[] { "OID", "LayerID", "ElemID", "GeomType" })
            {
                if (table.Columns.Contains(own))
                {
                    table.Columns.Remove(own);
                }
            }
            HSSFWorkbook book = new HSSFWorkbook();
            ISheet sheet = book.CreateSheet("爆管影响用户");
            IRow header = sheet.CreateRow(0);
            for (int c = 0; c < table.Columns.Count; c++)
            {
                header.CreateCell(c).SetCellValue(table.Columns[c].ColumnName);
            }
            for (int r = 0; r < table.Rows.Count; r++)
            {
                IRow line = sheet.CreateRow(r + 1);
                for (int c = 0; c < table.Columns.Count; c++)
                {
                    line.CreateCell(c).SetCellValue(table.Rows[r][c].ToString());
                }
            }
            string name = "爆管影响用户 - " + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".xls";
            Directory.CreateDirectory(EnvironmentTool.OutFilesDownloadPath);
            using (FileStream file = File.Create(EnvironmentTool.OutFilesDownloadPath + name))
            {
                book.Write(file);
            }
            result.ExportURL = "/BufFile/OutFiles/DownLoadFiles/" + name;
            result.IsSuccess = true;
            return result;
        }

        /// <summary>A request about a layer's users' table (249's PwQueryAuxAttOpr) sent to the map's GIS server.</summary>
        private static BaseResultInfo SendAux(string mapServerName, string opName, string layerId, string auxTableName, string ids, string fields)
        {
            MapInfo map = SvrTool.GetMapInfo(mapServerName);
            if (map == null)
            {
                throw new FaultException("服务不存在");
            }
            PwQueryAuxAttOpr operation = new PwQueryAuxAttOpr();
            operation.opName = opName;
            operation.mapName = map.LayersInfo.MapDataSource.Aux2;
            operation.nLayerID = Convert.ToInt32(layerId);
            operation.strAuxTableName = auxTableName;
            operation.strAuxIDs = ids;
            operation.strDisplayFld = fields;
            GisSeverClient client = new GisSeverClient();
            client.InitWebSvr(map.LayersInfo.MapDataSource.DSN, int.Parse(map.LayersInfo.MapDataSource.Aux1), "", false);
            return client.SendRequest(operation);
        }
    }
}
