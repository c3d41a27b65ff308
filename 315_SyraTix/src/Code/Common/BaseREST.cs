using System;
using CityServer.Lawer.CivCoorTrans.supportClasses;
using CityServer.Lawer;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.IO;
using Robot;
using SyraTix.Module;
using SyraTix.Entity;

namespace SyraTix.Code.Common
{
    //移动端基础服务类REST接口
    //GET: user/login?userName={userName}&password={password}&deviceid={deviceid}&serialnumber={serialnumber}&deviceInfo={deviceInfo}&token={token}
    //用户登录

    //POST: user/logout?UserID={UserID}&deviceid={deviceid}
    //用户注销

    //POST: user/online?UserID={UserID}
    //用户上线

    //GET: user/isonline?UserID={UserID}&deviceid={deviceid}
    //用户是否在线
    //http://localhost:8734/BaseREST/user/isonline?UserID=11030&deviceid=1

    //GET: phonenum
    //获取移动端手机号码(后台巡查登录的号码与手持设备的号码不一致)

    //POST: user/changepwd?userID={userID}&pwd={pwd}
    //修改用户密码
    //http://localhost/BaseREST/user/changepwd

    //GET: checksinglelogin?userName={userName}&pwd={pwd}&serialnumber={serialnumber}
    //检测是否单点登录

    //GET: user/uploadIcoAndUpdate?UserID={UserID}
    //上传用户图片并更新

    //GET: user/userMenuList?UserID={UserID}
    //获取用户动态菜单列表
    
    //GET: user/userMenuListByName?loginName={loginName}
    //根据登录名获取用户动态菜单列表

    //GET: executeSQL?sql={sql}
    //sql语句执行

    //GET: getDepartByRole?DepartCode={DepartCode}
    //获取部门ID
    //http://localhost/BaseREST/getDepartByRole?DepartCode=441204

    //GET: systemCurrentTime/systemCurrentTime
    //获取当前系统时间

    //GET: file/exist/{path}
    //判断文件是否存在

    //GET: ShortMessage?UserID={UserID}&msgState={msgState}
    //获取用户接收的短消息列表

    //GET: ShortMessagePC?receiverID={receiverID}&UserID={UserID}&msgState={msgState}&startTime={startTime}&endTime={endTime}
    //PC端获取用户之间会话历史消息
    //http://localhost:8734/BaseREST/ShortMessagePC?receiverID=-1&UserID=123&msgState=-1&startTime=2014-10-11%2015:51:11&endTime=2014-10-11%2016:51:11

    //GET: UnReadCount?user={user}
    //获取用户未读消息数
    //http://localhost:8734/BaseREST/UnReadCount?user=211005

    //POST: /messageStatus?id={id}&status={status}
    //设置人员间消息查看状态
    //http://localhost:8734/BaseREST/messageStatus?id=742fa563-33f2-423f-98d7-ded89909e922&status=1

    //GET: SendedShortMessage?SenderID={SenderID}&msgState={msgState}
    //获取用户发送的短消息列表

    //GET: SendedShortMessagePC?acceptID={acceptID}&UserID={UserID}&msgState={msgState}&startTime={startTime}&endTime={endTime}
    //PC端获取用户已发送的消息记录
    //http://localhost:8734/BaseREST/SendedShortMessagePC?acceptID=123&UserID=123&msgState=-1&startTime=2014-10-11%2015:51:11&endTime=2014-10-11%2016:51:11


    //POST: SendMsg?MsgDetail={MsgDetail}&SenderID={SenderID}&receiverID={receiverID}&Msg_ID={Msg_ID}&SESSION_ID={SESSION_ID}
    //用户发短消息
    //http://localhost:8734/BaseREST/SendMsg?MsgDetail=3434&SenderID=1&receiverID=2&Msg_ID=&SESSION_ID=1

    //POST: ShortMessage?id={id}
    //根据消息ID删除用户消息
    //http://localhost:8734/BaseREST/ShortMessage?id=742fa563-33f2-423f-98d7-ded89909e922

    //GET: HistoryMessage?Msg_ID={Msg_ID}
    //根据消息ID查看详情
    //http://localhost:8734/BaseREST/HistoryMessage?Msg_ID=742fa563-33f2-423f-98d7-ded89909e922

