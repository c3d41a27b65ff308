using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using CitySupport;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;
using static RalveNia.DAL.SoldeNex.SoldeNexDb;

namespace RalveNia.DAL.SoldeNex
{
    /// <summary>
    /// The members of MeterListMaintenance that 164's service calls: a project's budget and maintenance materials, kept in the
    /// table the caller names (tableName: a project's materials with BudgetMaterial's columns, deleted by EXIST = 0, as the
    /// service's own total and count read them), the material store's rows by level and their edits, imports and exports
    /// (CIV_GCGL_METERPRO_MATERIAL_LIB), the meter store's export (CIV_GCGL_METERPRO_METER_LIB) and the maintainer's box (the
    /// user's meter project cases at hand, as MeterProjectMgr finds them).
    /// </summary>
    public partial class MeterListMaintenance
    {
        /// <summary>The workbook's headers of a material row and the columns they fill.</summary>
        private static readonly Dictionary<string, string> MaterialColumns = new Dictionary<string, string>
        {
            { "类别", "TYPE" }, { "材料名称", "MATERIALNAME" }, { "材料编码", "MATERIALCODE" }, { "单位", "UNIT" }, { "规格型号", "SPEC" },
            { "单价", "PRICE" }, { "定价时间", "SUREPRICETIME" }, { "厂家", "MAKER" }, { "数量", "COUNT" }, { "领料人", "ACCEPTMAN" }, { "备注", "MARK" }
        };

        /// <summary>A table the caller names, as a plain name (the service checks it the same way before it sums it).</summary>
        private static bool IsTable(string tableName)
        {
            return !string.IsNullOrEmpty(tableName) && Regex.IsMatch(tableName, @"^[A-Za-z0-9_]+$");
        }

        private static BudgetMaterial Budget(DataRow r, string tableName)
        {
            return new BudgetMaterial
            {
                ID = Int(r, "ID"), ProjectID = Int(r, "PROJECTID"), ApplyNumber = Text(r, "APPLYNO"), AcceptNumber = Text(r, "ACCEPTNO"), Type = Text(r, "TYPE"),
                MaterialName = Text(r, "MATERIALNAME"), Spec = Text(r, "SPEC"), Count = Text(r, "COUNT"), Price = Text(r, "PRICE"), Maker = Text(r, "MAKER"),
                SurePriceTime = Text(r, "SUREPRICETIME"), ModifyMan = Text(r, "MODIFYMAN"), ModifyTime = Text(r, "MODIFYTIME"), MaterialCode = Text(r, "MATERIALCODE"),
                Unit = Text(r, "UNIT"), AcceptMan = Text(r, "ACCEPTMAN"), Operator = Text(r, "OPERATOR"), OperatorId = Text(r, "OPERATORID"), tableName = tableName,
                SumCount = (float)Number(r, "SUMCOUNT"), SumPrice = (float)Number(r, "SUMPRICE")
            };
        }

        /// <summary>A project's rows of the table (with the project's numbers), of one taker when acceptMan is given.</summary>
        private static string ProjectRows(string tableName, string acceptMan, List<DbParameter> ps, string projectID)
        {
            string sql = "select t.*, m.APPLYNO, m.ACCEPTNO from " + tableName + " t left join CIV_GCGL_PROJECT_MAIN m on t.PROJECTID = m.PROJECTID where t.EXIST = 1 and t.PROJECTID = " + N("project");
            ps.Add(P("project", projectID));
            if (!string.IsNullOrWhiteSpace(acceptMan))
            {
                sql += " and t.ACCEPTMAN = " + N("man");
                ps.Add(P("man", acceptMan));
            }
            return sql;
        }

