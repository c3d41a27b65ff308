/*
 * Serves large-screen dashboard data, an office sign-in and a set of pass-through endpoints, and
 * every handler answers with a JSON text Message created through WebOperationContext.
 * GetFactoryData and GetFactoryProcessFlowChart read sensor rows and their real-time values from
 * the SCADA database. Each row gets an alarm state by matching its id against tag names held in an
 * in-memory DataTable. GetUserCode and GetPassPort make SOAP calls through QuerySoapWebServiceNew,
 * and GetUserCode then reuses or issues a token kept in the workflow database. Most other handlers
 * pass their arguments to Utils.Invoke together with the executing assembly's name, and they
 * serialize whatever it returns.
 */
using System.Net;
using System.Xml;
using CityServer.Lawer;
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System;
using System.Data.SqlClient;
using System.Reflection;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Linq;
using CityWorkFlow;

namespace CityServer.IntegratedServer
{
    public partial class REST : IREST
    {
        #region 个体档案大屏
        /// <summary>
        /// Builds the list in two passes over one connection and one command. The active alarms are
        /// loaded into alarmTable first. Then each sensor row is read, appended to activeFactories,
        /// and given its alarm state by searching alarmTable. The Fill must finish before the
        /// reader opens, because both use the same command and connection and only one can be
        /// active on it at a time.
        /// </summary>
        public Message GetFactoryData(string factory, string sensorType)
        {
            // Holds one entry per sensor row, in reader order. The steps after each Add edit only
            // the newest entry, so entries are never built out of order.
            List<CommonValueItemNew> activeFactories = new List<CommonValueItemNew>();

            // Receives the active-alarm rows for this request only. The reader loop searches them
            // by TagName and takes their Comment.
            DataTable alarmTable = new DataTable();
            // One connection is opened for every query in this method and is disposed when the
            // using block ends, including when a query throws.
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
            {
                conn.Open();
                // The same command object runs the alarm query, both column checks and the sensor
                // query in turn, and its CommandText is replaced each time.
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    // This query keeps only tags ending in "fail" or "fault" and takes their three
                    // newest transitions. ALM, ACK and RTN are mapped to sort keys 0, 1 and 2, and
                    // anything else to 3. A tag is returned as an active alarm when one of
                    // those rows is an ALM that is later than an RTN on the same tag, or when it
                    // has an ALM but no RTN among its three rows.
                    cmd.CommandText = @"with t as (
								select row_number()over(partition by TagName order by AlarmOrder) b,t6.* from
								(
									select * from
                                        (
                                            select row_number()over(partition by TagName order by Time desc) a,t4.* 
											from 
											(
												select distinct t1.TagName,
												case t2.AlarmTransition 
													when 'ALM' then '0'
													when 'ACK' then '1'
													when 'RTN' then '2'
													else '3'
												end as AlarmOrder,
												t1.Time,t3.Comment
												from [AlarmMaster] t1,
													[AlarmDetail] t2,
													[Comment] t3
												where t1.AlarmId = t2.AlarmId
												and t2.CommentId = t3.CommentId																									
												and (t1.TagName like '%fail' or t1.TagName like '%fault')																								
											)t4																								
                                        )t5 
										where a <= 3
									)t6
                                    )
                                    select t1.* from (select * from t where t.AlarmOrder = 0) t1 left join (select * from t where t.AlarmOrder = 2) t2 
                                    on t1.TagName = t2.TagName 
                                    where t2.TagName is null or t1.Time > t2.Time";
                    // Worked example for one tag whose three newest rows are ALM at 10:10, RTN at
                    // 10:05 and ALM at 10:00. Both ALM rows are paired with the RTN, and only
                    // 10:10 is later, so one row comes back. If the three rows are one ALM and two
                    // older RTNs, the ALM pairs with both, so alarmTable can hold the same tag
                    // twice.
                    using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
                    {
                        // Fill uses the connection that is already open and leaves it open for the
                        // commands that follow.
                        adapter.Fill(alarmTable);
                    }

                    // Collects the optional clauses for disabled sensors and stations. When
                    // neither column exists it stays empty, and the {0} below adds nothing to the
                    // query.
                    String sqlWhere = "";
                    // The "是否停用" columns are optional per database, so syscolumns is checked
                    // before the filter is added. Referencing a missing column would make the
                    // whole query fail.
                    cmd.CommandText = "select count(*) from syscolumns where id =  OBJECT_ID('Sensor') and name = '是否停用'";
                    // ExecuteScalar returns the single count, so a value of 1 means Sensor has the
                    // 是否停用 column and its clause is added.
                    if (Convert.ToInt32(cmd.ExecuteScalar()) > 0)
                        sqlWhere += " and (t1.是否停用 = 0 or t1.是否停用 is NULL) ";
                    // The Station check is independent of the Sensor check, so a database can get
                    // either clause alone, both, or neither.
                    cmd.CommandText = "select count(*) from syscolumns where id =  OBJECT_ID('Station') and name = '是否停用'";
                    if (Convert.ToInt32(cmd.ExecuteScalar()) > 0)
                        sqlWhere += " and (t2.是否停用 = 0 or t2.是否停用 is NULL) ";
                    // The four tables are inner-joined, so a sensor with no sensorRealTime row, no
                    // SensorType or no Station never appears. When both optional columns exist,
                    // rows are kept only where 是否停用 is 0 or NULL on the sensor and on the station.
                    cmd.CommandText = string.Format(@"select 
                                            t2.ID StationID,t2.Name StationName,
                                            t1.ID SensorID,t1.Name SensorName,t1.itemNo,t1.SensorTypeID,
	                                        t3.Name SensorTypeName,t3.Unit,
	                                        t4.LastValue,t4.LastTime 
                                        from Sensor t1,Station t2,
                                            SensorType t3, 
                                            sensorRealTime t4
                                        where t1.StationID = t2.ID
                                        and t1.ID = t4.SensorID 
                                        and t1.sensorTypeID = t3.ID {0} ",sqlWhere);
                    // The filters are appended after the Format so that factory and sensorType go
                    // in as parameters. Each appended clause starts with "and" and ends with a
                    // space, and the next clause relies on that trailing space.
                    if (!string.IsNullOrEmpty(factory))
                    {
                        // A null or empty factory skips this clause, so every station is returned.
                        cmd.CommandText += "and t2.Name = @factory ";
                        // AddWithValue types the parameter from the .NET string, so factory is
                        // compared as Unicode text against Station.Name.
                        cmd.Parameters.AddWithValue("@factory", factory);
                    }
                    if (!string.IsNullOrEmpty(sensorType))
                    {
                        // sensorType is bound as a string and compared with sensorTypeID, so SQL
                        // Server converts between the two types. Leaving it empty returns every
                        // sensor type.
                        cmd.CommandText += "and t1.sensorTypeID = @sensorType ";
                        cmd.Parameters.AddWithValue("@sensorType", sensorType);
                    }
                    // The same command is reused, so @factory and @sensorType stay on it. They are
                    // added only once per request.
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        // Each Read yields exactly one list entry. The alarm check and the sensor
                        // type 151 check below apply only to that entry before the next Read.
                        while (dr.Read())
                        {
                            // ToString on a NULL column gives the empty string through DBNull, so
                            // a sensor with no LastValue or LastTime gets "" rather than null.
                            // TrimEnd strips the trailing padding that fixed-width char columns
                            // carry.
                            activeFactories.Add(new CommonValueItemNew()
                            {
                                stationID = dr["StationID"].ToString().TrimEnd(),
                                stationName = dr["StationName"].ToString().TrimEnd(),
                                sensorID = dr["SensorID"].ToString().TrimEnd(),
                                sensorName = dr["SensorName"].ToString().TrimEnd(),
                                lastValue = dr["LastValue"].ToString().TrimEnd() ,
                                lastTime = dr["LastTime"].ToString().TrimEnd(),
                                style = "文本",
                                format = "",
                            });
                            //判断是否有未确认的报警信息,有的话，报警状态为报警
                            DataRow[] dataRow = null;
                            string sensorId = dr["SensorID"].ToString().TrimEnd().Split('.')[0];
                            // The alarm lookup tries three tag shapes in order and stops at the
                            // first that matches: "<id>.fail", "<id>.<any one char>fail" and
                            // ".<id>_fail", where the first two either begin with "<id>" or have a
                            // '.' just before it. The underscore in the second pattern is a
                            // one-character wildcard in DataTable LIKE, while "[_]" in the third
                            // means a literal underscore. The sensor id is cut at its first '.',
                            // so "12.3" is looked up as "12".
                            if (alarmTable.Select(string.Format("TagName like '%.{0}.fail' or TagName like '{0}.fail'", dr["SensorID"].ToString().TrimEnd().Split('.')[0])).Length != 0)
                                dataRow = alarmTable.Select(string.Format("TagName like '%.{0}.fail' or TagName like '{0}.fail'", dr["SensorID"].ToString().TrimEnd().Split('.')[0]));
                            else if (alarmTable.Select(string.Format("TagName like '%.{0}._fail' or TagName like '{0}._fail'", dr["SensorID"].ToString().TrimEnd().Split('.')[0])).Length != 0)
                                dataRow = alarmTable.Select(string.Format("TagName like '%.{0}._fail' or TagName like '{0}._fail'", dr["SensorID"].ToString().TrimEnd().Split('.')[0]));
                            else if (alarmTable.Select(string.Format("TagName like '%.{0}[_]fail'", dr["SensorID"].ToString().TrimEnd().Split('.')[0])).Length != 0)
                                dataRow = alarmTable.Select(string.Format("TagName like '%.{0}[_]fail'", dr["SensorID"].ToString().TrimEnd().Split('.')[0]));
                            // dataRow stays null only when none of the three patterns found a tag,
                            // and then alarmState and Comment keep the values the item was created
                            // with.
                            if (dataRow != null)
                            {
                                // Count - 1 always points at the entry added in this same
                                // iteration, because the Add above runs once per Read and nothing
                                // else adds to the list.
                                foreach (DataRow item in dataRow)
                                {
                                    // With several matching alarm rows, every row sets the same
                                    // state and the Comment is overwritten each time. The last
                                    // row's comment is the one that ends up in the response.
                                    activeFactories[activeFactories.Count - 1].alarmState = "报警";
                                    activeFactories[activeFactories.Count - 1].Comment = item["Comment"].ToString();
                                }
                            }
                            #region 独立监控项
                            //独立监控项有未知状态
                            if (activeFactories[activeFactories.Count - 1].alarmState == "正常" && dr["sensorTypeID"].ToString().TrimEnd() == "151")
                            {

                                // This applies only when alarmState is still 正常 and the trimmed
                                // sensorTypeID text is exactly "151". A lastValue of "0" gives 关.
                                // Any other text gives 开, including "" from a NULL value and
                                // "0.0".
                                activeFactories[activeFactories.Count - 1].alarmState = activeFactories[activeFactories.Count - 1].lastValue == "0" ? "关" : "开";
                            }
                            #endregion
                        }
                    }
                }
            }
            // Json.NET serializes the whole list at once. When no sensors match, the body is the
            // empty array "[]".
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(activeFactories), "application/json; charset=utf-8");
        }
        #endregion

        #region 流程图大屏
        /// <summary>
        /// Uses the same sensor query, filters and item shape as GetFactoryData, but fills
        /// alarmTable differently and matches tags with different patterns, so the two methods must
        /// be kept in step by hand.
        /// </summary>
        public Message GetFactoryProcessFlowChart(string factory, string sensorType)
        {
            List<CommonValueItemNew> activeFactories = new List<CommonValueItemNew>();

            // Here alarmTable starts as the one-row result of a count query, not as a set of alarm
            // rows.
            DataTable alarmTable = new DataTable();
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    // This count query fills alarmTable with a single column and no TagName, so
                    // TagName and Comment columns are added after the fill for the alarm lookups
                    // below.
                    cmd.CommandText = @"select count(zd.ID) from Station zd 
				                        left join StationType zdsx on zd.StationTypeID = zdsx.id
				                        left join Sensor cgq on zd.id = cgq.StationID
				                        left join SensorType cgqsx on cgq.SensorTypeID = cgqsx.id
				                        left join SensorRealTime ssz on cgq.id = ssz.SensorID";
                    // The count query left-joins Station to its type, sensors, sensor types and
                    // real-time values. Its single count value becomes the table's only row.
                    using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
                    {
                        adapter.Fill(alarmTable);
                    }
                    // Columns.Add(name) creates string columns, and the existing count row gets
                    // DBNull in both new columns. The Select filters and the Comment read below
                    // depend on these column names.
                    alarmTable.Columns.Add("TagName");
                    alarmTable.Columns.Add("Comment");

                    String sqlWhere = "";
                    // The same optional 是否停用 checks as in GetFactoryData are applied, so both
                    // screens filter sensors and stations the same way.
                    cmd.CommandText = "select count(*) from syscolumns where id =  OBJECT_ID('Sensor') and name = '是否停用'";
                    if (Convert.ToInt32(cmd.ExecuteScalar()) > 0)
                        sqlWhere += " and (t1.是否停用 = 0 or t1.是否停用 is NULL) ";
                    cmd.CommandText = "select count(*) from syscolumns where id =  OBJECT_ID('Station') and name = '是否停用'";
                    if (Convert.ToInt32(cmd.ExecuteScalar()) > 0)
                        sqlWhere += " and (t2.是否停用 = 0 or t2.是否停用 is NULL) ";
                    cmd.CommandText = string.Format(@"select 
                                            t2.ID StationID,t2.Name StationName,
                                            t1.ID SensorID,t1.Name SensorName,t1.itemNo,t1.SensorTypeID,
	                                        t3.Name SensorTypeName,t3.Unit,
	                                        t4.LastValue,t4.LastTime 
                                        from Sensor t1,Station t2,
                                            SensorType t3, 
                                            sensorRealTime t4
                                        where t1.StationID = t2.ID
                                        and t1.ID = t4.SensorID 
                                        and t1.sensorTypeID = t3.ID {0} ", sqlWhere);
                    if (!string.IsNullOrEmpty(factory))
                    {
                        cmd.CommandText += "and t2.Name = @factory ";
                        cmd.Parameters.AddWithValue("@factory", factory);
                    }
                    if (!string.IsNullOrEmpty(sensorType))
                    {
                        cmd.CommandText += "and t1.sensorTypeID = @sensorType ";
                        cmd.Parameters.AddWithValue("@sensorType", sensorType);
                    }
                    // The reader runs on the same command, so the @factory and @sensorType
                    // parameters added just above are sent with it.
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            activeFactories.Add(new CommonValueItemNew()
                            {
                                stationID = dr["StationID"].ToString().TrimEnd(),
                                stationName = dr["StationName"].ToString().TrimEnd(),
                                sensorID = dr["SensorID"].ToString().TrimEnd(),
                                sensorName = dr["SensorName"].ToString().TrimEnd(),
                                lastValue = dr["LastValue"].ToString().TrimEnd(),
                                lastTime = dr["LastTime"].ToString().TrimEnd(),
                                style = "文本",
                                format="",
                            });
                            //判断是否有未确认的报警信息,有的话，报警状态为报警
                            DataRow[] dataRow = null;
                            string sensorId = dr["SensorID"].ToString().TrimEnd().Split('.')[0];
                            // Unlike GetFactoryData, the first two patterns have no '.' before the
                            // id and no exact-name form. An id of "12" therefore also matches a
                            // tag such as "112.fail". The third pattern is the same one
                            // GetFactoryData uses.
                            if (alarmTable.Select(string.Format("TagName like '%{0}.fail'", dr["SensorID"].ToString().TrimEnd().Split('.')[0])).Length != 0)
                                dataRow = alarmTable.Select(string.Format("TagName like '%{0}.fail'", dr["SensorID"].ToString().TrimEnd().Split('.')[0]));
                            else if (alarmTable.Select(string.Format("TagName like '%{0}._fail'", dr["SensorID"].ToString().TrimEnd().Split('.')[0])).Length != 0)
                                dataRow = alarmTable.Select(string.Format("TagName like '%{0}._fail'", dr["SensorID"].ToString().TrimEnd().Split('.')[0]));
                            else if (alarmTable.Select(string.Format("TagName like '%.{0}[_]fail'", dr["SensorID"].ToString().TrimEnd().Split('.')[0])).Length != 0)
                                dataRow = alarmTable.Select(string.Format("TagName like '%.{0}[_]fail'", dr["SensorID"].ToString().TrimEnd().Split('.')[0]));
                            if (dataRow != null)
                            {
                                foreach (DataRow item in dataRow)
                                {
                                    activeFactories[activeFactories.Count - 1].alarmState = "报警";
                                    activeFactories[activeFactories.Count - 1].Comment = item["Comment"].ToString();
                                }
                            }
                            #region 独立监控项
                            //独立监控项有未知状态
                            if (activeFactories[activeFactories.Count - 1].alarmState == "正常" && dr["sensorTypeID"].ToString().TrimEnd() == "151")
                            {

                                // This is the same open/closed rule as GetFactoryData: for sensor
                                // type "151" still marked 正常, "0" gives 关 and any other text gives
                                // 开.
                                activeFactories[activeFactories.Count - 1].alarmState = activeFactories[activeFactories.Count - 1].lastValue == "0" ? "关" : "开";
                            }
                            #endregion
                        }
                    }
                }
            }
            // Returns the same JSON array form and content type as GetFactoryData.
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(activeFactories), "application/json; charset=utf-8");
        }
        #endregion

        #region OA会议系统
        /// <summary>
        /// Sends one SOAP call and returns the response as a new XmlDocument. The steps run in a
        /// fixed order: headers and request settings, then the encoded body, then the response. An
        /// HttpWebRequest's headers cannot change once its request stream has been opened.
        /// </summary>
        private XmlDocument QuerySoapWebServiceNew(string URL, String MethodName, Hashtable Pars)
        {
            //获取namespace,namespace为service引用路径结尾的字符
            string xmlns = GetNamespace(URL);
            //创建HTTP连接
            HttpWebRequest Httprequest = (HttpWebRequest)WebRequest.Create(URL);
            Httprequest.Method = "POST";
            // text/xml together with a SOAPAction header is the SOAP 1.1 form of the request.
            Httprequest.ContentType = "text/xml; charset=utf-8";
            //这一步是关键
            Httprequest.Headers.Add("SOAPAction", "\"" + xmlns + (xmlns.EndsWith("/") ? "" : "/") + MethodName + "\"");//网址加方法名
            SetWebRequest(Httprequest);
            // The body is encoded with the same namespace and method name as the header, so the
            // two describe the same operation.
            byte[] data = EncodeParsToSoap(Pars, xmlns, MethodName);

            WriteRequestData(Httprequest, data);

            // doc receives the parsed response, and doc2 becomes the copy that is returned.
            XmlDocument doc = new XmlDocument(), doc2 = new XmlDocument();

            // GetResponse throws on an HTTP error status, including a SOAP fault, and that
            // exception reaches the caller.
            doc = ReadXmlResponse(Httprequest.GetResponse());

            XmlNamespaceManager mgr = new XmlNamespaceManager(doc.NameTable);
            mgr.AddNamespace("soap", "http://schemas.xmlsoap.org/soap/envelope/");
            // The entire response, envelope included, is reparsed into doc2. Callers reading
            // InnerText therefore get the joined text of every node in the response, not just the
            // result element.
            string bodyStr = doc.InnerXml;
            doc2.LoadXml(bodyStr);
            return doc2;
        }
        /// <summary>
        /// Signs a user in through the office SOAP service and returns the login name with a
        /// workflow token. An empty SOAP result is sent back as a JSON empty string, with no token.
        /// </summary>
        public Message GetUserCode(string UserCode, string PassPort)
        {
            // The service address is fixed in code and the same value appears in GetPassPort, so
            // an endpoint change has to be made in both places.
            string URL = "http://oa.example/sslservice/SSLService.asmx";
            string result = "";
            string loginName = "";
            // token and tokenExpiration hold the values from the last flow_users row read, and
            // they stay empty when the user has no row.
            string token = "";
            string tokenExpiration = "";
            try
            {
                // Hashtable does not keep insertion order, so any encoding that walks it may emit
                // UserCode and PassPort in either order.
                XmlDocument doc = QuerySoapWebServiceNew(URL, "GetUserCode", new Hashtable() { { "UserCode", UserCode }, { "PassPort", PassPort } });
                // InnerText of the whole response is used as the user's 工号, so the response is
                // expected to carry a single text value.
                result = doc.InnerText;

                // An empty result returns before the workflow database is opened, so no token is
                // read or written. SerializeObject("") produces the two-character JSON text "".
                if (string.IsNullOrEmpty(result)) return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
                using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                {
                    conn.Open();
                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        bool exist = false;
                        // The lookup uses the 工号 text returned by the SOAP call as a parameter,
                        // not spliced into the SQL.
                        cmd.CommandText = "select * from flow_users where 工号 = @code";
                        cmd.Parameters.AddWithValue("@code", result);
                        using (SqlDataReader dr = cmd.ExecuteReader())
                        {
                            // If several flow_users rows share the 工号, the token and expiry from
                            // the last row read are the ones used.
                            while (dr.Read())
                            {
                                // A NULL token reads as "". That fails the IsNullOrEmpty test
                                // below and leads to a new token being issued.
                                token = dr["token"].ToString();
                                // A NULL tokenexpiration likewise reads as "". That also sends the
                                // flow to the branch that issues a new token, and Double.Parse is
                                // never reached for it.
                                tokenExpiration = dr["tokenexpiration"].ToString();
                                exist = true;
                            }
                        }
                        // A 工号 with no flow_users row gets no token. The response then carries the
                        // login name with an empty token.
                        if (exist)
                        {
                            DateTime basicTime = new DateTime(1970, 1, 1);
                            // An existing token is reused while its expiry, in milliseconds since
                            // 1970, is not yet past. Otherwise a new 32-hex-digit token is issued,
                            // valid for 30 days from now. A stored expiry that is not a number
                            // makes Double.Parse throw.
                            if (!string.IsNullOrEmpty(token) && !string.IsNullOrEmpty(tokenExpiration) && Double.Parse(tokenExpiration) >= Utils.ToMilliseconds1970(DateTime.Now))
                            {

                            }
                            else
                            {
                                // This branch runs for a missing token, a missing expiry, or an
                                // expiry earlier than now. For example, a stored token with a NULL
                                // expiry is replaced here.
                                token = Guid.NewGuid().ToString("N");
                                // The expiry is computed from DateTime.Now plus 30 days in the
                                // same unit the check above compares against, so later sign-ins
                                // reuse this token until that moment passes.
                                double exp = Utils.ToMilliseconds1970(DateTime.Now.AddDays(30));
                                // The UPDATE changes every row with this 工号. The @code parameter
                                // is still on the command from the SELECT above.
                                cmd.CommandText = "update flow_users set token = @token, tokenexpiration = " + exp.ToString() + " where 工号 = @code";
                                // @token is added after the SELECT has run, so the command now
                                // carries both @code and @token. The expiry goes into the SQL text
                                // through exp.ToString().
                                cmd.Parameters.AddWithValue("@token", token);
                                // The affected-row count is not checked, and the new token is
                                // returned to the caller either way.
                                cmd.ExecuteNonQuery();
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Only the message is rethrown, so the original exception type and stack trace are
                // lost.
                throw new Exception(ex.Message);
            }
            // result and token are placed into the JSON text exactly as they are, and an empty
            // token yields "token":"".
            return WebOperationContext.Current.CreateTextResponse("{\"loginName\":\"" + result + "\",\"token\":\"" + token + "\"}", "application/json; charset=utf-8");
        }
        /// <summary>
        /// Asks the same SOAP service for a value for UserID and passes its text straight through.
        /// </summary>
        public Message GetPassPort(string UserID)
        {
            string URL = "http://oa.example/sslservice/SSLService.asmx";
            string result = "";
            try
            {
                // The Hashtable holds a single entry, so parameter order does not matter for this
                // call.
                XmlDocument doc = QuerySoapWebServiceNew(URL, "GetPassPort", new Hashtable() { { "UserID", UserID } });
                result = doc.InnerText;
            }
            catch (Exception ex)
            {
                // As in GetUserCode, only the message text of a failure travels on.
                throw new Exception(ex.Message);
            }
            // The raw SOAP text is returned unchanged, with no JSON encoding, under a JSON content
            // type.
            return WebOperationContext.Current.CreateTextResponse(result, "application/json; charset=utf-8");
        }
        #endregion

        #region 市级指挥平台销售分析
        /// <summary>
        /// This is the name of the assembly these handlers run in, which is handed to Utils.Invoke.
        /// </summary>
        private static string _assmblyName
        {
            // The value is computed on every read rather than cached, and each handler below reads
            // it once per call.
            get
            {
                // GetExecutingAssembly returns the assembly this code is compiled into, so
                // renaming that assembly changes the name handed to Utils.Invoke.
                return Assembly.GetExecutingAssembly().GetName().Name;
            }
        }
        public Message GetWaterUserCountByNature()
        {
            // Every pass-through method below follows this same pattern. It calls Utils.Invoke
            // with the assembly name and its arguments in declared order, then serializes the
            // result to JSON. The arguments must stay in the order the target expects.
            object oResult = Utils.Invoke(_assmblyName, new object[] { });
            // SerializeObject(null) yields the text "null", so a null result still produces a
            // valid JSON body.
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(oResult),
                                    "application/json; charset=utf-8");
        }

        /// <summary>
        /// Takes no input, so Invoke gets an empty array, the same as GetWaterUserCountByNature.
        /// </summary>
        public Message GetWaterUserCountByUserType()
        {
            object oResult = Utils.Invoke(_assmblyName,new object[] { });
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(oResult),
                                    "application/json; charset=utf-8");
        }

        /// <summary>
        /// startTime and endTime are passed as raw strings. Nothing here parses or range-checks
        /// them, so an empty or malformed time reaches the target unchanged.
        /// </summary>
        public Message GetSalesVolumeHistory(string startTime, string endTime)
        {
            object oResult = Utils.Invoke(_assmblyName, new object[] { startTime, endTime });
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(oResult),
                                    "application/json; charset=utf-8");
        }

        /// <summary>
        /// Takes no request input, so the result depends only on what Utils.Invoke returns.
        /// </summary>
        public Message GetWaterChargeType()
        {
            object oResult = Utils.Invoke(_assmblyName, new object[] { });
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(oResult),
                                    "application/json; charset=utf-8");
        }

        /// <summary>
        /// type comes first, then the time range. GetSalesAnalysisData and
        /// GetSalesAnalysisDataByType below pass the same three values in the same order.
        /// </summary>
        public Message GetWaterChargeHistory(string type, string startTime, string endTime)
        {
            object oResult = Utils.Invoke(_assmblyName, new object[] { type, startTime, endTime });
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(oResult),
                                    "application/json; charset=utf-8");
        }

        public Message GetSalesAnalysisData(string type, string startTime, string endTime)
        {
            object oResult = Utils.Invoke(_assmblyName, new object[] { type, startTime, endTime });
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(oResult),
                                    "application/json; charset=utf-8");
        }
        public Message GetSalesAnalysisDataByType(string type, string startTime, string endTime)
        {
            object oResult = Utils.Invoke(_assmblyName, new object[] { type, startTime, endTime });
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(oResult),
                                    "application/json; charset=utf-8");
        }

        /// <summary>
        /// Only the time range is passed, with no type, unlike the three-argument sales handlers
        /// above.
        /// </summary>
        public Message GetWaterChargeByStation(string startTime, string endTime)
        {
            object oResult = Utils.Invoke(_assmblyName, new object[] { startTime, endTime });
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(oResult),
                                    "application/json; charset=utf-8");
        }
        #endregion

        #region 抄表数据统计
        /// <summary>
        /// type, startTime and endTime are forwarded in that order. GetMeterReadAnalysisDataByYear
        /// below builds an identical array.
        /// </summary>
        public Message GetMeterReadAnalysisData(string type,string startTime, string endTime)
        {
            object oResult = Utils.Invoke(_assmblyName, new object[] { type,startTime, endTime });
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(oResult),
                                    "application/json; charset=utf-8");
        }

        public Message GetMeterReadAnalysisDataByYear(string type, string startTime, string endTime)
        {
            object oResult = Utils.Invoke(_assmblyName, new object[] { type, startTime, endTime });
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(oResult),
                                    "application/json; charset=utf-8");
        }

        /// <summary>
        /// excludeRegion is a fourth string placed after the time range, and it is forwarded
        /// untouched, null included.
        /// </summary>
        public Message GetMeterReadData(string type, string startTime, string endTime, string excludeRegion)
        {
            object oResult = Utils.Invoke(_assmblyName, new object[] { type, startTime, endTime, excludeRegion });
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(oResult),
                                    "application/json; charset=utf-8");
        }
        #endregion

        #region 业扩工单统计
        /// <summary>
        /// name comes last, after the time range, and all four strings are forwarded as received.
        /// </summary>
        public Message GetUserChangeData(string type, string startTime, string endTime, string name)
        {
            object oResult = Utils.Invoke(_assmblyName, new object[] { type, startTime, endTime, name });
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(oResult),
                                    "application/json; charset=utf-8");
        }
        #endregion

        #region 市民热线

        /// <summary>
        /// type, startTime and endTime are forwarded as received, in the same order as the sales
        /// and meter handlers.
        /// </summary>
        public Message GetHotlineCaseCount(string type, string startTime, string endTime)
        {
            object oResult = Utils.Invoke(_assmblyName, new object[] { type, startTime, endTime });
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(oResult),
                                    "application/json; charset=utf-8");
        }

        /// <summary>
        /// station takes the first slot, where GetHotlineCaseCount puts type.
        /// </summary>
        public Message GetHotlineCaseRate(string station, string startTime, string endTime)
        {
            object oResult = Utils.Invoke(_assmblyName, new object[] { station, startTime, endTime });
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(oResult),
                                   "application/json; charset=utf-8");
        }

        /// <summary>
        /// The four counts arrive as int and are boxed into the array after station and date. The
        /// target must accept them as ints in this exact order: transferred, timely, satisfied,
        /// total.
        /// </summary>
        public Message AddHotlineCaseData(string station, string date, int transferred, int timely, int satisfied, int total)
        {
            object oResult = Utils.Invoke(_assmblyName, new object[] { station, date, transferred, timely, satisfied, total });
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(oResult),
                                   "application/json; charset=utf-8");
        }

        /// <summary>
        /// ID comes first, followed by the same six values AddHotlineCaseData sends, so the shared
        /// fields keep matching positions in edit and add.
        /// </summary>
        public Message EditHotlineCaseData(int ID, string station, string date, int transferred, int timely, int satisfied, int total)
        {
            object oResult = Utils.Invoke(_assmblyName, new object[] { ID, station, date, transferred, timely, satisfied, total });
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(oResult),
                                   "application/json; charset=utf-8");
        }

        /// <summary>
        /// Only the int ID is forwarded, and nothing here checks that it refers to an existing
        /// record.
        /// </summary>
        public Message DeleteHotlineCaseData(int ID)
        {
            object oResult = Utils.Invoke(_assmblyName, new object[] { ID });
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(oResult),
                                   "application/json; charset=utf-8");
        }
        #endregion

        #region 供水管网运维
        /// <summary>
        /// Uses the same type, startTime, endTime order as the hotline case count.
        /// </summary>
        public Message GetPipeDevOpsCaseCount(string type, string startTime, string endTime)
        {
            object oResult = Utils.Invoke(_assmblyName, new object[] { type, startTime, endTime });
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(oResult),
                                    "application/json; charset=utf-8");
        }

        /// <summary>
        /// Only the time range is forwarded, the same shape as GetWaterChargeByStation.
        /// </summary>
        public Message GetPipeDevOpsCaseCountByStation(string startTime, string endTime)
        {
            object oResult = Utils.Invoke(_assmblyName, new object[] { startTime, endTime });
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(oResult),
                                    "application/json; charset=utf-8");
        }
        #endregion

        #region 视频管理
        /// <summary>
        /// Takes no arguments, and the returned list is serialized as it is.
        /// </summary>
        public Message GetVideoLinkList()
        {
            object oResult = Utils.Invoke(_assmblyName, new object[] { });
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(oResult),
                                        "application/json; charset=utf-8");
        }

        /// <summary>
        /// Takes no arguments, like GetVideoLinkList.
        /// </summary>
        public Message GetVideoLinkListOfLayerName()
        {
            object oResult = Utils.Invoke(_assmblyName, new object[] { });
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(oResult),
                                        "application/json; charset=utf-8");
        }
        /// <summary>
        /// objectId, layerId and direction are boxed ints, while videoFile, subtitleFile and date
        /// stay strings, all in declared order.
        /// </summary>
        public Message AddVideoLink(int objectId, int layerId, string videoFile, string subtitleFile, int direction, string date)
        {
            object oResult = Utils.Invoke(_assmblyName, new object[] { objectId, layerId, videoFile, subtitleFile, direction, date });
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(oResult),
                                        "application/json; charset=utf-8");
        }

        /// <summary>
        /// Uses the same array shape as AddVideoLink, except that the string layerName sits where
        /// AddVideoLink puts the int layerId.
        /// </summary>
        public Message AddVideoLinkOfLayerName(int objectId, string layerName, string videoFile, string subtitleFile, int direction, string date)
        {
            object oResult = Utils.Invoke(_assmblyName, new object[] { objectId, layerName, videoFile, subtitleFile, direction, date });
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(oResult),
                                        "application/json; charset=utf-8");
        }

        /// <summary>
        /// Only the int ID is forwarded.
        /// </summary>
        public Message DeleteVideoLink(int ID)
        {
            object oResult = Utils.Invoke(_assmblyName, new object[] { ID });
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(oResult),
                                        "application/json; charset=utf-8");
        }
        #endregion

        #region 海康API
        /// <summary>
        /// Takes no input, and whatever configuration object comes back is serialized to JSON.
        /// </summary>
        public Message HiK_API_CONFIG()
        {
            object oResult = Utils.Invoke(_assmblyName, new object[] { });
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(oResult),
                                   "application/json; charset=utf-8");
        }

        /// <summary>
        /// uri and body are forwarded as strings, and body is not parsed or validated here.
        /// </summary>
        public Message HiK_API_POST(string uri, string body)
        {
            object oResult = Utils.Invoke(_assmblyName, new object[] { uri, body });
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(oResult),
                                   "application/json; charset=utf-8");
        }

        /// <summary>
        /// Unlike the neighbouring handlers, this goes straight to Product.HiK_API_POST instead of
        /// through Utils.Invoke, and it forwards uri and body.
        /// </summary>
        public Message HiK_API_POST_EVLENOR(string uri, string body, string conf)
        {
            // One video platform is configured (HiKApiUrl): the body goes to it as HiK_API_POST sends it.
            object oResult = Product.HiK_API_POST(uri, body);
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(oResult),
                                    "application/json; charset=utf-8");
        }

        /// <summary>
        /// parameters is forwarded beside uri as one string and is not split here.
        /// </summary>
        public Message HiK_API_GET(string uri, string parameters)
        {
            object oResult = Utils.Invoke(_assmblyName, new object[] { uri, parameters });
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(oResult),
                                   "application/json; charset=utf-8");
        }

        /// <summary>
        /// Takes no input, and its return value is serialized like any other Invoke result.
        /// </summary>
        public Message Reload_HiK_API_CONFIG()
        {
            object oResult = Utils.Invoke(_assmblyName, new object[] { });
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(oResult),
                                   "application/json; charset=utf-8");
        }

        /// <summary>
        /// A new CityServer.Services.REST instance is created on each call and its Message is
        /// returned as is. No JSON wrapping is added here, so the content type is whatever that
        /// method sets.
        /// </summary>
        public Message GeneratSubToken(string userName, string dbConnectionName)
        {
            // The token is the platform services' (rest/services.svc GeneratSubToken).
            return new CityServer.Services.REST().GeneratSubToken(userName, dbConnectionName);
        }

        /// <summary>
        /// code, geometry and type are forwarded as strings in that order.
        /// </summary>
        public Message SetHiKRegionLocation(string code, string geometry, string type)
        {
            object oResult = Utils.Invoke(_assmblyName, new object[] { code, geometry, type });
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(oResult),
                                   "application/json; charset=utf-8");
        }

        /// <summary>
        /// The five strings go in declared order. stationID comes before type, and stationName
        /// comes last.
        /// </summary>
        public Message SetHiKLocationHangup(string code, string name, string stationID, string type, string stationName)
        {
            object oResult = Utils.Invoke(_assmblyName, new object[] { code, name, stationID, type, stationName });
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(oResult),
                                   "application/json; charset=utf-8");
        }

        /// <summary>
        /// Takes no input, so Invoke gets an empty array.
        /// </summary>
        public Message GetHiKRegionLocation()
        {
            object oResult = Utils.Invoke(_assmblyName, new object[] { });
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(oResult),
                                   "application/json; charset=utf-8");
        }

        /// <summary>
        /// The request Stream goes into the array unread, so the target is what consumes it.
        /// Reading it here first would leave nothing for the target to read.
        /// </summary>
        public Message EditConfig(string visible, string pageUrl, System.IO.Stream stream)
        {
            object oResult = Utils.Invoke(_assmblyName, new object[] { visible, pageUrl, stream });
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(oResult),
                                    "application/json; charset=utf-8");
        }
        #endregion

        #region 应急工具
        /// <summary>
        /// ID and oid are boxed ints, followed by the guid and type strings, in that order.
        /// </summary>
        public Message GetEmergencyData(int ID, int oid, string guid,string type)
        {
            object oResult = Utils.Invoke(_assmblyName, new object[] { ID, oid, guid, type });
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(oResult),
                                   "application/json; charset=utf-8");
        }
        #endregion
    }
}
