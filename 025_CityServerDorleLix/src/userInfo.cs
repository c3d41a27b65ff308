/*
 * Person record with five string fields named in Chinese, all of which start null.
 */
namespace CityServer.DorleLix
{
    public class userInfo
    {
        public string 单位;
        public string 姓名;
        public string 联系电话;
        public string 职务;
        public string 录入时间;

    }
}
