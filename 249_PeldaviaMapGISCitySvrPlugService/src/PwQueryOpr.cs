using System;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
	//查询方式定义
	//查询方式定义，前面是用名称描述，后面的是查询方式的枚举值描述，
	//应用方需要查询的方式是哪种则按照对应的枚举值填充QueryType参数。
	public enum QUERY_RTYPE : short
	{
        /// <summary>
        /// These values are not all powers of two. QUERY_LOCLIN (0x05) equals QUERY_RECT |
        /// QUERY_POLYGON, so do not test them as bit flags.
        /// </summary>
        QUERY_ALL = 0x00,			//全图查询
		QUERY_RECT = 0x01,			//矩形查询
		QUERY_CIRCLE = 0x02,		//圆查询
		QUERY_POLYGON = 0x04,		//多边形查询
		QUERY_LOCLIN = 0x05,		//线查询
		QUERY_POINT = 0x08,			//点查询
        QUERY_CONTION = 0x10,		//属性查询
	};

	[Serializable]
	public class PwQueryOpr : BaseSerialOper
	{
        //以下参数名很重要
        public long nCount;            /// DataLst  数组的长度
        public PwQueryLayer[] DataLst;	/// 查询的图层列表
		public short nQueryType;		///枚举值，查询的类型，比如，矩形，圆，多边形等；
		public short nGeomType;		    /// 查询位置集合的几何类型,点，线，面或是附属表
		/// <summary>
		/// rect and center are created up front, so they are never null even for query types that
		/// ignore them.
		/// </summary>
		public D_Rect rect = new D_Rect();
		public double dRad;				/// 半径 
		public D_Dot center = new D_Dot();
		public long nPolyLen;			/// 节点长度
        public D_Dot[] pPolyXY;			/// 横坐标 纵坐标
        public long nLineID;            /// 线查询的线ID
        public short bSpaceFlg;         /// BOOL类型0 = false, 1 = true; 是否 空间查询
        public short bMediaFlg;         /// BOOL类型0 = false, 1 = true; 媒体查询OID使用， 空间查询
        public short bAuxFlg;           /// BOOL类型0 = false, 1 = true; 附属表查询和多媒体查询AuxTableName使用
        public long nExtPara;           /// 扩充参数
        public string strExtPara;       /// 扩充参数

        public PwQueryOpr()
        {
            // Starts with one placeholder vertex at (0.1, 0.1), so nPolyLen matches pPolyXY.Length
            // and the array is never null.
            nPolyLen = 1;
            pPolyXY = new D_Dot[1];
            pPolyXY[0] = new D_Dot();
            pPolyXY[0].x = 0.1;
            pPolyXY[0].y = 0.1;
            // nCount must stay equal to DataLst.Length. By default it holds one layer entry whose
            // fields are all unset.
            nCount = 1;
            DataLst = new PwQueryLayer[1];
            DataLst[0] = new PwQueryLayer(); 
            bSpaceFlg = 0;
            bMediaFlg = 0;
            bAuxFlg = 0;
            nExtPara = 0;
            strExtPara = String.Empty;
        }
	}
}
