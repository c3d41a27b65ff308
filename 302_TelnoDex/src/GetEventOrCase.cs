/*
 * One query condition: a column name and a value, both strings.
 */
namespace TelnoDex
{
    /// <summary>
    /// 事件、案件查询条件：列名和值
    /// </summary>
    public class GetEventOrCase
    {
        public string column { get; set; }
        public string value { get; set; }
    }
}
