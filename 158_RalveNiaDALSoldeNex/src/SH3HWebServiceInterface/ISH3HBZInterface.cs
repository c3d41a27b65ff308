namespace RalveNia.DAL.SoldeNex.SH3HWebServiceInterface {
    using System.Data;
    using System.Collections.Generic;
    using System;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="SH3HWebServiceInterface.ISH3HBZInterface")]
    public interface ISH3HBZInterface {

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISH3HBZInterface/DoWork", ReplyAction="http://tempuri.org/ISH3HBZInterface/DoWorkResponse")]
        void DoWork();

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISH3HBZInterface/ExploreProject", ReplyAction="http://tempuri.org/ISH3HBZInterface/ExploreProjectResponse")]
        FuncBackInfo ExploreProject(string ApplyNo, string Operator, string Remark, System.DateTime OperTime);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISH3HBZInterface/InformUser", ReplyAction="http://tempuri.org/ISH3HBZInterface/InformUserResponse")]
        FuncBackInfo InformUser(string ApplyNo, string Operator, string Remark, System.DateTime OperTime);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISH3HBZInterface/ConfirmDesign", ReplyAction="http://tempuri.org/ISH3HBZInterface/ConfirmDesignResponse")]
        FuncBackInfo ConfirmDesign(out System.Collections.Generic.List<BackAddCIDS> lstAddCIDS, string ApplyNo, System.Collections.Generic.List<CustomerInfo> ListCustInfo, ExploreFBInfo exploreInfo, string Operator, string Remark, System.DateTime OperTime);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISH3HBZInterface/PayingDetail", ReplyAction="http://tempuri.org/ISH3HBZInterface/PayingDetailResponse")]
        FuncBackInfo PayingDetail(string ApplyNo, System.Collections.Generic.List<PayingInfo> payingInfo, string Operator, string Remark, System.DateTime OperTime);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISH3HBZInterface/StartBuilding", ReplyAction="http://tempuri.org/ISH3HBZInterface/StartBuildingResponse")]
        FuncBackInfo StartBuilding(string ApplyNo, string Operator, string Charger, string Telphone, string Remark, System.DateTime OperTime);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISH3HBZInterface/ConfirmInstalled", ReplyAction="http://tempuri.org/ISH3HBZInterface/ConfirmInstalledResponse")]
        FuncBackInfo ConfirmInstalled(string ApplyNo, System.Collections.Generic.List<InstallMeterInfo> ListMeterInfo, string Operator, string Remark, System.DateTime OperTime);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISH3HBZInterface/ConfirmMoved", ReplyAction="http://tempuri.org/ISH3HBZInterface/ConfirmMovedResponse")]
        FuncBackInfo ConfirmMoved(string ApplyNo, System.Collections.Generic.List<MovedMeterInfo> ListMeterInfo, string Operator, string Remark, System.DateTime OperTime);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISH3HBZInterface/ConfirmProject", ReplyAction="http://tempuri.org/ISH3HBZInterface/ConfirmProjectResponse")]
        FuncBackInfo ConfirmProject(string ApplyNo, string Operator, string Remark, System.DateTime OperTime);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISH3HBZInterface/BalanceProject", ReplyAction="http://tempuri.org/ISH3HBZInterface/BalanceProjectResponse")]
        FuncBackInfo BalanceProject(string ApplyNo, string Operator, string Remark, System.DateTime OperTime);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISH3HBZInterface/ChangeUsers", ReplyAction="http://tempuri.org/ISH3HBZInterface/ChangeUsersResponse")]
        FuncBackInfo ChangeUsers(out System.Collections.Generic.List<BackAddCIDS> ListUsers, System.Collections.Generic.List<ModifyUsers> ListUser, string Operator, System.DateTime OperTime);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISH3HBZInterface/LoseWater", ReplyAction="http://tempuri.org/ISH3HBZInterface/LoseWaterResponse")]
        FuncBackInfo LoseWater(string S_ST, string S_ApplyNo, int WaterConsumption, string Operator, System.DateTime OperTime);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISH3HBZInterface/LoseWater_SG", ReplyAction="http://tempuri.org/ISH3HBZInterface/LoseWater_SGResponse")]
        bool LoseWater_SG(out string errorMsg, string S_ST, string S_ApplyNo, int WaterConsumption, int id, string Operator, System.DateTime OperTime);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISH3HBZInterface/UpdatePayingDetail", ReplyAction="http://tempuri.org/ISH3HBZInterface/UpdatePayingDetailResponse")]
        FuncBackInfo UpdatePayingDetail(string ApplyNo, string Operator, PayingInfo payinfo, string Remark, System.DateTime OperTime);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISH3HBZInterface/GetBarCodeInformation", ReplyAction="http://tempuri.org/ISH3HBZInterface/GetBarCodeInformationResponse")]
        FuncBackInfo GetBarCodeInformation(out string WaterMeterNo, out string State, string BarCode);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISH3HBZInterface/GetSteelSealInformation", ReplyAction="http://tempuri.org/ISH3HBZInterface/GetSteelSealInformationResponse")]
        FuncBackInfo GetSteelSealInformation(out string BarCode, out string State, string SteelSeal);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISH3HBZInterface/GetBarCodeState", ReplyAction="http://tempuri.org/ISH3HBZInterface/GetBarCodeStateResponse")]
        FuncBackInfo GetBarCodeState(out string State, string BarCode, string ShouLiBH);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISH3HBZInterface/GetSubBranchInfo", ReplyAction="http://tempuri.org/ISH3HBZInterface/GetSubBranchInfoResponse")]
        FuncBackInfo GetSubBranchInfo(out System.Data.DataTable fhxxTable, int I_ZONGHANGBH);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISH3HBZInterface/RemoveOrChangeTheWaterMeter", ReplyAction="http://tempuri.org/ISH3HBZInterface/RemoveOrChangeTheWaterMeterResponse")]
        FuncBackInfo RemoveOrChangeTheWaterMeter(System.Collections.Generic.List<WaterMeterInfo> LstWaterMeter, string Operator, System.DateTime OperTime);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISH3HBZInterface/ChangeNumber", ReplyAction="http://tempuri.org/ISH3HBZInterface/ChangeNumberResponse")]
        FuncBackInfo ChangeNumber(string shouLiBH, string shouLiBH_ZD, string Operator);
    }
}
