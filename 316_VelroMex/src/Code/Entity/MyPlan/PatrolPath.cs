/*
 * Data contract for a patrol path with an ID, a name and a range. All three start as "", so a
 * fresh instance never serializes nulls.
 */
using System.Runtime.Serialization;

namespace VelroMex.Code.Entity.MyPlan
{
	/// <summary>
    /// 巡查计划对象：包含巡查路径信息
    /// </summary>
    [DataContract]
    public class PatrolPath
    {
        public PatrolPath()
        {
            PathID = "";
            PathName = "";
            PathRange = "";
        }

        [DataMember(Order = 1)]
        public string PathID { get; set; }
        [DataMember(Order = 2)]
        public string PathName { get; set; }
        [DataMember(Order = 3)]
        public string PathRange { get; set; }
    }

}
