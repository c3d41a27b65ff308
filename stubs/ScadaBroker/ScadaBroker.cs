// Stand-in for the SCADA system's broker, the server that 156_MELRIMEX's client proxy
// (QUARALIABroker) calls over Seldenor (282) on TCP: a servant on 156's skeleton, served by a
// Seldenor object adapter on 127.0.0.1. It answers the calls a client makes to read tags -
// connecting, the tag list, tag ids by name, tag values - from the user and tags the test gives;
// every other operation of the broker answers ERR_UNSUPPORTED_FUNCTION.
using System;
using System.Collections.Generic;
using MELRIMEX;
using Seldenor;

namespace CityInterface.Stubs
{
    /// <summary>
    /// Construction alone starts serving: the servant is added to an adapter listening on the given
    /// port and activated, and it throws if that port can't be bound, so no caller ever gets an
    /// instance that isn't listening, and Dispose shuts the communicator down. A connect succeeds
    /// only if both the name and the password match exactly; each success gets the next id (1, then
    /// 2, and so on), and ids are never reused, since disconnect is unsupported. The lookups answer
    /// by position: for names ["a", "x"] where only "a" is a tag, the ids are [a's id, 0] and the
    /// codes are [OK, ERR_OBJECT_NOT_FIND], while the call itself still returns OK. Values are read
    /// from the dictionary by id, and an id with no entry gets an empty value (emptyVal 0) with
    /// ERR_OBJECT_NOT_FIND. The tag list and the value dictionary are the objects passed in, so
    /// changes made to them later show in later answers.
    /// </summary>
    public class ScadaBroker : QUARALIABrokerSkel, IDisposable
    {
        private const int Unsupported = SeldenorErrorCode.ERR_UNSUPPORTED_FUNCTION;
        private readonly ICommunicator communicator;
        private readonly string userName, password;
        private readonly List<BrkTagBasicInfo> tags;
        private readonly IDictionary<int, BrkTagData> values;
        private int users;

        /// <summary>Serves the broker as object "QUARALIABroker" on tcp 127.0.0.1:port, for the one user given,
        /// with the tags and their current values (by tag id).</summary>
        public ScadaBroker(int port, string userName, string password, List<BrkTagBasicInfo> tags, IDictionary<int, BrkTagData> values)
        {
            this.userName = userName;
            this.password = password;
            this.tags = tags;
            this.values = values;
            communicator = Util.Initialize(false);
            IObjectAdapter adapter = communicator.CreateObjectAdapter("ScadaBroker");
            if (adapter.AddPassport("tcp -h 127.0.0.1 -p " + port) == null)
                throw new InvalidOperationException("the broker can't listen on 127.0.0.1:" + port);
            adapter.AddServant(this, "QUARALIABroker");
            adapter.Activate();
        }

        public void Dispose()
        {
            communicator.Shutdown();
            communicator.Destroy();
        }

        protected override int BrkServerConnect(BrkConnectionOption ConnectOption, out int UserID, Context context)
        {
            UserID = 0;
            if (ConnectOption.UserName != userName || ConnectOption.Password != password)
                return SeldenorErrorCode.ERR_VALIDATE_FAIL;
            UserID = ++users;
            return SeldenorErrorCode.SELDENOR_OK;
        }

        protected override int BrkTagGetAllTagBasicInfo(out List<BrkTagBasicInfo> TagBasicInfoArray, Context context)
        {
            TagBasicInfoArray = tags;
            return SeldenorErrorCode.SELDENOR_OK;
        }

        protected override int BrkTagGetTagIDbyName(List<string> TagNameArray, out List<int> TagIDArray, out List<int> ErrorCodeArray, Context context)
        {
            TagIDArray = new List<int>();
            ErrorCodeArray = new List<int>();
            foreach (string name in TagNameArray)
            {
                BrkTagBasicInfo tag = tags.Find(t => t.TagName == name);
                TagIDArray.Add(tag == null ? 0 : tag.TagID);
                ErrorCodeArray.Add(tag == null ? SeldenorErrorCode.ERR_OBJECT_NOT_FIND : SeldenorErrorCode.SELDENOR_OK);
            }
            return SeldenorErrorCode.SELDENOR_OK;
        }

