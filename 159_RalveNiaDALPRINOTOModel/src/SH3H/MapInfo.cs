/*
 * Links a work order number to an image file name and URL with a GIS point; coordinates start at 0
 * and strings start empty.
 */
namespace RalveNia.DAL.PRINOTO_Model.SH3H
{
    public class MapInfo
    {
        public MapInfo()
        {
            Customserviceid = "";
            FileName = "";
            URL = "";
            GISX = 0;
            GISY = 0;
        }
        public string Customserviceid { get; set; }
        public string FileName { get; set; }
        public string URL { get; set; }
        public double GISX { get; set; }
        public double GISY { get; set; }
    }
}
