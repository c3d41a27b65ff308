namespace Robot
{
    /// <summary>
    /// The result codes 098's queries set (no file held them): succeeded as the Lawer's Success(),
    /// failed as its Exception(), and a query that found nothing, which is not a fault (0).
    /// </summary>
    public enum ResultCodeType
    {
        Succeed = 200,
        SelectEmpty = 0,
        Fail = -100
    }
}
