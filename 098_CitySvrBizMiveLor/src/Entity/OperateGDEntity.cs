/*
 * One operation on an order: ID, operID, Level, DepartCode, operType, operateMeto, and operateTime
 * kept as text.
 */
namespace CitySvr_Biz_MiveLor.Entity
{
    public class OperateGDEntity
    {
        public int ID;
        public int operID;
        public int Level;
        public string DepartCode;
        public int operType;
        public string operateTime;
        public string operateMeto;
    }
}
