/*
 * Builds SQL text for a city maintenance case system and maps the result rows into model objects.
 * The areas are workflow user lookup, site and inspection logs, quality supervision, meter
 * installation, and resident meter import and return. Nearly every query method follows the same
 * path: start with a base select ending in "where 1=1", append one "and" clause per non-blank
 * filter, and count the matches with DataBaseHelper.GetRecordCount. It then wraps the text for
 * paging when both page arguments are positive, runs it, and copies each row into a model. Every
 * user string passes through EscapeSql before it is embedded. Results go back through out
 * parameters: statusCode "0000" means success, and the other codes mark the failing step.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
//using Peldavia.CityServices.CaseManager.Supervise;
//using PeldaviaSecurity;
using System.Data.OleDb;
using System.IO;
//using Peldavia.CityServices.CaseManager.Permission;
using System.Data.Common;
using Robot;
using System.ServiceModel.Activation;
using MelveTec.Util;
//using PeldaviaDictionarySvr;
//using PeldaviaDictionarySvr.Service;
//using Peldavia.CIP.BizWF;
//using Peldavia.CitySvr.Account;
using CityServer.LogManager;
using CityServer.Lawer;
//using CityServer.Lawer.DEL;
//using PeldaviaDictionarySvr.Model;
//using CityServer.Lawer.Service;
//using Robot.Entity;
//using MelveTec.WorkFlowDotNet.Server.Process.Flow;
using CitySupport;

//using Peldavia.Map.Query;
//using Peldavia.CIP.GISDataRequest;
//using Peldavia.CityClient;

namespace CityServer.Maintenance.DALRERO
{
    /// <summary>
    /// Holds no fields, so each call builds its SQL from its arguments alone and calls share only
    /// the static database helpers and Logger.
    /// </summary>
    public class CaseManageOper
    {
        #region 用户信息

        /// <summary>
        /// Resolves a user name and a flow/node pair to ids and returns them as one
        /// "activeId/userId" string in a single-item list. Both lookups must succeed; otherwise the
        /// method returns null with status 1004.
        /// </summary>
        public List<string> getActiveAndUserID(string flowName, string nodeName, string userName, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            List<string> list = new List<string>();
            // A blank result counts as a failure just like a database error, so an unknown user
            // name stops here before the node lookup runs.
            string userId = DBTool.ToString(DataBaseHelper.ExecuteScalar(string.Format("select 用户ID from FLOW_USERS where 名称 = '{0}'", EscapeSql(userName)), out errMsg));
            if (string.IsNullOrWhiteSpace(userId) || errMsg != "")
            {
                statusCode = "1004";
                return null;
            }
            // The left join plus a where condition on t2 keeps only nodes whose flow name matches.
            // A node name that appears in several flows is narrowed by flowName, and ExecuteScalar
            // yields just one value.
            string activeId = DBTool.ToString(DataBaseHelper.ExecuteScalar(string.Format("select t1.活动ID from FLOWNODE t1 left join FLOWCTRLTBL t2 on t2.流程ID = t1.流程ID where t1.节点名称 = '{0}' and t2.流程名称 = '{1}'", EscapeSql(nodeName), EscapeSql(flowName)), out errMsg));
            if (string.IsNullOrWhiteSpace(activeId) || errMsg != "")
            {
                statusCode = "1004";
                return null;
            }
            // Example: activity "12" and user "7" produce the single entry "12/7".
            list.Add(activeId + "/" + userId);
            return list;



        }
        #endregion

        #region 日志监管
        /// <summary>
        /// Lists report entries from three log tables as one paged list. Returns an empty list with
        /// status 1008 when the query fails; totalNum holds the full match count, not the page
        /// size.
        /// </summary>
        public List<LogSuperModel> getLogSuperviseInfo(int pageSize, int pageIndex, string sortFields, string direction, string flowName, string projectNo, string dateFrom, string dateTo, string logSuper, string logInfo, out int totalNum, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            totalNum = 0;
            List<LogSuperModel> logList = new List<LogSuperModel>();
            // The union gives every branch the same column list, filling the fields a table lacks
            // with '' so the branches line up. The constant 表名 column records which table each row
            // came from. The outer select over T lets the appended filters use the aliased names
            // such as 描述 and 表名.
            string sql = string.Format(@"select * from (
                                        select ID,工单编号,现场图片 as 照片,质量情况,安全情况,施工现场情况,文明施工情况,安全隐患描述 as 描述,上报人,上报时间,当前进度,管道完成长度,'工程现场上报表' as 表名 from 工程现场上报表 
                                        union all select ID,工单编号,照片,质量情况,安全情况,施工现场情况,文明施工情况,描述,上报人,上报时间,当前进度,'' as 管道完成长度,'工程稽查日志表' as 表名  from  工程稽查日志表
                                        union all select ID,工单编号,照片,'' as 质量情况,'' as 安全情况,施工现场情况,'' as 文明施工情况,描述,上报人,上报时间,当前进度,'' as 管道完成长度 , '工程类工程联系单日志表' as 表名 from  工程类工程联系单日志表
                                        ) T where 1=1");
            #region 查询条件
            // The date filter is applied only when both ends are given; a single bound is ignored
            // rather than treated as open-ended.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sql = sql + string.Format(" and 上报时间 between '{0}' and '{1}'", EscapeSql(dateFrom), EscapeSql(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(projectNo))
            {
                sql = sql + string.Format(" and 工单编号 = '{0}'", EscapeSql(projectNo));
            }
            if (!string.IsNullOrWhiteSpace(logSuper))
            {
                // The logSuper value is matched against the constant 表名 column, so it selects one
                // source table by its literal name.
                sql = sql + string.Format(" and 表名 = '{0}'", EscapeSql(logSuper));
            }
            if (!string.IsNullOrWhiteSpace(logInfo))
            {
                // The same escaped keyword is reused for every {0} placeholder, so one search term
                // is matched against all six columns with OR.
                sql = sql + string.Format(" and (工单编号 like '%{0}%' or 上报人 like '%{0}%' or 描述 like '%{0}%' or 质量情况 like '%{0}%' or 安全情况 like '%{0}%' or 文明施工情况 like '%{0}%')", EscapeSql(logInfo));
            }
            #endregion
            // The count runs on the unpaged SQL, so totalNum covers every filtered row even when
            // only one page is returned.
            totalNum = DataBaseHelper.GetRecordCount(sql, out errMsg);
            if (pageSize > 0 && pageIndex > 0)
            {
                // Pages are 1-based. Example: pageSize 20 and pageIndex 3 give pageMin 41 and
                // pageMax 61, the range handed to the paging helper with the sort field and
                // direction.
                int pageMin = pageSize * (pageIndex - 1) + 1;
                int pageMax = pageSize * (pageIndex) + 1;
                sql = DataBaseHelper.GetPagedQuerySql2(sql, sortFields, pageMin, pageMax, direction == "desc");
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            // A null table or any error text counts as failure; the original error text is
            // replaced by a fixed message before returning.
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
                return logList;
            }
            foreach (DataRow row in dt.Rows)
            {
                LogSuperModel model = new LogSuperModel();
                model.ID = DBTool.ToString(row["ID"]);
                model.caseNo = DBTool.ToString(row["工单编号"]);
                model.photo = DBTool.ToString(row["照片"]);
                model.workCondition = DBTool.ToString(row["施工现场情况"]);
                model.qualityInfo = DBTool.ToString(row["质量情况"]);
                model.safstyInfo = DBTool.ToString(row["安全情况"]);
                model.civiliedWork = DBTool.ToString(row["文明施工情况"]);
                model.condition = DBTool.ToString(row["描述"]);
                model.reportMan = DBTool.ToString(row["上报人"]);
                model.reportTime = DBTool.ToString(row["上报时间"]);
                model.tableName = DBTool.ToString(row["表名"]);
                model.scheduling = DBTool.ToString(row["当前进度"]);
                model.complatePro = DBTool.ToString(row["管道完成长度"]);
                logList.Add(model);
            }

            return logList;
        }

        /// <summary>
        /// Pages through rows of 质量监管工单表 with the same filter, count and paging steps as the log
        /// query. Here projectNo is matched against 工程编号, and the keyword search also covers the
        /// rectification and remark columns.
        /// </summary>
        public List<GualityControlModel> getGualityControlInfo(int pageSize, int pageIndex, string sortFields, string direction, string flowName, string projectNo, string dateFrom, string dateTo, string logInfo, out int totalNum, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            totalNum = 0;
            List<GualityControlModel> logList = new List<GualityControlModel>();
            string sql = string.Format(@" select * from 质量监管工单表  where 1=1 ");
            #region 查询条件
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sql = sql + string.Format(" and 上报时间 between '{0}' and '{1}'", EscapeSql(dateFrom), EscapeSql(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(projectNo))
            {
                sql = sql + string.Format(" and 工程编号 = '{0}'", EscapeSql(projectNo));
            }
            if (!string.IsNullOrWhiteSpace(logInfo))
            {
                sql = sql + string.Format(" and (工单编号 like '%{0}%' or 上报人名称 like '%{0}%' or 描述 like '%{0}%' or 整改结果 like '%{0}%' or 备注 like '%{0}%' or 整改人 like '%{0}%' or 工程编号 like '%{0}%')", EscapeSql(logInfo));
            }
            #endregion
            totalNum = DataBaseHelper.GetRecordCount(sql, out errMsg);
            if (pageSize > 0 && pageIndex > 0)
            {
                int pageMin = pageSize * (pageIndex - 1) + 1;
                int pageMax = pageSize * (pageIndex) + 1;
                sql = DataBaseHelper.GetPagedQuerySql2(sql, sortFields, pageMin, pageMax, direction == "desc");
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
                return logList;
            }
            foreach (DataRow row in dt.Rows)
            {
                GualityControlModel model = new GualityControlModel();
                model.ID = DBTool.ToString(row["ID"]);
                model.caseNo = DBTool.ToString(row["工单编号"]);
                model.description = DBTool.ToString(row["描述"]);
                model.photo = DBTool.ToString(row["照片"]);
                model.remark = DBTool.ToString(row["备注"]);
                model.reportName = DBTool.ToString(row["上报人名称"]);
                model.reportTime = DBTool.ToString(row["上报时间"]);
                model.result = DBTool.ToString(row["整改结果"]);
                model.timeLimit = DBTool.ToString(row["整改时限"]);
                model.unqualify = DBTool.ToString(row["不合格项"]);
                model.zgName = DBTool.ToString(row["整改人"]);
                model.zgPhoto = DBTool.ToString(row["整改照片"]);
                model.zgTime = DBTool.ToString(row["整改时间"]);
                model.projectNo = DBTool.ToString(row["工程编号"]);
                logList.Add(model);
            }

            return logList;
        }

        /// <summary>
        /// Deletes one quality record by ID and writes a log entry for both outcomes, together with
        /// the client IP.
        /// </summary>
        public string deleteQualityInfo(string ID, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            // Affecting fewer than one row counts as failure even without a database error. In
            // that case the returned errMsg may be empty, so statusCode 1008 is the dependable
            // failure signal.
            if (DataBaseHelper.ExecuteNonQuery(string.Format(" delete  from 质量监管工单表  where ID = '{0}' ", EscapeSql(ID)), out errMsg) < 1 || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                Logger.Append(DateTime.Now, "质量监管信息删除", "deleteQualityInfo", 1, "删除失败", errMsg + ",ID" + ID,DBTool.GetClientIP());
                return errMsg;
            }
            Logger.Append(DateTime.Now, "质量监管信息删除", "deleteQualityInfo", 1, "删除成功", "ID：" + ID, DBTool.GetClientIP());
            return "";
        }

        /// <summary>
        /// Reads one customer record through an OPENQUERY on the BHMIS linked server. Returns null
        /// with status 1004 when nothing is found, and otherwise a list holding only the first
        /// matching row.
        /// </summary>
        public List<UserInfo> getUserInfoByUserCode(string userCode, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            List<UserInfo> userList = new List<UserInfo>();
            // The code sits inside a string literal of the inner query, and that query is itself a
            // literal of the outer statement, so each quote is doubled twice: a'b becomes a''''b.
            string code = userCode == null ? null : userCode.Replace("'", "''''");
            DataTable dt = DataBaseHelper.ExecuteDataTable(string.Format("SELECT * FROM OPENQUERY(BHMIS,'SELECT * FROM BHMIS.da_khxx where KHH = ''{0}''')", code), out errMsg);
            if (dt == null || dt.Rows.Count < 1 || errMsg != "")
            {
                statusCode = "1004";
                return null;
            }
            UserInfo model = new UserInfo();
            // Columns are read with plain ToString instead of DBTool, so a missing column name
            // throws here rather than yielding an empty value.
            model.E_mail = dt.Rows[0]["EMAIL"].ToString();
            model.客户号 = dt.Rows[0]["KHH"].ToString();
            model.客户名称 = dt.Rows[0]["KHMC"].ToString();
            model.开户名 = dt.Rows[0]["KHM"].ToString();
            model.手机号码 = dt.Rows[0]["SJHM"].ToString();
            model.托收号 = dt.Rows[0]["TSH"].ToString();
            model.收费类型 = dt.Rows[0]["SFLX"].ToString();
            model.联系电话 = dt.Rows[0]["LXDH"].ToString();
            model.账号 = dt.Rows[0]["ZH"].ToString();
            model.账户余额 = dt.Rows[0]["ZHYE"].ToString();
            model.通讯地址 = dt.Rows[0]["TXDZ"].ToString();
            model.银行分理处 = dt.Rows[0]["YHFLC"].ToString();
            model.银行编号 = dt.Rows[0]["YHBH"].ToString();
            model.身份证号 = dt.Rows[0]["SFZBH"].ToString();
            userList.Add(model);
            return userList;
        }
        #endregion

        /// <summary>
        /// Sets the read flag of one message row. Both arguments are integers formatted straight
        /// into the SQL, so they need no escaping.
        /// </summary>
        public int updateNoticeState(int id, int state, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string sql = string.Format("update [表务中心消息表] set 是否已读={0} where ID={1}", state, id);
            int ret = Robot.DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
            // Zero affected rows (an unknown ID) is treated like a database error: status 4001, a
            // fixed message, and a return value of 0.
            if (ret < 1 || errMsg != "")
            {
                statusCode = "4001";
                errMsg = "EX4001：更新该消息状态失败，请联系DBA！";
                return 0;
            }
            return ret;
        }

        #region 发表信息
        /// <summary>
        /// Lists installed meters with applicant and project details, paged. ProjectType chooses
        /// which work-order table or tables supply the project columns.
        /// </summary>
        public List<MeterHookModel> getMeterHookInfo(int pageSize, int pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string ProjectType, string MeterUser, string ConnectUser, string MeterSize, string MeterInfo, out int totalNum, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            totalNum = 0;
            List<MeterHookModel> meterList = new List<MeterHookModel>();
            string table = "";
            // Each known ProjectType selects one work-order table. Any other value, including null
            // or blank, falls through to the union of all three, so no type filter is applied.
            if (ProjectType == "居民新装与改装")
            {
                table = string.Format(" select 用户名 as 工程名称, '居民新装与改装' as 工程类别 ,工单编号 from 居民新装与改装工单表 ");
            }
            else if (ProjectType == "单位用户")
            { 
                table = string.Format(" select 用户名 as 工程名称, '单位用户' as 工程类别 ,工单编号 from 单位用户工单表 ");
            }
            else if (ProjectType == "改装工程")
            {
                table = string.Format(" select 工程名称 , '改造工程' as 工程类别 ,工单编号 from 改造工程工单表 ");
            }
            else
            {
                table = string.Format(@" select 用户名 as 工程名称, '居民新装与改装' as 工程类别 ,工单编号 from 居民新装与改装工单表 
                                        union all select 用户名 as 工程名称, '单位用户' as 工程类别 ,工单编号 from 单位用户工单表 
                                        union all select 工程名称 , '改造工程' as 工程类别 ,工单编号 from 改造工程工单表 ");
            }
            // t2 is joined on the meter user number and t3 on t2's work order number. A meter with
            // no user record therefore still appears, with empty applicant and project fields.
            string sql = string.Format(@" select t1.ID, t1.装表位置,t1.发表凭证,t1.装表人,t1.装表时间,t1.水表口径,t1.表身号,t1.水表低度,t1.用途,t1.水表用户号 , t2.用户名 as 申请人, t2.用户手机 ,t2.用户身份证号 ,t3.工程名称 , t3.工程类别 ,t3.工单编号 from 工程发表单 t1 
                                        left join 工程发表用户信息表 t2 on t2.水表用户号 = t1.水表用户号 
                                        left join ({0}) t3 on t3.工单编号 = t2.工单编号 where 1=1 ", table);
            #region 查询条件
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sql = sql + string.Format(" and t1.装表时间 between '{0}' and '{1}'", EscapeSql(dateFrom), EscapeSql(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(MeterUser))
            {
                sql = sql + string.Format(" and t1.装表人 = '{0}'", EscapeSql(MeterUser));
            }
            // Only the two literal values add a filter: "已关联" keeps meters with a non-empty user
            // number and "未关联" keeps empty or null ones. Any other value leaves linkage
            // unfiltered.
            if (ConnectUser == "已关联")
            {
                sql = sql + string.Format(" and t1.水表用户号 <> '' and t1.水表用户号 is not null ", ConnectUser);
            }
            else if (ConnectUser == "未关联")
            {
                sql = sql + string.Format(" and (t1.水表用户号 = '' or t1.水表用户号 is null) ", ConnectUser);
            }
            if (!string.IsNullOrWhiteSpace(MeterSize))
            {
                // MeterSize is a comma-separated list turned into a quoted IN list. Example:
                // "15,20" becomes '15','20'.
                string sizeSql = string.Join(",", MeterSize.Split(',').Select(a =>
                {
                    return string.Format("'{0}'", EscapeSql(a));
                }));
                sql = sql + string.Format(" and t1.水表口径 in ({0})", sizeSql);
            }

            if (!string.IsNullOrWhiteSpace(MeterInfo))
            {
                // The keyword is matched against work order, meter body number, location, voucher
                // and the applicant's phone, ID number and name; a hit in any one of them keeps
                // the row.
                sql = sql + string.Format(" and (t3.工单编号 like '%{0}%' or t1.表身号 like '%{0}%' or t1.装表位置 like '%{0}%' or t1.发表凭证 like '%{0}%' or t2.用户手机 like '%{0}%' or t2.用户身份证号 like '%{0}%' or t2.用户名 like '%{0}%')", EscapeSql(MeterInfo));
            }
            #endregion
            totalNum = DataBaseHelper.GetRecordCount(sql, out errMsg);
            if (pageSize > 0 && pageIndex > 0)
            {
                int pageMin = pageSize * (pageIndex - 1) + 1;
                int pageMax = pageSize * (pageIndex) + 1;
                sql = DataBaseHelper.GetPagedQuerySql2(sql, sortFields, pageMin, pageMax, direction == "desc");
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
                return meterList;
            }
            // ID is read with DBTool.ToInt because MeterHookModel.ID is numeric, while every other
            // field is copied as a string.
            foreach (DataRow row in dt.Rows)
            {
                MeterHookModel model = new MeterHookModel();
                model.address = DBTool.ToString(row["装表位置"]);
                model.applyMan = DBTool.ToString(row["申请人"]);
                model.applyPhone = DBTool.ToString(row["用户手机"]);
                model.applySFZH = DBTool.ToString(row["用户身份证号"]);
                model.certificate = DBTool.ToString(row["发表凭证"]);
                model.connectUser = DBTool.ToString(row["水表用户号"]);
                model.ID = DBTool.ToInt(row["ID"]);
                model.installTime = DBTool.ToString(row["装表时间"]);
                model.installUser = DBTool.ToString(row["装表人"]);
                model.meterCode = DBTool.ToString(row["表身号"]);
                model.meterDD = DBTool.ToString(row["水表低度"]);
                model.meterSize = DBTool.ToString(row["水表口径"]);
                model.projectCode = DBTool.ToString(row["工单编号"]);
                model.projectName = DBTool.ToString(row["工程名称"]);
                model.projecttype = DBTool.ToString(row["工程类别"]);
                model.useTo = DBTool.ToString(row["用途"]);
                meterList.Add(model);
            }

            return meterList;

        }

        /// <summary>
        /// Lists meter rows for user linkage with the date filter and a linkage flag, where isHook
        /// "1" keeps linked meters, "0" keeps unlinked ones, and any other value keeps both.
        /// </summary>
        public List<MeterUserModel> getMeterHookUserInfo(int pageSize, int pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string userInfo, string isHook, out int totalNum, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            totalNum = 0;
            List<MeterUserModel> meterList = new List<MeterUserModel>();
            // table stays empty in this method, so it is the text placed inside the t3 derived
            // table below.
            string table = "";
            string sql = string.Format(@" select t1.ID, t1.装表位置,t1.发表凭证,t1.装表人,t1.装表时间,t1.水表口径,t1.表身号,t1.水表低度,t1.用途,t1.水表用户号 , t2.用户名 as 申请人, t2.用户手机 ,t2.用户身份证号 ,t3.工程名称 , t3.工程类别 ,t3.工单编号 from 工程发表单 t1 
                                        left join 工程发表用户信息表 t2 on t2.水表用户号 = t1.水表用户号 
                                        left join ({0}) t3 on t3.工单编号 = t2.工单编号 where 1=1 ", table);
            #region 查询条件
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sql = sql + string.Format(" and t1.装表时间 between '{0}' and '{1}'", EscapeSql(dateFrom), EscapeSql(dateTo));
            }
            if (isHook == "1")
            {
                sql = sql + string.Format(" and t1.水表用户号 <> '' and t1.水表用户号 is not null ", isHook);
            }
            else if (isHook == "0")
            {
                sql = sql + string.Format(" and (t1.水表用户号 = '' or t1.水表用户号 is null) ", isHook);
            }

            if (!string.IsNullOrWhiteSpace(userInfo))
            {
                sql = sql + string.Format(" and (t3.工单编号 like '%{0}%' or t1.表身号 like '%{0}%' or t1.装表位置 like '%{0}%' or t1.发表凭证 like '%{0}%' or t2.用户手机 like '%{0}%' or t2.用户身份证号 like '%{0}%' or t2.用户名 like '%{0}%')", EscapeSql(userInfo));
            }
            #endregion
            totalNum = DataBaseHelper.GetRecordCount(sql, out errMsg);
            if (pageSize > 0 && pageIndex > 0)
            {
                int pageMin = pageSize * (pageIndex - 1) + 1;
                int pageMax = pageSize * (pageIndex) + 1;
                sql = DataBaseHelper.GetPagedQuerySql2(sql, sortFields, pageMin, pageMax, direction == "desc");
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
                return meterList;
            }
            foreach (DataRow row in dt.Rows)
            {
                MeterUserModel model = new MeterUserModel();
                model.applyMan = DBTool.ToString(row["申请人"]);
                model.applyPhone = DBTool.ToString(row["用户手机"]);
                model.applySFZH = DBTool.ToString(row["用户身份证号"]);
                model.ID = DBTool.ToInt(row["ID"]);
                model.projectCode = DBTool.ToString(row["工单编号"]);
                model.isHook = DBTool.ToString(row["是否挂接"]);
                meterList.Add(model);
            }

            return meterList;

        }

        /// <summary>
        /// Pages through the resident meters of one work order. The work order filter is always
        /// present, so a null caseNo is formatted as an empty string and matches only rows whose
        /// 工单编号 is ''.
        /// </summary>
        public List<MeterUserModel> getUserMeterInfo(int pageSize, int pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string caseNo, string userMeterInfo, out int totalNum, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            totalNum = 0;
            List<MeterUserModel> meterList = new List<MeterUserModel>();
            string sql = string.Format(@"select * from 居民用户水表表 where 工单编号 = '{0}' ", EscapeSql(caseNo));
            #region 查询条件
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                // This method filters by 更新时间, whereas the meter install queries above filter by
                // 装表时间.
                sql = sql + string.Format(" and 更新时间 between '{0}' and '{1}'", EscapeSql(dateFrom), EscapeSql(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(userMeterInfo))
            {
                sql = sql + string.Format(" and (申请人 like '%{0}%' or 表身号 like '%{0}%')", EscapeSql(userMeterInfo));
            }
            #endregion
            totalNum = DataBaseHelper.GetRecordCount(sql, out errMsg);
            if (pageSize > 0 && pageIndex > 0)
            {
                int pageMin = pageSize * (pageIndex - 1) + 1;
                int pageMax = pageSize * (pageIndex) + 1;
                sql = DataBaseHelper.GetPagedQuerySql2(sql, sortFields, pageMin, pageMax, direction == "desc");
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
                return meterList;
            }
            foreach (DataRow row in dt.Rows)
            {
                MeterUserModel model = new MeterUserModel();
                model.applyMan = DBTool.ToString(row["申请人"]);
                model.applyPhone = DBTool.ToString(row["申请人电话"]);
                model.applySFZH = DBTool.ToString(row["申请人身份证"]);
                model.applyAddress = DBTool.ToString(row["申请人地址"]);
                model.ID = DBTool.ToInt(row["ID"]);
                model.projectCode = DBTool.ToString(row["工单编号"]);
                model.meterCode = DBTool.ToString(row["表身号"]);
                model.materials = DBTool.ToString(row["材质"]);
                model.meterType = DBTool.ToString(row["类别"]);
                model.meterCaliber = DBTool.ToString(row["水表口径"]);
                model.meterSize = DBTool.ToString(row["型号"]);
                model.meterState = DBTool.ToString(row["水表状态"]);
                meterList.Add(model);
            }

            return meterList;

        }

        /// <summary>
        /// Loads resident meter rows for one work order from an uploaded Excel file. Rows whose ID
        /// already belongs to that work order are updated and all others are inserted, all in one
        /// transaction. Returns "导入成功" or "导入失败" in the list.
        /// </summary>
        public List<string> ImportUserInfo(string caseno, string filePath, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> listRet = new List<string>();
            // filePath arrives as a bare file name and is resolved two directory levels above the
            // application base, under BufFile\OutFiles\UpLoadFiles.
            filePath = Directory.GetParent(Directory.GetParent(System.AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + "\\BufFile\\OutFiles\\UpLoadFiles\\" + filePath;
            DataTable dt = ImportOper.ExcelToDataTableNPOI(filePath, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1007";
                errMsg = errMsg + errMsg + ",获取excel数据失败";
                return listRet;
            }
            List<int> listID = new List<int>();
            // Collects the IDs already stored for this work order; an Excel ID is treated as an
            // update only if it appears here.
            foreach (DataRow r in DataBaseHelper.ExecuteDataTable(string.Format("select ID from 居民用户水表表 where 1=1 and 工单编号='{0}'", EscapeSql(caseno)), out errMsg).Rows)
            {
                listID.Add(DBTool.ToInt(r["ID"]));
            }

            string updateSql = "";
            string insertSql = "";
            foreach (DataRow dr in dt.Rows)
            {
                // Rows with a blank 申请人 are skipped entirely, so an empty trailing sheet row
                // produces no statement.
                if (!String.IsNullOrWhiteSpace(DBTool.ToString(dr["申请人"])))
                {
                    string sqlItem = @"insert into 居民用户水表表 ({0}) values ({1});";
                    string updateItem = "update 居民用户水表表 set {0} where ID ={1};";
                    string values = "";
                    string upvalues = "";
                    string keys = "";

                    // 工单编号 always comes first and is taken from caseno, not from the sheet, so
                    // every imported row is tied to the requested work order.
                    upvalues = upvalues + "工单编号='" + EscapeSql(caseno) + "',";
                    values = "'" + EscapeSql(caseno) + "'";
                    keys += "工单编号,";

                    // Each optional column is added only when the sheet has it, so the column
                    // lists grow together. Example: a sheet with 申请人 and 型号 gives keys
                    // "工单编号,申请人,型号," before trimming.
                    if (dt.Columns.Contains("申请人"))
                    {
                        upvalues = upvalues + "申请人='" + EscapeSql(dr["申请人"].ToString()) + "',";
                        values = values + ",'" + EscapeSql(dr["申请人"].ToString()) + "'";
                        keys += "申请人,";
                    }
                    if (dt.Columns.Contains("申请人电话"))
                    {
                        upvalues = upvalues + "申请人电话='" + EscapeSql(dr["申请人电话"].ToString()) + "',";
                        values = values + ",'" + EscapeSql(dr["申请人电话"].ToString()) + "'";
                        keys += "申请人电话,";
                    }
                    if (dt.Columns.Contains("申请人身份证"))
                    {
                        upvalues = upvalues + "申请人身份证='" + EscapeSql(dr["申请人身份证"].ToString()) + "',";
                        values = values + ",'" + EscapeSql(dr["申请人身份证"].ToString()) + "'";
                        keys += "申请人身份证,";
                    }
                    if (dt.Columns.Contains("申请人地址"))
                    {
                        upvalues = upvalues + "申请人地址='" + EscapeSql(dr["申请人地址"].ToString()) + "',";
                        values = values + ",'" + EscapeSql(dr["申请人地址"].ToString()) + "'";
                        keys += "申请人地址,";
                    }
                    if (dt.Columns.Contains("水表口径"))
                    {
                        upvalues = upvalues + "水表口径='" + EscapeSql(dr["水表口径"].ToString()) + "',";
                        values = values + ",'" + EscapeSql(dr["水表口径"].ToString()) + "'";
                        keys += "水表口径,";
                    }
                    if (dt.Columns.Contains("型号"))
                    {
                        upvalues = upvalues + "型号='" + EscapeSql(dr["型号"].ToString()) + "',";
                        values = values + ",'" + EscapeSql(dr["型号"].ToString()) + "'";
                        keys += "型号,";
                    }
                    if (dt.Columns.Contains("材质"))
                    {
                        upvalues = upvalues + "材质='" + EscapeSql(dr["材质"].ToString()) + "',";
                        values = values + ",'" + EscapeSql(dr["材质"].ToString()) + "'";
                        keys += "材质,";
                    }
                    if (dt.Columns.Contains("类别"))
                    {
                        upvalues = upvalues + "类别='" + EscapeSql(dr["类别"].ToString()) + "',";
                        values = values + ",'" + EscapeSql(dr["类别"].ToString()) + "'";
                        keys += "类别,";
                    }
                    // A positive ID known for this work order becomes an update. A positive ID
                    // that is unknown, or no ID at all, becomes an insert, and the ID column is
                    // never written on insert.
                    if (dt.Columns.Contains("ID") && dr["ID"] != null && DBTool.ToInt(dr["ID"]) > 0)
                    {
                        int reid = DBTool.ToInt(dr["ID"]);
                        if (listID.Contains(reid))
                        {
                            // Format is applied to the local template copy, and the trailing comma
                            // is trimmed, just before the statement is appended to the batch.
                            updateItem = string.Format(updateItem, upvalues.TrimEnd(','), reid);
                            updateSql += updateItem;
                        }
                        else
                        {
                            sqlItem = string.Format(sqlItem, keys.Trim(','), values.Trim(','));
                            insertSql += sqlItem;
                        }
                    }
                    else
                    {
                        sqlItem = string.Format(sqlItem, keys.Trim(','), values.Trim(','));
                        insertSql += sqlItem;
                    }
                }
            }

            // All updates run as one batch and then all inserts as another on the same command and
            // transaction. Updates always go first, and a failure in either batch rolls back both.
            DbConnection conn = DatabaseHelper.Instance.DefaultConnection;
            conn.Open();
            DbCommand dd = conn.CreateCommand();
            DbTransaction trans = conn.BeginTransaction();
            dd.Transaction = trans;
            try
            {
                if (updateSql != "")
                {
                    dd.CommandText = updateSql;
                    dd.ExecuteNonQuery();
                }
                if (insertSql != "")
                {
                    dd.CommandText = insertSql;
                    dd.ExecuteNonQuery();
                }
                trans.Commit();
                listRet.Add("导入成功");
            }
            catch (Exception ex)
            {
                // On failure the exception text is appended to errMsg and status 11001 is set; the
                // returned list then holds "导入失败" instead of the success marker.
                trans.Rollback();
                conn.Close();
                statusCode = "11001";
                errMsg = errMsg + ex.Message;
                listRet.Add("导入失败");
            }
            return listRet;
        }


        /// <summary>
        /// Same as the resident meter list, but only meters whose status is 已发表 or 退表中 are
        /// returned. Meters already marked by BackUserMeter therefore stay visible.
        /// </summary>
        public List<MeterUserModel> getBackUserMeterInfo(int pageSize, int pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string caseNo, string userMeterInfo, out int totalNum, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            totalNum = 0;
            List<MeterUserModel> meterList = new List<MeterUserModel>();
            string sql = string.Format(@"select * from 居民用户水表表 where 工单编号 = '{0}' and  (水表状态 = '已发表' or 水表状态 = '退表中')", EscapeSql(caseNo));
            #region 查询条件
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sql = sql + string.Format(" and 更新时间 between '{0}' and '{1}'", EscapeSql(dateFrom), EscapeSql(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(userMeterInfo))
            {
                // The keyword also searches 水表状态, so typing a status narrows the results within
                // the two allowed states.
                sql = sql + string.Format(" and (申请人 like '%{0}%' or 表身号 like '%{0}%' or 水表状态 like '%{0}%')", EscapeSql(userMeterInfo));
            }
            #endregion
            totalNum = DataBaseHelper.GetRecordCount(sql, out errMsg);
            if (pageSize > 0 && pageIndex > 0)
            {
                int pageMin = pageSize * (pageIndex - 1) + 1;
                int pageMax = pageSize * (pageIndex) + 1;
                sql = DataBaseHelper.GetPagedQuerySql2(sql, sortFields, pageMin, pageMax, direction == "desc");
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
                return meterList;
            }
            foreach (DataRow row in dt.Rows)
            {
                MeterUserModel model = new MeterUserModel();
                model.applyMan = DBTool.ToString(row["申请人"]);
                model.applyPhone = DBTool.ToString(row["申请人电话"]);
                model.applySFZH = DBTool.ToString(row["申请人身份证"]);
                model.applyAddress = DBTool.ToString(row["申请人地址"]);
                model.ID = DBTool.ToInt(row["ID"]);
                model.projectCode = DBTool.ToString(row["工单编号"]);
                model.meterCode = DBTool.ToString(row["表身号"]);
                model.materials = DBTool.ToString(row["材质"]);
                model.meterType = DBTool.ToString(row["类别"]);
                model.meterCaliber = DBTool.ToString(row["水表口径"]);
                model.meterSize = DBTool.ToString(row["型号"]);
                model.meterState = DBTool.ToString(row["水表状态"]);
                meterList.Add(model);
            }

            return meterList;

        }

        /// <summary>
        /// Marks one or more resident meters as 退表中. ID is a comma-separated list. Returns a list
        /// holding "succsee" on success and an empty list otherwise.
        /// </summary>
        public List<string> BackUserMeter(string ID, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> strList = new List<string>();
            try
            {
                // Each ID is escaped and quoted separately. Example: "3,5" becomes '3','5' for the
                // IN clause. A null ID throws here and ends up in the catch with status 1004.
                ID = string.Join(",", ID.Split(',').Select(a =>
                {
                    return string.Format("'{0}'", EscapeSql(a));
                }));
                // Zero affected rows, or any error text, raises an exception, so the failure
                // handling is shared with the catch block below.
                if (DataBaseHelper.ExecuteNonQuery(string.Format("update 居民用户水表表 set 水表状态 = '退表中' where ID in ({0})", ID), out errMsg) < 1 || !string.IsNullOrWhiteSpace(errMsg))
                {
                    throw new Exception("修改状态失败！");
                }
                strList.Add("succsee");
            }
            catch (Exception ex)
            {
                statusCode = "1004";
                errMsg = ex.Message;
            }
            return strList;
        }
        #endregion

        /// <summary>
        /// Doubles single quotes so a value can sit inside a SQL string literal: a'b becomes a''b.
        /// null is returned unchanged, and string.Format then renders it as an empty string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
