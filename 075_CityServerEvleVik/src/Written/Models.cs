namespace CityServer.EvleVik.Model
{
    /// <summary>
    /// A case of the overview boxes (EventManageOperSY fills it): the case manager's case item with the
    /// repair's review columns of the leak repair cases (its state is the case item's caseState).
    /// </summary>
    public class CaseItemSY : TelnoDex.CaseItem
    {
        public string repairTime;
        public string repairPlace;
        public string material;
        public string caliber;
        public string inspectionMode;
        public string leakageMode;
        public string position;
        public string leakageReason;
        public string repairman;
        public string Situation;
    }

    /// <summary>
    /// One value of the column counted by StatisticsOper.GetCaseRepairInfo and its number of repair cases.
    /// </summary>
    public class CaseRepairModel
    {
        public string 类型;
        public string 总数;
    }
}
