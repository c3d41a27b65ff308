/*
 * Reads and writes special reports in CIV_RENTELIN_PROJECT_SPECIAL_REPORT and their attachments in
 * CIV_RENTELIN_PROJECT_FILEINFO. Listing builds an AND-filtered query and pages it through
 * DBTool.GetPagedDatatable. Attachments are linked to a report only by the report's GUID appearing
 * inside the file URL. Adding a report runs one SQL batch per report, which inserts the report and
 * then a notice row in PATROLSHORTMESSAGE for the recipient, so the message list in TimelyMsgOper
 * sees it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Robot;
using CityServer.Lawer;
using System.Data;

namespace ValsaTix
{
    public class SpecialReportOper
    {
        public  List<SpecialReport> GetAllReportMsg(string UserName,string Sender, int pageSize, int pageNum, string sortField, string direction, out int totalNum, out string statusCode, out string errMsg,string dataFrom,string dataTo)
        {
            totalNum = 0;
            // "where 1=1" lets every optional filter be appended uniformly as " and ...".
            string sqlstr= "select * from CIV_RENTELIN_PROJECT_SPECIAL_REPORT where 1=1";
            if (!string.IsNullOrWhiteSpace(UserName))
            {
                sqlstr += string.Format(" and Accepter ='{0}' ",UserName.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(Sender))
            {
                sqlstr += string.Format(" and SENDER = '{0}'", Sender.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(dataFrom))
            {
                sqlstr += string.Format(" and SendTime >='{0}'", dataFrom.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(dataTo))
            {
                sqlstr += string.Format(" and SendTime <='{0}'", dataTo.Replace("'", "''"));
            }
            // Paging, sorting and the total count are all delegated here; totalNum and errMsg come
            // straight from this call.
            DataTable dt = CityServer.Lawer.DBTool.GetPagedDatatable(sqlstr, pageNum, pageSize, sortField, direction, out totalNum, out errMsg);
            // Failure is reported only when the table is null and an error message is present; the
            // caller then gets null with statusCode "1004".
            if (dt == null &&errMsg !="")
            {
                statusCode = "1004";
                errMsg = "EX31004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            List< SpecialReport> result = new List< SpecialReport>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                SpecialReport item = new SpecialReport();             
                item.ReportID = dt.Rows[i]["ReportID"].ToString();
                item.ReportTitle = dt.Rows[i]["ReportTitle"].ToString();
                // SendTime is parsed from its text and reformatted to "yyyy-MM-dd HH:mm:ss"; a
                // value that cannot be parsed throws.
                item.SendTime = Convert.ToDateTime(dt.Rows[i]["SendTime"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                item.Accepter = dt.Rows[i]["Accepter"].ToString();
                item.SENDER = dt.Rows[i]["SENDER"].ToString();
                item.AcceptDepartment = dt.Rows[i]["AcceptDepartment"].ToString();
                item.Details = dt.Rows[i]["Details"].ToString();
                item.GUID= dt.Rows[i]["GUID"].ToString();
                result.Add(item);
            }
            statusCode = "0000";
            errMsg = "";
            return result;

        }


        public List<Attachment> GetReportAttachmentByGUID(string GUID)
        {
            List<Attachment> attachments = new List<Attachment>();
            try
            {
                // All attachments of the type '专题报告附件' are loaded and filtered in memory, not in
                // SQL.
                DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable("select * from CIV_RENTELIN_PROJECT_FILEINFO where FILETYPE = '专题报告附件'");
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // A row matches when its URL contains the GUID anywhere; an empty GUID matches
                    // every row, because IndexOf of an empty string returns 0.
                    int index = dt.Rows[i]["URL"].ToString().IndexOf(GUID);
                    if (-1 != index)
                    {
                        DataRow dr = dt.Rows[i];
                        Attachment att = new Attachment();
                        att.ProjectID = CityServer.Lawer.DBTool.ToString(dr["PROJECTID"]);
                        att.ID = CityServer.Lawer.DBTool.ToString(dr["ID"]);
                        att.FileName = CityServer.Lawer.DBTool.ToString(dr["FILENAME"]);
                        att.FileCode = CityServer.Lawer.DBTool.ToString(dr["FILECODE"]);
                        att.FileSize = CityServer.Lawer.DBTool.ToString(dr["FILESIZE"]);
                        att.FilePath = CityServer.Lawer.DBTool.ToString(dr["URL"]);
                        att.Uploader = CityServer.Lawer.DBTool.ToString(dr["UPLOADER"]);
                        att.UploadTime = CityServer.Lawer.DBTool.ToDateString(dr["UPLOADTIME"]);
                        att.IsFullPath = CityServer.Lawer.DBTool.ToString(dr["ISFULLPATH"]);
                        att.EXIST = CityServer.Lawer.DBTool.ToString(dr["EXIST"]);
                        attachments.Add(att);
                    }

                }
            }
            catch
            {
                // Any failure is replaced by a bare Exception, so the original message and type
                // are not passed to the caller.
                throw new Exception();
            }
            return attachments;
        }


        public int AddReportMsg(List<SpecialReport> srList, out string errMsg)
        {
            
            string getMsg = "";
            int i = 0;

            // A null or empty list returns 0 with an error message and touches no connection.
            if (srList == null || srList.Count == 0)
            {
                errMsg = "数据传入错误";
                return i;
            }

            try
            {

                foreach (SpecialReport SR in srList)
                {
                    // Each batch inserts the report, sets savepoint startInsert, inserts the
                    // notice with ISGET 0, and on @@error rolls back only to the savepoint before
                    // committing, so only the notice insert can be undone. SendTime is used for
                    // both rows, and AccepterID and SENDERID go in without quotes.
                    string sqlStr = string.Format(@"begin transaction
                    insert into CIV_RENTELIN_PROJECT_SPECIAL_REPORT(SendTime,ReportTitle,Accepter,AcceptDepartment,Details,GUID,SENDER) 
                    values ('{0}','{1}','{2}','{3}','{4}','{5}','{6}')
                    save transaction startInsert;
                    insert into [PATROLSHORTMESSAGE](MSG_TIME,PATROLERID,MSG_DETAIL,ISGET,SENDERID)
                    values('{7}',{8},'{9}',{10},{11})
                    if @@error<>0 rollback transaction startInsert ;
                    COMMIT TRANSACTION ",
                        (SR.SendTime ?? "").Replace("'", "''"),
                        (SR.ReportTitle ?? "").Replace("'", "''"),
                        (SR.Accepter ?? "").Replace("'", "''"),
                        (SR.AcceptDepartment ?? "").Replace("'", "''"),
                        (SR.Details ?? "").Replace("'", "''"),
                        (SR.GUID ?? "").Replace("'", "''"),
                        (SR.SENDER ?? "").Replace("'", "''"),
                        (SR.SendTime ?? "").Replace("'", "''"),
                        SR.AccepterID, "您有新的专题报告,请注意查收", 0, SR.SENDERID);
                    // Every report gets its own connection, opened and closed inside one loop
                    // pass.
                    using (IDbConnection conn = Robot.DatabaseHelper.Instance.DefaultConnection)
                    {
                        conn.Open();
                        using (IDbCommand cmd = conn.CreateCommand())
                        {
                            try
                            {
                                cmd.CommandText = sqlStr;
                                // i is overwritten on each pass, so the return value is the
                                // affected-row count of the last batch that ran.
                                i = cmd.ExecuteNonQuery();
                            }
                            catch (Exception ex)
                            {
                                // A failing report does not stop the loop; its message is kept,
                                // and a later failure replaces it.
                                getMsg = ex.Message;

                            }
                            finally
                            {
                                conn.Close();
                                conn.Dispose();
                            }
                        }
                    }

                }
            
            }
            catch (Exception ex)
            {
                getMsg = ex.Message;
            }
            finally
            {
                // errMsg is assigned here on every path after the guard, so it is empty only when
                // no batch failed.
                errMsg = getMsg;
            }
            return i;

            
        }

    }
}
