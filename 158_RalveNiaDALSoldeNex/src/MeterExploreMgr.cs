/*
 * Stores and reads the survey (explore) records, survey detail lines, meter customers and budget
 * fees of household meter projects. Every SQL statement is built as text and run through
 * DatabaseHelper.PatrolDBInstance. Public methods share one contract: they validate input, run one
 * or more statements in sequence, and report through the out pair statusCode and errMsg, where
 * 0000 with an empty message means success. Statements run one by one with no shared transaction,
 * so an early return leaves earlier writes in place. Values built into SQL go through SqlText for
 * quoted text, SqlNumbers for numeric ids and SqlFields for sort columns. The customer and fee
 * export methods write spreadsheet headers that the matching import methods read back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using System.Data.SqlClient;
using DatabaseDAL;
using CityWorkFlow.Module;
using CityWorkFlow.Entity;
using CitySupport;
using System.Data.OleDb;
using System.Data;
using System.Security.Cryptography;
using System.ServiceModel;
using RalveNia.DAL.PRINOTO_IDAL;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;
using RalveNia.DAL.SoldeNex.SH3HWebServiceInterface;
// The service reference of SH3H holds a CustomerInfo too: this class's customers are the model's.
using CustomerInfo = RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo.CustomerInfo;

namespace RalveNia.DAL.SoldeNex
{
    /// <summary>
    /// 勘探信息管理组件
    /// </summary>
    public class MeterExploreMgr : IMeterExploreMgr
    {
        #region 受理号和勘查信息相关实现
        /// <summary>
        /// 获取受理号
        /// </summary>
        /// <param name="projectID">工程号</param>
        /// <param name="projectTypeID">工程性质</param>
        /// <param name="statusCode">结果码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>受理号</returns>
        public string GetAcceptNO(int projectID,string projectTypeID,out string statusCode,out string errMsg)
        {
            // Builds the accept number in three steps. It checks the project id and project type,
            // looks the type up in the 户表工程性质 data dictionary, and reads the project id back from
            // CIV_GCGL_PROJECT_MAIN. The two formatted values are then joined. Each failed check
            // returns an empty string with its own status code, so callers must test statusCode
            // rather than the string. InsertMeterExploreInfo calls this method as a gate before it
            // writes the accept number to the project.
            if (projectID <= 0)
            {
                statusCode = "3001";
                errMsg = "EX53001:不明确的工程";
                return "";
            }

            // The type is checked before the dictionary read, so a blank type never costs a
            // lookup. It reuses code 3001 from the project id check, with a different message.
            if (string.IsNullOrWhiteSpace(projectTypeID))
            {
                statusCode = "3001";
                errMsg = "EX13001:不明确的工程性质";
                return "";
            }

            // A null or empty dictionary is reported as 1019. The check comes before the lookup,
            // so the Where below never runs on null.
            List<DataDict> dataDicts = WorkFlowSupport.getDataDict("户表工程性质");
            if (dataDicts == null || dataDicts.Count == 0)
            {
                statusCode = "1019";
                errMsg = "EX21019:未查询到工程性质";
                return "";
            }

            // The match is by text: NODEVALUE is turned into a string and compared exactly with
            // projectTypeID. A value with extra spaces or extra leading zeros does not match and
            // ends in 5002.
            DataDict dataDict = dataDicts.Where(k => k.NODEVALUE.ToString() == projectTypeID).FirstOrDefault();

            if (dataDict == null)
            {
                statusCode = "5002";
                errMsg = "EX35002:不合法的工程性质";
                return "";
            }

            // projectID is an int, so the concatenation can only add digits. The query returns the
            // id itself when the project exists and is live (EXIST = 1).
            string strSql = "select PROJECTID from CIV_GCGL_PROJECT_MAIN where EXIST = 1 and PROJECTID = " + projectID;
            int preInt = 0;
            try
            {
                // Convert.ToInt32 turns a null scalar into 0, so a missing project gives 000000 as
                // the numeric part instead of an error. A result that cannot be converted throws
                // and lands in the catch as 1018.
                preInt = Convert.ToInt32(DatabaseHelper.PatrolDBInstance.ExecuteScalar(strSql));
            }
            catch
            {
                statusCode = "1018";
                errMsg = "EX41018:可能需要更新数据库,请联系DBA";
                return "";
            }

            // When NODEVALUE holds a number, the 00 pattern pads it to two digits and the project
            // id is padded to six: type 3 and project 42 give 03 and 000042, so 03000042. A
            // project id longer than six digits is written in full, which makes the result longer.
            string acceptNO = string.Format("{0:00}",dataDict.NODEVALUE) + string.Format("{0:000000}", preInt);

            // Success is the pair 0000 and an empty message, the same pair InsertMeterExploreInfo
            // tests after calling.
            statusCode = "0000";
            errMsg = "";

            return acceptNO;

        }

        /// <summary>
        /// 将勘查信息存入数据库
        /// </summary>
        /// <param name="info">勘查信息类</param>
        /// <param name="statusCode">结果码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>处理数据条数</returns>
        public int InsertMeterExploreInfo(MeterExploreInfo info,out string statusCode,out string errMsg)
        {
            // Saves a project's survey result, then stamps the project and acceptance records. The
            // order is fixed. First the CIV_GCGL_METERPRO_EXPLORE_RESULT row is updated or
            // inserted, with a possible renumbering call before the update. Then GetAcceptNO runs
            // as a check, the accept number, name and address are written to
            // CIV_GCGL_PROJECT_MAIN, and the project name is copied into
            // CIV_GCGL_METERPRO_ACCEPTINFO as the customer name. Any failure returns -1, but
            // statements that already ran stay applied. On success the result is the project
            // update's row count.
            if (info == null)
            {
                statusCode = "3001";
                errMsg = "EX13001:为空的勘查信息";
                return -1;
            }
            // Whether a live survey row exists for the project decides between the update and
            // insert branches below. info.ProjectID is numeric, so only digits enter the text.
            string strSql = "select * from CIV_GCGL_METERPRO_EXPLORE_RESULT where EXIST = 1 \r\n            and PROJECTID = " + info.ProjectID;
            DataTable dtable = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(strSql);
            int count = 0;
            // An ExplorerTime that Convert.ToDateTime cannot read leaves the current time in place
            // instead of failing the save.
            DateTime exploreTime = DateTime.Now;
            try
            {
                exploreTime = Convert.ToDateTime(info.ExplorerTime);
            }
            catch (Exception)
            {

            }
            // A null table or one without rows is treated as no existing survey and leads to the
            // insert branch.
            if (dtable != null && dtable.Rows != null && dtable.Rows.Count > 0)
            {
                // IsConfirm is read before anything changes. It is the flag that
                // UpdateExploreConfirmFlag(projectID, ...) sets on this table, and only the exact
                // text 1 opens the renumbering path.
                string cconfirmflag = dtable.Rows[0]["IsConfirm"].ToString();
                // The update text is only built here. It runs after the confirmed-survey check
                // below, so that check still reads the old PROJECTTYPEID.
                strSql = "update CIV_GCGL_METERPRO_EXPLORE_RESULT set EXPLOREINFO = '" + SqlText(info.ExploreInfo)
                    + "',EXPLORER = '" + SqlText(info.Explorer) + "',EXPLORERID = " + info.ExplorerID + ",ST='"
                    + SqlText(info.R_ST) + "',ST2='" + SqlText(info.R_ST2) + "',Address='" + SqlText(info.R_Address)
                    + "',EXPLORERTIME = " + DatabaseHelper.PatrolDBInstance.Oper.ConvertDate(exploreTime)
                    + ",PROJECTTYPEID = '" + SqlText(info.ProjectTypeID) + "' where EXIST = 1 and PROJECTID = "
                    + info.ProjectID + ";";

                if (!string.IsNullOrEmpty(cconfirmflag) && cconfirmflag == "1")
                {
                    // Reading the stored type before the update at the end of this branch is what
                    // lets the comparison detect a change of project type on a confirmed survey.
                    string strcnews = "select PROJECTTYPEID from CIV_GCGL_METERPRO_EXPLORE_RESULT where PROJECTID = " + info.ProjectID + ";";

                    DataTable dtchanged = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(strcnews, out errMsg);
                    if (dtchanged != null && dtchanged.Rows != null && dtchanged.Rows.Count > 0)
                    {
                        // A confirmed survey whose project type is changing is renumbered in the
                        // external system first. If that fails, the method returns before the
                        // survey row is updated.
                        if (dtchanged.Rows[0]["PROJECTTYPEID"].ToString() != info.ProjectTypeID)
                        {
                            //调接口
                            try
                            {
                                // The endpoint address comes from an app setting, and the client
                                // is built on every call. The receive limit is raised to
                                // int.MaxValue so a large reply is not rejected by the binding's
                                // default size limit.
                                string sh3hurl = System.Configuration.ConfigurationManager.AppSettings["SH3HWebServiceAddr"];
                                BasicHttpBinding binding1 = new BasicHttpBinding();
                                binding1.MaxReceivedMessageSize = int.MaxValue;
                                SH3HBZInterfaceClient icw = new SH3HBZInterfaceClient(binding1, new
                                    EndpointAddress(sh3hurl));

                                FuncBackInfo backInfo = new RalveNia.DAL.SoldeNex.SH3HWebServiceInterface.FuncBackInfo();

                                // ChangeNumber receives the apply number, the new accept number
                                // and the surveyor's name from info. Only IsResult of the reply is
                                // examined.
                                backInfo = icw.ChangeNumber(info.ApplyNO, info.AcceptNO, info.Explorer);

                                if (!backInfo.IsResult)
                                {
                                    // Throwing sends this failure through the same catch as
                                    // transport errors, which reports 1003 with the exception text
                                    // as the message.
                                    throw new Exception("调用接口失败：受理号修改失败");
                                }
                                //修改合同受理号
                                string strChangeCon = string.Format(@"update CIV_GCGL_METERPRO_CONTRACTINFO 
                                set CONTRACTNO = '{0}' where CONTRACTTYPE = '普通合同' and PROJECTID = {1}", SqlText(info.AcceptNO), info.ProjectID);
                                // Once the external change succeeds, the project's ordinary
                                // contract (普通合同) takes the new accept number so both records
                                // agree. This count is overwritten by the survey update that
                                // follows.
                                count = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(strChangeCon, out errMsg);
                            }
                            catch (Exception ex)
                            {
                                statusCode = "1003";
                                errMsg = ex.Message;
                                return -1;
                            }
                        }
                    }
                }
                // Failure means a non-empty message or a negative count. A count of 0, where no
                // row matched, still passes.
                count = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(strSql, out errMsg);
                if (errMsg != "" || count < 0)
                {
                    statusCode = "1003";
                    errMsg = "EX41003:更新勘查信息失败";
                    return -1;
                }
            }
            else
            {
                // New surveys are inserted live (EXIST = 1) with no IsConfirm value written. The
                // renumbering path needs an existing row, so it cannot run on a project's first
                // save.
                strSql = "insert into CIV_GCGL_METERPRO_EXPLORE_RESULT(PROJECTID,PROJECTTYPEID,EXPLOREINFO,EXPLORER,EXPLORERID,EXPLORERTIME,ST,ST2,Address,EXIST) values("
                    + info.ProjectID + ",'" + SqlText(info.ProjectTypeID) + "','" + SqlText(info.ExploreInfo) + "','" + SqlText(info.Explorer) + "',"
                    + info.ExplorerID + "," + DatabaseHelper.PatrolDBInstance.Oper.ConvertDate(exploreTime) + ",'" + SqlText(info.R_ST)
                    + "','" + SqlText(info.R_ST2) + "','" + SqlText(info.R_Address) + "',1)";
                // An insert failure reports 1001 and stops before the accept number check.
                count = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(strSql, out errMsg);
                if (errMsg != "" || count < 0)
                {
                    statusCode = "1001";
                    errMsg = "EX51001:插入勘查信息失败";
                    return -1;
                }
            }
            // Only the status and message of this call are used; the accept number written next
            // comes from info.AcceptNO. The single | evaluates both tests. Either one failing
            // returns -1 with GetAcceptNO's outputs, after the survey row has already been saved.
            GetAcceptNO(info.ProjectID, info.ProjectTypeID.ToString(), out statusCode, out errMsg);
            if (statusCode != "0000" | errMsg != "")
            {
                return -1;
            }
             // The accept number, the project name and the survey address (R_Address) go onto the
             // live project row. This count becomes the method's result on success.
             strSql = @"update CIV_GCGL_PROJECT_MAIN set ACCEPTNO = '{0}',PROJECTNAME='{1}',PROJECTADDR='{2}' where  EXIST = 1 and PROJECTID = {3}";
            strSql = string.Format(strSql, SqlText(info.AcceptNO), SqlText(info.ProjectName), SqlText(info.R_Address), info.ProjectID);
             count = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(strSql, out errMsg);
            // Failure here leaves the survey saved but the project without its new accept number
            // or name.
            if (errMsg != "" || count < 0)
            {
                statusCode = "1003";
                errMsg = "EX61003:写入受理号时失败";
                return -1;
            }

            #region 回写客户名称,要求与施工户名一致
            // The acceptance record is found by apply number, not project id. Its customer name is
            // set to the project name so both show the same household name.
            string updateAccept = @"update dbo.CIV_GCGL_METERPRO_ACCEPTINFO set CUSTOMERNAME='{0}' where APPLYID='{1}' and EXIST=1";
            updateAccept = string.Format(updateAccept, SqlText(info.ProjectName), SqlText(info.ApplyNO));
            int updateFlag = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(updateAccept, out errMsg);

            // This failure reuses the message of the project update above, so the text alone does
            // not tell the two steps apart.
            if (errMsg != "" || updateFlag < 0)
            {
                statusCode = "1003";
                errMsg = "EX61003:写入受理号时失败";
                return -1;
            }
            #endregion

            // The returned count is the project update's, one per live project row matched.
            statusCode = "0000";
            errMsg = "";
            return count;
        }


        /// <summary>
        /// 将勘查信息从数据库中获取
        /// </summary>
        /// <param name="projectID">工程号</param>
        /// <param name="statusCode">结果码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>勘查信息列表</returns>
        public List<MeterExploreInfo> GetMeterExploreInfo(string projectID, out string statusCode, out string errMsg)
        {
            // Returns the survey view of one project as a list. A numeric projectID is read from
            // the CIV_GCGL tables through a join. Any other text is taken as a work order number
            // (工单编号) and read from the 户表报装 tables, giving one item with only basic fields. An
            // empty list with status 0000 is possible when the project has no live acceptance
            // record.
            if (string.IsNullOrWhiteSpace(projectID))
            {
                statusCode = "3001";
                errMsg = "EX13001:未知工程";
                return null;
            }
            // The list starts empty so the numeric path can return it with 0000 when the join
            // finds nothing.
            List<MeterExploreInfo> infos = new List<MeterExploreInfo>();
            int iProjectID = 0;
            string str = "";
            // int.TryParse picks the source: 123 goes to the join below, while text such as a work
            // order code takes this branch. The work order text is quoted through SqlText.
            if(!int.TryParse(projectID,out iProjectID))
            {                
                MeterExploreInfo info = new MeterExploreInfo();

                string sqlInfo = @"select T1.ID, T1.申请号,T1.受理号,T2.建议性质 ,T1.工程名称,T1.工程地址,T1.工程区域
                                from [户表报装工单表] T1 join [户表报装事件表] T2 on T1.工单编号=T2.工单编号 
                                where T1.工单编号='"+SqlText(projectID)+"'";

                // When no work order matches, the method returns null with 3001, the same result
                // as an empty projectID.
                DataTable infoTable = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sqlInfo);
                if (infoTable == null || infoTable.Rows.Count == 0)
                {
                    statusCode = "3001";
                    errMsg = "EX13001:未知工程";
                    return null;
                }
                // Only the first matching row is used. ID fills both ID and ProjectID, and the
                // survey fields are set empty because this source has none.
                DataRow row = infoTable.Rows[0];
                info.ID = Convert.ToInt32(row["ID"]);
                info.ProjectID = Convert.ToInt32(row["ID"]);
                info.ApplyNO = Convert.ToString(row["申请号"]);
                info.AcceptNO = Convert.ToString(row["受理号"]);
                info.ExploreInfo = "";
                info.Explorer = "";
                info.ExplorerID = 0;
                info.ExplorerTime = "";
                info.SuggestType = Convert.ToString(row["建议性质"]);
                info.CustomerName = Convert.ToString(row["工程名称"]);
                info.Address = Convert.ToString(row["工程地址"]);
                info.ContactPhone = Convert.ToString(row["工程地址"]);
                info.R_Address = Convert.ToString(row["工程地址"]);
                info.ProjectGeometry = Convert.ToString(row["工程区域"]);
                info.ProjectName = Convert.ToString(row["工程名称"]);

                infos.Add(info);

                statusCode = "0000";
                errMsg = "";
                return infos;   
            }
            // The project (t2) drives the query. It left joins the survey row, the summed meter
            // count of live detail lines (Total) and the geometry, so a project without a survey
            // still returns a row with empty survey columns. The comma join to ACCEPTINFO on
            // APPLYNO = APPLYID works as an inner join, so a project with no live acceptance
            // record yields no row. projectID passed int.TryParse above.
            str =  string.Format(@"select t1.ID,t1.PROJECTTYPEID,t1.EXPLOREINFO,t1.EXPLORER,t1.EXPLORERID,t1.ST as R_ST,t1.ST2 as R_ST2,t1.Address as R_Address,
            t1.EXPLORERTIME,t1.IsConfirm,t2.PROJECTID,t2.ACCEPTNO,t2.BUILDER,t2.PROJECTNAME,t3.IDCARD,t3.CONTACTMEN,
            t3.SUGGESTTYPE,t3.APPLYID,t3.CUSTOMERNAME,t3.ADDRESS,t3.PHONE,t3.EXPLOREORDERTIME,t3.S_EMAIL,t3.REMARK,t3.C_ID,
            t3.HasLargeDiameter, t3.ST,t3.ST2,t3.OPERTIME as AcceptTime,t5.Total,t6.Geometry         
            from CIV_GCGL_PROJECT_MAIN t2 
            left join CIV_GCGL_METERPRO_EXPLORE_RESULT t1
            on t1.PROJECTID = t2.PROJECTID and t1.EXIST = 1
            left join (select SUM(METERNUM) as Total,t4.PROJECTID from CIV_GCGL_METERPRO_EXPLORE_RESULT_DETAIL t4        
            where t4.PROJECTID = {0} and t4.EXIST = 1 group by t4.PROJECTID) t5 
            on t5.PROJECTID = t2.PROJECTID
            left join CIV_GCGL_PROJECT_GEOM t6 on t2.PROJECTID = t6.PROJECTID
            ,CIV_GCGL_METERPRO_ACCEPTINFO t3 
            where t2.APPLYNO = t3.APPLYID and t3.EXIST = 1 and t2.PROJECTID = {1}", projectID, projectID);
            
            // A failed query returns null with 1004. A successful query with no rows returns an
            // empty list with 0000.
            DataTable dtable = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(str,out errMsg);
            if(dtable==null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX21004:查询勘查信息失败";                
                return null;
            }
            // An exception in any row abandons the whole result with 4001 instead of skipping that
            // row, unlike the customer readers further down.
            for (int i = 0; i < dtable.Rows.Count; i++)
            {
                try
                {
                    MeterExploreInfo info = new MeterExploreInfo();
                    // Columns from the left-joined survey are DBNull when no survey exists.
                    // DBNull.ToString() is empty, so these checks keep the defaults instead of
                    // letting Convert throw.
                    if (dtable.Rows[i]["ID"].ToString() != "")
                    {
                        info.ID = Convert.ToInt32(dtable.Rows[i]["ID"]);
                    }
                    if (dtable.Rows[i]["PROJECTID"].ToString() != "")
                    {
                        info.ProjectID = Convert.ToInt32(dtable.Rows[i]["PROJECTID"]);
                    }
                    // ACCEPTNO comes from the project row, not the survey, so it is filled even
                    // when there is no survey.
                    info.AcceptNO = dtable.Rows[i]["ACCEPTNO"].ToString();
                    info.ExploreInfo = dtable.Rows[i]["EXPLOREINFO"].ToString();
                    info.Explorer = dtable.Rows[i]["EXPLORER"].ToString();
                    if (dtable.Rows[i]["EXPLORERID"].ToString() != "")
                    {
                        info.ExplorerID = Convert.ToInt32(dtable.Rows[i]["EXPLORERID"]);
                    }
                    try
                    {
                        // Date columns are cut to yyyy-MM-dd. A null or unreadable value becomes
                        // empty.
                        info.ExplorerTime = Convert.ToDateTime(dtable.Rows[i]["EXPLORERTIME"].ToString()).ToString("yyyy-MM-dd");
                    }
                    catch
                    {
                        info.ExplorerTime = "";
                    }
                    if (dtable.Rows[i]["SUGGESTTYPE"].ToString() != "")
                    {
                        info.SuggestType = dtable.Rows[i]["SUGGESTTYPE"].ToString();
                    }
                    info.ApplyNO = dtable.Rows[i]["APPLYID"].ToString();
                    if (dtable.Rows[i]["PROJECTTYPEID"].ToString() != "")
                    {
                        info.ProjectTypeID = dtable.Rows[i]["PROJECTTYPEID"].ToString();
                    }
                    // Total is the SUM from the t5 subquery. It is empty when the project has no
                    // live detail lines.
                    info.Total = dtable.Rows[i]["Total"].ToString();
                    info.CustomerName = dtable.Rows[i]["CUSTOMERNAME"].ToString();
                    info.Address = dtable.Rows[i]["ADDRESS"].ToString();
                    info.ContactPhone = dtable.Rows[i]["PHONE"].ToString();
                    // ST and ST2 are the acceptance record's values. R_ST, R_ST2 and R_Address are
                    // the survey's own copies, written by InsertMeterExploreInfo.
                    info.ST = dtable.Rows[i]["ST"].ToString();
                    info.ST2 = dtable.Rows[i]["ST2"].ToString();
                    info.R_ST = dtable.Rows[i]["R_ST"].ToString();
                    info.R_ST2 = dtable.Rows[i]["R_ST2"].ToString();
                    info.R_Address = dtable.Rows[i]["R_Address"].ToString();

                    try
                    {
                        // AcceptTime keeps the seconds. When it cannot be parsed, the raw text is
                        // passed through instead of being blanked.
                        info.AcceptTime = Convert.ToDateTime(dtable.Rows[i]["AcceptTime"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    catch (Exception)
                    {
                        info.AcceptTime = dtable.Rows[i]["AcceptTime"].ToString();
                    }
                    info.S_EMAIL = dtable.Rows[i]["S_EMAIL"].ToString();
                    info.Remark = dtable.Rows[i]["REMARK"].ToString();
                    info.IDCard = dtable.Rows[i]["IDCARD"].ToString();
                    info.ContactMen = dtable.Rows[i]["CONTACTMEN"].ToString();
                    info.C_ID = dtable.Rows[i]["C_ID"].ToString();
                    info.BULIDER = dtable.Rows[i]["BUILDER"].ToString();
                    // int.TryParse writes 0 on failure, so the -1 start value is never kept: a
                    // blank HasLargeDiameter yields 0.
                    int iHasLargeDiameter = -1;
                    int.TryParse(dtable.Rows[i]["HasLargeDiameter"].ToString(), out iHasLargeDiameter);
                    info.HasLargeDiameter = iHasLargeDiameter;
                    info.ProjectGeometry = dtable.Rows[i]["Geometry"].ToString();
                    // An empty project name falls back to the acceptance record's customer name.
                    info.ProjectName = string.IsNullOrWhiteSpace(dtable.Rows[i]["PROJECTNAME"].ToString()) ? dtable.Rows[i]["CUSTOMERNAME"].ToString() : dtable.Rows[0]["PROJECTNAME"].ToString();
                    try
                    {
                        info.ExploreOrderTime = Convert.ToDateTime(dtable.Rows[i]["EXPLOREORDERTIME"].ToString()).ToString("yyyy-MM-dd");
                    }
                    catch (Exception)
                    {
                        info.ExploreOrderTime = "";
                    }

                    // IsConfirm is returned as raw text, empty when no survey exists. This matches
                    // the text test InsertMeterExploreInfo applies to the same column.
                    info.IsConfirm = dtable.Rows[i]["IsConfirm"].ToString();
                    infos.Add(info);
                }
                catch (Exception)
                {
                    statusCode = "4001";
                    errMsg = "EX34001:数据库可能需要更新,请联系DBA";
                    return null;
                }
                
            }
            statusCode = "0000";
            errMsg = "";
            return infos;
        }

        /// <summary>
        /// 删除勘查信息
        /// </summary>
        /// <param name="projectID">工程号</param>
        /// <param name="statusCode">结果码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>处理数据</returns>
        public int DeleteMeterExploreInfo(string projectID, out string statusCode, out string errMsg)
        {
            // Hides the project's survey by setting EXIST to 0. The readers here filter on EXIST =
            // 1, so the row drops out of GetMeterExploreInfo's survey columns while staying in the
            // table.
            if (string.IsNullOrWhiteSpace(projectID))
            {
                statusCode = "3001";
                errMsg = "EX13001:未知工程";
                return -1;
            }
            // For text such as 12a, SqlNumbers returns an empty string. That leaves PROJECTID =
            // with no value, which is not valid SQL.
            string strSql = "update CIV_GCGL_METERPRO_EXPLORE_RESULT set EXIST = 0 where EXIST = 1 and PROJECTID = " + SqlNumbers(projectID);
            int count = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(strSql, out errMsg);

            // A count of 0 still succeeds, so deleting a project with no live survey returns 0
            // with 0000.
            if (errMsg != "" || count < 0)
            {
                statusCode = "1003";
                errMsg = "EX21003:删除勘查信息失败";
                return -1;
            }
            statusCode = "0000";
            errMsg = "";
            return count;
        }

        /// <summary>
        /// 将勘查报告存入数据库
        /// </summary>
        /// <param name="projectID">工程号</param>
        /// <param name="details">勘查报告明细</param>
        /// <param name="statusCode">结果码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns></returns>
        public int InsertMeterExploreDetail(string projectID, List<MeterExploreDetail> details, out string statusCode, out string errMsg)
        {
            // Replaces all survey detail lines of a project. It hard-deletes every existing line,
            // inserts the given ones as one batch, then writes their meter total to the survey
            // row. An empty list clears the lines and sets the total to 0. The result is 1 on
            // success, never a row count.
            if (details == null)
            {
                statusCode = "3001";
                errMsg = "EX13001:勘查结果为空";
                return -1;
            }
            try
            {
                // The delete ignores EXIST, so lines already hidden by DeleteMeterExploreDetail
                // are also removed for good.
                string strSql = string.Format( @"delete from CIV_GCGL_METERPRO_EXPLORE_RESULT_DETAIL where PROJECTID = {0}", SqlNumbers(projectID));//现删除存入数据库的原表数据，重新存入
                DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(strSql, out errMsg);
            }
            catch (Exception ex)
            {
                statusCode = "1003";
                errMsg = ex.Message;
                return -1;
            }

            string strInsert = "";
            int totalNum = 0;
            // Text fields of each line go through SqlText and the project id through SqlNumbers. A
            // rejected project id leaves an empty value in every VALUES list.
            for (int i = 0; i < details.Count; i++)
            {
                // All inserts are joined with semicolons and sent in one call. MeterNum is numeric
                // and goes in unquoted.
                strInsert += "insert into CIV_GCGL_METERPRO_EXPLORE_RESULT_DETAIL(PROJECTID,MeterType,BORE,METERNUM,REMARK,EXIST) values("
                    + SqlNumbers(projectID) + ",'" + SqlText(details[i].MeterType) + "','" + SqlText(details[i].MeterBore) + "'," + details[i].MeterNum + ",'" + SqlText(details[i].Remark) + "',1);";
                // The running total feeds the MeterNum update below: lines of 3 and 5 meters give
                // 8.
                totalNum += details[i].MeterNum;
            }
            try
            {
                // An empty list builds no text, so no insert call is made.
                if (strInsert != "")
                {
                    DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(strInsert, out errMsg);
                }
                // Here errMsg is the database helper's own message and is returned without an EX
                // code.
                if (errMsg != "")
                {
                    statusCode = "1003";
                    return -1;
                }
            }
            catch (Exception ex)
            {
                statusCode = "1003";
                errMsg = ex.Message;
                return -1;
            }
            // The total is written as a quoted value on the live survey row only. A project
            // without a survey keeps its lines but stores no total.
            strInsert = string.Format(@"update CIV_GCGL_METERPRO_EXPLORE_RESULT 
            set MeterNum = '{0}' where EXIST = 1 and PROJECTID = {1};", totalNum, SqlNumbers(projectID));
            DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(strInsert, out errMsg);

            if (errMsg != "")
            {
                statusCode = "1003";
                return -1;
            }
            statusCode = "0000";
            errMsg = "";
            return 1;
        }


        /// <summary>
        /// 按照工程号删除勘探报告明细表，现在修改为删除该工程号下对应的所有数据记录
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int DeleteMeterExploreDetail(string projectID, out string statusCode, out string errMsg)
        {
            // Soft-deletes every live detail line of the project, the same set
            // InsertMeterExploreDetail would replace. The survey row's MeterNum total is left as
            // it was.
            if (string.IsNullOrWhiteSpace(projectID))
            {
                statusCode = "3001";
                errMsg = "EX13001:未知工程";
                return -1;
            }
            string strSql = "update CIV_GCGL_METERPRO_EXPLORE_RESULT_DETAIL set EXIST = 0 where EXIST = 1 and PROJECTID = " + SqlNumbers(projectID);
            int count = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(strSql, out errMsg);

            if (errMsg != "" || count < 0)
            {
                statusCode = "1003";
                errMsg = "EX21003:删除勘查信息失败";
                return -1;
            }
            statusCode = "0000";
            errMsg = "";
            return count;
        }

        /// <summary>
        /// 按照勘探报告明细表删除指定ID的记录
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int DeleteMeterExploreDetailByID(string ids, out string statusCode, out string errMsg)
        {
            // Soft-deletes detail lines by their own IDs. ids is a comma list such as 12,15, which
            // becomes ID in (12,15). Any other character makes SqlNumbers return empty, which
            // leaves the in () list without values.
            if (string.IsNullOrWhiteSpace(ids))
            {
                statusCode = "3001";
                errMsg = "EX13001:未知工程";
                return -1;
            }
            string strSql = "update CIV_GCGL_METERPRO_EXPLORE_RESULT_DETAIL set EXIST = 0 where EXIST = 1 and ID in (" + SqlNumbers(ids) + ")";
            int count = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(strSql, out errMsg);

            if (errMsg != "" || count < 0)
            {
                statusCode = "1003";
                errMsg = "EX21003:删除勘查信息失败";
                return -1;
            }
            statusCode = "0000";
            errMsg = "";
            return count;
        }

        /// <summary>
        /// 按照工程号获取勘查明细 列表
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<MeterExploreDetail> GetMeterExploreDetail(string projectID, out string statusCode, out string errMsg)
        {
            // Reads the project's live detail lines in table order. A failed query gives null with
            // 1004. A null ID, PROJECTID or METERNUM makes Convert throw, and the whole call then
            // returns null with 4001.
            if (string.IsNullOrWhiteSpace(projectID))
            {
                statusCode = "3001";
                errMsg = "EX13001:未知工程";
                return null;
            }

            string strSql = "select * from CIV_GCGL_METERPRO_EXPLORE_RESULT_DETAIL where EXIST = 1 and PROJECTID = " + SqlNumbers(projectID);
            DataTable dtable = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(strSql, out errMsg);
            if (dtable == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX21004:查询勘查信息失败";
                return null;
            }
            // The list is created only after a successful query, so the failure paths above return
            // null rather than an empty list.
            List<MeterExploreDetail> details = new List<MeterExploreDetail>();

            for (int i = 0; i < dtable.Rows.Count; i++)
            {
                try
                {
                    MeterExploreDetail detail = new MeterExploreDetail();
                    detail.ID = Convert.ToInt32(dtable.Rows[i]["ID"]);
                    detail.ProjectID = Convert.ToInt32(dtable.Rows[i]["PROJECTID"]);
                    detail.MeterType = dtable.Rows[i]["MeterType"].ToString();
                    detail.MeterBore = dtable.Rows[i]["BORE"].ToString();
                    detail.MeterNum = Convert.ToInt32(dtable.Rows[i]["METERNUM"]);
                    detail.Remark = dtable.Rows[i]["REMARK"].ToString();
                    details.Add(detail);
                }
                catch (Exception)
                {
                    statusCode = "4001";
                    errMsg = "EX34001:数据库可能需要更新,请联系DBA";
                    return null;
                }
            }
            statusCode = "0000";
            errMsg = "";
            return details;
        }

        /// <summary>
        /// 获取客户信息信息确认标志
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public static int GetCustomerInfoConfirmFlag( string userID)
        {
            // Returns 1 only when the live customer row exists and its IsConfirm reads exactly 1.
            // A missing row, a null or any other value gives 0.
            string sql = string.Format(@"select IsConfirm,IsEnsure from 
            CIV_GCGL_METERPRO_CUSTOMER_INFO info where info.ID = {0} and info.EXIST=1",SqlNumbers(userID));
            DataTable dataTable = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
            if (dataTable == null || dataTable.Rows.Count < 1)
            {
                return 0;
            }
            if (dataTable.Rows[0]["IsConfirm"].ToString() == "1")
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// 批量保存工程的水表客户信息
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="customerInfos"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int InsertCustomerInfos(string projectID, List<CustomerInfo> customerInfos, out string statusCode, out string errMsg)
        {
            // Saves a batch of meter customers for a project in list order. Every customer gets
            // the survey's ST and ST2, a meter group number prefixed with the apply number, and an
            // ORDERID equal to its position plus one. A customer whose ID belongs to this project
            // is updated. Others are inserted, and each insert also creates a fee detail row and a
            // water info row keyed to the new ID.
            if (customerInfos == null)
            {
                statusCode = "3001";
                errMsg = "EX13001:水表信息为空";
                return -1;
            }
            errMsg = "";
            string sqlstr = "";
            // ST, ST2 and the apply number come from the project joined to its survey row. Without
            // a survey row, the defaults below apply.
            string sqlst = string.Format(@"select t2.ST,t2.ST2,t1.APPLYNO 
            from CIV_GCGL_PROJECT_MAIN t1, 
            CIV_GCGL_METERPRO_EXPLORE_RESULT t2 where t1.PROJECTID = t2.PROJECTID 
            and t1.PROJECTID = {0}", SqlNumbers(projectID));
            DataTable dtablesst = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sqlst);
            string strSt = "";
            string strSt2 = "";
            string strApplyNo = "";

            // With several survey rows, only the first row's values are used.
            if (dtablesst.Rows.Count > 0)
            {
                strSt = dtablesst.Rows[0]["ST"].ToString();
                strSt2 = dtablesst.Rows[0]["ST2"].ToString();
                strApplyNo = dtablesst.Rows[0]["APPLYNO"].ToString();
            }
            // The defaults are ST 0 and ST2 1 when the survey holds none.
            if (string.IsNullOrEmpty(strSt))
            {
                strSt = "0";
            }
            if (string.IsNullOrEmpty(strSt2))
            {
                strSt2 = "1";
            }

            for (int i = 0; i < customerInfos.Count; i++)
            {
                // Null entries are skipped but keep their position, so the next customer's ORDERID
                // still counts them.
                CustomerInfo info = customerInfos[i];
                if (info == null)
                {
                    continue;
                }
                // The list holds references, so the stamped ST values and the prefixed group
                // number also change the caller's objects.
                info.S_ST = strSt;
                info.S_ST2 = strSt2;
                // The prefix is added once. With apply number A100, group 7 becomes A100-7. A
                // group that already contains the apply number, or any dash, stays as given.
                if (!string.IsNullOrEmpty(info.MeterGroupNo) && !info.MeterGroupNo.Contains(strApplyNo) && !info.MeterGroupNo.Contains("-"))
                {
                    info.MeterGroupNo = strApplyNo + "-" + info.MeterGroupNo;
                }
                if (info.ID > 0)
                {
                    // The check uses both ID and PROJECTID and has no EXIST filter, so a hidden
                    // row of this project is updated rather than inserted again.
                    sqlst = string.Format(@"select * from CIV_GCGL_METERPRO_CUSTOMER_INFO 
                    where ID = {0} and PROJECTID = {1} ", info.ID, SqlNumbers(projectID));
                    if (DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sqlst).Rows.Count <= 0)
                    {
                        // An ID that does not exist under this project is reset to 0. The customer
                        // then falls through to the insert branch below instead of updating
                        // another project's row.
                        info.ID = 0;
                    }
                    else
                    {
                        // ORDERID is i + 1, so the list order becomes the display order used by
                        // the readers' order by ORDERID.
                        sqlstr = string.Format(@"update CIV_GCGL_METERPRO_CUSTOMER_INFO set 
                        S_ST='{0}', S_ST2='{1}', I_BiaoFenL='{2}', MeterGroupNo = '{3}', S_HM='{4}', ApplyAddr='{5}',
                        WaterType='{6}', Bore='{7}', Telphone='{8}', IDCard='{9}', S_KaiHuYH='{10}',
                        S_KaiHuHM='{11}', S_YinHangZH='{12}',OPERATOR='{13}', S_CID='{14}', MeterType='{15}', ORDERID = {16} 
                        where ID = {17} and PROJECTID = {18}", SqlText(info.S_ST), SqlText(info.S_ST2),
                            SqlText(info.I_BiaoFenL), SqlText(info.MeterGroupNo), SqlText(info.S_HM), SqlText(info.ApplyAddr), SqlText(info.WaterType), SqlText(info.Bore)
                            , SqlText(info.Telphone), SqlText(info.IDCard), SqlText(info.S_KaiHuYH), SqlText(info.S_KaiHuHM), SqlText(info.S_YinHangZH), SqlText(info.OPERATOR)
                            , SqlText(info.S_CID), SqlText(info.MeterType), i + 1, info.ID, SqlNumbers(projectID));
                        DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sqlstr, out errMsg);
                    }

                }
                // info.ID < 1 covers both new customers and those reset just above.
                if (info.ID < 1)
                {
                    // The insert ends with SELECT @@IDENTITY, so one call returns the new ID. The
                    // project id is written as quoted text from the raw parameter.
                    sqlstr = string.Format(@"insert into CIV_GCGL_METERPRO_CUSTOMER_INFO(
                        PROJECTID,S_ST,S_ST2,I_BiaoFenL,MeterGroupNo,S_HM,ApplyAddr,WaterType,Bore,
                        Telphone,IDCard,S_KaiHuYH,S_KaiHuHM,S_YinHangZH,OPERATOR,S_CID,MeterType, ORDERID,EXIST) 
                        values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}',
                        '{8}','{9}','{10}','{11}','{12}','{13}','{14}','{15}', '{16}', {17}, 1);SELECT @@IDENTITY",
                        SqlText(projectID), SqlText(info.S_ST), SqlText(info.S_ST2), SqlText(info.I_BiaoFenL), SqlText(info.MeterGroupNo), SqlText(info.S_HM)
                        , SqlText(info.ApplyAddr), SqlText(info.WaterType), SqlText(info.Bore), SqlText(info.Telphone), SqlText(info.IDCard), SqlText(info.S_KaiHuYH),
                        SqlText(info.S_KaiHuHM), SqlText(info.S_YinHangZH), SqlText(info.OPERATOR), SqlText(info.S_CID), SqlText(info.MeterType), (i + 1), 1
                        );
                    object id = DatabaseHelper.PatrolDBInstance.ExecuteScalar(sqlstr, out errMsg);

                    // Only a positive new ID gets a fee detail row. The fee row's C_ID and the
                    // water info row's UserID are the keys the readers join on (t3.C_ID and
                    // t2.USERID).
                    if (Convert.ToInt32(id) > 0)
                    {
                        sqlstr = string.Format(@"insert into CIV_GCGL_METERPRO_FEE_DETAIL(PROJECTID,C_ID,EXIST) values({0},{1},1)", SqlNumbers(projectID), Convert.ToInt32(id));
                        DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sqlstr, out errMsg);
                    }
                    // The water info row is created whenever the insert branch runs. It holds the
                    // hook-up and reading data the customer readers return later.
                    sqlstr = string.Format(@"insert into CIV_GCGL_METERPRO_CUSTOMER_WATERINFO(PROJECTID,UserID) values({0},{1})", SqlNumbers(projectID), Convert.ToInt32(id));
                    DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sqlstr, out errMsg);
                }
            }
            // Once the loop ends, the result is 1 with 0000. Messages written to errMsg by single
            // statements are replaced here.
            statusCode = "0000";
            errMsg = "";
            return 1;
        }

        /// <summary>
        /// 级联(客户 费用 工程)删除
        /// </summary>
        /// <param name="customerID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int DeleteCustomerInfo(string customerID, string projectID, out string statusCode, out string errMsg)
        {
            // Removes customers and their linked rows for good, in this order: customer rows, fee
            // detail rows (C_ID), then water info rows (UserID), all limited to the project.
            // customerID may list several ids, such as 3,4. A failing step returns its count with
            // 1002 and leaves earlier deletes done. On success the result is the water info delete
            // count, and statusCode stays empty as set at entry.
            statusCode = "";
            errMsg = "";
            int delFlag = -1;

            try
            {
                // Only live customer rows and live fee rows are deleted. Water info rows are
                // removed whatever their state, because that statement has no EXIST filter.
                string keSql = "delete from CIV_GCGL_METERPRO_CUSTOMER_INFO where EXIST =1 and ID in ({0}) and PROJECTID={1}";
                keSql = string.Format(keSql, SqlNumbers(customerID), SqlNumbers(projectID));


                string feeDetail = "delete from CIV_GCGL_METERPRO_FEE_DETAIL where EXIST=1 and  PROJECTID={0} and C_ID in ({1})";
                feeDetail = string.Format(feeDetail, SqlNumbers(projectID), SqlNumbers(customerID));

                string waterInfoDel = @"delete from CIV_GCGL_METERPRO_CUSTOMER_WATERINFO  where PROJECTID={0} and UserID in ({1})";
                waterInfoDel = string.Format(waterInfoDel, SqlNumbers(projectID), SqlNumbers(customerID));

                // Each statement's result is checked before the next one runs, so a failure never
                // reaches the later tables.
                delFlag = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(keSql, out errMsg);
                if (delFlag < 0 || errMsg != "")
                {
                    statusCode = "1002";
                    errMsg = "EX21002:删除水表时出错";
                    return delFlag;
                }

                delFlag = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(feeDetail, out errMsg);
                if (delFlag < 0 || errMsg != "")
                {
                    statusCode = "1002";
                    errMsg = "EX21003:删除客户费用预算时出错";
                    return delFlag;
                }

                delFlag = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(waterInfoDel, out errMsg);
                if (delFlag < 0 || errMsg != "")
                {
                    statusCode = "1002";
                    errMsg = "EX21003:删除客户费用预算时出错";
                    return delFlag;
                }
            }
            catch (Exception)
            {
                // An exception reports EX31001, with the last message from the helper appended.
                statusCode = "EX31001";
                errMsg = "删除添加客户时级联添加的其他表记录失败，原因是+" + errMsg;
            }

            return delFlag;

        }

        /// <summary>
        /// 更改客户的客户编码
        /// </summary>
        /// <param name="customer"></param>
        /// <returns></returns>
        public static int UpdateCustomerID(CustomerInfo customer, out string errMsg)
        {
            // Sets the customer code S_CID of one customer, but only when its METEREDITTYPE is
            // null, empty or 新装. Meters with other edit types keep their code, and the count is
            // then 0. S_CID goes in unquoted through SqlNumbers. errMsg is always empty, so the
            // row count is the only signal.
            errMsg = "";
            string strSql = string.Format(@"update CIV_GCGL_METERPRO_CUSTOMER_INFO set 
                    S_CID={0} where ID = {1} and (METEREDITTYPE is null or METEREDITTYPE = '' or METEREDITTYPE = '新装')",
                    SqlNumbers(customer.S_CID), customer.ID);
            return DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(strSql);
        }

        /// <summary>
        /// 更改客户信息
        /// </summary>
        /// <param name="customer"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public static int UpdateExploreConfirmFlag(CustomerInfo customer, out string errMsg)
        {
            // Writes the customer's IsConfirm value to its row by ID. Both values are formatted
            // into the text as given, and no status is reported beyond the row count.
            errMsg = "";
            string strSql = string.Format(@"update CIV_GCGL_METERPRO_CUSTOMER_INFO set 
                    IsConfirm={0} where ID = {1}",
                     customer.IsConfirm, customer.ID);
            return DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(strSql);
        }

        /// <summary>
        /// 根据工程参数更新 客户信息 确认标志
        /// </summary>
        public static int UpdateExploreConfirmFlag(string projectID, int IsConfirm, out string errMsg)
        {
            // Sets IsConfirm on the project's live survey row, the flag InsertMeterExploreInfo
            // reads. With 1, a later change of project type goes through the external renumbering
            // call. An empty projectID returns 0 without touching the database.
            errMsg = "";
            if (string.IsNullOrEmpty(projectID))
            {
                return 0;
            }
            string strSql = string.Format(@"update CIV_GCGL_METERPRO_EXPLORE_RESULT set 
                    IsConfirm={0} where PROJECTID = {1} and EXIST=1",
                     IsConfirm, SqlNumbers(projectID));
            return DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(strSql);
        }

        /// <summary>
        /// 更改客户信息
        /// </summary>
        /// <param name="customer"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public static int UpdateCustomerInfoEnsureFlag(CustomerInfo customer, out string errMsg)
        {
            // Writes IsEnsure of one customer by ID and returns the row count. errMsg is always
            // empty.
            errMsg = "";
            string strSql = string.Format(@"update CIV_GCGL_METERPRO_CUSTOMER_INFO set 
                    IsEnsure={0} where ID = {1}",
                     customer.IsEnsure, customer.ID);
            return DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(strSql);
        }

        /// <summary>
        /// 批量更改客户信息
        /// </summary>
        /// <param name="lstCustomer"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public static int UpdateCustomerInfoEnsureFlag(List<CustomerInfo> lstCustomer, out string errMsg)
        {
            // Applies IsEnsure customer by customer in separate statements. A null list returns 0.
            // Any other list, empty included, returns 1, and the row counts are not examined.
            errMsg = "";
            if (lstCustomer == null)
            {
                return 0;
            }
            foreach (CustomerInfo info in lstCustomer)
            {
                string strSql = string.Format(@"update CIV_GCGL_METERPRO_CUSTOMER_INFO set 
                    IsEnsure={0} where ID = {1}",
                    info.IsEnsure, info.ID);
                DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(strSql);
            }
            return 1;
        }

        /// <summary>
        /// 更改工程的客户信息预算审核状态
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="isEnsure"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public static int UpdateExploreResultIsEnsureFlag(int projectID, int isEnsure, out string errMsg)
        {
            // Sets IsEnsure on the project's live survey row. Unlike the sibling setters, this one
            // passes the helper's message back through errMsg.
            errMsg = "";
            string strSql = string.Format(@"update CIV_GCGL_METERPRO_EXPLORE_RESULT set IsEnsure={0} where PROJECTID={1} and EXIST=1",
                isEnsure, projectID);
            return DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(strSql,out errMsg);
        }
        /// <summary>
        /// 批量更改客户信息
        /// </summary>
        /// <param name="lstCustomer"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public static int UpdateCustomerInfoConfirmFlag(List<CustomerInfo> lstCustomer, out string errMsg)
        {
            // Follows the list form of UpdateCustomerInfoEnsureFlag for IsConfirm: a null list
            // gives 0, any other list 1.
            errMsg = "";
            if (lstCustomer == null)
            {
                return 0;
            }
            foreach (CustomerInfo info in lstCustomer)
            {
                string strSql = string.Format(@"update CIV_GCGL_METERPRO_CUSTOMER_INFO set 
                    IsConfirm={0} where ID = {1}",
                    info.IsConfirm, info.ID);
                DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(strSql);
            }
            return 1;
        }

        /// <summary>
        /// 更改客户信息
        /// </summary>
        /// <param name="customerInfo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int UpdateCustomerInfo(CustomerInfo customerInfo, out string statusCode, out string errMsg)
        {
            // Hands the customer to CustomerInfoAndProjectFeeLogic.UpdateOrInsertCustomerInfo and
            // returns its result and outputs unchanged.
            CustomerInfoAndProjectFeeLogic logic = new CustomerInfoAndProjectFeeLogic();
            return logic.UpdateOrInsertCustomerInfo(customerInfo, out statusCode, out errMsg);
        }

        /// <summary>
        /// 根据工程号和验收案件号获取客户信息
        /// </summary>
        /// <param name="ProjectID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<CustomerInfo> GetPartCustomerInfo(int ProjectID, string caseNo, out string statusCode, out string errMsg)
        {
            // Lists the new-install customers (METEREDITTYPE null, empty or 新装) that a part-check
            // case number links to through CIV_GCGL_METERPRO_PARTCHECKINFO, ordered by ORDERID.
            // Coded columns are shown as names through three data dictionaries. A failed query
            // returns an empty list rather than null. Rows that throw while mapping are left out
            // silently.
            if (ProjectID <= 0 || string.IsNullOrEmpty(caseNo))
            {
                statusCode = "3001";
                errMsg = "EX13001:不明确的工程";
                return null;
            }
            List<CustomerInfo> infos = new List<CustomerInfo>();
            // t4 is joined by comma with its conditions in the where clause, so it acts as an
            // inner join. The water info and fee detail left joins give one output row per match,
            // so a customer with two water info rows appears twice.
            string strSql = string.Format(@"select t1.ID, t1.PROJECTID, t1.MeterGroupNo, t1.S_CID, 
            t1.S_ST, t1.S_ST2, t1.I_BiaoFenL, t1.S_HM, t1.ApplyAddr, t1.WaterType, t1.Bore,t1.Telphone,
            t1.MeterType, t1.IDCard, t1.S_KaiHuYH,t1.S_KaiHuHM,t1.S_YinHangZH, t1.OPERATOR,t1.ORDERID,
            t1.IsConfirm,t1.IsEnsure, t2.BarCode, t2.SteelSeal, t2.S_CH, t2.S_MCID, t2.HookTime, t2.HookMan, t2.URL,
            t2.MeterReading,t2.GISX,t2.GISY,t2.IsSupplyWater,t3.楼层,t3.合计
            from CIV_GCGL_METERPRO_CUSTOMER_INFO t1 
            left join CIV_GCGL_METERPRO_CUSTOMER_WATERINFO t2 on t1.ID = t2.USERID 
            left join CIV_GCGL_METERPRO_FEE_DETAIL t3 on t1.ID = t3.C_ID, 
            CIV_GCGL_METERPRO_PARTCHECKINFO t4
            where t4.MeterCheckCaseNO='{0}'  
            and t4.USERID = t1.ID
            and t1.PROJECTID = {1} 
            and t1.EXIST = 1 and (t1.METEREDITTYPE is null or t1.METEREDITTYPE = '' or t1.METEREDITTYPE in ('新装')) 
            order by ORDERID asc", SqlText(caseNo), ProjectID);

            DataTable dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(strSql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX21004:获取水表信息失败";
                return infos;
            }
            // The dictionaries are loaded once per call, before the loop, and searched for each
            // row.
            List<DataDict> dataDictBiaoFenLei = WorkFlowSupport.getDataDict("开账分类");
            List<DataDict> dataDictJianHao = WorkFlowSupport.getDataDict("简号");
            List<DataDict> dataDictWaterType = WorkFlowSupport.getDataDict("水表型号");

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                try
                {
                    CustomerInfo info = new CustomerInfo();
                    info.ID = Convert.ToInt32(dt.Rows[i]["ID"]);
                    info.ProjectID = Convert.ToInt32(dt.Rows[i]["PROJECTID"]);
                    info.S_CID = dt.Rows[i]["S_CID"].ToString();
                    info.MeterGroupNo = dt.Rows[i]["MeterGroupNo"].ToString();
                    info.S_ST = dt.Rows[i]["S_ST"].ToString();
                    info.S_ST2 = dt.Rows[i]["S_ST2"].ToString();

                    // Translation is by exact text. An I_BiaoFenL of 2 that matches a NODEVALUE of
                    // 2 takes that entry's NODENAME. No match leaves the property unset rather
                    // than keeping the code. A null dictionary would make Where throw and drop
                    // every row through the catch.
                    DataDict dict = dataDictBiaoFenLei.Where(k => k.NODEVALUE.ToString() == dt.Rows[i]["I_BiaoFenL"].ToString()).FirstOrDefault();
                    if (dict != null)
                    {
                        info.I_BiaoFenL = dict.NODENAME;
                    }

                    dict = dataDictJianHao.Where(k => k.NODEVALUE.ToString() == dt.Rows[i]["WaterType"].ToString()).FirstOrDefault();
                    if (dict != null)
                    {
                        info.WaterType = dict.NODENAME;
                    }

                    dict = dataDictWaterType.Where(k => k.NODEVALUE.ToString() == dt.Rows[i]["MeterType"].ToString()).FirstOrDefault();
                    if (dict != null)
                    {
                        info.MeterType = dict.NODENAME;
                    }

                    info.S_HM = dt.Rows[i]["S_HM"].ToString();
                    info.ApplyAddr = dt.Rows[i]["ApplyAddr"].ToString();
                    info.Bore = dt.Rows[i]["Bore"].ToString();

                    info.Telphone = dt.Rows[i]["Telphone"].ToString();
                    info.IDCard = dt.Rows[i]["IDCard"].ToString();
                    info.S_KaiHuYH = dt.Rows[i]["S_KaiHuYH"].ToString();
                    info.S_KaiHuHM = dt.Rows[i]["S_KaiHuHM"].ToString();
                    info.S_YinHangZH = dt.Rows[i]["S_YinHangZH"].ToString();
                    info.OPERATOR = dt.Rows[i]["OPERATOR"].ToString();
                    info.S_CH = dt.Rows[i]["S_CH"].ToString();
                    info.BarCode = dt.Rows[i]["BarCode"].ToString();
                    info.SteelSeal = dt.Rows[i]["SteelSeal"].ToString();
                    info.GISX = dt.Rows[i]["GISX"].ToString();
                    info.GISY = dt.Rows[i]["GISY"].ToString();
                    info.HookMan = dt.Rows[i]["HookMan"].ToString();
                    info.HookTime = dt.Rows[i]["HookTime"].ToString();
                    info.S_MCID = dt.Rows[i]["S_MCID"].ToString();
                    info.FLOOR = dt.Rows[i]["楼层"].ToString();
                    info.TotalFee = dt.Rows[i]["合计"].ToString();
                    // A blank IsConfirm or IsEnsure becomes 0. Other text goes through TryParse,
                    // which also gives 0 for non-numbers.
                    string strConfrim = dt.Rows[i]["IsConfirm"].ToString();
                    if (string.IsNullOrWhiteSpace(strConfrim))
                    {
                        info.IsConfirm = 0;
                    }
                    else
                    {
                        int intConfirm = 0;
                        int.TryParse(strConfrim, out intConfirm);
                        info.IsConfirm = intConfirm;
                    }

                    string strEnsure = dt.Rows[i]["IsEnsure"].ToString();
                    if (string.IsNullOrWhiteSpace(strEnsure))
                    {
                        info.IsEnsure = 0;
                    }
                    else
                    {
                        int intEnsure = 0;
                        int.TryParse(strEnsure, out intEnsure);
                        info.IsEnsure = intEnsure;
                    }
                    // MeterReading and IsSupplyWater come from the left-joined water info. Without
                    // a water info row, both parse to 0.
                    int readingNum = 0;
                    int.TryParse(dt.Rows[i]["MeterReading"].ToString(), out readingNum);
                    int SupplyWater = 0;
                    int.TryParse(dt.Rows[i]["IsSupplyWater"].ToString(), out SupplyWater);
                    info.MeterReading = readingNum;
                    info.IsSupplyWater = SupplyWater;
                    infos.Add(info);
                }
                catch (Exception)
                {

                }
            }
            statusCode = "0000";
            errMsg = "";
            return infos;
        }


        /// <summary>
        /// 获取客户信息
        /// </summary>
        /// <param name="ProjectID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<CustomerInfo> GetCustomerInfo(int ProjectID, out string statusCode, out string errMsg)
        {
            // Returns all live customers of the project, whatever their METEREDITTYPE, ordered by
            // ORDERID. The dictionary translation and flag parsing match GetPartCustomerInfo, and
            // the raw MeterEditType is added. A failed query gives an empty list with 1004.
            if (ProjectID <= 0)
            {
                statusCode = "3001";
                errMsg = "EX13001:不明确的工程";
                return null;
            }
            List<CustomerInfo> infos = new List<CustomerInfo>();
            // ProjectID is an int, so only digits enter the text.
            string strSql = @"select t1.ID, t1.PROJECTID, t1.MeterEdittype, t1.MeterGroupNo, t1.S_CID, t1.S_ST, t1.S_ST2,
            t1.I_BiaoFenL, t1.S_HM, t1.ApplyAddr, t1.WaterType, t1.Bore,t1.Telphone,t1.MeterType,
            t1.IDCard, t1.S_KaiHuYH,t1.S_KaiHuHM,t1.S_YinHangZH, t1.OPERATOR,t1.ORDERID,t1.IsConfirm,t1.IsEnsure,
            t2.BarCode,t2.SteelSeal, t2.S_CH, t2.S_MCID, t2.HookTime, t2.HookMan, t2.URL,
            t2.MeterReading,t2.GISX,t2.GISY,t2.IsSupplyWater,t3.楼层,t3.合计
            from CIV_GCGL_METERPRO_CUSTOMER_INFO t1 left join CIV_GCGL_METERPRO_CUSTOMER_WATERINFO t2
            on t1.ID = t2.USERID left join CIV_GCGL_METERPRO_FEE_DETAIL t3 on t1.ID = t3.C_ID
            where t1.EXIST = 1 and t1.PROJECTID = " + ProjectID + "order by ORDERID asc";
            DataTable dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(strSql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX21004:获取水表信息失败";
                return infos;
            }
            List<DataDict> dataDictBiaoFenLei = WorkFlowSupport.getDataDict("开账分类");
            List<DataDict> dataDictJianHao = WorkFlowSupport.getDataDict("简号");
            List<DataDict> dataDictWaterType = WorkFlowSupport.getDataDict("水表型号");
            
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                try
                {
                    CustomerInfo info = new CustomerInfo();
                    info.ID = Convert.ToInt32(dt.Rows[i]["ID"]);
                    info.ProjectID = Convert.ToInt32(dt.Rows[i]["PROJECTID"]);
                    info.S_CID = dt.Rows[i]["S_CID"].ToString();
                    info.MeterGroupNo = dt.Rows[i]["MeterGroupNo"].ToString();
                    info.S_ST = dt.Rows[i]["S_ST"].ToString();
                    info.S_ST2 = dt.Rows[i]["S_ST2"].ToString();
                    // MeterEditType is kept raw here, null or empty included. GetCustomerInfoFor3H
                    // and the paging readers replace a blank with 新装.
                    info.MeterEditType = dt.Rows[i]["MeterEdittype"].ToString();

                    DataDict dict = dataDictBiaoFenLei.Where(k => k.NODEVALUE.ToString() == dt.Rows[i]["I_BiaoFenL"].ToString()).FirstOrDefault();
                    if (dict != null)
                    {
                        info.I_BiaoFenL = dict.NODENAME;
                    }

                    dict = dataDictJianHao.Where(k => k.NODEVALUE.ToString() == dt.Rows[i]["WaterType"].ToString()).FirstOrDefault();
                    if (dict != null)
                    {
                        info.WaterType = dict.NODENAME;
                    }

                    dict = dataDictWaterType.Where(k => k.NODEVALUE.ToString() == dt.Rows[i]["MeterType"].ToString()).FirstOrDefault();
                    if (dict != null)
                    {
                        info.MeterType = dict.NODENAME;
                    }

                    info.S_HM = dt.Rows[i]["S_HM"].ToString();
                    info.ApplyAddr = dt.Rows[i]["ApplyAddr"].ToString();
                    info.Bore = dt.Rows[i]["Bore"].ToString();
                    
                    info.Telphone = dt.Rows[i]["Telphone"].ToString();
                    info.IDCard = dt.Rows[i]["IDCard"].ToString();
                    info.S_KaiHuYH = dt.Rows[i]["S_KaiHuYH"].ToString();
                    info.S_KaiHuHM = dt.Rows[i]["S_KaiHuHM"].ToString();
                    info.S_YinHangZH = dt.Rows[i]["S_YinHangZH"].ToString();
                    info.OPERATOR = dt.Rows[i]["OPERATOR"].ToString();
                    info.S_CH = dt.Rows[i]["S_CH"].ToString();
                    info.BarCode = dt.Rows[i]["BarCode"].ToString();
                    info.SteelSeal = dt.Rows[i]["SteelSeal"].ToString();
                    info.GISX = dt.Rows[i]["GISX"].ToString();
                    info.GISY = dt.Rows[i]["GISY"].ToString();
                    info.HookMan = dt.Rows[i]["HookMan"].ToString();
                    info.HookTime = dt.Rows[i]["HookTime"].ToString();
                    info.S_MCID = dt.Rows[i]["S_MCID"].ToString();
                    info.FLOOR = dt.Rows[i]["楼层"].ToString();
                    info.TotalFee = dt.Rows[i]["合计"].ToString();
                    string strConfrim = dt.Rows[i]["IsConfirm"].ToString();
                    if (string.IsNullOrWhiteSpace(strConfrim))
                    {
                        info.IsConfirm = 0;
                    }
                    else
                    {
                        int intConfirm = 0;
                        int.TryParse(strConfrim, out intConfirm);
                        info.IsConfirm = intConfirm;
                    }

                    string strEnsure = dt.Rows[i]["IsEnsure"].ToString();
                    if (string.IsNullOrWhiteSpace(strEnsure))
                    {
                        info.IsEnsure = 0;
                    }
                    else
                    {
                        int intEnsure = 0;
                        int.TryParse(strEnsure, out intEnsure);
                        info.IsEnsure = intEnsure;
                    }
                    int readingNum = 0;
                    int.TryParse(dt.Rows[i]["MeterReading"].ToString(), out readingNum);
                    int SupplyWater = 0;
                    int.TryParse(dt.Rows[i]["IsSupplyWater"].ToString(), out SupplyWater);
                    info.MeterReading = readingNum;
                    info.IsSupplyWater = SupplyWater;
                    infos.Add(info);
                }
                catch(Exception)
                {

                }
            }
            statusCode = "0000";
            errMsg = "";
            return infos;
        }

        /// <summary>
        /// 针对预算审核界面获取客户信息
        /// </summary>
        /// <param name="ProjectID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<CustomerInfo> GetCustomerInfoForMeterEnsure(int ProjectID, out string statusCode, out string errMsg)
        {
            // Same result shape as GetCustomerInfo, but limited to new installs (METEREDITTYPE
            // null, empty or 新装), and MeterEditType is not filled.
            if (ProjectID <= 0)
            {
                statusCode = "3001";
                errMsg = "EX13001:不明确的工程";
                return null;
            }
            List<CustomerInfo> infos = new List<CustomerInfo>();
            string strSql = @"select t1.ID, t1.PROJECTID, t1.MeterGroupNo, t1.S_CID, t1.S_ST, t1.S_ST2,
            t1.I_BiaoFenL, t1.S_HM, t1.ApplyAddr, t1.WaterType, t1.Bore,t1.Telphone,t1.MeterType,
            t1.IDCard, t1.S_KaiHuYH,t1.S_KaiHuHM,t1.S_YinHangZH, t1.OPERATOR,t1.ORDERID,t1.IsConfirm,t1.IsEnsure,
            t2.BarCode,t2.SteelSeal, t2.S_CH, t2.S_MCID, t2.HookTime, t2.HookMan, t2.URL,
            t2.MeterReading,t2.GISX,t2.GISY,t2.IsSupplyWater,t3.楼层,t3.合计
            from CIV_GCGL_METERPRO_CUSTOMER_INFO t1 left join CIV_GCGL_METERPRO_CUSTOMER_WATERINFO t2
            on t1.ID = t2.USERID left join CIV_GCGL_METERPRO_FEE_DETAIL t3 on t1.ID = t3.C_ID
            where t1.EXIST = 1 and (t1.METEREDITTYPE is null or t1.METEREDITTYPE = '' or t1.METEREDITTYPE in ('新装')) and t1.PROJECTID = " + ProjectID + "order by ORDERID asc";
            DataTable dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(strSql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX21004:获取水表信息失败";
                return infos;
            }
            List<DataDict> dataDictBiaoFenLei = WorkFlowSupport.getDataDict("开账分类");
            List<DataDict> dataDictJianHao = WorkFlowSupport.getDataDict("简号");
            List<DataDict> dataDictWaterType = WorkFlowSupport.getDataDict("水表型号");

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                try
                {
                    CustomerInfo info = new CustomerInfo();
                    info.ID = Convert.ToInt32(dt.Rows[i]["ID"]);
                    info.ProjectID = Convert.ToInt32(dt.Rows[i]["PROJECTID"]);
                    info.S_CID = dt.Rows[i]["S_CID"].ToString();
                    info.MeterGroupNo = dt.Rows[i]["MeterGroupNo"].ToString();
                    info.S_ST = dt.Rows[i]["S_ST"].ToString();
                    info.S_ST2 = dt.Rows[i]["S_ST2"].ToString();

                    DataDict dict = dataDictBiaoFenLei.Where(k => k.NODEVALUE.ToString() == dt.Rows[i]["I_BiaoFenL"].ToString()).FirstOrDefault();
                    if (dict != null)
                    {
                        info.I_BiaoFenL = dict.NODENAME;
                    }

                    dict = dataDictJianHao.Where(k => k.NODEVALUE.ToString() == dt.Rows[i]["WaterType"].ToString()).FirstOrDefault();
                    if (dict != null)
                    {
                        info.WaterType = dict.NODENAME;
                    }

                    dict = dataDictWaterType.Where(k => k.NODEVALUE.ToString() == dt.Rows[i]["MeterType"].ToString()).FirstOrDefault();
                    if (dict != null)
                    {
                        info.MeterType = dict.NODENAME;
                    }

                    info.S_HM = dt.Rows[i]["S_HM"].ToString();
                    info.ApplyAddr = dt.Rows[i]["ApplyAddr"].ToString();
                    info.Bore = dt.Rows[i]["Bore"].ToString();

                    info.Telphone = dt.Rows[i]["Telphone"].ToString();
                    info.IDCard = dt.Rows[i]["IDCard"].ToString();
                    info.S_KaiHuYH = dt.Rows[i]["S_KaiHuYH"].ToString();
                    info.S_KaiHuHM = dt.Rows[i]["S_KaiHuHM"].ToString();
                    info.S_YinHangZH = dt.Rows[i]["S_YinHangZH"].ToString();
                    info.OPERATOR = dt.Rows[i]["OPERATOR"].ToString();
                    info.S_CH = dt.Rows[i]["S_CH"].ToString();
                    info.BarCode = dt.Rows[i]["BarCode"].ToString();
                    info.SteelSeal = dt.Rows[i]["SteelSeal"].ToString();
                    info.GISX = dt.Rows[i]["GISX"].ToString();
                    info.GISY = dt.Rows[i]["GISY"].ToString();
                    info.HookMan = dt.Rows[i]["HookMan"].ToString();
                    info.HookTime = dt.Rows[i]["HookTime"].ToString();
                    info.S_MCID = dt.Rows[i]["S_MCID"].ToString();
                    info.FLOOR = dt.Rows[i]["楼层"].ToString();
                    info.TotalFee = dt.Rows[i]["合计"].ToString();
                    string strConfrim = dt.Rows[i]["IsConfirm"].ToString();
                    if (string.IsNullOrWhiteSpace(strConfrim))
                    {
                        info.IsConfirm = 0;
                    }
                    else
                    {
                        int intConfirm = 0;
                        int.TryParse(strConfrim, out intConfirm);
                        info.IsConfirm = intConfirm;
                    }

                    string strEnsure = dt.Rows[i]["IsEnsure"].ToString();
                    if (string.IsNullOrWhiteSpace(strEnsure))
                    {
                        info.IsEnsure = 0;
                    }
                    else
                    {
                        int intEnsure = 0;
                        int.TryParse(strEnsure, out intEnsure);
                        info.IsEnsure = intEnsure;
                    }
                    int readingNum = 0;
                    int.TryParse(dt.Rows[i]["MeterReading"].ToString(), out readingNum);
                    int SupplyWater = 0;
                    int.TryParse(dt.Rows[i]["IsSupplyWater"].ToString(), out SupplyWater);
                    info.MeterReading = readingNum;
                    info.IsSupplyWater = SupplyWater;
                    infos.Add(info);
                }
                catch (Exception)
                {

                }
            }
            statusCode = "0000";
            errMsg = "";
            return infos;
        }

        /// <summary>
        /// 获取客户信息，针对3H接口
        /// </summary>
        /// <param name="ProjectID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<CustomerInfo> GetCustomerInfoFor3H(int ProjectID, out string statusCode, out string errMsg)
        {
            // Prepares customers for the external interface. It keeps six edit types and leaves
            // the classification and water type codes raw. Bore and bank names are turned into
            // dictionary codes, the opposite direction from the other readers.
            if (ProjectID <= 0)
            {
                statusCode = "3001";
                errMsg = "EX13001:不明确的工程";
                return null;
            }
            List<CustomerInfo> infos = new List<CustomerInfo>();
            // The bore and bank dictionaries are loaded before the query, so they are read even
            // when the query fails.
            List<DataDict> dataDictBore = WorkFlowSupport.getDataDict("水表口径");
            List<DataDict> dataDictConSplyBank = WorkFlowSupport.getDataDict("桂林开户总行");
            string strSql = @"select t1.ID, t1.PROJECTID, t1.MeterGroupNo, t1.S_CID, t1.S_ST, t1.S_ST2, t1.METEREDITTYPE,
            t1.I_BiaoFenL, t1.S_HM, t1.ApplyAddr, t1.WaterType, t1.Bore,t1.Telphone,t1.MeterType,
            t1.IDCard, t1.S_KaiHuYH,t1.S_KaiHuHM,t1.S_YinHangZH, t1.
            OPERATOR,t1.ORDERID,t1.IsConfirm,t1.IsEnsure,
            t2.BarCode,t2.SteelSeal, t2.S_CH, t2.S_MCID, t2.HookTime, t2.HookMan, t2.URL,
            t2.MeterReading,t2.GISX,t2.GISY,t2.IsSupplyWater,t3.楼层,t3.合计
            from CIV_GCGL_METERPRO_CUSTOMER_INFO t1 left join CIV_GCGL_METERPRO_CUSTOMER_WATERINFO t2
            on t1.ID = t2.USERID left join CIV_GCGL_METERPRO_FEE_DETAIL t3 on t1.ID = t3.C_ID
            where t1.EXIST = 1 and (t1.METEREDITTYPE is null or t1.METEREDITTYPE = '' or t1.METEREDITTYPE in ('新装','换表','拆表','迁移','装管','附属')) and t1.PROJECTID = " + ProjectID + "order by ORDERID asc";
            DataTable dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(strSql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX21004:获取水表信息失败";
                return infos;
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                try
                {
                    CustomerInfo info = new CustomerInfo();
                    info.ID = Convert.ToInt32(dt.Rows[i]["ID"]);
                    info.ProjectID = Convert.ToInt32(dt.Rows[i]["PROJECTID"]);
                    info.S_CID = dt.Rows[i]["S_CID"].ToString();
                    info.MeterGroupNo = dt.Rows[i]["MeterGroupNo"].ToString();
                    info.S_ST = dt.Rows[i]["S_ST"].ToString();
                    info.S_ST2 = dt.Rows[i]["S_ST2"].ToString();
                    info.S_HM = dt.Rows[i]["S_HM"].ToString();
                    info.ApplyAddr = dt.Rows[i]["ApplyAddr"].ToString();
                    info.Bore = dt.Rows[i]["Bore"].ToString();
                    // I_BiaoFenL and WaterType are passed on as stored codes, unlike the readers
                    // that translate them to names.
                    info.I_BiaoFenL = dt.Rows[i]["I_BiaoFenL"].ToString();
                    info.WaterType = dt.Rows[i]["WaterType"].ToString();
                    info.Telphone = dt.Rows[i]["Telphone"].ToString();

                    info.IDCard = dt.Rows[i]["IDCard"].ToString();
                    info.S_KaiHuYH = dt.Rows[i]["S_KaiHuYH"].ToString();
                    info.S_KaiHuHM = dt.Rows[i]["S_KaiHuHM"].ToString();
                    info.S_YinHangZH = dt.Rows[i]["S_YinHangZH"].ToString();
                    info.OPERATOR = dt.Rows[i]["OPERATOR"].ToString();
                    info.S_CH = dt.Rows[i]["S_CH"].ToString();
                    info.BarCode = dt.Rows[i]["BarCode"].ToString();
                    info.SteelSeal = dt.Rows[i]["SteelSeal"].ToString();
                    info.GISX = dt.Rows[i]["GISX"].ToString();
                    info.GISY = dt.Rows[i]["GISY"].ToString();
                    info.HookMan = dt.Rows[i]["HookMan"].ToString();
                    info.HookTime = dt.Rows[i]["HookTime"].ToString();
                    info.S_MCID = dt.Rows[i]["S_MCID"].ToString();
                    info.FLOOR = dt.Rows[i]["楼层"].ToString();
                    info.TotalFee = dt.Rows[i]["合计"].ToString();
                    // A blank edit type is reported as 新装.
                    info.MeterEditType = string.IsNullOrWhiteSpace(dt.Rows[i]["METEREDITTYPE"].ToString())?"新装": dt.Rows[i]["METEREDITTYPE"].ToString();

                    // This is a reverse lookup: the bore name is matched against NODENAME and
                    // replaced by its NODEVALUE. An unknown or empty bore becomes the fixed code
                    // 01.
                    DataDict dict = dataDictBore.Where(k => k.NODENAME.ToString() == info.Bore).FirstOrDefault();
                    if (dict != null)
                    {
                        info.Bore = dict.NODEVALUE;
                    }
                    else
                    {
                        info.Bore = "01";
                    }
                    // The bank name is replaced by its code the same way. An unknown bank becomes
                    // empty instead of keeping the name.
                    DataDict dictCon = dataDictConSplyBank.Where(k => k.NODENAME.ToString() == info.S_KaiHuYH).FirstOrDefault();
                    if (dictCon != null)
                    {
                        info.S_KaiHuYH = dictCon.NODEVALUE;
                    }
                    else
                    {
                        info.S_KaiHuYH = "";
                    }
                    string strConfrim = dt.Rows[i]["IsConfirm"].ToString();
                    if (string.IsNullOrWhiteSpace(strConfrim))
                    {
                        info.IsConfirm = 0;
                    }
                    else
                    {
                        int intConfirm = 0;
                        int.TryParse(strConfrim, out intConfirm);
                        info.IsConfirm = intConfirm;
                    }

                    string strEnsure = dt.Rows[i]["IsEnsure"].ToString();
                    if (string.IsNullOrWhiteSpace(strEnsure))
                    {
                        info.IsEnsure = 0;
                    }
                    else
                    {
                        int intEnsure = 0;
                        int.TryParse(strEnsure, out intEnsure);
                        info.IsEnsure = intEnsure;
                    }
                    int readingNum = 0;
                    int.TryParse(dt.Rows[i]["MeterReading"].ToString(), out readingNum);
                    int SupplyWater = 0;
                    int.TryParse(dt.Rows[i]["IsSupplyWater"].ToString(), out SupplyWater);
                    info.MeterReading = readingNum;
                    info.IsSupplyWater = SupplyWater;
                    infos.Add(info);
                }
                catch (Exception)
                {

                }
            }
            statusCode = "0000";
            errMsg = "";
            return infos;
        }

        /// <summary>
        /// 针对安装页面的查询，将客户详细信息查询出来
        /// </summary>
        /// <param name="ProjectID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<CustomerInfo> GetCustomerDetailInfo(int ProjectID, out string statusCode, out string errMsg)
        {
            // Lists live customers with their water info for installation pages. Coded columns
            // stay raw, there is no fee join, and no ordering clause is added, so rows come back
            // in the database's order. Rows that throw are skipped.
            if (ProjectID <= 0)
            {
                statusCode = "3001";
                errMsg = "EX13001:不明确的工程";
                return null;
            }
            List<CustomerInfo> infos = new List<CustomerInfo>();
            string strSql = @"select t1.ID, t1.PROJECTID, t1.MeterGroupNo, t1.S_CID, t1.S_ST, t1.S_ST2,
            t1.I_BiaoFenL, t1.S_HM, t1.ApplyAddr, t1.WaterType, t1.Bore,t1.Telphone,
            t1.IDCard, t1.S_KaiHuYH,t1.S_KaiHuHM,t1.S_YinHangZH, t1.OPERATOR,
            t2.BarCode, t2.S_CH, t2.S_MCID, t2.HookTime, t2.HookMan, t2.URL,
            t2.MeterReading,t2.GISX,t2.GISY,t2.IsSupplyWater
            from CIV_GCGL_METERPRO_CUSTOMER_INFO t1 left join CIV_GCGL_METERPRO_CUSTOMER_WATERINFO t2
            on t1.ID = t2.USERID 
            where t1.EXIST = 1 and t1.PROJECTID = " + ProjectID;
            DataTable dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(strSql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX21004:获取水表信息失败";
                return infos;
            }
            DataDict dict = new DataDict();

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                try
                {
                    CustomerInfo info = new CustomerInfo();
                    info.ID = Convert.ToInt32(dt.Rows[i]["ID"]);
                    info.ProjectID = Convert.ToInt32(dt.Rows[i]["PROJECTID"]);
                    info.S_CID = dt.Rows[i]["S_CID"].ToString();
                    info.MeterGroupNo = dt.Rows[i]["MeterGroupNo"].ToString();
                    info.S_ST = dt.Rows[i]["S_ST"].ToString();
                    info.S_ST2 = dt.Rows[i]["S_ST2"].ToString();

                    info.I_BiaoFenL = dt.Rows[i]["I_BiaoFenL"].ToString();
                    info.S_HM = dt.Rows[i]["S_HM"].ToString();
                    info.ApplyAddr = dt.Rows[i]["ApplyAddr"].ToString();
                    info.WaterType = dt.Rows[i]["WaterType"].ToString();
                    info.Bore = dt.Rows[i]["Bore"].ToString();
                    info.Telphone = dt.Rows[i]["Telphone"].ToString();
                    info.IDCard = dt.Rows[i]["IDCard"].ToString();
                    info.S_KaiHuYH = dt.Rows[i]["S_KaiHuYH"].ToString();
                    info.S_KaiHuHM = dt.Rows[i]["S_KaiHuHM"].ToString();
                    info.S_YinHangZH = dt.Rows[i]["S_YinHangZH"].ToString();
                    info.OPERATOR = dt.Rows[i]["OPERATOR"].ToString();
                    info.S_CH = dt.Rows[i]["S_CH"].ToString();
                    info.BarCode = dt.Rows[i]["BarCode"].ToString();
                    info.GISX = dt.Rows[i]["GISX"].ToString();
                    info.GISY = dt.Rows[i]["GISY"].ToString();
                    info.HookMan = dt.Rows[i]["HookMan"].ToString();
                    info.HookTime = dt.Rows[i]["HookTime"].ToString();
                    info.S_MCID = dt.Rows[i]["S_MCID"].ToString();

                    int readingNum = 0;
                    int.TryParse(dt.Rows[i]["MeterReading"].ToString(), out readingNum);
                    int SupplyWater = 0;
                    int.TryParse(dt.Rows[i]["IsSupplyWater"].ToString(), out SupplyWater);
                    info.MeterReading = readingNum;
                    info.IsSupplyWater = SupplyWater;
                    infos.Add(info);
                }
                catch (Exception)
                {
                    continue;
                }
                
            }
            statusCode = "0000";
            errMsg = "";
            return infos;
        }

        /// <summary>
        /// 获得水表信息并分页
        /// </summary>
        /// <param name="ProjectID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="pageNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<CustomerInfo> GetCustomerInfosPage(int mark, string ProjectID, int pageSize, int pageIndex,
        string sortFields, string direction, out int pageNum, out string statusCode, out string errMsg)
        {
            // Returns one page of a project's live customers. Invoice data is added when mark is 1
            // and the 获取开票数据 dictionary value is 1. pageNum receives the total number of matching
            // records, not a page count. Paging applies only when pageSize and pageIndex are
            // positive and sortFields passes SqlFields; otherwise every row comes back.
            pageNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<CustomerInfo> infos = new List<CustomerInfo>();
            // ProjectID is a string here and goes through SqlNumbers.
            string strSql = @"select t1.ID, t1.PROJECTID, t1.MeterGroupNo, t1.S_CID, t1.S_ST, t1.S_ST2,t1.METEREDITTYPE,  
            t1.I_BiaoFenL, t1.S_HM, t1.ApplyAddr, t1.WaterType, t1.Bore,t1.Telphone,t1.MeterType,t1.EXIST,
            t1.IDCard, t1.S_KaiHuYH,t1.S_KaiHuHM,t1.S_YinHangZH, t1.OPERATOR,t1.ORDERID,t1.IsConfirm,t1.IsEnsure,
            t2.BarCode, t2.S_CH, t2.S_MCID, t2.HookTime, t2.HookMan, t2.URL,
            t2.MeterReading,t2.GISX,t2.GISY,t2.IsSupplyWater
            from CIV_GCGL_METERPRO_CUSTOMER_INFO t1 left join CIV_GCGL_METERPRO_CUSTOMER_WATERINFO t2
            on t1.ID = t2.USERID
            where t1.EXIST in (1) and t1.PROJECTID = " + SqlNumbers(ProjectID);

            // billFlag records whether the invoice columns exist, so the mapping below reads them
            // only in that case.
            bool billFlag = false;
            try
            {
                // The invoice columns come from a view on a linked server. The base query is
                // wrapped and joined to it through the customer's fee detail row. An exception
                // from the dictionary read returns null.
                if (mark == 1)
                {
                    if (WorkFlowSupport.getDataDictValue("获取开票数据") == "1")
                    {
                        billFlag = true;
                        strSql = string.Format(@"select T.*,T1.S_FAPIAOHM,T1.S_FUKUANZT from ({0}) T 
                                            left join CIV_GCGL_METERPRO_FEE_DETAIL T2 on T.ID = T2.C_ID
                                            left join [172.16.10.230].[BELRATRO].[dbo].[View_SHOUFEIINFO] T1 on T2.ID = T1.I_FEEID",strSql);
                    }
                    
                }
            }
            catch (Exception)
            {
                return null;
            }

            #region 分页查询类似attachmentpage
            // The total is counted on the unpaged text, so it covers all matches even when a page
            // is requested.
            pageNum = DatabaseHelper.PatrolDBInstance.GetRecordCount(strSql, out errMsg);
            sortFields = SqlFields(sortFields);
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Bounds for pageSize 20 and pageIndex 3 are begin 41 and end 61. They go to
                // GetPagedQuerySql2 with the descending flag, which is true only for the exact
                // text desc.
                int m_curbegindex = pageSize * (pageIndex - 1) + 1;//当前开始数目
                int m_curendindex = pageSize * pageIndex + 1;//当前结束数目
                strSql = DatabaseHelper.PatrolDBInstance.Oper.GetPagedQuerySql2(strSql, sortFields, m_curbegindex
                        , m_curendindex, direction == "desc");
            }
            #endregion

            // When paging applies, this runs the wrapped text. A failure returns an empty list
            // with 1004 after pageNum has already been set.
            DataTable dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(strSql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX21004:获取水表信息失败";
                return infos;
            }
            List<DataDict> dataDictBiaoFenLei = null;
            List<DataDict> dataDictJianHao = null;
            List<DataDict> dataDictWaterType = null;

            // Dictionaries are fetched only when rows exist. With no rows, the loop does not run.
            if (dt.Rows.Count > 0)
            {
                dataDictBiaoFenLei = WorkFlowSupport.getDataDict("开账分类");
                dataDictJianHao = WorkFlowSupport.getDataDict("简号");
                dataDictWaterType = WorkFlowSupport.getDataDict("水表型号");
            }

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                try
                {
                    CustomerInfo info = new CustomerInfo();
                    // purInt is reused for several columns. TryParse resets it to 0 on failure, so
                    // a blank column never carries over the previous value.
                    int purInt = 0;
                    int.TryParse(dt.Rows[i]["ID"].ToString(), out purInt);
                    info.ID = purInt;
                    int.TryParse(dt.Rows[i]["PROJECTID"].ToString(), out purInt);
                    info.ProjectID = purInt;
                    info.S_CID = dt.Rows[i]["S_CID"].ToString();
                    int.TryParse(dt.Rows[i]["ORDERID"].ToString(), out purInt);
                    info.OrderID = purInt;
                    int.TryParse(dt.Rows[i]["IsConfirm"].ToString(), out purInt);
                    info.IsConfirm = purInt;
                    int.TryParse(dt.Rows[i]["IsEnsure"].ToString(), out purInt);
                    info.IsEnsure = purInt;
                    int.TryParse(dt.Rows[i]["EXIST"].ToString(), out purInt);
                    // EXIST is read back, but the query takes only live rows, so it is 1 for every
                    // item.
                    info.EXIST = purInt;
                    info.MeterGroupNo = dt.Rows[i]["MeterGroupNo"].ToString();
                    info.S_ST = dt.Rows[i]["S_ST"].ToString();
                    info.S_ST2 = dt.Rows[i]["S_ST2"].ToString();
                    info.S_HM = dt.Rows[i]["S_HM"].ToString();
                    info.ApplyAddr = dt.Rows[i]["ApplyAddr"].ToString();
                    DataDict dict = dataDictBiaoFenLei.Where(k => k.NODEVALUE.ToString() == dt.Rows[i]["I_BiaoFenL"].ToString()).FirstOrDefault();
                    if (dict != null)
                    {
                        info.I_BiaoFenL = dict.NODENAME;
                    }
                    dict = dataDictJianHao.Where(k => k.NODEVALUE.ToString() == dt.Rows[i]["WaterType"].ToString()).FirstOrDefault();
                    if (dict != null)
                    {
                        info.WaterType = dict.NODENAME;
                    }

                    dict = dataDictWaterType.Where(k => k.NODEVALUE.ToString() == dt.Rows[i]["MeterType"].ToString()).FirstOrDefault();
                    if (dict != null)
                    {
                        info.MeterType = dict.NODENAME;
                    }
                    info.Bore = dt.Rows[i]["Bore"].ToString();
                    info.Telphone = dt.Rows[i]["Telphone"].ToString();
                    info.IDCard = dt.Rows[i]["IDCard"].ToString();
                    info.S_KaiHuYH = dt.Rows[i]["S_KaiHuYH"].ToString();
                    info.S_KaiHuHM = dt.Rows[i]["S_KaiHuHM"].ToString();
                    info.S_YinHangZH = dt.Rows[i]["S_YinHangZH"].ToString();
                    info.OPERATOR = dt.Rows[i]["OPERATOR"].ToString();
                    info.S_CH = dt.Rows[i]["S_CH"].ToString();
                    info.BarCode = dt.Rows[i]["BarCode"].ToString();
                    info.GISX = dt.Rows[i]["GISX"].ToString();
                    info.GISY = dt.Rows[i]["GISY"].ToString();
                    info.HookMan = dt.Rows[i]["HookMan"].ToString();
                    info.HookTime = dt.Rows[i]["HookTime"].ToString();
                    info.S_MCID = dt.Rows[i]["S_MCID"].ToString();
                    // A blank edit type is reported as 新装.
                    info.MeterEditType = string.IsNullOrWhiteSpace(dt.Rows[i]["METEREDITTYPE"].ToString()) ? "新装" : dt.Rows[i]["METEREDITTYPE"].ToString();
                    int readingNum = 0;
                    int.TryParse(dt.Rows[i]["MeterReading"].ToString(), out readingNum);
                    int SupplyWater = 0;
                    int.TryParse(dt.Rows[i]["IsSupplyWater"].ToString(), out SupplyWater);
                    info.MeterReading = readingNum;
                    info.IsSupplyWater = SupplyWater;
                    //新增发票信息
                    if(billFlag)
                    {
                        // BillNo and PayState are read only when the invoice columns were added,
                        // since otherwise those columns are not in the table.
                        info.BillNo = dt.Rows[i]["S_FAPIAOHM"].ToString();
                        info.PayState = dt.Rows[i]["S_FUKUANZT"].ToString();
                    }
                    

                    infos.Add(info);
                }
                catch (Exception)
                {

                }
            }
            statusCode = "0000";
            errMsg = "";
            return infos;

        }

        /// <summary>
        /// 针对施工验收先出来的客户信息查询
        /// </summary>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <param name="isHook">1 是已挂接  2 不是已挂接  0 无限制</param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="totalNum"></param>
        /// <returns></returns>
        public List<CustomerInfo> GetCustomerDetailInfoWithPaging(int ProjectID, int isHook, string caseNo, int pageSize,
            int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            // Lists a project's customers for construction acceptance, filtered by hook-up state
            // and case. isHook 1 keeps rows with a HookTime, 2 keeps rows without one, and other
            // values do not filter. caseNo ALL does not filter, NOT keeps customers with no
            // part-check case, and any other value keeps that case only. totalNum is the count of
            // all matches before paging.
            totalNum = 0;
            if (ProjectID <= 0)
            {
                statusCode = "3001";
                errMsg = "EX13001:不明确的工程";
                return null;
            }
            // Five edit types qualify here. 附属 is not among them, unlike in GetCustomerInfoFor3H.
            string strCondition = "t1.EXIST = 1 and (t1.METEREDITTYPE is null or t1.METEREDITTYPE = '' or t1.METEREDITTYPE in ('新装','换表','拆表','迁移','装管')) ";
            if (isHook == 1)
            {
                strCondition += " and t2.HookTime is not null ";
            }
            else if (isHook == 2)
            {
                strCondition += " and t2.HookTime is null";
            }
            // These text tests are case-sensitive, so all or not is treated as a case number.
            if (caseNo != "NOT" && caseNo != "ALL")
            {
                strCondition += " and t3.MeterCheckCaseNO='" + SqlText(caseNo) + "'";
            }
            else if (caseNo == "NOT")
            {
                strCondition += " and t3.MeterCheckCaseNO is null";
            }

            // The part-check and case-info left joins bring in FINISHFLAG, which becomes
            // IsChecked. A customer in several part checks appears once per match.
            string strSql = @"select t1.ORDERID,t1.ID, t1.PROJECTID, t1.MeterGroupNo, t1.S_CID, t1.S_ST, t1.S_ST2,
            t1.I_BiaoFenL, t1.S_HM, t1.ApplyAddr, t1.WaterType, t1.Bore,t1.Telphone,t1.METEREDITTYPE,
            t1.IDCard, t1.S_KaiHuYH,t1.S_KaiHuHM,t1.S_YinHangZH, t1.OPERATOR,t2.OldBarCode,t2.OldSteelseal,t2.OldMeterReading,
            t2.BarCode, t2.SteelSeal, t2.S_CH, t2.S_MCID, t2.HookTime, t2.HookMan, t2.URL,
            t2.MeterReading,t2.GISX,t2.GISY,t2.IsSupplyWater,t2.ID JOINID,t4.FINISHFLAG
            from CIV_GCGL_METERPRO_CUSTOMER_INFO t1 left join CIV_GCGL_METERPRO_CUSTOMER_WATERINFO t2
            on t1.ID = t2.USERID left join CIV_GCGL_METERPRO_PARTCHECKINFO t3 on  t3.USERID = t1.ID
            left join dbo.CIV_GCGL_METERPRO_FLOW_CASEINFO t4 on t4.CaseNO = t3.MeterCheckCaseNO
            where {0} and t1.EXIST = 1 and t1.PROJECTID = {1}";
            strSql = string.Format(strSql, strCondition, ProjectID);
            
            // The count uses the filtered but unpaged text.
            totalNum = DatabaseHelper.PatrolDBInstance.GetRecordCount(strSql, out errMsg); ;//取得记录总条数
            sortFields = SqlFields(sortFields);

            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Same bounds as GetCustomerInfosPage: page 2 with size 10 gives 11 and 21.
                int m_curbegindex = pageSize * (pageIndex - 1) + 1;
                int m_curendindex = pageSize * pageIndex + 1;
                strSql = DatabaseHelper.PatrolDBInstance.Oper.GetPagedQuerySql2(strSql, sortFields, m_curbegindex
                           , m_curendindex, direction == "desc");
            }
            // The order clause is appended after any paging wrapper, so it sorts the returned rows
            // by ORDERID.
            strSql += " order by ORDERID asc";
            DataTable dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(strSql, out errMsg);
            // A failed query returns null here, not the empty list the other customer readers
            // return.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX31004:获取该工程的水表用户失败,可能需要更新数据库,请联系DBA";
                return null;
            }
            DataDict dict = new DataDict();
            List<CustomerInfo> infos = new List<CustomerInfo>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                try
                {
                    CustomerInfo info = new CustomerInfo();
                    // A null ORDERID makes Convert throw, and the catch then drops the row.
                    info.OrderID = Convert.ToInt32(dt.Rows[i]["ORDERID"]);
                    info.ID = Convert.ToInt32(dt.Rows[i]["ID"]);
                    info.ProjectID = Convert.ToInt32(dt.Rows[i]["PROJECTID"].ToString());
                    info.S_CID = dt.Rows[i]["S_CID"].ToString();
                    info.MeterGroupNo = dt.Rows[i]["MeterGroupNo"].ToString();
                    info.S_ST = dt.Rows[i]["S_ST"].ToString();
                    info.S_ST2 = dt.Rows[i]["S_ST2"].ToString();
                    info.I_BiaoFenL = dt.Rows[i]["I_BiaoFenL"].ToString();
                    info.S_HM = dt.Rows[i]["S_HM"].ToString();
                    info.ApplyAddr = dt.Rows[i]["ApplyAddr"].ToString();
                    info.WaterType = dt.Rows[i]["WaterType"].ToString();
                    info.Bore = dt.Rows[i]["Bore"].ToString();
                    info.Telphone = dt.Rows[i]["Telphone"].ToString();
                    info.IDCard = dt.Rows[i]["IDCard"].ToString();
                    info.S_KaiHuYH = dt.Rows[i]["S_KaiHuYH"].ToString();
                    info.S_KaiHuHM = dt.Rows[i]["S_KaiHuHM"].ToString();
                    info.S_YinHangZH = dt.Rows[i]["S_YinHangZH"].ToString();
                    info.OPERATOR = dt.Rows[i]["OPERATOR"].ToString();
                    info.MeterEditType = string.IsNullOrWhiteSpace(dt.Rows[i]["METEREDITTYPE"].ToString()) ? "新装" : dt.Rows[i]["METEREDITTYPE"].ToString();
                    info.OldBarCode = dt.Rows[i]["OldBarCode"].ToString();
                    info.OldSteelSeal = dt.Rows[i]["OldSteelseal"].ToString();
                    // A blank old reading is reported as 0.
                    info.OldMeterReading = string.IsNullOrWhiteSpace(dt.Rows[i]["OldMeterReading"].ToString())?"0": dt.Rows[i]["OldMeterReading"].ToString();
                    int joinId = 0;
                    // JOINID is the water info row's own ID. It is 0 when the customer has no
                    // water info row.
                    int.TryParse(dt.Rows[i]["JOINID"].ToString(), out joinId);
                    info.JoinID = joinId;
                    info.S_CH = dt.Rows[i]["S_CH"].ToString();
                    info.BarCode = dt.Rows[i]["BarCode"].ToString();
                    info.SteelSeal = dt.Rows[i]["SteelSeal"].ToString();
                    info.GISX = dt.Rows[i]["GISX"].ToString();
                    info.GISY = dt.Rows[i]["GISY"].ToString();
                    info.HookMan = dt.Rows[i]["HookMan"].ToString();
                    info.HookTime = dt.Rows[i]["HookTime"].ToString();
                    info.S_MCID = dt.Rows[i]["S_MCID"].ToString();
                    info.URL = dt.Rows[i]["URL"].ToString();
                    int readingNum = 0;
                    int.TryParse(dt.Rows[i]["MeterReading"].ToString(), out readingNum);
                    int SupplyWater = 0;
                    int.TryParse(dt.Rows[i]["IsSupplyWater"].ToString(), out SupplyWater);
                    int finishflag = 0;
                    int.TryParse(dt.Rows[i]["FINISHFLAG"].ToString(), out finishflag);
                    info.MeterReading = readingNum;
                    info.IsSupplyWater = SupplyWater;
                    info.IsChecked = finishflag;
                    infos.Add(info);
                }
                catch (Exception)
                {

                }
            }
            statusCode = "0000";
            errMsg = "";
            return infos;
        }

        /// <summary>
        /// 将excel数据递过来并导入数据传到数据库里面
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public int ImportCustomerInfos(string fileName, string projectID, string userTrueName, out string statusCode, out string errMsg)
        {
            // Makes a project's customers match an uploaded spreadsheet. The file is read into a
            // table and one CustomerInfo is built per row. Every stored customer of the project
            // whose ID is missing from the sheet is deleted through DeleteOneCustomerInfo, and
            // then all rows go to UpdateCustomerInfoMulti. The sheet is therefore the full set:
            // removing a row from it removes that customer.
            if (string.IsNullOrWhiteSpace(fileName))
            {
                statusCode = "3001";
                errMsg = "EX13001:不明确的导入源";
                return -1;
            }
            errMsg = "";

            // The file is looked up in an HBGC\CUSTOMERIMPORT folder under
            // BufFile\OutFiles\UpLoadFiles. That base is found by two GetParent steps from the
            // application base directory, and fileName is the bare name inside the folder.
            string relativeDir = @"HBGC\CUSTOMERIMPORT\";
            string absoluteDir = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName
                   + "\\BufFile\\OutFiles\\UpLoadFiles\\";

            fileName = absoluteDir + "\\" + relativeDir + "\\" + fileName;
            // The file check comes before the project and user checks, so a missing file is
            // reported first.
            if (!File.Exists(fileName))
            {
                statusCode = "2001";
                errMsg = "EX22001:待导入的源文件不存在";
                return -1;
            }
            if (string.IsNullOrWhiteSpace(projectID))
            {
                statusCode = "3001";
                errMsg = "EX63001:不明确的工程";
                return -1;
            }
            if (string.IsNullOrWhiteSpace(userTrueName))
            {
                statusCode = "3001";
                errMsg = "EX73001:不明确的录入人";
                return -1;
            }
            // All customers of the project are read, hidden ones included, because there is no
            // EXIST filter. Their IDs become the list checked for deletion.
            string strSql1 = string.Format(@"select * from CIV_GCGL_METERPRO_CUSTOMER_INFO where PROJECTID={0}", SqlNumbers(projectID));
            // A failed read stops the import before the file is parsed, so nothing is deleted.
            DataTable dtableOrig = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(strSql1, out errMsg);
            if (dtableOrig == null || errMsg != "")
            {
                statusCode = "3002";
                errMsg = "EX73002:查询对应的工程信息失败";
                return -1;
            }

            List<Object> objListOld = new List<object>();
            List<Object> objListNew = new List<object>();
            if(dtableOrig.Rows.Count > 0)
            {
                // IDs are kept as the boxed values from the DataTable. They are later compared
                // with the sheet's IDs.
                objListOld = dtableOrig.AsEnumerable().Select(r => r["ID"]).ToList();
            }
            // One logic instance serves both the deletions and the final save.
            CustomerInfoAndProjectFeeLogic logic = new CustomerInfoAndProjectFeeLogic();
            try
            {
                DataTable dtable = ImportOper.ExcelToDataTableNPOI(fileName, out errMsg);

                // A null table means the sheet could not be read. The reader's message is then
                // replaced by 2007's.
                if (dtable == null)
                {
                    statusCode = "2007";
                    errMsg = "EX52007:读取水表信息时失败";
                    return -1;
                }

                List<CustomerInfo> infos = new List<CustomerInfo>();
                List<DataDict> dataDictBore = WorkFlowSupport.getDataDict("水表口径");
                List<DataDict> dataDictWaterType = WorkFlowSupport.getDataDict("水表型号");
                // Columns are looked up by the headers ExportCustomerInfo writes, so an exported
                // sheet can be edited and imported again. A row that throws is skipped: it saves
                // nothing and does not protect its ID from deletion.
                for (int i = 0; i < dtable.Rows.Count; i++)
                {
                    try
                    {
                        CustomerInfo info = new CustomerInfo();
                        // Each column is optional, and a missing one leaves the property unset. An
                        // unreadable ID stays 0, which marks the row as new.
                        if (dtable.Columns.Contains("ID"))
                        {
                            try
                            {
                                info.ID = Convert.ToInt32(dtable.Rows[i]["ID"].ToString());
                            }
                            catch (Exception)
                            {
                            }
                        }
                        if (dtable.Columns.Contains("水表集号"))//水表集号是唯一标识
                        {
                            info.MeterGroupNo = dtable.Rows[i]["水表集号"].ToString();
                        }
                        if (dtable.Columns.Contains("客户编号"))
                        {
                            info.S_CID = dtable.Rows[i]["客户编号"].ToString();
                        }
                        if (dtable.Columns.Contains("开账分类"))
                        {
                            info.I_BiaoFenL = dtable.Rows[i]["开账分类"].ToString();
                        }
                        if (dtable.Columns.Contains("客户名称"))
                        {
                            info.S_HM = dtable.Rows[i]["客户名称"].ToString();
                        }
                        if (dtable.Columns.Contains("客户地址"))
                        {
                            info.ApplyAddr = dtable.Rows[i]["客户地址"].ToString();
                        }
                        if (dtable.Columns.Contains("简号"))
                        {
                            // The short code (简号) is stored in upper case, so a lower-case entry
                            // gives the same code.
                            info.WaterType = dtable.Rows[i]["简号"].ToString().ToUpper();
                        }
                        if (dtable.Columns.Contains("手机号码"))
                        {
                            info.Telphone = dtable.Rows[i]["手机号码"].ToString();
                        }
                        if (dtable.Columns.Contains("水表型号"))
                        {
                            info.MeterType = dtable.Rows[i]["水表型号"].ToString();
                        }
                        // Bore is kept only when its text equals a NODENAME in the 水表口径
                        // dictionary. An unknown bore is dropped, not stored raw.
                        if (dtable.Columns.Contains("水表口径") && !string.IsNullOrEmpty(dtable.Rows[i]["水表口径"].ToString()))
                        {
                            DataDict dict = dataDictBore.Where(k => k.NODENAME.ToString() == dtable.Rows[i]["水表口径"].ToString()).FirstOrDefault();
                            if (dict != null)
                            {
                                info.Bore = dict.NODENAME;
                            }
                        }

                        #region 插入新的水表时因为有时候存在额外的列所以需要判断
                        if (dtable.Columns.Contains("身份证号码"))
                        {
                            info.IDCard = dtable.Rows[i]["身份证号码"].ToString();
                        }
                        if (dtable.Columns.Contains("开户银行"))
                        {
                            info.S_KaiHuYH = dtable.Rows[i]["开户银行"].ToString();
                        }
                        if (dtable.Columns.Contains("银行户名"))
                        {
                            info.S_KaiHuHM = dtable.Rows[i]["银行户名"].ToString();
                        }
                        if (dtable.Columns.Contains("银行账号"))
                        {
                            info.S_YinHangZH = dtable.Rows[i]["银行账号"].ToString();
                        }
                        if (dtable.Columns.Contains("表务类型"))
                        {
                            string strEditType = dtable.Rows[i]["表务类型"].ToString();
                            // Edit types outside the six allowed values, blanks included, become
                            // 新装.
                            string[] strAllEdittype = { "新装", "换表", "拆表", "迁移", "装管", "附属" };
                            info.MeterEditType = strAllEdittype.Contains(strEditType) ? strEditType : "新装";
                        }
                        // Every row is stamped with the target project and the importing user as
                        // OPERATOR, whatever the sheet says. A projectID that is not a whole
                        // number makes Convert throw, and the catch skips the row.
                        info.ProjectID = Convert.ToInt32(projectID);
                        info.OPERATOR = userTrueName;
                        #endregion
                        // Only rows with a stored ID count as kept. New rows cannot save an
                        // existing customer from deletion.
                        if (info.ID > 0)
                        {
                            objListNew.Add(info.ID);
                        }
                        infos.Add(info);
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                }

                // Deletion runs before the save, one customer at a time. The first failure stops
                // the import with 3003 and leaves earlier deletions done.
                for (int i = 0; i < objListOld.Count; i++)
                {
                    if (!objListNew.Contains(objListOld[i]))
                    {
                        CustomerInfo customer = new CustomerInfo();
                        customer.ID = Convert.ToInt32(objListOld[i]);
                        customer.ProjectID = Convert.ToInt32(projectID);
                        if (logic.DeleteOneCustomerInfo(customer, out statusCode, out errMsg) < 0 || errMsg != "")
                        {
                            statusCode = "3003";
                            errMsg = "EX3003:删除客户信息失败，原因是" + errMsg;
                            return -1;
                        }

                    }
                }
                // New and changed rows are saved by UpdateCustomerInfoMulti, whose result and
                // outputs become this method's.
                return logic.UpdateCustomerInfoMulti(projectID, infos, out statusCode, out errMsg);
            }
            catch (Exception ex)
            {
                statusCode = "0001";
                errMsg = ex.Message;
            }
            return -1;
        }

        /// <summary>
        /// 根据工程号查询 水表信息导出到EXCEL中 
        /// </summary>
        /// <param name="ProjectID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public string ExportCustomerInfo(int ProjectID, int mark, out string statusCode, out string errMsg)
        {
            // Writes the live customers of a project to a spreadsheet through
            // ExportOper.Export2Excel and returns its string result. The column aliases are the
            // headers ImportCustomerInfos reads, and a blank edit type is shown as 新装. A bad
            // ProjectID returns null; other failures return an empty string.
            statusCode = "0000";
            errMsg = "";
            if (ProjectID <= 0)
            {
                statusCode = "3001";
                errMsg = "EX13001:不明确的工程";
                return null;
            }
            string strSql = @"select t1.ORDERID,t1.ID,case when t1.METEREDITTYPE is null or t1.METEREDITTYPE = '' then '新装' else t1.METEREDITTYPE end as 表务类型,  
            t1.S_CID as 客户编号, t1.I_BiaoFenL as 开账分类, t1.WaterType as 简号,t1.Bore as 水表口径, t1.MeterType as 水表型号,            
            t1.MeterGroupNo as 水表集号, t1.S_HM as 客户名称, t1.ApplyAddr as 客户地址, t1.Telphone as 手机号码,
            t1.IDCard as 身份证号码, t1.S_KaiHuYH as 开户银行, t1.S_KaiHuHM as 银行户名, t1.S_YinHangZH as 银行账号
            from CIV_GCGL_METERPRO_CUSTOMER_INFO t1 where t1.EXIST = 1 and t1.PROJECTID = " + ProjectID;

            #region 为折分发票需求增加开票信息           
            try
            {
                // When mark is 1 and the 获取开票数据 value is 1, invoice number and invoice state
                // columns are added from the same linked view GetCustomerInfosPage uses. The order
                // clause must then name T.ORDERID because the base query is wrapped.
                if(mark == 1)
                {
                    if(WorkFlowSupport.getDataDictValue("获取开票数据")=="1")
                    {
                        strSql = string.Format(@"select T.*,T1.S_FAPIAOHM as 发票号码,T1.S_FUKUANZT as 开票状态 from ({0}) T 
                                            left join CIV_GCGL_METERPRO_FEE_DETAIL T2 on T.ID = T2.C_ID
                                            left join [172.16.10.230].[BELRATRO].[dbo].[View_SHOUFEIINFO] T1 on T2.ID = T1.I_FEEID", strSql);
                        strSql += " order by T.ORDERID asc";
                    }
                    else
                    {
                        strSql += " order by ORDERID asc";
                    }
                }
                else
                {
                    strSql += " order by ORDERID asc";
                }
                
            }
            catch (Exception)
            {

                return "";
            }
            #endregion
            
            // With the invoice columns, the export has two extra headers that ImportCustomerInfos
            // does not read.
            DataTable dtable = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(strSql,out errMsg);
            if (dtable == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX11004:查询水表信息时失败";
                return "";
            }
            List<DataDict> dataDictBore = WorkFlowSupport.getDataDict("水表口径");
            List<DataDict> dataDictWaterType = WorkFlowSupport.getDataDict("水表型号");
            for (int i = 0; i < dtable.Rows.Count; i++)
            {
                string waterBore = dtable.Rows[i]["水表口径"].ToString();
                DataDict dictBore = dataDictBore.Where(k => k.NODENAME.ToString() == waterBore).FirstOrDefault();
                if (dictBore != null)
                {

                    dtable.Rows[i]["水表口径"] = dictBore.NODENAME;
                }
            }
            // ORDERID is selected only for sorting and is removed so it does not become a
            // spreadsheet column. The ID column stays because the import uses it to match rows.
            if (dtable.Columns.Contains("ORDERID"))
            {
                dtable.Columns.Remove("ORDERID");
            }
            return ExportOper.Export2Excel(dtable, "水表信息", out statusCode,out errMsg);
        }

        /// <summary>
        /// 将excel数据递过来并导入数据传到数据库里面
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public int ImportProjectFeeInfos(string fileName, string projectID, string userTrueName, out string statusCode, out string errMsg)
        {
            // Reads an uploaded budget sheet from an HBGC\PROJECTFEE upload folder, located the
            // same way as in ImportCustomerInfos, into ProjectFeeDetail items and passes them to
            // UpdateProjectFeeDetail. The headers read are the ones ExportProjectFeeInfo writes.
            // ID is the customer ID, which UpdateProjectFeeDetail matches against C_ID.
            if (string.IsNullOrWhiteSpace(fileName))
            {
                statusCode = "3001";
                errMsg = "EX13001:不明确的导入源";
                return -1;
            }
            string relativeDir = @"HBGC\PROJECTFEE\";
            string absoluteDir = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName
                   + "\\BufFile\\OutFiles\\UpLoadFiles\\";

            fileName = absoluteDir + "\\" + relativeDir + "\\" + fileName;
            if (!File.Exists(fileName))
            {
                statusCode = "2001";
                errMsg = "EX22001:待导入的源文件不存在";
                return -1;
            }
            if (string.IsNullOrWhiteSpace(projectID))
            {
                statusCode = "3001";
                errMsg = "EX63001:不明确的工程";
                return -1;
            }
            if (string.IsNullOrWhiteSpace(userTrueName))
            {
                statusCode = "3001";
                errMsg = "EX73001:不明确的录入人";
                return -1;
            }
            errMsg = "";
            try
            {
                DataTable dtable = ImportOper.ExcelToDataTableNPOI(fileName, out errMsg);

                if (dtable == null)
                {
                    statusCode = "2007";
                    errMsg = "EX52007:读取水表信息时失败";
                    return -1;
                }

                List<ProjectFeeDetail> infos = new List<ProjectFeeDetail>();
                // Each row gets the target project id. A non-numeric id leaves ProjectID at its
                // default instead of throwing.
                for (int i = 0; i < dtable.Rows.Count; i++)
                {
                    try
                    {
                        ProjectFeeDetail info = new ProjectFeeDetail();
                        try
                        {
                            info.ProjectID = Convert.ToInt32(projectID);
                        }
                        catch (Exception)
                        {

                        }
                        // An unreadable ID keeps its default value, and the row is still added.
                        if (dtable.Columns.Contains("ID"))
                        {
                            try
                            {
                                info.ID = Convert.ToInt32(dtable.Rows[i]["ID"].ToString());
                            }
                            catch (Exception)
                            {
                            }
                        }
                        if (dtable.Columns.Contains("楼层"))
                        {
                            info.LouCheng = dtable.Rows[i]["楼层"].ToString();
                        }
                        if (dtable.Columns.Contains("备注"))
                        {
                            info.BeiZhu = dtable.Rows[i]["备注"].ToString();
                        }
                        // An amount that cannot be parsed becomes 0 rather than rejecting the row.
                        if (dtable.Columns.Contains("工程款"))
                        {
                            double GongChengKuan = 0;
                            double.TryParse(dtable.Rows[i]["工程款"].ToString(), out GongChengKuan);
                            info.GongChengKuan = GongChengKuan;
                        }
                        if (dtable.Columns.Contains("勘查设计费"))
                        {
                            double KanChaSheJiFei = 0;
                            double.TryParse(dtable.Rows[i]["勘查设计费"].ToString(), out KanChaSheJiFei);
                            info.KanChaSheJiFei = KanChaSheJiFei;
                        }
                        if (dtable.Columns.Contains("其它费用"))
                        {
                            double QiTaFeiYong = 0;
                            double.TryParse(dtable.Rows[i]["其它费用"].ToString(), out QiTaFeiYong);
                            info.QiTaFeiYong = QiTaFeiYong;
                        }
                        if (dtable.Columns.Contains("批减"))
                        {
                            double PiJian = 0;
                            double.TryParse(dtable.Rows[i]["批减"].ToString(), out PiJian);
                            info.PiJian = PiJian;
                        }
                        // The row total is computed here, not read from the sheet: a works fee of
                        // 1000, plus a design fee of 200, plus other fees of 50, minus a reduction
                        // of 100 gives 1150.
                        info.HeJi = info.GongChengKuan + info.KanChaSheJiFei + info.QiTaFeiYong - info.PiJian;
                        infos.Add(info);
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                }
                // An empty sheet gives an empty list. UpdateProjectFeeDetail then reaches
                // feeDetails[0] and throws, and the catch below reports 0001 with the exception
                // message.
                return UpdateProjectFeeDetail(infos,out statusCode,out errMsg);
            }
            catch (Exception ex)
            {
                statusCode = "0001";
                errMsg = ex.Message;
            }
            return -1;
        }

        /// <summary>
        /// 根据工程号查询 预算明细单导出到EXCEL中 
        /// </summary>
        /// <param name="ProjectID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public string ExportProjectFeeInfo(int ProjectID, out string statusCode, out string errMsg)
        {
            // Exports one row per live customer, with its fee detail and the project's survey
            // type, in ORDERID order. The headers are the ones ImportProjectFeeInfos reads back.
            // The type code in 工程性质 is replaced by its dictionary name when one is found. A bad
            // ProjectID returns null, a failed query an empty string.
            if (ProjectID <= 0)
            {
                statusCode = "3001";
                errMsg = "EX13001:不明确的工程";
                return null;
            }
            // The survey is joined on PROJECTID without an EXIST filter, so several survey rows
            // for the project would repeat each customer.
            string strSql = @"select t1.ID,t2.PROJECTID,
            t3.PROJECTTYPEID as 工程性质, t1.S_HM as 户名, t1.ApplyAddr as 地址, t2.楼层, t1.BORE as 水表口径,
            t2.工程款, t2.其它费用, t2.勘查设计费,t2.批减,t2.备注  
            from (CIV_GCGL_METERPRO_CUSTOMER_INFO t1 left join CIV_GCGL_METERPRO_FEE_DETAIL t2 on t1.ID = t2.C_ID)
            left join CIV_GCGL_METERPRO_EXPLORE_RESULT t3 
            on t1.PROJECTID = t3.PROJECTID
            where t1.EXIST=1 and t1.PROJECTID = " + ProjectID + @"  order by ORDERID asc";
            DataTable dtable = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(strSql,out errMsg);
            if (dtable == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX11004:查询水表信息时失败";
                return "";
            }
            // The dictionary is loaded once and searched for each row. A type with no entry keeps
            // its code.
            List<DataDict> dataDictBore = WorkFlowSupport.getDataDict("户表工程性质");
            for (int i = 0; i < dtable.Rows.Count; i++)
            {
                string projectType = dtable.Rows[i]["工程性质"].ToString();
                DataDict dict = dataDictBore.Where(k => k.NODEVALUE.ToString() == projectType).FirstOrDefault();
                if (dict != null)
                {

                    dtable.Rows[i]["工程性质"] = dict.NODENAME;
                }
            }
            return ExportOper.Export2Excel(dtable, "预算信息", out statusCode, out errMsg);
        }


        /// <summary>
        /// 更改工程的预算信息
        /// </summary>
        /// <param name="feeDetail"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int UpdateProjectFeeDetail(List<ProjectFeeDetail> feeDetails, out string statusCode, out string errMsg)
        {
            // Writes each detail to the live fee detail row whose C_ID equals its ID, then
            // recomputes the project totals in CIV_GCGL_METERPRO_FEE from all live detail rows.
            // The list must not be empty and its items must belong to one project, because the
            // totals use feeDetails[0].ProjectID.
            if (feeDetails == null)
            {
                statusCode = "3001";
                errMsg = "EX13001:工程预算明细为空";
                return -1;
            }

            // Updates run one by one. Later items still run after an earlier one fails, and only
            // the last message remains in errMsg.
            for (int i = 0; i < feeDetails.Count; i++)
            {
                ProjectFeeDetail feeDetail = feeDetails[i];
                // Every listed column is written from the object. Values the caller did not fill,
                // such as 表前管 on items built by ImportProjectFeeInfos, are written as the object
                // holds them.
                string strSql = @"update CIV_GCGL_METERPRO_FEE_DETAIL set 楼层 = '{0}'
                ,表前管 = {1},表组 = {2},上墙管 = {3},脚手架 = {4},路面修复 = {5},路面回填 = {6},增加表前管 = {7},增加上墙管 = {8}
                ,工程款 = {9},勘查设计费 = {10},其它费用 = {11},备注 = '{12}',批减={13},合计={14} where EXIST = 1 and C_ID = {15}";
                strSql = string.Format(strSql, SqlText(feeDetail.LouCheng), feeDetail.BiaoQianGuan, feeDetail.BiaoZhu
                    , feeDetail.ShangQiangGuan, feeDetail.JiaoSouJia, feeDetail.LuMianXiuFu, feeDetail.LuMianHuiTian, feeDetail.ZhengJiaBiaoQianGuan, feeDetail.ZhengJiaShangQiangGuan
                    , feeDetail.GongChengKuan, feeDetail.KanChaSheJiFei, feeDetail.QiTaFeiYong, SqlText(feeDetail.BeiZhu), feeDetail.PiJian, feeDetail.HeJi, feeDetail.ID);
                int count = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(strSql, out errMsg);
            }
            #region 统计第二张数据表的数据信息
            /*
             * 统计第二张表的预算工程款需要减去工程款的批减
             */
            string strSelectBudget = @"select sum(工程款+其它费用+勘查设计费) as 预算工程款,sum(批减) as 批减 from CIV_GCGL_METERPRO_FEE_DETAIL where EXIST=1 and PROJECTID=" + feeDetails[0].ProjectID;
            // Per row, the totals add 工程款, 其它费用 and 勘查设计费, and the 批减 column is summed over the
            // project's live rows. A row with any of the three null adds nothing, because the row
            // sum is then null and SUM skips nulls.
            DataTable dtableBudget = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(strSelectBudget, out errMsg);
            if (dtableBudget == null || errMsg != "")
            {
                statusCode = "EX31001";
                errMsg = "查询预算失败";
                return -1;
            }
            double SUMBudget = 0;//预算工程款合计
            double reduceBudget = 0;//批减合计
            double allBudget = 0;//应收工程款
            if (dtableBudget.Rows.Count>0)
            {
                // With no live rows, SUM returns null, TryParse gives 0, and the totals stay 0.
                double.TryParse(dtableBudget.Rows[0]["预算工程款"].ToString(), out SUMBudget);
                allBudget = SUMBudget;
                 double.TryParse(dtableBudget.Rows[0]["批减"].ToString(), out SUMBudget);
                 reduceBudget = SUMBudget;
            }

            // Only the existence of a fee row matters here. The 工程款批减 value read is replaced by
            // the recomputed total.
            string strSelectMeter = @"select 工程款批减 from dbo.CIV_GCGL_METERPRO_FEE where PROJECTID=" + feeDetails[0].ProjectID;
            DataTable dtableMeter = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(strSelectMeter, out errMsg);
            if (dtableBudget == null || errMsg != "")
            {
                statusCode = "EX31002";
                errMsg = "查询总费用失败";
                return -1;
            }

            // Receivable is budget minus reductions. Rows of 1000 + 50 + 200 and 500 + 0 + 100,
            // with reductions of 100 and 0, give 1850 - 100 = 1750.
            double arrearsMeter = allBudget - reduceBudget;//核算欠费=预算工程款-批减

            // The fee row is updated when any row exists for the project, counted without an EXIST
            // filter. Otherwise a new row is inserted.
            if(dtableMeter.Rows.Count>0)
            {
                string strUpdate = @"update dbo.CIV_GCGL_METERPRO_FEE set 预算工程款={0},工程款批减={1},
                                   应收工程款={2} where PROJECTID={3} and EXIST=1";
                strUpdate = string.Format(strUpdate, allBudget, reduceBudget, arrearsMeter, feeDetails[0].ProjectID);
                // The update changes only a live fee row, while existence was checked over all
                // rows.
                if (DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(strUpdate, out errMsg) < 0 || errMsg != "")
                {
                    statusCode = "EX31003";
                    errMsg = "插入总费用失败";
                    return -1;
                }
            }
            else
            {
                // A new fee row is inserted live with the three totals.
                string strSelect = @"insert into dbo.CIV_GCGL_METERPRO_FEE (PROJECTID,预算工程款,工程款批减,应收工程款,EXIST) 
                                   values ({0},{1},{2},{3},1)";
                strSelect = string.Format(strSelect, feeDetails[0].ProjectID,allBudget, reduceBudget, arrearsMeter);
                if (DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(strSelect, out errMsg) < 0 || errMsg != "")
                {
                    statusCode = "EX31003";
                    errMsg = "插入总费用失败";
                    return -1;
                }
            }
            #endregion

            statusCode = "0000";
            errMsg = "";
            return 1;
        }

        /// <summary>
        /// 获取工程预算详细信息
        /// </summary>
        /// <param name="info"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<ProjectFeeDetail> GetProjectFeeDetail(int projectID, out string statusCode, out string errMsg)
        {
            // Lists each live customer of the project with its fee detail amounts and the survey's
            // project type, in ORDERID order. The type is translated to its name through 户表工程性质
            // when the code is found. Missing amounts parse to 0. A failed query returns an empty
            // list with 1004.
            if (projectID <= 0)
            {
                statusCode = "3001";
                errMsg = "EX13001:不明确的工程";
                return null;
            }
            List<ProjectFeeDetail> infos = new List<ProjectFeeDetail>();
            string strSql = @"select t1.ID,t1.ORDERID,t2.PROJECTID,t3.PROJECTTYPEID,t1.S_HM,t2.楼层,t1.BORE,t1.ApplyAddr,
            t2.工程款,t2.勘查设计费,t2.其它费用,t2.备注,t2.批减,t2.合计  
            from (CIV_GCGL_METERPRO_CUSTOMER_INFO t1 left join CIV_GCGL_METERPRO_FEE_DETAIL t2 on t1.ID = t2.C_ID)
            left join CIV_GCGL_METERPRO_EXPLORE_RESULT t3 
            on t1.PROJECTID = t3.PROJECTID
            where t1.EXIST=1 and t1.PROJECTID = " + projectID + "order by ORDERID asc";
            DataTable dtable = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(strSql, out errMsg);
            if (dtable == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX21004:获取预算明细失败";
                return infos;
            }
            List<DataDict> dataDictBiaoFenLei = WorkFlowSupport.getDataDict("户表工程性质");
            double ZGongChengKuan = 0, ZKanChaSheJiFei = 0, ZQiTaFeiYong = 0;
            for (int i = 0; i < dtable.Rows.Count; i++)
            {
                try
                {
                    ProjectFeeDetail info = new ProjectFeeDetail();
                    // A customer without a fee detail row still appears, with its amounts read as
                    // 0.
                    if (!string.IsNullOrWhiteSpace(dtable.Rows[i]["ID"].ToString()))
                    {
                        info.ID = Convert.ToInt32(dtable.Rows[i]["ID"]);
                    }
                    if (!string.IsNullOrWhiteSpace(dtable.Rows[i]["PROJECTID"].ToString()))
                    {
                        info.ProjectID = Convert.ToInt32(dtable.Rows[i]["PROJECTID"]);
                    }
                    if (!string.IsNullOrWhiteSpace(dtable.Rows[i]["PROJECTTYPEID"].ToString()))
                    {
                        info.ProjectTypeID = dtable.Rows[i]["PROJECTTYPEID"].ToString();
                    }
                    string prjtypeid = dtable.Rows[i]["PROJECTTYPEID"].ToString();
                    // When no entry matches, ProjectTypeID keeps the raw code. It stays unset when
                    // the code is blank.
                    DataDict dict = dataDictBiaoFenLei.Where(k => k.NODEVALUE == prjtypeid).FirstOrDefault();
                    if (dict != null)
                    {
                        info.ProjectTypeID = dict.NODENAME;
                    }
                    

                    info.HuMing = dtable.Rows[i]["S_HM"].ToString();
                    info.LouCheng = dtable.Rows[i]["楼层"].ToString();
                    info.BiaoJing = dtable.Rows[i]["BORE"].ToString();
                    info.ApplyAddr = dtable.Rows[i]["ApplyAddr"].ToString();

                    double value = 0;
                    double.TryParse(dtable.Rows[i]["工程款"].ToString(), out value);
                    info.GongChengKuan = value;
                    double.TryParse(dtable.Rows[i]["勘查设计费"].ToString(), out value);
                    info.KanChaSheJiFei = value;
                    double.TryParse(dtable.Rows[i]["其它费用"].ToString(), out value);
                    info.QiTaFeiYong = value;
                    double.TryParse(dtable.Rows[i]["批减"].ToString(), out value);
                    info.PiJian = value;
                    info.BeiZhu = dtable.Rows[i]["备注"].ToString();
                    double.TryParse(dtable.Rows[i]["合计"].ToString(), out value);
                    info.HeJi = value;

                    ZGongChengKuan += info.GongChengKuan;
                    ZKanChaSheJiFei += info.KanChaSheJiFei;
                    ZQiTaFeiYong += info.QiTaFeiYong;

                    infos.Add(info);
                }
                catch (Exception)
                {

                }
            }
            statusCode = "0000";
            errMsg = "";
            return infos;
        }

        /// <summary>
        /// 获取工程预算详细信息并分割
        /// </summary>
        /// <param name="info"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<ProjectFeeDetail> GetPrjFeeDetailWithPage(string ProjectID, int pageSize, int pageIndex,
            string sortFields, string direction, out int pageNum, out string statusCode, out string errMsg)
        {
            // Returns one page of fee details for a project's live customers, with pageNum set to
            // the total count before paging. The condition t1.EXIST = t2.EXIST keeps only
            // customers whose fee detail row has the same EXIST value, so a customer without a fee
            // detail row is not listed. ID is taken from C_ID, which equals the customer ID, so
            // the items can go back to UpdateProjectFeeDetail.
            List<ProjectFeeDetail> infos = new List<ProjectFeeDetail>();
            string strSql = @"select t1.ID,t1.ORDERID,t2.PROJECTID,t3.PROJECTTYPEID,t1.S_HM,t2.楼层,t1.BORE,t1.EXIST,t1.ApplyAddr,
            t2.工程款,t2.勘查设计费,t2.其它费用,t2.备注,t2.C_ID,t2.批减,t2.合计    
            from (CIV_GCGL_METERPRO_CUSTOMER_INFO t1 left join CIV_GCGL_METERPRO_FEE_DETAIL t2 on t1.ID = t2.C_ID)
            left join CIV_GCGL_METERPRO_EXPLORE_RESULT t3 
            on t1.PROJECTID = t3.PROJECTID
            where t1.EXIST in (1) and t1.EXIST=t2.EXIST and t1.PROJECTID = " + SqlNumbers(ProjectID);

            // The count uses the unpaged text, so pageNum is the total number of matching rows.
            pageNum = DatabaseHelper.PatrolDBInstance.GetRecordCount(strSql, out errMsg);
            sortFields = SqlFields(sortFields);
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int m_curbegindex = pageSize * (pageIndex - 1) + 1;//当前开始数目
                int m_curendindex = pageSize * pageIndex + 1;//当前结束数目
                strSql = DatabaseHelper.PatrolDBInstance.Oper.GetPagedQuerySql2(strSql, sortFields, m_curbegindex
                        , m_curendindex, direction == "desc");
            }

            DataTable dtable = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(strSql, out errMsg);
            if (dtable == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX21004:获取水表信息失败";
                return infos;
            }
            List<DataDict> dataDictBiaoFenLei = WorkFlowSupport.getDataDict("户表工程性质");
            for (int i = 0; i < dtable.Rows.Count; i++)
            {
                try
                {
                    ProjectFeeDetail info = new ProjectFeeDetail();
                    if (!string.IsNullOrWhiteSpace(dtable.Rows[i]["C_ID"].ToString()))
                    {
                        info.ID = Convert.ToInt32(dtable.Rows[i]["C_ID"]);
                    }
                    if (!string.IsNullOrWhiteSpace(dtable.Rows[i]["PROJECTID"].ToString()))
                    {
                        info.ProjectID = Convert.ToInt32(dtable.Rows[i]["PROJECTID"]);
                    }

                    string prjtypeid = dtable.Rows[i]["PROJECTTYPEID"].ToString();
                    DataDict dict = dataDictBiaoFenLei.Where(k => k.NODEVALUE == prjtypeid).FirstOrDefault();
                    // An unknown type code is shown as the code itself.
                    info.ProjectTypeID = dict != null ? dict.NODENAME : prjtypeid;
                    info.HuMing = dtable.Rows[i]["S_HM"].ToString();
                    info.LouCheng = dtable.Rows[i]["楼层"].ToString();
                    info.BiaoJing = dtable.Rows[i]["BORE"].ToString();
                    info.ApplyAddr = dtable.Rows[i]["ApplyAddr"].ToString();

                    double value = 0;
                    int exist = 0;

                    double.TryParse(dtable.Rows[i]["工程款"].ToString(), out value);
                    info.GongChengKuan = value;
                    double.TryParse(dtable.Rows[i]["勘查设计费"].ToString(), out value);
                    info.KanChaSheJiFei = value;
                    double.TryParse(dtable.Rows[i]["其它费用"].ToString(), out value);
                    info.QiTaFeiYong = value;
                    double.TryParse(dtable.Rows[i]["批减"].ToString(), out value);
                    info.PiJian = value;
                    int.TryParse(dtable.Rows[i]["EXIST"].ToString(), out exist);
                    info.EXIST = exist;
                    info.BeiZhu = dtable.Rows[i]["备注"].ToString();
                    double.TryParse(dtable.Rows[i]["合计"].ToString(), out value);
                    info.HeJi = value;
                    infos.Add(info);
                }
                catch (Exception)
                {

                }
            }
            statusCode = "0000";
            return infos;
        }

        /// <summary>
        /// 将工程预算信息存入数据库
        /// </summary>
        /// <param name="projectFee"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int InsertProjectFee(ProjectFee projectFee, out string statusCode, out string errMsg)
        {
            // Saves a project's budget header and copies its water loss figures to the financial
            // table. If a CIV_GCGL_METERPRO_FEE row already exists for the project, the work goes
            // to UpdateProjectFee; otherwise a live row is inserted. In both cases the
            // CIV_GCGL_METERPRO_FINANCIAL row is then updated or inserted with loss volume, unit
            // price and total.
            if (projectFee == null)
            {
                statusCode = "3001";
                errMsg = "EX13001:工程预算信息为空";
                return -1;
            }
            if (projectFee.ProjectID <= 0)
            {
                statusCode = "5001";
                errMsg = "EX25001:不明确的工程";
                return -1;
            }

            // Existence is checked without an EXIST filter, matching UpdateProjectFee, which also
            // updates regardless of EXIST.
            string strSql = @"select ID from CIV_GCGL_METERPRO_FEE where PROJECTID = " + projectFee.ProjectID;
            DataTable dtable = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(strSql, out errMsg);
            if (dtable != null && dtable.Rows.Count > 0)
            {
                // UpdateProjectFee's status is replaced by the financial step below. Only that
                // step's failure, or the final 0000, reaches the caller.
                UpdateProjectFee(projectFee, out statusCode, out errMsg);
            }
            else
            {
                DateTime YSDate = DateTime.Now;
                try
                {
                    // An unreadable budget date falls back to now. The converted value is written
                    // back into projectFee.YuSuanRiQi, so afterwards the caller's object holds the
                    // database date text.
                    YSDate = Convert.ToDateTime(projectFee.YuSuanRiQi);
                }
                catch (Exception)
                {

                }
                projectFee.YuSuanRiQi = DatabaseHelper.PatrolDBInstance.Oper.ConvertDate(YSDate);
                strSql = @"insert into CIV_GCGL_METERPRO_FEE(PROJECTID,预算人,预算日期
                ,损失水量,水损单价,水损总价,建议付施工单位款,建议工期,建议施工队,楼层基准价,EXIST) values({0},'{1}',{2},{3},{4},{5},{6},{7},'{8}','{9}',1)";
                // The date goes in unquoted, as in InsertMeterExploreInfo, so ConvertDate's output
                // serves as a complete date value. The budget author, builder and base price are
                // quoted through SqlText.
                strSql = string.Format(strSql, projectFee.ProjectID, SqlText(projectFee.YuSuanRen), projectFee.YuSuanRiQi,
                    projectFee.ShunShiShuiLiang,projectFee.ShuiSunDanJia,projectFee.ShuiSunZongJia,
                    projectFee.advicePayBuliderFee,projectFee.adviceDataNum,SqlText(projectFee.adviceBuider),SqlText(projectFee.basePrice));
                // An insert failure returns the helper's count with 1001 before the financial
                // table is touched.
                int count = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(strSql, out errMsg);
                if (count < 0 || errMsg != "")
                {
                    statusCode = "1001";
                    errMsg = "EX31001:插入工程预算信息时出错";
                    return count;
                }
            }

            #region 将水损信息插入到数据库财务结算表中
            // The financial row is looked up without an EXIST filter, while the update below
            // changes only a live row.
            string strSqlCheck = @"select * from dbo.CIV_GCGL_METERPRO_FINANCIAL where PROJECTID=" + projectFee.ProjectID;
            DataTable dtable1 = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(strSqlCheck, out errMsg);
            if (dtable1 == null || errMsg != "")
            {
                statusCode = "6001";
                errMsg = "EX6001:查询水损信息到财务结算表出错";
                return -1;
            }
            if(dtable1.Rows.Count>0)
            {
                   string strUpdate = @"update dbo.CIV_GCGL_METERPRO_FINANCIAL set 损失水量={0},水损单价={1},水损总价={2} where PROJECTID={3} and EXIST=1";
                   strUpdate = string.Format(strUpdate, projectFee.ShunShiShuiLiang, projectFee.ShuiSunDanJia, Convert.ToDouble(projectFee.ShuiSunZongJia), projectFee.ProjectID);
                   if (DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(strUpdate, out errMsg) < 0 || errMsg != "")
                   {
                       statusCode = "6002";
                       errMsg = "EX6002:更新水损信息到财务结算表出错";
                       return -1;
                   }
            }
            else
            {
                // A new financial row is created live with only the three water loss figures.
                string strInsert = @"insert into dbo.CIV_GCGL_METERPRO_FINANCIAL (PROJECTID,损失水量,水损单价,水损总价,EXIST) values({0},{1},{2},{3},1)";
                strInsert = string.Format(strInsert, projectFee.ProjectID, projectFee.ShunShiShuiLiang, projectFee.ShuiSunDanJia, Convert.ToDouble(projectFee.ShuiSunZongJia));
                if (DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(strInsert, out errMsg) < 0 || errMsg != "")
                {
                    statusCode = "6003";
                    errMsg = "EX6003:插入水损信息到财务结算表出错";
                    return -1;
                }
            }
            #endregion
           
            // Success returns 1 on both paths rather than a row count.
            statusCode = "0000";
            errMsg = "";
            return 1;
        }

        /// <summary>
        /// 更改工程预算信息
        /// </summary>
        /// <param name="projectFee"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int UpdateProjectFee(ProjectFee projectFee, out string statusCode, out string errMsg)
        {
            // Updates the project's fee header by PROJECTID without an EXIST filter, including the
            // contract works fee 合同工程款, which the insert path does not write. The date is handled
            // as in InsertProjectFee and written back to projectFee. The result is the row count;
            // 0 means no fee row exists and still reports 0000.
            if (projectFee == null)
            {
                statusCode = "3001";
                errMsg = "EX13001:工程预算信息为空";
                return -1;
            }
            if (projectFee.ProjectID <= 0)
            {
                statusCode = "5001";
                errMsg = "EX25001:不明确的工程";
                return -1;
            }

            // Same date fallback as InsertProjectFee: an unreadable date becomes now.
            DateTime YSDate = DateTime.Now;
            try
            {
                YSDate = Convert.ToDateTime(projectFee.YuSuanRiQi);
            }
            catch (Exception)
            {

            }
            projectFee.YuSuanRiQi = DatabaseHelper.PatrolDBInstance.Oper.ConvertDate(YSDate);
            // PROJECTID is concatenated before string.Format runs, and the placeholders are filled
            // afterwards. The id is numeric, so it cannot add braces that Format would misread.
            string strSql = @"update CIV_GCGL_METERPRO_FEE set 预算人 = '{0}',预算日期 = {1},
                水损单价={2},水损总价={3},损失水量={4},建议付施工单位款={5},建议工期={6},建议施工队='{7}',楼层基准价='{8}',合同工程款='{9}' 
                where PROJECTID = " + projectFee.ProjectID;
            strSql = string.Format(strSql, SqlText(projectFee.YuSuanRen), projectFee.YuSuanRiQi, projectFee.ShuiSunDanJia, projectFee.ShuiSunZongJia,
                projectFee.ShunShiShuiLiang,projectFee.advicePayBuliderFee,projectFee.adviceDataNum,SqlText(projectFee.adviceBuider),SqlText(projectFee.basePrice),projectFee.HeTongGongChengKuan);
            int count = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(strSql, out errMsg);
            if (count < 0 || errMsg != "")
            {
                statusCode = "1003";
                errMsg = "EX41003:更新工程预算信息时出错";
                return count;
            }
            statusCode = "0000";
            errMsg = "";
            return count;
        }

        /// <summary>
        /// 获取客户预算信息
        /// </summary>
        /// <param name="info"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<ProjectFee> GetProjectFee(string projectID, out string statusCode, out string errMsg)
        {
            // Reads the project and its fee header through a left join from CIV_GCGL_PROJECT_MAIN.
            // A project without a fee row still yields one item whose ID and amounts are 0. A
            // failed query is reported as success with an empty list.
            if (string.IsNullOrWhiteSpace(projectID))
            {
                statusCode = "3001";
                errMsg = "EX13001:不明确的工程";
                return null;
            }
            List<ProjectFee> infos = new List<ProjectFee>();
            string strSql = @"select t1.ApplyNO,t1.ACCEPTNO,t2.ID,t1.PROJECTID,预算人,预算日期,工程款批减
            ,勘查设计费批减,预算工程款,合同工程款,应收勘查设计费,水损单价,水损总价
            ,损失水量,应收工程款,勘查设计费,最终预算总价,建议付施工单位款,建议工期,建议施工队,楼层基准价   
            from  CIV_GCGL_PROJECT_MAIN t1 left join CIV_GCGL_METERPRO_FEE t2 on t1.ProjectID = t2.ProjectID
            where t1.PROJECTID = " + SqlNumbers(projectID);
            DataTable dtable = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(strSql, out errMsg);
            if (dtable == null || errMsg != "")
            {
                statusCode = "0000";
                errMsg = "";
                return infos;
            }
            for (int i = 0; i < dtable.Rows.Count; i++)
            {

                try
                {
                    ProjectFee info = new ProjectFee();
                    if (!string.IsNullOrWhiteSpace(dtable.Rows[i]["ID"].ToString()))
                    {
                        info.ID = Convert.ToInt32(dtable.Rows[i]["ID"]);
                    }
                    if (!string.IsNullOrWhiteSpace(dtable.Rows[i]["PROJECTID"].ToString()))
                    {
                        info.ProjectID = Convert.ToInt32(dtable.Rows[i]["PROJECTID"]);
                    }
                    info.ApplyNO = dtable.Rows[i]["ApplyNO"].ToString();
                    info.AcceptNO = dtable.Rows[i]["AcceptNO"].ToString();
                    info.YuSuanRen = dtable.Rows[i]["预算人"].ToString();
                    DateTime time;
                    // An empty budget date becomes empty text. A date that does not parse leaves
                    // time at DateTime's default, shown as 0001-01-01.
                    time = new DateTime();
                    if (string.IsNullOrEmpty(dtable.Rows[i]["预算日期"].ToString()))
                        info.YuSuanRiQi = "";
                    else
                    {
                        DateTime.TryParse(dtable.Rows[i]["预算日期"].ToString(),out time);
                        info.YuSuanRiQi = time.ToString("yyyy-MM-dd");
                    }

                    // All amounts go through TryParse into one shared variable, which resets to 0
                    // on failure, so a null column reads as 0.
                    double value = 0;
                    double.TryParse(dtable.Rows[i]["工程款批减"].ToString(), out value);
                    info.GongChengKuanPiJian = value;
                    double.TryParse(dtable.Rows[i]["勘查设计费批减"].ToString(), out value);
                    info.KanChaSheJiFeiPiJian = value;
                    double.TryParse(dtable.Rows[i]["预算工程款"].ToString(), out value);
                    info.YuSuanGongChengKuan = value;
                    double.TryParse(dtable.Rows[i]["合同工程款"].ToString(), out value);
                    info.HeTongGongChengKuan = value;
                    double.TryParse(dtable.Rows[i]["应收勘查设计费"].ToString(), out value);
                    info.YingShouKanChaSheJiFei = value;
                    double.TryParse(dtable.Rows[i]["损失水量"].ToString(), out value);
                    info.ShunShiShuiLiang = value;
                    double.TryParse(dtable.Rows[i]["应收工程款"].ToString(), out value);
                    info.YingShouGongChengKuan = value;
                    double.TryParse(dtable.Rows[i]["勘查设计费"].ToString(), out value);
                    info.KanChaSheJiFei = value;
                    double.TryParse(dtable.Rows[i]["最终预算总价"].ToString(), out value);
                    info.ZuiZhongYuSuanZongJia = value;
                    double.TryParse(dtable.Rows[i]["水损单价"].ToString(), out value);
                    info.ShuiSunDanJia = value;
                    double.TryParse(dtable.Rows[i]["水损总价"].ToString(), out value);
                    info.ShuiSunZongJia = value;
                    double.TryParse(dtable.Rows[i]["建议付施工单位款"].ToString(), out value);
                    info.advicePayBuliderFee = value;
                    // 楼层基准价 and 建议施工队 are read as text, and 建议工期 as an int, which is 0 when blank.
                    info.basePrice = dtable.Rows[i]["楼层基准价"].ToString();
                    int ivalue = 0;
                    int.TryParse(dtable.Rows[i]["建议工期"].ToString(), out ivalue);
                    info.adviceDataNum = ivalue;
                    info.adviceBuider = dtable.Rows[i]["建议施工队"].ToString();
                    infos.Add(info);
                }
                catch (Exception)
                {

                }
            }
            statusCode = "0000";
            errMsg = "";
            return infos;
        }

        /// <summary>
        /// 根据工程号查询 客户信息导出到EXCEL中 （针对挂接页面）
        /// </summary>
        /// <param name="ProjectID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public string ExportHookInfoToxls(int ProjectID, out string statusCode, out string errMsg)
        {
            // Exports the hook-up state of a project's meters to a spreadsheet. The yes/no columns
            // are computed in SQL: supply when IsSupplyWater is 1, hooked when HookTime is set,
            // signed when URL is not empty, accepted when FINISHFLAG is above 0. A null URL or
            // FINISHFLAG fails its test and shows 否.
            if (ProjectID <= 0)
            {
                statusCode = "3001";
                errMsg = "EX13001:不明确的工程";
                return null;
            }
            statusCode = "0000";
            errMsg = "";

            // Only a null edit type shows as 新装 here; an empty one stays empty. 迁移 is not in the
            // listed types, so relocation meters are not exported.
            string strSql = @"select t1.S_CID as 客户号,case when t1.METEREDITTYPE  is null then '新装' else t1.METEREDITTYPE end as 表务类型,
             t1.S_HM as 客户名称,t1.ApplyAddr as 客户地址,
             t2.BarCode as 条形码,t2.SteelSeal as 钢印号,t2.MeterReading as 水表度数,t2.HookMan as 挂接人,
	         t2.HookTime as 挂接时间,t2.OldBarCode as 原表条形码,t2.OldSteelseal as 原表钢印号,t2.OldMeterReading as 原表底数,
	         case when t2.IsSupplyWater=1 then '是' else '否' end as 立即供水,
	         case when t2.HookTime is not null then '是' else '否' end as 已挂接,
	         case when t2.URL !='' then '是' else '否' end as 已签字,
	         case when t4.FINISHFLAG>0 then '是' else '否' end as 已验收
	         from CIV_GCGL_METERPRO_CUSTOMER_INFO t1 left join CIV_GCGL_METERPRO_CUSTOMER_WATERINFO t2
             on t1.ID = t2.USERID left join CIV_GCGL_METERPRO_PARTCHECKINFO t3 on  t3.USERID = t1.ID
             left join dbo.CIV_GCGL_METERPRO_FLOW_CASEINFO t4 on t4.CaseNO = t3.MeterCheckCaseNO
             where t1.EXIST = 1 and (t1.METEREDITTYPE is null or t1.METEREDITTYPE = '' or t1.METEREDITTYPE in ('新装','换表','拆表','装管','附属'))  and t1.EXIST = 1 and t1.PROJECTID = {0} order by t1.ORDERID asc";
            strSql = string.Format(strSql, ProjectID);
            DataTable dtable = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(strSql, out errMsg);
            if (dtable == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX11004:查询水表信息时失败";
                return "";
            }
            // The sheet is named 客户水表挂接信息, and the string from Export2Excel is this method's
            // result.
            return ExportOper.Export2Excel(dtable, "客户水表挂接信息", out statusCode, out errMsg);

        }
        #endregion

        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        private static string SqlText(object value)
        {
            // Turns a value into text for use inside single quotes. Null becomes empty and each
            // quote is doubled, so it's is written as it''s. Callers supply the surrounding
            // quotes.
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// 检查拼入SQL的数字或以逗号分隔的数字列表，含其它字符时返回空串
        /// </summary>
        private static string SqlNumbers(string value)
        {
            // Lets through only whitespace, digits, commas, dots and minus signs, so 12, 15 or -3
            // pass unchanged. 12a, or any text holding --, becomes empty, and so does null.
            // Callers place the result into SQL unquoted, so a rejected value leaves the statement
            // without that value.
            if (value == null || value.Contains("--"))
            {
                return "";
            }
            foreach (char ch in value)
            {
                if (!char.IsWhiteSpace(ch) && "0123456789,.-".IndexOf(ch) < 0)
                {
                    return "";
                }
            }
            return value;
        }

        /// <summary>
        /// 检查拼入SQL的排序字段名或以逗号分隔的字段名列表，含其它字符时返回空串
        /// </summary>
        private static string SqlFields(string value)
        {
            // Allows letters, digits, whitespace, underscores, dots, commas and square brackets,
            // so ORDERID desc or [t1].S_HM pass unchanged. Any other character empties the whole
            // value. char.IsLetterOrDigit accepts Chinese characters, so columns such as 楼层 pass
            // too. An empty result makes the paging readers skip paging.
            if (value == null)
            {
                return "";
            }
            foreach (char ch in value)
            {
                if (!char.IsLetterOrDigit(ch) && !char.IsWhiteSpace(ch) && "_.,[]".IndexOf(ch) < 0)
                {
                    return "";
                }
            }
            return value;
        }
    }
}
