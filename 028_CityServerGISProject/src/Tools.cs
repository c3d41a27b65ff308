/*
 * Shared helpers for the GIS project code: quote-escaping for SQL text and a cached flag read from
 * the system dictionary. They also build cached per-layer lists of multimedia and image fields
 * from the layer configuration and each feedback table's schema. The remaining helpers resolve
 * attachment paths and compute great-circle distance between GPS points. The caches are private
 * static fields filled on first use and never cleared in this class, so later configuration
 * changes are not picked up while the process runs. The classes that follow only carry data in
 * public fields.
 */
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using CityServer.Lawer.SQLServerTools;
using TelnoDex;
using Peldavia_MapGISCitySvr_Edit;
using System.IO;
using CityServer.FileDownload;
using Newtonsoft.Json;

namespace CityServer.GISProject
{
    /// <summary>
    /// 工具方法
    /// </summary>
    public class Tools
    {
        /// <summary>
        /// The radius is in kilometres; CalcLatLngDistance multiplies by 1000 to return metres.
        /// </summary>
        private const double EARTH_RADIUS = 6378.137;

        /// <summary>
        /// Caches the flag as the text "True" or "False" and stays null until the first read.
        /// </summary>
        private static string _IsWebMKT = null;
        private static Dictionary<string, List<string>> _layerMulMediaFields = null;
        private static Dictionary<string, List<string>> _layerImageFields = null;

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        internal static string SqlText(string value)
        {
            // Doubles every single quote, so it's becomes it''s. Null stays null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 手持端是否使用Web墨卡托坐标系
        /// </summary>
        public static bool IsWebMKT()
        {
            // Queries the database once per process and compares the SpatialReference node under
            // 手持参数配置 with the literal 102100.
            if (_IsWebMKT == null)
            {
                string sql = @"SELECT T1.NODEVALUE
                          FROM [SYSDATADICTIONARY] T1
                          join [SYSDATADICTIONARY] T2 on T1.[PARENTID]= T2.[NODEID]
                          where T1.[NODENAME]= 'SpatialReference' 
                          and T2.[NODENAME]= '手持参数配置'";
                _IsWebMKT = (DBTool.ToString(DataBaseHelper.ExecuteScalar(sql)) == "102100").ToString();
            }
            return bool.Parse(_IsWebMKT);
        }

        /// <summary>
        /// 加载各图层的多媒体字段
        /// </summary>
        public static Dictionary<string, List<string>> LoadLayerMulMediaFieldDic()
        {
            // Once built, the dictionary is returned as is, even when it is empty.
            if (_layerMulMediaFields != null)
            {
                return _layerMulMediaFields;
            }
            Dictionary<string, List<string>> dic = new Dictionary<string, List<string>>();
            // Loads every configuration with no station scope.
            Results<LayerConfig> configs = ProjectSettingOper.GetLayerConfigs("");
            if (configs == null || configs.getMe == null)
            {
                return _layerMulMediaFields = dic;
            }
            foreach (LayerConfig config in configs.getMe)
            {
                string layer = config.GIS图层;
                // Several configurations can share one GIS图层, so their fields accumulate into a
                // single list and a field name can appear twice.
                if (!dic.ContainsKey(layer))
                {
                    dic.Add(layer, new List<string>());
                }
                List<FieldSchema> schemas = ToolMethod.GetFieldSchemaByTableName(config.反馈表名, "");
                if (schemas == null)
                {
                    continue;
                }
                List<string> fields = dic[layer];
                foreach (FieldSchema schema in schemas)
                {
                    // A field counts when its Shape mentions 附件, 图片, 录音 or 视频.
                    if (schema.Shape.Contains("附件") || schema.Shape.Contains("图片") || schema.Shape.Contains("录音") || schema.Shape.Contains("视频"))
                    {
                        fields.Add(schema.FieldName);
                    }
                }
            }
            _layerMulMediaFields = dic;
            return dic;
        }

        /// <summary>
        /// 加载各图层的图片字段
        /// </summary>
        public static Dictionary<string, List<string>> LoadLayerImageFieldDic()
        {
            // Works the same way as the multimedia loader but keeps only 图片 fields, in its own
            // cache.
            if (_layerImageFields != null)
            {
                return _layerImageFields;
            }
            Dictionary<string, List<string>> dic = new Dictionary<string, List<string>>();
            Results<LayerConfig> configs = ProjectSettingOper.GetLayerConfigs("");
            if (configs == null || configs.getMe == null)
            {
                return _layerImageFields = dic;
            }
            foreach (LayerConfig config in configs.getMe)
            {
                string layer = config.GIS图层;
                if (!dic.ContainsKey(layer))
                {
                    dic.Add(layer, new List<string>());
                }
                List<FieldSchema> schemas = ToolMethod.GetFieldSchemaByTableName(config.反馈表名, "");
                if (schemas == null)
                {
                    continue;
                }
                List<string> fields = dic[layer];
                foreach (FieldSchema schema in schemas)
                {
                    if (schema.Shape.Contains("图片"))
                    {
                        fields.Add(schema.FieldName);
                    }
                }
            }
            _layerImageFields = dic;
            return dic;
        }

        /// <summary>
        /// 取得一行数据中存在的多媒体文件相对路径
        /// </summary>
        public static List<string> GetMulMediaRelatePath(string layerName, List<string> heads, List<string> row)
        {
            List<string> result = new List<string>();
            string baseDir = AppHome.BaseDirectory + "\\BufFile\\OutFiles\\UpLoadFiles\\";
            Dictionary<string, List<string>> fieldDic = LoadLayerMulMediaFieldDic();
            if (!fieldDic.ContainsKey(layerName))
            {
                return result;
            }
            foreach (string field in fieldDic[layerName])
            {
                // heads and row are parallel lists: the field's position in heads indexes its
                // value in row. Fields absent from heads are skipped.
                int index = heads.IndexOf(field);
                if (index == -1)
                {
                    continue;
                }
                string value = row[index];
                if (string.IsNullOrWhiteSpace(value))
                {
                    continue;
                }
                // Full-width commas are turned into ASCII commas, so 'a.jpg，b.jpg' splits into
                // a.jpg and b.jpg.
                value = value.Replace("，", ",");
                foreach (string file in value.Split(','))
                {
                    string fullPath = baseDir + file;
                    // A missing file is first passed to FileCenter.TryReleaseFile with a backslash
                    // form of the relative path. The second check then keeps only files that exist
                    // afterwards.
                    if (!File.Exists(fullPath))
                    {
                        FileCenter.TryReleaseFile(fullPath, file.Replace('/', '\\'));
                    }
                    if (File.Exists(fullPath))
                    {
                        // The result holds the relative names as written in the row, not full
                        // paths.
                        result.Add(file);
                    }
                }
            }
            return result;
        }

        private static double Rad(double d)
        {
            return d * Math.PI / 180.0;
        }

        /// <summary>
        /// 计算两个经纬度之间的距离(米)
        /// </summary>
        public static double CalcLatLngDistance(double lat1, double lng1, double lat2, double lng2)
        {
            double radLat1 = Rad(lat1);
            double radLat2 = Rad(lat2);
            double a = radLat1 - radLat2;
            double b = Rad(lng1) - Rad(lng2);
            // Haversine central angle, where a and b are the latitude and longitude differences in
            // radians.
            double s = 2 * Math.Asin(Math.Sqrt(Math.Pow(Math.Sin(a / 2), 2) + Math.Cos(radLat1) * Math.Cos(radLat2) * Math.Pow(Math.Sin(b / 2), 2)));
            s *= EARTH_RADIUS;
            // Rounds kilometres to four decimals before converting, so the result is a multiple of
            // 0.1 m. For example, 1.23456 km becomes 1.2346 and then 1234.6 m.
            s = Math.Round(s * 10000) / 10000;
            s *= 1000;
            return s;
        }

        /// <summary>
        /// 根据两端GPS计算线长
        /// </summary>
        internal static double CalLineDisByGps(string gps)
        {
            double distance = 0;
            // Expects two endpoints joined by '|', each with exactly three comma-separated parts.
            // A blank value, NaN or any other shape returns 0.
            if (string.IsNullOrWhiteSpace(gps) || gps.Contains("NaN"))
            {
                return distance;
            }
            string[] ends = gps.Split('|');
            if (ends.Length != 2)
            {
                return distance;
            }
            string[] start = ends[0].Split(',');
            if (start.Length != 3)
            {
                return distance;
            }
            string[] end = ends[1].Split(',');
            if (end.Length != 3)
            {
                return distance;
            }
            // The first two parts of each endpoint fill the lat and lng argument positions, and
            // the third part is ignored. A non-numeric part makes double.Parse throw.
            distance = CalcLatLngDistance(double.Parse(start[0]), double.Parse(start[1]), double.Parse(end[0]), double.Parse(end[1]));
            return Math.Round(distance, 2);
        }
    }

