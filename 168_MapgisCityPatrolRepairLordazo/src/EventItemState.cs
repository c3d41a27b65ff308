/*
 * Pairs a status label with a count. The parameterless constructor gives an empty status and zero;
 * the other constructor sets both values.
 */
namespace MapgisCity_PatrolRepair_Lordazo
{
    public class EventItemState
    {
        public EventItemState()
        {
            this.Status = "";
            this.Num = 0;
        }
        public EventItemState(string state,int num)
        {
            this.Status = state;
            this.Num = num;
        }
        public string Status { get; set;}
        public int Num { get; set; }
    }
}
