/*
 * Copies data from remote sources into SQL Server tables: meter readers, each reader's monthly
 * reading assignments, daily meter-exchange check records, and user and charge details. Tables are
 * created on demand with an IF NOT EXISTS batch, and reading and exchange tables get the year
 * appended to their names. Each sync deletes the rows for its key (whole table, reader and month,
 * or day) and then inserts the fresh batch, so a rerun replaces data instead of doubling it. The
 * SOAP helpers work as a chain: the WSDL is read for the target namespace, an envelope is built
 * from a Hashtable of parameters, it is posted, and the reply is parsed into an XmlDocument.
 */
using CityServer.DataTypes;
using CityServer.Lawer;
using CityServer.WorkFlow;
using CityWorkFlow.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NPOI.HPSF;
using NPOI.HSSF.UserModel;
using NPOI.POIFS.FileSystem;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using System.Threading;
using System.Web.Hosting;
using System.Xml;
using CityServer.ExportExcel;
using CityServer.MapServer;
using System.Xml.Serialization;
using CityServer.IntegratedServer.GarteRel.supportClasses;

namespace CityServer.IntegratedServer
{
    public partial class REST : IREST
    {
        #region 抄表员管理
        /// <summary>
        /// Replaces the whole MeterReader table with the list from GetMeterReader and reports the
        /// deleted and inserted counts. When the list is empty the database is not touched and the
        /// message reports 0 and 0.
        /// </summary>
        public string UpdateMeterReader() {
            List<MeterReaderJSON> data = GetMeterReader();
            int deleteCount = 0;
            int insertCount = 0;
            if (data.Count > 0) {
                // The table is created only when sysobjects has no object named MeterReader. ID is
                // an identity column, so the INSERT below gives four values in the order ReaderID,
                // Name, Depart, Phone.
                string createTableSql = string.Format(@"IF NOT EXISTS (
	                                        SELECT
		                                        *
	                                        FROM
		                                        sysobjects
	                                        WHERE
		                                        name = '{0}'
                                        )
                                        BEGIN
	                                        CREATE TABLE {0} (
		                                        [ID] INT NOT NULL IDENTITY (1, 1),
		                                        [ReaderID] INT NULL,
		                                        [Name] VARCHAR (255) NULL,
		                                        [Depart] VARCHAR (255) NULL,
                                                [Phone] VARCHAR (255) NULL
	                                        ) 
                                            ALTER TABLE {0} ADD PRIMARY KEY ([ID])
                                        END", "MeterReader");
                // Each reader becomes one value tuple, with single quotes doubled so a name like
                // O'Neil is written as 'O''Neil'. The id goes in unquoted because the column is
                // INT.
                string[] datas = data.Select(item => string.Format("({0},'{1}','{2}','{3}')", item.id, QuickConvert.ToStringSafe(item.name, "").Replace("'", "''"), QuickConvert.ToStringSafe(item.depart, "").Replace("'", "''"), QuickConvert.ToStringSafe(item.phone, "").Replace("'", "''"))).ToArray();
                string deleteSql = "delete from MeterReader";
                // All readers go into one multi-row INSERT statement built from the tuples above.
                string insertSql = string.Format("insert into MeterReader values{0}", string.Join(",", datas));
                using (SqlConnection conn = new SqlConnection(ConnectionStringManager.GetConnString("gdb")))
                {
                    conn.Open();
                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        // The three statements reuse one command in a fixed order: ensure the
                        // table exists, clear it, then insert. ExecuteNonQuery returns the
                        // affected row counts that are reported at the end.
                        cmd.CommandText = createTableSql;
                        cmd.ExecuteNonQuery();
                        cmd.CommandText = deleteSql;
                        deleteCount = cmd.ExecuteNonQuery();
                        cmd.CommandText = insertSql;
                        insertCount = cmd.ExecuteNonQuery();
                    }
                }
            }
            string message = string.Format("已删除 {0} 条记录，插入 {1} 条记录", deleteCount, insertCount);
            return message;
        }
        #endregion
        
