/*
 * Defines the plain data objects that the operations and maintenance services fill and hand back
 * to callers. They cover database settings, logs, backups, organizational units, users, roles and
 * LDAP settings. Most of them derive from BaseResult, so each carries success, source, message and
 * token next to its own data. List results usually keep their rows in a field named root, and many
 * add a separate totalProperty count. The constructors only create empty lists and nested objects,
 * so those start non-null while every other reference field stays null until a producer sets it.
 */
using System.Collections.Generic;

namespace CityServer.OMS
{
    /// <summary>
    /// 获取数据库信息的返回对象
    /// </summary>
    public class GetDataBaseConfigResult : BaseResult
    {
        //服务器IP
        public string ip;
        //数据库名称
        public string dbName;
        //登录用户名
        public string userName;
        //登录密码
        public string password;
        //对应建库SQL目录
        public string tableSQLDirName;
        //使用状态
        public string inUse;
        //所有数据库SQL目录列表
        public List<string> allSqlDir;
        //连接记录条数
        public string maxConnectionRecordCount;

        /// <summary>
        /// Only allSqlDir is created here, so callers can add to it at once; inUse and
        /// maxConnectionRecordCount are strings rather than bool or int, so anything that tests or
        /// counts them must parse the text first.
        /// </summary>
        public GetDataBaseConfigResult()
        {
            this.allSqlDir = new List<string>();
        }
    }

    /// <summary>
    /// 获取数据库管理/备份/对比函数将要获取到的数据对象定义
    /// </summary>
    public class GetDataBaseListResult : BaseResult
    {
        /// <summary>
        /// Starts empty, so a failed lookup still returns an empty list rather than null; each
        /// entry is a text, value and type triple of strings.
        /// </summary>
        public List<GetDataBaseListItem> root;
        public GetDataBaseListResult()
        {
            this.root = new List<GetDataBaseListItem>();
        }
    }

    /// <summary>
    /// 获取数据库管理/备份/对比函数将要获取到的数据对象
    /// </summary>
    public class GetDataBaseListItem
    {
        /// <summary>
        /// Has no constructor, so any of the three strings the producer skips stays null.
        /// </summary>
        public string text;
        public string value;
        public string type;
    }


    /// <summary>
    /// 连接记录条目
    /// </summary>
    public class ConnRecordItem
    {
        /// <summary>
        /// Carries the same six values as ConnRecordResultItem under different names (database vs
        /// dbName, user vs userName), so converting between the two must copy field by field.
        /// </summary>
        public string ip;
        public string database;
        public string user;
        public string password;
        public string saveTime;
        public string desc;
    }

    /// <summary>
    /// 返回的连接记录条目
    /// </summary>
    public class ConnRecordResultItem
    {
        /// <summary>
        /// Its names match the ip, dbName, userName and password fields of GetDataBaseConfigResult,
        /// unlike ConnRecordItem.
        /// </summary>
        public string ip;
        public string dbName;
        public string userName;
        public string password;
        public string saveTime;
        public string desc;
    }

    /// <summary>
    /// 数据库操作返回结果
    /// </summary>
    public class DbOperationResult
    {
        /// <summary>
        /// Does not derive from BaseResult, so its status travels in Say.StatusCode and Say.Message
        /// instead of success and message; the constructor makes Say non-null and sets GetMe to
        /// false.
        /// </summary>
        public SayClass Say;
        public bool GetMe;
        public DbOperationResult()
        {
            this.Say = new SayClass();
            this.GetMe = false;
        }
    }

    /// <summary>
    /// 数据库操作返回的状态信息
    /// </summary>
    public class SayClass
    {
        //返回状态代码
        public string StatusCode;
        //返回信息
        public string Message;
    }

    /// <summary>
    /// 获取管理日志
    /// </summary>
    public class GetOMSLogResult : BaseResult
    {
        /// <summary>
        /// root holds the rows of one response and totalProperty is filled separately; nothing here
        /// ties the count to root.Count, so it may be larger than the rows actually returned.
        /// </summary>
        public List<LogItemInGrid> root;
        public int totalProperty;

