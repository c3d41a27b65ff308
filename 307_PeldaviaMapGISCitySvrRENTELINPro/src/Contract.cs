/*
 * Defines the data shapes a GIS web service exchanges with its callers. The result wrappers pair
 * an IsSuccess flag and a Msg text with records, which are mostly lists of string-keyed
 * dictionaries or small row classes. The request classes hold parameters for feature collection
 * and layer queries. The wrappers start as failed with an empty message, and any list they carry
 * starts empty rather than null, so filling code only sets the flag on success and adds rows.
 * Within a DataContract class, DataMember members are written in ascending Order. PwQueryOpr
 * builds a default query whose arrays already agree with their count fields.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;

using Peldavia.MapgisK9.GisSever.Client.BasDefine;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;
using Peldavia.MapgisK9.GisSever.Client;

namespace Peldavia.MapGISCitySvr.RENTELINProjectBox
{
    /// <summary>
    /// A general operation result. Besides the status pair it can return a url, an sql text and a
    /// record count IdRcdNum, which stay null and 0 unless a caller sets them.
    /// </summary>
    [DataContract]
    public class Rnt
    {
        /// <summary>
        /// Only IsSuccess and Msg get explicit defaults, so a result returned untouched reads as a
        /// failure with an empty message rather than a null one.
        /// </summary>
        public Rnt()
        {
            IsSuccess = false;
            Msg = "";
        }
        /// <summary>
        /// Order values fix the element sequence in serialized output. Members sharing an Order
        /// fall back to name order.
        /// </summary>
        [DataMember(Order = 1)]
        public bool IsSuccess { get; set; }
        [DataMember(Order = 2)]
        public string Msg { get; set; }
        [DataMember(Order = 3)]
        public string url { get; set; }

        [DataMember(Order = 4)]
        public string  sql { get; set; }

        [DataMember(Order = 5)]
        public int IdRcdNum { get; set; } 
    }

    /// <summary>
    /// A user query result. Each dictionary in UserList is one record keyed by field name. RcdNum
    /// is a separate count left at 0 unless set, so nothing here makes it equal UserList.Count.
    /// </summary>
    [DataContract]
        public class QueryUserResult
        {
            /// <summary>
            /// Creating UserList here means a query with no hits still yields an empty list rather
            /// than null.
            /// </summary>
            public QueryUserResult()
            {
                IsSuccess = false;
                Msg = "";
                UserList = new List<Dictionary<string,string>>();
            }
            [DataMember(Order = 1)]
            public bool IsSuccess { get; set; }
            [DataMember(Order = 2)]
            public string Msg { get; set; }
            [DataMember(Order = 3)]
            public List<Dictionary<string, string>> UserList { get; set; }

            [DataMember(Order = 4)]
            public int RcdNum { get; set; } 
        }
        /// <summary>
        /// A field description result. Its status property is spelled isSuccess, and that spelling
        /// is the member name a client sees.
        /// </summary>
        public class GetTableFieldInfoResult
        {
            /// <summary>
            /// InfoList starts empty, so a table with no fields, or a lookup that sets nothing,
            /// returns an empty list.
            /// </summary>
            public GetTableFieldInfoResult()
            {
                isSuccess = false;
                Msg = "";
                InfoList = new List<TableFieldInfo>();
            }
            [DataMember(Order = 1)]
            public bool isSuccess { get; set; }
            [DataMember(Order = 2)]
            public string Msg { get; set; }

            [DataMember(Order = 3)]
            public List<TableFieldInfo> InfoList { get; set;}
        }

        /// <summary>
        /// One field description, held as a pair of strings. Both start empty rather than null.
        /// </summary>
        [DataContract]
        public class TableFieldInfo
        {
            public TableFieldInfo()
            {
                FieldName = "";
                FieldType = "";
            }
            [DataMember(Order = 1)]
            public string FieldName { get; set; }
            [DataMember(Order = 2)]
            public string FieldType { get; set; }
        }

        /// <summary>
        /// A project query result that uses field initializers instead of a constructor. Type has
        /// no initializer and stays null until set.
        /// </summary>
        [DataContract]
        public class GetProjectResult
        {
            [DataMember(Order = 1)]
            public bool IsSuccess = false;
            [DataMember(Order = 2)]
            public string Msg = "";

            [DataMember(Order = 3)]
            public int RcdNum = 0;

            /// <summary>
            /// DataContractSerializer does not run initializers or constructors when reading data
            /// back. On the receiving side, a payload without listInfo leaves it null.
            /// </summary>
            [DataMember(Order = 4)]
            public List<Dictionary<string, string>> listInfo = new List<Dictionary<string,string>>();

            [DataMember(Order = 5)]
            public string Type; 
        }


        /// <summary>
        /// A job list result with no serialization attributes. Each dictionary in JobList is one
        /// job record, and RcdNum is set independently of the list length.
        /// </summary>
        public class JobListResult
        {
            public bool IsSuccess = false;
            public string Msg = "";

            public int RcdNum = 0;

            public List<Dictionary<string, string>> JobList = new List<Dictionary<string, string>>();
        }

        /// <summary>
        /// The result of a collection operation. ID holds a single identifier, 0 by default, next
        /// to the returned rows in resultList.
        /// </summary>
        public class CollectionResult
        {
            public bool IsSuccess = false;
            public string Msg = "";

            public int ID = 0;

         
            public List<Dictionary<string, string>> resultList = new List<Dictionary<string, string>>();

        }

        /// <summary>
        /// A list result of typed rows. DisplayFieldList has no initializer, so it is null unless a
        /// caller fills it.
        /// </summary>
        public class ListResult
        {
            public bool IsSuccess = false;
            public string Msg = "";

            public int RcdNum = 0;

            public List<OneListResult> List = new List<OneListResult>();

            public string DisplayFieldList;         
        }

        /// <summary>
        /// One row of ListResult, made of five string members with no defaults. Each stays null
        /// until assigned.
        /// </summary>
        public class OneListResult
        {
            public string 抄表册号;
            public string 录入人;
            public string 录入时间;
            public string 区域中心坐标;
            public string 区域点;  
        }

        /// <summary>
        /// Has the same members as WorkloadResult, and both use OneWorkloadResult for their rows.
        /// </summary>
        public class ClassWorkloadResult
        {
            public bool IsSuccess = false;
            public string Msg = "";

            public List<OneWorkloadResult> list = new List<OneWorkloadResult>();
        }

        public class WorkloadResult
        {
            public bool IsSuccess = false;
            public string Msg = "";

            public List<OneWorkloadResult> list = new List<OneWorkloadResult>();
        }
        /// <summary>
        /// One workload row with two text members and four numeric ones that default to 0. A row
        /// added without figures therefore reports zeros rather than missing values.
        /// </summary>
        public class OneWorkloadResult
        {
            public string 名称;
            public string ID;

            public double 抄表区域面积;
            public int 抄表户数;
            public double 平均用气量;
            public double 总用气量;  

        }

        /// <summary>
        /// A statistics result whose rows are OrderResult entries. The list starts empty and the
        /// status starts as failed.
        /// </summary>
        public class StatOrderResult
        {
            public bool IsSuccess = false;
            public string Msg = "";

            public List<OrderResult> resultList = new List<OrderResult>();
        }

        /// <summary>
        /// One statistics row. The count member is an int that defaults to 0; the other three are
        /// strings that default to null.
        /// </summary>
        public class OrderResult
        {
            public string 服务所;
            public string 工单类型;
            public string 坐标;
            public int 数量;         
        }

        /// <summary>
        /// The constructor sets the status and list. The Order values here start at 0, unlike Rnt,
        /// which starts at 1.
        /// </summary>
        public class ServicePlaceInfoResult
        {
            public ServicePlaceInfoResult()
            {
                IsSuccess = false;
                Msg = "";
                list = new List<ServicePlaceInfo>();
            }
            [DataMember(Order=0)]
            public bool IsSuccess;
            [DataMember(Order = 1)]
            public string Msg;
            [DataMember(Order = 2)]
            public List<ServicePlaceInfo> list;
        }

        /// <summary>
        /// ID is an int while the other three members are strings, Geometry included, so geometry
        /// travels as text.
        /// </summary>
        public class ServicePlaceInfo
        {
            public int ID;
            public string Name;
            public string State;
            public string Geometry;
        }

        /// <summary>
        /// Follows the same status-and-list pattern as ServicePlaceInfoResult, but is marked as a
        /// data contract, so its three DataMember fields form its serialized contract.
        /// </summary>
        [DataContract]
        public class ClassInfoResult
        {
            public ClassInfoResult()
            {
                IsSuccess = false;
                Msg = "";
                list = new List<ClassInfo>();
            }
            [DataMember(Order = 0)]
            public bool IsSuccess;
            [DataMember(Order = 1)]
            public string Msg;
            [DataMember(Order = 2)]
            public List<ClassInfo> list;
        }

        /// <summary>
        /// Name and ID are both strings here, unlike ServicePlaceInfo, whose ID is an int.
        /// </summary>
        public class ClassInfo
        {
            public string Name;
            public string ID;
        }

        /// <summary>
        /// The constructor gives a failed status, an empty message and an empty list, so an
        /// overview with no entries still serializes a list.
        /// </summary>
        public class OverviewInfoResult
        {
            public OverviewInfoResult()
            {
                IsSuccess = false;
                Msg = "";
                list = new List<OverviewInfo>();
            }
            [DataMember(Order = 0)]
            public bool IsSuccess;
            [DataMember(Order = 1)]
            public string Msg;
            [DataMember(Order = 2)]
            public List<OverviewInfo> list;

        }

        /// <summary>
        /// bookNumber is an array with no initializer, so it is null until set. sum is an int
        /// defaulting to 0, and nothing here ties it to the array length.
        /// </summary>
        public class OverviewInfo
        {
            public string className;
            public string[] bookNumber;
            public int sum;
        }

        /// <summary>
        /// A detail result with the same defaults as OverviewInfoResult: failed, empty message,
        /// empty list.
        /// </summary>
        public class DetailInfoResult
        {
            public DetailInfoResult()
            {
                IsSuccess = false;
                Msg = "";
                list = new List<DetailInfo>();
            }
            [DataMember(Order = 0)]
            public bool IsSuccess;
            [DataMember(Order = 1)]
            public string Msg;
            [DataMember(Order = 2)]
            public List<DetailInfo> list;

        }

        /// <summary>
        /// Six string members with no defaults, each null until set.
        /// </summary>
        public class DetailInfo
        {
            public string bookNumber;
            public string reporter;
            public string reportTime;
            public string centerPoint;
            public string points;
            public string state;
        }

        /// <summary>
        /// An operation result that carries one bookNumber. With no constructor, IsSuccess starts
        /// false and Msg, type and bookNumber start null, not empty.
        /// </summary>
        public class MeterBookOperResult
        {
            [DataMember(Order = 0)]
            public bool IsSuccess;
            [DataMember(Order = 1)]
            public string Msg;
            [DataMember(Order = 2)]
            public string type;
            [DataMember(Order = 3)]
            public string bookNumber;
        }

    /// <summary>
    /// 外部类,属性列值类
    /// </summary>
    [Serializable]
    public class PwFieldValueOper : BaseSerialOper
    {
        /// <summary>
        /// The only member this class adds to BaseSerialOper. It carries one attribute value as
        /// text.
        /// </summary>
        public string strFieldValue;

    }
    /// <summary>
    /// 外部类,添加装备
    /// </summary>
    [Serializable]
    public class PwEquipmentCollectExOpr : BaseSerialOper
    {
        /// <summary>
        /// The object ID, 0 until set. Together with strCollectLayers and strFldName it makes up
        /// this request's own members.
        /// </summary>
        public long nOID;

        public string strCollectLayers;

        /// <summary>
        /// 采集配置中指定属性字段
        /// </summary>
        public string strFldName;

    }
    /// <summary>
    /// 添加元素类
    /// </summary>
    [Serializable]
    public class PwEquipmentCollectOpr : BaseSerialOper
    {
        /// <summary>
        /// 外接矩形
        /// </summary>
        public D_Rect rect = new D_Rect();
        /// <summary>
        /// 几何中心
        /// </summary>
        public D_Dot center = new D_Dot();
        /// <summary>
        /// 图层ID号
        /// </summary>
        public long nLayerID;
        /// <summary>
        /// 要素参数数据流 格式："名:值;名:值;名:值;……"
        /// </summary>
        public string strCollectLayers;
        /// <summary>
        /// 要素类型
        /// </summary>
        public short nGeomType;
        /// <summary>
        /// 半径
        /// O_FEAT_POINT时用到
        /// </summary>
        public double dRad;
        /// <summary>
        /// 线或多边形点串个数
        /// </summary>
        public long nPolyLen;
        /// <summary>
        /// 线或多边形点串
        /// 长度为nPolyPtCou，D_Dot类型
        /// O_FEAT_DOT时用到
        /// </summary>
        public D_Dot[] pPolyXY;
    }
    /// <summary>
    /// 开放数据类。定义开放数据的一般参数。
    /// </summary>
    [Serializable]
    public class PwLayerData
    {
        /// <summary>
        /// 数据类型 T_MapDataType ,0:normal,1:meta
        /// </summary>
        public short dataType;
        /// <summary>
        /// 数据ID号 normal默认是0即可,对于meta表示MapGIS图层的文件编号
        /// opendata分类序号，图层序号，系统分布的数据时不用编号。
        /// </summary>
        public long layerid;
        /// <summary>
        /// 子层号 normal默认是0即可,对于meta表示图层文件中的子图层编号可通过pwQuerySubLayerInfo接口查询到
        /// </summary>
        public long subLayer;
        /// <summary>
        /// The parameterless constructor leaves every field at 0. By the field descriptions that
        /// means normal data with default layer and sub-layer numbers, so a new instance already
        /// describes a normal-data request.
        /// </summary>
        public PwLayerData()
        {
        }
    }
    /// <summary>
    /// 查询图层参数类。定义查询图层的属性参数。
    /// </summary>
    [Serializable]
    public class PwQueryLayer : PwLayerData
    {
        /// <summary>
        /// 查询的条件表达式(选择语句)
        /// </summary>
        public string strCondition;
        /// <summary>
        /// 当返回记录数小于等于0时,可作为起始记录个数
        /// </summary>
        public long nSIndex;
        /// <summary>
        /// 返回记录个数n
        /// 返回记录个数>0,则返回n个记录
        /// 返回记录个数=0,则返回零的记录
        /// 返回记录个数<0,则返回全部记录
        /// </summary>
        public short nRcdNum;
        /// <summary>
        /// 是否返回全部字段(属性名).bRtnAll非0表示返回全部字段,此时strExtPara无效.
        /// 0表示不返回全部字段.
        /// 返回记录中字段信息的顺序：[OID],SystemFlds,...
        /// 第一个字段随图层数据类型确定,若是综合库图层,则返回OID字段,否则不返回OID字段.
        /// 其次为系统属性表中的其它字段(OID,FID,DeletedTag,...等8个字段类型),参见系统属性表结构介绍,属性表操作类(PoAttStruct)
        /// 最后为用户自定义属性字段,根据strExtPara的设置确定是否返回其它字段.
        /// </summary>
        public short bRtnAll;
        /// <summary>
        /// 从第几个记录开始查询.
        /// 如果<=1,则从第1个开始查询,否则按系统始终取值,取该值记录项之后的查询结果,该值必须>1;
        /// 如果图层是按关键字统计分类查询,则nIndex时开始查询的序号.
        /// </summary>
        public short nIndex;
        /// <summary>
        /// 查询字段，如果strExtPara是"*",则表示要查询所有字段,
        /// 否则,用逗号分开字段名组成的字符串,形如"AAA,BBB,CCC,……" 
        /// </summary>
        public string strExtPara;
        /// <summary>
        /// 视频链库操作中想要查询的分类编码编码的添加种类
        /// </summary>
        public long nExtPara;
    } 
    /// <summary>
    /// 查询操作类。定义查询操作参数。
    /// </summary>
    [Serializable]
    public class PwQueryOpr : BaseSerialOper
    {
        /// <summary>
        /// 查询返回矩形区域
        /// </summary>
        public D_Rect rect = new D_Rect();

        /// <summary>
        /// 查询相交矩形中心,以查询半径dRad为依据
        /// </summary>
        public D_Dot center = new D_Dot();

        /// <summary>
        /// 查询的图层数量
        /// </summary>
        public long nCount;

        /// <summary>
        /// 图层查询参数列表
        /// </summary>
        public PwQueryLayer[] DataLst;
        /// <summary>
        /// 查询方式
        /// </summary>
        public short nQueryType;
 
        /// <summary>
        /// 查询相交多边形类型. T_MapObjType-->O_FEAT_DOT:点,O_FEAT_LINE:线,O_FEAT_REGION:区
        /// </summary>
        public short nGeomType;

        /// <summary>
        /// 查询相交半径
        /// </summary>
        public double dRad;

        /// <summary>
        /// 相交多边形点串点数
        /// </summary>
        public long nPolyLen;

        /// <summary>
        /// 相交多边形点串
        /// </summary>
        public D_Dot[] pPolyXY;

        /// <summary>
        /// 分析的线ID
        /// </summary>
        public long nLineID;
        /// <summary>
        /// 添加是空间查询还是属性查找0是空间查询1是属性查找
        /// </summary>
        public short bSpaceFlg;
        /// <summary>
        /// 是否为多媒体图层,多媒体图层需要单独查询
        /// </summary>
        public short bMediaFlg;
        /// <summary>
        /// 是否联合查询
        /// </summary>
        public short bAuxFlg;
        /// <summary>
        /// 视频链库操作中想要查询的分类编码编码
        /// </summary>
        public long nExtPara;
        /// <summary>
        /// 要查询的类型字段
        /// </summary>
        public string strExtPara;

        /// <summary>
        /// Builds a query that is complete before any caller edits it. Each array holds exactly one
        /// element and its count field says 1. All flags are 0, which by bSpaceFlg's description
        /// selects a spatial query.
        /// </summary>
        public PwQueryOpr()
        {
            //传回序列时，空间查询部分的成员变量赋值
            nPolyLen = 1;
            // Creates a single non-null D_Dot at (0.1, 0.1) so that pPolyXY and nPolyLen agree. A
            // caller sending its own point string should replace both together.
            pPolyXY = new D_Dot[1];
            pPolyXY[0] = new D_Dot();
            pPolyXY[0].x = 0.1;
            pPolyXY[0].y = 0.1;
            // DataLst gets one PwQueryLayer whose numeric fields are all 0 and whose strings are
            // null. By the nRcdNum description, a count of 0 returns zero records, so callers set
            // that layer's fields before querying.
            nCount = 1;
            DataLst = new PwQueryLayer[1];
            DataLst[0] = new PwQueryLayer();
            // bMediaFlg and bAuxFlg at 0 mean a non-media layer and no joint query under their
            // descriptions. nExtPara at 0 carries no classification code.
            bSpaceFlg = 0;
            bMediaFlg = 0;
            bAuxFlg = 0;
            nExtPara = 0;
            // strExtPara is set to an empty string rather than left null. rect, center, nGeomType,
            // dRad, nQueryType and nLineID keep their defaults.
            strExtPara = string.Empty;


    }
 }
}
