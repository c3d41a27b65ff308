/*
 * Serves files from FileCenter over a WCF web endpoint. A path from the URL wildcard or from a
 * parameter is normalised by ToFileName into a storage name with a leading backslash, and that
 * name is passed to FileCenter to fetch, add or delete the file. Downloads and previews go through
 * SendFile, which sets headers on the current WebOperationContext response and returns null with a
 * 404 when nothing is found. Upload and delete replies go through Json, which serialises a Status
 * object. The MongoDB listings load every GridFS entry through MongoFiles, then filter, sort, page
 * or group them in memory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using System.Web;
using CityServer.Lawer;
using MongoDB.Driver.GridFS;
using Newtonsoft.Json;

namespace CityServer.FileDownload
{
    /// <summary>
    /// 文件服务：上传、下载、预览、删除文件中心（FileCenter：MongoDB或本地目录）中的文件，按存储名
    /// （如\巡检\拍照\a.jpg，URL中为下载地址后的路径）；MongoDB中文件的列表与目录；文件管理（FILECONTENT）见FileManage.cs
    /// </summary>
    public partial class REST : IREST
    {
        /// <summary>
        /// Codes placed in Status replies: ParamError for bad request input, and FileError when
        /// storage cannot find, store or serve a file, or when MongoDB is not configured.
        /// </summary>
        private const string ParamError = "0001";
        private const string FileError = "0010";

        #region 下载与预览

        public Stream download(string isPreview, string rename)
        {
            string fileName = WildcardFileName();
            // A blank rename falls back to the last segment of the storage name. For example,
            // \巡检\拍照\a.jpg gives a.jpg.
            string downloadName = string.IsNullOrWhiteSpace(rename) ? Path.GetFileName(fileName) : rename;
            // The file is sent as an attachment unless isPreview is "true" or "1", in which case
            // it is sent inline.
            return SendFile(fileName, !IsTrue(isPreview), downloadName);
        }

        public Stream FileResult(string url)
        {
            // The url is normalised the same way as a wildcard path, so "a/b.jpg" and "\a\b.jpg"
            // both fetch \a\b.jpg.
            return SendFile(ToFileName(url), false, null);
        }

        public Stream preview()
        {
            return SendFile(WildcardFileName(), false, null);
        }

        /// <summary>
        /// 转换后的预览：文件本身是该类型时即为它，否则为文件中心里同名的该类型副本（如\a\b.docx的\a\b.pdf）
        /// </summary>
        public Stream previewWithPDF()
        {
            // ChangeExtension replaces only the last extension, so \a\b.docx asks for \a\b.pdf. An
            // empty wildcard name stays empty and ends in a 404.
            return SendFile(Path.ChangeExtension(WildcardFileName(), ".pdf"), false, null);
        }

        public Stream previewWithSWF()
        {
            return SendFile(Path.ChangeExtension(WildcardFileName(), ".swf"), false, null);
        }

        public Stream previewWithHtml()
        {
            string fileName = WildcardFileName();
            string ext = Path.GetExtension(fileName).ToLower();
            // .htm and .html names are served as they are. Any other extension, such as b.doc, is
            // mapped to b.html.
            return SendFile(ext == ".htm" || ext == ".html" ? fileName : Path.ChangeExtension(fileName, ".html"), false, null);
        }

        public Stream wavToMP3()
        {
            // No conversion happens here. The method fetches a stored .mp3 with the same name.
            return SendFile(Path.ChangeExtension(WildcardFileName(), ".mp3"), false, null);
        }

        /// <summary>
        /// 图片的缩略图（JPEG，长边不超过ThumbnailSize）；isDownload为true时作为附件下载
        /// </summary>
        public Stream thumbnail(string isDownload)
        {
            string fileName = WildcardFileName();
            // A missing name and a null fetch both end in a 404 before any image decoding starts.
            Stream source = string.IsNullOrEmpty(fileName) ? null : FileCenter.FetchFile(fileName);
            if (source == null)
            {
                return NotFound();
            }
            var output = new MemoryStream();
            try
            {
                // The fetched stream is disposed once decoding is done. The output stream stays
                // open because it is the response body.
                using (source)
                using (var image = System.Drawing.Image.FromStream(source))
                {
                    // The scale is capped at 1, so small images are never enlarged. For example,
                    // 800x600 gives 200/800 = 0.25 and a 200x150 result, while 150x100 keeps scale
                    // 1.
                    double scale = Math.Min(1.0, (double)ThumbnailSize / Math.Max(image.Width, image.Height));
                    // Truncation can reach zero for thin images: 4000x10 scales by 0.05 to
                    // 200x0.5, and Math.Max lifts the height to 1.
                    int width = Math.Max(1, (int)(image.Width * scale)), height = Math.Max(1, (int)(image.Height * scale));
                    using (var thumb = new System.Drawing.Bitmap(image, width, height))
                    {
                        thumb.Save(output, System.Drawing.Imaging.ImageFormat.Jpeg);
                    }
                }
            }
            catch (Exception)
            {
                // Any decode or resize failure, such as a non-image file, is answered with a 400
                // status and no body.
                WebOperationContext.Current.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.BadRequest;
                return null;
            }
            // Rewinds the stream so the response is read from the first JPEG byte.
            output.Position = 0;
            WebOperationContext.Current.OutgoingResponse.ContentType = "image/jpeg";
            if (IsTrue(isDownload))
            {
                // For example, a.png is offered as a_thumbnail.jpg.
                SetAttachment(Path.GetFileNameWithoutExtension(fileName) + "_thumbnail.jpg");
            }
            return output;
        }

        /// <summary>
        /// Largest width or height of a thumbnail, in pixels.
        /// </summary>
        private const int ThumbnailSize = 200;

        public string DownloadMongoFile(string fileFullName)
        {
            string fileName = ToFileName(fileFullName);
            // Empty names, and names for which HasParentSegment is true, return "" without
            // touching storage.
            if (string.IsNullOrEmpty(fileName) || FileCenter.HasParentSegment(fileName))
            {
                return "";
            }
            string localPath = FileCenter.GetFileAbsPathInSolution(fileName);
            FileCenter.TryReleaseFile(localPath, fileName);
            // The reply depends only on whether the local file exists after TryReleaseFile has
            // run. When it exists, the storage name is returned with forward slashes.
            return File.Exists(localPath) ? fileName.Replace('\\', '/') : "";
        }

        #endregion

        #region 删除与目录

        public Message deleteFile()
        {
            string fileName = WildcardFileName();
            if (string.IsNullOrEmpty(fileName) || FileCenter.HasParentSegment(fileName))
            {
                return Json(new Status(ParamError, "文件路径无效"));
            }
            // Existence is checked through FetchFile first, so a missing file gets a FileError
            // reply rather than reaching DeleteFile.
            if (FileCenter.FetchFile(fileName) == null)
            {
                return Json(new Status(FileError, "文件不存在"));
            }
            FileCenter.DeleteFile(fileName);
            return Json(new Status { info = fileName.Replace('\\', '/') });
        }

        /// <summary>
        /// 本地存储（上传目录与方案临时目录）中一个文件夹下的子文件夹与文件，存储名形式
        /// </summary>
        public OpenFolderResult openFolder()
        {
            // An empty wildcard gives "", so the top of each storage root is listed.
            string folder = WildcardFileName();
            var result = new OpenFolderResult();
            if (FileCenter.HasParentSegment(folder))
            {
                result.message = "文件夹路径无效";
                return result;
            }
            // The upload directory and the solution temp directory are both scanned. An entry
            // already added from the first root is not added again, so a name found in both
            // appears once.
            foreach (string root in new[] { FileCenter.GetFileAbsPathInBuffile(""), FileCenter.GetFileAbsPathInSolution("") })
            {
                string dir = root + folder;
                if (!Directory.Exists(dir))
                {
                    continue;
                }
                foreach (string sub in Directory.GetDirectories(dir))
                {
                    // Entries use the storage form. For example, folder \a and file b.jpg give
                    // \a\b.jpg, and the root folder "" gives \b.jpg.
                    string name = folder + "\\" + Path.GetFileName(sub);
                    if (!result.folders.Contains(name)) result.folders.Add(name);
                }
                foreach (string file in Directory.GetFiles(dir))
                {
                    string name = folder + "\\" + Path.GetFileName(file);
                    if (!result.files.Contains(name)) result.files.Add(name);
                }
                // success becomes true when the folder exists under at least one root, even if it
                // is empty.
                result.success = true;
            }
            if (!result.success)
            {
                result.message = "文件夹不存在";
            }
            return result;
        }

        public string ReloadUncConfig()
        {
            return MapNetworkDriveConfig.Reload();
        }

        #endregion

        #region 上传

        /// <summary>
        /// multipart/form-data的filedata部分存为uploadFile/后的路径（filePath给出时放在该文件夹下）；
        /// onlyFile为true时只存本地；returnFullUrl为true时回复下载的完整地址
        /// </summary>
        public Message uploadFile(string onlyFile, Stream stream, string filePath, string returnFullUrl)
        {
            string fileName = WildcardFileName();
            if (!string.IsNullOrWhiteSpace(filePath))
            {
                // ToFileName drops any trailing slash and the wildcard name starts with a
                // backslash, so the join has a single separator. For example, "docs/2" and \a.txt
                // give \docs\2\a.txt.
                fileName = ToFileName(filePath) + fileName;
            }
            if (string.IsNullOrEmpty(fileName))
            {
                return Json(new Status(ParamError, "文件路径为空"));
            }
            if (!FileCenter.WebAddFile(stream, fileName, IsTrue(onlyFile)))
            {
                return Json(new Status(FileError, "上传失败"));
            }
            // When returnFullUrl is true, the reply is the full download address from DownloadUrl.
            // Otherwise it is the storage name with forward slashes.
            return Json(new Status { info = IsTrue(returnFullUrl) ? DownloadUrl(fileName) : fileName.Replace('\\', '/') });
        }

        public Message upload(Stream stream)
        {
            // IsTrue(null) is false, so the file is stored with onlyFile off and the reply is the
            // plain storage name.
            return uploadFile(null, stream, null, null);
        }

        /// <summary>
        /// 知识库附件：上传的文件改名（GUID加原扩展名）存到upload路径下，回复新存储名与原文件名
        /// </summary>
        public Message uploadAndRenameFile(Stream stream)
        {
            string folder = WildcardFileName();
            HttpMultipartParser parser;
            try
            {
                // A parse failure is sent back as ParamError with the parser's exception message.
                parser = new HttpMultipartParser(stream, "filedata");
            }
            catch (Exception e)
            {
                return Json(new Status(ParamError, e.Message));
            }
            string original = Path.GetFileName(parser.Filename ?? "");
            // Only the client's extension is kept. For example, report.docx under folder \kb
            // becomes \kb\ followed by 32 hex digits and .docx.
            string fileName = folder + "\\" + Guid.NewGuid().ToString("N") + Path.GetExtension(original);
            string errMsg;
            if (!FileCenter.AddFile(parser.FileContents, fileName, false, out errMsg))
            {
                return Json(new Status(FileError, errMsg));
            }
            // info carries the new storage name and message carries the client's original file
            // name.
            return Json(new Status { info = fileName.Replace('\\', '/'), message = original });
        }

        /// <summary>
        /// 大文件：请求体即文件内容，按流存放，不读入内存
        /// </summary>
        public Message uploadBigFile(Stream stream)
        {
            string fileName = WildcardFileName();
            string errMsg;
            if (string.IsNullOrEmpty(fileName))
            {
                return Json(new Status(ParamError, "文件路径为空"));
            }
            // The request stream goes straight to AddFile without ReadAll, unlike uploadFileData.
            if (!FileCenter.AddFile(stream, fileName, false, out errMsg))
            {
                return Json(new Status(FileError, errMsg));
            }
            return Json(new Status { info = fileName.Replace('\\', '/') });
        }

        /// <summary>
        /// 手机上传：请求体即文件内容；encryption为base64时请求体是内容的Base64文本；
        /// digest给出时须与内容的MD5（十六进制）相符
        /// </summary>
        public Message MobileUploadFile(string path, string encryption, string digest, string onlyFile, Stream stream)
        {
            // The whole body is read first, because Base64 decoding and the MD5 check both need
            // every byte.
            byte[] content = ReadAll(stream);
            if (string.Equals(encryption, "base64", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    // The body bytes are read as ASCII text and then decoded. Text that is not
                    // Base64 is answered with ParamError.
                    content = Convert.FromBase64String(Encoding.ASCII.GetString(content));
                }
                catch (FormatException)
                {
                    return Json(new Status(ParamError, "文件内容不是Base64"));
                }
            }
            // A blank digest skips the check. Otherwise it is trimmed and compared, ignoring case,
            // with the 32-character hex MD5 of the decoded bytes.
            if (!string.IsNullOrWhiteSpace(digest) && !string.Equals(Md5(content), digest.Trim(), StringComparison.OrdinalIgnoreCase))
            {
                return Json(new Status(ParamError, "文件校验失败"));
            }
            string errMsg;
            // An empty body is passed as a null stream rather than an empty MemoryStream. path
            // goes to MobileAddFile as given, while the reply uses the normalised form.
            if (!FileCenter.MobileAddFile(content.Length == 0 ? null : new MemoryStream(content), path, IsTrue(onlyFile), out errMsg))
            {
                return Json(new Status(FileError, errMsg));
            }
            return Json(new Status { info = ToFileName(path).Replace('\\', '/') });
        }

        public Message WebAppUploadImg(WebAppImg imgs)
        {
            if (imgs == null)
            {
                return Json(new Status(ParamError, "图片为空"));
            }
            // FileCenter reports failure through a non-empty error text rather than a bool.
            string errMsg = FileCenter.WebAppUploadImg(imgs);
            if (!string.IsNullOrEmpty(errMsg))
            {
                return Json(new Status(FileError, errMsg));
            }
            return Json(new Status { info = ToFileName(imgs.path).Replace('\\', '/') });
        }

        public Message uploadFileData(string fileName, Stream stream)
        {
            string name = ToFileName(fileName);
            string errMsg;
            if (string.IsNullOrEmpty(name))
            {
                return Json(new Status(ParamError, "文件名为空"));
            }
            // The name comes from the parameter rather than the URL, and the body is buffered
            // fully into bytes before storing.
            if (!FileCenter.AddFile(ReadAll(stream), name, false, out errMsg))
            {
                return Json(new Status(FileError, errMsg));
            }
            return Json(new Status { info = name.Replace('\\', '/') });
        }

        /// <summary>
        /// 请求体的CSV文本（UTF-8）转为带BOM的UTF-16LE，Excel打开中文不乱码；作为附件回复
        /// </summary>
        public Message UTF16LECSV(Stream stream)
        {
            // A leading BOM character is trimmed, so only the UTF-16 preamble added next marks the
            // encoding and no second BOM appears in the text.
            string text = Encoding.UTF8.GetString(ReadAll(stream)).TrimStart('\uFEFF');
            byte[] bom = Encoding.Unicode.GetPreamble();
            // The two-byte little-endian preamble goes first, followed by the UTF-16LE text bytes.
            byte[] data = bom.Concat(Encoding.Unicode.GetBytes(text)).ToArray();
            SetAttachment("export.csv");
            return WebOperationContext.Current.CreateStreamResponse(new MemoryStream(data), "text/csv; charset=utf-16le");
        }

        #endregion

        #region MongoDB中的文件

        public Results<MongoFileInfo> FilesOverView(string timeFrom, string timeTo, string queryKey, string sortBy)
        {
            var result = new Results<MongoFileInfo>();
            List<MongoFileInfo> files;
            if (!MongoFiles(timeFrom, timeTo, result.say, out files))
            {
                return result;
            }
            if (!string.IsNullOrEmpty(queryKey))
            {
                // The match is a case-insensitive substring search on the file name only. Folder
                // names are not searched.
                files = files.Where(f => f.fileName.IndexOf(queryKey, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
            }
            // totalRcdNum counts the filtered list. No paging is applied here.
            result.getMe = Sort(files, sortBy);
            result.totalRcdNum = result.getMe.Count;
            return result;
        }

        public Results<MongoFileInfo> getFilesList(string timeFrom, string timeTo, string filesName, string folderFullName, string fileType, string fileSort, int pageNum, int pageSize)
        {
            var result = new Results<MongoFileInfo>();
            List<MongoFileInfo> files;
            if (!MongoFiles(timeFrom, timeTo, result.say, out files))
            {
                return result;
            }
            if (!string.IsNullOrEmpty(filesName))
            {
                files = files.Where(f => f.fileName.IndexOf(filesName, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
            }
            string folder = ToFileName(folderFullName);
            if (!string.IsNullOrEmpty(folder))
            {
                files = files.Where(f => InFolder(f.folderFullName, folder)).ToList();
            }
            if (!string.IsNullOrEmpty(fileType))
            {
                // Accepts lists such as "JPG, .png", which become jpg and png to match the
                // lowercase, dot-free fileType.
                var types = fileType.Split(',').Select(t => t.Trim().TrimStart('.').ToLower()).ToList();
                files = files.Where(f => types.Contains(f.fileType)).ToList();
            }
            files = Sort(files, fileSort);
            result.totalRcdNum = files.Count;
            result.currentPageIndex = pageNum;
            // pageNum is 1-based, and zero or negative values give the first page. For example,
            // pageNum 3 with pageSize 20 skips 40 entries. A pageSize of 0 or less returns every
            // entry, and totalRcdNum is always the count before paging.
            result.getMe = pageSize > 0 ? files.Skip(Math.Max(pageNum - 1, 0) * pageSize).Take(pageSize).ToList() : files;
            return result;
        }

        public Results<MongoFileFolders> GetFilesFolders(string timeFrom, string timeTo, string folderFullName)
        {
            var result = new Results<MongoFileFolders>();
            List<MongoFileInfo> files;
            if (MongoFiles(timeFrom, timeTo, result.say, out files))
            {
                // Lists only the folders one level below the given folder. A blank folderFullName
                // gives "", which means the root.
                result.getMe = Folders(files, ToFileName(folderFullName), false);
                result.totalRcdNum = result.getMe.Count;
            }
            return result;
        }

        public Results<MongoFileFolders> GetFilesFoldersTree(string timeFrom, string timeTo)
        {
            var result = new Results<MongoFileFolders>();
            List<MongoFileInfo> files;
            if (MongoFiles(timeFrom, timeTo, result.say, out files))
            {
                result.getMe = Folders(files, "", true);
                result.totalRcdNum = result.getMe.Count;
            }
            return result;
        }

        /// <summary>
        /// MongoDB中的文件全部下载到downDir（相对路径在方案临时目录下），保持存储名的目录结构
        /// </summary>
        public Status DownLoadMongoUpLoadFile(string downDir)
        {
            if (string.IsNullOrWhiteSpace(downDir) || FileCenter.HasParentSegment(downDir))
            {
                return new Status(ParamError, "下载目录无效");
            }
            if (!FileCenter.isMongoDB)
            {
                return new Status(FileError, "未配置MongoDB文件服务器");
            }
            // A rooted path is used as it is. A relative path is normalised under the solution
            // temp directory.
            string dir = Path.IsPathRooted(downDir) ? downDir : FileCenter.GetFileAbsPathInSolution(ToFileName(downDir));
            int count = 0;
            foreach (MongoGridFSFileInfo file in MongoDBHelper.Instance.FindAll())
            {
                string name = ToFileName(file.Name);
                // Entries for which HasParentSegment is true are skipped and not counted.
                if (FileCenter.HasParentSegment(name)) continue;
                FileCenter.TryReleaseFile(dir + name, name);
                count++;
            }
            // count includes every entry handed to TryReleaseFile, whatever that call achieved.
            return new Status { info = count.ToString() };
        }

        public Status MongoUploadBreakFiles()
        {
            string errMsg, statusCode;
            FileCenter.MongoUploadBreakFiles(out errMsg, out statusCode);
            return new Status(statusCode, errMsg);
        }

        private static bool MongoFiles(string timeFrom, string timeTo, Status say, out List<MongoFileInfo> files)
        {
            files = new List<MongoFileInfo>();
            DateTime from = DateTime.MinValue, to = DateTime.MaxValue;
            // A blank bound means unbounded, through MinValue or MaxValue. A bound that does not
            // parse fills say with ParamError and returns false.
            if ((!string.IsNullOrWhiteSpace(timeFrom) && !DateTime.TryParse(timeFrom, out from))
                || (!string.IsNullOrWhiteSpace(timeTo) && !DateTime.TryParse(timeTo, out to)))
            {
                say.statusCode = ParamError;
                say.errMsg = "时间格式无效";
                return false;
            }
            if (!FileCenter.isMongoDB)
            {
                say.statusCode = FileError;
                say.errMsg = "未配置MongoDB文件服务器";
                return false;
            }
            foreach (MongoGridFSFileInfo file in MongoDBHelper.Instance.FindAll())
            {
                // Upload times are converted to local time before the inclusive range check and
                // before formatting.
                DateTime uploaded = file.UploadDate.ToLocalTime();
                if (uploaded < from || uploaded > to) continue;
                string name = ToFileName(file.Name);
                // For example, \x\y\a.jpg gives folder \x\y and name a.jpg, while \a.jpg gives
                // folder "".
                int slash = name.LastIndexOf('\\');
                files.Add(new MongoFileInfo
                {
                    id = file.Id.ToString(),
                    fileName = name.Substring(slash + 1),
                    fileFullName = name,
                    folderFullName = name.Substring(0, slash),
                    fileType = Path.GetExtension(name).TrimStart('.').ToLower(),
                    length = file.Length,
                    uploadDate = uploaded.ToString("yyyy-MM-dd HH:mm:ss")
                });
            }
            return true;
        }

        /// <summary>
        /// 排序：name、size或time（默认），后加desc为降序，如"size desc"
        /// </summary>
        private static List<MongoFileInfo> Sort(List<MongoFileInfo> files, string sortBy)
        {
            // For example, "Size DESC" gives parts size and desc.
            string[] parts = (sortBy ?? "").Trim().ToLower().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            bool desc = parts.Length > 1 && parts[1] == "desc";
            Func<MongoFileInfo, object> key;
            switch (parts.Length > 0 ? parts[0] : "")
            {
                case "name": key = f => f.fileName; break;
                case "size": key = f => f.length; break;
                // Time is the key for "time" and for unknown words. An empty sortBy forces newest
                // first. The fixed "yyyy-MM-dd HH:mm:ss" text sorts in the same order as the times
                // it represents.
                default: key = f => f.uploadDate; desc = parts.Length == 0 || desc; break;
            }
            return (desc ? files.OrderByDescending(key) : files.OrderBy(key)).ToList();
        }

        private static bool InFolder(string fileFolder, string folder)
        {
            // The backslash in the prefix check keeps \a from matching \ab. An empty folder
            // matches every entry, because each non-root folder starts with a backslash.
            return string.Equals(fileFolder, folder, StringComparison.OrdinalIgnoreCase)
                || fileFolder.StartsWith(folder + "\\", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// parent下一级的文件夹（文件数与大小含其下各级）；tree为true时带各级子文件夹
        /// </summary>
        private static List<MongoFileFolders> Folders(List<MongoFileInfo> files, string parent, bool tree)
        {
            var folders = new List<MongoFileFolders>();
            // The length test drops files that sit directly in parent. For parent \a and folder
            // \a\b\c, the text after "\a\" is b\c, so the group key is b. Grouping ignores case.
            foreach (var group in files.Where(f => f.folderFullName.Length > parent.Length && InFolder(f.folderFullName, parent))
                .GroupBy(f => f.folderFullName.Substring(parent.Length + 1).Split('\\')[0], StringComparer.OrdinalIgnoreCase))
            {
                var folder = new MongoFileFolders
                {
                    folderName = group.Key,
                    folderFullName = parent + "\\" + group.Key,
                    fileCount = group.Count(),
                    length = group.Sum(f => f.length)
                };
                // Each level recurses on its own group's files only. The counts and sizes above
                // already include all deeper files.
                if (tree)
                {
                    folder.children = Folders(group.ToList(), folder.folderFullName, true);
                }
                folders.Add(folder);
            }
            return folders.OrderBy(f => f.folderName).ToList();
        }

        #endregion

        #region 公共

        /// <summary>
        /// URL中操作名后的路径（/*部分）作为存储名：\a\b.jpg
        /// </summary>
        private static string WildcardFileName()
        {
            UriTemplateMatch match = WebOperationContext.Current.IncomingRequest.UriTemplateMatch;
            // Without a template match or wildcard segments, the name is "" and callers treat it
            // as missing or root.
            if (match == null || match.WildcardPathSegments.Count == 0)
            {
                return "";
            }
            // Each segment is unescaped on its own and then normalised. For example, 巡检, 拍照 and
            // a%20b.jpg give \巡检\拍照\a b.jpg.
            return ToFileName(string.Join("\\", match.WildcardPathSegments.Select(s => Uri.UnescapeDataString(s))));
        }

        /// <summary>
        /// 路径统一为以\开头、以\分隔、不以\结尾的存储名；空为""
        /// </summary>
        private static string ToFileName(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return "";
            }
            // Empty segments are dropped, so "/a//b/" gives \a\b and "///" gives "".
            string[] segments = path.Replace('/', '\\').Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            return segments.Length == 0 ? "" : "\\" + string.Join("\\", segments);
        }

        private static Stream SendFile(string fileName, bool attachment, string downloadName)
        {
            Stream stream = string.IsNullOrEmpty(fileName) ? null : FileCenter.FetchFile(fileName);
            if (stream == null)
            {
                return NotFound();
            }
            // The MIME type comes from the extension alone through FileContentType.
            WebOperationContext.Current.OutgoingResponse.ContentType = FileContentType.GetMimeType(Path.GetExtension(fileName));
            if (attachment)
            {
                SetAttachment(downloadName);
            }
            return stream;
        }

        private static Stream NotFound()
        {
            // Callers return this null as the body, so the client receives a 404 with nothing in
            // it.
            WebOperationContext.Current.OutgoingResponse.SetStatusAsNotFound();
            return null;
        }

        private static void SetAttachment(string fileName)
        {
            // The name is URL-path-encoded so spaces and non-ASCII characters fit in the header,
            // for example a space becomes %20.
            WebOperationContext.Current.OutgoingResponse.Headers["Content-Disposition"] = "attachment; filename=" + HttpUtility.UrlPathEncode(fileName);
        }

        private static string DownloadUrl(string fileName)
        {
            Uri baseUri = WebOperationContext.Current.IncomingRequest.UriTemplateMatch.BaseUri;
            // For example, a base of .../svc/ and \a\b.jpg give .../svc/download/a/b.jpg.
            return baseUri.ToString().TrimEnd('/') + "/download" + fileName.Replace('\\', '/');
        }

        private static bool IsTrue(string value)
        {
            // Accepts "true" in any case, or "1". null, "" and "yes" are false.
            return string.Equals(value, "true", StringComparison.OrdinalIgnoreCase) || value == "1";
        }

        private static byte[] ReadAll(Stream stream)
        {
            using (var memory = new MemoryStream())
            {
                // A null stream gives an empty array, which MobileUploadFile then passes on as a
                // null stream.
                if (stream != null) stream.CopyTo(memory);
                return memory.ToArray();
            }
        }

        private static string Md5(byte[] content)
        {
            using (var md5 = MD5.Create())
            {
                // BitConverter gives uppercase pairs such as "AB-CD". Removing the dashes leaves
                // 32 hex characters.
                return BitConverter.ToString(md5.ComputeHash(content)).Replace("-", "");
            }
        }

        private static Message Json(object value)
        {
            // The object is serialised with Json.NET and returned as UTF-8 JSON text.
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(value), "application/json; charset=utf-8");
        }

        #endregion
    }
}
