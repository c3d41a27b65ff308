/*
 * Declares plain data shapes: a success flag with a message and bill number, a name/code pair, and
 * a success flag with a message whose data list is a single string.
 */
using CityServer.ELNOTOR.Model;
using MapGISCitySvr_Patrol_Standard;
using Newtonsoft.Json;
using Robot;
using System.Web;
using TelnoDex;


namespace CityServer.ELNOTOR.DAL
{
    public class YyResModal
    {
        public bool success;
        public string msg;
        public string billno;

    }
    public class YyDataDictModal
    {
        public string name;
        public string code;
    }

    public class YyDataModalStr
    {
        public bool success;
        public string msg;
        public string dataList;
    }

}
