/*
 * Holds one material record for a project as a plain property bag: an int ID plus text fields for
 * project, material, pricing, supervision, printing and plan details. The empty constructor
 * assigns nothing, so every string property starts as null and ID as 0 until a caller sets them.
 */
namespace MapgisCity_GCGL_GL_PipeLine
{
    public class AppliedMaterial
    {
        public int ID { get; set; }
        public string PROJECTNAME { get; set; }
        public string PROJECTNO { get; set; }
        public string PROJECTID { get; set; }
        public string MATERIALCODE { get; set; }
        public string MARK { get; set; }
        public string TYPE { get; set; }
        public string MATERIALNAME { get; set; }
        public string SPEC { get; set; }
        /// <summary>
        /// COUNT and PRICE are strings, so any arithmetic on them needs parsing by the caller. A
        /// null or non-numeric value has to be handled there.
        /// </summary>
        public string COUNT { get; set; }
        public string PRICE { get; set; }
        public string MAKER { get; set; }
        public string MODIFYMAN { get; set; }
        public string MODIFYMANID { get; set; }
        public string MODIFYTIME { get; set; }
        public string SUREPRICETIME { get; set; }
        public string UNIT { get; set; }
        public string EXIST { get; set; }
        public string TYPEID { get; set; }
        public string Supervisor { get; set; }
        public string SupervisorID { get; set; }
        public string SuperviseTime { get; set; }
        public string isPrint { get; set; }
        public string PrintTime { get; set; }
        public string Status { get; set; }
        public string PayCompany { get; set; }
        public string UseCompany { get; set; }
        public string ApplyCompany { get; set; }
        public string MaterialTypeName { get; set; }

        public string bidName { get; set; }
        public string bidId { get; set; }
        public string planName { get; set; }
        public string planUseDate { get; set; }
        public string planEndDate { get; set; }
        public string remark { get; set; }
        public AppliedMaterial()
        {

        }
    }

}
