/*
 * Takes a snapshot of patrol cars, on-duty officers and related case counts from other services
 * and the local database, and inserts it as one row into a MySQL table. The MySQL connection
 * string is read from a data-dictionary node. UpdateYYHData runs the steps in a fixed order: read
 * the config, fetch and filter car data, convert coordinates, fetch personnel positions, count
 * case states by event code, then open MySQL and insert. Exceptions in the outer try are logged
 * and returned in errMsg. On success, statusCode holds the affected row count. WriteLog appends
 * raw text to a per-day file.
 */
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Linq;
using Peldavia.MapGISCitySvr.NewPatrol;
using Status = CityServer.Lawer.Status;
using Newtonsoft.Json;
using CityServer.Lawer;
using System.Data;
using CityServer.LogManager;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.IO;
using CityWorkFlow.Module;
using TelnoDex;

namespace CityServer.MELREDEX.DAL
{
    /// <summary>
    /// Holds one map marker: the display name, plus the converted longitude in x and latitude in y,
    /// each rounded to six decimals. Lists of these are serialized to JSON for the point columns of
    /// the insert.
    /// </summary>
    public class LocalModal
    {
        public string name;
        public double x;
        public double y;

    }
    public class YYHDataOper
    {

        /// <summary>
        /// 获取亚运相关数据
        /// </summary>
        /// <returns></returns>
        public Status UpdateYYHData()
        {
            // errMsg stays unset and statusCode is filled only after a successful insert, so
            // callers can tell failure apart from success by errMsg.
            Status status = new Status();
            Logger.Append(DateTime.Now, "同步亚运相关gis系统数据", "UpdateYYHData", 1, "开始", "", DBTool.GetClientIP());
            try
            {
                // A missing node or a blank NODEVALUE makes the method return early, before any
                // remote service is called.
                var mysqlConfig = WorkFlowSupport.getNodeFromDataDic("数据中心", "亚运会MySQL数据库配置");
                string conn = mysqlConfig != null ? mysqlConfig.NODEVALUE : "";
                if (string.IsNullOrWhiteSpace(conn))
                {
                    status.errMsg = "请在数据字典中配置mysql数据库连接！";
                    return status;
                }
            
                //车辆定位数据实时同步 start
                NewPatrolREST newPatrolREST = new NewPatrolREST();
                // From here on, any exception from the service calls or the data access is caught
                // by the outer handler, logged with its message and returned in errMsg.
                CarInfoResult carInfoResult = newPatrolREST.GetAllPatrolCarInfo();
                Logger.Append(DateTime.Now, "同步亚运相关gis系统数据", "UpdateYYHData", 1, "获取车辆定位数据", "返回数据：" + JsonConvert.SerializeObject(carInfoResult), DBTool.GetClientIP());
                // Writes the same JSON that was just logged to the daily caseLog file through
                // WriteLog.
                WriteLog("车辆定位数据：" + JsonConvert.SerializeObject(carInfoResult));
                
                //筛选出所有巡防车,未驶离
                var data = carInfoResult.data.FindAll(item => (item.name.Contains("袍江") || item.name.Contains("城东") || item.name.Contains("城南") || item.name.Contains("城西")) && (item.carStatus == "1" || item.carStatus == "2"));
                // data holds cars whose name contains one of the four district names and whose
                // carStatus is "1" or "2". These count as running cars, and only they get map
                // positions below.
                int runningCarNum = data.Count;
                // Cars in the same four districts with carStatus "3" are counted here. Together
                // with the running cars they make up the total car count sent as @carNum.
                int yelseCarNum = carInfoResult.data.FindAll(item => (item.name.Contains("袍江") || item.name.Contains("城东") || item.name.Contains("城南") || item.name.Contains("城西")) && item.carStatus == "3").Count;//改为已驶离数量
                //巡防车保障运转率
                var yysbzl = (double)runningCarNum / (double)(runningCarNum + yelseCarNum) * 100;
                // Example: 6 running and 2 departed give 6 / 8 * 100 = 75, so the string is "75%".
                // When the total is zero, the division gives NaN, so the check returns "0%"
                // instead.
                var yysbzlStr = (runningCarNum + yelseCarNum) == 0 ? "0%" : Math.Round(yysbzl, 2) + "%";

     

                //巡防车位置
                List<LocalModal> point = new List<LocalModal>();
                for (int i = 0; i < data.Count; i++)
                {
                    LocalModal model = new LocalModal();
                    model.name = data[i].name;
                    double lon = 0;
                    double lat = 0;
                    // Takes y first and x second, and outputs latitude then longitude. The
                    // longitude goes to model.x and the latitude to model.y.
                    CityServer.Lawer.CivCoorTrans.CoorTrans.CoorTransBackward(DBTool.ToDouble(data[i].y), DBTool.ToDouble(data[i].x), out lat, out lon);
                    model.x = Math.Round(lon, 6);
                    model.y = Math.Round(lat, 6);
                    point.Add(model);
                }
                //车辆定位数据实时同步  end
         

             

                //亚运园区巡防情况统计 start
                //勤务人数直接取当前勤务警务人员数量，勤务平均在线率取当前单位到勤警务人员在线轨迹显示在线率情况
                PatrolerPosition patrolerPosition = new NewPatrolREST().GetPatrolerPosition("", "");
                Logger.Append(DateTime.Now, "同步亚运相关gis系统数据", "UpdateYYHData", 1, "获取车辆定位数据", "返回数据：" + JsonConvert.SerializeObject(patrolerPosition), DBTool.GetClientIP());
                // People are selected by the department containing one of the same four district
                // names. qwrs counts all of them, whether online or not.
                List<PerPoint> personList = patrolerPosition.Ppoint.FindAll(item => item.Perinfo.partment.Contains("城东") || item.Perinfo.partment.Contains("城西") || item.Perinfo.partment.Contains("城南") || item.Perinfo.partment.Contains("袍江"));
                int qwrs = personList.Count;
                // Narrows the same district filter to people whose IsOline equals "1". Only these
                // get positions in zxPoint.
                List<PerPoint> personOnlineList = patrolerPosition.Ppoint.FindAll(item =>(item.Perinfo.partment.Contains("城东") || item.Perinfo.partment.Contains("城西") || item.Perinfo.partment.Contains("城南") || item.Perinfo.partment.Contains("袍江")) && item.Perinfo.IsOline=="1");
                // The average online rate is a fixed "100%" and does not depend on qwrs or the
                // online count.
                string qwpjzxlStr = "100%";
                //计算详细人员位置信息
                List<LocalModal> zxPoint = new List<LocalModal>();
                for (int i = 0; i < personOnlineList.Count; i++)
                {
                    LocalModal model = new LocalModal();
                    model.name = personOnlineList[i].Perinfo.name;
                    double lon = 0;
                    double lat = 0;
                    var local = personOnlineList[i].point.Position;
                    // Position is a comma-separated string. Element 1 is passed first and element
                    // 0 second, the same order used for the cars. People with a blank position are
                    // skipped, so zxPoint can be shorter than personOnlineList.
                    if (!String.IsNullOrWhiteSpace(local))
                    {
                        CityServer.Lawer.CivCoorTrans.CoorTrans.CoorTransBackward(DBTool.ToDouble(local.Split(',')[1]), DBTool.ToDouble(local.Split(',')[0]), out lat, out lon);
                        model.x = Math.Round(lon, 6);
                        model.y = Math.Round(lat, 6);
                        zxPoint.Add(model);
                    }
                }
                //亚运园区巡防情况统计 end
                //亚运相关巡防案件统计 时间暂时取消该时间范围
                string startTime = "";
                string endTime = "";
                int totalCount = 0;
                // Fetches the case overview for the listed stations and the given business system.
                // The time window comes back through the out parameters startTime and endTime.
                List<CaseItem> yyCase = new EventManageOper().GetCaseOverviewBoxWithPaging(0, 0, "上报时间", "desc", "业务系统", "", "", "", "站点_全部,站点_城东,站点_城南,站点_城西,站点_袍江", "", "", "", "", "维修直接分派", "", "", "", "", "", out totalCount, out endTime, out startTime);
                int afCase = 0;
                int yclCase = 0;
                int clzCase = 0;
                // Case states are counted only when the call returned an empty startTime and at
                // least one case. Otherwise afCase, yclCase and clzCase stay 0.
                if (startTime == "" && yyCase.Count > 0)
                {

                    List<string> codeList = new List<string>();
                    for (int i = 0; i < yyCase.Count; i++)
                    {
                        codeList.Add(yyCase[i].EventCode);
                    }
                    string code = "";
                    for (int i = 0; i < codeList.Count; i++)
                    {
                        // Each code is wrapped in single quotes, with embedded quotes doubled and
                        // null treated as empty. For example, codes A1 and B'2 become
                        // 'A1','B''2',.
                        code += "'" + (codeList[i] ?? "").Replace("'", "''") + "',";
                    }
                    // Removes the trailing comma so the IN list is well formed.
                    code = code.Trim(',');
                    var sql = "select count(事件状态) as count,事件状态 from 事件故障上报表 where 事件编号 in (" + code + ") and 是否亚运相关 = '是' group by 事件状态";
                    DataTable yyRelerAboutTable = DataBaseHelper.ExecuteDataTable(sql);
                    Logger.Append(DateTime.Now, "同步亚运相关gis系统数据", "UpdateYYHData", 1, "获取相关事件数据", "sql：" + sql, DBTool.GetClientIP());
                    // afCase is the sum of every status group's count, so states other than the
                    // two matched below still add to the total.
                    afCase = yyRelerAboutTable.Rows.Cast<DataRow>().Sum(r => DBTool.ToInt(r["count"]));
                    // Only the rows for "处理中" and "已处理" set clzCase and yclCase. With GROUP BY
                    // each state appears once, so each assignment happens at most once.
                    foreach (DataRow row in yyRelerAboutTable.Rows)
                    {
                        if (row["事件状态"].ToString() == "处理中")
                        {
                            clzCase = DBTool.ToInt(row["count"]);
                        }
                        else if (row["事件状态"].ToString() == "已处理")
                        {
                            yclCase = DBTool.ToInt(row["count"]);
                        }
                    }
                }
                // The using block disposes the connection on every path, including the early
                // return after a failed Open.
                using (MySqlConnection con = new MySqlConnection(conn))
                {
                    try
                    {
                        // A failed Open is handled here rather than by the outer catch, so the
                        // error message says the MySQL connection failed.
                        con.Open();
                    }
                    catch (Exception e)
                    {
                        Logger.Append(DateTime.Now, "同步亚运相关gis系统数据", "UpdateYYHData", 1, "打开MySql数据库失败", "", DBTool.GetClientIP());
                        status.errMsg = "连接mysql数据库失败:" + e.Message;
                        return status;
                    }

                    // The same timestamp string fills both SCSJ and Biz_time.
                    var curTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    // Several columns are fixed literals and op is always 'insert'. The computed
                    // values are bound as parameters, and numbers are passed as strings.
                    string sql1 = @"insert into biz_06003160_yyzxzbrqxx(YYRQBZD,CGZBFMS,CGBZGXZD,JHXJD,XJWCL,XJQXZRS,XJQXCCS,QXRSZXL,XJQXCLDMS,XJQXCLCCL,
                                    QXXJCLWZ,XJQXRYWZ,RQTS,QBGD,YCLGD,DCLGD,GJSJ_EJYS,SCSJ,op,Biz_time) 
                                     values('1','5','2公里','13','100%',@qwrs,@carNum,@qwpjzxlStr,
                                    @runningCarNum,@yysbzlStr,@point,@zxPoint
                                    ,'0',@afCase,@yclCase,@clzCase,'0',@curTime,'insert',@curTime)";
                    Logger.Append(DateTime.Now, "同步亚运相关gis系统数据", "UpdateYYHData", 1, "拼接的sql", "sql:" + sql1, DBTool.GetClientIP());
                    MySqlCommand cmd = new MySqlCommand(sql1, con);
                    cmd.Parameters.AddWithValue("@qwrs", qwrs.ToString());
                    cmd.Parameters.AddWithValue("@carNum", (runningCarNum + yelseCarNum).ToString());
                    cmd.Parameters.AddWithValue("@qwpjzxlStr", qwpjzxlStr);
                    cmd.Parameters.AddWithValue("@runningCarNum", runningCarNum.ToString());
                    cmd.Parameters.AddWithValue("@yysbzlStr", yysbzlStr);
                    cmd.Parameters.AddWithValue("@point", JsonConvert.SerializeObject(point));
                    cmd.Parameters.AddWithValue("@zxPoint", JsonConvert.SerializeObject(zxPoint));
                    cmd.Parameters.AddWithValue("@afCase", afCase.ToString());
                    cmd.Parameters.AddWithValue("@yclCase", yclCase.ToString());
                    cmd.Parameters.AddWithValue("@clzCase", clzCase.ToString());
                    cmd.Parameters.AddWithValue("@curTime", curTime);
                    // The affected row count is stored as a string in statusCode.
                    var count = cmd.ExecuteNonQuery();
                    status.statusCode = count.ToString();
                }
            }
            catch (Exception ex)
            {
                Logger.Append(DateTime.Now, "同步亚运相关gis系统数据", "UpdateYYHData", 1, "接口异常", "异常消息：" + ex.Message, DBTool.GetClientIP());
                status.errMsg = ex.Message;
                return status;
            }

            return status;
        }

        /// <summary>
        /// 写日志到CityInterface\caseLog目录下
        /// </summary>
        /// <param name="info"></param>
        public void WriteLog(string info)
        {
            // Log files live under RootPath in CityInterface\caseLog, with one file per day named
            // yyyyMMdd.log.
            string curPath = EnvironmentTool.RootPath + "\\CityInterface\\caseLog\\";
            try
            {
                if (!Directory.Exists(curPath))
                {
                    Directory.CreateDirectory(curPath);
                }
                // The text is appended exactly as given. Any error from creating the folder or
                // writing the file is swallowed, so logging never interrupts the sync.
                File.AppendAllText(curPath + DateTime.Now.ToString("yyyyMMdd") + ".log", info);
            }
            catch { }

        }
    }
}
