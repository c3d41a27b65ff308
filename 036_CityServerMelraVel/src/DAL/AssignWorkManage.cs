/*
 * Records dispatch categories and per-person work scores for work orders in 日常派单信息表, and builds
 * score reports and Excel exports from them. Every category write ends in InsetPersonScoreAvg:
 * category inserts, single score edits and batch score edits all call it. It sums the order's
 * category 分值 and spreads the total evenly over the order's 维修人员 and 协助人员 rows in 维修人员工分记录. Each
 * method reports through out parameters: statusCode starts at "0000" and errMsg empty, and chained
 * calls test errMsg, not statusCode, before going on. Queries are built as SQL text, and quoted
 * string values pass through SqlText first. In the report methods, timeType "维修时间" selects orders
 * still at the 处理 node and other values select orders closed at 审核关单; the export methods copy the
 * query results into the first sheet of an .xls template.
 */
using System;
using System.Data;
using CityServer.MelraVel.Model;
using CityServer.Lawer;
using System.Collections.Generic;
using CityServer.LogManager;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System.IO;
using System.Text;

namespace CityServer.MelraVel.DAL
{
    /// <summary>
    /// Keeps no instance fields, only the nested CaseEventInfo type, so nothing carries over
    /// between calls. Each method runs its own statements through DataBaseHelper.
    /// </summary>
    public class AssignWorkManage
    {
        /// <summary>
        /// 新增派工类别
        /// </summary>
        /// <param name="eventId">事件ID</param>
        /// <param name="userName"></param>
        /// <param name="assignTypes"></param>
        /// <param name="errMsg"></param>
        /// <param name="statusCode"></param>
        public void AddAssignType(string eventId, string userName,
            List<AssignTypeModal> assignTypes,
            out string errMsg, out string statusCode)
        {
            // Success values are set first, so every early return below leaves both out parameters
            // assigned, as C# requires.
            statusCode = "0000";
            errMsg = "";
            // A null or empty list is rejected with 1000 before any lookup, so no statement runs.
            if (assignTypes == null || assignTypes.Count == 0)
            {
                statusCode = "1000";
                errMsg = "参数不能为空";
                return;
            }

            // Passing an empty event number makes GetCaseEventInfo look the event up by numeric ID
            // only. The new categories are added to any the event already has;
            // ClearAndAddAssignType is the variant that replaces them.
            var caseEvent = GetCaseEventInfo(eventId, "", out errMsg, out statusCode);

            // Every null return from GetCaseEventInfo leaves errMsg non-blank, so this check also
            // keeps caseEvent from being dereferenced when it is null.
            if (!string.IsNullOrWhiteSpace(errMsg))
                return;

            //批量插入大小类
            BatchAddAssignType(caseEvent.caseNo, caseEvent.eventNo, userName, assignTypes, out errMsg, out statusCode);
        }

        /// <summary>
        /// 清空派工类型并重新添加
        /// </summary>
        /// <param name="eventId">事件Id</param>
        /// <param name="eventNo">事件编号</param>
        /// <param name="userName">操作人</param>
        /// <param name="assignTypes">派工类别数据</param>
        /// <param name="errMsg">错误信息</param>
        /// <param name="statusCode">错误代码</param>
        public void ClearAndAddAssignType(string eventId, string eventNo,
            string userName, List<AssignTypeModal> assignTypes,
            out string errMsg, out string statusCode)
        {
            statusCode = "0000";
            errMsg = "";
            if (assignTypes == null || assignTypes.Count == 0)
            {
                statusCode = "1000";
                errMsg = "参数不能为空";
                return;
            }

            // Unlike AddAssignType, the caller's event number can select the event here.
            var caseEvent = GetCaseEventInfo(eventId, eventNo, out errMsg, out statusCode);

            if (!string.IsNullOrWhiteSpace(errMsg))
                return;

            // Old categories are deleted by the event number read back from the database, not by
            // the caller's value, so a call that gives only eventId still clears the right rows.
            DataBaseHelper.ExecuteNonQuery(string.Format(
                "DELETE FROM 日常派工类别记录 WHERE 事件编号 = '{0}'", SqlText(caseEvent.eventNo)),
                out errMsg);

            // A delete that removes no rows is not treated as an error; only a non-blank errMsg
            // stops the re-insert.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1001";
                return;
            }

            //批量插入大小类
            BatchAddAssignType(caseEvent.caseNo, caseEvent.eventNo, userName, assignTypes, out errMsg, out statusCode);
        }

