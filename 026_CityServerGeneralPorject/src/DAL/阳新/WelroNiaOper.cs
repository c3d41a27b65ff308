/*
 * Imports a surveyed project's new pipe points and lines into a GIS feature store, and lets a
 * caller change a GIS feature's 数据状态 field. GatherData2GIS drives the import. It reads the
 * project's report rows through GetProjectGisDataDtV2. CreateStrLayerMap turns them into a layer
 * and field mapping string, and CreateImport2GisData turns them into one CSV table for points and
 * one for lines. These go to the GIS edit service, and on acceptance the project is set to 已入库,
 * generated GUIDs are written back to the report rows, media are uploaded and union lines are
 * inserted. AllowChangeDataStatus and EditGisDataStatus work together to edit a feature's status
 * unless its stored status blocks the change.
 */
using CityServer.CaseCenter;
using CityServer.DataTypes;
using CityServer.GISProject;
using CityServer.Lawer;
using CityServer.Lawer.CivCoorTrans.supportClasses;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.LogManager;
using CityWorkFlow.Entity;
using CityWorkFlow.Module;
using Robot;
using System;
using System.Collections.Generic;
using System.Data;
using Peldavia.MapGISCitySvr.Edit;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;
using Peldavia.MapGISCitySvr.Media;
using Tools = CityServer.GISProject.Tools;


namespace CityServer.GeneralPorject.DAL.阳新
{
    /// <summary>
    /// Keeps no state of its own; everything is read from and written to the database,
    /// configuration and the GIS services. GatherData2GIS and the two data-status methods are
    /// instance members, and the helpers they call are static.
    /// </summary>
    public class WelroNiaOper
    {
        /// <summary>
        /// SQL字符串值转义
        /// </summary>
        private static string EscapeSql(string text)
        {
            // Doubles each single quote so the text can sit inside a '...' SQL literal, e.g. a'b
            // becomes a''b; a null input comes back null, which string concatenation then treats
            // as empty.
            return text == null ? null : text.Replace("'", "''");
        }

        /// <summary>
        /// SQL字段名转义
        /// </summary>
        private static string EscapeSqlName(string name)
        {
            // Wraps a column name in square brackets and doubles any closing bracket inside it, so
            // a]b becomes [a]]b]; a null name gives [].
            return "[" + (name == null ? "" : name.Replace("]", "]]")) + "]";
        }

        /// <summary>
        /// 创建入gis数据的图层映射字符串
        /// </summary>
        /// <param name="gisDatas"></param>
        /// <returns></returns>
        private static String CreateStrLayerMap(DataTable gisDatas)
        {
            //参考：12306;12306,12306,2,0;管线特征集_1,管线特征集_1,2,1;|管线特征集_1,管线特征集_1,2,1|LINEID,LINEID,0,2|PTID,PTID,0,2
            List<String> layerInfos = new List<String>();  //不重复的图层集合
            // Gathers the quoted, escaped layer names of the input rows for the IN list of the
            // configuration query below. Each configuration row found becomes one layer entry of
            // the map, so a layer without a configuration row is left out of the result.
            foreach (DataRow dr in gisDatas.Rows)
            {
                String layerName = DBTool.ToString(dr["LayerName"]);
                if (layerInfos.Contains(layerName))
                {
                    continue;
                }
                layerInfos.Add("'" + EscapeSql(layerName) + "'");
            }
            //查询工单设备编辑配置表，图层名称作为查询下条件
            string sqlText = @"select * from [工单设备编辑配置表]
                            where GIS图层 in (" + String.Join(",", layerInfos) + ")";
            // One result row per GIS layer configured for editing; its 反馈表名, 字段集 and 图层类型 columns
            // drive the field list of that layer.
            DataTable dtEditConf = DataBaseHelper.ExecuteDataTable(sqlText);
            //管网采集额外字段配置参数
            List<DataDict> mwcjExtendFields = WorkFlowSupport.getDataDict("管网采集额外字段配置");

            //采集工程字段同步到GIS中配置参数
            var collectProjectSyncFields = WorkFlowSupport.getDataDict("采集工程字段同步到GIS中配置字段");

            // Per layer, the field list starts with GUID, 组分类型 and 本点号. It then takes 上点号 for
            // lines (图层类型 2), or coordinates, elevation and the extension fields for any other
            // type. The report fields, 审核人员, 经度 and 纬度 for non-lines, and the sync fields follow.
            List<String> layerMaps = new List<string>();
            foreach (DataRow drConfLay in dtEditConf.Rows)
            {
                List<string> fields = new List<string>();
                fields.Add("GUID");
                fields.Add("组分类型");
                fields.Add("本点号");
                String gisLayName = DBTool.ToString(drConfLay["GIS图层"]);
                String reportTableName = DBTool.ToString(drConfLay["反馈表名"]);
                String reportFiedsText = DBTool.ToString(drConfLay["字段集"]);
                int geoType = DBTool.ToInt(drConfLay["图层类型"]);
                if (geoType == 2)
                {
                    fields.Add("上点号");
                }
                else
                {
                    fields.Add("横坐标");
                    fields.Add("纵坐标");
                    fields.Add("高程");
                    if (mwcjExtendFields != null && mwcjExtendFields.Count > 0)
                    {
                        for (int i = 0; i < mwcjExtendFields.Count; i++)
                        {
                            fields.Add(mwcjExtendFields[i].NODEVALUE);
                        }
                    }
                }
                // When the layer's configuration has no explicit field set, the fields come from
                // 工单表字段配置表 for its report table. FOR XML PATH('') concatenates every 字段名 followed
                // by a comma into one string, e.g. "管径,材质,", which the split below turns into
                // names plus a trailing empty entry that is skipped.
                if (string.IsNullOrWhiteSpace(reportFiedsText))
                {
                    String sqlField = @"select [字段名]+',' from [工单表字段配置表]
                                        where 表名 = '" + EscapeSql(reportTableName) + "' FOR XML PATH('')";
                    reportFiedsText = DBTool.ToString(DataBaseHelper.ExecuteScalar(sqlField));
                }
                string[] reportFieldNames = reportFiedsText.Split(',');
                foreach (var item in reportFieldNames)
                {
                    if (string.IsNullOrWhiteSpace(item))
                    {
                        continue;
                    }
                    // Report fields already in the list, such as GUID or 本点号, are not added a
                    // second time.
                    if (fields.Contains(item))
                    {
                        continue;
                    }
                    fields.Add(item);
                }
                fields.Add("审核人员");
                if (geoType != 2)
                {
                    fields.Add("经度");
                    fields.Add("纬度");
                }
                if (collectProjectSyncFields != null && collectProjectSyncFields.Count > 0)
                {
                    for (int i = 0; i < collectProjectSyncFields.Count; i++)
                    {
                        fields.Add(collectProjectSyncFields[i].NODEVALUE);
                    }
                }
                // The layer part of the map is the GIS layer name twice, then 2, then 1 for line
                // layers (图层类型 2) and 0 for any other type; e.g. line layer 管线特征集_1 gives
                // "管线特征集_1,管线特征集_1,2,1".
                String layMap = gisLayName + "," + gisLayName + ",2," + (geoType == 2 ? 1 : 0);
                List<string> fieldMaps = new List<string>();
                foreach (String fName in fields)
                {
                    // Each field maps to itself with the fixed suffix ",0,2", so GUID becomes
                    // "GUID,GUID,0,2". The fields are joined with "|" and follow the layer part
                    // after a ";".
                    fieldMaps.Add(fName + "," + fName + ",0,2");
                }
                layerMaps.Add(layMap + ";" + String.Join("|", fieldMaps));
            }
            // One line-layer entry reads like
            // "管线特征集_1,管线特征集_1,2,1;GUID,GUID,0,2|组分类型,组分类型,0,2|...". An empty configuration result
            // gives an empty string.
            return String.Join("#", layerMaps);  //图层之间用#隔开
        }

