using Robot;
using NPOI.HSSF.Util;
using NPOI.HSSF.UserModel;
using TelnoDex;
using CityWorkFlowPublicTableUtilsLib;
using System.Data.SqlClient;
namespace MapgisCity_PatrolRepair_Lordazo
{
    public partial class StatisticReportOper
    {
    }
}
