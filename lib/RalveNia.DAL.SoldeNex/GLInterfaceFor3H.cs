/*
 * Carries the customer service system's calls onto this database through static methods.
 * AcceptProject creates a meter project and records its material files, PayCost marks pay details
 * paid, and AllowBuilding writes customer numbers, names and addresses onto customer rows. PayCost
 * and AllowBuilding first find the project from a number through ProjectOf. Each method answers
 * with a FuncBackInfo built by Back instead of throwing on bad input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using MapLocation;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;
using RalveNia.DAL.PRINOTO_Model.SH3H;
using static RalveNia.DAL.SoldeNex.SoldeNexDb;

namespace RalveNia.DAL.SoldeNex
{
    /// <summary>
    /// 三高接口 of the meter projects (the customer service system's calls that 244's hot line service hands on to this data layer
    /// for the cases it keeps, and 231's test): an application accepted as a meter project (MeterProjectMgr's application and
    /// project, its material files as the project's attachments), the payment of its notices (CIV_GCGL_METERPRO_PAY_DETAIL by
    /// their numbers) and the building allowed (its customers' numbers, names and addresses, CIV_GCGL_METERPRO_CUSTOMER_INFO by
    /// their IDs, the token the system was given).
    /// </summary>
    public class GLInterfaceFor3H
    {
        private static FuncBackInfo Back(bool result, string errMsg)
        {
            // A null message becomes an empty string, so ErrorMsg is never null.
            return new FuncBackInfo { IsResult = result, ErrorMsg = errMsg ?? "" };
        }

        private static int ProjectOf(string applyNo)
        {
            // Only live rows (EXIST = 1) count, and the highest PROJECTID wins when a number has
            // several. A null number is searched as empty, and a null result becomes 0, which
            // callers reject.
            return Convert.ToInt32(Scalar("select max(PROJECTID) from CIV_GCGL_PROJECT_MAIN where EXIST = 1 and APPLYNO = " + N("apply"), P("apply", applyNo ?? "")) ?? 0);
        }

        public static FuncBackInfo AcceptProject(AcceptedInfo acceptInfo, List<MaterialInfo> listMaterialInfo, DateTime operTime)
        {
            if (acceptInfo == null)
                return Back(false, "业务受理信息为空");
            // Both times become yyyy-MM-dd HH:mm:ss text for the application model.
            MeterApplyInfo info = new MeterApplyInfo
            {
                ApplyNo = acceptInfo.ApplyNo, CustomerName = acceptInfo.CustomerName, Address = acceptInfo.Address, ContactPhone = acceptInfo.ContactPhone,
                IDCard = acceptInfo.IDCard, ApplyTime = acceptInfo.ApplyTime.ToString("yyyy-MM-dd HH:mm:ss"), ExplorePerson = acceptInfo.ExplorePerson,
                ExploreOrderTime = acceptInfo.ExploreOrderTime.ToString("yyyy-MM-dd HH:mm:ss"), SuggestType = acceptInfo.SuggestType,
                HasLargeDiameter = acceptInfo.HasLargeDiameter, ST = acceptInfo.ST, ST2 = acceptInfo.ST2, S_EMAIL = acceptInfo.S_EMAIL, Remark = acceptInfo.Remark
            };
            string errMsg;
            int project = new MeterProjectMgr().InsertMeterProjectApplyInfo(info, out errMsg);
            // A result of zero or less means no project was created, so no attachments are
            // written.
            if (project <= 0)
                return Back(false, errMsg);
            // Null entries are skipped and a null list means no files. Every row gets operTime,
            // ApplyMan as uploader and ISFULLPATH = 1. The inserts' results aren't checked, so
            // success follows once the project exists.
            foreach (MaterialInfo m in (listMaterialInfo ?? new List<MaterialInfo>()).Where(m => m != null))
                Execute("insert into CIV_GCGL_METERPRO_ATTACHMENT (PROJECTID, FILETYPE, FILENAME, URL, UPLOADTIME, UPLOADER, ISFULLPATH, EXIST) values (" +
                    N("project") + ", " + N("type") + ", " + N("name") + ", " + N("url") + ", " + N("time") + ", " + N("man") + ", 1, 1)",
                    P("project", project), P("type", m.FileType), P("name", m.FileName), P("url", m.URL), P("time", operTime), P("man", acceptInfo.ApplyMan));
            return Back(true, "");
        }

        public static FuncBackInfo PayCost(string AcceptNo, string Operator, List<int> listPayIndex, string Remark, DateTime OperTime)
        {
            // The accept number is looked up against APPLYNO through ProjectOf.
            int project = ProjectOf(AcceptNo);
            if (project <= 0)
                return Back(false, "申请号不存在");
            if (listPayIndex == null || listPayIndex.Count == 0)
                return Back(false, "付费编号为空");
            string errMsg = "";
            int count = 0;
            // Each index is matched as text against PAYNO within the project. Math.Max turns a
            // negative result into 0, and errMsg keeps only the last update's message.
            foreach (int index in listPayIndex)
                count += Math.Max(0, Execute("update CIV_GCGL_METERPRO_PAY_DETAIL set ISPAY = 1, PAYTIME = " + N("time") + ", REMARK = " + N("remark") + " where EXIST = 1 and PROJECTID = " +
                    N("project") + " and PAYNO = " + N("no"), out errMsg, P("time", OperTime.ToString("yyyy-MM-dd HH:mm:ss")), P("remark", Remark), P("project", project), P("no", index.ToString())));
            // Every index must hit: for [1, 2, 3] with no PAYNO 2, the count ends at 2, not 3, so
            // the call fails although 1 and 3 were already updated.
            return count == listPayIndex.Count ? Back(true, "") : Back(false, "付费编号不存在:" + errMsg);
        }

        public static FuncBackInfo AllowBuilding(string ApplyNo, List<CustRelationInfo> listCustRelnfo, DateTime OperTime)
        {
            int project = ProjectOf(ApplyNo);
            if (project <= 0)
                return Back(false, "申请号不存在");
            string errMsg = "";
            int count = 0;
            foreach (CustRelationInfo c in (listCustRelnfo ?? new List<CustRelationInfo>()).Where(c => c != null))
            {
                int id;
                // Customers whose S_ZD_TOKEN isn't an integer are skipped; the token is taken as
                // the row's ID within the project, and semicolons in the name become commas.
                if (int.TryParse(c.S_ZD_TOKEN, out id))
                    count += Math.Max(0, Execute("update CIV_GCGL_METERPRO_CUSTOMER_INFO set S_CID = " + N("cid") + ", S_HM = " + N("name") + ", ApplyAddr = " + N("addr") +
                        " where PROJECTID = " + N("project") + " and ID = " + N("id"), out errMsg, P("cid", c.S_CID), P("name", (c.S_HM ?? "").Replace(";", ",")), P("addr", c.S_DZ),
                        P("project", project), P("id", id)));
            }
            // Fails only when customers were given and no row changed. A null or empty list
            // succeeds with nothing written, and one row updated out of three still counts as
            // success.
            return listCustRelnfo != null && listCustRelnfo.Count > 0 && count == 0 ? Back(false, "更新用户信息失败:" + errMsg) : Back(true, "");
        }

        /// <summary>Nothing shows where the place search of the old system looks an address up (README.md).</summary>
        public FuncBackInfo SearchPlace(string address, out PlaceInfoList placeList)
        {
            // Always throws a 501 Not Implemented web fault, so placeList is never set.
            throw new System.ServiceModel.Web.WebFaultException(HttpStatusCode.NotImplemented);
        }
    }
}