    //POST: ReportPosition?userId={userId}&x={x}&y={y}&reportTime={reportTime}&cpu={cpu}&battery={battery}&memory={memory}&speed={speed}
    //上报巡查位置

    //POST: ReportGPSState/ReportGPSSignalException?userId={userId}
    //上报巡查位置装态(信号异常)

    //POST: ReportGPSState/ReportGPSClose?userId={userId}
    //上报巡查位置装态(位置服务关闭)

    //GET: GetEventType?EventType={EventType}
    //获取事件类型
    //http://localhost/BaseREST/GetEventType?EventType={EventType}

    //POST: ReportEvent?ESource={ESource}&EType={EType}&Desc={Desc}&Addr={Addr}&UserID={UserID}&CaseNO={CaseNO}&Position={Position}&ETime={ETime}&EquipEntity={EquipEntity}&EquipType={EquipType}
    //上报事件

    //POST: file?FileName={FileName}&Flag={Flag}&file={file}
    //文件（照片与视频）上传
    //http://localhost/BaseREST/file?FileName=QQ_1390548209659132153.jpg&Flag=PHOTO&file=@test.png

    //POST: ExceptionFile?FileName={FileName}$encryption={encryption}&file={file}
    //问题照片上传
    //http://localhost/BaseREST/file?FileName=QQ_1390548209659132153.jpg&Flag=PHOTO&file=@test.png

    //POST: file/eventFile?fk={fk}&fileName={fileName}&fileType={fileType}
    //照片与视频上传后需要调用接口插入数据
    //http://localhost:8734/BaseREST/file/eventFile?fk=1234&fileName=95_2014-10-21%20201750.jpg&fileType=0

    //GET: resource/{path}
    //下载资源（字符流）
    //http://localhost:8734/BaseREST/resource/DownLoad/2.0.4/mapupdate.xml

    //POST: resource/{path}
    //上传文件
    //http://localhost/BaseREST/resource/Server/DownLoad/2.0.4/mapupdate.png
    //http://localhost/BaseREST/resource/Server/DownLoad/2.0.4/map.lyr

    //GET: appModifyTime?client={client}&appName={appName}&version={version}
    //获取服务器版本更新时间

    //GET: mapModifyTime?dynamicName={dynamicName}&tileName={tileName}
    //获取地图更新时间

    //GET: resource/mapTime?mapFileName={mapFileName}&type={type}
    //获取文件修改时间
    //http://localhost/BaseREST/resource/mapTime?mapFileName=CityMap&type=0
    //type=0矢量地图  type=1影像地图

    //GET: MapConfig?mapRole={mapRole}&client={client}
    //获取地图配置信息

    //GET: GetMapInfos?mapRole={mapRole}
    //获取下载文件信息列表
    //http://localhost:8734/BaseREST/GetMapInfos?mapRole=150blpower

    //GET: GetMapInfo?mapRole={mapRole}&fileName={fileName}
    //获取文件下载信息
    //http://localhost:8734/BaseREST/GetMapInfo?mapRole=150blpower&fileName=town.DWG

    //GET: mobileConfig?configNames={configNames}
    //获取移动端配置

    //GET: mobileTransParamsConfig?userID={userID}&isCoarseLocate={isCoarseLocate}
    //获取移动端GPS上报时长配置信息

    //GET: resource/files/{rootDirectory}/{directory}
    //根据目录获取目录下文件列表
    //http://localhost/BaseREST/resource/files/DownLoad/2.0.4

    //GET: file/exist/{path}
    //判断文件是否存在
    //http://localhost/BaseREST/file/exist/DownLoad/2.0.4/mapupdate.xml


    //http://localhost:8734/BaseREST/UploadTrackPoints

    //GET: downloadApk?FileName={FileName}
    //下载Apk

