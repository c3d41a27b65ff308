/*
 * Copies today's event reports from an older business database into the patrol event tables, one
 * event at a time. Start finds the source connection string in the system data dictionary, falling
 * back to the configured one. It reads events not yet imported and maps each event source to a row
 * of 工单事件配置表, whose target table and code prefix shape the inserted record. After a clean insert
 * the source row is flagged with HANDLEVEL '-1', so later runs skip it. getUserStation resolves a
 * reporter's station names from the target database.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Configuration;
using CityServer.DataTypes;
using Robot;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    /// <summary>
    /// 将旧业务系统中的事件上报记录导入到巡检上报表中
    /// </summary>
    class AllEventCopyer
    {
        /// <summary>
        /// Source (old business) database; created in Start and used for the event list plus the
        /// per-event picture, reporter and detail lookups.
        /// </summary>
        private DatabaseHelper sDB;
        /// <summary>
        /// Target patrol database, from the ConnectionString app setting; getUserStation and
        /// getUserDept query it, so Start must create it before calling them.
        /// </summary>
        private DatabaseHelper db;

        /// <summary>
        /// Returns "[成功：n；失败：m]", or the no-events message when nothing matches. Per-event errors
        /// are counted and logged without stopping the loop; an error before the loop is logged and
        /// returns zero counts.
        /// </summary>
        public String Start()
        {
            int cSucCount = 0;
            int cFailCount = 0;
            try
            {
                String ConnStr = ConfigurationManager.AppSettings["ConnectionString"];
                #region sdb db
                //原始数据库
                String sConnStr = "SELECT NODEVALUE FROM SYSDATADICTIONARY WHERE PARENTID IN (SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME='通用配置') AND NODENAME='老业务数据库地址'";
                String Msg = "";
                // Looks up the old-business address under the 通用配置 node; when it is missing or
                // empty, both helpers point at the same database.
                sConnStr = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sConnStr, out Msg));
                if (String.IsNullOrEmpty(sConnStr)) sConnStr = ConnStr;
                sDB = new DatabaseHelper(sConnStr);
                //新的巡检数据库
                db = new DatabaseHelper(ConnStr);
                #endregion

                #region 查找原始数据

                // Selects events not yet flagged as imported (HANDLEVEL null or not '-1') with
                // REPORT_TIME after the start of the current day, newest first. The joins add the
                // event type name and the reporter's type-1 group as REPORTERGROUP.
                String Sql = "SELECT E.*,T.EVENT_TYPE,G.名称 REPORTERGROUP FROM EVENTINFO E LEFT JOIN EVENTTYPE T ON E.EVENT_TYPEID=T.EVENT_TYPEID LEFT JOIN (SELECT R.用户ID,G.名称 FROM FLOW_USER_ROLE R LEFT JOIN FLOW_GROUPS G ON R.机构ID=G.机构ID WHERE G.类型=1) G ON E.REPORTERID=G.用户ID WHERE (E.HANDLEVEL IS NULL OR E.HANDLEVEL<>'-1') AND REPORT_TIME>CONVERT(DATE,GETDATE()) ORDER BY REPORT_TIME DESC";
                DataTable rows = sDB.ExecuteDataTable(Sql, out Msg);
                AppUtil.DeleteLog();
                int iCount = rows.Rows.Count;
                if (iCount == 0)
                {
                    AppUtil.WriteLog("当天无新事件需要导入");
                    return "当天无新事件需要导入";
                }
                AppUtil.WriteLog("一共需要导入 [" + iCount + "] 条巡检上报记录");

                Sql = "SELECT * FROM 工单事件配置表";
                DataTable cfgRows = db.ExecuteDataTable(Sql, out Msg);
                // ii is the 1-based position, used only for progress text.
                int ii = 1;
                #endregion
                foreach (DataRow row in rows.Rows)
                {
                    int i = ii++;
                    // Pads the position to the width of the total, e.g. the 7th of 120 gives
                    // "007/120".
                    String iString = i.ToString().PadLeft(iCount.ToString().Length, '0') + "/" + iCount;
                    try
                    {
                        // Msg carries this event's failure; any non-empty value at the end marks
                        // the event failed and blocks the source flag update.
                        Msg = "";
                        AppUtil.WriteLog("[" + iString + "] 正在准备导入,开始时间：" + DateTime.Now.ToString("HH:mm:ss"), false);
                        #region 业务判断,赋值
                        //现场图片
                        String fileName = "";
                        #region 获取图片信息 从原始库中获取
                        String sEventID = Convert.ToString(row["EVENT_SID"]);
                        DataRow eventRow = null;
                        // Events with an EVENT_SID take GIS layer, GIS number and first picture
                        // from PATROL_EVENTINFO; Rows[0] throws when no row matches, and the catch
                        // below then counts the event as failed.
                        if (!String.IsNullOrEmpty(sEventID))
                        {
                            Sql = "SELECT TABLENAME AS GIS图层,PIPEID0 AS GIS编号,FIRSTPICS FROM PATROL_EVENTINFO WHERE ID=" + sEventID;
                            eventRow = sDB.ExecuteDataTable(Sql, out Msg).Rows[0];
                            // The picture blob is handed to AppUtil.ZipToFile with the root path,
                            // reporter and report time, and only the returned file name is stored.
                            if (!(eventRow["FIRSTPICS"] is System.DBNull))
                            {
                                //获取图片名称
                                byte[] picByte = (byte[])eventRow["FIRSTPICS"];
                                fileName = AppUtil.ZipToFile(Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.RootPath, "巡线事件", picByte, Convert.ToString(row["REPORTER"]), Convert.ToDateTime(row["REPORT_TIME"]));
                            }//  end if                     
                        }//  end if   
                        #endregion
                        #region 获取上报人信息 从原始库中获取
                        int iReporterId = Convert.ToInt32(row["REPORTERID"]);
                        Sql = "SELECT 工号 FROM FLOW_USERS WHERE 用户ID=" + iReporterId;
                        // The staff number comes from the source database, while the station
                        // lookup runs against the target database.
                        String reporterCode = Convert.ToString(sDB.ExecuteScalar(Sql, out Msg));
                        String station = getUserStation(reporterCode);
                        // Reporters without a station fall back to 站点_全部.
                        if (String.IsNullOrEmpty(station)) station = "站点_全部";//  if 
                        #endregion
                        #region 获取工单配置信息
                        DataRow eventTypeConfigRow = null;
                        DataRow pipelineRow = null;
                        List<DbPara> paraList = null;
                        #endregion
                        #region 获取事件类型信息
                        String eventType = Convert.ToString(row["EVENT_SOURCE"]);
                        // Each known EVENT_SOURCE picks a config row by 事件名称; Select(...)[0]
                        // throws if that row is absent. Any other source leaves eventTypeConfigRow
                        // null, so nothing is inserted, yet with Msg still empty the source row is
                        // flagged and counted as a success.
                        switch (eventType)
                        {
                            case "巡检上报":
                                eventTypeConfigRow = cfgRows.Select("事件名称='临时事件'")[0];
                                break;
                            case "检漏上报":
                                #region 获取管线信息
                                eventTypeConfigRow = cfgRows.Select("事件名称='检漏事件'")[0];
                                // A missing detail row is tolerated: pipelineRow becomes null and
                                // the source-specific fields are left out of the insert.
                                try
                                {
                                    Sql = "SELECT * FROM JIANLOUDETAIL WHERE EVENT_ID=" + row["EVENT_ID"];
                                    pipelineRow = sDB.ExecuteDataTable(Sql, out Msg).Rows[0];
                                }
                                catch
                                {
                                    pipelineRow = null;
                                }
                                #endregion
                                break;
                            case "属性审核":
                                #region 获取变更信息
                                eventTypeConfigRow = cfgRows.Select("事件名称='属性编辑事件'")[0];
                                try
                                {
                                    Sql = "SELECT * FROM ATTR_AUDIT WHERE EVENT_ID=" + row["EVENT_ID"];
                                    pipelineRow = sDB.ExecuteDataTable(Sql, out Msg).Rows[0];
                                }
                                catch
                                {
                                    pipelineRow = null;
                                }
                                #endregion
                                break;
                        }//  end switch
                        #endregion
                        #endregion
                        #region 插入
                        // Fields shared by every event kind; the record is inserted already marked
                        // 已处理.
                        if (eventTypeConfigRow != null)
                        {
                            paraList = new List<DbPara>();
                            paraList.Add(DbPara.New("事件状态", "已处理"));
                            paraList.Add(DbPara.New("事件名称", eventTypeConfigRow["事件名称"]));
                            // 上报站点 keeps all stations wrapped in commas, e.g. ",站点_A,站点_B,", while
                            // 处理站点 takes only the first one.
                            paraList.Add(DbPara.New("上报站点", "," + station + ","));
                            paraList.Add(DbPara.New("处理站点", station.Split(',')[0]));
                            paraList.Add(DbPara.New("上报人名称", Convert.ToString(row["REPORTER"])));
                            paraList.Add(DbPara.New("上报人部门", Convert.ToString(row["REPORTERGROUP"])));
                            paraList.Add(DbPara.New("上报时间", Convert.ToDateTime(row["REPORT_TIME"])));
                            paraList.Add(DbPara.New("现场图片", fileName));
                            paraList.Add(DbPara.New("坐标位置", Convert.ToString(row["PATROLPOSITION"])));
                            paraList.Add(DbPara.New("更新时间", Convert.ToDateTime(row["REPORT_TIME"])));
                            paraList.Add(DbPara.New("更新状态", ""));
                            switch (eventType)
                            {
                                case "巡检上报":
                                    paraList.Add(DbPara.New("类型", Convert.ToString(row["EVENT_TYPE"])));
                                    paraList.Add(DbPara.New("地址", Convert.ToString(row["EVENTADDR"])));
                                    paraList.Add(DbPara.New("事件描述", Convert.ToString(row["EVENTDESC"])));
                                    break;
                                case "检漏上报":
                                    #region 检漏特殊字段
                                    if (pipelineRow != null)
                                    {
                                        paraList.Add(DbPara.New("漏点类型", Convert.ToString(pipelineRow["漏点类型"])));
                                        paraList.Add(DbPara.New("初判级别", Convert.ToString(pipelineRow["初判级别"])));
                                        paraList.Add(DbPara.New("漏点大小", Convert.ToString(pipelineRow["漏点大小"])));
                                        paraList.Add(DbPara.New("漏点管径", Convert.ToString(pipelineRow["漏点管径"])));
                                        paraList.Add(DbPara.New("材质", Convert.ToString(pipelineRow["材质"])));
                                        paraList.Add(DbPara.New("漏点地面", Convert.ToString(pipelineRow["漏点地面"])));
                                        paraList.Add(DbPara.New("管线位置", Convert.ToString(pipelineRow["管线位置"])));
                                    }
                                    #endregion
                                    break;
                                case "属性审核":
                                    #region 属性审核特殊字段
                                    if (pipelineRow != null)
                                    {
                                        // Builds "field:old->new" pairs, e.g. fields "a,b", old
                                        // "1,2" and new "3,4" give "a:1->3,b:2->4". The old and
                                        // new lists need at least as many entries as the fields,
                                        // or indexing throws and the event fails.
                                        StringBuilder sb = new StringBuilder();
                                        String[] fields = Convert.ToString(pipelineRow["属性字段"]).Split(',');
                                        String[] vals_before = Convert.ToString(pipelineRow["原值"]).Split(',');
                                        String[] vals_after = Convert.ToString(pipelineRow["新值"]).Split(',');
                                        for (int m = 0; m < fields.Length; m++)
                                        {
                                            sb.Append(fields[m] + ":" + vals_before[m] + "->" + vals_after[m] + ",");
                                        }//  end for
                                        String alter_Content = sb.ToString().TrimEnd(',');
                                        paraList.Add(DbPara.New("变更内容", alter_Content));
                                    }
                                    #endregion
                                    break;
                            }//  end switch
                            if (eventRow != null)
                            {
                                paraList.Add(DbPara.New("GIS编号", Convert.ToString(eventRow["GIS编号"])));
                                paraList.Add(DbPara.New("GIS图层", Convert.ToString(eventRow["GIS图层"])));
                            }//  end if
                            paraList.Add(DbPara.New("导入时间", DateTime.Now));

                            // The config row decides which main table receives the event; a result
                            // below 1 records the failure, but the code update still runs.
                            int eventid = db.InsertAndReturnID(Convert.ToString(eventTypeConfigRow["事件主表"]), paraList.ToArray());
                            if (eventid < 1) Msg = "插入新事件表失败";
                            //暂时不分配工单
                            String eventCode = Convert.ToString(eventTypeConfigRow["业务编码"]) + DateTime.Now.Year.ToString().Substring(2, 2) + string.Format("{0:0000000}", eventid);
                            int updatedcount = db.Update(Convert.ToString(eventTypeConfigRow["事件主表"]), "id=" + eventid, DbPara.New("事件编号", eventCode));
                            if (updatedcount < 1) Msg = "更新事件编号失败";
                        }//  end if
                        #endregion


                        #region 更新原表中的导入字段
                        // Only a fully successful import flags the source row, so failed events
                        // are read again by a later run within the same day.
                        if (String.IsNullOrEmpty(Msg))
                        {
                            Sql = "UPDATE EVENTINFO SET HANDLEVEL='-1' WHERE EVENT_ID=" + row["EVENT_ID"];
                            sDB.ExecuteNonQuery(Sql, ref Msg);
                        }//  end if
                        #endregion
                    }
                    catch (Exception ex)
                    {
                        Msg = ex.Message;
                    }
                    finally
                    {
                        // Runs whether or not an exception occurred, so every event is counted
                        // exactly once as success or failure.
                        if (String.IsNullOrEmpty(Msg))
                        {
                            cSucCount++;
                            AppUtil.WriteLog("[" + iString + "] 完成导入，成功", false);
                        }
                        else
                        {
                            cFailCount++;
                            AppUtil.WriteLog("[" + iString + "] 完成导入,失败：" + Msg);
                        }//  end if
                    }//  end try   
                }//  end foreach

                AppUtil.WriteLog("全部导入完成" + "[成功：" + cSucCount + "；失败：" + cFailCount + "]");
            }
            catch (Exception err)
            {
                String Msg = err.Message;
                AppUtil.WriteLog("发生错误:" + Msg);
            }//  end try  
            return "[成功：" + cSucCount + "；失败：" + cFailCount + "]";
        }//  end method  Start

        /// <summary>
        /// Returns the user's distinct station names as one comma-separated string: FOR XML
        /// PATH('') joins the ","-prefixed names and STUFF drops the first comma, e.g. 站点_A and
        /// 站点_B give "站点_A,站点_B". Only type-2 groups whose name starts with 站点_ count, since [_]
        /// matches a literal underscore; quotes in the code are doubled.
        /// </summary>
        private String getUserStation(String userCode)
        {
            String Sql = "SELECT STUFF((SELECT DISTINCT ','+名称 FROM (\r\n                        SELECT FLOW_GROUPS.名称 FROM \r\n                        FLOW_USERS,FLOW_USER_ROLE,FLOW_GROUPS\r\n                        WHERE FLOW_USERS.用户ID = FLOW_USER_ROLE.用户ID\r\n                        AND FLOW_GROUPS.机构ID = FLOW_USER_ROLE.机构ID\r\n                        AND FLOW_GROUPS.类型 = 2\r\n                        AND FLOW_USERS.工号 = '{0}'\r\n                        AND FLOW_GROUPS.名称 LIKE '站点[_]%') T FOR XML PATH('')) , 1 , 1 , '' )";
            Sql = String.Format(Sql, (userCode ?? "").Replace("'", "''"));
            String Msg = "";
            return Convert.ToString(db.ExecuteScalar(Sql, out Msg));
        }//  end method 

        /// <summary>
        /// Returns the name of the user's type-1 group with the lowest 机构ID; Rows[0] throws when
        /// the user has no such group.
        /// </summary>
        private String getUserDept(String userCode)
        {
            String Sql = "SELECT FLOWGROUP.名称 FROM FLOW_USERS FLOWUSER, FLOW_USER_ROLE USERROLE,FLOW_GROUPS FLOWGROUP\r\n                        WHERE \r\n                        FLOWUSER.用户ID = USERROLE.用户ID\r\n                        AND FLOWGROUP.机构ID = USERROLE.机构ID\r\n                        AND FLOWGROUP.类型 = 1\r\n                        AND FLOWUSER.工号 = '{0}'\r\n                        ORDER BY FLOWGROUP.机构ID";
            Sql = String.Format(Sql, (userCode ?? "").Replace("'", "''"));
            String Msg = "";
            return Convert.ToString(db.ExecuteDataTable(Sql, out Msg).Rows[0][0]);
        }//  end mehtod
    }//  end class 
}//  end namespace
