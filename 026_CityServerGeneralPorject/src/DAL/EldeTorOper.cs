/*
 * Creates organisation groups and users in the flow tables and allocates their numeric IDs.
 * GetMaxPlusOne picks each new ID as one more than the larger of the table's current maximum and
 * the value recorded in the sequence table. After each insert, CompatibleSYSSEQUENCETBL writes the
 * new ID back to that sequence table, so the two sources keep pace. AddOU reuses a type 1 group
 * that already has the requested name. AddUser inserts the user and then links it to at most one
 * group.
 */
using System;
using System.Linq;
using System.Web;
using System.Data.SqlClient;
using CityServer.Lawer;

namespace CityServer.GeneralPorject.DAL
{
    public class EldeTorOper
    {
        public int AddOU(string pid, string OUName, string description, string comment)
        {
            // Any positive ID found for a type 1 group with this name ends the call, so that group
            // is reused and no second one is inserted.
            string sql = "select [机构ID] from [FLOW_GROUPS] where [名称]=@OUName and [类型]=1";
            int id = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql, new[] { new SqlParameter("@OUName", (object)OUName ?? DBNull.Value) }));
            if(id>0)
            {
                return id;
            }

            int oriID = GetMaxPlusOne("flow_groups", "机构ID");
            int pOUid = oriID;
            string pOUbianma = "";
            string grade = "";
            // A parent ID of "-1" is treated as parent 1.
            if (pid == "-1")
                pid = "1";    //增加时默认的值。
            var para = new[] 
            {
                new SqlParameter("@pid",pid),
                new SqlParameter("@OUName",OUName),
                new SqlParameter("@description",description),
                new SqlParameter("@comment",comment)
            };
            pOUbianma = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 编码 from flow_groups where 机构ID = @pid", para));
            // The level is the number of dashes in the parent's code. For example, parent code
            // "1-5-12" has 2 dashes, so grade is "2".
            grade = (pOUbianma.Length - pOUbianma.Replace("-", "").Length).ToString();
            // The new code extends the parent's code and the level is one deeper. For example,
            // with parent "1-5-12" and oriID 40, the code becomes "1-5-12-40" and the level
            // becomes 3.
            sql = string.Format("insert into flow_groups(机构ID,名称,类型,编码,描述,级别,备注,indexorder,visible) values({0},@OUName,'1','{1}',@description,'{2}',@comment,'9999','all')", oriID, pOUbianma + "-" + oriID, Convert.ToInt32(grade) + 1);
            DataBaseHelper.ExecuteNonQuery(sql, para);
            // Records the new ID so that the next GetMaxPlusOne on this table starts above it.
            CompatibleSYSSEQUENCETBL("FLOW_GROUPS", "机构ID", pOUid);
            return pOUid;
        }

        public int AddUser(string OUID, string loginName, string password, string userName,
            string phone, string email, string coordinate = "", string ddid = "",string wxid = "",string mark="",string userImage="")
        {
            int userid = GetMaxPlusOne("flow_users", "用户ID");
            string strsql = $@"insert into flow_users(用户ID,名称,工号,password,indexorder,userimge,coordinate,phone,email,ddid,wxid,mark,状态)
                     values({userid}, @userName, @loginName, @password, 0, @userImage, @coordinate, @phone, @email, @ddid, @wxid, @mark,'正常')";

            var parames = new[]
            {
                new SqlParameter("@OUID",OUID),
                new SqlParameter("@userName",userName),
                new SqlParameter("@loginName",loginName),
                new SqlParameter("@password",password),
                new SqlParameter("@userImage",userImage),
                new SqlParameter("@coordinate",coordinate),
                new SqlParameter("@phone",phone),
                new SqlParameter("@email",email),
                new SqlParameter("@ddid",ddid),
                new SqlParameter("@wxid",wxid),
                new SqlParameter("@mark",mark)
            };
            DataBaseHelper.ExecuteNonQuery(strsql, parames);

            // Removes any role rows already held under the new ID before linking, so the user ends
            // with at most one group row.
            strsql = string.Format("delete flow_user_role where 用户ID = {0}", userid);
            DataBaseHelper.ExecuteNonQuery(strsql);
            // A blank or whitespace OUID leaves the user with no group link.
            if (!string.IsNullOrWhiteSpace(OUID))
            {
                strsql = string.Format("insert into flow_user_role(用户ID,机构ID) values({0}, @OUID)", userid);
                DataBaseHelper.ExecuteNonQuery(strsql, new[] { new SqlParameter("@OUID", OUID) });
            }
            CompatibleSYSSEQUENCETBL("FLOW_USERS","用户ID",userid);
            return userid;
        }

        /// <summary>
        /// Yields 0 when the query returns null, as it does when the table has no sequence row.
        /// </summary>
        private int MaxValueInSYSSEQUENCETBL(string tblname, string fieldname)
        {
            string sql = string.Format("select currentvalue from syssequencetbl where tblname = '{0}' and fieldname = '{1}'", tblname, fieldname);
            object o = DataBaseHelper.ExecuteScalar(sql);
            if (o != null)
                return Convert.ToInt32(o.ToString());
            else
                return 0;
        }
        /// <summary>
        /// MAX over an empty table returns DBNull, which is mapped to 0.
        /// </summary>
        private int MaxValueInTBL(string tblname, string fieldname)
        {
            string sql = string.Format("select max({0}) from {1}", fieldname, tblname);
            object o = DataBaseHelper.ExecuteScalar(sql);
            if (o != null && o != DBNull.Value)
                return Convert.ToInt32(o.ToString());
            else
                return 0;
        }
        /// <summary>
        /// For example, a table maximum of 40 and a sequence value of 42 give 43. If both are
        /// empty, the result is 1.
        /// </summary>
        private int GetMaxPlusOne(string tblname, string fieldname)
        {
            return Math.Max(MaxValueInTBL(tblname, fieldname), MaxValueInSYSSEQUENCETBL(tblname, fieldname)) + 1;
        }
        /// <summary>
        /// Inserts the sequence row when it is absent and otherwise overwrites currentvalue. Any
        /// exception is caught and ignored, so the caller still returns its ID.
        /// </summary>
        public void CompatibleSYSSEQUENCETBL(string tblname, string fieldname, int currentvalue)
        {
            string sql = "";

            try
            {
                sql = string.Format("select currentvalue from SYSSEQUENCETBL where TBLNAME = '{0}' and FIELDNAME =  '{1}'", tblname, fieldname);//查找当前表是否存在于syssequence表里
                // A null result means this table and field pair has no sequence row yet.
                if (DataBaseHelper.ExecuteScalar(sql) == null)
                {
                    sql = string.Format("insert into syssequencetbl(tblname,fieldname,currentvalue) values('{0}','{1}','{2}')", tblname, fieldname, currentvalue);
                }
                else
                    sql = string.Format("update syssequencetbl set currentvalue = '{0}' where tblname = '{1}' and fieldname = '{2}'", currentvalue, tblname, fieldname);
                DataBaseHelper.ExecuteNonQuery(sql);
            }
            catch
            {
            }
        }
    }
}
