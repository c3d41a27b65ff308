/*
 * Reads and updates the tables used for completion drawings in project management. It lists the
 * review events tied to a household-meter case and looks up a former user record in the billing
 * database by file number. It copies a case's 竣工图编号 and 竣工图 from its acceptance table into the
 * application and GIS update tables. It also pages the pipeline cases whose 竣工图负责人 is the calling
 * user. Every method reports through statusCode and errMsg, starting from "0000" and an empty
 * message, and passes each caller value through EscapeSql before placing it in SQL text. The
 * paging method counts all matching rows first and only then wraps the query for the requested
 * page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Robot;
using CityServer.Lawer;
using CityWorkFlow.Module;

namespace PelraRel
{
    public partial class ProjectManageOper
    {
        /// <summary>
        /// Returns one ReworkModel per row of 部分装表审核事件表 whose 户表工单编号 equals caseNo. The derived
        /// table groups FLOWDOINGCASE by case and activity, and the stuff/for xml path subquery
        /// joins every 承办人 of that group into 所有承办人. For example, handlers A and B first give
        /// ",A,B", and stuff then drops the leading comma to give "A,B". A case with several
        /// activity rows joins once per activity, so the same event can appear more than once in
        /// the list.
        /// </summary>
        public List<ReworkModel> GetExamineTableData(string caseNo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<ReworkModel> rtnReworkList = new List<ReworkModel>();
            string strSql = string.Format(@"select * from 部分装表审核事件表 t left join (
            select 案件编号,活动名称,
            stuff((select ','+承办人 from  FLOWDOINGCASE  
            where t1.案件编号=案件编号 and t1.活动名称 = 活动名称 
            for xml path('')),1,1,'') as 所有承办人   
            from FLOWDOINGCASE t1 group by t1.案件编号,t1.活动名称) t2 
            on t.工单编号 = t2.案件编号 where t.户表工单编号 = '{0}'", EscapeSql(caseNo));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, out errMsg);
            // A null table and a non-empty driver message both map to code 1004 with an empty
            // list, not null. Callers must therefore read statusCode to tell a failure apart from
            // a case with no events.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "获取返工信息失败";
                return rtnReworkList;
            }
            foreach (DataRow drow in dt.Rows)
            {
                ReworkModel model = new ReworkModel();
                model.caseNo = DBTool.ToString(drow["工单编号"]);
                model.caseState = DBTool.ToString(drow["事件状态"]);
                model.currentNode = DBTool.ToString(drow["活动名称"]);
                model.Reportr = DBTool.ToString(drow["上报人名称"]);
                model.ReportTime = DBTool.ToString(drow["上报时间"]);
                model.Reason = DBTool.ToString(drow["报装备注"]);
                rtnReworkList.Add(model);
            }

            return rtnReworkList;
        }

        /// <summary>
        /// Runs in two steps. It first rejects a file number already recorded for this case, then
        /// reads the user's details from YHDA in the billing database, which is reached through the
        /// server name stored in the data dictionary.
        /// </summary>
        public List<UserInfoModel> GetPrjOldUserInfo(string fileCode, string caseCode, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<UserInfoModel> prjOldUserInfo = new List<UserInfoModel>();
            string strSql = string.Format(@"select * from [dbo].[户表报装用户水表表] where 工单编号='{0}' and 档案编号='{1}'", 
                                                   EscapeSql(caseCode), EscapeSql(fileCode));
            // ExecuteScalar returns the first column of the first row, or null when nothing
            // matches, and Convert.ToInt32(null) gives 0. Any matching row with a positive first
            // column therefore stops the lookup with code 1001.
            int count = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(strSql));
            if (count > 0)
            {
                statusCode = "1001";
                errMsg = "该档案编号已存在，请重新填写";
                return prjOldUserInfo;
            }

            // The dictionary value is placed as is inside brackets as the first part of a
            // four-part name, so it must name a server that the local database can reach.
            string netIp = WorkFlowSupport.getDataDictValue("营业数据库IP");
            strSql = string.Format("select * from [{0}].[ZLS50_GXBH].[dbo].[YHDA] where bh = '{1}'",
                                               netIp, EscapeSql(fileCode));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "获取信息失败";
                return prjOldUserInfo;
            }
            // Maps the billing columns onto the model one row at a time. ApplyUseWater, MeterDN
            // and MeterReadType have no source column in YHDA and are always left empty.
            foreach (DataRow row in dt.Rows)
            {
                UserInfoModel model = new UserInfoModel();
                model.FileCode = DBTool.ToString(row["bh"]);
                model.UserName = DBTool.ToString(row["hm"]);
                model.Addr = DBTool.ToString(row["dz"]);
                model.Tel = DBTool.ToString(row["dh1"]);
                model.Phone = DBTool.ToString(row["Mpn1"]);
                model.Phone2 = DBTool.ToString(row["Mpn2"]);
                model.IdentityCode = DBTool.ToString(row["sfzh"]);
                model.ApplyUseWater = "";
                model.BankCode = DBTool.ToString(row["khyh"]);
                model.BankAccount = DBTool.ToString(row["yhzh"]);
                model.AccountName = DBTool.ToString(row["yhkhm"]);
                model.MeterDN = "";
                model.MeterReadType = "";
                prjOldUserInfo.Add(model);
            }

            return prjOldUserInfo;
        }

        /// <summary>
        /// The flow name selects the source table. 户表报装流程 reads 户表报装验收表 and writes 户表报装申请, and also
        /// writes GIS更新工单表 except at node 竣工图审核. 管道工程自建流程 reads 管道自建竣工验收, and any other flow name
        /// reads 管道招标竣工验收. Both pipeline branches write only GIS更新工单表. The method returns
        /// "success", or null with code 0001.
        /// </summary>
        public string CompletionFigureInfoSync(string caseno, string flowName, string nodeName, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            try
            {
                if (flowName == "户表报装流程")
                {
                    string strSql = string.Format(@"select * from 户表报装验收表 where 工单编号='{0}'", EscapeSql(caseno));
                    // Only the first row of the acceptance table is used if the case has several.
                    DataTable table = DatabaseHelper.Instance.ExecuteDataTable(strSql);
                    if (table == null || table.Rows.Count < 1)
                    {
                        statusCode = "0001";
                        errMsg = "无相关信息";
                        return null;
                    }
                    strSql = string.Format(@"update 户表报装申请 set 竣工图编号='{0}',竣工图='{1}' where 工单编号='{2}'",
                        EscapeSql(DBTool.ToString(table.Rows[0]["竣工图编号"])), EscapeSql(DBTool.ToString(table.Rows[0]["竣工图"])), EscapeSql(caseno));
                    // An update that matches no 户表报装申请 row for the case is treated as a failure,
                    // just like a missing acceptance row.
                    int count = DatabaseHelper.Instance.ExecuteNonQuery(strSql);
                    if (count < 1)
                    {
                        statusCode = "0001";
                        errMsg = "同步信息失败";
                        return null;
                    }

                    // At node 竣工图审核 only 户表报装申请 receives the values, and GIS更新工单表 is left as it
                    // was.
                    if (nodeName != "竣工图审核")
                    {
                        strSql = string.Format(@"update GIS更新工单表 set 竣工图编号='{0}',竣工图='{1}' where 工程编号='{2}'",
                            EscapeSql(DBTool.ToString(table.Rows[0]["竣工图编号"])), EscapeSql(DBTool.ToString(table.Rows[0]["竣工图"])), EscapeSql(caseno));
                        count = DatabaseHelper.Instance.ExecuteNonQuery(strSql);
                        if (count < 1)
                        {
                            statusCode = "0001";
                            errMsg = "同步信息失败";
                            return null;
                        }
                    }
                }
                else if (flowName == "管道工程自建流程")
                {
                    string strSql = string.Format(@"select * from 管道自建竣工验收 where 工单编号='{0}'", EscapeSql(caseno));
                    DataTable table = DatabaseHelper.Instance.ExecuteDataTable(strSql);
                    if (table == null || table.Rows.Count < 1)
                    {
                        statusCode = "0001";
                        errMsg = "无相关信息";
                        return null;
                    }
                    // Rows of GIS更新工单表 are matched on 工程编号, which is compared with the workflow
                    // case number.
                    strSql = string.Format(@"update GIS更新工单表 set 竣工图编号='{0}',竣工图='{1}' where 工程编号='{2}'",
                            EscapeSql(DBTool.ToString(table.Rows[0]["竣工图编号"])), EscapeSql(DBTool.ToString(table.Rows[0]["竣工图"])), EscapeSql(caseno));
                    int count = DatabaseHelper.Instance.ExecuteNonQuery(strSql);
                    if (count < 1)
                    {
                        statusCode = "0001";
                        errMsg = "同步信息失败";
                        return null;
                    }
                }
                else
                {
                    string strSql = string.Format(@"select * from 管道招标竣工验收 where 工单编号='{0}'", EscapeSql(caseno));
                    DataTable table = DatabaseHelper.Instance.ExecuteDataTable(strSql);
                    if (table == null || table.Rows.Count < 1)
                    {
                        statusCode = "0001";
                        errMsg = "无相关信息";
                        return null;
                    }
                    strSql = string.Format(@"update GIS更新工单表 set 竣工图编号='{0}',竣工图='{1}' where 工程编号='{2}'",
                            EscapeSql(DBTool.ToString(table.Rows[0]["竣工图编号"])), EscapeSql(DBTool.ToString(table.Rows[0]["竣工图"])), EscapeSql(caseno));
                    int count = DatabaseHelper.Instance.ExecuteNonQuery(strSql);
                    if (count < 1)
                    {
                        statusCode = "0001";
                        errMsg = "同步信息失败";
                        return null;
                    }
                }

                return "success";
            }
            catch (Exception ex)
            {
                // Any exception, for example from the database helper, becomes code 0001 and
                // carries the exception's own message.
                statusCode = "0001";
                errMsg = ex.Message;
                return null;
            }

        }

        /// <summary>
        /// Lists pipeline cases for the user named by userid. The rows come from the 立项事件 table,
        /// with at least one 施工 row whose 竣工图负责人 is that user. They are then narrowed by the
        /// optional filters, counted and paged.
        /// </summary>
        public List<ProjectInfoModel> GetCompletionFigureInfoOfGDWithPaging(int pageSize, int pageNum, string sortFields,
            string direction, string flowName, string state, string activeName, string bizType, string projectInfo, string dateFrom, string dateTo, string userid,
            out  int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            string joinTable = "";       //验收
            string eventTable = "";      //立项事件
            string buildTable = "";      //竣工施工
            // The numeric userid is turned into a display name, because 竣工图负责人 holds names rather
            // than IDs.
            string userName = WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userid));
            List<ProjectInfoModel> proInfoList = new List<ProjectInfoModel>();
            // Any flow name other than 管道工程自建流程 selects the 招标 tables.
            if (flowName == "管道工程自建流程")
            {
                joinTable = "管道自建竣工验收";
                eventTable = "管道自建立项事件";
                buildTable = "管道自建施工";
            }
            else
            {
                joinTable = "管道招标竣工验收";
                eventTable = "管道招标立项事件";
                buildTable = "管道招标施工";
            }

            // The event table is t1 and the acceptance table is t2, so pID is the acceptance row's
            // ID. The inner join on the 施工 table applies the user filter, and distinct folds the
            // duplicate rows that the joins can produce.
            string strSql = string.Format(@"select distinct t2.ID as pID,t1.*,doing.活动名称,caseJoin.是否结束 from {0} t1
                            left join {1} t2 on t1.工单编号 = t2.工单编号
                            inner join {2} t3 on t1.工单编号 = t3.工单编号
                            left join FLOWDOINGCASE doing on t1.工单编号 = doing.案件编号
                            left join 工单流程状态表 caseJoin on t1.工单编号 = caseJoin.工单编号
                            where t1.事件状态!='注销' and t1.工单编号 is not null and t3.竣工图负责人='{3}'", eventTable, joinTable, buildTable, EscapeSql(userName));

            if (!string.IsNullOrWhiteSpace(state))
            {
                strSql += string.Format(" and caseJoin.是否结束 = '{0}'", EscapeSql(state));
            }
            if (!string.IsNullOrWhiteSpace(activeName))
            {
                strSql += string.Format(" and doing.活动名称 = '{0}'", EscapeSql(activeName));
            }
            if (!string.IsNullOrWhiteSpace(bizType))
            {
                strSql += string.Format(" and t1.工程性质 = '{0}'", EscapeSql(bizType));
            }
            if (!string.IsNullOrWhiteSpace(projectInfo))
            {
                // The trimmed text is matched as a substring of the case number, the project name
                // or the project address.
                strSql += string.Format(" and (t1.工单编号 like '%{0}%' or t1.工程名称 like '%{0}%' or t1.工程地址 like '%{0}%')", EscapeSql(projectInfo.Trim()));
            }
            // The date filter applies only when both bounds are given. A bound that fails to parse
            // becomes DateTime.MinValue, because TryParse overwrites the DateTime.Now start value.
            // Adding one day to dto makes the end exclusive at the next midnight, so records
            // reported at any time on the dateTo day still match.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime dfrom = DateTime.Now;
                DateTime.TryParse(dateFrom, out dfrom);
                DateTime dto = DateTime.Now;
                DateTime.TryParse(dateTo, out dto);
                dto = dto.AddDays(1);
                strSql += string.Format(" and t1.上报时间 >= '{0}' and t1.上报时间 < '{1}' ", dfrom.ToString(), dto.ToString());
            }
            //获取总行数
            totalNum = DatabaseHelper.Instance.GetRecordCount(strSql, ref errMsg);

            // Paging needs a positive size, a positive page number and a sort field. Otherwise
            // every matching row is returned. For example, pageSize 20 and pageNum 3 give rowFrom
            // 41 and rowTo 61.
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int rowFrom = pageSize * (pageNum - 1) + 1;
                int rowTo = pageSize * pageNum + 1;
                strSql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(strSql, sortFields, rowFrom, rowTo, direction == "desc");
            }
            DataTable drow = DatabaseHelper.Instance.ExecuteDataTable(strSql, out errMsg);
            // Unlike the other methods in this class, this one returns null rather than an empty
            // list on failure.
            if (drow == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取工程信息列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            foreach (DataRow row in drow.Rows)
            {
                ProjectInfoModel model = new ProjectInfoModel();
                model.ID = DBTool.ToString(row["pID"]);
                model.CaseNO = DBTool.ToString(row["工单编号"]);
                model.ProjectName = DBTool.ToString(row["工程名称"]);
                model.ProjectAddr = DBTool.ToString(row["工程地址"]);
                model.ActiveName = DBTool.ToString(row["活动名称"]); 
                model.ApplyMan = DBTool.ToString(row["上报人名称"]);
                model.BizType = DBTool.ToString(row["工程性质"]);
                // A 是否结束 value converting to 0 shows "进行中", and any other value shows "已完工".
                model.FinishState = DBTool.ToInt(row["是否结束"]) == 0 ? "进行中" : "已完工";
                model.ReportTime = DBTool.ToDateString(row["上报时间"]);
                model.Area = DBTool.ToString(row["工程区域"]);
                model.EventCode = DBTool.ToString(row["事件编号"]);
                proInfoList.Add(model);
            }
            statusCode = "0000";
            errMsg = "";
            return proInfoList;
        }

    }

    
}
