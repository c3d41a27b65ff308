/*
 * Reply from the authorize call: a success flag and a nested code.
 */
namespace CityServer.CalriTra.Model
{
    public class ResponseModal
    {
        public bool Suc;
        public ResultModal Result;
    }
}
