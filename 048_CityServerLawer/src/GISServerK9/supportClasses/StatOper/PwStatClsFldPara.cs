using System;

namespace CityServer.Lawer.GISServerK9.supportClasses.StatOper
{
    /// <summary>
    /// Total statistics extended with an auxiliary table name.
    /// </summary>
    [Serializable]
    public class PwAuxDataStatOpr : PwTotStatOpr
    {
        //附属数据的表名
        public string strAuxName;		//附属数据的表名
    }
    /// <summary>
    /// 管网统计：
    /// </summary>
    [Serializable]
    public class PwNodLengthStatOpr : BaseSerialOper
    {
        //起点~终点，默认以英文逗号隔开，结尾无逗号。
        public string FromToNod; 	//起点~终点，默认以英文逗号隔开，结尾无逗号。
        /// <summary>
        /// Meter nodes along the route, comma-separated with no trailing comma, for example "A,B".
        /// </summary>
        public string MiddleNods; 	//各个传运节点计量点，默认以英文逗号隔开，结尾无逗号。
    }
    /// <summary>
    /// Classification field for statistics; fldType 0 means single field, 1 multiple.
    /// </summary>
    [Serializable]
    public class PwStatClsFldPara :BaseSerialOper
    {
        /// <summary>
        /// 多字段统计-分类字段
        /// </summary>
        public string fldID;		//多字段统计-分类字段	区间统计-分类字段	单字段统计-统一字段
        /// <summary>
        /// 多字段统计-分类方式
        /// </summary>
        public int clsStyle;         //多字段统计-分类方式	区间统计-分类方式	单字段统计-统一方式
        /// <summary>
        /// 0-单字段，等于
        /// 0为单字段		1为多字段  
        /// </summary>
        public int fldType;		    //0-单字段，等于
        // 2-单字段，不等于	              0-等于	1-不等于
        public string sectData;      //多字段统计-分类区间集	区间统计-分类区间集	单字段统计-统一区间集 
    }
    /// <summary>
    /// Statistics request; clsFldNum and stFldNum count the entries of pClsFlds and stFlds, at most
    /// 10 for multiple fields.
    /// </summary>
    [Serializable]
    public class PwTotStatOpr:BaseSerialOper
    {
        /// <summary>
        /// 多字段：可为0，单字段：不能为0；
        /// 多字段数量不能大于10
        /// </summary>
        public int clsFldNum;//多字段：可为0，单字段：不能为0；
        // 多字段数量不能大于10；
        public System.Collections.Generic.List<PwStatClsFldPara> pClsFlds;	       //多字段统计-统计分组的表，单字段统计为null
        /// <summary>
        /// Should match the count of names in stFlds; a single-field statistic uses 1.
        /// </summary>
        public int stFldNum;         //多字段统计-统计项数：多字段统计项数不能大于10（可以为0），单字段统计的统一字段为1
        /// <summary>
        /// 对应字段名："L1,L2,L3","Count_Field,"
        /// </summary>
        public string stFlds;		    //对应字段名："L1,L2,L3";"Count_Field,";
        /// <summary>
        /// Parallel to stFlds; "33,33,33" gives one style per field.
        /// </summary>
        public string stStyle; 	    //对应统计方式："33,33,33","5,5";
        /// <summary>
        /// 1 means line and 2 means point; the existing comment conflicts on which is supported.
        /// </summary>
        public int dataType;	        //当前操作的数据类型。1，线；2，点。目前只支持2，线
        /// <summary>
        /// Main statistics layer.
        /// </summary>
        public int layerid;	        //主统计层ID
        /// <summary>
        /// -1 when no subordinate layer is used.
        /// </summary>
        public int subLayer;	        //从属统计层ID。默认-1.多字段统计分析不包含从属统计，即该字段为-1.
        /// <summary>
        /// Attribute condition.
        /// </summary>
        public string qCon;	        //属性条件查询
        /// <summary>
        /// Selects which region fields below apply.
        /// </summary>
        public int rType;	        //查询类型
        public D_Rect rect;             //范围框
        public D_Dot center;            //圆中心点
        public double rad;             //半径
        /// <summary>
        /// Should equal the count of pPolyXy points.
        /// </summary>
        public int lenPoly;	        //点数
        public System.Collections.Generic.List<D_Dot> pPolyXy;  //点串
        /// <summary>
        ///     默认-1。当dataType=2（线统计）时，nFlag有效。
		///             如果相交方式查询，线统计时，根据nFlag的值确认，线统计是整体的还是单段的。
		///             一个线查询对象只要相交则完整统计，一个线查询对象相交几段则分段统计。
        /// </summary>
        public int linNO;            //默认-1。当dataType=2（线统计）时，nFlag有效。
                                        //如果相交方式查询，线统计时，根据nFlag的值确认，线统计是整体的还是单段的。
                                        //一个线查询对象只要相交则完整统计，一个线查询对象相交几段则分段统计。
        public int precision;	        //精度，0:90%;1:50%
    }

}
