/*
 * One record lists a material used in maintenance work on a case: its name, its specification and
 * its quantity. Every field is a string that starts empty.
 */
namespace GalroRex
{
    /// <summary>
    /// 维修管理物料信息
    /// </summary>
    public class MaintenanceMaterial
    {
        private string _ID;
        /// <summary>
        /// Links the material to its case, so several material records can share one case ID.
        /// </summary>
        private string _CaseID;
        private string _MaterialName;
        private string _Spec;
        private string _Count;

        public MaintenanceMaterial()
        {
            ID = "";
            CaseID = "";
            MaterialName = "";
            Spec = "";
            // The quantity is text that starts empty rather than "0", so code that sums quantities
            // has to handle an empty string before parsing.
            Count = "";
        }

        /// <summary>
        /// 流程过程ID
        /// </summary>
        public string ID { get => _ID; set => _ID = value; }

        /// <summary>
        /// 业务ID
        /// </summary>
        public string CaseID { get => _CaseID; set => _CaseID = value; }

        /// <summary>
        /// 材料名称
        /// </summary>
        public string MaterialName { get => _MaterialName; set => _MaterialName = value; }

        /// <summary>
        /// 规格
        /// </summary>
        public string Spec { get => _Spec; set => _Spec = value; }

        /// <summary>
        /// 数量
        /// </summary>
        public string Count { get => _Count; set => _Count = value; }
    }
}
