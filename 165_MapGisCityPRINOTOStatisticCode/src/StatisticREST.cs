/*
 * Exposes the statistic operations as a WCF service and turns each call into one call on a shared
 * Statistic object. Most operations follow the same path: declare empty locals for the out values,
 * call the matching Statistic method, then copy status code, message, rows, total and the type and
 * payload pair into a new Results<T>, echoing the requested page index. The JSON-only reports
 * return just a payload string under a fixed "json" tag. The role lookup is the one operation that
 * queries the business database directly, mapping each row into MyUserData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;
using ZaldeDex.Code.Entity;
using RalveNia.DAL.SoldeNex;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;
using System.ServiceModel;
using DatabaseDAL;
using System.Data;
namespace MapGisCity_PRINOTO_Statistic.Code
{
    /// <summary>
    /// 统计服务提供接口实现类
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class StatisticREST : IStatisticREST
    {
        /// <summary>
        /// One Statistic instance per StatisticREST instance, used by every operation below.
        /// Because the behavior sets ConcurrencyMode.Multiple, WCF may run several calls on the
        /// same service instance at once, so this object can be used by more than one call at a
        /// time.
        /// </summary>
        Statistic statistic = new Statistic();
        /// <summary>
        /// Only the four ExportData fields reach the export, in the order sumType, type, jsonOrSql,
        /// exportedXlsName; userid is not passed on, and the string the export returns goes
        /// straight back to the client.
        /// </summary>
        public string ExportStatistic(string userid, ExportData data)
        {
            return statistic.export2XlsFromJsonOrSql(data.sumType, data.type, data.jsonOrSql, data.exportedXlsName);
        }

        public List<MyUserData> GetUsersByRole(string userid, string userrole)
        {
            List<MyUserData> myUserDatas = new List<MyUserData>();
            // Returns the name and user id of every user whose role row belongs to a group named
            // userrole. Before the role name is placed inside the quoted literal, null becomes an
            // empty string and each single quote is doubled, so O'Neil is sent as O''Neil.
            string sql = string.Format(@"
                    select users.名称,role1.用户id from FLOW_USERS users , (select role.用户ID from FLOW_USER_ROLE role left join FLOW_GROUPS groups on role.机构ID = groups.机构ID where groups.名称 = '{0}') role1
                    where users.[用户ID] = role1.用户ID", (userrole ?? "").Replace("'", "''"));
            // Any exception from the query or from reading a column is swallowed. The caller then
            // gets whatever rows were added before the failure, or an empty list, and gets no
            // error status.
            try
            {
                DataTable userDataTable = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
                // The row count is read once before the loop starts. The column names 名称 and 用户id
                // must match the aliases in the SELECT, or the indexer throws and the catch ends
                // the loop early.
                for (int i = 0, count = userDataTable.Rows.Count; i < count; i++)
                {
                    DataRow dr = userDataTable.Rows[i];
                    MyUserData myUserData = new MyUserData();
                    myUserData.usename = dr["名称"].ToString();
                    myUserData.userid = dr["用户id"].ToString();
                    myUserDatas.Add(myUserData);
                }
            }
            catch { }
            // Always non-null: the list is created before the try, so a failed query yields an
            // empty list rather than null.
            return myUserDatas;
        }
        /// <summary>
        /// 通知书缴费统计
        /// </summary>
        /// <param name="userid">当前登录人id</param>
        /// <param name="area">区域</param>
        /// <param name="station">管辖站</param>
        /// <param name="noticeStartDate">通知书开始时间</param>
        /// <param name="noticeEndDate">通知书截止时间</param>
        /// <param name="payStartDate">实际缴费开始时间</param>
        /// <param name="payEndDate">实际缴费截止时间</param>
        /// <param name="projectType">通知书类型</param>
        /// <param name="acceptNo">受理编号</param>
        /// <param name="designer">设计单位</param>
        /// <param name="feeNo">缴费通知单号</param>
        /// <param name="isPay">是否完全缴费</param>
        /// <param name="isBack">是否需要退费</param>
        /// <param name="pageIndex">分页的页索引</param>
        /// <param name="pageSize">分页的每页显示的记录数</param>
        /// <param name="sortFields">分页的排序字段</param>
        /// <param name="direction">分页的排序方向</param>
        /// <returns>通知书缴费统计</returns>
        public Results<TZJFStatisticModel> TZJFStatistic(string userid, string area, string station, string noticeStartDate, string noticeEndDate, string payStartDate, string payEndDate, string projectType, string acceptNo, string designer, string feeNo, string isPay, string isBack, int pageIndex, int pageSize, string sortFields, string direction, string isPrjOrDesigner)
        {

            Results<TZJFStatisticModel> results = new Results<TZJFStatisticModel>();
            // Each out local starts empty so the reply holds a defined value even where Statistic
            // leaves one unchanged. The method also expects an isPrjOrDesigner argument, placed
            // between jsonOrSql and conditionString.
            string statusCode = "";
            string errMsg = "";
            string resolveType = "";
            string jsonOrSql = "";
            string conditionString = "";
            int totalRcdNum = 0;
            // Statistic fills the total record count, status, error message, type tag, payload
            // string and condition text through out parameters, and returns only the rows of the
            // requested page.
            List<TZJFStatisticModel> zjfsa = statistic.TZJFStatistic(userid, area, station, noticeStartDate, noticeEndDate, payStartDate, payEndDate, projectType, acceptNo, designer, feeNo, isPay, isBack, pageIndex, pageSize, sortFields, direction, out totalRcdNum, out statusCode, out errMsg, out resolveType, out jsonOrSql, isPrjOrDesigner, out conditionString);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = zjfsa;
            // The page index is the one the caller sent, not a value computed by Statistic.
            // Requesting page 3 therefore reports page 3 even when the total count holds fewer
            // pages.
            results.currentPageIndex = pageIndex;
            results.totalRcdNum = totalRcdNum;
            results.type = resolveType;
            results.jsonOrSql = jsonOrSql;
            // Of all the paged reports, only this one fills conditionString; the others leave it
            // null from the constructor.
            results.conditionString = conditionString;
            return results;
        }

        /// <summary>
        /// 工程预算统计
        /// </summary>
        /// <param name="userid">登录用户ID</param>
        /// <param name="areaID">区域</param>
        /// <param name="stationID">管辖站ID</param>
        /// <param name="builderID">报建单位ID</param>
        /// <param name="YsStartDate">预算开始日期</param>
        /// <param name="YsEndDate">预算截止日期</param>
        /// <param name="projectTypeID">工程类型ID</param>
        /// <param name="acceptNo">受理单号</param>
        /// <param name="designerID">设计单位</param>
        /// <param name="pageIndex">请求页秒针</param>
        /// <param name="pageSize">分页大小</param>
        /// <returns>工程预算统计</returns>
        public Results<GCYSStatisticModel> GCYSStatistic(string userid, string areaID, string stationID, string builderID, string YsStartDate, string YsEndDate, string projectTypeID, string acceptNo, string designerID, int pageIndex, int pageSize, string sortFields, string direction)
        {
            // Same envelope pattern as TZJFStatistic, but with no condition-string output, so
            // conditionString stays null in this reply.
            Results<GCYSStatisticModel> results = new Results<GCYSStatisticModel>();
            string statusCode = "";
            string errMsg = "";
            string resolveType = "";
            string jsonOrSql = "";
            int totalRcdNum = 0;
            // Arguments are passed positionally. Reordering the string parameters here or in the
            // contract would silently swap filters such as builderID and designerID, since all of
            // them are strings.
            List<GCYSStatisticModel> zjfsa = statistic.GCYSStatistic(userid, areaID, stationID, builderID, YsStartDate,
            YsEndDate, projectTypeID, acceptNo, designerID, pageIndex, pageSize, sortFields, direction,
            out totalRcdNum, out statusCode, out errMsg, out resolveType, out jsonOrSql);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = zjfsa;
            results.currentPageIndex = pageIndex;
            results.totalRcdNum = totalRcdNum;
            results.type = resolveType;
            results.jsonOrSql = jsonOrSql;
            return results;
        }

        /// <summary>
        /// 工程决算统计
        /// </summary>
        /// <param name="userid">登录用户ID</param>
        /// <param name="areaID">区域</param>
        /// <param name="stationID">管辖站ID</param>
        /// <param name="JsStartDate">决算开始日期</param>
        /// <param name="JsEndDate">决算截止日期</param>
        /// <param name="projectTypeID">工程类型ID</param>
        /// <param name="acceptNo">受理单号</param>
        /// <param name="settlementerID">结算单位</param>
        /// <param name="builder">建设单位</param>
        /// <param name="pageIndex">请求页秒针</param>
        /// <param name="pageSize">分页大小</param>
        /// <returns>工程决算统计</returns>
        public Results<GCJSStatisticModel> GCJSStatistic(string userid, string areaID,
            string stationID, string JsStartDate, string JsEndDate, string projectTypeID, string acceptNo,
            string settlementerID, string builder, string jsdCode, int pageIndex, int pageSize, string sortFields, string direction)
        {
            // Settlement report, built the same way. The extra jsdCode filter is passed between
            // builder and pageIndex.
            Results<GCJSStatisticModel> results = new Results<GCJSStatisticModel>();
            string statusCode = "";
            string errMsg = "";
            string resolveType = "";
            string jsonOrSql = "";
            int totalRcdNum = 0;
            List<GCJSStatisticModel> zjfsa = statistic.GCJSStatistic(userid, areaID, stationID, JsStartDate,
         JsEndDate, projectTypeID, acceptNo, settlementerID, builder, jsdCode, pageIndex, pageSize, sortFields, direction,
         out totalRcdNum, out statusCode, out errMsg, out resolveType, out jsonOrSql);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = zjfsa;
            results.currentPageIndex = pageIndex;
            results.totalRcdNum = totalRcdNum;
            results.type = resolveType;
            results.jsonOrSql = jsonOrSql;
            return results;
        }

        /// <summary>
        /// 工程实收统计
        /// </summary>
        /// <param name="userid">登录用户ID</param>
        /// <param name="areaID">区域</param>
        /// <param name="stationID">管辖站ID</param>
        /// <param name="projectTypeID">工程类型ID</param>
        /// <param name="acceptNo">受理单号</param>
        /// <param name="settlementerID">结算单位</param>
        /// <param name="builder">建设单位</param>
        /// <param name="SlstartDate">实收开始日期</param>
        /// <param name="SlendDate">实收截止日期</param>
        /// <param name="pageIndex">分页的页索引</param>
        /// <param name="pageSize">分页的大小</param>
        /// <returns>工程实收统计</returns>
        public Results<GCSSSLStatisticModel> GCSSSLStatistic(string userid, string areaID,
            string stationID, string projectTypeID, string acceptNo, string settlementerID, string builder, string SlstartDate,
            string SlendDate, int pageIndex, int pageSize, string sortFields, string direction)
        {
            // Paid-in report; the collection date range SlstartDate..SlendDate comes after the
            // builder filter in the call.
            Results<GCSSSLStatisticModel> results = new Results<GCSSSLStatisticModel>();
            string statusCode = "";
            string errMsg = "";
            string resolveType = "";
            string jsonOrSql = "";
            int totalRcdNum = 0;
            List<GCSSSLStatisticModel> zjfsa = statistic.GCSSSLStatistic(userid, areaID, stationID, projectTypeID, acceptNo, settlementerID, builder, SlstartDate,
            SlendDate, pageIndex, pageSize, sortFields, direction, out totalRcdNum, out statusCode, out errMsg, out resolveType, out jsonOrSql);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = zjfsa;
            results.currentPageIndex = pageIndex;
            results.totalRcdNum = totalRcdNum;
            results.type = resolveType;
            results.jsonOrSql = jsonOrSql;
            return results;
        }

        /// <summary>
        /// 工程欠费预警
        /// 总欠费的预警标准：工程立项时按实际施工总建筑面积和面积标准换算的预收工程费﹥0 AND (预收的未收或未收完整的工程设计费+预收的未收或未收完整的工程费)≥[工程立项时按实际施工总建筑面积和面积标准换算的预收工程费]/2.
        ///其中：
        ///1、工程业务系统中，「工程含报建情况」表的“工程承发包合同个人同意书按建筑面积及面积标准折算的建设费用”表示工程立项时按实际施工总建筑面积和面积标准换算的预收工程费【前提条件之一：工程立项时，工程含报建情况表的应用阶段=报建】
        /// 2、计费系统中，根据计费受理编号可以在「计费_通知书信息表」表中找到「单项工程在项目中的缴费序号」【通过工程号，来关联工程业务系统的「工程基本情况表」的相关信息，以获取工程立项阶段建筑面积的相关信息，前提条件之二：工程号是工程立项阶段使用的工程编号】，和计费系统按实际施工总面积和面积标准生成的预收费用总金额数值【前提条件之三：计费系统按实际施工总面积和面积标准生成的预收费用总金额数值>0】。
        /// 3、计费系统中，根据计费受理编号或者缴费通知单号可以在「计费_已缴费费用表」表中找到「工程设计费」、「工程费」的金额，来计算「预收的工程设计费与工程费」的总额
        /// 以上三个条件需要同时满足，才能够进行预警处理。
        /// </summary>
        /// <param name="userid">登录用户ID</param>
        /// <param name="areaID">区域</param>
        /// <param name="stationID">管辖站ID</param>
        /// <param name="projectTypeID">工程类型ID</param>
        /// <param name="acceptNo">受理单号</param>
        /// <param name="projectStatus">工程状态</param>
        /// <param name="SlstartDate">实收开始日期</param>
        /// <param name="SlendDate">实收截止日期</param>
        /// <param name="workState">工作状态</param>
        /// <returns>工程欠费预警</returns>
        public Results<GCQFYHStatisticModel> GCQFYHStatistic(string userid, string areaID,
            string stationID, string projectTypeID, string acceptNo, string projectStatus, string SlstartDate,
            string SlendDate, int pageIndex, int pageSize, string sortFields, string direction, string workState)
        {
            // Arrears-warning report. The method here only collects and forwards the filters;
            // workState is passed after direction and before the out parameters. Nothing in this
            // method applies the warning rule from the summary, so the rows come back exactly as
            // Statistic returns them.
            Results<GCQFYHStatisticModel> results = new Results<GCQFYHStatisticModel>();
            string statusCode = "";
            string errMsg = "";
            string resolveType = "";
            string jsonOrSql = "";
            int totalRcdNum = 0;
            List<GCQFYHStatisticModel> zjfsa = statistic.GCQFYHStatistic(userid, areaID, stationID, projectTypeID, acceptNo, projectStatus, SlstartDate,
            SlendDate, pageIndex, pageSize, sortFields, direction, workState, out totalRcdNum, out statusCode, out errMsg, out resolveType, out jsonOrSql);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = zjfsa;
            results.currentPageIndex = pageIndex;
            results.totalRcdNum = totalRcdNum;
            results.type = resolveType;
            results.jsonOrSql = jsonOrSql;
            return results;
        }

        /// <summary>
        /// 施工单位材料统计
        /// </summary>
        /// <param name="userid">登录用户ID</param>
        /// <param name="areaID">区域</param>
        /// <param name="stationID">管辖站ID</param>
        /// <param name="ClStartDate">材料送检开始日期</param>
        /// <param name="ClEndDate">材料送检截止日期</param>
        /// <param name="acceptNo">受理单号</param>
        /// <param name="builder">建设单位</param>
        /// <param name="ClName">材料名称</param>
        /// <param name="ClSpec">材料规格</param>
        /// <returns>施工单位材料</returns>
        public Results<GCCLStatisticModel> GCCLStatistic(string userid, string areaID,
            string stationID, string ClStartDate, string ClEndDate, string acceptNo, string builder, string ClName, string ClSpec,
            int pageIndex, int pageSize, string sortFields, string direction)
        {
            // Construction material report; the envelope is filled exactly as in the other paged
            // reports, with conditionString left null.
            Results<GCCLStatisticModel> results = new Results<GCCLStatisticModel>();
            string statusCode = "";
            string errMsg = "";
            string resolveType = "";
            string jsonOrSql = "";
            int totalRcdNum = 0;
            List<GCCLStatisticModel> zjfsa = statistic.GCCLStatistic(userid, areaID, stationID, ClStartDate, ClEndDate, acceptNo, builder, ClName, ClSpec,
            pageIndex, pageSize, sortFields, direction, out totalRcdNum, out statusCode, out errMsg, out resolveType, out jsonOrSql);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = zjfsa;
            results.currentPageIndex = pageIndex;
            results.totalRcdNum = totalRcdNum;
            results.type = resolveType;
            results.jsonOrSql = jsonOrSql;
            return results;
        }

        /// <summary>
        /// 施工单位设备统计
        /// </summary>
        /// <param name="userid">登录用户ID</param>
        /// <param name="areaID">区域</param>
        /// <param name="stationID">管辖站ID</param>
        /// <param name="ClStartDate">设备送检开始日期</param>
        /// <param name="ClEndDate">设备送检截止日期</param>
        /// <param name="acceptNo">受理单号</param>
        /// <param name="builder">建设单位</param>
        /// <param name="ClName">设备名称</param>
        /// <param name="ClSpec">设备规格</param>
        /// <returns>施工单位设备统计</returns>
        public Results<GCSBStatisticModel> GCSBStatistic(string userid, string areaID,
            string stationID, string ClStartDate, string ClEndDate, string acceptNo, string builder, string ClName, string ClSpec,
            int pageIndex, int pageSize, string sortFields, string direction)
        {
            // Equipment report. It takes the same parameter list as the material report, and its
            // ClName and ClSpec hold the equipment name and specification.
            Results<GCSBStatisticModel> results = new Results<GCSBStatisticModel>();
            string statusCode = "";
            string errMsg = "";
            string resolveType = "";
            string jsonOrSql = "";
            int totalRcdNum = 0;
            List<GCSBStatisticModel> zjfsa = statistic.GCSBStatistic(userid, areaID, stationID, ClStartDate, ClEndDate, acceptNo, builder, ClName, ClSpec,
            pageIndex, pageSize, sortFields, direction, out totalRcdNum, out statusCode, out errMsg, out resolveType, out jsonOrSql);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = zjfsa;
            results.currentPageIndex = pageIndex;
            results.totalRcdNum = totalRcdNum;
            results.type = resolveType;
            results.jsonOrSql = jsonOrSql;
            return results;
        }

        /// <summary>
        /// 勘察人员统计
        /// </summary>
        /// <param name="userid">用户id</param>
        /// <param name="area">区域</param>
        /// <param name="station">管辖站</param>
        /// <param name="startDate">开始日期</param>
        /// <param name="endDate">截至日期</param>
        /// <returns></returns>
        public Results<TZJFStatisticModel> KCRYStatistic(string userid, string area,
            string station, string startDate, string endDate)
        {
            // The object initializer runs after the constructor, so getMe stays an empty list, the
            // counts stay zero and say is a fresh Status with nothing set. The client gets only
            // the string Statistic returns, tagged "json". TZJFStatisticModel serves only as the
            // type argument here; no rows of that type are returned.
            return new Results<TZJFStatisticModel>()
            {
                jsonOrSql = statistic.KCRYStatistic(userid, area, station, startDate, endDate),
                type = "json"
            };
        }

        /// <summary>
        /// 设备安装统计功能实现
        /// </summary>
        /// <param name="userid">当前登录人id</param>
        /// <param name="area">区域</param>
        /// <param name="station">管辖站</param>
        /// <param name="startDate">开始时间</param>
        /// <param name="endDate">结束时间</param>
        /// <returns>返回设备安装统计的结果</returns>
        public Results<TZJFStatisticModel> SBAZStatistic(string userid, string type,
            string area, string station, string startDate, string endDate, string builder)
        {
            // Same JSON-only reply as KCRYStatistic. The type parameter passed to Statistic is a
            // filter argument and has no effect on the reply's type tag, which is always "json".
            return new Results<TZJFStatisticModel>()
            {
                jsonOrSql = statistic.SBAZStatistic(userid, type, area, station, startDate, endDate, builder),
                type = "json"
            };
        }

        /// <summary>
        /// 勘察外委统计
        /// <param name="userid">登录用户编号</param>
        /// <param name="operatorName">操作员名称</param>
        /// <param name="area">区域</param>
        /// <param name="station">管辖站</param>
        /// <param name="startDate">开始时间</param>
        /// <param name="endDate">结束时间</param>
        /// </summary>
        public Results<TZJFStatisticModel> KCRYWGStatisic(string userid, string operatorName,
            string area, string station, string startDate, string endDate)
        {
            // JSON-only reply, built the same way, with operatorName forwarded as an extra filter.
            return new Results<TZJFStatisticModel>()
            {
                jsonOrSql = statistic.KCRYWGStatisic(userid, operatorName, area, station, startDate, endDate),
                type = "json"
            };
        }

        /// <summary>
        /// 施工单位送检计划统计
        /// </summary>
        /// <param name="userid">用户编号</param>
        /// <param name="acceptMan">运营人员</param>
        /// <param name="area">所属区域</param>
        /// <param name="station">管辖站</param>
        /// <param name="acceptNo">受理编号</param>
        /// <param name="builder">建设单位</param>
        /// <param name="ClName">材料名称</param>
        /// <param name="ClSpec">材料规格</param>
        /// <param name="isQueryAll">是否查询全部</param>
        /// <param name="pageIndex">分页-页索引</param>
        /// <param name="pageSize">分页-分页大小</param>
        /// <param name="sortFields">分页-排序字段集</param>
        /// <param name="direction">分页-排序方向</param>
        /// <returns>施工单位送检计划</returns>
        public Results<GCJHCLStatisticModel> GCJHCLStatistic(string userid, string acceptMan, string area, string station, string startDate, string endDate,
               string acceptNo, string builder, string ClName, string ClSpec, string isQueryAll, int pageIndex, int pageSize, string sortFields, string direction)
        {
            // Submission-plan report, built the same way. isQueryAll is forwarded as a string next
            // to the other filters and takes no part in the paging values echoed here.
            Results<GCJHCLStatisticModel> results = new Results<GCJHCLStatisticModel>();
            string statusCode = "";
            string errMsg = "";
            string resolveType = "";
            string jsonOrSql = "";
            int totalRcdNum = 0;
            List<GCJHCLStatisticModel> zjfsa = statistic.GCJHCLStatistic(userid, acceptMan, area, station, startDate, endDate,
                acceptNo, builder, ClName, ClSpec, isQueryAll, pageIndex, pageSize, sortFields, direction, out totalRcdNum,
                out statusCode, out errMsg, out resolveType, out jsonOrSql);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = zjfsa;
            results.currentPageIndex = pageIndex;
            results.totalRcdNum = totalRcdNum;
            results.type = resolveType;
            results.jsonOrSql = jsonOrSql;
            return results;
        }

        /// <summary>
        /// 批量写入受理编号列表值
        /// </summary>
        /// <param name="userid">当前登录人id</param>
        /// <param name="modifytime">修改时间</param>
        /// <param name="acceptNos">受理编号列表</param>
        /// <returns>返回写入后的受理编号列表</returns>
        public Results<int> BatchUpdateAcceptNo(string userid, string modifytime, string acceptNos)
        {
            // Unlike the reports, the userid is not forwarded. Statistic gets only modifytime and
            // the acceptNos string and sets just the error message.
            Results<int> results = new Results<int>();
            string statusCode = "";
            string errMsg = "";
            string resolveType = "";
            string jsonOrSql = "";
            int totalRcdNum = 0;
            // statusCode is never assigned after its empty initializer, so the reply's status code
            // is always an empty string and only errMsg carries the outcome.
            List<int> zjfsa = statistic.BatchUpdateAcceptNo(modifytime, acceptNos, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = zjfsa;
            // No paging applies to this operation, so the page index is fixed at 0 and the total
            // stays at 0.
            results.currentPageIndex = 0;
            results.totalRcdNum = totalRcdNum;
            results.type = resolveType;
            results.jsonOrSql = jsonOrSql;
            return results;
        }

        /// <summary>
        /// GIS人员统计功能
        /// </summary>
        /// <param name="userid">当前登陆人id</param>
        /// <param name="startDate">开始时间</param>
        /// <param name="endDate">结束时间</param>
        /// <returns>返回GIS人员统计功能</returns>
        public Results<TZJFStatisticModel> GISRYStatistic(string userid, string startDate, string endDate)
        {
            // JSON-only reply filtered by date range alone; getMe stays empty.
            return new Results<TZJFStatisticModel>()
            {
                jsonOrSql = statistic.GISRYStatistic(userid, startDate, endDate),
                type = "json"
            };
        }

        /// <summary>
        /// GIS人员绩效统计功能
        /// </summary>
        /// <param name="userid">当前登陆人id</param>
        /// <param name="startDate">开始时间</param>
        /// <param name="endDate">结束时间</param>
        /// <returns>返回GIS人员统计功能</returns>
        public Results<TZJFStatisticModel> GISRYStatisticV1(string userid, string startDate, string endDate)
        {
            // Same shape as GISRYStatistic, but calls the V1 Statistic method. The two can return
            // different payloads for the same dates.
            return new Results<TZJFStatisticModel>()
            {
                jsonOrSql = statistic.GISRYStatisticV1(userid, startDate, endDate),
                type = "json"
            };
        }

        public string QueryFromSql(string userid, string selectSql)
        {
            // Only the SELECT text reaches Statistic, and its string result is returned as it is,
            // with no Results envelope around it.
            return statistic.QueryFromSql(selectSql);
        }

        public string StatisticTest3(string userid)
        {
            // Like StatisticTest4, this passes the user id through and returns Statistic's string
            // with no envelope.
            return statistic.StatisticTest3(userid);
        }

        public string StatisticTest4(string userid)
        {
            return statistic.StatisticTest4(userid);
        }
    
    
    }
}
