/*
 * Holds a token reply made of a code string and a data object that the constructor creates; the
 * access token and user id inside that object start as null until set.
 */
namespace MapgisCity_BRITENIX_GL
{
    public class TokenResponse
    {
      
        public TokenResponse()
        {
            code = "";
            data = new TokenValue();
        }

        public string code { get; set; }
        public TokenValue data { get; set; }
    }

    public class TokenValue
    {
        public string access_token { get; set; }
        public string userId { get; set; }
    }

}
