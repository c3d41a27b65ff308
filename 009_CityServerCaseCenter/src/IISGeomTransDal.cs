/*
 * Rewrites coordinate columns in GDB tables using transformation parameters read from
 * iis_trans_params.json. The JSON is loaded once into the static coorTransConfig when the class is
 * first used, so file changes need an IIS restart. Each configured table entry maps source columns
 * to target columns. Rows whose targets are empty are read, transformed with
 * CoorTrans.CoorTransBackward and written back one at a time by oid. The return value is a
 * per-table log of totals and successes, or a message naming the first missing setting.
 */
using CityServer.Lawer;
using CityServer.Lawer.CivCoorTrans;
using CityServer.Lawer.CivCoorTrans.supportClasses;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace CityServer.CaseCenter
{
    public class IISGeomTransDal
    {
        /// <summary>
        /// 获取配置信息
        /// </summary>
        /// <returns></returns>
        public static IISCoorTransConfig ReLoad()
        {
            // A missing file or any read or parse error yields null, which IISGeomTransReverse
            // reports as unconfigured.
            try
            {
                string file = AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName + "\\iis_trans_params.json";
                if (File.Exists(file))
                {
                    String str;
                    using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read))
                    {
                        using (StreamReader sr = new StreamReader(fs))
                        {
                            str = sr.ReadToEnd();
                        }
                    }
                    return IISCoorTransConfig.fromJSON(str);
                }
            }
            catch { }
            return null;
        }

        //被调用的配置项
        public static IISCoorTransConfig coorTransConfig= IISGeomTransDal.ReLoad();

        internal static string IISGeomTransReverse(string config)
        {
            string logInfo = "";
            if(coorTransConfig== null)
            {
                return  "配置好参数后需要先停止iis再启动iis";
            }
            string DBFlag = coorTransConfig.DBFlag;
            if (string.IsNullOrWhiteSpace(DBFlag))
            {
                return "DBFlag需要配置待转数据库标签";
            }
            // Each dictionary maps a table name to "sourceCols:targetCols". Example: "X,Y:LNG,LAT"
            // reads two columns and writes two. "XY:LNGLAT" reads and writes one "x,y" text
            // column.
            List<Dictionary<string, string>> dtColums = coorTransConfig.transDatas;
            if (dtColums == null || dtColums.Count == 0)
            {
                return "transData需要配置待转数据表和字段";
            }
            CoorTransConfig trans_params = coorTransConfig.trans_params;
            if (trans_params == null)
            {
                return "trans_params需要配置转换参数";
            }
            foreach (var dtColum in dtColums)
            {
                foreach (var dtName in dtColum.Keys)
                {
                    int successCount = 0;
                    int totalCount = 0;
                    logInfo += dtName + ":";
                    string colStr = dtColum[dtName];
                    string[] colNames = colStr.Split(':');
                    string geomCols = colNames[0];
                    string geomTransCols = colNames[1];
                    List<string> dtIsNotNullEmptys = new List<string>();
                    foreach (var geomCol in geomTransCols.Split(','))
                    {
                        if (string.IsNullOrWhiteSpace(geomCol))
                        {
                            continue;
                        }
                        // A row is selected when any target column is null, empty or '0', so rows
                        // already filled are not transformed again.
                        dtIsNotNullEmptys.Add("(" + geomCol + " is null or " + geomCol + "='' or " + geomCol + "='0')");
                    }
                    string filter = string.Join(" or ", dtIsNotNullEmptys);
                    //执行转换
                    string dtKeyName = "oid";
                    string transSql = @"select " + dtKeyName + "," + geomCols + " from " + dtName
                                    + @" 
                                    where (" + filter + ") ";
                    string transErrMsg = "";
                    DataTable dt = DataBaseHelper.ExecuteDataTable(transSql
                        , ConnectionStringManager.GDBConnectionString
                        , out transErrMsg);

                    // When the query fails, the table is skipped, and its name is left in the log
                    // without counts.
                    if (dt == null)
                    {
                        continue;
                    }
                    totalCount = dt.Rows.Count;
                    string[] geomColums = geomCols.Split(',');
                    string[] geomTransColums = geomTransCols.Split(',');
                    foreach (DataRow dr in dt.Rows)
                    {
                        string dtKeyValue = DBTool.ToString(dr[dtKeyName]);
                        double x = 0;
                        double y = 0;
                        if (geomColums.Length > 1)
                        {
                            x = DBTool.ToDouble(dr[geomColums[0]]);
                            y = DBTool.ToDouble(dr[geomColums[1]]);
                        }
                        else
                        {
                            string xystrs = DBTool.ToString(dr[geomColums[0]]);
                            string[] xyParts = (xystrs ?? "").Split(',');
                            // Single-column values that do not contain a comma-separated pair are
                            // skipped and not counted as successes.
                            if (xyParts.Length < 2)
                            {
                                continue;
                            }
                            x = DBTool.ToDouble(xyParts[0]);
                            y = DBTool.ToDouble(xyParts[1]);
                        }
                        double x0 = 0;
                        double y0 = 0;
                        // y is passed before x, and the results are written y0 first. With two
                        // target columns, y0 goes to the first and x0 to the second. With one
                        // target column, the text "y0,x0" is stored.
                        CoorTrans.CoorTransBackward(y, x, out x0, out y0, trans_params);
                        List<string> upSqlList = new List<string>();
                        if (geomTransColums.Length > 1)
                        {
                            upSqlList.Add(string.Format(@" {0}='{1}' "
                                , geomTransColums[0], y0));
                            upSqlList.Add(string.Format(@" {0}='{1}' "
                                , geomTransColums[1], x0));
                        }
                        else
                        {
                            upSqlList.Add(string.Format(@" {0}='{1},{2}' "
                                , geomTransColums[0], y0, x0));
                        }
                        string upSql = @"update " + dtName + @" set " + string.Join(",", upSqlList) + @"
                                              where " + dtKeyName + @"='" + dtKeyValue.Replace("'", "''") + "'";
                        //写数据库
                        int sign0 = DataBaseHelper.ExecuteNonQuery(upSql
                            , Lawer.ConnectionStringManager.GDBConnectionString, out transErrMsg);
                        // A row counts as successful when its update touches at least one row.
                        // Failures only reduce successCount and leave later rows still processed.
                        if (sign0 > 0)
                        {
                            successCount++;
                        }
                    }
                    logInfo += "总共" + totalCount + "条数据" + "，成功：" + successCount + ";";

                    

                }

            }


            return logInfo;

        }
    }
}