    /// <summary>
    /// 地理接口参数
    /// </summary>
    public class Gather2GisData
    {

        /// <summary>
        /// 图层名称
        /// </summary>
        public string layerName;

        /// <summary>
        /// 空间类型
        /// </summary>
        public string geomType;

        /// <summary>
        /// 是否为数据更新
        /// </summary>
        public int IsUpdate;

        /// <summary>
        ///表格对应head
        /// </summary>
        public List<string> headList = new List<string>();

        /// <summary>
        /// 数据行集合
        /// </summary>
        public List<List<string>> dataList = new List<List<string>>();

        /// <summary>
        /// dataList对应ID
        /// </summary>
        public List<long> IDList = new List<long>();

    }
    /// <summary>
    /// Pairs a record ID with its row values. GatherData holds a list of these next to its head
    /// list.
    /// </summary>
    public class GatherDataRowData
    {

        /// <summary>
        /// 行记录ID
        /// </summary>
        public long ID;
        /// <summary>
        /// 行记录数据
        /// </summary>
        public List<string> rowData;

        /// <summary>
        /// Leaves ID at 0 and rowData null.
        /// </summary>
        public GatherDataRowData() { }

        public GatherDataRowData(long ID, List<string> rowData)
        {
            this.ID = ID;
            this.rowData = rowData;
        }
    }
    public class GatherData
    {
        /// <summary>
        /// 表名
        /// </summary>
        public string tableName;

