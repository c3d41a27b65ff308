/*
 * Material module backed by SQL Server. It reads the main database through DatabaseHelper.Instance
 * and writes into per-enterprise databases whose connection settings are stored in the main
 * database's configuration table. GetMaterialInfoList groups materials by WGBEZ for one plant.
 * DistributeData copies recent material and supplier rows to each enterprise database. Delivery
 * walks each enterprise database for consumption records flagged as failed deliveries, calls the
 * SAP delivery web service, and writes the flag back. Every value spliced into SQL text goes
 * through SqlEscape, and each method reports its outcome through ResultCode and ResultMessage
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using MapgisCity_PatrolRepair_Lordazo.Code.Module;
using MapgisCity_PatrolRepair_Lordazo.Entity;
using MapgisCity_PatrolRepair_Lordazo.SAP_Delivery;
using Robot;
using CityServer.Lawer;

namespace MapgisCity_PatrolRepair_Lordazo.Module
{
    /// <summary>
    /// 巡检物料相关模块
    /// </summary>
    class Material
    {
        /// <summary>
        /// 转义SQL字符串字面量中的单引号
        /// </summary>
        private static string SqlEscape(string value)
        {
            // Null becomes "", and each single quote is doubled: O'Brien becomes O''Brien, so the
            // value stays inside the surrounding quoted literal.
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// Runs one query for the group names and then one query per group. The result holds one
        /// MaterialBean per WGBEZ. Codes are 200 on success, 1004 when a query reports failure, and
        /// 1 on an exception.
        /// </summary>
        public ResultData<MaterialBean> GetMaterialInfoList(string WERKS)
        {
            ResultData<MaterialBean> result = new ResultData<MaterialBean>();
            string strErr = "";
            string strSql = "";
            try
            {
                // Picks the distinct groups of every material related to the given plant code in
                // WL_Relation.
                strSql = "select distinct WGBEZ from WL_BASIC where MATNR in (SELECT distinct MATNR FROM WL_Relation where WERKS = '" + SqlEscape(WERKS) + "')";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, ref strErr);
                // A non-empty error string counts as failure even when a table came back.
                if (dt == null || strErr != "")
                {
                    result.ResultCode = 1004;
                    result.ResultMessage = "获取物料组信息失败";
                    return result;
                }

                // A plant with no related materials leaves DataList empty but still ends with code
                // 200.
                foreach (DataRow dr in dt.Rows)
                {
                    MaterialBean materialInfo = new MaterialBean();
                    materialInfo.WGBEZ = dr["WGBEZ"].ToString();
                    // The per-group query filters only by WGBEZ and LVORM, not by plant, so it
                    // lists every material of the group not marked 'X'. The Chinese aliases must
                    // match the column names read below.
                    string strSqlInfo = "select MATNR 物料编号,MAKTX 物料名称,MSEHT 单位描述 from WL_BASIC where WGBEZ = '" + SqlEscape(dr["WGBEZ"].ToString()) + "' and LVORM != 'X'";
                    DataTable dtWlBasic = DatabaseHelper.Instance.ExecuteDataTable(strSqlInfo, ref strErr);
                    // Returning here keeps the groups already added to DataList alongside code
                    // 1004.
                    if (dtWlBasic == null || strErr != "")
                    {
                        result.ResultCode = 1004;
                        result.ResultMessage = "获取物料信息失败";
                        return result;
                    }

                    List<MaterialInfo> arrMaterial = new List<MaterialInfo>();

                    foreach (DataRow item in dtWlBasic.Rows)
                    {
                        MaterialInfo minfo = new MaterialInfo();
                        minfo.MATNR = item["物料编号"].ToString();
                        minfo.MAKTX = item["物料名称"].ToString();
                        minfo.MSEHT = item["单位描述"].ToString();
                        arrMaterial.Add(minfo);
                    }
                    materialInfo.MaterialList = arrMaterial;
                    result.DataList.Add(materialInfo);
                }

                result.ResultCode = 200;
                result.ResultMessage = "获取物料组及物料信息成功";
            }
            catch (Exception)
            {
                result.ResultCode = 1;
                result.ResultMessage = "获取消息失败";
            }

            return result;
        }

        /// <summary>
        /// 利用同步数据表信息向企业数据库中分发数据
        /// </summary>
        /// <returns></returns>
        public ResultData<string> DistributeData()
        {
            // For each row of the enterprise configuration table, it reads four tables from the
            // main database and writes them into that enterprise's own database. The WL_BASIC loop
            // must run before the WL_Relation loop, and the GYS_BASIC loop before the GYS_Relation
            // loop, because the basic loops delete relation rows that the relation loops then
            // rebuild. The code is 0 on success, 1004 on a failed read, and 1 on an exception.
            ResultData<string> DistributeResult = new ResultData<string>();
            string strErr = "";

            //每个企业在同步数据表中都有数据库的配置表，用于区分是哪一个数据库
            try
            {
                // One row per enterprise, holding the code used to look up its plants and
                // companies plus the login for its database.
                string strSql = "select 企业代码,企业名称,数据库IP,数据库名称,用户名,密码 from CIV_SAP_企业数据库配置表";
                DataTable dtEnterprise = DatabaseHelper.Instance.ExecuteDataTable(strSql, ref strErr);
                if (dtEnterprise == null || !string.IsNullOrWhiteSpace(strErr))
                {
                    DistributeResult.ResultCode = 1004;
                    DistributeResult.ResultMessage = "获取数据库配置信息失败";
                    return DistributeResult;
                }
                // Enterprises are handled one after another; a failure stops the whole run, and
                // enterprises already handled keep their writes.
                foreach (DataRow dr in dtEnterprise.Rows)
                {
                    DataConfig dataConfig = new DataConfig();
                    dataConfig.ECode = dr["企业代码"].ToString();
                    dataConfig.EName = dr["企业名称"].ToString();
                    dataConfig.DataIP = dr["数据库IP"].ToString();
                    dataConfig.DataName = dr["数据库名称"].ToString();
                    dataConfig.LoginName = dr["用户名"].ToString();
                    dataConfig.LoginPassword = dr["密码"].ToString();

                    //从主数据库中取出物料基础数据
                    //物料类型：ROH和ZMET
                    //物料组：根据企业代码遍历CIV_SAP_企业公司关系表，取与工厂代码相关的物料组信息

                    //物料相关表：WL_BASIC、WL_Relation      工厂相关
                    //供应商相关表：GYS_BASIC、GYS_Relation   公司相关

                    string strSqlInfo = string.Format(
                       @"select * from WL_BASIC where MTART in ('ROH','ZMET') and WGBEZ in 
                                                                (select distinct WGBEZ from WL_BASIC where MATNR in
                                                                  (select distinct MATNR from WL_Relation where WERKS in 
                                                                    (select 工厂代码 from CIV_SAP_企业公司关系表 where 企业代码='{0}')))
                                                                       and (STARTTIME between dateadd(day,-1,getdate()) and getdate() or 
                                                                         UPDATETIME  between dateadd(day,-1,getdate()) and getdate())", SqlEscape(dataConfig.ECode));
                    // Selects ROH and ZMET materials whose group occurs among the enterprise's
                    // plants and whose STARTTIME or UPDATETIME falls in the last day. For example,
                    // a run at 08:00 picks rows stamped from 08:00 the previous day up to now.
                    DataTable dtWlBasic = DatabaseHelper.Instance.ExecuteDataTable(strSqlInfo, ref strErr);
                    if (dtWlBasic == null || !string.IsNullOrWhiteSpace(strErr))
                    {
                        DistributeResult.ResultCode = 1004;
                        DistributeResult.ResultMessage = "获取主数据库WL_BASIC表的数据失败";
                        return DistributeResult;
                    }

                    // Relation rows have no time filter, so every run sends the full set for the
                    // enterprise's plants.
                    string strSqlRelation = string.Format(
                        @"select * from WL_Relation where WERKS in 
                                                                    (select 工厂代码 from CIV_SAP_企业公司关系表 where 企业代码='{0}')", SqlEscape(dataConfig.ECode));
                    DataTable dtWlRelation = DatabaseHelper.Instance.ExecuteDataTable(strSqlRelation, ref strErr);
                    if (dtWlRelation == null || !string.IsNullOrWhiteSpace(strErr))
                    {
                        DistributeResult.ResultCode = 1004;
                        DistributeResult.ResultMessage = "获取主数据库WL_Relation表的数据失败";
                        return DistributeResult;
                    }

                    // Suppliers are reached through company codes rather than plant codes, with
                    // the same one-day window as materials.
                    strSqlInfo = string.Format(
                    @"select * from GYS_BASIC where LIFNR in
                                                                     (select LIFNR from GYS_Relation where BUKRS in 
                                                                        (select 公司代码 from CIV_SAP_企业公司关系表 where 企业代码='{0}'))
                                                                           and (STARTTIME between dateadd(day,-1,getdate()) and getdate() or 
                                                                             UPDATETIME between dateadd(day,-1,getdate()) and getdate())", SqlEscape(dataConfig.ECode));
                    DataTable dtGysBasic = DatabaseHelper.Instance.ExecuteDataTable(strSqlInfo, ref strErr);
                    if (dtGysBasic == null || !string.IsNullOrWhiteSpace(strErr))
                    {
                        DistributeResult.ResultCode = 1004;
                        DistributeResult.ResultMessage = "获取主数据库GYS_BASIC表的数据失败";
                        return DistributeResult;
                    }

                    // Full supplier-company relation set for the enterprise's companies, with no
                    // time filter.
                    string strSqlGysRelation = string.Format(
                       @"select * from GYS_Relation where BUKRS in 
                                                                        (select 公司代码 from CIV_SAP_企业公司关系表 where 企业代码='{0}')", SqlEscape(dataConfig.ECode));
                    DataTable dtGysRelation = DatabaseHelper.Instance.ExecuteDataTable(strSqlGysRelation, ref strErr);
                    if (dtGysRelation == null || !string.IsNullOrWhiteSpace(strErr))
                    {
                        DistributeResult.ResultCode = 1004;
                        DistributeResult.ResultMessage = "获取主数据库GYS_Relation表的数据失败";
                        return DistributeResult;
                    }

                    // Connects to the enterprise's own database using the host, catalog, user and
                    // password taken from its configuration row.
                    string connStr = string.Format(@"Data Source={0};Initial Catalog={1};User Id={2};Password={3}", dataConfig.DataIP, dataConfig.DataName, dataConfig.LoginName, dataConfig.LoginPassword);
                    SqlConnection scon = new SqlConnection(connStr);   //链接到供另一个企业访问的数据库 
                    string strSqlScCx = "";
                    // A single command object is reused for every statement; each step replaces
                    // CommandText before executing.
                    SqlCommand scmd = new SqlCommand(strSqlScCx, scon);  //第一个参数，sql语句，第二个参数是连接对象  
                    // The connection stays open across all four loops for this enterprise and is
                    // closed after the last one.
                    scmd.Connection.Open();
                    foreach (DataRow Item in dtWlBasic.Rows)
                    {
                        //如果需要向另一个企业数据库中插入数据
                        string strMatnr = SqlEscape(Item["MATNR"].ToString());
                        // ExecuteScalar returns the first column of the first row, or null when
                        // nothing matches, so "" means the material is not yet in the target.
                        strSqlScCx = @"select MATNR from WL_BASIC where MATNR = '" + strMatnr + "'";
                        // Clears every relation row for this material in the target, whatever the
                        // plant; the WL_Relation loop then re-inserts only the rows sent for this
                        // enterprise.
                        string strDelSqlInfo = @"delete from WL_Relation where MATNR = '" + strMatnr + "'";

                        scmd.CommandText = strSqlScCx;//sql语句的复制 
                        string strScCount = scmd.ExecuteScalar() == null ? "" : scmd.ExecuteScalar().ToString();
                        scmd.CommandText = strDelSqlInfo;
                        scmd.ExecuteNonQuery();
                        if (strScCount == "")
                        {
                            // Positional insert: eight copied fields, then getdate() and an empty
                            // string, so the target table's column order must match this list.
                            string strManSqlInfo = string.Format(
                                 @"insert into WL_BASIC values ('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}',getdate(),'')",
                                 SqlEscape(Item["MATNR"].ToString()), SqlEscape(Item["MAKTX"].ToString()), SqlEscape(Item["MATKL"].ToString()), SqlEscape(Item["WGBEZ"].ToString()),
                                 SqlEscape(Item["MEINS"].ToString()), SqlEscape(Item["MSEHT"].ToString()), SqlEscape(Item["MTART"].ToString()), SqlEscape(Item["LVORM"].ToString()));

                            scmd.CommandText = strManSqlInfo;//sql语句的复制 
                            scmd.ExecuteNonQuery();
                        }
                        else
                        {
                            // Updates the existing row matched by MATNR and stamps UPDATETIME.
                            string strManSqlInfo = string.Format(
                                 @"update WL_BASIC set MATNR='{0}',MAKTX='{1}',MATKL='{2}',WGBEZ='{3}',MEINS='{4}',MSEHT='{5}',
                                                                MTART='{6}',LVORM='{7}',UPDATETIME=getdate() where MATNR='{0}'",
                                 SqlEscape(Item["MATNR"].ToString()), SqlEscape(Item["MAKTX"].ToString()), SqlEscape(Item["MATKL"].ToString()), SqlEscape(Item["WGBEZ"].ToString()),
                                 SqlEscape(Item["MEINS"].ToString()), SqlEscape(Item["MSEHT"].ToString()), SqlEscape(Item["MTART"].ToString()), SqlEscape(Item["LVORM"].ToString()));

                            scmd.CommandText = strManSqlInfo;//sql语句的复制 
                            scmd.ExecuteNonQuery();
                        }
                    }
                    // Rows are matched on the MATNR, WERKS and LGORT combination; an existing ID
                    // leads to an update by ID, otherwise a new row is inserted.
                    foreach (DataRow Item in dtWlRelation.Rows)
                    {
                        //如果需要向另一个企业数据库中插入数据
                        string strScb = @"select ID from WL_Relation where MATNR = '" + SqlEscape(Item["MATNR"].ToString()) + "' and " +
                                     "WERKS = '" + SqlEscape(Item["WERKS"].ToString()) + "' and " +
                                     "LGORT = '" + SqlEscape(Item["LGORT"].ToString()) + "'";
                        scmd.CommandText = strScb;//sql语句的复制 
                        string strIdCount = scmd.ExecuteScalar() == null ? "" : scmd.ExecuteScalar().ToString();   //第一个参数是首行首列的值，如果没有那么返回null  
                        if (strIdCount != "")
                        {
                            // The ID goes in unquoted because it is the value the target returned
                            // for its own ID column.
                            string strSqlInfo1 = string.Format(
                                                 @"update WL_Relation set MATNR = '{0}',WERKS = '{1}',NAME1 = '{2}',LGORT = '{3}',LGOBE = '{4}',STARTTIME = getdate() where ID={5}",
                                                 SqlEscape(Item["MATNR"].ToString()), SqlEscape(Item["WERKS"].ToString()), SqlEscape(Item["NAME1"].ToString()),
                                                 SqlEscape(Item["LGORT"].ToString()), SqlEscape(Item["LGOBE"].ToString()), strIdCount);

                            scmd.CommandText = strSqlInfo1;//sql语句的复制 
                            scmd.ExecuteNonQuery();
                        }
                        else
                        {
                            string strSqlInfo1 = string.Format(
                                @"insert into WL_Relation values ('{0}','{1}','{2}','{3}','{4}',getdate())",
                                 SqlEscape(Item["MATNR"].ToString()), SqlEscape(Item["WERKS"].ToString()), SqlEscape(Item["NAME1"].ToString()),
                                 SqlEscape(Item["LGORT"].ToString()), SqlEscape(Item["LGOBE"].ToString()));

                            scmd.CommandText = strSqlInfo1;//sql语句的复制 
                            scmd.ExecuteNonQuery();
                        }
                    }

                    // Same pattern as materials: look up LIFNR in the target, delete its company
                    // relations, then insert or update the basic row.
                    foreach (DataRow Item in dtGysBasic.Rows)
                    {
                        //如果需要向另一个企业数据库中插入数据
                        string LIFNR = SqlEscape(Item["LIFNR"].ToString());
                        string strGysBasicDB = @"select LIFNR from GYS_BASIC where LIFNR = '" + LIFNR + "'";
                        string strDelSqlInfo = @"delete from GYS_Relation where LIFNR = '" + LIFNR + "'";

                        scmd.CommandText = strGysBasicDB;//sql语句的复制 
                        string strScCount = scmd.ExecuteScalar() == null ? "" : scmd.ExecuteScalar().ToString();
                        scmd.CommandText = strDelSqlInfo;
                        scmd.ExecuteNonQuery();
                        if (strScCount == "")
                        {
                            string strManSqlInfo = string.Format(
                                 @"insert into GYS_BASIC values ('{0}','{1}','{2}',getdate(),'')",
                                 SqlEscape(Item["LIFNR"].ToString()), SqlEscape(Item["NAME1"].ToString()), SqlEscape(Item["LOEVM"].ToString()));

                            scmd.CommandText = strManSqlInfo;//sql语句的复制 
                            scmd.ExecuteNonQuery();
                        }
                        else
                        {
                            string strManSqlInfo = string.Format(
                                 @"update GYS_BASIC set LIFNR='{0}',NAME1='{1}',LOEVM='{2}',UPDATETIME = getdate() where LIFNR = '{0}'",
                                 SqlEscape(Item["LIFNR"].ToString()), SqlEscape(Item["NAME1"].ToString()), SqlEscape(Item["LOEVM"].ToString()));

                            scmd.CommandText = strManSqlInfo;//sql语句的复制 
                            scmd.ExecuteNonQuery();
                        }
                    }

                    // Supplier relations are matched on LIFNR and BUKRS; a found ID is updated,
                    // otherwise a row is inserted.
                    foreach (DataRow Item in dtGysRelation.Rows)
                    {
                        //如果需要向另一个企业数据库中插入数据
                        string strGysScb = @"select ID from GYS_Relation where LIFNR = '" + SqlEscape(Item["LIFNR"].ToString()) + "' and BUKRS = '" + SqlEscape(Item["BUKRS"].ToString()) + "'";
                        scmd.CommandText = strGysScb;//sql语句的复制 
                        string strGysCount = scmd.ExecuteScalar() == null ? "" : scmd.ExecuteScalar().ToString();   //第一个参数是首行首列的值，如果没有那么返回null  
                        if (strGysCount != "")
                        {
                            string strSqlInfo1 = string.Format(
                                                 @"update GYS_Relation set LIFNR = '{0}',BUKRS = '{1}',BUTXT = '{2}',STARTTIME = getdate() where ID = {3}",
                                                 SqlEscape(Item["LIFNR"].ToString()), SqlEscape(Item["BUKRS"].ToString()), SqlEscape(Item["BUTXT"].ToString()), strGysCount);

                            scmd.CommandText = strSqlInfo1;//sql语句的复制 
                            scmd.ExecuteNonQuery();
                        }
                        else
                        {
                            string strSqlInfo1 = string.Format(
                                @"insert into GYS_Relation values ('{0}','{1}','{2}',getdate())",
                                 SqlEscape(Item["LIFNR"].ToString()), SqlEscape(Item["BUKRS"].ToString()), SqlEscape(Item["BUTXT"].ToString()));

                            scmd.CommandText = strSqlInfo1;//sql语句的复制 
                            scmd.ExecuteNonQuery();
                        }
                    }
                    scmd.Connection.Close();
                }
                // Success is code 0 here, while the other two methods use 200.
                DistributeResult.ResultCode = 0;
                DistributeResult.ResultMessage = "同步数据成功";
            }
            catch (Exception ex)
            {
                // The exception message is appended so the caller can see which statement or
                // connection failed.
                DistributeResult.ResultCode = 1;
                DistributeResult.ResultMessage = "获取数据失败：" + ex.Message;
                return DistributeResult;
            }

            return DistributeResult;
        }


        /// <summary>
        /// 发料
        /// 读取CIV_SAP_耗材记录表中发料失败的记录，获取相应的预留号,然后逐一发料
        /// </summary>
        /// <returns></returns>
        public ResultData<string> Delivery()
        {
            // Success is code 200 with per-enterprise totals; any exception gives -400 with its
            // message.
            ResultData<string> obj_DeliveryRes = new ResultData<string>();
            try
            {
                // When the database check fails, the result comes back without any code or message
                // set by this method.
                if (!SAPOperHelper.checkDB()) return obj_DeliveryRes;

                string strSql = "SELECT 企业代码,企业名称,数据库IP,数据库名称,用户名,密码 FROM CIV_SAP_企业数据库配置表";
                string strErrMsg = "";
                DataTable dtConfig = DatabaseHelper.Instance.ExecuteDataTable(strSql, ref strErrMsg);
                if (dtConfig == null || !string.IsNullOrWhiteSpace(strErrMsg))
                {
                    throw new Exception("获取企业数据库配置信息失败");
                }
                int nSuccCount = 0;
                int nFailCount = 0;
                int nfsbz = 0;  //是否发料失败
                // Each enterprise gets its own DatabaseHelper built from its configuration row;
                // records are read and updated there, not in the main database.
                foreach (DataRow drConfig in dtConfig.Rows)
                {
                    DatabaseHelper dataHelper = new DatabaseHelper(string.Format(@"Data Source={0};Initial Catalog={1};User Id={2};Password={3}",
                        drConfig["数据库IP"], drConfig["数据库名称"], drConfig["用户名"], drConfig["密码"]));

                    // Only records whose failed-delivery flag is 1 are retried.
                    DataTable dtConsumption = dataHelper.ExecuteDataTable("SELECT 预留号 FROM CIV_SAP_耗材记录表 WHERE 是否发料失败=1", ref strErrMsg);
                    // One enterprise's read error aborts the run for all remaining enterprises.
                    if (!string.IsNullOrEmpty(strErrMsg))
                    {
                        throw new Exception(strErrMsg);
                    }
                    if (dtConsumption != null && dtConsumption.Rows.Count != 0)
                    {
                        foreach (var item in dtConsumption.Rows)
                        {
                            // Convert.ToString turns a DBNull reservation number into "", and the
                            // check below then skips that record.
                            var resCode = Convert.ToString(((DataRow)item)["预留号"]);
                            //调用发料接口，然后修改是否发料的标记 发料
                            if (!string.IsNullOrEmpty(resCode)) //如果预留号不为空，调用发料接口
                            {
                                // The setting is read again for each record, so a change takes
                                // effect without restarting.
                                string SapServerFlag = "";
                                try
                                {
                                    // Any non-empty CalnobexSAP setting switches the calls to the test
                                    // host and test credentials. A missing or empty setting uses
                                    // production.
                                    SapServerFlag = ConfigurationManager.AppSettings["CalnobexSAP"] ?? "";
                                }
                                catch (Exception)
                                {
                                }
                                //连接SAP
                                var wsObj = new Z_O_MI_IOMP_CCS_298_DELIVERYService();
                                // A non-empty setting points the service Url at the test host and
                                // uses the test login; otherwise the default Url and the
                                // production login are used.
                                if (SapServerFlag != "")
                                {
                                    wsObj.Url = wsObj.Url.Replace("10.0.36.100:8000", "10.0.146.102:8102");
                                    wsObj.Credentials = new System.Net.NetworkCredential("<SAP_TEST_USER>", "<SAP_TEST_PASSWORD>");
                                }
                                else
                                {
                                    wsObj.Credentials = new System.Net.NetworkCredential("<SAP_PROD_USER>", "<SAP_PROD_PASSWORD>");
                                }

                                // The request carries only the reservation number.
                                var wsEntity = new Z_DT_IOMP_CCS_298_DELIVERY
                                {
                                    RSNUM = resCode
                                };
                                Z_DT_IOMP_CCS_298_DELIVERY_RESP resEntity = wsObj.Z_O_MI_IOMP_CCS_298_DELIVERY(wsEntity);

                                // A null response throws, which stops the run; records already
                                // processed keep their updated flags.
                                if (resEntity == null)
                                {
                                    throw new Exception("调用发料SAP接口失败");
                                }
                                // Only RLT_FLAG "1" counts as delivered; any other value is
                                // counted as a failure and keeps the flag at 1.
                                if (resEntity.RLT_FLAG == "1")
                                {
                                    nSuccCount += 1;   //总发料成功的个数
                                    nfsbz = 0;         //已经发料成功,修改是否发料失败的状态为：0
                                    obj_DeliveryRes.DataList.Add("成功["+ resCode +"]");
                                }
                                else
                                {
                                    nFailCount += 1;
                                    nfsbz = 1;
                                    obj_DeliveryRes.DataList.Add("失败[" + resCode + "]");
                                }
                                // The flag and operation time are written back by reservation
                                // number. For example, a success sets the flag to 0 so the next
                                // run skips the record, while a failure sets it to 1 so the record
                                // is retried.
                                strSql = "UPDATE CIV_SAP_耗材记录表 SET 是否发料失败=" + nfsbz + ",操作时间=GETDATE() WHERE 预留号='"+ SqlEscape(resCode) +"'";
                                dataHelper.ExecuteNonQuery(strSql, ref strErrMsg);
                                if (!string.IsNullOrEmpty(strErrMsg))
                                {
                                    throw new Exception(strErrMsg);
                                }
                            }
                        }
                    }
                }
                obj_DeliveryRes.ResultCode = 200;
                // The counts add up across all enterprises, and DataList holds one success or
                // failure entry per reservation number.
                obj_DeliveryRes.ResultMessage = "定时发料完成[成功:" + nSuccCount + "个,失败:" + nFailCount + "个]";
            }
            catch (Exception ex)
            {
                obj_DeliveryRes.ResultCode = -400;
                obj_DeliveryRes.ResultMessage = "发料失败:" + ex.Message;
            }
            return obj_DeliveryRes;
        }
    }
}
