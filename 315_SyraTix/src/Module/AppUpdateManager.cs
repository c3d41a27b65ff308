/*
 * Answers mobile update queries from files on disk. It finds the newest app package and reports
 * its relative name, write time and version. It also reports write times of offline map zips,
 * lists downloadable map zips from a role's map configuration, and streams packages back.
 * AppModifyTime calls getApkNameAndTime to pick the package, then reads the version through
 * getIpaVersionName or getApkVersionName, which run an external tool built by CreateProcess. Map
 * listings join ConfigManager layer entries with zip files in BufFilePath's Mobile\Map folder, and
 * every method is static with no state kept between calls.
 */
using ICSharpCode.SharpZipLib.Zip;
using CityServer.Lawer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Robot;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Peldavia.MapGISCitySvr.Lawer.Base;
using SyraTix.Entity;

namespace SyraTix.Module
{
    public class AppUpdateManager
    {
        /// <summary>
        /// When a package is found and version is non-blank, ResultMessage becomes
        /// "name,time,version" for iOS or "name,time,version,sizeK" for Android; otherwise the bare
        /// lookup result comes back. The version argument only gates these extra fields and is
        /// never compared. Android first searches the app's subfolder of Mobile/APK and then falls
        /// back to the service Conf folder with no app subfolder; iOS has no fallback.
        /// </summary>
        public static ResultData<string> AppModifyTime(string client, string appName, string version)
        {
            string filePath = "";
            string filePath2 = "";
            string ext = "";
            if (string.Equals(client, "ios"))
            {
                filePath = EnvironmentTool.BufFilePath + "/Mobile/IOS/";
                ext = ".ipa";
            }
            else
            {
                filePath = EnvironmentTool.BufFilePath + "/Mobile/APK/";
                filePath2 = EnvironmentTool.ServicesPath + "/Peldavia_MapGISCitySvr_Mobile/Conf/";
                ext = ".apk";
            }
            // tempPath records which folder produced the hit, because the name returned by the
            // lookup is relative to that folder.
            string tempPath = filePath;
            ResultData<string> info = getApkNameAndTime(tempPath, appName, ext);
            if (info.ResultCode < 0 && !string.IsNullOrEmpty(filePath2))
            {
                tempPath = filePath2;
                info = getApkNameAndTime(tempPath, string.Empty, ext);
            }
            if (info.ResultCode > 0 && !string.IsNullOrWhiteSpace(info.ResultMessage) && !string.IsNullOrWhiteSpace(version))
            {
                // The lookup returns "relativeName,time", so the first field is the package path
                // relative to tempPath. Joining the two rebuilds the full path, and this relies on
                // a case-insensitive file system because the name comes back upper-cased.
                string ipaName = info.ResultMessage.Split(',')[0];
                string serverVersion;
                if (string.Equals(client, "ios"))
                {
                    serverVersion = getIpaVersionName(tempPath + ipaName);
                    // When the plist cannot be read, a fixed default version is reported instead
                    // of an empty field.
                    if (string.IsNullOrWhiteSpace(serverVersion))
                    {
                        //计算的时候应该是根据windows平台的版本号大小来计算的，如3.8.0100,3.8.0200
                        serverVersion = "3.8.0101";
                    }
                }
                else
                {
                    string apkFileName = tempPath + ipaName;
                    serverVersion = getApkVersionName(apkFileName);
                    FileInfo file = new FileInfo(apkFileName);
                    // Size is given in whole kilobytes, truncated: a 1,536-byte file gives 1 and a
                    // 5,242,880-byte file gives 5120.
                    long apkFileSizeInK = (long)(file.Length / 1024.0);
                    serverVersion = serverVersion + "," + apkFileSizeInK;//输出大小
                }
                //请确保返回的时候数据都按原始数据，字母长度有影响。
                if (!string.IsNullOrWhiteSpace(serverVersion))
                {
                    // If no APK version was read, serverVersion is still ",5120", so the message
                    // gets an empty field, e.g. "name,time,,5120".
                    info.ResultMessage = info.ResultMessage + "," + serverVersion;
                }

            }
            return info;
        }

