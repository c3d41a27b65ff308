/*
 * Reads and writes patrol data in SQL Server: hydrant attributes, valve and hydrant patrol
 * feedback, plan types, and point and line task assignment. Each method builds a SQL string and
 * runs it through SqlHelper. Free text goes in through named parameters made by TextParameter, and
 * dictionary keys used as column names go through QuoteColumn. The feedback readers start from a
 * detail object holding only the id and fill it only when rows come back. Every method except
 * DeleteValvePlan catches all exceptions and returns a default: 0, false, an empty list or a
 * partly filled detail.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.IDAL;
using System.Data.SqlClient;
using System.Data;
using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model;
using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.DBUtility;

namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.SqlServerDAL
{
    public partial class ComOpr : IComOpr
    {

        #region 更改消火栓属性


        /// <summary>
        /// Returns the affected-row count from ExecuteNonQuery, which is 0 when no hydrant has this
        /// FIREPLUGID; an exception also yields 0 because nResult is still 0 when the catch runs.
        /// </summary>
        public int UpdateFirePlugPoint(PatrolFirePlugInfo info)
        {
            int nResult = 0;
            try
            {
                // Coordinates and the id are written into the SQL text, and the ten string
                // attributes are bound as parameters; each @name here needs a matching entry in
                // parms, or SQL Server rejects the undeclared variable.
                string sttSql = "UPDATE FIREPLUGPOINTS SET POINTX=" + info.DbPointx
                                + ",POINTY=" + info.DbPointy
                                + ",PATROLPOINTPOSITION=@PATROLPOINTPOSITION"
                                + ",MAPNO=@MAPNO"
                                + ",USERNO=@USERNO"
                                + ",POINTNO=@POINTNO"
                                + ",PIPEROUND=@PIPEROUND"
                                + ",PROPERTYRIGHTDEPT=@PROPERTYRIGHTDEPT"
                                + ",SETTINGADDR=@SETTINGADDR"
                                + ",WATERTYPE=@WATERTYPE"
                                + ",METERNO=@METERNO"
                                + ",REMARK=@REMARK"
                                + " WHERE FIREPLUGID=" + info.NFirePlugId;

                // Parameters bind by name, so their order in this array need not follow the SET
                // list.
                SqlParameter[] parms =
                {
                    TextParameter("@PATROLPOINTPOSITION", info.StrPatrolPointPosition),
                    TextParameter("@MAPNO", info.StrMapNO),
                    TextParameter("@USERNO", info.StrUserNO),
                    TextParameter("@POINTNO", info.StrPointNO),
                    TextParameter("@PIPEROUND", info.StrPipeRound),
                    TextParameter("@PROPERTYRIGHTDEPT", info.StrPropertyRightDept),
                    TextParameter("@SETTINGADDR", info.StrSettingAddr),
                    TextParameter("@WATERTYPE", info.StrWaterType),
                    TextParameter("@METERNO", info.StrMeterNO),
                    TextParameter("@REMARK", info.StrRemark)
                };

                nResult = Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.DBUtility.SqlHelper.ExecuteNonQuery(DBUtility.SqlHelper.ConnectionStringLocalTransaction,
                   CommandType.Text, sttSql, parms);

                return nResult;

            }
            catch
            {
                return nResult;
            }
        }

        /// <summary>
        /// A null value becomes an empty string, because ADO.NET does not send a parameter whose
        /// Value is null and the command would then fail for a missing parameter; null text is
        /// therefore stored as ''.
        /// </summary>
        private static SqlParameter TextParameter(string name, object value)
        {
            return new SqlParameter(name, value ?? string.Empty);
        }

        /// <summary>
        /// Brackets the name and doubles each closing bracket, so a key a]b becomes [a]]b] and
        /// stays one identifier; null gives [].
        /// </summary>
        private static string QuoteColumn(string name)
        {
            return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
        }

        #endregion

        #region 阀门巡检反馈信息
        /// <summary>
        /// Turns the first VALVEPATROLINFO row for the point into column-name-to-flag pairs, where
        /// only the text "1" counts as true and a NULL or any other value counts as false. POINTID,
        /// MEDIAS and 其它 are left out of the pairs and read separately; with no row or on error,
        /// only PointID is set.
        /// </summary>
        public PointBackDetail GetPointBackDetailByID(int pointID)
        {
            PointBackDetail pdetail = new PointBackDetail { PointID = pointID };
            try
            {
                DataSet ds = SqlHelper.ExecuteDataSet("SELECT * FROM VALVEPATROLINFO WHERE POINTID=" + pointID);

                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i < ds.Tables[0].Columns.Count; i++)
                    {
                        string name = ds.Tables[0].Columns[i].ColumnName;
                        if (name == "POINTID" || name == "MEDIAS" || name == "其它")
                        {
                            continue;
                        }
                        pdetail.Details.Add(ds.Tables[0].Columns[i].ColumnName, ds.Tables[0].Rows[0][i].ToString() == "1");
                    }
                    // Reading by name throws if the row has no 其它 or MEDIAS column, and the catch
                    // then returns a detail holding only the flags already added.
                    pdetail.Others = ds.Tables[0].Rows[0]["其它"].ToString();
                    if (ds.Tables[0].Rows[0]["MEDIAS"] != null && ds.Tables[0].Rows[0]["MEDIAS"] != System.DBNull.Value)
                    {
                        // The cast needs a binary column value; anything else throws, and Images
                        // stays unset.
                        pdetail.Images = (byte[])ds.Tables[0].Rows[0]["MEDIAS"];
                    }
                }
            }
            catch 
            {
            }
            return pdetail;
        }
        /// <summary>
        /// Writes every flag back as 1 or 0 to the column named by its key, plus the 其它 text, for
        /// this PointID; returns true only if some row changed.
        /// </summary>
        public bool UpdatePointBackDetail(PointBackDetail detail)
        {
            try
            {
                string sql = "UPDATE VALVEPATROLINFO SET ";
                foreach (KeyValuePair<string, bool> item in detail.Details)
                {
                    // Each pair adds text such as [A]=1, and the trailing comma is followed by the
                    // 其它 assignment, so the SQL stays valid even when Details is empty.
                    sql += QuoteColumn(item.Key) + "=" + (item.Value ? 1 : 0) + ",";
                }
                sql += " 其它=@others WHERE POINTID=" + detail.PointID;
                return SqlHelper.ExecuteNonQuery(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, sql,
                    TextParameter("@others", detail.Others)) > 0;
            }
            catch 
            {
                return false;
            }
        }
        /// <summary>
        /// Stores the image bytes in MEDIAS through an Image-typed parameter on a connection of its
        /// own, which the using block closes.
        /// </summary>
        public bool UpdateValvePatrolInfoMedia(int pointID, byte[] content)
        {
            try
            {
                using (SqlConnection connectdatabase = new SqlConnection(DBUtility.SqlHelper.ConnectionStringLocalTransaction))
                {
                    connectdatabase.Open();
                    SqlCommand sqlcommand = new SqlCommand("UPDATE VALVEPATROLINFO SET MEDIAS=@media WHERE POINTID=" + pointID, connectdatabase);
                    SqlParameter param = new SqlParameter("@media", System.Data.SqlDbType.Image);
                    param.Value = content;
                    sqlcommand.Parameters.Add(param);
                    return sqlcommand.ExecuteNonQuery() > 0;
                }
            }
            catch
            {
                return false;

            }
        }
        #endregion
        #region 消火栓巡检反馈


        /// <summary>
        /// 根据ID获取消火栓巡检反馈详细信息
        /// </summary>
        /// <param name="fireID"></param>
        /// <returns></returns>
        public FirePlugBackDetail GetFirePlugBackDetailByID(int fireID)
        {
            // Builds the editable hydrant form. Each FIREPLUGBACKFIELD row with HASVALUE=1, in
            // fatherfieldid order, names a FIREPLUGBACK column and how to show it. The hydrant's
            // first row supplies the values. The MEDIA picture is read in its own query even when
            // there are no fields or no row.
            FirePlugBackDetail fdetail = new FirePlugBackDetail { FireID = fireID };
            try
            {
                //查询自定义的巡检字段信息
                DataSet field = DBUtility.SqlHelper.ExecuteDataSet("SELECT * FROM FIREPLUGBACKFIELD WHERE HASVALUE=1 ORDER BY fatherfieldid");
                //查询具体的信息
                if (field != null && field.Tables.Count > 0 && field.Tables[0].Rows.Count > 0)
                {
                    DataSet dt = DBUtility.SqlHelper.ExecuteDataSet("SELECT * FROM FIREPLUGBACK WHERE FIREPLUGID=" + fireID);
                    if (dt != null && dt.Tables.Count > 0 && dt.Tables[0].Rows.Count > 0)
                    {
                        StringBuilder stb = new StringBuilder();
                        //一组一组的添加 
                        for (int i = 0; i < field.Tables[0].Rows.Count; i++)
                        {
                            string fieldid = field.Tables[0].Rows[i]["FIELDID"].ToString();//ID
                            string fieldname = field.Tables[0].Rows[i]["FIELDNAME"].ToString();//字段名
                            string fatherfieldid = field.Tables[0].Rows[i]["FATHERFIELDID"].ToString();//父ID
                            string valuetype = field.Tables[0].Rows[i]["VALUETYPE"].ToString();//值类型
                            string defaultvalue = field.Tables[0].Rows[i]["DEFAULTVALUE"].ToString();//默认值
                            // FIELDNAME has to be a column of FIREPLUGBACK; otherwise this throws,
                            // the catch ends the method, and the picture query is skipped too.
                            string value = dt.Tables[0].Rows[0][fieldname].ToString();//值

                            object oblist = null;
                            Item item = null;
                            //根据类型判断是怎样添加的
                            switch (valuetype)
                            {
                                // Check box, ticked only when the stored text is exactly 1.
                                case "smallint":
                                    item = new Item(ItemType.CheckBox)
                                    {
                                        IsChecked = value == "1"
                                    };
                                    break;
                                case "number":
                                    item = new Item(ItemType.TextBox)
                                    {
                                        Text = value
                                    };
                                    break;
                                case "varchar":
                                    // A non-empty DEFAULTVALUE is a comma-separated list of
                                    // choices, shown as a combo box.
                                    if (defaultvalue.Length > 0)
                                    {
                                        List<string> optlist = new List<string>();
                                        string[] opts = defaultvalue.Split(new char[] { ',' });
                                        // Options that match the stored value are appended, and
                                        // the others are inserted at the front: options a,b,c with
                                        // value b give [a], then [a,b], then [c,a,b], so the
                                        // current value ends up last.
                                        for (int j = 0; j < opts.Length; j++)
                                        {
                                            if (opts[j] == value)
                                            {
                                                optlist.Add(opts[j]);
                                            }
                                            else
                                            {
                                                optlist.Insert(0, opts[j]);
                                            }
                                        }
                                        item = new Item(ItemType.ComboBox)
                                        {
                                            Options = optlist
                                        };
                                    }
                                    else
                                    {
                                        item = new Item(ItemType.TextBox)
                                        {
                                            Text = value
                                        };
                                    }
                                    break;
                                // Any other VALUETYPE leaves item null, and the null is still
                                // added below, so readers of Details must allow null items.
                                default:
                                    break;
                            }

                            // Add throws on a duplicate FIELDNAME, which stops the form early
                            // through the catch.
                            fdetail.Details.Add(fieldname, item);
                        }
                    }
                }
                //查询图片
                DataSet pictureset = DBUtility.SqlHelper.ExecuteDataSet("SELECT MEDIA FROM FIREPLUGBACK WHERE FIREPLUGID=" + fireID);
                if (pictureset != null && pictureset.Tables.Count > 0 && pictureset.Tables[0].Rows.Count > 0 &&
                    pictureset.Tables[0].Rows[0]["MEDIA"] != System.DBNull.Value)
                {
                    fdetail.Images = (byte[])pictureset.Tables[0].Rows[0]["MEDIA"];
                }

            }
            catch 
            {}
            return fdetail;
        }
        /// <summary>
        /// 更新消火栓巡检的各类信息
        /// </summary>
        /// <param name="detail"></param>
        /// <returns></returns>
        public bool UpdateFirePlugBack(FirePlugBackDetail detail)
        {
            try
            {
                StringBuilder SBsql = new StringBuilder();
                List<SqlParameter> parms = new List<SqlParameter>();
                foreach (KeyValuePair<string, Item> kp in detail.Details)
                {
                    // Null items come from unknown value types in GetFirePlugBackDetailByID and
                    // are skipped, so no column is written for them.
                    if (kp.Value == null)
                    {
                        continue;
                    }
                    // Names come from the count of parameters already added, giving @p0, @p1 and
                    // so on with no gaps where items were skipped.
                    string parmName = "@p" + parms.Count;
                    SBsql.Append(QuoteColumn(kp.Key) + "=" + parmName + ", ");
                    // Only Item.Text is written; IsChecked and Options are not read here.
                    parms.Add(TextParameter(parmName, kp.Value.Text));
                }
                // TrimEnd removes the last ", "; if every item was skipped, the SET list is empty,
                // the statement fails, and false is returned.
                string sql = "UPDATE FIREPLUGBACK SET " + SBsql.ToString().TrimEnd(new char[] { ' ', ',' })
                    + " WHERE FIREPLUGID=" + detail.FireID;
                return DBUtility.SqlHelper.ExecuteNonQuery(DBUtility.SqlHelper.ConnectionStringLocalTransaction,
                    CommandType.Text, sql, parms.ToArray()) > 0;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// GIS67获取巡检类型
        /// </summary>
        /// <returns></returns>
        public List<PatrolPlanTypeMod> Get67PatrolPlanType()
        {
            // Each plantype row becomes a PatrolPlanTypeMod from its first column cast to int and
            // its second to string, with 0 as the third argument. A failed cast or a missing table
            // ends the loop, and the types built so far are returned.
            List<PatrolPlanTypeMod> types = new List<PatrolPlanTypeMod>();
            try
            {

                DataSet ds = SqlHelper.ExecuteDataSet("select * from plantype");
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    types.Add(new PatrolPlanTypeMod((int)row[0], (string)row[1],0));
                }
            }
            catch
            {
            }
            return types;
        }


        /// <summary>
        /// GIS67分配巡检点任务
        /// </summary>
        /// <returns></returns>
        public bool AssignPointPlans(AssignPointPlan plan)
        {
            try
            {
                // Inserts the plan and reads its new identity with @@IDENTITY in the same batch;
                // this runs before the point update and is not undone if that update fails.
                string strPlanID = ((object)SqlHelper.ExecuteScalar("INSERT INTO PATROLPLAN(CHECKUSERID,ISGET,PLANTYPEID) VALUES ("
                                        + plan.CheckerID + ",0," + plan.PlanTypeID + ");select @@IDENTITY")).ToString();
                // The end bound is moved to the last millisecond of the End day: an End at
                // midnight becomes 23:59:59.999 that day. Both times go in as text in the
                // culture's default DateTime format.
                string pre = "UPDATE PATROLPOINTS SET ISASSIGN=1,CHECKUSERID=" + plan.CheckerID + ",PATROLPLANID=" + strPlanID
                             + ",PLANTIMESTART='" + plan.Start
                             + "',PLANTIMEEND='" + plan.End.AddDays(1).AddMilliseconds(-1)
                             + "',ASSIGNTIME=GETDATE(),ASSIGNMAN=@assignMan";
                StringBuilder sb = new StringBuilder();

                // IsAll assigns every point still marked ISASSIGN=0 in one statement; otherwise
                // one UPDATE per id is joined with semicolons into a single batch.
                if (plan.IsAll)
                {
                    sb.Append(pre + ",ASSIGNTYPE='完全分配' WHERE ISASSIGN=0");
                }
                else
                {
                    plan.PointIds.ForEach(id => sb.Append(pre + ",ASSIGNTYPE='正常分配' WHERE PATROLPOINTID=" + id + ";"));
                }
                return SqlHelper.ExecuteNonQuery(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, sb.ToString(),
                    TextParameter("@assignMan", plan.AssignerName)) > 0;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// GIS67分配巡检线任务
        /// </summary>
        /// <returns></returns>
        public bool AssignLinePlans(AssignLinePlan plan)
        {
            try
            {
                int rows = 0;
                // IsRightNow calls P67_AddLinePlan once per point, reusing the same two parameter
                // objects and changing only @POINTID; the per-call row counts are summed but not
                // checked, and true is returned.
                if (plan.IsRightNow)
                {
                    using (var conn = new SqlConnection(SqlHelper.ConnectionStringLocalTransaction))
                    {
                        var ps = new[] { new SqlParameter("@POINTID", SqlDbType.Int), new SqlParameter("@PATROLMANID", SqlDbType.Int) };
                        ps[1].Value = plan.UserID;
                        foreach (int t in plan.PointIds)
                        {
                            int id = t;
                            ps[0].Value = id;
                            rows += SqlHelper.ExecuteNonQuery(conn, CommandType.StoredProcedure, "P67_AddLinePlan", ps);
                        }
                    }
                    return true;
                }

                // Otherwise each listed line point gets the user as CHECKUSERID in one batch, and
                // the result is true if any row changed.
                StringBuilder sb = new StringBuilder();
                foreach (int t in plan.PointIds)
                {
                    int id = t;
                    sb.Append("UPDATE PATROLPOINTSLINE SET CHECKUSERID=" + plan.UserID + "  WHERE PATROLPOINTID=" + id + ";");
                }
                rows = SqlHelper.ExecuteNonQuery(sb.ToString());
                return rows > 0;

            }
            catch
            {
                return false;
            }
        }

        public bool DeleteValvePlan(int id)
        {
            // No try block here, so database errors reach the caller; true when at least one
            // PATROLPOINTSLINE row with this id was deleted.
            return SqlHelper.ExecuteNonQuery("DELETE FROM PATROLPOINTSLINE WHERE PATROLPOINTID=" + id) > 0;
        }
    }
}
