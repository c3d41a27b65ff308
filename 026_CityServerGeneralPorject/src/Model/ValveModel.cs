using System;

namespace CityServer.GeneralPorject.Model
{
    /// <summary>
    /// 爆管信息
    /// </summary>
    public class SquibInfo
    {
        /// <summary>
        /// 爆管信息编号
        /// </summary>
        public string gisCode;
        /// <summary>
        /// 影响编号
        /// </summary>
        public string squibNumber;
        /// <summary>
        /// 爆管阀门口径
        /// </summary>
        public string caliber;
        /// <summary>
        /// 爆管位置
        /// </summary>
        public string located;
        /// <summary>
        /// 巡查上报时间
        /// </summary>
        public string createTime;
        /// <summary>
        /// 设备坐标位置
        /// </summary>
        public string coordinate;
        /// <summary>
        /// 存储的GIS表中文表名
        /// </summary>
        public string layerName;
        /// <summary>
        /// 爆管发生时间
        /// </summary>
        public string burstTime;
    }

    /// <summary>
    /// 关启阀
    /// </summary>
    public class ValveModel
    {
        /// <summary>
        /// Only ID is an int; every other property, times included, is a string.
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 事件编号
        /// </summary>
        public string 事件编号 { get; set; }
        /// <summary>
        /// 工单编号
        /// </summary>
        public string 工单编号 { get; set; }
        /// <summary>
        /// 阀门编号
        /// </summary>
        public string 编号 { get; set; }
        /// <summary>
        /// gis图层
        /// </summary>
        public string GIS图层 { get; set; }
        /// <summary>
        /// 设备坐标位置
        /// </summary>
        public string 坐标位置 { get; set; }
        /// <summary>
        /// 口径
        /// </summary>
        public string 口径 { get; set; }
        /// <summary>
        /// 阀门类型
        /// </summary>
        public string 阀门类型 { get; set; }
        /// <summary>
        /// 操作类型：关阀/开阀
        /// </summary>
        public string 操作类型 { get; set; }
        /// <summary>
        /// 开度要求
        /// </summary>
        public string 开度要求 { get; set; }
        /// <summary>
        /// 关阀人名字
        /// </summary>
        public string 关阀人 { get; set; }
        /// <summary>
        /// 关阀时间
        /// </summary>
        public string 关阀时间 { get; set; }
        /// <summary>
        /// 关阀图片
        /// </summary>
        public string 关阀图片 { get; set; }
        /// <summary>
        /// 关阀描述
        /// </summary>
        public string 关阀描述 { get; set; }
        /// <summary>
        /// 开阀人名字
        /// </summary>
        public string 开阀人 { get; set; }
        /// <summary>
        /// 开阀时间
        /// </summary>
        public string 开阀时间 { get; set; }
        /// <summary>
        /// 开阀图片
        /// </summary>
        public string 开阀图片 { get; set; }
        /// <summary>
        /// 开阀描述
        /// </summary>
        public string 开阀描述 { get; set; }
    }

    public class ValveSwitchModel
    {
        /// <summary>
        /// 唯一自动编号
        /// </summary>
        public long id;

        /// <summary>
        /// 事件流水号
        /// </summary>
        public string eventNo;
        /// <summary>
        /// 工单流水号：active编号
        /// </summary>
        public string caseNo;
        /// <summary>
        /// 阀门编号
        /// </summary>
        public string valveNo;
        /// <summary>
        /// 设备坐标位置
        /// </summary>
        public string coordinate;
        /// <summary>
        /// 存储的GIS表中文表名
        /// </summary>
        public string layerName;
        /// <summary>
        /// 口径
        /// </summary>
        public string diameter;
        /// <summary>
        /// 阀门类型
        /// </summary>
        public string valveType;
        /// <summary>
        /// 操作类型：关阀/开阀,等于SWITCH_STATE值
        /// </summary>
        public string operateType;
        /// <summary>
        /// 开关状态：关阀/开阀
        /// </summary>
        public string switchState;


        /// <summary>
        /// Copies the valve fields into a new ValveModel. switchState is written to 开度要求, not 操作类型,
        /// which takes operateType. id, eventNo and caseNo are not copied, so ID, 事件编号 and 工单编号
        /// stay at their defaults (0 and null), and all the open and close person, time, picture
        /// and description fields stay null.
        /// </summary>
        public ValveModel Convert() 
        {
            ValveModel v = new ValveModel();
            v.GIS图层 = layerName;
            v.编号 = valveNo;
            v.口径 = diameter;
            v.坐标位置 = coordinate;
            v.阀门类型 = valveType;
            v.操作类型 = operateType;
            v.开度要求 = switchState;
            return v;
        }
    }
}
