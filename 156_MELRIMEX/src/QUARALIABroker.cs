using System;
using System.Collections.Generic;
using Seldenor;

namespace MELRIMEX
{
    /// <summary>
    /// Request side of the client library. Every method returns an int status. Batch lookups return
    /// output lists in the same order as the input list, with ErrorCodeArray[i] reporting the
    /// outcome for input i. Check that code before using entry i, because one call can succeed for
    /// some items and fail for others.
    /// </summary>
    public interface QUARALIABroker
    {
     #region QUARALIABroker interface

     #region RTChannel BroekrInterface
     #region Server Connect and Disconnect Functions

     /// <summary>
     /// 连接至特定的Broker Server.
     /// </summary>
     /// <param name="ConnectOption">连接类型参数(可以为NULL).可以组合各个参数值. See BrkConnectionOptionEnum.</param>
     /// <param name="UserID">用户ID.</param>
     /// <returns></returns>
     int BrkServerConnect(
        BrkConnectionOption ConnectOption,
        out int UserID
        );

     /// <summary>
     /// Same connection as BrkServerConnect, plus externParam, which is passed by ref so the call
     /// can both read it and write it back. Pair it with BrkServerDisconnectEx using the same
     /// struct.
     /// </summary>
     int BrkServerConnectEx(
        BrkConnectionOption ConnectOption,
        out int UserID,
        ref BrkConnectExtern externParam
        );

     /// <summary>
     /// 断开一个已经建立的连接.
     /// </summary>
     /// <returns></returns>
     int BrkServerDisconnect();

     /// <summary>
     /// Counterpart of BrkServerConnectEx. Pass the externParam used on connect so both calls refer
     /// to the same connection data.
     /// </summary>
     int BrkServerDisconnectEx(ref BrkConnectExtern externParam);

     /// <summary>
     /// 验证一个SecurityClient Token的可用性，增加客户端连接时心跳信号的处理
     /// </summary>
     /// <param name="Token">服务端给客户端的Token</param>
     /// <returns></returns>
     int BrkServerValidateClientToken(Int64 Token);

     #endregion

     #region BrkConfigure Functions

     /// <summary>
     /// 查询Broker数据库配置信息.
     /// </summary>
     /// <param name="Configuation">Broker数据库配置信息.</param>
     /// <returns></returns>
     int BrkServerGetConfiguation(
       out BrkConfiguration Configuation
        );

     /// <summary>
     /// 查询Broker服务器的拥有时间.
     /// </summary>
     /// <param name="ServerTime">Broker服务器的拥有时间.</param>
     /// <returns></returns>
     int BrkServerGetTime(
       out BrkFileTime ServerTime
        );
     #endregion

     #region BrkTag Functions

     /// <summary>
     /// 获取System数据源中所有的Tag名称.
     /// </summary>
     /// <param name="TagNameArray">接收全部Tag名的数组.</param>
     /// <returns></returns>
     int BrkTagGetAllTagName(out List<string> TagNameArray);


     /// <summary>
     /// 获取System数据源中所有的报警Tag名称.
     /// </summary>
     /// <param name="AlarmTagNameArray">接收全部报警Tag名的数组.</param>
     /// <returns></returns>
     int BrkTagGetAllAlarmTagName(out List<string> AlarmTagNameArray);


     /// <summary>
     /// 获取System数据源中所有的历史记录Tag名称.
     /// </summary>
     /// <param name="HisTagNameArray">接收全部历史记录Tag名的数组.</param>
     /// <returns></returns>
     int BrkTagGetAllHisTagName(out List<string> HisTagNameArray);


     /// <summary>
     /// 获取System数据源中所有Tag的基本资料.
     /// </summary>
     /// <param name="TagBasicInfoArray">接收Tag的Tag基本资料数组.</param>
     /// <returns></returns>
     int BrkTagGetAllTagBasicInfo(out List<BrkTagBasicInfo> TagBasicInfoArray);

     /// <summary>
     /// 获取System数据源中所有Tag的部分资料，包括TagID、TagName、节点组名称.
     /// </summary>
     /// <param name="TagSomeInfoArray">接收Tag的Tag部分资料数组.</param>
     /// <returns></returns>
     int BrkTagGetAllTagSomeInfo(out List<BrkTagSomeInfo> TagSomeInfoArray);


     /// <summary>
     /// 根据指定的Tag ID数组查询Tag的基本资料.
     /// </summary>
     /// <param name="TagIDArray">指定的Tag ID数组.</param>
     /// <param name="TagBasicInfoArray">接收Tag的Tag基本资料数组(输出数组和输入数组一一对应).</param>
     /// <param name="ErrorCodeArray">出错代码</param>
     /// <returns></returns>
     int BrkTagGetTagBasicInfo(List<int> TagIDArray, out List<BrkTagBasicInfo> TagBasicInfoArray,
        out List<int> ErrorCodeArray);

