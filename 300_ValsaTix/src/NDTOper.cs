/*
 * Manages weld inspection data for a project in the 无损探伤 workflow. A header row goes in
 * CIV_RENTELIN_PROJECT_NDT_INFO, its weld rows in CIV_RENTELIN_PROJECT_NDT_DETAIL, and per-weld
 * test results in CIV_RENTELIN_PROJECT_NDT_RECORD. InsertNDTInfo or UpdateNDTInfo write a header
 * and its welds. StartNDTFlow then creates a workflow case and stamps its case number on the
 * header. GetReportNDTInfo reads a header and its welds back by that case number, and NDTTestAdd
 * stores a test result and copies the verdict to the weld. Outcomes are reported through
 * statusCode and errMsg, with "200" for success, rather than through exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Globalization;
using Robot;

namespace ValsaTix
{
    public class NDTOper
    {
        /// <summary>
        /// The workflow name used both to check that the flow exists and to create its cases.
        /// StartNDTFlow stops with EX21002 when it resolves to an ID below 1.
        /// </summary>
        private string flowName = "无损探伤";

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(object value)
        {
            // Used for every text placeholder below. A null value prints as nothing inside the
            // quotes.
            return value == null ? null : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// 将数值参数规范化为SQL数值文本
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlNumber(object value)
        {
            // Used for every numeric placeholder below. A blank or non-numeric field, such as an
            // empty LaunchManID, throws FormatException, and the method's outer catch reports it
            // as -EX1001.
            return decimal.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 插入探伤信息（添加工程时用）
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pb"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<NDTWeldInfo> InsertNDTInfo(string userID, NDTExInfo pb, out string statusCode, out string errMsg)
        {
            // index receives the new header's identity, and that identity is stamped on every weld
            // as NDTID.
            int index = 0;
            statusCode = "";
            errMsg = "";
            try
            {
                // Precondition: the project must have a 无损检测单位 department with at least one crew
                // member who has a user ID. Otherwise the method returns EX21010 with the weld
                // list untouched.
                string sql = "select COUNT(*) from CIV_RENTELIN_PROJECT_DEPART a,\r\n" +
                                            "CIV_RENTELIN_PROJECT_CREW b where a.COMPANYTYPE='无损检测单位' and a.ID=\r\n" +
                                            "b.CONSTRUCTID and a.PROJECTID={0} and b.USERID is not null";
                sql = string.Format(sql, SqlNumber(pb.ProjectID));
                if (Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(sql)) > 0)
                {
                    ;
                }
                else
                {
                    statusCode = "EX21010";
                    errMsg = "该工程一级分派时没有指定无损检测单位";
                    index = -1;
                    return pb.WeldList;
                }
                sql = "insert into CIV_RENTELIN_PROJECT_NDT_INFO (PROJECTID,\r\n" +
                                            "LAUNCHUNIT,LAUNCHUNITID,LAUNCHMAN,LAUNCHMANID,LAUNCHTIME,DESIGNDRAWING,HGNAME) values ({0},'{1}',{2},'{3}',{4},'{5}','{6}','{7}')";
                // Two INSERT shapes exist. With a launch unit ID, that ID is stored as a number.
                // Without one, the LAUNCHUNITID column is left out. Exactly one of the two blocks
                // applies.
                if (!string.IsNullOrWhiteSpace(pb.LaunchUnitID))
                {
                    sql = string.Format(sql, SqlNumber(pb.ProjectID), EscapeSql(pb.LaunchUnit), SqlNumber(pb.LaunchUnitID), EscapeSql(pb.LaunchMan), SqlNumber(pb.LaunchManID),
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), EscapeSql(pb.DesignDrawing), EscapeSql(pb.hgName));
                }
                if (string.IsNullOrWhiteSpace(pb.LaunchUnitID))
                {
                    sql = "insert into CIV_RENTELIN_PROJECT_NDT_INFO (PROJECTID,\r\n" +
                                            "LAUNCHUNIT,LAUNCHMAN,LAUNCHMANID,LAUNCHTIME,DESIGNDRAWING,HGNAME) values ({0},'{1}','{2}',{3},'{4}','{5}','{6}')";
                    sql = string.Format(sql, SqlNumber(pb.ProjectID), EscapeSql(pb.LaunchUnit), EscapeSql(pb.LaunchMan), SqlNumber(pb.LaunchManID),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), EscapeSql(pb.DesignDrawing), EscapeSql(pb.hgName));
                }
                // SCOPE_IDENTITY in the same batch returns the identity generated by this insert,
                // and isnull turns a missing identity into 0.
                DataTable idTable = DatabaseHelper.Instance.ExecuteDataTable(sql + ";\r\nselect isnull(SCOPE_IDENTITY(),0) as mid", out errMsg);
                if (idTable == null || idTable.Rows.Count == 0 || !string.IsNullOrEmpty(errMsg))
                {
                    statusCode = "EX21000";
                    errMsg = "探伤信息写入失败," + errMsg;
                    index = -1;
                    return pb.WeldList;
                }

                //若之前有添加但没发起流程的需要先删除
                try
                {
                    // Deletes the weld rows of every header for this project that has no CASENO
                    // yet, meaning no workflow was started for it. The header rows stay. The new
                    // header also has no CASENO, but it has no welds yet, and errors here are
                    // ignored.
                    string delSql = string.Format("delete CIV_RENTELIN_PROJECT_NDT_DETAIL where NDTID in (select ID from CIV_RENTELIN_PROJECT_NDT_INFO where PROJECTID={0} and CASENO is NULL)", SqlNumber(pb.ProjectID));
                    DatabaseHelper.Instance.ExecuteNonQuery(delSql);
                }
                catch
                {
                }

                //插入焊缝详细信息
                //先获取ID
                int.TryParse(idTable.Rows[0]["mid"].ToString(), out index);
                // ADDINDEX is the project's current maximum plus one, queried again on each pass.
                // With an existing maximum of 4, three welds get 5, 6 and 7.
                for (int i = 0; i < pb.WeldList.Count; i++)
                {
                    sql = "select isnull(max(ADDINDEX),0)+1 as mid from CIV_RENTELIN_PROJECT_NDT_DETAIL where PROJECTID={0}";
                    sql = string.Format(sql, SqlNumber(pb.ProjectID));
                    int count = 1;
                    int.TryParse(DatabaseHelper.Instance.ExecuteDataTable(sql).Rows[0]["mid"].ToString(), out count);

                    NDTWeldInfo ndt = pb.WeldList.ElementAt(i);
                    // The header identity is written into the caller's own weld object, so the
                    // returned list carries it.
                    ndt.NDTID = index.ToString();

                    // Code joins EASCode, ADDINDEX, Diameter, the project name as converted by
                    // LimitsOfRank.GetChineseSpell, and hgName with underscores, for example
                    // E1_5_200_<name>_H1.
                    string projectName = LimitsOfRank.GetChineseSpell(pb.projectName);
                    ndt.Code = ndt.EASCode + "_" + count + "_" + ndt.Diameter + "_" + projectName + "_" + pb.hgName;

                    sql = "insert into CIV_RENTELIN_PROJECT_NDT_DETAIL (NDTID,\r\n" +
                                            "PROJECTID,EASCODE,NUMBER,DIAMETER,CODE,ADDINDEX) values ({0},{1},'{2}',{3},{4},'{5}',{6})";
                    // PROJECTID for each row is taken from the weld itself, not from pb.
                    sql = string.Format(sql, SqlNumber(ndt.NDTID), SqlNumber(ndt.ProjectID), EscapeSql(ndt.EASCode), SqlNumber(ndt.Number), SqlNumber(ndt.Diameter), EscapeSql(ndt.Code), count);
                    count = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
                    // A failed weld stops the loop with EX21001, and the header and earlier welds
                    // stay written.
                    if (count < 0 || !string.IsNullOrEmpty(errMsg))
                    {
                        statusCode = "EX21001";
                        errMsg = "焊缝信息写入失败," + errMsg;
                        return pb.WeldList;
                    }
                }

                // "200" is reached only when every weld was written.
                statusCode = "200";
            }
            catch (Exception e)
            {
                // Any exception, including a FormatException from SqlNumber, becomes -EX1001 with
                // its message.
                statusCode = "-EX1001";
                errMsg = e.Message;
            }

            return pb.WeldList;
        }

        /// <summary>
        /// 修改探伤信息（只修改图纸编号以及焊缝的详细信息）
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pb"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<NDTWeldInfo> UpdateNDTInfo(string userID, NDTExInfo pb, out string statusCode, out string errMsg)
        {
            // Updates only DESIGNDRAWING on header pb.ID, deletes all of that header's weld rows,
            // then inserts pb.WeldList again with fresh ADDINDEX values and codes.
            statusCode = "";
            errMsg = "";
            try
            {
                string sql = "update CIV_RENTELIN_PROJECT_NDT_INFO set DESIGNDRAWING='{0}'  where ID = {1}";
                // pb.ID is placed in the SQL without quotes, exactly as formatted.
                sql = string.Format(sql, EscapeSql(pb.DesignDrawing), pb.ID);
                if (DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg) < 0 || !string.IsNullOrEmpty(errMsg))
                {
                    statusCode = "EX21000";
                    errMsg = "探伤主表编辑失败,错误:" + errMsg;
                    return pb.WeldList;
                }

                // The deletion comes before any insert, so an insert that fails later leaves the
                // header with only the welds written up to that point.
                sql = string.Format("delete CIV_RENTELIN_PROJECT_NDT_DETAIL where NDTID={0}", pb.ID);
                if (DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg) < 0 || !string.IsNullOrEmpty(errMsg))
                {
                    statusCode = "EX21004";
                    errMsg = "删除原有关联焊缝记录失败,错误:" + errMsg;
                    return pb.WeldList;
                }

                for (int i = 0; i < pb.WeldList.Count; i++)
                {
                    // The maximum is computed after the old rows are deleted, so their ADDINDEX
                    // values can be reused. If welds 5 to 7 held the maximum, the new welds again
                    // start at 5.
                    sql = "select isnull(max(ADDINDEX),0)+1 as mid from CIV_RENTELIN_PROJECT_NDT_DETAIL where PROJECTID={0}";
                    sql = string.Format(sql, SqlNumber(pb.ProjectID));
                    int count = 1;
                    int.TryParse(DatabaseHelper.Instance.ExecuteDataTable(sql).Rows[0]["mid"].ToString(), out count);

                    NDTWeldInfo ndt = pb.WeldList.ElementAt(i);
                    // NDTID comes from the existing header ID, not from a new identity.
                    ndt.NDTID = pb.ID.ToString();

                    string projectName = LimitsOfRank.GetChineseSpell(pb.projectName);
                    ndt.Code = ndt.EASCode + "_" + count + "_" + ndt.Diameter + "_" + projectName + "_" + pb.hgName;

                    sql = "insert into CIV_RENTELIN_PROJECT_NDT_DETAIL (NDTID,\r\n" +
                                            "PROJECTID,EASCODE,NUMBER,DIAMETER,CODE,ADDINDEX) values ({0},{1},'{2}',{3},{4},'{5}',{6})";
                    sql = string.Format(sql, SqlNumber(ndt.NDTID), SqlNumber(ndt.ProjectID), EscapeSql(ndt.EASCode), SqlNumber(ndt.Number), SqlNumber(ndt.Diameter), EscapeSql(ndt.Code), count);
                    count = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
                    if (count < 0 || !string.IsNullOrEmpty(errMsg))
                    {
                        statusCode = "EX21001";
                        errMsg = "焊缝信息写入失败," + errMsg;
                        return pb.WeldList;
                    }
                }
                // Reached only when the header update, the delete and every weld insert succeeded.
                statusCode = "200";
            }
            catch (Exception e)
            {
                // Failures in parsing or in the database both end here as -EX1001.
                statusCode = "-EX1001";
                errMsg = e.Message;
            }

            return pb.WeldList;
        }

        /// <summary>
        /// 取第一个
        /// </summary>
        /// <param name="caseNO"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<NDTExInfo> GetReportNDTInfo(string caseNO, out string statusCode, out string errMsg)
        {
            // Returns at most one header, built from the first row whose CASENO matches, together
            // with its welds ordered by weld ID. An unknown case number gives an empty list and
            // -EX1002.
            statusCode = "";
            errMsg = "";
            List<NDTExInfo> list = new List<NDTExInfo>();
            try
            {
                string sql = string.Format("select * from CIV_RENTELIN_PROJECT_NDT_INFO where CASENO='{0}'", EscapeSql(caseNO));
                DataTable temp = DatabaseHelper.Instance.ExecuteDataTable(sql);
                if (temp != null && temp.Rows.Count > 0)
                {
                    NDTExInfo pb = new NDTExInfo();
                    // Only ID must parse as an integer. The other columns go through ToString, so
                    // a DBNull column becomes an empty string.
                    pb.ID = Convert.ToInt32(temp.Rows[0]["ID"].ToString());
                    pb.ProjectID = temp.Rows[0]["PROJECTID"].ToString();
                    pb.LaunchUnit = temp.Rows[0]["LAUNCHUNIT"].ToString();
                    pb.LaunchUnitID = temp.Rows[0]["LAUNCHUNITID"].ToString();
                    pb.LaunchMan = temp.Rows[0]["LAUNCHMAN"].ToString();
                    pb.LaunchManID = temp.Rows[0]["LAUNCHMANID"].ToString();
                    pb.LaunchTime = temp.Rows[0]["LAUNCHTIME"].ToString();
                    pb.CaseNo = temp.Rows[0]["CASENO"].ToString();
                    pb.DesignDrawing = temp.Rows[0]["DESIGNDRAWING"].ToString();
                    pb.IsSupervisorArrive = temp.Rows[0]["ISSUPERVISORARRIVE"].ToString();

                    // The join matches every header carrying this CASENO, so if several share it,
                    // all their welds are gathered under the first header.
                    sql = string.Format("select a.* from CIV_RENTELIN_PROJECT_NDT_DETAIL a,CIV_RENTELIN_PROJECT_NDT_INFO b where a.NDTID=b.ID and b.CASENO='{0}' order by a.ID", EscapeSql(caseNO));
                    temp = DatabaseHelper.Instance.ExecuteDataTable(sql);

                    if (temp != null && temp.Rows.Count > 0)
                    {
                        for (int i = 0; i < temp.Rows.Count; i++)
                        {

                            NDTWeldInfo weldInfo = new NDTWeldInfo();
                            weldInfo.ID = Convert.ToInt32(temp.Rows[i]["ID"].ToString());
                            weldInfo.NDTID = temp.Rows[i]["NDTID"].ToString();
                            weldInfo.ProjectID = temp.Rows[i]["PROJECTID"].ToString();
                            weldInfo.EASCode = temp.Rows[i]["EASCODE"].ToString();
                            weldInfo.Number = temp.Rows[i]["NUMBER"].ToString();
                            weldInfo.Diameter = temp.Rows[i]["DIAMETER"].ToString();
                            weldInfo.Code = temp.Rows[i]["CODE"].ToString();
                            weldInfo.IsStandard = temp.Rows[i]["ISSTANDARD"].ToString();

                            // Welds are appended in ascending weld ID, as the query orders them.
                            pb.WeldList.Add(weldInfo);
                        }
                    }

                    list.Add(pb);
                    statusCode = "200";
                }
                else
                {
                    statusCode = "-EX1002";
                    errMsg = "查询数据为空";
                }
            }
            catch (Exception e)
            {
                statusCode = "-EX1001";
                errMsg = e.Message;
            }
            return list;
        }

        /// <summary>
        /// 焊缝发起无损探伤流程
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pb"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public string StartNDTFlow(string userID,NDTInfo pb,out string statusCode,out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            string caseNO = "";
            try
            {
                #region 判断参数
                // Checks run in order: user ID, next handler, then whether the flow exists, each
                // with its own status code.
                if (string.IsNullOrEmpty(userID))
                {
                    statusCode = "EX21001";
                    errMsg = "用户未登录或已退出";
                    return "";
                }

                if (string.IsNullOrWhiteSpace(pb.NextUserID))
                {
                    statusCode = "EX21003";
                    errMsg = "没有选择移交承办人";
                    return "";
                }

                if (CityWorkFlow.Module.WorkFlowSupport.GetFlowIDByName(flowName) < 1)
                {
                    statusCode = "EX21002";
                    errMsg = "错误的流程ID";
                    return "";
                }
                #endregion
                // 创建无损探伤工作流
                int curUserId = 0;
                // A non-numeric userID leaves curUserId at 0, and the case is still created with
                // that value.
                int.TryParse(userID, out curUserId);
                // WFCreateNewCase returns the new case number, and an empty result is treated as
                // failure.
                caseNO = CityWorkFlow.Module.WorkFlowSupport.WFCreateNewCase(flowName, curUserId, pb.NextUserID, "无损探伤", pb.Option);
                if (string.IsNullOrEmpty(caseNO))
                {
                    statusCode = "EX21002";
                    errMsg = "创建工程开工工作流案卷失败";
                    return "";
                }

                #region 假如保存案件编号失败，删除工作流
                //将CASENO写入探伤信息表，以确保本案件是属于哪个工程
                string sql = "update CIV_RENTELIN_PROJECT_NDT_INFO set CASENO = '{0}' where ID = '{1}'";
                // Links the case to header pb.ID. If the update fails, the new case is looked up
                // in FLOWDOINGCASE by its number and cancelled through WFCaseCancel, and errors
                // during that cancel are ignored.
                sql = string.Format(sql, EscapeSql(caseNO), EscapeSql(pb.ID));
                if (DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg) < 0 || !string.IsNullOrEmpty(errMsg))
                {
                    try
                    {
                        int caseid = -1;
                        sql = string.Format("select ID0 from FLOWDOINGCASE where 案件编号='{0}'", EscapeSql(caseNO));
                        int.TryParse(DatabaseHelper.Instance.ExecuteDataTable(sql).Rows[0]["ID0"].ToString(), out caseid);
                        sql = CityWorkFlow.Module.WorkFlowSupport.WFCaseCancel(caseid);
                    }
                    catch(Exception)
                    {

                    }
                    statusCode = "EX21000";
                    errMsg = "写入案件编号失败," + errMsg;
                    return "";
                }
                #endregion

                #region 插入工作流辅助表
                //插入工作流辅助信息
                string insert = "insert into CIV_RENTELIN_PROJECT_CASEFLOW (ProjectID,CaseNO,CreateTime,FinishFlag,EXIST) values (\r\n                                                     {0},'{1}','{2}',{3},{4})";
                // Adds one CASEFLOW row per case, with FinishFlag 0 and EXIST 1. A failure here
                // returns EX21006 and leaves the case and its CASENO in place.
                insert = string.Format(insert, SqlNumber(pb.ProjectID), EscapeSql(caseNO),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), 0, 1);
                if (DatabaseHelper.Instance.ExecuteNonQuery(insert,out errMsg) < 0 || errMsg != "")
                {
                    statusCode = "EX21006";
                    errMsg = "插入工作流辅助表失败" + errMsg;
                    return "";
                }
                #endregion

                #region 发送相关消息
                try
                {
                    // Each message is stamped with the new case number before sending.
                    // SendMultiMessage sets statusCode and errMsg, but statusCode is then
                    // overwritten with "200", so a message problem shows only in errMsg.
                    // Exceptions from sending are ignored.
                    if (pb.FlowMessages != null && pb.FlowMessages.Count > 0)
                    {
                        ProjectMessageOper messageOper = new ProjectMessageOper();
                        List<ProjectMessageInfo> messList = new List<ProjectMessageInfo>();
                        foreach (ProjectMessageInfo info in pb.FlowMessages)
                        {
                            info.CASENO = caseNO;
                            messList.Add(info);
                        }
                        messageOper.SendMultiMessage(messList, out statusCode, out errMsg);
                    }

                }
                catch
                {
                }
                #endregion
                statusCode = "200";
            }
            catch (Exception e)
            {
                statusCode = "EX21007";
                errMsg = e.Message;
                return "";
            }
            // The new case number on success, and an empty string from every failure path.
            return caseNO;
        }

        /// <summary>
        /// 添加无损探伤检测结果
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="testManID"></param>
        /// <param name="testMan"></param>
        /// <param name="isQualified"></param>
        /// <param name="plateNum"></param>
        /// <param name="testType"></param>
        /// <param name="attachment"></param>
        /// <param name="unReason"></param>
        /// <returns></returns>
        public string NDTTestAdd(string ID, string testManID, string testMan, string isQualified, string plateNum, string testType, string attachment, string unReason)
        {
            // Returns an empty string on success and an error text otherwise. ID, testManID,
            // isQualified and plateNum must be numeric, or SqlNumber throws and the exception
            // message is returned.
            string errMsg = "";
            try
            {
                string sql = string.Format("update CIV_RENTELIN_PROJECT_NDT_RECORD set TESTMAN='{0}',TESTMANID={1},TESTTIME='{2}',IMAGE='{3}',ISQUALIFIED={4},PLATENUM={5},UNQUALIFIEDREASON='{6}',TESTTYPE='{7}' where ID={8}", EscapeSql(testMan), SqlNumber(testManID), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                    , EscapeSql(attachment), SqlNumber(isQualified), SqlNumber(plateNum), EscapeSql(unReason), EscapeSql(testType), SqlNumber(ID));
                // The verdict is copied to ISSTANDARD only after the record row is updated, on the
                // weld the record points to through WELDID. The count from that second update is
                // not checked.
                if (DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg) > 0)
                {
                    sql = string.Format("update CIV_RENTELIN_PROJECT_NDT_DETAIL set ISSTANDARD={0} where ID in (select WELDID from CIV_RENTELIN_PROJECT_NDT_RECORD where ID={1})",
                        SqlNumber(isQualified), SqlNumber(ID));
                    DatabaseHelper.Instance.ExecuteNonQuery(sql);
                    // errMsg holds whatever the first update left, which is empty on success.
                    return errMsg;
                }
                else
                {
                    // Zero updated rows with no database error means there is no record with that
                    // ID.
                    if (errMsg == "")
                    {
                        errMsg = "找不到检测焊缝记录";
                    }
                }
            }
            catch (Exception e)
            {
                errMsg = e.Message;
            }
            
            return errMsg;
        }
    }
}
