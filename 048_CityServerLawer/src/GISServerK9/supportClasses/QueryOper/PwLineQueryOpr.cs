/*
 * A line query request in which the layer ID and feature ID are both strings.
 */
namespace CityServer.Lawer.GISServerK9.supportClasses.QueryOper
{
    [System.Serializable]
    public class PwLineQueryOpr : BaseSerialOper
    {
        public string strLayerID;           //查询图层
        public string strOID;               //查询要素ID
    }
}
