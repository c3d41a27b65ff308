/*
 * Pairs a status string with a count, starting as empty and zero.
 */
namespace MapgisCity_BRITENIX_GL
{
    public class CaseItemState
    {
        public CaseItemState()
        {
            Status = "";
            Num = 0;
        }
        public string Status { get; set; }
        public int Num { get; set; }        
    }
}
