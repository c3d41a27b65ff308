/*
 * Implements the HTTP service. pushMsg validates and splits the recipient lists and hands them to
 * MobilePushHelper. updateInfo records which device registration ID belongs to a user in
 * RE_USER_NOTIFICATION. Those rows are what MobilePushHelper later reads to find devices, so
 * updateInfo must run for a device before it can receive pushes.
 */
using System;
using CityServer.Lawer;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using VelmeTec.Module;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Robot;

namespace VelmeTec
{
    // 注意: 使用“重构”菜单上的“重命名”命令，可以同时更改代码、svc 和配置文件中的类名“Rest”。
    public class Rest : IRest
    {
 
        public string DoWork()
        {
            return "DoWork";
        }
        /// <summary>
        /// 手机通知推送
        /// </summary>
        /// <param name="userIds"></param>
        /// <param name="userNames"></param>
        /// <param name="loginNames"></param>
        /// <param name="title"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public ResultWithoutData pushMsg(string userIds, string userNames, string loginNames, string title, string msg)
        {
            if (string.IsNullOrEmpty(msg))
            {
                return  new ResultWithoutData().Exception(new Exception("信息内容不能为空"));
            }
            // Only the first non-empty list is used, in the order user IDs, user names, login
            // names; full-width commas are turned into ASCII commas before splitting, so "1，2"
            // gives "1" and "2".
            if (!string.IsNullOrEmpty(userIds))
            {
                userIds = userIds.Replace('，', ',');
               // The IDs stay strings here, which selects the string[] overload.
               MobilePushHelper.Instance.pushByUserId(title, msg, userIds.Split(','));
            }
            else if (!string.IsNullOrEmpty(userNames))
            {
                userNames = userNames.Replace('，', ',');
               MobilePushHelper.Instance.pushByUserName(title, msg, userNames.Split(','));
            }
            else if (!string.IsNullOrEmpty(loginNames))
            {
                loginNames = loginNames.Replace('，', ',');
               MobilePushHelper.Instance.pushByLoginName(title, msg, loginNames.Split(','));
            }
            else
            {
                return new ResultWithoutData().Exception(new Exception("用户信息为空"));
            }
            // Success only means the push was queued: sending happens in a background task and its
            // failures are only logged.
            return new ResultWithoutData().Success();
        }

        public ResultWithoutData updateInfo(string userId, string loginName, string userName, string registrationId)
        {
            ResultWithoutData result = new ResultWithoutData();
            result.ResultCode = -100;
            result.ResultMessage = "";
            //做一次清理
            string delErrorLog, addErrorLog;
            List<DbParam> dbParams = new List<DbParam>();
            dbParams.Add(DbParam.New("userId", userId));
            dbParams.Add(DbParam.New("loginName", loginName));
            dbParams.Add(DbParam.New("userName", userName));
            dbParams.Add(DbParam.New("registrationId", registrationId));
            // Removing the rows for this user or this device first means that, after a successful
            // insert, one row links them, so a device moved to another user stops receiving the
            // old user's pushes.
            string delSql = string.Format(@"delete from RE_USER_NOTIFICATION where user_id=@userId or registration_id= @registrationId");
            string addSql = string.Format(@"insert into  RE_USER_NOTIFICATION(user_id,login_name,user_name,registration_id) 
                                            VALUES (@userId,@loginName,@userName,@registrationId)");
            try
            {
                // Both statements run before either error log is checked, so the insert is
                // attempted even when the delete reported an error; the codes are -101 for a
                // delete error, -102 for an insert error, -103 for an exception and 200 for
                // success.
                DatabaseHelper.Instance.ExecuteNonQuery(delSql, out delErrorLog, dbParams);
                DatabaseHelper.Instance.ExecuteNonQuery(addSql, out addErrorLog, dbParams);
                if (!string.IsNullOrEmpty(delErrorLog))
                {
                    result.ResultCode = -101;
                    result.ResultMessage = delErrorLog;
                    return result;
                }
                if (!string.IsNullOrEmpty(addErrorLog))
                {
                    result.ResultCode = -102;
                    result.ResultMessage = addErrorLog;
                    return result;
                }
                result.ResultCode = 200;
                result.ResultMessage = "更新成功";
            }
            catch (Exception ex)
            {
                result.ResultCode = -103;
                result.ResultMessage = "执行数据库操作失败：" + ex.Message;
            }
            
            return result;
        }
    }
}
