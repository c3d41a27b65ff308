/*
 * Data contract for a patrol route whose three members are written in Order 1 to 3.
 */
using System.Runtime.Serialization;

namespace CitySvr_Biz_BRARILIN.Entity
{
    /// <summary>
    /// 线路巡检路线对象类
    /// </summary>
    [DataContract]
    public class PatrolPath
    {
        public PatrolPath()
        {
            // These empty defaults hold only for instances built in code, not for deserialized
            // ones.
            this.PathID = "";
            this.PathName = "";
            this.PathRange = "";
        }
        [DataMember(Order = 1)]
        public string PathID { get; set; }
        [DataMember(Order = 2)]
        public string PathName { get; set; }
        [DataMember(Order = 3)]
        public string PathRange { get; set; }
    }
}
