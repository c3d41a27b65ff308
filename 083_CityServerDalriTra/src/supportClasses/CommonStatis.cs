using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Activation;
using CityServer.DataTypes;
using CityServer.Lawer;

namespace CityServer.DalriTra.supportClasses
{
    /// <summary>
    /// 目前统计的一些
    /// </summary>
    public class CommonStatisItem
    {
        /// <summary>
        /// 统计项的名称
        /// </summary>
        public string statisName { get; set; }

        /// <summary>
        /// 该统计项的值
        /// </summary>
        public double value { get; set; }
    }

    /// <summary>
    /// 统计项的历史值列表
    /// </summary>
    public class CommonStatisHistoryItem
    {
        /// <summary>
        /// 数据值
        /// </summary>
        public double value { get; set; }

        /// <summary>
        /// 数值对应的时间
        /// </summary>
        public string valueTime { get; set; }
    }

    /// <summary>
    /// 通用统计数据的历史数据
    /// </summary>
    public class CommonStatisHistoryResult
    {
        /// <summary>
        /// The message defaults to "" rather than null, and minPeriod defaults to "hh". A caller
        /// that does not set minPeriod will send "hh".
        /// </summary>
        public bool success;
        public string message = "";
        public string minPeriod = "hh";
        /// <summary>
        /// The pData list starts empty, so a result with no series still serializes as [].
        /// </summary>
        public List<CommonStatisHistoryData> pData = new List<CommonStatisHistoryData>();
    }

    /// <summary>
    /// 用于存放基本信息的结果返回
    /// </summary>
    public class AreaInformationResult
    {
        /// <summary>
        /// The data field has no default, so on failure it stays null and only the message and
        /// success flag are useful.
        /// </summary>
        public bool success;
        public AreaInformation data;
        public string message = "";
    }

    /// <summary>
    /// 辖区基本信息
    /// </summary>
    public class AreaInformation
    {
        /// <summary>
        /// 分区编码
        /// </summary>
        public string areaCode { get; set; }

        /// <summary>
        /// 分区名称
        /// </summary>
        public string areaName { get; set; }

        /// <summary>
        /// 面积
        /// </summary>
        public string area { get; set; }

        /// <summary>
        /// 管线长度
        /// </summary>
        public string length { get; set; }

        /// <summary>
        /// 管径
        /// </summary>
        public string dia { get; set; }

        /// <summary>
        /// 绿化面积
        /// </summary>
        public string greenArea { get; set; }

        /// <summary>
        /// 网格数量
        /// </summary>
        public string areaCount { get; set; }

        /// <summary>
        /// 用水户数
        /// </summary>
        public string userCount { get; set; }

        /// <summary>
        /// 漏损减计预警
        /// </summary>
        public string lljCount { get; set; }

        /// <summary>
        /// 用水量减计预警
        /// </summary>
        public string yljCount { get; set; }

        /// <summary>
        /// 泰乐阳转储预警
        /// </summary>
        public string tlyCount { get; set; }

        /// <summary>
        /// 用水户类型比例
        /// </summary>
        public List<ChartItem> typePieData = new List<ChartItem>();

        /// <summary>
        /// 用水情况统计图
        /// </summary>
        public List<ChartItem> waterPieData = new List<ChartItem>();

        /// <summary>
        /// 用水量及漏损统计图
        /// </summary>
        public List<CommonStatisHistoryData> waterLineData = new List<CommonStatisHistoryData>();
    }

    /// <summary>
    /// 统计图数据项
    /// </summary>
    public class ChartItem
    {
        /// <summary>
        /// 类别
        /// </summary>
        public string category { get; set; }

        /// <summary>
        /// 数值
        /// </summary>
        public double value { get; set; }
    }

    /// <summary>
    /// 漏损减计供应商抢修任务统计表
    /// </summary>
    public class SupplierRepairCountData
    {
        /// <summary>
        /// 供应商
        /// </summary>
        public string supplier { get; set; }

        /// <summary>
        /// 抢修任务个数
        /// </summary>
        public int repairCount { get; set; }
    }

    /// <summary>
    /// 用水减计预警数据
    /// </summary>
    public class WaterAlarmData
    {
        /// <summary>
        /// 用水ID
        /// </summary>
        public string userID { get; set; }

