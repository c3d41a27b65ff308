/*
 * A request giving two road names whose crossing position is wanted.
 */
namespace CityServer.Lawer.GISServerK9.supportClasses.QueryOper
{
    [System.Serializable]
    public class PwGetRoadCrosPosOpr : BaseSerialOper
    {

        public string strRoadName1;//第一条道路的内容
        public string strRoadName2;//第二条道路的内容
    }
}
