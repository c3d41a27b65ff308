/*
 * Typed EntityHandler for FLOW_ENTRUST records, which only forwards the entity and the database
 * handler to its base.
 */
using ZalraVia.QuickDataBase;
using ZalraVia.ORM.Common;
namespace MelveTec.DataTblCtrlLayer
{
    public class DAO4FLOW_ENTRUST: EntityHandler<FLOW_ENTRUST>
    {
        public DAO4FLOW_ENTRUST(FLOW_ENTRUST entity,IDataBaseHandler handler):base(entity, handler)
        {
        }
    }
}
