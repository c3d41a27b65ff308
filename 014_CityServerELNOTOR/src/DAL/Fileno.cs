/*
 * Holds a file's base64 text, its file name and a third string, all public fields that are set
 * through the three-argument constructor or left null by the empty one.
 */
using Newtonsoft.Json.Linq;
using Robot;
using System.Data.Common;
using System.Web;
using CityServer.ELNOTOR.Model;
using Newtonsoft.Json;
using MapGISCitySvr_Patrol_Standard;
using TelnoDex;
using CityWorkFlow.BLL;

namespace CityServer.ELNOTOR.DAL
{
    public class Fileno
    {
        public string base64;
        public string fileName;
        public string base64ToMd5;
        public Fileno() { }
        public Fileno(string base64, string fileName,string base64ToMd5)
        {
            this.base64 = base64;
            this.fileName = fileName;
            this.base64ToMd5 = base64ToMd5;

        }
    }

}
