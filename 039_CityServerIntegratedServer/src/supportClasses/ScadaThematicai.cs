using System.Collections.Generic;
using System.Web;

namespace CityServer.IntegratedServer.supportClasses
{
    /// <summary>
    /// Scada专题图数据接口
    /// </summary>
    public class ScadaThematicMapData
    {
        /// <summary>
        /// 站点编号
        /// </summary>
        public string stationID;
        /// <summary>
        /// 站点名称
        /// </summary>
        public string stationName;
        /// <summary>
        /// 点坐标
        /// </summary>
        public string geometry;
        /// <summary>
        /// 最小显示比例尺
        /// </summary>
        public string minScale;
        /// <summary>
        /// 最大显示比例尺
        /// </summary>
        public string maxScale;
        /// <summary>
        /// 行政区
        /// </summary>
        public string areaName;
        /// <summary>
        /// 站点地址
        /// </summary>
        public string address;
        /// <summary>
        /// 站点传感器集
        /// </summary>
        public List<ClassesItem> classes;
        /// <summary>
        /// classes starts empty, so a station with no sensor groups serializes as an empty array.
        /// </summary>
        public ScadaThematicMapData()
        {
            this.classes = new List<ClassesItem>();
        }
    }

    /// <summary>
    /// 站点专题项
    /// </summary>
    public class ClassesItem
    {
        public List<ScadaSensorItem> sensors;
        /// <summary>
        /// name defaults to an empty string rather than null, so an unnamed group still serializes
        /// with a string value.
        /// </summary>
        public string name="";
        public ClassesItem()
        {
            this.sensors = new List<ScadaSensorItem>();
        }
    }
    /// <summary>
    /// 站点传感器数据
    /// </summary>
    public class ScadaSensorItem
    {
        /// <summary>
        /// 传感器编号
        /// </summary>
        public string id;
        /// <summary>
        /// 传感器名称
        /// </summary>
        public string name;
        /// <summary>
        /// 实时值的接收时间
        /// </summary>
        public string time;
        /// <summary>
        /// 传感器的实时数据
        /// </summary>
        public double value;
        /// <summary>
        /// 传感器的单位
        /// </summary>
        public string unit;
        /// <summary>
        /// 响应形式
        /// </summary>
        public string style;
        /// <summary>
        /// 传感器的格式化配置
        /// </summary>
        public string format;
        /// <summary>
        /// 格式化后的值
        /// </summary>
        public string formatValue;
        /// <summary>
        /// 传感器的运行状态
        /// </summary>
        public string state;
    }

    /// <summary>
    /// History curve for one period. datas starts as an empty list.
    /// </summary>
    public class HistoryCurvResult
    {
        public string period;
        public List<dataItem> datas;
        public HistoryCurvResult()
        {
            this.datas = new List<dataItem>();
        }
    }
    /// <summary>
    /// One curve point, holding both the raw and the formatted value.
    /// </summary>
    public class dataItem
    {
        public string time;
        public double value;
        public string formatValue;
    }
}
