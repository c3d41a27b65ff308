/*
 * Reads and writes three things for a project: its planned material list, its monthly material
 * consumption rows and its monthly progress percentage, and it also builds a ledger JSON from
 * them. Planned materials live in sx_project_material_consume. Monthly rows in
 * sx_project_material_monthly_consume point at them by material_id, so deletion is blocked while a
 * monthly row exists, and monthly reads take names from the planned list. Input and database
 * failures raise BizException with codes 1001 (bad input), 1002 (business rule) and 1004 (database
 * message), and ToStatus turns any exception into a Status. The ledger method instead reports
 * failures in its Results object with code 0001.
 */
using CityServer.Lawer;
using CityServer.LogManager;
using CityServer.IxreDex.Model;
using Robot;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;


namespace CityServer.IxreDex.DAL
{
    /// <summary>
    ///  工程建设-材料耗用
    /// </summary>
    public class MaterialConsumeOper
    {
        #region 工程计划材料清单

        /// <summary>
        /// 获取工程计划材料清单列表
        /// </summary>
        /// <param name="projectNo"></param>
        /// <returns></returns>
        internal static List<MaterialConsume> GetProjectMaterialConsume(string projectNo)
        {
            // A null, empty or whitespace project number is rejected before any query runs.
            if (string.IsNullOrWhiteSpace(projectNo))
            {
                throw new BizException("1001", "参数为空");
            }
            string strSql = $@"SELECT * FROM sx_project_material_consume WHERE project_no = @projectNo";
            string msg;

            // The helper reports database failures through msg rather than by throwing, so msg
            // must be checked before dt is used.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, out msg
                , DbParam.New("projectNo", projectNo));

            if (!string.IsNullOrWhiteSpace(msg))
            {
                throw new BizException("1004", msg);
            }
            // A null table or an empty result gives an empty list, never null, so callers can test
            // Count directly.
            if (dt == null || dt.Rows.Count == 0)
            {
                return new List<MaterialConsume> { };
            }

            var result = new List<MaterialConsume>(dt.Rows.Count);
            foreach (DataRow row in dt.Rows)
            {
                MaterialConsume item = new MaterialConsume();
                // projectNo is copied from the argument, not read from the row. actualAmount is
                // left unset here, and only GetMonthlyConsumeData fills it from the monthly
                // totals.
                item.projectNo = projectNo;
                item.id = DBTool.ToInt64(row["id"]);
                item.materialName = DBTool.ToString(row["material_name"]);
                item.materialType = DBTool.ToString(row["material_type"]);
                item.materialUnit = DBTool.ToString(row["material_unit"]);
                item.planAmount = DBTool.ToFloat(row["plan_amount"]);
                result.Add(item);
            }
            return result;
        }

        /// <summary>
        /// 添加工程计划材料
        /// </summary>
        /// <param name="materialConsume"></param>
        /// <returns>插入行的自增Id</returns>
        internal static long AddProjectMaterialConsume(MaterialConsume materialConsume)
        {
            // At least one of materialName and materialType must be non-blank, so a material with
            // only a name or only a type is accepted.
            if (materialConsume == null || string.IsNullOrWhiteSpace(materialConsume.projectNo)
                || (string.IsNullOrWhiteSpace(materialConsume.materialName) && string.IsNullOrWhiteSpace(materialConsume.materialType)))
            {
                throw new BizException("1001", "参数有误");
            }
            // 同一个工程项目中，不允许添加名字相同的材料
            if (IsMaterialUsedByProject(materialConsume.projectNo, materialConsume.materialName, materialConsume.materialType))
            {
                throw new BizException("1002", "已经存在该类型的材料");
            }

            // InsertMaterialConsume returns 0 on a database message instead of throwing, so a
            // failed insert surfaces here as code 1002 rather than 1004.
            long insertId = InsertMaterialConsume(materialConsume);
            if (insertId < 1)
            {
                throw new BizException("1002", "添加材料失败");
            }
            return insertId;

        }

