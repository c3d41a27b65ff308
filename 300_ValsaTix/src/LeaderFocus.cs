/*
 * Record linking a leader and a user login to one project, with a string follow flag.
 */
namespace ValsaTix
{
    public class LeaderFocus
    {
        public int ID { get; set; }

        public string leaderID { get; set; }

        public string projectID { get; set; }

        public string isFoucs { get; set; }  // 0 ,不关注，1 关注

        public string userName { get; set; }  //登录名


        public string userID { get; set; }
    }
}