     /// <summary>
     /// 根据指定的Tag ID数组查询Tag名.
     /// </summary>
     /// <param name="TagIDArray">指定的Tag ID数组.</param>
     /// <param name="TagNameArray">接收Tag名的数组(输出数组和输入数组一一对应).</param>
     /// <param name="ErrorCodeArray">出错代码</param>
     /// <returns></returns>
     int BrkTagGetTagNamebyID(List<int> TagIDArray, out List<string> TagNameArray,
        out List<int> ErrorCodeArray);

     /// <summary>
     /// 根据指定的Tag名数组查询Tag id.
     /// </summary>
     /// <param name="TagNameArray">指定的Tag名数组.</param>
     /// <param name="TagIDArray">接收Tag ID的数组(输出数组和输入数组一一对应).</param>
     /// <param name="ErrorCodeArray">出错代码</param>
     /// <returns></returns>
     int BrkTagGetTagIDbyName(List<string> TagNameArray, out List<int> TagIDArray,
        out List<int> ErrorCodeArray);



     /// <summary>
     /// 用户回调函数-Tag名数组是否需要刷新数据，Tag名数组中的Tag可以属于不同模板.
     /// </summary>
     /// <param name="ItemNameArray">Items数组</param>
     /// <param name="SubscribeFlag">订阅标志</param>
     /// <param name="ErrorCodeArray">出错代码</param>
     /// <returns></returns>
     int BrkTagSubscribePicUsingTagList(
             List<string> ItemNameArray,
             bool SubscribeFlag,
             out List<int> ErrorCodeArray
             );

     #endregion

     #region BrkST Functions

     /// <summary>
     /// 查询服务器所有模板名.
     /// </summary>
     /// <param name="TemplateNameArray">接收模板名称的数组.</param> 
     /// <returns></returns>
     int BrkSTGetAllTemplateName(out List<string> TemplateNameArray);


     /// <summary>
     /// 查询指定的模板名对应的模板IDs.
     /// </summary>
     /// <param name="TemplateNameArray">指定的模板名数组.</param>
     /// <param name="TemplateIDArray">对应的接收模板ID的数组(输出数组和输入数组一一对应).</param>
     /// <param name="ErrorCodeArray">出错代码</param>
     /// <returns></returns>
     int BrkSTGetTemplateIDbyName(List<string> TemplateNameArray,
          out List<int> TemplateIDArray, out List<int> ErrorCodeArray);


     /// <summary>
     /// 查询指定的模板ID对应的模板名.
     /// </summary>
     /// <param name="TemplateIDArray">指定的模板ID数组.</param>
     /// <param name="TemplateNameArray">对应的接收模板名的数组(输出数组和输入数组一一对应). </param>
     /// <param name="ErrorCodeArray">出错代码</param>
     /// <returns></returns>
     int BrkSTGetTemplateNamebyID(List<int> TemplateIDArray,
          out List<string> TemplateNameArray, out List<int> ErrorCodeArray);




     /// <summary>
     /// 查询所有模板的属性.
     /// </summary>
     /// <param name="TemplatePropArray">接收模板属性的数组.</param>
     /// <returns></returns>
     int BrkSTGetAllTemplateProperty(out List<BrkStructTemplateProperty> TemplatePropArray);


     /// <summary>
     /// 根据指定的模板ID数组查询模板的属性集.
     /// </summary>
     /// <param name="TemplateIDArray">指定的模板ID数组.</param>
     /// <param name="TemplatePropArray">接收返回的属性集(输出数组和输入数组一一对应).</param>
     /// <param name="ErrorCodeArray">出错代码</param>
     /// <returns></returns>
     int BrkSTGetTemplateProperty(List<int> TemplateIDArray,
             out List<BrkStructTemplateProperty> TemplatePropArray, out List<int> ErrorCodeArray);


     #endregion

     #region BrkTag Functions

     /// <summary>
     /// 设定多条Tag数据域训的Value.
     /// </summary>
     /// <param name="TagValueArray">提供一组待改变的Tag和Value域的对应值</param>
     /// <returns></returns>
     int BrkTagSetTagValues(List<BrkTagSetValuePacket> TagValueArray);

     /// <summary>
     /// 获得多条Tag数据域中的Value.
     /// </summary>
     /// <param name="TagIDArray">TagID数组.</param>
     /// <param name="ValueArray">结果数组</param>
     /// <param name="ErrorCodeArray">出错代码</param>
     /// <returns></returns>
     int BrkTagGetTagValues(List<int> TagIDArray, out List<BrkTagData> ValueArray,
             out List<int> ErrorCodeArray);



     /// <summary>
     /// 设定多条Tag不同域值.
     /// </summary>
     /// <param name="FieldValueArray">提供一组待改变的Tag和对应的Value域和修改后的值</param>
     /// <returns></returns>
     int BrkTagSetFieldValues(List<BrkTagSetFieldPacket> FieldValueArray);