        /// <summary>
        /// Converts degrees to radians, e.g. 180 gives π and 90 gives π/2; CalcLatLngDistance
        /// passes every angle through it.
        /// </summary>
        public static double Rad(double d)
        {
            return d * Math.PI / 180.0;
        }
        /// <summary>
        /// 获取两点的距离,参数分别是两点的纬度和经度
        /// </summary>
        /// <param name="lat1"></param>
        /// <param name="lng1"></param>
        /// <param name="lat2"></param>
        /// <param name="lng2"></param>
        /// <returns></returns>
        public static Double CalcLatLngDistance(Double lat1, Double lng1, Double lat2, Double lng2)
        {
            // Haversine formula on a sphere of radius 6378.137 km. a and b are the latitude and
            // longitude differences in radians, and the distance is the central angle times the
            // radius.
            double radLat1 = Rad(lat1);
            double radLat2 = Rad(lat2);
            double a = radLat1 - radLat2;
            double b = Rad(lng1) - Rad(lng2);
            double result = 2 * Math.Asin(Math.Sqrt(Math.Pow(Math.Sin(a / 2), 2) + Math.Cos(radLat1) * Math.Cos(radLat2) * Math.Pow(Math.Sin(b / 2), 2)));
            result = result * 6378.137;
            // Rounds the kilometre value to four decimals, i.e. to 0.1 m, before converting to
            // metres. For example, two points one degree of latitude apart on one meridian give an
            // angle of 0.0174533 rad, then 111.3195 km, then 111319.5 m.
            result = Math.Round(result * 10000) / 10000;
            result = result * 1000;
            return result;
        }
        /// <summary>
        /// 计算线两段Gps坐标点的距离
        /// </summary>
        /// <param name="gps">经度,纬度,高程|经度,纬度,高程</param>
        /// <returns></returns>
        public static Double CalLineDisByGps(string gps)
        {
            // Returns 0 rather than throwing in several cases: empty input, any "NaN" text,
            // anything but exactly two points separated by '|', or a point without exactly three
            // comma-separated parts. A single point such as "30.48,114.60,23" yields 0.
            double length = 0.0;
            if (String.IsNullOrWhiteSpace(gps))
            {
                return length;
            }
            if (gps.Contains("NaN"))
            {
                return length;
            }
            String[] pts = gps.Split('|');
            if (pts.Length != 2)
            {
                return length;
            }
            String pt1 = pts[0];
            String pt2 = pts[1];
            String[] ptCoors1 = pt1.Split(',');
            if (ptCoors1.Length != 3)
            {
                return length;
            }
            String[] ptCoors2 = pt2.Split(',');
            if (ptCoors2.Length != 3)
            {
                return length;
            }
            // Only the first two numbers of each point reach CalcLatLngDistance, the first in its
            // latitude position and the second in its longitude position. The third part is
            // ignored, and the metre result is rounded to two decimals.
            length = CalcLatLngDistance(double.Parse(ptCoors1[0]), double.Parse(ptCoors1[1]), double.Parse(ptCoors2[0]), double.Parse(ptCoors2[1]));
            return Math.Round(length, 2);
        }
        /// <summary>
        /// 创建导入gisdata表的coloms和datas
        /// </summary>
        /// <param name="operUser">登录帐号</param>
        /// <param name="gisDatas">gisdata表数据</param>
        /// <param name="geomType">图层类型</param>
        /// <param name="config">坐标转换配置</param>
        /// <param name="heads">coloms</param>
        /// <param name="datas">datas</param>
        /// <returns></returns>
        public static bool CreateImport2GisData(string operUser, DataTable gisDatas, String geomType, CoorTransConfig config, out List<string> heads, out List<List<string>> datas)
        {
            // Builds one CSV table for a single geometry type, "管点" or "管线". heads gets the column
            // names, and datas gets one list of strings per qualifying input row in the same
            // column order. The method returns false only when the configuration query reports an
            // error, which GatherData2GIS turns into an exception.
            heads = new List<string>();
            datas = new List<List<string>>();
            //管网采集额外字段配置参数
            List<DataDict> mwcjExtendFields = WorkFlowSupport.getDataDict("管网采集额外字段配置");

            //采集工程字段同步到GIS中配置参数
            var collectProjectSyncFields = WorkFlowSupport.getDataDict("采集工程字段同步到GIS中配置字段");

            // The fixed leading columns are GUID, 组分类型 (filled with the row's layer name) and 本点号.
            // Lines add 上点号. Points add the coordinates twice, under the spellings 横坐标/纵坐标 and
            // 横座标/纵座标, then 高程 and one column per extension-field entry.
            heads.Add("GUID");
            heads.Add("组分类型");
            heads.Add("本点号");
            if (geomType == "管线")
            {
                heads.Add("上点号");
            }
            if (geomType == "管点")
            {
                heads.Add("横坐标");
                heads.Add("纵坐标");
                heads.Add("横座标");
                heads.Add("纵座标");
                heads.Add("高程");
                if (mwcjExtendFields != null)
                {
                    for (int i = 0; i < mwcjExtendFields.Count; i++)
                    {
                        heads.Add(mwcjExtendFields[i].NODEVALUE);
                    }
                }
            }
            //连接设备配置表和工单配置表，附加相关的图层信息
            List<string> mergeFields = new List<string>();
            List<string> cList = new List<string>();
            // Collects the quoted, escaped names of the layers whose rows have this geometry type,
            // for the configuration query's IN list.
            foreach (DataRow dr in gisDatas.Rows)
            {
                String layerName = DBTool.ToString(dr["LayerName"]);
                String gmType = DBTool.ToString(dr["GeomType"]);
                if (gmType != geomType)
                {
                    continue;
                }
                if (cList.Contains(layerName))
                {
                    continue;
                }
                cList.Add("'" + EscapeSql(layerName) + "'");
            }
            // With no rows of this type the method succeeds: the caller gets the fixed heads and
            // an empty datas, and only an info line is logged.
            if (cList.Count == 0)
            {
                Logger.Append(DateTime.Now, "CreateImport2GisData", "CityServer.GISProject.dll", 0.0, "info", "无" + geomType + "数据", DBTool.GetClientIP());
                return true;
            }
            //查询工单设备编辑配置表，图层名称作为查询下条件
            string sqlText = @"select * from [工单设备编辑配置表]
                            where GIS图层 in (" + String.Join(",", cList) + ")";
            string errMsg = "";
            DataTable dtEditConf = DataBaseHelper.ExecuteDataTable(sqlText, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                return false;
            }
            // mergeFields collects the report field names of every matched layer, without repeats
            // and in first-seen order. All layers of one geometry type therefore share one column
            // set.
            foreach (DataRow drConfLay in dtEditConf.Rows)
            {
                String reportTableName = DBTool.ToString(drConfLay["反馈表名"]);
                String reportFiedsText = DBTool.ToString(drConfLay["字段集"]);
                if (String.IsNullOrWhiteSpace(reportFiedsText))
                {
                    String sqlField = @"select [字段名]+',' from [工单表字段配置表]
                                        where 表名 = '" + EscapeSql(reportTableName) + "' FOR XML PATH('')";
                    reportFiedsText = DBTool.ToString(DataBaseHelper.ExecuteScalar(sqlField));
                }
                string[] reportFieldNames = reportFiedsText.Split(',');
                foreach (var item in reportFieldNames)
                {
                    if (string.IsNullOrWhiteSpace(item))
                    {
                        continue;
                    }
                    if (mergeFields.Contains(item))
                    {
                        continue;
                    }
                    mergeFields.Add(item);
                }
            }

            // 工程名称 and 审核人员 are always columns, because every row later fills them from the row
            // itself or from the operating user.
            if (!mergeFields.Contains("工程名称"))
            {
                mergeFields.Add("工程名称");
            }
            if (!mergeFields.Contains("审核人员"))
            {
                mergeFields.Add("审核人员");
            }
            heads.AddRange(mergeFields);
            // Sync-field heads use NODEVALUE as the column name, while each row's value is later
            // read from the project record by NODENAME.
            if (collectProjectSyncFields != null && collectProjectSyncFields.Count > 0)
            {
                for (int i = 0; i < collectProjectSyncFields.Count; i++)
                {
                    heads.Add(collectProjectSyncFields[i].NODEVALUE);
                }
            }
            // Points end with 经度 and 纬度 unless a report field already supplied them. The row
            // builder checks the last two heads to decide whether to append these two values.
            if (geomType == "管点")
            {
                if (!heads.Contains("经度"))
                {
                    heads.Add("经度");
                }
                if (!heads.Contains("纬度"))
                {
                    heads.Add("纬度");
                }
            }
            foreach (DataRow dr in gisDatas.Rows)
            {
                //数据样例:LayerName,GeomType,OldGeom,OldAtt,NewGeom,NewAtt
                //11906,管线,11906-1,管线，22.75|5162508.106|312.375;22.75|5163513.929|312.375,标识类型:25,材质:10,管长:1006
                String gmType = DBTool.ToString(dr["GeomType"]);
                if (gmType != geomType)
                {
                    continue;
                }
                String lyName = DBTool.ToString(dr["LayerName"]);
                String newGeom = DBTool.ToString(dr["NewGeom"]);
                String gpsCoor = DBTool.ToString(dr["经纬度"]);//格式 30.483238,114.609471,23
                String billCode = DBTool.ToString(dr["事件编号"]);
                String newAtt = DBTool.ToString(dr["NewAtt"]);
                String[] attArr = TelnoDex.ToolMethod.SplitGISStr(newAtt);
                String[] billCodeArr = billCode.Split('-');
                String projectName = DBTool.ToString(dr["工程名称"]);
                // The row is skipped when it has no layer name, new geometry or bill code. Line
                // rows are also skipped when their 事件编号 doesn't split into exactly two parts on
                // '-', and point rows when their code contains any '-'. For example, line code
                // 11906-1 gives 本点号 11906 and 上点号 1.
                if (String.IsNullOrWhiteSpace(lyName))
                {
                    continue;
                }
                if (String.IsNullOrWhiteSpace(newGeom))
                {
                    continue;
                }
                if (String.IsNullOrWhiteSpace(billCode))
                {
                    continue;
                }
                if (geomType == "管线")
                {
                    if (billCodeArr.Length != 2)
                    {
                        continue;
                    }
                }
                if (geomType == "管点")
                {
                    if (billCodeArr.Length != 1)
                    {
                        continue;
                    }
                }
                Dictionary<string, string> attMaps = new Dictionary<string, string>();
                foreach (String att in attArr)
                {
                    // Each NewAtt item is split on ':' into its attribute name and value.
                    String[] attArrTmp = att.Split(':');
                    String key = attArrTmp[0];
                    String value = attArrTmp[1];
                    // An empty 管长 is filled from the 经纬度 column through CalLineDisByGps, which
                    // yields 0 unless that text holds two three-part points joined by '|'.
                    if (key == "管长" && String.IsNullOrWhiteSpace(value))
                    {
                        value = DBTool.ToString(Math.Round(CalLineDisByGps(gpsCoor), 2));
                    }

                    // A repeated attribute name keeps its last value, and full-width colons inside
                    // values become ASCII colons.
                    if (attMaps.ContainsKey(key))
                    {
                        attMaps[key] = value.Replace('：', ':');
                    }
                    else
                    {
                        attMaps.Add(key, value.Replace('：', ':'));
                    }
                }

                //优先数据库的工程
                if (attMaps.ContainsKey("工程名称"))
                {
                    // A non-empty 工程名称 from the attributes is kept. An empty one is replaced by
                    // the row's 工程名称 column, which GetProjectGisDataDtV2 fills with the project's
                    // name.
                    string dbProjectName = attMaps["工程名称"];
                    if (!string.IsNullOrWhiteSpace(dbProjectName))
                    {
                        projectName = dbProjectName;
                    }
                    attMaps["工程名称"] = projectName;
                }
                else
                {
                    attMaps.Add("工程名称", projectName);
                }

                if (attMaps.ContainsKey("审核人员"))
                {
                    string dbReader = attMaps["审核人员"];
                    if (!string.IsNullOrWhiteSpace(dbReader))
                    {
                        dbReader = operUser;
                    }
                    attMaps["审核人员"] = dbReader;
                }
                else
                {
                    // Without a 审核人员 attribute the operating user's name is written.
                    attMaps.Add("审核人员", operUser);
                }
                List<String> rowData = new List<string>();
                // Each row gets a fresh GUID in the braced "B" format, upper-cased, shaped like
                // {XXXXXXXX-XXXX-XXXX-XXXX-XXXXXXXXXXXX}. GUID2BizGatherData and MulMedia2Gis
                // later read rows by this column.
                rowData.Add(Guid.NewGuid().ToString("B").ToUpper());
                // 組分类型 holds the layer name, which MulMedia2Gis later uses as the GIS layer for
                // media uploads.
                rowData.Add(lyName);
                rowData.Add(billCodeArr[0]);
                if (geomType == "管线")
                {
                    rowData.Add(billCodeArr[1]);
                }
                if (geomType == "管点")
                {
                    // The point's local coordinates come back as "x,y", and any other shape leaves
                    // both empty. Each value is written twice to fill both spellings of the
                    // coordinate heads. GatherData2GIS passes a null config here.
                    String pointGpses = ProjectExportOper.GetLocalGeomStr(config, geomType, newGeom, gpsCoor);
                    string x = "";
                    string y = "";
                    string[] pointGpsArr = pointGpses.Split(',');
                    if (pointGpsArr.Length == 2)
                    {
                        x = pointGpsArr[0];
                        y = pointGpsArr[1];
                    }
                    rowData.Add(x);
                    rowData.Add(y);
                    rowData.Add(x);//横座标
                    rowData.Add(y);//纵座标

                    // 高程 takes the Z值 attribute, or stays empty when the attribute is absent.
                    string high = attMaps.ContainsKey("Z值") ? attMaps["Z值"] : "";

                    rowData.Add(high);
                    // Writes one value per extension field, so the values line up with the
                    // extension heads.
                    if (mwcjExtendFields != null)
                    {
                        for (int i = 0; i < mwcjExtendFields.Count; i++)
                        {
                            // Extension entries named x值, y值 or z值 are filled with x, y or the Z值
                            // attribute, and any other entry gets an empty string.
                            if (mwcjExtendFields[i].NODENAME == "x值")
                            {
                                rowData.Add(x);
                                continue;
                            }
                            else if (mwcjExtendFields[i].NODENAME == "y值")
                            {
                                rowData.Add(y);
                                continue;
                            }
                            else if (mwcjExtendFields[i].NODENAME == "z值")
                            {
                                string value = attMaps.ContainsKey("Z值") ? attMaps["Z值"] : "";
                                rowData.Add(value);
                                continue;
                            }
                            else
                            {
                                rowData.Add("");
                            }
                        }
                    }
                }
                // Each merged report column takes the attribute of the same name, or an empty
                // string, so every row has exactly one cell per merged column.
                foreach (string head in mergeFields)
                {
                    if (attMaps.ContainsKey(head))
                    {
                        rowData.Add(attMaps[head]);
                    }
                    else
                    {
                        rowData.Add("");
                    }
                }

                if (collectProjectSyncFields != null && collectProjectSyncFields.Count > 0)
                {
                    // For each row, one scalar query per sync field reads that field's NODENAME
                    // column from the project record whose ID equals the row's ProjectID.
                    string projectId = DBTool.ToString(dr["ProjectID"]);
                    for (int i = 0; i < collectProjectSyncFields.Count; i++)
                    {
                        string value = DBTool.ToString(DataBaseHelper.ExecuteScalar("select " + collectProjectSyncFields[i].NODENAME + " from CIV_PATROL_ATT_PROJECT where ID = '" + EscapeSql(projectId) + "'"));
                        rowData.Add(value);
                    }
                }
                // For points, 经度 takes the second comma-separated part of the 经纬度 text and 纬度 the
                // first; without a comma both are empty. The values are appended only when those
                // heads are last, matching how the heads were built.
                if (geomType == "管点" && heads[heads.Count - 2] == "经度")
                {
                    string value = gpsCoor.Contains(",") ? gpsCoor.Split(',')[1] : "";
                    rowData.Add(value);
                }
                if (geomType == "管点" && heads[heads.Count - 1] == "纬度")
                {
                    string value = gpsCoor.Contains(",") ? gpsCoor.Split(',')[0] : "";
                    rowData.Add(value);
                }
                datas.Add(rowData);
            }

            return true;
        }

