/*
 * Plain data holder pairing gdbh with a returnReson text field.
 */
namespace CityServer.NormeNo.Model
{
    public class TuiDanModal
    {
        public string gdbh;
        public string returnReson;
    }
}
