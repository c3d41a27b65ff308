/*
 * Serves a patrol REST interface: each query endpoint passes its arguments to ProjectManageOper
 * and wraps the returned rows and status in a Res envelope. Hotline reports are passed to
 * HotlineOper. T_TableValue turns a field value into a TableValue; for file-type fields it reads
 * the value as a comma list of remote files. For each file it builds a unique local path, starts a
 * background thread that downloads the file to that path, and stores the local paths in place of
 * the original references. The paths are returned at once, without waiting for the downloads to
 * finish.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using Peldavia.MapGISCitySvr.Lawer;
using CityServer.Lawer;
using CityWorkFlow.Module;
using System.Threading;
using System.Net;

using PatrolInterface.Model;
using TelnoDex;
using PatrolInterface.DAL;
using CityServer.LogManager;




namespace PatrolInterface
{
    /// <summary>
    /// Pairs a field name and value with a FieldType. Only non-text types trigger the file handling
    /// in T_TV2TableValue.
    /// </summary>
    public class T_TableValue
    {
        public string FieldName;
        public string FieldValue;
        /// <summary>
        /// The text default makes T_TV2TableValue copy the value unchanged.
        /// </summary>
        public FieldType FieldType = FieldType.text;

        /// <summary>
        /// These static values are read once from the data dictionary when the type is first used.
        /// NetFilePre is prefixed to every download URL, and a non-blank FileDownOurUrl selects the
        /// remote download route over the direct one.
        /// </summary>
        static String NetFilePre = WorkFlowSupport.getDataDictValue("NetFilePre");
        static String FileDownOurUrl = WorkFlowSupport.getDataDictValue("FileDownOurUrl");
        public T_TableValue()
        {
            FieldName = "";
            FieldValue = "";
            this.FieldType = FieldType.text;
        }

        public T_TableValue(string fieldName, string fieldValue)
        {
            FieldName = fieldName;
            FieldValue = fieldValue;
            this.FieldType = FieldType.text;
        }

        public T_TableValue(string fieldName, string fieldValue, FieldType FieldType)
        {
            FieldName = fieldName;
            FieldValue = fieldValue;
            this.FieldType = FieldType;
        }


        public TableValue T_TV2TableValue(string userName, string eventName, string tableName)
        {
            TableValue tv = new TableValue();
            tv.FieldName = FieldName;

            if (this.FieldType == FieldType.text)
            {
                tv.FieldValue = FieldValue;
            }
            else
            {
                string fieldValue = this.FieldValue;
                // A blank value yields an empty FieldValue, and no downloads start.
                if (string.IsNullOrWhiteSpace(fieldValue))
                {
                    tv.FieldValue = "";
                    return tv;
                }
                List<string> fileNames = new List<string>();
                // Each comma-separated entry is handled on its own. Splitting again on every pass
                // gives the same array each time.
                for (int i = 0; i < fieldValue.Split(',').Length; i++)
                {
                    string file = fieldValue.Split(',')[i];
                    // The name is the text after the last '/', made safe for the file system; for
                    // example, "a/b/photo.png" gives "photo.png".
                    string fileHead = ToPathSegment(file.Substring(file.LastIndexOf('/') + 1));
                    // A name without an extension is replaced by a new GUID plus an extension
                    // chosen from the field type; an img entry "a/b/12345" becomes "<guid>.jpg".
                    // Any other field type leaves the name empty.
                    if (!fileHead.Contains("."))
                    {
                        fileHead = "";
                        switch (FieldType)
                        {
                            case FieldType.wavAudio:
                                fileHead = Guid.NewGuid() + ".wav";
                                break;
                            case FieldType.mp3Audio:
                                fileHead = Guid.NewGuid() + ".mp3";
                                break;
                            case FieldType.mp4Video:
                                fileHead = Guid.NewGuid() + ".mp4";
                                break;
                            case FieldType.img:
                                fileHead = Guid.NewGuid() + ".jpg";
                                break;
                        }
                    }

                    // An empty name returns before FieldValue is assigned, which also drops any
                    // local paths already built for earlier entries.
                    if (string.IsNullOrWhiteSpace(fileHead)) //空文件
                    {
                        return tv;
                    }
                    string curDateStr = DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss");
                    string pirFlagStr = "flag_" + userName + curDateStr;
                    // For event E, table T, field F and user u, this gives "/E/T/F/<guid>/flag_u"
                    // followed by the timestamp. The GUID folder keeps entries apart even when the
                    // user and second match.
                    string fileLocalDir = "/" + ToPathSegment(eventName) + "/" + ToPathSegment(tableName) + "/" + ToPathSegment(FieldName) + "/" + Guid.NewGuid() + "/" + ToPathSegment(pirFlagStr);
                    //下载到本地文件
                    try
                    {
                        Logger.Append(DateTime.Now, "DownLoadUrlFile2", "HotlineToGISWebService", 0, "DownLoadUrlFile2", "参数:" +NetFilePre, "");
                        // The prefix changes only the URL that is downloaded, not the local path
                        // that is recorded.
                        if (!string.IsNullOrWhiteSpace(NetFilePre))
                        {
                            file = NetFilePre + file;
                        }

                        // A thread takes a single object, so the URL, directory and name are
                        // joined with commas and split apart again by the worker. The remote route
                        // gets the name as a separate part, while the direct route gets it already
                        // appended to the directory.
                        if (!string.IsNullOrWhiteSpace(FileDownOurUrl))
                        {
                            // Any exception inside the thread is discarded, and this method never
                            // waits for the thread to finish.
                            Thread th = new Thread(p => { try { DownLoadUrlFile2(p); } catch { } });
                            th.Start(file + "," + fileLocalDir + "," + fileHead);
                        }
                        else
                        {
                            Thread th = new Thread(p => { try { DownLoadUrlFile(p); } catch { } });
                            th.Start(file + "," + fileLocalDir + "/" + fileHead);
                        }
                    }
                    catch
                    {
                    }
                    // The path is recorded as soon as the download is started, whether or not the
                    // file later arrives.
                    fileNames.Add(fileLocalDir + "/" + fileHead);
                }

                // The local paths are joined with commas, in the same order as the input entries.
                tv.FieldValue = string.Join(",", fileNames);
            }
            return tv;
        }

        /// <summary>
        /// Replaces each character that is invalid in a file name with '_', so "a/b" becomes "a_b".
        /// A result made only of dots and spaces becomes "_", so ".." cannot climb a directory.
        /// Null or empty input is returned as it is.
        /// </summary>
        private static string ToPathSegment(string name)
        {
            if (string.IsNullOrEmpty(name)) return name;
            char[] invalid = Path.GetInvalidFileNameChars();
            char[] chars = name.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                if (Array.IndexOf(invalid, chars[i]) >= 0) chars[i] = '_';
            }
            string segment = new string(chars);
            return segment.Trim('.', ' ').Length == 0 ? "_" : segment;
        }

        /// <summary>
        /// Expects "url,dir,name". The directory is rebuilt under the application's upload folder,
        /// and the service at FileDownOurUrl is asked to fetch the URL into it under that name.
        /// </summary>
        public static void DownLoadUrlFile2(Object o)
        {
            Logger.Append(DateTime.Now, "DownLoadUrlFile2", "DownLoadUrlFile2", 0, "DownLoadUrlFile2", "参数:" + o.ToString(), "");

            string[] p = o.ToString().Split(',');
            string url = p[0];
            string filelocaldir = p[1];
            string filehead = p[2];
            filelocaldir = filelocaldir.Replace('/', '\\');

            Logger.Append(DateTime.Now, "DownLoadUrlFile2", "DownLoadUrlFile2", 1,  "下载文件",  "下载地址：" + url, DBTool.GetClientIP());

            // The directory begins with a backslash after the swap, so plain concatenation appends
            // it as a subfolder, for example "...\UpLoadFiles\E\T\F\<guid>\flag_u...".
            string path = System.IO.Path.Combine(AppHome.BaseDirectory, "buffile\\OutFiles\\UpLoadFiles")+filelocaldir;
            
            // Each query value is escaped so that slashes, backslashes and '&' inside the URL or
            // path cannot split the query string.
            string httpurl = FileDownOurUrl + "/CityInterface/rest/services/FileDownloader.svc/DownloadToLocalDirectory?fileWebUrl=" + Uri.EscapeDataString(url) + "&fileLocalDirectory=" + Uri.EscapeDataString(path) + "&fileName=" + Uri.EscapeDataString(filehead);

            Logger.Append(DateTime.Now, "DownLoadUrlFile2", "DownLoadUrlFile2", 1, "DownLoadUrlFile2HttpUrl", "拼接的地址:" + httpurl +"---"+ path + "---" + url, "");

            HttpWebRequest webRequest = WebRequest.Create(httpurl) as HttpWebRequest;
            webRequest.Method = "GET";
            // The response stream is closed without being read; the request only starts the remote
            // download.
            System.Net.WebResponse webResponse = webRequest.GetResponse();
            System.IO.Stream responseStream1 = webResponse.GetResponseStream();
            responseStream1.Close();
        }

        /// <summary>
        /// Expects "url,path", where path already ends with the file name. The bytes are downloaded
        /// into memory using the process's default credentials and handed to FileCenter.AddFile
        /// under the path with backslashes.
        /// </summary>
        public static void DownLoadUrlFile(Object o)
        {
            string[] p = o.ToString().Split(',');
            string url = p[0];
            string fileLocalDir = p[1];
            fileLocalDir = fileLocalDir.Replace('/', '\\');
            WebClient webClient = new WebClient();
            try
            {
                webClient.Credentials = CredentialCache.DefaultCredentials;
                byte[] bb = webClient.DownloadData(url);
                CityServer.FileDownload.FileCenter.AddFile(bb, fileLocalDir);
            }
            finally
            {
                // The client is disposed even when the download or AddFile throws. The exception
                // still reaches the thread's lambda, which discards it.
                webClient.Dispose();
            }
        }
    }


    /// <summary>
    /// Every query method follows one pattern: it creates a new ProjectManageOper, passes the
    /// inputs through unchanged, and copies the out status code, the message and the returned list
    /// into the envelope. No checks are done here.
    /// </summary>
    public class REST : IREST
    {
        /// <summary>
        /// Runs a one-row query and returns the database error text if there is one, otherwise the
        /// value as a string.
        /// </summary>
        public string test()
        {
            string err = "";
            string _sql = "select top 1 名称 from FLOW_USERS";
            object obj = DataBaseHelper.ExecuteScalar(_sql, out err);
            string ss = DBTool.ToString(obj);
            if (err != "") return err;
            else return ss;
        }

        public Res<MileageData> getMileageData(string timeStart, string timeEnd)
        {
            Res<MileageData> data = new Res<MileageData>();

            string statusCode = "";
            string failMsg = "";
            ProjectManageOper po = new ProjectManageOper();
            List<MileageData> mileageDatas = po.getMileageDatas(timeStart, timeEnd, out statusCode, out failMsg);

            // Overwrites the default "1" with whatever code the data layer set.
            data.say.statusCode = statusCode;
            data.say.errMsg = failMsg;
            data.getMe = mileageDatas;

            return data;


        }

        public Res<CaseNum> getCaseNum(string timeStart, string timeEnd, string flowName)
        {
            Res<CaseNum> data = new Res<CaseNum>();

            string statusCode = "";
            string failMsg = "";
            ProjectManageOper po = new ProjectManageOper();
            // flowName is passed to the data layer unchanged; any filtering it implies happens
            // there.
            List<CaseNum> CaseNums = po.getCaseNums(timeStart, timeEnd, flowName, out statusCode, out failMsg);

            data.say.statusCode = statusCode;
            data.say.errMsg = failMsg;
            data.getMe = CaseNums;

            return data;

        }
        
        public Res<ArriveRate> getAvailabilityRate(string timeStart, string timeEnd, string station)
        {
            Res<ArriveRate> data = new Res<ArriveRate>();

            string statusCode = "";
            string failMsg = "";
            ProjectManageOper po = new ProjectManageOper();
            // station is passed to the data layer without being checked here.
            List<ArriveRate> mtime = po.getAvailabilityRates(timeStart, timeEnd, station, out statusCode, out failMsg);

            data.say.statusCode = statusCode;
            data.say.errMsg = failMsg;
            data.getMe = mtime;

            return data;

        }

        public Res<TimelyRate> getTimelyRate(string timeStart, string timeEnd)
        {
            Res<TimelyRate> data = new Res<TimelyRate>();

            string statusCode = "";
            string failMsg = "";
            ProjectManageOper po = new ProjectManageOper();
            List<TimelyRate> mtime = po.getTimelyRates(timeStart, timeEnd, out statusCode, out failMsg);

            data.say.statusCode = statusCode;
            data.say.errMsg = failMsg;
            data.getMe = mtime;

            return data;

        }


        /// <summary>
        /// 路线回放
        /// </summary>
        /// <param name="patrolId"></param>
        /// <param name="date"></param>
        /// <param name="coordinateType"></param>
        /// <returns></returns>
        public Res<PatrolLocation> getPatrolerLocation(string patrolId, string date, string coordinateType)
        {
            Res<PatrolLocation> data = new Res<PatrolLocation>();

            string statusCode = "";
            string failMsg = "";
            ProjectManageOper po = new ProjectManageOper();
            // coordinateType is passed through, so any coordinate conversion for the replayed
            // route happens in the data layer.
            List<PatrolLocation> mtime = po.getPatrolerLocations(patrolId, date, coordinateType, out statusCode, out failMsg);

            data.say.statusCode = statusCode;
            data.say.errMsg = failMsg;
            data.getMe = mtime;

            return data;

        }


        /// <summary>
        /// 实时位置
        /// </summary>
        /// <param name="coordinateType"></param>
        /// <param name="department"></param>
        /// <returns></returns>
        public Res<RealtimeLocation> getPatrolerRealtimeLocation(string coordinateType, string department)
        {
            Res<RealtimeLocation> data = new Res<RealtimeLocation>();

            string statusCode = "";
            string failMsg = "";
            ProjectManageOper po = new ProjectManageOper();
            // department is passed through to narrow the live positions in the data layer.
            List<RealtimeLocation> rt = po.getPatrolerRealtimeLocations(coordinateType, department, out statusCode, out failMsg);

            data.say.statusCode = statusCode;
            data.say.errMsg = failMsg;
            data.getMe = rt;

            return data;

        }
        /// <summary>
        /// 热线上报
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="flowName"></param>
        /// <param name="hotlineCode"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public CityServer.Lawer.Status HotlineEventReport(string eventName, string flowName, string hotlineCode, string data)
        {
            string userName = "热线上报人";
            HotlineOper ho = new HotlineOper();
            return ho.HotEventReport(userName, eventName, flowName, hotlineCode, data);
        }
    }
}
