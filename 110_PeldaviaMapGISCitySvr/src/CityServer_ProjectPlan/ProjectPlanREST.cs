/*
 * Implements IProjectPlanREST by passing each call to the static method of the same name on
 * RalveNia.BLL.ProjectPlan.ProjectPlan, so the query, save and numbering logic lives there. The
 * base ProjectService supplies path helpers and fault-handler wiring.
 */
using System.Collections.Generic;
using System.ServiceModel.Activation;
using System.ServiceModel;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.CityServer_ProjectConstruction;
using System.ServiceModel.Description;
using Peldavia.MapGISCitySvr.Lawer;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using RalveNia.DAL.Model;
using RalveNia.BLL.ProjectPlan;
// The contract's Rnt (135's namespace, imported for doneProject, holds another).
using Rnt = RalveNia.DAL.Model.Rnt;


namespace Peldavia.MapGISCitySvr.CityServer_ProjectPlan
{
    /// <summary>
    /// Allowed lets the service run with or without ASP.NET compatibility. ConcurrencyMode.Multiple
    /// lets one instance serve calls concurrently, so any state added to this class must tolerate
    /// parallel access.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class ProjectPlanREST : ProjectService, IProjectPlanREST
    {
        public QueryProjectPlanResult GetProjectPlan(string PlanName, string PlanYear, string PlanAddress, string MoveLog, string PlanDetail, string BigType, int pageIndex, int pageSize, string sortFields, string direction)
        {
            return RalveNia.BLL.ProjectPlan.ProjectPlan.GetProjectPlan(PlanName, PlanYear, PlanAddress, MoveLog, PlanDetail, BigType, pageIndex, pageSize, sortFields, direction);
        }

        /// <summary>
        /// The parameter type is fully qualified because the imported BLL namespace also has a
        /// class named ProjectPlan.
        /// </summary>
        public Rnt HandleProjectPlan(RalveNia.DAL.Model.ProjectPlan pp)
        {
            return RalveNia.BLL.ProjectPlan.ProjectPlan.HandleProjectPlan(pp);
        }
        public List<ProjectDictionary> GetBigType()
        {
            return RalveNia.BLL.ProjectPlan.ProjectPlan.GetBigType();
        }

        public Rnt CreateCaseNo(string ID, RalveNia.DAL.Model.ProjectPlan pp)
        {
            // The ID taken from the URL path is not passed on; the business method receives only
            // pp.
            return RalveNia.BLL.ProjectPlan.ProjectPlan.CreateCaseNo(pp);
        }
    }
}
