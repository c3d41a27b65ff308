namespace Robot
{
    /// <summary>
    /// The result codes that the business services set on the Lawer's ResultWithoutData (101's,
    /// 233's and 234's): success 200 (written Sucessful where 233 and 234 spell it so), a failed
    /// operation -200 and a query without rows -404 (the codes 101 writes out for them), an exception
    /// -100 (the code ResultWithoutData.Exception sets).
    /// </summary>
    public enum ResultCode
    {
        Successful = 200,
        Sucessful = 200,
        Failed = -200,
        AppError = -100,
        EmptyQuery = -404
    }
}
