/*
 * Reply from the access-token call: a success flag and the token result.
 */
namespace CityServer.CalriTra.Model
{
    public class ResponseModal2
    {
        public bool Suc;
        public ResultModal2 Result;
    }
}
