using System.Collections.Generic;

namespace CityServer.SelveLia
{
    /// <summary>
    /// 全厂供水流量数据
    /// </summary>
    public class FactoryWaterSupplyData
    {
        /// <summary>
        /// 站点名称
        /// </summary>
        public string stationName;
        /// <summary>
        /// 供水量
        /// </summary>
        public double supplyWater;
        /// <summary>
        /// 供水比例
        /// </summary>
        public double rate;
    }
    /// <summary>
    /// 时间值对象
    /// </summary>
    public class TimeValue
    {
        /// <summary>
        /// 时
        /// </summary>
        public string time;
        /// <summary>
        /// 值
        /// </summary>
        public double value;
    }
    /// <summary>
    /// 热线工单信息（提供给视频机器人DC板，显示10条工单）
    /// </summary>
    public class HotLineItem
    {

        /// <summary>
        /// 热线编号
        /// </summary>
        public string serial_no;
        /// <summary>
        /// 工单编号
        /// </summary>
        public string task_no;
        /// <summary>
        /// 工单状态
        /// </summary>
        public string dl_status;
        /// <summary>
        /// 反映类别
        /// </summary>
        public string fy_leibie;
        /// <summary>
        /// 反映内容
        /// </summary>
        public string fy_neirong;
        /// <summary>
        /// 用户地址
        /// </summary>
        public string dl_station;
        /// <summary>
        /// 故障地址
        /// </summary>
        public string happened_address;
        /// <summary>
        /// 接单时间
        /// </summary>
        public string jiebao_time;
        /// <summary>
        /// 接单部门
        /// </summary>
        public string receive_station;
        /// <summary>
        /// 紧急程度
        /// </summary>
        public string jj_peldavex;
        /// <summary>
        /// 处理级别
        /// </summary>
        public string cl_jibie;
        /// <summary>
        /// 调查限办时间
        /// </summary>
        public string pq_dc_limittime;
        /// <summary>
        /// 调查单到位时间
        /// </summary>
        public string dc_time;
        /// <summary>
        /// 处理反馈限办时间
        /// </summary>
        public string pq_cl_limittime2;
        /// <summary>
        /// 处理单反馈时间
        /// </summary>
        public string cl_time;
    }
    /// <summary>
    /// 折线图
    /// </summary>
    public class BrokenlineItem
    {
        /// <summary>
        /// Holds the month number only, with no year, so points from different years that share a
        /// month cannot be told apart here.
        /// </summary>
        public int month;
        public int count;
    }
    /// <summary>
    /// 圆柱图
    /// </summary>
    public class CylindricalGraphItem
    {
        /// <summary>
        /// 类型
        /// </summary>
        public string typeName;
        /// <summary>
        /// 数量
        /// </summary>
        public int count;
    }
    /// <summary>
    /// 汇中水表信息接口输出
    /// </summary>
    public class HZ_MeterInfo_Result
    {
        /// <summary>
        /// Field names are the vendor's JSON keys. Json.NET matches them ignoring case, so renaming
        /// a field leaves it unfilled. success and total are strings, so compare them as text.
        /// </summary>
        public string success;
        public string message;
        public string total;
        /// <summary>
        /// Starts as an empty list, so a reply without a data key still yields a list. A reply with
        /// "data": null replaces it with null.
        /// </summary>
        public List<HZ_MeterInfo> data = new List<HZ_MeterInfo>();
    }
    /// <summary>
    /// 汇中水表实时数据接口输出
    /// </summary>
    public class HZ_MeterRealTimeValue_Result
    {
        public string success;
        public string message;
        public string total;
        /// <summary>
        /// Same rule as HZ_MeterInfo_Result.data: the list stays empty when the key is absent and
        /// becomes null when the key is sent as null.
        /// </summary>
        public List<HZ_MeterRealTimeValue> data = new List<HZ_MeterRealTimeValue>();
    }
    /// <summary>
    /// 汇中水表历史数据接口输出
    /// </summary>
    public class HZ_MeterHistoryValue_Result
    {
        public string success;
        public string message;
        public string total;
        /// <summary>
        /// Holds only what the service returned for the requested page. Nothing here relates its
        /// length to total.
        /// </summary>
        public List<HZ_MeterHisItemValue> data = new List<HZ_MeterHisItemValue>();
    }

