/*
 * A patrol path request: the same fields as the class of the same name in LordaZoPlus, plus a date
 * split into day, month and year and a condition string.
 */
namespace CityServer.Lawer.GISServerK9.supportClasses.ProfileMap
{
    public class PwPatrolPathAnlyOper : BaseSerialOper
    {
        //分析
        public string strPathDot;               //巡检路径
        public double dRadius;                  //半径
        public int nLayerID;            //巡检图层ID
        public int nDay;                        //日
        public int nMonth;                      //月
        public int nYear;                       //年
        public string strCon;                   //巡检条件
    }
}
