/*
 * REST.PipesOMSMonthStaticInfo returns these records inside a Results wrapper that StaticsOper
 * fills. Every field is a string, with no logic and no defaults.
 */
namespace CityServer.VALVORIO.Model
{
    public   class PipesOMSMonthStaticModal
    {
        public string eventNo;

        public string sendTime;
        public string repairTime;
        public string repairAddress;
        public string pipeNum;
        public string beforePicture;
        public string afterPicture;


        public string area;
        public string position;
        public string material;
        public string reason;
        public string sendDept;
        public string reciveDept;

    }
}
