/*
 * Token details from the access-token reply; only AccessToken is read afterwards.
 */
namespace CityServer.CalriTra.Model
{
    public class ResultModal2
    {
        public string AccessToken;
        public string RefreshToken;
        public string ExpiresIn;
    }
}
