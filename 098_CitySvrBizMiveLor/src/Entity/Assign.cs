/*
 * One dispatch item for WaitGDList.Assign; the first item's level picks the branch for the whole
 * batch.
 */
namespace CitySvr_Biz_MiveLor.Entity
{
    public class Assign
    {
        //1表示站长，其他为施工队长
        public string level;

        public int uid;
        public int GDID;
        public int toID;
        //区域区长ID
        public string innerAreaManagerID;
        public string meto;
    }
}
