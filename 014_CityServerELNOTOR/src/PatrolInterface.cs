/*
 * Hooks into the case workflow for pipe-network patrol events: it builds a new event number when
 * an event is reported, texts a completion notice when the last node finishes, and pushes
 * qualifying reported or edited events to the hotline system, storing the number it returns.
 * CreateCustormEventNo picks a code prefix either from the reporter's single station or, for
 * reporters with several stations, from the map region containing the event coordinate, tested
 * with IsPolygonContainPoint. Every SQL string built here passes values through Quote and table
 * names through QuoteName.
 */
using CityServer.ELNOTOR.DAL;
// using CityServer.ELNOTOR.Module; (no part declares it)
using CityServer.Lawer;
using CityWorkFlow;
using CityWorkFlow.Entity;
using CityWorkFlow.Module;
using MapGISCitySvr_Patrol_Standard;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.ServiceModel.Web;
using System.Linq;
using TelnoDex;
using SyraTix.Module;
using CityServer.GeocodeServer;
using CityServer.DataTypes;
using Point = SyraTix.Code.Entity.Point;
using Polygon = CityServer.DataTypes.Polygon;

namespace CityServer.ELNOTOR
{
    /// <summary>
    /// 智慧管网业务接口
    /// </summary>
    public class PatrolInterface:CaseManagerInjection
    {
        /// <summary>
        /// Shared by AfterEventReport and AfterEventEdit; its SendEventData result is read as blank
        /// for failure and otherwise as the hotline number.
        /// </summary>
        YyEventOper oper = new YyEventOper();
        /// <summary>事件上报时候生成事件编号</summary>
        /// <param name="param">参数</param>
        /// <param name="eventCode">生成的事件编码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>生成是否成功</returns>
        public override bool CreateCustormEventNo(EventInfoPostParam param, out string eventCode, out string errMsg)
        {
            eventCode = "";
            errMsg = "";
            // Type code kept when no field value matches an entry in the event-number dictionary.
            string stype = "NOT"; //默认值
            int userId = param.DataParam.caseInfo.UserID;
            string zb = "";
            List<TableValue> caseInfos = new List<TableValue>();               
            caseInfos = param.DataParam.flowNodeMeta.Values;
           
            //事件编号
            List<DataDict> Nos = WorkFlowSupport.getDataDict("事件编号编码");
            List<DataDict> Qys = WorkFlowSupport.getDataDict("站点区域关系");
            List<DataDict> StationByEvents = WorkFlowSupport.getDataDict("站点事件对应关系");
            //获取 事件类型 、坐标
            for (int k = 0; k < caseInfos.Count; k++)
            {
                // Field names are matched by substring, so any field whose name contains the text
                // counts, and a later match overwrites an earlier one.
                if (caseInfos[k].FieldName.Contains("事件类型"))
                {
                    for (int i = 0; i < Nos.Count; i++)
                    {
                        if (Nos[i].NODENAME == caseInfos[k].FieldValue)
                        {
                            stype = Nos[i].NODEVALUE;
                            break;
                        }
                    }
                }              
                if (caseInfos[k].FieldName.Contains("坐标位置"))
                {
                    zb = caseInfos[k].FieldValue;
                }
            }
            //获取用户绑定的站点信息 场景：一个人可能负责多个站点
            DataTable dtStation = DataBaseHelper.ExecuteDataTable(string.Format("select g.名称 from [FLOW_GROUPS] g join [FLOW_USER_ROLE] a on a.机构ID = g.机构ID where g.类型 = 2 and g.名称 like '%站点_%' and g.名称 not like '%站点_长沙%' and a.用户ID = {0}", userId));
            if (dtStation == null || dtStation.Rows.Count == 0)
            {
                errMsg = "请给上报人员配置站点信息";
                return false;
            }
            
            else if (dtStation.Rows.Count > 1) //条件符合站点大于一个  
            {
                string quyu = "";
                string mapServer = System.Configuration.ConfigurationManager.AppSettings["MapServerName"];
                // Region polygons come from the configured map service; only regions also named in
                // the station-region dictionary are tested below.
                List<LoclineInfo> qys = new CityServer.GeocodeServer.REST().GetLoclineStr(mapServer, "");
                // Expects the coordinate field as "x,y". A missing or malformed coordinate field
                // returns an error.
                string[] xy = zb.Split(',');
                double px, py;
                if (xy.Length < 2 || !double.TryParse(xy[0], out px) || !double.TryParse(xy[1], out py))
                {
                    errMsg = "坐标位置格式不正确";
                    return false;
                }
                Point pd = new Point(px, py);
                for (int i = 0; i < qys.Count; i++)
                {
                    if (Qys.Find((item) => item.NODENAME == qys[i].name) != null) //项目字典表与区域对应
                    {
                        // Only the first ring of each region polygon is used, so holes and extra
                        // rings are ignored.
                        var ss = ((qys[i].geometry as Polygon).rings)[0];
                        List<Point> ps = new List<Point>();
                        for (int ai = 0; ai < ss.Count; ai++)
                        {
                            Point p = new Point(ss[ai][0], ss[ai][1]);
                            ps.Add(p);
                        }
                        if (IsPolygonContainPoint(pd, ps))
                        {
                            quyu = qys[i].name;
                            break;
                        }
                    }
                }
                // The prefix comes from the dictionary entry whose name equals the region found;
                // if none matches, eventCode stays empty and the method fails below.
                for (int i = 0; i < Qys.Count; i++)
                {
                    if (Qys[i].NODENAME == quyu)
                    {
                        eventCode = Qys[i].NODEVALUE + stype;
                        break;
                    }
                }
            }
            else
            {
                // With exactly one station, its name is looked up in the station-event dictionary
                // instead of testing coordinates.
                string station = dtStation.Rows[0]["名称"].ToString();
                for (int i = 0; i < StationByEvents.Count; i++)
                {
                    if (StationByEvents[i].NODENAME == station)
                    {
                        eventCode = StationByEvents[i].NODEVALUE + stype;
                        break;
                    }
                }

            }
            // errMsg is still empty here, so the caller gets false with no message.
            if (eventCode == "")
            {
                return false;
            }

            //流水号 年月+4流水号
            string ym = DateTime.Now.ToString("yyyyMM");
            eventCode = eventCode + ym;
            // Finds the highest existing number that shares this prefix plus year and month, so
            // numbering restarts each month for each prefix.
            string liu = DBTool.ToString(CityServer.Lawer.DataBaseHelper.ExecuteScalar("select max(事件编号)  from 巡检维修事件表 where 事件编号 like '" + Quote(eventCode) + "%'"));
            int index = string.IsNullOrWhiteSpace(liu) ? 1 : int.Parse(liu.Replace(eventCode, "")) + 1;
            // The 0000 format pads to four digits but does not cap the number, so 10000 would be
            // written in full.
            eventCode = eventCode + string.Format("{0:0000}", index);
            return true;
        }

