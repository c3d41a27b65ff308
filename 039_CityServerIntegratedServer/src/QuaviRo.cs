/*
 * Serves a gas-operations client as a static data layer over one SQL Server database, reached
 * through the connection string ConnectionStringManager returns for "gas". It lists, edits and
 * deletes suppliers, customers of several kinds, monthly and daily plans, daily inlet records,
 * emergency resources, files, teams, drill records and improvement measures, and it also records
 * meter readings and builds daily statistics. The list readers select rows, copy chosen columns
 * into JObjects under client-facing key names, and wrap them in ProductResults; the Edit methods
 * insert when ID is empty and update otherwise, and the Delete methods remove by ID. A
 * customer-kind key passes through GetUserTable, GetUserPlanTable or GetUseGasTable, so one set of
 * methods serves every kind. Failures mostly come back as ProductResults with success false and a
 * status code, with -1001 meaning the helper reported an error text.
 */
using CityServer.Lawer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.ServiceModel;
using System.Web;

namespace CityServer.IntegratedServer
{
    /// <summary>
    /// No field is declared, so no state is shared and methods can be called in any order. Most
    /// queries go through DataBaseHelper with the "gas" connection string; the exceptions are the
    /// reader lookup in UpdateLargeGas and the query in GetEventTableName, which use helper
    /// overloads without a connection string, and the two procedures in EditDailyInLet, which use
    /// the SCADA connection string.
    /// </summary>
    public static class QuaviRo
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so that the value can sit inside a quoted T-SQL literal
            // assembled by concatenation: a'b becomes a''b, which the server reads back as a'b.
            // Null stays null, and when concatenated or passed to string.Format it becomes an
            // empty string, so the literal ends up as ''. Only values pass through here; table
            // names come from the fixed switch lookups.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 获取气源厂家信息列表
        /// </summary>
        /// <returns></returns>
        public static Object GetSupplierList()
        {
            // Supplier rows go out under keys that differ from the column names: gastype becomes
            // gasType, InorOut becomes inAndOut, readme becomes remark, contacts becomes director,
            // tel becomes phone and pipename becomes gasPipe. EditSupplier takes parameters with
            // the same client names and maps them back, so a rename on one side has to be matched
            // on the other.
            ProductResults<JObject> results = new ProductResults<JObject>() { };
            // select * fetches every column, but only the ten copied below reach the client; any
            // other column in supplier is dropped when the JObject is built.
            string sql = @"select * from supplier";
            string errMsg = "";
            // A non-empty errMsg is the only failure signal checked here; the table is not
            // inspected first, and the helper's text is returned under status -1001.
            System.Data.DataTable table = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                results.errMsg = errMsg;
                results.statusCode = "-1001";
                results.success = false;

                return results;
            }

            try
            {
                // Every value, ID included, leaves as a string through ToString, so a database
                // NULL arrives as an empty string rather than as JSON null. A column missing from
                // the result makes the DataRow indexer throw, and the catch below handles that.
                foreach (System.Data.DataRow dr in table.Rows)
                {
                    JObject jObj = new JObject();
                    jObj["ID"] = dr["ID"].ToString();
                    jObj["name"] = dr["name"].ToString();
                    jObj["gasType"] = dr["gastype"].ToString();
                    jObj["inAndOut"] = dr["InorOut"].ToString();
                    jObj["remark"] = dr["readme"].ToString();
                    jObj["director"] = dr["contacts"].ToString();
                    jObj["phone"] = dr["tel"].ToString();
                    jObj["gasPipe"] = dr["pipename"].ToString();
                    jObj["gasline"] = dr["gasline"].ToString();
                    jObj["upFileList"] = dr["upFileList"].ToString();

                    results.data.Add(jObj);
                }
            }
            catch (Exception ex)
            {
                // On an exception while rows are mapped, the method returns the message itself, a
                // plain string, in place of the results object. Because the return type is Object,
                // callers have to accept either shape.
                errMsg = ex.Message;
                return errMsg;
            }
            // An empty supplier table still reaches this point and yields success with an empty
            // data list, so callers cannot tell "no rows" from "not queried" by status alone.
            results.statusCode = "0000";
            results.success = true;

