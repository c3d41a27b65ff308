/*
 * Serves patrol data as JSON replies to WCF REST calls: live patroler positions, historical
 * tracks, a department tree of patrolers, patrol areas with key points and shapes, plans, tasks,
 * task points with feedback, and per-patroler work statistics with arrival rates. Live and track
 * data come from NewPatrolREST and the department list from NewPatrolService; everything else is
 * read with SQL through DataBaseHelper. Every plane coordinate "x,y" goes through
 * CoorTrans.CoorTransBackward. Depending on type ("gaode", "baidu", otherwise WGS84), it then goes
 * through WGS84Convert, and the area and task endpoints share GetPoint and GetAreaPoints for this.
 * Each public endpoint wraps its result in a success/message/data object, serialises it with
 * Json.NET and writes it through WebOperationContext.Current.
 */
using CityServer.GeocodeServer;
using CityServer.Lawer;
using CityServer.Lawer.CivCoorTrans;
using CityServer.Lawer.CivCoorTrans.supportClasses;
using CityWorkFlow.Module;
using MapGISCitySvr_Patrol_Standard.Module;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Robot;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.NewPatrol;
namespace MelteRa.DAL
{
    /// <summary>
    /// The class holds no fields, so every call builds fresh service objects and runs its own
    /// queries. Nothing carries over between requests, and the methods can be called in any order.
    /// Every method that returns a Message must run inside a WCF web request, because it builds its
    /// reply through WebOperationContext.Current.
    /// </summary>
    public class PatrolOper
    {
        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        private static string SqlValue(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal; for
            // example O'Neil becomes O''Neil. A null input returns null, and concatenating null
            // into a string adds nothing, so it yields an empty literal.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 获取巡检人员列表(当userName为空时，获取全部巡视员基本信息与位置信息)
        /// 20150316
        /// </summary>
        /// <param name="type">获取的地图类型 gaode=高德 baidu=百度 wgs84=wgs84  默认为wgs84</param>
        /// <param name="state">人员状态,1=在线,0=离线,其它=全部</param>
        /// <param name="userName">巡视员名称，多个名称以逗号隔开</param>
        /// <returns></returns>
        public Message GetPatrolerListByUserName(string type, string state, string userName)
        {
            // Collects the resolved user IDs in request order. A name that does not resolve is
            // dropped rather than failing the call, except in the single-name case handled below.
            List<string> userIds = new List<string>();
            if (!string.IsNullOrWhiteSpace(userName))
            {
                // Blank entries between commas, as in "a,,b", are skipped without a database
                // query, because _userId is set to an empty string for them.
                for (int i = 0; i < userName.Split(',').Length; i++)
                {
                    string _userName = userName.Split(',')[i];
                    // Each name is resolved by exact match on FLOW_USERS.名称, and ExecuteScalar
                    // returns the first column of the first row. If two users share a name, the ID
                    // is whichever row the database returns first.
                    string _userId = string.IsNullOrWhiteSpace(_userName) ? "" : DBTool.ToString(DataBaseHelper.ExecuteScalar("select 用户ID from FLOW_USERS where 名称 = '" + SqlValue(_userName) + "'"));
                    if (!string.IsNullOrWhiteSpace(_userName) && string.IsNullOrWhiteSpace(_userId))
                    {
                        // An unknown name ends the call with a failure envelope only when the
                        // whole input holds one name. In a list such as "a,b", an unknown entry is
                        // left out silently and the other names still resolve.
                        if (userName.Split(',').Length == 1)
                        {
                            JObject _json = new JObject();
                            _json["success"] = false;
                            _json["message"] = _userName + "该用户未在gis系统中找到！";
                            _json["data"] = "[]";
                            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(_json), "application/json; charset=utf-8");
                        }
                    }
                    if (!string.IsNullOrWhiteSpace(_userId))
                    {
                        userIds.Add(_userId);
                    }
                }

            }
            // When every name was blank or unknown, the joined string is empty.
            // GetPatrolerListByUserId then treats it as "no filter" and returns all patrolers.
            return GetPatrolerListByUserId(type, state, string.Join(",", userIds.ToArray()));
        }
        /// <summary>
        /// Returns live positions for comma-separated user IDs, or for every patroler when the list
        /// is empty, filtered by online state. Positions come from one GetPatrolerPosition call
        /// covering everyone, and the requested IDs are then picked out of that snapshot in memory.
        /// </summary>
        public Message GetPatrolerListByUserId(string type, string state, string userId)
        {
            // A null type becomes "wgs". That value matches no case in the switch below, so it
            // takes the WGS84 default branch, as any other unrecognised value does.
            if (type == null)
            {
                type = "wgs";
            }
            PatrolerPosition patroler = new NewPatrolREST().GetPatrolerPosition("", "");
            JObject json = new JObject();
            JArray jsonListP = new JArray();
            double x = 0;//GIS平面X坐标
            // Leading and trailing commas are removed, so input like ",12,15," splits into just
            // "12" and "15" with no empty first or last entry.
            userId = userId.Trim(new char[] { ',' });
            // The snapshot counts as good only when IsSuccess is true and Msg is exactly empty. A
            // success flag that comes with any message text is reported as a failure carrying that
            // text.
            if (patroler.rntinfo.IsSuccess && patroler.rntinfo.Msg == "")
            {
                List<PerPoint> ppoints = new List<PerPoint>();
                if (!string.IsNullOrWhiteSpace(userId))
                {
                    string[] userIds = userId.Split(',');
                    // Output order follows the requested IDs, and an ID with no position record is
                    // skipped. A repeated ID yields a repeated entry, because Find returns the
                    // first match each time.
                    for (int c = 0; c < userIds.Length; c++)
                    {
                        string user = userIds[c];
                        PerPoint pper = patroler.Ppoint.Find((item) => { return item.Perinfo.USERID == user; });
                        if (pper != null)
                            ppoints.Add(pper);
                    }
                }
                else
                {
                    // With no ID filter, the service list is used directly, so every patroler in
                    // the snapshot is considered before the state filter.
                    ppoints = patroler.Ppoint;
                }
                for (int i = 0; i < ppoints.Count; i++)
                {
                    // State "1" keeps only online users and "0" keeps only offline ones. Any other
                    // value, including null or empty, keeps everyone.
                    if (state == "1" && ppoints[i].Perinfo.IsOline != "1")
                    {
                        continue;
                    }
                    if (state == "0" && ppoints[i].Perinfo.IsOline != "0")
                    {
                        continue;
                    }

                    JObject jsonP = new JObject();
                    jsonP["role"] = ppoints[i].Perinfo.Role;
                    jsonP["partment"] = ppoints[i].Perinfo.partment;
                    jsonP["name"] = ppoints[i].Perinfo.name;
                    jsonP["isOline"] = ppoints[i].Perinfo.IsOline;//在离线状态
                    jsonP["phoneNumber"] = ppoints[i].Perinfo.PHONE_NUMBER;
                    jsonP["userId"] = ppoints[i].Perinfo.USERID;

                    JObject pjson = new JObject();
                    // Position holds plane coordinates as "x,y". x and y are reported rounded to
                    // three decimals, and the converted geographic values are rounded to six.
                    if (!string.IsNullOrWhiteSpace(ppoints[i].point.Position))
                    {
                        pjson["x"] = Math.Round(DBTool.ToDouble(ppoints[i].point.Position.Split(',')[0]), 3);
                        pjson["y"] = Math.Round(DBTool.ToDouble(ppoints[i].point.Position.Split(',')[1]), 3);
                        x = DBTool.ToDouble(ppoints[i].point.Position.Split(',')[0]);
                        double y = DBTool.ToDouble(ppoints[i].point.Position.Split(',')[1]);
                        double lat = 0;
                        double lon = 0;
                        double lon02 = 0;
                        double lat02 = 0;
                        // CoorTransBackward takes y before x. The output variables are routed into
                        // the JSON keys the same way as in GetUserList, GetPosition and GetPoint,
                        // so every endpoint shares one key layout; any change here has to be
                        // mirrored in those three places.
                        CoorTrans.CoorTransBackward(y, x, out lon, out lat);
                        switch (type)
                        {
                            case "gaode":
                                WGS84Convert.ToGCJ02(lat, lon, out lat02, out lon02);
                                break;
                            case "baidu":
                                WGS84Convert.ToBaidu09(lat, lon, out lat02, out lon02);
                                break;
                            default:
                                //默认返回wgs84的坐标
                                lon02 = lon;
                                lat02 = lat;
                                break;
                        }
                        pjson["lon"] = Math.Round(lat02, 6);
                        pjson["lat"] = Math.Round(lon02, 6);
                    }
                    else
                    {
                        pjson["lon"] = "";
                        pjson["lat"] = "";
                        pjson["y"] = "";
                        pjson["x"] = "";
                    }
                    // The time is copied as the position service gives it, whether or not a
                    // position exists.
                    pjson["time"] = ppoints[i].point.time;//时间
                    jsonP["position"] = pjson;

                    jsonListP.Add(jsonP);
                }

                json["success"] = true;
                json["message"] = "";
                json["data"] = jsonListP;
            }
            else
            {
                // On failure, data carries the text "[]" rather than a JSON array, and message
                // holds the service message after a fixed prefix.
                json["success"] = false;
                json["message"] = "获取巡检人员列表失败：" + patroler.rntinfo.Msg;
                json["data"] = "[]";
            }
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(json), "application/json; charset=utf-8");
        }

