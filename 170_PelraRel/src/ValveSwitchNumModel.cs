/*
 * One operator's row: a sequence label, the operator name, and counts of valves opened and closed.
 */
namespace PelraRel
{
    public class ValveSwitchNumModel
    {
        public ValveSwitchNumModel()
        {
            序号 = "";
            操作人员 = "";
            开阀门个数 = 0;
            关阀门个数 = 0;
        }

        public string 序号;
        public string 操作人员;
        public int 开阀门个数;
        public int 关阀门个数;
    }
}
