/*
 * Service endpoints for events, patrol data, file exports and map position lines, with no shared
 * instance state between calls. Most query and export methods build an EventManage, pass the
 * filters through, and copy its error code and message into the result's say block and its data
 * into getMe. The patrol repair methods and the photo export query the database directly through
 * DataBaseHelper, building SQL text in which quoted string values go through EscapeSql.
 * UpdateWebMapLocalPositionData fetches a tree of position lines, converts each geometry with
 * GetPositionWgs, and stores the tree one level at a time through the recursive
 * InsertMyLocalChildrenData.
 */
using CityServer.ELNOTOR.DAL;
using CityServer.DataTypes;
using CityServer.FileDownload;
using CityServer.GeocodeServer;
using CityServer.Lawer;
using CityServer.LogManager;
using CitySupport;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Robot;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using TelnoDex;

namespace CityServer.ELNOTOR
{
    public class REST : IREST
    {
        /// <summary>
        /// Looks up one row of 巡检维修事件表 by event number and sends it through YyEventOper. The row
        /// lookup indexes Rows[0] directly, so an event number with no match throws
        /// IndexOutOfRangeException before anything is sent.
        /// </summary>
        public string test(string eventno)
        {
            
            DataRow row = DataBaseHelper.ExecuteDataTable("select * from 巡检维修事件表 where 事件编号='" + EscapeSql(eventno) + "'").Rows[0];
            string msg= new CityServer.ELNOTOR.DAL.YyEventOper().SendEventData(row);
            string str2 = "";
            // The text result comes back through the out parameter, and the value DBTool.ToString
            // returns is discarded. A non-empty value here replaces the send result as the return
            // value.
            DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 名称 from FLOW_USERS", out str2));
            if (str2 != "")
            {
                return str2;
            }
            return msg;
           
        }

