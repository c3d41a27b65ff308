/*
 * Plain data-holder classes with public fields only, arranged as nested result shapes: a wrapper
 * holds a status string and a content object, and the content holds a list or map of item records.
 * Most constructors set strings to empty, numbers to zero and lists to new empty lists. A fresh
 * wrapper therefore already has a full chain down to an empty item list, and code can call Add on
 * it without null checks. Values that look numeric, such as totals, flows and coordinates, are
 * mostly kept as strings. realDateList is shared by two shapes: the per-point map in realDate and
 * the result list in Content.
 */
using System.Collections.Generic;

namespace CityServer.Common.supportClasses
{
    /// <summary>
    /// Envelope for a list of user records; success and total are strings rather than bool or int,
    /// and all four fields start non-null.
    /// </summary>
    public class userData
    {
        public string success;
        public string message;
        public string total;
        /// <summary>
        /// The element type is the lowercase data class declared just below.
        /// </summary>
        public List<data> data;
        public userData()
        {
            this.success = "";
            this.message = "";
            this.total = "";
            this.data = new List<data>();
        }

    }
    /// <summary>
    /// One user record; it has no constructor, so every field starts as null.
    /// </summary>
    public class data
    {
        public string userAddress;
        public string installDate;
        public string SIM;
        public string meterType;
        public string imei;
        public string meterCode;
        public string pipe;
        public string userType;
        public string userName;
        public string userNumber;
        public string tenant_nId;
        public string userCode;
    }

    /// <summary>
    /// Wrapper whose content starts as an empty PartitionInfoContent, so content.partitionInfos can
    /// be read or added to at once.
    /// </summary>
    public class PartitionInfo
    {

        public string status;
        public PartitionInfoContent content;
        public PartitionInfo()
        {
            status = "";
            content = new PartitionInfoContent();
        }

    }
    public class PartitionInfoContent
    {
        public List<partitionInfos> partitionInfos;
        public PartitionInfoContent()
        {
            this.partitionInfos = new List<partitionInfos>();
        }

    }
    /// <summary>
    /// One partition record, with its list of attribute entries in staticList.
    /// </summary>
    public class partitionInfos
    {
        public long piId;
        public long entityId;
        public long tenantId;
        /// <summary>
        /// esaId and piValue are nullable, but the constructor sets them to 0, so a fresh object
        /// shows 0 here; only an explicit assignment makes them null.
        /// </summary>
        public long? esaId;
        public int? piValue;
        public List<staticList> staticList;
        public string priReviseTime;
        public int priReviseType;
        public partitionInfos()
        {
            piId = 0;
            entityId = 0;
            tenantId = 0;
            esaId = 0;
            piValue = 0;
            this.staticList = new List<staticList>();
            priReviseTime = "";
            priReviseType = 0;
        }

    }
    /// <summary>
    /// Describes one attribute (its code, name, field type, limits and flags) together with the
    /// value it holds in infoValue.
    /// </summary>
    public class staticList
    {
        public long esaId;
        public long entityId;
        public string entityName;
        public string esaCode;
        public string esaName;
        /// <summary>
        /// Two fields are declared on this one line: esaNum and fieldTypeId.
        /// </summary>
        public int esaNum; public long fieldTypeId;
        public string fieldTypeName;
        public bool esaIsFix;
        public int? esaDicId;
        public string esaDicName;
        public long? esaInputId;
        public string esaInputName;
        public string esaValue;
        public bool esaIsVisable;
        public bool esaIsSearch;
        public bool esaIsSort;
        public bool esaIsEnable;
        public bool esaIsDelete;
        public bool esaIsNull;
        public int? esaMaxlength;
        public string esaMinvalue;
        public string esaMaxvalue;
        public string esaDefault;
        public string esaUnit;
        public long tenantId;
        public string esaIsOnly;


        public string infoValue;
        public string infoValueCode;//添加一个属性字段 



        public staticList()
        {
            esaId = 0;
            entityId = 0;
            entityName = "";
            esaCode = "";
            esaName = "";
            esaNum = 0;
            fieldTypeId = 0;
            fieldTypeName = "";
            esaIsFix = false;
            esaDicId = 0;
            esaDicName = "";
            esaInputId = 0;
            esaInputName = "";
            esaValue = "";
            // Visible, searchable and enabled default to true; sortable, deletable, nullable and
            // fixed default to false.
            esaIsVisable = true;
            esaIsSearch = true;
            esaIsSort = false;
            esaIsEnable = true;
            esaIsDelete = false;
            esaIsNull = false;
            esaMaxlength = 0;
            // The min value, the max value and esaIsOnly start as null rather than empty, unlike
            // the other strings in this constructor.
            esaMinvalue = null;
            esaMaxvalue = null;
            esaDefault = "";
            esaUnit = "";
            tenantId = 0;
            esaIsOnly = null;
            infoValue = "";
            infoValueCode = "";
        }

    }


    /// <summary>
    /// Same wrapper pattern as PartitionInfo, here for the drawn shapes of partitions.
    /// </summary>
    public class PartitionInfoSpaceData
    {

