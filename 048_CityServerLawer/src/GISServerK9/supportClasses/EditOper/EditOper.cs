/*
 * Declares the request payloads for editing and checking network features, each deriving from
 * BaseSerialOper and holding only public fields. Several checks and batch edits share one
 * area-selection group: a geometry-type number, a rectangle, a centre with radius, and a polygon
 * point list with a separate point count. Other requests name features by layer id and object id,
 * or pack many ids into one delimited string. No constructor here sets anything, so strings and
 * lists start null and numbers start at 0.
 */
using System;
using System.Collections.Generic;
using CityServer.DataTypes;
using CityServer.Lawer.GISServerK9.supportClasses;

namespace CityServer.Lawer.GISServerK9.supportClasses.EditOper
{
    /// <summary>
    /// Carries the shared area group (nGeomType, rect, center with dRad, pPolyXY with nPolyLen)
    /// plus the layer ids as one string. Nothing in the class keeps nPolyLen equal to
    /// pPolyXY.Count, so both have to be filled to agree.
    /// </summary>
    [Serializable]
    public class PwCheckCaliberDot : BaseSerialOper
    {
        public int nGeomType;
        public CityServer.Lawer.GISServerK9.supportClasses.D_Rect rect;
        public CityServer.Lawer.GISServerK9.supportClasses.D_Dot center;
        public double dRad;
        public int nPolyLen;
        public System.Collections.Generic.List<CityServer.Lawer.GISServerK9.supportClasses.D_Dot> pPolyXY;
        public string nLayerIDList;
    }

    /// <summary>
    /// Has the same fields as PwCheckCaliberDot plus the integer Check, so the two shapes differ
    /// only in that field and their type name.
    /// </summary>
    [Serializable]
    public class PwCheckReducingDot : BaseSerialOper
    {
        public int nGeomType;
        public CityServer.Lawer.GISServerK9.supportClasses.D_Rect rect;
        public CityServer.Lawer.GISServerK9.supportClasses.D_Dot center;
        public double dRad;
        public int nPolyLen;
        public System.Collections.Generic.List<CityServer.Lawer.GISServerK9.supportClasses.D_Dot> pPolyXY;
        public string nLayerIDList;
        public int Check;
    }

    /// <summary>
    /// Many node OIDs travel in the single string strNodOIDs rather than a list; this class neither
    /// splits nor checks that string.
    /// </summary>
    [Serializable]
    public class PwBatchDeletePnt : BaseSerialOper
    {
        public long nLayerID;		/* 图层 O ID  */ 
        public string strNodOIDs;		/* 组接点OIDs  */ 

        public PwBatchDeletePnt()
        {
        }
    }

    [Serializable]
    public class PwCancelDiscardedOper : BaseSerialOper
    {
        public long nLayerID;		/* 图层 O ID 暂时不用，预留 */
        public string strOIDs;		/* 组废弃的管线OIDs，用半角‘, ’分割 */

        public PwCancelDiscardedOper()
        {
        }
    }

    /// <summary>
    /// Names two point features, each by a layer id and an object id. Layer ids are int and OIDs
    /// are long, unlike PwExtendNodToLineOper, which uses int for both.
    /// </summary>
    [Serializable]
    public class PwCombineDotsOper : BaseSerialOper
    {
        public int comDotLayerID0;	/* 第一个点的图层ID */
        public long comDotOID0;		/* 第一个点的oid */
        public int comDotLayerID1;	/* 第二个点的图层ID */
        public long comDotOID1;		/* 第二个点的oid */

        public PwCombineDotsOper()
        {
        }
    }

    /// <summary>
    /// All four identifiers are int, so an object id above Int32.MaxValue cannot be expressed in
    /// this request, unlike the long OIDs in PwCombineDotsOper.
    /// </summary>
    [Serializable]
    public class PwExtendNodToLineOper : BaseSerialOper
    {
        public int nNodLayerID;		/* 上点图层号 */
        public int nNodOID;		/* 上点oid */
        public int nLineLayerID;		/* 图层号 */
        public int nLineOID;		/* 线OID */

        public PwExtendNodToLineOper()
        {
        }
    }