        /// <summary>
        /// 获取GIS编辑工程的临时数据
        /// </summary>
        /// <param name="pojNo"></param>
        public static DataTable GetProjectGisDataDtV2(string pojNo)
        {
            // Looks up the project's numeric ID and name by its 事件编号. If no project matches,
            // reading Rows[0] throws, which GatherData2GIS's catch reports as status 0006.
            Results<TelnoDex.GisData> result = new Results<TelnoDex.GisData>();
            result.say.errMsg = "";
            result.say.statusCode = "0000";
            String sqlGridId = @"select ID,工程名称 from [CIV_PATROL_ATT_PROJECT] where 事件编号='" + EscapeSql(pojNo) + "'";
            DataTable dtGridId = DataBaseHelper.ExecuteDataTable(sqlGridId);
            int gridId = DBTool.ToInt(dtGridId.Rows[0]["ID"]);
            string projectName = DBTool.ToString(dtGridId.Rows[0]["工程名称"]);
            // Reads only the project's report rows with Operation 新增 or 接线, oldest update first.
            // The project's name is added as a constant 工程名称 column, which CreateImport2GisData
            // falls back on.
            string sqlText = string.Format(@"select distinct [事件编号]
                                      ,[事件状态]
                                      ,[事件名称]
                                      ,[上报站点]
                                      ,[处理站点]
                                      ,[上报人名称]
                                      ,[上报人部门]
                                      ,[上报时间]
                                      ,[现场图片]
                                      ,[现场录音]
                                      ,[坐标位置]
                                      ,[更新时间]
                                      ,[更新状态]
                                      ,[ProjectID]
                                      ,[Operation]
                                      ,[GeomType]
                                      ,[OldGeom]
                                      ,[OldAtt]
                                      ,[NewGeom]
                                      ,[NewAtt]
                                      ,[LayerName]
                                      ,[FieldName]
                                      ,[FieldValue]
                                      ,[IsUpdate]
                                      ,[事件备注]
                                      ,[工单编号]
                                      ,[是否置顶]
                                      ,[是否删除]
                                      ,[经纬度]
                                      ,[NewGeomProvider]
                                      ,'{0}' as 工程名称
                                      from CIV_PATROL_ATT_REPORT
                                      where [ProjectID] ={1} and (Operation = '新增' or Operation = '接线') order by [更新时间] asc", EscapeSql(projectName), gridId);
            DataTable dataTable = DataBaseHelper.ExecuteDataTable(sqlText);
            return dataTable;
        }

        /// <summary>
        /// 入gis库
        /// </summary>
        /// <param name="pojNo"></param>
        public Status GatherData2GIS(string userId, string mapServerName, string targetServerName, string pojNo, string ip, string port)
        {
            // Main import. It returns "0000" on success, "0001" for an unknown user, "0005" when
            // the GIS server rejects the import, and "0006" for other errors. The finally block
            // resets the project to 已审核 when a message is set before the import is accepted.
            Status result = new Status();
            result.statusCode = "0000";
            result.message = "";
            string sqlText = "";
            int affectRows = 0;
            // startTime and endTime time the run for the log written in finally. gisImported
            // becomes true once the GIS service has accepted the data, and after that a failure no
            // longer resets the project's state.
            DateTime startTime = DateTime.Now;
            DateTime endTime = DateTime.Now;
            string errMsg = "";
            bool gisImported = false;
            try
            {
                // The unknown-user return still passes through finally, and its non-empty message
                // resets the project to 已审核.
                string operUser = WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userId));
                if (string.IsNullOrWhiteSpace(operUser))
                {
                    result.statusCode = "0001";
                    result.message = "当前用户不存在";
                    return result;
                }

                //通用配置中的云采集网络类
                DataDict cfgNetworkClass = WorkFlowSupport.getNodeFromDataDic("云采集网络类", "通用配置");
                // The target network class is chosen in steps. The caller's value is replaced by
                // the general configured one when that is set, which is replaced in turn by the
                // project's own NetworkClass when that column exists and holds a value.
                string commonNetworkClass = cfgNetworkClass == null ? "" : cfgNetworkClass.NODEVALUE;
                if (!string.IsNullOrWhiteSpace(commonNetworkClass)) targetServerName = commonNetworkClass;

                //入库时用工程配置的回写网络类，若没有就用通用配置
                if (DataBaseHelper.ExistColumn("CIV_PATROL_ATT_PROJECT", "NetworkClass", out errMsg))
                {
                    var networkClass = DBTool.ToString(DataBaseHelper.ExecuteScalar("select NetworkClass from CIV_PATROL_ATT_PROJECT where 事件编号 = '" + EscapeSql(pojNo) + "'"));
                    if (!string.IsNullOrWhiteSpace(networkClass))
                        targetServerName = networkClass;
                }
                if (string.IsNullOrWhiteSpace(targetServerName))
                {
                    throw new Exception("请联系系统管理员配置网络类！");
                }

                //根据工程获取工程数据
                DataTable dtAllPro = GetProjectGisDataDtV2(pojNo);
                string flag = "5";
                string dataFormat = "1";
                string noGuiCode = Guid.NewGuid().ToString();
                // The files go under one folder per project and one per fresh GUID, so repeated
                // imports of a project write separate files.
                string pointFileName = AppHome.CityTemp + "\\DownLoadFiles\\ExportCSV\\云采集\\" + pojNo + "\\" + noGuiCode + "\\点合并.csv";
                string lineFileName = AppHome.CityTemp + "\\DownLoadFiles\\ExportCSV\\云采集\\" + pojNo + "\\" + noGuiCode + "\\线合并.csv";

                List<string> pointHeads = new List<string>();
                List<List<string>> pointDatas = new List<List<string>>();

                List<string> lineHeads = new List<string>();
                List<List<string>> lineDatas = new List<List<string>>();

                string layerMaps = "";

                //创建入gis数据的图层映射字符串
                layerMaps = CreateStrLayerMap(dtAllPro);

                // Points are built before lines. A false return from either aborts through the
                // catch with status 0006, before the project state changes.
                if (!CreateImport2GisData(operUser, dtAllPro, "管点", null, out pointHeads, out pointDatas))
                {
                    throw new Exception("构造点数据失败");
                }
                if (!CreateImport2GisData(operUser, dtAllPro, "管线", null, out lineHeads, out lineDatas))
                {
                    throw new Exception("构造线数据失败");
                }

                //csv文件生成的目录
                ProjectExportOper.CreateCsvFile(lineHeads, lineDatas, lineFileName);
                ProjectExportOper.CreateCsvFile(pointHeads, pointDatas, pointFileName);

                // When ip and port are both given, the GIS service gets HTTP addresses of the same
                // files under CityTemp instead of local paths. A configured 点线表导入IP then replaces
                // that host again.
                if (!string.IsNullOrWhiteSpace(ip) && !string.IsNullOrWhiteSpace(port))
                {
                    pointFileName = "http://" + ip + ":" + port + "/CityTemp/DownLoadFiles/ExportCSV/云采集/" + pojNo + "/" + noGuiCode + "/点合并.csv";
                    lineFileName = "http://" + ip + ":" + port + "/CityTemp/DownLoadFiles/ExportCSV/云采集/" + pojNo + "/" + noGuiCode + "/线合并.csv";
                }
                //当回写时不同机器点线表位置不同时使用
                var cfgPointLineIP = WorkFlowSupport.getNodeFromDataDic("点线表导入IP", "通用配置");
                if (cfgPointLineIP != null && !string.IsNullOrWhiteSpace(cfgPointLineIP.NODEVALUE))
                {
                    string localIp = cfgPointLineIP.NODEVALUE;
                    pointFileName = "http://" + localIp + "/CityTemp/DownLoadFiles/ExportCSV/云采集/" + pojNo + "/" + noGuiCode + "/点合并.csv";
                    lineFileName = "http://" + localIp + "/CityTemp/DownLoadFiles/ExportCSV/云采集/" + pojNo + "/" + noGuiCode + "/线合并.csv";
                }

                //修改工程状态到入库中
                sqlText = @"update [CIV_PATROL_ATT_PROJECT] set
                           工程状态='入库中',更新时间=getdate()
                           where 事件编号='" + EscapeSql(pojNo) + "'";
                // Marks the project as being imported before the GIS call. The finally block sets
                // it back to 已审核 on a failure message before the import is accepted.
                affectRows = DataBaseHelper.ExecuteNonQuery(sqlText);

                OuterDataImportResult result1 = new OuterDataImportResult();
                //服务升级
                var useNewImportToGis = WorkFlowSupport.getDataDictValue("是否启用新的采集入库");
                // The value "1" selects OuterDataImport2, which also takes the configured coding
                // field. Any other value uses OuterDataImport, which always receives both file
                // names.
                if (useNewImportToGis == "1")
                {
                    // The new import gets an empty name for an empty file and is only called when
                    // points or lines exist. With neither, result1 keeps its default and the check
                    // below is skipped.
                    if (lineDatas.Count < 1)//没有线时
                        lineFileName = "";
                    if (pointDatas.Count < 1)//没有点时
                        pointFileName = "";

                    if (!string.IsNullOrWhiteSpace(pointFileName) || !string.IsNullOrWhiteSpace(lineFileName))
                    {
                        string coderValue = "";
                        coderValue = WorkFlowSupport.getDataDictValue("新采集入库编码字段配置");
                        result1 = new EditREST().OuterDataImport2(mapServerName, pointFileName, lineFileName, flag, targetServerName, layerMaps, dataFormat, coderValue);
                    }
                }
                else
                {
                    result1 = new EditREST().OuterDataImport(mapServerName, pointFileName, lineFileName, flag, targetServerName, layerMaps, dataFormat);
                }
                //以点或线的数据作为是否存在数据的标识
                if ((!string.IsNullOrWhiteSpace(pointFileName) || !string.IsNullOrWhiteSpace(lineFileName))
                && (result1 == null || result1.message != "1"))
                {
                    // The import counts as accepted only when the service's message is "1". The
                    // check is skipped only on the new path when both file names were blanked.
                    result.statusCode = "0005";
                    result.message = "GIS服务器返回错误:" + (result1 == null ? "" : result1.message);
                    return result;
                }
                // From here the project is marked 已入库, the generated GUIDs are written back into
                // the report rows, and media are uploaded. Media failures are only logged and
                // don't change the result.
                gisImported = true;
                SetPoj2Gis(pojNo);
                GUID2BizGatherData(pointHeads, pointDatas, "管点");
                GUID2BizGatherData(lineHeads, lineDatas, "管线");
                string cityIpPort = WorkFlowSupport.getDataDictValue("本机IP和端口");
                // Only the host part before the first ':' of 本机IP和端口 goes to the media upload.
                string cityIp = cityIpPort.Split(':')[0];
                try
                {
                    if (string.IsNullOrWhiteSpace(cityIp)) throw new Exception("数据字典中必须配置本机IP和端口");
                    MulMedia2Gis(operUser, mapServerName, pointHeads, pointDatas, cityIp);
                    MulMedia2Gis(operUser, mapServerName, lineHeads, lineDatas, cityIp);
                }
                catch (Exception ex)
                {
                    Logger.Append(DateTime.Now, "MulMedia2Gis", "CityServer.GISProject.dll", 0.0, "err", ex.Message, DBTool.GetClientIP());
                }

                // The final status is the union-line result. A union-line failure therefore
                // returns 0006 or 0007 while the project stays 已入库.
                result = GatherUnionLine(operUser, mapServerName, pojNo);
                endTime = DateTime.Now;
                return result;

            }
            catch (Exception ex)
            {
                endTime = DateTime.Now;
                // Only an exception within 120 minutes of the start replaces the result with 0006
                // and the exception text; a later one returns the result as it stood.
                if ((endTime - startTime).TotalMinutes < 120)
                {
                    result.statusCode = "0006";
                    result.message = ex.Message;
                }
                return result;
            }
            finally
            {
                // Runs on every return above. An empty message is logged as a success. Otherwise
                // the failure is logged and, unless the GIS import was already accepted, the
                // project goes back to 已审核.
                if (String.IsNullOrWhiteSpace(result.message))
                {
                    Logger.Append(DateTime.Now, "GIS入库成功", "CityServer.GISProject.dll", 0.0, "tip", "工程：" + pojNo + "入库成功；总耗时：" + (endTime - startTime).TotalMinutes + "分", DBTool.GetClientIP());
                }
                else
                {
                    sqlText = @"update [CIV_PATROL_ATT_PROJECT] set
                           工程状态='已审核',更新时间=getdate()
                           where 事件编号='" + EscapeSql(pojNo) + "'";
                    if (!gisImported) affectRows = DataBaseHelper.ExecuteNonQuery(sqlText);
                    Logger.Append(DateTime.Now, "GIS入库失败", "CityServer.GISProject.dll", 0.0, "tip", "工程：" + pojNo + "入库失败；失败原因：" + result.message + "；总耗时：" + (endTime - startTime).TotalMinutes + "分", DBTool.GetClientIP());
                }
            }
        }

