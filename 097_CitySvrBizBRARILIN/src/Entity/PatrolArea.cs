/*
 * Data contract for a patrol area whose three members are written in Order 1 to 3.
 */
using System.Runtime.Serialization;

namespace CitySvr_Biz_BRARILIN.Entity
{
    /// <summary>
    /// 区域巡检区域对象类
    /// </summary>
    [DataContract]
    public class PatrolArea
    {
        public PatrolArea()
        {
            // These empty defaults hold only for objects built in code, because
            // DataContractSerializer does not run constructors when it deserializes.
            this.AreaID = "";
            this.AreaName = "";
            this.AreaRange = "";
        }
        [DataMember(Order = 1)]
        public string AreaID { get; set; }
        [DataMember(Order = 2)]
        public string AreaName { get; set; }
        [DataMember(Order = 3)]
        public string AreaRange { get; set; }
    }
}
