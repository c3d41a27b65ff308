namespace CityServer.CaseCenter
{
    /// <summary>
    /// 事件配置
    /// </summary>
    public class CaseEventConfig
    {
        public string bizCode;//业务编码
        public string bizType;//业务类型
        public string eventName;//事件名称
        public string eventTable;//事件表
        public string fieldset;//字段集，不能为*，防止数据量太大
        public string summaryFields;//需要汇总的字段
        public string eventLimit;//过滤条件
        public string showFields;//显示的字段
        public string editFields;//可修改的字段
        public int isSend;//是否可发起工单
        public int isReport;//是否可上报工单
        public int isEdit;//是否可编辑该事件对应的记录
        /// <summary>
        /// 实例化
        /// </summary>
        public CaseEventConfig()
        {
            // Every field starts as an empty string or zero, so an unset config never yields null
            // text when read.
            this.bizCode = "";//业务编码
            this.bizType = "";//业务类型
            this.eventName = "";//事件名称
            // An empty field set here is allowed by the constructor; the rule against "*" is not
            // checked anywhere in this class.
            this.fieldset = "";//字段集，不能为*，防止数据量太大
            this.summaryFields = "";//需要汇总的字段
            this.eventTable = "";//事件表
            this.eventLimit = "";//过滤条件
            this.showFields = "";//显示的字段
            this.editFields = "";//可修改的字段
            this.isSend = 0;//是否可发起工单
            this.isReport = 0;//是否可上报工单
            this.isEdit = 0;//是否可编辑该事件对应的记录
        }
    }

}
