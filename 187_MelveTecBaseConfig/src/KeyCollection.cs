/*
 * Holds the key names used to look up settings, grouped by prefix: Auth_, Wf_, Web_, App_ and
 * Obs_. Each group also keeps an ordered key array, a count read from that array and a lazily
 * built Hashtable mapping each key to a Chinese remark. This lets code walk a group's keys and
 * show a description for each. Two lists mark keys read from the workflow section:
 * Auth_KeysInWorkFlowSection holds the Auth keys there, and Oth_WorkFlowSectionKey holds all keys
 * there, both Wf and Auth.
 */
using System.Collections;

namespace MelveTec.BaseConfig
{
	/// <summary>
	/// Has only static members, so an instance carries nothing.
	/// </summary>
	public class KeyCollection
	{
		#region 安全性验证的常量字符串
		/// <summary>
		/// The string value, not the field name, is what gets passed as the key, so changing it
		/// changes which stored entry is read. Because these are const, each value is copied at
		/// compile time into any assembly that uses it, and such assemblies need rebuilding after a
		/// change.
		/// </summary>
		public const string Auth_LoginType = "LoginType";
		public const string Auth_AdminRoles = "AdminRoles";
		public const string Auth_LoginNumSeed = "LoginNumSeed";
		public const string Auth_LoginNumLength = "LoginNumLength";
		public const string Auth_DepartmentDeep = "DepartmentDeep";
		public const string Auth_SysManageTopTreeCode = "SysManageTopTreeCode";
		public const string Auth_UserPasswordMinLength = "UserPasswordMinLength";
		public const string Auth_AllDepartmentGroupCode = "AllDepartmentGroupCode";
		public const string Auth_HiddenDepartmentGroupCode = "HiddenDepartmentGroupCode";

		#endregion

		#region 流程数据库的常量字符串
		/// <summary>
		/// All four workflow keys also appear at the start of Oth_WorkFlowSectionKey.
		/// </summary>
		public const string Wf_DefaultCaseState = "DefaultCaseState";
		//案件默认状态
		public const string Wf_CaseNoTailMinLength = "CaseNoTailMinLength";
		//案件编号尾号最小长度
		public const string Wf_SextionchiefGroupCode = "SextionchiefGroupCode";
		//科长代码
		public const string Wf_CreateCaseManGroupCode = "CreateCaseManGroupCode";
		//案件初始办理人机构代码

		#endregion

		#region Web WebConfig的常量字符串
		public const string Web_configFile = "configFile";
		public const string Web_SysVersion = "SysVersion"; //系统版本
		public const string Web_ftpFileType = "ftpFileType";//上传文件的后缀名（文件类型）eg:(txt;jpg;doc),不限制文件按ftp类型则为*,多文件上传限制类型为指定的第一种类型
		public const string Web_UrlShowTarget = "UrlShowTarget"; //业务页面显示位置main
		public const string Web_SysTempDirPath = "SysTempDirPath";//系统临时文件目录
		public const string Web_MessageOverday = "MessageOverday";//"已读聊天记录保存天数"）
		public const string Web_UpLoadFlieModal = "UpLoadFlieModal"; //"材料上传方式,ftp/http");
		public const string Web_SuperviseNodeID = "SuperviseNodeID";//"督办节点代码"
		public const string Web_SysManageNodeID = "SysManageNodeID";//"用于系统管理的根节点ID(主管人无权分配权限的节点)"
		public const string Web_WordTemplatePath = "WordTemplatePath";
		//word文档目录
		public const string Web_MessageRefleshTime = "MessageRefleshTime";
		//短消息刷新时间，单位：秒
		public const string Web_MapPoolRefreshTime = "MapPoolRefreshTime";
		//缓冲池刷新时间，以分钟为单位
		public const string Web_CaseMaterialStorageDir = "CaseMaterialStorageDir";
		//上传材料的存储目录，DataBase表示存储在数据库，存储在文件夹即为文件夹名称,eg:"~/StorageFile",注意IIS对文件夹的读写权限
		public const string Web_UnCheckAuthenticateFiles = "UnCheckAuthenticateFiles"; //不需要检查的文件，如果不需要指定文件名则为以分号隔开的路径名，从应用程序根路径开始
		public const string Web_CheckAuthenticateFileTypes = "CheckAuthenticateFileTypes";//需要验证的文件类型

		#endregion

		#region Application AppConfig的常量字符串

