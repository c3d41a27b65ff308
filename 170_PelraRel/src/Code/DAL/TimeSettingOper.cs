/*
 * Maintains the time-limit rows of 户表报装流程_时限配置表 and uses them to report how long a 户表报装流程 case has
 * left at a node, or by how much it has overrun. TimeSettingModal carries one row as strings in
 * both directions, and its fields map to columns of the same names. GetOutTimeInfo reads when the
 * node's work started, looks up the case's business type and nature, and picks the best-matching
 * limit and its unit. It then compares the resulting deadline with the current time. All SQL is
 * assembled as text, with values escaped by SqlValue.
 */
using CityWorkFlow.Entity;
using CityWorkFlow.Module;
using Robot;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;



namespace PelraRel.Code.DAL
{
    /// <summary>
    /// One configuration row. time is a count whose meaning comes from unit: 自然日 means days, 工作日
    /// working days, and any other value hours. sortId orders rows within a group.
    /// </summary>
    public class TimeSettingModal
    {
        public string groupName;
        public string id;
        public string ywType;
        public string ywXz;
        public string nodeName;
        public string time;
        public string sortId;
        public string unit;
    }

    public class TimeSettingOper
    {
        /// <summary>
        /// 增加时限设置
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public string AddTimeSetting(TimeSettingModal data)
        {
            string res = "";

            // A setting counts as a duplicate when nodeName, ywType and ywXz all match an existing
            // row, whatever its group; a duplicate returns a message and inserts nothing.
            string sql = "select * from 户表报装流程_时限配置表 where nodeName='"+ SqlValue(data.nodeName) + "' and ywType = '"+ SqlValue(data.ywType) + "' and ywXz = '"+SqlValue(data.ywXz)+"'";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dt.Rows.Count > 0)
            {
                return "已存在该配置，请检查！";
            }