        /// <summary>
        /// 获取巡检人员行走轨迹
        /// 20150316
        /// </summary>
        /// <param name="ids">用户编号，多个编号用逗号分隔</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="type">获取的地图类型 gaode=高德 baidu=百度 wgs84=wgs84  默认为wgs84</param>
        /// <param name="onlyWorkTime"></param>
        /// <param name="optimizeTrace"></param>
        /// <param name="noTimeLimit"></param>
        public Message GetPerHisPosition(string ids, string startTime, string endTime, string type, bool onlyWorkTime = false, bool optimizeTrace = true, bool noTimeLimit = false)
        {
            // Validates the ID list and time window and normalises both times. It then asks the
            // patrol service for each user's trace and expands the trace string with GetPosition.
            // Every early exit returns the same envelope with success false and data set to an
            // empty string.
            JObject _json = new JObject();
            // ids, startTime and endTime are all required, and whitespace counts as missing. type
            // may be null.
            if (string.IsNullOrWhiteSpace(ids) || string.IsNullOrWhiteSpace(startTime) || string.IsNullOrWhiteSpace(endTime))
            {
                _json["success"] = false;
                _json["message"] = "请检查参数是否传递正确！";
                _json["data"] = "";
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(_json), "application/json; charset=utf-8");
            }
            if (!noTimeLimit)
            {
                // TimeSpan.Days counts whole days and drops the remainder. A window of 7 days and
                // 23 hours gives 7 and is accepted, while 8 full days gives 8 and is rejected.
                // noTimeLimit skips only this check, not the ordering check below.
                if (Convert.ToDateTime(endTime).Subtract(Convert.ToDateTime(startTime)).Days > 7)
                {
                    _json["success"] = false;
                    _json["message"] = "只支持查询近7天的人员轨迹！";
                    _json["data"] = "";
                    return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(_json), "application/json; charset=utf-8");
                }
            }

            // Days truncates toward zero, so this check fires only when endTime is at least one
            // full day before startTime. An end a few hours earlier than the start gives 0 and
            // passes.
            if (Convert.ToDateTime(endTime).Subtract(Convert.ToDateTime(startTime)).Days < 0)
            {
                _json["success"] = false;
                _json["message"] = "开始时间应该小于结束时间！";
                _json["data"] = "";
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(_json), "application/json; charset=utf-8");
            }
            /////默认开启轨迹优化功能
            optimizeTrace = true;

            if (type == null)
            {
                type = "wgs";
            }

            try
            {
                // Rewrites both times as yyyy-MM-dd HH:mm:ss. The trace service then always
                // receives zero-padded 24-hour text, whatever format the caller used.
                startTime = Convert.ToDateTime(startTime).ToString("yyyy-MM-dd HH:mm:ss");
                endTime = Convert.ToDateTime(endTime).ToString("yyyy-MM-dd HH:mm:ss");
            }
            catch (Exception)
            {
                _json["success"] = false;
                _json["message"] = "转换时间参数失败，请检查时间格式为yyyy-MM-dd HH:mm:ss！";
                _json["data"] = "";
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(_json), "application/json; charset=utf-8");
            }
            // Surrounding commas are stripped from ids. Inner entries are passed on as they stand.
            ids = ids.Trim(new char[] { ',' });
            // The four empty strings are passed as empty arguments. optimizeTrace has already been
            // set to true above, so only onlyWorkTime varies between calls.
            PatrolerHisPosition patroler = new NewPatrolREST().GetPerHisPosition(ids, startTime, endTime, "", "", "", "", onlyWorkTime, optimizeTrace);
            // Unlike the live-position check, any non-blank Msg counts as failure here, so a
            // whitespace-only message is treated as success.
            if (!patroler.rntinfo.IsSuccess || !string.IsNullOrWhiteSpace(patroler.rntinfo.Msg))
            {
                _json["success"] = false;
                _json["message"] = "获取轨迹信息失败：" + patroler.rntinfo.Msg;
                _json["data"] = "[]";
            }
            else
            {
                JArray jsonP = new JArray();
                for (int i = 0; i < patroler.Ppoint.Count; i++)
                {
                    JObject pper = new JObject();

                    pper["name"] = patroler.Ppoint[i].PerName;
                    pper["id"] = patroler.Ppoint[i].PerID;
                    pper["startTime"] = patroler.Ppoint[i].PfirstTime;
                    pper["endTime"] = patroler.Ppoint[i].PlastTime;

                    pper["position"] = GetPosition(patroler.Ppoint[i].Ppoint, type);
                    pper["distance"] = DBTool.ToDouble(patroler.Ppoint[i].Pdistance);
                    jsonP.Add(pper);
                }

                _json["success"] = true;
                _json["message"] = "";
                _json["data"] = jsonP;
            }
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(_json), "application/json; charset=utf-8");
        }
        /// <summary>
        /// 获取一段时间内的轨迹点集合
        /// </summary>
        /// <param name="str"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public JArray GetPosition(string str, string type)
        {
            // Expands a trace string of '|'-separated "time,x,y" records into point objects. For
            // "08:00,500.1,300.2|08:01,501,300|", the trailing empty segment is skipped and two
            // points come out. Each point holds the time, x and y rounded to three decimals, and
            // converted lon and lat rounded to six.
            JArray ppers = new JArray();
            for (int c = 0; c < str.Split('|').Length; c++)
            {
                if (str.Split('|')[c] == "")
                {
                    continue;
                }
                // Fields are read by position: 0 is the time, 1 is x and 2 is y. Any further
                // fields in a record are ignored.
                string[] ssr = str.Split('|')[c].Split(',');
                JObject per = new JObject();
                per["time"] = ssr[0];
                per["x"] = Math.Round(DBTool.ToDouble(ssr[1]), 3);
                per["y"] = Math.Round(DBTool.ToDouble(ssr[2]), 3);
                double lat = 0, lon = 0, lon2 = 0, lat2 = 0;
                // y goes first, as in every other CoorTransBackward call in this class.
                CoorTrans.CoorTransBackward(DBTool.ToDouble(ssr[2]), DBTool.ToDouble(ssr[1]), out lon, out lat);

                switch (type)
                {
                    case "gaode":
                        WGS84Convert.ToGCJ02(lat, lon, out lon2, out lat2);
                        break;
                    case "baidu":
                        WGS84Convert.ToBaidu09(lat, lon, out lon2, out lat2);
                        break;
                    // The default branch assigns crosswise, and the gaode and baidu calls pass
                    // lon2 before lat2. Every branch therefore lands on the same JSON keys as
                    // GetPoint.
                    default:
                        //默认返回wgs84的坐标
                        lat2 = lon;
                        lon2 = lat;
                        break;
                }
                per["lon"] = Math.Round(lon2, 6);
                per["lat"] = Math.Round(lat2, 6);
                ppers.Add(per);
            }
            return ppers;
        }
        /// <summary>
        /// 获取巡检人员树(不含巡线员)
        /// 20150316
        /// </summary>
        /// <param name="type">获取的地图类型 gaode=高德 baidu=百度 wgs84=wgs84  默认为wgs84</param>
        /// <param name="roleFilter">角色（多个角色用逗号隔开，为空时查询全部）</param>
        /// <returns></returns>
        public Message GetPatrolDepartTree(string roleFilter, string type)
        {
            // Builds a department tree of patrolers from one position snapshot. People are
            // filtered by role, first-level departments are picked from the full department list,
            // and GetDepartList recurses into sub-departments. People are attached to departments
            // by department name, not by code.
            JObject _json = new JObject();
            PatrolerPosition patroler = new NewPatrolREST().GetPatrolerPosition("", "");
            // Uses the same success rule as GetPatrolerListByUserId: any non-empty Msg fails the
            // whole tree.
            if (!patroler.rntinfo.IsSuccess || patroler.rntinfo.Msg != "")
            {
                _json["success"] = false;
                _json["message"] = "获取巡检人员树失败：" + patroler.rntinfo.Msg;
                _json["data"] = "[]";
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(_json), "application/json; charset=utf-8");
            }
            List<PerPoint> patrols = new List<PerPoint>();
            for (int m = 0; m < patroler.Ppoint.Count; m++)
            {
                if (!string.IsNullOrWhiteSpace(roleFilter))
                {
                    bool isexist = false;
                    // A person passes when any filter role equals any of their own comma-separated
                    // roles; for example, roles "A,B" pass the filter "B,C". The comparison is
                    // exact, so a space after a comma in either list prevents a match.
                    for (int p = 0; p < roleFilter.Split(',').Length; p++)
                    {
                        if (patroler.Ppoint[m].Perinfo.Role.Split(',').Contains(roleFilter.Split(',')[p]))
                        {
                            isexist = true;
                            break;
                        }
                    }
                    if (isexist)
                    {
                        patrols.Add(patroler.Ppoint[m]);
                    }
                }
                else
                {
                    patrols.Add(patroler.Ppoint[m]);
                }
            }

            // Returns a flat list of departments. The hierarchy is derived only from the
            // dash-separated DeptCode.
            List<SimpleDeptInfo> depts = new NewPatrolService()._GetDepartment("", true);
            JArray departs = new JArray();
            for (int i = 0; i < depts.Count; i++)//只有第一级
            {

                // A code with exactly one dash, such as "01-03", is a first-level department. "01"
                // is never shown, and "01-03-02" is reached later through GetDepartList.
                if (depts[i].DeptCode.Split(new char[] { '-' }).Length == 2)
                {
                    JObject pers = new JObject();
                    pers["name"] = depts[i].DeptName;
                    // The Find check only avoids calling GetUserList when nobody is in the
                    // department; GetUserList would return an empty array in that case too.
                    if (patrols.Find((point) =>
                    {
                        return point.Perinfo.partment == depts[i].DeptName;
                    }) != null)
                    {
                        pers["userList"] = GetUserList(depts[i].DeptName, patrols, type);
                    }
                    else
                    {
                        pers["userList"] = new JArray();
                    }
                    //递归查找自己的节点数据
                    pers["departList"] = GetDepartList(depts[i], depts, patrols, type);
                    departs.Add(pers);
                }
            }
            _json["success"] = true;
            _json["message"] = "";
            _json["data"] = departs;

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(_json), "application/json; charset=utf-8");
        }
        /// <summary>
        /// 获取当前部门下的人员
        /// </summary>
        /// <param name="department"></param>
        /// <param name="list"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public JArray GetUserList(string department, List<PerPoint> list, string type)
        {
            // Returns, in list order, every person whose partment equals department exactly. The
            // fields and coordinate handling are the same as in GetPatrolerListByUserId. Because
            // matching is by name, two departments with the same name receive the same people.
            JArray pers = new JArray();
            double x = 0;//GIS平面X坐标
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].Perinfo.partment != department)
                {
                    continue;
                }

                JObject per = new JObject();
                per["role"] = list[i].Perinfo.Role;//角色
                per["partment"] = list[i].Perinfo.partment;//部门
                per["name"] = list[i].Perinfo.name;//姓名
                per["isOline"] = list[i].Perinfo.IsOline;//在离线状态
                per["phoneNumber"] = list[i].Perinfo.PHONE_NUMBER;//电话
                per["userId"] = list[i].Perinfo.USERID;

                JObject pper = new JObject();
                // An empty Position gives empty-string coordinates for all four keys, the same as
                // the live list.
                if (!string.IsNullOrWhiteSpace(list[i].point.Position))
                {
                    pper["x"] = Math.Round(DBTool.ToDouble(list[i].point.Position.Split(',')[0]), 3);
                    pper["y"] = Math.Round(DBTool.ToDouble(list[i].point.Position.Split(',')[1]), 3);
                    x = DBTool.ToDouble(list[i].point.Position.Split(',')[0]);
                    double y = DBTool.ToDouble(list[i].point.Position.Split(',')[1]);
                    double lat = 0;
                    double lon = 0;
                    double lon02 = 0;
                    double lat02 = 0;
                    // Keep this conversion and the key assignment below in step with
                    // GetPatrolerListByUserId, whose output layout this method reproduces.
                    CoorTrans.CoorTransBackward(y, x, out lon, out lat);
                    switch (type)
                    {
                        case "gaode":
                            WGS84Convert.ToGCJ02(lat, lon, out lat02, out lon02);
                            break;
                        case "baidu":
                            WGS84Convert.ToBaidu09(lat, lon, out lat02, out lon02);
                            break;
                        default:
                            //默认返回wgs84的坐标
                            lon02 = lon;
                            lat02 = lat;
                            break;
                    }
                    pper["lon"] = Math.Round(lat02, 6);
                    pper["lat"] = Math.Round(lon02, 6);
                }
                else
                {
                    pper["lon"] = "";
                    pper["lat"] = "";
                    pper["y"] = "";
                    pper["x"] = "";
                }
                pper["time"] = list[i].point.time;//时间
                per["position"] = pper;

                pers.Add(per);
            }
            return pers;
        }

        /// <summary>
        /// 获取子部门与人员
        /// </summary>
        /// <param name="item"></param>
        /// <param name="list"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public JArray GetDepartList(SimpleDeptInfo item, List<SimpleDeptInfo> list, List<PerPoint> perPoints, string type)
        {
            // Returns the direct children of item, each with its people and, recursively, its own
            // children. For parent "01-03", the code "01-03-02" is a child. "01-03-02-05" is not,
            // because the remainder "02-05" still has a dash; it is picked up one level deeper.
            JArray departs = new JArray();

            string code = item.DeptCode + "-";
            // The Exists test only skips the loop when no code contains the prefix, which is also
            // where the recursion stops. The StartsWith test below does the actual selection.
            if (list.Exists((items) =>
            {
                return items.DeptCode.Contains(code);
            }))
            {
                for (int i = 0; i < list.Count; i++)
                {
                    // After the prefix is removed, the rest of the code must contain no dash,
                    // which limits the match to exactly one further level.
                    if (list[i].DeptCode.StartsWith(code) && list[i].DeptCode.Replace(code, "").Split(new char[] { '-' }).Length <= 1)
                    {
                        JObject pers = new JObject();
                        pers["name"] = list[i].DeptName;

                        if (perPoints.Find((point) =>
                        {
                            return point.Perinfo.partment == list[i].DeptName;
                        }) != null)
                        {
                            pers["userList"] = GetUserList(list[i].DeptName, perPoints, type);
                        }
                        else
                        {
                            pers["userList"] = new JArray();
                        }
                        //递归
                        pers["departList"] = GetDepartList(list[i], list, perPoints, type);
                        departs.Add(pers);
                    }
                }
            }
            return departs;
        }

        /// <summary>
        /// 获取巡检区域
        /// 20150316
        /// </summary>
        /// <param name="areaName">巡检区域名称</param>
        /// <param name="type">获取的地图类型 gaode=高德 baidu=百度 wgs84=wgs84  默认为wgs84</param>
        /// <param name="station">巡检站点，多个站点中间用，隔开</param>
        /// <returns></returns>
        public Message GetPatrolAreaList(string areaName, string type, string station)
        {
            // Lists patrol areas from CIV_PATROL_AREA with their key points, route path, polygon
            // and nested child areas. Without a name, only top-level areas (ParentID below 1) are
            // listed, and their children come through GetChildrenArea. With a name, the match is
            // exact and may find an area at any level.
            JObject _json = new JObject();
            // The envelope starts as success with data "[]", and only data is replaced on success.
            // An exception leaves data as that text and sets success false with the exception
            // message.
            _json["success"] = true;
            _json["message"] = "";
            _json["data"] = "[]";
            try
            {
                string sql = "select * from CIV_PATROL_AREA where IsExist = 1";

                if (!string.IsNullOrWhiteSpace(areaName))
                {
                    sql += " and Name = '" + SqlValue(areaName) + "'";
                }
                else
                {
                    sql += " and ParentID < 1";
                }
                ///增加查询站点人员
                if (!string.IsNullOrWhiteSpace(station))
                {
                    // Station columns are stored comma-wrapped, so station "A,B" becomes (station
                    // like '%,A,%' or station like '%,B,%'). This matches whole entries and not
                    // substrings such as "AB".
                    sql += " and (";
                    for (int p = 0; p < station.Split(',').Length; p++)
                    {
                        sql += "station like '%," + SqlValue(station.Split(',')[p]) + ",%'";
                        if (p < station.Split(',').Length - 1)
                        {
                            sql += " or ";
                        }
                    }
                    sql += ")";
                }

                DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
                JArray ares = new JArray();
                foreach (DataRow areadr in dt.Rows)
                {
                    JObject area = new JObject();
                    area["areaId"] = DBTool.ToInt(areadr["ID"]);
                    area["areaName"] = DBTool.ToString(areadr["Name"]);
                    // UserNames is stored with surrounding commas; trimming turns ",a,b," into
                    // "a,b".
                    area["man"] = DBTool.ToString(areadr["UserNames"]).Trim(new char[] { ',' });

                    area["childrenArea"] = GetChildrenArea(DBTool.ToString(areadr["ID"]), type);

                    // Key points are tied to an area by both its ID and its Name. A key point
                    // whose AreaName differs from the area's current name is not returned.
                    DataTable dtk = DataBaseHelper.ExecuteDataTable("select * from CIV_PATROL_KEYPOINT where AreaID = '" + SqlValue(DBTool.ToString(areadr["ID"])) + "' and AreaName = '" + SqlValue(DBTool.ToString(areadr["Name"])) + "'");
                    JArray _keys = new JArray();
                    foreach (DataRow dr in dtk.Rows)
                    {
                        JObject _key = new JObject();
                        _key["id"] = DBTool.ToInt(dr["ID"]);
                        JObject pjson = new JObject();
                        string strRange = DBTool.ToString(dr["Geometry"]);
                        pjson = GetPoint(strRange, type);

                        _key["position"] = pjson;
                        // Class "0" is reported as 仅到位. Every other value, including empty, is
                        // reported as 需反馈.
                        _key["type"] = DBTool.ToString(dr["Class"]) == "0" ? "仅到位" : "需反馈";
                        _key["remark"] = DBTool.ToString(dr["Remark"]);
                        _key["layerName"] = "关键点";

                        _keys.Add(_key);
                    }
                    area["keyPoints"] = _keys;

                    // PathPolygon and AreaPolygon go through the same parser, and an empty column
                    // yields an empty array.
                    area["path"] = GetAreaPoints(DBTool.ToString(areadr["PathPolygon"]), type);
                    area["areaPolygon"] = GetAreaPoints(DBTool.ToString(areadr["AreaPolygon"]), type);

                    ares.Add(area);
                }
                _json["data"] = ares;
            }
            catch (Exception ex)
            {
                _json["success"] = false;
                _json["message"] = ex.Message;
            }
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(_json), "application/json; charset=utf-8");

        }

        /// <summary>
        /// 获取子区域
        /// </summary>
        /// <param name="parentId"></param>
        /// <param name="type"></param>
        public JArray GetChildrenArea(string parentId, string type)
        {
            //处理子节点信息
            string cSql = "select * from CIV_PATROL_AREA where IsExist = 1 and ParentID = '" + SqlValue(parentId) + "'";
            // Loads the areas whose ParentID equals parentId and builds each one exactly as
            // GetPatrolAreaList does. It recurses through each area's own children until an area
            // has none. The two row-building blocks repeat each other and must be kept in the same
            // shape.
            JArray areas = new JArray();
            foreach (DataRow childrendr in DataBaseHelper.ExecuteDataTable(cSql).Rows)
            {
                JObject area = new JObject();
                area["areaId"] = DBTool.ToInt(childrendr["ID"]);
                area["areaName"] = DBTool.ToString(childrendr["Name"]);
                area["man"] = DBTool.ToString(childrendr["UserNames"]).Trim(new char[] { ',' });
                area["childrenArea"] = GetChildrenArea(DBTool.ToString(childrendr["ID"]), type);

                DataTable dtk = DataBaseHelper.ExecuteDataTable("select * from CIV_PATROL_KEYPOINT where AreaID = '" + SqlValue(DBTool.ToString(childrendr["ID"])) + "' and AreaName = '" + SqlValue(DBTool.ToString(childrendr["Name"])) + "'");
                JArray _keys = new JArray();
                foreach (DataRow dr in dtk.Rows)
                {
                    JObject _key = new JObject();
                    _key["id"] = DBTool.ToInt(dr["ID"]);
                    JObject pjson = new JObject();
                    string strRange = DBTool.ToString(dr["Geometry"]);
                    pjson = GetPoint(strRange, type);

                    _key["position"] = pjson;
                    _key["type"] = DBTool.ToString(dr["Class"]) == "0" ? "仅到位" : "需反馈";
                    _key["remark"] = DBTool.ToString(dr["Remark"]);
                    _key["layerName"] = "关键点";

                    _keys.Add(_key);
                }
                area["keyPoints"] = _keys;

                area["path"] = GetAreaPoints(DBTool.ToString(childrendr["PathPolygon"]), type);//路线点数组

                area["areaPolygon"] = GetAreaPoints(DBTool.ToString(childrendr["AreaPolygon"]), type);//面范围套数组
                areas.Add(area);
            }
            return areas;
        }
        /// <summary>
        /// 获取区域的点集合
        /// </summary>
        /// <param name="strRange"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public JArray GetAreaPoints(string strRange, string type)
        {
            // Parses a stored geometry string into converted points, and returns an empty array
            // for empty or whitespace input. A string containing "paths" is treated as several
            // '|'-separated parts and yields an array of point arrays. Any other string yields one
            // flat array, closed back to its first point.
            if (string.IsNullOrWhiteSpace(strRange))
            {
                return new JArray();
            }
            JArray parrs = new JArray();//保存所有的区域范围

            List<string> pts = new List<string>();
            bool isMuti = false;
            if (strRange.Contains("paths"))
            {
                isMuti = true;//多重范围的保存方式
            }
            if (isMuti)
            {
                for (int i = 0; i < strRange.Split('|').Length; i++)
                {
                    JArray parr = new JArray();
                    pts = new List<string>();
                    string p = strRange.Split('|')[i];
                    // Each part drops a fixed 12-character prefix and is cut at the first "]]]",
                    // leaving coordinate text like 10.5,20],[11,21],[12,22.
                    p = p.Substring(12);
                    p = p.Substring(0, p.IndexOf("]]]"));
                    // These replacements turn every bracket boundary into '|', so the text splits
                    // into "10.5,20", "11,21" and "12,22". Empty pieces and pieces without a comma
                    // are dropped.
                    p = p.Replace("],[", "|");
                    p = p.Replace("]", "|");
                    p = p.Replace("[", "|");
                    foreach (string ptStr in p.Split('|'))
                    {
                        if (!string.IsNullOrWhiteSpace(ptStr) && ptStr.Contains(","))
                        {
                            // Parsing each number and printing it again normalises it, so "20.50"
                            // becomes "20.5". Only the first two coordinates of each pair are
                            // kept.
                            pts.Add(Convert.ToDouble(ptStr.Split(',')[0]) + "," + Convert.ToDouble(ptStr.Split(',')[1]));
                        }
                    }
                    // Parts of a multi-part geometry are not closed; each part becomes its own
                    // array in the output, in stored order.
                    for (int j = 0; j < pts.Count; j++)
                    {
                        JObject json = GetPoint(pts[j], type);
                        parr.Add(json);
                    }
                    parrs.Add(parr);
                }
            }
            else
            {
                // The single-shape branch applies the same prefix cut and bracket replacement as
                // each part above.
                strRange = strRange.Substring(12);
                strRange = strRange.Substring(0, strRange.IndexOf("]]]"));
                strRange = strRange.Replace("],[", "|");
                strRange = strRange.Replace("]", "|");
                strRange = strRange.Replace("[", "|");
                foreach (string ptStr in strRange.Split('|'))
                {
                    if (!string.IsNullOrWhiteSpace(ptStr) && ptStr.Contains(","))
                    {
                        pts.Add(Convert.ToDouble(ptStr.Split(',')[0]) + "," + Convert.ToDouble(ptStr.Split(',')[1]));
                    }
                }
                if (pts.Count > 0)
                {
                    // Closes the ring: if the last point differs from the first, a copy of the
                    // first is appended, so 3 distinct points become 4. The comparison works on
                    // normalised text, so "1.0,2" and "1,2" count as the same point.
                    if (!pts[0].Equals(pts[pts.Count - 1]))
                    {
                        pts.Add(pts[0].Split(',')[0] + "," + pts[0].Split(',')[1]);
                    }
                }
                for (int i = 0; i < pts.Count; i++)
                {
                    JObject json = GetPoint(pts[i], type);
                    parrs.Add(json);
                }
            }
            return parrs;
        }

        /// <summary>
        /// Converts one "x,y" plane string into an object with x and y rounded to three decimals
        /// and lon and lat rounded to six. It is the shared converter for area outlines, key points
        /// and task equipment positions.
        /// </summary>
        public JObject GetPoint(string xy, string type)
        {
            double lat = 0, lon = 0, lon2 = 0, lat2 = 0;
            // Only the first two comma fields are used, and x is passed to CoorTransBackward after
            // y.
            double x = DBTool.ToDouble(xy.Split(',')[0]);
            double y = DBTool.ToDouble(xy.Split(',')[1]);
            CoorTrans.CoorTransBackward(y, x, out lon, out lat);

            switch (type)
            {
                case "gaode":
                    WGS84Convert.ToGCJ02(lat, lon, out lon2, out lat2);
                    break;
                case "baidu":
                    WGS84Convert.ToBaidu09(lat, lon, out lon2, out lat2);
                    break;
                default:
                    //默认返回wgs84的坐标
                    lat2 = lon;
                    lon2 = lat;
                    break;
            }
            return new JObject()
            {
                ["x"] = Math.Round(x, 3),
                ["y"] = Math.Round(y, 3),
                ["lon"] = Math.Round(lon2, 6),
                ["lat"] = Math.Round(lat2, 6)
            };
        }

        /// <summary>
        /// 获取巡线员工作统计信息
        /// 20150316
        /// userNames:
        ///     巡线员名称，多个名称之间用逗号隔开
        /// dateFrom：
        ///     开始时间，格式为yyyy-MM-dd
        /// dateTo:
        ///     结束时间，格式为yyyy-MM-dd
        /// </summary>
        /// <param name="userNames"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Message GetPatrolerWorkInfo(string userNames, string dateFrom, string dateTo)
        {
            // Reports each patroler's online time, distance and arrival rate over a date range.
            // Names are resolved to user IDs first, and one prepared statistics query returns a
            // row per user. Each kept row triggers a name lookup and a full GetPatrolerRate query.
            // That query receives only the dates and the user ID, and uses the ID only to narrow
            // the stations.
            JObject _json = new JObject();
            // Both dates are required. userNames may be empty, which reports every user in the
            // statistics.
            if (string.IsNullOrWhiteSpace(dateFrom) || string.IsNullOrWhiteSpace(dateTo))
            {
                _json["success"] = false;
                _json["message"] = "巡检时间不能为空";
                _json["data"] = new JArray();
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(_json), "application/json; charset=utf-8");
            }
            try
            {
                string userIds = "";
                if (!string.IsNullOrWhiteSpace(userNames))
                {
                    // In a list, every name must resolve, and the first unknown name ends the call
                    // with a failure envelope naming it.
                    if (userNames.Contains(','))
                    {
                        for (int i = 0; i < userNames.Split(',').Length; i++)
                        {
                            string _userName = userNames.Split(',')[i];
                            string _userId = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 用户ID from flow_users where 名称 = '" + SqlValue(_userName) + "'"));
                            if (string.IsNullOrWhiteSpace(_userId))
                            {
                                _json["success"] = false;
                                _json["message"] = _userName + "在gis系统中未查到！";
                                _json["data"] = new JArray();
                                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(_json), "application/json; charset=utf-8");
                            }
                            userIds += _userId + ",";
                        }
                    }
                    else
                    {
                        // A single name is resolved without a check. If it is unknown, userIds
                        // stays empty, and the filter below then keeps every row.
                        userIds = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 用户ID from flow_users where 名称 = '" + SqlValue(userNames) + "'"));
                    }
                }
                // Removes the trailing comma added after the last ID, turning "3,8," into "3,8".
                userIds = userIds.Trim(new char[] { ',' });
                string sql = MyPlan.GetOnLineTimeAndRoadSumSql(dateFrom, dateTo);
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql);

                JArray _list = new JArray();
                foreach (DataRow dr in dt.Rows) ////获取巡视员在线时长与里程统计信息  
                {
                    string userId = DBTool.ToString(dr["用户编号"]);
                    // Keeps a row when its ID matches an entry of the resolved list exactly; an
                    // empty list means no filtering.
                    if (string.IsNullOrWhiteSpace(userIds) || userIds.Split(',').Contains(userId))
                    {
                        JObject _user = new JObject();
                        _user["userId"] = DBTool.ToInt(userId);
                        _user["userName"] = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 名称 from flow_users where 用户ID = '" + SqlValue(userId) + "'"));
                        // Both totals are scaled and rounded to two decimals: 5,400,000 divided by
                        // 3,600,000 gives 1.5, and 2,500,000 divided by 1,000,000 gives 2.5.
                        _user["onLineTime"] = Math.Round(Convert.ToDouble(dr["累计在线时长2"]) / 3600000d, 2);
                        _user["onLineRoad"] = Math.Round(Convert.ToDouble(dr["累计在线里程2"]) / 1000000d, 2);

                        //获取巡视员的到位率 
                        //到位率的统计口径为（已到位的巡视任务数/已经发布并且过了任务时间的巡视任务数）
                        //任务结束时间<=当前时间
                        _user["arriveRate"] = GetPatrolerRate("", "", "", dateFrom, dateTo, "", "", "", userId);

                        _list.Add(_user);
                    }
                }
                _json["success"] = true;
                _json["message"] = "";
                _json["data"] = _list;
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(_json), "application/json; charset=utf-8");
            }
            catch (Exception ex)
            {
                // Any exception, including a failed query, returns success false with the message
                // after a fixed prefix and an empty array as data.
                _json["success"] = false;
                _json["message"] = "获取数据失败，异常消息" + ex.Message;
                _json["data"] = new JArray();
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(_json), "application/json; charset=utf-8");
            }
        }

        /// <summary>
        /// 获取巡线员的到位率
        /// </summary>
        /// <param name="station"></param>
        /// <param name="cycle"></param>
        /// <returns></returns>
        public string GetPatrolerRate(string dept, string taskType, string station, string dateFrom, string dateTo, string userName, string cycle, string sysType = "", string UserID = "", string patrolType = "")
        {
            // Computes an arrival rate as the summed ArriveSum over the summed TotalSum of
            // dispatched tasks that match the filters, returned as text such as "75%". It builds
            // one nested query: patrolers selected by station, department and role are joined to
            // tasks whose UserNames list contains them. The task filters are then appended, notes
            // are left-joined, and only the two sums are read back.
            string Error = "";
            string sql = "";
            string sql1 = "";
            string sql2 = "";

            // These parameters are escaped once here, and later concatenations of them add no
            // second SqlValue. Other text, such as the dictionary role, the plan stations and the
            // layer names, is escaped where it is used.
            dept = SqlValue(dept);
            taskType = SqlValue(taskType);
            station = SqlValue(station);
            dateFrom = SqlValue(dateFrom);
            dateTo = SqlValue(dateTo);
            userName = SqlValue(userName);
            cycle = SqlValue(cycle);
            sysType = SqlValue(sysType);
            patrolType = SqlValue(patrolType);

            #region 获取指定站点下的所有巡线人员
            // The innermost select takes users in groups of 类型 2, whose group name is exposed as
            // 站点. The next layer applies the department filter on groups of 类型 1, and the outer
            // layer applies the role filter.
            sql2 = @"select distinct B.巡线员,B.用户ID
                         ,task.ID,task.Name,task.UserNames,task.StartTime,task.EndTime,task.CycleName,task.FilterName,task.TotalSum,task.TotalLenth,task.TotalFBSum,task.ArriveSum,task.FeedbackSum,task.PipeLenth
                        from CIV_PATROL_TASK task
                        join (select distinct top(10000) users1.站点,users1.顺序,users1.用户ID,users1.名称 as 巡线员 from 
                        (select users2.* from (select distinct groups.名称 as 站点,groups.INDEXORDER as 顺序,users.*  from FLOW_USERS users 
                         join FlOW_USER_ROLE roles on users.用户ID = roles.用户ID
                         join FLOW_GROUPS groups on groups.机构ID = roles.机构ID
                         where groups.类型 = 2 ";

            if (!string.IsNullOrWhiteSpace(station))
            {
                string[] stas = station.Split(',');
                // Builds a quoted IN list, so "A,B" becomes 'A','B'.
                string s = string.Join(",", stas.ToArray().Select(a => string.Format("'{0}'", a)).ToList());
                sql2 += string.Format(" and groups.名称 in ({0})", s);
            }
            else
            {
                // Without an explicit station list, a data-dictionary switch can hide the 站点_全部
                // group. A UserID limits the stations to those returned by FetchPlanStationList,
                // each matched with LIKE on the group name and joined with OR.
                if (WorkFlowSupport.getDataDictValue("巡检任务统计不显示站点_全部") == "1")
                {
                    sql2 += " and groups.名称 != '站点_全部'  ";
                }
                if (!string.IsNullOrWhiteSpace(UserID))
                {
                    var sk = MyPlan.FetchPlanStationList(UserID, "");
                    List<string> sks = new List<string>();
                    foreach (string one in sk.getMe)
                    {
                        if (!string.IsNullOrEmpty(one))
                        {
                            sks.Add(" groups.名称 like '%" + SqlValue(one) + "%' ");
                        }
                    }
                    if (sks.Count > 0)
                    {
                        sql2 += " and (" + string.Join(" or ", sks) + ") ";
                    }
                }
            }

            if (!string.IsNullOrWhiteSpace(sysType))
            {
                sql2 += " and groups.VISIBLE = '" + sysType + "'";
            }
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sql2 += " and users.名称 = '" + userName + "'";
            }
            sql2 += @") users2 join FlOW_USER_ROLE roles2 on users2.用户ID = roles2.用户ID
                         join FLOW_GROUPS groups2 on groups2.机构ID = roles2.机构ID ";
            // The department filter applies to a second role join, so a user qualifies when any of
            // their groups of 类型 1 has this name.
            if (!string.IsNullOrWhiteSpace(dept))
            {
                sql2 += " where groups2.名称 ='" + dept + "' and groups2.类型 = 1";
            }

            sql2 += @") users1 join FlOW_USER_ROLE roles1 on users1.用户ID = roles1.用户ID
                         join FLOW_GROUPS groups1 on groups1.机构ID = roles1.机构ID 
                        ";
            // The role name comes from the data dictionary; when it is empty, users of every role
            // pass.
            string role = WorkFlowSupport.getDataDictValue("巡检员角色");
            if (!string.IsNullOrWhiteSpace(role))
            {
                sql2 += " where groups1.名称 ='" + SqlValue(role) + "'";
            }
            // Tasks are linked to patrolers by name inside the comma-wrapped UserNames column.
            // Only undeleted tasks in state 已派发 with a non-empty user list count.
            sql2 += @"
                        )
                        B on task.UserNames like '%,' + B.巡线员 + ',%'
                        where task.UserNames != '' and task.IsExist =1 and task.CheckState ='已派发' ";
            #endregion
            #region 站点

            // Task stations are matched in the same comma-wrapped way as in GetPatrolAreaList,
            // with the conditions joined by OR.
            if (!string.IsNullOrWhiteSpace(station))
            {
                string[] stas = station.Split(',');
                List<string> sts = new List<string>();
                string stam = "";
                for (int m = 0; m < stas.Length; m++)
                {
                    stam = " task.Station like '%," + stas[m] + ",%' ";
                    sts.Add(stam);
                }
                stam = string.Join("or", sts);
                sql2 += string.Format(" and ({0})", stam);
            }
            #endregion

            #region 时间

            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                // Overlap test: a task is kept when it starts on or before dateTo and ends on or
                // after dateFrom. For example, a task running from the 1st to the 10th counts for
                // a range from the 5th to the 20th.
                sql2 += string.Format(" and task.StartTime <= '{0}' and task.EndTime >= '{1}'", dateTo, dateFrom);
            }
            #endregion
            #region 巡视周期

            if (!string.IsNullOrWhiteSpace(cycle))
            {
                sql2 += string.Format(" and task.CycleName = '{0}'", cycle);
            }
            #endregion
            #region 设备分类
            // taskType selects layer names from the device feedback configuration. Each name
            // becomes a LIKE on the comma-prefixed FilterName, and the conditions are joined with
            // OR inside one bracket.
            if (!string.IsNullOrWhiteSpace(taskType))
            {
                //查询图层对应的稽查任务类型
                string sqlLayers = "select 图层名称 from 工单设备反馈配置表 where 分组类型 ='" + taskType + "'";
                // This lookup uses Robot.DatabaseHelper, which reports problems through Error. A
                // null table or any error text skips the layer filter.
                DataTable dtLayers = Robot.DatabaseHelper.Instance.ExecuteDataTable(sqlLayers, ref Error);
                if (dtLayers != null && Error == "")
                {
                    for (int c = 0; c < dtLayers.Rows.Count; c++)
                    {
                        if (c == 0)
                            sql2 += string.Format("and (task.FilterName like '%,{0}%'", SqlValue(DBTool.ToString(dtLayers.Rows[c]["图层名称"])));
                        else
                            sql2 += string.Format("or task.FilterName like '%,{0}%'", SqlValue(DBTool.ToString(dtLayers.Rows[c]["图层名称"])));
                    }
                    sql2 += ")";
                }
            }
            #endregion
            #region 任务类型

            // An empty patrolType restricts the query to tasks without a patrol type, instead of
            // applying no filter.
            if (!string.IsNullOrWhiteSpace(patrolType))
            {
                sql2 += " and task.PatrolType = '" + patrolType + "'";
            }
            else
            {
                sql2 += " and (task.PatrolType = '' or task.PatrolType is NULL)";
            }

            #endregion

            #region 获取巡视员工作记录备注信息
            //增加备注信息查询  
            sql1 = @"select UserID,CONVERT (VARCHAR (20), NoteTime, 23) 日期,case when Remark is null or remark = '' then '无' else Remark end as 备注 from CIV_PATROL_NOTE ";
            // Notes are limited to the same date range when both dates are given.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                sql1 += string.Format("where NoteTime >= '{0}' and NoteTime <= '{1}'", dateFrom, dateTo);
            }
            // Groups each user's notes into one text with the STUFF and FOR XML PATH pattern: two
            // notes yield "date1:remark1;date2:remark2", with the leading ';' removed. A note
            // without text shows as 无.
            sql = string.Format(@"select distinct UserID,STUFF((select ';' + 日期 + ':' + 备注 from ({0})b where b.UserID = a.UserID for XML path('')),1,1,'') 备注 from ({0}) a ", sql1);
            string bsql = string.Format(@"select distinct task_info.*,remark.备注 
                                                         from ({0}) task_info left join ({1}) remark on task_info.用户ID = remark.UserID
                                                         ", sql2, sql);

            // Only the two sums are read from the combined query; the remark column affects only
            // which rows DISTINCT keeps. Example: ArriveSum totalling 45 and TotalSum totalling 60
            // give "75%", and a TotalSum of zero gives "0%".
            DataTable sumtb = DataBaseHelper.ExecuteDataTable("select sum(ArriveSum) arriveSums,sum(TotalSum) totalSums from (" + bsql + ") K");
            double ar = DBTool.ToDouble(sumtb.Rows[0]["arriveSums"]);
            double tar = DBTool.ToDouble(sumtb.Rows[0]["totalSums"]);
            return tar == 0 ? "0%" : Math.Round(ar / tar * 100, 2) + "%";
            #endregion
        }
        /// <summary>
        /// 获取巡线员的检查计划列表
        /// </summary>
        /// <returns></returns>
        public Message GetPatrolerPlanList(string startTime, string endTime, string planName)
        {
            // Lists undeleted plans, optionally filtered by exact name. Cycle and area names are
            // resolved with one extra query each per row, and failures follow the same envelope
            // rule as GetPatrolAreaList.
            JObject _json = new JObject();
            _json["success"] = true;
            _json["message"] = "";
            _json["data"] = "[]";
            try
            {
                string sql = "select * from CIV_PATROL_PLAN where IsExist = 1";

                if (!string.IsNullOrWhiteSpace(planName))
                {
                    sql += " and Name = '" + SqlValue(planName) + "'";
                }
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
                JArray _array = new JArray();
                foreach (DataRow dr in dt.Rows)
                {
                    JObject _obj = new JObject();
                    _obj["planId"] = DBTool.ToInt(dr["ID"]);
                    _obj["planName"] = DBTool.ToString(dr["Name"]);
                    _obj["cycleName"] = DBTool.ToString(DataBaseHelper.ExecuteScalar("select Name from CIV_PATROL_CYCLE where ID = '" + SqlValue(DBTool.ToString(dr["CycleID"])) + "'"));
                    _obj["areaId"] = DBTool.ToInt(dr["AreaID"]);
                    _obj["areaName"] = DBTool.ToString(DataBaseHelper.ExecuteScalar("select Name from CIV_PATROL_AREA where ID = '" + SqlValue(DBTool.ToString(dr["AreaID"])) + "'"));
                    _obj["layerIds"] = DBTool.ToString(dr["FilterIDs"]);
                    _obj["layerNames"] = DBTool.ToString(dr["FilterNames"]);
                    _obj["travel"] = DBTool.ToString(dr["Travel"]);
                    // Plan start and end keep only the text before the first space, which is the
                    // date part of a date-time value.
                    _obj["startTime"] = DBTool.ToString(dr["StartTime"]).Split(' ')[0];
                    _obj["endTime"] = DBTool.ToString(dr["EndTime"]).Split(' ')[0];
                    _obj["createTime"] = DBTool.ToString(dr["CreateTime"]);
                    _obj["userIds"] = DBTool.ToString(dr["UserIDs"]).Trim(new char[] { ',' });
                    _obj["userNames"] = DBTool.ToString(dr["UserNames"]).Trim(new char[] { ',' });
                    _obj["station"] = DBTool.ToString(dr["Station"]);
                    // Station is stored comma-wrapped; the second assignment trims the commas from
                    // the value set on the previous line.
                    _obj["station"] = _obj["station"].ToString().Trim(new char[] { ',' });
                    _obj["creator"] = DBTool.ToString(dr["Creator"]);
                    _obj["creatorDept"] = DBTool.ToString(dr["CreatorDept"]);//20141129增加创建人部门
                    _obj["remark"] = DBTool.ToString(dr["Description"]);
                    _obj["needFeedBack"] = DBTool.ToString(dr["NeedFeedBack"]);
                    _obj["weekEndTask"] = DBTool.ToString(dr["WeekEndTask"]);
                    _array.Add(_obj);
                }

                _json["data"] = _array;
            }
            catch (Exception ex)
            {
                _json["success"] = false;
                _json["message"] = ex.Message;
            }
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(_json), "application/json; charset=utf-8");
        }
        /// <summary>
        /// 获取巡视员计划中的任务列表
        /// </summary>
        /// <returns></returns>
        public Message GetPatrolerTaskList(string startTime, string endTime, string planId)
        {
            // Lists undeleted tasks, optionally for one plan, copying counters and lengths
            // straight from the task row. Only the area name needs an extra query per row.
            JObject _json = new JObject();
            _json["success"] = true;
            _json["message"] = "";
            _json["data"] = "[]";
            try
            {
                string sql = "select * from CIV_PATROL_TASK where IsExist = 1";

                if (!string.IsNullOrWhiteSpace(planId))
                {
                    sql += " and PlanID = '" + SqlValue(planId) + "'";
                }
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
                JArray _array = new JArray();
                foreach (DataRow dr in dt.Rows)
                {
                    JObject _obj = new JObject();
                    _obj["taskId"] = DBTool.ToInt(dr["ID"]);
                    _obj["planId"] = DBTool.ToInt(dr["PlanID"]);
                    _obj["taskType"] = DBTool.ToString(dr["Type"]);////20141207加任务类型
                    _obj["taskCode"] = DBTool.ToString(dr["code"]); ////20141207加任务编码
                    _obj["taskName"] = DBTool.ToString(dr["Name"]);
                    _obj["cycleName"] = DBTool.ToString(dr["CycleName"]);
                    _obj["areaId"] = DBTool.ToInt(dr["areaId"]);
                    _obj["areaName"] = DBTool.ToString(DataBaseHelper.ExecuteScalar("select Name from CIV_PATROL_AREA where ID = '" + SqlValue(DBTool.ToString(dr["AreaID"])) + "'"));
                    _obj["layerIds"] = DBTool.ToString(dr["FilterID"]);
                    _obj["layerNames"] = DBTool.ToString(dr["FilterName"]);
                    _obj["travel"] = DBTool.ToString(dr["Travel"]);
                    _obj["startTime"] = DBTool.ToString(dr["StartTime"]);
                    _obj["endTime"] = DBTool.ToString(dr["EndTime"]);
                    _obj["checkState"] = DBTool.ToString(dr["CheckState"]);
                    _obj["userIds"] = DBTool.ToString(dr["UserIDs"]).Trim(new char[] { ',' });
                    _obj["userNames"] = DBTool.ToString(dr["UserNames"]).Trim(new char[] { ',' });
                    // Arrival and feedback counts come as done/total pairs. ArriveSum and TotalSum
                    // are the same columns that GetPatrolerRate sums for the arrival rate.
                    _obj["arriveSum"] = DBTool.ToInt(dr["ArriveSum"]);
                    _obj["feedBackSum"] = DBTool.ToInt(dr["FeedbackSum"]);
                    _obj["arriveTotalSum"] = DBTool.ToInt(dr["TotalSum"]);
                    _obj["feedBackTotalSum"] = DBTool.ToInt(dr["TotalFBSum"]);
                    _obj["pipeLenth"] = DBTool.ToFloat(dr["PipeLenth"]);
                    _obj["pipeTotalLenth"] = DBTool.ToFloat(dr["TotalLenth"]);
                    _obj["createTime"] = DBTool.ToString(dr["CreateTime"]);
                    _obj["creator"] = DBTool.ToString(dr["Creator"]);
                    _obj["station"] = DBTool.ToString(dr["Station"]);
                    _obj["remark"] = DBTool.ToString(dr["Description"]);
                    _array.Add(_obj);
                }
                _json["data"] = _array;
            }
            catch (Exception ex)
            {
                _json["success"] = false;
                _json["message"] = ex.Message;
            }
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(_json), "application/json; charset=utf-8");
        }

        /// <summary>
        /// 获取任务关联设备信息
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public Message GetPatrolerTaskEquipList(string taskId, string type)
        {
            // Returns the points of one task with their positions, arrival and feedback state,
            // and, when feedback exists, its field values. The feedback values are read from the
            // table and field list that 工单设备反馈配置表 names for the point's GIS layer, then formatted
            // by GetField.
            JObject _json = new JObject();
            _json["success"] = true;
            _json["message"] = "";
            _json["data"] = "[]";
            // A blank task ID fails at once, before any database query.
            if (string.IsNullOrWhiteSpace(taskId))
            {
                _json["success"] = false;
                _json["message"] = "任务ID不能为空！";
                _json["data"] = "[]";
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(_json), "application/json; charset=utf-8");
            }
            try
            {
                // An unknown task ID yields an empty list with success true.
                DataTable dt = DataBaseHelper.ExecuteDataTable("select * from CIV_PATROL_TASK_POINT where TaskID = '" + SqlValue(taskId) + "'");
                JArray _array = new JArray();
                foreach (DataRow dr in dt.Rows)
                {
                    JObject j = new JObject();

                    j["equipId"] = DBTool.ToInt(dr["ID"]);
                    j["type"] = DBTool.ToString(dr["Type"]);/////2015-01-12增加数据点的类型
                    j["taskId"] = DBTool.ToInt(dr["TaskId"]);
                    j["layerName"] = DBTool.ToString(dr["LayerName"]);
                    j["gisFieldName"] = DBTool.ToString(dr["FieldName"]);
                    j["gisFieldValue"] = DBTool.ToString(dr["FieldValue"]);
                    string strRange = DBTool.ToString(dr["Geom"]);
                    //数据点
                    if (j["type"].ToString() == "1")
                    {
                        // Type "1" is a single point: position is converted, and position2 is
                        // filled with empty strings so both keys are present.
                        j["position"] = GetPoint(strRange, type);
                        j["position2"] = new JObject();
                        j["position2"]["x"] = "";
                        j["position2"]["y"] = "";
                        j["position2"]["lat"] = "";
                        j["position2"]["lon"] = "";
                    }
                    else if (j["type"].ToString() == "2")//管线
                    {
                        //增加管线类型的，获取管线的起始点与终止点
                        if (strRange.Contains("|"))
                        {
                            // Type "2" is a line stored as "x1,y1|x2,y2", whose start and end
                            // points become position and position2. When the text has no '|', or
                            // for any other type, neither key is set.
                            j["position"] = GetPoint(strRange.Split('|')[0], type);
                            j["position2"] = GetPoint(strRange.Split('|')[1], type);
                        }
                    }
                    j["lenth"] = DBTool.ToFloat(dr["Lenth"]);
                    j["isArrive"] = DBTool.ToInt(dr["IsArrive"]);
                    // An empty ArriveMan skips the lookup; otherwise the stored user ID is turned
                    // into a display name with one query per point.
                    j["arriveMan"] = DBTool.ToString(dr["ArriveMan"]) == "" ? "" : DBTool.ToString(DataBaseHelper.ExecuteScalar("select 名称 from flow_users where 用户ID = '" + SqlValue(DBTool.ToString(dr["ArriveMan"])) + "'"));
                    j["arriveTime"] = DBTool.ToString(dr["ArriveTime"]);
                    j["isFeedback"] = DBTool.ToInt(dr["IsFeedback"]);
                    j["feedbackMan"] = DBTool.ToString(dr["FeedbackMan"]) == "" ? "" : DBTool.ToString(DataBaseHelper.ExecuteScalar("select 名称 from flow_users where 用户ID = '" + SqlValue(DBTool.ToString(dr["FeedbackMan"])) + "'"));
                    j["feedbackTime"] = DBTool.ToString(dr["FeedbackTime"]);
                    // The list starts as an empty array, so points without feedback still carry
                    // the key.
                    j["feebackDataList"] = new JArray();

                    ////获取反馈信息列表
                    JArray fbarray = new JArray();
                    // Feedback is read only when FeedbackID is positive, and only the first
                    // matching configuration row not marked deleted is used.
                    if (DBTool.ToInt(dr["FeedbackID"]) > 0)
                    {
                        string glayer = DBTool.ToString(dr["GisLayer"]);
                        DataTable dtpout = DataBaseHelper.ExecuteDataTable("select * from 工单设备反馈配置表 where GIS图层 = '" + SqlValue(glayer) + "' and (是否删除 is NULL or 是否删除 <> '1')");
                        if (dtpout != null && dtpout.Rows.Count > 0)
                        {
                            // 字段集 lists the columns to read and 反馈表名 names the table. Both come
                            // from configuration and are placed into the query as they stand.
                            string fields = DBTool.ToString(dtpout.Rows[0]["字段集"]).Trim(new char[] { ',' });
                            string tbname = DBTool.ToString(dtpout.Rows[0]["反馈表名"]);
                            DataTable poutdtm = DataBaseHelper.ExecuteDataTable("select " + fields + " from " + tbname + " where ID = '" + SqlValue(DBTool.ToString(dr["FeedbackID"])) + "'");
                            // Adds one entry per configured field, in configuration order, taken
                            // from the first row of the feedback record.
                            for (int c = 0; c < fields.Split(',').Length; c++)
                            {
                                string fieldnm = fields.Split(',')[c];
                                JObject fbfield = GetField(tbname, fieldnm, DBTool.ToString(poutdtm.Rows[0][fieldnm]));
                                fbarray.Add(fbfield);
                            }
                        }
                        j["feebackDataList"] = fbarray;
                    }

                    _array.Add(j);
                }
                _json["data"] = _array;
            }
            catch (Exception ex)
            {
                _json["success"] = false;
                _json["message"] = ex.Message;
            }
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(_json), "application/json; charset=utf-8");
        }
        /// <summary>
        /// Describes one feedback field with its name, its value and a type flag. The field's 形态 is
        /// looked up in 工单表字段配置表. Picture, recording, video and attachment kinds get type "1" and a
        /// value rewritten into download paths; every other kind gets type "0" and the raw value.
        /// </summary>
        public JObject GetField(string table, string name, string val)
        {
            JObject jn = new JObject();
            string sql = "select 形态 from 工单表字段配置表 where 表名 = '" + SqlValue(table) + "' and 字段名 = '" + SqlValue(name) + "'";
            jn["fieldName"] = name;
            string kind = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql));
            if (kind.Contains("图片") || kind.Contains("录音") || kind.Contains("视频") || kind.Contains("附件"))
            {
                string val2 = "";
                // Each comma-separated stored value is appended directly to the fixed download
                // path, and the paths are joined again with commas. An empty value still produces
                // one entry: the bare path.
                for (int c = 0; c < val.Split(',').Length; c++)
                {
                    val2 += "/CityInterface/rest/services/filedownload.svc/download" + val.Split(',')[c] + ",";
                }
                jn["fieldValue"] = val2.Trim(new char[]
				{
					','
				});
                jn["type"] = "1";
            }
            else
            {
                jn["type"] = "0";
                jn["fieldValue"] = val;
            }
            return jn;
        }
    }
}
