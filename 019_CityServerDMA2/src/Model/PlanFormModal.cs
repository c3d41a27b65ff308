/*
 * One plan form row: a name, three child labels, an area state and a sensor.
 */
namespace CityServer.DMA2.Model
{
    public class PlanFormModal
    {
        public string name;
        public string children1;
        public string children2;
        public string children3;
        public string areaState;
        public string sensor;
    }
}