        /// <summary>
        /// 设置工程的GIS入库状态
        /// </summary>
        private static bool SetPoj2Gis(string pojNo)
        {
            // Sets the project to 已入库 and reports whether any row changed; GatherData2GIS ignores
            // the return value.
            String sqlText = @"update [CIV_PATROL_ATT_PROJECT] set
                           工程状态='已入库',更新时间=getdate()
                           where 事件编号='" + EscapeSql(pojNo) + "'";
            int affectRows = DataBaseHelper.ExecuteNonQuery(sqlText);
            return affectRows > 0;
        }


            /// <summary>
            /// 将多媒体传入GIS库中
            /// </summary>
            /// <param name="heads">字段头</param>
            /// <param name="rows">数据行</param>
            /// <param name="cityServerIp">多媒体服务Ip</param>
            /// <returns>导入结果</returns>
            private static bool MulMedia2Gis(string userName, string mapServerName, List<String> heads, List<List<String>> rows, string cityServerIp = "")
        {
            // Uploads media only for rows that have a GUID, a 组分类型 and at least one related media
            // path. It returns true when every such row uploaded, so a table with no qualifying
            // rows gives true. Both callers ignore the value.
            MediaREST mediaRest = new MediaREST();
            MapServiceInfo msInfo = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            Dictionary<string, List<string>> tableMulMediaFieldDic = Tools.LoadLayerMulMediaFieldDic();
            string keyField = "GUID";
            int relationCount = 0;
            int finishCount = 0;
            // GeomType
            int geomTypeIdx = heads.IndexOf("组分类型");
            //GUID
            int keyValueIdx = heads.IndexOf(keyField);
            foreach (List<String> row in rows)
            {
                // The row's 组分类型 holds its layer name and serves both for the media path lookup
                // and as the upload layer.
                string keyValue = row[keyValueIdx];
                string geomType = row[geomTypeIdx];
                if (string.IsNullOrWhiteSpace(keyValue))
                {
                    continue;
                }
                if (string.IsNullOrWhiteSpace(geomType))
                {
                    continue;
                }
                List<String> localPath = Tools.GetMulMediaRelatePath(geomType, heads, row);
                if (localPath.Count == 0)
                {
                    continue;
                }
                // Rows with no related paths are not counted, so they can't make the result false.
                relationCount++;
                bool isFinish = MulMedia2Gis(mediaRest, mapServerName, cityServerIp, keyField, keyValue, userName, geomType, localPath);
                if (isFinish)
                {
                    finishCount++;
                }
            }
            return relationCount == finishCount;
        }
        /// <summary>
        /// 将多媒体传入GIS库中
        /// </summary>
        /// <param name="mediaRest">rest</param>
        /// <param name="mapServerName">地图服务</param>
        /// <param name="cityServerIp">IP地址</param>
        /// <param name="keyField">关键字段</param>
        /// <param name="keyValue">关键字段值</param>
        /// <param name="uploader">上传客户端名称</param>
        /// <param name="layerName">图层名称</param>
        /// <param name="localPath">本地路径</param>
        /// <returns></returns>
        private static bool MulMedia2Gis(MediaREST mediaRest, string mapServerName, string cityServerIp, string keyField, string keyValue, string uploader, string layerName, List<string> localPath)
        {
            // Packs one feature's media for the media service. The GUID field and value identify
            // the feature, the paths are joined by commas, and isDelete is false. An answer with
            // ResultCode above 0 counts as success, and a null answer as failure.
            MobileMediaData mobileMediaData = new MobileMediaData();
            mobileMediaData.fldName = keyField;       //支持多媒体的字段名（参数如："SBM"）
            mobileMediaData.elemGuid = keyValue;     //支持多媒体字段的值（参数如："10050102910008"）
            mobileMediaData.mapServerName = mapServerName; //地图服务名称（参数如："MapGISCitySvr"）
            mobileMediaData.cityServerIp = cityServerIp;//IP地址（参数如："10.4.146.100:6074" or "10.4.146.100"）
            mobileMediaData.uploader = uploader;     //上传人客户端名称（参数如："CaseCenterClient"）
            mobileMediaData.layerName = layerName;   //gis库中图层名称（参数如："管线特征集"）
            mobileMediaData.isDelete = false;
            mobileMediaData.path = string.Join(",", localPath);
            ResultWithoutData answer = mediaRest.UpLoadDeviceMediaFile(mapServerName, mobileMediaData);
            if (answer != null && answer.ResultCode > 0)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// 回写GUID到事件中，打通故障报修到GIS数据的连接
        /// </summary>
        /// <param name="heads"></param>
        /// <param name="datas"></param>
        private static void GUID2BizGatherData(List<String> heads, List<List<String>> datas, string geomType)
        {
            // Each row's GUID is written into FieldName/FieldValue of the report row whose 事件编号 is
            // rebuilt from the point numbers. That is 本点号 for points and 本点号-上点号 for lines, e.g.
            // 11906 and 1 give 11906-1, reversing the split in CreateImport2GisData.
            foreach (List<String> row in datas)
            {
                int idxGuid = heads.IndexOf("GUID");
                int idxGeomType = heads.IndexOf("组分类型");
                int idxPointId = heads.IndexOf("本点号");
                // A missing head column or an empty value skips the row rather than failing.
                if (idxGuid == -1 || idxGeomType == -1 || idxPointId == -1)
                {
                    continue;
                }
                string guid = row[idxGuid];
                string gmType = row[idxGeomType];
                string pointId = row[idxPointId];
                if (String.IsNullOrWhiteSpace(guid) || String.IsNullOrWhiteSpace(gmType) || String.IsNullOrWhiteSpace(pointId))
                {
                    continue;
                }
                String pointOrLineId = pointId;
                if ("管线" == geomType)
                {
                    int idxPointId2 = heads.IndexOf("上点号");
                    if (idxPointId2 == -1)
                    {
                        continue;
                    }
                    string pointId2 = row[idxPointId2];
                    if (String.IsNullOrWhiteSpace(pointId2))
                    {
                        continue;
                    }
                    pointOrLineId = pointOrLineId + "-" + pointId2;
                }
                String sqlText = @"update [CIV_PATROL_ATT_REPORT] 
                                set FieldName='GUID',FieldValue='" + EscapeSql(guid) + @"'
                                where 事件编号='" + EscapeSql(pointOrLineId) + "'";
                DataBaseHelper.ExecuteNonQuery(sqlText);
            }
        }

        /// <summary>
        /// Inserts into GIS the lines recorded in CIV_PATROL_ATT_工程联合线 that join this project with
        /// others. A missing table or a null query result returns success without doing anything.
        /// </summary>
        private static Status GatherUnionLine(string userName, string mapServerName, String pojNo)
        {
            Status status = new Status();
            status.statusCode = "0000";
            status.message = "";
            if (!DataBaseHelper.ExistTable("CIV_PATROL_ATT_工程联合线"))
            {
                return status;
            }
            // LIKE '%...%' matches any 联合标志 that contains the project number as text. Rows flagged
            // 是否删除 = 1 are left out.
            string sqlText = "select * from CIV_PATROL_ATT_工程联合线 where 联合标志 like '%" + EscapeSql(pojNo) + "%' and (是否删除 is null or 是否删除 <>1)";
            DataTable dtUnionLines = DataBaseHelper.ExecuteDataTable(sqlText);
            if (dtUnionLines == null)
            {
                return status;
            }
            foreach (DataRow row in dtUnionLines.Rows)
            {
                // 联合标志 lists project numbers joined by '-'. The line is inserted when any other
                // listed project is already 已入库. For example, with 联合标志 P1-P2, importing P2 after
                // P1 inserts the line, while importing P1 first skips it because P2 isn't 已入库 yet.
                String[] joinPojs = DBTool.ToString(row["联合标志"]).Split('-');
                bool canGather = false;
                foreach (String jPoj in joinPojs)
                {
                    if (jPoj != pojNo)
                    {
                        string gState = "";
                        sqlText = "select 工程状态 from CIV_PATROL_ATT_PROJECT where 事件编号 = '" + EscapeSql(jPoj) + @"'";
                        gState = DBTool.ToString(DataBaseHelper.ExecuteScalar(sqlText));
                        if (gState == "已入库")
                        {
                            canGather = true;
                        }
                    }
                }
                if (canGather)
                {
                    // A line whose layer name isn't found (id -1) is skipped without an error.
                    Int32 layerId = PatrolOper.GetLayerIdByLayerName(DBTool.ToString(row["LayerName"]), mapServerName);
                    if (layerId > -1)
                    {
                        // The geometry's '|' separators become ',' for the edit service. The first
                        // Edit3 call sends only this geometry, and its first result's layer id and
                        // value are passed to the second call along with the attribute heads and
                        // values.
                        string newGeom = DBTool.ToString(row["NewGeom"]).Replace("|", ",");
                        SnapResult snap1 = new EditREST().Edit3(mapServerName, layerId.ToString(), true, true, "", newGeom, 1, "", "", "", "", 1, userName);
                        if (snap1.results.Length == 0)
                        {
                            // The first failing line ends the method with its status. Lines
                            // already inserted stay, and later rows are not processed.
                            status.statusCode = "0006";
                            status.message = "联合线入库失败！";
                            return status;
                        }
                        // A one-row copy of the union-line row goes through CreateImport2GisData
                        // as a line, so it gets the same columns and a fresh GUID as regular
                        // lines.
                        DataTable dtTemp = dtUnionLines.Clone();
                        dtTemp.ImportRow(row);
                        List<String> heads = new List<string>();
                        List<List<String>> datas = new List<List<string>>();
                        CreateImport2GisData(userName, dtTemp, "管线", null, out heads, out datas);
                        SnapResult snap2 = new EditREST().Edit3(mapServerName, snap1.results[0].layerId.ToString(), false, true, snap1.results[0].value, newGeom, 1, string.Join(",", heads.ToArray()), string.Join(",", datas[0].ToArray()), "", "", 1, userName);
                        if (snap2.results.Length == 0)
                        {
                            status.statusCode = "0007";
                            status.message = "联合线入库失败！";
                            return status;
                        }
                        // The GUID sent to GIS is stored back on the union-line row by its 事件编号,
                        // as GUID2BizGatherData does for report rows.
                        int guiIdIdx = heads.IndexOf("GUID");
                        string guidId = datas[0][guiIdIdx];
                        string pojNoTmp = DBTool.ToString(row["事件编号"]);
                        sqlText = @"update [CIV_PATROL_ATT_工程联合线] 
                                set FieldName='GUID',FieldValue='" + EscapeSql(guidId) + @"'
                                where 事件编号='" + EscapeSql(pojNoTmp) + "'";
                        DataBaseHelper.ExecuteNonQuery(sqlText);
                        try
                        {
                            string cityIpPort = WorkFlowSupport.getDataDictValue("本机IP和端口");
                            string cityIp = cityIpPort.Split(':')[0];
                            if (string.IsNullOrWhiteSpace(cityIp)) throw new Exception("数据字典中必须配置本机IP和端口");
                            MulMedia2Gis(userName, mapServerName, heads, datas, cityIp);
                        }
                        catch (Exception ex)
                        {
                            Logger.Append(DateTime.Now, "MulMedia2Gis", "CityServer.GISProject.dll", 0.0, "err", ex.Message, DBTool.GetClientIP());
                        }
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// 允许改变GIS设备的数据状态字段
        /// </summary>
        /// <param name="layerId"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public bool AllowChangeDataStatus(string layerId, string key, string value, out string errMsg)
        {
            // Returns false, blocking the change, when the feature matching key = value in the
            // layer's source table has 数据状态 新采集 or 已复核. Any other status, or no matching row,
            // returns true.
            errMsg = "";
            bool dataTrue = true;
            string constr = ConnectionStringManager.GDBConnectionString;
            // The database name is the text after the first single quote of the GDB connection
            // string; it qualifies the MPDB_FCLS table.
            string gdb = constr.Split('\'')[1];
            string mapName = System.Configuration.ConfigurationManager.AppSettings["MapServerName"];
            // MapServerNameEdit replaces MapServerName when set. An error while reading it is
            // ignored here, and the MapServerName value is kept.
            try
            {
                //地图服务配置文件中不为空的时候使用地图服务配置文件
                string tempEdit = System.Configuration.ConfigurationManager.AppSettings["MapServerNameEdit"];
                if (!string.IsNullOrEmpty(tempEdit))
                {
                    mapName = tempEdit;
                }
            }
            catch (Exception)
            {

            }
            if (string.IsNullOrEmpty(mapName))
            {
                throw new Exception("地图配置为空");
            }
            var mapInfo = SvrTool.GetMapInfo(mapName);

            //设备的图层名称feature2
            string feature2Name = mapInfo.Layers.Find(l => l.ID == layerId).FeatureName;
            //获取feature2数据源表名称
            string sqlText = "select [FCLSID] from [" + gdb + "].[MPDB_FCLS] where name='" + EscapeSql(feature2Name) + "'";
            string tbNmae = "MA" + DBTool.ToString(DataBaseHelper.ExecuteScalar(sqlText, constr, out errMsg));

            //进度乱，根据数据状态数据来限制是否允许改变状态字段
            sqlText = "select 数据状态 from " + tbNmae + " where " + EscapeSqlName(key) + @" = '" + EscapeSql(value) + "'";
            string dataStatus = DBTool.ToString(DataBaseHelper.ExecuteScalar(sqlText, constr, out errMsg));
            if (dataStatus == "新采集" || dataStatus == "已复核")
            {
                dataTrue = false;
            }
            return dataTrue;
        }
        public bool EditGisDataStatus(string layerName, string layerId, string key, string value, string status, out string errMsg)
        {
            // Changes one GIS feature's 数据状态 through Edit2. It needs a layer id or a layer name,
            // and an empty key means the value is an OID.
            if (string.IsNullOrWhiteSpace(layerId) && string.IsNullOrWhiteSpace(layerName))
            {
                errMsg = "图层ID和图层名称不能同时为空";
                return false;
            }
            if (string.IsNullOrWhiteSpace(key))
            {
                key = "OID";
            }

            SnapResult result = new SnapResult();
            EditREST rest = new EditREST();

            string mapName = System.Configuration.ConfigurationManager.AppSettings["MapServerName"];
            // Unlike AllowChangeDataStatus, a failure while reading MapServerNameEdit aborts here
            // with its message.
            try
            {
                //地图服务配置文件中不为空的时候使用地图服务配置文件
                string tempEdit = System.Configuration.ConfigurationManager.AppSettings["MapServerNameEdit"];
                if (!string.IsNullOrEmpty(tempEdit))
                {
                    mapName = tempEdit;
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return false;
            }
            if (string.IsNullOrEmpty(mapName))
            {
                errMsg = "地图配置为空";
                return false;
            }

            // The id is resolved from the name only when it is missing. If no layer matches, Find
            // returns null, and the resulting exception's text becomes errMsg.
            if (string.IsNullOrWhiteSpace(layerId) && !string.IsNullOrWhiteSpace(layerName))
            {
                var mapInfo = SvrTool.GetMapInfo(mapName);
                try
                {
                    layerId = mapInfo.Layers.Find(l => l.FeatureName == Convert.ToString(layerName)).ID;
                }
                catch (Exception ex)
                {
                    errMsg = ex.Message;
                    return false;
                }
            }
            // A blocked change returns true without editing, with errMsg as AllowChangeDataStatus
            // left it.
            bool dataTrue = AllowChangeDataStatus(layerId, key, value, out errMsg);
            if (!dataTrue)
                return true;

            // For OID keys the value is passed in the OID position, and otherwise in the key-value
            // position. An empty edit result returns false.
            if (key.ToLower() == "oid")
            {
                result = rest.Edit2(mapName, layerId, "", false, false, value, "", 1, "数据状态", status, "", "", 1, "", "");
            }
            else
            {
                result = rest.Edit2(mapName, layerId, value, false, false, "", "", 1, "数据状态", status, "", "", 1, "", "");
            }
            if (result == null || result.results == null || result.results.Length == 0)
            {
                errMsg = "数据状态修改失败";
                return false;
            }
            return true;
        }
    }
}
