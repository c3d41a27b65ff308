/*
 * Base user fields, with int userID at 0 and every string at "", inherited by ApplyUserModel.
 */
namespace CityServer.Portal
{
    public class userModel
    {
        public int userID;

        public string userName;

        public string userNo;

        public string userMark;

        public string userImg;

        public userModel()
        {
            userID = 0;
            userName = "";
            userNo = "";
            userMark = "";
            userImg = "";
        }
    }
}
