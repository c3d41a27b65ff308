/*
 * JSON body for the hotline submit call; tmpKey starts with a fixed template value and the other
 * fields come from one event row.
 */
namespace CityServer.CalriTra.Model
{
    public class SendDataModal
    {
        public string tmpKey = "zc_gis_submit";
        public string exterId;
        public string area;
        public string phone;
        public string name;
        public string address;
        public string repType;
        public string repContent;
        public string on;
        public string remark;
    }
}