        /// <summary>
        /// 编辑工程计划材料信息
        /// </summary>
        /// <param name="materialConsume"></param>
        /// <returns>true:保存成功  false:保存失败</returns>
        internal static bool EditProjectMaterialConsume(MaterialConsume materialConsume)
        {
            // Edits are addressed by id alone. The name-or-type rule from the add path applies,
            // but the duplicate check from AddProjectMaterialConsume does not run here.
            if (materialConsume == null || materialConsume.id < 1 ||
                (string.IsNullOrWhiteSpace(materialConsume.materialName) && string.IsNullOrWhiteSpace(materialConsume.materialType)))
            {
                throw new BizException("1001", "参数有误");
            }

            string msg = default;
            List<DbParam> parameters = new List<DbParam>() {
                DbParam.New("id", materialConsume.id),
                DbParam.New("materialName", materialConsume.materialName),
                DbParam.New("materialType", materialConsume.materialType),
                DbParam.New("materialUnit", materialConsume.materialUnit),
                DbParam.New("planAmount", materialConsume.planAmount),
            };
            // project_no is not in the SET list, so an edit never moves a material to another
            // project.
            string strSql = $@"UPDATE sx_project_material_consume SET material_name = @materialName, 
                            material_type = @materialType, material_unit = @materialUnit, plan_amount = @planAmount WHERE id = @id";

            int row = DatabaseHelper.Instance.ExecuteNonQuery(strSql, ref msg, parameters);

            if (!string.IsNullOrWhiteSpace(msg))
            {
                throw new BizException("1004", msg);
            }
            // False means no row had this id, while a database message throws code 1004 instead.
            return row > 0;

        }


        /// <summary>
        /// 删除工程计划材料信息
        /// </summary>
        /// <param name="materialId"></param>
        /// <returns>true:删除成功  false:删除失败</returns>
        internal static bool DeleteProjectMaterialConsume(long materialId)
        {
            if (materialId < 1)
            {
                throw new BizException("1001", "参数有误");
            }

            // Deletion is refused while any monthly row still references this id, because
            // GetMonthlyConsumeData looks up each monthly row's material by that id.
            if (IsMaterialUsedByMonthly(materialId))
            {
                throw new BizException("1002", "该材料存在于月度用料中，不允许删除");
            }

            string msg;
            string strSql = $@"DELETE FROM sx_project_material_consume WHERE id = @id";
            int row = DatabaseHelper.Instance.ExecuteNonQuery(strSql, out msg, DbParam.New("id", materialId));
            if (!string.IsNullOrWhiteSpace(msg))
            {
                throw new BizException("1004", msg);
            }
            return row > 0;
        }

        /// <summary>
        /// 插入材料信息使之后插入 monthly_consume 表中记录实际消耗数量
        /// </summary>
        /// <param name="materialConsume"></param>
        /// <returns>插入行的自增id</returns>
        private static long InsertMaterialConsume(MaterialConsume materialConsume)
        {
            if (materialConsume == null)
            {
                return 0;
            }
            string msg;
            // OUTPUT inserted.id returns the new identity value as the single scalar result of the
            // INSERT itself, so no separate identity query is needed.
            string strSql = @"INSERT INTO sx_project_material_consume (project_no, material_name, material_type, material_unit, plan_amount) 
                            OUTPUT inserted.id
                            VALUES (@projectNo, @materialName, @materialType, @materialUnit, @planAmount)";

            List<DbParam> parameters = new List<DbParam>() {
                DbParam.New("projectNo", materialConsume.projectNo),
                DbParam.New("materialName", materialConsume.materialName),
                DbParam.New("materialType", materialConsume.materialType),
                DbParam.New("materialUnit", materialConsume.materialUnit),
                DbParam.New("planAmount", materialConsume.planAmount),
            };

            object scalar = DatabaseHelper.Instance.ExecuteScalar(strSql, out msg, parameters);
            // Any database message yields 0, which AddProjectMaterialConsume treats as a failed
            // insert.
            if (!string.IsNullOrWhiteSpace(msg))
            {
                return 0;
            }

            return DBTool.ToInt64(scalar);
        }

