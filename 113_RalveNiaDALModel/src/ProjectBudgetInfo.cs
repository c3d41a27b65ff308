/*
 * Declares an empty internal class, visible only inside this assembly.
 */
namespace RalveNia.DAL.Model
{
    class ProjectBudgetInfo
    {
    }
}
