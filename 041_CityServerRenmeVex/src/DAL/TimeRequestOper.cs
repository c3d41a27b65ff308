/*
 * Scheduled maintenance jobs for hydrant and pipe-network GIS data, written as SQL text against
 * the GIS geodatabase and the business database. The hydrant jobs resolve the layer's feature
 * table from MPDB_FCLS, then fill or realign hydrant areas and numbers in both the layer table and
 * the 消防栓台账表 ledger. New numbers come from an area-to-prefix dictionary and a static per-prefix
 * counter. Area filling reads district polygons and runs a ray-casting point-in-polygon test. The
 * pipe job recomputes 运行年限 from a configured date field and writes it through the map editing
 * service.
 */
using System;
using System.Runtime.Serialization.Json;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Web;
using System.Data;
using Newtonsoft.Json;
using Peldavia.MapGISCitySvr.Plug.Edit.Model;
using CityServer.Lawer;
using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Map;
using CityWorkFlow.Module;
using CityWorkFlow.Entity;
using CityServer.Lawer.GISServerK9;
using CityServer.DataTypes;
using Peldavia.MapGISCitySvr.Plug.ServiceManage;

namespace CityServer.RenmeVex.DAL
{
    /// <summary>
    /// Stateless apart from the static maxValueList counter cache, which all instances share for
    /// the life of the process.
    /// </summary>
    public class TimeRequestOper
    {

