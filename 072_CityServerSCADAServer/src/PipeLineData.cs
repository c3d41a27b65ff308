/*
 * Describes a pipeline as plain fields, with its positions kept as one unparsed string.
 */
using System.Web;

namespace CityServer.SCADAServer
{
    public class PipeLineData
    {
        public string ID;
        public string name;
        public string positions;
        public string type;
        public string sensorID;
        public double heightOffset;
    }
}
