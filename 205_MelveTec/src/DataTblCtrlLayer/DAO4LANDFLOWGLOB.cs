/*
 * Typed EntityHandler for LANDFLOWGLOB records, which only forwards the entity and the database
 * handler to its base.
 */
using ZalraVia.QuickDataBase;
using ZalraVia.ORM.Common;
namespace MelveTec.DataTblCtrlLayer
{
    public class DAO4LANDFLOWGLOB: EntityHandler<LANDFLOWGLOB>
    {
        public DAO4LANDFLOWGLOB(LANDFLOWGLOB entity,IDataBaseHandler handler):base(entity, handler)
        {
        }
    }
}
