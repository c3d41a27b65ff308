/*
 * Typed EntityHandler for FLOWDOINGCASE records, which only forwards the entity and the database
 * handler to its base.
 */
using ZalraVia.QuickDataBase;
using ZalraVia.ORM.Common;
namespace MelveTec.DataTblCtrlLayer
{
    public class DAO4FLOWDOINGCASE: EntityHandler<FLOWDOINGCASE>
    {
        public DAO4FLOWDOINGCASE(FLOWDOINGCASE entity,IDataBaseHandler handler):base(entity, handler)
        {
        }
    }
}
