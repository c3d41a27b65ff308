/*
 * Plain data holders for stage statistics replies: an error text with one length, a reply pairing
 * stage totals with an error text, and a count-with-length pair.
 */
namespace CityServer.FenlaVo.Model
{
    public class StageQuantity
    {
        public string errMsg = "";
        public double len = 0;
    }


    public class StageQuantityResModal
    {
        /// <summary>
        /// Starts null, so readers must check it before use.
        /// </summary>
        public StageQuantityModal data = null;
        public string errMsg = "";
    }


    /// <summary>
    /// 总数，
    /// </summary>
    public class CountAndLenModal
    {
        /// <summary>
        /// 个数
        /// </summary>
        public int count = 0;
        /// <summary>
        /// 长度
        /// </summary>
        public double len = 0;
    }
}