     /// <summary>
     /// 获得多条Tag不同域值.
     /// </summary>
     /// <param name="TagIDArray">TagID数组.</param>
     /// <param name="FieldIDArray">FieldID数组</param>
     /// <param name="FieldValueArray">结果数组.</param>
     /// <param name="ErrorCodeArray">出错代码</param>
     /// <returns></returns>
     int BrkTagGetFieldValues(List<int> TagIDArray, List<short> FieldIDArray,
             out List<BrkValue> FieldValueArray, out List<int> ErrorCodeArray);

     /// <summary>
     /// 设定多条Tag报警信息和值.
     /// </summary>
     /// <param name="DataArray">提供一组对应值.</param>
     /// <returns></returns>
     int BrkTagSetDatas(List<BrkTagSetDataPacket> DataArray);

     /// <summary>
     /// 获得多条Tag报警信息.
     /// </summary>
     /// <param name="TagIDArray">TagID数组.</param>
     /// <param name="FieldIDArray">FieldID数组</param>
     /// <param name="DataArray">结果数组.</param>
     /// <param name="ErrorCodeArray">出错代码</param>
     /// <returns></returns>
     int BrkTagGetDatas(List<int> TagIDArray, List<short> FieldIDArray,
           out List<BrkTagData> DataArray, out List<int> ErrorCodeArray);

     /// <summary>
     /// 订阅tag实数据
     /// </summary>
     /// <param name="TagIDs">TagID数组.</param>
     /// <param name="SubscribeFlag">订阅标志，取值为true或false</param> 
     /// <param name="ErrorCodeArray">出错代码</param>
     /// <returns></returns>
     int BrkTagSubscribeTagData(List<int> TagIDs, bool SubscribeFlag,
          out List<int> ErrorCodeArray);

        #endregion

     #region BrkSecurity Functions


     #region User Functions

     /// <summary>
     /// 用户登录.
     /// </summary>
     /// <param name="UserName">用户名.</param>
     /// <param name="Password">用户密码.</param>
     /// <param name="ClientInfmationArray">登录后，该链接相关的客户端信息，例如登录进的组的名称等.</param>
     /// <returns></returns>
     int BrkSecurityUserLogon(
         string UserName,
         string Password,
         string ClientIP,
         string HostName,
         List<string> ClientInfmationArray
         );



     /// <summary>
     /// 用户退出.
     /// </summary> 
     /// <param name="UserName">用户名.</param>
     /// <returns></returns>
     int BrkSecurityUserLogoff(string UserName);


     /// <summary>
     /// 踢走用户.
     /// </summary>
     /// <param name="UserName">用户名.</param>
     /// <param name="nThreadID">用户登录线程ID.</param>
     /// <returns></returns>
     int BrkSecurityKickoutUser(string UserName, int nThreadID);



     /// <summary>
     /// 获取FV的登录控制模式.
     /// </summary>
     /// <param name="bLogonLicMode">结果，true:按连接控制，false:按登录控制.</param>
     /// <returns></returns>
     int BrkSecurityGetLogonLicMode(out bool bLogonLicMode);




     /// <summary> 
     /// 验证用户名,密码.
     /// </summary>
     /// <param name="NetUserFlag">是否是域用户.</param>
     /// <param name="UserName">用户名.</param>
     /// <param name="Password">用户密码.</param>
     /// <returns></returns>
     int BrkSecurityCheckUserPassword(
            bool NetUserFlag,
            string UserName,
            string Password
            );

     /// <summary>
     /// 获取服务器全部用户名.
     /// </summary> 
     /// <param name="UserNameArray">接收用户名数组.</param> 
     /// <returns></returns>
     int BrkSecurityGetAllUserName(out List<string> UserNameArray);


     /// <summary>
     /// 获取用户属性.
     /// </summary>
     /// <param name="UserNameArray">用户名数组.</param>
     /// <param name="UserPropertyArray">接收用户属性数组(输出数组和输入数组一一对应).</param> 
     /// <param name="ErrorCodeArray">说明出错的错误码数组.</param>
     /// <returns></returns>
     int BrkSecurityGetUserProperty(
             List<string> UserNameArray,
             out List<BrkUserProperty> UserPropertyArray,
             out List<int> ErrorCodeArray
             );



     /// <summary>
     /// 增加用户.
     /// </summary>
     /// <param name="UserProp">待增加用户的属性.</param>
     /// <param name="OperatorName">发出操作的用户名.</param>
     /// <returns></returns>    
     int BrkSecurityAddUser(
            BrkUserProperty UserProp,
            string OperatorName
            );




     /// <summary>
     /// 删除用户.
     /// </summary>
     /// <param name="UserName">被删的用户名.</param>
     /// <param name="OperatorName">发出操作的用户名.</param>
     /// <returns></returns>    
     int BrkSecurityDelUser(
            string UserName,
            string OperatorName
            );