        /// <summary>
        /// 空间类型
        /// </summary>
        public string	 geomType;

        /// <summary>
        /// 图层名
        /// </summary>
        public string layerName;

        /// <summary>
        /// 表格对应head
        /// </summary>
        public List<string> head;

        /// <summary>
        /// One entry per record, with values in the same order as head.
        /// </summary>
        public List<GatherDataRowData> rowData;
    }


    /// <summary>
    /// Groups point and line payloads per layer.
    /// </summary>
    public class GatherData2GIS_Open
    {
        public List<PointDatas> pointDatas;
        public List<LineDatas> lineDatas;
    }

    /// <summary>
    /// Holds one point: bdh, its xy text, a height and attribute values.
    /// </summary>
    public class PointAttr
    {
        public string bdh;
        public string xy;
        public double height;
        public List<TableValue> attrs;
    }
    public class PointDatas
    {
        public string layerName;
        public string groupName;
        public List<PointAttr> pointAttr;
    }
    /// <summary>
    /// Holds one line: bdh, sdh and attribute values.
    /// </summary>
    public class LineAttr
    {
        public string bdh;
        public string sdh;
        public List<TableValue> attrs;
    }
    public class LineDatas
    {
        public string layerName;
        public string groupName;
        public List<LineAttr> lineAttr;
    }

    /// <summary>
    /// Holds a table of rows together with picture info and a geometry type.
    /// </summary>
    public class HisExcelData
    {
        public DataTable dt;

        public List<PicturesInfo> pics;

        public string geomType;
    }
    /// <summary>
    /// Carries bdh with its gps text and GIS coordinate text.
    /// </summary>
    public class ImportSysData
    {
        public string bdh;
        public string gps;
        public string newGeom; //Gis坐标

        public ImportSysData() { }

        public ImportSysData(string bdh, string gps, string newGeom)
        {
            this.bdh = bdh;
            this.gps = gps;
            this.newGeom = newGeom;
        }
    }

    /// <summary>
    /// Holds one edit record; the trailing comments show sample values.
    /// </summary>
    public class MapGisData
    {
        public int ID;
        public string 工程编号;//"20161014110822-P"
        public string 事件编号;//接处警中记录事件编号
        public string 更新时间;//"2016-10-15 09:50:33"
        public string 上报时间;//"2016-09-13 13:48:58"
        public string FieldValue;
        public string FieldName;
        public string LayerName;

        public string 经纬度;
        public string NewAtt;
        public string NewGeomProvider;//"Any"
        public string NewGeom;
        public string OldAtt;//"No"
        public string OldGeom;//"No"
        public string GeomType;//"POINT"
        public string Operation;//"insert"

        public string LatLng;//长效管管线路径取得的轨迹值 本次修改为针对绘制线合并点得GPS作为line中的LatLng的值
        /// <summary>
        /// 单一线要素绘制线长
        /// </summary>
        public double LineLen;
    }

    /// <summary>
    /// Holds a query against one layer: a label and the value for that rule.
    /// </summary>
    public class RecordData
    {
        public string ID;
        public string LayerName;//查询的图层名，相当于查某个图层的所有记录
        public string QueryLabel;//查询的规则
        public string QueryRule;//规则的值

    }
    /// <summary>
    /// Holds the details of one export, including who exported, from which window, when and the
    /// server address text.
    /// </summary>
    public class ExportRecord
    {
        public string id;
        public string userID;
        public string userName;
        public string systemName;//xx专业管网系统
        public string widgetName;//窗口名：指巡检完成，管线日检
        public string exportDate;//导出的日期2016-06-06
        public string serverIP;//导出的服务器IP 即登录系统的IP用准备用此IP进行关键字查询
    }
}
