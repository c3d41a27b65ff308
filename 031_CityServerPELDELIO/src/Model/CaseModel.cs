/*
 * Extends CaseItem with event content, location, handling staff and consumables.
 */
using TelnoDex;

namespace CityServer.PELDELIO.Model
{
    /// <summary>
    /// 工单模型
    /// </summary>
    public class CaseModel : CaseItem
    {
        public string eventProblem;
        public string eventPosition;
        public string Repairman;
        public string Consumables;
    }
}