        public GetOMSLogResult()
        {
            this.root = new List<LogItemInGrid>();
            this.totalProperty = 0;
        }
    }

    /// <summary>
    /// 获取管理日志表格中需要的数据
    /// </summary>
    public class LogItemInGrid
    {
        /// <summary>
        /// Every column is a string, ID included, so ordering by it is textual: "10" sorts before
        /// "9" unless the value is parsed first.
        /// </summary>
        public string ID;
        public string logTime;
        public string IP;
        public string functionName;
        public string label;
        public string shortInfo;
    }

    /// <summary>
    /// 管理日志不重复功能列表
    /// </summary>
    public class GetOMSLogDistinctFunctionResult : BaseResult
    {
        /// <summary>
        /// Same text and value shape as the distinct IP and label lists, so one consumer can handle
        /// all three.
        /// </summary>
        public List<GetOMSLogDistinctFunctionItem> root;
        public GetOMSLogDistinctFunctionResult()
        {
            this.root = new List<GetOMSLogDistinctFunctionItem>();
        }
    }

    /// <summary>
    /// 管理日志不重复功能
    /// </summary>
    public class GetOMSLogDistinctFunctionItem
    {
        public string text;
        public string value;
    }

    /// <summary>
    /// 管理日志IP地址列表
    /// </summary>
    public class GetOMSLogDistinctIPResult : BaseResult
    {
        /// <summary>
        /// Starts empty, so a log with no entries yields an empty list rather than null.
        /// </summary>
        public List<GetOMSLogDistinctIPItem> root;
        public GetOMSLogDistinctIPResult()
        {
            this.root = new List<GetOMSLogDistinctIPItem>();
        }
    }

    /// <summary>
    /// 管理日志不重复IP地址
    /// </summary>
    public class GetOMSLogDistinctIPItem
    {
        public string text;
        public string value;
    }

    /// <summary>
    /// 管理日志不重复标签列表
    /// </summary>
    public class GetOMSLogDistinctLabelResult : BaseResult
    {
        /// <summary>
        /// Starts empty like the other distinct lists, so no null check is needed before reading
        /// it.
        /// </summary>
        public List<GetOMSLogDistinctLabelItem> root;
        public GetOMSLogDistinctLabelResult()
        {
            this.root = new List<GetOMSLogDistinctLabelItem>();
        }
    }

    /// <summary>
    /// 管理日志不重复标签
    /// </summary>
    public class GetOMSLogDistinctLabelItem
    {
        public string text;
        public string value;
    }


    /// <summary>
    /// 初始化查询管理日志的时间
    /// </summary>
    public class GetOMSLogInitTimeResult : BaseResult
    {
        /// <summary>
        /// Date and time are split into separate strings for both ends of the range; there is no
        /// constructor, so all four stay null until set.
        /// </summary>
        public string startDate;
        public string startTime;
        public string endDate;
        public string endTime;
    }

    public class GetOperationLogStateResult : BaseResult
    {
        /// <summary>
        /// Plain int with no initializer, so it reads 0 until a producer assigns a state.
        /// </summary>
        public int operationLogState;
    }


    /// <summary>
    /// 服务配置里设置数据库放回是否成功
    /// </summary>
    public class GetInitDBLogResult : BaseResult
    {
        /// <summary>
        /// finish is false by default, so a result built without setting it reports the work as not
        /// yet done; content holds the text gathered so far.
        /// </summary>
        public string content;
        public bool finish;
    }

    /// <summary>
    /// 初始化服务配置里日志查询时间需要的参数
    /// </summary>
    public class GetServiceLogInitTimeResult : BaseResult
    {
        /// <summary>
        /// Uses a single queryDate with start and end times, so the range always falls within one
        /// day, unlike the OMS log range, which has two dates.
        /// </summary>
        public string queryDate;
        public string startTime;
        public string endTime;
    }


