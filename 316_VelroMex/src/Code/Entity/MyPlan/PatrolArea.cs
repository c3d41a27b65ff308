/*
 * Data contract for a patrol area with an ID, a name and a range. The constructor sets all three
 * to "", so new instances serialize without nulls.
 */
using System.Runtime.Serialization;

namespace VelroMex.Code.Entity.MyPlan
{
    /// <summary>
    /// 巡查计划对象：包含区域信息
    /// </summary>
    [DataContract]
    public class PatrolArea
    {
        public PatrolArea()
        {
            AreaID = "";
            AreaName = "";
            AreaRange = "";
        }

        [DataMember(Order = 1)]
        public string AreaID { get; set; }
        [DataMember(Order = 2)]
        public string AreaName { get; set; }
        [DataMember(Order = 3)]
        public string AreaRange { get; set; }
    }

}
