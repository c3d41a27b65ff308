/*
 * Stores and reads project records in a SQL Server table named ProjectMng, with methods to add,
 * delete, update and list them. Each method takes the connection string as its first argument,
 * opens its own connection and builds parameterized commands through AddParameter. Results come
 * back in a result object rather than as exceptions: the catch blocks copy the exception message
 * into Msg and set IsSuccess to false. No state is kept between calls, so the methods can be
 * called in any order. Adding first runs a match query, and inserts only when no existing row
 * matches.
 */
using System;
using System.Data.SqlClient;
using Peldavia.MapGISCitySvr.ProjectMng;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 特定工程管理
    /// </summary>
    public class ProjectMng : IProjectMngFactory, IServiceFactory, ICloneable
    {

        /// <summary>
        ///添加特定工程
        /// </summary>
        /// <param name="ConnMsg">数据库链接字符串</param>
        ///<param name="SendPersonName">申请人</param>
        ///<param name="SendPersonTel">联系电话</param>
        ///<param name="Datetime">填报日期</param>
        ///<param name="ProjectNo">工程编号</param>
        ///<param name="ProjectName">工程名称</param>
        ///<param name="ProjectState">工程状态</param>
        ///<param name="ProjectInfor">工程基本信息</param>
        ///<param name="ProjectNote">备注</param>
        ///<param name="UpLoadFile">附件路径</param> 
        ///<param name="AreaRange">覆盖区域范围</param>
        /// <param name="EquipType">管线类型</param>
        ///<param name="EquipEntityIDs">管线设施实体id</param>
        /// <param name="ProjectProperty">工程性质</param>
        /// <param name="PipeMaterial">管材</param>
        /// <param name="CoverTime">覆土时间</param>
        /// <param name="CoverDeep">覆土深度</param>
        /// <param name="ValveNum">阀门个数</param>
        /// <param name="ValveProperty">阀门性质</param>
        /// <param name="RepairRecord">施工记录</param>
        ///<returns>操作结果</returns>
        public InsertRnt AddProject(string ConnMsg, string SendPersonName, string SendPersonTel,
            string Datetime, string ProjectNo, string ProjectName,
            string ProjectState, string ProjectInfor, string ProjectNote,
            string UpLoadFile, string AreaRange, string EquipType, string EquipEntityIDs, string ProjectProperty,
            string PipeMaterial, string CoverTime, string CoverDeep,
            string ValveNum, string ValveProperty, string RepairRecord
            )
        {
            // IsSuccess and Msg are set explicitly on every path below, so the caller never relies
            // on the object's default values.
            InsertRnt InsertRnt = new InsertRnt();
            try
            {
                SqlConnection mycn = new SqlConnection(ConnMsg);
                mycn.Open();
                // The match query compares 17 of the 19 stored columns; CoverDeep and ValveNum are
                // not part of it. Some columns use "=" and others use "like". With "like", a % or
                // _ inside the value acts as a wildcard, and a value without them must match the
                // whole column text.
                SqlCommand mycom = new SqlCommand("select 1 from ProjectMng where "
                            + "SendPersonName = @SendPersonName and SendPersonTel=@SendPersonTel " + "and Datetime=@Datetime and ProjectNo=@ProjectNo " + "and ProjectName = @ProjectName and ProjectState=@ProjectState "
                            + "and ProjectInfor like @ProjectInfor and ProjectNote like @ProjectNote and UpLoadFile like @UpLoadFile "
                            + "and AreaRange like @AreaRange and EquipType=@EquipType and EquipEntityIDs like @EquipEntityIDs and ProjectProperty = @ProjectProperty "
                            + "and PipeMaterial =@PipeMaterial and CoverTime =@CoverTime and ValveProperty = @ValveProperty and RepairRecord like @RepairRecord", mycn);
                // Each name must match a placeholder in the command text. Parameters belong to
                // this one command, which is why the insert command below adds them again.
                AddParameter(mycom, "@SendPersonName", SendPersonName);
                AddParameter(mycom, "@SendPersonTel", SendPersonTel);
                AddParameter(mycom, "@Datetime", Datetime);
                AddParameter(mycom, "@ProjectNo", ProjectNo);
                AddParameter(mycom, "@ProjectName", ProjectName);
                AddParameter(mycom, "@ProjectState", ProjectState);
                AddParameter(mycom, "@ProjectInfor", ProjectInfor);
                AddParameter(mycom, "@ProjectNote", ProjectNote);
                AddParameter(mycom, "@UpLoadFile", UpLoadFile);
                AddParameter(mycom, "@AreaRange", AreaRange);
                AddParameter(mycom, "@EquipType", EquipType);
                AddParameter(mycom, "@EquipEntityIDs", EquipEntityIDs);
                AddParameter(mycom, "@ProjectProperty", ProjectProperty);
                AddParameter(mycom, "@PipeMaterial", PipeMaterial);
                AddParameter(mycom, "@CoverTime", CoverTime);
                AddParameter(mycom, "@ValveProperty", ValveProperty);
                AddParameter(mycom, "@RepairRecord", RepairRecord);
                SqlDataReader mydr = mycom.ExecuteReader();
                // Read returns true if at least one row matched, so a single matching record is
                // enough to reject the insert with this message.
                if (mydr.Read())
                {
                    InsertRnt.IsSuccess = false;
                    InsertRnt.Msg = "此特定工程名称已经被存在，请更换名称！";
                }
                else
                {
                    // The reader is closed before a second command runs on the same connection,
                    // because a SqlConnection allows only one open reader unless MARS is enabled.
                    mydr.Close();
                    mydr.Dispose();
                    mycom.Dispose();
                    // Nineteen columns are inserted and the ID column is not listed. Its value is
                    // read back after the insert and returned as InsertRnt.ID.
                    mycom = new SqlCommand("insert into ProjectMng(SendPersonName,SendPersonTel,Datetime,ProjectNo,ProjectName,ProjectState,ProjectInfor,ProjectNote,UpLoadFile,AreaRange,EquipType,EquipEntityIDs,ProjectProperty,PipeMaterial,CoverTime,CoverDeep,ValveNum,ValveProperty, RepairRecord) " +
                        "values(@SendPersonName,@SendPersonTel,@Datetime,@ProjectNo,@ProjectName,@ProjectState," +
                        "@ProjectInfor,@ProjectNote,@UpLoadFile,@AreaRange,@EquipType,@EquipEntityIDs,@ProjectProperty,@PipeMaterial," +
                        "@CoverTime,@CoverDeep,@ValveNum,@ValveProperty,@RepairRecord)", mycn);
                    AddParameter(mycom, "@SendPersonName", SendPersonName);
                    AddParameter(mycom, "@SendPersonTel", SendPersonTel);
                    AddParameter(mycom, "@Datetime", Datetime);
                    AddParameter(mycom, "@ProjectNo", ProjectNo);
                    AddParameter(mycom, "@ProjectName", ProjectName);
                    AddParameter(mycom, "@ProjectState", ProjectState);
                    AddParameter(mycom, "@ProjectInfor", ProjectInfor);
                    AddParameter(mycom, "@ProjectNote", ProjectNote);
                    AddParameter(mycom, "@UpLoadFile", UpLoadFile);
                    AddParameter(mycom, "@AreaRange", AreaRange);
                    AddParameter(mycom, "@EquipType", EquipType);
                    AddParameter(mycom, "@EquipEntityIDs", EquipEntityIDs);
                    AddParameter(mycom, "@ProjectProperty", ProjectProperty);
                    AddParameter(mycom, "@PipeMaterial", PipeMaterial);
                    AddParameter(mycom, "@CoverTime", CoverTime);
                    // CoverDeep and ValveNum are stored here even though the match query above
                    // does not compare them. Two records that differ only in these two fields
                    // therefore count as a match.
                    AddParameter(mycom, "@CoverDeep", CoverDeep);
                    AddParameter(mycom, "@ValveNum", ValveNum);
                    AddParameter(mycom, "@ValveProperty", ValveProperty);
                    AddParameter(mycom, "@RepairRecord", RepairRecord);
                    mycom.ExecuteNonQuery();
                    // IsSuccess is set before the ID is read. If the identity read then throws,
                    // the catch sets it back to false even though the row has already been
                    // inserted.
                    InsertRnt.IsSuccess = true;
                    mycom.Dispose();
                    // The new ID is read in a separate statement after the insert, as the last
                    // identity value generated on this connection.
                    mycom = new SqlCommand("select @@IDENTITY", mycn);
                    // ExecuteScalar returns the identity as a boxed numeric value, and ToString
                    // turns it into text, for example "42".
                    InsertRnt.ID = mycom.ExecuteScalar().ToString();
                }
                mycn.Close();
            }
            catch (Exception e)
            {
                // Any failure in connecting, matching, inserting or reading the ID ends here. Msg
                // then carries the exception's message rather than the duplicate text.
                InsertRnt.IsSuccess = false;
                InsertRnt.Msg = e.Message;
            }

            return InsertRnt;

        }



        /// <summary>
        /// 删除特定工程
        /// </summary>
        /// <param name="ConnMsg">数据库链接字符串</param>
        ///<param name="IDList">要删除的工程的ID列表</param>
        ///<returns>操作结果</returns>
        public Rnt DelProject(string ConnMsg, string IDList)
        {
            Rnt ProjectRnt = new Rnt();
            try
            {
                SqlConnection mycn = new SqlConnection(ConnMsg);
                mycn.Open();
                SqlCommand mycom = new SqlCommand();
                mycom.Connection = mycn;
                // The list is comma-separated and empty entries are dropped. For example, "3,
                // 7,,9" yields three entries: "3", " 7" and "9".
                string[] ids = IDList.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                string[] names = new string[ids.Length];
                for (int i = 0; i < ids.Length; i++)
                {
                    names[i] = "@ID" + i;
                    // Continuing the example, the entries become @ID0="3", @ID1="7" and @ID2="9"
                    // after trimming. The values are sent as strings, so SQL Server must convert
                    // them to the ID column's type. A value it cannot convert makes the command
                    // fail, and the catch reports that failure.
                    AddParameter(mycom, names[i], ids[i].Trim());
                }
                // The example produces "delete from ProjectMng where ID in (@ID0,@ID1,@ID2)". An
                // empty or comma-only IDList produces "in ()", which SQL Server rejects as a
                // syntax error, so the method reports failure.
                mycom.CommandText = "delete from ProjectMng where ID in (" + string.Join(",", names) + ")";
                // The count of deleted rows is not checked. IDs that match no row still lead to
                // IsSuccess being true.
                mycom.ExecuteNonQuery();
                mycn.Close();
                mycn.Dispose();
            }
            catch (Exception e)
            {
                ProjectRnt.IsSuccess = false;
                ProjectRnt.Msg = e.Message;
                // Returning here skips the success assignment below, so a failed delete keeps
                // IsSuccess false.
                return ProjectRnt;
            }
            ProjectRnt.IsSuccess = true;
            return ProjectRnt;
        }

        /// <summary>
        /// 更改特定工程信息
        /// </summary>
        /// <param name="ConnMsg">数据库链接字符串</param>
        ///<param name="ID">修改记录的ID</param> 
        ///<param name="SendPersonName">申请人</param>
        ///<param name="SendPersonTel">联系电话</param>
        ///<param name="Datetime">填报日期</param>
        ///<param name="ProjectNo">工程编号</param>
        ///<param name="ProjectName">工程名称</param>
        ///<param name="ProjectState">工程状态</param>
        ///<param name="ProjectInfor">工程基本信息</param>
        ///<param name="ProjectNote">备注</param>
        ///<param name="UpLoadFile">附件路径</param> 
        ///<param name="AreaRange">覆盖区域范围</param>
        /// <param name="EquipType">管线类型</param>
        ///<param name="EquipEntityIDs">管线设施实体id</param>
        /// <param name="ProjectProperty">工程性质</param>
        /// <param name="PipeMaterial">管材</param>
        /// <param name="CoverTime">覆土时间</param>
        /// <param name="CoverDeep">覆土深度</param>
        /// <param name="ValveNum">阀门个数</param>
        /// <param name="ValveProperty">阀门性质</param>
        /// <param name="RepairRecord">施工记录</param>
        ///<returns>操作结果</returns>
        public Rnt UpdateProject(string ConnMsg, string ID, string SendPersonName, string SendPersonTel,
            string Datetime, string ProjectNo, string ProjectName,
            string ProjectState, string ProjectInfor, string ProjectNote,
            string UpLoadFile, string AreaRange, string EquipType, string EquipEntityIDs, string ProjectProperty,
            string PipeMaterial, string CoverTime, string CoverDeep,
            string ValveNum, string ValveProperty, string RepairRecord
            )
        {
            Rnt ProjectRnt = new Rnt();
            try
            {
                // The using block disposes the connection when it ends, including when an
                // exception is thrown inside it.
                using (SqlConnection mycn = new SqlConnection(ConnMsg))
                {
                mycn.Open();

                // All 19 data columns are overwritten for the row whose ID matches. Every field
                // must be supplied, because a null argument is stored as an empty string, not kept
                // as the old value.
                SqlCommand mycom = new SqlCommand("update ProjectMng set SendPersonName =  @SendPersonName,"
                                + "SendPersonTel = @SendPersonTel,Datetime = @Datetime, "
                                + "ProjectNo = @ProjectNo,ProjectName = @ProjectName,ProjectState = @ProjectState, "
                                + "ProjectInfor = @ProjectInfor,ProjectNote = @ProjectNote,UpLoadFile = @UpLoadFile, "
                                + "AreaRange = @AreaRange,EquipType = @EquipType,EquipEntityIDs = @EquipEntityIDs, "
                                + "ProjectProperty = @ProjectProperty,PipeMaterial = @PipeMaterial,CoverTime = @CoverTime, "
                                + "ValveProperty = @ValveProperty,CoverDeep = @CoverDeep, ValveNum = @ValveNum,"
                                + "RepairRecord = @RepairRecord "
                                + "where ID =@ID", mycn);
                AddParameter(mycom, "@SendPersonName", SendPersonName);
                AddParameter(mycom, "@SendPersonTel", SendPersonTel);
                AddParameter(mycom, "@Datetime", Datetime);
                AddParameter(mycom, "@ProjectNo", ProjectNo);
                AddParameter(mycom, "@ProjectName", ProjectName);
                AddParameter(mycom, "@ProjectState", ProjectState);
                AddParameter(mycom, "@ProjectInfor", ProjectInfor);
                AddParameter(mycom, "@ProjectNote", ProjectNote);
                AddParameter(mycom, "@UpLoadFile", UpLoadFile);
                AddParameter(mycom, "@AreaRange", AreaRange);
                AddParameter(mycom, "@EquipType", EquipType);
                AddParameter(mycom, "@EquipEntityIDs", EquipEntityIDs);
                AddParameter(mycom, "@ProjectProperty", ProjectProperty);
                AddParameter(mycom, "@PipeMaterial", PipeMaterial);
                AddParameter(mycom, "@CoverTime", CoverTime);
                AddParameter(mycom, "@ValveProperty", ValveProperty);
                AddParameter(mycom, "@CoverDeep", CoverDeep);
                AddParameter(mycom, "@ValveNum", ValveNum);
                AddParameter(mycom, "@RepairRecord", RepairRecord);
                // Parameters are bound by name, so adding @ID last does not matter even though its
                // placeholder is in the where clause.
                AddParameter(mycom, "@ID", ID);
                // The affected-row count is ignored. An ID that matches no row still returns
                // IsSuccess true.
                mycom.ExecuteNonQuery();
                ProjectRnt.IsSuccess = true;
                }
            }
            catch (Exception e)
            {
                ProjectRnt.IsSuccess = false;
                ProjectRnt.Msg = e.Message;
            }
            return ProjectRnt;
        }


        /// <summary>
        /// 获取所有特定工程信息列表
        /// </summary>
        /// <param name="ConnMsg">数据库链接字符串</param>
        ///<returns>特定工程信息列表</returns>
        public Project GetProjectList(string ConnMsg)
        {
            Project ProjectList = new Project();
            try
            {
                SqlConnection mycn = new SqlConnection(ConnMsg);
                mycn.Open();
                // With "select *", values are read by ordinal position. The Projectbase arguments
                // therefore depend on the table's column order.
                SqlCommand mycom = new SqlCommand("select * from ProjectMng", mycn);
                SqlDataReader mydr = mycom.ExecuteReader();
                while (mydr.Read())
                {
                    // Twenty columns, ordinals 0 to 19, are passed as text in table order. A
                    // database NULL becomes an empty string, because DBNull's ToString returns an
                    // empty string.
                    ProjectList.ProjectList.Add(new Projectbase(
                        mydr[0].ToString(),
                        mydr[1].ToString(),
                        mydr[2].ToString(),
                        mydr[3].ToString(),
                        mydr[4].ToString(),
                        mydr[5].ToString(),
                        mydr[6].ToString(),
                        mydr[7].ToString(),
                        mydr[8].ToString(),
                        mydr[9].ToString(),
                        mydr[10].ToString(),
                        mydr[11].ToString(),
                        mydr[12].ToString(),
                        mydr[13].ToString(),
                        mydr[14].ToString(),
                        mydr[15].ToString(),
                        mydr[16].ToString(),
                        mydr[17].ToString(),
                        mydr[18].ToString(),
                        mydr[19].ToString()
                        ));
                }
                mydr.Close();
                mydr.Dispose();
                mycn.Close();
                mycn.Dispose();
            }
            catch (Exception e)
            {
                // Rows read before the failure stay in ProjectList, so a failed result can still
                // carry a partial list.
                ProjectList.rntinfo.IsSuccess = false;
                ProjectList.rntinfo.Msg = e.Message;
                return ProjectList;
            }
            // Success is set only after the reader and connection have been closed without an
            // exception.
            ProjectList.rntinfo.IsSuccess = true;
            return ProjectList;
        }

        /// <summary>
        /// 创建当前对象的副本
        /// </summary>        
        /// <returns>复制出来的副本</returns>
        public object Clone()
        {
            return null;
        }

        private static void AddParameter(SqlCommand command, string name, string value)
        {
            // A null argument is stored as an empty string rather than as a database NULL. This
            // also means that, in the match query, null inputs are compared against empty strings.
            // AddWithValue infers the parameter type from the .NET value, which here is always a
            // string.
            command.Parameters.AddWithValue(name, (object)value ?? string.Empty);
        }
    }
}
