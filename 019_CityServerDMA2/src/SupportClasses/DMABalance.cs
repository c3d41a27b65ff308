using System.Collections.Generic;
using CityServer.Lawer;

namespace CityServer.DMA2.SupportClasses
{
    /// <summary>
    /// DMA平衡数据类
    /// </summary>
    public class DMABalance
    {
        /// <summary>
        /// DMAID
        /// </summary>
        public string dmaid;
        /// <summary>
        /// 月份
        /// </summary>
        public string month;
        /// <summary>
        /// 区域描述
        /// </summary>
        public string describe;
        /// <summary>
        /// 自供出厂水   
        /// </summary>
        public double selfSupportWater;
        /// <summary>
        /// 相邻区域供水
        /// </summary>
        public double otherSupportWater;
        /// <summary>
        /// 总供水量
        /// </summary>
        public double allSupportWater;
        /// <summary>
        /// 登记供水量
        /// </summary>
        public double registerWater;
        /// <summary>
        /// 目标漏损率
        /// </summary>
        public double targetLeakRatio;
        /// <summary>
        /// 计量抄表水量
        /// </summary>
        public double meteringBillingWater;
        /// <summary>
        /// 未计量抄表水量
        /// </summary>
        public double unMeteringBillingWater;
        /// <summary>
        /// 计量未抄表水量
        /// </summary>
        public double meteringUnBillingWater;
        /// <summary>
        /// 未计量未抄表水量
        /// </summary>
        public double unMeteringUnBillingWater;
        /// <summary>
        /// 漏失水量--暴露漏失水量
        /// </summary>
        public double exposedLossWater;
        /// <summary>
        /// 漏失水量--不可见漏失水量
        /// </summary>
        public double unExposedLossWater;
        /// <summary>
        /// 背景漏损水量
        /// </summary>
        public double backgroundLossWater;
        /// <summary>
        /// 蓄水设备溢流量
        /// </summary>
        public double containerLossWater;
        /// <summary>
        /// 居民水表误差量
        /// </summary>
        public double residentWatchError;
        /// <summary>
        /// 非居民水表误差量
        /// </summary>
        public double unResidentWatchError;
        /// <summary>
        /// X系数漏损水量
        /// </summary>
        public double xFactorLossWater;
        /// <summary>
        /// 供水水量异常报警
        /// </summary>
        public double diffSupplyAlarm;
        /// <summary>
        /// 降压后漏损水量报警
        /// </summary>
        public double leakdownAlarm;
        /// <summary>
        /// 创建时间
        /// </summary>
        public string createDate;
        /// <summary>
        /// 创建人
        /// </summary>
        public string creator;
        /// <summary>
        /// 修改时间
        /// </summary>
        public string modifyDate;
        /// <summary>
        /// 修改人
        /// </summary>
        public string modifier;
    }

    /// <summary>
    /// 带传感器挂载的测站数据
    /// </summary>
    public class StationDataMount : StationData
    {
        /// <summary>
        /// Sensors mounted on this station. The field has no initializer, so it is null until
        /// assigned; readers must handle null as well as an empty list. Nothing here checks that
        /// each SensorData.stationID matches this station, so whoever fills the list keeps them
        /// consistent. Like every member in these classes it is a public field, so Newtonsoft.Json
        /// writes it under the key "sensor", and renaming it changes what clients receive.
        /// </summary>
        public List<SensorData> sensor;
    }

