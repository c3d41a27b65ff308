// Route of the HTTP stand-in for the GIS server's image tile store, the "sds" service that 155's
// BaseWMTS.IMSGetTile reads (GET /sds/<image type>/?hdfName=&imgIndex=): it answers the page of the
// image file that hdfName and imgIndex name, from the pages the test gives ("hdfName/imgIndex" to
// content); a page it does not hold is a 404.
using System.Collections.Generic;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        public SmsGateway ImageTiles(IDictionary<string, string> pages)
        {
            return Route("/sds/", (context, parameters, body) =>
            {
                string page;
                if (pages.TryGetValue(parameters["hdfName"] + "/" + parameters["imgIndex"], out page))
                {
                    context.Response.ContentType = "application/octet-stream";
                    return page;
                }
                context.Response.StatusCode = 404;
                return "";
            });
        }
    }
}