    [Serializable]
    public class PwPipLineStateOpr : BaseSerialOper
    {
        public string strPipName;
        public string strStateFld;
        public string strInfluential;
        public string strNoInfluence;
        public PwPipLineStateOpr()
        {
        }
    }

    /// <summary>
    /// The field names differ here: the polygon list is pPolyXy and its count is nLenPoly, while
    /// the other requests in this file use pPolyXY and nPolyLen.
    /// </summary>
    [Serializable]
    public class PwThreeLinksCheckOpr : BaseSerialOper
    {
        public int nGeomType;		//1:range check 2::bound check
        public CityServer.Lawer.GISServerK9.supportClasses.D_Rect rect;
        public CityServer.Lawer.GISServerK9.supportClasses.D_Dot center;
        public double dRad;		//center and radius for range check
        public int nLenPoly;
        public System.Collections.Generic.List<CityServer.Lawer.GISServerK9.supportClasses.D_Dot> pPolyXy;	//to be checked
        public long	nLayerID;		//-1: not layer
        public int nCheck;

        public PwThreeLinksCheckOpr()
        {
        }
    }

    /// <summary>
    /// nOIDs is a string despite its n prefix, and the class holds whatever id list or identifier
    /// the caller puts there.
    /// </summary>
    [Serializable]
    public class PwCatchDiscardNetOper : BaseSerialOper
    {
        public long nLayerID;		///图层 O ID,当为接转临捕捉进行查询时是要素点的id号
        public string nOIDs;		///要素 O IDs,当为接转临捕捉进行查询时是要素点的空间范围（回复工程：改为geomID如JZL_G1102,或者为conditiontest）

        public PwCatchDiscardNetOper()
        {
        }
    }

    /// <summary>
    /// Identifies two features as layer id and OID pairs, with all four values stored as long.
    /// </summary>
    [Serializable]
    public class PwTopoAdjoinCheckOper : BaseSerialOper
    {
        public long nLayerID0;	/* 第一个要素图层ID */
        public long nOID0;	/* 第一个要素的oid */
        public long nLayerID1;	/* 第二个要素图层ID */
        public long nOID1;	/* 第二个要素的oid */

        public PwTopoAdjoinCheckOper()
        {
        }
    }

    /// <summary>
    /// Uses the same area group as PwCheckCaliberDot, but the layer selection is the single string
    /// strLayerID.
    /// </summary>
    [Serializable]
    public class PwToPoErrorCheckOpr : BaseSerialOper
    {
        public int nGeomType;		//1:range check 2::bound check
        public CityServer.Lawer.GISServerK9.supportClasses.D_Rect rect;
        public CityServer.Lawer.GISServerK9.supportClasses.D_Dot center;
        public double dRad;		//center and radius for range check
        public int nPolyLen;
        public System.Collections.Generic.List<CityServer.Lawer.GISServerK9.supportClasses.D_Dot> pPolyXY;	//多边形坐标串
        public string strLayerID;

        public PwToPoErrorCheckOpr()
        {
        }
    }

    /// <summary>
    /// Uses nRectType rather than nGeomType for the area kind, and adds a long layer id, a
    /// link-level string and an attribute condition.
    /// </summary>
    [Serializable]
    public class PwTopoLinkCheckOper : BaseSerialOper
    {
        public int nRectType;		//2:bound check
        public CityServer.Lawer.GISServerK9.supportClasses.D_Rect rect;
        public CityServer.Lawer.GISServerK9.supportClasses.D_Dot center;
        public double dRad;		//center and radius for range check
        public int nPolyLen;
        public System.Collections.Generic.List<CityServer.Lawer.GISServerK9.supportClasses.D_Dot> pPolyXY;	//多边形坐标串
        public long nLayerID;		//-1: not layer
        public string strLinkLevelList;	//dit sting for pipeline link level settings
        public string strAttCon;

        public PwTopoLinkCheckOper()
        {
        }
    }

