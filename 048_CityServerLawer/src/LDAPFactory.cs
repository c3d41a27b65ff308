/*
 * Signs in to an Active Directory domain over LDAP with the given account, looks up a named OU
 * directly under the domain root, and flattens that OU's subtree of OUs and users into a list of
 * AdModel rows linked by parent id. GetOUList drives the flow: IsConnected binds to the domain,
 * IsExistOU finds the OU, and SyncAll passes it to SyncRootOU, which adds the OU as the top row
 * and recurses through SyncSubOU. Each row's id is the entry's objectGUID bytes rendered by
 * BitConverter.ToString, so bytes 0x1A, 0x2B become "1A-2B". Connection and lookup failures come
 * back as result codes -201 and -200 with a message instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.DirectoryServices;
using CityServer.DataTypes;

namespace CityServer.Lawer
{
    using System.ServiceModel;

    /// <summary>
    /// 操作AD的工厂
    /// </summary>
    [ServiceContract(Namespace = "http://www.vendor.example/civ")]
    public class LDAPFactory
    {
        /// <summary>
        /// The caller gets either a filled DataList after Success(), or an error code with no list;
        /// the list is built only when both the bind and the OU lookup succeed.
        /// </summary>
        public static ResultData<AdModel> GetOUList(string domainName, string userName, string userPwd, string ouName)
        {
            DirectoryEntry domain;
            List<AdModel> list = new List<AdModel>();
            ResultData<AdModel> resultData = new ResultData<AdModel>();
            if (IsConnected(domainName, userName, userPwd, out domain))
            {
                DirectoryEntry entryOU;
                if (IsExistOU(domain, ouName, out entryOU))
                {
                    SyncAll(entryOU, list);

                    resultData.DataList = list;
                    resultData.Success();
                }
                else
                {
                    resultData.ResultCode = -200;
                    resultData.ResultMessage = "域中不存在此组织结构!";
                }
            }
            else
            {
                resultData.ResultCode = -201;
                resultData.ResultMessage = "不能连接到域,请确认输入是否正确!";
            }

            return resultData;
        }
        /// <summary>
        /// 登录域
        /// </summary>
        /// <param name="domainName">域名</param>
        /// <param name="userName">登陆帐户</param>
        /// <param name="userPwd">登陆密码</param>
        /// <param name="domain">返回域对象</param>
        /// <returns></returns>
        private static bool IsConnected(string domainName, string userName, string userPwd, out DirectoryEntry domain)
        {
            // A DirectoryEntry is created even on failure so the out parameter is always assigned.
            domain = new DirectoryEntry();
            try
            {
                domain.Path = string.Format("LDAP://{0}", domainName);
                domain.Username = userName;
                domain.Password = userPwd;
                domain.AuthenticationType = AuthenticationTypes.Secure;
                // DirectoryEntry binds lazily, so RefreshCache forces the round trip to the server
                // here; without it, a wrong domain or password would surface only later during the
                // walk instead of as false.
                domain.RefreshCache();
            }
            catch (Exception e)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// 判断OU是否存在
        /// </summary>
        /// <param name="entry">域</param>
        /// <param name="ouName">需要查询的OU</param>
        /// <param name="ou">将查询到的OU反给外面使用</param>
        /// <returns></returns>
        private static bool IsExistOU(DirectoryEntry entry, string ouName, out DirectoryEntry ou)
        {
            ou = new DirectoryEntry();
            try
            {
                // Children.Find searches only the immediate children of the domain entry, so the
                // OU must sit directly under the root. Any lookup error, including a name that is
                // not there, ends in the catch and yields false.
                ou = entry.Children.Find("OU=" + ouName);

                return ou != null;
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// 同步OU及其下的组织和用户
        /// </summary>
        /// <param name="entryOU"></param>
        /// <param name="list"></param>
        public static void SyncAll(DirectoryEntry entryOU, List<AdModel> list)
        {
            DirectorySearcher searchOU = new DirectorySearcher(entryOU, "(objectclass=organizationalUnit)");
            // SearchRoot returns the entry given to the searcher's constructor, so the walk starts
            // at entryOU itself.
            DirectoryEntry EntryRoot = searchOU.SearchRoot;
            SyncRootOU(EntryRoot, list);
        }
        /// <summary>
        /// 同步最顶层的OU
        /// </summary>
        /// <param name="entry">entryOU</param>
        /// <param name="list"></param>
        private static void SyncRootOU(DirectoryEntry entry, List<AdModel> list)
        {
            // An entry lacking either attribute adds nothing, leaving the list empty while
            // GetOUList still reports success.
            if (entry.Properties.Contains("ou") && entry.Properties.Contains("objectGUID"))
            {
                string ouName, parentId;
                ouName = entry.Properties["ou"][0].ToString();
                byte[] guid = entry.Properties["objectGUID"][0] as byte[];
                parentId = BitConverter.ToString(guid);

                // The top OU gets type 1 (the same type child OUs get), "-" as its full name and
                // parent id "0", which marks it as the root of the returned tree.
                list.Add(new AdModel(parentId, ouName, "-", 1, "0"));

                SyncSubOU(entry, parentId, list);
            }
        }
        /// <summary>
        /// 继续同步OU中的user
        /// </summary>
        /// <param name="entry"></param>
        /// <param name="parentId"></param>
        /// <param name="list"></param>
        private static void SyncSubOU(DirectoryEntry entry, string parentId, List<AdModel> list)
        {
            //遍历下层OU
            foreach (DirectoryEntry childEntry in entry.Children)
            {
                // Only organizationalUnit and user entries are handled by the switch below; any
                // other class among the children is skipped.
                string schemaClassName = childEntry.SchemaClassName;

                // Name is the relative name such as "OU=Sales" or "CN=Wang", so splitting on '='
                // yields the kind ("OU") and the value ("Sales").
                string[] strInfo = childEntry.Name.Split('=');
                string cType = strInfo[0];
                string cValue = strInfo[1];
                // The id stays empty when the child carries no objectGUID.
                string id = string.Empty;
                if (childEntry.Properties.Contains("objectGUID"))
                {
                    byte[] guid = childEntry.Properties["objectGUID"][0] as byte[];
                    id = BitConverter.ToString(guid);
                }

                // The id check keeps an entry already in the list from being added a second time.
                bool exits = list.Exists(d => d.Id == id);

                switch (schemaClassName)
                {
                    case "organizationalUnit":
                        {
                            if (!exits)
                            {
                                list.Add(new AdModel(id, cValue, "-", 1, parentId));
                            }

                            // Recursion happens even when the OU was already listed, so its
                            // children are still visited; their parent id is this OU's id.
                            SyncSubOU(childEntry, id, list);

                            break;
                        }
                    case "user":
                        {
                            string name = string.Empty, fullName = string.Empty;
                            if (childEntry.Properties.Contains("samaccountName"))
                            {
                                name = childEntry.Properties["samaccountName"][0].ToString();
                            }
                            //中文名
                            if (childEntry.Properties.Contains("displayName"))
                            {
                                fullName = childEntry.Properties["displayName"][0].ToString();
                            }
                            else if (childEntry.Properties.Contains("Sn") && childEntry.Properties.Contains("Givename"))
                            {
                                fullName = childEntry.Properties["Sn"][0].ToString() +
                                    childEntry.Properties["Givename"][0].ToString();
                            }

                            if (!exits)
                            {
                                // Users get type 2 and their logon name from samaccountName, which
                                // stays empty when the attribute is absent.
                                list.Add(new AdModel(id, name, fullName, 2, parentId));
                            }
                            break;
                        }
                }
            }
        }
    }
}
