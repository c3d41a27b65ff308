/*
 * Holds an area's planned and finished counts. A new instance has an empty area and both counts at
 * zero.
 */
namespace MapgisCity_PatrolRepair_Lordazo
{
    public class GSHMeterReading
    {
        public GSHMeterReading()
        {
            area = "";
            PlanNum = 0;
            FinishNum = 0;
        }
        public string area { get; set; }
        public int PlanNum { get; set; }
        public int FinishNum { get; set; }
    }
}
