/*
 * Stores complexes in CIV_COMPLEXITEM, and their floor pictures and attachments in
 * CIV_COMPLEX_PICTURE and CIV_COMPLEX_FILE, linked by ITEMID. An upload is first written to disk
 * by SaveComplexUpload, which checks that the complex exists and returns a slash-separated path
 * relative to the solution's temp folder. That path is stored in the PATH column and is later
 * given back to DeleteComplexUpload to remove the file. The Post variants only read form fields
 * from the request body and forward them to the plain methods. GetComplexItems loads the complexes
 * first and then attaches child rows to them by ITEMID.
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
    /// 复合体（CIV_COMPLEXITEM）和它的楼层平面图（CIV_COMPLEX_PICTURE）、附件（CIV_COMPLEX_FILE）；
    /// 上传的文件存在 CityTemp\方案名\ComplexItem\复合体ID\ 下
    /// </summary>
    public partial class REST
    {
        /// <summary>
        /// This is both the upload directory and the first segment of every stored PATH, so the
        /// files on disk and the stored paths agree only while this name stays the same.
        /// </summary>
        private const string ComplexFolder = "ComplexItem";

        public int AddComplexItem(string name, string floor, string underground, string geometry, string userId, string userName, string address, string organization, string master, string description)
        {
            // Only the name is checked; a blank name returns -1 before the database is touched,
            // and every other field is passed through unchecked.
            if (string.IsNullOrWhiteSpace(name))
            {
                return -1;
            }
            // CREATETIME comes from Now() on the server, never from the caller.
            return Insert(@"insert into CIV_COMPLEXITEM(NAME,FLOOR,UNDERGROUND,GEOMETRY,USERID,USERNAME,ADDRESS,ORGANIZATION,MASTER,DESCRIPTION,CREATETIME)
                            values (@name,@floor,@underground,@geometry,@userId,@userName,@address,@organization,@master,@description,@createTime)",
                P("@name", name), P("@floor", floor), P("@underground", underground), P("@geometry", geometry), P("@userId", userId), P("@userName", userName),
                P("@address", address), P("@organization", organization), P("@master", master), P("@description", description), P("@createTime", Now()));
        }

        public int AddComplexItemPost(Stream stream)
        {
            NameValueCollection form = ReadForm(stream);
            // A missing form field comes back as null from NameValueCollection, so a request
            // without a name ends in the -1 branch of AddComplexItem.
            return AddComplexItem(form["name"], form["floor"], form["underground"], form["geometry"], form["userId"], form["userName"],
                form["address"], form["organization"], form["master"], form["description"]);
        }

        /// <summary>
        /// 改复合体的属性（位置和录入人不改）；返回改动的行数，ID无效或名称为空时 -1
        /// </summary>
        public int UpdateComplexItem(string id, string name, string floor, string underground, string address, string organization, string master, string description)
        {
            // ToId gives null when the string id cannot be used, and the method then returns -1
            // without running the update.
            int? itemId = ToId(id);
            if (itemId == null || string.IsNullOrWhiteSpace(name))
            {
                return -1;
            }
            // Returns the affected row count, so 0 means the id matched no complex.
            return Execute(@"update CIV_COMPLEXITEM set NAME=@name,FLOOR=@floor,UNDERGROUND=@underground,ADDRESS=@address,ORGANIZATION=@organization,MASTER=@master,DESCRIPTION=@description where ID=@id",
                P("@name", name), P("@floor", floor), P("@underground", underground), P("@address", address), P("@organization", organization),
                P("@master", master), P("@description", description), P("@id", itemId));
        }

        public int UpdateComplexItemPost(Stream stream)
        {
            NameValueCollection form = ReadForm(stream);
            return UpdateComplexItem(form["id"], form["name"], form["floor"], form["underground"], form["address"], form["organization"], form["master"], form["description"]);
        }

        /// <summary>
        /// 删除复合体，连同它的平面图、附件和文件
        /// </summary>
        public bool DelComplexItem(string id)
        {
            int? itemId = ToId(id);
            // The complex row is deleted first. If no row went away, because the id is unusable or
            // unknown, the method returns false and leaves the child rows and files alone.
            if (itemId == null || Execute("delete from CIV_COMPLEXITEM where ID=@id", P("@id", itemId)) == 0)
            {
                return false;
            }
            Execute("delete from CIV_COMPLEX_PICTURE where ITEMID=@id", P("@id", itemId));
            Execute("delete from CIV_COMPLEX_FILE where ITEMID=@id", P("@id", itemId));
            // This is the same directory SaveComplexUpload writes into. That method appends file
            // names straight to TempFolder's result, so the result ends with a separator, and
            // appending id 5 here gives …\ComplexItem\5.
            string folder = TempFolder(ComplexFolder) + itemId;
            if (Directory.Exists(folder))
            {
                // The recursive delete removes every picture and attachment file of the complex in
                // one step, including any file that no row refers to.
                Directory.Delete(folder, true);
            }
            return true;
        }

        /// <summary>
        /// 复合体列表（id 为空时全部），各带平面图和附件
        /// </summary>
        public List<ComplexItem> GetComplexItems(string id)
        {
            var items = new List<ComplexItem>();
            int? itemId = ToId(id);
            // A non-blank id that ToId cannot use yields an empty list instead of falling through
            // to the unfiltered query; only a blank id means all complexes.
            if (!string.IsNullOrWhiteSpace(id) && itemId == null)
            {
                return items;
            }
            string where = itemId == null ? "" : " where ID=@id";
            foreach (DataRow row in Query("select * from CIV_COMPLEXITEM" + where + " order by ID", P("@id", itemId)).Rows)
            {
                items.Add(new ComplexItem
                {
                    id = DBTool.ToInt(row["ID"]),
                    name = DBTool.ToString(row["NAME"]),
                    floor = DBTool.ToString(row["FLOOR"]),
                    underground = DBTool.ToString(row["UNDERGROUND"]),
                    geometry = DBTool.ToString(row["GEOMETRY"]),
                    userId = DBTool.ToString(row["USERID"]),
                    userName = DBTool.ToString(row["USERNAME"]),
                    address = DBTool.ToString(row["ADDRESS"]),
                    organization = DBTool.ToString(row["ORGANIZATION"]),
                    master = DBTool.ToString(row["MASTER"]),
                    description = DBTool.ToString(row["DESCRIPTION"]),
                    createTime = DBTool.ToDateString(row["CREATETIME"])
                });
            }
            // With no complexes there is nothing to attach children to, so both child queries are
            // skipped.
            if (items.Count == 0)
            {
                return items;
            }
            // Indexing the loaded complexes by ID lets each child row find its parent directly.
            Dictionary<int, ComplexItem> byId = items.ToDictionary(i => i.id);
            // The child queries use the same filter as the parent query: one complex's ITEMID when
            // an id was given, otherwise every row.
            string itemWhere = itemId == null ? "" : " where ITEMID=@id";
            foreach (DataRow row in Query("select * from CIV_COMPLEX_PICTURE" + itemWhere + " order by ID", P("@id", itemId)).Rows)
            {
                ComplexItem item;
                // A picture row whose ITEMID matches no loaded complex is skipped without error.
                if (byId.TryGetValue(DBTool.ToInt(row["ITEMID"]), out item))
                {
                    item.pictures.Add(new FloorPicture
                    {
                        id = DBTool.ToInt(row["ID"]),
                        floor = DBTool.ToString(row["FLOOR"]),
                        title = DBTool.ToString(row["TITLE"]),
                        fileName = DBTool.ToString(row["FILENAME"]),
                        path = DBTool.ToString(row["PATH"]),
                        userName = DBTool.ToString(row["USERNAME"]),
                        uploadTime = DBTool.ToDateString(row["UPLOADTIME"])
                    });
                }
            }
            foreach (DataRow row in Query("select * from CIV_COMPLEX_FILE" + itemWhere + " order by ID", P("@id", itemId)).Rows)
            {
                ComplexItem item;
                // Attachments are matched to their complex the same way as pictures, and the ID
                // ordering keeps each list in ID order.
                if (byId.TryGetValue(DBTool.ToInt(row["ITEMID"]), out item))
                {
                    item.files.Add(new ComplexFile
                    {
                        id = DBTool.ToInt(row["ID"]),
                        type = DBTool.ToString(row["TYPE"]),
                        size = DBTool.ToString(row["SIZE"]),
                        fileName = DBTool.ToString(row["FILENAME"]),
                        path = DBTool.ToString(row["PATH"]),
                        userName = DBTool.ToString(row["USERNAME"]),
                        uploadTime = DBTool.ToDateString(row["UPLOADTIME"])
                    });
                }
            }
            return items;
        }

        /// <summary>
        /// 把上传的文件存到复合体的目录下；返回相对 CityTemp\方案名 的路径，复合体不存在或没有文件名时为空
        /// </summary>
        private static string SaveComplexUpload(int? itemId, string fileName, Stream stream)
        {
            // Returns null, which callers turn into a fault, when the id is unusable, the file
            // name is blank or no complex has that id; nothing is written to disk in these cases.
            if (itemId == null || string.IsNullOrWhiteSpace(fileName)
                || Query("select ID from CIV_COMPLEXITEM where ID=@id", P("@id", itemId)).Rows.Count == 0)
            {
                return null;
            }
            // Path.GetFileName drops any directory part of the client's file name, and the
            // 32-character GUID prefix keeps two uploads with the same name apart, so docs\F1.png
            // is stored as <guid>_F1.png.
            string name = Guid.NewGuid().ToString("N") + "_" + Path.GetFileName(fileName);
            SaveStream(stream, TempFolder(ComplexFolder + "\\" + itemId) + name);
            // The result uses forward slashes and is relative to CityTemp\<solution>, for example
            // ComplexItem/5/<guid>_F1.png. This is the value stored in PATH and sent back to the
            // client.
            return ComplexFolder + "/" + itemId + "/" + name;
        }

        private static void DeleteComplexUpload(string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                // Reverses SaveComplexUpload's result by prefixing CityTemp and the solution name
                // and turning the slashes back into backslashes. An empty path or a file that is
                // already gone is ignored.
                string file = AppHome.CityTemp + "\\" + AppConfigXml.SolutionName + "\\" + path.Replace('/', '\\');
                if (File.Exists(file))
                {
                    File.Delete(file);
                }
            }
        }

        public Message UploadFloorPicture(string id, string floor, string title, string fileName, string userName, Stream stream)
        {
            int? itemId = ToId(id);
            string path = SaveComplexUpload(itemId, fileName, stream);
            if (path == null)
            {
                return Fault("上传失败，复合体不存在或没有文件名");
            }
            // The file is already on disk when this row is inserted, and PATH receives the same
            // relative path that is returned to the client.
            int pictureId = Insert("insert into CIV_COMPLEX_PICTURE(ITEMID,FLOOR,TITLE,FILENAME,PATH,USERNAME,UPLOADTIME) values (@item,@floor,@title,@fileName,@path,@userName,@time)",
                P("@item", itemId), P("@floor", floor), P("@title", title), P("@fileName", fileName), P("@path", path), P("@userName", userName), P("@time", Now()));
            // The client receives the value returned by Insert as the picture id, together with
            // the relative path.
            return Success("上传成功", new { id = pictureId, path = path });
        }

        public bool DelFloorPicture(string id)
        {
            int? pictureId = ToId(id);
            // PATH is read before the row is deleted because it is needed afterwards to remove the
            // file.
            DataTable dt = Query("select PATH from CIV_COMPLEX_PICTURE where ID=@id", P("@id", pictureId));
            if (pictureId == null || dt.Rows.Count == 0)
            {
                return false;
            }
            // The row goes first, then the file; DeleteComplexUpload ignores a file that no longer
            // exists.
            Execute("delete from CIV_COMPLEX_PICTURE where ID=@id", P("@id", pictureId));
            DeleteComplexUpload(DBTool.ToString(dt.Rows[0]["PATH"]));
            return true;
        }

        public Message UploadComplexFile(string id, string type, string size, string userName, string fileName, Stream stream)
        {
            int? itemId = ToId(id);
            // Same flow as UploadFloorPicture. Type and size are stored as the caller gives them
            // and are not derived from the stream.
            string path = SaveComplexUpload(itemId, fileName, stream);
            if (path == null)
            {
                return Fault("上传失败，复合体不存在或没有文件名");
            }
            int fileId = Insert("insert into CIV_COMPLEX_FILE(ITEMID,TYPE,SIZE,FILENAME,PATH,USERNAME,UPLOADTIME) values (@item,@type,@size,@fileName,@path,@userName,@time)",
                P("@item", itemId), P("@type", type), P("@size", size), P("@fileName", fileName), P("@path", path), P("@userName", userName), P("@time", Now()));
            return Success("上传成功", new { id = fileId, path = path });
        }

        public bool DelComplexFile(string id)
        {
            int? fileId = ToId(id);
            // Mirrors DelFloorPicture for attachments: fetch PATH, delete the row, then delete the
            // file.
            DataTable dt = Query("select PATH from CIV_COMPLEX_FILE where ID=@id", P("@id", fileId));
            if (fileId == null || dt.Rows.Count == 0)
            {
                return false;
            }
            Execute("delete from CIV_COMPLEX_FILE where ID=@id", P("@id", fileId));
            DeleteComplexUpload(DBTool.ToString(dt.Rows[0]["PATH"]));
            return true;
        }
    }
}
