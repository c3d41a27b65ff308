namespace CityServer.Lawer.GISServerK9.supportClasses.ProfileMap
{
    /// <summary>
    /// Health table structure change; nType picks delete, add or rename of strFldName.
    /// </summary>
    public class PwUpdateHealthTblStruOper : BaseSerialOper
    {
        /// <summary>
        /// 更新图层ID
        /// </summary>
        public int nLayerID;                
        /// <summary>
        /// 0：删除字段，1：添加字段，2：修改字段名
        /// </summary>
        public int nType;
        /// <summary>
        /// 字段名
        /// </summary>
        public string strFldName;
    }
}
