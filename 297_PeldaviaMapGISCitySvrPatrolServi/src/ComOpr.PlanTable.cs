/*
 * Reads, imports and deletes patrol-plan records in SQL Server through SqlHelper, always using the
 * shared ConnectionStringLocalTransaction. Most methods take a plan table name from the caller,
 * pass it through QuoteIdentifier and splice it into the SQL text, while values go in as
 * SqlParameters or as integers. The plan-list readers map each DataRow to a PatrolPieceModel and
 * then call GetLineCompleteRate for that row, so every listed plan costs one extra query. Failures
 * are caught inside each method and reported through its return value (null, an empty string or
 * -1), so callers must check that value instead of catching exceptions.
 */
namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.SqlServerDAL
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.IO;
    using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.DBUtility;
    using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.IDAL;
    using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model;

    /// <summary>
    /// 巡检系统常用操作
    /// </summary>
    public partial class ComOpr : IComOpr
    {
        #region   巡检计划

        /// <summary>
        /// Returns every row of the given plan table, with all-false flags first: rows not timed
        /// out, then rows not assigned, then newest entry time and latest feedback time first. An
        /// empty table gives an empty list, while any exception gives null, so null means failure
        /// and not "no plans".
        /// </summary>
        public List<PatrolPieceModel> GetPlanListFromTable(string tableName)
        {
            List<PatrolPieceModel> listPatrolPiece = new List<PatrolPieceModel>();

            try
            {
                string sqlCmd = "SELECT * FROM " + QuoteIdentifier(tableName) + " ORDER BY 是否已超时 ASC, 是否已分配 ASC,计划录入时间 DESC,反馈时间 DESC";
                DataSet ds = SqlHelper.ExecuteDataSet(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, sqlCmd, null);

                // The guard also covers a DataSet with no table, which leaves the list empty
                // instead of throwing.
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    PatrolPieceModel model;
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        model = new PatrolPieceModel();
                        // Every column is read with a DBNull fallback: 0 for numbers, "" for text,
                        // false for flags and null for times. A missing column throws, and the
                        // method then returns null.
                        model.NID = row["ID"] is DBNull ? 0 : Convert.ToInt32(row["ID"]);
                        model.NPlanID = row["计划编号"] is DBNull ? 0 : Convert.ToInt32(row["计划编号"]);
                        model.StrGeoArea = row["区域"] is DBNull ? "" : Convert.ToString(row["区域"]);
                        model.NPatrolManID = row["巡检员编号"] is DBNull ? 0 : Convert.ToInt32(row["巡检员编号"]);
                        model.StrPatrolManName = row["巡检员名称"] is DBNull ? "" : Convert.ToString(row["巡检员名称"]);
                        model.StrPatrolDept = row["巡检单位"] is DBNull ? "" : Convert.ToString(row["巡检单位"]);
                        model.DtmPlanTimeStart = row["计划开始时间"] is DBNull ? (DateTime?)null : Convert.ToDateTime(row["计划开始时间"]);
                        model.DtmPlanTimeEnd = row["计划结束时间"] is DBNull ? (DateTime?)null : Convert.ToDateTime(row["计划结束时间"]);
                        model.BIsAssigned = row["是否已分配"] is DBNull ? false : Convert.ToBoolean(row["是否已分配"]);
                        model.DtmAssignTime = row["分配时间"] is DBNull ? (DateTime?)null : Convert.ToDateTime(row["分配时间"]);
                        model.StrAssignMan = row["分配人"] is DBNull ? "" : Convert.ToString(row["分配人"]);
                        model.StrAssignType = row["分配类型"] is DBNull ? "" : Convert.ToString(row["分配类型"]);
                        model.BIsGeted = row["是否已获取"] is DBNull ? false : Convert.ToBoolean(row["是否已获取"]);
                        model.DtmGetTime = row["获取时间"] is DBNull ? (DateTime?)null : Convert.ToDateTime(row["获取时间"]);
                        model.BIsArrived = row["是否已到位"] is DBNull ? false : Convert.ToBoolean(row["是否已到位"]);
                        model.DtmArriveTime = row["到位时间"] is DBNull ? (DateTime?)null : Convert.ToDateTime(row["到位时间"]);
                        model.BIsFeeded = row["是否已反馈"] is DBNull ? false : Convert.ToBoolean(row["是否已反馈"]);
                        model.DtmFeedTime = row["反馈时间"] is DBNull ? (DateTime?)null : Convert.ToDateTime(row["反馈时间"]);
                        model.BIsOverTime = row["是否已超时"] is DBNull ? false : Convert.ToBoolean(row["是否已超时"]);
                        model.StrAddMan = row["计划录入人"] is DBNull ? "" : Convert.ToString(row["计划录入人"]);
                        model.DtmAddTime = row["计划录入时间"] is DBNull ? (DateTime?)null : Convert.ToDateTime(row["计划录入时间"]);
                        model.BIsNormal = row["是否常规"] is DBNull ? false : Convert.ToBoolean(row["是否常规"]);
                        model.BIsUsed = row["是否启用"] is DBNull ? false : Convert.ToBoolean(row["是否启用"]);
                        // Runs one more query per row against linepoints, so a table of N plans
                        // makes N+1 round trips.
                        model.StrCompeteRate = GetLineCompleteRate(tableName, model.NID);
                        listPatrolPiece.Add(model);
                    }
                }
            }
            catch
            {
                // Any rows mapped before the failure are discarded, so callers never receive a
                // partial list.
                listPatrolPiece = null;
            }

            return listPatrolPiece;
        }

        /// <summary>
        /// Works like GetPlanListFromTable, but keeps only the rows whose 巡检员编号 equals the given
        /// id, using the same ordering and the same null-on-failure rule.
        /// </summary>
        public List<PatrolPieceModel> GetPlanListFromTableByPatrolManID(string tableName, string patrolmanid)
        {
            List<PatrolPieceModel> listPatrolPiece = new List<PatrolPieceModel>();

            try
            {
                string sqlCmd = "SELECT * FROM " + QuoteIdentifier(tableName) + " where 巡检员编号 = @patrolmanid ORDER BY 是否已超时 ASC, 是否已分配 ASC,计划录入时间 DESC,反馈时间 DESC";
                // A null id is sent as DBNull. An = comparison with NULL matches no row in SQL, so
                // the result is an empty list and not every row.
                SqlParameter[] parameters = { new SqlParameter("@patrolmanid", (object)patrolmanid ?? DBNull.Value) };
                DataSet ds = SqlHelper.ExecuteDataSet(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, sqlCmd, parameters);

                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    PatrolPieceModel model;
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        model = new PatrolPieceModel();
                        model.NID = row["ID"] is DBNull ? 0 : Convert.ToInt32(row["ID"]);
                        model.NPlanID = row["计划编号"] is DBNull ? 0 : Convert.ToInt32(row["计划编号"]);
                        model.StrGeoArea = row["区域"] is DBNull ? "" : Convert.ToString(row["区域"]);
                        model.NPatrolManID = row["巡检员编号"] is DBNull ? 0 : Convert.ToInt32(row["巡检员编号"]);
                        model.StrPatrolManName = row["巡检员名称"] is DBNull ? "" : Convert.ToString(row["巡检员名称"]);
                        model.StrPatrolDept = row["巡检单位"] is DBNull ? "" : Convert.ToString(row["巡检单位"]);
                        model.DtmPlanTimeStart = row["计划开始时间"] is DBNull ? (DateTime?)null : Convert.ToDateTime(row["计划开始时间"]);
                        model.DtmPlanTimeEnd = row["计划结束时间"] is DBNull ? (DateTime?)null : Convert.ToDateTime(row["计划结束时间"]);
                        model.BIsAssigned = row["是否已分配"] is DBNull ? false : Convert.ToBoolean(row["是否已分配"]);
                        model.DtmAssignTime = row["分配时间"] is DBNull ? (DateTime?)null : Convert.ToDateTime(row["分配时间"]);
                        model.StrAssignMan = row["分配人"] is DBNull ? "" : Convert.ToString(row["分配人"]);
                        model.StrAssignType = row["分配类型"] is DBNull ? "" : Convert.ToString(row["分配类型"]);
                        model.BIsGeted = row["是否已获取"] is DBNull ? false : Convert.ToBoolean(row["是否已获取"]);
                        model.DtmGetTime = row["获取时间"] is DBNull ? (DateTime?)null : Convert.ToDateTime(row["获取时间"]);
                        model.BIsArrived = row["是否已到位"] is DBNull ? false : Convert.ToBoolean(row["是否已到位"]);
                        model.DtmArriveTime = row["到位时间"] is DBNull ? (DateTime?)null : Convert.ToDateTime(row["到位时间"]);
                        model.BIsFeeded = row["是否已反馈"] is DBNull ? false : Convert.ToBoolean(row["是否已反馈"]);
                        model.DtmFeedTime = row["反馈时间"] is DBNull ? (DateTime?)null : Convert.ToDateTime(row["反馈时间"]);
                        model.BIsOverTime = row["是否已超时"] is DBNull ? false : Convert.ToBoolean(row["是否已超时"]);
                        model.StrAddMan = row["计划录入人"] is DBNull ? "" : Convert.ToString(row["计划录入人"]);
                        model.DtmAddTime = row["计划录入时间"] is DBNull ? (DateTime?)null : Convert.ToDateTime(row["计划录入时间"]);
                        model.BIsNormal = row["是否常规"] is DBNull ? false : Convert.ToBoolean(row["是否常规"]);
                        model.BIsUsed = row["是否启用"] is DBNull ? false : Convert.ToBoolean(row["是否启用"]);
                        model.StrCompeteRate = GetLineCompleteRate(tableName, model.NID);
                        listPatrolPiece.Add(model);
                    }
                }
            }
            catch
            {
                listPatrolPiece = null;
            }

            return listPatrolPiece;
        }

        /// <summary>
        /// Builds a progress text "arrived / total" for one line plan from the linepoints rows tied
        /// to this plan ID and table name. For example, 5 points of which 3 are arrived give "3 /
        /// 5".
        /// </summary>
        protected string GetLineCompleteRate(string linePlanTableName, int linePlanID)
        {
            string lineRate = "";
            try
            {
                // The plan ID is an int, so concatenating it cannot change the SQL; the table name
                // goes in as a parameter. count() skips NULL flags, so points whose flag is NULL
                // are left out of the total.
                string tempcmd = "select count(是否已到位) as 到位点个数,sum(是否已到位) as 到位个数 from linepoints where 计划ID=" + linePlanID + " and 计划表名=@tableName";
                SqlParameter[] parameters = { new SqlParameter("@tableName", (object)linePlanTableName ?? DBNull.Value) };
                DataSet ds = SqlHelper.ExecuteDataSet(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, tempcmd, parameters);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    // An aggregate query always returns one row. With no matching points, count is
                    // 0 and sum is NULL, and Convert.ToString turns the DBNull into "", giving " /
                    // 0".
                    lineRate = Convert.ToString(ds.Tables[0].Rows[0][1]) + " / " + ds.Tables[0].Rows[0][0];
                }
            }
            catch
            {
                // Any query failure shows as "0 / 0", so the caller cannot tell it apart from a
                // plan with no points.
                lineRate = 0 + " / " + 0;
            }

            return lineRate;
        }

        /// <summary>
        /// Returns the single plan row with the given ID as the XML text that DataSet.WriteXml
        /// produces. The result is an empty string both when no row matches and when the query
        /// throws.
        /// </summary>
        public string GetPlanListItemFromTableByID(string tableName, int id)
        {
            string rows = string.Empty;
            try
            {
                string sqlCmd = "SELECT * FROM " + QuoteIdentifier(tableName) + " WHERE ID=" + id + " ORDER BY 是否已超时 ASC, 是否已分配 ASC,计划录入时间 DESC,反馈时间 DESC";
                DataSet ds = SqlHelper.ExecuteDataSet(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, sqlCmd, null);

                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    TextWriter str = new StringWriter();
                    // The whole DataSet is written, so the XML carries the DataSet and table names
                    // along with the row's columns.
                    ds.WriteXml(str);
                    rows = str.ToString();
                }
            }
            catch
            {
            }

            return rows;
        }

        #endregion

        #region   巡检计划类型

        /// <summary>
        /// Loads every row of PTMTTBL, the table that describes each plan type: its table name,
        /// alias, parent, equipment layer, area type and database details. It returns an empty list
        /// when the table is empty and null on any failure.
        /// </summary>
        public List<PTMTTBL> GetMetaTypePlans()
        {
            List<PTMTTBL> listPTMTTBL = new List<PTMTTBL>();

            try
            {
                string sqlCmd = "SELECT * FROM PTMTTBL";
                DataSet ds = SqlHelper.ExecuteDataSet(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, sqlCmd, null);
                
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        PTMTTBL tableMetaModel = new PTMTTBL();
                        tableMetaModel.NMTID = row["ID"] is DBNull ? 0 : Convert.ToInt32(row["ID"]);
                        tableMetaModel.StrPlanTableName = row["计划表名"] is DBNull ? "" : Convert.ToString(row["计划表名"]);
                        tableMetaModel.StrPlanTypeAlias = row["计划别名"] is DBNull ? "" : Convert.ToString(row["计划别名"]);
                        tableMetaModel.StrParentTabelName = row["父类表名"] is DBNull ? "" : Convert.ToString(row["父类表名"]);
                        tableMetaModel.BHasChildren = row["有无子类"] is DBNull ? false : Convert.ToBoolean(row["有无子类"]);
                        tableMetaModel.StrEquipmentName = row["设备类型"] is DBNull ? "" : Convert.ToString(row["设备类型"]);
                        // A NULL layer becomes -1 instead of 0, so callers can tell "no layer"
                        // apart from a real layer 0.
                        tableMetaModel.NLayerID = row["设备图层"] is DBNull ? -1 : Convert.ToInt32(row["设备图层"]);
                        tableMetaModel.StrAreaType = row["区域类型"] is DBNull ? "" : Convert.ToString(row["区域类型"]);
                        tableMetaModel.BNeedFeedBack = row["是否需反馈"] is DBNull ? false : Convert.ToBoolean(row["是否需反馈"]);
                        tableMetaModel.StrDataBase = row["db"] is DBNull ? "" : Convert.ToString(row["db"]);
                        tableMetaModel.StrOwner = row["owner"] is DBNull ? "" : Convert.ToString(row["owner"]);
                        tableMetaModel.StrUser = row["DATABASEUSER"] is DBNull ? "" : Convert.ToString(row["DATABASEUSER"]);
                        tableMetaModel.BIsSupportGroup = row["是否分组"] is DBNull ? false : Convert.ToBoolean(row["是否分组"]);
                        listPTMTTBL.Add(tableMetaModel);
                    }
                }
            }
            catch
            {
                listPTMTTBL = null;
            }

            return listPTMTTBL;
        }

        #endregion

        #region   巡检计划详细

        /// <summary>
        /// Fills the column descriptions of the plan table with the values from the row whose ID
        /// matches. Every listed column must exist in the selected row, or the indexer throws and
        /// the method returns null.
        /// </summary>
        public List<TableColumn> GetRowPlanDetail(string tableName, int id)
        {
            List<TableColumn> rowPlanDetail = new List<TableColumn> ();
            try
            {
                // The column list is fetched before the row. The same TableColumn objects are then
                // filled in place and added to the result.
                List<TableColumn> lstTableColumns = GetTableColumns(tableName);
                //获取计划内容
                string sqlCmd = "SELECT * FROM " + QuoteIdentifier(tableName) + " WHERE ID=" + id;
                DataSet ds = SqlHelper.ExecuteDataSet(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, sqlCmd, null);

                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        lstTableColumns.ForEach(temp =>
                        {
                            // The 多媒体 column holds binary data and is copied as a byte array
                            // (empty when NULL). Every other column is turned into text.
                            if (temp.Name == "多媒体")
                                temp.Images = row[temp.Name] is DBNull ? new byte[0] : (byte[])row[temp.Name];
                            else
                                temp.Value = row[temp.Name] is DBNull ? "" : Convert.ToString(row[temp.Name]);
                            rowPlanDetail.Add(temp);
                        });
                    }
                }

            }
            catch
            {
                rowPlanDetail = null;
            }

            return rowPlanDetail;
        }

        #endregion

        #region   巡检计划反馈

        /// <summary>
        /// Gathers the feedback for one plan row from two stored procedures: first the described
        /// feedback values, then the media image. The image, when present, is added as a final
        /// entry with DataType "image".
        /// </summary>
        public List<FeedBackRow> GetRowPlanFeedBack(string tableName, int id)
        {
            List<FeedBackRow> rowPlanFeedBackt = new List<FeedBackRow>();

            try
            {
                // The table name is declared as VarChar(50), and the same parameter array is
                // handed to both procedure calls.
                SqlParameter[] parameters = { 
                        new SqlParameter("@tableName",SqlDbType.VarChar,50),
                        new SqlParameter("@ID",SqlDbType.Int)
                    };
                parameters[0].Value = tableName;
                parameters[1].Value = id;

                DataSet ds;

                //获取图片之外的反馈矿(图片不会保存反馈描述)
                ds = SqlHelper.ExecuteDataSet(SqlHelper.ConnectionStringLocalTransaction, CommandType.StoredProcedure, "PK9_GetRowPlanFeedBack", parameters);

                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    FeedBackRow feedbackModel;
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        feedbackModel = new FeedBackRow();
                        feedbackModel.Word = Convert.ToString(row["反馈描述"]);
                        feedbackModel.DataType = Convert.ToString(row["反馈值类型"]);
                        feedbackModel.Value = Convert.ToString(row["反馈值"]);
                        rowPlanFeedBackt.Add(feedbackModel);
                    }
                }

                //获取图片
                ds = SqlHelper.ExecuteDataSet(SqlHelper.ConnectionStringLocalTransaction, CommandType.StoredProcedure, "PK9_GetRowPlanFeedMedia", parameters);

                // Only the first row's 多媒体 value is used. The entry is added only when that value
                // converts to a non-empty string, which excludes DBNull.
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0 && !string.IsNullOrEmpty(Convert.ToString(ds.Tables[0].Rows[0]["多媒体"])))
                {
                    FeedBackRow feedbackModel;
                    feedbackModel = new FeedBackRow();
                    feedbackModel.Word = "多媒体";
                    feedbackModel.DataType = "image";
                    feedbackModel.Images = ds.Tables[0].Rows[0]["多媒体"] is DBNull ? new byte[0] : (byte[])ds.Tables[0].Rows[0]["多媒体"];
                    rowPlanFeedBackt.Add(feedbackModel);
                }
            }
            catch
            {
                rowPlanFeedBackt = null;
            }

            return rowPlanFeedBackt;
        }

        /// <summary>
        /// Reads the first row of the companion table named tableName + "_反馈" for this plan ID and
        /// returns one entry per feedback column. The result is null when that table does not exist
        /// or has no row for the plan.
        /// </summary>
        public List<FeedBackRow> GetPlanFeedBack(string tableName, int id)
        {
            List<FeedBackRow> planFeedBackt = new List<FeedBackRow>();

            try
            {
                // Checks sysobjects for a user table of that name before querying it, so a plan
                // type without a feedback table returns null instead of throwing.
                string sqlCmd = "SELECT count(*) FROM dbo.sysobjects WHERE id = OBJECT_ID(@objectName) AND OBJECTPROPERTY(id, N'IsUserTable') = 1;";
                SqlParameter[] objParameters = { new SqlParameter("@objectName", "[dbo]." + QuoteIdentifier(tableName + "_反馈")) };
                DataSet ds = SqlHelper.ExecuteDataSet(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, sqlCmd, objParameters);
                // The existence check must pass before the second query builds its SQL text from
                // the same quoted name.
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0 && Convert.ToInt32(ds.Tables[0].Rows[0][0]) > 0)
                {
                    sqlCmd = "select * from " + QuoteIdentifier(tableName + "_反馈") + " where 计划ID=" + id;
                    ds = SqlHelper.ExecuteDataSet(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, sqlCmd, null);
                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        string sqlCmd2 = "";
                        DataSet ds2 = new DataSet();
                        FeedBackRow feedbackModel;
                        foreach (DataColumn col in ds.Tables[0].Columns)
                        {
                            // ID and 计划ID are key columns, not feedback answers, so they get no
                            // entry.
                            if (col.ColumnName == "ID" || col.ColumnName == "计划ID")
                                continue;
                            feedbackModel = new FeedBackRow();
                            feedbackModel.Word = col.ColumnName;
                            // Looks up each column's group and value type in patrolfeedbackwords,
                            // matched by table name and column name. This costs one extra query
                            // per feedback column.
                            sqlCmd2 = "select 反馈分组,反馈值类型 from patrolfeedbackwords where 计划表名称=@tableName and 反馈描述=@word";
                            SqlParameter[] wordParameters = {
                                    new SqlParameter("@tableName", (object)tableName ?? DBNull.Value),
                                    new SqlParameter("@word", (object)feedbackModel.Word ?? DBNull.Value)
                                };
                            ds2 = SqlHelper.ExecuteDataSet(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, sqlCmd2, wordParameters);
                            if (ds2 != null && ds2.Tables.Count > 0 && ds2.Tables[0].Rows.Count > 0)
                            {
                                feedbackModel.GroupName = ds2.Tables[0].Rows[0][0].ToString();
                                feedbackModel.DataType = ds2.Tables[0].Rows[0][1].ToString();

                            }
                            else
                            {
                                // A column with no matching word row is treated as ungrouped text.
                                feedbackModel.GroupName = "";
                                feedbackModel.DataType = "string";
                            }

                            // Only image-typed columns are read as bytes (empty when NULL). All
                            // others are converted with ToString on the first row's value.
                            if (feedbackModel.DataType != "image")
                                feedbackModel.Value = ds.Tables[0].Rows[0][feedbackModel.Word].ToString();
                            else
                                feedbackModel.Images = ds.Tables[0].Rows[0][feedbackModel.Word] is DBNull ? new byte[0] : (byte[])ds.Tables[0].Rows[0][feedbackModel.Word];

                            planFeedBackt.Add(feedbackModel);
                        }
                    }
                    else
                    {
                        // A feedback table that exists but has no row for this plan also gives
                        // null, the same as a missing table.
                        planFeedBackt = null;
                    }
                }
                else
                {
                    planFeedBackt = null;
                }
                
            }
            catch
            {
            }

            return planFeedBackt;
        }

        #endregion

        #region PDA发过来的数据

        /// <summary>
        /// PDA发过来的数据
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="receivedPlans">发过来的数据，已经组好SQL，必须要组成TransactSql，带开启事务，提交事务</param>
        /// <returns></returns>
        public int ImportRowPlanToTable(string tableName, string receivedPlans)
        {
            // Runs the caller's SQL batch exactly as received and returns SqlHelper's affected-row
            // count. The batch is expected to open and commit its own transaction. Null or empty
            // text returns 0 without touching the database, and any failure returns -1.
            int affectedRows = 0;
            try
            {
                if (!string.IsNullOrEmpty(receivedPlans))
                    affectedRows = SqlHelper.ExecuteNonQuery(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, receivedPlans, null);
            }
            catch
            {
                affectedRows = -1;
            }
            return affectedRows;
        }


        #endregion

        #region   巡检计划删除

        /// <summary>
        /// Deletes the plan rows with the given IDs and their PATROLFEEDBACK entries in one batch.
        /// For a 线范围 area it then runs a second batch that removes the related events, event links
        /// and line points. It returns -1 on failure.
        /// </summary>
        public int DeleteRowPlanFromTable(string tableName, List<int> rowPlanIDs, string AreaType)
        {
            int affectedRows = 0;
            try
            {
                string oprstr = "DELETE FROM " + QuoteIdentifier(tableName) + " WHERE ";
                string tempstr1 = "";
                string tempstr2 = "";
                // For IDs [4, 7] the two condition strings grow into "ID=4 OR ID=7 OR " and
                // "计划编号=4 OR 计划编号=7 OR ".
                rowPlanIDs.ForEach(id =>
                {
                    tempstr1 = "ID=" + id + " OR ";
                    oprstr += tempstr1;
                    tempstr2 += "计划编号=" + id + " OR ";
                });
                // Cutting three characters removes the trailing "OR " and leaves a harmless space.
                // An empty ID list makes Substring throw here, so nothing is deleted and -1 is
                // returned; a null list also gives -1.
                tempstr2 = tempstr2.Substring(0, tempstr2.Length - 3);
                oprstr = oprstr.Substring(0, oprstr.Length - 3);
                oprstr += ";\n";
                // PATROLFEEDBACK rows are matched on 计划编号 against the same row IDs, limited to
                // this table name. Both statements run as a single command.
                oprstr += "DELETE FROM PATROLFEEDBACK WHERE 计划表名称=@tableName AND (" + tempstr2 + ");";

                SqlParameter[] parameters = { new SqlParameter("@tableName", (object)tableName ?? DBNull.Value) };
                affectedRows = SqlHelper.ExecuteNonQuery(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, oprstr, parameters);

                //删除事件相关表
                if (AreaType == "线范围")
                {
                    // The events' links and the line's points name their row by 计划ID.
                    tempstr2 = tempstr2.Replace("计划编号=", "计划ID=");
                    // EVENTINFO rows are deleted first because their case numbers are found
                    // through EVENTLINK. Deleting the links first would leave those events with
                    // nothing to select them by.
                    oprstr = "DELETE FROM EVENTINFO WHERE CASENO IN (SELECT 事件编号 FROM EVENTLINK WHERE 计划表名=@tableName AND (" + tempstr2 + "))";
                    oprstr += "DELETE FROM EVENTLINK WHERE  计划表名=@tableName AND (" + tempstr2 + ");\n";
                    oprstr += "delete from linepoints where 计划表名=@tableName AND (" + tempstr2 + ")";

                    SqlParameter[] eventParameters = { new SqlParameter("@tableName", (object)tableName ?? DBNull.Value) };
                    // For line plans this overwrites the count from the first batch, so the return
                    // value reports only the event and line-point deletions.
                    affectedRows = SqlHelper.ExecuteNonQuery(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, oprstr, eventParameters);
                }

            }
            catch
            {
                // If the second batch fails, the first batch's deletions have already run, yet the
                // method still returns -1.
                affectedRows = -1;
            }

            return affectedRows;
        }

        #endregion

    }
}
