/*
 * Carries one audit record in a plain property bag. It has an OUT-prefixed block, an
 * INNER-prefixed block and shared audit fields, with dates as strings and money as float.
 */
namespace RalveNia.DAL.Model
{
    public class ProjectComptrollerBaseInfo
    {
        public int ID { get; set; }
        /// <summary>
        /// ITEMID and CONTRACTID are ints here but strings in ProjectComptrollerParameter, so
        /// matching the two needs a conversion.
        /// </summary>
        public int ITEMID { get; set; }
        public string OUTRECEIVEDDATADATE { get; set; }
        public string OUTAPPROVALDATE { get; set; }
        /// <summary>
        /// A float keeps about seven significant digits, so 12345678.9 reads back as 12345679.
        /// </summary>
        public float OUTAPPROVALMONEY { get; set; }
        public string OUTAUDISTAGE { get; set; }
        public string AUDITUNIT { get; set; }
        public float AUDIMONEY { get; set; }
        public string AUDITIME { get; set; }
        public string OUTREMARK { get; set; }
        public string INNERRECEIVEDDATADATE { get; set; }
        public float APPROVALMONEYBYCONSTRUCTION { get; set; }
        public string INNERAUDISTAGE { get; set; }
        public float APPROVALMONEY { get; set; }
        public string APPROVALTIME { get; set; }
        public string INNERREMARK { get; set; }
        public int CONTRACTID { get; set; }
        public string ISHAVEOUTAUDI { get; set; }
        public string ISHAVEINNERAUDI { get; set; }
        public string AUDITTYPE { get; set; }
        public string AUDITMAN { get; set; }
        public string AUDITOPERATOR { get; set; }
    }
}
