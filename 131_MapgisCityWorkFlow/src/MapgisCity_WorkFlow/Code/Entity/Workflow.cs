/*
 * Two plain data holders: MenuInfoReturns pairs a menu id and flow name with a count, and
 * WFCaseInfo carries a case's user, number, option, direction and next-step details. Both
 * constructors replace null defaults with empty strings so instances can be read without null
 * checks.
 */
using System.Security.Principal;

namespace MapgisCity_WorkFlow.Code.Entity
{
    public class MenuInfoReturns
     {
        
         public MenuInfoReturns()
         {
             this.MenuId = "";
             this.flowName = "";
             // Count is a string starting at "0" rather than empty, so a consumer needing a number
             // must parse it.
             this.Count = "0";
         }
         public string MenuId {get;set;}
         public string flowName { get; set; }
         public string Count { get; set; }
     }

    public class WFCaseInfo
    {

        public WFCaseInfo()
        {
            this.ID0 = "";
            this.userID = "";
            this.caseNO = "";
            this.option = "";
            // Direction starts at 1, not 0, matching the CaseInfo constructor.
            this.direction = 1;
            this.caseName = "";
            this.nextActiveID = "";
            this.nextMenCode = "";
            this.flowName = "";
            this.nextNodeName = "";
        }
        public string ID0 { get; set; }
        public string userID { get; set; }
        public string caseNO { get; set; }
        public string option { get; set; }
        public int direction { get; set; }
        public string caseName { get; set; }
        public string nextActiveID { get; set; }

        public string nextMenCode { get; set; }

        public string flowName { get; set; }
        /// <summary>
        /// 下一环节名称
        /// </summary>
        public string nextNodeName { get; set; }
    }
}
