/*
 * Holds request objects for pipe accident and gas-stop analyses, all as plain public fields over
 * BaseSerialOper. PwAccidentOpr locates an incident by a point and a search rectangle.
 * PwAKSAccidentOpr extends it with separate start and end points and their boxes. PwSHAccidentOpr
 * identifies the incident by layer ID and object ID instead. Valve lists travel as strings of
 * OID~layerID pairs, while the stop-analysis requests use LayerID:OID lists or comma-separated
 * valve OIDs.
 */
namespace CityServer.Lawer.GISServerK9.supportClasses.IncidentOper
{
    [System.Serializable]
    public class PwAKSAccidentOpr : PwAccidentOpr
    {
        public D_Dot fpntDot;		        //起点
        public D_Rect dfRect; 			    //自定义起点检索框
        public D_Dot spntDot;		        //终点
        public D_Rect dsRect; 			    //自定义终点检索框
    }

    /// <summary>
    /// Does not derive from PwAccidentOpr: it repeats the valve, flag and export members but has no
    /// point, rectangle, Barrier or output rectangle.
    /// </summary>
    public class PwSHAccidentOpr : BaseSerialOper
    {
        public long nLayerID;       //上报事故的图层ID
        public long nObjID;         //上报事故的要素编号

        public string strOpenValves { get; set; } //被上报事故影响需要启闭阀门的信息，文本格式"阀门OID~阀门图层ID，..,阀门OID~阀门图层ID"，最后不含分隔符
		public string strCloseValves { get; set; } //被上报事故影响需要启闭阀门的信息文本格式"阀门OID~阀门图层ID，..,阀门OID~阀门图层ID"，最后不含分隔符
		public string strClosedValves { get; set; } //事故发生时的关阀列表，文本格式成"阀门OID~阀门图层ID，..,阀门OID~阀门图层ID"，最后不含分隔符

        public int IsOpenFlg { get; set; }
        public int bIsExport { get; set; } //1:导出事故分析的excel,0:不导出
		public int nExportType { get; set; } //0:导出关阀，1：导出开阀，2：导出关阀_失效

        public string strExtPara;
        public string LayerIDs;
        public int IsExact;
    }

    [System.Serializable]
    public class PwAccidentOpr : BaseSerialOper
    {
        public D_Dot pntDot;
        public D_Rect dRect;
        public string strExtPara;
        public string LayerIDs;
        public int IsExact;
        public string Barrier;       //是否添加观测对象  "999999"

        public string strOpenValves { get; set; } //被上报事故影响需要启闭阀门的信息，文本格式"阀门OID~阀门图层ID，..,阀门OID~阀门图层ID"，最后不含分隔符
        public string strCloseValves { get; set; } //被上报事故影响需要启闭阀门的信息文本格式"阀门OID~阀门图层ID，..,阀门OID~阀门图层ID"，最后不含分隔符
        public string strClosedValves { get; set; } //事故发生时的关阀列表，文本格式成"阀门OID~阀门图层ID，..,阀门OID~阀门图层ID"，最后不含分隔符

        public int IsOpenFlg { get; set; }
        public int bIsExport { get; set; } //1:导出事故分析的excel,0:不导出
        public int nExportType { get; set; } //0:导出关阀，1：导出开阀，2：导出关阀_失效
        public D_Rect dOutRect { get; set; }
    }

    /// <summary>
    /// Holds only an image path, exposed as an auto-property.
    /// </summary>
    public class PwScenePicOpr : BaseSerialOper
    {
        public string strPath { get; set; }//图片路径

    }

	/// <summary>
	/// 中压停气分析
	/// </summary>
	[System.Serializable]
	public class PwGetCoverRangeOpr : BaseSerialOper
	{
		/// <summary>
		/// For example, "5:101;5:102" names two features of layer 5.
		/// </summary>
		public string strInfo;  //传入的图层Id和要素Id串，格式为"LayerID:OID;LayerID:OID...LayerID:OID"
	}

	/// <summary>
	/// 高压停气爆管分析
	/// </summary>
	[System.Serializable]
	public class PwGHPressOpr : BaseSerialOper
	{
		public string strInfo;  //(传入的图层Id和要素Id串，格式为"LayerID:OID;LayerID:OID...LayerID:OID")
		/// <summary>
		/// Holds valve OIDs only, with no layer IDs, unlike the OID~layer pairs used by the
		/// accident requests.
		/// </summary>
		public string strExtPara;//失效关阀列表，格式为阀门的OID，用逗号隔开
	}
	
	/// <summary>
	/// 中压调压计算
	/// </summary>
	[System.Serializable]
	public class PwMidPressOpr : BaseSerialOper
	{
		/// <summary>
		/// 上报停气事故发生的位置点
		/// </summary>
		public D_Dot pntDot;
		/// <summary>
		/// 上报事故位置的的附近检索框
		/// </summary>
		public D_Rect dRect;
		public string strExtPara;//失效关阀列表，格式为阀门的OID，用逗号隔开
		/// <summary>
		/// 图层ID
		/// </summary>
		public string LayerIDs;
		/// <summary>
		/// 是否导出excell，1：导出，0：不导出
		/// </summary>
		public int bIsExport;
		/// <summary>
		/// 是否需要受控约束计算，0：不需要计算，1：需要计算
		/// </summary>
		public int bControlPress;
	}
}