    /// <summary>
    /// 获取操作日志
    /// </summary>
    public class GetServiceLogResult : BaseResult
    {
        /// <summary>
        /// root starts empty and totalProperty starts at 0; the count is set independently of the
        /// rows.
        /// </summary>
        public List<ServiceLogItem> root;
        public int totalProperty;

        public GetServiceLogResult()
        {
            this.root = new List<ServiceLogItem>();
            this.totalProperty = 0;
        }
    }

    /// <summary>
    /// 获取操作日志表格中需要的数据结构
    /// </summary>
    public class ServiceLogItem
    {
        public string ID;
        public string logTime;
        public string IP;
        public string operation;
        public string module;
        public string useTime;
        public string logType;
        public string description;
    }

    /// <summary>
    /// 新服务日志（2018年9月）
    /// </summary>
    public class GetServiceLogNewResult : BaseResult
    {
        /// <summary>
        /// Same shape as GetServiceLogResult, but its rows are ServiceLogNewItem, which adds
        /// method, user and url.
        /// </summary>
        public List<ServiceLogNewItem> root;
        public int totalProperty;

        public GetServiceLogNewResult()
        {
            this.root = new List<ServiceLogNewItem>();
            this.totalProperty = 0;
        }
    }


    /// <summary>
    /// 获取操作日志表格中需要的数据结构
    /// </summary>
    public class ServiceLogNewItem
    {
        /// <summary>
        /// The first eight fields repeat ServiceLogItem by name, so code filling both item types
        /// can share those assignments.
        /// </summary>
        public string ID;
        public string logTime;
        public string IP;
        public string operation;
        public string module;
        public string useTime;
        public string logType;
        public string description;
        public string method;
        public string user;
        public string url;
    }


    /// <summary>
    /// 服务日志不重复功能列表
    /// </summary>
    public class GetServiceLogDistinctFunctionResult : BaseResult
    {
        public List<GetServiceLogDistinctFunctionItem> root;
        public GetServiceLogDistinctFunctionResult()
        {
            this.root = new List<GetServiceLogDistinctFunctionItem>();
        }
    }

    /// <summary>
    /// 服务日志不重复功能
    /// </summary>
    public class GetServiceLogDistinctFunctionItem
    {
        public string text;
        public string value;
    }

    /// <summary>
    /// 版本验证项
    /// </summary>
    public class VersionValidItem
    {
        /// <summary>
        /// Keeps two MD5 strings and a state string side by side; comparing the hashes and setting
        /// state is left to the code that fills the item.
        /// </summary>
        public string file;
        public string fileMD5;
        public string calMD5;
        public string lastWriteTime;
        public string state;
    }

    /// <summary>
    /// 执行SQL结果
    /// </summary>
    public class ExecuteDataTableResult : BaseResult
    {
        /// <summary>
        /// 表格数据行集合
        /// </summary>
        public List<List<string>> dataArray;

        /// <summary>
        /// store and gridPanel are plain strings that the constructor leaves null, and fieldList
        /// holds one string per column.
        /// </summary>
        public string store;
        public string gridPanel;
        public List<string> fieldList;

        /// <summary>
        /// Both lists start empty; every cell in dataArray is a string, so numbers and dates from a
        /// query arrive as text whatever their database type.
        /// </summary>
        public ExecuteDataTableResult()
        {
            this.dataArray = new List<List<string>>();
            this.fieldList = new List<string>();
        }
    }

    /// <summary>
    /// 获取登录日志
    /// </summary>
    public class GetLoginLogResult : BaseResult
    {
        /// <summary>
        /// root starts empty and totalProperty starts at 0, as in the other paged log results.
        /// </summary>
        public List<LoginLogItem> root;
        public int totalProperty;

        public GetLoginLogResult()
        {
            this.root = new List<LoginLogItem>();
            this.totalProperty = 0;
        }
    }

