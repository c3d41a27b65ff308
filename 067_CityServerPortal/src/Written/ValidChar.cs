namespace CityServer.Portal
{
    /// <summary>
    /// The names a user registers with (login and user names): no sign that SQL, paths or markup give a meaning to.
    /// </summary>
    public static class ValidChar
    {
        private const string InvalidChars = "'\"\\/<>%;&|*?:";

        public static readonly string invalidCharString = "不能包含特殊字符：" + InvalidChars;

        public static bool isValidChar(string text)
        {
            return text != null && text.IndexOfAny(InvalidChars.ToCharArray()) < 0;
        }
    }
}
