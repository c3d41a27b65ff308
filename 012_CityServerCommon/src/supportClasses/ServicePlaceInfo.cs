/*
 * Holds one place record: an integer ID, with name, state and geometry kept as strings, and no
 * constructor or behaviour.
 */
using System.IO.Ports;
using System.ServiceModel;
using System.Data.OleDb;
using CityWorkFlow;
using System.Data.SqlClient;
using CityServer.DataTypes;
using System.Web;
using CityServer.CommonDbMethods;
using CityServer.WeatherService;
using System.ServiceModel.Channels;
using System.Data.OracleClient;
using CityServer.Lawer;
using MELNEREX.ManualSms;

namespace CityServer.Common.supportClasses
{
    public class ServicePlaceInfo
    {
        public int ID;
        public string Name;
        public string State;
        public string Geometry;
    }
}
