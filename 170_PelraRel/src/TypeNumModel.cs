/*
 * Pairs a sequence label and a type name with an int count, starting as empty and zero.
 */
namespace PelraRel
{
    public class TypeNumModel
    {
        public TypeNumModel()
        {
            序号 = "";
            type = "";
            num = 0;
        }

        public string 序号;
        public string type;
        public int num;
    }
}
