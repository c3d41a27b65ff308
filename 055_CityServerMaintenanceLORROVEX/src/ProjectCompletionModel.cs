using System.Collections.Generic;
using RalveNia.DAL.PRINOTO_Model.SH3H;

namespace CityServer.Maintenance.LORROVEX
{
    /// <summary>
    /// 获取竣工信息接口
    /// </summary>
    public class AcceptProjectDetail
    {
        //竣工验收信息
        public AcceptedInfo acceptedInfo;
        //竣工材料信息
        public List<MaterialInfo> listMaterialInfo;
        //操作时间
        public string operTime;
    }
    public class PayCostInterfaceDetail
    {
        public string ApplyNo;//申请号
        public string Operator;//操作人
        /// <summary>
        /// Holds payment batch indexes; the list is not created here and stays null unless it is
        /// assigned.
        /// </summary>
        public List<int> listPayIndex;//付款批次
        public string Remark;//备注
        public string OperTime;//操作时间

    }
    /// <summary>
    /// 工程开工信息接口
    /// </summary>
    public class AllowBuildingDetail
    {
        //申请工程报建单位信息
        public string ApplyNo;//申请号
        /// <summary>
        /// Not initialized; stays null until a caller assigns a list.
        /// </summary>
        public List<CustRelationInfo> listCustRelnfo;//申请单位信息
        public string OperTime;//操作时间
    }

}
