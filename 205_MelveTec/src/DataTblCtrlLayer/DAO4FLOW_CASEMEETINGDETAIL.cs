/*
 * Typed EntityHandler for FLOW_CASEMEETINGDETAIL records, which only forwards the entity and the
 * database handler to its base class.
 */
using ZalraVia.QuickDataBase;
using ZalraVia.ORM.Common;
namespace MelveTec.DataTblCtrlLayer
{
    public class DAO4FLOW_CASEMEETINGDETAIL: EntityHandler<FLOW_CASEMEETINGDETAIL>
    {
        public DAO4FLOW_CASEMEETINGDETAIL(FLOW_CASEMEETINGDETAIL entity,IDataBaseHandler handler):base(entity, handler)
        {
        }
    }
}
