/*
 * Data-access class for FLOWCTRLTBL rows; it only passes an entity and a database handler on to
 * EntityHandler's constructor.
 */
using ZalraVia.QuickDataBase;
using ZalraVia.QuickDataBase.Query;
using ZalraVia.ORM.Mapping;
using ZalraVia.ORM.Common;

namespace MelveTec.DataTblCtrlLayer
{
    public class DAO4FLOWCTRLTBL : EntityHandler<FLOWCTRLTBL>
    {
        public DAO4FLOWCTRLTBL(FLOWCTRLTBL entity, IDataBaseHandler handler)
            : base(entity, handler)
        {

        }

    }
}