    /// <summary>
    /// gorupId is spelled as it stands here, so code reading or writing it must use that exact
    /// name; every field, dates included, is a string.
    /// </summary>
    public class LoginLogItem
    {
        public string ID;
        public string loginName;
        public string userName;
        public string systemType;
        public string terminal;
        public string IP;
        public string logTime;
        public string gorupId;
        public string userId;
        public string groupName;
        public string startDate;
        public string endDate;
    }

    /// <summary>
    /// 获取公共字段(IP,terminal,systemType)
    /// </summary>
    public class LoginComonResult : BaseResult
    {
        /// <summary>
        /// Unlike GetLoginLogResult it has no totalProperty, only the list of text and value pairs.
        /// </summary>
        public List<LoginCommonItem> root;

        public LoginComonResult()
        {
            this.root = new List<LoginCommonItem>();
        }
    }

    /// <summary>
    /// 公共条件(IP,terminal,systemType)
    /// </summary>
    public class LoginCommonItem
    {
        public string text;
        public string value;
    }



    /// <summary>
    /// 系统工具管理模块树项
    /// </summary>
    public class ToolModuleTreeItem
    {
        /// <summary>
        /// Recursive: children holds nodes of the same type and starts empty, so a leaf node has an
        /// empty list rather than null; leaf and expanded are separate flags that nothing here
        /// links to the children count.
        /// </summary>
        public string id;
        public string text;
        public string iconCls;
        public List<ToolModuleTreeItem> children;
        public bool expanded;
        public bool leaf;
        public string menuType;
        public string clickType;

        public ToolModuleTreeItem()
        {
            this.children = new List<ToolModuleTreeItem>();
        }
    }

    /// <summary>
    /// 索引
    /// </summary>
    public class SaveDatabaseIndexItem
    {
        /// <summary>
        /// ID is an int, but sizes and table counts are strings; successFailureTotal is a separate
        /// combined string that must be kept in step with the three counts by whoever fills them.
        /// </summary>
        public int ID;
        public string saveTime;
        public string fileName;
        public string IP;
        public string dbName;
        public string userName;
        public string password;
        public string size;
        //新添加Xls大小
        public string xlsSize;
        public string successTableNum;
        public string failureTableNum;
        public string totalTableNum;
        public string successFailureTotal;
    }

    /// <summary>
    /// 系统工具--获取数据库备份返回对象
    /// </summary>
    public class ToolGetDatabaseBackupResult : BaseResult
    {
        /// <summary>
        /// root starts empty and totalProperty starts at 0.
        /// </summary>
        public List<ToolGetDatabaseBackupItem> root;
        public int totalProperty;

        public ToolGetDatabaseBackupResult()
        {
            this.root = new List<ToolGetDatabaseBackupItem>();
            this.totalProperty = 0;
        }
    }

    /// <summary>
    /// 系统工具--获取数据库备份条目
    /// </summary>
    public class ToolGetDatabaseBackupItem
    {
        /// <summary>
        /// Carries a subset of SaveDatabaseIndexItem: fileName, userName, password and the separate
        /// table counts are left out, and only the combined successFailureTotal is kept.
        /// </summary>
        public int ID;
        public string saveTime;
        public string IP;
        public string dbName;
        public string size;
        public string xlsSize;
        public string successFailureTotal;
    }

    /// <summary>
    /// 索引
    /// </summary>
    public class SaveFileIndexItem
    {
        /// <summary>
        /// guid is held as a string next to the file path and name.
        /// </summary>
        public int ID;
        public string saveTime;
        public string functionName;
        public string filePath;
        public string fileName;
        public string guid;
    }

    /// <summary>
    /// 系统工具--获取文件备份返回对象
    /// </summary>
    public class ToolGetFileBackupResult : BaseResult
    {
        public List<ToolGetFileBackupItem> root;
        public int totalProperty;

