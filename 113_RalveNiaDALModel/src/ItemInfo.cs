/*
 * Declares an empty internal class, usable only within this assembly.
 */
namespace RalveNia.DAL.Model
{
    class ItemInfo
    {
    }
}
