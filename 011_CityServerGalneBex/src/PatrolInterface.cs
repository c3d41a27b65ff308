/*
 * Declares PatrolInterface as a subclass of CaseManagerInjection with no members of its own, so it
 * only inherits.
 */
using CityServer.DataTypes;
using CityServer.DMA;
using CityServer.Lawer;
using CityServer.LogManager;
using Newtonsoft.Json;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using TelnoDex;

namespace CityServer.GalneBex
{
    public class PatrolInterface:CaseManagerInjection
    {

    }
}
