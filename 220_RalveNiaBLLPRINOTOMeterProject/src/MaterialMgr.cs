/*
 * Handles the material library and a project's material details. It imports the library from a
 * file, deletes entries, runs a filtered and paged search, and reads or writes per-project
 * details. Each method forwards its arguments to one shared data-access object. It returns that
 * object's int or list result, with statusCode and errMsg passed back exactly as the data layer
 * sets them.
 */
using System.Collections.Generic;
using RalveNia.DAL.PRINOTO_IDAL;
using RalveNia.DAL.PelvoTo;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;
namespace RalveNia.BLL.PRINOTO_MeterProject
{
    public class MaterialMgr
    {
          /// <summary>
          /// Built by the DataAccess factory at type initialization and shared by all instances, so
          /// callers need no setup before any call.
          /// </summary>
          private static readonly IMaterialMgr dal = DataAccess.CreateMaterialMgr();
//导入物料库
        public int ImportMaterialLib(string fileName, int type,out string statusCode, out string errMsg)
        {
            return dal.ImportMaterialLib(fileName,type,out statusCode,out errMsg);
        }
//删除物料库
        public int DeleteMaterialLib(int materialID, out string statusCode, out string errMsg)
        {
            return dal.DeleteMaterialLib(materialID, out statusCode, out errMsg);
        }

//查询
        public List<MaterialDetail> GetMaterialLib(string name, string spec,string priceTime, string type,
                                                    int pageSize, int pageNum, string sortField, string isDesc, out int totalNum, out string statusCode, out string errMsg)
        {
            // Filters, page size, page number, sort field and the isDesc string go through
            // untouched; totalNum is set by the data layer, not computed here.
            return dal.GetMaterialLib(name, spec, priceTime, type, pageSize, pageNum, sortField, isDesc, out totalNum, out statusCode, out errMsg);
        }
//水表材料信息
        public int UpdateMeterMaterialDetail(List<MaterialDetail> details, out string statusCode, out string errMsg)
        {
            return dal.UpdateMeterMaterialDetail(details, out statusCode, out errMsg);
        }

        /// <summary>
        /// Takes the ID as a string, unlike DeleteMaterialLib's int, and passes it on without
        /// parsing or checking.
        /// </summary>
        public int DeleteMeterMaterialDetail(string ID, out string statusCode, out string errMsg)
        {
            return dal.DeleteMeterMaterialDetail(ID, out statusCode, out errMsg);
        }
        //取得项目中物料信息
        public List<MaterialDetail> GetMeterMaterialDetail(int projectID, int type, out string statusCode, out string errMsg)
        {
            return dal.GetMeterMaterialDetail(projectID, type, out statusCode, out errMsg);
        }
    }
}