        /// <summary>工程材料预算和材料维护的合计: a project's materials of the table summed by material (count, and count times price).</summary>
        public List<BudgetMaterial> GetSumBudgetOrMaintenanceMaterial(string acceptMan, string userid, string projectid, string tableName)
        {
            if (!IsTable(tableName))
                return new List<BudgetMaterial>();
            List<DbParameter> ps = new List<DbParameter>();
            string sql = "select TYPE, MATERIALNAME, SPEC, UNIT, PRICE, MAKER, SUREPRICETIME, MATERIALCODE, sum(cast(COUNT as float)) as SUMCOUNT, " +
                "sum(cast(COUNT as float) * cast(PRICE as float)) as SUMPRICE from (" + ProjectRows(tableName, acceptMan, ps, projectid) + ") s " +
                "group by TYPE, MATERIALNAME, SPEC, UNIT, PRICE, MAKER, SUREPRICETIME, MATERIALCODE order by TYPE, MATERIALNAME, SPEC";
            DataTable dt = Query(sql, ps.ToArray());
            return dt == null ? new List<BudgetMaterial>() : dt.AsEnumerable().Select(r => Budget(r, tableName)).ToList();
        }

        /// <summary>材料维护的工程: the user's meter project cases at hand (at the step named, when one is), as MeterProjectMgr's doing box.</summary>
        public List<MeterProjectCaseInfo> GetMaintainCaseInfoWithPaging(string userid, int pageSize, int pageNum, string sortField, string direction, string proApplyNo, string proAcceptNo,
            out int totalNum, out string statusCode, out string errMsg, string ProjectName, string activeName)
        {
            return new MeterProjectMgr().GetDoingProjectCaseInfo(userid, proApplyNo, proAcceptNo, activeName, pageSize, pageNum, sortField, direction, out totalNum, out statusCode, out errMsg,
                ProjectName, "", !string.IsNullOrWhiteSpace(activeName));
        }

        /// <summary>A workbook's materials (by their headers, MaterialColumns) added to the project's rows of the table; the rows added, -1 when it can't be read.</summary>
        public int ImportExcelDataBudgetMaterial(string userID, string fileName, string filePath, string projectID, string tableName)
        {
            int project;
            if (!IsTable(tableName) || !int.TryParse(projectID, out project))
                return -1;
            DataTable data = Workbook(fileName, filePath);
            if (data == null)
                return -1;
            int added = 0;
            foreach (DataRow row in data.Rows)
                if (Insert(tableName, row, new Dictionary<string, object> { { "PROJECTID", project }, { "MODIFYMAN", userID }, { "MODIFYTIME", DateTime.Now }, { "EXIST", 1 } }) > 0)
                    added++;
            return added;
        }

        /// <summary>The first sheet's rows by the material headers it has, null when the file can't be read.</summary>
        private static DataTable Workbook(string fileName, string filePath)
        {
            if (string.IsNullOrWhiteSpace(fileName))
                return null;
            string file = Path.Combine(filePath ?? "", fileName);
            if (!File.Exists(file))
                return null;
            string errMsg;
            DataTable sheet = ImportOper.ExcelToDataTableNPOI(file, out errMsg);
            if (sheet == null)
                return null;
            foreach (DataColumn c in sheet.Columns.Cast<DataColumn>().ToList())
                if (!MaterialColumns.ContainsKey(c.ColumnName))
                    sheet.Columns.Remove(c);
            return sheet;
        }

        /// <summary>A row of a workbook (its material headers) and the values given into the table.</summary>
        private static int Insert(string table, DataRow row, Dictionary<string, object> values)
        {
            Dictionary<string, object> all = row.Table.Columns.Cast<DataColumn>().ToDictionary(c => MaterialColumns[c.ColumnName], c => row[c] is DBNull ? null : row[c]);
            foreach (KeyValuePair<string, object> v in values)
                all[v.Key] = v.Value;
            return Insert(table, all);
        }

        private static int Insert(string table, Dictionary<string, object> values)
        {
            List<string> columns = values.Keys.ToList();
            return Execute("insert into " + table + " (" + string.Join(", ", columns) + ") values (" + string.Join(", ", columns.Select((c, i) => N("v" + i))) + ")",
                columns.Select((c, i) => P("v" + i, values[c])).ToArray());
        }

        public int DeleteBudgetMaterialsWithBatch(string userID, string tableName, string ids)
        {
            return IsTable(tableName) ? Delete(tableName, ids) : -1;
        }

