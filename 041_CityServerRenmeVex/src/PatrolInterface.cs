/*
 * Hooks workflow events of the case manager to keep patrol, guardianship and map data in step.
 * Each override receives flow and node names from the workflow engine, acts only on the
 * combinations it recognizes, and returns the default success result for everything else.
 * Guardianship handovers write trace-fence rows per undertaker and later disable them.
 * Accessory-facility cases set the linked GIS feature's equipment state to fault on creation and
 * back to normal at the visa node. Leak reports are forwarded over HTTP to the repair system, and
 * handover trees are pruned so only the branch and staff implied by the form remain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using TelnoDex;
using CityServer.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Map;
using System.Configuration;
using Peldavia.MapGISCitySvr.Lawer.Base;
using CityServer.LogManager;
using CityServer.Services;
using CityWorkFlow.Module;
using Peldavia.MapGISCitySvr.Edit;
using MelveTec.WorkFlowDotNet.Utility;
using TordaNia;
using System.Net;
using Common.Map.DataForJson;
using MelveTec.WorkFlowDotNet.Entity;
using CityServer.MapServer;
using Peldavia.MapGISCitySvr.Lawer;
using Newtonsoft.Json;

namespace CityServer.RenmeVex
{
    /// <summary>
    /// Plugs into the case-manager pipeline by overriding CaseManagerInjection callbacks. It keeps
    /// no fields, so every call works only from its arguments, configuration and database.
    /// </summary>
    public class PatrolInterface : CaseManagerInjection
    {
        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted T-SQL literal, e.g. a'b
        /// becomes a''b. Null passes through as null, which string concatenation then renders as
        /// nothing between the quotes.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public override void AfterHandover(FlowInfoPostParam param)
        {
            // Flow, node and case number identify where the handover happened. Each branch below
            // matches an exact flow/node pair, and the node names differ, so at most one branch
            // runs per call.
            string flowName = param.caseInfo.FlowName;
            string nodeName = param.caseInfo.NodeName;
            string caseNo = param.caseInfo.CaseNo;
            //监护管理流程 
            if (flowName == "监护管理流程" && nodeName == "监护方案制定")
            {
                string carePersonStr = param.caseInfo.Undertakeman;
                string[] carePerson = carePersonStr.Split(',');
                // Undertaker IDs come from the in-progress rows of the 工程监护 activity for this
                // case, that is, the users now holding it at that activity. With no such rows,
                // nothing is written.
                string querySql = @"select 承办人ID from [FLOWDOINGCASE] 
                                   where 案件编号 = '" + EscapeSql(caseNo) + "' and 活动名称 = '工程监护'";
                DataTable dtID = DataBaseHelper.ExecuteDataTable(querySql);
                if (dtID == null || dtID.Rows.Count == 0)
                {
                    return;
                }
                string eventCode = param.caseInfo.EventCode;
                // The construction area, as WKT text, is read from the guardianship event record.
                // An empty region stops the branch before any fence statement is built.
                string queryRegion = @"select [施工区域] from [工程监护事件表] 
                                     where 事件编号='" + EscapeSql(eventCode) + "'";
                string regionWkt = DBTool.ToString(DataBaseHelper.ExecuteScalar(queryRegion));
                if (string.IsNullOrEmpty(regionWkt))
                {
                    return;
                }
                // One statement per undertaker is collected here and handed as a single batch to
                // ExecuteTransation after the loop.
                ArrayList arrCmd = new ArrayList();
                foreach (DataRow row in dtID.Rows)
                {
                    string onePersonID = DBTool.ToString(row["承办人ID"]);
                    // MERGE keyed on task number plus user ID lets repeated handovers reuse rows.
                    // An existing fence is re-enabled (是否执行=1); otherwise a new row stores the
                    // region, enabled and not deleted.
                    string insertTask = @"merge into [CIV_TRACE_FENCE] T1
                                using (select '" + EscapeSql(caseNo) + "' as 任务编号, " + onePersonID + @" as [用户ID]) T2 on 
                                T1.任务编号 = T2.任务编号 and T1.用户ID=T2.用户ID
                                when matched then update set T1.[是否执行]=1
                                when not matched then insert(任务编号,区域坐标,用户ID,是否执行,[是否删除]) 
                                values('" + EscapeSql(caseNo) + "','" + EscapeSql(regionWkt) + "'," + onePersonID + ",1,0);";
                    arrCmd.Add(insertTask);
                }
                DataBaseHelper.ExecuteTransation(arrCmd);
            }
            // When the 工程监护 node hands over, every fence row for the case is disabled at once,
            // whatever user it belongs to, so tracking stops for all guardians together.
            if (flowName == "监护管理流程" && nodeName == "工程监护")
            {//监护结束后，需要关闭其他监护人员的定位轨迹
                string updateSql = @"update CIV_TRACE_FENCE set 是否执行=0
                                where 任务编号='" + EscapeSql(caseNo) + "'";
                DataBaseHelper.ExecuteNonQuery(updateSql);
            }

            //附属设施处理流程，回写巡检地图数据的设备状态为正常
            if (flowName == "附属设施处理流程" && nodeName == "签证")
            {
                // dbName receives the out text of ExecuteDataTable. A non-empty value is logged,
                // but the branch still continues.
                string dbName = "";
                try
                {
                    // A configured MapServerNameEdit overrides MapServerName, so the feature edit
                    // goes to that service instead.
                    string mapServerName = ConfigurationManager.AppSettings["MapServerName"];
                    string mapSeverNameEdit = ConfigurationManager.AppSettings["MapServerNameEdit"];
                    if (!string.IsNullOrEmpty(mapSeverNameEdit)) { mapServerName = mapSeverNameEdit; }

                    string DataLayerID = "";
                    MapInfo mapInfo = SvrTool.GetMapInfo(mapServerName);
                    // Reads the census-problem rows linked to this accessory-facility case through
                    // the patrol connection. Rows with 是否删除=1 are excluded, and only the first
                    // remaining row is used.
                    string sql = "select * from 普查问题上报事件表 where 附属设施工单编号='" + EscapeSql(caseNo) + "' and 是否删除<>1";
                    DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("patrol"), out dbName);
                    if (!string.IsNullOrWhiteSpace(dbName))
                    {
                        Logger.Append(DateTime.Now, "附属设施故障状态同步", "AfterCreate", 1, "错误", caseNo + ":" + dbName, DBTool.GetClientIP());
                    }
                    if (dt.Rows.Count > 0)
                    {
                        string UniGeomID = DBTool.ToString(dt.Rows[0]["GIS编号"]);
                        // The layer is chosen by matching the row's GIS图层 against each layer's
                        // FeatureName. If none matches, Find yields null, the .ID access throws,
                        // and the catch below only logs it.
                        DataLayerID = mapInfo.Layers.Find(l => l.FeatureName == Convert.ToString(DBTool.ToString(dt.Rows[0]["GIS图层"]))).ID;
                        EditREST editScv = new EditREST();


                        // Writes 正常 to the feature's 设备状态 attribute. This reverses the 故障 value
                        // that AfterCreate writes for the same case and feature.
                        SnapResult editRes = editScv.Edit2(mapServerName, DataLayerID, UniGeomID, false, false, "", null, 1, "设备状态", "正常", "", "", 1, "");
                    }

                }
                catch (Exception e)
                {
                    // Any failure in the lookup or edit is logged with the case number and not
                    // propagated, so AfterHandover itself completes normally.
                    Logger.Append(DateTime.Now, "附属设施故障状态同步", "AfterCreate", 1, "错误", caseNo + ":" + e.Message, DBTool.GetClientIP());
                }

            }
        }
        public override bool BeforeHandover(FlowInfoPostParam param, out string errMsg)
        {
            // Returning false with errMsg refuses the handover. Only 监护管理流程 at 监护方案制定 is checked;
            // every other flow and node passes with true.
            errMsg = "";
            string flowName = param.caseInfo.FlowName;
            string nodeName = param.caseInfo.NodeName;
            string caseNo = param.caseInfo.CaseNo;
            string sql = "";
            switch (flowName)
            {
                case "监护管理流程":
                    switch (nodeName)
                    {
                        case "监护方案制定":
                            // Lists the distinct activities currently open on this case in the
                            // guardianship flow. Any activity other than 监护方案制定 counts as
                            // unconfirmed; e.g. open activities {监护方案制定, 工程监护} give errMsg
                            // 工程监护节点未确认 and the handover is refused.
                            sql = string.Format("select distinct 活动名称 from FLOWDOINGCASE where 案件编号='{0}' and 流程名称='监护管理流程'", EscapeSql(caseNo));
                            var dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                            // A query error or null table refuses the handover. An empty error
                            // text is replaced by a generic message, so the caller always gets a
                            // reason.
                            if (errMsg != "" || dt == null)
                            {
                                errMsg = errMsg == "" ? "数据库查询错误" : errMsg;
                                return false;
                            }
                            List<string> errNodes = new List<string>();
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                var dr = dt.Rows[i];
                                if (!(dr["活动名称"].ToString().Equals("监护方案制定")))
                                {
                                    errNodes.Add(DBTool.ToString(dr["活动名称"]) + "节点未确认");
                                }
                            }
                            if (errNodes.Count > 0)
                            {
                                // Several pending activities are joined with 、, e.g.
                                // A节点未确认、B节点未确认.
                                errMsg = string.Join("、", errNodes);
                                return false;
                            }
                            break;
                    }
                    break;


            }

            return true;
        }

        public override bool AfterTableInsert(string tableName, string id, FlowNodeMeta nodeMeta, string eventTableName, string eventCode, string operUid, out string statusCode, out string errMsg)
        {
            // id is the ID of the row just inserted into tableName. Results: 0000 and true on
            // success or for unhandled tables, 1004 and false on leak-sync failure, 0009 and false
            // on any other exception.
            statusCode = "0000"; errMsg = "";
            try
            {
                //配置案件编号生成规则
                if ("ERROR_AUDIT".Equals(tableName.ToUpper()))
                {
                    // The table check above upper-cases tableName, so it matches in any case,
                    // unlike the exact CIV_LEAK_REPORT check below. The case number is ED plus the
                    // ID left-padded with zeros to six digits, e.g. id 42 gives ED000042; longer
                    // IDs stay whole, e.g. 1234567 gives ED1234567.
                    string upCaseNo = "ED" + id.PadLeft(6, '0');
                    string dep = "";
                    string name = "";
                    string uid = "";
                    // Reporter name and department come from the submitted field values. If a
                    // field appears more than once, the last occurrence wins.
                    foreach (TableValue item in nodeMeta.Values)
                    {
                        if (item.FieldName == "上报人名称") { name = item.FieldValue; }
                        if (item.FieldName == "上报人部门") { dep = item.FieldValue; }

                    }
                    // The staff number is looked up by display name only when a name was given.
                    // Otherwise uid stays empty and is written as an empty string.
                    if (!string.IsNullOrWhiteSpace(name))
                    {
                        uid = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 工号 from [FLOW_USERS] where [名称]='" + EscapeSql(name) + "'"));
                    }
                    // Stamps the new audit row with its case number, submitter name, staff number
                    // and department, status 待审核, and the database server's current time.
                    string uptCmd =
                        "update ERROR_AUDIT set caseno='" + EscapeSql(upCaseNo) + "',提交人姓名='" + EscapeSql(name) + "',提交人='" + EscapeSql(uid) + "', 提交人部门='" + EscapeSql(dep) + "',审核状态='待审核',提交时间=getdate() " +
                        "where ID=" + id;

                    DataBaseHelper.ExecuteNonQuery(uptCmd);


                   
                }

                //检漏科上报后，将数据推送到维修系统
                if ("CIV_LEAK_REPORT".Equals(tableName))
                {
                    // Builds the payload for a dark-leak event in the repair system: biz code AL,
                    // station 站点_检漏科, user 0, and blank flow, node and table group.
                    string eventName = "暗漏维修上报";
                    string eventMainTable = "暗漏维修事件表";//自己的主表名称或自己的唯一标识
                    string bizCode = "AL";//自己的业务简码,如百姓拨打电话事件，则可以使用EESS作为业务简码

                    EventInfoPostParam inParam = new EventInfoPostParam();
                    inParam.BizCode = bizCode;
                    inParam.EventName = eventName;
                    inParam.TableName = eventMainTable;
                    inParam.DataParam = new FlowInfoPostParam();
                    var caseInfo = new CaseInfo();
                    caseInfo.FlowName = "";
                    caseInfo.NodeName = "";
                    caseInfo.TableGroup = "";
                    caseInfo.EventName = eventName;//事件名称 非必填
                    caseInfo.EventMainTable = eventMainTable;//事件主表 非必填
                    caseInfo.BizCode = bizCode;//业务简码 非必填
                    caseInfo.Station = "站点_检漏科";//处理站点 必填
                    caseInfo.UserID = 0;//流程发起人id 非必填
                    
                    inParam.DataParam.caseInfo = caseInfo;
                    FlowNodeMeta node = new FlowNodeMeta();
                    node.Values = new List<TableValue>();
                    // 处理站点 goes first, then each field from flds in the listed order.
                    node.Values.Add(new TableValue("处理站点", "站点_检漏科"));


                    // Each field is copied from the inserted values by exact name, and the first
                    // match wins. A field absent from the form is still sent with an empty value,
                    // so the payload always carries these sixteen fields plus 处理站点.
                    string[] flds = new string[] { "检漏单位", "报漏形式", "漏水地址", "漏水区域", "定点编号", "定点图", "现场图片","坐标位置", "上报人名称", "上报时间","故障类别","现场情况说明", "GIS编号", "GIS图层", "是否有GIS", "无GIS原因" };
                    foreach (var fld in flds)
                    {
                        string val = "";
                        foreach (TableValue item in nodeMeta.Values)
                        {
                            if (item.FieldName.Equals(fld))
                            {
                                val = item.FieldValue; break;
                            }
                        }
                        node.Values.Add(new TableValue(fld, val));
                    }
                    inParam.DataParam.flowNodeMeta = node;

                    try
                    {
                        //查询上报人账号
                        string querySql = string.Format("SELECT u.工号 FROM CIV_LEAK_REPORT r LEFT JOIN FLOW_USERS u ON r.上报人名称 = u.名称 WHERE r.ID = {0}", id);
                        // The reporter's staff number is found by joining the saved row's 上报人名称 to
                        // FLOW_USERS. A query error or a null result aborts the sync.
                        object scalar = DataBaseHelper.ExecuteScalar(querySql, out errMsg);
                        if (!string.IsNullOrWhiteSpace(errMsg) || scalar == null)
                        {
                            throw new Exception("未查询到漏点上报人信息");
                        }
                        string reporterAccount = scalar.ToString();


                        //查询维修系统服务地址
                        string sysUrlKey = "养护任务关联子事件IP地址";
                        // The repair system's base address is read from the data dictionary entry
                        // 养护任务关联子事件IP地址.
                        querySql = string.Format("select NODEVALUE FROM SYSDATADICTIONARY WHERE NODENAME = '{0}'", sysUrlKey);
                        scalar = DataBaseHelper.ExecuteScalar(querySql, out errMsg);
                        string sysUrl;
                        // Fails on a query error, a null result, or a blank value. sysUrl is
                        // assigned inside the condition only after the first part has passed, so
                        // scalar is non-null at that point.
                        if (!(string.IsNullOrWhiteSpace(errMsg) && scalar != null)
                            || string.IsNullOrWhiteSpace(sysUrl = scalar.ToString()))
                        {
                            throw new Exception("未查询到维修系统服务地址配置信息");
                        }
                        // Ensures a trailing slash, so a base ending in /app and one ending in
                        // /app/ both join to the service path with exactly one slash.
                        if (!sysUrl.EndsWith("/"))
                        {
                            sysUrl += "/";
                        }
                        // The reporter account travels in the query string, while the event
                        // payload goes in the body.
                        string url = string.Format("{0}CityInterface/Services/TordaNia/REST/CaseManageREST.svc/PostDarkLeakEventData?reporterName={1}",
                            sysUrl,
                            reporterAccount);

                        // The payload is serialized with Json.NET and sent as a UTF-8 JSON POST.
                        // ContentLength is the byte count, which exceeds the character count for
                        // the Chinese field names and values.
                        string jsonStr = JsonConvert.SerializeObject(inParam);
                        byte[] data = Encoding.UTF8.GetBytes(jsonStr);
                        HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                        request.Method = "POST";
                        request.ContentType = "application/json";
                        request.ContentLength = data.Length;

                        // The body must be fully written and the stream closed before GetResponse
                        // is called.
                        using (Stream stream = request.GetRequestStream())
                        {    // 写入POST数据
                            stream.Write(data, 0, data.Length);

                        }

                        //调用维修系统接口获取返回数据
                        string responJson = "";
                        // GetResponse throws WebException on HTTP error statuses, and the catch
                        // below turns that into a sync failure.
                        using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
                        {
                            StreamReader sr = new StreamReader(response.GetResponseStream());
                            responJson = sr.ReadToEnd();
                        }
                        if (string.IsNullOrWhiteSpace(responJson))
                        {
                            throw new Exception("维修系统事件创建失败");
                        }
                        // Success requires a parsed object whose say.statusCode is 0000. Anything
                        // else fails, with the raw response text included in the message.
                        Results<string> deserialObj = JsonConvert.DeserializeObject(responJson, typeof(Results<string>)) as Results<string>;

                        if (!(deserialObj != null && deserialObj.say != null) || !"0000".Equals(deserialObj.say.statusCode))
                        {
                            throw new Exception(string.Format("维修系统事件创建失败-[{0}]", responJson));
                        }

                        string number;
                        // The new fixed-point number is the first getMe entry and is written back
                        // to the inserted row's 定点编号. An empty list or empty entry is treated as
                        // failure.
                        if ((deserialObj.getMe != null && deserialObj.getMe.Count > 0)
                            && (!string.IsNullOrEmpty(number = deserialObj.getMe[0])))
                        {
                            //把获取到的定点编号回写到上报表
                            querySql = string.Format("UPDATE {0} SET 定点编号 = '{1}' WHERE ID = {2}", tableName, EscapeSql(number), id);
                            // tableName is CIV_LEAK_REPORT here, so the update targets the row
                            // just inserted.
                            DataBaseHelper.ExecuteNonQuery(querySql, out errMsg);
                            if (!string.IsNullOrEmpty(errMsg))
                            {
                                throw new Exception("更新定点编号失败");
                            }
                        }
                        else
                        {
                            throw new Exception("获取定点编号失败");
                        }
                        //关联事件处理完毕
                        return true;
                    }
                    catch (Exception ex)
                    {
                        // Every leak-sync failure becomes status 1004 with a 漏点同步失败 prefix and is
                        // logged. Because this inner catch handles them, these errors never reach
                        // the outer 0009 path.
                        statusCode = "1004";
                        errMsg = "漏点同步失败:" + ex.Message;
                        Logger.Append(DateTime.Now, "AfterTableInsert-CIV_LEAK_REPORT", "CityServer.RenmeVex.dll", 1, "异常", errMsg, DBTool.GetClientIP());
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any other exception, such as one from the ERROR_AUDIT update, yields status 0009
                // with its message.
                errMsg = ex.Message;
                statusCode = "0009";
                return false;
            }
            // Tables other than the two handled fall through to success.
            return true;
        }
       

        public override bool AfterGetHandoverTree(ref TreeNodeSerializable node, MwCaseStep step, string flowName, string nodeName, long stepID, long direction, string station, out string statusCode, out string errMsg, List<TelnoDex.TableValue> tvs)
        {
            // node is passed by ref, and its ChildNodes arrays are replaced in place, so the
            // caller sees only the branches allowed by the form values in tvs. This method always
            // returns true; a failed staff lookup shows only in statusCode and errMsg.
            statusCode = "0000"; errMsg = "";
            //施工单位处置自己发给自己
            if ((flowName == "设施故障上报" && nodeName == "所长分派")
                || (flowName == "用水困难上报" && nodeName == "所长分派"))
            {
                // 处理单位 is taken from the first matching form field. If there is none, dealDep
                // stays empty and no pruning happens.
                string dealDep = "";
                foreach (TableValue tv in tvs)
                {
                    if (tv.FieldName.Equals("处理单位"))
                    {
                        dealDep = tv.FieldValue; break;
                    }
                }
                // For the two construction companies, the tree is cut to 施工单位处置, then that node's
                // children are cut to the chosen company, e.g. 市政管网公司 leaves root → 施工单位处置 →
                // 市政管网公司. Index 0 relies on the first filter having left a single child.
                if (dealDep.Equals("市政管网公司") || dealDep.Equals("普利工程公司"))
                {
                    FilterSingleNode(node, "施工单位处置");
                    if (dealDep.Equals("市政管网公司"))
                    {
                        FilterSingleNode(node.ChildNodes[0], "市政管网公司");
                    }
                    else
                    {
                        FilterSingleNode(node.ChildNodes[0], "普利工程公司");
                    }
                }
                //区所处理，只显示该机构的生产调度
                if (dealDep.Equals("区所处理"))
                {
                    // The two flows name their district branch differently: 区所处理 for facility
                    // faults, 区所处置 for water-supply difficulties.
                    if (flowName.Equals("设施故障上报"))
                    {
                        FilterSingleNode(node, "区所处理");
                    }
                    if (flowName.Equals("用水困难上报"))
                    {
                        FilterSingleNode(node, "区所处置");
                    }

                    // Loads the staff of the event's handling station, then cuts the people list
                    // two levels below the kept branch down to those names.
                    DataTable dealStationMan = dealStionMan(flowName, step.CaseNo, out errMsg, out statusCode);

                    FilterUndertakeMan(node.ChildNodes[0].ChildNodes[0], dealStationMan);


                }
            }

            //GIS异常上报
            //1.现场有GIS无，由所长选择审核部门，生技科、科长、巡检班站长
            //2.现场无GIS有，由所长选择审核部门，生技科、科长、巡检班站长
            if (flowName == "GIS数据异常上报" && nodeName == "所长审核")
            {
                string val = "";
                foreach (TableValue tv in tvs)
                {
                    if (tv.FieldName.Equals("处理意见"))
                    {
                        val = tv.FieldValue; break;

                    }
                }
                // 处理意见 chooses the path. 生技科审核 keeps only that branch; 区所处理 keeps 区所处置 and trims
                // its people to the handling station's staff. Any other value leaves the tree as
                // it is.
                if (val == "生技科审核")
                {
                    FilterSingleNode(node, "生技科审核");
                }
                if (val == "区所处理")
                {
                    FilterSingleNode(node, "区所处置");
                    DataTable dealStationMan = dealStionMan(flowName, step.CaseNo, out errMsg, out statusCode);
                    FilterUndertakeMan(node.ChildNodes[0].ChildNodes[0], dealStationMan);
                }
            }


            return true;
        }

        /// <summary>
        /// Keeps each child whose Text equals some 名称 in the table, preserving tree order. The
        /// query behind the table uses DISTINCT, so each kept person appears once. If no names
        /// match, the node ends with no children.
        /// </summary>
        private static void FilterUndertakeMan(TreeNodeSerializable node, DataTable dealStationMan)
        {
            //过滤出处理站点下的 所有处理人员;
            List<TreeNodeSerializable> nodelist = new List<TreeNodeSerializable>();
            foreach (TreeNodeSerializable t in node.ChildNodes)
            {
                string manName = t.Text;
                foreach (DataRow row in dealStationMan.Rows)
                {
                    if (manName.Equals(DBTool.ToString(row["名称"])))
                    {
                        nodelist.Add(t);
                    }
                }
            }

            node.ChildNodes = nodelist.ToArray();
        }

        /// <summary>
        /// Finds the 处理站点 recorded on the event behind caseNo, then returns the distinct names of
        /// users holding a role in the type-2 group of that name. The event table is chosen by flow
        /// name, and each failed query sets status 1008 with a prefixed message.
        /// </summary>
        private DataTable dealStionMan(string flowName, string caseNo, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            string tableName = flowName.Equals("设施故障上报") ? "设施故障上报事件表" :

                        flowName.Equals("用水困难上报") ? "困难用水上报事件表" :

                        flowName.Equals("GIS数据异常上报") ? "GIS异常上报事件表" : "";
            // The case number is linked to its event number through 工单流程状态表.
            string deleattionDep = DBTool.ToString(DataBaseHelper.ExecuteScalar
                (@"select even.处理站点 from " + tableName + @" even 
                                                                        left join 工单流程状态表 sta on even.事件编号=sta.事件编号
                                                                        where sta.工单编号='" + EscapeSql(caseNo) + "'", out errMsg));
            if (errMsg != "")
            {
                errMsg = "处理站点查询失败！" + errMsg;
                statusCode = "1008";
            }
            // Joins users to roles to groups and keeps groups of 类型 2 whose 名称 equals the station.
            // For example, station value X returns every user with a role in group X.
            DataTable dealStationMan = DataBaseHelper.ExecuteDataTable(@"select distinct users.名称 from FLOW_USERS users
                                                                    join FLOW_USER_ROLE roles on users.用户ID=roles.用户ID
                                                                    join FLOW_GROUPS groups on groups.机构ID=roles.机构ID
                                                                    where groups.类型=2 and groups.名称 = '" + EscapeSql(deleattionDep) + "'", out errMsg);
            if (errMsg != "" || dealStationMan == null)
            {
                errMsg = "人员查询失败！" + errMsg;
                statusCode = "1008";
            }
            return dealStationMan;
        }

        public override void AfterGetSecondNodeMenTreeByStation(ref TreeNodeSerializable node, List<TableValue> values, string flowName, string userID, string station, out string statusCode, out string errMsg)
        {
            // For GIS anomaly reports, 事件类型 decides the second node: 现场有GIS无 keeps only 生技科审核, and
            // 现场无GIS有 keeps only 所长审核. Other types and flows leave the tree unchanged.
            statusCode = "0000"; errMsg = "";

            //GIS异常上报
            //1.现场有GIS无，由所长选择审核部门，生技科、科长、巡检班站长
            //2.现场无GIS有，由所长选择审核部门，生技科、科长、巡检班站长
            if (flowName == "GIS数据异常上报")
            {
                string exType = "";
                foreach (TableValue tv in values)
                {
                    if (tv.FieldName == "事件类型") { exType = tv.FieldValue; break; }
                }

                if (exType.Equals("现场有GIS无"))
                {
                    FilterSingleNode(node, "生技科审核");
                }
                if (exType.Equals("现场无GIS有"))
                {
                    FilterSingleNode(node, "所长审核");
                }
            }
        }

        /// <summary>
        /// Replaces node's children with the first child whose Text equals nodeName, e.g. children
        /// [A, B, C] filtered by B become [B]. If nothing matches, the children stay as they were.
        /// </summary>
        private static void FilterSingleNode(TreeNodeSerializable node, string nodeName)
        {
            TreeNodeSerializable tmpNode = null;
            TreeNodeSerializable[] tree = node.ChildNodes;
            foreach (TreeNodeSerializable t in tree)
            {
                bool jumpout = false;
                if (t.Text == nodeName)
                {
                    tmpNode = t; jumpout = true; break;
                }
                else if (jumpout) { break; }
            }
            if (tmpNode != null)
                node.ChildNodes = new TreeNodeSerializable[] { tmpNode };
        }

        public override bool AfterMaintenanceFeedback(FeedbackData data, string bizName, string accountTable, string taskTable, string feedBackTable, string taskCode, string carePersonID, out string statusCode, out string errMsg)
        {
            // Only the 阀门推试 business is handled: its valve open/closed state is written to GIS.
            // Every other business returns true unchanged.
            statusCode = "0000"; errMsg = "";
            //阀门推试完成后回写阀门开关状态到GIS数据
            if (bizName == "阀门推试")
            {
                string valveStatus = "";
                TableValue gisIDTab = data.DataParam.flowNodeMeta.Values.Find(item => item.FieldName == "GIS编号");
                TableValue valveStatusTab = data.DataParam.flowNodeMeta.Values.Find(item => item.FieldName == "阀门开关状态");
                if (valveStatusTab != null)
                {
                    // Only 全关 maps to 关; any other value, e.g. 半开, maps to 开. If the field is
                    // absent, valveStatus stays empty and is still written.
                    valveStatus = valveStatusTab.FieldValue == "全关" ? "关" : "开";
                }

                // Uses MapServerName directly. Unlike the facility-status edits, MapServerNameEdit
                // is not consulted here.
                string mapName = System.Configuration.ConfigurationManager.AppSettings["MapServerName"].ToString();
                TordaNia.PatrolInterface patrolInterface = new TordaNia.PatrolInterface();
                // Targets the 开关状态 field of 阀门 features whose 本点编号 equals the submitted GIS编号. A
                // false result becomes status 1004, and the valve number and reason are logged.
                bool resul = patrolInterface.UpdateGisDataFldValEx(mapName, "阀门", "开关状态", valveStatus, "本点编号='" + EscapeSql(gisIDTab.FieldValue) + "'", out errMsg);
                if (!resul)
                {
                    statusCode = "1004";
                    Logger.Append(DateTime.Now, "AfterMaintenanceFeedback", "CityServer.RenmeVex.dll", 1, "阀门开关状态同步失败", "阀门编号" + gisIDTab.FieldValue + "失败原因：" + errMsg, DBTool.GetClientIP());
                    return false;
                }
                Logger.Append(DateTime.Now, "AfterMaintenanceFeedback", "CityServer.RenmeVex.dll", 1, "阀门开关状态同步成功", "阀门编号" + gisIDTab.FieldValue, DBTool.GetClientIP());

                return true;


            }
            return true;
        }
        public override bool AfterEventReport(string eventName, string eventMainTable, string eventCode, out string statusCode, out string errMsg)
        {
            // Takes no action and always reports success.
            statusCode = "0000"; errMsg = "";


            return true;
        }

        public override void AfterCreate(TelnoDex.FlowInfoPostParam param)
        {
           
            {
                string errMsg="";
                // When an 附属设施处理流程 case is created, the linked GIS feature's 设备状态 is set to 故障.
                // AfterHandover sets it back to 正常 at 签证, and failures here are only logged.
                string caseNo = param.caseInfo.CaseNo;
                if (param.caseInfo.FlowName == "附属设施处理流程")
                {
                    
                    try
                    {
                        string mapServerName = ConfigurationManager.AppSettings["MapServerName"];
                        string mapSeverNameEdit = ConfigurationManager.AppSettings["MapServerNameEdit"];
                        if (!string.IsNullOrEmpty(mapSeverNameEdit)) { mapServerName = mapSeverNameEdit; }

                        string DataLayerID = "";
                        MapInfo mapInfo = SvrTool.GetMapInfo(mapServerName);
                        string sql = "select * from 普查问题上报事件表 where 附属设施工单编号='" + EscapeSql(caseNo) + "' and 是否删除<>1";
                        // Same lookup as the 签证 branch of AfterHandover. A returned error text is
                        // logged, and processing continues.
                        DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("patrol"), out errMsg);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            Logger.Append(DateTime.Now, "附属设施故障状态同步", "AfterCreate", 1, "错误", caseNo + ":" + errMsg, DBTool.GetClientIP());
                        }
                        if (dt.Rows.Count > 0)
                        {
                            string UniGeomID = DBTool.ToString(dt.Rows[0]["GIS编号"]);
                            DataLayerID = mapInfo.Layers.Find(l => l.FeatureName == Convert.ToString (DBTool.ToString(dt.Rows[0]["GIS图层"]))).ID;
                            EditREST editScv = new EditREST();


                            // Writes 故障 only to the feature named by the first linked census row,
                            // even if several rows reference the case.
                            SnapResult editRes = editScv.Edit2(mapServerName, DataLayerID, UniGeomID, false, false, "", null, 1, "设备状态", "故障", "", "", 1, "");
                        }

                    }
                    catch (Exception e)
                    {
                        Logger.Append(DateTime.Now, "附属设施故障状态同步", "AfterCreate", 1, "错误", caseNo + ":" + e.Message, DBTool.GetClientIP());
                    }
                }
            }
            
        


            return ;
        }

        /// <summary>
        /// 自定义流程节点发文
        /// </summary>
        /// <param name="param"></param>
        /// <returns>是否覆盖（true:覆盖CaseMgrREST发文逻辑,false:调用CaseMgrREST发文逻辑）</returns>
        public override bool CustomPostFlowNodeData(FlowInfoPostParam param, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // Role name of the site managers to attach, read from the data dictionary. A blank
            // value stops the special case below with status 1001.
            string CareManageSiteMan = CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("监护施工管理员对应角色");
            //监护管理流程，由巡线员发起，则发起人即为承办人，则自动关联监护站对应的抢修组长
            if (param.caseInfo.FlowName == "监护管理流程" && param.caseInfo.NodeName == "工程监护上报" && string.IsNullOrWhiteSpace(param.caseInfo.CaseNo))
            {
                
                // The special case applies only to a new case (blank CaseNo) at 工程监护上报 whose
                // submitter is in the type-2 group 巡线员. Everything else returns false, so the
                // standard CaseMgrREST posting runs.
                int userId = param.caseInfo.UserID;
                string sql = @"select A.名称 from flow_users A join flow_user_role B on A.用户ID = B.用户ID join flow_groups C
                                on B.机构ID = C.机构ID where A.用户ID = " + userId + " and C.名称 = '巡线员' and C.类型= '2'";
                int recordcount = DataBaseHelper.GetRecordCount(sql, out errMsg);
                if (recordcount > 0)
                {
                    if (string.IsNullOrWhiteSpace(CareManageSiteMan))
                    {
                        statusCode = "1001";
                        errMsg = "请联系系统管理员配置监护对应的施工管理员的角色";
                        return false;
                    }
                    string dealStation = "";
                    // 处理站点 is the first matching field value, or empty if the field is absent.
                    for (int i = 0; i < param.flowNodeMeta.Values.Count; i++)
                    {
                        if (param.flowNodeMeta.Values[i].FieldName == "处理站点") { dealStation = param.flowNodeMeta.Values[i].FieldValue; break; }
                    }

                    // sql1 finds users in the station's group; sql2 keeps those who also hold the
                    // configured manager role, ordered by user ID.
                    string sql1 = "select 用户ID from flow_user_role A join flow_groups B on A.机构ID = B.机构ID where B.名称 = '" + EscapeSql(dealStation) + "'";
                    string sql2 = @"select distinct A.用户ID from (" + sql1 + @") A join flow_user_role B on A.用户ID = B.用户ID join flow_groups C
                                             on B.机构ID = C.机构ID where C.名称 = '" + EscapeSql(CareManageSiteMan) + "' order by A.用户ID";
                    DataTable dt = DataBaseHelper.ExecuteDataTable(sql2);
                    string userIDs = "";
                    string sql3 = @"select A.活动ID from flownode A join flowctrltbl B on A.流程ID = B.流程ID where A.节点名称 = '工程监护上报' and B.流程名称 = '监护管理流程'";
                    // The activity ID of 工程监护上报 in 监护管理流程 prefixes every undertaker entry.
                    string actionId = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql3));
                    foreach (DataRow row in dt.Rows)
                    {
                        // Builds 活动ID/用户ID pairs; e.g. activity 12 with users 5 and 9 gives
                        // 12/5,12/9 once the trailing comma is trimmed.
                        userIDs = userIDs + actionId +"/"+ DBTool.ToString(row["用户ID"]) + ",";
                    }
                    userIDs = userIDs.Trim(',');
                    //定制流程的承办人信息格式为 活动ID/用户ID ,多个用户以","为分隔符                    
                    param.caseInfo.Undertakeman = actionId + "/" + param.caseInfo.UserID;
                    // The case is posted twice. First the reporter is the sole undertaker, which
                    // creates the case and event; then it is posted again with the station
                    // managers as undertakers.
                    TelnoDex.FlowConfigOper fco = new TelnoDex.FlowConfigOper();
                    int ret_s = fco.PostFlowNodeData(param, out statusCode, out errMsg);
                    // After the first post, statusCode is used as the ID of the new 工程监护事件表 row to
                    // find its event number. If none is found, the method returns false.
                    string eventCode = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 事件编号 from 工程监护事件表 where ID = '" + EscapeSql(statusCode) + "'"));
                    if (!string.IsNullOrWhiteSpace(eventCode))
                    {
                        // The case number is found through 工单流程状态表 and set on param together with
                        // the event code, so the second post continues the same case.
                        string caseno = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 工单编号 from  工单流程状态表 where 事件编号 = '" + EscapeSql(eventCode) + "'"));
                        param.caseInfo.CaseNo = caseno;
                        param.caseInfo.EventCode = eventCode;
                        param.caseInfo.Undertakeman = userIDs;
                        ret_s = fco.PostFlowNodeData(param, out statusCode, out errMsg);
                        // Deletes this case's landflowglob rows for the 工程监护上报 activity whose 移交方向
                        // is 1 and 现状标志 is 0. It then returns true, so the standard posting is
                        // skipped.
                        DataBaseHelper.ExecuteNonQuery("delete from landflowglob where 案件编号 = '" + EscapeSql(caseno) + "'  and 活动ID = '"+EscapeSql(actionId)+"' and 移交方向 = '1' and 现状标志 = '0'");
                        return true;
                    }
                }
            }
            return false;
        }
    }
    
}
