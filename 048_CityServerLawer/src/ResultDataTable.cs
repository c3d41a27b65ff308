/*
 * Paged string result; CurrentPage and Total both default to zero.
 */
namespace CityServer.Lawer
{
    public class ResultDataTable : ResultData<string>
    {
        public int CurrentPage;
        public int Total; //总数据量
    }
}