        /// <summary>A page of the project's materials in the table (of one taker when acceptMan is given).</summary>
        public List<BudgetMaterial> GetBudgetMaterialList(string acceptMan, string tableName, string projectID, int pageSize, int pageIndex, string sortFields, string direction, out int totalRcdNum)
        {
            totalRcdNum = 0;
            if (!IsTable(tableName))
                return new List<BudgetMaterial>();
            List<DbParameter> ps = new List<DbParameter>();
            string errMsg;
            DataTable dt = Page(ProjectRows(tableName, acceptMan, ps, projectID), sortFields, direction, "ID", pageSize, pageIndex, out totalRcdNum, out errMsg, ps.ToArray());
            return dt == null ? new List<BudgetMaterial>() : dt.AsEnumerable().Select(r => Budget(r, tableName)).ToList();
        }

        /// <summary>材料出库: a page of the table's materials by name and price time (parts of them), of one operator when named.</summary>
        public List<BudgetMaterial> QueryMaterialStorage(string operatorName, string surePriceTime, string tableName, string materialName, int pageSize, int pageIndex, string sortFields, string direction)
        {
            if (!IsTable(tableName))
                return new List<BudgetMaterial>();
            string sql = "select * from " + tableName + " where EXIST = 1 and MATERIALNAME like " + N("name") + " and SUREPRICETIME like " + N("time");
            List<DbParameter> ps = new List<DbParameter> { P("name", Like(materialName)), P("time", Like(surePriceTime)) };
            if (!string.IsNullOrWhiteSpace(operatorName))
            {
                sql += " and OPERATOR = " + N("operator");
                ps.Add(P("operator", operatorName));
            }
            int total;
            string errMsg;
            DataTable dt = Page(sql, sortFields, direction, "ID", pageSize, pageIndex, out total, out errMsg, ps.ToArray());
            return dt == null ? new List<BudgetMaterial>() : dt.AsEnumerable().Select(r => Budget(r, tableName)).ToList();
        }

        /// <summary>The table's price times (its query's choices), the latest first.</summary>
        public List<string> QueryLibConditions(string tableName)
        {
            return IsTable(tableName) ? Distinct("select distinct SUREPRICETIME from " + tableName + " where EXIST = 1 and SUREPRICETIME is not null order by SUREPRICETIME desc") : new List<string>();
        }

        public int InsertMaterial(string tableName, string projectid, string materialName, string spec, string price, string count, string modifyman, string modifydate,
            string materialCode, string surePriceTime, string unit, string acceptman)
        {
            int project;
            if (!IsTable(tableName) || !int.TryParse(projectid, out project) || string.IsNullOrWhiteSpace(materialName))
                return -1;
            DateTime time;
            return Insert(tableName, new Dictionary<string, object>
            {
                { "PROJECTID", project }, { "MATERIALNAME", materialName }, { "SPEC", spec }, { "PRICE", price }, { "COUNT", count }, { "MODIFYMAN", modifyman },
                { "MODIFYTIME", DateTime.TryParse(modifydate, out time) ? time : DateTime.Now }, { "MATERIALCODE", materialCode }, { "SUREPRICETIME", surePriceTime },
                { "UNIT", unit }, { "ACCEPTMAN", acceptman }, { "EXIST", 1 }
            });
        }

        /// <summary>导入管网的管理阶段的管材: nothing shows which table a project's meters are put into as its budget.</summary>
        public int BatchInsertMeterBudget(string userID, string projectID, string modifydate)
        {
            // BatchInsertMeterBudget is not yet written: no part names the budget table a project's meters go into (README.md).
            throw new System.ServiceModel.Web.WebFaultException(HttpStatusCode.NotImplemented);
        }

        /// <summary>A project's materials of one table copied into another (the budget into the maintenance); the rows copied.</summary>
        public int BatchCopyBudgets(string userID, string projectID, string fromTable, string toTable)
        {
            int project;
            if (!IsTable(fromTable) || !IsTable(toTable) || !int.TryParse(projectID, out project))
                return -1;
            const string Columns = "TYPE, MATERIALNAME, SPEC, COUNT, PRICE, MAKER, SUREPRICETIME, MATERIALCODE, UNIT, ACCEPTMAN";
            return Execute("insert into " + toTable + " (PROJECTID, " + Columns + ", MODIFYMAN, MODIFYTIME, EXIST) select PROJECTID, " + Columns + ", " + N("man") + ", " + N("time") +
                ", 1 from " + fromTable + " where EXIST = 1 and PROJECTID = " + N("project"), P("man", userID), P("time", DateTime.Now), P("project", project));
        }

