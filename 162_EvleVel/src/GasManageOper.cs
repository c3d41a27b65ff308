/*
 * Reads and writes daily gas-volume rows in 气量管理信息表 and maps each DataRow to a GasInfoModel. Each
 * model's SetStartTime and SetEndTime describe an 8:00-to-8:00 window that starts on the row's
 * 指定时间 day. The list methods build a SQL string, take a count with GetRecordCount where needed,
 * run the query with ExecuteDataTable and copy the columns field by field; on failure they return
 * null with statusCode "1004". ReportGasInfo and ReportVerifyGasInfo write with MERGE statements,
 * keyed on day plus department and on ID respectively, and ReportChangeGasInfo updates a row by
 * ID; each returns 1 only when exactly one row is affected, else 0 with "1001". The static method
 * at the end recomputes each sensor's daily usage in 传感器日气量表 as the difference between two
 * consecutive daily cumulative readings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;
using Newtonsoft.Json;
using System.Data;
using DBTool = CityServer.Lawer.DBTool;

namespace EvleVel
{
    public partial class GasManageOper
    {
        #region 气量管理
        /// <summary>
        /// 获取上报气量列表
        /// </summary>
        /// <param name="pageSize">每页数量</param>
        /// <param name="pageNum">页码</param>
        /// <param name="statusCode">返回状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <param name="userName">登录用户名</param>
        /// <param name="department">所属部门</param>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">终止日期</param>
        /// <returns>上报气量列表</returns>
        public List<GasInfoModel> GetGasReportListWithPaging(int pageSize, int pageNum, string sortFields, string direction, string userName, string userId, string department, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 3;
            statusCode = "0000";
            errMsg = "";
            List<GasInfoModel> ret_rj = new List<GasInfoModel>();

            // The IN list fixes which departments can appear. It must name the same six companies
            // as strDepatments below, or the filler step will add rows for companies the query can
            // never return.
            string sql = @"select * from dbo.气量管理信息表 where 1=1  and 上报部门 in ('燃气公司','柯桥公司','昆仑公司','永盛公司','鸿大公司','旗滨公司')";
          
            // Only dateFrom narrows the rows, and it is matched exactly against 指定时间, so the
            // result is the rows of a single day; dateTo is only passed on to defaultValue.
            sql += string.Format(" and 指定时间 = '{0}'", EscapeSql(dateFrom));
            // This array drives the filler loop below, and its order is the order in which missing
            // companies are appended.
            string[] strDepatments = { "燃气公司", "柯桥公司", "昆仑公司", "永盛公司", "鸿大公司", "旗滨公司" };
            var rjList = new List<string>();
            // Failure is detected by either a null table or a non-empty errMsg, so both outputs of
            // this call are checked together below.
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            if (dt == null || errMsg != "")
            {
                // The error path returns null rather than an empty list, so callers must check
                // statusCode "1004" before using the result.
                statusCode = "1004";
                errMsg = "EX1004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            foreach (DataRow dr in dt.Rows)
            {
                GasInfoModel model = new GasInfoModel();
                model.ID = DBTool.ToInt(dr["ID"]);
                // 指定时间 is reduced to a yyyy-MM-dd string here and parsed back on the next line, so
                // any time-of-day part stored in the column is dropped. With no try block, a value
                // that Convert.ToDateTime cannot parse raises an exception out of the method.
                model.SetTime = DBTool.ToDateString(dr["指定时间"], "yyyy-MM-dd");
                DateTime SetTimeTemp = Convert.ToDateTime(model.SetTime);
                // For a row dated day D, SetStartTime becomes "D 8:00:00" and SetEndTime becomes
                // "D+1 8:00:00". The hour is written unpadded as 8, not 08.
                model.SetStartTime = SetTimeTemp.ToString("yyyy-MM-dd") + " 8:00:00";
                model.SetEndTime = SetTimeTemp.AddDays(1).ToString("yyyy-MM-dd") + " 8:00:00";
                model.ReportGas = DBTool.ToFloat(dr["上报气量"]);
                model.ReportChangeGas = DBTool.ToFloat(dr["上报变更气量"]);
                model.ReportVerifyGas = DBTool.ToFloat(dr["上报审批气量"]);
                model.WeekPredictGas = DBTool.ToFloat(dr["周预测气量"]);
                model.WeekPredictVerifyGas = DBTool.ToFloat(dr["周预测审批气量"]);
                model.MonthPredictGas = DBTool.ToFloat(dr["月预测气量"]);
                model.MonthPredictVerifyGas = DBTool.ToFloat(dr["周预测审批气量"]);
                model.ReportMan = DBTool.ToString(dr["上报人"]);
                model.ReportDeparment = DBTool.ToString(dr["上报部门"]);
                model.PredictMan = DBTool.ToString(dr["预测人"]);
                model.VerifyReportMan = DBTool.ToString(dr["审批上报人"]);
                model.VerifyDepartment = DBTool.ToString(dr["审批部门"]);
                model.VerifyPredictMan = DBTool.ToString(dr["审批预测人"]);
                model.UseGas = DBTool.ToFloat(dr["实际用气量"]);
                // An empty approval state is shown as 未审批. The stored value is passed through
                // unchanged otherwise, and 已审批 is the value that the prediction filters compare
                // against.
                model.ReportVerifyState = DBTool.ToString(dr["上报审批状态"]) == "" ? "未审批" : DBTool.ToString(dr["上报审批状态"]);
                model.PredictVerifyState = DBTool.ToString(dr["预测审批状态"]) == "" ? "未审批" : DBTool.ToString(dr["预测审批状态"]);
                model.ReportRemark = DBTool.ToString(dr["上报气量备注"]);



                rjList.Add(model.ReportDeparment);


                ret_rj.Add(model);
            }


            // Find only tests whether at least one row already exists for a company. Duplicate
            // rows returned by the database are kept, and every company with no row gets exactly
            // one filler appended after all the database rows. For example, if rows come back only
            // for 燃气公司 and 昆仑公司, four fillers are appended, in the order 柯桥公司, 永盛公司, 鸿大公司, 旗滨公司.
            foreach (var company in strDepatments)
            {
                var existing = ret_rj.Find(item => item.ReportDeparment == company);
                if (existing == null)
                {
                    // 增加默认的
                    ret_rj.Add(defaultValue(company, dateFrom, dateTo, new GasInfoModel()));

                }

            }

            // Both outputs are set again because ExecuteDataTable wrote its own value into errMsg.
            statusCode = "0000";
            errMsg = "";


            return ret_rj;
        }

        /// <summary>
        /// Fills the passed item in place and returns the same instance, so the caller gets a
        /// zeroed row for companyName with both approval states set to 未审批. ID and SetTime are not
        /// assigned and keep whatever the item already held. The 8:00 window is taken from dateFrom
        /// the same way the list mapping takes it from 指定时间.
        /// </summary>
        public GasInfoModel defaultValue(string companyName, string dateFrom, string dateTo, GasInfoModel item)
        {
            // Convert.ToDateTime throws on text it cannot parse, including an empty string, so
            // dateFrom must be a valid date when a filler is needed.
            DateTime SetTimeTemp = Convert.ToDateTime(dateFrom);
            item.SetStartTime = SetTimeTemp.ToString("yyyy-MM-dd") + " 8:00:00";
            item.SetEndTime = SetTimeTemp.AddDays(1).ToString("yyyy-MM-dd") + " 8:00:00";
            item.ReportGas = 0;
            item.ReportChangeGas = 0;
            item.ReportVerifyGas =  0;
            item.WeekPredictGas = 0;
            item.WeekPredictVerifyGas = 0;
            item.MonthPredictGas = 0;
            item.MonthPredictVerifyGas =  0;
            item.ReportMan = "";
            item.ReportDeparment = companyName;
            item.PredictMan = "";
            item.VerifyReportMan = "";
            item.VerifyDepartment = "";
            item.VerifyPredictMan = "";
            item.UseGas = 0;
            item.ReportVerifyState = "未审批";
            item.PredictVerifyState = "未审批";
            item.ReportRemark = "";
            return item;
        }


        /// <summary>
        /// 获取上报气量列表
        /// </summary>
        /// <param name="userName">登录用户名</param>
        /// <param name="department">所属部门</param>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">终止日期</param>
        /// <param name="totalNum">数据总数</param>
        /// <param name="statusCode">返回状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>上报气量列表</returns>
        public List<GasInfoModel> GetGasReportListNoPaging(string userName, string department, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<GasInfoModel> retList = new List<GasInfoModel>();

            // Only rows that have a reported volume (上报气量 not null) are returned.
            string sql = @"select * from dbo.气量管理信息表 where 1=1 and 上报气量 is not null";

            if (!string.IsNullOrWhiteSpace(department))
            {
                sql += string.Format(" and 上报部门 = '{0}'", EscapeSql(department));
            }
            // The date filter applies only when both bounds are given. A bound that TryParse
            // rejects silently becomes DateTime.MinValue instead of causing an error.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dateFromTime;
                DateTime dateToTime;
                DateTime.TryParse(dateFrom, out dateFromTime);
                DateTime.TryParse(dateTo, out dateToTime);
                // The upper bound moves one day ahead and the lower bound is exclusive. For
                // dateFrom D1 and dateTo D3, the filter is 指定时间 > D1 00:00:00 and 指定时间 <= D4
                // 00:00:00.
                dateToTime = dateToTime.AddDays(1);

                // DateTime.ToString() with no format produces text in the current culture's
                // format, and the database has to be able to compare that text with 指定时间.
                sql += string.Format(" and 指定时间 > '{0}' and 指定时间 <= '{1}'", dateFromTime.ToString(), dateToTime.ToString());
            }

            sql += " order by 指定时间 desc";

            // The count is a separate call made before the data query, and its errMsg is
            // overwritten by that query, so only the data query's failure reaches the check below.
            totalNum = Robot.DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);

            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            foreach (DataRow dr in dt.Rows)
            {
                GasInfoModel model = new GasInfoModel();
                model.ID = DBTool.ToInt(dr["ID"]);
                model.SetTime = DBTool.ToDateString(dr["指定时间"], "yyyy-MM-dd");
                DateTime SetTimeTemp = Convert.ToDateTime(model.SetTime);
                model.SetStartTime = SetTimeTemp.ToString("yyyy-MM-dd") + " 8:00:00";
                model.SetEndTime = SetTimeTemp.AddDays(1).ToString("yyyy-MM-dd") + " 8:00:00";
                // Only the reported, changed and approved volumes are read here. The weekly and
                // monthly prediction fields stay at the model's defaults.
                model.ReportGas = DBTool.ToFloat(dr["上报气量"]);
                model.ReportChangeGas = DBTool.ToFloat(dr["上报变更气量"]);
                model.ReportVerifyGas = DBTool.ToFloat(dr["上报审批气量"]);
                model.ReportMan = DBTool.ToString(dr["上报人"]);
                model.ReportDeparment = DBTool.ToString(dr["上报部门"]);
                model.PredictMan = DBTool.ToString(dr["预测人"]);
                model.VerifyReportMan = DBTool.ToString(dr["审批上报人"]);
                model.VerifyDepartment = DBTool.ToString(dr["审批部门"]);
                model.VerifyPredictMan = DBTool.ToString(dr["审批预测人"]);
                model.UseGas = DBTool.ToFloat(dr["实际用气量"]);
                model.ReportVerifyState = DBTool.ToString(dr["上报审批状态"]) == "" ? "未审批" : DBTool.ToString(dr["上报审批状态"]);
                model.PredictVerifyState = DBTool.ToString(dr["预测审批状态"]) == "" ? "未审批" : DBTool.ToString(dr["预测审批状态"]);
                model.ReportRemark = DBTool.ToString(dr["上报气量备注"]);

                retList.Add(model);
            }

            statusCode = "0000";
            errMsg = "";
            return retList;
        }


        /// <summary>
        /// 获取上报气量列表(获取某一段时间内的数据)
        /// </summary>
        /// <param name="userName">登录用户名</param>
        /// <param name="department">所属部门</param>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">终止日期</param>
        /// <param name="totalNum">数据总数</param>
        /// <param name="statusCode">返回状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>上报气量列表</returns>
        public List<GasInfoModel> GetDayGasReportListWithNoPaging(string userName, string department, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<GasInfoModel> retList = new List<GasInfoModel>();

            DateTime dateFromTime;
            DateTime dateToTime;
            // Both bounds are parsed unconditionally, so a missing or unparseable bound becomes
            // DateTime.MinValue and still takes part in the filter.
            DateTime.TryParse(dateFrom, out dateFromTime);
            DateTime.TryParse(dateTo, out dateToTime);

            string sql = @"select * from dbo.气量管理信息表 where 1=1 ";

            if (!string.IsNullOrWhiteSpace(department))
            {
                sql += string.Format(" and 上报部门 = '{0}'", EscapeSql(department));
            }

            // Both ends are inclusive and compared as yyyy-MM-dd text. For D1 to D3, the filter is
            // 指定时间 >= D1 and 指定时间 <= D3, and this method does not add a day to the upper bound.
            sql += string.Format(" and 指定时间 >='{0}' and 指定时间 <='{1}'", dateFromTime.ToString("yyyy-MM-dd"), dateToTime.ToString("yyyy-MM-dd"));


            // Rows come back oldest first, unlike the other list methods, which sort by 指定时间
            // descending.
            sql += " order by 指定时间 asc";

            totalNum = Robot.DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);

            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            foreach (DataRow dr in dt.Rows)
            {
                GasInfoModel model = new GasInfoModel();
                model.ID = DBTool.ToInt(dr["ID"]);
                model.SetTime = DBTool.ToDateString(dr["指定时间"], "yyyy-MM-dd");
                DateTime SetTimeTemp = Convert.ToDateTime(model.SetTime);
                model.SetStartTime = SetTimeTemp.ToString("yyyy-MM-dd") + " 8:00:00";
                model.SetEndTime = SetTimeTemp.AddDays(1).ToString("yyyy-MM-dd") + " 8:00:00";
                // An empty 上报气量 or 上报变更气量 is mapped to 0 before ToFloat is reached. The other
                // numeric columns go straight to ToFloat.
                model.ReportGas = DBTool.ToString(dr["上报气量"]) == "" ? 0 : DBTool.ToFloat(dr["上报气量"]);
                model.ReportChangeGas = DBTool.ToString(dr["上报变更气量"]) == "" ? 0 : DBTool.ToFloat(dr["上报变更气量"]);
                model.ReportVerifyGas = DBTool.ToFloat(dr["上报审批气量"]);
                model.WeekPredictGas = DBTool.ToFloat(dr["周预测气量"]);
                model.WeekPredictVerifyGas = DBTool.ToFloat(dr["周预测审批气量"]);
                model.MonthPredictGas = DBTool.ToFloat(dr["月预测气量"]);
                model.MonthPredictVerifyGas = DBTool.ToFloat(dr["月预测审批气量"]);
                model.ReportMan = DBTool.ToString(dr["上报人"]);
                model.ReportDeparment = DBTool.ToString(dr["上报部门"]);
                model.PredictMan = DBTool.ToString(dr["预测人"]);
                model.VerifyReportMan = DBTool.ToString(dr["审批上报人"]);
                model.VerifyDepartment = DBTool.ToString(dr["审批部门"]);
                model.VerifyPredictMan = DBTool.ToString(dr["审批预测人"]);
                model.UseGas = DBTool.ToFloat(dr["实际用气量"]);
                model.ReportVerifyState = DBTool.ToString(dr["上报审批状态"]) == "" ? "未审批" : DBTool.ToString(dr["上报审批状态"]);
                model.PredictVerifyState = DBTool.ToString(dr["预测审批状态"]) == "" ? "未审批" : DBTool.ToString(dr["预测审批状态"]);
                model.ReportRemark = DBTool.ToString(dr["上报气量备注"]);
                // ReportTime is filled only by this method, with both date and time of day.
                model.ReportTime = DBTool.ToDateString(dr["上报时间"], "yyyy-MM-dd HH:mm:ss");

                retList.Add(model);
            }

            // On success, statusCode is still "0000" and errMsg still holds the empty value that
            // passed the check above.
            return retList;

        }


        /// <summary>
        /// 上报气量
        /// </summary>
        /// <param name="item">添加数据对象</param>
        /// <param name="statusCode">返回状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>返回码：1成功，0失败</returns>
        public int ReportGasInfo(GasInfoModel item, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            // The report time comes from the server clock at the moment of the call and is written
            // to 上报时间 on both the update and the insert branch.
            string reportTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            string strSetTime = item.SetTime;
            DateTime dtTime;
            DateTime.TryParse(strSetTime, out dtTime);

            string recordSql = "select ID from sxttpipe.dbo.气量管理信息表 where 指定时间='" + dtTime.ToString("yyyy-MM-dd") + "'and 上报部门='" + EscapeSql(item.ReportDeparment) + "' and 上报气量 is not null";
            object isExist = Robot.DatabaseHelper.Instance.ExecuteScalar(recordSql, out errMsg);

            int hour = DateTime.Now.Hour;

            // The MERGE keeps one row per (指定时间, 上报部门). A matching row has its reporter, approval
            // state, volume, remark and time overwritten; otherwise a new row is inserted.
            // item.SetTime is spliced in as given, while ReportGas goes in unquoted, using its
            // default numeric text.
            string sql = string.Format(@"merge into dbo.气量管理信息表 t
                        using 
                        (
                            select '{0}' 指定时间,'{1}' 上报部门,'{2}' 上报人,'{3}' 上报审批状态,{4} 上报气量,'{5}' 上报气量备注
                        ) s on t.指定时间 = s.指定时间 and t.上报部门 = s.上报部门
                        when matched then
                            update set t.指定时间 = s.指定时间,t.上报部门 = s.上报部门,t.上报人 = s.上报人,t.上报审批状态 = s.上报审批状态,t.上报气量 = s.上报气量,t.上报气量备注 = s.上报气量备注,t.上报时间 = '{6}'
                        when not matched then
                            insert (指定时间,上报部门,上报人,上报审批状态,上报气量,上报气量备注,上报时间) values (s.指定时间,s.上报部门,s.上报人,s.上报审批状态,s.上报气量,s.上报气量备注,'{6}');"
        , EscapeSql(item.SetTime), EscapeSql(item.ReportDeparment), EscapeSql(item.ReportMan), EscapeSql(item.ReportVerifyState), item.ReportGas, EscapeSql(item.ReportRemark), reportTime);
            int ret = Robot.DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);

            // The call succeeds only when exactly one row is affected, which is what either MERGE
            // branch produces for a single source row.
            if (ret != 1 || errMsg != "")
            {
                statusCode = "1001";
                errMsg = "EX1001：上报计划气量失败";
                return 0;
            }

            return 1;
        }

        /// <summary>
        /// 上报变更气量
        /// </summary>
        /// <param name="id">气量申报ID</param>
        /// <param name="changeGas">变更气量</param>
        /// <param name="statusCode">返回状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>返回码：1成功，0失败</returns>
        public int ReportChangeGasInfo(string id, string changeGas, string Remark, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            // The target row is chosen only by ID. An ID that matches no row affects 0 rows and is
            // reported as failure 1001, and nothing new is inserted.
            string sql = string.Format(@"update 气量管理信息表 set 上报变更气量 = '{0}',上报气量备注='{1}' where ID = '{2}'", EscapeSql(changeGas), EscapeSql(Remark), EscapeSql(id));
            int ret = Robot.DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);

            if (ret != 1 || errMsg != "")
            {
                statusCode = "1001";
                errMsg = "EX1001：上报变更气量失败";
                return 0;
            }

            return 1;
        }

        /// <summary>
        /// 上报审批气量
        /// </summary>
        /// <param name="id">气量申报ID</param>
        /// <param name="verifyGas">审批气量</param>
        /// <param name="verifyMan">审批上报人</param>
        /// <param name="department">审批部门</param>
        /// <param name="statusCode">返回状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>返回码：1成功，0失败</returns>
        public int ReportVerifyGasInfo(string id, string verifyGas, string verifyMan, string department, GasInfoModel model, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            DateTime dateTemp;
            // SetStartTime has the form "D 8:00:00", so parsing it and keeping yyyy-MM-dd gives
            // back day D for 指定时间 on the insert branch.
            DateTime.TryParse(model.SetStartTime, out dateTemp);
            string setTimeTemp = dateTemp.ToString("yyyy-MM-dd");

            int idValue;
            // A non-numeric id leaves idValue at 0, so the MERGE matches nothing unless a row has
            // ID 0, and it takes the insert branch.
            int.TryParse(id, out idValue);

            // When a row with this ID exists, only the approval fields are written and 上报审批状态
            // becomes 已审批. Otherwise a new row is created from the model's day, volume, reporter
            // and department, already approved. This lets a filler row from defaultValue be stored
            // and approved in one statement, provided its ID matches nothing. The model's
            // ReportGas is written inside quotes here.
            string sql = string.Format(@"merge into dbo.气量管理信息表 t
                        using 
                        (
                            select {0} ID,'{1}' 上报审批气量,'{2}' 审批上报人,'{3}' 审批部门
                        ) s on t.ID = s.ID 
                        when matched then
                            update set t.上报审批气量 = s.上报审批气量,t.审批上报人 = s.审批上报人,t.审批部门 = s.审批部门,t.上报审批状态='已审批'
                        when not matched then
                            insert (指定时间,上报气量,上报人,上报部门,审批上报人,审批部门,上报审批气量,上报审批状态) values ('{4}','{5}','{6}','{7}','{2}','{3}','{1}','已审批');", idValue, EscapeSql(verifyGas), EscapeSql(verifyMan), EscapeSql(department), setTimeTemp, model.ReportGas, EscapeSql(model.ReportMan), EscapeSql(model.ReportDeparment));

            int ret = Robot.DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);

            // The same single-row rule as ReportGasInfo applies: only one affected row counts as
            // success.
            if (ret != 1 || errMsg != "")
            {
                statusCode = "1001";
                errMsg = "EX1001：上报审批气量失败";
                return 0;
            }

            return 1;
        }

        #endregion 气量管理


        #region 气量预测
        /// <summary>
        /// 获取气量预测列表
        /// </summary>
        /// <param name="totalNum">返回数量总数</param>
        /// <param name="statusCode">返回状态码</param>
        /// <param name="errMsg">返回错误信息</param>
        /// <param name="userName">用户名</param>
        /// <param name="department">部门</param>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">终止日期</param>
        /// <param name="verifyState">审批状态</param>
        /// <returns></returns>
        public List<GasInfoModel> GetGasPredictListWithPaging(int pageSize, int pageNum, string sortFields, string direction, string userName, string department, string dateFrom, string dateTo, string verifyState, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<GasInfoModel> retList = new List<GasInfoModel>();

            // Only rows with a non-null 预测气量 are listed, although that column itself is not copied
            // into the model.
            string sql = @"select * from dbo.气量管理信息表 where 1=1 and 预测气量 is not null";

            if (!string.IsNullOrWhiteSpace(department))
            {
                sql += string.Format(" and 上报部门 = '{0}'", EscapeSql(department));
            }
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dateFromTime;
                DateTime dateToTime;
                DateTime.TryParse(dateFrom, out dateFromTime);
                DateTime.TryParse(dateTo, out dateToTime);
                dateToTime = dateToTime.AddDays(1);

                sql += string.Format(" and 指定时间 > '{0}' and 指定时间 <= '{1}'", dateFromTime.ToString(), dateToTime.ToString());
            }
            // A verifyState of exactly 已审批 selects approved predictions. Any other non-blank value
            // selects rows whose 预测审批状态 is not 已审批. Under SQL comparison rules, a NULL 预测审批状态
            // satisfies neither branch, although the mapping shows empty states as 未审批.
            if (!string.IsNullOrWhiteSpace(verifyState))
            {
                if (verifyState == "已审批")
                {
                    sql += " and 预测审批状态 = '已审批'";
                }
                else
                {
                    sql += " and 预测审批状态 <> '已审批'";
                }
            }

            // The count runs before the query is wrapped for paging, so totalNum is the full
            // filtered total and not the size of one page.
            totalNum = Robot.DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);

            // Paging is applied only when pageSize, pageNum and sortFields are all usable.
            // Otherwise every matching row is returned with no ORDER BY.
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // For pageSize 20 and pageNum 3, startIndex is 20*2+1 = 41 and endNum is 20*3+1 =
                // 61; both are handed to GetPagedQuerySql2.
                int startIndex = pageSize * (pageNum - 1) + 1;
                int endNum = pageSize * pageNum + 1;

                // The descending flag is true only when direction is exactly "desc".
                sql = Robot.DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startIndex, endNum, direction == "desc");
            }

            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            foreach (DataRow dr in dt.Rows)
            {
                GasInfoModel model = new GasInfoModel();
                model.ID = DBTool.ToInt(dr["ID"]);
                model.SetTime = DBTool.ToDateString(dr["指定时间"], "yyyy-MM-dd");
                DateTime SetTimeTemp = Convert.ToDateTime(model.SetTime);
                model.SetStartTime = SetTimeTemp.ToString("yyyy-MM-dd") + " 8:00:00";
                model.SetEndTime = SetTimeTemp.AddDays(1).ToString("yyyy-MM-dd") + " 8:00:00";
                model.ReportGas = DBTool.ToFloat(dr["上报气量"]);
                model.ReportChangeGas = DBTool.ToFloat(dr["上报变更气量"]);
                model.ReportVerifyGas = DBTool.ToFloat(dr["上报审批气量"]);
                model.WeekPredictGas = DBTool.ToFloat(dr["周预测气量"]);
                model.WeekPredictVerifyGas = DBTool.ToFloat(dr["周预测审批气量"]);
                model.MonthPredictGas = DBTool.ToFloat(dr["月预测气量"]);
                model.MonthPredictVerifyGas = DBTool.ToFloat(dr["月预测审批气量"]);
                model.ReportMan = DBTool.ToString(dr["上报人"]);
                model.ReportDeparment = DBTool.ToString(dr["上报部门"]);
                model.PredictMan = DBTool.ToString(dr["预测人"]);
                model.VerifyReportMan = DBTool.ToString(dr["审批上报人"]);
                model.VerifyPredictMan = DBTool.ToString(dr["审批预测人"]);
                model.VerifyDepartment = DBTool.ToString(dr["审批部门"]);
                model.UseGas = DBTool.ToFloat(dr["实际用气量"]);
                model.ReportVerifyState = DBTool.ToString(dr["上报审批状态"]) == "" ? "未审批" : DBTool.ToString(dr["上报审批状态"]);
                model.PredictVerifyState = DBTool.ToString(dr["预测审批状态"]) == "" ? "未审批" : DBTool.ToString(dr["预测审批状态"]);
                model.ReportRemark = DBTool.ToString(dr["上报气量备注"]);

                retList.Add(model);
            }

            statusCode = "0000";
            errMsg = "";
            return retList;
        }

        /// <summary>
        /// 获取气量预测列表
        /// </summary>
        /// <param name="totalNum">返回数量总数</param>
        /// <param name="statusCode">返回状态码</param>
        /// <param name="errMsg">返回错误信息</param>
        /// <param name="userName">用户名</param>
        /// <param name="department">部门</param>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">终止日期</param>
        /// <param name="verifyState">审批状态</param>
        /// <returns></returns>
        public List<GasInfoModel> GetGasPredictListNoPaging(string userName, string department, string dateFrom, string dateTo, string verifyState, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<GasInfoModel> retList = new List<GasInfoModel>();

            // This method uses the same filters as the paged version but always returns every
            // match, sorted by 指定时间 descending.
            string sql = @"select * from dbo.气量管理信息表 where 1=1 and 预测气量 is not null";

            if (!string.IsNullOrWhiteSpace(department))
            {
                sql += string.Format(" and 上报部门 = '{0}'", EscapeSql(department));
            }
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dateFromTime;
                DateTime dateToTime;
                DateTime.TryParse(dateFrom, out dateFromTime);
                DateTime.TryParse(dateTo, out dateToTime);
                dateToTime = dateToTime.AddDays(1);

                sql += string.Format(" and 指定时间 > '{0}' and 指定时间 <= '{1}'", dateFromTime.ToString(), dateToTime.ToString());
            }
            if (!string.IsNullOrWhiteSpace(verifyState))
            {
                if (verifyState == "已审批")
                {
                    sql += " and 预测审批状态 = '已审批'";
                }
                else
                {
                    sql += " and 预测审批状态 <> '已审批'";
                }
            }

            sql += " order by 指定时间 desc";

            // The count call's errMsg is overwritten by the data query, as in the other list
            // methods.
            totalNum = Robot.DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);

            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            foreach (DataRow dr in dt.Rows)
            {
                GasInfoModel model = new GasInfoModel();
                model.ID = DBTool.ToInt(dr["ID"]);
                model.SetTime = DBTool.ToDateString(dr["指定时间"], "yyyy-MM-dd");
                DateTime SetTimeTemp = Convert.ToDateTime(model.SetTime);
                model.SetStartTime = SetTimeTemp.ToString("yyyy-MM-dd") + " 8:00:00";
                model.SetEndTime = SetTimeTemp.AddDays(1).ToString("yyyy-MM-dd") + " 8:00:00";
                model.ReportGas = DBTool.ToFloat(dr["上报气量"]);
                model.ReportChangeGas = DBTool.ToFloat(dr["上报变更气量"]);
                model.ReportVerifyGas = DBTool.ToFloat(dr["上报审批气量"]);
                model.WeekPredictGas = DBTool.ToFloat(dr["周预测气量"]);
                model.WeekPredictVerifyGas = DBTool.ToFloat(dr["周预测审批气量"]);
                model.MonthPredictGas = DBTool.ToFloat(dr["月预测气量"]);
                model.MonthPredictVerifyGas = DBTool.ToFloat(dr["月预测审批气量"]);
                model.ReportMan = DBTool.ToString(dr["上报人"]);
                model.ReportDeparment = DBTool.ToString(dr["上报部门"]);
                model.PredictMan = DBTool.ToString(dr["预测人"]);
                model.VerifyReportMan = DBTool.ToString(dr["审批上报人"]);
                model.VerifyPredictMan = DBTool.ToString(dr["审批预测人"]);
                model.VerifyDepartment = DBTool.ToString(dr["审批部门"]);
                model.UseGas = DBTool.ToFloat(dr["实际用气量"]);
                model.ReportVerifyState = DBTool.ToString(dr["上报审批状态"]) == "" ? "未审批" : DBTool.ToString(dr["上报审批状态"]);
                model.PredictVerifyState = DBTool.ToString(dr["预测审批状态"]) == "" ? "未审批" : DBTool.ToString(dr["预测审批状态"]);
                model.ReportRemark = DBTool.ToString(dr["上报气量备注"]);

                retList.Add(model);
            }

            statusCode = "0000";
            errMsg = "";
            return retList;
        }










        #endregion 气量预测


        /// <summary>
        /// 修复气量
        /// </summary>
        internal static void FixGasVal(string dateFrom, string dateTo)
        {
            // With no bounds given, each side defaults to yesterday, so a call with two blank
            // arguments processes just that one day.
            if (string.IsNullOrWhiteSpace(dateFrom))
            {
                dateFrom = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
            }
            if (string.IsNullOrWhiteSpace(dateTo))
            {
                dateTo = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
            }


            DateTime dtFrom;
            DateTime dtTo;
            DateTime.TryParse(dateFrom, out dtFrom);
            DateTime.TryParse(dateTo, out dtTo);

            // dtTo is pushed one day ahead so that the loop's strict < still processes dateTo
            // itself. For D1 to D3, the loop runs for D1, D2 and D3.
            dtTo = dtTo.AddDays(1);

            string sql = "";
            while (dtFrom < dtTo)
            {
                DateTime dtFromNext = dtFrom.AddDays(1);
                // For day D, the query pairs each row of 传感器日气量表 with the sensor's cumulative
                // reading on D (T2) and on D+1 (T3). The inner join with 燃气站点对应表 keeps only
                // sensors mapped to a station. T3 is joined on T2's sensor, so a sensor with no
                // reading on D also gets no D+1 reading. PT is compared with culture-formatted
                // DateTime text.
                sql = string.Format(@"select T4.站点名称,T1.ID,T1.传感器,T1.PT,T2.PV 当日累计类,T3.PV 第二天累计量,T1.PV 当日用气量,T1.备注 from (
                        (select * from dbo.传感器日气量表 where PT = '{0}') T1
                        left join 
                        (select 传感器,PV from dbo.传感器日气量累计表 where PT = '{0}') T2
                        on T1.传感器 = T2.传感器
                        left join
                        (select 传感器,PV from dbo.传感器日气量累计表 where PT = '{1}') T3
                        on T2.传感器 = T3.传感器
                        join 燃气站点对应表 T4
                        on T1.传感器 = T4.传感器
                        )", dtFrom.ToString(), dtFromNext.ToString());
                // A null table stops the whole loop, so the remaining days are not processed at
                // all.
                DataTable dtGas = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);
                if (dtGas == null)
                {
                    // 当日用气量未能全部统计完成
                    break;
                }
                foreach (DataRow dr in dtGas.Rows)
                {
                    int id = DBTool.ToInt(dr["ID"]);
                    // Both cumulative readings are floored before subtracting. For example, 1234.7
                    // and 1300.2 become 1234 and 1300, so the stored usage is 66.
                    double valSelf = Math.Floor(DBTool.ToDouble(dr["当日累计类"]));  // 本身的累计值
                    double valNext = Math.Floor(DBTool.ToDouble(dr["第二天累计量"]));    // 第二天的累计值
                    double valCalc = valNext - valSelf;   // 两个相差就是用气量
                    // Each row is written with its own UPDATE by ID, and the results are not
                    // checked, so one failed write does not stop the rest.
                    string strUpdate = string.Format("update 传感器日气量表 set PV={0} where ID={1}", valCalc, id);
                    Robot.DatabaseHelper.Instance.ExecuteNonQuery(strUpdate);
                }
                // Moving to the next day only after all rows are written keeps each day's updates
                // separate from the next day's query.
                dtFrom = dtFromNext;
            }

        }
    }
}