    /// <summary>
    /// 传感器数据
    /// </summary>
    public class SensorData
    {
        /// <summary>
        /// 传感器ID
        /// </summary>
        public string sensorID;
        /// <summary>
        /// 名称
        /// </summary>
        public string name;
        /// <summary>
        /// 简称
        /// </summary>
        public string shortName;
        /// <summary>
        /// 测站ID
        /// </summary>
        public string stationID;
        /// <summary>
        /// 上限
        /// </summary>
        public string uplimit;
        /// <summary>
        /// 下限
        /// </summary>
        public string lowlimit;
        /// <summary>
        /// 延时值
        /// </summary>
        public string delay;
        /// <summary>
        /// 图标简称
        /// </summary>
        public string tipVisible;
        /// <summary>
        /// 传感器类型
        /// </summary>
        public string sensorType;
        /// <summary>
        /// 小数位
        /// </summary>
        public string decimalPoint;
        /// <summary>
        /// 单位
        /// </summary>
        public string unit;
        /// <summary>
        /// 日初读数
        /// </summary>
        public double firstValue;
        /// <summary>
        /// 当前读数
        /// </summary>
        public double lastValue;
        /// <summary>
        /// 测量时间
        /// </summary>
        public string lastTime;
        /// <summary>
        /// DMA需要分类的参数
        /// </summary>
        public string DMASensorType;
    }

    /// <summary>
    /// 用户信息
    /// </summary>
    public class UserData
    {
        /// <summary>
        /// 行号
        /// </summary>
        public string index;
        /// <summary>
        /// OID
        /// </summary>
        public string OID;
        /// <summary>
        /// 客户编号
        /// </summary>
        public string UserNo;
        /// <summary>
        /// GIS关联码
        /// </summary>
        public string GISLinkKey;
        /// <summary>
        /// 客户名
        /// </summary>
        public string UserName;
        /// <summary>
        /// 联系人
        /// </summary>
        public string TelMan;
        /// <summary>
        /// 联系电话
        /// </summary>
        public string TelPhone;
        /// <summary>
        /// 手机
        /// </summary>
        public string TelPhone2;
        /// <summary>
        /// 用户状态
        /// </summary>
        public string UserWMState;
        /// <summary>
        /// 客户性质
        /// </summary>
        public string UserNature;
        /// <summary>
        /// 客户性质ID
        /// </summary>
        public string UserNatureID;
        /// <summary>
        /// 表具系数
        /// </summary>
        public string WMFactor;
        /// <summary>
        /// 表具类型
        /// </summary>
        public string WMType;
        /// <summary>
        /// 表口径
        /// </summary>
        public string WMCaliber;
        /// <summary>
        /// 表地址
        /// </summary>
        public string WMAddr;
        /// <summary>
        /// 掌机号
        /// </summary>
        public string WMBookNo;
        /// <summary>
        /// 条形码
        /// </summary>
        public string WMBarCode;
        /// <summary>
        /// 封印号
        /// </summary>
        public string WMSteelSealNumber;
        /// <summary>
        /// 抄表方式
        /// </summary>
        public string MeterReadingType;
        /// <summary>
        /// 抄表方式ID
        /// </summary>
        public string MeterReadingTypeID;
        /// <summary>
        /// 抄表周期
        /// </summary>
        public string MeterReadingCycle;
        /// <summary>
        /// 装表时间
        /// </summary>
        public string InstallDateTime;
        /// <summary>
        /// 开户时间
        /// </summary>
        public string OpenDateTime;
        /// <summary>
        /// 流水
        /// </summary>
        public string CancleDateTime;
        /// <summary>
        /// 所属营业所BusinessOffice
        /// </summary>
        public string BusinessOffice;
        /// <summary>
        /// X
        /// </summary>
        public double X;
        /// <summary>
        /// Y
        /// </summary>
        public double Y;
        /// <summary>
        /// Lon
        /// </summary>
        public double Lon;
        /// <summary>
        /// Lat
        /// </summary>
        public double Lat;

        /// <summary>
        /// An int, not a bool, so it goes out as a number and is 0 when never set. No range is
        /// checked here; any integer passes through unchanged.
        /// </summary>
        public int isChecked;
    }

