/*
 * Exposes web-service operations that let an outside system look up a station and push
 * indoor-replacement, collision-application and project-acceptance work orders into each
 * enterprise's own workflow database. Every operation first reads that enterprise's connection
 * details from a configuration table through the shared DatabaseHelper.Instance, then opens a
 * separate DatabaseHelper on the enterprise database for all later queries. The work-order
 * operations find the event's table in 工单事件配置表 and map the caller's 工号 to a workflow user. They
 * then either update the existing row for the project number or build an EventInfoPostParam for
 * SaveEventData, which inserts the row and assigns its event code. Failures are caught inside each
 * operation and returned as result objects, never thrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;
using System.Data;
using Robot;
using CityServer.Lawer;
using TelnoDex;
// using MapgisCity_PatrolRepair_Lordazo.Code.Database; (no part declares it: its MeterInfo is the service's own, MapgisCity_PatrolRepair_Lordazo.MeterInfo in Results.cs)

namespace MapgisCity_PatrolRepair_Lordazo.Code.Common
{
    /// <summary>
    /// The class itself is the service contract, so each [OperationContract] method below is
    /// exposed without a separate interface; Allowed lets the host run it with or without ASP.NET
    /// compatibility mode.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceContract]
    public class CalnobexBizSOAP
    {
        /// <summary>
        /// Maps an enterprise code and a factory code to a station name. The enterprise code
        /// selects the connection from the central configuration table, and the factory code is
        /// then looked up in CIV_SAP_属地对应表 on that enterprise's database. Success gives ResultCode
        /// 200 with the station in DataList; every failure, including a missing configuration or
        /// station, ends in the catch with -400 and the exception text.
        /// </summary>
        [OperationContract]
        public ResultData<string> FetchStation(string qyCode, string gcCode)
        {
            ResultData<string> results = new ResultData<string>();
            try
            {
                string sql = "";
                string msg = "";

                // EscapeSql doubles single quotes, so a code A'B ends up as the literal 'A''B'; a
                // null code yields null, which concatenation turns into an empty literal ''.
                sql = "SELECT * FROM CIV_SAP_企业数据库配置表 WHERE 企业代码='" + EscapeSql(qyCode) + "'";
                DataTable dtConfig = DatabaseHelper.Instance.ExecuteDataTable(sql, ref msg);

                // A non-empty msg from the helper is turned into an exception, so the single catch
                // below reports it like any other failure.
                if (!string.IsNullOrEmpty(msg))
                {
                    throw new Exception(msg);
                }

                if (dtConfig == null || dtConfig.Rows.Count == 0)
                {
                    throw new Exception("没有查询到企业代码对应的配置");
                }

                // Only the first configuration row is used, and any further rows for the same
                // enterprise code are ignored. Its four columns are formatted into the connection
                // string for the enterprise's own database.
                DataRow dr = dtConfig.Rows[0];
                DatabaseHelper db = new DatabaseHelper(
                                                       string.Format(
                                                       "server={0};database={1};uid={2};pwd={3}",
                                                       dr["数据库IP"],
                                                       dr["数据库名称"],
                                                       dr["用户名"],
                                                       dr["密码"]));
                sql = "SELECT DISTINCT 站点名称 FROM CIV_SAP_属地对应表 WHERE 工厂代码='" + EscapeSql(gcCode) + "'";
                // Only one scalar is read, so when the factory maps to several distinct stations
                // just one of them comes back. Convert.ToString turns a null or DBNull result into
                // an empty string, which the check below treats as not found.
                string stationName = Convert.ToString(db.ExecuteScalar(sql, ref msg));
                if (!string.IsNullOrEmpty(msg))
                {
                    throw new Exception(msg);
                }
                if (string.IsNullOrEmpty(stationName))
                {
                    throw new Exception("没有查询到工厂代码对应的站点");
                }

                // On success DataList holds exactly one entry; on any failure it is left as
                // constructed.
                results.DataList.Add(stationName);
                results.ResultCode = 200;
                results.ResultMessage = "查询站点成功";
            }
            catch (Exception ex)
            {
                // -400 covers every failure path here, and the message carries the exception text,
                // so configuration errors and lookup errors reach the caller word for word.
                results.ResultCode = -400;
                results.ResultMessage = ex.Message;
            }

            return results;
        }
        #region 户内置换接口

        /// <summary>
        /// 户内置换接口
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        [OperationContract]
        public ResultInfo IndoorReplacement(IndustrialUser info)
        {
            // Creates or updates the 户内置换 work order keyed by info.projectCode. status starts true
            // and is cleared on any failure. errorCode 0001 means a missing enterprise code, -1000
            // means no configuration row, and 0002 means any exception raised inside the try.
            ResultInfo rInfo = new ResultInfo();
            rInfo.status = true;

            // The enterprise code is the only field validated up front; every other field is
            // passed through as supplied.
            if (string.IsNullOrEmpty(info.companyCode))
            {
                rInfo.status = false;
                rInfo.errorCode = "0001";
                rInfo.errorMessage = "企业代码不能为空";
                return rInfo;
            }

            try
            {
                string sql = "";
                string msg = "";

                sql = "SELECT * FROM CIV_SAP_企业数据库配置表 WHERE 企业代码='" + EscapeSql(info.companyCode) + "'";
                DataTable dtConfig = DatabaseHelper.Instance.ExecuteDataTable(sql, ref msg);

                if (!string.IsNullOrEmpty(msg))
                {
                    throw new Exception(msg);
                }

                // Unlike FetchStation, a missing configuration is returned directly with -1000
                // instead of being thrown, which keeps it apart from the generic 0002.
                if (dtConfig == null || dtConfig.Rows.Count == 0)
                {
                    rInfo.status = false;
                    rInfo.errorCode = "-1000";
                    rInfo.errorMessage = "没有查询到企业代码对应的配置";

                    return rInfo;
                }

                DataRow dr = dtConfig.Rows[0];
                // From here on every query runs against db, the enterprise's own database;
                // DatabaseHelper.Instance serves only the configuration lookup.
                DatabaseHelper db = new DatabaseHelper(
                                                       string.Format(
                                                       "server={0};database={1};uid={2};pwd={3}",
                                                       dr["数据库IP"],
                                                       dr["数据库名称"],
                                                       dr["用户名"],
                                                       dr["密码"]
                                                       ));

                // The event name is fixed. Its 工单事件配置表 row supplies three things: the
                // business-code prefix, the event name stored on new rows, and the table that
                // holds the work orders. That table name is placed into later statements as an
                // unquoted identifier.
                sql = string.Format(@"select 业务编码,事件名称,事件主表 from 工单事件配置表 where 事件名称='{0}'", "户内置换");
                DataTable dt = db.ExecuteDataTable(sql, ref msg);

                if (dt == null || dt.Rows.Count == 0)
                {
                    throw new Exception("未查询到相应的事件");
                }

                // If the event name appears more than once in the configuration, only the first
                // row is used.
                string bizCode = dt.Rows[0]["业务编码"].ToString();
                string eventName = dt.Rows[0]["事件名称"].ToString();
                string eventTable = dt.Rows[0]["事件主表"].ToString();

                // count chooses the path below. Any existing row with this 工程编号 is updated in
                // place; with none, a new event is created through SaveEventData.
                sql = string.Format(@"select count(*) from {0} where 工程编号='{1}'", eventTable, EscapeSql(info.projectCode));
                int count = DBTool.ToInt(db.ExecuteScalar(sql, ref msg));

                // These defaults apply when the 工号 matches no workflow user. createAt is formatted
                // with the server's current culture, unlike the fixed yyyy-MM-dd HH:mm:ss stamp
                // that SaveEventData writes.
                string creater = "admin";
                int createId = 1;
                string createDepartment = "平台管理员";
                string createAt = DateTime.Now.ToString();

                //查询用户
                sql = string.Format(@"select t1.用户ID,t1.名称,t3.名称 as 部门 from 
                    FLOW_USERS t1 
                    join FLOW_USER_ROLE t2 on t1.用户ID = t2.用户ID
                    join FLOW_GROUPS t3  on t2.机构ID = t3.机构ID and t3.类型 = 1
                    where t1.工号 = '{0}'", EscapeSql(info.itcode));
                // The join keeps only organizations of 类型 1. The first matching row supplies the
                // name, user ID and department, so a user in several such organizations gets
                // whichever row comes first.
                DataTable dtUser = db.ExecuteDataTable(sql, ref msg);

                if (dtUser != null && dtUser.Rows.Count > 0)
                {
                    creater = dtUser.Rows[0]["名称"].ToString();
                    createId = DBTool.ToInt(dtUser.Rows[0]["用户ID"]);
                    createDepartment = dtUser.Rows[0]["部门"].ToString();
                }
                else
                {
                    // For an unknown 工号, the reporter name is read from user 1 while the ID and
                    // department stay at their defaults. Rows[0] is read directly, so this branch
                    // expects user 1 to exist.
                    dtUser = db.ExecuteDataTable("select 名称 from FLOW_USERS where 用户ID = 1", ref msg);
                    creater = dtUser.Rows[0]["名称"].ToString();
                    createId = 1;
                    createDepartment = "平台管理员";
                }

                string station = "";
                // An existing row keeps its 处理站点. Only when that value is empty, or no row exists,
                // does the station fall back to the creator's first station group.
                sql = string.Format("select 处理站点 from {0} where 工程编号='{1}'", eventTable, EscapeSql(info.projectCode));
                station = DBTool.ToString(db.ExecuteScalar(sql, ref msg));
                if (string.IsNullOrEmpty(station))
                {
                    // GetStation adds an empty string when its query fails, so in that case
                    // stationList[0] is "" and the station simply stays empty.
                    List<string> stationList = GetStation(db, createId.ToString()).getMe;
                    if (stationList.Count > 0)
                    {
                        station = stationList[0];
                    }
                }

                // The converted time replaces the field on info, so both the update path and the
                // insert path write the same value.
                info.replaceTime = DBTool.ToDateString(info.replaceTime);

                if (count > 0)
                {
                    // Placeholders 0 to 14 hold the SET values and the WHERE key, and the table
                    // goes in {15}. replaceTime fills both 计划开始时间 and 计划完成时间. The resolved user
                    // name is written as both 发起人 and 上报人名称. Caller-supplied values go through
                    // EscapeSql; createAt and the table name are inserted directly.
                    sql = string.Format(@"update {15} 
                                        set 触发条件='{0}', 发起人='{1}', 用户名称='{2}', 用气地址='{3}', 用户类别='{4}',
                                            联系人='{5}', 联系电话='{6}', 计划开始时间='{7}', 计划完成时间 = '{8}', 处理站点='{9}',
                                            上报人名称='{10}', 上报人部门='{11}', 上报时间 = '{12}', 更新时间 = '{13}'
                                            where 工程编号='{14}'",
                                            EscapeSql(info.status), EscapeSql(creater), EscapeSql(info.unitName), EscapeSql(info.unitPosition), EscapeSql(info.gasType), EscapeSql(info.userContact),
                                            EscapeSql(info.contactPhone), EscapeSql(info.replaceTime), EscapeSql(info.replaceTime), EscapeSql(station), EscapeSql(creater), EscapeSql(createDepartment), createAt, createAt, EscapeSql(info.projectCode), eventTable);

                    db.ExecuteNonQuery(sql, ref msg);

                    // A failed update becomes an exception and code 0002; the insert path reports
                    // failure through SaveEventData's return value instead.
                    if (!string.IsNullOrEmpty(msg))
                    {
                        throw new Exception(msg);
                    }
                }
                else
                {
                    // The TableValue list carries the form fields for FlowConfigOper's insert.
                    // caseInfo.UserID names the creator whose station groups become 上报站点, and
                    // BizCode becomes the prefix of the generated event code.
                    EventInfoPostParam eInfo = new EventInfoPostParam();
                    eInfo.DataParam = new FlowInfoPostParam();
                    eInfo.TableName = eventTable;
                    eInfo.EventName = eventName;
                    eInfo.DataParam.caseInfo.UserID = createId;
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("处理站点", station));
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("工程编号", info.projectCode));
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("触发条件", info.status));
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("发起人", creater));
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("用户名称", info.unitName));
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("用气地址", info.unitPosition));
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("用户类别", info.gasType));
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("联系人", info.userContact));
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("联系电话", info.contactPhone));
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("计划开始时间", info.replaceTime));
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("计划完成时间", info.replaceTime));

                    eInfo.BizCode = bizCode;
                    int eventID = 0;
                    string EventCode = "";

                    // SaveEventData returns 0 when there are no values or no identity came back,
                    // and 1 otherwise. The event ID and code outputs are not used further on this
                    // path.
                    if (SaveEventData(db, eInfo, creater, createDepartment, out eventID, out EventCode) < 1)
                    {
                        throw new Exception("数据插入失败,可能是字段不符");
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is not rethrown; the caller sees only status false, 0002 and the
                // message.
                rInfo.status = false;
                rInfo.errorCode = "0002";
                rInfo.errorMessage = ex.Message;
            }

            return rInfo;
        }

        #endregion

        #region 工程验收

        /// <summary>
        /// 工程验收
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        [OperationContract]
        public ResultInfo ProjectAcceptance(ProjectInfo info, List<MeterInfo> meterInfo)
        {
            // Records acceptance of a project keyed by info.code, setting 碰接置换状态 to 交验完成. The
            // supplied meters are stored in a separate record table keyed by event code.
            // Validation and error codes follow IndoorReplacement: 0001, -1000 and 0002.
            ResultInfo rInfo = new ResultInfo();
            rInfo.status = true;

            if (string.IsNullOrEmpty(info.companyCode))
            {
                rInfo.status = false;
                rInfo.errorCode = "0001";
                rInfo.errorMessage = "企业代码不能为空";
                return rInfo;
            }

            try
            {
                string sql = "";
                string msg = "";

                sql = "SELECT * FROM CIV_SAP_企业数据库配置表 WHERE 企业代码='" + EscapeSql(info.companyCode) + "'";
                DataTable dtConfig = DatabaseHelper.Instance.ExecuteDataTable(sql, ref msg);

                if (!string.IsNullOrEmpty(msg))
                {
                    throw new Exception(msg);
                }

                if (dtConfig == null || dtConfig.Rows.Count == 0)
                {
                    rInfo.status = false;
                    rInfo.errorCode = "-1000";
                    rInfo.errorMessage = "没有查询到企业代码对应的配置";

                    return rInfo;
                }

                DataRow dr = dtConfig.Rows[0];
                DatabaseHelper db = new DatabaseHelper(
                                                       string.Format(
                                                       "server={0};database={1};uid={2};pwd={3}",
                                                       dr["数据库IP"],
                                                       dr["数据库名称"],
                                                       dr["用户名"],
                                                       dr["密码"]
                                                       ));

                // Acceptance reads the 碰接申请 event configuration, so it finds and updates the same
                // row that CollisionApply created for this project number.
                sql = string.Format(@"select 业务编码,事件名称,事件主表 from 工单事件配置表 where 事件名称='{0}'", "碰接申请");
                DataTable dt = db.ExecuteDataTable(sql, ref msg);

                if (dt == null || dt.Rows.Count == 0)
                {
                    throw new Exception("未查询到相应的事件");
                }

                string bizCode = dt.Rows[0]["业务编码"].ToString();
                string eventName = dt.Rows[0]["事件名称"].ToString();
                string eventTable = dt.Rows[0]["事件主表"].ToString();

                sql = string.Format(@"select count(*) from {0} where 工程编号='{1}'", eventTable, EscapeSql(info.code));
                int count = DBTool.ToInt(db.ExecuteScalar(sql, ref msg));

                string creater = "admin";
                int createId = 1;
                string createDepartment = "平台管理员";
                string createAt = DateTime.Now.ToString();

                //查询用户
                sql = string.Format(@"select t1.用户ID,t1.名称,t3.名称 as 部门 from 
                    FLOW_USERS t1 
                    join FLOW_USER_ROLE t2 on t1.用户ID = t2.用户ID
                    join FLOW_GROUPS t3  on t2.机构ID = t3.机构ID and t3.类型 = 1
                    where t1.工号 = '{0}'", EscapeSql(info.itcode));
                DataTable dtUser = db.ExecuteDataTable(sql, ref msg);

                // Here an unknown 工号 keeps creater "admin", ID 1 and 平台管理员, without the user-table
                // fallback that IndoorReplacement uses.
                if (dtUser != null && dtUser.Rows.Count > 0)
                {
                    creater = dtUser.Rows[0]["名称"].ToString();
                    createId = DBTool.ToInt(dtUser.Rows[0]["用户ID"]);
                    createDepartment = dtUser.Rows[0]["部门"].ToString();
                }

                string station = "";
                sql = string.Format("select 处理站点 from {0} where 工程编号='{1}'", eventTable, EscapeSql(info.code));
                station = DBTool.ToString(db.ExecuteScalar(sql, ref msg));
                if (string.IsNullOrEmpty(station))
                {
                    List<string> stationList = GetStation(db, createId.ToString()).getMe;
                    if (stationList.Count > 0)
                    {
                        station = stationList[0];
                    }
                }
                // The check time is converted and written back to info before either branch reads
                // it.
                info.checkTime = DBTool.ToDateString(info.checkTime);

                string picture = "";
                // File URLs are joined with commas and the trailing comma is trimmed: a.jpg and
                // b.jpg give "a.jpg,b.jpg", and an empty list gives "". A null picture list throws
                // inside the try and returns 0002.
                foreach (ApplyFileInfo item in info.picture)
                {
                    picture += item.fileUrl + ",";
                }
                picture = picture.Trim(",".ToCharArray());
                if (count > 0)
                {
                    // Existing and new pipe material and diameter are each packed into one text,
                    // for example 管材：PE,管径：110. The acceptance status is the fixed 交验完成, and the
                    // 工程编号 value also appears in both the SET list and the WHERE clause.
                    sql = string.Format(@"update {0} 
                                        set 处理站点='{1}', 工程编号='{2}', 工程名称='{3}', 工程地点='{4}', 工程范围='{5}',
                                            工程性质='{6}', 施工队伍='{7}', 施工方负责人='{8}', 设计压力='{9}',
                                            长度='{10}', 管道性质='{11}', 现场管理员='{12}', 现场管理员电话='{13}', 
                                            现场图片='{14}', 已建管道材质及管径='{15}', 新建管道材质及管径='{16}', 验收时间='{17}', 
                                            验收情况 = '{18}', 验收详情 = '{19}',
                                            上报人名称='{20}', 上报人部门='{21}', 上报时间 = '{22}', 更新时间 = '{23}', 碰接置换状态 = '{24}'
                                            where 工程编号='{25}'",
                                            eventTable, EscapeSql(station), EscapeSql(info.code), EscapeSql(info.name), EscapeSql(info.address), EscapeSql(info.range), EscapeSql(info.projectProperty), EscapeSql(info.builder), EscapeSql(info.constructionCaptain), EscapeSql(info.designPressure),
                                            EscapeSql(info.lenth), EscapeSql(info.pipeProperty), EscapeSql(info.manager), EscapeSql(info.managerTel), EscapeSql(picture), EscapeSql("管材：" + info.existingMatrial + ",管径：" + info.existingDiameter), EscapeSql("管材：" + info.newMatrial + ",管径：" + info.newDiameter), EscapeSql(info.checkTime),
                                            EscapeSql(info.checkSituation), EscapeSql(info.checkDetails), EscapeSql(creater), EscapeSql(createDepartment), createAt, createAt, "交验完成", EscapeSql(info.code));

                    db.ExecuteNonQuery(sql, ref msg);

                    if (!string.IsNullOrEmpty(msg))
                    {
                        throw new Exception(msg);
                    }

                    // The event code links the work order to its meter rows, so meters are
                    // rewritten only when the existing row already has one.
                    sql = string.Format("select 事件编号 from {0} where 工程编号='{1}'", eventTable, EscapeSql(info.code));
                    string eventCode = DBTool.ToString(db.ExecuteScalar(sql, ref msg));
                    if (!string.IsNullOrEmpty(eventCode))
                    {
                        // Deleting before inserting makes a repeated acceptance replace the meter
                        // list rather than append to it.
                        sql = string.Format("delete from 工商户置换表具记录表 where 事件编号 = '{0}'", EscapeSql(eventCode));
                        db.ExecuteNonQuery(sql, ref msg);

                        string sqls = "";
                        // All inserts are joined into one space-separated batch and sent in a
                        // single ExecuteNonQuery. For two meters the batch holds two insert
                        // statements.
                        for (int i = 0; i < meterInfo.Count; i++)
                        {
                            sqls += string.Format(@"insert into 工商户置换表具记录表 (事件编号, 类型, 型号) values('{0}','{1}','{2}') ", EscapeSql(eventCode), EscapeSql(meterInfo[i].meterType), EscapeSql(meterInfo[i].spec));
                        }
                        db.ExecuteNonQuery(sqls, ref msg);
                    }
                }
                else
                {
                    EventInfoPostParam eInfo = new EventInfoPostParam();
                    eInfo.DataParam = new FlowInfoPostParam();
                    eInfo.TableName = eventTable;
                    eInfo.EventName = eventName;
                    eInfo.DataParam.caseInfo.UserID = createId;
                    // The acceptance status goes in with the other insert values, so a new row
                    // starts at 交验完成.
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("碰接置换状态", "交验完成"));
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("处理站点", station));
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("工程编号", info.code));
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("工程名称", info.name));
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("工程地点", info.address));
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("工程范围", info.range));
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("工程性质", info.projectProperty));
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("施工队伍", info.builder));
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("施工方负责人", info.constructionCaptain));
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("设计压力", info.designPressure));
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("长度", info.lenth));
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("管道性质", info.pipeProperty));
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("现场管理员", info.manager));
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("现场管理员电话", info.managerTel));
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("现场图片", picture));
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("已建管道材质及管径", "管材：" + info.existingMatrial + ",管径：" + info.existingDiameter));
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("新建管道材质及管径", "管材：" + info.newMatrial + ",管径：" + info.newDiameter));
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("验收时间", info.checkTime));
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("验收情况", info.checkSituation));
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("验收详情", info.checkDetails));


                    eInfo.BizCode = bizCode;
                    int eventID = 0;
                    string EventCode = "";

                    if (SaveEventData(db, eInfo, creater, createDepartment, out eventID, out EventCode) < 1)
                    {
                        throw new Exception("数据插入失败,可能是字段不符");
                    }

                    // Meter rows are keyed by EventCode, which exists only after SaveEventData has
                    // inserted and numbered the row; on this path they go to 置换表具记录表.
                    if (eventID > 0)
                    {
                        string sqls = "";
                        for (int i = 0; i < meterInfo.Count; i++)
                        {
                            sqls += string.Format(@"insert into 置换表具记录表 (事件编号, 类型, 型号) values('{0}','{1}','{2}') ", EscapeSql(EventCode), EscapeSql(meterInfo[i].meterType), EscapeSql(meterInfo[i].spec));
                        }
                        db.ExecuteNonQuery(sqls, ref msg);

                        // This must run after SaveEventData, which writes 事件状态 待处理. It overrides
                        // that status to 未激活 for orders created by acceptance.
                        sqls = string.Format(@"update {0} set 事件状态 = '未激活' where 事件编号='{1}'", eventTable, EscapeSql(EventCode));
                        db.ExecuteNonQuery(sqls, ref msg);
                    }
                }
            }
            catch (Exception ex)
            {
                rInfo.status = false;
                rInfo.errorCode = "0002";
                rInfo.errorMessage = ex.Message;
            }

            return rInfo;
        }

        #endregion
        #region 碰接申请

        /// <summary>
        /// 碰接申请
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        [OperationContract]
        public ResultInfo CollisionApply(CollisionApplyInfo info)
        {
            // Creates or refreshes the 碰接申请 work order for info.code with 碰接置换状态 待碰接;
            // ProjectAcceptance later moves the same row to 交验完成. Validation and error codes match
            // the other work-order operations, and an unknown 工号 keeps the admin defaults.
            ResultInfo rInfo = new ResultInfo();
            rInfo.status = true;

            if (string.IsNullOrEmpty(info.companyCode))
            {
                rInfo.status = false;
                rInfo.errorCode = "0001";
                rInfo.errorMessage = "企业代码不能为空";
                return rInfo;
            }

            try
            {
                string sql = "";
                string msg = "";

                sql = "SELECT * FROM CIV_SAP_企业数据库配置表 WHERE 企业代码='" + EscapeSql(info.companyCode) + "'";
                DataTable dtConfig = DatabaseHelper.Instance.ExecuteDataTable(sql, ref msg);

                if (!string.IsNullOrEmpty(msg))
                {
                    throw new Exception(msg);
                }

                if (dtConfig == null || dtConfig.Rows.Count == 0)
                {
                    rInfo.status = false;
                    rInfo.errorCode = "-1000";
                    rInfo.errorMessage = "没有查询到企业代码对应的配置";

                    return rInfo;
                }

                DataRow dr = dtConfig.Rows[0];
                DatabaseHelper db = new DatabaseHelper(
                                                       string.Format(
                                                       "server={0};database={1};uid={2};pwd={3}",
                                                       dr["数据库IP"],
                                                       dr["数据库名称"],
                                                       dr["用户名"],
                                                       dr["密码"]
                                                       ));

                sql = string.Format(@"select 业务编码,事件名称,事件主表 from 工单事件配置表 where 事件名称='{0}'", "碰接申请");
                DataTable dt = db.ExecuteDataTable(sql, ref msg);

                if (dt == null || dt.Rows.Count == 0)
                {
                    throw new Exception("未查询到相应的事件");
                }

                string bizCode = dt.Rows[0]["业务编码"].ToString();
                string eventName = dt.Rows[0]["事件名称"].ToString();
                string eventTable = dt.Rows[0]["事件主表"].ToString();

                sql = string.Format(@"select count(*) from {0} where 工程编号='{1}'", eventTable, EscapeSql(info.code));
                int count = DBTool.ToInt(db.ExecuteScalar(sql, ref msg));

                string creater = "admin";
                int createId = 1;
                string createDepartment = "平台管理员";
                string createAt = DateTime.Now.ToString();

                //查询用户
                sql = string.Format(@"select t1.用户ID,t1.名称,t3.名称 as 部门 from 
                    FLOW_USERS t1 
                    join FLOW_USER_ROLE t2 on t1.用户ID = t2.用户ID
                    join FLOW_GROUPS t3  on t2.机构ID = t3.机构ID and t3.类型 = 1
                    where t1.工号 = '{0}'", EscapeSql(info.itcode));
                DataTable dtUser = db.ExecuteDataTable(sql, ref msg);

                if (dtUser != null && dtUser.Rows.Count > 0)
                {
                    creater = dtUser.Rows[0]["名称"].ToString();
                    createId = DBTool.ToInt(dtUser.Rows[0]["用户ID"]);
                    createDepartment = dtUser.Rows[0]["部门"].ToString();
                }

                string station = "";
                sql = string.Format("select 处理站点 from {0} where 工程编号='{1}'", eventTable, EscapeSql(info.code));
                station = DBTool.ToString(db.ExecuteScalar(sql, ref msg));
                if (string.IsNullOrEmpty(station))
                {
                    List<string> stationList = GetStation(db, createId.ToString()).getMe;
                    if (stationList.Count > 0)
                    {
                        station = stationList[0];
                    }
                }
                // All three times are converted with DBTool.ToDateString and written back to info
                // before either branch uses them.
                info.applyTime = DBTool.ToDateString(info.applyTime);
                info.planStartTime = DBTool.ToDateString(info.planStartTime);
                info.planEndTime = DBTool.ToDateString(info.planEndTime);

                // The scheme file URLs are joined the same way as acceptance pictures:
                // comma-separated, with the trailing comma trimmed, and "" for an empty list.
                string scheme = "";
                foreach (ApplyFileInfo item in info.constructionScheme)
                {
                    scheme += item.fileUrl + ",";
                }
                scheme = scheme.Trim(",".ToCharArray());
                if (count > 0)
                {

                    // Updating an existing row resets 碰接置换状态 to 待碰接 and 事件状态 to 待处理, so
                    // re-applying returns the project to the pending state. It also overwrites the
                    // reporter and timestamps with the current caller's.
                    sql = string.Format(@"update {0} 
                                        set 处理站点='{1}', 工程编号='{2}', 碰接点='{3}', 碰接点位置='{4}', 碰接置换状态 = '{5}', 碰接点敷设方式='{6}',
                                        碰接总体方案='{7}', 工程是否具备通气条件='{8}', 不具备原因='{9}', 是否立即置换='{10}',
                                        起止点='{11}', 申请碰接时间='{12}', 计划碰接开始时间='{13}', 计划碰接结束时间 = '{14}',
                                        上报人名称='{15}', 上报人部门='{16}', 上报时间 = '{17}', 更新时间 = '{18}', 事件状态 = '{19}'
                                        where 工程编号='{20}'", eventTable, EscapeSql(station), EscapeSql(info.code), EscapeSql(info.collisionPoint), EscapeSql(info.collisionPosition),
                                        "待碰接", EscapeSql(info.layingWay), EscapeSql(scheme), EscapeSql(info.haveCondition), EscapeSql(info.reason), EscapeSql(info.replaceImmediate), EscapeSql(info.startEndPoint), EscapeSql(info.applyTime), EscapeSql(info.planStartTime), EscapeSql(info.planEndTime),
                                        EscapeSql(creater), EscapeSql(createDepartment), createAt, createAt, "待处理", EscapeSql(info.code));

                    db.ExecuteNonQuery(sql, ref msg);

                    if (!string.IsNullOrEmpty(msg))
                    {
                        throw new Exception(msg);
                    }
                }
                else
                {
                    // A new application carries 待碰接 among the inserted values. The event code,
                    // 事件状态 待处理 and the reporter fields are then set by SaveEventData.
                    EventInfoPostParam eInfo = new EventInfoPostParam();
                    eInfo.DataParam = new FlowInfoPostParam();
                    eInfo.TableName = eventTable;
                    eInfo.EventName = eventName;
                    eInfo.DataParam.caseInfo.UserID = createId;
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("碰接置换状态", "待碰接"));
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("处理站点", station));
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("工程编号", info.code));
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("碰接点", info.collisionPoint));
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("碰接点位置", info.collisionPosition));
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("碰接点敷设方式", info.layingWay));
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("碰接总体方案", scheme));
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("工程是否具备通气条件", info.haveCondition));
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("不具备原因", info.reason));
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("是否立即置换", info.replaceImmediate));
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("起止点", info.startEndPoint));
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("申请碰接时间", info.applyTime));
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("计划碰接开始时间", info.planStartTime));
                    eInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("计划碰接结束时间", info.planEndTime));

                    eInfo.BizCode = bizCode;
                    int eventID = 0;
                    string EventCode = "";

                    if (SaveEventData(db, eInfo, creater, createDepartment, out eventID, out EventCode) < 1)
                    {
                        throw new Exception("数据插入失败,可能是字段不符");
                    }
                }
            }
            catch (Exception ex)
            {
                rInfo.status = false;
                rInfo.errorCode = "0002";
                rInfo.errorMessage = ex.Message;
            }

            return rInfo;
        }

        #endregion
        #region 公共方法

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(object value)
        {
            // Null stays null, and string.Format renders a null argument as an empty string, so an
            // absent field is written as ''. Any other object is converted with ToString before
            // single quotes are doubled: O'Neil becomes O''Neil.
            if (value == null)
            {
                return null;
            }

            return value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// 获取当前用户的站点
        /// </summary>
        /// <param name="db"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public static Results<string> GetStation(DatabaseHelper db, string userID)
        {
            // Lists the names of the user's 类型 2 organizations that start with 站点_. In the LIKE
            // pattern, [_] matches a literal underscore instead of any single character. userID is
            // placed without quotes, so it must be numeric text, as in the callers'
            // createId.ToString(). A user with no stations gets an empty list.
            Results<string> station = new Results<string>();

            string msg = "";
            string returnStr = "";

            string cmdText = string.Format(@"select FLOW_GROUPS.名称 from 
                                                        FLOW_USERS,FLOW_USER_ROLE,FLOW_GROUPS
                                                        where FLOW_USERS.用户ID = FLOW_USER_ROLE.用户ID
                                                        and FLOW_GROUPS.机构ID = FLOW_USER_ROLE.机构ID
                                                        and FLOW_GROUPS.类型 = 2
                                                        and FLOW_USERS.用户ID = {0}
                                                        and FLOW_GROUPS.名称 like '站点[_]%'", EscapeSql(userID));
            DataTable dataTable = db.ExecuteDataTable(cmdText, ref msg);
            if (!string.IsNullOrWhiteSpace(msg))
            {
                station.say.statusCode = "1004";
                station.say.statusCode = msg;

                // On failure the list holds one empty entry, which callers checking Count > 0 then
                // take as an empty station.
                station.getMe.Add(returnStr);

                return station;
            }
            else if (dataTable == null)
            {
                station.say.statusCode = "1005";
                station.say.statusCode = "EX" + station.say.statusCode + "：没有查到当前用户的角色...";

                station.getMe.Add(returnStr);

                return station;
            }

            foreach (DataRow dataRow in dataTable.Rows)
            {
                string _station = dataRow["名称"].ToString();
                station.getMe.Add(_station);
            }

            return station;
        }

        /// <summary>
        /// 通过用户ID获取一个用户的站点
        /// </summary>
        /// <param name="db"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public static string GetUserStationByUserID(DatabaseHelper db, string userID)
        {
            // Builds a comma-wrapped list of the same 站点_ groups that GetStation returns: 站点_A and
            // 站点_B give ",站点_A,站点_B,", so every name sits between two commas. No rows or a null
            // table gives "" rather than a lone ",".
            string station = "";
            string cmdText = string.Format(@"select FLOW_GROUPS.名称 from 
                                                FLOW_USERS,FLOW_USER_ROLE,FLOW_GROUPS
                                                where FLOW_USERS.用户ID = FLOW_USER_ROLE.用户ID
                                                and FLOW_GROUPS.机构ID = FLOW_USER_ROLE.机构ID
                                                and FLOW_GROUPS.类型 = 2
                                                and FLOW_USERS.用户ID = {0}
                                                and FLOW_GROUPS.名称 like '站点[_]%'", EscapeSql(userID));
            DataTable dataTable = db.ExecuteDataTable(cmdText);
            if (dataTable == null || dataTable.Rows.Count < 1)
            {
                return "";
            }

            foreach (DataRow dataRow in dataTable.Rows)
            {
                string _station = dataRow["名称"].ToString();

                // The IndexOf test repeats the LIKE filter in memory; a name containing 站点_
                // anywhere is kept.
                if (_station.IndexOf("站点_") > -1)
                {
                    station = station + _station + ",";
                }
            }
            return ("," + station);
        }

        /// <summary>
        /// 保存事件数据
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static int SaveEventData(DatabaseHelper db, EventInfoPostParam param, string userName, string userDepartment, out int eventID, out string eventCode)
        {
            // Inserts a new work-order row from param, then completes it with a second statement.
            // The method returns 0 with default outputs when there is nothing to insert or no ID
            // came back, and 1 otherwise, even if the optional pinning step fails.
            eventID = 0;
            eventCode = "";
            string msg = "";

            // With no values there is nothing to insert, so the method stops before touching the
            // database and both outputs stay at their defaults.
            if (param.DataParam.flowNodeMeta.Values.Count < 1)
            {
                return 0;
            }

            string time = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            //上报站点
            string station = GetUserStationByUserID(db, param.DataParam.caseInfo.UserID.ToString());

            //插入事件生成事件ID
            string eventSql = FlowConfigOper.GetInsertIntoSql(null, param.TableName, param.DataParam);
            // SELECT @@IDENTITY is appended to the same batch as the insert, so the number read
            // back is the identity just generated on this connection.
            eventID = DBTool.ToInt(db.ExecuteScalar(eventSql + "SELECT @@IDENTITY;"));
            int ID = Convert.ToInt32(eventID);
            if (ID <= 0)
            {
                return 0;
            }

            // Substring(2, 2) takes the last two digits of the four-digit year, and {0:0000000}
            // pads the ID to seven digits. With BizCode X1 and ID 42 the code is X1, then the two
            // year digits, then 0000042. IDs above 9999999 print in full and make the code longer.
            eventCode = param.BizCode + System.DateTime.Now.Year.ToString().Substring(2, 2) + string.Format("{0:0000000}", ID);

            // The second statement fills in what the generic insert leaves out: the generated
            // code, event name, reporter station, 事件状态 待处理, reporter and both timestamps. It also
            // clears 更新状态 and targets the new row by its numeric ID.
            string cmdText = string.Format(@"update {0} set 事件编号='{1}',事件名称='{2}',上报站点='{3}',事件状态='待处理',上报人名称='{4}',上报人部门='{5}',上报时间='{6}',更新时间='{7}',更新状态='' where ID={8}",
                                            param.TableName, EscapeSql(eventCode), EscapeSql(param.EventName), EscapeSql(station), EscapeSql(userName), EscapeSql(userDepartment), time, time, eventID);
            db.ExecuteNonQuery(cmdText);

            //看是否存在置顶
            try
            {
                // Pinning runs only when the config table has a 置顶条件 column, this event's
                // condition is not blank, and the event table has a 是否置顶 column.
                if (db.ExistColumn("工单事件配置表", "置顶条件", out msg))
                {
                    cmdText = string.Format(@"select 置顶条件 from 工单事件配置表 where 事件名称 = '{0}'", EscapeSql(param.EventName));
                    string topWhere = DBTool.ToString(db.ExecuteScalar(cmdText));
                    if (!string.IsNullOrWhiteSpace(topWhere) && db.ExistColumn(param.TableName, "是否置顶", out msg))
                    {
                        // The flag is first cleared and then set to 1 only if the new row also
                        // satisfies the configured condition. That condition is inserted as a SQL
                        // predicate inside parentheses, so a condition such as X = 1 pins the row
                        // only when its X column equals 1.
                        cmdText = string.Format(@"update {0} set 是否置顶 = 0 where 事件编号 = '{1}'", param.TableName, EscapeSql(eventCode));
                        db.ExecuteNonQuery(cmdText);

                        cmdText = string.Format(@"update {0} set 是否置顶 = 1 where 事件编号 = '{1}' and ({2})", param.TableName, EscapeSql(eventCode), topWhere);
                        db.ExecuteNonQuery(cmdText);
                    }
                }
            }
            catch (System.Exception)
            {
            }

            // Any failure in the pinning step is swallowed by the empty catch above, so the row is
            // still reported as saved with 1.
            return 1;
        }
        #endregion
    }
}