        /// <summary>
        /// 应急事件信息
        /// </summary>
        public class CaseEventInfo
        {
            /// <summary>
            /// 事件编号
            /// </summary>
            public string caseNo;
            /// <summary>
            /// 事件编码
            /// </summary>
            public string eventNo;
            /// <summary>
            /// 事件Id
            /// </summary>
            public string eventId;
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside a '...' SQL literal; for example
        /// ab'c becomes ab''c. A null value is returned unchanged.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Resolves one row of 日常派单信息表 and copies its ID, 工单编号 and 事件编号. It returns null with 1000
        /// when neither key is usable, and with 1001 on a query error or when nothing matches;
        /// errMsg is always non-blank on a null return.
        /// </summary>
        private CaseEventInfo GetCaseEventInfo(string eventIdStr, string eventNo,
            out string errMsg, out string statusCode)
        {
            statusCode = "0000";
            errMsg = "";

            var eventId = 0;
            if (!string.IsNullOrWhiteSpace(eventIdStr))
            {
                // A failed parse leaves eventId at 0, so text such as "abc" counts as no ID.
                int.TryParse(eventIdStr, out eventId);
            }

            // Zero and negative IDs count as missing; the call fails here only if the event number
            // is also blank.
            if (eventId <= 0 && string.IsNullOrWhiteSpace(eventNo))
            {
                statusCode = "1000";
                errMsg = "参数不能为空";
                return null;
            }

            // The event number is used when present and the ID only otherwise. The ID is written
            // unquoted because it is already an int.
            var strSql = "select ID,工单编号,事件编号 from 日常派单信息表 where ";
            if (!string.IsNullOrWhiteSpace(eventNo))
                strSql += string.Format(" 事件编号='{0}'", SqlText(eventNo));
            else
                strSql += string.Format(" ID={0}", eventId);

            var dtbl = DataBaseHelper.ExecuteDataTable(strSql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1001";
                return null;
            }

            if (dtbl == null || dtbl.Rows.Count == 0)
            {
                statusCode = "1001";
                errMsg = "未查询到相关事件信息";
                return null;
            }

            // If several rows match, only the first one returned is used.
            var row = dtbl.Rows[0];
            return new CaseEventInfo
            {
                eventId = DBTool.ToString(row["ID"]),
                caseNo = DBTool.ToString(row["工单编号"]),
                eventNo = DBTool.ToString(row["事件编号"])
            };
        }

        /// <summary>
        /// Inserts all categories with one multi-row INSERT and then recalculates the per-person
        /// scores of the work order. A blank caseNo is rejected because every statement here and in
        /// InsetPersonScoreAvg is keyed on it.
        /// </summary>
        private void BatchAddAssignType(string caseNo, string eventNo, string userName,
            List<AssignTypeModal> assignTypes, out string errMsg, out string statusCode)
        {
            statusCode = "0000";
            errMsg = "";
            if (string.IsNullOrWhiteSpace(caseNo) || assignTypes == null || assignTypes.Count == 0)
            {
                statusCode = "1000";
                errMsg = "参数不能为空";
                return;
            }

            // The score goes into both 分值 and 初始分值, so 初始分值 keeps the dispatch value while later
            // edits change only 分值.
            var strSql = "insert into 日常派工类别记录 (派工大类,派工小类,工单编号,事件编号,操作人,操作时间,分值,初始分值) values";
            // The 操作人 column takes each item's own userName; the method's userName parameter is
            // only passed on to the score-average step.
            foreach (var assignType in assignTypes)
            {
                strSql += string.Format("('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}'),",
            SqlText(assignType.parentType), SqlText(assignType.sonType), SqlText(caseNo), SqlText(eventNo), SqlText(assignType.userName), DBTool.ToDateString(DateTime.Now), assignType.score, assignType.score);

            }
            // Each values tuple is followed by a comma, so the last character is cut off before
            // execution, leaving "(...),(...)" for two items.
            var result = DataBaseHelper.ExecuteNonQuery(strSql.Substring(0, strSql.Length - 1), out errMsg);
            // Fewer than one affected row counts as failure even when no message came back; the
            // full SQL is logged together with the error.
            if (result < 1 || errMsg != "")
            {
                errMsg = "大小类插入失败！" + errMsg;
                statusCode = "1008";
                Logger.Append(DateTime.Now, "插入大小类", "MelraVel.dll", 1, "AddAssignType", strSql + ":sql插入失败:" + errMsg, DBTool.GetClientIP());
                return;
            }

            // Runs only after a successful insert, and its status and message become this method's
            // result.
            InsetPersonScoreAvg(caseNo, userName, out errMsg, out statusCode);
        }

        /// <summary>
        /// 获取派工大小类列表
        /// </summary>
        /// <param name="eventNo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <param name="totalNum"></param>
        /// <param name="nPageIndex"></param>
        /// <param name="nPageSize"></param>
        /// <returns></returns>
        public List<AssignTypeModal> GetRepairTypeList(string eventNo, int nPageIndex, int nPageSize, out int totalNum, out string statusCode, out string errMsg)
        {
            //调用共用接口
            var alldata = GetRepairTypesByEventNo(eventNo, nPageIndex, nPageSize, out totalNum, out statusCode, out errMsg);
            // On a query error the caller gets null here, while GetRepairTypesByEventNo itself
            // returns an empty list.
            if (!string.IsNullOrWhiteSpace(errMsg))
                return null;

            if (alldata == null)
                alldata = new List<AssignTypeModal>();

            //增加合计的行
            double sumscore = 0;
            // Each score is scaled by 100 before summing and the total is divided by 100
            // afterwards; for example, 1.5 and 2.25 give 150 + 225 = 375, then 3.75. The sum
            // covers only the rows of the requested page.
            if (alldata.Count > 0)
            {
                foreach (var item in alldata)
                {
                    sumscore += item.score * 100;
                }
            }
            sumscore = sumscore / 100;
            // The total row is marked by id -1 and parentType 合计. It is appended even to an empty
            // list, where its score is 0.
            var model1 = new AssignTypeModal()
            {
                parentType = "合计",
                sonType = "-",
                userName = "-",
                score = sumscore,
                id = -1
            };
            alldata.Add(model1);

            return alldata;
        }

