/*
 * Plain data shapes for requests to and replies from an external service: an access token,
 * department lookups, paged member lists, attendance records, group names, tasks, user details and
 * link notices. The classes hold only public fields and no logic, so the code that uses them
 * fills, sends and reads them. Most replies pair errcode and errmsg with a result payload. Request
 * classes carry defaults for paging, language and message type.
 */
using System.Collections.Generic;

namespace CityServer.IxreDex.DAL
{
    /// <summary>
    /// access_token is returned together with its expires_in count, with errcode and errmsg beside
    /// them to report failure.
    /// </summary>
    public class TokenModal
    {
        public string access_token;
        public int errcode;
        public string errmsg;
        public int expires_in;
    }
    public class DepartOneModal
    {
        public int errcode;
        public string errmsg;
        /// <summary>
        /// Each entry has both dept_id and parent_id, so a department tree can be rebuilt by
        /// matching each parent_id to another entry's dept_id.
        /// </summary>
        public List<DepartResultModal> result;
        public string request_id;
    }
    public class DepartIdModal
    {
        public int errcode;
        public string errmsg;
        public DepartIdResultModal result;
        public string request_id;
    }
    public class DepartIdResultModal
    {
        /// <summary>
        /// Holds only numeric department ids, unlike DepartResultModal, which also carries names
        /// and parent links.
        /// </summary>
        public List<int> dept_id_list;
    }
    public class DepartResultModal
    {
        public bool auto_add_user;
        public bool create_dept_group;
        public int dept_id;
        public string name;
        public int parent_id;
    }
    public class RequestDeptId
    {
        public int dept_id;
    }
    public class RequestManInfo
    {
        public int dept_id;
        /// <summary>
        /// A fresh request starts at cursor 0 and asks for up to 100 members; has_more in
        /// ResponseManInfoResultModal tells whether another page remains.
        /// </summary>
        public int cursor = 0;
        public int size = 100;
    }
    public class ResponseManInfo
    {
        public int errcode;
        public string errmsg;
        public ResponseManInfoResultModal result;
        public string request_id;
    }
    public class ResponseManInfoResultModal
    {
        public bool has_more;
        public List<ManInfo> list;
    }
    public class ManInfo
    {
        public string userid;
        public string name;
    }
    public class RequestKQModal
    {
        public List<string> userIds;
        /// <summary>
        /// Both bounds are plain strings, so their date format is whatever the caller writes.
        /// </summary>
        public string checkDateFrom;
        public string checkDateTo;
    }
    public class ResponseKQModal
    {
        /// <summary>
        /// One Recordresult per check entry; times and coordinates stay as strings, while classId,
        /// approveId and groupId are ints.
        /// </summary>
        public List<Recordresult> recordresult;
        public int errcode;
        public string errmsg;
    }
    public class Recordresult
    {
        public string userAccuracy;
        public int classId;
        public string userLatitude;
        public string userLongitude;
        public string userAddress;
        public string deviceId;
        public string locationMethod;
        public string isLegal;
        public string userCheckTime;
        public string proclnstId;
        public string baseCheckTime;
        public int approveId;
        public string timeResult;
        public string locationReault;
        public string checkType;
        public string sourceType;
        public string userId;
        public string workDate;
        public int groupId;
        public string gmtCreate;
        public string gmtModified;
        public string outsideRemark;
    }

    public class RequestGroupModal
    {
        public string op_user_id;
        /// <summary>
        /// The same int type as Recordresult.groupId, so a record's group can be looked up by name
        /// through ResponseGroupModal.
        /// </summary>
        public int group_id;
    }
    public class ResponseGroupModal
    {
        public int errcode;
        public string request_id;
        public bool success;
        public NameModal result;
    }
    public class NameModal
    {
        public string name;
    }
    public class TaskInfo
    {
        public string subject;
        public List<string> executorIds;
        public DetailUrl detailUrl;
        /// <summary>
        /// Defaults to true unless the caller clears it.
        /// </summary>
        public bool isOnlyShowExecutor = true;
    }
    public class DetailUrl
    {
        public string appUrl;
        public string pcUrl;
    }
    public class TaskRes
    {
    }
    public class UserIdModal
    {
        public string userid;
        /// <summary>
        /// Defaults to the zh_CN locale tag.
        /// </summary>
        public string language = "zh_CN";
    }
    public class DDUserInfo
    {
        public string userid;
        public string unionid;
        public string name;
        public string mobile;
        public string job_number;
        public string title;
    }
    public class DDUserInfoRes
    {
        public string errmsg;
        public int errcode;
        public string request_id;
        public DDUserInfo result;
    }
    public class LinkInfo
    {
        public string messageUrl;
        public string picUrl;
        public string title;
        public string text;
    }
    public class MsgModal
    {
        public LinkInfo link;
        /// <summary>
        /// Defaults to "link", matching the only payload field, link.
        /// </summary>
        public string msgtype = "link";
    }
    public class NoticeModal
    {
        /// <summary>
        /// Holds all recipients in one string rather than a list.
        /// </summary>
        public string userid_list;
        public MsgModal msg;
        /// <summary>
        /// Stays 0 until the caller sets an agent id.
        /// </summary>
        public long agent_id = 0L;
    }
}