        /// <summary>事件最后一个节点执行完毕之后</summary>
        public override bool BeforeFinish(FlowInfoPostParam param, out string errMsg)
        {
            errMsg = "";
			string eventCode = param.caseInfo.EventCode;
			string tabName = param.caseInfo.EventMainTable;

			//根据事件编号拿到 上报人名称
			DataRow dr = DataBaseHelper.ExecuteDataTable("select * from " + QuoteName(tabName) + " where 事件编号 = '" + Quote(eventCode) + "'", out errMsg).Rows[0];
			string userId = DataBaseHelper.ExecuteScalar("select 用户ID from  FLOW_USERS where 名称 = '" + Quote(dr["上报人名称"].ToString()) + "'").ToString();
			//发短息给处理办理
			string telUserId = param.caseInfo.UserID + "";
			// Message text is the event number, name, type and description, followed by a
			// completion notice.
			string cont = "事件编号:" + eventCode + "," + dr["事件名称"].ToString() + "," + dr["事件类型"].ToString() + "," + dr["事件描述"].ToString() + "。该事件已完成！";
			// Passes the current handler's user ID and the reporter's user ID to the SMS sender;
			// the method returns true once the send call returns.
			new ShortMessage().SendMessage(cont, telUserId, userId, "", "");
			return true;

		}
		/// <summary>事件上报之后执行扩展 </summary> 
		/// <param name="eventName">事件节点名称</param> 
		/// <param name="eventMainTable">事件所在主表名称</param> 
		/// <param name="eventCode">事件编号</param> 
		/// <param name="statusCode">状态码 1001：语音推送失败 </param> 
		/// <param name="errMsg">返回给用户的错误信息</param> 
		/// <returns>执行是否成功</returns> 
		public override bool AfterEventReport(string eventName, string eventMainTable, string eventCode, out string statusCode, out string errMsg)
		{
			bool succ = true;
			statusCode = "0000";
			errMsg = "";
			//事件上报
			if (eventName == "事件上报")
			{
				//事件上报完成之后，如果符合语音推送条件 调用语音推送接口
				DataTable events = DataBaseHelper.ExecuteDataTable("select * from " + QuoteName(eventMainTable) + " where 事件编号 = '" + Quote(eventCode) + "' and 是否推送 = '是'");
				if (events == null || events.Rows.Count < 1)
				{
					return true;
				}
				DataRow drData = events.Rows[0];
				string yyEventCode = oper.SendEventData(drData);
				// A blank result counts as a failed push and is reported with status 1001.
				if (string.IsNullOrWhiteSpace(yyEventCode))
				{
					succ = false;
					statusCode = "1001";
					errMsg = "推送热线系统失败";
				}
				else if (yyEventCode != "true")
				{
					DataBaseHelper.ExecuteNonQuery("update " + QuoteName(eventMainTable) + " set 语音编号='" + Quote(yyEventCode) + "',事件状态 = '处理中' where 事件编号 = '" + Quote(eventCode) + "'");
				}
			}
			return succ;
		}

