/*
 * One area's MNF reading for a date, with its warning and alarm values and an integer pj.
 */
namespace CityServer.DMA.SupportClasses
{
    public class NewLeakageRecord
    {
        public string id;
        public string areaName;
        public string date;
        public double mnf;
        public double warnValue;
        public double alarmValue;
        public int pj;
    }
}
