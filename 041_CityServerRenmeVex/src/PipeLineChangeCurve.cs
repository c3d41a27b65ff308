/*
 * Each instance is one curve point: a count for a date and type.
 */
namespace CityServer.RenmeVex
{
    /// <summary>
    /// 管线改变曲线
    /// </summary>
    public class PipeLineChangeCurve
    {
        public string date;
        public string type;
        public int count;

    }
}
