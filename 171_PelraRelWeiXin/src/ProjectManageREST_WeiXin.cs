/*
 * Implements IProjectManageREST_WeiXin by forwarding every operation unchanged to static methods
 * of WXManageOper and FlowTimeUpdateOper and returning their results as they come. The class keeps
 * no state of its own.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using TelnoDex;
using CityServer.Lawer;

namespace PelraRel_WeiXin
{
    public class ProjectManageREST_WeiXin : IProjectManageREST_WeiXin
    {
        /// <summary>
        /// Returns a fixed string without calling any other code, so it only shows that the service
        /// answers.
        /// </summary>
        public string test()
        {
            return "success";
        }
        public WXRet WatermeterPojApply(List<TableValue> values)
        {
            return WXManageOper.WatermeterPojApply(values);
        }
        public WXRet TwoSuppliesWork_BH(List<TableValue> values)
        {
            return WXManageOper.TwoSuppliesWork_BH(values);
        }
        public string WatermeterPojPlug(string applyNo, List<TableValue> values)
        {
            return WXManageOper.WatermeterPojPlug(applyNo, values);
        }

        public string AddWatermeterInfo(string applyNo, List<TableValue> values)
        {
            return WXManageOper.AddWatermeterInfo(applyNo, values);
        }

        public PojStatus GetPojStatus(string applyNo)
        {
            return WXManageOper.GetPojStatus(applyNo);
        }


        public string ImgFetch()
        {
            return WXManageOper.ImgFetch();
        }

        public string ImgFetchTest()
        {
            return WXManageOper.ImgFetchTest();
        }


        /// <summary>
        /// Failures of single items come back inside the returned Status rather than as an
        /// exception.
        /// </summary>
        public Status FlowTimeUpdate(List<FlowTimeItem> items)
        {
            return FlowTimeUpdateOper.FlowTimeUpdate(items);
        }

        /// <summary>
        /// An exception raised for a single case number is not caught on the way here and reaches
        /// the service layer.
        /// </summary>
        public Status CaseFormTimeUpdate(string casenos)
        {
            return FlowTimeUpdateOper.CaseFormTimeUpdate(casenos);
        }
    }
}
