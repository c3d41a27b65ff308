using Microsoft.Practices.EnterpriseLibrary.Data;

namespace RalveNia.Utility
{
    /// <summary>
    /// The plan data classes' database (160's PatrolPlanDb, 161's SXLeakPlanDB): the data access block's default
    /// database, which web.config's dataConfiguration section names (the main database).
    /// </summary>
    public class DbOper
    {
        private readonly Database mdb = DatabaseFactory.CreateDatabase();

        public Database MDB
        {
            get { return mdb; }
        }
    }
}
