/*
 * Declares an empty internal class with no members or serialization attributes.
 */
namespace RalveNia.DAL.CALDEMEX.Model
{
    class ProjectFrontInfo
    {
    }
}
