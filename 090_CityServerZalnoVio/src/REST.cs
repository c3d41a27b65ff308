/*
 * Serves the web service operations for scheduling, billing, complaints, patrol tasks, meter
 * reading and summary dashboards. Most of them create a fresh operation object per call, forward
 * the arguments, and copy its statusCode and errMsg out values into a Status or into the say part
 * of a Results wrapper. The rest query the database directly through DataBaseHelper, building SQL
 * by string concatenation and mapping rows by column name. Methods that return Message serialize a
 * JObject or result object themselves and send it as JSON text through the current web operation
 * context, so they only work inside a running service call. No instance state is shared between
 * calls. The only call order the code relies on lies within single methods, such as the create,
 * use and drop sequence of the table type in MeterReadingEntry.
 */
using CityServer.Lawer;
using CityServer.ZalnoVio.DAL;
using CityServer.ZalnoVio.Model;
using CityWorkFlow.Entity;
using CityWorkFlow.Module;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Robot;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using System.Web;

namespace CityServer.ZalnoVio
{
    /// <summary>
    /// Implements IREST. The Results, Status and ProductResults return values are serialized by the
    /// service host, while the Message-returning methods hand back JSON text that is already
    /// serialized, with an explicit content type.
    /// </summary>
    public class REST : IREST
    {
        /// <summary>
        /// Looks up the executing assembly's name on every read; nothing is cached.
        /// </summary>
        private static string _assmblyName
        {
            get { return Assembly.GetExecutingAssembly().GetName().Name; }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, and turns
        /// null into an empty string; for example a'b becomes a''b.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        public string test()
        {
            // Reports either the helper's error text or the first 名称 from FLOW_USERS, never both;
            // any non-empty errMsg takes priority over the value read.
            string errMsg = "";
            string name = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 名称 from FLOW_USERS", out errMsg));
            if (errMsg != "")
            {
                return errMsg;
            }
            else
            {
                return name;
            }
        }

        /// <summary>
        /// 接口--外部调度部门获取班次
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Status GetDeptWorkArrange(string dateFrom, string dateTo)
        {
            // The operation reports its outcome only through the two out values, so the caller
            // receives a status and no shift data.
            Status returnValue = new Status();
            string statusCode, errMsg;
            NailDockingOper nd = new NailDockingOper();
            nd.GetDeptWorkArrange(dateFrom, dateTo, out statusCode, out errMsg);
            returnValue.statusCode = statusCode;
            returnValue.errMsg = errMsg;
            return returnValue;
        }

        /// <summary>
        /// 获取值班情况
        /// </summary>
        /// <param name="station">岗位</param>
        /// <param name="workDate">查询日期</param>
        /// <returns></returns>
        public Results<BeOnDutyInfoModel> GetBeOnDutyInfo(string station, string workDate)
        {
            // getMe carries the rows the report operation returns and say carries its status, the
            // shape shared by all Results-returning methods here.
            Results<BeOnDutyInfoModel> returnValue = new Results<BeOnDutyInfoModel>();
            string statusCode, errMsg;
            ReportFormOper rf = new ReportFormOper();
            returnValue.getMe = rf.GetBeOnDutyInfo(station, workDate, out statusCode, out errMsg);
            returnValue.say.statusCode = statusCode;
            returnValue.say.errMsg = errMsg;
            return returnValue;
        }




        /// <summary>
        /// 接口--获取七天的派班信息
        /// </summary>
        /// <returns></returns>
        public Status GetSevenDaysWorkArrange()
        {
            // Builds a seven-day window ending two days ahead. If today is day D, dateFrom is D-4
            // at 00:00:00 and dateTo is D+2 at 23:59:00. The same department shift operation as
            // GetDeptWorkArrange then runs over that range.
            Status returnValue = new Status();
            string dateFrom, dateTo, statusCode, errMsg;
            // Adding an empty string turns the DateTime into text in the current culture, which
            // the following lines parse back with Convert.ToDateTime in the same culture.
            dateTo = Convert.ToDateTime(DBTool.ToDateString(DateTime.Now)).AddDays(+2) + "";
            // Year, month and day are joined without zero padding, so a single-digit month appears
            // as one digit; month 3 gives -3- in the string handed to the operation.
            dateFrom = Convert.ToDateTime(dateTo).AddDays(-6).Year + "-" + Convert.ToDateTime(dateTo).AddDays(-6).Month + "-"
                + Convert.ToDateTime(dateTo).AddDays(-6).Day + " 00:00:00";
            dateTo = Convert.ToDateTime(dateTo).Year + "-" + Convert.ToDateTime(dateTo).Month + "-"
                + Convert.ToDateTime(dateTo).Day + " 23:59:00";
            NailDockingOper nd = new NailDockingOper();
            nd.GetDeptWorkArrange(dateFrom, dateTo, out statusCode, out errMsg);
            returnValue.statusCode = statusCode;
            returnValue.errMsg = errMsg;
            return returnValue;
        }

        /// <summary>
        /// 接口--获取当前班次情况
        /// </summary>
        /// <param name="currentSchedulePersonName">调度员姓名</param>
        /// <param name="department">部门</param>
        /// <returns></returns>
        public Results<SchedulInfo> GetCurrentSchedule(string currentSchedulePersonName, string department)
        {
            Results<SchedulInfo> returnValue = new Results<SchedulInfo>();
            string statusCode, errMsg;
            ReportFormOper rf = new ReportFormOper();
            // The operation takes the department first and the person's name second, the reverse
            // of this method's parameter order; GetScheduleShift below passes them the other way
            // round.
            var schedul = rf.GetCurrentSchedule(department, currentSchedulePersonName, out statusCode, out errMsg);
            // A null schedule leaves getMe empty, so callers see an empty list rather than a list
            // holding null.
            if (schedul != null) returnValue.getMe.Add(schedul);
            returnValue.say.statusCode = statusCode;
            returnValue.say.errMsg = errMsg;
            return returnValue;
        }

        public Results<ScheduleShift> GetScheduleShift(string currentSchedulePersonName, string department)
        {
            Results<ScheduleShift> returnValue = new Results<ScheduleShift>();
            string statusCode, errMsg;
            ReportFormOper rf = new ReportFormOper();
            var schedul = rf.GetScheduleShift(currentSchedulePersonName, department, out statusCode, out errMsg);
            if (schedul != null) returnValue.getMe.Add(schedul);
            returnValue.say.statusCode = statusCode;
            returnValue.say.errMsg = errMsg;
            return returnValue;
        }

        public Results<SchedulInfo> GetNextSchedulesByWaterSource(string waterSource)
        {
            Results<SchedulInfo> returnValue = new Results<SchedulInfo>();
            string statusCode, errMsg;
            ReportFormOper rf = new ReportFormOper();
            // Unlike the single-schedule lookups, the operation returns the whole list, which
            // replaces getMe directly.
            returnValue.getMe = rf.GetNextSchedulesByWaterSource(waterSource, out statusCode, out errMsg);
            returnValue.say.statusCode = statusCode;
            returnValue.say.errMsg = errMsg;
            return returnValue;
        }
        public Results<ScheduleShiftWithWaterSource> GetScheduleShiftWithWaterSource(string currentSchedulePersonName, string department)
        {
            Results<ScheduleShiftWithWaterSource> returnValue = new Results<ScheduleShiftWithWaterSource>();
            string statusCode, errMsg;
            ReportFormOper rf = new ReportFormOper();
            // Same single-result pattern as GetScheduleShift: at most one item is added.
            var schedul = rf.GetScheduleShiftWithWaterSource(currentSchedulePersonName, department, out statusCode, out errMsg);
            if (schedul != null) returnValue.getMe.Add(schedul);
            returnValue.say.statusCode = statusCode;
            returnValue.say.errMsg = errMsg;
            return returnValue;
        }

        /// <summary>
        /// 接口--定时更新客户计量/计费月份
        /// </summary>
        public Status TimingUpdateDataBase()
        {
            // These starting values are always replaced, since the callee must assign every out
            // argument before it returns normally.
            string statusCode = "0000";
            string errMsg = "";
            Status returnValue = new Status();
            OperatingChargesOper oc = new OperatingChargesOper();
            oc.TimingUpdateDataBase(out statusCode, out errMsg);
            returnValue.statusCode = statusCode;
            returnValue.errMsg = errMsg;
            return returnValue;
        }

        /// <summary>
        /// 接口--水费抄表催收/催办状态一键处理
        /// </summary>
        public Status UpdateChargeData()
        {
            string statusCode = "0000";
            string errMsg = "";
            Status returnValue = new Status();
            OperatingChargesOper oc = new OperatingChargesOper();
            oc.UpdateChargeData(out statusCode, out errMsg);
            returnValue.statusCode = statusCode;
            returnValue.errMsg = errMsg;
            return returnValue;
        }


        /// <summary>
        /// 接口--创建不同班组的定时任务（班组登录后系统开始计时）
        /// </summary>
        /// <param name="BC">班组编号</param>
        /// <returns></returns>
        public Status CreatPatrolTask(string BC)
        {

            // Delegates entirely to the static PatrolOper, whose Status is returned unchanged.
            return PatrolOper.CreatPatrolTask(BC);
        }

        /// <summary>
        /// 调度交接班 和 交接班的接班人为空的 获取 接班人信息  定时任务调用
        /// </summary>
        /// <returns></returns>
        public string SysJieBanRenInfo()
        {
            // Collects finished handovers (事件状态 '已处理') from both handover tables that already have
            // a 接班人. For each one, the 计划接班人 list is rebuilt from the current handlers recorded in
            // LANDFLOWGLOB and written back. The method always returns an empty string.
            DataTable dt = DataBaseHelper.ExecuteDataTable("select 工单编号,接班人,事件名称 from 事件工单表调度交接班 where 接班人 <> '' and 接班人 is not null " +
                                                   "and 事件状态 ='已处理' union all select 工单编号,接班人,事件名称 from 事件工单表交接班 where 接班人 <> '' and 接班人 is not null " +
                                                   "and 事件状态 ='已处理' ");
            foreach (DataRow dr in dt.Rows)
            {
                string gdbh = dr["工单编号"].ToString();
                string jiebanr = dr["接班人"].ToString();
                string shijianmc = dr["事件名称"].ToString();
                string huodongid = "";
                // The activity ID used to look up the handlers depends only on whether the event
                // name contains 调度; no other names are distinguished.
                if (shijianmc.Contains("调度"))
                {
                    huodongid = "96";
                }
                else
                {
                    huodongid = "93";
                }
                // A work order with no handler rows at that activity is skipped, and its 计划接班人 is
                // left untouched.
                DataTable dtctubanren = DataBaseHelper.ExecuteDataTable("select 承办人ID,案件名称 as 名称 from LANDFLOWGLOB where 案件编号 = '" + gdbh + "' and 活动ID = '" + huodongid + "'");
                if (dtctubanren == null || dtctubanren.Rows.Count == 0)
                {
                    continue;
                }
                // The list starts and ends with a comma: adding handlers A and B gives ,A,B, and a
                // name already present is not added again. The presence test is a substring match
                // on the joined text.
                string jsr = ",";
                foreach (DataRow i in dtctubanren.Rows)
                {
                    // Handlers whose ID resolves to an empty name are left out of the list.
                    string shuohhidname = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 名称 from flow_users where 用户ID = '" + i["承办人ID"].ToString() + "'"));
                    if (shuohhidname != "" && !jsr.Contains(shuohhidname))
                    {
                        jsr = jsr + shuohhidname + ",";
                    }
                }
                string tablename = "";
                // The table written is chosen from the 案件名称 of the first handler row, not from
                // which of the two unioned tables the work order came from.
                if (dtctubanren.Rows[0]["名称"].ToString().Contains("调度"))
                {
                    tablename = "事件工单表调度交接班";
                }
                else
                {
                    tablename = "事件工单表交接班";
                }
                DataBaseHelper.ExecuteNonQuery("update " + tablename + " set 计划接班人 = '" + jsr + "' where 工单编号= '" + gdbh + "'");
            }
            return "";
        }

        /// <summary>
        /// 接口--查询用户类别
        /// </summary>
        /// <returns></returns>
        public Results<UserTypeOrPayTypeInfo> CM_GetUserType()
        {
            // The operation's second out value, held here in totalRcdNum, is what ends up in
            // say.errMsg.
            Results<UserTypeOrPayTypeInfo> result = new Results<UserTypeOrPayTypeInfo>();
            string totalRcdNum = "";
            string statusCode = "0000";
            OperatingChargesOper oc = new OperatingChargesOper();
            result.getMe = oc.CM_GetUserType(out statusCode, out totalRcdNum);
            result.say.statusCode = statusCode;
            result.say.errMsg = totalRcdNum;
            return result;
        }

        /// <summary>
        /// 接口--客户基本信息API
        /// </summary>
        /// <param name="pageIndex">页数</param>
        /// <param name="pageSize">每页显示多少条数据</param>
        /// <param name="UserID">客户编码</param>
        /// <param name="UserName">客户名称</param>
        /// <param name="IsHB">是否合表(输入【合表】或【独立】)</param>
        /// <param name="PayType">计费类别</param>
        /// <param name="Address">客户地址(模糊查讯)</param>
        /// <param name="Contacts">联系人(模糊查讯)</param>
        /// <param name="infomation">综合信息(查询用户基本信息表中的所有信息，模糊查讯)</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">正序或逆序（输入【正序】或【逆序】）</param>
        public Results<WaterUserInfo> CM_WaterUserInfo(int pageIndex, int pageSize, string sortFields, string direction, int UserID, string UserName, string IsHB, string PayType, string Address, string Contacts, string infomation)
        {
            Results<WaterUserInfo> result = new Results<WaterUserInfo>();
            string totalRcdNum = "";
            string statusCode = "0000";
            int count = 0;
            OperatingChargesOper oc = new OperatingChargesOper();
            // The record count comes back in count and is exposed as totalRcdNum, while the string
            // out value goes to say.errMsg.
            result.getMe = oc.CM_WaterUserInfo(pageIndex, pageSize, sortFields, direction, UserID, UserName, IsHB, PayType, Address, Contacts, infomation, out count, out statusCode, out totalRcdNum);
            result.say.statusCode = statusCode;
            result.say.errMsg = totalRcdNum;
            result.totalRcdNum = count;
            return result;
        }

        /// <summary>
        /// 接口--投诉回访情况接口
        /// </summary>
        /// <param name="datafrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="tableName">表名  1.投诉单表，2.投诉回访回访表</param>
        /// <param name="retrunFields">要返回的字段(默认返回ID字段，完整的json返回，不传字段名)</param>
        /// <param name="pageSize">每页显示多少条(默认显示100条)</param>
        /// <param name="pageIndex">当前页数(默认显示第一页)</param>
        /// <param name="fields">作为条件的字段集（以'|'隔开,示例：field1|field2|field3）</param>
        /// <param name="fieldValue">作为条件的字段对应的值的集合（以'|'隔开，示例：value1|value2|value3，相对应field1|field2|field3）</param>
        /// Status 处理情况没有judge字段, statusCode:0000正确返回，-9920未找到相应的表名，-9921查询异常(可输入相应的sql查询，表名为Table);
        public Results<List<string>> ComplaintInfo(string dateFrom, string dateTo, string tableName, string retrunFields, string pageSize, string pageIndex, string fields, string fieldValue, string customSql)
        {
            string errMsg = "";
            string statusCode = "0000";
            int totalCount = 0;
            Results<List<string>> result = new Results<List<string>>();
            OperatingChargesOper oc = new OperatingChargesOper();
            // All filter, paging and customSql arguments pass through untouched as strings, so
            // defaults and validation happen inside the operation; the total count is copied to
            // totalRcdNum.
            result.getMe = oc.ComplaintInfo(dateFrom, dateTo, tableName, retrunFields, pageSize, pageIndex, fields, fieldValue, customSql, out errMsg, out statusCode, out totalCount);
            result.totalRcdNum = totalCount;
            result.say.errMsg = errMsg;
            result.say.statusCode = statusCode;
            return result;
        }

        /// <summary>
        /// 接口--投诉回访情况新增,编辑接口
        /// </summary>
        /// <param name="ID">投诉ID</param>
        /// <param name="actionType">操作类型add,edit</param>
        /// <param name="nameValue">当actionType为add时，接收投诉人</param>
        /// <param name="phoneNumValue">当actionType为add时，接收投诉人手机号</param>
        /// <param name="onMapValue">当actionType为add时，接收是否在地图上</param>
        /// <param name="complaintCommunity">当actionType为add时，接收投诉小区</param>
        /// <param name="addressValue">当actionType为add时，接收投诉位置</param>
        /// <param name="valueComplaint">接收投诉内容</param>
        /// <param name="sourceValue">接收投诉来源</param>
        /// <param name="typeValue">接收投诉类型</param>
        /// <param name="receiveTimeValue">当actionType为add时，接收接收时间</param>
        /// <param name="dealTimeValue">当actionType为add时，接收处理时间</param>
        /// <param name="dealPeople">接收处理人</param>
        /// <param name="dealPeopleID">接收处理人ID</param>
        /// <param name="dealMethodValue">当tableName为1时，接收处理方式，1现场解决问题，2其他人员解决问题</param>
        /// <param name="dealInfo">当tableName为1时，接收处理内容</param>
        /// <param name="dealResult">当tableName为1时，接收处理结果</param>
        /// <param name="imgInfo">当tableName为1时，接收上传附件</param>
        /// <param name="tableName">1投诉单表，2投诉回访表</param>
        /// <param name="lgn">用户名</param>
        /// <param name="status">是否处理0未处理，1已处理</param>
        /// Status返回的dataTable中的statusCode:[-9999参数错误-9998更新错误]
        public Status ComplaintInfoEnter(int ID, string actionType, string nameValue, string phoneNumValue, string onMapValue, string complaintCommunity, string addressValue, string valueComplaint,
                                                    string sourceValue, string typeValue, string receiveTimeValue, string dealTimeValue, string dealPeople, string dealPeopleID,
                                                        string dealMethodValue, string dealInfo, string dealResult, string imgInfo, string tableName, string lgn, string status)
        {
            string errMsg = "";
            string statusCode = "0000";
            Status stas = new Status();
            OperatingChargesOper oc = new OperatingChargesOper();
            // Every field is forwarded untouched; which ones matter for add versus edit, and for
            // each tableName, is decided inside the operation.
            oc.ComplaintInfoEnter(ID, actionType, nameValue, phoneNumValue, onMapValue, complaintCommunity, addressValue, valueComplaint, sourceValue, typeValue, receiveTimeValue, dealTimeValue,
                                                        dealPeople, dealPeopleID, dealMethodValue, dealInfo, dealResult, imgInfo, tableName, lgn, status, out errMsg, out statusCode);
            stas.errMsg = errMsg;
            stas.statusCode = statusCode;
            return stas;
        }
        /// <summary>
        /// 接口--删除投诉信息
        /// </summary>
        /// <param name="ID">投诉ID</param>
        /// <param name="tableName">1投诉单表，2投诉回访表</param>
        /// <returns>Status statusCode状态信息-9910参数异常</returns>
        public Status ComplainInfoDelete(int ID, string tableName)
        {
            string errMsg = "";
            string statusCode = "0000";
            Status stas = new Status();
            OperatingChargesOper oc = new OperatingChargesOper();
            // The delete is done entirely by the operation; only its message and code are copied
            // back.
            oc.ComplaintInfoDelete(ID, tableName, out errMsg, out statusCode);
            stas.errMsg = errMsg;
            stas.statusCode = statusCode;
            return stas;
        }

        /// <summary>
        /// 监控应用  营销汇总表里的数据
        /// </summary>
        /// <returns></returns>
        public Message GetMarketSummaryData(string startTime, string endTime)
        {
            // Returns one JSON object per month from startTime to endTime, or to now when endTime
            // is empty. Each object holds a date key plus one numeric property per name found in
            // 营销汇总表 for that month.
            JObject jobj = new JObject();
            JArray jarr = new JArray();
            string errMsg = "";
            // Convert.ToDateTime throws on text it cannot parse; that exception is not caught
            // here.
            DateTime? dtStart = Convert.ToDateTime(startTime);
            DateTime? dtEnd = string.IsNullOrEmpty(endTime) ? DateTime.Now : Convert.ToDateTime(endTime);
            // An end before the start returns success false with status -1001 and an empty data
            // array, without querying the database.
            if (dtEnd < dtStart)
            {
                jobj["success"] = false;
                jobj["statusCode"] = "-1001";
                jobj["errMsg"] = "传入时间不正确！";
                jobj["data"] = jarr;
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(jobj), "application/json; charset=utf-8");
            }
            // Steps one month at a time from the start, keeping its day of month. Starting on day
            // 1 of month M with any end in month M+2 gives buckets M, M+1 and M+2. Starting on day
            // 20 of M and ending on day 10 of M+2 stops after M+1.
            while (dtStart <= dtEnd)
            {
                JObject jobjDate = new JObject();
                jobjDate["date"] = dtStart.Value.ToString("yyyy-MM");
                jarr.Add(jobjDate);
                dtStart = dtStart.Value.AddMonths(1);
            }

            // The date column holds yyyyMM text: appending 01 makes it a datetime, and style 120
            // cut to seven characters turns it into yyyy-MM, the same format as the bucket keys.
            // Each value is CurrentValue, else LastValue, else 0.
            var dtSource = DataBaseHelper.ExecuteDataTable(
                @"SELECT name,convert(varchar(7),convert(datetime,date+'01'),120) date, isnull(isnull(CurrentValue,LastValue),0) value 
                            FROM [营销汇总表]
                            where date >= '" + Convert.ToDateTime(startTime).ToString("yyyyMM") + "' and date <= '" + dtEnd.Value.ToString("yyyyMM") + "'"
                                , out errMsg);
            foreach (JObject jd in jarr)
            {
                // Each matching row adds a property named after its name column. If two rows in
                // one month share a name, the later row's value is kept. Months with no rows keep
                // only their date key.
                foreach (DataRow dr in dtSource.Select(string.Format("date = '{0}'", jd["date"])))
                {
                    string name = dr["name"].ToString();
                    double value = Convert.ToDouble(dr["value"]);
                    jd[name] = value;
                }
            }
            jobj["data"] = jarr;
            jobj["success"] = true;
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(jobj), "application/json; charset=utf-8");
        }

