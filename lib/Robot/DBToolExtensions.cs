using CityServer.Lawer;

namespace Robot
{
    /// <summary>
    /// The Lawer's cell conversions (DBTool) in the form 170's statistics call them, on the value itself
    /// (row["x"].ToFloat(), text.ToInt(), time.ToDateString("yyyy-MM-dd")).
    /// </summary>
    public static class DBToolExtensions
    {
        public static int ToInt(this object value)
        {
            return DBTool.ToInt(value);
        }

        public static float ToFloat(this object value)
        {
            return DBTool.ToFloat(value);
        }

        public static string ToDateString(this object value)
        {
            return DBTool.ToDateString(value);
        }

        public static string ToDateString(this object value, string format)
        {
            return DBTool.ToDateString(value, format);
        }
    }
}