    /// <summary>
    /// The area group and strCon together pick the features, and strAtt carries the attribute text;
    /// the layer id is an int.
    /// </summary>
    [Serializable]
    public class PwBatchEditAttOper : BaseSerialOper
    {
        public int nLayerID;		//要素图层ID
        public int nGeomType;		//区域操作的类型
        public CityServer.Lawer.GISServerK9.supportClasses.D_Rect rect;		//矩形
        public CityServer.Lawer.GISServerK9.supportClasses.D_Dot center;		//中心点
        public double dRad;		//中心点半径
        public int nPolyLen;		//多边形点个数
        public System.Collections.Generic.List<CityServer.Lawer.GISServerK9.supportClasses.D_Dot> pPolyXY;		//多边形坐标串
        public string strCon;		//查询条件
        public string strAtt;		//修改属性串

        public PwBatchEditAttOper()
        {
        }
    }

    /// <summary>
    /// Has the same fields as PwBatchEditAttOper, except that nOID names a reference feature where
    /// that class carries the attribute text strAtt.
    /// </summary>
    [Serializable]
    public class PwParamBurshOper : BaseSerialOper
    {
        public int nLayerID;		//要素图层ID
        public long nOID;		//刷参考要素oid
        public int nGeomType;		//区域操作的类型
        public CityServer.Lawer.GISServerK9.supportClasses.D_Rect rect;		//矩形
        public CityServer.Lawer.GISServerK9.supportClasses.D_Dot center;		//中心点
        public double dRad;		//中心点半径
        public int nPolyLen;		//多边形点个数
        public System.Collections.Generic.List<CityServer.Lawer.GISServerK9.supportClasses.D_Dot> pPolyXY;		//多边形坐标串
        public string strCon;		//查询条件

        public PwParamBurshOper()
        {
        }
    }


    /// <summary>
    /// nXYLen is an int here but a long in PwAddLocLinOper; in both classes it is a separate count
    /// that nothing ties to pXY.Count.
    /// </summary>
    [Serializable]
    public class PwUpdateLocLinOper : BaseSerialOper
    {
        public int nXYLen;
        public System.Collections.Generic.List<CityServer.Lawer.GISServerK9.supportClasses.D_Dot> pXY;
        public long nOID;		//定位线要素id
        public string strLocName;

        public PwUpdateLocLinOper()
        {
        }
    }

    [Serializable]
    public class PwAddLocLinOper : BaseSerialOper
    {
        public long nXYLen;
        public System.Collections.Generic.List<CityServer.Lawer.GISServerK9.supportClasses.D_Dot> pXY;
        public string strLevel;
        public string strLocName;

        public PwAddLocLinOper()
        {
        }
    }

    /// <summary>
    /// The point layer and the line layer are each given twice, as an id and as a name, and nothing
    /// here keeps the two in step.
    /// </summary>
    [Serializable]
    public class PwAddPntDevOper : BaseSerialOper
    {
        public int layerID;		/* 点要素层的图层ID */
        public string layerName;
        public double x;
        public double y;
        public int lineLayer;		/* 管线层的图层ID */
        public string lineLayerName;
        public int noLin;
        public string strAtt;

        public PwAddPntDevOper()
        {
        }
    }

    [Serializable]
    public class PwBatchDelOper : BaseSerialOper
    {
        public string delDataInfo;		/* 要删除的要素信息 */

        public PwBatchDelOper()
        {
        }
    }

    /// <summary>
    /// Points, lines and regions each get their own info string, and the single radius dradius
    /// applies to all three.
    /// </summary>
    [Serializable]
    public class PwCalculateBufferOper : BaseSerialOper
    {
        public string strDotsInfo;		/* 要生成缓冲区的点图层及点OID串 */
        public string strLineInfo;		/* 要生成缓冲区的线图层及线OID串 */
        public string strRegInfo;		/* 要生成缓冲区的面图层及面OID串 */
        public double dradius;		/* 要生成缓冲区的半径 */

        public PwCalculateBufferOper()
        {
        }
    }

