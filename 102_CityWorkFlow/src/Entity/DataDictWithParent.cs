/*
 * Groups a list of DataDict entries under one parent node name.
 */
using System.Collections.Generic;

namespace CityWorkFlow.Entity
{
    public class DataDictWithParent
    {
        public List<DataDict> childList { get; set; }
        public string parentNODENAME { get; set; }
    }
}
