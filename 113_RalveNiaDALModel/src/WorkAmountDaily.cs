/*
 * An empty class without a modifier, so internal, holding no members.
 */
namespace RalveNia.DAL.Model
{
    class WorkAmountDaily
    {
    }
}
