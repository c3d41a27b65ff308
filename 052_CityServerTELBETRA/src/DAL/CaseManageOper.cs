/*
 * Serves a pipe network back office: queries for pipeline construction projects, hydrant discharge
 * records and configurable ledgers, plus jobs that copy GIS asset tables and SCADA station,
 * sensor, real-time and daily history tables into a middle database. Query methods read form
 * fields or arguments, append filter clauses to SQL text, count matches, optionally wrap the SQL
 * for paging, and then map DataTable rows to models or pass the table to an Excel exporter. Sync
 * methods use the three static connection strings and load source and target tables whole. They
 * insert new keys and update existing ones in batches of 900, then delete target keys missing from
 * the source. Failures come back as errMsg/statusCode pairs or Status objects, except that sync
 * methods rethrow exceptions.
 */
using CityServer.DataTypes;
using CityServer.LogManager;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TelnoDex;

using Peldavia.MapGISCitySvr.Lawer;
using Robot;
using System.IO;
using System.Web;
using System.Collections.Specialized;
using CityServer.Lawer;
using CityServer.ExportExcel;
using Newtonsoft.Json;
using System.Data;
using System.ServiceModel.Web;
using Newtonsoft.Json.Linq;
using CityWorkFlow;

namespace CityServer.TELBETRA.DAL
{
    /// <summary>
    /// Holds no instance fields, only the static connection strings below, so an instance can be
    /// created per call; each query and sync method builds its own SQL and tables.
    /// </summary>
    class CaseManageOper
    {
        /// <summary>
        /// Connection string for the middle database that every Sync method writes into; it is
        /// resolved once through ConnectionStringManager when the class is first used.
        /// </summary>
        public static string middleDB = ConnectionStringManager.GetConnString("middleDB");
        /// <summary>
        /// Source connection for the GIS asset tables read by SyncGD through SyncCover.
        /// </summary>
        public static string gdb = ConnectionStringManager.GetConnString("gdb");
        /// <summary>
        /// Source connection for the station, sensor, SensorRealTime and daily HIS tables read by
        /// the SCADA sync methods.
        /// </summary>
        public static string scada = ConnectionStringManager.GetConnString("scada");

        /// <summary>
        /// Doubles every single quote so a value placed between quotes in SQL text does not end the
        /// literal; for example a'b becomes a''b. Null stays null, so callers can keep using
        /// IsNullOrWhiteSpace to skip filters that are absent.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #region 管网养护施工管理
        /// <summary>
        /// 获取养护承办人列表
        /// </summary>
        public List<string> TELBETRA_GetUndertaker(out string errMsg, out string statusCode)
        {
            // Both out parameters start at success values so every return path leaves them set;
            // only the query error and exception paths overwrite them, and those paths return null
            // instead of a list.
            errMsg = "";
            statusCode = "0000";
            string sql = "";
            List<string> rt = new List<string>();
            try
            {
                // Collects the distinct undertaker display names from workflow rows whose 流程ID is
                // 23, resolving 承办人ID to a name through FLOW_USERS.
                sql = @"select distinct FLOW_USERS.名称 from LANDFLOWGLOB 
                left join FLOWNODE on FLOWNODE.活动ID=LANDFLOWGLOB.活动ID
                left join FLOW_USERS on FLOW_USERS.用户ID=LANDFLOWGLOB.承办人ID where LANDFLOWGLOB.流程ID=23";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                // DatabaseHelper reports failure through errMsg rather than by throwing, so the
                // text has to be checked before the table is used. Throughout this class CX codes
                // mark query failures and EX1001 marks an exception.
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    errMsg = "查询错误:" + errMsg;
                    statusCode = "CX1001";
                    return null;
                }
                // Each distinct name becomes one list entry, in whatever order the database
                // returns them, because the query has no ORDER BY.
                foreach (DataRow row in dt.Rows)
                {
                    string undertaker = DBTool.ToString(row["名称"]);
                    rt.Add(undertaker);
                }
                return rt;
            }
            catch (Exception ex)
            {
                // Exceptions return null with the raw exception message and code EX1001.
                errMsg = ex.Message;
                statusCode = "EX1001";
                return null;
            }
        }

