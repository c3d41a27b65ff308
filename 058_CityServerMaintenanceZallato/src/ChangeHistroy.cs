namespace CityServer.Maintenance.Zallato
{
    //阀门更换历史
    public class ChangeHistroy
    {
        /// <summary>
        /// Valve operation history entry. The action and time fields are free text, and nothing
        /// checks them here.
        /// </summary>
        public string valveNo; //阀门编号
        public string position; //阀门位置
        public string type; //阀门类型
        public string action; //操作动作
        public string firm; //所属厂家
        public string time; // 时间  
        public string man;//操作人
    }
}
