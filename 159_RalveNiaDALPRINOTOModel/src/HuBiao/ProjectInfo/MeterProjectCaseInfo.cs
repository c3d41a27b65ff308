/*
 * Carries one meter project's case record as plain settable properties: its identifying numbers,
 * workflow step position, opinion and timing, customer and deposit details, contract, geometry and
 * overdue fields, with no logic of its own.
 */
namespace RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo
{
    public class MeterProjectCaseInfo
    {
        /// <summary>
        /// The constructor sets nothing, so every string property starts as null rather than the
        /// empty string, and IsOver starts at 0.
        /// </summary>
        public MeterProjectCaseInfo() { }



        public string ProjectID { get; set; }

        public string CaseNO { get; set; }

        public string ApplyNO { get; set; }

        public string AcceptNO { get; set; }

        public string ProjectName { get; set; }

        public string ProjectState { get; set; }

        /// <summary>
        /// StepID, LastStepID and NextStepID are held as text, so a caller comparing or ordering
        /// steps must parse them first.
        /// </summary>
        public string StepID { get; set; }

        public string LastStepID { get; set; }

        public string NextStepID { get; set; }

        public string CaseName { get; set; }

        public string FlowName { get; set; }

        public string ActiveName { get; set; }

        public string Opinion { get; set; }

        public string AcceptTime { get; set; }

        public string FinishTime { get; set; }

        public string UserName { get; set; }

        public string UserID { get; set; }

        /// <summary>
        /// IsOver is the only numeric property here, while Direction is held as text.
        /// </summary>
        public int IsOver { get; set; }

        public string Direction { get; set; }

        public string CustomerName { get; set; }

        public string ProjectAddr { get; set; }

        public string ContactMen { get; set; }

        public string ContactPhone { get; set; }

        public string DepoistMen { get; set; }

        public string DepoistOpinion { get; set; }

        public string DepoistTime { get; set; }

        public string ContractNO { get; set; }

        public string ContractType { get; set; }

        public string Geometry { get; set; }

        public string MeterCount { get; set; }

        public string IsOutTime { get; set; }

        public string OutTimeInfo { get; set; }
    }
}
