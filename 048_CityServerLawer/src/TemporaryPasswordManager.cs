/*
 * Keeps temporary passwords per user in one process-wide dictionary and checks a login against
 * either the stored hash or a live temporary password. Every lookup goes through ContainPassword,
 * which first drops expired entries under the dictionary lock. IsPasswordMatched compares the
 * hashed input with the stored value before falling back to the raw temporary password.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CityServer.Lawer
{
    public class TemporaryPasswordManager
    {
        public class TemporaryPassword
        {
            private static readonly int EXPIRED_TIME_DELTA = 1000*60*30; //30min

            public readonly string userName;
            public readonly string rawPwd;
            public readonly double expiredTime;

            public TemporaryPassword(string userName, string rawPwd)
            {
                this.userName = userName;
                this.rawPwd = rawPwd;
                // The expiry is fixed when the object is built: the current time in milliseconds
                // plus 1,800,000.
                this.expiredTime = Utils.ToMilliseconds1970(DateTime.Now) + EXPIRED_TIME_DELTA;
            }

            public bool IsExpired()
            {
                return Utils.ToMilliseconds1970(DateTime.Now) > expiredTime;
            }
        }
        private const int EXPIRED_TIME_IN_MINUTES = 30;

        private static readonly TemporaryPasswordManager INSTANCE = new TemporaryPasswordManager();

        /// <summary>
        /// Keyed by user name; the dictionary also serves as the lock object, and every access
        /// holds that lock.
        /// </summary>
        private static readonly Dictionary<string, TemporaryPassword> pwdDict = new Dictionary<string, TemporaryPassword>();

        private TemporaryPasswordManager() { }

        public static TemporaryPasswordManager GetInstance()
        {
            return INSTANCE;
        }

        public TemporaryPassword GetTemporaryPassword(string userName)
        {
            lock (pwdDict)
            {
                // ContainPassword takes the same lock again, which works because Monitor locks are
                // reentrant.
                if (ContainPassword(userName))
                {
                    return pwdDict[userName];
                }
                return null;
            }
        }
        public void SetTemporaryPassword(string userName, TemporaryPassword temporaryPassword)
        {
            lock (pwdDict)
            {
                pwdDict[userName] = temporaryPassword;
            }
        }
        public bool ContainPassword(string userName)
        {
            lock (pwdDict)
            {
                EvictExpiredPwd();
                return pwdDict.ContainsKey(userName);
            }
        }

        /// <summary>
        /// Callers must already hold the lock on pwdDict.
        /// </summary>
        private static void EvictExpiredPwd()
        {
            // Keys are copied first because removing from a Dictionary while enumerating it
            // throws.
            var keyList = pwdDict.Keys.ToList();
            foreach (var key in keyList)
            {
                if (pwdDict[key].IsExpired())
                {
                    pwdDict.Remove(key);
                }
            }
        }

        public static bool IsPasswordMatched(string userName, string rawPwd, string passwordInDatabase)
        {
            string encrytedPwd = EncryptHelper.SHA_EncryptHash(rawPwd);
            if (FixedTimeEquals(encrytedPwd, passwordInDatabase))
            {
                return true;
            }

            TemporaryPassword temporaryPassword = TemporaryPasswordManager.GetInstance().GetTemporaryPassword(userName);
            // An empty or whitespace temporary password never matches.
            if (temporaryPassword == null || String.IsNullOrWhiteSpace(temporaryPassword.rawPwd))
            {
                return false;
            }
            else if (FixedTimeEquals(temporaryPassword.rawPwd, rawPwd))
            {
                return true;
            }

            return false;
        }

        private static bool FixedTimeEquals(string a, string b)
        {
            // A null only equals another null.
            if (a == null || b == null)
            {
                return a == b;
            }
            // Seeding with the length difference makes a prefix fail, e.g. "ab" against "abc"
            // starts at 2^3=1, and the loop never exits early.
            int diff = a.Length ^ b.Length;
            for (int i = 0; i < a.Length && i < b.Length; i++)
            {
                diff |= a[i] ^ b[i];
            }
            return diff == 0;
        }


    }
}
