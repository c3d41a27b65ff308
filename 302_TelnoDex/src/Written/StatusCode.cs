namespace TelnoDex
{
    /// <summary>
    /// The status codes that 302's operations answer in say.statusCode (the codes its messages name:
    /// "EX1003：流程处理信息保存失败"...); no part holds the class.
    /// </summary>
    public static class StatusCode
    {
        public const string Code0000 = "0000";
        public const string Code1003 = "1003";
        public const string Code3001 = "3001";
        public const string Code4001 = "4001";
        public const string Code31001 = "31001";
    }
}
