/*
 * Data access for patrol plans through DatabaseHelper.PatrolDBInstance. It lists plan tables from
 * PTMTTBL grouped by area type ('点范围', '线范围', '区范围') and reads a patrol officer's active plans and
 * line points. It also records feedback rows plus one compressed media row, marks plans as arrived
 * or fed back, and keeps EventLink rows keyed by GUID. Plan table names are spliced into SQL as
 * identifiers, so methods that take one first check it against PTMTTBL through IsPlanTable; string
 * values go through Escape. Most public methods catch every exception and return null or false
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using DatabaseDAL;
using System.Data;
using DatabaseDAL.DatabaseObjectType;
using System.IO;
using DatabaseDAL.DatabaseCommand;
using System.Data.Common;

namespace Plug.Mobile
{
    public class PatrolHelper
    {
        /// <summary>
        /// Every access builds a new instance. The class holds no instance state, so any instance
        /// behaves the same.
        /// </summary>
        public static PatrolHelper Instance
        {
            get
            {
                return new PatrolHelper();
            }
        }

        /// <summary>
        /// 获取所有申请巡检计划名称
        /// </summary>
        public DataSet GetAllPatrolNames()
        {
            try
            {
                DataSet names = new DataSet("计划名称集");
                // The {0} placeholder is filled with each area type in turn, and only leaf entries
                // (有无子类=0) are listed.
                string sql = "SELECT 计划表名,计划别名,是否需反馈,区域类型 FROM PTMTTBL WHERE 区域类型='{0}' AND 有无子类=0";
                // Tables are added in a fixed order (point, line, area), each named by its area
                // type. GetTodayPlans relies on indexes 0, 1 and 2 following this order.
                names.Tables.Add(DatabaseHelper.PatrolDBInstance.ExcuteDataTable(string.Format(sql, "点范围"), "点范围"));
                names.Tables.Add(DatabaseHelper.PatrolDBInstance.ExcuteDataTable(string.Format(sql, "线范围"), "线范围"));
                names.Tables.Add(DatabaseHelper.PatrolDBInstance.ExcuteDataTable(string.Format(sql, "区范围"), "区范围"));
                return names;
            }
            catch
            {
                // Any failure discards the tables already read and returns null.
                return null;
            }
        }

        /// <summary>
        /// 应用程序路径
        /// </summary>
        public static string RootPath { get; set; }

        /// <summary>
        /// 获取所有已申请计划
        /// </summary>
        /// <param name="userID">巡检员ID</param>
        public DataSet GetPatrolPlans(int userID, string tableName)
        {
            try
            {
                // tableName is concatenated as an identifier. It must match a PTMTTBL plan table
                // name, compared case-insensitively, or null is returned.
                if (!IsPlanTable(tableName))
                {
                    return null;
                }
                // A plan counts as active when it is assigned, not yet fed back, not timed out and
                // enabled, and the database's current date lies between its start and end times.
                string sql = "SELECT * FROM " + tableName + " WHERE 巡检员编号='" + userID + "' AND 计划结束时间>=" + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + " AND 计划开始时间<=" + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + " AND 是否已分配=1 AND 是否已反馈=0 AND 是否已超时=0 AND 是否启用=1";
                return DatabaseHelper.PatrolDBInstance.ExcuteDataSet(sql);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取线范围巡检计划的巡检点
        /// </summary>
        public DataSet GetLinePoints(string table, int id)
        {
            // There is no try here, so database errors reach the caller. Only points that are
            // neither timed out nor fed back are returned.
            return DatabaseHelper.PatrolDBInstance.ExcuteDataSet("SELECT * FROM LinePoints WHERE 计划表名='" + Escape(table) + "' AND 计划ID=" + id + " AND 是否已超时=0 AND 是否已反馈=0");
        }

        /// <summary>
        /// 获取预定反馈描述
        /// </summary>
        /// <param name="name">计划名称</param>
        public DataSet GetFeedbackWords(string name)
        {
            try
            {
                // The left join keeps feedback words that have no matching EVENTWORDS detail, with
                // FLOWID null for them.
                string sql = "SELECT p.*,e.FLOWID FROM PatrolFeedBackWords p left join EVENTWORDS e on p.事件描述=e.WORDDETAIL WHERE 计划表名称='" + Escape(name) + "'";
                return DatabaseHelper.PatrolDBInstance.ExcuteDataSet(sql);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取盖关联词表
        /// </summary>
        public DataSet GetAllFeedbackWords()
        {
            try
            {
                DataSet sets = new DataSet("巡检计划类型");

                // Builds one table per leaf plan table, named after that plan table so callers can
                // look up words by plan name. A failure on any one of them returns null for the
                // whole set.
                foreach (DataRow row in DatabaseHelper.PatrolDBInstance.ExcuteDataTable("SELECT 计划表名 FROM PTMTTBL WHERE 有无子类=0").Rows)
                {
                    string name = row[0].ToString();
                    string sql = "SELECT p.*,e.FLOWID FROM PatrolFeedBackWords p left join EVENTWORDS e on p.事件描述=e.WORDDETAIL WHERE 计划表名称='" + Escape(name) + "'";
                    DataTable table = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql, name);
                    sets.Tables.Add(table);
                }

                return sets;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取事件联动词
        /// </summary>
        public DataSet GetAllEventLinks()
        {
            // Unlike most readers here, errors from this query are not caught.
            return DatabaseHelper.PatrolDBInstance.ExcuteDataSet("SELECT 计划表名,关联字段 FROM EventLinkWords");
        }

        /// <summary>
        /// 巡日常巡检务、线预定事件、区预定任务进行反馈
        /// </summary>
        /// <param name="entries">点（线、区）预定反馈描述</param>
        /// <param name="medias">多媒体信息</param>
        /// <param name="extend">扩展名</param>
        public bool Feedback(DataTable entries, byte[][] medias, string extend)
        {
            try
            {
                // Null or empty input counts as success, with nothing written.
                if (entries == null || entries.Rows.Count == 0)
                {
                    return true;
                }

                // Only point-scope feedback checks the first row's plan table, because that name
                // is later spliced into the UPDATE below. The other scopes never use a table name
                // as an identifier.
                if (extend == "点范围" && !IsPlanTable(entries.Rows[0]["计划表名称"]))
                {
                    return false;
                }

                // num adds up affected rows: one per entry plus one for the media row, compared
                // with Rows.Count + 1 below.
                int num = 0;
                foreach (DataRow row in entries.Rows)
                {
                    // 反馈时间 must convert to a DateTime; ConvertDate turns it into date text for the
                    // SQL statement.
                    string date = DatabaseHelper.PatrolDBInstance.Oper.ConvertDate(Convert.ToDateTime(row["反馈时间"]));
                    string sql = "INSERT INTO PatrolFeedBack(计划ID,反馈描述,反馈值,计划表名称,反馈时间) VALUES(" + Convert.ToInt32(row["计划ID"]) + ",'" + Escape(row["反馈描述"]) + "','" + Escape(row["反馈值"]) + "','" + Escape(row["计划表名称"]) + "'," + date + ")";
                    num += DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql);
                }

                // CompressMedias returns null when medias is null or compression fails. The media
                // row is still inserted in that case, with DBNull in 多媒体.
                byte[] compressBuffer;

                //压缩多媒体信息
                compressBuffer = CompressMedias(medias);

                //保存多媒体信息
                DataRow row_;
                // The media row and the plan update both use the first entry's plan ID and table,
                // so all entries are expected to belong to one plan.
                row_ = entries.Rows[0];
                string sql_ = "INSERT INTO PatrolFeedBack(计划ID,反馈描述,多媒体,计划表名称) VALUES(" + Convert.ToInt32(row_["计划ID"]) + ",'多媒体'," + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("MEDIA") + ",'" + Escape(row_["计划表名称"]) + "')";
                List<DbParameter> parameters = new List<DbParameter>();

                parameters.Add(DatabaseHelper.PatrolDBInstance.Oper.GetImageDbParameter("MEDIA"));
                if (compressBuffer != null)
                {
                    parameters[0].Value = compressBuffer;
                }
                else
                {
                    parameters[0].Value = DBNull.Value;
                }
                num += DatabaseHelper.PatrolDBInstance.ParameterExcuteNoQuery(sql_, parameters, CommandType.Text);

                //判断反馈是否成功
                if (num == entries.Rows.Count + 1)
                {
                    // This branch runs only when every insert affected one row; for example, 3
                    // entries must give num == 4. Only point scope then marks the plan itself as
                    // fed back. Other scopes return true without an update.
                    string feedStr = "";
                    #region 将计划设置为已反馈
                    switch (extend)
                    {
                        case "点范围":
                            feedStr = "UPDATE " + row_["计划表名称"] + " SET 是否已反馈=1,反馈时间=" + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + " WHERE ID=" + Convert.ToInt32(row_["计划ID"]) + "";
                            break;
                        case "线范围":
                            break;
                        case "区范围":
                            break;
                        default:
                            break;
                    }
                    #endregion
                    if (!string.IsNullOrEmpty(feedStr))
                    {
                        return DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(feedStr) > 0;
                    }
                    else
                    {
                        return true;
                    }
                }

                // A short count returns false, but rows already inserted stay in place and nothing
                // is rolled back.
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 通过事件联动更新反馈信息
        /// 比如：渔政管理库中的一个事件工作
        /// </summary>
        /// <param name="guid">渔政反馈描述表的ADD_DESCRIPT字段</param>
        /// <param name="eventNo">事件编号</param>
        public void UpdateFeedbackByEventNo(string guid, string eventNo)
        {
            // A null or empty guid writes nothing.
            if (string.IsNullOrEmpty(guid))
            {
                return;
            }
            // Works as an upsert by GUID: existing rows get the new event number; otherwise a row
            // holding only 事件编号 and GUID is inserted for ReportEventLink to pick up later.
            if (Convert.ToInt32(DatabaseHelper.PatrolDBInstance.ExecuteScalar("SELECT COUNT(*) FROM EventLink WHERE GUID='" + Escape(guid) + "'")) > 0)
            {
                DatabaseHelper.PatrolDBInstance.ExecuteNonQuery("UPDATE EventLink SET 事件编号='" + Escape(eventNo) + "' WHERE GUID='" + Escape(guid) + "'");
            }
            else
            {
                DatabaseHelper.PatrolDBInstance.ExecuteNonQuery("INSERT INTO EventLink(事件编号,GUID) VALUES('" + Escape(eventNo) + "','" + Escape(guid) + "')");
            }
        }

        /// <summary>
        /// 事件反馈
        /// </summary>
        /// <param name="link">事件联动信息</param>
        public bool ReportEventLink(EventLink link)
        {
            try
            {
                // Reads the event number stored by UpdateFeedbackByEventNo before deleting every
                // row for this GUID, so the number carries into the re-inserted rows. A null
                // scalar becomes an empty string.
                object number = DatabaseHelper.PatrolDBInstance.ExecuteScalar("SELECT 事件编号 FROM EventLink WHERE GUID='" + Escape(link.GUID) + "'");
                DatabaseHelper.PatrolDBInstance.ExecuteNonQuery("DELETE FROM EventLink WHERE GUID='" + Escape(link.GUID) + "'");
                string eventNo = number == null ? "" : number.ToString();
                int num = 0;
                // Inserts one row per field index. If FiledValue is shorter than FieldName, the
                // list indexer throws and the catch returns false after the delete has already
                // run.
                for (int i = 0; i < link.FieldName.Count; i++)
                {
                    string sql = "INSERT INTO EventLink(计划ID,计划表名,事件编号,关联字段,字段值,GUID) VALUES(" + link.PlanID + ",'" + Escape(link.Table) + "','" + Escape(eventNo) + "','" + Escape(link.FieldName[i]) + "','" + Escape(link.FiledValue[i]) + "','" + Escape(link.GUID) + "')";
                    num += DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql);
                }
                // An empty FieldName list returns true, with only the delete done.
                return num == link.FieldName.Count;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 将事件描述字符串切分
        /// </summary>
        public string SplitContentAndID(string content, out string guid)
        {
            try
            {
                // Splits at the last underscore: 'pipe leak_abc' returns 'pipe leak' with guid
                // 'abc'. With no underscore, index is -1 and Substring(0, -1) throws, so the whole
                // content comes back with an empty guid.
                int index = content.LastIndexOf('_');
                string ret = content.Substring(0, index);
                guid = content.Substring(index + 1);
                return ret;
            }
            catch
            {
                guid = "";
                return content;
            }
        }

        /// <summary>
        /// 压缩多媒体
        /// </summary>
        /// <param name="medias">巡检反馈的多媒体文件，可以是图片，语音，视频</param>
        public byte[] CompressMedias(byte[][] medias)
        {
            try
            {
                // Each call writes into its own GUID-named folder under RootPath, so separate
                // calls do not mix files. The archive is named after the same GUID.
                string guid = Guid.NewGuid().ToString();
                string temp = RootPath + "/gis/UploadFiles/Feedback/" + guid + "/";
                if (medias != null)
                {
                    for (int i = 0; i < medias.Length; i++)
                    {
                        // Every buffer is saved with a .jpg extension whatever its media type,
                        // under a fresh GUID file name.
                        byte[] buffer = medias[i];
                        //写图片到指定文件
                        if (!Directory.Exists(temp))
                        {
                            Directory.CreateDirectory(temp);
                        }
                        string mediaName = Guid.NewGuid().ToString();
                        string path = temp + mediaName + ".jpg";
                        MemoryStream ms = new MemoryStream(buffer);
                        FileStream fs = new FileStream(path, FileMode.Create);
                        ms.WriteTo(fs);
                        ms.Close();
                        fs.Close();
                        ms = null;
                        fs = null;
                    }

                    //压缩文件
                    GZip.Compress(temp, temp, guid + ".GZIP");

                    //读取压缩后文件的字节数组
                    if (File.Exists(temp + guid + ".gzip"))
                    {
                        // Reads the whole archive into one byte array sized to the file length.
                        // The temporary folder and its files are not removed here.
                        FileStream stream = new FileStream(temp + guid + ".gzip", FileMode.Open, FileAccess.Read, FileShare.Read);
                        byte[] buffer = new byte[stream.Length];
                        stream.Read(buffer, 0, buffer.Length);
                        stream.Close();
                        return buffer;
                    }
                }
            }
            catch
            {
            }
            // Null means there was no media, no archive was found, or something failed; Feedback
            // stores DBNull in that case.
            return null;
        }

        /// <summary>
        /// 到位
        /// </summary>
        /// <param name="extend">扩展名</param>
        /// <param name="table">巡检表名</param>
        /// <param name="id">巡检计划ID</param>
        public bool ArrivePoint(string extend, string table, int id)
        {
            try
            {
                string sql = "";
                #region 将计划设置为已到位
                // Point scope updates the named plan table after checking it, and line scope
                // updates one LinePoints row by its ID. Area and unknown scopes leave sql empty.
                switch (extend)
                {
                    case "点范围":
                        if (!IsPlanTable(table))
                        {
                            return false;
                        }
                        sql = "UPDATE " + table + " SET 是否已到位=1,到位时间=" + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + " WHERE ID=" + id;
                        break;
                    case "线范围":
                        sql = "UPDATE LinePoints SET 是否已到位=1,到位时间=" + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + " WHERE ID=" + id;
                        break;
                    case "区范围":
                        break;
                    default:
                        break;
                }
                #endregion
                // Succeeds only when at least one row changed. Because the update is
                // unconditional, a row that was already arrived still counts.
                return DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql) > 0;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 获取当日巡检信息
        /// </summary>
        /// <param name="userID">巡检员编号</param>
        public List<DataSet> GetTodayPlans(int userID)
        {
            try
            {
                // names comes from GetAllPatrolNames, with table 0 for point, 1 for line and 2 for
                // area. If it returned null, the first table access throws and this method returns
                // null.
                DataSet names = GetAllPatrolNames();
                // {0} is the column list and {1} the plan table. The table names come from PTMTTBL
                // itself, so no IsPlanTable check is made.
                string sql = "SELECT {0} FROM {1} WHERE 巡检员编号='" + userID + "' AND 计划结束时间>=" + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + " AND 计划开始时间<=" + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + " AND 是否已分配=1 AND 是否已反馈=0 AND 是否已超时=0 AND 是否启用=1";
                DataSet pointDataset = new DataSet("PointPlans");
                foreach (DataRow row in names.Tables[0].Rows)
                {
                    string name = row["计划表名"].ToString();
                    DataTable tbale = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(string.Format(sql, "*", name), name);
                    // Plan tables with no active plans for the user are left out, so the result
                    // may hold fewer tables than names lists.
                    if (tbale != null && tbale.Rows.Count > 0)
                    {
                        pointDataset.Tables.Add(tbale);
                    }
                }
                #region 获取线范围巡日常巡检务

                DataSet polylineDataset = new DataSet("PolylinePlans");
                foreach (DataRow row in names.Tables[1].Rows)
                {
                    string name = row["计划表名"].ToString();
                    DataTable table = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(string.Format(sql, "*", name), name);
                    if (table != null && table.Rows.Count > 0)
                    {
                        polylineDataset.Tables.Add(table);
                    }
                }

                #endregion
                DataSet linePointsDataset = new DataSet("LinePointsPlans");
                foreach (DataTable table in polylineDataset.Tables)
                {
                    foreach (DataRow row in table.Rows)
                    {
                        string id = row["ID"].ToString();
                        // Each line plan's points form their own table named '<table>_<ID>', for
                        // example 'LineTbl_7'. This query does not apply the timed-out or fed-back
                        // filters that GetLinePoints uses.
                        DataTable linePointsTable = DatabaseHelper.PatrolDBInstance.ExcuteDataTable("SELECT * FROM LinePoints WHERE 计划ID=" + id + " AND 计划表名='" + Escape(table.TableName) + "'", table.TableName + "_" + id);
                        if (linePointsTable != null && linePointsTable.Rows.Count > 0)
                        {
                            linePointsDataset.Tables.Add(linePointsTable);
                        }
                    }
                }

                #region 获取区范围巡日常巡检务
                DataSet polygonDataset = new DataSet("PolygonPlans");
                foreach (DataRow row in names.Tables[2].Rows)
                {
                    string name = row["计划表名"].ToString();
                    // sql is reassigned here, so area plans use fixed columns and drop the
                    // fed-back, timed-out and enabled filters. 巡检员编号 is compared without quotes
                    // here.
                    sql = "SELECT 区域名称,巡检单位,是否已到位,到位时间,计划开始时间,计划结束时间,备注,区域边界 FROM " + name + " WHERE 巡检员编号=" + userID + " AND 计划结束时间>=" + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + " AND 计划开始时间<=" + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + " AND 是否已分配=1";
                    DataTable table = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql, name);
                    if (table != null && table.Rows.Count > 0)
                    {
                        polygonDataset.Tables.Add(table);
                    }
                }
                #endregion

                // The order is fixed: point plans, line plans, line points, area plans.
                return new List<DataSet> { pointDataset, polylineDataset, linePointsDataset, polygonDataset };
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Leaves the area test to the database function dbo.fCS_CheckInArea and treats only a
        /// result of "1" as arrived. A null result or any error gives false.
        /// </summary>
        public bool JudgePolygonArrived(int userID,double x,double y)
        {
            try
            {
                return DatabaseHelper.PatrolDBInstance.ExecuteScalar("SELECT dbo.fCS_CheckInArea(" + userID + "," + x + "," + y + ")").ToString() == "1";
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Doubles single quotes so the value stays inside a quoted SQL literal: it's becomes
        /// it''s. Null becomes an empty string.
        /// </summary>
        private static string Escape(object value)
        {
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Does a case-insensitive match against every leaf plan table name in PTMTTBL, queried
        /// fresh on each call. Null compares as an empty string, and a query error goes to the
        /// caller's catch.
        /// </summary>
        private static bool IsPlanTable(object name)
        {
            string value = name == null ? "" : name.ToString();
            foreach (DataRow row in DatabaseHelper.PatrolDBInstance.ExcuteDataTable("SELECT 计划表名 FROM PTMTTBL WHERE 有无子类=0").Rows)
            {
                if (string.Equals(row[0].ToString(), value, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