    /// <summary>
    /// 汇中监表数据
    /// </summary>
    public class HZ_MeterInfo
    {
        /// <summary>
        /// 水表编号
        /// </summary>
        public string meterCode;
        /// <summary>
        /// 用户名称
        /// </summary>
        public string userName;
        /// <summary>
        /// 用户地址
        /// </summary>
        public string userAddress;
        /// <summary>
        /// 管径
        /// </summary>
        public string pipe;
        /// <summary>
        /// 用户号
        /// </summary>
        public string userCode;
        /// <summary>
        /// 户号
        /// </summary>
        public string userNumber;
        /// <summary>
        /// imei
        /// </summary>
        public string imei;
        /// <summary>
        /// SIM
        /// </summary>
        public string SIM;
        /// <summary>
        /// 安装时间
        /// </summary>
        public string installDate;
        /// <summary>
        /// 水表类型
        /// </summary>
        public string meterType;
        /// <summary>
        /// 用户类型
        /// </summary>
        public string userType;
    }
    /// <summary>
    /// 汇中水表实时数据
    /// </summary>
    public class HZ_MeterRealTimeValue
    {
        /// <summary>
        /// 水表编号
        /// </summary>
        public string meterCode;
        /// <summary>
        /// 用户名称
        /// </summary>
        public string userName;
        /// <summary>
        /// 用户号
        /// </summary>
        public string userCode;
        /// <summary>
        /// 用户户号
        /// </summary>
        public string userNumber;
        /// <summary>
        /// 用户地址
        /// </summary>
        public string userAddress;
        /// <summary>
        /// 管径
        /// </summary>
        public string pipe;
        /// <summary>
        /// 水表类型
        /// </summary>
        public string meterType;
        /// <summary>
        ///imei
        /// </summary>
        public string imei;
        /// <summary>
        /// SIM
        /// </summary>
        public string SIM;
        /// <summary>
        /// 错误代码 
        /// 0：正常
        /// 1：表阀故障
        /// 2：电池电量低
        /// 3：反向流量
        /// 4：慢漏水
        /// 5：其他：表阀故障+反向流量+电池电量低， 依此类推
        /// </summary>
        public string errCode;
        /// <summary>
        /// 数据采集时间
        /// </summary>
        public string collectTime;
        /// <summary>
        /// 数据上报时间
        /// </summary>
        public string reportTime;
        /// <summary>
        /// 安装时间
        /// </summary>
        public string installDate;
        /// <summary>
        /// 瞬时流量
        /// </summary>
        public string flowSpeed;
        /// <summary>
        /// 时段流量
        /// </summary>
        public string timeFlow;
        /// <summary>
        /// 累积流量
        /// </summary>
        public string cumFlow;
        /// <summary>
        /// 正累积流量
        /// </summary>
        public string zCumFlow;
        /// <summary>
        /// 反累积流量
        /// </summary>
        public string fCumFlow;
        /// <summary>
        /// 压力值
        /// </summary>
        public string press;
    }
    /// <summary>
    /// 汇中水表历史数据
    /// </summary>
    public class HZ_MeterHisItemValue
    {
        /// <summary>
        /// 水表编号
        /// </summary>
        public string meterCode;
        /// <summary>
        /// 用户名称
        /// </summary>
        public string userName;
        /// <summary>
        /// 用户号
        /// </summary>
        public string userCode;
        /// <summary>
        /// 户号
        /// </summary>
        public string userNumber;
        /// <summary>
        /// 水表类型
        /// </summary>
        public string meterType;
        /// <summary>
        /// imei
        /// </summary>
        public string imei;
        /// <summary>
        /// SIM
        /// </summary>
        public string SIM;
        /// <summary>
        /// 错误代码 
        /// 0：正常
        /// 1：表阀故障
        /// 2：电池电量低
        /// 3：反向流量
        /// 4：慢漏水
        /// 5：其他：表阀故障+反向流量+电池电量低， 依此类推
        /// </summary>
        public string errCode;
        /// <summary>
        /// 数据采集时间
        /// </summary>
        public string collectTime;
        /// <summary>
        /// 数据上报时间
        /// </summary>
        public string reportTime;
        /// <summary>
        /// 瞬时流量
        /// </summary>
        public string flowSpeed;
        /// <summary>
        /// 时段流量
        /// </summary>
        public string timeFlow;
        /// <summary>
        /// 累积流量
        /// </summary>
        public string cumFlow;
        /// <summary>
        /// 正累积流量
        /// </summary>
        public string zCumFlow;
        /// <summary>
        /// 反累积流量
        /// </summary>
        public string fCumFlow;
        /// <summary>
        /// 压力值
        /// </summary>
        public string press;
    }