        /// <summary>
        /// 根据事件编号查询大小类列表
        /// </summary>
        /// <param name="eventNo"></param>
        /// <returns></returns>
        public List<AssignTypeModal> GetRepairTypesByEventNo(string eventNo, int nPageIndex, int nPageSize, out int totalNum, out string statusCode, out string errMsg)
        {
            errMsg = "";
            statusCode = "0000";
            totalNum = 0;

            var list_result = new List<AssignTypeModal>();

            // Matches on 事件编号, while the score methods look categories up by 工单编号.
            string strSql = "select * from 日常派工类别记录 where 事件编号='" + SqlText(eventNo) + "'";
            // totalNum counts every matching row before paging is applied.
            totalNum = DataBaseHelper.GetRecordCount(strSql, out errMsg);

            // Paging applies only when both page size and index are positive; otherwise every row
            // is returned.
            if (nPageSize > 0 && nPageIndex > 0)
            {
                // For nPageSize 10 and nPageIndex 3, startIndex is 21 and endIndex 31.
                // GetPagedQuerySql2 decides how the bounds are used, with rows ordered by 派工大类.
                int startIndex = nPageSize * (nPageIndex - 1) + 1;    //每页的开始记录数
                int endIndex = nPageSize * nPageIndex + 1;        //每页的结束记录数
                strSql = DataBaseHelper.GetPagedQuerySql2(strSql, "派工大类", startIndex, endIndex, false);
            }

            var result = DataBaseHelper.ExecuteDataTable(strSql, out errMsg);
            // A query error gives an empty list with 1008 and a fixed message that replaces the
            // helper's text.
            if (result == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
                return list_result;
            }

            //数据转换
            foreach (DataRow row in result.Rows)
            {
                var model = new AssignTypeModal();
                model.parentType = DBTool.ToString(row["派工大类"]);
                model.sonType = DBTool.ToString(row["派工小类"]);
                model.userName = DBTool.ToString(row["操作人"]);
                model.score = DBTool.ToDouble(row["分值"]);
                // This row id is the key that UpdateRepairScore and BatchUpdateRepairScore use to
                // address one category.
                model.id = DBTool.ToInt(row["id"]);

                list_result.Add(model);
            }

            return list_result;
        }

        /// <summary>
        /// 修改派工小类分数
        /// </summary>
        /// <param name="id"></param>
        /// <param name="score"></param>
        public void UpdateRepairScore(string id, string person, float score, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";

            int idValue;
            // An id that does not parse becomes 0.
            int.TryParse(id, out idValue);

            // The work order number is read before the update so that the averages can be
            // recomputed for that order afterwards.
            string caseNo = DBTool.ToString(DataBaseHelper.ExecuteScalar("select distinct 工单编号 from 日常派工类别记录 where id= " + idValue, out errMsg));

            // Only 分值 changes; 初始分值 keeps its dispatch value.
            int count = DBTool.ToInt(DataBaseHelper.ExecuteNonQuery(
                string.Format("update 日常派工类别记录 set 分值 = {0} where id= {1} ", score, idValue), out errMsg));
            // An update that changes no row, such as one for an id that matches nothing, is
            // reported as 1008 and skips the recompute.
            if (count < 1 || errMsg != "")
            {
                errMsg = "工值修改失败！" + errMsg;
                statusCode = "1008";
                return;
            }

            //更新该事件的 派工类别的工分
            InsetPersonScoreAvg(caseNo, "", out errMsg, out statusCode);
        }

        /// <summary>
        /// 批量修改派工小类分数
        /// </summary>
        /// <param name="person"></param>
        /// <param name="scoreList"></param>
        /// <param name="errMsg"></param>
        /// <param name="statusCode"></param>
        public void BatchUpdateRepairScore(string person,
            List<BaseModel> scoreList,
            out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";

            // A blank operator is rejected along with a null or empty list, with 1001.
            if (string.IsNullOrWhiteSpace(person) || scoreList == null || scoreList.Count == 0)
            {
                errMsg = "参数不能为空";
                statusCode = "1001";
                return;
            }

            // The work order is taken from the first entry only, so all entries are expected to
            // belong to one order; the recompute at the end covers just that order.
            var id = scoreList[0].id;
            var caseNo = DBTool.ToString(DataBaseHelper.ExecuteScalar(
                string.Format("select distinct 工单编号 from 日常派工类别记录 where id= {0}", id),
                out errMsg));

            if(!string.IsNullOrWhiteSpace(errMsg))
            {
                errMsg = "修改失败: " + errMsg;
                statusCode = "1004";
                return;
            }

            var sbSqls = new StringBuilder();
            foreach (var score in scoreList)
            {
                // All updates are joined into one semicolon-separated batch and sent in a single
                // call. Each also sets 操作人 to person and 操作时间 to the server time from getdate().
                sbSqls.AppendFormat(
                    "update 日常派工类别记录 set 分值={0}, 操作人='{1}',操作时间=getdate() where id = {2};",
                    score.score, SqlText(person),score.id);
            }

            var sqlResult = DataBaseHelper.ExecuteNonQuery(sbSqls.ToString(), out errMsg);
            // A batch that reports no affected rows and no error is given a failure message, so
            // both cases take the 1004 path below.
            if (string.IsNullOrWhiteSpace(errMsg) && sqlResult < 1)
            {
                errMsg = "更新操作失败";
            }

            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                errMsg = "修改失败: " + errMsg;
                statusCode = "1004";
                return;
            }

            //更新该事件的 派工类别的工分
            InsetPersonScoreAvg(caseNo, "", out errMsg, out statusCode);
        }

