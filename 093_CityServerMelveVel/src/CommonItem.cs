/*
 * Name–value pair used as one slice of a chart list; value holds a summed volume or a record
 * count.
 */
namespace CityServer.MelveVel
{
    /// <summary>
    /// 名称、值
    /// </summary>
    public class CommonItem
    {
        public string name;

        public double value;
    }
}
