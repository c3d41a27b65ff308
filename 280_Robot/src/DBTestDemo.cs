/*
 * Runs NUnit checks of a DatabaseHelper against a TestCmdDB table, and builds a user's event inbox
 * query in two ways: by splicing escaped values into SQL text, and by binding named DbPara
 * parameters. Every member uses one DatabaseHelper instance and the paras list filled in the
 * constructor, and the tests pick entries from that list by index. Both inbox builders work in the
 * same order. They read the event configurations the user's flow roles allow, build one UNION ALL
 * branch per configuration, wrap it with handler text and a station filter, then add optional
 * filters and run the query. TestGetEventBox runs both builders with the same inputs and prints
 * their timings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using NUnit.Framework;

namespace Robot
{
    /// <summary>
    /// Test methods share the instance fields below, so each test overwrites result, sql and dt
    /// rather than keeping its own copies.
    /// </summary>
    public class DBTestDemo
    {
        /// <summary>
        /// Table name given to Insert, InsertAndReturnID and Update; the raw SQL strings in the
        /// tests name TestCmdDB directly and must be kept in step with it.
        /// </summary>
        private string table = "TestCmdDB";
        /// <summary>
        /// Holds whatever the last helper call returned, either an affected-row count or a new
        /// identity ID, depending on the test.
        /// </summary>
        private int result = 0;
        private string err = "";
        private string sql = "";
        /// <summary>
        /// Shadowed inside GetEventBoxSql and GetEventBoxSqlCmd by their own local dt, so those
        /// methods never touch this field.
        /// </summary>
        private DataTable dt = null;
        /// <summary>
        /// Single helper used by the tests and by both inbox builders, including the lookup in
        /// GetUserStationByUserID.
        /// </summary>
        private DatabaseHelper db = new DatabaseHelper("server=192.168.12.6;database=xa;uid=sa;pwd=<password>");
        /// <summary>
        /// Column names in this DDL match the DbPara names added in the constructor, which Insert
        /// and Update use as column names.
        /// </summary>
        private string createSQL = @"CREATE TABLE [dbo].[TestCmdDB](
	                        [ID] [int] IDENTITY(1,1) NOT NULL,
	                        [TestVarChar] [varchar](500) NULL,
	                        [TestInt] [int] NULL,
	                        [TestDateTime] [datetime] NULL,
	                        [TestFloat] [float] NULL,
	                        [TestDate] [date] NULL,
	                        [TestBigInt] [bigint] NULL,
	                        [TestText] [text] NULL
                        )";
        /// <summary>
        /// Order matters: paras[0] must stay the TestVarChar entry and paras[1] the TestInt entry,
        /// because TestDelete and TestScalar index them directly.
        /// </summary>
        List<DbPara> paras = new List<DbPara>();
        public DBTestDemo()
        {
            // This value contains single quotes, and TestScalar compares it exactly after reading
            // it back, so the round trip has to keep those characters unchanged.
            paras.Add(DbPara.NewString("TestVarChar", "sample' or fake='25"));
            paras.Add(DbPara.NewInt("TestInt", 15));
            paras.Add(DbPara.NewDateTime("TestDateTime", DateTime.Now));
            paras.Add(DbPara.NewDouble("TestFloat", 1.52));
            paras.Add(DbPara.NewDateTime("TestDate", "2016-08-08"));
            paras.Add(DbPara.NewInt("TestBigInt", 13578));
            paras.Add(DbPara.NewText("TestText", "this is long text"));
        }

        // 测试插入
        [Test]
        public void TestInsert()
        {
            // Both insert calls add a row, so each run of this test adds two rows with the same
            // column values.
            result = db.Insert(table, paras.ToArray());
            result = db.InsertAndReturnID(table, paras.ToArray());
            // With the IDENTITY(1,1) seed, the ID of a second row is at least 2, so a value above
            // 1 shows that an ID came back rather than a row count of 1.
            Assert.IsTrue(result > 1);
        }

        // 测试更新
        [Test]
        public void TestUpdate()
        {
            result = db.InsertAndReturnID(table, paras.ToArray());
            // The new identity from the insert above becomes the WHERE clause, so Update targets
            // exactly that row; for example, an ID of 7 gives "ID=7".
            string where = "ID=" + result;
            result = db.Update(table, where, paras.ToArray());
            Assert.IsTrue(result > 0);
        }

        // 测试查询
        [Test]
        public void TestQuery()
        {
            // Seeds a row first so the table is not empty, although the date queried below is not
            // the TestDate value stored in paras.
            result = db.InsertAndReturnID(table, paras.ToArray());
            
            sql = "SELECT * FROM TestCmdDB WHERE TestDate = @TestDate";
            dt = db.ExecuteDataTable(sql, DbPara.New("TestDate", Convert.ToDateTime("2016-08-28")));
            // Only prints the row count; this test has no assertion.
            Console.WriteLine(dt.Rows.Count);
        }

        // 测试删除
        [Test]
        public void TestDelete()
        {
            result = db.InsertAndReturnID(table, paras.ToArray());
            sql = "DELETE FROM TestCmdDB WHERE TestVarChar='" + paras[0] + "'";
            sql = "DELETE FROM TestCmdDB WHERE TestVarChar='{0}'";
            sql = string.Format(sql, paras[0]);
            sql = "DELETE FROM TestCmdDB WHERE TestVarChar=@TestVarChar";
            // The single DbPara for TestVarChar binds @TestVarChar, and it deletes every row
            // holding that value, including rows added by other tests.
            result = db.ExecuteNonQuery(sql, paras[0]);
            Assert.IsTrue(result > 0);
        }

        //// 查询单个值
        [Test]
        public void TestScalar()
        {
            result = db.InsertAndReturnID(table, paras.ToArray());
            //拼接字符串形式挨打
            sql = "SELECT TestVarChar FROM TestCmdDB WHERE TestVarChar='" + paras[0] + "' AND TestInt=" + paras[1];
            sql = "SELECT TestVarChar FROM TestCmdDB WHERE TestVarChar='{0}' AND TestInt={1}";
            sql = string.Format(sql, paras[0], paras[1]);
            sql = "SELECT TestVarChar FROM TestCmdDB WHERE TestVarChar=@TestVarChar AND TestInt=@TestInt";
            // Only the two parameters named in the SQL are passed, in a fresh list, rather than
            // the whole paras array.
            var lDbPara = new List<DbPara>();
            lDbPara.Add(paras[0]);
            lDbPara.Add(paras[1]);
            object objRes = db.ExecuteScalar(sql, lDbPara.ToArray());
            // Convert.ToString turns a null scalar (no matching row) into an empty string, so a
            // missing row fails the assertion instead of throwing.
            Assert.AreEqual(Convert.ToString(objRes), paras[0].Value);
        }
    
        /// <summary>
        /// Callers must check for null, because the method returns null when the user has no
        /// matching configuration. userID is parsed with Convert.ToInt32, so non-numeric text
        /// throws a FormatException, while a null userID becomes 0.
        /// </summary>
        public DataTable GetEventBoxSql(
            string userID,
            out string strSql,
            string businessType = "",
            string eventState = "",
            string eventName = "",
            string eventInfo = "",
            string reportDepart = "",
            string reporter = "",
            string dateFrom = "",
            string dateTo = "",
            string excludeStates = "",string area="")
        {
            
            ////1、查列表
            strSql = string.Format(@"select distinct t3.* 
                                            from FLOWNODE flowNode 
                                            join FLOWCTRLTBL flowCtrl on flowNode.流程ID =  flowCtrl.流程ID and flowCtrl.流程状态 = 1
                                            join FLOW_ROLE_PURVIEW purview on flowNode.节点类型 = 1 and flowNode.活动ID = purview.活动ID
                                            join 工单流程配置表 t1 on t1.流程名称 = flowCtrl.流程名称 
                                            join 工单事件流程配置表 t2 on t1.流程名称 = t2.流程名称 
                                            join 工单事件配置表 t3 on t2.事件名称 = t3.事件名称 and (t3.是否发起 = 0 or t3.是否发起 = 2) and t3.是否上报 = 1 
                                            join FLOW_USER_ROLE userRole on purview.机构ID = userRole.机构ID and userRole.用户ID={0}
                                            ", Convert.ToInt32(userID));
            // Comma-separated business types become a quoted IN list, for example "A,B" gives in
            // ('A','B'). It is appended after the last JOIN's ON clause, so it narrows that inner
            // join instead of forming a WHERE clause.
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                string[] arr = businessType.Split(',');
                string strWhere = "";
                foreach (var s in arr)
                    strWhere += string.Format("'{0}',", EscapeLiteral(s));
                strSql += string.Format(" and (t3.业务类型 in ({0}))", strWhere.TrimEnd(','));
            }
            DataTable dt = db.ExecuteDataTable(strSql);
            // Without any configuration rows there are no UNION branches to build, so the method
            // stops here.
            if (dt.Rows.Count < 1)
                return null;
            //2、查列表中具体事件
            //2.1、 获取需要查询的字段
            int colCount = 0;
            //2.2、 拼接动态查询语句
            foreach (DataRow row in dt.Rows)
            {
                // colCount ends as the largest number of summary fields on any configuration row.
                // An empty 摘要字段 still splits into one empty entry, so colCount is at least 1 once
                // a row exists. For example, "a,b" and "c" give 2.
                int cCount = (row["摘要字段"].ToString()).Split(',').Length;
                colCount = Math.Max(cCount, colCount);
            }
            strSql = @"select ID,事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否置顶";
            List<string> arrTables = new List<string>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                string[] arrCol = (row["摘要字段"].ToString()).Split(',');
                // Every UNION ALL branch must output the same column count, so each branch emits
                // exactly colCount summary columns 摘要0..摘要n-1. In the "a,b" and "c" example, the
                // second branch gets cast(c) as 摘要0 and '' as 摘要1.
                for (int j = 0; j < colCount; j++)
                {
                    if (arrCol.Length <= j || arrCol[j] == "")
                    {
                        strSql += ",'' as 摘要" + j;
                    }
                    else
                    {
                        // The configured field text goes in as an SQL expression on that row's
                        // main table. The cast to varchar(500) gives each summary column one text
                        // type across all branches.
                        strSql += ", cast(" + arrCol[j] + " as varchar(500)) as 摘要" + j;
                    }
                }
                //检查是否存在路径位置字段和区域位置字段
                string colName = "";
                // Each branch selects the real 路径位置 and 区域位置 columns where its main table has them
                // and empty placeholders where it does not, which keeps the column lists of all
                // branches aligned. The colName output is not used.
                foreach (string sCol in new string[] { "路径位置", "区域位置" })
                {
                    if (db.ExistColumn(Convert.ToString(row["事件主表"]), sCol, out colName))
                    {
                        strSql += "," + sCol;
                    }
                    else
                    {
                        strSql += ",'' as " + sCol;
                    }
                }
                // A branch reads only rows of its own event name from that configuration's main
                // table, and quotes in the name are doubled.
                strSql += " from " + row["事件主表"].ToString() + " where 事件名称 = '" + EscapeLiteral(row["事件名称"].ToString()) + "'";
                if (!string.IsNullOrEmpty(area))
                {
                    // The area filter applies only to branches whose summary fields list 所属区域 as
                    // an exact entry. The value 空 instead matches rows whose area is NULL or
                    // zero-length.
                    if (arrCol.Contains("所属区域"))
                    {
                        if (area=="空")
                            strSql += " AND (所属区域 IS NULL OR LEN(所属区域)=0)";
                        else
                            strSql += " AND 所属区域='" + EscapeLiteral(area) + "'";
                    }
                }
                // Breaking on the last row keeps the text from ending with a dangling union all.
                // Every other row adds the fixed head of the next branch.
                if (i + 1 >= dt.Rows.Count)
                    break;
                else
                    strSql += " union all select ID,事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否置顶";
            }
            // The station string looks like ",站点_A,站点_B,". The final WHERE keeps a row only when
            // its 处理站点 occurs inside that string, so "站点_A" matches. An empty 处理站点 gives the
            // pattern '%%', which matches any station string.
            string sUserStation = GetUserStationByUserID(Convert.ToInt32(userID));
            string sJoinSQL = "'' as 关联事件,'' as 关联字段集";
            // t3.* returns the configuration table's own columns, so the related-event columns are
            // selected only when that table has them. Otherwise empty placeholders keep the result
            // shape the same.
            if (dt.Columns.Contains("关联事件"))
            {
                sJoinSQL = "工单事件配置表.关联事件,工单事件配置表.关联字段集";
            }
            // Wraps the union as T and joins it back to its configuration by event name. A left
            // join adds 承办人信息, which for each event number concatenates one "流程名称： handlers； "
            // piece per unfinished flow (是否结束 != 1) through FOR XML PATH(''). Events with no open
            // flow keep a NULL there.
            strSql = string.Format(@"select T.*
                ,tableNew.承办人信息
                ,工单事件配置表.业务编码 
                ,工单事件配置表.业务类型 
                ,工单事件配置表.事件主表 
                ,工单事件配置表.字段集 
                ,工单事件配置表.摘要字段 
                ,工单事件配置表.是否发起 
                ,工单事件配置表.是否上报,{0} 
                from ({1}) T 
                join 工单事件配置表 on T.事件名称=工单事件配置表.事件名称
                left join 
                (
                    select 事件编号,(select 流程名称 + '： ' + rtrim(承办人) + '； '
                           from 
                    (
                    select 事件编号, 流程名称,
	                    (select 承办人 + ' ' from 
		                    (select t2.事件编号,t3.流程名称, t3.承办人 from 
			                    工单流程状态表 t2
			                    join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号
                                where t2.是否结束 != 1) baseTable
	                     where 	baseTable1.事件编号 = baseTable.事件编号 and baseTable1.流程名称 = baseTable.流程名称
	                     for xml path('')) 承办人
                    from
                    (select t2.事件编号,t3.流程名称, t3.承办人 from 
			                    工单流程状态表 t2
			                    join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号
                                where t2.是否结束 != 1) baseTable1
                    where 事件编号 != '' and 流程名称 != ''
                    group by 事件编号,流程名称
                    ) T
                    where 事件编号 = a.事件编号
                    for xml path('')) 承办人信息
                    from 
                    (
	                    (
                    select 事件编号, 流程名称,
	                    (select 承办人 + ' ' from 
		                    (select t2.事件编号,t3.流程名称, t3.承办人 from 
			                    工单流程状态表 t2
			                    join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号
                                where t2.是否结束 != 1) baseTable
	                     where 	baseTable1.事件编号 = baseTable.事件编号 and baseTable1.流程名称 = baseTable.流程名称
	                     for xml path('')) 承办人
                    from
                    (select t2.事件编号,t3.流程名称, t3.承办人 from 
			                    工单流程状态表 t2
			                    join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号
                                where t2.是否结束 != 1) baseTable1
                    where 事件编号 != '' and 流程名称 != ''
                    group by 事件编号,流程名称
                    )
                    ) a
                    group by 事件编号
                ) tableNew on T.事件编号 = tableNew.事件编号
                where 1=1 and '{2}' like '%'+T.处理站点+'%'", sJoinSQL, strSql, EscapeLiteral(sUserStation));

            // Filters after the wrapping go into the outer WHERE and use the T alias, so they
            // apply to all branches together.
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                string[] arr = eventState.Split(',');
                string strWhere = "";
                foreach (var s in arr)
                    strWhere += string.Format("'{0}',", EscapeLiteral(s));
                strSql += string.Format(" and T.事件状态 in ({0})", strWhere.TrimEnd(','));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // Each {0} in the template receives the same escaped search text, with one extra
                // LIKE per summary column up to colCount. Percent and underscore characters in
                // eventInfo still act as LIKE wildcards here.
                string tmp = @" and (tableNew.承办人信息 like '%{0}%' or T.事件编号 like '%{0}%' or T.上报人名称 = '{0}' or T.上报人部门 = '{0}'";
                for (int i = 0; i < colCount; i++)
                    tmp += " or 摘要" + i + " like '%{0}%'";
                tmp += ")";
                strSql += string.Format(tmp, EscapeLiteral(eventInfo));
            }
            if (!string.IsNullOrEmpty(eventName))
                strSql += string.Format(" and T.事件名称 in ({0}) ", string.Join(",", eventName.Split(',').Select(a => string.Format("'{0}'", EscapeLiteral(a)))));
            if (!string.IsNullOrEmpty(reportDepart))
                strSql += string.Format(" and T.上报人部门 = '{0}'", EscapeLiteral(reportDepart));
            if (!string.IsNullOrEmpty(reporter))
                strSql += string.Format(" and T.上报人名称 = '{0}'", EscapeLiteral(reporter));
            if (!string.IsNullOrWhiteSpace(excludeStates))
            {
                // RemoveEmptyEntries plus the whitespace check skip blank entries, so "A,,B" and
                // "A, ,B" both add exactly two <> conditions.
                string[] arrStateExcluded = excludeStates.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var strSt in arrStateExcluded)
                {
                    if (!string.IsNullOrWhiteSpace(strSt))
                        strSql += string.Format(" and T.事件状态 <> '{0}'", EscapeLiteral(strSt));
                }
            }
            // The date range applies only when both ends are given. A text that fails TryParse
            // leaves DateTime.MinValue. Adding one day and comparing with strict < includes the
            // whole dateTo day, so "2020-1-5" keeps times up to just before midnight after the
            // 5th.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime from, to;
                DateTime.TryParse(dateFrom, out from);
                DateTime.TryParse(dateTo, out to);
                to = to.AddDays(1);
                strSql += string.Format(" and T.更新时间 > '{0}' and T.更新时间 < '{1}'", from.ToString(), to.ToString());
            }
            dt = db.ExecuteDataTable(strSql);
            return dt;
        }

        /// <summary>
        /// Doubling single quotes keeps a value inside its quoted SQL literal, for example it's
        /// becomes it''s. A null passes through unchanged, and string.Format then writes it as
        /// empty text.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        ///下面是参数方式拼接，减少SQL-注入
        /// </summary>
        public DataTable GetEventBoxSqlCmd(int userID, out string strSql, string businessType = "",
        string eventState = "",
        string eventName = "",
        string eventInfo = "",
        string reportDepart = "",
        string reporter = "",
        string dateFrom = "",
        string dateTo = "",
        string excludeStates = "", string area = "")
        {
            // Collects every parameter for both queries and only grows. The final query receives
            // the whole list, including the 用户ID and business type entries from the first query.
            List<DbPara> lDbPara = new List<DbPara>();
            ////1、查列表
            strSql = @"select distinct t3.* 
                            from FLOWNODE flowNode 
                            join FLOWCTRLTBL flowCtrl on flowNode.流程ID =  flowCtrl.流程ID and flowCtrl.流程状态 = 1
                            join FLOW_ROLE_PURVIEW purview on flowNode.节点类型 = 1 and flowNode.活动ID = purview.活动ID
                            join 工单流程配置表 t1 on t1.流程名称 = flowCtrl.流程名称 
                            join 工单事件流程配置表 t2 on t1.流程名称 = t2.流程名称 
                            join 工单事件配置表 t3 on t2.事件名称 = t3.事件名称 and (t3.是否发起 = 0 or t3.是否发起 = 2) and t3.是否上报 = 1 
                            join FLOW_USER_ROLE userRole on purview.机构ID = userRole.机构ID and userRole.用户ID=@用户ID";
            lDbPara.Add(DbPara.New("用户ID", userID));
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                string[] arr = businessType.Split(',');
                // BuildWhereInSQL receives the values, the shared list and a name prefix, and the
                // text it returns goes inside IN (...).
                string strWhere = DatabaseHelper.BuildWhereInSQL(arr, lDbPara, "业务类型");
                strSql += string.Format(" and (t3.业务类型 in ({0}))", strWhere);
            }
            DataTable dt = db.ExecuteDataTable(strSql, lDbPara.ToArray());
            if (dt.Rows.Count < 1)
                return null;
            //2、查列表中具体事件
            //2.1、 获取需要查询的字段
            int colCount = 0;
            //2.2、 拼接动态查询语句
            //摘要提取
            foreach (DataRow row in dt.Rows)
            {
                // Same summary width calculation as in GetEventBoxSql; colCount also sets how many
                // summary columns the eventInfo search covers later.
                int cCount = (row["摘要字段"].ToString()).Split(',').Length;
                colCount = Math.Max(cCount, colCount);
            }
            strSql = @"select ID,事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否置顶";
            List<string> arrTables = new List<string>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                string[] arrCol = (row["摘要字段"].ToString()).Split(',');
                for (int j = 0; j < colCount; j++)
                {
                    if (arrCol.Length <= j || arrCol[j] == "")
                    {
                        strSql += ",'' as 摘要" + j;
                    }
                    else
                    {
                        strSql += ", cast(" + arrCol[j] + " as varchar(500)) as 摘要" + j;
                    }
                }
                //检查是否存在路径位置字段和区域位置字段
                string colName = "";
                foreach (string sCol in new string[] { "路径位置", "区域位置" })
                {
                    if (db.ExistColumn(Convert.ToString(row["事件主表"]), sCol, out colName))
                    {
                        strSql += "," + sCol;
                    }
                    else
                    {
                        strSql += ",'' as " + sCol;
                    }
                }
                // Adding the row index i gives each branch its own parameter name, such as @事件名称0
                // and @事件名称1, so the names do not collide in the shared list.
                strSql += " from " + row["事件主表"].ToString() + " where 事件名称 = @事件名称" + i;
                lDbPara.Add(DbPara.New("事件名称" + i, Convert.ToString(row["事件名称"])));
                if (!string.IsNullOrEmpty(area))
                {
                    if (arrCol.Contains("所属区域"))
                    {
                        if (area == "空")
                            strSql += " AND (所属区域 IS NULL OR LEN(所属区域)=0)";
                        else
                        {
                            // Each branch gets its own area parameter, named with index i, all
                            // holding the same area value; the value 空 still becomes the
                            // NULL-or-empty test with no parameter.
                            strSql += " AND 所属区域=@所属区域" + i;
                            lDbPara.Add(DbPara.New("所属区域" + i, area));
                        }
                    }
                }
                if (i + 1 >= dt.Rows.Count)
                    break;
                else
                    strSql += " union all select ID,事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否置顶";
            }
            // userID is already an int here, so no text conversion is needed before the station
            // lookup.
            string sUserStation = GetUserStationByUserID(userID);
            string sJoinSQL = "'' as 关联事件,'' as 关联字段集";
            if (dt.Columns.Contains("关联事件"))
            {
                sJoinSQL = "工单事件配置表.关联事件,工单事件配置表.关联字段集";
            }
            strSql = string.Format(@"select T.*
                ,tableNew.承办人信息
                ,工单事件配置表.业务编码 
                ,工单事件配置表.业务类型 
                ,工单事件配置表.事件主表 
                ,工单事件配置表.字段集 
                ,工单事件配置表.摘要字段 
                ,工单事件配置表.是否发起 
                ,工单事件配置表.是否上报,{0} 
                from ({1}) T 
                join 工单事件配置表 on T.事件名称=工单事件配置表.事件名称
                left join 
                (
                    select 事件编号,(select 流程名称 + '： ' + rtrim(承办人) + '； '
                           from 
                    (
                    select 事件编号, 流程名称,
	                    (select 承办人 + ' ' from 
		                    (select t2.事件编号,t3.流程名称, t3.承办人 from 
			                    工单流程状态表 t2
			                    join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号
                                where t2.是否结束 != 1) baseTable
	                     where 	baseTable1.事件编号 = baseTable.事件编号 and baseTable1.流程名称 = baseTable.流程名称
	                     for xml path('')) 承办人
                    from
                    (select t2.事件编号,t3.流程名称, t3.承办人 from 
			                    工单流程状态表 t2
			                    join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号
                                where t2.是否结束 != 1) baseTable1
                    where 事件编号 != '' and 流程名称 != ''
                    group by 事件编号,流程名称
                    ) T
                    where 事件编号 = a.事件编号
                    for xml path('')) 承办人信息
                    from 
                    (
	                    (
                    select 事件编号, 流程名称,
	                    (select 承办人 + ' ' from 
		                    (select t2.事件编号,t3.流程名称, t3.承办人 from 
			                    工单流程状态表 t2
			                    join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号
                                where t2.是否结束 != 1) baseTable
	                     where 	baseTable1.事件编号 = baseTable.事件编号 and baseTable1.流程名称 = baseTable.流程名称
	                     for xml path('')) 承办人
                    from
                    (select t2.事件编号,t3.流程名称, t3.承办人 from 
			                    工单流程状态表 t2
			                    join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号
                                where t2.是否结束 != 1) baseTable1
                    where 事件编号 != '' and 流程名称 != ''
                    group by 事件编号,流程名称
                    )
                    ) a
                    group by 事件编号
                ) tableNew on T.事件编号 = tableNew.事件编号
                where 1=1 and @处理站点 like '%'+T.处理站点+'%'", sJoinSQL, strSql);
            // The station string is bound as @处理站点 instead of a quoted literal, but the LIKE test
            // is the same one the spliced version uses.
            lDbPara.Add(DbPara.New("处理站点", sUserStation));

            if (!string.IsNullOrWhiteSpace(eventState))
            {
                string[] arr = eventState.Split(',');
                string strWhere = DatabaseHelper.BuildWhereInSQL(arr, lDbPara, "事件状态");
                strSql += string.Format(" and T.事件状态 in ({0})", strWhere);
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // The LIKE comparisons use @模糊搜索 and the equality comparisons use @精确搜索, and both
                // are added once no matter how many summary columns reference them.
                strSql += " and (tableNew.承办人信息 like @模糊搜索 or T.事件编号 like @模糊搜索 or T.上报人名称 = @精确搜索 or T.上报人部门 = @精确搜索";
                for (int i = 0; i < colCount; i++)
                    strSql += " or 摘要" + i + " like @模糊搜索";
                strSql += ")";
                // The % wrapping is done on the value, so "abc" binds as "%abc%" for the LIKE
                // tests while @精确搜索 keeps "abc" as it is.
                lDbPara.Add(DbPara.New("模糊搜索", "%" + eventInfo + "%"));
                lDbPara.Add(DbPara.New("精确搜索", eventInfo));
            }
            if (!string.IsNullOrEmpty(eventName))
            {
                var arr = eventName.Split(',');
                var s = DatabaseHelper.BuildWhereInSQL(arr, lDbPara, "事件名称");
                strSql += string.Format(" and T.事件名称 in ({0}) ", s);
            }
            if (!string.IsNullOrEmpty(reportDepart))
            {
                strSql += " and T.上报人部门 = @上报人部门";
                lDbPara.Add(DbPara.New("上报人部门", reportDepart));
            }
            if (!string.IsNullOrEmpty(reporter))
            {
                strSql += " and T.上报人名称 = @上报人名称";
                lDbPara.Add(DbPara.New("上报人名称", reporter));
            }
            if (!string.IsNullOrWhiteSpace(excludeStates))
            {
                string[] arrStateExcluded = excludeStates.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                // index counts only the entries that are kept, so names stay consecutive (@事件状态0,
                // @事件状态1) even when blank entries are skipped.
                int index = 0;
                foreach (var strSt in arrStateExcluded)
                {
                    if (!string.IsNullOrWhiteSpace(strSt))
                    {
                        strSql += " and T.事件状态 <> @事件状态" + index;
                        lDbPara.Add(DbPara.New("事件状态" + index, strSt));
                        index++;
                    }
                }
            }
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime from, to;
                DateTime.TryParse(dateFrom, out from);
                DateTime.TryParse(dateTo, out to);
                // The bounds are bound as DateTime values, so no date text is built; the extra day
                // again makes dateTo inclusive.
                to = to.AddDays(1);
                strSql += " and T.更新时间 > @更新时间起始 and T.更新时间 < @更新时间截止";
                lDbPara.Add(DbPara.New("更新时间起始", from));
                lDbPara.Add(DbPara.New("更新时间截止", to));
            }
            dt = db.ExecuteDataTable(strSql, lDbPara.ToArray());
            return dt;
        }

        //根据用户ID获取所属部门"站点"角色名称,返回以“,”隔开的字符串
        public string GetUserStationByUserID(int userID)
        {
            string strStation = "";
            // In T-SQL LIKE, [_] matches a literal underscore, so only group names starting with
            // 站点_ qualify, and only groups of type 2 linked to the user.
            string strSQL = @"select FLOW_GROUPS.名称 from 
                                                FLOW_USERS,FLOW_USER_ROLE,FLOW_GROUPS
                                                where FLOW_USERS.用户ID = FLOW_USER_ROLE.用户ID
                                                and FLOW_GROUPS.机构ID = FLOW_USER_ROLE.机构ID
                                                and FLOW_GROUPS.类型 = 2
                                                and FLOW_USERS.用户ID = @用户ID
                                                and FLOW_GROUPS.名称 like '站点[_]%'";
            DataTable dt = db.ExecuteDataTable(strSQL, DbPara.New("用户ID", userID));
            // With no matching groups the result is an empty string, and in that case the inbox
            // LIKE test only keeps rows whose 处理站点 is empty.
            if (dt == null || dt.Rows.Count < 1)
                return "";
            foreach (DataRow dr in dt.Rows)
            {
                string strGroupName = dr["名称"].ToString();
                // Each kept name is followed by a comma, so two groups 站点_A and 站点_B build
                // "站点_A,站点_B,".
                if (strGroupName.IndexOf("站点_") > -1)
                {
                    strStation += strGroupName + ",";
                }
            }
            // The leading comma gives ",站点_A,站点_B,", so each name sits between commas in the
            // returned text.
            return "," + strStation;
        }

        /// <summary>
        /// Has no [Test] attribute, so NUnit does not pick it up. It runs the spliced builder and
        /// then the parameter builder with the same user and search text, and prints each elapsed
        /// time in milliseconds and each row count.
        /// </summary>
        public void TestGetEventBox()
        {
            Console.WriteLine(DateTime.Now);
            int userID = 1;
            string eventInfo = "示例市示例区示例街道";
            DateTime dt1 = DateTime.Now;
            string strsql = "";
            // The null filters are skipped, because every filter check uses IsNullOrEmpty or
            // IsNullOrWhiteSpace; only eventInfo narrows the result.
            DataTable dtb1 = GetEventBoxSql(userID.ToString(), out strsql, null, null, null, eventInfo);
            DateTime dt2 = DateTime.Now;
            Console.WriteLine("拼接方式：" + (int)((dt2 - dt1).TotalMilliseconds) + "毫秒；行数：" + dtb1.Rows.Count);
            strsql = "";
            // dt2 serves as the start time for this call as well, so each printed figure covers
            // exactly one builder run.
            DataTable dtb2 = GetEventBoxSqlCmd(userID, out strsql, null, null, null, eventInfo);
            DateTime dt3 = DateTime.Now;
            Console.WriteLine("参数方式：" + (int)((dt3 - dt2).TotalMilliseconds) + "毫秒；行数：" + dtb2.Rows.Count);
            Console.WriteLine(DateTime.Now);
        }

    }
}
