/*
 * Manages knowledge types and knowledge entries in the main database. Attachments are stored as
 * two parallel comma lists, ids and names, and ToAttechments both checks that they line up, when
 * writing, and turns them into an id-to-name map, when reading. Writes pass through
 * CheckKnowledge, which needs an existing type, a title and matching attachment lists. Reading is
 * split in two: GetKnowledgeIds filters and orders, returning IDs only, and GetKnowledgeByIds
 * fetches full entries in the caller's order, so a client can page by slicing the ID list. Type
 * deletion is refused while any knowledge still refers to the type.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;
using CityServer.Common.supportClasses;
using CityServer.Lawer;

namespace CityServer.Common
{
    /// <summary>
    /// 知识管理（主库）：知识类型（CIV_KNOWLEDGE_CLASSIFY，按端区分）和知识（CIV_KNOWLEDGE）。
    /// 附件为先上传好的文件：attechmentIds 与 attechments 是逗号隔开、一一对应的附件ID和名称。
    /// </summary>
    public partial class REST
    {
        #region 知识

        /// <summary>
        /// 附件ID与名称一一对应时的对照，否则为空
        /// </summary>
        private static Dictionary<string, string> ToAttechments(string attechmentIds, string attechments)
        {
            // Empty entries are dropped, so "a,,b" counts as two ids, and null inputs give two
            // empty arrays; those map to an empty dictionary, so an entry with no attachments
            // passes.
            string[] ids = (attechmentIds ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            string[] names = (attechments ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            // Returns null when the counts differ or an id repeats, e.g. ids "a,b" with names "x"
            // fails, and ids "a,a" with names "x,y" fails; "a,b" with "x,y" gives {a:x, b:y}.
            if (ids.Length != names.Length || ids.Distinct().Count() != ids.Length)
            {
                return null;
            }
            var result = new Dictionary<string, string>();
            for (int i = 0; i < ids.Length; i++)
            {
                result.Add(ids[i], names[i]);
            }
            return result;
        }

        /// <summary>
        /// 检查知识的内容，不合要求时返回原因
        /// </summary>
        private static string CheckKnowledge(int? classifyId, string title, string attechmentIds, string attechments)
        {
            // The type must parse and also exist as a row; this check queries the database before
            // the cheaper title check.
            if (classifyId == null || Query("select ID from CIV_KNOWLEDGE_CLASSIFY where ID=@id", P("@id", classifyId)).Rows.Count == 0)
            {
                return "知识类型不存在";
            }
            if (string.IsNullOrWhiteSpace(title))
            {
                return "标题不能为空";
            }
            if (ToAttechments(attechmentIds, attechments) == null)
            {
                return "附件ID与附件名称不对应";
            }
            return null;
        }

        public Message AddKnowledge(string classifyId, string gonghao, string title, string content, string attechmentIds, string attechments)
        {
            int? classify = ToId(classifyId);
            string error = CheckKnowledge(classify, title, attechmentIds, attechments);
            if (error != null)
            {
                return Fault(error);
            }
            // The attachment strings are stored exactly as received, not in normalised form, and
            // null becomes an empty string; Insert returns the new row's ID, which is passed back
            // to the caller.
            int id = Insert("insert into CIV_KNOWLEDGE(CLASSIFYID,GONGHAO,TITLE,CONTENT,ATTECHMENTIDS,ATTECHMENTS,CREATETIME) values (@classify,@gonghao,@title,@content,@ids,@names,@time)",
                P("@classify", classify), P("@gonghao", gonghao), P("@title", title), P("@content", content), P("@ids", attechmentIds ?? ""), P("@names", attechments ?? ""), P("@time", Now()));
            return Success("添加成功", id);
        }

        public Message AddKnowledgePost(Stream requestStream)
        {
            NameValueCollection form = ReadForm(requestStream);
            return AddKnowledge(form["classifyId"], form["gonghao"], form["title"], form["content"], form["attechmentIds"], form["attechments"]);
        }

        public Message UpdateKnowledge(string knowledgeId, string classifyId, string gonghao, string title, string content, string attechmentIds, string attechments)
        {
            int? id = ToId(knowledgeId);
            int? classify = ToId(classifyId);
            // Validation covers only the new content; whether the knowledge ID exists is decided
            // by how many rows the update below affects.
            string error = CheckKnowledge(classify, title, attechmentIds, attechments);
            if (error != null)
            {
                return Fault(error);
            }
            // Zero affected rows is reported as the knowledge not existing.
            return Execute("update CIV_KNOWLEDGE set CLASSIFYID=@classify,GONGHAO=@gonghao,TITLE=@title,CONTENT=@content,ATTECHMENTIDS=@ids,ATTECHMENTS=@names where ID=@id",
                P("@classify", classify), P("@gonghao", gonghao), P("@title", title), P("@content", content), P("@ids", attechmentIds ?? ""), P("@names", attechments ?? ""), P("@id", id)) > 0
                ? Success("修改成功") : Fault("知识不存在");
        }

        public Message UpdateKnowledgePost(Stream requestStream)
        {
            NameValueCollection form = ReadForm(requestStream);
            return UpdateKnowledge(form["knowledgeId"], form["classifyId"], form["gonghao"], form["title"], form["content"], form["attechmentIds"], form["attechments"]);
        }

        public Message DeleteKnowledge(string knowledgeId)
        {
            int? id = ToId(knowledgeId);
            // An unparsable ID fails without touching the database, through short-circuit
            // evaluation.
            return id != null && Execute("delete from CIV_KNOWLEDGE where ID=@id", P("@id", id)) > 0 ? Success("删除成功") : Fault("知识不存在");
        }

        public Message DeleteKnowledgePost(Stream requestStream)
        {
            return DeleteKnowledge(ReadForm(requestStream)["knowledgeId"]);
        }

        /// <summary>
        /// 符合条件的知识ID，新的在前：类型、标题或内容含关键字、类型所属的端
        /// </summary>
        public Message GetKnowledgeIds(string classifyId, string keywords, string client)
        {
            // The left join to the type table is there only so the client filter can test
            // t2.CLIENT; the trailing 1=1 lets every filter start with "and".
            string sql = "select t1.ID from CIV_KNOWLEDGE t1 left join CIV_KNOWLEDGE_CLASSIFY t2 on t1.CLASSIFYID = t2.ID where 1=1";
            var parameters = new List<System.Data.SqlClient.SqlParameter>();
            if (!string.IsNullOrWhiteSpace(classifyId))
            {
                int? classify = ToId(classifyId);
                if (classify == null)
                {
                    // A classifyId that is present but unparsable is an error and not an ignored
                    // filter.
                    return Fault("知识类型ID无效");
                }
                sql += " and t1.CLASSIFYID=@classify";
                parameters.Add(P("@classify", classify));
            }
            if (!string.IsNullOrWhiteSpace(keywords))
            {
                sql += " and (t1.TITLE like @keywords or t1.CONTENT like @keywords)";
                // The keyword is wrapped in % on both sides and matched against title or content,
                // e.g. "阀门" becomes "%阀门%".
                parameters.Add(P("@keywords", "%" + keywords + "%"));
            }
            if (!string.IsNullOrWhiteSpace(client))
            {
                // When a client is given, knowledge whose type row is missing has a null t2.CLIENT
                // and is left out.
                sql += " and t2.CLIENT=@client";
                parameters.Add(P("@client", client));
            }
            // Newest first, with the higher ID first on equal creation times.
            return Json(Query(sql + " order by t1.CREATETIME desc, t1.ID desc", parameters.ToArray()).Rows.Cast<DataRow>().Select(r => DBTool.ToInt(r["ID"])));
        }

        public Message GetKnowledgeIdsPost(Stream requestStream)
        {
            NameValueCollection form = ReadForm(requestStream);
            return GetKnowledgeIds(form["classifyId"], form["keywords"], form["client"]);
        }

        /// <summary>
        /// 按给出的ID（逗号隔开）的次序取知识；发布人为工号对应的用户名
        /// </summary>
        public Message GetKnowledgeByIds(string knowledgeIds)
        {
            List<int> ids = ToIds(knowledgeIds);
            if (ids == null || ids.Count == 0)
            {
                return Fault("知识ID无效");
            }
            var parameters = new List<System.Data.SqlClient.SqlParameter>();
            // The user join can yield more than one row per knowledge if a 工号 repeats in
            // FLOW_USERS; the grouping below keeps the first row per ID.
            DataTable dt = Query(@"select t1.*, t2.CLASSIFY, t3.名称 from CIV_KNOWLEDGE t1 left join CIV_KNOWLEDGE_CLASSIFY t2 on t1.CLASSIFYID = t2.ID
                                   left join FLOW_USERS t3 on t1.GONGHAO = t3.工号 where t1.ID" + InList("@id", ids, parameters), parameters.ToArray());
            var byId = dt.Rows.Cast<DataRow>().GroupBy(r => DBTool.ToInt(r["ID"])).ToDictionary(g => g.Key, g => g.First());
            // Output follows the order of the requested IDs: IDs with no row are skipped, and an
            // ID given twice appears twice.
            var list = ids.Where(byId.ContainsKey).Select(id =>
            {
                DataRow row = byId[id];
                string author = DBTool.ToString(row["名称"]);
                return new CivKnowledgeInfo
                {
                    id = id,
                    classify = DBTool.ToString(row["CLASSIFY"]),
                    title = DBTool.ToString(row["TITLE"]),
                    content = DBTool.ToString(row["CONTENT"]),
                    author = string.IsNullOrEmpty(author) ? DBTool.ToString(row["GONGHAO"]) : author,
                    attechment = ToAttechments(DBTool.ToString(row["ATTECHMENTIDS"]), DBTool.ToString(row["ATTECHMENTS"])),
                    createtime = DBTool.ToDateString(row["CREATETIME"])
                };
            });
            return Json(list);
        }

        public Message GetKnowledgeByIdsPost(Stream requestStream)
        {
            return GetKnowledgeByIds(ReadForm(requestStream)["knowledgeIds"]);
        }

        #endregion

        #region 知识类型

        public Message AddKnowledgeClassify(string classify, string client)
        {
            if (string.IsNullOrWhiteSpace(classify))
            {
                return Fault("知识类型不能为空");
            }
            // Uniqueness is per type name and client together; isnull makes stored nulls match a
            // missing client, which is written as an empty string.
            if (Query("select ID from CIV_KNOWLEDGE_CLASSIFY where CLASSIFY=@classify and isnull(CLIENT,'')=@client", P("@classify", classify), P("@client", client ?? "")).Rows.Count > 0)
            {
                return Fault("知识类型已存在");
            }
            int id = Insert("insert into CIV_KNOWLEDGE_CLASSIFY(CLASSIFY,CLIENT) values (@classify,@client)", P("@classify", classify), P("@client", client ?? ""));
            return Success("添加成功", id);
        }

        public Message AddKnowledgeClassifyPost(Stream requestStream)
        {
            NameValueCollection form = ReadForm(requestStream);
            return AddKnowledgeClassify(form["classify"], form["client"]);
        }

        /// <summary>
        /// 删除类型；类型下还有知识时不删
        /// </summary>
        public Message DeleteKnowledgeClassify(string classifyId)
        {
            int? id = ToId(classifyId);
            if (id == null)
            {
                return Fault("知识类型不存在");
            }
            // Any knowledge still pointing at the type blocks the delete, so knowledge never
            // refers to a removed type through this path.
            if (Query("select ID from CIV_KNOWLEDGE where CLASSIFYID=@id", P("@id", id)).Rows.Count > 0)
            {
                return Fault("该类型下还有知识，不能删除");
            }
            return Execute("delete from CIV_KNOWLEDGE_CLASSIFY where ID=@id", P("@id", id)) > 0 ? Success("删除成功") : Fault("知识类型不存在");
        }

        public Message DeleteKnowledgeClassifyPost(Stream requestStream)
        {
            return DeleteKnowledgeClassify(ReadForm(requestStream)["classifyId"]);
        }

        public Message UpdateKnowledgeClassify(string classifyId, string classify)
        {
            int? id = ToId(classifyId);
            // An invalid ID and a blank name share the same message.
            if (id == null || string.IsNullOrWhiteSpace(classify))
            {
                return Fault("知识类型不能为空");
            }
            return Execute("update CIV_KNOWLEDGE_CLASSIFY set CLASSIFY=@classify where ID=@id", P("@classify", classify), P("@id", id)) > 0
                ? Success("修改成功") : Fault("知识类型不存在");
        }

        public Message UpdateKnowledgeClassifyPost(Stream requestStream)
        {
            NameValueCollection form = ReadForm(requestStream);
            return UpdateKnowledgeClassify(form["classifyId"], form["classify"]);
        }

        public Message GetKnowledgeClassifyList(string client)
        {
            // A blank client returns the types of every client; the parameter is always passed
            // even when the SQL does not use it.
            string sql = "select ID, CLASSIFY from CIV_KNOWLEDGE_CLASSIFY" + (string.IsNullOrWhiteSpace(client) ? "" : " where CLIENT=@client") + " order by ID";
            return Json(Query(sql, P("@client", client)).Rows.Cast<DataRow>()
                .Select(r => new CivKnowledgeClassify { id = DBTool.ToInt(r["ID"]), classify = DBTool.ToString(r["CLASSIFY"]) }));
        }

        public Message GetKnowledgeClassifyListPost(Stream requestStream)
        {
            return GetKnowledgeClassifyList(ReadForm(requestStream)["client"]);
        }

        #endregion
    }
}
