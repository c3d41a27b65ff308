/*
 * Declares request and result shapes for hydraulic calculation. Requests derive from
 * BaseSerialOper and carry layer and object ids, names, simulation times or a config type. Results
 * group ids or numbers per layer, per type or per time. Every result constructor creates its list,
 * so lists are non-null on a new result. PwGetHydCalcResultOper and PwPressureChangeOper have no
 * constructor, so their strings start null. PlanType is the only type here built from properties
 * instead of fields.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using CityServer.DataTypes;
using CityServer.Lawer.GISServerK9.supportClasses;

namespace CityServer.Lawer.GISServerK9.supportClasses.HydCalc
{    
    /// <summary>
    /// 管线用水量设置（创建用水量）Operater
    /// </summary>
    [Serializable]
    public class PwDemandOper : BaseSerialOper
    {
        public long nLayerID;		/* 管线图层ID */
        public long nOID;		/* 管线ID */

        public PwDemandOper()
        {
            nLayerID = 0;
            nOID = 0;
        }
    }

    /// <summary>
    /// 修改指定要素的用水量信息
    /// </summary>
    [Serializable]
    public class PwEditDemandOper : BaseSerialOper
    {
        public long nLayerID;		/* 管线图层ID */
        public long nOID;		/* 管线ID */
        public string strDemandInfo; /* 用水数据拼串 */

        /// <summary>
        /// Ids start at 0 and strDemandInfo starts empty, so an unset request carries empty demand
        /// text rather than null.
        /// </summary>
        public PwEditDemandOper()
        {
            nLayerID = 0;
            nOID = 0;
            strDemandInfo = String.Empty;
        }
    }

    /// <summary>
    /// 模型数据修复和检查Operator
    /// </summary>
    [Serializable]
    public class PwModelConfigOper : BaseSerialOper
    {
        public long nConfigType;	//0:检查属性信息;参见EnSvrModelConfig数据类型

        public PwModelConfigOper()
        {
            nConfigType = 0;
        }
    }

    /// <summary>
    /// 模型强检查Operator
    /// </summary>
    [Serializable]
    public class PwModelCheckOper : BaseSerialOper
    {
        /// <summary>
        /// Adds no fields to BaseSerialOper; an instance carries only what the base class holds.
        /// </summary>
        public PwModelCheckOper()
        {
        }
    }

    [Serializable]
    public class PwBreakAnlyOper: BaseSerialOper
    {
        public string strLayerName; ///< 爆管的管线图层的名称
        public string strNo;		/* 爆管的线编号 */

        public PwBreakAnlyOper()
        {
            strLayerName = String.Empty;
            strNo = String.Empty;
        }
    }

    [Serializable]
    public class PwHydAnlyOper: BaseSerialOper
    {
	    public long nDay;                //模拟天数 0---27
	    public long nHour;                //模拟时 0--23
	    public long nMinute;                //模拟分钟 0---59

        /// <summary>
        /// nHour defaults to 1 while nDay and nMinute default to 0, so an unset request means day 0
        /// at 01:00. The class does not clamp values to the noted ranges.
        /// </summary>
        public PwHydAnlyOper()
        {
            nDay = 0;			//模拟天数 0---27
            nHour = 1;        //模拟时 0--23
            nMinute = 0;      //模拟分钟 0---59
        }
    }

    [Serializable]
    public class PwQualitySpreadAnlyOper : BaseSerialOper
    {
        public string strNo;		/* 爆管的线编号 */
        public long nHour;                //模拟时 0--23

        /// <summary>
        /// nHour also starts at 1 here, as in PwHydAnlyOper, and strNo starts empty rather than
        /// null.
        /// </summary>
        public PwQualitySpreadAnlyOper()
        {
            strNo = String.Empty;
            nHour = 1;        //模拟时 0--23
        }
    }

    [Serializable]
    public class ModelCheckRtn
    {
        public string checkName;
        public List<LayerDataItem> dataList;

        /// <summary>
        /// checkName and dataList start non-null, so a result can be filled by adding to dataList
        /// directly.
        /// </summary>
        public ModelCheckRtn()
        {
            checkName = String.Empty;
            dataList = new List<LayerDataItem>();
        }
    }

    [Serializable]
    public class LayerDataItem
    {
        public long nLayerID;
        public List<long> oidList;

        public LayerDataItem()
        {
            nLayerID = 0;
            oidList = new List<long>();
        }
    }

    [Serializable]
    public class BDCoorRtn
    {
        public string status;
        public List<XYCoor> result;

        /// <summary>
        /// status is held as a string, not a number, and result starts as an empty list of XYCoor
        /// points.
        /// </summary>
        public BDCoorRtn()
        {
            status = String.Empty;
            result = new List<XYCoor>();
        }
    }

    [Serializable]
    public class XYCoor
    {
        public double x;
        public double y;

        /// <summary>
        /// The explicit zeros match the defaults that double fields already have.
        /// </summary>
        public XYCoor()
        {
            x = 0;
            y = 0;
        }
    }

    [Serializable]
    public class HydBreakAnlyRtn
    {
        public string typeName; // 停水类型，如：水工报停等
        public List<BreakAnlyRtnItem> dataList; // 数据内容

        public HydBreakAnlyRtn()
        {
            typeName = String.Empty;
            dataList = new List<BreakAnlyRtnItem>();
        }
    }

    [Serializable]
    public class BreakAnlyRtnItem
    {
        public string layerName;
        public List<string> dataNoList;

        public BreakAnlyRtnItem()
        {
            layerName = String.Empty;
            dataNoList = new List<string>();
        }
    }

    [Serializable]
    public class SpreadAnlyRtn
    {
        public long nTime; // 分析时间
        public List<string> dataNoList; // 数据内容

        public SpreadAnlyRtn()
        {
            nTime = 0;
            dataNoList = new List<string>();
        }
    }

    /// <summary>
    /// Has no constructor: all four members are strings and stay null until set, and because the
    /// times are strings no date format is checked here.
    /// </summary>
    [Serializable]
    public class PwGetHydCalcResultOper : BaseSerialOper
    {
        public string strNumber;
        public string strTime;
        public string strTime1;
        public string strType;
    }

    /// <summary>
    /// Has the same members as PwGetHydCalcResultOper without strNumber, and also has no defaults.
    /// </summary>
    [Serializable]
    public class PwPressureChangeOper : BaseSerialOper
    {
        public string strTime;
        public string strTime1;
        public string strType;
    }

    [Serializable]
    public class PlanType
    {
        public PlanType()
        {
        }
        /// <summary>
        /// These are auto-properties with no initial values, so FieldName and FieldValue are null
        /// on a new instance.
        /// </summary>
        public string FieldName
        {
            get;
            set;
        }
        public string FieldValue
        {
            get;
            set;
        }
    }

}
