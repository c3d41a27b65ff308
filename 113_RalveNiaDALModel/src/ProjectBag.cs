/*
 * Models plan items and their materials. ProjectBagBaseInfo extends the seven plan fields of
 * ProjectBagInfo with a handle, OID, project number and name, and an ISEDIT flag.
 * ProjectBagMaterial links an item to a material with a use flag and a supplier.
 * ProjectBagLibMaterial joins that link with the material's own spec, price, type and remark.
 */
namespace RalveNia.DAL.Model
{
    /// <summary>
    /// 计划基础信息
    /// </summary>
    public class ProjectBagBaseInfo
    {
        public int ID { get; set; }
        public string ITEMNAME { get; set; }
        public string SUBPROJECT { get; set; }
        public string ITEMDETAIL { get; set; }
        public string APPROVALNUM { get; set; }
        public float PROJECTBUDGET { get; set; }
        public string ITEMTYPE { get; set; }
        public string HANDLE { get; set; }

        public int OID { get; set; }
        public string PROJECTNUM { get; set; }
        public string PROJECTNAME { get; set; }
        public int ISEDIT { get; set; }
    }

    /// <summary>
    /// 计划基础信息，没有外键以及是否修改
    /// </summary>
    public class ProjectBagInfo
    {
        public int ID { get; set; }
        public string ITEMNAME { get; set; }
        public string SUBPROJECT { get; set; }
        public string ITEMDETAIL { get; set; }
        public string APPROVALNUM { get; set; }
        public float PROJECTBUDGET { get; set; }
        public string ITEMTYPE { get; set; }
    }

    /// <summary>
    /// 计划中的材料
    /// </summary>
    public class ProjectBagMaterial
    {
        public int ID { get; set; }
        public int ITEMID { get; set; }
        public int MATERIALID { get; set; }
        /// <summary>
        /// ISUSED is stored as an int, not a bool, so callers compare it numerically.
        /// </summary>
        public int ISUSED { get; set; }
        public string SUPPLIER { get; set; }
    }

    public class ProjectBagLibMaterial
    {
        public int PID { get; set; }//项目计划Id
        public int ITEMID { get; set; }
        public int MATERIALID { get; set; }
        public int ISUSED { get; set; }
        public string SUPPLIER { get; set; }
        public string SPEC { get; set; }
        /// <summary>
        /// PRICE is a string here, unlike the float Price on MaterialItem, so it must be parsed
        /// before use in arithmetic.
        /// </summary>
        public string PRICE { get; set; }

        /// <summary>
        /// MATERID sits with the material's own fields, apart from the link's MATERIALID above.
        /// </summary>
        public int MATERID { get; set; }
        public string MATERIALTYPE { get; set; }
        public string MATERIALSUBTYPE { get; set; }
        public string REMARK { get; set; }

    }
        
}
