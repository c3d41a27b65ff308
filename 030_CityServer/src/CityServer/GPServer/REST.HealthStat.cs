/*
 * Serves pipe network health statistics and single-record health details as JSON over the REST
 * service. Every statistics method follows the same path: it finds the pipe line layers of the
 * named map service, maps each layer name to its "健康检查结果" table, unions those tables into one SQL
 * query grouped by 分区名称, and folds the sums into a FeatureSet. PipeNetHealthStat uses fixed age
 * bands. The other statistics methods and PipeNetHealthGetinfo take their score expression and
 * level thresholds from PipeNetHealthSettings01.json. Results come back in units of the stored 管长
 * divided by 1000, rounded to two decimals. The update methods pass edits on to ProfileMapClient.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CityServer.DataTypes;
using CityServer.Lawer;
using System.Linq;
using CityServer.DataTypes.Validate;
using System.ServiceModel.Channels;
using System.ServiceModel;
using System.IO;
using CityServer.Lawer.MapServerProxy.GSF1;
using Newtonsoft.Json;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.Lawer.GISServerK9.directOperateGISDatabase;
using System.Data;
using NPOI.SS.UserModel;
using CityServer.GPServer.supportClasses;
using CityServer.Lawer.MapServerProxy.WMTSPublish;
using System.ServiceModel.Web;
using ICSharpCode.SharpZipLib.Zip;
using join = System.IO.Path;
using System.Data.SqlClient;
using CityServer.ExportExcel;
using CityServer.GPServer.supportClasses.attPreview;
using NPOI.HSSF.UserModel;

namespace CityServer.GPServer
{
    public partial class REST : IREST
    {
        /// <summary>
        /// Totals pipe length per patrol area in five age bands from 敷设年代, plus one 全区 row for all
        /// areas. Layer IDs come from the civFeatureTypeJSLine layers, or from civFeatureTypeRQLine
        /// when none exist. A service with neither type throws.
        /// </summary>
        public Message PipeNetHealthStat(string mapServerName)
        {
            var info = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            List<LayerInfo> layerlist = info.GetLayerInfosByCivFeatureType("civFeatureTypeJSLine");
            if (layerlist == null || layerlist.Count < 1)
            {
                layerlist = info.GetLayerInfosByCivFeatureType("civFeatureTypeRQLine");
            }
            if (layerlist == null || layerlist.Count < 1)
                throw new Exception("没有可支持的管网图层");
            List<string> layerids = new List<string>();
            foreach (LayerInfo layer in layerlist)
            {
                layerids.Add(layer.id.ToString());
            }
            // Layer names are the lookup keys for the health result tables. The name with "健康检查结果"
            // appended is resolved to a database table name further down.
            var tabelnamelist = new List<string>();
            foreach (var layerid in layerids)
            {
                var layerDetail = info.GetLayerDetails(int.Parse(layerid));
                tabelnamelist.Add(layerDetail.name);
            }
            // Column order of the result matches the band order used below: 优 takes level1 (the
            // newest pipes) and 差 takes level5 (the oldest).
            var fset = new FeatureSet();
            fset.layerId = 0;
            fset.displayFieldName = "分区";
            fset.features = new List<Feature>();
            fset.geometryType = "civGeometryPolygon";
            fset.layerName = "巡检分区";
            fset.fieldAliases = new Dictionary<string, string>();
            fset.fields = new List<DataTypes.Field>();
            fset.fieldAliases.Add("分区", "分区");
            fset.fields.Add(new DataTypes.Field { alias = "分区", name = "分区", visible = true, type = "civFieldTypeString" });
            fset.fieldAliases.Add("优", "优");
            fset.fields.Add(new DataTypes.Field { alias = "优", name = "优", visible = true, type = "civFieldTypeString" });
            fset.fieldAliases.Add("良", "良");
            fset.fields.Add(new DataTypes.Field { alias = "良", name = "良", visible = true, type = "civFieldTypeString" });
            fset.fieldAliases.Add("中", "中");
            fset.fields.Add(new DataTypes.Field { alias = "中", name = "中", visible = true, type = "civFieldTypeString" });
            fset.fieldAliases.Add("可", "可");
            fset.fields.Add(new DataTypes.Field { alias = "可", name = "可", visible = true, type = "civFieldTypeString" });
            fset.fieldAliases.Add("差", "差");
            fset.fields.Add(new DataTypes.Field { alias = "差", name = "差", visible = true, type = "civFieldTypeString" });
            // Only active areas (ISEXIST = 1) of AREATYPE 0 become features. Each one keeps its
            // polygon so the client can draw it.
            var patrolAreas = new List<PatrolArea>();
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.PatrolConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "select [ID], [NAME], [AREAPOLYGON] from [CIV_PATROL_AREA] where [ISEXIST] = 1 and AREATYPE = 0";
                    using (SqlDataReader rdr = cmd.ExecuteReader())
                    {
                        while (rdr.Read())
                        {
                            var pArea = new PatrolArea();
                            pArea.id = int.Parse(rdr["ID"].ToString());
                            pArea.areaName = rdr["NAME"].ToString();
                            pArea.area = Polygon.fromJSON(rdr["AREAPOLYGON"].ToString());
                            patrolAreas.Add(pArea);
                        }
                    }
                }
            }

            DataSet ds = null;
            using (GisDataHelp db = new GisDataHelp())
            {
                string viewSql = "";
                string tmpName = "";
                string tablename = "";
                foreach (string name in tabelnamelist)
                {
                    // Layers with no matching health table are skipped. If none match, viewSql
                    // stays empty, no query runs, ds stays null and the response holds only field
                    // definitions.
                    tmpName = name + "健康检查结果";
                    tablename = db.GetTableName(tmpName);
                    if (string.IsNullOrEmpty(tablename))
                        continue;
                    // Each table adds one SELECT, joined with UNION ALL, so the outer query groups
                    // rows from every pipe layer together.
                    if (!string.IsNullOrEmpty(viewSql))
                    {
                        viewSql += " union all ";
                    }
                    viewSql += "select 管长 ,分区名称, 敷设年代 from" + tablename;
                }
                if (!string.IsNullOrWhiteSpace(viewSql))
                {
                    // datediff(year, …) counts calendar year boundaries crossed. A pipe laid 45
                    // years ago adds its 管长 to level4 (40 to 49 years), and one laid 5 years ago
                    // adds it to level1. Each row falls into exactly one band.
                    viewSql = "SELECT 分区名称, " +
                                    "SUM((CASE WHEN datediff(year,敷设年代,GetDate()) >= 50 THEN 管长 ELSE 0 END)) AS level5, " +
                                    "SUM((CASE WHEN datediff(year,敷设年代,GetDate()) >= 40 and datediff(year,敷设年代,GetDate()) <50 THEN 管长 ELSE 0 END)) AS level4," +
                                    "SUM((CASE WHEN datediff(year,敷设年代,GetDate()) >= 20 and datediff(year,敷设年代,GetDate()) <40 THEN 管长 ELSE 0 END)) AS level3," +
                                    "SUM((CASE WHEN datediff(year,敷设年代,GetDate()) >= 10 and datediff(year,敷设年代,GetDate()) <20 THEN 管长 ELSE 0 END)) AS level2," +
                                    "SUM((CASE WHEN datediff(year,敷设年代,GetDate()) < 10 THEN 管长 ELSE 0 END)) AS level1 FROM (" + viewSql + ") tb1 GROUP BY 分区名称";
                    ds = db.Query(viewSql);
                }
            }

            // The query returns one row per 分区名称. Patrol areas are then matched to those rows by
            // name, so a name spelled differently in the two databases gets zero totals.
            if (ds != null && ds.Tables[0] != null)
            {
                double level1;
                double level2;
                double level3;
                double level4;
                double level5;
                foreach (PatrolArea pArea in patrolAreas)
                {
                    level1 = 0;
                    level2 = 0;
                    level3 = 0;
                    level4 = 0;
                    level5 = 0;

                    // Compute over rows matching no row returns DBNull, whose ToString is empty.
                    // The empty check therefore leaves that band at 0 for areas with no pipes.
                    var tmpStr = ds.Tables[0].Compute("SUM(level1)", "分区名称 = '" + pArea.areaName + "'").ToString();
                    if (!string.IsNullOrEmpty(tmpStr))
                    {
                        level1 = double.Parse(tmpStr);
                    }
                    tmpStr = ds.Tables[0].Compute("SUM(level2)", "分区名称 = '" + pArea.areaName + "'").ToString();
                    if (!string.IsNullOrEmpty(tmpStr))
                    {
                        level2 = double.Parse(tmpStr);
                    }
                    tmpStr = ds.Tables[0].Compute("SUM(level3)", "分区名称 = '" + pArea.areaName + "'").ToString();
                    if (!string.IsNullOrEmpty(tmpStr))
                    {
                        level3 = double.Parse(tmpStr);
                    }
                    tmpStr = ds.Tables[0].Compute("SUM(level4)", "分区名称 = '" + pArea.areaName + "'").ToString();
                    if (!string.IsNullOrEmpty(tmpStr))
                    {
                        level4 = double.Parse(tmpStr);
                    }
                    tmpStr = ds.Tables[0].Compute("SUM(level5)", "分区名称 = '" + pArea.areaName + "'").ToString();
                    if (!string.IsNullOrEmpty(tmpStr))
                    {
                        level5 = double.Parse(tmpStr);
                    }

                    // Lengths are divided by 1000 and rounded to two places. For example, a sum of
                    // 12345.6 gives 12.35.
                    var feature = new Feature();
                    feature.geometry = pArea.area;
                    feature.attributes = new Dictionary<string, object>();
                    feature.attributes.Add("分区", pArea.areaName);
                    feature.attributes.Add("优", Math.Round(level1 / 1000, 2));
                    feature.attributes.Add("良", Math.Round(level2 / 1000, 2));
                    feature.attributes.Add("中", Math.Round(level3 / 1000, 2));
                    feature.attributes.Add("可", Math.Round(level4 / 1000, 2));
                    feature.attributes.Add("差", Math.Round(level5 / 1000, 2));
                    fset.features.Add(feature);
                }

                // An empty filter sums every grouped row, including 分区名称 values that match no
                // patrol area. The 全区 totals can therefore exceed the sum of the per-area
                // features.
                level1 = ParseSumOrZero(ds.Tables[0].Compute("SUM(level1)", ""));
                level2 = ParseSumOrZero(ds.Tables[0].Compute("SUM(level2)", ""));
                level3 = ParseSumOrZero(ds.Tables[0].Compute("SUM(level3)", ""));
                level4 = ParseSumOrZero(ds.Tables[0].Compute("SUM(level4)", ""));
                level5 = ParseSumOrZero(ds.Tables[0].Compute("SUM(level5)", ""));

                // The 全区 summary feature has no geometry and is always added last, after the
                // per-area features.
                var feature2 = new Feature();
                feature2.geometry = null;
                feature2.attributes = new Dictionary<string, object>();
                feature2.attributes.Add("分区", "全区");
                feature2.attributes.Add("优", Math.Round(level1 / 1000, 2));
                feature2.attributes.Add("良", Math.Round(level2 / 1000, 2));
                feature2.attributes.Add("中", Math.Round(level3 / 1000, 2));
                feature2.attributes.Add("可", Math.Round(level4 / 1000, 2));
                feature2.attributes.Add("差", Math.Round(level5 / 1000, 2));
                fset.features.Add(feature2);
            }

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(fset),
                                    "application/json; charset=utf-8");
        }



        /// <summary>
        /// Works like PipeNetHealthStat, but it scores each pipe with the SQL expression in
        /// settingInfo.condition and bands the score by the configured indexLevels. The output
        /// columns are the level names.
        /// </summary>
        public Message PipeNetHealthStatByArea(string mapServerName)
        {
            var info = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            List<LayerInfo> layerlist = info.GetLayerInfosByCivFeatureType("civFeatureTypeJSLine");
            if (layerlist == null || layerlist.Count < 1)
            {
                layerlist = info.GetLayerInfosByCivFeatureType("civFeatureTypeRQLine");
            }
            if (layerlist == null || layerlist.Count < 1)
                throw new Exception("没有可支持的管网图层");
            List<string> layerids = new List<string>();
            foreach (LayerInfo layer in layerlist)
            {
                layerids.Add(layer.id.ToString());
            }
            var tabelnamelist = new List<string>();
            foreach (var layerid in layerids)
            {
                var layerDetail = info.GetLayerDetails(int.Parse(layerid));
                tabelnamelist.Add(layerDetail.name);
            }

            #region 读取评估参数
            // Later steps read settingInfo.condition and indexLevels directly, so this settings
            // file is expected to exist and hold those values.
            var configPath = "";
            configPath = join.Combine(AppHome.ConfigCenter, AppConfigXml.SolutionName, "PipeNetHealthSettings01.json");
            var str = "";
            if (File.Exists(configPath))
            {
                using (var reader = File.OpenRead(configPath))
                {
                    using (var sreader = new StreamReader(reader))
                    {
                        str = sreader.ReadToEnd();
                    }
                }
            }
            PipeNetHealthStatting settingInfo = JsonConvert.DeserializeObject<PipeNetHealthStatting>(str);
            #endregion

            var fset = new FeatureSet();
            fset.layerId = 0;
            fset.displayFieldName = "分区";
            fset.features = new List<Feature>();
            fset.geometryType = "civGeometryPolygon";
            fset.layerName = "巡检分区";
            fset.fieldAliases = new Dictionary<string, string>();
            fset.fields = new List<DataTypes.Field>();
            fset.fieldAliases.Add("分区", "分区");
            fset.fields.Add(new DataTypes.Field { alias = "分区", name = "分区", visible = true, type = "civFieldTypeString" });
            // One output column is added per configured level, in configuration order. Level names
            // must be unique, because they become dictionary keys.
            for (int i = 0; i < settingInfo.indexLevels.Count; i++)
            {
                fset.fieldAliases.Add(settingInfo.indexLevels[i].levelName, settingInfo.indexLevels[i].levelName);
                fset.fields.Add(new DataTypes.Field { alias = settingInfo.indexLevels[i].levelName, name = settingInfo.indexLevels[i].levelName, visible = true, type = "civFieldTypeString" });
            }

            var patrolAreas = new List<PatrolArea>();
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.PatrolConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "select [ID], [NAME], [AREAPOLYGON] from [CIV_PATROL_AREA] where [ISEXIST] = 1 and AREATYPE = 0";
                    using (SqlDataReader rdr = cmd.ExecuteReader())
                    {
                        while (rdr.Read())
                        {
                            var pArea = new PatrolArea();
                            pArea.id = int.Parse(rdr["ID"].ToString());
                            pArea.areaName = rdr["NAME"].ToString();
                            pArea.area = Polygon.fromJSON(rdr["AREAPOLYGON"].ToString());
                            patrolAreas.Add(pArea);
                        }
                    }
                }
            }

            DataSet ds = null;
            using (GisDataHelp db = new GisDataHelp())
            {
                string viewSql = "";
                string tmpName = "";
                string tablename = "";
                foreach (string name in tabelnamelist)
                {
                    tmpName = name + "健康检查结果";
                    tablename = db.GetTableName(tmpName);
                    if (string.IsNullOrEmpty(tablename))
                        continue;
                    if (!string.IsNullOrEmpty(viewSql))
                    {
                        viewSql += " union all ";
                    }
                    // The configured condition is placed verbatim into the SELECT as the computed
                    // column result. It must therefore be a valid SQL expression over the health
                    // table's columns.
                    viewSql += string.Format("select 管长 ,分区名称, ({0})result from", settingInfo.condition) + tablename;
                }
                if (!string.IsNullOrWhiteSpace(viewSql))
                {
                    string viewStatSql = "SELECT 分区名称,";
                    for (int i = 0; i < settingInfo.indexLevels.Count; i++)
                    {
                        // Bands are built from consecutive maxValue thresholds. With maxValues 60,
                        // 80 and 100: level1 covers 0 ≤ result ≤ 60, level2 covers 60 < result ≤
                        // 80, and level3 covers result > 80. The last level's own maxValue is
                        // never used. Scores below 0 fall in no band.
                        if (i == 0)
                            viewStatSql += string.Format("SUM((CASE WHEN result >= 0 and  result <= {1} THEN 管长 ELSE 0 END)) AS level{2},", settingInfo.condition, settingInfo.indexLevels[i].maxValue, (i + 1).ToString());
                        else if (i == settingInfo.indexLevels.Count - 1)
                            viewStatSql += string.Format("SUM((CASE WHEN result > {1} THEN 管长 ELSE 0 END)) AS level{2},", settingInfo.condition, settingInfo.indexLevels[i - 1].maxValue, (i + 1).ToString());
                        else
                            viewStatSql += string.Format("SUM((CASE WHEN result > {1} and  result <= {2} THEN 管长 ELSE 0 END)) AS level{3},", settingInfo.condition, settingInfo.indexLevels[i - 1].maxValue, settingInfo.indexLevels[i].maxValue, (i + 1).ToString());
                    }
                    // Every CASE term ends with a comma, so the trailing one is removed before
                    // FROM is appended.
                    viewStatSql = viewStatSql.TrimEnd(',');
                    viewStatSql += " FROM (" + viewSql + ") tb1 GROUP BY 分区名称";
                    ds = db.Query(viewStatSql);
                }
            }

            if (ds != null && ds.Tables[0] != null)
            {
                double level = 0;
                foreach (PatrolArea pArea in patrolAreas)
                {
                    // level is reset once per area, not once per band. The value placed under each
                    // band comes from the Compute result when it is not empty.
                    level = 0;
                    var feature = new Feature();
                    feature.geometry = pArea.area;
                    feature.attributes = new Dictionary<string, object>();
                    feature.attributes.Add("分区", pArea.areaName);
                    for (int i = 0; i < settingInfo.indexLevels.Count; i++)
                    {
                        // The column aliases level1…levelN follow the indexLevels order. Index i
                        // therefore reads the band built for indexLevels[i].
                        var fldStr = string.Format("SUM(level{0})", (i + 1).ToString());
                        var tmpStr = ds.Tables[0].Compute(fldStr, "分区名称 = '" + pArea.areaName + "'").ToString();
                        if (!string.IsNullOrEmpty(tmpStr))
                        {
                            level = double.Parse(tmpStr);
                        }
                        feature.attributes.Add(settingInfo.indexLevels[i].levelName, Math.Round(level / 1000, 2));
                    }
                    fset.features.Add(feature);
                }

                var feature2 = new Feature();
                feature2.geometry = null;
                feature2.attributes = new Dictionary<string, object>();
                feature2.attributes.Add("分区", "全区");
                for (int i = 0; i < settingInfo.indexLevels.Count; i++)
                {
                    // ParseSumOrZero turns the DBNull from an empty table into 0, so the 全区 row
                    // always has every level column.
                    level = ParseSumOrZero(ds.Tables[0].Compute("SUM(level" + (i + 1).ToString() + ")", ""));
                    feature2.attributes.Add(settingInfo.indexLevels[i].levelName, Math.Round(level / 1000, 2));
                }
                fset.features.Add(feature2);
            }

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(fset),
                                    "application/json; charset=utf-8");
        }



        /// <summary>
        /// Produces one non-spatial feature per configured level, holding the level name, the total
        /// length across all areas and the level's color. It is suited to a legend or chart rather
        /// than a map.
        /// </summary>
        public Message PipeNetHealthStatTotal(string mapServerName)
        {
            var info = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            List<LayerInfo> layerlist = info.GetLayerInfosByCivFeatureType("civFeatureTypeJSLine");
            if (layerlist == null || layerlist.Count < 1)
            {
                layerlist = info.GetLayerInfosByCivFeatureType("civFeatureTypeRQLine");
            }
            if (layerlist == null || layerlist.Count < 1)
                throw new Exception("没有可支持的管网图层");
            List<string> layerids = new List<string>();
            foreach (LayerInfo layer in layerlist)
            {
                layerids.Add(layer.id.ToString());
            }
            var tabelnamelist = new List<string>();
            foreach (var layerid in layerids)
            {
                var layerDetail = info.GetLayerDetails(int.Parse(layerid));
                tabelnamelist.Add(layerDetail.name);
            }

            #region 读取评估参数
            var configPath = "";
            configPath = join.Combine(AppHome.ConfigCenter, AppConfigXml.SolutionName, "PipeNetHealthSettings01.json");
            var str = "";
            if (File.Exists(configPath))
            {
                using (var reader = File.OpenRead(configPath))
                {
                    using (var sreader = new StreamReader(reader))
                    {
                        str = sreader.ReadToEnd();
                    }
                }
            }
            PipeNetHealthStatting settingInfo = JsonConvert.DeserializeObject<PipeNetHealthStatting>(str);
            #endregion

            var fset = new FeatureSet();
            fset.layerId = 0;
            fset.displayFieldName = "分区";
            fset.features = new List<Feature>();
            fset.geometryType = "civGeometryPolygon";
            fset.layerName = "巡检分区";
            fset.fieldAliases = new Dictionary<string, string>();
            fset.fields = new List<DataTypes.Field>();
            fset.fieldAliases.Add("级别", "级别");
            fset.fieldAliases.Add("管长", "管长");
            fset.fieldAliases.Add("图例", "图例");
            fset.fields.Add(new DataTypes.Field { alias = "级别", name = "级别", visible = true, type = "civFieldTypeString" });
            fset.fields.Add(new DataTypes.Field { alias = "管长", name = "管长", visible = true, type = "civFieldTypeString" });
            fset.fields.Add(new DataTypes.Field { alias = "图例", name = "图例", visible = true, type = "civFieldTypeString" });

            DataSet ds = null;
            using (GisDataHelp db = new GisDataHelp())
            {
                string viewSql = "";
                string tmpName = "";
                string tablename = "";
                foreach (string name in tabelnamelist)
                {
                    tmpName = name + "健康检查结果";
                    tablename = db.GetTableName(tmpName);
                    if (string.IsNullOrEmpty(tablename))
                        continue;
                    if (!string.IsNullOrEmpty(viewSql))
                    {
                        viewSql += " union all ";
                    }
                    viewSql += string.Format("select 管长 ,分区名称, ({0})result from", settingInfo.condition) + tablename;
                }
                if (!string.IsNullOrWhiteSpace(viewSql))
                {
                    // Unlike the per-area version, the first band has no lower bound of 0, so
                    // negative scores count toward level1.
                    string viewStatSql = "SELECT ";
                    for (int i = 0; i < settingInfo.indexLevels.Count; i++)
                    {
                        if (i == 0)
                            viewStatSql += string.Format("SUM(CASE WHEN result <= {0} THEN 管长 ELSE 0 END) AS level{1},", settingInfo.indexLevels[i].maxValue, (i + 1).ToString());
                        else if (i == settingInfo.indexLevels.Count - 1)
                            viewStatSql += string.Format("SUM(CASE WHEN result > {0} THEN 管长 ELSE 0 END) AS level{1},", settingInfo.indexLevels[i - 1].maxValue, (i + 1).ToString());
                        else
                            viewStatSql += string.Format("SUM(CASE WHEN result > {0} and result <= {1} THEN 管长 ELSE 0 END) AS level{2},", settingInfo.indexLevels[i - 1].maxValue, settingInfo.indexLevels[i].maxValue, (i + 1).ToString());
                    }
                    viewStatSql = viewStatSql.TrimEnd(',');
                    // The grouping still yields one row per area. The loop below sums those rows
                    // back into overall totals with an empty filter.
                    viewStatSql += " FROM (" + viewSql + ") tb1 GROUP BY 分区名称";
                    ds = db.Query(viewStatSql);
                }
            }

            if (ds != null && ds.Tables[0] != null)
            {
                double level = 0;
                level = 0;
                // level starts at 0 outside the loop and is not reset inside it. Each band takes
                // its value from the Compute result whenever that result is not empty.
                for (int i = 0; i < settingInfo.indexLevels.Count; i++)
                {
                    var feature = new Feature();
                    feature.geometry = null;
                    feature.attributes = new Dictionary<string, object>();
                    feature.attributes.Add("级别", settingInfo.indexLevels[i].levelName);
                    var fldStr = string.Format("SUM(level{0})", (i + 1).ToString());

                    var tmpStr = ds.Tables[0].Compute(fldStr, "").ToString();
                    if (!string.IsNullOrEmpty(tmpStr))
                    {
                        level = double.Parse(tmpStr);
                    }
                    feature.attributes.Add("管长", Math.Round(level / 1000, 2));

                    // color passes through from the settings unchanged as the 图例 value.
                    feature.attributes.Add("图例", settingInfo.indexLevels[i].color);
                    fset.features.Add(feature);
                }
            }

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(fset),
                                    "application/json; charset=utf-8");
        }



        /// <summary>
        /// Returns the health record with the given GUID from the layer's health result table. The
        /// record's score is computed with the configured condition, and the fields listed in
        /// PipeNetHealthSettings.json are exposed with their aliases.
        /// </summary>
        public Message PipeNetHealthGetinfo(string mapServerName, string layerId, string guid)
        {
            var info = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            var LayerInfo = info.GetLayerDetails(int.Parse(layerId));
            var str = "";
            var configPath = join.Combine(AppHome.ConfigCenter, AppConfigXml.SolutionName, "PipeNetHealthSettings01.json");
            if (File.Exists(configPath))
            {
                using (var reader = File.OpenRead(configPath))
                {
                    using (var sreader = new StreamReader(reader))
                    {
                        str = sreader.ReadToEnd();
                    }
                }
            }
            PipeNetHealthStatting staInfo = JsonConvert.DeserializeObject<PipeNetHealthStatting>(str);

            // The displayFieldName and layer identity are set before the query. A GUID that
            // matches no row still returns this shell, with value 0 and no attributes or fields.
            IdentifyResult idResult = new IdentifyResult();
            idResult.layerId = int.Parse(layerId);
            idResult.layerName = LayerInfo.name;
            idResult.displayFieldName = "总分";
            idResult.relationships = null;
            idResult.hasMediaFile = false;
            idResult.geometry = null;
            idResult.geometryType = null;

            DataSet ds = null;
            using (GisDataHelp db = new GisDataHelp())
            {
                string viewSql = "";
                string tmpName = "";
                string tablename = "";
                tmpName = LayerInfo.name + "健康检查结果";
                tablename = db.GetTableName(tmpName);
                // Single quotes in guid are doubled so the value stays inside its string literal.
                // A null guid becomes an empty string, which matches no row.
                viewSql = string.Format("select t.*, ({0})result from {1} t where  GUID = '{2}' ", staInfo.condition, tablename, (guid ?? "").Replace("'", "''"));
                ds = db.Query(viewSql);
            }

            // A missing PipeNetHealthSettings.json leaves this list empty, so only the score is
            // returned.
            var dictList = new List<PipeNetHealthItem>();
            //第二步：读取条件字段
            configPath = join.Combine(AppHome.ConfigCenter, AppConfigXml.SolutionName, "PipeNetHealthSettings.json");
            if (File.Exists(configPath))
            {
                str = "";
                using (var reader = File.OpenRead(configPath))
                {
                    using (var sreader = new StreamReader(reader))
                    {
                        str = sreader.ReadToEnd();
                        // The custom converter is passed in to deserialize the item list. Each
                        // item's name must match a column of the health table, or the row lookup
                        // below throws.
                        dictList = JsonConvert.DeserializeObject<List<PipeNetHealthItem>>(str, new JsonPipeNetHealthItemConverter());
                    }
                }
            }

            if (ds != null && ds.Tables != null && ds.Tables.Count > 0 && ds.Tables[0] != null
                && ds.Tables[0].Rows != null && ds.Tables[0].Rows.Count > 0)
            {
                double val = 0;
                // Only the first matching row is used. An empty result column leaves the score at
                // 0.
                var valstr = ds.Tables[0].Rows[0]["result"].ToString();
                if (!string.IsNullOrEmpty(valstr))
                {
                    val = double.Parse(valstr); ;
                }

                idResult.value = val;
                idResult.attributes = new Dictionary<string, System.Object>();
                idResult.fields = new List<DataTypes.Field>();
                for (int i = 0; i < dictList.Count; i++)
                {
                    // Values are returned as strings, matching the civFieldTypeString type
                    // declared for every field.
                    var newVal = ds.Tables[0].Rows[0][dictList[i].name].ToString();
                    idResult.attributes.Add(dictList[i].name, newVal);
                    idResult.fields.Add(new DataTypes.Field { alias = dictList[i].alias, name = dictList[i].name, visible = true, type = "civFieldTypeString" });
                }
            }

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(idResult),
                                    "application/json; charset=utf-8");
        }


        /// <summary>
        /// Forwards the field values, geometry and where clause to
        /// ProfileMapClient.UpdateHealthTblRcd for the given layer. Only a return value of exactly
        /// "1" counts as success. Anything else gives the failure JSON, while exceptions propagate.
        /// </summary>
        public Message UpdateHealthTblRcd(string mapServerName, string fldValInfo, string geometry, string layerId, string where)
        {
            var mapService = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            var proMapLyr = new ProfileMapClient(mapService);
            string IsUpdate = proMapLyr.UpdateHealthTblRcd(mapService, int.Parse(layerId), fldValInfo, Geometry.fromJSON(geometry), where);
            if (IsUpdate == "1")
            {
                return WebOperationContext.Current.CreateTextResponse(Utils.ToJSONSuccess("更新成功"),
                                    "application/json; charset=utf-8");
            }
            else
            {
                return WebOperationContext.Current.CreateTextResponse(Utils.ToJSONFault("更新失败"),
                                    "application/json; charset=utf-8");
            }
        }
        /// <summary>
        /// Form-post variant of UpdateHealthTblRcd. It reads the whole body as URL-encoded
        /// key/value pairs. A key missing from the body arrives as null.
        /// </summary>
        public Message UpdateHealthTblRcdPost(string mapServerName, Stream requestStream)
        {
            // The body is decoded with the process default encoding, not UTF-8, before the
            // query-string parsing takes place.
            using (StreamReader sReader = new StreamReader(requestStream, System.Text.Encoding.Default))
            {
                var reqStr = sReader.ReadToEnd();

                var xData = System.Web.HttpUtility.ParseQueryString(reqStr);

                return this.UpdateHealthTblRcd(mapServerName, xData["fldValInfo"], xData["geometry"], xData["layerId"], xData["where"]);
            }
        }

        /// <summary>
        /// Converts a DataTable.Compute result to a double. Null or DBNull (empty ToString) gives
        /// 0, and any other text must parse as a number or double.Parse throws.
        /// </summary>
        private static double ParseSumOrZero(object value)
        {
            var s = value == null ? "" : value.ToString();
            return string.IsNullOrEmpty(s) ? 0 : double.Parse(s);
        }
    }
}
