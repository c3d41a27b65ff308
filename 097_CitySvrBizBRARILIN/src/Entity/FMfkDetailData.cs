using Robot;
using CityServer.Lawer;

namespace CitySvr_Biz_BRARILIN.Entity
{
    ///发包阀门详情
    public class FMfkDetailData
    {
        /// <summary>
        /// One valve's feedback record. It is linked to its FMEventEntity through fmEventID.
        /// </summary>
        public string id;//ID
        public string fmEventID;//发包事件ID
        public string wtlx;//委托类型
        public string wtms;//委托描述
        public string kgczry;//开关操作人员
        public string xcfzr;//现场负责人
        public string ckcadorgis;//查看CAD或GIS
        public string sxdxckcfm;//是新的需查看残阀门吗
        public string fmmc;//阀门名称
        public string fmbh;//阀门编号
        public string fmwz;//阀门位置
        public string fmkj;//阀门口径
        public string fmyl;//阀门压力
        public string fmqk;//关闭前阀门情况
        public string fmkgqk;//阀门开关情况
        /// <summary>
        /// Shutdown and reopening times are kept as text, so they cannot be compared as dates
        /// without parsing.
        /// </summary>
        public string gbsj;//关闭时间
        public string sftzddgb;//是否通知冻堵关闭
        public string kqsj;//开启时间
        public string sftzddkq;//是否通知冻堵开启
    }
    ///发包结果集
    public class FMfkDetailResult : ResultWithoutData
    {
        public FMfkDetailData fkDetail;
            
        /// <summary>
        /// 发包反馈详情类
        /// </summary>
        public FMfkDetailResult()
        {
            // Created in the constructor so that fkDetail is never null after construction.
            fkDetail = new FMfkDetailData();
        }
    }
}
