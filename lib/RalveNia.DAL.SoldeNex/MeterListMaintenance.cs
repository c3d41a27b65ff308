/*
 * Backs meter and material maintenance with SQL run through the statically imported SoldeNexDb
 * helpers. It pages projects; reads each project's meter and material records one by one or summed
 * by kind; adds and removes those records; and lists, narrows, imports and deletes the two stores'
 * entries. Queries are fixed text, filters are appended only for non-blank inputs, and values
 * travel as named parameters. Every reader maps a DataTable's rows into models and turns a null
 * table into an empty list. The methods share no state, so they can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using CitySupport;
using RalveNia.DAL.PRINOTO_IDAL;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;
using static RalveNia.DAL.SoldeNex.SoldeNexDb;

namespace RalveNia.DAL.SoldeNex
{
    /// <summary>
    /// 表务及材料维护 (the class 224's CreateMeterListMainance makes for 220's MeterListMaintenance): the meter
    /// store (CIV_GCGL_METERPRO_METER_LIB) and the material store (CIV_GCGL_METERPRO_MATERIAL_LIB), the meters
    /// and materials each project uses (CIV_GCGL_METERPRO_METER_RECORD, CIV_GCGL_METERPRO_MATERIAL_RECORD, a
    /// returned meter as a negative count) and the projects (CIV_GCGL_PROJECT_MAIN). Stores' rows are deleted
    /// by EXIST = 0. Like 220's facade it reports no status: failures give an empty list or -1.
    /// </summary>
    public partial class MeterListMaintenance : IMeterListMaintenance
    {
        /// <summary>
        /// Ends in its WHERE clause so filters can be appended with "and". The aliases are the
        /// names the mappers read, so renaming one here means renaming it there too.
        /// </summary>
        private const string Projects = @"select m.PROJECTID as ProjectID, m.CASENO as CaseNO, m.APPLYNO as ApplyNO, m.ACCEPTNO as AcceptNO,
            m.PROJECTNAME as ProjectName, m.PROJECTSTATE as ProjectState from CIV_GCGL_PROJECT_MAIN m where m.EXIST = 1";

        /// <summary>The projects by name and apply number (parts of them), a page of them.</summary>
        private static DataTable ProjectPage(string projectName, string applyNumber, int pageIndex, int pageSize, string orderFields, string direction)
        {
            string sql = Projects;
            List<DbParameter> ps = new List<DbParameter>();
            // Blank or whitespace-only filters are left out, so two blank filters page through
            // every live project.
            if (!string.IsNullOrWhiteSpace(projectName))
            {
                sql += " and m.PROJECTNAME like " + N("name");
                ps.Add(P("name", Like(projectName)));
            }
            if (!string.IsNullOrWhiteSpace(applyNumber))
            {
                sql += " and m.APPLYNO like " + N("apply");
                ps.Add(P("apply", Like(applyNumber)));
            }
            int total;
            string errMsg;
            // ProjectID is given as the key column. The total and message are dropped, so callers
            // see an empty list both when nothing matches and when the query fails.
            return Page(sql, orderFields, direction, "ProjectID", pageSize, pageIndex, out total, out errMsg, ps.ToArray());
        }

        public List<MeterProjectCaseInfo> GetMeterProjctUsersList(string projectName, string applyNumber, int pageIndex, int pageSize, string orderFields, string direction)
        {
            DataTable dt = ProjectPage(projectName, applyNumber, pageIndex, pageSize, orderFields, direction);
            return dt == null ? new List<MeterProjectCaseInfo>() : dt.AsEnumerable().Select(r => new MeterProjectCaseInfo
            {
                ProjectID = Text(r, "ProjectID"), CaseNO = Text(r, "CaseNO"), ApplyNO = Text(r, "ApplyNO"), AcceptNO = Text(r, "AcceptNO"),
                ProjectName = Text(r, "ProjectName"), ProjectState = Text(r, "ProjectState")
            }).ToList();
        }

        public List<MaterialProjectCaseInfo> GetMaterialUseList(string projectName, string applyNumber, int pageIndex, int pageSize, string orderFields, string direction)
        {
            DataTable dt = ProjectPage(projectName, applyNumber, pageIndex, pageSize, orderFields, direction);
            // Same query and fields as GetMeterProjctUsersList with a different model, so a column
            // added to Projects needs mapping in both.
            return dt == null ? new List<MaterialProjectCaseInfo>() : dt.AsEnumerable().Select(r => new MaterialProjectCaseInfo
            {
                ProjectID = Text(r, "ProjectID"), CaseNO = Text(r, "CaseNO"), ApplyNO = Text(r, "ApplyNO"), AcceptNO = Text(r, "AcceptNO"),
                ProjectName = Text(r, "ProjectName"), ProjectState = Text(r, "ProjectState")
            }).ToList();
        }

        /// <summary>How many rows of the table the condition (the callers' SQL) chooses; -1 when the query fails.</summary>
        public int GetRecordCounts(string tableName, string where)
        {
            return Count(tableName, where);
        }

        internal static int Count(string tableName, string where)
        {
            // tableName may hold only word characters, dots and brackets, so
            // dbo.[CIV_GCGL_PROJECT_MAIN] passes, while a null, empty or spaced name gives -1
            // without querying.
            if (!Regex.IsMatch(tableName ?? "", @"^[\w\.\[\]]+$"))
                return -1;
            // where is appended as written, with no parameters; a blank one counts the whole
            // table.
            object count = Scalar("select count(*) from " + tableName + (string.IsNullOrWhiteSpace(where) ? "" : " where " + where));
            return count == null ? -1 : Convert.ToInt32(count);
        }

        #region 工程的水表
        /// <summary>
        /// Ends with "r.PROJECTID =", so the caller must append the project parameter. The left
        /// join keeps records whose project row is gone, with null apply and accept numbers.
        /// </summary>
        private const string MeterRecords = @"select r.ID, r.PROJECTID, m.APPLYNO, m.ACCEPTNO, r.MATERIALNAME, r.SPEC, r.COUNT, r.PRICE, r.MAKER, r.SUREPRICETIME,
            r.MODIFYMAN, r.MODIFYTIME from CIV_GCGL_METERPRO_METER_RECORD r left join CIV_GCGL_PROJECT_MAIN m on r.PROJECTID = m.PROJECTID
            where r.EXIST = 1 and r.PROJECTID = ";

        public List<WaterMeterMaintenance> GetUserMetersRecord(string projectID)
        {
            // projectID is passed as the string given; rows without EXIST = 1 are left out by
            // MeterRecords.
            DataTable dt = Query(MeterRecords + N("project") + " order by r.ID", P("project", projectID));
            return dt == null ? new List<WaterMeterMaintenance>() : dt.AsEnumerable().Select(r => new WaterMeterMaintenance
            {
                IDO = Int(r, "ID"), ProjectID = Int(r, "PROJECTID"), ApplyNumber = Text(r, "APPLYNO"), AcceptNumber = Text(r, "ACCEPTNO"),
                MaterialName = Text(r, "MATERIALNAME"), Spec = Text(r, "SPEC"), Count = Int(r, "COUNT"), Price = (float)Number(r, "PRICE"),
                Maker = Text(r, "MAKER"), SurePriceTime = Text(r, "SUREPRICETIME"), ModifyMan = Text(r, "MODIFYMAN"), ModifyTime = Time(r, "MODIFYTIME")
            }).ToList();
        }

        /// <summary>The project's meters summed by kind (name, spec, price, maker, price time): returned ones count less.</summary>
        public List<WaterMeterMaintenanceSum> GetUserMetersSumRecord(string projectID)
        {
            // Rows are grouped by every descriptive column, so the same meter at two prices gives
            // two lines; the apply and accept numbers go through max only because they aren't
            // grouped. A project with +3 and a returned -1 of one kind shows SUMCOUNT 2.
            DataTable dt = Query(@"select r.PROJECTID, max(m.APPLYNO) as APPLYNO, max(m.ACCEPTNO) as ACCEPTNO, r.MATERIALNAME, r.SPEC, r.PRICE, r.MAKER, r.SUREPRICETIME,
                sum(r.COUNT) as SUMCOUNT from CIV_GCGL_METERPRO_METER_RECORD r left join CIV_GCGL_PROJECT_MAIN m on r.PROJECTID = m.PROJECTID
                where r.EXIST = 1 and r.PROJECTID = " + N("project") + " group by r.PROJECTID, r.MATERIALNAME, r.SPEC, r.PRICE, r.MAKER, r.SUREPRICETIME order by r.MATERIALNAME, r.SPEC",
                P("project", projectID));
            return dt == null ? new List<WaterMeterMaintenanceSum>() : dt.AsEnumerable().Select(r => new WaterMeterMaintenanceSum
            {
                ProjectID = Int(r, "PROJECTID"), ApplyNumber = Text(r, "APPLYNO"), AcceptNumber = Text(r, "ACCEPTNO"), MaterialName = Text(r, "MATERIALNAME"),
                Spec = Text(r, "SPEC"), Price = (float)Number(r, "PRICE"), Maker = Text(r, "MAKER"), SurePriceTime = Text(r, "SUREPRICETIME"), SumCount = Int(r, "SUMCOUNT")
            }).ToList();
        }

        /// <summary>插入退水表: a meter given back by the project, kept as its count taken away.</summary>
        public int InsertReturnMeterRecord(WaterMeterMaintenance wmInfo)
        {
            // Null input, a project ID of zero or less, or a zero count are refused with -1 before
            // any SQL runs.
            if (wmInfo == null || wmInfo.ProjectID <= 0 || wmInfo.Count == 0)
                return -1;
            // The count is always stored negative whatever its sign, so 2 and -2 both become -2.
            // The float price is widened to double, and MODIFYTIME takes the database's clock.
            return Execute(@"insert into CIV_GCGL_METERPRO_METER_RECORD (PROJECTID, MATERIALNAME, SPEC, COUNT, PRICE, MAKER, SUREPRICETIME, MODIFYMAN, MODIFYTIME, EXIST)
                values (" + N("project") + "," + N("name") + "," + N("spec") + "," + N("count") + "," + N("price") + "," + N("maker") + "," + N("time") + "," + N("man") + ",getdate(),1)",
                P("project", wmInfo.ProjectID), P("name", wmInfo.MaterialName), P("spec", wmInfo.Spec), P("count", -Math.Abs(wmInfo.Count)), P("price", (double)wmInfo.Price),
                P("maker", wmInfo.Maker), P("time", wmInfo.SurePriceTime), P("man", wmInfo.ModifyMan));
        }

        public int DeleteMeterRecord(WaterMeterMaintenance wmInfo)
        {
            // Only IDO is used; zero or less gives -1.
            if (wmInfo == null || wmInfo.IDO <= 0)
                return -1;
            // Unlike store entries, a record is removed outright instead of being marked EXIST =
            // 0.
            return Execute("delete from CIV_GCGL_METERPRO_METER_RECORD where ID = " + N("id"), P("id", wmInfo.IDO));
        }
        #endregion

        #region 水表仓库
        /// <summary>
        /// The values a field takes among the store's rows that match the ones already chosen (a
        /// cascade of choices): typeCode names the field (spec, priceTime, price or maker).
        /// </summary>
        private static List<string> FieldValues(string table, string typeCode, Dictionary<string, object> chosen)
        {
            // Maps typeCode and each key of chosen to a column, ignoring case; every key of chosen
            // must appear here, or the lookup below throws.
            Dictionary<string, string> fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                { "type", "TYPE" }, { "materialName", "MATERIALNAME" }, { "spec", "SPEC" }, { "priceTime", "SUREPRICETIME" }, { "price", "PRICE" }, { "maker", "MAKER" }
            };
            string field;
            // A null or unknown typeCode gives an empty list without querying.
            if (typeCode == null || !fields.TryGetValue(typeCode, out field))
                return new List<string>();
            string sql = "select distinct " + field + " from " + table + " where EXIST = 1";
            List<DbParameter> ps = new List<DbParameter>();
            foreach (KeyValuePair<string, object> c in chosen)
            {
                // A choice counts as unset when it is null, an empty string or a float 0, so a
                // price of 0 can't be asked for, while whitespace strings still filter. The field
                // being listed is also skipped, so its own current choice doesn't narrow it.
                if (c.Value == null || "".Equals(c.Value) || 0f.Equals(c.Value) || fields[c.Key] == field)
                    continue;
                sql += " and " + fields[c.Key] + " = " + N(c.Key);
                // Parameters are named by their key, and floats go in as double. For the meter
                // store with spec DN20, price 12.5 and typeCode priceTime, the query lists
                // distinct SUREPRICETIME values under a SPEC and a PRICE condition, ordered by
                // SUREPRICETIME.
                ps.Add(P(c.Key, c.Value is float ? (object)(double)(float)c.Value : c.Value));
            }
            DataTable dt = Query(sql + " order by " + field, ps.ToArray());
            // Null values are dropped and the rest turned into text, prices included.
            return dt == null ? new List<string>() : dt.AsEnumerable().Where(r => !(r[0] is DBNull)).Select(r => Convert.ToString(r[0])).ToList();
        }

        public List<string> GetSelectFieldValue(string spec, string priceTime, float price, string typeCode)
        {
            // Only spec, priceTime and price narrow the meter store; type and materialName aren't
            // passed for it.
            return FieldValues("CIV_GCGL_METERPRO_METER_LIB", typeCode, new Dictionary<string, object> { { "spec", spec }, { "priceTime", priceTime }, { "price", price } });
        }

        public List<string> GetMaterialSelectFieldValue(string type, string materialName, string priceTime, string spec, float price, string typeCode)
        {
            // The material store also narrows by type and materialName, each dropped in the same
            // way when empty.
            return FieldValues("CIV_GCGL_METERPRO_MATERIAL_LIB", typeCode,
                new Dictionary<string, object> { { "type", type }, { "materialName", materialName }, { "priceTime", priceTime }, { "spec", spec }, { "price", price } });
        }

        public List<WaterMeterStorsge> GetMeterStorageList(string spec, string priceTime, int pageIndex, int pageSize, string orderFiels, string direction)
        {
            string sql = "select * from CIV_GCGL_METERPRO_METER_LIB where EXIST = 1";
            List<DbParameter> ps = new List<DbParameter>();
            if (!string.IsNullOrWhiteSpace(spec))
            {
                sql += " and SPEC like " + N("spec");
                ps.Add(P("spec", Like(spec)));
            }
            if (!string.IsNullOrWhiteSpace(priceTime))
            {
                // Spec is matched in part, but the price time must equal priceTime exactly, unlike
                // the material store, which matches it in part.
                sql += " and SUREPRICETIME = " + N("time");
                ps.Add(P("time", priceTime));
            }
            int total;
            string errMsg;
            // Pages on ID; the total and message are dropped as in ProjectPage.
            DataTable dt = Page(sql, orderFiels, direction, "ID", pageSize, pageIndex, out total, out errMsg, ps.ToArray());
            // Count and Price stay text here, while project records read them as numbers.
            return dt == null ? new List<WaterMeterStorsge>() : dt.AsEnumerable().Select(r => new WaterMeterStorsge
            {
                ID = Int(r, "ID"), MaterialName = Text(r, "MATERIALNAME"), MaterialCode = Text(r, "MATERIALCODE"), Count = Text(r, "COUNT"), Spec = Text(r, "SPEC"),
                Price = Text(r, "PRICE"), Maker = Text(r, "MAKER"), SurePriceTime = Text(r, "SUREPRICETIME"), UNIT = Text(r, "UNIT"), Mark = Text(r, "MARK")
            }).ToList();
        }

        /// <summary>The price times of the meter store (its query's choices), the latest first.</summary>
        public List<string> GetMeterStorageQueryCondition()
        {
            return Distinct("select distinct SUREPRICETIME from CIV_GCGL_METERPRO_METER_LIB where EXIST = 1 and SUREPRICETIME is not null order by SUREPRICETIME desc");
        }

        private static List<string> Distinct(string sql)
        {
            DataTable dt = Query(sql);
            // Reads only the first column; a null would become an empty string, so the callers'
            // SQL leaves nulls out.
            return dt == null ? new List<string>() : dt.AsEnumerable().Select(r => Convert.ToString(r[0])).ToList();
        }

        /// <summary>The meters of a workbook (folder filePath) added to the store; the rows added, -1 when it can't be read.</summary>
        public int ImportExcelData(string fileName, string filePath)
        {
            // Keys are the header texts looked for in the workbook; values are the store's
            // columns.
            return Import(fileName, filePath, "CIV_GCGL_METERPRO_METER_LIB", new Dictionary<string, string>
            {
                { "材料名称", "MATERIALNAME" }, { "材料编码", "MATERIALCODE" }, { "数量", "COUNT" }, { "规格型号", "SPEC" }, { "单价", "PRICE" },
                { "厂家", "MAKER" }, { "定价时间", "SUREPRICETIME" }, { "单位", "UNIT" }, { "备注", "MARK" }
            });
        }

        /// <summary>As 158's MaterialMgr imports its library: the workbook's columns by their headers, each row kept (EXIST = 1).</summary>
        private static int Import(string fileName, string filePath, string table, Dictionary<string, string> columns)
        {
            // A blank fileName or a file that doesn't exist gives -1 before any workbook is read;
            // a null filePath leaves fileName as the whole path.
            if (string.IsNullOrWhiteSpace(fileName))
                return -1;
            string file = Path.Combine(filePath ?? "", fileName);
            if (!File.Exists(file))
                return -1;
            // The model holds one text column per expected header and goes to
            // ImportOper.Excel2DataSet inside a DataSet.
            DataTable model = new DataTable();
            foreach (string header in columns.Keys)
                model.Columns.Add(header);
            DataSet dsModel = new DataSet();
            dsModel.Tables.Add(model);
            string errMsg;
            DataSet ds = ImportOper.Excel2DataSet(file, dsModel, out errMsg);
            // A null result or one with no tables gives -1; only the first table is imported.
            if (ds == null || ds.Tables.Count == 0)
                return -1;
            DataTable data = ds.Tables[0];
            // Every row read is marked live with EXIST = 1 before the copy.
            data.Columns.Add("EXIST");
            foreach (DataRow row in data.Rows)
                row["EXIST"] = 1;
            // format shares the data's columns and carries the target table's name. Its first row
            // stays empty, and its second holds each header's database column, with EXIST's left
            // unset.
            DataTable format = data.Clone();
            format.TableName = table;
            format.Rows.Add(format.NewRow());
            DataRow names = format.NewRow();
            foreach (KeyValuePair<string, string> c in columns)
                names[c.Key] = c.Value;
            format.Rows.Add(names);
            // Returns ImportOper.DataTable2DBTable's result; its error message is dropped.
            return ImportOper.DataTable2DBTable(data, format, out errMsg);
        }

        public int DeleteMeterStorageRecords(string idArray)
        {
            return Delete("CIV_GCGL_METERPRO_METER_LIB", idArray);
        }

        private static int Delete(string table, string idArray)
        {
            // An ID list that yields no IDs gives -1 without touching the table.
            List<int> ids = Ids(idArray);
            if (ids.Count == 0)
                return -1;
            // Rows are only marked EXIST = 0, with one parameter per ID: the IDs 4 and 9 become
            // parameters id0 and id1 in the IN list.
            return Execute("update " + table + " set EXIST = 0 where ID in (" + string.Join(",", ids.Select((id, i) => N("id" + i))) + ")",
                ids.Select((id, i) => P("id" + i, id)).ToArray());
        }
        #endregion

        #region 业扩料表仓库
        /// <summary>The material store by spec, price time and type (parts of them) and who keeps it; all of it unpaged to export ("1").</summary>
        public List<ProjectMaterialStorage> GetProjectMaterialStorageList(string isExport, string spec, string priceTime, string type, string person, int pageIndex, int pageSize, string orderFiels, string direction)
        {
            string sql = "select * from CIV_GCGL_METERPRO_MATERIAL_LIB where EXIST = 1";
            List<DbParameter> ps = new List<DbParameter>();
            // Spec, price time and type each add a partial match when non-blank, through
            // parameters named spec, time and type.
            foreach (string[] f in new[] { new[] { "SPEC", spec, "spec" }, new[] { "SUREPRICETIME", priceTime, "time" }, new[] { "TYPE", type, "type" } })
                if (!string.IsNullOrWhiteSpace(f[1]))
                {
                    sql += " and " + f[0] + " like " + N(f[2]);
                    ps.Add(P(f[2], Like(f[1])));
                }
            if (!string.IsNullOrWhiteSpace(person))
            {
                // The keeper must match OPERATOR exactly.
                sql += " and OPERATOR = " + N("person");
                ps.Add(P("person", person));
            }
            // Export is "1" or "true" in any case and passes 0 for both page size and index; any
            // other value keeps the paging asked for.
            bool export = "1".Equals(isExport) || "true".Equals(isExport, StringComparison.OrdinalIgnoreCase);
            int total;
            string errMsg;
            DataTable dt = Page(sql, orderFiels, direction, "ID", export ? 0 : pageSize, export ? 0 : pageIndex, out total, out errMsg, ps.ToArray());
            return dt == null ? new List<ProjectMaterialStorage>() : dt.AsEnumerable().Select(r => new ProjectMaterialStorage
            {
                ID = Int(r, "ID"), Type = Text(r, "TYPE"), MaterialName = Text(r, "MATERIALNAME"), UNIT = Text(r, "UNIT"), Spec = Text(r, "SPEC"),
                Price = Text(r, "PRICE"), SurePriceTime = Text(r, "SUREPRICETIME"), Maker = Text(r, "MAKER"), MATERIALCODE = Text(r, "MATERIALCODE"),
                EXIST = Int(r, "EXIST"), Mark = Text(r, "MARK"), Count = Text(r, "COUNT"), Operator = Text(r, "OPERATOR"), OperatorId = Int(r, "OPERATORID")
            }).ToList();
        }

        /// <summary>The material store's types (its query's choices).</summary>
        public List<string> GetProjectMaterialStorageQueryCondition()
        {
            // Nulls are left out, so Distinct gives no empty choice.
            return Distinct("select distinct TYPE from CIV_GCGL_METERPRO_MATERIAL_LIB where EXIST = 1 and TYPE is not null order by TYPE");
        }

        public int ImportExcelDataProjectMaterial(string fileName, string filePath)
        {
            // Same import as the meter store, with a 类别 header added for TYPE.
            return Import(fileName, filePath, "CIV_GCGL_METERPRO_MATERIAL_LIB", new Dictionary<string, string>
            {
                { "类别", "TYPE" }, { "材料名称", "MATERIALNAME" }, { "材料编码", "MATERIALCODE" }, { "单位", "UNIT" }, { "规格型号", "SPEC" }, { "单价", "PRICE" },
                { "定价时间", "SUREPRICETIME" }, { "厂家", "MAKER" }, { "数量", "COUNT" }, { "备注", "MARK" }
            });
        }

        public int DeleteProjectMaterialStorageRecords(string idArray)
        {
            return Delete("CIV_GCGL_METERPRO_MATERIAL_LIB", idArray);
        }
        #endregion

        #region 工程的材料
        public List<MaterialMaintenance> GetProjectMaterialList(string projectID)
        {
            // Takes every record column plus the project's apply and accept numbers. The left join
            // keeps records of missing projects, and rows come in ID order.
            DataTable dt = Query(@"select r.*, m.APPLYNO, m.ACCEPTNO from CIV_GCGL_METERPRO_MATERIAL_RECORD r left join CIV_GCGL_PROJECT_MAIN m on r.PROJECTID = m.PROJECTID
                where r.EXIST = 1 and r.PROJECTID = " + N("project") + " order by r.ID", P("project", projectID));
            return dt == null ? new List<MaterialMaintenance>() : dt.AsEnumerable().Select(r => new MaterialMaintenance
            {
                ID = Int(r, "ID"), ProjectID = Int(r, "PROJECTID"), ApplyNumber = Text(r, "APPLYNO"), AcceptNumber = Text(r, "ACCEPTNO"), Type = Text(r, "TYPE"),
                MaterialName = Text(r, "MATERIALNAME"), Spec = Text(r, "SPEC"), Count = Int(r, "COUNT"), Price = (float)Number(r, "PRICE"), Maker = Text(r, "MAKER"),
                SurePriceTime = Text(r, "SUREPRICETIME"), ModifyMan = Text(r, "MODIFYMAN"), ModifyTime = Time(r, "MODIFYTIME"), MaterialCode = Text(r, "MATERIALCODE")
            }).ToList();
        }

        public List<MaterialMaintenanceSum> GetProjectMaterialSumList(string projectID)
        {
            // Grouped like the meter sums but by type as well, so one material at two prices or
            // under two types gives separate lines; counts are summed as stored.
            DataTable dt = Query(@"select r.PROJECTID, max(m.APPLYNO) as APPLYNO, max(m.ACCEPTNO) as ACCEPTNO, r.TYPE, r.MATERIALNAME, r.SPEC, r.PRICE, r.MAKER, r.SUREPRICETIME,
                sum(r.COUNT) as SUMCOUNT from CIV_GCGL_METERPRO_MATERIAL_RECORD r left join CIV_GCGL_PROJECT_MAIN m on r.PROJECTID = m.PROJECTID
                where r.EXIST = 1 and r.PROJECTID = " + N("project") + " group by r.PROJECTID, r.TYPE, r.MATERIALNAME, r.SPEC, r.PRICE, r.MAKER, r.SUREPRICETIME order by r.TYPE, r.MATERIALNAME",
                P("project", projectID));
            return dt == null ? new List<MaterialMaintenanceSum>() : dt.AsEnumerable().Select(r => new MaterialMaintenanceSum
            {
                ProjectID = Int(r, "PROJECTID"), ApplyNumber = Text(r, "APPLYNO"), AcceptNumber = Text(r, "ACCEPTNO"), Type = Text(r, "TYPE"), MaterialName = Text(r, "MATERIALNAME"),
                Spec = Text(r, "SPEC"), Price = (float)Number(r, "PRICE"), Maker = Text(r, "MAKER"), SurePriceTime = Text(r, "SUREPRICETIME"), SumCount = Int(r, "SUMCOUNT")
            }).ToList();
        }

        public int InsertProjectMaterialRecord(MaterialMaintenance wmInfo)
        {
            // Null input, a project ID of zero or less, or a blank material name are refused with
            // -1. Unlike returned meters, the count is stored with its own sign, and zero is
            // allowed.
            if (wmInfo == null || wmInfo.ProjectID <= 0 || string.IsNullOrWhiteSpace(wmInfo.MaterialName))
                return -1;
            // The price is widened to double, and MODIFYTIME comes from the database's getdate().
            return Execute(@"insert into CIV_GCGL_METERPRO_MATERIAL_RECORD (PROJECTID, TYPE, MATERIALNAME, SPEC, COUNT, PRICE, MAKER, SUREPRICETIME, MATERIALCODE, MODIFYMAN, MODIFYTIME, EXIST)
                values (" + N("project") + "," + N("type") + "," + N("name") + "," + N("spec") + "," + N("count") + "," + N("price") + "," + N("maker") + "," + N("time") + "," + N("code") + "," + N("man") + ",getdate(),1)",
                P("project", wmInfo.ProjectID), P("type", wmInfo.Type), P("name", wmInfo.MaterialName), P("spec", wmInfo.Spec), P("count", wmInfo.Count), P("price", (double)wmInfo.Price),
                P("maker", wmInfo.Maker), P("time", wmInfo.SurePriceTime), P("code", wmInfo.MaterialCode), P("man", wmInfo.ModifyMan));
        }
        #endregion
    }
}
