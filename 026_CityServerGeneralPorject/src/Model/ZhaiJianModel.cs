/*
 * Holds an event record with up to three image slots, and a reply envelope whose data carries only
 * a userId alongside success, msg and code.
 */
namespace CityServer.GeneralPorject.Model
{
    public class ZaiJianEventInfo
    {
        public string time;
        public string man;
        public string address;
        public string position;
        public int cishu;
        public string finshTime;
        public string remark;
        public string yj;
        public string img;
        public string img1;
        public string img2;
    }

    public class ResModal { 
        public bool success;
        public string msg;
        public DataModal data;
        public int code;
    }

    public class DataModal
    {
        public string userId;
    }
    
}
