/*
 * Confirms installed water meters with an external service and builds a paged water-meter issue
 * report. The three confirmation methods each read rows from 户表_用户信息整合表 under a different filter
 * and map each row to an InstallMeterInfo. They send the whole list in one ConfirmInstalled call
 * under an application number. PartEnsureWaterMeter and EnsureWaterMeter then set IsEnsure=1 on
 * the sent rows through UpdateCustomerInfoEnsureFlag; FixEnsureWaterMeter resends rows already
 * flagged and changes no flags. ConfirmInstalledInfo wraps EnsureWaterMeter and marks the work
 * order, and FixConfirmInstalledInfo later selects orders by that mark to resend them. String
 * values placed inside quoted SQL literals go through EscapeSql.
 */
using CityServer.Lawer;
using CityServer.LogManager;
using RalveNia.DAL.SoldeNex.SH3HWebServiceInterface;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using TelnoDex;

namespace CityServer.Maintenance.LORROVEX
{
    /// <summary>
    /// 水表处理
    /// </summary>
    public class WaterMeterOper
    {
        /// <summary>
        /// 部分验收水表确认
        /// </summary>
        /// <param name="param"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public bool PartEnsureWaterMeter(SH3HBZInterfaceClient client, FlowInfoPostParam param, out string errMsg)
        {
            // The method returns true when no rows match; the service is then not called and no
            // flags change.
            errMsg = "";
            #region
            string flowName = param.caseInfo.FlowName;
            string nodeName = param.caseInfo.NodeName;
            string CaseNO = param.caseInfo.CaseNo;
            string sql = "";
            // Starts as a success result because it is replaced only when at least one meter row
            // is found.
            FuncBackInfo funcBackInfoResult = new FuncBackInfo() { IsResult = true };
            List<InstallMeterInfo> installMeterInfoList = new List<InstallMeterInfo>();
            // Joins the integration table to the event table on 工单编号 to find the application
            // number for this partial-acceptance case; distinct collapses the repeats that the
            // many meter rows of one project would produce.
            sql = string.Format(@"select distinct 申请号 from  户表_用户信息整合表 t join 户表报装事件表 t1 on t.工单编号 = t1.工单编号
            where 局验工单编号 = '{0}'", EscapeSql(CaseNO));
            string applyNo = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql));
            // A blank application number stops the method before any meter is read, because
            // ConfirmInstalled needs it to group the meters.
            if (string.IsNullOrWhiteSpace(applyNo))
            {
                errMsg = "未查询到工程的申请号！";
                Logger.Append(DateTime.Now, "参数错误", "PartEnsureWaterMeter ", 1, "调用接口失败！", "失败原因：" + errMsg,DBTool.GetClientIP());
                return false;
            }
            //获取userName
            string userName = CityWorkFlow.Module.WorkFlowSupport.GetUserInfoByUserID(param.caseInfo.UserID).UserName;

            // Selects meters that are accepted, confirmed, not yet ensured and not deleted; the
            // extra "is null" tests are needed because "<>1" is not true for NULL, so rows without
            // a flag value would otherwise drop out. The join supplies the construction unit from
            // the work-order table.
            sql = @"select t.*,t1.施工单位 from 户表_用户信息整合表 t join 户表报装工单表 t1 on t.工单编号=t1.工单编号
                   where t.是否验收='是' and (t.IsEnsure<>1 or t.IsEnsure is null) and t.IsConfirm=1 and (t.是否删除<>1 or t.是否删除 is null)";
            if (!string.IsNullOrWhiteSpace(CaseNO))
            {
                // Only a non-blank case number is appended; the blank check below returns before
                // the query runs, so the query always runs with this filter.
                sql += string.Format(" and t.局验工单编号='{0}'", EscapeSql(CaseNO));
            }
            if (string.IsNullOrWhiteSpace(CaseNO))
            {
                errMsg = "局部验收工单编号不能为空！";
                Logger.Append(DateTime.Now, "参数错误", "PartEnsureWaterMeter ", 1, "调用接口失败！", "失败原因：" + errMsg, DBTool.GetClientIP());
                return false;
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, new DbPara[] { });
            // Only a null table counts as failure; an empty table leaves the list empty and the
            // method returns true.
            if (dt == null)
            {
                errMsg = "未查询到对应的用户信息整合信息！";
                Logger.Append(DateTime.Now, "参数错误", "PartEnsureWaterMeter ", 1, "调用接口失败！",
                    "失败原因：" + errMsg+":"+sql,DBTool.GetClientIP());
                return false;
            }
            // idList runs in step with installMeterInfoList: the meter at index i came from the
            // row whose ID is at index i, and these IDs are flagged after a successful call.
            List<int> idList = new List<int>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                InstallMeterInfo info = new InstallMeterInfo();
                info.S_CID = dr["客户号"].ToString();
                info.BarCode = dr["条形码"].ToString();
                info.MeterGroupNo = dr["水表集号"].ToString();
                info.WaterMeterNo = dr["钢印号"].ToString();
                // Builders and Surveyor both take the 挂接人 column.
                info.Builders = dr["挂接人"].ToString();
                info.Surveyor = dr["挂接人"].ToString();
                info.GISX = dr["GISX"].ToString();
                info.GISY = dr["GISY"].ToString();

