/*
 * Reads the attendance schedule table 钉钉考勤排班表 and the data dictionary to work out who is on duty.
 * GetBeOnDutyInfo builds a one-day roster for a station. The 排班 region finds a person's current
 * shift group in a department, the opposite-shift group that takes over, and the water source
 * mapped to a department. The monthly entries under 供水班组轮巡配置 hold comma-separated
 * 'source_department' pairs, which are read in both directions. Results go back through statusCode
 * ('0000' success, '1001' missing argument, '1004' or 'EX1001' lookup failure) and errMsg, with
 * null or an empty list on failure.
 */
using CityServer.Lawer;
using CityServer.LogManager;
using CityWorkFlow.Module;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CityServer.ZalnoVio
{
    public class ReportFormOper
    {
        #region 当前班组查询
        /// <summary>
        /// 获取当班人员
        /// </summary>
        /// <param name="station">调度站点</param>
        /// <param name="workDate">当班日期</param>
        /// <param name="statusCode">输出 状态码</param>
        /// <param name="errMsg">输出 错误信息</param>
        /// <returns></returns>
        public List<BeOnDutyInfoModel> GetBeOnDutyInfo(string station, string workDate,out string statusCode,out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            List<BeOnDutyInfoModel> modelList = new List<BeOnDutyInfoModel>();

            // Parallel lists: index i of stations pairs with index i of rosters.
            List<string> stations = new List<string>();
            List<string> rosters = new List<string>();

            //获取本月的轮巡配置
            string strSQL = string.Format(@"SELECT NODEVALUE FROM SYSDATADICTIONARY 
                              WHERE NODENAME = '{0}月' AND PARENTID = (SELECT TOP(1) NODEID FROM SYSDATADICTIONARY WHERE  nodeName = '供水班组轮巡配置')", DateTime.Now.Month);
            // Uses the month of the current clock, not the month of workDate, to pick the node
            // named like '3月' under 供水班组轮巡配置.
            string nodeValue = DBTool.ToString(DataBaseHelper.ExecuteScalar(strSQL));
            if (string.IsNullOrWhiteSpace(nodeValue))
            {
                statusCode = "EX1001";
                errMsg = "获取当月供水班组轮巡配置失败！";
                return modelList;
            }
            // The value is comma-separated 'station_roster' pairs, and every pair needs an
            // underscore. Example: 'S1_G1,S2_G2' gives stations [S1, S2] and rosters [G1, G2].
            string[] workShifts = nodeValue.Split(',');
            foreach (string workShift in workShifts)
            {
                stations.Add(workShift.Split('_')[0]);
                rosters.Add(workShift.Split('_')[1]);
            }

            // Dispatch-centre staff are always included. The station's roster department is added
            // only when the station appears in this month's pairs, e.g. station S2 adds department
            // G2.
            strSQL = @"select * from 钉钉考勤排班表 where workDate = '" + EscapeSql(workDate) + "' and (department = '调度中心'";
            if (stations.IndexOf(station) > -1)
            {
                strSQL += " or department = '" + EscapeSql(rosters[stations.IndexOf(station)]) + "'";
            }
            strSQL += ")";

            DataTable dt = DataBaseHelper.ExecuteDataTable(strSQL,out errMsg);

            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "获取排班信息失败：" + errMsg;
                return modelList;
            }

            BeOnDutyInfoModel Model = new BeOnDutyInfoModel();
            // The weekday and date text both come from parsing workDate, which must be convertible
            // by Convert.ToDateTime.
            Model.week = GetWeekCha(Convert.ToDateTime(workDate).DayOfWeek.ToString());//星期一
            // Date text without zero padding: year, month, then day, marked with 年, 月 and 日.
            Model.workDate = Convert.ToDateTime(workDate).Year + "年" + Convert.ToDateTime(workDate).Month + "月" + Convert.ToDateTime(workDate).Day + "日";

            foreach (DataRow row in dt.Rows)
            {
                userWorkArrange userWork = new userWorkArrange();
                userWork.userID = DBTool.ToString(row["userID"]);
                userWork.userName = DBTool.ToString(row["userName"]);
                userWork.department = DBTool.ToString(row["department"]);
                userWork.Shift = DBTool.ToString(row["Shift"]);
                userWork.dateFrom = DBTool.ToString(row["dateFrom"]);
                userWork.dateTo = DBTool.ToString(row["dateTo"]);
            
                // Dispatch-centre rows go to dispatchers; every other row is the station's on-duty
                // staff.
                if (userWork.department == "调度中心")
                {
                    Model.dispatchers.Add(userWork);
                }
                else
                {
                    // The leader is the last 组长 row seen, since each one overwrites the one
                    // before.
                    if (DBTool.ToString(row["position"]) == "组长")
                    {
                        Model.groupLeader = userWork.userName;
                    }
                    Model.personOnDutys.Add(userWork);
                }
            }

            // On success the list holds exactly one model; on failure it is empty.
            modelList.Add(Model);
            return modelList;
        }

        /// <summary>
        /// Maps the English names from DayOfWeek.ToString() to Chinese weekday text; any other
        /// input yields an empty string.
        /// </summary>
        public string GetWeekCha(string WeekEng)
        {
            string Week = "";
            switch (WeekEng)
            {
                case "Monday":
                    Week = "星期一";
                    return Week;
                case "Tuesday":
                    Week = "星期二";
                    return Week;
                case "Wednesday":
                    Week = "星期三";
                    return Week;
                case "Thursday":
                    Week = "星期四";
                    return Week;
                case "Friday":
                    Week = "星期五";
                    return Week;
                case "Saturday":
                    Week = "星期六";
                    return Week;
                case "Sunday":
                    Week = "星期日";
                    return Week;
                default:
                    return Week;

            }
        } 
        #endregion

        #region 排班

        /// <summary>
        /// Doubles single quotes for values placed inside '...' literals of the concatenated SQL;
        /// null stays null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Shared check after a table query. A non-blank query error, or a null or empty table,
        /// gives status 1004 and false; errMsg carries either the query's message or emptyErrMsg.
        /// </summary>
        private bool validateDTResult(string errorMessage, DataTable dataTable, string emptyErrMsg, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            if (!string.IsNullOrWhiteSpace(errorMessage))
            {
                statusCode = "1004";
                errMsg = errorMessage;
                return false;
            }
            if (dataTable == null || dataTable.Rows.Count == 0)
            {
                statusCode = "1004";
                errMsg = emptyErrMsg;
                return false;
            }
            return true;
        }

        private List<SchedulInfo> GetCurrentSchedulesByDept(string department, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            //排班表中查找当前部门相关的信息
            DataTable dt = DataBaseHelper.ExecuteDataTable($@"SELECT * FROM 钉钉考勤排班表 WHERE department = '{EscapeSql(department)}'
                    AND DATEDIFF(day, workDate, GETDATE()) BETWEEN 0 AND 1 ORDER BY workDate DESC", out errMsg);
            // The query keeps rows whose workDate is today or yesterday (DATEDIFF 0 or 1), newest
            // first, so a night shift that began yesterday is still seen.
            string emptyErrMsg = $"未找到{department}当前的排班信息";
            if (!validateDTResult(errMsg, dt, emptyErrMsg, out statusCode, out errMsg))
            {
                return null;
            }
            List<SchedulInfoDetail> schedulInfoDetails = new List<SchedulInfoDetail>();
            foreach (DataRow dr in dt.Rows)
            {
                schedulInfoDetails.Add(ParseDataRow2SchedulInfoDetail(dr));
            }
            //当前时间
            DateTime now = DateTime.Now;
            //获取延迟交接时间（单位分钟）
            int minuts = DBTool.ToInt(WorkFlowSupport.getDataDictValue("交接班滞后缓冲时间"));
            // Narrows to shifts that have started and have not yet passed their end plus the
            // buffer. Example: with minuts 15 at 08:10, yesterday's 20:00–08:00 night row and
            // today's 08:00–20:00 day row are both current.
            List<SchedulInfoDetail> infoDetails = schedulInfoDetails.FindAll(schedule =>
            {
                return now >= schedule.fromDate && now <= schedule.toDate.AddMinutes(minuts);
            });
            // An empty match is reported with the same message as an empty table.
            if (infoDetails == null || infoDetails.Count == 0)
            {
                statusCode = "1004";
                errMsg = emptyErrMsg;
                return null;
            }
            List<SchedulInfo> currentSchedulePersons = new List<SchedulInfo>(infoDetails.Count);
            infoDetails.ForEach(item =>
            {
                currentSchedulePersons.Add(new SchedulInfo(item));
            });
            return currentSchedulePersons;
        }

        /// <summary>
        /// 根据部门名称和用户名称获取排班信息
        /// </summary>
        /// <param name="department"></param>
        /// <param name="currentSchedulePersonName"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public CurrentSchedules GetCurrentSchedules(string department, string currentSchedulePersonName,
            out string statusCode, out string errMsg)
        {
            List<SchedulInfo> currentSchedulePersons;
            currentSchedulePersons = GetCurrentSchedulesByDept(department, out statusCode, out errMsg);
            // On failure, the status and message from the department lookup pass through
            // unchanged.
            if (currentSchedulePersons == null)
            {
                return null;
            }
            //过滤
            SchedulInfo currentSchedulePerson = currentSchedulePersons.Find(schedule =>
            {
                return string.Equals(schedule.userName, currentSchedulePersonName);
            });
            if (currentSchedulePerson == null)
            {
                statusCode = "1004";
                errMsg = $"未找到{currentSchedulePersonName}当前的排班信息";
                return null;
            }
            // Moves the person to the front and keeps the others in order. Example: [B, A, C] for
            // A becomes [A, B, C].
            if (currentSchedulePersons.Count > 1 && !ReferenceEquals(currentSchedulePersons[0], currentSchedulePerson))
            {
                currentSchedulePersons.Remove(currentSchedulePerson);
                currentSchedulePersons.Insert(0, currentSchedulePerson);
            }
            return new CurrentSchedules()
            {
                currentSchedulePerson = currentSchedulePerson,
                currentSchedulePersons = currentSchedulePersons
            };
        }

        /// <summary>
        /// Same lookup as GetCurrentSchedules, but returns only the person's entry and leaves the
        /// list order alone.
        /// </summary>
        public SchedulInfo GetCurrentSchedule(string department, string currentSchedulePersonName,
            out string statusCode, out string errMsg)
        {
            List<SchedulInfo> currentSchedulePersons;
            currentSchedulePersons = GetCurrentSchedulesByDept(department, out statusCode, out errMsg);
            if (currentSchedulePersons == null)
            {
                return null;
            }
            //过滤
            SchedulInfo currentSchedulePerson = currentSchedulePersons.Find(schedule =>
            {
                return string.Equals(schedule.userName, currentSchedulePersonName);
            });
            if (currentSchedulePerson == null)
            {
                statusCode = "1004";
                errMsg = $"未找到{currentSchedulePersonName}当前的排班信息";
                return null;
            }
            return currentSchedulePerson;
        }

        private List<SchedulInfo> GetNextSchedules(SchedulInfo currentSchedule, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            //查找下一班次的排班信息
            string nextShift = "白班".Equals(currentSchedule.Shift) ? "夜班" : "白班";
            // The next shift is the opposite one: 白班 maps to 夜班, and every other value maps to 白班.
            // Rows qualify when they start on the calendar day the current shift ends. Example: a
            // night shift ending at 08:00 leads to day-shift rows starting that same day.
            DataTable dt = DataBaseHelper.ExecuteDataTable($@"SELECT * FROM 钉钉考勤排班表 WHERE department = '{EscapeSql(currentSchedule.department)}' AND Shift = '{nextShift}' AND DATEDIFF(day, dateFrom, '{EscapeSql(currentSchedule.dateTo)}') = 0", out errMsg);
            if (!validateDTResult(errMsg, dt, "未查询到交班信息", out statusCode, out errMsg))
            {
                return null;
            }

            List<SchedulInfo> nextSchedulePersons = new List<SchedulInfo>();
            foreach (DataRow dr in dt.Rows)
            {
                nextSchedulePersons.Add(ParseDataRow2SchedulInfo(dr));
            }
            return nextSchedulePersons;
        }

        /// <summary>
        /// 根据站点名称
        /// </summary>
        /// <param name="currentSchedulePersonName">当前班组人员名称</param>
        /// <param name="department">站点名称</param>
        /// <param name="statusCode">输出：状态码</param>
        /// <param name="errMsg">输出：错误信息</param>
        /// <returns></returns>
        public ScheduleShift GetScheduleShift(string currentSchedulePersonName, string department, out string statusCode,out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            // Both arguments are required; blank input fails with 1001 before any query.
            if (string.IsNullOrWhiteSpace(currentSchedulePersonName) || string.IsNullOrWhiteSpace(department))
            {
                statusCode = "1001";
                errMsg = "参数不能为空";
                return null;
            }

            CurrentSchedules currentSchedules = GetCurrentSchedules(department, currentSchedulePersonName, out statusCode, out errMsg);
            if (currentSchedules == null)
            {
                return null;
            }

            // The next group is derived from the named person's own shift, not from the others in
            // the current group.
            List<SchedulInfo> nextSchedulePersons = GetNextSchedules(currentSchedules.currentSchedulePerson, out statusCode, out errMsg);
            if (nextSchedulePersons == null || nextSchedulePersons.Count == 0)
            {
                // Replaces whatever status GetNextSchedules set with a generic 1004 message.
                statusCode = "1004";
                errMsg = "未找到下一班组的排班信息";
                return null;
            }

            return new ScheduleShift
            {
                currentSchedulePerson = currentSchedules.currentSchedulePerson,
                currentSchedulePersons = currentSchedules.currentSchedulePersons,
                nextSchedulePersons = nextSchedulePersons
            };
        }

        /// <summary>
        /// Resolves the department mapped to the water source this month, then returns that
        /// department's groups that are on duty now or start within 30 minutes.
        /// </summary>
        public List<SchedulInfo> GetNextSchedulesByWaterSource(string waterSource, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            //python端没有传 department 查找 供水班组轮巡配置 来获取

            //如果值不为空，取值供水班组轮巡配置，取出department，否则返回错误
            if (string.IsNullOrWhiteSpace(waterSource))
            {
                statusCode = "1001";
                errMsg = "参数不能为空";
                return null;
            }

            List<CityWorkFlow.Entity.DataDict> dataDicts = WorkFlowSupport.getDataDict("供水班组轮巡配置");
            if (dataDicts == null || dataDicts.Count == 0)
            {
                statusCode = "1004";
                errMsg = "未查询到供水班组轮巡配置";
                return null;
            }
            // The month's NODENAME, e.g. '3月', is matched exactly against the dictionary entries.
            string mouth = $"{DateTime.Now.Month}月";
            CityWorkFlow.Entity.DataDict mouthDict = dataDicts.Find(dataDict => string.Equals(mouth, dataDict.NODENAME));
            if (mouthDict == null || string.IsNullOrWhiteSpace(mouthDict.NODEVALUE))
            {
                statusCode = "1004";
                errMsg = "未查询到当月供水班组轮巡配置";
                return null;
            }

            string[] pairs = mouthDict.NODEVALUE.Split(',');
            // Forward lookup: the first pair starting with 'source_' supplies the department.
            // Example: waterSource S1 with 'S1_G1,S2_G2' gives G1.
            string key = waterSource + "_";
            string department = null;
            foreach (var pair in pairs)
            {
                if (pair.StartsWith(key))
                {
                    department = pair.Substring(key.Length);
                    break;
                }
            }

            if (string.IsNullOrWhiteSpace(department))
            {
                statusCode = "1004";
                errMsg = $"未查询到{waterSource}当月供水班组轮巡配置";
                return null;
            }

            // The window opens 30 minutes before dateFrom and closes at dateTo, so a group about
            // to start counts along with the one already on duty.
            DataTable dt = DataBaseHelper.ExecuteDataTable($@"SELECT * FROM 钉钉考勤排班表 WHERE department = '{EscapeSql(department)}' AND GETDATE() BETWEEN DATEADD(mi, -30, dateFrom) AND dateTo", out errMsg);
            if (!validateDTResult(errMsg, dt, "未查询到供水班组轮巡信息", out statusCode, out errMsg))
            {
                return null;
            }

            List<SchedulInfo> schedulInfos = new List<SchedulInfo>();
            foreach (DataRow dr in dt.Rows)
            {
                schedulInfos.Add(ParseDataRow2SchedulInfo(dr));
            }
            return schedulInfos;
        }

        /// <summary>
        /// 获取排班推送信息
        /// </summary>
        /// <param name="department">部门名称</param>
        /// <param name="statusCode">输出：状态码</param>
        /// <param name="errMsg">输出：错误信息</param>
        /// <returns></returns>
        public ScheduleShiftWithWaterSource GetScheduleShiftWithWaterSource(string currentSchedulePersonName, string department, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            if (string.IsNullOrWhiteSpace(department))
            {
                statusCode = "1001";
                errMsg = "参数不能为空";
                return null;
            }

            // The reverse lookup runs first, so a department absent from this month's pairs fails
            // before any schedule query.
            string waterSource = GetWaterSource(department, out statusCode, out errMsg);
            if (!"0000".Equals(statusCode))
            {
                return null;
            }

            // currentSchedulePersonName is validated inside GetScheduleShift.
            ScheduleShift scheduleShift = GetScheduleShift(currentSchedulePersonName, department, out statusCode, out errMsg);
            if (scheduleShift == null)
            {
                return null;
            }

            return new ScheduleShiftWithWaterSource
            {
                waterSource = waterSource,
                currentSchedulePerson = scheduleShift.currentSchedulePerson,
                currentSchedulePersons = scheduleShift.currentSchedulePersons,
                nextSchedulePersons = scheduleShift.nextSchedulePersons,
            };
        }

        /// <summary>
        /// Reverse of the forward lookup: the first pair ending with '_department' gives the
        /// source. Example: department G1 in 'S1_G1' yields S1.
        /// </summary>
        private string GetWaterSource(string department, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            //从供水班组轮巡配置中获取供水源
            List<CityWorkFlow.Entity.DataDict> dataDicts = WorkFlowSupport.getDataDict("供水班组轮巡配置");
            if (dataDicts == null || dataDicts.Count == 0)
            {
                statusCode = "1004";
                errMsg = "未查询到供水班组轮巡配置";
                return null;
            }
            string mouth = $"{DateTime.Now.Month}月";
            CityWorkFlow.Entity.DataDict mouthDict = dataDicts.Find(dataDict => string.Equals(mouth, dataDict.NODENAME));
            if (mouthDict == null || string.IsNullOrWhiteSpace(mouthDict.NODEVALUE))
            {
                statusCode = "1004";
                errMsg = "未查询到当月供水班组轮巡配置";
                return null;
            }
            string[] pairs = mouthDict.NODEVALUE.Split(',');
            string waterSource = null;
            string value = "_" + department;
            foreach (var pair in pairs)
            {
                if (pair.EndsWith(value))
                {
                    // Replace removes every occurrence of '_department' in the pair, not only the
                    // suffix.
                    waterSource = pair.Replace(value, "");
                    break;
                }
            }
            if (string.IsNullOrWhiteSpace(waterSource))
            {
                statusCode = "1004";
                errMsg = $"未查询到{department}当月供水班组轮巡配置";
                return null;
            }
            return waterSource;
        }

        /// <summary>
        /// Strips all spaces from userName, which the name matching in GetCurrentSchedules depends
        /// on; the three date columns are kept as strings.
        /// </summary>
        public SchedulInfo ParseDataRow2SchedulInfo(DataRow dr)
        {
            return new SchedulInfo
            {
                userId = DBTool.ToString(dr["userID"]),
                userName = DBTool.ToString(dr["userName"]).Replace(" ",""),
                company = DBTool.ToString(dr["company"]),
                department = DBTool.ToString(dr["department"]),
                position = DBTool.ToString(dr["position"]),
                Shift = DBTool.ToString(dr["Shift"]),
                dateFrom = DBTool.ToDateString(dr["dateFrom"]),
                dateTo = DBTool.ToDateString(dr["dateTo"]),
                workDate = DBTool.ToDateString(dr["workDate"])
            };
        }

        public SchedulInfoDetail ParseDataRow2SchedulInfoDetail(DataRow dr)
        {
            SchedulInfoDetail sid = new SchedulInfoDetail
            {
                userId = DBTool.ToString(dr["userID"]),
                userName = DBTool.ToString(dr["userName"]).Replace(" ", ""),
                company = DBTool.ToString(dr["company"]),
                department = DBTool.ToString(dr["department"]),
                position = DBTool.ToString(dr["position"]),
                Shift = DBTool.ToString(dr["Shift"]),
                dateFrom = DBTool.ToDateString(dr["dateFrom"]),
                dateTo = DBTool.ToDateString(dr["dateTo"]),
                workDate = DBTool.ToDateString(dr["workDate"])
            };
            // The typed dates are filled only when the formatted string is non-blank, so empty
            // columns never reach Convert.ToDateTime. The typed fromDate and toDate drive the time
            // filter in GetCurrentSchedulesByDept.
            if (!string.IsNullOrWhiteSpace(sid.dateFrom))
            {
                sid.fromDate = Convert.ToDateTime(dr["dateFrom"]);
            }
            if (!string.IsNullOrWhiteSpace(sid.dateTo))
            {
                sid.toDate = Convert.ToDateTime(dr["dateTo"]);
            }
            if (!string.IsNullOrWhiteSpace(sid.workDate))
            {
                sid.workingDate = Convert.ToDateTime(dr["workDate"]);
            }
            return sid;
        }
        #endregion

    }
}
