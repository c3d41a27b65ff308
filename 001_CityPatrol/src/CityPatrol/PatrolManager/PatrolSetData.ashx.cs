/*
 * HTTP handler for patrol settings data. It reads the method request parameter and dispatches to
 * one private action for event types, work times or event sources. Each action reads its own
 * request fields, makes one PatrolManagerDb call or reads the eventSource app setting, and writes
 * either the returned count as plain text or a JSON array. A blank or unrecognised method writes
 * nothing. IRequiresSessionState gives requests session access.
 */
using MapgisCity.LogManager;
using MapgisCity.PatrolManager;
using NetServ.Net.Json;
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.SessionState;

using System.Configuration;

namespace CityPatrol.PatrolManager
{
	public class PatrolSetData : IHttpHandler, IRequiresSessionState
	{
		public void ProcessRequest(HttpContext context)
		{
			context.Response.ContentType = "text/plain";
			string method = context.Request["method"];
			if (string.IsNullOrWhiteSpace(method))
				return;
			// Method names must match exactly, including case; no default branch exists, so an
			// unknown name ends with an empty response.
			switch (method)
			{
				case "GetAllPatrolType":
					this.GetAllPatrolType(context);
					break;
				case "InsertEventtype":
					this.InsertEventtype(context);
					break;
				case "UpdateEventtype":
					this.UpdateEventtype(context);
					break;
				case "DelEventtype":
					this.DelEventtype(context);
					break;

				case "InsertWorkTime":
					this.InsertWorkTime(context);
					break;
				case "DelWorkTime":
					this.DelWorkTime(context);
					break;
				case "UpdateWorkTime":
					this.UpdateWorkTime(context);
					break;
				case "GetAllWorkTime":
					this.GetAllWorkTime(context);
					break;
				case "GetEventSource":
					this.GetEventSource(context);
					break;
			}
		}

		private void GetAllPatrolType(HttpContext context)
		{
			PatrolManagerDb pmdb = new PatrolManagerDb();
			DataTable dt = pmdb.GetALLPatrolType();
			JsonWriter writer = new JsonWriter();
			JsonArray arr = new JsonArray();
			if (dt != null && dt.Rows.Count > 0)
			{
				for (int i = 0; i < dt.Rows.Count; i++)
				{
					JsonObject obj = new JsonObject();
					// Columns are read by position: 0 as id, 1 as source and 2 as etype. The array
					// is written even when it has no elements.
					obj.Add("id", dt.Rows[i][0].ToString());
					obj.Add("source", dt.Rows[i][1].ToString());
					obj.Add("etype", dt.Rows[i][2].ToString());
					arr.Add(obj);
				}
			}
			arr.Write(writer);

			context.Response.Write(writer.ToString());
		}

		private void InsertEventtype(HttpContext context)
		{
			string source = context.Request["source"];
			string etype = context.Request["etype"];
			PatrolManagerDb pmdb = new PatrolManagerDb();
			// The request values go to the data layer unchecked, and the count it returns is
			// written as plain text.
			int count = pmdb.InsertEventtype(source, etype);
			context.Response.Write(count);
		}

		private void UpdateEventtype(HttpContext context)
		{
			string id = context.Request["id"];
			string source = context.Request["source"];
			string etype = context.Request["etype"];
			PatrolManagerDb pmdb = new PatrolManagerDb();
			int count = pmdb.UpdateEventtype(id, source, etype);
			context.Response.Write(count);
		}

		private void DelEventtype(HttpContext context)
		{
			string id = context.Request["id"];
			PatrolManagerDb pmdb = new PatrolManagerDb();
			int count = pmdb.DelEventtype(id);
			context.Response.Write(count);
		}

		private void InsertWorkTime(HttpContext context)
		{
			string sttime = context.Request["sttime"];
			string endtime = context.Request["endtime"];
			string remark = context.Request["remark"];
			PatrolManagerDb pmdb = new PatrolManagerDb();
			int count = pmdb.InsertWorkTime(sttime, endtime, remark);
			context.Response.Write(count);
		}

		private void DelWorkTime(HttpContext context)
		{
			// -1 is written without touching the database when timeid is missing or blank;
			// otherwise the delete's count is written.
			int count = -1;
			string timeid = context.Request["timeid"];
			if (!string.IsNullOrWhiteSpace(timeid))
			{
				PatrolManagerDb pmdb = new PatrolManagerDb();
				count = pmdb.DelWorkTime(timeid);
			}
			context.Response.Write(count);
		}

		private void UpdateWorkTime(HttpContext context)
		{
			// Same sentinel as the delete: a blank timeid yields -1, and the start time, end time
			// and remark are only used when a timeid is present.
			int count = -1;
			string timeid = context.Request["timeid"];
			string sttime = context.Request["sttime"];
			string endtime = context.Request["endtime"];
			string remark = context.Request["remark"];
			if (!string.IsNullOrWhiteSpace(timeid))
			{
				PatrolManagerDb pmdb = new PatrolManagerDb();
				count = pmdb.UpdateWorkTime(timeid, sttime, endtime, remark);
			}
			context.Response.Write(count);
		}

		private void GetAllWorkTime(HttpContext context)
		{
			DataTable dt = null;
			PatrolManagerDb pmdb = new PatrolManagerDb();
			dt = pmdb.GetWorkTime();
			JsonWriter writer = new JsonWriter();
			JsonArray arr = new JsonArray();
			if (dt != null && dt.Rows.Count > 0)
			{
				// Unlike the patrol type list, these columns are read by name, so the work time
				// query must return TIMEID, TIMESTART, TIMEEND and REMARK.
				for (int i = 0, count = dt.Rows.Count; i < count; i++)
				{
					JsonObject obj = new JsonObject();
					obj.Add("timeid", dt.Rows[i]["TIMEID"].ToString());
					obj.Add("sttime", dt.Rows[i]["TIMESTART"].ToString());
					obj.Add("endtime", dt.Rows[i]["TIMEEND"].ToString());
					obj.Add("remark", dt.Rows[i]["REMARK"].ToString());
					arr.Add(obj);
				}
			}
			arr.Write(writer);

			context.Response.Write(writer.ToString());
		}

		private void GetEventSource(HttpContext context)
		{
			//事件来源的单位名称
			string eventSource = ConfigurationManager.AppSettings["eventSource"];
			// An absent setting makes Split throw. An empty one yields a single empty entry,
			// because Split always returns at least one element. Entries are not trimmed, so "A,
			// B" gives A and " B".
			string[] sources = eventSource.Split(',');
			JsonWriter writer = new JsonWriter();
			JsonArray arr = new JsonArray();
			if (sources != null && sources.Length > 0)
			{
				for (int i = 0; i < sources.Length; i++)
				{
					JsonObject obj = new JsonObject();
					// Each source string serves as both its id and its display name; for "A,B" the
					// array holds two objects with unitid and name both A, then both B.
					obj.Add("unitid", sources[i]);
					obj.Add("name", sources[i]);
					arr.Add(obj);
				}
			}
			arr.Write(writer);

			context.Response.Write(writer.ToString());
		}

		public bool IsReusable
		{
			get
			{
				// False makes ASP.NET create a new handler per request.
				return false;
			}
		}
	}
}