        /// <summary>
        /// 工程材料是否已经被 工程项目 使用 (同一个工程项目中，不允许添加名字相同的材料)
        /// </summary>
        /// <param name="projectNo"></param>
        /// <param name="materialName"></param>
        /// <param name="materialType"></param>
        /// <returns></returns>
        private static bool IsMaterialUsedByProject(string projectNo, string materialName, string materialType)
        {
            string msg;
            // Matches only when project, name and type are all equal, so the same name under a
            // different type counts as a different material. The scalar is 1 when such a row
            // exists.
            string strSql = @"select 1 from sx_project_material_consume where project_no = @projectNo AND material_name = @materialName AND material_type = @materialType";
            List<DbParam> parameters = new List<DbParam>() { DbParam.New("projectNo", projectNo), DbParam.New("materialName", materialName), DbParam.New("materialType", materialType) };
            object scalar = DatabaseHelper.Instance.ExecuteScalar(strSql, out msg, parameters);
            return DBTool.ToInt(scalar) > 0;
        }

        /// <summary>
        /// 工程材料是否已经被 月度用料 使用 
        /// </summary>
        /// <param name="materialId"></param>
        /// <returns></returns>
        private static bool IsMaterialUsedByMonthly(long materialId)
        {
            string msg;
            // A monthly row for the material in any month counts as use.
            string strSql = @"select 1 from sx_project_material_monthly_consume where material_id = @materialId";
            object scalar = DatabaseHelper.Instance.ExecuteScalar(strSql, out msg, DbParam.New("materialId", materialId));
            return DBTool.ToInt(scalar) > 0;
        }

        #endregion 工程计划材料清单


        /// <summary>
        /// 由异常转 cs封装类
        /// </summary>
        /// <param name="exception"></param>
        /// <returns></returns>
        public static Status ToStatus(Exception exception)
        {
            Status status = new Status();
            // A BizException keeps its own code and message, and any other exception becomes code
            // 1003 with the exception's message.
            if (exception is BizException bizException)
            {
                status.statusCode = bizException.statusCode;
                status.errMsg = bizException.errMsg;
            }
            else
            {
                status.statusCode = "1003";
                status.errMsg = exception.Message;
            }
            return status;
        }


        #region 月度用料/进度计划

