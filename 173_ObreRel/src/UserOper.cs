/*
 * Copies user records from 楼宇水暖井台账表 into the MA29 table of STCSWGW in two passes. The first pass
 * inserts rows for user numbers that are not yet in MA29, one at a time. The second pass refreshes
 * name, phone and state on every MA29 row whose number matches a non-deleted ledger entry. SqlText
 * escapes the text that goes into the insert statements.
 */
using Robot;
using CityServer.Lawer;
using System;
using System.Data;

namespace ObreRel
{
    public class UserOper
    {
        static internal string User2GisMA29()
        {
            string sqlStr;
            DataTable dt;


            // Source rows are non-deleted ledger entries with a non-empty 用户编号 that is absent from
            // MA29. 编码 is the first four characters of the number; for example, "1203001" yields
            // "1203".
            sqlStr = " select 用户编号,用户姓名 用户名称\r\n                           ,用户电话 联系人电话,开通水状态 使用状态\r\n                           , substring(用户编号,1,4) as 编码 from 楼宇水暖井台账表 A\r\n\r\n                            where (A.用户编号 is not null and A.用户编号<>'')\r\n\r\n                            and 用户编号 not in (select 用户编号 from [STCSWGW].[dbo].[MA29])\r\n\r\n                            and (A.是否删除=0 or A.是否删除 is null)";

            dt = DatabaseHelper.Instance.ExecuteDataTable(sqlStr);
            
            if (dt != null)
            {
                foreach (DataRow item in dt.Rows)
                {
                    string 用户编号 = DBTool.ToString(item["用户编号"]);
                    string 用户名称 = DBTool.ToString(item["用户名称"]);
                    string 联系人电话 = DBTool.ToString(item["联系人电话"]);
                    string 使用状态 = DBTool.ToString(item["使用状态"]);
                    string 编码 = DBTool.ToString(item["编码"]);

                    // MAX(oid)+1 is read again before each insert, so each new row takes the
                    // number after the one just written.
                    string maxOidSql = "select MAX(oid) from [STCSWGW].[dbo].[MA29]";
                    int maxOid = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(maxOidSql)) + 1;


                    string insertSql = string.Format(@"insert into [STCSWGW].[dbo].[MA29]
                                         (oid,用户编号,用户名称,联系人电话,使用状态,编码)
                                         values({0}
                                           ,'{1}'
                                           ,'{2}'
                                           ,'{3}'
                                           ,'{4}'
                                           ,'{5}')",
                                           maxOid,
                                           SqlText(用户编号),
                                           SqlText(用户名称),
                                           SqlText(联系人电话),
                                           SqlText(使用状态),
                                           SqlText(编码)


                                       );

                    DatabaseHelper.Instance.ExecuteNonQuery(insertSql);

           
                }
            }



            // This update covers existing rows and the rows just inserted, joining on 用户编号 and
            // copying 开通水状态, 用户电话 and 用户姓名.
            sqlStr = @"update B
                                set 使用状态=A.开通水状态 ,联系人电话=A.用户电话,用户名称=A.用户姓名
                                from 楼宇水暖井台账表 A, [STCSWGW].[dbo].[MA29] B
                                where (A.用户编号 is not null and A.用户编号<>'')
                                and (A.是否删除=0 or A.是否删除 is null)
                                and B.用户编号=A.用户编号";

            DatabaseHelper.Instance.ExecuteNonQuery(sqlStr);


            // The return value is always an empty string.
            return "";
        }

        /// <summary>
        /// Doubles each single quote so the value fits inside a quoted SQL literal; for example,
        /// a'b becomes a''b. Null becomes "".
        /// </summary>
        static private string SqlText(string value)
        {
            if (value == null)
            {
                return "";
            }

            return value.Replace("'", "''");
        }

    }


}
