/*
 * Queries a GIS server for what is affected when valves are closed and converts the '#'-separated
 * replies into typed results. The constructor resolves the map service by name and keeps its IP,
 * port, the caller's IP and the service name in inherited fields. WaterCloseCoverage sends the
 * valve info under the coverage operation, then reads layer/OID pairs from the second section and
 * a region outline from the third. WaterCloseSearch sends it under the search operation and sorts
 * the three sections into closed valves, affected users and affected pipe segments, matching layer
 * references against the service's layer list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using CityServer.DataTypes;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.Lawer.GISServerK9.supportClasses.Analysis;
using DataTypesK9 = CityServer.DataTypes;

namespace CityServer.Lawer.GISServerK9
{
    //客户端关阀覆盖查询
    public class WaterCloseCoverRangeClient : BaseClient
    {
        //构造函数，服务名
        public WaterCloseCoverRangeClient(string serverName)
        {
            m_server = GISServerK9ClientUtils.GetMapServiceInfoByName(serverName);
            m_ip = m_server.GetGISServerIP();
            m_port = m_server.GetGISServerPort();
            m_clientIP = Utils.GetClientIP();
            m_serverName = serverName;
        }

        //根据阀门信息计算关阀覆盖范围
        public ValveCoverageRtn WaterCloseCoverage(string strValveInfo)
        {
            ValveCoverageRtn ret = new ValveCoverageRtn();

            PwWaterCloseSearchOpr brefOpr = new PwWaterCloseSearchOpr();
            // This request sends the service name given to the constructor as mapName.
            // WaterCloseSearch instead sends the mapName of the resolved service.
            brefOpr.mapName = m_serverName;
            brefOpr.IP = m_clientIP;
            brefOpr.opName = "GVP_IncidentOper.WaterCloseCoverage";
            brefOpr.strValveInfo = strValveInfo;

            byte[] returnByte = SocketOper2.Send(brefOpr, m_ip, m_port, 1, 1800000, 1800000);
            if (returnByte == null)
                return ret;
            string returnstr = Encoding.Default.GetString(returnByte);
            if (string.IsNullOrEmpty(returnstr))
                return ret;

            // The reply must have exactly three '#' sections, or the empty ValveCoverageRtn is
            // returned. Section 0 is not read here.
            string[] recall = returnstr.Split('#');
            if (recall.Length != 3)
                return ret;

            string strAttribute = recall[1];
            if (string.IsNullOrWhiteSpace(strAttribute))
                return ret;

            // Section 1 lists 'layerName:oid,oid,...' entries separated by '|'. For example,
            // 'Valve:4,9' adds a CoverageDataRtn for layer Valve with OIDs 4 and 9. Entries that
            // do not split into exactly two ':' parts are skipped.
            string[] strAttributeArray = strAttribute.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string strAttributeDetail in strAttributeArray)
            {
                string[] strLayerDataArray = strAttributeDetail.Split(':');
                if (strLayerDataArray.Length != 2)
                    continue;

                CoverageDataRtn coverageDataRtn = new CoverageDataRtn();
                coverageDataRtn.layerName = strLayerDataArray[0];
                string[] strDataOidArray = strLayerDataArray[1].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string strDataOid in strDataOidArray)
                    coverageDataRtn.dataOidList.Add(Int64.Parse(strDataOid));

                ret.dataList.Add(coverageDataRtn);
            }

            // A blank region section returns the result with its layer data already filled.
            string strRegion = recall[2];
            if (string.IsNullOrWhiteSpace(strRegion))
                return ret;
            // Section 2 holds an <xyPoints> element whose text is a flat comma list
            // x1,y1,x2,y2,.... Consecutive values are paired into points of one ring, so '1,2,3,4'
            // gives (1,2) and (3,4).
            string[] strRegionArray = strRegion.Replace("<xyPoints>", "").Replace("</xyPoints>", "").Split(new char[] { ',' });
            ret.region.rings = new List<List<List<double>>>();
            ret.region.rings.Add(new List<List<double>>());
            for (int i = 0; i < strRegionArray.Length; i++)
            {
                ret.region.rings[0].Add(new List<double> { double.Parse(strRegionArray[i]), double.Parse(strRegionArray[++i]) });
            }

            return ret;
        }

        //根据阀门信息查询关阀覆盖范围
        public List<DataTypesK9.IncidentResult> WaterCloseSearch(string mapServerName,string strValveInfo)
        {
            // The map service is resolved again from mapServerName to get the map name and layer
            // list, while the endpoint stays the one set in the constructor.
            MapServiceInfo server = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);

            List<DataTypesK9.IncidentResult> returnlist = new List<DataTypesK9.IncidentResult>();

            PwWaterCloseSearchOpr brefOpr = new PwWaterCloseSearchOpr();
            brefOpr.mapName = server.mapName;
            brefOpr.IP = m_clientIP;
            brefOpr.opName = "GVP_IncidentOper.WaterCloseSearch";
            brefOpr.strValveInfo = strValveInfo;

            byte[] returnByte = SocketOper2.Send(brefOpr, m_ip, m_port, 1, 1800000, 1800000);
            if (returnByte == null)
            {
                return returnlist;
            }

            string returnstr = Encoding.Default.GetString(returnByte);
            if (string.IsNullOrEmpty(returnstr))
            {
                return returnlist;
            }

            string[] recall = returnstr.Split('#');
            if(recall.Length!=3)
            {
                return returnlist;
            }

            // The three groups are added in a fixed order so that reply section i fills
            // returnlist[i]: section 0 holds closed valves, section 1 affected users and section 2
            // affected pipe segments.
            returnlist.Add(new DataTypesK9.IncidentResult() { civFeatureMetaType = "civFeatureMetaTypeSwitch", civFeatureMetaTypeName = "关闭阀门", resultList = new List<DataTypesK9.QueryIdsResult>() });
            returnlist.Add(new DataTypesK9.IncidentResult() { civFeatureMetaType = "civFeatureMetaTypeSwieffect", civFeatureMetaTypeName = "受影响用户", resultList = new List<DataTypesK9.QueryIdsResult>() });
            returnlist.Add(new DataTypesK9.IncidentResult() { civFeatureMetaType = "civFeatureMetaTypePipeLine", civFeatureMetaTypeName = "受影响管段", resultList = new List<DataTypesK9.QueryIdsResult>() });


            for (int i = 0; i < 3;i++)
            {
                // An empty section leaves its group with an empty resultList, but the group is
                // still returned.
                if(string.IsNullOrEmpty(recall[i]))
                {
                    continue;
                }
                string[] layerDataArray=recall[i].Split('|');
                foreach(string layerData in layerDataArray)
                {
                    string[] layerResultArray = layerData.Split(':');
                    DataTypesK9.QueryIdsResult queryIdsResult = new DataTypesK9.QueryIdsResult();
                    // A layer reference containing ';' is matched by the layer id after the first
                    // ';', so 'Valve;12' matches the layer with id 12. A reference without ';' is
                    // matched by layer name.
                    queryIdsResult.layerId = server.layers.Find(l => ((layerResultArray[0].IndexOf(';') > -1 && l.id.ToString() == layerResultArray[0].Split(';')[1]) || (layerResultArray[0].IndexOf(';') == -1 && l.name == layerResultArray[0]))).id;
                    DataTypesK9.LayerDetails layerDetail = server.GetLayerDetails(queryIdsResult.layerId);
                    queryIdsResult.relationships = layerDetail.relationships;
                    queryIdsResult.layerName = layerDetail.name;
                    queryIdsResult.objectIds = new List<int>();
                    // OIDs are comma separated and parsed as Int32, and layer details supply the
                    // name and relationships copied above.
                    string[] oids = layerResultArray[1].Split(',');
                    foreach (string oid in oids)
                    {
                        queryIdsResult.objectIds.Add(System.Int32.Parse(oid));
                    }
                    returnlist[i].resultList.Add(queryIdsResult);
                }
            }
            return returnlist;      
        }
    }
}
