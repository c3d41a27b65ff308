using System;
using System.Collections.Generic;

namespace CityServer.GPServer.supportClasses
{
    /// <summary>
    /// 指标分级设定类
    /// </summary>
    public class PipeNetHealthStatting
    {
        /// <summary>
        /// 分级条件。
        /// 可选，
        /// min_equal_value_less，
        /// min_less_value_equal，
        /// min_less_value_less
        /// </summary>
        public string condition;

        /// <summary>
        /// 分级集合
        /// </summary>
        public List<PipeNetHealthLevels> indexLevels;

        /// <summary>
        /// 构造函数
        /// </summary>
        public PipeNetHealthStatting()
        {
            // Starts as an empty list so callers can add levels without a null check; an empty
            // list means no grading levels are defined.
            this.indexLevels = new List<PipeNetHealthLevels>();
        }
    }

    /// <summary>
    /// 每个等级结构
    /// </summary>
    public class PipeNetHealthLevels
    {
        /// <summary>
        /// Bounds are compared against a value according to the condition string on the settings,
        /// not inside this class.
        /// </summary>
        public double maxValue;     //等级最大值
        public String levelName;    //等级名称
        public double minValue;     //等级最小值
        public String color;        //等级颜色
        public PipeNetHealthLevels()// 构造函数
        {
        }
    }
}
