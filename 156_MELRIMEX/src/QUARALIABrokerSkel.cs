/*
 * Routes incoming remote calls of the QUARALIABroker interface, chosen by operation name, to
 * private handlers that unmarshal arguments, call the abstract operation a subclass implements,
 * and report the outcome. Each handler works in the same order: read every input from the helper's
 * Reader, call PrepareServant, call the override with InvokeContext, call FinishServant with the
 * returned status, and only then write out values. Out values are written only when that status
 * equals EXCEPT_SUCCESS and NetworkGapMode is GAP_WORKSPACE. Inputs are read and outputs are
 * written in the exact order of each operation's parameters, so the statement order in these
 * handlers fixes the request and reply layouts. Null reference outputs are replaced with default
 * objects or empty lists before writing, except the single string output of the security-zone name
 * lookup.
 */
using System;
using Seldenor;

namespace MELRIMEX
{
	#region Servant skeleton
	/// <summary>
	/// Server skeleton for the QUARALIABroker interface. Each abstract method is one remote
	/// operation that a concrete servant overrides. Each private __ method reads that operation's
	/// arguments, calls the override, and sends back its int status and, on success, its out
	/// values. Every handler returns a status code, and only EXCEPT_SUCCESS lets output reach the
	/// caller.
	/// </summary>
	public abstract class QUARALIABrokerSkel : ServantObject
	{
		/// <summary>
		/// The handler reads ConnectOption before calling this, and UserID reaches the caller only
		/// when this returns EXCEPT_SUCCESS in workspace mode; with any other return value the
		/// assigned UserID is discarded.
		/// </summary>
		protected abstract int BrkServerConnect(MELRIMEX.BrkConnectionOption ConnectOption, out System.Int32 UserID, Context context);
		/// <summary>
		/// externParam is both input and output: the handler fills it from the request, the
		/// override may modify or replace it through ref, and on success whatever it then holds is
		/// written after UserID, or a new default BrkConnectExtern if the override left it null.
		/// </summary>
		protected abstract int BrkServerConnectEx(MELRIMEX.BrkConnectionOption ConnectOption, out System.Int32 UserID, ref MELRIMEX.BrkConnectExtern externParam, Context context);
		/// <summary>
		/// Takes nothing but the context; the handler reads no arguments and writes no out values,
		/// so the returned status is the whole reply.
		/// </summary>
		protected abstract int BrkServerDisconnect(Context context);
		/// <summary>
		/// Uses the same ref handling of externParam as BrkServerConnectEx but has no UserID, so on
		/// success only externParam follows the status.
		/// </summary>
		protected abstract int BrkServerDisconnectEx(ref MELRIMEX.BrkConnectExtern externParam, Context context);
		/// <summary>
		/// The Token arrives as a 64-bit integer and nothing else comes back, so the returned code
		/// alone tells the caller whether the token was accepted.
		/// </summary>
		protected abstract int BrkServerValidateClientToken(System.Int64 Token, Context context);
		/// <summary>
		/// Dispatch matches the string literal "BrkServerGetConfiguation" with this same spelling;
		/// the literal, not the method name, is what must agree with the operation name callers
		/// send.
		/// </summary>
		protected abstract int BrkServerGetConfiguation(out MELRIMEX.BrkConfiguration Configuation, Context context);
		protected abstract int BrkServerGetTime(out MELRIMEX.BrkFileTime ServerTime, Context context);
		/// <summary>
		/// The list getters from here on may leave their out list null; the handler substitutes an
		/// empty list on success, so a successful workspace reply carries a list object rather than
		/// null.
		/// </summary>
		protected abstract int BrkTagGetAllTagName(out System.Collections.Generic.List<string> TagNameArray, Context context);
		protected abstract int BrkTagGetAllAlarmTagName(out System.Collections.Generic.List<string> AlarmTagNameArray, Context context);
		protected abstract int BrkTagGetAllHisTagName(out System.Collections.Generic.List<string> HisTagNameArray, Context context);
		/// <summary>
		/// Returns one structured record per entry in a list; the handler treats a null list like
		/// the name getters do, and it does not inspect individual elements.
		/// </summary>
		protected abstract int BrkTagGetAllTagBasicInfo(out System.Collections.Generic.List<MELRIMEX.BrkTagBasicInfo> TagBasicInfoArray, Context context);
		protected abstract int BrkTagGetAllTagSomeInfo(out System.Collections.Generic.List<MELRIMEX.BrkTagSomeInfo> TagSomeInfoArray, Context context);
		/// <summary>
		/// Lookup operations of this shape take one input list and return a value list plus
		/// ErrorCodeArray; the handler writes both lists in that order and does not compare their
		/// lengths with each other or with the input.
		/// </summary>
		protected abstract int BrkTagGetTagBasicInfo(System.Collections.Generic.List<System.Int32> TagIDArray, out System.Collections.Generic.List<MELRIMEX.BrkTagBasicInfo> TagBasicInfoArray, out System.Collections.Generic.List<System.Int32> ErrorCodeArray, Context context);
		protected abstract int BrkTagGetTagNamebyID(System.Collections.Generic.List<System.Int32> TagIDArray, out System.Collections.Generic.List<string> TagNameArray, out System.Collections.Generic.List<System.Int32> ErrorCodeArray, Context context);
		protected abstract int BrkTagGetTagIDbyName(System.Collections.Generic.List<string> TagNameArray, out System.Collections.Generic.List<System.Int32> TagIDArray, out System.Collections.Generic.List<System.Int32> ErrorCodeArray, Context context);
		/// <summary>
		/// The handler reads ItemNameArray and then SubscribeFlag, so the boolean must follow the
		/// list in the request; only ErrorCodeArray comes back.
		/// </summary>
		protected abstract int BrkTagSubscribePicUsingTagList(System.Collections.Generic.List<string> ItemNameArray, System.Boolean SubscribeFlag, out System.Collections.Generic.List<System.Int32> ErrorCodeArray, Context context);
		protected abstract int BrkSTGetAllTemplateName(out System.Collections.Generic.List<string> TemplateNameArray, Context context);
		protected abstract int BrkSTGetTemplateIDbyName(System.Collections.Generic.List<string> TemplateNameArray, out System.Collections.Generic.List<System.Int32> TemplateIDArray, out System.Collections.Generic.List<System.Int32> ErrorCodeArray, Context context);
		protected abstract int BrkSTGetTemplateNamebyID(System.Collections.Generic.List<System.Int32> TemplateIDArray, out System.Collections.Generic.List<string> TemplateNameArray, out System.Collections.Generic.List<System.Int32> ErrorCodeArray, Context context);
		protected abstract int BrkSTGetAllTemplateProperty(out System.Collections.Generic.List<MELRIMEX.BrkStructTemplateProperty> TemplatePropArray, Context context);
		protected abstract int BrkSTGetTemplateProperty(System.Collections.Generic.List<System.Int32> TemplateIDArray, out System.Collections.Generic.List<MELRIMEX.BrkStructTemplateProperty> TemplatePropArray, out System.Collections.Generic.List<System.Int32> ErrorCodeArray, Context context);
		/// <summary>
		/// Setter operations that take only a packet list reply with the status alone; the handler
		/// reads the whole list before PrepareServant runs.
		/// </summary>
		protected abstract int BrkTagSetTagValues(System.Collections.Generic.List<MELRIMEX.BrkTagSetValuePacket> TagValueArray, Context context);
		protected abstract int BrkTagGetTagValues(System.Collections.Generic.List<System.Int32> TagIDArray, out System.Collections.Generic.List<MELRIMEX.BrkTagData> ValueArray, out System.Collections.Generic.List<System.Int32> ErrorCodeArray, Context context);
		protected abstract int BrkTagSetFieldValues(System.Collections.Generic.List<MELRIMEX.BrkTagSetFieldPacket> FieldValueArray, Context context);
		/// <summary>
		/// TagIDArray is read before FieldIDArray, whose elements are Int16; how the two lists pair
		/// up is left entirely to the override, since the handler does not relate their lengths.
		/// </summary>
		protected abstract int BrkTagGetFieldValues(System.Collections.Generic.List<System.Int32> TagIDArray, System.Collections.Generic.List<System.Int16> FieldIDArray, out System.Collections.Generic.List<MELRIMEX.BrkValue> FieldValueArray, out System.Collections.Generic.List<System.Int32> ErrorCodeArray, Context context);
		protected abstract int BrkTagSetDatas(System.Collections.Generic.List<MELRIMEX.BrkTagSetDataPacket> DataArray, Context context);
		protected abstract int BrkTagGetDatas(System.Collections.Generic.List<System.Int32> TagIDArray, System.Collections.Generic.List<System.Int16> FieldIDArray, out System.Collections.Generic.List<MELRIMEX.BrkTagData> DataArray, out System.Collections.Generic.List<System.Int32> ErrorCodeArray, Context context);
		/// <summary>
		/// Same request layout as BrkTagSubscribePicUsingTagList but keyed by Int32 tag IDs instead
		/// of names; the reply is again ErrorCodeArray alone.
		/// </summary>
		protected abstract int BrkTagSubscribeTagData(System.Collections.Generic.List<System.Int32> TagIDs, System.Boolean SubscribeFlag, out System.Collections.Generic.List<System.Int32> ErrorCodeArray, Context context);
		/// <summary>
		/// The handler reads four strings and then the string list, in this parameter order, and
		/// sends back only the status, so logon success is signalled solely by the returned code.
		/// </summary>
		protected abstract int BrkSecurityUserLogon(string UserName, string Password, string ClientIP, string HostName, System.Collections.Generic.List<string> ClientInfmationArray, Context context);
		protected abstract int BrkSecurityUserLogoff(string UserName, Context context);
		/// <summary>
		/// The handler reads UserName before the Int32 nThreadID, so the integer must follow the
		/// string in the request.
		/// </summary>
		protected abstract int BrkSecurityKickoutUser(string UserName, System.Int32 nThreadID, Context context);
		/// <summary>
		/// bLogonLicMode is a value type, so the handler writes it without any null check, and only
		/// after a successful status.
		/// </summary>
		protected abstract int BrkSecurityGetLogonLicMode(out System.Boolean bLogonLicMode, Context context);
		/// <summary>
		/// NetUserFlag is read first, before the two strings; the result of the check is conveyed
		/// only by the returned status.
		/// </summary>
		protected abstract int BrkSecurityCheckUserPassword(System.Boolean NetUserFlag, string UserName, string Password, Context context);
		protected abstract int BrkSecurityGetAllUserName(out System.Collections.Generic.List<string> UserNameArray, Context context);
		protected abstract int BrkSecurityGetUserProperty(System.Collections.Generic.List<string> UserNameArray, out System.Collections.Generic.List<MELRIMEX.BrkUserProperty> UserPropertyArray, out System.Collections.Generic.List<System.Int32> ErrorCodeArray, Context context);
		/// <summary>
		/// The property record is read in full before OperatorName; nothing but the status is
		/// returned.
		/// </summary>
		protected abstract int BrkSecurityAddUser(MELRIMEX.BrkUserProperty UserProp, string OperatorName, Context context);
		protected abstract int BrkSecurityDelUser(string UserName, string OperatorName, Context context);
		/// <summary>
		/// The request layout is UserName, then the property record, then OperatorName, with the
		/// record between the two strings.
		/// </summary>
		protected abstract int BrkSecuritySetUserProperty(string UserName, MELRIMEX.BrkUserProperty UserProp, string OperatorName, Context context);
		protected abstract int BrkSecurityGetUserNamebyID(System.Collections.Generic.List<System.Int32> UserIDArray, out System.Collections.Generic.List<string> UserNameArray, out System.Collections.Generic.List<System.Int32> ErrorCodeArray, Context context);
		protected abstract int BrkSecurityGetUserIDbyName(System.Collections.Generic.List<string> UserNameArray, out System.Collections.Generic.List<System.Int32> UserIDArray, out System.Collections.Generic.List<System.Int32> ErrorCodeArray, Context context);
		/// <summary>
		/// Four strings are read in this exact order; swapping OldPassword and NewPassword in the
		/// handler would hand the override the wrong values.
		/// </summary>
		protected abstract int BrkSecurityChangeUserPassword(string UserName, string OldPassword, string NewPassword, string OperatorName, Context context);
		/// <summary>
		/// The count is an Int32 value type written as is after a successful status.
		/// </summary>
		protected abstract int BrkSecurityGetAllLogonClientNum(out System.Int32 nClientNum, Context context);
		protected abstract int BrkSecurityGetAllLogonData(out System.Collections.Generic.List<MELRIMEX.BrkLogonData> LogonDataArray, Context context);
		protected abstract int BrkSecurityGetAllRoleName(out System.Collections.Generic.List<string> RoleNameArray, Context context);
		protected abstract int BrkSecurityGetRoleProperty(System.Collections.Generic.List<string> RoleNameArray, out System.Collections.Generic.List<MELRIMEX.BrkRoleProperty> RolePropArray, out System.Collections.Generic.List<System.Int32> ErrorCodeArray, Context context);
		protected abstract int BrkSecurityAddRole(MELRIMEX.BrkRoleProperty RoleProp, string OperatorName, Context context);
		protected abstract int BrkSecurityDelRole(string RoleName, string OperatorName, Context context);
		protected abstract int BrkSecuritySetRoleProperty(string RoleName, MELRIMEX.BrkRoleProperty RoleProp, string OperatorName, Context context);
		protected abstract int BrkSecurityGetRoleNamebyID(System.Collections.Generic.List<System.Int32> RoleIDArray, out System.Collections.Generic.List<string> RoleNameArray, out System.Collections.Generic.List<System.Int32> ErrorCodeArray, Context context);
		protected abstract int BrkSecurityGetRoleIDbyName(System.Collections.Generic.List<string> RoleNameArray, out System.Collections.Generic.List<System.Int32> RoleIDArray, out System.Collections.Generic.List<System.Int32> ErrorCodeArray, Context context);
		/// <summary>
		/// One name in, one name list out; a null list on success becomes an empty list before
		/// writing.
		/// </summary>
		protected abstract int BrkSecurityGetUserRole(string UserName, out System.Collections.Generic.List<string> RoleNameArray, Context context);
		protected abstract int BrkSecurityGetRoleUser(string RoleName, out System.Collections.Generic.List<string> UserNameArray, Context context);
		/// <summary>
		/// AddUserRole and DelUserRole read UserName first, whereas AddRoleUser and DelRoleUser
		/// read RoleName first, so the request layouts differ even when they name the same pair.
		/// </summary>
		protected abstract int BrkSecurityAddUserRole(string UserName, string RoleName, string OperatorName, Context context);
		protected abstract int BrkSecurityDelUserRole(string UserName, string RoleName, string OperatorName, Context context);
		protected abstract int BrkSecurityAddRoleUser(string RoleName, string UserName, string OperatorName, Context context);
		protected abstract int BrkSecurityDelRoleUser(string RoleName, string UserName, string OperatorName, Context context);
		/// <summary>
		/// User-group operations follow the same shapes as the user and role operations: a no-input
		/// name getter, status-only edits, and a one-name-in, list-out member query.
		/// </summary>
		protected abstract int BrkSecurityGetAllUserGroupName(out System.Collections.Generic.List<string> UserGroupNames, Context context);
		protected abstract int BrkSecurityAddUserGroup(string UserGroupName, string OperatorName, Context context);
		protected abstract int BrkSecurityDelUserGroup(string UserGroupName, string OperatorName, Context context);
		protected abstract int BrkSecurityGetGroupUserName(string UserGroupName, out System.Collections.Generic.List<string> UserNames, Context context);
		protected abstract int BrkSecurityAddUsertoGroup(string UserGroupName, string UserName, string OperatorName, Context context);
		protected abstract int BrkSecurityDelUserfromGroup(string UserGroupName, string UserName, string OperatorName, Context context);
		/// <summary>
		/// Both the old and new group names are read before OperatorName; the reply is the status
		/// alone.
		/// </summary>
		protected abstract int BrkSecurityModifyUserGroupName(string OldUserGroupName, string NewUserGroupName, string OperatorName, Context context);
		protected abstract int BrkSecurityGetAllSecurityZoneName(out System.Collections.Generic.List<string> SecurityZoneNames, Context context);
		/// <summary>
		/// The single string output here is the only reference output in this class that the
		/// handler writes without substituting a default for null.
		/// </summary>
		protected abstract int BrkSecurityGetSecurityZoneNamebyID(System.Int16 SecurityZoneID, out string SecurityZoneName, Context context);
		/// <summary>
		/// The zone ID is an Int16, so on success the handler writes a 16-bit value rather than the
		/// Int32 used by most other ID outputs.
		/// </summary>
		protected abstract int BrkSecurityGetSecurityZoneIDbyName(string SecurityZoneName, out System.Int16 SecurityZoneID, Context context);
		/// <summary>
		/// The batch forms take and return Int16 zone ID lists, while their ErrorCodeArray stays
		/// Int32 like every other error list here.
		/// </summary>
		protected abstract int BrkSecurityGetSecurityZoneNamesbyID(System.Collections.Generic.List<System.Int16> SecurityZoneIDArray, out System.Collections.Generic.List<string> SecurityZoneNameArray, out System.Collections.Generic.List<System.Int32> ErrorCodeArray, Context context);
		protected abstract int BrkSecurityGetSecurityZoneIDsbyName(System.Collections.Generic.List<string> SecurityZoneNameArray, out System.Collections.Generic.List<System.Int16> SecurityZoneIDArray, out System.Collections.Generic.List<System.Int32> ErrorCodeArray, Context context);
		///////////! 下面是用于安全区管理中的其他函数 //////////////////
		protected abstract int BrkSecurityModifySecurityZoneName(System.Int16 SecurityZoneID, string NewSecurityZoneName, string OperatorName, Context context);
		/// <summary>
		/// Each of the subscription operations takes one boolean and returns only the status; the
		/// handler reads nothing else from the request.
		/// </summary>
		protected abstract int BrkSecuritySubscribeUserProperty(System.Boolean SubscribeFlag, Context context);
		protected abstract int BrkSecuritySubscribeRoleProperty(System.Boolean SubscribeFlag, Context context);
		protected abstract int BrkSecuritySubscribeUserRoleInfo(System.Boolean SubscribeFlag, Context context);
		protected abstract int BrkSecuritySubscribeUserGroupProperty(System.Boolean SubscribeFlag, Context context);
		protected abstract int BrkSecuritySubscribeUserGroupInfo(System.Boolean SubscribeFlag, Context context);
		protected abstract int BrkSecuritySubscribeSecurityZoneProperty(System.Boolean SubscribeFlag, Context context);
		/// <summary>
		/// Version getters return one Int32 that the handler writes only after a successful status
		/// in workspace mode.
		/// </summary>
		protected abstract int BrkSecurityGetUserDBModifyVersion(out System.Int32 UserDBModifyVersion, Context context);
		/// <summary>
		/// Bulk update operations take one full list and reply with the status only.
		/// </summary>
		protected abstract int BrkSecurityUpdateUserProperty(System.Collections.Generic.List<MELRIMEX.BrkUserProperty> UserProperties, Context context);
		protected abstract int BrkSecurityGetRoleDBModifyVersion(out System.Int32 RoleDBModifyVersion, Context context);
		protected abstract int BrkSecurityUpdateRoleProperty(System.Collections.Generic.List<MELRIMEX.BrkRoleProperty> RoleProperties, Context context);
		protected abstract int BrkSecurityGetUserGroupDBModifyVersion(out System.Int32 UserGroupDBModifyVersion, Context context);
		protected abstract int BrkSecurityUpdateUserGroupInfo(System.Collections.Generic.List<MELRIMEX.BrkUserGroupInfo> UserGroupInfos, Context context);
		protected abstract int BrkAEGetAlarmGroupIDbyName(System.Collections.Generic.List<string> AlarmGroupNameArray, out System.Collections.Generic.List<System.Int32> AlarmGroupIDArray, out System.Collections.Generic.List<System.Int32> ErrorCodeArray, Context context);
		protected abstract int BrkAEGetAlarmGroupNamebyID(System.Collections.Generic.List<System.Int32> AlarmGroupIDArray, out System.Collections.Generic.List<string> AlarmGroupNameArray, out System.Collections.Generic.List<System.Int32> ErrorCodeArray, Context context);
		/// <summary>
		/// The two acknowledgement operations take BrkAlarmAckInfo lists, while the two byID
		/// variants below take BrkAlarmAckInfobyID lists; the element type read is decided by which
		/// operation name was dispatched.
		/// </summary>
		protected abstract int BrkAEAckTags(System.Collections.Generic.List<MELRIMEX.BrkAlarmAckInfo> TagAckInfoArray, Context context);
		protected abstract int BrkAEAckAlarmGroups(System.Collections.Generic.List<MELRIMEX.BrkAlarmAckInfo> AlarmGroupAckInfoArray, Context context);
		protected abstract int BrkAEAckTagsbyID(System.Collections.Generic.List<MELRIMEX.BrkAlarmAckInfobyID> TagAckInfoArray, Context context);
		protected abstract int BrkAEAckAlarmGroupsbyID(System.Collections.Generic.List<MELRIMEX.BrkAlarmAckInfobyID> AlarmGroupAckInfoArray, Context context);
		protected abstract int BrkAEGetSysCfgDBSendSettingModifyVersion(out System.Int32 SysCfgDBSendSettingModifyVersion, Context context);
		/// <summary>
		/// The handler reads these five inputs in parameter order, three settings objects followed
		/// by two lists, and replies with the status only.
		/// </summary>
		protected abstract int BrkAEUpdateSysCfgDBSendSetting(MELRIMEX.BrkAlmEmailSetting EmailSetting, MELRIMEX.BrkAlmSMSSetting SMSSetting, MELRIMEX.BrkAlmRTXSetting RTXSetting, System.Collections.Generic.List<MELRIMEX.BrkAlmSendFilter> AlmSendFilters, System.Collections.Generic.List<MELRIMEX.BrkAlmSendReceiver> AlmSendReceivers, Context context);
		/// <summary>
		/// RedunStatus travels as a plain Int32 in both directions: written back by the getter on
		/// success, read from the request by the setter.
		/// </summary>
		protected abstract int BrkRedunGetStatus(out System.Int32 RedunStatus, Context context);
		protected abstract int BrkRedunSetStatus(System.Int32 RedunStatus, Context context);
		/// <summary>
		/// These operations carry no arguments in either direction; only the status is exchanged.
		/// </summary>
		protected abstract int BrkRedunAskforSendInitialData(Context context);
		/// <summary>
		/// The handler constructs a BlobStream and fills it from the request before PrepareServant,
		/// so the whole payload has been read when the override runs.
		/// </summary>
		protected abstract int BrkRedunUpdateData(Seldenor.BlobStream UpdateData, Context context);
		protected abstract int BrkRedunIsNeedSendInitialData(out System.Int32 SendFlag, Context context);
		/// <summary>
		/// Begin and End carry no data, and the skeleton does not track whether they are called in
		/// pairs or in order.
		/// </summary>
		protected abstract int BrkRedunBeginUpdateInitialData(Context context);
		protected abstract int BrkRedunEndUpdateInitialData(Context context);
		protected abstract int BrkRedunSetServerTime(MELRIMEX.BrkFileTime ServerTime, Context context);
		/// <summary>
		/// Has the same signature and request layout as BrkRedunSetServerTime; Dispatch sends each
		/// of the two operation names to its own handler and override.
		/// </summary>
		protected abstract int BrkSetServerTime(MELRIMEX.BrkFileTime ServerTime, Context context);
		/// <summary>
		/// The handler reads UserPropArray before ChangeTypes, following this parameter order, and
		/// does not check that the two lists have equal length.
		/// </summary>
		protected abstract int BrkRedunOnUserPropertyChange(System.Collections.Generic.List<MELRIMEX.BrkUserProperty> UserPropArray, System.Collections.Generic.List<System.Byte> ChangeTypes, Context context);
		/// <summary>
		/// Here ChangeTypes comes first and LogonDatas second, the opposite order to
		/// BrkRedunOnUserPropertyChange; the request must match each signature separately.
		/// </summary>
		protected abstract int BrkRedunOnUserLogonInfoChange(System.Collections.Generic.List<System.Byte> ChangeTypes, System.Collections.Generic.List<MELRIMEX.BrkLogonData> LogonDatas, Context context);
		/// <summary>
		/// Both address getters return a BrkIPPort that the handler replaces with a default
		/// instance when it is null on success.
		/// </summary>
		protected abstract int BrkConfigGetAEServerIPPort(out MELRIMEX.BrkIPPort ipPort, Context context);
		protected abstract int BrkConfigGetHistoryServerIPPort(out MELRIMEX.BrkIPPort ipPort, Context context);
		/// <summary>
		/// Reports the interface identifier; m_objectId is not declared in this class, so it is a
		/// field inherited from ServantObject, set here on first use and returned afterwards.
		/// </summary>
		public override string ObjectId
		{
			get
			{
				// Only a null field triggers the assignment, so the first get stores the literal
				// and every later get returns the stored string.
				if (m_objectId == null)
				{
					m_objectId = "::MELRIMEX::QUARALIABroker";
				}
				// The value equals the second entry of ObjectIds, so both properties name the same
				// interface.
				return m_objectId;
			}
		}

