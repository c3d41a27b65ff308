using ZalraVia.ORM.Common;
using ZalraVia.ORM.Implement;
using ZalraVia.QuickDataBase;

namespace MelveTec.DataTblCtrlLayer
{
	// Data accessor by primary key for table: ZdBwf_tempRight
	public class DAO4ZDBWF_TEMPRIGHT : EntityHandler<ZDBWF_TEMPRIGHT>
    {
        /// <summary>
        /// The entity passed in carries the key or filter values for the lookup; this class adds
        /// nothing over EntityHandler.
        /// </summary>
        public DAO4ZDBWF_TEMPRIGHT(ZDBWF_TEMPRIGHT entity, IDataBaseHandler handler) : base(entity, handler)
		{
		}
	}
}
