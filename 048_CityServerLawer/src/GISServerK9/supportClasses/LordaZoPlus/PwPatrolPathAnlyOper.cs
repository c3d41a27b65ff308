/*
 * A patrol path analysis request made of path text, a radius and one layer ID.
 */
namespace CityServer.Lawer.GISServerK9.supportClasses.LordaZoPlus
{
    public class PwPatrolPathAnlyOper : BaseSerialOper
    {
        //分析
        public string strPathDot;               //巡检路径
        public double dRadius;                  //半径
        public int nLayerID;            //巡检图层ID
    }
}
