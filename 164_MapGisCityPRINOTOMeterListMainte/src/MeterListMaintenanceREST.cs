/*
 * Exposes material-list and water-meter maintenance operations as a WCF service; each operation
 * converts its string parameters, passes them to the data-access class MeterListMaintenance or the
 * business class MeterListMaintenanceBLL, and wraps the outcome in a Results<T> envelope. Paging
 * operations build their own escaped SQL WHERE fragment to count matching rows through
 * GetRecordsCount, then fetch the page itself with a separate call, so the count and the page come
 * from two independent queries. Operations that report status copy the state and msg outputs into
 * Results.say, and single values go into getMe. The class keeps no fields, so every call builds
 * fresh helper objects, which fits the Multiple concurrency mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using RalveNia.DAL.SoldeNex;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;
using Peldavia.MapGISCitySvr.Lawer.Base;
using MeterListMaintenanceBLL = RalveNia.BLL.PRINOTO_MeterProject.MeterListMaintenance;

namespace MapGisCity_PRINOTO_MeterListMaintenance.Code
{
    /// <summary>
    /// 此WCF代码块，用于将系统后台改脚本框架的原有代码块拷贝到改位置。
    /// </summary>

    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class MeterListMaintenanceREST : IMeterListMaintenanceREST
    {
        #region 预算料表
        /// <summary>
        /// Passes acceptMan, userid, projectid and tableName straight through to the data layer;
        /// any filtering or summing happens there.
        /// </summary>
        public List<BudgetMaterial> GetSumBudgetOrMaintenanceMaterial(string acceptMan,string userid, string projectid, string tableName)
        {
            MeterListMaintenance mlm = new MeterListMaintenance();
            return mlm.GetSumBudgetOrMaintenanceMaterial(acceptMan,userid,projectid,tableName);
        }

        /// <summary>
        /// Paging values arrive as strings and are parsed with TryParse, so bad input turns into
        /// zero instead of throwing.
        /// </summary>
        public Results<MeterProjectCaseInfo> GetMaintainCaseInfoWithPaging(string userid, string pageSize, string pageNum, string sortField, string direction,
           string proApplyNo, string proAcceptNo, string ProjectName, string activeName)
        {
            Results<MeterProjectCaseInfo> mlm = new Results<MeterProjectCaseInfo>();
            string state = "";
            string msg = "";
            int totalRcdNum = 0;
            int nPageSize = 0;
            int nPageNum = 0;
            // If the text does not parse, TryParse sets the value to 0; for example "abc" gives
            // nPageSize = 0, and the paging fields below are then left unset.
            int.TryParse(pageSize, out nPageSize);
            int.TryParse(pageNum, out nPageNum);
            // The data layer fills the totalRcdNum, state and msg out parameters along with
            // returning the list. ProjectName and activeName are passed after the out arguments,
            // which follows the callee's parameter order.
            List<MeterProjectCaseInfo> list = new MeterListMaintenance().GetMaintainCaseInfoWithPaging(userid, nPageSize,nPageNum,sortField,direction, proApplyNo,
                proAcceptNo,out totalRcdNum,out state,out msg,ProjectName, activeName);
            // The status and message from the data layer are copied into the envelope so that the
            // client can inspect them.
            mlm.say.statusCode = state;
            mlm.say.errMsg = msg;
            mlm.getMe = list;
            // Paging metadata is set only when both numbers are positive and a sort field is
            // given. For example, pageSize "20", pageNum "3" and sortField "ID" give
            // currentPageIndex 3. An empty sortField leaves both counts at the 0 set by the
            // Results constructor.
            if (nPageSize > 0 && nPageNum > 0 && !string.IsNullOrWhiteSpace(sortField))
            {
                mlm.currentPageIndex = nPageNum;
                mlm.totalRcdNum = totalRcdNum;
                // The same total goes into both count fields, because different clients read one
                // name or the other.
                mlm.totalRecordCount = totalRcdNum;
            }
            return mlm;
        }

        /// <summary>
        /// 预算料表导入
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="fileName"></param>
        /// <param name="filePath"></param>
        /// <param name="projectID"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public int ImportExcelDataBudgetMaterial(string userID, string fileName, string filePath, string projectID,string tableName)
        {
            // Returns the integer result of the data layer's import unchanged; this layer does not
            // interpret it.
            return new MeterListMaintenance().ImportExcelDataBudgetMaterial(userID,fileName, filePath,projectID,tableName);
        }

        /// <summary>
        /// 批量删除预算料表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="tableName"></param>
        /// <param name="ids"></param>
        /// <returns></returns>
        public int DeleteBudgetMaterialsWithBatch(string userID, string tableName, string ids)
        {
            // The ids string is passed on as given, and its format is decided by the data layer.
            return new MeterListMaintenance().DeleteBudgetMaterialsWithBatch(userID,tableName,ids);
        }
        /// <summary>
        /// 见识预算和维护料表料表
        /// </summary>
        /// <returns></returns>
        public Results<BudgetMaterial> GetBudgetMaterialList(string acceptMan,string userID, string tableName, string projectID, int pageIndex, int pageSize, string sortFields, string direction)
        {
            Results<BudgetMaterial> bml = new Results<BudgetMaterial>();
            int totalRcdNum = 0;
            // userID is not forwarded. The data layer takes pageSize before pageIndex, and it
            // reports the total row count through totalRcdNum.
            List<BudgetMaterial> bm = new MeterListMaintenance().GetBudgetMaterialList(acceptMan, tableName, projectID, pageSize, pageIndex, sortFields, direction, out totalRcdNum);
            bml.resultList = bm;
            bml.currentPageIndex = pageIndex;
            bml.totalRecordCount = totalRcdNum;

            // Stays 0 unless the guarded sum query below runs and yields a number.
            float sumMoney = 0;
            long nProjectID;
            // tableName is concatenated into the SQL, so the sum runs only when IsSafeTableName
            // accepts it and projectID parses as a long. Otherwise sumMaterialPrice stays 0.
            if (IsSafeTableName(tableName) && long.TryParse(projectID, out nProjectID))
            {
                // Casts price and count to float and sums their product per project. For example,
                // rows (2.5 × 4) and (10 × 1) give 20.
                string sqlSumMaterialPrice = "select sum( cast(price as float) *  cast(count as float) ) as 总价  from " + tableName + " where projectid = " + nProjectID;
                // When no rows match, SUM returns NULL, which turns into an empty string.
                // float.TryParse then fails and sets sumMoney to 0.
                float.TryParse(global::DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sqlSumMaterialPrice).Rows[0]["总价"].ToString(), out sumMoney);
            }
            // The total is always set, so clients receive 0 when the sum was skipped.
            bml.sumMaterialPrice = sumMoney;

            return bml;
        }
        #endregion
        #region 仓库料表
        /// <summary>
        /// 查询仓库料表
        /// </summary>
        /// <returns></returns>
        public Results<BudgetMaterial> QueryMaterialStorage(string userID, string operatorName, string surePriceTime, string tableName,
            string materialName, int pageIndex, int pageSize, string sortFields, string direction)
        {
            // pageIndex and pageSize are already ints, so these conversions leave the values
            // unchanged.
            int nPageIndex = Convert.ToInt32(pageIndex);
            int nPageSize = Convert.ToInt32(pageSize);

            Results<BudgetMaterial> bml = new Results<BudgetMaterial>();
            MeterListMaintenanceBLL mlm = new MeterListMaintenanceBLL();
            MeterListMaintenance mlmDAL = new MeterListMaintenance();
            // The count filter escapes quotes in materialName and surePriceTime. A null value
            // becomes an empty string in the concatenation, which gives like '%%' and matches any
            // non-null column.
            string conditionStr = " Exist = 1 and materialname like '%" + EscapeSqlValue(materialName) + "%' and surepricetime like '%" + EscapeSqlValue(surePriceTime) + "%'";
            bml.currentPageIndex = nPageIndex;
            // The total comes from the business layer's count over the filter built here. It
            // ignores operatorName, while the list below also receives operatorName.
            bml.totalRecordCount = mlm.GetRecordsCount(tableName, conditionStr);
            // The list query takes the raw, unescaped parameters, with pageSize before pageIndex.
            bml.resultList = mlmDAL.QueryMaterialStorage(operatorName, surePriceTime, tableName, materialName,
                                               pageSize, pageIndex, sortFields, direction);
            return bml;
        }

        /// <summary>
        /// 查询仓库料表下拉列表
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public List<string> QueryLibConditions(string userID, string tableName)
        {
            // Returns the options for the warehouse drop-down list, taken from the given table.
            return new MeterListMaintenance().QueryLibConditions(tableName);
        }
        /// <summary>
        /// 新增一条料表仓库记录
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public int InsertMaterial(string userID, string tableName, string materialName, string projectid, string spec, string price, string count,
                                   string modifyman, string modifydate, string materialCode, string surePriceTime, string unit, string acceptman)
        {
            // userID is dropped, and projectid is passed ahead of materialName to match the
            // data-layer signature. All values stay strings.
            return new MeterListMaintenance().InsertMaterial(tableName, projectid, materialName, spec, price, count, modifyman, modifydate, materialCode, surePriceTime, unit, acceptman);
        }

        /// <summary>
        /// 批量将表水表表转化为预算料表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectID"></param>
        /// <returns></returns>
        public int BatchInsertMeterBudget(string userID, string projectID, string modifydate)
        {
            // Hands the project's meter records to the data layer, which turns them into budget
            // rows stamped with modifydate.
            return new MeterListMaintenance().BatchInsertMeterBudget(userID, projectID, modifydate);
        }
        /// <summary>
        /// Copies the project's budget rows from fromTable to toTable in the data layer. The result
        /// is returned unchanged.
        /// </summary>
        public int BatchCopyBudgets(string userID, string projectID, string fromTable, string toTable)
        {
            return new MeterListMaintenance().BatchCopyBudgets(userID, projectID, fromTable, toTable);
        }
        /// <summary>
        /// 更新表记录
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="id"></param>
        /// <param name="bm"></param>
        /// <returns></returns>
        public int UpdateMaterial(string userID, string id, BudgetMaterial bm)
        {
            // The target table comes from bm.tableName and not from a separate parameter.
            // Convert.ToInt32 throws FormatException on a non-numeric id and gives 0 for a null
            // id.
            return new MeterListMaintenance().UpdateMaterial(bm.tableName,Convert.ToInt32(id),bm);
        }
        #endregion
        #region 水表使用
        /// <summary>
        /// 分页条件查询用户业扩工程水表列表
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="projectName">工程名称</param>
        /// <param name="applyNumber">报装受理编号</param>
        /// <param name="pageIndex">请求页码</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="sortFields">排序字段(不用-用;分隔)</param>
        /// <param name="direction">排序方式</param>
        /// <returns>符合条件的水表用户，含返还记录</returns>
        public Results<MeterProjectCaseInfo> GetMeterUsersList(string userID,string projectName,string applyNumber, string pageIndex, string pageSize, string sortFields, string direction)
        {
            // Convert.ToInt32 on a string gives 0 for null and throws FormatException for text
            // that is not numeric.
            Results<MeterProjectCaseInfo> mml = new Results<MeterProjectCaseInfo>();
            int nPageIndex = Convert.ToInt32(pageIndex);
            int nPageSize = Convert.ToInt32(pageSize);

            // The count filter always starts with the EXIST=1 condition, and optional LIKE clauses
            // are added to it. For example, projectName "A'B" becomes PROJECTNAME like'%A''B%'.
            string conditionStr = " EXIST=1 ";
            if (!string.IsNullOrWhiteSpace(projectName))
            {
                conditionStr += string.Format(" and PROJECTNAME like'%{0}%'", EscapeSqlValue(projectName));
            }
            if (!string.IsNullOrWhiteSpace(applyNumber))
            {
                conditionStr += string.Format(" and APPLYNUMBER like'%{0}%'", EscapeSqlValue(applyNumber));
            }

            mml.currentPageIndex = nPageIndex;
            MeterListMaintenanceBLL mlm = new MeterListMaintenanceBLL();
            // The list is fetched with the raw filter values; only the count below uses the
            // escaped WHERE fragment.
            mml.resultList = mlm.GetMeterUsersList(projectName,applyNumber,nPageIndex, nPageSize, sortFields, direction);
            // Counts rows in the project main table, so the total covers projects and not meter
            // records.
            mml.totalRecordCount = mlm.GetRecordsCount("dbo.CIV_GCGL_PROJECT_MAIN", conditionStr);
            return mml;
        }
        /// <summary>
        /// Returns every meter record for the project in resultList, without paging; userID is not
        /// used.
        /// </summary>
        public Results<WaterMeterMaintenance> GetUserMetersRecord(string userID, string projectID)
        {
            Results<WaterMeterMaintenance> mmlist = new Results<WaterMeterMaintenance>();
            MeterListMaintenanceBLL mlm = new MeterListMaintenanceBLL();
            mmlist.resultList = mlm.GetUserMeterRecord(projectID);
            return mmlist;
        }
        /// <summary>
        /// Same as above, but returns the business layer's summed rows for the project.
        /// </summary>
        public Results<WaterMeterMaintenanceSum> GetUserMetersSumRecord(string userID, string projectID)
        {
            Results<WaterMeterMaintenanceSum> mmlist = new Results<WaterMeterMaintenanceSum>();
            MeterListMaintenanceBLL mlm = new MeterListMaintenanceBLL();
            mmlist.resultList = mlm.GetUserMeterSumRecord(projectID);
            return mmlist;
        }
        /// <summary>
        /// The business layer decides how to store the return record; the integer it returns is
        /// passed back unchanged.
        /// </summary>
        public int InsertReturnMeterRecord(string userID, WaterMeterMaintenance waterMeterInfo)
        {
            return new MeterListMaintenanceBLL().InsertUserReturnMeterRecord(waterMeterInfo);
        }

        /// <summary>
        /// Passes the whole record object to the business layer, which decides the row to delete.
        /// </summary>
        public int DeleteUserMeterRecoed(string userID, WaterMeterMaintenance waterMeterInfo)
        {
            return new MeterListMaintenanceBLL().DeleteUserMeterREcord(waterMeterInfo);
        }

        #endregion
        #region 水表仓库
        /// <summary>
        /// 获取水表规格型号、价格
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public List<string> GetSelectFieldValue(string userID, string spec, string priceTime, string price, string typeCode)
        {
            MeterListMaintenanceBLL mlm = new MeterListMaintenanceBLL();
            // A blank price becomes 0. Any other text goes through Convert.ToSingle using the
            // current culture, and text that is not numeric throws FormatException.
            float price2 = string.IsNullOrWhiteSpace(price) ? 0 : Convert.ToSingle(price);
            return mlm.GainFieldValue(spec, priceTime, price2, typeCode);
        }

        /// <summary>
        /// 查询水表仓库列表
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public Results<WaterMeterStorsge> GetMeterStorageList(string userID, string spec, string priceTime, string pageIndex,
            string pageSize, string sortFields, string direction)
        {
            // Throws on text that is not numeric, and gives 0 for null.
            int nPageIndex = Convert.ToInt32(pageIndex);
            int nPageSize = Convert.ToInt32(pageSize);

            Results<WaterMeterStorsge> mmlist = new Results<WaterMeterStorsge>();
            MeterListMaintenanceBLL mlm = new MeterListMaintenanceBLL();
            // The leading and trailing spaces matter. The SPEC clause below starts without a
            // space, so it relies on the trailing space of this base condition.
            string conditionStr = " EXIST = 1 ";
            if (!string.IsNullOrWhiteSpace(spec))
            {
                conditionStr += string.Format("and SPEC like'%{0}%'", EscapeSqlValue(spec));
            }
            // The price time is matched exactly, not with LIKE, both with and without a spec
            // filter. For example, spec "DN20" plus a price time gives EXIST = 1 and SPEC
            // like'%DN20%' and SUREPRICETIME='…'.
            if (!string.IsNullOrWhiteSpace(priceTime))
            {
                if (!string.IsNullOrWhiteSpace(spec))
                {
                    conditionStr += string.Format(" and SUREPRICETIME='{0}'", EscapeSqlValue(priceTime));
                }
                else
                {
                    conditionStr += string.Format(" and SUREPRICETIME='{0}'", EscapeSqlValue(priceTime));
                }
            }
            mmlist.currentPageIndex = nPageIndex;
            // The count and the page below are taken from the meter warehouse table through
            // separate calls, so rows changed between the two calls can make them differ.
            mmlist.totalRecordCount = mlm.GetRecordsCount("dbo.CIV_GCGL_METERPRO_METER_LIB", conditionStr);
            mmlist.resultList = mlm.GetMeterStorageList(spec, priceTime, nPageIndex, nPageSize, sortFields, direction);
            return mmlist;
        }

        public List<string> GetMeterStorageQueryCon(string userID)
        {
            return new MeterListMaintenanceBLL().GetMeterStorageQueryCon();
        }

        /// <summary>
        /// 导入excel
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public int ImportExcelData(string userID, string fileName, string filePath)
        {
            return new MeterListMaintenanceBLL().ImportExcelData(fileName, filePath);
        }

        /// <summary>
        /// 批量删除水表仓库记录
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="idArray"></param>
        /// <returns></returns>
        public int DeleteMeterStorageRecords(string userID, string idArray)
        {
            return new MeterListMaintenanceBLL().DeleteMeterStorageRecords(idArray);
        }
        #endregion
        #region 业扩料表仓库
        /// <summary>
        /// Same pattern as the meter warehouse: the count uses an escaped WHERE fragment, and the
        /// page comes from the business layer.
        /// </summary>
        public Results<ProjectMaterialStorage> GetProjectMaterialStorageList(string userID, string spec, string priceTime,
            string type, string person, string isExport, string pageIndex, string pageSize, string sortFields, string direction)
        {
            int nPageIndex = Convert.ToInt32(pageIndex);
            int nPageSize = Convert.ToInt32(pageSize);

            Results<ProjectMaterialStorage> mmlist = new Results<ProjectMaterialStorage>();
            MeterListMaintenanceBLL mlm = new MeterListMaintenanceBLL();
            // spec, priceTime and type use LIKE, while person is matched exactly against the
            // operator column.
            string conditionStr = " EXIST = 1 ";
            if (!string.IsNullOrWhiteSpace(spec))
            {
                conditionStr += string.Format(" and SPEC like '%{0}%'", EscapeSqlValue(spec));
            }
            if (!string.IsNullOrWhiteSpace(priceTime))
            {
                conditionStr += string.Format(" and SUREPRICETIME like '%{0}%'", EscapeSqlValue(priceTime));
            }
            if (!string.IsNullOrWhiteSpace(type))
            {
                conditionStr += string.Format(" and TYPE like '%{0}%'", EscapeSqlValue(type));
            }
            if (!string.IsNullOrWhiteSpace(person))
            {
                conditionStr += string.Format(" and operator = '{0}'", EscapeSqlValue(person));
            }
            mmlist.currentPageIndex = nPageIndex;
            // isExport does not affect the count; it is passed only to the list query.
            mmlist.totalRecordCount = mlm.GetRecordsCount("dbo.CIV_GCGL_METERPRO_MATERIAL_LIB", conditionStr);
            mmlist.resultList = mlm.GetProjectMaterialStorageList(isExport,spec, priceTime, type, person, nPageIndex, nPageSize, sortFields, direction);
            return mmlist;
        }

        /// <summary>
        /// Returns the query-condition values for the project material warehouse from the business
        /// layer.
        /// </summary>
        public List<string> GetProjectMaterialStorageQueryCon(string userID)
        {
            return new MeterListMaintenanceBLL().GetProjectMaterialStorageQueryCon();
        }

        /// <summary>
        /// fileName and filePath go straight to the business layer's import, and userID is not
        /// used.
        /// </summary>
        public int ImportExcelDataProjectMaterial(string userID, string fileName, string filePath)
        {
            return new MeterListMaintenanceBLL().ImportExcelDataProjectMaterial(fileName, filePath);
        }

        /// <summary>
        /// The idArray string is passed on as given, and its format is decided by the business
        /// layer.
        /// </summary>
        public int DeleteProjectMaterialRecords(string userID, string idArray)
        {
            return new MeterListMaintenanceBLL().DeleteProjectMaterialStorageRecords(idArray);
        }

        #endregion
        #region 业扩料表使用
        /// <summary>
        /// 分页条件查询用户业扩工程料表列表
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="projectName">工程名称</param>
        /// <param name="applyNumber">报装受理编号</param>
        /// <param name="pageIndex">请求页码</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="sortFields">排序字段(不用-用;分隔)</param>
        /// <param name="direction">排序方式</param>
        /// <returns></returns>
        public Results<MaterialProjectCaseInfo> GetMaterialUseList(string userID, string projectName, string applyNumber, string pageIndex, string pageSize, string sortFields, string direction)
        {
            // Mirrors GetMeterUsersList: the filter and count come from the project main table,
            // and the list holds material usage per project.
            Results<MaterialProjectCaseInfo> mml = new Results<MaterialProjectCaseInfo>();
            int nPageIndex = Convert.ToInt32(pageIndex);
            int nPageSize = Convert.ToInt32(pageSize);
            
            string conditionStr = " EXIST=1 ";
            if (!string.IsNullOrWhiteSpace(projectName))
            {
                conditionStr += string.Format(" and PROJECTNAME like'%{0}%'", EscapeSqlValue(projectName));
            }
            if (!string.IsNullOrWhiteSpace(applyNumber))
            {
                conditionStr += string.Format(" and APPLYNUMBER like'%{0}%'", EscapeSqlValue(applyNumber));
            }

            mml.currentPageIndex = nPageIndex;
            MeterListMaintenanceBLL mlm = new MeterListMaintenanceBLL();
             // The raw projectName and applyNumber go to the list query; only the count uses the
             // escaped fragment.
             mml.resultList = mlm.GetMaterialUseList(projectName,applyNumber,nPageIndex, nPageSize, sortFields, direction);
             mml.totalRecordCount = mlm.GetRecordsCount("dbo.CIV_GCGL_PROJECT_MAIN", conditionStr);

            return mml;
        }

        /// <summary>
        /// Returns all material rows for the project with no paging.
        /// </summary>
        public Results<MaterialMaintenance> GetProjectMaterialList(string userID, string projectID)
        {
            Results<MaterialMaintenance> pmllist = new Results<MaterialMaintenance>();
            MeterListMaintenanceBLL mlm = new MeterListMaintenanceBLL();
            pmllist.resultList = mlm.GetProjectMaterialList(projectID);
            return pmllist;
        }
        public Results<MaterialMaintenanceSum> GetProjectMaterialSumList(string userID ,string projectID)
        {
            Results<MaterialMaintenanceSum> pmllist = new Results<MaterialMaintenanceSum>();
            MeterListMaintenanceBLL mlm = new MeterListMaintenanceBLL();
            pmllist.resultList = mlm.GetProjectMaterialSumList(projectID);
            return pmllist;
        }

        /// <summary>
        /// Same as GetSelectFieldValue, with extra type and materialName filters for the material
        /// cascade.
        /// </summary>
        public List<string> GainMaterialFieldValue(string userID, string type, string materialName, string priceTime,
            string spec, string price, string typeCode)
        {
            MeterListMaintenanceBLL mlm = new MeterListMaintenanceBLL();
            // A blank price becomes 0, and other text that is not numeric throws FormatException.
            float price2 = string.IsNullOrWhiteSpace(price) ? 0 : Convert.ToSingle(price);
            return mlm.GainMaterialFieldValue(type, materialName, priceTime, spec, price2, typeCode);
        }
        /// <summary>
        /// Returns the business layer's integer result for inserting the usage record.
        /// </summary>
        public int InsertProjectMaterialRecord(string userID, MaterialMaintenance materialUseRecord)
        {
            return new MeterListMaintenanceBLL().InsertProjectMaterialRecord(materialUseRecord);
        }

        #endregion
        #region 公共函数

        /// <summary>
        /// 物料仓库分级查询接口
        /// </summary>
        /// <param name="type">所属分类（材料/配电设备）</param>
        public Results<ProjectMaterialStorage> GetMaterialByLevel(string userID, string type, string name, string spec)
        {
            // Results are returned in getMe, not resultList, and currentPageIndex and totalRcdNum
            // are set to zero.
            Results<ProjectMaterialStorage> result = new Results<ProjectMaterialStorage>();

            string state = "";
            string msg = "";
            MeterListMaintenance mlDal = new MeterListMaintenance();
            // The data layer writes a message through msg; state is never passed to it, so it
            // keeps its empty starting value.
            result.getMe = mlDal.GetMaterialByLevel(type, name, spec, out msg);
            result.currentPageIndex = 0;
            result.totalRcdNum = 0;
            result.say.statusCode = state;
            result.say.errMsg = msg;

            return result;
        }

        /// <summary>
        /// 物料仓库增加物料
        /// </summary>
        /// <param name="ml">物料信息</param>
        public Results<int> AddMaterial(string userID, ProjectMaterialStorage ml)
        {
            // The constructor has already created getMe, so the single count can be added without
            // a null check.
            Results<int> result = new Results<int>();

            string state = "";
            string msg = "";
            // AddMaterial reports through state and msg; the returned count becomes the only
            // element of getMe.
            int count = new MeterListMaintenance().AddMaterial(ml, out state, out msg);
            result.getMe.Add(count);
            result.say.statusCode = state;
            result.say.errMsg = msg;

            return result;
        }

        /// <summary>
        /// 物料仓库修改物料
        /// </summary>
        /// <param name="ml">物料信息</param>
        public Results<int> EditMaterial(string userID, ProjectMaterialStorage ml)
        {
            Results<int> result = new Results<int>();

            string state = "";
            string msg = "";
            // Same envelope as AddMaterial: one count in getMe, with state and msg copied into
            // say.
            int opCount = new MeterListMaintenance().EditMaterial(ml, out state, out msg);

            result.getMe.Add(opCount);
            result.say.statusCode = state;
            result.say.errMsg = msg;

            return result;
        }

        /// <summary>
        /// 物料仓库删除物料
        /// </summary>
        public Results<int> DeleteMaterial(string userID, int isRealDeleted, string DeleteIds)
        {
            Results<int> result = new Results<int>();

            string state = "";
            string msg = "";

            // isRealDeleted is passed through unchanged, and the data layer decides what it does.
            int deletedCount = new MeterListMaintenance().DeleteMaterial(DeleteIds, isRealDeleted, out state, out msg);

            result.getMe.Add(deletedCount);
            result.say.statusCode = state;
            result.say.errMsg = msg;

            return result;
        }

        /// <summary>
        /// 物料导入
        /// </summary>
        public Results<int> ImportMaterial(string userID, string userName, string fileName, string filePath)
        {
            Results<int> result = new Results<int>();

            string state = "";
            string msg = "";
            // Only msg is an out argument here, so statusCode stays empty.
            int opCount = new MeterListMaintenance().ImportMaterial(userID, userName, fileName, filePath, out msg);

            result.getMe.Add(opCount);
            result.say.statusCode = state;
            result.say.errMsg = msg;

            return result;
        }

        /// <summary>
        /// 导出全部物料
        /// </summary>
        public Results<string> ExportAllMaterial(string userID)
        {
            Results<string> result = new Results<string>();

            string state = "";
            string msg = "";
            MeterListMaintenance mlmDAL = new MeterListMaintenance();
            // state and msg are passed by value, so the empty strings set above are what reach
            // say.
            result.getMe = mlmDAL.ExportAllMaterial(state, msg);
            result.currentPageIndex = 0;
            result.totalRcdNum = 0;
            result.say.statusCode = state;
            result.say.errMsg = msg;

            return result;
        }

        /// <summary>
        /// 获取预算料表的收料人列表
        /// </summary>
        /// <param name="projectID">工程ID</param>
        /// <returns></returns>
        public Results<BudgetMaterial> GetMaintenanceAcceptMan(string userID, string projectID, string tableName)
        {
            Results<BudgetMaterial> result = new Results<BudgetMaterial>();

            string state = "";
            string msg = "";
            MeterListMaintenance mlmDAL = new MeterListMaintenance();
            // Fills getMe with the accept-man rows for the project and table. The data layer
            // supplies msg, and state stays empty.
            result.getMe = mlmDAL.GetMaintenanceAcceptMan(projectID, tableName, out msg);
            result.currentPageIndex = 0;
            result.totalRcdNum = 0;
            result.say.statusCode = state;
            result.say.errMsg = msg;

            return result;
        }

        /// <summary>
        /// 导出业扩工程的物抖材料表
        /// </summary>
        public Results<string> ExportMaterialTable(string userID, string projectID)
        {
            Results<string> result = new Results<string>();

            string state = "";
            string msg = "";

            // The data layer returns a single path string, which becomes getMe[0]; state and msg
            // are set as out values.
            string path = new MeterListMaintenance().ExportMaterialTable(userID, projectID, out state, out msg);

            result.say.statusCode = state;
            result.say.errMsg = msg;
            result.getMe.Add(path);

            return result;
        }

        /// <summary>
        /// 导出业扩工程的物抖材料预算表
        /// </summary>
        public Results<string> ExportMaterialBugetTable(string userID, string projectID)
        {
            Results<string> result = new Results<string>();

            string state = "";
            string msg = "";

            // Same envelope as ExportMaterialTable, for the budget table export.
            string path = new MeterListMaintenance().ExportMaterialBugetTable(userID, projectID, out state, out msg);

            result.say.statusCode = state;
            result.say.errMsg = msg;
            result.getMe.Add(path);

            return result;
        }

        /// <summary>
        /// 业扩工程-工程材料-导入
        /// </summary>
        public Results<int> ImportMaterialData(string userID, string fileName, string filePath, string projectID)
        {
            Results<int> result = new Results<int>();

            string state = "";
            string msg = "";

            // Imports the file into the project's material data, and returns the count in getMe
            // with state and msg in say.
            int opCount = new MeterListMaintenance().ImportMaterialData(userID, fileName, filePath, projectID, out state, out msg);

            result.getMe.Add(opCount);
            result.say.statusCode = state;
            result.say.errMsg = msg;

            return result;
        }

        /// <summary>
        /// Export counterpart of GetMeterStorageList: it takes the same spec and priceTime filters
        /// and returns a single path in getMe.
        /// </summary>
        public Results<string> ExportAllMeter(string userID, string spec, string priceTime,
            string sortFields, string direction)
        {
            Results<string> result = new Results<string>();

            string state = "";
            string msg = "";

            // Sorting arguments are passed through, and the data layer sets state and msg.
            string path = new MeterListMaintenance().ExportAllMeter(userID, spec, priceTime,
                                                                    sortFields, direction,out state, out msg);
            result.say.statusCode = state;
            result.say.errMsg = msg;
            result.getMe.Add(path);

            return result;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            // Doubles every single quote so the value can sit inside a quoted SQL literal: O'Brien
            // becomes O''Brien. A null input stays null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 校验表名只含合法字符
        /// </summary>
        private static bool IsSafeTableName(string tableName)
        {
            // Rejects null and empty names, and accepts only letters, digits, underscores, dots
            // and square brackets. For example, dbo.[CIV_X] passes, while a name containing a
            // space or a semicolon fails.
            return !string.IsNullOrEmpty(tableName) && Regex.IsMatch(tableName, @"^[A-Za-z0-9_\.\[\]]+$");
        }
        #endregion
    }


    /// <summary>
    /// WCF中使用的通用Results<T>
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class Results<T>
    {
        /// <summary>
        /// 当前页面索引
        /// </summary>
        public int currentPageIndex { get; set; }
        /// <summary>
        /// Total matching records, set by the methods that fill resultList.
        /// </summary>
        public int totalRecordCount { get; set; }
        /// <summary>
        /// 查询指定工程的料表总价
        /// </summary>
        public float sumMaterialPrice { get; set; }
        /// <summary>
        /// 总记录数
        /// </summary>
        public int totalRcdNum { get; set; }
        /// <summary>
        /// 结果列表
        /// </summary>
        public List<T> resultList { get; set; }
        //用于封装消息属性
        public ZaldeDex.Code.Entity.Status say { get; set; }

        /// <summary>
        /// 返回内容可以修改为你需要的
        /// </summary>
        public List<T> getMe { get; set; }
        /// <summary>
        /// Starts every count at 0 and creates both lists and say, so service methods can call Add
        /// or set say fields without checking for null.
        /// </summary>
        public Results()
        {
            this.currentPageIndex = 0;
            this.totalRecordCount = 0;
            this.totalRcdNum = 0;
            this.resultList = new List<T>();
            this.sumMaterialPrice = 0;
            this.say = new ZaldeDex.Code.Entity.Status();
            this.getMe = new List<T>();
        }
    }

}
