/*
 * Typed EntityHandler for FLOW_SUPERVISION records, which only forwards the entity and the
 * database handler to its base class.
 */
using ZalraVia.QuickDataBase;
using ZalraVia.ORM.Common;
namespace MelveTec.DataTblCtrlLayer
{
    public class DAO4FLOW_SUPERVISION: EntityHandler<FLOW_SUPERVISION>
    {
        public DAO4FLOW_SUPERVISION(FLOW_SUPERVISION entity,IDataBaseHandler handler):base(entity, handler)
        {
        }
    }
}
