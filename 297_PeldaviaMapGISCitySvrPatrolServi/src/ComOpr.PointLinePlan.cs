/*
 * Provides SQL Server data access for patrol plans through SqlHelper on
 * ConnectionStringLocalTransaction. It assigns feature rows to an inspector under a new PATROLPLAN
 * header and creates line plans whose points go into LINEPOINTS. It reads line points and event
 * links back into model objects and builds a text summary of a plan row's linked fields. It also
 * removes a plan type with its related rows, job and procedure, edits flow descriptions and
 * inserts area records. Table names pass through QuoteIdentifier, text built into literals through
 * QuoteLiteral, and most other text goes in SqlParameter arrays. Errors are caught and turned into
 * 0, -1, false, "" or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.IDAL;
using System.Data;
using System.Data.SqlClient;
using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model;
using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.DBUtility;

namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.SqlServerDAL
{
    public partial class ComOpr:IComOpr
    {
        #region 常规操作
        /// <summary>
        /// 根据计划点、计划单位、巡检员、起始终止时间新建巡检计划
        /// </summary>
        /// <param name="tableName">表对象名称</param>
        /// <param name="pointPlan">要素记录计划实体</param>
        /// <returns>表示操作是否成功：0:失败，1:成功</returns>
        public int AssignPointRowPlan(string tableName, AssignPointPlan pointPlan)
        {
            // Result codes: 0 when the area is already assigned to the same inspector, 1 when an
            // area batch changed rows, the raw changed-row count for other tables, and -1 on any
            // exception.
            int iResult = 0;
            try
            {
                //插入巡检计划主表成功后，获取表后返回的唯一标识信息，作为记录分配的计划编号
                string le =  SqlHelper.ExecuteScalar("INSERT INTO PATROLPLAN(CHECKUSERID,ISGET,PLANTYPEID) VALUES (" + pointPlan.CheckerID + ",0," + pointPlan.PlanTypeID + ");select @@IDENTITY").ToString();
                // The area table is handled apart: only PointIds[0] is used, and the inspector's
                // earlier area assignments are cleared before the new one is written. All other
                // tables take the whole id list or the IsAll path.
                if (tableName == "区域巡检")
                {
                    //区域记录
                    string sqlStr = "SELECT 是否已分配 FROM 区域巡检 WHERE ID=" + pointPlan.PointIds[0];
                    string sqlStrEx = "SELECT 巡检员名称 FROM 区域巡检 WHERE ID=" + pointPlan.PointIds[0];
                    // Reads the assigned flag of the target area; a DBNull flag is treated the
                    // same as not assigned and falls to the else branch.
                    object obj = SqlHelper.ExecuteScalar(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, sqlStr);
                    //如果区域记录已经分配，则要判断巡检人是否相同
                    if (!(obj is System.DBNull) && Convert.ToBoolean(obj))
                    {
                        // The second lookup, for the current inspector name, runs only when the
                        // flag is set.
                        obj = SqlHelper.ExecuteScalar(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, sqlStrEx);
                        //如果分配人是一样的，则不用提示
                        if (!(obj is System.DBNull) && obj.ToString() == pointPlan.CheckerName)
                        {
                            // The same inspector already holds this area, so nothing is written
                            // and 0 is returned.
                            return 0;
                        }
                        else    //如果不一样，则修改分配人信息
                        {
                            //首先将员工对应的巡检点删除相关的分配信息
                            string delStr = "UPDATE 区域巡检  SET 是否已分配=0,巡检员编号=0,巡检员名称='',巡检单位='',计划编号=0,计划开始时间=NULL,计划结束时间=NULL,分配时间=NULL,分配人='' WHERE 巡检员编号=" + pointPlan.CheckerID + ";\n";
                            // For an area held by someone else, the batch first clears every area
                            // row of the new inspector. It then copies the target row into
                            // #AREATMP, sets the new assignment on the copy and inserts the copy
                            // back as a new row. The original row keeps its old inspector.
                            // Example: area 7 belongs to inspector A; assigning it to inspector 12
                            // clears 12's rows and adds a copy of 7 that carries 12's plan.
                            string strSql = delStr + "SELECT 区域名称,区域格网,区域边界,原始区域,外接矩形,巡检员编号,巡检员名称,巡检单位,计划编号,计划开始时间,计划结束时间,备注,是否已分配,分配时间,分配人,分配类型,计划录入人,计划录入时间 INTO #AREATMP FROM 区域巡检 WHERE ID=" + pointPlan.PointIds[0] + ";\n";
                            //然后修改指定的点的分配属性
                            strSql += "UPDATE #AREATMP  SET 是否已分配=1,巡检员编号=" + pointPlan.CheckerID + ",巡检员名称=@CheckerName,巡检单位=@PatrolDept,计划编号=" + le + ",计划开始时间=@Start,计划结束时间=@End,分配时间=GETDATE(),分配人=@AssignerName;\n";
                            strSql += "INSERT INTO 区域巡检(区域名称,区域格网,区域边界,原始区域,外接矩形,巡检员编号,巡检员名称,巡检单位,计划编号,计划开始时间,计划结束时间,备注,是否已分配,分配时间,分配人,分配类型,计划录入人,计划录入时间) SELECT 区域名称,区域格网,区域边界,原始区域,外接矩形,巡检员编号,巡检员名称,巡检单位,计划编号,计划开始时间,计划结束时间,备注,是否已分配,分配时间,分配人,分配类型,计划录入人,计划录入时间 FROM #AREATMP;\n";
                            strSql += "DROP TABLE #AREATMP;\n";
                            // All statements go in one ExecuteNonQuery with one parameter set, and
                            // any positive changed-row total is reported as 1.
                            iResult = SqlHelper.ExecuteNonQuery(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, strSql, GetPlanParameters(pointPlan));
                            if (iResult > 0) iResult = 1;
                        }
                    }
                    else
                    {
                        //首先将员工对应的巡检点删除相关的分配信息
                        string delStr = "UPDATE 区域巡检  SET 是否已分配=0,巡检员编号=0,巡检员名称='',巡检单位='',计划编号=0,计划开始时间=NULL,计划结束时间=NULL,分配时间=NULL,分配人='' WHERE 巡检员编号=" + pointPlan.CheckerID + ";\n";
                        // For an unassigned area, the inspector's previous rows are cleared and
                        // the target row is updated in place by ID, so no copy is made.
                        string strSql = delStr + "UPDATE 区域巡检  SET 是否已分配=1,巡检员编号=" + pointPlan.CheckerID + ",巡检员名称=@CheckerName,巡检单位=@PatrolDept,计划编号=" + le + ",计划开始时间=@Start,计划结束时间=@End,分配时间=GETDATE(),分配人=@AssignerName WHERE ID=" + pointPlan.PointIds[0] + ";\n";
                        iResult = SqlHelper.ExecuteNonQuery(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, strSql, GetPlanParameters(pointPlan));
                        if (iResult > 0) iResult = 1;
                    }
                }
                else        //其他记录
                {
                    // Shared SET clause for the other tables. IsNormal and IsUsed become 1 or 0,
                    // and the plan number and inspector ID are spliced in as numbers.
                    string strSql = "UPDATE " + QuoteIdentifier(tableName) + " SET 是否已分配=1,巡检员编号=" + pointPlan.CheckerID + ",巡检员名称=@CheckerName,巡检单位=@PatrolDept,计划编号=" + le + ",计划开始时间=@Start,计划结束时间=@End,分配时间=GETDATE(),分配人=@AssignerName,是否常规=" + (pointPlan.IsNormal ? 1 : 0) + ",是否启用=" + (pointPlan.IsUsed ? 1 : 0);
                    StringBuilder sb = new StringBuilder();
                    if (pointPlan.IsAll)    //全选所有
                    {
                        // IsAll ignores PointIds and updates every row of the table whose 是否已分配 is
                        // 0. Only this path also writes 分配类型, as 常规分配 when IsNormal is set and
                        // 临时分配 otherwise.
                        sb.Append(strSql + ",分配类型='" + (pointPlan.IsNormal ? "常规分配" : "临时分配") + "' WHERE 是否已分配=0;\n");
                    }
                    else
                    {
                        //遍历全部的id
                        pointPlan.PointIds.ForEach(id =>
                        {
                            // One UPDATE per id is appended to the batch. For example, PointIds
                            // [3,5] gives "… WHERE ID=3;" and "… WHERE ID=5;", both bound to the
                            // same parameters.
                            sb.Append(strSql + " WHERE ID=" + id + ";\n");
                        });
                    }
                    string sqlMulti = sb.ToString();
                    // The raw changed-row total is returned and is not folded to 1. The example
                    // above returns 2 when both rows exist.
                    iResult = SqlHelper.ExecuteNonQuery(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, sqlMulti, GetPlanParameters(pointPlan));
                }
            }
            catch
            {
                // Any exception gives -1. This includes an empty or null PointIds reaching
                // PointIds[0] in the area branch.
                iResult = -1;       //插入异常
            }
            return iResult;
        }
        /// <summary>
        /// 构造计划分配语句的参数
        /// </summary>
        /// <param name="pointPlan">要素记录计划实体</param>
        /// <returns>参数集合</returns>
        private static SqlParameter[] GetPlanParameters(AssignPointPlan pointPlan)
        {
            // Null strings are replaced with "" so every named parameter carries a value. The five
            // names match the placeholders in all three assignment statement forms, and each call
            // returns a fresh array.
            return new SqlParameter[] {
                new SqlParameter("@CheckerName", (object)pointPlan.CheckerName ?? ""),
                new SqlParameter("@PatrolDept", (object)pointPlan.PatrolDept ?? ""),
                new SqlParameter("@Start", (object)pointPlan.Start ?? ""),
                new SqlParameter("@End", (object)pointPlan.End ?? ""),
                new SqlParameter("@AssignerName", (object)pointPlan.AssignerName ?? "")};
        }
        /// <summary>
        /// 将表名包装为SQL标识符
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            // Wraps the name in square brackets and doubles any closing bracket inside it. For
            // example, a]b becomes [a]]b] and null becomes []. Callers compare the raw name, not
            // the quoted one.
            return "[" + (name ?? "").Replace("]", "]]") + "]";
        }
        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        private static string QuoteLiteral(string value)
        {
            // Doubles single quotes and turns null into ""; the caller supplies the surrounding
            // quotes. For example, O'Neil becomes O''Neil.
            return (value ?? "").Replace("'", "''");
        }
        /// <summary>
        /// 根据巡检线路、巡检员、起始终止时间新建巡检计划
        /// </summary>
        /// <param name="linePlan">线巡检计划实体</param>
        /// <param name="LinePoints">线巡检点集合</param>
        public int InsertLinePlanRow(LinePlanRow linePlan, List<LinePoint> LinePoints)
        {
            // Returns the number of LINEPOINTS rows inserted, normally one per point, so three
            // points give 3. It returns 0 when the list is empty, when no header ID comes back, or
            // when an exception is caught.
            int resultCode = 0;
            string oprstr = "";     //计划信息插入

            // ID is declared outside the try so the catch can delete the header row by it. A
            // failure before the header insert leaves ID at 0.
            int ID = 0;
            try
            {
                if (LinePoints.Count > 0)
                {
                    // The header row goes into the plan table named by linePlan.TableName with all
                    // status flags at 0. SELECT @@IDENTITY in the same batch returns its ID, which
                    // Convert.ToInt32 turns into an int.
                    oprstr = "INSERT INTO " + QuoteIdentifier(linePlan.TableName) + " (区域,计划录入人,计划录入时间,是否常规,是否启用,是否已分配,是否已获取,是否已到位,是否已反馈,是否已超时) VALUES (@Area,@AddMan,@AddTime," + (linePlan.IsNormal ? 1 : 0) + "," + (linePlan.IsUsed ? 1 : 0) + ",0,0,0,0,0);SELECT @@IDENTITY;";
                    SqlParameter[] parms ={
                                            new SqlParameter("@Area", (object)linePlan.Area ?? ""),
                                            new SqlParameter("@AddMan", (object)linePlan.AddMan ?? ""),
                                            new SqlParameter("@AddTime", (object)linePlan.AddTime ?? "")};
                    ID = Convert.ToInt32(SqlHelper.ExecuteScalar(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, oprstr, parms));
                    if (ID > 0)
                    {
                        // The statement text is built once with the header ID spliced in and
                        // reused for every point; only the parameters change per point.
                        oprstr = "INSERT INTO LINEPOINTS(计划表名,计划ID,区域,位置,备注,开始时间,结束时间,是否已到位,到位时间,是否已超时) VALUES(@TableName," + ID + ",@Area,@Position,@Remark,@StartTime,@EndTime,0,NULL,0);\n";
                        resultCode = 0;
                        // Each point is inserted by its own ExecuteNonQuery, and the changed-row
                        // counts are added into resultCode.
                        LinePoints.ForEach(m =>
                        {
                            //关联点计划
                            SqlParameter[] pointParms ={
                                            new SqlParameter("@TableName", (object)linePlan.TableName ?? ""),
                                            new SqlParameter("@Area", m.CoordernateX + "," + m.CoordernateY),
                                            new SqlParameter("@Position", (object)m.Position ?? ""),
                                            new SqlParameter("@Remark", (object)m.Remark ?? ""),
                                            new SqlParameter("@StartTime", (object)m.StartTime ?? ""),
                                            new SqlParameter("@EndTime", (object)m.EndTime ?? "")};
                            resultCode += SqlHelper.ExecuteNonQuery(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, oprstr, pointParms);
                        });
                    }
                    else
                    {
                        resultCode = 0;
                    }
                }
                else
                {
                    resultCode = 0;
                }
            }
            catch
            {
                // On failure the header row is deleted by ID. This delete runs outside any try, so
                // an exception it raises reaches the caller.
                oprstr = "DELETE FROM " + QuoteIdentifier(linePlan.TableName) + " WHERE ID=" + ID;
                int rs = SqlHelper.ExecuteNonQuery(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, oprstr);
                resultCode = 0;
            }
            return resultCode;
        }
        /// <summary>
        /// 获得线巡检点Indexx
        /// </summary>
        /// <param name="tableName">巡检计划表名</param>
        /// <param name="lineID">线巡检点ID</param>
        /// <returns></returns>
        public List<LinePoint> GetLinePoints(string tableName, int lineID)
        {
            // Returns an empty list when no rows match and null when an exception is caught.
            List<LinePoint> linePoints = new List<LinePoint>();
            try
            {
                // The plan table name is bound as a parameter, and lineID is spliced in as an
                // integer.
                string sql = "SELECT * FROM LINEPOINTS WHERE 计划表名=@tableName AND 计划ID=" + lineID;
                SqlParameter[] parms ={ new SqlParameter("@tableName", (object)tableName ?? "")};
                DataSet ds = SqlHelper.ExecuteDataSet(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, sql, parms);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    LinePoint point;
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        point = new LinePoint();
                        point.ID = row["ID"] is System.DBNull ? 0 : Convert.ToInt32(row["ID"]);
                        point.PlanTypeName = row["计划表名"] is System.DBNull ? "" : Convert.ToString(row["计划表名"]);
                        point.PlanID = row["计划ID"] is System.DBNull ? 0 : Convert.ToInt32(row["计划ID"]);
                        // 区域 is parsed as "X,Y": the part before the comma gives X and the part
                        // after gives Y. A value without a comma throws at index [1], which makes
                        // the whole call return null.
                        point.CoordernateX = row["区域"] is System.DBNull ? 0 : Convert.ToDouble(row["区域"].ToString().Split(',')[0]);
                        point.CoordernateY = row["区域"] is System.DBNull ? 0 : Convert.ToDouble(row["区域"].ToString().Split(',')[1]);
                        point.Position = row["位置"] is System.DBNull ? "" : Convert.ToString(row["位置"]);
                        point.Remark = row["备注"] is System.DBNull ? "" : Convert.ToString(row["备注"]);
                        point.StartTime = row["开始时间"] is System.DBNull ? "" : Convert.ToString(row["开始时间"]);
                        point.EndTime = row["结束时间"] is System.DBNull ? "" : Convert.ToString(row["结束时间"]);
                        point.IsArrived = row["是否已到位"] is System.DBNull ? false : Convert.ToBoolean(row["是否已到位"]);
                        // A DBNull arrival time maps to a null DateTime, while the flags map to
                        // false.
                        point.ArriveTime = row["到位时间"] is System.DBNull ? (DateTime?)null : Convert.ToDateTime(row["到位时间"]);
                        point.IsOverTime = row["是否已超时"] is System.DBNull ? false : Convert.ToBoolean(row["是否已超时"]);
                        linePoints.Add(point);
                    }
                }
            }
            catch
            {
                linePoints = null;
            }
            return linePoints;
        }
        /// <summary>
        /// 根据计划表名、计划ID获取记录关联信息
        /// </summary>
        /// <param name="tableName">计划表名</param>
        /// <param name="planItemID">计划ID</param>
        /// <returns></returns>
        public List<EventLink> GetCaseLinks(string tableName, int planItemID)
        {
            // Loads the links through the PK9_GetCaseLinks stored procedure. It returns an empty
            // list when no rows come back and null on any exception, including a missing result
            // column.
            List<EventLink> eventLinks = new List<EventLink>();
            try
            {
                // The parameters are typed explicitly: the table name as varchar(50) and the plan
                // item ID as int.
                SqlParameter[] parms ={ 
                                            new SqlParameter("@tableName",SqlDbType.VarChar,50),
                                            new SqlParameter("@ID",SqlDbType.Int)};
                parms[0].Value = tableName;
                parms[1].Value = planItemID;
                DataSet ds = SqlHelper.ExecuteDataSet(SqlHelper.ConnectionStringLocalTransaction, CommandType.StoredProcedure, "PK9_GetCaseLinks",parms);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    EventLink el;
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        el = new EventLink();
                        el.ID = row["ID"] is System.DBNull ? 0 : Convert.ToInt32(row["ID"]);
                        el.PlanItemID = row["计划ID"] is System.DBNull ? 0 : Convert.ToInt32(row["计划ID"]);
                        el.TableName = row["计划表名"] is System.DBNull ? "" : Convert.ToString(row["计划表名"]);
                        el.CaseNo = row["事件编号"] is System.DBNull ? "" : Convert.ToString(row["事件编号"]);
                        el.ReportTime = row["上报时间"] is System.DBNull ? (DateTime?)null : Convert.ToDateTime(row["上报时间"]);
                        el.LinkWord = row["关联字段"] is System.DBNull ? "" : Convert.ToString(row["关联字段"]);
                        el.LinkValue = row["字段值"] is System.DBNull ? "" : Convert.ToString(row["字段值"]);
                        el.GUID = row["GUID"] is System.DBNull ? "" : Convert.ToString(row["GUID"]);
                        eventLinks.Add(el);
                    }
                }
            }
            catch
            {
                eventLinks = null;
            }
            return eventLinks;
        }
        /// <summary>
        /// 获得模板表全部关联信息
        /// </summary>
        /// <param name="tableName">模板表名</param>
        /// <returns></returns>
        public List<EventLinkWord> GetAllEventLinkWords(string tableName)
        {
            // Loads link fields through the PK9_GetAllEventLinkWords stored procedure. Each item's
            // TableName is set from the argument rather than from the row; the method returns null
            // on exception.
            List<EventLinkWord> eventLinkWords = new List<EventLinkWord>();
            try
            {
                SqlParameter[] parms ={ new SqlParameter("@tableName",SqlDbType.VarChar,50)};
                parms[0].Value = tableName;
                DataSet ds = SqlHelper.ExecuteDataSet(SqlHelper.ConnectionStringLocalTransaction, CommandType.StoredProcedure, "PK9_GetAllEventLinkWords", parms);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    EventLinkWord elw;
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        elw = new EventLinkWord();
                        elw.ID = row["ID"] is System.DBNull ? 0 : Convert.ToInt32(row["ID"]);
                        elw.TableName = tableName;
                        elw.Word = row["关联字段"] is System.DBNull ? "" : Convert.ToString(row["关联字段"]);
                        eventLinkWords.Add(elw);
                    }
                }
            }
            catch
            {
                eventLinkWords = null;
            }
            return eventLinkWords;
        }
        /// <summary>
        /// 获得巡检任务点关联点内容记录信息
        /// </summary>
        /// <param name="tableName">巡检计划任务表名称</param>
        /// <param name="planItemID">巡检计划任务表中巡检任务点的ID</param>
        /// <returns>巡检任务点关联点内容记录信息</returns>
        public string GetPointPlanEventLinkInfos(string tableName, int planItemID)
        {
            // Builds one "field:value" line per link field from the plan row. For example, link
            // fields 管径 and 材质 give "管径:300\n材质:PE\n".
            string strResult = "";          //记录关联表字段描述字符串
            try
            {
                // If this returns null and the row exists, the ForEach below throws, and the catch
                // turns the result into "".
                List<EventLinkWord> temps = GetAllEventLinkWords(tableName);
                // planItemID is spliced in as an integer; only the first returned row is read.
                string sql = "SELECT * FROM " + QuoteIdentifier(tableName) + " WHERE ID=" + planItemID;
                DataSet ds = SqlHelper.ExecuteDataSet(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, sql);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    //遍历全部关联点字段
                    temps.ForEach(t =>
                    {
                        // Each link word is used as a column name of the plan row. A word with no
                        // matching column throws, so the whole result becomes "" even after
                        // earlier lines were built. A DBNull value prints as empty text.
                        strResult += t.Word + ":" + ds.Tables[0].Rows[0][t.Word] + "\n";       //字段名+字段值
                    });
                }
            }
            catch
            {
                strResult = "";
            }
            return strResult;
        }
        /// <summary>
        /// 删除指定的计划任务类型
        /// </summary>
        /// <param name="tableName">巡检计划任务表表名</param>
        /// <param name="conjunct">是否连同其分类型一起删除</param>
        /// <returns>是否成功</returns>
        public bool DropPlanTypeByName(string tableName, bool conjunct)
        {
            // Returns true when the parent script, or with conjunct any child script, reports a
            // positive result through GetOpeResult.
            bool isSuccess = false;             //操作是否成功
            try
            {
                //删除计划表，对应的计划反馈表格
                string planTable = "[dbo]." + QuoteIdentifier(tableName);
                string feedbackTable = "[dbo]." + QuoteIdentifier(tableName + "_反馈");
                string planName = QuoteLiteral(tableName);
                // OBJECT_ID receives the bracketed name inside a string literal, so QuoteLiteral
                // doubles its quotes. The IF EXISTS guard keeps the DROP from running when the
                // table is missing.
                string sqlStr = "IF  EXISTS (SELECT * FROM dbo.sysobjects WHERE id = OBJECT_ID(N'" + QuoteLiteral(planTable) + "') AND OBJECTPROPERTY(id, N'IsUserTable') = 1) \n DROP TABLE " + planTable + ";\n";
                string strBakTable = sqlStr + "IF  EXISTS (SELECT * FROM dbo.sysobjects WHERE id = OBJECT_ID(N'" + QuoteLiteral(feedbackTable) + "') AND OBJECTPROPERTY(id, N'IsUserTable') = 1) \n DROP TABLE " + feedbackTable + ";\n";
                strBakTable = strBakTable + "DELETE FROM PTMTTBL WHERE 计划表名='" + planName + "';\n";
                strBakTable = strBakTable + "DELETE FROM PatrolFeedBackWords WHERE 计划表名称='" + planName + "';\n";
                strBakTable = strBakTable + "DELETE FROM PatrolFeedBack WHERE 计划表名称='" + planName + "';\n";
                // EVENTINFO is cleared before EVENTLINK because its subquery reads case numbers
                // from EVENTLINK; in the other order the subquery would find nothing.
                strBakTable = strBakTable + "DELETE FROM EVENTINFO WHERE CASENO IN (SELECT 事件编号 FROM EVENTLINK WHERE 计划表名='" + planName + "');\n";
                strBakTable = strBakTable + "DELETE FROM EVENTLINKWORDS WHERE 计划表名='" + planName + "';\n";
                strBakTable = strBakTable + "DELETE FROM EVENTLINK WHERE 计划表名='" + planName + "';\n";
                strBakTable = strBakTable + "DELETE FROM LINEPOINTS WHERE 计划表名='" + planName + "';\n";
                // Deletes the msdb job named ADD_PATROL_PLAN_<name>_NormalTask when it exists.
                strBakTable = strBakTable + @"DECLARE @jobname sysname, @dropstr varchar(1000),@jn varchar(128)/**/ 
                            set @jn = '" + planName + @"'
                            SET @jobname = N'ADD_PATROL_PLAN_'+ @jn + '_NormalTask' /**/

                            IF EXISTS(SELECT * FROM msdb.dbo.sysjobs WHERE name=@jobname) /**/
                            EXEC msdb.dbo.sp_delete_job @job_name=@jobname; /**/ ";
                // Dynamic SQL drops the PK9_<name>_NormalTask procedure. QUOTENAME with '''' wraps
                // the name in single quotes for the NAME comparison, and the default brackets wrap
                // it for DROP PROCEDURE. For example, name P1 checks 'PK9_P1_NormalTask' and drops
                // [PK9_P1_NormalTask].
                strBakTable = strBakTable + @"SET @dropstr = 'IF EXISTS (SELECT * FROM SYSOBJECTS WHERE NAME = ' + QUOTENAME('PK9_' + @jn + '_NormalTask', '''') + ') DROP PROCEDURE  ' + QUOTENAME('PK9_' + @jn + '_NormalTask') + CHAR(10) + CHAR(13)  /**/ exec(@dropstr) /**/";
                
                int iResult = 0;
                // With conjunct set, child plan names are read from PTMTTBL by 父类表名 before the
                // parent script runs. Only direct children are found.
                if (conjunct)       //如果同时删除分类型
                {
                    //查找计划表对应的从表
                    string sqlEx = "SELECT 计划表名 FROM PTMTTBL WHERE 父类表名=@tableName;\n";
                    SqlParameter[] parms ={ new SqlParameter("@tableName", (object)tableName ?? "")};
                    DataSet tempDs = SqlHelper.ExecuteDataSet(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, sqlEx, parms);
                    // The parent script's result starts the running total, and each child's result
                    // is added to it.
                    iResult = GetOpeResult(strBakTable);
                    // The script is cleared so the loop starts from an empty script.
                    strBakTable = "";
                    if (tempDs != null && tempDs.Tables.Count > 0 && tempDs.Tables[0].Rows.Count > 0)
                    {
                        string typeName = "";
                        foreach (DataRow row in tempDs.Tables[0].Rows)
                        {
                            typeName = row["计划表名"] is System.DBNull ? "" : Convert.ToString(row["计划表名"]);
                            if (!string.IsNullOrEmpty(typeName))
                            {
                                //删除计划表，对应的计划反馈表格
                                string typeTable = "[dbo]." + QuoteIdentifier(typeName);
                                string typeFeedbackTable = "[dbo]." + QuoteIdentifier(typeName + "_反馈");
                                string typeLiteral = QuoteLiteral(typeName);
                                // Each child gets the same drop-and-delete script as the parent,
                                // built from its own table name.
                                sqlStr = "IF  EXISTS (SELECT * FROM dbo.sysobjects WHERE id = OBJECT_ID(N'" + QuoteLiteral(typeTable) + "') AND OBJECTPROPERTY(id, N'IsUserTable') = 1) \n DROP TABLE " + typeTable + ";\n";
                                strBakTable = sqlStr + "IF  EXISTS (SELECT * FROM dbo.sysobjects WHERE id = OBJECT_ID(N'" + QuoteLiteral(typeFeedbackTable) + "') AND OBJECTPROPERTY(id, N'IsUserTable') = 1) \n DROP TABLE " + typeFeedbackTable + ";\n";
                                strBakTable = strBakTable + "DELETE FROM PTMTTBL WHERE 计划表名='" + typeLiteral + "';\n";
                                strBakTable = strBakTable + "DELETE FROM PatrolFeedBackWords WHERE 计划表名称='" + typeLiteral + "';\n";
                                strBakTable = strBakTable + "DELETE FROM PatrolFeedBack WHERE 计划表名称='" + typeLiteral + "';\n";
                                strBakTable = strBakTable + "DELETE FROM EVENTINFO WHERE CASENO IN (SELECT 事件编号 FROM EVENTLINK WHERE 计划表名='" + typeLiteral + "');\n";
                                strBakTable = strBakTable + "DELETE FROM EVENTLINKWORDS WHERE 计划表名='" + typeLiteral + "';\n";
                                strBakTable = strBakTable + "DELETE FROM EVENTLINK WHERE 计划表名='" + typeLiteral + "';\n";
                                strBakTable = strBakTable + "DELETE FROM LINEPOINTS WHERE 计划表名='" + typeLiteral + "';\n";
                                strBakTable = strBakTable + @"DECLARE @jobname sysname, @dropstr varchar(1000),@jn varchar(128)/**/
                                            set @jn = '" + typeLiteral + @"'
                                            SET @jobname = N'ADD_PATROL_PLAN_'+@jn + '_NormalTask' /**/

                                            IF EXISTS(SELECT * FROM msdb.dbo.sysjobs WHERE name=@jobname) /**/
                                            EXEC msdb.dbo.sp_delete_job @job_name=@jobname; /**/ ";
                                strBakTable = strBakTable + @"SET @dropstr = 'IF EXISTS (SELECT * FROM SYSOBJECTS WHERE NAME = ' + QUOTENAME('PK9_' + @jn + '_NormalTask', '''') + ') DROP PROCEDURE  ' + QUOTENAME('PK9_' + @jn + '_NormalTask') + CHAR(10) + CHAR(13)  /**/ exec(@dropstr) /**/"; 
                            }

                            // Runs once per child row, outside the name check.
                            iResult += GetOpeResult(strBakTable);
                        }
                    }
                    // The call counts as success when the parent or any child gave a positive
                    // result.
                    isSuccess = iResult > 0 ? true : false;
                }
                else
                {
                    isSuccess = GetOpeResult(strBakTable) > 0 ? true : false;
                }
            }
            catch
            {
                isSuccess = false;
            }
            return isSuccess;
        }
        /// <summary>
        /// 修改流程描述
        /// </summary>
        /// <param name="flowNameCode">流程描述实体</param>
        /// <param name="operCode">操作符号</param>
        /// <returns>是否成功</returns>
        public int ModifyFlowDescription(FlowNameCode flowNameCode, string operCode)
        {
            // An operCode of "add" inserts the description for the flow. "delete" removes every
            // row with that text, whatever its flowid. Any other code passes an empty script to
            // GetOpeResult. Exceptions return 0.
            try
            {
                string tempStr = "";        //组织的SQL语句
                if (operCode == "add")       //增加描述
                {
                    // FlowID is spliced in as a number, and the description is quote-escaped into
                    // a literal.
                    tempStr = "INSERT INTO EVENTWORDS (flowid,worddetail) VALUES (" + flowNameCode.FlowID + ",'" + QuoteLiteral(flowNameCode.Description) + "');\n";
                }
                if (operCode == "delete")    //删除描述
                {
                    tempStr = "DELETE FROM EVENTWORDS WHERE worddetail='" + QuoteLiteral(flowNameCode.Description) + "';\n";
                }
                int iResult = GetOpeResult(tempStr);
                return iResult;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// 新建区域巡检点计划
        /// </summary>
        /// <param name="area">区域巡检实体</param>
        /// <returns>是否插入成功【-1：未知错误，0：未进行插入，1：插入成功】</returns>
        public int CreateAreaPlan(Model.PatrolArea area)
        {
            // Returns the changed-row count, 1 for a successful insert, and -1 on any exception.
            int iResult = 0;
            try
            {
                string strSql = "INSERT INTO 区域巡检 (区域名称,原始区域,外接矩形,区域格网,区域边界,备注) VALUES (@AreaName,@OriginalArea,@CircumRectangle,@AreaGrid,@AreaBoundary,@Remark);";
                // The grid is bound as SqlDbType.Image so its bytes are stored as binary. Unlike
                // the other values, it is not replaced with "" when null.
                SqlParameter para = new SqlParameter("@AreaGrid", SqlDbType.Image);
                para.Value = area.AreaGrid;
                SqlParameter[] parms ={
                                            new SqlParameter("@AreaName", (object)area.AreaName ?? ""),
                                            new SqlParameter("@OriginalArea", (object)area.OriginalArea ?? ""),
                                            new SqlParameter("@CircumRectangle", (object)area.CircumRectangle ?? ""),
                                            para,
                                            new SqlParameter("@AreaBoundary", (object)area.AreaBoundary ?? ""),
                                            new SqlParameter("@Remark", (object)area.Remark ?? "")};
                // The assignment columns are not set here; AssignPointRowPlan writes them later.
                iResult = SqlHelper.ExecuteNonQuery(SqlHelper.ConnectionStringLocalTransaction,CommandType.Text, strSql, parms);
                return iResult;
            }
            catch
            {
                return -1;
            }
        }

        #endregion
    }
}
