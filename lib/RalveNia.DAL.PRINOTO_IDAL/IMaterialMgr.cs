/*
 * Declares material library import, lookup and deletion, and the meter material details of each
 * project. Every member also hands back statusCode and errMsg through out parameters, so an
 * implementation must assign both on each return path, failures included. GetMaterialLib adds an
 * out totalNum for its page.
 */
using System;
using System.Collections.Generic;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;

namespace RalveNia.DAL.PRINOTO_IDAL
{
    /// <summary>
    /// The data access of 220's MaterialMgr (made by 224's DataAccess from 158's RalveNia.DAL.SoldeNex.MaterialMgr).
    /// </summary>
    public interface IMaterialMgr
    {
        int ImportMaterialLib(string fileName, int type, out string statusCode, out string errMsg);
        int DeleteMaterialLib(int materialID, out string statusCode, out string errMsg);
        List<MaterialDetail> GetMaterialLib(string name, string spec, string priceTime, string type, int pageSize, int pageNum, string sortField, string isDesc, out int totalNum, out string statusCode, out string errMsg);
        int UpdateMeterMaterialDetail(List<MaterialDetail> details, out string statusCode, out string errMsg);
        int DeleteMeterMaterialDetail(string ID, out string statusCode, out string errMsg);
        List<MaterialDetail> GetMeterMaterialDetail(int projectID, int type, out string statusCode, out string errMsg);
    }
}