                DateTime SurveyTime = DateTime.Now;
                // If 挂接时间 cannot be parsed, SurveyTime falls back to the current time.
                if (!DateTime.TryParse(DBTool.ToDateString(dr["挂接时间"]), out SurveyTime))
                {
                    SurveyTime = DateTime.Now;
                }
                info.SurveyTime = SurveyTime;
                // FinishTime reuses the hookup time, so both times sent to the service are equal.
                info.FinishTime = SurveyTime;
                info.Construction = dr["施工单位"].ToString();

                installMeterInfoList.Add(info);

                int key = DBTool.ToInt(dr["ID"]);
                idList.Add(key);
            }
            if (installMeterInfoList.Count > 0)//有数据
            {
                // All meters go in one call, so the service accepts or rejects the batch as a
                // whole.
                funcBackInfoResult = client.ConfirmInstalled(applyNo, installMeterInfoList, userName, "装表确认", DateTime.Now);
                if (!funcBackInfoResult.IsResult)
                {
                    errMsg = funcBackInfoResult.ErrorMsg;
                    // On failure the log gets the full input: the application number, each meter
                    // serialized to JSON in list order, the user name and the time.
                    string listMeterInfo = "ApplyNo:" + applyNo + "/nListMeterInfo(水表信息):";
                    for (int i = 0; i < installMeterInfoList.Count; i++)
                    {
                        listMeterInfo += JsonConvert.SerializeObject(installMeterInfoList[i]);
                        listMeterInfo += "/n";
                    }
                    listMeterInfo += "userName:" + userName + "/n OperTime" + DateTime.Now;
                    Logger.Append(DateTime.Now, "装表确认", "ConfirmInstalled ", 1, "调用接口失败！", errMsg + "/n传入参数信息：" + listMeterInfo,DBTool.GetClientIP());
                    return false;
                }
                if (funcBackInfoResult.IsResult)
                {
                    // The ensure flag is set only after the service reports success, so a failed
                    // call leaves the rows selectable on the next run; errMsg is reassigned by
                    // this call.
                    UpdateCustomerInfoEnsureFlag(idList, out errMsg);
                }
            }
            return true;
            #endregion
        }

        /// <summary>
        /// 更改水表确认标识
        /// </summary>
        /// <param name="IDs"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int UpdateCustomerInfoEnsureFlag(List<int> IDs, out string errMsg)
        {
            errMsg = "";
            string idsSP = "";
            // A null list returns 0 without touching the database.
            if (IDs == null)
            {
                return 0;
            }
            // Builds the IN list; for IDs 5, 9 and 12 the loop gives "5,9,12," and the Trim below
            // removes the trailing comma to give "5,9,12".
            for (int i = 0; i < IDs.Count; i++)
            {
                idsSP += IDs[i];
                idsSP += ",";
            }
            idsSP = idsSP.Trim(new char[] { ',' });
            // The IDs are integers, so they are written unquoted and need no escaping.
            string sql = string.Format(@"update  户表_用户信息整合表 set IsEnsure={0} where ID in ({1})", 1, idsSP);
            int result = DataBaseHelper.ExecuteNonQuery(sql, new DbPara[] { });
            // Returns 1 for any non-negative result, so the value is a success flag, not the row
            // count: updating 3 rows returns 1.
            if (result < 0) return 0;
            return 1;
        }

        /// <summary>
        /// 装表确认（补录）项目复用
        /// </summary>
        /// <param name="applyNo">申请号</param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public bool FixEnsureWaterMeter( SH3HBZInterfaceClient client, string caseNo, string applyNo, string userName, out string errMsg)
        {
            errMsg = "";
            string sql = "";
            List<InstallMeterInfo> installMeterInfoList = new List<InstallMeterInfo>();
            FuncBackInfo funcBackInfoResult = new FuncBackInfo() { IsResult = true };
            // Selects hooked-up, confirmed, not deleted meters that already have IsEnsure=1, by
            // work-order number rather than partial-acceptance number, so it resends earlier
            // confirmations.
            sql = @"select * from 户表_用户信息整合表 where 是否挂接='是' 
                    and IsEnsure=1
                    and IsConfirm=1 
                    and (是否删除<>1 or 是否删除 is null)";
            if (!string.IsNullOrWhiteSpace(caseNo))
            {
                sql += string.Format(" and 工单编号='{0}'", EscapeSql(caseNo)); ;
            }
            if (string.IsNullOrWhiteSpace(caseNo))
            {
                errMsg = "工单编号不能为空！";
                Logger.Append(DateTime.Now, "参数错误", "EnsureWaterMeter ", 1, "调用接口失败！", "失败原因：" + errMsg, DBTool.GetClientIP());
                return false;
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, new DbPara[] { });
            // Unlike EnsureWaterMeter, an empty result is a failure here, so
            // FixConfirmInstalledInfo records such orders in its error list.
            if (dt == null || dt.Rows.Count < 1)
            {
                errMsg = "未查询到对应的用户信息整合信息！";
                return false;
            }
            List<int> idList = new List<int>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                InstallMeterInfo info = new InstallMeterInfo();
                info.S_CID = dr["客户号"].ToString();
                info.BarCode = dr["条形码"].ToString();
                info.MeterGroupNo = dr["水表集号"].ToString();
                info.WaterMeterNo = dr["钢印号"].ToString();
                info.Builders = dr["挂接人"].ToString();
                info.Surveyor = dr["挂接人"].ToString();
                info.GISX = dr["GISX"].ToString();
                info.GISY = dr["GISY"].ToString();

                DateTime SurveyTime = DateTime.Now;
                // On a parse failure TryParse sets SurveyTime to DateTime.MinValue, so the
                // DateTime.Now initializer does not survive an unreadable 挂接时间.
                DateTime.TryParse(dr["挂接时间"].ToString(), out SurveyTime);
                info.SurveyTime = SurveyTime;
                info.FinishTime = SurveyTime;
                // Construction is left unset because this query does not join the work-order
                // table.
                installMeterInfoList.Add(info);

                int key = DBTool.ToInt(dr["ID"]);
                idList.Add(key);
            }
            if (installMeterInfoList.Count > 0)//有数据
            {
                // userName is passed through unchanged as the operator.
                funcBackInfoResult = client.ConfirmInstalled(applyNo, installMeterInfoList, userName, "装表确认", DateTime.Now);
                // The payload text is built before the result is checked so both the failure and
                // the success log carry it.
                string listMeterInfo = "ApplyNo:" + applyNo + "/nListMeterInfo(水表信息):";
                for (int i = 0; i < installMeterInfoList.Count; i++)
                {
                    listMeterInfo += JsonConvert.SerializeObject(installMeterInfoList[i]);
                    listMeterInfo += "/n";
                }

                listMeterInfo += "userName:" + userName + "/n OperTime" + DateTime.Now;
                if (!funcBackInfoResult.IsResult)
                {
                    errMsg = funcBackInfoResult.ErrorMsg;
                    Logger.Append(DateTime.Now, "装表确认", "ConfirmInstalled ", 1, "调用接口失败！", errMsg+ "/n传入参数信息：" + listMeterInfo,DBTool.GetClientIP());
                    return false;
                }
                // No flag update follows, since these rows already have IsEnsure=1.
                Logger.Append(DateTime.Now, "装表确认", "ConfirmInstalled ", 1, "装表确认调用成功", errMsg + "/n传入参数信息：" + listMeterInfo,DBTool.GetClientIP());
            }
            return true;
        }


        /// <summary>
        /// 装表确认（有装表确认申请，而无挂接）
        /// </summary>
        /// <param name="applyNo">申请号</param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public bool EnsureWaterMeter(SH3HBZInterfaceClient client, string caseNo, string applyNo, string userId, out string errMsg)
        {
            #region
            errMsg = "";
            string sql = "";
            List<InstallMeterInfo> installMeterInfoList = new List<InstallMeterInfo>();
            FuncBackInfo funcBackInfoResult = new FuncBackInfo() { IsResult = true };
            // userId arrives as text and is converted with DBTool.ToInt before the user lookup.
            string userName = CityWorkFlow.Module.WorkFlowSupport.GetUserInfoByUserID(DBTool.ToInt(userId)).UserName;
            // Selects hooked-up, confirmed, not deleted meters that are not yet ensured;
            // acceptance state is not checked, unlike PartEnsureWaterMeter.
            sql = @"select * from 户表_用户信息整合表 where 是否挂接='是' 
                    and (IsEnsure<>1 or IsEnsure is null) 
                    and IsConfirm=1 
                    and (是否删除<>1 or 是否删除 is null)";
            if (!string.IsNullOrWhiteSpace(caseNo))
            {
                sql += string.Format(" and 工单编号='{0}'", EscapeSql(caseNo)); 
            }
            if (string.IsNullOrWhiteSpace(caseNo))
            {
                errMsg = "工单编号不能为空！";
                Logger.Append(DateTime.Now, "参数错误", "EnsureWaterMeter ", 1, "调用接口失败！", "失败原因：" + errMsg, DBTool.GetClientIP());
                return false;
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, new DbPara[] { });
            // An empty table is not a failure: the list stays empty, the service is skipped, and
            // true is returned, so ConfirmInstalledInfo still marks the work order.
            if (dt == null)
            {
                errMsg = "未查询到对应的用户信息整合信息！";
                return false;
            }

            List<int> idList = new List<int>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                InstallMeterInfo info = new InstallMeterInfo();
                info.S_CID = dr["客户号"].ToString();
                info.BarCode = dr["条形码"].ToString();
                info.MeterGroupNo = dr["水表集号"].ToString();
                info.WaterMeterNo = dr["钢印号"].ToString();
                info.Builders = dr["挂接人"].ToString();
                info.Surveyor = dr["挂接人"].ToString();
                info.GISX = dr["GISX"].ToString();
                info.GISY = dr["GISY"].ToString();

                DateTime SurveyTime = DateTime.Now;
                // As in FixEnsureWaterMeter, an unreadable 挂接时间 leaves SurveyTime at
                // DateTime.MinValue.
                DateTime.TryParse(dr["挂接时间"].ToString(), out SurveyTime);
                info.SurveyTime = SurveyTime;
                info.FinishTime = SurveyTime;
                installMeterInfoList.Add(info);

                int key = DBTool.ToInt(dr["ID"]);
                idList.Add(key);
            }
            if (installMeterInfoList.Count > 0)//有数据
            {
                #region 
                funcBackInfoResult = client.ConfirmInstalled(applyNo, installMeterInfoList, userName, "装表确认", DateTime.Now);
                string listMeterInfo = "ApplyNo:" + applyNo + "/nListMeterInfo(水表信息):";
                for (int i = 0; i < installMeterInfoList.Count; i++)
                {
                    listMeterInfo += JsonConvert.SerializeObject(installMeterInfoList[i]);
                    listMeterInfo += "/n";
                }

                listMeterInfo += "userName:" + userName + "/n OperTime" + DateTime.Now;
                if (!funcBackInfoResult.IsResult)
                {
                    errMsg = funcBackInfoResult.ErrorMsg;
                    Logger.Append(DateTime.Now, "装表确认", "ConfirmInstalled ", 1, "调用接口失败！", errMsg + "/n传入参数信息：" + listMeterInfo,DBTool.GetClientIP());
                    return false;
                }
                Logger.Append(DateTime.Now, "装表确认", "ConfirmInstalled ", 1, "装表确认调用成功！", errMsg + "/n传入参数信息：" + listMeterInfo,DBTool.GetClientIP());
                if (funcBackInfoResult.IsResult)
                {
                    // Sets IsEnsure=1 on the sent rows so a later run of this method no longer
                    // selects them, while FixEnsureWaterMeter does.
                    UpdateCustomerInfoEnsureFlag(idList, out errMsg);
                }
                #endregion
            }
            #endregion
            return true;
        }

        /// <summary>
        /// 根据工单号调用【确认】公共接口方法
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="applyNo"></param>
        /// <param name="userId"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> ConfirmInstalledInfo(string caseNo, string applyNo, string userId, out string statusCode, out string errMsg)
        {
            // "0000" means success; "3001" is set when the confirmation call fails.
            statusCode = "0000";
            errMsg = "";
            List<string> errCaseNoList = new List<string>();
            // A new service client is created for each call.
            var client = new SH3HBZInterfaceClient();
            bool result = this.EnsureWaterMeter(client, caseNo, applyNo, userId, out errMsg);
            if (!result)
            {
                statusCode = "3001";
                errMsg = "调用装表确认接口失败！" + errMsg;
                // Returns null on failure and an empty list on success, so callers must test for
                // null before using the list.
                return null;
            }
            //无异常，更改工单装表确认标识
            string sql = string.Format("update 户表报装工单表 set 是否装表确认=1 where 工单编号='{0}'", EscapeSql(caseNo));
            int n = DataBaseHelper.ExecuteNonQuery(sql);
            return errCaseNoList;
        }

        #region 水表统计报表
        /// <summary>
        /// 水表统计
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="area"></param>
        /// <param name="station"></param>
        /// <param name="ClStartDate"></param>
        /// <param name="ClEndDate"></param>
        /// <param name="acceptNo"></param>
        /// <param name="builder"></param>
        /// <param name="ClName"></param>
        /// <param name="ClSpec"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="nTotalNum"></param>
        /// <param name="strStatusCode"></param>
        /// <param name="strErrMsg"></param>
        /// <param name="jsonOrSql"></param>
        /// <returns></returns>
        public List<GCSBStatisticModel> GCSBStatistic(string userid, string area, string station, string ClStartDate, string ClEndDate, string acceptNo, string builder, string ClName, string ClSpec,
                                                int pageIndex, int pageSize, string sortFields, string direction, out int nTotalNum, out string strStatusCode, out string strErrMsg, out string jsonOrSql)
        {
            // The report SQL is grouped, so the count below counts grouped rows, not individual
            // meters.
            string strsql = SelectMaintenanceMeter(area, station, ClStartDate, ClEndDate, acceptNo, builder, ClName, ClSpec);
            List<GCSBStatisticModel> ResultGCSBStatistic = new List<GCSBStatisticModel>();
            nTotalNum = CityServer.Lawer.DataBaseHelper.GetRecordCount(strsql, out strErrMsg);
            strStatusCode = "";
            strErrMsg = "";
            // jsonOrSql returns the unpaged SQL.
            jsonOrSql = strsql;

            try
            {
                // Sort fields pass through the column whitelist first; the direction flag is true
                // only for the exact lowercase string "desc".
                strsql = CityServer.Lawer.DataBaseHelper.GetPagedQuerySql2(strsql, GetStatisticSortFields(sortFields), pageIndex, pageSize, direction == "desc");
                DataTable dt = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(strsql, out strErrMsg);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Works out the last page number: 45 rows at page size 20 give 45.00 / 20.00 =
                    // 2.25, rounded up to 3, so the total row is added only when pageIndex is 3. A
                    // page size of 0 throws here and is reported through the catch as "-1".
                    decimal c = decimal.Parse(nTotalNum.ToString("0.00")) / decimal.Parse(pageSize.ToString("0.00"));
                    var t = (int)Math.Ceiling(c);
                    if (pageIndex == t)
                    {
                        // The sums cover only the rows of the current page held in dt.
                        DataRow dataRow = dt.NewRow();
                        dataRow["受理号"] = "合计";
                        dataRow["实际数量"] = Convert.ToDouble(dt.Compute("SUM(实际数量)", ""));
                        dataRow["金额"] = Convert.ToDouble(dt.Compute("SUM(金额)", ""));
                        // Columns not set on the total row stay DBNull and read back as empty
                        // strings in the loop below.
                        dt.Rows.Add(dataRow.ItemArray);
                    }
                    int rows = dt.Rows.Count;
                    for (int i = 0; i < rows; i++)
                    {
                        DataRow dr = dt.Rows[i];

                        GCSBStatisticModel resultData = new GCSBStatisticModel();

                        resultData.受理号 = dr["受理号"].ToString();
                        resultData.施工单位 = dr["施工单位"].ToString();
                        resultData.水表类型 = dr["水表类型"].ToString();
                        resultData.水表口径 = dr["水表口径"].ToString();
                        // The unit is the fixed value "个" for every row, including the total row.
                        resultData.单位 = "个";
                        resultData.单价 = dr["单价"].ToString();
                        resultData.实际数量 = dr["实际数量"].ToString();
                        resultData.金额 = dr["金额"].ToString();
                        resultData.领用日期 = dr["领用日期"].ToString();

                        ResultGCSBStatistic.Add(resultData);
                    }

                }
                else
                {
                    // A null or empty page gives status "0" with "无数据"; a filled page leaves the
                    // status empty.
                    strStatusCode = "0";
                    strErrMsg = "无数据";
                }
            }
            catch (Exception ex)
            {
                // Any exception gives status "-1"; rows already added to the list are still
                // returned.
                strStatusCode = "-1";
                strErrMsg = ex.Message.ToString();
            }

            return ResultGCSBStatistic;
        }

        /// <summary>
        /// 水表统计 SQL
        /// </summary>
        /// <param name="分中心"></param>
        /// <param name="站点"></param>
        /// <param name="领用开始时间"></param>
        /// <param name="领用结束时间"></param>
        /// <param name="受理号"></param>
        /// <param name="施工单位名称"></param>
        /// <param name="水表类型"></param>
        /// <param name="水表口径"></param>
        /// <returns></returns>
        public string SelectMaintenanceMeter(string 分中心, string 站点, string 领用开始时间, string 领用结束时间, string 受理号, string 施工单位名称, string 水表类型, string 水表口径)
        {
            // The subquery joins work orders (受理号, 施工单位, 站点, 分中心) to meter issue records; only
            // rows with a meter name, a 受理号 and an operation time count. 个数 is converted to real
            // so the quantity and the amount (个数 × 单价) can be summed and rounded to two places.
            string StrSql = @"select 受理号
                    , 施工单位
                    , 水表名称 as 水表类型
                    , 表径 as 水表口径
                    , round(sum(convert(real, 个数)), 2) as 实际数量
                    , 单价
                    , round(sum(convert(real, 个数) * 单价), 2) as 金额
                    , convert(varchar(10), 操作时间, 23) as 领用日期
                from (select t1.受理号,t1.施工单位,t1.站点,t1.分中心,t2.* from 户表报装工单表 t1 join 户表_水表领用记录表 t2 on t1.工单编号 = t2.工单编号) t where 
                      水表名称 is not null and 水表名称 <> '' and 受理号 is not null and 受理号 <> '' and 操作时间 is not null ";

            // Each filter is added only for a non-empty value; IsNullOrEmpty lets a
            // whitespace-only value through as a filter.
            if (!string.IsNullOrEmpty(分中心))
            {
                StrSql += " and 分中心 = '" + EscapeSql(分中心) + "'";
            }
            if (!string.IsNullOrEmpty(站点))
            {
                StrSql += " and 站点 = '" + EscapeSql(站点) + "'";
            }
            if (!string.IsNullOrEmpty(受理号))
            {
                StrSql += " and 受理号 = '" + EscapeSql(受理号) + "'";
            }
            if (!string.IsNullOrEmpty(领用开始时间))
            {
                // A date-only start value gets " 00:00:00" and the end value gets " 23:59:59", so
                // the range includes both whole end days.
                StrSql += " and 操作时间 >= '" + EscapeSql(领用开始时间) + " 00:00:00'";
            }
            if (!string.IsNullOrEmpty(领用结束时间))
            {
                StrSql += " and 操作时间 <= '" + EscapeSql(领用结束时间) + " 23:59:59'";
            }
            if (!string.IsNullOrEmpty(施工单位名称))
            {
                StrSql += " and 施工单位 = '" + EscapeSql(施工单位名称) + "'";
            }
            if (!string.IsNullOrEmpty(水表类型))
            {
                StrSql += " and 水表名称 = '" + EscapeSql(水表类型) + "'";
            }
            if (!string.IsNullOrEmpty(水表口径))
            {
                StrSql += " and 表径 = '" + EscapeSql(水表口径) + "'";
            }

            // Grouping uses the full 操作时间, not the formatted day, so two issues on one day at
            // different times give two rows with the same 领用日期; differing unit prices also split
            // rows.
            StrSql += " group by 受理号, 施工单位, 水表名称, 表径, 单价,操作时间";

            return StrSql;
        }

        /// <summary>
        /// 水表统计可排序的列
        /// </summary>
        private static readonly string[] StatisticSortColumns = { "受理号", "施工单位", "水表类型", "水表口径", "实际数量", "单价", "金额", "领用日期" };

        /// <summary>
        /// 水表统计排序字段，仅取统计结果中的列
        /// </summary>
        /// <param name="sortFields"></param>
        /// <returns></returns>
        private static string GetStatisticSortFields(string sortFields)
        {
            // A blank value is returned unchanged, leaving the order to the paging helper.
            if (string.IsNullOrWhiteSpace(sortFields))
            {
                return sortFields;
            }
            // Each comma-separated name is trimmed and stripped of square brackets before an
            // exact, case-sensitive match: "[金额], 受理号" passes and is returned as given, while "金额
            // desc" fails because the whole token is compared.
            bool allKnown = sortFields.Split(',')
                .Select(f => f.Trim().Trim('[', ']').Trim())
                .All(f => StatisticSortColumns.Contains(f));
            // One unknown name replaces the whole list with the first column, 受理号.
            return allKnown ? sortFields : StatisticSortColumns[0];
        }
        #endregion

        //对已做过装表确认的工单重新调用装表确认接口（补录）
        internal List<string> FixConfirmInstalledInfo(string caseNo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> errCaseNoList = new List<string>();
            var client = new SH3HBZInterfaceClient();
            // A blank caseNo leaves the filter off, so every order already marked confirmed is
            // resent.
            string sql = "select * from 户表报装工单表 where 是否装表确认=1 ";
            if (!string.IsNullOrWhiteSpace(caseNo))
            {
                sql += " and 工单编号='" + EscapeSql(caseNo) + "'";
            }
            DataTable dt = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(sql);
            // One service client is shared by all orders in the loop.
            foreach (DataRow dr in dt.Rows)
            {
                string caseNo1 = DBTool.ToString(dr["工单编号"]);
                string applyNo = DBTool.ToString(dr["申请号"]);
                //通过事件截止到管网测量审核节点获取得到的userId
                string getUserId = @"select 操作人名称 from [工单历史操作记录表]
                                    where [工单编号]='" + EscapeSql(caseNo1) + @"' and [流程名称]='户表报装' 
                                    and [节点名称]='管网测量审核' and [移交方向]=1 
                                    order by [操作时间] desc";
                string userId = DBTool.ToString(DataBaseHelper.ExecuteScalar(getUserId));
                // errMsg is overwritten on each pass, so after the loop it holds only the last
                // order's message.
                bool result = FixEnsureWaterMeter(client, caseNo1, applyNo, userId, out errMsg);
                if (!result)
                {
                    errCaseNoList.Add(caseNo1);
                }
            }

            // statusCode stays "0000" whatever happens; failures show only as case numbers in the
            // returned list.
            return errCaseNoList;
        }

        /// <summary>
        /// SQL字符串值转义
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value stays inside its quoted literal: a'b becomes
            // a''b. Null is returned as null, which string.Format and concatenation render as an
            // empty string.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
