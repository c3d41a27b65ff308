/*
 * Builds patrol and maintenance tasks for water-station equipment and writes them to the task
 * table and the task-equipment-point table. CreatPatrolTask reads this month's station/team pairs
 * from the data dictionary and loads each team's shift roster for today. It passes the names and
 * shift times to the five-argument InsertTask, which turns names into user IDs, walks enabled
 * equipment in two ledger tables and picks time windows by patrol category, calling InsertData
 * once per window. CreatNoPeoplePatrolTask follows a fixed 09 and 15 schedule through the
 * ten-argument InsertTask. DelTaskOnTime flags or unflags future tasks from live current readings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using CityServer.Lawer;
using CityWorkFlow.Entity;
using CityWorkFlow.Module;
using CityServer.LogManager;
namespace CityServer.ZalnoVio.DAL
{
    public class PatrolOper
    {
        /// <summary>
        /// 派发周巡查任务
        /// </summary>
        public static Status CreatPatrolTask(string BC = "")
        {
            // Entries are keyed by month name, such as "3月", and each value is a comma-separated
            // list of "station_team" pairs. For example "S1_T1,S2_T2" yields station S1 with team
            // T1, then S2 with T2.
            List<DataDict> dicts = WorkFlowSupport.getDataDict("供水班组轮巡配置");
            // The status starts as success ("0000" with an empty errMsg); callers in this class
            // treat any non-empty errMsg as failure.
            Status status = new Status();
            status.statusCode = "0000";
            status.errMsg = "";

            string Date = "";
            // This yyyy-MM-dd string must match the roster's workDate column exactly, because it
            // is compared as text in the query below.
            Date = DateTime.Now.ToLocalTime().ToString("yyyy-MM-dd");
            Logger.Append(DateTime.Now, "派发巡查任务", "CreatPatrolTask", 1.0, "开始", "开始派发" + Date + "的巡查任务", DBTool.GetClientIP());
            // DateTime.Month is not zero-padded, so March looks for "3月" and never "03月". A month
            // with no entry logs a failure and returns code "1000" before any task is created.
            DataDict dic = dicts.Find((DataDict e) => { return e.NODENAME == DateTime.Now.Month + "月"; });
            if (dic == null)
            {
                status.errMsg = DateTime.Now.Month + "月没有配置供水班组轮巡配置";
                status.statusCode = "1000";
                Logger.Append(DateTime.Now, "派发设备巡查任务", "CreatPatrolTask", 1.0, "失败", DateTime.Now.Month + "月没有配置供水班组轮巡配置", DBTool.GetClientIP());
                return status;
            }

            // Each pair must contain '_', or Split('_')[1] below throws IndexOutOfRangeException.
            // Index 0 is passed on as the station and index 1 is used as the roster department.
            String[] banzus = dic.NODEVALUE.Split(',');
            String hour = DateTime.Now.ToString("HH");
            for (int i = 0; i < banzus.Length; i++)
            {
                String Banzu = banzus[i].Split('_')[1];
                // The shift is chosen from the current hour: 13 and later gives 夜班, and up to
                // 12:59 gives 白班. For example, a run at 12:40 gives 白班 and a run at 13:05 gives
                // 夜班. A non-blank BC overrides this choice.
                String BB = int.Parse(hour) > 12 ? "夜班" : "白班";
                if(!String.IsNullOrWhiteSpace(BC)){
                    BB = BC;
                }
                // dateFrom and dateTo are read from the first roster row only, so every person in
                // that team and shift gets the same window.
                DataTable dtBZPBB = DataBaseHelper.ExecuteDataTable("select userName,dateFrom,dateTo from 钉钉考勤排班表 where workDate = '" + Date + "' and department = '" + SqlText(Banzu) + "' and Shift = '" + SqlText(BB) + "'");
                if (dtBZPBB.Rows.Count > 0)
                {
                    String BZ = "";
                    string dateFrom = dtBZPBB.Rows[0]["dateFrom"].ToString();
                    string dateTo = dtBZPBB.Rows[0]["dateTo"].ToString();
                    foreach (DataRow dr in dtBZPBB.Rows)
                    {
                        // The names are joined with a trailing comma, for example "a,b,".
                        // InsertTask skips the empty piece left after the last comma.
                        BZ = BZ + dr["userName"].ToString() + ","; ;
                    }
                    // status is overwritten for each team. What is returned is the result of the
                    // last team that had roster rows, or the initial success status if no team had
                    // any.
                    status = InsertTask(banzus[i].Split('_')[0], BZ, dateFrom, dateTo, BB);
                    // The first failing team stops the run; teams later in the list are not
                    // processed.
                    if (status.errMsg != "")
                    {
                        return status;

                    }
                    // A success entry is logged for each team that had roster rows, tagged with
                    // the shift and station.
                    Logger.Append(System.DateTime.Now, "派发设备巡查任务", "CreatPatrolTask", 1.0, BB + "_成功", banzus[i].Split('_')[0] + "水站下的巡查任务派发成功", DBTool.GetClientIP());
                }
            }

            return status;
        }

        /// <summary>
        /// 插入任务
        /// </summary>
        public static Status InsertTask(String waterStation, String people, string dateFrom, string dateTo, String isDay)
        {

            //获取巡查周期
            List<DataDict> dicts = WorkFlowSupport.getDataDict("设备巡查周期");
            // Each of these dictionary values is a comma-separated list of patrol categories. A
            // category found in hour, twoHour or bc selects hourly, two-hourly or once-per-shift
            // tasks. If one of these entries is missing and the code reaches it, reading NODEVALUE
            // throws NullReferenceException.
            DataDict hour = dicts.Find((DataDict e) => { return e.NODENAME == "1小时1次"; });
            DataDict twoHour = dicts.Find((DataDict e) => { return e.NODENAME == "2小时1次"; });
            DataDict bc = dicts.Find((DataDict e) => { return e.NODENAME == "1班次1次"; });
            // When present, this value holds two minute numbers, "start,end", used for the hourly
            // window. For example "10,40" gives HH:10:00 to HH:40:00.
            DataDict specListedHour = dicts.Find((DataDict e) => { return e.NODENAME == "1小时1次配置"; });

            Status status = new Status();
            //班组成员姓名转ID
            String sqlBz = "select 用户ID from FLOW_USERS where 1=1";
            //班组成员ID 添加
            String ids = ",";
            // people is split again on every pass. Empty pieces from the leading or trailing
            // commas are skipped.
            for (int bz = 0; bz < people.Split(',').Length; bz++)
            {
                if (people.Split(',')[bz] != "")
                {
                    String sql = sqlBz + "and 名称 = '" + SqlText(people.Split(',')[bz]) + "'";
                    // The query runs twice: once to test that a user with this name exists, and
                    // once through ExecuteScalar to read the first matching ID. A missing name is
                    // logged and skipped, and the remaining names are still resolved.
                    if (DataBaseHelper.ExecuteDataTable(sql).Rows.Count > 0)
                    {
                        // ids keeps a leading and trailing comma around each ID, for example
                        // ",12,34,". The people string is given the same leading comma just below.
                        ids = ids + DataBaseHelper.ExecuteScalar(sql).ToString() + ",";
                    }
                    else
                    {
                        status.statusCode = "1000";
                        status.errMsg = "排班表里的" + people.Split(',')[bz] + "在系统里未找到该人员";
                        Logger.Append(DateTime.Now, "派发巡查任务", "CreatPatrolTask", 1.0, "失败", status.errMsg, DBTool.GetClientIP());
                    }
                }
            }

            people = "," + people;
            // The power-equipment ledger is processed before the production-equipment ledger. An
            // early return inside the second table leaves the first table's tasks in place.
            String[] tableList = new String[] { "设备管理_设备台账表_供电设备", "设备管理_设备台账表_生产设备" };
            foreach (String table in tableList)
            {
                //获取指定水站下的所有设备
                DataTable dtEquip = DataBaseHelper.ExecuteDataTable("select * from " + table + " where 所在水站 = '" + SqlText(waterStation) + "' and (是否删除 is NULL or 是否删除 <> '1') and 状态 = '启用'");
                foreach (DataRow dr in dtEquip.Rows)
                {
                    String id = dr["ID"].ToString();
                    String sbxh = dr["设备序号"].ToString();
                    String sbmc = dr["设备名称"].ToString();
                    String patrolType = DBTool.ToString(dr["巡查分类"]);
                    String taskName = "";
                    // Equipment with a blank 巡查分类 gets no task from this method.
                    if (!String.IsNullOrWhiteSpace(patrolType))
                    {


                        DataDict waterstation = dicts.Find((DataDict e) => { return e.NODENAME == waterStation; });
                        DataDict patrolTypes = dicts.Find((DataDict e) => { return e.NODENAME == waterStation + "巡查"; });
                        // A station gets fixed-hour tasks only when the dictionary has both an
                        // entry named after the station and an entry named station+"巡查" whose list
                        // contains this category. In every other case the cycle rules below apply.
                        if (waterstation == null || patrolTypes == null || !patrolTypes.NODEVALUE.Split(',').Contains(patrolType))
                        {
                            // Convert.ToDateTime parses the roster strings and throws
                            // FormatException if either cannot be parsed.
                            DateTime end = Convert.ToDateTime(dateTo);
                            //开始时间
                            DateTime BeginTime = Convert.ToDateTime(dateFrom);
                            //线程运行时间
                            DateTime tempTime = BeginTime;
                            //每单点巡查开始时间
                            String hourSTime = "";
                            //每单点巡查结束时间
                            String hourETime = "";

                            //是常规数据
                            if (hour.NODEVALUE.Split(',').Contains(patrolType))
                            {
                                //开始时间小于结束时候
                                while (tempTime < end)
                                {
                                    // tempTime is kept one hour ahead of BeginTime, so the loop
                                    // stops once BeginTime+1h reaches end. Take a shift from 08:00
                                    // to 17:00: slots 08 through 15 are created, and no slot is
                                    // made for 16.
                                    String nowTime = BeginTime.ToString("yyyy-MM-dd HH:mm:ss");

                                    // Slots whose hour is 07 or 17 are skipped without a task, but
                                    // BeginTime still advances.
                                    if (nowTime.Split(' ')[1].Split(':')[0] == "07" || nowTime.Split(' ')[1].Split(':')[0] == "17")
                                    {
                                        BeginTime = BeginTime.AddHours(1);
                                        tempTime = BeginTime.AddHours(1);
                                        continue;
                                    }
                                    if (specListedHour == null)
                                    {
                                        // nowTime.Split(':')[0] is "yyyy-MM-dd HH", so the default
                                        // window runs from HH:00:00 to HH:30:00 of that slot.
                                        hourSTime = nowTime.Split(':')[0] + ":00:00";
                                        hourETime = nowTime.Split(':')[0] + ":30:00";
                                    }
                                    else
                                    {
                                        hourSTime = nowTime.Split(':')[0] + ":" + specListedHour.NODEVALUE.Split(',')[0] + ":00";
                                        hourETime = nowTime.Split(':')[0] + ":" + specListedHour.NODEVALUE.Split(',')[1] + ":00";
                                    }
                                    //任务名称暂时定
                                    taskName = BeginTime.ToString("yyyy-MM-dd-HH:mm") + sbxh + sbmc;
                                    // The task name, built from the slot time plus the equipment
                                    // number and name, is the key InsertData uses to skip tasks
                                    // that already exist.
                                    status = InsertData(hourSTime, hourETime, table, waterStation, patrolType, ids, people, id, taskName, "1小时1次");
                                    if (status.errMsg != "")
                                    {
                                        return status;
                                    }
                                    BeginTime = BeginTime.AddHours(1);
                                    tempTime = BeginTime.AddHours(1);
                                }
                            }
                            else if (twoHour.NODEVALUE.Split(',').Contains(patrolType))
                            {

                                //开始时间小于结束时候
                                while (tempTime < end)
                                {
                                    // Each two-hour window opens 30 minutes after the slot and
                                    // closes one minute before the next slot. A slot at 08:00
                                    // gives 08:30:00 to 09:59:00.
                                    hourSTime = BeginTime.AddMinutes(30).ToString("yyyy-MM-dd HH:mm:ss");
                                    hourETime = BeginTime.AddHours(2).AddMinutes(-1).ToString("yyyy-MM-dd HH:mm:ss");
                                    taskName = BeginTime.ToString("yyyy-MM-dd-HH:mm") + sbxh + sbmc;
                                    status = InsertData(hourSTime, hourETime, table, waterStation, patrolType, ids, people, id, taskName, "2小时1次");
                                    if (status.errMsg != "")
                                    {
                                        return status;
                                    }
                                    // Here tempTime runs two hours ahead of BeginTime. With a
                                    // shift from 08:00 to 17:00, the loop makes slots 08, 10, 12
                                    // and 14, then stops with BeginTime at 16.
                                    BeginTime = BeginTime.AddHours(2);
                                    tempTime = BeginTime.AddHours(2);
                                }
                                // One more slot is always added at the final BeginTime, even if
                                // the loop did not run. In the 08:00–17:00 example this is 16:30
                                // to 17:59.
                                hourSTime = BeginTime.AddMinutes(30).ToString("yyyy-MM-dd HH:mm:ss");
                                hourETime = BeginTime.AddHours(2).AddMinutes(-1).ToString("yyyy-MM-dd HH:mm:ss");
                                taskName = BeginTime.ToString("yyyy-MM-dd-HH:mm") + sbxh + sbmc;
                                status = InsertData(hourSTime, hourETime, table, waterStation, patrolType, ids, people, id, taskName, "2小时1次");
                                if (status.errMsg != "")
                                {
                                    return status;
                                }
                            }
                            else if (bc.NODEVALUE.Split(',').Contains(patrolType))
                            {
                                // One task covers the whole shift window. Its name uses only the
                                // date, so a second run on the same day with the other shift
                                // produces the same name, and InsertData skips it.
                                hourSTime = BeginTime.ToString("yyyy-MM-dd HH:mm:ss");
                                hourETime = end.ToString("yyyy-MM-dd HH:mm:ss");
                                taskName = BeginTime.ToString("yyyy-MM-dd") + sbxh + sbmc;
                                status = InsertData(hourSTime, hourETime, table, waterStation, patrolType, ids, people, id, taskName, "1班1次");
                                if (status.errMsg != "")
                                {
                                    return status;
                                }
                            }
                        }
                        else if (patrolTypes != null && patrolTypes.NODEVALUE.Split(',').Contains(patrolType))
                        {
                            String hourSTime = "";
                            String hourETime = "";
                            if (isDay == "白班")
                            {
                                // The station entry's value has the form "dayHours:nightHours",
                                // each part a comma-separated list of hours, for example
                                // "09,15:20,02". The day shift uses the part before ':', and each
                                // hour becomes an HH:00:00–HH:59:59 window on dateFrom's date.
                                String times = waterstation.NODEVALUE.Split(':')[0];
                                for (int ti = 0; ti < times.Split(',').Length; ti++)
                                {
                                    hourSTime = Convert.ToDateTime(dateFrom).ToString("yyyy-MM-dd") + " " + times.Split(',')[ti] + ":00:00";
                                    hourETime = Convert.ToDateTime(dateFrom).ToString("yyyy-MM-dd") + " " + times.Split(',')[ti] + ":59:59";
                                    taskName = hourSTime + sbxh + sbmc;
                                    status = InsertData(hourSTime, hourETime, table, waterStation, patrolType, ids, people, id, taskName, "特定时间:" + times.Split(',')[ti]);
                                    if (status.errMsg != "")
                                    {
                                        return status;
                                    }
                                }
                            }
                            else
                            {
                                // For the night shift the value must contain ':', or index 1
                                // throws.
                                String times = waterstation.NODEVALUE.Split(':')[1];
                                for (int ti = 0; ti < times.Split(',').Length; ti++)
                                {
                                    // Hours above 17 are placed on dateFrom's date and all others
                                    // on dateTo's date. In "20,02", 20 lands on the shift's first
                                    // day and 02 on its last.
                                    String dates = DBTool.ToInt(times.Split(',')[ti]) > 17 ? dateFrom : dateTo;
                                    hourSTime = Convert.ToDateTime(dates).ToString("yyyy-MM-dd") + " " + times.Split(',')[ti] + ":00:00";
                                    hourETime = Convert.ToDateTime(dates).ToString("yyyy-MM-dd") + " " + times.Split(',')[ti] + ":59:59";
                                    taskName = hourSTime + sbxh + sbmc;
                                    status = InsertData(hourSTime, hourETime, table, waterStation, patrolType, ids, people, id, taskName, "特定时间:" + times.Split(',')[ti]);
                                    if (status.errMsg != "")
                                    {
                                        return status;
                                    }
                                }
                            }
                        }

                    }
                }
            }
            // The returned status is whatever was last assigned: either the last InsertData result
            // or the one set by an unmatched name.
            return status;
        }

        /// <summary>
        /// 新增任务
        /// </summary>
        public static Status InsertData(string sTime, string eTime, string tableName, string waterStation, string patrolType, string peopleID, string people, string equipID, string taskName, string zhouqi)
        {
            // This is the single-task insert used by the five-argument InsertTask. It inserts the
            // task, links one equipment point, then writes the task code.
            Status status = new Status();
            //验证该任务是否存在
            if (DataBaseHelper.ExecuteDataTable("select * from 设备管理_养护任务表 where 任务名称 = '" + SqlText(taskName) + "'").Rows.Count > 0)
            {
                // A task with the same name already exists, so nothing is inserted and the fresh
                // Status is returned. Callers check only errMsg on this result.
                return status;
            }
            //派单插入数据库
            string insertSql = @"insert into 设备管理_养护任务表(任务类型,执行周期,任务名称,任务开始时间,任务结束时间,执行人ID,
                                    执行人,任务状态) values('常规','" + SqlText(zhouqi) + "','" + SqlText(taskName) + "','" + SqlText(sTime) + "','" + SqlText(eTime) + "','" +
                                    SqlText(peopleID) + "','" + SqlText(people) +
                                    @"'
                                    ,'已分派') select @@IDENTITY as ID";
            // The insert and "select @@IDENTITY" run in one batch, so the scalar is the new task
            // ID. An ID below 1 is treated as an insert failure.
            int id = DBTool.ToInt(DataBaseHelper.ExecuteScalar(insertSql));
            if (id < 1)
            {
                status.statusCode = "1001";
                status.errMsg = "插入任务表数据失败，请联系数据库管理员DBA";
                Logger.Append(System.DateTime.Now, "派发巡查任务", "CreatPatrolTask", 1.0, "失败", "水站：" + waterStation + "巡查分类：" + patrolType + "创建任务失败，停止派发任务,设备ID为：" + equipID, DBTool.GetClientIP());
                return status;
            }

            //关联任务ID和设备点
            DataRow drEquip = DataBaseHelper.ExecuteDataTable("select * from " + tableName + " where ID ='" + SqlText(equipID) + "'").Rows[0];
            // The equipment row is read again by ID, and Rows[0] throws if it no longer exists.
            // The point row is created with 设备巡检状态 '未到位' and both flags set to 1.
            String insertPointSql = string.Format(@"insert into 设备管理_养护任务设备点表(任务ID,设备ID,设备名称,设备编号,设备业务名称,设备类别,设备记录表,所属部门,责任人,设备巡检状态,需要反馈,需要扫码,设备序号) 
                       values('{0}','{1}','{2}','{3}',
                        '{4}','{5}','{6}','{7}','{8}','未到位',1,1,'{9}')",
                        id, SqlText(drEquip["ID"].ToString()), SqlText(drEquip["设备名称"].ToString()), SqlText(drEquip["设备编号"].ToString()), SqlText(drEquip["业务名称"].ToString()),
                        SqlText(drEquip["设备类别"].ToString()), SqlText(tableName), SqlText(drEquip["所属部门"].ToString()), SqlText(drEquip["责任人"].ToString()), SqlText(drEquip["设备序号"].ToString()));
            int effect = DataBaseHelper.ExecuteNonQuery(insertPointSql);

            //生成编号
            string code = "RWXC";

            // The code is padded to eight digits: ID 1234 gives "RWXC00001234". An ID longer than
            // eight digits gets no padding and is not cut, so 123456789 gives "RWXC123456789".
            for (int i = 0; i < 8 - (id.ToString().Length); i++)
            {
                code = code + "0";
            }
            code = code + id;
            string changeCodeSql = string.Format(@"update  设备管理_养护任务表  set 任务编号 = '{0}' where ID = {1}",
                        code, id);
            effect = effect + DataBaseHelper.ExecuteNonQuery(changeCodeSql);
            // effect adds the point insert and the code update, each expected to touch one row. A
            // total below 2 means at least one of them changed nothing.
            if (effect < 2)
            {
                status.statusCode = "1002";
                status.errMsg = "插入任务设备点表失败，请联系数据库管理员DBA";
                Logger.Append(System.DateTime.Now, "派发巡查任务", "CreatPatrolTask", 1.0, "插入设备点表数据", "水站：" + waterStation + "巡查分类：" + patrolType + "关联设备失败，停止派发任务，执行sql为：" + insertPointSql, DBTool.GetClientIP());
                return status;
            }
            return status;
        }

        /// <summary>
        /// 清除关机情况下超时的巡查任务
        /// </summary>
        public static String DelTaskOnTime()
        {
            //获取设备实时电流
            DataTable dt = OMS.DbOper.ScadaGetSensorRealTime("", "", "", "电流", "", "100");

            // Only production-equipment ledger rows are matched against sensors here.
            String table = "设备管理_设备台账表_生产设备";
            Logger.Append(System.DateTime.Now, "开始监测设备是否关闭", "DelTaskOnTime", 1.0, "", "", DBTool.GetClientIP());
            // Only sensor rows from these three stations are processed; all other stations in the
            // result are ignored.
            String[] sss = new String[] { "沂河水源地", "历山水厂", "开发区水厂" };
            foreach (DataRow dr in dt.Rows)
            {
                String sta = dr["stationName"].ToString().Trim();
                if (sss.Contains(sta))
                {
                    string id = dr["sensorId"].ToString().Trim();
                    string v = dr["lastValue"].ToString().Trim();
                    //使用日志监测电流值
                    Logger.Append(System.DateTime.Now, "修改任务的状态", "DelTaskOnTime", 1.0, "", sta + id + ",电流值:" + v, DBTool.GetClientIP());
                    // A "-" reading counts as 0. Readings above 40 give state "0" and all others
                    // give "1": 41.5 keeps tasks and 40 marks them deleted. Any other text that
                    // double.Parse cannot read throws, and that exception is not caught in this
                    // method.
                    v = v == "-" ? "0" : v;
                    //电流不大于40 任务标记为删除
                    string state = double.Parse(v) > 40 ? "0" : "1";
                    //监测值是ID的要根据监测值查找出设备ID
                    string cSql = "select * from " + table + " where 设备序号 = (select 设备序号 from " + table + @" 
                                where 监测值 = '" + SqlText(id) + @"' and 所在水站 = '" + SqlText(sta) + @"') and (是否删除 is null or 是否删除 <> '1') and 所在水站 = '" + SqlText(sta) + "'";
                    DataTable dtPoint = new DataTable();
                    try
                    {
                        // The query finds every non-deleted ledger row in the station that shares
                        // 设备序号 with the row whose 监测值 equals the sensor ID. A failing query is
                        // logged and this sensor is skipped.
                        dtPoint = DataBaseHelper.ExecuteDataTable(cSql);
                    }
                    catch (Exception e)
                    {
                        Logger.Append(DateTime.Now, sta + id, "DelTaskOnTime", 1.0, "", "抛出异常" + e.Message + "，sql:" + cSql, DBTool.GetClientIP());
                        continue;
                    }
                    if (dtPoint == null || dtPoint.Rows.Count < 1)
                    {
                        Logger.Append(DateTime.Now, sta + id, "DelTaskOnTime", 1.0, "", "获取设备信息失败", DBTool.GetClientIP());
                        continue;
                    }
                    //修改下一小时之后开始的任务状态
                    string data = DateTime.Now.AddHours(1).ToString("yyyy-MM-dd HH") + ":00:00";
                    // data is the start of the next hour; a run at 10:25 gives today's "11:00:00".
                    // Only tasks starting after it are changed. Because the value is written both
                    // ways, a reading back above 40 sets 是否删除 to '0' again.
                    foreach (DataRow drs in dtPoint.Rows)
                    {
                        String equipID = drs["ID"].ToString();
                        string sSql = "update 设备管理_养护任务表 set 是否删除 = '" + state + @"' where ID in (select 任务ID from 设备管理_养护任务设备点表
                                         where 设备ID = '" + SqlText(equipID) + "' and 设备序号 = '" + SqlText(drs["设备序号"].ToString()) + @"') and 任务开始时间 > '" + data + "'";
                        try
                        {
                            // Zero affected rows is only logged; processing continues with the
                            // next equipment row.
                            if (DataBaseHelper.ExecuteNonQuery(sSql) < 1)
                            {
                                Logger.Append(DateTime.Now, sta + id, "DelTaskOnTime", 1.0, "设备ID" + equipID, "修改任务状态失败：sql为：" + sSql, DBTool.GetClientIP());
                            }
                        }
                        catch (Exception)
                        {
                            // Any update exception ends the whole run at once, and the sensors
                            // left unprocessed are not revisited.
                            return "抛出异常！";
                        }
                    }
                }
            }
            // An empty string means every sensor row was handled without an update exception.
            return "";
        }

        /// <summary>
        /// 无人值守派单专用
        /// </summary>
        /// <returns></returns>
        public static Status CreatNoPeoplePatrolTask()
        {
            Status status = new Status();
            string date = DateTime.Now.ToLocalTime().ToString("yyyy-MM-dd");
            Logger.Append(DateTime.Now, "派发无人值守巡查任务", "CreatNoPeoplePatrolTask", 1.0, "开始", "开始派发" + date + "的巡查任务", DBTool.GetClientIP());
            //获取巡查周期
            List<DataDict> dicts = WorkFlowSupport.getDataDict("设备巡查周期");
            // These entries hold the 工号 of the patrol staff for each station. If an entry is
            // missing, the literal default 工号 set below is used instead.
            DataDict peopleAddPress = dicts.Find((DataDict e) => { return e.NODENAME == "加压站巡查人员"; });
            DataDict peopleIndustry = dicts.Find((DataDict e) => { return e.NODENAME == "工业供水厂巡查人员"; });
            //默认数据
            String djy = "patrol_user_a";
            String djyID = "";
            String mmzy = "patrol_user_b";
            String mmzyID = "";
            if (peopleAddPress != null)
            {
                djy = peopleAddPress.NODEVALUE;

            }
            djyID = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 用户ID from flow_users where 工号 = '" + SqlText(djy) + "'"));

            if (peopleIndustry != null)
            {
                mmzy = peopleIndustry.NODEVALUE;
            }
            mmzyID = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 用户ID from flow_users where 工号 = '" + SqlText(mmzy) + "'"));

            // If either 工号 has no matching user, the run stops before any task is created.
            if (String.IsNullOrWhiteSpace(djyID) || String.IsNullOrWhiteSpace(mmzyID))
            {
                status.errMsg = "获取巡检人员ID失败！";
                status.statusCode = "1000";
                return status;
            }



            //配置巡查任务

            try
            {
                // waters[0] uses the djy user and waters[1] uses the mmzy user, selected by
                // waterNum below.
                String[] waters = new String[] { "加压站", "工业供水厂" };
                String[] tableList = new String[] { "设备管理_设备台账表_供电设备", "设备管理_设备台账表_生产设备" };
                for (int waterNum = 0; waterNum < waters.Length; waterNum++)
                {
                    for (int tableNum = 0; tableNum < tableList.Length; tableNum++)
                    {
                        string table = tableList[tableNum];
                        string waterStation = waters[waterNum];
                        //获取指定水站下的所有设备
                        DataTable dtEquip = DataBaseHelper.ExecuteDataTable("select * from " + table + " where 所在水站 = '" + waterStation + "' and (是否删除 is NULL or 是否删除 <> '1') and 状态 = '启用'");
                        foreach (DataRow dr in dtEquip.Rows)
                        {
                            string id = dr["ID"].ToString();
                            String sbxh = dr["设备序号"].ToString();
                            String sbmc = dr["设备名称"].ToString();
                            String patrolType = DBTool.ToString(dr["巡查分类"]);


                            String _djyID = djyID;
                            // The executor's name is looked up again for every equipment row,
                            // using the same 工号 as the ID.
                            String _people = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 名称 from flow_users where 工号 = '" + SqlText(djy) + "'"));
                            if (waterNum == 1)
                            {
                                _djyID = mmzyID;
                                _people = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 名称 from flow_users where 工号 = '" + SqlText(mmzy) + "'"));
                            }
                            string taskName = "";//日期-时间-设备序号-设备名称
                            // Each enabled equipment row gets two tasks today, 09:00–09:59:59 and
                            // 15:00–15:59:59, whatever its 巡查分类, including blank.
                            string sTime = date + " 09:00:00";
                            string eTime = date + " 09:59:59";
                            taskName = date + "-09:00" + sbxh + sbmc;
                            // These string arguments pick the ten-argument InsertTask. Unlike
                            // InsertData it does not check for an existing task name, so every run
                            // inserts new rows.
                            Status status1 = InsertTask(sTime, eTime, table, waterStation, patrolType, _djyID, _people, id, taskName, "特定时间:09");
                            if (status1.errMsg != "")
                            {
                                return status1;
                            }

                            sTime = date + " 15:00:00";
                            eTime = date + " 15:59:59";
                            taskName = date + "-15:00" + sbxh + sbmc;
                            status1 = InsertTask(sTime, eTime, table, waterStation, patrolType, _djyID, _people, id, taskName, "特定时间:15");
                            if (status1.errMsg != "")
                            {
                                return status1;
                            }
                        }
                    }
                }


            }
            catch (Exception e)
            {
                // Any exception is turned into a "1000" status carrying its message. Tasks
                // inserted before the exception remain in place.
                status.errMsg = e.Message;
                status.statusCode = "1000";
            }



            return status;
        }

        /// <summary>
        /// 插入任务
        /// </summary>
        public static Status InsertTask(String sTime, String eTime, String tableName, String waterStation, String patrolType, string peopleID, string people, String equipID, String taskName, String zhouqi)
        {
            // Performs the same three steps as InsertData, but without the duplicate-name check
            // and with log entries labelled for the unattended run.
            Status status = new Status();
            //派单插入数据库
            string insertSql = @"insert into 设备管理_养护任务表(任务类型,执行周期,任务名称,任务开始时间,任务结束时间,执行人ID,
                                    执行人,任务状态) values('常规','" + SqlText(zhouqi) + "','" + SqlText(taskName) + "','" + SqlText(sTime) + "','" + SqlText(eTime) + "','" +
                                    SqlText(peopleID) + "','" + SqlText(people) +
                                    @"'
                                    ,'已分派') select @@IDENTITY as ID";
            int id = DBTool.ToInt(DataBaseHelper.ExecuteScalar(insertSql));
            if (id < 1)
            {
                status.statusCode = "1001";
                status.errMsg = "插入任务表数据失败，请联系数据库管理员DBA";
                Logger.Append(System.DateTime.Now, "派发无人值守巡查任务", "CreatNoPeoplePatrolTask", 1.0, "失败", "水站：" + waterStation + "巡查分类：" + patrolType + "创建任务失败，停止派发任务,设备ID为：" + equipID, DBTool.GetClientIP());
                return status;
            }

            //关联任务ID和设备点
            DataRow drEquip = DataBaseHelper.ExecuteDataTable("select * from " + tableName + " where ID ='" + SqlText(equipID) + "'").Rows[0];
            String insertPointSql = string.Format(@"insert into 设备管理_养护任务设备点表(任务ID,设备ID,设备名称,设备编号,设备业务名称,设备类别,设备记录表,所属部门,责任人,设备巡检状态,需要反馈,需要扫码,设备序号) 
                       values('{0}','{1}','{2}','{3}',
                        '{4}','{5}','{6}','{7}','{8}','未到位',1,1,'{9}')",
                        id, SqlText(drEquip["ID"].ToString()), SqlText(drEquip["设备名称"].ToString()), SqlText(drEquip["设备编号"].ToString()), SqlText(drEquip["业务名称"].ToString()),
                        SqlText(drEquip["设备类别"].ToString()), SqlText(tableName), SqlText(drEquip["所属部门"].ToString()), SqlText(drEquip["责任人"].ToString()), SqlText(drEquip["设备序号"].ToString()));
            int effect = DataBaseHelper.ExecuteNonQuery(insertPointSql);

            //生成编号
            string code = "RWXC";

            // The same eight-digit padding applies here: ID 56 gives "RWXC00000056".
            for (int i = 0; i < 8 - (id.ToString().Length); i++)
            {
                code = code + "0";
            }
            code = code + id;
            string changeCodeSql = string.Format(@"update  设备管理_养护任务表  set 任务编号 = '{0}' where ID = {1}",
                        code, id);
            effect = effect + DataBaseHelper.ExecuteNonQuery(changeCodeSql);
            // A total below 2 means the point insert or the code update touched no row. The task
            // row inserted above is left as it is.
            if (effect < 2)
            {
                status.statusCode = "1002";
                status.errMsg = "插入任务设备点表失败，请联系数据库管理员DBA";
                Logger.Append(System.DateTime.Now, "派发无人值守巡查任务", "CreatNoPeoplePatrolTask", 1.0, "插入设备点表数据", "水站：" + waterStation + "巡查分类：" + patrolType + "关联设备失败，停止派发任务，执行sql为：" + insertPointSql, DBTool.GetClientIP());
                return status;
            }
            return status;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // Null is returned unchanged; otherwise each single quote is doubled so the value
            // stays inside its SQL literal, for example "a'b" becomes "a''b".
            return value == null ? value : value.Replace("'", "''");
        }
    }



}