        /// <summary>
        /// Extracts CFBundleShortVersionString from the app's Info.plist. The first matching zip
        /// entry is streamed to a temp file beside the .ipa, plutil rewrites it as JSON, and the
        /// key is read. Returns empty for a non-.ipa name, when no entry matches, or when anything
        /// inside the extraction throws.
        /// </summary>
        private static string getIpaVersionName(string ipaFileName)
        {
            string verName = string.Empty;
            string strLowExt = Path.GetExtension(ipaFileName);
            if (!strLowExt.Equals(".ipa", StringComparison.OrdinalIgnoreCase))
            {
                return verName;
            }

            using (ZipInputStream zipStream = new ZipInputStream(File.OpenRead(ipaFileName)))
            {
                ZipEntry entry;
                while ((entry = zipStream.GetNextEntry()) != null)
                {
                    // IndexOf must be above 0, so the match has to sit inside a folder such as
                    // Payload/X.app/; an entry ending in .appex/Info.plist does not match.
                    if (entry.Name.IndexOf(".app/Info.plist") <= 0)
                    {
                        continue;
                    }

                    try
                    {
                        //读取info.plist文件
                        string dirn = Path.GetDirectoryName(ipaFileName);
                        // The temp file always has this same name in the package's folder, and
                        // File.Create overwrites any earlier copy.
                        string strTempFile = dirn + @"\Info.plist";

                        //设置压缩文件信息解压至临时文件
                        using (FileStream streamWriter = File.Create(strTempFile))
                        {
                            int size = 0;
                            byte[] data = new byte[2048];

                            // ZipInputStream.Read returns only the current entry's bytes, so this
                            // loop copies just Info.plist.
                            while ((size = zipStream.Read(data, 0, data.Length)) > 0)
                            {
                                streamWriter.Write(data, 0, size);
                            }
                        }

                        //解析内容，找出version属性，然后删除临时文件
                        //拷贝plutil.exe到目录中,把文件读为json格式
                        string binPath = EnvironmentTool.RootPath + @"\CityInterface\bin\plutil\plutil.exe";
                        // plutil is given no output path, so it is expected to rewrite the temp
                        // file in place; the reader below opens that same path as JSON.
                        string arguments = "-convert json \"" + strTempFile + "\"";
                        using (Process process = CreateProcess(binPath, arguments))
                        {
                            process.Start();
                            // The JSON read must not start until plutil has finished writing,
                            // hence the wait.
                            process.WaitForExit();
                            process.Close();
                        }

                        using (StreamReader file = File.OpenText(strTempFile))
                        using (JsonTextReader reader = new JsonTextReader(file))
                        {
                            JObject o = (JObject)JToken.ReadFrom(reader);
                            JToken version = o["CFBundleShortVersionString"];
                            // If the key is absent, version is null and ToString throws; the catch
                            // below logs it and verName stays empty.
                            verName = version.ToString();
                        }

                        File.Delete(strTempFile);

                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(ex.ToString());
                    }
                    // The break sits outside the try, so only the first matching entry is tried,
                    // even when its read fails.
                    break;
                }
            }
            return verName;
        }

        /// <summary>
        /// Builds a hidden process with all three standard streams redirected but does not start
        /// it; callers start, wait for and close it themselves.
        /// </summary>
        private static Process CreateProcess(string fileName, string arguments)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(fileName, arguments);
            startInfo.UseShellExecute = false;
            startInfo.ErrorDialog = false;
            startInfo.CreateNoWindow = true;
            startInfo.RedirectStandardError = true;
            startInfo.RedirectStandardInput = true;
            startInfo.RedirectStandardOutput = true;

            Process process = new Process();
            process.EnableRaisingEvents = true;
            process.StartInfo = startInfo;
            return process;
        }

