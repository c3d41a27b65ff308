/*
 * Copies one patrol task's feedback for a single GIS equipment code from the patrol database (sDB)
 * into a per-layer feedback table in a second database (db). ImportByGisCode checks the task
 * number and finds the newest feedback time recorded for the equipment code, then passes control
 * to ImportByFBTime. That method loads every feedback row sharing the task and time, reads the
 * target table name from the layer configuration table, and returns the existing row ID if the
 * same layer, code and time are already stored. Otherwise it builds a column/value list from the
 * rows, inserts it and returns the new ID; failures return -1 with the message in err.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Robot;
using System.Data;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    class OneFeedback
    {
        /// <summary>
        /// sDB supplies the PATROL_* feedback, task and plan tables; db holds the layer
        /// configuration table and the feedback tables that rows are inserted into.
        /// </summary>
        private DatabaseHelper sDB;
        private DatabaseHelper db;

        /// <summary>
        /// Base directory handed to AppUtil.ZipToFile when a feedback image is saved.
        /// </summary>
        private string rootPath;
        private string sql = "";
        private string err = "";
        public OneFeedback(DatabaseHelper sDB,DatabaseHelper db)
        {
            this.sDB = sDB;
            this.db = db;
            this.rootPath = Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.RootPath;
        }

        /// <summary>
        /// SQL字符串值转义
        /// </summary>
        private static string Quote(string value)
        {
            // Doubles single quotes so a value can sit inside a '...' SQL literal, e.g. O'Brien
            // becomes O''Brien; null passes through unchanged.
            return value == null ? null : value.Replace("'", "''");
        }

        public int ImportByGisCode(string taskID, string layerName, string gisLayer, string gisCode,string position, out string err)
        {
            long taskNo;
            // A non-numeric task ID returns -1 before any query runs, and the parsed number is
            // then placed into the SQL unquoted.
            if (!long.TryParse(taskID, out taskNo))
            {
                err = "任务编号无效";
                return -1;
            }
            // Descending order plus ExecuteScalar selects the latest feedback time for this code;
            // if nothing is found, Convert.ToString yields an empty string that is passed on as
            // fbTime.
            sql = "SELECT FB_TIME FROM PATROL_FBRESULTS WHERE TASKID=" + taskNo + " AND FB_DESC='EQUIPENTITY' AND FB_VALUE='" + Quote(gisCode) + "' ORDER BY FB_TIME DESC";
            string fbTime = Convert.ToString(sDB.ExecuteScalar(sql, out err));
            return ImportByFBTime(taskNo.ToString(), layerName, gisLayer, gisCode,position, fbTime, out err);
        }

        private int ImportByFBTime(string taskID, string layerName, string gisLayer, string gisCode, string position,string fbTime, out string err)
        {
            string imagePath = "";
            try
            {
                //---------获取反馈结果---------
                sql = @"SELECT B.*,F.USERID,F.PATROLMANNAME,F.PATROL_AGENCY,T.PLANTYPE 
                    FROM PATROL_FBRESULTS B, PATROL_TASKUNIT U,PATROL_PLANFLOW F,PATROL_PLANTBL P,PATROL_PLANTYPE T 
                    WHERE B.TASKID=U.TASK_ID AND U.PLANFLOWID=F.ID AND F.PLAN_ID=P.ID AND P.PLANTYPEID=T.ID AND B.TASKID={0} AND B.FB_TIME='{1}'";
                // The join chain task unit → plan flow → plan → plan type adds the patrolman name,
                // user, agency and plan type to every feedback row of this task and time.
                sql = string.Format(sql, Convert.ToInt64(taskID), Quote(fbTime));
                DataTable dataTable = sDB.ExecuteDataTable(sql, out err);
                // If no row matched, Rows[0] throws and the catch below returns -1; otherwise the
                // patrolman and time are the same on every row, so the first row supplies them.
                DataRow firstRow = dataTable.Rows[0];
                string feedbackMan = Convert.ToString(firstRow["PATROLMANNAME"]);
                DateTime feedbackTime = Convert.ToDateTime(firstRow["FB_TIME"]);
                // Missing layer or code values are taken from the EQUIPTYPE/EQUIPENTITY rows; if
                // such a row is absent, Select(...)[0] throws into the catch.
                if (string.IsNullOrEmpty(gisLayer))
                    gisLayer = Convert.ToString(dataTable.Select("FB_DESC='EQUIPTYPE'")[0]["FB_VALUE"]);
                if (string.IsNullOrEmpty(gisCode))
                    gisCode = Convert.ToString(dataTable.Select("FB_DESC='EQUIPENTITY'")[0]["FB_VALUE"]);
                //---------获取反馈结果---------

                //---------获取反馈表---------
                sql = "SELECT 反馈表名 FROM 工单设备反馈配置表 WHERE 图层名称='" + Quote(layerName) + "'";
                // The target table is chosen by layerName, not by gisLayer.
                string tableName = Convert.ToString(db.ExecuteScalar(sql, out err));
                //---------获取反馈表---------

                //---------获取反馈信息是否重复---------
                sql = "SELECT ID FROM {0} WHERE GIS图层='{1}' AND GIS编号='{2}' AND 反馈时间='{3}'";
                sql = string.Format(sql, tableName, Quote(gisLayer), Quote(gisCode), feedbackTime);
                string id = Convert.ToString(db.ExecuteScalar(sql, out err));
                // An existing row with the same layer, code and feedback time is returned as-is,
                // so importing the same feedback twice yields the same ID.
                if (!string.IsNullOrEmpty(id))
                {
                    return Convert.ToInt32(id);
                }
                //---------获取反馈信息是否重复---------

                List<DbPara> list = new List<DbPara>();//反馈录入信息
                list.Add(DbPara.New("GIS图层", gisLayer));
                list.Add(DbPara.New("GIS编号", gisCode));
                list.Add(DbPara.New("GIS坐标", position));
                list.Add(DbPara.New("反馈人", feedbackMan));
                list.Add(DbPara.New("反馈时间", feedbackTime));
                list.Add(DbPara.New("导入时间", DateTime.Now));
                foreach (DataRow row in dataTable.Rows)//逐条反馈信息
                {
                    string desc = Convert.ToString(row["FB_DESC"]);//反馈字段描述
                    // Descriptions are trimmed at the first '*' and have '、' removed, e.g.
                    // "压力*MPa" becomes "压力".
                    if (desc.Contains("*")) desc = desc.Split('*')[0];
                    if (desc.Contains("、")) desc = desc.Replace("、", "");
                    if (list.Exists(p => p.Name == desc))//反馈字段描述与录入表名称重复
                        continue;
                    string value = Convert.ToString(row["FB_VALUE"]);
                    switch (desc.ToUpper())
                    {
                        case "EQUIPTYPE":
                        case "EQUIPENTITY"://不需要录入
                            continue;
                        case "POSITION"://反馈位置转换为距离保存
                            // Only the first POSITION row is kept.
                            if (!list.Exists(p => p.Name == "反馈坐标"))
                            {
                                list.Add(DbPara.New("反馈坐标", value));
                                // The distance is the plain Euclidean distance between the two
                                // "x,y" pairs, in their own units, e.g. "0,0" and "3,4" give
                                // "5.0".
                                if (position.Contains(",") && value.Contains(","))
                                {

                                    double jdbdj1 = Convert.ToDouble(position.Split(',')[0]);
                                    double wdbdj1 = Convert.ToDouble(position.Split(',')[1]);
                                    double jdbdj2 = Convert.ToDouble(value.Split(',')[0]);
                                    double wdbdj2 = Convert.ToDouble(value.Split(',')[1]);
                                    double dist = Math.Sqrt(Math.Pow(jdbdj2 - jdbdj1, 2) + Math.Pow(wdbdj2 - wdbdj1, 2));
                                    list.Add(DbPara.New("反馈距离", dist.ToString("0.0")));
                                }
                            }
                            break;
                        default:
                            // Only the first image is saved; its returned file name is stored in
                            // the 拍照 column.
                            if (row["FB_IMAGE"] != DBNull.Value)//反馈信息为图片
                            {
                                if (!list.Exists(p => p.Name == "拍照"))
                                {
                                    byte[] imageByte = (byte[])row["FB_IMAGE"];
                                    string newName = AppUtil.ZipToFile(rootPath, "巡线计划", imageByte, feedbackMan, feedbackTime);
                                    imagePath = newName;
                                    list.Add(DbPara.New("拍照", imagePath));
                                }
                            }
                            else
                            {
                                // Photo placeholder rows that carry no image data are skipped.
                                if (value == "FB_IMAGE" ||
                                    desc == "现场照片" || desc == "现场图片")
                                {
                                    continue;
                                }
                                list.Add(DbPara.New(desc, value));//普通反馈信息
                            }
                            break;
                    }
                }
                int flag = db.InsertAndReturnID(tableName, list.ToArray());
                // A result below 1 counts as failure and falls through to return -1.
                if (flag < 1)
                    err = "插入新巡检反馈表失败";
                else
                    return flag;
            }
            catch (Exception ex)
            {
                err = ex.Message;

            }
            return -1;
        }
    }
}
