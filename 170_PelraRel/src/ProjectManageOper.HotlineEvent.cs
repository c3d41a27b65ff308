/*
 * Pushes household meter records into the billing database and pulls hotline orders into the
 * workflow. UserMeterDataSyncRepair and UserMeterDataSync select rows of 户表报装用户水表表 joined to the
 * case status and the application, then hand the table to SyncUserMeters. SyncUserMeters pings the
 * billing server and opens its own connection. Inside one transaction it updates YHDA and SBDA and
 * inserts missing hwda rows, then commits or rolls back everything together. GetHotlineEventInfo
 * fetches accepted items from SityMobileService and groups their IDs by category. It asks which
 * IDs already exist in the event tables and creates workflow events for the rest through
 * EventMethod.SaveEventData, logging each stage.
 */
using CityServer.LogManager;
using CityWorkFlow.Module;
using PelraRel.WebReference;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Peldavia.MapGISCitySvr.Lawer;
using TelnoDex;
using CityServer.Lawer;

namespace PelraRel
{
    /// <summary>
    /// 工程管理接口
    /// </summary>
    public partial class ProjectManageOper
    {
        /// <summary>
        /// 用户水表定时同步修复，屏蔽旧数据
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public int UserMeterDataSyncRepair(string caseNo, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            int res = 0;

            // Only meter rows with a CID value are considered for repair.
            string sql = string.Format(@"select * from [dbo].[户表报装用户水表表] t1
                                      left join dbo.工单流程状态表 t2 on t1.工单编号=t2.工单编号 
                                      left join dbo.户表报装申请 t4  on t2.事件编号=t4.事件编号 
                                       where t1.CID is not null");

            // When caseNo, dateFrom and dateTo are all blank, the selection falls back to
            // applications reported before a fixed cutoff.
            if (string.IsNullOrWhiteSpace(caseNo) && string.IsNullOrWhiteSpace(dateFrom) && string.IsNullOrWhiteSpace(dateTo))
            {
                sql += string.Format(" and t4.上报时间<'2016-11-28 00:00:00.000'");//按默认的时间同步数据并进行修复
            }

            if (!string.IsNullOrWhiteSpace(caseNo))
            {
                // caseNo is a comma-separated list, and each entry is quoted on its own. For
                // example, "A,B" becomes ('A','B'). Entries are not trimmed, so "A, B" looks for '
                // B'.
                sql += string.Format(" and t1.工单编号 in ({0})", string.Join(",", caseNo.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));
            }

            // The date range applies only when both bounds are given, and it combines with any
            // caseNo filter. BETWEEN includes its upper bound, so midnight after the dateTo day
            // also matches. A bound that fails to parse is DateTime.MinValue.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime datefrom = new DateTime();
                DateTime dateto = new DateTime();
                DateTime.TryParse(dateFrom, out datefrom);
                DateTime.TryParse(dateTo, out dateto);
                dateto = dateto.AddDays(1);
                sql += string.Format(" and t4.上报时间 between '{0}' and '{1}'", datefrom.ToString(), dateto.ToString());
            }

            DataTable waterCard = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);

            if (waterCard == null || waterCard.Rows.Count < 1)
            {
                statusCode = "4001";
                errMsg = "该工程用户水表信息为空";
                return 0;
            }
            return SyncUserMeters(waterCard, out statusCode, out errMsg);
        }