            return results;
        }

        /// <summary>
        /// 修改气源厂家信息列表
        /// </summary>
        /// <returns></returns>
        public static Object EditSupplier(string ID,
            string name,
            string gasType,
            string inAndOut,
            string remark,
            string director,
            string phone,
            string gasPipe,
            string gasline,
            string upFileList)
        {
            // Only success, statusCode and errMsg are set on this result; no data is attached, so
            // callers learn nothing beyond whether the write went through.
            ProductResults results = new ProductResults() { };
            try
            {
                string errMsg;
                // One parameter array serves both statements. The insert simply does not reference
                // @ID, and SqlClient binds parameters by name, so their order in the array does
                // not matter.
                SqlParameter[] param = new SqlParameter[10]{
                    new SqlParameter("@name", name),
                    new SqlParameter("@gasType", gasType),
                    new SqlParameter("@inAndOut", inAndOut),
                    new SqlParameter("@remark", remark),
                    new SqlParameter("@director", director),
                    new SqlParameter("@phone", phone),
                    new SqlParameter("@gasPipe", gasPipe),
                    new SqlParameter("@ID", ID),
                    new SqlParameter("@gasline", gasline),
                    new SqlParameter("@upFileList", upFileList)
                };
                string sql;
                // A null or empty ID selects the insert; any other value takes the update path,
                // even one that matches no row. The insert ends with select SCOPE_IDENTITY(), so
                // the scalar call returns the new identity value.
                if (string.IsNullOrEmpty(ID))
                {
                    sql = @"insert into supplier(name,gastype,InorOut,readme,contacts,tel,pipename,gasline,upFileList) values(@name,@gasType,@inAndOut,@remark,@director,@phone,@gasPipe,@gasline,@upFileList);select SCOPE_IDENTITY();";
                }
                else
                {
                    sql = @"update supplier set name=@name,gastype=@gasType,InorOut=@inAndOut,readme=@remark,contacts=@director,tel=@phone,pipename=@gasPipe,gasline=@gasline,upFileList=@upFileList where ID = @ID";
                }
                // The same call runs either statement. An error text from the helper gives -1001;
                // an exception anywhere in the try block gives -1003, the code these Edit methods
                // use for thrown exceptions.
                object obj = DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.GetConnString("gas"), param, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.errMsg = errMsg;
                    results.statusCode = "-1001";
                    results.success = false;

                    return results;
                }
            }
            catch (Exception ex)
            {
                results.errMsg = ex.Message;
                results.statusCode = "-1003";
                results.success = false;

                return results;
            }

            // statusCode is not assigned on success here, unlike the list readers, which set 0000,
            // so callers should read the success flag. An update whose ID matches nothing also
            // lands here, because no affected-row count is examined.
            results.success = true;
            return results;
        }

        /// <summary>
        /// 删除气源信息列表
        /// </summary>
        /// <returns></returns>
        public static Object DeleteSupplier(string ID)
        {
            // Deletes one supplier by parameterised ID. An ID that matches nothing removes nothing
            // and is still reported as success, since only the helper's error text is checked.
            ProductResults results = new ProductResults() { };
            try
            {
                string errMsg;
                SqlParameter[] param = new SqlParameter[]
                {
                    new SqlParameter("@ID",ID)
                };
                // Plan and inlet rows point at suppliers through supplierID, but this statement
                // deletes only from supplier; anything that happens to those rows is up to the
                // database schema.
                string sql = @"delete supplier where ID = @ID";
                // ExecuteScalar runs the delete, and its return value is not read.
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.GetConnString("gas"), param, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.errMsg = errMsg;
                    results.statusCode = "-1001";
                    results.success = false;

                    return results;
                }
            }
            catch (Exception ex)
            {
                // In the Delete methods, thrown exceptions map to -1002. That keeps them apart
                // from -1003 for Edit exceptions and -1001 for errors the helper reports.
                results.errMsg = ex.Message;
                results.statusCode = "-1002";
                results.success = false;

                return results;
            }

            results.success = true;
            return results;
        }

        /// <summary>
        /// 获取用户表名
        /// </summary>
        /// <param name="type"></param>
        public static string GetUserTable(string type)
        {
            // Maps a customer-kind key to its customer table. The switch compares strings exactly
            // and case-sensitively. Null, an unknown key and big all give large_customer, so a
            // misspelled key quietly addresses the large-customer table instead of failing.
            // GetUserPlanTable and GetUseGasTable take the same eight keys, and all three need to
            // change together when a kind is added.
            string tableName = "large_customer";
            switch (type)
            {
                case "big":
                    tableName = "large_customer";
                    break;
                case "ordinary":
                    tableName = "gxq_ordinary_customer";
                    break;
                case "gas":
                    tableName = "gxq_gas_customer";
                    break;
                // rl is also the key that the customer and usage methods test with type.Equals to
                // add a heatStation column, so this table is the one those methods expect to carry
                // it.
                case "rl":
                    tableName = "gxq_heat_customer";
                    break;
                case "common":
                    tableName = "gxq_common_customer";
                    break;
                case "resident":
                    tableName = "gxq_resident_customer";
                    break;
                case "rg":
                    tableName = "gxq_read_customer";
                    break;
                case "jzgr":
                    tableName = "gxq_centralHeat_customer";
                    break;
            }

            // Callers concatenate the result straight into SQL text, and that is only possible
            // because the name comes from the fixed literals above and never from the input.
            return tableName;
        }

        /// <summary>
        /// 获取用户计划表名
        /// </summary>
        /// <param name="type"></param>
        public static string GetUserPlanTable(string type)
        {
            // Same eight keys and fallback as GetUserTable, resolving to the monthly plan tables
            // used by the three customer plan-report methods. For example, ordinary gives
            // gxq_OrdinaryCustomer_Plan, and null or an unknown key gives LargeCustomer_Plan.
            string tableName = "LargeCustomer_Plan";
            switch (type)
            {
                case "big":
                    tableName = "LargeCustomer_Plan";
                    break;
                case "ordinary":
                    tableName = "gxq_OrdinaryCustomer_Plan";
                    break;
                case "gas":
                    tableName = "gxq_GasCustomer_Plan";
                    break;
                case "rl":
                    tableName = "gxq_HeatCustomer_Plan";
                    break;
                case "common":
                    tableName = "gxq_CommonCustomer_Plan";
                    break;
                case "resident":
                    tableName = "gxq_ResidentCustomer_Plan";
                    break;
                case "rg":
                    tableName = "gxq_ReadCustomer_Plan";
                    break;
                case "jzgr":
                    tableName = "gxq_centralHeat_Plan";
                    break;
            }

            return tableName;
        }

        /// <summary>
        /// 获取用气量表名
        /// </summary>
        /// <param name="type"></param>
        public static string GetUseGasTable(string type)
        {
            // Same keys and fallback again, resolving to the per-reading usage tables that
            // UpdateLargeGas, GetLargeGasList and DelLargeUserInfo use. rl gives gxq_HeatUse_Info,
            // the table GetHeatSystem also names directly, and jzgr gives gxq_centralHeat_Info.
            string tableName = "CustomerUse_Info";
            switch (type)
            {
                case "big":
                    tableName = "CustomerUse_Info";
                    break;
                case "ordinary":
                    tableName = "gxq_OrdinaryUse_Info";
                    break;
                case "gas":
                    tableName = "gxq_GasUse_Info";
                    break;
                case "rl":
                    tableName = "gxq_HeatUse_Info";
                    break;
                case "common":
                    tableName = "gxq_CommonUse_Info";
                    break;
                case "resident":
                    tableName = "gxq_ResidentUse_Info";
                    break;
                case "rg":
                    tableName = "gxq_ReadUse_Info";
                    break;
                case "jzgr":
                    tableName = "gxq_centralHeat_Info";
                    break;
            }

            return tableName;
        }

        /// <summary>
        /// 获取大客户信息列表
        /// </summary>
        /// <returns></returns>
        public static Object GetLargeUserList(string type)
        {
            ProductResults<JObject> results = new ProductResults<JObject>() { };
            // The table comes from GetUserTable, so every customer kind is listed through this one
            // method, and a null or unknown type lists large_customer.
            string sql = @"select * from " + GetUserTable(type);
            string errMsg = "";
            System.Data.DataTable table = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                results.errMsg = errMsg;
                results.statusCode = "-1001";
                results.success = false;

                return results;
            }

            try
            {
                // Several columns are renamed for the client: meterNo to flowMeterNo, meterbookNo
                // to listNo, Usetype to gasType, tel to phone, wechat to wechart, closeDate to
                // cancelDate, Region to area, GISkey to gisConnect and Useline to useLine.
                // EditLargeUser accepts the same client names.
                foreach (System.Data.DataRow dr in table.Rows)
                {
                    JObject jObj = new JObject();
                    jObj["ID"] = dr["ID"].ToString();
                    jObj["userNo"] = dr["userNo"].ToString();
                    jObj["contractNo"] = dr["contractNo"].ToString();
                    jObj["openVolume"] = dr["Openvolume"].ToString();
                    jObj["flowMeterNo"] = dr["meterNo"].ToString();
                    jObj["userName"] = dr["username"].ToString();
                    jObj["userType"] = dr["usertype"].ToString();
                    jObj["listNo"] = dr["meterbookNo"].ToString();
                    jObj["gasType"] = dr["Usetype"].ToString();
                    jObj["contacts"] = dr["contacts"].ToString();
                    jObj["phone"] = dr["tel"].ToString();
                    jObj["wechart"] = dr["wechat"].ToString();
                    jObj["address"] = dr["address"].ToString();
                    // The date columns go out through ToString, so if they hold date values their
                    // text follows the server's current culture, not a fixed format.
                    jObj["openDate"] = dr["openDate"].ToString();
                    jObj["transferDate"] = dr["transferDate"].ToString();
                    jObj["cancelDate"] = dr["closeDate"].ToString();
                    jObj["area"] = dr["Region"].ToString();
                    jObj["gisConnect"] = dr["GISkey"].ToString();
                    jObj["upFileList"] = dr["upFileList"].ToString();
                    jObj["useLine"] = dr["Useline"].ToString();
                    // heatStation is read only for rl; the other kinds' tables are not expected to
                    // have that column. A null type passes GetUserTable but throws here on the
                    // first row, and its message comes back as a string. With zero rows, the check
                    // is never reached and the call succeeds.
                    if (type.Equals("rl"))
                    {
                        jObj["heatStation"] = dr["heatStation"].ToString();
                    }
                    results.data.Add(jObj);
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return errMsg;
            }
            results.statusCode = "0000";
            results.success = true;

            return results;
        }

        /// <summary>
        /// 修改大客户信息列表
        /// </summary>
        /// <returns></returns>
        public static Object EditLargeUser(string type,
            string ID,
            string userNo,
            string contractNo,
            string openVolume,
            string flowMeterNo,
            string userName,
            string userType,
            string listNo,
            string gasType,
            string contacts,
            string phone,
            string wechart,
            string address,
            string openDate,
            string transferDate,
            string cancelDate,
            string area,
            string gisConnect,
            string upFileList,
            string heatStation,
            string useLine)
        {
            // Inserts or updates one customer row in the table that type selects. Every field is
            // passed as a string parameter, so any conversion to a column's own type is left to
            // the database.
            ProductResults results = new ProductResults() { };
            try
            {
                string errMsg;
                // For rl a 21st parameter carries heatStation; every other kind gets 20, and the
                // heatStation argument is then ignored. A null type throws at this call inside the
                // try and comes back as -1003.
                SqlParameter[] param = type.Equals("rl") ? new SqlParameter[21]{
                    new SqlParameter("@userNo", userNo),
                    new SqlParameter("@contractNo", contractNo),
                    new SqlParameter("@openVolume", openVolume),
                    new SqlParameter("@flowMeterNo", flowMeterNo),
                    new SqlParameter("@userName", userName),
                    new SqlParameter("@userType", userType),
                    new SqlParameter("@listNo", listNo),
                    new SqlParameter("@gasType", gasType),
                    new SqlParameter("@contacts", contacts),
                    new SqlParameter("@phone", phone),
                    new SqlParameter("@wechart", wechart),
                    new SqlParameter("@address", address),
                    new SqlParameter("@openDate", openDate),
                    new SqlParameter("@transferDate", transferDate),
                    new SqlParameter("@cancelDate", cancelDate),
                    new SqlParameter("@area", area),
                    new SqlParameter("@gisConnect", gisConnect),
                    new SqlParameter("@ID", ID),
                    new SqlParameter("@upFileList", upFileList),
                    new SqlParameter("@useLine", useLine),
                    new SqlParameter("@heatStation", heatStation)
                } : new SqlParameter[20]{
                    new SqlParameter("@userNo", userNo),
                    new SqlParameter("@contractNo", contractNo),
                    new SqlParameter("@openVolume", openVolume),
                    new SqlParameter("@flowMeterNo", flowMeterNo),
                    new SqlParameter("@userName", userName),
                    new SqlParameter("@userType", userType),
                    new SqlParameter("@listNo", listNo),
                    new SqlParameter("@gasType", gasType),
                    new SqlParameter("@contacts", contacts),
                    new SqlParameter("@phone", phone),
                    new SqlParameter("@wechart", wechart),
                    new SqlParameter("@address", address),
                    new SqlParameter("@openDate", openDate),
                    new SqlParameter("@transferDate", transferDate),
                    new SqlParameter("@cancelDate", cancelDate),
                    new SqlParameter("@area", area),
                    new SqlParameter("@gisConnect", gisConnect),
                    new SqlParameter("@ID", ID),
                    new SqlParameter("@upFileList", upFileList),
                    new SqlParameter("@useLine", useLine)
                };
                string sql;
                // Four statements are possible: insert or update, each with or without
                // heatStation. Several parameter names differ from their columns (@flowMeterNo
                // feeds meterNo, @listNo feeds meterbookNo, @wechart feeds wechat, @cancelDate
                // feeds closeDate), so a column change has to be made in all four.
                if (string.IsNullOrEmpty(ID))
                {
                    if (type.Equals("rl"))
                    {
                        sql = @"insert into " + GetUserTable(type) + @"(userNo,contractNo,Openvolume,meterNo,username,usertype,meterbookNo,Usetype,contacts,tel,wechat,address,openDate,transferDate,closeDate,Region,GISkey,upFileList,Useline,heatStation) 
                             values(@userNo,@contractNo,@openVolume,@flowMeterNo,@userName,@userType,@listNo,@gasType,@contacts,@phone,@wechart,@address,@openDate,@transferDate,@cancelDate,@area,@gisConnect,@upFileList,@useLine,@heatStation);select SCOPE_IDENTITY();";
                    }
                    else
                    {
                        sql = @"insert into " + GetUserTable(type) + @"(userNo,contractNo,Openvolume,meterNo,username,usertype,meterbookNo,Usetype,contacts,tel,wechat,address,openDate,transferDate,closeDate,Region,GISkey,upFileList,Useline) 
                             values(@userNo,@contractNo,@openVolume,@flowMeterNo,@userName,@userType,@listNo,@gasType,@contacts,@phone,@wechart,@address,@openDate,@transferDate,@cancelDate,@area,@gisConnect,@upFileList,@useLine);select SCOPE_IDENTITY();";
                    }
                }
                else
                {
                    // The update overwrites every listed column with the values sent, so a caller
                    // changing one field still has to send all the others unchanged.
                    if (type.Equals("rl"))
                    {
                        sql = @"update " + GetUserTable(type) + @" set 
                                userNo=@userNo,
                                contractNo=@contractNo,
                                Openvolume=@openVolume,
                                meterNo=@flowMeterNo,
                                username=@userName,
                                usertype=@userType,
                                meterbookNo=@listNo,
                                Usetype=@gasType,
                                contacts=@contacts,
                                tel=@phone,
                                wechat=@wechart,
                                address=@address,
                                openDate=@openDate,
                                transferDate=@transferDate,
                                closeDate=@cancelDate,
                                Region=@area,
                                GISkey=@gisConnect,
                                upFileList=@upFileList ,
                                Useline=@useLine,
                                heatStation=@heatStation
                             where ID = @ID";
                    }
                    else
                    {
                        sql = @"update " + GetUserTable(type) + @" set 
                                userNo=@userNo,
                                contractNo=@contractNo,
                                Openvolume=@openVolume,
                                meterNo=@flowMeterNo,
                                username=@userName,
                                usertype=@userType,
                                meterbookNo=@listNo,
                                Usetype=@gasType,
                                contacts=@contacts,
                                tel=@phone,
                                wechat=@wechart,
                                address=@address,
                                openDate=@openDate,
                                transferDate=@transferDate,
                                closeDate=@cancelDate,
                                Region=@area,
                                GISkey=@gisConnect,
                                upFileList=@upFileList,
                                Useline=@useLine
                             where ID = @ID";
                    }
                }
                // Both paths share this call: an error text from the helper gives -1001, and on
                // success only the success flag is set.
                object obj = DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.GetConnString("gas"), param, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.errMsg = errMsg;
                    results.statusCode = "-1001";
                    results.success = false;

                    return results;
                }
            }
            catch (Exception ex)
            {
                results.errMsg = ex.Message;
                results.statusCode = "-1003";
                results.success = false;

                return results;
            }
            results.success = true;
            return results;
        }

        /// <summary>
        /// 删除大客户信息列表
        /// </summary>
        /// <returns></returns>
        public static Object DeleteLargeUser(string type, string ID)
        {
            // Deletes from the table selected by type. Because of the fallback to large_customer,
            // a wrong or missing type combined with a matching ID removes a large-customer row
            // instead of failing.
            ProductResults results = new ProductResults() { };
            try
            {
                string errMsg;
                SqlParameter[] param = new SqlParameter[1]{
                    new SqlParameter("@ID", ID)
                };
                // The table name is concatenated in, while ID is bound as a parameter; a type
                // string can only land here as one of the fixed names GetUserTable returns.
                string sql = @"delete " + GetUserTable(type) + @" where ID = @ID";
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.GetConnString("gas"), param, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.errMsg = errMsg;
                    results.statusCode = "-1001";
                    results.success = false;

                    return results;
                }
            }
            catch (Exception ex)
            {
                results.errMsg = ex.Message;
                results.statusCode = "-1002";
                results.success = false;

                return results;
            }

            results.success = true;
            return results;
        }

        /// <summary>
        /// 获取大客户计划表报列表
        /// </summary>
        /// <returns></returns>
        public static Object GetLargeUserPlanReport(string type)
        {
            ProductResults<JObject> results = new ProductResults<JObject>() { };
            // Reads every plan row for the kind, with no filter by customer or year; the caller
            // receives one object for each stored plan.
            string sql = @"select * from " + GetUserPlanTable(type);
            string errMsg = "";
            System.Data.DataTable table = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                results.errMsg = errMsg;
                results.statusCode = "-1001";
                results.success = false;

                return results;
            }

            try
            {
                foreach (System.Data.DataRow dr in table.Rows)
                {
                    JObject jObj = new JObject();
                    jObj["ID"] = dr["ID"].ToString();
                    // LargeCustomerID is the link column in every kind's plan table, not only in
                    // the large-customer one, so it holds the ID of a row in whichever table
                    // GetUserTable gives for the same key.
                    jObj["LargeCustomerID"] = dr["LargeCustomerID"].ToString();
                    jObj["fillingTime"] = dr["fillingTime"].ToString();
                    jObj["fillingManID"] = dr["fillingManID"].ToString();
                    jObj["annualPlan"] = dr["annualPlan"].ToString();
                    jObj["readme"] = dr["readme"].ToString();
                    jObj["january"] = dr["january"].ToString();
                    jObj["february"] = dr["february"].ToString();
                    jObj["march"] = dr["march"].ToString();
                    jObj["april"] = dr["april"].ToString();
                    jObj["may"] = dr["may"].ToString();
                    jObj["june"] = dr["june"].ToString();
                    jObj["july"] = dr["july"].ToString();
                    jObj["august"] = dr["august"].ToString();
                    jObj["september"] = dr["september"].ToString();
                    jObj["october"] = dr["october"].ToString();
                    jObj["november"] = dr["november"].ToString();
                    jObj["december"] = dr["december"].ToString();
                    // Full-width semicolons (U+FF1B) in the stored file list become ASCII
                    // semicolons, so a stored a；b reaches the client as a;b.
                    // EditLargeUserPlanReport stores the text as sent, so both separators can
                    // coexist in the table.
                    jObj["upFileList"] = dr["upFileList"].ToString().Replace('；', ';');

                    results.data.Add(jObj);
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return errMsg;
            }
            results.statusCode = "0000";
            results.success = true;

            return results;
        }

        /// <summary>
        /// 修改大客户用气计划表报
        /// </summary>
        /// <returns></returns>
        public static Object EditLargeUserPlanReport(string type,
            string ID,
            string LargeCustomerID,
            string fillingTime,
            string fillingManID,
            string annualPlan,
            string readme,
            string january,
            string february,
            string march,
            string april,
            string may,
            string june,
            string july,
            string august,
            string september,
            string october,
            string november,
            string december,
            string upFileList)
        {
            // Inserts or updates one plan row holding an annual figure and twelve monthly figures,
            // all passed as strings.
            ProductResults results = new ProductResults() { };
            try
            {
                string errMsg;
                // Nineteen parameters cover every column of both statements, plus @ID for the
                // update's where clause.
                SqlParameter[] param = new SqlParameter[19]{
                    new SqlParameter("@LargeCustomerID", LargeCustomerID),
                    new SqlParameter("@fillingTime", fillingTime),
                    new SqlParameter("@fillingManID", fillingManID),
                    new SqlParameter("@annualPlan", annualPlan),
                    new SqlParameter("@readme", readme),
                    new SqlParameter("@january", january),
                    new SqlParameter("@february", february),
                    new SqlParameter("@march", march),
                    new SqlParameter("@april", april),
                    new SqlParameter("@may", may),
                    new SqlParameter("@june", june),
                    new SqlParameter("@july", july),
                    new SqlParameter("@august", august),
                    new SqlParameter("@september", september),
                    new SqlParameter("@october", october),
                    new SqlParameter("@november", november),
                    new SqlParameter("@december", december),
                    new SqlParameter("@ID", ID),
                    new SqlParameter("@upFileList", upFileList)
                };
                string sql;
                // An empty ID inserts and any other ID overwrites the whole row. Nothing here
                // checks that the twelve months add up to annualPlan, or that one customer has
                // only one plan; whatever the client sends is stored.
                if (string.IsNullOrEmpty(ID))
                {
                    sql = @"insert into " + GetUserPlanTable(type) + @"(LargeCustomerID,fillingTime,fillingManID,annualPlan,readme,january,february,march,april,may,june,july,august,september,october,november,december,upFileList) 
                             values(@LargeCustomerID,@fillingTime,@fillingManID,@annualPlan,@readme,@january,@february,@march,@april,@may,@june,@july,@august,@september,@october,@november,@december,@upFileList);select SCOPE_IDENTITY();";
                }
                else
                {
                    sql = @"update " + GetUserPlanTable(type) + @" set
                                LargeCustomerID=@LargeCustomerID,
                                fillingTime=@fillingTime,
                                fillingManID=@fillingManID,
                                annualPlan=@annualPlan,
                                readme=@readme,
                                january=@january,
                                february=@february,
                                march=@march,
                                april=@april,
                                may=@may,
                                june=@june,
                                july=@july,
                                august=@august,
                                september=@september,
                                october=@october,
                                november=@november,
                                december=@december,
                                upFileList=@upFileList
                             where ID = @ID";
                }
                // The write result is judged only by the helper's error text, giving -1001 on
                // failure; thrown exceptions give -1003.
                object obj = DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.GetConnString("gas"), param, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.errMsg = errMsg;
                    results.statusCode = "-1001";
                    results.success = false;

                    return results;
                }
            }
            catch (Exception ex)
            {
                results.errMsg = ex.Message;
                results.statusCode = "-1003";
                results.success = false;

                return results;
            }

            results.success = true;
            return results;
        }

        /// <summary>
        /// 删除大客户用气计划表报
        /// </summary>
        /// <returns></returns>
        public static Object DeleteLargeUserPlanReport(string type, string ID)
        {
            // Deletes one plan row by parameterised ID, with the usual -1001 and -1002 failure
            // codes.
            ProductResults results = new ProductResults() { };
            try
            {
                string errMsg;
                SqlParameter[] param = new SqlParameter[]
                {
                    new SqlParameter("@ID",ID)
                };
                // The table is resolved through GetUserPlanTable, so type must be the key used
                // when the row was written; any other key targets a different table, or
                // LargeCustomer_Plan by fallback.
                string sql = @"delete " + GetUserPlanTable(type) + @" where ID = @ID";
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.GetConnString("gas"), param, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.errMsg = errMsg;
                    results.statusCode = "-1001";
                    results.success = false;

                    return results;
                }
            }
            catch (Exception ex)
            {
                results.errMsg = ex.Message;
                results.statusCode = "-1002";
                results.success = false;

                return results;
            }

            results.success = true;
            return results;
        }

        /// <summary>
        /// 获取气源用气计划月报
        /// </summary>
        /// <returns></returns>
        public static Object GetSuppilerPlanList()
        {
            ProductResults<JObject> results = new ProductResults<JObject>() { };
            // Supplier plans live in the single table Supplier_Plan and point at suppliers through
            // supplierID, so unlike the customer plans no type key is involved.
            string sql = @"select * from Supplier_Plan";
            string errMsg = "";
            System.Data.DataTable table = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                results.errMsg = errMsg;
                results.statusCode = "-1001";
                results.success = false;

                return results;
            }

            try
            {
                // Unlike GetLargeUserPlanReport, no upFileList is read, and the supplier plan
                // statements below do not write that column either.
                foreach (System.Data.DataRow dr in table.Rows)
                {
                    JObject jObj = new JObject();
                    jObj["ID"] = dr["ID"].ToString();
                    jObj["supplierID"] = dr["supplierID"].ToString();
                    jObj["fillingTime"] = dr["fillingTime"].ToString();
                    jObj["fillingManID"] = dr["fillingManID"].ToString();
                    jObj["annualPlan"] = dr["annualPlan"].ToString();
                    jObj["readme"] = dr["readme"].ToString();
                    jObj["january"] = dr["january"].ToString();
                    jObj["february"] = dr["february"].ToString();
                    jObj["march"] = dr["march"].ToString();
                    jObj["april"] = dr["april"].ToString();
                    jObj["may"] = dr["may"].ToString();
                    jObj["june"] = dr["june"].ToString();
                    jObj["july"] = dr["july"].ToString();
                    jObj["august"] = dr["august"].ToString();
                    jObj["september"] = dr["september"].ToString();
                    jObj["october"] = dr["october"].ToString();
                    jObj["november"] = dr["november"].ToString();
                    jObj["december"] = dr["december"].ToString();

                    results.data.Add(jObj);
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return errMsg;
            }
            results.statusCode = "0000";
            results.success = true;

            return results;
        }

        /// <summary>
        /// 修改气源用气计划月报
        /// </summary>
        /// <returns></returns>
        public static Object EditSuppilerPlan(string ID,
            string supplierID,
            string fillingTime,
            string fillingManID,
            string annualPlan,
            string readme,
            string january,
            string february,
            string march,
            string april,
            string may,
            string june,
            string july,
            string august,
            string september,
            string october,
            string november,
            string december)
        {
            // Same insert-or-update pattern as EditLargeUserPlanReport, but against Supplier_Plan
            // with supplierID in place of LargeCustomerID.
            ProductResults results = new ProductResults() { };
            try
            {
                string errMsg;
                // Eighteen parameters: supplierID, the filling details, the annual plan, twelve
                // months and @ID. supplierID is not checked against supplier here, so any
                // reference rule is left to the database.
                SqlParameter[] param = new SqlParameter[18]{
                    new SqlParameter("@supplierID", supplierID),
                    new SqlParameter("@fillingTime", fillingTime),
                    new SqlParameter("@fillingManID", fillingManID),
                    new SqlParameter("@annualPlan", annualPlan),
                    new SqlParameter("@readme", readme),
                    new SqlParameter("@january", january),
                    new SqlParameter("@february", february),
                    new SqlParameter("@march", march),
                    new SqlParameter("@april", april),
                    new SqlParameter("@may", may),
                    new SqlParameter("@june", june),
                    new SqlParameter("@july", july),
                    new SqlParameter("@august", august),
                    new SqlParameter("@september", september),
                    new SqlParameter("@october", october),
                    new SqlParameter("@november", november),
                    new SqlParameter("@december", december),
                    new SqlParameter("@ID", ID)
                };
                string sql;
                // An empty ID inserts a new plan; otherwise the row with that ID is overwritten in
                // full with the values sent, so a partial edit needs the unchanged fields as well.
                if (string.IsNullOrEmpty(ID))
                {
                    sql = @"insert into Supplier_Plan(supplierID,fillingTime,fillingManID,annualPlan,readme,january,february,march,april,may,june,july,august,september,october,november,december) 
                             values(@supplierID,@fillingTime,@fillingManID,@annualPlan,@readme,@january,@february,@march,@april,@may,@june,@july,@august,@september,@october,@november,@december);select SCOPE_IDENTITY();";
                }
                else
                {
                    sql = @"update Supplier_Plan set
                                supplierID=@supplierID,
                                fillingTime=@fillingTime,
                                fillingManID=@fillingManID,
                                annualPlan=@annualPlan,
                                readme=@readme,
                                january=@january,
                                february=@february,
                                march=@march,
                                april=@april,
                                may=@may,
                                june=@june,
                                july=@july,
                                august=@august,
                                september=@september,
                                october=@october,
                                november=@november,
                                december=@december
                             where ID = @ID";
                }
                object obj = DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.GetConnString("gas"), param, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.errMsg = errMsg;
                    results.statusCode = "-1001";
                    results.success = false;

                    return results;
                }
            }
            catch (Exception ex)
            {
                results.errMsg = ex.Message;
                results.statusCode = "-1003";
                results.success = false;

                return results;
            }

            results.success = true;
            return results;
        }

        /// <summary>
        /// 删除气源用气计划月报
        /// </summary>
        /// <returns></returns>
        public static Object DeleteSuppilerPlan(string ID)
        {
            // Removes one supplier plan by ID; the supplier row itself is untouched.
            ProductResults results = new ProductResults() { };
            try
            {
                string errMsg;
                SqlParameter[] param = new SqlParameter[]
                {
                    new SqlParameter("@ID",ID)
                };
                string sql = @"delete Supplier_Plan where ID = @ID";
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.GetConnString("gas"), param, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.errMsg = errMsg;
                    results.statusCode = "-1001";
                    results.success = false;

                    return results;
                }
            }
            catch (Exception ex)
            {
                results.errMsg = ex.Message;
                results.statusCode = "-1002";
                results.success = false;

                return results;
            }

            results.success = true;
            return results;
        }

        /// <summary>
        /// 用气量修改
        /// </summary>
        /// <param name="type"></param>
        /// <param name="ID"></param>
        /// <param name="userNo"></param>
        /// <param name="meterNo"></param>
        /// <param name="readTime"></param>
        /// <param name="reader"></param>
        /// <param name="endMark"></param>
        /// <param name="shouldCharge"></param>
        /// <param name="userName"></param>
        /// <param name="heatStation"></param>
        /// <returns></returns>
        public static Object UpdateLargeGas(string type,
            string ID,
            string userNo,
            string meterNo,
            string readTime,
            string reader,
            string endMark,
            string shouldCharge,
            string userName,
            string heatStation,
            string useGasVolume,
            string useLine)
        {
            // Records one meter reading in the usage table for the kind, inserting or updating
            // through a single MERGE. Unlike the Edit methods, the statement is assembled as text
            // with each value quoted through EscapeSql, not bound as SqlParameters, and this
            // method has no try/catch of its own, so an exception from the helpers leaves it.
            ProductResults<JObject> results = new ProductResults<JObject>() { };
            string errMsg;
            // The reader's ID is looked up in FLOW_USERS by exact name match, using the helper
            // overload that takes no connection string. DBTool.ToInt converts the result, and that
            // number is stored in ReaderID alongside the reader name.
            int readerID = DBTool.ToInt(DataBaseHelper.ExecuteScalar(@"select 用户ID from FLOW_USERS where 名称='" + EscapeSql(reader) + "'"));
            string sql = "";
            // rl adds heatStation to the source row, the update list and the insert list; every
            // other kind uses the same statement without it.
            if (type.Equals("rl"))
            {
                // The source t2 is a one-row select of quoted literals, so every value, ReaderID
                // included, reaches the server as string text; with reader set to a'b the fragment
                // becomes 'a''b' Reader. The join on t1.ID = t2.ID picks the branch: a matching
                // row is updated in place, otherwise a row is inserted without an ID column.
                sql = "merge into " + GetUseGasTable(type) + " t1 " +
                     string.Format("using (select '{0}' UserNo,'{1}' meterNo,'{2}' ReadTime,'{3}' Reader,'{4}' ReaderID,'{5}' EndMark,'{6}' ShouldCharge,'{7}' ID,'{8}' heatStation,'{9}' userName,'{10}' useGasVolume ,'{11}' useLine) as t2 ", EscapeSql(userNo), EscapeSql(meterNo), EscapeSql(readTime), EscapeSql(reader), readerID, EscapeSql(endMark), EscapeSql(shouldCharge), EscapeSql(ID), EscapeSql(heatStation), EscapeSql(userName), EscapeSql(useGasVolume), EscapeSql(useLine)) +
                     @"on t1.ID = t2.ID when matched then update set t1.UserNo = t2.UserNo,t1.meterNo = t2.meterNo,t1.ReadTime = t2.ReadTime,t1.Reader = t2.Reader,t1.ReaderID = t2.ReaderID,t1.EndMark = t2.EndMark,t1.ShouldCharge = t2.ShouldCharge,t1.heatStation = t2.heatStation,t1.userName = t2.userName,t1.useGasVolume=t2.useGasVolume,t1.useLine=t2.useLine when not matched then insert(UserNo, meterNo, ReadTime, Reader, ReaderID, EndMark, ShouldCharge,heatStation, userName, useGasVolume,useLine) values(t2.UserNo, t2.meterNo, t2.ReadTime, t2.Reader, t2.ReaderID, t2.EndMark, t2.ShouldCharge,t2.heatStation,t2.userName,t2.useGasVolume,t2.useLine);";
            }
            else
            {
                sql = "merge into " + GetUseGasTable(type) + " t1 " +
                     string.Format("using (select '{0}' UserNo,'{1}' meterNo,'{2}' ReadTime,'{3}' Reader,'{4}' ReaderID,'{5}' EndMark,'{6}' ShouldCharge,'{7}' ID,'{8}' userName,'{9}' useGasVolume ,'{10}' useLine) as t2 ", EscapeSql(userNo), EscapeSql(meterNo), EscapeSql(readTime), EscapeSql(reader), readerID, EscapeSql(endMark), EscapeSql(shouldCharge), EscapeSql(ID), EscapeSql(userName), EscapeSql(useGasVolume), EscapeSql(useLine)) +
                     @"on t1.ID = t2.ID when matched then update set t1.UserNo = t2.UserNo,t1.meterNo = t2.meterNo,t1.ReadTime = t2.ReadTime,t1.Reader = t2.Reader,t1.ReaderID = t2.ReaderID,t1.EndMark = t2.EndMark,t1.ShouldCharge = t2.ShouldCharge,t1.userName = t2.userName,t1.useGasVolume=t2.useGasVolume,t1.useLine=t2.useLine when not matched then insert(UserNo, meterNo, ReadTime, Reader, ReaderID, EndMark, ShouldCharge, userName, useGasVolume,useLine) values(t2.UserNo, t2.meterNo, t2.ReadTime, t2.Reader, t2.ReaderID, t2.EndMark, t2.ShouldCharge,t2.userName,t2.useGasVolume,t2.useLine);";
            }
            // A count below 1 and a non-empty errMsg both mean failure. In the first case errMsg
            // may be empty, so the -1001 status and success flag are the reliable signals.
            int result = DataBaseHelper.ExecuteNonQuery(sql, ConnectionStringManager.GetConnString("gas"), out errMsg);
            if (result < 1 || !string.IsNullOrEmpty(errMsg))
            {
                results.errMsg = errMsg;
                results.statusCode = "-1001";
                results.success = false;
                return results;
            }
            results.statusCode = "0000";
            results.success = true;

            return results;
        }

        /// <summary>
        /// 用气量列表
        /// </summary>
        /// <param name="type"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="query"></param>
        /// <returns></returns>
        public static Object GetLargeGasList(string type, string startTime, string endTime, string query)
        {
            ProductResults<JObject> results = new ProductResults<JObject>() { };
            try
            {
                string errMsg = "";
                // Starting from where 1=1 lets each optional filter begin with and, whichever
                // others are present.
                string sql = "select * from " + GetUseGasTable(type) + " where 1=1";
                // The date range applies only when both ends are given; a single bound is ignored.
                // Each bound is treated as a day: startTime gets 00:00:00 and endTime 23:59:59
                // appended, so readings on both end days are included.
                if (!string.IsNullOrWhiteSpace(startTime) && !string.IsNullOrWhiteSpace(endTime))
                {
                    sql += " and (ReadTime>='" + EscapeSql(startTime) + " 00:00:00' and ReadTime<='" + EscapeSql(endTime) + " 23:59:59')";
                }
                if (!string.IsNullOrWhiteSpace(query))
                {
                    // query matches as a substring of either userName or userNo. A % or _ inside
                    // it keeps its LIKE meaning, because EscapeSql touches only single quotes.
                    sql += " and (userName like '%" + EscapeSql(query) + "%' or userNo like '%" + EscapeSql(query) + "%')";
                }
                System.Data.DataTable table = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.errMsg = errMsg;
                    results.statusCode = "-1001";
                    results.success = false;
                    return results;
                }
                foreach (System.Data.DataRow dr in table.Rows)
                {
                    JObject jObject = new JObject();
                    jObject["ID"] = dr["ID"].ToString();
                    jObject["userNo"] = dr["UserNo"].ToString();
                    jObject["meterNo"] = dr["meterNo"].ToString();
                    // ReadTime is parsed back from its text with the current culture and cut to
                    // yyyy-MM-dd. A NULL ReadTime yields an empty string, which DateTime.Parse
                    // rejects, so one such row ends the whole read in the catch below.
                    jObject["readTime"] = DateTime.Parse(dr["ReadTime"].ToString()).ToString("yyyy-MM-dd");
                    jObject["reader"] = dr["Reader"].ToString();
                    jObject["endMark"] = dr["EndMark"].ToString();
                    jObject["shouldCharge"] = dr["ShouldCharge"].ToString();
                    jObject["userName"] = dr["userName"].ToString();
                    jObject["useLine"] = dr["Useline"].ToString();
                    // As in GetLargeUserList, only the rl usage table is read for heatStation, and
                    // a null type throws here once a row exists.
                    if (type.Equals("rl"))
                    {
                        jObject["heatStation"] = dr["heatStation"].ToString();
                    }
                    jObject["useGasVolume"] = dr["useGasVolume"].ToString();
                    results.data.Add(jObject);
                }
            }
            catch (Exception ex)
            {
                // Unlike most list readers, an exception here comes back as the results object,
                // with success false and the message; statusCode is not assigned on this path.
                results.success = false;
                results.errMsg = ex.Message;
                return results;
            }
            results.statusCode = "0000";
            results.success = true;
            return results;
        }

        /// <summary>
        /// 获取短期预测用气计划
        /// </summary>
        /// <returns></returns>
        public static Object GetWeeklyPredictGasPlan(string startTime, string endTime)
        {
            ProductResults<JObject> results = new ProductResults<JObject>() { };

            string errMsg;
            string sqlStr = "";
            // Each bound is optional and independent: a start alone gives fillingTime at or after
            // it, an end alone gives at or before it, and neither returns all of Daily_Plan. The
            // strings are compared as given, without the times of day that GetLargeGasList
            // appends.
            if (!string.IsNullOrWhiteSpace(startTime))
            {
                sqlStr += " and fillingTime>='" + EscapeSql(startTime) + "'";
            }
            if (!string.IsNullOrWhiteSpace(endTime))
            {
                sqlStr += " and fillingTime<='" + EscapeSql(endTime) + "'";
            }
            // The filter text sits after where 1=1 so an empty sqlStr still leaves valid SQL.
            string sql = @"select * from Daily_Plan where 1=1 " + sqlStr;
            System.Data.DataTable table = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                results.errMsg = errMsg;
                results.statusCode = "-1001";
                results.success = false;

                return results;
            }

            try
            {
                foreach (System.Data.DataRow dr in table.Rows)
                {
                    // Each row carries yesterday's supply and inlet, today's plan, six following
                    // days (day1Plan to day6Plan), readme and the three yesterdaySto figures, all
                    // sent as strings.
                    JObject jObj = new JObject();
                    jObj["ID"] = dr["ID"].ToString();
                    jObj["yesterdaySupply"] = dr["yesterdaySupply"].ToString();
                    jObj["yesterdayInlet"] = dr["yesterdayInlet"].ToString();
                    jObj["fillingTime"] = dr["fillingTime"].ToString();
                    jObj["fillingMan"] = dr["fillingMan"].ToString();
                    jObj["todayPlan"] = dr["todayPlan"].ToString();
                    jObj["day1Plan"] = dr["day1Plan"].ToString();
                    jObj["day2Plan"] = dr["day2Plan"].ToString();
                    jObj["day3Plan"] = dr["day3Plan"].ToString();
                    jObj["day4Plan"] = dr["day4Plan"].ToString();
                    jObj["day5Plan"] = dr["day5Plan"].ToString();
                    jObj["day6Plan"] = dr["day6Plan"].ToString();
                    jObj["readme"] = dr["readme"].ToString();
                    jObj["yesterdayStoCNG"] = dr["yesterdayStoCNG"].ToString();
                    jObj["yesterdayStoLNG"] = dr["yesterdayStoLNG"].ToString();
                    jObj["yesterdayStoPIPE"] = dr["yesterdayStoPIPE"].ToString();

                    results.data.Add(jObj);
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return errMsg;
            }
            results.statusCode = "0000";
            results.success = true;

            return results;
        }

        /// <summary>
        /// 修改短期用气预测计划
        /// </summary>
        /// <returns></returns>
        public static Object EditWeeklyPredictGasPlan(string ID,
            string yesterdaySupply,
            string yesterdayInlet,
            string fillingTime,
            string fillingMan,
            string todayPlan,
            string day1Plan,
            string day2Plan,
            string day3Plan,
            string day4Plan,
            string day5Plan,
            string day6Plan,
            string readme,
            string yesterdayStoCNG,
            string yesterdayStoLNG,
            string yesterdayStoPIPE)
        {
            // Same insert-or-update pattern over Daily_Plan; the client names match the column
            // names one for one, so no renaming takes place.
            ProductResults results = new ProductResults() { };
            try
            {
                string errMsg;
                // Sixteen parameters: the insert uses fifteen, and the update also binds @ID in
                // its where clause. Nothing here prevents two rows with the same fillingTime, so a
                // date-range read can return several plans for one day.
                SqlParameter[] param = new SqlParameter[16]{
                    new SqlParameter("@yesterdaySupply", yesterdaySupply),
                    new SqlParameter("@yesterdayInlet", yesterdayInlet),
                    new SqlParameter("@fillingTime", fillingTime),
                    new SqlParameter("@fillingMan", fillingMan),
                    new SqlParameter("@todayPlan", todayPlan),
                    new SqlParameter("@day1Plan", day1Plan),
                    new SqlParameter("@day2Plan", day2Plan),
                    new SqlParameter("@day3Plan", day3Plan),
                    new SqlParameter("@day4Plan", day4Plan),
                    new SqlParameter("@day5Plan", day5Plan),
                    new SqlParameter("@day6Plan", day6Plan),
                    new SqlParameter("@readme", readme),
                    new SqlParameter("@yesterdayStoCNG", yesterdayStoCNG),
                    new SqlParameter("@yesterdayStoLNG", yesterdayStoLNG),
                    new SqlParameter("@yesterdayStoPIPE", yesterdayStoPIPE),
                    new SqlParameter("@ID", ID)
                };
                string sql;
                if (string.IsNullOrEmpty(ID))
                {
                    sql = @"insert into Daily_Plan(yesterdaySupply,yesterdayInlet,fillingTime,fillingMan,todayPlan,day1Plan,day2Plan,day3Plan,day4Plan,day5Plan,day6Plan,readme,yesterdayStoCNG,yesterdayStoLNG,yesterdayStoPIPE) 
                             values(@yesterdaySupply,@yesterdayInlet,@fillingTime,@fillingMan,@todayPlan,@day1Plan,@day2Plan,@day3Plan,@day4Plan,@day5Plan,@day6Plan,@readme,@yesterdayStoCNG,@yesterdayStoLNG,@yesterdayStoPIPE);select SCOPE_IDENTITY();";
                }
                else
                {
                    sql = @"update Daily_Plan set
                                yesterdaySupply=@yesterdaySupply,
                                yesterdayInlet=@yesterdayInlet,
                                fillingTime=@fillingTime,
                                fillingMan=@fillingMan,
                                todayPlan=@todayPlan,
                                day1Plan=@day1Plan,
                                day2Plan=@day2Plan,
                                day3Plan=@day3Plan,
                                day4Plan=@day4Plan,
                                day5Plan=@day5Plan,
                                day6Plan=@day6Plan,
                                readme=@readme,
                                yesterdayStoCNG=@yesterdayStoCNG,
                                yesterdayStoLNG=@yesterdayStoLNG,
                                yesterdayStoPIPE=@yesterdayStoPIPE
                             where ID = @ID";
                }
                object obj = DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.GetConnString("gas"), param, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.errMsg = errMsg;
                    results.statusCode = "-1001";
                    results.success = false;

                    return results;
                }
            }
            catch (Exception ex)
            {
                results.errMsg = ex.Message;
                results.statusCode = "-1003";
                results.success = false;

                return results;
            }

            results.success = true;
            return results;
        }

        /// <summary>
        /// 删除短期用气预测计划
        /// </summary>
        /// <returns></returns>
        public static Object DeleteWeeklyPredictGasPlan(string ID)
        {
            // Removes one Daily_Plan row by ID under the same -1001 and -1002 conventions as the
            // other deletes.
            ProductResults results = new ProductResults() { };
            try
            {
                string errMsg;
                SqlParameter[] param = new SqlParameter[]
                {
                    new SqlParameter("@ID",ID)
                };
                string sql = @"delete Daily_Plan where ID = @ID";
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.GetConnString("gas"), param, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.errMsg = errMsg;
                    results.statusCode = "-1001";
                    results.success = false;

                    return results;
                }
            }
            catch (Exception ex)
            {
                results.errMsg = ex.Message;
                results.statusCode = "-1002";
                results.success = false;

                return results;
            }

            results.success = true;
            return results;
        }

        /// <summary>
        /// 获取每日进气量
        /// </summary>
        /// <returns></returns>
        public static Object GetDailyInLet(string startTime, string endTime)
        {
            ProductResults<JObject> results = new ProductResults<JObject>();

            string errMsg;
            string sqlStr = "";
            if (!string.IsNullOrWhiteSpace(startTime))
            {
                // Same independent optional fillingTime bounds as GetWeeklyPredictGasPlan, applied
                // here to Daily_Inlet.
                sqlStr += " and fillingTime>='" + EscapeSql(startTime) + "'";
            }
            if (!string.IsNullOrWhiteSpace(endTime))
            {
                sqlStr += " and fillingTime<='" + EscapeSql(endTime) + "'";
            }
            string sql = @"select * from Daily_Inlet where 1=1 " + sqlStr;
            System.Data.DataTable table = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                results.errMsg = errMsg;
                results.statusCode = "-1001";
                results.success = false;

                return results;
            }

            try
            {
                foreach (System.Data.DataRow dr in table.Rows)
                {
                    JObject jObj = new JObject();
                    // name, gasType and gasline are copies stored on each inlet row by
                    // EditDailyInLet, not joined from supplier at read time, so they keep the
                    // values they had when the row was saved.
                    jObj["ID"] = dr["ID"].ToString();
                    jObj["supplierID"] = dr["supplierID"].ToString();
                    jObj["fillingTime"] = dr["fillingTime"].ToString();
                    jObj["fillingMan"] = dr["fillingMan"].ToString();
                    jObj["yesterdayInlet"] = dr["yesterdayInlet"].ToString();
                    jObj["tomorrowReply"] = dr["tomorrowReply"].ToString();
                    jObj["gasType"] = dr["gasType"].ToString();
                    jObj["readme"] = dr["readme"].ToString();
                    jObj["name"] = dr["name"].ToString();
                    jObj["gasline"] = dr["gasline"].ToString();

                    results.data.Add(jObj);
                }
                // When the range holds no inlet rows, a blank template is returned instead, with
                // one object per supplier. For example, three suppliers and an empty range give
                // three objects, each with zero inlet and zero reply.
                if (results.data.Count == 0)
                {
                    sql = @"select * from supplier";
                    table = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), out errMsg);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        results.errMsg = errMsg;
                        // A failure of this fallback query uses -1002, which separates it from the
                        // -1001 of the first query.
                        results.statusCode = "-1002";
                        results.success = false;

                        return results;
                    }

                    foreach (System.Data.DataRow dr in table.Rows)
                    {
                        JObject jObj = new JObject();
                        // supplierID takes the supplier's own ID, and no ID key is set. Sent back
                        // through EditDailyInLetList, each entry is therefore inserted;
                        // fillingTime, fillingMan and readme are absent too and have to be added
                        // by the client, because that method reads them without a null check.
                        jObj["supplierID"] = dr["ID"].ToString();
                        jObj["name"] = dr["name"].ToString();
                        jObj["gasline"] = dr["gasline"].ToString();
                        // These are numeric JSON zeros, while stored rows send the same keys as
                        // strings, so clients see both forms.
                        jObj["yesterdayInlet"] = 0;
                        jObj["tomorrowReply"] = 0;
                        jObj["gasType"] = dr["gasType"].ToString();

                        results.data.Add(jObj);
                    }
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return errMsg;
            }
            results.statusCode = "0000";
            results.success = true;

            return results;
        }

        /// <summary>
        /// 修改每日进气量
        /// </summary>
        /// <returns></returns>
        public static Object EditDailyInLetList(string datas)
        {
            ProductResults results = new ProductResults() { };
            try
            {
                // datas must be a JSON array of objects. Text that is not an array throws during
                // deserialization, and an element that is not an object throws at the foreach
                // cast; either way the error comes back as -1003.
                JArray jList = JsonConvert.DeserializeObject<JArray>(datas);
                foreach (JObject j in jList)
                {
                    // A missing ID becomes "" and therefore an insert. Every other key must be
                    // present, or .ToString() on null throws, which stops the loop. Rows already
                    // saved before that point stay saved. A database error on one row stops the
                    // batch, and that row's failed result is returned.
                    ProductResults rowResult = EditDailyInLet(j["ID"] == null ? "" : j["ID"].ToString(),
                        j["supplierID"].ToString(),
                        j["fillingTime"].ToString(),
                        j["fillingMan"].ToString(),
                        j["yesterdayInlet"].ToString(),
                        j["tomorrowReply"].ToString(),
                        j["gasType"].ToString(),
                        j["readme"].ToString(),
                        j["name"].ToString(),
                        j["gasline"].ToString()) as ProductResults;
                    // EditDailyInLet returns a ProductResults typed as Object; the as cast
                    // recovers it, and the null check only guards that cast.
                    if (rowResult != null && rowResult.success == false)
                    {
                        return rowResult;
                    }
                }
            }
            catch (Exception ex)
            {
                results.errMsg = ex.Message;
                results.statusCode = "-1003";
                results.success = false;

                return results;
            }

            // Reached once every element has been saved. An empty array also arrives here and
            // reports success without writing anything.
            results.success = true;
            return results;
        }

        /// <summary>
        /// 修改每日进气量
        /// </summary>
        /// <returns></returns>
        public static Object EditDailyInLet(string ID,
            string supplierID,
            string fillingTime,
            string fillingMan,
            string yesterdayInlet,
            string tomorrowReply,
            string gasType,
            string readme,
            string name,
            string gasline)
        {
            // Writes one inlet row and then refreshes derived values by stored procedure;
            // EditDailyInLetList calls it once per array element.
            ProductResults results = new ProductResults() { };
            try
            {
                string errMsg;
                // Ten parameters: the insert uses nine, and the update also binds @ID.
                SqlParameter[] param = new SqlParameter[10]{
                    new SqlParameter("@supplierID", supplierID),
                    new SqlParameter("@fillingTime", fillingTime),
                    new SqlParameter("@fillingMan", fillingMan),
                    new SqlParameter("@yesterdayInlet", yesterdayInlet),
                    new SqlParameter("@tomorrowReply", tomorrowReply),
                    new SqlParameter("@gasType", gasType),
                    new SqlParameter("@readme", readme),
                    new SqlParameter("@ID", ID),
                    new SqlParameter("@name", name),
                    new SqlParameter("@gasline", gasline)
                };
                string sql;
                // A null or empty ID inserts a new inlet row; otherwise the existing row is
                // overwritten with all nine values.
                if (string.IsNullOrEmpty(ID))
                {
                    sql = @"insert into Daily_Inlet(supplierID,fillingTime,fillingMan,yesterdayInlet,tomorrowReply,gasType,readme,name,gasline) 
                             values(@supplierID,@fillingTime,@fillingMan,@yesterdayInlet,@tomorrowReply,@gasType,@readme,@name,@gasline);select SCOPE_IDENTITY();";
                }
                else
                {
                    sql = @"update Daily_Inlet set 
                                supplierID=@supplierID,
                                fillingTime=@fillingTime,
                                fillingMan=@fillingMan,
                                yesterdayInlet=@yesterdayInlet,
                                tomorrowReply=@tomorrowReply,
                                gasType=@gasType,
                                readme=@readme,
                                name=@name,
                                gasline=@gasline
                             where ID = @ID";
                }
                // A helper error on the write returns -1001 before the procedures below run, so
                // they fire only after a write without an error text.
                int count = DataBaseHelper.ExecuteNonQuery(sql, ConnectionStringManager.GetConnString("gas"), param, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.errMsg = errMsg;
                    results.statusCode = "-1001";
                    results.success = false;

                    return results;
                }
                // GetDayDiffValue runs with no parameters on the SCADA connection. Its error text
                // goes into errMsg but is not examined, so the result reflects only the
                // Daily_Inlet write. Through EditDailyInLetList the procedure runs once per saved
                // row, not once per batch.
                DataBaseHelper.ExecuteStoredProcedure("GetDayDiffValue", ConnectionStringManager.SCADAConnectionString, null, out errMsg);
                // On the first day of the month by the server's local clock, GetMonthDiffValue
                // also runs. Comparing the day's text with "1" has the same effect as Day == 1.
                if (DateTime.Now.Day.ToString() == "1")
                {
                    DataBaseHelper.ExecuteStoredProcedure("GetMonthDiffValue", ConnectionStringManager.SCADAConnectionString, null, out errMsg);
                }
            }
            catch (Exception ex)
            {
                results.errMsg = ex.Message;
                results.statusCode = "-1003";
                results.success = false;

                return results;
            }

            results.success = true;
            return results;
        }

        /// <summary>
        /// 删除每日进气量
        /// </summary>
        /// <returns></returns>
        public static Object DeleteDailyInLet(string ID)
        {
            ProductResults results = new ProductResults() { };
            try
            {
                string errMsg;
                SqlParameter[] param = new SqlParameter[]
                {
                    new SqlParameter("@ID",ID)
                };
                // Deleting an inlet row does not rerun the procedures that EditDailyInLet calls
                // after a write.
                string sql = @"delete Daily_Inlet where ID = @ID";
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.GetConnString("gas"), param, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.errMsg = errMsg;
                    results.statusCode = "-1001";
                    results.success = false;

                    return results;
                }
            }
            catch (Exception ex)
            {
                results.errMsg = ex.Message;
                results.statusCode = "-1002";
                results.success = false;

                return results;
            }

            results.success = true;
            return results;
        }

        /// <summary>
        /// 获取应急资源信息列表
        /// </summary>
        /// <returns></returns>
        public static Object GetEmergencyResourcesList()
        {
            ProductResults<JObject> results = new ProductResults<JObject>() { };
            // Reads the whole EmergencyResources table; there is no filter and no ORDER BY, so
            // rows arrive in whatever order the server returns.
            string sql = @"select * from EmergencyResources";
            string errMsg = "";
            System.Data.DataTable table = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                results.errMsg = errMsg;
                results.statusCode = "-1001";
                results.success = false;

                return results;
            }

            try
            {
                foreach (System.Data.DataRow dr in table.Rows)
                {
                    JObject jObj = new JObject();
                    // Column names equal the client keys here, and quantity is sent as text like
                    // every other field.
                    jObj["ID"] = dr["ID"].ToString();
                    jObj["name"] = dr["name"].ToString();
                    jObj["firstLevel"] = dr["firstLevel"].ToString();
                    jObj["secondaryLevel"] = dr["secondaryLevel"].ToString();
                    jObj["quantity"] = dr["quantity"].ToString();
                    jObj["site"] = dr["site"].ToString();
                    jObj["director"] = dr["director"].ToString();
                    jObj["phone"] = dr["phone"].ToString();

                    results.data.Add(jObj);
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return errMsg;
            }
            results.statusCode = "0000";
            results.success = true;

            return results;
        }

        /// <summary>
        /// 修改应急资源信息列表
        /// </summary>
        /// <returns></returns>
        public static Object EditEmergencyResources(string ID,
            string name,
            string firstLevel,
            string secondaryLevel,
            string quantity,
            string site,
            string director,
            string phone)
        {
            // Same insert-or-update pattern over EmergencyResources, with seven data fields plus
            // ID.
            ProductResults results = new ProductResults() { };
            try
            {
                string errMsg;
                // Eight parameters; the insert references seven, and @ID serves only the update's
                // where clause.
                SqlParameter[] param = new SqlParameter[8]{
                    new SqlParameter("@name", name),
                    new SqlParameter("@firstLevel", firstLevel),
                    new SqlParameter("@secondaryLevel", secondaryLevel),
                    new SqlParameter("@quantity", quantity),
                    new SqlParameter("@site", site),
                    new SqlParameter("@director", director),
                    new SqlParameter("@phone", phone),
                    new SqlParameter("@ID", ID)
                };
                string sql;
                // An empty ID inserts; otherwise every field of the matching row is replaced with
                // the values sent.
                if (string.IsNullOrEmpty(ID))
                {
                    sql = @"insert into EmergencyResources(name,firstLevel,secondaryLevel,quantity,site,director,phone) values(@name,@firstLevel,@secondaryLevel,@quantity,@site,@director,@phone);select SCOPE_IDENTITY();";
                }
                else
                {
                    sql = @"update EmergencyResources set name=@name,firstLevel=@firstLevel,secondaryLevel=@secondaryLevel,quantity=@quantity,site=@site,director=@director,phone=@phone where ID = @ID";
                }
                object obj = DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.GetConnString("gas"), param, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.errMsg = errMsg;
                    results.statusCode = "-1001";
                    results.success = false;

                    return results;
                }
            }
            catch (Exception ex)
            {
                results.errMsg = ex.Message;
                results.statusCode = "-1003";
                results.success = false;

                return results;
            }

            results.success = true;
            return results;
        }

        /// <summary>
        /// 删除应急资源信息列表
        /// </summary>
        /// <returns></returns>
        public static Object DeleteEmergencyResources(string ID)
        {
            ProductResults results = new ProductResults() { };
            try
            {
                string errMsg;
                SqlParameter[] param = new SqlParameter[]
                {
                    new SqlParameter("@ID",ID)
                };
                // Removes one EmergencyResources row by ID.
                string sql = @"delete EmergencyResources where ID = @ID";
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.GetConnString("gas"), param, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.errMsg = errMsg;
                    results.statusCode = "-1001";
                    results.success = false;

                    return results;
                }
            }
            catch (Exception ex)
            {
                results.errMsg = ex.Message;
                results.statusCode = "-1002";
                results.success = false;

                return results;
            }

            results.success = true;
            return results;
        }

        /// <summary>
        /// 获取文件信息列表
        /// </summary>
        /// <returns></returns>
        public static Object GetFlieList()
        {
            ProductResults<JObject> results = new ProductResults<JObject>() { };
            // Reads all EmergencyFile rows; enclosureUrl and fileId pass through unchanged, and
            // editTime goes out through ToString, so its text follows the server culture if the
            // column holds a date.
            string sql = @"select * from EmergencyFile";
            string errMsg = "";
            System.Data.DataTable table = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                results.errMsg = errMsg;
                results.statusCode = "-1001";
                results.success = false;

                return results;
            }

            try
            {
                foreach (System.Data.DataRow dr in table.Rows)
                {
                    JObject jObj = new JObject();
                    jObj["ID"] = dr["ID"].ToString();
                    jObj["name"] = dr["name"].ToString();
                    jObj["type"] = dr["type"].ToString();
                    jObj["summary"] = dr["summary"].ToString();
                    jObj["enclosureUrl"] = dr["enclosureUrl"].ToString();
                    jObj["remark"] = dr["remark"].ToString();
                    jObj["editTime"] = dr["editTime"].ToString();
                    jObj["Editor"] = dr["Editor"].ToString();
                    jObj["fileId"] = dr["fileId"].ToString();

                    results.data.Add(jObj);
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return errMsg;
            }
            results.statusCode = "0000";
            results.success = true;

            return results;
        }

        /// <summary>
        /// 修改文件信息列表
        /// </summary>
        /// <returns></returns>
        public static Object EditFlie(string ID,
            string name,
            string type,
            string summary,
            string enclosureUrl,
            string remark,
            string editTime,
            string Editor,
            string fileId)
        {
            // Same insert-or-update pattern over EmergencyFile.
            ProductResults results = new ProductResults() { };
            try
            {
                string errMsg;
                // editTime and Editor are whatever the caller supplies; neither is set here, so
                // the stored time is the client's value.
                SqlParameter[] param = new SqlParameter[9]{
                    new SqlParameter("@name", name),
                    new SqlParameter("@type", type),
                    new SqlParameter("@summary", summary),
                    new SqlParameter("@enclosureUrl", enclosureUrl),
                    new SqlParameter("@remark", remark),
                    new SqlParameter("@editTime", editTime),
                    new SqlParameter("@Editor", Editor),
                    new SqlParameter("@ID", ID),
                    new SqlParameter("@fileId", fileId)
                };
                string sql;
                // An empty ID inserts a new file record; any other ID overwrites that record's
                // eight fields.
                if (string.IsNullOrEmpty(ID))
                {
                    sql = @"insert into EmergencyFile(name,type,summary,enclosureUrl,remark,editTime,Editor,fileId) values(@name,@type,@summary,@enclosureUrl,@remark,@editTime,@Editor,@fileId);select SCOPE_IDENTITY();";
                }
                else
                {
                    sql = @"update EmergencyFile set name=@name,type=@type,summary=@summary,enclosureUrl=@enclosureUrl,remark=@remark,editTime=@editTime,Editor=@Editor,fileId=@fileId where ID = @ID";
                }
                object obj = DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.GetConnString("gas"), param, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.errMsg = errMsg;
                    results.statusCode = "-1001";
                    results.success = false;

                    return results;
                }
            }
            catch (Exception ex)
            {
                results.errMsg = ex.Message;
                results.statusCode = "-1003";
                results.success = false;

                return results;
            }

            results.success = true;
            return results;
        }

        /// <summary>
        /// 删除文件信息列表
        /// </summary>
        /// <returns></returns>
        public static Object DeleteFlie(string ID)
        {
            ProductResults results = new ProductResults() { };
            try
            {
                string errMsg;
                SqlParameter[] param = new SqlParameter[]
                {
                    new SqlParameter("@ID",ID)
                };
                // Only the EmergencyFile row is removed; nothing here touches what enclosureUrl or
                // fileId refer to.
                string sql = @"delete EmergencyFile where ID = @ID";
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.GetConnString("gas"), param, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.errMsg = errMsg;
                    results.statusCode = "-1001";
                    results.success = false;

                    return results;
                }
            }
            catch (Exception ex)
            {
                results.errMsg = ex.Message;
                results.statusCode = "-1002";
                results.success = false;

                return results;
            }

            results.success = true;
            return results;
        }

        /// <summary>
        /// 获取应急队伍信息列表
        /// </summary>
        /// <returns></returns>
        public static Object GetEmergencyResponseTeamList()
        {
            ProductResults<JObject> results = new ProductResults<JObject>() { };
            // Reads all EmergencyResponseTeam rows, with no filter or ordering.
            string sql = @"select * from EmergencyResponseTeam";
            string errMsg = "";
            System.Data.DataTable table = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                results.errMsg = errMsg;
                results.statusCode = "-1001";
                results.success = false;

                return results;
            }

            try
            {
                foreach (System.Data.DataRow dr in table.Rows)
                {
                    JObject jObj = new JObject();
                    jObj["ID"] = dr["ID"].ToString();
                    jObj["name"] = dr["name"].ToString();
                    // The contents column is exposed as content, and EditEmergencyResponseTeam
                    // maps @content back to contents.
                    jObj["content"] = dr["contents"].ToString();
                    jObj["leader"] = dr["leader"].ToString();
                    jObj["phone"] = dr["phone"].ToString();
                    // members is one stored text value, returned as stored; its internal format is
                    // whatever the client wrote.
                    jObj["members"] = dr["members"].ToString();

                    results.data.Add(jObj);
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return errMsg;
            }
            results.statusCode = "0000";
            results.success = true;

            return results;
        }

        /// <summary>
        /// 修改应急队伍信息列表
        /// </summary>
        /// <returns></returns>
        public static Object EditEmergencyResponseTeam(string ID,
            string name,
            string content,
            string leader,
            string phone,
            string members)
        {
            ProductResults results = new ProductResults() { };
            try
            {
                string errMsg;
                // Six parameters: five fields and @ID. @content writes the contents column in both
                // statements.
                SqlParameter[] param = new SqlParameter[6]{
                    new SqlParameter("@name", name),
                    new SqlParameter("@content", content),
                    new SqlParameter("@leader", leader),
                    new SqlParameter("@phone", phone),
                    new SqlParameter("@members", members),
                    new SqlParameter("@ID", ID)
                };
                string sql;
                // An empty ID inserts a team; otherwise all five fields of the matching team are
                // replaced.
                if (string.IsNullOrEmpty(ID))
                {
                    sql = @"insert into EmergencyResponseTeam(name,contents,leader,phone,members) values(@name,@content,@leader,@phone,@members);select SCOPE_IDENTITY();";
                }
                else
                {
                    sql = @"update EmergencyResponseTeam set name=@name,contents=@content,leader=@leader,phone=@phone,members=@members where ID = @ID";
                }
                object obj = DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.GetConnString("gas"), param, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.errMsg = errMsg;
                    results.statusCode = "-1001";
                    results.success = false;

                    return results;
                }
            }
            catch (Exception ex)
            {
                results.errMsg = ex.Message;
                results.statusCode = "-1003";
                results.success = false;

                return results;
            }

            results.success = true;
            return results;
        }

        /// <summary>
        /// 删除应急队伍信息列表
        /// </summary>
        /// <returns></returns>
        public static Object DeleteEmergencyResponseTeam(string ID)
        {
            ProductResults results = new ProductResults() { };
            try
            {
                string errMsg;
                SqlParameter[] param = new SqlParameter[]
                {
                    new SqlParameter("@ID",ID)
                };
                // Removes one team by ID.
                string sql = @"delete EmergencyResponseTeam where ID = @ID";
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.GetConnString("gas"), param, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.errMsg = errMsg;
                    results.statusCode = "-1001";
                    results.success = false;

                    return results;
                }
            }
            catch (Exception ex)
            {
                results.errMsg = ex.Message;
                results.statusCode = "-1002";
                results.success = false;

                return results;
            }

            results.success = true;
            return results;
        }

        /// <summary>
        /// 获取应急演练-演练计划信息
        /// </summary>
        /// <returns></returns>
        public static Object GetEmergencyDrillPlanList()
        {
            ProductResults<JObject> results = new ProductResults<JObject>() { };
            // Reads the full drill-plan table; GetEmergencyDrillPlanNameList reads the same table
            // but returns only two fields.
            string sql = @"select * from EmergencyDrillPlan";
            string errMsg = "";
            System.Data.DataTable table = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                results.errMsg = errMsg;
                results.statusCode = "-1001";
                results.success = false;

                return results;
            }

            try
            {
                foreach (System.Data.DataRow dr in table.Rows)
                {
                    JObject jObj = new JObject();
                    jObj["ID"] = dr["ID"].ToString();
                    jObj["name"] = dr["name"].ToString();
                    jObj["purpose"] = dr["purpose"].ToString();
                    jObj["principle"] = dr["principle"].ToString();
                    jObj["requirement"] = dr["requirement"].ToString();
                    jObj["planCategory"] = dr["planCategory"].ToString();
                    jObj["department"] = dr["department"].ToString();
                    jObj["drillType"] = dr["drillType"].ToString();
                    // drillTime is the one field formatted here, as yyyy-MM-dd HH:mm:ss.
                    // Convert.ToDateTime on a NULL drillTime throws InvalidCastException, which
                    // ends the whole list with the message returned as a string.
                    jObj["drillTime"] = Convert.ToDateTime(dr["drillTime"]).ToString("yyyy-MM-dd HH:mm:ss");
                    jObj["remarks"] = dr["remarks"].ToString();
                    jObj["drillsOrNot"] = dr["drillsOrNot"].ToString();

                    results.data.Add(jObj);
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return errMsg;
            }
            results.statusCode = "0000";
            results.success = true;

            return results;
        }

        /// <summary>
        /// 修改应急演练-演练计划信息
        /// </summary>
        /// <returns></returns>
        public static Object EditEmergencyDrillPlan(string ID,
            string name,
            string purpose,
            string principle,
            string requirement,
            string planCategory,
            string department,
            string drillType,
            string drillTime,
            string remarks,
            string drillsOrNot)
        {
            ProductResults results = new ProductResults() { };
            try
            {
                string errMsg;
                // drillTime is stored as the caller's string; the reader above needs it to be
                // convertible to a date, or the whole list read ends in an exception.
                SqlParameter[] param = new SqlParameter[11]{
                    new SqlParameter("@name", name),
                    new SqlParameter("@purpose", purpose),
                    new SqlParameter("@principle", principle),
                    new SqlParameter("@requirement", requirement),
                    new SqlParameter("@planCategory", planCategory),
                    new SqlParameter("@department", department),
                    new SqlParameter("@drillType", drillType),
                    new SqlParameter("@drillTime", drillTime),
                    new SqlParameter("@remarks", remarks),
                    new SqlParameter("@drillsOrNot", drillsOrNot),
                    new SqlParameter("@ID", ID)
                };
                string sql;
                // An empty ID inserts a drill plan; otherwise the plan's ten fields are
                // overwritten with the values sent.
                if (string.IsNullOrEmpty(ID))
                {
                    sql = @"insert into EmergencyDrillPlan(name,purpose,principle,requirement,planCategory,department,drillType,drillTime,remarks,drillsOrNot) values(@name,@purpose,@principle,@requirement,@planCategory,@department,@drillType,@drillTime,@remarks,@drillsOrNot);select SCOPE_IDENTITY();";
                }
                else
                {
                    sql = @"update EmergencyDrillPlan set name=@name,purpose=@purpose,principle=@principle,requirement=@requirement,planCategory=@planCategory,department=@department,drillType=@drillType,drillTime=@drillTime,remarks=@remarks,drillsOrNot=@drillsOrNot where ID = @ID";
                }
                object obj = DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.GetConnString("gas"), param, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.errMsg = errMsg;
                    results.statusCode = "-1001";
                    results.success = false;

                    return results;
                }
            }
            catch (Exception ex)
            {
                results.errMsg = ex.Message;
                results.statusCode = "-1003";
                results.success = false;

                return results;
            }

            results.success = true;
            return results;
        }

        /// <summary>
        /// 删除应急演练-演练计划信息
        /// </summary>
        /// <returns></returns>
        public static Object DeleteEmergencyDrillPlan(string ID)
        {
            ProductResults results = new ProductResults() { };
            try
            {
                string errMsg;
                SqlParameter[] param = new SqlParameter[]
                {
                    new SqlParameter("@ID",ID)
                };
                // Removes one drill plan by ID.
                string sql = @"delete EmergencyDrillPlan where ID = @ID";
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.GetConnString("gas"), param, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.errMsg = errMsg;
                    results.statusCode = "-1001";
                    results.success = false;

                    return results;
                }
            }
            catch (Exception ex)
            {
                results.errMsg = ex.Message;
                results.statusCode = "-1002";
                results.success = false;

                return results;
            }

            results.success = true;
            return results;
        }

        /// <summary>
        /// 获取应急演练-演练计划-名称信息
        /// </summary>
        /// <returns></returns>
        public static Object GetEmergencyDrillPlanNameList()
        {
            ProductResults<JObject> results = new ProductResults<JObject>() { };
            // Same table as GetEmergencyDrillPlanList, but only ID and name are copied. That skips
            // the drillTime conversion, so rows without a drillTime still appear here.
            string sql = @"select * from EmergencyDrillPlan";
            string errMsg = "";
            System.Data.DataTable table = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                results.errMsg = errMsg;
                results.statusCode = "-1001";
                results.success = false;

                return results;
            }

            try
            {
                foreach (System.Data.DataRow dr in table.Rows)
                {
                    JObject jObj = new JObject();
                    jObj["ID"] = dr["ID"].ToString();
                    jObj["name"] = dr["name"].ToString();

                    results.data.Add(jObj);
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return errMsg;
            }
            results.statusCode = "0000";
            results.success = true;

            return results;
        }

        /// <summary>
        /// 获取应急演练-流程
        /// </summary>
        /// <returns></returns>
        public static Object GetEmergencyDrillProcessList()
        {
            ProductResults<JObject> results = new ProductResults<JObject>() { };
            // Reads all drill-process rows, one object per process with its principle and stage
            // fields.
            string sql = @"select * from EmergencyDrillProcess";
            string errMsg = "";
            System.Data.DataTable table = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                results.errMsg = errMsg;
                results.statusCode = "-1001";
                results.success = false;

                return results;
            }

            try
            {
                foreach (System.Data.DataRow dr in table.Rows)
                {
                    JObject jObj = new JObject();
                    jObj["ID"] = dr["ID"].ToString();
                    jObj["name"] = dr["name"].ToString();
                    jObj["principle"] = dr["principle"].ToString();
                    jObj["alarmDisposal"] = dr["alarmDisposal"].ToString();
                    jObj["consoleDisposal"] = dr["consoleDisposal"].ToString();
                    jObj["emergencyResources"] = dr["emergencyResources"].ToString();
                    jObj["headquartersDisposal"] = dr["headquartersDisposal"].ToString();
                    jObj["emergencyManagement"] = dr["emergencyManagement"].ToString();
                    // end is read by name from the row; the edit statements write it as [end],
                    // because END is a reserved T-SQL word.
                    jObj["end"] = dr["end"].ToString();

                    results.data.Add(jObj);
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return errMsg;
            }
            results.statusCode = "0000";
            results.success = true;

            return results;
        }

        /// <summary>
        /// 修改应急演练-流程
        /// </summary>
        /// <returns></returns>
        public static Object EditEmergencyDrillProcess(string ID,
            string name,
            string principle,
            string alarmDisposal,
            string consoleDisposal,
            string emergencyResources,
            string headquartersDisposal,
            string emergencyManagement,
            string end)
        {
            ProductResults results = new ProductResults() { };
            try
            {
                string errMsg;
                // @principle comes last in the array, but binding is by name, so its position does
                // not matter.
                SqlParameter[] param = new SqlParameter[9]{
                    new SqlParameter("@name", name),
                    new SqlParameter("@alarmDisposal", alarmDisposal),
                    new SqlParameter("@consoleDisposal", consoleDisposal),
                    new SqlParameter("@emergencyResources", emergencyResources),
                    new SqlParameter("@headquartersDisposal", headquartersDisposal),
                    new SqlParameter("@emergencyManagement", emergencyManagement),
                    new SqlParameter("@end", end),
                    new SqlParameter("@ID", ID),
                    new SqlParameter("@principle", principle)
                };
                string sql;
                if (string.IsNullOrEmpty(ID))
                {
                    // [end] is bracketed because END is reserved in T-SQL; without the brackets
                    // neither statement parses.
                    sql = @"insert into EmergencyDrillProcess(name,alarmDisposal,consoleDisposal,emergencyResources,headquartersDisposal,emergencyManagement,[end],principle)values(@name,@alarmDisposal,@consoleDisposal,@emergencyResources,@headquartersDisposal,@emergencyManagement,@end,@principle);select SCOPE_IDENTITY();";
                }
                else
                {
                    sql = @"update EmergencyDrillProcess set name=@name,alarmDisposal=@alarmDisposal,consoleDisposal=@consoleDisposal,emergencyResources=@emergencyResources,headquartersDisposal=@headquartersDisposal,emergencyManagement=@emergencyManagement,[end]=@end,principle=@principle where ID = @ID";
                }
                object obj = DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.GetConnString("gas"), param, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.errMsg = errMsg;
                    results.statusCode = "-1001";
                    results.success = false;

                    return results;
                }
            }
            catch (Exception ex)
            {
                results.errMsg = ex.Message;
                results.statusCode = "-1003";
                results.success = false;

                return results;
            }

            results.success = true;
            return results;
        }

        /// <summary>
        /// 删除应急演练-流程
        /// </summary>
        /// <returns></returns>
        public static Object DeleteEmergencyDrillProcess(string ID)
        {
            ProductResults results = new ProductResults() { };
            try
            {
                string errMsg;
                SqlParameter[] param = new SqlParameter[]
                {
                    new SqlParameter("@ID",ID)
                };
                // Removes one drill-process row by ID.
                string sql = @"delete EmergencyDrillProcess where ID = @ID";
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.GetConnString("gas"), param, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.errMsg = errMsg;
                    results.statusCode = "-1001";
                    results.success = false;

                    return results;
                }
            }
            catch (Exception ex)
            {
                results.errMsg = ex.Message;
                results.statusCode = "-1002";
                results.success = false;

                return results;
            }

            results.success = true;
            return results;
        }

        /// <summary>
        /// 获取演练总结信息列表
        /// </summary>
        /// <returns></returns>
        public static Object GetDrillSummaryList()
        {
            ProductResults<JObject> results = new ProductResults<JObject>() { };
            // Reads all DrillSummary rows.
            string sql = @"select * from DrillSummary";
            string errMsg = "";
            System.Data.DataTable table = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                results.errMsg = errMsg;
                results.statusCode = "-1001";
                results.success = false;

                return results;
            }

            try
            {
                foreach (System.Data.DataRow dr in table.Rows)
                {
                    JObject jObj = new JObject();
                    // Each stage has a result and a duration (alarm, console, headquarters,
                    // response and disposal), plus usage and confirmationDuration. Everything
                    // stays as text, and no durations are summed or compared here.
                    jObj["ID"] = dr["ID"].ToString();
                    jObj["name"] = dr["name"].ToString();
                    jObj["alarmResults"] = dr["alarmResults"].ToString();
                    jObj["alarmDuration"] = dr["alarmDuration"].ToString();
                    jObj["consoleResults"] = dr["consoleResults"].ToString();
                    jObj["consoleDuration"] = dr["consoleDuration"].ToString();
                    jObj["usage"] = dr["usage"].ToString();
                    jObj["confirmationDuration"] = dr["confirmationDuration"].ToString();
                    jObj["headquartersResults"] = dr["headquartersResults"].ToString();
                    jObj["headquartersDuration"] = dr["headquartersDuration"].ToString();
                    jObj["responseResults"] = dr["responseResults"].ToString();
                    jObj["responseDuration"] = dr["responseDuration"].ToString();
                    jObj["disposalResults"] = dr["disposalResults"].ToString();
                    jObj["disposalDuration"] = dr["disposalDuration"].ToString();

                    results.data.Add(jObj);
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return errMsg;
            }
            results.statusCode = "0000";
            results.success = true;

            return results;
        }

        /// <summary>
        /// 修改演练总结信息列表
        /// </summary>
        /// <returns></returns>
        public static Object EditDrillSummary(string ID,
            string name,
            string alarmResults,
            string alarmDuration,
            string consoleResults,
            string consoleDuration,
            string usage,
            string confirmationDuration,
            string headquartersResults,
            string headquartersDuration,
            string responseResults,
            string responseDuration,
            string disposalResults,
            string disposalDuration)
        {
            ProductResults results = new ProductResults() { };
            try
            {
                string errMsg;
                // Fourteen parameters: thirteen fields and @ID, in the same order as the columns
                // in both statements.
                SqlParameter[] param = new SqlParameter[14]{
                    new SqlParameter("@name", name),
                    new SqlParameter("@alarmResults", alarmResults),
                    new SqlParameter("@alarmDuration", alarmDuration),
                    new SqlParameter("@consoleResults", consoleResults),
                    new SqlParameter("@consoleDuration", consoleDuration),
                    new SqlParameter("@usage", usage),
                    new SqlParameter("@confirmationDuration", confirmationDuration),
                    new SqlParameter("@headquartersResults", headquartersResults),
                    new SqlParameter("@headquartersDuration", headquartersDuration),
                    new SqlParameter("@responseResults", responseResults),
                    new SqlParameter("@responseDuration", responseDuration),
                    new SqlParameter("@disposalResults", disposalResults),
                    new SqlParameter("@disposalDuration", disposalDuration),
                    new SqlParameter("@ID", ID)
                };
                string sql;
                // An empty ID inserts a summary; otherwise every field of the matching summary is
                // replaced.
                if (string.IsNullOrEmpty(ID))
                {
                    sql = @"insert into DrillSummary(name,alarmResults,alarmDuration,consoleResults,consoleDuration,usage,confirmationDuration,headquartersResults,headquartersDuration,responseResults,responseDuration,disposalResults,disposalDuration) 
                             values(@name,@alarmResults,@alarmDuration,@consoleResults,@consoleDuration,@usage,@confirmationDuration,@headquartersResults,@headquartersDuration,@responseResults,@responseDuration,@disposalResults,@disposalDuration);select SCOPE_IDENTITY();";
                }
                else
                {
                    sql = @"update DrillSummary set 
                                name=@name,
                                alarmResults=@alarmResults,
                                alarmDuration=@alarmDuration,
                                consoleResults=@consoleResults,
                                consoleDuration=@consoleDuration,
                                usage=@usage,
                                confirmationDuration=@confirmationDuration,
                                headquartersResults=@headquartersResults, 
                                headquartersDuration=@headquartersDuration,
                                responseResults=@responseResults,
                                responseDuration=@responseDuration,
                                disposalResults=@disposalResults,
                                disposalDuration=@disposalDuration 
                            where ID = @ID";
                }
                object obj = DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.GetConnString("gas"), param, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.errMsg = errMsg;
                    results.statusCode = "-1001";
                    results.success = false;

                    return results;
                }
            }
            catch (Exception ex)
            {
                results.errMsg = ex.Message;
                results.statusCode = "-1003";
                results.success = false;

                return results;
            }

            results.success = true;
            return results;
        }

        /// <summary>
        /// 删除演练总结信息列表
        /// </summary>
        /// <returns></returns>
        public static Object DeleteDrillSummary(string ID)
        {
            ProductResults results = new ProductResults() { };
            try
            {
                string errMsg;
                SqlParameter[] param = new SqlParameter[]
                {
                    new SqlParameter("@ID",ID)
                };
                // Removes one drill summary by ID.
                string sql = @"delete DrillSummary where ID = @ID";
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.GetConnString("gas"), param, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.errMsg = errMsg;
                    results.statusCode = "-1001";
                    results.success = false;

                    return results;
                }
            }
            catch (Exception ex)
            {
                results.errMsg = ex.Message;
                results.statusCode = "-1002";
                results.success = false;

                return results;
            }

            results.success = true;
            return results;
        }

        /// <summary>
        /// 获取持续改进措施列表
        /// </summary>
        /// <returns></returns>
        public static Object GetImprovementMeasuresList()
        {
            ProductResults<JObject> results = new ProductResults<JObject>() { };
            // Reads all ImprovementMeasures rows: a name plus five optimisation texts.
            string sql = @"select * from ImprovementMeasures";
            string errMsg = "";
            System.Data.DataTable table = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                results.errMsg = errMsg;
                results.statusCode = "-1001";
                results.success = false;

                return results;
            }

            try
            {
                foreach (System.Data.DataRow dr in table.Rows)
                {
                    JObject jObj = new JObject();
                    jObj["ID"] = dr["ID"].ToString();
                    jObj["name"] = dr["name"].ToString();
                    jObj["alarmOptimization"] = dr["alarmOptimization"].ToString();
                    jObj["consoleOptimization"] = dr["consoleOptimization"].ToString();
                    jObj["resourceOptimization"] = dr["resourceOptimization"].ToString();
                    jObj["headquartersOptimization"] = dr["headquartersOptimization"].ToString();
                    jObj["responseOptimization"] = dr["responseOptimization"].ToString();

                    results.data.Add(jObj);
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return errMsg;
            }
            results.statusCode = "0000";
            results.success = true;

            return results;
        }

        /// <summary>
        /// 修改持续改进措施信息列表
        /// </summary>
        /// <returns></returns>
        public static Object EditImprovementMeasures(string ID,
            string name,
            string alarmOptimization,
            string consoleOptimization,
            string resourceOptimization,
            string headquartersOptimization,
            string responseOptimization)
        {
            ProductResults results = new ProductResults() { };
            try
            {
                string errMsg;
                // Seven parameters: six fields and @ID.
                SqlParameter[] param = new SqlParameter[7]{
                    new SqlParameter("@name", name),
                    new SqlParameter("@alarmOptimization", alarmOptimization),
                    new SqlParameter("@consoleOptimization", consoleOptimization),
                    new SqlParameter("@resourceOptimization", resourceOptimization),
                    new SqlParameter("@headquartersOptimization", headquartersOptimization),
                    new SqlParameter("@responseOptimization", responseOptimization),
                    new SqlParameter("@ID", ID)
                };
                string sql;
                // An empty ID inserts a measure; any other ID overwrites all six fields of that
                // row.
                if (string.IsNullOrEmpty(ID))
                {
                    sql = @"insert into ImprovementMeasures(name,alarmOptimization,consoleOptimization,resourceOptimization,headquartersOptimization,responseOptimization) 
                             values(@name,@alarmOptimization,@consoleOptimization,@resourceOptimization,@headquartersOptimization,@responseOptimization);select SCOPE_IDENTITY();";
                }
                else
                {
                    sql = @"update ImprovementMeasures set 
                                name=@name,
                                alarmOptimization=@alarmOptimization,
                                consoleOptimization=@consoleOptimization,
                                resourceOptimization=@resourceOptimization,
                                headquartersOptimization=@headquartersOptimization,
                                responseOptimization=@responseOptimization
                            where ID = @ID";
                }
                object obj = DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.GetConnString("gas"), param, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.errMsg = errMsg;
                    results.statusCode = "-1001";
                    results.success = false;

                    return results;
                }
            }
            catch (Exception ex)
            {
                results.errMsg = ex.Message;
                results.statusCode = "-1003";
                results.success = false;

                return results;
            }

            results.success = true;
            return results;
        }

        /// <summary>
        /// 删除持续改进措施信息列表
        /// </summary>
        /// <returns></returns>
        public static Object DeleteImprovementMeasures(string ID)
        {
            ProductResults results = new ProductResults() { };
            try
            {
                string errMsg;
                SqlParameter[] param = new SqlParameter[]
                {
                    new SqlParameter("@ID",ID)
                };
                // Removes one improvement measure by ID.
                string sql = @"delete ImprovementMeasures where ID = @ID";
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.GetConnString("gas"), param, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.errMsg = errMsg;
                    results.statusCode = "-1001";
                    results.success = false;

                    return results;
                }
            }
            catch (Exception ex)
            {
                results.errMsg = ex.Message;
                results.statusCode = "-1002";
                results.success = false;

                return results;
            }

            results.success = true;
            return results;
        }

        /// <summary>
        /// 获取工单事件主表名称
        /// </summary>
        /// <returns></returns>
        public static Object GetEventTableName(string type)
        {
            // Returns a single value, not a list: the event main-table name configured for the
            // event name given in type.
            ProductResults results = new ProductResults() { };

            try
            {
                string errMsg;
                SqlParameter[] param = new SqlParameter[]
                {
                    new SqlParameter("@type", type)
                };
                string sql = @"select 事件主表 from 工单事件配置表 where 事件名称 = @type";
                // The query binds type as a parameter but passes no connection string, so it runs
                // on the helper overload's own connection instead of the gas one. DBTool.ToString
                // converts the scalar before the error check.
                string data = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql, param, out errMsg));
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.errMsg = errMsg;
                    results.statusCode = "-1001";
                    results.success = false;

                    return results;
                }
                // The event table name is carried in data. A query error is returned as a failed
                // result.
                results.data = data;
            }
            catch (Exception ex)
            {
                results.errMsg = ex.Message;
                results.statusCode = "-1002";
                results.success = false;

                return results;
            }

            results.success = true;
            return results;
        }

        /// <summary>
        /// 获取合并计费表的Sql
        /// </summary>
        /// <returns></returns>
        public static string GetChargeSystemSql(string[] tables, string query, string alias1, string alias2, string alias3)
        {
            // Builds one SELECT per table and joins them with union all. Each yields the day as
            // yyyy-MM-dd under alias1, useGasVolume under alias2, a constant 0 under alias3, and
            // useline. query is appended verbatim after where 1=1, so it must begin with and and
            // already be quoted. Example: tables A and B with query " and x=1" give select ...
            // from A where 1=1 and x=1 union all select ... from B where 1=1 and x=1. An empty
            // array gives an empty string.
            string sql = "";
            List<string> list = new List<string>();
            for (int i = 0; i < tables.Length; i++)
            {
                list.Add("select FORMAT(ReadTime, 'yyyy-MM-dd') " + alias1 + ",useGasVolume " + alias2 + " ,0 " + alias3 + ",useline from " + tables[i] + " where 1=1 " + query);
            }
            sql = string.Join(" union all ", list.ToArray());

            return sql;
        }

        /// <summary>
        /// 计费统计
        /// </summary>
        /// <returns></returns>
        public static Object GetChargeSystem(string gasLine, string startTime, string endTime)
        {
            ProductResults<JObject> results = new ProductResults<JObject>() { };

            // Daily billing totals: two groups of _Sum tables are unioned under one filter and
            // summed per day. The table names below are plain comma-separated lists that are split
            // before use.
            string errMsg;
            //国税
            string sumGS = "CustomerUse_Sum,gxq_OrdinaryUse_Sum,gxq_CommonUse_Sum,gxq_centralHeatUse_Sum";
            //非国税
            string sumJS = "gxq_ResidentUse_Sum";
            //魔鬼城线的国税、非国税规则调整
            if ("魔鬼城线".Equals(gasLine))
            {
                sumGS = "CustomerUse_Sum,gxq_CommonUse_Sum,gxq_centralHeatUse_Sum";
                sumJS = "gxq_OrdinaryUse_Sum";
            }
            // The filters are built once and shared by every table in both groups. Each bound is
            // optional, and gasLine, when given, also restricts rows through useLine, on top of
            // choosing the table groups above.
            string query = "";
            if (!string.IsNullOrWhiteSpace(startTime))
            {
                query += " and ReadTime>='" + EscapeSql(startTime) + "'";
            }
            if (!string.IsNullOrWhiteSpace(endTime))
            {
                query += " and ReadTime<='" + EscapeSql(endTime) + "'";
            }
            if (!string.IsNullOrWhiteSpace(gasLine))
            {
                query += " and useLine='" + EscapeSql(gasLine) + "'";
            }
            // The two calls pass the gsgas and jmgas aliases in opposite order. Each row adds its
            // volume under one alias and 0 under the other, so totalgas per day covers every row
            // from all listed tables.
            string sqlGS = GetChargeSystemSql(sumGS.Split(','), query, "ReadTime", "gsgas", "jmgas");
            string sqlJM = GetChargeSystemSql(sumJS.Split(','), query, "ReadTime", "jmgas", "gsgas");
            // The outer query groups on the formatted day string, so several readings on one day
            // fold into one row; there is no ORDER BY, so days come back in the server's order.
            string sql = @"SELECT ts.ReadTime,SUM(ts.gsgas) gsgas,SUM(ts.jmgas) jmgas,SUM(ts.gsgas)+SUM(ts.jmgas) totalgas FROM (" + sqlGS + @" union all " + sqlJM + @")ts GROUP BY ts.ReadTime";
            System.Data.DataTable table = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                results.errMsg = errMsg;
                results.statusCode = "-1001";
                results.success = false;

                return results;
            }

            try
            {
                foreach (System.Data.DataRow dr in table.Rows)
                {
                    JObject jObj = new JObject();

                    // date, total, gsgas and jmgas all leave as strings from the grouped columns.
                    jObj["date"] = dr["ReadTime"].ToString();
                    jObj["total"] = dr["totalgas"].ToString();
                    jObj["gsgas"] = dr["gsgas"].ToString();
                    jObj["jmgas"] = dr["jmgas"].ToString();

                    results.data.Add(jObj);
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return errMsg;
            }
            results.statusCode = "0000";
            results.success = true;

            return results;
        }

        /// <summary>
        /// 交接统计
        /// </summary>
        /// <returns></returns>
        public static Object GetHandoverSystem(string gasLine, string startTime, string endTime)
        {
            ProductResults<JObject> results = new ProductResults<JObject>() { };

            string errMsg = "";
            string sql = "";
            string query = "";
            // Same optional ReadTime bounds and useLine filter as GetChargeSystem. Only an exact
            // match on the line name selects the other table.
            if (!string.IsNullOrWhiteSpace(startTime))
            {
                query += " and ReadTime>='" + EscapeSql(startTime) + "'";
            }
            if (!string.IsNullOrWhiteSpace(endTime))
            {
                query += " and ReadTime<='" + EscapeSql(endTime) + "'";
            }
            if (!string.IsNullOrWhiteSpace(gasLine))
            {
                query += " and useLine='" + EscapeSql(gasLine) + "'";
            }
            //百口泉线与其他线的交接用气量取自不同的用气客户表
            string tableName = "百口泉线".Equals(gasLine) ? "gxq_GasUse_Info" : "gxq_ReadUse_Info";
            // Grouping uses the stored ReadTime value and userName, while the output shows only
            // the day. Two readings for one user on the same day at different times therefore give
            // two rows with the same date.
            sql = @"select FORMAT(ReadTime, 'yyyy-MM-dd') ReadTime,userName,SUM(useGasVolume) useGasVolume from " + tableName + @" where 1=1 "
                + query + " group by ReadTime,userName";
            System.Data.DataTable table = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                results.errMsg = errMsg;
                results.statusCode = "-1001";
                results.success = false;

                return results;
            }

            try
            {
                foreach (System.Data.DataRow dr in table.Rows)
                {
                    JObject jObj = new JObject();

                    // Each row is a day, a customer name and the summed volume for that group, all
                    // as strings.
                    jObj["date"] = dr["ReadTime"].ToString();
                    jObj["userName"] = dr["userName"].ToString();
                    jObj["useGasVolume"] = dr["useGasVolume"].ToString();

                    results.data.Add(jObj);
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return errMsg;
            }
            results.statusCode = "0000";
            results.success = true;

            return results;
        }

        /// <summary>
        /// 热力统计
        /// </summary>
        /// <returns></returns>
        public static Object GetHeatSystem(string gasLine, string startTime, string endTime)
        {
            ProductResults<JObject> results = new ProductResults<JObject>() { };

            string errMsg = "";
            string sql = "";
            string query = "";
            if (!string.IsNullOrWhiteSpace(startTime))
            {
                query += " and ReadTime>='" + EscapeSql(startTime) + "'";
            }
            if (!string.IsNullOrWhiteSpace(endTime))
            {
                query += " and ReadTime<='" + EscapeSql(endTime) + "'";
            }
            if (!string.IsNullOrWhiteSpace(gasLine))
            {
                query += " and useLine='" + EscapeSql(gasLine) + "'";
            }
            // Heat usage comes only from gxq_HeatUse_Info, the table GetUseGasTable returns for
            // rl, summed per heat station. As in GetHandoverSystem, grouping uses the stored
            // ReadTime, not the day string.
            sql = @"select FORMAT(ReadTime, 'yyyy-MM-dd') ReadTime,heatStation,SUM(useGasVolume) useGasVolume from gxq_HeatUse_Info where 1=1 "
                + query + " group by ReadTime,heatStation";
            System.Data.DataTable table = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("gas"), out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                results.errMsg = errMsg;
                results.statusCode = "-1001";
                results.success = false;

                return results;
            }

            try
            {
                foreach (System.Data.DataRow dr in table.Rows)
                {
                    JObject jObj = new JObject();

                    jObj["date"] = dr["ReadTime"].ToString();
                    jObj["heatStation"] = dr["heatStation"].ToString();
                    jObj["useGasVolume"] = dr["useGasVolume"].ToString();

                    results.data.Add(jObj);
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return errMsg;
            }

            results.statusCode = "0000";
            results.success = true;
            return results;
        }

        /// <summary>
        /// 按天计算所有气量
        /// </summary>
        /// <returns></returns>
        public static Object GetTotalGas(string gasLine, string startTime, string endTime)
        {
            ProductResults<JObject> results = new ProductResults<JObject>() { };
            string errMsg;
            // Eight tables are combined: the five _Sum tables split between GetChargeSystem's two
            // groups, and the three _Info tables read by GetHandoverSystem and GetHeatSystem.
            string[] tables = {
                             "CustomerUse_Sum","gxq_OrdinaryUse_Sum","gxq_CommonUse_Sum","gxq_centralHeatUse_Sum","gxq_ResidentUse_Sum",
                             "gxq_GasUse_Info","gxq_HeatUse_Info","gxq_ReadUse_Info"
                         };
            // The same three optional filters as the other statistics go into every one of the
            // eight selects.
            string query = "";
            if (!string.IsNullOrWhiteSpace(startTime))
            {
                query += " and ReadTime>='" + EscapeSql(startTime) + "'";
            }
            if (!string.IsNullOrWhiteSpace(endTime))
            {
                query += " and ReadTime<='" + EscapeSql(endTime) + "'";
            }
            if (!string.IsNullOrWhiteSpace(gasLine))
            {
                query += " and useLine='" + EscapeSql(gasLine) + "'";
            }
            // Only the alias2 column, total, is summed; the outer query drops the constant other
            // column. Grouping is by day and line, so with no gasLine filter each line gets its
            // own row per day.
            string sqlJM = GetChargeSystemSql(tables, query, "ReadTime", "total", "other");
            // The inner union names its line column useline while the outer query uses useLine;
            // the match relies on the column names comparing without regard to case.
            sqlJM = @"SELECT ts.ReadTime,ts.useLine,SUM(ts.total) total FROM (" + sqlJM + @")ts GROUP BY ts.ReadTime,useLine";
            System.Data.DataTable table = DataBaseHelper.ExecuteDataTable(sqlJM, ConnectionStringManager.GetConnString("gas"), out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                results.errMsg = errMsg;
                results.statusCode = "-1001";
                results.success = false;

                return results;
            }

            try
            {
                foreach (System.Data.DataRow dr in table.Rows)
                {
                    JObject jObj = new JObject();

                    jObj["date"] = dr["ReadTime"].ToString();
                    jObj["total"] = dr["total"].ToString();
                    jObj["useLine"] = dr["useLine"].ToString();

                    results.data.Add(jObj);
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return errMsg;
            }
            results.statusCode = "0000";
            results.success = true;

            return results;
        }

        /// <summary>
        /// 删除用户用气量信息
        /// </summary>
        /// <returns></returns>
        public static Object DelLargeUserInfo(int ID, string type)
        {
            // Removes one usage row from the table GetUseGasTable picks. ID is an int, so it goes
            // into the statement as digits: ID 42 with type rl gives delete gxq_HeatUse_Info where
            // ID=42.
            ProductResults<JObject> results = new ProductResults<JObject>() { };
            try
            {
                string errMsg;
                string sql = String.Format(@"delete {0} where ID={1}", GetUseGasTable(type), ID);
                // This ExecuteScalar overload takes no parameter array, which fits the fully
                // literal statement.
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.GetConnString("gas"), out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.errMsg = errMsg;
                    results.statusCode = "-1001";
                    return results;
                }
            }
            catch (Exception ex)
            {
                results.errMsg = ex.Message;
                results.statusCode = "-1002";
                return results;
            }
            // Unlike the other delete methods, this one sets 0000 on success, while its two
            // failure paths set statusCode and errMsg but leave success unassigned.
            results.statusCode = "0000";
            results.success = true;
            return results;
        }
    }
}
