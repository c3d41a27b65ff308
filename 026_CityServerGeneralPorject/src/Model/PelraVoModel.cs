/*
 * Maps a login exchange: PelraVoLoginResModal wraps code, message and a result whose data carries
 * the account, access token, expiry and role list, while SendModal and ResponseModal describe a
 * token-bearing request and a user profile.
 */
using System.Collections.Generic;

namespace CityServer.GeneralPorject.Model
{
    public class PelraVoLoginRoleModal
    {
       public int roleId;
       public string roleName;
    }

    public class PelraVoResultModal
    {
        /// <summary>
        /// The login payload sits two levels down: PelraVoLoginResModal.result.data.
        /// </summary>
        public PelraVoLoginResultModal data;
    }

    public class PelraVoLoginResultModal
    {
        public string accountId;
        public string accessToken;
        public string accountName;
        public string telephone;
        public string email;
        public int expireTime;
        public string orgCode;
        public string orgName;
        public string name;
        public string loginClientType;
        public string orgId;
        public int systemId;
        /// <summary>
        /// roleModelList stays null until filled; an account may carry several roles, each as a
        /// roleId and roleName pair.
        /// </summary>
        public List<PelraVoLoginRoleModal> roleModelList;
    }

    public class PelraVoLoginResModal { 
        public int code;
        public string message;
        public PelraVoResultModal result;
    }   

    public class EldeTorModal
    {
    }

    public class SendModal
    {
        public string token;
        /// <summary>
        /// Each new SendModal starts with type "user" and a non-null clientId, so callers need only
        /// set token.
        /// </summary>
        public string clientId = "";
        public string type = "user";
    }

    public class ResponseModal
    {
        public string userId;
        public string jobNo;
        public string username;
        public string realName;
        public string userHeadImage;
        public string mobile;
    }
}
