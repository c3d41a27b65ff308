/*
 * Pairs an item id and a contract id, both kept as strings.
 */
namespace RalveNia.DAL.Model
{
    public class ProjectComptrollerParameter
    {
        public string ITEMID { get; set; }
        public string CONTRACTID { get; set; }
    }
}