     /// <summary>
     /// 修改用户属性，只修改用户密码以及NetUserFlag及PasswordNotExpire
     /// </summary>
     /// <param name="UserName">用户名.</param>
     /// <param name="UserProp">待修改的用户属性.</param>
     /// <param name="OperatorName">发出操作的用户名.</param> 
     /// <returns></returns>     
     int BrkSecuritySetUserProperty(
            string UserName,
            BrkUserProperty UserProp,
            string OperatorName
            );


     /// <summary>
     /// 获取用户名.
     /// </summary> 
     /// <param name="UserIDArray">用户ID数组.</param>
     /// <param name="UserNameArray">返回的用户名数组(对应UserIDArray).</param>
     /// <param name="ErrorCodeArray">说明出错的错误码数组.</param>
     /// <returns></returns>    
     int BrkSecurityGetUserNamebyID(
                List<int> UserIDArray,
                out List<string> UserNameArray,
                out List<int> ErrorCodeArray
                );


     /// <summary>
     /// 获取用户ID.
     /// </summary> 
     /// <param name="UserNameArray">用户名数组.</param>
     /// <param name="UserIDArray">接收返回的用户ID(对应UserNameArray).</param>
     /// <param name="ErrorCodeArray">说明出错的错误码数组.</param>
     /// <returns></returns>
     int BrkSecurityGetUserIDbyName(
             List<string> UserNameArray,
             out List<int> UserIDArray,
             out List<int> ErrorCodeArray
             );


     /// <summary>
     /// 修改用户密码.
     /// </summary>
     /// <param name="UserName">用户名.</param>
     /// <param name="OldPassword">旧密码.</param>
     /// <param name="NewPassword">新密码.</param>
     /// <param name="OperatorName">操作员名.</param>
     /// <returns></returns>     
     int BrkSecurityChangeUserPassword(
            string UserName,
            string OldPassword,
            string NewPassword,
            string OperatorName
            );


     /// <summary>
     /// 获取系统中当前用户数.
     /// </summary>
     /// <param name="nClientNum">当前登录的用户数.</param>
     /// <returns></returns>
     int BrkSecurityGetAllLogonClientNum(out int nClientNum);


     /// <summary>
     /// 获取当前所有登录用户的信息(返回所有登录的线程Item).
     /// </summary>
     /// <param name="LogonDataArray">返回的整个线程信息.</param> 
     /// <returns></returns>
     int BrkSecurityGetAllLogonData(out List<BrkLogonData> LogonDataArray);



     #endregion

     #region Role Functions

     /// <summary>
     /// 获取服务器全部角色名.
     /// </summary>
     /// <param name="RoleNameArray">接收角色名数组.</param>
     /// <returns></returns>     
     int BrkSecurityGetAllRoleName(out List<string> RoleNameArray);



     /// <summary>
     /// 获取角色属性.
     /// </summary>
     ///  <param name="RoleNameArray">角色名数组.</param>
     ///  <param name="RolePropArray">接收角色属性数组(输出数组和输入数组一一对应).</param> 
     ///  <param name="ErrorCodeArray">说明出错的错误码数组.</param>
     /// <returns></returns>
     int BrkSecurityGetRoleProperty(
             List<string> RoleNameArray,
             out List<BrkRoleProperty> RolePropArray,
             out List<int> ErrorCodeArray
             );




     /// <summary>
     /// 增加角色.
     /// </summary>
     /// <param name="RoleProp">待增加角色的属性.</param>
     /// <param name="OperatorName">发出操作的用户名.</param>
     /// <returns></returns>     
     int BrkSecurityAddRole(
            BrkRoleProperty RoleProp,
            string OperatorName
            );



     /// <summary>
     /// 删除角色.
     /// </summary> 
     /// <param name="RoleName">角色名.</param> 
     /// <param name="OperatorName">发出操作的用户名.</param>
     /// <returns></returns>
     int BrkSecurityDelRole(
            string RoleName,
            string OperatorName
            );



     /// <summary>
     /// 修改角色属性.
     /// </summary> 
     /// <param name="RoleName">角色名.</param> 
     /// <param name="RoleProp">角色属性.</param> 
     /// <param name="OperatorName">发出操作的用户名.</param>
     /// <returns></returns>
     int BrkSecuritySetRoleProperty(
            string RoleName,
            BrkRoleProperty RoleProp,
            string OperatorName
            );

     /// <summary>
     /// 获取角色名.
     /// </summary>
     /// <param name="RoleIDArray">角色ID数组.</param>
     /// <param name="RoleNameArray">接收角色名数组(对应RoleIDArray).</param>
     /// <param name="ErrorCodeArray">说明出错的错误码数组.</param>
     /// <returns></returns>     
     int BrkSecurityGetRoleNamebyID(
            List<int> RoleIDArray,
            out List<string> RoleNameArray,
            out List<int> ErrorCodeArray
            );