        /// <summary>A material's values in its table (bm.tableName).</summary>
        public int UpdateMaterial(string tableName, int id, BudgetMaterial bm)
        {
            if (bm == null || !IsTable(tableName))
                return -1;
            DateTime time;
            var values = new Dictionary<string, object>
            {
                { "TYPE", bm.Type }, { "MATERIALNAME", bm.MaterialName }, { "SPEC", bm.Spec }, { "COUNT", bm.Count }, { "PRICE", bm.Price }, { "MAKER", bm.Maker },
                { "SUREPRICETIME", bm.SurePriceTime }, { "MATERIALCODE", bm.MaterialCode }, { "UNIT", bm.Unit }, { "ACCEPTMAN", bm.AcceptMan }, { "MODIFYMAN", bm.ModifyMan },
                { "MODIFYTIME", DateTime.TryParse(bm.ModifyTime, out time) ? time : DateTime.Now }
            };
            List<string> columns = values.Keys.ToList();
            return Execute("update " + tableName + " set " + string.Join(", ", columns.Select((c, i) => c + " = " + N("v" + i))) + " where ID = " + N("id"),
                columns.Select((c, i) => P("v" + i, values[c])).Concat(new[] { P("id", id) }).ToArray());
        }

        /// <summary>领料人: the takers of a project's materials in the table.</summary>
        public List<BudgetMaterial> GetMaintenanceAcceptMan(string projectID, string tableName, out string msg)
        {
            msg = "";
            if (!IsTable(tableName))
            {
                msg = "表名不正确";
                return new List<BudgetMaterial>();
            }
            DataTable dt = Query("select distinct ACCEPTMAN from " + tableName + " where EXIST = 1 and PROJECTID = " + N("project") + " and ACCEPTMAN is not null and ACCEPTMAN <> '' order by ACCEPTMAN",
                out msg, P("project", projectID));
            return dt == null ? new List<BudgetMaterial>() : dt.AsEnumerable().Select(r => new BudgetMaterial { AcceptMan = Text(r, "ACCEPTMAN"), tableName = tableName }).ToList();
        }

        /// <summary>导出材料维护表: nothing shows which table holds a project's maintenance materials (the other members are told it).</summary>
        public string ExportMaterialTable(string userID, string projectID, out string statusCode, out string errMsg)
        {
            // ExportMaterialTable is not yet written: no part names the table of a project's maintenance materials (README.md).
            throw new System.ServiceModel.Web.WebFaultException(HttpStatusCode.NotImplemented);
        }

        /// <summary>导出工程材料预算: nothing shows which table holds a project's budget materials (the other members are told it).</summary>
        public string ExportMaterialBugetTable(string userID, string projectID, out string statusCode, out string errMsg)
        {
            // ExportMaterialBugetTable is not yet written: no part names the table of a project's budget materials (README.md).
            throw new System.ServiceModel.Web.WebFaultException(HttpStatusCode.NotImplemented);
        }

        /// <summary>Excel导入材料维护: nothing shows which table holds a project's maintenance materials (the other members are told it).</summary>
        public int ImportMaterialData(string userID, string fileName, string filePath, string projectID, out string statusCode, out string errMsg)
        {
            // ImportMaterialData is not yet written: no part names the table of a project's maintenance materials (README.md).
            throw new System.ServiceModel.Web.WebFaultException(HttpStatusCode.NotImplemented);
        }