        #region 抄表
        /// <summary>
        /// Syncs one month of reading assignments for every reader into a per-year table. The date
        /// must be "yyyy.MM", or empty for the current month.
        /// </summary>
        public string UpdateMeterReadHistory(string date) {
            DateTime input = DateTime.Now;
            if (!string.IsNullOrEmpty(date))
            {
                // ParseExact throws FormatException for any other format, and this method does not
                // catch it.
                input = DateTime.ParseExact(date, "yyyy.MM", CultureInfo.CurrentCulture);
            }
            List<MeterReaderJSON> readerList = GetMeterReader();
            // Returns before any table is created when there are no readers.
            if (readerList.Count == 0) return "未查询到抄表员信息";
            // One table per year, so months of different years go to different tables.
            string tableName = "MeterReadHistory" + input.Year.ToString();
            // The compact year-month text, for example "…07" for July, is both stored in the Date
            // column and used as the key when old rows are deleted.
            string timeStr = input.ToString("yyyyMM"); 
            string createTableSql = string.Format(@"IF NOT EXISTS (
	                                        SELECT
		                                        *
	                                        FROM
		                                        sysobjects
	                                        WHERE
		                                        name = '{0}'
                                        )
                                        BEGIN
	                                        CREATE TABLE {0} (
		                                        [ID] INT NOT NULL IDENTITY (1, 1),
		                                        [UserID] VARCHAR (255) NULL,
		                                        [ReaderID] INT NULL,
		                                        [Date] VARCHAR (10) NULL
	                                        ) 
                                            ALTER TABLE {0} ADD PRIMARY KEY ([ID])
                                        END", tableName);
            int addCount = 0;
            List<string> errorList = new List<string>();
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.GetConnString("gdb")))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = createTableSql;
                    cmd.ExecuteNonQuery();
                    foreach (MeterReaderJSON reader in readerList)
                    {
                        // Starts as an empty list so that, when GetReadInfo throws, the finally
                        // block sees Count 0 and skips the database work for this reader.
                        List<ReadInfoJSON> readInfoList = new List<ReadInfoJSON>();
                        try
                        {
                            readInfoList = GetReadInfo(reader.id, input.ToString("yyyy.MM"));
                        }
                        catch (Exception ex) {
                            // A failure is recorded as "id,name,depart,message", and the loop goes
                            // on to the next reader.
                            errorList.Add(string.Format("{0},{1},{2},{3}", reader.id, reader.name, reader.depart, ex.Message));
                        }

                        finally
                        {
                            // The finally block runs after both success and failure. Only a
                            // non-empty result replaces data, so a reader whose fetch failed or
                            // returned nothing keeps the rows already stored for that month.
                            if (readInfoList.Count > 0)
                            {
                                // Deleting this reader's rows for the month first makes a rerun of
                                // the same month replace its rows rather than duplicate them.
                                string deleteSql = string.Format("delete from {0} where date = '{1}' and readerid = {2}", tableName, timeStr, reader.id); //先删除同一抄表员本月的抄表记录
                                cmd.CommandText = deleteSql;
                                cmd.ExecuteNonQuery();
                                int start = 0;
                                int total = readInfoList.Count;
                                // Pages of 900 keep each INSERT under SQL Server's limit of 1000
                                // rows in one VALUES list.
                                int pagesize = 900;//分页
                                do
                                {
                                    // Example with 2000 items: the pages cover indexes 0–899,
                                    // 900–1799 and 1800–1999. total goes 2000, 1100, 200, -700, so
                                    // the loop stops after three inserts.
                                    var listPaged = readInfoList.Where((item, index) => index >= start && index < (start + pagesize));
                                    // Each row is (UserID from the item's id as quoted text,
                                    // reader id, month text), which matches the three non-identity
                                    // columns in order.
                                    string insertSql = string.Format("insert into {0} values {1}", tableName, string.Join(",", listPaged.Select(item => string.Format("('{0}',{1},'{2}')", (item.id + "").Replace("'", "''"), reader.id, timeStr))));
                                    cmd.CommandText = insertSql;
                                    // Adds up the inserted rows across all pages and readers.
                                    // Deleted rows are not counted.
                                    addCount += cmd.ExecuteNonQuery();
                                    start += pagesize;
                                    total -= pagesize;
                                } while (total > 0);
                            }
                        }
                    }
                }

            }
            // Failed readers are listed after the count, one per line.
            string message = string.Format("成功同步 {0} 条记录{1}", addCount, errorList.Count > 0 ? "\n以下抄表员抄表记录同步失败:\n" + string.Join("\t\n", errorList) : "");
            return message;
        }
        #endregion

        #region 换表

        /// <summary>
        /// Syncs the meter-exchange check records of one day, given as "yyyy.MM.dd" or empty for
        /// today, into that year's WeekTaskHistory table. Exceptions thrown by
        /// UpdateMeterCircleRecord are not caught here.
        /// </summary>
        public string SyncMeterReadHistoryByDay(string date) {

            DateTime currentDate = DateTime.Now;
            if (!string.IsNullOrEmpty(date))
            {
                currentDate = DateTime.ParseExact(date, "yyyy.MM.dd", CultureInfo.CurrentCulture);
            }
            string currentDateStr = currentDate.ToString("yyyy.MM.dd");
            string tableName = "WeekTaskHistory" + currentDate.Year.ToString();
            // The table must exist before the day's rows can be deleted and inserted.
            if (!CheckTable(tableName)) return "数据库表创建失败";
            if (!UpdateMeterCircleRecord(currentDateStr, tableName))
            {
                return string.Format("{0}周检任务同步失败", currentDateStr);
            }
            return "同步成功";
        }


        /// <summary>
        /// Runs the same daily sync for every day from startDate to endDate, both included, and
        /// returns JSON whose failedRecords array lists the days that failed.
        /// </summary>
        public Message SyncMeterReadHistory(string startDate, string endDate) {
            DateTime d1, d2;
            try
            {
                 d1 = DateTime.ParseExact(startDate, "yyyy.MM.dd", CultureInfo.CurrentCulture);
                 d2 = DateTime.ParseExact(endDate, "yyyy.MM.dd", CultureInfo.CurrentCulture);
            }
            catch (Exception ex) {
                // A date that cannot be parsed gets a JSON message back instead of an exception.
                return WebOperationContext.Current.CreateTextResponse("{\"message\":\"时间格式错误,应为yyyy.MM.dd\"}", "application/json; charset=utf-8");
            }
            // The parsed dates are at midnight, while DateTime.Now carries the time of day. An end
            // date in the future is therefore cut to now, which still includes today because today
            // at midnight is not later than now.
            d2 = d2 > DateTime.Now ? DateTime.Now : d2;
            DateTime currentDate = d1;
            string tableName = "WeekTaskHistory" + d1.Year.ToString();
            List<string> failedRecords = new List<string>();
            if (!CheckTable(tableName)) return WebOperationContext.Current.CreateTextResponse("{\"message\":\"数据库表创建失败\"}", "application/json; charset=utf-8");
            // When startDate is after endDate the loop never runs, and the result has an empty
            // failedRecords array.
            while (currentDate <= d2) {
                // When the range crosses into a new year, the target table switches to that year's
                // table, which is checked first. A failed check stops the run, and the days
                // already synced stay written.
                if (tableName != "WeekTaskHistory" + currentDate.Year.ToString())
                {
                    tableName = "WeekTaskHistory" + currentDate.Year.ToString();
                    if (!CheckTable(tableName)) return WebOperationContext.Current.CreateTextResponse("{\"message\":\"数据库表创建失败\"}", "application/json; charset=utf-8");
                }
                // A day that returns false or throws is recorded, and the loop moves on to the
                // next day.
                try
                {
                    if (!UpdateMeterCircleRecord(currentDate.ToString("yyyy.MM.dd"), tableName))
                    {
                        failedRecords.Add(currentDate.ToString("yyyy.MM.dd"));
                    }
                }
                catch
                {
                    failedRecords.Add(currentDate.ToString("yyyy.MM.dd"));
                }
                currentDate = currentDate.AddDays(1);
            }
            // message is always empty here. Only failedRecords carries the outcome.
            string result = "{\"message\": \"\",\"failedRecords\":" + JsonConvert.SerializeObject(failedRecords) + "}";
            return WebOperationContext.Current.CreateTextResponse(result, "application/json; charset=utf-8");
         }

        /// <summary>
        /// Returns true only when the create-if-missing batch ran without an exception. Connection
        /// or SQL errors give false.
        /// </summary>
        private bool CheckTable(string tableName)
        {
            // The column names match the child element names read in UpdateMeterCircleRecord. The
            // INSERT there depends on this column order after the identity ID.
            string createTableSql = string.Format(@"IF NOT EXISTS (SELECT * FROM sysobjects WHERE name = '{0}') 
                            BEGIN CREATE TABLE {0} ([ID] INT NOT NULL IDENTITY (1, 1),
                            [站点] VARCHAR (255) NULL,[水表编号] VARCHAR (255) NULL,[水表位置] VARCHAR (255) NULL,
                            [水表口径] VARCHAR (100) NULL,[换表人] VARCHAR (10) NULL,[是否换表] int NULL,[Date] VARCHAR (100) NULL) 
                            ALTER TABLE {0} ADD PRIMARY KEY ([ID]) END",tableName);
            bool success = false;
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionStringManager.GetConnString("gdb")))
                {
                    conn.Open();
                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = createTableSql;
                        cmd.ExecuteNonQuery();
                        success = true;
                    }
                }
            }
            catch {
                return success;
            }
            return success;
        }

        /// <summary>
        /// Fetches one day's records from the SOAP method GetMeterCircleRecord and replaces that
        /// day's rows in tableName. When no records come back it returns true and leaves the table
        /// untouched. A missing element, or a 是否换表 value that is not an integer, throws out of this
        /// method.
        /// </summary>
        private bool UpdateMeterCircleRecord(string date, string tableName)
        {
            bool success = false;
            XmlDocument responseXMLDoc = QuerySoapWebService(YX_URL, "GetMeterCircleRecord", new Hashtable() { { "CDate", date } });
            //获得响应的主要数据
            XmlNode x = responseXMLDoc.SelectSingleNode("Record");
            List<string> datas = new List<string>();
            foreach (XmlNode node in x.ChildNodes)
            {
                // Every text field is trimmed and has its quotes doubled. 是否换表 goes through
                // int.Parse and is written unquoted because the column is int, and the date string
                // is stored as given.
                datas.Add(string.Format("('{0}','{1}','{2}','{3}','{4}',{5},'{6}')"
                    , node.SelectSingleNode("站点").InnerText.Trim().Replace("'", "''")
                    , node.SelectSingleNode("水表编号").InnerText.Trim().Replace("'", "''")
                    , node.SelectSingleNode("水表位置").InnerText.Trim().Replace("'", "''")
                    , node.SelectSingleNode("水表口径").InnerText.Trim().Replace("'", "''")
                    , node.SelectSingleNode("换表人").InnerText.Trim().Replace("'", "''")
                    , int.Parse(node.SelectSingleNode("是否换表").InnerText.Trim())
                    ,date
                    ));
            }

            if (datas.Count == 0) {
                return true;
            }
            //写入数据库
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.GetConnString("gdb")))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    // Deleting rows with the same Date first makes a rerun of a day replace its
                    // rows.
                    string deleteSql = string.Format("delete from {0} where Date = '{1}'", tableName, date); //重复则先删除
                    cmd.CommandText = deleteSql;
                    cmd.ExecuteNonQuery();
                    cmd.CommandText = string.Format("insert into {0} values {1}", tableName, string.Join(",", datas));
                    cmd.ExecuteNonQuery();
                    // success becomes true only after both the delete and the insert have run.
                    success = true;
                }
            }
            return success;
        }

        //将XML Document对象序列化成指定对象, 指定类型为 List<>
        //该方法用于将换表周检Record节点序列化成  List<MeterCircleRecord> 集合
        public static List<T> DeserializeToObject<T>(XmlDocument xml, List<T> list)
        {
            //获得响应的主要数据
            XmlNode x = xml.SelectSingleNode("Record");
            // Each child of the root Record element goes through JSON on its way to T.
            // SerializeXmlNode keeps the element name as a wrapping property, so
            // <Item><A>1</A></Item> becomes {"Item":{"A":"1"}}, and T must match that shape.
            // Results are appended to the given list, which is also returned.
            foreach (XmlNode node in x.ChildNodes)
            {
                //序列换成json
                string json = JsonConvert.SerializeXmlNode(node);
                //反序列换成解析的实体
                T t = JsonConvert.DeserializeObject<T>(json);
                list.Add(t);
            }
            return list;
        }

        public XmlDocument QuerySoapWebService(string URL, string MethodName, Hashtable Pars)
        {
            // The namespace is read from the WSDL on every call, so each query makes two HTTP
            // requests.
            return QuerySoapWebService(URL, MethodName, Pars, GetNamespace(URL));
        }

        private XmlDocument QuerySoapWebService(string URL, string MethodName, Hashtable Pars, string XmlNs)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(URL);
            request.Method = "POST"; //使用post方法提交
            request.ContentType = "text/xml; charset=utf-8";
            // SOAPAction is the namespace, a slash unless the namespace already ends with one,
            // then the method name. A namespace "ns/" and method GetUserInfo give
            // "ns/GetUserInfo", in double quotes.
            request.Headers.Add("SOAPAction", "\"" + XmlNs + (XmlNs.EndsWith("/") ? "" : "/") + MethodName + "\"");
            SetWebRequest(request); //调用方法，设置参数

            // The envelope has to be built before WriteRequestData, because ContentLength is set
            // from its byte length.
            byte[] data = EncodeParsToSoap(Pars, XmlNs, MethodName); //调用方法，构造SOAP信息
            WriteRequestData(request, data); //调用方法，将SOAP信息写入请求流 

            XmlDocument doc = new XmlDocument();

            XmlDocument doc2=new XmlDocument();
            doc2.XmlResolver = null;
            // GetResponse throws WebException for an HTTP error status. Callers see that
            // exception, and none is caught here.
            doc = ReadXmlResponse(request.GetResponse()); //调用方法，读取响应流
            XmlNamespaceManager mgr = new XmlNamespaceManager(doc.NameTable);
            mgr.AddNamespace("soap", "http://schemas.xmlsoap.org/soap/envelope/");
            string returnXml = doc.InnerXml;
            // The response text is parsed again into a second document with a null resolver, and
            // that second document is what callers get.
            doc2.LoadXml(returnXml);
            return doc2;
        }

        /// <summary>
        /// Downloads the service description at URL?WSDL and returns the value of the first
        /// targetNamespace attribute found anywhere in it.
        /// </summary>
        private string GetNamespace(string URL)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(URL + "?WSDL");
            SetWebRequest(request);
            
            WebResponse response = (WebResponse)request.GetResponse();
                       
            StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(sr.ReadToEnd());
            sr.Close();
            // When no targetNamespace attribute exists, SelectSingleNode returns null and reading
            // .Value throws.
            return doc.SelectSingleNode("//@targetNamespace").Value; //targetNamespace这个属性是在wsdl:definitions这个节点里面的
        }

        /// <summary>
        /// Builds Envelope &gt; Body &gt; method element &gt; one child per parameter and returns
        /// it as UTF-8 bytes. Parameters are appended in Hashtable key order, which the Hashtable
        /// does not fix.
        /// </summary>
        private byte[] EncodeParsToSoap(Hashtable Pars, string XmlNs, string MethodName)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<soap:Envelope xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"></soap:Envelope>");
            AddDelaration(doc);
            // Body has to be in the SOAP envelope namespace with the soap prefix, matching the
            // root element created above.
            XmlElement soapBody = doc.CreateElement("soap", "Body", "http://schemas.xmlsoap.org/soap/envelope/"); //在指定的命名空间内创建节点并定义命名空间的前缀
            XmlElement soapMethod = doc.CreateElement(MethodName);
            
            // The method element is created without a namespace URI and gets the service namespace
            // only as an xmlns attribute in the written text.
            soapMethod.SetAttribute("xmlns", XmlNs);
            foreach (string k in Pars.Keys)
            {
                XmlElement soapPar = doc.CreateElement(k);
                // Each value is turned into XML by ObjectToSoapXml, so special characters in a
                // string reach the element already escaped.
                soapPar.InnerXml = ObjectToSoapXml(Pars[k]);
                soapMethod.AppendChild(soapPar);
            }
            soapBody.AppendChild(soapMethod);
            doc.DocumentElement.AppendChild(soapBody);
            return Encoding.UTF8.GetBytes(doc.OuterXml);
        }

        /// <summary>
        /// Serializes the value with XmlSerializer and keeps only the root element's inner XML. A
        /// string "a&amp;b" is written as &lt;string&gt;a&amp;amp;b&lt;/string&gt;, and this
        /// returns "a&amp;amp;b". A null value throws at GetType.
        /// </summary>
        private string ObjectToSoapXml(object o)
        {
            
            XmlSerializer mySerializer = new XmlSerializer(o.GetType());
            MemoryStream ms = new MemoryStream();
            mySerializer.Serialize(ms, o);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(Encoding.UTF8.GetString(ms.ToArray()));
            if (doc.DocumentElement != null)
            {
                return doc.DocumentElement.InnerXml;
            }
            else
            {
                // Reached only when the parsed document has no root element.
                return o.ToString();
            }
        }

        private void SetWebRequest(HttpWebRequest request)
        {
            // The request authenticates with the credentials of the account the service runs
            // under.
            request.Credentials = CredentialCache.DefaultCredentials;
            // Timeout is in milliseconds, so 1000000 allows about 16.7 minutes per request.
            request.Timeout = 1000000;
        }

        private void WriteRequestData(HttpWebRequest request, byte[] data)
        {
            // ContentLength must be set before GetRequestStream, because the header cannot change
            // once writing has started.
            request.ContentLength = data.Length;
            Stream stream = request.GetRequestStream();
            stream.Write(data, 0, data.Length);
            stream.Close();
        }

        private XmlDocument ReadXmlResponse(WebResponse response)
        {
            // Reads the whole response body as UTF-8 text before parsing it.
            StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
            string retXml = sr.ReadToEnd();
            sr.Close();
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(retXml);
            return doc;
        }

        //添加xml声明
        private void AddDelaration(XmlDocument doc)
        {
            //增加XML声明
            XmlDeclaration xmldecl;
            // The declaration is placed before the root, so OuterXml starts with an XML
            // declaration that states UTF-8, matching the bytes that are sent.
            xmldecl = doc.CreateXmlDeclaration("1.0", "utf-8", null);

            doc.InsertBefore(xmldecl, doc.DocumentElement);
        }

        #endregion

        #region 用户缴费信息数据同步
        /// <summary>
        /// Connects to the SQL Server named by the arguments and reads every numeric account number
        /// from tableName. It then runs two phases. First it fetches user details in ranges of
        /// account numbers and merges them into the table. Then it fetches charge data for the
        /// current year in lists of about 5000 accounts and merges the latest month per user. Any
        /// failure returns a message with a stage code from 0 to 6, and batches merged before that
        /// stay written.
        /// </summary>
        public Message SyncUserAndChargeInfo(string ip, string database, string user, string password, string tableName)
        {
            
            Stopwatch watch1 = new Stopwatch();//测试webservice接口所花时间
            Stopwatch watch2 = new Stopwatch();//测试写入数据库所花时间
            Stopwatch watch3 = new Stopwatch();//用于监测当前方法整体所花时间
            watch3.Start();

            var message = "";
            SqlConnectionStringBuilder connectionBuilder = new SqlConnectionStringBuilder();
            // Null arguments become empty strings, so the builder never receives null.
            connectionBuilder.DataSource = ip ?? "";
            connectionBuilder.InitialCatalog = database ?? "";
            connectionBuilder.UserID = user ?? "";
            connectionBuilder.Password = password ?? "";
            connectionBuilder.IntegratedSecurity = false;
            string connectionString = connectionBuilder.ConnectionString;
            // Each dot-separated part of the table name is bracketed with "]" doubled, so
            // dbo.Users becomes [dbo].[Users] and a]b becomes [a]]b].
            string safeTableName = string.Join(".", (tableName ?? "").Split('.').Select(part => "[" + part.Replace("]", "]]") + "]").ToArray());

            var HIDList = new List<Int64>();

            //远程
            string YuanCheng_URL = "http://203.0.113.10/queryweb/service.asmx";

            DataSet watersDataset = new DataSet();
        
            SqlParameter waterTvp = null;


            try
            {
                using (SqlConnection conn = new SqlConnection(connectionString))
                {
                    conn.Open();
                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        // The pattern [^0-9|] matches any character that is not a digit or a
                        // vertical bar, so a row passes only when every character of the trimmed
                        // 户号 is one of those. Empty numbers and rows without 户主 are dropped.
                        // Sorting by the numeric value makes the range requests below follow
                        // ascending order.
                        cmd.CommandText = "select convert(bigint,ltrim(rtrim(户号))) 户号 from " + safeTableName + " where patindex('%[^0-9|]%',ltrim(rtrim(户号))) = 0 and 户号 <> '' and [户主] is not null and [户主]<>'' order by convert(bigint,ltrim(rtrim(户号)))";
                        using (SqlDataReader dr = cmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                HIDList.Add(Convert.ToInt64(dr["户号"]));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Each error message carries a stage code: 0 reading accounts, 1 and 4 calling the
                // service, 2 and 5 parsing, 3 and 6 merging.
                message = "同步时遇到错误：\r\n error : 0" + ex.Message;
                return WebOperationContext.Current.CreateTextResponse(message, "application/json; charset=utf-8");
            }

            //用于接收接口返回的数据
            XmlDocument xmlJsonDoc=null;

            //获取当前日期
            string YearMonthStart = DateTime.Now.Year.ToString() + ".01";
            // The charge phase asks for the first through the last month of the current year in
            // "yyyy.MM" form. The next statement reads HIDList[0], so an empty account list throws
            // there.
            string YearMonthEnd = DateTime.Now.Year.ToString() + ".12";
            
            //用于计数，每统计满20000户号发起一次接口调用
            int sum = 0;
            //记录起始户号
            string idStart = HIDList[0].ToString();

            //获取用户基础信息
            for (int i = 0; i < HIDList.Count; i++)
            {

                // sum counts accounts since the last call. The first call happens at i=19999 and
                // covers HIDList[0]..HIDList[19999]. sum then restarts at 1, and the next call
                // happens at i=39998 with the range HIDList[19999]..HIDList[39998]. The last index
                // always triggers a final call, so a single account gives the range [0,0].
                if (sum == 19999 || i == HIDList.Count - 1)
                {
                    string idEnd = HIDList[i].ToString();

                    try
                    {
                        watch1.Start();
                        xmlJsonDoc = QuerySoapWebService(YuanCheng_URL, "GetUserInfo", new Hashtable() { { "IDBegin", idStart }, { "IDEnd", idEnd } });
                        watch1.Stop();
                    }
                    catch (Exception ex)
                    {
                        // Retries up to three times, sleeping 10 seconds before each try and
                        // stopping at the first success. The elapsed-time check is already past 10
                        // seconds after the first sleep.
                        int count = 0;
                        DateTime start = DateTime.Now;
                        while (count < 3)
                        {
                            Thread.Sleep(10000);
                            try
                            {
                                if ((DateTime.Now - start).TotalSeconds > 10)
                                {
                                    watch1.Start();
                                    xmlJsonDoc = QuerySoapWebService(YuanCheng_URL, "GetUserInfo", new Hashtable() { { "IDBegin", idStart }, { "IDEnd", idEnd } });
                                    watch1.Stop();
                                    break;
                                }
                            }
                            catch { }
                            count++;
                        }
                        // Gives up with stage code 1 when xmlJsonDoc is still null after the
                        // retries.
                        if (xmlJsonDoc == null)
                        {
                            message = "同步时遇到错误：\r\n error : 1" + ex.Message + "[idStart:" + idStart + "IDEnd:" + idEnd + "]";
                            return WebOperationContext.Current.CreateTextResponse(message, "application/json; charset=utf-8");
                        }
                    }

                    #region 写入数据库
                    try
                    {
                        if (xmlJsonDoc != null)
                        {
                            // ReadXml infers tables from the reply. Tables[0] is later passed as
                            // the table-valued parameter, whose columns are matched to BulkUdt by
                            // position.
                            StringReader stringReader = new StringReader(xmlJsonDoc.InnerXml);
                            XmlTextReader xmlReader = new XmlTextReader(stringReader);
                            xmlReader.XmlResolver = null;
                            watersDataset.ReadXml(xmlReader);
                            // After parsing, the reply document is replaced with an empty one.
                            xmlJsonDoc = new XmlDocument();
                        }
                    }
                    catch (Exception ex)
                    {
                        message = "同步时遇到错误：\r\n error : 2" + ex.Message;
                        return WebOperationContext.Current.CreateTextResponse(message, "application/json; charset=utf-8");
                    }

                    try
                    {
                        using (SqlConnection conn = new SqlConnection(connectionString))
                        {
                            conn.Open();
                            using (SqlCommand cmd = conn.CreateCommand())
                            {
                                // The table type is dropped if it exists and then created again
                                // for every batch, so the type always matches this definition
                                // before the merge uses it.
                                cmd.CommandText = @"if exists(select * from sys.types where name = 'BulkUdt') drop Type BulkUdt
                                                CREATE TYPE BulkUdt AS TABLE (                                                    	                                               
                                                                             [用户号] [varchar](500),                                                                        
                                                                                [用水性质] [varchar](500),     
                                                                                [表册号] [varchar](500),
                                                                                [站点] [varchar](500),
                                                                                [站点序号] [int],
                                                                                [用户地址] [varchar](500),
                                                                                [用户名] [varchar](500),
                                                                                [表身号] [varchar](500),     
                                                                                [口径] [smallint],     
                                                                                [装表日期] [varchar](500),     
                                                                                [换表日期] [varchar](500),     
                                                                                [下次强检日期] [varchar](500),     
                                                                                [水费价格] [varchar](500),
                                                                                [污水费价格] [varchar](500),
                                                                                [二次加压费价格] [varchar](500),
                                                                                [旧表抄码] [varchar](500),
                                                                                [新表抄码] [varchar](500),
                                                                                [联系电话] [varchar](500),
                                                                                [手机号码] [varchar](500)
                                                                            )";
                                cmd.ExecuteNonQuery();

                                // The MERGE only updates accounts found in both tables. Remote
                                // users missing from the local table are not inserted, and local
                                // rows with no remote match are left as they are.
                                cmd.CommandText = @"merge into " + safeTableName + @" as local 
                                                        using @NewBulkTestTvp as remote
                                                        on local.户号 = remote.用户号                                                   
                                                        when matched then update set
                                                            户主 = remote.用户名,
                                                            地址 = remote.用户地址,
                                                            装表时间 = remote.装表日期,
                                                            换表时间 = remote.换表日期,
                                                            用水性质 = remote.用水性质,
                                                            所属营业所 = remote.站点,
                                                            污水费单价 = remote.污水费价格,
                                                            基本单价 = remote.水费价格,
                                                            二次加压费单价 = remote.二次加压费价格,
                                                            表册号 = remote.表册号,
                                                            表身号 = remote.表身号,
                                                            口径 = remote.口径,
                                                            下次强检时间 = remote.下次强检日期,
                                                            旧表抄码 = remote.旧表抄码,
                                                            新表抄码 = remote.新表抄码,
                                                            固定电话 = remote.联系电话,
                                                            手机号码 = remote.手机号码;";

                                waterTvp = cmd.Parameters.AddWithValue("@NewBulkTestTvp", watersDataset.Tables[0]);
                                waterTvp.SqlDbType = System.Data.SqlDbType.Structured;
                                // TypeName must name the table type created above, or SQL Server
                                // rejects the structured parameter.
                                waterTvp.TypeName = "dbo.BulkUdt";

                                watch2.Start();
                                cmd.ExecuteNonQuery();
                                watch2.Stop();
                                // The type is dropped after a successful merge. If the merge
                                // throws, the type stays until the next batch drops it before
                                // creating it again.
                                cmd.CommandText = "drop Type BulkUdt";
                                cmd.ExecuteNonQuery();
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        message = "同步时遇到错误：\r\n error : 3" + ex.Message;
                        return WebOperationContext.Current.CreateTextResponse(message, "application/json; charset=utf-8");
                    }
                    #endregion

                    //重置每次调用开始的户号
                    idStart = HIDList[i].ToString();
                    sum = 0;//重置条数
                    // Clear removes the rows but keeps the inferred tables, so the next ReadXml
                    // fills the same schema.
                    watersDataset.Clear();//重置数据集
                }
                sum++;
            }

            #region 1月权限用户
            // A new DataSet is used because the charge reply has a different shape from the user
            // reply.
            watersDataset = new DataSet();
            xmlJsonDoc = null;
            sum = 0;//重置条数
            var monthlyUserID = new List<string>();
            for (int i = 0; i < HIDList.Count; i++)
            {
                monthlyUserID.Add(HIDList[i].ToString());
                // The ID is added before the check. The first call happens at i=5000 with 5001 IDs
                // (indexes 0..5000), and each later call happens at i=10000, 15000 and so on with
                // 5000 IDs.
                if (sum == 5000 || i == HIDList.Count - 1)//每判断5000次时抛出接口
                {

                    #region 调用接口获得用户的缴费数据
                    try
                    {
                        watch1.Start();
                        // CID is the batch's account numbers joined with commas, and the period is
                        // fixed to the current year.
                        xmlJsonDoc = QuerySoapWebService(YuanCheng_URL, "GetChargeInfo", new Hashtable() { { "CYMBegin", YearMonthStart }, { "CYMEnd", YearMonthEnd }, { "CID", string.Join(",", monthlyUserID.ToArray()) } });
                        watch1.Stop();
                    }
                    catch (Exception ex)
                    {
                        int count = 0;
                        DateTime start = DateTime.Now;
                        while (count < 3)
                        {
                            Thread.Sleep(10000);
                            try
                            {
                                if ((DateTime.Now - start).TotalSeconds > 10)
                                {
                                    watch1.Start();
                                    xmlJsonDoc = QuerySoapWebService(YuanCheng_URL, "GetChargeInfo", new Hashtable() { { "CYMBegin", YearMonthStart }, { "CYMEnd", YearMonthEnd }, { "CID", string.Join(",", monthlyUserID.ToArray()) } });
                                    watch1.Stop();
                                    break;
                                }
                            }
                            catch { }
                            count++;
                        }
                        // Gives up with stage code 4 when xmlJsonDoc is still null after the
                        // retries.
                        if (xmlJsonDoc == null)
                        {
                            message = "同步时遇到错误：\r\n error : 4" + ex.Message;
                            return WebOperationContext.Current.CreateTextResponse(message, "application/json; charset=utf-8");
                        }
                    }

                    #endregion

                    #region 写入数据库
                    try
                    {
                        if (xmlJsonDoc != null)
                        {
                            StringReader stringReader = new StringReader(xmlJsonDoc.InnerXml);
                            XmlTextReader xmlReader = new XmlTextReader(stringReader);
                            xmlReader.XmlResolver = null;
                            watersDataset.ReadXml(xmlReader);
                            xmlJsonDoc = new XmlDocument();
                        }
                    }
                    catch (Exception ex)
                    {
                        message = "同步时遇到错误：\r\n error : 5" + ex.Message;
                        return WebOperationContext.Current.CreateTextResponse(message, "application/json; charset=utf-8");
                    }

                    try
                    {
                        // An empty reply skips the database work for this batch.
                        if (watersDataset.Tables.Count > 0 && watersDataset.Tables[0].Rows.Count > 0)
                        {
                            using (SqlConnection conn = new SqlConnection(connectionString))
                            {
                                conn.Open();
                                using (SqlCommand cmd = conn.CreateCommand())
                                {
                                    // BulkUdt1 is dropped if it exists and then created again
                                    // before each merge. Unlike BulkUdt, it is not dropped
                                    // afterwards.
                                    cmd.CommandText = @"if exists(select * from sys.types where name = 'BulkUdt1') drop Type BulkUdt1
                                            CREATE TYPE BulkUdt1 AS TABLE(                                                    
                                                 [用户号] [varchar](500) NULL,
                                                 [用水量] [int] NULL,
                                                 [用水年月] [varchar](500) NULL,
                                                 [上次抄码] [int] NULL,	                                             
                                                 [本次抄码] [int] NULL,	                                                
                                                 [实销金额] [float] NULL,
                                                 [滞纳金] [float] NULL,
                                                 [缴费金额] [float] NULL,
                                                 [应收金额] [float] NULL,
                                                 [收费类别] [varchar](500) NULL);";

                                    cmd.ExecuteNonQuery();

                                    //与正式环境上的存储过程的逻辑保持一致,合服的话需要修改
                                    cmd.CommandText = "merge into " + safeTableName + " as local ";
                                    // row_number partitioned by 用户号 and ordered by 用水年月 descending
                                    // keeps one row per user, the latest month. 用水年月 is text, so
                                    // zero-padded months sort correctly: ".11" wins over ".03" in
                                    // the same year.
                                    cmd.CommandText += "using (select 用户号,用水量,用水年月,上次抄码,本次抄码,实销金额,滞纳金,缴费金额,应收金额,收费类别 from (select row_number() OVER (PARTITION BY 用户号 ORDER BY 用水年月 desc) row,* from @NewBulkTestTvp1) r where r.row = 1) as t ";
                                    cmd.CommandText += "on local.户号 = t.用户号 ";
                                    cmd.CommandText += "when matched then update set ";
                                    cmd.CommandText += " 用水量 = t.用水量";
                                    cmd.CommandText += " ,用水年月 = t.用水年月";
                                    cmd.CommandText += " ,上次抄码 = t.上次抄码";
                                    cmd.CommandText += " ,本次抄码 = t.本次抄码";
                                    cmd.CommandText += " ,实销金额 = t.实销金额";
                                    cmd.CommandText += " ,滞纳金 = t.滞纳金";
                                    cmd.CommandText += " ,缴费金额 = t.缴费金额";
                                    // The remote 应收金额 is written into the local column 应收水费.
                                    cmd.CommandText += " ,应收水费 = t.应收金额";
                                    cmd.CommandText += " ,收费类别 = t.收费类别;";

                                    waterTvp = cmd.Parameters.AddWithValue("@NewBulkTestTvp1", watersDataset.Tables[0]);
                                    waterTvp.SqlDbType = System.Data.SqlDbType.Structured;
                                    waterTvp.TypeName = "dbo.BulkUdt1";
                                    watch2.Start();
                                    cmd.ExecuteNonQuery();
                                    watch2.Stop();
                                }

                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        message = "同步时遇到错误：\r\n error : 6" + ex.Message;
                        return WebOperationContext.Current.CreateTextResponse(message, "application/json; charset=utf-8");
                    }
                    #endregion
                    // Resets the counter, the ID list and the rows so the next batch starts empty.
                    sum = 0;//重置条数
                    monthlyUserID.Clear();//重置数据集
                    watersDataset.Clear();//重置数据集
                }
                sum++;
            }
            #endregion

            watch3.Stop();
            // watch1 and watch2 only pause between Start and Stop, so they add up the time of
            // every service call and every merge across both phases. All three times are reported
            // in minutes with two decimals.
            message = "同步完成\r\n调用接口所花时间为：" + watch1.Elapsed.TotalMinutes.ToString("0.00") + "分、\r\n，同步数据到表所花时间为：" + watch2.Elapsed.TotalMinutes.ToString("0.00") + "分 \r\n总时间：" + watch3.Elapsed.TotalMinutes.ToString("0.00") + "分";
            return WebOperationContext.Current.CreateTextResponse(message, "application/json; charset=utf-8");

        }

        #endregion
    }

    
}
