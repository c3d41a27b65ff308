/*
 * Plain data holder for one table field's name, type, alias and three boolean flags.
 */
namespace CityServer.OMSNew
{
    public class TableField
    {
        public string name;
        public string type;
        public string alias;
        public bool nullable;
        public bool editable;
        public bool visible;

    }
}
