/*
 * Exposes a WCF REST service that stores, lists and deletes named drawing records in a
 * DYNAMICPAINTING table, and reports patrol statistics. Each drawing operation reads the workflow
 * connection string and database type from ConnectionStringManager, opens a fresh connection per
 * call, and runs the same SQL through either the SqlClient or the OracleClient provider. Each POST
 * variant reads a form-encoded body, parses it into name/value pairs and calls the matching GET
 * method, so both routes share one implementation. Drawing errors are caught and returned as
 * IsSuccess false with the exception message, while the patrol query returns null on failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using System.Data.OracleClient;
using CityServer.Lawer;
using CityServer.OMS.InfoExchange.supportClasses;
using Newtonsoft.Json;

namespace CityServer.OMS.InfoExchange
{
    /// <summary>
    /// Pairs each GET route with a POST route on the same path; GetRollingInfo returns a raw
    /// Message so the handler writes its own JSON body instead of a serialized contract type.
    /// </summary>
    [ServiceContract(Namespace = "http://www.gisvendor.example/civ")]
    public interface IREST
    {
				/// <summary>
				/// 插入动态绘图信息
				/// </summary>
				/// <param name="name">名称</param>
				/// <param name="graphics">图形信息</param>
				/// <returns></returns>
				[OperationContract]
				[WebGet(UriTemplate = "InsertDynamicPainting?name={NAME}&graphics={GRAPHICS}", ResponseFormat = WebMessageFormat.Json)]
				InsertDynamicDrawPainting InsertDynamicPainting(string name, string graphics);

				/// <summary>
				/// 插入动态绘图信息
				/// </summary>
				/// <param name="stream">
				/// 表单格式：
				/// name=NAME&graphics=GRAPHICS
				/// </param>
				/// <returns></returns>
				[OperationContract]
				[WebInvoke(UriTemplate = "InsertDynamicPainting", ResponseFormat = WebMessageFormat.Json)]
				InsertDynamicDrawPainting InsertDynamicPaintingPost(Stream stream);

				/// <summary>
				/// 获取动态绘图信息
				/// </summary>
				/// <returns></returns>
				[OperationContract]
				[WebGet(UriTemplate = "GetDynamicPaintings", ResponseFormat = WebMessageFormat.Json)]
				GetDynamicDrawPaintings GetDynamicPaintings();

				/// <summary>
				/// 删除动态绘图信息
				/// </summary>
				/// <param name="ids">
				/// ids=IDS
				/// 如需批量删除，以","分隔
				/// </param>
				/// <returns></returns>
				[OperationContract]
				[WebGet(UriTemplate = "DeleteDynamicPainting?ids={IDS}", ResponseFormat = WebMessageFormat.Json)]
				DeleteDynamicDrawPainting DeleteDynamicPainting(string ids);

				/// <summary>
				/// 删除动态绘图信息
				/// </summary>
				/// <param name="stream">
				/// 表单格式：
				/// ids=IDS
				/// 如需批量删除，以","分隔
				/// </param>
				/// <returns></returns>
				[OperationContract]
				[WebInvoke(UriTemplate = "DeleteDynamicPainting", ResponseFormat = WebMessageFormat.Json)]
				DeleteDynamicDrawPainting DeleteDynamicPaintingPost(Stream stream);

				/// <summary>
				/// 获取巡检信息
				/// </summary>
				/// <returns></returns>
				[OperationContract]
				[WebGet(UriTemplate = "GetRollingInfo", ResponseFormat = WebMessageFormat.Json)]
				Message GetRollingInfo();

				/// <summary>
				/// 获取巡检信息
				/// </summary>
				/// <returns></returns>
				[OperationContract]
				[WebInvoke(UriTemplate = "GetRollingInfo", ResponseFormat = WebMessageFormat.Json)]
				Message GetRollingInfoPost();
    }

		/// <summary>
		/// Concurrent calls may enter the same instance, which holds no fields; each method opens
		/// and disposes its own connection.
		/// </summary>
		[AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
		[ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, MaxItemsInObjectGraph = 65536000)]
		public class REST : IREST
		{
			/// <summary>
			/// 插入动态绘图信息
			/// </summary>
			/// <param name="name">名称</param>
			/// <param name="graphics">图形</param>
			/// <returns></returns>
			public InsertDynamicDrawPainting InsertDynamicPainting(string name, string graphics)
			{
				// Provider choice depends on WorkflowDbType: here only SQLSERVER (any case) takes
				// the SqlClient branch and every other value goes to Oracle, the reverse of the
				// ORACLE test used by GetDynamicPaintings and DeleteDynamicPainting.
				var connectStr = ConnectionStringManager.WorkflowConnectionString;
				var workflowDbType = ConnectionStringManager.WorkflowDbType;
				var result = new InsertDynamicDrawPainting();
				if (workflowDbType.ToUpper() == "SQLSERVER")
				{
					using (var connection = new System.Data.SqlClient.SqlConnection(connectStr))
					{
						try
						{
							connection.Open();

							// Names act as unique keys: the count must be zero before the insert
							// runs, otherwise the call reports that the scheme name already
							// exists. A null name is compared and stored as an empty string.
							var selectCommand = new System.Data.SqlClient.SqlCommand(
								"select count(*) from DYNAMICPAINTING where name=@name", connection);
							selectCommand.Parameters.AddWithValue("@name", name ?? "");
							if (Convert.ToInt32(selectCommand.ExecuteScalar()) <= 0)
							{
								selectCommand.Dispose();

								var insertCommand = new System.Data.SqlClient.SqlCommand(
									"insert into DYNAMICPAINTING (name,graphics) values(@name,@graphics)", connection);
								insertCommand.Parameters.AddWithValue("@name", name ?? "");
								insertCommand.Parameters.AddWithValue("@graphics", graphics ?? "");
								insertCommand.ExecuteNonQuery();
								insertCommand.Dispose();

								connection.Close();
							}
							else
							{
								connection.Close();
								result.IsSuccess = false;
								result.Msg = "该方案名已存在，请重试";
								return result;
							}
						}
						catch (Exception ex)
						{
							// Any failure to open, query or insert is reported through Msg with
							// IsSuccess false; the using block still disposes the connection.
							result.IsSuccess = false;
							result.Msg = ex.Message;
							return result;
						}
					}
				}
				else //Oracle
				{
					using (var connection = new System.Data.OracleClient.OracleConnection(connectStr))
					{
						try
						{
							connection.Open();

							var selectCommand = new System.Data.OracleClient.OracleCommand(
								"select count(*) from DYNAMICPAINTING where name=:name", connection);
							selectCommand.Parameters.AddWithValue("name", name ?? "");
							if (Convert.ToInt32(selectCommand.ExecuteScalar()) <= 0)
							{
								selectCommand.Dispose();					
								
								var insertCommand = new System.Data.OracleClient.OracleCommand(
									"insert into DYNAMICPAINTING (name,graphics) values(:name,:graphics)", connection);
								insertCommand.Parameters.AddWithValue("name", name ?? "");
								// Graphics is bound explicitly as an OracleType.Clob parameter
								// rather than through AddWithValue, and unlike the SQL Server
								// branch a null graphics value is passed as is rather than
								// replaced by an empty string.
								var typeParam = new System.Data.OracleClient.OracleParameter("graphics", System.Data.OracleClient.OracleType.Clob);
								typeParam.Value = graphics;								
								insertCommand.Parameters.Add(typeParam);
								insertCommand.ExecuteNonQuery();
								insertCommand.Dispose();

								connection.Close();
							}
							else
							{
								connection.Close();
								result.IsSuccess = false;
								result.Msg = "该方案名已存在，请重试";
								return result;
							}
						}
						catch (Exception ex)
						{
							result.IsSuccess = false;
							result.Msg = ex.Message;
							return result;
						}
					}
				}

				// Reached only after the insert ran; the duplicate-name and failure paths have
				// already returned.
				result.IsSuccess = true;
				return result;
			}

			public InsertDynamicDrawPainting InsertDynamicPaintingPost(Stream stream)
			{
				// Reads the whole body with the system default code page, then ParseQueryString
				// URL-decodes it; the body name=a&graphics=b leads to InsertDynamicPainting("a",
				// "b"), and a missing key arrives as null.
				using (StreamReader Reader = new StreamReader(stream, Encoding.Default))
				{
					string temp = Reader.ReadToEnd();
					System.Collections.Specialized.NameValueCollection para = System.Web.HttpUtility.ParseQueryString(temp);
					return InsertDynamicPainting(para["name"], para["graphics"]);
				}
			}

			/// <summary>
			/// 获取动态绘图信息
			/// </summary>
			/// <returns></returns>
			public GetDynamicDrawPaintings GetDynamicPaintings()
			{
				var connectStr = ConnectionStringManager.WorkflowConnectionString;
				var workflowDbType = ConnectionStringManager.WorkflowDbType;
				var result = new GetDynamicDrawPaintings();

				// Rows come back newest first by id; every column goes through ToString, so a
				// database NULL becomes an empty string and ID is returned as text.
				if (workflowDbType.ToUpper() == "ORACLE")
				{
					using (var connection = new System.Data.OracleClient.OracleConnection(connectStr))
					{
						try
						{
							connection.Open();

							var selectCommand = new System.Data.OracleClient.OracleCommand(
								string.Format("select id,name,graphics from DYNAMICPAINTING order by id desc"),
								connection);
							var reader = selectCommand.ExecuteReader();
							while (reader.Read())
							{
								var paint = new DynamicDrawPainting();
								paint.ID = reader["id"].ToString();
								paint.Name = reader["name"].ToString();
								paint.Graphics = reader["graphics"].ToString();
								result.GraphicsList.Add(paint);
							}
							reader.Dispose();
							selectCommand.Dispose();
						}
						catch (Exception ex)
						{
							// On failure GraphicsList keeps any rows read before the exception,
							// alongside IsSuccess false.
							result.IsSuccess = false;
							result.Msg = ex.Message;
							return result;
						}
					}
				}
				else //SqlServer
				{
					using (var connection = new System.Data.SqlClient.SqlConnection(connectStr))
					{
						try
						{
							connection.Open();

							var selectCommand = new System.Data.SqlClient.SqlCommand(
								string.Format("select id,name,graphics from DYNAMICPAINTING order by id desc"),
								connection);
							var reader = selectCommand.ExecuteReader();
							while (reader.Read())
							{
								var paint = new DynamicDrawPainting();
								paint.ID = reader["id"].ToString();
								paint.Name = reader["name"].ToString();
								paint.Graphics = reader["graphics"].ToString();
								result.GraphicsList.Add(paint);
							}
							reader.Dispose();
							selectCommand.Dispose();
						}
						catch (Exception ex)
						{
							result.IsSuccess = false;
							result.Msg = ex.Message;
							return result;
						}
					}
				}

				// Set only when the chosen branch finished without an exception; an empty table
				// gives success with an empty list.
				result.IsSuccess = true;
				
				return result;			
			}

			/// <summary>
			/// 删除动态绘图信息
			/// </summary>
			/// <param name="ids">删除的id集合，用","分割</param>
			/// <returns></returns>
			public DeleteDynamicDrawPainting DeleteDynamicPainting(string ids)
			{
				var connectStr = ConnectionStringManager.WorkflowConnectionString;
				var workflowDbType = ConnectionStringManager.WorkflowDbType;
				var result = new DeleteDynamicDrawPainting();
				// Null or empty ids yields no parameters, so the statement below becomes "in ()",
				// which the database rejects, and the catch returns IsSuccess false.
				var idArray = string.IsNullOrEmpty(ids) ? new string[0] : ids.Split(',');
				
				if (workflowDbType.ToUpper() == "ORACLE")
				{
					using (var connection = new System.Data.OracleClient.OracleConnection(connectStr))
					{
						try
						{
							connection.Open();

							var deleteCommand = new System.Data.OracleClient.OracleCommand("", connection);
							var paramNames = new List<string>();
							// Each id gets its own bind parameter, so values never enter the SQL
							// text; for ids "3,7" this builds "delete from DYNAMICPAINTING where
							// id in (:id0,:id1)" with id0=3 and id1=7. Pieces are not trimmed, and
							// the Oracle parameter names are added without the colon.
							for (int i = 0; i < idArray.Length; i++)
							{
								paramNames.Add(":id" + i);
								deleteCommand.Parameters.AddWithValue("id" + i, idArray[i]);
							}
							deleteCommand.CommandText = string.Format("delete from DYNAMICPAINTING where id in ({0})", string.Join(",", paramNames));
							deleteCommand.ExecuteNonQuery();
							deleteCommand.Dispose();
						}
						catch (Exception ex)
						{
							result.IsSuccess = false;
							result.Msg = ex.Message;
							return result;
						}
					}
				}
				else //SqlServer
				{
					using (var connection = new System.Data.SqlClient.SqlConnection(connectStr))
					{
						try
						{
							connection.Open();

							var deleteCommand = new System.Data.SqlClient.SqlCommand("", connection);
							var paramNames = new List<string>();
							for (int i = 0; i < idArray.Length; i++)
							{
								// Same construction with @-prefixed names, giving "id in
								// (@id0,@id1)" for "3,7".
								paramNames.Add("@id" + i);
								deleteCommand.Parameters.AddWithValue("@id" + i, idArray[i]);
							}
							deleteCommand.CommandText = string.Format("delete from DYNAMICPAINTING where id in ({0})", string.Join(",", paramNames));
							deleteCommand.ExecuteNonQuery();
							deleteCommand.Dispose();						
						}
						catch (Exception ex)
						{
							result.IsSuccess = false;
							result.Msg = ex.Message;
							return result;
						}
					}
				}

				result.IsSuccess = true;
				// IdList echoes every requested id, so "3,7" gives "3" and "7" whether or not a
				// row with that id existed; ids is non-empty here because the empty case failed
				// above.
				foreach (string id in ids.Split(','))
				{
					result.IdList.Add(id);
				}

				return result;
			}

			public DeleteDynamicDrawPainting DeleteDynamicPaintingPost(Stream stream)
			{
				using (StreamReader Reader = new StreamReader(stream, Encoding.Default))
				{
					string temp = Reader.ReadToEnd();
					System.Collections.Specialized.NameValueCollection para = System.Web.HttpUtility.ParseQueryString(temp);
					return DeleteDynamicPainting(para["ids"]);
				}
			}

			#region 获取巡检信息
			/// <summary>
			/// The POST route has no body to read and simply runs the GET implementation.
			/// </summary>
			public Message GetRollingInfoPost() {
				return GetRollingInfo();
			}
			/// <summary>
			/// 获取切换信息数据
			/// </summary>
			/// <returns></returns>
			public Message GetRollingInfo() {
				// Counts start empty, so a missing row or null scalar leaves a blank in the
				// message text.
				string patrolmanCount = "";
				string patrolmanOnlineCount = "";
				string patrolEventCount = "";
				// Patrol figures use their own connection string and always go through SQL Server,
				// regardless of WorkflowDbType.
				using (var connection = new System.Data.SqlClient.SqlConnection(ConnectionStringManager.PatrolConnectionString)) {
					try {
						connection.Open();
						// Cross-joining two single-row derived tables yields one row: column 0
						// counts patrolmen with EXIST=1, column 1 those that also have STATE=1.
						using (System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand(@"select * from (select COUNT(*) as total from PATROLMAN where EXIST=1) as t1, (select COUNT(*) as online from PATROLMAN where EXIST=1 and STATE=1) as t2 ",connection)) {
							using (System.Data.SqlClient.SqlDataReader reader = command.ExecuteReader()) {
								if(reader.Read()) {
									patrolmanCount = reader[0].ToString();
									patrolmanOnlineCount = reader[1].ToString();
								}
							}

							// Counts events whose REPORT_TIME is after the start of the current
							// server day, compared against the date as yyyy-MM-dd text; the
							// command is reused only after the reader's using block has closed it.
							command.CommandText = "select COUNT(*) from EVENTINFO t1 where t1.REPORT_TIME>'" + System.DateTime.Now.ToString("yyyy-MM-dd") + "'";
							object eventCount = command.ExecuteScalar();
							if(eventCount != null) {
								patrolEventCount = eventCount.ToString();
							}
						}
					} catch {
						// Any database failure returns a null Message instead of the two-line
						// list.
						return null;
					}
				}


				// For 12 patrolmen with 5 online this reads "巡检员共 12 人，当前在线 5 人"; blank counts
				// leave gaps in the sentence.
				string info1 = "巡检员共 " + patrolmanCount + " 人，当前在线 " + patrolmanOnlineCount + " 人";

				// The span markup is sent inside the text for the client to render; a blank count
				// and a zero count both produce the no-events wording.
				string info2 = "<span fontWeight='bold'>今日事件:</span> ";
				if(string.IsNullOrEmpty(patrolEventCount)) {
					info2 += "今日无巡检事件";
				} else if(int.Parse(patrolEventCount) == 0) {
					info2 += "今日无巡检事件";
				} else {
					info2 += "共有 " + patrolEventCount + "个巡检事件";
				}

				List<string> messages = new List<string>();
				messages.Add(info1);
				messages.Add(info2);

				// Serializes the two lines as a JSON string array and writes it as the response
				// body with an explicit UTF-8 JSON content type.
				return WebOperationContext.Current.CreateTextResponse(
					JsonConvert.SerializeObject(messages),
					"application/json; charset=utf-8");
			}
			#endregion
    }
}
