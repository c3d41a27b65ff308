/*
 * Two lookups that return option lists straight from a fresh CaseManageOper: construction
 * companies of a given type, and candidate project charge men filtered by project, roles and
 * department name.
 */
using System.ServiceModel.Activation;
using System.Collections.Generic;
using MapgisCity_WorkFlow.Code.Entity;
using MelveTec.WorkFlowDotNet.Utility;
namespace ValsaTix
{
    public partial class GasProjectManageREST : IGasProjectManageREST
    {

        public List<Option> GetConstructionCompanyOptions(string companyType)
        {
            // The empty list is replaced by the operation's list, so the method returns exactly
            // what the operation gives back; no status is reported.
            List<Option> result = new List<Option>();
            CaseManageOper cmo = new CaseManageOper();
            result = cmo.GetCompanysToDifferentType(companyType);
            return result;
        }

        public List<Option> GetProjectChargeMan(string projectID, string roles, string deptName)
        {
            List<Option> result = new List<Option>();
            CaseManageOper cmo = new CaseManageOper();
            result = cmo.GetNewChargeManToProject(projectID, roles, deptName);
            return result;
        }

    }
}