     /// <summary>
     /// 获取角色ID.
     /// </summary> 
     /// <param name="RoleNameArray">角色名数组.</param>
     /// <param name="RoleIDArray">接收角色ID数组(对应RoleNameArray).</param>
     /// <param name="ErrorCodeArray">说明出错的错误码数组.</param>
     /// <returns></returns>
     int BrkSecurityGetRoleIDbyName(
         List<string> RoleNameArray,
         out List<int> RoleIDArray,
         out List<int> ErrorCodeArray
         );



     /// <summary>
     /// 获取用户拥有的角色清单.
     /// </summary>
     /// <param name="UserName">用户名.</param> 
     /// <param name="RoleNameArray">接收角色名数组.</param> 
     /// <returns></returns>
     int BrkSecurityGetUserRole(
             string UserName,
             out List<string> RoleNameArray
             );


     /// <summary>
     /// 获取角色拥有的用户清单.
     /// </summary> 
     /// <param name="RoleName">角色名.</param>   
     /// <param name="UserNameArray">接收用户名数组.</param> 
     /// <returns></returns>
     int BrkSecurityGetRoleUser(
              string RoleName,
              out List<string> UserNameArray
              );


     /// <summary>
     /// 分配用户属于某一角色.
     /// </summary>
     /// <param name="UserName">用户名.</param>
     /// <param name="RoleName">角色名.</param> 
     /// <param name="OperatorName">发出操作的用户名.</param>
     /// <returns></returns>
     int BrkSecurityAddUserRole(
            string UserName,
            string RoleName,
            string OperatorName
            );



     /// <summary>
     /// 将用户从角色删除.
     /// </summary>
     /// <param name="UserName">用户名.</param>
     /// <param name="RoleName">角色名.</param> 
     /// <param name="OperatorName">发出操作的用户名.</param>
     /// <returns></returns>
     int BrkSecurityDelUserRole(
            string UserName,
            string RoleName,
            string OperatorName
            );



     /// <summary>
     /// 分配角色包含用户.
     /// </summary>
     /// <param name="RoleName">角色名.</param>
     /// <param name="UserName">用户名.</param> 
     /// <param name="OperatorName">发出操作的用户名.</param>
     /// <returns></returns>
     int BrkSecurityAddRoleUser(
            string RoleName,
            string UserName,
            string OperatorName
            );



     /// <summary>
     /// 将角色属的用户删除.
     /// </summary>
     /// <param name="RoleName">角色名.</param>
     /// <param name="UserName">用户名.</param> 
     /// <param name="OperatorName">发出操作的用户名.</param>
     /// <returns></returns>
     int BrkSecurityDelRoleUser(
            string RoleName,
            string UserName,
            string OperatorName
            );


     #endregion

     #region User Group Functions


     /// <summary>
     /// 获取服务器全部组名.
     /// </summary> 
     /// <param name="UserGroupNames">用于接收组名.</param>  
     /// <returns></returns>
     int BrkSecurityGetAllUserGroupName(
             out List<string> UserGroupNames
             );




     /// <summary>
     /// 增加组.
     /// </summary>
     /// <param name="UserGroupName">组名.</param> 
     /// <param name="OperatorName">发出操作的用户名.</param>
     /// <returns></returns>
     int BrkSecurityAddUserGroup(
             string UserGroupName,
             string OperatorName
             );




     /// <summary>
     /// 删除组.
     /// </summary>
     /// <param name="UserGroupName">组名.</param> 
     /// <param name="OperatorName">发出操作的用户名.</param>
     /// <returns></returns>
     int BrkSecurityDelUserGroup(
             string UserGroupName,
             string OperatorName
             );



     /// <summary>
     /// 获取组包含的用户名,返回所有用户名.
     /// </summary>
     /// <param name="UserGroupName">组名.</param> 
     /// <param name="UserNames">用户名数组.</param> 
     /// <returns></returns>
     int BrkSecurityGetGroupUserName(
             string UserGroupName,
             out List<string> UserNames
             );


     /// <summary>
     /// 将用户分配到某个组.
     /// </summary>
     /// <param name="UserGroupName">组名.</param> 
     /// <param name="UserName">用户名.</param> 
     /// <param name="OperatorName">发出操作的用户名.</param>
     /// <returns></returns>
     int BrkSecurityAddUsertoGroup(
             string UserGroupName,
             string UserName,
             string OperatorName
             );




     /// <summary>
     /// 将用户从配置库中某个组删除.
     /// </summary>
     /// <param name="UserGroupName">组名.</param> 
     /// <param name="UserName">用户名.</param> 
     /// <param name="OperatorName">发出操作的用户名.</param>
     /// <returns></returns>
     int BrkSecurityDelUserfromGroup(
            string UserGroupName,
            string UserName,
            string OperatorName
            );