            string sqlMax = "select top 1 sortId from 户表报装流程_时限配置表 where groupName = '"+ SqlValue(data.groupName) + "' order by sortId desc";
            // The new row goes after the group's highest sortId: if that is 3, it gets 4. res is
            // passed by reference to ExecuteScalar and is what the method returns.
            string sortId = (DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sqlMax, ref res)) + 1) + "";

            string insertSQL = "insert into 户表报装流程_时限配置表(groupName,ywType,ywXz,nodeName,time,sortId,unit) values('"+ SqlValue(data.groupName) + "',\r\n" +
                                "'" + SqlValue(data.ywType) + "','"+SqlValue(data.ywXz) + "','" + SqlValue(data.nodeName) + "','"+SqlValue(data.time) + "','"+ sortId + "','"+ SqlValue(data.unit) +"')";
            DatabaseHelper.Instance.ExecuteNonQuery(insertSQL);

            return res;
        }

        /// <summary>
        /// 获取时限配置
        /// </summary>
        /// <param name="group"></param>
        /// <param name="type"></param>
        /// <param name="xz"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public List<TimeSettingModal> GetTimeSettingList(string group,string type,string xz,string node)
        {
            List<TimeSettingModal> list = new List<TimeSettingModal>();
            string sql = "select * from 户表报装流程_时限配置表 where 1=1";
            // Each filter applies only when non-blank, so if all four are blank, every row is
            // returned.
            if (!string.IsNullOrWhiteSpace(group))
            {
                // 未分组 selects rows whose groupName is the empty string.
                string newGroupName = (group == "未分组") ? "" : group;
                sql = sql + " and groupName = '"+ SqlValue(newGroupName) + "'";
            }

            if (!string.IsNullOrWhiteSpace(type))
            {
                sql = sql + " and ywType = '" + SqlValue(type) + "'";
            }

            if (!string.IsNullOrWhiteSpace(xz))
            {
                sql = sql + " and ywXz = '" + SqlValue(xz) + "'";
            }

            if (!string.IsNullOrWhiteSpace(node))
            {
                sql = sql + " and nodeName = '" + SqlValue(node) + "'";
            }

            // Rows come back grouped, in sortId order within each group.
            sql += " order by groupName,sortId";

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            foreach (DataRow row in dt.Rows)
            {
                TimeSettingModal model = new TimeSettingModal();
                model.groupName = DBTool.ToString(row["groupName"]);
                model.ywType = DBTool.ToString(row["ywType"]);
                model.ywXz = DBTool.ToString(row["ywXz"]);
                model.nodeName = DBTool.ToString(row["nodeName"]);
                model.time = DBTool.ToString(row["time"]);
                model.sortId = DBTool.ToString(row["sortId"]);
                model.id = DBTool.ToString(row["id"]);
                model.unit = DBTool.ToString(row["unit"]);

                list.Add(model);
            }

            return list;
        }
        
        /// <summary>
        /// 编辑时限配置
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public string EditTimeSetting(List<TimeSettingModal> list)
        {
            string res = "";

            // Each item rewrites every column of the row with its id, and a null field is stored
            // as ''. An empty list changes nothing and returns an empty string.
            for(int i = 0;i < list.Count; i++)
            {
                TimeSettingModal data = list[i];

                string sql = "update 户表报装流程_时限配置表 set groupName = '"+ SqlValue(data.groupName) + "',ywType = '" + SqlValue(data.ywType) + "',ywXz= '"+SqlValue(data.ywXz)+ "',\r\n" +
                            "nodeName = '"+ SqlValue(data.nodeName) + "',time = '"+SqlValue(data.time)+ "',sortId = '"+ SqlValue(data.sortId) +"',unit = '"+ SqlValue(data.unit) + "' where id = '"+ SqlValue(data.id)+ "'";

                DatabaseHelper.Instance.ExecuteNonQuery(sql);
            }

            return res;
        }

        /// <summary>
        /// 删除时限配置
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string DelTimeSetting(string id)
        {
            string res = "";
           
            // Deletes by id only; an unknown id matches no row and still returns an empty string.
            string sql = "delete from 户表报装流程_时限配置表  where id = '"+ SqlValue(id) + "'";
            DatabaseHelper.Instance.ExecuteNonQuery(sql);
            return res;
        }

        /// <summary>
        /// 根据流程名称查询节点名称列表
        /// </summary>
        /// <returns></returns>
        public List<string> GetNodeNameByFlow(string flowName)
        {
            List<string> list = new List<string>();
            
            // Lists the node names of 户表报装流程 in FLOWNODE.序号 order.
            string sql = "select FLOWNODE.节点名称 from FLOWCTRLTBL left join FLOWNODE on FLOWNODE.流程ID = FLOWCTRLTBL.流程ID \r\n" +
                           "where FLOWCTRLTBL.流程名称 = '户表报装流程' order by FLOWNODE.序号";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            foreach (DataRow row in dt.Rows)
            {
                string nodeName = DBTool.ToString(row["节点名称"]);
                list.Add(nodeName);
            }

            return list;
        }

        /// <summary>
        /// 获取超时状态数据
        /// </summary>
        /// <param name="flowName">户表报装流程</param>
        /// <returns></returns>
        public static string GetOutTimeInfo(string flowName, string nodeName, string caseNo)
        {
            // Returns "false" when the flow is not 户表报装流程 or any lookup below finds nothing.
            // Otherwise it returns text such as <node>剩余1天2小时0分钟0秒, or <node>超出… once the deadline
            // has passed.
            string result = "";

            if (flowName != "户表报装流程")
            {
                return "false";
            }
            string sn = "";
            //1.获取承办时间
            string snSql = "select A.* from LANDFLOWGLOB A left join (select B.流程名称,C.活动ID,C.节点名称 from FLOWCTRLTBL B \r\n" +
                            "join FLOWNODE C on B.流程ID = C.流程ID ) T on A.活动ID = T.活动ID  where A.案件编号 = '" + SqlValue(caseNo) + "' \r\n" +
                            "and T.节点名称 = '" + SqlValue(nodeName) + "' and T.流程名称 = '户表报装流程' and A.现状标志 = '1' and  A.历史标志 = '0'";
            

            // 承办时间 is read from the first current, non-historical LANDFLOWGLOB record (现状标志 1,
            // 历史标志 0) of this case at this node.
            DataTable snDt = DatabaseHelper.Instance.ExecuteDataTable(snSql);
            if (snDt == null || snDt.Rows.Count < 1)
            {
                return "false";
            }

            sn = DBTool.ToString(snDt.Rows[0]["承办时间"]);


            //竣工图审核，取上传文件的最新日期
            if (nodeName == "竣工图审核")
            {
                // For 竣工图审核, the clock starts at the later of 承办时间 and the last write time of the
                // last-listed uploaded drawing; if no drawing is listed, the method returns
                // "false".
                string fileNameSql = "select top 1 竣工图 from 户表报装验收表 where 工单编号 = '" + SqlValue(caseNo) + "'";
                string fileNames = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(fileNameSql));

                if (!string.IsNullOrWhiteSpace(fileNames))
                {
                    // 竣工图 holds comma-separated file names, and the last one is taken:
                    // "a.dwg,b.dwg" gives "b.dwg".
                    string fileName = fileNames.Split(',')[fileNames.Split(',').Length - 1];
                    // The upload folder is BufFile\OutFiles\UpLoadFiles under the directory two
                    // GetParent steps up from the application base directory.
                    string path = System.IO.Directory.GetParent(System.IO.Directory.GetParent(System.AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + "\\BufFile\\OutFiles\\UpLoadFiles\\";
                    try
                    {
                        // A missing file reports the earliest possible write time, so 承办时间 stays;
                        // any exception also leaves it unchanged.
                        System.IO.FileInfo fi = new System.IO.FileInfo(path + fileName);
                        var accessTime = fi.LastWriteTime;
                        if (!string.IsNullOrWhiteSpace(accessTime.ToString()))
                        {
                            accessTime = fi.LastWriteTime;
                            if (System.Convert.ToDateTime(accessTime.ToString()) > System.Convert.ToDateTime(sn))
                            {
                                accessTime = fi.LastWriteTime;
                                sn = accessTime.ToString();
                            }
                        }
                       
                    }
                    catch
                    {

                    }
                }
                else
                {
                    return "false";
                }
            }

            // The case's 申报业务类型 and 业务性质 come from its 户表报装申请 row, reached through 工单流程状态表 by
            // 事件编号.
            string typeSql = "select A.* from 户表报装申请 A left join 工单流程状态表 B on A.事件编号 = B.事件编号\r\n" +
                            "where B.工单编号  = '"+ SqlValue(caseNo) + "'";

            DataTable typeDT = DatabaseHelper.Instance.ExecuteDataTable(typeSql);
            if (typeDT == null || typeDT.Rows.Count < 1)
            {
                return "false";
            }

            string type = DBTool.ToString(typeDT.Rows[0]["申报业务类型"]);
            string xz = DBTool.ToString(typeDT.Rows[0]["业务性质"]);

            // The four branches run from most specific to fully default: exact type and nature,
            // then 默认 type with exact nature, then exact type with 默认 nature, then both 默认. Only
            // dt.Rows[0] is used, so the first row returned wins.
            string sql = "select * from 户表报装流程_时限配置表 where nodeName = '"+ SqlValue(nodeName) + "' and ywType = '"+ SqlValue(type) + "' and ywXz = '"+ SqlValue(xz) + "'\r\n" +
                        "union all select * from 户表报装流程_时限配置表 where nodeName = '" + SqlValue(nodeName) + "' and ywXz = '" + SqlValue(xz) + "' and ywType = '默认'\r\n" +
                        "union all select * from 户表报装流程_时限配置表 where nodeName = '" + SqlValue(nodeName) + "' and ywType = '" + SqlValue(type) + "' and  ywXz = '默认'\r\n" +
                        "union all select * from 户表报装流程_时限配置表 where nodeName = '" + SqlValue(nodeName) + "' and ywType = '默认' and  ywXz = '默认'";

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dt == null || dt.Rows.Count < 1)
            {
                return "false";
            }

            DataRow row = dt.Rows[0];
            double time = DBTool.ToDouble(row["time"]);
            string endTime;
            // With unit 自然日 and time 3, the deadline is 承办时间 plus three days. Any unit other than
            // 自然日 or 工作日 counts time in hours, so 3 means three hours.
            if("自然日" == DBTool.ToString(row["unit"]))
            {
                endTime = Convert.ToDateTime(sn).AddDays(time).ToString("yyyy-MM-dd HH:mm:ss");
            }
            else if ("工作日" == DBTool.ToString(row["unit"]))
            {
                // Working days count from 承办时间; only holidays in 节假日申请表 after now
                // are skipped, and weekends count unless listed.
                string allDaySql = string.Format("select * from 节假日申请表 where 节假日期 > GETDATE()");
                DataTable allDayDT = DatabaseHelper.Instance.ExecuteDataTable(allDaySql);
                // A null table returns "false"; an empty table means days are counted without any
                // holiday shifts.
                if (allDayDT == null)
                {
                   return "false";
                }
                
                // A fractional time rounds up in the loop below: 1.5 runs it twice, adding at
                // least two days.
                DateTime dtstart = Convert.ToDateTime(sn);
                // Each pass adds one day; before that, holidays within a day ahead push the start
                // one day each, stopping at the first further away. With time 2 and no holidays,
                // 承办时间 plus two days.
                for (int i = 0; i < time; i++)
                {
                    int count = 0;
                    foreach (DataRow dr in allDayDT.Rows)
                    {
                        if (dtstart < Convert.ToDateTime(dr["节假日期"]))
                        {
                            if (dtstart.AddDays(1) < Convert.ToDateTime(dr["节假日期"]))
                            {
                                break;
                            }
                            dtstart = dtstart.AddDays(1);
                            count++;
                        }
                    }
                    dtstart = dtstart.AddDays(1);
                }
               endTime = dtstart.ToString("yyyy-MM-dd HH:mm:ss");

            }
            else
            {
                endTime = Convert.ToDateTime(sn).AddHours(time).ToString("yyyy-MM-dd HH:mm:ss");
            }

            // The gap between the deadline and now is split into its days, hours, minutes and
            // seconds parts: a deadline 26.5 hours ago gives 超出1天2小时30分钟0秒, and an exact match
            // reports 剩余 with zeros.
            if (Convert.ToDateTime(endTime) < DateTime.Now)
            {
                TimeSpan sp = new TimeSpan(DateTime.Now.Ticks - Convert.ToDateTime(endTime).Ticks);
                result = nodeName + "超出" + sp.Days.ToString() + "天" + sp.Hours.ToString() + "小时" + sp.Minutes.ToString() + "分钟" + sp.Seconds.ToString() + "秒";
            }
            else
            {
                TimeSpan sp = new TimeSpan(Convert.ToDateTime(endTime).Ticks - DateTime.Now.Ticks);
                result = nodeName + "剩余" + sp.Days.ToString() + "天" + sp.Hours.ToString() + "小时" + sp.Minutes.ToString() + "分钟" + sp.Seconds.ToString() + "秒";
            }

            return result;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlValue(string value)
        {
            // Escapes the same way as MessageOper.SqlValue: each ' becomes '', and null stays
            // null.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