        public ToolGetFileBackupResult()
        {
            this.root = new List<ToolGetFileBackupItem>();
            this.totalProperty = 0;
        }
    }

    /// <summary>
    /// 系统工具--获取文件备份条目
    /// </summary>
    public class ToolGetFileBackupItem
    {
        /// <summary>
        /// Mirrors SaveFileIndexItem without guid, so a listing built from these items cannot carry
        /// that value on.
        /// </summary>
        public int ID;
        public string saveTime;
        public string functionName;
        public string fileName;
        public string filePath;
    }

    /// <summary>
    /// 返回文件比较结果
    /// </summary>
    public class ToolCompareFileBackupResult : BaseResult
    {
        /// <summary>
        /// Both arrays stay null until assigned, and nothing here requires them to have equal
        /// lengths.
        /// </summary>
        public string[] baseText;
        public string[] newText;
    }

    /// <summary>
    /// 获取文件列表一项属性
    /// </summary>
    public class GetFileListByDirectoryItem
    {
        /// <summary>
        /// size is display text, while sizeOrgin keeps the raw byte count as a long, so sorting or
        /// summing must use sizeOrgin.
        /// </summary>
        public string name;
        public string type;
        public string size;
        public string lastWriteTime;
        public string fullName;
        public long sizeOrgin;
    }




    /// <summary>
    /// OU树结果项
    /// </summary>
    public class GetOUTreeResultItem
    {
        /// <summary>
        /// visible is a string while the drag and drop flags are bools, so code testing visibility
        /// compares text rather than a boolean.
        /// </summary>
        public string id;
        public string text;
        public string visible;
        public string iconCls;
        public List<GetOUTreeResultItem> children;
        public bool expanded;
        public bool leaf;
        public bool allowDrag;
        public bool allowDrop;
        public bool draggable;
        public bool isTarget;
        public string dragAttribute;

        /// <summary>
        /// 构造
        /// </summary>
        public GetOUTreeResultItem()
        {
            // Starts children empty so nodes can be nested right away and a leaf serializes
            // without a null list.
            this.children = new List<GetOUTreeResultItem>();
        }
    }

    /// <summary>
    /// 得到OU列表信息返回结果
    /// </summary>
    public class GetOUListResult : BaseResult
    {
        //OU列表
        public List<OUItem> OUList;

        /// <summary>
        /// Rows live in OUList rather than root, so consumers of this result read a different field
        /// name than the list results above.
        /// </summary>
        public GetOUListResult()
        {
            this.OUList = new List<OUItem>();
        }
    }

    /// <summary>
    /// 得到OU列表Item
    /// </summary>
    public class OUItem
    {
        //ID
        public string ID;
        //OU名称
        public string OUName;
        //OU描述
        public string description;
        //OU备注
        public string comment;
        //OUCode
        public string OUCode;
        //是否隐藏
        public string visible;
        //级别
        public string level;
        //索引
        public string indexOrder;
    }

    /// <summary>
    /// AddOU返回结果
    /// </summary>
    public class AddOUResult : BaseResult
    {
        //addOU得到的OUID
        public int OUID;
    }

    /// <summary>
    /// 得到某OU信息的返回结果
    /// </summary>
    public class GetOneOUInfoResult : BaseResult
    {
        /// <summary>
        /// info is created up front, so a failed lookup still returns a non-null OUItem whose
        /// fields are null.
        /// </summary>
        public OUItem info;

        public GetOneOUInfoResult()
        {
            this.info = new OUItem();
        }
    }

    /// <summary>
    /// 获取子OU列表（用于修改OU修改位置）
    /// </summary>
    public class GetSubOUListResult : BaseResult
    {
        /// <summary>
        /// root starts empty and totalProperty starts at 0.
        /// </summary>
        public List<GetSubOUListItem> root;
        public int totalProperty;
        public GetSubOUListResult()
        {
            this.root = new List<GetSubOUListItem>();
            this.totalProperty = 0;
        }
    }