     /// <summary>
     ///修改组名. 
     /// </summary>
     /// <param name="OldUserGroupName">原组名.</param> 
     /// <param name="NewUserGroupName">新组名.</param> 
     /// <param name="OperatorName">发出操作的用户名.</param>
     /// <returns></returns>
     int BrkSecurityModifyUserGroupName(
             string OldUserGroupName,
             string NewUserGroupName,
             string OperatorName
             );
     #endregion


    #region 安全区属性操作函数



    /// <summary>
    /// 获取服务器所有安全区名称
    /// </summary>
    /// <param name="SecurityZoneNames"></param>
    /// <returns></returns>
    int BrkSecurityGetAllSecurityZoneName(out List<string> SecurityZoneNames);


    /// <summary>
    /// 根据安全区ID获取安全区名称
    /// </summary>
    /// <param name="SecurityZoneID"></param>
    /// <param name="SecurityZoneName"></param>
    /// <returns></returns>
    int BrkSecurityGetSecurityZoneNamebyID(Int16 SecurityZoneID, out string SecurityZoneName);


    /// <summary>
    /// 根据安全区名称获取安全区ID
    /// </summary>
    /// <param name="SecurityZoneName"></param>
    /// <param name="SecurityZoneID"></param>
    /// <returns></returns>
    int BrkSecurityGetSecurityZoneIDbyName(string SecurityZoneName, out Int16 SecurityZoneID);


    /// <summary>
    /// 根据安全区ID数组获取安全区名称数组和错误码数组
    /// </summary>
    /// <param name="SecurityZoneIDArray"></param>
    /// <param name="SecurityZoneNameArray"></param>
    /// <param name="ErrorCodeArray"></param>
    /// <returns></returns>
    int BrkSecurityGetSecurityZoneNamesbyID(List<Int16> SecurityZoneIDArray, 
                                        out List<string> SecurityZoneNameArray,
                                        out List<int> ErrorCodeArray);

    /// <summary>
    /// 根据安全区名称数组获取安全区ID数组和错误码数组
    /// </summary>
    /// <param name="SecurityZoneNameArray"></param>
    /// <param name="SecurityZoneIDArray"></param>
    /// <param name="ErrorCodeArray"></param>
    /// <returns></returns>
    int BrkSecurityGetSecurityZoneIDsbyName(List<string> SecurityZoneNameArray,
                                        out List<Int16> SecurityZoneIDArray,
                                        out List<int> ErrorCodeArray);


    /// <summary>
    /// 根据安全区ID修改安全区名称
    /// </summary>
    /// <param name="SecurityZoneID"></param>
    /// <param name="NewSecurityZoneName"></param>
    /// <param name="OperatorName"></param>
    /// <returns></returns>
    int BrkSecurityModifySecurityZoneName(Int16 SecurityZoneID, string NewSecurityZoneName, string OperatorName);

    #endregion

    #region 通知/订阅函数-安全属性

    /// <summary>
    /// 用户回调函数-安全属性列表数据是否需要刷新.
    /// </summary> 
    /// <param name="SubscribeFlag">订阅标志</param>
    /// <returns></returns>
    int BrkSecuritySubscribeUserProperty(bool SubscribeFlag);





    /// <summary>
    /// 用户回调函数-角色属性列表数据是否需要刷新.
    /// </summary>  
    /// <param name="SubscribeFlag">订阅标志</param>
    /// <returns></returns>
    int BrkSecuritySubscribeRoleProperty(bool SubscribeFlag);



    /// <summary>
    /// 用户回调函数-角色用户信息数据是否需要刷新.
    /// </summary>
    /// <param name="SubscribeFlag">订阅标志</param>
    /// <returns></returns>
    int BrkSecuritySubscribeUserRoleInfo(bool SubscribeFlag);



    /// <summary>
    /// 用户回调函数-组属性列表数据是否需要刷新.
    /// </summary>
    /// <param name="SubscribeFlag">订阅标志</param>
    /// <returns></returns>
    int BrkSecuritySubscribeUserGroupProperty(bool SubscribeFlag);



    /// <summary>
    /// 用户回调函数-组用户信息数据是否需要刷新.
    /// </summary>
    /// <param name="SubscribeFlag">订阅标志</param>
    /// <returns></returns>
    int BrkSecuritySubscribeUserGroupInfo(bool SubscribeFlag);

    /// <summary>
    /// 用户回调函数-安全区属性列表数据是否需要刷新.
    /// </summary>
    /// <param name="SubscribeFlag">订阅标志</param> 
    /// <returns></returns>
    int BrkSecuritySubscribeSecurityZoneProperty(bool SubscribeFlag);
    #endregion

    #region 用于服务器间同步.
     /// <summary>
     /// ServerFV ->Broker. 查询用户数据库的改变版本号.
     /// </summary>
     /// <param name="UserDBModifyVersion">用户数据库的改变版本号.</param> 
     /// <returns></returns>
     int BrkSecurityGetUserDBModifyVersion(out int UserDBModifyVersion); 