        /// <summary>
        /// 获取 月度用料/进度计划
        /// </summary>
        /// <param name="projectNo"></param>
        /// <param name="currentYear"></param>
        /// <param name="currentMonth"></param>
        /// <returns></returns>
        internal static MonthlyData GetMonthlyConsumeData(string projectNo, int currentYear, int currentMonth)
        {
            // Month must be 1–12 and year 2023–2050 inclusive. Anything else, or a blank project
            // number, throws code 1001.
            if (string.IsNullOrWhiteSpace(projectNo) || currentMonth < 1 || currentMonth > 12 || currentYear < 2023 || currentYear > 2050)
            {
                throw new BizException("1001", "参数有误");
            }

            string msg = default;
            MonthlyData monthlyData = new MonthlyData();
            monthlyData.currentYear = currentYear;
            monthlyData.currentMonth = currentMonth;
            // Progress is read before the material list, so it is filled in even when the project
            // has no planned materials and the method returns early.
            monthlyData.currentMonthProgress = GetProjectMonthProgress(projectNo, currentYear, currentMonth);

            // 工程计划总共需要的材料清单
            List<MaterialConsume> totalMaterials = GetProjectMaterialConsume(projectNo);
            if (totalMaterials == null || totalMaterials.Count == 0)
            {
                return monthlyData;
            }

            // 工程计划总共已经消耗的材料数量
            Dictionary<long, float> materialUsedAmounts = GetTotalUsedMaterialAmount(totalMaterials.Select(item => item.id).ToList());
            // Each total sums actual_amount over every monthly row of a material, not only rows up
            // to the requested month. Materials without monthly rows keep their default
            // actualAmount.
            if (materialUsedAmounts != null && materialUsedAmounts.Count > 0)
            {
                foreach (MaterialConsume consume in totalMaterials)
                {
                    if (materialUsedAmounts.ContainsKey(consume.id))
                    {
                        consume.actualAmount = materialUsedAmounts[consume.id];
                    }
                }
            }
            monthlyData.totalData = totalMaterials;

            // December rolls over to January of the next year: 2024/12 gives 2025/1. For other
            // months only the month advances, so 2024/5 gives 2024/6.
            int nextYear = currentMonth == 12 ? currentYear + 1 : currentYear;
            int nextMonth = currentMonth == 12 ? 1 : currentMonth + 1;
            // 获取 当月/下一个月 已经消耗的材料数量 
            List<DbParam> parameters = new List<DbParam>();
            parameters.Add(DbParam.New("projectNo", projectNo));
            parameters.Add(DbParam.New("currentYear", currentYear));
            parameters.Add(DbParam.New("currentMonth", currentMonth));
            parameters.Add(DbParam.New("nextYear", nextYear));
            parameters.Add(DbParam.New("nextMonth", nextMonth));

            // One query fetches both months, and ORDER BY material_id keeps each resulting list
            // sorted by material.
            string strSql = $@"SELECT * FROM sx_project_material_monthly_consume 
                            WHERE project_no = @projectNo 
                                AND ((year = @currentYear AND month = @currentMonth) OR (year = @nextYear AND month = @nextMonth))
                            ORDER BY material_id";

            DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable(strSql, out msg, parameters);
            if (!string.IsNullOrWhiteSpace(msg))
            {
                throw new BizException("1004", msg);
            }
            // When no monthly rows exist, currentMonthData and nextMonthData stay at whatever
            // MonthlyData initialises them to.
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                List<MonthlyMaterialConsume> currentMonthData = new List<MonthlyMaterialConsume>();
                List<MonthlyMaterialConsume> nextMonthData = new List<MonthlyMaterialConsume>();
                // The planned list is indexed by id so each monthly row can take its name, type
                // and unit from the planned material its material_id points to.
                Dictionary<long, MaterialConsume> keyValues = totalMaterials.ToDictionary(item => item.id, item => item);
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    MonthlyMaterialConsume monthlyMaterial = Convert2MonthlyMaterialConsume(dataRow);
                    // 填充材料 信息
                    MaterialConsume material = keyValues[monthlyMaterial.materialId];
                    monthlyMaterial.materialName = material.materialName;
                    monthlyMaterial.materialType = material.materialType;
                    monthlyMaterial.materialUnit = material.materialUnit;

                    // Every row matched one of the two year/month pairs in SQL, and the two pairs
                    // always differ, so each row lands in exactly one list.
                    if (monthlyMaterial.year == currentYear && monthlyMaterial.month == currentMonth)
                    {
                        currentMonthData.Add(monthlyMaterial);
                    }
                    else if (monthlyMaterial.year == nextYear && monthlyMaterial.month == nextMonth)
                    {
                        nextMonthData.Add(monthlyMaterial);
                    }
                }
                monthlyData.currentMonthData = currentMonthData;
                monthlyData.nextMonthData = nextMonthData;
            }
            return monthlyData;
        }
        

        /// <summary>
        /// row 转化为 MonthlyMaterialConsume
        /// </summary>
        /// <param name="dataRow"></param>
        /// <returns></returns>
        private static MonthlyMaterialConsume Convert2MonthlyMaterialConsume(DataRow dataRow)
        {
            // Name, type and unit are not read here, because GetMonthlyConsumeData fills them from
            // the planned list.
            MonthlyMaterialConsume material = new MonthlyMaterialConsume();
            material.id = DBTool.ToInt64(dataRow["id"]);
            material.materialId = DBTool.ToInt64(dataRow["material_id"]);
            material.projectNo = DBTool.ToString(dataRow["project_no"]);
            material.planAmount = DBTool.ToFloat(dataRow["plan_amount"]);
            material.actualAmount = DBTool.ToFloat(dataRow["actual_amount"]);
            material.year = DBTool.ToInt(dataRow["year"]);
            material.month = DBTool.ToInt(dataRow["month"]);
            return material;
        }

        /// <summary>
        /// 获取某次工程所有月度用料的数量之和
        /// </summary>
        /// <param name="materialIds"></param>
        /// <returns>key: 材料id   value: 所有月度用料信息的总量</returns>
        private static Dictionary<long, float> GetTotalUsedMaterialAmount(List<long> materialIds)
        {
            string msg = default;
            // Returns null, not an empty dictionary, both for no ids and for no matching rows, and
            // the caller checks for null before use.
            if (materialIds == null || materialIds.Count == 0)
            {
                return null;
            }
            // The long ids are joined into the IN list, so ids 3 and 7 give IN (3,7). GROUP BY
            // yields one row per material_id, so dictionary.Add below never meets a duplicate key.
            string strSql = $@"SELECT material_id, SUM(actual_amount) AS actual_amount 
                    FROM sx_project_material_monthly_consume WHERE material_id IN ({string.Join(",", materialIds)}) GROUP BY material_id";

            DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable(strSql, ref msg);
            if (!string.IsNullOrWhiteSpace(msg))
            {
                throw new BizException("1004", msg);
            }
            if (dataTable == null || dataTable.Rows.Count == 0)
            {
                return null;
            }

            Dictionary<long, float> dictionary = new Dictionary<long, float>();
            foreach (DataRow dataRow in dataTable.Rows)
            {
                long materialId = DBTool.ToInt64(dataRow["material_id"]);
                float value = DBTool.ToFloat(dataRow["actual_amount"]);
                dictionary.Add(materialId, value);
            }
            return dictionary;
        }

        /// <summary>
        /// 保存月度材料消耗信息 （包含增删改）
        /// </summary>
        /// <param name="monthlyMaterialConsumes"></param>
        /// <returns></returns>
        internal static Status SaveMonthConsumeData(List<MonthlyMaterialConsume> monthlyMaterialConsumes)
        {
            Status status = new Status();
            // An empty or null list is reported as code 1001 inside the returned Status rather
            // than thrown, unlike the methods above.
            if (monthlyMaterialConsumes == null || monthlyMaterialConsumes.Count == 0)
            {
                status.statusCode = "1001";
                status.errMsg = "参数为空";
                return status;
            }

            List<MonthlyMaterialConsume> toInsert = new List<MonthlyMaterialConsume>();
            List<MonthlyMaterialConsume> toUpdate = new List<MonthlyMaterialConsume>();

            // A positive id marks an existing monthly row to update, and zero or a negative id
            // means a new row to insert.
            foreach (MonthlyMaterialConsume item in monthlyMaterialConsumes)
            {
                if (item.id > 0)
                {
                    toUpdate.Add(item);
                }
                else
                {
                    toInsert.Add(item);
                }
            }

            // Inserts run before updates. Each batch helper throws BizException on a database
            // message, so only a zero row count reaches these 1002 returns.
            if (!BatchInsertMonthlyMaterialConsume(toInsert))
            {
                status.statusCode = "1002";
                status.errMsg = "保存用料信息失败";
                return status;
            }
            if (!BatchUpdateMonthlyMaterialConsume(toUpdate))
            {
                status.statusCode = "1002";
                status.errMsg = "保存用料数量失败";
                return status;
            }
            // 0000 marks success here. An all-insert or all-update list still succeeds because
            // each helper returns true for an empty batch.
            status.statusCode = "0000";
            return status;
        }


        /// <summary>
        /// 保存工程月度形象进度
        /// </summary>
        /// <param name="progress"></param>
        /// <returns></returns>
        internal static Status SaveProjectMonthProgress(string projectNo, int year, int month, int progress)
        {
            // Progress is a percentage from 0 to 100. Year and month use the same ranges as
            // GetMonthlyConsumeData.
            if (string.IsNullOrWhiteSpace(projectNo) || month < 1 || month > 12 || year < 2023 || year > 2050
                || progress < 0 || progress > 100)
            {
                return new Status("1001", "参数有误");
            }

            //创建MERGE语句
            string strSql = @"MERGE INTO sx_project_material_monthly_progress AS target
                            USING (SELECT @month, @year, @progress, @projectNo) AS source(month, year, progress, project_no)
                            ON (target.month = source.month AND target.year = source.year AND target.project_no = source.project_no)
                            WHEN MATCHED THEN 
                                UPDATE SET target.progress = source.progress
                            WHEN NOT MATCHED THEN
                                INSERT (month, year, progress, project_no) VALUES (source.month, source.year, source.progress, source.project_no);";

            //参数

            List<DbParam> parameters = new List<DbParam>() {
                DbParam.New("month", month),                
                DbParam.New("year", year),
                DbParam.New("progress", progress),
                DbParam.New("projectNo", projectNo),
            };

            // The MERGE upserts on project_no, year and month: a matching row gets the new
            // progress, otherwise a row is inserted, so saving the same month twice leaves one
            // row. The affected count is ignored and only msg decides the result.
            string msg = default;
            DatabaseHelper.Instance.ExecuteNonQuery(strSql, ref msg, parameters);

            if (!string.IsNullOrWhiteSpace(msg))
            {
                return new Status("1004", msg);
            }
            return new Status();
        }

        /// <summary>
        /// 获取某年某月的工程进度
        /// </summary>
        /// <param name="projectNo"></param>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <returns></returns>
        private static int GetProjectMonthProgress(string projectNo, int year, int month)
        {
            // Reads the single progress value stored for one project month.
            string strSql = @"SELECT progress FROM sx_project_material_monthly_progress 
                            WHERE month = @month AND year = @year AND project_no = @projectNo";

            List<DbParam> parameters = new List<DbParam>() {
                DbParam.New("month", month),
                DbParam.New("year", year),
                DbParam.New("projectNo", projectNo),
            };

            // A database message throws code 1004. The scalar, which may be null when the month
            // has no row, goes through DBTool.ToInt.
            object result = DatabaseHelper.Instance.ExecuteScalar(strSql, out string msg, parameters);
            if (!string.IsNullOrWhiteSpace(msg))
            {
                throw new BizException("1004", msg);
            }
            return DBTool.ToInt(result);
        }

        /// <summary>
        /// 批量更新月度用料消耗记录
        /// </summary>
        /// <param name="materials"></param>
        /// <returns></returns>
        private static bool BatchUpdateMonthlyMaterialConsume(List<MonthlyMaterialConsume> materials)
        {
            // An empty list counts as success so that SaveMonthConsumeData can go on to the other
            // batch.
            if (materials == null || materials.Count == 0)
            {
                return true;
            }
            string strSql = String.Empty;
            string msg = default;
            List<DbParam> parameters = new List<DbParam>();
            // All updates go into one batch string, and each row's parameter names carry its index
            // as a prefix so they stay distinct. For example, row 1 binds @1_plan_amount,
            // @1_actual_amount and @1_id.
            for (int i = 0; i < materials.Count; i++)
            {
                string paramName_actual_amount = $"{i}_actual_amount";
                string paramName_plan_amount = $"{i}_plan_amount";
                string paramName_id = $"{i}_id";
                strSql += $"UPDATE sx_project_material_monthly_consume SET plan_amount=@{paramName_plan_amount}, actual_amount=@{paramName_actual_amount} WHERE id=@{paramName_id};";
                MonthlyMaterialConsume material = materials[i];
                parameters.Add(DbParam.New(paramName_actual_amount, material.actualAmount));
                parameters.Add(DbParam.New(paramName_plan_amount, material.planAmount));
                parameters.Add(DbParam.New(paramName_id, material.id));
            }

            int row = DatabaseHelper.Instance.ExecuteNonQuery(strSql, ref msg, parameters);
            if (!string.IsNullOrWhiteSpace(msg))
            {
                throw new BizException("1004", msg);
            }
            // row is the count the helper reports for the whole batch, so the result is true when
            // at least one row was updated.
            return row > 0;
        }

        /// <summary>
        /// 批量插入月度用料消耗记录
        /// </summary>
        /// <param name="materials"></param>
        /// <returns></returns>
        private static bool BatchInsertMonthlyMaterialConsume(List<MonthlyMaterialConsume> materials)
        {
            if (materials == null || materials.Count == 0)
            {
                return true;
            }
            // Builds one multi-row INSERT ... VALUES statement with one parenthesised tuple per
            // item.
            string strSql = @"INSERT INTO sx_project_material_monthly_consume 
                            (material_id, project_no, month, year, actual_amount, plan_amount) VALUES ";
            string msg = default;
            List<DbParam> parameters = new List<DbParam>();
            for (int i = 0; i < materials.Count; i++)
            {
                // A comma separates the tuples, so two items give VALUES (@0_material_id, ...),
                // (@1_material_id, ...).
                if (i > 0)
                {
                    strSql += ", ";
                }
                // Each row binds six parameters. SQL Server allows at most 2100 parameters in one
                // command, so one call holds at most 350 items.
                string paramName_material_id = $"{i}_material_id";
                string paramName_project_no = $"{i}_project_no";
                string paramName_month = $"{i}_month";
                string paramName_year = $"{i}_year";
                string paramName_actual_amount = $"{i}_actual_amount";
                string paramName_plan_amount = $"{i}_plan_amount";
                strSql += $"(@{paramName_material_id}, @{paramName_project_no}, @{paramName_month}, @{paramName_year}, @{paramName_actual_amount}, @{paramName_plan_amount})";
                MonthlyMaterialConsume material = materials[i];
                parameters.Add(DbParam.New(paramName_material_id, material.materialId));
                parameters.Add(DbParam.New(paramName_project_no, material.projectNo));
                parameters.Add(DbParam.New(paramName_month, material.month));
                parameters.Add(DbParam.New(paramName_year, material.year));
                parameters.Add(DbParam.New(paramName_actual_amount, material.actualAmount));
                parameters.Add(DbParam.New(paramName_plan_amount, material.planAmount));
            }

            int row = DatabaseHelper.Instance.ExecuteNonQuery(strSql, ref msg, parameters);
            if (!string.IsNullOrWhiteSpace(msg))
            {
                throw new BizException("1004", msg);
            }

            return row > 0;
        }

        #endregion 月度用料/进度计划


        /// <summary>
        /// 获取台账模板
        /// </summary>
        /// <param name="projectNo"></param>
        /// <param name="year"></param>
        /// <returns></returns>
        public Results<string> GetProjectWorkloadForms(string projectNo, string year)
        {
            // Unlike the static methods above, this instance method reports errors in result.say
            // with code 0001 instead of throwing.
            Results<string> result = new Results<string>();
            string msg = "";
            try
            {
                //计划用料
                string strSql = "select * from sx_project_material_consume where project_no=@projectNo";
                // A null projectNo is bound as an empty string rather than rejected.
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, out msg,
                    new List<DbParam>() { DbParam.New("projectNo", projectNo ?? "") });
                if (!string.IsNullOrWhiteSpace(msg))
                {
                    result.say.errMsg = msg;
                    result.say.statusCode = "0001";
                    return result;
                }
                //月度用料
                strSql = "select t1.*,t.actual_amount,t.plan_amount,t.material_id from sx_project_material_monthly_progress t1 left join sx_project_material_monthly_consume t on t.project_no=t1.project_no and t.year=t1.year and t.month=t1.month "
                    + " where t1.project_no=@projectNo and t1.year=@year  order by t.year,t.month desc ";
                // Starts from the progress table and left-joins monthly rows for the same project,
                // year and month, so a month with progress but no material rows still appears,
                // with null material columns. The month column comes from the progress table.
                DataTable dt_monthly = DatabaseHelper.Instance.ExecuteDataTable(strSql, out msg,
                    new List<DbParam>() { DbParam.New("projectNo", projectNo ?? ""), DbParam.New("year", year ?? "") });
                if (!string.IsNullOrWhiteSpace(msg))
                {
                    result.say.errMsg = msg;
                    result.say.statusCode = "0001";
                    return result;
                }
                Newtonsoft.Json.Linq.JObject result_j = new Newtonsoft.Json.Linq.JObject();
                List<string> monthList = new List<string>();
                // Distinct months are collected in the order the query returns them.
                foreach (DataRow dr in dt_monthly.Rows)
                {
                    string month = DBTool.ToString(dr["month"]);
                    if (monthList.IndexOf(month) == -1)
                    {
                        monthList.Add(month);
                    }
                }
                // With no progress rows for the year, the result returns with nothing added to
                // getMe.
                if (monthList.Count > 0)//有月度用料数据
                {
                    result_j["monthList"] = string.Join(",", monthList);
                }
                else//无月度用料数据直接返回
                {
                    return result;
                }

                //计划用料数量总合
                double planAmountSum = 0;
                // planAmountSum is the plan total over all the project's materials and is the
                // denominator for both proportions below.
                foreach (DataRow dr in dt.Rows)
                {
                    planAmountSum += DBTool.ToDouble(dr["plan_amount"]);
                }

                foreach (DataRow dr in dt.Rows)
                {
                    Newtonsoft.Json.Linq.JObject m = new Newtonsoft.Json.Linq.JObject();
                    m["material_name"] = DBTool.ToString(dr["material_name"]);
                    m["material_type"] = DBTool.ToString(dr["material_type"]);
                    m["plan_amount"] = DBTool.ToString(dr["plan_amount"]);//计划用量
                    double total = 0;
                    // Walking monthList from its end reverses the query's descending month order,
                    // so months are visited earliest first and total becomes a running sum.
                    for (int i = monthList.Count - 1; i >= 0; i--)
                    {
                        string month = monthList[i];
                        // Only the first row found for each material and month is used.
                        DataRow[] drs = dt_monthly.Select("material_id='" + DBTool.ToString(dr["id"]) + "'and month='" + month + "'");
                        Newtonsoft.Json.Linq.JObject data = new Newtonsoft.Json.Linq.JObject();
                        // Months without a record for this material keep empty strings in all six
                        // fields.
                        data["actual"] = "";
                        data["plan"] = "";
                        data["actualProportion"] = "";
                        data["planProportion"] = "";
                        data["progress"] = "";
                        data["total"] = "";
                        if (drs.Length > 0)//如果本月有对应的记录
                        {
                            data["actual"] = string.IsNullOrWhiteSpace(DBTool.ToString(drs[0]["actual_amount"])) ? "" : DBTool.ToString(Math.Round(DBTool.ToDouble(drs[0]["actual_amount"]), 3));
                            data["plan"] = string.IsNullOrWhiteSpace(DBTool.ToString(drs[0]["plan_amount"])) ? "" : DBTool.ToString(Math.Round(DBTool.ToDouble(drs[0]["plan_amount"]), 3));
                            // total adds the actual value after it is rounded to three decimals,
                            // so it holds this material's cumulative actual up to and including
                            // this month.
                            total += DBTool.ToDouble(data["actual"]);
                            // Worked example: plans of 40 and 60 give planAmountSum 100. A 40-plan
                            // material with actual 5 in one month and 7 in the next shows total 5
                            // then 12, actualProportion 0.05 then 0.12, and planProportion 0.4 in
                            // both months.
                            data["actualProportion"] = planAmountSum == 0 ? 0 : Math.Round(total / planAmountSum, 3);
                            data["planProportion"] = planAmountSum == 0 ? 0 : Math.Round(DBTool.ToDouble(dr["plan_amount"]) / planAmountSum, 3);
                            data["progress"] = DBTool.ToString(drs[0]["progress"]);
                            data["total"] = total;
                        }
                        m[month] = data;
                    }
                    // Each material's entry is keyed by material name in the result object, next
                    // to the "monthList" and "progressData" keys. When that name is already taken,
                    // the material type is appended to the key.
                    string materialKey = DBTool.ToString(dr["material_name"]);
                    if (result_j.Property(materialKey) != null)
                    {
                        materialKey += "_" + DBTool.ToString(dr["material_type"]);
                    }
                    result_j[materialKey] = m;
                }

                //存储进度
                Newtonsoft.Json.Linq.JObject progressData = new Newtonsoft.Json.Linq.JObject();

                // progressData holds one progress string per month, earliest first, taken from the
                // first row for that month.
                for (int i = monthList.Count - 1; i >= 0; i--)
                {
                    string month = monthList[i];
                    DataRow[] drs = dt_monthly.Select("month='" + month + "'");
                    progressData[month] = "";
                    if (drs.Length > 0)
                    {
                        progressData[month] = DBTool.ToString(drs[0]["progress"]);
                    }
                }
                result_j["progressData"] = progressData;
                // The whole object is serialised into one JSON string in getMe. Its keys are
                // monthList, progressData and one entry per material.
                result.getMe.Add(result_j.ToString());
                return result;
            }
            catch (Exception ex)
            {
                // Any exception thrown during the reads or the JSON building becomes code 0001
                // with the exception's message.
                result.say.statusCode = "0001";
                result.say.errMsg = ex.Message;
                return result;
            }
        }
    }
}
