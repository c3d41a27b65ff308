/*
 * Declares the material library's reads and writes, and the records of material used by projects.
 * Material items are keyed by an int number, while use records are keyed by a string id.
 * GetRecondNumber takes the same three filters as GetMaterialItemList but no paging, which gives
 * the total a pager needs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using RalveNia.DAL.Model;

namespace RalveNia.DAL.IDAL
{
    /// <summary>
    /// The data access of the BLL's MaterialItem calls (made by DataAccess from the DatabaseDAL class MaterialItemInfo).
    /// </summary>
    public interface IMaterialItem
    {
        int DeleteMaterialItem(int materialNum);
        Rnt DeleteProjectMaterialUseRecord(string recordID);
        MaterialItem GetMaterialItem(int materialNum);
        List<MaterialItem> GetMaterialItemList(string materialType, string materialSubType, string spec,int pageSize, int pageIndex, string sortFields, string direction);
        List<MaterialItem> GetProjectMaterialLibRecords(string projectID, string materialType, string materialSubType, string spec);
        List<ProjectMaterialUseRecord> GetProjectMaterialUseRecord(string projectID);
        int GetRecondNumber(string materialType, string materialSubType, string spec);
        int InsertMaterialItem(MaterialItem materialItem);
        Rnt InsertProjectMaterilaUse(ProjectMaterialUseRecord info);
        int UpdateMaterialItem(MaterialItem materialItem);
    }
}