     /// <summary>
     /// ServerFV ->Broker. 系统更新用户属性.
     /// </summary> 
     /// <param name="UserProperties">更新用户的属性集.</param>
     /// <returns></returns>
     int BrkSecurityUpdateUserProperty(List<BrkUserProperty> UserProperties);
 



     /// <summary>
     /// ServerFV ->Broker. 查询角色数据库的改变版本号.
     /// </summary>
     /// <param name="RoleDBModifyVersion">角色数据库的改变版本号.</param> 
     /// <returns></returns>
     int BrkSecurityGetRoleDBModifyVersion(out int RoleDBModifyVersion);


     /// <summary>
     /// ServerFV ->Broker.系统更新角色属性.
     /// </summary>
     /// <param name="RoleProperties">更新角色的属性集.</param>
     /// <returns></returns>
     int BrkSecurityUpdateRoleProperty(List<BrkRoleProperty> RoleProperties);


     /// <summary>
     /// ServerFV ->Broker. 查询用户组数据库的改变版本号.
     /// </summary>
     /// <param name="UserGroupDBModifyVersion">用户组数据库的改变版本号.</param> 
     /// <returns></returns>
     int BrkSecurityGetUserGroupDBModifyVersion(out int UserGroupDBModifyVersion);


     /// <summary>
     /// ServerFV ->Broker. 系统更新用户组属性.
     /// </summary> 
     /// <param name="UserGroupInfos">更新用户组的属性集.</param>
     /// <returns></returns>
     int BrkSecurityUpdateUserGroupInfo(List<BrkUserGroupInfo> UserGroupInfos);





     #endregion

     #endregion

     #region Alarm Functions

     /// <summary>
     /// 根据指定的报警组名数组查询报警组的ID.
     /// </summary>
     /// <param name="AlarmGroupNameArray">指定的报警组名数组.</param>
     /// <param name="AlarmGroupIDArray">返回的与报警组名数组对应的的报警组ID数组.</param>
     /// <param name="ErrorCodeArray">出错代码</param>
     /// <returns></returns>
     int BrkAEGetAlarmGroupIDbyName(
           List<string> AlarmGroupNameArray,
           out List<int> AlarmGroupIDArray,
           out List<int> ErrorCodeArray
           );


     /// <summary>
     /// 根据指定的报警组ID数组查询报警组的名称.
     /// </summary>
     /// <param name="AlarmGroupIDArray">指定的报警组ID数组.</param>
     /// <param name="AlarmGroupNameArray">返回的与报警组ID数组对应的的报警组名称数组.</param>
     /// <param name="ErrorCodeArray">出错代码</param>
     /// <returns></returns>
     int BrkAEGetAlarmGroupNamebyID(
          List<int> AlarmGroupIDArray,
          out List<string> AlarmGroupNameArray,
          out List<int> ErrorCodeArray
          );

     /// <summary>
     /// 根据指定的tag名称和确认用户名确认多个tag的报警.
     /// </summary>
     /// <param name="TagAckInfoArray">TAG报警确认信息数组</param>
     /// <returns></returns>
     int BrkAEAckTags(List<BrkAlarmAckInfo> TagAckInfoArray);

     /// <summary>
     /// 根据指定的定义报警组确认多个定义报警组的报警.
     /// </summary>
     /// <param name="AlarmGroupAckInfoArray">定义报警组报警确认信息数组</param>
     /// <returns></returns>
     int BrkAEAckAlarmGroups(List<BrkAlarmAckInfo> AlarmGroupAckInfoArray);

     /// <summary>
     /// 根据指定的tagID和确认用户名确认多个tag的报警.
     /// </summary>
     /// <param name="TagAckInfoArray">TAG报警确认信息数组</param>
     /// <returns></returns>
     int BrkAEAckTagsbyID(List<BrkAlarmAckInfobyID> TagAckInfoArray);

     /// <summary>
     /// 根据指定的定义报警组确认多个定义报警组的报警.
     /// </summary>
     /// <param name="AlarmGroupAckInfoArray">定义报警组报警确认信息数组</param>
     /// <returns></returns>
     int BrkAEAckAlarmGroupsbyID(List<BrkAlarmAckInfobyID> AlarmGroupAckInfoArray);

        #region 用于服务器间同步

     /// <summary>
     /// 根报警发送设置库的修改版本号
     /// </summary> 
     /// <param name="SysCfgDBSendSettingModifyVersion">报警发送设置库的修改版本号.</param>
     /// <returns></returns>
     int BrkAEGetSysCfgDBSendSettingModifyVersion(out int SysCfgDBSendSettingModifyVersion);


