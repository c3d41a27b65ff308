namespace CityServer.MapServer
{
    /// <summary>
    /// Three values kept together (QueryOfString's class id, name and colour), written out as
    /// Item1, Item2 and Item3 as a Tuple is.
    /// </summary>
    public class d<T1, T2, T3>
    {
        public d(T1 item1, T2 item2, T3 item3)
        {
            Item1 = item1;
            Item2 = item2;
            Item3 = item3;
        }

        public T1 Item1 { get; private set; }
        public T2 Item2 { get; private set; }
        public T3 Item3 { get; private set; }
    }
}
