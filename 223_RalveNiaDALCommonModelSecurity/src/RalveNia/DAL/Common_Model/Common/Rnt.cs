/*
 * Holds a success flag and a message; both constructors start with success false and differ only
 * in whether the message is empty or given.
 */
namespace RalveNia.DAL.Common_Model.Common
{
    /// <summary>
    /// 返回值实体
    /// </summary>
    public class Rnt
    {
        public Rnt(string msg)
        {
            this.success = false;
            this.msg = msg;
        }
        public Rnt()
        {
            this.success = false;
            this.msg = "";
        }
        public bool success { get; set; }
        public string msg { get; set; }

    }

}
