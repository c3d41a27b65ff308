/*
 * Name, count and id list for one message category, held in public fields and set through the
 * constructor or one by one.
 */
namespace MapgisCity_BRITENIX_GL_Mobile
{
    public class MsgCountItem
    {
        public string ItemName;

        public int ItemCount;

        public string ItemIds;

        public MsgCountItem(){}
        public MsgCountItem(string ItemName,int ItemCount,string ItemIds)
        {
            this.ItemName = ItemName;
            this.ItemCount = ItemCount;
            this.ItemIds = ItemIds;
        }
    }
}