        /// <summary>
        ///将 派工大类 工分平均分给人员
        /// </summary>
        /// <param name="caseNo">工单编号</param>
        /// <param name="userName">操作人名称</param>
        public void InsetPersonScoreAvg(string caseNo, string userName, out string errMsg, out string statusCode)
        {
            // Divides the order's total category score evenly among its people. The people are
            // 维修人员, plus 协助人员 when that is not blank, joined by a comma and split on commas.
            errMsg = "";
            statusCode = "0000";
            //根据 工单编号 查询 协助人与维修人
            var personSql = "select 维修人员,协助人员 from 日常派单信息表 where 工单编号='" + SqlText(caseNo) + "'";
            var personResult = DataBaseHelper.ExecuteDataTable(personSql, out errMsg);
            var person = DBTool.ToString(personResult.Rows[0]["维修人员"]);
            if (!string.IsNullOrWhiteSpace(DBTool.ToString(personResult.Rows[0]["协助人员"])))
            {
                person += "," + DBTool.ToString(personResult.Rows[0]["协助人员"]);
            }
            // The number of parts is the divisor. Split always returns at least one part, so the
            // division never uses zero; two blank columns give one empty part.
            var personArray = person.Split(',');
            //查询该事件的维修人员工分记录表
            var peopleScoreSql = "select * from 维修人员工分记录 where 工单编号='" + SqlText(caseNo) + "'";
            var personScoreResult = DataBaseHelper.ExecuteDataTable(peopleScoreSql, out errMsg);

            // Sums 分值, the editable score, not 初始分值.
            var strSql = "select 分值 from 日常派工类别记录 where 工单编号='" + SqlText(caseNo) + "'";
            var allScore = DataBaseHelper.ExecuteDataTable(strSql);
            float resultScore = 0;
            foreach (DataRow row in allScore.Rows)
            {
                resultScore += DBTool.ToFloat(row["分值"]);
            }
            // The average is rounded to two decimals; for example, a total of 10 with 维修人员 "A" and
            // 协助人员 "B,C" gives 10 / 3 = 3.33.
            string reultScoreAvg = (resultScore / personArray.Length).ToString("F2");
            //已经存在工分记录 直接修改工分记录
            if (personScoreResult.Rows.Count > 0)
            {
                // When the order already has score rows, each of them gets the same average,
                // whatever the current person list holds. New rows are created only when the order
                // has none.
                foreach (DataRow row in personScoreResult.Rows)
                {
                    // Each row is updated in its own statement, and the loop stops at the first
                    // failure; rows updated before it stay changed.
                    var scoreCount = DBTool.ToInt(DataBaseHelper.ExecuteNonQuery(
             string.Format("update 维修人员工分记录 set 维修工分='{0}' where id={1}", reultScoreAvg, DBTool.ToInt(row["id"])), out errMsg));
                    if (scoreCount < 1 || errMsg != "")
                    {
                        errMsg = "维修人员平均分分派失败!" + errMsg;
                        statusCode = "1008";
                        return;
                    }
                }
            }
            else//不存在工分记录 新增记录
            {
                foreach (string person1 in personArray)
                {
                    // The average goes into both 维修工分 and 初始工分. Later recomputes update only 维修工分,
                    // so 初始工分 keeps the first distribution.
                    var scoreCount = DBTool.ToInt(DataBaseHelper.ExecuteNonQuery
                     ("insert into 维修人员工分记录 (维修人员,维修工分,工单编号,操作人,操作时间,初始工分)\r\n                                            values('" + SqlText(person1) + "','" + reultScoreAvg + "','" + SqlText(caseNo) + "','" + SqlText(userName) + "','" + DBTool.ToDateString(DateTime.Now) + "','" + reultScoreAvg + "')", out errMsg));
                    // Insert failures report 1009, while update failures above report 1008.
                    if (scoreCount < 1 || errMsg != "")
                    {
                        errMsg = "维修人员平均分分派失败!" + errMsg;
                        statusCode = "1009";
                        return;
                    }
                }
            }
        }


        /// <summary>
        ///查询维修人员工分列表
        /// </summary>
        /// <returns></returns>
        public List<RepairPersonModal> GetRepairPersonList(string caseNo, out string statusCode, out string errMsg)
        {
            errMsg = "";
            statusCode = "0000";

            var list_result = new List<RepairPersonModal>();

            //查询该事件的维修人员工分记录表
            var peopleScoreSql = "select * from 维修人员工分记录 where 工单编号='" + SqlText(caseNo) + "'";
            var personScoreResult = DataBaseHelper.ExecuteDataTable(peopleScoreSql, out errMsg);
            if (personScoreResult == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
            }
            // Each person row maps 维修工分 to score and keeps its id, the key UpdateRepairPersonScore
            // uses.
            foreach (DataRow row in personScoreResult.Rows)
            {
                var model = new RepairPersonModal();
                model.repairPerson = DBTool.ToString(row["维修人员"]);
                model.operTime = DBTool.ToDateString(row["操作时间"]);
                model.userName = DBTool.ToString(row["操作人"]);
                model.score = DBTool.ToDouble(row["维修工分"]);
                model.id = DBTool.ToInt(row["id"]);

                list_result.Add(model);
            }

            //查询该事件的派工类别分值
            var strSql = "select 分值 from 日常派工类别记录 where 工单编号='" + SqlText(caseNo) + "'";
            double sum = 0;
            var allScore = DataBaseHelper.ExecuteDataTable(strSql, out errMsg);
            foreach (DataRow row in allScore.Rows)
            {
                // Uses the same scale-by-100 summing as GetRepairTypeList.
                sum += DBTool.ToDouble(row["分值"]) * 100;
            }
            sum = sum / 100;

            //执行添加列表操作
            var model1 = new RepairPersonModal()
            {
                repairPerson = "合计",
                operTime = "-",
                userName = "-",
                score = sum,
                id = -1
            };
            // The total row is marked by id -1, like the category total row.
            list_result.Add(model1);

            return list_result;
        }

