/*
 * Links an existing workflow user to a DingTalk or WeChat identity, and declares the plain data
 * shapes exchanged with those platforms. AddNewUser looks the user up in FLOW_USERS and then
 * writes the supplied id onto that row. Both statements are built as formatted SQL text, and every
 * string value passes through EscapeSql before it is placed in a literal. Outcomes come back
 * inside a ResultData instead of as thrown exceptions.
 */
using MelveTec.Base.Entity;
using MelveTec.Base.Support;
using Robot;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Linq;
using SyraTix;
using SyraTix.Entity;
using Peldavia.MapGISCitySvr.Lawer;
using MelveTec.Base.Application;
using MelveTec.Base.Security.Login;
using MelveTec.Base.Security.Entity;
using CityWorkFlow.Module;
using MelveTec.Base.CommonWrapper;
using MelveTec.Base.PortalXTHD;
using MelveTec.Base.Exceptions;
using MelveTec.Base.Config;

namespace VelroMex
{
    /// <summary>
    /// 第三方平台公共方法
    /// </summary>
    public class ThreeCommon
    {
        /// <summary>
        /// 按工号或名称查找已有用户，并写入其钉钉id或微信id
        /// </summary>
        /// <param name="departName"></param>
        /// <param name="loginName"></param>
        /// <param name="userName"></param>
        /// <param name="mobile"></param>
        /// <param name="email"></param>
        /// <param name="ddid"></param>
        /// <param name="wxid"></param>
        /// <returns></returns>
        public static ResultData<string> AddNewUser(string departName,
            string loginName, string userName, string mobile, string email, string ddid, string wxid)
        {
            // Every failure below is thrown and then caught at the end, so the caller always gets
            // this object back, marked either by Success or by Exception.
            ResultData<string> result = new ResultData<string>();
            try
            {
                // The lookup matches on either the 工号 column or the 名称 column, and top(1) keeps a
                // single row when several match. An empty or whitespace result counts as no match,
                // and no user is created in that case.
                string sql = "select top(1) 工号 from [FLOW_USERS] where [工号]='{0}' or [名称]='{1}'";
                sql = string.Format(sql, EscapeSql(loginName), EscapeSql(userName));
                string upLoginName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
                bool isSame = !string.IsNullOrWhiteSpace(upLoginName);

                if (isSame)
                {
                    string idStr = "";
                    if (!string.IsNullOrWhiteSpace(ddid))
                    {
                        idStr = " ddid='{0}' ";
                        idStr = string.Format(idStr, EscapeSql(ddid));
                    }
                    // When both ids are supplied, this assignment replaces the ddid one, so only
                    // wxid is written.
                    if (!string.IsNullOrWhiteSpace(wxid))
                    {
                        idStr = " wxid='{0}' ";
                        idStr = string.Format(idStr, EscapeSql(wxid));
                    }
                    if (string.IsNullOrWhiteSpace(idStr))
                    {
                        throw new Exception("微信id或钉钉id不能都为空");
                    }
                    string err = "";

                    sql = "update FLOW_USERS set {0} where [工号]='{1}'";
                    sql = string.Format(sql, idStr, EscapeSql(upLoginName));
                    // The update must change exactly one row. Any other count is thrown with the
                    // text the helper placed in err.
                    int lines = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref err);
                    if (lines != 1) throw new Exception(err);
                    // The value returned is the matched row's 工号, which differs from loginName
                    // when the match came through 名称.
                    result.DataList.Add(upLoginName);
                    result.Success();
                }
                else throw new Exception("用户创建失败");
                return result;
            }
            catch (Exception ex)
            {
                result.Exception(ex);
                return result;
            }
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal. For
        /// example, O'Neil becomes O''Neil. A null value stays null.
        /// </summary>
        internal static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
    /// <summary>
    /// One uploaded file as sent by a client; it is consumed by UploadBase64ImgResource.
    /// </summary>
    public class ImgBase64
    {
        /// <summary>
        /// 编码
        /// </summary>
        public string code;
        /// <summary>
        /// 类型 jpg/png为图片
        /// </summary>
        public string imgType;
        /// <summary>
        /// 文件的Base64编码
        /// </summary>
        public string base64Str;
    }
    /// <summary>
    /// Reply carrying a department list on top of the DDRet base fields.
    /// </summary>
    public class DDDepart : DDRet
    {
        public List<SimpleDepart> department;
    }

    public class SimpleDepart
    {
        public int id;
        public string name;
        public int parentid;
        public bool createDeptGroup;
        public bool autoAddUser;
    }
}
