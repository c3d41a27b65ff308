/*
 * Holds one material line of a bill as strings and has no behaviour. The constructor empties the
 * first twelve properties; the eight from BillType to ReturnCount are left null until assigned.
 */
namespace ValsaTix
{
    public class MaterialInstrument
    {
        public MaterialInstrument()
        {
            BillCode = "";		
            EasCode = "";		
            ProjectName = "";		
            ProjectIntruduce = "";		
            BillCreateTime = "";		
            UseDept = "";		
            Amount = "";		
            BatchTimes = "";		
            MaterialCode = "";		
            MaterialName = "";		
            Spec = "";		
            Unit = "";	
        }
        public string BillCode { get; set; }		
        public string EasCode { get; set; }		
        public string ProjectName { get; set; }		
        public string ProjectIntruduce { get; set; }		
        public string BillCreateTime { get; set; }		
        public string UseDept { get; set; }		
        public string Amount { get; set; }		
        public string BatchTimes { get; set; }		
        public string MaterialName { get; set; }		
        public string MaterialCode { get; set; }		
        public string Spec { get; set; }		
        public string Unit { get; set; }
        /// <summary>
        /// From here on there is no constructor default, so readers must handle null for these
        /// fields, while the earlier ones default to empty.
        /// </summary>
        public string BillType { get; set; }
        public string LogisticName { get; set; }
        public string CountUnit { get; set; }
        public string BillSpec { get; set; }
        /// <summary>
        /// Counts are text, so comparing them as strings orders by characters; for example, "9"
        /// sorts after "10". Parse them before any numeric comparison.
        /// </summary>
        public string ApplyCount { get; set; }
        public string ReceiveCount { get; set; }
        public string LeftCount { get; set; }
        public string ReturnCount { get; set; }
    }
}
