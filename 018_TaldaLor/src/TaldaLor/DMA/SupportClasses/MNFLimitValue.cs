/*
 * An area id with its warning and alarm threshold values.
 */
namespace CityServer.DMA.SupportClasses
{
    public class MNFLimitValue
    {
        public string id;
        public double warnValue;
        public double alarmValue;
    }
}