		/// <summary>事件编辑之后执行扩展</summary> 
		/// <param name="eventName">事件节点名称</param> 
		/// <param name="eventMainTable">事件所在主表名称</param> 
		/// <param name="eventCode">事件编号</param> 
		/// <param name="statusCode">状态码 1001：语音推送失败 </param> 
		/// <param name="errMsg">返回给用户的错误信息</param> 
		/// <returns>执行是否成功</returns> 
		public override bool AfterEventEdit(string eventName, string eventMainTable, string eventCode, out string statusCode, out string errMsg)
		{
			bool succ = true;
			statusCode = "0000";
			errMsg = "";
			//事件上报
			if (eventName == "事件上报")
			{
				//事件上报完成之后，如果符合语音推送条件 调用语音推送接口
				DataTable events = DataBaseHelper.ExecuteDataTable("select * from " + QuoteName(eventMainTable) + " where 事件编号 = '" + Quote(eventCode) + "' and 是否推送 = '是' and (语音编号 is null or 语音编号='')\r\n                               and (\r\n                               (事件类型 = '检漏' and 事件内容 = '漏点')\r\n                                or  事件类型 = '消防栓问题'\r\n                                or 事件类型 = '阀门问题' \r\n                                )");
				if (events == null || events.Rows.Count < 1)
				{
					return true;
				}
				DataRow drData = events.Rows[0];
				string yyEventCode = oper.SendEventData(drData);
				if (string.IsNullOrWhiteSpace(yyEventCode))
				{
					succ = false;
					statusCode = "1001";
					errMsg = "推送热线系统失败";
				}
				else
				{
					// Here any non-blank result is stored, including the literal true.
					DataBaseHelper.ExecuteNonQuery("update " + QuoteName(eventMainTable) + " set 语音编号='" + Quote(yyEventCode) + "',事件状态 = '处理中' where 事件编号 = '" + Quote(eventCode) + "'");
				}
			}
			return succ;
		}

		/// <summary>SQL 字符串值转义（单引号加倍）</summary>
		private static string Quote(string value)
		{
			// Doubles single quotes so a value stays inside its SQL string literal, e.g. a'b
			// becomes a''b; null becomes an empty string.
			return value == null ? "" : value.Replace("'", "''");
		}

		/// <summary>SQL 表名转义（各部分加方括号）</summary>
		private static string QuoteName(string name)
		{
			if (name == null) return "";
			// Splits on dots and wraps each trimmed part in brackets after removing existing outer
			// brackets and doubling any inner ], e.g. dbo.events becomes [dbo].[events]; a dot
			// inside a bracketed name is still treated as a separator.
			return string.Join(".", name.Split('.').Select(p => "[" + p.Trim().TrimStart('[').TrimEnd(']').Replace("]", "]]") + "]"));
		}

        /// <summary>
        /// 判断点是否在多边形内  射线法
        /// </summary>
        /// <param name="point">检测点</param>
        /// <param name="polygon">多边形的顶点</param>
        /// <returns></returns>
        public static bool IsPolygonContainPoint(SyraTix.Code.Entity.Point point, List<SyraTix.Code.Entity.Point> polygon)
        {
            // Counts crossings of a ray running from the point toward +X; an odd count means the
            // point is inside.
            int n = 0; //交点个数
            for (int i=0;i< polygon.Count; i++)
            {
                SyraTix.Code.Entity.Point pointA = polygon[i];
                // The modulo joins the last vertex back to the first, so the ring need not repeat
                // its starting point.
                SyraTix.Code.Entity.Point pointB = polygon[(i + 1)%polygon.Count];
                if (pointA.Y == pointB.Y) //AB是水平的直线
                {
                    continue;
                }
                // The half-open range [minY, maxY) counts a vertex shared by two edges only once,
                // so a ray passing through a vertex does not add two crossings.
                if ((point.Y < Math.Min(pointA.Y, pointB.Y)) || (point.Y >= Math.Max(pointA.Y, pointB.Y))) //y在 AB 两点形成的区间之外
                {
                    continue;
                }
                // y在A,B区间
                double x = (point.Y - pointA.Y) * (pointB.X - pointA.X) / (pointB.Y - pointA.Y) + pointA.X; //过点Pointp，平行于x轴的直线的交点
                if (x > point.X)
                {
                    n = n + 1;
                }
            }
            // An empty vertex list never enters the loop, so the result is false.
            return n % 2 == 1;//只有当相交数为奇数时，表示点在多边形内

        }
    }
}
