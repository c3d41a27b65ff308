using System;
using System.Collections.Generic;

using System.ServiceModel.Activation;
using CityServer.DataTypes;
using Newtonsoft.Json;
using CityServer.Lawer;
using CityServer.AICares;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using NPOI.HSSF.UserModel;
using CityServer.MapServer;
using System.Web.Script.Serialization;
using CityServer.ExportExcel;

namespace CityServer.IntegratedServer
{
    /// <summary>
    /// 供气水数据填报返回对象
    /// </summary>
    public class GasWaterSupplyItem
    {
        /// <summary>
        /// 区域名称
        /// </summary>
        public String areaName;
        /// <summary>
        /// 填报数据
        /// </summary>
        public List<ValueItem> data;

        /// <summary>
        /// 构造函数
        /// </summary>
        public GasWaterSupplyItem()
        {
            // The list is created here so callers can append area values straight away and an item
            // with no values serializes as an empty array rather than null.
            this.data = new List<ValueItem>();
        }
    }

    /// <summary>
    /// 填报数据
    /// </summary>
    public class ValueItem
    {
        /// <summary>
        /// 气性质
        /// </summary>
        public String gasNature;
        /// <summary>
        /// 供气量
        /// </summary>
        public String sumVolume;
        /// <summary>
        /// 应收燃气费总额
        /// </summary>
        public String sumActualCharge;
    }

    /// <summary>
    /// 年度供气数据返回对象
    /// </summary>
    public class GasVolume
    {
        /// <summary>
        /// 年度
        /// </summary>
        public String year;
        /// <summary>
        /// 供气数据
        /// </summary>
        public List<GasItem> data;

        /// <summary>
        /// 构造函数
        /// </summary>
        public GasVolume()
        {
            // Created up front so per-period entries can be added without a null check; a year
            // with no data comes back as an empty list.
            this.data = new List<GasItem>();
        }
    }

    /// <summary>
    /// 供气数据
    /// </summary>
    public class GasItem
    {
        /// <summary>
        /// 时间
        /// </summary>
        public String time;
        /// <summary>
        /// 气量
        /// </summary>
        public String sumVolume;
    }

    /// <summary>
    /// 性质统计数据
    /// </summary>
    public class NatureItem
    {
        /// <summary>
        /// 性质
        /// </summary>
        public String nature;
        /// <summary>
        /// 数量
        /// </summary>
        public Int32 count;
    }

    /// <summary>
    /// 供气量月历史统计表报警数据
    /// </summary>
    public class AlarmData
    {
        /// <summary>
        /// 月份
        /// </summary>
        public string month;
        /// <summary>
        /// 公司
        /// </summary>
        public string company;
        /// <summary>
        /// 区域
        /// </summary>
        public string areaId;
        /// <summary>
        /// 本月均值对比
        /// </summary>
        public float sumVolume;
        /// <summary>
        /// 燃气户均气量
        /// </summary>
        public float avgVolume;
    }

    /// <summary>
    /// 供气量月历史统计表报警数据
    /// </summary>
    public class AlarmDatas
    {
        /// <summary>
        /// 月份
        /// </summary>
        public string month;
        /// <summary>
        /// 公司
        /// </summary>
        public string company;
        /// <summary>
        /// 区域
        /// </summary>
        public string areaId;
        /// <summary>
        /// 供汽总量
        /// </summary>
        public float sumVolume;
        /// <summary>
        /// 上月供气总量
        /// </summary>
        public float sumVolumeLastMonth;
        /// <summary>
        /// 去年同月供气总量
        /// </summary>
        public float sumVolumeLastYearM;
        /// <summary>
        /// 公司客户户均气量去年
        /// </summary>
        public float avgVolLastY;
    }

    /// <summary>
    /// 用户数性质数据
    /// </summary>
    public class NatureData
    {
        /// <summary>
        /// 性质
        /// </summary>
        public String name;
        /// <summary>
        /// 值
        /// </summary>
        public float value;
    }

    /// <summary>
    /// 用户数数据
    /// </summary>
    public class NatureUser
    {
        /// <summary>
        /// 性质
        /// </summary>
        public String name;
        /// <summary>
        /// 值
        /// </summary>
        public Int32 value;
    }

    /// <summary>
    /// 供气数据表格数据实体
    /// </summary>
    public class SalesVolumeItem
    {
        /// <summary>
        /// The date is kept as text, so any ordering or grouping by period is done by the caller
        /// and depends on one date format being used throughout.
        /// </summary>
        public string date;
        /// <summary>
        /// Two volumes are carried side by side for the same date, station and nature; the record
        /// does not combine them, so each keeps its own meaning for the caller.
        /// </summary>
        public double volume;
        public double volume1;
        public string stationName;
        public string nature;
        public string type;
    }

    /// <summary>
    /// 计价量列表数据
    /// </summary>
    public class WaterChargeItem
    {
        public string date;
        /// <summary>
        /// Amounts are doubles, so summing many rows can pick up small rounding differences; round
        /// before display or comparison.
        /// </summary>
        public double shouldCharge;
        public double actualCharge;
        public string stationName;
        public string nature;
    }