        /// <summary>
        /// 获取施工配置表
        /// </summary>
        /// <returns></returns>
        public List<Model.engineerManagement> TELBETRA_GetContentConfig(out string errMsg, out string statusCode)
        {
            // Builds the option lists for the construction filter form: project names, owner units
            // and owner representatives, each a distinct non-empty set taken from 管道建设工程管理.
            errMsg = "";
            statusCode = "0000";
            string sql = "";
            List<Model.engineerManagement> rt = new List<Model.engineerManagement>();
            // One model object carries all three lists, so on success the returned list always
            // holds exactly one element.
            Model.engineerManagement rtrow = new Model.engineerManagement();
            List<string> engineer=new List<string>();//项目列表
            List<string> ownerunit = new List<string>();//业主单位
            List<string> ownerdeputy = new List<string>();//业主代表
            DataTable dt2, dt3;
            try
            {
                //项目列表
                sql = "select distinct 工程名称 from 管道建设工程管理 where 工程名称!=''";
                // The != '' condition drops empty strings. Comparisons with NULL are never true,
                // so NULL names are dropped as well.
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    errMsg = "查询工程名称错误:" + errMsg;
                    statusCode = "CX1001";
                    return null;
                }
                foreach (DataRow row in dt.Rows)
                {
                    string data = DBTool.ToString(row["工程名称"]);
                    engineer.Add(data);
                }
                //业主单位
                sql = "select distinct 业主单位 from 管道建设工程管理 where 业主单位!=''";
                // Each of the three queries has its own code, CX1001 to CX1003, so the caller can
                // tell which list failed. A failure returns before the later queries run.
                dt2 = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    errMsg = "查询业主单位错误:" + errMsg;
                    statusCode = "CX1002";
                    return null;
                }
                foreach (DataRow row in dt2.Rows)
                {
                    string data = DBTool.ToString(row["业主单位"]);
                    ownerunit.Add(data);
                }
                //业主代表
                sql = "select distinct 业主代表 from 管道建设工程管理 where 业主代表!=''";
                dt3 = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    errMsg = "查询业主代表错误:" + errMsg;
                    statusCode = "CX1003";
                    return null;
                }
                foreach (DataRow row in dt3.Rows)
                {
                    string data = DBTool.ToString(row["业主代表"]);
                    ownerdeputy.Add(data);
                }
                // The lists are attached only after all three queries succeed, so a partial result
                // is never returned.
                rtrow.engineerName = engineer;
                rtrow.ownerUnit = ownerunit;
                rtrow.ownerDeputy = ownerdeputy;
                rt.Add(rtrow);
                return rt;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                statusCode = "EX1001";
                return null;
            }
        }

        /// <summary>
        /// 获取工程管理表
        /// </summary>
        public List<Model.engineerManaTable> TELBETRA_GetEngineerTable(System.IO.Stream request, out int totalNum, out string errMsg, out string statusCode)
        {
            // Returns one page of construction projects with their current workflow step and
            // feedback strings, filtered by form fields posted in the request body; totalNum
            // receives the unpaged match count. On query failure it returns null with CX1001. Any
            // exception, including a non-numeric page field, returns null with EX1001.
            errMsg = "";
            statusCode = "0000";
            totalNum = 0;
            string reportDateFrom = "";//上报日期起
            string reportDateTo = "";//上报日期至
            string dateFrom = "";//统计日期起
            string dateTo = "";//统计日期至
            string sortFields = "";//排序字段
            string direction = "";//排序方式
            string nodename = "";//当前节点
            string undertaker = "";//承办人
            string engineerName = "";//项目列表				
            string ownerUnit = "";//业主单位				
            string ownerDeputy = "";//业主代表				
            string eventInfo = "";//口径配置
            int pageIndex = 0;
            int pageSize = 0;
            string sql = "";
            List<Model.engineerManaTable> rt = new List<Model.engineerManaTable>();
            try
            {
                // Reads the whole body as text with Encoding.Default, the platform's default
                // encoding, so the client's form encoding must match it for Chinese values to
                // compare equal to database text.
                string postData = (new System.IO.StreamReader(request, System.Text.Encoding.Default)).ReadToEnd();
                // ParseQueryString URL-decodes key=value pairs. An absent key yields null,
                // EscapeSql keeps it null, and the IsNullOrWhiteSpace checks below then skip that
                // filter.
                NameValueCollection nc = HttpUtility.ParseQueryString(postData);
                reportDateFrom = EscapeSql(nc["reportDateFrom"]);
                reportDateTo = EscapeSql(nc["reportDateTo"]);
                dateFrom = EscapeSql(nc["dateFrom"]);
                dateTo = EscapeSql(nc["dateTo"]);
                // sortFields is passed only to the paging helper. For direction, the only thing
                // that matters is whether it equals desc exactly; any other value passes false as
                // the descending flag.
                sortFields = nc["sortFields"];
                direction = nc["direction"];
                nodename = EscapeSql(nc["nodeName"]);
                undertaker = EscapeSql(nc["undertaker"]);
                engineerName = EscapeSql(nc["engineerName"]);
                ownerUnit = EscapeSql(nc["ownerUnit"]);
                ownerDeputy = EscapeSql(nc["ownerDeputy"]);
                eventInfo = EscapeSql(nc["eventInfo"]);
                // Convert.ToInt32 turns a missing value into 0, which disables paging below. A
                // non-numeric value throws and is handled by the catch as EX1001.
                pageIndex = Convert.ToInt32(nc["pageIndex"]);
                pageSize = Convert.ToInt32(nc["pageSize"]);
                // Derived table T unions two sources: each project joined to its case in
                // FLOWDOINGCASE, and each project joined to LANDFLOWGLOB rows flagged 历史标志=1 and
                // 现状标志=1, with step and user names resolved. The sy, gdpt and cxxd joins add
                // per-order strings built with FOR XML PATH(''), one entry per feedback row, with
                // times in style 120 (yyyy-mm-dd hh:mi:ss). For example, two pressure tests give
                // '<time> <conclusion>,<time> <conclusion>,' with a trailing comma.
                sql = @"select  T.*,sy.试压反馈,gdpt.碰头反馈,cxxd.冲洗反馈 from (select M.*,flows.承办人,flows.活动名称 from 管道建设工程管理 M
                left join FLOWDOINGCASE flows on M.工单编号=flows.案件编号 
                union all
                select M.*,FLOW_USERS.名称 as 承办人,FLOWNODE.节点名称 as 活动名称 from 管道建设工程管理 M
                left join LANDFLOWGLOB land on M.工单编号=land.案件编号
                left join FLOWNODE on FLOWNODE.活动ID=land.活动ID
                left join FLOW_USERS on FLOW_USERS.用户ID=land.承办人ID  where land.历史标志=1 and land.现状标志=1) T
                left join (SELECT distinct 工单编号,
                (SELECT 试压反馈+',' FROM (select 工单编号, concat(concat(convert(varchar(100),试压时间,120),' '),试压结论) as 试压反馈 from 管道工程试压反馈表) T
                WHERE 工单编号=A.工单编号 
                FOR XML PATH('')) AS 试压反馈
                FROM (select 工单编号, concat(concat(convert(varchar(100),试压时间,120),' '),试压结论) as 试压反馈 from 管道工程试压反馈表) A ) sy
                on sy.工单编号=T.工单编号
                left join (
                SELECT 工单编号,
                (SELECT convert(varchar(100),碰头时间,120)+',' FROM 管道工程碰头反馈表
                WHERE 工单编号=A.工单编号 
                FOR XML PATH('')) AS 碰头反馈
                FROM 管道工程碰头反馈表 A ) gdpt on gdpt.工单编号=T.工单编号
                left join (SELECT 工单编号,
                (SELECT 冲洗反馈+',' FROM (select 工单编号, concat(concat(convert(varchar(100),冲洗时间,120),' '),冲洗结论) as 冲洗反馈 from 管道工程冲洗消毒反馈表) T
                WHERE 工单编号=A.工单编号 
                FOR XML PATH('')) AS 冲洗反馈
                FROM (select 工单编号, concat(concat(convert(varchar(100),冲洗时间,120),' '),冲洗结论) as 冲洗反馈 from 管道工程冲洗消毒反馈表) A ) cxxd 
                on cxxd.工单编号=T.工单编号
                where 活动名称!='NULL'";
                // The base WHERE already exists, so every filter is appended beginning with ' and
                // '. Its 活动名称!='NULL' test also drops rows whose step is SQL NULL, such as
                // first-branch projects that have no case.
                if (!string.IsNullOrWhiteSpace(undertaker))
                {
                    sql += " and 承办人='" + undertaker + "'";
                }
                // A step name filters on that step and also decides which column pair receives the
                // four date bounds; without a step name, all date bounds are ignored.
                if (!string.IsNullOrWhiteSpace(nodename))
                {
                    sql += " and 活动名称='" + nodename + "'";
                    string datetime = "";//时间字段
                    string findcolumn = "";//查询字段
                    // Maps each step to two columns: datetime receives the reporting bounds and
                    // findcolumn receives the statistics bounds. Steps ending in -先 use the same
                    // columns as their plain counterparts. A step not listed here leaves both
                    // columns empty.
                    switch (nodename)
                    {
                        case "提交管线需求":
                            datetime = "管线需求开始时间";
                            findcolumn = "提交管线需求时间";
                            break;
                        case "综合方案设计":
                            datetime = "综合方案设计开始时间";
                            findcolumn = "管综设计审查提交时间";
                            break;
                        case "方案图审查":
                            datetime = "方案图审查开始时间";
                            findcolumn = "方案图审查提交时间";
                            break;
                        case "初步设计图审查":
                            datetime = "初步设计审查开始时间";
                            findcolumn = "初步设计审查提交时间";
                            break;
                        case "施工图审查-先":
                            datetime = "施工图审查开始时间";
                            findcolumn = "施工图审查提交时间";
                            break;
                        case "材料进场验收-先":
                            datetime = "材料进场开始时间";
                            findcolumn = "材料进场验收";
                            break;
                        case "施工图审查":
                            datetime = "施工图审查开始时间";
                            findcolumn = "施工图审查提交时间";
                            break;
                        case "材料进场验收":
                            datetime = "材料进场开始时间";
                            findcolumn = "材料进场验收";
                            break;
                        case "试压-先":
                            datetime = "试压接单时间";
                            findcolumn = "试压";
                            break;
                        case "管道碰头-先":
                            datetime = "碰头接单时间";
                            findcolumn = "管道碰头";
                            break;
                        case "试压":
                            datetime = "试压接单时间";
                            findcolumn = "试压";
                            break;
                        case "管道碰头":
                            datetime = "碰头接单时间";
                            findcolumn = "管道碰头";
                            break;
                        case "冲洗消毒":
                            datetime = "管线需求开始时间";
                            findcolumn = "冲洗消毒";
                            break;
                        case "竣工验收":
                            datetime = "竣工验收会议时间";
                            findcolumn = "竣工验收";
                            break;
                        case "移交办理":
                            datetime = "管线需求开始时间";
                            findcolumn = "移交办理";
                            break;
                        case "测量数据入库":
                            datetime = "入库开始时间";
                            findcolumn = "测量数据入库";
                            break;
                    }
                    // Date bounds apply only to mapped steps; an unlisted step still filters by
                    // 活动名称 but returns rows of any date.
                    if (!string.IsNullOrWhiteSpace(datetime) && !string.IsNullOrWhiteSpace(findcolumn))
                    {
                        if (!string.IsNullOrWhiteSpace(reportDateFrom))
                        {
                            // Example: nodeName 试压 with reportDateFrom set adds ' and 试压接单时间>='
                            // plus the quoted value, and dateTo adds a <= bound on 试压. Bounds are
                            // inclusive and compared as given, so their text must suit each
                            // column's type.
                            sql += " and " + datetime + ">='" + reportDateFrom + "'";
                        }
                        if (!string.IsNullOrWhiteSpace(reportDateTo))
                        {
                            sql += " and " + datetime + "<='" + reportDateTo + "'";
                        }
                        if (!string.IsNullOrWhiteSpace(dateFrom))
                        {
                            sql += " and " + findcolumn + ">='" + dateFrom + "'";
                        }
                        if (!string.IsNullOrWhiteSpace(dateTo))
                        {
                            sql += " and " + findcolumn + "<='" + dateTo + "'";
                        }
                    }
                }
                // Project, owner unit and owner representative are exact matches, fitting the
                // option values returned by TELBETRA_GetContentConfig.
                if (!string.IsNullOrWhiteSpace(engineerName))
                {
                    sql += " and 工程名称='" + engineerName + "'";
                }
                if (!string.IsNullOrWhiteSpace(ownerUnit))
                {
                    sql += " and 业主单位='" + ownerUnit + "'";
                }
                if (!string.IsNullOrWhiteSpace(ownerDeputy))
                {
                    sql += " and 业主代表='" + ownerDeputy + "'";
                }
                // A project has five caliber slots, 口径1 to 口径5; it matches when any one slot
                // equals eventInfo exactly.
                if (!string.IsNullOrWhiteSpace(eventInfo))
                {
                    sql += " and (口径1='" + eventInfo + "' or 口径2='" + eventInfo + "' or 口径3='" + eventInfo + "' or 口径4='" + eventInfo + "' or 口径5='" + eventInfo + "')";
                }
                // The count runs on the complete filtered SQL before paging rewrites it, so
                // totalNum covers all matches rather than one page.
                totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);//获取记录总数
                //根据计算的起始页数和分页数获取数据
                if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
                {
                    // Paging applies only when size, index and a sort field are all given;
                    // otherwise every match is returned. With pageSize 20 and pageIndex 3,
                    // startIndex is 41 and endIndex is 61.
                    int startIndex = pageSize * (pageIndex - 1) + 1;
                    int endIndex = pageSize * pageIndex + 1;   //返回分页之后的数据
                    // The helper rewrites the SQL into a paged query ordered by sortFields, and
                    // its result replaces sql; the helper decides how the two bounds are applied.
                    sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startIndex, endIndex, direction == "desc");
                }
                DataTable dt2 = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    errMsg = "查询数据失败:" + errMsg;
                    statusCode = "CX1001";
                    return null;
                }
                // Each row becomes one engineerManaTable. Every column name read here must be in
                // the result, otherwise the indexer throws and the catch returns EX1001.
                foreach (DataRow row in dt2.Rows)
                {
                    Model.engineerManaTable rtrow = new Model.engineerManaTable();
                    rtrow.工程名称 = DBTool.ToString(row["工程名称"]);
                    rtrow.业主单位 = DBTool.ToString(row["业主单位"]);
                    rtrow.提交管线需求时间 = DBTool.ToString(row["提交管线需求时间"]);
                    rtrow.管综设计审查提交时间 = DBTool.ToString(row["管综设计审查提交时间"]);
                    rtrow.方案图审查提交时间 = DBTool.ToString(row["方案图审查提交时间"]);
                    rtrow.初步设计审查提交时间 = DBTool.ToString(row["初步设计审查提交时间"]);
                    rtrow.施工图审查提交时间 = DBTool.ToString(row["施工图审查提交时间"]);
                    rtrow.施工单位 = DBTool.ToString(row["施工单位"]);
                    // The model's 材料进场时间 reads the 材料进场验收 column. The three feedback fields read
                    // the concatenated strings from the sy, gdpt and cxxd joins, and these have no
                    // value for orders without feedback.
                    rtrow.材料进场时间 = DBTool.ToString(row["材料进场验收"]);
                    rtrow.试压 = DBTool.ToString(row["试压反馈"]);
                    rtrow.管道碰头 = DBTool.ToString(row["碰头反馈"]);
                    rtrow.冲洗消毒 = DBTool.ToString(row["冲洗反馈"]);
                    rtrow.竣工验收 = DBTool.ToString(row["竣工验收"]);
                    rtrow.移交办理 = DBTool.ToString(row["移交办理"]);
                    rtrow.测量数据入库 = DBTool.ToString(row["测量数据入库"]);
                    rt.Add(rtrow);
                }
                return rt;
            }
            catch (Exception ex)
            {
                // The exception message is returned without a prefix here, while the export
                // methods add 异常错误.
                errMsg = ex.Message;
                statusCode = "EX1001";
                return null;
            }
        }
        /// <summary>
        /// 导出施工进展
        /// </summary>
        /// <param name="request"></param>
        /// <param name="errMsg"></param>
        /// <param name="statusCode"></param>
        /// <returns></returns>
        public string TELBETRA_GetEngineerExport(System.IO.Stream request, out string errMsg, out string statusCode)
        {
            // Exports construction progress to Excel with the same filters as
            // TELBETRA_GetEngineerTable but without paging. It returns the file path as
            // AppConfigXml.SolutionName, a slash and the exported file name. Before export,
            // caliber slots are pivoted into one length column per diameter.
            statusCode = "0000";
            errMsg = "";
            string reportDateFrom = "";//上报日期起
            string reportDateTo = "";//上报日期至
            string dateFrom = "";//统计日期起
            string dateTo = "";//统计日期至
            string sortFields = "";//排序字段
            string direction = "";//排序方式
            string nodename = "";//当前节点
            string undertaker = "";//承办人
            string engineerName = "";//项目列表				
            string ownerUnit = "";//业主单位				
            string ownerDeputy = "";//业主代表				
            string eventInfo = "";//口径配置
            DataTable dt=new DataTable();//数据表
            string sql = "";
            try
            {
                // Selects the export columns by name and renames the feedback strings to 试压, 管道碰头
                // and 冲洗消毒; the inner query is the same as TELBETRA_GetEngineerTable's. Wrapping
                // it as T lets the appended filters refer to any inner column. The 口径/长度 pairs are
                // selected only for the pivot below.
                sql = @"select 工程名称,业主单位,业主代表,联系电话,地址,提交管线需求时间,管综设计单位,管综设计联系人,管综设计联系电话,管综设计审查提交时间,
                方案设计单位,方案设计联系人,方案设计联系电话,方案图审查提交时间,初步设计单位,初步设计联系人,初步设计联系电话,初步设计审查提交时间,
                施工图设计单位,施工图设计联系人,施工图设计联系电话,施工图审查提交时间,施工单位,施工单位联系人,施工单位联系电话,材质,管道品牌,
                阀门品牌,材料进场验收,试压反馈 as 试压,碰头反馈 as 管道碰头,冲洗反馈 as 冲洗消毒,竣工验收,移交办理,测量数据入库, 
                口径1,口径2,口径3,口径4,口径5,长度1,长度2,长度3,长度4,长度5 from (select T.*,sy.试压反馈,gdpt.碰头反馈,cxxd.冲洗反馈 from (select M.*,flows.承办人,flows.活动名称 from 管道建设工程管理 M
                left join FLOWDOINGCASE flows on M.工单编号=flows.案件编号 
                union all
                select M.*,FLOW_USERS.名称 as 承办人,FLOWNODE.节点名称 as 活动名称 from 管道建设工程管理 M
                left join LANDFLOWGLOB land on M.工单编号=land.案件编号
                left join FLOWNODE on FLOWNODE.活动ID=land.活动ID
                left join FLOW_USERS on FLOW_USERS.用户ID=land.承办人ID  where land.历史标志=1 and land.现状标志=1) T
                left join (SELECT distinct 工单编号,
                (SELECT 试压反馈+',' FROM (select 工单编号, concat(concat(convert(varchar(100),试压时间,120),' '),试压结论) as 试压反馈 from 管道工程试压反馈表) T
                WHERE 工单编号=A.工单编号 
                FOR XML PATH('')) AS 试压反馈
                FROM (select 工单编号, concat(concat(convert(varchar(100),试压时间,120),' '),试压结论) as 试压反馈 from 管道工程试压反馈表) A ) sy
                on sy.工单编号=T.工单编号
                left join (
                SELECT 工单编号,
                (SELECT convert(varchar(100),碰头时间,120)+',' FROM 管道工程碰头反馈表
                WHERE 工单编号=A.工单编号 
                FOR XML PATH('')) AS 碰头反馈
                FROM 管道工程碰头反馈表 A ) gdpt on gdpt.工单编号=T.工单编号
                left join (SELECT 工单编号,
                (SELECT 冲洗反馈+',' FROM (select 工单编号, concat(concat(convert(varchar(100),冲洗时间,120),' '),冲洗结论) as 冲洗反馈 from 管道工程冲洗消毒反馈表) T
                WHERE 工单编号=A.工单编号 
                FOR XML PATH('')) AS 冲洗反馈
                FROM (select 工单编号, concat(concat(convert(varchar(100),冲洗时间,120),' '),冲洗结论) as 冲洗反馈 from 管道工程冲洗消毒反馈表) A ) cxxd 
                on cxxd.工单编号=T.工单编号
                ) T where 活动名称!='NULL'";
                // The request is parsed after the SQL text is set. This order is fine because only
                // the filters appended afterwards depend on the parsed values.
                string postData = (new System.IO.StreamReader(request, System.Text.Encoding.Default)).ReadToEnd();
                NameValueCollection nc = HttpUtility.ParseQueryString(postData);
                reportDateFrom = EscapeSql(nc["reportDateFrom"]);
                reportDateTo = EscapeSql(nc["reportDateTo"]);
                dateFrom = EscapeSql(nc["dateFrom"]);
                dateTo = EscapeSql(nc["dateTo"]);
                sortFields = nc["sortFields"];
                direction = nc["direction"];
                nodename = EscapeSql(nc["nodeName"]);
                undertaker = EscapeSql(nc["undertaker"]);
                engineerName = EscapeSql(nc["engineerName"]);
                ownerUnit = EscapeSql(nc["ownerUnit"]);
                ownerDeputy = EscapeSql(nc["ownerDeputy"]);
                eventInfo = EscapeSql(nc["eventInfo"]);
                // Filters are appended after the closing ') T where ...', so they act on the outer
                // query and can use columns such as 承办人 that the export does not select.
                if (!string.IsNullOrWhiteSpace(undertaker))
                {
                    sql += " and 承办人='" + undertaker + "'";
                }
                if (!string.IsNullOrWhiteSpace(nodename))
                {
                    sql += " and 活动名称='" + nodename + "'";
                    string datetime = "";//时间字段
                    string findcolumn = "";//查询字段
                    // Uses the same step-to-column mapping as the paged query, so an export
                    // contains the rows the table showed for the same filters.
                    switch (nodename)
                    {
                        case "提交管线需求":
                            datetime = "管线需求开始时间";
                            findcolumn = "提交管线需求时间";
                            break;
                        case "综合方案设计":
                            datetime = "综合方案设计开始时间";
                            findcolumn = "管综设计审查提交时间";
                            break;
                        case "方案图审查":
                            datetime = "方案图审查开始时间";
                            findcolumn = "方案图审查提交时间";
                            break;
                        case "初步设计图审查":
                            datetime = "初步设计审查开始时间";
                            findcolumn = "初步设计审查提交时间";
                            break;
                        case "施工图审查-先":
                            datetime = "施工图审查开始时间";
                            findcolumn = "施工图审查提交时间";
                            break;
                        case "材料进场验收-先":
                            datetime = "材料进场开始时间";
                            findcolumn = "材料进场验收";
                            break;
                        case "施工图审查":
                            datetime = "施工图审查开始时间";
                            findcolumn = "施工图审查提交时间";
                            break;
                        case "材料进场验收":
                            datetime = "材料进场开始时间";
                            findcolumn = "材料进场验收";
                            break;
                        case "试压-先":
                            datetime = "试压接单时间";
                            findcolumn = "试压";
                            break;
                        case "管道碰头-先":
                            datetime = "碰头接单时间";
                            findcolumn = "管道碰头";
                            break;
                        case "试压":
                            datetime = "试压接单时间";
                            findcolumn = "试压";
                            break;
                        case "管道碰头":
                            datetime = "碰头接单时间";
                            findcolumn = "管道碰头";
                            break;
                        case "冲洗消毒":
                            datetime = "管线需求开始时间";
                            findcolumn = "冲洗消毒";
                            break;
                        case "竣工验收":
                            datetime = "竣工验收会议时间";
                            findcolumn = "竣工验收";
                            break;
                        case "移交办理":
                            datetime = "管线需求开始时间";
                            findcolumn = "移交办理";
                            break;
                        case "测量数据入库":
                            datetime = "入库开始时间";
                            findcolumn = "测量数据入库";
                            break;
                    }
                    if (!string.IsNullOrWhiteSpace(datetime) && !string.IsNullOrWhiteSpace(findcolumn))
                    {
                        if (!string.IsNullOrWhiteSpace(reportDateFrom))
                        {
                            sql += " and " + datetime + ">='" + reportDateFrom + "'";
                        }
                        if (!string.IsNullOrWhiteSpace(reportDateTo))
                        {
                            sql += " and " + datetime + "<='" + reportDateTo + "'";
                        }
                        if (!string.IsNullOrWhiteSpace(dateFrom))
                        {
                            sql += " and " + findcolumn + ">='" + dateFrom + "'";
                        }
                        if (!string.IsNullOrWhiteSpace(dateTo))
                        {
                            sql += " and " + findcolumn + "<='" + dateTo + "'";
                        }
                    }
                }
                if (!string.IsNullOrWhiteSpace(engineerName))
                {
                    sql += " and 工程名称='" + engineerName + "'";
                }
                if (!string.IsNullOrWhiteSpace(ownerUnit))
                {
                    sql += " and 业主单位='" + ownerUnit + "'";
                }
                if (!string.IsNullOrWhiteSpace(ownerDeputy))
                {
                    sql += " and 业主代表='" + ownerDeputy + "'";
                }
                if (!string.IsNullOrWhiteSpace(eventInfo))
                {
                    sql += " and (口径1='" + eventInfo + "' or 口径2='" + eventInfo + "' or 口径3='" + eventInfo + "' or 口径4='" + eventInfo + "' or 口径5='" + eventInfo + "')";
                }
                // Loads every matching row; the caliber pivot below edits this table in place.
                dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                // Local function that captures dt and writes a slot's length into the column for
                // its diameter in row i. The eight diameters from DN300 to DN1400 each have their
                // own column; any other non-empty caliber goes to 其他. When two slots of one row
                // name the same column, the later slot's length replaces the earlier one.
                void caliberSwitch(string caliber, int i, string length)
                {
                    // An empty caliber marks an unused slot, so no column is written.
                    if (caliber == "")
                        return;
                    switch (caliber)
                    {
                        case "DN300":
                            dt.Rows[i]["DN300(m)"] = length;
                            break;
                        case "DN400":
                            dt.Rows[i]["DN400(m)"] = length;
                            break;
                        case "DN500":
                            dt.Rows[i]["DN500(m)"] = length;
                            break;
                        case "DN600":
                            dt.Rows[i]["DN600(m)"] = length;
                            break;
                        case "DN800":
                            dt.Rows[i]["DN800(m)"] = length;
                            break;
                        case "DN1000":
                            dt.Rows[i]["DN1000(m)"] = length;
                            break;
                        case "DN1200":
                            dt.Rows[i]["DN1200(m)"] = length;
                            break;
                        case "DN1400":
                            dt.Rows[i]["DN1400(m)"] = length;
                            break;
                        default:
                            dt.Rows[i]["其他"] = length;
                            break;
                    }
                }
                // The pivot columns must exist before the loop calls caliberSwitch, because
                // assigning to a missing column throws. They are appended after the selected
                // columns, so they appear last in the sheet.
                dt.Columns.Add("DN300(m)", System.Type.GetType("System.String"));
                dt.Columns.Add("DN400(m)", System.Type.GetType("System.String"));
                dt.Columns.Add("DN500(m)", System.Type.GetType("System.String"));
                dt.Columns.Add("DN600(m)", System.Type.GetType("System.String"));
                dt.Columns.Add("DN800(m)", System.Type.GetType("System.String"));
                dt.Columns.Add("DN1000(m)", System.Type.GetType("System.String"));
                dt.Columns.Add("DN1200(m)", System.Type.GetType("System.String"));
                dt.Columns.Add("DN1400(m)", System.Type.GetType("System.String"));
                dt.Columns.Add("其他", System.Type.GetType("System.String"));
                // Example: a row with 口径1 DN300, 长度1 50, 口径2 DN700 and 长度2 12 ends with
                // DN300(m)=50 and 其他=12, and its other pivot cells stay empty.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string caliber1 = DBTool.ToString(dt.Rows[i]["口径1"]);
                    string len1 = DBTool.ToString(dt.Rows[i]["长度1"]);
                    string caliber2 = DBTool.ToString(dt.Rows[i]["口径2"]);
                    string len2 = DBTool.ToString(dt.Rows[i]["长度2"]);
                    string caliber3 = DBTool.ToString(dt.Rows[i]["口径3"]);
                    string len3 = DBTool.ToString(dt.Rows[i]["长度3"]);
                    string caliber4 = DBTool.ToString(dt.Rows[i]["口径4"]);
                    string len4 = DBTool.ToString(dt.Rows[i]["长度4"]);
                    string caliber5 = DBTool.ToString(dt.Rows[i]["口径5"]);
                    string len5 = DBTool.ToString(dt.Rows[i]["长度5"]);
                    caliberSwitch(caliber1, i, len1);
                    caliberSwitch(caliber2, i, len2);
                    caliberSwitch(caliber3, i, len3);
                    caliberSwitch(caliber4, i, len4);
                    caliberSwitch(caliber5, i, len5);
                }
                // Dropping the ten slot columns leaves only the readable columns for Excel. This
                // must come after the loop, which reads those columns.
                dt.Columns.Remove("口径1");
                dt.Columns.Remove("口径2");
                dt.Columns.Remove("口径3");
                dt.Columns.Remove("口径4");
                dt.Columns.Remove("口径5");
                dt.Columns.Remove("长度1");
                dt.Columns.Remove("长度2");
                dt.Columns.Remove("长度3");
                dt.Columns.Remove("长度4");
                dt.Columns.Remove("长度5");
				if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    errMsg = "查询数据失败:" + errMsg;
                    statusCode = "CX1001";
                    return null;
                }
                // Export2Excel sets statusCode and errMsg itself, replacing the values set above.
                // The returned path is the solution name, a slash and the file name it returns.
                return AppConfigXml.SolutionName+"/"+ CityServer.ExportExcel.ExportOper.Export2Excel(dt, "工程管理系统信息",out statusCode,out errMsg);
            }
            catch (Exception ex)
            {
                // Any exception, including a missing column during the pivot, ends here with the
                // prefixed message and a null path.
                errMsg = "异常错误:" + ex.Message;
                statusCode = "EX1001";
                return null;
            }
        }
        public List<Model.engineerManaTable> TELBETRA_GetEngineerTable2(System.IO.Stream request, out int totalNum, out string errMsg, out string statusCode)
        {
            // Variant of TELBETRA_GetEngineerTable that considers every workflow record of a
            // project, not only current ones. It keeps one row per project, taken from the
            // project's most recent record by 承办时间, and also returns that record's undertaker.
            errMsg = "";
            statusCode = "0000";
            totalNum = 0;
            string reportDateFrom = "";//上报日期起
            string reportDateTo = "";//上报日期至
            string dateFrom = "";//统计日期起
            string dateTo = "";//统计日期至
            string sortFields = "";//排序字段
            string direction = "";//排序方式
            string nodename = "";//当前节点
            string undertaker = "";//承办人
            string engineerName = "";//项目列表				
            string ownerUnit = "";//业主单位				
            string ownerDeputy = "";//业主代表				
            string eventInfo = "";//口径配置
            int pageIndex = 0;
            int pageSize = 0;
            string sql = "";
            List<Model.engineerManaTable> rt = new List<Model.engineerManaTable>();
            try
            {
                string postData = (new System.IO.StreamReader(request, System.Text.Encoding.Default)).ReadToEnd();
                NameValueCollection nc = HttpUtility.ParseQueryString(postData);
                reportDateFrom = EscapeSql(nc["reportDateFrom"]);
                reportDateTo = EscapeSql(nc["reportDateTo"]);
                dateFrom = EscapeSql(nc["dateFrom"]);
                dateTo = EscapeSql(nc["dateTo"]);
                sortFields = nc["sortFields"];
                direction = nc["direction"];
                nodename = EscapeSql(nc["nodeName"]);
                undertaker = EscapeSql(nc["undertaker"]);
                engineerName = EscapeSql(nc["engineerName"]);
                ownerUnit = EscapeSql(nc["ownerUnit"]);
                ownerDeputy = EscapeSql(nc["ownerDeputy"]);
                eventInfo = EscapeSql(nc["eventInfo"]);
                pageIndex = Convert.ToInt32(nc["pageIndex"]);
                pageSize = Convert.ToInt32(nc["pageSize"]);
                // Inner T joins each project to all its LANDFLOWGLOB rows with plain inner joins,
                // so a project without any workflow record is absent. ROW_NUMBER is partitioned by
                // ID and ordered by 承办时间 descending, so each project's latest record gets 1. The
                // base condition 1=1 lets every filter begin with ' and '.
                sql = @"select distinct T.*,sy.试压反馈,gdpt.碰头反馈,cxxd.冲洗反馈,
                Row_Number() OVER (partition by ID order by 承办时间 desc) as rank
                from (select M.*,FLOW_USERS.名称 as 承办人,FLOWNODE.节点名称 as 活动名称,land.承办时间
                from LANDFLOWGLOB land,管道建设工程管理 M,FLOWNODE,FLOW_USERS
                where M.工单编号=land.案件编号 and FLOWNODE.活动ID=land.活动ID and FLOW_USERS.用户ID=land.承办人ID )T
                left join (SELECT distinct 工单编号,
                (SELECT 试压反馈+',' FROM (select 工单编号, concat(concat(convert(varchar(100),试压时间,120),' '),试压结论) as 试压反馈 from 管道工程试压反馈表) T
                WHERE 工单编号=A.工单编号 
                FOR XML PATH('')) AS 试压反馈
                FROM (select 工单编号, concat(concat(convert(varchar(100),试压时间,120),' '),试压结论) as 试压反馈 from 管道工程试压反馈表) A ) sy
                on sy.工单编号=T.工单编号
                left join (
                SELECT 工单编号,
                (SELECT convert(varchar(100),碰头时间,120)+',' FROM 管道工程碰头反馈表
                WHERE 工单编号=A.工单编号 
                FOR XML PATH('')) AS 碰头反馈
                FROM 管道工程碰头反馈表 A ) gdpt on gdpt.工单编号=T.工单编号
                left join (SELECT 工单编号,
                (SELECT 冲洗反馈+',' FROM (select 工单编号, concat(concat(convert(varchar(100),冲洗时间,120),' '),冲洗结论) as 冲洗反馈 from 管道工程冲洗消毒反馈表) T
                WHERE 工单编号=A.工单编号 
                FOR XML PATH('')) AS 冲洗反馈
                FROM (select 工单编号, concat(concat(convert(varchar(100),冲洗时间,120),' '),冲洗结论) as 冲洗反馈 from 管道工程冲洗消毒反馈表) A ) cxxd 
                on cxxd.工单编号=T.工单编号
                where 1=1";
                // The filters are in the same query level as ROW_NUMBER, and SQL evaluates WHERE
                // before window functions, so only matching records are numbered. With a step
                // filter, rank 1 is therefore the latest record at that step, not necessarily the
                // project's latest step overall.
                if (!string.IsNullOrWhiteSpace(undertaker))
                {
                    sql += " and 承办人='" + undertaker + "'";
                }
                if (!string.IsNullOrWhiteSpace(nodename))
                {
                    sql += " and 活动名称='" + nodename + "'";
                    string datetime = "";//时间字段
                    string findcolumn = "";//查询字段
                    switch (nodename)
                    {
                        case "提交管线需求":
                            datetime = "管线需求开始时间";
                            findcolumn = "提交管线需求时间";
                            break;
                        case "综合方案设计":
                            datetime = "综合方案设计开始时间";
                            findcolumn = "管综设计审查提交时间";
                            break;
                        case "方案图审查":
                            datetime = "方案图审查开始时间";
                            findcolumn = "方案图审查提交时间";
                            break;
                        case "初步设计图审查":
                            datetime = "初步设计审查开始时间";
                            findcolumn = "初步设计审查提交时间";
                            break;
                        case "施工图审查-先":
                            datetime = "施工图审查开始时间";
                            findcolumn = "施工图审查提交时间";
                            break;
                        case "材料进场验收-先":
                            datetime = "材料进场开始时间";
                            findcolumn = "材料进场验收";
                            break;
                        case "施工图审查":
                            datetime = "施工图审查开始时间";
                            findcolumn = "施工图审查提交时间";
                            break;
                        case "材料进场验收":
                            datetime = "材料进场开始时间";
                            findcolumn = "材料进场验收";
                            break;
                        case "试压-先":
                            datetime = "试压接单时间";
                            findcolumn = "试压";
                            break;
                        case "管道碰头-先":
                            datetime = "碰头接单时间";
                            findcolumn = "管道碰头";
                            break;
                        case "试压":
                            datetime = "试压接单时间";
                            findcolumn = "试压";
                            break;
                        case "管道碰头":
                            datetime = "碰头接单时间";
                            findcolumn = "管道碰头";
                            break;
                        case "冲洗消毒":
                            datetime = "管线需求开始时间";
                            findcolumn = "冲洗消毒";
                            break;
                        case "竣工验收":
                            datetime = "竣工验收会议时间";
                            findcolumn = "竣工验收";
                            break;
                        case "移交办理":
                            datetime = "管线需求开始时间";
                            findcolumn = "移交办理";
                            break;
                        case "测量数据入库":
                            datetime = "入库开始时间";
                            findcolumn = "测量数据入库";
                            break;
                    }
                    if (!string.IsNullOrWhiteSpace(datetime) && !string.IsNullOrWhiteSpace(findcolumn))
                    {
                        if (!string.IsNullOrWhiteSpace(reportDateFrom))
                        {
                            sql += " and " + datetime + ">='" + reportDateFrom + "'";
                        }
                        if (!string.IsNullOrWhiteSpace(reportDateTo))
                        {
                            sql += " and " + datetime + "<='" + reportDateTo + "'";
                        }
                        if (!string.IsNullOrWhiteSpace(dateFrom))
                        {
                            sql += " and " + findcolumn + ">='" + dateFrom + "'";
                        }
                        if (!string.IsNullOrWhiteSpace(dateTo))
                        {
                            sql += " and " + findcolumn + "<='" + dateTo + "'";
                        }
                    }
                }
                if (!string.IsNullOrWhiteSpace(engineerName))
                {
                    sql += " and 工程名称='" + engineerName + "'";
                }
                if (!string.IsNullOrWhiteSpace(ownerUnit))
                {
                    sql += " and 业主单位='" + ownerUnit + "'";
                }
                if (!string.IsNullOrWhiteSpace(ownerDeputy))
                {
                    sql += " and 业主代表='" + ownerDeputy + "'";
                }
                if (!string.IsNullOrWhiteSpace(eventInfo))
                {
                    sql += " and (口径1='" + eventInfo + "' or 口径2='" + eventInfo + "' or 口径3='" + eventInfo + "' or 口径4='" + eventInfo + "' or 口径5='" + eventInfo + "')";
                }
                // Keeps the top-ranked record of each project. The wrap is required because a
                // window function result cannot be filtered in the WHERE of the query that
                // computes it.
                sql = "select * from (" + sql + ") T where rank=1";
                totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);//获取记录总数
                //根据计算的起始页数和分页数获取数据
                if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
                {
                    int startIndex = pageSize * (pageIndex - 1) + 1;
                    int endIndex = pageSize * pageIndex + 1;   //返回分页之后的数据
                    sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startIndex, endIndex, direction == "desc");
                }
                DataTable dt2 = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    errMsg = "查询数据失败:" + errMsg;
                    statusCode = "CX1001";
                    return null;
                }
                foreach (DataRow row in dt2.Rows)
                {
                    Model.engineerManaTable rtrow = new Model.engineerManaTable();
                    rtrow.工程名称 = DBTool.ToString(row["工程名称"]);
                    rtrow.业主单位 = DBTool.ToString(row["业主单位"]);
                    rtrow.提交管线需求时间 = DBTool.ToString(row["提交管线需求时间"]);
                    rtrow.管综设计审查提交时间 = DBTool.ToString(row["管综设计审查提交时间"]);
                    rtrow.方案图审查提交时间 = DBTool.ToString(row["方案图审查提交时间"]);
                    rtrow.初步设计审查提交时间 = DBTool.ToString(row["初步设计审查提交时间"]);
                    rtrow.施工图审查提交时间 = DBTool.ToString(row["施工图审查提交时间"]);
                    rtrow.施工单位 = DBTool.ToString(row["施工单位"]);
                    rtrow.材料进场时间 = DBTool.ToString(row["材料进场验收"]);
                    rtrow.试压 = DBTool.ToString(row["试压反馈"]);
                    rtrow.管道碰头 = DBTool.ToString(row["碰头反馈"]);
                    rtrow.冲洗消毒 = DBTool.ToString(row["冲洗反馈"]);
                    rtrow.竣工验收 = DBTool.ToString(row["竣工验收"]);
                    rtrow.移交办理 = DBTool.ToString(row["移交办理"]);
                    rtrow.测量数据入库 = DBTool.ToString(row["测量数据入库"]);
                    // Only this variant fills 承办人, taken from the record chosen by the ranking.
                    rtrow.承办人 = DBTool.ToString(row["承办人"]);
                    rt.Add(rtrow);
                }
                return rt;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                statusCode = "EX1001";
                return null;
            }
        }
        /// <summary>
        /// 导出施工进展
        /// </summary>
        /// <param name="request"></param>
        /// <param name="errMsg"></param>
        /// <param name="statusCode"></param>
        /// <returns></returns>
        public string TELBETRA_GetEngineerExport2(System.IO.Stream request, out string errMsg, out string statusCode)
        {
            // Excel export counterpart of TELBETRA_GetEngineerTable2: one row per project, taken
            // from its latest matching workflow record, with the caliber pivot of
            // TELBETRA_GetEngineerExport.
            statusCode = "0000";
            errMsg = "";
            string reportDateFrom = "";//上报日期起
            string reportDateTo = "";//上报日期至
            string dateFrom = "";//统计日期起
            string dateTo = "";//统计日期至
            string sortFields = "";//排序字段
            string direction = "";//排序方式
            string nodename = "";//当前节点
            string undertaker = "";//承办人
            string engineerName = "";//项目列表				
            string ownerUnit = "";//业主单位				
            string ownerDeputy = "";//业主代表				
            string eventInfo = "";//口径配置
            DataTable dt = new DataTable();//数据表
            string sql2 = "";
            try
            {
                string postData = (new System.IO.StreamReader(request, System.Text.Encoding.Default)).ReadToEnd();
                NameValueCollection nc = HttpUtility.ParseQueryString(postData);
                reportDateFrom = EscapeSql(nc["reportDateFrom"]);
                reportDateTo = EscapeSql(nc["reportDateTo"]);
                dateFrom = EscapeSql(nc["dateFrom"]);
                dateTo = EscapeSql(nc["dateTo"]);
                sortFields = nc["sortFields"];
                direction = nc["direction"];
                nodename = EscapeSql(nc["nodeName"]);
                undertaker = EscapeSql(nc["undertaker"]);
                engineerName = EscapeSql(nc["engineerName"]);
                ownerUnit = EscapeSql(nc["ownerUnit"]);
                ownerDeputy = EscapeSql(nc["ownerDeputy"]);
                eventInfo = EscapeSql(nc["eventInfo"]);
                // Filters are collected in sql1 first because they have to be placed inside the
                // ranked inner query, before ') T where rank=1', rather than appended at the end.
                string sql1 = "";
                if (!string.IsNullOrWhiteSpace(undertaker))
                {
                    sql1 += " and 承办人='" + undertaker + "'";
                }
                if (!string.IsNullOrWhiteSpace(nodename))
                {
                    sql1 += " and 活动名称='" + nodename + "'";
                    string datetime = "";//时间字段
                    string findcolumn = "";//查询字段
                    switch (nodename)
                    {
                        case "提交管线需求":
                            datetime = "管线需求开始时间";
                            findcolumn = "提交管线需求时间";
                            break;
                        case "综合方案设计":
                            datetime = "综合方案设计开始时间";
                            findcolumn = "管综设计审查提交时间";
                            break;
                        case "方案图审查":
                            datetime = "方案图审查开始时间";
                            findcolumn = "方案图审查提交时间";
                            break;
                        case "初步设计图审查":
                            datetime = "初步设计审查开始时间";
                            findcolumn = "初步设计审查提交时间";
                            break;
                        case "施工图审查-先":
                            datetime = "施工图审查开始时间";
                            findcolumn = "施工图审查提交时间";
                            break;
                        case "材料进场验收-先":
                            datetime = "材料进场开始时间";
                            findcolumn = "材料进场验收";
                            break;
                        case "施工图审查":
                            datetime = "施工图审查开始时间";
                            findcolumn = "施工图审查提交时间";
                            break;
                        case "材料进场验收":
                            datetime = "材料进场开始时间";
                            findcolumn = "材料进场验收";
                            break;
                        case "试压-先":
                            datetime = "试压接单时间";
                            findcolumn = "试压";
                            break;
                        case "管道碰头-先":
                            datetime = "碰头接单时间";
                            findcolumn = "管道碰头";
                            break;
                        case "试压":
                            datetime = "试压接单时间";
                            findcolumn = "试压";
                            break;
                        case "管道碰头":
                            datetime = "碰头接单时间";
                            findcolumn = "管道碰头";
                            break;
                        case "冲洗消毒":
                            datetime = "管线需求开始时间";
                            findcolumn = "冲洗消毒";
                            break;
                        case "竣工验收":
                            datetime = "竣工验收会议时间";
                            findcolumn = "竣工验收";
                            break;
                        case "移交办理":
                            datetime = "管线需求开始时间";
                            findcolumn = "移交办理";
                            break;
                        case "测量数据入库":
                            datetime = "入库开始时间";
                            findcolumn = "测量数据入库";
                            break;
                    }
                    if (!string.IsNullOrWhiteSpace(datetime) && !string.IsNullOrWhiteSpace(findcolumn))
                    {
                        if (!string.IsNullOrWhiteSpace(reportDateFrom))
                        {
                            sql1 += " and " + datetime + ">='" + reportDateFrom + "'";
                        }
                        if (!string.IsNullOrWhiteSpace(reportDateTo))
                        {
                            sql1 += " and " + datetime + "<='" + reportDateTo + "'";
                        }
                        if (!string.IsNullOrWhiteSpace(dateFrom))
                        {
                            sql1 += " and " + findcolumn + ">='" + dateFrom + "'";
                        }
                        if (!string.IsNullOrWhiteSpace(dateTo))
                        {
                            sql1 += " and " + findcolumn + "<='" + dateTo + "'";
                        }
                    }
                }
                if (!string.IsNullOrWhiteSpace(engineerName))
                {
                    sql1 += " and 工程名称='" + engineerName + "'";
                }
                if (!string.IsNullOrWhiteSpace(ownerUnit))
                {
                    sql1 += " and 业主单位='" + ownerUnit + "'";
                }
                if (!string.IsNullOrWhiteSpace(ownerDeputy))
                {
                    sql1 += " and 业主代表='" + ownerDeputy + "'";
                }
                if (!string.IsNullOrWhiteSpace(eventInfo))
                {
                    sql1 += " and (口径1='" + eventInfo + "' or 口径2='" + eventInfo + "' or 口径3='" + eventInfo + "' or 口径4='" + eventInfo + "' or 口径5='" + eventInfo + "')";
                }
                // sql1 is spliced in after 活动名称!='NULL', so records without a step name are
                // excluded before ranking. The outer query keeps rank 1 and selects only the
                // export columns.
                sql2 = @"select 工程名称,业主单位,业主代表,联系电话,地址,提交管线需求时间,管综设计单位,管综设计联系人,管综设计联系电话,管综设计审查提交时间,
                方案设计单位,方案设计联系人,方案设计联系电话,方案图审查提交时间,初步设计单位,初步设计联系人,初步设计联系电话,初步设计审查提交时间,
                施工图设计单位,施工图设计联系人,施工图设计联系电话,施工图审查提交时间,施工单位,施工单位联系人,施工单位联系电话,材质,管道品牌,
                阀门品牌,材料进场验收,试压反馈 as 试压,碰头反馈 as 管道碰头,冲洗反馈 as 冲洗消毒,竣工验收,移交办理,测量数据入库, 
                口径1,口径2,口径3,口径4,口径5,长度1,长度2,长度3,长度4,长度5 from (select distinct T.*,sy.试压反馈,gdpt.碰头反馈,cxxd.冲洗反馈,
                Row_Number() OVER (partition by ID order by 承办时间 desc) as rank
                from (select M.*,FLOW_USERS.名称 as 承办人,FLOWNODE.节点名称 as 活动名称,land.承办时间
                from LANDFLOWGLOB land,管道建设工程管理 M,FLOWNODE,FLOW_USERS
                where M.工单编号=land.案件编号 and FLOWNODE.活动ID=land.活动ID and FLOW_USERS.用户ID=land.承办人ID )T
                left join (SELECT distinct 工单编号,
                (SELECT 试压反馈+',' FROM (select 工单编号, concat(concat(convert(varchar(100),试压时间,120),' '),试压结论) as 试压反馈 from 管道工程试压反馈表) T
                WHERE 工单编号=A.工单编号 
                FOR XML PATH('')) AS 试压反馈
                FROM (select 工单编号, concat(concat(convert(varchar(100),试压时间,120),' '),试压结论) as 试压反馈 from 管道工程试压反馈表) A ) sy
                on sy.工单编号=T.工单编号
                left join (
                SELECT 工单编号,
                (SELECT convert(varchar(100),碰头时间,120)+',' FROM 管道工程碰头反馈表
                WHERE 工单编号=A.工单编号 
                FOR XML PATH('')) AS 碰头反馈
                FROM 管道工程碰头反馈表 A ) gdpt on gdpt.工单编号=T.工单编号
                left join (SELECT 工单编号,
                (SELECT 冲洗反馈+',' FROM (select 工单编号, concat(concat(convert(varchar(100),冲洗时间,120),' '),冲洗结论) as 冲洗反馈 from 管道工程冲洗消毒反馈表) T
                WHERE 工单编号=A.工单编号 
                FOR XML PATH('')) AS 冲洗反馈
                FROM (select 工单编号, concat(concat(convert(varchar(100),冲洗时间,120),' '),冲洗结论) as 冲洗反馈 from 管道工程冲洗消毒反馈表) A ) cxxd 
                on cxxd.工单编号=T.工单编号
                where 活动名称!='NULL' "+ sql1+@"
                ) T where rank=1";
                // Loads every matching project; exports are never paged.
                dt = DatabaseHelper.Instance.ExecuteDataTable(sql2, out errMsg);
                // Same pivot helper as in TELBETRA_GetEngineerExport. It has to be declared in
                // this method because it captures this method's dt.
                void caliberSwitch(string caliber, int i, string length)
                {
                    if (caliber == "")
                        return;
                    switch (caliber)
                    {
                        case "DN300":
                            dt.Rows[i]["DN300(m)"] = length;
                            break;
                        case "DN400":
                            dt.Rows[i]["DN400(m)"] = length;
                            break;
                        case "DN500":
                            dt.Rows[i]["DN500(m)"] = length;
                            break;
                        case "DN600":
                            dt.Rows[i]["DN600(m)"] = length;
                            break;
                        case "DN800":
                            dt.Rows[i]["DN800(m)"] = length;
                            break;
                        case "DN1000":
                            dt.Rows[i]["DN1000(m)"] = length;
                            break;
                        case "DN1200":
                            dt.Rows[i]["DN1200(m)"] = length;
                            break;
                        case "DN1400":
                            dt.Rows[i]["DN1400(m)"] = length;
                            break;
                        default:
                            dt.Rows[i]["其他"] = length;
                            break;
                    }
                }
                // Added after the query and before the loop that fills them, just as in the other
                // export.
                dt.Columns.Add("DN300(m)", System.Type.GetType("System.String"));
                dt.Columns.Add("DN400(m)", System.Type.GetType("System.String"));
                dt.Columns.Add("DN500(m)", System.Type.GetType("System.String"));
                dt.Columns.Add("DN600(m)", System.Type.GetType("System.String"));
                dt.Columns.Add("DN800(m)", System.Type.GetType("System.String"));
                dt.Columns.Add("DN1000(m)", System.Type.GetType("System.String"));
                dt.Columns.Add("DN1200(m)", System.Type.GetType("System.String"));
                dt.Columns.Add("DN1400(m)", System.Type.GetType("System.String"));
                dt.Columns.Add("其他", System.Type.GetType("System.String"));
                // Each of the five slots is routed on its own, so one project can fill several
                // diameter columns.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string caliber1 = DBTool.ToString(dt.Rows[i]["口径1"]);
                    string len1 = DBTool.ToString(dt.Rows[i]["长度1"]);
                    string caliber2 = DBTool.ToString(dt.Rows[i]["口径2"]);
                    string len2 = DBTool.ToString(dt.Rows[i]["长度2"]);
                    string caliber3 = DBTool.ToString(dt.Rows[i]["口径3"]);
                    string len3 = DBTool.ToString(dt.Rows[i]["长度3"]);
                    string caliber4 = DBTool.ToString(dt.Rows[i]["口径4"]);
                    string len4 = DBTool.ToString(dt.Rows[i]["长度4"]);
                    string caliber5 = DBTool.ToString(dt.Rows[i]["口径5"]);
                    string len5 = DBTool.ToString(dt.Rows[i]["长度5"]);
                    caliberSwitch(caliber1, i, len1);
                    caliberSwitch(caliber2, i, len2);
                    caliberSwitch(caliber3, i, len3);
                    caliberSwitch(caliber4, i, len4);
                    caliberSwitch(caliber5, i, len5);
                }
                // The source slot columns are removed only after every row has been pivoted.
                dt.Columns.Remove("口径1");
                dt.Columns.Remove("口径2");
                dt.Columns.Remove("口径3");
                dt.Columns.Remove("口径4");
                dt.Columns.Remove("口径5");
                dt.Columns.Remove("长度1");
                dt.Columns.Remove("长度2");
                dt.Columns.Remove("长度3");
                dt.Columns.Remove("长度4");
                dt.Columns.Remove("长度5");
				if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    errMsg = "查询数据失败:" + errMsg;
                    statusCode = "CX1001";
                    return null;
                }
                // The path format matches TELBETRA_GetEngineerExport: solution name, slash, file
                // name.
                return AppConfigXml.SolutionName+"/"+ CityServer.ExportExcel.ExportOper.Export2Excel(dt, "工程管理系统信息", out statusCode, out errMsg);
            }
            catch (Exception ex)
            {
                errMsg = "异常错误:" + ex.Message;
                statusCode = "EX1001";
                return null;
            }
        }

		#endregion

        #region 消火栓排放
        public Results<Model.HydrantEmissionData> GetHydrantEmissionRecord(string dateFrom, string dateTo, string department,string info)
        {
            // Lists hydrant discharge records, newest entry first, optionally filtered by entry
            // time range, department and keyword. Unlike the construction queries, the values go
            // in as DbParam parameters rather than into the SQL text.
            string errMsg = null;
            string statusCode = "0000";
            Results<Model.HydrantEmissionData> rt = new Results<Model.HydrantEmissionData>();
            string sql = @"select * from 消火栓排放记录表 where 1=1";
            List<DbParam> parameters= new List<DbParam>();
            // The range applies only when both ends are given; if either bound is missing, no date
            // filter is added.
            if (!string.IsNullOrWhiteSpace(dateFrom) & !string.IsNullOrWhiteSpace(dateTo))
            {
                parameters.Add(DbParam.New("dateFrom", dateFrom));
                parameters.Add(DbParam.New("dateTo", dateTo));
                // BETWEEN includes both ends. For a datetime column, a date-only dateTo compares
                // as midnight, so entries later on that day fall outside the range.
                sql += " and 录入时间 between @dateFrom and @dateTo ";
            }
            if (!string.IsNullOrWhiteSpace(department))
            {
                parameters.Add(DbParam.New("department", department));
                sql += " and 部门=@department";
            }
            if (!string.IsNullOrWhiteSpace(info))
            {
                // The wildcards are added to the parameter value, not to the SQL, so the one @info
                // parameter serves all five LIKE tests. For example, info 路 becomes %路% and
                // matches any of the five columns containing it.
                parameters.Add(DbParam.New("info", "%"+info+ "%"));
                sql += " and (GIS编号 like @info or 排放人 like @info or 化验员 like @info or 所属道路 like @info or 详细地址 like @info)";
            }
            sql += " order by 录入时间 desc";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg, parameters);
            // On a query error, the error text is returned and getMe stays empty; no rows are
            // mapped.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                rt.say.errMsg = errMsg;
                rt.say.statusCode = statusCode;
                return rt;
            }
            foreach (DataRow row in dt.Rows)
            {
                // Fields are copied as text by column name. The table must have all sixteen
                // columns; otherwise the indexer throws, and since this method has no try block
                // the exception reaches the caller.
                Model.HydrantEmissionData data =new Model.HydrantEmissionData()
                {
                    department = DBTool.ToString(row["部门"]),
                    emissionMan = DBTool.ToString(row["排放人"]),
                    GISNo = DBTool.ToString(row["GIS编号"]),
                    GISLayer = DBTool.ToString(row["GIS图层"]),
                    geometry = DBTool.ToString(row["GIS坐标"]),
                    road = DBTool.ToString(row["所属道路"]),
                    emissionTime = DBTool.ToString(row["排放时间"]),
                    duration = DBTool.ToString(row["排水历时"]),
                    volume = DBTool.ToString(row["排水量"]),
                    photo = DBTool.ToString(row["拍照"]),
                    turbidity = DBTool.ToString(row["浊度"]),
                    residualChlorine = DBTool.ToString(row["余氯"]),
                    conclusion = DBTool.ToString(row["检验结论"]),
                    assayMan = DBTool.ToString(row["化验员"]),
                    assayTime = DBTool.ToString(row["化验时间"]),
                    remark = DBTool.ToString(row["备注"])
                };
                rt.getMe.Add(data);
            }
            return rt;
        }

        /// <summary>
        /// 导出消火栓排放记录
        /// </summary>
        /// <returns></returns>
        public Results<string> ExportHydrantEmissionRecord(string dateFrom, string dateTo, string department, string info, string sortcolumn, string sortdirection)
        {
            // Builds the same filtered list as GetHydrantEmissionRecord, but with a fixed column
            // set and a sort chosen by the caller. It exports the list to Excel and returns the
            // file name in getMe.
            string errMsg = null;
            string statusCode = "0000";
            Results<string> rt = new Results<string>();
            // The column order here becomes the column order of the sheet.
            string sql = @"select GIS编号,GIS图层,GIS坐标,所属道路,部门,排放人,排放时间,排水历时,排水量,拍照,浊度,余氯,检验结论,化验员,化验时间,备注 from 消火栓排放记录表 where 1=1";
            List<DbParam> parameters = new List<DbParam>();
            if (!string.IsNullOrWhiteSpace(dateFrom) & !string.IsNullOrWhiteSpace(dateTo))
            {
                parameters.Add(DbParam.New("dateFrom", dateFrom));
                parameters.Add(DbParam.New("dateTo", dateTo));
                sql += " and 录入时间 between @dateFrom and @dateTo ";
            }
            if (!string.IsNullOrWhiteSpace(department))
            {
                parameters.Add(DbParam.New("department", department));
                sql += " and 部门=@department";
            }
            if (!string.IsNullOrWhiteSpace(info))
            {
                parameters.Add(DbParam.New("info", "%" + info + "%"));
                sql += " and (GIS编号 like @info or 排放人 like @info or 化验员 like @info or 所属道路 like @info or 详细地址 like @info)";
            }
            // The default order is newest entry first; it is replaced only when both a sort column
            // and a direction are given.
            string sortColumn = " order by 录入时间 desc";
            if (!string.IsNullOrWhiteSpace(sortcolumn) & !string.IsNullOrWhiteSpace(sortdirection))
            {
                // Direction reduces to exactly desc or asc: desc in any letter case gives desc,
                // and every other value gives asc.
                string safeDirection = sortdirection.Trim().Equals("desc", StringComparison.OrdinalIgnoreCase) ? "desc" : "asc";
                // The column name is wrapped in square brackets with any ] doubled, so it is read
                // as one identifier. For example, 排放时间 becomes [排放时间] and a]b becomes [a]]b].
                sortColumn = " order by [" + sortcolumn.Trim().Replace("]", "]]") + "] " + safeDirection;
            }
            sql += sortColumn;
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg, parameters);
            // A null table or any non-empty errMsg, even whitespace, sets status 1004 and returns
            // without exporting.
            if (dt==null||errMsg != "")
            {
                rt.say.statusCode = "1004";
                rt.say.errMsg = errMsg;
                return rt;
            }
            // Uses CitySupport.ExportOper, which reports its own statusCode and errMsg; both are
            // copied into the result along with the bare file name, without a solution-name
            // prefix.
            string filename = CitySupport.ExportOper.Export2Excel(dt, "消火栓排放记录统计表", out statusCode, out errMsg);
            rt.getMe.Add(filename);
            rt.say.statusCode = statusCode;
            rt.say.errMsg = errMsg;
            return rt;
        }
        #endregion

        #region 台账调用
        public List<AccountModel> GetAccountPageList(string dateFrom, string dateTo, int pageSize, int pageIndex, string sortFields, string direction, string accountName, string info, string sqlWhere, string userId, out int totalNum, out string statusCode, out string errMsg)
        {
            // Returns one page of a configurable ledger; its table, search fields and display
            // fields come from the ledger configuration named accountName. Each record becomes an
            // AccountModel with its ID and one TableColumn per display field, in configured order,
            // with date-like values reformatted. Before querying, it adds the 排放时间 and 所属站点
            // columns to the table if they are missing.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<AccountModel> rt = new List<AccountModel>();
            // statusCode and errMsg are overwritten by the config lookup; a null result returns an
            // empty list with whatever status the lookup set.
            var configs = new FlowConfigOper().GetAccountConfigInfo(accountName, out statusCode, out errMsg);
            if (configs == null)
            {
                return rt;
            }
            // configs must hold at least one entry; only the first configuration is used.
            var config = configs[0];
            // Rows whose 是否删除 is 1 count as deleted and are excluded, while a NULL flag counts as
            // not deleted. The configured table name is placed into the SQL as it stands.
            string sql = string.Format("select * from {0} where (是否删除 <>1 or 是否删除 is null) ", config.TableName);
            //判断是否有【排放时间】字段，没有就创建
            if (!DatabaseHelper.Instance.ExistColumn(config.TableName, "排放时间", ref errMsg))
            {
                // Changes the schema at query time: the date and station filters below refer to
                // these columns, so each one is created as needed before the query is built.
                string[] tablenames = { config.TableName };
                string[] columns = { "排放时间" };
                string[] colType = { "datetime" };
                //不加交易
                try
                {
                    // Failures while adding the column are swallowed, so the method continues
                    // either way.
                    DatabaseHelper.Instance.InsertColumn(tablenames, columns, colType, ref errMsg);
                }
                catch (Exception)
                {

                }
            }
            if (!DatabaseHelper.Instance.ExistColumn(config.TableName, "所属站点", ref errMsg))
            {
                // 所属站点 holds a single station or a comma-separated list, as the station filter
                // below expects; varchar(1000) limits its length.
                string[] tablenames = { config.TableName };
                string[] columns = { "所属站点" };
                string[] colType = { "varchar(1000)" };
                //不加交易
                try
                {
                    DatabaseHelper.Instance.InsertColumn(tablenames, columns, colType, ref errMsg);
                }
                catch (Exception)
                {

                }
            }
            // Both bounds are required. The range is half-open: dateFrom is included and dateTo
            // excluded, so passing the day after the last wanted day covers that whole day.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                sql += string.Format(" and 排放时间 >= '{0}' and 排放时间 < '{1}'", EscapeSql(dateFrom), EscapeSql(dateTo));
            }
            #region 搜索条件拼接
            // Every configured search field is tested with LIKE '%info%', and the tests are ORed
            // inside one parenthesised group.
            if (!string.IsNullOrWhiteSpace(config.SearchFieldGroup))
            {
                // Example: SearchFieldGroup ',编号,地址,' trims to '编号,地址' and yields (编号 like '%x%'
                // or 地址 like '%x%'). With info empty or null the pattern becomes '%%', which
                // matches every non-NULL value.
                string[] fileds = config.SearchFieldGroup.Trim(',').Split(',');
                if (fileds.Length > 0)
                {
                    sql += " and (";
                    for (int i = 0; i < fileds.Length; i++)
                    {
                        sql += string.Format("{0} like '%{1}%'", fileds[i], EscapeSql(info));
                        if (i == fileds.Length - 1)
                        {
                            sql += ")";
                        }
                        else
                        {
                            sql += " or ";
                        }
                    }

                }
            }
            // sqlWhere is a condition written by the caller. Leading spaces are trimmed, and ' and
            // ' is prepended unless the text already starts with a lowercase and.
            if (!string.IsNullOrWhiteSpace(sqlWhere))
            {
                sqlWhere = sqlWhere.TrimStart(' ');
                if (sqlWhere.StartsWith("and"))
                {
                    sql += string.Format(" {0} ", sqlWhere);
                }
                else
                {
                    sql += string.Format(" and {0} ", sqlWhere);
                }
            }
            // With a user ID, the ledger is limited to rows that have no station or have a station
            // of that user, as returned by WorkFlowManageOper.GetStation.
            if (!string.IsNullOrWhiteSpace(userId))
            {
                var stations = WorkFlowManageOper.GetStation(userId).getMe;
                if (stations != null)
                {
                    List<string> where = new List<string>();
                    where.Add(" (所属站点 is null or 所属站点='') ");
                    // Example: for station S1, a row matches when 所属站点 is exactly S1 or contains
                    // ,S1, with commas on both sides, as in ,S0,S1,. A value S1,S2 without
                    // surrounding commas does not match.
                    foreach (var item in stations)
                    {
                        where.Add($" (所属站点 like '%,{item},%' or 所属站点='{item}') ");
                    }
                    // where always holds the no-station entry, so once stations is non-null the
                    // clause is always added. With an empty station list, only unassigned rows
                    // remain.
                    if (where.Count > 0)
                    {
                        sql += " and (" + string.Join(" or ", where) + ")";
                    }

                }
            }
            #endregion
            // Counted before paging, so totalNum is the full number of matches.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);//获取记录总数
                                                                               //根据计算的起始页数和分页数获取数据
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Same paging arithmetic as the construction queries: page 2 with size 10 passes
                // bounds 11 and 21.
                int startIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * pageIndex + 1;   //返回分页之后的数据
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startIndex, endIndex, direction == "desc");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // An error returns the list as it stands, still empty at this point, with status 3001.
            if (dt is null || errMsg != "")
            {
                statusCode = "3001";
                errMsg = errMsg + errMsg;
                return rt;
            }


            // Reads each display field's 形态 from 工单表字段配置表 so that values can be formatted by kind.
            string strColumnSql = string.Format("select 字段名,别名,形态 from 工单表字段配置表 where 表名 = '{0}'", config.TableName);
            // Split always returns at least one element, so the IN list is always added. For
            // example, WebShowFieldGroup 'a,b' adds and 字段名 in ('a','b').
            if (config.WebShowFieldGroup.Trim(',').Split(',').Length > 0)
            {
                strColumnSql += string.Format(" and 字段名 in ({0})", string.Join(",", config.WebShowFieldGroup.Trim(',').Split(',').Select(a => $"'{a}'")));
            }
            var dtC = DatabaseHelper.Instance.ExecuteDataTable(strColumnSql);
            foreach (DataRow item in dt.Rows)
            {
                var model = new AccountModel()
                {
                    ID = DBTool.ToInt(item["ID"])
                };
                // Walks the display fields in configured order, so the WebRow entries line up with
                // the columns the page expects.
                for (int i = 0; i < config.WebShowFieldGroup.Trim(',').Split(',').Length; i++)
                {
                    var fieldName = config.WebShowFieldGroup.Trim(',').Split(',')[i];
                    // Each display field must have a row in the field configuration; otherwise [0]
                    // throws and the exception reaches the caller.
                    var row = dtC.Select("字段名='" + fieldName + "'")[0];
                    var tableColumn = new TableColumn() { FieldName = row["字段名"].ToString() };
                    // A 形态 containing 时间 or 日期 marks a date field to reformat; any other field is
                    // copied as text.
                    if (row["形态"].ToString().Contains("时间") || row["形态"].ToString().Contains("日期"))
                    {
                        string timestr = "";
                        try
                        {
                            // Values that do not convert to a date fall back to their raw text.
                            timestr = Convert.ToDateTime(item[fieldName]).ToString("yyyy-MM-dd HH:mm:ss");
                        }
                        catch
                        {
                            timestr = DBTool.ToString(item[fieldName]);
                        }
                        // 1900-01-01 00:00:00 is treated as no date and shown as empty.
                        timestr = (timestr == "1900-01-01 00:00:00" ? "" : timestr);
                        // A midnight time is removed by text replacement, which leaves the
                        // yyyy-MM-dd part followed by a trailing space.
                        timestr = (timestr.Contains("00:00:00") ? timestr.Replace("00:00:00", "") : timestr);
                        tableColumn.FieldValue = timestr;
                    }
                    else
                    {
                        tableColumn.FieldValue = DBTool.ToString(item[fieldName]);
                    }
                    model.WebRow.Add(tableColumn);
                }
                rt.Add(model);
            }
            return rt;
        }

        public List<string> GetTotalDischarge(string dateFrom, string dateTo, int pageSize, int pageIndex, string sortFields, string direction, string accountName, string info, string sqlWhere, string userId, out int totalNum, out string statusCode, out string errMsg)
        {
            // Sums 排水量 over the same ledger rows that GetAccountPageList would list. It applies
            // the same column checks, date range, keyword, extra condition and station filter, and
            // returns the total as one string.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<string> rt = new List<string>();
            var configs = new FlowConfigOper().GetAccountConfigInfo(accountName, out statusCode, out errMsg);
            if (configs == null)
            {
                return rt;
            }
            var config = configs[0];
            // Uses the same deleted-row condition as the list, so deleted rows do not add to the
            // total.
            string sql = string.Format("select sum(排水量) as 排水总量 from {0} where (是否删除 <>1 or 是否删除 is null) ", config.TableName);
            //判断是否有【排放时间】字段，没有就创建
            if (!DatabaseHelper.Instance.ExistColumn(config.TableName, "排放时间", ref errMsg))
            {
                string[] tablenames = { config.TableName };
                string[] columns = { "排放时间" };
                string[] colType = { "datetime" };
                //不加交易
                try
                {
                    DatabaseHelper.Instance.InsertColumn(tablenames, columns, colType, ref errMsg);
                }
                catch (Exception)
                {

                }
            }
            if (!DatabaseHelper.Instance.ExistColumn(config.TableName, "所属站点", ref errMsg))
            {
                string[] tablenames = { config.TableName };
                string[] columns = { "所属站点" };
                string[] colType = { "varchar(1000)" };
                //不加交易
                try
                {
                    DatabaseHelper.Instance.InsertColumn(tablenames, columns, colType, ref errMsg);
                }
                catch (Exception)
                {

                }
            }
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                sql += string.Format(" and 排放时间 >= '{0}' and 排放时间 < '{1}'", EscapeSql(dateFrom), EscapeSql(dateTo));
            }
            #region 搜索条件拼接
            if (!string.IsNullOrWhiteSpace(config.SearchFieldGroup))
            {
                string[] fileds = config.SearchFieldGroup.Trim(',').Split(',');
                if (fileds.Length > 0)
                {
                    sql += " and (";
                    for (int i = 0; i < fileds.Length; i++)
                    {
                        sql += string.Format("{0} like '%{1}%'", fileds[i], EscapeSql(info));
                        if (i == fileds.Length - 1)
                        {
                            sql += ")";
                        }
                        else
                        {
                            sql += " or ";
                        }
                    }

                }
            }
            if (!string.IsNullOrWhiteSpace(sqlWhere))
            {
                sqlWhere = sqlWhere.TrimStart(' ');
                if (sqlWhere.StartsWith("and"))
                {
                    sql += string.Format(" {0} ", sqlWhere);
                }
                else
                {
                    sql += string.Format(" and {0} ", sqlWhere);
                }
            }
            if (!string.IsNullOrWhiteSpace(userId))
            {
                var stations = WorkFlowManageOper.GetStation(userId).getMe;
                if (stations != null)
                {
                    List<string> where = new List<string>();
                    where.Add(" (所属站点 is null or 所属站点='') ");
                    foreach (var item in stations)
                    {
                        where.Add($" (所属站点 like '%,{item},%' or 所属站点='{item}') ");
                    }
                    if (where.Count > 0)
                    {
                        sql += " and (" + string.Join(" or ", where) + ")";
                    }

                }
            }
            #endregion

            // SUM without GROUP BY always returns exactly one row, so row 0 exists even when
            // nothing matches; in that case the sum is NULL.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            rt.Add(DBTool.ToString(dt.Rows[0]["排水总量"]));
            return rt;
        }

        public List<Model.HydrantNum> GetTotalHydrant(string dateFrom, string dateTo, int pageSize, int pageIndex, string sortFields, string direction, string accountName, string info, string sqlWhere, string userId, out int totalNum, out string statusCode, out string errMsg)
        {
            // Counts above-ground and underground hydrant records in 消火栓排放记录表 under the ledger
            // filters and returns both counts in one HydrantNum.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<Model.HydrantNum> rt = new List<Model.HydrantNum>();
            var configs = new FlowConfigOper().GetAccountConfigInfo(accountName, out statusCode, out errMsg);
            if (configs == null)
            {
                return rt;
            }
            var config = configs[0];
            // Counts rows per 管线点类别. The category condition and the GROUP BY are appended at the
            // very end, after all the filters.
            string sql = string.Format(" select 管线点类别, count(1) AS  NUM  from 消火栓排放记录表 where (是否删除 <>1 or 是否删除 is null) ", config.TableName);
            //判断是否有【排放时间】字段，没有就创建
            if (!DatabaseHelper.Instance.ExistColumn(config.TableName, "排放时间", ref errMsg))
            {
                string[] tablenames = { config.TableName };
                string[] columns = { "排放时间" };
                string[] colType = { "datetime" };
                //不加交易
                try
                {
                    DatabaseHelper.Instance.InsertColumn(tablenames, columns, colType, ref errMsg);
                }
                catch (Exception)
                {

                }
            }
            if (!DatabaseHelper.Instance.ExistColumn(config.TableName, "所属站点", ref errMsg))
            {
                string[] tablenames = { config.TableName };
                string[] columns = { "所属站点" };
                string[] colType = { "varchar(1000)" };
                //不加交易
                try
                {
                    DatabaseHelper.Instance.InsertColumn(tablenames, columns, colType, ref errMsg);
                }
                catch (Exception)
                {

                }
            }
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                sql += string.Format(" and 排放时间 >= '{0}' and 排放时间 < '{1}'", EscapeSql(dateFrom), EscapeSql(dateTo));
            }
            #region 搜索条件拼接
            if (!string.IsNullOrWhiteSpace(config.SearchFieldGroup))
            {
                string[] fileds = config.SearchFieldGroup.Trim(',').Split(',');
                if (fileds.Length > 0)
                {
                    sql += " and (";
                    for (int i = 0; i < fileds.Length; i++)
                    {
                        sql += string.Format("{0} like '%{1}%'", fileds[i], EscapeSql(info));
                        if (i == fileds.Length - 1)
                        {
                            sql += ")";
                        }
                        else
                        {
                            sql += " or ";
                        }
                    }

                }
            }
            if (!string.IsNullOrWhiteSpace(sqlWhere))
            {
                sqlWhere = sqlWhere.TrimStart(' ');
                if (sqlWhere.StartsWith("and"))
                {
                    sql += string.Format(" {0} ", sqlWhere);
                }
                else
                {
                    sql += string.Format(" and {0} ", sqlWhere);
                }
            }
            if (!string.IsNullOrWhiteSpace(userId))
            {
                var stations = WorkFlowManageOper.GetStation(userId).getMe;
                if (stations != null)
                {
                    List<string> where = new List<string>();
                    where.Add(" (所属站点 is null or 所属站点='') ");
                    foreach (var item in stations)
                    {
                        where.Add($" (所属站点 like '%,{item},%' or 所属站点='{item}') ");
                    }
                    if (where.Count > 0)
                    {
                        sql += " and (" + string.Join(" or ", where) + ")";
                    }

                }
            }
            #endregion
            // The filtered SQL is split into two queries, one per hydrant category, by appending a
            // different condition to copies of the same text.
            string sql1 = sql + " and 管线点类别 = '地上式消火栓' group by 管线点类别";
            sql += " and 管线点类别 = '地下式消火栓' group by 管线点类别";
            var dt = DatabaseHelper.Instance.ExecuteDataTable(sql1, out errMsg);
            var dt1 = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            Model.HydrantNum data = new Model.HydrantNum();
            // GROUP BY returns no row when a category has no matches, so the count then defaults
            // to the string 0.
            if (dt.Rows.Count > 0)
            {
                data.onhydrant = DBTool.ToString(dt.Rows[0]["NUM"]);
            }
            else
            {
                data.onhydrant = "0";
            }
            if (dt1.Rows.Count > 0)
            {
                data.underhydrant = DBTool.ToString(dt1.Rows[0]["NUM"]);
            }
            else
            {
                data.underhydrant = "0";
            }
            rt.Add(data);
            return rt;
        }

        public List<string> ExportAccountList(string accountName, string info, string dateFrom, string dateTo, string IDArrs, string sqlWhere, out string statusCode, out string errMsg)
        {
            // Exports ledger rows to Excel, with display fields renamed to their configured
            // aliases. Rows are filtered by keyword, half-open date range, an optional ID list and
            // an extra condition from the caller. The file name is returned in a one-element list.
            statusCode = "0000";
            errMsg = "";
            List<string> rt = new List<string>();
            var configs = new FlowConfigOper().GetAccountConfigInfo(accountName, out statusCode, out errMsg);
            if (configs == null)
            {
                return rt;
            }
            var config = configs[0];
            string[] webshowfield = config.WebShowFieldGroup.Trim(',').Split(',');
            string fields = "";
            // Field schema of the table, used to map each display field name to its alias.
            var fieldschema = ToolMethod.GetFieldSchemaByTableName(config.TableName, "");
            // Example: display fields 'a,b' with schema aliases A and B give ',a as A,b as B',
            // which is trimmed to 'a as A,b as B'. A display field without a schema entry is left
            // out of the export.
            for (int i = 0; i < webshowfield.Length; i++)
            {
                for (int j = 0; j < fieldschema.Count; j++)
                {
                    if (webshowfield[i] == fieldschema[j].FieldName)
                    {
                        fields += "," + webshowfield[i] + " as " + fieldschema[j].Alias;
                    }
                }
            }
            fields = fields.Trim(',');
            // Falls back to all columns when no display fields are configured.
            string sql = string.Format("select {0} from {1} t1 where (是否删除 <>1 or 是否删除 is null) ", (string.IsNullOrWhiteSpace(config.WebShowFieldGroup) ? "*" : fields), config.TableName);
            #region 搜索条件拼接
            // Same ORed LIKE search as the list query; a group that is blank after trimming commas
            // adds nothing.
            if (!string.IsNullOrWhiteSpace(config.SearchFieldGroup.Trim(',')))
            {
                string[] fileds = config.SearchFieldGroup.Trim(',').Split(',');
                sql += " and (";
                for (int i = 0; i < fileds.Length; i++)
                {
                    sql += string.Format("{0} like '%{1}%'", fileds[i], EscapeSql(info));
                    if (i == fileds.Length - 1)
                    {
                        sql += ")";
                    }
                    else
                    {
                        sql += " or ";
                    }
                }
            }
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                sql += string.Format(" and 排放时间 >= '{0}' and 排放时间 < '{1}'", EscapeSql(dateFrom), EscapeSql(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(IDArrs))
            {
                // Keeps only the entries that parse as 64-bit integers, after trimming spaces; '3,
                // x,7' becomes 3 and 7.
                var ids = IDArrs.Split(',').Select(id => id.Trim()).Where(id => { long n; return long.TryParse(id, out n); }).ToList();
                // If no entry is left, ID in(NULL) matches nothing, so a list made only of invalid
                // IDs exports an empty sheet rather than every row.
                sql += " and ID in(" + (ids.Count > 0 ? string.Join(",", ids) : "NULL") + ")";
            }
            #endregion
            if (!string.IsNullOrWhiteSpace(sqlWhere))
            {
                // Appended exactly as given with no separator, so the caller must supply the
                // leading space and and, as in ' and 部门=...'.
                sql += string.Format("{0}", sqlWhere);
            }
            var dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // A failed query returns an empty list with status 1004.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                return rt;
            }
            // The sheet title is the ledger's name followed by 台账列表.
            string fileName = CitySupport.ExportOper.Export2Excel(dt, config.AccountName + "台账列表", out statusCode, out errMsg);
            rt.Add(fileName);
            return rt;
        }
        #endregion

        #region GIS设备数据同步到中间库
        public Status SyncGisDataToMiddleDB(int dayNum,bool isAll)
        {
            // Runs the seven GIS table syncs in a fixed order and stops at the first one that
            // reports an error. It returns that sync's status code with a message naming the
            // table; tables synced before the failure stay synced. dayNum and isAll are passed
            // unchanged to each sync.
            Status status = new Status();
            Status sta = new Status();
            try
            {
                sta = SyncGD(dayNum, isAll);
                if (!string.IsNullOrWhiteSpace(sta.errMsg))
                {
                    status.errMsg = "同步管段表失败:" + sta.errMsg;
                    status.statusCode = sta.statusCode;
                    return status;
                }
                sta = SyncBFGD(dayNum, isAll);
                if (!string.IsNullOrWhiteSpace(sta.errMsg))
                {
                    status.errMsg = "同步报废管段表失败:" + sta.errMsg;
                    status.statusCode = sta.statusCode;
                    return status;
                }
                sta = SyncValve(dayNum, isAll);
                if (!string.IsNullOrWhiteSpace(sta.errMsg))
                {
                    status.errMsg = "同步阀门表失败:" + sta.errMsg;
                    status.statusCode = sta.statusCode;
                    return status;
                }
                sta = SyncValvePN(dayNum, isAll);
                if (!string.IsNullOrWhiteSpace(sta.errMsg))
                {
                    status.errMsg = "同步排泥阀表失败:" + sta.errMsg;
                    status.statusCode = sta.statusCode;
                    return status;
                }
                sta = SyncValvePQ(dayNum, isAll);
                if (!string.IsNullOrWhiteSpace(sta.errMsg))
                {
                    status.errMsg = "同步排气阀表失败:" + sta.errMsg;
                    status.statusCode = sta.statusCode;
                    return status;
                }
                sta = SyncHydrant(dayNum, isAll);
                if (!string.IsNullOrWhiteSpace(sta.errMsg))
                {
                    status.errMsg = "同步消火栓表失败:" + sta.errMsg;
                    status.statusCode = sta.statusCode;
                    return status;
                }
                sta = SyncCover(dayNum, isAll);
                if (!string.IsNullOrWhiteSpace(sta.errMsg))
                {
                    status.errMsg = "同步井盖表失败:" + sta.errMsg;
                    status.statusCode = sta.statusCode;
                    return status;
                }
                return status;
            }
            catch (Exception ex)
            {
                // Any exception is rethrown as a new Exception carrying only the message, so the
                // original exception type and stack trace are lost.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 同步管段表
        /// </summary>
        /// <returns></returns>
        public Status SyncGD(int dayNum,bool isAll)
        {
            // Mirrors GIS table LQYGWDATA.MA139 into middle table pipe_gd, keyed by OID. Source
            // rows in the time window are inserted or updated, and middle rows whose OID no longer
            // exists anywhere in the source are then deleted. Success returns an empty Status;
            // each failing stage returns its error text with a negative status code.
            Status status = new Status();
            string sql = "",errMsg="";
            try
            {
                // dayNum is added to the current time, so it must be negative to look back: dayNum
                // -7 selects rows modified in the last seven days up to now. Both bounds are
                // written as yyyy-MM-dd HH:mm:ss, and BETWEEN includes them.
                DateTime datetimeFrom =DateTime.Now;
                datetimeFrom = datetimeFrom.AddDays(dayNum);
                string timeFrom = datetimeFrom.ToString("yyyy-MM-dd HH:mm:ss");
                DateTime datetimeTo =DateTime.Now;
                string timeTo = datetimeTo.ToString("yyyy-MM-dd HH:mm:ss");
                sql = "select * from LQYGWDATA.MA139 where LASTMODIFYTIME between '" + timeFrom + "' and '" + timeTo + "'";
                // isAll ignores the window and processes every source row.
                if (isAll)
                {
                    sql = "select * from LQYGWDATA.MA139";
                }
                DataTable dt1 = DataBaseHelper.ExecuteDataTable(sql, gdb, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.errMsg = errMsg;
                    status.statusCode = "-0001";
                    return status;
                }
                // Full snapshot of the middle table, taken before any writes. It decides insert
                // versus update and later supplies the rows checked for deletion.
                DataTable dt = DataBaseHelper.ExecuteDataTable("select * from pipe_gd", middleDB, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.errMsg = errMsg;
                    status.statusCode = "-0001";
                    return status;
                }
                // Header of a multi-row INSERT. Each new row appends a parenthesised value list
                // and a comma, and the final comma is trimmed before execution.
                string insertSql = "insert into pipe_gd (oid,number,length,material,bore,install_time,record_time,complete_date,create_time,last_modify_time) Values";
                string updateSql = "";
                int insertNum = 0;
                int updateNum = 0;
                for (int i = 0; i < dt1.Rows.Count; i++)
                {
                    DataRow row1 = dt1.Rows[i];
                    // DataTable.Select looks up the OID in the snapshot: no match means insert, a
                    // match means update. Every value is written as quoted text.
                    if (dt.Select("oid='" + DBTool.ToString(row1["OID"]) + "'").Length == 0)
                    {
                        insertSql += " ('" + DBTool.ToString(row1["OID"]) + "','" + DBTool.ToString(row1["编号"]) + "','" + DBTool.ToString(row1["管长"]) + "','" + DBTool.ToString(row1["管线材质"]) + "','" + DBTool.ToString(row1["管径"]) + "','" + DBTool.ToString(row1["安装时间"]) + "','" + DBTool.ToString(row1["审核录入时间"]) + "','" + DBTool.ToString(row1["竣工验收时间"]) + "','" + DBTool.ToString(row1["CREATETIME"]) + "','" + DBTool.ToString(row1["LASTMODIFYTIME"]) + "'),";
                        insertNum++;
                    }
                    else
                    {
                        // Updates build up as separate statements, each ending in a semicolon, and
                        // run together as one batch.
                        updateSql += "update pipe_gd set number='" + DBTool.ToString(row1["编号"]) + "',length='" + DBTool.ToString(row1["管长"]) + "',material='" + DBTool.ToString(row1["管线材质"]) + "',bore='" + DBTool.ToString(row1["管径"]) + "',install_time='" + DBTool.ToString(row1["安装时间"]) + "',record_time='" + DBTool.ToString(row1["审核录入时间"]) + "',complete_date='" + DBTool.ToString(row1["竣工验收时间"]) + "',create_time='" + DBTool.ToString(row1["CREATETIME"]) + "',last_modify_time='" + DBTool.ToString(row1["LASTMODIFYTIME"]) + "' where oid='" + DBTool.ToString(row1["OID"]) + "';";
                        updateNum++;
                    }
                    // Flushes once 900 inserts are pending. For example, 2000 new rows run as
                    // batches of 900 and 900, and the remaining 200 are flushed after the loop.
                    // The counter resets after each flush, so the check fires again at the next
                    // 900.
                    if (insertNum % 900 == 0 && insertNum != 0)
                    {
                        insertSql = insertSql.TrimEnd(',');
                        insertSql += ";";
                        DataBaseHelper.ExecuteNonQuery(insertSql, middleDB, out errMsg);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            status.errMsg = errMsg;
                            status.statusCode = "-0002";
                            return status;
                        }
                        insertSql = "insert into pipe_gd (oid,number,length,material,bore,install_time,record_time,complete_date,create_time,last_modify_time) Values";
                        insertNum = 0;
                    }
                    // Update statements flush under the same 900 rule, counted separately from
                    // inserts.
                    if (updateNum % 900 == 0 && updateNum != 0)
                    {
                        DataBaseHelper.ExecuteNonQuery(updateSql, middleDB, out errMsg);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            status.errMsg = errMsg;
                            status.statusCode = "-0004";
                            return status;
                        }
                        updateSql = "";
                        updateNum = 0;
                    }
                }
                // Comparing the text with the bare header shows whether any inserts remain after
                // the last full batch.
                if (insertSql != "insert into pipe_gd (oid,number,length,material,bore,install_time,record_time,complete_date,create_time,last_modify_time) Values")
                {
                    insertSql = insertSql.TrimEnd(',');
                    insertSql += ";";
                    DataBaseHelper.ExecuteNonQuery(insertSql, middleDB, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        status.errMsg = errMsg;
                        status.statusCode = "-0002";
                        return status;
                    }
                }
                if (!string.IsNullOrWhiteSpace(updateSql))
                {
                    DataBaseHelper.ExecuteNonQuery(updateSql, middleDB, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        status.errMsg = errMsg;
                        status.statusCode = "-0003";
                        return status;
                    }
                }   
                // The source is read again without the time window, because deletion has to test
                // against every current OID, not only recently changed ones.
                DataTable dt2 = DataBaseHelper.ExecuteDataTable("select * from LQYGWDATA.MA139", gdb, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.errMsg = errMsg;
                    status.statusCode = "-0003";
                    return status;
                }
                List<string> idlist = new List<string>();
                // Only rows in the earlier snapshot are checked, so rows inserted in this run are
                // never deleted. All missing OIDs go into a single DELETE ... IN list.
                foreach (DataRow row in dt.Rows)
                {
                    if (dt2.Select("OID='" + DBTool.ToString(row["oid"]) + "'").Length == 0)
                    {
                        idlist.Add(DBTool.ToString(row["oid"]));
                    }
                }
                if (idlist.Count > 0)
                {
                    DataBaseHelper.ExecuteNonQuery("delete from pipe_gd where oid in ('" + string.Join("','", idlist) + "')", middleDB, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        status.errMsg = errMsg;
                        status.statusCode = "-0004";
                        return status;
                    }
                }
                return status;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        public Status SyncBFGD(int dayNum,bool isAll)
        {
            // Same mirror procedure as SyncGD, copying LQYGWDATA.MA81 into pipe_bfgd with the same
            // column layout.
            Status status = new Status();
            string sql = "", errMsg = "";
            try
            {
                DateTime datetimeFrom = DateTime.Now;
                datetimeFrom = datetimeFrom.AddDays(dayNum);
                string timeFrom = datetimeFrom.ToString("yyyy-MM-dd HH:mm:ss");
                DateTime datetimeTo = DateTime.Now;
                string timeTo = datetimeTo.ToString("yyyy-MM-dd HH:mm:ss");
                sql = "select * from LQYGWDATA.MA81 where LASTMODIFYTIME between '" + timeFrom + "' and '" + timeTo + "'";
                if (isAll)
                {
                    sql = "select * from LQYGWDATA.MA81";
                }
                DataTable dt1 = DataBaseHelper.ExecuteDataTable(sql, gdb, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.errMsg = errMsg;
                    status.statusCode = "-0001";
                    return status;
                }
                DataTable dt = DataBaseHelper.ExecuteDataTable("select * from pipe_bfgd", middleDB, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.errMsg = errMsg;
                    status.statusCode = "-0001";
                    return status;
                }
                string insertSql = "insert into pipe_bfgd (oid,number,length,material,bore,install_time,record_time,complete_date,create_time,last_modify_time) Values";
                string updateSql = "";
                int insertNum = 0;
                int updateNum = 0;
                for (int i = 0; i < dt1.Rows.Count; i++)
                {
                    DataRow row1 = dt1.Rows[i];
                    if (dt.Select("oid='" + DBTool.ToString(row1["OID"]) + "'").Length == 0)
                    {
                        // Two mappings differ from SyncGD: record_time reads 审核或录入时间, and
                        // last_modify_time is filled from 报废时间, while the selection window still
                        // uses LASTMODIFYTIME.
                        insertSql += " ('" + DBTool.ToString(row1["OID"]) + "','" + DBTool.ToString(row1["编号"]) + "','" + DBTool.ToString(row1["管长"]) + "','" + DBTool.ToString(row1["管线材质"]) + "','" + DBTool.ToString(row1["管径"]) + "','" + DBTool.ToString(row1["安装时间"]) + "','" + DBTool.ToString(row1["审核或录入时间"]) + "','" + DBTool.ToString(row1["竣工验收时间"]) + "','" + DBTool.ToString(row1["CREATETIME"]) + "','" + DBTool.ToString(row1["报废时间"]) + "'),";
                        insertNum++;
                    }
                    else
                    {
                        updateSql += "update pipe_bfgd set number='" + DBTool.ToString(row1["编号"]) + "',length='" + DBTool.ToString(row1["管长"]) + "',material='" + DBTool.ToString(row1["管线材质"]) + "',bore='" + DBTool.ToString(row1["管径"]) + "',install_time='" + DBTool.ToString(row1["安装时间"]) + "',record_time='" + DBTool.ToString(row1["审核或录入时间"]) + "',complete_date='" + DBTool.ToString(row1["竣工验收时间"]) + "',create_time='" + DBTool.ToString(row1["CREATETIME"]) + "',last_modify_time='" + DBTool.ToString(row1["报废时间"]) + "' where oid='" + DBTool.ToString(row1["OID"]) + "';";
                        updateNum++;
                    }
                    if (insertNum % 900 == 0 && insertNum != 0)
                    {
                        insertSql = insertSql.TrimEnd(',');
                        insertSql += ";";
                        DataBaseHelper.ExecuteNonQuery(insertSql, middleDB, out errMsg);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            status.errMsg = errMsg;
                            status.statusCode = "-0002";
                            return status;
                        }
                        insertSql = "insert into pipe_bfgd (oid,number,length,material,bore,install_time,record_time,complete_date,create_time,last_modify_time) Values";
                        insertNum = 0;
                    }
                    if (updateNum % 900 == 0 && updateNum != 0)
                    {
                        DataBaseHelper.ExecuteNonQuery(updateSql, middleDB, out errMsg);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            status.errMsg = errMsg;
                            status.statusCode = "-0003";
                            return status;
                        }
                        updateSql = "";
                        updateNum = 0;
                    }
                }
                if (insertSql != "insert into pipe_bfgd (oid,number,length,material,bore,install_time,record_time,complete_date,create_time,last_modify_time) Values")
                {
                    insertSql = insertSql.TrimEnd(',');
                    insertSql += ";";
                    DataBaseHelper.ExecuteNonQuery(insertSql, middleDB, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        status.errMsg = errMsg;
                        status.statusCode = "-0002";
                        return status;
                    }
                }
                if (!string.IsNullOrWhiteSpace(updateSql))
                {
                    DataBaseHelper.ExecuteNonQuery(updateSql, middleDB, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        status.errMsg = errMsg;
                        status.statusCode = "-0003";
                        return status;
                    }
                }
                // Full reread of MA81 for the deletion check, as in SyncGD.
                DataTable dt2 = DataBaseHelper.ExecuteDataTable("select * from LQYGWDATA.MA81", gdb, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.errMsg = errMsg;
                    status.statusCode = "-0003";
                    return status;
                }
                List<string> idlist = new List<string>();
                foreach (DataRow row in dt.Rows)
                {
                    if (dt2.Select("OID='" + DBTool.ToString(row["oid"]) + "'").Length == 0)
                    {
                        idlist.Add(DBTool.ToString(row["oid"]));
                    }
                }
                if (idlist.Count > 0)
                {
                    DataBaseHelper.ExecuteNonQuery("delete from pipe_bfgd where oid in ('" + string.Join("','", idlist) + "')", middleDB, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        status.errMsg = errMsg;
                        status.statusCode = "-0004";
                        return status;
                    }
                }
                return status;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        public Status SyncValve(int dayNum,bool isAll)
        {
            // Mirrors point table LQYGWDATA.MA132 into pipe_valve with the SyncGD procedure, using
            // the shorter six-column layout shared by the point-asset tables.
            Status status = new Status();
            string sql = "", errMsg = "";
            try
            {
                DateTime datetimeFrom = DateTime.Now;
                datetimeFrom = datetimeFrom.AddDays(dayNum);
                string timeFrom = datetimeFrom.ToString("yyyy-MM-dd HH:mm:ss");
                DateTime datetimeTo = DateTime.Now;
                string timeTo = datetimeTo.ToString("yyyy-MM-dd HH:mm:ss");
                sql = "select * from LQYGWDATA.MA132 where LASTMODIFYTIME between '" + timeFrom + "' and '" + timeTo + "'";
                if (isAll)
                {
                    sql = "select * from LQYGWDATA.MA132";
                }
                DataTable dt1 = DataBaseHelper.ExecuteDataTable(sql, gdb, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.errMsg = errMsg;
                    status.statusCode = "-0001";
                    return status;
                }
                DataTable dt = DataBaseHelper.ExecuteDataTable("select * from pipe_valve", middleDB, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.errMsg = errMsg;
                    status.statusCode = "-0001";
                    return status;
                }
                string insertSql = "insert into pipe_valve (oid,number,bore,gate_type,create_time,last_modify_time) Values";
                string updateSql = "";
                int insertNum = 0;
                int updateNum = 0;
                for (int i = 0; i < dt1.Rows.Count; i++)
                {
                    DataRow row1 = dt1.Rows[i];
                    if (dt.Select("oid='" + DBTool.ToString(row1["OID"]) + "'").Length == 0)
                    {
                        // bore comes from 口径 and gate_type comes from 管线点类别; OID, 编号 and both
                        // timestamps are copied as in SyncGD.
                        insertSql += " ('" + DBTool.ToString(row1["OID"]) + "','" + DBTool.ToString(row1["编号"]) + "','" + DBTool.ToString(row1["口径"]) + "','" + DBTool.ToString(row1["管线点类别"]) + "','" + DBTool.ToString(row1["CREATETIME"]) + "','" + DBTool.ToString(row1["LASTMODIFYTIME"]) + "'),";
                        insertNum++;
                    }
                    else
                    {
                        updateSql += "update pipe_valve set number='" + DBTool.ToString(row1["编号"]) + "',bore='" + DBTool.ToString(row1["口径"]) + "',gate_type='" + DBTool.ToString(row1["管线点类别"]) + "',create_time='" + DBTool.ToString(row1["CREATETIME"]) + "',last_modify_time='" + DBTool.ToString(row1["LASTMODIFYTIME"]) + "' where oid='" + DBTool.ToString(row1["OID"]) + "';";
                        updateNum++;
                    }
                    if (insertNum % 900 == 0 && insertNum != 0)
                    {
                        insertSql = insertSql.TrimEnd(',');
                        insertSql += ";";
                        DataBaseHelper.ExecuteNonQuery(insertSql, middleDB, out errMsg);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            status.errMsg = errMsg;
                            status.statusCode = "-0002";
                            return status;
                        }
                        insertSql = "insert into pipe_valve (oid,number,bore,gate_type,create_time,last_modify_time) Values";
                        insertNum = 0;
                    }
                    if (updateNum % 900 == 0 && updateNum != 0)
                    {
                        DataBaseHelper.ExecuteNonQuery(updateSql, middleDB, out errMsg);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            status.errMsg = errMsg;
                            status.statusCode = "-0003";
                            return status;
                        }
                        updateSql = "";
                        updateNum = 0;
                    }
                }
                if (insertSql != "insert into pipe_valve (oid,number,bore,gate_type,create_time,last_modify_time) Values")
                {
                    insertSql = insertSql.TrimEnd(',');
                    insertSql += ";";
                    DataBaseHelper.ExecuteNonQuery(insertSql, middleDB, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        status.errMsg = errMsg;
                        status.statusCode = "-0002";
                        return status;
                    }
                }
                if (!string.IsNullOrWhiteSpace(updateSql))
                {
                    DataBaseHelper.ExecuteNonQuery(updateSql, middleDB, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        status.errMsg = errMsg;
                        status.statusCode = "-0003";
                        return status;
                    }
                }
                DataTable dt2 = DataBaseHelper.ExecuteDataTable("select * from LQYGWDATA.MA132", gdb, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.errMsg = errMsg;
                    status.statusCode = "-0003";
                    return status;
                }
                List<string> idlist = new List<string>();
                foreach (DataRow row in dt.Rows)
                {
                    if (dt2.Select("OID='" + DBTool.ToString(row["oid"]) + "'").Length == 0)
                    {
                        idlist.Add(DBTool.ToString(row["oid"]));
                    }
                }
                if (idlist.Count > 0)
                {
                    DataBaseHelper.ExecuteNonQuery("delete from pipe_valve where oid in ('" + string.Join("','", idlist) + "')", middleDB, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        status.errMsg = errMsg;
                        status.statusCode = "-0004";
                        return status;
                    }
                }
                return status;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        public Status SyncValvePN(int dayNum,bool isAll)
        {
            // Mirrors MA3 into pipe_valvePN with the SyncValve mapping. The source name has no
            // LQYGWDATA prefix, so it resolves in the default schema of the gdb connection.
            Status status = new Status();
            string sql = "", errMsg = "";
            try
            {
                DateTime datetimeFrom = DateTime.Now;
                datetimeFrom = datetimeFrom.AddDays(dayNum);
                string timeFrom = datetimeFrom.ToString("yyyy-MM-dd HH:mm:ss");
                DateTime datetimeTo = DateTime.Now;
                string timeTo = datetimeTo.ToString("yyyy-MM-dd HH:mm:ss");
                sql = "select * from MA3 where LASTMODIFYTIME between '" + timeFrom + "' and '" + timeTo + "'";
                if (isAll)
                {
                    sql = "select * from MA3";
                }
                DataTable dt1 = DataBaseHelper.ExecuteDataTable(sql, gdb, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.errMsg = errMsg;
                    status.statusCode = "-0001";
                    return status;
                }
                DataTable dt = DataBaseHelper.ExecuteDataTable("select * from pipe_valvePN", middleDB, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.errMsg = errMsg;
                    status.statusCode = "-0001";
                    return status;
                }
                string insertSql = "insert into pipe_valvePN (oid,number,bore,gate_type,create_time,last_modify_time) Values";
                string updateSql = "";
                int insertNum = 0;
                int updateNum = 0;
                for (int i = 0; i < dt1.Rows.Count; i++)
                {
                    DataRow row1 = dt1.Rows[i];
                    if (dt.Select("oid='" + DBTool.ToString(row1["OID"]) + "'").Length == 0)
                    {
                        insertSql += " ('" + DBTool.ToString(row1["OID"]) + "','" + DBTool.ToString(row1["编号"]) + "','" + DBTool.ToString(row1["口径"]) + "','" + DBTool.ToString(row1["管线点类别"]) + "','" + DBTool.ToString(row1["CREATETIME"]) + "','" + DBTool.ToString(row1["LASTMODIFYTIME"]) + "'),";
                        insertNum++;
                    }
                    else
                    {
                        updateSql += "update pipe_valvePN set number='" + DBTool.ToString(row1["编号"]) + "',bore='" + DBTool.ToString(row1["口径"]) + "',gate_type='" + DBTool.ToString(row1["管线点类别"]) + "',create_time='" + DBTool.ToString(row1["CREATETIME"]) + "',last_modify_time='" + DBTool.ToString(row1["LASTMODIFYTIME"]) + "' where oid='" + DBTool.ToString(row1["OID"]) + "';";
                        updateNum++;
                    }
                    if (insertNum % 900 == 0 && insertNum != 0)
                    {
                        insertSql = insertSql.TrimEnd(',');
                        insertSql += ";";
                        DataBaseHelper.ExecuteNonQuery(insertSql, middleDB, out errMsg);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            status.errMsg = errMsg;
                            status.statusCode = "-0002";
                            return status;
                        }
                        insertSql = "insert into pipe_valvePN (oid,number,bore,gate_type,create_time,last_modify_time) Values";
                        insertNum = 0;
                    }
                    if (updateNum % 900 == 0 && updateNum != 0)
                    {
                        DataBaseHelper.ExecuteNonQuery(updateSql, middleDB, out errMsg);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            status.errMsg = errMsg;
                            status.statusCode = "-0003";
                            return status;
                        }
                        updateSql = "";
                        updateNum = 0;
                    }
                }
                if (insertSql != "insert into pipe_valvePN (oid,number,bore,gate_type,create_time,last_modify_time) Values")
                {
                    insertSql = insertSql.TrimEnd(',');
                    insertSql += ";";
                    DataBaseHelper.ExecuteNonQuery(insertSql, middleDB, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        status.errMsg = errMsg;
                        status.statusCode = "-0002";
                        return status;
                    }
                }
                if (!string.IsNullOrWhiteSpace(updateSql))
                {
                    DataBaseHelper.ExecuteNonQuery(updateSql, middleDB, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        status.errMsg = errMsg;
                        status.statusCode = "-0003";
                        return status;
                    }
                }
                DataTable dt2 = DataBaseHelper.ExecuteDataTable("select * from MA3", gdb, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.errMsg = errMsg;
                    status.statusCode = "-0003";
                    return status;
                }
                List<string> idlist = new List<string>();
                foreach (DataRow row in dt.Rows)
                {
                    if (dt2.Select("OID='" + DBTool.ToString(row["oid"]) + "'").Length == 0)
                    {
                        idlist.Add(DBTool.ToString(row["oid"]));
                    }
                }
                if (idlist.Count > 0)
                {
                    DataBaseHelper.ExecuteNonQuery("delete from pipe_valvePN where oid in ('" + string.Join("','", idlist) + "')", middleDB, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        status.errMsg = errMsg;
                        status.statusCode = "-0004";
                        return status;
                    }
                }
                return status;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        public Status SyncValvePQ(int dayNum, bool isAll)
        {
            // Mirrors MA8 into pipe_valvePQ with the SyncValve mapping, also resolving MA8 in the
            // default schema of the gdb connection.
            Status status = new Status();
            string sql = "", errMsg = "";
            try
            {
                DateTime datetimeFrom = DateTime.Now;
                datetimeFrom = datetimeFrom.AddDays(dayNum);
                string timeFrom = datetimeFrom.ToString("yyyy-MM-dd HH:mm:ss");
                DateTime datetimeTo = DateTime.Now;
                string timeTo = datetimeTo.ToString("yyyy-MM-dd HH:mm:ss");
                sql = "select * from MA8 where LASTMODIFYTIME between '" + timeFrom + "' and '" + timeTo + "'";
                if (isAll)
                {
                    sql = "select * from MA8";
                }
                DataTable dt1 = DataBaseHelper.ExecuteDataTable(sql, gdb, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.errMsg = errMsg;
                    status.statusCode = "-0001";
                    return status;
                }
                DataTable dt = DataBaseHelper.ExecuteDataTable("select * from pipe_valvePQ", middleDB, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.errMsg = errMsg;
                    status.statusCode = "-0001";
                    return status;
                }
                string insertSql = "insert into pipe_valvePQ (oid,number,bore,gate_type,create_time,last_modify_time) Values";
                string updateSql = "";
                int insertNum = 0;
                int updateNum = 0;
                for (int i = 0; i < dt1.Rows.Count; i++)
                {
                    DataRow row1 = dt1.Rows[i];
                    if (dt.Select("oid='" + DBTool.ToString(row1["OID"]) + "'").Length == 0)
                    {
                        insertSql += " ('" + DBTool.ToString(row1["OID"]) + "','" + DBTool.ToString(row1["编号"]) + "','" + DBTool.ToString(row1["口径"]) + "','" + DBTool.ToString(row1["管线点类别"]) + "','" + DBTool.ToString(row1["CREATETIME"]) + "','" + DBTool.ToString(row1["LASTMODIFYTIME"]) + "'),";
                        insertNum++;
                    }
                    else
                    {
                        updateSql += "update pipe_valvePQ set number='" + DBTool.ToString(row1["编号"]) + "',bore='" + DBTool.ToString(row1["口径"]) + "',gate_type='" + DBTool.ToString(row1["管线点类别"]) + "',create_time='" + DBTool.ToString(row1["CREATETIME"]) + "',last_modify_time='" + DBTool.ToString(row1["LASTMODIFYTIME"]) + "' where oid='" + DBTool.ToString(row1["OID"]) + "';";
                        updateNum++;
                    }
                    // Insert and update batches follow SyncGD's 900-row rule, with leftovers
                    // flushed after the loop.
                    if (insertNum % 900 == 0 && insertNum != 0)
                    {
                        insertSql = insertSql.TrimEnd(',');
                        insertSql += ";";
                        DataBaseHelper.ExecuteNonQuery(insertSql, middleDB, out errMsg);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            status.errMsg = errMsg;
                            status.statusCode = "-0002";
                            return status;
                        }
                        insertSql = "insert into pipe_valvePQ (oid,number,bore,gate_type,create_time,last_modify_time) Values";
                        insertNum = 0;
                    }
                    if (updateNum % 900 == 0 && updateNum != 0)
                    {
                        DataBaseHelper.ExecuteNonQuery(updateSql, middleDB, out errMsg);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            status.errMsg = errMsg;
                            status.statusCode = "-0003";
                            return status;
                        }
                        updateSql = "";
                        updateNum = 0;
                    }
                }
                if (insertSql != "insert into pipe_valvePQ (oid,number,bore,gate_type,create_time,last_modify_time) Values")
                {
                    insertSql = insertSql.TrimEnd(',');
                    insertSql += ";";
                    DataBaseHelper.ExecuteNonQuery(insertSql, middleDB, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        status.errMsg = errMsg;
                        status.statusCode = "-0002";
                        return status;
                    }
                }
                if (!string.IsNullOrWhiteSpace(updateSql))
                {
                    DataBaseHelper.ExecuteNonQuery(updateSql, middleDB, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        status.errMsg = errMsg;
                        status.statusCode = "-0003";
                        return status;
                    }
                }
                DataTable dt2 = DataBaseHelper.ExecuteDataTable("select * from MA8", gdb, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.errMsg = errMsg;
                    status.statusCode = "-0003";
                    return status;
                }
                List<string> idlist = new List<string>();
                foreach (DataRow row in dt.Rows)
                {
                    if (dt2.Select("OID='" + DBTool.ToString(row["oid"]) + "'").Length == 0)
                    {
                        idlist.Add(DBTool.ToString(row["oid"]));
                    }
                }
                if (idlist.Count > 0)
                {
                    DataBaseHelper.ExecuteNonQuery("delete from pipe_valvePQ where oid in ('" + string.Join("','", idlist) + "')", middleDB, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        status.errMsg = errMsg;
                        status.statusCode = "-0004";
                        return status;
                    }
                }
                return status;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        public Status SyncHydrant(int dayNum, bool isAll)
        {
            // Mirrors MA5 into pipe_hydrant with the SyncValve mapping and the same insert, update
            // and delete stages.
            Status status = new Status();
            string sql = "", errMsg = "";
            try
            {
                DateTime datetimeFrom = DateTime.Now;
                datetimeFrom = datetimeFrom.AddDays(dayNum);
                string timeFrom = datetimeFrom.ToString("yyyy-MM-dd HH:mm:ss");
                DateTime datetimeTo = DateTime.Now;
                string timeTo = datetimeTo.ToString("yyyy-MM-dd HH:mm:ss");
                sql = "select * from MA5 where LASTMODIFYTIME between '" + timeFrom + "' and '" + timeTo + "'";
                if (isAll)
                {
                    sql = "select * from MA5";
                }
                DataTable dt1 = DataBaseHelper.ExecuteDataTable(sql, gdb, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.errMsg = errMsg;
                    status.statusCode = "-0001";
                    return status;
                }
                DataTable dt = DataBaseHelper.ExecuteDataTable("select * from pipe_hydrant", middleDB, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.errMsg = errMsg;
                    status.statusCode = "-0001";
                    return status;
                }
                string insertSql = "insert into pipe_hydrant (oid,number,bore,gate_type,create_time,last_modify_time) Values";
                string updateSql = "";
                int insertNum = 0;
                int updateNum = 0;
                for (int i = 0; i < dt1.Rows.Count; i++)
                {
                    DataRow row1 = dt1.Rows[i];
                    if (dt.Select("oid='" + DBTool.ToString(row1["OID"]) + "'").Length == 0)
                    {
                        insertSql += " ('" + DBTool.ToString(row1["OID"]) + "','" + DBTool.ToString(row1["编号"]) + "','" + DBTool.ToString(row1["口径"]) + "','" + DBTool.ToString(row1["管线点类别"]) + "','" + DBTool.ToString(row1["CREATETIME"]) + "','" + DBTool.ToString(row1["LASTMODIFYTIME"]) + "'),";
                        insertNum++;
                    }
                    else
                    {
                        updateSql += "update pipe_hydrant set number='" + DBTool.ToString(row1["编号"]) + "',bore='" + DBTool.ToString(row1["口径"]) + "',gate_type='" + DBTool.ToString(row1["管线点类别"]) + "',create_time='" + DBTool.ToString(row1["CREATETIME"]) + "',last_modify_time='" + DBTool.ToString(row1["LASTMODIFYTIME"]) + "' where oid='" + DBTool.ToString(row1["OID"]) + "';";
                        updateNum++;
                    }
                    if (insertNum % 900 == 0 && insertNum != 0)
                    {
                        insertSql = insertSql.TrimEnd(',');
                        insertSql += ";";
                        DataBaseHelper.ExecuteNonQuery(insertSql, middleDB, out errMsg);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            status.errMsg = errMsg;
                            status.statusCode = "-0002";
                            return status;
                        }
                        insertSql = "insert into pipe_hydrant (oid,number,bore,gate_type,create_time,last_modify_time) Values";
                        insertNum = 0;
                    }
                    if (updateNum % 900 == 0 && updateNum != 0)
                    {
                        DataBaseHelper.ExecuteNonQuery(updateSql, middleDB, out errMsg);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            status.errMsg = errMsg;
                            status.statusCode = "-0003";
                            return status;
                        }
                        updateSql = "";
                        updateNum = 0;
                    }
                }
                if (insertSql != "insert into pipe_hydrant (oid,number,bore,gate_type,create_time,last_modify_time) Values")
                {
                    insertSql = insertSql.TrimEnd(',');
                    insertSql += ";";
                    DataBaseHelper.ExecuteNonQuery(insertSql, middleDB, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        status.errMsg = errMsg;
                        status.statusCode = "-0002";
                        return status;
                    }
                }
                if (!string.IsNullOrWhiteSpace(updateSql))
                {
                    DataBaseHelper.ExecuteNonQuery(updateSql, middleDB, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        status.errMsg = errMsg;
                        status.statusCode = "-0003";
                        return status;
                    }
                }
                DataTable dt2 = DataBaseHelper.ExecuteDataTable("select * from MA5", gdb, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.errMsg = errMsg;
                    status.statusCode = "-0003";
                    return status;
                }
                List<string> idlist = new List<string>();
                foreach (DataRow row in dt.Rows)
                {
                    if (dt2.Select("OID='" + DBTool.ToString(row["oid"]) + "'").Length == 0)
                    {
                        idlist.Add(DBTool.ToString(row["oid"]));
                    }
                }
                if (idlist.Count > 0)
                {
                    DataBaseHelper.ExecuteNonQuery("delete from pipe_hydrant where oid in ('" + string.Join("','", idlist) + "')", middleDB, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        status.errMsg = errMsg;
                        status.statusCode = "-0004";
                        return status;
                    }
                }
                return status;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        public Status SyncCover(int dayNum, bool isAll)
        {
            // Mirrors MA53 into pipe_cover using the six-column point layout, with the same stages
            // as the other GIS syncs.
            Status status = new Status();
            string sql = "", errMsg = "";
            try
            {
                DateTime datetimeFrom = DateTime.Now;
                datetimeFrom = datetimeFrom.AddDays(dayNum);
                string timeFrom = datetimeFrom.ToString("yyyy-MM-dd HH:mm:ss");
                DateTime datetimeTo = DateTime.Now;
                string timeTo = datetimeTo.ToString("yyyy-MM-dd HH:mm:ss");
                sql = "select * from MA53 where LASTMODIFYTIME between '" + timeFrom + "' and '" + timeTo + "'";
                if (isAll)
                {
                    sql = "select * from MA53 ";
                }
                DataTable dt1 = DataBaseHelper.ExecuteDataTable(sql, gdb, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.errMsg = errMsg;
                    status.statusCode = "-0001";
                    return status;
                }
                DataTable dt = DataBaseHelper.ExecuteDataTable("select * from pipe_cover", middleDB, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.errMsg = errMsg;
                    status.statusCode = "-0001";
                    return status;
                }
                string insertSql = "insert into pipe_cover (oid,number,bore,gate_type,create_time,last_modify_time) Values";
                string updateSql = "";
                int insertNum = 0;
                int updateNum = 0;
                for (int i = 0; i < dt1.Rows.Count; i++)
                {
                    DataRow row1 = dt1.Rows[i];
                    if (dt.Select("oid='" + DBTool.ToString(row1["OID"]) + "'").Length == 0)
                    {
                        // bore receives 井盖规格 and gate_type receives 功能类型; the other columns map as
                        // in SyncValve.
                        insertSql += " ('" + DBTool.ToString(row1["OID"]) + "','" + DBTool.ToString(row1["编号"]) + "','" + DBTool.ToString(row1["井盖规格"]) + "','" + DBTool.ToString(row1["功能类型"]) + "','" + DBTool.ToString(row1["CREATETIME"]) + "','" + DBTool.ToString(row1["LASTMODIFYTIME"]) + "'),";
                        insertNum++;
                    }
                    else
                    {
                        updateSql += "update pipe_cover set number='" + DBTool.ToString(row1["编号"]) + "',bore='" + DBTool.ToString(row1["井盖规格"]) + "',gate_type='" + DBTool.ToString(row1["功能类型"]) + "',create_time='" + DBTool.ToString(row1["CREATETIME"]) + "',last_modify_time='" + DBTool.ToString(row1["LASTMODIFYTIME"]) + "' where oid='" + DBTool.ToString(row1["OID"]) + "';";
                        updateNum++;
                    }
                    if (insertNum % 900 == 0 && insertNum != 0)
                    {
                        insertSql = insertSql.TrimEnd(',');
                        insertSql += ";";
                        DataBaseHelper.ExecuteNonQuery(insertSql, middleDB, out errMsg);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            status.errMsg = errMsg;
                            status.statusCode = "-0002";
                            return status;
                        }
                        insertSql = "insert into pipe_cover (oid,number,bore,gate_type,create_time,last_modify_time) Values";
                        insertNum = 0;
                    }
                    if (updateNum % 900 == 0 && updateNum != 0)
                    {
                        DataBaseHelper.ExecuteNonQuery(updateSql, middleDB, out errMsg);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            status.errMsg = errMsg;
                            status.statusCode = "-0003";
                            return status;
                        }
                        updateSql = "";
                        updateNum = 0;
                    }
                }

                if (insertSql != "insert into pipe_cover (oid,number,bore,gate_type,create_time,last_modify_time) Values")
                {
                    insertSql = insertSql.TrimEnd(',');
                    insertSql += ";";
                    DataBaseHelper.ExecuteNonQuery(insertSql, middleDB, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        status.errMsg = errMsg;
                        status.statusCode = "-0002";
                        return status;
                    }
                }
                if (!string.IsNullOrWhiteSpace(updateSql))
                {
                    DataBaseHelper.ExecuteNonQuery(updateSql, middleDB, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        status.errMsg = errMsg;
                        status.statusCode = "-0003";
                        return status;
                    }
                }
                DataTable dt2 = DataBaseHelper.ExecuteDataTable("select * from MA53", gdb, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.errMsg = errMsg;
                    status.statusCode = "-0003";
                    return status;
                }
                List<string> idlist = new List<string>();
                foreach (DataRow row in dt.Rows)
                {
                    if (dt2.Select("OID='" + DBTool.ToString(row["oid"]) + "'").Length == 0)
                    {
                        idlist.Add(DBTool.ToString(row["oid"]));
                    }
                }
                if (idlist.Count > 0)
                {
                    DataBaseHelper.ExecuteNonQuery("delete from pipe_cover where oid in ('" + string.Join("','", idlist) + "')", middleDB, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        status.errMsg = errMsg;
                        status.statusCode = "-0004";
                        return status;
                    }
                }
                return status;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        #endregion

        #region SCADA设备数据同步到中间库
        /// <summary>
        /// 同步设备信息
        /// </summary>
        /// <returns></returns>
        public Status SyncScadaDeviceDataToMiddleDB()
        {
            // Syncs SCADA stations and then sensors into the middle database, stopping at the
            // first failure with a message naming the table that failed.
            Status status = new Status();
            Status sta = new Status();
            try
            {
                sta = SyncStation();
                if (!string.IsNullOrWhiteSpace(sta.errMsg))
                {
                    status.errMsg = "同步站点信息表失败:" + sta.errMsg;
                    status.statusCode = sta.statusCode;
                    return status;
                }
                sta = SyncSensor();
                if (!string.IsNullOrWhiteSpace(sta.errMsg))
                {
                    status.errMsg = "同步监测点信息表失败:" + sta.errMsg;
                    status.statusCode = sta.statusCode;
                    return status;
                }
                return status;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 同步站点信息
        /// </summary>
        /// <returns></returns>
        public Status SyncStation()
        {
            // Mirrors the whole SCADA station table into scada_station, keyed by ID, with no time
            // window. Existing IDs are updated, new ones are inserted in 900-row batches, and
            // middle rows whose ID is gone from station are deleted.
            Status status = new Status();
            string errMsg = "";
            try
            {
                DataTable dt = DataBaseHelper.ExecuteDataTable("select * from scada_station", middleDB, out errMsg);
                // Source station table; X, Y, StationTypeID and 高程 are copied as quoted text into
                // the middle columns.
                DataTable dt1 = DataBaseHelper.ExecuteDataTable("select * from station", scada, out errMsg);
                string updateSql = "";
                string insertSql = "insert into scada_station (id,name,station_no,x,y,station_type_id,高程) Values";
                int insertNum = 0;
                int updateNum = 0;
                foreach (DataRow row1 in dt1.Rows)
                {
                    // Here a match means update; the branch order is the reverse of the GIS syncs,
                    // but each row still goes to exactly one of the two batches.
                    if (dt.Select("id='" + DBTool.ToString(row1["ID"]) + "'").Length != 0)
                    {
                        updateSql += "update scada_station set name='" + DBTool.ToString(row1["Name"]) + "',station_no='" + DBTool.ToString(row1["StationNo"]) + "',x='" + DBTool.ToString(row1["X"]) + "',y='" + DBTool.ToString(row1["Y"]) + "',station_type_id='" + DBTool.ToString(row1["StationTypeID"]) + "',高程='" + DBTool.ToString(row1["高程"]) + "' where id='" + DBTool.ToString(row1["ID"]) + "';";
                        updateNum++;
                    }
                    else
                    {
                        insertSql += "('" + DBTool.ToString(row1["ID"]) + "','" + DBTool.ToString(row1["Name"]) + "','" + DBTool.ToString(row1["StationNo"]) + "','" + DBTool.ToString(row1["X"]) + "','" + DBTool.ToString(row1["Y"]) + "','" + DBTool.ToString(row1["StationTypeID"]) + "','" + DBTool.ToString(row1["高程"]) + "'),";
                        insertNum++;
                    }
                    if (insertNum % 900 == 0 && insertNum != 0)
                    {
                        insertSql = insertSql.TrimEnd(',');
                        insertSql += ";";
                        DataBaseHelper.ExecuteNonQuery(insertSql, middleDB, out errMsg);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            status.errMsg = errMsg;
                            status.statusCode = "-0002";
                            return status;
                        }
                        insertSql = "insert into scada_station (id,name,station_no,x,y,station_type_id,高程) Values";
                        insertNum = 0;
                    }
                    if (updateNum % 900 == 0 && updateNum != 0)
                    {
                        DataBaseHelper.ExecuteNonQuery(updateSql, middleDB, out errMsg);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            status.errMsg = errMsg;
                            status.statusCode = "-0003";
                            return status;
                        }
                        updateSql = "";
                        updateNum = 0;
                    }
                }
                if (insertSql != "insert into scada_station (id,name,station_no,x,y,station_type_id,高程) Values")
                {
                    insertSql = insertSql.TrimEnd(',');
                    insertSql += ";";
                    DataBaseHelper.ExecuteNonQuery(insertSql, middleDB, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        status.errMsg = errMsg;
                        status.statusCode = "-0002";
                        return status;
                    }
                }
                if (!string.IsNullOrWhiteSpace(updateSql))
                {
                    DataBaseHelper.ExecuteNonQuery(updateSql, middleDB, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        status.errMsg = errMsg;
                        status.statusCode = "-0003";
                        return status;
                    }
                }
                // Deletion compares against the station table loaded at the start instead of
                // reading it again; that table is complete because this sync has no time window.
                List<string> idlist = new List<string>();
                foreach (DataRow row in dt.Rows)
                {
                    if (dt1.Select("ID='" + DBTool.ToString(row["id"]) + "'").Length == 0)
                    {
                        idlist.Add(DBTool.ToString(row["id"]));
                    }
                }
                if (idlist.Count > 0)
                {
                    DataBaseHelper.ExecuteNonQuery("delete from scada_station where id in ('" + string.Join("','", idlist) + "')", middleDB, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        status.errMsg = errMsg;
                        status.statusCode = "-0004";
                        return status;
                    }
                }
                return status;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 同步监测点信息
        /// </summary>
        /// <returns></returns>
        public Status SyncSensor()
        {
            // Mirrors every SCADA sensor into scada_sensor, keyed by ID, with the same insert,
            // update and delete steps as SyncStation.
            Status status = new Status();
            string errMsg = "";
            try
            {
                DataTable dt = DataBaseHelper.ExecuteDataTable("select * from scada_sensor", middleDB, out errMsg);
                // The left join adds each sensor's station name; a sensor whose StationID matches
                // no station gets no station name.
                DataTable dt1 = DataBaseHelper.ExecuteDataTable("  select sensor.*,Station.Name as stationName from sensor left join station on sensor.StationID=Station.ID", scada, out errMsg);
                string updateSql = "";
                string insertSql = "insert into scada_sensor (id,name,short_name,station_id) Values";
                int insertNum = 0;
                int updateNum = 0;
                foreach (DataRow row1 in dt1.Rows)
                {
                    if (dt.Select("id='" + DBTool.ToString(row1["ID"]) + "'").Length != 0)
                    {
                        // scada_sensor.name receives the station's name, taken from the joined
                        // column, while short_name comes from the sensor's ShortName.
                        updateSql += "update scada_sensor set name='" + DBTool.ToString(row1["stationName"]) + "',short_name='" + DBTool.ToString(row1["ShortName"]) + "',station_id='" + DBTool.ToString(row1["StationID"]) + "' where id='" + DBTool.ToString(row1["ID"]) + "';";
                        updateNum++;
                    }
                    else
                    {
                        insertSql += "('" + DBTool.ToString(row1["ID"]) + "','" + DBTool.ToString(row1["stationName"]) + "','" + DBTool.ToString(row1["ShortName"]) + "','" + DBTool.ToString(row1["StationID"]) + "'),";
                        insertNum++;
                    }
                    if (insertNum % 900 == 0 && insertNum != 0)
                    {
                        insertSql = insertSql.TrimEnd(',');
                        insertSql += ";";
                        DataBaseHelper.ExecuteNonQuery(insertSql, middleDB, out errMsg);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            status.errMsg = errMsg;
                            status.statusCode = "-0002";
                            return status;
                        }
                        insertSql = "insert into scada_sensor (id,name,short_name,station_id) Values";
                        insertNum = 0;
                    }
                    if (updateNum % 900 == 0 && updateNum != 0)
                    {
                        DataBaseHelper.ExecuteNonQuery(updateSql, middleDB, out errMsg);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            status.errMsg = errMsg;
                            status.statusCode = "-0003";
                            return status;
                        }
                        updateSql = "";
                        updateNum = 0;
                    }
                }
                if (insertSql != "insert into scada_sensor (id,name,short_name,station_id) Values")
                {
                    insertSql = insertSql.TrimEnd(',');
                    insertSql += ";";
                    DataBaseHelper.ExecuteNonQuery(insertSql, middleDB, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        status.errMsg = errMsg;
                        status.statusCode = "-0002";
                        return status;
                    }
                }
                if (!string.IsNullOrWhiteSpace(updateSql))
                {
                    DataBaseHelper.ExecuteNonQuery(updateSql, middleDB, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        status.errMsg = errMsg;
                        status.statusCode = "-0003";
                        return status;
                    }
                }
                List<string> idlist = new List<string>();
                foreach (DataRow row in dt.Rows)
                {
                    if (dt1.Select("ID='" + DBTool.ToString(row["id"]) + "'").Length == 0)
                    {
                        idlist.Add(DBTool.ToString(row["id"]));
                    }
                }
                if (idlist.Count > 0)
                {
                    DataBaseHelper.ExecuteNonQuery("delete from scada_sensor where id in ('" + string.Join("','", idlist) + "')", middleDB, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        status.errMsg = errMsg;
                        status.statusCode = "-0004";
                        return status;
                    }
                }
                return status;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 同步SCADA数据到中间库
        /// </summary>
        /// <returns></returns>
        public Status SyncScadaValueDataToMiddleDB(string minuteNum, string dateFrom, string dateTo)
        {
            // Copies SCADA values into the middle database: first the whole real-time table, then
            // history rows from the source's per-day HIS tables into matching scada_HIS tables,
            // which are created when absent. Without both dates it runs in cycle mode over the
            // last minuteNum minutes; with both dates it walks each day of the range.
            Status status = new Status();
            Status sta = new Status();
            string errMsg = "";
            bool isCycle = false;
            try
            {
                // Cycle mode starts when either date is blank, and both dates are then replaced by
                // the computed window.
                if (string.IsNullOrWhiteSpace(dateFrom) || string.IsNullOrWhiteSpace(dateTo))
                {
                    DateTime datetime = DateTime.Now;
                    // Example: minuteNum 30 sets the range to the last 30 minutes up to now, both
                    // ends formatted as yyyy-MM-dd HH:mm:ss.
                    datetime = datetime.AddMinutes(-DBTool.ToInt(minuteNum));
                    dateFrom = datetime.ToString("yyyy-MM-dd HH:mm:ss");
                    datetime = DateTime.Now;
                    dateTo = datetime.ToString("yyyy-MM-dd HH:mm:ss");
                    isCycle = true;
                }
                // Real-time values are synced before history in both modes, and a failure there
                // skips the history step.
                sta = SyncRealTime();
                if (!string.IsNullOrWhiteSpace(sta.errMsg))
                {
                    status.errMsg = "同步实时数据表失败:" + sta.errMsg;
                    status.statusCode = sta.statusCode;
                    return status;
                }
                if (isCycle)
                {
                    // The day table is taken from dateFrom's date alone. Its name is HIS followed
                    // by the four-digit year and the two-digit month and day, so month 3 and day 7
                    // appear as 0307 after the year.
                    DateTime datetime = DateTime.Parse(dateFrom);
                    string tableName = "HIS" + DBTool.ToString(datetime.Year) + DBTool.ToString(datetime.Month).PadLeft(2, '0') + DBTool.ToString(datetime.Day).PadLeft(2, '0');
                    // ExistTable checks the middle database for the scada_-prefixed copy; the
                    // source table name has no prefix.
                    if (!DataBaseHelper.ExistTable("scada_" + tableName, middleDB, out errMsg))
                    {
                        Logger.Append(DateTime.Now, "同步历史数据表", "AfterEventReport", 1, "开始", "创建历史数据表1scada_" + tableName, DBTool.GetClientIP());
                        // Four columns matching the source's ID, SensorID, PV and PT. The
                        // statement runs through ExecuteDataTable, and only its errMsg is checked.
                        string createSql = @"CREATE TABLE scada_" + tableName + @"(
	                                    [ID] [int] NOT NULL,
	                                    [SensorID] [varchar](50) NOT NULL,
	                                    [PV] [float] NULL,
	                                    [PT] [datetime] NULL
                                    ) ON [PRIMARY]";
                        DataTable dt = DataBaseHelper.ExecuteDataTable(createSql, middleDB, out errMsg);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            status.errMsg = "创建历史数据表出错：" + errMsg;
                            status.statusCode = "-0001";
                            return status;
                        }
                    }
                    // In cycle mode the range is the exact dateFrom..dateTo window, not whole
                    // days.
                    sta = SyncHistroyData(tableName, dateFrom, dateTo);
                    if (!string.IsNullOrWhiteSpace(sta.errMsg))
                    {
                        status.errMsg = "同步历史数据表失败:" + sta.errMsg;
                        status.statusCode = sta.statusCode;
                        return status;
                    }
                }
                else
                {
                    // Range mode parses both dates; a value that DateTime.Parse cannot read throws
                    // and is rethrown by the catch below.
                    DateTime timeFrom = Convert.ToDateTime(DateTime.Parse(dateFrom));
                    DateTime timeTo = Convert.ToDateTime(DateTime.Parse(dateTo));

                    TimeSpan t3 = timeTo.Subtract(timeFrom);
                    // Days counts the whole days between the two instants, and the loop runs from
                    // 0 up to and including that count. Example: dateFrom at midnight and dateTo
                    // at midnight two days later give Days 2, so three daily tables are synced.
                    int days = t3.Days;
                    for (int i = 0; i <= days; i++)
                    {
                        DateTime datetime = timeFrom.AddDays(i);
                        string tableName = "HIS" + DBTool.ToString(datetime.Year) + DBTool.ToString(datetime.Month).PadLeft(2, '0') + DBTool.ToString(datetime.Day).PadLeft(2, '0');
                        if (!DataBaseHelper.ExistTable("scada_" + tableName, middleDB, out errMsg))
                        {
                            Logger.Append(DateTime.Now, "同步历史数据表", "AfterEventReport", 1, "开始", "创建历史数据表2scada_" + tableName, DBTool.GetClientIP());
                            string createSql = @"CREATE TABLE scada_" + tableName + @"(
	                                    [ID] [int] NOT NULL,
	                                    [SensorID] [varchar](50) NOT NULL,
	                                    [PV] [float] NULL,
	                                    [PT] [datetime] NULL
                                    ) ON [PRIMARY]";
                            DataTable dt = DataBaseHelper.ExecuteDataTable(createSql, middleDB, out errMsg);
                            if (!string.IsNullOrWhiteSpace(errMsg))
                            {
                                status.errMsg = "创建历史数据表出错：" + errMsg;
                                status.statusCode = "-0001";
                                return status;
                            }
                        }
                        // Each day is synced over its full span, 00:00:00 to 23:59:59, whatever
                        // times the given dates carry.
                        string timeFrom1 = datetime.ToString("yyyy-MM-dd") + " 00:00:00";
                        string timeTo1 = datetime.ToString("yyyy-MM-dd") + " 23:59:59";
                        sta = SyncHistroyData(tableName, timeFrom1, timeTo1);
                        if (!string.IsNullOrWhiteSpace(sta.errMsg))
                        {
                            status.errMsg = "同步历史数据表失败:" + sta.errMsg;
                            status.statusCode = sta.statusCode;
                            return status;
                        }
                    }
                }
                return status;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 同步同步实时数据表
        /// </summary>
        /// <returns></returns>
        public Status SyncRealTime()
        {
            // Mirrors SCADA SensorRealTime into scada_sensor_time, keyed by sensor ID. The last
            // value and time are updated for known sensors, new sensors are inserted in 900-row
            // batches, and sensors missing from the source are deleted.
            Status status = new Status();
            string errMsg = "";
            try
            {
                DataTable dt = DataBaseHelper.ExecuteDataTable("select * from SensorRealTime", scada, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.errMsg = errMsg;
                    status.statusCode = "-0001";
                    return status;
                }
                DataTable dt1 = DataBaseHelper.ExecuteDataTable("select * from scada_sensor_time", middleDB, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.errMsg = errMsg;
                    status.statusCode = "-0001";
                    return status;
                }
                string insertSql = "insert into scada_sensor_time (last_value,last_time,sensor_id) Values";
                string updateSql = "";
                int insertNum = 0;
                int updateNum = 0;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow row1 = dt.Rows[i];
                    // The middle table's key is sensor_id, matched against the source's SensorID.
                    if (dt1.Select("sensor_id='" + DBTool.ToString(row1["SensorID"]) + "'").Length == 0)
                    {
                        insertSql += " ('" + DBTool.ToString(row1["LastValue"]) + "','" + DBTool.ToString(row1["LastTime"]) + "','" + DBTool.ToString(row1["SensorID"]) + "'),";
                        insertNum++;
                    }
                    else
                    {
                        updateSql += "update scada_sensor_time set last_value='" + DBTool.ToString(row1["LastValue"]) + "',last_time='" + DBTool.ToString(row1["LastTime"]) + "' where sensor_id='" + DBTool.ToString(row1["SensorID"]) + "';";
                        updateNum++;
                    }
                    if (insertNum % 900 == 0 && insertNum != 0)
                    {
                        insertSql = insertSql.TrimEnd(',');
                        insertSql += ";";
                        DataBaseHelper.ExecuteNonQuery(insertSql, middleDB, out errMsg);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            status.errMsg = errMsg;
                            status.statusCode = "-0002";
                            return status;
                        }
                        insertSql = "insert into scada_sensor_time (last_value,last_time,sensor_id) Values";
                        insertNum = 0;
                    }
                    if (updateNum % 900 == 0 && updateNum != 0)
                    {
                        DataBaseHelper.ExecuteNonQuery(updateSql, middleDB, out errMsg);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            status.errMsg = errMsg;
                            status.statusCode = "-0003";
                            return status;
                        }
                        updateSql = "";
                        updateNum = 0;
                    }
                }
                if (insertSql != "insert into scada_sensor_time (last_value,last_time,sensor_id) Values")
                {
                    insertSql = insertSql.TrimEnd(',');
                    insertSql += ";";
                    DataBaseHelper.ExecuteNonQuery(insertSql, middleDB, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        status.errMsg = errMsg;
                        status.statusCode = "-0002";
                        return status;
                    }

                }
                if (!string.IsNullOrWhiteSpace(updateSql))
                {
                    DataBaseHelper.ExecuteNonQuery(updateSql, middleDB, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        status.errMsg = errMsg;
                        status.statusCode = "-0003";
                        return status;
                    }
                }
                // Second full read of SensorRealTime, used only to find middle rows whose
                // sensor_id no longer appears.
                DataTable dt2 = DataBaseHelper.ExecuteDataTable("select * from SensorRealTime", scada, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.errMsg = errMsg;
                    status.statusCode = "-0003";
                    return status;
                }
                List<string> idlist = new List<string>();
                // Walks the middle snapshot taken before this run's writes, so sensors inserted in
                // this run are not examined.
                foreach (DataRow row in dt1.Rows)
                {
                    if (dt2.Select("SensorID='" + DBTool.ToString(row["sensor_id"]) + "'").Length == 0)
                    {
                        idlist.Add(DBTool.ToString(row["sensor_id"]));
                    }
                }
                if (idlist.Count > 0)
                {
                    DataBaseHelper.ExecuteNonQuery("delete from scada_sensor_time where sensor_id in ('" + string.Join("','", idlist) + "')", middleDB, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        status.errMsg = errMsg;
                        status.statusCode = "-0004";
                        return status;
                    }
                }
                return status;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 同步同步历史数据表
        /// </summary>
        /// <returns></returns>
        public Status SyncHistroyData(string tableName, string dateFrom, string dateTo)
        {
            // Copies history rows between two times from a source day table into its scada_
            // counterpart, keyed by ID. New IDs are inserted and known IDs updated, in 900-row
            // batches. Middle rows whose ID no longer exists in the source day table are then
            // deleted. tableName is the unprefixed HIS name.
            Status status = new Status();
            string errMsg = "";
            try
            {
                // PT BETWEEN includes both bounds; the caller passes them as yyyy-MM-dd HH:mm:ss
                // text.
                DataTable dt = DataBaseHelper.ExecuteDataTable("select * from " + tableName + " where PT between '" + dateFrom + "' and '" + dateTo + "'", scada, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.errMsg = errMsg;
                    status.statusCode = "-0001";
                    return status;
                }
                // The whole middle day table is loaded, not just the window, so an ID already
                // copied in an earlier run is found and updated instead of inserted again.
                DataTable dt1 = DataBaseHelper.ExecuteDataTable("select * from scada_" + tableName, middleDB, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.errMsg = errMsg;
                    status.statusCode = "-0001";
                    return status;
                }
                string insertSql = "insert into scada_" + tableName + " (ID,SensorID,PV,PT) Values";
                string updateSql = "";
                int insertNum = 0;
                int updateNum = 0;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow row1 = dt.Rows[i];
                    // ID decides insert versus update; SensorID, PV and PT are written as quoted
                    // text.
                    if (dt1.Select("ID='" + DBTool.ToString(row1["ID"]) + "'").Length == 0)
                    {
                        insertSql += " ('" + DBTool.ToString(row1["ID"]) + "','" + DBTool.ToString(row1["SensorID"]) + "','" + DBTool.ToString(row1["PV"]) + "','" + DBTool.ToString(row1["PT"]) + "'),";
                        insertNum++;
                    }
                    else
                    {
                        updateSql += "update scada_" + tableName + " set SensorID='" + DBTool.ToString(row1["SensorID"]) + "',PV='" + DBTool.ToString(row1["PV"]) + "',PT='" + DBTool.ToString(row1["PT"]) + "' where ID='" + DBTool.ToString(row1["ID"]) + "';";
                        updateNum++;
                    }
                    if (insertNum % 900 == 0 && insertNum != 0)
                    {
                        insertSql = insertSql.TrimEnd(',');
                        insertSql += ";";
                        DataBaseHelper.ExecuteNonQuery(insertSql, middleDB, out errMsg);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            status.errMsg = errMsg;
                            status.statusCode = "-0002";
                            return status;
                        }
                        insertSql = "insert into scada_" + tableName + " (ID,SensorID,PV,PT) Values";
                        insertNum = 0;
                    }
                    if (updateNum % 900 == 0 && updateNum != 0)
                    {
                        DataBaseHelper.ExecuteNonQuery(updateSql, middleDB, out errMsg);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            status.errMsg = errMsg;
                            status.statusCode = "-0003";
                            return status;
                        }
                        updateSql = "";
                        updateNum = 0;
                    }
                }
                if (insertSql != "insert into scada_" + tableName + " (ID,SensorID,PV,PT) Values")
                {
                    insertSql = insertSql.TrimEnd(',');
                    insertSql += ";";
                    DataBaseHelper.ExecuteNonQuery(insertSql, middleDB, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        status.errMsg = errMsg;
                        status.statusCode = "-0002";
                        return status;
                    }

                }
                if (!string.IsNullOrWhiteSpace(updateSql))
                {
                    DataBaseHelper.ExecuteNonQuery(updateSql, middleDB, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        status.errMsg = errMsg;
                        status.statusCode = "-0003";
                        return status;
                    }
                }
                // The deletion check reads the complete source day table, not just the window, so
                // middle rows outside the window that still exist in the source are kept.
                DataTable dt2 = DataBaseHelper.ExecuteDataTable("select * from " + tableName + "", scada, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.errMsg = errMsg;
                    status.statusCode = "-0003";
                    return status;
                }
                List<string> idlist = new List<string>();
                // Walks the middle snapshot from before this run's writes, so rows inserted in
                // this run are never candidates for deletion.
                foreach (DataRow row in dt1.Rows)
                {
                    if (dt2.Select("ID='" + DBTool.ToString(row["ID"]) + "'").Length == 0)
                    {
                        idlist.Add(DBTool.ToString(row["ID"]));
                    }
                }
                if (idlist.Count > 0)
                {
                    DataBaseHelper.ExecuteNonQuery("delete from scada_" + tableName + " where ID in ('" + string.Join("','", idlist) + "')", middleDB, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        status.errMsg = errMsg;
                        status.statusCode = "-0004";
                        return status;
                    }
                }
                return status;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        #endregion
    }
}
