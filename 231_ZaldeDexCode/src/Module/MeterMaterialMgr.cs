/*
 * Material library and per-project material detail operations, wrapped over MaterialMgr. Each
 * method creates a fresh MaterialMgr, forwards its arguments, and copies the out statusCode and
 * errMess into a Status or Results. Paged library searches arrive as strings, are parsed here, and
 * fill the Results paging fields only under one condition. Update and delete of project details
 * return a Results<int> whose list carries the backend's count.
 */
using RalveNia.BLL.PRINOTO_MeterProject;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;
using ZaldeDex.Code.Entity;
using System.Collections.Generic;

namespace ZaldeDex.Code.Module
{
    public class MeterMaterialMgr
    {
        /// <summary>
        /// 上传材料库
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public Status ImportMaterialLib(string fileName, int type)
        {
            Status status = new Status();
            string statusCode = "";
            string errMess = "";
            MaterialMgr meterProMgr = new MaterialMgr();
            // fileName and type are forwarded unchanged; reading and checking the file happen
            // inside MaterialMgr.
            meterProMgr.ImportMaterialLib(fileName, type, out statusCode, out errMess);
            status.statusCode = statusCode;
            status.errMsg = errMess;
            return status;
        }

        /// <summary>
        /// 删除材料详细（材料管理）
        /// </summary>
        /// <param name="materialID"></param>
        /// <returns></returns>
        public Status DeleteMaterialLib(int materialID)
        {
            Status status = new Status();
            string statusCode = "";
            string errMess = "";
            MaterialMgr materMgr = new MaterialMgr();
            materMgr.DeleteMaterialLib(materialID, out statusCode, out errMess);
            status.statusCode = statusCode;
            status.errMsg = errMess;
            return status;
        }

        /// <summary>
        /// 根据条件查询管材库（材料管理）
        /// </summary>
        /// <param name="name"></param>
        /// <param name="spec"></param>
        /// <param name="priceTime"></param>
        /// <returns></returns>
        public Results<MaterialDetail> GetMaterialLib(string name, string spec, string priceTime, string type, string pageSize, string pageNum, string sortField, string isDesc)
        {
            Results<MaterialDetail> Results = new Results<MaterialDetail>();
            string statusCode = "";
            string errMess = "";
            int totalRcdNum = 0;
            int pzize = 0;
            int pnum = 0;
           
            // TryParse leaves 0 on null, blank or non-numeric input; for example, pageSize "abc"
            // gives pzize 0, which the check below treats as unpaged.
            int.TryParse(pageSize, out pzize);
            int.TryParse(pageNum, out pnum);
            List<MaterialDetail> details = new MaterialMgr().GetMaterialLib(name, spec, priceTime, type, pzize, pnum, sortField, isDesc, out totalRcdNum, out statusCode, out errMess);
            Results.say.statusCode = statusCode;
            Results.say.errMsg = errMess;
            Results.getMe = details;
            // Paging fields are filled only when both numbers are positive and a sort field is
            // given. For example, "20", "3" and "name" set currentPageIndex to 3 and copy
            // totalRcdNum. An empty sortField leaves both at 0, even though pzize and pnum were
            // still sent to the backend.
            if (pzize > 0 && pnum > 0 && !string.IsNullOrWhiteSpace(sortField))
            {
                Results.currentPageIndex = pnum;
                Results.totalRcdNum = totalRcdNum;
            }
            return Results;
        }
        public Results<int> UpdateMeterMaterialDetail(List<MaterialDetail> details)
        {
            Results<int> results = new Results<int>();
            string statusCode = "";
            string errMess = "";
            int count = new MaterialMgr().UpdateMeterMaterialDetail(details,out statusCode, out errMess);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMess;
            // getMe ends up with exactly one element, the count from UpdateMeterMaterialDetail.
            results.getMe.Add(count);
            return results;
        }

        /// <summary>
        /// ID is a string and is forwarded without parsing; the backend's count becomes the single
        /// element of getMe.
        /// </summary>
        public Results<int> DeleteMeterMaterialDetail(string ID)
        {
            Results<int> results = new Results<int>();
            string statusCode = "";
            string errMess = "";
            int count = new MaterialMgr().DeleteMeterMaterialDetail(ID, out statusCode, out errMess);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMess;
            results.getMe.Add(count);
            return results;
            
        }

        public Results<MaterialDetail> GetMeterMaterialDetail(int projectID, int type)
        {
            Results<MaterialDetail> Results = new Results<MaterialDetail>();
            string statusCode = "";
            string errMess = "";
            MaterialMgr materMgr = new MaterialMgr();
            // Assigned directly, so a null from the backend makes getMe null.
            Results.getMe = materMgr.GetMeterMaterialDetail(projectID, type, out statusCode, out errMess);
            Results.say.statusCode = statusCode;
            Results.say.errMsg = errMess;
            return Results;
        }
    }
}
