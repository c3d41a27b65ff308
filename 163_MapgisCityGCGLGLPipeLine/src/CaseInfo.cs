/*
 * Carries the state of one workflow step for a case: the acting user, the current and next
 * activity, an opinion and a direction value. The constructor sets strings to empty and ints to 0,
 * except direction, which starts at 1.
 */
namespace MapgisCity_GCGL_GL_PipeLine
{
    public class CaseInfo
    {
        public CaseInfo()
        {
            userID = "";
            userTrueName = "";
            stepID = 0;

            CaseNO = "";
            flowID = 0;
            activeID = 0;
            activeName = "";
            nextActiveID = "";
            nextActiveName = "";
            undertakeman = "";
            opinion = "";
            direction = 1;
            caseName = "";
            projectID = "";
            IsOver = 0;
        }
        public string projectID { get; set; }
        public string userID { get; set; }
        public string userTrueName { get; set; }
        public int stepID { get; set; }
        public string CaseNO { get; set; }
        public int flowID { get; set; }
        public int activeID { get; set; }
        public string activeName { get; set; }
        /// <summary>
        /// nextActiveID is a string while activeID is an int, so moving the next value into the
        /// current one needs a parse.
        /// </summary>
        public string nextActiveID { get; set; }
        public string nextActiveName { get; set; }
        public string undertakeman { get; set; }

        public string opinion { get; set; }
        public int direction { get; set; }
        public string caseName { get; set; }
        public int IsOver { get; set; }
    }
}
