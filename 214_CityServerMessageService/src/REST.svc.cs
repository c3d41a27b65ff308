/*
 * Queues text messages into the SMSDATA table of the SMSDB database and later sends them through a
 * sender class loaded by reflection. SendMessage inserts one row per comma-separated number, and
 * SendMessagePost only pulls the content out of the request body before delegating to it.
 * SendMessageJob reads pending, recent rows, sends each through the loaded sender and sets its
 * status to 1 or 2. CheckDB creates the table with the defaults that make new rows pending, which
 * the job's query depends on.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Activation;
using System.Text;
using System.ServiceModel.Web;
using System.Xml;
using CityServer.Lawer;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using CityServer.MessageService.supportClasses;

namespace CityServer.MessageService
{
    /// <summary>
    /// Calls may run in parallel; each method opens its own connection and keeps no state in
    /// fields.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, MaxItemsInObjectGraph = 65536000)]
    public class REST : IREST
    {
        public Message SendMessage(string phoneNumbers, string systemName, string sender, string token, string content)
        {
            // Runs before the try block, so a failure to reach the database or create the table
            // escapes as an exception rather than as the JSON failure reply.
            CheckDB();

            try
            {
                if (ConnectionStringManager.WorkflowDbType == "sqlserver")
                {
                    using (SqlConnection conn = new SqlConnection(ConnectionStringManager.GetConnString("SMSDB")))
                    {
                        conn.Open();
                        using (SqlCommand comm = conn.CreateCommand())
                        {
                            // Each piece becomes its own row, so "a,b" gives two inserts; an empty
                            // piece, as in "a,,b", is inserted as an empty number, and a null
                            // phoneNumbers fails here and is reported by the catch.
                            string[] phoneNumberList=phoneNumbers.Split(new char[]{','});
                            for (var i = 0; i < phoneNumberList.Length; i++)
                            {
                                // Status and record time are left out so the table defaults set
                                // them to 0 and the current time, which is what makes the row
                                // visible to SendMessageJob.
                                comm.CommandText = @"insert into smsdata([电话号码],[短信内容],[系统名称],[发送人]) values
                                                                    (@phoneNumber,@content,@systemName,@sender)";
                                // The same command is reused for every number, so the old
                                // parameters must go or adding @phoneNumber again would give a
                                // duplicate name.
                                comm.Parameters.Clear();
                                comm.Parameters.AddWithValue("@phoneNumber", phoneNumberList[i]);
                                comm.Parameters.AddWithValue("@content", content ?? "");
                                comm.Parameters.AddWithValue("@systemName", systemName ?? "");
                                comm.Parameters.AddWithValue("@sender", sender ?? "");
                                comm.ExecuteNonQuery();
                            }
                            
                        }           
            
                    }
                }
                else
                {
                    return WebOperationContext.Current.CreateTextResponse("{\"success\":false, \"msg\":\"不支持的数据库类型\"}", "application/json; charset=utf-8");
                }
            }
            catch (Exception e)
            {
                // Any error, including one partway through the list, is returned as success false
                // with the exception text; rows inserted before the error stay.
                return WebOperationContext.Current.CreateTextResponse("{\"success\":false, \"msg\":\"" + e.Message + "\"}", "application/json; charset=utf-8");
            }

            return WebOperationContext.Current.CreateTextResponse("{\"success\":true, \"msg\":\"\"}", "application/json; charset=utf-8");

        }

        public Message SendMessagePost(string phoneNumbers, string systemName, string sender, string token, Stream requestStream)
        {
            using (var streamReader = new StreamReader(requestStream, Encoding.Default))
            {
                var content = streamReader.ReadToEnd();

                // Case-insensitive: a body of "content=hi%20there" loses its first 8 characters
                // and, when the request is form-encoded, decodes to "hi there"; a body without the
                // prefix is used whole and never URL-decoded.
                if (content.ToLower().StartsWith("content="))
                {
                    content = content.Substring(8);
                    string contentType = WebOperationContext.Current.IncomingRequest.ContentType ?? "";
                    if (contentType.ToLower().StartsWith("application/x-www-form-urlencoded"))
                    {
                        content = System.Net.WebUtility.UrlDecode(content);
                    }
                }

                return SendMessage(phoneNumbers, systemName, sender, token, content);
            }
        }

        public Message SendMessageJob()
        {
            // The file sits at ConfigCenter\SolutionName\MessageServiceAssembly.xml; a missing
            // file stops the job before any database work.
            string CONFIGPATH = AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName;
            string strFilePath = CONFIGPATH + "\\MessageServiceAssembly.xml";

            if (!File.Exists(strFilePath))
            {
                throw new Exception("缺少配置文件：" + strFilePath);
            }

            XmlDocument xmlDoc = new XmlDocument();
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = true;
            using (XmlReader reader = XmlReader.Create(strFilePath, settings))
            {
                xmlDoc.Load(reader);
            }

            // Library is an assembly name for Assembly.Load and NameSpaceAndClass a full type
            // name; InvalidTime, in minutes, is optional and defaults to 60.
            XmlNode nodeLibrary = xmlDoc.SelectSingleNode("/configuration/Library");
            XmlNode nodeNameSpaceAndClass = xmlDoc.SelectSingleNode("/configuration/NameSpaceAndClass");
            XmlNode nodeInvalidTime = xmlDoc.SelectSingleNode("/configuration/InvalidTime");

            if (nodeLibrary == null)
            {
                throw new Exception("nodeLibrary is null");
            }
            if (nodeNameSpaceAndClass == null)
            {
                throw new Exception("nodeNameSpaceAndClass is null");
            }

            string strLibrary = nodeLibrary.InnerText;
            string strNameSpaceAndClass = nodeNameSpaceAndClass.InnerText;
            string invalidTime = nodeInvalidTime == null ? "60" : nodeInvalidTime.InnerText;

            object objLoad = null;
            try
            {
                Assembly assemblyToLoad = Assembly.Load(strLibrary);
                // CreateInstance needs a public parameterless constructor and returns null instead
                // of throwing when the type is not found, which the null check below catches.
                objLoad = assemblyToLoad.CreateInstance(strNameSpaceAndClass);
            }
            catch (Exception e)
            {
                throw new Exception("CreateInstanceError:library:" + strLibrary + ",nameSpaceAndClass:" + strNameSpaceAndClass + ",ErrorMessage:" + e.Message);
            }

            if (objLoad == null)
            {
                throw new Exception("objLoad is null");
            }

            DataTable data = new DataTable();

            if (ConnectionStringManager.WorkflowDbType == "sqlserver")
            {
                using (SqlConnection conn = new SqlConnection(ConnectionStringManager.GetConnString("SMSDB")))
                {
                    if(conn == null)
                    {
                        throw new Exception("conn is null, SMSDB conn string:" + ConnectionStringManager.GetConnString("SMSDB"));
                    }

                    conn.Open();
                    using (SqlCommand comm = conn.CreateCommand())
                    {
                        // Picks pending rows recorded no more than invalidTime minutes ago; with
                        // 60, a row recorded 61 minutes ago is skipped and is left at status 0.
                        comm.CommandText = "select * from SMSDATA where 发送状态 = 0 and 记录时间>= dateadd(MINUTE,-@invalidTime,GETDATE())";
                        // int.Parse throws on a non-numeric InvalidTime once surrounding spaces
                        // are trimmed.
                        comm.Parameters.AddWithValue("@invalidTime", int.Parse(invalidTime.Trim()));

                        using (SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(comm))
                        {
                            // All rows are read into memory first, so the same connection and
                            // command are free for the updates inside the loop.
                            sqlDataAdapter.Fill(data);
                        }
                        for (int i = 0; i < data.Rows.Count; i++)
                        {
                            string phoneNumber = data.Rows[i]["电话号码"].ToString();
                            string content = data.Rows[i]["短信内容"].ToString();

                            // The cast fails if the loaded type does not implement
                            // IMessageServiceFactory; an exception from the sender stops the loop,
                            // leaving rows already handled updated and the rest at status 0 for a
                            // later run.
                            SendMessageResult result = ((IMessageServiceFactory)objLoad).SendMessage(phoneNumber, content);

                            string ID = data.Rows[i]["ID"].ToString();

                            comm.Parameters.Clear();
                            comm.Parameters.AddWithValue("@message", result.message ?? "");
                            comm.Parameters.AddWithValue("@id", ID);

                            // Status 1 means sent and 2 means failed; both record the send time
                            // and the sender's message, which must fit the 100-character result
                            // column.
                            if (result.success)
                            {
                                comm.CommandText = "update SMSDATA set 发送状态 = 1,发送时间 = getdate(),短信平台返回结果 = @message where ID = @id";
                                comm.ExecuteNonQuery();
                            }
                            else
                            {
                                comm.CommandText = "update SMSDATA set 发送状态 = 2,发送时间 = getdate(),短信平台返回结果 = @message where ID = @id";
                                comm.ExecuteNonQuery();
                            }
                        }
                    }     
                }
            }
            else
            {
                throw new Exception("不支持的数据库类型");
            }

            

            // Errors in this method are thrown rather than returned as JSON, so callers see a
            // service fault instead of success false.
            return WebOperationContext.Current.CreateTextResponse("{\"success\":true, \"msg\":\"\"}", "application/json; charset=utf-8");
        }

        public Message SendRelatedUserMessageByIds(string userIds, string phoneNumberField, string systemName, string sender, string token, string content)
        {

            return null;
        }

        /// <summary>
        /// Creates SMSDATA when sysobjects holds no user table of that name; it is called only from
        /// SendMessage, so SendMessageJob's query fails if the table was never created.
        /// </summary>
        private void CheckDB()
        {
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.GetConnString("SMSDB")))
            {
                conn.Open();
                using (SqlCommand comm = conn.CreateCommand())
                {
                    comm.CommandText = @"select COUNT(*) from dbo.sysobjects where id=OBJECT_ID(N'[dbo].[SMSDATA]') and OBJECTPROPERTY(id,N'IsUserTable')=1";

                    int result = int.Parse(comm.ExecuteScalar().ToString());
                    if (result == 0)
                    {
                        // Column sizes bound the inserts: a number over 20 or content over 1000
                        // characters makes SendMessage's insert fail.
                        comm.CommandText = @"CREATE TABLE [dbo].[SMSDATA](
	                                        [ID] [int] IDENTITY(1,1) NOT NULL,
	                                        [电话号码] [nvarchar](20) NULL,
	                                        [短信内容] [nvarchar](1000) NULL,
	                                        [系统名称] [nvarchar](100) NULL,
	                                        [发送人] [nvarchar](100) NULL,
	                                        [发送状态] [int] NULL,
	                                        [记录时间] [datetime] NULL,
	                                        [发送时间] [datetime] NULL,
	                                        [短信平台返回结果] [nvarchar](100) NULL
                                        ) ON [PRIMARY];
                            ALTER TABLE [dbo].[SMSDATA] ADD  CONSTRAINT [DF_SMSDATA_发送状态]  DEFAULT ((0)) FOR [发送状态];
                            ALTER TABLE [dbo].[SMSDATA] ADD  CONSTRAINT [DF_SMSDATA_记录时间]  DEFAULT (getdate()) FOR [记录时间]";
                                               

                        comm.ExecuteNonQuery();
                    }
                }
            }
        }
    }
}
