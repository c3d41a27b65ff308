/*
 * Answers HTTP requests against the old patrol database, choosing the action from the "method"
 * request value. ProcessRequest first reads the page number and page size from the form fields
 * named by strPageKeyName and strPageSizeKeyName, then dispatches. GetOldPlanByC and
 * GetOldEventByC use those values to page their rows, store the filtered row count in nTotalNum
 * and write {total, rows}. GetUsers returns a user list whose empty id feeds the userid filter.
 * GetPictures unpacks an event's stored picture blob to disk and writes a viewer URL. Each method
 * opens its own connection from the oldConnectionString app setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using NetServ.Net.Json;

namespace CityPatrol.OldPatrol
{
    /// <summary>
    /// OldPatrolData 的摘要说明
    /// </summary>
    public class OldPatrolData : IHttpHandler
    {

        /// <summary>
        /// The paging fields must be set before dispatch, because both list methods read them. A
        /// form value that is not an integer makes Int32.Parse throw, and the exception leaves the
        /// handler.
        /// </summary>
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            if (context.Request.Form[strPageKeyName] != null)
            {
                if (!String.IsNullOrEmpty(context.Request.Form[strPageKeyName].ToString()))
                {
                    nPageNum = Int32.Parse(context.Request.Form[strPageKeyName]);
                }
            }

            if (context.Request.Form[strPageSizeKeyName] != null)
            {
                if (!String.IsNullOrEmpty(context.Request.Form[strPageSizeKeyName].ToString()))
                {
                    nPageSize = Int32.Parse(context.Request.Form[strPageSizeKeyName]);
                }
            }

            // Request[] checks the query string as well as the form, so the method name can come
            // from either. A blank or unknown name ends the request with an empty text body.
            string methodFlag = context.Request["method"];
            
            if (String.IsNullOrWhiteSpace(methodFlag))
            {
                return;
            }

            switch (methodFlag)
            {
                case "GetOldEventByC":
                    this.GetOldEventByC(context);
                    break;
                case "GetOldPlanByC":
                    this.GetOldPlanByC(context);
                    break;
                case "GetPictures":
                    this.GetPictures(context);
                    break;
                case "GetUsers":
                    this.GetUsers(context);
                    break;
                default:
                    break;

            }
         }

        /// <summary>
        /// Lists active patrol men (exist=1) as id/username pairs. When at least one row comes
        /// back, an extra first entry with an empty id is added. The list methods treat an empty
        /// userid as "no user filter", so that entry selects everyone. With no rows the array stays
        /// empty and has no such entry.
        /// </summary>
        private void GetUsers(HttpContext context)
        {
            string connstr = ConfigurationManager.AppSettings["oldConnectionString"].ToString();
            SqlConnection conn = new SqlConnection(connstr);
            string strSql = "select PATROLMANID,PATROLMANNAME from patrolmen where exist=1";
            SqlDataAdapter sda = new SqlDataAdapter(strSql, conn);
            DataSet ds = new DataSet();
            // Fill opens the closed connection itself and returns it to the closed state after
            // reading.
            sda.Fill(ds, "users");

            conn.Close();
            conn.Dispose();

            JsonWriter jsonWriter = new JsonWriter();

            JsonArray contents = new JsonArray();
            if (ds.Tables.Count > 0)
            {
                DataTable dt = ds.Tables[0];
                if (dt != null && dt.Rows.Count > 0)
                {
                    JsonObject uall = new JsonObject();
                    uall.Add("id", "");
                    uall.Add("username", "全部");
                    contents.Add(uall);
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        JsonObject rjMem = new JsonObject();
                        rjMem.Add("id", dt.Rows[i]["PATROLMANID"].ToString());
                        rjMem.Add("username", dt.Rows[i]["PATROLMANNAME"].ToString());

                        contents.Add(rjMem);
                    }
                }
            }
            contents.Write(jsonWriter);
            context.Response.Write(jsonWriter.ToString());
        }

        /// <summary>
        /// Returns one page of plan points of the kind named by ptype, filtered by inspector and by
        /// an ADDTIME range, as {total, rows}. The count query and the page query share the same
        /// WHERE text and parameters, so total describes the same set that is paged.
        /// </summary>
        private void GetOldPlanByC(HttpContext context)
        {
            string userid = context.Request["userid"];
            string stime = context.Request["stime"];
            string etime = context.Request["etime"];
            string ptype = string.IsNullOrWhiteSpace(context.Request["ptype"]) ? "" : context.Request["ptype"];

            string connstr = ConfigurationManager.AppSettings["oldConnectionString"].ToString();
            SqlConnection conn = new SqlConnection(connstr);
            conn.Open();

            string strSql = "";
            // Each branch aliases its key as ID and its coordinates as POINTX/POINTY, so the
            // paging query and the JSON loop below read the same column names from all three
            // tables. Only these three ptype values produce a SELECT. Any other value leaves
            // strSql without one.
            switch (ptype)
            {
                case "fireplug":
                    strSql = "select t1.FIREPLUGID as ID,t1.PLANTIMESTART,t1.PLANTIMEEND,t1.PATROLTYPEID," +
                    "t1.CHECKUSERID, t1.PATROLPOINTPOSITION,t1.PATROLDEPT,t1.ADDBY,t1.ADDTIME,t1.ASSIGNTIME," +
                    "t1.POINTX,t1.POINTY,t2.PATROLTYPENAME,t3.PATROLMANNAME  from FIREPLUGPOINTS t1 " +
                    " left join PATROLTYPE t2 on t1.PATROLTYPEID=t2.PATROLTYPEID " +
                    " left join PATROLMEN t3 on t1.CHECKUSERID=t3.PATROLMANID where 1=1";
                    break;
                case "valve":
                    strSql = "select t1.PATROLPOINTID as ID,t1.PLANTIMESTART,t1.PLANTIMEEND,t1.PATROLTYPEID," +
                    "t1.CHECKUSERID, t1.PATROLPOINTPOSITION,t1.PATROLDEPT,t1.ADDBY,t1.ADDTIME,t1.ASSIGNTIME," +
                    "t1.PATROLPOSITONX as POINTX,t1.PATROLPOSITONY as POINTY,t2.PATROLTYPENAME,t3.PATROLMANNAME  from PATROLPOINTS t1 " +
                    " left join PATROLTYPE t2 on t1.PATROLTYPEID=t2.PATROLTYPEID " +
                    " left join PATROLMEN t3 on t1.CHECKUSERID=t3.PATROLMANID where 1=1";
                    break;
                case "line":
                    strSql = "select t1.PATROLPOINTID as ID,t1.PATROLTYPEID," +
                    "t1.CHECKUSERID, t1.PATROLPOINTPOSITION,t1.PATROLDEPT,t1.ADDBY,t1.ADDTIME," +
                    "t1.PATROLPOSITONX as POINTX,t1.PATROLPOSITONY as POINTY,t2.PATROLTYPENAME,t3.PATROLMANNAME  from PATROLPOINTSLINE t1 " +
                    " left join PATROLTYPELINE t2 on t1.PATROLTYPEID=t2.PATROLTYPEID " +
                    " left join PATROLMEN t3 on t1.CHECKUSERID=t3.PATROLMANID where 1=1";
                    break;
                default:
                    break;
            }
            // Each filter is added only when its value is non-blank. Each begins with " and" so it
            // can follow the "where 1=1" that every branch ends with. stime and etime are passed
            // as strings and compared with ADDTIME by SQL Server.
            List<SqlParameter> paramList = new List<SqlParameter>();
            if (!String.IsNullOrWhiteSpace(userid))
            {
                strSql += " and t1.CHECKUSERID=@userid";
                paramList.Add(new SqlParameter("@userid", userid));
            }
            if (!String.IsNullOrWhiteSpace(stime))
            {
                strSql += " and t1.ADDTIME>=@stime";
                paramList.Add(new SqlParameter("@stime", stime));
            }
            if (!String.IsNullOrWhiteSpace(etime))
            {
                strSql += " and t1.ADDTIME<=@etime";
                paramList.Add(new SqlParameter("@etime", etime));
            }
            SqlParameter[] sqlParams = paramList.ToArray();

            // Counting through a CTE over the filtered query gives the total across all pages,
            // before any paging is applied.
            string sqlcount = "with temp as (" + strSql + ") select count(*) from temp";
            SqlCommand cmdcount = new SqlCommand(sqlcount, conn);
            cmdcount.Parameters.AddRange(sqlParams);
            SqlDataReader rcount = cmdcount.ExecuteReader();
            while (rcount.Read())
            {
                nTotalNum = Convert.ToInt32(rcount[0]);
            }
            rcount.Close();
            rcount.Dispose();
            // A SqlParameter can belong to only one command's collection. The parameters are
            // cleared here so the same array can be attached to the paging command.
            cmdcount.Parameters.Clear();
            cmdcount.Dispose();
            // The adapter below reopens the connection for Fill.
            conn.Close();
            // Pages by exclusion: it takes nPageSize rows whose ID is not among the first
            // (nPageNum - 1) * nPageSize IDs, both in ADDTIME descending order. With page 3 and
            // rows 10, the inner query picks the first 20 IDs and the outer one returns the next
            // 10, which are rows 21 to 30. Page 1 gives "select top 0", so nothing is excluded.
            strSql = "with temp as (" + strSql + ") select top " + nPageSize +
                        " * from temp where ID not in ( select top " + ((nPageNum - 1) * nPageSize) + " ID from temp order by ADDTIME desc) order by ADDTIME desc";

            SqlDataAdapter sda = new SqlDataAdapter(strSql, conn);
            sda.SelectCommand.Parameters.AddRange(sqlParams);
            DataSet ds = new DataSet();
            sda.Fill(ds, "patrolplan");

            conn.Close();
            conn.Dispose();


            JsonWriter jsonWriter = new JsonWriter();
            JsonArray contents = new JsonArray();
            if (ds.Tables.Count > 0)
            {
                DataTable dt = ds.Tables[0];
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        JsonObject rjMem = new JsonObject();
                        rjMem.Add("id", dt.Rows[i]["ID"].ToString());
                        rjMem.Add("pmen", dt.Rows[i]["PATROLMANNAME"].ToString());
                        rjMem.Add("ptype", dt.Rows[i]["PATROLTYPENAME"].ToString());
                        rjMem.Add("pos", dt.Rows[i]["PATROLPOINTPOSITION"].ToString());
                        rjMem.Add("dept", dt.Rows[i]["PATROLDEPT"].ToString());
                        rjMem.Add("addby", dt.Rows[i]["ADDBY"].ToString());
                        rjMem.Add("addtime", dt.Rows[i]["ADDTIME"].ToString());
                        // The coordinates are sent as a single "x,y" string.
                        rjMem.Add("ptxy", dt.Rows[i]["POINTX"].ToString() + "," + dt.Rows[i]["POINTY"].ToString());
                        contents.Add(rjMem);
                    }
                }
            }
            // total is the filtered count across all pages, not the number of rows on this page.
            JsonObject result = new JsonObject();
            result.Add("total", nTotalNum);
            result.Add("rows", contents);

            result.Write(jsonWriter);
            context.Response.Write(jsonWriter.ToString());
        }

        /// <summary>
        /// Returns one page of events as {total, rows}, filtered by checker, by a HAPPENTIME range
        /// and by a case-number substring. It uses the same count-then-page steps as GetOldPlanByC
        /// but keys on EVENT_ID and orders by HAPPENTIME descending.
        /// </summary>
        private void GetOldEventByC(HttpContext context)
        {
            string userid = context.Request["userid"];
            string stime = context.Request["stime"];
            string etime = context.Request["etime"];
            string casen = context.Request["caseno"];


            string connstr = ConfigurationManager.AppSettings["oldConnectionString"].ToString();
            SqlConnection conn = new SqlConnection(connstr);
            conn.Open();

            string strSql = "select t1.EVENT_ID,t1.EVENT_ROAD,t1.REPORT_NAME,t1.CHECKER_ID," +
                    "t1.EVENT_DETAIL,t1.EVENT_POSITION,t1.HAPPENTIME,t1.FIRSTPICS,t1.CASENO from EVENTINFO " +
                    "t1 where 1=1";
                
            List<SqlParameter> paramList = new List<SqlParameter>();

            if (!String.IsNullOrWhiteSpace(userid))
            {
                strSql += " and t1.CHECKER_ID=@userid";
                paramList.Add(new SqlParameter("@userid", userid));
            }

            if (!String.IsNullOrWhiteSpace(stime))
            {
                strSql += " and t1.HAPPENTIME>=@stime";
                paramList.Add(new SqlParameter("@stime", stime));
            }
            if (!String.IsNullOrWhiteSpace(etime))
            {
                strSql += " and t1.HAPPENTIME<=@etime";
                paramList.Add(new SqlParameter("@etime", etime));
            }

            if (!String.IsNullOrWhiteSpace(casen))
            {
                // The wildcards are joined in SQL around the parameter, so caseno "A12" matches
                // any CASENO containing A12 while the value itself stays a parameter.
                strSql += " and t1.CASENO LIKE '%' + @caseno + '%'";
                paramList.Add(new SqlParameter("@caseno", casen));
            }
            SqlParameter[] sqlParams = paramList.ToArray();

            string sqlcount = "with temp as (" + strSql + ") select count(*) from temp";
            SqlCommand cmdcount = new SqlCommand(sqlcount, conn);
            cmdcount.Parameters.AddRange(sqlParams);
            SqlDataReader rcount = cmdcount.ExecuteReader();
            while (rcount.Read())
            {
                nTotalNum = Convert.ToInt32(rcount[0]);
            }
            rcount.Close();
            rcount.Dispose();
            cmdcount.Parameters.Clear();
            cmdcount.Dispose();
            conn.Close();

            // Uses the same exclusion paging as plans: page 2 with 10 rows skips the first 10
            // EVENT_IDs by HAPPENTIME descending and returns the next 10.
            strSql = "with temp as (" + strSql + ") select top " + nPageSize +
                        " * from temp where EVENT_ID not in ( select top " + ((nPageNum - 1) * nPageSize) + " EVENT_ID from temp order by HAPPENTIME desc) order by HAPPENTIME desc";

            SqlDataAdapter sda = new SqlDataAdapter(strSql, conn);
            sda.SelectCommand.Parameters.AddRange(sqlParams);
            DataSet ds = new DataSet();
            sda.Fill(ds, "eventinfo");

            conn.Close();
            conn.Dispose();


            JsonWriter jsonWriter = new JsonWriter();
            JsonArray contents = new JsonArray();
            if (ds.Tables.Count > 0)
            {
                DataTable dt = ds.Tables[0];
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        JsonObject rjMem = new JsonObject();
                        rjMem.Add("id", dt.Rows[i]["EVENT_ID"].ToString());
                        rjMem.Add("cno", dt.Rows[i]["CASENO"].ToString());
                        rjMem.Add("pmen", dt.Rows[i]["REPORT_NAME"].ToString());
                        rjMem.Add("addr", dt.Rows[i]["EVENT_ROAD"].ToString());
                        rjMem.Add("detail", dt.Rows[i]["EVENT_DETAIL"].ToString());
                        rjMem.Add("time", dt.Rows[i]["HAPPENTIME"].ToString());
                        rjMem.Add("pos", dt.Rows[i]["EVENT_POSITION"].ToString());
                        rjMem.Add("pics", dt.Rows[i]["FIRSTPICS"].ToString());

                        contents.Add(rjMem);
                    }
                }
            }

            JsonObject result = new JsonObject();
            result.Add("total", nTotalNum);
            result.Add("rows", contents);

            result.Write(jsonWriter);
            context.Response.Write(jsonWriter.ToString());
        }


        /// <summary>
        /// Writes a link to the event picture viewer for the event id in eid. The body is empty
        /// when the event is not found or has no stored pictures. The FIRSTPICS blob is passed to
        /// PatrolManagerDb.GetPicsFromGZip along with the EventPics folder under the download path,
        /// and the name it returns becomes the viewer's filenames value.
        /// </summary>
        private void GetPictures(HttpContext context)
        {
            string eid = context.Request["eid"];
            string result = "";
            string epath = "";
            string eurl = "";
            string connstr = ConfigurationManager.AppSettings["oldConnectionString"].ToString();
            SqlConnection conn = new SqlConnection(connstr);
            conn.Open();

            string strSql = "select t1.FIRSTPICS from EVENTINFO t1 where t1.EVENT_ID=@eid";
            SqlCommand cmdcount = new SqlCommand(strSql, conn);
            // A missing eid is sent as DBNull, which matches no EVENT_ID, so the reader returns
            // nothing and the result stays empty.
            cmdcount.Parameters.AddWithValue("@eid", (object)eid ?? DBNull.Value);
            SqlDataReader r = cmdcount.ExecuteReader();
            if (r.Read())
            {
                // A NULL column reads as DBNull, whose string form is empty, so only events with a
                // stored blob reach the byte[] cast.
                if (r["FIRSTPICS"].ToString() != "")
                {
                    byte[] filebytes = (byte[])r["FIRSTPICS"];
                    string downloadDir = Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.OutFilesDownloadPath;
                    string picdir = Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.OutFilesDownloadPath + "EventPics\\";
                    // The folder is created on first use so the unpacked pictures have somewhere
                    // to go.
                    if (!System.IO.Directory.Exists(picdir))
                    {
                        System.IO.Directory.CreateDirectory(picdir);
                    }
                    MapgisCity.PatrolManager.PatrolManagerDb patrolMgr = new MapgisCity.PatrolManager.PatrolManagerDb();
                    epath = patrolMgr.GetPicsFromGZip(filebytes, picdir);
                    eurl = "/BufFile/OutFiles/DownLoadFiles/EventPics";
                }
            }

            // A link is built only when unpacking returned a name; otherwise the body is empty.
            if (epath!="" && eurl!="")
            {
                result = "../ExPages/ShowEventPic.aspx?filenames=" + epath + "&filepath=" + eurl;
            }
            else
            {
                result = "";
            }

            r.Close();
            r.Dispose();
            cmdcount.Dispose();
            conn.Close();
            conn.Dispose();

            context.Response.Write(Regex.Unescape(result));
        }
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }


        /// <summary>
        /// Per-request state: ProcessRequest sets the page number and size, and the list methods
        /// set the total. Because IsReusable is false, each request gets a fresh handler, so the
        /// defaults of page 1 and 10 rows apply whenever the form omits them.
        /// </summary>
        private int nTotalNum = 0;
        private int nPageNum = 1;
        private int nPageSize = 10;

        /// <summary>
        /// These are the form field names that hold the page number and the page size.
        /// </summary>
        private string strPageKeyName = "page";
        private string strPageSizeKeyName = "rows";

    }
}
