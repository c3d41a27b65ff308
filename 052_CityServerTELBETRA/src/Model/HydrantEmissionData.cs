namespace CityServer.TELBETRA.Model
{
    /// <summary>
    /// 排放数量model类
    /// </summary>
    public class HydrantEmissionData
    {
        /// <summary>
        /// Department of the flushing record. Every value here, counts and times included, is a
        /// plain string, so a missing or empty reading stays text and nothing is parsed or
        /// range-checked in this class. Callers that sum volumes or compare turbidity must parse
        /// and handle bad input themselves.
        /// </summary>
        public string department;
        /// <summary>
        /// 排水人
        /// </summary>
        public string emissionMan;
        /// <summary>
        /// GIS编码属性
        /// </summary>
        public string GISNo;
        /// <summary>
        /// GIS图层
        /// </summary>
        public string GISLayer;
        /// <summary>
        /// 坐标点
        /// </summary>
        public string geometry;
        /// <summary>
        /// 反馈地址
        /// </summary>
        public string road;
        /// <summary>
        /// 排水时间
        /// </summary>
        public string emissionTime;
        /// <summary>
        /// 持续时间
        /// </summary>
        public string duration;
        /// <summary>
        /// 排水量
        /// </summary>
        public string volume;
        /// <summary>
        /// 照片URL
        /// </summary>
        public string photo;
        /// <summary>
        /// 浊度
        /// </summary>
        public string turbidity;
        /// <summary>
        /// 余氯量
        /// </summary>
        public string residualChlorine;
        /// <summary>
        /// 结论
        /// </summary>
        public string conclusion;
        /// <summary>
        /// 化验人
        /// </summary>
        public string assayMan;
        /// <summary>
        /// 化验时间
        /// </summary>
        public string assayTime;
        /// <summary>
        /// 备注
        /// </summary>
        public string remark;
    }
}