        /// <summary>
        /// 修改人员工分
        /// </summary>
        /// <param name="person"></param>
        /// <param name="score"></param>
        public void UpdateRepairPersonScore(string person, List<RepairPersonModal> score, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";

            // Each entry is updated by its id in a separate statement that writes the score, the
            // operator and the current time. An empty list succeeds without changing anything.
            foreach (var l in score)
            {
                int count = DBTool.ToInt(DataBaseHelper.ExecuteNonQuery(
            string.Format("update 维修人员工分记录 set 维修工分 = {0},操作人='{1}',操作时间='{2}' where id= {3} ", l.score, SqlText(person), DBTool.ToDateString(DateTime.Now), l.id), out errMsg));
                // The first entry that changes no row stops the loop with 1008, and entries before
                // it stay updated. Category scores are not recomputed, so these edits last until
                // the next InsetPersonScoreAvg overwrites 维修工分.
                if (count < 1 || errMsg != "")
                {
                    errMsg = "工值修改失败！" + errMsg;
                    statusCode = "1008";
                    return;
                }
            }

        }

        /// <summary>
        /// 工分统计列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="department"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<WorkSore> GetWorkSoreList(int pageSize, int pageIndex, string department, string dateFrom, string dateTo, string timeType, out string statusCode, out string errMsg, out int totalNum)
        {
            errMsg = "";
            statusCode = "0000";
            var list_result = new List<WorkSore>();
            // Builds one statement in layers. The inner query f sums each user's scores over
            // qualifying orders, grouped by user and role, and the outer query joins each user to
            // groups of 类型 1 to get the department name.
            var sql = "select f.*,D.名称 as 部门 from (SELECT  B.用户ID,B.名称 as 姓名,B.工号,D.名称 as 角色,sum(";

            // "维修时间" sums 初始工分, the value from the first distribution; any other timeType sums the
            // editable 维修工分.
            if (timeType == "维修时间")
            {
                sql += "A.初始工分";
            }
            else
            {
                sql += "A.维修工分";
            }

            // Orders with 是否删除 = 1 are excluded, and a NULL flag counts as not deleted.
            sql += ") as 总工分,D.类型 FROM 维修人员工分记录 A  join (select * from 日常派单信息表 where (是否删除!=1 or 是否删除 is NULL)";

            // Date bounds apply only when timeType is exactly "维修时间" (on 完成时间) or "审核时间" (on
            // 审核时间), and both bounds are inclusive. Any other timeType adds no date filter.
            if (!string.IsNullOrEmpty(dateFrom))
            {
                if (timeType == "维修时间")
                {
                    sql += string.Format(" and  完成时间 > = '{0}'", SqlText(dateFrom));
                }
                if (timeType == "审核时间")
                {
                    sql += string.Format(" and  审核时间 > = '{0}'", SqlText(dateFrom));
                }
            }

            if (!string.IsNullOrEmpty(dateTo))
            {
                if (timeType == "维修时间")
                {
                    sql += string.Format(" and  完成时间 < = '{0}'", SqlText(dateTo));
                }
                if (timeType == "审核时间")
                {
                    sql += string.Format(" and  审核时间 < = '{0}'", SqlText(dateTo));
                }
            }

            sql += ") E on A.工单编号 = E.工单编号 ";

            // The F join keeps only orders with a history row at the given node, 移交方向 1 and the
            // given 是否结束 in 工单流程状态表. That is node 处理 with 是否结束 0 for "维修时间", and node 审核关单 with
            // 是否结束 1 otherwise.
            if (timeType == "维修时间")
            {
                sql += "join (select A.工单编号 from 工单历史操作记录表 A join 工单流程状态表 B ON  A.工单编号=B.工单编号   where A.节点名称 ='处理' and A.移交方向=1 and 是否结束 =0) F on F.工单编号 = A.工单编号";
            }
            else
            {
                sql += "join (select A.工单编号 from 工单历史操作记录表 A join 工单流程状态表 B ON  A.工单编号=B.工单编号   where A.节点名称 ='审核关单' and A.移交方向=1 and 是否结束 =1) F on F.工单编号 = A.工单编号";
            }

            // The right join to FLOW_USERS keeps users with no qualifying scores, whose sum is
            // NULL. HAVING then keeps only groups whose role name is 维修技师.
            sql += "  right join FLOW_USERS B on A.维修人员 = B.名称 join FLOW_USER_ROLE C on B.用户ID = C.用户ID join FLOW_GROUPS D on  C.机构ID=D.机构ID group  BY B.用户ID,B.名称,B.工号,D.名称,D.类型 having D.名称='维修技师') f " +
                " join FLOW_USER_ROLE C on f.用户ID = C.用户ID join FLOW_GROUPS D on  C.机构ID=D.机构ID where D.类型 = 1";

            if (!string.IsNullOrEmpty(department))
            {
                // Matches the group code itself and every code below it; for example, "01" matches
                // "01" and "01-02" but not "012".
                sql += string.Format(" and  (D.编码 = '{0}' or D.编码  LIKE '{0}-%')", SqlText(department));
            }

            totalNum = 0;      //符合记录的总数量
            // totalNum is counted on the unpaged query.
            totalNum = DataBaseHelper.GetRecordCount(sql, out errMsg);

            if (pageSize > 0 && pageIndex > 0)
            {
                // For pageSize 20 and pageIndex 2 the bounds are 21 and 41, ranked by 总工分.
                int startIndex = pageSize * (pageIndex - 1) + 1;    //每页的开始记录数
                int endIndex = pageSize * pageIndex + 1;        //每页的结束记录数
                sql = DataBaseHelper.GetPagedQuerySql2(sql, "总工分", startIndex, endIndex, true);
            }
            else
            {
                // Unpaged results are returned highest total first. ExportWorkSore takes this path
                // by passing 0 for both page values.
                sql += " order by f.总工分 desc";
            }


            var result = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (result == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
            }
            foreach (DataRow row in result.Rows)
            {
                var model = new WorkSore();
                model.department = DBTool.ToString(row["部门"]);
                model.jobNumber = DBTool.ToString(row["工号"]);
                model.score = DBTool.ToString(row["总工分"]);
                // A NULL sum, which comes from a user with no qualifying records, is shown as "0".
                if (string.IsNullOrEmpty(model.score))
                {
                    model.score = "0";
                }
                model.userName = DBTool.ToString(row["姓名"]);
                list_result.Add(model);
            }

            return list_result;
        }