        /// <summary>
        /// 同步用户表与户表报装用户水表表信息：工单中该档案编号（及用户名称）的用户水表
        /// </summary>
        public int UserMeterDataSync(string caseNo, string fileCode, string userName, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // Null arguments become empty strings, so a missing case or file number matches only
            // rows that store an empty value. userName narrows the rows only when it is given.
            List<Robot.DbParam> paras = new List<Robot.DbParam> { Robot.DbParam.New("caseNo", caseNo ?? ""), Robot.DbParam.New("fileCode", fileCode ?? "") };
            string sql = @"select * from [dbo].[户表报装用户水表表] t1
                                      left join dbo.工单流程状态表 t2 on t1.工单编号=t2.工单编号 
                                      left join dbo.户表报装申请 t4  on t2.事件编号=t4.事件编号 
                                       where t1.工单编号 = @caseNo and t1.档案编号 = @fileCode";
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sql += " and t1.用户名称 = @userName";
                paras.Add(Robot.DbParam.New("userName", userName));
            }
            DataTable waterCard = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg, paras);
            if (waterCard == null || waterCard.Rows.Count < 1)
            {
                statusCode = "4001";
                errMsg = "该工程用户水表信息为空";
                return 0;
            }
            return SyncUserMeters(waterCard, out statusCode, out errMsg);
        }

        /// <summary>
        /// 用户水表写入营业数据库（用户档案、水表档案、户位）
        /// </summary>
        private int SyncUserMeters(DataTable waterCard, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            int res = 0;
            string sql;

            //测试数据库连接，连接不上不允许操作
            string ip2 = WorkFlowSupport.getDataDictValue("营业数据库IP");
            // A blank dictionary value stops the sync before any network or database work.
            if (ip2 == "")
            {
                statusCode = "4001";
                errMsg = "系统未配置营业数据库IP，无法同步";
                return 0;
            }

            System.Net.NetworkInformation.Ping p = new System.Net.NetworkInformation.Ping();
            // Only the first address of a comma-separated value is pinged, with a 120 ms timeout.
            // A host that does not answer ICMP stops the sync here even if its database would
            // accept connections.
            System.Net.NetworkInformation.PingReply reply = p.Send(ip2.Split(',')[0], 120);

            if (reply.Status != System.Net.NetworkInformation.IPStatus.Success)
            {
                statusCode = "4001";
                errMsg = "EX4001：服务器无法连接。";
                return 0;
            }

            string conn = System.Configuration.ConfigurationManager.AppSettings["GalrenoConnectionString"];

            // A separate helper built from the app-settings connection string is used, so every
            // write below goes through this one connection and its transaction instead of the
            // shared Instance.
            Robot.DatabaseHelper dh = new Robot.DatabaseHelper(conn);
            var connection = dh.DefaultConnection;
            connection.Open();
            var comm = connection.CreateCommand();
            var bTransaction = connection.BeginTransaction();

            try
            {
                comm.Transaction = bTransaction;

                foreach (DataRow dr in waterCard.Rows)
                {
                    string date1 = "";
                    string kj = "";
                    // date1 becomes "yyyy-MM-dd", or stays empty when 装表日期 is null. kj keeps the
                    // text after the first 'N': "DN20" splits into "D" and "20" and yields "20". A
                    // value without 'N' such as "20" has nothing after Skip(1), so DefaultIfEmpty
                    // returns the whole value.
                    if (dr["装表日期"] != DBNull.Value)
                    {
                        date1 = Convert.ToDateTime(dr["装表日期"]).ToString("yyyy-MM-dd");
                    }
                    if (!string.IsNullOrWhiteSpace(dr["安装水表口径"].ToString()))
                    {
                        kj = dr["安装水表口径"].ToString().Split('N').Skip(1).DefaultIfEmpty(dr["安装水表口径"].ToString()).First();
                    }

                    // Rows with an empty 档案编号 write nothing but still count toward res.
                    if (DBTool.ToString(dr["档案编号"]) != "")
                    {
                        int yhbh = 0;
                        #region 用户档案
                        comm.Parameters.Clear();
                        comm.CommandText = "select * from [dbo].[YHDA] where bh=@bh ";
                        AddParameter(comm, "@bh", dr["档案编号"].ToString().Trim());
                        // ExecuteScalar on select * returns the first column of YHDA, or 0 when
                        // the user is missing. This value is reused below as yhid for the hwda
                        // insert. Convert.ToInt32 on a non-numeric 档案编号 throws inside the try,
                        // which rolls back the whole batch.
                        yhbh = DBTool.ToInt(comm.ExecuteScalar());
                        // Existing users with a file number above 110000 are updated; no YHDA row
                        // is ever inserted here.
                        if (yhbh > 0 && Convert.ToInt32(dr["档案编号"]) > 110000)
                        {
                            sql = @"update [dbo].[YHDA] set lxr='',yysh='1',zhbh='',sffs=2,gsmph='',ycwq=0,sshy=1,swdjh='',fDZBM=@fDZBM,fYHXZ='',fLH_YJSF=0,fLH_YJCLF=0,                                                    fTF_ZNJ=1,fUpWSFBZ=0,fNew_CardBH=@fNewCardBH,fNew_FLAG='0',hth='',Mpn1=@Mpn1,TZDSF=2  where bh=@bh";
                            comm.Parameters.Clear();
                            AddParameter(comm, "@bh", dr["档案编号"].ToString().Trim());
                            AddParameter(comm, "@fDZBM", dr["线路编号"].ToString());
                            AddParameter(comm, "@fNewCardBH", dr["受理编号"].ToString());
                            AddParameter(comm, "@Mpn1", dr["用户移动电话"].ToString());
                            comm.CommandText = sql;
                            comm.ExecuteScalar();
                        }
                        #endregion

                        #region 水表档案
                        comm.Parameters.Clear();
                        comm.CommandText = "select sbid from [dbo].[SBDA] where bbh=@bbh ";
                        AddParameter(comm, "@bbh", dr["档案编号"].ToString().Trim());
                        int sbbh = DBTool.ToInt(comm.ExecuteScalar());
                        // The meter record is found by bbh, which is the same file number, and is
                        // updated only when it exists and passes the same number check.
                        if (sbbh > 0 && Convert.ToInt32(dr["档案编号"]) > 110000)
                        {
                            // Only the last ten characters of the address go into bw. For example,
                            // a twelve-character address "ABCDEFGHIJKL" starts at index 2 and
                            // gives "CDEFGHIJKL".
                            string address = "";
                            if (dr["用户地址"] != null)
                            {
                                int length = 0;
                                if (dr["用户地址"].ToString().Length < 10)
                                {
                                    address = dr["用户地址"].ToString();
                                }
                                else
                                {
                                    length = dr["用户地址"].ToString().Length - 10;
                                    address = dr["用户地址"].ToString().Substring(length, 10);
                                }
                            }

                            // The same @zbrq value fills both zbrq and fLastJFRQ, so an empty
                            // install date writes an empty string to both.
                            sql = @"update [dbo].[SBDA] set bsh=@bsh,bj=@bj,zbrq=@zbrq,sbzt=0,sbzs=0,bw=@bw,cbxx=0,bk=0,sfh='',slfh='',qfh='',sbbh='',                                                sbcj='',cbch=@cbch,syysl=0,jlfs='1',cblx=1,sfzk=100,tfjt=1,tfjh=0,tfde=0,desf=0,tfrl=0,rljs='',tfbg=0,bgsf='0',tfdd=0,ysjs=0,sshy=0,yslx=1,  ysdl1='101',ysdl2='201',ysdl3='',ysdl4='', ysdl5='',ysdl6='',ysdl7='',ysdl8='',cdl='202',ysdldw1=28,ysdldw2=12,ysdldw3=0,ysdldw4=0,ysdldw5=0,ysdldw6=0,ysdldw7=0,ysdldw8=0,ysbl1='',ysbl2='',ysbl3='',ysbl4='', ysbl5='',ysbl6='',ysbl7='',ysbl8='', cbl='', ysblbfb1=0,ysblbfb2=0,ysblbfb3=0,ysblbfb4=0,ysblbfb5=0,ysblbfb6=0,ysblbfb7=0,ysblbfb8=0,fjf1='1',fjf2='2',fjf3='0',fjf4='0',              fjf5='0',fjf6='0',fjf7='0',fjf8='0',zbid='0',bz='',sb_xhgg='常规机械',fLastJFRQ=@zbrq,fLastCBZK='正常抄表',XHRQ=null,fN_ZGBZ=0,fN_HHSBLBZ=0,fN_LJF_MonthBase=0,fN_LJF_Multiple=0, fN_DJLJFBZ=0,fN_CNBH='',fN_DLJBSL=0,fN_PriTypeId=1,fn_FQ=@fnFQ,RKJS=4 where bbh=@bbh";
                            comm.Parameters.Clear();
                            AddParameter(comm, "@bbh", dr["档案编号"].ToString().Trim());
                            AddParameter(comm, "@bsh", dr["表身号"].ToString());
                            AddParameter(comm, "@bj", kj);
                            AddParameter(comm, "@zbrq", date1);
                            AddParameter(comm, "@cbch", dr["抄表册号"].ToString());
                            AddParameter(comm, "@fnFQ", dr["分区"].ToString());
                            AddParameter(comm, "@bw", address);
                            comm.CommandText = sql;
                            comm.ExecuteScalar();
                        }
                        #endregion

                        #region 户位
                        // The position record in the bhhwc database on the same server is inserted
                        // only when none exists for the user. Both yhid and hwid take the yhbh
                        // value read from YHDA.
                        int hwid = 0;
                        comm.Parameters.Clear();
                        comm.CommandText = "select * from [bhhwc].[dbo].[hwda] where Yhbh=@yhbh ";
                        AddParameter(comm, "@yhbh", dr["档案编号"].ToString().Trim());
                        hwid = DBTool.ToInt(comm.ExecuteScalar());
                        if (hwid < 1 && Convert.ToInt32(dr["档案编号"]) > 110000)
                        {
                            sql = @"insert into [bhhwc].[dbo].[hwda] (yhid,hwid,yhbh,bz,khrq,fn_djljfbz,yysh) 
                                                    values (@yhid,@yhid,@yhbh,'',@khrq,1,1);SELECT @@IDENTITY;";
                            comm.Parameters.Clear();
                            AddParameter(comm, "@yhid", yhbh);
                            AddParameter(comm, "@yhbh", dr["档案编号"].ToString().Trim());
                            AddParameter(comm, "@khrq", date1);
                            comm.CommandText = sql;
                            comm.ExecuteNonQuery();
                        }
                        #endregion
                    }
                    // res counts every row reached. Any exception rolls back the batch and returns
                    // 0, so a completed run always reports a failure count of 0.
                    res++;
                }

                bTransaction.Commit();
            }
            catch (Exception ex)
            {
                // Every exception, whatever its cause, is reported with the same fixed message
                // after the rollback.
                statusCode = "1004";
                errMsg = "数据库链接失败，无法同步";
                bTransaction.Rollback();
                return 0;
            }
            finally
            {
                // The connection is closed and disposed on both the commit path and the rollback
                // path.
                connection.Close();
                comm.Dispose();
                connection.Dispose();
            }

            statusCode = "0000";
            errMsg = "用户同步成功" + res + "户，失败" + (waterCard.Rows.Count - res) + "户。";
            return res;
        }

        /// <summary>
        /// A null value is stored as DBNull.Value, and the provider infers the parameter type from
        /// the value.
        /// </summary>
        private static void AddParameter(IDbCommand command, string name, object value)
        {
            IDbDataParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value ?? DBNull.Value;
            command.Parameters.Add(parameter);
        }

        /// <summary>
        /// 接受热线工单信息
        /// </summary>
        /// <returns></returns>
        public int GetHotlineEventInfo(out string statusCode, out string errMsg)
        {
            // The return value is the number of events created. Errors are caught and logged, and
            // the count of events saved before the error is still returned, with statusCode left
            // at "0000". Each event is saved separately, so a failure part way through keeps the
            // earlier ones.
            statusCode = "0000";
            errMsg = "";

            int eventCount = 0;

            try
            {
                SityMobileService ssms = new SityMobileService();
                SityAcceptInfo[] lstSityAcceptInfo = ssms.SityMobile_GetAcceptInfo(0, 0, 1, 1000);
                //热线工单编号字符串
                string mDNO_XFS = "";
                string mDNO_FMJ = "";
                string mDNO_FM = "";
                string mDNO_GL = "";
                string mDNO_BG = "";
                string mDNO_SZ = "";
                string mDNO_SC = "";
                string mDNO_SY = "";
                string mDNO_YS = "";
                string mDNO_WZ = "";
                string mDNO_DS = "";
                List<string> thotlineDblst = new List<string>();
                // Each non-empty ID is appended, quoted, to its category's list. Every ID goes
                // into the log list, including those outside the known categories. For example,
                // two 阀门问题 items 101 and 102 give "'101','102',", which the Trim below turns into
                // "'101','102'".
                foreach (SityAcceptInfo tSAif in lstSityAcceptInfo)
                {
                    string mID = tSAif.SityMID.ToString();
                    thotlineDblst.Add(mID);
                    if (mID != "")
                    {
                        switch (tSAif.SityFWXL)
                        {
                            case "消防栓问题":
                                mDNO_XFS += "'" + mID + "',";
                                break;
                            case "阀门井问题":
                                mDNO_FMJ += "'" + mID + "',";
                                break;
                            case "阀门问题":
                                mDNO_FM += "'" + mID + "',";
                                break;
                            case "管段漏水问题":
                                mDNO_GL += "'" + mID + "',";
                                break;
                            case "爆管事件":
                                mDNO_BG += "'" + mID + "',";
                                break;
                            case "水质问题":
                                mDNO_SZ += "'" + mID + "',";
                                break;
                            case "水源地问题":
                                mDNO_DS += "'" + mID + "',";
                                break;
                            case "水压问题":
                                mDNO_SY += "'" + mID + "',";
                                break;
                            case "原水爆管问题":
                                mDNO_YS += "'" + mID + "',";
                                break;
                            case "违章用水":
                                mDNO_WZ += "'" + mID + "',";
                                break;
                            case "第三方施工":
                                mDNO_SC += "'" + mID + "',";
                                break;
                        }
                    }
                }

                //写入日志
                Logger.Append(DateTime.Now, "热线事件同步", "GetHotlineEventInfo", 1, "同步信息", string.Join(",", thotlineDblst), DBTool.GetClientIP());


                mDNO_XFS = mDNO_XFS.Trim(',');
                mDNO_FMJ = mDNO_FMJ.Trim(',');
                mDNO_FM = mDNO_FM.Trim(',');
                mDNO_GL = mDNO_GL.Trim(',');
                mDNO_BG = mDNO_BG.Trim(',');
                mDNO_SZ = mDNO_SZ.Trim(',');
                mDNO_SC = mDNO_SC.Trim(',');
                mDNO_SY = mDNO_SY.Trim(',');
                mDNO_YS = mDNO_YS.Trim(',');
                mDNO_WZ = mDNO_WZ.Trim(',');
                mDNO_DS = mDNO_DS.Trim(',');

                //查询已插入的事件状态
                string strsql = "";
                // One select is built for each non-empty category and joined with "union all".
                // 水源地问题 IDs are looked up in 巡检维修水厂事件表, and 第三方施工 IDs in 第三方施工事件表.
                if (!string.IsNullOrWhiteSpace(mDNO_XFS))
                {
                    strsql += string.Format(" select 热线工单编号 from 消防栓问题事件表 where 热线工单编号 in  ({0}) union all", mDNO_XFS);
                }
                if (!string.IsNullOrWhiteSpace(mDNO_FMJ))
                {
                    strsql += string.Format(" select 热线工单编号 from 阀门井问题事件表 where 热线工单编号 in  ({0}) union all", mDNO_FMJ);
                }
                if (!string.IsNullOrWhiteSpace(mDNO_FM))
                {
                    strsql += string.Format(" select 热线工单编号 from 阀门问题事件表 where 热线工单编号 in  ({0}) union all", mDNO_FM);
                }
                if (!string.IsNullOrWhiteSpace(mDNO_GL))
                {
                    strsql += string.Format(" select 热线工单编号 from 管道漏水问题事件表 where 热线工单编号 in  ({0}) union all", mDNO_GL);
                }
                if (!string.IsNullOrWhiteSpace(mDNO_BG))
                {
                    strsql += string.Format(" select 热线工单编号 from 爆管事件表 where 热线工单编号 in  ({0}) union all", mDNO_BG);
                }
                if (!string.IsNullOrWhiteSpace(mDNO_SZ))
                {
                    strsql += string.Format(" select 热线工单编号 from 水质问题事件表 where 热线工单编号 in  ({0}) union all", mDNO_SZ);
                }
                if (!string.IsNullOrWhiteSpace(mDNO_SY))
                {
                    strsql += string.Format(" select 热线工单编号 from 水压问题事件表 where 热线工单编号 in  ({0}) union all", mDNO_SY);
                }
                if (!string.IsNullOrWhiteSpace(mDNO_DS))
                {
                    strsql += string.Format(" select 热线工单编号 from 巡检维修水厂事件表 where 热线工单编号 in  ({0}) union all", mDNO_DS);
                }
                if (!string.IsNullOrWhiteSpace(mDNO_YS))
                {
                    strsql += string.Format(" select 热线工单编号 from 原水爆管事件表 where 热线工单编号 in  ({0}) union all", mDNO_YS);
                }
                if (!string.IsNullOrWhiteSpace(mDNO_WZ))
                {
                    strsql += string.Format(" select 热线工单编号 from 违章用水事件表 where 热线工单编号 in  ({0}) union all", mDNO_WZ);
                }
                if (!string.IsNullOrWhiteSpace(mDNO_SC))
                {
                    strsql += string.Format(" select 热线工单编号 from 第三方施工事件表 where 热线工单编号 in  ({0}) union all", mDNO_SC);
                }
                // When no item belongs to a known category, the method returns 0 without querying.
                if (string.IsNullOrEmpty(strsql))
                {
                    return eventCount;
                }
                // Cutting the last nine characters removes the final "union all" and leaves a
                // trailing space.
                strsql = strsql.Substring(0, strsql.Length - 9);
                DataTable tdtb = Robot.DatabaseHelper.Instance.ExecuteDataTable(strsql, errMsg);
                if (errMsg != "" || tdtb.Rows.Count < 0)
                {
                    throw new Exception("查询已插入事件失败！");
                }
                string mswDNO = "";
                foreach (DataRow mDRi in tdtb.Rows)
                {
                    string mworkID = mDRi["热线工单编号"].ToString();
                    if (mworkID != "")
                    {
                        mswDNO += mworkID + ",";
                    }
                }
                mswDNO.Trim(',');
                // sary holds every hotline ID already stored in an event table. It is checked
                // below so that an item is not created twice.
                string[] sary = mswDNO.Split(',');
                //写如热线事件
                foreach (SityAcceptInfo tSAif in lstSityAcceptInfo)
                {
                    string mID = tSAif.SityMID.ToString();
                    int tinsert = 1;
                    // tinsert drops to 0 as soon as the item's ID matches a stored one.
                    foreach (string s in sary)
                    {
                        if (s == mID)
                        {
                            tinsert = 0;
                            break;
                        }
                    }
                    // Only items from the eleven known categories that are not stored yet become
                    // new events.
                    if ((tSAif.SityFWXL == "消防栓问题" || tSAif.SityFWXL == "阀门井问题" || tSAif.SityFWXL == "阀门问题" || tSAif.SityFWXL == "管段漏水问题" || tSAif.SityFWXL == "爆管事件" || tSAif.SityFWXL == "水质问题" || tSAif.SityFWXL == "水源地问题" || tSAif.SityFWXL == "水压问题" || tSAif.SityFWXL == "原水爆管问题" || tSAif.SityFWXL == "违章用水" || tSAif.SityFWXL == "第三方施工") && tinsert == 1)
                    {
                        string mString = "";
                        string sMstring = "";//插入记录
                        EventInfoPostParam myEventInfo = new EventInfoPostParam();  //创建传入事件数据库的记录集
                        myEventInfo.DataParam = new FlowInfoPostParam();
                        myEventInfo.EventName = tSAif.SityFWXL;   //事件名称  可根据实际要求重命名
                        mString = tSAif.SityMID.ToString(); //添加热线工单编号
                        // sMstring gathers the field values in order for the success log entry.
                        sMstring = sMstring + mString + ",";
                        myEventInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("热线工单编号", mString));

                        mString = tSAif.SityFWXL;  //添加事件类型
                        sMstring = sMstring + mString + ",";
                        myEventInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("事件类型", mString));

                        mString = tSAif.SityXXFL;  //添加事件内容
                        sMstring = sMstring + mString + ",";
                        myEventInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("事件内容", mString));

                        mString = DBTool.ToDateString((tSAif.SityFYSJ));  //添加上报时间
                        sMstring = sMstring + mString + ",";
                        myEventInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("上报时间", mString));

                        mString = tSAif.SityGZDZ;  //添加发生地点
                        sMstring = sMstring + mString + ",";
                        myEventInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("事发地址", mString));

                        mString = tSAif.SityFYNR;  //添加发生描述
                        sMstring = sMstring + mString + ",";
                        myEventInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("事件描述", mString));

                        // The handling station is the fixed prefix "站点_" followed by SityCBBM.
                        mString = "站点_" + tSAif.SityCBBM;  //添加处理站点
                        sMstring = sMstring + mString + ",";
                        myEventInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("处理站点", mString));

                        // SityHRHM is used as the phone number unless it is empty, in which case
                        // SityLXDH is used.
                        mString = (tSAif.SityHRHM == "" ? tSAif.SityLXDH : tSAif.SityHRHM);  //添加用户电话
                        sMstring = sMstring + mString + ",";
                        myEventInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("用户电话", mString));

                        mString = tSAif.SityLXR; //用户名
                        sMstring = sMstring + mString + ",";
                        myEventInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("用户名称", mString));

                        myEventInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("上报人名称", "热线公众号")); //上报人
                        myEventInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("事件来源", "调度中心"));
                        myEventInfo.DataParam.caseInfo.UserID = 66;

                        #region 各表单头
                        // Chooses the target table and BizCode for the category. Some categories
                        // also rename EventName, for example 水源地问题 becomes "水厂事件上报" in 巡检维修水厂事件表.
                        switch (tSAif.SityFWXL)
                        {
                            case "消防栓问题":
                                myEventInfo.TableName = "消防栓问题事件表";   //业务名称
                                myEventInfo.BizCode = "XFS";  //业务编号  TX
                                break;
                            case "阀门井问题":
                                myEventInfo.TableName = "阀门井问题事件表";   //业务名称
                                myEventInfo.BizCode = "FMJ";  //业务编号  TX
                                break;
                            case "阀门问题":
                                myEventInfo.TableName = "阀门问题事件表";   //业务名称
                                myEventInfo.BizCode = "FM";  //业务编号  TX
                                break;
                            case "管段漏水问题":
                                myEventInfo.TableName = "管道漏水问题事件表";   //业务名称
                                myEventInfo.BizCode = "GL";  //业务编号  TX
                                break;
                            case "爆管事件":
                                myEventInfo.TableName = "爆管事件表";   //业务名称
                                myEventInfo.BizCode = "BG";  //业务编号  TX
                                myEventInfo.EventName = "爆管事件";
                                break;
                            case "水质问题":
                                myEventInfo.TableName = "水质问题事件表";   //业务名称
                                myEventInfo.BizCode = "SZ";  //业务编号  TX
                                break;
                            case "水源地问题":
                                myEventInfo.TableName = "巡检维修水厂事件表";   //业务名称
                                myEventInfo.BizCode = "SC";  //业务编号  TX
                                myEventInfo.EventName = "水厂事件上报";
                                break;
                            case "水压问题":
                                myEventInfo.TableName = "水压问题事件表";   //业务名称
                                myEventInfo.BizCode = "SY";  //业务编号  TX
                                break;
                            case "原水爆管问题":
                                myEventInfo.TableName = "原水爆管事件表";   //业务名称
                                myEventInfo.BizCode = "YS";  //业务编号  TX
                                myEventInfo.EventName = "原水爆管"; 
                                break;
                            case "违章用水":
                                myEventInfo.TableName = "违章用水事件表";   //业务名称
                                myEventInfo.BizCode = "YS";  //业务编号  TX
                                myEventInfo.EventName = "违章用水"; 
                                break;
                            case "第三方施工":
                                myEventInfo.TableName = "第三方施工事件表";   //业务名称
                                myEventInfo.BizCode = "YS";  //业务编号
                                myEventInfo.EventName = "第三方施工";
                                break;
                            default:
                                throw new Exception("存在未知事件类型：" + tSAif.SityFWXL);
                        }
                        #endregion

                        //新增事件返回事件编号和ID
                        int tropcastGISID = 0;
                        string Event_ID = "";
                        // The save returns a result count, the new row's ID in the category table
                        // and the workflow event code. A result below 1 throws, which stops every
                        // remaining item.
                        int res = EventMethod.SaveEventData(myEventInfo, out tropcastGISID, out Event_ID, out errMsg);

                        if (res < 1)
                        {
                            throw new Exception("数据插入失败,可能是字段不符：" + errMsg);
                        }

                        //通过工作流事件编号更新对于数据的事件编号
                        string updatetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        // The workflow event code and the current time are written back to the row
                        // that was just created, found by its ID in the category table.
                        strsql = string.Format("update {3} set 事件编号='{0}',更新时间='{2}' where ID='{1}' "
                            , Event_ID, tropcastGISID, updatetime, myEventInfo.TableName);
                        Robot.DatabaseHelper.Instance.ExecuteNonQuery(strsql);
                        //写入日志
                        Logger.Append(DateTime.Now, "热线事件同步", "GetHotlineEventInfo", 1, "同步成功", "同步信息：" + sMstring, DBTool.GetClientIP());
                        eventCount++;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception's message is kept in errMsg and logged as a sync failure. No
                // exception leaves the method.
                errMsg = ex.Message;
                //写入日志
                Logger.Append(DateTime.Now, "热线事件同步", "GetHotlineEventInfo", 1, "同步失败", "失败原因：" + errMsg, DBTool.GetClientIP());
            }
            return eventCount;
        }
    }
}
