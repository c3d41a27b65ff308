/*
 * Gathers a project's early-stage record in one plain property bag. It holds approval, design and
 * cost data, a run of stems that each pair a string with a float amount, four tag slots and the
 * shared workflow fields. The only logic is the constructor, which sets noHandover.
 */
namespace RalveNia.DAL.Model
{
    public class ProjectEarlyInfo
    {
        /// <summary>
        /// A bool already defaults to false, so this assignment only makes the starting value
        /// explicit.
        /// </summary>
        public ProjectEarlyInfo()
        {
            noHandover = false;
        }

        public int id { get; set; }
        public string projectNum { get; set; }
        public string attachMent { get; set; }

        public string approvalNum { get; set; }
        public string approvalName { get; set; }

        public string designUnit { get; set; }
        public float designCost { get; set; }

        public string costNum { get; set; }
        public string costName { get; set; }
        public float acceptCost { get; set; }
        public string acceptDate { get; set; }

        public string contentExtra { get; set; }

        /// <summary>
        /// From here the members follow one naming pattern: a string stem, sometimes a date with
        /// the suffix rq, and a float with the suffix je. For example: ghxkz, ghxkzrq, ghxkzje.
        /// </summary>
        public string ghxkz { get; set; }
        public string ghxkzrq { get; set; }
        public float ghxkzje { get; set; }

        public string kwxkz { get; set; }
        public string kwxkzrq { get; set; }
        public float kwxkzje { get; set; }

        public string sgxkz { get; set; }
        public string sgxkzrq { get; set; }
        public float sgxkzje { get; set; }

        public string aqjd { get; set; }
        public float aqjdje { get; set; }

        public string zljd { get; set; }
        public float zljdje { get; set; }

        public string zlxkz { get; set; }
        public float zlxkzje { get; set; }

        public string hdxkz { get; set; }
        public float hdxkzje { get; set; }

        public string hdxkz1 { get; set; }
        public float hdxkz1je { get; set; }

        public string lzxkz { get; set; }
        public float lzxkzje { get; set; }

        public string jjzxgl { get; set; }
        public float jjzxglje { get; set; }

        public string hsxkz { get; set; }
        public float hsxkzje { get; set; }

        public string xzstz { get; set; }
        public float xzstzje { get; set; }

        /// <summary>
        /// Each tag slot holds a field name and a value as strings, plus a float amount. tag4 has
        /// no amount member.
        /// </summary>
        public string tag1Field { get; set; }
        public string tag1Value { get; set; }
        public float tag1je { get; set; }

        public string tag2Field { get; set; }
        public string tag2Value { get; set; }
        public float tag2je { get; set; }

        public string tag3Field { get; set; }
        public string tag3Value { get; set; }
        public float tag3je { get; set; }

        public string tag4Field { get; set; }
        public string tag4Value { get; set; }


        public string ghfx { get; set; }
        public float ghfxje { get; set; }

        public string jgfx { get; set; }
        public float jgfxje { get; set; }

        public string dlpcf { get; set; }
        public float dlpcfje { get; set; }

        public string lhqyf { get; set; }
        public float lhqyfje { get; set; }
        /// <summary>
        /// These four members repeat, with the same names, in ProjectConsInfo and the acceptance
        /// classes.
        /// </summary>
        public string underTakeMans { get; set; }
        public string operaMsg { get; set; }
        public string currentTache { get; set; }
        public string caseNum { get; set; }
        public bool noHandover { get; set; }
    }
}
