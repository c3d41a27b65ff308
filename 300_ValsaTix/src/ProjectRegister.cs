/*
 * Records the registration and qualification outcome for one CaseNO. Each outcome is a string flag
 * paired with a file reference, plus a remark and the operator's name, int ID and time.
 */
namespace ValsaTix
{
    public class ProjectRegister
    {
        public int ID { get; set; }
        public string CaseNO { get; set; }
        public int ProjectID { get; set; }
        public string IsRegistered { get; set; }
        public string RegisterFile { get; set; }
        public string IsQualified { get; set; }
        public string QualifiedFile { get; set; }
        public string Mark { get; set; }
        public string OperateMan { get; set; }
        public int OperateManID { get; set; }
        public string OperateTime { get; set; }
    }
}
