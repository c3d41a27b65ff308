using TelnoDex;

namespace CityServer.TELRALIA.Model
{
    /// <summary>
    /// 主老案件实例
    /// </summary>
    public class CaseItemZL : CaseItem
    {
        /// <summary>
        /// 所属业务
        /// </summary>
        public string belongBesiness;
    }
}
