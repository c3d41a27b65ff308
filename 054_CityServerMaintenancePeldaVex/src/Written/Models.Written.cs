// Written from the contract (IREST) and its comments: the types it names that no file holds.
namespace CityServer.Maintenance.PeldaVex
{
    /// <summary>
    /// GetFXYuAnMaterials的查询条件（POST正文）
    /// </summary>
    public class CM_Table_ReloadFields
    {
    }
}