        /// <summary>
        /// Runs aapt "dump badging" on the package and scans its standard output line by line for
        /// versionName=', returning the text up to the next quote. Returns empty if aapt cannot
        /// start, no line matches, or anything throws.
        /// </summary>
        private static string getApkVersionName(string apkFileName)
        {
            string verName = string.Empty;

            try
            {
                //命令示例
                //aapt.exe dump badging 应用中心.apk
                //结果示例
                //package: name='...' versionCode='1' versionName='1.0.0' platformBuildVersionName=''

                string binPath = EnvironmentTool.RootPath + "\\CityInterface\\bin\\aapt.exe";

                string arguments = "dump badging \"" + apkFileName + "\"";
                Process process = CreateProcess(binPath, arguments);
                try
                {
                    process.Start();
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("Failed to start process " + binPath + " with arguments '" + arguments + "'");
                    Trace.WriteLine(ex.ToString());
                    return string.Empty;
                }
                StreamReader reader = process.StandardOutput;//截取输出流  
                string lookFor = "versionName='";
                while (!reader.EndOfStream)
                {
                    string line = reader.ReadLine();
                    if (line.Contains(lookFor))
                    {
                        int name = line.IndexOf(lookFor);
                        // Trace with the sample line above: after cutting past versionName=' the
                        // line begins 1.0.0' and the next quote ends the value at 1.0.0.
                        line = line.Substring(name + lookFor.Length);
                        int end = line.IndexOf("'");
                        verName = line.Substring(0, end);
                        break;
                    }
                }
                process.StandardOutput.Close();
                process.WaitForExit();
                process.Close();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
            return verName;
        }

        /// <summary>
        /// Finds the newest file with extension ext under dir, or under dir/appName when that
        /// folder exists. On success returns 200 with "relativeName,yyyy-MM-dd HH:mm:ss"; every
        /// miss returns -404 with a message naming the step that failed.
        /// </summary>
        private static ResultData<string> getApkNameAndTime(string dir, string appName, string ext)
        {
            ResultData<string> result = new ResultData<string>();
            result.ResultCode = -404;
            result.ResultMessage = "未查询到" + ext + "文件";
            string path = dir;
            if (!string.IsNullOrWhiteSpace(appName))
            {
                path = path + "/" + appName;
            }
            DirectoryInfo root = new DirectoryInfo(path);
            // A missing appName subfolder falls back to its parent, which is dir itself.
            if (!root.Exists)
            {
                root = root.Parent;
            }

            if (!root.Exists)
            {
                result.ResultMessage = "目录不存在";
                return result;
            }
            // isApk is always true when ext is .apk, so this check only constrains iOS, whose
            // folder path must contain IOS.
            bool isApk = root.FullName.ToUpper().Contains("APK") || string.Equals(ext, ".apk", StringComparison.OrdinalIgnoreCase);
            bool isIos = root.FullName.ToUpper().Contains("IOS");
            if (!isApk && !isIos)
            {
                result.ResultMessage = "APK/IOS目录不存在";
                return result;
            }

            FileInfo[] files = root.GetFiles("*" + ext);
            // allInOne means the chosen folder's path contains appName; only then, and only with
            // no files found, does the search widen to the parent folder.
            bool allInOne = !string.IsNullOrWhiteSpace(appName) && root.FullName.ToUpper().Contains(appName.ToUpper());
            //一站式部署兼容单目录的情况(原来把APK直接放在根目录下的，没有把apk文件copy到appName的目录下)
            if (files.Length == 0 & allInOne)
            {
                files = root.Parent.GetFiles("*" + ext);
            }

            if (files.Length == 0)
            {
                //这里没有 throw异常
                result.ResultMessage = "文件不存在";
                return result;
            }

            //需考虑以下情况：
            //i)同时有两个及以上版本的ios的配置与两个及以上apk文件 √
            //i)同时有两个及以上版本的ios的配置与两个及以上apk文件 √
            DateTime max = new DateTime();
            string nowFile = null;
            // max starts at DateTime.MinValue, so the first file always wins. Later files replace
            // it only when strictly newer, so on equal times the earlier file in GetFiles order is
            // kept.
            for (int i = 0; i < files.Length; i++)
            {
                FileInfo info = files[i];
                // A three-letter pattern such as *.apk can also match longer extensions on
                // Windows, so names are re-checked here; EndsWith is case-sensitive, so X.APK is
                // skipped.
                if (!info.Name.EndsWith(ext)) continue;

                if (max < info.LastWriteTime)
                {
                    max = info.LastWriteTime;
                    string path2 = info.FullName.ToUpper();
                    int start = -1;
                    // The name is reported relative to the IOS or APK folder, and start + 4 skips
                    // the three letters and the separator after them. Example:
                    // ...\MOBILE\APK\APPX\A.APK gives APPX\A.APK.
                    if (path2.Contains("IOS"))
                    {
                        start = path2.IndexOf("IOS");
                    }
                    else
                    {
                        start = path2.IndexOf("APK");
                    }
                    // The index must fall inside the directory part. When APK appears only in the
                    // file's own extension, as in the Conf fallback folder, the bare file name is
                    // used instead.
                    if (start != -1 && start < info.DirectoryName.Length)
                    {
                        nowFile = path2.Substring(start + 4);
                    }
                    else
                    {
                        nowFile = info.Name;
                    }
                }

            }
            if (nowFile!=null)
            {
                result.ResultCode = 200;
                // The timestamp is the chosen file's local LastWriteTime in a fixed 24-hour
                // format.
                result.ResultMessage = nowFile + "," + max.ToString("yyyy-MM-dd HH:mm:ss");
            }
           
            return result;
        }

        /// <summary>
        /// 获得地图更新时间（动态，切片图层最新版本发布时间）
        /// </summary>
        /// <param name="dynamicName"></param>
        /// <param name="tileName"></param>
        /// <returns></returns>
        public static ResultData<string> MapModifyTime(string dynamicName, string tileName)
        {
            // Reports the write times of dynamicName.zip and tileName.zip in Mobile\Map as two
            // DataList entries, dynamic first. A missing zip gets the fixed sentinel timestamp set
            // below, and the code is 200 whenever the folder holds any file.
            ResultData<string> result = new ResultData<string>();
            result.ResultCode = -404;
            result.ResultMessage = "未查询数据";

            // No separator is added here, so this relies on BufFilePath ending with one.
            string filePath = EnvironmentTool.BufFilePath + "Mobile\\Map";
            DirectoryInfo info = new DirectoryInfo(filePath);
            if (!info.Exists)
            {
                // A missing folder is created on the spot, and the call still reports -404 with
                // the no-files message.
                info.Create();
                result.ResultMessage = "更新目录下无文件";
                return result;
            }
            string d = "";
            string t = "";
            FileInfo[] files = info.GetFiles();
            if (files.Length == 0)
            {
                result.ResultMessage = "更新目录下无文件";
                return result;
            }
            for (int i = 0; i < files.Length; i++)
            {
                FileInfo f = files[i];
                if (f.Name.Equals(dynamicName + ".zip"))
                {
                    d = f.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss");
                }
                else if (f.Name.Equals(tileName + ".zip"))
                {
                    t = f.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss");
                }
                // Scanning stops as soon as both times are found.
                if (d.Trim().Length != 0 && t.Trim().Length != 0)
                {
                    break;
                }

            }
            if (d.Trim().Length == 0)
            {
                d = "1900-01-01 00:00:00";
            }
            if (t.Trim().Length == 0)
            {
                t = "1900-01-01 00:00:00";
            }
            result.ResultCode = 200;
            result.ResultMessage = "查询成功";
            result.DataList.Add(d);
            result.DataList.Add(t);

            return result;
        }

        /// <summary>
        /// Returns the write time of one map file. For types tiled and dynamic it reads the
        /// server's Servers\&lt;name&gt;.xml under the configuration folder; otherwise it reads
        /// Mobile\Map\&lt;name&gt; as given, so mapFileName must carry its extension there. A
        /// missing file is thrown and turned into -404 with that message.
        /// </summary>
        public static ResultData<string> GetMapTime(string mapFileName, string type)
        {
            ResultData<string> result = new ResultData<string>();
            try
            {
                //对于动态和切片的服务使用ArcGIS发布，现在config的配置只有缓存图的更新时间，需要使用发布路径的发布文件更新时间
                string filePath = EnvironmentTool.BufFilePath + "Mobile\\Map\\" + mapFileName;
                if (!string.IsNullOrEmpty(type) && (type == "tiled" || type == "dynamic"))
                {
                    filePath = EnvironmentTool.ConfCenterCityInterface + "Servers\\" + mapFileName + ".xml";
                }
                if (!File.Exists(filePath)) throw new Exception("服务对应的发布文件不存在");
                FileInfo info = new FileInfo(filePath);
                result.ResultCode = 200;
                result.ResultMessage = "查询成功";
                result.DataList.Add(info.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            catch (Exception ex)
            {
                result.ResultCode = -404;
                result.ResultMessage = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// Serves a package by name, trying the Mobile/APK folder before the service Conf folder.
        /// Each candidate must resolve inside its own folder, so a name such as ..\x is refused.
        /// The whole file is read into memory, and null means neither folder has it.
        /// </summary>
        public static Stream DownloadApk(string FileName)
        {
            //注意由于使用ipa文件不同版本命名不一样（可能带有中文）
            string path = EnvironmentTool.BufFilePath + "/Mobile/APK/" + FileName;
            string path2 = EnvironmentTool.ServicesPath + "/Peldavia_MapGISCitySvr_Mobile/Conf/" + FileName;
            if (IsInsideFolder(EnvironmentTool.BufFilePath + "/Mobile/APK/", path) && File.Exists(path))
            {
                return new MemoryStream(File.ReadAllBytes(path));
            }
            else if (IsInsideFolder(EnvironmentTool.ServicesPath + "/Peldavia_MapGISCitySvr_Mobile/Conf/", path2) && File.Exists(path2))
            {
                return new MemoryStream(File.ReadAllBytes(path2));
            }

            return null;
        }

        /// <summary>
        /// Resolves both paths and compares them as a case-insensitive prefix, and any path
        /// exception counts as outside. The base keeps its trailing slash, so a sibling folder such
        /// as APK2 does not pass as APK.
        /// </summary>
        private static bool IsInsideFolder(string baseDir, string fullPath)
        {
            try
            {
                string root = Path.GetFullPath(baseDir);
                return Path.GetFullPath(fullPath).StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Wraps GetDownloadMapInfos in a result with code 200 whether or not any zip was found;
        /// only the message tells the two cases apart. Any exception gives -200.
        /// </summary>
        public static ResultData<DownloadInfo> GetMobileDownloadInfos(string mapRol)
        {
            ResultData<DownloadInfo> results = new ResultData<DownloadInfo>();

            try
            {
                results.DataList.AddRange(GetDownloadMapInfos(mapRol));

                if (results.DataList.Count == 0)
                {
                    results.ResultMessage = "未配置文件！";
                }
                else
                {
                    results.ResultMessage = "获取配置文件成功！";
                }
                results.ResultCode = 200;
            }
            catch
            {
                results.ResultMessage = "查询出错！";
                results.ResultCode = -200;
            }

            return results;
        }

        /// <summary>
        /// Works like GetDownloadMapInfos but keeps only layers whose Name equals fileName
        /// (case-sensitive) and reports through ResultData. The early exits for a missing folder,
        /// missing config or no layers all return 200 with a message and an empty list.
        /// </summary>
        internal static ResultData<DownloadInfo> GetMapInfo(string mapRole, string fileName)
        {
            ResultData<DownloadInfo> results = new ResultData<DownloadInfo>();

            try
            {
                string path = EnvironmentTool.BufFilePath + "Mobile\\Map";

                DirectoryInfo root = new DirectoryInfo(path);
                if (!root.Exists)
                {
                    root.Create();
                    results.ResultMessage = "服务器上不存在该文件的副本";
                    results.ResultCode = 200;
                    return results;
                }




                // Only the first MapConfig returned for the role is used, and its Layers decide
                // what can be downloaded.
                ResultData<MapConfig> r = ConfigManager.GetMapConfig(mapRole, "");
                if (r == null || r.ResultCode < 0 || r.DataList.Count == 0)
                {
                    results.ResultMessage = r.ResultMessage;
                    results.ResultCode = 200;
                    return results;
                }

                MapConfig info = r.DataList[0];
                List<LayerConfig> layers = info.Layers;

                if (layers == null || layers.Count == 0)
                {
                    results.ResultMessage = "权限不够或服务器未配置地图数据";
                    results.ResultCode = 200;
                    return results;
                }

                foreach (LayerConfig f in layers)
                {
                    if (!fileName.Equals(f.Name)) continue;

                    DownloadInfo da = new DownloadInfo();
                    da.Uri = "Map/" + f.Name + ".zip";
                    da.Title = f.Name;
                    da.Type = f.Type;
                    da.Description = f.Label;

                    string filePath = path + "\\" + f.Name + ".zip";
                    // A layer whose zip is not on disk is skipped, so the result can be shorter
                    // than the layer list.
                    if (!File.Exists(filePath))
                    {
                        continue;
                    }

                    FileInfo info2 = new FileInfo(filePath);
                    da.FileName = info2.Name;
                    da.TotalBytes = info2.Length;
                    DateTime time = info2.LastWriteTime;
                    // LastMod is the milliseconds from the Unix epoch plus eight hours to the
                    // file's local write time, truncated to a long; a file written one second
                    // after that reference gives 1000.
                    DateTime sTime = new DateTime(1970, 1, 1, 8, 0, 0);
                    TimeSpan time2 = time - sTime;

                    da.LastMod = (long)time2.TotalMilliseconds;
                    results.DataList.Add(da);
                }
                results.Success();
            }
            catch (Exception ex)
            {
                results.Exception(ex);
            }
            return results;
        }

        /// <summary>
        /// Lists every layer of the role's first map config that has a matching &lt;Name&gt;.zip in
        /// Mobile\Map, with its relative Uri, size and LastMod. A missing folder is created, and
        /// that case, a missing config or an empty layer list all yield an empty list.
        /// </summary>
        public static List<DownloadInfo> GetDownloadMapInfos(string mapRole)
        {
            List<DownloadInfo> dlist = new List<DownloadInfo>();
            string path = EnvironmentTool.BufFilePath + "Mobile\\Map";

            DirectoryInfo root = new DirectoryInfo(path);
            if (!root.Exists)
            {
                root.Create();
                return dlist;
            }

            ResultData<MapConfig> r = ConfigManager.GetMapConfig(mapRole, "");
            if (r == null || r.ResultCode < 0 || r.DataList.Count == 0)
            {
                return dlist;
            }
            MapConfig info = r.DataList[0];
            List<LayerConfig> layers = info.Layers;

            if (layers == null || layers.Count == 0) return dlist;

            foreach (LayerConfig f in layers)
            {
                DownloadInfo da = new DownloadInfo();
                da.Uri = "Map/" + f.Name + ".zip";
                da.Title = f.Name;
                da.Type = f.Type;
                da.Description = f.Label;
                string filePath = path + "\\" + f.Name + ".zip";
                if (!File.Exists(filePath))
                {
                    continue;
                }

                FileInfo info2 = new FileInfo(filePath);
                da.FileName = info2.Name;
                da.TotalBytes = info2.Length;
                DateTime time = info2.LastWriteTime;
                DateTime sTime = new DateTime(1970, 1, 1, 8, 0, 0);
                TimeSpan time2 = time - sTime;

                da.LastMod = (long)time2.TotalMilliseconds;
                dlist.Add(da);
            }

            return dlist;
        }
    }
}
