namespace MapgisCity.Environment
{
    /// <summary>The answer of an insert (001's plan import): whether it was done, the new row's ID and why not.</summary>
    public class InsertRnt
    {
        public bool IsSuccess { get; set; }
        public string ID { get; set; }
        public string Msg { get; set; }
    }
}
