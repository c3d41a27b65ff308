/*
 * Declares, on the partial class MaterialManageOper, a member that takes a page size, page index,
 * sort fields, sort direction and a case number. It gives back a MaterialDetail list, with the
 * total size, a status code and an error message as out parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using CityServer.Lawer;
using MelveTec.WorkFlowDotNet.Utility;
using Robot;
using DbPara = Robot.DbPara;
using DBTool = CityServer.Lawer.DBTool;
using TelnoDex.Model.EventManage;
using TelnoDex.Model.WorkFlow.FlowMark;

namespace TelnoDex
{
    public partial class MaterialManageOper
    {
        public List<MaterialDetail> FetchUsedMaterialsWithPageForSybeVan(int pageSizeInt, int pageIndexInt, string sortFields, string direction, string caseNo, out int totalSize, out string getStatusCode, out string getErrMsg) => throw Pending.Of("MaterialManageOper.FetchUsedMaterialsWithPageForSybeVan");
    }
}
