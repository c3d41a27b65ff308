using System.Collections.Generic;

namespace CityServer.RenmeVex
{
    /// <summary>
    /// Area overview: the total count, three new counters, an offline count and the list of areas.
    /// </summary>
    public class DmaInterfaceData
    {
        
        /// <summary>
        /// Counters start at zero and the list starts empty, so a reply with no data still holds
        /// valid values.
        /// </summary>
        public int sum = 0;
        public int newA = 0;
        public int newB = 0;
        public int newC = 0;
        public int lixian = 0;
        /// <summary>
        /// Never null after construction unless a caller sets it so.
        /// </summary>
        public List<DmaInfo> fq = new List<DmaInfo>();

    }
    /// <summary>
    /// One area entry; numeric fields default to zero, so a missing reading cannot be told apart
    /// from a true zero.
    /// </summary>
    public class DmaInfo
    {
      
        public string id;
       
        public string name;
        
        public double qx=0;
     
        public double qy=0;
       
        public int house=0;
        
        public int status=0;
       
        public double mnf=0;
      
        /// <summary>
        /// Date kept as text.
        /// </summary>
        public string riqi;
      
        public double daysum=0;
        
        public double avgpress=0;

    }
    /// <summary>
    /// Area base data; the leak indicators are whole numbers, so any fractional value is lost
    /// before it gets here.
    /// </summary>
    public class DmaBaseInfo
    {
        /// <summary>
        /// 分区ID
        /// </summary>
        public string id;
        /// <summary>
        /// 分区名称
        /// </summary>
        public string name;
        /// <summary>
        /// 空间X
        /// </summary>
        public double x = 0;
        /// <summary>
        /// 空间Y
        /// </summary>
        public double y = 0;
        /// <summary>
        /// 用户数
        /// </summary>
        public int house = 0;
        /// <summary>
        /// 管网平均漏损率
        /// </summary>
        public int mnfAvgRate = 0;
        /// <summary>
        /// 单位管线漏失量
        /// </summary>
        public int flowPerPipe = 0;
        /// <summary>
        /// 单位用户漏失量
        /// </summary>
        public int flowPerService = 0;
        /// <summary>
        /// I:L值
        /// </summary>
        public int ili = 0;
        /// <summary>
        /// 新漏
        /// </summary>
        public int newLeakage = 0;

    }
    /// <summary>
    /// 汇总考核项目基础数据
    /// </summary>
    public class SummaryItemData
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string name;
        /// <summary>
        /// 数值
        /// </summary>
        public double value;


    }
    /// <summary>
    /// 巡漏反馈考核数据返回实体
    /// </summary>
    public class DmaEvalInfo
    {
        /// <summary>
        /// 考核分区基础数据
        /// </summary>
        public List<DmaBaseInfo> dmaList = new List<DmaBaseInfo>();
        /// <summary>
        /// 管网平均漏损率
        /// </summary>
        public List<SummaryItemData> mnfAvgRate = new List<SummaryItemData>();
        /// <summary>
        /// 单位管线漏失量
        /// </summary>
        public List<SummaryItemData> flowPerPipe = new List<SummaryItemData>();
        /// <summary>
        /// 单位用户漏失量
        /// </summary>
        public List<SummaryItemData> flowPerService = new List<SummaryItemData>();
        /// <summary>
        ///I:L值
        /// </summary>
        public List<SummaryItemData> ili = new List<SummaryItemData>();
        /// <summary>
        /// 新漏
        /// </summary>
        public List<SummaryItemData> newLeakage = new List<SummaryItemData>();
      

    }
    /// <summary>
    /// One time-series point for area analysis; the date is text.
    /// </summary>
    public class DmaAnalysisData
    {
        /// <summary>
        /// 时间
        /// </summary>
        public string date;
        /// <summary>
        ///此五分钟
        /// </summary>
        public double mnf;
        /// <summary>
        /// 平均压力
        /// </summary>
        public double avgPress;
        /// <summary>
        /// 日增加
        /// </summary>
        public double daySum;
    }
}
