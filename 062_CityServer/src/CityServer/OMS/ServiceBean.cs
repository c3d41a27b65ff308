/*
 * Field-only record for a service; state is the one field with an initializer, so a new bean never
 * carries a null state.
 */
namespace CityServer.OMS
{
    public class ServiceBean
    {
        public int id;
        public string site;
        public string name;
        public string path;
        public int port;
        public string part;
        public int pid;
        public string guid;
        public string cmdLine;
        public string state = "未知";
        public string startTime;
        public string stopTime;
        public string remark;
        public string cpu;
        public string memory;
    }
}
