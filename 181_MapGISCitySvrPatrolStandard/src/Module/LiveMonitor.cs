/*
 * Tracks which users are streaming live video, in a table with one row per user keyed by UserID.
 * The constructor creates the table when it is absent. StartLive and AwakenLive replace a user's
 * row, StopLive and CheckLiveState update it, and FetchLiveUsers reads it. LiveState 1 marks a
 * live stream, 0 a stopped one and 2 a pending wake-up request. Calling CheckLiveState with isLive
 * 1 refreshes OperTime, which keeps a user in FetchLiveUsers, since that method drops rows older
 * than five minutes.
 */
using MapGISCitySvr_Patrol_Standard.Entity;
using Robot;
using System;
using System.Data;
using CityServer.Lawer;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    public class LiveMonitor
    {
        /// <summary>
        /// The table check runs on every construction; any exception during it is swallowed, so
        /// construction never fails even when the table could not be created.
        /// </summary>
        public LiveMonitor(){
            try
            {
                //如果表不存在，则创建数据表
                string strCmd = "";
                string pstrError = "";
                string exist_table;
                // Returns early when the table already exists, so the CREATE below runs only when
                // it is missing.
                if (DatabaseHelper.Instance.ExistTable("CIV_MONITOR_LIVE", out exist_table))
                {
                    return;
                }
                // UserID is the clustered primary key, so the table holds at most one row per
                // user; any insert must first delete that user's existing row.
                strCmd = @"CREATE TABLE [dbo].[CIV_Monitor_Live](
	                    [ID] [int] IDENTITY(1,1) NOT NULL,
	                    [UserID] [int] NOT NULL,
                        [UserName] [varchar](50) NULL,
	                    [StreamID] [varchar](50) NULL,
	                    [OperTime] [datetime] NULL,
	                    [PreviewImage] [varchar](50) NULL,
	                    [LiveState] [int] NULL,
                     CONSTRAINT [PK_CIV_Monitor_Live] PRIMARY KEY CLUSTERED 
                    (
	                    [UserID] ASC
                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                    ) ON [PRIMARY]
                    ";
                DatabaseHelper.Instance.ExecuteNonQuery(strCmd, ref pstrError);
            }
            catch (System.Exception)
            {

            }
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; null becomes an empty string, so it is stored as '' rather than NULL.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// 开启直播
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="streamID">视频流</param>
        /// <returns></returns>
        public ResultWithoutData StartLive(int userID,string userName,string streamID,string previewImage)
        {
            ResultWithoutData result = new ResultWithoutData();
            try
            {
                string strCmd = "";
                string pstrError = "";
                // Deleting first keeps the UserID primary key from rejecting the insert when the
                // user has streamed before; the delete's outcome is not checked.
                strCmd = "DELETE FROM CIV_MONITOR_LIVE WHERE UserID=" + userID;
                DatabaseHelper.Instance.ExecuteNonQuery(strCmd, ref pstrError);

                // userID is an int and is concatenated directly, while the three strings pass
                // through EscapeSql; GETDATE() stamps OperTime with the database server's clock,
                // which FetchLiveUsers later compares against.
                strCmd = "INSERT INTO CIV_MONITOR_LIVE(UserID,UserName,STREAMID,OPERTIME,PreviewImage,LIVESTATE) VALUES(" + userID + ",'" + EscapeSql(userName) + "','" + EscapeSql(streamID) + "',GETDATE(),'" + EscapeSql(previewImage) + "',1)";
                // Only a negative return from the insert counts as failure (-100); an exception
                // instead yields -200 with its message.
                if (DatabaseHelper.Instance.ExecuteNonQuery(strCmd, ref pstrError) < 0)
                {
                    result.ResultCode = -100;
                    result.ResultMessage = "开启直播失败";
                }
                else
                {
                    result.ResultCode = 200;
                    result.ResultMessage = "开启直播成功";
                }
            }
            catch (Exception e)
            {
                result.ResultCode = -200;
                result.ResultMessage = e.Message;
            }
            return result;
        }

        /// <summary>
        /// 停止直播
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public ResultWithoutData StopLive(int userID)
        {
            ResultWithoutData result = new ResultWithoutData();
            try
            {
                string strCmd = "";
                string pstrError = "";

                // The row is kept but marked stopped, so FetchLiveUsers no longer lists it; if the
                // user has no row nothing changes and success is still reported.
                strCmd = "UPDATE CIV_MONITOR_LIVE SET LIVESTATE=0,OPERTIME=GETDATE() WHERE UserID=" + userID;
                DatabaseHelper.Instance.ExecuteNonQuery(strCmd, ref pstrError);

                result.ResultCode = 200;
                result.ResultMessage = "停止直播成功";
            }
            catch (Exception e)
            {
                result.ResultCode = -200;
                result.ResultMessage = e.Message;
            }
            return result;
        }

        /// <summary>
        /// 获取直播用户
        /// </summary>
        /// <returns></returns>
        public ResultData<LiveUserInfo> FetchLiveUsers()
        {
            ResultData<LiveUserInfo> result = new ResultData<LiveUserInfo>();
            
            try
            {
                string strCmd = "";
                string pstrError = "";

                // DATEDIFF with MI counts minute boundaries crossed, not elapsed seconds: a row
                // stamped 10:00:50 is still listed at 10:04:10 (difference 4) but dropped at
                // 10:05:00 (difference 5). Rows in state 0 or 2 are excluded.
                strCmd = "SELECT * FROM CIV_MONITOR_LIVE WHERE LIVESTATE=1 AND DATEDIFF(MI,OPERTIME,GETDATE())<5";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strCmd, out pstrError);
                foreach (DataRow dr in dt.Rows)
                {
                    LiveUserInfo userInfo = new LiveUserInfo();
                    // Convert.ToInt32 on a NULL column would throw and end in -200; ID and
                    // LiveState cannot be NULL here, while NULL text columns become empty strings
                    // through Convert.ToString.
                    userInfo.ID = Convert.ToInt32(dr["ID"]);
                    userInfo.UserID = Convert.ToInt32(dr["UserID"]);
                    userInfo.UserName = Convert.ToString(dr["UserName"]);
                    userInfo.StreamID = Convert.ToString(dr["StreamID"]);
                    // The timestamp is turned into text using the server process's current
                    // culture.
                    userInfo.OperTime = Convert.ToString(dr["OperTime"]);
                    userInfo.PreviewImage = Convert.ToString(dr["PreviewImage"]);
                    userInfo.LiveState = Convert.ToInt32(dr["LiveState"]);

                    result.DataList.Add(userInfo);
                }

                result.ResultCode = 200;
                result.ResultMessage = "获取直播用户成功";
            }
            catch (Exception e)
            {
                result.ResultCode = -200;
                result.ResultMessage = e.Message;
            }
            return result;
        }

        /// <summary>
        /// 唤醒直播
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public ResultWithoutData AwakenLive(int userID)
        {
            ResultWithoutData result = new ResultWithoutData();
            try
            {
                string strCmd = "";
                string pstrError = "";
                // Same delete-then-insert as StartLive, so any existing live row for the user is
                // replaced by the wake-up request.
                strCmd = "DELETE FROM CIV_MONITOR_LIVE WHERE UserID=" + userID;
                DatabaseHelper.Instance.ExecuteNonQuery(strCmd, ref pstrError);

                // The wake-up row has StreamID '-1', no user name or preview image, and state 2,
                // which FetchLiveUsers ignores and CheckLiveState reports as 300; neither
                // statement's result is checked, so success is always reported unless an exception
                // occurs.
                strCmd = "INSERT INTO CIV_MONITOR_LIVE(UserID,STREAMID,OPERTIME,LIVESTATE)  VALUES(" + userID + ",'-1',GETDATE(),2)";
                DatabaseHelper.Instance.ExecuteNonQuery(strCmd, ref pstrError);

                result.ResultCode = 200;
                result.ResultMessage = "唤醒直播成功";
            }
            catch (Exception e)
            {
                result.ResultCode = -200;
                result.ResultMessage = e.Message;
            }
            return result;
        }

        /// <summary>
        /// 检查直播状态
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="isLive">1表示更新直播时间，0表示检查是否需要被唤醒</param>
        /// <returns></returns>
        public ResultWithoutData CheckLiveState(int userID,int isLive)
        {
            ResultWithoutData result = new ResultWithoutData();
            try
            {
                string strCmd = "";
                string pstrError = "";
                // Only 1 is the heartbeat; any other value, not just 0, takes the wake-up check.
                if (isLive == 1)
                {
                    // Refreshing OperTime keeps the user inside FetchLiveUsers' five-minute
                    // window, and setting state 1 also turns a pending wake-up row into a live
                    // one; it returns 100, not 200, and does nothing if the user has no row.
                    strCmd = "UPDATE CIV_MONITOR_LIVE SET LIVESTATE=1,OPERTIME=GETDATE() WHERE UserID=" + userID;
                    DatabaseHelper.Instance.ExecuteNonQuery(strCmd, ref pstrError);
                    result.ResultCode = 100;
                    result.ResultMessage = "更新最新直播时间成功";
                }
                else
                {
                    strCmd = "SELECT COUNT(*) FROM CIV_MONITOR_LIVE WHERE UserID=" + userID+" AND LIVESTATE=2";
                    // Because of the primary key the count is 0 or 1; a positive count means
                    // AwakenLive was called and no heartbeat has reset the state since.
                    int liveCount = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(strCmd, out pstrError));
                    if (liveCount > 0)
                    {
                        result.ResultCode = 300;
                        result.ResultMessage = "APP端直播需要被唤醒";
                    }
                    else
                    {
                        result.ResultCode = 200;
                        result.ResultMessage = "检查直播状态成功";
                    }
                }
            }
            catch (Exception e)
            {
                result.ResultCode = -200;
                result.ResultMessage = e.Message;
            }
            return result;
        }
    }
}
