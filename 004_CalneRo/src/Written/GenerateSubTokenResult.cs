namespace PeldaviaCitySys_Result
{
    /// <summary>
    /// The answer of a site's services.svc/GeneratSubToken (074's: success, token, message), as 004's GetToken reads
    /// it and hands it on. Written from its caller.
    /// </summary>
    public class GenerateSubTokenResult
    {
        public bool success;
        public string token;
        public string message;
    }
}
