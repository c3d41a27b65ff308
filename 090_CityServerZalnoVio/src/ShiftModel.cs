/*
 * Plain record of a shift group: a numeric id and its name.
 */
namespace CityServer.ZalnoVio
{
    public class ShiftModel
    {
        /// <summary>
        /// 班组Id
        /// </summary>
        public long id;
        /// <summary>
        /// 班组名
        /// </summary>
        public string name;
    }
}
