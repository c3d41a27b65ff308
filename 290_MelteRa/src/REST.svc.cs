/*
 * Serves the IREST operations as thin entry points. Nearly every method builds a new CaseOper,
 * HotlineOper, PatrolOper, GisOper or ToolOper and returns its result unchanged, so the class
 * keeps no state and calls may come in any order. Case and event calls go to CaseOper, patrol data
 * to PatrolOper, map queries and image exports to GisOper, and coordinate conversions to ToolOper.
 * A few methods work on their own first: the query and pipeline methods reject blank input with a
 * JSON error body, EventReport looks up a user name, and the Web Mercator methods add a projection
 * step.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using MelteRa.DAL;
using CityServer.Lawer;
using PatrolInterface;
using PatrolInterface.DAL;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using CityServer.DataTypes;
using System.IO;
using CityServer.GeocodeServer;
using System.Web;

namespace MelteRa
{
    // 注意: 可以使用“重构”菜单上的“重命名”命令同时更改代码和配置文件中的类名“REST”。
    public class REST : IREST
    {
        public string test()
        {
            string errorMsg = "";
            // ExecuteScalar reports problems through errorMsg rather than by throwing. Any
            // non-empty text there means the query failed and res is not used.
            string res = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 名称 from FLOW_USERS",out errorMsg));
            if (errorMsg != "")
            {
                // On failure the raw database error text becomes the response body in place of a
                // name.
                return errorMsg;
            }
            else
            {
                // On success the first 名称 found is returned; with top 1 and no order by, which row
                // that is depends on the database.
                return res;
            }
        }
        /// <summary>
        /// 获取事件列表（活动事件，历史事件）
        /// </summary>
        /// <param name="pageSize">分页大小</param>
        /// <param name="pageIndex">当前页</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">ASC 或 DESC</param>
        /// <param name="station">接报处置</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">事件详情</param>
        /// <param name="reportDepart">上报单位</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">时间起</param>
        /// <param name="dateTo">时间止</param>
        /// <param name="eventNameEmpty">事件名称为空</param>
        /// <param name="type">类型 true表示获取活动事件否则为历史事件</param>
        /// <returns></returns>
        public Message GetEventList(string pageSize, string pageIndex, string sortFields, string direction, string station  ,string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string eventNameEmpty,string type)
        {
            // A fresh CaseOper is made on every call, and nothing is shared between requests.
            CaseOper op = new CaseOper();
            // Every filter, paging and sort value is passed as a string, with type choosing active
            // or historical events. Parsing pageSize, pageIndex and the dates is left to CaseOper.
            return op.GetEventList(pageSize, pageIndex, sortFields, direction, station, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, eventNameEmpty, type);
        }

        /// <summary>
        /// 获取案件列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="station"></param>
        /// <param name="eventState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="flowName"></param>
        /// <param name="flowNodeName"></param>
        /// <param name="caseState"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public Message GetCaseList(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType , string station, string eventState, string eventInfo, string dateFrom, string dateTo, string reporDateFrom, string reporDateTo ,string flowName, string flowNodeName, string caseState  , string userId, string type)
        {
            // The twenty arguments are all strings passed by position. Swapping two, such as
            // dateFrom and reporDateFrom, would still compile but would filter on the wrong field,
            // so the order must match CaseOper.GetCaseList exactly.
            CaseOper op = new CaseOper();
            return op.GetCaseList(pageSize, pageIndex, sortFields, direction, sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo,reporDateFrom,reporDateTo, flowName, flowNodeName, caseState, userId, type);
        }

        /// <summary>
        /// 事件上报
        /// </summary>
        /// <param name="jobNo">人员工号</param>
        /// <param name="eventName">事件类型</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="hotlineCode">工单编号</param>
        /// <param name="acceptManNo">强制接收人工号</param>
        /// <param name="acceptRoles">强制接收角色(角色名称)</param>
        /// <param name="data">上报参数</param>
        /// <returns>上报结果</returns>
        public Status EventReport(string jobNo, string eventName, string flowName, string hotlineCode, string acceptManNo, string acceptRoles, List<T_TableValue> data)
        {
            // Each single quote is doubled before the job number is joined into the SQL text, so
            // a'b becomes a''b and stays inside the quoted literal. A null job number stays null,
            // and the concatenation then compares 工号 with an empty literal.
            string safeJobNo = jobNo == null ? null : jobNo.Replace("'", "''");
            // The 名称 found for the job number replaces it. HotlineOper.EventReport receives a user
            // name, not the job number.
            string userName = CityServer.Lawer.DBTool.ToString(CityServer.Lawer.DataBaseHelper.ExecuteScalar("select 名称 from FLOW_USERS where 工号 = '" + safeJobNo + "'"));
            HotlineOper op = new HotlineOper();
            // This is the only report path that goes through HotlineOper, and it returns a Status
            // rather than a Message.
            return op.EventReport(userName, eventName, flowName, hotlineCode, acceptManNo, acceptRoles, data);            
        }

        /// <summary>
        /// 获取部门与人物信息
        /// </summary>
        /// <returns></returns>
        public Message GetDepartList()
        {
            CaseOper op = new CaseOper();
            // Takes no arguments; the department and staff data come entirely from CaseOper.
            return op.GetDepartList();
        }

        /// <summary>
        /// 获取岗位列表信息
        /// </summary>
        /// <returns></returns>
        public Message GetStationList()
        {
            CaseOper op = new CaseOper();
            return op.GetStationList();
        }


        /// <summary>
        /// 获取业务详情
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="eventCode"></param>
        /// <returns></returns>
        public Message GetEventInfo(string eventName, string eventCode)
        {
            CaseOper op = new CaseOper();
            // Both eventName and eventCode are forwarded as given, with no blank check here.
            return op.GetEventInfo(eventName, eventCode);
        }

        /// <summary>
        /// 获取反馈(结案)情况
        /// </summary>
        /// <param name="bizName"></param>
        /// <param name="eventCode"></param>
        /// <param name="caseNo"></param>
        /// <param name="projectNo"></param>
        /// <returns></returns>

        public Message GetFeedBackInfo(string bizName, string eventCode, string caseNo, string projectNo)
        {
            CaseOper op = new CaseOper();
            // All four identifiers are forwarded unchecked, so any mix of them being empty is
            // resolved by CaseOper.
            return op.GetFeedBackInfo(bizName, eventCode, caseNo, projectNo);
        }

        /// <summary>
        /// 获取案件流转日志
        /// </summary>
        /// <param name="caseNo">案件编号</param>
        /// <returns></returns>
        public Message GetCaseFlowLog(string caseNo)
        {
            CaseOper op = new CaseOper();
            // The flow log is keyed by caseNo alone, while GetCaseInfo below also takes an
            // eventCode.
            return op.GetCaseFlowLog(caseNo);
        }

        /// <summary>
        /// 获取案件详情
        /// </summary>
        /// <param name="eventCode">事件编号</param>
        /// <param name="caseNo">案件编号</param>
        /// <returns></returns>
        public Message GetCaseInfo(string eventCode, string caseNo)
        {
            CaseOper op = new CaseOper();
            return op.GetCaseInfo(eventCode, caseNo);
        }



        /// <summary>
        /// 根据用户名获取当前处置中业务
        /// </summary>
        /// <param name="userNames">案件当前所在的节点责任人姓名集合</param>
        /// <param name="eventNames">业务列表</param>
        /// <returns></returns>
        public Message GetDoingCaseInfoByUserName(string userNames ,string eventNames)
        {
            CaseOper op = new CaseOper();
            // userNames and eventNames each carry a whole collection in one string, and splitting
            // them is left to CaseOper.
            return op.GetDoingCaseInfoByUserName(userNames, eventNames);
        }

        public Message GetDoingCaseInfoByUserId(string userIds, string eventNames)
        {
            CaseOper op = new CaseOper();
            // Same lookup as by user name, but keyed by ids and served by a separate CaseOper
            // method.
            return op.GetDoingCaseInfoByUserId(userIds, eventNames);
        }

        /// <summary>
        /// 事件上报(第三方)
        /// </summary>
        /// <param name="jobNo">人员工号</param>
        /// <param name="eventName">事件类型</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="thirdPartyCode">第三方单号</param>
        /// <param name="acceptManNo">强制接收人工号</param>
        /// <param name="acceptRoles">强制接收角色(角色名称)</param>
        /// <param name="data">上报参数</param>
        /// <returns>上报结果</returns>
        public Message EventReportForThirdParty(string jobNo, string eventName, string flowName, string thirdPartyCode,string  acceptManNo ,string acceptRoles ,List<T_TableValue> data)
        { 
            // Unlike EventReport, the job number is passed through without a name lookup, and
            // CaseOper handles the report.
            CaseOper op = new CaseOper();
            return op.EventReportForThirdParty(jobNo, eventName, flowName , thirdPartyCode, acceptManNo, acceptRoles, data);
        }


        /// <summary>
        /// 事件上报到数据库
        /// </summary>
        /// <param name="eventName"></param>
        /// <returns></returns>
        public string EventReportForThirdPartyToIIS(string eventName)
        {
            CaseOper sbqd = new CaseOper();
            // Returns a plain string rather than a Message, so the caller gets CaseOper's text as
            // it is.
            return sbqd.EventReportForThirdPartyToIIS(eventName);
        }

        /// <summary>
        /// 根据第三方工单号获取GIS工单号
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="thirdPartyCode"></param>
        /// <returns></returns>
        public Message GetGisFlowcodeByThirdPartyCode(string eventName, string thirdPartyCode)
        {
            CaseOper sbqd = new CaseOper();
            // Keyed by the same eventName and thirdPartyCode pair that EventReportForThirdParty
            // accepts.
            return sbqd.GetGisFlowcodeByThirdPartyCode(eventName, thirdPartyCode);
        }


        /// <summary>
        /// 撤销案件
        /// </summary>
        /// <param name="eventName">事件名称</param>
        /// <param name="thirdPartyCode">第三方工单编号</param>
        /// <returns></returns>
        public Message WithDrawCaseByThirdPartyCode(string eventName, string thirdPartyCode)
        {
            CaseOper om = new CaseOper();
            // Withdrawal uses the same eventName and thirdPartyCode key as the lookup above;
            // nothing here checks that the pair exists.
            return om.WithDrawCaseByThirdPartyCode(eventName, thirdPartyCode);
        }

        /// <summary>
        /// 获取巡检员列表
        /// </summary>
        /// <param name="type">terminal为巡检apk、Pad, caseSys为业务系统</param>
        /// <param name="state">Y为在线用户，N为不在线用户更新，空为所有人员</param>
        /// <param name="userName">人员姓名集合</param>
        /// <returns></returns>
        public Message GetPatrolerListByUserName(string type, string state, string userName)
        {
            PatrolOper op = new PatrolOper();
            // Filters on names; the type and state codes keep the meanings given in the summary.
            return op.GetPatrolerListByUserName(type, state, userName);
        }

        public Message GetPatrolerListByUserId(string type, string state, string userId)
        {
            PatrolOper op = new PatrolOper();
            // Identical to the name version except that the third argument holds user ids and goes
            // to PatrolOper.GetPatrolerListByUserId.
            return op.GetPatrolerListByUserId(type, state, userId);
        }

        /// <summary>
        /// 获取人员历史轨迹
        /// </summary>
        /// <param name="ids">人员集合</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="type">类型</param>
        /// <param name="onlyWorkTime">仅工作时间</param>
        /// <param name="optimizeTrace">优化轨迹</param>
        /// <param name="noTimeLimit">不限时间</param>
        /// <returns></returns>
        public Message GetPerHisPosition(string ids, string startTime, string endTime, string type, bool onlyWorkTime, bool optimizeTrace, bool noTimeLimit)
        {
            PatrolOper op = new PatrolOper();
            // The three booleans are forwarded without change, and ids stays one combined string.
            return op.GetPerHisPosition(ids, startTime, endTime, type, onlyWorkTime, optimizeTrace, noTimeLimit);
        }

        /// <summary>
        /// 获取巡检员部门树
        /// </summary>
        /// <param name="type">类型，terminal为巡检apk、Pad, caseSys为业务系统</param>
        /// <param name="roleFilter">角色过滤，代码表：roleFilterDD</param>
        /// <returns></returns>
        public Message GetPatrolDepartTree(string roleFilter, string type)
        {
            PatrolOper op = new PatrolOper();
            // roleFilter comes first and type second, matching this method's own order even though
            // the summary lists type first.
            return op.GetPatrolDepartTree(roleFilter, type);

        }
        /// <summary>
        /// 获取巡检员巡检管辖区
        /// </summary>
        /// <param name="areaName">区域名称</param>
        /// <param name="type">类型，terminal为巡检apk、Pad, caseSys为业务系统</param>
        /// <param name="station">岗位类型，stationDD，不输还是所有人员</param>
        /// <returns>巡检区域信息</returns>
        public Message GetPatrolAreaList(string areaName,string type, string station)
        {
            PatrolOper op = new PatrolOper();
            // A blank station is passed through as it is, and the summary treats that as all
            // staff.
            return op.GetPatrolAreaList(areaName,type,station);
        }

        /// <summary>
        /// 获取巡检员巡检统计信息
        /// </summary>
        /// <param name="userName">人员姓名，为空，所有人员统计</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        public Message GetPatrolerWorkInfo(string userName,string startTime, string endTime)
        {
            PatrolOper op = new PatrolOper();
            // An empty userName is forwarded unchanged, and the summary says that means statistics
            // for everyone.
            return op.GetPatrolerWorkInfo(userName, startTime, endTime);
        }

        /// <summary>
        /// 获取巡检计划列表
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="planName">计划名称</param>
        /// <returns></returns>
        public Message GetPatrolerPlanList(string startTime, string endTime, string planName)
        {
            PatrolOper op = new PatrolOper();
            // The time range and planName go straight to PatrolOper with no date parsing here.
            return op.GetPatrolerPlanList(startTime, endTime, planName);
        }


        /// <summary>
        /// 获取巡检任务列表
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="planId">巡检计划Id</param>
        /// <returns></returns>
        public Message GetPatrolerTaskList(string startTime, string endTime, string planId)
        {
            PatrolOper op = new PatrolOper();
            // planId narrows the task list within the time range; the Id from the plan list is
            // what feeds it.
            return op.GetPatrolerTaskList(startTime, endTime, planId);
        }

        /// <summary>
        /// 通过任务Id获取任务设备列表
        /// </summary>
        /// <param name="taskId">任务</param>
        /// <param name="type">巡检类型t表示自定义任务点，p表示计划位置</param>
        /// <returns></returns>
        public Message GetPatrolerTaskEquipList(string taskId, string type)
        {
            PatrolOper op = new PatrolOper();
            // The type code, t or p, picks between custom task points and planned positions, as
            // the summary says.
            return op.GetPatrolerTaskEquipList(taskId, type);
        }

        /// <summary>
        /// 获取管线连接图
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="type">类型</param>
        /// <param name="keyfield">关键词</param>
        /// <returns></returns>
        public Message GetLocline(string mapServerName, string type, string keyfield = "")
        {
            GisOper op = new GisOper();
            // Forwards to GetLoclineNew. keyfield defaults to an empty string when a caller leaves
            // it out.
            return op.GetLoclineNew(mapServerName, type, keyfield);
        }


        /// <summary>
        /// 获取图层查询结果
        /// </summary>
        /// <param name="mapServerName"></param>提交的地图服务
        /// <param name="imageDisplay"></param>输出地图图片参数
        /// <param name="geometry"></param>爆管点
        /// <param name="mapExtent"></param>用于输出的参数
        /// <param name="invalidateValves"></param>关于阀门参数的列表
        /// <returns></returns>
        public Message IncidentOperNew(string mapServerName, string imageDisplay, string geometry, string mapExtent, string invalidateValves)
        {
            GisOper op = new GisOper();
            return op.IncidentOperNew(mapServerName, imageDisplay, geometry, mapExtent, invalidateValves);
        }


        public Message QueryPost(string mapServerName, string layerId, Stream objectIds)
        {
            // The body is decoded with Encoding.Default, the system code page, not UTF-8. The
            // using block disposes the reader and, with it, the request stream.
            using (StreamReader mystream = new StreamReader(objectIds, System.Text.Encoding.Default))
            {
                // The body is parsed as form-urlencoded text, so objectIds=1,2,3 yields the string
                // 1,2,3. A body without that key yields null, and Query then rejects it as empty.
                System.Collections.Specialized.NameValueCollection postNVC = System.Web.HttpUtility.ParseQueryString(mystream.ReadToEnd());
                return Query(mapServerName, layerId, postNVC["objectIds"]);
            }
        }


        /// <summary>
        /// 获得地图服务图层查询信息
        /// </summary>
        /// <param name="mapServerName">地图名称</param>
        /// <param name="layerId">图层ID</param>
        /// <param name="objectIds">查询要素集合（ID之间以,分隔）</param>
        /// <returns></returns>
        public Message Query(string mapServerName,string layerId,string objectIds)
        {
            // The map and layer names are checked before objectIds, and both checks return success
            // false before any GisOper is created.
            if (string.IsNullOrWhiteSpace(mapServerName) || string.IsNullOrWhiteSpace(layerId))
            {
                return WebOperationContext.Current.CreateTextResponse("{\"data\":\"\",\"message\":\"请检查参数是否传递正确！\",\"success\":false}", "application /json; charset=utf-8");
            }
            if (string.IsNullOrWhiteSpace(objectIds))
            {
                return WebOperationContext.Current.CreateTextResponse("{\"data\":\"\",\"message\":\"objectIds不能为空！\",\"success\":false}", "application /json; charset=utf-8");
            }
            GisOper opr = new GisOper();
            // objectIds stays a comma-separated string; splitting it into ids is done by GisOper.
            return opr.Query(mapServerName, layerId, objectIds);
        }



        /// <summary>
        /// 获取管线详细信息
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="layerId">图层id</param>
        /// <param name="position">位置</param>
        /// <param name="radius">查询半径</param>
        /// <returns></returns>
        public Message GetPipelineInfo(string mapServerName,string layerId,string position,double radius)
        {
            // Same error body as Query for a blank map or layer name, so clients can handle both
            // alike.
            if(string.IsNullOrWhiteSpace(mapServerName) || string.IsNullOrWhiteSpace(layerId))
            {
                return WebOperationContext.Current.CreateTextResponse("{\"data\":\"\",\"message\":\"请检查参数是否传递正确！\",\"success\":false}", "application /json; charset=utf-8"); 
            }
            // Only an exact zero radius is rejected; any other value, negative included, reaches
            // GisOper unchanged.
            if(string.IsNullOrWhiteSpace(position) || radius == 0)
            {
                return WebOperationContext.Current.CreateTextResponse("{\"data\":\"\",\"message\":\"position不能为空并且半径不能为0！\",\"success\":false}", "application /json; charset=utf-8");
            }
            GisOper opr = new GisOper();
            return opr.GetPipelineInfo(mapServerName,layerId,position,radius);
        }


        /// <summary>
        /// 导出地图服务图片
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="coordinate">坐标系类别（该功能备用）</param>
        /// <param name="f">返回数据格式（目前只html）</param>
        /// <param name="bbox">地图范围</param>
        /// <param name="size">输出图片宽高（如800,600等）</param>
        /// <param name="dpi">地图分辨率（如96.015625dpi)</param>
        /// <param name="imageSR">输出图片WKID（如4490等）</param>
        /// <param name="bboxSR">范围WKID（如4490等）</param>
        /// <param name="format">图片格式（如bmp等）</param>
        /// <param name="layerDefs">图层编号（如layerDefs=0:clickcount>10或者layerDefs=0:clickcount >10;1:NAME='California'等）</param>
        /// <param name="layers">图层（如layers=show:0,1,2，透明度transparent=false时有效，=true时该参数无效，即显示所有图层,layers是发布地图中的实际图层，跟我们看到的图层列表中的可能不一致）</param>
        /// <param name="transparent">是否显示透明（true或false）</param>
        /// <param name="time">根据时间筛选（如time=1270080000000,1270166400000(表示从1270080000000到1270166400000)）</param>
        /// <param name="layerTimeOptions">和time一起使用(如layerTimeOptions = 0:useTimeExtent=false# timeOffset = 50 # timeOffsetUnits = esriTimeUnitsYears; 1:timeOffset = 32 # timeOffsetUnits = esriTimeUnitsHours;)</param>
        /// <param name="dynamicLayers">动态更改实际发布的图层参数（如dynamicLayers= [{"id":0,"source":{"type":"mapLayer","mapLayerId":"1"}}]->动态指定导出的图层为实际发布的id为1的图层）</param>
        /// <param name="gdbVersion">值为arcgisOperate类型的版本名称</param>
        /// <param name="mapScale">比例尺参数，如果提取了这个参数，那么在返回图片的时候会按照给定的比例尺输出一幅图片，例如：如果要输出1:150 000的图纸，可以将bbox的范围直接设置为这个比例的输出范围，将dpi设置为25.4（每英寸25.4mm）。缺点是如果当前窗口比例与输出比例相差较大，输出的图片可能只有原图片的一小部分</param>
        /// <param name="annotation">含有标注匹配开关（默认为true）</param>
        /// <param name="disableCache">清除服务器缓存开关（默认为true）</param>
        /// <returns></returns>
        public Stream Export(string mapServerName, string coordinate, string f, string bbox, string size, string dpi, string imageSR, string bboxSR, string format, string layerDefs, string layers, string transparent, string time, string layerTimeOptions, string dynamicLayers, string gdbVersion, string mapScale, string annotation, string disableCache)
        {
            GisOper op = new GisOper();
            // All nineteen export values are strings passed by position. The result is the image
            // stream itself, not a JSON Message.
            return op.ExportMap(mapServerName, coordinate, f, bbox, size, dpi, imageSR, bboxSR, format, layerDefs, layers, transparent, time, layerTimeOptions, dynamicLayers, gdbVersion, mapScale, annotation, disableCache);
        }

        public Message GetMapInfo(string mapServerName,string coordinate,string f,string annotation)
        {
            GisOper op = new GisOper();
            // Map metadata is a Message built by GisOper from the same name, coordinate, f and
            // annotation values that Export accepts.
            return op.GetMapInfo(mapServerName, coordinate, f, annotation);
        }


        /// <summary>
        /// 导出标注地图图片
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="coordinate"></param>
        /// <param name="f"></param>
        /// <param name="bbox"></param>
        /// <param name="size"></param>
        /// <param name="dpi"></param>
        /// <param name="imageSR"></param>
        /// <param name="bboxSR"></param>
        /// <param name="format"></param>
        /// <param name="layerDefs"></param>
        /// <param name="transparent"></param>
        /// <param name="time"></param>
        /// <param name="layerTimeOptions"></param>
        /// <param name="layers"></param>
        /// <param name="gdbVersion"></param>
        /// <param name="mapScale"></param>
        /// <returns></returns>
        public System.IO.Stream ExportDynamicAnnotation(string mapServerName, string coordinate, string f, string bbox, string size, int dpi, string imageSR, string bboxSR, string format, string layerDefs, string transparent, string time, string layerTimeOptions, string layers, string gdbVersion, string mapScale) 
        {
            GisOper op = new GisOper();
            // Unlike Export, dpi is an int and there is no dynamicLayers, annotation or
            // disableCache. layers also comes after layerTimeOptions, so the argument order
            // differs between the two exports.
            return op.ExportDynamicAnnotation(mapServerName, coordinate, f, bbox, size, dpi, imageSR, bboxSR, format, layerDefs, transparent, time, layerTimeOptions, layers, gdbVersion, mapScale);
        }



        /// <summary>
        /// 高德GPS坐标系转GIS平面坐标
        /// </summary>
        /// <param name="lat">纬度</param>
        /// <param name="lon">经度</param>
        /// <param name="mapName">地图服务名</param>
        /// <returns></returns>
        public Message GaoDeGpsToGisXY(string lat, string lon, string mapName)
        {
            ToolOper op = new ToolOper();
            // The three GPS-to-GIS methods differ only in the datum name they give
            // ToolOper.GpsToGisXY: gaode, baidu or wgs. Latitude always comes before longitude.
            return op.GpsToGisXY(lat, lon, "gaode", mapName);
        }

        /// <summary>
        /// 百度GPS坐标系转GIS平面坐标
        /// </summary>
        /// <param name="lat">纬度</param>
        /// <param name="lon">经度</param>
        /// <param name="mapName">地图服务名</param>
        /// <returns></returns>
        public Message BaiduGpsToGisXY(string lat, string lon, string mapName)
        {
            ToolOper op = new ToolOper();
            // Same conversion with the baidu datum name.
            return op.GpsToGisXY(lat, lon, "baidu", mapName);
        }

        /// <summary>
        /// WGS84 GPS坐标系转GIS平面坐标
        /// </summary>
        /// <param name="lat">纬度</param>
        /// <param name="lon">经度</param>
        /// <param name="mapName">地图服务名</param>
        /// <returns></returns>
        public Message WgsGpsToGisXY(string lat, string lon, string mapName)
        {
            ToolOper op = new ToolOper();
            // Same conversion with the wgs datum name.
            return op.GpsToGisXY(lat, lon, "wgs", mapName);
        }


        /// <summary>
        /// GIS坐标转WGS坐标
        /// </summary>
        /// <param name="x">X坐标值</param>
        /// <param name="y">Y坐标值</param>
        /// <param name="mapName">地图服务名</param>
        /// <returns>WGS纬度经度</returns>
        public Message GisXYToWgsGps(string x, string y, string mapName)
        {
            ToolOper op = new ToolOper();
            // The reverse conversions call ToolOper.GisXYToGps with the same datum names and take
            // x before y.
            return op.GisXYToGps(x, y, "wgs", mapName);
        }


        /// <summary>
        /// GIS坐标转百度坐标
        /// </summary>
        /// <param name="x">X坐标值</param>
        /// <param name="y">Y坐标值</param>
        /// <param name="mapName">地图服务名</param>
        /// <returns>百度纬度经度</returns>
        public Message GisXYToBaiduGps(string x, string y, string mapName)
        {
            ToolOper op = new ToolOper();
            // Reverse conversion with the baidu datum name.
            return op.GisXYToGps(x, y, "baidu", mapName);
        }

        /// <summary>
        /// GIS坐标转高德坐标
        /// </summary>
        /// <param name="x">X坐标值</param>
        /// <param name="y">Y坐标值</param>
        /// <param name="mapName">地图服务名</param>
        /// <returns>高德纬度经度</returns>
        public Message GisXYToGaoDeGps(string x, string y, string mapName)
        {
            ToolOper op = new ToolOper();
            // Reverse conversion with the gaode datum name.
            return op.GisXYToGps(x, y, "gaode", mapName);
        }


        /// <summary>
        /// 网络墨卡托坐标系转97本地
        /// </summary>
        /// <param name="x">X坐标值</param>
        /// <param name="y">Y坐标值</param>
        /// <param name="mapName">地图服务名</param>
        /// <returns>GIS平面坐标</returns>
        public Message WebMercatorToGisXY(string x, string y, string mapName)
        {
            if(string.IsNullOrWhiteSpace(x) || string.IsNullOrWhiteSpace(y))
            {
                JObject jResult = new JObject();
                jResult["success"] = false;
                jResult["message"] = "x,y必须有值！";
                jResult["data"] = "";
                // The error object is serialized by hand into a text response, matching the
                // success, message and data shape used elsewhere.
                return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(jResult), "application/json; charset=utf-8");
            }
            ToolOper op = new ToolOper();
            // Mercator2Lonlat returns a two-element array. Index 1 goes into the latitude slot and
            // index 0 into the longitude slot of GpsToGisXY. The doubles become strings by joining
            // them with an empty string, which uses the current culture's number format.
            double[] jwd = CityServer.Lawer.CivCoorTrans.supportClasses.WGS84Convert.Mercator2Lonlat(CityServer.Lawer.DBTool.ToDouble(x), CityServer.Lawer.DBTool.ToDouble(y));
            // The lon/lat pair is passed as gcj02, the same datum GisXYToWebMercator asks for, so
            // the two methods convert in opposite directions through one conversion.
            return op.GpsToGisXY(jwd[1] + "", jwd[0] + "", "gcj02", mapName);
        }

        /// <summary>
        /// 97坐标系转网络墨卡托坐标
        /// </summary>
        /// <param name="x">X坐标值</param>
        /// <param name="y">Y坐标值</param>
        /// <param name="mapName">地图服务名</param>
        /// <returns>网络墨卡托坐标</returns>
        public Message GisXYToWebMercator(string x, string y, string mapName)
        {
            // jResult is created before the check so the error path and the success path fill the
            // same object.
            JObject jResult = new JObject();
            if (string.IsNullOrWhiteSpace(x) || string.IsNullOrWhiteSpace(y))
            {
                jResult["success"] = false;
                jResult["message"] = "x,y必须有值！";
                jResult["data"] = "";
                return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(jResult), "application/json; charset=utf-8");
            }
            ToolOper op = new ToolOper();
            // ToolOper turns the GIS point into a gcj02 object whose lon and lat members are then
            // projected to Web Mercator. Index 0 of the array becomes x and index 1 becomes y.
            JObject lonLat= op.GisXYToGpsJson(x, y, "gcj02", mapName);
            double[] xy = CityServer.Lawer.CivCoorTrans.supportClasses.WGS84Convert.Lonlat2Mercator(DBTool.ToDouble(lonLat["lon"]), DBTool.ToDouble(lonLat["lat"]));

            JObject data = new JObject();
            data["x"] = xy[0];
            data["y"] = xy[1];


            // On success, message is an empty string and data holds the x, y object, the same
            // three keys as the error response.
            jResult["success"] = true;
            jResult["message"] = "";
            jResult["data"] = data;
            return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(jResult), "application/json; charset=utf-8");
        }
    }
}
