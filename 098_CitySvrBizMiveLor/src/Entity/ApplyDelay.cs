/*
 * Delay request read by WaitGDList.ApplyDelay, with the target delay time kept as text.
 */
namespace CitySvr_Biz_MiveLor.Entity
{
    public class ApplyDelay
    {
        public string CaseNO;
        public int uid;
        public string name;
        public int GDID;
        public string meto;
        public string delayTime;
    }

    
}
