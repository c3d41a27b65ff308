/*
 * Declares an empty class in the ProjectCons namespace.
 */
namespace RalveNia.BLL.ProjectCons
{
    /// <summary>
    /// Has no members, so instances hold no state.
    /// </summary>
    public class ProjectCheck
    {
    }
}