    /// <summary>
    /// 抄表列表数据
    /// </summary>
    public class MeterReadItem
    {
        public string date;
        /// <summary>
        /// Counts of expected and completed readings for one date and station; the record does not
        /// enforce actualRead &lt;= shouldRead, so a completion ratio has to guard against
        /// shouldRead being zero.
        /// </summary>
        public int shouldRead;
        public int actualRead;
        public string stationName;
        public string type;
    }

    /// <summary>
    /// 最近30天用户变产统计列表数据
    /// </summary>
    public class UserChangePorductItem
    {
        public string name;
        public int count;
        public List<NatureItem> data;

        /// <summary>
        /// Unlike the other list holders, this constructor leaves data null, so callers must assign
        /// the list before adding entries, and an item without one serializes data as null.
        /// </summary>
        public UserChangePorductItem() { }
    }

    /// <summary>
    /// 关联视频信息列表返回数据对象
    /// </summary>
    public class VideoLinkItem
    {
        /// <summary>
        /// Together objectId and layerId identify the map object whose videos are listed; the other
        /// record uses the layer name instead of its id.
        /// </summary>
        public Int32 objectId;
        public Int32 layerId;
        public List<LinkFiles> files;
        public VideoLinkItem()
        {
            // Starting with an empty list lets callers add linked files directly, and an object
            // with no linked video still returns an empty files array.
            files = new List<LinkFiles>();
        }
    }

    /// <summary>
    /// 关联视频信息列表返回数据对象
    /// </summary>
    public class VideoLinkItemOfLayerName
    {
        /// <summary>
        /// Same role as VideoLinkItem, but the layer is identified by name, so lookups by id cannot
        /// use this record directly.
        /// </summary>
        public Int32 objectId;
        public String layerName;
        public List<LinkFiles> files;
        public VideoLinkItemOfLayerName()
        {
            // Same rule as VideoLinkItem: files is never null after construction, so an object
            // with no linked video returns an empty array.
            files = new List<LinkFiles>();
        }
    }

    /// <summary>
    /// One linked video entry shared by both video link records; ID, direction and date are passed
    /// through as given, and subtitleFile may be empty when a video has none.
    /// </summary>
    public class LinkFiles
    {
        /// <summary>
        /// Row identifier of the link record, separate from the objectId of the map object the
        /// files belong to.
        /// </summary>
        public Int32 ID;
        public String videoFile;
        public String subtitleFile;
        public Int32 direction;
        public string date;
    }

    /// <summary>
    /// 受理量/结案量数据
    /// </summary>
    public class CaseCount
    {
        /// <summary>
        /// Received and completed cases are counted per date independently, so completedCount can
        /// exceed receivedCount when earlier cases close on that date.
        /// </summary>
        public string date;
        public Int32 receivedCount;
        public Int32 completedCount;
    }

    /// <summary>
    /// 热工质量排名数据
    /// </summary>
    public class CaseRate
    {
        /// <summary>
        /// Rates are held as preformatted strings, so they sort as text and must be parsed back
        /// before any numeric ranking.
        /// </summary>
        public string station;
        public string transferredRate;
        public string timelyRate;
        public string satisfiedRate;
    }

    /// <summary>
    /// 场站件数统计数据
    /// </summary>
    public class CaseCountByStation
    {
        /// <summary>
        /// 场站名
        /// </summary>
        public string stationName;
        /// <summary>
        /// 件数
        /// </summary>
        public Int32 count;
    }
    /// <summary>
    /// 应急相关事件数据返回数据对象
    /// </summary>
    public class EmergencyItem
    {
        /// <summary>
        /// 数据库自增ID
        /// </summary>
        public int ID;
        /// <summary>
        /// OID
        /// </summary>
        public int OID;
        /// <summary>
        /// 关联视频GUID
        /// </summary>
        public String guid;
        /// <summary>
        /// 位置
        /// </summary>
        public string position;
        /// <summary>
        ///  数据[事件名、数量等]
        /// </summary>
        public string data;
    }
    /// <summary>
    /// 应急物资信息数据返回对象
    /// </summary>
    public class EmergencyMaterialItem
    {
        /// <summary>
        /// 数据库主键 唯一
        /// </summary>
        public int ID;
        /// <summary>
        /// 名称
        /// </summary>
        public string name;
        /// <summary>
        /// 类型
        /// </summary>
        public string type;
        /// <summary>
        /// 数量
        /// </summary>
        public int count;
        /// <summary>
        /// 地址
        /// </summary>
        public string address;
        /// <summary>
        /// 负责人
        /// </summary>
        public string person;
        /// <summary>
        /// 录入时间
        /// </summary>
        public string time;
    }

