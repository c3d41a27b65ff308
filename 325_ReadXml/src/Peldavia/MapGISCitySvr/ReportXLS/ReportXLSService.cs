/*
 * Provides the report service calls. Two of them read report lists from XML configs. One builds a
 * report .xls from a template and a parsed DataSet through Factory and ExcelOper. The last turns
 * an HTML table into an Excel file by driving ExcelLib. Every path is derived from the executing
 * assembly's file name, joined onto EnvironmentTool base folders. Two static locks serialize the
 * work: one covers regenerating report files and one covers Excel automation. The first HTML
 * conversion also starts a one-minute timer that empties the ExportedExcel folder once a day at
 * clearTime.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;

using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Server;
using NameValueCollection = System.Collections.Specialized.NameValueCollection;
using System.Text;
using Peldavia.MapGISCitySvr.Lawer;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using ReadXml;
using ExcelOperation;
using System.Text.RegularExpressions;
using System.Data;

using System.Xml;
using HTML2EXCEL;

using System.Threading;

using System.Timers;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
namespace Peldavia.MapGISCitySvr.ReportXLS
{
    /// <summary>
    /// 空间服务的动态链接库需要继承于IServiceLawer约定的规范
    /// 方便在服务端的META文件统一读取。
    /// </summary>
    public class ReportXLSService : IServiceLawer, IDisposable, IServiceBehavior
    {
        /// <summary>
        /// Serializes the existence check, the delete and the export in _GetExcelFile, so two
        /// requests never regenerate the same path at once.
        /// </summary>
        private static object lockObj = new object();
        /// <summary>
        /// Serializes every ExcelLib session in HtmltoExcel, including the cleanup in its catch, so
        /// only one Excel automation runs at a time.
        /// </summary>
        private static object excelLock = new object();
        /// <summary>
        /// Set by the first _TransHTML2Excel call, so the cleanup timer is wired up only once for
        /// the process.
        /// </summary>
        private static bool firstCall = false;
        /// <summary>
        /// Only subscribes and starts the timer, then ends; the timer keeps running after the
        /// thread is gone.
        /// </summary>
        private static Thread deleteFileThread;
        /// <summary>
        /// Fires every 60000 ms, which is one minute. That matches the hour and minute check in
        /// timer_Tick, so the clear minute is normally hit by one tick.
        /// </summary>
        private static System.Timers.Timer timer = new System.Timers.Timer(60000d);
        /// <summary>
        /// Only the hour and minute parts are read. With 00:30:00, the export folder is emptied on
        /// the tick that falls within minute 30 after midnight.
        /// </summary>
        private static string clearTime = "00:30:00";
        #region 工具方法


        //得到报表XLS文件的在服务器上的下载地址
        public string GetDownloadPath()
        {
            // Report files live under the Report_XLSes folder of the output download path, which
            // is created on the first request.
            string reportDownLoadPath = EnvironmentTool.OutFilesDownloadPath + "Report_XLSes\\";

            //如果还没有则创建Report_XLSes文件夹
            if (!Directory.Exists(reportDownLoadPath))
            {
                Directory.CreateDirectory(reportDownLoadPath);
            }
            return reportDownLoadPath;
        }


        //得到当前执行的以本类命名的dll文件全名
        public string GetDllFullName()
        {
            string strWord = Assembly.GetExecutingAssembly().CodeBase.Replace("file:///", "");
            return strWord;
        }



        //得到当前执行的以本类命名的dll文件名（无扩展名）
        public string GetServiceDic()
        {
            // With an assembly Name.dll this gives ServicesPath + Name, the folder whose Templates
            // subfolder holds the xls templates.
            string fullName = this.GetDllFullName();
            string fileName = Path.GetFileNameWithoutExtension(fullName);
            return EnvironmentTool.ServicesPath + fileName;
        }

        //得到报表XLS控制文件配置文件(config.xml)的路径
        public string GetConfigFilePath()
        {
            // The report config sits in Conf\<assembly name>\Config.xml under the interface config
            // root, so each service assembly gets its own folder.
            return EnvironmentTool.ConfCenterCityInterface + "Conf\\" + Path.GetFileNameWithoutExtension(this.GetDllFullName()) + "\\Config.xml";
        }
        //得到企业报表XLS控制文件配置文件(config.xml)的路径
        public string GetQiYeFilePath()
        {
            // Same folder as Config.xml, but it points at the separate Config_QiYe.xml used by
            // _GetQiYeReportList.
            return EnvironmentTool.ConfCenterCityInterface + "Conf\\" + Path.GetFileNameWithoutExtension(this.GetDllFullName()) + "\\Config_QiYe.xml";
        }

        //得到报表XLS配置文件（config.xml）所在目录
        public string GetConfigDic()
        {
            return EnvironmentTool.ConfCenterCityInterface + "Conf\\" + Path.GetFileNameWithoutExtension(this.GetDllFullName()) + "\\";
        }

        //对于绑定方式为BasicHttp的Basic方法，每次调用都会执行的方法
        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase,
            Collection<ServiceEndpoint> endpoints,
            BindingParameterCollection bindingParameters)
        {
            // Adds no binding parameters; it is here only to satisfy IServiceBehavior.
            return;
        }

        //得到当前执行的以本类命名的dll文件所对应的META文件（Assembly.xml）的完整路径
        // 使用本地函数，并规范返回路径。
        public string GetAssemblyFilePath()
        {
            // The assembly META file follows the same per-assembly folder pattern, under Assembly
            // instead of Conf.
            return EnvironmentTool.ConfCenterCityInterface + "Assembly\\" + Path.GetFileNameWithoutExtension(this.GetDllFullName()) + "\\Assembly.xml";
        }
        #endregion

        #region WCF分配置文件获取
        //WCF设置错误处理
        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            //记录异常时可支持调用的方法
            System.ServiceModel.Dispatcher.IErrorHandler handler = new FaultErrorHandler();
            // Every channel dispatcher of the host gets the same FaultErrorHandler instance, so
            // errors from any endpoint go through it. The cast requires each dispatcher to be a
            // ChannelDispatcher.
            foreach (ChannelDispatcherBase dispatcherBase in serviceHostBase.ChannelDispatchers)
            {
                ((ChannelDispatcher)dispatcherBase).ErrorHandlers.Add(handler);
            }
        }
        /// <summary>
        /// Performs no checks, so the host always accepts this behavior.
        /// </summary>
        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            return;
        }
        #endregion

        /// <summary>
        /// Holds no per-instance resources; the static timer and locks outlive any instance.
        /// </summary>
        public void Dispose()
        {
        }

        #region WCF微软服务方法
        //读取XML配置
        public List<ReportCenterInfo> _GetValidReportList(string tagName, string value)
        {
            // loadXml has to run before GetJson, which then filters the loaded config by the given
            // tag name and value.
            Factory.loadXml(this.GetConfigFilePath());
            return Factory.GetJson(tagName, value);
        }
        //读取XML配置
        public List<ReportCenterInfo> _GetQiYeReportList()
        {
            // Loads the enterprise config instead of the main one and passes an empty tag and
            // value to GetJson.
            Factory.loadXml(this.GetQiYeFilePath());
            return Factory.GetJson("", "");
        }


        //读取XML配置
        public ReportResult _GetExcelFile(int reportIndex, string keys, string values, bool forceGenXls)
        {
            // Any exception in the steps below is turned into a ReportResult with success false
            // and the exception message, instead of reaching the caller.
            try
            {

                string msg = this.GetConfigFilePath();
                //模板所在目录
                string xlstemplatePath = this.GetServiceDic() + "\\Templates\\";
                //initial data var for transfer
                ReportCenterReceiveInfo rcReceiveInfo = new ReportCenterReceiveInfo();
                // keys and values are parallel comma-separated lists, so "a,b" with "1,2" gives
                // the pairs a=1 and b=2. values needs at least as many parts as keys; otherwise
                // the indexing throws and the catch returns a failure.
                rcReceiveInfo.reportIndex = reportIndex;
                string[] keyStr = keys.Split(',');
                string[] valueStr = values.Split(',');

                for (int i = 0; i < keyStr.Count(); i++)
                {
                    ReportCenterReceiveArg tempArg = new ReportCenterReceiveArg();
                    tempArg.id = keyStr[i];
                    tempArg.value = valueStr[i];
                    rcReceiveInfo.rcReceiveArgs.Add(tempArg);
                }

                // Loads the config together with the received arguments. The template, xls name
                // and additional-content getters that follow are read after this load, so this
                // call must come first.
                Factory.loadXml(this.GetConfigFilePath(), rcReceiveInfo);
                string xlsTemplate = Factory.getTemplate();

                string xlsName = Factory.getXlsName();
                string additionalContentFileName = Factory.getAdditionalContentFileName();
                // Slashes, backslashes and colons in the current time text become hyphens, so the
                // stamp is legal in a file name. The exact shape follows the current culture's
                // date format, and a new name results for each second.
                string file_name = xlsName + DateTime.Now.ToString().Replace("/", "-").Replace("\\", "-").Replace(":", "-") + ".xls";


                // Each report name gets its own subfolder under Report_XLSes.
                string dir = this.GetDownloadPath() + xlsName + "\\";
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                string downLoadXlsPath = dir  + file_name;

                DateTime today = DateTime.Today;
                DateTime lastGenDateTime = DateTime.Today;
                //针对以时间格式命名的表格
                bool tryDateTimeParse = false;
                // Looks for a year-first date such as yyyy-M-d in the file name. That appears only
                // when the culture's date format produces it once slashes become hyphens.
                Regex regex = new Regex(@"(\d{4}-\d{1,2}-\d{1,2})");
                Match m = regex.Match(file_name);
                // A single Match has one capture when it succeeds and none when it fails. On a
                // successful parse, today holds that date; otherwise today stays DateTime.Today.
                if (m.Captures.Count == 1)
                {
                    tryDateTimeParse = DateTime.TryParse(m.Captures[0].Value, out today);
                }

                // The lock spans the existence check, the delete and the export, so another
                // request cannot see or delete a half-written file.
                lock (lockObj)
                {
                    bool fileExisted = File.Exists(downLoadXlsPath);

                    //如果不是强制生成
                    if (!forceGenXls)
                    {
                        //当不是强制生成的时候，看是否已存在对应的文件
                        if (!fileExisted)
                        {
                            //看不到文件必须生成
                            forceGenXls = true;
                        }
                        else
                        {
                            //如果强制生成被取消，且对应文件已存在，则看创建日期是否当天,略过今天产生了文件，明天继续展示的情况
                            lastGenDateTime = File.GetCreationTime(downLoadXlsPath);
                            // An existing file is regenerated only when its name held a parseable
                            // date and that date is the current day. Without a parsed date,
                            // forceGenXls stays false and the existing file is returned with its
                            // creation time.
                            if (tryDateTimeParse)
                            {
                                forceGenXls = (DateTime.Now.ToShortDateString() == today.ToShortDateString());
                            }
                        }
                    }

                    // values, already split on commas above, is passed again to createDataSet,
                    // which reads it as semicolon-separated rows of hyphen-separated fields.
                    if (forceGenXls)
                    {
                        //创建文件所需数据
                        DataSet ds = createDataSet(values);
                        // The old file is removed first, so the export writes a new file at the
                        // same path.
                        if (fileExisted)
                        {
                            //如果文件存在，但此处需要生成文件（强制重新产生、产生日期不同），则先删除旧文件，重新产生新文件
                            File.Delete(downLoadXlsPath);

                        }
                        //更新现在时间
                        lastGenDateTime = DateTime.Now;
                        // The export writes the xls to downLoadXlsPath and is also given that path
                        // with .html appended; the template comes from the Templates folder.
                        ExcelOper.exportXls(xlstemplatePath + xlsTemplate, ds, downLoadXlsPath, downLoadXlsPath + ".html", true, additionalContentFileName);
                    }
                }




                //返回下载到本地的相对路径
                return new ReportResult()
                {
                    success = true,//是否成功
                    //生成XLSes下载路径
                    url = "/BufFile/OutFiles/DownLoadFiles/Report_XLSes/" + Uri.EscapeUriString(xlsName) + "/" + Uri.EscapeUriString(file_name),
                    lastGenDate = lastGenDateTime.ToString("yyyy-MM-dd HH:mm:ss")
                };
            }
            catch (Exception e)
            {
                // The result carries no url when it fails, only the error message.
                return new ReportResult()
                {
                    success = false ,
                    msg = e.Message
                };
            }
        }

        /// <summary>
        /// Turns text like "1-A1-Pipe-DN100;2-A2-Valve-DN50" into a table named Rs with two rows.
        /// Each row fills id, position, nname and standard in that order.
        /// </summary>
        private DataSet createDataSet(string param) 
        {
            DataSet DS = new DataSet();
            // 针对一个版式创建一个新的工作簿
            DataTable Datatable = new DataTable(ReportConfig.DATATABLE_NAME);
            // 拿到标号列     
            DataColumn Dtcolumn1 = new DataColumn(ReportConfig.COLUMN_NAME_A);
            // 拿到序号列     
            DataColumn Dtcolumn2 = new DataColumn(ReportConfig.COLUMN_NAME_B);
            // 拿到名称列     
            DataColumn Dtcolumn3 = new DataColumn(ReportConfig.COLUMN_NAME_C);
            // 拿到规格列     
            DataColumn Dtcolumn4 = new DataColumn(ReportConfig.COLUMN_NAME_D);
            // 将列都加入到表    
            Datatable.Columns.Add(Dtcolumn1);
            Datatable.Columns.Add(Dtcolumn2);
            Datatable.Columns.Add(Dtcolumn3);
            Datatable.Columns.Add(Dtcolumn4);
            // 由于数据表的结构已经设置好了，将数据加到该数据表同时也就是一行一行的添加    
            string[] dataarray = param.Split(';');
            // Empty segments, such as the one after a trailing semicolon, are skipped.
            foreach (string s in dataarray)
            {
                // A segment must have at least four hyphen-separated parts, or indexing the fourth
                // field throws; any parts after the fourth are ignored.
                if (s != "")
                {
                    // 解码获取每一行的数据    
                    string[] tarrayss = s.Split('-');
                    // 创建行对象     
                    DataRow datarow = Datatable.NewRow();
                    //给行对象赋值     
                    // 拿到标号     
                    datarow[ReportConfig.COLUMN_NAME_A] = tarrayss[0];
                    // 拿到序号     
                    datarow[ReportConfig.COLUMN_NAME_B] = tarrayss[1];
                    // 拿到名称     
                    datarow[ReportConfig.COLUMN_NAME_C] = tarrayss[2];
                    // 拿到规格     
                    datarow[ReportConfig.COLUMN_NAME_D] = tarrayss[3];
                    // 把行对象加到表中    
                    Datatable.Rows.Add(datarow);
                }
            }
            // 把所有的数据表放入数据集中     
            DS.Tables.Add(Datatable);
            return DS;
        }
        

        #endregion
        #region Html转换Excel方法
        /// <summary>
        /// 前台调用方法
        /// </summary>
        /// <param name="stream">前台传来参数</param>
        /// <returns>ExcelPath类型，HTML转换excel后的路径</returns>
        public ExcelPath _TransHTML2Excel(System.IO.Stream stream)
        {
            //线程执行一次
            if (!firstCall)
            {
                // Setting the flag before starting the thread means later calls skip this block.
                firstCall = true;
                deleteFileThread = new Thread(new ThreadStart(threadStart));
                deleteFileThread.Start();
            }
            // The body is read as UTF-8 text and parsed into name/value pairs. The html and
            // fileName entries must both be present, because a missing key yields null and
            // ToString then throws here.
            NameValueCollection pars = Tools.FillFromString(new StreamReader(stream, Encoding.UTF8).ReadToEnd());
            string html = pars["html"].ToString();
            string fileName = pars["fileName"].ToString();

            string excelTemplatePath = this.GetServiceDic() + "\\Templates\\Html2ExcelTemplate.xls";
            // The user's file name gets the current time and a random number below 100 appended,
            // so repeated exports with the same name usually get distinct files.
            string saveFileName = GetRandomFileName(fileName) + ".xls";
            string saveFilePath = EnvironmentTool.OutFilesDownloadPath + @"ExportedExcel\" + saveFileName;
            string saveFileFolderPath = EnvironmentTool.OutFilesDownloadPath + @"ExportedExcel";
            // Without the template nothing is created and an error result is returned; with it,
            // the ExportedExcel folder is created if needed.
            if (!System.IO.File.Exists(excelTemplatePath))
            {
                return new ExcelPath { success = false, msg = "缺少Html2ExcelTemplate.xls文件", excelPath = "" };
            }
            else
            {
                if (!Directory.Exists(saveFileFolderPath))
                {
                    Directory.CreateDirectory(saveFileFolderPath);
                }
            }
            return HtmltoExcel(html, excelTemplatePath, saveFilePath, saveFileName);
        }

        /// <summary>
        /// 将HTML转换为Excel
        /// </summary>
        /// <param name="strHTML">HTML字符串</param>
        /// <param name="openFilePath">模板excel路径</param>
        /// <param name="saveFilePath">存储excel路径</param>
        /// <param name="saveFileName">存储Excel名称</param>
        /// <returns>ExcelPath类型，HTML转换excel后的路径</returns>
        private ExcelPath HtmltoExcel(string strHTML, string openFilePath, string saveFilePath, string saveFileName)
        {
            // This relative path, joined with the file name, is what the caller receives; the file
            // itself is written to saveFilePath.
            string excelReturnPath = @"//CityOutFile//DownLoadFiles//ExportedExcel//";
            ExcelPath excelPath = new ExcelPath();

            // A new ExcelLib per request, opening the template and saving the result as a copy at
            // saveFilePath.
            ExcelLib excelLib = new ExcelLib();
            excelLib.OpenFileName = openFilePath;
            excelLib.SaveFileName = saveFilePath;

            try
            {
                lock (excelLock)
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    // No resolver is set, so external DTDs or entities named in the markup are not
                    // fetched while parsing.
                    xmlDoc.XmlResolver = null;
                    // The HTML must be well-formed XML whose first node is the table element, with
                    // its rows as direct children.
                    xmlDoc.LoadXml(strHTML);

                    if (xmlDoc.FirstChild.Name == "table")
                    {

                        excelLib.OpenExcelFile();
                        // The table's child count gives the rows. The first cell of the first row
                        // must carry a colspan equal to the full width, and the table needs an
                        // integer border attribute, or Parse throws. With 5 rows and colspan 4,
                        // the outer border spans A1:D5.
                        int rowTotalCount = xmlDoc.FirstChild.ChildNodes.Count;
                        int colSpanCount = int.Parse(xmlDoc.FirstChild.FirstChild.FirstChild.Attributes["colspan"].InnerText);
                        int borderType = int.Parse(xmlDoc.FirstChild.Attributes["border"].InnerText);
                        excelLib.SetCellsBorder("A1", excelLib.ConvertColumnIndexToChar(colSpanCount) + rowTotalCount.ToString());
                    }
                    // rowSpanTotalCount keeps the largest rowspan seen so far, and hasRowSpan
                    // tells the next row to shift past columns occupied by merges from the row
                    // above.
                    XmlNodeList xmlNList = xmlDoc.FirstChild.ChildNodes;
                    int rowSpanCount = 1; int colSpanCountTemp = 1;
                    string colStyle = "";
                    bool hasRowSpan = false;
                    int rowSpanTotalCount = 1;
                    // Rows are walked in order; row n of the table goes to Excel row n + 1.
                    for (int indexOne = 0; indexOne < xmlNList.Count; indexOne++)
                    {
                        //1.行索引
                        int rowIndex = 1 + indexOne;
                        int colIndex = 1;
                        if (xmlNList[indexOne].HasChildNodes)
                        {
                            foreach (XmlNode xmlNDefault in xmlNList[indexOne].ChildNodes)
                            {
                                //3.跨行数
                                rowSpanCount = 1;
                                //4.跨列数
                                colSpanCountTemp = 1;
                                // Each cell starts as 1 by 1 and is then widened by its own
                                // rowspan and colspan attributes.
                                if (xmlNDefault.Attributes["rowspan"] != null)
                                {
                                    rowSpanCount = int.Parse(xmlNDefault.Attributes["rowspan"].InnerText);
                                    if (rowSpanCount > rowSpanTotalCount)
                                    {
                                        rowSpanTotalCount = rowSpanCount;
                                    }
                                }
                                if (xmlNDefault.Attributes["colspan"] != null)
                                {
                                    colSpanCountTemp = int.Parse(xmlNDefault.Attributes["colspan"].InnerText);
                                }
                                // The style text is trimmed and later compared exactly, so only
                                // center, left or right change the alignment.
                                if (xmlNDefault.Attributes["style"] != null)
                                {
                                    colStyle = xmlNDefault.Attributes["style"].InnerText;
                                    colStyle = colStyle.Trim();
                                }
                                // For the first cell after a row whose rowspan total exceeded 1,
                                // colIndex moves right by the colspan of every cell in the
                                // previous row with rowspan above 1. For example, a previous row
                                // whose first cell has rowspan 2 and colspan 1 makes this row
                                // start in column B.
                                if (hasRowSpan)
                                {
                                    foreach (XmlNode xmlNTemp in xmlNList[indexOne - 1])
                                    {
                                        int fontColSpan = 0;
                                        if (xmlNTemp.Attributes["rowspan"] != null)
                                        {
                                            int rowCount = int.Parse(xmlNTemp.Attributes["rowspan"].InnerText);
                                            if (rowCount > 1)
                                            {
                                                if (xmlNTemp.Attributes["colspan"] != null)
                                                {
                                                    fontColSpan = int.Parse(xmlNTemp.Attributes["colspan"].InnerText);
                                                }
                                                else
                                                {
                                                    fontColSpan = 1;
                                                }
                                            }
                                        }
                                        colIndex += fontColSpan;
                                    }
                                    // The flag is cleared at once, so only the first cell of the
                                    // row is shifted and the rest follow on from it.
                                    hasRowSpan = false;
                                    string mergeStart = excelLib.ConvertColumnIndexToChar(colIndex) + rowIndex.ToString();
                                    // The merge covers colspan columns and rowspan rows from the
                                    // start cell: column 2, colspan 3, row 4 and rowspan 2 give
                                    // B4:D5. A plain cell merges with itself, as in A1:A1.
                                    string mergeEnd = excelLib.ConvertColumnIndexToChar(colIndex + colSpanCountTemp - 1) + (rowIndex + rowSpanCount - 1).ToString();
                                    excelLib.MergeRangeCells(mergeStart, mergeEnd);
                                    if (colStyle != "")
                                    {
                                        excelLib.SetCellsStyle(mergeStart, mergeEnd, colStyle);
                                    }
                                    // The text goes into the top-left cell, which Excel shows for
                                    // the whole merged area.
                                    excelLib.SetOneCellValue(rowIndex, colIndex, xmlNDefault.InnerText);
                                    excelLib.SetCellsBorder(mergeStart, mergeEnd);
                                    // Resetting the style keeps one cell's alignment from carrying
                                    // over to the next cell that has no style attribute.
                                    colStyle = "";
                                }
                                else
                                {
                                    string mergeStart = excelLib.ConvertColumnIndexToChar(colIndex) + rowIndex.ToString();
                                    string mergeEnd = excelLib.ConvertColumnIndexToChar(colIndex + colSpanCountTemp - 1) + (rowIndex + rowSpanCount - 1).ToString();
                                    excelLib.MergeRangeCells(mergeStart, mergeEnd);
                                    if (colStyle != "")
                                    {
                                        excelLib.SetCellsStyle(mergeStart, mergeEnd, colStyle);
                                    }
                                    excelLib.SetOneCellValue(rowIndex, colIndex, xmlNDefault.InnerText);
                                    excelLib.SetCellsBorder(mergeStart, mergeEnd);
                                    colStyle = "";
                                }
                                // The next cell in the row starts right after this one's columns.
                                colIndex += colSpanCountTemp;
                            }
                            // rowSpanTotalCount only grows, so once any cell had a rowspan above
                            // 1, every later row sets the flag and the row after it gets the shift
                            // step.
                            if (rowSpanTotalCount > 1)
                            {
                                hasRowSpan = true;
                            }
                        }
                    }
                    // The copy at saveFilePath has to be saved before CloseExcelApplication, which
                    // saves the template in place and quits Excel.
                    excelLib.SaveExcel();
                    excelLib.CloseExcelApplication();
                }
                excelPath.success = true;
                excelPath.msg = "";
                excelPath.excelPath = excelReturnPath + saveFileName;
            }
            catch (Exception e)
            {
                // Cleanup runs under the same lock as the conversion, and any error it raises is
                // swallowed, so the original exception message is the one returned.
                try
                {
                    lock (excelLock)
                    {
                        excelLib.CloseExcelApplication();
                    }
                }
                catch
                {
                }
                // A failure returns an empty path with the message of the exception that stopped
                // the conversion.
                excelPath.success = false;
                excelPath.msg = e.Message;
                excelPath.excelPath = "";
            }
            return excelPath;
        }

        /// <summary>
        /// 生成随机文件名
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <returns>新文件名</returns> 
        private string GetRandomFileName(string fileName)
        {
            // The time parts are appended without zero padding, followed by a random value from 0
            // to 99 taken from a new Random instance.
            DateTime tm = DateTime.Now;
            Random rand = new Random();
            StringBuilder sbfile = new StringBuilder();
            sbfile.Append(tm.Year);
            sbfile.Append(tm.Month);
            sbfile.Append(tm.Day);
            sbfile.Append(tm.Hour);
            sbfile.Append(tm.Minute);
            sbfile.Append(tm.Second);
            sbfile.Append(rand.Next(100));
            return fileName + sbfile.ToString();
        }
        #region deleteFile开启线程，定时删除文件

        /// <summary>
        /// 开启线程
        /// </summary>
        /// <remarks>不在类构造函数中调用线程</remarks>
        protected void threadStart()
        {
            // System.Timers.Timer raises Elapsed on thread-pool threads, so the deletions keep
            // running after this short-lived thread ends.
            timer.Elapsed += new ElapsedEventHandler(timer_Tick);
            timer.Start();
        }

        /// <summary>
        /// 执行方法
        /// </summary>
        private void timer_Tick(object sender, ElapsedEventArgs e)
        {
            // Each tick compares only the hour and minute of now with clearTime; the seconds part
            // is never read.
            DateTime nowTime = DateTime.Now;
            try
            {
                // Only ExportedExcel is cleared, so report files under Report_XLSes are left in
                // place.
                string dir = EnvironmentTool.OutFilesDownloadPath + @"ExportedExcel";
                string[] Time = clearTime.Split(':');
                if (nowTime.Hour == Convert.ToInt32(Time[0]) && nowTime.Minute == Convert.ToInt32(Time[1])
                    && Directory.Exists(dir))
                {
                    string[] filenames = Directory.GetFiles(dir);
                    foreach (string oneFile in filenames)
                    {
                        // The first delete that throws, for example on a file that is still open,
                        // ends this tick's loop. The exception is swallowed, so the remaining
                        // files stay until a later matching tick.
                        File.Delete(oneFile);
                    }
                }
            }
            catch
            {

            }
        }
        #endregion

        #endregion
    }
    /// <summary>
    /// XLS报表服务返回类型（定死前台不需要变）
    /// </summary>
    public class ReportResult
    {
        /// <summary>
        /// 请求是否成功
        /// </summary>
        public bool success;
        /// <summary>
        /// 返回提示信息
        /// </summary>
        public string msg;
        /// <summary>
        /// Excel地址
        /// </summary>
        public string url;
        /// <summary>
        /// 更新时间
        /// </summary>
        public string lastGenDate;
    }
}
