/*
 * Describes an update to a meter group: an operation code, the group number and a GIS point.
 */
namespace RalveNia.DAL.PRINOTO_Model.SH3H
{
    /// <summary>
    /// 抄表线更新信息实体
    /// </summary>
    public class MeterGroupUpdateInfo
    {
        public MeterGroupUpdateInfo()
        {
            // OperCode starts at -1 and the coordinates start at 0.
            OperCode = -1;
            MeterGroupNo = "";
            GISX = 0;
            GISY = 0;
        }

        public int OperCode { get; set; }

        public string MeterGroupNo { get; set; }

        public double GISX { get; set; }

        public double GISY { get; set; }
    }
}
