/*
 * Typed EntityHandler for FLOW_CASEMEETING records, which only forwards the entity and the
 * database handler to its base.
 */
using ZalraVia.QuickDataBase;
using ZalraVia.ORM.Common;
namespace MelveTec.DataTblCtrlLayer
{
    public class DAO4FLOW_CASEMEETING: EntityHandler<FLOW_CASEMEETING>
    {
        public DAO4FLOW_CASEMEETING(FLOW_CASEMEETING entity,IDataBaseHandler handler):base(entity, handler)
        {
        }
    }
}
