/*
 * Reads, saves and exports the materials used on work orders and maintains the material catalog
 * table, with every query going through the shared DatabaseHelper singleton. For work orders,
 * FetchMaterials builds a default list from a per-business configuration row merged with any rows
 * already saved for the order. CheckMaterial uses that list to seed the usage table through
 * PostMaterials, but only when the order has no rows yet. FetchUsedMaterials reads the saved rows,
 * which ExportMaterialInfo totals and writes into an .xls sheet. For the catalog, FetchMaterialKu
 * pages rows, ExportMaterialKu exports them, EditMaterialInfo and AddMaterialInfo write single
 * rows, and ImportMaterialInfoList runs MERGE statements built by GetMergrSqlByFields inside one
 * transaction; most of these read or write the device columns only when a probe finds 设备类型 in the
 * table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using NPOI.HSSF.Util;
using NPOI.HSSF.UserModel;
using NPOI.HPSF;
using NPOI.POIFS.FileSystem;
using System.IO;
using Newtonsoft.Json;
using CitySupport;
using NPOI.SS.UserModel;
using Robot;
using DBTool = CityServer.Lawer.DBTool;

namespace TelnoDex
{
    /// <summary>
    /// Static members report through ResultCode, which is 200 on success and -400 with the
    /// exception message on failure. Instance members hold no state and report through statusCode
    /// and errMsg out parameters instead, with "0000" as the starting value.
    /// </summary>
    public class MaterialOper
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubling each single quote keeps a value inside a '...' SQL literal, so O'Neil
            // becomes O''Neil. A null value stays null, and string concatenation or String.Format
            // then renders it as empty text.
            return value == null ? null : value.Replace("'", "''");
        }
        /// <summary>
        /// 检查排序字段(逗号分隔)是否均为表中的列
        /// </summary>
        private static bool IsTableColumnList(string fields, string tableName)
        {
            string err;
            // Reads the table's column names from the SQL Server syscolumns catalog by matching
            // OBJECT_ID of the table name, the same query ImportMaterialInfoList uses.
            DataTable dtCols = DatabaseHelper.Instance.ExecuteDataTable(string.Format("Select name from syscolumns Where ID=OBJECT_ID('{0}')", EscapeSql(tableName)), out err);
            // A failed or empty lookup makes every field list count as invalid, so callers reject
            // the sort fields instead of building SQL with them.
            if (dtCols == null || !String.IsNullOrEmpty(err))
                return false;
            // The set ignores case, so a sort field only has to match a column name up to letter
            // case; duplicate names collapse into one entry.
            var cols = new HashSet<string>(dtCols.Rows.Cast<DataRow>().Select(r => Convert.ToString(r["name"])), StringComparer.OrdinalIgnoreCase);
            // Every comma-separated entry must be a bare column name. For example, "价格, [材料名称]"
            // passes when both columns exist, but "价格 desc" fails because the whole trimmed text
            // "价格 desc" is looked up. An empty string splits into one empty entry and fails, which
            // is why callers skip the check when no fields are given.
            foreach (string part in fields.Split(','))
            {
                string name = part.Trim();
                // Removes one pair of square brackets so bracket-quoted names match. "[]" has
                // length 2, so it is left as is and fails the lookup.
                if (name.StartsWith("[") && name.EndsWith("]") && name.Length > 2)
                    name = name.Substring(1, name.Length - 2);
                if (!cols.Contains(name))
                    return false;
            }
            // Reached only when every entry matched a column.
            return true;
        }
        /// <summary>
        /// 获取工单材料配置表
        /// </summary>
        public static CityServer.Lawer.ResultData<Material> FetchMaterials(string caseNo, string bizName, string filterValue, string deviceType)
        {
            // Builds the candidate material list for an order in three steps. It reads the
            // configured names and default quantities, falls back to the whole catalog at quantity
            // 0 when no names are configured, and then joins the catalog with the order's saved
            // usage rows so that saved quantities override the defaults.
            CityServer.Lawer.ResultData<Material> obj = new CityServer.Lawer.ResultData<Material>();
            try
            {
                string strSQL = "";
                string errMsg = "";
                // Looks up the configuration by business name; the device-type and
                // maintenance-type conditions are appended only when those arguments are
                // non-empty.
                strSQL = "SELECT 材料名称,材料默认值 FROM 工单材料配置表 WHERE 业务名称='" + EscapeSql(bizName) + "'";
                if (!String.IsNullOrEmpty(deviceType))
                    strSQL += " AND 设备类型='" + EscapeSql(deviceType) + "'";
                if (!String.IsNullOrEmpty(filterValue))
                    strSQL += " AND (保养类型='" + EscapeSql(filterValue) + "' OR 保养类型='' OR 保养类型 IS NULL)";
                DataTable dtMater = Robot.DatabaseHelper.Instance.ExecuteDataTable(strSQL, out errMsg);
                if (!String.IsNullOrEmpty(errMsg))
                    throw new Exception(errMsg);
                // A missing configuration is not an empty success: the throw turns it into
                // ResultCode -400 with this message.
                if (dtMater == null || dtMater.Rows.Count == 0)
                    throw new Exception("没有取到配置");
                // Only the first returned row is used. When several rows match, the query has no
                // ORDER BY, so which row comes first is not fixed.
                DataRow rMater = dtMater.Rows[0];
                string materialName = Convert.ToString(rMater["材料名称"]);
                string materialValue = Convert.ToString(rMater["材料默认值"]);
                string[] materialNameArr = null;
                string[] materialValueArr = null;
                if (!String.IsNullOrEmpty(materialName))
                {
                    // Names and default values are parallel comma lists matched by position. For
                    // example, names "A,B" with values "2,0" give A a default of 2 and B a default
                    // of 0.
                    materialNameArr = materialName.Split(',');
                    // If 材料默认值 is NULL, Convert.ToString gives "" and Split returns one empty
                    // entry. The length check below then passes only when there is exactly one
                    // name.
                    materialValueArr = materialValue.Split(',');
                }
                else
                {
                    // Fallback when the configured name list is empty: every catalog material
                    // becomes a candidate with a default quantity of "0".
                    strSQL = "SELECT 材料名称 FROM 工单材料库表";
                    dtMater = Robot.DatabaseHelper.Instance.ExecuteDataTable(strSQL, out errMsg);
                    int materLen = dtMater.Rows.Count;
                    materialNameArr = new string[materLen];
                    materialValueArr = new string[materLen];
                    for (int i = 0; i < dtMater.Rows.Count; i++)
                    {
                        materialNameArr[i] = Convert.ToString(dtMater.Rows[i]["材料名称"]);
                        materialValueArr[i] = "0";
                    }
                    // Rejoins the catalog names so the LIKE filter below treats this case the same
                    // as a configured list.
                    materialName = String.Join(",", materialNameArr);
                }
                // Keeps the two lists aligned for the positional lookup below. For example, three
                // names with two values throws "配置不正确".
                if (materialNameArr.Length != materialValueArr.Length)
                    throw new Exception("配置不正确");
                // Subquery A keeps catalog rows whose name appears as a substring of the joined
                // name list, and B keeps this order's usage rows that pass the same test. The LEFT
                // JOIN keeps catalog rows that have no usage row, leaving 数量, 添加人员 and 添加时间 NULL.
                // Because matching is by substring, a catalog name such as "管" also matches inside
                // "管件,阀门".
                strSQL = "SELECT A.*,B.数量,B.添加人员,B.添加时间 FROM "
                      + "(SELECT * FROM 工单材料库表 WHERE '" + EscapeSql(materialName) + "' LIKE '%'+材料名称+'%') A "
                      + "LEFT JOIN (SELECT * FROM 工单材料使用表 WHERE 工单编号='" + EscapeSql(caseNo) + "' "
                      + "AND '" + EscapeSql(materialName) + "' LIKE '%'+材料名称+'%') B ON A.材料名称=B.材料名称";
                dtMater = Robot.DatabaseHelper.Instance.ExecuteDataTable(strSQL, out errMsg);
                if (!String.IsNullOrEmpty(errMsg))
                    throw new Exception(errMsg);
                // An empty join result is also reported as a missing configuration, with code
                // -400.
                if (dtMater == null || dtMater.Rows.Count == 0)
                    throw new Exception("没有取到配置");
                foreach (DataRow r in dtMater.Rows)
                {
                    Material mater = new Material();
                    mater.MType = Convert.ToString(r["材料类型"]);
                    mater.Name = Convert.ToString(r["材料名称"]);
                    mater.No = Convert.ToString(r["材料编号"]);
                    mater.Specifications = Convert.ToString(r["规格"]);
                    mater.Unit = Convert.ToString(r["单位"]);
                    // A NULL price or stock becomes 0, not an error.
                    mater.Price = r["价格"] == DBNull.Value ? 0 : Convert.ToDouble(r["价格"]);
                    mater.Firm = Convert.ToString(r["厂商"]);
                    mater.Stock = r["库存量"] == DBNull.Value ? 0 : Convert.ToDouble(r["库存量"]);
                    // A saved quantity always wins. Only when the order has no usage row does the
                    // default apply, found by the name's position in the configured list. For
                    // example, with names "A,B", values "2,5" and no saved row for B, B gets Num
                    // 5. A catalog name that matched only as a substring is not in the list, so it
                    // takes the else branch with the NULL 数量.
                    if (r["数量"] == DBNull.Value && materialNameArr.ToList().Contains(mater.Name))
                        mater.Num = DBTool.ToDouble(materialValueArr[materialNameArr.ToList().IndexOf(mater.Name)]);
                    else
                        mater.Num = DBTool.ToDouble(r["数量"]);
                    mater.AddMan = Convert.ToString(r["添加人员"]);
                    mater.AddTime = Convert.ToString(r["添加时间"]);
                    // Device fields are read only when the catalog has these columns. TotalPrice
                    // is computed here rather than read from the table, so a price of 12.5 and a
                    // quantity of 4 give 50.
                    if(dtMater.Columns.Contains("设备类型"))
                    {
                        mater.DeviceType = Convert.ToString(r["设备类型"]);
                        mater.DeviceTexture = Convert.ToString(r["设备材质"]);
                        mater.CostType = Convert.ToString(r["成本类型"]);
                        mater.TotalPrice = mater.Price * mater.Num;
                    }
                    // Rows are added in query order; nothing is sorted or de-duplicated.
                    obj.DataList.Add(mater);
                }
                obj.ResultCode = 200;
                obj.ResultMessage = "获取材料清单成功";
            }
            catch (Exception ex)
            {
                obj.ResultCode = -400;
                obj.ResultMessage = ex.Message;
            }
            return obj;
        }
        /// <summary>
        /// 获取工单材料使用表
        /// </summary>
        public static CityServer.Lawer.ResultData<Material> FetchUsedMaterials(string caseNo, string bizName)
        {
            // Returns exactly the rows saved for the order. bizName does not take part in the
            // query, and an order with no rows yields an empty list with code 200.
            CityServer.Lawer.ResultData<Material> obj = new CityServer.Lawer.ResultData<Material>();
            try
            {
                string strSQL = "SELECT * FROM 工单材料使用表 WHERE 工单编号='" + EscapeSql(caseNo) + "'";
                string errMsg;
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSQL, out errMsg);
                if (!String.IsNullOrEmpty(errMsg))
                    throw new Exception(errMsg);    
                foreach (DataRow r in dt.Rows)
				{
					Material mater = new Material();
					// In this result, ID is the usage table's row ID, not the catalog ID that
					// FetchMaterialKu returns.
					mater.ID = DBTool.ToInt(r["ID"]);
					mater.MType = Convert.ToString(r["材料类型"]);
					mater.Name = Convert.ToString(r["材料名称"]);
					mater.No = Convert.ToString(r["材料编号"]);
					mater.Specifications = Convert.ToString(r["规格"]);
					mater.Unit = Convert.ToString(r["单位"]);
					mater.Price = DBTool.ToDouble(r["价格"]);
					mater.Firm = Convert.ToString(r["厂商"]);
					mater.Num = DBTool.ToDouble(r["数量"]);
					mater.AddMan = Convert.ToString(r["添加人员"]);
					mater.AddTime = Convert.ToString(r["添加时间"]);
                    // The usage table holds no stock figure, so Stock is always 0 in this result.
                    mater.Stock = 0;
                    if (dt.Columns.Contains("设备类型"))
                    {
                        mater.DeviceType = Convert.ToString(r["设备类型"]);
                        mater.DeviceTexture = Convert.ToString(r["设备材质"]);
                        mater.CostType = Convert.ToString(r["成本类型"]);
                        // TotalPrice comes from the stored 总价 column, which PostMaterials wrote as
                        // Price × Num when the rows were saved, so later catalog price changes do
                        // not affect it.
                        mater.TotalPrice = DBTool.ToDouble(r["总价"]);
                    }
                    obj.DataList.Add(mater);
				}
                obj.ResultCode = 200;
                obj.ResultMessage = "获取材料清单成功";
            }
            catch (Exception ex)
            {
                obj.ResultCode = -400;
                obj.ResultMessage = ex.Message;
            }
            return obj;
        }
        /// <summary>
        /// 更新工单材料使用表
        /// </summary>
        public static CityServer.Lawer.ResultWithoutData PostMaterials(string caseNo, string man, string time, List<Material> materials)
        {
            // Replaces all of the order's usage rows with the given list in one transaction batch:
            // one DELETE first, then one INSERT per material.
            CityServer.Lawer.ResultWithoutData obj = new CityServer.Lawer.ResultWithoutData();
            try
            {
                //检查是否支持设备类取
                string errmsg = "";
                // This column probe chooses which INSERT shape is used for every row in the batch;
                // its error text is later passed by ref to ExecuteTransation.
                bool isHaveColumns = DatabaseHelper.Instance.ExistColumn("工单材料使用表", "设备类型", out errmsg);
                // One parameter list is shared by every statement in the batch. caseNo, man and
                // time are added once, and each material adds its own set with an index suffix so
                // that names stay unique.
                List<Robot.DbParam> paramList = new List<DbParam>();
                paramList.Add(Robot.DbParam.New("caseNo", caseNo));
                paramList.Add(Robot.DbParam.New("man", man));
                paramList.Add(Robot.DbParam.New("time", time));
                // Placeholders {0} to {7} are filled with parameter names, not with values, so
                // material data is never pasted into the SQL text.
                string strSQL = "INSERT INTO 工单材料使用表(工单编号,材料类型,材料名称,材料编号,规格,单位,价格,厂商,数量,添加人员,添加时间) VALUES(@caseNo,{0},{1},{2},{3},{4},{5},{6},{7},@man,@time)";
                if (isHaveColumns)
                    strSQL = "INSERT INTO 工单材料使用表(工单编号,材料类型,材料名称,材料编号,规格,单位,价格,厂商,数量,添加人员,添加时间,设备类型,设备材质,成本类型,总价) VALUES(@caseNo,{0},{1},{2},{3},{4},{5},{6},{7},@man,@time,{8},{9},{10},{11})";
                ArrayList arrList = new ArrayList();
                // Deleting first makes a repeated save replace the old rows instead of duplicating
                // them. An empty materials list therefore just clears the order's rows.
                arrList.Add("DELETE FROM 工单材料使用表 WHERE 工单编号=@caseNo");
                int index = 0;
                foreach (Material mater in materials)
                {
                    // For the material at index 1, this loop produces @MType_1 through @Num_1, and
                    // with device columns also @DeviceType_1 through @totalNum_1.
                    paramList.Add(Robot.DbParam.New("MType_" + index.ToString(), mater.MType));
                    paramList.Add(Robot.DbParam.New("Name_" + index.ToString(), mater.Name));
                    paramList.Add(Robot.DbParam.New("No_" + index.ToString(), mater.No));
                    paramList.Add(Robot.DbParam.New("Specifications_" + index.ToString(), mater.Specifications));
                    paramList.Add(Robot.DbParam.New("Unit_" + index.ToString(), mater.Unit));
                    paramList.Add(Robot.DbParam.New("Price_" + index.ToString(), mater.Price));
                    paramList.Add(Robot.DbParam.New("Firm_" + index.ToString(), mater.Firm));
                    paramList.Add(Robot.DbParam.New("Num_" + index.ToString(), mater.Num));
                    if (!isHaveColumns)
                    {
                        arrList.Add(String.Format(strSQL, "@MType_" + index.ToString(), "@Name_" + index.ToString(), "@No_" + index.ToString(), "@Specifications_" + index.ToString(), "@Unit_" + index.ToString(), "@Price_" + index.ToString(), "@Firm_" + index.ToString(), "@Num_" + index.ToString()));
                    }
                    else
                    {
                        paramList.Add(Robot.DbParam.New("DeviceType_" + index.ToString(), mater.DeviceType));
                        paramList.Add(Robot.DbParam.New("DeviceTexture_" + index.ToString(), mater.DeviceTexture));
                        paramList.Add(Robot.DbParam.New("CostType_" + index.ToString(), mater.CostType));
                        // 总价 is stored as Price × Num computed here, so 3.2 × 10 is saved as 32;
                        // any TotalPrice already set on the Material is not used.
                        paramList.Add(Robot.DbParam.New("totalNum_" + index.ToString(), (mater.Price * mater.Num)));
                        arrList.Add(String.Format(strSQL, "@MType_" + index.ToString(), "@Name_" + index.ToString(), "@No_" + index.ToString(), "@Specifications_" + index.ToString(), "@Unit_" + index.ToString(), "@Price_" + index.ToString(), "@Firm_" + index.ToString(), "@Num_" + index.ToString(), "@DeviceType_" + index.ToString(), "@DeviceTexture_" + index.ToString(), "@CostType_" + index.ToString(), "@totalNum_" + index.ToString()));
                    }
                    index++;
                }
                // The DELETE and all INSERTs run in one transaction call, so the order is never
                // left with only some of its rows saved by this method.
                bool s = DatabaseHelper.Instance.ExecuteTransation(arrList, ref errmsg, paramList);
                if (!s)
                    throw new Exception("更新工单材料使用表失败");
                obj.ResultCode = 200;
                obj.ResultMessage = "更新工单材料使用表成功";
            }
            catch (Exception ex)
            {
                obj.ResultCode = -400;
                obj.ResultMessage = ex.Message;
            }
            return obj;
        }

        public static CityServer.Lawer.ResultWithoutData CheckMaterial(string caseNo, string bizName, string filterValue, string deviceType, string man, string time)
        {
            // Seeds default usage rows the first time an order is checked. It returns 200 when
            // rows already exist, when no defaults are found, or when no default quantity is above
            // 0, and -100 when the configuration requires materials to be entered by hand.
            CityServer.Lawer.ResultWithoutData result = new CityServer.Lawer.ResultWithoutData();
            try
            {
                string errMsg = "";
                string strSQL = "SELECT COUNT(*) FROM 工单材料使用表 WHERE 工单编号='" + EscapeSql(caseNo) + "'";
                // Counts the order's existing usage rows; any nonzero count ends the check without
                // changing anything.
                int n = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(strSQL, out errMsg));
                if (!String.IsNullOrEmpty(errMsg))
                    throw new Exception(errMsg);
                // The result is preset to success so every early return below reports 200 unless
                // it overrides the code.
                result.ResultCode = 200;
                result.ResultMessage = "耗材检查完成,已经有过记录";
                if (n > 0)
                    return result;// 该工单已经有过检查记录，不需要再检查
                strSQL = String.Format("SELECT TOP 1 能否添加耗材 FROM 设备养护配置表 WHERE 业务名称='{0}'", EscapeSql(bizName));
                // Only the value 2 stops the check and asks for manual entry; any other value
                // falls through to the default seeding.
                int requiredMaterial = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(strSQL, out errMsg));
                if (requiredMaterial == 2)
                {
                    result.ResultCode = -100;
                    result.ResultMessage = "未找到对应的耗材使用记录，请先添加耗材";
                    return result;// 系统配置为不自动添加默认耗材，此处弹框提示
                }

                // A failed FetchMaterials returns its own ResultData with -400. That case is
                // handled by the checks below and, when the list is empty, ends here as a 200 "no
                // default configuration" result.
                CityServer.Lawer.ResultData<Material> materialsRet = FetchMaterials(caseNo, bizName, filterValue, deviceType);
                if (materialsRet == null || materialsRet.DataList == null || materialsRet.DataList.Count == 0)
                {
                    result.ResultMessage = "耗材检查完成,没有取到默认配置";
                    return result;// 没有取到默认耗材
                }

                // Only positive quantities are saved. For example, defaults A = 2 and B = 0 post
                // only A.
                List<Material> materialList = materialsRet.DataList.Where(d => d.Num > 0).ToList();
                if (materialList == null || materialList.Count == 0)
                {
                    result.ResultMessage = "耗材检查完成,默认配置中没有大于0的";
                    return result;// 默认耗材中没有大于0的数量，不做处理
                }
                // The returned object becomes PostMaterials' own result, so its code and message
                // replace the preset ones.
                result = PostMaterials(caseNo, man, time, materialList);
            }
            catch (Exception ex)
            {
                result.ResultCode = -400;
                result.ResultMessage = ex.Message;
            }
            return result;
        }
        /// <summary>
        /// 管网养护和设备养护 如果无法获取到对应的材料清单则不需要处理
        /// </summary>
        public List<string> ExportMaterialInfo(string caseNo, string bizName, out string statusCode, out string errMsg)
        {
            // Totals the order's saved usage rows and writes a summary sheet. On success it
            // returns a list holding one path relative to the application's parent folder; it
            // returns an empty list with "0001" when there are no rows and "13002" when writing
            // fails.
            statusCode = "0000";
            errMsg = "";
            List<string> result = new List<string>();
            // If FetchUsedMaterials fails, its DataList is what it returns and the count check
            // below decides the outcome.
            List<Material> cList = FetchUsedMaterials(caseNo, bizName).DataList;//查出所有记录
            List<Material> MaterialList = new List<Material>();
            if (cList.Count == 0)
            {
                statusCode = "0001";
                return result;//没有获取到材料清单信息
            }
            // For example, a pipe at 50, a fitting at 20, a construction fee at 30 and another
            // item at 5 give a total of 105, a main-material total of 70 and a construction total
            // of 30. Rows of any other cost type count only toward the total.
            double totalMoney = 0.0;//材料合计
            double mainTotalMoney = 0.0;//主材合计
            double otherTotalMoney = 0.0;//施工费用合计
            for (int i = 0; i < cList.Count; i++)
            {
                totalMoney = totalMoney + cList[i].TotalPrice;//材料合计
                if (cList[i].CostType == "管道" || cList[i].CostType == "管件")
                {
                    mainTotalMoney = mainTotalMoney + cList[i].TotalPrice;//主材合计
                    MaterialList.Add(cList[i]);
                }
                if (cList[i].CostType == "施工费用")
                {
                    otherTotalMoney = otherTotalMoney + cList[i].TotalPrice;//施工费合计
                }
            }
            string proPath = "";
            // A new GUID folder for each export keeps concurrent exports, which all use the same
            // file name, from overwriting each other.
            string ExcelFilePid = Guid.NewGuid().ToString();
            string FilePath = "\\BufFile\\OutFiles\\DownLoadFiles\\ExportExcel\\" + ExcelFilePid;
            // The export root is found by calling GetParent twice, starting from the application
            // base directory; the folder is created on demand.
            proPath = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + FilePath;
            if (!Directory.Exists(proPath))
            {
                Directory.CreateDirectory(proPath);
            }
            string strFullName = proPath + "\\材料使用情况表.xls";
            // strFullName is the disk path written below, and resultPath is the root-relative path
            // handed back to the caller.
            string resultPath = FilePath + "\\材料使用情况表.xls";
            try
            {
                HSSFWorkbook workbook = new HSSFWorkbook();

                // The document properties carry a fixed company and author name and the current
                // time as the creation time.
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "ExampleSoft";
                workbook.DocumentSummaryInformation = dsi;

                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Author = "ExampleSoft"; //填加xls文件作者信息 
                si.LastAuthor = "ExampleSoft"; //填加xls文件最后保存者信息 
                si.CreateDateTime = DateTime.Now;
                workbook.SummaryInformation = si;


                HSSFSheet sheet = workbook.CreateSheet("Sheet1") as HSSFSheet;

                // 单元格样式
                HSSFCellStyle cellStyle = workbook.CreateCellStyle() as HSSFCellStyle;
                // This bold 12-point centred style with borders is used for the merged title cell.
                HSSFFont headfont = workbook.CreateFont() as HSSFFont;
                headfont.Boldweight = Convert.ToInt16(NPOI.SS.UserModel.FontBoldWeight.Bold);
                headfont.FontName = "宋体";
                headfont.FontHeightInPoints = 12;
                cellStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                cellStyle.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                cellStyle.WrapText = true;
                cellStyle.SetFont(headfont);
                cellStyle.BorderTop = cellStyle.BorderRight = cellStyle.BorderBottom = cellStyle.BorderLeft = BorderStyle.Thin;
                HSSFCellStyle cellCenterStyle = workbook.CreateCellStyle() as HSSFCellStyle;
                cellCenterStyle.CloneStyleFrom(cellStyle);
                cellCenterStyle.Alignment = HorizontalAlignment.Left;
                HSSFCellStyle cellStyleColor = workbook.CreateCellStyle() as HSSFCellStyle;
                cellStyleColor.CloneStyleFrom(cellStyle);
                cellStyleColor.FillForegroundColor = 22;
                cellStyleColor.FillPattern = NPOI.SS.UserModel.FillPattern.LeastDots;
                cellStyleColor.FillBackgroundColor = 22;
                HSSFCellStyle cellStyleColor2 = workbook.CreateCellStyle() as HSSFCellStyle;
                cellStyleColor2.CloneStyleFrom(cellStyleColor);
                cellStyleColor2.BorderTop = cellStyleColor2.BorderRight = cellStyleColor2.BorderBottom = cellStyleColor2.BorderLeft = BorderStyle.None;


                // This 10-point centred, wrapping style with thin borders is used for every label,
                // header and data cell in the body.
                HSSFCellStyle cellStyle2 = workbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont font = workbook.CreateFont() as HSSFFont;
                font.FontName = "宋体";
                font.FontHeightInPoints = 10;
                cellStyle2.BorderTop = cellStyle2.BorderRight = cellStyle2.BorderBottom = cellStyle2.BorderLeft = BorderStyle.Thin;
                cellStyle2.WrapText = true;
                cellStyle2.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                cellStyle2.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                cellStyle2.SetFont(font);
                // This borderless copy of cellStyle2 is used for the construction-fee amount,
                // whose merged range gets its outline from SetEnclosedBorderOfRegion instead.
                HSSFCellStyle cellStyle_Print = workbook.CreateCellStyle() as HSSFCellStyle;
                cellStyle_Print.CloneStyleFrom(cellStyle2);
                cellStyle_Print.BorderTop = cellStyle_Print.BorderRight = cellStyle_Print.BorderBottom = cellStyle_Print.BorderLeft = BorderStyle.None;

                int rowIndex = 0;
                // Sheet layout: rows 0–1 hold the title merged across columns 0–9, row 2 the
                // total, row 3 the main-material total, row 4 the column headers, then one row per
                // pipe or fitting, and last the construction-fee row.
                HSSFRow headRow = sheet.CreateRow(0) as HSSFRow;
                headRow.CreateCell(0).CellStyle = cellStyle;
                sheet.GetRow(0).GetCell(0).SetCellValue("材料使用情况表");
                // CellRangeAddress takes first row, last row, first column and last column, so
                // this range spans rows 0–1 and columns 0–9.
                var CRA1 = new NPOI.SS.Util.CellRangeAddress(rowIndex, rowIndex + 1, 0, 9);
                sheet.AddMergedRegion(CRA1); // 合并单元格
                sheet.SetEnclosedBorderOfRegion(CRA1, BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index); // 让合并单元格有边框
                // The title takes two rows, so body rows start at index 2.
                rowIndex += 2;
                sheet.CreateRow(rowIndex).CreateCell(0).CellStyle = cellStyle2;
                sheet.GetRow(rowIndex).GetCell(0).SetCellValue("总造价");
                
                sheet.GetRow(rowIndex).CreateCell(1).CellStyle = cellStyle2;
                // The amount is written as a number, not as text, so the spreadsheet can calculate
                // with it; columns 1–9 are merged to give it the full width.
                sheet.GetRow(rowIndex).GetCell(1).SetCellValue(totalMoney);
                var CRAT1 = new NPOI.SS.Util.CellRangeAddress(rowIndex, rowIndex, 1, 9);
                sheet.AddMergedRegion(CRAT1); // 合并单元格
                sheet.SetEnclosedBorderOfRegion(CRAT1, BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index); // 让合并单元格有边框
                rowIndex++;

                sheet.CreateRow(rowIndex).CreateCell(0).CellStyle = cellStyle2;
                sheet.GetRow(rowIndex).GetCell(0).SetCellValue("主材总价");

                sheet.GetRow(rowIndex).CreateCell(1).CellStyle = cellStyle2;
                sheet.GetRow(rowIndex).GetCell(1).SetCellValue(mainTotalMoney);
                var CRAT2 = new NPOI.SS.Util.CellRangeAddress(rowIndex, rowIndex, 1, 9);
                sheet.AddMergedRegion(CRAT2); // 合并单元格
                sheet.SetEnclosedBorderOfRegion(CRAT2, BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index); // 让合并单元格有边框
                rowIndex++;

                sheet.CreateRow(rowIndex).CreateCell(0).CellStyle = cellStyle2;
                sheet.GetRow(rowIndex).GetCell(0).SetCellValue("序号");

                sheet.GetRow(rowIndex).CreateCell(1).CellStyle = cellStyle2;
                sheet.GetRow(rowIndex).GetCell(1).SetCellValue("名称");

                sheet.GetRow(rowIndex).CreateCell(2).CellStyle = cellStyle2;
                sheet.GetRow(rowIndex).GetCell(2).SetCellValue("设备类型");

                sheet.GetRow(rowIndex).CreateCell(3).CellStyle = cellStyle2;
                sheet.GetRow(rowIndex).GetCell(3).SetCellValue("设备材质");

                sheet.GetRow(rowIndex).CreateCell(4).CellStyle = cellStyle2;
                sheet.GetRow(rowIndex).GetCell(4).SetCellValue("设备厂家");

                sheet.GetRow(rowIndex).CreateCell(5).CellStyle = cellStyle2;
                sheet.GetRow(rowIndex).GetCell(5).SetCellValue("设备单价");

                sheet.GetRow(rowIndex).CreateCell(6).CellStyle = cellStyle2;
                sheet.GetRow(rowIndex).GetCell(6).SetCellValue("设备口径");

                sheet.GetRow(rowIndex).CreateCell(7).CellStyle = cellStyle2;
                sheet.GetRow(rowIndex).GetCell(7).SetCellValue("设备数量");

                sheet.GetRow(rowIndex).CreateCell(8).CellStyle = cellStyle2;
                sheet.GetRow(rowIndex).GetCell(8).SetCellValue("设备单位");

                sheet.GetRow(rowIndex).CreateCell(9).CellStyle = cellStyle2;
                sheet.GetRow(rowIndex).GetCell(9).SetCellValue("设备总价");


                rowIndex++;

                // Only pipes and fittings were collected into MaterialList, so the serial number i
                // + 1 counts from 1 without gaps.
                for (int i = 0; i < MaterialList.Count; i++)
                {
                    if (MaterialList[i].CostType == "管道" || MaterialList[i].CostType == "管件")
                    {
                        string xh = (i + 1).ToString();
                        Material hcht = MaterialList[i];

                        sheet.CreateRow(rowIndex).CreateCell(0).CellStyle = cellStyle2;
                        sheet.GetRow(rowIndex).GetCell(0).SetCellValue(xh);
                        sheet.GetRow(rowIndex).CreateCell(1).CellStyle = cellStyle2;
                        sheet.GetRow(rowIndex).GetCell(1).SetCellValue(hcht.Name);
                        sheet.GetRow(rowIndex).CreateCell(2).CellStyle = cellStyle2;
                        sheet.GetRow(rowIndex).GetCell(2).SetCellValue(hcht.DeviceType);
                        sheet.GetRow(rowIndex).CreateCell(3).CellStyle = cellStyle2;
                        sheet.GetRow(rowIndex).GetCell(3).SetCellValue(hcht.DeviceTexture);
                        sheet.GetRow(rowIndex).CreateCell(4).CellStyle = cellStyle2;
                        sheet.GetRow(rowIndex).GetCell(4).SetCellValue(hcht.Firm);
                        sheet.GetRow(rowIndex).CreateCell(5).CellStyle = cellStyle2;
                        sheet.GetRow(rowIndex).GetCell(5).SetCellValue(hcht.Price);
                        sheet.GetRow(rowIndex).CreateCell(6).CellStyle = cellStyle2;
                        sheet.GetRow(rowIndex).GetCell(6).SetCellValue(hcht.Specifications);
                        sheet.GetRow(rowIndex).CreateCell(7).CellStyle = cellStyle2;
                        sheet.GetRow(rowIndex).GetCell(7).SetCellValue(hcht.Num);
                        sheet.GetRow(rowIndex).CreateCell(8).CellStyle = cellStyle2;
                        sheet.GetRow(rowIndex).GetCell(8).SetCellValue(hcht.Unit);
                        sheet.GetRow(rowIndex).CreateCell(9).CellStyle = cellStyle2;
                        // Each line writes the stored TotalPrice, so the lines add up to the
                        // main-material total shown above.
                        sheet.GetRow(rowIndex).GetCell(9).SetCellValue(hcht.TotalPrice);
                   
                        rowIndex++;
                    }
                }
                sheet.CreateRow(rowIndex).CreateCell(0).CellStyle = cellStyle2;
                sheet.GetRow(rowIndex).GetCell(0).SetCellValue("施工费总价");

                sheet.GetRow(rowIndex).CreateCell(1).CellStyle = cellStyle_Print;
                sheet.GetRow(rowIndex).GetCell(1).SetCellValue(otherTotalMoney);
                var CRAT3 = new NPOI.SS.Util.CellRangeAddress(rowIndex, rowIndex, 1, 9);
                sheet.AddMergedRegion(CRAT3); // 合并单元格
                sheet.SetEnclosedBorderOfRegion(CRAT3, BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index); // 让合并单元格有边框
                rowIndex++;
                // FileMode.Create overwrites any existing file. The path is added to the result
                // only after Write and Close succeed.
                FileStream file = new FileStream(strFullName, FileMode.Create);
                workbook.Write(file);
                file.Close();
                result.Add(resultPath);
            }
            catch (Exception ex)
            {
                // Any failure while building or writing the sheet leaves the result empty; the
                // GUID folder created above is left in place.
                statusCode = "13002";
                errMsg = ex.Message;
            }
            return result;
        }
        /// <summary>
        /// 获取材料库表信息
        /// </summary>
        public List<Material> FetchMaterialKu(int pageSize, int pageIndex, string sortFields, string direction, string CostType, out int totalNum, out string statusCode,
            out string errMsg)
        {
            // totalNum is the count of every row that matches the cost-type filter, taken before
            // paging, so callers can compute the page count.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<Material> result = new List<Material>();

            // "where 1=1" lets each optional condition be appended as " and ...".
            string strSQL = @"SELECT * FROM 工单材料库表 where 1=1";
            if (!string.IsNullOrEmpty(CostType))
            {
                strSQL += string.Format(" and 成本类型 = '{0}'", EscapeSql(CostType));
            }
            // The error text of the count query is overwritten by the data query below and is
            // never checked on its own.
            totalNum = DatabaseHelper.Instance.GetRecordCount(strSQL, out errMsg);
            // Paging applies only when page size, page index and sort fields are all given;
            // otherwise every filtered row is returned in no set order.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                if (!IsTableColumnList(sortFields, "工单材料库表"))
                {
                    statusCode = "1006";
                    errMsg = "排序字段不正确";
                    return result;
                }
                // For example, a page size of 20 and a page index of 3 pass row bounds of 41 and
                // 61 to the paging helper.
                int minRowNum = pageSize * (pageIndex - 1) + 1;
                int maxRowNum = pageSize * pageIndex + 1;
                // Only the exact lowercase text "desc" selects descending order; any other
                // direction value sorts ascending.
                strSQL = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(strSQL, sortFields, minRowNum, maxRowNum, direction == "desc");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSQL, out errMsg);
            // Both a null table and any error text count as failure, with status "1006".
            if (dt == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg;
                return result;//获取数据库数属性失败
            }
            foreach (DataRow r in dt.Rows)
            {
                Material info = new Material();
                info.ID = DBTool.ToInt(r["ID"]);
                info.MType = Convert.ToString(r["材料类型"]);
                info.Name = Convert.ToString(r["材料名称"]);
                info.No = Convert.ToString(r["材料编号"]);
                info.Specifications = Convert.ToString(r["规格"]);
                info.Unit = Convert.ToString(r["单位"]);
                info.Price = r["价格"] == DBNull.Value ? 0 : Convert.ToDouble(r["价格"]);
                info.Firm = Convert.ToString(r["厂商"]);
                info.Stock = r["库存量"] == DBNull.Value ? 0 : Convert.ToDouble(r["库存量"]);
                // Catalog rows carry no quantity, author or total, so Num, AddMan, AddTime and
                // TotalPrice keep their defaults.
                if (dt.Columns.Contains("设备类型"))
                {
                    info.DeviceType = Convert.ToString(r["设备类型"]);
                    info.DeviceTexture = Convert.ToString(r["设备材质"]);
                    info.CostType = Convert.ToString(r["成本类型"]);
                }
                result.Add(info);
            }
            return result;
        }
        /// <summary>
        /// 根据条件导出材料库表信息excel数据
        /// </summary>
        public List<string> ExportMaterialKu(string sortFields, string direction, string CostType, out string statusCode, out string errMsg)
        {
            // Selects every catalog row matching the optional cost type, with optional validated
            // sorting, and hands the table to ExportOper. Export2Excel's return value is what goes
            // into the result list.
            statusCode = "0000";
            errMsg = "";
            List<string> result = new List<string>();

            string strSQL = @"SELECT * FROM 工单材料库表 where 1=1";
            if (!string.IsNullOrEmpty(CostType))
            {
                strSQL += string.Format(" and 成本类型 = '{0}'", EscapeSql(CostType));
            }
            if (!string.IsNullOrEmpty(sortFields))
            {
                if (!IsTableColumnList(sortFields, "工单材料库表"))
                {
                    statusCode = "1006";
                    errMsg = "排序字段不正确";
                    return result;
                }
                // Sort fields are checked against the table's columns before they are appended as
                // plain text.
                strSQL += " order by " + sortFields;
                // When sort fields are given, direction must not be null, because ToLower is
                // called on it. Only "asc" or "desc" in any letter case is appended; any other
                // value keeps the default order.
                if (direction.ToLower() == "desc" || direction.ToLower() == "asc")
                {
                    strSQL += " " + direction;
                }
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSQL, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg;
                return result;//获取数据库数属性失败
            }
            // The exporter's statusCode and errMsg replace this method's own values.
            string resultUrl = CitySupport.ExportOper.Export2Excel(dt, "工单材料库表信息", out statusCode, out errMsg);
            result.Add(resultUrl);//返回导出的Excel元数据
            return result;
        }
        /// <summary>
        /// 编辑材料库表数据
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public int EditMaterialInfo(Material info, out string statusCode, out string errMsg)
        {
            // Updates one catalog row by ID and returns the number of affected rows. It returns 0
            // with status "2001" when no row changed, for example when no row has that ID.
            int result = 0;
            statusCode = "0000";
            errMsg = "";
            // The probe decides whether the device columns are written; its error text is replaced
            // by the ExecuteNonQuery result below.
            bool isHaveColumns = DatabaseHelper.Instance.ExistColumn("工单材料库表", "设备类型", out errMsg);
            // Text values go inside quotes after EscapeSql; price, stock and ID are written
            // unquoted as their ToString text.
            string strSQL = @"update 工单材料库表 set 材料类型 = '{0}',材料名称 = '{1}' ,材料编号 = '{2}',规格 = '{3}',单位 = '{4}' ,价格 = {5},厂商 = '{6}',库存量 = {7}  where ID = {8}";
            strSQL = string.Format(strSQL, EscapeSql(info.MType), EscapeSql(info.Name), EscapeSql(info.No), EscapeSql(info.Specifications), EscapeSql(info.Unit),
                info.Price, EscapeSql(info.Firm), info.Stock, info.ID);
            if (isHaveColumns)
            {
                // When the device columns exist, this statement replaces the basic one entirely
                // and also sets 设备类型, 设备材质 and 成本类型.
                strSQL = @"update 工单材料库表 set 材料类型 = '{0}',材料名称 = '{1}' ,材料编号 = '{2}',规格 = '{3}',单位 = '{4}' ,价格 = {5},厂商 = '{6}',库存量 = {7},设备类型= '{8}',设备材质= '{9}',成本类型= '{10}'  where ID = {11}";
                strSQL = string.Format(strSQL, EscapeSql(info.MType), EscapeSql(info.Name), EscapeSql(info.No), EscapeSql(info.Specifications), EscapeSql(info.Unit),
                info.Price, EscapeSql(info.Firm), info.Stock, EscapeSql(info.DeviceType), EscapeSql(info.DeviceTexture), EscapeSql(info.CostType), info.ID);
            }
            result = DatabaseHelper.Instance.ExecuteNonQuery(strSQL, out errMsg);
            if (result > 0)
            {
                return result;//返回修改记录数
            }
            else
            {
                statusCode = "2001";
                errMsg = errMsg + errMsg;
            }
            return result;
        }
        /// <summary>
        /// 新增材料库表数据
        /// </summary>
        public int AddMaterialInfo(Material info, out string statusCode, out string errMsg)
        {
            // Inserts one catalog row and returns the number of affected rows, with status "2001"
            // when none was inserted. ID is not supplied by this statement.
            int result = 0;
            statusCode = "0000";
            errMsg = "";
            bool isHaveColumns = DatabaseHelper.Instance.ExistColumn("工单材料库表", "设备类型", out errMsg);
            string strSQL = @"insert into 工单材料库表(材料类型,材料名称,材料编号,规格 ,单位 ,价格 ,厂商 ,库存量)
                          values('{0}','{1}','{2}','{3}','{4}',{5}, '{6}',{7}) ";
            strSQL = string.Format(strSQL, EscapeSql(info.MType), EscapeSql(info.Name), EscapeSql(info.No), EscapeSql(info.Specifications), EscapeSql(info.Unit),
            info.Price, EscapeSql(info.Firm), info.Stock);
            if (isHaveColumns)
            {
                // The extended INSERT is used whenever the catalog has the device columns,
                // replacing the basic statement.
                strSQL = @"insert into  工单材料库表(材料类型,材料名称 ,材料编号,规格,单位 ,价格,厂商,库存量,设备类型,设备材质,成本类型)
                      values('{0}','{1}','{2}','{3}','{4}',{5}, '{6}',{7},'{8}','{9}','{10}') ";
                strSQL = string.Format(strSQL, EscapeSql(info.MType), EscapeSql(info.Name), EscapeSql(info.No), EscapeSql(info.Specifications), EscapeSql(info.Unit),
            info.Price, EscapeSql(info.Firm), info.Stock, EscapeSql(info.DeviceType), EscapeSql(info.DeviceTexture), EscapeSql(info.CostType));
            }
            result = DatabaseHelper.Instance.ExecuteNonQuery(strSQL, out errMsg);
            if (result > 0)
            {
                return result;//返回修改记录数
            }
            else
            {
                statusCode = "2001";
                errMsg = errMsg + errMsg;
            }
            return result;
        }
        /// <summary>
        /// 从上传文件导入到材料库表
        /// </summary>
        public List<string> ImportMaterialInfoList(string filePath, out string statusCode, out string errMsg)
        {
            // Imports an uploaded spreadsheet into the catalog. Each sheet row becomes one MERGE
            // keyed on ID, and all of them run as one command in one transaction, so one failing
            // row rolls back the whole import.
            statusCode = "0000";
            errMsg = "";
            List<string> result = new List<string>();

            string proPath = "";
            proPath = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + "\\BufFile\\OutFiles\\UpLoadFiles\\";
            // filePath is taken relative to the upload folder under the same two-level parent root
            // that the exports use.
            filePath = proPath + filePath;
            // Sheet columns are looked up by table column name, so the sheet must contain every
            // catalog column plus ID. A missing column makes the DataRow indexer throw.
            DataTable dt = CitySupport.ImportOper.ExcelToDataTableNPOI(filePath, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1007";
                errMsg = errMsg + errMsg + ",获取excel数据失败";
                return result;//获取excel数据失败
            }
            string backSQL = "";
            string tableName = "工单材料库表";
            var keys = new List<string>();
            var tableFields = new List<string>();
            var strSQL = string.Format(@"Select name from syscolumns Where ID=OBJECT_ID('{0}')", tableName);
            DataTable dtCols = DatabaseHelper.Instance.ExecuteDataTable(strSQL, out errMsg);
            if (dtCols == null || errMsg != "" || dtCols.Rows.Count == 0)
            {
                statusCode = "1005";
                errMsg = errMsg + ",查询表字段信息失败，请联系管理员";
                return result;//查询表字段信息失败，请联系管理员
            }
            foreach (DataRow dr in dtCols.Rows)
            {
                tableFields.Add(dr["name"].ToString());
            }
            // ID is the match key, not a copied field, so it is removed from the list. The removal
            // is case-sensitive, unlike the set in IsTableColumnList.
            tableFields.Remove("ID");
            foreach (DataRow dr in dt.Rows)
            {
                // When parsing fails, int.TryParse sets the value to 0 instead of keeping -1. A
                // blank or non-integer ID therefore becomes 0 and updates a row only if one has ID
                // 0; otherwise the row is inserted.
                int id = -1;
                int.TryParse(dr["ID"].ToString(), out id);
                if (!keys.Contains(id.ToString()))
                {
                    keys.Add(id.ToString());
                }
                // The statements are simply joined together; each one ends with the semicolon that
                // SQL Server requires after MERGE.
                backSQL += GetMergrSqlByFields(dr, tableFields, id.ToString(), "工单材料库表");
            }
            // The connection is opened here and always closed in the finally block, whether the
            // import commits or rolls back.
            DbConnection cnn = DatabaseHelper.Instance.DefaultConnection;
            cnn.Open();
            DbCommand Command = cnn.CreateCommand();
            DbTransaction DbTransaction = cnn.BeginTransaction();
            Command.Transaction = DbTransaction;
            try
            {
                // The whole batch is sent as one command text, so SQL Server runs every MERGE in
                // one round trip.
                Command.CommandText = backSQL;
                Command.ExecuteNonQuery();
                DbTransaction.Commit();
                // An empty string in the result means the import succeeded; failure adds "导入失败"
                // along with status "11001".
                result.Add("");//导入成功
            }
            catch (Exception ex)
            {
                DbTransaction.Rollback();
                statusCode = "11001";
                errMsg = errMsg + ex.Message;
                result.Add("导入失败");
            }
            finally
            {
                cnn.Close();
            }
            return result;
        }
        /// <summary>
        /// 拼接增删改合并SQL实体(DataBase层)
        /// </summary>
        public string GetMergrSqlByFields(DataRow row, List<string> fields, string ID, string tableName)
        {
            // The source is a one-row derived table holding only the ID. A matching target row
            // gets an UPDATE of every listed field; otherwise a new row is INSERTed with those
            // fields.
            string mergeSql = "MERGE INTO {0} t USING (SELECT {1} ID) s ON (t.ID = s.ID) WHEN matched THEN {2} WHEN NOT matched THEN {3};";
            var fieldStr = "";
            var valueStr = "";
            var mergeStr = "";
            // For fields [材料名称, 价格] with values "阀门" and "12", this loop builds "update set
            // 材料名称='阀门',价格='12'" and "insert (材料名称,价格) values ('阀门','12')". Every value is quoted
            // as text, so numeric columns depend on SQL Server converting it, and an empty cell
            // becomes ''.
            foreach (var key in fields)
            {
                var value = EscapeSql(row[key].ToString());
                fieldStr += string.Format("{0},", key);
                valueStr += string.Format("'{0}',", value);
                mergeStr += string.Format("{0}='{1}',", key, value);
            }
            // Trim removes the trailing comma that the loop leaves after the last field.
            fieldStr = fieldStr.Trim(',');
            valueStr = valueStr.Trim(',');
            mergeStr = mergeStr.Trim(',');
            string insertStr = string.Format("insert ({0}) values ({1})", fieldStr, valueStr);
            string updateStr = string.Format("update set {0}", mergeStr);
            string sql = "";
            // ID goes unquoted into "SELECT {0} ID", so it must be numeric text; the import always
            // passes int.ToString(). The INSERT does not list ID.
            sql = string.Format(mergeSql, tableName, ID, updateStr, insertStr);
            return sql;
        }
    }
    /// <summary>
    /// Carries one material for both the catalog and the usage operations. ID is the catalog row ID
    /// or the usage row ID depending on which method filled it. Num, AddMan and AddTime are filled
    /// only from usage data, and TotalPrice is either computed as Price × Num or read from the
    /// stored 总价 column.
    /// </summary>
    public class Material
    {
        /// <summary>
        /// 材料库表主键ID
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// 材料类型
        /// </summary>
        public string MType { get; set; }
        /// <summary>
        /// 材料名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 材料编号
        /// </summary>
        public string No { get; set; }
        /// <summary>
        /// 规格
        /// </summary>
        public string Specifications { get; set; }
        /// <summary>
        /// 单位
        /// </summary>
        public string Unit { get; set; }
        /// <summary>
        /// 价格
        /// </summary>
        public double Price { get; set; }
        /// <summary>
        /// 厂商
        /// </summary>
        public string Firm { get; set; }
        /// <summary>
        /// 库存量
        /// </summary>
        public double Stock { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public double Num { get; set; }
        /// <summary>
        /// 添加人员
        /// </summary>
        public string AddMan { get; set; }
        /// <summary>
        /// 添加时间
        /// </summary>
        public string AddTime { get; set; }
        /// <summary>
        /// 设备类型
        /// </summary>
        public string DeviceType { get; set; }
        /// <summary>
        /// 设备材质
        /// </summary>
        public string DeviceTexture { get; set; }
        /// <summary>
        /// 成本类型
        /// </summary>
        public string CostType { get; set; }
        /// <summary>
        /// 总价
        /// </summary>
        public double TotalPrice { get; set; }
    }
}