		/// <summary>
		/// App_ keys follow the same scheme as the other groups, with their own array and remark
		/// table below.
		/// </summary>
		public const string App_WebConfigVersion = "WebConfigVersion";
		//配置文件版本控制，无版本号则缺省为1.0
		
		
		public const string App_ConfigInfoToDB = "ConfigInfoToDB";
		//配置信息存储区
		public const string App_OracleDBOwner = "OracleDBOwner";
		//用于记录Oracle数据库的拥有者
		public const string App_DataServerType = "DataServerType";
		//数据库类型，0-mssqlserver,1-oraclesqlserver
		public const string App_connectionString = "connectionString";
		//数据库连接字符串
		public const string App_EncryptPassword = "EncryptPassword";
		//是否加密数据库连接串
		public const string App_EncryptSeed = "EncryptSeed";
		//加密数据库连接串的种子
		public const string App_ServiceAddress = "ServiceAddress";
		//工作流服务地址
		public const string App_ftpServerName ="ftpServerName";
		//Ftp服务器名或者IP地址
		public const string App_ftpServerPort="ftpServerPort";
		//Ftp服务端口
		public const string App_ftpUser="ftpUser";
		//Ftp用户名
		public const string App_ftpPsw="ftpPsw";
		//Ftp密码
		public const string App_ftpVirtualDir ="ftpVirtualDir";
		//Ftp服务器虚拟目录名


		#endregion

		#region Observance Observance.config的常量
		public const string Obs_DjTableHead = "DjTableHead";
		#endregion

		#region 字典
		/// <summary>
		/// Stays null until Auth_Remark is first read, which fills it.
		/// </summary>
		private static Hashtable Auth_HashRemark;
		//在流程中的键值，从流程中取配置管理工具的配置节
		public static string[] Auth_KeysInWorkFlowSection = new string[]{
																			Auth_DepartmentDeep,
																			Auth_HiddenDepartmentGroupCode,
																			Auth_AllDepartmentGroupCode
																		};

		/// <summary>
		/// The order here is the order callers get when walking the group. All nine Auth_ constants
		/// are listed and each has an entry in Auth_Remark, so a new key must be added to both the
		/// array and the table.
		/// </summary>
		public static string[] Auth_Keys = new string[]{
														   Auth_LoginType,
														   Auth_AdminRoles,
														   Auth_LoginNumSeed,
														   Auth_LoginNumLength,
														   Auth_DepartmentDeep,
														   Auth_SysManageTopTreeCode,
														   Auth_UserPasswordMinLength,
														   Auth_AllDepartmentGroupCode,
														   Auth_HiddenDepartmentGroupCode
													   };
		/// <summary>
		/// Reads the array length on each call, 9 for the current list, so it follows any
		/// replacement of Auth_Keys, which is a public field that is not readonly.
		/// </summary>
		public static int Auth_KeyCount
		{
			get
			{
				return Auth_Keys.Length;
			}
		}
		/// <summary>
		/// Compares ignoring case, so "departmentdeep" gives true and "LoginType" gives false. A
		/// null key matches no entry and gives false.
		/// </summary>
		public static bool Auth_IsKeyInWorkFlowSection(string key)
		{
			foreach(string authKey in Auth_KeysInWorkFlowSection)
			{
				// string.Compare with ignoreCase set uses the current culture's rules, not an
				// ordinal comparison.
				if(string.Compare(authKey,key,true)==0)
					return true;
			}
			return false;
		}
		/// <summary>
		/// Builds the table once and then returns the same Hashtable each time. Hashtable.Add
		/// throws on a repeated key, so every key added here must be distinct.
		/// </summary>
		public static Hashtable Auth_Remark
		{
			get
			{
				if(Auth_HashRemark == null)
				{
					Auth_HashRemark = new Hashtable();
					Auth_HashRemark.Add(Auth_LoginType, "单点登录设置:0:拒绝后登陆者,1:挤下先登录者(有Message.aspx检查),2,在先登录者请求时便触发下线,-1:不检查登录");
					Auth_HashRemark.Add(Auth_AdminRoles, "管理员角色机构代码");
					Auth_HashRemark.Add(Auth_LoginNumSeed, "登陆验证码种子" );
					Auth_HashRemark.Add(Auth_LoginNumLength, "登陆随机数密码长度[3到5]");
					Auth_HashRemark.Add(Auth_DepartmentDeep, "部门深度" );
					Auth_HashRemark.Add(Auth_SysManageTopTreeCode, "管理员可以浏览的根节点代码" );
					Auth_HashRemark.Add(Auth_UserPasswordMinLength, "用户密码最短长度" );
					Auth_HashRemark.Add(Auth_AllDepartmentGroupCode,"整个部门机构代码");
					Auth_HashRemark.Add(Auth_HiddenDepartmentGroupCode,"隐藏部门机构代码，如果有多个则以逗号分割");
				}
				return Auth_HashRemark;
			}
		}

