/*
 * Carries a named entry with an integer identifier and a description as a plain mutable object
 * whose three properties read and write private fields directly, without validation.
 */
namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model
{
    /// <summary>
    /// 为连接到事件交换平台定义的项目实体（线路循检、案件处置）
    /// </summary>
    public class FlowNameCode
    {
        private string flowName;
        /// <summary>
        /// FlowID defaults to 0 and the two strings default to null until assigned; nothing here
        /// keeps FlowID unique or ties it to FlowName.
        /// </summary>
        private int flowID;
        private string description;

        /// <summary>
        /// 名称
        /// </summary>
        public string FlowName
        {
            get
            {
                return flowName;
            }
            set
            {
                flowName = value;
            }
        }

        /// <summary>
        /// 标志码ID
        /// </summary>
        public int FlowID
        {
            get
            {
                return flowID;
            }
            set
            {
                flowID = value;
            }
        }
        /// <summary>
        /// 描述
        /// </summary>
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }
    }
}
