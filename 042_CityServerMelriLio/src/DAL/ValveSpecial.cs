/*
 * Builds dashboard statistics for patrol points and fault reports on four GIS layers. Each method
 * puts its parameters into SQL text, runs it through DataBaseHelper.ExecuteDataTable, and folds
 * the returned rows into lists of model objects, most of them in a fixed order set by a local
 * array. Each public method first sets errMsg and statusCode; on a caught exception it sets both
 * and returns null, and most methods also return null with a code when ExecuteDataTable reports an
 * error. Caller-supplied dates and names pass through SqlText before they go inside quoted
 * literals. GetVSDistribution supplies the category lists that getVSBDSpread iterates, and the
 * other methods each stand alone.
 */
using CityServer.DataTypes;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CityServer.MelriLio.DAL
{
    /// <summary>
    /// Holds no fields, so every call builds its own query and result list and calls do not affect
    /// each other.
    /// </summary>
    class ValveSpecial
    {
        /// <summary>
        /// Doubles each single quote so the value stays inside a '...' SQL literal, e.g. a'b
        /// becomes a''b. Null passes through, and string.Format then renders it as an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 获取阀门专项的巡检统计
        /// </summary>
        public List<GSSummary> getVSGSSummary(string dataFrom, string dataTo, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "";
            List<GSSummary> retVal = new List<GSSummary>();
            // DISTINCT works over point value, layer and arrival flag, so repeat visits with the
            // same flag collapse into one row. A point arrived in one task and not in another
            // still gives two rows and is counted in both groups. The WHERE test on task.IsExist
            // drops points with no matching task.
            string sql = string.Format(@"select distinct FieldValue,GisLayer,IsArrive from CIV_PATROL_TASK_POINT point 
                                left join CIV_PATROL_TASK  task on point.TaskID=task.ID where task.IsExist=1 and
                                task.EndTime>='{0}' and task.EndTime<='{1}' and GisLayer in ('阀门','泄水阀','减压阀','排气阀')", SqlText(dataFrom), SqlText(dataTo));
            // The arrival-and-feedback test is added at the end of the WHERE clause, so these rows
            // are the ones counted as feedback.
            string sql1 = sql + " and IsArrive=1 and IsFeedback=1";

            try {
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                DataTable dt1= DataBaseHelper.ExecuteDataTable(sql1, out errMsg);
                if (errMsg != "") { errMsg = "查询错误:" + errMsg; statusCode = "CX1001"; return null; }
                // Output order comes from this array, not from the IN list in the query. A layer
                // with no rows still yields an item, with all three counts 0, because Select
                // returns an empty array.
                string[] denames = new string[] { "阀门", "减压阀", "排气阀", "泄水阀" };
                for (int i = 0; i < denames.Length;i++)
                {
                    GSSummary item = new GSSummary();
                    item.title = denames[i];
                    // DataTable.Select filters the rows already in memory. For example, a layer
                    // with 3 distinct rows flagged 0 and 5 flagged 1 gives 未普查 3 and 已普查 5.
                    DataRow[] unarrive = dt.Select("GisLayer='" + denames[i] + "' and IsArrive=0");
                    DataRow[] arrive= dt.Select("GisLayer='" + denames[i] + "' and IsArrive=1");
                    // dt1 already holds only arrived-and-fed-back rows, so the layer name is the
                    // only filter needed.
                    DataRow[] isfeedback = dt1.Select("GisLayer='" + denames[i] + "'");
                    item.未普查 = unarrive.Length;
                    item.已普查 = arrive.Length;
                    item.已反馈 = isfeedback.Length;
                    retVal.Add(item);
                }
                return retVal;
            } catch(Exception ex){
                errMsg = "异常错误:" + ex.Message;
                statusCode = "EX1001";
                return null;
            }
        }

        /// <summary>
        /// 阀门巡检统计查询
        /// </summary>
        public List<string> getVSGSSummaryWithName(string dataFrom,string dataTo, string name,string type, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "";
            List<string> retval = new List<string>();
            // Gives the Geom text of each distinct point on one layer whose task ended in the
            // range. The arrival filter is added next and joins the WHERE clause with AND.
            string sql = string.Format(@"select distinct Geom  from CIV_PATROL_TASK_POINT point
								left join CIV_PATROL_TASK  task on point.TaskID=task.ID where task.IsExist=1 and point.GisLayer='{2}' and " +
                                @" task.EndTime>='{0}' and task.EndTime<='{1}'", SqlText(dataFrom), SqlText(dataTo), SqlText(name));
            try {
                // Two exact values select IsArrive 0 or 1. Any other value, null included, falls
                // through to the arrived-and-fed-back filter.
                if (type=="未普查")
                {
                    sql += " and IsArrive=0"; 
                }else if(type=="已普查")
                {
                    sql += " and IsArrive=1";
                }else
                {
                    sql += " and IsArrive=1 and IsFeedback=1";
                }
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                if (errMsg != "") { errMsg = "查询错误:" + errMsg; statusCode = "CX1001"; return null; }
                // Geometries are added unchanged, in database order. A query with no rows gives an
                // empty list, not null.
                foreach (DataRow row in dt.Rows)
                {
                    string geom = DBTool.ToString(row["Geom"]);
                    retval.Add(geom);
                }
                return retval;
            }catch(Exception ex){
                errMsg = "异常错误:" + ex.Message;
                statusCode = "EX1001";
                return null;
            }
        }

        #region  阀门  巡检专项
        /// <summary>
        /// For each fault category from GetVSDistribution, collects this year's and last year's
        /// counts of open reports per content entry. The counts line up index for index with the
        /// category's type list.
        /// </summary>
        public List<BDSpread> getVSBDSpread(out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            int year = 0;
            List<BDSpread> res = new List<BDSpread>();
            // The year is read from the server clock once, so every category query in the loop
            // uses the same pair of years.
            year = DateTime.Now.Year;
            try
            {
                // If the distribution lookup fails, only errMsg gets the prefix here. The
                // statusCode set inside GetVSDistribution is passed on as it is.
                List<BDSpreadType> DistributionTypes = GetVSDistribution(out errMsg, out statusCode);
                if (errMsg != "") { errMsg = "查询错误:" + errMsg;  return null; }
                for (int i = 0; i < DistributionTypes.Count; i++)
                {
                    // title also serves as the 事件类型 value in both halves of the query below. It
                    // comes from the fixed array in GetVSDistribution.
                    string title = DistributionTypes[i].title;
                    List<string> types = DistributionTypes[i].type;
                    List<string> thisyearArr = new List<string>();
                    List<string> lastyearArr = new List<string>();
                    BDSpread lbs = new BDSpread();
                    // The query full-joins last year's groups (t) and this year's (t1), so content
                    // reported in either year produces a row. A content with none in one year gives
                    // a null count for that year, which is read as "0".
                    string sql = string.Format(@"select t1.今年,t.去年,isnull(t.事件内容,t1.事件内容) as 事件内容 from  (select count(*) as 去年,事件内容 from 普查问题上报事件表 where  (是否删除 is  null or 是否删除 <> '1') and 事件状态 in ('处理中','待处理') and GIS图层 in ('阀门','泄水阀','减压阀','排气阀') and 事件类型='{0}' and YEAR(上报时间)='{1}' group by 事件内容 ) t
                    full join (select count(*) as 今年,事件内容 from 普查问题上报事件表 where  (是否删除 is  null or 是否删除 <> '1') and 事件状态 in ('处理中','待处理') and GIS图层 in ('阀门','泄水阀','减压阀','排气阀') and 事件类型='{2}' and YEAR(上报时间)='{3}' group by 事件内容 ) t1 on t1.事件内容=t.事件内容", title, year - 1, title, year);
                    DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                    if (errMsg != "") { errMsg = "查询错误:" + errMsg; statusCode = "CX1002"; return null; }
                    // The loop walks the dictionary entries, not the query rows. Each array
                    // therefore gets exactly types.Count strings in dictionary order. Content that
                    // has reports but no dictionary entry is left out, and an entry with no
                    // matching row keeps "0" in both arrays.
                    for (int j = 0; j < types.Count; j++)
                    {
                        string thisnum = "", lastnum = "";
                        thisnum = "0"; lastnum = "0";
                        foreach (DataRow row in dt.Rows)
                        {
                            if (DBTool.ToString(row["事件内容"]) == types[j])
                            {
                                thisnum = DBTool.ToString(row["今年"])==""?"0": DBTool.ToString(row["今年"]);
                                lastnum = (DBTool.ToString(row["去年"]) == "") ? "0" : DBTool.ToString(row["去年"]);
                            }

                        }
                        // The counts stay strings, so this year's "4" and last year's "0" are
                        // stored exactly as read.
                        thisyearArr.Add(thisnum);
                        lastyearArr.Add(lastnum);
                    }
                    lbs.title = title;
                    lbs.thisYear = thisyearArr; lbs.lastYear = lastyearArr;
                    res.Add(lbs);
                }

                return res;
            }
            catch (Exception e)
            {
                errMsg = "异常报错" + e.Message;
                statusCode = "EX1001"; return null;
            }


        }

        /// <summary>
        /// Returns one BDSpreadType per name in wt, in array order. Each holds the NODEVALUE
        /// strings in database row order.
        /// </summary>
        public List<BDSpreadType> GetVSDistribution(out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            List<BDSpreadType> res = new List<BDSpreadType>();
            try
            {
                // getVSBDSpread uses each name here as a category title and as its event type
                // filter.
                string[] wt = new string[] { "阀门", "井室" };
                for (int i = 0; i < wt.Length; i++)
                {

                    // Selects dictionary rows whose own NODENAME equals the current name and whose
                    // parent node has the name given in the subquery. It reads their NODEVALUE,
                    // aliased so the loop below can read it by that column name.
                    DataTable dt = DataBaseHelper.ExecuteDataTable(@"select NODEVALUE AS 事件内容  from SYSDATADICTIONARY where  PARENTID in (select NODEID from  SYSDATADICTIONARY  where NODENAME='普查故障上报内容') and NODENAME='" + wt[i] + "'", out errMsg);
                    // An error on the second name returns null and discards the category already
                    // built for the first.
                    if (errMsg != "") { errMsg = "查询错误:" + errMsg; statusCode = "CX1001"; return null; }
                    BDSpreadType bdr = new BDSpreadType();
                    bdr.title = wt[i];
                    List<string> ll = new List<string>();
                    foreach (DataRow row in dt.Rows)
                    {
                        string type = DBTool.ToString(row["事件内容"]);
                        ll.Add(type);
                    }
                    bdr.type = ll;
                    res.Add(bdr);

                }
                return res;
            }
            catch (Exception e)
            {
                errMsg = "异常报错" + e.Message;
                statusCode = "EX1001"; return null;
            }


        }

        /// <summary>
        /// 获取阀门专项一页面的统计量
        /// </summary>
        public List<ArriveAndFeedModal> GSStatistics(string dateFrom, string dateTo, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            List<ArriveAndFeedModal> res = new List<ArriveAndFeedModal>();
            string[] teamnames = new string[4] { "1车组", "2车组", "3车组", "4车组" };
        // UNION ALL stacks three grouped counts, each tagged in the type column. The first two
        // count arrived points and arrived-with-feedback points per user whose name contains the
        // team marker. They only take tasks that overlap the range, meaning EndTime is on or after
        // the start and StartTime is on or before the end. The third counts non-deleted reports
        // per reporter by report time.
        string sql = string.Format(@"select count(ID) as num,t.userName,'arrive' as type from (select point.*,FLOW_USERS.名称 as userName from (select * from CIV_PATROL_TASK  where IsExist=1 and EndTime>='{0}' and StartTime<='{1}') task
            left join CIV_PATROL_TASK_POINT point on point.TaskID=task.ID
            left join FLOW_USERS  on FLOW_USERS.用户ID=point.ArriveMan
            where point.IsArrive=1  and FLOW_USERS.名称 like '%车组%' and point.GisLayer in ('阀门','泄水阀','减压阀','排气阀')) t group by t.userName
            union all
            select count(ID) as num,t.userName,'feedback' as type from (select point.*,FLOW_USERS.名称 as userName from (select * from CIV_PATROL_TASK  where IsExist=1 and EndTime>='{0}' and StartTime<='{1}') task
            left join CIV_PATROL_TASK_POINT point on point.TaskID=task.ID
            left join FLOW_USERS  on FLOW_USERS.用户ID=point.ArriveMan
            where point.IsArrive=1 and point.IsFeedback=1 and FLOW_USERS.名称 like '%车组%' and point.GisLayer in ('阀门','泄水阀','减压阀','排气阀')) t group by t.userName
            union all
            select count(ID) as num,上报人名称 as userName,'event' as type from 普查问题上报事件表 where  (是否删除 is  null or 是否删除 <> '1') and 上报时间 >= '{0}' and 上报时间 <= '{1}' and 上报人名称 like '%车组%' and GIS图层 in ('阀门','泄水阀','减压阀','排气阀') group by 上报人名称", SqlText(dateFrom), SqlText(dateTo));
          try
            {
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                if (errMsg != "") { errMsg = "查询错误:" + errMsg; statusCode = "CX1001"; return null; }
                for (int i = 0; i < teamnames.Length; i++)
                {
                    
                    ArriveAndFeedModal modal = new ArriveAndFeedModal();
                    modal.name = teamnames[i];
                    // This is a substring match, so any user name that contains the team name
                    // counts for that team. Each matching row assigns its count rather than adding
                    // to it, and a type with no row keeps the model's default.
                    DataRow[] rr= dt.Select("userName like '%" + teamnames[i] + "%'");
                    for (int j = 0;j< rr.Length; j++)
                    {
                        // Rows are routed by the tag from the union. The default branch ignores
                        // any other tag.
                        switch (DBTool.ToString(rr[j]["type"]))
                        {
                            case "arrive":
                                modal.arriveNum = DBTool.ToInt(rr[j]["num"]);
                                break;
                            case "feedback":
                                modal.feedNum = DBTool.ToInt(rr[j]["num"]);
                                break;
                            case "event":
                                modal.eventNum = DBTool.ToInt(rr[j]["num"]);
                                break;
                            default:break;
                        }
                    }
                    res.Add(modal);
                }
                return res;
            }
            catch(Exception ex)
            {
                errMsg = "异常报错:"+ex.Message;
                statusCode = "EX1001";
                return null;
            }
        }
        /// <summary>
        /// Counts distinct GIS numbers with open reports per layer in the range, then lays them out
        /// in the order of the types array. The SQL ORDER BY therefore does not decide output
        /// order. A layer missing from the result keeps the model's default value.
        /// </summary>
        public List<NameAndValue> getBDSummary(string dateFrom, string dateTo, out string errMsg,out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            string sql = string.Format(@"select count(distinct GIS编号) as 数量,GIS图层 from 普查问题上报事件表 where  (是否删除 is  null or 是否删除 <> '1') and GIS图层 in ('阀门','排气阀','减压阀','泄水阀') and 上报时间>='{0}' and 上报时间<='{1}'  and 事件状态 in ('处理中','待处理') group by GIS图层 order by 数量", SqlText(dateFrom), SqlText(dateTo));
            List<NameAndValue> retval = new List<NameAndValue>();
            try {
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                if (errMsg != "") { errMsg = "查询错误:" + errMsg; statusCode = "CX1001"; return null; }
                string[] types = new string[] { "阀门", "排气阀", "减压阀", "泄水阀" };
                foreach (string type in types)
                {
                    NameAndValue nm = new NameAndValue();
                    nm.name = type;
                    foreach(DataRow dr in dt.Rows)
                    {
                        if (type == DBTool.ToString(dr["GIS图层"]))
                        {
                            nm.value= DBTool.ToInt(dr["数量"]);
                        }
                    }
                    retval.Add(nm);
                }
                return retval;
            }catch(Exception ex)
            {
                errMsg = "异常错误:"+ex.Message;
                statusCode = "EX1001";
                return null;
            }
        }

        /// <summary>
        /// Returns the position of each ledger row whose GIS number has an open, non-deleted report
        /// on one layer in the range. A number listed several times in the ledger gives several
        /// entries.
        /// </summary>
        public List<string> getBDSummaryWithName(string dateFrom,string dateTo, string name, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            string sql = string.Format(@"select 坐标位置 from 普查台账表 where GIS编号 in (select distinct GIS编号 from 普查问题上报事件表 where  (是否删除 is  null or 是否删除 <> '1') and GIS图层 ='{2}' and 上报时间>='{0}' and 上报时间<='{1}'  and 事件状态 in ('处理中','待处理'))", SqlText(dateFrom), SqlText(dateTo), SqlText(name));
            List <string> retval = new List<string>();
            try
            {
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                if (errMsg != "") { errMsg = "查询错误:" + errMsg; statusCode = "CX1001"; return null; }
                foreach (DataRow dr in dt.Rows)

                {
                    string geom = DBTool.ToString(dr["坐标位置"]);
                    retval.Add(geom);
                }
                return retval;
            }catch(Exception ex)
            {
                errMsg = "异常错误:" + ex.Message;
                statusCode = "EX1001";
                return null;
            }
        }
        /// <summary>
        /// Counts reports per status across the four layers and maps them onto three fixed status
        /// names in that order. A status with no reports keeps the model's default value.
        /// </summary>
        public List<NameAndValue> getBDStatistics(string dateFrom, string dateTo, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            List<NameAndValue> retval = new List<NameAndValue>();

            try {
                DataTable dt = DataBaseHelper.ExecuteDataTable(string.Format(@"select count(ID) as 数量,事件状态 from 普查问题上报事件表 where (是否删除 is  null or 是否删除 <> '1') and GIS图层 in ('阀门','排气阀','减压阀','泄水阀') and 上报时间>='{0}' and 上报时间<='{1}' group by 事件状态", SqlText(dateFrom), SqlText(dateTo)), out errMsg);
                string[] stats = new string[] { "已处理", "处理中", "待处理" };
                foreach (string stat in stats)
                {
                    NameAndValue modal = new NameAndValue();
                    modal.name = stat;
                    foreach(DataRow row in dt.Rows)
                    {
                        if (stat == DBTool.ToString(row["事件状态"]))
                        {
                            modal.value = DBTool.ToInt(row["数量"]);
                        }
                    }
                    retval.Add(modal);
                }
                return retval;
            }catch(Exception ex)
            {
                errMsg = "异常错误:" + ex.Message;
                statusCode = "EX1001";
                return null;
            }
        }

        /// <summary>
        /// Returns at most the ten newest reports in the range, newest first. Each one is a
        /// three-string list: formatted report time, device number and fault content.
        /// </summary>
        public List<List<string>> getBDDetails(string dateFrom, string dateTo, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            string sql = string.Format(@"select top 10 上报时间,GIS编号 as 设备编号,事件内容 as 故障内容 from 普查问题上报事件表 where  (是否删除 is  null or 是否删除 <> '1') and GIS图层 in ('阀门','排气阀','减压阀','泄水阀') and 上报时间>='{0}' and 上报时间<='{1}' order by 上报时间 desc", SqlText(dateFrom), SqlText(dateTo));
            List<List<string>> retval = new List<List<string>>();
            try {
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                foreach (DataRow row in dt.Rows)
                {
                    List<string> item = new List<string>();
                    string date= DBTool.ToDateString(row["上报时间"]);
                    string code= DBTool.ToString(row["设备编号"]);
                    string content= DBTool.ToString(row["故障内容"]);
                    item.Add(date);
                    item.Add(code);
                    item.Add(content);
                    retval.Add(item);
                }
                return retval;
            }catch(Exception ex)
            {
                errMsg = "异常错误:" + ex.Message;
                statusCode = "EX1001";
                return null;
            }

        }
        /// <summary>
        /// 管网设备未完成任务统计
        /// </summary>
        public List<GSTaskManage> getGSTaskManage(out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            List<GSTaskManage> retval = new List<GSTaskManage>();
            try {
                GSTaskManage parm = new GSTaskManage();
                // Slot i holds the month 6 − i months before the current one. Index 0 is six
                // months back and index 6 is the current month.
                string[] timeArea = new string[7];
                for (int i = 0; i < timeArea.Length; i++)
                {
                    // The yyyy-MM label matches the first seven characters of SQL Server style 120
                    // (yyyy-mm-dd hh:mi:ss), so the query compares months as text.
                    timeArea[i] = DateTime.Now.AddMonths(-(6 - i)).ToString("yyyy-MM");
                    // Each union branch is an ungrouped COUNT, so the table always has three rows,
                    // with 0 for a status that month has none of.
                    DataTable dt = DataBaseHelper.ExecuteDataTable(string.Format(@"select count(ID) as 数量,'已处理' as 事件状态 from 普查问题上报事件表 where (是否删除 is  null or 是否删除=0) and 事件状态='已处理' and substring(convert(varchar(30),上报时间,120),1,7)='{0}' and GIS图层 in ('阀门','排气阀','减压阀','泄水阀') 
                    union all select count(ID) as 数量,'处理中' as 事件状态 from 普查问题上报事件表 where (是否删除 is  null or 是否删除=0) and 事件状态='处理中' and substring(convert(varchar(30),上报时间,120),1,7)='{0}'  and GIS图层 in ('阀门','排气阀','减压阀','泄水阀')
                    union all select count(ID) as 数量,'待处理' as 事件状态 from 普查问题上报事件表 where (是否删除 is  null or 是否删除=0) and 事件状态='待处理' and substring(convert(varchar(30),上报时间,120),1,7)='{0}' and GIS图层 in ('阀门','排气阀','减压阀','泄水阀')", timeArea[i]), out errMsg);
                    // The month index is appended to the code, e.g. a failure on index 3 gives
                    // "EX10013".
                    if (errMsg != "") { errMsg = "查询错误:" + errMsg; statusCode = "EX1001" + i; return null; }

                    foreach (DataRow dr in dt.Rows)
                    {
                        // Writes into parm's collections by index, so each needs at least seven
                        // slots. A shorter one throws and the catch returns null. Any status other
                        // than the first two lands in willhandle.
                        if (DBTool.ToString(dr["事件状态"]) == "已处理")
                        {
                            parm.handled[i] = DBTool.ToString(dr["数量"]);
                        }
                        else if (DBTool.ToString(dr["事件状态"]) == "处理中")
                        {
                            parm.handling[i]= DBTool.ToString(dr["数量"]);
                        }
                        else
                        {
                            parm.willhandle[i]= DBTool.ToString(dr["数量"]);
                        }
                    }
                }
                // Month labels are attached only after all seven queries succeed, and the single
                // model is returned inside a one-item list.
                parm.timeArea = timeArea;
                retval.Add(parm);
                return retval;
            }
            catch (Exception ex) {
                errMsg = "异常错误:" + ex.Message;
                statusCode = "EX1001";
                return null ;
            }
           
        }

        /// <summary>
        /// 阀门专项 获取故障和正常的数量
        /// </summary>
        public List<FaultNormal> getVSFaultAndNormalNum(out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            string sql= @"select count(distinct GIS编号) as 数量,'正常' as 类型 from 普查台账表
            where GIS图层 in ('阀门','泄水阀','减压阀','排气阀') and GIS编号 not in (select  GIS编号  from 普查问题上报事件表 where  (是否删除 is  null or 是否删除 <> '1') and 事件状态 in ('处理中','待处理'))
            union all select count(distinct GIS编号) as 数量,'故障' as 类型 from 普查问题上报事件表 where  (是否删除 is  null or 是否删除 <> '1') and 事件状态 in ('处理中','待处理') and GIS图层 in ('阀门','泄水阀','减压阀','排气阀')";
            List <FaultNormal> retval = new List<FaultNormal>();
            try {
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                if (errMsg != "") { errMsg = "查询错误:" + errMsg; statusCode = "EX1001"; return null; }
                FaultNormal modal = new FaultNormal();
                // Rows are matched by their type label, so the order of the union does not matter,
                // and a missing label leaves that count at its default.
                foreach(DataRow row in dt.Rows)
                {
                    if (DBTool.ToString(row["类型"]) == "正常")
                    {
                        modal.正常数量 = DBTool.ToInt(row["数量"]);
                    }else if (DBTool.ToString(row["类型"]) == "故障")
                    {
                        modal.故障数量 = DBTool.ToInt(row["数量"]);
                    }
                }
                retval.Add(modal);
                return retval;

            }catch(Exception ex)
            {
                errMsg = "异常错误:" + ex.Message;
                statusCode = "EX1001";
                return null;
            }
        }
        /// <summary>
        /// Returns positions for ledger entries on the four layers that have an open report.
        /// DISTINCT works over number and position together, so a number with two different
        /// positions gives two entries.
        /// </summary>
        public List<string> GetVSWithGeom(out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            string sql = @"select distinct GIS编号,坐标位置  from 普查台账表
            where GIS图层 in ('阀门','泄水阀','减压阀','排气阀') and GIS编号  in (select  GIS编号  from 普查问题上报事件表 where  (是否删除 is  null or 是否删除 <> '1') and 事件状态 in ('处理中','待处理'))";
            List <string> retval = new List<string>();
            try {
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                if (errMsg != "") { errMsg = "查询错误:" + errMsg; statusCode = "EX1001"; return null; }
                foreach(DataRow dr in dt.Rows)

                {
                    string geom= DBTool.ToString(dr["坐标位置"]);
                    retval.Add(geom);
                }
                return retval;
            }catch(Exception ex)
            {
                errMsg = "异常错误:" + ex.Message;
                statusCode = "EX1001";
                return null;
            }
        }
        #endregion
    }
}
