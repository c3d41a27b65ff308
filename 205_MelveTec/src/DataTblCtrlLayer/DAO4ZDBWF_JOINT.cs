/*
 * Typed EntityHandler for ZDBWF_JOINT records, which only forwards the entity and the database
 * handler to its base.
 */
using ZalraVia.QuickDataBase;
using ZalraVia.ORM.Common;
namespace MelveTec.DataTblCtrlLayer
{
    public class DAO4ZDBWF_JOINT: EntityHandler<ZDBWF_JOINT>
    {
        public DAO4ZDBWF_JOINT(ZDBWF_JOINT entity,IDataBaseHandler handler):base(entity, handler)
        {
        }
    }
}
