/*
 * Plain data holder for one attachment record: an integer ID, file name, float file size, and
 * strings for creation time, user id and path.
 */
namespace MapgisCity_WorkFlow.Code.Entity
{
   public class Attachment
    {
        public int ID { get; set; }
        public string fileName { get; set; }
        public float fileSize { get; set; }
        /// <summary>
        /// createTime
        /// </summary>
        public string createTime { get; set; }
        /// <summary>
        /// userid
        /// </summary>
        public string userid { get; set; }
        /// <summary>
        /// 路径
        /// </summary>
       public string path { get; set; }

    }
}
