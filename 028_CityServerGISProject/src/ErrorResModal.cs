/*
 * Plain data holders with public fields: an error response wrapping a message and code, and a set
 * of string send parameters.
 */
namespace  CityServer.GISProject
{
    public class ErrorResModal
    {
        /// <summary>
        /// Null until assigned; no constructor sets it.
        /// </summary>
        public ErrorModal error;
    }
    public class ErrorModal
    {
        public string message;
        public string code;
    }
    public class SendDataModal
    {
        //coordinatesUrl
        public string strDotUrl;
        //routesUrl  --非必选参数
        public string strLinUrl;
        //importType
        public string nImportType;
        //dateFileType
        public string nDateFldType;
        //dataName
        public string strNetName;

        public string strLayerMap;
    }
}
