/*
 * Holds one patrol task row: person, place, type, device count, cycle, time and plan name.
 * department and qingkuang default to empty strings, so they are never null unless set to null.
 */
namespace CityServer.SelveLia.Device.Model
{
    public  class PatrolTaskModal
    {
        public string patrolMan { get; set; }
        public string address { get; set; }
        public string type{ get; set; }

        public int equipNum { get; set; }
        public string zhouqi { get; set; }
        public string patrolTime { get; set; }
        public string department { get; set; } = "";
        public string qingkuang { get; set; } = "";

        public string planName { get; set; }
    }
}
