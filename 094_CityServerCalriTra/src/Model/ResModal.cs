/*
 * Shapes for the hotline submit reply: a success flag, plus a result string on success or an error
 * code and message on failure.
 */
namespace CityServer.CalriTra.Model
{
    public class ResModal
    {
        public bool Suc;
    }
    public class ResSuccessModal : ResModal
    {
        public string Result;
    }
    public class ResFailModal : ResModal
    {
        public string ErrCode;
        public string ErrMsg;
    }
}
