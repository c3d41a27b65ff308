using System.Collections.Generic;
using System.Runtime.Serialization;
using CityServer.DataTypes;
using CityServer.IntegratedServer.supportClasses;

// The data shapes that the service's files use and that no file of the part holds, written from their
// callers: the members they set and read, no more. The result types that only the contract names (their
// operations are in REST.Pending.cs) have no members: nothing shows what they hold.
namespace CityServer.IntegratedServer
{
    /// <summary>
    /// One heat plant of the PIMS indexes (GetPIMSReDianChang): its place, the labels of its tips and its
    /// units in three groups (锅炉, 汽机, 热网).
    /// </summary>
    public class ReDianChang
    {
        public string stationName;
        public string x;
        public string y;
        public List<string> tipList = new List<string>();
        public List<ReDianChangClass> list = new List<ReDianChangClass>();
    }

    /// <summary>One group of a heat plant's units.</summary>
    public class ReDianChangClass
    {
        public string name;
        public List<ReDianChangRow> list = new List<ReDianChangRow>();

        public ReDianChangClass(string name)
        {
            this.name = name;
        }
    }

    /// <summary>One unit (SHB) of a heat plant with the readings of its group's kind.</summary>
    public class ReDianChangRow
    {
        public string ID;
        public string 名称;
        public string 流量;
        public string 压力;
        public string 温度;
        public string 进汽压力;
        public string 机电负荷;
        public string 抽汽压力;
        public string 排汽压力;
        public string 进汽量;
        public string 排汽量;
        public string 抽汽量;
        public string 排汽温度;
        public string 供水温度;
        public string 室外温度;
        public string 供水压力;
        public string 补水流量;
        public string 供水流量;
        public string 加热器进汽流量;
        public string 城北供汽流量;
        public string 城南供汽流量;
        public List<ReDianChangIndex> listIndex = new List<ReDianChangIndex>();
    }

    /// <summary>A reading of a unit and the sensor it comes from.</summary>
    public class ReDianChangIndex
    {
        public string name;
        public string sensorID;

        public ReDianChangIndex(string name, string sensorID)
        {
            this.name = name;
            this.sensorID = sensorID;
        }
    }

    /// <summary>The pipe statistics of one layer of a company's map (EquipmentCollect), kept in its table as JSON.</summary>
    public class SummaryData
    {
        public string mapServerName;
        public string companyName;
        public string layerId;
        public FeatureSet materialStatisticInfo;
        public FeatureSet diameterStatisticInfo;
        public FeatureSet equipmentCollectInfo;
        public FeatureSet ageStatisticInfo;
    }

    public partial class REST
    {
        [DataContract]
        public class HistoryScadaDatajm { }
    }

    /// <summary>A caption of the equipment queries' columns (GetSBQX...): its title and the key of the rows' values.</summary>
    public class CommonItem
    {
        public string name;
        public string value;

        public CommonItem(string name, string value)
        {
            this.name = name;
            this.value = value;
        }
    }

    /// <summary>The equipment queries' answer: the captions and one object a row.</summary>
    public class CommonResultData
    {
        public List<CommonItem> name;
        public List<Newtonsoft.Json.Linq.JObject> root = new List<Newtonsoft.Json.Linq.JObject>();
    }

    /// <summary>The registered gas users of a branch (分公司) by kind, in a month.</summary>
    public class UserCount
    {
        public string name;
        public int total;
        public int gsCount;
        public int jmCount;
        public int bglCount;
        public int dbCount;
        public int gyCount;
        public int gfCount;
        public int jqzCount;
        public int myCount;
        public int syCount;
        public int xsyCount;
        public int zgCount;
        public string date;
    }

    /// <summary>A branch's sales of one customer kind in a period, in ten thousands.</summary>
    public class XqlItem
    {
        public string fgs;
        public string khlx;
        public double xql;
        public string date;
    }

    /// <summary>A supplier's gas supplied against its plan.</summary>
    public class CompleteRate
    {
        public string name;
        public double ql;
        public double ljql;
        public string znjhql;
        public string tbql;
    }

    /// <summary>The dispatch table (GetDDTableData): the plants, booster stations, flow meters, water levels and quality.</summary>
    public class DDTableData
    {
        public WaterFactory factory;
        public PipePressureArea booster;
        public FlowmeterArea flowmeter;
        public HighWaterArea waterlevel;
        public WaterSampleQualityArea waterquality;
    }

    [DataContract]
    public class UserDiffData { }

    [DataContract]
    public class OfficeData { }

    [DataContract]
    public class GetWaterSupplySummaryResult { }

    [DataContract]
    public class publishDispatchReportResult { }

    [DataContract]
    public class DispatchReportItem { }

    [DataContract]
    public class FactoryPressureResultItem { }

    [DataContract]
    public class GetRealTimeAlarmResult { }

    [DataContract]
    public class GetHistoryAlarmResult { }

    [DataContract]
    public class GetAlarmInfoResult { }

    [DataContract]
    public class GetYuanShuiListResult { }
}

namespace CityServer.IntegratedServer.supportClasses
{
    /// <summary>A count of guarded projects of one type (全部: all of them).</summary>
    public class ProjectTypeNum
    {
        public string projectType;
        public int num;
    }

    /// <summary>One guarded project (工程监护) with the workflow's step it is at.</summary>
    public class ProjectCustodyInfoModel
    {
        public string id;
        public string eventNo;
        public string caseNo;
        public string projectType;
        public string projectName;
        public string dealStation;
        public string reporter;
        public string reportTime;
        public string constructionArea;
        public string constructionUnit;
        public string activeName;
    }

    /// <summary>A reading shown on the dispatch map (GetDDDisplay).</summary>
    public class DDData1 { }
}
