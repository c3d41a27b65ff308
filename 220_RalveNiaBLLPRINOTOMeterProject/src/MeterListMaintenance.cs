/*
 * Serves meter-list and material maintenance. It covers paged project lists, per-project meter and
 * material records with summary rows, meter and project-material storage listings, Excel imports
 * and deletes by an id string, and value lists for a chosen field. Unlike the other managers here,
 * these methods report only through their return values, with no statusCode or errMsg out
 * parameters. Each call forwards to one static data-access object.
 */
using System.Collections.Generic;
using RalveNia.DAL.PRINOTO_IDAL;
using RalveNia.DAL.PelvoTo;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;

namespace RalveNia.BLL.PRINOTO_MeterProject
{
    public class MeterListMaintenance
    {
        /// <summary>
        /// Created by CreateMeterListMainance when the class is first used and shared by every
        /// instance.
        /// </summary>
        private static IMeterListMaintenance dal = DataAccess.CreateMeterListMainance();

        //得到客户分页信息
        public List<MeterProjectCaseInfo> GetMeterUsersList(string projectName, string applyNumber, int pageIndex, int pageSize, string orderFields, string direction)
        {
            // Forwards to GetMeterProjctUsersList; here pageIndex comes before pageSize, the
            // reverse of the customer paging methods in MeterExploreMgr.
            return dal.GetMeterProjctUsersList(projectName, applyNumber, pageIndex, pageSize, orderFields, direction);
        }
        //得到记录数量
        public int GetRecordsCount(string tableName, string where)
        {
            // The table name and where string are passed to GetRecordCounts unchanged, with no
            // checks in this class.
            return dal.GetRecordCounts(tableName, where);
        }
        //得到某个工程的户表信息
        public List<WaterMeterMaintenance> GetUserMeterRecord(string projectID)
        { 
            // Project ID is a string here; GetUserMeterSumRecord below returns summary rows for
            // the same project.
            return dal.GetUserMetersRecord(projectID);
        }
        //得到某个工程的户表信息统计
        public List<WaterMeterMaintenanceSum> GetUserMeterSumRecord(string projectID)
        {
            return dal.GetUserMetersSumRecord(projectID);
        }
        //插入退水表
        public int InsertUserReturnMeterRecord(WaterMeterMaintenance wmInfo)
        {
            // Adds a returned-meter record built entirely by the caller.
            return dal.InsertReturnMeterRecord(wmInfo);
        }
        public int DeleteUserMeterREcord(WaterMeterMaintenance wmInfo)
        { 
            // Deletes using the whole WaterMeterMaintenance object rather than a single ID, so the
            // data layer decides which of its fields identify the row.
            return dal.DeleteMeterRecord(wmInfo);
        }
        //获得某个字段的信息
        public List<string> GainFieldValue(string spec, string priceTime, float price, string typeCode)
        {
            // Forwards to GetSelectFieldValue; spec, priceTime, float price and typeCode all go
            // through, and the data layer picks the field and values to return.
            return dal.GetSelectFieldValue(spec, priceTime, price, typeCode);
        }
        public List<WaterMeterStorsge> GetMeterStorageList(string spec, string priceTime, int pageIndex, int pageSize, string orderFiels, string direction)
        {
            return dal.GetMeterStorageList(spec, priceTime, pageIndex, pageSize, orderFiels, direction);
        }
        public List<string> GetMeterStorageQueryCon()
        {
            // Takes no arguments; the list of query conditions comes wholly from the data layer.
            return dal.GetMeterStorageQueryCondition();
        }
        public int ImportExcelData(string fileName, string filePath)
        {
            // File name and path are passed separately; the data layer reads the Excel file.
            return dal.ImportExcelData(fileName, filePath);
        }
        public int DeleteMeterStorageRecords(string idArray)
        {
            // idArray is one string; splitting it into IDs is left to the data layer.
            return dal.DeleteMeterStorageRecords(idArray);
        }
        /// <summary>
        /// 项目材料动态查询与管理
        /// </summary>
        public List<ProjectMaterialStorage> GetProjectMaterialStorageList(string isExport, string spec, string priceTime, string type, string person, int pageIndex, int pageSize, string orderFiels, string direction)
        {
            // isExport is a string passed through untouched alongside the filters, paging and sort
            // arguments.
            return dal.GetProjectMaterialStorageList(isExport, spec, priceTime, type, person, pageIndex, pageSize, orderFiels, direction);
        }
        public List<string> GetProjectMaterialStorageQueryCon()
        {
            return dal.GetProjectMaterialStorageQueryCondition();
        }
        public int ImportExcelDataProjectMaterial(string fileName, string filePath)
        {
            return dal.ImportExcelDataProjectMaterial(fileName, filePath);
        }
        public int DeleteProjectMaterialStorageRecords(string idArray)
        {
            return dal.DeleteProjectMaterialStorageRecords(idArray);
        }
        //得到项目材料明细表信息
        public List<MaterialProjectCaseInfo> GetMaterialUseList(string projectName, string applyNumber, int pageIndex, int pageSize, string orderFields, string direction)
        {
            // Same argument order as GetMeterUsersList, with pageIndex before pageSize.
            return dal.GetMaterialUseList(projectName, applyNumber, pageIndex, pageSize, orderFields, direction);
        }
        //得到某个工程的项目材料明细信息
        public List<MaterialMaintenance> GetProjectMaterialList(string projectID)
        {
            return dal.GetProjectMaterialList(projectID);
        }
        //得到某个工程的项目材料明细信息统计
        public List<MaterialMaintenanceSum> GetProjectMaterialSumList(string projectID)
        {
            return dal.GetProjectMaterialSumList(projectID);
        }
        //获得某个字段的信息
        public List<string> GainMaterialFieldValue(string type,string materialName,string priceTime, string spec, float price, string typeCode)
        {
            // Forwards to GetMaterialSelectFieldValue with type and materialName added to the
            // meter version's filters.
            return dal.GetMaterialSelectFieldValue(type, materialName, priceTime, spec, price, typeCode);
        }
        //插入项目材料
        public int InsertProjectMaterialRecord(MaterialMaintenance wmInfo)
        {
            return dal.InsertProjectMaterialRecord(wmInfo);
        }

    }
}
