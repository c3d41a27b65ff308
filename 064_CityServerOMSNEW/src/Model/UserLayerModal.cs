/*
 * One layer role entry: id, plus title and key holding the same role name.
 */
using System.Web;
using CityServer.OMS;

namespace CityServer.OMSNew.Model
{
    public class UserLayerModal
    {
        public string title;
        public int id;
        public string key;
    }
}