    /// <summary>
    /// dma日供水流量数据
    /// </summary>
    public class DailyFlowData
    {
        /// <summary>
        /// 日期
        /// </summary>
        public string date;
        /// <summary>
        /// 最大流量
        /// </summary>
        public double maxFlow;
        /// <summary>
        /// 最小流量
        /// </summary>
        public double mnfFlow;
        /// <summary>
        /// 平均流量
        /// </summary>
        public double avgFlow;
        /// <summary>
        /// 最小流量的时刻
        /// </summary>
        public double mnfTime;
        /// <summary>
        /// 最大流量的时刻
        /// </summary>
        public double mdfTime;
    }

    /// <summary>
    /// DMA日小区用水量
    /// </summary>
    public class DailyUseData
    {
        /// <summary>
        /// 日期
        /// </summary>
        public string date;
        /// <summary>
        /// 白天用水量
        /// </summary>
        public double dayUse;
        /// <summary>
        /// 夜间用水量
        /// </summary>
        public double nightUse;
        /// <summary>
        /// 总用水量
        /// </summary>
        public double totalUse;
    }

    /// <summary>
    /// 白天用水时间范围
    /// </summary>
    public class DayTimeRange
    {
        /// <summary>
        /// 起始时间
        /// </summary>
        public string start;
        /// <summary>
        /// 结束时间
        /// </summary>
        public string end;
    }

    /// <summary>
    /// 最小流量发生区间
    /// </summary>
    public class MnfTimeRange
    {
        /// <summary>
        /// 起始时间
        /// </summary>
        public string start;
        /// <summary>
        /// 结束时间
        /// </summary>
        public string end;
    }

    /// <summary>
    /// 月供水周期
    /// </summary>
    public class MonthSupplyCycle
    {
        /// <summary>
        /// 起始时间
        /// </summary>
        public string start;
        /// <summary>
        /// 结束时间
        /// </summary>
        public string end;
    }

    /// <summary>
    /// 月售水周期
    /// </summary>
    public class MonthSaleCycle
    {
        /// <summary>
        /// 起始时间
        /// </summary>
        public string start;
        /// <summary>
        /// 结束时间
        /// </summary>
        public string end;
    }

    /// <summary>
    /// 计算该DMA区域漏损参数--2016年前
    /// </summary>
    public class LeakEvalParam
    {
        /// <summary>
        /// 年平均工作压力
        /// </summary>
        public double yearAvgFacPress;
        /// <summary>
        /// DN75及以上管材长度
        /// </summary>
        public double dN75AboveLength;
        /// <summary>
        /// 最大冻土深度
        /// </summary>
        public double maxFrozenDepth;
        /// <summary>
        /// 居民夜间用水定额
        /// </summary>
        public double nightUseQuota;

    }

    /// <summary>
    /// Flat row holding one sensor together with its station, unlike StationDataMount, which nests
    /// a list of SensorData under one station. When mapping, note that name and ID here are the
    /// station's, while the sensor's own name and ID are in sensorName and sensorID; in SensorData,
    /// name is the sensor's name. sensorType, stationType and DMASensorType are plain strings, so
    /// any filtering on them is a text comparison that depends on exact spelling and case.
    /// </summary>
    public class SensorDataMount
    {
        /// <summary>
        /// 测点位置
        /// </summary>
        public string meterPosition;
        /// <summary>
        /// 片区ID
        /// </summary>
        public string areaID;
        /// <summary>
        /// 测点属性
        /// </summary>
        public string DMASensorType;
        /// <summary>
        /// 测站名称
        /// </summary>
        public string name;
        /// <summary>
        /// 测站id
        /// </summary>
        public string ID;
        
        /// <summary>
        /// 传感器名称
        /// </summary>
        public string sensorName;
        /// <summary>
        /// 传感器ID
        /// </summary>
        public string sensorID;
        /// <summary>
        /// 传感器类型
        /// </summary>
        public string sensorType;

        /// <summary>
        /// 测站类型
        /// </summary>
        public string stationType;

    }
}
