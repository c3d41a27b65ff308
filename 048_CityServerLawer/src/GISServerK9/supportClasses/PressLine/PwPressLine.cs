namespace CityServer.Lawer.GISServerK9.supportClasses.PressLine
{
    /// <summary>
    /// Pressure line request over an area for ";"-separated layers and fields.
    /// </summary>
    [System.Serializable]
    public class PwPressLine:BaseSerialOper
    {
        /// <summary>
        /// 查询区域
        /// </summary>
        public D_Rect Rect;             //查询区域
        
        /// <summary>
        /// Output image size.
        /// </summary>
        public int nWidth;
        /// <summary>
        /// Output image height.
        /// </summary>
        public int nHeight;
        /// <summary>
        /// 图层ID，用分号隔开
        /// </summary>
        public string strLayerIDs;      //图层ID，用分号隔开
        /// <summary>
        /// 字段ID，用分号隔开
        /// </summary>
        public string strFldIDs;        //字段ID，用分号隔开
        /// <summary>
        /// Connection and SQL are passed as plain strings.
        /// </summary>
        public string strConnect;
        /// <summary>
        /// SQL text.
        /// </summary>
        public string strSQL;
    }
}
