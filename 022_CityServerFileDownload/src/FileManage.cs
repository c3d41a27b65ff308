/*
 * Serves a per-user file manager as REST actions. Most actions pass the raw request stream to
 * Manage, which parses the JSON body, resolves the token to a user id and runs the action. Manage
 * turns any exception into a failed Result. Item and Items read FILECONTENT rows into FileContent
 * objects, and CheckNewName guards every create, rename and move. StoreContent writes uploaded
 * bytes to the file center before a row is inserted or updated. Paths are stored with backslashes
 * and replied with forward slashes, so every write converts them back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using CityServer.Lawer;
using Newtonsoft.Json.Linq;

namespace CityServer.FileDownload
{
    /// <summary>
    /// 文件管理：登录用户（token）的文件夹与文件树（FILECONTENT，根为0），文件内容存文件中心（\FileManage\下），
    /// 更新时旧版本记入FILEHISTORY；白名单（FILEWHITELIST）不为空的文件或文件夹只有名单中的用户与创建者能看到。
    /// 除addFile、updateFile外，参数都是请求体中的JSON，如{"id":1,"token":"..."}
    /// </summary>
    public partial class REST
    {
        /// <summary>
        /// Shared select list. Items appends its where or order text directly, so every suffix must
        /// begin with a space.
        /// </summary>
        private const string ItemSql = "select ID, PARENTID, NAME, ISFOLDER, PATH, FILESIZE, VERSION, CREATEUSER, CREATETIME, UPDATETIME from FILECONTENT";

        /// <summary>
        /// Creates a folder row with isFolder 1, no path and size 0; a missing parentid puts it at
        /// the root. selfId is 0 because the item does not exist yet.
        /// </summary>
        public Result<FileContent> addFolder(Stream stream)
        {
            return Manage<FileContent>(stream, (body, user) =>
            {
                int parentid = (int?)body["parentid"] ?? 0;
                string name = (string)body["name"];
                string err = CheckNewName(parentid, name, 0);
                if (err != null) return Fail<FileContent>(err);
                return Ok(Item(Insert(parentid, name, 1, null, 0, user)));
            });
        }

        /// <summary>
        /// The file content is the raw stream, so parameters arrive separately and the token is
        /// checked here rather than in Manage. Name and parent are validated before the body is
        /// read. The content is stored first and the row is inserted only if storing succeeded,
        /// with the byte count as size.
        /// </summary>
        public Result<FileContent> addFile(Stream stream, int parentid, string name, string token)
        {
            int user = UserOf(token);
            if (user == 0) return Fail<FileContent>("token无效");
            string err = CheckNewName(parentid, name, 0);
            if (err != null) return Fail<FileContent>(err);
            byte[] content = ReadAll(stream);
            string path = StoreContent(content, name, out err);
            if (path == null) return Fail<FileContent>(err);
            return Ok(Item(Insert(parentid, name, 0, path, content.Length, user)));
        }

        /// <summary>
        /// Replaces a file's content. The new bytes are stored under a fresh name, the current
        /// path, size and version are written to FILEHISTORY, and then the row points at the new
        /// content with version + 1. Example: a file at version 3 gets a history row with version 3
        /// and becomes version 4. The old stored content is not deleted here; deleteFileOrFolder
        /// removes it later through its history row.
        /// </summary>
        public Result<FileContent> updateFile(Stream stream, int id, string token)
        {
            if (UserOf(token) == 0) return Fail<FileContent>("token无效");
            FileContent file = Item(id);
            if (file == null || file.isFolder == 1) return Fail<FileContent>("文件不存在");
            string err;
            byte[] content = ReadAll(stream);
            // Storing comes before both database writes, so a refused or failed store leaves the
            // row and its history untouched.
            string path = StoreContent(content, file.name, out err);
            if (path == null) return Fail<FileContent>(err);
            // Item returns the path with '/', so it is turned back to '\' to match the stored form
            // that deleteFileOrFolder later passes to FileCenter.DeleteFile.
            DataBaseHelper.ExecuteNonQuery("insert into FILEHISTORY (FILEID, VERSION, PATH, FILESIZE, TIME) values (@id, @version, @path, @size, @time)",
                DbPara.New("id", id), DbPara.New("version", file.version), DbPara.New("path", file.path.Replace('/', '\\')), DbPara.New("size", file.size), DbPara.New("time", DateTime.Now));
            DataBaseHelper.ExecuteNonQuery("update FILECONTENT set PATH=@path, FILESIZE=@size, VERSION=@version, UPDATETIME=@time where ID=@id",
                DbPara.New("path", path), DbPara.New("size", content.Length), DbPara.New("version", file.version + 1), DbPara.New("time", DateTime.Now), DbPara.New("id", id));
            return Ok(Item(id));
        }

        /// <summary>
        /// Renames an item within its current parent. Passing item.id as selfId lets the item keep
        /// or re-enter its own name without counting as a duplicate. Only NAME and UPDATETIME
        /// change, so the content, path and version stay as they are.
        /// </summary>
        public Result<FileContent> editName(Stream stream)
        {
            return Manage<FileContent>(stream, (body, user) =>
            {
                FileContent item = Item((int?)body["id"] ?? 0);
                if (item == null) return Fail<FileContent>("文件不存在");
                string err = CheckNewName(item.parentid, (string)body["name"], item.id);
                if (err != null) return Fail<FileContent>(err);
                DataBaseHelper.ExecuteNonQuery("update FILECONTENT set NAME=@name, UPDATETIME=@time where ID=@id",
                    DbPara.New("name", (string)body["name"]), DbPara.New("time", DateTime.Now), DbPara.New("id", item.id));
                return Ok(Item(item.id));
            });
        }

        /// <summary>
        /// {"ids":[..],"parentid":n}：移到文件夹n下（0为根），回复移动的个数；不能移到自身或其下级中
        /// </summary>
        public Result<int> moveFileOrFolder(Stream stream)
        {
            return Manage<int>(stream, (body, user) =>
            {
                int parentid = (int?)body["parentid"] ?? 0;
                // Accepts either an ids array or a single id. A missing id becomes 0 and is looked
                // up like any other id.
                var ids = body["ids"] is JArray ? body["ids"].Select(t => (int)t).ToList() : new List<int> { (int?)body["id"] ?? 0 };
                if (parentid != 0 && (Item(parentid) == null || Item(parentid).isFolder != 1)) return Fail<int>("目标文件夹不存在");
                // The set holds the target and all of its ancestors. Moving an item whose id is in
                // this set would put a folder inside itself or inside its own descendant. Example:
                // target 7 sits in 3, which sits at the root, giving {3, 7}, so moving 3 or 7 is
                // refused.
                var ancestors = new HashSet<int>(Parents(parentid).Select(p => p.id)) { parentid };
                int moved = 0;
                // Each item is updated on its own. When a later item fails, the earlier ones stay
                // moved and the reply carries only the error.
                foreach (int id in ids)
                {
                    FileContent item = Item(id);
                    if (item == null) return Fail<int>("文件不存在：" + id);
                    if (ancestors.Contains(id)) return Fail<int>("不能移到自身或其下级文件夹中");
                    // The duplicate check sees rows already moved in this loop. Two items with the
                    // same name in one request therefore fail on the second.
                    string err = CheckNewName(parentid, item.name, id);
                    if (err != null) return Fail<int>(err);
                    // Adds the affected-row count, normally 1 per item.
                    moved += DataBaseHelper.ExecuteNonQuery("update FILECONTENT set PARENTID=@parentid, UPDATETIME=@time where ID=@id",
                        DbPara.New("parentid", parentid), DbPara.New("time", DateTime.Now), DbPara.New("id", id));
                }
                return Ok(moved);
            });
        }

        /// <summary>
        /// 删除文件或文件夹（含其下各级），其存储的内容与历史版本一并从文件中心删除；回复删除的各项
        /// </summary>
        public Result<FileContent> deleteFileOrFolder(Stream stream)
        {
            return Manage<FileContent>(stream, (body, user) =>
            {
                FileContent item = Item((int?)body["id"] ?? 0);
                if (item == null) return Fail<FileContent>("文件不存在");
                var deleted = new List<FileContent>();
                // Collect lists the item first and then every descendant depth-first, so the whole
                // subtree is removed.
                Collect(item, deleted);
                foreach (FileContent one in deleted)
                {
                    // History contents are deleted from the file center while their rows still
                    // exist, because the stored paths are only known from those rows.
                    foreach (DataRow row in DataBaseHelper.ExecuteDataTable("select PATH from FILEHISTORY where FILEID=@id", DbPara.New("id", one.id)).Rows)
                        FileCenter.DeleteFile(Convert.ToString(row["PATH"]));
                    // Folders have an empty path and skip this step.
                    if (!string.IsNullOrEmpty(one.path)) FileCenter.DeleteFile(one.path.Replace('/', '\\'));
                    // History and whitelist rows for the item go first, then the item's own row.
                    foreach (string table in new[] { "FILEHISTORY", "FILEWHITELIST" })
                        DataBaseHelper.ExecuteNonQuery("delete from " + table + " where FILEID=@id", DbPara.New("id", one.id));
                    DataBaseHelper.ExecuteNonQuery("delete from FILECONTENT where ID=@id", DbPara.New("id", one.id));
                }
                return Ok(deleted.ToArray());
            });
        }

        public Result<FileContent> getFile(Stream stream)
        {
            return Manage<FileContent>(stream, (body, user) =>
            {
                FileContent item = Item((int?)body["id"] ?? 0);
                // A hidden item gets the same reply as a missing one.
                if (item == null || !Visible(item, user)) return Fail<FileContent>("文件不存在");
                return Ok(item);
            });
        }

        /// <summary>
        /// {"id":n}：文件夹n（0为根）下用户能看到的各项，文件夹在前
        /// </summary>
        public Result<FileContent> getFileChildren(Stream stream)
        {
            return Manage<FileContent>(stream, (body, user) =>
            {
                int id = (int?)body["id"] ?? 0;
                // The root (0) has no row, so only a non-root id is checked for existence, folder
                // type and visibility.
                if (id != 0)
                {
                    FileContent folder = Item(id);
                    if (folder == null || folder.isFolder != 1 || !Visible(folder, user)) return Fail<FileContent>("文件夹不存在");
                }
                // ISFOLDER desc puts folders (1) before files (0); each group is ordered by NAME.
                var children = Items(" where PARENTID=@id order by ISFOLDER desc, NAME", DbPara.New("id", id));
                // Visible runs one whitelist query per child.
                return Ok(children.Where(c => Visible(c, user)).ToArray());
            });
        }

        /// <summary>
        /// 从根到上级文件夹的各级文件夹
        /// </summary>
        public Result<FileContent> getFileParents(Stream stream)
        {
            return Manage<FileContent>(stream, (body, user) =>
            {
                FileContent item = Item((int?)body["id"] ?? 0);
                if (item == null) return Fail<FileContent>("文件不存在");
                // The walk starts from the parent, so the item itself is not included; an item at
                // the root gives an empty array.
                return Ok(Parents(item.parentid).ToArray());
            });
        }

        public Result<FileHistory> getFileHistory(Stream stream)
        {
            return Manage<FileHistory>(stream, (body, user) =>
            {
                FileContent item = Item((int?)body["id"] ?? 0);
                if (item == null) return Fail<FileHistory>("文件不存在");
                // Newest version first; each row gives the stored path and size the file had
                // before that update.
                DataTable dt = DataBaseHelper.ExecuteDataTable("select ID, FILEID, VERSION, PATH, FILESIZE, TIME from FILEHISTORY where FILEID=@id order by VERSION desc", DbPara.New("id", item.id));
                return Ok(dt.Rows.Cast<DataRow>().Select(r => new FileHistory
                {
                    id = Convert.ToInt32(r["ID"]),
                    fileid = Convert.ToInt32(r["FILEID"]),
                    version = Convert.ToInt32(r["VERSION"]),
                    path = Convert.ToString(r["PATH"]).Replace('\\', '/'),
                    size = Convert.ToInt64(r["FILESIZE"]),
                    time = Time(r["TIME"])
                }).ToArray());
            });
        }

        /// <summary>
        /// {"id":n,"userIds":[..]}：文件或文件夹的白名单（空数组为取消）
        /// </summary>
        public Result<FileContent> setWhitelist(Stream stream)
        {
            return Manage<FileContent>(stream, (body, user) =>
            {
                FileContent item = Item((int?)body["id"] ?? 0);
                if (item == null) return Fail<FileContent>("文件不存在");
                if (!(body["userIds"] is JArray)) return Fail<FileContent>("userIds无效");
                // Replaces the whole list. Old rows are deleted first, so an empty array leaves no
                // rows, and Visible then shows the item to everyone.
                DataBaseHelper.ExecuteNonQuery("delete from FILEWHITELIST where FILEID=@id", DbPara.New("id", item.id));
                // Distinct keeps a user listed twice in the request from getting two rows.
                foreach (int userId in body["userIds"].Select(t => (int)t).Distinct())
                    DataBaseHelper.ExecuteNonQuery("insert into FILEWHITELIST (FILEID, USERID) values (@id, @user)", DbPara.New("id", item.id), DbPara.New("user", userId));
                return Ok(item);
            });
        }

        public Result<int> getWhitelist(Stream stream)
        {
            return Manage<int>(stream, (body, user) =>
            {
                FileContent item = Item((int?)body["id"] ?? 0);
                if (item == null) return Fail<int>("文件不存在");
                return Ok(Whitelist(item.id).ToArray());
            });
        }

        /// <summary>
        /// 文件存储所在磁盘的总空间与可用空间（GB）
        /// </summary>
        public Result<double> getDriveInfo(Stream stream)
        {
            return Manage<double>(stream, (body, user) =>
            {
                // The drive is the root of the full application base directory, such as C:\ for a
                // folder on drive C.
                var drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(AppHome.BaseDirectory)));
                const double GB = 1024.0 * 1024 * 1024;
                // Two values are returned: total, then available space, in GB rounded to 2 places.
                // Example: 536870912000 bytes gives 500.
                return Ok(Math.Round(drive.TotalSize / GB, 2), Math.Round(drive.AvailableFreeSpace / GB, 2));
            });
        }

        #region 公共

        /// <summary>
        /// Runs one JSON action in order: parse the body, check the token, run the work. Parse and
        /// token failures have their own messages. Any exception from the work becomes a failed
        /// Result carrying the exception message, so callers always get a Result.
        /// </summary>
        private static Result<T> Manage<T>(Stream stream, Func<JObject, int, Result<T>> work)
        {
            JObject body;
            try
            {
                body = JObject.Parse(Encoding.UTF8.GetString(ReadAll(stream)));
            }
            catch (Exception)
            {
                return Fail<T>("请求体不是JSON");
            }
            int user = UserOf((string)body["token"]);
            if (user == 0) return Fail<T>("token无效");
            try
            {
                return work(body, user);
            }
            catch (Exception e)
            {
                return Fail<T>(e.Message);
            }
        }

        /// <summary>
        /// token所属的未过期用户，没有时为0
        /// </summary>
        private static int UserOf(string token)
        {
            // Returns 0 for an invalid token; every caller treats 0 as no user.
            if (!TokenManager.IsTokenVaild(token)) return 0;
            return DBTool.ToInt(DataBaseHelper.ExecuteScalar("select 用户ID from FLOW_USERS where token = @token", DbPara.New("token", token)));
        }

        private static Result<T> Ok<T>(params T[] content)
        {
            // params lets callers pass one item or a whole array; both end up as resultContent.
            return new Result<T> { ResultCode = 1, resultContent = content };
        }

        private static Result<T> Fail<T>(string message)
        {
            // resultContent stays the empty array set by the Result constructor.
            return new Result<T> { ResultCode = -1, ResultMessage = message };
        }

        /// <summary>
        /// 同一文件夹下名称不能重复；上级须是存在的文件夹或根（0）；错误时回复原因
        /// </summary>
        private static string CheckNewName(int parentid, string name, int selfId)
        {
            // Rejects blank names, names containing either slash, and names made only of dots and
            // spaces, such as "." or "..".
            if (string.IsNullOrWhiteSpace(name) || name.IndexOfAny(new[] { '\\', '/' }) >= 0 || name.Trim('.', ' ').Length == 0) return "名称无效";
            if (parentid != 0)
            {
                FileContent parent = Item(parentid);
                if (parent == null || parent.isFolder != 1) return "上级文件夹不存在";
            }
            // Counts other rows in the same parent with the same name; the row whose id is selfId
            // is left out.
            int same = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select count(*) from FILECONTENT where PARENTID=@parentid and NAME=@name and ID<>@id",
                DbPara.New("parentid", parentid), DbPara.New("name", name), DbPara.New("id", selfId)));
            return same > 0 ? "已存在同名文件或文件夹" : null;
        }

        /// <summary>
        /// 内容存入文件中心\FileManage\下（GUID加原扩展名），回复存储名；失败时为null
        /// </summary>
        private static string StoreContent(byte[] content, string name, out string errMsg)
        {
            // The stored name is a 32-hex-digit GUID plus the extension of the given name. For
            // example, "a.pdf" gives \FileManage\<guid>.pdf, so stored names do not collide and
            // the user's name lives only in the row.
            string path = "\\FileManage\\" + Guid.NewGuid().ToString("N") + Path.GetExtension(name);
            // Only the name is checked here, and a refused name writes nothing.
            if (FileCenter.LimitFileWebShell(name))
            {
                errMsg = "上传文件存在风险";
                return null;
            }
            return FileCenter.AddFile(content, path, false, out errMsg) ? path : null;
        }

        private static int Insert(int parentid, string name, int isFolder, string path, long size, int user)
        {
            DateTime now = DateTime.Now;
            // New rows start at version 1 with equal create and update times. SCOPE_IDENTITY()
            // returns the new id so callers can read the row back with Item. A folder's null path
            // is sent as DBNull.
            return DBTool.ToInt(DataBaseHelper.ExecuteScalar("insert into FILECONTENT (PARENTID, NAME, ISFOLDER, PATH, FILESIZE, VERSION, CREATEUSER, CREATETIME, UPDATETIME)"
                + " values (@parentid, @name, @isFolder, @path, @size, 1, @user, @now, @now); select SCOPE_IDENTITY()",
                DbPara.New("parentid", parentid), DbPara.New("name", name), DbPara.New("isFolder", isFolder), DbPara.New("path", (object)path ?? DBNull.Value),
                DbPara.New("size", size), DbPara.New("user", user), DbPara.New("now", now)));
        }

        private static FileContent Item(int id)
        {
            // Returns null when no row has that id.
            return Items(" where ID=@id", DbPara.New("id", id)).FirstOrDefault();
        }

        private static List<FileContent> Items(string where, params DbPara[] paras)
        {
            DataTable dt = DataBaseHelper.ExecuteDataTable(ItemSql + where, paras);
            // A NULL PATH becomes empty text, and backslashes become forward slashes.
            return dt.Rows.Cast<DataRow>().Select(r => new FileContent
            {
                id = Convert.ToInt32(r["ID"]),
                parentid = Convert.ToInt32(r["PARENTID"]),
                name = Convert.ToString(r["NAME"]),
                isFolder = Convert.ToInt32(r["ISFOLDER"]),
                path = r["PATH"] == DBNull.Value ? "" : Convert.ToString(r["PATH"]).Replace('\\', '/'),
                size = Convert.ToInt64(r["FILESIZE"]),
                version = Convert.ToInt32(r["VERSION"]),
                createUser = Convert.ToInt32(r["CREATEUSER"]),
                createTime = Time(r["CREATETIME"]),
                updateTime = Time(r["UPDATETIME"])
            }).ToList();
        }

        private static List<FileContent> Parents(int parentid)
        {
            var parents = new List<FileContent>();
            // Walks up parent links until it reaches the root or a missing row, inserting each
            // folder at the front. The list therefore runs from the top folder down. Example:
            // parentid 7, with 7 in 3 and 3 at the root, gives [3, 7]; parentid 0 gives an empty
            // list.
            for (FileContent p = parentid == 0 ? null : Item(parentid); p != null; p = p.parentid == 0 ? null : Item(p.parentid))
            {
                parents.Insert(0, p);
            }
            return parents;
        }

        private static void Collect(FileContent item, List<FileContent> all)
        {
            // Adds the item before recursing into its children, one query per item, so parents
            // always come before their descendants.
            all.Add(item);
            foreach (FileContent child in Items(" where PARENTID=@id", DbPara.New("id", item.id)))
            {
                Collect(child, all);
            }
        }

        private static List<int> Whitelist(int id)
        {
            return DataBaseHelper.ExecuteDataTable("select USERID from FILEWHITELIST where FILEID=@id order by USERID", DbPara.New("id", id))
                .Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["USERID"])).ToList();
        }

        private static bool Visible(FileContent item, int user)
        {
            List<int> users = Whitelist(item.id);
            // An item is visible when it has no whitelist, when the user is listed, or when the
            // user created it. Whitelists are not inherited, so each child of a hidden folder is
            // checked on its own.
            return users.Count == 0 || users.Contains(user) || item.createUser == user;
        }

        private static string Time(object value)
        {
            // Returns empty text for null or DBNull, otherwise a fixed format such as 2000-01-02
            // 03:04:05.
            return value == null || value == DBNull.Value ? "" : Convert.ToDateTime(value).ToString("yyyy-MM-dd HH:mm:ss");
        }

        #endregion
    }
}
