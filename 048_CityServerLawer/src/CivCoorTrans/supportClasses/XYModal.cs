/*
 * A plane coordinate pair with lowercase fields, both defaulting to zero.
 */
namespace CityServer.Lawer.CivCoorTrans.supportClasses
{
    public class XYModal
    {
        public double x = 0;
        public double y = 0;
    }
}
