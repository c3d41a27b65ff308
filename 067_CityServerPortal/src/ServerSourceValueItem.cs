/*
 * Single point with a string PT and a double PV, starting at "" and 0.
 */
namespace CityServer.Portal
{
    public class ServerSourceValueItem
    {
        public ServerSourceValueItem() 
        {
            PT = "";
            PV = 0.0;
        }
        public string PT { get; set; }
        public double PV { get; set; }

    }
}