        /// <summary>
        /// 导出维修人员工分汇总
        /// </summary>
        /// <param name="department"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public string ExportWorkSore(string department, string dateFrom, string dateTo, string timeType, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            // fileUrl is the slash-separated path returned to the caller and path is the disk
            // location of the same file; both get the same file name below.
            string fileUrl = "/CityTemp/" + AppConfigXml.SolutionName + "/OMSTableBackUp/";
            string path = AppHome.CityTemp + "\\" + AppConfigXml.SolutionName + "\\OMSTableBackUp\\";
            string templetUrl = AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName + "\\ExcelTemplet\\维修人员工分汇总模板.xls";

            // Page values of 0 fetch every row in descending score order, and the list's
            // statusCode and errMsg become this method's.
            var result = GetWorkSoreList(0, 0, department, dateFrom, dateTo, timeType, out statusCode, out errMsg, out int totalNum);

            //读取模板文件
            HSSFWorkbook hssfworkbook = null;
            // The template is read completely and its stream closed before the output file is
            // created.
            using (FileStream file = new FileStream(templetUrl, FileMode.Open, FileAccess.Read))
            {
                hssfworkbook = new HSSFWorkbook(file);
            }
            // Only the first sheet is written to, and cell 0 of its row 0 receives the title
            // below.
            ISheet sheet = hssfworkbook.GetSheetAt(0);

            IRow row1 = sheet.GetRow(0);
            // Data rows start at row 2, below the template's first two rows.
            int index = 2;

            //初始化标题
            if (timeType == "维修时间")
            {
                // The output name depends only on timeType, so each export replaces the previous
                // file of the same kind, because File.Create overwrites an existing file.
                path += "维修人员待审核工分汇总.xls";
                fileUrl += "维修人员待审核工分汇总.xls";
                if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
                {
                    // Keeps the text before the first space and removes the hyphens, so a
                    // date-time string becomes a compact date. The range appears in the title only
                    // when both bounds are given.
                    string dateFrom1 = dateFrom.Split(' ')[0].Replace("-", "").Replace("-", "");
                    string dateTo1 = dateTo.Split(' ')[0].Replace("-", "").Replace("-", "");
                    row1.GetCell(0).SetCellValue(dateFrom1 + "-" + dateTo1 + "维修人员待审核工分汇总");
                }
                else
                {
                    row1.GetCell(0).SetCellValue("维修人员待审核工分汇总");
                }
            }
            else
            {
                path += "维修人员实际工分汇总.xls";
                fileUrl += "维修人员实际工分汇总.xls";
                if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
                {
                    // For other timeTypes the date part keeps its hyphens.
                    string dateFrom1 = dateFrom.Split(' ')[0];
                    string dateTo1 = dateTo.Split(' ')[0];
                    row1.GetCell(0).SetCellValue(dateFrom1 + "-" + dateTo1 + "维修人员实际工分汇总");
                }
                else
                {
                    row1.GetCell(0).SetCellValue("维修人员实际工分汇总");
                }
            }

            //赋值
            for (int i = 0; i < result.Count; i++)
            {
                HSSFRow row = (HSSFRow)sheet.CreateRow(index + i);
                // Column 0 holds a 1-based sequence number, and column 3 always holds the fixed
                // text 维修人员.
                row.CreateCell(0).SetCellValue(i + 1);
                row.CreateCell(1).SetCellValue(result[i].userName);
                row.CreateCell(2).SetCellValue(result[i].jobNumber);
                row.CreateCell(3).SetCellValue("维修人员");
                row.CreateCell(4).SetCellValue(result[i].department);
                row.CreateCell(5).SetCellValue(result[i].score);
            }


