/*
 * Declares an internal class whose only member is an empty public constructor. It holds no state,
 * so creating one has no effect.
 */
using MelveTec.WorkFlowDotNet.Entity;
using MelveTec.WorkFlowDotNet.Engine;
using MelveTec.WorkFlowModel.Entity;
using MelveTec.SystemInterface;
using MelveTec.WorkFlowDotNet.Basic;
using MelveTec.DataTblCtrlLayer;
using ZalraVia.ORM.DataEntities;
using ZalraVia.ORM.DbQueryAdapter;
using ZalraVia.QuickDataBase;
using ZalraVia.DataBase;
using MelveTec.Communication;
using MelveTec.Membership;
using MelveTec.Session;

namespace MelveTec.WorkFlowDotNet.Implement
{
    internal class WFHandOverPrelude
    {
        public WFHandOverPrelude()
        {
        }

    }
}
