using System.Collections.Generic;
using CityServer.Lawer.CivCoorTrans.supportClasses;
using System.ServiceModel;
using System.ServiceModel.Web;
using SyraTix.Entity;
using CityServer.Lawer;

namespace CityServer.OMS
{
    /// <summary>
    /// RESTful服务契约接口定义
    /// </summary>
    [ServiceContract(Namespace = "http://www.gisplatform.example/civ")]
    public interface IREST
    {
        #region 01. RESTful认证模块 - Login控制器
        //1. 测试用接口
        //2. 验证文件

        #region 1.1. 测试用接口
        /// <summary>
        /// 测试用接口
        /// 校验_version参数返回调用客户端的版本
        /// </summary>
        /// <param name="_version">必填参数，指定客户端版本</param>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet(UriTemplate = "Login/LoginTest?_version={_version}")]
        System.ServiceModel.Channels.Message LoginTest(string _version);
        #endregion

        #region 1.2. 验证文件
        /// <summary>
        /// 验证文件
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet(UriTemplate = "Login/CheckFile")]
        System.ServiceModel.Channels.Message CheckFile();
        #endregion
        #endregion

        #region 02. OMS模块

        #region 2.1. 城市版本L控制器 - 线

        #region 2.1.1. 获取城市名称
        /// <summary>
        /// 获取城市名称
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message L_GetCityTemp();
        #endregion

        #region 2.1.2. 获取解决方案名称
        /// <summary>
        /// 获取解决方案名称
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message L_GetSolutionName();
        #endregion

        #region 2.1.3. 获取OMS版本信息
        /// <summary>
        /// 获取OMS版本信息
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message L_GetOMSConfig();
        #endregion

        #region 2.1.4. 获取OMS管理客户端程序更新标志
        /// <summary>
        /// 获取OMS管理客户端程序更新标志
        /// </summary>
        /// <param name="_version">必填参数，指定客户端版本</param>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message L_GetUpdateFlag(string _version);
        #endregion

        #region 2.1.5. 更新OMS管理客户端程序
        /// <summary>
        /// 更新OMS管理客户端程序
        /// </summary>
        /// <param name="sourceEdition">需升级的OMS的原版本号。例如1.5，不带V</param>
        /// <param name="targetEdition">需升级的OMS的目标版本号。例如1.6，不带V</param>
        /// <param name="omsName">需升级的OMS的名称</param>
        /// <param name="packFileFullName">上传的升级包完整路径</param>
        /// <param name="packFileName">上传的升级包文件名</param>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message L_UpdateOMS(string sourceEdition, string targetEdition, string omsName, string packFileFullName, string packFileName);
        #endregion

        #region 2.1.6. 客户端启动前删除日志文件
        /// <summary>
        /// 客户端启动前删除日志文件。先复制客户端程序到下载目录，客户端升级成功后，上一级程序删除log目录
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message L_DeleteUpdateOMSLog();
        #endregion

        #region 2.1.7. 验证用户
        /// <summary>
        /// 验证用户
        /// </summary>
        /// <param name="loginName">用户登录名（明文）</param>
        /// <param name="password">用户登录密码（加密）</param>
        /// <param name="keyID">全局变量KeyID的名称</param>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message L_GetCheckUser(string loginName, string password, string keyID);

        /// <summary>
        /// 验证用户
        /// </summary>
        /// <param name="requestStream">请求体流</param>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(UriTemplate = "L_GetCheckUser", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message L_GetCheckUserPost(System.IO.Stream requestStream);
        #endregion

        #region 2.1.8. 退出OMS客户端
        /// <summary>
        /// 退出OMS客户端
        /// </summary>
        /// <param name="loginName">用户登录账号</param>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message L_RemoveCookie(string loginName);
        #endregion

        #region 2.1.9. 缓存数据获取微服务访问地址
        /// <summary>
        /// 缓存数据获取微服务访问地址
        /// </summary>
        /// <param name="_version">必填参数，指定客户端版本</param>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message L_GetOMSNameService(string _version);
        #endregion

        #region 2.1.10. 刷新旧版地图服务缓存
        /// <summary>
        /// 刷新旧版地图服务缓存
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message L_CanRefreshOldMapServiceCache();
        #endregion
        #endregion

        #region 2.2. 部门U控制器 - 线

        #region 2.2.1. 获取部门树
        /// <summary>
        /// 获取部门树
        /// </summary>
        /// <param name="selectOU">需选中的部门ID，""认为没有需选中的部门</param>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message U_GetOUTree(string selectOU);
        #endregion

        #region 2.2.2. 获取部门列表
        /// <summary>
        /// 获取部门列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message U_GetOUList();
        #endregion

        #region 2.2.3. 添加部门
        /// <summary>
        /// 添加部门
        /// </summary>
        /// <param name="pid">上级部门ID</param>
        /// <param name="OUName">部门名称</param>
        /// <param name="description">描述</param>
        /// <param name="comment">备注</param>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message U_AddOU(string pid, string OUName, string description, string comment);
        #endregion

        #region 2.2.4. 获取部门详情
        /// <summary>
        /// 获取部门详情
        /// </summary>
        /// <param name="OUID">指定部门ID</param>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message U_GetOneOUInfo(string OUID);
        #endregion

        #region 2.2.5. 编辑部门
        /// <summary>
        /// 编辑部门
        /// </summary>
        /// <param name="OUID">指定部门ID</param>
        /// <param name="OUName">部门名称</param>
        /// <param name="description">描述</param>
        /// <param name="comment">备注</param>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message U_EditOneOUInfo(string OUID, string OUName, string description, string comment);
        #endregion

        #region 2.2.6. 删除部门
        /// <summary>
        /// 删除部门
        /// </summary>
        /// <param name="OUID">删除部门ID</param>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message U_DeleteOU(string OUID);
        #endregion
        #endregion

        #region 2.3. 用户U控制器 - 线

        #region 2.3.1. 获取部门下的用户列表
        /// <summary>
        /// 获取部门下的用户列表
        /// </summary>
        /// <param name="OUID">部门ID</param>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message U_GetOneOUUserList(string OUID);

        /// <summary>
        /// 获取部门下的用户列表
        /// </summary>
        /// <param name="OUID">部门ID</param>
        /// <param name="start">起始行数</param>
        /// <param name="limit">总长度限制</param>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message U_GetOneOUUserListNew(string OUID, string start, string limit);
        #endregion

        #region 2.3.2. 通过登录名查找用户
        /// <summary>
        /// 通过登录名查找用户
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message U_GetUserByKey(string key);
        #endregion

        #region 2.3.3. 获取当前系统的用户列表
        /// <summary>
        /// 获取当前系统的用户列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message U_GetUserList();
        #endregion

        #region 2.3.4. 添加用户（URL方式）
        /// <summary>
        /// 添加用户（URL方式）
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message U_AddUser(string OUID, string loginName, string password, string userName, string phone, string email, string ddid, string wxid, string mark, string userImage);