    /// <summary>
    /// Holds the area group, with the kind in nRectType and the count as a long nPolyLen, together
    /// with task, node and user strings; nAction is a short.
    /// </summary>
    [Serializable]
    public class PwCreateNewTaskOper : BaseSerialOper
    {
        public string strLayerIDList;
        public int nRectType;		//1:range 2:bounnd
        public CityServer.Lawer.GISServerK9.supportClasses.D_Rect rect;
        public CityServer.Lawer.GISServerK9.supportClasses.D_Dot center;
        public double dRad;
        public long nPolyLen;
        public List<D_Dot> pPolyXY;
        public string strTaskName;
        public string strState;
        public string strRemark;
        public short nAction;		//判定是下一个节点还是新建节点
        public string strNodeName;
        public string strUserId;
        public string strInputPeople;
        public string strRegName;

        public PwCreateNewTaskOper()
        {
        }
    }

    [Serializable]
    public class PwDelLocLinOper : BaseSerialOper
    {
        public string strLocLin;		//待删除的定位线要素OID串，用逗号分隔

        public PwDelLocLinOper()
        {
        }
    }

    [Serializable]
    public class PwDelOper : BaseSerialOper
    {
        public int layerID;		/* 要抽稀的点要素层的图层ID */
        public string layerName;
        public int noEle;

        public PwDelOper()
        {
        }
    }

    [Serializable]
    public class PwEditLocLinOper : BaseSerialOper
    {
        public int nXYLen;
        public System.Collections.Generic.List<CityServer.Lawer.GISServerK9.supportClasses.D_Dot> pXY;
        public long nOID;		//定位线要素id
        public int bEditAtt;			//属性编辑是否成功，true:成功，false：失败
        public string strLevel;		//管线级别
        public string strFirstLoc;	//定位线对齐到公里网的第一级网格格网号
        public string strSecondLoc;	//定位线对齐到公里网的第二级网格格网号
        public string strThirdLoc;	//定位线对齐到公里网的第三级网格格网号
        public string strFourthLoc;	//定位线对齐到公里网的第四级网格格网号

        public PwEditLocLinOper()
        {
        }
    }

    /// <summary>
    /// geomID is a string even though it holds an OID, and the point count nXYLen is a long kept
    /// apart from pXY.Count.
    /// </summary>
    [Serializable]
    public class PwEditOper : BaseSerialOper
    {
        public int layerID;		/* 编辑的图层ID */
        public bool addnew;		/* 是否是添加新要素,true表示是添加新要素，false表示不是添加新要素 */
        public string geomID;		/* 编辑的要素OID */
        public long nXYLen;		/* 点数量 */
        public System.Collections.Generic.List<D_Dot> pXY;		/* 坐标串指针 */
        public string fieldkey;		/* 属性串键 */
        public string fieldvalue;		/* 属性串值 */

        public PwEditOper()
        {
        }
    }

    [Serializable]
    public class PwFieldExtOper : BaseSerialOper
    {
        public int layerID;       ///图层 ID

        public PwFieldExtOper()
        {
        }
    }

    [Serializable]
    public class PwFieldValueOper : BaseSerialOper
    {
        public string strFieldValue;		//按pt_type和mat_type的格式和取值范围串拼接,范例是：PT_TYPE:A,B,C;PT_KIND:test,test2,test3

        public PwFieldValueOper()
        {
        }
    }

    [Serializable]
    public class PwHanderTaskOper : BaseSerialOper
    {
        public int nCaseRcd;
        public string strUserIDs;		//such as:USER1,US1001,AB23M,CDD2,E8832
        public string strNodeName;
        public string strRemark;
        public string strUserName;

        public PwHanderTaskOper()
        {
        }
    }

    /// <summary>
    /// geomIDs is one string rather than a list. When not set, returnGeometry is false and outSR is
    /// 0.
    /// </summary>
    [Serializable]
    public class PwIDAskOper : BaseSerialOper
    {
        public int layerID;		/* 查询的图层ID */
        public string geomIDs;		/* 要查询的要素OIDs，要素OID间是逗号分隔，均为数字串 */
        public string searchText;		/* 查询条件语句 */
        public string searchFields;		/* 返回字段名 */
        public bool returnGeometry;	/* 结果中是否包括几何图形 */
        public int outSR;		/* 图形输出的空间参考系统 */

        public PwIDAskOper()
        {
        }
    }

