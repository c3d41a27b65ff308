/*
 * Declares the meter and material maintenance data access that MeterListMaintenance implements:
 * paged project lists, each project's meter and material records and their sums, the two stores
 * with their cascading choices, workbook import, and deletes by an ID list. Its methods report no
 * status through out parameters; failures give an empty list or -1.
 */
using System;
using System.Collections.Generic;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;

namespace RalveNia.DAL.PRINOTO_IDAL
{
    /// <summary>
    /// The data access of 220's MeterListMaintenance (made by 224's DataAccess from RalveNia.DAL.SoldeNex.MeterListMaintenance).
    /// </summary>
    public interface IMeterListMaintenance
    {
        /// <summary>
        /// Unlike IMeterProjectMgr's paging methods, this takes pageIndex before pageSize and
        /// returns no total.
        /// </summary>
        List<MeterProjectCaseInfo> GetMeterProjctUsersList(string projectName, string applyNumber, int pageIndex, int pageSize, string orderFields, string direction);
        int GetRecordCounts(string tableName, string where);
        List<WaterMeterMaintenance> GetUserMetersRecord(string projectID);
        List<WaterMeterMaintenanceSum> GetUserMetersSumRecord(string projectID);
        int InsertReturnMeterRecord(WaterMeterMaintenance wmInfo);
        int DeleteMeterRecord(WaterMeterMaintenance wmInfo);
        /// <summary>
        /// typeCode names the field whose values come back; spec, priceTime and price narrow them,
        /// and a price of 0 counts as unset.
        /// </summary>
        List<string> GetSelectFieldValue(string spec, string priceTime, float price, string typeCode);
        List<WaterMeterStorsge> GetMeterStorageList(string spec, string priceTime, int pageIndex, int pageSize, string orderFiels, string direction);
        List<string> GetMeterStorageQueryCondition();
        int ImportExcelData(string fileName, string filePath);
        /// <summary>
        /// idArray holds all the IDs in one string; the implementation marks those rows EXIST = 0
        /// and keeps them.
        /// </summary>
        int DeleteMeterStorageRecords(string idArray);
        List<ProjectMaterialStorage> GetProjectMaterialStorageList(string isExport, string spec, string priceTime, string type, string person, int pageIndex, int pageSize, string orderFiels, string direction);
        List<string> GetProjectMaterialStorageQueryCondition();
        int ImportExcelDataProjectMaterial(string fileName, string filePath);
        int DeleteProjectMaterialStorageRecords(string idArray);
        List<MaterialProjectCaseInfo> GetMaterialUseList(string projectName, string applyNumber, int pageIndex, int pageSize, string orderFields, string direction);
        List<MaterialMaintenance> GetProjectMaterialList(string projectID);
        List<MaterialMaintenanceSum> GetProjectMaterialSumList(string projectID);
        List<string> GetMaterialSelectFieldValue(string type, string materialName, string priceTime, string spec, float price, string typeCode);
        int InsertProjectMaterialRecord(MaterialMaintenance wmInfo);
    }
}
