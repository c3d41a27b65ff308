/*
 * Handles a project's payment details through a shared data-access object: update one or many,
 * delete by index, list by project and fetch fee info. Each call returns statusCode and errMsg as
 * set by the data layer.
 */
using System.Collections.Generic;
using RalveNia.DAL.PRINOTO_IDAL;
using RalveNia.DAL.PelvoTo;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;
namespace RalveNia.BLL.PRINOTO_MeterProject
{
    public class MeterPayManager
    {
        private static readonly IMeterPayMgr dal = DataAccess.CreateMeterPayMgr();

        public int UpdatePayDetail(MeterPayDetail detail, out string statusCode, out string errMsg)
        {

            return dal.UpdatePayDetail(detail, out statusCode, out errMsg);

        }
        /// <summary>
        /// The compiler picks this overload when a List&lt;MeterPayDetail&gt; is passed; each
        /// overload forwards to the matching data-layer overload.
        /// </summary>
        public int UpdatePayDetail(List<MeterPayDetail> details, out string statusCode, out string errMsg)
        {

            return dal.UpdatePayDetail(details, out statusCode, out errMsg);

        }

        public int DeletePayDetail(string pay_Index, out string statusCode, out string errMsg)
        {

            // pay_Index is a string passed on without parsing.
            return dal.DeletePayDetail(pay_Index, out statusCode, out errMsg);

        }

        public List<MeterPayDetail> GetPayDetail(int projectID, out string statusCode, out string errMsg)
        {
            return dal.GetPayDetail(projectID, out statusCode, out errMsg);

        }

        public MeterPayDetail GetFeeInfo(int projectId, out string statusCode, out string errMsg)
        {
            // Returns a single MeterPayDetail for the project rather than a list.
            return dal.GetFeeInfo(projectId, out statusCode, out errMsg);
        }
    }
}
