/*
 * Exposes a WCF service whose four public operations cover acceptance, payment, the AllowBuilding
 * step and address lookup, passing each request on to a remote SOAP client, to the local DAL, or
 * to both. Acceptance always goes to the remote client first. Unless a data-dictionary flag is
 * "1", it then also runs through the local DAL, and the DAL's result replaces the remote one.
 * Payment and AllowBuilding send each call to exactly one target: IsOldCase looks the application
 * number up in the project table, numbers found there go to the local DAL, and all others go to
 * the remote client. Arguments are converted with Tools, exceptions become a FuncBackInfo with
 * IsResult false, and address lookup calls the DAL directly without that catch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel.Activation;
using CyleRo.LORROVEXWebService;
using MapLocation;

namespace CyleRo
{
    /// <summary>
    /// ConcurrencyMode.Multiple lets WCF run several calls on one instance at once. The class holds
    /// no fields, and each method builds its own client and result objects, so concurrent calls do
    /// not share state through this class.
    /// </summary>
    [System.ServiceModel.ServiceBehaviorAttribute(ConcurrencyMode = System.ServiceModel.ConcurrencyMode.Multiple)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class GLHotLineFor3HSOAP : IGLHotLineFor3HSOAP
    {
        /// <summary>
        /// 提供给三合一系统的，受理接口
        /// </summary>
        /// <param name="acceptedInfo"></param>
        /// <param name="listMaterialInfo"></param>
        /// <param name="OperTime"></param>
        /// <returns></returns>
        public RalveNia.DAL.PRINOTO_Model.SH3H.FuncBackInfo AcceptProject(RalveNia.DAL.PRINOTO_Model.SH3H.AcceptedInfo acceptedInfo, List<RalveNia.DAL.PRINOTO_Model.SH3H.MaterialInfo> listMaterialInfo, DateTime OperTime)
        {
            // Starts as an empty result so the catch below has an object to append to when the
            // remote call fails before anything is assigned.
            RalveNia.DAL.PRINOTO_Model.SH3H.FuncBackInfo funcBackInfo = new RalveNia.DAL.PRINOTO_Model.SH3H.FuncBackInfo();
            // Only the exact string "1" sets the flag; any other returned value, null included,
            // leaves the second, local call enabled.
            bool bOnlySyncToNew = "1" == CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("只同步到新环境");
            try
            {
                // The remote proxy has its own AcceptedInfo and MaterialInfo types, so the DAL
                // models are copied field by field first; a null acceptedInfo throws here and ends
                // up in the catch.
                AcceptedInfo acceptedInfoWS = Tools.CloneAcceptedInfo(acceptedInfo);
                List<MaterialInfo> listMaterialInfoWS = Tools.CloneListMaterialInfo(listMaterialInfo);
                LORROVEXWebServiceSoapClient client = new LORROVEXWebServiceSoapClient();
                // The remote reply is reduced to IsResult and ErrorMsg; a null reply still yields
                // a default FuncBackInfo.
                funcBackInfo = Tools.CreateFuncBackInfo(client.AcceptProject(acceptedInfoWS, listMaterialInfoWS.ToArray(), OperTime));
            }
            catch (Exception ex)
            {              
                // Appending keeps any message already on the object; when ErrorMsg is null, C#
                // string concatenation yields just ex.Message.
                funcBackInfo.ErrorMsg = funcBackInfo.ErrorMsg + ex.Message;
                funcBackInfo.IsResult = false;
            }
            // With the flag off, the remote call above has already run, but a successful local
            // call overwrites funcBackInfo, so the caller sees only the local outcome. The remote
            // outcome survives only if the local call throws, and then the local message is
            // appended after the remote one.
            if (!bOnlySyncToNew)
            {
                try
                {
                    funcBackInfo = RalveNia.DAL.SoldeNex.GLInterfaceFor3H.AcceptProject(acceptedInfo, listMaterialInfo, OperTime);
                }
                catch (Exception ex)
                {
                    funcBackInfo.ErrorMsg = funcBackInfo.ErrorMsg + ex.Message;
                    funcBackInfo.IsResult = false;
                }
            }
            return funcBackInfo;
        }

        /// <summary>
        /// 提供给三合一系统的，缴费接口
        /// </summary>
        /// <param name="ApplyNo"></param>
        /// <param name="Operator"></param>
        /// <param name="listPayIndex"></param>
        /// <param name="Remark"></param>
        /// <param name="OperTime"></param>
        /// <returns></returns>
        public RalveNia.DAL.PRINOTO_Model.SH3H.FuncBackInfo PayCost(string ApplyNo, string Operator, List<int> listPayIndex, string Remark, DateTime OperTime)
        {
            RalveNia.DAL.PRINOTO_Model.SH3H.FuncBackInfo funcBackInfo = new RalveNia.DAL.PRINOTO_Model.SH3H.FuncBackInfo();
            // Routing is exclusive: a number IsOldCase finds goes only to the local DAL, and any
            // other goes only to the remote service, unlike AcceptProject, which may do both.
            if (!IsOldCase(ApplyNo))
            {
                try
                {
                    LORROVEXWebServiceSoapClient client = new LORROVEXWebServiceSoapClient();
                    // The proxy expects its own ArrayOfInt type rather than List<int>, so the
                    // payment indexes are copied into one.
                    ArrayOfInt arrInt = new ArrayOfInt();
                    arrInt.AddRange(listPayIndex);
                    funcBackInfo = Tools.CreateFuncBackInfo(client.PayCost(ApplyNo, Operator, arrInt, Remark, OperTime));
                }
                catch (Exception ex)
                {
                    funcBackInfo.ErrorMsg = funcBackInfo.ErrorMsg + ex.Message;
                    funcBackInfo.IsResult = false;
                }
            }
            else 
            {
                try
                {
                    funcBackInfo = RalveNia.DAL.SoldeNex.GLInterfaceFor3H.PayCost(ApplyNo, Operator, listPayIndex, Remark, OperTime);
                }
                catch (Exception ex)
                {
                    funcBackInfo.ErrorMsg = funcBackInfo.ErrorMsg + ex.Message;
                    funcBackInfo.IsResult = false;
                }
            }
            return funcBackInfo;
        }

        /// <summary>
        /// 提供给三合一系统的，工程验收接口
        /// </summary>
        /// <param name="ApplyNo"></param>
        /// <param name="listCustRelnfo"></param>
        /// <param name="OperTime"></param>
        /// <returns></returns>
        public RalveNia.DAL.PRINOTO_Model.SH3H.FuncBackInfo AllowBuilding(string ApplyNo, List<RalveNia.DAL.PRINOTO_Model.SH3H.CustRelationInfo> listCustRelnfo, DateTime OperTime)
        {
            RalveNia.DAL.PRINOTO_Model.SH3H.FuncBackInfo funcBackInfo = new RalveNia.DAL.PRINOTO_Model.SH3H.FuncBackInfo();
            // Same old/new split as PayCost; the customer relation list is converted by Tools,
            // where a null list becomes an empty array.
            if (!IsOldCase(ApplyNo))
            {
                try
                {
                    LORROVEXWebServiceSoapClient client = new LORROVEXWebServiceSoapClient();
                    funcBackInfo = Tools.CreateFuncBackInfo(client.AllowBuilding(ApplyNo, Tools.CloneListCustRelationInfo(listCustRelnfo).ToArray(), OperTime));
                }
                catch (Exception ex)
                {
                    funcBackInfo.ErrorMsg = funcBackInfo.ErrorMsg + ex.Message;
                    funcBackInfo.IsResult = false;
                }
            }
            else
            {
                try
                {
                    funcBackInfo = RalveNia.DAL.SoldeNex.GLInterfaceFor3H.AllowBuilding(ApplyNo, listCustRelnfo, OperTime);
                }
                catch (Exception ex)
                {
                    funcBackInfo.ErrorMsg = funcBackInfo.ErrorMsg + ex.Message;
                    funcBackInfo.IsResult = false;
                }
            }
            return funcBackInfo;
        }

        /// <summary>
        /// 判断是不是旧数据
        /// 因为旧数据不同步到新的燃气环境
        /// </summary>
        /// <param name="ApplyNo"></param>
        /// <returns></returns>
        private bool IsOldCase(string ApplyNo)
        {
            // Null becomes an empty string and each single quote is doubled so the value stays
            // inside the SQL literal: an input of ab'c is embedded as 'ab''c'.
            string safeApplyNo = (ApplyNo ?? string.Empty).Replace("'", "''");
            string sql = @"select * from [CIV_GCGL_PROJECT_MAIN] 
                           where [APPLYNO]='" + safeApplyNo + @"' and [EXIST]=1";
            // The scalar result is converted with DBTool.ToInt, and the method reports an old case
            // only when that number is above zero.
            int count = CityServer.Lawer.DBTool.ToInt(Robot.DatabaseHelper.Instance.ExecuteScalar(sql));
            return count > 0;
        }

        /// <summary>
        /// 提供给三合一系统的，地址查询接口
        /// </summary>
        /// <param name="address"></param>
        /// <param name="placeList"></param>
        /// <returns></returns>
        public RalveNia.DAL.PRINOTO_Model.SH3H.FuncBackInfo SearchPlace(string address, out MapLocation.PlaceInfoList placeList)
        {
            RalveNia.DAL.SoldeNex.GLInterfaceFor3H gl = new RalveNia.DAL.SoldeNex.GLInterfaceFor3H();
            RalveNia.DAL.PRINOTO_Model.SH3H.FuncBackInfo fb = new RalveNia.DAL.PRINOTO_Model.SH3H.FuncBackInfo();
            // Unlike the other operations there is no try/catch, so an exception from the DAL
            // reaches WCF instead of becoming an error FuncBackInfo. The empty result created
            // above is simply replaced by the DAL's return, and placeList is whatever the DAL
            // assigns.
            fb = gl.SearchPlace(address, out placeList);
            return fb;
        }
    }
}