        /// <summary>
        /// 定时更新消防栓的区域和编号
        /// </summary>
        /// <returns></returns>
        public string UpdateSFSNumberOnTime(string layerName)
        {
            String strResult = string.Empty;
            if (string.IsNullOrWhiteSpace(layerName))
            {
                // A blank layer name falls back to the default hydrant layer, so the layerName
                // half of the next check can no longer fail.
                layerName = "市政消防栓";
            }

            string strGdbConn = ConnectionStringManager.GDBConnectionString;

            if (string.IsNullOrWhiteSpace(layerName) || string.IsNullOrWhiteSpace(strGdbConn))
            {
                strResult = "图层名不能为空,并且需配置gis数据库链接标签！";
                return strResult;
            }

            // 获取图层对应的表名
            string strLayerMdbName = strGdbConn.Split('\'')[1];
            // strLayerMdbName is the text between the first two single quotes of the connection
            // string. It qualifies MPDB_FCLS, whose FCLSID for this layer name gives the feature
            // table MA<FCLSID>.
            string strSql = "select [FCLSID] from [" + strLayerMdbName + "].[MPDB_FCLS] where Name='" + layerName.Replace("'", "''") + "'";
            string strErrMsg = "";
            DataTable dt = DataBaseHelper.ExecuteDataTable(strSql, strGdbConn, out strErrMsg);
            if (dt == null || dt.Rows.Count < 1)
            {
                strResult = "获取" + layerName + "对应的gis数据库表失败，请联系gis系统管理员！";
                return strResult;
            }
            try
            {
                string strLayerName = ("MA" + DBTool.ToString(dt.Rows[0]["FCLSID"]));
                // Picks ledger rows whose identification code is set but not yet copied into their
                // hydrant number; the code is what the GIS row should carry.
                string sql = @"select * from 消防栓台账表 where 消防栓识别码 is not null and 消防栓识别码 <> '' and 消防栓编号 <> 消防栓识别码";
                DataTable xfsDT = DataBaseHelper.ExecuteDataTable(sql);
                foreach (DataRow xfs in xfsDT.Rows)
                {

                    string gisNum = (DBTool.ToString(xfs["GIS编号"]));
                    string xfsBM = (DBTool.ToString(xfs["消防栓编号"]));
                    string xfsCode = (DBTool.ToString(xfs["消防栓识别码"]));
                    // Redundant with the SQL filter, but it keeps a blank code from being written
                    // over a GIS number.
                    if (string.IsNullOrWhiteSpace(xfsCode)) continue;
                    string sql2 = @"select * from " + strLayerName + " where 编号 = '" + EscapeSqlLiteral(gisNum) + "' and 消防栓编号 = '" + EscapeSqlLiteral(xfsCode) + "'";
                    DataTable xfsDT2 = DataBaseHelper.ExecuteDataTable(sql2, strGdbConn, out strErrMsg);
                    // The GIS row with this 编号 already carries the code, so nothing is written for
                    // this ledger row.
                    if (xfsDT2 != null && xfsDT2.Rows.Count > 0)
                    {
                        continue;
                    }
                    string sql3 = @"select * from " + strLayerName + " where 消防栓编号 = '" + EscapeSqlLiteral(xfsCode) + "'";
                    DataTable xfsDT3 = DataBaseHelper.ExecuteDataTable(sql3, strGdbConn, out strErrMsg);
                    // Another GIS row already holds the code. It receives the current number of
                    // gisNum's row, so the two rows swap numbers and the code is not duplicated.
                    if (xfsDT3 != null && xfsDT3.Rows.Count > 0)
                    {
                        string sql6 = @"select 消防栓编号 from " + strLayerName + " where 编号 = '" + EscapeSqlLiteral(gisNum) + "'";
                        string noNum = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql6, strGdbConn, out strErrMsg));
                        string sql4 = @"update " + strLayerName + " set 消防栓编号 = '" + EscapeSqlLiteral(noNum) + "' where 编号= '" + EscapeSqlLiteral(DBTool.ToString(xfsDT3.Rows[0]["编号"])) + "'";
                        DataBaseHelper.ExecuteNonQuery(sql4, strGdbConn, out strErrMsg);
                    }
                    string sql5 = @"update " + strLayerName + " set 消防栓编号 = '" + EscapeSqlLiteral(xfsCode) + "' where 编号= '" + EscapeSqlLiteral(gisNum) + "'";
                    DataBaseHelper.ExecuteNonQuery(sql5, strGdbConn, out strErrMsg);
                    // The ledger is updated after the layer, so it reflects the number just
                    // written to GIS.
                    string sql7 = @"update 消防栓台账表 set 消防栓编号 = '" + EscapeSqlLiteral(xfsCode) + "' where GIS编号 = '" + EscapeSqlLiteral(gisNum) + "'";
                    DataBaseHelper.ExecuteNonQuery(sql7);
                }
                //更新消防栓编号为空的设施
                string strSql9 = @"select * from " + strLayerName + " where (消防栓编号 = '' or 消防栓编号 is NULL) and (所属区域 is not NULL and 所属区域 <> '')";
                // Features that have an area but no number get a new one. Features without an area
                // are left for UpdateSFSArea to fill first.
                DataTable dtSFS = DataBaseHelper.ExecuteDataTable(strSql9, strGdbConn, out strErrMsg);
                foreach (DataRow item in dtSFS.Rows)
                {
                    string area = (DBTool.ToString(item["所属区域"]));
                    // An area missing from the prefix dictionary gives an empty prefix, so the
                    // number is then just the four-digit sequence.
                    string first = GetFirstNoByArea(area);
                    string sfs_num = GetXFSNumber(first, strLayerName);

                    string sql8 = @"update " + strLayerName + " set 消防栓编号 = '" + EscapeSqlLiteral(sfs_num) + "' where 编号 = '" + EscapeSqlLiteral(DBTool.ToString(item["编号"])) + "'";
                    DataBaseHelper.ExecuteNonQuery(sql8, strGdbConn, out strErrMsg);
                    sql8 = @"update 消防栓台账表 set 消防栓编号 = '" + EscapeSqlLiteral(sfs_num) + "' where GIS编号 = '" + EscapeSqlLiteral(DBTool.ToString(item["编号"])) + "'";
                    DataBaseHelper.ExecuteNonQuery(sql8);
                }
            }
            catch (Exception ex)
            {
                return "程序异常：消息为：" + ex.Message;
            }
            // An empty string means success; failures return a message instead of throwing.
            return "";
        }
        /// <summary>
        /// 根据编号前缀获取下一个可用的消防栓编号
        /// </summary>
        /// <param name="first"></param>
        /// <param name="table"></param>
        /// <returns></returns>
        public string GetXFSNumber(string first, string table)
        {
            // Finds the first free prefix + four-digit number in table, starting from the cached
            // next value for that prefix. It checks each candidate with one scalar query.
            string strNum = string.Empty;
            string strErrMsg = string.Empty;
            string strGdbConn = ConnectionStringManager.GDBConnectionString;

            // The cache is keyed by prefix only, and the start value outlives the call. Numbers
            // below the cached value are never retried.
            DataDict maxNO = maxValueList.Find((DataDict item) => { return item.NODENAME == first; });
            int intMax = 1;
            if (maxNO != null)
            {
                intMax = DBTool.ToInt(maxNO.NODEVALUE);
            }
            else
            {
                // A new prefix gets a blank-valued cache entry, and this call starts from 1. The
                // entry is filled once a free number is found.
                maxNO = new DataDict();
                maxNO.NODENAME = first;
                maxNO.NODEVALUE = "";
                maxValueList.Add(maxNO);
            }
            int index = maxValueList.FindIndex((DataDict item) => { return item.NODENAME == first; });
            // The loop runs while i stays positive. If it exits without a match, strNum stays
            // empty.
            for (int i = intMax; i > 0; i++)
            {
                // D4 pads to at least four digits. With prefix "P-" and i=7 the candidate is
                // "P-0007"; i=12345 gives "P-12345".
                string strcheck = first + string.Format("{0:D4}", i);
                string strSql = "select 消防栓编号 from " + table + " where 消防栓编号 ='" + EscapeSqlLiteral(strcheck) + "'";
                string sfs_num = DBTool.ToString(DataBaseHelper.ExecuteScalar(strSql, strGdbConn, out strErrMsg));
                if (string.IsNullOrWhiteSpace(sfs_num))
                {
                    strNum = strcheck;
                    // Example: cache 3, with P-0003 taken and P-0004 free. This returns "P-0004"
                    // and stores "5" as the next start.
                    maxValueList[index].NODEVALUE = (i + 1).ToString();
                    break;
                }
            }

            return strNum;
        }
        /// <summary>
        /// 根据所属区域获取消防栓编号前缀
        /// </summary>
        /// <param name="area"></param>
        /// <returns></returns>
        public string GetFirstNoByArea(string area)
        {
            // The dictionary is read again on every call. Its NODENAME is the area and its
            // NODEVALUE is the prefix.
            List<DataDict> list = WorkFlowSupport.getDataDict("消防栓编号对应关系");
            DataDict item = list.Find((temp) => { return temp.NODENAME == area; });
            string strFirst = "";
            if (item != null)
            {
                // A value V yields "V-"; an unmatched area yields "".
                strFirst = item.NODEVALUE + "-";
            }
            return strFirst;
        }
        /// <summary>
        /// Next-number cache per prefix: NODENAME is the prefix and NODEVALUE is the next number to
        /// try.
        /// </summary>
        public static List<DataDict> maxValueList = new List<DataDict>();

        private static string EscapeSqlLiteral(string value)
        {
            // Doubles single quotes so a value stays inside its quoted SQL literal, and turns null
            // into an empty literal. For example, O'Neil becomes O''Neil.
            return (value ?? string.Empty).Replace("'", "''");
        }

        /// <summary>
        /// 定时更新消防栓的所属区域
        /// </summary>
        /// <returns></returns>
        public string UpdateSFSArea(string layerName)
        {
            String strResult = string.Empty;
            if (string.IsNullOrWhiteSpace(layerName))
            {
                layerName = "市政消防栓";
            }

            string strGdbConn = ConnectionStringManager.GDBConnectionString;

            if (string.IsNullOrWhiteSpace(layerName) || string.IsNullOrWhiteSpace(strGdbConn))
            {
                strResult = "图层名不能为空,并且需配置gis数据库链接标签！";
                return strResult;
            }
            //各区域的面数据
            List<List<SyraTix.Code.Entity.Point>> list = new List<List<SyraTix.Code.Entity.Point>>();
            //执法队的面数据从视图civ_patrol_area获取
            string sql = @"select Name, AreaPolygon from civ_patrol_area where Name in ('天桥所','历下区','市中区','槐荫所','西客站管网所')";
            // Only these five named patrol areas are loaded. Their row order decides which polygon
            // wins if polygons overlap.
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
            // The district written is areas[num], taken from the same row as polygon num. list is
            // filled in dt row order.
            string[] arr = new string[] { "天桥", "历下", "市中", "槐荫", "西客站" };
            // names and arr are parallel arrays that map each patrol-area name to the short
            // district name written into 所属区域.
            string[] names = new string[] { "天桥所", "历下区", "市中区", "槐荫所", "西客站管网所" };
            List<string> areas = new List<string>();
            foreach (DataRow row in dt.Rows)
            {
                // areas and list get one entry per row in the same order, so index num picks both
                // the polygon and its district.
                areas.Add(arr[Array.IndexOf(names, DBTool.ToString(row["Name"]).Trim())]);
                string polygon = DBTool.ToString(row["AreaPolygon"]);
                // Takes the text after the first ':' up to the first '}'. For
                // {"k":[[[0,0],[4,0],[4,4]]]} this leaves [[[0,0],[4,0],[4,4]]].
                string strlist = polygon.Split(':')[1].Split('}')[0];
                //将面数据转化为对应的坐标
                MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(strlist));
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(List<List<List<double>>>));
                List<List<List<double>>> polygonlist = (List<List<List<double>>>)serializer.ReadObject(stream);
                // Only the first ring is used, and each coordinate pair is read as X then Y.
                List<List<double>> temlist = polygonlist[0];
                List<SyraTix.Code.Entity.Point> polygonpoint = new List<SyraTix.Code.Entity.Point>();
                for (int i = 0; i < temlist.Count; i++)
                {
                    SyraTix.Code.Entity.Point point = new SyraTix.Code.Entity.Point(temlist[i][0], temlist[i][1]);
                    polygonpoint.Add(point);
                }
                list.Add(polygonpoint);
            }
            // 获取图层对应的表名
            string strLayerMdbName = strGdbConn.Split('\'')[1];
            string strSql = "select [FCLSID] from [" + strLayerMdbName + "].[MPDB_FCLS] where Name='" + layerName.Replace("'", "''") + "'";
            string strErrMsg = "";
            DataTable dt2 = DataBaseHelper.ExecuteDataTable(strSql, strGdbConn, out strErrMsg);
            if (dt2 == null || dt2.Rows.Count < 1)
            {
                strResult = "获取" + layerName + "对应的gis数据库表失败，请联系gis系统管理员！";
                return strResult;
            }
            try
            {
                string strLayerName = ("MA" + DBTool.ToString(dt2.Rows[0]["FCLSID"]));
                // Only features with an empty area are processed; assigned areas are never
                // overwritten.
                string selectstr = @"select * from " + strLayerName + " where 所属区域 is NULL or 所属区域 = ''";
                DataTable dtSFS = DataBaseHelper.ExecuteDataTable(selectstr, strGdbConn, out strErrMsg);
                // Nothing to fill counts as success, as do points that lie in none of the
                // polygons.
                if (dtSFS == null || dtSFS.Rows.Count < 1) return "";
                foreach (DataRow item in dtSFS.Rows)
                {
                    //当前设施点
                    SyraTix.Code.Entity.Point point_ = new SyraTix.Code.Entity.Point(DBTool.ToDouble(item["横座标"]), DBTool.ToDouble(item["纵座标"]));
                    // Stays -1 when no polygon contains the point, and the feature is then
                    // skipped.
                    int num = -1;
                    for (int i = 0; i < list.Count; i++)
                    {
                        //判断当前点是否在面图形里面
                        bool flag = IsPolygonContainPoint(point_, list[i]);
                        if (flag)
                        {
                            num = i;
                            break;
                        }
                    }
                    if (num > -1)
                    {
                        //更新区域的值
                        string sql2 = @"update " + strLayerName + " set 所属区域 = '" + EscapeSqlLiteral(areas[num]) + "' where OID = '" + EscapeSqlLiteral(DBTool.ToString(item["OID"])) + "'";
                        DataBaseHelper.ExecuteNonQuery(sql2, strGdbConn, out strErrMsg);
                    }
                }
            }
            catch (Exception ex)
            {
                return "程序异常：消息为：" + ex.Message;
            }
            // strResult is still empty here, so success returns "".
            return strResult;
        }
        /// <summary>
        /// Even-odd ray cast toward +X that counts edge crossings. An empty polygon gives zero
        /// crossings, so it returns false.
        /// </summary>
        public static bool IsPolygonContainPoint(SyraTix.Code.Entity.Point point, List<SyraTix.Code.Entity.Point> polygon)
        {
            int intersectionCount = 0;
            for (int i = 0; i < polygon.Count; i++)
            {
                SyraTix.Code.Entity.Point p1 = polygon[i];
                // The modulo wraps the last vertex back to the first, so the ring does not need a
                // repeated closing point.
                SyraTix.Code.Entity.Point p2 = polygon[(i + 1) % polygon.Count];

                // 跳过水平边
                if (p1.Y == p2.Y) continue;

                // 检查射线是否与边相交
                if (point.Y < Math.Min(p1.Y, p2.Y) || point.Y >= Math.Max(p1.Y, p2.Y)) continue;

                // X where the edge crosses the point's horizontal line. Square
                // (0,0),(4,0),(4,4),(0,4) with point (2,2): only edge x=4 counts, 1 crossing, so
                // the point is inside.
                double xIntersect = (point.Y - p1.Y) * (p2.X - p1.X) / (p2.Y - p1.Y) + p1.X;

                if (xIntersect > point.X)
                {
                    intersectionCount++;
                }
            }

            // 如果交点数为奇数，点在多边形内部
            return intersectionCount % 2 == 1;
        }
        /// <summary>
        /// 管网年限自动计算
        /// </summary>
        /// <param name="mapName"></param>
        /// <returns></returns>
        public Status MaintainEquipRuningLife(string mapName)
        {
            // "0000" means success. Any exception in the run stops all remaining layers and
            // reports "1000" with the message.
            Status result = new Status();
            result.statusCode = "0000";
            result.errMsg = "";
            try
            {
                MapServiceInfo serverInfo = CityServer.Lawer.GISServerK9.supportClasses.GISServerK9ClientUtils.GetMapServiceInfoByName(mapName);
                // The dictionary maps layer names to the date field used for that layer's age.
                // Layers without an entry are skipped.
                List<DataDict> lstDict = WorkFlowSupport.getDataDict(mapName + "管网年限计算字段配置");
                Edit edit = new Edit();
                // The map's own database is named mapName + "DB". All of its feature classes are
                // listed from MPDB_FCLS.
                string strDbConn = ConnectionStringManager.GetConnString(mapName + "DB");
                string strLayerMdbName = strDbConn.Split('\'')[1];
                string strSql = "select * from [" + strLayerMdbName + "].[MPDB_FCLS]";
                string strErrMsg = "";
                DataTable tableMath = DataBaseHelper.ExecuteDataTable(strSql, strDbConn, out strErrMsg);
                DateTime dt = DateTime.Now;
                foreach (DataRow row in tableMath.Rows)
                {
                    string layerName = DBTool.ToString(row["Name"]);
                    if (lstDict.Find((DataDict item) => { return item.NODENAME == layerName; }) == null)
                    {
                        continue;
                    }
                    string fieldName = lstDict.Find(item => { return item.NODENAME == layerName; }).NODEVALUE;
                    // The service layer id is needed because the write goes through the editing
                    // service, not SQL.
                    int layerId = serverInfo.layers.Find(item => { return item.name == layerName; }).id;
                    string strTable = ("MA" + DBTool.ToString(row["FCLSID"]));
                    string sql = @"select * from " + strTable;
                    DataTable dtData = DataBaseHelper.ExecuteDataTable(sql, strDbConn, out strErrMsg);
                    foreach (DataRow item in dtData.Rows)
                    {
                        int years = DBTool.ToInt(item["运行年限"]);
                        string value = (DBTool.ToString(item[fieldName]));
                        if (string.IsNullOrWhiteSpace(value)) continue;
                        int count = 1;
                        // A four-digit value is a year. Values of 1960 or below are skipped, and
                        // the current year gives 0.
                        if (value.Length == 4)
                        {
                            if (DBTool.ToInt(value) > 1960)
                                count = DateTime.Now.Year == DBTool.ToInt(value) ? 0 : DateTime.Now.Year - DBTool.ToInt(value);
                            else continue;
                        }
                        else if (value.Length == 6)
                        {
                            int year = DBTool.ToInt(value.Substring(0, 4));
                            int month = DBTool.ToInt(value.Substring(4, 2));
                            int nowYear = DateTime.Now.Year;
                            int nowMonth = DateTime.Now.Month;
                            int m = nowMonth - month;
                            // The value is read as yyyyMM, and a year is counted only once the
                            // current month has passed the start month. For 201805: in May 2024
                            // count=5, in June 2024 count=6.
                            count = nowYear - year > 0 ? (m > 0 ? nowYear - year : nowYear - year - 1) : 0;
                        }
                        else
                        {
                            // Any other value is parsed as a date, and whole elapsed years are
                            // counted. Start 2020-03-15 with now 2023-03-10 gives 2. An
                            // unparseable value throws and ends the run.
                            DateTime date = Convert.ToDateTime(value).AddYears(1);
                            count = 0;
                            while (date < DateTime.Now)
                            {
                                count++;
                                date = date.AddYears(1);
                            }
                        }
                        string id = DBTool.ToString(item["OID"]);
                        // Zero or negative ages are not written.
                        if (count > 0)
                        {
                            // Writes count into 运行年限 of the feature with this OID, as user admin.
                            // The SnapResult is not checked.
                            SnapResult sr = edit._Edit3(mapName, layerId + "", false, false, id, "", 1,
                             "运行年限", count + "", "admin");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                result.statusCode = "1000";
                result.errMsg = "异常：" + ex.Message;
            }
            return result;
        }


    }
}
