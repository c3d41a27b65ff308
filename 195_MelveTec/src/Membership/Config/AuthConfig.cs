/*
 * Reads three membership settings from DefaultConfig on every access, with no caching. It converts
 * the two numeric settings to int, using fixed fallbacks when a setting is absent or is not a
 * whole number.
 */
using System;

using ZalraVia.Configuration;

namespace MelveTec.Membership.Config
{
    public class AuthConfig
    {
        # region "从应用程序配置中读取配置参数"

        public static string AdminRoleCode
        {
            get
            {
                return DefaultConfig.Instance["Membership.AdminRoles"];
            }
        }

        public static int DepartmentDeep
        {
            get
            {
                string deep = DefaultConfig.Instance["Membership.DepartmentDeep"];
                int iNum = 2;
                // The fallback is the same whichever way parsing fails: "3" yields 3, while a
                // missing value or "abc" yields 2.
                if (Int32.TryParse(deep, out iNum))
                    return iNum;
                else
                    return 2;
            }
        }

        public static int LoginType
        {
            get
            {
                string strLoginType = DefaultConfig.Instance["Membership.LoginType"];
                int iLoginType = 0;
                // TryParse sets iLoginType to 0 when it fails, so a missing or non-numeric setting
                // yields 0.
                int.TryParse(strLoginType,out iLoginType);
                return iLoginType;
            }
        }

        # endregion
    }
}