        /// <summary>
        /// Copies feedback records from the galnebexdb2 database into galnebexdb for task points
        /// that galnebexdb marks as fed back but whose FeedbackID is still 0. Rows are processed
        /// newest feedback first. The returned message is always empty, and a failing statement
        /// stops the loop with an exception after earlier points are already repaired.
        /// </summary>
        public string FixPatrolFeedBack()
        {
            string msg = "";

            DataTable dt2 = DataBaseHelper.ExecuteDataTable(@" select t1.ID as ID1,t2.FeedbackTime as FeedbackTime2,
                            t2.feedbackTable as feedbackTable2,t2.FeedbackID as FeedbackID2
                            from [galnebexdb].[dbo].[CIV_PATROL_TASK_POINT] t1 join [galnebexdb2].[dbo].[CIV_PATROL_TASK_POINT] t2 on t1.ID= t2.ID
                            where t1.[IsFeedback]= 1 and t2.[FeedbackTime]>'2021-04-17 12:11:46.113' and t1.FeedbackID=0 order by t2.[FeedbackTime] desc
                        ");
            foreach (DataRow row2 in dt2.Rows)
            {
                // ID1 is the task point in the target database, and FeedbackID2 is the feedback
                // row in the source table named by feedbackTable2.
                int ID1 = DBTool.ToInt(row2["ID1"]);
                string FeedbackTime2 = DBTool.ToString(row2["FeedbackTime2"]);
                string feedbackTable2 = DBTool.ToString(row2["feedbackTable2"]);
                int FeedbackID2 = DBTool.ToInt(row2["FeedbackID2"]);

                //查找表的列
                DataTable dt3 = DataBaseHelper.ExecuteDataTable("Select name from syscolumns Where ID = OBJECT_ID('"+ EscapeSql(feedbackTable2) + "')");
                // The column list comes from syscolumns for the named table, and ID is left out so
                // the target table assigns a fresh identity on insert. Example: columns ID, A, B
                // give the list "A,B", used for both the insert target and the select.
                List<string> list2 = new List<string>();
                foreach (DataRow drow00 in dt3.Rows)
                {
                    
                    string str23333 = DBTool.ToString(drow00["name"]);
                    if (str23333.ToUpper() == "ID")
                    {
                        continue;
                    }
                    list2.Add(str23333);
                }
                string cols2 = string.Join(",", list2);

                // The same column list is used on both sides, so the table must have the same
                // columns in both databases. SELECT @@IDENTITY returns the ID of the row just
                // inserted, and that ID becomes the point's new FeedbackID.
                int insertID = DBTool.ToInt(DataBaseHelper.ExecuteScalar(
                    string.Format(@"insert into [galnebexdb].[dbo].{0}({1})
                                      select {2} from  [galnebexdb2].[dbo].{3} where ID={4}", feedbackTable2, cols2, cols2, feedbackTable2, FeedbackID2) + ";SELECT @@IDENTITY;"));

                // Points the task point at the copied feedback row and copies the source feedback
                // time, so the point and its feedback stay linked in the target database.
                DataBaseHelper.ExecuteNonQuery(string.Format(@"update [galnebexdb].[dbo].CIV_PATROL_TASK_POINT
                                      set FeedbackID={0} 
                                      ,FeedbackTime='{1}'
                                       where ID={2}", insertID, FeedbackTime2, ID1));
            }
            

            return msg;
        }
        /// <summary>
        /// Recounts arrived and fed-back points for every task that has a point with feedback or
        /// arrival inside a fixed time window, and writes the counts back to CIV_PATROL_TASK.
        /// Always returns an empty string.
        /// </summary>
        public string FixPatrolTask()
        {
           
            DataTable dt = DataBaseHelper.ExecuteDataTable(@"select * from [CIV_PATROL_TASK_POINT]
             where ([FeedbackTime]>'2021-04-17 12:11:46' and FeedbackTime<'2021-04-19 15:11:46')
             or ([ArriveTime]>'2021-04-17 12:11:46' and ArriveTime<'2021-04-19 15:11:46')");

            // Builds the list of distinct task IDs so that each task is recounted once, however
            // many of its points fall in the window.
            List<int> taskids = new List<int>();
            foreach(DataRow row in dt.Rows)
            {
                int TaskID=  DBTool.ToInt(row["TaskID"]);
                if (!taskids.Contains(TaskID))
                {
                    taskids.Add(TaskID);
                }
            }

            foreach(int id in taskids)
            {
                DataTable dt2 = DataBaseHelper.ExecuteDataTable(string.Format(@"select * from CIV_PATROL_TASK_POINT where TaskID={0}",id));
                // Counts are taken over every point of the task, not only those inside the time
                // window.
                int arrivecount = dt2.Select("IsArrive=1").Length;
                int feedbackcount = dt2.Select("IsFeedback=1").Length;

                DataTable dt4 = DataBaseHelper.ExecuteDataTable(string.Format(@"select * from CIV_PATROL_TASK where ID={0}", id));
                // A TaskID with no matching task row is skipped and left unchanged.
                if (dt4 != null && dt4.Rows.Count != 0)
                {
                    //巡检到达数量超最大值造成任务已完成问题
                    DataRow row4 = dt4.Rows[0];
                    // Each count is capped at the task's total so it can't go past it. Example: 12
                    // arrived points with TotalSum 10 stores ArriveSum 10, while 7 feedbacks with
                    // TotalFBSum 10 stays 7.
                    int maxarrive = DBTool.ToInt(row4["TotalSum"]);
                    int maxfeed = DBTool.ToInt(row4["TotalFBSum"]);
                    arrivecount =  arrivecount > maxarrive ? maxarrive : arrivecount;
                    feedbackcount = feedbackcount > maxfeed ? maxfeed : feedbackcount;

                    DataBaseHelper.ExecuteNonQuery(string.Format(@"update [CIV_PATROL_TASK]
                                 set ArriveSum={0},FeedbackSum={1}
                                 where [ID]={2}", arrivecount,feedbackcount,id));
                }
            }
            return "";
        }

        /// <summary>
        /// Returns one page of event overview items. Page size and index are parsed leniently: text
        /// that does not parse becomes 0.
        /// </summary>
        public Results<EventItem> GetEventOverviewWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType, string eventType)
        {
            Results<EventItem> results = new Results<EventItem>();
            string errCode = "";
            string errMsg = "";
            int count = 0;
            int pagesizeInt = 0;
            int pageindexInt = 0;
            Int32.TryParse(pageSize, out pagesizeInt);
            Int32.TryParse(pageIndex, out pageindexInt);

            EventManage eManage = new EventManage();
            List<EventItem> listItems = eManage.GetEventOverviewWithPaging(pagesizeInt, pageindexInt, sortFields, direction, userID, station, businessType, eventState, eventName, eventInfo, reportDepart,
                 reporter, dateFrom, dateTo, sameStation, sysType, eventType, out count, out errCode, out errMsg);
            results.say.statusCode = errCode;
            results.say.errMsg = errMsg;
            results.getMe = listItems;
            // Page number and total count are set only when paging is really requested. Example:
            // pageSize "20", pageIndex "2" and a sort field set both values, while pageIndex "x"
            // parses to 0 and leaves them at their defaults.
            if (pagesizeInt > 0 && pageindexInt > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                results.currentPageIndex = pageindexInt;
                results.totalRcdNum = count;
            }

            return results;
        }

        /// <summary>
        /// Returns per-state event counts for the overview filters. Note that sysType is passed to
        /// EventManage in a different position than it has in this method's own parameter list.
        /// </summary>
        public Results<EventItemState> GetEventOverviewStateNum(string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sysType, string sameStation, string eventType)
        {
            Results<EventItemState> results = new Results<EventItemState>();
            string errCode = "";
            string errMsg = "";

            EventManage eManage = new EventManage();
            List<EventItemState> listItems = eManage.GetEventOverviewStateNum(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart,
                 reporter, dateFrom, dateTo,sameStation, eventType, out errCode, out errMsg);
            results.say.statusCode = errCode;
            results.say.errMsg = errMsg;
            results.getMe = listItems;

            return results;
        }

        /// <summary>
        /// Paged event box query. It uses the same parsing and the same rule for adding page
        /// metadata as the overview query.
        /// </summary>
        public Results<EventItem> GetEventBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userID, string businessType, string eventState, string eventName, string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string area, string sysType, string timeType, string eventReportType)
        {
            Results<EventItem> results = new Results<EventItem>();
            string errCode = "";
            string errMsg = "";
            int count = 0;
            int pagesizeInt = 0;
            int pageindexInt = 0;
            Int32.TryParse(pageSize, out pagesizeInt);
            Int32.TryParse(pageIndex, out pageindexInt);

            EventManage eManage = new EventManage();
            List<EventItem> listItems = eManage.GetEventBoxWithPaging(pagesizeInt, pageindexInt, sortFields, direction, userID, businessType, eventState, eventName, eventInfo,station, reportDepart,
                 reporter, dateFrom, dateTo, area, sysType, timeType, eventReportType, out count, out errCode, out errMsg);
            results.say.statusCode = errCode;
            results.say.errMsg = errMsg;
            results.getMe = listItems;
            if (pagesizeInt > 0 && pageindexInt > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                results.currentPageIndex = pageindexInt;
                results.totalRcdNum = count;
            }

            return results;
        }

        /// <summary>
        /// Returns per-state counts for the event box. excludeStates lets the caller leave chosen
        /// states out of the counts.
        /// </summary>
        public Results<EventItemState> GetEventBoxStateNum(string userID, string businessType, string eventState, string eventName, string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string sysType, string excludeStates, string area, string timeType, string eventReportType)
        {
            Results<EventItemState> results = new Results<EventItemState>();
            string errCode = "";
            string errMsg = "";

            EventManage eManage = new EventManage();
            List<EventItemState> listItems = eManage.GetEventBoxStateNum(userID, businessType, eventState, eventName, eventInfo,station, reportDepart,
                 reporter, dateFrom, dateTo, sysType, excludeStates, area, timeType, eventReportType, out errCode, out errMsg);
            results.say.statusCode = errCode;
            results.say.errMsg = errMsg;
            results.getMe = listItems;

            return results;
        }

        /// <summary>
        /// Passes the temporary task and its list of TempTask entries straight to
        /// TaskOper.InsertTempTask and returns its result unchanged.
        /// </summary>
        public Robot.ResultsEx<string> InsertTempTask(string name,  int cycleID, int areaID, string filterIDs, string travel, string startTime, string endTime, string userIDs, int creatorID, string description, string planType, string userNames, List<Model.TempTask> data)
        {
            return TaskOper.InsertTempTask(name,  cycleID, areaID, filterIDs, travel, startTime, endTime, userIDs, creatorID, description, planType, userNames, data);
        }
        /// <summary>
        /// 导出运行台账工单数据到excel
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>

        /// <param name="sortFields"></param>

        /// <param name="direction"></param>
        /// <param name="eventName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="reportDepart"></param>
        /// <param name="reporter"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="exludeStates"></param>
        /// <param name="sysType"></param>
        /// <param name="station"></param>
        /// <param name="area"></param>
        /// <returns></returns>
        public Results<string> ExportEventBoxInfo(string sortFields, string direction, string userID, string sysType, string businessType, string eventState, string eventName, string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string exludeStates, string area, string timeType, string eventReportType)
        {
            // The export returns a file ID, and that ID is added as the single element of getMe.
            Results<string> results = new Results<string>();
            string errCode = "";
            string errMsg = "";


            EventManage eManage = new EventManage();
            string fileID = eManage.ExportEventBoxInfo(sortFields, direction, userID, sysType, businessType, eventState, eventName, eventInfo, station, reportDepart,
                 reporter, dateFrom, dateTo, exludeStates, area,timeType,eventReportType, out errCode, out errMsg);
            results.say.statusCode = errCode;
            results.say.errMsg = errMsg;
            results.getMe.Add(fileID);

            return results;
        }

        /// <summary>
        /// Exports only the events listed in ChoiceEvent, a comma-separated string that is turned
        /// into a quoted SQL-style list before the export runs.
        /// </summary>
        public Results<string> ExportChoiceEvent(string sortFields, string direction, string userID,string sysType,string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation,string ChoiceEvent,string eventReportType)
        {
            Results<string> results = new Results<string>();
            string errCode = "";
            string errMsg = "";
            string str3 = "";
            // Example: "E1,E2,E3" becomes "'E1','E2','E3'", with commas only between items. A
            // blank or null ChoiceEvent leaves str3 empty.
            if (!string.IsNullOrWhiteSpace(ChoiceEvent) )
            {
                for (int i = 0; i < ChoiceEvent.Split(',').Length; i++)
                {
                    str3 = str3 + "'" + ChoiceEvent.Split(',')[i] + "'";
                    if (i < (ChoiceEvent.Split(',').Length - 1))
                    {
                        str3 = str3 + ",";
                    }
                }
            }
                EventManage eManage = new EventManage();
            string fileID = eManage.ExportChoiceEvent(sortFields,direction,userID,sysType, station, businessType, eventState, eventName, eventInfo,  reportDepart, reporter, dateFrom, dateTo, sameStation, str3, eventReportType, out errCode, out errMsg);
            results.say.statusCode = errCode;
            results.say.errMsg = errMsg;
            results.getMe.Add(fileID);

            return results;
        }
        /// <summary>
        /// 导出运行台账工单数据到excel
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>

        /// <param name="sortFields"></param>

        /// <param name="direction"></param>
        /// <param name="eventName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="reportDepart"></param>
        /// <param name="reporter"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="exludeStates"></param>
        /// <param name="sysType"></param>
        /// <param name="station"></param>
        /// <param name="area"></param>
        /// <returns></returns>
        public Results<string> ExportEventBoxInfoByType(string sortFields, string direction, string userID, string sysType, string businessType, string eventState, string eventName, string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string exludeStates, string area, string timeType, string eventReportType)
        {
            Results<string> results = new Results<string>();
            string errCode = "";
            string errMsg = "";


            EventManage eManage = new EventManage();
            // Unlike ExportEventBoxInfo, this export's whole list result is used as getMe, in
            // place of a single file ID.
            results.getMe = eManage.ExportEventBoxInfoByType(sortFields, direction, userID, sysType, businessType, eventState, eventName, eventInfo, station, reportDepart,
                 reporter, dateFrom, dateTo, exludeStates, area, timeType, eventReportType, out errCode, out errMsg);
            results.say.statusCode = errCode;
            results.say.errMsg = errMsg;

            return results;
        }
        /// <summary>
        /// Reads an uploaded Excel file and, for each photo path listed in its 拍照 column, releases
        /// that file from FileCenter into a folder named for today's date. statusCode is always
        /// "0000", so failures are reported only through errMsg.
        /// </summary>
        public Status DownLoadMongoFromExcel(string excelFileName)
        {
            Status results = new Status();
            string errMsg = "";
            string errCode = "";
            
            errCode = "0000";

            //参数判断
            if (string.IsNullOrEmpty(excelFileName))
            {
                results.errMsg = "excel文件名不能为空";
                results.statusCode=  errCode;
                return results;
            }


            // The folder name is the upload root followed by today's date as yyyyMMdd. It is
            // created first so the release calls below have a target.
            string folder = Path.Combine(AppHome.BaseDirectory, "BufFile\\OutFiles\\UpLoadFiles\\") + System.DateTime.Now.ToString("yyyyMMdd");
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            string uploadRoot = Path.Combine(AppHome.BaseDirectory, "BufFile\\OutFiles\\UpLoadFiles\\");
            string aleFilePath = uploadRoot + excelFileName;
            // The resolved file path has to stay under the upload root, so a name such as
            // "..\x.xlsx" that resolves outside it is reported as missing, exactly like a file
            // that does not exist.
            if (!IsInsideFolder(uploadRoot, aleFilePath) || !File.Exists(aleFilePath))
            {
                results.errMsg = excelFileName + "excel文件不存在";
                results.statusCode = errCode;
                return results;
            }

            DataTable exceldt = ImportOper.ExcelToDataTableNPOI(aleFilePath,out errMsg);

            foreach (DataRow row in exceldt.Rows)
            {
                string photo = DBTool.ToString(row["拍照"]);

                if (!string.IsNullOrWhiteSpace(photo))
                {
                    // Photo cells hold comma-separated paths. Blank entries are skipped, and so
                    // are files already present in the dated folder, which means a rerun releases
                    // only the missing ones.
                    foreach(string one in photo.Split(','))
                    {
                        if (!string.IsNullOrWhiteSpace(one)&&!File.Exists(folder+one))
                        {
                            // The source path given to FileCenter has forward slashes turned into
                            // backslashes, and the target is the dated folder name followed
                            // directly by the entry.
                            FileCenter.TryReleaseFile(folder+one,one.Replace('/', '\\'));
                        }
                    }
                }
                
            }


            results.errMsg = errMsg;
            results.statusCode = errCode;
            return results;
        }

        public Results<string> ExportEventOverviewInfo(string sortFields, string direction, string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType, string eventType)
        {

            Results<string> results = new Results<string>();
            string errCode = "";
            string errMsg = "";

            EventManage eManage = new EventManage();
            string fileID = eManage.ExportEventOverviewInfo(sortFields, direction, userID, station, businessType, eventState, eventName, eventInfo, reportDepart,
                 reporter, dateFrom, dateTo, sameStation, sysType, eventType, out errCode, out errMsg);
            results.say.statusCode = errCode;
            results.say.errMsg = errMsg;
            results.getMe.Add(fileID);

            return results;
        }

        /// <summary>
        /// Downloads every leak-detection photo for the year given in nian into a folder named for
        /// that year. The returned message holds the count of photos present at the end, whether
        /// they were already there or downloaded now.
        /// </summary>
        public Results<string> ExportJLIMG(string nian)
        {
            string originalStr1 = @"D:\检漏照片\" + nian;
            if (!Directory.Exists(originalStr1))
            {
                Directory.CreateDirectory(originalStr1);
            }

            // The query covers the first day of the given year up to, but not including, the first
            // day of the next year. Only the year hard-coded in the check below ends instead at
            // the start of its seventh month.
            string time1 = nian + "-01-01";
            string time2 = (DBTool.ToInt(nian) + 1) + "-01-01";

            if (nian == "2022")
            {
                time2 = nian+"-07-01";
            }

            // Only rows of event type 检漏 with a non-empty 现场图片 value are read. 现场图片 holds
            // comma-separated file paths.
            DataTable dt = DataBaseHelper.ExecuteDataTable(@"select 现场图片 from 巡检维修事件表 where 事件类型='检漏' and (现场图片<>'' and 现场图片 is not null) and 上报时间>='" + EscapeSql(time1) + "' and 上报时间<'"+ EscapeSql(time2) + "' " );
            int ct2 = 0;
            foreach (DataRow row in dt.Rows)
            {
                string photo = DBTool.ToString(row["现场图片"]);
                string[] photos = photo.Split(',');
                foreach(string temp in photos)
                {
                    if (!string.IsNullOrEmpty(temp))
                    {
                        // The local file name is the text after the last '/'. Example: "a/b/c.jpg"
                        // is saved as c.jpg, so two paths with the same last part share one local
                        // file.
                        string one = temp.Substring(temp.LastIndexOf('/') + 1);
                        string newfile = originalStr1 + "\\" + one;
                        // A file that already exists is counted but not fetched again, so
                        // rerunning the export resumes where it stopped.
                        if (File.Exists(newfile))
                        {
                            ct2++;
                            continue;
                        }

                        try
                        {
                            // Reads the whole stored file into memory with a buffer sized to the
                            // stream length and writes it to disk. Any failure is swallowed by the
                            // empty catch, and such a photo is not counted.
                            Stream s = FileCenter.FetchFile(temp.Replace("/", "\\"));
                            byte[] bytes = new byte[s.Length];
                            s.Read(bytes, 0, bytes.Length);
                            // 设置当前流的位置为流的开始 
                            s.Seek(0, SeekOrigin.Begin);
                            //把文件保存至指定目录
                            File.WriteAllBytes(newfile, bytes);
                            ct2++;
                        }
                        catch
                        {

                        }
                    }
                }
            }
            


            Results<string> results = new Results<string>();
            results.say.message = nian + "共" + ct2 + "张检漏图片，已下载完成";
            
            return results;
        }

        /// <summary>
        /// Rebuilds 定位线数据记录表 from the position-line tree returned by the geocode service for
        /// mapName. Returns an empty string on success, or the exception text after logging it.
        /// Rows inserted before an exception stay in the table.
        /// </summary>
        public string UpdateWebMapLocalPositionData(string mapName)
        {
           string msg;
            try
            {
                Logger.Append(DateTime.Now, "brisarix", "CityServer.ELNOTOR.dll", 0, "info", "开始刷新定位线数据记录表的数据", DBTool.GetClientIP());
                CityServer.GeocodeServer.REST grest = new CityServer.GeocodeServer.REST();
                List<LoclineInfo> list = grest.GetLoclineStr(mapName, "");
                // The table is created on first use. ID is an identity column, and both geometry
                // columns are varchar(max) to hold serialized JSON.
                if (!DataBaseHelper.ExistTable("定位线数据记录表"))
                {
                    DataBaseHelper.ExecuteNonQuery("CREATE TABLE [dbo].[定位线数据记录表](\r\n" +
                        "\t[ID] [int] IDENTITY(1,1) NOT NULL,\r\n" +
                        "\t[name] [varchar](50) NULL,\r\n" +
                        "\t[parentId] [int] NULL,\r\n" +
                        "\t[geometry] [varchar](max) NULL,\r\n" +
                        "\t[geometryForWgs] [varchar](max) NULL,\r\n" +
                        "\t[civGeometryPolygon] [varchar](50) NULL,\r\n" +
                         " CONSTRAINT [PK_定位线数据记录表] PRIMARY KEY CLUSTERED \r\n" +
                        "(\r\n" +
                        "\t[ID] ASC\r\n" +
                        ")WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]\r\n" +
                        ") ON [PRIMARY]\r\n");
                }

                for (int i = 0; i < list.Count; i++)
                {
                    //对图层的名称，几何进行遍历
                    string type = list[i].geometryType;
                    // The geometry is stored twice: as the original serialized JSON, and as the
                    // WGS form from GetPositionWgs. Both stay empty when the item has no geometry.
                    string name =list[i].name;
                    string geo = "";
                    string georeturn = "";
                    if (list[i].geometry != null)
                    {
                        geo =JsonConvert.SerializeObject(list[i].geometry);
                        georeturn =this.GetPositionWgs(type,geo);
                    }
                    //插入到数据库中数据库条件为name不重复才行
                    int id1 = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select ID from 定位线数据记录表 where name = '" + EscapeSql(name)+"'"));
                    // Rows are matched by name alone, across the whole table. An existing name is
                    // not inserted again, and its existing ID becomes the parent of its children,
                    // so a rerun does not duplicate rows or update them.
                    if (id1 < 1)
                    {
                        // parentId -1 marks a top-level item. The trailing select returns the new
                        // identity value as the row's ID.
                        string sequel = @"insert into 定位线数据记录表(name,parentId,geometry,geometryForWgs,civGeometryPolygon) 
                                values('" + EscapeSql(name) + "','-1','" + EscapeSql(geo) + "','" + EscapeSql(georeturn) + "','" + EscapeSql(type)+"') select @@IDENTITY as ID;";
                        object result = DataBaseHelper.ExecuteScalar(sequel);
                        id1 = DBTool.ToInt(result);
                        if (id1 < 0)
                        {
                            throw new System.Exception(sequel+"-插入数据失败");
                        }
                    }

                    //将子元素插入
                    if (list[i].children != null && list[i].children.Count > 0)
                    {
                        // Children are stored under the ID just found or created, so the stored
                        // parentId links follow the source tree.
                        InsertMyLocalChildrenData(id1, list[i].children);
                    }
                }
               
                msg = "";
            }
            catch (System.Exception ex)
            {
                Logger.Append(DateTime.Now, "brisarix", "CityServer.ELNOTOR.dll", 0, "info", "程序异常" + ex.Message, DBTool.GetClientIP());
                msg = "程序异常：" + ex.Message;
            }
            return msg;
        }

        /// <summary>
        /// Converts a geometry JSON into a JSON string of transformed coordinates, each rounded to
        /// 6 decimals. The type is matched by substring, case-insensitively: "point" is checked
        /// first, then "line", and anything else is parsed as a polygon. type must not be null.
        /// </summary>
        public string GetPositionWgs(string type,string geometry)
        {
            JObject jo = new JObject();
            if (type.ToLower().Contains("point"))
            {
                MapPoint point =  Geometry.fromJSON(geometry) as MapPoint;
                double lon = point.x;
                double lat, lng;
                // The transform takes y before x. Its two outputs are stored as lat and lng,
                // giving a result like {"lat":..,"lng":..}.
                CityServer.Lawer.CivCoorTrans.CoorTrans.CoorTransBackward(DBTool.ToDouble(point.y), DBTool.ToDouble(lon), out lat, out lng);
                jo["lat"] =Math.Round( lat,6);
                jo["lng"] = Math.Round(lng,6);
            }
            else if (type.ToLower().Contains("line"))
            {
                Polyline line = Geometry.fromJSON(geometry) as Polyline;
                JArray cjA = new JArray();
                for (int i = 0; i < line.paths.Count; i++)
                {
                    JArray cj22 = new JArray();
                    for (int j = 0; j < line.paths[i].Count; j++)
                    {
                        JArray cj2 = new JArray();
                        double lat = line.paths[i][j][0];
                        double lat2, lng2;
                        // Each vertex is given to the transform as [1] then [0]. The first output
                        // is written first in the pair, so each path becomes a list of two-number
                        // arrays.
                        CityServer.Lawer.CivCoorTrans.CoorTrans.CoorTransBackward(DBTool.ToDouble( line.paths[i][j][1]), DBTool.ToDouble( lat), out lng2, out lat2);
                        cj2.Add(Math.Round(lng2,6));
                        cj2.Add(Math.Round(lat2,6));

                        cj22.Add(cj2);
                    }
                    cjA.Add(cj22);
                }
                // paths holds the serialized array as a string, so the result nests one JSON
                // string inside another, e.g. {"paths":"[[[a,b],[c,d]]]"}.
                jo["paths"] = JsonConvert.SerializeObject(cjA);
            }
            else
            {
                // Polygons are handled like lines, but walk rings instead of paths, and the ring
                // array is stored as a string under "rings".
                Polygon line = Geometry.fromJSON(geometry) as Polygon;
                JArray cjA = new JArray();
                for (int i = 0; i < line.rings.Count; i++)
                {
                    JArray cj22 = new JArray();
                    for (int j = 0; j < line.rings[i].Count; j++)
                    {
                        JArray cj2 = new JArray();
                        double lat = line.rings[i][j][0];
                        double lat2, lng2;
                        CityServer.Lawer.CivCoorTrans.CoorTrans.CoorTransBackward(DBTool.ToDouble(line.rings[i][j][1]), DBTool.ToDouble(lat), out lng2, out lat2);
                        cj2.Add(Math.Round( lng2,6));
                        cj2.Add(Math.Round(lat2,6));

                        cj22.Add(cj2);
                    }
                    cjA.Add(cj22);
                }
                jo["rings"] = JsonConvert.SerializeObject(cjA);
            }
            return JsonConvert.SerializeObject(jo);
        }

        /// <summary>
        /// Stores one level of child position lines under parentId and then recurses into their
        /// children, so the recursion depth follows the depth of the tree. Insert and name-match
        /// rules are the same as for top-level items, except that the given parent ID is stored.
        /// </summary>
        public void InsertMyLocalChildrenData(int parentId, List<LoclineInfo> dataList)
        {
            for (int j = 0; j < dataList.Count; j++)
            {
                string type = dataList[j].geometryType;
                string name = dataList[j].name;
                string geo = "";
                string georeturn = "";
                if (dataList[j].geometry != null)
                {
                    geo =JsonConvert.SerializeObject(dataList[j].geometry);
                    georeturn = this.GetPositionWgs(type, geo);
                }
                //插入到数据库中数据库条件为name不重复才行
                int id1 = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select ID from 定位线数据记录表 where name = '" + EscapeSql(name) + "'"));
              
                if (id1 < 1)
                {
                    // parentId is an int formatted directly into the SQL. The text values are
                    // escaped for use inside single-quoted literals.
                    string sequel = string.Format(@"insert into 定位线数据记录表(name,parentId,geometry,geometryForWgs,civGeometryPolygon) 
                                values('{0}','{1}','{2}','{3}','{4}') select @@IDENTITY as ID;",EscapeSql(name),parentId,EscapeSql(geo),EscapeSql(georeturn),EscapeSql(type));
                    object result = DataBaseHelper.ExecuteScalar(sequel);
                    id1 =DBTool.ToInt(result);
                    if (id1 < 0)
                    {
                        throw new System.Exception(sequel + "-插入数据失败");
                    }
                }
                //将子元素插入
                if (dataList[j].children != null && dataList[j].children.Count >0)
                {
                    InsertMyLocalChildrenData(id1, dataList[j].children);
                }
            }
        }

        /// <summary>
        /// 修改事件状态
        /// </summary>
        /// <param name="code"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public Status ChangeEventByYyCode(string code, string status)
        {
            // Passes the event code and the new status to YyEventOper and returns its status as
            // is.
            YyEventOper yyEventOper = new YyEventOper();
            return yyEventOper.ChangeEventByYyCode(code, status);



        }

        /// <summary>
        /// Doubles each single quote so the value can go inside a single-quoted SQL literal; for
        /// example it's becomes it''s. Null stays null, and string concatenation then adds nothing
        /// for it.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        private static bool IsInsideFolder(string baseFolder, string path)
        {
            try
            {
                // Both paths are made full so that ".." parts are resolved before comparing.
                string root = Path.GetFullPath(baseFolder);
                // The trailing separator stops a sibling folder sharing the prefix from matching.
                // Example: root C:\Up\ does not match C:\Upload\a.xlsx.
                if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    root += Path.DirectorySeparatorChar;
                }
                // The comparison ignores case, the way Windows paths match.
                return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                // Paths that GetFullPath rejects, such as ones with invalid characters, count as
                // outside the folder.
                return false;
            }
        }
    }
}
