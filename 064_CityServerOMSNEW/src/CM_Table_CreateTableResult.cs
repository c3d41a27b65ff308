/*
 * Extends BaseResult with one public field holding a CaseManager.Table.
 */
using CityServer.OMS;

namespace CityServer.OMSNew
{
    public class CM_Table_CreateTableResult:BaseResult
    {
        public CityServer.OMS.CaseManager.Table tableInfo;
    }
}