		/// <summary>
		/// Lists every identifier this servant answers to, with the base object identity first and
		/// this interface second; the array is built once and the same instance is returned on
		/// later calls.
		/// </summary>
		public override string[] ObjectIds
		{
			get
			{
				if (m_objectIds == null)
				{
					// The array size matches the two assignments below, so no slot is left null.
					m_objectIds = new string[2];
					m_objectIds[0] = "::SELDENOR::Object";
					m_objectIds[1] = "::MELRIMEX::QUARALIABroker";
				}
				return m_objectIds;
			}
		}

		/// <summary>
		/// Selects the handler for one incoming call by comparing InvokeContext.OperationName with
		/// a literal per operation; each handler then does its own reading, calling and replying.
		/// </summary>
		public override void Dispatch(ObjectHelper __helper)
		{
			// A C# switch on a string compares with ordinal, case-sensitive equality, so
			// "BrkTagGetDatas" reaches its handler while "brktaggetdatas" does not.
			switch (__helper.InvokeContext.OperationName)
			{
				// Although listed first, default is taken only when no label matches; an unknown
				// name then reads no arguments and calls neither PrepareServant nor FinishServant.
				default:
					break;
				// These two route to handlers inherited from ServantObject, since this non-partial
				// class declares no such methods; they are not operations of this interface.
				case "ObjectIsA":
					__ObjectIsA(__helper);
					break;
				case "ObjectPing":
					__ObjectPing(__helper);
					break;
				// Each remaining label equals its operation's method name; adding an operation
				// needs a matching abstract method, private handler and case label, because a
				// label without a handler leaves the call on the default path.
				case "BrkServerConnect":
					__BrkServerConnect(__helper);
					break;
				case "BrkServerConnectEx":
					__BrkServerConnectEx(__helper);
					break;
				case "BrkServerDisconnect":
					__BrkServerDisconnect(__helper);
					break;
				case "BrkServerDisconnectEx":
					__BrkServerDisconnectEx(__helper);
					break;
				case "BrkServerValidateClientToken":
					__BrkServerValidateClientToken(__helper);
					break;
				case "BrkServerGetConfiguation":
					__BrkServerGetConfiguation(__helper);
					break;
				case "BrkServerGetTime":
					__BrkServerGetTime(__helper);
					break;
				case "BrkTagGetAllTagName":
					__BrkTagGetAllTagName(__helper);
					break;
				case "BrkTagGetAllAlarmTagName":
					__BrkTagGetAllAlarmTagName(__helper);
					break;
				case "BrkTagGetAllHisTagName":
					__BrkTagGetAllHisTagName(__helper);
					break;
				case "BrkTagGetAllTagBasicInfo":
					__BrkTagGetAllTagBasicInfo(__helper);
					break;
				case "BrkTagGetAllTagSomeInfo":
					__BrkTagGetAllTagSomeInfo(__helper);
					break;
				case "BrkTagGetTagBasicInfo":
					__BrkTagGetTagBasicInfo(__helper);
					break;
				case "BrkTagGetTagNamebyID":
					__BrkTagGetTagNamebyID(__helper);
					break;
				case "BrkTagGetTagIDbyName":
					__BrkTagGetTagIDbyName(__helper);
					break;
				case "BrkTagSubscribePicUsingTagList":
					__BrkTagSubscribePicUsingTagList(__helper);
					break;
				case "BrkSTGetAllTemplateName":
					__BrkSTGetAllTemplateName(__helper);
					break;
				case "BrkSTGetTemplateIDbyName":
					__BrkSTGetTemplateIDbyName(__helper);
					break;
				case "BrkSTGetTemplateNamebyID":
					__BrkSTGetTemplateNamebyID(__helper);
					break;
				case "BrkSTGetAllTemplateProperty":
					__BrkSTGetAllTemplateProperty(__helper);
					break;
				case "BrkSTGetTemplateProperty":
					__BrkSTGetTemplateProperty(__helper);
					break;
				case "BrkTagSetTagValues":
					__BrkTagSetTagValues(__helper);
					break;
				case "BrkTagGetTagValues":
					__BrkTagGetTagValues(__helper);
					break;
				case "BrkTagSetFieldValues":
					__BrkTagSetFieldValues(__helper);
					break;
				case "BrkTagGetFieldValues":
					__BrkTagGetFieldValues(__helper);
					break;
				case "BrkTagSetDatas":
					__BrkTagSetDatas(__helper);
					break;
				case "BrkTagGetDatas":
					__BrkTagGetDatas(__helper);
					break;
				case "BrkTagSubscribeTagData":
					__BrkTagSubscribeTagData(__helper);
					break;
				// Security operations start here; their handlers read user, role, group and zone
				// names as strings in the order of each signature.
				case "BrkSecurityUserLogon":
					__BrkSecurityUserLogon(__helper);
					break;
				case "BrkSecurityUserLogoff":
					__BrkSecurityUserLogoff(__helper);
					break;
				case "BrkSecurityKickoutUser":
					__BrkSecurityKickoutUser(__helper);
					break;
				case "BrkSecurityGetLogonLicMode":
					__BrkSecurityGetLogonLicMode(__helper);
					break;
				case "BrkSecurityCheckUserPassword":
					__BrkSecurityCheckUserPassword(__helper);
					break;
				case "BrkSecurityGetAllUserName":
					__BrkSecurityGetAllUserName(__helper);
					break;
				case "BrkSecurityGetUserProperty":
					__BrkSecurityGetUserProperty(__helper);
					break;
				case "BrkSecurityAddUser":
					__BrkSecurityAddUser(__helper);
					break;
				case "BrkSecurityDelUser":
					__BrkSecurityDelUser(__helper);
					break;
				case "BrkSecuritySetUserProperty":
					__BrkSecuritySetUserProperty(__helper);
					break;
				case "BrkSecurityGetUserNamebyID":
					__BrkSecurityGetUserNamebyID(__helper);
					break;
				case "BrkSecurityGetUserIDbyName":
					__BrkSecurityGetUserIDbyName(__helper);
					break;
				case "BrkSecurityChangeUserPassword":
					__BrkSecurityChangeUserPassword(__helper);
					break;
				case "BrkSecurityGetAllLogonClientNum":
					__BrkSecurityGetAllLogonClientNum(__helper);
					break;
				case "BrkSecurityGetAllLogonData":
					__BrkSecurityGetAllLogonData(__helper);
					break;
				case "BrkSecurityGetAllRoleName":
					__BrkSecurityGetAllRoleName(__helper);
					break;
				case "BrkSecurityGetRoleProperty":
					__BrkSecurityGetRoleProperty(__helper);
					break;
				case "BrkSecurityAddRole":
					__BrkSecurityAddRole(__helper);
					break;
				case "BrkSecurityDelRole":
					__BrkSecurityDelRole(__helper);
					break;
				case "BrkSecuritySetRoleProperty":
					__BrkSecuritySetRoleProperty(__helper);
					break;
				case "BrkSecurityGetRoleNamebyID":
					__BrkSecurityGetRoleNamebyID(__helper);
					break;
				case "BrkSecurityGetRoleIDbyName":
					__BrkSecurityGetRoleIDbyName(__helper);
					break;
				case "BrkSecurityGetUserRole":
					__BrkSecurityGetUserRole(__helper);
					break;
				case "BrkSecurityGetRoleUser":
					__BrkSecurityGetRoleUser(__helper);
					break;
				case "BrkSecurityAddUserRole":
					__BrkSecurityAddUserRole(__helper);
					break;
				case "BrkSecurityDelUserRole":
					__BrkSecurityDelUserRole(__helper);
					break;
				case "BrkSecurityAddRoleUser":
					__BrkSecurityAddRoleUser(__helper);
					break;
				case "BrkSecurityDelRoleUser":
					__BrkSecurityDelRoleUser(__helper);
					break;
				case "BrkSecurityGetAllUserGroupName":
					__BrkSecurityGetAllUserGroupName(__helper);
					break;
				case "BrkSecurityAddUserGroup":
					__BrkSecurityAddUserGroup(__helper);
					break;
				case "BrkSecurityDelUserGroup":
					__BrkSecurityDelUserGroup(__helper);
					break;
				case "BrkSecurityGetGroupUserName":
					__BrkSecurityGetGroupUserName(__helper);
					break;
				case "BrkSecurityAddUsertoGroup":
					__BrkSecurityAddUsertoGroup(__helper);
					break;
				case "BrkSecurityDelUserfromGroup":
					__BrkSecurityDelUserfromGroup(__helper);
					break;
				case "BrkSecurityModifyUserGroupName":
					__BrkSecurityModifyUserGroupName(__helper);
					break;
				case "BrkSecurityGetAllSecurityZoneName":
					__BrkSecurityGetAllSecurityZoneName(__helper);
					break;
				case "BrkSecurityGetSecurityZoneNamebyID":
					__BrkSecurityGetSecurityZoneNamebyID(__helper);
					break;
				case "BrkSecurityGetSecurityZoneIDbyName":
					__BrkSecurityGetSecurityZoneIDbyName(__helper);
					break;
				case "BrkSecurityGetSecurityZoneNamesbyID":
					__BrkSecurityGetSecurityZoneNamesbyID(__helper);
					break;
				case "BrkSecurityGetSecurityZoneIDsbyName":
					__BrkSecurityGetSecurityZoneIDsbyName(__helper);
					break;
				case "BrkSecurityModifySecurityZoneName":
					__BrkSecurityModifySecurityZoneName(__helper);
					break;
				case "BrkSecuritySubscribeUserProperty":
					__BrkSecuritySubscribeUserProperty(__helper);
					break;
				case "BrkSecuritySubscribeRoleProperty":
					__BrkSecuritySubscribeRoleProperty(__helper);
					break;
				case "BrkSecuritySubscribeUserRoleInfo":
					__BrkSecuritySubscribeUserRoleInfo(__helper);
					break;
				case "BrkSecuritySubscribeUserGroupProperty":
					__BrkSecuritySubscribeUserGroupProperty(__helper);
					break;
				case "BrkSecuritySubscribeUserGroupInfo":
					__BrkSecuritySubscribeUserGroupInfo(__helper);
					break;
				case "BrkSecuritySubscribeSecurityZoneProperty":
					__BrkSecuritySubscribeSecurityZoneProperty(__helper);
					break;
				case "BrkSecurityGetUserDBModifyVersion":
					__BrkSecurityGetUserDBModifyVersion(__helper);
					break;
				case "BrkSecurityUpdateUserProperty":
					__BrkSecurityUpdateUserProperty(__helper);
					break;
				case "BrkSecurityGetRoleDBModifyVersion":
					__BrkSecurityGetRoleDBModifyVersion(__helper);
					break;
				case "BrkSecurityUpdateRoleProperty":
					__BrkSecurityUpdateRoleProperty(__helper);
					break;
				case "BrkSecurityGetUserGroupDBModifyVersion":
					__BrkSecurityGetUserGroupDBModifyVersion(__helper);
					break;
				case "BrkSecurityUpdateUserGroupInfo":
					__BrkSecurityUpdateUserGroupInfo(__helper);
					break;
				// Alarm-event operations: two batch lookups, four acknowledgement lists, and the
				// send-setting version and update pair.
				case "BrkAEGetAlarmGroupIDbyName":
					__BrkAEGetAlarmGroupIDbyName(__helper);
					break;
				case "BrkAEGetAlarmGroupNamebyID":
					__BrkAEGetAlarmGroupNamebyID(__helper);
					break;
				case "BrkAEAckTags":
					__BrkAEAckTags(__helper);
					break;
				case "BrkAEAckAlarmGroups":
					__BrkAEAckAlarmGroups(__helper);
					break;
				case "BrkAEAckTagsbyID":
					__BrkAEAckTagsbyID(__helper);
					break;
				case "BrkAEAckAlarmGroupsbyID":
					__BrkAEAckAlarmGroupsbyID(__helper);
					break;
				case "BrkAEGetSysCfgDBSendSettingModifyVersion":
					__BrkAEGetSysCfgDBSendSettingModifyVersion(__helper);
					break;
				case "BrkAEUpdateSysCfgDBSendSetting":
					__BrkAEUpdateSysCfgDBSendSetting(__helper);
					break;
				// Redundancy operations follow; BrkSetServerTime sits among them but has its own
				// handler and override.
				case "BrkRedunGetStatus":
					__BrkRedunGetStatus(__helper);
					break;
				case "BrkRedunSetStatus":
					__BrkRedunSetStatus(__helper);
					break;
				case "BrkRedunAskforSendInitialData":
					__BrkRedunAskforSendInitialData(__helper);
					break;
				case "BrkRedunUpdateData":
					__BrkRedunUpdateData(__helper);
					break;
				case "BrkRedunIsNeedSendInitialData":
					__BrkRedunIsNeedSendInitialData(__helper);
					break;
				case "BrkRedunBeginUpdateInitialData":
					__BrkRedunBeginUpdateInitialData(__helper);
					break;
				case "BrkRedunEndUpdateInitialData":
					__BrkRedunEndUpdateInitialData(__helper);
					break;
				case "BrkRedunSetServerTime":
					__BrkRedunSetServerTime(__helper);
					break;
				case "BrkSetServerTime":
					__BrkSetServerTime(__helper);
					break;
				case "BrkRedunOnUserPropertyChange":
					__BrkRedunOnUserPropertyChange(__helper);
					break;
				case "BrkRedunOnUserLogonInfoChange":
					__BrkRedunOnUserLogonInfoChange(__helper);
					break;
				case "BrkConfigGetAEServerIPPort":
					__BrkConfigGetAEServerIPPort(__helper);
					break;
				case "BrkConfigGetHistoryServerIPPort":
					__BrkConfigGetHistoryServerIPPort(__helper);
					break;
			}
		}

