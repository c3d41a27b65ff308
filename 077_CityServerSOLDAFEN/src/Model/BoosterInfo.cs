namespace CityServer.SOLDAFEN.Model
{
    public class BoosterInfo
    {

        public int ID;
        public string 事件编号;
        public string 事件状态;
        public string 事件名称;
        public string 上报站点;
        public string 处理站点;
        public string 上报人名称;
        public string 上报人部门;
        public string 录入时间;
        public string 现场图片;
        public string 现场录音;
        public string 坐标位置;
        public string 泵站名称;
        public string 故障内容;
        public string 所属区域;
        public BoosterInfo()
        {
            ID = 0;
            事件编号 = "";
            事件状态 = "";
            事件名称 = "";
            上报站点 = "";
            处理站点 = "";
            上报人名称 = "";
            上报人部门 = "";
            录入时间 = "";
            现场图片 = "";
            现场录音 = "";
            坐标位置 = "";
            泵站名称 = "";
            故障内容 = "";
            所属区域 = "";
        }
    }
}
