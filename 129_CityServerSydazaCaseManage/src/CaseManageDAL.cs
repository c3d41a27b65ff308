/*
 * Holds the patrol database connection string and database type, both read from
 * ConnectionStringManager once per instance.
 */
namespace CityServer.Sydaza.CaseManage
{
    
    public class CaseManageDAL
    {

        private string ConnectionString = CityServer.Lawer.ConnectionStringManager.PatrolConnectionString;
        private string dbType = CityServer.Lawer.ConnectionStringManager.PatrolDbType;
       
    }
}
