/*
 * Payment detail operations for meter projects, wrapped over MeterPayManager. Each method creates
 * a fresh MeterPayManager, forwards its arguments, and copies the out statusCode and errMess into
 * a Status or Results. Updates come in single-record and list overloads. Fee lookup wraps at most
 * one record in a Results.
 */
using RalveNia.BLL.PRINOTO_MeterProject;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;
using ZaldeDex.Code.Entity;
using System.Collections.Generic;

namespace ZaldeDex.Code.Module
{
    public class PayManager
    {
        /// <summary>
        /// Single-record overload; the list overload below calls MeterPayManager's own list
        /// overload instead of looping here.
        /// </summary>
        public Status UpdatePayDetail( MeterPayDetail detail)
        {
            Status zt = new Status();
            string statusCode = "";
            string errMess = "";
            MeterPayManager payMgr = new MeterPayManager();
            payMgr.UpdatePayDetail(detail, out statusCode, out errMess);
            zt.statusCode = statusCode;
            zt.errMsg = errMess;
            return zt;
        }

        public Status UpdatePayDetail(List<MeterPayDetail> details)
        {
            Status zt = new Status();
            string statusCode = "";
            string errMess = "";
            MeterPayManager payMgr = new MeterPayManager();
            payMgr.UpdatePayDetail(details, out statusCode, out errMess);
            zt.statusCode = statusCode;
            zt.errMsg = errMess;
            return zt;
        }

        /// <summary>
        /// pay_Index is a string and is forwarded without parsing.
        /// </summary>
        public Status DeletePayDetail(string pay_Index)
        {

            Status zt = new Status();
            string statusCode = "";
            string errMess = "";
            MeterPayManager payMgr = new MeterPayManager();
            payMgr.DeletePayDetail( pay_Index, out statusCode, out errMess);
            zt.statusCode = statusCode;
            zt.errMsg = errMess;
            return zt;
        }

        /// <summary>
        /// The return type is a plain list, not an envelope, so callers get exactly what
        /// GetPayDetail returned, null included.
        /// </summary>
        public List<MeterPayDetail> GetPayDetail(int projectID)
        {
            Results<MeterPayDetail> Results = new Results<MeterPayDetail>();
            string statusCode = "";
            string errMess = "";
            List<MeterPayDetail> payDetails = new MeterPayManager().GetPayDetail(projectID, out statusCode, out errMess);
            Results.say.statusCode = statusCode;
            Results.say.errMsg = errMess;
            Results.getMe = payDetails;
            return payDetails;
        }

        /// <summary>
        /// 获取费用信息（施工完成）
        /// </summary>
        /// <param name="projectId"></param>
        /// <returns></returns>
        public Results<MeterPayDetail> GetFeeInfo(int projectId)
        {
            Results<MeterPayDetail> results = new Results<MeterPayDetail>();
            string statusCode = "";
            string errMess = "";
            MeterPayDetail feeInfo = new MeterPayManager().GetFeeInfo(projectId, out statusCode, out errMess);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMess;
            // A null fee record gives an empty getMe; otherwise getMe holds exactly one element.
            if (feeInfo != null)
            {
                results.getMe.Add(feeInfo);
            }
            return results;
        }
    }
}
