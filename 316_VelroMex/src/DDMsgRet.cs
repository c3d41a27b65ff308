/*
 * Plain classes that Newtonsoft.Json fills from DingTalk responses; their field names must match
 * the JSON keys. DDRet carries the errcode and errmsg that DDModule checks before using a result.
 * DDUtils produces a seconds-based timestamp and a SHA-1 signature string. DictionarySort orders
 * strings by comparing their characters one by one.
 */
using System;
using System.Security.Cryptography;
using System.Text;
namespace VelroMex
{
    public class DDMsgRet
    {
        public int errcode;
        public string errmsg;
        public string invaliduser;
        public string invalidparty;
        public string forbiddenUserId;
        public string messageId; 
    }

    /// <summary>
    /// Base for most responses: errcode 0 means success, and the other fields are used only then.
    /// </summary>
    public class DDRet
    {
        public int errcode;
        public string errmsg;
    }

    /// <summary>
    /// Only field declarations; DDModule does not read or fill this class.
    /// </summary>
    public class DDSignInfo
    {
        public string url;
        public string nonceStr;
        public string agentId;
        public string timeStamp;
        public string corpId;
        public string signature;
    }

    public class DDTicket:DDRet
    {
        public string ticket;
        /// <summary>
        /// The ticket's lifetime as returned; getTicket returns only the ticket string and does not
        /// read it.
        /// </summary>
        public long expires_in;
    }

    public class DDToken:DDRet
    {
        public string access_token;
    }

    public class DDUserDetail:DDRet
    {
        public string userid;
        public string name;
        public string tel;
        public string workPlace;
        public string remark;
        public string mobile;
        public string email;
        public bool active;
        public string orderInDepts;
        public bool isAdmin;
        public bool isBoss;
        public string dingId;
        public string unionid;
        public string isLeaderInDepts;
        public bool isHide;
        /// <summary>
        /// Department IDs as numbers, matching the numeric id that GetDDAllUserInfo passes for
        /// member lists.
        /// </summary>
        public System.Collections.Generic.List<int> department;
        public string position;
        public string avatar;
        public string jobnumber;
        public System.Collections.Generic.Dictionary<string, string> extattr;
    }

    public class DDUserInfo:DDRet
    {
        public bool hasMore;
        public System.Collections.Generic.List<SimpleUserInfo> userlist;
    }

    public class SimpleUserInfo
    {
        public string userid;
        public string name;
    }

    public class DDUtils
    {

        /// <summary>
        /// 获取时间（钉钉计算签名必备，精确到秒）
        /// </summary>
        /// <returns>The time stamp.</returns>
        public static string GetTimeStamp()
        {
            // Seconds since the Unix epoch in UTC; Convert.ToInt64 rounds to the nearest second
            // instead of truncating, so 1.6 seconds gives 2.
            TimeSpan cha = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0));
            return Convert.ToInt64(cha.TotalSeconds).ToString();
        }

        /// <summary>
        /// 自定义签名算法
        /// </summary>
        /// <returns>The sigurate.</returns>
        /// <param name="noncestr">Noncestr.</param>
        /// <param name="sTimeStamp">Time.</param>
        /// <param name="jsapi_ticket">Jsapi ticket.</param>
        /// <param name="url">URL.</param>
        public static string GenSigurate(string noncestr, string sTimeStamp, string jsapi_ticket, string url)
        {
            // Keys are written in a fixed alphabetical order, and the values are inserted without
            // encoding, so the caller must pass the exact url string being signed.
            string raw = string.Format("jsapi_ticket={0}&noncestr={1}&timestamp={2}&url={3}", jsapi_ticket, noncestr, sTimeStamp, url);
            try
            {
                SHA1 sha;
                ASCIIEncoding enc;
                string hash = "";
                sha = new SHA1CryptoServiceProvider();
                enc = new ASCIIEncoding();
                // ASCII encoding turns any non-ASCII character into '?', so the hash covers those
                // bytes instead of the original characters.
                var dataToHash = enc.GetBytes(raw);
                var dataHashed = sha.ComputeHash(dataToHash);
                // BitConverter produces "AB-CD-..."; removing the dashes and lowering the case
                // gives 40 lowercase hex characters.
                hash = BitConverter.ToString(dataHashed).Replace("-", "");
                hash = hash.ToLower();
                return hash;
            }
            catch (Exception)
            {
                // Any failure while hashing yields an empty string instead of an exception.
                return string.Empty;
            }
        }
    }

    public class DDWUserInfo : DDRet
    {
        public string userid;
        public string deviceId;
        public string is_sys;
        public string sys_level;

    }

    /// <summary> 
    /// 字典字母排序
    /// </summary> 
    public class DictionarySort : System.Collections.IComparer
    {
        public int Compare(object oLeft, object oRight)
        {
            // Both arguments must be strings; anything else becomes null here and fails at the
            // Length read.
            string sLeft = oLeft as string;
            string sRight = oRight as string;
            int iLeftLength = sLeft.Length;
            int iRightLength = sRight.Length;
            int index = 0;
            while (index < iLeftLength && index < iRightLength)
            {
                if (sLeft[index] < sRight[index])
                    return -1;   //如果a的某位置的char值小于b相同位置的char值,a小 
                else if (sLeft[index] > sRight[index])
                    return 1;    //如果a的某位置的asc值大于b相同位置的asc值,a大 
                else //如果a的某位置的asc值等于b相同位置的char值,则看下一位置 
                    index++;
            }
            // When one string is a prefix of the other, the shorter one sorts first and the length
            // difference is returned: "ab" against "abc" gives -1.
            return iLeftLength - iRightLength;  //如果循环完成都没有返回１或－１，则比较两个字符串的长度
        }
    }
}
