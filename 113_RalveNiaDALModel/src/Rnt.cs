/*
 * Holds a success flag and message; both constructors set success false, so an instance reports
 * failure until success is set.
 */
namespace RalveNia.DAL.Model
{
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
