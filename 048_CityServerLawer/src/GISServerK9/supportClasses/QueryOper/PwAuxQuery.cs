/*
 * A request naming a layer, a feature and an auxiliary record; the feature ID is held as a string.
 */
namespace CityServer.Lawer.GISServerK9.supportClasses.QueryOper
{
    [System.Serializable]
    public class PwAuxQuery : BaseSerialOper
    {
        //图层id，要素id，附属数据id
        public int nLayerID;                   //图层ID
        public string nOID;                   //要素ID
        public int nAuxID;                    //附属数据ID
    }
}