    /// <summary>
    /// 工程动态,里程数
    /// </summary>
    public class MileItem
    {
        public string station;
        public string aliasName;
        public double mile;
    }
    /// <summary>
    /// 工程统计
    /// </summary>
    public class StatisticItem
    {
        public string statName;
        public int count;
    }
    /// <summary>
    /// 工单数
    /// </summary>
    public class TaskItem
    {
        public string station;
        /// <summary>
        /// Members named in Chinese keep those exact names when serialized by member name, so
        /// clients must read these keys. Renaming one changes the output.
        /// </summary>
        public double 到位率;
        public double 反馈率;
    }
    /// <summary>
    /// 营销业务
    /// </summary>
    public class StationItem
    {
        public string station;
        public string aliasName;
    }
    /// <summary>
    /// 营销业务
    /// </summary>
    public class MarketBizItem
    {
        public string station;
        public string stationAlias;
        public string type;
        public int pass;
        public int unpass;
        public int doing;
        public int cancel;
        public int other;
        /// <summary>
        /// total is a plain field, not derived from pass, unpass, doing, cancel and other, so it
        /// must be set explicitly.
        /// </summary>
        public int total;
    }
    /// <summary>
    /// 营销业务
    /// </summary>
    public class MarketBizTypeItem
    {
        public string station;
        public string stationAlias;
        public int 报装申请;
        public int 变更类;
        public int 调减类;
        public int 过户;
        public int 其他类;
        public int 退款类;
        public int 拆表类;
        public int total;
        /// <summary>
        /// Overwrites any total already set and returns the same instance, so it can be chained
        /// after an object initializer.
        /// </summary>
        public MarketBizTypeItem getTotal()
        {
            // Sums 其他类, 变更类, 报装申请, 调减类, 过户, 退款类 and 拆表类. E.g. 报装申请 4, 变更类 2, 过户 1 and the rest 0 give
            // total 7.
            this.total = 其他类 + 变更类 + 报装申请 + 调减类 + 过户 + 退款类 + 拆表类;
            return this;
        }
    }
  
