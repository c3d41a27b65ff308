/*
 * Option sets choosing add or modify, database kind, and resource or execution items.
 */
namespace Peldavia.MapGISCitySvr.WatermeterCopyoutService
{
    public enum AddOrModify
    {
        Add,
        Modify
    }
    public enum DBType
    {
        SQLSERVER,
        ORACLE,
        UnKnown
    }
    public enum ItemType
    {
        Resource,
        Execution
    }
}