        /// <summary>
        /// 用水户名称
        /// </summary>
        public string userName { get; set; }

        /// <summary>
        /// 日期
        /// </summary>
        public string date { get; set; }

        /// <summary>
        /// 当日用水量
        /// </summary>
        public double usage { get; set; }

        /// <summary>
        /// 与上周比较
        /// </summary>
        public double hisusage { get; set; }

        /// <summary>
        /// 管理片区
        /// </summary>
        public string houseAreaName { get; set; }
    }

    /// <summary>
    /// 用水户数据
    /// </summary>
    public class UserData
    {
        /// <summary>
        /// 用水ID
        /// </summary>
        public string userID { get; set; }

        /// <summary>
        /// 用水户名称
        /// </summary>
        public string userName { get; set; }

        /// <summary>
        /// 地址
        /// </summary>
        public string address { get; set; }
        
        /// <summary>
        /// 数据类别
        /// </summary>
        public string userType { get; set; }
        
        /// <summary>
        /// 分区
        /// </summary>
        public string region { get; set; }

        /// <summary>
        /// 电话
        /// </summary>
        public string tel { get; set; }
    }

    /// <summary>
    /// 用户列表结果
    /// </summary>
    public class UserListResult
    {
        /// <summary>
        /// 调用结果
        /// </summary>
        public bool success;

        /// <summary>
        /// 结果消息
        /// </summary>
        public string message;

        /// <summary>
        /// 用户总数
        /// </summary>
        public int total;

        /// <summary>
        /// 用户列表
        /// </summary>
        public List<UserData> list;

        /// <summary>
        /// The list starts empty and the total starts at 0. The total is set separately, so it can
        /// differ from the length of the list, for example when the list holds one page of a larger
        /// set.
        /// </summary>
        public UserListResult()
        {
            list = new List<UserData>();
            total = 0;
        }
    }

    /// <summary>
    /// UserStat这个数据库表内的数据项
    /// </summary>
    public class UserStatisItem
    {
        /// <summary>
        /// 数据值时间
        /// </summary>
        public string valueTime { get; set; }

        /// <summary>
        /// 用水户的统计量名称
        /// </summary>
        public string statisName { get; set; }

        /// <summary>
        /// 统计后得到的量
        /// </summary>
        public double value { get; set; }
    }

    /// <summary>
    /// 获取通用用水户统计数据的返回结果
    /// </summary>
    public class UserStatisListResult
    {
        /// <summary>
        /// The list starts empty, so a query with no rows returns [].
        /// </summary>
        public UserStatisListResult()
        {
            list = new List<UserStatisItem>();
        }

        /// <summary>
        /// 结果状况
        /// </summary>
        public bool success { get; set; }

        /// <summary>
        /// 结果消息
        /// </summary>
        public string message { get; set; }

        /// <summary>
        /// 最小查询时间间隔
        /// </summary>
        public string minPeriod { get; set; }

        /// <summary>
        /// 统计数据列表
        /// </summary>
        public List<UserStatisItem> list { get; set; }
    }

    /// <summary>
    /// 水务周期累计数据项
    /// </summary>
    public class WaterCycleItem
    {
        /// <summary>
        /// 传感器id，对应WaterCycleStat数据表中的sensorId，0为供水，1为用水，2为漏损，3实际漏损，4为损失水量，5为减计水量
        /// </summary>
        public string sensorID { get; set; }

        /// <summary>
        /// 供水、用水、漏损、实际漏损、损失水量、减计水量
        /// </summary>
        public string category { get; set; }

        /// <summary>
        /// 以时间区分的统计起止时间
        /// </summary>
        public string statName { get; set; }

        /// <summary>
        /// 统计结果量
        /// </summary>
        public double value { get; set; }
    }

    /// <summary>
    /// 水务周期累计数据
    /// </summary>
    public class WaterCycleData
    {
        /// <summary>
        /// The list starts empty, so a period with no data returns [].
        /// </summary>
        public WaterCycleData()
        {
            list = new List<WaterCycleItem>();
        }

        /// <summary>
        /// 结果状况
        /// </summary>
        public bool success { get; set; }

        /// <summary>
        /// 结果消息
        /// </summary>
        public string message { get; set; }

        /// <summary>
        /// 结果序列
        /// </summary>
        public List<WaterCycleItem> list { get; set; }
    }
}