        private static ProjectMaterialStorage Storage(DataRow r)
        {
            return new ProjectMaterialStorage
            {
                ID = Int(r, "ID"), Type = Text(r, "TYPE"), MaterialName = Text(r, "MATERIALNAME"), UNIT = Text(r, "UNIT"), Spec = Text(r, "SPEC"), Price = Text(r, "PRICE"),
                SurePriceTime = Text(r, "SUREPRICETIME"), Maker = Text(r, "MAKER"), MATERIALCODE = Text(r, "MATERIALCODE"), EXIST = Int(r, "EXIST"), Mark = Text(r, "MARK"),
                Count = Text(r, "COUNT"), Operator = Text(r, "OPERATOR"), OperatorId = Int(r, "OPERATORID")
            };
        }

        /// <summary>The material store's rows by its levels: a name, then a spec of it, then a price time of that (each given narrows the rows).</summary>
        public List<ProjectMaterialStorage> GetMaterialByLevel(string name, string spec, string surePriceTime, out string msg)
        {
            string sql = "select * from CIV_GCGL_METERPRO_MATERIAL_LIB where EXIST = 1";
            List<DbParameter> ps = new List<DbParameter>();
            foreach (string[] f in new[] { new[] { "MATERIALNAME", name, "name" }, new[] { "SPEC", spec, "spec" }, new[] { "SUREPRICETIME", surePriceTime, "time" } })
                if (!string.IsNullOrWhiteSpace(f[1]))
                {
                    sql += " and " + f[0] + " = " + N(f[2]);
                    ps.Add(P(f[2], f[1]));
                }
            DataTable dt = Query(sql + " order by MATERIALNAME, SPEC, SUREPRICETIME desc", out msg, ps.ToArray());
            return dt == null ? new List<ProjectMaterialStorage>() : dt.AsEnumerable().Select(Storage).ToList();
        }

        private static Dictionary<string, object> StorageValues(ProjectMaterialStorage ml)
        {
            return new Dictionary<string, object>
            {
                { "TYPE", ml.Type }, { "MATERIALNAME", ml.MaterialName }, { "UNIT", ml.UNIT }, { "SPEC", ml.Spec }, { "PRICE", ml.Price }, { "SUREPRICETIME", ml.SurePriceTime },
                { "MAKER", ml.Maker }, { "MATERIALCODE", ml.MATERIALCODE }, { "MARK", ml.Mark }, { "COUNT", ml.Count }, { "OPERATOR", ml.Operator }, { "OPERATORID", ml.OperatorId }
            };
        }

        /// <summary>A material added to the store: one of the same name, spec and price time already kept is refused.</summary>
        public int AddMaterial(ProjectMaterialStorage ml, out string statusCode, out string errMsg)
        {
            errMsg = "";
            if (ml == null || string.IsNullOrWhiteSpace(ml.MaterialName))
            {
                statusCode = "1001";
                errMsg = "材料名称不能为空";
                return 0;
            }
            if (Convert.ToInt32(Scalar("select count(*) from CIV_GCGL_METERPRO_MATERIAL_LIB where EXIST = 1 and MATERIALNAME = " + N("name") + " and isnull(SPEC, '') = " + N("spec") +
                " and isnull(SUREPRICETIME, '') = " + N("time"), P("name", ml.MaterialName), P("spec", ml.Spec ?? ""), P("time", ml.SurePriceTime ?? ""))) > 0)
            {
                statusCode = "1002";
                errMsg = "材料库中已有此材料";
                return 0;
            }
            Dictionary<string, object> values = StorageValues(ml);
            values["EXIST"] = 1;
            int count = Insert("CIV_GCGL_METERPRO_MATERIAL_LIB", values);
            statusCode = count > 0 ? "0000" : "1004";
            return Math.Max(count, 0);
        }

        public int EditMaterial(ProjectMaterialStorage ml, out string statusCode, out string errMsg)
        {
            errMsg = "";
            if (ml == null || ml.ID <= 0)
            {
                statusCode = "1001";
                errMsg = "未指定材料";
                return 0;
            }
            Dictionary<string, object> values = StorageValues(ml);
            List<string> columns = values.Keys.ToList();
            int count = Execute("update CIV_GCGL_METERPRO_MATERIAL_LIB set " + string.Join(", ", columns.Select((c, i) => c + " = " + N("v" + i))) + " where EXIST = 1 and ID = " + N("id"),
                out errMsg, columns.Select((c, i) => P("v" + i, values[c])).Concat(new[] { P("id", ml.ID) }).ToArray());
            statusCode = count > 0 ? "0000" : "1004";
            return Math.Max(count, 0);
        }

