/*
 * One report row whose fields, including status flags, photo, coordinates, feedback distance and
 * remarks, are all strings.
 */
namespace CityServer.DMA2.Model
{
    public class PartolRecord
    {
        public string FieldValue;
        public string isIntact;
        public string state;
        public string photoStr;
        public string coordinate;

        public string reportTime;
        public string feedCoord;
        public string feedDistance;
        public string remarks;
    }
}
