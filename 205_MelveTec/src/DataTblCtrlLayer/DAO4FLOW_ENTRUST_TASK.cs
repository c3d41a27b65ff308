/*
 * Typed EntityHandler for FLOW_ENTRUST_TASK records, which only forwards the entity and the
 * database handler to its base class.
 */
using ZalraVia.QuickDataBase;
using ZalraVia.ORM.Common;
namespace MelveTec.DataTblCtrlLayer
{
    public class DAO4FLOW_ENTRUST_TASK: EntityHandler<FLOW_ENTRUST_TASK>
    {
        public DAO4FLOW_ENTRUST_TASK(FLOW_ENTRUST_TASK entity,IDataBaseHandler handler):base(entity, handler)
        {
        }
    }
}
