/*
 * Pairs an area code with an area name, and both start as empty strings rather than null.
 */
namespace CityServer.DalriTra.supportClasses
{
    public class TJArea
    {
        public string areaCode = "";
        public string areaName = "";
    }
}
