/*
 * Declares an empty public class with no members.
 */
namespace MapgisCity_PatrolRepair_ZS
{
    public class StatisticReportManage
    {
    }
}
