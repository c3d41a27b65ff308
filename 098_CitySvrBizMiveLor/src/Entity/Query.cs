/*
 * Search criteria, all strings: a start and end time, an address and handLevel.
 */
namespace CitySvr_Biz_MiveLor.Entity
{
    public class Query
    {
        public string startTime;
        public string endTime;
        public string address;
        public string handLevel;
    }
}
