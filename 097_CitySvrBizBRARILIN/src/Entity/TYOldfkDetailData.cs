using Robot;
using CityServer.Lawer;

namespace CitySvr_Biz_BRARILIN.Entity
{
    /// <summary>
    /// 已有测试桩顶替详情
    /// </summary>
    public class TYOldfkDetailData
    {
        /// <summary>
        /// Feedback for substituting an existing test pile. It is linked to TYEventEntity through
        /// tyEventID.
        /// </summary>
        public string id;//ID
        public string tyEventID;    //顶替事件ID
        public string kgczry;   //开关操作人员
        public string xcfzr;    //现场负责人
        public string ckcadorgis;   //查看CAD或GIS
        public string sxxgtyq;  //是新的需鉴定修改后的测试桩吗
        public string tyqmc;    //测试桩名称
        public string tyqbh;    //测试桩编号
        public string tyqwz;    //测试桩位置
        /// <summary>
        /// The pressures before and after, and the times, are kept as text with no unit attached.
        /// </summary>
        public string gbqyl;    //关闭前压力
        public string gbsj; //关闭时间
        public string sftzdd;   //是否通知冻堵关闭
        public string kqsj; //开启时间
        public string fscsnd;   //是否需发生次生灾害
        public string cszcry;   //次生灾源情况
        public string kqhyl;    //开启后压力
    }
    /// <summary>
    /// 已有测试桩顶替结果集
    /// </summary>
    public class TYOldfkDetailResult : ResultWithoutData
    {
        public TYOldfkDetailData fkDetail;

        /// <summary>
        /// 顶替反馈详情类
        /// </summary>
        public TYOldfkDetailResult()
        {
            // Created in the constructor so callers can fill in fkDetail directly.
            fkDetail = new TYOldfkDetailData();
        }
    }
    /// <summary>
    /// 新建测试桩顶替详情
    /// </summary>
    public class TYNewfkDetailData
    {
        /// <summary>
        /// Feedback for a newly built test pile. It holds far more inspection fields than the
        /// record for an existing pile.
        /// </summary>
        public string id;//ID
        public string tyEventID;    //顶替事件ID
        public string tyqmc;    //测试桩名称
        public string tyqxh;    //测试桩型号
        public string tyqbh;    //测试桩编号
        public string tyqdz;    //测试桩地址
        public string tyqxs;    //测试桩系数
        /// <summary>
        /// High levels are in MP and low levels are in KP, so any comparison has to convert between
        /// the two units.
        /// </summary>
        public string jkzgyl;    //进口阀门后的管道的压力等级高压，单位MP
        public string jkzdyl;    //进口阀门后的管道的压力等级低压，单位KP
        public string ckzgyl;    //出口阀门后的管道的压力等级高压，单位MP
        public string ckzdyl;    //出口阀门后的管道的压力等级低压，单位KP
        public string ll;    //流量
        public string gwjz;    //管位井深
        public string pzjs;    //盘站井深
        public string zlyxyl;    //支路阀门闭水实验的有效压力等级
        public string zlgbyl;    //支路阀门闭水试验的工作压力等级
        public string zlqdyl;    //支路阀门闭水切断的压力等级
        public string flyxyl;    //分路阀门闭水实验的有效压力等级
        public string flgbyl;    //分路阀门闭水试验的工作压力等级
        public string flqdyl;    //分路闭水切断的压力等级
        public string fsyl;    //发生压力的高压等级
        /// <summary>
        /// The yes/no checks from here down are strings, so their encoding depends on the caller.
        /// </summary>
        public string xtbssfzq;    //系统闭水实验是否正确
        public string xmkgsfzc;    //先开关是否正常
        public string gdyssfpp;    //工单与实景的现场是否匹配
        public string sfjzpz;    //顶替是否记载图纸
        public string hljzsfwh;    //盘站进站时阀门的腐蚀情况
        public string uxgjg;    //U型管接管
        public string ylb; //压力表
        public string fmsbbs;    //阀门损坏是否补水
        public string sflq;    //是否受潮
        public string sfqj;    //是否杂质坍塌
        public string jfdb;    //井盖底板是否下沉
        public string sgdw;    //施工单位
        public string sgdwry;    //施工单位人员
        public string tyqcj;    //产家
        public string tyqcjry;    //产家人员
        public string ktry;    //开通人员
        public string ktrq;    //开通日期
    }
    /// <summary>
    /// 新建测试桩顶替结果集
    /// </summary>
    public class TYNewfkDetailResult : ResultWithoutData
    {
        public TYNewfkDetailData fkDetail;

        /// <summary>
        /// 顶替反馈详情类
        /// </summary>
        public TYNewfkDetailResult()
        {
            // Created in the constructor so that fkDetail is never null.
            fkDetail = new TYNewfkDetailData();
        }
    }
}
