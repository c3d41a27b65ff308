/*
 * Converts between the local DAL's SH3H model types and the remote proxy's types of the same
 * names, which are separate classes and cannot stand in for one another. The public list methods
 * walk each list and call a private single-item copier for every entry. CreateFuncBackInfo maps
 * the proxy's reply back into the local result type. Every copy is a shallow assignment of
 * strings, dates and ints, and the input objects are never changed.
 */
using System.Collections.Generic;
using RalveNia.DAL.PRINOTO_Model.SH3H;

namespace CyleRo
{
    /// <summary>
    /// Contains only static helpers and no fields, so calls from concurrent service requests do not
    /// interact here.
    /// </summary>
    public class Tools
    {
        /// <summary>
        /// 克隆AcceptedInfo
        /// </summary>
        /// <param name="acceptedInfo"></param>
        /// <returns></returns>
        public static LORROVEXWebService.AcceptedInfo CloneAcceptedInfo(RalveNia.DAL.PRINOTO_Model.SH3H.AcceptedInfo acceptedInfo)
        {
            // There is no null check here, unlike the item copiers below; a null acceptedInfo
            // throws NullReferenceException, which AcceptProject catches and reports as an error
            // result.
            LORROVEXWebService.AcceptedInfo acceptedInfoWS = new LORROVEXWebService.AcceptedInfo
            {
                ApplyNo = acceptedInfo.ApplyNo,
                CustomerName = acceptedInfo.CustomerName,
                Address = acceptedInfo.Address,
                ContactPhone = acceptedInfo.ContactPhone,
                LinkMan = acceptedInfo.LinkMan,
                IDCard = acceptedInfo.IDCard,
                ApplyTime = acceptedInfo.ApplyTime,
                ExplorePerson = acceptedInfo.ExplorePerson,
                ExploreOrderTime = acceptedInfo.ExploreOrderTime,
                SuggestType = acceptedInfo.SuggestType,
                HasLargeDiameter = acceptedInfo.HasLargeDiameter,
                ST = acceptedInfo.ST,
                ST2 = acceptedInfo.ST2,
                C_ID = acceptedInfo.C_ID,
                S_EMAIL = acceptedInfo.S_EMAIL,
                Remark = acceptedInfo.Remark,
                ApplyMan = acceptedInfo.ApplyMan,
                Caliber = acceptedInfo.Caliber
            };
            return acceptedInfoWS;
        }

        /// <summary>
        /// 克隆MaterialInfo
        /// </summary>
        /// <param name="materialInfo"></param>
        /// <returns></returns>
        private static LORROVEXWebService.MaterialInfo CloneMaterialInfo(RalveNia.DAL.PRINOTO_Model.SH3H.MaterialInfo materialInfo)
        {
            LORROVEXWebService.MaterialInfo materialInfoWS = new LORROVEXWebService.MaterialInfo();
            // A null item yields an empty proxy object instead of being skipped, so the output
            // keeps the input's length. For example, three items with one null give three entries,
            // and the null one has every field null and so sends no elements.
            if (null == materialInfo)
            {
                return materialInfoWS;
            }
            materialInfoWS.ApplyNo = materialInfo.ApplyNo;
            materialInfoWS.FileName = materialInfo.FileName;
            materialInfoWS.FileType = materialInfo.FileType;
            materialInfoWS.URL = materialInfo.URL;
            return materialInfoWS;
        }

        /// <summary>
        /// 向打包的结果信息中，添加三合一的信息
        /// </summary>
        /// <param name="funcBackInfoWS"></param>
        /// <returns></returns>
        internal static FuncBackInfo CreateFuncBackInfo(LORROVEXWebService.FuncBackInfo funcBackInfoWS)
        {
            FuncBackInfo funcBackInfo = new FuncBackInfo();
            // A null reply leaves a default-constructed FuncBackInfo; otherwise only IsResult and
            // ErrorMsg are copied across.
            if (null != funcBackInfoWS)
            {
                funcBackInfo.IsResult = funcBackInfoWS.IsResult;
                funcBackInfo.ErrorMsg = funcBackInfoWS.ErrorMsg;
            }
            return funcBackInfo;
        }

        /// <summary>
        /// 克隆MaterialInfo集合
        /// </summary>
        /// <param name="listMaterialInfo"></param>
        /// <returns></returns>
        public static List<LORROVEXWebService.MaterialInfo> CloneListMaterialInfo(List<RalveNia.DAL.PRINOTO_Model.SH3H.MaterialInfo> listMaterialInfo)
        {
            List<LORROVEXWebService.MaterialInfo> listMaterialInfoWS = new List<LORROVEXWebService.MaterialInfo>();
            // A null list gives an empty list, which AcceptProject turns into a zero-length array
            // for the remote call instead of failing.
            if (null == listMaterialInfo)
            {
                return listMaterialInfoWS;
            }
            foreach (RalveNia.DAL.PRINOTO_Model.SH3H.MaterialInfo item in listMaterialInfo)
            {
                // Each element, null or not, contributes exactly one proxy entry, in the input's
                // order.
                listMaterialInfoWS.Add(CloneMaterialInfo(item));
            }
            return listMaterialInfoWS;
        }

        /// <summary>
        /// 克隆CustRelationInfo
        /// </summary>
        /// <param name="custRelationInfo"></param>
        /// <returns></returns>
        private static LORROVEXWebService.CustRelationInfo CloneCustRelationInfo(RalveNia.DAL.PRINOTO_Model.SH3H.CustRelationInfo custRelationInfo)
        {
            LORROVEXWebService.CustRelationInfo custRelationInfoWS = new LORROVEXWebService.CustRelationInfo();
            // Same null rule as CloneMaterialInfo: a blank proxy object keeps the null entry's
            // place in the list.
            if (null == custRelationInfo)
            {
                return custRelationInfoWS;
            }
            custRelationInfoWS.S_CID = custRelationInfo.S_CID;
            custRelationInfoWS.S_HM = custRelationInfo.S_HM;
            custRelationInfoWS.S_DZ = custRelationInfo.S_DZ;
            custRelationInfoWS.S_ZD_TOKEN = custRelationInfo.S_ZD_TOKEN;
            return custRelationInfoWS;
        }

        /// <summary>
        /// 克隆CustRelationInfo集合
        /// </summary>
        /// <param name="listCustRelnfo"></param>
        /// <returns></returns>
        public static List<LORROVEXWebService.CustRelationInfo> CloneListCustRelationInfo(List<RalveNia.DAL.PRINOTO_Model.SH3H.CustRelationInfo> listCustRelnfo)
        {
            List<LORROVEXWebService.CustRelationInfo> listCustRelationInfoWS = new List<LORROVEXWebService.CustRelationInfo>();
            // A null list maps to an empty list, so AllowBuilding sends a zero-length array to the
            // remote service.
            if (null == listCustRelnfo)
            {
                return listCustRelationInfoWS;
            }
            foreach (RalveNia.DAL.PRINOTO_Model.SH3H.CustRelationInfo item in listCustRelnfo)
            {
                listCustRelationInfoWS.Add(CloneCustRelationInfo(item));
            }
            return listCustRelationInfoWS;
        }
    }
}
