/*
 * Stores and changes project bags (PROJECTBAGBASCINFO), their tenders (PROJECTTENDERS), their
 * contracts (CONTRACTBASCINFO) and their material choices by building SQL text and sending it
 * through DatabaseHelper.BusinessDBInstance. A project's membership in a bag, tender or contract
 * is kept in two places: a row in a relation table and a flag column on projectbaseinfo (isinbag,
 * isinmark, ISINCONTRACT) set to '是' or '否'. Every create, update and delete method changes both
 * together. The update methods share one sequence: rewrite the main row, release the current
 * links, check the counts, then insert the new links, restoring the old links if a step reports a
 * bad count. List methods pass their filter query to paging for one page and to QueryCount for the
 * total, and SqlText doubles single quotes in every string value placed in the SQL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using RalveNia.DAL.DBUtility;
using System.Data;
using RalveNia.DAL.Model;
using RalveNia.DAL.IDAL;

namespace RalveNia.DAL.DatabaseDAL
{
    /// <summary>
    /// Has no fields, so no state is kept between calls; each method opens its own database calls
    /// through the shared helper, and the only cross-method order is the one each method's SQL
    /// batches follow.
    /// </summary>
    public class ProjectBagBaseInfo : IProjectBagBaseInfo
    {
        /// <summary>
        /// Returns the projects that may still be put into a bag. Each row is joined with
        /// RENRILINEARLY on PROJECTNUM, so a project with no row there is left out, and one with
        /// several rows appears once per row.
        /// </summary>
        public List<ProjectBaseInfo> GetProjectList()
        {
            // The "is null" test is needed because in SQL a NULL isinbag makes "!= '是'" unknown
            // rather than true, so projects never flagged would otherwise be dropped.
            string sql = "select * from PROJECTBASEINFO t1, RENRILINEARLY t2 where (isinbag !='是' or isinbag is null) and t1.PROJECTNUM = t2.PROJECTNUM";
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
            List<ProjectBaseInfo> pbbi = new List<ProjectBaseInfo>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Mapper.ToEnity turns each DataRow into a ProjectBaseInfo by its column names.
                ProjectBaseInfo p = (ProjectBaseInfo)Mapper.ToEnity(dt.Rows[i], typeof(ProjectBaseInfo));
                pbbi.Add(p);
            }
            return pbbi;
        }

        /// <summary>
        /// 创建工程包明细
        /// </summary>
        /// <param name="pbbi"></param>
        /// <returns></returns>
        public Rnt CreateProjectBag(Model.ProjectBagBaseInfo pbbi)
        {
            Rnt rnt = new Rnt();
            // Stays empty until the bag row's identity is read; both undo paths test it to know
            // whether there is a bag row to delete.
            string id = string.Empty;
            // SUBPROJECT is a comma list of projectbaseinfo ids. It is split before the try so
            // that the catch block can use the same list to clear the flags it set; a null
            // SUBPROJECT throws here, outside the try.
            string[] projectList = pbbi.SUBPROJECT.Split(',');
            // Any exception inside this block is caught below, so this method reports failure
            // through Rnt rather than by throwing.
            try
            {
                
                string msg = "";
                // The name must be unique among bags. When any row already has this ITEMNAME the
                // method returns failure before anything is written.
                string judgeSql = string.Format("select * from PROJECTBAGBASCINFO where ItemName = '{0}'", SqlText(pbbi.ITEMNAME));
                int count = DatabaseHelper.BusinessDBInstance.GetRecordCount(judgeSql, ref msg);
                if (count > 0)
                {
                    rnt.success = false;
                    rnt.msg = "项目名称已存在，请重新填写";
                    return rnt;
                }

                //判断项目包中是否已经存在相同的包名称

                string sql = string.Format(@"insert into PROJECTBAGBASCINFO (ITEMNAME,SUBPROJECT,APPROVALNUM,PROJECTBUDGET,ITEMTYPE) values ('{0}','{1}','{2}','{3}','{4}')  SELECT SCOPE_IDENTITY()",
                    SqlText(pbbi.ITEMNAME), SqlText(pbbi.SUBPROJECT), SqlText(pbbi.APPROVALNUM), SqlText(pbbi.PROJECTBUDGET), SqlText(pbbi.ITEMTYPE));
                // The batch ends with SELECT SCOPE_IDENTITY(), so the first cell of the returned
                // table is the new bag's id; if the row gets id 57, id becomes "57".
                DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
                
                id = dt.Rows[0][0].ToString();
                string newSql = string.Empty;
                // Empty pieces are skipped, so SUBPROJECT "12,,15," gives links for projects 12
                // and 15 only.
                foreach (string ss in projectList)
                {
                    if (!string.IsNullOrEmpty(ss))
                    {
                        // The ITEMNAME column of PROJECTRELATEBAG holds the bag id, not the bag's
                        // name; other queries here join on b.id=c.itemname and depend on this.
                        newSql += string.Format("insert into PROJECTRELATEBAG (ITEMNAME,PROJECTNUM) values('{0}','{1}')   ", id, SqlText(ss));
                        // Flags the linked project as being in a bag so GetProjectList no longer
                        // offers it.
                        newSql += string.Format(@" update projectbaseinfo set isinbag='是' where id='"+SqlText(ss)+"'  ");
                    }
                }
                // Stays 0 when SUBPROJECT has no non-empty pieces, and 0 still counts as success
                // below, so a bag with no projects is allowed.
                int intCount = 0;
                if (!string.IsNullOrEmpty(newSql))
                    intCount = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(newSql);
                // A negative count or a missing id sends the method to the else branch, which
                // removes what was written.
                if (intCount >= 0 && !string.IsNullOrEmpty(id))
                {
                    rnt.success = true;
                    rnt.msg = "工程包创建成功";
                }
                else
                {
                    if (!string.IsNullOrEmpty(id))
                    {
                        // Deletes the bag row, its PROJECTREPLYESTIMATE rows and its relation
                        // rows, then resets isinbag to '否' for each listed project.
                        string deleteSql = @" delete PROJECTBAGBASCINFO where id='" + id + @"'  delete PROJECTREPLYESTIMATE where ITEMID='" + id + @"'   delete PROJECTRELATEBAG where ITEMNAME='" + id + "'" ;
                        foreach (string ss in projectList)
                        {
                            if (!string.IsNullOrEmpty(ss))
                            {
                                deleteSql += string.Format(@"   update projectbaseinfo set isinbag='否' where id='" + SqlText(ss) + @"'   ");
                            }
                        }
                        DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(deleteSql);
                    }
                    rnt.success = false;
                    rnt.msg = "工程包创建失败";
                }
                return rnt;
            }
            catch
            {
                // If the exception came before the identity was read, id is empty and nothing is
                // deleted; otherwise the same undo as the failure branch runs.
                if (!string.IsNullOrEmpty(id))
                {
                    string deleteSql = @"delete PROJECTBAGBASCINFO where id='" + id + @"'  delete PROJECTREPLYESTIMATE where ITEMID='" + id + @"'   delete PROJECTRELATEBAG where ITEMNAME='" + id + "'";
                    foreach (string ss in projectList)
                    {
                        if (!string.IsNullOrEmpty(ss))
                        {
                            deleteSql += string.Format(@"   update projectbaseinfo set isinbag='否' where id='" + SqlText(ss) + @"'   ");
                        }
                    }
                    DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(deleteSql);
                }
             
                rnt.success = false;
                // The message differs from the failure branch above, so the caller can tell an
                // exception from a bad count.
                rnt.msg = "工程包插入有误";
                return rnt;
            }
        }

        /// <summary>
        /// 修改工程包
        /// </summary>
        /// <param name="pbbi"></param>
        /// <returns></returns>
        public Rnt UpdateProjectBag(Model.ProjectBagBaseInfo pbbi)
        {
            Rnt rnt = new Rnt();
            string msg = "";
            // The name check runs only when HANDLE is "UpdateJudge". Without that value no check
            // runs, which lets a bag keep its own unchanged name, since its own row would count as
            // a match.
            if (pbbi.HANDLE == "UpdateJudge")
            {
                string judgeSql = string.Format("select * from PROJECTBAGBASCINFO where ItemName = '{0}'", SqlText(pbbi.ITEMNAME));
                int count = DatabaseHelper.BusinessDBInstance.GetRecordCount(judgeSql, ref msg);
                if (count > 0)
                {
                    rnt.success = false;
                    rnt.msg = "项目名称已存在，请重新填写";
                    return rnt;
                }
            }

            // Same comma list of project ids as in CreateProjectBag; it is split here but used
            // only after the old links are released.
            string[] projectList = pbbi.SUBPROJECT.Split(',');
            // The bag row is rewritten first; its ID is placed into the SQL as it stands.
            string upSql = string.Format(@"update PROJECTBAGBASCINFO set ITEMNAME='{0}',SUBPROJECT='{1}',APPROVALNUM='{2}',PROJECTBUDGET='{3}',ITEMTYPE='{4}' where id='{5}'",
                 SqlText(pbbi.ITEMNAME), SqlText(pbbi.SUBPROJECT), SqlText(pbbi.APPROVALNUM), SqlText(pbbi.PROJECTBUDGET), SqlText(pbbi.ITEMTYPE),pbbi.ID);
            int upCount = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(upSql);
            // Fewer than one affected row means no bag has this ID, and the method returns before
            // touching any links.
            if (upCount < 1)
            {
                return new Rnt("修改失败");
            }

            // Reads the current links of this bag whose projects are not in a tender. Projects
            // already in a tender keep both their link row and their isinbag flag through this
            // update.
            string queySql = @"select c.id,c.projectnum from PROJECTBASEINFO a,PROJECTBAGBASCINFO b,PROJECTRELATEBAG c
                              where a.id=c.projectnum and b.id=c.itemname and b.id='" + pbbi.ID + @"' and (a.isinmark!='是' or a.isinmark is null)";
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(queySql);
            string ids = string.Empty;
            string projects = string.Empty;
            // Builds comma-terminated lists; rows (7,12) and (8,15) give ids "7,8," and projects
            // "12,15,". The trailing comma is cut with Substring before the lists go into IN
            // (...).
            foreach (DataRow da in dt.Rows)
            {
                ids += da["id"].ToString() + ",";
                projects += da["projectnum"].ToString() + ",";
            }
            if (!string.IsNullOrEmpty(projects) && !string.IsNullOrEmpty(ids))
            {
                // Clears the flag on the released projects before their link rows are deleted.
                string updateSql = @"update PROJECTBASEINFO set isinbag='否' where id in (" + projects.Substring(0, projects.Length - 1) + ")";
                int updateCount = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(updateSql);
                string deleteSql = @"delete PROJECTRELATEBAG where id in (" + ids.Substring(0, ids.Length - 1) + ")";
                int deleteCount = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(deleteSql);
                // A negative count from either statement ends the method with failure, leaving the
                // released links released.
                if (updateCount < 0 || deleteCount < 0)
                {
                    return new Rnt("修改失败");
                }

                // Each released link should clear one project flag and remove one link row. If the
                // counts differ and rows were deleted, the old links are written back and the
                // method fails; for example 2 flags cleared against 3 rows deleted triggers the
                // restore.
                if (updateCount != deleteCount && deleteCount > 0)
                {
                    string reSql = string.Empty;
                    // Rebuilds the link rows from the project ids that were read, so the restored
                    // set matches what was there before the release.
                    string[] rePPList = projects.Substring(0, projects.Length - 1).Split(',');
                    foreach (string ss in rePPList)
                    {
                        if (!string.IsNullOrEmpty(ss))
                        {
                            reSql += string.Format("insert into PROJECTRELATEBAG (ITEMNAME,PROJECTNUM) values('{0}','{1}')   ", pbbi.ID, ss);
                            reSql += string.Format(@"  update projectbaseinfo set isinbag='是' where id='" + ss + @"'  ");
                        }
                    }
                    int reCount = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(reSql);
                    if (reCount < 0)
                    {
                        // A failed restore is reported with its own message because the bag may
                        // now have lost its links.
                        return new Rnt("数据库出大问题了,请联系管理员");
                    }
                    return new Rnt("修改失败");

                }
            }
            string newSql = string.Empty;

            // Writes the new link set from SUBPROJECT, skipping empty pieces as CreateProjectBag
            // does.
            foreach (string ss in projectList)
            {
                if (!string.IsNullOrEmpty(ss))
                {
                    newSql += string.Format("insert into PROJECTRELATEBAG (ITEMNAME,PROJECTNUM) values('{0}','{1}')   ", pbbi.ID, SqlText(ss));
                    newSql += string.Format(@"  update projectbaseinfo set isinbag='是' where id='" + SqlText(ss) + @"'  ");
                }
            }
            // An empty new list leaves the bag with only the links kept for tendered projects and
            // still counts as success.
            if (!string.IsNullOrEmpty(newSql))
            {
                int intCount = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(newSql);
                // Here the batch must report more than zero rows. On zero or less, the released
                // links are restored and failure is returned.
                if (intCount > 0)
                {
                    rnt.success = true;
                    rnt.msg = "工程包修改成功";
                }
                else
                {
                    string reSql = string.Empty;
                    // RemoveEmptyEntries drops the empty piece after the trailing comma; with no
                    // released projects reSql stays empty, no SQL runs and reCount is 0.
                    string[] rePPList = projects.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string ss in rePPList)
                    {
                        if (!string.IsNullOrEmpty(ss))
                        {
                            reSql += string.Format("insert into PROJECTRELATEBAG (ITEMNAME,PROJECTNUM) values('{0}','{1}')   ", pbbi.ID, ss);
                            reSql += string.Format(@"  update projectbaseinfo set isinbag='是' where id='" + ss + @"'  ");
                        }
                    }
                    int reCount = string.IsNullOrEmpty(reSql) ? 0 : DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(reSql);
                    if (reCount < 0)
                    {
                        return new Rnt("数据库出大问题了,请联系管理员");
                    }
                    return new Rnt("修改失败");
                }
            }
            else
            {
                rnt.success = true;
                rnt.msg = "工程包修改成功";
            }
            return rnt;
        }

        /// <summary>
        /// 工程包下拉框列表和明细界面
        /// </summary>
        /// <param name="ItemID"></param>
        /// <param name="ProjectBagName"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public QueryProjectBagBaseInfoResult GetProjectBagList(int ItemID, string ProjectBagName, int pageIndex, int pageSize
              , string sortFields, string direction)
        {
            // Filters bags whose name contains ProjectBagName; SqlText escapes quotes, but % or _
            // in the name still act as LIKE wildcards.
            string sql = @"select a.id,a.ITEMNAME,a.SUBPROJECT,a.APPROVALNUM,PROJECTBUDGET,ITEMTYPE
                                    from PROJECTBAGBASCINFO a where a.itemname like '%{0}%'";
            sql = string.Format(sql, SqlText(ProjectBagName));
            // An ItemID of 0 or below lists every matching bag; a positive one narrows the result
            // to that single bag.
            if (ItemID > 0)
            {
                sql += " and ID=" + ItemID;
            }
            // paging returns only the requested page; the unpaged sql goes to QueryCount below so
            // the total covers all pages.
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(paging(sql, pageIndex, pageSize, sortFields, direction));
            List<Model.ProjectBagBaseInfo> pbbi = new List<Model.ProjectBagBaseInfo>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                Model.ProjectBagBaseInfo p = (Model.ProjectBagBaseInfo)Mapper.ToEnity(dt.Rows[i], typeof(Model.ProjectBagBaseInfo));
                // Each bag on the page costs two more count queries for its edit flag.
                p.ISEDIT = GetProjectBagIsEditFlag(p.ID);
                pbbi.Add(p);
            }

            QueryProjectBagBaseInfoResult qo = new QueryProjectBagBaseInfoResult();
            qo.projectBaseInfoList = pbbi;
            qo.currentPageIndex = pageIndex;
            // The total is counted from the filter query, including the ID filter when one was
            // added.
            qo.totalRcdNum = QueryCount(sql);
            return qo;
        }

        #region 工程包明细是否可编辑判断
        /// <summary>
        /// 工程包明细是否可编辑
        /// </summary>
        /// <param name="ProjectBagID"></param>
        /// <returns></returns>
        private int GetProjectBagIsEditFlag(int ProjectBagID)
        {
            // Returns 0 when the bag has any row in PROJECTBAGMARKRELATION or
            // PROJECTBAGCONTRACTRELATION, and 1 when it has neither; CreateMark and CreateContract
            // write those rows, so a bag with a tender or contract reads as not editable.
            string msg="";
            string judgeSql = string.Format("select * from PROJECTBAGMARKRELATION where ItemId='{0}'", ProjectBagID);
            int count = DatabaseHelper.BusinessDBInstance.GetRecordCount(judgeSql, ref msg);
            judgeSql = string.Format("select * from PROJECTBAGCONTRACTRELATION where ItemId='{0}'", ProjectBagID);
            int count1 = DatabaseHelper.BusinessDBInstance.GetRecordCount(judgeSql, ref msg);
            if (count > 0 || count1 > 0)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
        #endregion


        /// <summary>
        /// 管理工程包的查询
        /// </summary>
        /// <param name="ProjectBagName"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public QueryProjectBagInfoMngResult GetProjectBagMngList(string ProjectBagName, int pageIndex, int pageSize
              , string sortFields, string direction)
        {
            // Same paging and counting pattern as GetProjectBagList, but returns every column
            // mapped to ProjectBagInfo and sets no edit flag.
            string sql = @"select * from PROJECTBAGBASCINFO a where a.ITEMNAME like '%" + SqlText(ProjectBagName) + "%'";
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(paging(sql, pageIndex, pageSize, sortFields, direction));
            List<ProjectBagInfo> pbbi = new List<ProjectBagInfo>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                ProjectBagInfo p = (ProjectBagInfo)Mapper.ToEnity(dt.Rows[i], typeof(ProjectBagInfo));

                pbbi.Add(p);
            }

            QueryProjectBagInfoMngResult qo = new QueryProjectBagInfoMngResult();
            qo.projectBaseInfoMngList = pbbi;
            qo.currentPageIndex = pageIndex;
            qo.totalRcdNum = QueryCount(sql);
            return qo;
        }

        /// <summary>
        /// 工程包的主界面删除工程
        /// </summary>
        /// <param name="idArray"></param>
        /// <returns></returns>
        public int DeleteProjectBagInfo(string idArray)
        {
            string deleteBagRelationSql = "";
            // A null, empty or blank idArray returns -1 without touching the database.
            if (!string.IsNullOrWhiteSpace(idArray))
            {
                List<int> idList = new List<int>();
                // Every piece must parse as an integer; "3, 5,,8" gives 3, 5 and 8, while "3,x"
                // returns -1 before anything is deleted.
                foreach (string part in idArray.Split(','))
                {
                    if (string.IsNullOrWhiteSpace(part))
                    {
                        continue;
                    }
                    int idValue;
                    if (!int.TryParse(part.Trim(), out idValue))
                    {
                        return -1;
                    }
                    idList.Add(idValue);
                }
                // A string holding only commas and blanks gives no ids and returns -1.
                if (idList.Count == 0)
                {
                    return -1;
                }
                // The relation table's ITEMNAME is compared with quoted ids ('3','5'), while the
                // bag table's ID below uses the bare integers.
                string quotedIds = string.Join(",", idList.Select(i => "'" + i + "'"));
                // Flags are cleared through a subquery on PROJECTRELATEBAG before the same rows
                // are deleted in the same batch; reversing the two statements would leave the
                // subquery nothing to read. The count from this batch is not checked.
                DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(string.Format("update projectbaseinfo set isinbag='否' where id in (select PROJECTNUM from PROJECTRELATEBAG where ITEMNAME in ({0}))  delete PROJECTRELATEBAG where ITEMNAME in ({0})", quotedIds));
                deleteBagRelationSql = string.Format("delete from PROJECTBAGBASCINFO where ID in ({0})", string.Join(",", idList));

                // Returns the number of bag rows removed, for example 2 when only two of three ids
                // exist; tender and contract rows linked to the bags are not changed here.
                int intResult = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(deleteBagRelationSql);
                return intResult;
            }
            return -1;
        }

        #region 标段管理
        /// <summary>
        /// 查询标段的总数
        /// </summary>
        /// <param name="ProjectBagId"></param>
        /// <param name="MarkName"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public QueryMarkResult GetProjectMarkList(string ProjectBagId, string MarkName, int pageIndex, int pageSize
              , string sortFields, string direction)
        {
            // Lists tenders whose section name contains MarkName.
            string sql = @"select * from PROJECTTENDERS where sectionname like '%" + SqlText(MarkName) + @"%' ";
            // An empty ProjectBagId lists tenders of all bags; a null one still adds the filter,
            // and SqlText turns it into itemid=''.
            if (ProjectBagId != "")
            {
                sql += " and itemid='" + SqlText(ProjectBagId) + "'";
            }
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(paging(sql, pageIndex, pageSize, sortFields, direction));
            List<ProjectMark> pbbi = new List<ProjectMark>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                ProjectMark p = (ProjectMark)Mapper.ToEnity(dt.Rows[i], typeof(ProjectMark));

                pbbi.Add(p);
            }

            QueryMarkResult qo = new QueryMarkResult();
            qo.markList = pbbi;
            qo.currentPageIndex = pageIndex;
            // Counts the same filter query without paging, so the total covers every page.
            qo.totalRcdNum = QueryCount(sql);
            return qo;
        }

        /// <summary>
        /// 创建标段
        /// </summary>
        /// <param name="pm"></param>
        /// <returns></returns>
        public Rnt CreateMark(ProjectMark pm)
        {
            // Inserts the tender and ends the batch with select SCOPE_IDENTITY(), so the first
            // cell of the result is the new tender id.
            string ssql = string.Format(@"insert into PROJECTTENDERS (SECTIONNAME,ITEMID,SECTIONTYPE,SECTIONWAY,SECTIONAGENCY,
             STARTMONAD,SECTIONPRICE,PUBLICTIME,STARTTIME,AFFIRMPRICE,AFFIRMMONAD,REMARK,COSTRATE,SENDER,MARKNOTIFYOUTTIME,CONTRACTSIGNTIME,CONTRACTRECORDTIME) values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}',
             '{8}','{9}','{10}','{11}','{12}','{13}','{14}','{15}','{16}')  select SCOPE_IDENTITY()",
                SqlText(pm.SECTIONNAME), SqlText(pm.ITEMID), SqlText(pm.SECTIONTYPE), SqlText(pm.SECTIONWAY), SqlText(pm.SECTIONAGENCY), SqlText(pm.STARTMONAD), SqlText(pm.SECTIONPRICE),
                SqlText(pm.PUBLICTIME), SqlText(pm.STARTTIME), SqlText(pm.AFFIRMPRICE), SqlText(pm.AFFIRMMONAD), SqlText(pm.REMARK), SqlText(pm.COSTRATE), SqlText(pm.SENDER), SqlText(pm.MARKNOTIFYOUTTIME), SqlText(pm.CONTRACTSIGNTIME), SqlText(pm.CONTRACTRECORDTIME));

            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(ssql);
            // The new id is read before any link is written; every link below refers to it.
            string newid = dt.Rows[0][0].ToString();
            // A comma list of projectbaseinfo ids; a null PROJECTIDLIST throws here, after the
            // tender row is already written.
            string[] projectIds = pm.PROJECTIDLIST.Split(',');

            string ySql = string.Empty;
            // Links the tender to its bag; this is one of the rows GetProjectBagIsEditFlag looks
            // for. Its result is not checked.
            ySql = string.Format("insert into PROJECTBAGMARKRELATION (ITEMID,MARKID) values ('{0}','{1}')", SqlText(pm.ITEMID), newid);
            DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(ySql);

            ySql = "";
            foreach (string ss in projectIds)
            {

                if (!string.IsNullOrEmpty(ss))
                {
                    // Each non-empty id adds a tender link and sets isinmark to '是', which removes
                    // the project from the "Mark" list of GetProjectInBagList.
                    ySql += string.Format("insert into PROJECTMARKRELATION (MARKID,PROJECTID) values('{0}','{1}')   ", newid, SqlText(ss));
                    ySql += string.Format("update projectbaseinfo set isinmark='是' where id='" + SqlText(ss) + @"'  ");
                }
            }
            // With no project ids the batch is not sent and 0 still counts as success.
            int intCount = 0;
            if (!string.IsNullOrEmpty(ySql))
                intCount = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(ySql);
            Rnt rnt = new Rnt();
            if (intCount >= 0 && !string.IsNullOrEmpty(newid))
            {
                rnt.success = true;
                rnt.msg = "招标创建成功";
            }
            else
            {
                if (!string.IsNullOrEmpty(newid))
                {
                    // Undo removes the tender and its project links and resets isinmark to '否' for
                    // every entry of the list.
                    string deleteSql = " delete PROJECTTENDERS where id='" + newid + @"'  delete PROJECTMARKRELATION where MARKID='" + newid + @"'  ";
                    foreach (string ss in projectIds)
                    {
                        deleteSql += string.Format(" update projectbaseinfo set isinmark='否' where id='" + SqlText(ss) + @"'   ");
                    }
                    DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(deleteSql);
                }
                rnt.success = false;
                rnt.msg = "招标插入有误";
            }
            return rnt;
        }

        /// <summary>
        /// Mirrors UpdateProjectBag for tenders: rewrite the tender row, release all its project
        /// links, check the counts, write the new links and restore the old ones on failure. In the
        /// update, {0} is the tender ID and {1} through {17} are the fields.
        /// </summary>
        public Rnt UpdateMark(ProjectMark pm)
        {
            string[] projectIds = pm.PROJECTIDLIST.Split(',');
            Rnt rnt = new Rnt();

            string updateSql = string.Format(
@" update PROJECTTENDERS set 
            SECTIONNAME='{1}',ITEMID='{2}',SECTIONTYPE='{3}',SECTIONWAY='{4}'
            ,SECTIONAGENCY='{5}',STARTMONAD='{6}',SECTIONPRICE='{7}',PUBLICTIME='{8}'
            ,STARTTIME='{9}',AFFIRMPRICE='{10}',AFFIRMMONAD='{11}',REMARK='{12}'
            ,COSTRATE='{13}',SENDER='{14}',MARKNOTIFYOUTTIME='{15}'
            ,CONTRACTSIGNTIME='{16}',CONTRACTRECORDTIME='{17}'
              where id='{0}'",
 SqlText(pm.ID), SqlText(pm.SECTIONNAME), SqlText(pm.ITEMID), SqlText(pm.SECTIONTYPE), SqlText(pm.SECTIONWAY), SqlText(pm.SECTIONAGENCY), SqlText(pm.STARTMONAD), SqlText(pm.SECTIONPRICE),
                SqlText(pm.PUBLICTIME), SqlText(pm.STARTTIME), SqlText(pm.AFFIRMPRICE), SqlText(pm.AFFIRMMONAD), SqlText(pm.REMARK), SqlText(pm.COSTRATE), SqlText(pm.SENDER), SqlText(pm.MARKNOTIFYOUTTIME), SqlText(pm.CONTRACTSIGNTIME), SqlText(pm.CONTRACTRECORDTIME));
            int updateCount = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(updateSql);
            // Only a negative count stops the method, so an ID that matches no tender still goes
            // on to the link steps.
            if (updateCount < 0)
            {
                return new Rnt("标段更新出错了");
            }

            // Unlike UpdateProjectBag, every current link of this tender is released, with no
            // filter on other flags.
            string quary = string.Format(@"  select c.id,c.projectid from PROJECTTENDERS a ,PROJECTBASEINFO b ,PROJECTMARKRELATION c where 
               a.id=c.markid and b.id= c.projectid and a.id='{0}'", SqlText(pm.ID));
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(quary);
            string ids = string.Empty;
            string projects = string.Empty;
            foreach (DataRow da in dt.Rows)
            {
                ids += da["id"].ToString() + ",";
                projects += da["projectid"].ToString() + ",";
            }
            if (!string.IsNullOrEmpty(projects) && !string.IsNullOrEmpty(ids))
            {
                // Flags are cleared first, then the link rows are removed; the two counts are
                // compared below.
                string fsql = @"update PROJECTBASEINFO set isinmark='否' where id in (" + projects.Substring(0, projects.Length - 1) + ")";
                int f = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(fsql);
                string dsql = @"delete PROJECTMARKRELATION where id in (" + ids.Substring(0, ids.Length - 1) + ")";
                int d = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(dsql);
                if (f < 0 || d < 0)
                {
                    return new Rnt("-");
                }

                // A mismatch between cleared flags and deleted links writes the old links back and
                // returns failure, as in UpdateProjectBag.
                if (f != d && d > 0)
                {
                    string reSql = string.Empty;
                    string[] projectList = projects.Substring(0, projects.Length - 1).Split(',');
                    foreach (string ss in projectList)
                    {
                        reSql += string.Format("insert into PROJECTMARKRELATION (MARKID,PROJECTID) values('{0}','{1}')   ", SqlText(pm.ID), ss);
                        reSql += string.Format(@"  update projectbaseinfo set isinmark='是' where id='" + ss + @"'  ");
                    }
                    int reCount = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(reSql);
                    if (reCount < 0)
                    {
                        return new Rnt("数据库出大问题了,请联系管理员");
                    }
                    return new Rnt("修改失败");

                }
            }
            // Writes the new link set from PROJECTIDLIST, skipping empty pieces.
            string newSql = string.Empty;

            foreach (string ss in projectIds)
            {
                if (!string.IsNullOrEmpty(ss))
                {
                    newSql += string.Format("insert into PROJECTMARKRELATION (MARKID,PROJECTID) values('{0}','{1}')   ", SqlText(pm.ID), SqlText(ss));
                    newSql += string.Format(@"  update projectbaseinfo set isinmark='是' where id='" + SqlText(ss) + @"'  ");
                }
            }
            if (!string.IsNullOrEmpty(newSql))
            {
                int intCount = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(newSql);
                // Zero or fewer rows from the batch restores the old links and returns failure; an
                // empty list skips the batch and counts as success.
                if (intCount > 0)
                {
                    rnt.success = true;
                    rnt.msg = "招标修改成功";
                }
                else
                {
                    string reSql = string.Empty;
                    string[] projectList = projects.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string ss in projectList)
                    {
                        reSql += string.Format("insert into PROJECTMARKRELATION (MARKID,PROJECTID) values('{0}','{1}')   ", SqlText(pm.ID), ss);
                        reSql += string.Format(@"  update projectbaseinfo set isinmark='是' where id='" + ss + @"'  ");
                    }
                    int reCount = string.IsNullOrEmpty(reSql) ? 0 : DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(reSql);
                    if (reCount < 0)
                    {
                        return new Rnt("数据库出大问题了,请联系管理员");
                    }
                    return new Rnt("修改失败");
                }
            }
            else
            {
                rnt.success = true;
                rnt.msg = "招标修改成功";
            }
            return rnt;
        }


        /// <summary>
        /// 删除标段实现
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Rnt DelMark(string id)
        {
            Rnt rnt = new Rnt();
            // Reads the tender's links first so the projects can be released before the tender row
            // is gone.
            string quary = string.Format(@"  select c.id,c.projectid from PROJECTTENDERS a ,PROJECTBASEINFO b ,PROJECTMARKRELATION c where 
               a.id=c.markid and b.id= c.projectid and a.id='{0}'", SqlText(id));
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(quary);
            string ids = string.Empty;
            string projects = string.Empty;
            foreach (DataRow da in dt.Rows)
            {
                ids += da["id"].ToString() + ",";
                projects += da["projectid"].ToString() + ",";
            }
            // With no links this step is skipped and only the tender and its bag link are deleted.
            if (!string.IsNullOrEmpty(projects) && !string.IsNullOrEmpty(ids))
            {
                string fsql = @"update PROJECTBASEINFO set isinmark='否' where id in (" + projects.Substring(0, projects.Length - 1) + ")";
                int f = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(fsql);
                string dsql = @"delete PROJECTMARKRELATION where id in (" + ids.Substring(0, ids.Length - 1) + ")";
                int d = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(dsql);
                if (f < 0 || d < 0)
                {
                    return new Rnt("标段删除出错了");
                }
            }

            // Each later step returns failure on a negative count, but steps already done stay
            // done.
            quary = string.Format(@" delete PROJECTTENDERS  where id='{0}'", SqlText(id));
            int ss = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(quary);
            if (ss < 0)
            {
                return new Rnt("标段删除出错了");
            }

            // Removes the bag–tender row, so the bag can become editable again in
            // GetProjectBagIsEditFlag when it also has no contract.
            quary = string.Format("delete from PROJECTBAGMARKRELATION where markid='{0}'", SqlText(id));
            ss = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(quary);

            if (ss < 0)
            {
                return new Rnt("标段删除出错了");
            }
            rnt.success = true;
            return rnt;
        }


        /// <summary>
        /// 获取招标工程列表
        /// </summary>
        /// <param name="MarkId"></param>
        /// <returns></returns>
        public List<ProjectBaseInfo> GetProjectInMarkList(string MarkId)
        {
            // Returns the projects linked to one tender, mapping the project columns and nodevalue
            // from each joined row into ProjectBaseInfo.
            string quarysql = string.Format(@" select b.*,d.nodevalue from PROJECTTENDERS a,PROJECTBASEINFO b,
                              PROJECTMARKRELATION c ,sysdatadictionary d  where a.id=c.markid and c.projectid=b.id AND A.ID='{0}'  ", SqlText(MarkId));
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(quarysql);
            List<ProjectBaseInfo> pbbi = new List<ProjectBaseInfo>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                ProjectBaseInfo p = (ProjectBaseInfo)Mapper.ToEnity(dt.Rows[i], typeof(ProjectBaseInfo));
                pbbi.Add(p);
            }
            return pbbi;
        }

        /// <summary>
        /// 获取合同工程列表
        /// </summary>
        /// <param name="ContractId"></param>
        /// <returns></returns>
        public List<ProjectBaseInfo> GetProjectInContractList(string ContractId)
        {
            // Returns the projects linked to one contract through PROJECTCONTRACTRELATION.
            string quarysql = string.Format(@"select b.* from CONTRACTBASCINFO a,PROJECTBASEINFO b,
                              PROJECTCONTRACTRELATION c where a.id=c.contractid and c.projectid=b.id AND A.ID='{0}'   ", SqlText(ContractId));
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(quarysql);
            List<ProjectBaseInfo> pbbi = new List<ProjectBaseInfo>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                ProjectBaseInfo p = (ProjectBaseInfo)Mapper.ToEnity(dt.Rows[i], typeof(ProjectBaseInfo));
                pbbi.Add(p);
            }
            return pbbi;
        }

        /// <summary>
        /// 获取工程包内的工程
        /// QueryObject:Mark,Contract
        /// </summary>
        /// <param name="ProjectBagId"></param>
        /// <param name="QueryObject"></param>
        /// <returns></returns>
        public List<ProjectBaseInfo> GetProjectInBagList(string ProjectBagId,string QueryObject)
        {
            // QueryObject picks the filter: "Mark" gives bag projects not yet in a tender,
            // "Contract" gives bag projects not yet in a contract, and any other value gives every
            // project in the bag.
            string quarysql = string.Empty;
            if (QueryObject == "Mark")
            {
                quarysql = string.Format(@"select b.* from PROJECTBAGBASCINFO a,PROJECTRELATEBAG c,projectbaseinfo b 
                                        where a.id=c.ITEMNAME and c.PROJECTNUM=b.id and b.isinbag='是' and (b.isinmark !='是' or b.isinmark is null) and a.id='{0}'", SqlText(ProjectBagId));
            }
            else if (QueryObject == "Contract")
            {
                quarysql = string.Format(@"select b.* from PROJECTBAGBASCINFO a,PROJECTRELATEBAG c,projectbaseinfo b 
                                        where a.id=c.ITEMNAME and c.PROJECTNUM=b.id and b.isinbag='是' and (b.ISINCONTRACT !='是' or b.ISINCONTRACT is null) and a.id='{0}'", SqlText(ProjectBagId));
            
            }
            else
            {
                // The extra conditions after "--" are an SQL line comment, so this query applies
                // only the bag and isinbag filters.
                quarysql = string.Format(@"select b.* from PROJECTBAGBASCINFO a,PROJECTRELATEBAG c,projectbaseinfo b 
                                        where a.id=c.ITEMNAME and c.PROJECTNUM=b.id and b.isinbag='是' and a.id='{0}' 
                                        --and (b.ISINCONTRACT !='是' or b.ISINCONTRACT is null) and (b.isinmark !='是' or b.isinmark is null)", SqlText(ProjectBagId));
            
            }
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(quarysql);
            List<ProjectBaseInfo> pbbi = new List<ProjectBaseInfo>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                ProjectBaseInfo p = (ProjectBaseInfo)Mapper.ToEnity(dt.Rows[i], typeof(ProjectBaseInfo));
                pbbi.Add(p);
            }
            return pbbi;
        }
        #endregion

        #region 合同管理
        /// <summary>
        /// 查询合同
        /// </summary>
        /// <param name="ProjectBagId"></param>
        /// <param name="ContractName"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="ContractType"></param>
        /// <returns></returns>
        public QueryContractResult GetContractList(string ProjectBagId, string ContractName, int pageIndex, int pageSize
              , string sortFields, string direction,string ContractType)
        {
            // Lists contracts whose name contains ContractName, escaped by SqlText.
            string sql = @"select * from CONTRACTBASCINFO where contractname like '%" + SqlText(ContractName) + @"%'";
            // An empty ProjectBagId lists contracts of all bags.
            if (ProjectBagId != "")
            {
                sql += " and Itemid='" + SqlText(ProjectBagId) + "'";
            }
            // An empty, null or "all" ContractType adds no type filter; any other value must match
            // CONTRACTTYPE exactly.
            if (ContractType != "" && ContractType !="all" && !string.IsNullOrEmpty(ContractType))
            {
                sql += " and CONTRACTTYPE='" + SqlText(ContractType) + "'";
            }
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(paging(sql, pageIndex, pageSize, sortFields, direction));
            List<ContractInfo> pbbi = new List<ContractInfo>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                ContractInfo p = (ContractInfo)Mapper.ToEnity(dt.Rows[i], typeof(ContractInfo));

                pbbi.Add(p);
            }

            QueryContractResult qo = new QueryContractResult();
            qo.contractList = pbbi;
            qo.currentPageIndex = pageIndex;
            qo.totalRcdNum = QueryCount(sql);
            return qo;
        }

        /// <summary>
        /// 创建合同
        /// </summary>
        /// <param name="ci"></param>
        /// <returns></returns>
        public Rnt CreateContract(ContractInfo ci)
        {
          //  判断合同编号是否已经存在

            string msg = "";
            // The contract number must be unique; an existing CONTRACTNUM returns failure before
            // anything is written.
            string logJudgeSql = string.Format("select * from CONTRACTBASCINFO where CONTRACTNUM = '{0}'", SqlText(ci.CONTRACTNUM));
            if (DatabaseHelper.BusinessDBInstance.GetRecordCount(logJudgeSql,ref msg) > 0)
            {
                return new Rnt("该合同编号已经存在，请重新填写");
            }
            
            string ssql = string.Format(@"insert into CONTRACTBASCINFO (CONTRACTNAME,CONTRACTNUM,CONTRACTTYPE,CONSUNIT
            ,CONTRACTATTACH,CONTRACTPRICE,SIGNTIME,CONTRACTFUNDTYPE,REMARK,ITEMID,SENDER,COSTRATE) values ('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}','{11}')  select SCOPE_IDENTITY()",
                SqlText(ci.CONTRACTNAME), SqlText(ci.CONTRACTNUM), SqlText(ci.CONTRACTTYPE), SqlText(ci.CONSUNIT), SqlText(ci.CONTRACTATTACH), SqlText(ci.CONTRACTPRICE), SqlText(ci.SIGNTIME), SqlText(ci.CONTRACTFUNDTYPE), SqlText(ci.REMARK),SqlText(ci.ITEMID),SqlText(ci.SENDER),SqlText(ci.COSTRATE));

            // The insert batch returns the new contract id through SCOPE_IDENTITY().
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(ssql);
            string[] projectIds = ci.PROJECTIDLIST.Split(',');
            string newid = dt.Rows[0][0].ToString();
            string ySql = string.Empty;
            // Links the contract to its bag; this row makes GetProjectBagIsEditFlag report the bag
            // as not editable. Its result is not checked.
            ySql = string.Format("insert into PROJECTBAGCONTRACTRELATION (ITEMID,CONTRACTID) values ('{0}','{1}')", SqlText(ci.ITEMID), newid);
            DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(ySql);
                        ySql = "";
            foreach (string ss in projectIds)
            {

                if (!string.IsNullOrEmpty(ss))
                {
                    // Each non-empty id adds a contract link and sets ISINCONTRACT to '是', which
                    // hides the project from the "Contract" list of GetProjectInBagList.
                    ySql += string.Format("insert into PROJECTCONTRACTRELATION (CONTRACTID,PROJECTID) values('{0}','{1}');", newid, SqlText(ss));
                    ySql += string.Format(@"update projectbaseinfo set ISINCONTRACT='是' where id='"+SqlText(ss)+@"'");
                }
            }
            int intCount = 0;
            if (!string.IsNullOrEmpty(ySql))
                intCount = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(ySql);
            Rnt rnt = new Rnt();
            // With no project ids intCount stays 0, which still counts as success.
            if (intCount >= 0 && !string.IsNullOrEmpty(newid))
            {
                rnt.success = true;
                rnt.msg = "合同创建成功";
                //需求提出: 创建的时候根据单位名称, 合同的种类创建该单位的信息
                //合同类型为施工和监理的时候创建单位

                if (ci.CONTRACTTYPE == "施工" || ci.CONTRACTTYPE == "监理")
                {
                    int result = InsertOneOrgInfo(ci.CONSUNIT, ci.CONTRACTTYPE, out msg);
                    if (result < 1)
                    {
                        rnt.msg = msg;
                    }
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(newid))
                {
                    // Undo removes the contract and its project links and resets ISINCONTRACT to
                    // '否' for every entry of the list.
                    string deleteSql = " delete CONTRACTBASCINFO where id='" + newid + @"'  delete PROJECTCONTRACTRELATION where CONTRACTID='" + newid + @"'  ";
                    foreach (string ss in projectIds)
                    {
                        deleteSql += string.Format(@"   update projectbaseinfo set ISINCONTRACT='否' where id='"+SqlText(ss)+@"'   "); 
                    }
                    DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(deleteSql);
                }
                rnt.success = false;
                rnt.msg = "合同插入有误";
            }
            return rnt;
        }

        /// <summary>
        /// Mirrors UpdateMark for contracts: rewrite the contract row, release every current
        /// project link, check the counts, write the new links and restore the old ones on failure,
        /// then register the unit for the same two types as CreateContract.
        /// </summary>
        public Rnt UpdateContract(ContractInfo ci)
        {
            string[] projectIds = ci.PROJECTIDLIST.Split(',');
            Rnt rnt = new Rnt();

            string updateSql = string.Format(
@" update CONTRACTBASCINFO set 
            CONTRACTNAME='{1}',CONTRACTNUM='{2}',CONTRACTTYPE='{3}',CONSUNIT='{4}',CONTRACTATTACH='{5}',CONTRACTPRICE='{6}',SIGNTIME='{7}',REMARK='{8}',ITEMID='{9}',CONTRACTFUNDTYPE='{10}',SENDER='{11}',COSTRATE='{12}'   
            where id='{0}'",
                SqlText(ci.ID), SqlText(ci.CONTRACTNAME), SqlText(ci.CONTRACTNUM), SqlText(ci.CONTRACTTYPE), SqlText(ci.CONSUNIT), SqlText(ci.CONTRACTATTACH), SqlText(ci.CONTRACTPRICE), SqlText(ci.SIGNTIME), SqlText(ci.REMARK),SqlText(ci.ITEMID),SqlText(ci.CONTRACTFUNDTYPE),SqlText(ci.SENDER),SqlText(ci.COSTRATE));
            int updateCount = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(updateSql);
            // Only a negative count stops here, so an ID with no contract row goes on to the link
            // steps.
            if (updateCount < 0)
            {
                return new Rnt("合同更新出错了");
            }

            string quary = string.Format(@"  select c.id,c.projectid from CONTRACTBASCINFO a ,PROJECTBASEINFO b ,PROJECTCONTRACTRELATION c where 
               a.id=c.contractid and b.id= c.projectid and a.id='{0}'", SqlText(ci.ID));
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(quary);
            string ids = string.Empty;
            string projects = string.Empty;
            foreach (DataRow da in dt.Rows)
            {
                ids += da["id"].ToString() + ",";
                projects += da["projectid"].ToString() + ",";
            }
            if (!string.IsNullOrEmpty(projects) && !string.IsNullOrEmpty(ids))
            {
                string fsql = @"update PROJECTBASEINFO set ISINCONTRACT='否' where id in (" + projects.Substring(0, projects.Length - 1) + ")";
                int f = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(fsql);
                string dsql = @"delete PROJECTCONTRACTRELATION where id in (" + ids.Substring(0, ids.Length - 1) + ")";
                int d = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(dsql);
                if (f < 0 || d < 0)
                {
                    return new Rnt("修改失败");
                }

                // When cleared flags and deleted links differ in number, the old links are written
                // back and failure is returned.
                if (f != d && d > 0)
                {
                    string reSql = string.Empty;
                    string[] projectList = projects.Substring(0, projects.Length - 1).Split(',');
                    foreach (string ss in projectList)
                    {
                        reSql += string.Format("insert into PROJECTCONTRACTRELATION (contractid,PROJECTID) values('{0}','{1}')   ", SqlText(ci.ID), ss);
                        reSql += string.Format(@"  update projectbaseinfo set ISINCONTRACT='是' where id='" + ss + @"'  ");
                    }
                    int reCount = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(reSql);
                    if (reCount < 0)
                    {
                        return new Rnt("数据库出大问题了,请联系管理员");
                    }
                    return new Rnt("修改失败");

                }
            }



            string newSql = string.Empty;

            foreach (string ss in projectIds)
            {
                if (!string.IsNullOrEmpty(ss))
                {
                    newSql += string.Format("insert into PROJECTCONTRACTRELATION (contractid,PROJECTID) values('{0}','{1}')   ", SqlText(ci.ID), SqlText(ss));
                    newSql += string.Format(@"  update projectbaseinfo set ISINCONTRACT='是' where id='" + SqlText(ss) + @"'  ");
                }
            }
            // An empty project list skips the batch and counts as success.
            if (!string.IsNullOrEmpty(newSql))
            {
                int intCount = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(newSql);
                // Zero or fewer rows restores the released links and returns failure, so the unit
                // registration below is reached only after success.
                if (intCount > 0)
                {
                    rnt.success = true;
                    rnt.msg = "合同修改成功";
                }
                else
                {
                    string reSql = string.Empty;
                    string[] projectList = projects.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string ss in projectList)
                    {
                        reSql += string.Format("insert into PROJECTCONTRACTRELATION (contractid,PROJECTID) values('{0}','{1}')   ", SqlText(ci.ID), ss);
                        reSql += string.Format(@"  update projectbaseinfo set ISINCONTRACT='是' where id='" + ss + @"'  ");
                    }
                    int reCount = string.IsNullOrEmpty(reSql) ? 0 : DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(reSql);
                    if (reCount < 0)
                    {
                        return new Rnt("数据库出大问题了,请联系管理员");
                    }
                    return new Rnt("修改失败");
                }
            }
            else
            {
                rnt.success = true;
                rnt.msg = "合同修改成功";
            }
            //修改合同时也根据单位名称创建该单位
            string msg = "";
            // Runs after the links are settled; a registration failure replaces the success
            // message but leaves success true.
            if (ci.CONTRACTTYPE == "施工" || ci.CONTRACTTYPE == "监理")
            {
                int result = InsertOneOrgInfo(ci.CONSUNIT, ci.CONTRACTTYPE, out msg);
                if (result < 1){
                    rnt.msg = msg;
                }
            }
            return rnt;
        }

        /// <summary>
        /// 删除合同
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Rnt DelContract(string id)
        {
            Rnt rnt = new Rnt();
            //如果合同匹配了审计任务 则不让删
            string msg = "";

            // A contract that has audit rows in RENRILINBAGAUDIT cannot be deleted; the check runs
            // before anything is changed.
            string sql = string.Format("select count(1) from RENRILINBAGAUDIT where contractid='{0}'", SqlText(id));
            int count = Convert.ToInt32(DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql).Rows[0][0]);
            if (count > 0)
            {
                return new Rnt("该合同已经审计,无法删除");
            }
            //如果有收付款记录的话，也不让删
            sql = string.Format(@"select t1.* from dbo.PROJECTRECEIPTRECORD t1,dbo.CONTRACTBASCINFO t2
                                    where t1.CONTRACTNUM = t2.CONTRACTNUM and t2.ID = '{0}'",SqlText(id));
            // Receipt and payment records refer to the contract by CONTRACTNUM, so they are found
            // through a join on that number rather than on the id.
            int receipt = DatabaseHelper.BusinessDBInstance.GetRecordCount(sql,ref msg);
            sql = string.Format(@"select t1.* from dbo.PROJECTPAYRECORD t1,dbo.CONTRACTBASCINFO t2
                                    where t1.CONTRACTNUM = t2.CONTRACTNUM and t2.ID = '{0}'", SqlText(id));
            int pay = DatabaseHelper.BusinessDBInstance.GetRecordCount(sql, ref msg);
            // Any receipt or payment record blocks the delete.
            if (receipt > 0 ||pay > 0)
            {
                return new Rnt("该合同有收付款记录,无法删除");
            }





            // Releases the project links and ISINCONTRACT flags before the contract row is
            // removed.
            string quary = string.Format(@"   select c.id,c.projectid from CONTRACTBASCINFO a ,PROJECTBASEINFO b ,PROJECTCONTRACTRELATION c where 
               a.id=c.contractid and b.id= c.projectid and a.id='{0}'", SqlText(id));
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(quary);
            string ids = string.Empty;
            string projects = string.Empty;
            foreach (DataRow da in dt.Rows)
            {
                ids += da["id"].ToString() + ",";
                projects += da["projectid"].ToString() + ",";
            }
            if (!string.IsNullOrEmpty(projects) && !string.IsNullOrEmpty(ids))
            {
                string fsql = @"update PROJECTBASEINFO set ISINCONTRACT='否' where id in (" + projects.Substring(0, projects.Length - 1) + ")";
                int f = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(fsql);
                string dsql = @"delete PROJECTCONTRACTRELATION where id in (" + ids.Substring(0, ids.Length - 1) + ")";
                int d = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(dsql);
                if (f < 0 || d < 0)
                {
                    return new Rnt("合同删除出错了");
                }
            }

            // Each step below returns failure on a negative count, but steps already done stay
            // done.
            quary = string.Format(@"delete CONTRACTBASCINFO where id='{0}'", SqlText(id));
            int ss = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(quary);
            if (ss < 0)
            {
                return new Rnt("合同删除出错了");
            }

            // Removes the bag–contract row so the bag's edit flag no longer counts this contract.
            quary = string.Format("delete from PROJECTBAGCONTRACTRELATION where contractid='{0}'", SqlText(id));
            ss = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(quary);

            if (ss < 0)
            {
                return new Rnt("合同删除出错了");
            }
            rnt.success = true;
            return rnt;
        }


        #endregion


        /// <summary>
        /// 获取所有数据表信息
        /// </summary>
        /// <param name="queyrStr"></param>
        /// <param name="pageIndex">页码</param>
        /// <param name="pageSize">每页条数</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序</param>
        /// <returns></returns>
        string paging(string queyrStr, int pageIndex, int pageSize, string sortFields, string direction)
        {
            // sortFields and direction are placed into ORDER BY as text, so they are checked
            // first; a bad value throws ArgumentException instead of producing SQL.
            CheckOrderBy(sortFields, direction);
            // Skips the first (pageIndex-1)*pageSize ids in sort order and takes the next pageSize
            // rows; pageIndex 3 with pageSize 20 skips 40 ids and returns rows 41 to 60. The inner
            // query must expose an id column, and pageIndex must be at least 1, since a negative
            // TOP is rejected by SQL Server.
            string newQueryStr = string.Format(@"SELECT TOP {2} *
                                        FROM ({0}) a
                                        WHERE id NOT IN
                                        (SELECT TOP {1} id FROM ({0}) b ORDER BY {3} {4})
                                        ORDER BY {3} {4}", queyrStr, (pageIndex - 1) * pageSize, pageSize,
                                               sortFields, direction);
            return newQueryStr;
        }


        /// <summary>
        /// Throws when sortFields is blank. Each comma piece must be a word or table.column,
        /// optionally followed by asc or desc, so "a.ITEMNAME desc, id" passes and "id+1" throws.
        /// direction may be blank or exactly asc or desc, in any letter case.
        /// </summary>
        private static void CheckOrderBy(string sortFields, string direction)
        {
            if (string.IsNullOrWhiteSpace(sortFields))
            {
                throw new ArgumentException("sortFields");
            }
            foreach (string field in sortFields.Split(','))
            {
                if (!Regex.IsMatch(field, @"^\s*\w+(\.\w+)?(\s+(asc|desc))?\s*$", RegexOptions.IgnoreCase))
                {
                    throw new ArgumentException("sortFields");
                }
            }
            if (!string.IsNullOrWhiteSpace(direction) && !Regex.IsMatch(direction, @"^\s*(asc|desc)\s*$", RegexOptions.IgnoreCase))
            {
                throw new ArgumentException("direction");
            }
        }

        /// <summary>
        /// 查询记录条数
        /// </summary>
        /// <param name="queyrStr"></param>
        /// <returns></returns>
        int QueryCount(string queyrStr)
        {
            // Counts the rows of the whole filter query by wrapping it as a derived table; SQL
            // Server requires the alias tb for that. The first cell of the single result row is
            // the count.
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable("select count(1) from (" + queyrStr + ") tb ");
            return Convert.ToInt32(dt.Rows[0][0]);
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        static string SqlText(object value)
        {
            // Null becomes an empty string; any other value is turned into text with each single
            // quote doubled, so "a'b" becomes "a''b" and stays inside one quoted SQL literal.
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }




        #region 工程包材料

        /// <summary>
        /// 插入工程包材料表
        /// </summary>
        /// <param name="bm"></param>
        /// <returns></returns>
        public int InsertProjectBagMaterial(ProjectBagMaterial bm)
        {
            // ITEMID, MATERIALID and ISUSED are written as bare numbers; only SUPPLIER is quoted
            // and escaped.
            string sql = string.Format("insert into PROJECTBAGMATERIAL (ITEMID,MATERIALID,ISUSED,SUPPLIER) values({0},{1},{2},'{3}')",
                bm.ITEMID, bm.MATERIALID, bm.ISUSED, SqlText(bm.SUPPLIER));
            int count = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql);
            return count;
        }

        /// <summary>
        /// 删除工程包材料表
        /// </summary>
        /// <param name="itemid">当前项目编号</param>
        /// <returns></returns>
        public int DeleteProjectBagMaterial(int itemid)
        {
            // Removes every material row of the bag and returns how many were removed.
            string sql = "delete PROJECTBAGMATERIAL where itemid = " + itemid;
            int count = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql);
            return count;
        }

        /// <summary>
        /// 获取工程包材料库明细
        /// </summary>
        /// <param name="itemID"></param>
        /// <param name="materialType"></param>
        /// <param name="materialSubType"></param>
        /// <param name="spec"></param>
        /// <returns></returns>
        public List<ProjectBagLibMaterial> ProjectBagLibMaterial(string itemID,
            string materialType, string materialSubType, string spec)
        {
            // The left join lists every material in the library; ISUSED and ITEMID are filled only
            // for materials linked to this bag and are NULL for the rest.
            string sql = @"select a.*,b.ISUSED,b.ITEMID from PROJECTMATERIALS a 
                        left join (select t1.*,t2.MaterialID,t2.ISUSED,t2.ITEMID
                        from PROJECTMATERIALS t1,PROJECTBAGMATERIAL t2 where t1.ID = t2.MaterialID and t2.ITEMID='{0}') b
                        on a.ID = b.MaterialID where 1=1";
            string sql2 = string.Format(sql, SqlText(itemID));

            // Each non-empty filter adds an exact match on the library table; "where 1=1" lets
            // every filter start with "and".
            if (!string.IsNullOrEmpty(materialType))
            {
                sql2 += " and a.MaterialType = '" + SqlText(materialType) + "'";
            }
            if (!string.IsNullOrEmpty(materialSubType))
            {
                sql2 += " and a.MaterialSubType = '" + SqlText(materialSubType) + "'";
            }
            if (!string.IsNullOrEmpty(spec))
            {
                sql2 += " and a.Spec = '" + SqlText(spec) + "'";
            }
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql2);
            List<ProjectBagLibMaterial> pmList = new List<ProjectBagLibMaterial>();
            // An empty result returns null, not an empty list, so callers must test for null.
            if (dt == null || dt.Rows.Count < 1)
            {
                return null;
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow drp = dt.Rows[i];
                ProjectBagLibMaterial bbm = new ProjectBagLibMaterial();
                // NULL values from unlinked materials become 0, so ITEMID 0 and ISUSED 0 mark a
                // material not used by this bag.
                bbm.ITEMID = Convert.ToInt32(Convert.IsDBNull(drp["ITEMID"]) ? 0 : drp["ITEMID"]);
                bbm.MATERIALID = Convert.ToInt32(Convert.IsDBNull(drp["ID"]) ? 0 : drp["ID"]);
                bbm.ISUSED = Convert.ToInt32(Convert.IsDBNull(drp["ISUSED"]) ? 0 : drp["ISUSED"]);
                bbm.SUPPLIER = drp["SUPPLIER"].ToString();

                bbm.MATERIALTYPE = drp["MATERIALTYPE"].ToString();
                bbm.MATERIALSUBTYPE = drp["MATERIALSUBTYPE"].ToString();
                bbm.SPEC = drp["SPEC"].ToString();
                bbm.PRICE = drp["PRICE"].ToString();
                bbm.REMARK = drp["REMARK"].ToString();

                pmList.Add(bbm);
            }
            return pmList;
        }

        /// <summary>
        /// 更新工程包材料表是否使用
        /// </summary>
        /// <param name="itemID"></param>
        /// <param name="materialID"></param>
        /// <param name="supplier"></param>
        /// <returns></returns>
        public Rnt UpdateMaterialUsed(string itemID, string materialID, string supplier)
        {
            Rnt rnt = new Rnt();
            try
            {
                // Toggles use: an existing link for this bag and material is deleted, and a
                // missing one is inserted with ISUSED 1 and the given supplier.
                string sql = string.Format(@"select * from dbo.PROJECTBAGMATERIAL
                                    where ITEMID='{0}' and MATERIALID='{1}'", SqlText(itemID), SqlText(materialID));
                string msg = "";
                int count = DatabaseHelper.BusinessDBInstance.GetRecordCount(sql, ref msg);
                if (count > 0)
                {
                    sql = string.Format(@"Delete from dbo.PROJECTBAGMATERIAL
                                    where ITEMID='{0}' and MATERIALID='{1}'", SqlText(itemID), SqlText(materialID));
                }
                else
                {
                    sql = string.Format(@"insert into dbo.PROJECTBAGMATERIAL 
                            (ITEMID,MATERIALID,ISUSED,SUPPLIER) values 
                            ('{0}','{1}',1,'{2}')", SqlText(itemID), SqlText(materialID), SqlText(supplier));
                }
                count = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql);
                // A count above zero means the delete or insert took effect.
                if (count > 0)
                {
                    rnt.success = true;
                    rnt.msg = "更新该项目材料使用情况成功！";
                    return rnt;
                }
                rnt.success = false;
                rnt.msg = "更新该项目材料使用情况失败！";
                return rnt;
            }
            catch (Exception ex)
            {
                rnt.success = false;
                // The full exception text is returned in msg with success set to false.
                rnt.msg = ex.ToString();
                return rnt;
            }
            
            
        }



        /// <summary>
        /// 根据单位名称添加该单位
        /// </summary>
        /// <param name="eName">单位名称</param>
        /// <param name="type">类型</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns> int</returns>
        public int InsertOneOrgInfo(string eName, string type,out string errMsg)
        {
            // Registers a contracting unit under the level-1 group for its type: it finds the
            // parent group's id, returns 1 when a level-2 group of that name already sits under
            // it, and otherwise calls the stored procedure INSERTONEORGINFO. Returns 1 on success
            // or when the unit exists, and 0 on failure with errMsg set.
            errMsg = "";
            string sql = "select 机构ID from flow_groups where 名称 = '{0}' and 类型 = 1 and 级别 = 1";
            if (type == "施工")
            {
                sql = string.Format(sql, "施工单位");
            }
            else if (type == "监理")
            {
                
              sql = string.Format(sql, "监理单位");
            }
            //在这去找到该单位的PID机构ID
            object opr = DatabaseHelper.BusinessDBInstance.ExecuteScalar(sql,out errMsg);
            // Any error text from the lookup is taken to mean the parent group is missing, and the
            // method returns 0 with its own message.
            if (errMsg != "")
            {
                //这里异常都没有能找到 可能没有这样的单位信息建立
                errMsg = "施工单位或者监理单位不存在，请添加";
                return 0;
            }
            //在这找到这个单位的PID后需要判断去找是否存在施工或监理单位名称为输入的
            //如果存在的话就不需要添加机构
            sql = string.Format("select * from flow_groups where 名称 = '{0}' and 类型 = 1 and 级别 = 2 and 编码 like '1-{1}-%'", SqlText(eName), opr.ToString());

            if (DatabaseHelper.BusinessDBInstance.GetRecordCount(sql,ref errMsg) > 0)
            {
                // Callers only read errMsg when the result is below 1, so this message is not
                // shown by them.
                errMsg = "该单位已经存在";
                return 1;
            }
            //需要添加新机构 执行存储过程
            List<System.Data.Common.DbParameter> dparam = new List<System.Data.Common.DbParameter>();
            // The procedure call goes through Robot.DatabaseHelper.Instance rather than
            // BusinessDBInstance, and each parameter is built with the size the procedure takes.
            System.Data.Common.DbParameter iename = Robot.DatabaseHelper.Instance.Oper.GetStringDbParameter("iename", 100);
            iename.Value = eName;
            dparam.Add(iename);

            System.Data.Common.DbParameter iecode = Robot.DatabaseHelper.Instance.Oper.GetStringDbParameter("iecode",20);
            iecode.Value = "";
            dparam.Add(iecode);
            //固定城市名称
            System.Data.Common.DbParameter icityname = Robot.DatabaseHelper.Instance.Oper.GetStringDbParameter("icityname",50);
            icityname.Value = "示例市";
            dparam.Add(icityname);
            System.Data.Common.DbParameter idescr = Robot.DatabaseHelper.Instance.Oper.GetStringDbParameter("idescr",2000);
            idescr.Value = "";
            dparam.Add(idescr);
            System.Data.Common.DbParameter icomment = Robot.DatabaseHelper.Instance.Oper.GetStringDbParameter("icomment",100);
            icomment.Value = "";
            dparam.Add(icomment);
            System.Data.Common.DbParameter iorder = Robot.DatabaseHelper.Instance.Oper.GetIntDbParameter("iorder");
            iorder.Value = 999;
            dparam.Add(iorder);
            System.Data.Common.DbParameter ivisible = Robot.DatabaseHelper.Instance.Oper.GetStringDbParameter("ivisible",50);
            ivisible.Value = "工程管理";
            dparam.Add(ivisible);
            //PID机构ID
            System.Data.Common.DbParameter pid = Robot.DatabaseHelper.Instance.Oper.GetStringDbParameter("pid",50);
            // The parent group id found above links the new unit under the group for its type.
            pid.Value = opr.ToString();
            dparam.Add(pid);
            System.Data.Common.DbParameter oRtn = Robot.DatabaseHelper.Instance.Oper.GetIntDbParameter("oRtn");
            // oRtn is given the parent id as its starting value.
            oRtn.Value = opr.ToString();
            dparam.Add(oRtn);

            int count = Robot.DatabaseHelper.Instance.ParameterExecuteNoQuery("INSERTONEORGINFO", dparam, System.Data.CommandType.StoredProcedure, out errMsg);
            // Fewer than one affected row returns 0 with a message that CreateContract and
            // UpdateContract place into their result.
            if (count < 1)
            {
                errMsg = "合同创建成功，但承包单位新建失败";
                return 0;
            }
            // On success errMsg is cleared so callers see no error text.
            errMsg = "";
            return 1;
        }
        #endregion

    }
}