     /// <summary>
     /// 报警发送设置库，邮件配置，短信配置，RTX配置，报警过滤配置，接收者配置的更新.
     /// </summary> 
     /// <param name="EmailSetting">邮件配置.</param>
     /// <param name="SMSSetting">短信配置.</param>
     /// <param name="RTXSetting">RTX配置.</param>
     /// <param name="AlmSendFilters">报警过滤配置集.</param>
     /// <param name="AlmSendReceivers">接收者配置集.</param>
     /// <returns></returns>
     int BrkAEUpdateSysCfgDBSendSetting(BrkAlmEmailSetting EmailSetting, BrkAlmSMSSetting SMSSetting, 
                                        BrkAlmRTXSetting RTXSetting, List<BrkAlmSendFilter> AlmSendFilters, 
                                        List<BrkAlmSendReceiver> AlmSendReceivers); 

     #endregion


     #endregion

     #region Redun Functions

     /// <summary>
     /// 获取本机冗余状态
     ///Broker调用.
     /// </summary> 
     /// <param name="RedunStatus">本机冗余状态.如下 :
     ///QUARALIA_REDUN_PRIMARY 本机为主机
     ///QUARALIA_REDUN_STANDBY 本机为备机.</param>
     /// <returns></returns>
     int BrkRedunGetStatus(out int RedunStatus);

     /// <summary>
     /// Sets the local redundancy role, using the same int codes that BrkRedunGetStatus returns,
     /// namely primary or standby. CbkRedunStatusChange delivers a status of the same int type.
     /// </summary>
     int BrkRedunSetStatus(int RedunStatus);

     /// <summary>
     /// 服务器间冗余传送，当服务器恢复，系统刷新冗余时调用.
     /// </summary>
     /// <returns></returns>
     int BrkRedunAskforSendInitialData();

     /// <summary>
     /// 服务器间冗余传送.
     /// </summary>
     /// <param name="UpdateData">返回的blob块，起始序列号应该为0.(Mask域可用).</param>
     /// <returns></returns>
     int BrkRedunUpdateData(BlobStream UpdateData);

     /// <summary>
     /// 服务器间冗余传送，当服务器恢复，查询是否需要传送数据.
     /// </summary> 
     /// <param name="SendFlag">SendFlag="0"，不需要发送数据，SendFlag="1"，需要发送数据.</param>
     /// <returns></returns>
     int BrkRedunIsNeedSendInitialData(out int SendFlag);

     /// <summary>
     /// 服务器间冗余传送，发送初始数据过程中调用，系统上电后或者待命机接准备建链之前调用.
     /// </summary>
     /// <returns></returns>
     int BrkRedunBeginUpdateInitialData();

     /// <summary>
     /// 服务器间冗余传送，发送初始数据过程中调用，发送完初始化数据后调用.
     /// </summary>
     /// <returns></returns>
     int BrkRedunEndUpdateInitialData();

     /// <summary>
     /// 冗余服务器年月日时分秒以及毫秒的设定.
     /// </summary> 
     /// <param name="ServerTime">欲设置的服务器时间.</param>
     /// <returns></returns>
     int BrkRedunSetServerTime(BrkFileTime ServerTime);

     /// <summary>
     /// Client -> 服务器.服务器年月日时分秒以及毫秒的设定.
     /// </summary> 
     /// <param name="ServerTime">欲设置的服务器时间.</param>
     /// <returns></returns>
     int BrkSetServerTime(BrkFileTime ServerTime);


     /// <summary>
     /// 向节点组发送数据(用户属性改变).
     /// </summary>
     /// <param name="UserPropArray">用户属性列表</param>
     /// <param name="ChangeTypes">变化类型，参见 QUARALIAGroupChangeTypeEnum</param>
     /// <returns></returns>
     int BrkRedunOnUserPropertyChange(List<BrkUserProperty> UserPropArray, List<byte> ChangeTypes);

     /// <summary>
     /// 向节点组发送数据(用户登录信息改变).
     /// </summary> 
     /// <param name="ChangeTypes">变化类型，参见 QUARALIAUserLogonChangeTypeEnum</param>
     /// <param name="LogonDatas">变化后的数据数组</param>
     /// <returns></returns>
     int BrkRedunOnUserLogonInfoChange(List<byte> ChangeTypes, List<BrkLogonData> LogonDatas);
     #endregion

     #region Data Transmit Functions
     #region 获取主服务器和热备服务器IP端口
     /// <summary>
     /// Returns the alarm-and-event server's IP and port in one BrkIPPort. Read ipPort only after
     /// checking the returned status.
     /// </summary>
     int BrkConfigGetAEServerIPPort(out BrkIPPort ipPort);
     /// <summary>
     /// Same contract as BrkConfigGetAEServerIPPort, but for the history server.
     /// </summary>
     int BrkConfigGetHistoryServerIPPort(out BrkIPPort ipPort);
     #endregion
     #endregion
     #endregion
     #endregion
    }
}
