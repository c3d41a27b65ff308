using System.Collections.Generic;

namespace CityServer.FenlaVo.Model
{
    /// <summary>
    /// Per-area list response; data stays null rather than empty unless assigned.
    /// </summary>
    public class DataForAreaResModal
    {
        public List<DataForAreaModal> data = null;
        public string errMsg = "";
    }


    /// <summary>
    /// Both stage blocks start null and must be created before their counts are read.
    /// </summary>
    public class DataForAreaModal
    {
        /// <summary>
        /// 区域名称
        /// </summary>
        public string area;
        /// <summary>
        /// 正在挖掘
        /// </summary>
        public StageQuantityModal proceed = null;
        /// <summary>
        /// 已完成挖掘
        /// </summary>
        public StageQuantityModal complete = null;
    }



    /// <summary>
    /// Overdue figures for one area; the registered count and length are a subset of sum and
    /// totalLen.
    /// </summary>
    public class DataForAreaOverModal
    {
        /// <summary>
        /// 区域名称
        /// </summary>
        public string area;
        /// <summary>
        /// 超时总数
        /// </summary>
        public int sum = 0;

        /// <summary>
        /// 超时总长度
        /// </summary>
        public double totalLen = 0;

        /// <summary>
        /// 已登记超时数
        /// </summary>
        public int recordNum = 0;

        /// <summary>
        /// 已登记超时长度
        /// </summary>
        public double recordLen = 0;
    }


    public class DataForAreaOverResModal
    {
        public List<DataForAreaOverModal> data = null;
        public string errMsg = "";
    }


    /// <summary>
    /// Counts and lengths for the six lifecycle stages; the misspelled conplete fields are the
    /// serialized names, so renaming them changes the JSON.
    /// </summary>
    public class StageQuantityModal
    {
        /// <summary>
        /// 总数
        /// </summary>
        public int planCount = 0;
        /// <summary>
        /// 总数
        /// </summary>
        public int designCount = 0;
        /// <summary>
        /// 总数
        /// </summary>
        public int buildCount = 0;
        /// <summary>
        /// 总数
        /// </summary>
        public int conpleteCount = 0;
        /// <summary>
        /// 总数
        /// </summary>
        public int runningCount = 0;
        /// <summary>
        /// 总数
        /// </summary>
        public int scrapCount = 0;

        /// <summary>
        /// 总长度
        /// </summary>
        public double planLen = 0;
        /// <summary>
        /// 总长度
        /// </summary>
        public double designLen = 0;
        /// <summary>
        /// 总长度
        /// </summary>
        public double buildLen = 0;
        /// <summary>
        /// 总长度
        /// </summary>
        public double conpleteLen = 0;
        /// <summary>
        /// 总长度
        /// </summary>
        public double runningLen = 0;
        /// <summary>
        /// 总长度
        /// </summary>
        public double scrapLen = 0;

        /// <summary>
        /// 合计总数
        /// </summary>
        public int totalCount = 0;
        /// <summary>
        /// 合计总长度
        /// </summary>
        public double totalLen = 0;
    }


}
