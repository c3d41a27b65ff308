/*
 * Parameter shapes for menu counts: either a single Data string, or an Id with ProjectDictionary
 * params and a select type.
 */
using RalveNia.DAL.Model;
using System.Collections.Generic;
namespace RalveNia.DAL.Model
{
    public class MenuCountParameter
    {
        public string Data { get; set; }
    }

    public class OneMenuCountParameter
    {
        public string Id { get; set; }
        public List<ProjectDictionary> Params { get; set; }

        public string SelectType { get; set; }
    }
}
