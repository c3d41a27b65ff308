/*
 * Records excavation measurements for one case: work amount, length, width, depth and volume. Each
 * value is a string that starts empty, so Volume is stored as given and is never computed here
 * from the other dimensions.
 */
namespace MapgisCity_BRITENIX_Product
{
    public class EarthVolume
    {
        public EarthVolume()
        {
            ID = "";
            CaseID = "";
            WorkDay = "";
            Longth = "";
            Width = "";
            Height = "";
            Volume = "";

        }
        //ID
        public string ID { get; set; }
        //案件ID
        public string CaseID { get; set; }
        //工作量
        public string WorkDay { get; set; }
        //长度
        public string Longth { get; set; }
        //坑宽
        public string Width { get; set; }
        //深度
        public string Height { get; set; }
        //土方量
        public string Volume { get; set; }
    }
}
