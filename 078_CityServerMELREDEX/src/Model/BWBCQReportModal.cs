using System.Collections.Generic;

namespace CityServer.MELREDEX.Model
{
    public class BWBCQReportModal
    {
        public string gisCode;
        public string number;
        public string taskName;
        public string flishTime;
        /// <summary>
        /// The length fields are text with "cm" appended by the report, not numbers.
        /// </summary>
        public string oldLength;
        public string newLengthTop;
        public string newLengthBottom;
        /// <summary>
        /// On the first row of each GIS编号, this holds the number of rows for that device; on every
        /// later row of the same device it is 0.
        /// </summary>
        public int count = 0;
        public string area;
    }
    /// <summary>
    /// 养护隐患报表
    /// </summary>
    public class YHReportFormModal
    {
        /// <summary>
        /// 设备类型
        /// </summary>
        public string type;
        /// <summary>
        /// 区域
        /// </summary>
        public string area;
        /// <summary>
        /// 任务名称
        /// </summary>
        public string taskName;
        /// <summary>
        /// 上报时间
        /// </summary>
        public string startTime;
        /// <summary>
        /// 截至时间
        /// </summary>
        public string endTime;
        /// <summary>
        /// 事件类型
        /// </summary>
        public string reportType;
        /// <summary>
        /// 事件内容
        /// </summary>
        public string eventInfo;
        /// <summary>
        /// 按事件类型统计数
        /// </summary>
        public int count = 0;
        /// <summary>
        /// 设备GIS编号
        /// </summary>
        public string gisCode;
        /// <summary>
        /// 坐标位置
        /// </summary>
        public string position;
        /// <summary>
        /// 案例状态
        /// </summary>
        public string caseState;
        /// <summary>
        /// 工单处理结果
        /// </summary>
        public string result;
        /// <summary>
        /// 完成时间
        /// </summary>
        public string flishTime;
    }
    /// <summary>
    /// 报修统计
    /// </summary>
    public class FMFormItem
    {
        /// <summary>
        /// 本点号
        /// </summary>
        public string 本点号 = "";
        /// <summary>
        /// 编号
        /// </summary>
        public string 阀井编号 = "";
        /// <summary>
        /// 区域名称
        /// </summary>
        public string 所属区域 = "";
        /// <summary>
        /// 压力级别
        /// </summary>
        public string 压力级别 = "";
        /// <summary>
        /// 上报时间
        /// </summary>
        public string 上报日期 = "";
        /// <summary>
        /// 阀门状态
        /// </summary>
        public string 开关状态 = "";
        /// <summary>
        /// 阀井详细位置
        /// </summary>
        public string 点位 = "";
    }
    /// <summary>
    /// 打开关闭日志
    /// </summary>
    public class FMChangeFormItem
    {
        /// <summary>
        /// 阀门ID
        /// </summary>
        public string ID = "";
        /// <summary>
        /// 事件编号
        /// </summary>
        public string EventCode = "";        
        /// <summary>
        /// 工单编号
        /// </summary>
        public string 工单编号 = "";
        /// <summary>
        /// 本点号
        /// </summary>
        public string 本点号 = "";
        /// <summary>
        /// 阀井编号
        /// </summary>
        public string 阀井编号 = "";
        /// <summary>
        /// 区域名称
        /// </summary>
        public string 所属区域 = "";
        /// <summary>
        /// 压力级别
        /// </summary>
        public string 压力级别 = "";
        /// <summary>
        /// 上报时间
        /// </summary>
        public string 上报时间 = "";
        /// <summary>
        /// 上报人
        /// </summary>
        public string 上报人 = "";
        /// <summary>
        /// 执行时间
        /// </summary>
        public string 执行时间 = "";
        /// <summary>
        /// 执行人
        /// </summary>
        public string 执行人 = "";
        /// <summary>
        /// 阀门状态
        /// </summary>
        public string 开关状态 = "";
        /// <summary>
        /// 执行结果
        /// </summary>
        public string 是否执行成功 = "";
        /// <summary>
        /// 阀井详细位置
        /// </summary>
        public string 点位 = "";
        /// <summary>
        /// 处理结果
        /// </summary>
        public string 原因 = "";
    }

    /// <summary>
    /// This is a general result for the dashboard: a list of key/value pairs plus a message text,
    /// which is empty by default.
    /// </summary>
    public class ResultModal
    {
        public List<KeyValue> list = new List<KeyValue>();
        public string message = "";
    }
    /// <summary>
    /// 键值对
    /// </summary>
    public class KeyValue
    {
        public string key;
        public string value;
        public KeyValue(string key, string value)
        {
            this.key = key;
            this.value = value;
        }
        /// <summary>
        /// The parameterless constructor leaves key and value null. It is kept alongside the
        /// two-argument one.
        /// </summary>
        public KeyValue()
        {
        }
    }
    /// <summary>
    /// This holds one day's patrol figures. arrive is counted out of arriveSum, and feedback out of
    /// feedbackSum.
    /// </summary>
    public class PatrolModal
    {
        /// <summary>
        /// 日期
        /// </summary>
        public string time;
        /// <summary>
        /// 巡查数
        /// </summary>
        public int arrive = 0;
        /// <summary>
        /// 巡查任务总量
        /// </summary>
        public int arriveSum = 0;
        /// <summary>
        /// 上述反馈数
        /// </summary>
        public int feedback = 0;
        /// <summary>
        /// 反馈任务总量
        /// </summary>
        public int feedbackSum = 0;
    }
    /// <summary>
    /// 巡查统计
    /// </summary>
    public class ResultPatrol
    {
        public List<PatrolModal> list = new List<PatrolModal>();
        public string message = "";
    }
}