    /// <summary>
    /// 获取子OU列表项（用于修改OU修改位置）
    /// </summary>
    public class GetSubOUListItem
    {
        //id
        public string value;
        //text
        public string text;
    }

    /// <summary>
    /// 获得某OU下的所有用户列表result
    /// </summary>
    public class GetOneOUUserListResult : BaseResult
    {
        /// <summary>
        /// Reuses UserItem for its rows, so every user field is present even when a listing fills
        /// only some of them.
        /// </summary>
        public List<UserItem> root;
        public int totalProperty;
        public GetOneOUUserListResult()
        {
            this.root = new List<UserItem>();
            this.totalProperty = 0;
        }
    }
    /// <summary>
    /// OUID is a string here, while AddOUResult returns OUID as an int, so moving a value between
    /// the two needs a conversion; isManager and isChecked are the only bools.
    /// </summary>
    public class UserItem
    {
        public string userID;
        public string userName;
        public string loginName;
        public string mobileVersion;
        public string coordinate;
        public string userImage;
        public string phone;
        public string email;
        public bool isManager;
        public string OUID;
        public string OUName;
        public string password;
        public string roles;
        public string rolesName;
        public bool isChecked;
        public string ddid;
        public string wxid;
        public string qywxid;
        public string mark;
        public string index;

    }

    /// <summary>
    ///  根据查询集合查询到的用户信息
    /// </summary>
    public class GetUserByKeyResult : BaseResult
    {
        /// <summary>
        /// The constructor creates root but leaves totalProperty unset, and an int field defaults
        /// to 0.
        /// </summary>
        public int totalProperty;
        public List<FindUserResultItem> root;
        public GetUserByKeyResult()
        {
            this.root = new List<FindUserResultItem>();
        }
    }
    /// <summary>
    /// Holds only the identity fields of a user and its OU, all as strings.
    /// </summary>
    public class FindUserResultItem
    {
        public string OUID;
        public string OUName;
        public string loginName;
        public string userName;
        public string userID;
    }


    /// <summary>
    /// 查找出的被锁定用户列表
    /// </summary>
    public class GeLockUserListResult : BaseResult
    {
        /// <summary>
        /// As in GetUserByKeyResult, totalProperty is not set in the constructor and reads 0 until
        /// assigned.
        /// </summary>
        public int totalProperty;
        public List<GeLockUserList> root;
        public GeLockUserListResult()
        {
            this.root = new List<GeLockUserList>();
        }
    }
    /// <summary>
    /// failNumber, openTime and lockTime are strings, so a lock count must be parsed before any
    /// numeric comparison.
    /// </summary>
    public class GeLockUserList
    {
        public string OUID;
        public string OUName;
        public string loginName;
        public string userName;
        public string userID;
        public string failNumber;
        public string openTime;
        public string lockTime;
        /// <summary>
        /// Defaults to the string "否", so an entry whose producer never sets it still carries that
        /// text rather than null.
        /// </summary>
        public string isLocked = "否";
    }

    /// <summary>
    ///  根据查询集合查询到的用户信息
    /// </summary>
    public class GetUserListResult : BaseResult
    {
        /// <summary>
        /// Rows live in userList rather than root, and there is no totalProperty.
        /// </summary>
        public List<GetUserListResultItem> userList;
        public GetUserListResult()
        {
            this.userList = new List<GetUserListResultItem>();
        }
    }
    public class GetUserListResultItem
    {
        public string userID;
        public string userName;
        public string loginName;
    }



    /// <summary>
    /// 添加用户返回结果
    /// </summary>
    public class AddUserResult : BaseResult
    {
        //得到的用户id
        public int userID;
        // Its token is BaseResult's (a second field of that name made the answers' serializer fail on a duplicate member).
        public string wxid;
    }



    /// <summary>
    /// 获取某OU下所有角色
    /// </summary>
    public class RoleItem
    {
        //角色ID
        public string roleID;
        //角色名
        public string roleName;
        //备注
        public string description;
        //是否隐藏
        public string visible;
    }


