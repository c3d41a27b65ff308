/*
 * Holds one task entry with an integer id and a table name.
 */
namespace CityServer.ELNOTOR.Model
{
    public class TempTask
    {
        public int id;
        public string tableName;
    }
}
