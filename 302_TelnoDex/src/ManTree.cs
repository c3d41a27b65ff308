/*
 * A user name paired with a department name, both starting as empty strings.
 */
namespace TelnoDex
{
    /// <summary>
    /// 人员及所属部门
    /// </summary>
    public class ManTree
    {
        public string userName;
        public string departName;

        public ManTree()
        {
            userName = "";
            departName = "";
        }
    }
}