    /// <summary>
    /// 抄表统计(月)
    /// </summary>
    public class MonthItem
    {
        /// <summary>
        /// date is kept next to year and month, and nothing here keeps them consistent, so fill all
        /// three from the same period.
        /// </summary>
        public string date;
        public int year;
        public int month;
        public double count;
    }
    /// <summary>
    /// 抄表数量统计
    /// </summary>
    public class MonthMeterItem
    {
        public string date;
        public int year;
        public int month;
        public int 水表数;
        public int 应抄数;
        public int 实抄数;
        /// <summary>
        /// The reading rate is stored, not computed from 应抄数 and 实抄数, so whoever builds the item
        /// must set it to match.
        /// </summary>
        public double 抄见率;
        public int 远传表应抄数;
        public int 远传表实抄数;
        /// <summary>
        /// Same rule for remote meters: computed elsewhere from 远传表应抄数 and 远传表实抄数, and only stored
        /// here.
        /// </summary>
        public double 远传表抄见率;
        public int 追加抄表数;
    }
    /// <summary>
    /// 抄表售水统计
    /// </summary>
    public class MonthSellChargeItem
    {
        public string date;
        public int year;
        public int month;
        public double count;
        public double 售水量;
        public double 应收金额;
        public double 实收金额;
        /// <summary>
        /// The recovery rate is stored beside 应收金额 and 实收金额 and is not recalculated from them in
        /// this type.
        /// </summary>
        public double 回收率;
        public int 欠费数;
        public int 停水数;
    }
    /// <summary>
    /// 实收情况
    /// </summary>
    public class MarketChargeItem
    {
        public string station;
        public double 应收金额;
        public double 实收金额;
        public double 回收率;
        public int 欠费数;
        public int 停水数;
        public double 售水量;
        /// <summary>
        /// Unset members default to null for strings and 0 for numbers, and are emitted that way
        /// when serialized.
        /// </summary>
        public string 用水性质;
        public string itemName;
    }
    /// <summary>
    /// 营销抄表
    /// </summary>
    public class MarketMeterItem
    {
        public string station;
        public int 水表数;
        public int 应抄数;
        public int 实抄数;
        public double 抄见率;
        public int 远传表应抄数;
        public int 远传表实抄数;
        public double 远传表抄见率;
        public int 追加抄表数;
    }
    /// <summary>
    /// 售水情况
    /// </summary>
    public class WaterIntakeData
    {
        public string station;
        public double 售水量;
    }
    /// <summary>
    /// 用水性质
    /// </summary>
    public class WaterUsedClassify
    {
        public string itemName;
        public double 售水量;
    }
    /// <summary>
    /// 工程统计
    /// </summary>
    public class EngineeringStatisticsItem
    {
        public string name;
        public int count;
        public string type;
    }
    /// <summary>
    /// 各营业所收情况
    /// </summary>
    public class ChargeItem
    {
        public string areaName;
        /// <summary>
        /// Amounts are strings, so this type does no number formatting or arithmetic. They reach
        /// clients in whatever form they were filled.
        /// </summary>
        public string shouldCharge;
        public string changed;
        public string unCharge;
        public string surplus;
    }
    /// <summary>
    /// 各营业所收情况
    /// </summary>
    public class OverdueItem
    {
        public string areaName;
        public int flowCount;
        public int overdueCount;
        public int timelyCount;
        public int timelimitCount;
    }
    /// <summary>
    /// 发票信息
    /// </summary>
    public class Invoice
    {
        public string name;
        public int value;
    }

    public class ProjectStatisticData
    {
        /// <summary>
        /// year and month are strings here but an int pair in MonthItem and MonthMeterItem, so
        /// values pass between them only after parsing.
        /// </summary>
        public string year;
        public string month;
        public int 施工上报;
        public int 监管上报;
    }

    public class ProjectCaseData
    {
        public string projectId;
        public int 已完成;
        public int 注销;
        public int 挂起;
        public int 进行中;
    }

    public class ProjectData
    {
        public string projectId;
        public string projectName;
        public string projectType;
        /// <summary>
        /// Geometry text is passed through as given. No format is parsed or checked here.
        /// </summary>
        public string geometry;
    }
    public class ProjectCaseInfo
    {
        public string projectId;
        public string projectName;
        public string projectNO;
        public string projectType;
        public string projectAddress;
        public string projectGeom;
        public string caseNO;
        public string caseName;
        public string caseStatus;
        public string bidName;
        /// <summary>
        /// Times are plain strings with no parsing, so their format is whatever the source
        /// supplies.
        /// </summary>
        public string createTime;
        public string endTime;
        public string approvalTime;

    }
}
