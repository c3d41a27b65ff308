/*
 * Shared reply base carrying statusCode, errMsg and info; ScrapStates extends it.
 */
namespace CityServer.FenlaVo
{
    public  class Status
    {
        public string  statusCode      {set;get;}
        public string  errMsg   {set;get;}
        public string  info     {set;get;}
    }
}
