namespace CityServer.Lawer.GISServerK9.supportClasses.PrintMapNew
{
    /// <summary>
    /// Print preview request: paper, layers, area, layout text and optional custom template.
    /// </summary>
    [System.Serializable]
    public class PwPrintPreviewOper : BaseSerialOper
    {
        /// <summary>
        /// Paper name, held apart from the short height, width and direction values.
        /// </summary>
        public string strPapreName;                  //纸张大小
        /// <summary>
        /// Paper size, direction and quality are shorts.
        /// </summary>
        public short nPaperHigh ; //纸张高度
        public short nPaperWidth ;//纸张宽度
        public short nDirection  ;//纸张方向
        public short nPrintQuality ;//打印质量
        /// <summary>
        /// Preview flag.
        /// </summary>
        public int bPrintView ; //预览标志
        /// <summary>
        /// Layer information for the print as one string.
        /// </summary>
        public string strPrintLayerInfo ;//图层对象信息
        /// <summary>
        /// Map area to print.
        /// </summary>
        public D_Rect rect;                         //矩形
        /// <summary>
        /// Frame type is a long here, while PwPrintOpr uses an int.
        /// </summary>
        public long framType;
        /// <summary>
        /// Layout flags and text, as in PwOutPutOpr.
        /// </summary>
        public int bLabelText ;//输出图面文字
        public int bScaleText ;//输出比例尺
        public int nUnit ;     //比例尺单位
        public string strCaption ;//标题
        public string strSubhead ;//副标题
        public string strSecurity ;//密级
        public string strAuthority;//制表机关
        public string strSource   ;//资料来源
        public string strPerson   ;//制表时间
        /// <summary>
        /// Link table fields, as in PwOutPutOpr.
        /// </summary>
        public string strLinkTable;//链细表字段
        /// <summary>
        /// Flag choosing manually entered link table values.
        /// </summary>
        public int bManualLinkTable;//是否手动录入链细表
        //自定义模板出图
        public string strTmplName;//模板名称
        /// <summary>
        /// Template content paired with strTmplName.
        /// </summary>
        public string strTmplInfo;//模板内容
    }
}
