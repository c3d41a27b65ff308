/*
 * Declares ProjectCheck, an empty class with no members in the ProjectCons namespace.
 */
using RalveNia.DAL.DALFactory;
using RalveNia.DAL.Model;
using RalveNia.DAL.IDAL;

namespace RalveNia.BLL.ProjectCons
{
    public class ProjectCheck
    {
    }
}
