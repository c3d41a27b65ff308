/*
 * Names a table and its alias, with an Int32 row ID.
 */
using Newtonsoft.Json;
namespace PelraRel
{
    public class PojModifyModel
    {
        public string  tableName;  
        public string  tableAlias;
        public int ID;  //系统参数
    }
}
