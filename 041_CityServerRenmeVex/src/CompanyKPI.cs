namespace CityServer.RenmeVex
{
    /// <summary>
    /// 综合易损指数，设备健康度，方案执行度，安全应急，供水服务
    /// </summary>
    public class CompanyKPI
    {
        /// <summary>
        /// 日期
        /// </summary>
        public string date;
        /// <summary>
        /// 供水分析
        /// </summary>
        public SupplyRate supplyRate = new SupplyRate();
        /// <summary>
        /// 管网运行
        /// </summary>
        public Pipeline pipeline = new Pipeline();
        /// <summary>
        /// 设备完好率
        /// </summary>
        public IntactRate intactRate=new IntactRate();
        /// <summary>
        /// 供水服务区
        /// </summary>
        public ServiceArea serviceArea=new ServiceArea();
    }

    /// <summary>
    /// 供水情况分析
    /// </summary>
    public class SupplyRate
    {
        /// <summary>
        /// 全市测漏率
        /// </summary>
        public string totalRate;
        /// <summary>
        /// 全市供水量
        /// </summary>
        public string totalSupply;
        /// <summary>
        /// 全市售水量
        /// </summary>
        public string totalSale;
        /// <summary>
        /// 东部测漏率
        /// </summary>
        public string eastRate;
        /// <summary>
        /// 东部供水量
        /// </summary>
        public string eastSupply;
        /// <summary>
        /// 东部售水量
        /// </summary>
        public string eastSale;
        /// <summary>
        /// 市中测漏率
        /// </summary>
        public string cityRate;
        /// <summary>
        /// 市中供水量
        /// </summary>
        public string citySupply;
        /// <summary>
        /// 市中售水量
        /// </summary>
        public string citySale;
        /// <summary>
        /// 西部测漏率
        /// </summary>
        public string westRate;
        /// <summary>
        /// 西部供水量
        /// </summary>
        public string westSupply;
        /// <summary>
        /// 西部售水量
        /// </summary>
        public string westSale;
    }

    /// <summary>
    /// 管网运行
    /// </summary>
    public class Pipeline
    {
        /// <summary>
        /// 明漏
        /// </summary>
        public string brightLeakCount;
        /// <summary>
        /// 暗漏
        /// </summary>
        public string darkLeakCount;
        /// <summary>
        /// 明漏漏水量
        /// </summary>
        public string brightLeakWater;
        /// <summary>
        /// 暗漏漏水量
        /// </summary>
        public string darkLeakWater;
        /// <summary>
        /// 及时率
        /// </summary>
        public string timelyRate;
        /// <summary>
        /// 单位长度损失量
        /// </summary>
        public string waterLeakage;
    }

    /// <summary>
    /// 设备完好率
    /// </summary>
    public class IntactRate
    {
        /// <summary>
        /// 阀门
        /// </summary>
        public string valve;
        /// <summary>
        /// 排气阀
        /// </summary>
        public string exhaustValve;
        /// <summary>
        /// 排水阀
        /// </summary>
        public string drainValve;
        /// <summary>
        /// 泄压阀
        /// </summary>
        public string PressureReliefValve;
        /// <summary>
        /// 市区消火栓
        /// </summary>
        public string cityFireControl;
    }

    /// <summary>
    /// 供水服务区
    /// </summary>
    public class ServiceArea
    {
        /// <summary>
        /// 全市
        /// </summary>
        public string total;
        /// <summary>
        /// 市中供水服务区
        /// </summary>
        public string city;
        /// <summary>
        /// 东部
        /// </summary>
        public string east;
        /// <summary>
        /// 西部
        /// </summary>
        public string west;
    }
}