		private static Hashtable Wf_HashRemark;
		/// <summary>
		/// Four workflow keys, matching the four entries in Wf_Remark; the trailing comma adds no
		/// element, so Wf_KeyCount is 4.
		/// </summary>
		public static string[] Wf_Keys = new string[]{
														 Wf_DefaultCaseState,
														 Wf_CaseNoTailMinLength,
														 Wf_SextionchiefGroupCode,
														 Wf_CreateCaseManGroupCode,
													 };
		public static int Wf_KeyCount
		{
			get
			{
				return Wf_Keys.Length;
			}
		}
		public static Hashtable Wf_Remark
		{
			get
			{
				if(Wf_HashRemark == null)
				{
					Wf_HashRemark = new Hashtable();
					Wf_HashRemark.Add(Wf_DefaultCaseState, "案件默认状态");
					Wf_HashRemark.Add(Wf_CaseNoTailMinLength, "案件编号尾号最小长度");
					Wf_HashRemark.Add(Wf_SextionchiefGroupCode, "科长代码");
					Wf_HashRemark.Add(Wf_CreateCaseManGroupCode, "案件初始办理人机构代码");
				}
				return Wf_HashRemark;
			}
		}

		private static Hashtable Web_HashRemark;
		/// <summary>
		/// Fifteen keys, each with a remark in Web_Remark; EgovSysConfig has one getter reading
		/// each of them.
		/// </summary>
		public static string[] Web_Keys = new string[]{
														  Web_configFile,
														  Web_SysVersion,
														  Web_ftpFileType,
														  Web_UrlShowTarget,
														  Web_SysTempDirPath,
														  Web_MessageOverday,
														  Web_UpLoadFlieModal,
														  Web_SuperviseNodeID,
														  Web_SysManageNodeID,
														  Web_WordTemplatePath,
														  Web_MessageRefleshTime,
														  Web_MapPoolRefreshTime,
														  Web_CaseMaterialStorageDir,
														  Web_UnCheckAuthenticateFiles,	
														  Web_CheckAuthenticateFileTypes//2005-3-21新增
													  };
		public static int Web_KeyCount
		{
			get
			{
				return Web_Keys.Length;
			}
		}
		/// <summary>
		/// Same build-once pattern as Auth_Remark, with one entry for each of the fifteen Web_Keys.
		/// </summary>
		public static Hashtable Web_Remark
		{
			get
			{
				if(Web_HashRemark == null)
				{
					Web_HashRemark = new Hashtable();
					Web_HashRemark.Add(Web_configFile, "系统配置文件名");
					Web_HashRemark.Add(Web_SysVersion, "系统版本");
					Web_HashRemark.Add(Web_ftpFileType, "上传文件的后缀名（文件类型）eg:(txt;jpg;doc),不限制文件按类型则为*,多文件上传限制类型为指定的第一种类型");
					Web_HashRemark.Add(Web_UrlShowTarget, "业务页面显示位置main");
					Web_HashRemark.Add(Web_SysTempDirPath, "系统临时文件目录");
					Web_HashRemark.Add(Web_MessageOverday, "已读聊天记录保存天数");
					Web_HashRemark.Add(Web_UpLoadFlieModal, "材料上传方式,ftp/http");
                    Web_HashRemark.Add(Web_SuperviseNodeID, "督办节点代码");
					Web_HashRemark.Add(Web_SysManageNodeID, "用于系统管理的根节点ID(主管人无权分配权限的节点)");
					Web_HashRemark.Add(Web_WordTemplatePath, "word文档目录");
					Web_HashRemark.Add(Web_MessageRefleshTime, "短消息刷新时间，单位：秒");
					Web_HashRemark.Add(Web_MapPoolRefreshTime,"缓冲池刷新时间，以分钟为单位");
					Web_HashRemark.Add(Web_CaseMaterialStorageDir,"上传材料的存储目录，DataBase表示存储在数据库，存储在文件夹即为文件夹名称,eg:\"~/StorageFile\"，注意IIS对文件夹的读写权限");
					Web_HashRemark.Add(Web_UnCheckAuthenticateFiles,"不需要检查的文件或文件路径(文件也需要从/开始的路径,eg:\"/XEGOV3;/MyPath/MyPage.aspx\"),多项以分号分割");
					Web_HashRemark.Add(Web_CheckAuthenticateFileTypes,"需要验证的文件类型");//2005-3-21新增
				}
				return Web_HashRemark;
			}
		}

