/*
 * Plain data shapes with public fields and no behavior. They cover a client-credentials token
 * request and its response, two request bodies that carry an access token, and two response
 * envelopes (Code, Message, Response list), one for groups and one for users.
 */
using System.Collections.Generic;
using System.Linq;

namespace CityServer.FenlaVo.DAL
{
    public class TokenModal {
        public string client_id;
        public string client_secret;
        /// <summary>
        /// Defaults to the OAuth 2.0 client-credentials grant, so a caller only needs to set
        /// client_id and client_secret.
        /// </summary>
        public string grant_type = "client_credentials";
    }

    public class TokenResModal {
        public string access_token;
        /// <summary>
        /// The token lifetime is held as a string, not a number, so any expiry arithmetic must
        /// parse it first.
        /// </summary>
        public string expires_in;
        public string refresh_token;
        public string token_type;
    }

    public class RequestModal {
        public string access_token;
    }

    public class RequestModal2 {
        public string access_token;
        public int changed = 0;
    }

    public class GroupsModal {
        public int Code;
        public string Message;
        public List<GroupInfo> Response;
    }

    public class GroupInfo {
        public string _id;
        public long created = 0;
        public long changed = 0;
        public string cid;
        public string code;
        public string name;
        public string level;
        public string linkman;
        public string phone;
        public string remark;
        public int order = 0;
        public string status;
        public string from;
        public string sourceid;
        /// <summary>
        /// Each group can hold child groups of the same type, so the Response list is a tree and
        /// must be walked recursively to reach every group.
        /// </summary>
        public List<GroupInfo> children;
    }

    public class UserModal {
        public int Code;
        public string Message;
        public List<UserInfo> Response;
    }

    public class UserInfo {
        public string _id;
        public long created = 0;
        public long changed = 0;
        public string sn;
        public string cid;
        public string name;
        public string account;
        public string sex;
        public string birth;
        public string idcard;
        public string job;
        public string email;
        public string mobile;
        public string imei;
        public string smobile;
        public string telephone;
        public string group;
        public string role;
        /// <summary>
        /// Roles come both as the single string role and as the list roless; the two fields are
        /// independent.
        /// </summary>
        public List<string> roless;
    }
}