        /// <summary>The store's materials of the ids removed (isRealDeleted 1), else marked deleted.</summary>
        public int DeleteMaterial(string DeleteIds, int isRealDeleted, out string statusCode, out string errMsg)
        {
            errMsg = "";
            List<int> ids = Ids(DeleteIds);
            if (ids.Count == 0)
            {
                statusCode = "1001";
                errMsg = "未指定材料";
                return 0;
            }
            string where = " where ID in (" + string.Join(",", ids.Select((id, i) => N("id" + i))) + ")";
            int count = Execute((isRealDeleted == 1 ? "delete from CIV_GCGL_METERPRO_MATERIAL_LIB" : "update CIV_GCGL_METERPRO_MATERIAL_LIB set EXIST = 0") + where, out errMsg,
                ids.Select((id, i) => P("id" + i, id)).ToArray());
            statusCode = count > 0 ? "0000" : "1004";
            return Math.Max(count, 0);
        }

        /// <summary>A workbook's materials added to the store as the user's; the rows added.</summary>
        public int ImportMaterial(string userID, string userName, string fileName, string filePath, out string msg)
        {
            msg = "";
            DataTable data = Workbook(fileName, filePath);
            if (data == null)
            {
                msg = "文件不存在或无法读取";
                return 0;
            }
            int operatorId;
            int.TryParse(userID, out operatorId);
            int added = 0;
            foreach (DataRow row in data.Rows)
                if (Insert("CIV_GCGL_METERPRO_MATERIAL_LIB", row, new Dictionary<string, object> { { "OPERATOR", userName }, { "OPERATORID", operatorId }, { "EXIST", 1 } }) > 0)
                    added++;
            return added;
        }

        /// <summary>The material store exported to a workbook (its headers as the import reads them); the file's path.</summary>
        public List<string> ExportAllMaterial(string statusCode, string errMsg)
        {
            DataTable dt = Query("select TYPE as 类别, MATERIALNAME as 材料名称, MATERIALCODE as 材料编码, UNIT as 单位, SPEC as 规格型号, PRICE as 单价, SUREPRICETIME as 定价时间, " +
                "MAKER as 厂家, COUNT as 数量, MARK as 备注 from CIV_GCGL_METERPRO_MATERIAL_LIB where EXIST = 1 order by TYPE, MATERIALNAME, SPEC");
            return dt == null ? new List<string>() : new List<string> { Robot.ExportOper.Export2Excel(dt, "材料库", out statusCode, out errMsg) };
        }

        /// <summary>The meter store (by spec and price time, as its list) exported to a workbook; the file's path.</summary>
        public string ExportAllMeter(string userID, string spec, string priceTime, string sortFields, string direction, out string statusCode, out string errMsg)
        {
            string sql = "select MATERIALNAME as 材料名称, MATERIALCODE as 材料编码, COUNT as 数量, SPEC as 规格型号, PRICE as 单价, MAKER as 厂家, SUREPRICETIME as 定价时间, " +
                "UNIT as 单位, MARK as 备注, ID from CIV_GCGL_METERPRO_METER_LIB where EXIST = 1";
            List<DbParameter> ps = new List<DbParameter>();
            if (!string.IsNullOrWhiteSpace(spec))
            {
                sql += " and SPEC like " + N("spec");
                ps.Add(P("spec", Like(spec)));
            }
            if (!string.IsNullOrWhiteSpace(priceTime))
            {
                sql += " and SUREPRICETIME = " + N("time");
                ps.Add(P("time", priceTime));
            }
            int total;
            DataTable dt = Page(sql, sortFields, direction, "ID", 0, 0, out total, out errMsg, ps.ToArray());
            if (dt == null)
            {
                statusCode = "1004";
                return "";
            }
            dt.Columns.Remove("ID");
            return Robot.ExportOper.Export2Excel(dt, "水表库", out statusCode, out errMsg);
        }
    }
}
