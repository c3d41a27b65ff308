/*
 * Stores layer report configurations in one XML file per map server, and offers add, delete,
 * update, single lookup and per-layer listing as static methods. Each public method validates its
 * input and checks for an existing entry through IsReportExist, keyed by server name, layer number
 * and report name. It then calls one private helper that loads the whole file with XElement, reads
 * or edits it, and saves it back. The report itself is kept as JSON made by
 * LayerReport.ReportToString and read back with StringToReport. Most helpers catch their own
 * errors and return 0 or null; Add, Del and Update wrap what still escapes in FaultException.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.Xml.Linq;
using System.Xml;
using System.IO;
using System.Linq;
using System.Text;

namespace Peldavia.MapGISCitySvr.Report
{
    /// <summary>
    /// CityOperateReport 业务处理，存储解析报表配置（配置文件格式{ServerName}_Report.xml）
    /// 方法内部加入判重功能
    /// </summary>
    public class CityOperateReport
    {
        #region xml存储结构体
        /// <summary>
        /// xml存储读取结构体
        /// </summary>
        public class XmlReport
        {
            //序列化字段
            private string mapServerName;
            /// <summary>
            /// Stored as short, while LayerReport.LayerID is an int. GetReport and GetReports fill
            /// it with Convert.ToInt16, which throws for layer numbers outside -32768..32767.
            /// </summary>
            private short layerid;
            private string reportName;
            private bool entrust;
            /// <summary>
            /// Holds the JSON text of the full LayerReport as written by ReportToString. The public
            /// lookups deserialize this rather than using the other fields.
            /// </summary>
            private string content;

            public string MapServerName
            {
                set { mapServerName = value; }
                get { return mapServerName; }
            }

            public short LayerID
            {
                set { layerid = value; }
                get { return layerid; }
            }

            public string ReportName
            {
                set { reportName = value; }
                get { return reportName; }
            }

            public bool Entrust
            {
                set { entrust = value; }
                get { return entrust; }
            }

            public string Content
            {
                set { content = value; }
                get { return content; }
            }
        }
        #endregion

        #region 对外接口

        /// <summary>
        /// 新增或修改报表 需要传入LayerReport 判重机制为servername layerid name即可（非reportparam）
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static bool Add(LayerReport item)
        {
            // The layer number is not checked here, so any int passes. Only the server and report
            // names must be present.
            if (null == item || string.IsNullOrEmpty(item.ServerName) || string.IsNullOrEmpty(item.ReportName))
            {
                throw new FaultException(@"无效条件");
            }

            // This JSON is what gets saved in the content element. An empty result, or one of 4000
            // characters or more, is rejected before the file is touched.
            string strObjSerializer = LayerReport.ReportToString(item);
            if (string.IsNullOrEmpty(strObjSerializer) || strObjSerializer.Length > 3999)
            {
                throw new FaultException(@"LayerReport序列化异常");
            }

            // An existing entry with the same server, layer and report name turns the call into an
            // update. Calling Add again for that key therefore replaces its stored settings
            // instead of appending a second entry.
            if (IsReportExist(item.ServerName, item.LayerID, item.ReportName))
            { 
                return Update(item); 
            }

            int rtn = 0;
            try
            {
                // InsertReport catches failures while editing the file, but its configPath and
                // Creatreport calls run outside its try block. Their exceptions land here and are
                // rethrown as FaultException: for example, a path outside the config directory or
                // a write error while creating the file.
                rtn = InsertReport(item.ServerName, item.LayerID.ToString(), item.ReportName, item.Entrust, strObjSerializer);
            }
            catch (Exception e)
            {
                throw new FaultException(@"CityOperateReport添加操作失败，原因可能是" + e.Message);
            }

            // InsertReport returns 1 on success and 0 when loading, editing or saving failed.
            if (rtn > 0)
            { return true; }
            else
            { return false; }
        }


        /// <summary>
        /// 删除报表 仅传入LayerReport servername 图层号 报表名
        /// </summary>
        /// <param name="item">报表</param>
        /// <returns></returns>
        public static bool Del(LayerReport item)
        {
            // Only ServerName, LayerID and ReportName are used; the rest of the LayerReport is
            // ignored. A report that is not found gives false rather than an exception.
            if (null == item || string.IsNullOrEmpty(item.ServerName) || string.IsNullOrEmpty(item.ReportName))
            {
                throw new FaultException(@"无效条件");
            }

            //判存
            if (!IsReportExist(item.ServerName, item.LayerID, item.ReportName))
                return false;

            int rtn = 0;
            try
            {
                // DeleteReport returns 0 when no matching entry is found at delete time or the
                // file cannot be loaded or saved, which becomes false below.
                rtn = DeleteReport(item.ServerName, item.LayerID.ToString(), item.ReportName);
            }
            catch (Exception e)
            {
                throw new FaultException(@"CityOperateReport删除操作失败，原因可能是" + e.Message);
            }
            if (rtn > 0)
            { return true; }
            else
            { return false; }
        }

        /// <summary>
        /// 修改操作 需要传入LayerReport 判重机制为servername layerid name即可（非reportparam）
        /// </summary>
        /// <param name="item">报表</param>
        /// <returns></returns>
        public static bool Update(LayerReport item)
        {
            // Unlike Add, Update does not create a missing entry: the existence check below
            // returns false and nothing is written.
            if (item == null || string.IsNullOrEmpty(item.ServerName) || string.IsNullOrEmpty(item.ReportName))
            {
                throw new FaultException(@"无效条件");
            }

            //判存
            if (!IsReportExist(item.ServerName, item.LayerID, item.ReportName))
                return false;

            // Uses the same serialization and 3999-character limit as Add. It runs after the
            // existence test, so a missing report returns false before any serialization fault can
            // be raised.
            string strObjSerializer = LayerReport.ReportToString(item);
            if (string.IsNullOrEmpty(strObjSerializer) || strObjSerializer.Length > 3999)
            {
                throw new FaultException(@"LayerReport序列化异常");
            }
            int rtn = 0;
            try
            {
                // The argument order here is Entrust and content first, then the key fields,
                // matching UpdateReport's signature rather than InsertReport's.
                rtn = UpdateReport(item.Entrust, strObjSerializer, item.ServerName, item.LayerID.ToString(), item.ReportName);
            }
            catch (Exception e)
            {
                throw new FaultException(@"CityOperateReport修改操作失败，原因可能是" + e.Message);
            }
            if (rtn > 0)
            { return true; }
            else
            { return false; }
        }

        /// <summary>
        /// 查询报表 输入内容为servername layer reportName 输出LayerReport map结构体的字符串
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerId"></param>
        /// <param name="reportName"></param>
        /// <returns></returns>
        public static LayerReport GetByName(string mapServerName, int layerId, string reportName)
        {
            // Layer 0 is accepted; only negative layer numbers are rejected. An unknown report
            // returns null, not a fault.
            if (layerId < 0 || string.IsNullOrEmpty(mapServerName) || string.IsNullOrEmpty(reportName))
            {
                throw new FaultException(@"无效条件");
            }

            // IsReportExist itself calls GetReport, so the file is loaded and searched twice for
            // one lookup.
            if (false == IsReportExist(mapServerName, layerId, reportName))
            {
                return null;
            }

            XmlReport report = GetReport(mapServerName, layerId.ToString(), reportName);
            // A stored entry with empty content yields null.
            if (null == report || report.Content.Length <= 0)
            {
                return null;
            }

            // Content that is not valid LayerReport JSON makes StringToReport throw
            // FaultException, which is not caught here.
            return LayerReport.StringToReport(report.Content);
        }

        /// <summary>
        /// 批量查询
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static LayerReport[] Query(string mapServerName, string layer, string item)
        {
            if (string.IsNullOrEmpty(mapServerName))
            {
                throw new FaultException(@"无效条件");
            }

            List<LayerReport> lstlayerReport = new List<LayerReport>();

            List<XmlReport> lstXmlReport = new List<XmlReport>();
            // GetReports returns null in several cases: the file is missing or unreadable, it has
            // no entry for this layer, or the layer text cannot convert to short.
            lstXmlReport = GetReports(mapServerName, layer);
            if (null == lstXmlReport || lstXmlReport.Count < 1)
            {
                return null;
            }

            for (int i = 0; i < lstXmlReport.Count; i++)
            {
                // Each entry is deserialized on its own. One whose content fails to parse is
                // skipped, and one with empty content adds a null element, since StringToReport
                // returns null for it.
                try
                {
                    lstlayerReport.Add(LayerReport.StringToReport(lstXmlReport[i].Content));
                }
                catch (Exception)
                { }
            }

            if (null == lstlayerReport || lstlayerReport.Count < 1)
            { return null; }

            // An empty outcome is returned as null rather than as an empty array, so callers must
            // test for null.
            return lstlayerReport.ToArray();
        }
        #endregion

        #region 辅助方法，存储配置 Insert Delete Update Query

        /// <summary>
        /// 是否存在
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerId"></param>
        /// <param name="reportName"></param>
        /// <returns></returns> 
        private static bool IsReportExist(string mapServerName, int layerId, string reportName)
        {
            //检索xml文件 用linq查询
            try
            {
                // Existence means GetReport found an entry. Matching is by exact text, so for
                // layer 5 the stored layerid must read "5"; "05" would not match. Any load or
                // parse failure counts as not existing.
                XmlReport report = GetReport(mapServerName, layerId.ToString(), reportName);
                if (null == report)
                {
                    return false;
                }
                else
                { return true; }
            }
            catch
            {
                return false;
            }
        }

        private static string configPath(string ServerName)
        {
            // The path is the config directory text with the server name and _Report.xml appended
            // directly, without adding a separator. With directory C:\cfg\ and server city the
            // path is C:\cfg\city_Report.xml.
            ReportService temp = new ReportService();
            string configDic = temp.GetConfigDic();
            string path_report = configDic + ServerName + "_Report.xml";
            // Every file operation builds its path through this method. A server name that
            // resolves outside the config directory therefore raises FaultException before any
            // file is read or written.
            if (!IsInsideConfigDic(configDic, path_report))
            {
                throw new FaultException(@"无效条件");
            }
            return path_report;
        }

        private static bool IsInsideConfigDic(string configDic, string path_report)
        {
            // Empty directory text means the current working directory.
            string root = Path.GetFullPath(string.IsNullOrEmpty(configDic) ? "." : configDic);
            if (!string.IsNullOrEmpty(configDic)
                && !configDic.EndsWith(Path.DirectorySeparatorChar.ToString())
                && !configDic.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                // Without a trailing separator, the concatenation in configPath places the file
                // beside the directory rather than inside it: C:\cfg plus city_Report.xml gives
                // C:\cfgcity_Report.xml. The parent directory therefore becomes the root to
                // compare against.
                root = Path.GetDirectoryName(root) ?? root;
            }
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                // Appending the separator stops a sibling such as C:\cfg2 from passing a prefix
                // test against C:\cfg.
                root += Path.DirectorySeparatorChar;
            }
            string full = Path.GetFullPath(path_report);
            // GetFullPath resolves .. segments. A server name of ..\other gives
            // C:\other_Report.xml, which does not start with C:\cfg\ and is rejected. The
            // comparison ignores case.
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 插入报表配置
        /// </summary>
        /// <param name="strObjSerializer">报表信息</param>
        /// <returns></returns>
        private static int InsertReport(string ServerName, string LayerID,
            string ReportName, bool Entrust, string strObjSerializer)
        {
            //判存
            if (!File.Exists(configPath(ServerName)))
            {
                // A missing file is first created with an empty Reports element. This runs outside
                // the try below, so creation errors propagate to Add.
                Creatreport(configPath(ServerName));
            }

            // configPath is evaluated anew for each load and save, and each call builds a
            // ReportService to read the directory. The new Report element uses the same child
            // names that GetReport, GetReports, DeleteReport and UpdateReport read back.
            try
            {
                //序列化报表信息 LayerReport
                XElement myElement = XElement.Load(configPath(ServerName));
                //serializer存储进xml
                myElement.Element("Reports").Add(
                    new XElement("Report",
                            new XElement("mapServerName", ServerName),
                            new XElement("layerid", LayerID),
                            new XElement("reportName", ReportName),
                            new XElement("Entrust", Entrust),
                            new XElement("content", strObjSerializer)
                            )
                    );
                // Saving rewrites the whole file from the loaded tree plus the new entry.
                myElement.Save(configPath(ServerName));
            }
            catch
            {
                // Any failure here returns 0 instead of throwing, including a file without a
                // Reports element, where Element returns null.
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// 删除报表配置
        /// </summary>
        /// <returns></returns>
        private static int DeleteReport(string ServerName, string LayerID, string ReportName)
        {
            try
            {
                XElement myElement = XElement.Load(configPath(ServerName));
                // First throws when no entry matches, which the catch turns into 0. If several
                // entries share the key, only the first is removed.
                var del = (from report in myElement.Elements("Reports").Elements("Report")
                           where report.Element("mapServerName").Value == ServerName && report.Element("layerid").Value == LayerID
                           && report.Element("reportName").Value == ReportName
                           select report).First();
                del.Remove();

                myElement.Save(configPath(ServerName));
            }
            catch
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// 修改报表配置
        /// </summary>
        /// <returns></returns>
        private static int UpdateReport(bool Entrust, string strObjSerializer, 
            string ServerName, string LayerID,string ReportName)
        {
            try
            {
                //更改文件
                XElement myRootConfig = XElement.Load(configPath(ServerName));
                //xml文件
                XElement myReport = (from report in myRootConfig.Elements("Reports").Elements("Report")
                                     where report.Element("mapServerName").Value == ServerName && report.Element("layerid").Value == LayerID
                                     && report.Element("reportName").Value == ReportName
                                     select report).First();

                // Only the Entrust flag and the JSON content change; server, layer and report name
                // form the lookup key and stay as they are.
                myReport.Element("Entrust").SetValue(Entrust);
                myReport.Element("content").SetValue(strObjSerializer);
                myRootConfig.Save(configPath(ServerName));
            }
            catch
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// 查询报表
        /// </summary>
        /// <returns></returns>
        private static XmlReport GetReport(string mapServerName, string layerId, string reportName)
        {
            try
            {
                // The file is read fresh on every call. A matching Report without an Entrust or
                // content child, or any Report without a key child, makes Value throw, which the
                // catch turns into null for the whole lookup.
                IEnumerable<XmlReport> reporttemp = from report in XElement.Load(configPath(mapServerName)).Elements("Reports").Elements("Report")
                                                    where report.Element("mapServerName").Value == mapServerName && report.Element("layerid").Value == layerId
                                                    && report.Element("reportName").Value == reportName
                                                    select new XmlReport
                                                    {
                                                        MapServerName = mapServerName,
                                                        LayerID = Convert.ToInt16(layerId),
                                                        ReportName = reportName,
                                                        Entrust = Convert.ToBoolean(report.Element("Entrust").Value),
                                                        Content = report.Element("content").Value
                                                    };
                // Count runs the query, including the Convert calls on each match, inside the try.
                // First runs it again to return the first match.
                if (reporttemp.Count() > 0)
                    return reporttemp.First();
                else
                    return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 批量查询
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layer"></param>
        /// <returns></returns>
        private static List<XmlReport> GetReports(string mapServerName, string layer)
        {
            try
            {
                // Works like GetReport but keys only on server name and layer text, and takes each
                // entry's report name from the file.
                IEnumerable<XmlReport> reporttemp = from report in XElement.Load(configPath(mapServerName)).Elements("Reports").Elements("Report")
                                                    where report.Element("mapServerName").Value == mapServerName && report.Element("layerid").Value == layer
                                                    select new XmlReport
                                                    {
                                                        MapServerName = mapServerName,
                                                        LayerID = Convert.ToInt16(layer),
                                                        ReportName = report.Element("reportName").Value,
                                                        Entrust = Convert.ToBoolean(report.Element("Entrust").Value),
                                                        Content = report.Element("content").Value
                                                    };
                if (reporttemp.Count() > 0)
                    return reporttemp.ToList();
                else
                    return null;
            }
            catch
            {
                return null;
            }
        }

        //创配置文件 path_report
        private static void Creatreport(string path_serverconfig)
        {
            // Writes a new document holding a Root element with namespace and schema attributes
            // and an empty Reports element, which InsertReport then fills. It is not wrapped in a
            // try, so an unwritable path throws to the caller.
            XmlTextWriter writer = new XmlTextWriter(path_serverconfig, System.Text.Encoding.UTF8);
            writer.Formatting = Formatting.Indented;
            writer.WriteStartDocument();
            writer.WriteStartElement("Root");
            writer.WriteAttributeString("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
            writer.WriteAttributeString("xmlns:xs", "http://www.w3.org/2001/XMLSchema");
            writer.WriteAttributeString("xsi:schemaLocation", "http://Peldavia.MapGISCitySvr.Xsd ReportTemplate.xsd");
            writer.WriteStartElement("Reports");
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.Flush();
            writer.Close();
        }


        #endregion
    }
}
