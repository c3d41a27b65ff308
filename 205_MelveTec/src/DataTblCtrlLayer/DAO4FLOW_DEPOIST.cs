/*
 * Typed EntityHandler for FLOW_DEPOIST records, which only forwards the entity and the database
 * handler to its base.
 */
using ZalraVia.QuickDataBase;
using ZalraVia.ORM.Common;
namespace MelveTec.DataTblCtrlLayer
{
    public class DAO4FLOW_DEPOIST: EntityHandler<FLOW_DEPOIST>
    {
        public DAO4FLOW_DEPOIST(FLOW_DEPOIST entity,IDataBaseHandler handler):base(entity, handler)
        {
        }
    }
}