        /// <summary>
        /// 添加用户（Post方式）
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(UriTemplate = "U_AddUser", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message U_AddUserPost(System.IO.Stream requestStream);
        #endregion

        #region 2.3.5. 编辑用户（URL方式）
        /// <summary>
        /// 编辑用户（URL方式）
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message U_EditUser(string userID, string loginName, string userName, string phone, string email, string ddid, string wxid, string oldLoginName, string mark, string userImage);


        /// <summary>
        /// 编辑用户
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message U_EditUserSource(string userID, string loginName, string userName, string phone, string email, string ddid, string wxid);
        
        /// <summary>
        /// 编辑用户
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(UriTemplate = "U_EditUserSource", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message U_EditUserSourcePost(System.IO.Stream requestStream);
        #endregion

        #region 2.3.6. 修改密码
        /// <summary>
        /// 修改密码
        /// </summary>
        /// <param name="userID">必填，需修改密码的User表GUID</param>
        /// <param name="newPassword">必填，需修改的密码值，为MD5加密后的密文</param>
        /// <param name="loginName">必填，需修改密码的账号</param>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message U_UpdatePassword(string userID, string newPassword, string loginName);

        /// <summary>
        /// 修改密码
        /// </summary>
        /// <param name="userID">必填，需修改密码的User表GUID</param>
        /// <param name="newPassword">必填，需修改的密码值，为MD5加密后的密文</param>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message U_UpdatePwd(string userID, string newPassword);

        /// <summary>
        /// 修改密码
        /// </summary>
        /// <param name="requestStream">请求体流</param>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(UriTemplate = "U_UpdatePwd", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message U_UpdatePwdPost(System.IO.Stream requestStream);

        /// <summary>
        /// 修改密码
        /// </summary>
        /// <param name="loginName">必填，需修改密码的账号</param>
        /// <param name="newPassword">必填，需修改的密码值，为MD5加密后的密文</param>
        /// <param name="rollback">必填，任意字符，需回退时在本参数位置填写任意字符</param>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message U_UpdatePasswordQuick(string loginName, string newPassword, bool rollback);
        #endregion

        #region 2.3.7. 删除用户
        /// <summary>
        /// 删除用户
        /// </summary>
        /// <param name="userID">需删除的用户ID</param>
        /// <param name="ouID">用户所在部门ID</param>
        /// <param name="loginName">用户登录账号</param>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message U_DeleteUser(string userID, string ouID, string loginName);
        #endregion

        #region 2.3.8. 离线用户
        /// <summary>
        /// 离线用户
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message U_CancelUser(string userID);
        #endregion

        #region 2.3.9. 获取离线用户列表
        /// <summary>
        /// 获取离线用户列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message U_GetCancelUsers();
        #endregion

        #region 2.3.10. 恢复离线用户
        /// <summary>
        /// 恢复离线用户
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message U_RecoveryCancelUser(string userID);
        #endregion

        #region 2.3.11. 检查主控端
        /// <summary>
        /// 检查主控端
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CheckMainServer(string userID);
        #endregion

        #region 2.3.12. 加入机构
        /// <summary>
        ///  加入机构
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message U_JoinOrganization(string userID, string site, string mark);
        #endregion

        #region 2.3.13. 将用户移动到另一个组织机构
        /// <summary>
        /// 将用户移动到另一个组织机构
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message U_JumpToAnotherOU(string userID, string oldOUID, string newOUID);
        #endregion

        #region 2.3.14. 设置合作机构人员
        /// <summary>
        /// 获取用户标签中的角色
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message U_GetUserRelationList(string userID);

        /// <summary>
        /// 设置用户标签中的角色
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message U_SetUserRelationList(System.IO.Stream requestStream);
        #endregion

        #region 2.3.15. 用户批量管理
        #region 2.3.15.1. 获取部门下用户列表（含功能分配菜单数量）
        /// <summary>
        /// 获取部门下用户列表（含功能分配菜单数量）
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message U_GetUserListForBatchOper(string OUID);
        #endregion

        #region 2.3.15.2. 导出模版
        /// <summary>
        /// 导出模版
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.IO.Stream U_GetUserListTemplet();
        #endregion

        #region 2.3.15.3. 批量导入用户
        /// <summary>
        /// 批量导入用户
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message U_ImportUserList(System.IO.Stream requestStream);
        #endregion

        #region 2.3.15.4. 批量导出部门用户
        /// <summary>
        /// 批量导出部门用户
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.IO.Stream U_ExportUserList(string OUID, string OUName);
        #endregion
        #endregion

        #region 2.3.16. 导出用户登录日志
        /// <summary>
        /// Exports the user login log as a raw Stream rather than a Message, so the implementation
        /// writes the file bytes itself. The filter is the same set of fields as S_GetLoginLog, but
        /// start and limit arrive here as strings rather than ints. Because WebGet has no
        /// UriTemplate, every argument is bound by name from the query string of a GET to
        /// U_ExportLoginLog.
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.IO.Stream U_ExportLoginLog(string startDate, string startTime, string endDate, string endTime, string loginName, string userName, string systemType, string terminal, string IP, string start, string limit);
        #endregion

        #region 2.3.17. 用户拖拽排序
        /// <summary>
        ///  用户拖拽排序
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message U_DragOU(string OUID, string newParentOUID, string OUList);
        #endregion

        #region 2.3.18. 回收站 
        /// <summary>
        /// 回收站：获取已删除的用户列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message U_GetRecoveryUser();


        /// <summary>
        /// 回收站：获取已删除的用户列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message U_GetRecoveryUserNew(string start, string limit);

        /// <summary>
        /// 回收站：只隐藏，清除局部变量内容（不删除）
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message U_HideRecoveryUser(string ID);

        /// <summary>
        /// 回收站：恢复隐藏的用户
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message U_RecoveryUser(string ID, string OUID, string loginName, string site);
        #endregion

        #region 2.3.19. 设置用户标签中的角色
        #region 2.3.19.1. 获取用户标签中的角色
        /// <summary>
        /// 获取用户标签中的角色
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message U_GetMuchUserRelationList();
        #endregion

        #region 2.3.19.2. 设置用户标签中的角色
        /// <summary>
        /// 设置用户标签中的角色
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message U_SetMuchUserRelationList(System.IO.Stream requestStream);
        #endregion

        #region 2.3.19.3. 新增角色
        /// <summary>
        /// 新增角色
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message U_AddMuchUserRelationList(System.IO.Stream requestStream);
        #endregion

        #region 2.3.19.4. 删除用户标签中的角色
        /// <summary>
        /// 删除用户标签中的角色
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message U_DeleteMuchUserRelationList(System.IO.Stream requestStream);
        #endregion
        #endregion

        #region 2.3.20. 获取当前用户所属OMS版本
        /// <summary>
        /// 获取当前用户所属OMS版本
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message U_GetVersion();
        #endregion

        #region 2.3.21. 获取已锁定的用户列表
        /// <summary>
        /// 获取已锁定的用户列表
        /// </summary> 
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message U_GetLockUsers(string key);
        #endregion

        #region 2.3.22. 解除用户锁定
        /// <summary>
        /// 解除用户锁定
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message U_ClearLock(string userID);
        #endregion
        #endregion

        #region 2.4. 应用方案模式S控制器 - 线

        #region 2.4.1. 获取解决方案模块树
        /// <summary>
        /// 获取解决方案模块树
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_GetSolutionModuleTree();
        #endregion

        #region 2.4.2. 获取解决方案列表
        /// <summary>
        /// 获取解决方案列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_GetSolutionList();
        #endregion

        #region 2.4.3. 切换解决方案
        /// <summary>
        /// 切换解决方案
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_ChangeSolution(string solution);
        #endregion
        #endregion

        #region 2.5. 对象关系S控制器 - 线

        #region 2.5.1. SQLServer操作
        #region 2.5.1.1. 获取SQLServer连接列表
        ///<summary>
        ///获取SQLServer连接列表
        ///</summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_GetSQLServerConnString(string publicKey);
        #endregion

        #region 2.5.1.2. 添加SQLServer连接
        ///<summary>
        ///添加SQLServer连接
        ///</summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_AddSQLServerConnString(string name, string ip, string dbName, string userName, string password, string keyID);
        #endregion

        #region 2.5.1.3. 编辑SQLServer连接
        /// <summary>
        /// 编辑SQLServer连接
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_EditSQLServerConnString(string oldName, string name, string ip, string dbName, string userName, string password, string keyID);
        #endregion

        #region 2.5.1.4. 删除连接
        /// <summary>
        /// 删除连接
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_DeleteConnString(string name);
        #endregion

        #region 2.5.1.5. 测试SQLServer连接
        /// <summary>
        /// 测试SQLServer连接
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_GetSQLServerConnectionTest(string name);
        #endregion
        #endregion

        #region 2.5.2. Oracle操作
        #region 2.5.2.1. 获取Oracle连接列表
        /// <summary>
        /// 获取Oracle连接列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_GetOracleConnString();
        #endregion

        #region 2.5.2.2. 添加Oracle连接
        /// <summary>
        /// 添加Oracle连接
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_AddOracleConnString(string name, string dbName, string userName, string password, string keyID);
        #endregion

        #region 2.5.2.3. 编辑Oracle连接
        /// <summary>
        /// 编辑Oracle连接
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_EditOracleConnString(string oldName, string name, string dbName, string userName, string password, string keyID);
        #endregion

        #region 2.5.2.4. 测试Oracle连接
        /// <summary>
        /// 测试Oracle连接
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_GetOracleConnectionTest(string name);
        #endregion
        #endregion

        #region 2.5.3. MongoDB操作
        #region 2.5.3.1. 获取MongoDB连接列表
        /// <summary>
        /// 获取MongoDB连接列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_GetMongoDBConnString(string publicKey);
        #endregion

        #region 2.5.3.2. 添加MongoDB连接
        /// <summary>
        /// 添加MongoDB连接
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_AddMongoDBConnString(string name, string ip, string port, string dbName, string type, string userName, string password, string replicaSet, string keyID);
        #endregion

        #region 2.5.3.3. 编辑MongoDB连接
        /// <summary>
        /// 编辑MongoDB连接
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_EditMongoDBConnString(string oldName, string name, string ip, string port, string dbName, string type, string userName, string password, string replicaSet, string keyID);
        #endregion

        #region 2.5.3.4. 测试MongoDB连接
        /// <summary>
        /// 测试MongoDB连接
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_MongoDBConnectionTest(string name);
        #endregion

        #region 2.5.3.5. 初始化MongoDB
        /// <summary>
        /// 向MongoDB中转储
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_TransferFilesToMongoDB(string localTransFilesCount);

        /// <summary>
        /// 获取数据转储日志
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_GetTransferLog();

        /// <summary>
        /// 获取本地文件数量
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_GetTFCountFromLocal();

        /// <summary>
        /// 获取MongoDB文件数量
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_GetTFCountFromMongo();

        /// <summary>
        /// 删除数据转储日志信息
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_DeleteTransferLogInfo();
        #endregion
        #endregion

        #region 2.5.4. URL操作
        #region 2.5.4.1. 获取URL连接列表
        /// <summary>
        /// 获取URL连接列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_GetUrlConnString();
        #endregion

        #region 2.5.4.2. 测试URL连接
        /// <summary>
        /// 测试URL连接
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_GetUrlConnectionTest(string name);
        #endregion

        #region 2.5.4.3. 添加URL连接
        /// <summary>
        /// 添加URL连接
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_AddUrlConnString(string name, string url);
        #endregion

        #region 2.5.4.4. 编辑URL连接
        /// <summary>
        /// 编辑URL连接
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_EditUrlConnString(string oldName, string name, string url);
        #endregion
        #endregion

        #region 2.5.5. OMS登录配置
        /// <summary>
        /// 获取 OMS登录配置表 的 记录 ， 默认登录英文名 和 加密后的默认登录密码。
        /// 如果 获取的第一个 解密后的默认登录密码是“显示前8个字符串，后面的都是*号” 或者 OMS登录配置表 中的参数无记录 ，则使用默认配置。
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_GetOMSLoginConfig();

        /// <summary>
        /// 客户端程序 获取 当前系统OMS管理员账号 （OMS的登录名+解密后的OMS登录密码）
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_GetOMSAdmin();

        /// <summary>
        /// 保存 OMS登录配置表 的 记录 
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_SetOMSLoginConfig(string loginMode, string loginName, string password, string UserImge, string keyID);
        #endregion

        #region 2.5.6. 数据库操作（初始化数据库）
        #region 2.5.6.1. 获取指定IP下的数据库列表
        /// <summary>
        /// 获取指定IP下的数据库列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_GetDataBaseList(string ip, string userName, string password, string keyID);
        #endregion

        #region 2.5.6.2. 获取数据库初始化页面
        /// <summary>
        /// 获取数据库初始化页面
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_GetDataBaseConfig(string publicKey);
        #endregion

        #region 2.5.6.3. 获取初始化数据库中已连接的db与用户记录
        /// <summary>
        /// 获取初始化数据库中已连接的db与用户记录
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_GetConnRecord(string publicKey);
        #endregion

        #region 2.5.6.4. 保存或更新对象关系数据库服务器信息
        /// <summary>
        /// 保存或更新对象关系数据库服务器信息
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_SaveConnection(string ip, string dbName, string userName, string password, string keyID);
        #endregion

        #region 2.5.6.5. 添加连接备注
        /// <summary>
        /// 添加连接备注
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_UpdateConnDesc(string ip, string dbName, string userName, string password, string desc, string keyID);
        #endregion

        #region 2.5.6.6. 删除已连接的db记录
        /// <summary>
        /// 删除已连接的db记录
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_DeleteConn(int rowIndex);
        #endregion

        #region 2.5.6.7. 测试连接对象关系数据库服务器
        /// <summary>
        /// 测试连接对象关系数据库服务器
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_GetConnectionTest(string ip, string dbName, string userName, string password, string keyID);
        #endregion

        #region 2.5.6.8. 初始化或更新数据库
        /// <summary>
        /// 初始化或更新数据库
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_InitDBv4(string ip, string dbName, string userName, string password, string keyID);
        #endregion

        #region 2.5.6.9. 设置初始化数据库中的存储过程、函数定义脚本文件夹名称
        /// <summary>
        /// 设置初始化数据库中的存储过程、函数定义脚本文件夹名称
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_SetTableSQLDirName(string dirName);
        #endregion

        #region 2.5.6.10. 获取数据库初始化日志
        /// <summary>
        /// 获取数据库初始化日志
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_GetInitDBLog();
        #endregion

        #region 2.5.6.11. 删除初始化日志信息
        /// <summary>
        /// 删除初始化日志信息
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_DeleteInitDBLog();
        #endregion

        #region 2.5.6.12. 设置 初始化数据库中 最大可连接记录数（只保留n条）
        /// <summary>
        /// 设置 初始化数据库中 最大可连接记录数（只保留n条）
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_SetMaxConnectionRecordCount(string maxConnectionRecordCount);
        #endregion
        #endregion

        #region 2.5.7. 日志操作
        #region 2.5.7.1. 日志管理 - 操作日志
        #region 2.5.7.1.1. 获取查询时的日志数据库起始时间与最新时间的time（用来初始化查询的时间）
        /// <summary>
        /// 获取查询时的日志数据库起始时间与最新时间的time（用来初始化查询的时间）
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_GetOMSLogInitTime(string logType, string itemLength);
        #endregion

        #region 2.5.7.1.2. 根据查询条件查询日志数据（考虑加载分页）
        /// <summary>
        /// 根据查询条件查询日志数据（考虑加载分页）
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_GetOMSLog(string logType, string startDate, string startTime, string endDate, string endTime, string IP, string function, string label);

        /// <summary>
        /// 根据查询条件查询日志数据（考虑加载分页）
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_GetOMSLogNew(string logType, string startDate, string startTime, string endDate, string endTime, string IP, string function, string label,
            string start, string limit);
        #endregion

        #region 2.5.7.1.3. 获取操作日志function不重复的数据
        /// <summary>
        /// 获取操作日志function不重复的数据
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_GetOMSLogDistinctFunction(string logType, string startDate, string startTime, string endDate, string endTime);
        #endregion

        #region 2.5.7.1.4. 获取操作日志IP不重复的数据
        /// <summary>
        /// 获取操作日志IP不重复的数据
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_GetOMSLogDistinctIP(string logType, string startDate, string startTime, string endDate, string endTime);
        #endregion

        #region 2.5.7.1.5. 获取操作日志label不重复的数据
        /// <summary>
        /// 获取操作日志label不重复的数据
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_GetOMSLogDistinctLabel(string logType, string startDate, string startTime, string endDate, string endTime);
        #endregion

        #region 2.5.7.1.6. 根据ID号查询操作日志详情
        /// <summary>
        /// 根据ID号查询操作日志详情
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_GetOMSOperationLogDetail(string ID);
        #endregion

        #region 2.5.7.1.7. 根据ID号查询错误日志详情
        /// <summary>
        /// 根据ID号查询错误日志详情
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_GetOMSErrorLogDetail(string ID);
        #endregion

        #region 2.5.7.1.8. 根据传入的参数删除相应的操作日志或日志表或服务器日志文件，并初始化第1条操作日志(logType)
        /// <summary>
        /// 根据传入的参数删除相应的操作日志或日志表或服务器日志文件，并初始化第1条操作日志(logType) 
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_DeleteOMSLog(string logType);
        #endregion

        #region 2.5.7.1.9. 查询日志数据库表所在的数据库服务器大小
        /// <summary>
        /// 查询日志数据库表所在的数据库服务器大小
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_GetOMSLogFileSize(string logType);
        #endregion

        #region 2.5.7.1.10. 获取服务器上的错误日志文件
        /// <summary>
        /// 获取服务器上的错误日志文件
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.IO.Stream S_GetOMSErrorLogFile();
        #endregion

        #region 2.5.7.1.11. 获取服务器上的操作日志文件
        /// <summary>
        /// 获取服务器上的操作日志文件
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.IO.Stream S_GetOMSOperationLogFile();
        #endregion

        #region 2.5.7.1.12. 获取操作日志状态（操作日志是否要记录下来）
        ///<summary>
        ///获取操作日志状态（操作日志是否要记录下来）
        ///</summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string S_GetOperationLogState();
        #endregion

        #region 2.5.7.1.13. 设置操作日志状态（操作日志是否要记录下来）
        ///<summary>
        ///设置操作日志状态（操作日志是否要记录下来）
        ///</summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_SetOperationLogState(string state);
        #endregion
        #endregion

        #region 2.5.7.2. 业务请求日志
        #region 2.5.7.2.0. 根据参数查询业务请求日志
        /// <summary>
        /// 根据参数查询业务请求日志
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_GetServiceLog(string queryDate, string startTime, string endTime, string logType, string IP, string module, string operation, int start, int limit, string description);

        /// <summary>
        /// 根据参数查询业务请求日志
        /// </summary>
        /// <param name="startTime">开始时间(格式 20150902 09:02:33 已转成 ticks)</param>
        /// <param name="endTime">结束时间(格式 20150902 09:02:33 已转成 ticks)</param>
        /// <param name="logType">日志类型：1:正常日志 2:异常日志</param>
        /// <param name="IP">IP地址</param>
        /// <param name="module">模块</param>
        /// <param name="operation">操作</param>
        /// <param name="description">请求描述</param>
        /// <param name="start">起始条数</param>
        /// <param name="limit">查询最大条数</param>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_GetServiceLogNew(string startTime, string endTime, string logType, string IP, string module, string operation, string description, int start, int limit);
        #endregion

        #region 2.5.7.2.1. 获取业务请求日志异步查询条件
        /// <summary>
        /// 获取业务请求日志异步查询条件
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_GetServiceLogCondition(string queryDate, string startTime, string endTime, string conditionType);

        /// <summary>
        /// 获取业务请求日志异步查询条件
        /// </summary>
        /// <param name="startTime">开始时间(格式 20150902 09:02:33 已转成 ticks)</param>
        /// <param name="endTime">结束时间(格式 20150902 09:02:33 已转成 ticks)</param>
        /// <param name="conditionType">条件类型：1:IP 2:模块 3:操作</param>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_GetServiceLogConditionNew(string startTime, string endTime, string conditionType);
        #endregion
        #endregion

        #region 2.5.7.3. 用户登录日志
        #region 2.5.7.3.0. 获取查询用户的time（用来初始化查询的时间）
        /// <summary>
        /// 获取查询用户的time（用来初始化查询的时间）
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_GetOMSLoginLogInitTime(string itemLength);
        #endregion

        #region 2.5.7.3.1. 获取用户登录日志数据表中信息
        /// <summary>
        /// 获取用户登录日志数据表中信息
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_GetLoginLog(string startDate, string startTime, string endDate, string endTime, string loginName, string userName, string systemType, string terminal, string IP, int start, int limit);
        #endregion

        #region 2.5.7.3.2. 获取用户日志按条件查询的不重复数据
        /// <summary>
        /// 获取用户日志按条件查询的不重复数据
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_GetOMSLoginDistinctItems(string columnName, string startDate, string startTime, string endDate, string endTime);
        #endregion
        #endregion

        #region 2.5.7.4. 限制版本管理模块
        #region 2.5.7.4.1. 获取允许的最大版本与最小版本
        /// <summary>
        /// 获取允许的最大版本与最小版本
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_GetVersionValidType();
        #endregion

        #region 2.5.7.4.2. 设置允许的最大版本与最小版本
        /// <summary>
        /// 设置允许的最大版本与最小版本
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_SetVersionValidType(string validType);
        #endregion

        #region 2.5.7.4.3. 获取版本验证是否通过
        /// <summary>
        /// 获取版本验证是否通过
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_GetVersionValid();
        #endregion
        #endregion

        #region 2.5.7.5. 升级包管理模块
        /// <summary>
        ///  升级包上传
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message S_UploadPackage(System.IO.Stream requestStream);
        #endregion
        #endregion
        #endregion
        #endregion

        #region 03. 行业WebGIS模块

        #region 3.2. WebGIS管理模块（公用）

        #region 3.2.1. WebGIS实例模式，获取模块树
        /// <summary>
        /// WebGIS实例模式，获取模块树
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_GetWebGISModuleTree(string userMode, string select, string subSystemValue, string subSystemName);

        #endregion

        #region 3.2.2. 获取角色列表（无层级）
        /// <summary>
        /// 获取角色列表（无层级）
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_GetRoleListPlain(string subSystemValue);

        #endregion

        #region 3.2.3. 添加角色
        /// <summary>
        /// 添加角色
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_AddRole(string roleName, string description, string subSystemValue);
        #endregion

        #region 3.2.4. 编辑角色
        /// <summary>
        /// 编辑角色
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_EditRole(string roleID, string roleName, string description);
        #endregion

        #region 3.2.5. 删除角色
        /// <summary>
        /// 删除角色
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_DeleteRole(string roleID);
        #endregion

        #region 3.2.6. 角色包含的菜单与用户
        /// <summary>
        /// 获取角色包含的菜单
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_GetMenuByRoleWithLevel(string roleID, string subSystemValue, string subSystemName);

        /// <summary>
        /// 设置角色包含的菜单
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message W_SetMenuToRole(System.IO.Stream requestStream);

        /// <summary>
        /// 通过角色查找用户
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_GetUserByRole(string roleID);

        /// <summary>
        /// 角色指派成员
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message W_ChooseUserToRole(System.IO.Stream requestStream);
        #endregion
        #endregion

        #region 3.3. 底图U控制器 - 三端公共
        #region 3.3.1. 获取底图配置
        /// <summary>
        /// 获取底图配置
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_GetBaseMapConfig(string token, string subSystemValue);
        #endregion

        #region 3.3.2. 获取所有瓦片图层
        /// <summary>
        /// 获取所有瓦片图层
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_GetTileList(string token);
        #endregion

        #region 3.3.3. 底图设置
        /// <summary>
        /// 底图设置
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_SetBaseMapConfig(string oldLabel, string label, string servicename, string type, string visible, string alpha, string url, string proxyurl, string icon, string token, string subSystemValue);
        #endregion

        #region 3.3.4. 删除底图配置
        /// <summary>
        /// 删除底图配置
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_DeleteBaseMapLayer(string label, string token, string subSystemValue);
        #endregion

        #region 3.3.5. 获取底图服务
        /// <summary>
        /// 获取底图服务
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_GetBaseMapLayer(string token, string subSystemValue);
        #endregion

        #region 3.3.6. 底图拖拽
        /// <summary>
        /// 底图拖拽
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_ChangeBaseMapLayerOrder(string multiselect, string token, string subSystemValue);
        #endregion
        #endregion

        #region 3.4. 专题图U控制器
        #region 3.4.1. 获取专题图配置
        /// <summary>
        /// 获取专题图配置
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_GetOperationalMapConfig(string token, string subSystemValue);
        #endregion

        #region 3.4.2. 获取所有动态矢量图层
        /// <summary>
        /// 获取所有动态矢量图层
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_GetVectorList(string token);
        #endregion

        #region 3.4.3. 专题图设置
        /// <summary>
        /// 专题图设置
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_SetOperationalMapConfig(string oldLabel, string label, string servicename, string type, string visible, string alpha, string url, string proxyurl, string icon, string token, string subSystemValue);
        #endregion

        #region 3.4.4. 删除专题图设置
        /// <summary>
        /// 删除专题图设置
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_DeleteOperationalMapLayer(string label, string token, string subSystemValue);
        #endregion

        #region 3.4.5. 获取专题图服务
        /// <summary>
        /// 获取专题图服务
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_GetOperationalMapLayer(string token, string subSystemValue);
        #endregion

        #region 3.4.6. 专题图拖拽
        /// <summary>
        /// 专题图拖拽
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_ChangeOperationalMapLayerOrder(string multiselect, string token, string subSystemValue);
        #endregion

        #region 3.4.7. 设置专题图管线服务
        /// <summary>
        /// 设置专题图管线服务
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_SetPipeNetLayer(string label, string subSystemValue);
        #endregion

        #region 3.4.8. 获取专题图管线矢量服务
        /// <summary>
        /// 获取专题图管线矢量服务
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_GetOperationalVector(string subSystemValue);
        #endregion

        #region 3.4.9. 修改注记服务状态
        /// <summary>
        /// 修改注记服务状态
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_ChangeAnnotation(string label, string annotation, string subSystemValue);
        #endregion
        #endregion

        #region 3.5. 地图L控制器 - 线

        #region 3.5.1. 获取地图范围
        /// <summary>
        /// 获取地图范围
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_GetMapExtent(string subSystemValue, string subSystemName);
        #endregion

        #region 3.5.1. 获取地图范围（通过服务名称）
        /// <summary>
        /// 获取地图范围（通过服务名称）
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_GetMapExtentByServiceName(string serviceName, string subSystemValue, string subSystemName);
        #endregion

        #region 3.5.2. 设置地图范围
        /// <summary>
        /// 设置地图范围
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_SetMapExtent(string mapExtent, string subSystemValue, string subSystemName);
        #endregion


        #endregion

        #region 3.6. 配置信息文件操作L控制器 - 线

        #region 3.6.1. 获取配置信息
        /// <summary>
        /// 获取配置信息
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_GetConfigContent(string fileName, string subSystemValue);
        #endregion

        #region 3.6.2. 保存配置信息
        /// <summary>
        /// 保存配置信息
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(UriTemplate = "W_SaveConfigContent?fileName={fileName}&subSystemValue={subSystemValue}")]
        System.ServiceModel.Channels.Message W_SaveConfigContent(string fileName, string subSystemValue, System.IO.Stream requestStream);
        #endregion

        #endregion

        #region 3.7. 菜单管理R控制器 - 线

        #region 3.7.1. 添加菜单组
        /// <summary>
        /// 添加菜单组
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_AddMenuGroup(string parentMenuID, string label, string icon, string subSystemValue, string subSystemName, string folder);
        #endregion

        #region 3.7.2. 获取菜单组信息
        /// <summary>
        /// 获取菜单组信息
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_GetMenuGroupInfo(string menuID, string subSystemValue, string subSystemName);
        #endregion

        #region 3.7.3. 编辑菜单组
        /// <summary>
        /// 编辑菜单组
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_EditMenuGroup(string menuID, string label, string icon, string subSystemValue, string subSystemName, string folder);
        #endregion

        #region 3.7.4. 删除菜单组
        /// <summary>
        /// 删除菜单组
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_DeleteMenuGroup(string menuID, string subSystemValue, string subSystemName);
        #endregion

        #region 3.7.5. 添加菜单
        /// <summary>
        /// 添加菜单
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_AddMenu(string parentMenuID, string label, string url, string icon, string config, string top, string bottom, string left, string right, string preload, string subSystemValue, string subSystemName, string relatedRoleList, string folder);
        #endregion

        #region 3.7.6. 获取菜单信息
        /// <summary>
        /// 获取菜单信息
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_GetMenuInfo(string menuID, string subSystemValue, string subSystemName);
        #endregion

        #region 3.7.7. 编辑菜单
        /// <summary>
        /// 编辑菜单
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_EditMenu(string menuID, string label, string url, string icon, string config, string top, string bottom, string left, string right, string preload, string subSystemValue, string subSystemName, string relatedRoleList, string folder);
        #endregion

        #region 3.7.8. 删除菜单
        /// <summary>
        /// 删除菜单
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_DeleteMenu(string menuID, string subSystemValue, string subSystemName);
        #endregion

        #region 3.7.13. 获取所有图片
        /// <summary>
        /// 遍历所有菜单图标目录下的图片
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_GetAllImageForMenu(string subSystemValue, string subSystemName, string folder);
        #endregion

        #region 3.7.14. 获取图片
        /// <summary>
        /// 返回数据流中图片类型为png,jpeg
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.IO.Stream W_GetImageForMenu(string imagePath, string subSystemValue, string subSystemName, string folder);

        /// <summary>
        /// 返回数据流中图片类型为gif
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.IO.Stream W_GetImageForMenu2(string imagePath, string subSystemValue, string subSystemName, string folder);
        #endregion

        #region 3.7.15. 获取所有Flash动态图
        /// <summary>
        /// 遍历所有菜单图标目录下的Flash动态图
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_GetAllSwfForMenu(string subSystemValue, string subSystemName, string folder);
        #endregion

        #region 3.7.16. 获取所有Widget
        /// <summary>
        /// 遍历所有Widget目录下的Widget名，按文件夹时间排序
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_GetWidgetOrderByFile(float maxLength, string subSystemValue, string subSystemName, string folder);

        /// <summary>
        /// 遍历所有Widget目录下的Widget名，按菜单名匹配
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_GetWidgetOrderByName(float maxLength, string subSystemValue, string subSystemName, string folder);
        #endregion

        #region 3.7.19. 获取所有图片
        /// <summary>
        /// 遍历所有菜单图标目录下的图片，按文件夹时间排序
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_GetImageOrderByFile(float maxLength, string subSystemValue, string subSystemName, string folder);
        #endregion

        #region 3.7.20. 菜单拖拽
        #region 3.7.20.1.菜单组拖拽
        /// <summary>
        /// 拖拽菜单组
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_DragMenuGroup(string menuID, string newParentID, string menuList, string subSystemValue, string subSystemName);
        #endregion

        #region 3.7.20.2.菜单拖拽
        /// <summary>
        /// 拖拽菜单
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_DragMenu(string menuID, string newParentID, string menuList, string subSystemValue, string subSystemName);
        #endregion

        #region 3.7.20.3.UI拖拽
        /// <summary>
        /// 拖拽UI资源
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_DragUI(string menuID, string newParentID, string menuList, string subSystemValue, string subSystemName);
        #endregion
        #endregion
        #endregion

        #region 3.8. 角色R控制器（图层权限管理） - 线

        #region 3.8.1. 添加角色
        /// <summary>
        /// 添加角色
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_AddLayerRole(string roleName, string description, string subSystemValue);
        #endregion

        #region 3.8.2. 编辑角色
        /// <summary>
        /// 编辑角色
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_EditLayerRole(string roleID, string roleName, string description);
        #endregion

        #region 3.8.3. 删除角色
        /// <summary>
        /// 删除角色
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_DeleteLayerRole(string roleID);
        #endregion

        #region 3.8.4. 通过角色获取图层
        /// <summary>
        /// 通过角色获取图层
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_GetLayerByLayerRole(string roleID, string subSystemValue, string subSystemName);

        /// <summary>
        /// 设置角色包含的图层
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message W_SetLayerToLayerRole(System.IO.Stream requestStream);
        #endregion

        #region 3.8.5. 通过角色查找用户
        /// <summary>
        /// 通过角色查找用户
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_GetUserByLayerRole(string roleID);

        /// <summary>
        /// 角色指派用户
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message W_ChooseUserToLayerRole(System.IO.Stream requestStream);
        #endregion
        #endregion

        #region 3.9. 模块管理模块
        #region 3.9.1. 参数配置文件操作L控制器 - 线（模块管理）
        #region 3.9.1.1. 获取参数配置文件内容
        /// <summary>
        /// 获取参数配置文件内容
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_GetInitConfig(string subSystemValue, string subSystemName, string folder);
        #endregion

        #region 3.9.1.2. 设置标题字样区客户端程序名称
        /// <summary>
        /// 设置标题字样区客户端程序名称
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_SetClientAppName(string clientAppName, string subSystemValue, string subSystemName, string folder);
        #endregion

        #region 3.9.1.3. 获取所有图片（登录界面显示使用）
        /// <summary>
        /// 遍历所有菜单图标目录下的图片（登录界面显示使用）
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_GetAllImageForLogin(string subSystemValue, string subSystemName, string folder);
        #endregion
        #endregion

        #region 3.9.2. 公共接口
        #region 3.9.2.1. 设置地图状态栏背影图片
        /// <summary>
        /// 设置地图状态栏背影图片
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_SetTitleImg(string titleImg, string subSystemValue, string subSystemName);
        #endregion

        #region 3.9.2.2. 返回数据流中图片类型为png,jpeg
        /// <summary>
        /// 返回数据流中图片类型为png,jpeg
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.IO.Stream W_GetImage(string imagePath, string subSystemValue, string subSystemName, string folder);
        #endregion

        #region 3.9.2.3. 设置国旗图标
        /// <summary>
        /// 设置国旗图标
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_SetFlagIcon(string flagIcon, string subSystemValue, string subSystemName);
        #endregion

        #region 3.9.2.4. 设置背景图片
        /// <summary>
        /// 设置背景图片
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_SetBackImg(string backImg, string subSystemValue, string subSystemName);
        #endregion

        #region 3.9.2.5. 设置logo容忍系数与标题框容忍系数
        /// <summary>
        /// 设置logo容忍系数与标题框容忍系数
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_SetPercentHeightAndWidth(string percentHeightAndWidth, string subSystemValue, string subSystemName);
        #endregion

        #region 3.9.2.6. 设置浏览器名置参数初始化标题
        /// <summary>
        /// 设置浏览器名置参数初始化标题
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_SetTitle(string title, string subSystemValue, string subSystemName);
        #endregion

        #region 3.9.2.7. 设置LOGO
        /// <summary>
        /// 设置LOGO
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_SetLogo(string logo, string subSystemValue, string subSystemName);
        #endregion

        #region 3.9.2.8. 设置专题页面的皮肤
        /// <summary>
        /// 设置专题页面的皮肤
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_SetWidgetSkin(string widgetSkin, string subSystemValue, string subSystemName, string folder);
        #endregion

        #region 3.9.2.9. 编辑WebGIS初始化标题
        /// <summary>
        /// 编辑WebGIS初始化标题
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W_EditWebGISTitle(string subSystemValue, string subSystemName, string newTitle, string folder);
        #endregion
        #endregion
        #endregion

        #region 3.10. 巡检WebGIS管理模块（公用）

        #region 3.10.1. 巡检WebGIS实例模式，获取模块树
        /// <summary>
        /// 巡检WebGIS实例模式，获取模块树
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message P_GetPatrolModuleTree(string userMode, string select, string subSystemValue, string subSystemName);

        #endregion

        #region 3.10.2. 参数配置文件操作L控制器 - 线（模块管理）
        #region 3.10.2.1. 获取参数配置文件内容
        /// <summary>
        /// 获取参数配置文件内容
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message P_GetInitConfig(string subSystemValue, string subSystemName, string folder);
        #endregion

        #region 3.10.2.2. 设置巡查新增设施服务路径
        /// <summary>
        /// 获取巡查新增设施服务路径
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message P_GetPointPath(string subSystemValue, string folder);

        /// <summary>
        /// 设置巡查新增设施服务路径
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message P_SetPointPath(string subSystemValue, string newPath, string oldPath, string folder);
        #endregion

        #region 3.10.2.3. 设置浏览器的标题
        /// <summary>
        /// 设置浏览器的标题
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message P_SetSystemTitle(string subSystemValue, string newSystemTitle, string oldSystemTitle, string pointPath, string folder);
        #endregion

        #region 3.10.2.4. 设置系统的皮肤
        /// <summary>
        /// 获取系统的皮肤
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message P_GetSystemTheme(string subSystemValue, string folder);

        /// <summary>
        /// 设置系统的皮肤
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message P_SetSystemTheme(string subSystemValue, string newSystemTheme, string oldSystemTheme, string pointPath, string folder);
        #endregion
        #endregion

        #region 3.10.3. 公共配置文件操作L控制器 - 线（底图管理）
        #region 3.10.3.1. 返回配置文件的内容
        /// <summary>
        /// 返回配置文件的内容
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message P_GetMapInit(string folder);
        #endregion

        #region 3.10.3.2. 返回试图化服务的内容
        /// <summary>
        /// 返回试图化服务的内容
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message P_GetServices(string folder);
        #endregion

        #region 3.10.3.3. 编辑底图的配置信息
        /// <summary>
        /// 编辑底图的配置信息
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message P_EditMapInit(string logo, string xy, string fullextent, string mainService, string folder);
        #endregion
        #endregion

        #region 3.10.4. 底图管理R控制器（底图管理） - 线
        #region 3.10.4.1. 获取底图配置
        ///<summary>
        ///获取底图配置
        ///</summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message P_GetMapConfig(string folder);
        #endregion

        #region 3.10.4.2. 底图拖拽
        ///<summary>
        ///底图拖拽
        ///</summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message P_ChangeLayerOrder(string multiselect, string basemap, string folder);
        #endregion

        #region 3.10.4.3. 获取底图排序
        /// <summary>
        /// 获取底图排序
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message P_GetLayerOrder(string basemap, string folder);
        #endregion

        #region 3.10.4.4. 获取服务url(为编辑"地图类型"提供接口)
        /// <summary>
        /// 获取服务url(为编辑"地图类型"提供接口)
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message P_GetUrl(string type, string name);
        #endregion

        #region 3.10.4.5. 编辑底图
        /// <summary>
        /// 编辑底图：加上了代理服务的判断 和 "对应图层名称"的判断
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message P_EditMapConfig(string guid, string guidpm, string name, string label, string group, string type, string visible, string config, string alpha, string baseflag, string baseflagpm, string useProxy, string proxyUrl, string url, string imageformat, string version, string wkid, string visiblelayers, string tilematrixsetid, string layerid, string servicemode, string folder);
        #endregion

        #region 3.10.4.6. 添加底图
        /// <summary>
        /// 添加底图
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message P_AddMapConfig(string baseflag, string url, string name, string label, string group, string type, string visible, string config, string alpha, string useProxy, string proxyUrl, string imageformat, string version, string wkid, string visiblelayers, string tilematrixsetid, string layerid, string servicemode, string folder);
        #endregion

        #region 3.10.4.7. 删除底图
        /// <summary>
        /// 删除底图
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message P_DeleteMapConfig(string baseflag, string name, string folder);
        #endregion

        #region 3.10.4.8. "地图类型"即servicetype
        ///<summary>
        ///为编辑"地图类型"提供接口 
        ///</summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message P_GetServiceName(string type);
        #endregion
        #endregion

        #region 3.10.5. 角色R控制器（图层权限管理） - 线
        #region 3.10.5.1. 未分配用户的角色树
        ///<summary>
        ///获取角色列表（无层级）
        ///</summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message P_GetRoleListPlain(string subSystemValue);
        #endregion

        #region 3.10.5.2. 添加角色
        ///<summary>
        ///添加角色
        ///</summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message P_AddRole(string roleName, string group, string description, string subSystemValue);
        #endregion

        #region 3.10.5.3. 编辑角色
        ///<summary>
        ///编辑角色
        ///</summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message P_EditRole(string roleID, string roleName, string group, string description);
        #endregion

        #region 3.10.5.4. 删除角色
        /// <summary>
        /// 删除角色
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message P_DeleteRole(string roleID);
        #endregion

        #region 3.10.5.5. 获取角色包含的菜单
        /// <summary>
        /// 获取角色包含的菜单
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message P_GetMenuByRoleWithLevel(string roleID, string subSystemValue, string subSystemName);

        /// <summary>
        /// 设置角色包含的菜单
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message P_SetMenuToRole(System.IO.Stream requestStream);
        #endregion

        #region 3.10.5.6. 通过角色查找用户
        /// <summary>
        /// 通过角色查找用户
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message P_GetUserByRole(string roleID);
        #endregion

        #region 3.10.5.7. 通过角色查找传感器
        /// <summary>
        /// 通过角色查找传感器
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message P_GetSensorByRole(string roleID);
        #endregion

        #region 3.10.5.8. 角色指派成员
        /// <summary>
        /// 角色指派成员
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message P_ChooseUserToRole(System.IO.Stream requestStream);

        /// <summary>
        /// 角色指派传感器
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message P_ChooseSensorToRole(System.IO.Stream requestStream);
        #endregion
        #endregion

        #region 3.10.6. 角色组R控制器（角色管理） - 线
        #region 3.10.6.1. 查找角色组名
        ///<summary>
        ///查找角色组名  
        ///</summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message P_GetRoleGroup(string subSystemValue, string subSystemName);
        #endregion

        #region 3.10.6.2. 批量修改角色组名
        ///<summary>
        ///批量修改角色组名
        ///</summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message P_SetRoleGroupName(string oldName, string newName, string subSystemValue, string subSystemName);
        #endregion
        #endregion

        #region 3.10.7. 驻守地R控制器（驻守地管理） - 线
        #region 3.10.7.1. 添加驻守地
        /// <summary>
        /// 添加驻守地
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message P_AddStation(string stationName, string description, string subSystemValue);
        #endregion

        #region 3.10.7.2. 编辑驻守地
        /// <summary>
        /// 编辑驻守地
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message P_EditStation(string stationID, string stationName, string description);
        #endregion

        #region 3.10.7.3. 删除驻守地
        /// <summary>
        /// 删除驻守地
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message P_DeleteStation(string stationID);
        #endregion

        #region 3.10.7.4. 通过驻守地查找用户
        /// <summary>
        /// 通过驻守地查找用户
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message P_GetUserByStation(string stationID);

        /// <summary>
        /// 驻守地指派成员
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message P_ChooseUserToStation(System.IO.Stream requestStream);
        #endregion
        #endregion

        #region 3.10.8. 菜单管理R控制器（菜单管理）- 线
        #region 3.10.8.1. 获取菜单信息
        /// <summary>
        /// 获取菜单信息
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message P_GetMenuInfo(string menuID);

        /// <summary>
        /// 查找三级菜单信息
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message P_GetThirdMenuInfo(string menuID);
        #endregion

        #region 3.10.8.2. 编辑菜单信息
        /// <summary>
        /// 编辑菜单信息
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message P_EditMenu(string menuID, string menuName, string pageUrl, string oldPageUrl, string imageUrl, string relatedRoleList);

        /// <summary>
        /// 编辑三级菜单信息
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message P_EditThirdMenu(string menuID, string menuName, string pageUrl);
        #endregion

        #region 3.10.8.3. 添加菜单信息
        /// <summary>
        /// 添加菜单信息
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message P_AddMenu(string parentID, string menuName, string pageUrl, string imageUrl, string config, string subSystemValue, string relatedRoleList);

        /// <summary>
        /// 添加三级菜单信息
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message P_AddThirdMenu(string parentID, string menuName, string pageUrl);
        #endregion

        #region 3.10.8.4. 删除菜单信息
        /// <summary>
        /// 删除菜单信息
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message P_DeleteMenu(string menuID, string groupName, string subSystemValue);

        /// <summary>
        /// 删除三级菜单信息
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message P_DeleteThirdMenu(string menuID, string subSystemValue);
        #endregion

        #region 3.10.8.5. 获取图片
        /// <summary>
        /// 遍历所有菜单图标目录下的图片，按文件夹时间排序
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message P_GetImageOrderByFile(float maxLength, string subSystemValue, string subSystemName, string folder);

        /// <summary>
        /// 返回数据流中图片类型为png,jpeg
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.IO.Stream P_GetImageForMenu2(string imagePath, string subSystemValue, string subSystemName);
        #endregion

        #region 3.10.8.6. 菜单拖拽
        /// <summary>
        /// 拖拽菜单
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message P_DragMenu(string menuID, string newParentID, string menuList);

        /// <summary>
        /// 拖拽三级菜单
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message P_DragThirdMenu(string menuName, string groupName, string menuNameList);
        #endregion
        #endregion

        #region 3.10.9. 负责人R控制器（负责人管理 - 在"电子看板"中，所以没有按照某系统进行筛选） - 线
        #region 3.10.9.1. 查找部门成员（通过负责人查找用户）
        /// <summary>
        /// 通过负责人查找用户
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message P_GetUserByHead(string head);
        #endregion

        #region 3.10.9.2. 负责人指派成员
        /// <summary>
        /// 负责人指派成员
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message P_ChooseUserToHead(System.IO.Stream requestStream);
        #endregion
        #endregion
        #endregion
        #endregion

        #region 05. 移动WebGIS模块

        #region 5.1. 模块管理模块
        #region 5.1.1. 参数配置文件操作S控制器 - 线（模块管理）
        #region 5.1.1.1. 获取参数配置文件内容
        ///<summary>
        /// 获取参数配置文件内容
        ///</summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_GetMobileModuleTree(string userMode, string select, string subSystemValue, string subSystemName);
        #endregion

        #region 5.1.1.2. 获取主题
        /// <summary>
        /// 获取主题
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_GetTheme();
        #endregion
        #endregion

        #region 5.1.2. 移动方案S控制器 - 线（地图示例管理）
        #region 5.1.2.1. 添加应用方案
        /// <summary>
        /// 添加应用方案
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_AddMapSolution(string name,string subSystemValue, string clientType);

        /// <summary>
        /// 删除方案
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_DeleteMapSolution(string name, string subSystemValue, string clientType);

        /// <summary>
        /// 编辑应用方案
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_EditMapSolution(string oldName, string newName, string subSystemValue, string clientType);
        #endregion

        #region 5.1.2.2. 通过地图示例查找用户
        /// <summary>
        /// 通过地图示例查找用户
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_GetUserByMapSolution(string name, string subSystemValue);

        /// <summary>
        /// 地图示例指派成员
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message M_ChooseUserToMapSolution(System.IO.Stream requestStream);
        #endregion
        #endregion

        #region 5.1.3. 移动底图管理L控制器 - 线
        #region 5.1.3.1. 获取地图范围配置
        /// <summary>
        /// 获取地图范围配置
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_GetMapInit(string name);
        #endregion

        #region 5.1.3.2. 设置地图范围
        /// <summary>
        /// 设置地图范围
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_EditMapInit(string name, string fullextent, string vectorService, string isVectorQueryOnline);
        #endregion

        #region 5.1.3.3. 底图信息
        /// <summary>
        /// 底图信息
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_GetMapConfig(string name);

        ///<summary>
        ///为编辑"地图类型"提供接口 
        ///</summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_GetServiceName(string type);

        /// <summary>
        /// 编辑底图
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_EditMapConfig(string solutionName, string guid, string guidpm, string name, string label, string group, string type, string visible, string config, string alpha, string baseflag, string baseflagpm, string useProxy, string proxyUrl, string url, string imageformat, string version, string wkid, string visiblelayers, string tilematrixsetid, string layerid, string servicemode);

        /// <summary>
        /// 添加底图
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_AddMapConfig(string solutionName, string baseflag, string url, string name, string label, string group, string type, string visible, string config, string alpha, string useProxy, string proxyUrl, string imageformat, string version, string wkid, string visiblelayers, string tilematrixsetid, string layerid, string servicemode);

        /// <summary>
        /// 七参数同步
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "M_SetMobileSevenParamsConfig?solutionName={solutionName}")]
        System.ServiceModel.Channels.Message M_SetMobileSevenParamsConfig(string solutionName, MobileTransParams transParam);

        /// <summary>
        /// 获取配置信息
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_GetMobileSevenParamsConfig(string solutionName);

        /// <summary>
        /// 删除底图配置
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_DeleteMapConfig(string solutionName, string baseflag, string name);

        /// <summary>
        /// 地图拖拽
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_ChangeLayerOrder(string name, string multiselect, string basemap);

        /// <summary>
        /// 获取底图排序
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_GetLayerOrder(string name, string basemap);
        #endregion
        #endregion

        #region 5.1.4. 高亮配置L控制器 - 线（备部管理）
        #region 5.1.4.1. 关键字配置服务操作
        /// <summary>
        /// 关键字配置服务操作
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_GetKeyValue();

        /// <summary>
        /// 添加关键字配置
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_AddKeyValue(string label, string desc, string key, string value);

        /// <summary>
        /// 编辑关键字配置
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_EditKeyValue(int id, string label, string desc, string key, string value);

        /// <summary>
        /// 删除关键字
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_DeleteKeyValue(string key);

        /// <summary>
        /// 关键字配置重置
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_ResetKeyValue();
        #endregion

        #region 5.1.4.3. 地图配置
        /// <summary>
        /// 获取七参数服务配置获取。
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_GetSevenParams();

        /// <summary>
        /// 通过TransType获取七参数服务配置
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_GetSevenParamsByTransType(string transType);

        /// <summary>
        /// 设置七参数配置
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message M_SetSevenParams(System.IO.Stream requestStream);

        /// <summary>
        /// 导出七参数配置
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.IO.Stream M_GetSevenParamsExport();
        #endregion
        #endregion

        #region 5.1.5. 菜单管理S控制器 - 线
        #region 5.1.5.1. 编辑菜单信息
        /// <summary>
        /// 获取菜单信息
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_GetMenu(string menuID);

        /// <summary>
        /// 编辑菜单信息
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_EditMenu(string menuID, string menuAlias, string menuName, string menuIcon, string relatedRoleList);
        #endregion

        #region 5.1.5.2. 添加菜单信息
        /// <summary>
        /// 删除菜单信息
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_DeleteMenu(string menuID, string subSystemValue);

        /// <summary>
        /// 新增功能菜单
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_AddMenu(string parentID, string menuAlias, string menuName, string menuIcon, string subSystemValue, string relatedRoleList);

        /// <summary>
        /// 新增功能菜单组
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_AddMenu_Group(string parentID, string menuAlias, string menuName, string menuIcon, string subSystemValue, string relatedRoleList);

        /// <summary>
        /// 移动端应用方案标题
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_GetTitle();

        /// <summary>
        /// 移动端应用方案标题
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_SetTitle(string mobileTitle);

        /// <summary>
        /// 菜单重置
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_ResetMenu(string subSystemValue);
        #endregion
        #endregion

        #region 5.1.6. 角色S控制器（图层权限管理） - 线
        #region 5.1.6.1. 添加角色
        ///<summary>
        /// 获取角色列表（无层级）
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_GetRoleListPlain(string subSystemValue);

        /// <summary>
        /// 添加角色
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_AddRole(string roleName, string group, string description, string subSystemValue);
        #endregion

        #region 5.1.6.2. 编辑角色
        /// <summary>
        /// 编辑角色
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_EditRole(string roleID, string roleName, string group, string description);
        #endregion

        #region 5.1.6.3. 删除角色
        /// <summary>
        /// 删除角色
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_DeleteRole(string roleID);
        #endregion

        #region 5.1.6.4. 通过角色查找用户
        /// <summary>
        /// 通过角色查找用户
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_GetUserByRole(string roleID);

        /// <summary>
        /// 角色指派成员
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message M_ChooseUserToRole(System.IO.Stream requestStream);
        #endregion

        #region 5.1.6.5. 获取角色包含的菜单
        /// <summary>
        /// 获取角色包含的菜单
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_GetMenuByRole(string roleID, string roleName, string subSystemValue);

        /// <summary>
        /// 设置角色包含的菜单
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message M_SetMenuToRole(System.IO.Stream requestStream);
        #endregion

        #region 5.1.6.6. 批量修改角色组名
        ///<summary>
        ///查找角色组名  
        ///</summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_GetRoleGroup(string subSystemValue, string subSystemName);

        /// <summary>
        /// 批量修改角色组名
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_SetRoleGroupName(string oldName, string newName, string subSystemValue, string subSystemName);
        #endregion
        #endregion

        #region 5.1.7. 移动管理Statistic控制器 - 线
        #region 5.1.7.1. 获取主演控预览图
        /// <summary>
        /// 获取主演控预览图
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.IO.Stream M_GetPreview(string theme, string update, int mainPage, string mobileTitle, string newcheckmenu, string roleID, string roleName, string width, string height, string subSystemValue);

        /// <summary>
        /// 获取底部工具条预览图
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.IO.Stream M_GetToolBarPreview(string theme, string update, string mobileTitle, string newcheckmenu, string roleID, string roleName, string width, string height, string subSystemValue);

        /// <summary>
        /// 获取折叠菜单预览图
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.IO.Stream M_GetMoreBarPreview(string theme, int morePage, string update, string mobileTitle, string newcheckmenu, string roleID, string roleName, string width, string height, string subSystemValue);
        #endregion
        #endregion
        #endregion

        #region 5.2. 底图管理模块
        #region 5.2.1. 地图配置
        #region 5.2.1.1. 地图列表
        /// <summary>
        /// 地图列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_GetMapList();
        #endregion

        #region 5.2.1.2. 图层列表
        /// <summary>
        /// 图层列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_GetLayerList(string mapName);
        #endregion
        #endregion

        #region 5.2.2. 高亮配置
        #region 5.2.2.1. 字段列表
        /// <summary>
        /// 字段列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_GetFieldList(string mapName, string layerName);
        #endregion

        #region 5.2.2.2. 设置高亮字段
        /// <summary>
        /// 设置高亮字段
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_SetHighlightField(string mapName, string layerName, string fieldName);
        #endregion

        #region 5.2.2.3. 删除高亮字段
        /// <summary>
        /// 删除高亮字段
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_DeleteHighlightField(string mapName, string layerName);
        #endregion

        #region 5.2.2.4. 重置高亮字段
        /// <summary>
        /// 重置高亮字段
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_ResetHighlightField(string mapName);
        #endregion

        #region 5.2.2.5. 设置是否为设备图层
        /// <summary>
        /// 设置是否为设备图层
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_SetIsEquipment(string mapName, string layerName);
        #endregion

        #region 5.2.2.6. 批量设置高亮字段
        /// <summary>
        /// 批量设置高亮字段
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_HighLightBatchSet(string mapName, string keyword);
        #endregion

        #region 5.2.2.7. 文件地图列表
        /// <summary>
        /// 文件地图列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_HighLightAddMap(string dataPath);
        #endregion

        #region 5.2.2.8. 删除地图配置
        /// <summary>
        /// 删除地图配置
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_DeleteMapHighlightConfig(string mapName);
        #endregion

        #region 5.2.2.9. 在线地图列表
        /// <summary>
        /// 在线地图列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_GetOnlineMapList(string key);
        #endregion

        #region 5.2.2.10. 在线地图地图列表
        /// <summary>
        /// 在线地图地图列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_HighLightAddOnlineMap(string mapName);
        #endregion
        #endregion
        #endregion

        #region 5.3. UI资源管理模块
        #region 5.3.1. 菜单R控制器 - 线
        #region 5.3.1.1. 菜单拖拽
        /// <summary>
        /// 拖拽菜单
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_DragMenu(string menuList);

        /// <summary>
        /// 拖拽菜单
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_DragMainMenu(string menuID, string newParentID, string menuList);
        #endregion
        #endregion
        #endregion

        #region 5.4. 管理后台服务模块
        #region 5.4.1. 手机P控制器 - 线
        #region 5.4.1.1. 获取移动端版本升级时间
        /// <summary>
        /// 获取移动端版本升级时间
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_GetMobileVersionTopOne();

        #endregion

        #region 5.4.1.2. 获取移动端版本
        /// <summary>
        /// 获取移动端版本
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_GetVersionList();

        /// <summary>
        /// 获取版本相关信息
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_GetUserInfoByVersion(string version);

        /// <summary>
        /// 通过关键字查找用户
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_GetUserByKey(string key, string type);
        #endregion

        #region 5.4.1.3. 设备管理
        /// <summary>
        /// 获取设备列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_GetMobileInfos();

        /// <summary>
        /// 添加设备
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_AddMobileInfo(string phoneNumber, string brand, string model, string network, string serialNumber);

        /// <summary>
        /// 编辑设备
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_EditMobileInfo(string id, string phoneNumber, string brand, string model, string network, string serialNumber);

        /// <summary>
        /// 删除设备
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_DeleteMobileInfo(string id);
        #endregion

        #region 5.4.1.4. 连接到设备用户
        /// <summary>
        /// 通过设备查找用户
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_GetUserByManage(string id);

        /// <summary>
        /// 连接到设备用户
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message M_EditConnectUser(System.IO.Stream requestStream);
        #endregion
        #endregion
        #endregion
        #endregion

        #region 08. 服务设置模块

        #region 8.1. 模块管理模块

        #region 8.1.1. 参数配置文件操作C控制器 - 线（模块管理）
        /// <summary>
        /// 获取参数配置文件内容
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message C_GetCSModuleTree(string userMode, string select, string subSystemValue, string subSystemName);
        #endregion

        #region 8.1.2. 角色C控制器 - 线（整体权限）
        #region 8.1.2.1. 添加角色
        /// <summary>
        /// 添加角色
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message C_AddRole(string roleName, string region, string description, string subSystemValue);
        #endregion

        #region 8.1.2.2. 编辑角色
        /// <summary>
        /// 编辑角色
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message C_EditRole(string roleID, string roleName, string region, string description);
        #endregion

        #region 8.1.2.3. 删除角色
        /// <summary>
        /// 删除角色
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message C_DeleteRole(string roleID);
        #endregion

        #region 8.1.2.4. 通过角色查找用户
        /// <summary>
        /// 通过角色查找用户
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message C_GetUserByRole(string roleID);

        /// <summary>
        /// 角色指派成员
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message C_ChooseUserToRole(System.IO.Stream requestStream);
        #endregion
        #endregion
        #endregion

        #region 8.2. 数据管理模块

        #region 8.2.1. 参数配置文件操作D控制器 - 线
        /// <summary>
        /// 获取参数配置文件内容
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_GetDataModuleTree(string userMode);
        #endregion

        #region 8.2.2. 发布矢量服务V控制器 - 线
        #region 8.2.2.1. 获取SuperMap矢量列表
        /// <summary>
        /// 获取SuperMap矢量列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_GetVectorService(string key);
        #endregion

        #region 8.2.2.2. 获取SuperMap三维场景列表
        /// <summary>
        /// 获取SuperMap三维场景列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_GetThreeDService();
        #endregion

        #region 8.2.2.3. 发布SuperMap 桌面 三维服务
        /// <summary>
        /// 发布SuperMap 桌面 三维服务
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_PublicThreeDService(string IGSServerName, string IP, string Port, string Describe, string PublishTime);
        #endregion

        #region 8.2.2.4. 删除SuperMap 桌面 三维服务
        /// <summary>
        /// 删除SuperMap 桌面 三维服务
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_DeleteThreeDService(string IGSServerName);
        #endregion

        #region 8.2.2.5. 获取SuperMap 桌面 地图列表
        /// <summary>
        /// 获取SuperMap 桌面 地图列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_GetGISServerMapList(string GISServerIP, int GISServerPort);
        #endregion

        #region 8.2.2.6. 获取SuperMap 瓦片 发布的瓦片列表
        /// <summary>
        /// 获取SuperMap 瓦片 发布的瓦片列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_GetTileServerTileList(string TileServerIP, int TileServerPort);
        #endregion

        #region 8.2.2.7. 发布矢量服务
        /// <summary>
        /// 发布矢量服务
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_PublicVectorService(string GISServerIP, int GISServerPort, string projectName, string serviceName, string description);
        #endregion

        #region 8.2.2.8. 发布矢量服务发布日志
        /// <summary>
        /// 发布矢量服务发布日志
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_GetPublishVectorLog();

        /// <summary>
        /// 删除矢量服务发布日志
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_DeletePublishVectorLog();
        #endregion

        #region 8.2.2.9. 删除Supermap 矢量
        /// <summary>
        /// 删除Supermap 矢量
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_DeleteVectorService(string serviceName);
        #endregion

        #region 8.2.2.10. 获取SuperMap矢量配置路径
        /// <summary>
        /// 获取SuperMap矢量配置路径
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_GetVectorIP();
        #endregion

        #region 8.2.2.11. 获取IMS瓦片服务列表
        /// <summary>
        /// 获取SuperMap IMS瓦片服务列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_GetIMSTileService(string key);
        #endregion

        #region 8.2.2.12. 获取IMS 瓦片 IMS发布的瓦片列表
        /// <summary>
        /// 获取IMS 瓦片 IMS发布的瓦片列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_GetIMSServerTileList(string TileServerIP, int TileServerPort);
        #endregion

        #region 8.2.2.13. 发布IMS瓦片服务
        /// <summary>
        /// 发布IMS瓦片服务
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_PublicIMSTileService(string GISServerIP, int GISServerPort, string projectName, string serviceName, string description);
        #endregion

        #region 8.2.2.14. 删除Supermap IMS 瓦片
        /// <summary>
        /// 删除Supermap IMS 瓦片
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_DeleteIMSTileService(string serviceName);
        #endregion

        #region 8.2.2.15. 获取SuperMap IMS瓦片配置路径
        /// <summary>
        /// 获取SuperMap IMS瓦片配置路径
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_GetIMSTileIP();
        #endregion

        #region 8.2.2.16. 获取CIV瓦片服务列表
        /// <summary>
        /// 获取SuperMap CIV瓦片服务列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_GetCIVTileService(string key);
        #endregion

        #region 8.2.2.17. 发布CIV瓦片服务
        /// <summary>
        /// 发布CIV瓦片服务
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_PublicCIVTileService(string GISServerIP, int GISServerPort, string projectName, string serviceName, string description);
        #endregion

        #region 8.2.2.18. 删除Supermap CIV 瓦片
        /// <summary>
        /// 删除Supermap CIV 瓦片
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_DeleteCIVTileService(string serviceName);
        #endregion

        #region 8.2.2.19. 获取SuperMap CIV瓦片配置路径
        /// <summary>
        /// 获取SuperMap CIV瓦片配置路径
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_GetCIVTileIP();
        #endregion

        #region 8.2.2.20. 获取组合瓦片服务延伸层级
        /// <summary>
        /// 获取组合瓦片服务延伸层级
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_GetExtendLevel(string serviceName);
        #endregion

        #region 8.2.2.21. 保存组合瓦片服务延伸层级
        /// <summary>
        /// 保存组合瓦片服务延伸层级
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_SetExtendLevel(string serviceName, int extendLevel);
        #endregion

        #region 8.2.2.22. 获取已发布的组合瓦片服务列表
        /// <summary>
        /// 获取已发布的组合瓦片服务列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_GetTileServiceListForCombined();
        #endregion

        #region 8.2.2.23. 获取指定单服务的层级信息
        /// <summary>
        /// 获取指定单服务的层级信息
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_GetTileServiceLevelInfo(string serviceName);
        #endregion

        #region 8.2.2.24. 发布组合瓦片服务
        /// <summary>
        /// 发布组合瓦片服务
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_PublicCombinedTileService(string fMapServerName, int fMapServerMin, int fMapServerMax, string sMapServerName, int sMapServerMin, int sMapServerMax, string combinedTileServiceName, string description);
        #endregion
        #endregion

        #region 8.2.3. 发布数据服务S控制器 - 线
        #region 8.2.3.1. 七参数配置
        ///<summary>
        ///读取七参数配置，如果是空配置文件，添加默认配置
        ///</summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_GetSevenParamsConfig();

        ///<summary>
        ///修改转换类型
        ///</summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_ChangeTransType(string transType);

        /// <summary>
        /// 保存七参数配置
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(UriTemplate = "D_SaveSevenParamsConfig?ellipseType={ellipseType}&transType={transType}&middleLine={middleLine}&rev={rev}")]
        System.ServiceModel.Channels.Message D_SaveSevenParamsConfig(string ellipseType, string transType, string middleLine, string rev, System.IO.Stream requestStream);
        #endregion

        #region 8.2.3.2. 元数据服务管理
        ///<summary>
        ///元数据服务预览，展开
        ///</summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_GetMetaDataPreview(string serviceName, bool expandAll);

        ///<summary>
        ///图层成果预览
        ///</summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_GetLayerMetaDataPreview(string serviceName, int layerID, bool expandAll);
        #endregion

        #region 8.2.3.3. 获取图层列表
        /// <summary>
        /// 获取图层列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_GetLayerList(string serviceName);
        #endregion
        #endregion

        #region 8.2.4. 字典服务S控制器 - 线
        #region 8.2.4.1. 数据字典
        ///<summary>
        ///获取字典数据列表
        ///</summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_GetDataDictionaryList(string nodeID);

        ///<summary>
        ///获取顶层节点信息
        ///</summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_GetDataDictionaryTopOne();

        ///<summary>
        ///修改字典节点
        ///</summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_EditDataDictionary(string nodeID, string nodeName, string nodeValue);

        ///<summary>
        ///添加字典节点
        ///</summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_AddDataDictionary(string nodeID, string nodeName, string nodeValue);

        ///<summary>
        ///删除字典节点
        ///</summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_DeleteDataDictionary(string nodeID);

        ///<summary>
        ///数据字典项拖拽
        ///</summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_ChangeDataDictionaryOrder(string multiselect);

        ///<summary>
        ///查找数据字典项
        ///</summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_FindDataDictionaryItem(string key);

        /// <summary>
        /// 数据字典导出
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.IO.Stream D_GetDataDictionaryExport();

        /// <summary>
        /// 数据字典导入
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message D_ImportDataDictionary(System.IO.Stream requestStream);

        ///<summary>
        ///添加常用字典
        ///</summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_AddCommonDataDictionary(string nodeName, string nodeValue);
        #endregion

        #region 8.2.4.2. 数据库修复
        /// <summary>
        /// 验证数据库数据完整性
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_DataValid();

        /// <summary>
        /// 数据库修复
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_FixDataBase();
        #endregion

        #region 8.2.4.3. 表格数据服务（数据转换界面）
        /// <summary>
        /// 获取已发布数据库表列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_GetTableDataService(string key);

        /// <summary>
        /// 获取数据表列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_GetDataBaseTableList(string ip, string dbName, string userName, string password, string keyID);

        /// <summary>
        /// 获取字段名称列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_GetTableDataFieldList(string ip, string dbName, string userName, string password, string tableName, string keyID);

        /// <summary>
        /// 发布表格数据服务
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message D_PublicTableDataService(System.IO.Stream requestStream);

        /// <summary>
        /// 获取字典字段信息
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_GetFieldInfo(string ip, string dbName, string userName, string password, string tableName, string fieldName, string serviceName, string keyID);

        /// <summary>
        /// 获取已发布服务信息
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_GetTableDataByServiceName(string serviceName);

        /// <summary>
        /// 编辑发布的字典服务
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message D_EditTableDataService(System.IO.Stream requestStream);

        /// <summary>
        /// 删除表格数据服务
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_DeleteTableDataService(string serviceName);
        #endregion

        #region 8.2.4.4. MongoDB数据字典
        /// <summary>
        /// 获取字典数据列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_GetMongoDBDataDictionaryList();

        /// <summary>
        /// 获取指定字典数据
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_GetMongoDBDataDictionary(string key);

        /// <summary>
        /// 添加字典节点
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_AddMongoDBDataDictionary(string description, string label, string key, string value);

        /// <summary>
        /// 编辑字典节点
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_EditMongoDBDataDictionary(int id, string description, string label, string key, string value);

        /// <summary>
        /// 删除字典节点
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_DeleteMongoDBDataDictionary(string key);

        /// <summary>
        /// 初始化MongoDB数据字典
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_InitMongoDBDataDictionary();

        /// <summary>
        /// 添加常用服务公共根节点
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_AddDataDictionaryToTop(string nodeName, string nodeValue);
        #endregion

        #region 8.2.4.5. 微服务管理（数据字典中对微服务的处理）
        /// <summary>
        /// 获取应用方案中微服务配置文件是否存在
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_CheckMicroService();

        /// <summary>
        /// 获取微服务列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_GetMicroServiceList();

        /// <summary>
        /// 添加微服务Url相关服务
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_AddMicroServiceUrl(string nodeName, string nodeValue);

        /// <summary>
        /// 启动指定guid的微服务
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_StartMicroService(string guid);

        /// <summary>
        /// 停止指定guid的微服务
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_StopMicroService(string guid);

        /// <summary>
        /// 重新启动指定guid的微服务
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_ReStartMicroService(string guid);

        /// <summary>
        /// 启动指定微服务的网站
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_StartMicroServiceSite(string name);

        /// <summary>
        /// 停止指定微服务的网站
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_StopMicroServiceSite(string name);

        /// <summary>
        /// 重启指定微服务的网站
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_RestartMicroServiceSite(string name);

        /// <summary>
        /// 销毁指定微服务的网站
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_DestroyMicroServiceSite(string name);

        /// <summary>
        /// 添加微服务网站
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_AddMicroServiceSite(string name, string path, string port);

        /// <summary>
        /// 检查该端口是否可用
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_CheckMicroServicePort(string port);

        /// <summary>
        /// 递归向下读取指定文件夹下一级目录的信息
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_GetDirectories(string directory);
        #endregion
        #endregion
        #endregion

        #region 8.3. 信息管理模块

        #region 8.3.1. 参数配置文件操作I控制器 - 线
        /// <summary>
        /// 获取参数配置文件内容
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message I_GetServiceModuleTree(string userMode);
        #endregion

        #region 8.3.2. 公共配置文件操作I控制器 - 线
        #region 8.3.2.1. 服务集成配置文件操作
        /// <summary>
        /// 获取服务集成配置文件操作
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message I_GetServiceConfig(string fileName);

        /// <summary>
        /// 设置服务集成配置文件操作
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(UriTemplate = "I_SetServiceConfig?fileName={fileName}")]
        System.ServiceModel.Channels.Message I_SetServiceConfig(string fileName, System.IO.Stream requestStream);
        #endregion

        #region 8.3.2.2. 刷新已发布地图服务缓存
        /// <summary>
        /// 刷新已发布地图服务缓存
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message I_RefreshMapServiceCache();
        #endregion
        #endregion
        #endregion

        #region 8.4. 工具管理模块

        #region 8.4.1. 参数配置文件操作T控制器 - 线（工具管理）
        /// <summary>
        /// 获取参数配置文件内容
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message T_GetToolModuleTree(string userMode);

        #region 8.4.1.1. OMS数据转储配置
        /// <summary>
        /// 获取OMS数据转储配置文件
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message T_GetOMSConfig(string fileName);

        /// <summary>
        /// 设置OMS数据转储配置文件
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(UriTemplate = "T_SetOMSConfig?fileName={fileName}")]
        System.ServiceModel.Channels.Message T_SetOMSConfig(string fileName, System.IO.Stream requestStream);
        #endregion
        #endregion

        #region 8.4.2. 数据库控制器DB
        ///<summary>
        ///保存数据库
        ///</summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message T_SaveDataBase(string force);

        ///<summary>
        ///数据库备份列表
        ///</summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message T_GetDatabaseBackup(string IP, string dbName);

        /// <summary>
        /// 获取数据库备份信息
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message T_GetDatabaseBackupNew(string IP, string dbName, int start, int limit);

        ///<summary>
        ///下载数据库备份文件
        ///</summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.IO.Stream T_GetDatabaseBackupDownload(int ID);

        ///<summary>
        ///删除数据库备份
        ///</summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message T_DeleteDatabaseBackup(int ID);

        ///<summary>
        ///应用数据库备份
        ///</summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message T_ApplyDatabaseBackup(int ID);

        /// <summary>
        /// 上传数据库备份文件
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message T_UploadDatabaseBackup(System.IO.Stream requestStream);
        #endregion

        #region 8.4.3. 文件控制器File
        /// <summary>
        /// 文件备份列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message T_GetFileBackup(string fileName);

        /// <summary>
        /// 获取文件备份信息
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message T_GetFileBackupNew(string fileName, int start, int limit);

        /// <summary>
        /// 文件备份对应的还原列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message T_GetFileBackupCompare(int ID);

        /// <summary>
        /// 删除文件备份
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message T_DeleteFileBackup(int ID);

        /// <summary>
        /// 应用文件备份
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message T_ApplyFileBackup(int ID);

        /// <summary>
        /// 处理文件下载
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message T_GetFileOpen(string path);

        /// <summary>
        /// 文件上传文件夹压缩下载
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message T_GetDirectoryCompress(string directory);

        /// <summary>
        /// 上传文件
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(UriTemplate = "T_UploadFile?directory={directory}")]
        System.ServiceModel.Channels.Message T_UploadFile(string directory, System.IO.Stream requestStream);

        /// <summary>
        /// 删除文件
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message T_DeleteFile(string filePath);

        /// <summary>
        /// 获取指定目录的大小
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message T_GetDirectorySize(string directory);
        #endregion
        #endregion
        #endregion

        #region 09. 案件管理模块

        #region 9.1. 公共操作
        /// <summary>
        /// 角色拖拽
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CP_DragRole(string roleID, string newParentID, string roleList);

        /// <summary>
        /// 下载文件
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.IO.Stream CP_DownLoadFile(string path);

        /// <summary>
        /// 获取案件管理状态
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_GetCaseMangerState();
        #endregion

        #region 9.2. 表管理
        /// <summary>
        /// 加载表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_LoadTable(string filter);

        /// <summary>
        /// 数据库升级
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_Upgrade();

        /// <summary>
        /// 修复数据库
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_UpdateDataBase();

        /// <summary>
        /// 创建表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_CreateTable(string tableType, string tableName, string alias);

        /// <summary>
        /// 加载表字段
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_LoadFields(string tableName);

        /// <summary>
        /// 添加字段
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_AddFields(string tableName, string fieldNames);

        /// <summary>
        /// 加载未挂接的表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_LoadUnattachedTables();

        /// <summary>
        /// 添加表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_AddTables(string tableName, string alias, string fieldNames);

        /// <summary>
        /// 获取表信息
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_GetTableInfo(string tableName);

        /// <summary>
        /// 更新表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_UpdateTable(int tableID, string tableName, string tableStyle, string alias, string interfaceName, string officeTmpl);

        /// <summary>
        /// 移除表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_RemoveTable(int tableID, bool removeFields);

        /// <summary>
        /// 检查表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_CheckTables();

        /// <summary>
        /// 重新加载字段
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_ReloadFields(string tableName);

        /// <summary>
        /// 加载字段别名
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_LoadFieldAlias(string tableName);

        /// <summary>
        /// 粘贴文本
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_Pastetxt(string pastetxt, string pasteSpilter);

        /// <summary>
        /// 移除字段
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_RemoveFields(string fieldIDs);

        /// <summary>
        /// 加载事件类型
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_LoadEventType();

        /// <summary>
        /// 加载异常值页面
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_LoadExceptionPage(string selectionIds);

        /// <summary>
        /// 编辑异常值
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_EditExceptionValue(string exceptionValue, string exceptionEvent, string fieldIDs);

        /// <summary>
        /// 加载分组
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_LoadGroup(string tableName);

        /// <summary>
        /// 按分组加载字段
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_LoadFieldsByGroup(string tableName, string groupName);

        /// <summary>
        /// 修改排序
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message CM_Table_ChangeOrder(System.IO.Stream requestStream);

        /// <summary>
        /// 获取字段
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_GetField(int fieldID);

        /// <summary>
        /// 更新字段
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message CM_Table_UpdateFields(System.IO.Stream requestStream);

        /// <summary>
        /// 获取同步表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_GetSyncTables();

        /// <summary>
        /// 加载同步表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_LoadSyncTables();

        /// <summary>
        /// 重新加载同步表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_ReloadSyncTable(string connectionString, bool checkboxHide);

        /// <summary>
        /// 解析连接
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_Parse(string connectionString);

        /// <summary>
        /// 获取数据库列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_GetDataBaseList(string datasource, string userid, string password, string keyID);

        /// <summary>
        /// 同步确认
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_SyncConfirm(string connectionString, string selectSyncs, bool removeExtraFields, bool changeFieldType, bool reduceFieldLength);

        /// <summary>
        /// 开始同步
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_StartSync(string connectionString, string selectSyncs, bool removeExtraFields, bool changeFieldType, bool reduceFieldLength);

        /// <summary>
        /// 重新加载转换字段
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_ReloadTransformFields();

        /// <summary>
        /// 获取转换配置
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_transSetConfig();

        /// <summary>
        /// 测试转换
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_TestTrans(string transConfig, string sourceCoord);

        /// <summary>
        /// 完成转换配置
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_CompleteSetConfig(string transConfig);

        /// <summary>
        /// 测试模式
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_TestMode(string transTask, bool textMode);

        /// <summary>
        /// 加载报表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_LoadReports();

        /// <summary>
        /// 获取报表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_GetReport(string reportId, string vf);

        /// <summary>
        /// 获取连接
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_GetConnects();

        /// <summary>
        /// 操作报表过滤条件
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_OperateFilter(string reportId, string filterIndex, string strFilter);

        /// <summary>
        /// 重新加载子句
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message CM_Table_ReloadClauses(System.IO.Stream requestStream);

        /// <summary>
        /// 检查表达式
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message CM_Table_CheckExpress(System.IO.Stream requestStream);

        /// <summary>
        /// 预览
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message CM_Table_Preview(System.IO.Stream requestStream);

        /// <summary>
        /// 表达式变更
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message CM_Table_ExpressChange(System.IO.Stream requestStream);

        /// <summary>
        /// 操作报表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message CM_Table_OperateReport(System.IO.Stream requestStream);

        /// <summary>
        /// 移除报表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_RmoveReport(string reportIDs);
        #endregion

        #region 9.3. 台账管理
        /// <summary>
        /// 加载台账
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Ledger_LoadLedgers();

        /// <summary>
        /// 查询台账
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Ledger_QueryLedgers(int ledgerId);

        /// <summary>
        /// 操作台账
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message CM_Ledger_OperateLedger(System.IO.Stream requestStream);

        /// <summary>
        /// 加载台账表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Ledger_LoadLedgerTable();

        /// <summary>
        /// 移除台账
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Ledger_RmoveLedger(string ledgerId);

        /// <summary>
        /// 台账排序
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Ledger_ReOrder(string ledgerIds);
        #endregion

        #region 9.4. 事件管理
        /// <summary>
        /// 加载业务类型
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Event_LoadBusinessType();

        /// <summary>
        /// 加载事件表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Event_LoadEventTable();

        /// <summary>
        /// 加载事件类型表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Event_LoadEventTypeTable();

        /// <summary>
        /// 加载事件字段
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Event_LoadEventFields(string tableName);

        /// <summary>
        /// 添加事件表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message CM_Event_AddEventTable(System.IO.Stream requestStream);

        /// <summary>
        /// 加载部门与角色
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Event_LoadDepartmentAndRoles();

        /// <summary>
        /// 编辑事件表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message CM_Event_EditEventTable(System.IO.Stream requestStream);

        /// <summary>
        /// 查询事件类型
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Event_QueryEventType(int eventTypeId);

        /// <summary>
        /// 移除事件表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Event_RemoveEventTable(string eventTypeIDs);

        /// <summary>
        /// 事件类型排序
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Event_ReOrder(string eventTypeIDs);

        /// <summary>
        /// 加载事件流程
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Event_LoadEvenFlows(int eventTypeId);

        /// <summary>
        /// 事件流程排序
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Event_ReorderEventFlows(string eventFlowIds);

        /// <summary>
        /// 重新加载流程
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Event_ReloadFlows(int eventTypeId);

        /// <summary>
        /// 加载流程
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Event_LoadFlows();

        /// <summary>
        /// 添加事件流程
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Event_AddEvenFlow(int eventTypeId, string flowName, string roles, int order);

        /// <summary>
        /// 移除事件流程
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Event_RemoveEvenFlow(string eventFlowIds);

        /// <summary>
        /// 编辑事件流程
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Event_EditEvenFlow(int eventTypeId, int eventFlowId, string roles);

        /// <summary>
        /// 重新加载流程节点
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Event_ReloadFlowNodes(string flowName);

        /// <summary>
        /// 获取流程
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Event_GetFlow(string flowName);

        /// <summary>
        /// 加载流程节点的表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Event_LoadTables(int flowNodeId);

        /// <summary>
        /// 加载回退节点
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Event_LoadRollbackNodes(int flowNodeId);

        /// <summary>
        /// 加载反馈
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Event_LoadFeedbacks();

        /// <summary>
        /// 编辑流程节点扩展
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Event_EditFlowNodeExtend(int flowNodeId, string nodeExtend);

        /// <summary>
        /// 获取流程节点
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Event_GetFlowNode(int flowNodeId);

        /// <summary>
        /// 移除流程节点扩展
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Event_RemoveFlowNodeExtend(int flowNodeExtendID);

        /// <summary>
        /// 重新加载事件扩展页面
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Event_ReloadEventExtendPages(string eventName);

        /// <summary>
        /// 获取事件扩展页面
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Event_GetEventExtendPage(int eventExtendPageId);

        /// <summary>
        /// 操作事件扩展页面
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Event_OperateEventExtendPage(string strEventExtendPage);

        /// <summary>
        /// 移除事件扩展页面
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Event_RemoveEventExtendPage(int eventExtendId);

        /// <summary>
        /// 事件扩展页面排序
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Event_ReorderEventExtendPages(string eventExtendPageIDs);
        #endregion

        #region 9.5. 流程管理
        /// <summary>
        /// 重新加载流程
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Flow_ReloadFlows();

        /// <summary>
        /// 获取流程
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Flow_GetFlow(int flowId);

        /// <summary>
        /// 编辑流程
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Flow_EditFlow(int flowId, string strFlow);

        /// <summary>
        /// 移除流程扩展
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Flow_RemoveFlowExtend(int flowExtendID);

        /// <summary>
        /// 流程排序
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Flow_ReOrder(string flowIDs);

        /// <summary>
        /// 重新加载流程节点扩展页面
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Flow_ReloadFlowNodeExtendPages(int flowNodeId);

        /// <summary>
        /// 获取流程节点扩展页面
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Flow_GetFlowNodeExtendPage(int flowNodeExtendPageId);

        /// <summary>
        /// 操作流程节点扩展页面
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Flow_OperateFlowNodeExtendPage(string strFlowNodeExtendPage, int flowNodeId);

        /// <summary>
        /// 移除流程节点扩展页面
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Flow_RemoveFlowNodeExtendPage(int flowNodeExtendId);

        /// <summary>
        /// 流程节点扩展页面排序
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Flow_ReorderFlowNodeExtendPages(string flowNodeExtendPageIDs);

        /// <summary>
        /// 重新加载流程定时器
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Flow_ReloadFlowTimers(string flowName);

        /// <summary>
        /// 重新加载流程节点
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Flow_ReloadFlowNodes(int flowId);

        /// <summary>
        /// 重新加载时限
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Flow_ReloadTimeLimit(string flowNodeTableName);

        /// <summary>
        /// 操作流程定时器
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Flow_OperateFlowTimer(string strFlowTimer);

        /// <summary>
        /// 移除流程定时器
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Flow_RemoveFlowTimer(int flowTimerID);

        /// <summary>
        /// 获取流程连接
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Flow_GetFlowLink(int flowId);

        /// <summary>
        /// 获取事件表与案件表名称
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Flow_GetEventAndCaseTableNames(string flowName, string onlyCaseTable);
        #endregion

        #region 9.6. 反馈管理
        /// <summary>
        /// 加载过滤反馈
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Feedback_LoadFilterFeedbacks();

        /// <summary>
        /// 查询反馈
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Feedback_QueryFeedback(int fbId);

        /// <summary>
        /// 加载业务名称
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Feedback_LoadBuinessName();

        /// <summary>
        /// 加载设备业务名称
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Feedback_LoadBuinessNameForEquipment();

        /// <summary>
        /// 加载反馈表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Feedback_LoadFeedbackTables();

        /// <summary>
        /// 加载反馈事件
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Feedback_LoadFeedbackEvent();

        /// <summary>
        /// 加载事件字段
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Feedback_LoadEventFields(string eventTableName, string distinctFields);

        /// <summary>
        /// 加载事件与案件字段
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Feedback_LoadEventAndCaseFields(string tableNames, string distinctFields);

        /// <summary>
        /// 加载过滤字段
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Feedback_LoadFilterField(string buinessName);

        /// <summary>
        /// 加载设备
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Feedback_LoadEquipment(string buinessName);

        /// <summary>
        /// 加载部件
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Feedback_LoadPart(string buinessName);

        /// <summary>
        /// 操作反馈
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message CM_Feedback_OperateFeedback(System.IO.Stream requestStream);

        /// <summary>
        /// 移除反馈
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Feedback_RemoveFeedback(string feedbackIDs);

        /// <summary>
        /// 加载设备反馈
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Feedback_LoadEquipmentFeedbacks();

        /// <summary>
        /// 加载反馈表字段
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Feedback_LoadFields(string feedbackTableName);

        /// <summary>
        /// 加载反馈类型
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Feedback_LoadFeedbackType();

        /// <summary>
        /// 加载巡检反馈
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Feedback_LoadPatrolFeedbacks();

        /// <summary>
        /// 查询巡检反馈
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Feedback_QueryPatrolFeedback(int fbId);

        /// <summary>
        /// 操作巡检反馈
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message CM_Feedback_OperatePatrolFeedback(System.IO.Stream requestStream);

        /// <summary>
        /// 移除巡检反馈
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Feedback_RemovePatrolFeedback(string patrolFeedbackIDs);

        /// <summary>
        /// 修改巡检反馈排序
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Feedback_ChangPatrolOrder(string patrolOrder);

        /// <summary>
        /// 加载作业反馈
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Feedback_LoadJobFeedbacks();

        /// <summary>
        /// 查询作业反馈
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Feedback_QueryJobFeedback(int fbId);

        /// <summary>
        /// 操作作业反馈
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message CM_Feedback_OperateJobFeedback(System.IO.Stream requestStream);

        /// <summary>
        /// 移除作业反馈
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Feedback_RemoveJobFeedback(string jobFeedbackIDs);
        #endregion

        #region 9.7. 业务管理
        /// <summary>
        /// 重新加载养护
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Business_ReloadCurings();

        /// <summary>
        /// 查询养护
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Business_QueryCurings(int curingId);

        /// <summary>
        /// 移除养护
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Business_RemoveCurings(string curingIds);

        /// <summary>
        /// 加载台账表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Business_LoadLedgerTables();

        /// <summary>
        /// 加载任务表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Business_LoadTaskTables();

        /// <summary>
        /// 检查关联事件
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Business_CheckRelative(string curingName, string relativeEventText);

        /// <summary>
        /// 加载关联事件
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Business_LoadRelativeEvents(string selectedEvents);

        /// <summary>
        /// 添加或编辑养护
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message CM_Business_AddOrEidtCuring(System.IO.Stream requestStream);

        /// <summary>
        /// 获取养护材料
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Bussiness_GetCuringMaterials();

        /// <summary>
        /// 检查反馈
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Business_CheckFeedback(string ledgerTable);

        /// <summary>
        /// 加载设备反馈
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Business_LoadEquipmentFeedbacks(string curingName);

        /// <summary>
        /// 加载过滤反馈
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Business_LoadFilterFeedbacks(string curingName);

        /// <summary>
        /// 重新加载台账
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Business_ReloadLedger();

        /// <summary>
        /// 查询台账
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Business_QueryLedger(int ledgerId);

        /// <summary>
        /// 移除台账
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Business_RemoveLedgers(string ledgerIds);

        /// <summary>
        /// 添加或编辑台账
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message CM_Business_AddOrEidtLedger(System.IO.Stream requestStream);
        #endregion
        #endregion

        #region 11. 行业WebGIS模块
        #region 11.1. 模块管理模块
        #region 11.1.1. 参数配置文件操作WEB4控制器 - 线（模块管理）
        /// <summary>
        /// WebGIS实例模式，获取模块树
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_GetWeb4ModuleTree(string userMode, string select);
        #endregion

        #region 11.1.2. WebGIS方案控制器W4
        #region 11.1.2.1. 添加应用方案
        /// <summary>
        /// 获取方案列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_GetSolutionList();
        /// <summary>
        /// 切换解决方案
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_ChangeSolution(string solution);
        #endregion

        #region 11.1.2.2. 校验方案
        /// <summary>
        /// 校验方案
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_CheckSolution();
        #endregion
        #endregion

        #region 11.1.3. 对象关系S控制器 - 线（模块管理）
        /// <summary>
        /// 初始化或更新数据库
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_InitDBv4(string ip, string dbName, string userName, string password, string keyID);
        #endregion

        #region 11.1.4. 驻守地W4控制器（驻守地管理）
        #region 11.1.4.1. 添加驻守地
        /// <summary>
        /// 添加驻守地
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_AddStation(string stationName, string description);
        #endregion
        #endregion

        #region 11.1.5. 参数配置文件操作WEB4控制器 - 线（模块管理）
        /// <summary>
        ///  获取所有图片
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_GetAllImageForIcon();

        /// <summary>
        ///  获取所有图片
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_GetAllImageForLogo();

        /// <summary>
        ///  获取所有图片
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_GetAllImageForBg();

        /// <summary>
        /// 返回数据流中图片类型为png,jpeg
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.IO.Stream W4_GetImage(string imagePath);

        /// <summary>
        /// 返回数据流中图片类型为gif
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.IO.Stream W4_GetImage2(string imagePath);

        /// <summary>
        ///  遍历文件夹图片文件
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_GetImageOrderByFile(float maxLength, string path);

        /// <summary>
        ///  获取登录页(一个或多个)
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_GetLoginPage();
        #endregion

        #region 11.1.6. 站点列表控制器W4
        #region 11.1.6.1. 添加站点
        /// <summary>
        /// 添加站点
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message W4_AddWebsite(System.IO.Stream requestStream);

        /// <summary>
        /// 编辑站点
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message W4_EditWebsite(System.IO.Stream requestStream);

        /// <summary>
        /// 获取指定标题的站点信息
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_GetWebsite(string title);

        /// <summary>
        ///  读取配置文件内容
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_GetInitConfig();
        #endregion
        #endregion

        #region 11.1.7. 服务控制器W4
        #region 11.1.7.1. 配置信息文件操作W4服务控制器
        #region 11.1.7.1.1. 设置巡查新增设施服务路径〈inittconfig.json 的pointpath>
        /// <summary>
        /// 获取巡查新增设施服务路径<pointpath>
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_GetPointPath();

        /// <summary>
        /// 设置巡查新增设施服务路径<pointpath>
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_SetPointPath(string newPath);
        #endregion

        #region 11.1.7.1.2. 设置巡查功能——新增设施服务路径<inittconfig.json 的pointpath3>
        /// <summary>
        /// 获取巡查功能——新增设施服务路径<pointpath3>
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_GetPointPathFor3();

        /// <summary>
        /// 设置巡查功能——新增设施服务路径<pointpath3>
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_SetPointPathFor3(string newPath, string oldPath);
        #endregion
        #endregion

        #region 11.1.7.2. 配置信息的底图服务管理（id为4，layerjson）
        /// <summary>
        /// 返回配置文件的内容
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_GetMapInit();
        #endregion

        #region 11.1.7.3. 配置信息的底图服务管理:底图管理
        #region 11.1.7.3.1. 获取底图配置和具体底图
        /// <summary>
        /// 获取所有瓦片图层
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_GetTileList(string token);
        #endregion

        #region 11.1.7.3.2. 底图设置
        /// <summary>
        /// 底图设置
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_SetBaseMapConfig(string oldLabel, string label, string servicename, string type, string visible, string alpha, string url, string proxyurl, string icon, string token);
        #endregion

        #region 11.1.7.3.3. 删除底图
        /// <summary>
        /// 删除底图配置
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_DeleteBaseMapLayer(string label, string token);
        #endregion

        #region 11.1.7.3.4. 获取底图-图层
        /// <summary>
        /// 获取底图服务
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_GetBaseMapLayer(string token);
        #endregion

        #region 11.1.7.3.5. 底图拖拽
        /// <summary>
        /// 底图拖拽
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_ChangeBaseMapLayerOrder(string multiselect, string token);
        #endregion
        #endregion

        #region 11.1.7.4. 配置信息的专题图服务管理:专题图管理
        #region 11.1.7.4.1. 获取专题图配置和具体专题图
        /// <summary>
        /// 获取专题图配置
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_GetOperationalMapConfig(string token);

        /// <summary>
        /// 获取所有动态矢量图层
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_GetVectorList(string token);
        #endregion

        #region 11.1.7.4.2. 专题图设置
        /// <summary>
        /// 专题图设置
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_SetOperationalMapConfig(string oldLabel, string label, string servicename, string type, string visible, string alpha, string url, string proxyurl, string icon, string token);
        #endregion

        #region 11.1.7.4.3. 删除专题图
        /// <summary>
        /// 删除专题图设置
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_DeleteOperationalMapLayer(string label, string token);
        #endregion

        #region 11.1.7.4.4. 获取专题图-图层
        /// <summary>
        /// 获取专题图服务
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_GetOperationalMapLayer(string token);
        #endregion

        #region 11.1.7.4.5. 专题图拖拽
        /// <summary>
        /// 专题图拖拽
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_ChangeOperationalMapLayerOrder(string multiselect, string token);
        #endregion

        #region 11.1.7.4.6. 获取专题图管线矢量服务
        /// <summary>
        /// 获取专题图管线矢量服务
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_GetOperationalVector(string subSystemValue);
        #endregion

        #region 11.1.7.4.7. 修改注记服务状态
        /// <summary>
        /// 修改注记服务状态
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_ChangeAnnotation(string label, string annotation);
        #endregion
        #endregion

        #region 11.1.7.5. 地图服务控制器
        #region 11.1.7.5.1. 获取地图范围
        /// <summary>
        /// 获取地图范围
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_GetMapExtent();

        /// <summary>
        /// 获取地图范围
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_GetMapExtentByServiceName(string serviceName);
        #endregion

        #region 11.1.7.5.2. 设置地图范围
        /// <summary>
        /// 设置地图范围
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_SetMapExtent(string mapExtent, string city);
        /// <summary>
        /// 设置管线服务图层
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_SetPipeNetLayer(string label);
        #endregion
        #endregion

        #region 11.1.7.6. 获取ImageStationIcon文件夹下的所有图片
        /// <summary>
        /// 获取ImageStationIcon文件夹下的所有图片
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_GetAllImageForChildStationIcon();
        #endregion

        #region 11.1.7.7. 获取子站点的位置信息
        /// <summary>
        /// 获取子站点的位置信息
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_GetChildStationLocation();
        #endregion

        #region 11.1.7.8. 添加子站点
        /// <summary>
        /// 添加子站点
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_AddChildWebsite(string webSiteName, string icon, string subSystemCatalog, string client);

        /// <summary>
        /// 获取子站点信息
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_GetChildrenWebsiteInfo(string childrenWebsiteID);

        /// <summary>
        /// 更新子站点信息
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_UpdateChildWebsite(string childrenWebsiteID, string webSiteName, string icon, string subSystemCatalog, string client, string oldPageUrl, string relatedRoleList);
        #endregion

        #region 11.1.7.9. 拖拽子菜单
        /// <summary>
        /// 拖拽子菜单
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_DragChildWebsite(string menuList);
        #endregion

        #region 11.1.7.10. 删除
        /// <summary>
        /// 删除指定的clientID站点
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_DeleteWebsite(string client, string childIDs);
        #endregion

        #region 11.1.7.11. 拖拽单个地图
        /// <summary>
        /// 拖拽单个地图
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message Web4_DragSingleWebsite(string client, string afterClient);
        #endregion
        #endregion

        #region 11.1.8. 菜单控制器W4
        #region 11.1.8.1. 菜单管理

        #region 11.1.8.1.1. 删除菜单
        /// <summary>
        /// 删除菜单
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_DeleteMenu(string menuID, string subSystemValue);
        #endregion

        #region 11.1.8.1.2. 添加菜单（生成菜单端的txt文件）
        /// <summary>
        /// 生成菜单端的txt文件
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_AddMenu(string parentID, string menuName, string pageUrl, string imageUrl, string config, string subSystemValue, string relatedRoleList);
        #endregion

        #region 11.1.8.1.3. 编辑菜单
        /// <summary>
        /// 编辑菜单
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_EditMenu(string menuID, string visible, string menuName, string pageUrl, string oldPageUrl, string imageUrl, string config, string relatedRoleList);
        #endregion

        #region 11.1.8.1.4. 菜单导入

        #region 11.1.8.1.4.1. 系统菜单导入
        /// <summary>
        /// 系统菜单导入方法
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(UriTemplate = "W4_ImportMenus?path={path}&client={client}", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message W4_ImportMenus(string path, string client, System.IO.Stream requestStream);
        #endregion

        #region 11.1.8.1.4.2. 系统菜单导出
        /// <summary>
        /// 系统菜单导出方法
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.IO.Stream W4_ExportMenus(string client);
        #endregion

        #region 11.1.8.1.4.3. 导入菜单（从模版中导入）
        /// <summary>
        /// 获取系统菜单导入的模块列表(目前应该是返回2个，分别是n1和n1_ui文件夹下)
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_GetMenusImportModuleList();

        /// <summary>
        /// 从模块中导入菜单
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_ImportMenusFromModule(string path, string client);
        #endregion
        #endregion
        #endregion

        #region 11.1.8.2. UI资源管理
        #region 11.1.8.2.1. UI资源
        /// <summary>
        /// 添加UI资源节点
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_AddPageUI(string label, string url, string left, string top, string right, string bottom, string client, string config, string relatedRoleList);

        /// <summary>
        /// 获取指定的ui资源
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_GetPageUIInfo(string menuID);

        /// <summary>
        /// 编辑UI资源
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_EditPageUI(string menuID, string label, string url, string left, string top, string right, string bottom, string client, string config, string relatedRoleList);

        /// <summary>
        /// 删除UI资源
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_DeletePageUI(string menuID);
        #endregion

        #region 11.1.8.2.2. 获取角色包含的菜单
        /// <summary>
        /// 获取角色包含的菜单
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_GetMenuByRoleWithLevel(string roleID, string subSystemValue, string subSystemName);
        #endregion

        #region 11.1.8.2.3. UI资源导入
        /// <summary>
        /// 导入UI资源
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(UriTemplate = "W4_ImportPageUI?path={path}&client={client}", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message W4_ImportPageUI(string path, string client, System.IO.Stream requestStream);

        /// <summary>
        /// 导出UI资源
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.IO.Stream W4_ExportPageUI(string client);

        /// <summary>
        /// 获取UI导入的模块列表(目前应该是返回2个，分别是n1和n1_ui文件夹下)
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_GetImportModuleList();

        /// <summary>
        /// 从模块中导入UI
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_ImportPageUIFromModule(string path, string client);
        #endregion
        #endregion
        #endregion

        #region 11.1.9. 用户服务控制器W4
        /// <summary>
        /// 获取用户标签中的角色
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_GetMuchUserRelationList();

        /// <summary>
        /// 获取用户标签中的角色（指定用户）
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_GetUserRelationList(string userID);
        #endregion

        #region 11.1.10. 主题控制器W4
        /// <summary>
        /// 获取所有配置文件名称
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_GetAllConfigName();

        /// <summary>
        /// 获取配置信息
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_GetConfigContent(string fileName);

        /// <summary>
        /// 保存配置信息
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(UriTemplate = "W4_SaveConfigContent?fileName={fileName}")]
        System.ServiceModel.Channels.Message W4_SaveConfigContent(string fileName, System.IO.Stream requestStream);

        /// <summary>
        /// 获取所有主题列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_GetThemes();
        #endregion

        #region 11.1.11. 地图控制器W4
        /// <summary>
        /// 地图服务初始化
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_InitMap();


        /// <summary>
        /// 初始化服务名称
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W4_InitServerName(string siteCode);
        #endregion

        #region 11.1.12. V5接口
        /// <summary>
        /// 获取菜单列表的集合
        /// </summary>
        [CityServer.Lawer.ParameOperatorBehaviorAttribute]
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<Web4ModuleTreeItem> Web4GetMenuList(string client);

        /// <summary>
        /// Returns the UI resource items for the given client as a List of Web4ModuleTreeItem,
        /// which WCF serializes to JSON as set by ResponseFormat. It has the same signature and
        /// return type as Web4GetMenuList just above, so both can feed the same client-side tree
        /// shape. The client value comes from the query string.
        /// </summary>
        [CityServer.Lawer.ParameOperatorBehaviorAttribute]
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<Web4ModuleTreeItem> Web4GetUIList(string client);

        /// <summary>
        /// V5 版新增菜单
        /// </summary>
        [CityServer.Lawer.ParameOperatorBehaviorAttribute]
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message W5_AddMenu(System.IO.Stream stream);


        /// <summary>
        /// V5 版编辑菜单
        /// </summary>
        [CityServer.Lawer.ParameOperatorBehaviorAttribute]
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message W5_EditMenu(System.IO.Stream stream);

        /// <summary>
        /// V5 版新增ui
        /// </summary>
        [CityServer.Lawer.ParameOperatorBehaviorAttribute]
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message W5_AddPageUI(System.IO.Stream stream);

        /// <summary>
        /// V5 版编辑ui
        /// </summary>
        [CityServer.Lawer.ParameOperatorBehaviorAttribute]
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message W5_EditPageUI(System.IO.Stream stream);

        /// <summary>
        /// 获取角色列表
        /// </summary>
        [CityServer.Lawer.ParameOperatorBehaviorAttribute]
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<Web4ModuleTreeItem> Web4GetRoleList(string client);

        /// <summary>
        /// 获取驻守地列表
        /// </summary>
        [CityServer.Lawer.ParameOperatorBehaviorAttribute]
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<Web4ModuleTreeItem> Web4GetStationList(string client);

        /// <summary>
        /// 地图菜单列表
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "mapmenuinfo?client={client}", ResponseFormat = WebMessageFormat.Json)]
        List<MapMenuInfo> GetMapMenuInfo(string client);

        /// <summary>
        /// 应用方案菜单导入
        /// </summary>
        /// <param name="client">客户端</param>
        /// <param name="type">导入类型</param>
        /// <param name="requestStream">请求体流</param>
        [CityServer.Lawer.ParameOperatorBehaviorAttribute]
        [OperationContract]
        [WebInvoke(UriTemplate = "W5_ImportMenus?client={client}&type={type}", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message W5_ImportMenus(string client, string type, System.IO.Stream requestStream);
        #endregion

        #region 11.1.13. 数据库控制器 - WEB5
        /// <summary>
        /// OMS本地数据库升级
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_WEB5_Upgrade();

        /// <summary>
        /// 修复数据库
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_WEB5_UpdateDataBase();
        #endregion

        #region 11.1.14. 行业WebGIS移动端模块（服务管理 - 移动端） - 线
        /// <summary>
        /// 获取参数配置文件内容
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message I_WEB5_GetServiceModuleTree();


        /// <summary>
        /// 移动端菜单列表
        /// </summary>
        [CityServer.Lawer.ParameOperatorBehaviorAttribute]
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<MobileModuleTreeItem> MobileGetMenuList(string subSystemValue);
        #endregion
        #endregion
        #endregion

        #region 12. 电子看板模块
        #region 12.1. Scada管理控制器
        #region 12.1.1. 菜单控制器 - 公共
        /// <summary>
        /// 获取菜单列表数
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message Scada_GetModuleTree(string userMode);
        #endregion

        #region 12.1.2. 驻守地类型服务（S）
        #region 12.1.2.1. 根据ID获取驻守地类型信息
        /// <summary>
        /// 根据ID获取驻守地类型信息
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message Scada_GetStationType(string id);
        #endregion

        #region 12.1.2.2. 获取所有驻守地类型列表
        /// <summary>
        /// 获取所有驻守地类型列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message Scada_GetStationTypeList();
        #endregion

        #region 12.1.2.3. 编辑驻守地类型
        /// <summary>
        /// 编辑驻守地类型
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message Scada_EditStationType(string id, string name, string siteImg);
        #endregion

        #region 12.1.2.4. 添加驻守地类型
        /// <summary>
        /// 添加驻守地类型
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message Scada_AddStationType(string name, string siteImg);
        #endregion

        #region 12.1.2.5. 获取指定路径下的图片文件（路径固定：ScadaStationTypePicFolder）
        /// <summary>
        /// 获取指定路径下的图片文件（路径固定：ScadaStationTypePicFolder）
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message W5_GetImageOrderByFile(float maxLength, string path);
        #endregion

        #region 12.1.2.6. 删除驻守地类型
        /// <summary>
        /// 删除驻守地类型
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message Scada_DeleteStationType(string id);
        #endregion
        #endregion

        #region 12.1.3. 驻守地服务（S）
        #region 12.1.3.1. 根据驻守地类型，获取指定类型下的驻守地
        /// <summary>
        /// 根据驻守地类型，获取指定类型下的驻守地
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message Scada_GetStation(string stationTypeID);
        #endregion

        #region 12.1.3.2. 获取所有驻守地列表
        /// <summary>
        /// 获取所有驻守地列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message Scada_GetStationList();
        #endregion

        #region 12.1.3.3. 新增驻守地
        /// <summary>
        /// 新增驻守地
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message Scada_AddStation(string name, string areaName, string stationTypeID, string stationNo, string x, string y, string minScale, string maxScale, string address, int tipVisible);
        #endregion

        #region 12.1.3.4. 编辑驻守地
        /// <summary>
        /// 编辑驻守地
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message Scada_EditStation(string id, string type, string trans, string name, string stationNo, string siteImg, string areaName, string stationTypeID, string x, string y, string minScale, string maxScale, string address, string tipVisible, string aliasName);
        #endregion

        #region 12.1.3.5. 挂载驻守地
        /// <summary>
        /// 挂载驻守地
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message Scada_HookUpStation(string id, string x, string y, string gisNum, string gisLayer, string oid);
        #endregion

        #region 12.1.3.6. 删除驻守地
        /// <summary>
        /// 删除驻守地
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message Scada_DeleteStation(string id);
        #endregion

        #region 12.1.3.7. 查找驻守地
        /// <summary>
        /// 查找驻守地
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message Scada_FindStationItem(string key);
        #endregion
        #endregion

        #region 12.1.4. 设备服务（S）
        #region 12.1.4.1. 根据站点与传感器类型获取传感器
        /// <summary>
        /// 根据站点与传感器类型获取传感器
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message Scada_GetSensor(string stationID, string sensorTypeID);

        /// <summary>
        /// 获取驻守地与设备对应的数据
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet(UriTemplate = "scada/getStationSensors")]
        System.ServiceModel.Channels.Message Scada_GetStationSensors();
        #endregion

        #region 12.1.4.2. 新增设备
        /// <summary>
        /// 新增设备
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message Scada_AddSensor(string id, string name, string shortName, string uplimit, string lowlimit, string tipVisible, string stationID, string sensorTypeID);
        #endregion

        #region 12.1.4.3. 编辑设备
        /// <summary>
        /// 编辑设备
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message Scada_EditSensor(string oldID, string id, string name, string shortName, string uplimit, string lowlimit, string tipVisible, string stationID, string sensorTypeID, string conName, string alarmState);
        #endregion

        #region 12.1.4.4. 删除设备
        /// <summary>
        /// 删除设备
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message Scada_DeleteSensor(string id);
        #endregion

        #region 12.1.4.5. 查找设备
        /// <summary>
        /// 查找设备
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message Scada_FindSensorItem(string key);
        #endregion

        #region 12.1.4.6. 获取所有设备列表
        /// <summary>
        /// 获取所有设备列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message Scada_GetSensorList();
        #endregion

        #region 12.1.4.7. 获取驻守地设备实时数据
        /// <summary>
        /// 获取驻守地设备实时数据
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message Scada_GetSensorRealTimeData(string stationName, string stationtypeName, string sensorName, string sensortypeName, string start, string limit);
        #endregion

        #region 12.1.4.8. 获取设备历史数据
        /// <summary>
        /// 获取设备历史数据
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message Scada_GetSensorHistory(string stationTypeName, string stationName, string sensorTypeName, string sensorName, string stime, string etime, string start, string limit);
        #endregion
        #endregion

        #region 12.1.5. 设备类型服务（S）
        #region 12.1.5.1. 获取设备类型
        /// <summary>
        /// 获取设备类型
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message Scada_GetSensorType();
        #endregion

        #region 12.1.5.2. 编辑设备类型
        /// <summary>
        /// 编辑设备类型
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message Scada_EditSensorType(string id, string name);
        #endregion

        #region 12.1.5.3. 删除设备类型
        /// <summary>
        /// 删除设备类型
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message Scada_DeleteSensorType(string id);
        #endregion

        #region 12.1.5.4. 获取设备类型列表
        /// <summary>
        /// 获取设备类型列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message Scada_GetSensorTypeList();
        #endregion
        #endregion

        #region 12.1.6. 读取数据服务（S）
        #region 12.1.6.1. 获取表和视图列表
        /// <summary>
        /// 获取表和视图列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message Scada_GetTableAndViewList(string con);
        #endregion

        #region 12.1.6.2. 获取目标表列表
        /// <summary>
        /// 获取目标表列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message Scada_GetTargetTableList();
        #endregion

        #region 12.1.6.3. 获取数据库列表
        /// <summary>
        /// 获取数据库列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message Scada_GetDataBaseList(string datasource, string userid, string password, string keyID);
        #endregion

        #region 12.1.6.4. 从文件中读取
        /// <summary>
        /// 从文件中读取
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message Scada_ExecuteDataTable(System.IO.Stream requestStream);

        #endregion

        #region 12.1.6.5. 获取源表和目标表的字段列表
        /// <summary>
        /// 获取源表和目标表的字段列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message Scada_GetFieldInfo(string con, string tableNameSource, string tableNameTarget);
        #endregion

        #region 12.1.6.6. 获取字段
        /// <summary>
        /// 获取字段
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message Scada_GetFields(string tableName, string con);
        #endregion

        #region 12.1.6.7. 获取同步数据
        /// <summary>
        /// 获取同步数据
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message Scada_StartSyncData(string con, string tableFieldInfo);
        #endregion

        #region 12.1.6.8. 获取驻守地列表或者分区列表
        /// <summary>
        /// 获取驻守地列表或者分区列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message Scada_GetStationOrDivision(string tableName, string condition);
        #endregion
        #endregion

        #region 12.1.7. 统计服务（S）
        #region 12.1.7.1. 设备分类统计
        /// <summary>
        /// 设备分类数据定时更新
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet(UriTemplate = "scada/updateSensorLimit?type={type}&list={list}&uplimit={uplimit}&lowlimit={lowlimit}")]
        System.ServiceModel.Channels.Message Scada_UpdateSensorLimit(string type, string list, string uplimit, string lowlimit);
        #endregion
        #endregion

        #region 12.1.8. 分区类型服务（S）
        #region 12.1.8.1. 获取分区类型列表
        /// <summary>
        /// 获取分区类型列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message Scada_GetAreaType();
        #endregion

        #region 12.1.8.2. 获取分区列表
        /// <summary>
        /// 获取分区列表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message Scada_GetArea(string ArearTypeID);
        #endregion

        #region 12.1.8.3. 添加分区类型
        /// <summary>
        /// 添加分区类型
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message Scada_AddAreaType(string name);
        #endregion

        #region 12.1.8.4. 编辑分区类型
        /// <summary>
        /// 编辑分区类型
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message Scada_EditAreaType(string id, string name);
        #endregion

        #region 12.1.8.5. 删除分区类型
        /// <summary>
        /// 删除分区类型
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message Scada_DeleteAreaType(string id);
        #endregion

        #region 12.1.8.6. 增加分区
        /// <summary>
        /// 增加分区
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message Scada_AddArea(string name, string areaName, string stationTypeID, string DivisionID, string stationNo, string x, string y, string minScale, string maxScale, string address, int tipVisible);
        #endregion

        #region 12.1.8.7. 编辑分区
        /// <summary>
        /// 编辑分区
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message Scada_EditArea(string id, string type, string trans, string name, string stationNo, string siteImg, string areaName, string stationTypeID, string DivisionID, string x, string y, string minScale, string maxScale, string address, string tipVisible);
        #endregion
        #endregion
        #endregion

        #region 12.2. SSO管理控制器
        /// <summary>
        /// 获取OMS同步LDAP信息
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message U_GetLDAPInfo();

        /// <summary>
        ///  用LDAP协议验证登录
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message U_Authenticate(System.IO.Stream requestStream);

        /// <summary>
        ///  用LDAP协议新增用户
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message U_AddLDAPRecord(System.IO.Stream requestStream);

        /// <summary>
        ///  用LDAP协议修改用户信息
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message U_UpdLDAPRecord(System.IO.Stream requestStream);

        /// <summary>
        /// 验证LDAP连接
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message U_LDAPVerification(System.IO.Stream requestStream);


        /// <summary>
        /// 同步OMS与LDAP的部门信息
        /// </summary>
        /// <param name="ldapInfo">LDAP连接信息以及要匹配的OU名称非空判断参数</param>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message U_SyncOUInfo(string ldapInfo);
        #endregion
        #endregion

        #region 13 升级
        /// <summary>
        /// OMS数据库升级
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_DatabaseUpgrade(string ip, string dbName, string userName, string password, string keyID);

        /// <summary>
        /// 用户信息同步
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message GARVEREN_SynUserInfo();

        /// <summary>
        /// 根据账号密码验证
        /// </summary>
        /// <param name="userName">账号名称</param>
        /// <param name="password">账号密码</param>
        /// <param name="token">请求函数的token值</param>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message L_CheckRight(string userName, string password, string token, string keyID);

        #endregion
    }
}
