/*
 * Serves the research-report and map-graphic endpoints over the DMA database through DmaQuery,
 * DmaScalar and DmaExecute, each of which reports failure through an out error string. A report is
 * one row of 调研记录表, found by its number. Its part tables hold rows keyed by that number, and the
 * water works' own tables point at a works row by 水厂ID. Table and column names that go into the
 * SQL text come from ResearchParts or WaterWorkParts or are checked against them, while values
 * always go as parameters. Completion is kept both as 完成状态 on part rows and as a JSON object per
 * part in the report row, which the marking methods update directly or hand to DMAResearchTools to
 * recount.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;
using CityServer.Lawer;
using CityServer.SCADAServer.supportClasses;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace CityServer.SCADAServer
{
    /// <summary>
    /// The water companies' research reports (调研) that DMAResearchTools keeps up: a report in 调研记录表 by its
    /// number (调研编号), its parts' tables (供水概况调研表...; the water works, 水厂基本情况调研表, with their
    /// 取供售水量情况表, 泵房及相关设备设施表 and 水厂三耗 rows by 水厂ID), each part's completion in the report's
    /// row as {"wcd","wczt"}; the report's events (CIV_RESEARCH_EVENT); and the map's drawn graphics (CIV_GRAPHIC_INFO).
    /// </summary>
    public partial class REST
    {
        #region 研究报告

        /// <summary>
        /// A report's part tables and the completion column each fills in the report's row.
        /// </summary>
        private static readonly Dictionary<string, string> ResearchParts = new Dictionary<string, string>
        {
            { "供水概况调研表", "供水概况完成度" }, { "水厂基本情况调研表", "水厂基本情况完成度" }, { "管网基本情况调研表", "管网基本情况完成度" },
            { "用户基本情况调研表", "用户基本情况完成度" }, { "管理基本情况调研表", "管理基本情况完成度" }, { "信息化建设基本情况调研表", "信息化建设完成度" },
            { "现场考察表", "现场考察完成度" }, { "加压泵站配置表", "加压泵站配置完成度" }
        };

        /// <summary>
        /// The water works' own tables, by 水厂ID.
        /// </summary>
        private static readonly string[] WaterWorkParts = { "取供售水量情况表", "泵房及相关设备设施表", "水厂三耗" };

        /// <summary>
        /// Shared existence check for the report methods: answers the first 调研记录表 row with that
        /// number, or null when none matches or no table comes back. A null number is sent as an
        /// empty string so the parameter always has a value. The error text is dropped, so a failed
        /// query looks the same as a missing report.
        /// </summary>
        private static DataRow ResearchRow(string numbering)
        {
            DataTable dt = DmaQuery("select * from 调研记录表 where 调研编号 = @no", new List<SqlParameter> { new SqlParameter("@no", numbering ?? "") }, out string errMsg);
            return dt != null && dt.Rows.Count > 0 ? dt.Rows[0] : null;
        }

        /// <summary>
        /// Lists a user's reports in ID order, with the user ID sent as its string form. Each
        /// completion column is passed on as its stored text, which editResreachRecord keeps as a
        /// JSON object such as {"wcd":"0%","wczt":"未完成"}.
        /// </summary>
        public Results<ResearchRecord> CheckResearchRecordByOID(int userId)
        {
            Results<ResearchRecord> rs = new Results<ResearchRecord>();
            DataTable dt = DmaQuery("select * from 调研记录表 where 用户ID = @user order by ID", new List<SqlParameter> { new SqlParameter("@user", userId.ToString()) }, out string errMsg);
            // On a query error, getMe stays as Results created it and only say carries 1002 with
            // the message.
            if (!string.IsNullOrEmpty(errMsg))
            {
                rs.say = new Status("1002", errMsg);
                return rs;
            }
            rs.getMe = dt.Rows.Cast<DataRow>().Select(r => new ResearchRecord
            {
                researchId = DBTool.ToString(r["ID"]), numbering = DBTool.ToString(r["调研编号"]), submitTime = DBTool.ToDateString(r["提交时间"]), userId = DBTool.ToString(r["用户ID"]),
                gongShuiGK_WCD = DBTool.ToString(r["供水概况完成度"]), shuiChangJBQK_WCD = DBTool.ToString(r["水厂基本情况完成度"]), guanWangJBQK_WCD = DBTool.ToString(r["管网基本情况完成度"]),
                yongHuJBQK_WCD = DBTool.ToString(r["用户基本情况完成度"]), guanLiJBQK_WCD = DBTool.ToString(r["管理基本情况完成度"]), xinXiHuaJBQK_WCD = DBTool.ToString(r["信息化建设完成度"]),
                xianChangKC_WCD = DBTool.ToString(r["现场考察完成度"]), jiaYaBZPZ_WCD = DBTool.ToString(r["加压泵站配置完成度"]), shifou_TJ = DBTool.ToString(r["是否提交"])
            }).ToList();
            return rs;
        }

        /// <summary>
        /// Reads 完成状态 from the first row of table whose key column equals value; both names are
        /// spliced into the SQL, so callers pass only fixed names. Whatever comes back empty or
        /// blank reads as 未完成.
        /// </summary>
        private static string PartState(string table, string key, object value)
        {
            string state = DBTool.ToString(DmaScalar("select top 1 完成状态 from " + table + " where " + key + " = @value", new List<SqlParameter> { new SqlParameter("@value", value) }, out string errMsg));
            return string.IsNullOrWhiteSpace(state) ? "未完成" : state;
        }

        /// <summary>
        /// The water works of a report, each with the completion of its own tables.
        /// </summary>
        public Results<WaterWorkInfo> GetWaterWorkRecordList(string CaseNo)
        {
            Results<WaterWorkInfo> rs = new Results<WaterWorkInfo>();
            DataTable dt = DmaQuery("select * from 水厂基本情况调研表 where 调研编号 = @no order by ID", new List<SqlParameter> { new SqlParameter("@no", CaseNo ?? "") }, out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                rs.say = new Status("1002", errMsg);
                return rs;
            }
            // Each works row costs four more queries, one PartState per table: its own state by
            // ID, then each of WaterWorkParts by 水厂ID. Three works therefore give 1 + 12 queries.
            rs.getMe = dt.Rows.Cast<DataRow>().Select(r => new WaterWorkInfo
            {
                id = DBTool.ToInt(r["ID"]), name = DBTool.ToString(r["水厂名称"]), SCJBXX = PartState("水厂基本情况调研表", "ID", DBTool.ToInt(r["ID"])),
                QSSQK = PartState("取供售水量情况表", "水厂ID", DBTool.ToInt(r["ID"])), BFJXGSB = PartState("泵房及相关设备设施表", "水厂ID", DBTool.ToInt(r["ID"])),
                SCSH = PartState("水厂三耗", "水厂ID", DBTool.ToInt(r["ID"]))
            }).ToList();
            return rs;
        }

        /// <summary>
        /// The rows of one of the report's part tables, each as its JSON.
        /// </summary>
        public Results<string> GetResearchTable(string numbering, string tableName)
        {
            Results<string> rs = new Results<string>();
            // tableName is spliced into the SQL, so it must be a key of ResearchParts; null is
            // refused first because ContainsKey throws on a null key.
            if (tableName == null || !ResearchParts.ContainsKey(tableName))
            {
                rs.say = new Status("1001", "调研表无效");
                return rs;
            }
            DataTable dt = DmaQuery("select * from " + tableName + " where 调研编号 = @no order by ID", new List<SqlParameter> { new SqlParameter("@no", numbering ?? "") }, out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                rs.say = new Status("1002", errMsg);
                return rs;
            }
            // Every column becomes a string property of one compact JSON object per row, so
            // numbers and dates arrive as DBTool.ToString renders them, and the list keeps ID
            // order.
            rs.getMe = dt.Rows.Cast<DataRow>().Select(r => new JObject(dt.Columns.Cast<DataColumn>().Select(c => new JProperty(c.ColumnName, DBTool.ToString(r[c])))).ToString(Formatting.None)).ToList();
            return rs;
        }

        /// <summary>
        /// The number of the editable fields (工单表字段配置表, 只读 0) that the part table's rows of the report leave empty.
        /// </summary>
        public Results<int> GetNullField(string numbering, string tableName)
        {
            Results<int> rs = new Results<int>();
            if (tableName == null || !ResearchParts.ContainsKey(tableName))
            {
                rs.say = new Status("1001", "调研表无效");
                return rs;
            }
            // Only the fields configured for this table with 只读 = 0 are counted.
            DataTable fields = DmaQuery("select 字段名 from 工单表字段配置表 where 表名 = @table and 只读 = 0", new List<SqlParameter> { new SqlParameter("@table", tableName) }, out string errMsg);
            DataTable dt = DmaQuery("select * from " + tableName + " where 调研编号 = @no", new List<SqlParameter> { new SqlParameter("@no", numbering ?? "") }, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                rs.say = new Status("1002", errMsg);
                return rs;
            }
            // Configured names the table lacks are dropped so that r[n] below cannot miss a
            // column.
            List<string> names = fields.Rows.Cast<DataRow>().Select(r => DBTool.ToString(r["字段名"])).Where(n => dt.Columns.Contains(n)).ToList();
            // Summed over all of the report's rows, with whitespace-only values counting as empty:
            // two rows that each leave three fields blank give 6, and no rows give 0.
            rs.getMe.Add(dt.Rows.Cast<DataRow>().Sum(r => names.Count(n => string.IsNullOrWhiteSpace(DBTool.ToString(r[n])))));
            return rs;
        }

        /// <summary>
        /// A part's state in the report's row (fieldName: its completion column) set to wcqk (已完成, 未完成).
        /// </summary>
        public Message editResreachRecord(string numbering, string wcqk, string fieldName)
        {
            // fieldName is spliced into the update, so it must exactly match one of the completion
            // columns in ResearchParts.
            if (fieldName == null || !ResearchParts.ContainsValue(fieldName))
                return DmaStatus("1001", "完成度字段无效");
            DataRow row = ResearchRow(numbering);
            if (row == null)
                return DmaStatus("1003", "调研记录不存在");
            JObject state;
            try
            {
                // The column holds the part's state as JSON. Any other properties in it are kept,
                // and only wczt is replaced.
                state = JObject.Parse(DBTool.ToString(row[fieldName]));
            }
            catch (JsonException)
            {
                // An empty or unparsable value starts over as {"wcd":"0%"} before wczt is added.
                state = new JObject { { "wcd", "0%" } };
            }
            // A null wcqk stores an empty wczt. For example, {"wcd":"50%","wczt":"未完成"} with wcqk
            // 已完成 becomes {"wcd":"50%","wczt":"已完成"}.
            state["wczt"] = wcqk ?? "";
            DmaExecute("update 调研记录表 set " + fieldName + " = @state where 调研编号 = @no",
                new List<SqlParameter> { new SqlParameter("@state", state.ToString(Formatting.None)), new SqlParameter("@no", numbering) }, out string errMsg);
            return string.IsNullOrEmpty(errMsg) ? JsonMessage(new Status()) : DmaStatus("1002", errMsg);
        }

        /// <summary>
        /// Creates an unsubmitted report (是否提交 否) and answers its new ID in info. A blank number
        /// gives 1001 and a number already in use gives 1004.
        /// </summary>
        public Message addResreachRecord(string numbering, int userId)
        {
            if (string.IsNullOrWhiteSpace(numbering))
                return DmaStatus("1001", "调研编号不能为空");
            if (ResearchRow(numbering) != null)
                return DmaStatus("1004", "调研编号已存在");
            // SCOPE_IDENTITY in the same batch yields the ID of this insert, which comes back as
            // the scalar.
            object id = DmaScalar("insert into 调研记录表(调研编号,用户ID,是否提交) values(@no,@user,'否');select SCOPE_IDENTITY()",
                new List<SqlParameter> { new SqlParameter("@no", numbering), new SqlParameter("@user", userId.ToString()) }, out string errMsg);
            return string.IsNullOrEmpty(errMsg) ? JsonMessage(new Status { info = DBTool.ToString(id) }) : DmaStatus("1002", errMsg);
        }

        /// <summary>
        /// Removes only the report row by its ID, leaving the part tables' rows under its number as
        /// they are; when no row is affected the answer is 1003.
        /// </summary>
        public Message deleteResreachRecord(int id)
        {
            int n = DmaExecute("delete from 调研记录表 where ID = @id", new List<SqlParameter> { new SqlParameter("@id", id) }, out string errMsg);
            return !string.IsNullOrEmpty(errMsg) ? DmaStatus("1002", errMsg) : n == 0 ? DmaStatus("1003", "调研记录不存在") : JsonMessage(new Status());
        }

        /// <summary>
        /// The report is submitted (是否提交 是, with the time).
        /// </summary>
        public Message ChangeTiJiao(string numbering)
        {
            if (ResearchRow(numbering) == null)
                return DmaStatus("1003", "调研记录不存在");
            // The submit time is stored as text in yyyy-MM-dd HH:mm:ss, taken from the server's
            // local clock.
            DmaExecute("update 调研记录表 set 是否提交 = '是',提交时间 = @now where 调研编号 = @no",
                new List<SqlParameter> { new SqlParameter("@now", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")), new SqlParameter("@no", numbering) }, out string errMsg);
            return string.IsNullOrEmpty(errMsg) ? JsonMessage(new Status()) : DmaStatus("1002", errMsg);
        }

        /// <summary>
        /// Every part of the report is marked done (完成状态 已完成) and the report's completion recounted.
        /// </summary>
        public Message ChangeWCZT(string numbering)
        {
            if (ResearchRow(numbering) == null)
                return DmaStatus("1003", "调研记录不存在");
            string errMsg;
            // Every part table's rows for this report are set to 已完成 before any recount runs.
            foreach (string table in ResearchParts.Keys)
                DmaExecute("update " + table + " set 完成状态 = '已完成' where 调研编号 = @no", new List<SqlParameter> { new SqlParameter("@no", numbering) }, out errMsg);
            // The recount covers the six other part tables and skips the water works and pump
            // station tables. The first error stops the loop with 1002, after all the state
            // updates have already run.
            foreach (string table in ResearchParts.Keys.Where(t => t != "水厂基本情况调研表" && t != "加压泵站配置表"))
            {
                errMsg = DMAResearchTools.SyncResearchWZD(table, "调研编号", numbering);
                if (!string.IsNullOrEmpty(errMsg))
                    return DmaStatus("1002", errMsg);
            }
            return JsonMessage(new Status());
        }

        /// <summary>
        /// One of a water works' tables (tablename, by 水厂ID scID) marked done, the works' completion recounted.
        /// </summary>
        public Message ChangeWCZTBySCID(int scID, string numbering, string tablename)
        {
            // Either the works table itself or one of WaterWorkParts is accepted, since tablename
            // is spliced into the update.
            if (!WaterWorkParts.Contains(tablename) && tablename != "水厂基本情况调研表")
                return DmaStatus("1001", "水厂调研表无效");
            // The works table keys its own row by ID, while the other tables point at it by 水厂ID.
            string key = tablename == "水厂基本情况调研表" ? "ID" : "水厂ID";
            int n = DmaExecute("update " + tablename + " set 完成状态 = '已完成' where " + key + " = @id", new List<SqlParameter> { new SqlParameter("@id", scID) }, out string errMsg);
            // When no row is updated the answer is 1003 and the recount is skipped.
            if (n == 0)
                return DmaStatus("1003", "水厂调研记录不存在");
            // The recount always runs on the works row by its ID, whichever table was marked.
            errMsg = DMAResearchTools.SyncResearchWZD_WaterWork("水厂基本情况调研表", "ID", scID.ToString());
            return string.IsNullOrEmpty(errMsg) ? JsonMessage(new Status()) : DmaStatus("1002", errMsg);
        }

        /// <summary>
        /// A water works (水厂基本情况调研表) with its own tables' rows.
        /// </summary>
        public Message DeleteSCXX(int ID)
        {
            // The works row is deleted first. Only when a row was removed does DelWaterInfo go on
            // to clear the works' own tables by its ID.
            int n = DmaExecute("delete from 水厂基本情况调研表 where ID = @id", new List<SqlParameter> { new SqlParameter("@id", ID) }, out string errMsg);
            if (n == 0)
                return DmaStatus("1003", "水厂不存在");
            errMsg = DMAResearchTools.DelWaterInfo("水厂基本情况调研表", ID.ToString());
            return string.IsNullOrEmpty(errMsg) ? JsonMessage(new Status()) : DmaStatus("1002", errMsg);
        }

        /// <summary>
        /// The report's event of that name (CIV_RESEARCH_EVENT), made for the department and person given
        /// when it has none yet.
        /// </summary>
        public Message GetDYBGEventInfo(int departID, string departName, int ID, string fullName, string numbering, string eventName)
        {
            if (ResearchRow(numbering) == null)
                return DmaStatus("1003", "调研记录不存在");
            if (string.IsNullOrWhiteSpace(eventName))
                return DmaStatus("1001", "事件名称不能为空");
            // The number and name parameters identify the event for both the count and the final
            // select.
            var ps = new List<SqlParameter> { new SqlParameter("@no", numbering), new SqlParameter("@name", eventName) };
            string errMsg;
            // Get-or-create: when the report has no event of that name, one is inserted with the
            // given department and person and the current time as text.
            if (DBTool.ToInt(DmaScalar("select count(1) from CIV_RESEARCH_EVENT where 调研编号 = @no and 事件名称 = @name", ps, out errMsg)) == 0)
            {
                DmaExecute("insert into CIV_RESEARCH_EVENT(调研编号,事件名称,部门ID,部门名称,用户ID,用户名称,创建时间) values(@no,@name,@depart,@departName,@user,@userName,@now)", new List<SqlParameter>
                {
                    new SqlParameter("@no", numbering), new SqlParameter("@name", eventName), new SqlParameter("@depart", departID), new SqlParameter("@departName", (object)departName ?? ""),
                    new SqlParameter("@user", ID), new SqlParameter("@userName", (object)fullName ?? ""), new SqlParameter("@now", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"))
                }, out errMsg);
            }
            DataTable dt = DmaQuery("select * from CIV_RESEARCH_EVENT where 调研编号 = @no and 事件名称 = @name", ps, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
                return DmaStatus("1002", errMsg);
            // The first matching row is answered as a bare object, not wrapped in a Status.
            DataRow r = dt.Rows[0];
            return JsonMessage(new
            {
                id = DBTool.ToInt(r["ID"]), numbering = DBTool.ToString(r["调研编号"]), eventName = DBTool.ToString(r["事件名称"]), departID = DBTool.ToInt(r["部门ID"]),
                departName = DBTool.ToString(r["部门名称"]), userID = DBTool.ToInt(r["用户ID"]), fullName = DBTool.ToString(r["用户名称"]), createTime = DBTool.ToDateString(r["创建时间"])
            });
        }

        /// <summary>
        /// Whether the report has an event of that name: 1 or 0.
        /// </summary>
        public Results<string> IsHaveEvent(string numbering, string eventName)
        {
            Results<string> rs = new Results<string>();
            // A null number or name is sent as an empty string.
            int n = DBTool.ToInt(DmaScalar("select count(1) from CIV_RESEARCH_EVENT where 调研编号 = @no and 事件名称 = @name",
                new List<SqlParameter> { new SqlParameter("@no", numbering ?? ""), new SqlParameter("@name", eventName ?? "") }, out string errMsg));
            // On a query error, say carries 1002 while a value is still added to getMe.
            if (!string.IsNullOrEmpty(errMsg))
                rs.say = new Status("1002", errMsg);
            rs.getMe.Add(n > 0 ? "1" : "0");
            return rs;
        }

        /// <summary>
        /// The report written out as a workbook (a sheet a part, with its rows), under
        /// CityTemp/&lt;solution&gt;/ResearchReport/; answers the file's path under CityTemp.
        /// </summary>
        public Results<string> DownFile(string numbering)
        {
            Results<string> rs = new Results<string>();
            DataRow row = ResearchRow(numbering);
            if (row == null)
            {
                rs.say = new Status("1003", "调研记录不存在");
                return rs;
            }
            // HSSFWorkbook writes the binary .xls format, which matches the extension given to the
            // file below.
            HSSFWorkbook book = new HSSFWorkbook();
            ISheet summary = book.CreateSheet("调研记录");
            // The first sheet lays the report row out vertically: one sheet row per column, with
            // the column name in A and the value in B.
            for (int i = 0; i < row.Table.Columns.Count; i++)
            {
                IRow line = summary.CreateRow(i);
                line.CreateCell(0).SetCellValue(row.Table.Columns[i].ColumnName);
                line.CreateCell(1).SetCellValue(DBTool.ToString(row[i]));
            }
            // Each part table then gets a sheet of its own name, with a header row of column names
            // and the report's rows below in ID order. A table whose query gives no DataTable gets
            // no sheet, and all values are written as text.
            foreach (string table in ResearchParts.Keys)
            {
                DataTable dt = DmaQuery("select * from " + table + " where 调研编号 = @no order by ID", new List<SqlParameter> { new SqlParameter("@no", numbering) }, out string errMsg);
                if (dt == null)
                    continue;
                ISheet sheet = book.CreateSheet(table);
                IRow head = sheet.CreateRow(0);
                for (int c = 0; c < dt.Columns.Count; c++)
                    head.CreateCell(c).SetCellValue(dt.Columns[c].ColumnName);
                for (int r = 0; r < dt.Rows.Count; r++)
                {
                    IRow line = sheet.CreateRow(r + 1);
                    for (int c = 0; c < dt.Columns.Count; c++)
                        line.CreateCell(c).SetCellValue(DBTool.ToString(dt.Rows[r][c]));
                }
            }
            // The folder is CityTemp, then the solution name, then ResearchReport; CreateDirectory
            // makes the missing levels and does nothing when they exist.
            string folder = Path.Combine(AppHome.CityTemp, AppConfigXml.SolutionName, "ResearchReport");
            Directory.CreateDirectory(folder);
            // Characters not allowed in file names are dropped from the number, so "A/01" becomes
            // "A01.xls". File.Create overwrites an earlier file with the same name.
            string name = string.Concat(numbering.Split(Path.GetInvalidFileNameChars())) + ".xls";
            using (FileStream file = File.Create(Path.Combine(folder, name)))
                book.Write(file);
            // The answer is the path relative to CityTemp, joined with forward slashes.
            rs.getMe.Add(AppConfigXml.SolutionName + "/ResearchReport/" + name);
            return rs;
        }

        #endregion

        #region 标绘管理

        /// <summary>
        /// Malformed JSON yields null, which the callers treat as invalid input.
        /// </summary>
        private static GraphicInfo ParseGraphic(string queryJson)
        {
            try
            {
                return JsonConvert.DeserializeObject<GraphicInfo>(queryJson ?? "");
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static List<SqlParameter> GraphicParameters(GraphicInfo g)
        {
            return new List<SqlParameter>
            {
                new SqlParameter("@no", (object)g.numbering ?? ""), new SqlParameter("@type", (object)g.type ?? ""), new SqlParameter("@geo", (object)g.geo ?? ""),
                new SqlParameter("@img", (object)g.img ?? ""), new SqlParameter("@color", (object)g.color ?? ""), new SqlParameter("@weight", (object)g.weight ?? ""),
                new SqlParameter("@name", (object)g.name ?? ""), new SqlParameter("@remark", (object)g.remark ?? ""), new SqlParameter("@id", g.ID)
            };
        }

        /// <summary>
        /// queryJson: a graphic's JSON (numbering, type, geo, img, color, weight, name, remark); answers it with its ID.
        /// </summary>
        public Results<GraphicInfo> AddGraphicInfo(string queryJson)
        {
            Results<GraphicInfo> rs = new Results<GraphicInfo>();
            GraphicInfo g = ParseGraphic(queryJson);
            // A graphic without geometry is refused, while the other fields may be empty.
            if (g == null || string.IsNullOrWhiteSpace(g.geo))
            {
                rs.say = new Status("1001", "标绘数据无效");
                return rs;
            }
            object id = DmaScalar("insert into CIV_GRAPHIC_INFO(Numbering,Type,Geo,Img,Color,Weight,Name,Remark) values(@no,@type,@geo,@img,@color,@weight,@name,@remark);select SCOPE_IDENTITY()",
                GraphicParameters(g), out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                rs.say = new Status("1002", errMsg);
                return rs;
            }
            // SCOPE_IDENTITY comes back as a decimal and is turned into the int ID here.
            g.ID = DBTool.ToInt(id);
            rs.getMe.Add(g);
            return rs;
        }

        /// <summary>
        /// Overwrites every column of the graphic with the given ID, so fields missing from the
        /// JSON are stored empty. The ID must be positive, and when no row is updated the answer is
        /// 1003.
        /// </summary>
        public Message EditGraphicInfo(string queryJson)
        {
            GraphicInfo g = ParseGraphic(queryJson);
            if (g == null || g.ID <= 0)
                return DmaStatus("1001", "标绘数据无效");
            int n = DmaExecute("update CIV_GRAPHIC_INFO set Numbering = @no,Type = @type,Geo = @geo,Img = @img,Color = @color,Weight = @weight,Name = @name,Remark = @remark where ID = @id",
                GraphicParameters(g), out string errMsg);
            return !string.IsNullOrEmpty(errMsg) ? DmaStatus("1002", errMsg) : n == 0 ? DmaStatus("1003", "标绘不存在") : JsonMessage(new Status());
        }

        /// <summary>
        /// A graphic by its ID; all of them for ID 0.
        /// </summary>
        public Results<GraphicInfo> GetGraphicInfo(int ID)
        {
            Results<GraphicInfo> rs = new Results<GraphicInfo>();
            // With an ID of 0 or below the where clause is left off and every graphic comes back;
            // the unused @id is still sent.
            DataTable dt = DmaQuery("select * from CIV_GRAPHIC_INFO" + (ID > 0 ? " where ID = @id" : "") + " order by ID", new List<SqlParameter> { new SqlParameter("@id", ID) }, out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                rs.say = new Status("1002", errMsg);
                return rs;
            }
            rs.getMe = dt.Rows.Cast<DataRow>().Select(r => new GraphicInfo
            {
                ID = DBTool.ToInt(r["ID"]), numbering = DBTool.ToString(r["Numbering"]), type = DBTool.ToString(r["Type"]), geo = DBTool.ToString(r["Geo"]),
                img = DBTool.ToString(r["Img"]), color = DBTool.ToString(r["Color"]), weight = DBTool.ToString(r["Weight"]), name = DBTool.ToString(r["Name"]), remark = DBTool.ToString(r["Remark"])
            }).ToList();
            // Only a lookup by a positive ID reports 1003 when nothing comes back; an empty full
            // list is not an error.
            if (ID > 0 && rs.getMe.Count == 0)
                rs.say = new Status("1003", "标绘不存在");
            return rs;
        }

        /// <summary>
        /// Deletes by ID; when no row is removed the answer is 1003.
        /// </summary>
        public Message DeleteGraphicInfo(int ID)
        {
            int n = DmaExecute("delete from CIV_GRAPHIC_INFO where ID = @id", new List<SqlParameter> { new SqlParameter("@id", ID) }, out string errMsg);
            return !string.IsNullOrEmpty(errMsg) ? DmaStatus("1002", errMsg) : n == 0 ? DmaStatus("1003", "标绘不存在") : JsonMessage(new Status());
        }

        #endregion
    }
}