            //输出到文件
            using (FileStream file2 = File.Create(path))
            {
                hssfworkbook.Write(file2);
            }
            return fileUrl;
        }

        /// <summary>
        /// 查询工分明细列表
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="isChange"></param>
        /// <param name="name"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<WorkSoreItem> GetWorkSoreItemInfo(string dateFrom, string dateTo, string isChange, string name, string timeType, out string statusCode, out string errMsg)
        {
            errMsg = "";
            statusCode = "0000";
            var list_result = new List<WorkSoreItem>();

            // Returns one row per person score record joined to its order, with the order's
            // category names and the history row that supplies 审核人员. The CASE columns turn NULL
            // scores into 0 so that the isChange filter can compare them.
            var sql = "select * from (SELECT A.派单人员, A.派单时间, A.工单编号,A.完成时间 维修完成时间, A.所属换热站,A.审核时间 审核完成时间,F.操作人名称 审核人员, A.事件状态, b.初始工分, b.维修工分, b.维修人员 维修,D.派工大类,D.派工小类 ,case when B.初始工分 IS NULL then 0 else B.初始工分 end 初始得分,case when B.维修工分 IS NULL then 0 else B.维修工分 end 实际得分 FROM 日常派单信息表 A join " +
                " 维修人员工分记录 B on A.工单编号 = B.工单编号 ";
            // Uses the same node and 是否结束 rules as GetWorkSoreList, but F also carries 操作人名称,
            // which is read out as 审核人员.
            if (timeType == "维修时间")
            {
                sql += "join (select A.工单编号,A.操作人名称 from 工单历史操作记录表 A join 工单流程状态表 B ON  A.工单编号=B.工单编号   where A.节点名称 ='处理' and A.移交方向=1 and 是否结束 =0) F on F.工单编号 = A.工单编号 ";
            }
            else
            {
                sql += "join (select A.工单编号,A.操作人名称 from 工单历史操作记录表 A join 工单流程状态表 B ON  A.工单编号=B.工单编号   where A.节点名称 ='审核关单' and A.移交方向=1 and 是否结束 =1) F on F.工单编号 = A.工单编号 ";
            }

            // D folds each order's category rows into one row. FOR XML PATH('') joins ','+value
            // over the order's rows and STUFF drops the leading comma, so values X and Y give
            // "X,Y".
            sql += "join (select 工单编号,stuff((select ','+派工大类 from  日常派工类别记录  where c.工单编号=工单编号 for xml path('')),1,1,'') as 派工大类,stuff((select ','+派工小类 from  日常派工类别记录  where c.工单编号=工单编号 for xml path('')),1,1,'') as 派工小类 from 日常派工类别记录 c group by c.工单编号 ) D on D.工单编号 = B.工单编号 where (A.是否删除!=1 or A.是否删除 is NULL)";

            if (!string.IsNullOrEmpty(dateFrom))
            {
                if (timeType == "维修时间")
                {
                    sql += string.Format(" and  A.完成时间 > = '{0}'", SqlText(dateFrom));
                }
                if (timeType == "审核时间")
                {
                    sql += string.Format(" and  A.审核时间 > = '{0}'", SqlText(dateFrom));
                }
            }

            if (!string.IsNullOrEmpty(dateTo))
            {
                if (timeType == "维修时间")
                {
                    sql += string.Format(" and  A.完成时间 < = '{0}'", SqlText(dateTo));
                }
                if (timeType == "审核时间")
                {
                    sql += string.Format(" and  A.审核时间 < = '{0}'", SqlText(dateTo));
                }
            }

            // The name must equal 维修人员 exactly.
            if (!string.IsNullOrEmpty(name))
            {
                sql += string.Format(" and  B.维修人员  = '{0}'", SqlText(name));
            }

            sql += ") t";

            // Only "是" turns on the changed-only filter, which keeps rows whose initial and actual
            // scores differ once NULLs are read as 0.
            if (isChange == "是")
            {
                sql += " where t.初始得分 <> t.实际得分";
            }

            var result = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (result == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
            }
            foreach (DataRow row in result.Rows)
            {
                var model = new WorkSoreItem();
                model.workNum = DBTool.ToString(row["工单编号"]);
                model.site = DBTool.ToString(row["所属换热站"]);
                model.sendMan = DBTool.ToString(row["派单人员"]);
                model.sendTime = DBTool.ToDateString(row["派单时间"]);
                model.repairTime = DBTool.ToDateString(row["维修完成时间"]);
                model.examineTime = DBTool.ToDateString(row["审核完成时间"]);
                // The raw 初始工分 and 维修工分 columns are read, not the CASE columns, which is why blank
                // values are set to "0" below.
                model.sendScore = DBTool.ToString(row["初始工分"]);
                model.examineMan = DBTool.ToString(row["审核人员"]);
                model.realScore = DBTool.ToString(row["维修工分"]);
                model.bigClass = DBTool.ToString(row["派工大类"]);
                model.smallClass = DBTool.ToString(row["派工小类"]);
                if (string.IsNullOrEmpty(model.sendScore))
                {
                    model.sendScore = "0";
                }
                if (string.IsNullOrEmpty(model.realScore))
                {
                    model.realScore = "0";
                }
                list_result.Add(model);
            }

            return list_result;
        }

        /// <summary>
        /// 导出工分明细列表
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="isChange"></param>
        /// <param name="name"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public string ExportWorkSoreItemInfo(string dateFrom, string dateTo, string isChange, string name, string jobNum, string timeType, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            string fileUrl = "/CityTemp/" + AppConfigXml.SolutionName + "/OMSTableBackUp/";
            string path = AppHome.CityTemp + "\\" + AppConfigXml.SolutionName + "\\OMSTableBackUp\\";
            string templetUrl = AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName + "\\ExcelTemplet\\维修人员工分明细模板.xls";

            // Fetches the detail rows with the same filters, where name restricts the rows to one
            // 维修人员.
            var result = GetWorkSoreItemInfo(dateFrom, dateTo, isChange, name, timeType, out statusCode, out errMsg);

            //读取模板文件
            HSSFWorkbook hssfworkbook = null;
            using (FileStream file = new FileStream(templetUrl, FileMode.Open, FileAccess.Read))
            {
                hssfworkbook = new HSSFWorkbook(file);
            }
            ISheet sheet = hssfworkbook.GetSheetAt(0);

            IRow row1 = sheet.GetRow(0);
            int index = 2;

            //初始化标题
            if (timeType == "维修时间")
            {
                path += "维修人员待审核工分明细.xls";
                fileUrl += "维修人员待审核工分明细.xls";
                if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
                {
                    string dateFrom1 = dateFrom.Split(' ')[0].Replace("-", "").Replace("-", "");
                    string dateTo1 = dateTo.Split(' ')[0].Replace("-", "").Replace("-", "");
                    row1.GetCell(0).SetCellValue(dateFrom1 + "-" + dateTo1 + "维修人员待审核工分明细");
                }
                else
                {
                    row1.GetCell(0).SetCellValue("维修人员待审核工分明细");
                }
            }
            else
            {
                path += "维修人员实际工分明细.xls";
                fileUrl += "维修人员实际工分明细.xls";
                if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
                {
                    string dateFrom1 = dateFrom.Split(' ')[0];
                    string dateTo1 = dateTo.Split(' ')[0];
                    row1.GetCell(0).SetCellValue(dateFrom1 + "-" + dateTo1 + "维修人员实际工分明细");
                }
                else
                {
                    row1.GetCell(0).SetCellValue("维修人员实际工分明细");
                }
            }

            //赋值
            for (int i = 0; i < result.Count; i++)
            {
                // jobNum and name fill columns 1 and 2 of every row from the parameters, so they
                // name the person the list was filtered for.
                HSSFRow row = (HSSFRow)sheet.CreateRow(index + i);
                row.CreateCell(0).SetCellValue(i + 1);
                row.CreateCell(1).SetCellValue(jobNum);
                row.CreateCell(2).SetCellValue(name);
                row.CreateCell(3).SetCellValue(result[i].workNum);
                row.CreateCell(4).SetCellValue(result[i].site);
                row.CreateCell(5).SetCellValue(result[i].bigClass);
                row.CreateCell(6).SetCellValue(result[i].smallClass);
                row.CreateCell(7).SetCellValue(result[i].sendMan);
                row.CreateCell(8).SetCellValue(result[i].sendTime);
                row.CreateCell(9).SetCellValue(result[i].repairTime);
                row.CreateCell(10).SetCellValue(result[i].examineTime);
                row.CreateCell(11).SetCellValue(result[i].sendScore);
                row.CreateCell(12).SetCellValue(result[i].realScore);
                // For "维修时间" the actual score column is overwritten with "-".
                if (timeType == "维修时间")
                {
                    row.GetCell(12).SetCellValue("-");
                }
                row.CreateCell(13).SetCellValue(result[i].examineMan);
            }

            //输出到文件
            using (FileStream file2 = File.Create(path))
            {
                hssfworkbook.Write(file2);
            }
            return fileUrl;
        }

        /// <summary>
        /// 工单专项工分
        /// </summary>
        /// <param name="worknum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<WorkSoreNum> GetWorkSoreNumInfo(string worknum, out string statusCode, out string errMsg)
        {
            errMsg = "";
            statusCode = "0000";
            var list_result = new List<WorkSoreNum>();

            // A blank worknum returns every category row of every order.
            var sql = "select * from 日常派工类别记录";
            if (!string.IsNullOrEmpty(worknum))
            {
                sql += string.Format(" where 工单编号 = '{0}'", SqlText(worknum));
            }

            var result = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (result == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
            }
            foreach (DataRow row in result.Rows)
            {
                var model = new WorkSoreNum();
                model.bigClass = DBTool.ToString(row["派工大类"]);
                model.smallClass = DBTool.ToString(row["派工小类"]);
                // 初始分值 keeps the dispatch value and 分值 the current one, as BatchAddAssignType and
                // the score updates write them.
                model.sendScore = DBTool.ToFloat(row["初始分值"]);
                model.realScore = DBTool.ToFloat(row["分值"]);
                list_result.Add(model);
            }

            return list_result;
        }

        /// <summary>
        /// 查询组织机构列表
        /// </summary>
        /// <param name="level"></param>
        /// <param name="faterCode"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<LevelCode> GetDepartment(string level, string faterCode, out string statusCode, out string errMsg)
        {
            errMsg = "";
            statusCode = "0000";
            var list_result = new List<LevelCode>();

            // Only groups of 类型 1 are listed, the same filter GetWorkSoreList applies when it
            // looks up departments.
            var sql = "select * from FLOW_GROUPS where 类型 = 1";

            if (!string.IsNullOrEmpty(level))
            {
                sql += string.Format(" and 级别 = '{0}'", SqlText(level));
            }

            // LIKE 'code-%' matches every descendant code at any depth but not the parent itself;
            // for example, "01" matches "01-02" and "01-02-03". The level parameter narrows the
            // set further by exact 级别 value.
            if (!string.IsNullOrEmpty(faterCode))
            {
                sql += string.Format(" and 编码 like '{0}-%'", SqlText(faterCode));
            }

            var result = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (result == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
            }
            foreach (DataRow row in result.Rows)
            {
                var model = new LevelCode();
                model.name = DBTool.ToString(row["名称"]);
                model.code = DBTool.ToString(row["编码"]);
                list_result.Add(model);
            }

            return list_result;
        }
    }
}