    /// <summary>
    /// 获取用户关联关系列表result
    /// </summary>
    public class GetUserRelationListResult : BaseResult
    {
        /// <summary>
        /// Holds four grouped lists, each group carrying its own title, value and item list, plus
        /// mapList, which holds mobile map items directly with no group wrapper; the constructor
        /// makes all five non-null.
        /// </summary>
        public List<GetUserRoleListResult> roleList;
        public List<GetUserStationListResult> stationList;
        public List<GetUserHeadListResult> headList;
        public List<GetUserMobileMapListResult> mobileMapList;
        public List<GetUserMobileMapListItem> mapList;
        public GetUserRelationListResult()
        {
            this.roleList = new List<GetUserRoleListResult>();
            this.stationList = new List<GetUserStationListResult>();
            this.headList = new List<GetUserHeadListResult>();
            this.mobileMapList = new List<GetUserMobileMapListResult>();
            this.mapList = new List<GetUserMobileMapListItem>();
        }
    }

    /// <summary>
    /// 获取用户关联关系id列表Ids
    /// </summary>
    public class GetUserRelationListIds
    {
        /// <summary>
        /// Uses the same four names as the lists in GetUserRelationListResult, but each is a single
        /// string rather than a list.
        /// </summary>
        public string roleList;
        public string stationList;
        public string headList;
        public string mobileMapList;
    }

    /// <summary>
    /// 获取某用户角色列表result
    /// </summary>
    public class GetUserRoleListResult
    {
        /// <summary>
        /// The role, station, head and mobile map groups share this shape of visibleTitle,
        /// visibleValue and an item list that the constructor starts empty.
        /// </summary>
        public string visibleTitle;
        public string visibleValue;
        public List<GetUserRoleListItem> roleList;
        public GetUserRoleListResult()
        {
            this.roleList = new List<GetUserRoleListItem>();
        }
    }
    public class GetUserRoleListItem
    {
        /// <summary>
        /// isChecked lets one list show every role while marking which ones belong to the user.
        /// </summary>
        public string roleID;
        public bool isChecked;
        public string roleName;
    }

    /// <summary>
    /// 获取某用户站点列表result
    /// </summary>
    public class GetUserStationListResult
    {
        public string visibleTitle;
        public string visibleValue;
        public List<GetUserStationListItem> stationList;
        public GetUserStationListResult()
        {
            this.stationList = new List<GetUserStationListItem>();
        }
    }
    public class GetUserStationListItem
    {
        public string stationID;
        public bool isChecked;
        public string stationName;
    }

    /// <summary>
    /// 获取某用户栋栋标签列表result
    /// </summary>
    public class GetUserHeadListResult
    {
        public string visibleTitle;
        public string visibleValue;
        public List<GetUserHeadListItem> headList;
        public GetUserHeadListResult()
        {
            this.headList = new List<GetUserHeadListItem>();
        }
    }
    public class GetUserHeadListItem
    {
        /// <summary>
        /// Adds headUrl and headType beyond the id, checked flag and name that the other relation
        /// items carry.
        /// </summary>
        public string headID;
        public bool isChecked;
        public string headName;
        //图片url
        public string headUrl;
        //标签类型
        public string headType;
    }

    /// <summary>
    /// 获取某用户移动专题图列表result
    /// </summary>
    public class GetUserMobileMapListResult
    {
        public string visibleTitle;
        public string visibleValue;
        public List<GetUserMobileMapListItem> mobileMapList;
        public GetUserMobileMapListResult()
        {
            this.mobileMapList = new List<GetUserMobileMapListItem>();
        }
    }
    public class GetUserMobileMapListItem
    {
        /// <summary>
        /// chkName is an extra string that the role, station and head items do not have.
        /// </summary>
        public string solutionID;
        public bool isChecked;
        public string solutionName;
        public string chkName;
    }

