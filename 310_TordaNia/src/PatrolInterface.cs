/*
 * Workflow hooks that the case manager calls before and after each step (event report, case
 * creation, handover, handback, finish, save, handover-tree build and case numbering) for several
 * water-network repair flows. Every hook branches on the flow name and the current node name, then
 * reads and writes SQL tables through the DatabaseHelper/DataBaseHelper helpers. Some hooks also
 * use the "DB_JNWater" connection, the GDB connection or a GIS map server. Before* hooks block a
 * step by returning false with a message in errMsg. After* hooks copy event-table data into
 * work-order tables, generate numbers and push status to GIS. BeforeEventReport fills the locating
 * number before the event row is stored, and AfterEventReport then reads that stored row back for
 * area and address matching.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using CityServer.DataTypes;
using CityServer.Lawer;
using CityServer.Lawer.GISServerK9.supportClasses;
using MelveTec.WorkFlowDotNet.Entity;
using MelveTec.WorkFlowDotNet.Utility;
using Newtonsoft.Json;
using Robot;
using TelnoDex;
using CaseManage = TelnoDex;
using LogManager = CityServer.LogManager;

namespace TordaNia
{
    /// <summary>
    /// The class has no fields, so the hooks share nothing in memory. Each hook gets everything it
    /// needs from the passed parameters or from the database.
    /// </summary>
    public class PatrolInterface : CaseManage.CaseManagerInjection
    {
        /// <summary>
        /// Handles only the concealed-leak event table. It puts the event into the first patrol
        /// area whose polygon holds the reported coordinate, writing that area's pipe length, ID
        /// and name onto the event, and then runs ppAddress. statusCode "0000" means success and
        /// "1007" means the area update failed; failures from ppAddress pass their own codes out
        /// through the same out parameters.
        /// </summary>
        public override bool AfterEventReport(string eventName, string eventMainTable, string eventCode, out string statusCode, out string errMsg)
        {
            errMsg = "";
            statusCode = "0000";
            // Other event tables skip both steps and fall through to return true with status
            // "0000".
            if(eventMainTable.Equals("暗漏维修事件表"))
            {
                // 坐标位置 is expected to hold "x,y" in one string; it is split on the comma below.
                string sqlwz = string.Format("select 坐标位置 from 暗漏维修事件表 where 事件编号='{0}'", eventCode);           
                    string pipeConn = ConnectionStringManager.GetConnString("DB_JNWater");
                    // Loads candidate areas from the "DB_JNWater" database: only rows with
                    // AreaType=1 whose station list holds the leak-detection station wrapped in
                    // commas, so a partial station name cannot match.
                    DataTable dt = DataBaseHelper.ExecuteDataTable(string.Format(@"select ID,Name,PipeLen,AreaPolygon from CIV_PATROL_AREA  where station like '%,站点_检漏科,%' and AreaType=1"), pipeConn, out errMsg);
                    
                    // When the coordinate is blank, no area is assigned, but the address matching
                    // further down still runs.
                    string zbwz = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlwz,ref errMsg));
                    if (!string.IsNullOrWhiteSpace(zbwz))
                    {
                        // Example: "100.5,30.2" gives jd=100.5 and wd=30.2, and MapPoint receives
                        // them in that order.
                        double jd = DBTool.ToDouble(zbwz.Split(',')[0]);
                        double wd = DBTool.ToDouble(zbwz.Split(',')[1]);
                        foreach (DataRow item in dt.Rows)
                        {
                            // Areas are tested in row order. The break after a successful update
                            // means overlapping polygons resolve to the first row that contains
                            // the point.
                            if (Polygon.fromJSON(DBTool.ToString(item["AreaPolygon"])).contains(new MapPoint(jd,wd)))
                            {
                                // The update counts as failed on a negative row count or any error
                                // text. Returning here leaves the address matching below unrun.
                                if (DataBaseHelper.ExecuteNonQuery(string.Format("update 暗漏维修事件表 set 区域内管线长度={0},区域ID='{1}',区域='{2}' where 事件编号='{3}'", DBTool.ToFloat(item["PipeLen"]), DBTool.ToInt(item["ID"]),DBTool.ToString(item["Name"]), eventCode), out errMsg) < 0 || errMsg != "")
                                {
                                    errMsg = eventCode + ":ID与长度同步错误!" + errMsg;
                                    statusCode = "1007";
                                    return false;
                                }
                                break;
                            }
                        }                      
                    }
                }
                // A separate check on the same table: it runs whether or not an area was matched
                // above.
                if (eventMainTable.Equals("暗漏维修事件表"))
                {
                    // errMsg is overwritten here, so any message left by the area step is replaced
                    // by this query's result.
                    string address = DBTool.ToString(DataBaseHelper.ExecuteScalar(string.Format("select 漏水地址 from 暗漏维修事件表 where 事件编号 = '{0}'", eventCode), out errMsg));
                    if (!string.IsNullOrWhiteSpace(address))
                    {
                        // ppAddress writes straight into this method's out parameters, so its
                        // "1005"/"1006" codes and messages reach the caller unchanged.
                        if (!ppAddress(eventCode, address, "暗漏维修事件表", out errMsg, out statusCode))
                        {
                            return false;
                        }
                    }
                }
            
            return true;
        }

        /// <summary>
        /// Finds other leak events and pipe-repair events whose address contains this address or is
        /// contained in it, and writes their numbers as a note into 地址匹配 of the given table. Rows
        /// marked 无效, rows with an empty address and deleted pipe-repair rows are skipped. The
        /// event itself is excluded only from the half of the query that covers its own table.
        /// </summary>
        public bool ppAddress(string eventCode, string address, string table, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            // Single quotes are doubled once, before either query is built, so the address can sit
            // inside SQL string literals in both directions of the LIKE.
            address = EscapeSql(address);
            // The match works both ways: a stored address containing the new one, or the new
            // address containing a stored one. For example, new "A Rd 12" matches stored "A Rd"
            // and stored "A Rd 12 Bldg 3". UNION also removes duplicate event numbers across the
            // two tables.
            string sqlap = "select 事件编号 from 暗漏维修事件表 where 事件状态<>'无效' and 漏水地址<>'' and 事件编号 <> '" + eventCode + "' and (漏水地址 like '%" + address + "%' or '" + address + "' like '%'+漏水地址+'%')" +
                                        @"union 
                                    select 事件编号 from 管道维修事件表 where 事件状态<>'无效' and 漏水地址<>'' and (是否删除<>1 or 是否删除 is null) and (漏水地址 like '%" + address + "%' or '" + address + "' like '%' + 漏水地址 + '%')";
            // For the pipe-repair table the self-exclusion moves to the second half of the UNION.
            // Any other table name keeps the leak-table form.
            if (table == "管道维修事件表")
            {
                sqlap = "select 事件编号 from 暗漏维修事件表 where 事件状态<>'无效' and 漏水地址<>'' and (漏水地址 like '%" + address + "%' or '" + address + "' like '%'+漏水地址+'%')" +
                                    @"union 
                                    select 事件编号 from 管道维修事件表 where 事件状态<>'无效' and (是否删除<>1 or 是否删除 is null) and 漏水地址<>'' and 事件编号 <> '" + eventCode + "' and (漏水地址 like '%" + address + "%' or '" + address + "' like '%' + 漏水地址 + '%')";
            }
            DataTable dtap = DataBaseHelper.ExecuteDataTable(sqlap, out errMsg);
            // A query error or a null table stops with status "1006", and nothing is written.
            if (errMsg != "" || dtap == null)
            {
                errMsg = eventCode + ":查询漏水地址失败!" + errMsg;
                statusCode = "1006";
                return false;
            }
            List<string> li = new List<string>();
            foreach (DataRow item in dtap.Rows)
            {
                li.Add(DBTool.ToString(item["事件编号"]));
            }
            string result = "";
            // Event numbers are joined with "、". Example: matches E1 and E2 give "E1、E2", which is
            // wrapped in the note sentence below.
            result = string.Join("、", li.ToArray());
            // With no matches nothing is written and the method returns true, so an earlier 地址匹配
            // value on the row stays as it was.
            if (result != "")
            {
                result = "此单和单号为" + result + "的单子可能是同一个地方的单子";
                // The table name is put straight into the UPDATE, so callers pass one of the two
                // repair event tables. A negative count or error text gives status "1005".
                int ret = DataBaseHelper.ExecuteNonQuery(string.Format("update {0} set 地址匹配='{1}' where 事件编号 = '{2}'", table, result, eventCode), out errMsg);
                if (errMsg != "" || ret < 0)
                {
                    errMsg = eventCode + "同步漏水匹配地址失败!" + errMsg;
                    statusCode = "1005";
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Runs after a case is sent back. For the pipe-repair flow at 签证审核 it restarts the fill-in
        /// time limit. For the facility flow at 签证 it clears the signing time. errMsg stays local
        /// because the method returns nothing.
        /// </summary>
        public override void AfterHandback(CaseManage.CaseInfo param)
        {
            // strNow, taken on entry, becomes the new start time. dtNow is read again later to
            // compute the end time.
            DateTime dtNow = DateTime.Now;
            string strNow = dtNow.ToString("yyyy-MM-dd HH:mm:ss");
            string errMsg = "";
            string sql = "";

            //待签证审核节点退回到前置节点
            if (param.FlowName == "管道维修流程" && param.NodeName == "签证审核")
            {
                // Joins the time-limit records with their rule configuration to get, for this
                // case, the record ID and the default hours of the rule named 填单时限 in this flow.
                sql = string.Format(@"select t1.* ,t2.默认时限 from dbo.工单时限记录表 t1 
                                          left join dbo.工单时限规则配置表 t2 on t2.ID=t1.规则ID
                                          where t2.流程名称='{0}' and t2.规则名称='填单时限' and t1.工单编号='{1}'", param.FlowName, param.CaseNo);
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
                // Only a null table stops here. errMsg has not been written since it was
                // initialised, so the error text check can only see the empty string.
                if (dt == null || errMsg != "")
                {
                    errMsg = "EX1004：获取工程信息列表失败，可能需要更新数据库，请联系DBA";
                    return;
                }
                dtNow = DateTime.Now;
                // The new expected finish is the current time plus the rule's default hours.
                // Example: 默认时限 = 24 gives an end exactly one day after now.
                dtNow = dtNow.AddHours(Convert.ToInt32(dt.Rows[0]["默认时限"]));
                string strEnd = dtNow.ToString("yyyy-MM-dd HH:mm:ss");
                // The placeholders are out of order: {0} is the start, {2} the expected finish,
                // and {1} the record ID used in the WHERE clause.
                sql = string.Format("update 工单时限记录表 set 开始时间='{0}',预计完成时间='{2}' where ID='{1}'", strNow, dt.Rows[0]["ID"].ToString(), strEnd);
                DatabaseHelper.Instance.ExecuteNonQuery(sql);
            }

            if (param.FlowName == "附属设施处理流程" && param.NodeName== "签证")
            {
                // Sets 签证时间 of the facility work order back to null for this case.
                sql = string.Format("update 附属设施工单表 set 签证时间=null where 工单编号='{0}'", param.CaseNo);
                if (DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg) < 0 || errMsg != "")
                {
                    errMsg = "更新附属设施工单表中签证时间失败：" + errMsg;
                    return;
                }
            }
        }

        /// <summary>
        /// Blocks creation in two cases: a leak-repair case for an event that already has an
        /// unfinished case, and a material issue or return case whose 局改工单编号 field is blank.
        /// </summary>
        public override bool BeforeCreate(CaseManage.FlowInfoPostParam param, out string errMsg)
        {
            errMsg = "";

            string sEvnCode = param.caseInfo.EventCode; // 事件编码
            if (param.caseInfo.FlowName == "暗漏维修流程")
            {
                string errMsgCount;
                // Only status rows with 是否结束=0 count, so an event whose earlier cases all finished
                // can be raised again. Errors reported in errMsgCount are not examined.
                string sqlCount = "select * from 工单流程状态表  where 事件编号 = '" + EscapeSql(sEvnCode) + "' and 是否结束=0";
                if (DatabaseHelper.Instance.GetRecordCount(sqlCount, out errMsgCount) > 0)
                {
                    errMsg = "该事件已经上报过，请勿重复提交！";
                    return false;
                }
            }
            if (param.caseInfo.FlowName == "局部改造领料流程" || param.caseInfo.FlowName == "局部改造退料流程")
            {
                // Only an entry named 局改工单编号 with a blank value blocks. If the entry is missing
                // from the metadata altogether, the check passes.
                foreach (var item in param.flowNodeMeta.Values)
                {
                    if (item.FieldName == "局改工单编号" && string.IsNullOrWhiteSpace(item.FieldValue))
                    {
                        errMsg = "局改工单编号不能为空，请返回选择对应的工程";
                        return false;
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Runs after a case is created. For each known flow/node pair it copies event-table fields
        /// into that flow's work-order table and, for two flows, generates numbers. Failures only
        /// set the local errMsg and return early; nothing reaches the caller.
        /// </summary>
        public override void AfterCreate(CaseManage.FlowInfoPostParam param)
        {
            string errMsg = "";
            string statuseCode = "0000";
            string sql = "";
            //事件发起后
            if (param.caseInfo.FlowName == "管道维修流程" && param.caseInfo.NodeName == "事件上报")
            {
                // MERGE keyed on 工单编号 updates the existing work-order row or inserts one, so
                // repeated calls keep one row per case. A count below 1, which happens when the
                // event table has no row for the case, is treated as failure.
                sql = string.Format(@"merge into dbo.管道维修工单表 t
                        using (select 工单编号,漏水地址,热线工单号,派工时间,故障类别 from dbo.管道维修事件表 where 工单编号 = '{0}') s on s.工单编号 = t.工单编号
                        when matched then
                            update set t.漏水地址=s.漏水地址,t.热线工单号=s.热线工单号,t.派工时间=s.派工时间,t.故障类别=s.故障类别
                        when not matched then
                            insert (工单编号,漏水地址,热线工单号,派工时间,故障类别) values (s.工单编号,s.漏水地址,s.热线工单号,s.派工时间,s.故障类别);", param.caseInfo.CaseNo);
                if (DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg) < 1 || errMsg != "")
                {
                    errMsg = "管道维修信息同步失败";
                    return;
                }
                // Reads the event number and address back from the pipe-repair event table so that
                // address matching can run. ppAddress's result and status are not examined.
                DataRow dr = DataBaseHelper.ExecuteDataTable("select 事件编号, 漏水地址 from dbo.管道维修事件表 where 工单编号 = '" + param.caseInfo.CaseNo + "'", out errMsg).Rows[0];
                if (!string.IsNullOrWhiteSpace(dr["漏水地址"].ToString()))
                {
                    // Passing the pipe-repair table name makes ppAddress exclude this event from
                    // the pipe-repair half of its query.
                    ppAddress(dr["事件编号"].ToString(), dr["漏水地址"].ToString(), "管道维修事件表", out errMsg, out statuseCode);
                }
            }
            else if ((param.caseInfo.FlowName == "闸门操作流程" && param.caseInfo.NodeName == "事件上报") || (param.caseInfo.FlowName == "闸门操作其他" && param.caseInfo.NodeName == "事件发起"))
            {
                // The gate-operation flow at 事件上报 and the gate-other flow at 事件发起 share this copy
                // of the gate event fields into the gate work-order table.
                sql = string.Format(@"merge into dbo.闸门操作工单表 t
                        using (select 工单编号,故障类别,回复人员,回复时间,接单人,联系电话,派工时间,情况说明,信息来源,处结时限,反映地址,负责人 from dbo.闸门操作事件表 where 工单编号 = '{0}') s on s.工单编号 = t.工单编号
                        when matched then
                            update set t.故障类别=s.故障类别,t.回复人员=s.回复人员,t.回复时间=s.回复时间,t.接单人=s.接单人,t.联系电话=s.联系电话,t.派工时间=s.派工时间,t.情况说明=s.情况说明,t.信息来源=s.信息来源,t.处结时限=s.处结时限,t.反映地址=s.反映地址,t.负责人=s.负责人
                        when not matched then
                            insert (工单编号,故障类别,回复人员,回复时间,接单人,联系电话,派工时间,情况说明,信息来源,处结时限,反映地址,负责人) values (s.工单编号,s.故障类别,s.回复人员,s.回复时间,s.接单人,s.联系电话,s.派工时间,s.情况说明,s.信息来源,s.处结时限,s.反映地址,s.负责人);", param.caseInfo.CaseNo);
                if (DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg) < 1 || errMsg != "")
                {
                    errMsg = "闸门操作信息同步失败";
                    return;
                }
            }
            else if (param.caseInfo.FlowName == "管网改造流程" && param.caseInfo.NodeName == "提出改造申请")
            {
                // 从元数据中取出相对应的工程设计图名称
                CaseManage.TableValue spItem = param.flowNodeMeta.Values.Find(item => item.FieldName == "设计图");
                // A missing 设计图 entry becomes an empty string. The value is escaped because it is
                // placed inside a quoted literal.
                string spFile = (spItem != null ? EscapeSql(spItem.FieldValue) : "");

                // When the row already exists, the matched branch only sets 工单编号 to itself, which
                // still counts as one affected row. 设计图 is therefore written only when the row is
                // inserted.
                sql = string.Format(@"merge into dbo.局部管网改造工单表 t
                        using (select 工单编号 from dbo.局部管网改造事件表 where 工单编号 = '{0}') s on s.工单编号 = t.工单编号
                        when matched then
                            update set t.工单编号=s.工单编号
                        when not matched then
                            insert (工单编号,设计图) values (s.工单编号,'{1}');", param.caseInfo.CaseNo, spFile);
                if (DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg) < 1 || errMsg != "")
                {
                    errMsg = "管网改造流程同步失败";
                    return;
                }

                string bh = "";
                DateTime dt1 = DateTime.Now;
                // dt1 and dt2 form today's window [today 00:00, tomorrow 00:00) as yyyy-MM-dd
                // strings, and both counts below use it against 上报时间.
                DateTime dt2 = dt1.AddDays(1);
                sql = string.Format(@" select count(*)No from 局部管网改造事件表 
                                       where 1=1  and 上报时间 >='{0}' and 上报时间 <'{1}'", dt1.ToString("yyyy-MM-dd"), dt2.ToString("yyyy-MM-dd"));
                DataTable dtbh = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                // The audit number is "sj" + yyyyMMdd + today's count of renovation events, with
                // at least two digits. Example: 5 events give "05". The format is only a minimum
                // width, so 100 or more gives three digits.
                bh = String.Format("{0:00}", DBTool.ToInt(dtbh.Rows[0][0]));
                string bhsj = "sj" + DateTime.Now.ToString("yyyyMMdd") + bh;
                string sjsj = "";
                string gylx = "";
                //审计编号
                for (int i = 0; i < param.flowNodeMeta.Values.Count; i++)
                {
                    // The first 改管原因 entry found is mapped to a two-letter code, and the loop
                    // breaks after it. An unlisted reason leaves the code empty.
                    if (param.flowNodeMeta.Values[i].FieldName.Equals("改管原因"))
                    {
                        sjsj = param.flowNodeMeta.Values[i].FieldValue;
                        switch (sjsj)
                        {
                            case "测压点":
                                gylx = "cy";
                                break;
                            case "漏水频繁":
                                gylx = "lp";
                                break;
                            case "水压低":
                                gylx = "sy";
                                break;
                            case "管道占压":
                                gylx = "zy";
                                break;
                            case "道路整治":
                                gylx = "lz";
                                break;
                            case "河道整治":
                                gylx = "hz";
                                break;
                            case "户表外管线":
                                gylx = "hb";
                                break;
                            case "新旧管剥离":
                                gylx = "bl";
                                break;
                            case "区域考核":
                                gylx = "kh";
                                break;
                            case "拆迁改管":
                                gylx = "cq";
                                break;
                            case "拆迁加阀门":
                                gylx = "jf";
                                break;
                            case "管道迁移":
                                gylx = "qy";
                                break;
                            case "管道保温":
                                gylx = "bw";
                                break;
                            case "管道废除":
                                gylx = "fc";
                                break;
                            case "监护工地":
                                gylx = "jh";
                                break;
                            case "其他":
                                gylx = "qt";
                                break;
                            default:
                                break;
                        }
                        break;
                    }
                }
                //工程编号
                sql = string.Format(@" select count(*)No from 局部管网改造事件表 
                                       where 1=1 and 改管原因 ='{0}' and 上报时间 >='{1}' and 上报时间 <'{2}'", EscapeSql(sjsj), dt1.ToString("yyyy-MM-dd"), dt2.ToString("yyyy-MM-dd"));
                // The project number uses today's count of events with the same reason, padded to
                // three digits. Example: reason 漏水频繁 with 12 such events gives "J-lp" + yyyyMMdd +
                // "012". An unlisted reason gives "J-" + yyyyMMdd + count.
                dtbh = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                bh = String.Format("{0:000}", DBTool.ToInt(dtbh.Rows[0][0]));
                string gcbh = "J-" + gylx + DateTime.Now.ToString("yyyyMMdd") + bh;
                // Both numbers are written in one update. A count below 1 means the work-order row
                // written by the MERGE above was not found.
                sql = string.Format(@"update 局部管网改造工单表 set 审计编号 =  '{0}',工程编号='{1}' where 1=1 and 工单编号 = '{2}'", bhsj, gcbh, param.caseInfo.CaseNo);
                if (DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg) < 1 || errMsg != "")
                {
                    errMsg = "生成编号失败";
                    return;
                }
            }
            else if (param.caseInfo.FlowName == "暗漏维修流程" && param.caseInfo.NodeName == "事件审核")
            {
                //发起流程后流程信息保存到工单表
                sql = @"select 工单编号,单位,检漏单位 ,漏水地址,漏水区域,报漏形式,定点编号,定点图,故障类别  
                                     from 暗漏维修事件表 t join 工单流程状态表 t1 on t.事件编号 =t1.事件编号
                                     where t1.事件编号='" + param.caseInfo.EventCode + @"' and t1.工单编号 = '" + param.caseInfo.CaseNo + "'";
                // Copies the leak event's fields onto its work order. The join through the status
                // table limits the source to the row for both this event code and this case
                // number.
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
                if (dt == null)
                {
                    // A null table ends silently with nothing copied.
                    return;
                }
                DataRow dr = dt.Rows[0];
                // Values go in as built literals after DBTool.ToString and are not passed through
                // EscapeSql.
                sql = "update 暗漏维修工单表 set 单位='" + DBTool.ToString(dr["单位"]) + @"',检漏单位= '" + DBTool.ToString(dr["检漏单位"]) + @"',
                                                漏水地址='" + DBTool.ToString(dr["漏水地址"]) + @"',漏水区域= '" + DBTool.ToString(dr["漏水区域"]) + @"',
                                                报漏形式='" + DBTool.ToString(dr["报漏形式"]) + @"',定点编号='" + DBTool.ToString(dr["定点编号"]) + @"',
                                                定点图='" + DBTool.ToString(dr["定点图"]) + @"',故障类别='" + DBTool.ToString(dr["故障类别"]) + @"'
                                                where 工单编号 = '" + param.caseInfo.CaseNo + "'";
                if (DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg) < 1 || errMsg != "")
                {
                    errMsg = "暗漏维修信息同步失败" + errMsg;
                    return;
                }
            }
            else if (param.caseInfo.FlowName == "工程预算流程" && param.caseInfo.NodeName == "添加工程预算书")
            {
                // The budget flow copies the audit number and the construction unit into the
                // budget work order with the same MERGE pattern.
                sql = string.Format(@"merge into dbo.附属设施施工预算工单表 t
                        using (select 工单编号,审计编号,建设单位 from dbo.附属设施施工预算事件表 where 工单编号 = '{0}') s on s.工单编号 = t.工单编号
                        when matched then
                            update set t.审计编号=s.审计编号,t.建设单位=s.建设单位 
                        when not matched then
                            insert (工单编号,审计编号,建设单位) values (s.工单编号,s.审计编号,s.建设单位);", param.caseInfo.CaseNo);
                if (DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg) < 1 || errMsg != "")
                {
                    errMsg = "工程预算流程信息同步失败";
                    return;
                }
            }
            else if (param.caseInfo.FlowName == "附属设施处理流程" && param.caseInfo.NodeName == "派单")
            {
                // Reads the whole event row from the main event table that the case names, to get
                // its GIS layer and GIS code.
                DataRow rowEvent = DataBaseHelper
                    .ExecuteDataTable(
                        "select * from " + param.caseInfo.EventMainTable + " where 事件编号 = '" + param.caseInfo.EventCode +
                        "'").Rows[0];
                string gisLayer = DBTool.ToString(rowEvent["GIS图层"]);

                if (!string.IsNullOrWhiteSpace(gisLayer))
                {
                    // Only these six layers are edited: the map feature with the event's GIS code
                    // gets 设备状态 "故障". AfterFinish sets the same field back to "正常" at 签证.
                    if (gisLayer == "市政消防栓" || gisLayer == "减压阀" || gisLayer == "排气阀" ||
                        gisLayer == "排泥阀" || gisLayer == "泄水阀" || gisLayer == "阀门")
                    {
                        string gisCode = DBTool.ToString(rowEvent["GIS编号"]);
                        string mapServer = System.Configuration.ConfigurationManager.AppSettings["MapServerName"];
                        // The layer ID is looked up by layer name in the map service named by the
                        // MapServerName app setting.
                        string layerID = Convert.ToString(((DataSource)GISServerK9ClientUtils.GetMapServiceInfoByName(mapServer)).GetLayerDetails(gisLayer).id);
                        new Peldavia.MapGISCitySvr.Edit.EditREST().Edit2(mapServer, layerID, gisCode
                            , false, false, "", "", 1
                            , "设备状态", "故障", "", "", 1, "");
                    }
                }

                // Both branches fill 故障地址 from the event's 设施故障地址, so the work order holds that
                // address in two columns.
                sql = string.Format(@"merge into dbo.附属设施工单表 t
                        using (select 工单编号,原始工单号,设施故障地址,设施编号,设施类别,维护内容,派工至,派工时间,处结时限,联系人,联系电话,信息来源,GIS编号 from dbo.附属设施事件表 where 工单编号 = '{0}') s on s.工单编号 = t.工单编号
                        when matched then
                            update set t.故障地址=s.设施故障地址,t.原始工单号=s.原始工单号,t.设施故障地址=s.设施故障地址,t.设施编号=s.设施编号,t.设施类别=s.设施类别,t.维护内容=s.维护内容,t.派工至=s.派工至,t.派工时间=s.派工时间,t.处结时限=s.处结时限,t.联系人=s.联系人,t.联系电话=s.联系电话,t.信息来源=s.信息来源,t.GIS编号=s.GIS编号
                        when not matched then
                            insert (工单编号,原始工单号,故障地址,设施故障地址,设施编号,设施类别,维护内容,派工至,派工时间,处结时限,联系人,联系电话,信息来源,GIS编号) values (s.工单编号,s.原始工单号,s.设施故障地址,s.设施故障地址,s.设施编号,s.设施类别,s.维护内容,s.派工至,s.派工时间,s.处结时限,s.联系人,s.联系电话,s.信息来源,s.GIS编号);", param.caseInfo.CaseNo);
                if (DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg) < 1 || errMsg != "")
                {
                    errMsg = "附属设施处理流程同步失败";
                    return;
                }
                string bh = "";
                DateTime dt1 = DateTime.Now;
                DateTime dt2 = dt1.AddDays(1);
                string sjsj = "";
                string bjsj = "";
                //设施类别
                for (int i = 0; i < param.flowNodeMeta.Values.Count; i++)
                {
                    // The first 设施类别 entry picks the dispatch prefix (XW, JZ or ZHW). Other
                    // categories leave the prefix empty.
                    if (param.flowNodeMeta.Values[i].FieldName.Equals("设施类别"))
                    {
                        sjsj = param.flowNodeMeta.Values[i].FieldValue;
                        switch (sjsj)
                        {
                            case "消防栓":
                                bjsj = "XW";
                                break;
                            case "井室":
                                bjsj = "JZ";
                                break;
                            case "阀门":
                                bjsj = "ZHW";
                                break;
                            default:
                                break;
                        }
                        break;
                    }
                }
                sql = string.Format(@" select count(*)No from 附属设施事件表 
                                       where 1=1 and 设施类别 ='{0}' and 上报时间 >='{1}' and 上报时间 <'{2}'", EscapeSql(sjsj), dt1.ToString("yyyy-MM-dd"), dt2.ToString("yyyy-MM-dd"));
                DataTable dtbh = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                // The dispatch number is the prefix + yyyyMMdd + today's count of facility events
                // in that category, padded to three digits. Example: 消防栓 with 3 events today gives
                // "XW" + yyyyMMdd + "003".
                bh = String.Format("{0:000}", DBTool.ToInt(dtbh.Rows[0][0]));
                string bjbh = bjsj + DateTime.Now.ToString("yyyyMMdd") + bh;
                sql = string.Format("update 附属设施工单表 set 派单编号 =  '{0}'where 1=1 and 工单编号 = '{1}'", bjbh, param.caseInfo.CaseNo);
                if (DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg) < 1 || errMsg != "")
                {
                    errMsg = "生成派单编号失败";
                    return;
                }
            }
        }
        /// <summary>
        /// 处理事件后，当环节处理完毕
        /// </summary>
        /// <param name="param"></param>
        public override void AfterHandover(CaseManage.FlowInfoPostParam param)
        {
            // Runs after a handover. It sets the work order's 处理站点, plus a few other fields for
            // renovation, and for the facility reply node it pushes the reply fields to the
            // inspection database. Each branch exits silently when a lookup table is null.
            string sql = "";
            string errMsg = "";
            //将组名称赋给工单
            if ((param.caseInfo.FlowName == "暗漏维修流程" && param.caseInfo.NodeName == "派单") || (param.caseInfo.FlowName == "闸门操作流程" && param.caseInfo.NodeName == "填单"))
            {
                // Looks up the groups of type '1' that the handing-over user belongs to. The first
                // row's 名称 becomes the station.
                sql = string.Format(@"select t1.名称 from dbo.FLOW_GROUPS t1
                                          left join dbo.FLOW_USER_ROLE t2 on t2.机构ID=t1.机构ID
                                          left join dbo.FLOW_USERS t3 on t3.用户ID=t2.用户ID
                                          where t1.类型='1' and t3.用户ID='{0}'", param.caseInfo.UserID);
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
                if (dt == null)
                {
                    return;
                }
                // The table to update comes from the node configuration for this flow and node, so
                // one UPDATE serves both flows in this branch.
                sql = string.Format(@"select 表名 from 工单流程节点配置表 where 流程名称='{0}' and 节点名称='{1}' ", param.caseInfo.FlowName, param.caseInfo.NodeName);
                DataTable dtb = DatabaseHelper.Instance.ExecuteDataTable(sql);
                if (dtb == null)
                {
                    return;
                }
                sql = string.Format("update {0} set 处理站点='{1}' where 工单编号='{2}'", dtb.Rows[0]["表名"].ToString(), dt.Rows[0]["名称"].ToString(), param.caseInfo.CaseNo);
                if (DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg) < 1 || errMsg != "")
                {
                    errMsg = "处理站点更新失败";
                    return;
                }
            }
            else if (param.caseInfo.FlowName == "管道维修流程" && param.caseInfo.NodeName == "工单填写")
            {
                sql = string.Format(@"select 表名 from 工单流程节点配置表 where 流程名称='{0}' and 节点名称='{1}' ", param.caseInfo.FlowName, param.caseInfo.NodeName);
                DataTable dtb = DatabaseHelper.Instance.ExecuteDataTable(sql);
                if (dtb == null)
                {
                    return;
                }

                // For pipe repair, 处理站点 is copied from the same work order's 漏水区域.
                sql = string.Format("select 漏水区域 from {0} where 工单编号='{1}'", dtb.Rows[0]["表名"].ToString(), param.caseInfo.CaseNo);
                DataTable dtbs = DatabaseHelper.Instance.ExecuteDataTable(sql);
                if (dtbs == null)
                {
                    return;
                }


                sql = string.Format("update {0} set 处理站点='{1}' where 工单编号='{2}'", dtb.Rows[0]["表名"].ToString(), dtbs.Rows[0]["漏水区域"].ToString(), param.caseInfo.CaseNo);
                if (DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg) < 1 || errMsg != "")
                {
                    errMsg = "处理站点更新失败";
                    return;
                }
            }
            else if (param.caseInfo.FlowName == "附属设施处理流程")
            {
                if (param.caseInfo.NodeName == "接单")
                {
                    // At 接单, the station is the reporter's department, reached through event →
                    // status → work order.
                    sql = string.Format(@"select t1.上报人部门  from 附属设施事件表 t1 left join 工单流程状态表 t2 on t2.事件编号=t1.事件编号 
                                    left join 附属设施工单表 t3 on t3.工单编号=t2.工单编号  
                                    where t3.工单编号='{0}'", param.caseInfo.CaseNo);
                    DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
                    if (dt == null)
                    {
                        return;
                    }
                    sql = string.Format("update 附属设施工单表 set 处理站点='{0}' where 工单编号='{1}'", dt.Rows[0]["上报人部门"].ToString(), param.caseInfo.CaseNo);
                    if (DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg) < 1 || errMsg != "")
                    {
                        errMsg = "附属设施信息同步失败";
                        return;
                    }
                }
                else if (param.caseInfo.NodeName == "回复")
                {
                    // The reply fields are collected from the metadata with quotes escaped. Any
                    // field that is absent stays "" and overwrites its column with an empty
                    // string.
                    string pipeConn = ConnectionStringManager.GetConnString("DB_JNWater");
                    string strhfr = "", strhfsj = "", strclgg = "", strpsdw = "", strxczrr = "", strhfrlxdh = "";
                    foreach (TableValue item in param.flowNodeMeta.Values)
                    {
                        string strFdName = item.FieldName;
                        string strFdVal = EscapeSql(item.FieldValue);
                        switch (strFdName)
                        {
                            case "回复人":
                                strhfr = strFdVal;
                                break;
                            case "回复时间":
                                strhfsj = strFdVal;
                                break;
                            case "处理结果":
                                strclgg = strFdVal;
                                break;
                            case "配属队伍":
                                strpsdw = strFdVal;
                                break;
                            case "现场负责人":
                                strxczrr = strFdVal;
                                break;
                            case "回复人联系电话":
                                strhfrlxdh = strFdVal;
                                break;
                            default:
                                break;
                        }
                    }
                    // The update goes to the "DB_JNWater" database, keyed on 附属设施工单编号. If no
                    // record there is linked to this case, the count is below 1 and the step
                    // reports failure.
                    if (DataBaseHelper.ExecuteNonQuery("update 普查问题上报事件表 set 回复人='" + strhfr + "',回复时间='"
                        + strhfsj + "',处理结果='" + strclgg + "',配属队伍='" + strpsdw + "',现场负责人='" + strxczrr + "',回复人联系电话='" + strhfrlxdh
                        + "' where 附属设施工单编号='" + param.caseInfo.CaseNo + "'", pipeConn, out errMsg) < 1 || errMsg != "")
                    {
                        errMsg = "将信息同步到巡检系统失败";
                        return;
                    }
                }
            }
            else if (param.caseInfo.FlowName == "闸门操作其他" && param.caseInfo.NodeName == "事件审核")
            {
                // The gate-other flow at 事件审核 takes its station from the reporter's department,
                // joined the same way as the facility flow.
                sql = string.Format(@"select t1.上报人部门  from 闸门操作事件表 t1 left join 工单流程状态表 t2 on t2.事件编号=t1.事件编号 
                                    left join 闸门操作工单表 t3 on t3.工单编号=t2.工单编号  
                                    where t3.工单编号='{0}'", param.caseInfo.CaseNo);
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
                if (dt == null)
                {
                    return;
                }
                sql = string.Format("update 闸门操作工单表 set 处理站点='{0}' where 工单编号='{1}'", dt.Rows[0]["上报人部门"].ToString(), param.caseInfo.CaseNo);
                if (DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg) < 1 || errMsg != "")
                {
                    errMsg = "闸门操作信息同步失败";
                    return;
                }
            }
            else if (param.caseInfo.FlowName == "管网改造流程" && param.caseInfo.NodeName == "所长审核")
            {
                // The renovation flow at 所长审核 copies the department, address, report time and
                // project name. 上报时间 goes through ToString, so its text follows the server's
                // current culture.
                sql = string.Format(@"select t1.上报人部门,t1.工程地址,t1.上报时间,t1.工程名称  from 局部管网改造事件表 t1 left join 工单流程状态表 t2 on t2.事件编号=t1.事件编号 
                                    left join 局部管网改造工单表 t3 on t3.工单编号=t2.工单编号  
                                    where t3.工单编号='{0}'", param.caseInfo.CaseNo);
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
                if (dt == null)
                {
                    return;
                }
                sql = string.Format("update 局部管网改造工单表 set 处理站点='{0}',工程地址='{1}',日期='{2}',工程名称='{3}' where 工单编号='{4}'",
                    dt.Rows[0]["上报人部门"].ToString(), dt.Rows[0]["工程地址"].ToString(), dt.Rows[0]["上报时间"].ToString()
                    , dt.Rows[0]["工程名称"].ToString(),param.caseInfo.CaseNo);
                if (DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg) < 1 || errMsg != "")
                {
                    errMsg = " 局部管网信息同步失败";
                    return;
                }
            }
        }
        /// <summary>
        /// Validation before a handover. Each flow/node pair checks that required data exists and
        /// returns false with a user-facing message to keep the case at its node.
        /// </summary>
        public override bool BeforeHandover(CaseManage.FlowInfoPostParam param, out string errMsg)
        {
            errMsg = "";
            string sEvnCode = param.caseInfo.EventCode; // 事件编码
            string sql = "";
            if (param.caseInfo.FlowName == "暗漏维修流程" && param.caseInfo.NodeName == "事件审核")
            {
                // Uses the event code to look for status rows. A positive result from the helper
                // means a case already exists and blocks the handover.
                string sqlCount = "select * from 工单流程状态表  where 事件编号 = '" + sEvnCode + "'";
                if (DatabaseHelper.Instance.ExecuteNonQuery(sqlCount) > 0)
                {
                    errMsg = "该事件已经发起流程，请勿重复发起";
                    return false;
                }
            }
            //暗漏维修流程的审核节点移交时，需要校验GIS图层与GIS编号字段
            if (param.caseInfo.FlowName == "暗漏维修流程" && param.caseInfo.NodeName == "审核")
            {
                // The work order must exist before the GIS fields can be checked.
                sql = string.Format("select * from 暗漏维修工单表 where 工单编号 = '{0}'", param.caseInfo.CaseNo);
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
                if (dt == null || dt.Rows.Count < 1)
                {
                    errMsg = "暗漏维修工单信息不存在";
                    return false;
                }
                //提取漏水管段地图上有无的填单信息
                string flag = "";
                // The loop does not break, so if 漏水管段地图有无 appears more than once, the last entry
                // wins.
                for (int i = 0; i < param.flowNodeMeta.Values.Count; i++)
                {
                    if (param.flowNodeMeta.Values[i].FieldName == "漏水管段地图有无")
                    {
                        flag = param.flowNodeMeta.Values[i].FieldValue;
                    }
                }
                // Unless the answer says the pipe section is not on the map, both GIS layer and
                // GIS code must be filled on the work order.
                if (!flag.Contains("地图上无漏水管段"))
                {
                    if (string.IsNullOrWhiteSpace(DBTool.ToString(dt.Rows[0]["GIS图层"])) || string.IsNullOrWhiteSpace(DBTool.ToString(dt.Rows[0]["GIS编号"])))
                    {
                        errMsg = "暗漏维修工单信息，缺少GIS图层与GIS编号信息，无法审核";
                        return false;
                    }
                }
            }
            //管道维修工单填写节点移交，校验照片是否上传
            if (param.caseInfo.FlowName == "管道维修流程" && param.caseInfo.NodeName == "工单填写")
            {
                // The work order must exist before the photo rule can be checked.
                sql = string.Format("select 维修类别,处理结果,维修前照片,维修后照片 from 管道维修工单表 where 工单编号 = '{0}'", param.caseInfo.CaseNo);
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
                if (dt == null || dt.Rows.Count <1)
                {
                    errMsg = "管道维修流程的工单不存在！";
                    return false;
                }
                // Before and after photos are required only when 维修类别 or 处理结果 equals "明漏". Other
                // repair types pass without photos.
                if ((dt.Rows[0]["维修类别"].ToString().Equals("明漏") || dt.Rows[0]["处理结果"].ToString().Equals("明漏")) && (string.IsNullOrWhiteSpace(DBTool.ToString(dt.Rows[0]["维修前照片"])) || 
                    string.IsNullOrWhiteSpace(DBTool.ToString(dt.Rows[0]["维修后照片"]))))
                {
                    errMsg = "该工作单的维修前照片与维修后照片为必填项，请上传照片保存后再移交";
                    return false;
                }
            }
            else if (param.caseInfo.FlowName == "管道维修流程" && param.caseInfo.NodeName == "签证审核")
            {
                //GIS图层下拉框填单时必须选择管段这一条
                foreach(TableValue item in param.flowNodeMeta.Values)
                {
                    // A blank layer passes. Any non-blank value other than "管段" is rejected.
                    if (item.FieldName == "GIS图层" && !string.IsNullOrWhiteSpace(item.FieldValue) && item.FieldValue != "管段")
                    {
                        errMsg = "GIS图层选择错误，请重新选择！";
                        return false;
                    }
                }
            }
            else if (param.caseInfo.FlowName == "管网改造流程")
            {
                // 竣工图审核 requires a non-empty, non-null design drawing on the renovation work
                // order.
                if (param.caseInfo.NodeName == "竣工图审核")
                {
                    sql = string.Format("select count(设计图) from 局部管网改造工单表 where 工单编号='{0}' and 设计图!='' and 设计图 is not null",param.caseInfo.CaseNo);
                    if (DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sql)) < 1)
                    {
                        errMsg = "当前处于竣工图审核节点，设计图不能为空，请上传设计图！";
                        return false;
                    }
                    sql = "select 工单编号 from 局部改造领料工单表 where 局改工单编号 = '" + param.caseInfo.CaseNo + "' order by 申请时间 desc";
                    // The material-order lookup blocks the handover only when it reports an error
                    // text. The rows it returns are not examined.
                    DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                    if (errMsg != "")
                    {
                        return false;
                    }
                }
                //施工节点需要添加必填项
                sql = string.Format("select * from 局部管网改造工单表 where 工单编号 = '{0}'", param.caseInfo.CaseNo);
                // These checks run at every node of the renovation flow, including 竣工图审核 after its
                // own checks.
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
                // The case's current activity name in FLOWDOINGCASE decides which of the three
                // required forms applies.
                string sqlEvent = string.Format("select 活动名称 from FLOWDOINGCASE where 案件编号 = '{0}'",param.caseInfo.CaseNo);
                DataTable dtEvent = DatabaseHelper.Instance.ExecuteDataTable(sqlEvent);
                if (dt == null || dt.Rows.Count < 1)
                {
                    errMsg = "管网改造工单信息不存在";
                    return false;
                }

                // At 设施科验收填写 the facility acceptance form counts as filled once 管网部设施管理员 is set.
                if (DBTool.ToString(dtEvent.Rows[0]["活动名称"]) == "设施科验收填写" && string.IsNullOrWhiteSpace(DBTool.ToString(dt.Rows[0]["管网部设施管理员"])))
                {
                    errMsg = "请填写管道工程附属设施验收单";
                    return false;
                }

                // At 生技科验收填写 the acceptance report counts as filled once 申请验收时间 is set.
                if (DBTool.ToString(dtEvent.Rows[0]["活动名称"]) == "生技科验收填写" && string.IsNullOrWhiteSpace(DBTool.ToString(dt.Rows[0]["申请验收时间"])))
                {
                    errMsg = "请填写供水管道工程验收报告";
                    return false;
                }
                if (DBTool.ToString(dtEvent.Rows[0]["活动名称"]) == "施工")
                {
                    string sqlGC = string.Format("select * from 局改过程控制记录表 where 工单编号 = '{0}'", param.caseInfo.CaseNo);
                    DataTable dtGC = DatabaseHelper.Instance.ExecuteDataTable(sqlGC);
                    // At 施工 there must be a process-control record, and its first row must have
                    // 现场图片.
                    if (dtGC.Rows.Count <= 0 || string.IsNullOrWhiteSpace(DBTool.ToString(dtGC.Rows[0]["现场图片"])))
                    {
                        errMsg = "请添加过程控制";
                        return false;
                    }
                }
            } 
            else if (param.caseInfo.FlowName == "闸门操作流程" || param.caseInfo.FlowName == "闸门操作其他" || param.caseInfo.FlowName == "闸门操作热线")
            {
                // All three gate flows require at least one operation-content row at 填单.
                if (param.caseInfo.NodeName == "填单")
                {
                    sql = "select count(*) from 闸门操作内容表 where 工单编号 = '" + param.caseInfo.CaseNo + "'";
                    if (DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sql)) <= 0)
                    {
                        errMsg = "请进行阀门操作记录录入！";
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Validation before a case is sent back. At facility 签证 a note must be saved first. At
        /// facility 接单, for cases from the inspection system, it marks the event deleted and
        /// releases the linked inspection record.
        /// </summary>
        public override bool BeforeHandback(CaseManage.CaseInfo param, out string errMsg)
        {
            errMsg = "";
            string sql = "";
            if (param.FlowName == "附属设施处理流程" && param.NodeName == "签证")
            {
                sql = string.Format("select count(*) from 附属设施工单表 where 工单编号='{0}' and (签证说明!='' and 签证说明 is not null)", param.CaseNo);
                int num = 0;
                try
                {
                    // Exceptions from the count are caught into errMsg. Any error gives the same
                    // "fill in the note" message as a zero count.
                    num = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sql, ref errMsg));
                }
                catch(Exception e)
                {
                    errMsg = e.Message;
                }
                if (num < 1 || errMsg != "")
                {
                    errMsg = "请先填写备注保存后再回退!";
                    return false;
                }
            }
            // This applies only when the facility event's 信息来源 is exactly "巡检系统".
            if (param.FlowName == "附属设施处理流程" && param.NodeName == "接单" && 
                DBTool.ToString(DataBaseHelper.ExecuteScalar("select 信息来源 from 附属设施事件表 where 工单编号='" + param.CaseNo + "'"))
                .Equals("巡检系统"))
            {
                //置为删除节点
                sql = string.Format("update 附属设施事件表 set 是否删除=1 where 工单编号='{0}'", param.CaseNo);
                // The deletion flag is set first. If the inspection update below then fails, the
                // event stays flagged as deleted while the inspection record keeps its link.
                if (DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg) < 1 || errMsg != "")
                {
                    errMsg = "请联系管理员回退失败：" + errMsg;
                    LogManager.Logger.Append(DateTime.Now, "AfterHandback", "TordaNia.dll", 1, "普查工单接单节点撤回", "错误：" + errMsg + ";工单编号：" + param.CaseNo, DBTool.GetClientIP());
                    return false;
                }
                //置为可派发节点
                string pipeConn = ConnectionStringManager.GetConnString("DB_JNWater");
                // The note written back is a fixed rollback text, followed by a colon and the
                // handback opinion when one is given.
                string foot = string.IsNullOrEmpty(param.Opinion) ? "二公司回退" : "二公司回退：" + param.Opinion;
                // Puts the inspection record back to 待处理 with the note and a timestamp, and clears
                // 附属设施工单编号, which unlinks it from this case. Zero matching records count as
                // failure.
                if (DataBaseHelper.ExecuteNonQuery("update 普查问题上报事件表 set 事件状态='待处理', " +
                    "更新状态='" + EscapeSql(foot) + "', 更新时间='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "', 附属设施工单编号='' where 附属设施工单编号 = '" + param.CaseNo + "'", pipeConn, out errMsg) < 1
                    || errMsg != "")
                {
                    errMsg = "请联系管理员回退失败：" + errMsg;
                    LogManager.Logger.Append(DateTime.Now, "AfterHandback", "TordaNia.dll", 2, "普查工单接单节点撤回", "错误：" + errMsg + ";附属设施工单编号：" + param.CaseNo, DBTool.GetClientIP());
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Runs when a case finishes. It pushes gate turns and states to GIS, copies finished
        /// facility and gate records into the GDB tables MA116, MA117 and MA118, marks the
        /// inspection record handled and sets the facility map status back to normal. Insert errors
        /// into the GDB are swallowed.
        /// </summary>
        public override void AfterFinish(CaseManage.FlowInfoPostParam param)
        {
            string errMsg = "";
            string gdbConn = "";
            try
            {
                gdbConn = ConnectionStringManager.GDBConnectionString;
            }
            catch { }
            if (string.IsNullOrWhiteSpace(gdbConn))
            {
                return;
            }
            //闸门操作流程审核节点审核后办结，同步阀门操作转数与状态至GIS立管地图上
            if ((param.caseInfo.FlowName == "闸门操作流程" && param.caseInfo.NodeName == "审核") || ((param.caseInfo.FlowName == "闸门操作其他" && param.caseInfo.NodeName == "审核工单")))
            {
                foreach (var item in param.flowNodeMeta.Values)
                {
                    // GIS sync runs only for a metadata entry 审核意见 equal to "通过", and once for
                    // each such entry.
                    if (item.FieldName == "审核意见" && item.FieldValue == "通过")
                    {
                        string sql = "select * from 闸门操作内容表 where 工单编号 = '" + param.caseInfo.CaseNo + "' ";
                        DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                        // A missing table, an error or zero content rows ends the whole method, so
                        // the GDB inserts further down are skipped too.
                        if (dt == null || errMsg != "" || dt.Rows.Count < 1)
                        {
                            errMsg = "获取闸门操作记录失败";
                            return;
                        }
                        foreach (DataRow dr in dt.Rows)
                        {
                            string mapServerName = System.Configuration.ConfigurationManager.AppSettings["MapServerName"].ToString();
                            // Only "全关" maps to "关". Every other gate state is sent as "开".
                            string guan = dr["闸门状态"].ToString().Equals("全关")?"关":"开";
                            string zs = dr["闸门转数"].ToString() + "," + guan;
                            // The value list follows the order of the field list "操作转数,转数,开关状态".
                            // Example: 本次操作转数 3, 闸门转数 10 and 全关 give "3,10,关".
                            string attVal = dr["本次操作转数"].ToString() + "," + zs;
                            // Each content row is matched by its GUID and synced separately. The
                            // row's 是否同步成功 is set to '是' or '否' from the result, and the result is
                            // logged.
                            if (UpdateGisDataFldValEx(mapServerName, "阀门", "操作转数,转数,开关状态", attVal, string.Format("GUID='{0}'", dr["GUID"]), out errMsg))
                            {
                                sql = "update 闸门操作内容表 set 是否同步成功 = '是' where ID = " + Convert.ToInt32(dr["ID"]);
                                LogManager.Logger.Append(DateTime.Now, "AfterMaintenanceFeedback", "TordaNia.dll", 1, "阀门开关状态同步成功", "工单编号" + param.caseInfo.CaseNo + ";阀门GUID" + dr["GUID"].ToString(), DBTool.GetClientIP());
                            }
                            else
                            {
                                sql = "update 闸门操作内容表 set 是否同步成功 = '否' where ID = " + Convert.ToInt32(dr["ID"]);
                                LogManager.Logger.Append(DateTime.Now, "AfterFinish", "TordaNia.dll", 1, "阀门开关状态同步失败", "工单编号" + param.caseInfo.CaseNo + ";阀门GUID" + dr["GUID"].ToString() + ";失败原因："+errMsg, DBTool.GetClientIP());
                            }
                            DatabaseHelper.Instance.ExecuteNonQuery(sql);
                        }
                    }
                }
            }
            else if (param.caseInfo.FlowName == "附属设施处理流程" && param.caseInfo.NodeName == "签证")
            {
                // Joins the facility event to its work order. The event's 备注 is exposed as 工作内容
                // and its GUID as GID for the GDB insert.
                string sqlGDbz = "select t.备注 as 工作内容,t.GUID as GID,t1.* from 附属设施事件表 t left join 附属设施工单表 t1 on t.工单编号 = t1.工单编号 where t.工单编号 = '" + param.caseInfo.CaseNo + "'";
                DataTable dtGDbz = DatabaseHelper.Instance.ExecuteDataTable(sqlGDbz);
                if (dtGDbz.Rows.Count > 0)
                {
                    // Only the first row is used: 阀门 goes to MA116 and 消防栓 to MA117. Other
                    // categories insert nothing.
                    if (DBTool.ToString(dtGDbz.Rows[0]["设施类别"]) == "阀门")
                    {
                        try
                        {
                            sqlGDbz = string.Format(@"insert into MA116(工单编号,派工时间,设施编号,设施类别,设施口径,处理结果,故障原因,工作内容,GUID) 
                                        values('{0}','{1}','{2}','{3}','{4}',
                                               '{5}','{6}','{7}','{8}')", dtGDbz.Rows[0]["工单编号"],
                                       dtGDbz.Rows[0]["派工时间"], dtGDbz.Rows[0]["设施编号"], dtGDbz.Rows[0]["设施类别"], dtGDbz.Rows[0]["设施口径"],
                                       dtGDbz.Rows[0]["处理结果"], dtGDbz.Rows[0]["故障原因"], dtGDbz.Rows[0]["工作内容"], dtGDbz.Rows[0]["GID"]);
                            using (SqlConnection conGDK = new SqlConnection(gdbConn))
                            {
                                conGDK.Open();
                                using (SqlCommand cmdGD = new SqlCommand(sqlGDbz, conGDK))
                                {
                                    cmdGD.ExecuteNonQuery();
                                }
                            }
                        }
                        catch (Exception)
                        {
                            
                        }
                    }
                    if (DBTool.ToString(dtGDbz.Rows[0]["设施类别"]) == "消防栓")
                    {
                        try
                        {
                            sqlGDbz = string.Format(@"insert into MA117(工单编号,派工时间,设施编号,设施类别,设施口径,处理结果,故障原因,工作内容,GUID) 
                                        values('{0}','{1}','{2}','{3}','{4}',
                                               '{5}','{6}','{7}','{8}')", dtGDbz.Rows[0]["工单编号"],
                                       dtGDbz.Rows[0]["派工时间"], dtGDbz.Rows[0]["设施编号"], dtGDbz.Rows[0]["设施类别"], dtGDbz.Rows[0]["设施口径"],
                                       dtGDbz.Rows[0]["处理结果"], dtGDbz.Rows[0]["故障原因"], dtGDbz.Rows[0]["工作内容"], dtGDbz.Rows[0]["GID"]);
                            using (SqlConnection conGDK = new SqlConnection(gdbConn))
                            {
                                conGDK.Open();
                                using (SqlCommand cmdGD = new SqlCommand(sqlGDbz, conGDK))
                                {
                                    cmdGD.ExecuteNonQuery();
                                }
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }
                }

                string pipeConn = ConnectionStringManager.GetConnString("DB_JNWater");
                int crljid = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select ID from 附属设施事件表 where 工单编号='" + param.caseInfo.CaseNo + "'", out errMsg));
                // Marks the linked inspection record 已处理. A failure only sets the local message,
                // and the map update still runs.
                if (DataBaseHelper.ExecuteNonQuery("update 普查问题上报事件表 set 事件状态='已处理' where 附属设施工单编号='" + param.caseInfo.CaseNo + "'", pipeConn, out errMsg) < 1 || errMsg != "")
                {
                    errMsg = "巡检系统状态修改失败！";
                }

                DataRow rowEvent = DataBaseHelper
                    .ExecuteDataTable(
                        "select * from " + param.caseInfo.EventMainTable + " where 事件编号 = '" + param.caseInfo.EventCode +
                        "'").Rows[0];
                string gisLayer = DBTool.ToString(rowEvent["GIS图层"]);

                if (!string.IsNullOrWhiteSpace(gisLayer))
                {
                    // Same layer list and edit as at 派单, but this time 设备状态 is set to "正常".
                    if (gisLayer == "市政消防栓" || gisLayer == "减压阀" || gisLayer == "排气阀" || 
                        gisLayer == "排泥阀" || gisLayer == "泄水阀" || gisLayer == "阀门")
                    {
                        string gisCode = DBTool.ToString(rowEvent["GIS编号"]);
                        string mapServer = System.Configuration.ConfigurationManager.AppSettings["MapServerName"];
                        string layerID = Convert.ToString(((DataSource)GISServerK9ClientUtils.GetMapServiceInfoByName(mapServer)).GetLayerDetails(gisLayer).id);
                        new Peldavia.MapGISCitySvr.Edit.EditREST().Edit2(mapServer, layerID, gisCode
                            , false, false, "", "", 1
                            , "设备状态", "正常", "", "", 1, "");
                    }
                }
            }
            // This is a separate if, not an else. So at gate-flow 审核 both the GIS sync above and
            // this insert run. The hotline gate flow gets only this insert, because the GIS branch
            // does not list it.
            if (param.caseInfo.FlowName == "闸门操作流程" || param.caseInfo.FlowName == "闸门操作热线")
            {
                if (param.caseInfo.NodeName == "审核")
                {
                    // The LEFT JOIN gives one row per operation-content entry, but only the first
                    // row is inserted into MA118.
                    string strsql = @"select t1.*,t.操作原因,t.操作人员,t.操作时间,t.工单编号 as 工单号,t.GUID as GID from 闸门操作工单表 t left join 闸门操作内容表 t1 on t.工单编号 = t1.工单编号 where t.工单编号 = '" + param.caseInfo.CaseNo + "'";
                    DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strsql);
                    if (dt.Rows.Count > 0)
                    {
                        try
                        {
                            // The source column 口径 goes into MA118's 闸门口径. The work order's GUID
                            // alias GID goes into GUID.
                            strsql = string.Format(@"insert into MA118(工单编号,操作类别,故障类别,闸门状态,闸门类型,闸门转数,闸门编号,本次操作转数,闸门口径,操作原因,操作人员,操作时间,GUID) 
                                        values('{0}','{1}','{2}','{3}','{4}',
                                               '{5}','{6}','{7}','{8}','{9}',
                                               '{10}','{11}','{12}')", dt.Rows[0]["工单号"], dt.Rows[0]["操作类别"], dt.Rows[0]["故障类别"], dt.Rows[0]["闸门状态"], dt.Rows[0]["闸门类型"],
                                       dt.Rows[0]["闸门转数"], dt.Rows[0]["闸门编号"], dt.Rows[0]["本次操作转数"], dt.Rows[0]["口径"], dt.Rows[0]["操作原因"],
                                       dt.Rows[0]["操作人员"], dt.Rows[0]["操作时间"], dt.Rows[0]["GID"]);
                            using (SqlConnection con = new SqlConnection(gdbConn))
                            {
                                con.Open();
                                using (SqlCommand cmd = new SqlCommand(strsql, con))
                                {
                                    cmd.ExecuteNonQuery();
                                }
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }
                }
            }

            // The gate-other flow at 审核工单 makes the same single-row MA118 insert as the block
            // above.
            if (param.caseInfo.FlowName == "闸门操作其他" && param.caseInfo.NodeName == "审核工单")
            {
                string strsql = @"select t1.*,t.操作原因,t.操作人员,t.操作时间,t.工单编号 as 工单号,t.GUID as GID from 闸门操作工单表 t left join 闸门操作内容表 t1 on t.工单编号 = t1.工单编号 where t.工单编号 = '" + param.caseInfo.CaseNo + "'";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strsql);
                if (dt.Rows.Count > 0)
                {
                    try
                    {
                        strsql = string.Format(@"insert into MA118(工单编号,操作类别,故障类别,闸门状态,闸门类型,闸门转数,闸门编号,本次操作转数,闸门口径,操作原因,操作人员,操作时间,GUID) 
                                        values('{0}','{1}','{2}','{3}','{4}',
                                               '{5}','{6}','{7}','{8}','{9}',
                                               '{10}','{11}','{12}')", dt.Rows[0]["工单号"], dt.Rows[0]["操作类别"], dt.Rows[0]["故障类别"], dt.Rows[0]["闸门状态"], dt.Rows[0]["闸门类型"],
                               dt.Rows[0]["闸门转数"], dt.Rows[0]["闸门编号"], dt.Rows[0]["本次操作转数"], dt.Rows[0]["口径"], dt.Rows[0]["操作原因"],
                               dt.Rows[0]["操作人员"], dt.Rows[0]["操作时间"], dt.Rows[0]["GID"]);
                        using (SqlConnection con = new SqlConnection(gdbConn))
                        {
                            con.Open();
                            using (SqlCommand cmd = new SqlCommand(strsql, con))
                            {
                                cmd.ExecuteNonQuery();
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Runs before a leak report is stored. It builds the report's 定点编号 as prefix + two-digit
        /// year + "-" + four-digit sequence and writes it into the submitted metadata. The prefix
        /// and the lowest sequence depend on the leak detection unit.
        /// </summary>
        public override bool BeforeEventReport(CaseManage.EventInfoPostParam param, string eventName, string eventMainTable, string eventCode, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            if (eventName == "暗漏维修上报")
            {
                var list = param.DataParam.flowNodeMeta.Values;
                TableValue item1 = null;
                string companyName = null;
                // The loop collects the 检漏单位 value and the 定点编号 entry. It stops at the start of
                // the next iteration once both are set.
                foreach (var item in list)
                {
                    if (item1 != null && companyName != null)
                    {
                        break;
                    }
                    if (item.FieldName.Equals("检漏单位"))
                    {
                        companyName = item.FieldValue;
                    }
                    else if (item.FieldName.Equals("定点编号"))
                    {
                        item1 = item;
                    }
                }
                string fixPoint;
                int startNo;
                // Each of the five named units gets its own two-letter prefix and start number.
                // Other units get "JL" when the name contains 检漏科 and "QT" otherwise, both with
                // start 1.
                switch (companyName)
                {
                    case "普天检漏公司":
                        fixPoint = "PT";
                        startNo = 1316;
                        break;
                    case "榕森检漏单位":
                        fixPoint = "RS";
                        startNo = 42;
                        break;
                    case "市政管网检漏中心":
                        fixPoint = "GW";
                        startNo = 358;
                        break;
                    case "中实检漏单位":
                        fixPoint = "ZS";
                        startNo = 227;
                        break;
                    case "北京埃德尔":
                        fixPoint = "AD";
                        startNo = 1;
                        break;
                    default:
                        if (companyName.Contains("检漏科"))
                        {
                            fixPoint = "JL";
                        }
                        else
                        {
                            fixPoint = "QT";
                        }
                        startNo = 1;
                        break;
                }
                // Example: a year whose last two digits are yy makes unit prefix "PT" become
                // "PTyy-", five characters in all.
                string s1 = DateTime.Now.Year.ToString().Substring(2);
                fixPoint = fixPoint + s1 + "-";
                
                int num = 0;
                // num starts at 0, so the lookup always runs.
                if (num <= 0)
                {
                    // Reads the four digits after the prefix (SUBSTRING from fixPoint.Length+1,
                    // length 4) from codes that start with the prefix and are exactly 9 long. LEN
                    // ignores trailing spaces while DATALENGTH counts bytes, so both must equal 9
                    // for a code to count.
                    string sqlCount = string.Format(
                        @"SELECT MAX(CAST(SUBSTRING(定点编号, {0}, {1}) AS int)) FROM 暗漏维修事件表 
                        WHERE 定点编号 LIKE '{2}%' AND LEN(定点编号) = 9 AND DATALENGTH(定点编号) = 9",
                        fixPoint.Length + 1, 4, fixPoint);
                    object sumObj = DatabaseHelper.Instance.ExecuteScalar(sqlCount, ref errMsg);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        errMsg = "操作失败:" + errMsg;
                        statusCode = "1004";
                        return false;
                    }
                    // A null result starts the sequence at 1. Otherwise it is the maximum plus 1.
                    // Example: the highest stored code "PTyy-0041" gives 42.
                    num = sumObj == null ? 1 : DBTool.ToInt(sumObj) + 1;
                    // The start number applies only when the two-digit year is "19", where it
                    // raises a lower sequence. Example: start 42 and a maximum of 10 give 42
                    // rather than 11.
                    if (s1.Equals("19") && num < startNo)
                    {
                        num = startNo;
                    }
                }
                // D4 pads to at least four digits. Example: 42 gives "PTyy-0042". A fifth digit
                // would make the code 10 characters, which the LEN filter above does not count.
                string fixPointID = fixPoint + string.Format("{0:D4}", num);
                // Writing into the metadata entry makes the stored event carry the generated
                // number. This relies on the report including a 定点编号 entry.
                item1.FieldValue = fixPointID;

            }
            return true;
        }

        /// <summary>
        /// Sets one or more attribute fields on the features of a GIS layer that match attCon, by
        /// sending a field-change request to the map server. fldName and fldVal are parallel
        /// comma-separated lists. The result is false with a message when the map info is missing,
        /// the server reports ErrFlag 0, or an exception is thrown.
        /// </summary>
        public bool UpdateGisDataFldValEx(string mapServerName, string layerName, string fldName, string fldVal, string attCon, out string errMsg)
        {
            errMsg = "";
            try
            {
                Peldavia.MapGISCitySvr.Lawer.Map.MapInfo mapInfo = Peldavia.MapGISCitySvr.Lawer.Base.SvrTool.GetMapInfo(mapServerName);
                if (mapInfo == null)
                {
                    errMsg = "地图元数据为空！";
                    return false;
                }
                Peldavia.MapgisK9.GisSever.Client.GisSeverClient server = new Peldavia.MapgisK9.GisSever.Client.GisSeverClient();
                // The client is set up from the map data source's DSN and the integer parsed from
                // Aux1. Aux2 supplies the map name for the request.
                server.InitWebSvr(mapInfo.LayersInfo.MapDataSource.DSN, int.Parse(mapInfo.LayersInfo.MapDataSource.Aux1), "", false);
                Peldavia.MapGISCitySvr.Edit.PwEditLayerAttOper updateOP = new Peldavia.MapGISCitySvr.Edit.PwEditLayerAttOper();
                updateOP.opName = "GVP_LordaZoPlus.ChangeFldVal";
                updateOP.mapName = mapInfo.LayersInfo.MapDataSource.Aux2;
                updateOP.strLayerName = layerName;
                updateOP.strFldName = fldName;
                updateOP.strFldVal = fldVal;
                updateOP.strAttCon = attCon;
                updateOP.nGeomType = 0;
                Peldavia.MapgisK9.GisSever.Client.BasDefine.BaseResultInfo resGis = new Peldavia.MapgisK9.GisSever.Client.BasDefine.BaseResultInfo();
                resGis = server.SendRequest(updateOP);
                // ErrFlag 0 is read as failure, and ErrDisc becomes the message. Any other flag
                // value counts as success.
                if (resGis.ErrFlag == 0)
                { 
                    errMsg = resGis.ErrDisc;
                    return false;
                }
            }
            catch (Exception e1)
            {
                string sMsg = e1.Message;
                errMsg = sMsg;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Prunes the handover tree (next node → candidate users) for renovation-flow nodes, using
        /// values stored on the work order. It always returns true, and a tree with no match is
        /// left as it was.
        /// </summary>
        public override bool AfterGetHandoverTree(ref TreeNodeSerializable node, MwCaseStep step, string flowName, string nodeName, long stepID, long direction, string station,
            out string statusCode, out string errMsg, List<TableValue> tvs)
        {
            statusCode = "0000";
            errMsg = "";
            if (flowName == "管网改造流程" && nodeName == "出具施工概算")
            {
                string sqlSG = "select 施工单位 from 局部管网改造工单表 where 工单编号='" + step.CaseNo + "'";
                string sgdw = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlSG));
                //奇怪的正则匹配，这里不能使用正则匹配，大写与特殊字符中文存在问题
                sgdw = System.Text.RegularExpressions.Regex.Replace(sgdw, "[/n/r]", "");
                // The regex class [/n/r] holds a literal slash and the letters n and r, so it
                // removes every '/', 'n' and 'r'. The Replace chain then removes newlines, spaces,
                // tabs and carriage returns.
                sgdw = sgdw.Replace("\n", "").Replace(" ", "").Replace("\t", "").Replace("\r", "");
                //下拉框获取时，List长度恒为1
                TreeNodeSerializable nodeSG = null;
                // The candidates are second-level nodes whose Text equals the cleaned construction
                // unit.
                TreeNodeSerializable[] childNodes = node.ChildNodes;
                // The inner break only leaves the inner loop, because the isBreak check sits after
                // it and never runs. The outer loop keeps searching, so the last match across
                // first-level nodes wins.
                foreach (TreeNodeSerializable firstNode in childNodes)
                {
                    foreach (TreeNodeSerializable secondNode in firstNode.ChildNodes)
                    {
                        bool isBreak = false;
                        if (secondNode.Text == sgdw)
                        {
                            nodeSG = secondNode;
                            isBreak = true;
                            break;
                        }
                        if (isBreak)
                        {
                            break;
                        }
                    }
                }
                // Every first-level node gets that one matched child. With no match the tree is
                // left unchanged.
                if (nodeSG != null)
                {
                    foreach (TreeNodeSerializable firstNode in childNodes)
                    {
                        firstNode.ChildNodes = new TreeNodeSerializable[] { nodeSG };
                    }
                }
            }

            else if (flowName == "管网改造流程" && nodeName == "竣工图审核")
            {
                string sqlSG = "select 是否有设施 from 局部管网改造工单表 where 工单编号='" + step.CaseNo + "'";
                string isHaveFaclity = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlSG));
                // The stored 是否有设施 value is cleaned with TrimSymbol before it is compared, so
                // spaces and line breaks do not change the branch.
                isHaveFaclity = TrimSymbol(isHaveFaclity);
                string nodeName1Text = "";                 //非设施科事件审核节点名称，通知或者填写图片
                string nodeName2Text = "";                 //非设施科事件审核节点名称，通知或者填写图片
                //根据是否有设施-确定 非资产设施管理科事件审核 的节点名称
                if(isHaveFaclity == "是")
                {
                    // "是" sends the case to the facility-section node and its users. Any other
                    // value, blank included, sends it to the production-tech node.
                    nodeName1Text = "设施科验收填写";
                    nodeName2Text = "设施科局改验收人员";
                }
                else
                {
                    nodeName1Text = "生技科验收填写";
                    nodeName2Text = "生技科设施管理员";
                }
                // First keeps only the named next node under the root. Then, under the first
                // remaining node, it keeps only the named user or group. If the first filter finds
                // nothing, the second runs on the original first child.
                FilterSingleNode(node, nodeName1Text);
                FilterSingleNode(node.ChildNodes[0], nodeName2Text);
            }

            else if (flowName == "管网改造流程" && nodeName == "施工" || flowName == "管网改造流程" && nodeName == "生技科验收填写")
            {
                // && binds tighter than ||, so this reads as (renovation and 施工) or (renovation
                // and 生技科验收填写).
                string sqlSG = "select 施工单位 from 局部管网改造工单表 where 工单编号='" + step.CaseNo + "'";
                string sgdw = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlSG));
                if (sgdw.Equals("市政管网公司"))
                {
                    // Replaces the users under the first node's first child with those
                    // FilterUndertakeMan keeps. Construction units other than the two named ones
                    // leave the list unchanged.
                    node.ChildNodes[0].ChildNodes[0].ChildNodes = FilterUndertakeMan(node.ChildNodes[0].ChildNodes[0], "市政管网公司").ToArray();
                }
                else if (sgdw.Equals("普利工程公司"))
                {
                    node.ChildNodes[0].ChildNodes[0].ChildNodes = FilterUndertakeMan(node.ChildNodes[0].ChildNodes[0], "普利工程公司").ToArray();
                }
            }

            return true;
        }
        /// <summary>
        /// Keeps the child user nodes whose type-1 group fits the company. For the second named
        /// company, a user is kept when the group equals the company name. For the first, a user is
        /// kept when the group is 调度中心. Any other company gets an empty list.
        /// </summary>
        private static List<TreeNodeSerializable> FilterUndertakeMan(TreeNodeSerializable node, string company)
        {
            List<TreeNodeSerializable> nodes = new List<TreeNodeSerializable>();
            string jswl = "";
            foreach (TreeNodeSerializable child in node.ChildNodes)
            {
                jswl = child.Text;
                string sql = string.Format(@"select groups.名称 from FLOW_USERS users
                                            join FLOW_USER_ROLE roles on users.用户ID=roles.用户ID
                                            join FLOW_GROUPS groups on groups.机构ID=roles.机构ID
                                            where users.名称 = '{0}' and groups.类型=1", EscapeSql(jswl));
                // The same group query runs again in the next check. A user appears at most once,
                // because only one company condition can be true for a call.
                if (company == DBTool.ToString(DataBaseHelper.ExecuteScalar(sql)) && company.Equals("普利工程公司"))
                {
                    nodes.Add(child);
                }
                if ("调度中心" == DBTool.ToString(DataBaseHelper.ExecuteScalar(sql)) && company.Equals("市政管网公司"))
                {
                    nodes.Add(child);
                }
            }
            return nodes;
        }

        /// <summary>
        /// Returns pre followed by the next four-digit sequence, based on the highest existing case
        /// number with that prefix. Example: highest pre+"0007" gives pre+"0008", and no match
        /// gives pre+"0001". The string maximum equals the numeric one while suffixes stay four
        /// digits.
        /// </summary>
        private string CreateCusNO(string pre)
        {
            string sql = "select max(案件编号) from [FLOW_CASEINFO] where [案件编号] like '" + pre + "%'";
            string cusNO = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
            
            int num = 1;
            if (!string.IsNullOrWhiteSpace(cusNO))
            {
                num = DBTool.ToInt(cusNO.Substring(pre.Length)) + 1;
            }
            string N = string.Format(@"{0:0000}",num);
            return pre + N;
        }

        /// <summary>
        /// 生成附属设施处理流程工单编号
        /// </summary>
        /// <param name="param"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public override string CreateCustormCaseNo(CaseManage.FlowInfoPostParam param, out string errMsg)
        {
            // Only the facility flow gets a custom number; other flows get "". The category picks
            // the prefix XW, JZ or ZW, followed by yyyyMMdd and a four-digit sequence from
            // CreateCusNO. Valves use "ZW" here, while the dispatch number in AfterCreate uses
            // "ZHW".
            errMsg = "";
            // 根据设施类别的不同生产不同格式的工单编号 工单编号规则：附属设施类型缩写（详见PDF）+时间+4位数。
            if (param.caseInfo.FlowName == "附属设施处理流程")
            {
                TableValue sCaseType =param.flowNodeMeta.Values.Find(item => item.FieldName == "设施类别");
                if (sCaseType == null)
                {
                    // Without a 设施类别 entry, an empty number and an error are returned.
                    errMsg = "未找到设施类别";
                    return "";
                }
                string custormCaseCode = "";
                string cusNo = sCaseType.FieldValue;
                switch (cusNo)
                {
                    case "消防栓":
                        {
                            string pre= "XW" + System.DateTime.Now.ToString("yyyyMMdd");
                            custormCaseCode = CreateCusNO(pre);
                            break;
                        }
                    case "井室":
                        {
                            string pre = "JZ" + System.DateTime.Now.ToString("yyyyMMdd");
                            custormCaseCode = CreateCusNO(pre);
                            break;
                        }
                    case "阀门":
                        {
                            string pre = "ZW" + System.DateTime.Now.ToString("yyyyMMdd");
                            custormCaseCode = CreateCusNO(pre);
                            break;
                        }
                    default:
                        // An unknown category also returns an empty number, with this message.
                        errMsg = "未知的设施类别";
                        break;
                }
                return custormCaseCode;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// 用来过滤要删除的节点
        /// </summary>
        /// <param name="node"></param>
        /// <param name="nodeName"></param>
        private static void FilterSingleNode(TreeNodeSerializable node, string nodeName)
        {
            // Keeps only the first child whose Text equals nodeName. With no match the children
            // stay as they were. The isBreak check never runs, because the break before it already
            // left the loop.
            TreeNodeSerializable DescribeNode2 = null;
            foreach (TreeNodeSerializable descChildNode in node.ChildNodes)
            {
                bool isBreak = false;
                if (descChildNode.Text == nodeName)
                {
                    DescribeNode2 = descChildNode;
                    isBreak = true;
                    break;
                }
                if (isBreak)
                {
                    break;
                }
            }
            if (DescribeNode2 != null)
            {
                node.ChildNodes = new TreeNodeSerializable[] { DescribeNode2 };
            }
        }

        /// <summary>
        /// Applies the same clean-up as the construction-unit code, removing '/', 'n', 'r',
        /// newlines, spaces, tabs and carriage returns. Null or empty input is returned as it is.
        /// </summary>
        private string TrimSymbol(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return s;
            }
            return System.Text.RegularExpressions.Regex.Replace(s, "[/n/r]", "").Replace("\n", "").Replace(" ", "").Replace("\t", "").Replace("\r", "");
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal. Null passes
        /// through unchanged.
        /// </summary>
        private static string EscapeSql(string s)
        {
            return s == null ? s : s.Replace("'", "''");
        }

        /// <summary>
        /// Runs before node data is saved. It logs the submitted form for some fill-in nodes, and
        /// at signing nodes it records every field whose submitted value differs from the stored
        /// work order in a correction table. It always returns true, so it never blocks a save.
        /// </summary>
        public override bool BeforeSaveFlowNodeData(CaseManage.FlowInfoPostParam param, out string errMsg)
        {
            errMsg = "";
            if (param.caseInfo.FlowName == "附属设施处理流程" && param.caseInfo.NodeName == "填单")
            {
                // The operator's display name is looked up from the user ID and then logged with
                // the time, the case number and the form serialised to JSON.
                string txtUser = DBTool.ToString(DataBaseHelper.ExecuteScalar(string.Format("select 名称 from flow_users where 用户ID = '{0}'", param.caseInfo.UserID)));
                string fdMeta = "操作时间：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + ",操作人：" + txtUser + ",工单编号：" + param.caseInfo.CaseNo + 
                    ",填单信息：" + JsonConvert.SerializeObject(param.flowNodeMeta.Values);
                LogManager.Logger.Append(DateTime.Now, "附属设施填单信息", "附属设施填单信息", 1, "附属设施填单信息", fdMeta, DBTool.GetClientIP());
            }
            else if (param.caseInfo.FlowName == "管道维修流程")
            {
                if (param.caseInfo.NodeName == "工单填写")
                {
                    string txtUser = DBTool.ToString(DataBaseHelper.ExecuteScalar(string.Format("select 名称 from flow_users where 用户ID = '{0}'", param.caseInfo.UserID)));
                    string fdMeta = "操作时间：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + ",操作人：" + txtUser + ",工单编号：" + param.caseInfo.CaseNo + 
                        ",填单信息：" + JsonConvert.SerializeObject(param.flowNodeMeta.Values);
                    LogManager.Logger.Append(DateTime.Now, "管道维修填单信息", "管道维修填单信息", 1, "管道维修填单信息", fdMeta, DBTool.GetClientIP());
                }
                else if (param.caseInfo.NodeName == "签证审核")
                {
                    string sql = "select * from 管道维修工单表 where 工单编号 = '" + param.caseInfo.CaseNo + "'";
                    DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
                    // When the correction table does not exist, nothing is compared or recorded.
                    bool flag = DataBaseHelper.ExistTable("管道维修工单数据修正表");
                    if (!flag)
                    {
                        return true;
                    }
                    DataRow dataRow = dt.Rows[0];
                    List<string> list = new List<string>();
                    for (int i = 0; i < param.flowNodeMeta.Values.Count; i++)
                    {
                        string fdName = param.flowNodeMeta.Values[i].FieldName;
                        string value = param.flowNodeMeta.Values[i].FieldValue;
                        // Every submitted field name is used as a column of the work-order row,
                        // and DataRow throws when no such column exists.
                        string dbValue = DBTool.ToString(dataRow[fdName]);
                        if (value != dbValue)
                        {
                            // A changed field is stored as "name-value". Fields whose submitted
                            // value equals the stored value are left out.
                            list.Add(fdName + "-" + value);
                        }
                    }
                    if (list.Count > 0)
                    {
                        string sql1 = "merge into 管道维修工单数据修正表 A using (select '" + param.caseInfo.CaseNo + "' 工单编号";
                        string update = "";
                        string fieldL = "(工单编号";
                        string fieldR = "values('" + param.caseInfo.CaseNo + "'";
                        for (int i = 0; i < list.Count; i++)
                        {
                            // The value is taken with a 2-way split so hyphens inside it survive.
                            // The name comes from the first part, so field names cannot contain
                            // '-'. Example: "处理结果-A-B" gives column 处理结果 and value 'A-B'.
                            sql1 += ",'" + EscapeSql(list[i].Split(new[] { '-' }, 2)[1]) + "' " + list[i].Split('-')[0];
                            update += "A." + list[i].Split('-')[0] + " = B." + list[i].Split('-')[0] + ",";
                            fieldL += "," + list[i].Split('-')[0];
                            fieldR += ",B." + list[i].Split('-')[0];
                        }
                        update = update.Trim(',');
                        // The built statement has the form: merge … using (select 'C1' 工单编号,'X'
                        // 处理结果) B on A.工单编号 = B.工单编号, then either update set A.处理结果 = B.处理结果 or
                        // insert (工单编号,处理结果) values('C1',B.处理结果). Only the changed columns are
                        // touched.
                        sql1 += ") B on A.工单编号 = B.工单编号 " +
                                    @"when matched then update set " + update +
                                    " when not matched then insert " + fieldL + ") " + fieldR + ");";
                        DataBaseHelper.ExecuteNonQuery(sql1);
                    }
                }
            }
            else if (param.caseInfo.FlowName == "暗漏维修流程")
            {
                if (param.caseInfo.NodeName == "填写工作单")
                {
                    // Logs the leak-repair form the same way as the other fill-in nodes.
                    string txtUser = DBTool.ToString(DataBaseHelper.ExecuteScalar(string.Format("select 名称 from flow_users where 用户ID = '{0}'", param.caseInfo.UserID)));
                    string fdMeta = "操作时间：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + ",操作人：" + txtUser + ",工单编号：" + param.caseInfo.CaseNo + 
                        ",填单信息：" + JsonConvert.SerializeObject(param.flowNodeMeta.Values);
                    LogManager.Logger.Append(DateTime.Now, "暗漏维修填单信息", "暗漏维修填单信息", 1, "暗漏维修填单信息", fdMeta, DBTool.GetClientIP());
                }
                else if (param.caseInfo.NodeName == "签证")
                {
                    string sql = "select * from 暗漏维修工单表 where 工单编号 = '" + param.caseInfo.CaseNo + "'";
                    DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
                    // The leak flow's 签证 node records changed fields in its own correction table,
                    // built with the same steps as the pipe-repair branch.
                    bool flag = DataBaseHelper.ExistTable("暗漏维修工单数据修正表");
                    if (!flag)
                    {
                        return true;
                    }
                    DataRow dataRow = dt.Rows[0];
                    List<string> list = new List<string>();
                    for (int i = 0; i < param.flowNodeMeta.Values.Count; i++)
                    {
                        string fdName = param.flowNodeMeta.Values[i].FieldName;
                        string value = param.flowNodeMeta.Values[i].FieldValue;
                        string dbValue = DBTool.ToString(dataRow[fdName]);
                        if (value != dbValue)
                        {
                            list.Add(fdName + "-" + value);
                        }
                    }
                    if (list.Count > 0)
                    {
                        string sql1 = "merge into 暗漏维修工单数据修正表 A using (select '" + param.caseInfo.CaseNo + "' 工单编号";
                        string update = "";
                        string fieldL = "(工单编号";
                        string fieldR = "values('" + param.caseInfo.CaseNo + "'";
                        for (int i = 0; i < list.Count; i++)
                        {
                            // As above, only the value part is escaped and kept whole with the
                            // 2-way split; the column name is taken as it is from the first part.
                            sql1 += ",'" + EscapeSql(list[i].Split(new[] { '-' }, 2)[1]) + "' " + list[i].Split('-')[0];
                            update += "A." + list[i].Split('-')[0] + " = B." + list[i].Split('-')[0] + ",";
                            fieldL += "," + list[i].Split('-')[0];
                            fieldR += ",B." + list[i].Split('-')[0];
                        }
                        update = update.Trim(',');
                        sql1 += ") B on A.工单编号 = B.工单编号 " +
                                    @"when matched then update set " + update +
                                    " when not matched then insert " + fieldL + ") " + fieldR + ");";
                        DataBaseHelper.ExecuteNonQuery(sql1);
                    }
                }
            }
            return true;
        }
    }
}
