/*
 * Bundles one case into a single object: a CaseItemV2 base record plus lists of WorkBillProcess,
 * CaseDelayInfo and CaseBackInfo entries, all plain auto-properties that start null.
 */
using System.Collections.Generic;
using MapgisCity_BRITENIX_Product;

namespace CitySvr_Repair_Standard.Entity
{
    public class CaseFullyDetail
    {
        public CaseItemV2 BaseInfo
        {
            get;
            set;
        }

        public List<WorkBillProcess> ProcessInfoList
        {
            get;
            set;
        }

        public List<CaseDelayInfo> DelayInfoList
        {
            get;
            set;
        }

        public List<CaseBackInfo> BackInfoList
        {
            get;
            set;
        }
    }
}