    [Serializable]
    public class PwJoinOper : BaseSerialOper
    {
        public int layerID;       ///要素的图层ID
        public int OID;       ///要素的OID

        public PwJoinOper()
        {
        }
    }

    /// <summary>
    /// Identifies two nodes, each by layer id, layer name and int OID, plus the connecting line
    /// layer given by id and name and one attribute string.
    /// </summary>
    [Serializable]
    public class PwLinkTwoNodOper : BaseSerialOper
    {
        public int layerID1;		/* 上点要素层1 */
        public string layerName1;
        public int noNod1;		/* 上点要素1的OID */
        public int layerID2;		/* 上点要素层2 */
        public string layerName2;
        public int noNod2;		/* 上点要素2的OID */
        public int lineLayer;		/* 连接线要素层的图层ID */
        public string lineLayerName;
        public string strAtt;

        public PwLinkTwoNodOper()
        {
        }
    }

    [Serializable]
    public class PwMoveLocLinOper : BaseSerialOper
    {
        public string strLocLinOID;		//要素空间范围的OID串
        public double dx;		//图元移动的x偏移量
        public double dy;		//图元移动的y偏移量

        public PwMoveLocLinOper()
        {
        }
    }

    /// <summary>
    /// Unlike the other move requests, this one carries an absolute x, y position instead of dx, dy
    /// offsets.
    /// </summary>
    [Serializable]
    public class PwMoveNodToLineOper : BaseSerialOper
    {
        public int layerID;		/* 要移动的点要素层ID */
        public string layerName;
        public int noEle;
        public double x;
        public double y;
        public int lineLayer;		/* 线要素层的图层ID */
        public string LineLayerName;
        public int noLin;

        public PwMoveNodToLineOper()
        {
        }
    }

    /// <summary>
    /// PwMoveOper, PwMovePntOper, PwMoveSetOper and PwMoveLocLinOper all carry a dx, dy pair. They
    /// differ only in how the moved features are named: a layer id with an id string, a layer with
    /// an element number, or one packed info string.
    /// </summary>
    [Serializable]
    public class PwMoveOper : BaseSerialOper
    {
        public int nlayerID;
        public string strOIDInfo;		/* 要操作的要素信息 方式如下：1:34,35,36;2:35,64,45;3:34,23,78 */
        public double dx;
        public double dy;

        public PwMoveOper()
        {
        }
    }

    [Serializable]
    public class PwMovePntOper : BaseSerialOper
    {
        public int layerID;		/* 要移动的点要素层ID */
        public string layerName;
        public int noEle;
        public double dx;
        public double dy;

        public PwMovePntOper()
        {
        }
    }

    [Serializable]
    public class PwMoveSetOper : BaseSerialOper
    {
        public string moveDataInfo;		/* 要移动的要素信息 格式：【 图层ID：要素OID1；要素OID2】 */
        public double dx;
        public double dy;

        public PwMoveSetOper()
        {
        }
    }

    /// <summary>
    /// strDotUrl and strLinUrl appear in all three outer-data requests, so the check, import and
    /// open requests name the same pair of sources.
    /// </summary>
    [Serializable]
    public class PwOuterDataCheck : BaseSerialOper
    {
        public string strDotUrl;
        public string strLinUrl;
        public string strDotFileName;
        public string strLinFileName;
        public bool bCheckAll;
        public string strCheckType;

        public PwOuterDataCheck()
        {
        }
    }

    /// <summary>
    /// strDefDate is a plain string, so no date format is enforced by this class.
    /// </summary>
    [Serializable]
    public class PwOuterDataImportOper : BaseSerialOper
    {
        public string strDotUrl;
        public string strLinUrl;
        public int nImportType;
        public int nDateFldType;	//0:recd check type,
        public string strDefDate;	//custom date
        public string strNetName;	//dist net name to importing
        public string strLayerMap;	//layer mapping

        public PwOuterDataImportOper()
        {
        }
    }

    [Serializable]
    public class PwOuterDataOpen : BaseSerialOper
    {
        public string strDotUrl;
        public string strLinUrl;

        public PwOuterDataOpen()
        {
        }
    }
}
