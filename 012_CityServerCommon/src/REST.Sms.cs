/*
 * Queues and sends text messages, and looks up customers and drafts for them. Messages wait in
 * SMSDATA with state 0 until SendPending passes each one to ManualSmsClient and records state 1 or
 * 2 with the platform's reply. Queue statements use the SMSDB connection, or
 * WorkflowConnectionString when that entry is empty, while customer lookups in YHXX and drafts in
 * SMS_DRAFT go through the shared Query and Execute helpers. SendMessage_JN ties these together:
 * it turns account numbers into phones, queues one row per phone, sends only those new rows, then
 * deletes the drafts it used.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;
using CityServer.Common.ManualSmsService;
using CityServer.Common.supportClasses;
using CityServer.Lawer;
using MELNEREX.ManualSms;

namespace CityServer.Common
{
    /// <summary>
    /// 短信：待发短信（SMSDATA，连接 SMSDB，没有时主库）经人工短信服务发出；用水户信息（YHXX，
    /// 由 zalnorix/GetWaterMeterData 从营收系统同步）按道路查户号和电话；短信草稿（SMS_DRAFT）；
    /// 产销差短信按户号发给用户。
    /// </summary>
    public partial class REST
    {
        /// <summary>
        /// Read again on every use, so an empty or missing SMSDB entry sends every queue statement
        /// to WorkflowConnectionString.
        /// </summary>
        private static string SmsConnString
        {
            get
            {
                string conn = ConnectionStringManager.GetConnString("SMSDB");
                return string.IsNullOrEmpty(conn) ? ConnectionStringManager.WorkflowConnectionString : conn;
            }
        }

        /// <summary>
        /// DataBaseHelper reports failure through the out string instead of throwing, so any
        /// non-empty error is raised here and reaches the callers' catch blocks, which return it as
        /// a Failed status.
        /// </summary>
        private static DataTable SmsQuery(string sql, params SqlParameter[] parameters)
        {
            string err;
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, SmsConnString, parameters, out err);
            if (!string.IsNullOrEmpty(err))
            {
                throw new Exception(err);
            }
            return dt;
        }

        /// <summary>
        /// Turns errors into exceptions the same way as SmsQuery; the count of affected rows is
        /// discarded.
        /// </summary>
        private static void SmsExecute(string sql, params SqlParameter[] parameters)
        {
            string err;
            DataBaseHelper.ExecuteNonQuery(sql, SmsConnString, parameters, out err);
            if (!string.IsNullOrEmpty(err))
            {
                throw new Exception(err);
            }
        }

        /// <summary>
        /// 发出待发短信（发送状态 0）中的给定几条或全部：短信服务回复 0 为成功（状态 1），否则失败（状态 2）；返回成功的条数
        /// </summary>
        private static int SendPending(IEnumerable<int> ids)
        {
            var parameters = new List<SqlParameter>();
            // A null ids means every pending row. Otherwise InList builds the IN clause and adds
            // its parameters to the list passed in, so they go with the query below.
            string where = ids == null ? "" : " and ID" + InList("@id", ids, parameters);
            // The state 0 filter means rows already sent or failed are never sent again, even when
            // their ID is passed. Ordering by ID sends the oldest first.
            DataTable dt = SmsQuery("select ID, 电话号码, 短信内容, 系统名称 from SMSDATA where 发送状态 = 0" + where + " order by ID", parameters.ToArray());
            var client = new ManualSmsClient();
            int sent = 0;
            foreach (DataRow row in dt.Rows)
            {
                string result;
                // An exception from the service, such as an unreachable endpoint, becomes the
                // result text, so that row is marked failed and the loop goes on with the
                // remaining rows.
                try
                {
                    result = client.smsend(DBTool.ToString(row["系统名称"]), DBTool.ToString(row["短信内容"]), DBTool.ToString(row["电话号码"]), "").smsSendResult;
                }
                catch (Exception ex)
                {
                    result = ex.Message;
                }
                // Only the exact reply "0" counts as sent. Any other text, a null reply or an
                // exception message gives state 2.
                bool ok = result == "0";
                sent += ok ? 1 : 0;
                // Each row is updated right after its own send, so rows sent before a later
                // database error keep their new state. The reply is cut to its first 100
                // characters and stored as empty text when null.
                SmsExecute("update SMSDATA set 发送状态 = @state, 发送时间 = @time, 短信平台返回结果 = @result where ID = @id",
                    P("@state", ok ? 1 : 2), P("@time", Now()), P("@result", result == null ? "" : result.Length > 100 ? result.Substring(0, 100) : result), P("@id", DBTool.ToInt(row["ID"])));
            }
            return sent;
        }

        /// <summary>
        /// 发出全部待发短信；info 为“成功条数/条数”
        /// </summary>
        public Status SendMessage()
        {
            try
            {
                // The total is counted before sending. With five pending rows of which three get
                // reply "0", info is "3/5".
                int total = DBTool.ToInt(SmsQuery("select count(*) from SMSDATA where 发送状态 = 0").Rows[0][0]);
                return new Status { info = SendPending(null) + "/" + total };
            }
            catch (Exception ex)
            {
                return Failed(ex.Message);
            }
        }

        /// <summary>
        /// 地址含道路名的用水户，按户号排序分页（pageSize 为 0 时不分页）
        /// </summary>
        public Message GetYHXX(string road, int pageSize, int pageIndex)
        {
            // A pageSize of 0 returns every match and pageIndex then only has to be non-negative.
            // A positive pageSize needs a 1-based pageIndex, so pageSize 10 with pageIndex 0 is
            // rejected.
            if (pageSize < 0 || pageIndex < 0 || (pageSize > 0 && pageIndex < 1))
            {
                return Fault("分页参数无效");
            }
            // A null road becomes the pattern "%%", which matches every row. Any % or _ in road
            // acts as a LIKE wildcard.
            DataTable dt = Query("select GS, HM, MP, LXDH, LXDH1, KJ, SBLX, BM from YHXX where MP like @road order by GS", P("@road", "%" + (road ?? "") + "%"));
            var rows = dt.Rows.Cast<DataRow>();
            if (pageSize > 0)
            {
                // Paging happens in memory after every match is fetched. pageSize 20 with
                // pageIndex 3 skips 40 rows and takes 20, while total still counts all matches.
                rows = rows.Skip((pageIndex - 1) * pageSize).Take(pageSize);
            }
            return Json(new { total = dt.Rows.Count, rows = rows.Select(RowToDictionary) });
        }

        public Message GetGSList(string road)
        {
            // Unlike GetYHXX, a blank road is rejected here, so the whole table is never listed.
            if (string.IsNullOrWhiteSpace(road))
            {
                return Fault("道路不能为空");
            }
            return Json(Query("select GS from YHXX where MP like @road order by GS", P("@road", "%" + road + "%")).Rows.Cast<DataRow>().Select(r => DBTool.ToString(r["GS"])));
        }

        #region 短信草稿

        public Results<SmsDraftItem> GetSMSDraftList()
        {
            var results = new Results<SmsDraftItem>();
            // Newest drafts come first, and ID desc orders drafts that share a RECORDTIME.
            results.getMe = Query("select * from SMS_DRAFT order by RECORDTIME desc, ID desc").Rows.Cast<DataRow>().Select(r => new SmsDraftItem
            {
                id = DBTool.ToString(r["ID"]),
                title = DBTool.ToString(r["TITLE"]),
                oper = DBTool.ToString(r["OPER"]),
                operDepart = DBTool.ToString(r["OPERDEPART"]),
                smsContent = DBTool.ToString(r["SMSCONTENT"]),
                recordTime = DBTool.ToDateString(r["RECORDTIME"]),
                gsNum = DBTool.ToInt(r["GSNUM"])
            }).ToList();
            results.totalRcdNum = results.getMe.Count;
            return results;
        }

        public Status DelSMSDraft(string id)
        {
            // An unparsable id and a delete that affects no rows both report that the draft does
            // not exist.
            int? draftId = ToId(id);
            return draftId != null && Execute("delete from SMS_DRAFT where ID=@id", P("@id", draftId)) > 0 ? new Status() : Failed("草稿不存在");
        }

        /// <summary>
        /// Insert and edit share this builder, so both write the same columns. A missing or
        /// non-numeric gsNum is stored as 0, because TryParse leaves its out value at 0. The time
        /// is always now, so an edit moves the draft to the top of GetSMSDraftList.
        /// </summary>
        private static SqlParameter[] DraftParameters(NameValueCollection form)
        {
            int gsNum;
            int.TryParse(form["gsNum"], out gsNum);
            return new[]
            {
                P("@title", form["title"]), P("@oper", form["oper"]), P("@operDepart", form["operDepart"]), P("@content", form["smsContent"]),
                P("@gsNum", gsNum), P("@time", Now())
            };
        }

        /// <summary>
        /// 新建草稿：表单 title、oper、operDepart、smsContent、gsNum；info 为草稿ID
        /// </summary>
        public Status InsertSMSDraftPost(Stream stream)
        {
            NameValueCollection form = ReadForm(stream);
            if (string.IsNullOrWhiteSpace(form["smsContent"]))
            {
                return Failed("短信内容不能为空");
            }
            int id = Insert("insert into SMS_DRAFT(TITLE,OPER,OPERDEPART,SMSCONTENT,GSNUM,RECORDTIME) values (@title,@oper,@operDepart,@content,@gsNum,@time)", DraftParameters(form));
            return new Status { info = id.ToString() };
        }

        /// <summary>
        /// 改草稿：表单 id 和新建时的各项
        /// </summary>
        public Status EditSMSDraftPost(Stream stream)
        {
            NameValueCollection form = ReadForm(stream);
            int? id = ToId(form["id"]);
            // The content check runs before the id check, so a request with a bad id and empty
            // content reports the empty content.
            if (string.IsNullOrWhiteSpace(form["smsContent"]))
            {
                return Failed("短信内容不能为空");
            }
            var parameters = DraftParameters(form).ToList();
            // @id is added even when null, but the && below then skips the update and reports the
            // draft as missing.
            parameters.Add(P("@id", id));
            return id != null && Execute("update SMS_DRAFT set TITLE=@title,OPER=@oper,OPERDEPART=@operDepart,SMSCONTENT=@content,GSNUM=@gsNum,RECORDTIME=@time where ID=@id", parameters.ToArray()) > 0
                ? new Status() : Failed("草稿不存在");
        }

        #endregion

        #region 产销差短信

        /// <summary>
        /// 把短信发给户号（逗号隔开）对应用水户的电话：记入待发短信后立即发出，发完删除用到的草稿。
        /// info 为“成功条数/条数”；有户号没有电话时只发有电话的。
        /// </summary>
        public Status SendMessage_JN(string draftIds, string title, string systemName, string sender, string content, string gsList)
        {
            if (string.IsNullOrWhiteSpace(content))
            {
                return Failed("短信内容不能为空");
            }
            // Entries are split on commas, trimmed and made distinct, so "A1, A1,,B2" looks up
            // only A1 and B2.
            string[] gs = (gsList ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(g => g.Trim()).Distinct().ToArray();
            if (gs.Length == 0)
            {
                return Failed("户号不能为空");
            }
            // A null result means draftIds is invalid. An empty list only skips the draft deletion
            // below.
            List<int> drafts = ToIds(draftIds);
            if (drafts == null)
            {
                return Failed("草稿ID无效");
            }
            try
            {
                var phones = new List<string>();
                foreach (string g in gs)
                {
                    // Only the first matching row is used, with LXDH preferred and LXDH1 as the
                    // fallback when LXDH is blank. Account numbers with no row or no phone are
                    // skipped without error.
                    DataTable dt = Query("select LXDH, LXDH1 from YHXX where GS=@gs", P("@gs", g));
                    string phone = dt.Rows.Count == 0 ? "" : DBTool.ToString(dt.Rows[0]["LXDH"]);
                    if (string.IsNullOrWhiteSpace(phone) && dt.Rows.Count > 0)
                    {
                        phone = DBTool.ToString(dt.Rows[0]["LXDH1"]);
                    }
                    if (!string.IsNullOrWhiteSpace(phone))
                    {
                        phones.Add(phone);
                    }
                }
                if (phones.Count == 0)
                {
                    return Failed("这些户号都没有电话");
                }
                // A title becomes a bracketed prefix: title "停水" with content "明天…" gives
                // "【停水】明天…".
                string text = string.IsNullOrWhiteSpace(title) ? content : "【" + title + "】" + content;
                var ids = new List<int>();
                foreach (string phone in phones)
                {
                    // SCOPE_IDENTITY in the same batch returns the new row's ID. Rows are inserted
                    // one at a time with state 0, so if a later insert fails, the earlier rows
                    // stay queued and are picked up by the next SendMessage.
                    DataTable dt = SmsQuery("insert into SMSDATA(电话号码,短信内容,系统名称,发送人,发送状态,记录时间) values (@phone,@content,@system,@sender,0,@time);select SCOPE_IDENTITY()",
                        P("@phone", phone), P("@content", text), P("@system", systemName ?? ""), P("@sender", sender ?? ""), P("@time", Now()));
                    ids.Add(DBTool.ToInt(dt.Rows[0][0]));
                }
                // Passing the new IDs limits sending to this batch; other pending rows are left
                // alone.
                int sent = SendPending(ids);
                // Drafts are deleted after sending, however many messages succeeded.
                if (drafts.Count > 0)
                {
                    var parameters = new List<SqlParameter>();
                    Execute("delete from SMS_DRAFT where ID" + InList("@id", drafts, parameters), parameters.ToArray());
                }
                // The total counts phones found, not account numbers given: five numbers, four
                // with phones and three accepted gives "3/4".
                return new Status { info = sent + "/" + phones.Count };
            }
            catch (Exception ex)
            {
                return Failed(ex.Message);
            }
        }

        public Status SendMessagePost_JN(Stream requestStream)
        {
            NameValueCollection form = ReadForm(requestStream);
            // Missing form fields arrive as null and fail the same checks as in the direct call.
            return SendMessage_JN(form["draftIds"], form["title"], form["systemName"], form["sender"], form["content"], form["gsList"]);
        }

        #endregion
    }
}
