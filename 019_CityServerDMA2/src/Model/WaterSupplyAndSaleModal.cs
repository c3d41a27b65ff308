/*
 * Monthly pair of sales and supply volumes keyed by a month string.
 */
namespace CityServer.DMA2.Model
{
    public class WaterSupplyAndSaleModal
    {
        public string month;
        public double salesVolume;
        public double supplyVolume;
    }
}