        /// <summary>
        /// 调度大屏的可视化接口
        /// </summary>
        /// <returns></returns>
        public Message GetMarketSummaryLastValue(string startTime, string endTime)
        {
            // Same month bucketing as GetMarketSummaryData, but each value comes from LastValue
            // alone.
            JObject jobj = new JObject();
            JArray jarr = new JArray();
            string errMsg = "";
            DateTime? dtStart = Convert.ToDateTime(startTime);
            DateTime? dtEnd = string.IsNullOrEmpty(endTime) ? DateTime.Now : Convert.ToDateTime(endTime);
            if (dtEnd < dtStart)
            {
                jobj["success"] = false;
                jobj["statusCode"] = "-1001";
                jobj["errMsg"] = "传入时间不正确！";
                jobj["data"] = jarr;
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(jobj), "application/json; charset=utf-8");
            }
            while (dtStart <= dtEnd)
            {
                JObject jobjDate = new JObject();
                jobjDate["date"] = dtStart.Value.ToString("yyyy-MM");
                jarr.Add(jobjDate);
                dtStart = dtStart.Value.AddMonths(1);
            }

            // isnull(LastValue,0) yields 0 for months where LastValue is missing, so a missing
            // value and a real zero look the same in the response.
            var dtSource = DataBaseHelper.ExecuteDataTable(
                @"SELECT name,convert(varchar(7),convert(datetime,date+'01'),120) date, isnull(LastValue,0) value 
                            FROM [营销汇总表]
                            where date >= '" + Convert.ToDateTime(startTime).ToString("yyyyMM") + "' and date <= '" + dtEnd.Value.ToString("yyyyMM") + "'"
                                , out errMsg);
            foreach (JObject jd in jarr)
            {
                foreach (DataRow dr in dtSource.Select(string.Format("date = '{0}'", jd["date"])))
                {
                    string name = dr["name"].ToString();
                    double value = Convert.ToDouble(dr["value"]);
                    jd[name] = value;
                }
            }
            jobj["data"] = jarr;
            jobj["success"] = true;
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(jobj), "application/json; charset=utf-8");
        }

        /// <summary>
        /// 调度大屏的可视化  按时间区间，取当前月的数据
        /// </summary>
        /// <returns></returns>
        public Message GetMarketSummaryCurrentValue(string startTime, string endTime)
        {
            // Same month bucketing again, but the values come from CurrentValue and are sent as
            // strings.
            JObject jobj = new JObject();
            JArray jarr = new JArray();
            string errMsg = "";
            DateTime? dtStart = Convert.ToDateTime(startTime);
            DateTime? dtEnd = string.IsNullOrEmpty(endTime) ? DateTime.Now : Convert.ToDateTime(endTime);
            if (dtEnd < dtStart)
            {
                jobj["success"] = false;
                jobj["statusCode"] = "-1001";
                jobj["errMsg"] = "传入时间不正确！";
                jobj["data"] = jarr;
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(jobj), "application/json; charset=utf-8");
            }
            while (dtStart <= dtEnd)
            {
                JObject jobjDate = new JObject();
                jobjDate["date"] = dtStart.Value.ToString("yyyy-MM");
                jarr.Add(jobjDate);
                dtStart = dtStart.Value.AddMonths(1);
            }

            // isnull(CurrentValue,NULL) leaves a missing value as NULL, which is why the loop
            // below writes strings instead of converting to double.
            var dtSource = DataBaseHelper.ExecuteDataTable(
                @"SELECT name,convert(varchar(7),convert(datetime,date+'01'),120) date, isnull(CurrentValue,NULL) value 
                            FROM [营销汇总表]
                            where date >= '" + Convert.ToDateTime(startTime).ToString("yyyyMM") + "' and date <= '" + dtEnd.Value.ToString("yyyyMM") + "'"
                                , out errMsg);
            foreach (JObject jd in jarr)
            {
                foreach (DataRow dr in dtSource.Select(string.Format("date = '{0}'", jd["date"])))
                {
                    string name = dr["name"].ToString();
                    // A database null becomes an empty string through DBNull.ToString, so a
                    // missing current value appears as an empty string rather than 0.
                    jd[name] = dr["value"].ToString();
                }
            }
            jobj["data"] = jarr;
            jobj["success"] = true;
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(jobj), "application/json; charset=utf-8");
        }

        /// <summary>
        /// 监控应用  根据水表口径取用量
        /// </summary>
        /// <returns></returns>
        public Message GetSalesSummaryDataByWaterType(string startTime, string endTime)
        {
            // Returns the rows of vWaterMeterMonthUseType for the yyyyMM range as they stand,
            // without month buckets. The query uses the connection string fetched for cdb rather
            // than the helper's default connection.
            ProductResults<JObject> result = new ProductResults<JObject>();
            string connstring = ConnectionStringManager.GetConnString("cdb");
            string errMsg = "";
            DateTime? dtStart = Convert.ToDateTime(startTime);
            DateTime? dtEnd = string.IsNullOrEmpty(endTime) ? DateTime.Now : Convert.ToDateTime(endTime);
            // An end before the start gives success false and -1001 before any query runs.
            if (dtEnd < dtStart)
            {
                result.success = false;
                result.statusCode = "-1001";
                result.errMsg = "传入时间不正确！";
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
            }
            var dtSource = DataBaseHelper.ExecuteDataTable(@"select * from vWaterMeterMonthUseType where shijian >= '" + Convert.ToDateTime(startTime).ToString("yyyyMM") + "' and shijian <= '" + dtEnd.Value.ToString("yyyyMM") + "' ", connstring, out errMsg);
            // Five columns are copied as strings for every row, so the view must expose shijian,
            // jm, fjm, gy and tz.
            foreach (DataRow item in dtSource.Rows)
            {
                JObject jobj = new JObject();
                jobj["shijian"] = item["shijian"].ToString();
                jobj["jm"] = item["jm"].ToString();
                jobj["fjm"] = item["fjm"].ToString();
                jobj["gy"] = item["gy"].ToString();
                jobj["tz"] = item["tz"].ToString();
                result.data.Add(jobj);
            }
            // The error text is checked only after the rows are copied; a non-empty errMsg returns
            // -1002 with success false, together with whatever rows were added.
            if (!string.IsNullOrEmpty(errMsg))
            {
                result.success = false;
                result.statusCode = "-1002";
                result.errMsg = errMsg;
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
            }
            result.success = true;
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

        public Status EditMarketSummaryData(Stream stream)
        {
            string errMsg = "";
            string statusCode = "0000";
            Status stas = new Status();
            OperatingChargesOper oc = new OperatingChargesOper();
            // The operation takes the raw request stream and has no out values, so unless it
            // throws, this method always reports 0000 with an empty message.
            oc.EditMarketSummaryData(stream);
            stas.errMsg = errMsg;
            stas.statusCode = statusCode;
            return stas;
        }

        #region 产销平台用户绩效指标对比
        public Results<DMAInfo> GetDMAData()
        {
            string errMsg = "";
            string statusCode = "0000";
            var results = new Results<DMAInfo>();
            results.getMe = new List<DMAInfo>();
            // Reads every partition of 汇中分区信息表 in the CityWeb database with no filter; each row
            // becomes a DMAInfo carrying its parent's ID and name.
            DataTable dtDMA = DataBaseHelper.ExecuteDataTable(@"SELECT [分区ID]
                            ,[分区名称]
                            ,[上级分区]
                            ,[上级分区ID]
                            FROM    [CityWeb].[dbo].[汇中分区信息表]", out errMsg);
            foreach (DataRow dr in dtDMA.Rows)
            {
                results.getMe.Add(new DMAInfo()
                {
                    id = dr["分区ID"].ToString(),
                    name = dr["分区名称"].ToString(),
                    pid = dr["上级分区ID"].ToString(),
                    pname = dr["上级分区"].ToString()
                });
            }
            // statusCode stays 0000 even when errMsg is set, so callers must inspect errMsg to
            // detect a query error.
            results.say.errMsg = errMsg;
            results.say.statusCode = statusCode;
            return results;
        }
        public Message GetPmuSum(string piIds, string searchMonth)
        {
            string errMsg = "";
            string statusCode = "0000";
            Results<JObject> results = new Results<JObject>();
            results.getMe = new List<JObject>();
            // Loads the whole 汇中月度平衡表 and filters it in memory rather than in SQL.
            DataTable dtPMU = DataBaseHelper.ExecuteDataTable(@"SELECT *
                         FROM [CityWeb].[dbo].[汇中月度平衡表]", out errMsg);
            string[] piIdArray = null;
            // piIds is a comma list: "3,7" gives two IDs, and a value without commas gives one.
            // Entries are not trimmed, so "3, 7" yields " 7", which matches no piId.
            if (piIds.IndexOf(",") >= 0)
            {
                piIdArray = piIds.Split(',');
            }
            else
            {
                piIdArray = new string[] { piIds };
            }
            foreach (DataRow dr in dtPMU.Rows)
            {
                JObject aobj = new JObject();
                // Both tests compare text. piId must equal one list entry, and the string form of
                // pmStatisticDate must equal searchMonth exactly, so searchMonth has to use the
                // format the column renders in.
                if (new List<string>(piIdArray).Contains(dr["piId"].ToString()) && dr["pmStatisticDate"].ToString() == searchMonth)
                {
                    foreach (DataColumn dc in dtPMU.Columns)
                    {
                        // Every column is copied as a string, and a cell whose text is literally
                        // NULL becomes an empty string.
                        aobj[dc.ColumnName] = dr[dc.ColumnName].ToString() == "NULL" ? "" : dr[dc.ColumnName].ToString();
                    }
                    results.getMe.Add(aobj);
                }
            }
            results.say.errMsg = errMsg;
            results.say.statusCode = statusCode;
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(results), "application/json; charset=utf-8");
        }
        #endregion

        /// <summary>
        /// 接口--每天凌晨，将超过两个小时的任务搁置
        /// </summary>
        /// <returns></returns>
        public string DelTaskOnTime()
        {
            // Delegates to the static PatrolOper and returns its text unchanged.
            return PatrolOper.DelTaskOnTime();
        }

        /// <summary>
        /// 接口--创建GIS工单编号
        /// </summary>
        /// <param name="bizInfo">工单信息列表</param>
        /// <returns></returns>
        public Status GenerateGisNumber(List<string> bizInfo)
        {
            string statusCode = "0000";
            string errMsg = "";
            Status returnValue = new Status();
            AccountOper ao = new AccountOper();
            // The GIS number work is done by the operation; its code and message are copied as
            // returned.
            ao.GenerateGisNumber(bizInfo, out statusCode, out errMsg);
            returnValue.statusCode = statusCode;
            returnValue.errMsg = errMsg;
            return returnValue;
        }
        /// <summary>
        /// 设备情况查询
        /// </summary>
        /// <param name="BizName"></param>
        /// <returns></returns>
        public Results<EquipModal> GetEquipmentList(string pageSize, string pageIndex, string bizName, string emType, string emInfo, string status)
        {
            Results<EquipModal> result = new Results<EquipModal>();
            string statusCode = "";
            string errMsg = "";
            Int32 pageS = 0;
            Int32 pageI = 0;
            Int32 totalCount = 0;
            // TryParse leaves 0 when the text is not a number, so empty or invalid paging values
            // reach the operation as 0.
            Int32.TryParse(pageIndex, out pageI);
            Int32.TryParse(pageSize, out pageS);
            AccountOper ao = new AccountOper();
            // The operation takes page size before page index. currentPageIndex echoes the parsed
            // index, not anything the operation computes.
            result.getMe = ao.GetEquipmentList(pageS, pageI, bizName, emType, emInfo, status, out totalCount, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.currentPageIndex = pageI;
            result.totalRcdNum = totalCount;
            return result;
        }
        /// <summary>
        /// 巡查任务查询
        /// </summary>
        /// <returns></returns>
        public Results<PatrolTaskModal> GetPatrolTaskList(string sTime, string eTime, string pageSize, string pageIndex, string waterStation, string equipType, string emInfo, string status, string executor)
        {
            Results<PatrolTaskModal> result = new Results<PatrolTaskModal>();
            string statusCode = "";
            string errMsg = "";
            Int32 pageS = 0;
            Int32 pageI = 0;
            Int32 totalCount = 0;
            Int32.TryParse(pageIndex, out pageI);
            Int32.TryParse(pageSize, out pageS);
            AccountOper ao = new AccountOper();
            // Same paging handling as GetEquipmentList, with the time range and filters forwarded
            // as given.
            result.getMe = ao.GetPatrolTaskList(sTime, eTime, pageS, pageI, waterStation, equipType, emInfo, status, executor, out totalCount, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.currentPageIndex = pageI;
            result.totalRcdNum = totalCount;
            return result;
        }

        /// <summary>
        /// 获取养护反馈的情况
        /// </summary>
        /// <param name="bizname">设备分类</param>
        /// <param name="id">任务设备点ID</param>
        /// <returns></returns>
        public string GetTaskFeedBack(string bizname, string id)
        {
            // Returns one of three things: an error string starting with errMsg:, the configured
            // column list when no feedback row exists yet, or name:value pairs from the stored
            // feedback row.
            string returnValue = "";
            // bizname is matched with a LIKE that looks for it anywhere in the field, and only the
            // first matching configuration row is used. That row gives the feedback table name in
            // 设备反馈表 and its comma-separated column list in 包含字段集.
            DataTable dt = DataBaseHelper.ExecuteDataTable("select * from 设备养护反馈配置表 where 反馈类型 like '%" + EscapeSql(bizname) + "%'");
            if (dt == null || dt.Rows.Count < 1)
            {
                return "errMsg:" + bizname + "未配置反馈项";
            }
            DataRow dr = dt.Rows[0];
            string tablename = DBTool.ToString(dr["设备反馈表"]);
            DataTable dt2 = DataBaseHelper.ExecuteDataTable("select * from " + tablename + " where 任务设备点ID = '" + EscapeSql(id) + "'");
            // With no feedback row for this 任务设备点ID, the bare column list goes back with its outer
            // commas trimmed: ,a,b, becomes a,b.
            if (dt2 == null || dt2.Rows.Count < 1)
            {
                returnValue = dr["包含字段集"].ToString();
                returnValue = returnValue.Trim(',');
                return returnValue;
            }
            string columns = dr["包含字段集"].ToString();
            DataRow dr2 = dt2.Rows[0];
            // Empty entries from leading, trailing or doubled commas are skipped. With columns
            // ,a,b, and values 1 and 2, the loop builds a:1;b:2; and the trim leaves a:1;b:2. A
            // listed column that is missing from the feedback table makes the DataRow indexer
            // throw.
            for (int i = 0; i < columns.Split(',').Length; i++)
            {
                if (columns.Split(',')[i] != "")
                {
                    string columnName = columns.Split(',')[i];
                    returnValue = returnValue + columnName + ":" + dr2[columnName].ToString() + ";";
                }
            }
            returnValue = returnValue.Trim(';');
            return returnValue;
        }

        public string GetPatrolSearchInfo()
        {
            // Builds a comma-joined list of prefix-person entries for this month's patrol teams,
            // followed by the two station inspectors when both are configured.
            List<string> department = new List<string>();
            List<string> searchtPerson = new List<string>();
            //获取班组人员
            var m = WorkFlowSupport.getDataDict("供水班组轮巡配置");
            // The node name is the month number followed by 月 with no padding, e.g. 5月. If the
            // dictionary has no node for the current month, list is null and the next NODEVALUE
            // access throws.
            DataDict list = m.Find(e => e.NODENAME == DateTime.Now.Month + "月");
            // The window runs from the first of this month to the first of next month, and both
            // bounds are strict in the query below.
            string firstTime = DateTime.Now.ToString("yyyy-MM") + "-01 00:00:00";
            string endTime = Convert.ToDateTime(firstTime).AddMonths(1).ToString("yyyy-MM") + "-01 00:00:00";
            for (int i = 0; i < list.NODEVALUE.Split(',').Length; i++)
            {
                // Each NODEVALUE entry is expected in the form prefix_department; an entry without
                // an underscore makes Split('_')[1] below throw.
                department.Add(list.NODEVALUE.Split(',')[i]);
            }
            DataTable dt_person = DataBaseHelper.ExecuteDataTable(@"select distinct department,userName FROM [dbo].[钉钉考勤排班表] 
                            where workDate > '" + firstTime + "' and workDate < '" + endTime + @"' group by department,userName");
            foreach (DataRow dr in dt_person.Rows)
            {
                for (int i = 0; i < department.Count; i++)
                {
                    // For an entry X_Y and a person Z scheduled in department Y, this produces
                    // X-Z. A department listed in several entries produces one line per entry.
                    if (dr["department"].ToString() == department[i].Split('_')[1])
                    {
                        searchtPerson.Add(department[i].Split('_')[0] + "-" + dr["userName"].ToString());
                    }
                }
            }
            //获取加压站，工业供水厂人员
            List<DataDict> list2 = WorkFlowSupport.getDataDict("设备巡查周期");
            // Both inspector nodes must exist; if either is missing, neither inspector is added.
            DataDict plcode = list2.Find(e => e.NODENAME == "加压站巡查人员");
            DataDict gycode = list2.Find(e => e.NODENAME == "工业供水厂巡查人员");
            if (plcode != null && gycode != null)
            {
                // NODEVALUE holds a 工号, and the name looked up for it is appended after the
                // station label.
                string gychname = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 名称 from flow_users where 工号 = '" + gycode.NODEVALUE + "'"));
                string plchname = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 名称 from flow_users where 工号 = '" + plcode.NODEVALUE + "'"));
                searchtPerson.Add("加压站-" + plchname);
                searchtPerson.Add("工业供水厂-" + gychname);
            }
            return string.Join(",", searchtPerson.ToArray());
        }
        public List<string> GetNotifice(string userId)
        {
            // Gathers pending requests for userId from three flows: handover, dispatch handover
            // and dispatch instruction. They are added in that order, and each group is sorted by
            // report time.
            List<string> notificeInfo = new List<string>();
            // A row qualifies when the user is the current handler (现状标志 = 1) at the 接班确认 node,
            // the event is 处理中 and not deleted, and it was reported within the last 15 minutes.
            // The time test adds 15 minutes to 上报时间 and compares the result with the server clock.
            DataTable dt = DataBaseHelper.ExecuteDataTable(@"select A.事件编号,A.上报人名称,A.上报时间,B.* from 事件工单表交接班 A join Landflowglob B on A.工单编号 = B.案件编号 
                        join flownode C on B.活动ID = C.活动ID 
                        where  (A.是否删除  is NULL or 是否删除 <> '1') and A.事件状态 = '处理中' and C.节点名称 = '接班确认'
                        and B.案件名称 = '交接班管理' and B.现状标志 = 1 and B.承办人ID = '" + EscapeSql(userId) + @"'
                        and DATEADD(mi,15,A.上报时间) > getdate() order by 上报时间");
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // The event number follows the last underscore, so a reader can split it off;
                    // the text before it names the reporter and the report time.
                    string info = dr["上报人名称"].ToString() + "在" + dr["上报时间"].ToString() + "向您发起了交接班申请_" + dr["事件编号"].ToString();
                    notificeInfo.Add(info);
                }
            }
            DataTable dt2 = DataBaseHelper.ExecuteDataTable(@"select A.事件编号,A.上报人名称,A.上报时间,B.* from 事件工单表调度交接班 A join Landflowglob B on A.工单编号 = B.案件编号 
                            join flownode C on B.活动ID = C.活动ID 
                            where  (A.是否删除  is NULL or 是否删除 <> '1') and A.事件状态 = '处理中' and C.节点名称 = '接班确认'
                            and B.案件名称 = '调度交接班管理' and B.现状标志 = 1 and B.承办人ID = '" + EscapeSql(userId) + @"' and DATEADD(mi,15,A.上报时间) > getdate() order by 上报时间");
            if (dt2 != null && dt2.Rows.Count > 0)
            {
                foreach (DataRow dr in dt2.Rows)
                {
                    string info = dr["上报人名称"].ToString() + "在" + dr["上报时间"].ToString() + "向您发起了调度交接班申请_" + dr["事件编号"].ToString();
                    notificeInfo.Add(info);
                }
            }
            // Dispatch instructions wait at the 指令反馈 node instead of 接班确认, and their message also
            // carries the instruction text.
            DataTable dt3 = DataBaseHelper.ExecuteDataTable(@"select A.事件编号,A.上报人名称,A.上报时间,A.调度指令内容,B.* from 事件工单表调度指令 A join Landflowglob B on A.工单编号 = B.案件编号 
                            join flownode C on B.活动ID = C.活动ID where  
                            (A.是否删除  is NULL or 是否删除 <> '1') and A.事件状态 = '处理中' and C.节点名称 = '指令反馈'
                            and B.案件名称 = '调度指令' and B.现状标志 = 1 and B.承办人ID = '" + EscapeSql(userId) + @"' and DATEADD(mi,15,A.上报时间) > getdate() order by 上报时间");
            if (dt3 != null && dt3.Rows.Count > 0)
            {
                foreach (DataRow dr in dt3.Rows)
                {
                    string info = dr["上报人名称"].ToString() + "在" + dr["上报时间"].ToString() + "向您发起了调度指令--" + dr["调度指令内容"].ToString() + "_" + dr["事件编号"].ToString();
                    notificeInfo.Add(info);
                }
            }
            return notificeInfo;
        }

        public Status SendReportForm(string configName)
        {
            Status returnValue = new Status();
            string statusCode = "";
            string errMsg = "";
            NailDockingOper nd = new NailDockingOper();
            // An exception from the operation becomes errMsg. statusCode keeps whatever the
            // operation assigned before throwing, which is the empty starting value if it assigned
            // nothing.
            try
            {
                nd.SendReportForm(configName, out statusCode, out errMsg);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            returnValue.statusCode = statusCode;
            returnValue.errMsg = errMsg;
            // Success or failure is logged from errMsg alone, so an operation that returns a blank
            // message is logged as a success whatever its status code.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                AppUtil.WriteLog("钉钉日报推送失败：" + errMsg);
            }
            else
            {
                AppUtil.WriteLog("钉钉日报推送成功");
            }
            return returnValue;
        }

        #region 钉钉每天抄表相关接口

        /// <summary>
        /// 根据分区取每月应抄、实抄
        /// </summary>
        /// <returns></returns>
        public Message GetMeterReadDataByArea(string startTime, string endTime)
        {
            // Returns one object per month, each with a data array of region, shouldRead and
            // actualRead strings from WaterReadInfo. The month bucketing and the -1001 check work
            // as in GetMarketSummaryData.
            JObject jobj = new JObject();
            JArray jarr = new JArray();
            string errMsg = "";
            DateTime? dtStart = Convert.ToDateTime(startTime);
            DateTime? dtEnd = string.IsNullOrEmpty(endTime) ? DateTime.Now : Convert.ToDateTime(endTime);
            if (dtEnd < dtStart)
            {
                jobj["success"] = false;
                jobj["statusCode"] = "-1001";
                jobj["errMsg"] = "传入时间不正确！";
                jobj["data"] = jarr;
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(jobj), "application/json; charset=utf-8");
            }
            while (dtStart <= dtEnd)
            {
                JObject jobjDate = new JObject();
                jobjDate["date"] = dtStart.Value.ToString("yyyy-MM");
                jarr.Add(jobjDate);
                dtStart = dtStart.Value.AddMonths(1);
            }

            // Both bounds are day 01 of their month in yyyy-MM-01 form. The selected date is
            // reduced to yyyy-MM so it matches the bucket keys.
            var dtSource = DataBaseHelper.ExecuteDataTable(
                @"SELECT 分区 region,应抄 shouldRead,实抄 actualRead,convert(varchar(7),convert(datetime,日期),120) date 
                            FROM [WaterReadInfo]
                            where 日期 >= '" + Convert.ToDateTime(startTime).ToString("yyyy-MM-01") + "' and 日期 <= '" + dtEnd.Value.ToString("yyyy-MM-01") + "'"
                                , out errMsg);
            foreach (JObject jd in jarr)
            {
                // A month with no rows still appears, with an empty data array.
                var rows = dtSource.Select(string.Format("date = '{0}'", jd["date"]));
                JArray jarr2 = new JArray();
                foreach (DataRow dr in rows)
                {
                    JObject jobj2 = new JObject();
                    jobj2["shouldRead"] = dr["shouldRead"].ToString();
                    jobj2["actualRead"] = dr["actualRead"].ToString();
                    jobj2["region"] = dr["region"].ToString();
                    jarr2.Add(jobj2);
                }
                jd["data"] = jarr2;
            }
            jobj["data"] = jarr;
            jobj["success"] = true;
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(jobj), "application/json; charset=utf-8");
        }

        /// <summary>
        /// 录入数据接口
        /// </summary>
        /// <returns></returns>
        public Status MeterReadingEntry(string date, Stream stream)
        {
            // Replaces all WaterReadInfo rows for date with the posted list in one pass: it parses
            // the form body and fills an in-memory table. It then deletes the old rows and bulk
            // inserts the new ones through a table-valued parameter. statusCode is never set and
            // stays empty on every path, so only errMsg tells success from failure.
            Status returnValue = new Status();
            string statusCode = "";
            string errMsg = "";
            try
            {
                // The body is read with the platform default encoding and parsed as URL-encoded
                // form data; its dataSource field must hold a JSON array of MeterReadingData.
                using (StreamReader sr = new StreamReader(stream, System.Text.Encoding.Default))
                {
                    var request = sr.ReadToEnd();
                    NameValueCollection data = HttpUtility.ParseQueryString(request);

                    // Columns are added in the same order as the BulkUdt type created below,
                    // because the insert selects * from the parameter and matches columns by
                    // position.
                    var dt = new DataTable("temporary");
                    var dc1 = new DataColumn("分区", typeof(string));
                    var dc2 = new DataColumn("应抄", typeof(int));
                    var dc3 = new DataColumn("实抄", typeof(int));
                    var dc4 = new DataColumn("日期", typeof(string));
                    dt.Columns.Add(dc1);
                    dt.Columns.Add(dc2);
                    dt.Columns.Add(dc3);
                    dt.Columns.Add(dc4);
                    var ma = Newtonsoft.Json.JsonConvert.DeserializeObject<List<MeterReadingData>>(data["dataSource"]);
                    foreach (var m in ma)
                    {
                        var dr = dt.NewRow();
                        dr["分区"] = m.region;
                        dr["应抄"] = m.shouldRead;
                        dr["实抄"] = m.actualRead;
                        // Every row is stamped with the date argument, the same value the delete
                        // below uses, so resubmitting for that date replaces the rows rather than
                        // adding to them.
                        dr["日期"] = date;
                        dt.Rows.Add(dr);
                    }
                    try
                    {
                        using (SqlConnection sqlConn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                        {
                            sqlConn.Open();//数据库表的建立
                            using (SqlCommand cmd = sqlConn.CreateCommand())
                            {//列字段,没写那个主键字段
                                // The table type is dropped if present and recreated on each call,
                                // so its shape always matches the DataTable built above.
                                cmd.CommandText =
@"if exists(select * from sys.types where name = 'BulkUdt') drop Type BulkUdt
                                                CREATE TYPE BulkUdt AS TABLE (                                                    	                                               
                                                [分区] [varchar](50) NULL,
                                                [应抄] int NULL,
                                                [实抄] int NULL,
                                                [日期] [varchar](50) NULL
                                                )";
                                cmd.ExecuteNonQuery();
                                // The old rows are removed before the insert. The delete is
                                // parameterized, and a null date becomes an empty string.
                                string sql = "delete from WaterReadInfo where 日期 = @date";
                                cmd.CommandText = sql;
                                cmd.Parameters.AddWithValue("@date", date ?? "");
                                cmd.ExecuteNonQuery();
                                // Clearing the parameters lets the reused command carry only the
                                // table parameter for the insert.
                                cmd.Parameters.Clear();
                                cmd.CommandText =
@"insert into WaterReadInfo
                                        select * from @NewBulkTestTvp";
                                SqlParameter param = cmd.Parameters.AddWithValue("@NewBulkTestTvp", dt);//表名和dt必须都写在这个地方
                                // Structured together with TypeName makes the client send the
                                // DataTable as a dbo.BulkUdt table-valued parameter, so the type
                                // must already exist when this runs.
                                param.SqlDbType = SqlDbType.Structured;
                                param.TypeName = "dbo.BulkUdt";
                                cmd.ExecuteNonQuery();
                                // The type is dropped again once the insert has finished. An
                                // exception before this line leaves the type in place until the
                                // next call drops and recreates it.
                                cmd.CommandText = "drop Type BulkUdt";
                                cmd.ExecuteNonQuery();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Database errors return here with the exception message, while body
                        // parsing and JSON errors reach the outer catch instead.
                        returnValue.statusCode = statusCode;
                        returnValue.errMsg = ex.Message;
                        return returnValue;
                    }
                }
                returnValue.statusCode = statusCode;
                returnValue.errMsg = errMsg;
                return returnValue;
            }
            catch (Exception ex)
            {

                returnValue.statusCode = statusCode;
                returnValue.errMsg = ex.Message;
                return returnValue;
            }
        }


        #endregion

        /// <summary>
        /// 接口--非巡查班组，工业供水厂，加压站等组织的的定时任务
        /// </summary>
        /// <returns></returns>
        public Status CreatNoPeoplePatrolTask( )
        {

            // Delegates to the static PatrolOper; unlike CreatPatrolTask, it passes no BC.
            return PatrolOper.CreatNoPeoplePatrolTask();
        }

    }
}
