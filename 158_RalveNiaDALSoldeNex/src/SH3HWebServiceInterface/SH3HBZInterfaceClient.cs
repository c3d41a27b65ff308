namespace RalveNia.DAL.SoldeNex.SH3HWebServiceInterface {
    using System.Data;
    using System.Collections.Generic;
    using System;

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class SH3HBZInterfaceClient : System.ServiceModel.ClientBase<RalveNia.DAL.SoldeNex.SH3HWebServiceInterface.ISH3HBZInterface>, RalveNia.DAL.SoldeNex.SH3HWebServiceInterface.ISH3HBZInterface {

        public SH3HBZInterfaceClient() {
        }

        public SH3HBZInterfaceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }

        public SH3HBZInterfaceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }

        public SH3HBZInterfaceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }

        public SH3HBZInterfaceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public void DoWork() {
            base.Channel.DoWork();
        }

        public FuncBackInfo ExploreProject(string ApplyNo, string Operator, string Remark, System.DateTime OperTime) {
            return base.Channel.ExploreProject(ApplyNo, Operator, Remark, OperTime);
        }

        public FuncBackInfo InformUser(string ApplyNo, string Operator, string Remark, System.DateTime OperTime) {
            return base.Channel.InformUser(ApplyNo, Operator, Remark, OperTime);
        }

        public FuncBackInfo ConfirmDesign(out System.Collections.Generic.List<BackAddCIDS> lstAddCIDS, string ApplyNo, System.Collections.Generic.List<CustomerInfo> ListCustInfo, ExploreFBInfo exploreInfo, string Operator, string Remark, System.DateTime OperTime) {
            return base.Channel.ConfirmDesign(out lstAddCIDS, ApplyNo, ListCustInfo, exploreInfo, Operator, Remark, OperTime);
        }

        public FuncBackInfo PayingDetail(string ApplyNo, System.Collections.Generic.List<PayingInfo> payingInfo, string Operator, string Remark, System.DateTime OperTime) {
            return base.Channel.PayingDetail(ApplyNo, payingInfo, Operator, Remark, OperTime);
        }

        public FuncBackInfo StartBuilding(string ApplyNo, string Operator, string Charger, string Telphone, string Remark, System.DateTime OperTime) {
            return base.Channel.StartBuilding(ApplyNo, Operator, Charger, Telphone, Remark, OperTime);
        }

        public FuncBackInfo ConfirmInstalled(string ApplyNo, System.Collections.Generic.List<InstallMeterInfo> ListMeterInfo, string Operator, string Remark, System.DateTime OperTime) {
            return base.Channel.ConfirmInstalled(ApplyNo, ListMeterInfo, Operator, Remark, OperTime);
        }

        public FuncBackInfo ConfirmMoved(string ApplyNo, System.Collections.Generic.List<MovedMeterInfo> ListMeterInfo, string Operator, string Remark, System.DateTime OperTime) {
            return base.Channel.ConfirmMoved(ApplyNo, ListMeterInfo, Operator, Remark, OperTime);
        }

        public FuncBackInfo ConfirmProject(string ApplyNo, string Operator, string Remark, System.DateTime OperTime) {
            return base.Channel.ConfirmProject(ApplyNo, Operator, Remark, OperTime);
        }

        public FuncBackInfo BalanceProject(string ApplyNo, string Operator, string Remark, System.DateTime OperTime) {
            return base.Channel.BalanceProject(ApplyNo, Operator, Remark, OperTime);
        }

        public FuncBackInfo ChangeUsers(out System.Collections.Generic.List<BackAddCIDS> ListUsers, System.Collections.Generic.List<ModifyUsers> ListUser, string Operator, System.DateTime OperTime) {
            return base.Channel.ChangeUsers(out ListUsers, ListUser, Operator, OperTime);
        }

        public FuncBackInfo LoseWater(string S_ST, string S_ApplyNo, int WaterConsumption, string Operator, System.DateTime OperTime) {
            return base.Channel.LoseWater(S_ST, S_ApplyNo, WaterConsumption, Operator, OperTime);
        }

        public bool LoseWater_SG(out string errorMsg, string S_ST, string S_ApplyNo, int WaterConsumption, int id, string Operator, System.DateTime OperTime) {
            return base.Channel.LoseWater_SG(out errorMsg, S_ST, S_ApplyNo, WaterConsumption, id, Operator, OperTime);
        }

        public FuncBackInfo UpdatePayingDetail(string ApplyNo, string Operator, PayingInfo payinfo, string Remark, System.DateTime OperTime) {
            return base.Channel.UpdatePayingDetail(ApplyNo, Operator, payinfo, Remark, OperTime);
        }

        public FuncBackInfo GetBarCodeInformation(out string WaterMeterNo, out string State, string BarCode) {
            return base.Channel.GetBarCodeInformation(out WaterMeterNo, out State, BarCode);
        }

        public FuncBackInfo GetSteelSealInformation(out string BarCode, out string State, string SteelSeal) {
            return base.Channel.GetSteelSealInformation(out BarCode, out State, SteelSeal);
        }

        public FuncBackInfo GetBarCodeState(out string State, string BarCode, string ShouLiBH) {
            return base.Channel.GetBarCodeState(out State, BarCode, ShouLiBH);
        }

        public FuncBackInfo GetSubBranchInfo(out System.Data.DataTable fhxxTable, int I_ZONGHANGBH) {
            return base.Channel.GetSubBranchInfo(out fhxxTable, I_ZONGHANGBH);
        }

        public FuncBackInfo RemoveOrChangeTheWaterMeter(System.Collections.Generic.List<WaterMeterInfo> LstWaterMeter, string Operator, System.DateTime OperTime) {
            return base.Channel.RemoveOrChangeTheWaterMeter(LstWaterMeter, Operator, OperTime);
        }

        public FuncBackInfo ChangeNumber(string shouLiBH, string shouLiBH_ZD, string Operator) {
            return base.Channel.ChangeNumber(shouLiBH, shouLiBH_ZD, Operator);
        }
    }
}
