/*
 * Keeps live-stream sessions in LIVE_RECORD, where 直播状态 1 marks a running stream and 0 a finished
 * one. StartLive inserts a running row, and StopLive flips every running row of a user to finished
 * with an end time. GetIsLiveList reads the running rows joined with FLOW_USERS to get the
 * streamer's name, image and JID. Each method reports errors through its result object instead of
 * throwing.
 */
using VelroMex.Code.Entity;
using VelroMex.Code.Entity.Live;
using System;
using Robot;
using CityServer.Lawer;
using DbPara = Robot.DbPara;

namespace VelroMex.Code.Module
{
    /// <summary>
    /// 直播业务
    /// </summary>
    class Live
    {
        /// <summary>
        /// 开始直播
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="streamName">直播流，为空时按用户ID生成</param>
        /// <param name="position">直播位置</param>
        /// <param name="preImgUrl">首帧图片地址</param>
        public ResultInfoData StartLive(int userId, string streamName, string position, string preImgUrl)
        {
            ResultInfoData res = new ResultInfoData();
            try
            {
                if (string.IsNullOrWhiteSpace(streamName))
                {
                    // A blank stream name is derived from the user ID offset by 10000, so user 25
                    // gets stream10025.
                    streamName = string.Format("stream{0}", 10000 + userId);
                }
                res.streamName = streamName;

                DbPara[] paras = new DbPara[6];

                paras[0] = DbPara.NewInt("用户ID", userId);
                paras[1] = DbPara.NewString("直播流", streamName);
                paras[2] = DbPara.NewString("位置", position);
                paras[3] = DbPara.NewString("预览图", preImgUrl);
                paras[4] = DbPara.NewInt("直播状态", 1);
                // Times are stored as text in yyyy-MM-dd HH:mm:ss form, taken from the server's
                // local clock.
                paras[5] = DbPara.NewString("开播时间", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));


                int insertCount = DatabaseHelper.Instance.Insert(
                    "LIVE_RECORD",
                    paras
                    );
                // The row count from Insert is not checked; success is reported whenever no
                // exception occurs.
                res.Success();
            }
            catch (Exception ex)
            {
                res.Exception(ex);
            }
            return res;
        }

        /// <summary>
        /// 结束直播
        /// </summary>
        /// <param name="userId">用户ID</param>
        public ResultWithoutData StopLive(int userId)
        {
            ResultWithoutData res = new ResultWithoutData();
            try
            {
                // Matches every running row of the user, so a user who started several streams has
                // all of them closed. When none are running, nothing changes and the call still
                // reports success.
                string where = string.Format(
                    "用户ID = {0} AND 直播状态 = 1",
                    userId
                    );

                DbPara[] paras = new DbPara[2];
                paras[0] = DbPara.NewString("结束时间", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                paras[1] = DbPara.NewInt("直播状态", 0);

                int updateCount = DatabaseHelper.Instance.Update(
                    "LIVE_RECORD",
                    where,
                    paras
                    );
                res.Success();
            }
            catch (Exception ex)
            {
                res.Exception(ex);
            }
            return res;
        }

        /// <summary>
        /// 获取正在直播的列表
        /// </summary>
        /// <returns></returns>
        public ResultData<LiveInfo> GetIsLiveList() {
            ResultData<LiveInfo> res = new ResultData<LiveInfo>();
            try {
                // The ID columns are qualified with LIVE_RECORD because 用户ID also appears in
                // FLOW_USERS.
                string sql = "SELECT LIVE_RECORD.[ID],LIVE_RECORD.[用户ID],[名称],[USERIMGE],[直播流],[开播时间]," +
                    "[结束时间],[位置],[预览图],[直播状态],[JID]" +
                    " FROM LIVE_RECORD JOIN FLOW_USERS ON  LIVE_RECORD.用户ID = FLOW_USERS.用户ID WHERE 直播状态 = 1";

                string error = "";
                System.Data.DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, error);
                if (dt == null && string.IsNullOrWhiteSpace(error))
                {
                    throw new System.Exception(error);
                }
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    VelroMex.Code.Entity.Live.LiveInfo live = new LiveInfo();
                    // int.Parse throws on a null ID, user ID or status, which ends the loop in the
                    // catch below. Null text columns such as 结束时间 read as empty strings.
                    live.id = int.Parse(dt.Rows[i]["ID"].ToString());
                    live.userId = int.Parse(dt.Rows[i]["用户ID"].ToString());
                    live.userName = dt.Rows[i]["名称"].ToString();
                    live.userImg = dt.Rows[i]["USERIMGE"].ToString();
                    live.streamName = dt.Rows[i]["直播流"].ToString();
                    live.startTime = dt.Rows[i]["开播时间"].ToString();
                    live.stopTime = dt.Rows[i]["结束时间"].ToString();
                    live.pos = dt.Rows[i]["位置"].ToString();
                    live.preImgUrl = dt.Rows[i]["预览图"].ToString();
                    live.liveStatus = int.Parse(dt.Rows[i]["直播状态"].ToString());
                    live.jid = dt.Rows[i]["JID"].ToString();
                    res.DataList.Add(live);
                }
                res.Success();
            }
            catch (System.Exception e) {
                res.Exception(e);
            }
            return res;
        }
    }
}