    //POST: IntervalState {interval}
    //用户登录在线状态检查进程
    //http://localhost:8734/BaseREST/IntervalState?interval=3600
    public class BaseREST : IBaseREST
    {
        /// <summary>
        /// 用户注销
        /// </summary>
        /// <param name="UserID">用户标识</param>
        /// <param name="deviceid">登录设备标识</param>
        /// <returns></returns>
        public ResultWithoutData UserLogOut(int UserID, string deviceid)
        {
            LoginOrOut lom = new LoginOrOut();
            return lom.UserLogOut(UserID, deviceid);
        }
        /// <summary>
        /// 用户上线
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public ResultWithoutData SetUserOnline(int UserID)
        {
            LoginOrOut lom = new LoginOrOut();
            return lom.SetUserOnline(UserID);
        }
        /// <summary>
        /// 获取用户接收的短消息列表
        /// </summary>
        /// <param name="UserID">用户标识</param>
        /// <param name="msgState">消息状态</param>
        /// <returns></returns>
        public ResultData<ShortMessageBean> GetShortMessage(int UserID, int msgState)
        {
            ShortMessage sm = new ShortMessage();
            return sm.GetShortMessage(UserID, msgState, true);
        }
        /// <summary>
        /// 根据消息ID删除用户消息
        /// </summary>
        /// <returns></returns>
        public ResultWithoutData DeleteShortMessageByMsgId(int msgId)
        {
            ShortMessage sm = new ShortMessage();
            return sm.DeleteMsgById(msgId);
        }
        /// <summary>
        /// PC端获取用户之间会话历史消息
        /// </summary>
        /// <param name="receiverID">消息发送者Id</param>
        /// <param name="UserID">接收人Id</param>
        /// <param name="msgState">消息状态</param>
        /// <returns></returns>
        public ResultData<ShortMessageBean> GetShortMessagePC(int receiverID, int UserID, int msgState, string startTime, string endTime)
        {
            ShortMessage sm = new ShortMessage();
            return sm.GetShortMessagePC(receiverID, UserID, msgState, true, startTime, endTime);
        }
        /// <summary>
        /// 获取用户未读消息数
        /// </summary>
        /// <param name="user">当前用户</param>
        /// <returns></returns>
        public ResultData<string> GetUnReadCount(string user)
        {
            ShortMessage sm = new ShortMessage();
            return sm.GetUnReadCount(user);
        }
        /// <summary>
        /// 设置人员间消息查看状态
        /// </summary>
        /// <param name="id"></param>
        /// <param name="status"></param>
        public ResultWithoutData SetMessageState(string id, string status)
        {
            ShortMessage sm = new ShortMessage();
            return sm.SetMessageState(id, status);
        }
        /// <summary>
        /// 获取用户发送的短消息列表
        /// </summary>
        /// <param name="SenderID">用户标识</param>
        /// <param name="msgState">消息状态</param>
        /// <returns></returns>
        public ResultData<ShortMessageBean> GetSendedShortMessage(int SenderID, int msgState)
        {
            ShortMessage sm = new ShortMessage();
            return sm.GetShortMessage(SenderID, msgState, false);
        }
        /// <summary>
        /// PC端获取用户已发送的消息记录
        /// </summary>
        /// <param name="acceptID">接收候Id</param>
        /// <param name="UserID">发送人Id</param>
        /// <param name="msgState">消息状态</param>
        /// <returns></returns>
        public ResultData<ShortMessageBean> GetSendedShortMessagePC(int acceptID, int UserID, int msgState, string startTime, string endTime)
        {
            ShortMessage sm = new ShortMessage();
            return sm.GetShortMessagePC(acceptID, UserID, msgState, false, startTime, endTime);
        }
        /// <summary>
        /// 用户发短消息
        /// </summary>
        /// <param name="MsgDetail"></param>
        /// <param name="SenderID"></param>
        /// <param name="ReceiverID"></param>
        /// <param name="Msg_ID"></param>
        /// <param name="SESSION_ID"></param>
        /// <returns></returns>
        public ResultWithoutData SendMessage(string MsgDetail, string SenderID, string ReceiverID, string Msg_ID, string SESSION_ID)
        {
            ShortMessage sm = new ShortMessage();
            return sm.SendMessage(MsgDetail, SenderID, Msg_ID, SESSION_ID, ReceiverID);
        }
        /// <summary>
        /// 根据消息ID查看详情
        /// </summary>
        /// <param name="Msg_ID"></param>
        public ResultData<ShortMessageBean> GetHistoryMessage(string Msg_ID)
        {
            ShortMessage sm = new ShortMessage();
            return sm.GetHistoryMessage(Msg_ID);
        }
        /// <summary>
        /// 上传用户位置
        /// </summary>
        /// <param name="userId">用户标识</param>
        /// <param name="x">x坐标</param>
        /// <param name="y">y坐标</param>
        /// <param name="reportTime">上报时间</param>
        /// <returns></returns>
        public ResultWithoutData ReportPosition(int userId, double x, double y, string reportTime, string cpu, string battery, string memory, string speed, string accuracy)
        {
            GpsPosition gp = new GpsPosition();
            return gp.ReportPosition(userId, x, y, reportTime, cpu, battery, memory, speed, accuracy);
        }
        /// <summary>
        /// 上报巡查位置装态(信号异常)
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public ResultWithoutData ReportGPSSignalException(int userId)
        {
            SyraTix.Module.GPSState gsbl = new SyraTix.Module.GPSState();
            return gsbl.ReportGPSSignalException(userId);
        }
        /// <summary>
        /// 上报巡查位置装态(位置服务关闭)
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public ResultWithoutData ReportGPSClose(int userId)
        {
            SyraTix.Module.GPSState gsbl = new SyraTix.Module.GPSState();
            return gsbl.ReportGPSClose(userId);
        }
        /// <summary>
        /// 获取事件类型
        /// </summary>
        /// <param name="EventSource"></param>
        /// <returns></returns>
        public ResultData<EventType> GetEventType(string EventSource)
        {
            FlowEvent basflEvent = new FlowEvent();
            return basflEvent.GetEventType(EventSource);
        }
        /// <summary>
        /// 上报事件
        /// </summary>
        /// <param name="ESource">事件来源</param>
        /// <param name="EType">事件类型</param>
        /// <param name="Desc">事件描述</param>
        /// <param name="Addr">事件地点</param>
        /// <param name="UserID">用户标识</param>
        /// <param name="CaseNO">案件识别号</param>
        /// <param name="Position">事件位置</param>
        /// <param name="ETime">事件上报时间</param>
        /// <param name="EquipEntity">标识号</param>
        /// <param name="EquipType">上传类型</param>
        /// <param name="file">流对象</param>
        /// <returns></returns>
        public ResultWithoutData ReportEvent(string ESource, string EType, string Desc, string Addr, string UserID, string CaseNO, string Position, string ETime, string EquipEntity, string EquipType, Stream file)
        {
            FlowEvent basflEvent = new FlowEvent();
            return basflEvent.ReportEvent(ESource, EType, Desc, Addr, UserID, CaseNO, Position, ETime, EquipEntity, EquipType, file);
        }
        /// <summary>
        /// 上报事件2.0
        /// </summary>
        /// <param name="oneEvent"></param>
        /// <returns></returns>
        public ResultData<int> ReportEvent2(EventInfo oneEvent)
        {
            return Module.FlowEvent.ReportEvent2(oneEvent);
        }
        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="FileName">文件名</param>
        /// <param name="Flag">文件类型</param>
        /// <param name="file">字符流</param>
        /// <returns></returns>
        public ResultData<string> UploadFile(string FileName, string Flag, Stream file)
        {
            FileReceiver fr = new FileReceiver();
            return fr.UploadFile(FileName, Flag, file);
        }
        /// <summary>
        /// 上传问题照片
        /// </summary>
        /// <param name="FileName"></param>
        /// <param name="encryption"></param>
        /// <param name="file"></param>
        /// <returns></returns>
        public ResultData<string> UploadExceptionFile(string FileName, string encryption, Stream file)
        {
            FileReceiver fr = new FileReceiver();
            return fr.UploadExceptionFile(FileName, encryption, file);
        }
        /// <summary>
        /// 共多客户端插入数据使用
        /// </summary>
        /// <param name="fk">fk</param>
        /// <param name="fileName">文件名</param>
        /// <param name="fileType">类型</param>
        /// <returns></returns>
        public ResultData<int> InsertEventFileInfo(int fk, string fileName, int fileType)
        {
            FileReceiver fr = new FileReceiver();
            return fr.InsertFileInfo(fk, fileName, fileType, "");
        }
        /// <summary>
        /// 下载资源
        /// </summary>
        /// <param name="path">下载文件路径</param>
        /// <returns></returns>
        public string DownloadStringResource(string path)
        {
            return Util.ResourceHelper.DownloadStringResource(path);
        }
        /// <summary>
        /// 下载Byte类型资源
        /// </summary>
        /// <param name="path">下载文件路径</param>
        /// <returns></returns>
        public Stream DownloadByteResource(string path)
        {
            return Util.ResourceHelper.DownloadByteResource(path);
        }
        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="path">上传的文件路径</param>
        /// <param name="encryption">上传的文件名与内容的加密串</param>
        /// <param name="content">上传文件内容</param>
        /// <returns></returns>
        public ResultWithoutData UploadByteResource(string path, string encryption, Stream content)
        {
            return Util.ResourceHelper.UploadByteResource(path, encryption, content);
        }
        /// <summary>
        /// 用户登录
        /// </summary>
        /// <param name="userName">登录名</param>
        /// <param name="password">密码</param>
        /// <param name="deviceid">登录设备标识</param>
        /// <returns></returns>
        public ResultData<UserBean> UserLogin(string userName, string password, string deviceid, string serialnumber, string deviceInfo, string token)
        {
            LoginOrOut lom = new LoginOrOut();
            return lom.UserLogin(userName, password, deviceid, serialnumber, deviceInfo, token);
        }
        /// <summary>
        /// 短信验证码登录
        /// </summary>
        /// <param name="phoneNumber"></param>
        /// <param name="verificationCode"></param>
        /// <returns></returns>
        public ResultData<UserBean> UserSmsLogin(string phoneNumber, string verificationCode, string deviceid, string serialnumber, string deviceInfo)
        {
            LoginOrOut lom = new LoginOrOut();
            return lom.SmsVerificationCodeLogin(phoneNumber, verificationCode, deviceid, serialnumber, deviceInfo);
        }
        /// <summary>
        /// 密码且短信验证码登录
        /// </summary>
        /// <param name="verificationCode"></param>
        /// <returns></returns>
        public ResultData<UserBean> UserPwdAndSmsLogin(string verificationCode, string deviceid, string serialnumber, string deviceInfo)
        {
            LoginOrOut lom = new LoginOrOut();
            return lom.UserPwdAndSmsLogin(verificationCode, deviceid, serialnumber, deviceInfo);
        }
        /// <summary>
        /// 目的：反向代理服务监测是否准备就绪，服务可用
        /// </summary>
        public ResultWithoutData TestDB()
        {
            return LoginOrOut.TestDB();
        }
        /// <summary>
        /// 获取当前系统时间
        /// </summary>
        /// <returns></returns>
        public ResultData<string> SystemCurrentTime()
        {
            return LoginOrOut.SystemCurrentTime();
        }
        /// <summary>
        /// 获取服务器版本更新时间
        /// </summary>
        /// <param name="client">终端类型(Android,WindowsPhone)</param>
        /// <param name="appName">客户端引用类型</param>
        /// <param name="version">版本</param>
        /// <returns></returns>
        public ResultData<string> AppModifyTime(string client, string appName, string version)
        {
            return AppUpdateManager.AppModifyTime(client, appName, version);
        }
        /// <summary>
        /// 获取地图更新时间
        /// </summary>
        /// <param name="dynamicName">地图文档名称</param>
        /// <param name="tileName">瓦片集名称</param>
        /// <returns></returns>
        public ResultData<string> MapModifyTime(string dynamicName, string tileName)
        {
            return AppUpdateManager.MapModifyTime(dynamicName, tileName);
        }
        /// <summary>
        /// 下载Apk
        /// </summary>
        /// <returns></returns>
        public Stream DownloadApk(string FileName)
        {
            return AppUpdateManager.DownloadApk(FileName);
        }
        /// <summary>
        /// 获取文件修改时间
        /// </summary>
        /// <param name="mapFileName">文件名</param>
        /// <param name="type">文件类型</param>
        /// <returns></returns>
        public ResultData<string> GetMapTime(string mapFileName, string type)
        {
            return AppUpdateManager.GetMapTime(mapFileName, type);
        }
        /// <summary>
        /// 获取移动端手机号码
        /// </summary>
        /// <returns></returns>
        public ResultData<string> GetPhoneNum(int UserID)
        {
            return LoginOrOut.GetPhoneNum(UserID);
        }
        /// <summary>
        /// 根据角色获取ID
        /// </summary>
        /// <param name="DepartCode"></param>
        /// <returns></returns>
        public ResultData<string> GetDepartID(string DepartCode)
        {
            return LoginOrOut.GetDepartID(DepartCode);
        }
        /// <summary>
        /// 获取客户端角色地图名
        /// </summary>
        /// <param name="mapRole"></param>
        /// <returns></returns>
        public ResultData<MapConfig> GetMapConfig(string mapRole, string client)
        {
            return ConfigManager.GetMapConfig(mapRole, client);
        }
        public ResultData<MobileConfig> GetMobileConfig(string configNames)
        {
            return ConfigManager.GetMobileConfig(configNames);
        }
        public ResultData<MobileTransParams> GetTransParamsConfig(string userID, string isCoarseLocate)
        {
            return ConfigManager.GetTransParamsConfig(userID, isCoarseLocate);
        }
        /// <summary>
        /// 获取用户动态菜单列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public ResultData<MobileMenu> GetUserMenuList(string UserID)
        {
            return ConfigManager.GetUserMenuList(UserID);
        }
        /// <summary>
        /// 根据登录名获取用户动态菜单列表
        /// </summary>
        /// <param name="loginName"></param>
        /// <returns></returns>
        public ResultData<MobileMenu> GetUserMenuListByLoginName(string loginName)
        {
            return ConfigManager.GetUserMenuListByLoginName(loginName);
        }
        /// <summary>    
        /// 执行SQL语句
        /// </summary>
        public int ExecuteSQL(string sql)
        {
            var i = Convert.ToInt32(Robot.DatabaseHelper.Instance.ExecuteDataSet(sql).Tables[0].Rows[0][0]);
            return i;
        }
        /// <summary>
        /// 获取短消息可用用户列表
        /// </summary>
        /// <returns></returns>
        public ResultData<MsgUserEntity> GetShortMsgUserList()
        {
            var s = new ShortMessage();
            return s.GetShortMsgUserList();
        }
        /// <summary>
        /// 获取短消息可用用户列表PC端
        /// </summary>
        /// <returns></returns>
        public ResultData<MsgUserList> GetShortMsgUserListPC()
        {
            var s = new ShortMessage();
            return s.GetShortMsgUserListPC();
        }
        /// <summary>
        /// 根据用户ID获取可创建的流程
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public List<FlowTypeModel> GetUserCanCreateCaseFlow(int userID)
        {
            var s = new FlowEvent();
            return s.GetUserCanCreateCaseFlow(userID);
        }
        public ResultWithoutData UploadUserIcoAndUpdate(UserBean ub)
        {
            return LoginOrOut.UploadUserIcoAndUpdate(ub);
        }
        /// <summary>
        /// 判断文件是否存在
        /// </summary>
        public ResultWithoutData TestFileExist(string path)
        {
            return Util.ResourceHelper.TestFileExist(path);
        }
        public ResultData<string> IsOnline(int UserID, string deviceid)
        {
            return LoginOrOut.IsOnline(UserID, deviceid);
        }
        public ResultWithoutData ChangePwd(int userID, string pwd)
        {
            return LoginOrOut.ChangePwd(userID, pwd);
        }
        /// <summary>
        /// 修改密码
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public ResultWithoutData ChangePassword(ResetPasswordEntity entity)
        {
            return LoginOrOut.ChangePwd(entity.loginName, entity.originalPwd, entity.newPwd);
        }
        /// <summary>
        /// 检测是否单点登录
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="pwd"></param>
        /// <param name="serialnumber"></param>
        /// <returns></returns>
        public ResultWithoutData CheckSingleLogin(string userName, string pwd, string serialnumber)
        {
            return LoginOrOut.CheckSingleLogin(userName, pwd, serialnumber);
        }
        /// <summary>
        /// 获取表中单行数据
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="whereClause">SQL语句中的Where部分</param>
        /// <param name="columns">列名之间用逗号分割</param>
        /// <returns></returns>
        public ResultData<KeyValuePair<string, string>> GetTableSingleRowInfo(string tableName, string whereClause, string columns)
        {
            ResultData<KeyValuePair<string, string>> result = new ResultData<KeyValuePair<string, string>>();
            if (string.IsNullOrWhiteSpace(tableName))
            {
                result.ResultCode = -100;
                result.ResultMessage = "Argument tableName cannot be empty.";
                return result;
            }
            // 表名和列名只接受普通名称(字母、数字、_、.)
            if (!CityServer.Maintenance.PeldaVex.CaseManageOper.IsPlainName(tableName.Trim()) || (!string.IsNullOrWhiteSpace(columns) && !columns.Split(',').All(c => CityServer.Maintenance.PeldaVex.CaseManageOper.IsPlainName(c.Trim()))))
            {
                result.ResultCode = -100;
                result.ResultMessage = "Argument tableName or columns is not a plain name.";
                return result;
            }
            var sb = new StringBuilder("SELECT DISTINCT TOP 1 ");
            if (string.IsNullOrWhiteSpace(columns))
                sb.Append("* ");
            else
                sb.Append(columns.Trim()).Append(" ");
            sb.Append("FROM ").Append(tableName.Trim()).Append(" ");
            if (!string.IsNullOrWhiteSpace(whereClause))
            {
                sb.Append("WHERE ").Append(whereClause);
            }
            string ErrMsg = "";
            var dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sb.ToString(), ref ErrMsg);
            if (!string.IsNullOrEmpty(ErrMsg))
            {
                result.ResultCode = -100;
                result.ResultMessage = ErrMsg;
                return result;
            }
            if (dt.Rows.Count == 0)
            {
                result.ResultCode = 200;
                result.ResultMessage = "No related data found.";
                return result;
            }
            List<KeyValuePair<string, string>> kvList = new List<KeyValuePair<string, string>>();
            DataRow dr = dt.Rows[0];
            foreach (DataColumn dc in dt.Columns)
            {
                kvList.Add(new KeyValuePair<string, string>(dc.ColumnName, dr[dc.ColumnName].ToString()));
            }
            result.DataList.AddRange(kvList);
            result.ResultCode = 200;
            result.ResultMessage = "Succeed";
            return result;
        }
        /// <summary>
        /// 获取用户角色地图配置信息
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public ResultData<MapConfig> GetMapConfigByRole(int userID)
        {
            return ConfigManager.GetMapConfigByRole(userID);
        }
        /// <summary>
        /// 获取下载文件信息列表
        /// </summary>
        /// <param name="mapRole"></param>
        /// <returns></returns>
        public ResultData<DownloadInfo> GetMobileDownloadInfos(string mapRole)
        {
            return AppUpdateManager.GetMobileDownloadInfos(mapRole);
        }
        /// <summary>
        /// 获取文件下载信息
        /// </summary>
        /// <param name="mapRole"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public ResultData<DownloadInfo> GetMapInfo(string mapRole, string fileName)
        {
            return AppUpdateManager.GetMapInfo(mapRole, fileName);
        }
        /// <summary>
        /// 根据目录获取目录下文件列表
        /// </summary>
        /// <param name="rootDirectory"></param> 
        /// <returns></returns>
        public ResultData<string> ListFiles(string rootDirectory)
        {
            var result = new ResultData<string>();
            try
            {
                var path = Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.RootPath + "\\" + rootDirectory;
                var files = Directory.GetFiles(path);
                if (files == null || files.Length == 0)
                {
                    files = new string[] { };
                }
                result.ResultCode = 200;
                foreach (var item in files)
                {
                    result.DataList.Add(Path.GetFileName(item));
                }
            }
            catch (Exception ex)
            {
                result.ResultCode = -100;
                result.ResultMessage = ex.Message;
            }
            return result;
        }
        /// <summary>
        /// 用户登录在线状态检查
        /// </summary>
        /// <param name="onlineStateInterval"></param>
        /// <returns></returns>
        public string CheckLoginState(int onlineStateInterval)
        {
            SyraTix.Module.LoginOrOut loout = new SyraTix.Module.LoginOrOut();
            loout.CheckLoginState(onlineStateInterval);
            return "";
        }
    }
}
