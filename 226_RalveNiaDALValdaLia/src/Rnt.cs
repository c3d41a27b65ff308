/*
 * Holds a simple outcome. Both constructors set success to false, so a caller must set it to true
 * explicitly; msg defaults to "" unless a message is passed.
 */
namespace RalveNia.DAL.ValdaLia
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