		private static Hashtable App_HashRemark;
		/// <summary>
		/// Thirteen App_ keys, each with a remark in App_Remark, so App_KeyCount is 13.
		/// </summary>
		public static string[] App_Keys = new string[]{
														  App_WebConfigVersion,
														  App_ConfigInfoToDB,														  
														  App_OracleDBOwner,
														  App_DataServerType,
														  App_connectionString,
														  App_EncryptPassword,
														  App_EncryptSeed,
														  App_ServiceAddress,
														  App_ftpServerName,
														  App_ftpServerPort,
														  App_ftpUser,
														  App_ftpPsw,
                                                          App_ftpVirtualDir
													  };
		public static int App_KeyCount
		{
			get
			{
				return App_Keys.Length;
			}
		}
		public static Hashtable App_Remark
		{
			get
			{
				if(App_HashRemark == null)
				{
					App_HashRemark = new Hashtable();
					App_HashRemark.Add(App_WebConfigVersion, "配置文件版本控制，无版本号则缺省为1.0");
					App_HashRemark.Add(App_ConfigInfoToDB, "配置信息存储区");
					App_HashRemark.Add(App_OracleDBOwner, "用于记录Oracle数据库的拥有者");
					App_HashRemark.Add(App_DataServerType, "数据库类型");
					App_HashRemark.Add(App_connectionString, "数据库连接字符串");
					App_HashRemark.Add(App_EncryptPassword, "是否加密数据库连接串");
					App_HashRemark.Add(App_EncryptSeed, "加密数据库连接串的种子");
					App_HashRemark.Add(App_ServiceAddress, "工作流服务地址");
					App_HashRemark.Add(App_ftpServerName,"Ftp服务器名或者IP地址");
					App_HashRemark.Add(App_ftpServerPort, "Ftp服务端口");
					App_HashRemark.Add(App_ftpUser, "Ftp用户名");
					App_HashRemark.Add(App_ftpPsw, "Ftp密码");
					App_HashRemark.Add(App_ftpVirtualDir, "Ftp服务器虚拟目录名");
				}
				return App_HashRemark;
			}
		}

		private static Hashtable Obs_HashRemark;
		/// <summary>
		/// Holds a single key, so Obs_KeyCount is 1.
		/// </summary>
		public static string[] Obs_Keys = new string[]{
															Obs_DjTableHead
													  };
		public static int Obs_KeyCount
		{
			get
			{
				return Obs_Keys.Length;
			}
		}
		public static Hashtable Obs_Remark
		{
			get
			{
				if(Obs_HashRemark == null)
				{
					Obs_HashRemark = new Hashtable();
					Obs_HashRemark.Add(Obs_DjTableHead, "地籍表前缀");
				}
				return Obs_HashRemark;
			}
		}
		#endregion

		#region  其他的常量
		/// <summary>
		/// Section name under which the keys in Oth_WorkFlowSectionKey are grouped. It is a public
		/// static field rather than a const, so its value is read at run time.
		/// </summary>
		public static string Oth_WorkFlowSection = "MelveTec.WorkFlow";
		/// <summary>
		/// Four Wf_ keys followed by the three keys of Auth_KeysInWorkFlowSection. The Auth part
		/// must stay in step with that array, or Auth_IsKeyInWorkFlowSection and this list will
		/// disagree about which keys belong to the section.
		/// </summary>
		public static string[] Oth_WorkFlowSectionKey = 
			new string[]{Wf_DefaultCaseState,
							Wf_CaseNoTailMinLength,
							Wf_SextionchiefGroupCode,
							Wf_CreateCaseManGroupCode,

							Auth_DepartmentDeep,
							Auth_HiddenDepartmentGroupCode,
							Auth_AllDepartmentGroupCode};
		#endregion
	}
}