		/// <summary>
		/// On success UserID follows the status; on any other status nothing follows it. The branch
		/// layout here is shared by every handler that has out values: failure calls FinishServant
		/// and returns, success calls FinishServant first and writes afterwards.
		/// </summary>
		private void __BrkServerConnect(ObjectHelper __helper)
		{
			// The option object is built before reading because Reader.Read is given an existing
			// instance rather than returning one; every structured or list input below uses the
			// same construct-then-read pattern.
			MELRIMEX.BrkConnectionOption ConnectOption = new MELRIMEX.BrkConnectionOption();
			__helper.Reader.Read(ConnectOption);
			// The 0 only makes the local definitely assigned; C# requires the override to assign
			// UserID before returning normally, so the value written is the override's.
			System.Int32 UserID = 0;
			// PrepareServant is called only after every argument has been read and right before
			// the override; each handler keeps this order.
			__helper.PrepareServant();
			int __result = BrkServerConnect(ConnectOption, out UserID, __helper.InvokeContext);
			// Only an exact match with EXCEPT_SUCCESS counts as success; any other int, positive
			// or negative, takes the failure branch.
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				// On failure the status goes to FinishServant and the handler returns, so UserID
				// is never written even in workspace mode.
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				// FinishServant runs before the Writer calls, so in the reply the status precedes
				// the out values; moving the writes above it would change that layout.
				__helper.FinishServant(__result);
				// Out values are written only when NetworkGapMode is GAP_WORKSPACE; in any other
				// mode this handler ends after FinishServant and the caller gets the status alone.
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(UserID);
				}
			}
		}
		/// <summary>
		/// Reads ConnectOption then externParam and, on success in workspace mode, writes UserID
		/// then externParam. Example: a successful call yields status, UserID, externParam in that
		/// order; a failing call yields the status only.
		/// </summary>
		private void __BrkServerConnectEx(ObjectHelper __helper)
		{
			MELRIMEX.BrkConnectionOption ConnectOption = new MELRIMEX.BrkConnectionOption();
			__helper.Reader.Read(ConnectOption);
			System.Int32 UserID = 0;
			// externParam is filled from the request and then passed by ref, so what is written
			// back may be this instance, an object the override substituted, or a fresh default if
			// the override set it to null.
			MELRIMEX.BrkConnectExtern externParam = new MELRIMEX.BrkConnectExtern();
			__helper.Reader.Read(externParam);
			__helper.PrepareServant();
			int __result = BrkServerConnectEx(ConnectOption, out UserID, ref externParam, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				// A null left by the override through ref is replaced with a default
				// BrkConnectExtern, so a successful workspace reply always carries an extern
				// object.
				if (externParam == null)
				{
					externParam = new MELRIMEX.BrkConnectExtern();
				}
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					// UserID goes out before externParam, matching the parameter order of
					// BrkServerConnectEx; the client must read them in the same sequence.
					__helper.Writer.Write(UserID);
					__helper.Writer.Write(externParam);
				}
			}
		}
		/// <summary>
		/// With no inputs and no outputs the handler only prepares, calls, and passes the status to
		/// FinishServant, whatever that status is.
		/// </summary>
		private void __BrkServerDisconnect(ObjectHelper __helper)
		{
			__helper.PrepareServant();
			int __result = BrkServerDisconnect(__helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		/// <summary>
		/// Handles externParam exactly as the ConnectEx handler does, without a UserID; on success
		/// only externParam is written.
		/// </summary>
		private void __BrkServerDisconnectEx(ObjectHelper __helper)
		{
			MELRIMEX.BrkConnectExtern externParam = new MELRIMEX.BrkConnectExtern();
			__helper.Reader.Read(externParam);
			__helper.PrepareServant();
			int __result = BrkServerDisconnectEx(ref externParam, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				if (externParam == null)
				{
					externParam = new MELRIMEX.BrkConnectExtern();
				}
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(externParam);
				}
			}
		}
		/// <summary>
		/// Reads one Int64 with ReadInt64 and replies with the status alone, so no success branch
		/// is needed.
		/// </summary>
		private void __BrkServerValidateClientToken(ObjectHelper __helper)
		{
			System.Int64 Token = __helper.Reader.ReadInt64();
			__helper.PrepareServant();
			int __result = BrkServerValidateClientToken(Token, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		/// <summary>
		/// Single-object getter: the local starts null and nothing is written unless the override
		/// returns EXCEPT_SUCCESS.
		/// </summary>
		private void __BrkServerGetConfiguation(ObjectHelper __helper)
		{
			MELRIMEX.BrkConfiguration Configuation = null;
			__helper.PrepareServant();
			int __result = BrkServerGetConfiguation(out Configuation, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				// If the override succeeds but leaves Configuation null, a default
				// BrkConfiguration is written instead.
				if (Configuation == null)
				{
					Configuation = new MELRIMEX.BrkConfiguration();
				}
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(Configuation);
				}
			}
		}
		/// <summary>
		/// Follows the configuration getter, substituting a default BrkFileTime for a null
		/// ServerTime on success.
		/// </summary>
		private void __BrkServerGetTime(ObjectHelper __helper)
		{
			MELRIMEX.BrkFileTime ServerTime = null;
			__helper.PrepareServant();
			int __result = BrkServerGetTime(out ServerTime, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				if (ServerTime == null)
				{
					ServerTime = new MELRIMEX.BrkFileTime();
				}
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(ServerTime);
				}
			}
		}
		/// <summary>
		/// No-input list getter. Example: if the override returns EXCEPT_SUCCESS with TagNameArray
		/// null, a workspace reply is the status followed by an empty string list; if it returns
		/// any other code, only that code is sent.
		/// </summary>
		private void __BrkTagGetAllTagName(ObjectHelper __helper)
		{
			System.Collections.Generic.List<string> TagNameArray = null;
			__helper.PrepareServant();
			int __result = BrkTagGetAllTagName(out TagNameArray, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				// Only null is replaced; an empty list returned by the override is written
				// unchanged, so the caller cannot tell the two cases apart.
				if (TagNameArray == null)
				{
					TagNameArray = new System.Collections.Generic.List<string>();
				}
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(TagNameArray);
				}
			}
		}
		/// <summary>
		/// Same flow as the full tag-name getter, including the empty-list substitution on success.
		/// </summary>
		private void __BrkTagGetAllAlarmTagName(ObjectHelper __helper)
		{
			System.Collections.Generic.List<string> AlarmTagNameArray = null;
			__helper.PrepareServant();
			int __result = BrkTagGetAllAlarmTagName(out AlarmTagNameArray, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				if (AlarmTagNameArray == null)
				{
					AlarmTagNameArray = new System.Collections.Generic.List<string>();
				}
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(AlarmTagNameArray);
				}
			}
		}
		/// <summary>
		/// Same flow again; HisTagNameArray is written only after a successful status.
		/// </summary>
		private void __BrkTagGetAllHisTagName(ObjectHelper __helper)
		{
			System.Collections.Generic.List<string> HisTagNameArray = null;
			__helper.PrepareServant();
			int __result = BrkTagGetAllHisTagName(out HisTagNameArray, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				if (HisTagNameArray == null)
				{
					HisTagNameArray = new System.Collections.Generic.List<string>();
				}
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(HisTagNameArray);
				}
			}
		}
		/// <summary>
		/// Returns BrkTagBasicInfo records for every tag; a null list on success becomes an empty
		/// list of that element type.
		/// </summary>
		private void __BrkTagGetAllTagBasicInfo(ObjectHelper __helper)
		{
			System.Collections.Generic.List<MELRIMEX.BrkTagBasicInfo> TagBasicInfoArray = null;
			__helper.PrepareServant();
			int __result = BrkTagGetAllTagBasicInfo(out TagBasicInfoArray, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				if (TagBasicInfoArray == null)
				{
					TagBasicInfoArray = new System.Collections.Generic.List<MELRIMEX.BrkTagBasicInfo>();
				}
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(TagBasicInfoArray);
				}
			}
		}
		/// <summary>
		/// Same pattern with BrkTagSomeInfo records.
		/// </summary>
		private void __BrkTagGetAllTagSomeInfo(ObjectHelper __helper)
		{
			System.Collections.Generic.List<MELRIMEX.BrkTagSomeInfo> TagSomeInfoArray = null;
			__helper.PrepareServant();
			int __result = BrkTagGetAllTagSomeInfo(out TagSomeInfoArray, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				if (TagSomeInfoArray == null)
				{
					TagSomeInfoArray = new System.Collections.Generic.List<MELRIMEX.BrkTagSomeInfo>();
				}
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(TagSomeInfoArray);
				}
			}
		}
		/// <summary>
		/// Reads TagIDArray and returns a record list plus ErrorCodeArray. Each output is
		/// null-checked on its own. Example: success with three records and ErrorCodeArray null
		/// gives a reply of the three records followed by an empty code list.
		/// </summary>
		private void __BrkTagGetTagBasicInfo(ObjectHelper __helper)
		{
			// The list is passed by value to Reader.Read, so afterwards the local still refers to
			// this instance and the override never receives a null input list.
			System.Collections.Generic.List<System.Int32> TagIDArray = new System.Collections.Generic.List<System.Int32>();
			__helper.Reader.Read(TagIDArray);
			System.Collections.Generic.List<MELRIMEX.BrkTagBasicInfo> TagBasicInfoArray = null;
			System.Collections.Generic.List<System.Int32> ErrorCodeArray = null;
			__helper.PrepareServant();
			int __result = BrkTagGetTagBasicInfo(TagIDArray, out TagBasicInfoArray, out ErrorCodeArray, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				if (TagBasicInfoArray == null)
				{
					TagBasicInfoArray = new System.Collections.Generic.List<MELRIMEX.BrkTagBasicInfo>();
				}
				if (ErrorCodeArray == null)
				{
					ErrorCodeArray = new System.Collections.Generic.List<System.Int32>();
				}
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					// Records are written first and error codes second, following the parameter
					// order.
					__helper.Writer.Write(TagBasicInfoArray);
					__helper.Writer.Write(ErrorCodeArray);
				}
			}
		}
		/// <summary>
		/// Maps Int32 tag IDs to names, replying with the name list then the code list, each
		/// substituted separately when null.
		/// </summary>
		private void __BrkTagGetTagNamebyID(ObjectHelper __helper)
		{
			System.Collections.Generic.List<System.Int32> TagIDArray = new System.Collections.Generic.List<System.Int32>();
			__helper.Reader.Read(TagIDArray);
			System.Collections.Generic.List<string> TagNameArray = null;
			System.Collections.Generic.List<System.Int32> ErrorCodeArray = null;
			__helper.PrepareServant();
			int __result = BrkTagGetTagNamebyID(TagIDArray, out TagNameArray, out ErrorCodeArray, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				if (TagNameArray == null)
				{
					TagNameArray = new System.Collections.Generic.List<string>();
				}
				if (ErrorCodeArray == null)
				{
					ErrorCodeArray = new System.Collections.Generic.List<System.Int32>();
				}
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(TagNameArray);
					__helper.Writer.Write(ErrorCodeArray);
				}
			}
		}
		/// <summary>
		/// Maps tag names to Int32 IDs, writing TagIDArray before ErrorCodeArray; the handler does
		/// not compare either length with TagNameArray.
		/// </summary>
		private void __BrkTagGetTagIDbyName(ObjectHelper __helper)
		{
			System.Collections.Generic.List<string> TagNameArray = new System.Collections.Generic.List<string>();
			__helper.Reader.Read(TagNameArray);
			System.Collections.Generic.List<System.Int32> TagIDArray = null;
			System.Collections.Generic.List<System.Int32> ErrorCodeArray = null;
			__helper.PrepareServant();
			int __result = BrkTagGetTagIDbyName(TagNameArray, out TagIDArray, out ErrorCodeArray, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				if (TagIDArray == null)
				{
					TagIDArray = new System.Collections.Generic.List<System.Int32>();
				}
				if (ErrorCodeArray == null)
				{
					ErrorCodeArray = new System.Collections.Generic.List<System.Int32>();
				}
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(TagIDArray);
					__helper.Writer.Write(ErrorCodeArray);
				}
			}
		}
		/// <summary>
		/// Reads ItemNameArray and then the SubscribeFlag boolean; on success ErrorCodeArray is the
		/// only value written.
		/// </summary>
		private void __BrkTagSubscribePicUsingTagList(ObjectHelper __helper)
		{
			System.Collections.Generic.List<string> ItemNameArray = new System.Collections.Generic.List<string>();
			__helper.Reader.Read(ItemNameArray);
			System.Boolean SubscribeFlag = __helper.Reader.ReadBoolean();
			System.Collections.Generic.List<System.Int32> ErrorCodeArray = null;
			__helper.PrepareServant();
			int __result = BrkTagSubscribePicUsingTagList(ItemNameArray, SubscribeFlag, out ErrorCodeArray, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				if (ErrorCodeArray == null)
				{
					ErrorCodeArray = new System.Collections.Generic.List<System.Int32>();
				}
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(ErrorCodeArray);
				}
			}
		}
		/// <summary>
		/// Template names use the same no-input list getter pattern as the tag-name lists.
		/// </summary>
		private void __BrkSTGetAllTemplateName(ObjectHelper __helper)
		{
			System.Collections.Generic.List<string> TemplateNameArray = null;
			__helper.PrepareServant();
			int __result = BrkSTGetAllTemplateName(out TemplateNameArray, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				if (TemplateNameArray == null)
				{
					TemplateNameArray = new System.Collections.Generic.List<string>();
				}
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(TemplateNameArray);
				}
			}
		}
		/// <summary>
		/// Maps template names to Int32 IDs with the two-list reply, IDs first.
		/// </summary>
		private void __BrkSTGetTemplateIDbyName(ObjectHelper __helper)
		{
			System.Collections.Generic.List<string> TemplateNameArray = new System.Collections.Generic.List<string>();
			__helper.Reader.Read(TemplateNameArray);
			System.Collections.Generic.List<System.Int32> TemplateIDArray = null;
			System.Collections.Generic.List<System.Int32> ErrorCodeArray = null;
			__helper.PrepareServant();
			int __result = BrkSTGetTemplateIDbyName(TemplateNameArray, out TemplateIDArray, out ErrorCodeArray, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				if (TemplateIDArray == null)
				{
					TemplateIDArray = new System.Collections.Generic.List<System.Int32>();
				}
				if (ErrorCodeArray == null)
				{
					ErrorCodeArray = new System.Collections.Generic.List<System.Int32>();
				}
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(TemplateIDArray);
					__helper.Writer.Write(ErrorCodeArray);
				}
			}
		}
		/// <summary>
		/// Maps template IDs back to names; TemplateNameArray is written before ErrorCodeArray.
		/// </summary>
		private void __BrkSTGetTemplateNamebyID(ObjectHelper __helper)
		{
			System.Collections.Generic.List<System.Int32> TemplateIDArray = new System.Collections.Generic.List<System.Int32>();
			__helper.Reader.Read(TemplateIDArray);
			System.Collections.Generic.List<string> TemplateNameArray = null;
			System.Collections.Generic.List<System.Int32> ErrorCodeArray = null;
			__helper.PrepareServant();
			int __result = BrkSTGetTemplateNamebyID(TemplateIDArray, out TemplateNameArray, out ErrorCodeArray, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				if (TemplateNameArray == null)
				{
					TemplateNameArray = new System.Collections.Generic.List<string>();
				}
				if (ErrorCodeArray == null)
				{
					ErrorCodeArray = new System.Collections.Generic.List<System.Int32>();
				}
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(TemplateNameArray);
					__helper.Writer.Write(ErrorCodeArray);
				}
			}
		}
		/// <summary>
		/// Returns all BrkStructTemplateProperty records, substituting an empty list for null on
		/// success.
		/// </summary>
		private void __BrkSTGetAllTemplateProperty(ObjectHelper __helper)
		{
			System.Collections.Generic.List<MELRIMEX.BrkStructTemplateProperty> TemplatePropArray = null;
			__helper.PrepareServant();
			int __result = BrkSTGetAllTemplateProperty(out TemplatePropArray, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				if (TemplatePropArray == null)
				{
					TemplatePropArray = new System.Collections.Generic.List<MELRIMEX.BrkStructTemplateProperty>();
				}
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(TemplatePropArray);
				}
			}
		}
		/// <summary>
		/// Reads TemplateIDArray and returns property records plus error codes, each list replaced
		/// separately when null.
		/// </summary>
		private void __BrkSTGetTemplateProperty(ObjectHelper __helper)
		{
			System.Collections.Generic.List<System.Int32> TemplateIDArray = new System.Collections.Generic.List<System.Int32>();
			__helper.Reader.Read(TemplateIDArray);
			System.Collections.Generic.List<MELRIMEX.BrkStructTemplateProperty> TemplatePropArray = null;
			System.Collections.Generic.List<System.Int32> ErrorCodeArray = null;
			__helper.PrepareServant();
			int __result = BrkSTGetTemplateProperty(TemplateIDArray, out TemplatePropArray, out ErrorCodeArray, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				if (TemplatePropArray == null)
				{
					TemplatePropArray = new System.Collections.Generic.List<MELRIMEX.BrkStructTemplateProperty>();
				}
				if (ErrorCodeArray == null)
				{
					ErrorCodeArray = new System.Collections.Generic.List<System.Int32>();
				}
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(TemplatePropArray);
					__helper.Writer.Write(ErrorCodeArray);
				}
			}
		}
		/// <summary>
		/// Write operations like this one reply with the status alone: the packet list is read, the
		/// override is called, and nothing is written after FinishServant.
		/// </summary>
		private void __BrkTagSetTagValues(ObjectHelper __helper)
		{
			System.Collections.Generic.List<MELRIMEX.BrkTagSetValuePacket> TagValueArray = new System.Collections.Generic.List<MELRIMEX.BrkTagSetValuePacket>();
			__helper.Reader.Read(TagValueArray);
			__helper.PrepareServant();
			int __result = BrkTagSetTagValues(TagValueArray, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		/// <summary>
		/// Reads tag IDs and returns BrkTagData values with error codes; on a failing status
		/// neither list is sent, even if the override filled them.
		/// </summary>
		private void __BrkTagGetTagValues(ObjectHelper __helper)
		{
			System.Collections.Generic.List<System.Int32> TagIDArray = new System.Collections.Generic.List<System.Int32>();
			__helper.Reader.Read(TagIDArray);
			System.Collections.Generic.List<MELRIMEX.BrkTagData> ValueArray = null;
			System.Collections.Generic.List<System.Int32> ErrorCodeArray = null;
			__helper.PrepareServant();
			int __result = BrkTagGetTagValues(TagIDArray, out ValueArray, out ErrorCodeArray, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				if (ValueArray == null)
				{
					ValueArray = new System.Collections.Generic.List<MELRIMEX.BrkTagData>();
				}
				if (ErrorCodeArray == null)
				{
					ErrorCodeArray = new System.Collections.Generic.List<System.Int32>();
				}
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(ValueArray);
					__helper.Writer.Write(ErrorCodeArray);
				}
			}
		}
		/// <summary>
		/// Mirrors the tag-value setter: one BrkTagSetFieldPacket list in, status out.
		/// </summary>
		private void __BrkTagSetFieldValues(ObjectHelper __helper)
		{
			System.Collections.Generic.List<MELRIMEX.BrkTagSetFieldPacket> FieldValueArray = new System.Collections.Generic.List<MELRIMEX.BrkTagSetFieldPacket>();
			__helper.Reader.Read(FieldValueArray);
			__helper.PrepareServant();
			int __result = BrkTagSetFieldValues(FieldValueArray, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		/// <summary>
		/// Reads TagIDArray, then the Int16 FieldIDArray, and returns BrkValue results with error
		/// codes. Example: a request with tag IDs [5, 7] and field IDs [1] reaches the override as
		/// exactly those two lists.
		/// </summary>
		private void __BrkTagGetFieldValues(ObjectHelper __helper)
		{
			System.Collections.Generic.List<System.Int32> TagIDArray = new System.Collections.Generic.List<System.Int32>();
			__helper.Reader.Read(TagIDArray);
			// Read after TagIDArray, so the request must carry the tag list before the field list.
			System.Collections.Generic.List<System.Int16> FieldIDArray = new System.Collections.Generic.List<System.Int16>();
			__helper.Reader.Read(FieldIDArray);
			System.Collections.Generic.List<MELRIMEX.BrkValue> FieldValueArray = null;
			System.Collections.Generic.List<System.Int32> ErrorCodeArray = null;
			__helper.PrepareServant();
			int __result = BrkTagGetFieldValues(TagIDArray, FieldIDArray, out FieldValueArray, out ErrorCodeArray, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				if (FieldValueArray == null)
				{
					FieldValueArray = new System.Collections.Generic.List<MELRIMEX.BrkValue>();
				}
				if (ErrorCodeArray == null)
				{
					ErrorCodeArray = new System.Collections.Generic.List<System.Int32>();
				}
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(FieldValueArray);
					__helper.Writer.Write(ErrorCodeArray);
				}
			}
		}
		/// <summary>
		/// Bulk data write: one BrkTagSetDataPacket list in, status out.
		/// </summary>
		private void __BrkTagSetDatas(ObjectHelper __helper)
		{
			System.Collections.Generic.List<MELRIMEX.BrkTagSetDataPacket> DataArray = new System.Collections.Generic.List<MELRIMEX.BrkTagSetDataPacket>();
			__helper.Reader.Read(DataArray);
			__helper.PrepareServant();
			int __result = BrkTagSetDatas(DataArray, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		/// <summary>
		/// Same two-input layout as the field-value getter, but the results come back as BrkTagData
		/// records followed by error codes.
		/// </summary>
		private void __BrkTagGetDatas(ObjectHelper __helper)
		{
			System.Collections.Generic.List<System.Int32> TagIDArray = new System.Collections.Generic.List<System.Int32>();
			__helper.Reader.Read(TagIDArray);
			System.Collections.Generic.List<System.Int16> FieldIDArray = new System.Collections.Generic.List<System.Int16>();
			__helper.Reader.Read(FieldIDArray);
			System.Collections.Generic.List<MELRIMEX.BrkTagData> DataArray = null;
			System.Collections.Generic.List<System.Int32> ErrorCodeArray = null;
			__helper.PrepareServant();
			int __result = BrkTagGetDatas(TagIDArray, FieldIDArray, out DataArray, out ErrorCodeArray, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				if (DataArray == null)
				{
					DataArray = new System.Collections.Generic.List<MELRIMEX.BrkTagData>();
				}
				if (ErrorCodeArray == null)
				{
					ErrorCodeArray = new System.Collections.Generic.List<System.Int32>();
				}
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(DataArray);
					__helper.Writer.Write(ErrorCodeArray);
				}
			}
		}
		/// <summary>
		/// Subscription by ID: reads the Int32 ID list, then the flag, and on success writes
		/// ErrorCodeArray alone.
		/// </summary>
		private void __BrkTagSubscribeTagData(ObjectHelper __helper)
		{
			System.Collections.Generic.List<System.Int32> TagIDs = new System.Collections.Generic.List<System.Int32>();
			__helper.Reader.Read(TagIDs);
			System.Boolean SubscribeFlag = __helper.Reader.ReadBoolean();
			System.Collections.Generic.List<System.Int32> ErrorCodeArray = null;
			__helper.PrepareServant();
			int __result = BrkTagSubscribeTagData(TagIDs, SubscribeFlag, out ErrorCodeArray, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				if (ErrorCodeArray == null)
				{
					ErrorCodeArray = new System.Collections.Generic.List<System.Int32>();
				}
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(ErrorCodeArray);
				}
			}
		}
		/// <summary>
		/// Reads UserName, Password, ClientIP and HostName as strings, then the client-information
		/// list, and passes them all to the override unchanged.
		/// </summary>
		private void __BrkSecurityUserLogon(ObjectHelper __helper)
		{
			System.String UserName = __helper.Reader.ReadString();
			System.String Password = __helper.Reader.ReadString();
			System.String ClientIP = __helper.Reader.ReadString();
			System.String HostName = __helper.Reader.ReadString();
			System.Collections.Generic.List<string> ClientInfmationArray = new System.Collections.Generic.List<string>();
			__helper.Reader.Read(ClientInfmationArray);
			__helper.PrepareServant();
			int __result = BrkSecurityUserLogon(UserName, Password, ClientIP, HostName, ClientInfmationArray, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		/// <summary>
		/// One string in, status out.
		/// </summary>
		private void __BrkSecurityUserLogoff(ObjectHelper __helper)
		{
			System.String UserName = __helper.Reader.ReadString();
			__helper.PrepareServant();
			int __result = BrkSecurityUserLogoff(UserName, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		/// <summary>
		/// Reads the user name, then nThreadID with ReadInt32; only the status is returned.
		/// </summary>
		private void __BrkSecurityKickoutUser(ObjectHelper __helper)
		{
			System.String UserName = __helper.Reader.ReadString();
			System.Int32 nThreadID = __helper.Reader.ReadInt32();
			__helper.PrepareServant();
			int __result = BrkSecurityKickoutUser(UserName, nThreadID, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		/// <summary>
		/// Boolean output: no null substitution applies, and the flag is written only after a
		/// successful status in workspace mode.
		/// </summary>
		private void __BrkSecurityGetLogonLicMode(ObjectHelper __helper)
		{
			System.Boolean bLogonLicMode = false;
			__helper.PrepareServant();
			int __result = BrkSecurityGetLogonLicMode(out bLogonLicMode, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(bLogonLicMode);
				}
			}
		}
		/// <summary>
		/// Reads NetUserFlag with ReadBoolean before the two strings; the check outcome is the
		/// returned status.
		/// </summary>
		private void __BrkSecurityCheckUserPassword(ObjectHelper __helper)
		{
			System.Boolean NetUserFlag = __helper.Reader.ReadBoolean();
			System.String UserName = __helper.Reader.ReadString();
			System.String Password = __helper.Reader.ReadString();
			__helper.PrepareServant();
			int __result = BrkSecurityCheckUserPassword(NetUserFlag, UserName, Password, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		/// <summary>
		/// No-input getter for all user names, with empty-list substitution on success.
		/// </summary>
		private void __BrkSecurityGetAllUserName(ObjectHelper __helper)
		{
			System.Collections.Generic.List<string> UserNameArray = null;
			__helper.PrepareServant();
			int __result = BrkSecurityGetAllUserName(out UserNameArray, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				if (UserNameArray == null)
				{
					UserNameArray = new System.Collections.Generic.List<string>();
				}
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(UserNameArray);
				}
			}
		}
		/// <summary>
		/// Batch property lookup by user name, writing property records then error codes.
		/// </summary>
		private void __BrkSecurityGetUserProperty(ObjectHelper __helper)
		{
			System.Collections.Generic.List<string> UserNameArray = new System.Collections.Generic.List<string>();
			__helper.Reader.Read(UserNameArray);
			System.Collections.Generic.List<MELRIMEX.BrkUserProperty> UserPropertyArray = null;
			System.Collections.Generic.List<System.Int32> ErrorCodeArray = null;
			__helper.PrepareServant();
			int __result = BrkSecurityGetUserProperty(UserNameArray, out UserPropertyArray, out ErrorCodeArray, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				if (UserPropertyArray == null)
				{
					UserPropertyArray = new System.Collections.Generic.List<MELRIMEX.BrkUserProperty>();
				}
				if (ErrorCodeArray == null)
				{
					ErrorCodeArray = new System.Collections.Generic.List<System.Int32>();
				}
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(UserPropertyArray);
					__helper.Writer.Write(ErrorCodeArray);
				}
			}
		}
		/// <summary>
		/// Reads a full BrkUserProperty record, then OperatorName; the status is the only reply.
		/// </summary>
		private void __BrkSecurityAddUser(ObjectHelper __helper)
		{
			MELRIMEX.BrkUserProperty UserProp = new MELRIMEX.BrkUserProperty();
			__helper.Reader.Read(UserProp);
			System.String OperatorName = __helper.Reader.ReadString();
			__helper.PrepareServant();
			int __result = BrkSecurityAddUser(UserProp, OperatorName, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		/// <summary>
		/// Reads the target name, then OperatorName.
		/// </summary>
		private void __BrkSecurityDelUser(ObjectHelper __helper)
		{
			System.String UserName = __helper.Reader.ReadString();
			System.String OperatorName = __helper.Reader.ReadString();
			__helper.PrepareServant();
			int __result = BrkSecurityDelUser(UserName, OperatorName, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		/// <summary>
		/// Reads UserName, the property record, then OperatorName, in that order.
		/// </summary>
		private void __BrkSecuritySetUserProperty(ObjectHelper __helper)
		{
			System.String UserName = __helper.Reader.ReadString();
			MELRIMEX.BrkUserProperty UserProp = new MELRIMEX.BrkUserProperty();
			__helper.Reader.Read(UserProp);
			System.String OperatorName = __helper.Reader.ReadString();
			__helper.PrepareServant();
			int __result = BrkSecuritySetUserProperty(UserName, UserProp, OperatorName, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		/// <summary>
		/// Maps Int32 user IDs to names with the standard two-list reply.
		/// </summary>
		private void __BrkSecurityGetUserNamebyID(ObjectHelper __helper)
		{
			System.Collections.Generic.List<System.Int32> UserIDArray = new System.Collections.Generic.List<System.Int32>();
			__helper.Reader.Read(UserIDArray);
			System.Collections.Generic.List<string> UserNameArray = null;
			System.Collections.Generic.List<System.Int32> ErrorCodeArray = null;
			__helper.PrepareServant();
			int __result = BrkSecurityGetUserNamebyID(UserIDArray, out UserNameArray, out ErrorCodeArray, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				if (UserNameArray == null)
				{
					UserNameArray = new System.Collections.Generic.List<string>();
				}
				if (ErrorCodeArray == null)
				{
					ErrorCodeArray = new System.Collections.Generic.List<System.Int32>();
				}
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(UserNameArray);
					__helper.Writer.Write(ErrorCodeArray);
				}
			}
		}
		/// <summary>
		/// Maps user names to Int32 IDs with the standard two-list reply.
		/// </summary>
		private void __BrkSecurityGetUserIDbyName(ObjectHelper __helper)
		{
			System.Collections.Generic.List<string> UserNameArray = new System.Collections.Generic.List<string>();
			__helper.Reader.Read(UserNameArray);
			System.Collections.Generic.List<System.Int32> UserIDArray = null;
			System.Collections.Generic.List<System.Int32> ErrorCodeArray = null;
			__helper.PrepareServant();
			int __result = BrkSecurityGetUserIDbyName(UserNameArray, out UserIDArray, out ErrorCodeArray, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				if (UserIDArray == null)
				{
					UserIDArray = new System.Collections.Generic.List<System.Int32>();
				}
				if (ErrorCodeArray == null)
				{
					ErrorCodeArray = new System.Collections.Generic.List<System.Int32>();
				}
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(UserIDArray);
					__helper.Writer.Write(ErrorCodeArray);
				}
			}
		}
		/// <summary>
		/// Reads four strings in the order UserName, OldPassword, NewPassword, OperatorName, and
		/// replies with the status.
		/// </summary>
		private void __BrkSecurityChangeUserPassword(ObjectHelper __helper)
		{
			System.String UserName = __helper.Reader.ReadString();
			System.String OldPassword = __helper.Reader.ReadString();
			System.String NewPassword = __helper.Reader.ReadString();
			System.String OperatorName = __helper.Reader.ReadString();
			__helper.PrepareServant();
			int __result = BrkSecurityChangeUserPassword(UserName, OldPassword, NewPassword, OperatorName, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		/// <summary>
		/// Int32 count output, written only after a successful status in workspace mode.
		/// </summary>
		private void __BrkSecurityGetAllLogonClientNum(ObjectHelper __helper)
		{
			System.Int32 nClientNum = 0;
			__helper.PrepareServant();
			int __result = BrkSecurityGetAllLogonClientNum(out nClientNum, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(nClientNum);
				}
			}
		}
		/// <summary>
		/// Returns BrkLogonData records, substituting an empty list for null on success.
		/// </summary>
		private void __BrkSecurityGetAllLogonData(ObjectHelper __helper)
		{
			System.Collections.Generic.List<MELRIMEX.BrkLogonData> LogonDataArray = null;
			__helper.PrepareServant();
			int __result = BrkSecurityGetAllLogonData(out LogonDataArray, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				if (LogonDataArray == null)
				{
					LogonDataArray = new System.Collections.Generic.List<MELRIMEX.BrkLogonData>();
				}
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(LogonDataArray);
				}
			}
		}
		/// <summary>
		/// Role names use the no-input list getter pattern.
		/// </summary>
		private void __BrkSecurityGetAllRoleName(ObjectHelper __helper)
		{
			System.Collections.Generic.List<string> RoleNameArray = null;
			__helper.PrepareServant();
			int __result = BrkSecurityGetAllRoleName(out RoleNameArray, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				if (RoleNameArray == null)
				{
					RoleNameArray = new System.Collections.Generic.List<string>();
				}
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(RoleNameArray);
				}
			}
		}
		/// <summary>
		/// Batch property lookup by role name: property records then error codes.
		/// </summary>
		private void __BrkSecurityGetRoleProperty(ObjectHelper __helper)
		{
			System.Collections.Generic.List<string> RoleNameArray = new System.Collections.Generic.List<string>();
			__helper.Reader.Read(RoleNameArray);
			System.Collections.Generic.List<MELRIMEX.BrkRoleProperty> RolePropArray = null;
			System.Collections.Generic.List<System.Int32> ErrorCodeArray = null;
			__helper.PrepareServant();
			int __result = BrkSecurityGetRoleProperty(RoleNameArray, out RolePropArray, out ErrorCodeArray, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				if (RolePropArray == null)
				{
					RolePropArray = new System.Collections.Generic.List<MELRIMEX.BrkRoleProperty>();
				}
				if (ErrorCodeArray == null)
				{
					ErrorCodeArray = new System.Collections.Generic.List<System.Int32>();
				}
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(RolePropArray);
					__helper.Writer.Write(ErrorCodeArray);
				}
			}
		}
		/// <summary>
		/// Reads a BrkRoleProperty record, then OperatorName; status-only reply.
		/// </summary>
		private void __BrkSecurityAddRole(ObjectHelper __helper)
		{
			MELRIMEX.BrkRoleProperty RoleProp = new MELRIMEX.BrkRoleProperty();
			__helper.Reader.Read(RoleProp);
			System.String OperatorName = __helper.Reader.ReadString();
			__helper.PrepareServant();
			int __result = BrkSecurityAddRole(RoleProp, OperatorName, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		/// <summary>
		/// Reads RoleName, then OperatorName.
		/// </summary>
		private void __BrkSecurityDelRole(ObjectHelper __helper)
		{
			System.String RoleName = __helper.Reader.ReadString();
			System.String OperatorName = __helper.Reader.ReadString();
			__helper.PrepareServant();
			int __result = BrkSecurityDelRole(RoleName, OperatorName, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		/// <summary>
		/// Reads RoleName, the property record, then OperatorName, mirroring the user-property
		/// setter.
		/// </summary>
		private void __BrkSecuritySetRoleProperty(ObjectHelper __helper)
		{
			System.String RoleName = __helper.Reader.ReadString();
			MELRIMEX.BrkRoleProperty RoleProp = new MELRIMEX.BrkRoleProperty();
			__helper.Reader.Read(RoleProp);
			System.String OperatorName = __helper.Reader.ReadString();
			__helper.PrepareServant();
			int __result = BrkSecuritySetRoleProperty(RoleName, RoleProp, OperatorName, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		/// <summary>
		/// Maps Int32 role IDs to names with two output lists.
		/// </summary>
		private void __BrkSecurityGetRoleNamebyID(ObjectHelper __helper)
		{
			System.Collections.Generic.List<System.Int32> RoleIDArray = new System.Collections.Generic.List<System.Int32>();
			__helper.Reader.Read(RoleIDArray);
			System.Collections.Generic.List<string> RoleNameArray = null;
			System.Collections.Generic.List<System.Int32> ErrorCodeArray = null;
			__helper.PrepareServant();
			int __result = BrkSecurityGetRoleNamebyID(RoleIDArray, out RoleNameArray, out ErrorCodeArray, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				if (RoleNameArray == null)
				{
					RoleNameArray = new System.Collections.Generic.List<string>();
				}
				if (ErrorCodeArray == null)
				{
					ErrorCodeArray = new System.Collections.Generic.List<System.Int32>();
				}
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(RoleNameArray);
					__helper.Writer.Write(ErrorCodeArray);
				}
			}
		}
		/// <summary>
		/// Maps role names to Int32 IDs with two output lists.
		/// </summary>
		private void __BrkSecurityGetRoleIDbyName(ObjectHelper __helper)
		{
			System.Collections.Generic.List<string> RoleNameArray = new System.Collections.Generic.List<string>();
			__helper.Reader.Read(RoleNameArray);
			System.Collections.Generic.List<System.Int32> RoleIDArray = null;
			System.Collections.Generic.List<System.Int32> ErrorCodeArray = null;
			__helper.PrepareServant();
			int __result = BrkSecurityGetRoleIDbyName(RoleNameArray, out RoleIDArray, out ErrorCodeArray, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				if (RoleIDArray == null)
				{
					RoleIDArray = new System.Collections.Generic.List<System.Int32>();
				}
				if (ErrorCodeArray == null)
				{
					ErrorCodeArray = new System.Collections.Generic.List<System.Int32>();
				}
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(RoleIDArray);
					__helper.Writer.Write(ErrorCodeArray);
				}
			}
		}
		/// <summary>
		/// Reads one user name and returns that user's role-name list; a null list on success
		/// becomes empty.
		/// </summary>
		private void __BrkSecurityGetUserRole(ObjectHelper __helper)
		{
			System.String UserName = __helper.Reader.ReadString();
			System.Collections.Generic.List<string> RoleNameArray = null;
			__helper.PrepareServant();
			int __result = BrkSecurityGetUserRole(UserName, out RoleNameArray, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				if (RoleNameArray == null)
				{
					RoleNameArray = new System.Collections.Generic.List<string>();
				}
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(RoleNameArray);
				}
			}
		}
		/// <summary>
		/// The inverse query: one role name in, a user-name list out, with the same null handling.
		/// </summary>
		private void __BrkSecurityGetRoleUser(ObjectHelper __helper)
		{
			System.String RoleName = __helper.Reader.ReadString();
			System.Collections.Generic.List<string> UserNameArray = null;
			__helper.PrepareServant();
			int __result = BrkSecurityGetRoleUser(RoleName, out UserNameArray, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				if (UserNameArray == null)
				{
					UserNameArray = new System.Collections.Generic.List<string>();
				}
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(UserNameArray);
				}
			}
		}
		/// <summary>
		/// Reads UserName, RoleName, OperatorName in that order and replies with the status.
		/// </summary>
		private void __BrkSecurityAddUserRole(ObjectHelper __helper)
		{
			System.String UserName = __helper.Reader.ReadString();
			System.String RoleName = __helper.Reader.ReadString();
			System.String OperatorName = __helper.Reader.ReadString();
			__helper.PrepareServant();
			int __result = BrkSecurityAddUserRole(UserName, RoleName, OperatorName, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		private void __BrkSecurityDelUserRole(ObjectHelper __helper)
		{
			System.String UserName = __helper.Reader.ReadString();
			System.String RoleName = __helper.Reader.ReadString();
			System.String OperatorName = __helper.Reader.ReadString();
			__helper.PrepareServant();
			int __result = BrkSecurityDelUserRole(UserName, RoleName, OperatorName, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		/// <summary>
		/// Reads RoleName before UserName, the reverse of the user-role handlers, then
		/// OperatorName.
		/// </summary>
		private void __BrkSecurityAddRoleUser(ObjectHelper __helper)
		{
			System.String RoleName = __helper.Reader.ReadString();
			System.String UserName = __helper.Reader.ReadString();
			System.String OperatorName = __helper.Reader.ReadString();
			__helper.PrepareServant();
			int __result = BrkSecurityAddRoleUser(RoleName, UserName, OperatorName, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		/// <summary>
		/// Same three-string layout as AddRoleUser, RoleName first.
		/// </summary>
		private void __BrkSecurityDelRoleUser(ObjectHelper __helper)
		{
			System.String RoleName = __helper.Reader.ReadString();
			System.String UserName = __helper.Reader.ReadString();
			System.String OperatorName = __helper.Reader.ReadString();
			__helper.PrepareServant();
			int __result = BrkSecurityDelRoleUser(RoleName, UserName, OperatorName, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		/// <summary>
		/// User-group names use the no-input list getter pattern.
		/// </summary>
		private void __BrkSecurityGetAllUserGroupName(ObjectHelper __helper)
		{
			System.Collections.Generic.List<string> UserGroupNames = null;
			__helper.PrepareServant();
			int __result = BrkSecurityGetAllUserGroupName(out UserGroupNames, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				if (UserGroupNames == null)
				{
					UserGroupNames = new System.Collections.Generic.List<string>();
				}
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(UserGroupNames);
				}
			}
		}
		/// <summary>
		/// Reads the group name, then OperatorName; status only.
		/// </summary>
		private void __BrkSecurityAddUserGroup(ObjectHelper __helper)
		{
			System.String UserGroupName = __helper.Reader.ReadString();
			System.String OperatorName = __helper.Reader.ReadString();
			__helper.PrepareServant();
			int __result = BrkSecurityAddUserGroup(UserGroupName, OperatorName, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		/// <summary>
		/// Same two-string layout as group creation.
		/// </summary>
		private void __BrkSecurityDelUserGroup(ObjectHelper __helper)
		{
			System.String UserGroupName = __helper.Reader.ReadString();
			System.String OperatorName = __helper.Reader.ReadString();
			__helper.PrepareServant();
			int __result = BrkSecurityDelUserGroup(UserGroupName, OperatorName, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		/// <summary>
		/// Reads a group name and returns the member names, with an empty list substituted for null
		/// on success.
		/// </summary>
		private void __BrkSecurityGetGroupUserName(ObjectHelper __helper)
		{
			System.String UserGroupName = __helper.Reader.ReadString();
			System.Collections.Generic.List<string> UserNames = null;
			__helper.PrepareServant();
			int __result = BrkSecurityGetGroupUserName(UserGroupName, out UserNames, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				if (UserNames == null)
				{
					UserNames = new System.Collections.Generic.List<string>();
				}
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(UserNames);
				}
			}
		}
		/// <summary>
		/// Reads UserGroupName, UserName, OperatorName in that order.
		/// </summary>
		private void __BrkSecurityAddUsertoGroup(ObjectHelper __helper)
		{
			System.String UserGroupName = __helper.Reader.ReadString();
			System.String UserName = __helper.Reader.ReadString();
			System.String OperatorName = __helper.Reader.ReadString();
			__helper.PrepareServant();
			int __result = BrkSecurityAddUsertoGroup(UserGroupName, UserName, OperatorName, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		/// <summary>
		/// Same three-string layout as AddUsertoGroup.
		/// </summary>
		private void __BrkSecurityDelUserfromGroup(ObjectHelper __helper)
		{
			System.String UserGroupName = __helper.Reader.ReadString();
			System.String UserName = __helper.Reader.ReadString();
			System.String OperatorName = __helper.Reader.ReadString();
			__helper.PrepareServant();
			int __result = BrkSecurityDelUserfromGroup(UserGroupName, UserName, OperatorName, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		/// <summary>
		/// Reads the old name, the new name, then OperatorName; the reply is the status.
		/// </summary>
		private void __BrkSecurityModifyUserGroupName(ObjectHelper __helper)
		{
			System.String OldUserGroupName = __helper.Reader.ReadString();
			System.String NewUserGroupName = __helper.Reader.ReadString();
			System.String OperatorName = __helper.Reader.ReadString();
			__helper.PrepareServant();
			int __result = BrkSecurityModifyUserGroupName(OldUserGroupName, NewUserGroupName, OperatorName, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		/// <summary>
		/// Zone names use the no-input list getter pattern.
		/// </summary>
		private void __BrkSecurityGetAllSecurityZoneName(ObjectHelper __helper)
		{
			System.Collections.Generic.List<string> SecurityZoneNames = null;
			__helper.PrepareServant();
			int __result = BrkSecurityGetAllSecurityZoneName(out SecurityZoneNames, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				if (SecurityZoneNames == null)
				{
					SecurityZoneNames = new System.Collections.Generic.List<string>();
				}
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(SecurityZoneNames);
				}
			}
		}
		/// <summary>
		/// Reads an Int16 zone ID with ReadInt16 and returns one string. Unlike every other
		/// reference output here, SecurityZoneName gets no default when null, so a null left by a
		/// successful override is passed to Writer.Write as null.
		/// </summary>
		private void __BrkSecurityGetSecurityZoneNamebyID(ObjectHelper __helper)
		{
			System.Int16 SecurityZoneID = __helper.Reader.ReadInt16();
			// Starts null; the override must assign it, and may assign null.
			System.String SecurityZoneName = null;
			__helper.PrepareServant();
			int __result = BrkSecurityGetSecurityZoneNamebyID(SecurityZoneID, out SecurityZoneName, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(SecurityZoneName);
				}
			}
		}
		/// <summary>
		/// Reads a zone name and, on success, writes the Int16 ID as a 16-bit value.
		/// </summary>
		private void __BrkSecurityGetSecurityZoneIDbyName(ObjectHelper __helper)
		{
			System.String SecurityZoneName = __helper.Reader.ReadString();
			System.Int16 SecurityZoneID = 0;
			__helper.PrepareServant();
			int __result = BrkSecurityGetSecurityZoneIDbyName(SecurityZoneName, out SecurityZoneID, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(SecurityZoneID);
				}
			}
		}
		/// <summary>
		/// Batch form of the by-ID lookup over an Int16 ID list; unlike the single-ID form, its
		/// name list is replaced with an empty list when null.
		/// </summary>
		private void __BrkSecurityGetSecurityZoneNamesbyID(ObjectHelper __helper)
		{
			System.Collections.Generic.List<System.Int16> SecurityZoneIDArray = new System.Collections.Generic.List<System.Int16>();
			__helper.Reader.Read(SecurityZoneIDArray);
			System.Collections.Generic.List<string> SecurityZoneNameArray = null;
			System.Collections.Generic.List<System.Int32> ErrorCodeArray = null;
			__helper.PrepareServant();
			int __result = BrkSecurityGetSecurityZoneNamesbyID(SecurityZoneIDArray, out SecurityZoneNameArray, out ErrorCodeArray, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				if (SecurityZoneNameArray == null)
				{
					SecurityZoneNameArray = new System.Collections.Generic.List<string>();
				}
				if (ErrorCodeArray == null)
				{
					ErrorCodeArray = new System.Collections.Generic.List<System.Int32>();
				}
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(SecurityZoneNameArray);
					__helper.Writer.Write(ErrorCodeArray);
				}
			}
		}
		/// <summary>
		/// Batch name-to-ID lookup; the ID list holds Int16 values while the error codes stay
		/// Int32.
		/// </summary>
		private void __BrkSecurityGetSecurityZoneIDsbyName(ObjectHelper __helper)
		{
			System.Collections.Generic.List<string> SecurityZoneNameArray = new System.Collections.Generic.List<string>();
			__helper.Reader.Read(SecurityZoneNameArray);
			System.Collections.Generic.List<System.Int16> SecurityZoneIDArray = null;
			System.Collections.Generic.List<System.Int32> ErrorCodeArray = null;
			__helper.PrepareServant();
			int __result = BrkSecurityGetSecurityZoneIDsbyName(SecurityZoneNameArray, out SecurityZoneIDArray, out ErrorCodeArray, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				if (SecurityZoneIDArray == null)
				{
					SecurityZoneIDArray = new System.Collections.Generic.List<System.Int16>();
				}
				if (ErrorCodeArray == null)
				{
					ErrorCodeArray = new System.Collections.Generic.List<System.Int32>();
				}
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(SecurityZoneIDArray);
					__helper.Writer.Write(ErrorCodeArray);
				}
			}
		}
		/// <summary>
		/// Reads an Int16 zone ID, the new name, then OperatorName; status-only reply.
		/// </summary>
		private void __BrkSecurityModifySecurityZoneName(ObjectHelper __helper)
		{
			System.Int16 SecurityZoneID = __helper.Reader.ReadInt16();
			System.String NewSecurityZoneName = __helper.Reader.ReadString();
			System.String OperatorName = __helper.Reader.ReadString();
			__helper.PrepareServant();
			int __result = BrkSecurityModifySecurityZoneName(SecurityZoneID, NewSecurityZoneName, OperatorName, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		/// <summary>
		/// Each of the six subscription handlers reads one boolean and passes only the status to
		/// FinishServant.
		/// </summary>
		private void __BrkSecuritySubscribeUserProperty(ObjectHelper __helper)
		{
			System.Boolean SubscribeFlag = __helper.Reader.ReadBoolean();
			__helper.PrepareServant();
			int __result = BrkSecuritySubscribeUserProperty(SubscribeFlag, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		private void __BrkSecuritySubscribeRoleProperty(ObjectHelper __helper)
		{
			System.Boolean SubscribeFlag = __helper.Reader.ReadBoolean();
			__helper.PrepareServant();
			int __result = BrkSecuritySubscribeRoleProperty(SubscribeFlag, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		private void __BrkSecuritySubscribeUserRoleInfo(ObjectHelper __helper)
		{
			System.Boolean SubscribeFlag = __helper.Reader.ReadBoolean();
			__helper.PrepareServant();
			int __result = BrkSecuritySubscribeUserRoleInfo(SubscribeFlag, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		private void __BrkSecuritySubscribeUserGroupProperty(ObjectHelper __helper)
		{
			System.Boolean SubscribeFlag = __helper.Reader.ReadBoolean();
			__helper.PrepareServant();
			int __result = BrkSecuritySubscribeUserGroupProperty(SubscribeFlag, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		private void __BrkSecuritySubscribeUserGroupInfo(ObjectHelper __helper)
		{
			System.Boolean SubscribeFlag = __helper.Reader.ReadBoolean();
			__helper.PrepareServant();
			int __result = BrkSecuritySubscribeUserGroupInfo(SubscribeFlag, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		private void __BrkSecuritySubscribeSecurityZoneProperty(ObjectHelper __helper)
		{
			System.Boolean SubscribeFlag = __helper.Reader.ReadBoolean();
			__helper.PrepareServant();
			int __result = BrkSecuritySubscribeSecurityZoneProperty(SubscribeFlag, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		/// <summary>
		/// Returns one Int32 after a successful status; the value type needs no null check.
		/// </summary>
		private void __BrkSecurityGetUserDBModifyVersion(ObjectHelper __helper)
		{
			System.Int32 UserDBModifyVersion = 0;
			__helper.PrepareServant();
			int __result = BrkSecurityGetUserDBModifyVersion(out UserDBModifyVersion, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(UserDBModifyVersion);
				}
			}
		}
		/// <summary>
		/// Reads the full user-property list and passes it on; status only.
		/// </summary>
		private void __BrkSecurityUpdateUserProperty(ObjectHelper __helper)
		{
			System.Collections.Generic.List<MELRIMEX.BrkUserProperty> UserProperties = new System.Collections.Generic.List<MELRIMEX.BrkUserProperty>();
			__helper.Reader.Read(UserProperties);
			__helper.PrepareServant();
			int __result = BrkSecurityUpdateUserProperty(UserProperties, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		/// <summary>
		/// Same flow as the user version getter, for roles.
		/// </summary>
		private void __BrkSecurityGetRoleDBModifyVersion(ObjectHelper __helper)
		{
			System.Int32 RoleDBModifyVersion = 0;
			__helper.PrepareServant();
			int __result = BrkSecurityGetRoleDBModifyVersion(out RoleDBModifyVersion, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(RoleDBModifyVersion);
				}
			}
		}
		/// <summary>
		/// Reads the full role-property list; status only.
		/// </summary>
		private void __BrkSecurityUpdateRoleProperty(ObjectHelper __helper)
		{
			System.Collections.Generic.List<MELRIMEX.BrkRoleProperty> RoleProperties = new System.Collections.Generic.List<MELRIMEX.BrkRoleProperty>();
			__helper.Reader.Read(RoleProperties);
			__helper.PrepareServant();
			int __result = BrkSecurityUpdateRoleProperty(RoleProperties, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		/// <summary>
		/// Same flow as the other version getters, for user groups.
		/// </summary>
		private void __BrkSecurityGetUserGroupDBModifyVersion(ObjectHelper __helper)
		{
			System.Int32 UserGroupDBModifyVersion = 0;
			__helper.PrepareServant();
			int __result = BrkSecurityGetUserGroupDBModifyVersion(out UserGroupDBModifyVersion, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(UserGroupDBModifyVersion);
				}
			}
		}
		/// <summary>
		/// Reads the full BrkUserGroupInfo list; status only.
		/// </summary>
		private void __BrkSecurityUpdateUserGroupInfo(ObjectHelper __helper)
		{
			System.Collections.Generic.List<MELRIMEX.BrkUserGroupInfo> UserGroupInfos = new System.Collections.Generic.List<MELRIMEX.BrkUserGroupInfo>();
			__helper.Reader.Read(UserGroupInfos);
			__helper.PrepareServant();
			int __result = BrkSecurityUpdateUserGroupInfo(UserGroupInfos, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		/// <summary>
		/// Maps alarm-group names to Int32 IDs, writing IDs then error codes.
		/// </summary>
		private void __BrkAEGetAlarmGroupIDbyName(ObjectHelper __helper)
		{
			System.Collections.Generic.List<string> AlarmGroupNameArray = new System.Collections.Generic.List<string>();
			__helper.Reader.Read(AlarmGroupNameArray);
			System.Collections.Generic.List<System.Int32> AlarmGroupIDArray = null;
			System.Collections.Generic.List<System.Int32> ErrorCodeArray = null;
			__helper.PrepareServant();
			int __result = BrkAEGetAlarmGroupIDbyName(AlarmGroupNameArray, out AlarmGroupIDArray, out ErrorCodeArray, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				if (AlarmGroupIDArray == null)
				{
					AlarmGroupIDArray = new System.Collections.Generic.List<System.Int32>();
				}
				if (ErrorCodeArray == null)
				{
					ErrorCodeArray = new System.Collections.Generic.List<System.Int32>();
				}
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(AlarmGroupIDArray);
					__helper.Writer.Write(ErrorCodeArray);
				}
			}
		}
		/// <summary>
		/// Maps alarm-group IDs to names, writing names then error codes.
		/// </summary>
		private void __BrkAEGetAlarmGroupNamebyID(ObjectHelper __helper)
		{
			System.Collections.Generic.List<System.Int32> AlarmGroupIDArray = new System.Collections.Generic.List<System.Int32>();
			__helper.Reader.Read(AlarmGroupIDArray);
			System.Collections.Generic.List<string> AlarmGroupNameArray = null;
			System.Collections.Generic.List<System.Int32> ErrorCodeArray = null;
			__helper.PrepareServant();
			int __result = BrkAEGetAlarmGroupNamebyID(AlarmGroupIDArray, out AlarmGroupNameArray, out ErrorCodeArray, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				if (AlarmGroupNameArray == null)
				{
					AlarmGroupNameArray = new System.Collections.Generic.List<string>();
				}
				if (ErrorCodeArray == null)
				{
					ErrorCodeArray = new System.Collections.Generic.List<System.Int32>();
				}
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(AlarmGroupNameArray);
					__helper.Writer.Write(ErrorCodeArray);
				}
			}
		}
		/// <summary>
		/// Acknowledgement handlers read one list and reply with the status. This one and the
		/// alarm-group variant read BrkAlarmAckInfo elements; the byID variants read
		/// BrkAlarmAckInfobyID elements.
		/// </summary>
		private void __BrkAEAckTags(ObjectHelper __helper)
		{
			System.Collections.Generic.List<MELRIMEX.BrkAlarmAckInfo> TagAckInfoArray = new System.Collections.Generic.List<MELRIMEX.BrkAlarmAckInfo>();
			__helper.Reader.Read(TagAckInfoArray);
			__helper.PrepareServant();
			int __result = BrkAEAckTags(TagAckInfoArray, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		private void __BrkAEAckAlarmGroups(ObjectHelper __helper)
		{
			System.Collections.Generic.List<MELRIMEX.BrkAlarmAckInfo> AlarmGroupAckInfoArray = new System.Collections.Generic.List<MELRIMEX.BrkAlarmAckInfo>();
			__helper.Reader.Read(AlarmGroupAckInfoArray);
			__helper.PrepareServant();
			int __result = BrkAEAckAlarmGroups(AlarmGroupAckInfoArray, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		/// <summary>
		/// Same flow as the tag acknowledgement, with BrkAlarmAckInfobyID elements.
		/// </summary>
		private void __BrkAEAckTagsbyID(ObjectHelper __helper)
		{
			System.Collections.Generic.List<MELRIMEX.BrkAlarmAckInfobyID> TagAckInfoArray = new System.Collections.Generic.List<MELRIMEX.BrkAlarmAckInfobyID>();
			__helper.Reader.Read(TagAckInfoArray);
			__helper.PrepareServant();
			int __result = BrkAEAckTagsbyID(TagAckInfoArray, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		private void __BrkAEAckAlarmGroupsbyID(ObjectHelper __helper)
		{
			System.Collections.Generic.List<MELRIMEX.BrkAlarmAckInfobyID> AlarmGroupAckInfoArray = new System.Collections.Generic.List<MELRIMEX.BrkAlarmAckInfobyID>();
			__helper.Reader.Read(AlarmGroupAckInfoArray);
			__helper.PrepareServant();
			int __result = BrkAEAckAlarmGroupsbyID(AlarmGroupAckInfoArray, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		/// <summary>
		/// Returns one Int32 version after a successful status in workspace mode.
		/// </summary>
		private void __BrkAEGetSysCfgDBSendSettingModifyVersion(ObjectHelper __helper)
		{
			System.Int32 SysCfgDBSendSettingModifyVersion = 0;
			__helper.PrepareServant();
			int __result = BrkAEGetSysCfgDBSendSettingModifyVersion(out SysCfgDBSendSettingModifyVersion, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(SysCfgDBSendSettingModifyVersion);
				}
			}
		}
		/// <summary>
		/// Reads five inputs in fixed order: email, SMS and RTX settings, then the filter list,
		/// then the receiver list. Each is constructed before its read and passed by value, so the
		/// override never receives null for any of them.
		/// </summary>
		private void __BrkAEUpdateSysCfgDBSendSetting(ObjectHelper __helper)
		{
			MELRIMEX.BrkAlmEmailSetting EmailSetting = new MELRIMEX.BrkAlmEmailSetting();
			__helper.Reader.Read(EmailSetting);
			MELRIMEX.BrkAlmSMSSetting SMSSetting = new MELRIMEX.BrkAlmSMSSetting();
			__helper.Reader.Read(SMSSetting);
			MELRIMEX.BrkAlmRTXSetting RTXSetting = new MELRIMEX.BrkAlmRTXSetting();
			__helper.Reader.Read(RTXSetting);
			System.Collections.Generic.List<MELRIMEX.BrkAlmSendFilter> AlmSendFilters = new System.Collections.Generic.List<MELRIMEX.BrkAlmSendFilter>();
			__helper.Reader.Read(AlmSendFilters);
			System.Collections.Generic.List<MELRIMEX.BrkAlmSendReceiver> AlmSendReceivers = new System.Collections.Generic.List<MELRIMEX.BrkAlmSendReceiver>();
			__helper.Reader.Read(AlmSendReceivers);
			__helper.PrepareServant();
			int __result = BrkAEUpdateSysCfgDBSendSetting(EmailSetting, SMSSetting, RTXSetting, AlmSendFilters, AlmSendReceivers, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		/// <summary>
		/// RedunStatus is an Int32 written only after a successful status.
		/// </summary>
		private void __BrkRedunGetStatus(ObjectHelper __helper)
		{
			System.Int32 RedunStatus = 0;
			__helper.PrepareServant();
			int __result = BrkRedunGetStatus(out RedunStatus, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(RedunStatus);
				}
			}
		}
		/// <summary>
		/// Reads one Int32 with ReadInt32 and replies with the status.
		/// </summary>
		private void __BrkRedunSetStatus(ObjectHelper __helper)
		{
			System.Int32 RedunStatus = __helper.Reader.ReadInt32();
			__helper.PrepareServant();
			int __result = BrkRedunSetStatus(RedunStatus, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		/// <summary>
		/// No data in either direction; the status is the whole reply.
		/// </summary>
		private void __BrkRedunAskforSendInitialData(ObjectHelper __helper)
		{
			__helper.PrepareServant();
			int __result = BrkRedunAskforSendInitialData(__helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		/// <summary>
		/// The BlobStream is constructed and filled before PrepareServant, so the whole payload is
		/// read from the request before the override runs.
		/// </summary>
		private void __BrkRedunUpdateData(ObjectHelper __helper)
		{
			Seldenor.BlobStream UpdateData = new Seldenor.BlobStream();
			__helper.Reader.Read(UpdateData);
			__helper.PrepareServant();
			int __result = BrkRedunUpdateData(UpdateData, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		/// <summary>
		/// SendFlag is an Int32 written only after a successful status in workspace mode.
		/// </summary>
		private void __BrkRedunIsNeedSendInitialData(ObjectHelper __helper)
		{
			System.Int32 SendFlag = 0;
			__helper.PrepareServant();
			int __result = BrkRedunIsNeedSendInitialData(out SendFlag, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(SendFlag);
				}
			}
		}
		/// <summary>
		/// Begin and End handlers carry no data, and neither checks whether the other has been
		/// called.
		/// </summary>
		private void __BrkRedunBeginUpdateInitialData(ObjectHelper __helper)
		{
			__helper.PrepareServant();
			int __result = BrkRedunBeginUpdateInitialData(__helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		private void __BrkRedunEndUpdateInitialData(ObjectHelper __helper)
		{
			__helper.PrepareServant();
			int __result = BrkRedunEndUpdateInitialData(__helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		/// <summary>
		/// Both time setters read a BrkFileTime the same way and differ only in which override they
		/// call.
		/// </summary>
		private void __BrkRedunSetServerTime(ObjectHelper __helper)
		{
			MELRIMEX.BrkFileTime ServerTime = new MELRIMEX.BrkFileTime();
			__helper.Reader.Read(ServerTime);
			__helper.PrepareServant();
			int __result = BrkRedunSetServerTime(ServerTime, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		private void __BrkSetServerTime(ObjectHelper __helper)
		{
			MELRIMEX.BrkFileTime ServerTime = new MELRIMEX.BrkFileTime();
			__helper.Reader.Read(ServerTime);
			__helper.PrepareServant();
			int __result = BrkSetServerTime(ServerTime, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		/// <summary>
		/// Reads the user-property list, then the Byte ChangeTypes list; the handler does not check
		/// that the two lists have equal length.
		/// </summary>
		private void __BrkRedunOnUserPropertyChange(ObjectHelper __helper)
		{
			System.Collections.Generic.List<MELRIMEX.BrkUserProperty> UserPropArray = new System.Collections.Generic.List<MELRIMEX.BrkUserProperty>();
			__helper.Reader.Read(UserPropArray);
			System.Collections.Generic.List<System.Byte> ChangeTypes = new System.Collections.Generic.List<System.Byte>();
			__helper.Reader.Read(ChangeTypes);
			__helper.PrepareServant();
			int __result = BrkRedunOnUserPropertyChange(UserPropArray, ChangeTypes, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		/// <summary>
		/// Reads ChangeTypes first and LogonDatas second, the opposite order to the property-change
		/// handler, following this operation's parameter order.
		/// </summary>
		private void __BrkRedunOnUserLogonInfoChange(ObjectHelper __helper)
		{
			System.Collections.Generic.List<System.Byte> ChangeTypes = new System.Collections.Generic.List<System.Byte>();
			__helper.Reader.Read(ChangeTypes);
			System.Collections.Generic.List<MELRIMEX.BrkLogonData> LogonDatas = new System.Collections.Generic.List<MELRIMEX.BrkLogonData>();
			__helper.Reader.Read(LogonDatas);
			__helper.PrepareServant();
			int __result = BrkRedunOnUserLogonInfoChange(ChangeTypes, LogonDatas, __helper.InvokeContext);
			__helper.FinishServant(__result);
		}
		/// <summary>
		/// On success a null ipPort becomes a default BrkIPPort before writing.
		/// </summary>
		private void __BrkConfigGetAEServerIPPort(ObjectHelper __helper)
		{
			MELRIMEX.BrkIPPort ipPort = null;
			__helper.PrepareServant();
			int __result = BrkConfigGetAEServerIPPort(out ipPort, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				if (ipPort == null)
				{
					ipPort = new MELRIMEX.BrkIPPort();
				}
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(ipPort);
				}
			}
		}
		/// <summary>
		/// Same flow as the alarm-event server address getter, calling the history server override.
		/// </summary>
		private void __BrkConfigGetHistoryServerIPPort(ObjectHelper __helper)
		{
			MELRIMEX.BrkIPPort ipPort = null;
			__helper.PrepareServant();
			int __result = BrkConfigGetHistoryServerIPPort(out ipPort, __helper.InvokeContext);
			if (__result != (int)SeldenorStdEnum.EXCEPT_SUCCESS)
			{
				__helper.FinishServant(__result);
				return;
			}
			else
			{
				if (ipPort == null)
				{
					ipPort = new MELRIMEX.BrkIPPort();
				}
				__helper.FinishServant(__result);
				if (__helper.InvokeContext.NetworkGapMode == NetworkGapType.GAP_WORKSPACE)
				{
					__helper.Writer.Write(ipPort);
				}
			}
		}
	}
	#endregion

}