    /// <summary>
    /// 应急预案信息数据返回对象
    /// </summary>
    public class EmgPlanItem
    {
        /// <summary>
        /// 数据库主键 唯一
        /// </summary>
        public int ID;
        /// <summary>
        /// 名称
        /// </summary>
        public string name;
        /// <summary>
        /// 类型
        /// </summary>
        public string type;
        /// <summary>
        /// 负责人
        /// </summary>
        public string person;
        /// <summary>
        /// 录入时间
        /// </summary>
        public string time;
        /// <summary>
        /// 漫游数据库编辑ID串 使用逗号分割
        /// </summary>
        public string roamIds;
        /// <summary>
        /// 现场数据ID
        /// </summary>
        public string siteDataId;
        /// <summary>
        /// 是否锁定
        /// </summary>
        public bool locked;
        /// <summary>
        /// 是否固化
        /// </summary>
        public bool solidified;

        /// <summary>
        /// 是否存在现场数据
        /// </summary>
        public bool hasSiteData;

    }
    /// <summary>
    /// 应急预案现场数据信息数据返回对象
    /// </summary>
    public class SiteDataItem
    {
        /// <summary>
        /// 应急预案ID
        /// </summary>
        public int planId;
        /// <summary>
        /// 数据ID
        /// </summary>
        public int id;
        /// <summary>
        /// 温度
        /// </summary>
        public string temperature;
        /// <summary>
        /// 火焰状态
        /// </summary>
        public string isFlame;
        /// <summary>
        /// 烟雾状态
        /// </summary>
        public string isSmoke;
        /// <summary>
        /// 报警状态
        /// </summary>
        public string isAlarm;
        /// <summary>
        /// 录入时间
        /// </summary>
        public string time;
        /// <summary>
        /// 应急等级
        /// </summary>
        public string level;
        /// <summary>
        /// 应急类型
        /// </summary>
        public string type;
        /// <summary>
        /// Carries no summary like its neighbours; it is stored and returned as a plain string, so
        /// any meaning depends on whatever writes it.
        /// </summary>
        public string reduced;
        /// <summary>
        /// 处置状态
        /// </summary>
        public string stepname;
        /// <summary>
        /// 漫游数据库编辑ID串 使用逗号分割
        /// </summary>
        public string roamData;
    }
    
    /// <summary>
    /// 应急事件填报接收数据
    /// </summary>
    public class EmergencyData
    {
        /// <summary>
        /// 属性值
        /// </summary>
        public Int32 oid;
        /// <summary>
        ///  数据[事件名、数量等]
        /// </summary>
        public string data;
        /// <summary>
        /// 位置
        /// </summary>
        public string position;
        /// <summary>
        /// 关联视频GUID
        /// </summary>
        public String guid;
        /// <summary>
        /// 事件类型
        /// </summary>
        public string type;
    }
    /// <summary>
    /// 应急物资信息录入数据
    /// </summary>
    public class EmergencyMaterialData
    {
        /// <summary>
        /// 数量
        /// </summary>
        public Int32 count;
        /// <summary>
        /// 类型
        /// </summary>
        public string type;
        /// <summary>
        /// 物资名称
        /// </summary>
        public string name;
        /// <summary>
        /// 存放地点
        /// </summary>
        public string address;
        /// <summary>
        /// 负责人
        /// </summary>
        public string person;
        /// <summary>
        /// 录入时间
        /// </summary>
        public string time;
    }

    /// <summary>
    /// 应急预案数据
    /// </summary>
    public class RoamData
    {
        /// <summary>
        /// 记录ID
        /// </summary>
        public Int32 ID;
        /// <summary>
        /// 方案名
        /// </summary>
        public string planName;
        /// <summary>
        /// 三维模型
        /// </summary>
        public string model;
        /// <summary>
        /// 路径漫游经过点串
        /// </summary>
        public string route;
        /// <summary>
        /// 是否可见“0”标示不可见，“1”标示可见
        /// </summary>
        public string isVisible;
        /// <summary>
        /// 视角偏移
        /// </summary>
        public string angel;
        /// <summary>
        /// 速度及视角转换速度，最低速度是0.1，逗号后的为视角转换速度
        /// </summary>
        public string speed;
        /// <summary>
        /// 是否永久循环
        /// </summary>
        public Int32 isLoop;
        /// <summary>
        /// 视线上下角度
        /// </summary>
        public string pitch;
        /// <summary>
        /// 视线左右角度
        /// </summary>
        public string heading;
        /// <summary>
        /// 视距
        /// </summary>
        public string range;
        /// <summary>
        /// 显示图层
        /// </summary>
        public string layerInfo;
    }
    /// <summary>
    /// Fence settings for the 3D scene; every value except ID is kept as text and has to be parsed
    /// by the consumer.
    /// </summary>
    public class FenceData
    {
        /// <summary>
        /// Record identifier, used like RoamData.ID to select or update a saved fence.
        /// </summary>
        public Int32 ID;
        public string planName;
        /// <summary>
        /// Heights are strings, so an empty or non-numeric value only shows up when the consumer
        /// parses it.
        /// </summary>
        public string maxHeight;
        public string wallType;
        /// <summary>
        /// The point list and heights are held as single strings, so their format has to agree with
        /// the code that builds and draws the fence.
        /// </summary>
        public string pointArr;
        public string minimumHeights;
        /// <summary>
        /// Kept as text like RoamData.speed, so the consumer does any parsing and range checking.
        /// </summary>
        public string speed;
    }
}
