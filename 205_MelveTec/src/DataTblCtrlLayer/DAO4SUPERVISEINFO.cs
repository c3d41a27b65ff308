/*
 * Typed EntityHandler for SUPERVISEINFO records, which only forwards the entity and the database
 * handler to its base.
 */
using ZalraVia.QuickDataBase;
using ZalraVia.ORM.Common;
namespace MelveTec.DataTblCtrlLayer
{
    public class DAO4SUPERVISEINFO: EntityHandler<SUPERVISEINFO>
    {
        public DAO4SUPERVISEINFO(SUPERVISEINFO entity,IDataBaseHandler handler):base(entity, handler)
        {
        }
    }
}
