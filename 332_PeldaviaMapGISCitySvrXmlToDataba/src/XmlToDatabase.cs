/*
 * Copies the operation-history log entries from an XML file into the SVC_LOG table of an Oracle or
 * SQL Server database, chosen by configuration. Operation reads every entry into memory first. It
 * then takes the last used LID from syssequencetbl, inserts one row per entry with increasing
 * LIDs, and writes the final LID back. Only after that does it trim the same number of entries
 * from the front of the file. Every exception is caught and returned as a failed Result rather
 * than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.Data.SqlClient;
using System.IO;
using System.Xml.Linq;
using System.Data.OracleClient;
using System.Configuration;
using System.Reflection;
 
namespace Peldavia.MapGISCitySvr.XmlToDatabase 
{
    /// <summary>
    /// Moves each entry of the operation-history XML log into the SVC_LOG table, numbering rows
    /// from the counter kept in syssequencetbl, then removes those entries from the log file.
    /// </summary>
    public class XmlToDatabase : IXmlToDatabase,IServiceFactory, ICloneable
    {
        /// <summary>
        /// The file name is appended to LogPath without a separator, so LogPath must already end
        /// with one.
        /// </summary>
        static readonly string operHistroyTable = EnvironmentTool.LogPath + @"LogOpertionHistroy.xml";

        /// <summary>
        /// Each name must be a child element of every log entry and is also the suffix of the
        /// matching command parameter; an entry lacking one makes the dictionary lookup throw.
        /// </summary>
        static readonly string[] logFields = { "UserName", "Time", "Contract", "OperationName", "IPAddress", "BrowserInfo", "ElapsedMillisecond", "ThroughPut", "Function", "Service", "Port" };

        public XmlToDatabase()
    	{
    	}

        public Result Operation()
        {
            Result res = new Result();
            try
            {
                string connectString = ConfigurationManager.AppSettings["ConnectionString"];
                string dbtype = ConfigurationManager.AppSettings["DataServerType"];
                XElement xElement = XDocument.Load(operHistroyTable).Root;
                // One dictionary per entry, in file order, mapping each child element's local name
                // to its text.
                List<Dictionary<string, string>> timeGroup = new List<Dictionary<string, string>>();
                foreach (XElement element in xElement.Elements())
                {
                    Dictionary<string, string> thisLogInfoDic = new Dictionary<string, string>() ;
                    foreach (XElement thisElement in element.Elements())
                    {
                        // Add throws if an entry repeats a child element name, which fails the
                        // whole run before any database work.
                        thisLogInfoDic.Add(thisElement.Name.LocalName, string.IsNullOrEmpty(thisElement.Value) ? "" : thisElement.Value);                    
                    }
                    timeGroup.Add(thisLogInfoDic);
                }

                int lid = 0;
                // The comparison ignores case; any other value, including an unrecognised one,
                // takes the SQL Server branch, and a missing setting throws here.
                if (dbtype.ToUpper() == "ORACLE")
                {
                    using (OracleConnection conn = new OracleConnection(connectString))
                    {
                        conn.Open();
                        OracleCommand cmd = new OracleCommand("select currentvalue from syssequencetbl where tblname = 'SVC_LOG' and fieldname = 'LID'", conn);
                        OracleDataReader dr = cmd.ExecuteReader();
                        if (dr.Read())
                        {
                            lid = Convert.ToInt32(dr["currentvalue"]);
                        }
                        else
                        {
                            // The counter row is created holding 1 while lid stays 0, so the first
                            // entry still gets LID 1 and the final update overwrites the 1 with
                            // the entry count.
                            new OracleCommand("insert into syssequencetbl (TBLNAME,FIELDNAME,CURRENTVALUE) values('SVC_LOG','LID',1)", conn).ExecuteNonQuery();
                        }
                        // Each entry gets the next LID in file order; rows and the counter update
                        // share one transaction, so a failure midway leaves nothing inserted.
                        OracleTransaction tx = conn.BeginTransaction();
                        for (int i = 0; i < timeGroup.Count; i++)
                        {
                            // For example, a stored value of 41 and three entries give LIDs 42, 43
                            // and 44, and the counter is then set to 44.
                            lid = lid + 1;
                            // to_date requires each Time value to be text in the form YYYY-MM-DD
                            // HH24:MI:SS.
                            OracleCommand insertCmd = new OracleCommand("insert into svc_log(LID,USERNAME,TIME,CONTRACT,OPERATIONNAME,IPADDRESS,BROWSERINFO,ELAPSEDMILLISECOND,THROUGHPUT,FUNCTION,SERVICE,PORT) "
                                                                    + " values('" + lid.ToString() + "',:pUserName,to_date(:pTime,'YYYY-MM-DD HH24:MI:SS'),:pContract"
                                                                    + ",:pOperationName,:pIPAddress ,:pBrowserInfo,:pElapsedMillisecond"
                                                                    + ",:pThroughPut,:pFunction,:pService ,:pPort)", conn, tx);
                            foreach (string field in logFields)
                            {
                                insertCmd.Parameters.AddWithValue("p" + field, timeGroup[i][field]);
                            }
                            insertCmd.ExecuteNonQuery();
                        }
                        // With no entries the loop is skipped and the counter is rewritten with
                        // its unchanged value.
                        new OracleCommand("update syssequencetbl set currentvalue = '" + lid.ToString() + "' where  tblname = 'SVC_LOG' and fieldname = 'LID'", conn, tx).ExecuteNonQuery();
                        tx.Commit();
                        conn.Close();
                        conn.Dispose();
                    }
                }
                else
                {
                    SqlConnection conn1 = new SqlConnection(connectString);
                    conn1.Open();
                    SqlCommand cmd = new SqlCommand("select currentvalue from syssequencetbl where tblname = 'SVC_LOG' and fieldname = 'LID'", conn1);
                    SqlDataReader dr = cmd.ExecuteReader();
                    if (dr.Read())
                    {
                        lid = Convert.ToInt32(dr["currentvalue"]);
                    }
                    else
                    {
                        // The reader must be closed before another command runs on the same
                        // connection.
                        dr.Close();
                        new SqlCommand("insert into syssequencetbl (TBLNAME,FIELDNAME,CURRENTVALUE) values('SVC_LOG','LID',1)", conn1).ExecuteNonQuery();
                    }
                    dr.Close();
                    SqlTransaction tx = conn1.BeginTransaction();
                    try
                    {
                        for (int i = 0; i < timeGroup.Count; i++)
                        {
                            lid = lid + 1;
                            SqlCommand insertCmd = new SqlCommand("insert into svc_log(LID,USERNAME,TIME,CONTRACT,OPERATIONNAME,IPADDRESS,BROWSERINFO,ELAPSEDMILLISECOND,THROUGHPUT,[FUNCTION],SERVICE,PORT) "
                                                                    + " values('" + lid.ToString() + "',@pUserName,@pTime,@pContract"
                                                                    + ",@pOperationName,@pIPAddress ,@pBrowserInfo,@pElapsedMillisecond"
                                                                    + ",@pThroughPut,@pFunction,@pService ,@pPort)", conn1, tx);
                            foreach (string field in logFields)
                            {
                                // SQL Server receives Time as text and converts it to the column
                                // type itself.
                                insertCmd.Parameters.AddWithValue("@p" + field, timeGroup[i][field]);
                            }
                            insertCmd.ExecuteNonQuery();
                        }
                        new SqlCommand("update syssequencetbl set currentvalue = '" + lid.ToString() + "' where  tblname = 'SVC_LOG' and fieldname = 'LID'", conn1, tx).ExecuteNonQuery();
                        tx.Commit();
                    }
                    catch
                    {
                        // After rolling back, the exception is rethrown to the outer catch, which
                        // reports it in the Result; the log file is not touched.
                        tx.Rollback();
                        throw;
                    }
                    conn1.Close();
                    conn1.Dispose();
                }


                // The file is reloaded and cleared of the entries read only after the database
                // work completes, so a failure above leaves the log intact for the next run.
                XDocument xDoc = XDocument.Load(operHistroyTable);
                // Only the entries read above are removed, so entries appended since are kept,
                // along with the OpertionHistroy root, so the file remains loadable; a different
                // root name throws here.
                xDoc.Element("OpertionHistroy").Elements().Take(timeGroup.Count).Remove();
                xDoc.Save(operHistroyTable);
                res.Success = true;
            }
            catch (Exception ex)
            {
                // The full exception text, including its stack trace, is returned in ErrMsg.
                res.Success = false;
                res.ErrMsg = ex.ToString();
            }
            return res;
        }
        public object Clone()
        {
            // A shallow copy; the class holds no instance fields, so the copy shares nothing
            // mutable.
            return this.MemberwiseClone();
        }

        public string GetConfigDic()
        {
            // Builds a folder path under the config center from the assembly's file name without
            // its extension, ending in a backslash.
            return EnvironmentTool.ConfCenterCityInterface + @"\Conf\" + Path.GetFileNameWithoutExtension(GetDllFullName()) + @"\";
        }


        public string GetDllFullName()
        {
            // CodeBase is a file URI; stripping its scheme prefix yields a local path that may
            // still use forward slashes.
            return Assembly.GetExecutingAssembly().CodeBase.Replace("file:///", "");
        }


    } 
}
