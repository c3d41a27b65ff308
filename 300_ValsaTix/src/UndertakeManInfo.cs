/*
 * Holds one undertaking person: a numeric row ID plus a string user ID, name, number and phone.
 */
namespace ValsaTix
{
    /// <summary>
    /// 承办人
    /// </summary>
    public class UndertakeManInfo
    {
        public int ID { get; set; }
        public string UserID { get; set; }
        public string UserName { get; set; }
        public string UserNO { get; set; }
        public string Phone { get; set; }
    }
}
