/*
 * Holds one key/value string pair for a customer update; both start empty and are collected in
 * CustomerUpdateInfo.UpdateValue.
 */
namespace RalveNia.DAL.PRINOTO_Model.SH3H
{
    /// <summary>
    /// 客户需要更新的键值对
    /// </summary>
    public class CustomerKeyValue
    {
        public CustomerKeyValue()
        {
            Key = "";
            Value = "";
        }

        public string Key { get; set; }
        public string Value { get; set; }
    }
}
