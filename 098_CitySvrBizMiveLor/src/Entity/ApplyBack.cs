/*
 * Return request for a work order; WaitGDList.ApplyBack chooses its path by level.
 */
namespace CitySvr_Biz_MiveLor.Entity
{
    public class ApplyBack
    {
        public int level;
        public string CaseNO;
        public int uid;
        public string name;
        public int GDID;
        public string meto;
    }
}