        public string status;
        public PartitionInfoSpaceDataContent content;
        public PartitionInfoSpaceData()
        {
            status = "";
            content = new PartitionInfoSpaceDataContent();
        }

    }
    public class PartitionInfoSpaceDataContent
    {
        public List<partitionSpaceDatas> partitionSpaceDatas;
        public PartitionInfoSpaceDataContent()
        {
            this.partitionSpaceDatas = new List<partitionSpaceDatas>();
        }

    }
    /// <summary>
    /// One drawn partition shape: geom carries its geometry as text, while colour and dasharray
    /// carry its style.
    /// </summary>
    public class partitionSpaceDatas
    {
        public int id;
        public string geom;
        public string name;
        public long flagid;
        public int colour;
        public int dasharray;//线条的样式
        public string geomInfo;//添加的元素
        public partitionSpaceDatas()
        {
            id = 0;
            geom = "";
            name = "";
            flagid = 0;
            colour = 0;
            // dasharray starts at 1, the only non-zero numeric default in this class.
            dasharray = 1;
            geomInfo = "";
        }

    }

    //GisMapInfoResult

    public class GisMapPointInfo
    {

        public string status;
        public GisMapPointInfocontent content;
        public GisMapPointInfo()
        {
            status = "";
            content = new GisMapPointInfocontent();
        }

    }
    public class GisMapPointInfocontent
    {
        public List<pointInfos> pointInfos;
        public GisMapPointInfocontent()
        {
            this.pointInfos = new List<pointInfos>();
        }

    }
    /// <summary>
    /// One map point; latitude and longitude are strings, so callers must parse them if they need
    /// numbers.
    /// </summary>
    public class pointInfos
    {
        public string pointId;
        public string pointtype;
        public string pointName;
        public string latitude;
        public string longitude;
        public pointInfos()
        {
            pointId = "";
            pointtype = "";
            pointName = "";
            latitude = "";
            longitude = "";
        }

    }
    //GisMapRealDateResult
    public class GisMapRealDate
    {
        public string status;
        public GisMapRealDatecontent content;
        public GisMapRealDate()
        {
            status = "";
            content = new GisMapRealDatecontent();
        }

    }
    public class GisMapRealDatecontent
    {
        public realDate realDate;
        public GisMapRealDatecontent()
        {
            this.realDate = new realDate();
        }

    }
    /// <summary>
    /// Real-time data: areaRealDate is a single string, while pointRealDate maps a string key to
    /// that key's list of readings.
    /// </summary>
    public class realDate
    {
        public string areaRealDate;
        /// <summary>
        /// A fresh instance has an empty map, so each key needs its own list created before
        /// readings can be added under it.
        /// </summary>
        public Dictionary<string, List<realDateList>> pointRealDate;

        public realDate()
        {
            areaRealDate = "";
            pointRealDate = new Dictionary<string, List<realDateList>>();
        }

    }



    /// <summary>
    /// A result with a status, a notice message, and a content of readings plus a count; all three
    /// are created in the constructor.
    /// </summary>
    public class ResultContent
    {
        public string status;
        public RMessage message;
        public Content content;
        public ResultContent()
        {
            status = "";
            content = new Content();
            message = new RMessage();
        }

    }
    /// <summary>
    /// notice has no default and starts as null.
    /// </summary>
    public class RMessage
    {
        public string notice;
    }
    public class Content
    {
        public List<realDateList> result;
        /// <summary>
        /// count is set on its own and is not computed from result, so it can differ from
        /// result.Count.
        /// </summary>
        public int count;
        public Content()
        { result = new List<realDateList>(); }

    }
    //pointRealDataValue
    public class realDateList
    {
        public string meterCode;
        public string collectedTime;
        public string instantFlow;
        public string cumulativeFlow;
        public string positiveCumulativeFlow;
        public string negativeCumulativeFlow;
        public string pressure;
        /// <summary>
        /// The constructor sets every field except collectedTime to an empty string; collectedTime
        /// starts as null.
        /// </summary>
        public realDateList()
        {
            meterCode = "";
            instantFlow = "";
            cumulativeFlow = "";
            negativeCumulativeFlow = "";
            positiveCumulativeFlow = "";
            pressure = "";
        }
    }

    /// <summary>
    /// 图层定位后查询属性信息
    /// </summary>
    public class EquitmentQueryItem
    {
        /// <summary>
        /// Identifies one feature: the layer name, and the oid of the feature within that layer.
        /// </summary>
        public string layerName;

        public string oid;
    }

    /// <summary>
    /// Attribute set of a located equipment feature; every value, length and radius included, is a
    /// string, and with no constructor all of them start as null.
    /// </summary>
    public class EquitmentInfo
    {
        public string id;

        public string guardianshipRoad;

        public string pipeRadius;

        public string pipeMaterial;

        public string address;

        public string length;

        public string remarks;

        public string code;

        public string name;

        public string caliber;

        public string type;

    }

    /// <summary>
    /// One life-cycle entry: the operation type, the equipment type, who did it and when, all as
    /// strings.
    /// </summary>
    public class LifeCycle
    {
        public string oprType;
        /// <summary>
        /// 井
        /// 管道
        /// 水表
        /// 消火栓
        /// </summary>
        public string equipmentType;
        
        public string oprUser;

        public string oprTime;

    }

    /// <summary>
    /// A knowledge category, identified by an integer id.
    /// </summary>
    public class CivKnowledgeClassify
    {
        public int id;

        public string classify;
    }

    /// <summary>
    /// A knowledge article: classify holds the category as text rather than a CivKnowledgeClassify
    /// id, and attechment, a string-to-string map, is never created here, so it starts as null.
    /// </summary>
    public class CivKnowledgeInfo
    {
        public int id;
        public string classify;

        public string title;
        /// <summary>
        /// 内容
        /// </summary>
        public string content;
        /// <summary>
        /// 发布人
        /// </summary>
        public string author;
        /// <summary>
        /// 附件
        /// </summary>
        public IDictionary<string,string> attechment;
        /// <summary>
        /// 创建时间
        /// </summary>
        public string createtime;

    }
}
