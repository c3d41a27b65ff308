/*
 * Lists, adds and soft-deletes meeting notices and their attachment records by building SQL text
 * with string formatting. Each user value is passed through SqlLiteral before it is placed inside
 * quotes. The paged listing checks its sort input with IsValidSort first, because field names and
 * direction reach the paging helper without quotes. Results come back through out parameters: a
 * status code and an error text, with the status left empty (or "0000" for the listing) when
 * nothing failed. Adding a meeting also writes a short message row in the same SQL batch.
 * Attachments are linked to a meeting only by its GUID appearing inside the stored URL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Robot;
using CityServer.Lawer;
using System.Data;

namespace ValsaTix
{
    /// <summary>
    /// 会议管理模块
    /// </summary>
    public class MeetingManageOper
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlLiteral(object value)
        {
            // Convert.ToString turns null into an empty string, so a null value becomes ''.
            // Doubling each quote keeps the value inside its literal: O'Neil becomes O''Neil,
            // which the server reads back as O'Neil.
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// 校验排序字段与排序方向
        /// </summary>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        private static bool IsValidSort(string sortFields, string direction)
        {
            // Each comma-separated field, once trimmed, must be a bare identifier with optional
            // brackets. "Title, [SendTime]" passes, while "Title desc" or "Title;x" fails. A blank
            // sortFields passes this check.
            if (!string.IsNullOrWhiteSpace(sortFields) && !sortFields.Split(',').All(f => Regex.IsMatch(f.Trim(), @"^\[?[A-Za-z_][A-Za-z0-9_]*\]?$")))
            {
                return false;
            }
            // A blank direction is allowed. Otherwise only asc or desc is accepted, in any letter
            // case, with surrounding spaces ignored.
            if (!string.IsNullOrWhiteSpace(direction))
            {
                var d = direction.Trim();
                if (!d.Equals("asc", StringComparison.OrdinalIgnoreCase) && !d.Equals("desc", StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 获取所有会议消息
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageNum"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<MeetingManage> GetAllMeetingMsg(string UserName, string Sender, int pageSize, int pageNum, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg, string dataFrom, string dataTo)
        {
            // Out parameters must be set before any return, so totalNum is zero on the early
            // sort-failure return.
            totalNum = 0;
            if (!IsValidSort(sortFields, direction))
            {
                statusCode = "1004";
                errMsg = "EX31004:获取事件列表失败，排序参数有误";
                return null;
            }
            string sqlQuery = "";
            // "where 1=1" lets each optional filter below be appended as "and ...", whichever of
            // them are present.
            sqlQuery = string.Format("select * from CIV_RENTELIN_PROJECT_MEETING_MANAGE where 1=1 ");
            if (!string.IsNullOrWhiteSpace(UserName))
            {
                sqlQuery += string.Format(" and Accepter='{0}' ", SqlLiteral(UserName));
            }
            if (!string.IsNullOrWhiteSpace(Sender))
            {
                sqlQuery += string.Format(" and Sender = '{0}'", SqlLiteral(Sender));
            }
            // Both date bounds are inclusive and are sent as text for the server to compare with
            // MeetingTime.
            if (!string.IsNullOrWhiteSpace(dataFrom))
            {
                sqlQuery += string.Format("and MeetingTime >='{0}'", SqlLiteral(dataFrom));
            }
            if (!string.IsNullOrWhiteSpace(dataTo))
            {
                sqlQuery += string.Format(" and MeetingTime <='{0}'", SqlLiteral(dataTo));
            }
            // The filtered query, page and sort settings go to DBTool, which also fills totalNum
            // and errMsg.
            var dataTable = CityServer.Lawer.DBTool.GetPagedDatatable(sqlQuery, pageNum, pageSize, sortFields, direction, out totalNum, out errMsg);
            // A null table counts as failure only when the helper also returned error text. The
            // caller then gets null and a fixed message in place of the helper's text.
            if (dataTable == null && errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX31004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            var lstMsg = new List<MeetingManage>();
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                var model = new MeetingManage();
                model.MeetingID = dataTable.Rows[i]["MeetingID"].ToString();
                model.MeetingTitle = dataTable.Rows[i]["MeetingTitle"].ToString();
                model.SendTime = Convert.ToDateTime(dataTable.Rows[i]["SendTime"]).ToString("yyyy-MM-dd HH:mm:ss");
                // An empty MeetingTime is shown as the current time, so every model carries a
                // formatted meeting time.
                if (dataTable.Rows[i]["MeetingTime"].ToString() == "")
                {
                    model.MeetingTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                }
                else
                {
                    model.MeetingTime = Convert.ToDateTime(dataTable.Rows[i]["MeetingTime"]).ToString("yyyy-MM-dd HH:mm:ss");
                }
                model.Accepter = dataTable.Rows[i]["Accepter"].ToString();
                model.AcceptDepartment = dataTable.Rows[i]["AcceptDepartment"].ToString();
                model.Details = dataTable.Rows[i]["Details"].ToString();
                model.MeetingPlace = dataTable.Rows[i]["MeetingPlace"].ToString();
                model.Sender = dataTable.Rows[i]["Sender"].ToString();
                model.GUID = dataTable.Rows[i]["GUID"].ToString();
                lstMsg.Add(model);
            }

            // "0000" marks success even when the list is empty.
            statusCode = "0000";
            errMsg = "";
            return lstMsg;
        }

        /// <summary>
        /// 添加会议消息
        /// </summary>
        /// <param name="pbList"></param>
        /// <returns></returns>
        public int AddMeetingMsg(List<MeetingManage> pbList, out string strErrMsg)
        {
            string errMsg = "";
            int iRet = 0;
            strErrMsg = "";
            // One send time is used for the whole batch, so every meeting and its message row
            // share it. It uses the default DateTime.ToString format, not the fixed pattern used
            // elsewhere.
            var sendTime = DateTime.Now.ToString();
            // A null or empty list returns 0 with an error text and does not touch the database.
            if (pbList == null || pbList.Count == 0)
            {
                strErrMsg = "错误的会议信息";
                return iRet;
            }
            try
            {
                foreach (var pb in pbList)
                {
                    // The shared send time is written back onto the caller's objects, so they
                    // still carry it after the call.
                    pb.SendTime = sendTime;
                    //添加消息
                    var sqlAddmessage = string.Format(@"begin transaction
                                insert into CIV_RENTELIN_PROJECT_MEETING_MANAGE(SendTime,MeetingTitle,Accepter,AcceptDepartment,Details,MeetingTime,MeetingPlace,GUID,Sender) 
                                values ('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}')
                                save transaction start;
                                insert into [PATROLSHORTMESSAGE](MSG_TIME,PATROLERID,MSG_DETAIL,ISGET,SENDERID)
                                values('{9}','{10}','{11}','{12}','{13}')
                                if @@ERROR <> 0 rollback transaction start;
                                COMMIT TRANSACTION  ", SqlLiteral(pb.SendTime), SqlLiteral(pb.MeetingTitle), SqlLiteral(pb.Accepter), SqlLiteral(pb.AcceptDepartment), SqlLiteral(pb.Details), SqlLiteral(pb.MeetingTime),
                                SqlLiteral(pb.MeetingPlace), SqlLiteral(pb.GUID), SqlLiteral(pb.Sender), sendTime, SqlLiteral(pb.AccepterID), "您有新的会议消息,请注意查收", 0, SqlLiteral(pb.SENDERID));

                    // Each meeting is sent as one T-SQL batch: the meeting insert, then a
                    // savepoint named start, then a message row for AccepterID. If the message
                    // insert sets @@ERROR, the rollback only goes back to the savepoint, so the
                    // meeting row is still committed. A new connection is opened for each meeting.
                    using (System.Data.IDbConnection cn = DatabaseHelper.Instance.DefaultConnection)
                    {
                        cn.Open();
                        using (IDbCommand cmd = cn.CreateCommand())
                        {
                            try
                            {
                              
                                cmd.CommandText = sqlAddmessage;
                                // iRet is overwritten for each meeting, so the method returns the
                                // affected-row count of the last batch that ran.
                                iRet = cmd.ExecuteNonQuery();

                            }
                            catch (Exception ex)
                            {
                                // An error on one meeting is recorded and the loop moves on to the
                                // next meeting. A later error replaces the earlier text.
                                errMsg = ex.Message;
                            }
                            finally
                            {
                                cn.Close();
                                cn.Dispose();
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            finally
            {
                // This runs on every path, so strErrMsg carries the last recorded error, or an
                // empty string.
                strErrMsg = errMsg;

            }
            return iRet;
        }

        public int SaveMeetingAttachmentInfo(List<Attachment> fileInfos, out string statusCode, out string errMsg)
        {
            string errMsg1 = "";
            statusCode = "";
            errMsg = "";
            int iRet = 0;
            List<string> lstSql = new List<string>();
            // A null or empty list returns 0 with EX21001 and writes nothing.
            if (fileInfos == null || fileInfos.Count == 0)
            {
                statusCode = "EX21001";
                errMsg = "错误的附件信息";
                return iRet;
            }
            var now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            try
            {
                for (int fi = 0; fi < fileInfos.Count; fi++)
                {
                    var attachment = fileInfos[fi];

                    // Every attachment in the call gets the same upload time in yyyy-MM-dd
                    // HH:mm:ss form, and this value is written back onto the caller's objects.
                    attachment.UploadTime = now;
                    var sAdd = @"insert into CIV_RENTELIN_PROJECT_FILEINFO(FILETYPE, FILESIZE, FILENAME, URL, UPLOADTIME, UPLOADER, ISFULLPATH, EXIST, FILECODE)
                                             values('{0}','{1}','{2}','{3}','{4}','{5}',{6},{7},'{8}')";
                    // ISFULLPATH is written as 0 and EXIST as 1, both as unquoted numbers.
                    // DeleteMeetingAttachmentInfo later sets EXIST to 0. URL stores FilePath,
                    // which is where GetMeetingAttachmentByGUID looks for the meeting GUID.
                    sAdd = string.Format(sAdd, SqlLiteral(attachment.FileType), SqlLiteral(attachment.FileSize), SqlLiteral(attachment.FileName), SqlLiteral(attachment.FilePath), SqlLiteral(attachment.UploadTime), SqlLiteral(attachment.Uploader), 0, 1, SqlLiteral(attachment.FileCode));

                    lstSql.Add(sAdd);

                }
                if (lstSql.Count > 0)
                {
                    // All inserts are joined with semicolons and run in a single call. iRet is
                    // whatever ExecuteNonQueryMul returns for that batch.
                    var sqlMul = string.Join(";", lstSql);
                    iRet = DatabaseHelper.Instance.ExecuteNonQueryMul(sqlMul, ref errMsg1);
                }

            }
            catch (Exception ex)
            {
                statusCode = "Ex21002";
                errMsg = "操作附件表失败,原因是" + ex.Message;
            }
            finally
            {
                // This runs on every path, including after the catch has set its own text, so
                // errMsg is taken from the helper's error text. statusCode keeps whatever value it
                // was given above.
                errMsg = errMsg1;
            }

            return iRet;
        }

        /// <summary>
        /// 根据guid查询附件
        /// </summary>
        /// <param name="GUID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<Attachment> GetMeetingAttachmentByGUID(string GUID, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            var attchmentInfos = new List<Attachment>();
            if (string.IsNullOrWhiteSpace(GUID) || string.IsNullOrWhiteSpace(GUID))
            {
                statusCode = "Ex21001";
                errMsg = "会议的GUID标识有误！";
                return attchmentInfos;
            }
            //查询会议附件
            var dt = DatabaseHelper.Instance.ExecuteDataTable("select * from CIV_RENTELIN_PROJECT_FILEINFO where FILETYPE = '会议附件'", ref errMsg);

           
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // A row is kept when IndexOf(GUID) is greater than 0, that is, when the GUID
                    // occurs in the URL after its first character. Rows with EXIST = 0 are not
                    // filtered out; EXIST is copied onto each result.
                    if (dt.Rows[i]["URL"].ToString().IndexOf(GUID) > 0)
                    {
                    var item = dt.Rows[i];
                    var att = new Attachment();
                    att.ProjectID = DBTool.ToString(item["PROJECTID"]);
                    att.ID = DBTool.ToString(item["ID"]);
                    att.FileName = DBTool.ToString(item["FILENAME"]);
                    att.FileCode = DBTool.ToString(item["FILECODE"]);
                    att.FileSize = DBTool.ToString(item["FILESIZE"]);
                    att.FilePath = DBTool.ToString(item["URL"]);
                    att.Uploader = DBTool.ToString(item["UPLOADER"]);
                    att.UploadTime = DBTool.ToDateString(item["UPLOADTIME"]);
                    att.IsFullPath = DBTool.ToString(item["ISFULLPATH"]);
                    att.EXIST = DBTool.ToString(item["EXIST"]);
                    attchmentInfos.Add(att);
                    }
                }
            
            // A query error is reported as Ex21002, and the list built so far is still returned.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "Ex21002";
            }
            return attchmentInfos;
        }
        /// <summary>
        /// 删除附件
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public int DeleteMeetingAttachmentInfo(string ID, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";

            // A blank ID returns -1 with EX21001 and does not touch the database.
            if (string.IsNullOrWhiteSpace(ID))
            {
                statusCode = "EX21001";
                errMsg = "错误的工程信息";
                return -1;
            }

            // Deletion is soft: the row stays in place and EXIST is set to 0.
            var sql = string.Format("update CIV_RENTELIN_PROJECT_FILEINFO set EXIST=0 where ID='{0}'", SqlLiteral(ID));

            var iRet = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
            // A negative count or any error text counts as failure. The helper's message is
            // appended after a fixed prefix, and iRet is returned unchanged.
            if (iRet < 0 || errMsg != "")
            {
                statusCode = "EX21002";
                errMsg = "删除记录失败" + errMsg;
            }

            return iRet;


        }

    }
}
