using System.Collections.Generic;
using System.Data;

namespace SyraTix.Entity
{
    /// <summary>
    /// A flow that a user may start from the mobile client (GetUserCanCreateCaseFlow): its id and
    /// name and the descriptions (event types) that go with it, one per row of FLOWID, FLOWNAME,
    /// DESCRIPTION.
    /// </summary>
    public class FlowTypeModel
    {
        public FlowTypeModel()
        {
            Descriptions = new List<string>();
        }

        public FlowTypeModel(DataRow row) : this()
        {
            FlowID = row["FLOWID"].ToString();
            FlowName = row["FLOWNAME"].ToString();
            Descriptions.Add(row["DESCRIPTION"] as string);
        }

        public string FlowID { get; set; }
        public string FlowName { get; set; }
        public List<string> Descriptions { get; set; }
    }
}
