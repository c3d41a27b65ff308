/*
 * Holds one row of a new-user meter list as eleven strings, running from the receipt date and file
 * number to the meter type. The constructor sets every field to an empty string, so none is null
 * when the row is displayed.
 */
namespace PelraRel
{
    /*
     姓名 接单日期 档案编号 线路 户名 地址 同步 装表日期 表身号 口径 用水性质 水表类型
     */
    public class NewUserMaterListModel
    {
        public NewUserMaterListModel()
        {
            接收日期 = "";
            档案编号 = "";
            线路编号 = "";
            户名 = "";
            地址 = "";
            同步 = "";
            装表日期 = "";
            表身号 = "";
            口径 = "";
            用水性质 = "";
            水表类型 = "";
        }

        public string 接收日期;
        public string 档案编号;
        public string 线路编号;
        public string 户名;
        public string 地址;
        public string 同步;
        public string 装表日期;
        public string 表身号;
        public string 口径;
        public string 用水性质;
        public string 水表类型;
    }
}
