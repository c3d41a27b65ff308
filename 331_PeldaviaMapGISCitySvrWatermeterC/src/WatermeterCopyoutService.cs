/*
 * Implements a WCF service contract that keeps meter-reading plans and their meter records in
 * database tables through DBOper, and reads extra meter data from a second source through
 * GisDBOpr. Plans and records come in two tiers chosen by ItemType. Resource plans have their own
 * records. Execution plans point to a resource plan through 资源ID, and feedback and exception rows
 * point to execution records through 执行记录ID. AssignPlan joins the tiers: it creates an execution
 * plan, then copies a resource plan's records into it through GetWaterMeterRecord and
 * AddOrModifyWaterMeter, and UpdateResourceFromExecution can mirror execution-tier writes back to
 * the resource tier. All SQL is built by string concatenation, with caller-supplied text escaped
 * by SqlText and table names checked by SqlIdentifier, and every public method catches all
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.ServiceModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Net.SourceForge.Koogra.Excel;

namespace Peldavia.MapGISCitySvr.WatermeterCopyoutService
{
    /// <summary>
    /// Holds no fields, so each call works only from its arguments and the database. The only order
    /// between calls is the one imposed by sequence reads: GetNewPlanId and AssignPlan read
    /// CURRVAL, which depends on an insert made just before in the same flow.
    /// </summary>
    public class WatermeterCopyoutService : IWatermeterCopyoutService
    {
        /// <summary>
        /// Lists a table's columns from Oracle's user_tab_columns dictionary view, leaves out the
        /// ID column, and maps each type name through GetSqlDBType. The table name is compared
        /// exactly as given, and Oracle stores unquoted names in upper case, so a lower-case name
        /// finds no rows and gives an empty list. Any exception is swallowed, so the out list keeps
        /// whatever columns were added before the failure.
        /// </summary>
        public void GetTableColumns(string tableName, out List<TableColumn> tableColumns)
        {
            tableColumns = new List<TableColumn>();
            try
            {
                // Row values are read by the aliases 列名, 类型 and 可为空 set in this select, so
                // renaming an alias breaks every lookup below.
                DataSet resultDs = DBOper.GetQueryResult("select column_name as 列名,data_type as 类型,nullable as 可为空 from user_tab_columns where table_name='" + SqlText(tableName) + "'");
                if (resultDs != null && resultDs.Tables.Count > 0 && resultDs.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in resultDs.Tables[0].Rows)
                    {
                        // ID is skipped, so the returned list describes only the other columns.
                        if (Convert.ToString(dr["列名"]) == "ID")
                            continue;

                        TableColumn column = new TableColumn();
                        column.Name = Convert.ToString(dr["列名"]);
                        column.DataType = Convert.ToString(dr["类型"]);//datetime,double,int,varchar(30)
                        // 可为空 holds Y or N, and only Y maps to true.
                        column.CanBeNull = Convert.ToBoolean(Convert.ToString(dr["可为空"]) == "Y" ? 1 : 0);
                        // Rewrites column.DataType in place, so the list holds the mapped name and
                        // not the dictionary's name.
                        GetSqlDBType(column);
                        tableColumns.Add(column);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Reads CURRVAL of the sequence named seq_ plus the table name. The Add branches of
        /// AddOrModifyWaterMeterPlan call it right after their insert and return its value as the
        /// new plan ID. Oracle raises an error when CURRVAL is read before NEXTVAL in the same
        /// session, and SqlIdentifier throws for a bad name; both end in the catch and give -1.
        /// Example: 移动抄表计划 passes SqlIdentifier because Chinese characters count as letters.
        /// </summary>
        public int GetNewPlanId(string tableName)
        {
            try
            {
                // A missing table, row or column throws here, and the catch turns it into -1.
                return Convert.ToInt32(DBOper.GetQueryResult("SELECT seq_" + SqlIdentifier(tableName) + ".CURRVAL FROM DUAL").Tables[0].Rows[0][0]);
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Parses a plan string of items separated by semicolons, each in the form
        /// planId,originalNo,x,y, and fills one WaterMeter per item from the GisDBOpr table keyed
        /// by 本点号. Items whose 本点号 has no row there go to noAuxDataBDHs instead. The plan ID comes
        /// only from the first item and is put on every matched meter. Returns that plan ID, 0 when
        /// it is not positive or nothing was produced, and -1 with both lists null on any parse or
        /// query error.
        /// </summary>
        public int GenerateWatermeterInfos(string tableName, string receivedPlans, out List<string> noAuxDataBDHs, out List<WaterMeter> waterMeters)
        {
            noAuxDataBDHs = new List<string>();
            waterMeters = new List<WaterMeter>();
            int iResult = 0;
            try
            {
                string[] planitems;
                // Example: "12,A1,100.5,200.5;12,A2,101,201;" is trimmed to end at 201 and split
                // into two items, and both take plan ID 12 from the first item.
                if (receivedPlans.IndexOf(';') > 0)
                {
                    //last one is '';',remove it
                    receivedPlans = receivedPlans.Substring(0, receivedPlans.Length - 1);
                    planitems = receivedPlans.Split(';');
                }
                else
                {
                    planitems = new string[] { receivedPlans };
                }
                // Only the first field of the first item sets the plan ID. A non-numeric value
                // throws and ends in the -1 path.
                iResult = Convert.ToInt32(planitems[0].Split(',')[0]);
                if (iResult > 0)
                {
                    for (int i = 0; i < planitems.Length; i++)
                    {
                        WaterMeter waterMeter = new WaterMeter();
                        waterMeter.OriginalNo = planitems[i].Split(',')[1];
                        waterMeter.XPos=Convert.ToDouble(planitems[i].Split(',')[2]);
                        waterMeter.YPos=Convert.ToDouble(planitems[i].Split(',')[3]);

                        DataSet resultDs = GisDBOpr.GetQueryResult("select * from PIPEUSER.在线总表091113总TBL where 本点号='" + SqlText(waterMeter.OriginalNo) + "'");
                        // When several rows share this 本点号, each one overwrites the same meter.
                        // The last row's values remain, and the meter is still added only once.
                        if (resultDs != null && resultDs.Tables.Count > 0 && resultDs.Tables[0].Rows.Count > 0)
                        {
                            foreach (DataRow dr in resultDs.Tables[0].Rows)
                            {
                                // DBNull becomes an empty string or 0, so these fields never carry
                                // DBNull to the caller.
                                waterMeter.WaterSurpportNo = (dr["给水号"] is DBNull) ? "" : Convert.ToString(dr["给水号"]);
                                waterMeter.WhereItis = (dr["地址"] is DBNull) ? "" : Convert.ToString(dr["地址"]);
                                waterMeter.WMPipeRound = (dr["口径"] is DBNull) ? 0 : Convert.ToDouble(dr["口径"]);
                                waterMeter.SerialNO = (dr["编码"] is DBNull) ? "" : Convert.ToString(dr["编码"]);
                                waterMeter.WaterUsername = (dr["户名"] is DBNull) ? "" : Convert.ToString(dr["户名"]);
                                waterMeter.WaterMeterMarker = (dr["钢印"] is DBNull) ? "" : Convert.ToString(dr["钢印"]);
                                waterMeter.Price = (dr["单价"] is DBNull) ? 0 : Convert.ToDouble(dr["单价"]);
                                waterMeter.PlanID = iResult;
                            }
                            waterMeters.Add(waterMeter);
                        }
                        else
                        {
                            // Unmatched meters are reported by 本点号 only and are not added to
                            // waterMeters.
                            noAuxDataBDHs.Add(waterMeter.OriginalNo);
                        }
                    }
                }
                // Also reached when the plan ID was not positive: the loop was skipped, both lists
                // are empty, and so the result is 0.
                if ((waterMeters.Count <= 0) && (noAuxDataBDHs.Count <= 0))
                {
                    iResult = 0;
                }
            }
            catch
            {
                iResult = -1;
                noAuxDataBDHs = null;
                waterMeters = null;
            }
            return iResult;
        }

        #region
        /// <summary>
        /// Renames Oracle type names in place. number becomes int, or smallint when the column name
        /// contains 是否; date becomes datetime, varchar2 becomes varchar, clob becomes text and blob
        /// becomes image. Other types keep their original text and case, so FLOAT stays FLOAT.
        /// Example: a NUMBER column named 是否缓抄 ends as smallint.
        /// </summary>
        private void GetSqlDBType(TableColumn column)
        {
            string type = column.DataType.ToLower();
            switch (type)
            {
                case "number":
                    if (column.Name.IndexOf("是否") >= 0)
                        column.DataType = "smallint";
                    else
                        column.DataType = "int";
                    break;
                case "date":
                    column.DataType = "datetime";
                    break;
                case "varchar2":
                    column.DataType = "varchar";
                    break;
                case "clob":
                    column.DataType = "text";
                    break;
                case "blob":
                    column.DataType = "image";
                    break;
            }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal: a'b becomes
        /// a''b. A null stays null, and concatenating a null adds nothing, so the literal becomes
        /// ''.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Accepts only names made of letters, digits, _, $, # and dots. It throws
        /// ArgumentException for null, empty, or anything else such as a space or a semicolon.
        /// Letters include non-Latin ones, so Chinese table names pass. The name is returned
        /// unchanged and spliced into SQL exactly as given.
        /// </summary>
        private static string SqlIdentifier(string name)
        {
            if (string.IsNullOrEmpty(name) || !name.All(c => char.IsLetterOrDigit(c) || c == '_' || c == '$' || c == '#' || c == '.'))
                throw new ArgumentException("Invalid table name.", "name");
            return name;
        }

        /// <summary>
        /// Reads every patrol man joined with his phone record. A missing phone makes column 1
        /// DBNull, whose ToString is empty. Convert.ToInt32 throws on DBNull, so a null PATROLMANID
        /// or EXIST fails the whole call and sets the out list to null.
        /// </summary>
        public void GetPatrolMen(out List<PatrolMenMod> patrolMen)
        {
            patrolMen = new List<PatrolMenMod>();
            try
            {
                // Columns are read by position, so the order of the select list must match the
                // indexes used below.
                DataSet resultDs = DBOper.GetQueryResult("SELECT A.PATROLMANID,B.PHONE_NUMBER,A.PATROLMANNAME,A.PATROLDETAIL,A.EXIST,A.DEPARTMENT,A.PATROLERCODE FROM PATROLMEN A LEFT JOIN PHONE B ON A.PHONEID=B.PHONE_ID");
                if (resultDs != null && resultDs.Tables.Count > 0 && resultDs.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in resultDs.Tables[0].Rows)
                    {
                        PatrolMenMod a=new PatrolMenMod()
                        {
                            PTMen_ID=Convert.ToInt32(dr[0]),
                            PTMen_PhoneNum=dr[1].ToString(),
                            PTMen_Name=dr[2].ToString(),
                            PTMen_Detail=dr[3]!=null?dr[3].ToString():"",
                            PTMen_Exist=Convert.ToInt32(dr[4]),
                            PTMen_Dept=dr[5].ToString(),
                            PTMen_Code=dr[6].ToString()
                        };
                        patrolMen.Add(a);
                    }
                }
            }
            catch
            {
                patrolMen = null;
            }
        }

        /// <summary>
        /// Deletes the rows whose ID is in planIDs from the named table, joining ID=n clauses with
        /// OR. Each double is rounded by Convert.ToInt32, which rounds halves to the even integer,
        /// so 2.5 gives ID=2 and 3.5 gives ID=4. Returns the operation result, or -1 when the name
        /// fails SqlIdentifier or the statement throws.
        /// </summary>
        public int DeletePlans(List<double> planIDs, string tableName)
        {
            try
            {
                // Only the table name is text here; the IDs are converted to integers, so nothing
                // else in the statement comes from caller strings.
                string  delCmd = "delete from " + SqlIdentifier(tableName) + " where ";
                string filter = "";
                planIDs.ForEach(id =>
                {
                    filter = filter + " ID=" + Convert.ToInt32(id) + " OR ";
                });

                // Drops the final " OR ", which is exactly four characters. Example: " ID=3 OR
                // ID=5 OR " becomes " ID=3 OR  ID=5".
                if (filter.Length > 0)
                    filter = filter.Substring(0, filter.Length - 4);
                return DBOper.GetOpeResult((delCmd+filter));
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Loads the feedback row for one execution record. If several rows match, each overwrites
        /// the same object and the last row's values remain. Stored image bytes are written to a
        /// JPEG file and replaced by its relative URL, so the caller gets the URL and no bytes. The
        /// out value is null when no row matches or anything throws, including an image that cannot
        /// be decoded.
        /// </summary>
        public void GetFeedBack(int executeID, out WMFeedBack feedBack)
        {
            feedBack = new WMFeedBack();
            try
            {
                DataSet queryDS = DBOper.GetQueryResult("select * from 抄表反馈 where 执行记录ID=" + executeID);
                if (queryDS != null && queryDS.Tables.Count > 0 && queryDS.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in queryDS.Tables[0].Rows)
                    {
                        feedBack.ID = dr["ID"] is DBNull ? 0 : Convert.ToInt32(dr["ID"]);
                        feedBack.ExecuteID = dr["执行记录ID"] is DBNull ? 0 : Convert.ToInt32(dr["执行记录ID"]);
                        feedBack.WaterSurpportNo = dr["给水号"] is DBNull ? "" : Convert.ToString(dr["给水号"]);
                        feedBack.WMValue = dr["水表读数"] is DBNull ? 0 : Convert.ToDouble(dr["水表读数"]);
                        feedBack.ReadTime = dr["抄表时间"] is DBNull ? (DateTime?) null : Convert.ToDateTime(dr["抄表时间"]);
                        feedBack.ApproximateValue = dr["估数"] is DBNull ? 0 : Convert.ToDouble(dr["估数"]);
                        feedBack.WaterWeight = dr["水量"] is DBNull ? 0 : Convert.ToDouble(dr["水量"]);
                        // The cast needs the column to come back as byte[]; any other type throws
                        // and sets the result to null.
                        feedBack.Images = dr["多媒体"] is DBNull ? null : (byte[])(dr["多媒体"]);
                    }
                    //media content to file url
                    if (feedBack.Images != null && feedBack.Images.Length > 0)
                    {
                        // The conversion runs after the row loop, so only the last row's image
                        // produces a file.
                        string url = GenerateImageUrl(feedBack.Images);
                        feedBack.ImageUrl = url;
                        feedBack.Images = null;
                    }
                }
                else
                    feedBack = null;
            }
            catch
            {
                feedBack = null;
            }
        }

        /// <summary>
        /// Decodes the bytes with GDI+, whatever their original format, and re-encodes them as JPEG
        /// under BaseDirectory/DownLoadFiles with a new GUID name, so each call writes a new file.
        /// Invalid image data makes the Bitmap constructor throw, and a missing DownLoadFiles
        /// folder makes Save throw. Both go up to the calling method's catch.
        /// </summary>
        private string GenerateImageUrl(byte[] imageBytes)
        {
            MemoryStream ms = new MemoryStream(imageBytes);
            Bitmap bmp = new Bitmap(ms);
            if (bmp == null)
            {
                throw new FaultException("载入图片出错");
            }
            string filename = Guid.NewGuid().ToString();
            string oldImagepath = AppDomain.CurrentDomain.BaseDirectory + "DownLoadFiles/" + filename + ".jpg";
            bmp.Save(oldImagepath, ImageFormat.Jpeg);
            // The file is saved under the absolute path, but the caller gets only the part below
            // the base directory, such as DownLoadFiles/<guid>.jpg.
            oldImagepath = "DownLoadFiles/" + filename + ".jpg";
            bmp.Dispose();
            return oldImagepath;
        }

        /// <summary>
        /// Adds or modifies one meter whose 编码 has the form A-B-nnn. The first two segments must
        /// equal the plan's code, or nothing is written and 0 is returned. If another record in the
        /// plan already holds the code, the meter is not written: every record numbered at or above
        /// it is shifted up by one, and the summed update results are returned. Otherwise the meter
        /// is written through AddOrModifyWaterMeter. A malformed code throws and gives -1.
        /// </summary>
        public int AddOrUpdateSingleRecord(WaterMeter waterMeter, ItemType itemType,bool UpdatetoResource, AddOrModify addOrModify)
        {
            try
            {
                int iResult = 0;
                if (itemType == ItemType.Resource)
                {
                    //判断编码是否正确,中间新加一个则后面一部分都要向后加一个编码
                    string currentWaterMeterBianMa = waterMeter.SerialNO;
                    // A missing plan gives an empty string, whose split has no second segment, so
                    // the check below throws and the method returns -1.
                    string wmPlanBianMa = "select 编码 from 移动抄表计划 where ID=" + waterMeter.PlanID;
                    string planbm = Convert.ToString(DBOper.GetScalarObject(wmPlanBianMa));
                    // Codes are split on '-', so the plan code needs two segments and the meter
                    // code a third; fewer segments throw and return -1. Example: plan A-B with
                    // meter A-C-001 returns 0.
                    if (currentWaterMeterBianMa.Split('-')[0] != planbm.Split('-')[0] || currentWaterMeterBianMa.Split('-')[1] != planbm.Split('-')[1])
                    {
                        return 0;
                    }
                    // On modify the record's own ID is excluded, so saving a meter with its
                    // unchanged code does not count as a clash.
                    if (addOrModify == AddOrModify.Modify)
                    {
                        wmPlanBianMa = "select ID,编码 from 移动抄表记录 where 计划ID=" + waterMeter.PlanID + " and 编码='" + SqlText(waterMeter.SerialNO) + "' and ID !=" + waterMeter.ID;
                    }
                    else
                    {
                        wmPlanBianMa = "select ID,编码 from 移动抄表记录 where 计划ID=" + waterMeter.PlanID + " and 编码='" + SqlText(waterMeter.SerialNO) + "'";
                    }
                    DataSet dsbm = DBOper.GetQueryResult(wmPlanBianMa);//查找当前编码是否存在
                    // Any row found means some other record of this plan already holds the code.
                    if (dsbm != null && dsbm.Tables.Count > 0 && dsbm.Tables[0].Rows.Count > 0)//存在
                    {
                        if (addOrModify == AddOrModify.Modify)
                        {
                            wmPlanBianMa = "select ID,编码 from 移动抄表记录 where 计划ID=" + waterMeter.PlanID + " and ID !=" + waterMeter.ID;
                        }
                        else
                        {
                            wmPlanBianMa = "select ID,编码 from 移动抄表记录 where 计划ID=" + waterMeter.PlanID;
                        }
                        dsbm = DBOper.GetQueryResult(wmPlanBianMa);
                        // Renumbering pass. Example: adding A-B-005 when A-B-005 and A-B-006 exist
                        // turns 006 into 007 and 005 into 006, freeing 005. Row order does not
                        // matter, because each update targets one ID and uses the value read
                        // before any update. A record whose code has no third segment throws and
                        // ends the call with -1.
                        foreach (DataRow dr in dsbm.Tables[0].Rows)
                        {
                            if (!(dr["ID"] is DBNull) && !(dr["编码"] is DBNull))//判断当前中间的记录是否存在
                                if (Convert.ToInt32(Convert.ToString(dr["编码"]).Split('-')[2]) >= Convert.ToInt32(currentWaterMeterBianMa.Split('-')[2]))
                                {
                                    // Keeps everything before the last '-' and appends the number
                                    // plus one with at least three digits, so 009 becomes 010 and
                                    // 999 becomes 1000.
                                    string upsql = "update 移动抄表记录 set 编码='" + dr["编码"].ToString().Substring(0, dr["编码"].ToString().LastIndexOf('-')) + "-" + string.Format("{0:000}", Convert.ToInt32(Convert.ToString(dr["编码"]).Split('-')[2]) + 1) + "' where ID=" + dr["ID"];
                                    iResult += DBOper.GetOpeResult(upsql);
                                }
                        }
                        // The meter itself is not saved in this branch; only the renumbering
                        // result is returned.
                        return iResult;
                    }
                    else
                    {
                        // For Modify, the shared writer updates the row whose ID is waterMeter.ID.
                        iResult = AddOrModifyWaterMeter(new List<WaterMeter>() { waterMeter }, ItemType.Resource, addOrModify);
                    }
                }
                else
                {
                    // Same steps as the resource branch, against the execution tables and keyed by
                    // 执行计划ID.
                    string currentWaterMeterBianMa = waterMeter.SerialNO;
                    string wmPlanBianMa = "select 编码 from 移动抄表执行计划 where ID=" + waterMeter.PlanID;
                    string planbm = Convert.ToString(DBOper.GetScalarObject(wmPlanBianMa));
                    if (currentWaterMeterBianMa.Split('-')[0] != planbm.Split('-')[0] || currentWaterMeterBianMa.Split('-')[1] != planbm.Split('-')[1])
                    {
                        return 0;
                    }
                    if (addOrModify == AddOrModify.Modify)
                    {
                        wmPlanBianMa = "select ID,编码 from 移动抄表执行记录 where 执行计划ID=" + waterMeter.PlanID + " and 编码='" + SqlText(waterMeter.SerialNO) + "' and ID !=" + waterMeter.ID;
                    }
                    else
                    {
                        wmPlanBianMa = "select ID,编码 from 移动抄表执行记录 where 执行计划ID=" + waterMeter.PlanID + " and 编码='" + SqlText(waterMeter.SerialNO) + "'";
                    }

                    DataSet dsbm = DBOper.GetQueryResult(wmPlanBianMa);
                    if (dsbm != null && dsbm.Tables.Count > 0 && dsbm.Tables[0].Rows.Count > 0)
                    {
                        if (addOrModify == AddOrModify.Modify)
                        {
                            wmPlanBianMa = "select ID,编码 from 移动抄表执行记录 where 执行计划ID=" + waterMeter.PlanID + " and ID !=" + waterMeter.ID;
                        }
                        else
                        {
                            wmPlanBianMa = "select ID,编码 from 移动抄表执行记录 where 执行计划ID=" + waterMeter.PlanID;
                        }
                        dsbm = DBOper.GetQueryResult(wmPlanBianMa);
                        foreach (DataRow dr in dsbm.Tables[0].Rows)
                        {
                            if (!(dr["ID"] is DBNull) && !(dr["编码"] is DBNull))
                                if (Convert.ToInt32(Convert.ToString(dr["编码"]).Split('-')[2]) >= Convert.ToInt32(currentWaterMeterBianMa.Split('-')[2]))
                                {
                                    string upsql = "update 移动抄表执行记录 set 编码='" + dr["编码"].ToString().Substring(0, dr["编码"].ToString().LastIndexOf('-')) + "-" + string.Format("{0:000}", Convert.ToInt32(Convert.ToString(dr["编码"]).Split('-')[2]) + 1) + "' where ID=" + dr["ID"];
                                    iResult += DBOper.GetOpeResult(upsql);
                                }
                        }
                    }
                    else
                        iResult = AddOrModifyWaterMeter(new List<WaterMeter>() { waterMeter }, ItemType.Execution, addOrModify);
                    // Runs after either the renumbering or the write whenever the result is
                    // positive. Its own result is not added to the return value.
                    if (iResult > 0 && UpdatetoResource)
                    {
                        UpdateResourceFromExecution(waterMeter, addOrModify);
                    }
                }
                return iResult;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Mirrors one execution-tier meter into the resource tier, using the execution plan's 资源ID
        /// as the resource plan. Add inserts a new resource record there. Modify updates every
        /// record in that plan whose 本点号 matches, so it cannot change 本点号 or the coordinates.
        /// Returns the operation result, 0 when there is no positive 资源ID, and -1 on any error.
        /// </summary>
        public int UpdateResourceFromExecution(WaterMeter waterMeter, AddOrModify addOrModify)
        {
            int iResult = 0;
            try
            {
                // A null result or a value that is not above 0 skips all writes and returns 0; a
                // DBNull makes Convert.ToInt32 throw and returns -1.
                object resourceID = DBOper.GetScalarObject("select 资源ID from 移动抄表执行计划 where ID=" + waterMeter.PlanID);
                if (resourceID != null && Convert.ToInt32(resourceID) > 0)
                {
                    if (addOrModify == AddOrModify.Add)
                    {
                        string cmd = "insert into 移动抄表记录 (计划ID,给水号,本点号,地址,口径,编码,户名,钢印,单价,横座标,纵座标) values(";
                        cmd = cmd + Convert.ToInt32(resourceID) + ",";
                        cmd = cmd + "'" + SqlText(waterMeter.WaterSurpportNo) + "',";
                        cmd = cmd + "'" + SqlText(waterMeter.OriginalNo) + "',";
                        cmd = cmd + "'" + SqlText(waterMeter.WhereItis) + "',";
                        // Doubles are concatenated with the current culture's formatting, so the
                        // SQL literal depends on the server culture's decimal separator.
                        cmd = cmd + waterMeter.WMPipeRound + ",";
                        cmd = cmd + "'" + SqlText(waterMeter.SerialNO) + "',";
                        cmd = cmd + "'" + SqlText(waterMeter.WaterUsername) + "',";
                        cmd = cmd + "'" + SqlText(waterMeter.WaterMeterMarker) + "',";
                        cmd = cmd + waterMeter.Price + ",";
                        cmd = cmd + waterMeter.XPos + ",";
                        cmd = cmd + waterMeter.YPos ;
                        cmd = cmd + ")";
                        iResult += DBOper.GetOpeResult(cmd);
                    }
                    else
                    {
                        string cmd = "update 移动抄表记录 set ";
                        cmd = cmd + "给水号='" + SqlText(waterMeter.WaterSurpportNo) + "',";
                        cmd = cmd + "地址='" + SqlText(waterMeter.WhereItis) + "',";
                        cmd = cmd + "口径=" + waterMeter.WMPipeRound + ",";
                        cmd = cmd + "编码='" + SqlText(waterMeter.SerialNO) + "',";
                        cmd = cmd + "户名='" + SqlText(waterMeter.WaterUsername) + "',";
                        cmd = cmd + "钢印='" + SqlText(waterMeter.WaterMeterMarker) + "',";
                        cmd = cmd + "单价=" + waterMeter.Price + " ";
                        cmd = cmd + "where 计划ID=" + Convert.ToInt32(resourceID) + " and 本点号='" + SqlText(waterMeter.OriginalNo) + "'";
                        iResult = DBOper.GetOpeResult(cmd);
                    }
                }
            }
            catch 
            {
                iResult = -1;
            }
            return iResult;
        }

        /// <summary>
        /// Stores an uploaded spreadsheet as UpLoadFile/&lt;uploader&gt;.xls under the base
        /// directory, overwriting an earlier upload with the same name. The write happens only when
        /// the resolved path stays inside UpLoadFile. Otherwise, or on any write error, the call
        /// does nothing and reports nothing. ImportExcelWaterMeters later finds the file by the
        /// same naming rule.
        /// </summary>
        public void UploadExcelFile(string uploader, byte[] fileBytes)
        {
            try
            {
                // The uploader string becomes the file name unchanged. Any path separators in it
                // are judged by IsInUploadFolder and are not removed.
                string path = AppDomain.CurrentDomain.BaseDirectory + "UpLoadFile/" + uploader + ".xls";
                if (IsInUploadFolder(path))
                    System.IO.File.WriteAllBytes(path, fileBytes);
            }
            catch 
            { 
            }
        }

        /// <summary>
        /// 路径是否在上传目录（UpLoadFile）之内
        /// </summary>
        private static bool IsInUploadFolder(string path)
        {
            // Resolves both paths to absolute form and compares prefixes without regard to case. A
            // separator is appended to the folder so a sibling such as UpLoadFileX does not match.
            // Example: an uploader of ../x resolves to x.xls in the base directory, which lacks
            // the prefix, so the result is false.
            string folder = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + "UpLoadFile/").TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(folder, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Reads back the spreadsheet uploaded under userName and parses it into meters, returning
        /// their count. It returns 0 when the file is missing, lies outside UpLoadFile or gives no
        /// rows, and -1 with a null list when reading throws. The meters are only returned; nothing
        /// is written to the database here.
        /// </summary>
        public int ImportExcelWaterMeters(string userName, int planID, out List<WaterMeter> waterMeters)
        {
            int iResult=0;
            waterMeters=new List<WaterMeter>();
            try
            {
                string uploader = userName;
                // Uses the same path rule as UploadExcelFile, so a user reads back only the file
                // uploaded under the same name.
                string path = AppDomain.CurrentDomain.BaseDirectory + "UpLoadFile/" + uploader + ".xls";
                if (IsInUploadFolder(path) && System.IO.File.Exists(path))
                {
                    waterMeters=ImportExcelToDB(path);
                    if (waterMeters == null || waterMeters.Count <= 0)
                        iResult = 0;
                    else
                        iResult =waterMeters.Count;
                }
            }
            catch
            {
                waterMeters=null;
                iResult = -1;
            }
            return iResult;
        }

        /// <summary>
        /// Parses every sheet of a workbook with Koogra and skips each sheet's first row as a
        /// header. Columns in order fill SerialNO, XPos, YPos, OriginalNo, WaterSurpportNo,
        /// WMPipeRound, WhereItis, WaterUsername, WaterMeterMarker and Price. An empty first cell
        /// ends that sheet, and a row whose cells fail to convert is dropped without notice. The
        /// list is only returned; nothing reaches the database.
        /// </summary>
        protected List<WaterMeter> ImportExcelToDB(string path)
        {
            global::Net.SourceForge.Koogra.Excel.Workbook excelWorkbook = new global::Net.SourceForge.Koogra.Excel.Workbook(path);
            List<WaterMeter> waterMeterList=new List<WaterMeter>();
            foreach (Worksheet sheet in excelWorkbook.Sheets)
            {
                // Starts one past MinRow so the header row is skipped. The casts need the row
                // indexes to fit in int.
                for (int i = (int)sheet.Rows.MinRow + 1; i <= (int)sheet.Rows.MaxRow; i++)
                {
                    Row aRow = sheet.Rows[(uint)i];
                    if (aRow != null)
                    {
                        WaterMeter waterMeterMod = new WaterMeter();
                        try
                        {
                            if (aRow.Cells[0] != null && (aRow.Cells[0].FormattedValue() != ""))
                            {
                                waterMeterMod.SerialNO = aRow.Cells[0].FormattedValue();
                            }
                            else
                            {
                                // break leaves only the row loop, so reading goes on with the next
                                // sheet.
                                break;
                            }
                            if (aRow.Cells[1] != null && aRow.Cells[2] != null && (aRow.Cells[1].FormattedValue() != "") && (aRow.Cells[2].FormattedValue() != ""))
                            {
                                waterMeterMod.XPos = Convert.ToDouble(aRow.Cells[1].FormattedValue());
                                waterMeterMod.YPos = Convert.ToDouble(aRow.Cells[2].FormattedValue());
                            }
                            else
                            {
                                // Both coordinates are needed; if either cell is empty, the meter
                                // is placed at 0,0.
                                waterMeterMod.XPos = 0;
                                waterMeterMod.YPos = 0;
                            }
                            if (aRow.Cells[3] != null && (aRow.Cells[3].FormattedValue() != ""))
                            {
                                waterMeterMod.OriginalNo = aRow.Cells[3].FormattedValue();
                            }
                            if (aRow.Cells[4] != null && (aRow.Cells[4].FormattedValue() != ""))
                            {
                                waterMeterMod.WaterSurpportNo = Convert.ToString(aRow.Cells[4].FormattedValue());
                            }
                            if (aRow.Cells[5] != null && (aRow.Cells[5].FormattedValue() != ""))
                            {
                                waterMeterMod.WMPipeRound = Convert.ToDouble(aRow.Cells[5].FormattedValue());
                            }
                            if (aRow.Cells[6] != null && (aRow.Cells[6].FormattedValue() != ""))
                            {
                                waterMeterMod.WhereItis = aRow.Cells[6].FormattedValue();
                            }
                            if (aRow.Cells[7] != null && (aRow.Cells[7].FormattedValue() != ""))
                            {
                                waterMeterMod.WaterUsername = aRow.Cells[7].FormattedValue();
                            }
                            if (aRow.Cells[8] != null && (aRow.Cells[8].FormattedValue() != ""))
                            {
                                waterMeterMod.WaterMeterMarker = aRow.Cells[8].FormattedValue();
                            }
                            if (aRow.Cells[9] != null && (aRow.Cells[9].FormattedValue() != ""))
                            {
                                waterMeterMod.Price = Convert.ToDouble(aRow.Cells[9].FormattedValue());
                            }

                            // Added only when every conversion above succeeded. The catch drops
                            // the whole row and keeps the earlier rows.
                            waterMeterList.Add(waterMeterMod);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            return waterMeterList;
        }

        /// <summary>
        /// Builds per-person statistics for active patrol men over a range that runs from start to
        /// the last second of end's day. One PatrolStat object is reused: for each person its
        /// Userid is set first, and then its ErrDetail, TraceDistance and WaterMeterStatisticStr
        /// are read into extra columns of a copied table. Returns an empty list when no active men
        /// exist and null on any error.
        /// </summary>
        public List<PatrolManStatistics> GetPatrolManStatistics(DateTime start, DateTime end)
        {
            List<PatrolManStatistics> pms=new List<PatrolManStatistics>();
            try
            {
                // Only rows with EXIST=1 are counted.
                DataSet ds = DBOper.GetQueryResult("SELECT PATROLMANID,PATROLMANNAME FROM PATROLMEN WHERE EXIST=1");
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    DataSet newds = new DataSet();
                    // ToTable makes a new table, so the added columns do not change the query
                    // result. Columns added by name alone are string columns, which is why each
                    // statistic is stored as text.
                    newds.Tables.Add(ds.Tables[0].DefaultView.ToTable());
                    newds.Tables[0].Columns.Add("ERRORCOUNT");
                    newds.Tables[0].Columns.Add("TRACEDISTANCE");
                    newds.Tables[0].Columns.Add("EQUIPMENTCOUNT");

                    // Example: an end at midnight of some day becomes 23:59:59 of that day, so the
                    // whole end day is included. An end with a time of day moves the bound by that
                    // time.
                    PatrolStat patrolstat = new PatrolStat(start.ToString("yyyy-MM-dd HH:mm:ss"), end.AddDays(1).AddSeconds(-1).ToString("yyyy-MM-dd HH:mm:ss"));//这种情况是从00:00:00到24:00:00
                    for (int i = 0; i < newds.Tables[0].Rows.Count; i++)
                    {
                        // Column 0 is PATROLMANID, passed as text.
                        patrolstat.Userid = newds.Tables[0].Rows[i][0].ToString(); //开始统计

                        string errcountstr = patrolstat.ErrDetail;
                        newds.Tables[0].Rows[i]["ERRORCOUNT"] = errcountstr;//统计每人的异常点个数

                        string tracedistancestr = patrolstat.TraceDistance;
                        newds.Tables[0].Rows[i]["TRACEDISTANCE"] = tracedistancestr;//统计每人的巡检路线长度
                        // A null statistics string is shown as 0/0.
                        string eqcountstr = patrolstat.WaterMeterStatisticStr == null ? "0/0" : patrolstat.WaterMeterStatisticStr;
                        newds.Tables[0].Rows[i]["EQUIPMENTCOUNT"] = eqcountstr;//统计每人的巡检的设备量
                    }
                    foreach (DataRow dr in newds.Tables[0].Rows)
                    {
                        PatrolManStatistics pm = new PatrolManStatistics();
                        pm.PATROLMANID = dr["PATROLMANID"].ToString();
                        pm.PATROLMANNAME = dr["PATROLMANNAME"].ToString();
                        pm.ERRORCOUNT = dr["ERRORCOUNT"].ToString();
                        pm.TRACEDISTANCE = dr["TRACEDISTANCE"].ToString();
                        pm.EQUIPMENTCOUNT = dr["EQUIPMENTCOUNT"].ToString();
                        pms.Add(pm);
                    }
                }
                return pms;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Loads every exception row whose 执行记录ID equals the argument. Images are turned into file
        /// URLs as in GetFeedBack. Any error, including an image that cannot be decoded in any row,
        /// discards the whole list and sets it to null.
        /// </summary>
        public void GetWaterMeterExceptions(int waterMeterID, out List<WaterMeterException> waterMeterExceptions)
        {
            waterMeterExceptions = new List<WaterMeterException>();
            try
            {
                DataSet queryDS = DBOper.GetQueryResult("select * from 抄表异常 where 执行记录ID=" + waterMeterID);
                if (queryDS != null && queryDS.Tables.Count > 0 && queryDS.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in queryDS.Tables[0].Rows)
                    {
                        WaterMeterException waterMeterException=new WaterMeterException();
                        waterMeterException.ID = dr["ID"] is DBNull ? 0 : Convert.ToInt32(dr["ID"]);
                        waterMeterException.ExecuteID = dr["执行记录ID"] is DBNull ? 0 : Convert.ToInt32(dr["执行记录ID"]);
                        waterMeterException.Description = dr["异常描述"] is DBNull ? "" : Convert.ToString(dr["异常描述"]);
                        waterMeterException.Remark=dr["备注"] is DBNull ? "" : Convert.ToString(dr["备注"]);
                        waterMeterException.SupportNo = dr["给水号"] is DBNull ? "" : Convert.ToString(dr["给水号"]);
                        waterMeterException.ReportTime = dr["上报时间"] is DBNull ? (DateTime?)null : Convert.ToDateTime(dr["上报时间"]);
                        waterMeterException.Images = dr["多媒体"] is DBNull ? null : (byte[])(dr["多媒体"]);
                        //为了方便客户端直接用url定位文件，而不用进行转换
                        if (waterMeterException.Images != null && waterMeterException.Images.Length > 0)
                        {
                            string url = GenerateImageUrl(waterMeterException.Images);
                            waterMeterException.ImageUrl = url;
                            waterMeterException.Images = null;
                        }
                        waterMeterExceptions.Add(waterMeterException);
                    }
                }
            }
            catch
            {
                waterMeterExceptions = null;
            }
        }

        /// <summary>
        /// Lists all plans of the chosen tier. Execution plans also carry the patrol man, the
        /// assignment and execution dates, the year-month and 资源ID. Any other ItemType value leaves
        /// the list empty, and an error sets it to null.
        /// </summary>
        public void GetWaterMeterPlan(ItemType itemType,out List<WaterMeterPlan> waterMeterPlans)
        {
            waterMeterPlans=new List<WaterMeterPlan>();
            try
            {
                if (itemType == ItemType.Resource)
                {
                    DataSet queryDS = DBOper.GetQueryResult("select * from 移动抄表计划");
                    if (queryDS != null && queryDS.Tables.Count > 0 && queryDS.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow dr in queryDS.Tables[0].Rows)
                        {
                            WaterMeterPlan waterMeterPlan = new WaterMeterPlan();
                            waterMeterPlan.ID = dr["ID"] is DBNull ? 0 : Convert.ToInt32(dr["ID"]);
                            waterMeterPlan.PlanCode = dr["编码"] is DBNull ? "" : Convert.ToString(dr["编码"]);
                            waterMeterPlan.PlanName = dr["名称"] is DBNull ? "" : Convert.ToString(dr["名称"]);
                            waterMeterPlan.Description = dr["描述"] is DBNull ? "" : Convert.ToString(dr["描述"]);
                            waterMeterPlan.PlanArea = dr["范围"] is DBNull ? "" : Convert.ToString(dr["范围"]);
                            waterMeterPlan.AddMan = dr["录入人"] is DBNull ? "" : Convert.ToString(dr["录入人"]);
                            waterMeterPlan.AddTime = dr["录入日期"] is DBNull ? (DateTime?)null : Convert.ToDateTime(dr["录入日期"]);
                            waterMeterPlans.Add(waterMeterPlan);
                        }
                    }
                }
                else if (itemType == ItemType.Execution)
                {
                    DataSet queryDS = DBOper.GetQueryResult("select * from 移动抄表执行计划");
                    if (queryDS != null && queryDS.Tables.Count > 0 && queryDS.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow dr in queryDS.Tables[0].Rows)
                        {
                            WaterMeterPlan waterMeterPlan = new WaterMeterPlan();
                            waterMeterPlan.ID = dr["ID"] is DBNull ? 0 : Convert.ToInt32(dr["ID"]);
                            waterMeterPlan.PlanCode = dr["编码"] is DBNull ? "" : Convert.ToString(dr["编码"]);
                            waterMeterPlan.PlanName = dr["名称"] is DBNull ? "" : Convert.ToString(dr["名称"]);
                            waterMeterPlan.Description = dr["描述"] is DBNull ? "" : Convert.ToString(dr["描述"]);
                            waterMeterPlan.PlanArea = dr["范围"] is DBNull ? "" : Convert.ToString(dr["范围"]);
                            waterMeterPlan.PatrolManCode = dr["抄表员代码"] is DBNull ? "" : Convert.ToString(dr["抄表员代码"]);
                            waterMeterPlan.PatrolManName = dr["抄表员名称"] is DBNull ? "" : Convert.ToString(dr["抄表员名称"]);
                            waterMeterPlan.AssignMan = dr["分配人"] is DBNull ? "" : Convert.ToString(dr["分配人"]);
                            waterMeterPlan.AssignTime = dr["分配日期"] is DBNull ? (DateTime?)null : Convert.ToDateTime(dr["分配日期"]);
                            waterMeterPlan.ExecuteTime = dr["执行日期"] is DBNull ? (DateTime?)null : Convert.ToDateTime(dr["执行日期"]);
                            waterMeterPlan.YearMonth = dr["年月"] is DBNull ? "" : Convert.ToString(dr["年月"]);
                            waterMeterPlan.ResourceID = dr["资源ID"] is DBNull ? 0 : Convert.ToInt32(dr["资源ID"]);
                            waterMeterPlans.Add(waterMeterPlan);
                        }
                    }
                }
            }
            catch
            {
                waterMeterPlans = null;
            }
        }

        /// <summary>
        /// Lists the meter records of one plan. For the execution tier the query left-joins
        /// feedback and exception rows by 执行记录ID. A record with no feedback gets 0 readings and an
        /// empty remark. A record matched by two joined rows appears twice, with the same ID.
        /// </summary>
        public void GetWaterMeterRecord(int PlanID, ItemType itemType, out List<WaterMeter> waterMeters)
        {
            waterMeters=new List<WaterMeter>();
            try
            {
                if (itemType == ItemType.Resource)
                {
                    DataSet queryDS = DBOper.GetQueryResult("select * from 移动抄表记录 where 计划ID=" + PlanID);
                    if (queryDS != null && queryDS.Tables.Count > 0 && queryDS.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow dr in queryDS.Tables[0].Rows)
                        {
                            WaterMeter waterMeter = new WaterMeter();
                            waterMeter.ID = dr["ID"] is DBNull ? 0 : Convert.ToInt32(dr["ID"]);
                            waterMeter.PlanID = dr["计划ID"] is DBNull ? 0 : Convert.ToInt32(dr["计划ID"]);
                            waterMeter.WaterSurpportNo = dr["给水号"] is DBNull ? "" : Convert.ToString(dr["给水号"]);
                            waterMeter.OriginalNo = dr["本点号"] is DBNull ? "" : Convert.ToString(dr["本点号"]);
                            waterMeter.WhereItis = dr["地址"] is DBNull ? "" : Convert.ToString(dr["地址"]);
                            waterMeter.WMPipeRound = dr["口径"] is DBNull ? 0 : Convert.ToDouble(dr["口径"]);
                            waterMeter.SerialNO = dr["编码"] is DBNull ? "" : Convert.ToString(dr["编码"]);
                            waterMeter.WaterUsername = dr["户名"] is DBNull ? "" : Convert.ToString(dr["户名"]);
                            waterMeter.WaterMeterMarker = dr["钢印"] is DBNull ? "" : Convert.ToString(dr["钢印"]);
                            waterMeter.Price = dr["单价"] is DBNull ? 0 : Convert.ToDouble(dr["单价"]);
                            waterMeter.XPos = dr["横座标"] is DBNull ? 0 : Convert.ToDouble(dr["横座标"]);
                            waterMeter.YPos = dr["纵座标"] is DBNull ? 0 : Convert.ToDouble(dr["纵座标"]);
                            waterMeters.Add(waterMeter);
                        }
                    }
                }
                else if (itemType == ItemType.Execution)
                {
                    DataSet queryDS = DBOper.GetQueryResult("select A.*,B.水量,B.水表读数,C.备注 from 移动抄表执行记录 A left join 抄表反馈 B on A.ID=B.执行记录ID left join 抄表异常 C on A.ID=C.执行记录ID where A.执行计划ID=" + PlanID);
                    if (queryDS != null && queryDS.Tables.Count > 0 && queryDS.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow dr in queryDS.Tables[0].Rows)
                        {
                            WaterMeter waterMeter = new WaterMeter();
                            waterMeter.ID = dr["ID"] is DBNull ? 0 : Convert.ToInt32(dr["ID"]);
                            waterMeter.PlanID = dr["执行计划ID"] is DBNull ? 0 : Convert.ToInt32(dr["执行计划ID"]);
                            waterMeter.WaterSurpportNo = dr["给水号"] is DBNull ? "" : Convert.ToString(dr["给水号"]);
                            waterMeter.OriginalNo = dr["本点号"] is DBNull ? "" : Convert.ToString(dr["本点号"]);
                            waterMeter.WhereItis = dr["地址"] is DBNull ? "" : Convert.ToString(dr["地址"]);
                            waterMeter.WMPipeRound = dr["口径"] is DBNull ? 0 : Convert.ToDouble(dr["口径"]);
                            waterMeter.SerialNO = dr["编码"] is DBNull ? "" : Convert.ToString(dr["编码"]);
                            waterMeter.WaterUsername = dr["户名"] is DBNull ? "" : Convert.ToString(dr["户名"]);
                            waterMeter.WaterMeterMarker = dr["钢印"] is DBNull ? "" : Convert.ToString(dr["钢印"]);
                            waterMeter.Price = dr["单价"] is DBNull ? 0 : Convert.ToDouble(dr["单价"]);
                            waterMeter.ExecuteTime=dr["执行日期"] is DBNull ? (DateTime?) null : Convert.ToDateTime(dr["执行日期"]);
                            waterMeter.WaterMeterReadTime = dr["抄表时间"] is DBNull ? (DateTime?)null : Convert.ToDateTime(dr["抄表时间"]);
                            // Flag columns hold numbers, and any non-zero value reads as true.
                            waterMeter.MeterIsDelayRead = dr["是否缓抄"] is DBNull ? false : Convert.ToBoolean((Convert.ToInt32(dr["是否缓抄"])));
                            waterMeter.DelayTime = dr["缓抄时间"] is DBNull ? (DateTime?)null : Convert.ToDateTime(dr["缓抄时间"]);
                            waterMeter.IsNoBill = dr["是否不出单"] is DBNull ? false : Convert.ToBoolean((Convert.ToInt32(dr["是否不出单"])));
                            waterMeter.PatrolManCode = dr["抄表员代码"] is DBNull ? "" : Convert.ToString(dr["抄表员代码"]);
                            waterMeter.PatrolManName = dr["抄表员名称"] is DBNull ? "" : Convert.ToString(dr["抄表员名称"]);
                            waterMeter.XPos = dr["横座标"] is DBNull ? 0 : Convert.ToDouble(dr["横座标"]);
                            waterMeter.YPos = dr["纵座标"] is DBNull ? 0 : Convert.ToDouble(dr["纵座标"]);
                            waterMeter.WaterWeight = dr["水量"] is DBNull ? 0 : Convert.ToDouble(dr["水量"]);
                            waterMeter.StopNumber = dr["水表读数"] is DBNull ? 0 : Convert.ToDouble(dr["水表读数"]);
                            waterMeter.ExcpExplain = dr["备注"] is DBNull ? "" : Convert.ToString(dr["备注"]);
                            waterMeters.Add(waterMeter);
                        }
                    }
                }
            }
            catch
            {
                waterMeters = null;
            }
        }

        /// <summary>
        /// Inserts or updates one plan row in the tier's table and returns the plan ID. On add,
        /// that is the sequence value GetNewPlanId reads right after the insert; on modify, it is
        /// the ID passed in. A zero insert or update result returns -1, as does any exception.
        /// Modify changes only 编码, 名称 and 描述 in both tiers.
        /// </summary>
        public Int32 AddOrModifyWaterMeterPlan(WaterMeterPlan waterMeterPlan, ItemType itemType, AddOrModify addOrModify)
        {
            int iResult = 0;
            try
            {
                if (itemType == ItemType.Resource)
                {
                    if (addOrModify == AddOrModify.Add)
                    {
                        iResult = DBOper.GetOpeResult("insert into 移动抄表计划" +
                       "(编码,名称,描述,录入人,录入日期) " +
                       "values (" +
                       "'" + SqlText(waterMeterPlan.PlanCode) + "'" + "," +
                       "'" + SqlText(waterMeterPlan.PlanName) + "'" + "," +
                       "'" + SqlText(waterMeterPlan.Description) + "'" + "," +
                       "'" + SqlText(waterMeterPlan.AddMan) + "'" + "," +
                       "to_date(to_char(sysdate,'yyyy-MM-dd hh24:mi:ss'),'yyyy-MM-dd hh24:mi:ss')" +
                       ")"
                       );
                        if (iResult > 0)
                        {
                            iResult = GetNewPlanId("移动抄表计划");
                        }
                        else
                        {
                            iResult = -1;
                        }
                    }
                    else if (addOrModify == AddOrModify.Modify)
                    {
                        iResult = DBOper.GetOpeResult(
                            "update 移动抄表计划 set " +
                            "编码='" + SqlText(waterMeterPlan.PlanCode) + "'," +
                            "名称='" + SqlText(waterMeterPlan.PlanName) + "'," +
                            "描述='" + SqlText(waterMeterPlan.Description) + "' " +
                            "where ID=" + waterMeterPlan.ID
                            );
                        if (iResult > 0)
                        {
                            iResult = waterMeterPlan.ID;
                        }
                        else
                        {
                            iResult = -1;
                        }
                    }
                }
                else if (itemType == ItemType.Execution)
                {
                    if (addOrModify == AddOrModify.Add)
                    {
                        iResult = DBOper.GetOpeResult("insert into 移动抄表执行计划" +
                       "(编码,名称,描述,分配人,分配日期,执行日期,年月,抄表员代码,抄表员名称,资源ID,范围) " +
                       "values (" +
                       "'" + SqlText(waterMeterPlan.PlanCode) + "'" + "," +
                       "'" + SqlText(waterMeterPlan.PlanName) + "'" + "," +
                       "'" + SqlText(waterMeterPlan.Description) + "'" + "," +
                       "'" + SqlText(waterMeterPlan.AssignMan) + "'" + "," +
                       "to_date(to_char(sysdate,'yyyy-MM-dd hh24:mi:ss'),'yyyy-MM-dd hh24:mi:ss')" + "," +
                       "to_date('" + waterMeterPlan.ExecuteTime.Value.ToString("yyyy-MM-dd") + "','yyyy-MM-dd hh24:mi:ss')," +
                       "'" + SqlText(waterMeterPlan.YearMonth) + "'" + "," +
                       "'" + SqlText(waterMeterPlan.PatrolManCode) + "'" + "," +
                       "'" + SqlText(waterMeterPlan.PatrolManName) + "'" + "," +
                       waterMeterPlan.ResourceID + "," +
                       "'" + SqlText(waterMeterPlan.PlanArea) + "'" +
                       ")"
                       );
                        if (iResult > 0)
                        {
                            iResult = GetNewPlanId("移动抄表执行计划");
                        }
                        else
                        {
                            iResult = -1;
                        }
                    }
                    else if (addOrModify == AddOrModify.Modify)
                    {
                        iResult = DBOper.GetOpeResult(
                            "update 移动抄表执行计划 set " +
                            "编码='" + SqlText(waterMeterPlan.PlanCode) + "'," +
                            "名称='" + SqlText(waterMeterPlan.PlanName) + "'," +
                            "描述='" + SqlText(waterMeterPlan.Description) + "' " +
                            "where ID=" + waterMeterPlan.ID
                            );
                        if (iResult > 0)
                        {
                            iResult = waterMeterPlan.ID;
                        }
                        else
                        {
                            iResult = -1;
                        }
                    }
                }
            }
            catch
            {
                iResult = -1;
            }
            return iResult;
        }

        /// <summary>
        /// Writes meter records for the chosen tier. Add inserts every meter in the list and
        /// returns the summed results. Modify updates only the first meter, found by its ID, and
        /// only 给水号, 地址, 口径, 编码, 户名, 钢印 and 单价. An empty list returns 0 and writes nothing. An
        /// exception partway through an add leaves the earlier inserts in place and returns -1.
        /// </summary>
        public int AddOrModifyWaterMeter(List<WaterMeter> waterMeters, ItemType itemType, AddOrModify addOrModify)
        {
            int iResult = 0;
            try
            {
                if (itemType == ItemType.Resource)
                {
                    if (waterMeters.Count > 0)
                    {
                        if (addOrModify == AddOrModify.Add)
                        {
                            waterMeters.ForEach(waterMeter =>
                            {
                                string cmd = "insert into 移动抄表记录(计划ID,给水号,本点号,地址,口径,编码,户名,钢印,单价,横座标,纵座标) values (";
                                cmd = cmd + waterMeter.PlanID+",";
                                cmd = cmd + "'" + SqlText(waterMeter.WaterSurpportNo) + "',";
                                cmd = cmd + "'" + SqlText(waterMeter.OriginalNo) + "',";
                                cmd = cmd + "'" + SqlText(waterMeter.WhereItis) + "',";
                                cmd = cmd + waterMeter.WMPipeRound + ",";
                                cmd = cmd + "'" + SqlText(waterMeter.SerialNO) + "',";
                                cmd = cmd + "'" + SqlText(waterMeter.WaterUsername) + "',";
                                cmd = cmd + "'" + SqlText(waterMeter.WaterMeterMarker) + "',";
                                cmd = cmd + waterMeter.Price + ",";
                                cmd = cmd + waterMeter.XPos + ",";
                                cmd = cmd + waterMeter.YPos ;
                                cmd = cmd + ")";
                                iResult = iResult+DBOper.GetOpeResult(cmd);
                            });
                        }
                        else if (addOrModify == AddOrModify.Modify)
                        {
                            // Only the first list element is used for Modify; the rest are
                            // ignored.
                            WaterMeter waterMeter = waterMeters[0];
                            string cmd = "update 移动抄表记录 set ";
                            cmd = cmd + "给水号='" + SqlText(waterMeter.WaterSurpportNo) + "',";
                            cmd = cmd + "地址='" + SqlText(waterMeter.WhereItis) + "',";
                            cmd = cmd + "口径=" + waterMeter.WMPipeRound + ",";
                            cmd = cmd + "编码='" + SqlText(waterMeter.SerialNO) + "',";
                            cmd = cmd + "户名='" + SqlText(waterMeter.WaterUsername) + "',";
                            cmd = cmd + "钢印='" + SqlText(waterMeter.WaterMeterMarker) + "',";
                            cmd = cmd + "单价=" + waterMeter.Price + " ";
                            cmd = cmd + "where ID=" + waterMeter.ID ;
                            iResult=DBOper.GetOpeResult(cmd);
                        }
                    }
                }
                else if (itemType==ItemType.Execution)
                {
                    if (waterMeters.Count > 0)
                    {
                        if (addOrModify == AddOrModify.Add)
                        {
                            //加入抄表员的名称和代码
                            string cbymc = "";
                            string cbyda = "";
                            DateTime zxrq = default(DateTime);
                            // Defaults come from the plan of the first meter only, and they apply
                            // to every meter in the list whatever its own PlanID.
                            DataSet patrolCodeDS = DBOper.GetQueryResult("select 抄表员代码,抄表员名称,执行日期 from 移动抄表执行计划 where ID=" + waterMeters[0].PlanID);
                            if (patrolCodeDS != null && patrolCodeDS.Tables.Count > 0 && patrolCodeDS.Tables[0].Rows.Count > 0)
                            {
                                cbyda = patrolCodeDS.Tables[0].Rows[0]["抄表员代码"].ToString();
                                cbymc = patrolCodeDS.Tables[0].Rows[0]["抄表员名称"].ToString();
                                // A null 执行日期 makes Convert.ToDateTime throw, and the whole add
                                // returns -1. If no plan row is found, zxrq keeps DateTime's
                                // default value.
                                zxrq = Convert.ToDateTime(patrolCodeDS.Tables[0].Rows[0]["执行日期"]);
                            }
                            waterMeters.ForEach(waterMeter =>
                            {
                                string cmd = "insert into 移动抄表执行记录(执行计划ID,给水号,本点号,地址,口径,编码,户名,钢印,单价,横座标,纵座标,抄表员代码,抄表员名称,巡检员编号,执行日期) values (";
                                cmd = cmd + waterMeter.PlanID + ",";
                                cmd = cmd + "'" + SqlText(waterMeter.WaterSurpportNo) + "',";
                                cmd = cmd + "'" + SqlText(waterMeter.OriginalNo) + "',";
                                cmd = cmd + "'" + SqlText(waterMeter.WhereItis) + "',";
                                cmd = cmd + waterMeter.WMPipeRound + ",";
                                cmd = cmd + "'" + SqlText(waterMeter.SerialNO) + "',";
                                cmd = cmd + "'" + SqlText(waterMeter.WaterUsername) + "',";
                                cmd = cmd + "'" + SqlText(waterMeter.WaterMeterMarker) + "',";
                                cmd = cmd + waterMeter.Price + ",";
                                cmd = cmd + waterMeter.XPos + ",";
                                cmd = cmd + waterMeter.YPos + ",";
                                // A meter's own patrol man code and name are used when they are
                                // not empty; otherwise the plan's values are used.
                                cmd = cmd + "'" + SqlText(!string.IsNullOrEmpty(waterMeter.PatrolManCode) ? waterMeter.PatrolManCode : cbyda) + "',";
                                cmd = cmd + "'" + SqlText(!string.IsNullOrEmpty(waterMeter.PatrolManName) ? waterMeter.PatrolManName : cbymc) + "'" + ",";
                                cmd = cmd + waterMeter.PatrolManID + ",";
                                // The meter's ExecuteTime is used when set, otherwise the plan's
                                // 执行日期. It is formatted with 24-hour time to match the hh24 mask.
                                cmd = cmd + "to_date('" + (waterMeter.ExecuteTime.HasValue ? waterMeter.ExecuteTime : zxrq).Value.ToString("yyyy-MM-dd HH:mm:ss") + "','yyyy-MM-dd hh24:mi:ss')" ; 
                                cmd = cmd + ")";
                                iResult = iResult + DBOper.GetOpeResult(cmd);
                            });
                        }
                        else if (addOrModify == AddOrModify.Modify)
                        {
                            WaterMeter waterMeter = waterMeters[0];
                            string cmd = "update 移动抄表执行记录 set ";
                            cmd = cmd + "给水号='" + SqlText(waterMeter.WaterSurpportNo) + "',";
                            cmd = cmd + "地址='" + SqlText(waterMeter.WhereItis) + "',";
                            cmd = cmd + "口径=" + waterMeter.WMPipeRound + ",";
                            cmd = cmd + "编码='" + SqlText(waterMeter.SerialNO) + "',";
                            cmd = cmd + "户名='" + SqlText(waterMeter.WaterUsername) + "',";
                            cmd = cmd + "钢印='" + SqlText(waterMeter.WaterMeterMarker) + "',";
                            cmd = cmd + "单价=" + waterMeter.Price + " ";
                            cmd = cmd + "where ID=" + waterMeter.ID;
                            iResult = DBOper.GetOpeResult(cmd);
                        }
                    }
                }
            }
            catch
            {
                iResult = -1;
            }
            return iResult;
        }


        /// <summary>
        /// Sets 范围 on one plan. For an execution plan with UpdateToResource set, the same area is
        /// also written to the resource plan named by its 资源ID, and both results are summed.
        /// Returns -1 on any error.
        /// </summary>
        public int UpdatePlanArea(int planID,string planArea,ItemType itemType,bool UpdateToResource)
        {
            int iResult = 0;
            try
            {
                if (itemType == ItemType.Resource)
                {
                    iResult = DBOper.GetOpeResult("update 移动抄表计划 set 范围='" + SqlText(planArea) + "' where ID=" + planID);
                }
                else
                {
                    iResult = DBOper.GetOpeResult("update 移动抄表执行计划 set 范围='" + SqlText(planArea) + "' where ID=" + planID);
                    if (UpdateToResource)
                    {
                        // The inner select turns the execution plan ID into its 资源ID, and the
                        // outer one keeps only resource plans that exist.
                        string sqlUpdate = "update 移动抄表计划 set 范围='" + SqlText(planArea) + "' where ID in (select ID from 移动抄表计划 where ID in (select 资源ID from 移动抄表执行计划 where ID=" + planID + "))";
                        iResult += DBOper.GetOpeResult(sqlUpdate);
                    }
                }
            }
            catch
            {
                iResult = -1;
            }
            return iResult;
        }

        /// <summary>
        /// Parses records separated by '\0', each with eleven '|' fields in order: plan ID, 给水号,
        /// 本点号, 地址, 口径, 编码, 户名, 钢印, 单价, x and y. Example:
        /// 7|G1|B1|addr|20|A-B-001|name|mark|3.5|100|200 becomes one meter of plan 7. An empty
        /// string returns 0. A short or non-numeric record throws before anything is written and
        /// returns -1.
        /// </summary>
        public int ReceiveSerializedWaterMeter(string WaterMetersString, ItemType itemType, bool UpdateToResource)
        {
            int iResult = 0;
            try
            {
                if (!string.IsNullOrEmpty(WaterMetersString))
                {
                    List<WaterMeter> waterMeterList = new List<WaterMeter>();
                    string[] aWaterMeterArr;
                    // A '\0' at position 0 does not count as a separator, because IndexOf must be
                    // above 0.
                    if (WaterMetersString.IndexOf('\0') > 0)
                    {
                        aWaterMeterArr = WaterMetersString.Split('\0');
                    }
                    else
                    {
                        aWaterMeterArr = new string[] { WaterMetersString };
                    }
                    for (int i = 0; i < aWaterMeterArr.Length; i++)
                    {
                        string[] item = aWaterMeterArr[i].Split('|');
                        WaterMeter waterMeter = new WaterMeter();
                        waterMeter.PlanID = Convert.ToInt32(item[0]);
                        waterMeter.WaterSurpportNo = item[1];
                        waterMeter.OriginalNo = item[2];
                        waterMeter.WhereItis = item[3];
                        waterMeter.WMPipeRound = Convert.ToDouble(item[4]);
                        waterMeter.SerialNO = item[5];
                        waterMeter.WaterUsername = item[6];
                        waterMeter.WaterMeterMarker = item[7];
                        waterMeter.Price = Convert.ToDouble(item[8]);
                        waterMeter.XPos = Convert.ToDouble(item[9]);
                        waterMeter.YPos = Convert.ToDouble(item[10]);
                        waterMeterList.Add(waterMeter);
                    }
                    // Records are always added, never modified. For the execution tier with
                    // UpdateToResource set and a positive result, each meter is then mirrored by
                    // UpdateResourceFromExecution, whose results are not used.
                    iResult = AddOrModifyWaterMeter(waterMeterList, itemType, AddOrModify.Add);
                    if ((itemType == ItemType.Execution && iResult > 0) && UpdateToResource)
                    {
                        waterMeterList.ForEach(waterMeter =>
                        {
                            UpdateResourceFromExecution(waterMeter, AddOrModify.Add);
                        });
                    }
                }
            }
            catch
            {
                iResult = -1;
            }
            return iResult;
        }

        /// <summary>
        /// Deletes whole plans and their records for the chosen tier. It builds ID = n OR ...
        /// filters for the plan table and for the matching plan-ID column of the record table. An
        /// empty list returns 0 without touching the database.
        /// </summary>
        public int DeletePlanItem(List<int> PlanIDs,ItemType itemType)
        {
            int iResult=0;
            try
            {
                if (PlanIDs.Count > 0)
                {
                    if (itemType == ItemType.Resource)
                    {
                        string cmdSqlPlan = "delete from 移动抄表计划 where 1=1 and ";
                        string cmdSqlRecord = "delete from 移动抄表记录 where 1=1 and ";
                        string tempString = "";
                        string tempString1 = "";
                        PlanIDs.ForEach(ID =>
                        {
                            tempString = tempString + "ID = " + ID + " OR ";
                            tempString1 = tempString1 + "计划ID = " + ID + " OR ";
                        });
                        if (tempString.Length > 0 && tempString.IndexOf("OR") > 0)
                        {
                            // Trims the trailing "OR ", three characters, leaving a space before
                            // the closing parenthesis. Example: "ID = 4 OR ID = 9 OR " becomes "ID
                            // = 4 OR ID = 9 ".
                            tempString = tempString.Substring(0, tempString.Length - 3);
                            tempString1 = tempString1.Substring(0, tempString1.Length - 3);
                            cmdSqlPlan = cmdSqlPlan + "(" + tempString + ")";
                            iResult = DBOper.GetOpeResult(cmdSqlPlan);
                            cmdSqlRecord = cmdSqlRecord + "(" + tempString1 + ")";
                            iResult = iResult + DBOper.GetOpeResult(cmdSqlRecord);
                        }
                        else
                        {
                            iResult = -1;
                        }
                    }
                    else if (itemType == ItemType.Execution)
                    {
                        string cmdSqlPlan = "delete from 移动抄表执行计划 where 1=1 and ";
                        string cmdSqlRecord = "delete from 移动抄表执行记录 where 1=1 and ";
                        // Feedback rows are found through a join from execution records to their
                        // plans, so they must be deleted before those records and plans.
                        string cmdSqlFeedBack = "delete from 抄表反馈 where 执行记录ID in (select A.ID from 移动抄表执行记录 A left join 移动抄表执行计划 B on A.执行计划ID=B.ID where 1=1 AND ";
                        string tempString = "";
                        string tempString1 = "";
                        string tempString2 = "";
                        PlanIDs.ForEach(ID =>
                        {
                            tempString = tempString + "ID = " + ID + " OR ";
                            tempString1 = tempString1 + "执行计划ID = " + ID + " OR ";
                            tempString2 = tempString2 + "B.ID= " + ID + " OR ";
                        });
                        if (tempString.Length > 0 && tempString.IndexOf("OR") > 0)
                        {
                            tempString = tempString.Substring(0, tempString.Length - 3);
                            tempString1 = tempString1.Substring(0, tempString1.Length - 3);
                            tempString2 = tempString2.Substring(0, tempString2.Length - 3);
                            cmdSqlFeedBack = cmdSqlFeedBack + "(" + tempString2+"))";
                            iResult = iResult + DBOper.GetOpeResult(cmdSqlFeedBack);
                            cmdSqlPlan = cmdSqlPlan + "(" + tempString + ")";
                            iResult = DBOper.GetOpeResult(cmdSqlPlan);
                            cmdSqlRecord = cmdSqlRecord + "(" + tempString1 + ")";
                            iResult = iResult + DBOper.GetOpeResult(cmdSqlRecord);
                        }
                        else
                        {
                            iResult = -1;
                        }
                    }
                }
            }
            catch
            {
                iResult = -1;
            }
            return iResult;
        }

        /// <summary>
        /// Deletes individual records by ID from the chosen tier's record table, joining the IDs
        /// with OR. An empty list returns 0 without touching the database.
        /// </summary>
        public int DeleteRecordItem(List<int> RecordIDs, ItemType itemType)
        {
            int iResult = 0;
            try
            {
                if (RecordIDs.Count > 0)
                {
                    if (itemType == ItemType.Resource)
                    {
                        string cmdSqlRecord = "delete from 移动抄表记录 where 1=1 and ";
                        string tempString1 = "";
                        RecordIDs.ForEach(ID =>
                        {
                            tempString1 = tempString1 + "ID = " + ID + " OR ";
                        });
                        if (tempString1.Length > 0 && tempString1.IndexOf("OR") > 0)
                        {
                            tempString1 = tempString1.Substring(0, tempString1.Length - 3);
                            cmdSqlRecord = cmdSqlRecord + "(" + tempString1 + ")";
                            iResult = iResult + DBOper.GetOpeResult(cmdSqlRecord);
                        }
                        else
                        {
                            iResult = -1;
                        }
                    }
                    else if (itemType == ItemType.Execution)
                    {
                        string cmdSqlRecord = "delete from 移动抄表执行记录 where 1=1 and ";
                        string tempString1 = "";
                        RecordIDs.ForEach(ID =>
                        {
                            tempString1 = tempString1 + "ID = " + ID + " OR ";
                        });
                        if (tempString1.Length > 0 && tempString1.IndexOf("OR") > 0)
                        {
                            tempString1 = tempString1.Substring(0, tempString1.Length - 3);
                            cmdSqlRecord = cmdSqlRecord + "(" + tempString1 + ")";
                            iResult = iResult + DBOper.GetOpeResult(cmdSqlRecord);
                        }
                        else
                        {
                            iResult = -1;
                        }
                    }
                }
            }
            catch
            {
                iResult = -1;
            }
            return iResult;
        }

        /// <summary>
        /// Creates an execution plan for one checker and copies a resource plan's records into it.
        /// If a plan with the same 年月, checker code and plan code exists, it returns 0 and writes
        /// nothing. The new plan takes 范围 from the plan given by ResourceID, while records are
        /// copied from the plan given by PlanID. On success it returns the summed insert result; if
        /// the source plan has no records, the new plan stays and its ID is returned.
        /// </summary>
        public int AssignPlan(AssignPlan assignPlan)
        {
            int iResult = 0;
            try
            {
                //判断有无重计划存在
                string cmd = "select count(*) from 移动抄表执行计划 where 年月='" + SqlText(assignPlan.YearMonth) + "' and 抄表员代码='" + SqlText(assignPlan.CheckerCode) + "' and 编码='" + SqlText(assignPlan.PlanCode)+"'";
                // The comparison is exact, so values that differ only in case or spacing count as
                // different plans.
                object objResult=DBOper.GetScalarObject(cmd);
                if (objResult != null && Convert.ToInt32(objResult) > 0)
                {
                    iResult =0;
                }
                else
                {
                    WaterMeterPlan waterMeterPlan = new WaterMeterPlan();
                    waterMeterPlan.AssignMan = assignPlan.AssignMan;
                    waterMeterPlan.PatrolManName = assignPlan.CheckerName;
                    waterMeterPlan.PatrolManCode = assignPlan.CheckerCode;
                    waterMeterPlan.YearMonth = assignPlan.YearMonth;
                    waterMeterPlan.ExecuteTime = assignPlan.ExecuteTime;
                    waterMeterPlan.PatrolManID = assignPlan.CheckerID;
                    waterMeterPlan.PlanCode = assignPlan.PlanCode;
                    waterMeterPlan.PlanName = assignPlan.PlanName;
                    waterMeterPlan.Description = assignPlan.Description;
                    waterMeterPlan.ResourceID = assignPlan.ResourceID;
                    // A missing resource plan or a null 范围 gives an empty area, because
                    // Convert.ToString turns null and DBNull into an empty string.
                    objResult = DBOper.GetScalarObject("select 范围 from 移动抄表计划 where ID=" + waterMeterPlan.ResourceID);
                    waterMeterPlan.PlanArea = Convert.ToString(objResult);
                    // The call returns the new plan's ID or -1, so only a positive value goes on
                    // to copying.
                    iResult = AddOrModifyWaterMeterPlan(waterMeterPlan, ItemType.Execution, AddOrModify.Add);
                    if (iResult > 0)
                    {
                        // The sequence's current value is read again to get the new plan's ID,
                        // which every copied record receives as its PlanID.
                        cmd = "SELECT seq_移动抄表执行计划.CURRVAL FROM DUAL";
                        objResult = DBOper.GetScalarObject(cmd);
                        if (objResult != null && Convert.ToInt32(objResult) > 0)
                        {
                            List<WaterMeter> waterMeterList;
                            // GetWaterMeterRecord sets the list to null on error, and that is
                            // handled like a plan with no records.
                            GetWaterMeterRecord(assignPlan.PlanID, ItemType.Resource, out waterMeterList);
                            if (waterMeterList != null && waterMeterList.Count > 0)
                            {
                                waterMeterList.ForEach(waterMeter =>
                                {
                                    waterMeter.PatrolManID = assignPlan.CheckerID;
                                    waterMeter.PatrolManCode = assignPlan.CheckerCode;
                                    waterMeter.PatrolManName = assignPlan.CheckerName;
                                    waterMeter.ExecuteTime = assignPlan.ExecuteTime;
                                    waterMeter.PlanID = Convert.ToInt32(objResult);
                                });
                                // Every record already carries the checker's code, name and
                                // execution date, so the plan defaults inside
                                // AddOrModifyWaterMeter are not needed here.
                                iResult = AddOrModifyWaterMeter(waterMeterList, ItemType.Execution, AddOrModify.Add);
                                if (iResult <= 0)
                                {
                                    // When copying gives no positive result, the new plan is
                                    // removed through DeletePlanItem, and the result of that call
                                    // is not used.
                                    DeletePlanItem(new List<int>() { Convert.ToInt32(objResult) }, ItemType.Execution);
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                iResult = -1;
            }
            return iResult;
        }

        #endregion
    }
}
