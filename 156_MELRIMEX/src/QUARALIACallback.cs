using System.Collections.Generic;
using Seldenor;

namespace MELRIMEX
{
    #region QUARALIACallback interface
    /// <summary>
    /// Implemented by the client and called back by the broker when subscribed data changes. Each
    /// handler returns an int status. In the list-based handlers the ChangeTypes list runs parallel
    /// to the data list, so entry i of ChangeTypes describes entry i of the data.
    /// CbkUserLogonInfosChange takes ChangeTypes first, unlike the others, so keep the parameter
    /// order when implementing it.
    /// </summary>
    public interface QUARALIACallback
    {
        /// <summary>
        /// 用户回调示数据改变函数.
        /// </summary>
        /// <param name="FieldValueArray">数据记录数组</param>
        /// <returns>状态值</returns>
        int CbkTagFieldChange(List<BrkTagPubData> FieldValueArray);

        /// <summary>
        /// 用户回调示数据改变函数.
        /// </summary>
        /// <param name="FieldValueBlob">变化记录的Sorba.Blob包</param>
        /// <returns>状态值</returns>
        int CbkBlobTagFieldChange(Seldenor.BlobStream FieldValueBlob);

        /// <summary>
        /// 用户回调函数-用户属性列表发生变化.
        /// </summary> 
        /// <param name="UserPropArray">变化后的用户属性</param> 
        /// <param name="ChangeTypes">变化类型，参见 QUARALIAGroupChangeTypeEnum</param> 
        /// <returns></returns> 
        int CbkUserPropertiesChange(List<BrkUserProperty> UserPropArray, List<byte> ChangeTypes);

        /// <summary>
        /// 用户回调函数-用户登录信息发生变化.
        /// </summary> 
        /// <param name="ChangeTypes">变化类型，参见 QUARALIAUserLogonChangeTypeEnum</param>
        /// <param name="LogonDatas">变化的登录信息</param> 
        /// <returns></returns> 
        int CbkUserLogonInfosChange(List<byte> ChangeTypes, List<BrkLogonData> LogonDatas);

        /// <summary>
        /// 用户回调函数-角色属性列表发生变化.
        /// </summary> 
        /// <param name="RolePropArray">变化后的角色属性</param>
        /// <param name="ChangeTypes">大小为结果集长度，变化类型，参见 QUARALIAGroupChangeTypeEnum</param> 
        /// <returns></returns> 
        int CbkRolePropertiesChange(List<BrkRoleProperty> RolePropArray, List<byte> ChangeTypes);

        /// <summary>
        /// 用户回调函数-角色用户的信息发生变化.
        /// </summary> 
        /// <param name="RoleUserInfoArray">变化后的角色的用户信息</param>
        /// <param name="ChangeTypes">大小与结果集长度一致，变化类型，参见 QUARALIAGroupChangeTypeEnum</param>
        /// <returns></returns> 
        int CbkUserRoleInfoChange(List<BrkUserRoleInfo> RoleUserInfoArray, List<byte> ChangeTypes);

        /// <summary>
        /// 用户回调函数-组属性列表发生变化.
        /// </summary> 
        /// <param name="UserGroupPropertyArray">变化后的用户组属性</param>
        /// <param name="ChangeTypes">大小与结果集长度一致，变化类型，参见 QUARALIAGroupChangeTypeEnum</param>
        /// <returns></returns> 
        int CbkUserGroupPropertiesChange(List<BrkUserGroupProperty> UserGroupPropertyArray, List<byte> ChangeTypes);

        /// <summary>
        /// 用户回调函数-组用户信息发生变化.
        /// </summary> 
        /// <param name="UserGroupInfoArray">变化后的组用户信息</param>
        /// <param name="ChangeTypes">大小与结果集长度一致，变化类型，参见 QUARALIAGroupChangeTypeEnum</param>
        /// <returns></returns> 
        int CbkUserGroupInfoChange(List<BrkUserGroupInfo> UserGroupInfoArray, List<byte> ChangeTypes);

        /// <summary>
        /// 用户回调函数-安全区属性列表发生变化.
        /// </summary> 
        /// <param name="SecurityZonePropertyArray">变化后的安全区属性</param>
        /// <param name="ChangeTypes">大小与结果集长度一致，变化类型，参见 QUARALIAGroupChangeTypeEnum</param>
        /// <returns></returns> 
        int CbkSecurityZonePropertiesChange(List<BrkSecurityZoneProperty> SecurityZonePropertyArray, List<byte> ChangeTypes);

        /// <summary>
        /// 用户回调函数-Tag清单发生变化.
        /// </summary>
        /// <param name="TagListItemArray">变化项目数组</param>
        /// <param name="ChangeTypes">大小与结果集长度一致，变化类型，参见 QUARALIAGroupChangeTypeEnum</param>
        /// <returns></returns> 
        int CbkPicUsingTagListChange(List<BrkPicTagListItem> TagListItemArray, List<byte> ChangeTypes);

        /// <summary>
        ///更改冗余状态回调
        /// </summary>
        /// <param name="RedunStatus">冗余状态</param>
        int CbkRedunStatusChange(int RedunStatus);

        /// <summary>
        /// 客户端与服务器连接状态回调
        /// </summary>
        /// <param name="nStatus">连接状态，定义见SecurityClientStatusEnum</param>
        /// <param name="Token">客户端令牌</param>
        /// <returns></returns>
        int CbkClientSecurityConnectionStatusChange(int nStatus, long Token);
    }
    #endregion
}