        protected override int BrkTagGetTagValues(List<int> TagIDArray, out List<BrkTagData> ValueArray, out List<int> ErrorCodeArray, Context context)
        {
            ValueArray = new List<BrkTagData>();
            ErrorCodeArray = new List<int>();
            foreach (int id in TagIDArray)
            {
                BrkTagData data;
                bool found = values.TryGetValue(id, out data);
                ValueArray.Add(found ? data : new BrkTagData { FieldValue = { emptyVal = 0 } });
                ErrorCodeArray.Add(found ? SeldenorErrorCode.SELDENOR_OK : SeldenorErrorCode.ERR_OBJECT_NOT_FIND);
            }
            return SeldenorErrorCode.SELDENOR_OK;
        }

        protected override int BrkServerConnectEx(MELRIMEX.BrkConnectionOption ConnectOption, out System.Int32 UserID, ref MELRIMEX.BrkConnectExtern externParam, Context context) { UserID = default(System.Int32); return Unsupported; }
        protected override int BrkServerDisconnect(Context context) { return Unsupported; }
        protected override int BrkServerDisconnectEx(ref MELRIMEX.BrkConnectExtern externParam, Context context) { return Unsupported; }
        protected override int BrkServerValidateClientToken(System.Int64 Token, Context context) { return Unsupported; }
        protected override int BrkServerGetConfiguation(out MELRIMEX.BrkConfiguration Configuation, Context context) { Configuation = default(MELRIMEX.BrkConfiguration); return Unsupported; }
        protected override int BrkServerGetTime(out MELRIMEX.BrkFileTime ServerTime, Context context) { ServerTime = default(MELRIMEX.BrkFileTime); return Unsupported; }
        protected override int BrkTagGetAllTagName(out System.Collections.Generic.List<string> TagNameArray, Context context) { TagNameArray = default(System.Collections.Generic.List<string>); return Unsupported; }
        protected override int BrkTagGetAllAlarmTagName(out System.Collections.Generic.List<string> AlarmTagNameArray, Context context) { AlarmTagNameArray = default(System.Collections.Generic.List<string>); return Unsupported; }
        protected override int BrkTagGetAllHisTagName(out System.Collections.Generic.List<string> HisTagNameArray, Context context) { HisTagNameArray = default(System.Collections.Generic.List<string>); return Unsupported; }
        protected override int BrkTagGetAllTagSomeInfo(out System.Collections.Generic.List<MELRIMEX.BrkTagSomeInfo> TagSomeInfoArray, Context context) { TagSomeInfoArray = default(System.Collections.Generic.List<MELRIMEX.BrkTagSomeInfo>); return Unsupported; }
        protected override int BrkTagGetTagBasicInfo(System.Collections.Generic.List<System.Int32> TagIDArray, out System.Collections.Generic.List<MELRIMEX.BrkTagBasicInfo> TagBasicInfoArray, out System.Collections.Generic.List<System.Int32> ErrorCodeArray, Context context) { TagBasicInfoArray = default(System.Collections.Generic.List<MELRIMEX.BrkTagBasicInfo>); ErrorCodeArray = default(System.Collections.Generic.List<System.Int32>); return Unsupported; }
        protected override int BrkTagGetTagNamebyID(System.Collections.Generic.List<System.Int32> TagIDArray, out System.Collections.Generic.List<string> TagNameArray, out System.Collections.Generic.List<System.Int32> ErrorCodeArray, Context context) { TagNameArray = default(System.Collections.Generic.List<string>); ErrorCodeArray = default(System.Collections.Generic.List<System.Int32>); return Unsupported; }
        protected override int BrkTagSubscribePicUsingTagList(System.Collections.Generic.List<string> ItemNameArray, System.Boolean SubscribeFlag, out System.Collections.Generic.List<System.Int32> ErrorCodeArray, Context context) { ErrorCodeArray = default(System.Collections.Generic.List<System.Int32>); return Unsupported; }
        protected override int BrkSTGetAllTemplateName(out System.Collections.Generic.List<string> TemplateNameArray, Context context) { TemplateNameArray = default(System.Collections.Generic.List<string>); return Unsupported; }
        protected override int BrkSTGetTemplateIDbyName(System.Collections.Generic.List<string> TemplateNameArray, out System.Collections.Generic.List<System.Int32> TemplateIDArray, out System.Collections.Generic.List<System.Int32> ErrorCodeArray, Context context) { TemplateIDArray = default(System.Collections.Generic.List<System.Int32>); ErrorCodeArray = default(System.Collections.Generic.List<System.Int32>); return Unsupported; }
        protected override int BrkSTGetTemplateNamebyID(System.Collections.Generic.List<System.Int32> TemplateIDArray, out System.Collections.Generic.List<string> TemplateNameArray, out System.Collections.Generic.List<System.Int32> ErrorCodeArray, Context context) { TemplateNameArray = default(System.Collections.Generic.List<string>); ErrorCodeArray = default(System.Collections.Generic.List<System.Int32>); return Unsupported; }
        protected override int BrkSTGetAllTemplateProperty(out System.Collections.Generic.List<MELRIMEX.BrkStructTemplateProperty> TemplatePropArray, Context context) { TemplatePropArray = default(System.Collections.Generic.List<MELRIMEX.BrkStructTemplateProperty>); return Unsupported; }
        protected override int BrkSTGetTemplateProperty(System.Collections.Generic.List<System.Int32> TemplateIDArray, out System.Collections.Generic.List<MELRIMEX.BrkStructTemplateProperty> TemplatePropArray, out System.Collections.Generic.List<System.Int32> ErrorCodeArray, Context context) { TemplatePropArray = default(System.Collections.Generic.List<MELRIMEX.BrkStructTemplateProperty>); ErrorCodeArray = default(System.Collections.Generic.List<System.Int32>); return Unsupported; }
        protected override int BrkTagSetTagValues(System.Collections.Generic.List<MELRIMEX.BrkTagSetValuePacket> TagValueArray, Context context) { return Unsupported; }
        protected override int BrkTagSetFieldValues(System.Collections.Generic.List<MELRIMEX.BrkTagSetFieldPacket> FieldValueArray, Context context) { return Unsupported; }
        protected override int BrkTagGetFieldValues(System.Collections.Generic.List<System.Int32> TagIDArray, System.Collections.Generic.List<System.Int16> FieldIDArray, out System.Collections.Generic.List<MELRIMEX.BrkValue> FieldValueArray, out System.Collections.Generic.List<System.Int32> ErrorCodeArray, Context context) { FieldValueArray = default(System.Collections.Generic.List<MELRIMEX.BrkValue>); ErrorCodeArray = default(System.Collections.Generic.List<System.Int32>); return Unsupported; }
        protected override int BrkTagSetDatas(System.Collections.Generic.List<MELRIMEX.BrkTagSetDataPacket> DataArray, Context context) { return Unsupported; }
        protected override int BrkTagGetDatas(System.Collections.Generic.List<System.Int32> TagIDArray, System.Collections.Generic.List<System.Int16> FieldIDArray, out System.Collections.Generic.List<MELRIMEX.BrkTagData> DataArray, out System.Collections.Generic.List<System.Int32> ErrorCodeArray, Context context) { DataArray = default(System.Collections.Generic.List<MELRIMEX.BrkTagData>); ErrorCodeArray = default(System.Collections.Generic.List<System.Int32>); return Unsupported; }
        protected override int BrkTagSubscribeTagData(System.Collections.Generic.List<System.Int32> TagIDs, System.Boolean SubscribeFlag, out System.Collections.Generic.List<System.Int32> ErrorCodeArray, Context context) { ErrorCodeArray = default(System.Collections.Generic.List<System.Int32>); return Unsupported; }
        protected override int BrkSecurityUserLogon(string UserName, string Password, string ClientIP, string HostName, System.Collections.Generic.List<string> ClientInfmationArray, Context context) { return Unsupported; }
        protected override int BrkSecurityUserLogoff(string UserName, Context context) { return Unsupported; }
        protected override int BrkSecurityKickoutUser(string UserName, System.Int32 nThreadID, Context context) { return Unsupported; }
        protected override int BrkSecurityGetLogonLicMode(out System.Boolean bLogonLicMode, Context context) { bLogonLicMode = default(System.Boolean); return Unsupported; }
        protected override int BrkSecurityCheckUserPassword(System.Boolean NetUserFlag, string UserName, string Password, Context context) { return Unsupported; }
        protected override int BrkSecurityGetAllUserName(out System.Collections.Generic.List<string> UserNameArray, Context context) { UserNameArray = default(System.Collections.Generic.List<string>); return Unsupported; }
        protected override int BrkSecurityGetUserProperty(System.Collections.Generic.List<string> UserNameArray, out System.Collections.Generic.List<MELRIMEX.BrkUserProperty> UserPropertyArray, out System.Collections.Generic.List<System.Int32> ErrorCodeArray, Context context) { UserPropertyArray = default(System.Collections.Generic.List<MELRIMEX.BrkUserProperty>); ErrorCodeArray = default(System.Collections.Generic.List<System.Int32>); return Unsupported; }
        protected override int BrkSecurityAddUser(MELRIMEX.BrkUserProperty UserProp, string OperatorName, Context context) { return Unsupported; }
        protected override int BrkSecurityDelUser(string UserName, string OperatorName, Context context) { return Unsupported; }
        protected override int BrkSecuritySetUserProperty(string UserName, MELRIMEX.BrkUserProperty UserProp, string OperatorName, Context context) { return Unsupported; }
        protected override int BrkSecurityGetUserNamebyID(System.Collections.Generic.List<System.Int32> UserIDArray, out System.Collections.Generic.List<string> UserNameArray, out System.Collections.Generic.List<System.Int32> ErrorCodeArray, Context context) { UserNameArray = default(System.Collections.Generic.List<string>); ErrorCodeArray = default(System.Collections.Generic.List<System.Int32>); return Unsupported; }
        protected override int BrkSecurityGetUserIDbyName(System.Collections.Generic.List<string> UserNameArray, out System.Collections.Generic.List<System.Int32> UserIDArray, out System.Collections.Generic.List<System.Int32> ErrorCodeArray, Context context) { UserIDArray = default(System.Collections.Generic.List<System.Int32>); ErrorCodeArray = default(System.Collections.Generic.List<System.Int32>); return Unsupported; }
        protected override int BrkSecurityChangeUserPassword(string UserName, string OldPassword, string NewPassword, string OperatorName, Context context) { return Unsupported; }
        protected override int BrkSecurityGetAllLogonClientNum(out System.Int32 nClientNum, Context context) { nClientNum = default(System.Int32); return Unsupported; }
        protected override int BrkSecurityGetAllLogonData(out System.Collections.Generic.List<MELRIMEX.BrkLogonData> LogonDataArray, Context context) { LogonDataArray = default(System.Collections.Generic.List<MELRIMEX.BrkLogonData>); return Unsupported; }
        protected override int BrkSecurityGetAllRoleName(out System.Collections.Generic.List<string> RoleNameArray, Context context) { RoleNameArray = default(System.Collections.Generic.List<string>); return Unsupported; }
        protected override int BrkSecurityGetRoleProperty(System.Collections.Generic.List<string> RoleNameArray, out System.Collections.Generic.List<MELRIMEX.BrkRoleProperty> RolePropArray, out System.Collections.Generic.List<System.Int32> ErrorCodeArray, Context context) { RolePropArray = default(System.Collections.Generic.List<MELRIMEX.BrkRoleProperty>); ErrorCodeArray = default(System.Collections.Generic.List<System.Int32>); return Unsupported; }
        protected override int BrkSecurityAddRole(MELRIMEX.BrkRoleProperty RoleProp, string OperatorName, Context context) { return Unsupported; }
        protected override int BrkSecurityDelRole(string RoleName, string OperatorName, Context context) { return Unsupported; }
        protected override int BrkSecuritySetRoleProperty(string RoleName, MELRIMEX.BrkRoleProperty RoleProp, string OperatorName, Context context) { return Unsupported; }
        protected override int BrkSecurityGetRoleNamebyID(System.Collections.Generic.List<System.Int32> RoleIDArray, out System.Collections.Generic.List<string> RoleNameArray, out System.Collections.Generic.List<System.Int32> ErrorCodeArray, Context context) { RoleNameArray = default(System.Collections.Generic.List<string>); ErrorCodeArray = default(System.Collections.Generic.List<System.Int32>); return Unsupported; }
        protected override int BrkSecurityGetRoleIDbyName(System.Collections.Generic.List<string> RoleNameArray, out System.Collections.Generic.List<System.Int32> RoleIDArray, out System.Collections.Generic.List<System.Int32> ErrorCodeArray, Context context) { RoleIDArray = default(System.Collections.Generic.List<System.Int32>); ErrorCodeArray = default(System.Collections.Generic.List<System.Int32>); return Unsupported; }
        protected override int BrkSecurityGetUserRole(string UserName, out System.Collections.Generic.List<string> RoleNameArray, Context context) { RoleNameArray = default(System.Collections.Generic.List<string>); return Unsupported; }
        protected override int BrkSecurityGetRoleUser(string RoleName, out System.Collections.Generic.List<string> UserNameArray, Context context) { UserNameArray = default(System.Collections.Generic.List<string>); return Unsupported; }
        protected override int BrkSecurityAddUserRole(string UserName, string RoleName, string OperatorName, Context context) { return Unsupported; }
        protected override int BrkSecurityDelUserRole(string UserName, string RoleName, string OperatorName, Context context) { return Unsupported; }
        protected override int BrkSecurityAddRoleUser(string RoleName, string UserName, string OperatorName, Context context) { return Unsupported; }
        protected override int BrkSecurityDelRoleUser(string RoleName, string UserName, string OperatorName, Context context) { return Unsupported; }
        protected override int BrkSecurityGetAllUserGroupName(out System.Collections.Generic.List<string> UserGroupNames, Context context) { UserGroupNames = default(System.Collections.Generic.List<string>); return Unsupported; }
        protected override int BrkSecurityAddUserGroup(string UserGroupName, string OperatorName, Context context) { return Unsupported; }
        protected override int BrkSecurityDelUserGroup(string UserGroupName, string OperatorName, Context context) { return Unsupported; }
        protected override int BrkSecurityGetGroupUserName(string UserGroupName, out System.Collections.Generic.List<string> UserNames, Context context) { UserNames = default(System.Collections.Generic.List<string>); return Unsupported; }
        protected override int BrkSecurityAddUsertoGroup(string UserGroupName, string UserName, string OperatorName, Context context) { return Unsupported; }
        protected override int BrkSecurityDelUserfromGroup(string UserGroupName, string UserName, string OperatorName, Context context) { return Unsupported; }
        protected override int BrkSecurityModifyUserGroupName(string OldUserGroupName, string NewUserGroupName, string OperatorName, Context context) { return Unsupported; }
        protected override int BrkSecurityGetAllSecurityZoneName(out System.Collections.Generic.List<string> SecurityZoneNames, Context context) { SecurityZoneNames = default(System.Collections.Generic.List<string>); return Unsupported; }
        protected override int BrkSecurityGetSecurityZoneNamebyID(System.Int16 SecurityZoneID, out string SecurityZoneName, Context context) { SecurityZoneName = default(string); return Unsupported; }
        protected override int BrkSecurityGetSecurityZoneIDbyName(string SecurityZoneName, out System.Int16 SecurityZoneID, Context context) { SecurityZoneID = default(System.Int16); return Unsupported; }
        protected override int BrkSecurityGetSecurityZoneNamesbyID(System.Collections.Generic.List<System.Int16> SecurityZoneIDArray, out System.Collections.Generic.List<string> SecurityZoneNameArray, out System.Collections.Generic.List<System.Int32> ErrorCodeArray, Context context) { SecurityZoneNameArray = default(System.Collections.Generic.List<string>); ErrorCodeArray = default(System.Collections.Generic.List<System.Int32>); return Unsupported; }
        protected override int BrkSecurityGetSecurityZoneIDsbyName(System.Collections.Generic.List<string> SecurityZoneNameArray, out System.Collections.Generic.List<System.Int16> SecurityZoneIDArray, out System.Collections.Generic.List<System.Int32> ErrorCodeArray, Context context) { SecurityZoneIDArray = default(System.Collections.Generic.List<System.Int16>); ErrorCodeArray = default(System.Collections.Generic.List<System.Int32>); return Unsupported; }
        protected override int BrkSecurityModifySecurityZoneName(System.Int16 SecurityZoneID, string NewSecurityZoneName, string OperatorName, Context context) { return Unsupported; }
        protected override int BrkSecuritySubscribeUserProperty(System.Boolean SubscribeFlag, Context context) { return Unsupported; }
        protected override int BrkSecuritySubscribeRoleProperty(System.Boolean SubscribeFlag, Context context) { return Unsupported; }
        protected override int BrkSecuritySubscribeUserRoleInfo(System.Boolean SubscribeFlag, Context context) { return Unsupported; }
        protected override int BrkSecuritySubscribeUserGroupProperty(System.Boolean SubscribeFlag, Context context) { return Unsupported; }
        protected override int BrkSecuritySubscribeUserGroupInfo(System.Boolean SubscribeFlag, Context context) { return Unsupported; }
        protected override int BrkSecuritySubscribeSecurityZoneProperty(System.Boolean SubscribeFlag, Context context) { return Unsupported; }
        protected override int BrkSecurityGetUserDBModifyVersion(out System.Int32 UserDBModifyVersion, Context context) { UserDBModifyVersion = default(System.Int32); return Unsupported; }
        protected override int BrkSecurityUpdateUserProperty(System.Collections.Generic.List<MELRIMEX.BrkUserProperty> UserProperties, Context context) { return Unsupported; }
        protected override int BrkSecurityGetRoleDBModifyVersion(out System.Int32 RoleDBModifyVersion, Context context) { RoleDBModifyVersion = default(System.Int32); return Unsupported; }
        protected override int BrkSecurityUpdateRoleProperty(System.Collections.Generic.List<MELRIMEX.BrkRoleProperty> RoleProperties, Context context) { return Unsupported; }
        protected override int BrkSecurityGetUserGroupDBModifyVersion(out System.Int32 UserGroupDBModifyVersion, Context context) { UserGroupDBModifyVersion = default(System.Int32); return Unsupported; }
        protected override int BrkSecurityUpdateUserGroupInfo(System.Collections.Generic.List<MELRIMEX.BrkUserGroupInfo> UserGroupInfos, Context context) { return Unsupported; }
        protected override int BrkAEGetAlarmGroupIDbyName(System.Collections.Generic.List<string> AlarmGroupNameArray, out System.Collections.Generic.List<System.Int32> AlarmGroupIDArray, out System.Collections.Generic.List<System.Int32> ErrorCodeArray, Context context) { AlarmGroupIDArray = default(System.Collections.Generic.List<System.Int32>); ErrorCodeArray = default(System.Collections.Generic.List<System.Int32>); return Unsupported; }
        protected override int BrkAEGetAlarmGroupNamebyID(System.Collections.Generic.List<System.Int32> AlarmGroupIDArray, out System.Collections.Generic.List<string> AlarmGroupNameArray, out System.Collections.Generic.List<System.Int32> ErrorCodeArray, Context context) { AlarmGroupNameArray = default(System.Collections.Generic.List<string>); ErrorCodeArray = default(System.Collections.Generic.List<System.Int32>); return Unsupported; }
        protected override int BrkAEAckTags(System.Collections.Generic.List<MELRIMEX.BrkAlarmAckInfo> TagAckInfoArray, Context context) { return Unsupported; }
        protected override int BrkAEAckAlarmGroups(System.Collections.Generic.List<MELRIMEX.BrkAlarmAckInfo> AlarmGroupAckInfoArray, Context context) { return Unsupported; }
        protected override int BrkAEAckTagsbyID(System.Collections.Generic.List<MELRIMEX.BrkAlarmAckInfobyID> TagAckInfoArray, Context context) { return Unsupported; }
        protected override int BrkAEAckAlarmGroupsbyID(System.Collections.Generic.List<MELRIMEX.BrkAlarmAckInfobyID> AlarmGroupAckInfoArray, Context context) { return Unsupported; }
        protected override int BrkAEGetSysCfgDBSendSettingModifyVersion(out System.Int32 SysCfgDBSendSettingModifyVersion, Context context) { SysCfgDBSendSettingModifyVersion = default(System.Int32); return Unsupported; }
        protected override int BrkAEUpdateSysCfgDBSendSetting(MELRIMEX.BrkAlmEmailSetting EmailSetting, MELRIMEX.BrkAlmSMSSetting SMSSetting, MELRIMEX.BrkAlmRTXSetting RTXSetting, System.Collections.Generic.List<MELRIMEX.BrkAlmSendFilter> AlmSendFilters, System.Collections.Generic.List<MELRIMEX.BrkAlmSendReceiver> AlmSendReceivers, Context context) { return Unsupported; }
        protected override int BrkRedunGetStatus(out System.Int32 RedunStatus, Context context) { RedunStatus = default(System.Int32); return Unsupported; }
        protected override int BrkRedunSetStatus(System.Int32 RedunStatus, Context context) { return Unsupported; }
        protected override int BrkRedunAskforSendInitialData(Context context) { return Unsupported; }
        protected override int BrkRedunUpdateData(Seldenor.BlobStream UpdateData, Context context) { return Unsupported; }
        protected override int BrkRedunIsNeedSendInitialData(out System.Int32 SendFlag, Context context) { SendFlag = default(System.Int32); return Unsupported; }
        protected override int BrkRedunBeginUpdateInitialData(Context context) { return Unsupported; }
        protected override int BrkRedunEndUpdateInitialData(Context context) { return Unsupported; }
        protected override int BrkRedunSetServerTime(MELRIMEX.BrkFileTime ServerTime, Context context) { return Unsupported; }
        protected override int BrkSetServerTime(MELRIMEX.BrkFileTime ServerTime, Context context) { return Unsupported; }
        protected override int BrkRedunOnUserPropertyChange(System.Collections.Generic.List<MELRIMEX.BrkUserProperty> UserPropArray, System.Collections.Generic.List<System.Byte> ChangeTypes, Context context) { return Unsupported; }
        protected override int BrkRedunOnUserLogonInfoChange(System.Collections.Generic.List<System.Byte> ChangeTypes, System.Collections.Generic.List<MELRIMEX.BrkLogonData> LogonDatas, Context context) { return Unsupported; }
        protected override int BrkConfigGetAEServerIPPort(out MELRIMEX.BrkIPPort ipPort, Context context) { ipPort = default(MELRIMEX.BrkIPPort); return Unsupported; }
        protected override int BrkConfigGetHistoryServerIPPort(out MELRIMEX.BrkIPPort ipPort, Context context) { ipPort = default(MELRIMEX.BrkIPPort); return Unsupported; }
    }
}
