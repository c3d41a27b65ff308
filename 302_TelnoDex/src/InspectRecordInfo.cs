namespace TelnoDex
{
    /// <summary>
    /// All strings start as "". 是否完好 holds 正常 or 异常.
    /// </summary>
    public class InspectRecordInfo
    {
        public string ID;
        /// <summary>
        /// 是否完好,正常、异常
        /// </summary>
        public string 是否完好;
        /// <summary>
        /// 状态
        /// </summary>
        public string 状态;
        /// <summary>
        /// 现场照片
        /// </summary>
        public string 现场照片;
        /// <summary>
        /// 反馈人
        /// </summary>
        public string 反馈人;
        /// <summary>
        /// 反馈时间
        /// </summary>
        public string 反馈时间;

        public InspectRecordInfo()
        {
            ID = "";
            是否完好 = "";
            状态 = "";
            现场照片 = "";
            反馈人 = "";
            反馈时间 = "";
        }
    }

    /// <summary>
    /// 计划类型 holds 临时 or 自动. 是否完成 is a string that starts as "".
    /// </summary>
    public class MaintenanceRecordInfo
    {
        public string 是否完成;
        public string ID;
        /// <summary>
        /// 计划类型：临时、自动
        /// </summary>
        public string 计划类型;
        /// <summary>
        /// 养护类型
        /// </summary>
        public string 养护类型;
        /// <summary>
        /// 现场照片
        /// </summary>
        public string 现场照片;
        /// <summary>
        /// 养护人
        /// </summary>
        public string 养护人;
        /// <summary>
        /// 养护时间
        /// </summary>
        public string 养护时间;

        public MaintenanceRecordInfo()
        {
            ID = "";
            计划类型 = "";
            养护类型 = "";
            现场照片 = "";
            养护人 = "";
            养护时间 = "";
            是否完成 = "";
        }
    }

    /// <summary>
    /// FaultRecordInfo and HiddenTroubleRecordInfo have the same shape; any change to one may need
    /// the same change in the other.
    /// </summary>
    public class FaultRecordInfo
    {
        public string ID;
        /// <summary>
        /// 事件编号
        /// </summary>
        public string 事件编号;
        /// <summary>
        /// 事件摘要
        /// </summary>
        public string 事件摘要;
        /// <summary>
        /// 处理状态
        /// </summary>
        public string 处理状态;
        /// <summary>
        /// 上报人
        /// </summary>
        public string 上报人;
        /// <summary>
        /// 上报时间
        /// </summary>
        public string 上报时间;

        public FaultRecordInfo()
        {
            ID = "";
            事件编号 = "";
            事件摘要 = "";
            处理状态 = "";
            上报人 = "";
            上报时间 = "";
        }
    }

    /// <summary>
    /// This has the same fields as FaultRecordInfo, and all start as "".
    /// </summary>
    public class HiddenTroubleRecordInfo
    {
        public string ID;
        /// <summary>
        /// 事件编号
        /// </summary>
        public string 事件编号;
        /// <summary>
        /// 事件摘要
        /// </summary>
        public string 事件摘要;
        /// <summary>
        /// 处理状态
        /// </summary>
        public string 处理状态;
        /// <summary>
        /// 上报人
        /// </summary>
        public string 上报人;
        /// <summary>
        /// 上报时间
        /// </summary>
        public string 上报时间;

        public HiddenTroubleRecordInfo()
        {
            ID = "";
            事件编号 = "";
            事件摘要 = "";
            处理状态 = "";
            上报人 = "";
            上报时间 = "";
        }
    }
}
