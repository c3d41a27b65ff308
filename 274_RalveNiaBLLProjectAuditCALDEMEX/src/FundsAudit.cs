/*
 * Declares the internal class FundsAudit, which has no members.
 */
using RalveNia.BLL.CityWorkFlowDLL;
using RalveNia.DAL.Model;
using RalveNia.DAL.CALDEMEX;
using RalveNia.DAL.CALDEMEX.IDAL;

namespace RalveNia.BLL.ProjectAudit.CALDEMEX
{
    class FundsAudit
    {
    }
}