    /// <summary>
    /// 获取某OU下所有用户列表（用于用户批量操作-复制用户和调动用户）
    /// </summary>
    public class GetUserListForBatchOperResult
    {
        /// <summary>
        /// Does not derive from BaseResult, so it carries no success or message; it pairs an OU's
        /// name and id with its users.
        /// </summary>
        public string OUName;
        public string OUID;
        public List<UserItem> userList;
        public GetUserListForBatchOperResult()
        {
            this.userList = new List<UserItem>();
        }
    }



    /// <summary>
    /// 获取某OU下所有角色列表（用于用户批量操作-复制角色）
    /// </summary>
    public class GetRoleListForBatchOperResult
    {
        /// <summary>
        /// Same title, value and list shape as the relation groups, but holds full RoleItem rows
        /// without a checked flag.
        /// </summary>
        public string visibleTitle;
        public string visibleValue;
        public List<RoleItem> roleList;
        public GetRoleListForBatchOperResult()
        {
            this.roleList = new List<RoleItem>();
        }
    }



    /// <summary>
    /// 用户信息（键是拼音的为基础信息存在base_user表中，）
    /// </summary>
    public class UserInfoForRecovery
    {
        /// <summary>
        /// Every scalar is a string, including token and tokenexpiration; there is no constructor,
        /// so extendUserInfo, the two role lists and relationIds stay null until assigned.
        /// </summary>
        public string userID;
        public string loginName;
        public string userName;
        public string OUID;
        public string OUName;
        public string beizhu;
        public string password;
        public string indexorder;
        public string userimge;
        public string coordinate;
        public string phone;
        public string email;
        public string token;
        public string tokenexpiration;
        public string ddid;
        public string wxid;
        public string mark;
        public string state;
        /// <summary>
        /// Null unless set, so readers must check it before reading time, applicationWay, EID,
        /// isManager or mark.
        /// </summary>
        public ExtendUserInfo extendUserInfo;
        public List<string> flow_user_role;
        public List<string> LayerRole_User_LayerRole;
        public GetUserRelationListIds relationIds;

    }

    /// <summary>
    /// isManager is a string here but a bool in UserItem, so moving it between the two needs a
    /// conversion.
    /// </summary>
    public class ExtendUserInfo
    {
        public string time;
        public string applicationWay;
        public string EID;
        public string isManager;
        public string mark;
    }


    /// <summary>
    /// 获取恢复用户列表result
    /// </summary>
    public class GetRecoveryUserResult : BaseResult
    {
        /// <summary>
        /// root starts empty and totalProperty starts at 0; each row also carries three bools
        /// reporting whether the OU, user name and login name are still available.
        /// </summary>
        public List<GetRecoveryUserItem> root;
        public int totalProperty;
        public GetRecoveryUserResult()
        {
            this.root = new List<GetRecoveryUserItem>();
            this.totalProperty = 0;
        }
    }

    /// <summary>
    /// 获取OM保存的用户信息result
    /// </summary>
    public class GetRecoveryUserItem
    {
        //用户ID（自增，所以此字段无用）
        public string ID;
        //userID（保存用户时的userID，恢复时需要用）
        public string userID;
        //用户名
        public string userName;
        //登录名
        public string loginName;
        //OUID
        public string OUID;
        //OU名称
        public string OUName;
        //该OU是否可用
        public bool OUExist;
        //该userName是否可用
        public bool userNameExist;
        //该loginName是否可用
        public bool loginNameExist;
        //删除时间
        public string deleteTime;
    }

    public class LDAPModel : BaseResult
    {
        /// <summary>
        /// Derives from BaseResult, so the LDAP settings travel with success and message in one
        /// object; port is a string and must be parsed before it is used as a number.
        /// </summary>
        public string ip;
        public string port;
        public string userName;
        public string password;
        public string filters;
        public string userAttribute;
        public string syncMethod;
        public string rootOU;
    }
}
