/*
 * Describes one collection work area: its integer key, its name, its responsible users' names and
 * IDs as strings, and its boundary as one flat coordinate string of X,Y pairs.
 */
namespace CityServer.TELBETRA.Model
{
    public class CollectModal
    {
        /// <summary>
        /// 主键
        /// </summary>
        public int ID;
        /// <summary>
        /// 作业区名称
        /// </summary>
        public string name;
        /// <summary>
        /// 作业区负责人名称
        /// </summary>
        public string userNames;
        /// <summary>
        /// 作业区负责人ID
        /// </summary>
        public string userIds;
        /// <summary>
        /// 作业区范围，由X1,Y1,X2,Y2.....Xn,Yn组成
        /// </summary>
        public string polygon;
    }
}
