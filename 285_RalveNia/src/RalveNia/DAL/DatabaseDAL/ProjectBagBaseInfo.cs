/*
 * Reads and writes project bags (工程包), marks stored in PROJECTTENDERS, contracts and bag materials
 * in the business database reached through DatabaseHelper.BusinessDBInstance, building every
 * statement as SQL text in which each string value is passed through SqlText. A project's
 * membership in a bag, mark or contract is kept in two places that the create, update and delete
 * methods change together: a row in a relation table (PROJECTRELATEBAG, PROJECTMARKRELATION,
 * PROJECTCONTRACTRELATION) and a '是'/'否' flag on PROJECTBASEINFO (isinbag, isinmark,
 * ISINCONTRACT). Paged list methods send one base query to paging for the rows of a page and to
 * QueryCount for the total. Rows become model objects through Mapper.ToEnity, except in the
 * material query, which maps its columns by hand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalveNia.DAL.IDAL;
using RalveNia.DAL.Model;
using RalveNia.DAL.DBUtility;
using System.Data;
using System.Text.RegularExpressions;

namespace RalveNia.DAL.DatabaseDAL
{
    /// <summary>
    /// Holds no fields, so each call stands alone. Multi-step writes are sent as separate
    /// ExecuteNonQuery calls, and on a failed step the methods run compensating statements to put
    /// the rows and flags back.
    /// </summary>
    public class ProjectBagBaseInfo : IProjectBagBaseInfo
    {
        #region 工程包查询
        /// <summary>
        /// A project counts as free while isinbag is anything but '是', or is null. The inner join
        /// to RENRILINEARLY on PROJECTNUM leaves out projects with no row there, and gives one
        /// result per matching row, so a project with two such rows appears twice. Because of
        /// select *, columns of both tables reach Mapper.ToEnity.
        /// </summary>
        public List<ProjectBaseInfo> GetProjectList()
        {
            string queryStr = "select * from PROJECTBASEINFO t1, RENRILINEARLY t2 where (isinbag !='是' or isinbag is null) and t1.PROJECTNUM = t2.PROJECTNUM";
            //查询工程包下所有的工程项目
            DataTable projectDt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(queryStr);
            //projectBaseInfoList包含项目的所有详细信息，对应于表PROJECTBASEINFO
            List<ProjectBaseInfo> projectBaseInfoList = new List<ProjectBaseInfo>();
            //逐条给每个项目赋值赋值
            for (int i = 0; i < projectDt.Rows.Count; i++)
            {
                ProjectBaseInfo projectBaseInfo = (ProjectBaseInfo)(Mapper.ToEnity(projectDt.Rows[i], typeof(ProjectBaseInfo)));
                //将每个projectBaseInfo存储到List列表中
                projectBaseInfoList.Add(projectBaseInfo);
            }
            //最后返回list列表
            return projectBaseInfoList;
        }
        #endregion

        #region 工程包管理

            #region 工程包的增删改查操作
        /// <summary>
        /// Inserts the bag header, links every project listed in SUBPROJECT and marks each as in a
        /// bag. Any failure after the header exists is undone by deleting the header and its
        /// related rows. The returned Rnt carries success and a message instead of throwing.
        /// </summary>
        public Rnt CreateProjectBag(Model.ProjectBagBaseInfo pbbi)
        {
            Rnt rnt = new Rnt();
            string id = string.Empty;
            // SUBPROJECT is a comma-separated list of project ids, for example "12,15," splits
            // into "12", "15" and "". Empty pieces are skipped below. This Split runs before the
            // try block, so a null SUBPROJECT throws to the caller before anything is written.
            string[] subPrs = pbbi.SUBPROJECT.Split(',');

            try
            {
                // The insert and SELECT SCOPE_IDENTITY() go in one batch, so the single cell of
                // the result is the identity of the header row this batch just inserted.
                string queryStr = string.Format("insert into PROJECTBAGBASCINFO (ITEMNAME,SUBPROJECT,APPROVALNUM,PROJECTBUDGET,ITEMTYPE) values ('{0}','{1}','{2}','{3}','{4}')" +
                "  SELECT SCOPE_IDENTITY()", SqlText(pbbi.ITEMNAME), SqlText(pbbi.SUBPROJECT), SqlText(pbbi.APPROVALNUM), SqlText(pbbi.PROJECTBUDGET), SqlText(pbbi.ITEMTYPE));
                DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(queryStr);
                // id is kept as text and reused, unquoted by SqlText, in every later statement. If
                // the batch returns no row, Rows[0] throws, and the catch finds id still empty, so
                // it does no cleanup.
                id = dt.Rows[0][0].ToString();

                string exSql = string.Empty;
                foreach (var item in subPrs)
                {
                    if (!string.IsNullOrEmpty(item))
                    {
                        // The relation row puts the bag id in ITEMNAME and the project's id in
                        // PROJECTNUM. The flag update matches projectbaseinfo.id, so the same
                        // value links both. All pairs are concatenated into one batch, for example
                        // two projects give four statements in one call.
                        exSql += string.Format("insert into PROJECTRELATEBAG (ITEMNAME,PROJECTNUM) values('{0}','{1}')   ", id, SqlText(item));
                        exSql += string.Format("  update projectbaseinfo set isinbag='是' where id='" + SqlText(item) + "'  ");
                    }
                }

                // flag stays 0 when no non-empty id was listed. A bag created with no projects
                // therefore passes the check below and is reported as created.
                int flag = 0;
                if (!string.IsNullOrEmpty(exSql))
                    flag = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(exSql);

                // Only a negative result from the relation batch, or a missing id, counts as
                // failure.
                if (flag >= 0 && !string.IsNullOrEmpty(id))
                {
                    rnt.success = true;
                    rnt.msg = "工程包创建成功";
                }
                else
                {
                    if (!string.IsNullOrEmpty(id))
                    {
                        // Rolls back by hand. It deletes the header, any PROJECTREPLYESTIMATE rows
                        // keyed by ITEMID, and the relation rows of this bag, then sets isinbag
                        // back to '否' for every listed project. All of this is one batch.
                        exSql = " delete PROJECTBAGBASCINFO where id='" + id + @"'  delete PROJECTREPLYESTIMATE where ITEMID='" + id + @"'   delete PROJECTRELATEBAG where ITEMNAME='" + id + "'";
                        foreach (var item in subPrs)
                        {
                            if (!string.IsNullOrEmpty(item))
                            {
                                exSql += string.Format("   update projectbaseinfo set isinbag='否' where id='" + SqlText(item) + "'   ");
                            }
                        }
                        DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(exSql);
                    }

                    rnt.success = false;
                    rnt.msg = "工程包插入有误";
                }

                return rnt;
            }
            catch
            {
                // Runs the same compensation when an exception was thrown after the identity was
                // read. An exception raised by this cleanup leaves the method, because it is not
                // caught again.
                if (!string.IsNullOrEmpty(id))
                {
                    string  exSql = "delete PROJECTBAGBASCINFO where id='" + id + @"'  delete PROJECTREPLYESTIMATE where ITEMID='" + id + @"'   delete PROJECTRELATEBAG where ITEMNAME='" + id + "'";
                    foreach (var item in subPrs)
                    {
                        if (!string.IsNullOrEmpty(item))
                        {
                            exSql += string.Format("   update projectbaseinfo set isinbag='否' where id='" + SqlText(item) + "'   ");
                        }
                    }
                    DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(exSql);
                }
                rnt.success = false;
                rnt.msg = "工程包插入有误";
                return rnt;
            }


        }

        /// <summary>
        /// Steps, in order. Update the header. Collect the existing relations whose project is not
        /// in a mark, clear their isinbag flag and delete those relations. Then insert relations
        /// for the new SUBPROJECT list and set isinbag to '是'. If a step reports a mismatch or
        /// nothing affected, the removed relations are rebuilt from expids before failure is
        /// returned.
        /// </summary>
        public Rnt UpdateProjectBag(Model.ProjectBagBaseInfo pbbi)
        {
            Rnt rnt = new Rnt();
            // A null SUBPROJECT throws here, before any statement runs.
            string[] subPrs = pbbi.SUBPROJECT.Split(',');
            string sqlStr = string.Format("update PROJECTBAGBASCINFO set ITEMNAME='{0}',SUBPROJECT='{1}',APPROVALNUM='{2}',PROJECTBUDGET='{3}',ITEMTYPE='{4}' where id='{5}'", SqlText(pbbi.ITEMNAME), SqlText(pbbi.SUBPROJECT), SqlText(pbbi.APPROVALNUM), SqlText(pbbi.PROJECTBUDGET), SqlText(pbbi.ITEMTYPE), SqlText(pbbi.ID));

            int result = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sqlStr);
            // Fewer than one affected row means no bag has this ID, so the method stops before
            // touching any relation.
            if (result < 1)
                return new Rnt("修改失败");


            // Only relations whose project has isinmark not '是' are collected. Projects already
            // placed in a mark keep their relation rows and flags through the update.
            string queryStr = @"select c.id,c.projectnum from PROJECTBASEINFO a,PROJECTBAGBASCINFO b,PROJECTRELATEBAG c
                              where a.id=c.projectnum and b.id=c.itemname and b.id='" + SqlText(pbbi.ID) + "' and (a.isinmark!='是' or a.isinmark is null)";

            //查询工程包下所有的工程项目
            DataTable itemIdDt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(queryStr);

            // exids collects relation row ids and expids the matching project ids, each with a
            // trailing comma, for example "4,9," and "12,15,". Substring drops the last comma when
            // they are placed in an IN list.
            string exids = string.Empty;
            string expids = string.Empty;
            foreach (DataRow dataRow in itemIdDt.Rows)
            {
                exids += dataRow["id"].ToString() + ",";
                expids += dataRow["projectnum"].ToString() + ",";
            }

            if (!string.IsNullOrEmpty(expids) && !string.IsNullOrEmpty(exids))
            {
                // The ids come from the database and are placed in the IN list without quotes.
                string exSql = @"update PROJECTBASEINFO set isinbag='否' where id in (" + expids.Substring(0, expids.Length - 1) + ")";
                int dSuc1 = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(exSql);

                exSql = @"delete PROJECTRELATEBAG where id in (" + exids.Substring(0, exids.Length - 1) + ")";
                int dSuc2 = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(exSql);

                //这种德性两个是要相等的
                if (dSuc1 < 0 || dSuc2 < 0)
                {
                    return new Rnt("修改失败");
                }
                // dSuc1 counts flags cleared and dSuc2 counts relations deleted. One of each per
                // project means they should match. If they differ and something was deleted, the
                // old pairs are re-inserted and the method reports failure without applying the
                // new list. For example, 2 relations deleted and 1 flag cleared rebuilds both
                // relation rows and sets both flags back to '是'.
                if (dSuc1 != dSuc2 && dSuc2 > 0)
                {
                    exSql = string.Empty;

                    string[] ids = expids.Substring(0, expids.Length - 1).Split(',');
                    foreach (var item in ids)
                    {
                        if (!string.IsNullOrEmpty(item))
                        {
                            exSql += string.Format("insert into PROJECTRELATEBAG (ITEMNAME,PROJECTNUM) values('{0}','{1}')   ", SqlText(pbbi.ID), item);
                            exSql += string.Format("  update projectbaseinfo set isinbag='是' where id='" + item + "'  ");
                        }
                    }

                    // A negative count from the restore batch gets a separate message, because the
                    // old links may now be missing.
                    int is3suc = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(exSql);
                    if (is3suc < 0)
                    {
                        return new Rnt("数据库出大问题了,请联系管理员");
                    }

                    return new Rnt("修改失败");
                }
            }


            // Built the same way as in CreateProjectBag, with empty pieces of SUBPROJECT skipped.
            string exSqlInsert = string.Empty;
            foreach (var item in subPrs)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    exSqlInsert += string.Format("insert into PROJECTRELATEBAG (ITEMNAME,PROJECTNUM) values('{0}','{1}')   ", SqlText(pbbi.ID), SqlText(item));
                    exSqlInsert += string.Format("  update projectbaseinfo set isinbag='是' where id='" + SqlText(item) + "'  ");
                }
            }
            if (!string.IsNullOrEmpty(exSqlInsert))
            {
                int suc = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(exSqlInsert);

                // The count is summed over the whole insert-and-update batch, so any positive
                // value is taken as success.
                if (suc > 0)
                {
                    rnt.success = true;
                    rnt.msg = "工程包修改成功";
                }
                else
                {
                    string exSql = string.Empty;
                    // RemoveEmptyEntries drops the trailing comma piece. When expids is empty, no
                    // restore statement is built, is3suc stays 0, and only the failure message is
                    // returned.
                    string[] ids = expids.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var item in ids)
                    {
                        if (!string.IsNullOrEmpty(item))
                        {
                            exSql += string.Format("insert into PROJECTRELATEBAG (ITEMNAME,PROJECTNUM) values('{0}','{1}')   ", SqlText(pbbi.ID), item);
                            exSql += string.Format("  update projectbaseinfo set isinbag='是' where id='" + item + "'  ");
                        }
                    }

                    int is3suc = string.IsNullOrEmpty(exSql) ? 0 : DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(exSql);
                    if (is3suc < 0)
                    {
                        return new Rnt("数据库出大问题了,请联系管理员");
                    }

                    return new Rnt("修改失败");
                }
            }
            else
            {
                // An empty new list is a success. The bag then keeps only its projects that are in
                // a mark.
                rnt.success = true;
                rnt.msg = "工程包修改成功";
            }

            return rnt;
        }

        #endregion

        /// <summary>
        /// ProjectBagName is matched as a substring. An empty name gives like '%%', which matches
        /// every non-null ITEMNAME. The same unpaged queryStr goes to paging for the page and to
        /// QueryCount for totalRcdNum, and pageIndex is returned unchanged as currentPageIndex.
        /// </summary>
        public QueryProjectBagBaseInfoResult GetProjectBagList(string ProjectBagName, int pageIndex, int pageSize, string sortFields, string direction)
        {
            string queryStr = @"select a.id,a.ITEMName,a.SUBPROJECT,a.APPROVALNUM,PROJECTBUDGET,ITEMTYPE
                                    from PROJECTBAGBASCINFO a  where  a.itemname like '%" + SqlText(ProjectBagName) + "%'";
            //分页查询满足条件的内容
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(paging(queryStr, pageIndex, pageSize, sortFields, direction));
            List<Model.ProjectBagBaseInfo> projectBaseInfoList = new List<Model.ProjectBagBaseInfo>();
            //逐条给每个项目赋值赋值
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                Model.ProjectBagBaseInfo projectBaseInfo = (Model.ProjectBagBaseInfo)(Mapper.ToEnity(dt.Rows[i], typeof(Model.ProjectBagBaseInfo)));
                //将每个projectBaseInfo存储到List列表中
                projectBaseInfoList.Add(projectBaseInfo);
            }
            return new QueryProjectBagBaseInfoResult
            {
                projectBaseInfoList = projectBaseInfoList,
                currentPageIndex = pageIndex,
                totalRcdNum = QueryCount(queryStr)
            };
        }

        #endregion

        #region 工程包管理

        /// <summary>
        /// Same filter and paging as GetProjectBagList, but selects every column and maps each row
        /// to ProjectBagInfo.
        /// </summary>
        public QueryProjectBagInfoMngResult GetProjectBagMngList(string ProjectBagName, int pageIndex, int pageSize, string sortFields, string direction)
        {
            string queryStr = @"select * from PROJECTBAGBASCINFO a where a.ITEMNAME like '%" + SqlText(ProjectBagName) + "%'";
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(paging(queryStr, pageIndex, pageSize, sortFields, direction));
            List<ProjectBagInfo> projectBaseInfoList = new List<ProjectBagInfo>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                ProjectBagInfo projectBaseInfo = (ProjectBagInfo)(Mapper.ToEnity(dt.Rows[i], typeof(ProjectBagInfo)));
                projectBaseInfoList.Add(projectBaseInfo);
            }
            return new QueryProjectBagInfoMngResult
            {
                projectBaseInfoMngList = projectBaseInfoList,
                currentPageIndex = pageIndex,
                totalRcdNum = QueryCount(queryStr)
            };
        }


        /// <summary>
        /// Takes a comma-separated id list and returns the number of bag headers deleted, or -1
        /// when no usable id is given.
        /// </summary>
        public int DeleteProjectBagInfo(string idArray)
        {
            string sql = "";
            if (!string.IsNullOrWhiteSpace(idArray))
            {
                List<string> ids = new List<string>();
                foreach (string part in idArray.Split(','))
                {
                    // Strips spaces and single quotes around each piece before quoting it again.
                    // For example, " '3', 5 ,," yields '3' and '5', and the empty pieces are
                    // dropped.
                    string idValue = part.Trim().Trim('\'').Trim();
                    if (!string.IsNullOrEmpty(idValue))
                    {
                        ids.Add("'" + SqlText(idValue) + "'");
                    }
                }
                if (ids.Count == 0)
                {
                    return -1;
                }
                // The flag reset reads PROJECTRELATEBAG through a subquery, so it must come before
                // the delete of those relation rows in this batch. In the other order, no project
                // would be found to reset.
                string relSql = string.Format("update projectbaseinfo set isinbag='否' where id in (select PROJECTNUM from PROJECTRELATEBAG where ITEMNAME in ({0}))  delete PROJECTRELATEBAG where ITEMNAME in ({0})", string.Join(",", ids.ToArray()));
                // The count from this batch is not used. The return value reflects only the header
                // delete.
                DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(relSql);
                sql = string.Format("delete from PROJECTBAGBASCINFO where ID in ({0})", string.Join(",", ids.ToArray()));

                int result = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql);

                return result;
            }
            else
            {
                return -1;
            }
        }
        #endregion

        #region 键值查询
        /// <summary>
        /// Returns the projects linked to the given mark through PROJECTMARKRELATION.
        /// sysdatadictionary d has no join condition, so each project row is repeated once for
        /// every dictionary row, each time with that row's nodevalue.
        /// </summary>
        public List<ProjectBaseInfo> GetProjectInMarkList(string MarkId)//mark相关工程列表
        {
            string queryStr = string.Format(@" select b.*,d.nodevalue from PROJECTTENDERS a,PROJECTBASEINFO b,
                              PROJECTMARKRELATION c ,sysdatadictionary d  where a.id=c.markid and c.projectid=b.id AND A.ID='{0}'  ", SqlText(MarkId));

            DataTable projectDt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(queryStr);

            //projectBaseInfoList包含项目的所有详细信息，对应于表PROJECTBASEINFO
            List<ProjectBaseInfo> projectBaseInfoList = new List<ProjectBaseInfo>();

            //逐条给每个项目赋值赋值
            for (int i = 0; i < projectDt.Rows.Count; i++)
            {
                ProjectBaseInfo projectBaseInfo = (ProjectBaseInfo)(Mapper.ToEnity(projectDt.Rows[i], typeof(ProjectBaseInfo)));

                //将每个projectBaseInfo存储到List列表中
                projectBaseInfoList.Add(projectBaseInfo);
            }

            //最后返回list列表
            return projectBaseInfoList;
        }

        /// <summary>
        /// Returns the projects linked to the given contract through PROJECTCONTRACTRELATION, with
        /// the project columns only.
        /// </summary>
        public List<ProjectBaseInfo> GetProjectInContractList(string ContractId)//合同相关工程列表
        {
            string queryStr = string.Format(@"select b.* from CONTRACTBASCINFO a,PROJECTBASEINFO b,
                              PROJECTCONTRACTRELATION c where a.id=c.contractid and c.projectid=b.id AND A.ID='{0}'   ", SqlText(ContractId));

            DataTable projectDt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(queryStr);

            //projectBaseInfoList包含项目的所有详细信息，对应于表PROJECTBASEINFO
            List<ProjectBaseInfo> projectBaseInfoList = new List<ProjectBaseInfo>();

            //逐条给每个项目赋值赋值
            for (int i = 0; i < projectDt.Rows.Count; i++)
            {
                ProjectBaseInfo projectBaseInfo = (ProjectBaseInfo)(Mapper.ToEnity(projectDt.Rows[i], typeof(ProjectBaseInfo)));

                //将每个projectBaseInfo存储到List列表中
                projectBaseInfoList.Add(projectBaseInfo);
            }

            //最后返回list列表
            return projectBaseInfoList;
        }
        /// <summary>
        /// 键值查询
        /// </summary>
        /// <param name="ProjectBagId"></param>
        /// <param name="QueryObject"></param>
        /// <returns></returns>
        public List<ProjectBaseInfo> GetProjectInBagList(string ProjectBagId, string QueryObject)
        {
            // All three branches return projects related to the bag and flagged isinbag '是'. They
            // differ only in which other membership must still be free.
            string queryStr = string.Empty;

            // The test is an exact, case-sensitive string compare. "Mark" keeps projects not yet
            // in a mark, and "Contract" keeps those not yet in a contract. Any other value, null
            // included, keeps only projects free of both.
            if (QueryObject == "Mark")
            {
                queryStr = string.Format(@"  select b.* from PROJECTBAGBASCINFO a,PROJECTRELATEBAG c,projectbaseinfo b where a.id=c.ITEMNAME and c.PROJECTNUM=b.id and b.isinbag='是' and (b.isinmark !='是' or b.isinmark is null ) and a.id='{0}'  ", SqlText(ProjectBagId));
            }
            else if (QueryObject == "Contract")
            {
                queryStr = string.Format(@"  select b.* from PROJECTBAGBASCINFO a,PROJECTRELATEBAG c,projectbaseinfo b where a.id=c.ITEMNAME and c.PROJECTNUM=b.id and b.isinbag='是' and (b.ISINCONTRACT !='是' or b.ISINCONTRACT is null ) and a.id='{0}'   ", SqlText(ProjectBagId));
            }
            else
            {
                queryStr = string.Format(@" select b.* from PROJECTBAGBASCINFO a,PROJECTRELATEBAG c,projectbaseinfo b where a.id=c.ITEMNAME and c.PROJECTNUM=b.id and b.isinbag='是' and a.id='{0}' and (b.ISINCONTRACT !='是' or b.ISINCONTRACT is null ) and (b.isinmark !='是' or b.isinmark is null )  ", SqlText(ProjectBagId));
            }

            //查询工程包下所有的工程项目
            DataTable projectDt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(queryStr);

            //projectBaseInfoList包含项目的所有详细信息，对应于表PROJECTBASEINFO
            List<ProjectBaseInfo> projectBaseInfoList = new List<ProjectBaseInfo>();

            //逐条给每个项目赋值赋值
            for (int i = 0; i < projectDt.Rows.Count; i++)
            {
                ProjectBaseInfo projectBaseInfo = (ProjectBaseInfo)(Mapper.ToEnity(projectDt.Rows[i], typeof(ProjectBaseInfo)));

                //将每个projectBaseInfo存储到List列表中
                projectBaseInfoList.Add(projectBaseInfo);
            }

            //最后返回list列表
            return projectBaseInfoList;
        }

        #endregion

        #region 标段管理

        /// <summary>
        /// Marks are filtered by a section name substring, and by itemid when ProjectBagId is not
        /// "". A null ProjectBagId passes that test, SqlText(null) adds nothing, and the filter
        /// becomes itemid=''.
        /// </summary>
        public QueryMarkResult GetProjectMarkList(string ProjectBagId, string MarkName, int pageIndex, int pageSize, string sortFields, string direction)
        {
            string queryStr = "select * from PROJECTTENDERS where sectionname like '%" + SqlText(MarkName) + "%' ";
            if (ProjectBagId != "")
            {
                queryStr += " and itemid='" + SqlText(ProjectBagId) + "'";
            }
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(paging(queryStr, pageIndex, pageSize, sortFields, direction));

            List<ProjectMark> markList = new List<ProjectMark>();

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                ProjectMark projectMark = (ProjectMark)(Mapper.ToEnity(dt.Rows[i], typeof(ProjectMark)));
                markList.Add(projectMark);
            }

            return new QueryMarkResult
            {
                markList = markList,
                currentPageIndex = pageIndex,
                totalRcdNum = QueryCount(queryStr)
            };
        }

        /// <summary>
        /// Follows the pattern of CreateProjectBag for PROJECTTENDERS, PROJECTMARKRELATION and
        /// isinmark, but without a try block. An exception from any statement reaches the caller.
        /// </summary>
        public Rnt CreateMark(ProjectMark pm)
        {
            string queryStr = string.Format(@"insert into PROJECTTENDERS (SECTIONNAME,ITEMID,SECTIONTYPE,SECTIONWAY,SECTIONAGENCY,
             STARTMONAD,SECTIONPRICE,PUBLICTIME,STARTTIME,AFFIRMPRICE,AFFIRMMONAD,REMARK,COSTRATE,SENDER) values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}',
             '{8}','{9}','{10}','{11}','{12}','{13}')  select SCOPE_IDENTITY()", SqlText(pm.SECTIONNAME), SqlText(pm.ITEMID), SqlText(pm.SECTIONTYPE), SqlText(pm.SECTIONWAY), SqlText(pm.SECTIONAGENCY),
                       SqlText(pm.STARTMONAD), SqlText(pm.SECTIONPRICE), SqlText(pm.PUBLICTIME), SqlText(pm.STARTTIME), SqlText(pm.AFFIRMPRICE), SqlText(pm.AFFIRMMONAD), SqlText(pm.REMARK), SqlText(pm.COSTRATE), SqlText(pm.SENDER));
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(queryStr);
            // The identity is read from the first cell of the insert batch, as in
            // CreateProjectBag.
            string id = dt.Rows[0][0].ToString();

            // Split runs after the header insert, so a null PROJECTIDLIST throws with the new mark
            // row already saved.
            string[] prIds = pm.PROJECTIDLIST.Split(',');

            string exSql = string.Empty;
            foreach (var item in prIds)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    exSql += string.Format("insert into PROJECTMARKRELATION (MARKID,PROJECTID) values('{0}','{1}')   ", id, SqlText(item));
                    exSql += string.Format("  update projectbaseinfo set isinmark='是' where id='" + SqlText(item) + "'  ");
                }
            }

            int flag = 0;
            if (!string.IsNullOrEmpty(exSql))
                flag = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(exSql);

            Rnt rnt = new Rnt();
            // A negative count from the relation batch triggers the compensation below. No listed
            // project, or any non-negative count, is success.
            if (flag >= 0 && !string.IsNullOrEmpty(id))
            {
                rnt.success = true;
                rnt.msg = "招标创建成功";
            }
            else
            {
                if (!string.IsNullOrEmpty(id))
                {
                    string exSqlDelete = " delete PROJECTTENDERS where id='" + id + @"'  delete PROJECTMARKRELATION where MARKID='" + id + @"'  ";

                    // Unlike the insert loop, this loop keeps empty pieces. Each empty piece adds
                    // an update matching id ''.
                    foreach (var item in prIds)
                    {
                        exSqlDelete += string.Format("   update projectbaseinfo set isinmark='否' where id='" + SqlText(item) + "'   ");
                    }
                    DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(exSqlDelete);
                }

                rnt.success = false;
                rnt.msg = "招标插入有误";
            }

            return rnt;
        }

        /// <summary>
        /// Same sequence as UpdateProjectBag for marks, with two differences. The header update
        /// stops only on a negative count, so an unknown ID still goes on. Every existing relation
        /// of the mark is removed, with no filter on other memberships.
        /// </summary>
        public Rnt UpdateMark(ProjectMark pm)
        {

            string[] prIds = pm.PROJECTIDLIST.Split(',');

            Rnt rnt = new Rnt();

            string sqlStr = string.Format(@" update PROJECTTENDERS set 
            SECTIONNAME='{1}',ITEMID='{2}',SECTIONTYPE='{3}',SECTIONWAY='{4}',SECTIONAGENCY='{5}',STARTMONAD='{6}',SECTIONPRICE='{7}',PUBLICTIME='{8}',STARTTIME='{9}',AFFIRMPRICE='{10}',AFFIRMMONAD='{11}',REMARK='{12}',COSTRATE='{13}',SENDER='{14}'
              where id='{0}'", SqlText(pm.ID), SqlText(pm.SECTIONNAME), SqlText(pm.ITEMID), SqlText(pm.SECTIONTYPE), SqlText(pm.SECTIONWAY), SqlText(pm.SECTIONAGENCY), SqlText(pm.STARTMONAD), SqlText(pm.SECTIONPRICE), SqlText(pm.PUBLICTIME), SqlText(pm.STARTTIME), SqlText(pm.AFFIRMPRICE), SqlText(pm.AFFIRMMONAD), SqlText(pm.REMARK), SqlText(pm.COSTRATE), SqlText(pm.SENDER));

            int result = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sqlStr);
            if (result < 0)
            {
                return new Rnt("标段更新出错了");
            }

            // The mark id is formatted into the query after SqlText escaping. All relation rows of
            // this mark are collected.
            string queryStr = @"  select c.id,c.projectid from PROJECTTENDERS a ,PROJECTBASEINFO b ,PROJECTMARKRELATION c where 
               a.id=c.markid and b.id= c.projectid and a.id='{0}'";
            queryStr = string.Format(queryStr, SqlText(pm.ID));

            //查询标段下所有的关系
            DataTable dtid = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(queryStr);

            string exids = string.Empty;  //PROJECTMARKRELATION的关系表
            string expids = string.Empty; //PROJECTBASEINFO的中的标段状态

            foreach (DataRow dataRow in dtid.Rows)
            {
                exids += dataRow["id"].ToString() + ",";
                expids += dataRow["projectid"].ToString() + ",";
            }

            if (!string.IsNullOrEmpty(expids) && !string.IsNullOrEmpty(exids))
            {
                string exSql = @"update PROJECTBASEINFO set isinmark='否' where id in (" + expids.Substring(0, expids.Length - 1) + ")";
                int dSuc1 = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(exSql);

                exSql = @"delete PROJECTMARKRELATION where id in (" + exids.Substring(0, exids.Length - 1) + ")";
                int dSuc2 = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(exSql);

                //这种德性两个是要相等的
                if (dSuc1 < 0 || dSuc2 < 0)
                {
                    return new Rnt("-");
                }
                // A mismatch between flags cleared and relations deleted restores the old pairs
                // and returns failure without applying the new list.
                if (dSuc1 != dSuc2 && dSuc2 > 0)
                {
                    exSql = string.Empty;

                    // Only the trailing comma is trimmed. Every piece here is a project id read
                    // from the database, so none are empty.
                    string[] ids = expids.Substring(0, expids.Length - 1).Split(',');
                    foreach (var item in ids)
                    {

                        exSql += string.Format("insert into PROJECTMARKRELATION (MARKID,PROJECTID) values('{0}','{1}')   ", SqlText(pm.ID), item);
                        exSql += string.Format("  update projectbaseinfo set isinmark='是' where id='" + item + "'  ");

                    }

                    int is3suc = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(exSql);
                    if (is3suc < 0)
                    {
                        return new Rnt("数据库出大问题了,请联系管理员");
                    }

                    return new Rnt("修改失败");
                }
            }
            string exSqlInsert = string.Empty;
            foreach (var item in prIds)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    exSqlInsert += string.Format("insert into PROJECTMARKRELATION (MARKID,PROJECTID) values('{0}','{1}')   ", SqlText(pm.ID), SqlText(item));
                    exSqlInsert += string.Format("  update projectbaseinfo set isinmark='是' where id='" + SqlText(item) + "'  ");
                }
            }
            if (!string.IsNullOrEmpty(exSqlInsert))
            {
                int suc = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(exSqlInsert);

                // Success needs at least one affected row across the combined insert and update
                // batch.
                if (suc > 0)
                {
                    rnt.success = true;
                    rnt.msg = "招标修改成功";
                }
                else
                {
                    string exSql = string.Empty;
                    // When the mark had no relations, no restore runs and only the failure message
                    // is returned.
                    string[] ids = expids.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var item in ids)
                    {
                        exSql += string.Format("insert into PROJECTMARKRELATION (MARKID,PROJECTID) values('{0}','{1}')   ", SqlText(pm.ID), item);
                        exSql += string.Format("  update projectbaseinfo set isinmark='是' where id='" + item + "'  ");
                    }

                    int is3suc = string.IsNullOrEmpty(exSql) ? 0 : DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(exSql);
                    if (is3suc < 0)
                    {
                        return new Rnt("数据库出大问题了,请联系管理员");
                    }

                    return new Rnt("修改失败");
                }
            }
            else
            {
                // An empty new list leaves the mark with no projects and reports success.
                rnt.success = true;
                rnt.msg = "招标修改成功";
            }
            return rnt;
        }

        /// <summary>
        /// Clears isinmark and deletes the relations of the mark first, then deletes the
        /// PROJECTTENDERS row. A mark id that matches nothing still ends with success, because only
        /// a negative count is an error.
        /// </summary>
        public Rnt DelMark(string id)
        {
            Rnt rnt = new Rnt();

            string queryStr = @"  select c.id,c.projectid from PROJECTTENDERS a ,PROJECTBASEINFO b ,PROJECTMARKRELATION c where 
               a.id=c.markid and b.id= c.projectid and a.id='{0}'";
            queryStr = string.Format(queryStr, SqlText(id));

            DataTable dtid = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(queryStr);

            string exids = string.Empty;
            string expids = string.Empty;

            foreach (DataRow dataRow in dtid.Rows)
            {
                exids += dataRow["id"].ToString() + ",";
                expids += dataRow["projectid"].ToString() + ",";
            }

            if (!string.IsNullOrEmpty(expids) && !string.IsNullOrEmpty(exids))
            {
                string exSql = @"update PROJECTBASEINFO set isinmark='否' where id in (" + expids.Substring(0, expids.Length - 1) + ")";
                int dSuc1 = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(exSql);

                exSql = @"delete PROJECTMARKRELATION where id in (" + exids.Substring(0, exids.Length - 1) + ")";
                int dSuc2 = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(exSql);

                //这种德性两个是要相等的
                if (dSuc1 < 0 || dSuc2 < 0)
                {
                    return new Rnt("标段删除出错了");
                }
            }

            string sqlStr = string.Format(" delete PROJECTTENDERS  where id='{0}'", SqlText(id));
            int result = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sqlStr);
            if (result < 0)
            {
                return new Rnt("标段删除出错了");
            }
            rnt.success = true;
            return rnt;
        }

        #endregion

        #region 合同管理

        /// <summary>
        /// ProjectBagId "" means any bag. The type filter is skipped for "", "all" and null, so any
        /// other value must match CONTRACTTYPE exactly.
        /// </summary>
        public QueryContractResult GetContractList(string ProjectBagId, string ContractName, int pageIndex, int pageSize, string sortFields, string direction, string ContractType)
        {
            string queryStr = "select * from CONTRACTBASCINFO where contractname like '%" + SqlText(ContractName) + "%'";
            if (ProjectBagId != "")
            {
                queryStr += " and Itemid='" + SqlText(ProjectBagId) + "'";
            }

            if (ContractType != "" && ContractType != "all" && !string.IsNullOrEmpty(ContractType))
            {
                queryStr += " and CONTRACTTYPE='" + SqlText(ContractType) + "'";

            }
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(paging(queryStr, pageIndex, pageSize, sortFields, direction));

            List<ContractInfo> contractList = new List<ContractInfo>();

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                ContractInfo contractInfo = (ContractInfo)(Mapper.ToEnity(dt.Rows[i], typeof(ContractInfo)));
                contractList.Add(contractInfo);
            }

            return new QueryContractResult
            {
                contractList = contractList,
                currentPageIndex = pageIndex,
                totalRcdNum = QueryCount(queryStr)
            };
        }

        /// <summary>
        /// Follows the pattern of CreateMark for CONTRACTBASCINFO, PROJECTCONTRACTRELATION and
        /// ISINCONTRACT: insert the header, read its identity, link the listed projects and undo
        /// all of it if the relation batch fails.
        /// </summary>
        public Rnt CreateContract(ContractInfo ci)
        {
            string queryStr = string.Format(@"insert into CONTRACTBASCINFO (CONTRACTNAME,CONTRACTNUM,CONTRACTTYPE,CONSUNIT
            ,CONTRACTATTACH,CONTRACTPRICE,SIGNTIME,CONTRACTFUNDTYPE,REMARK,ITEMID,sender) values ('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}')  select SCOPE_IDENTITY()", SqlText(ci.CONTRACTNAME), SqlText(ci.CONTRACTNUM), SqlText(ci.CONTRACTTYPE), SqlText(ci.CONSUNIT)
           , SqlText(ci.CONTRACTATTACH), SqlText(ci.CONTRACTPRICE), SqlText(ci.SIGNTIME), SqlText(ci.CONTRACTFUNDTYPE), SqlText(ci.REMARK), SqlText(ci.ITEMID), SqlText(ci.SENDER));

            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(queryStr);

            string[] prIds = ci.PROJECTIDLIST.Split(',');

            string id = dt.Rows[0][0].ToString();

            string exSql = string.Empty;
            foreach (var item in prIds)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    exSql += string.Format("insert into PROJECTCONTRACTRELATION (CONTRACTID,PROJECTID) values('{0}','{1}')   ", id, SqlText(item));
                    exSql += string.Format("  update projectbaseinfo set ISINCONTRACT='是' where id='" + SqlText(item) + "'  ");
                }
            }

            int flag = 0;
            if (!string.IsNullOrEmpty(exSql))
                flag = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(exSql);

            Rnt rnt = new Rnt();
            // The same rule as the other creates: a negative relation count or a missing id leads
            // to the compensating delete below.
            if (flag >= 0 && !string.IsNullOrEmpty(id))
            {
                rnt.success = true;
                rnt.msg = "合同创建成功";
            }
            else
            {
                if (!string.IsNullOrEmpty(id))
                {
                    string exSqlDelete = " delete CONTRACTBASCINFO where id='" + id + @"'  delete PROJECTCONTRACTRELATION where CONTRACTID='" + id + @"'  ";
                    foreach (var item in prIds)
                    {
                        exSqlDelete += string.Format("   update projectbaseinfo set ISINCONTRACT='否' where id='" + SqlText(item) + "'   ");
                    }
                    DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(exSqlDelete);
                }

                rnt.success = false;
                rnt.msg = "合同插入有误";
            }

            return rnt;
        }

        /// <summary>
        /// Same sequence as UpdateMark, applied to contracts and the ISINCONTRACT flag. Every
        /// existing relation of the contract is replaced by the new PROJECTIDLIST.
        /// </summary>
        public Rnt UpdateContract(ContractInfo ci)
        {
            string[] prIds = ci.PROJECTIDLIST.Split(',');
            Rnt rnt = new Rnt();

            string sqlStr = string.Format(@" update CONTRACTBASCINFO set 
            CONTRACTNAME='{1}',CONTRACTNUM='{2}',CONTRACTTYPE='{3}',CONSUNIT='{4}',CONTRACTATTACH='{5}',CONTRACTPRICE='{6}',SIGNTIME='{7}',REMARK='{8}',ITEMID='{9}',CONTRACTFUNDTYPE='{10}',SENDER='{11}'   
            where id='{0}'", SqlText(ci.ID), SqlText(ci.CONTRACTNAME), SqlText(ci.CONTRACTNUM), SqlText(ci.CONTRACTTYPE), SqlText(ci.CONSUNIT), SqlText(ci.CONTRACTATTACH), SqlText(ci.CONTRACTPRICE), SqlText(ci.SIGNTIME), SqlText(ci.REMARK), SqlText(ci.ITEMID), SqlText(ci.CONTRACTFUNDTYPE), SqlText(ci.SENDER));

            int result = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sqlStr);
            if (result < 0)
            {
                return new Rnt("合同更新出错了");
            }

            string queryStr = @"  select c.id,c.projectid from CONTRACTBASCINFO a ,PROJECTBASEINFO b ,PROJECTCONTRACTRELATION c where 
               a.id=c.contractid and b.id= c.projectid and a.id='{0}'";
            queryStr = string.Format(queryStr, SqlText(ci.ID));

            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(queryStr);

            string exids = string.Empty;
            string expids = string.Empty;

            foreach (DataRow dataRow in dt.Rows)
            {
                exids += dataRow["id"].ToString() + ",";
                expids += dataRow["projectid"].ToString() + ",";
            }

            if (!string.IsNullOrEmpty(expids) && !string.IsNullOrEmpty(exids))
            {
                string exSql = @"update PROJECTBASEINFO set ISINCONTRACT='否' where id in (" + expids.Substring(0, expids.Length - 1) + ")";
                int dSuc1 = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(exSql);

                exSql = @"delete PROJECTCONTRACTRELATION where id in (" + exids.Substring(0, exids.Length - 1) + ")";
                int dSuc2 = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(exSql);

                //这种德性两个是要相等的
                if (dSuc1 < 0 || dSuc2 < 0)
                {
                    return new Rnt("修改失败");
                }
                // Flags cleared and relations deleted must match. Otherwise the previous links are
                // rebuilt from expids and failure is returned.
                if (dSuc1 != dSuc2 && dSuc2 > 0)
                {
                    exSql = string.Empty;

                    string[] ids = expids.Substring(0, expids.Length - 1).Split(',');
                    foreach (var item in ids)
                    {

                        exSql += string.Format("insert into PROJECTCONTRACTRELATION (contractid,PROJECTID) values('{0}','{1}')   ", SqlText(ci.ID), item);
                        exSql += string.Format("  update projectbaseinfo set ISINCONTRACT='是' where id='" + item + "'  ");

                    }

                    int is3suc = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(exSql);
                    if (is3suc < 0)
                    {
                        return new Rnt("数据库出大问题了,请联系管理员");
                    }

                    return new Rnt("修改失败");
                }
            }

            string exSqlInsert = string.Empty;
            foreach (var item in prIds)
            {
                if (!string.IsNullOrEmpty(item))
                {

                    exSqlInsert += string.Format("insert into PROJECTCONTRACTRELATION (contractid,PROJECTID) values('{0}','{1}')   ", SqlText(ci.ID), SqlText(item));
                    exSqlInsert += string.Format("  update projectbaseinfo set ISINCONTRACT='是' where id='" + SqlText(item) + "'  ");
                }
            }
            if (!string.IsNullOrEmpty(exSqlInsert))
            {

                int suc = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(exSqlInsert);

                // Any positive count from the new link batch is success. Otherwise the previous
                // links are rebuilt.
                if (suc > 0)
                {
                    rnt.success = true;
                    rnt.msg = "合同修改成功";
                }
                else
                {
                    string exSql = string.Empty;
                    string[] ids = expids.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var item in ids)
                    {

                        exSql += string.Format("insert into PROJECTCONTRACTRELATION (contractid,PROJECTID) values('{0}','{1}')   ", SqlText(ci.ID), item);
                        exSql += string.Format("  update projectbaseinfo set ISINCONTRACT='是' where id='" + item + "'  ");

                    }

                    int is3suc = string.IsNullOrEmpty(exSql) ? 0 : DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(exSql);
                    if (is3suc < 0)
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
            return rnt;
        }

        /// <summary>
        /// Refuses to delete while any RENRILINBAGAUDIT row references the contract. Otherwise it
        /// clears ISINCONTRACT and removes the relations, then deletes the contract row.
        /// </summary>
        public Rnt DelContract(string id)
        {
            Rnt rnt = new Rnt();

            string queryStr = string.Format("select count(1) from RENRILINBAGAUDIT where contractid='{0}'", SqlText(id));
            // count(1) always returns one row, so Rows[0][0] is present even when no audit exists.
            int count = Convert.ToInt32(DatabaseHelper.BusinessDBInstance.ExcuteDataTable(queryStr).Rows[0][0]);
            if (count > 0)
            {
                return new Rnt("该合同已经审计,无法删除");
            }

            queryStr = @"   select c.id,c.projectid from CONTRACTBASCINFO a ,PROJECTBASEINFO b ,PROJECTCONTRACTRELATION c where 
               a.id=c.contractid and b.id= c.projectid and a.id='{0}'";
            queryStr = string.Format(queryStr, SqlText(id));

            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(queryStr);

            string exids = string.Empty;
            string expids = string.Empty;

            foreach (DataRow dataRow in dt.Rows)
            {
                exids += dataRow["id"].ToString() + ",";
                expids += dataRow["projectid"].ToString() + ",";
            }

            if (!string.IsNullOrEmpty(expids) && !string.IsNullOrEmpty(exids))
            {
                string exSql = @"update PROJECTBASEINFO set ISINCONTRACT='否' where id in (" + expids.Substring(0, expids.Length - 1) + ")";
                int dSuc1 = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(exSql);

                exSql = @"delete PROJECTCONTRACTRELATION where id in (" + exids.Substring(0, exids.Length - 1) + ")";
                int dSuc2 = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(exSql);

                //这种德性两个是要相等的
                if (dSuc1 < 0 || dSuc2 < 0)
                {
                    return new Rnt("合同删除出错了");
                }
            }

            // Runs only after the relation cleanup. A negative count from that cleanup returns
            // earlier, with the contract row kept.
            string sqlStr = string.Format(" delete CONTRACTBASCINFO  where id='{0}'", SqlText(id));
            int result = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sqlStr);
            if (result < 0)
            {
                return new Rnt("合同删除出错了");
            }

            rnt.success = true;

            return rnt;
        }
        #endregion

        /// <summary>
        /// Builds a SQL Server page with TOP and NOT IN. It skips the first (pageIndex - 1) *
        /// pageSize ids in sort order and takes the next pageSize rows. For example, pageIndex 3
        /// and pageSize 20 exclude the TOP 40 ids and return TOP 20. The base query must expose a
        /// column named id. pageIndex 1 excludes TOP 0, and a pageIndex below 1 gives a negative
        /// TOP count, which SQL Server rejects.
        /// </summary>
        private string paging(string queyrStr, int pageIndex, int pageSize, string sortFields, string direction)
        {
            //SQLServer分页SQL
            string SqlPaginationStr = string.Format(@"SELECT TOP {2} *
                                        FROM ({0}) a
                                        WHERE id NOT IN
                                        (SELECT TOP {1} id FROM ({0}) b ORDER BY {3} {4})
                                        ORDER BY {3} {4}", queyrStr, (pageIndex - 1) * pageSize, pageSize, SortFieldsText(sortFields), DirectionText(direction));

            return SqlPaginationStr;
        }

        /// <summary>
        /// The whole list is accepted only if every comma-separated part is one word, optionally
        /// followed by asc or desc. Otherwise the sort falls back to id. For example, "name
        /// desc,id" is kept, while "len(name)" or "a,,b" turns into "id".
        /// </summary>
        private static string SortFieldsText(string sortFields)
        {
            if (string.IsNullOrWhiteSpace(sortFields))
                return "id";
            foreach (string part in sortFields.Split(','))
            {
                if (!Regex.IsMatch(part, @"^\s*\w+(\s+(asc|desc))?\s*$", RegexOptions.IgnoreCase))
                    return "id";
            }
            return sortFields;
        }

        /// <summary>
        /// Blank gives an empty string, so the server default order applies. "desc" in any case
        /// gives DESC, and every other value gives ASC.
        /// </summary>
        private static string DirectionText(string direction)
        {
            if (string.IsNullOrWhiteSpace(direction))
                return string.Empty;
            return direction.Trim().Equals("desc", StringComparison.OrdinalIgnoreCase) ? "DESC" : "ASC";
        }

        /// <summary>
        /// Wraps the unpaged query in a derived table named tb and reads the single count cell, so
        /// the total ignores paging.
        /// </summary>
        private int QueryCount(string queyrStr)
        {
            DataTable dtCount = DatabaseHelper.BusinessDBInstance.ExcuteDataTable("select count(1) from (" + queyrStr + ") tb ");
            return Convert.ToInt32(dtCount.Rows[0][0]);
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside one quoted literal, for example it's
        /// becomes it''s. A null value returns null, which string.Format and concatenation render
        /// as empty text, so '{0}' becomes ''.
        /// </summary>
        private static string SqlText(object value)
        {
            return value == null ? null : value.ToString().Replace("'", "''");
        }


        #region 材料相关

        /// <summary>
        /// 添加工程包下的材料
        /// </summary>
        /// <param name="bm">工程包材料</param>
        /// <returns></returns>
        public int InsertProjectBagMaterial(ProjectBagMaterial bm)
        {
            // ITEMID, MATERIALID and ISUSED are formatted without quotes, as numeric literals.
            // Only SUPPLIER is quoted and escaped. Returns the affected row count.
            string sql = string.Format("insert into " + "PROJECTBAGMATERIAL (ITEMID,MATERIALID,ISUSED,SUPPLIER) values" + "({0},{1},{2},'{3}')",
                bm.ITEMID, bm.MATERIALID,bm.ISUSED,SqlText(bm.SUPPLIER));

            int result = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql);
            return result;
        }

        /// <summary>
        /// 删除工程包下的材料
        /// </summary>
        /// <param name="itemid">工程包ID</param>
        /// <returns></returns>
        public int DeleteProjectBagMaterial(int itemid)
        {
            // Removes every material row of the bag. The int parameter is concatenated directly
            // into the statement.
            string sql = "delete " + "PROJECTBAGMATERIAL" + " where " + "itemid = " + itemid;

            int result = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql);
            return result;
        }
        /// <summary>
        /// 材料库工程包材料查询
        /// </summary>
        /// <param name="itemID">工程包ID</param>
        /// <param name="materialType">筛选的材料类别</param>
        /// <param name="materialSubType">材料子类</param>
        /// <param name="spec">材料规格关键字</param>
        /// <returns></returns>
        public List<ProjectBagLibMaterial> ProjectBagLibMaterial(string itemID, string materialType, string materialSubType, string spec)
        {

            // The left join keeps every material in PROJECTMATERIALS. Subquery b brings ISUSED and
            // ITEMID only for materials attached to the given bag, so unattached materials come
            // back with both as null. The 1=1 lets each optional filter below be appended with
            // "and".
            string sql = @"select a.*,b.ISUSED,b.ITEMID from PROJECTMATERIALS a 
                        left join (select t1.*,t2.MaterialID,t2.ISUSED,t2.ITEMID
                        from PROJECTMATERIALS t1,PROJECTBAGMATERIAL t2 where t1.ID = t2.MaterialID and t2.ITEMID='{0}') b
                        on a.ID = b.MaterialID where 1=1";
            sql = string.Format(sql, SqlText(itemID));
            // Each filter is an exact match on the PROJECTMATERIALS column, and a null or empty
            // argument skips it.
            if (!string.IsNullOrEmpty(materialType))
            {
                sql = sql + " and a.MaterialType = '" + SqlText(materialType) + "'";
            }
            if (!string.IsNullOrEmpty(materialSubType))
            {
                sql = sql + " and a.MaterialSubType = '" + SqlText(materialSubType) + "'";
            }
            if (!string.IsNullOrEmpty(spec))
            {
                sql = sql + " and a.Spec = '" + SqlText(spec) + "'";

            }

            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);

            List<ProjectBagLibMaterial> list = new List<ProjectBagLibMaterial>();
            // With no rows, the result is null rather than an empty list, so callers must test for
            // null.
            if (dt == null || dt.Rows.Count < 1)
            {
                return null;
            }

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];

                ProjectBagLibMaterial p = new ProjectBagLibMaterial();

                // Null bag columns become 0. An unattached material therefore shows ITEMID 0 and
                // ISUSED 0, while MATERIALID comes from the material's own ID.
                p.ITEMID = Convert.ToInt32( Convert.IsDBNull(row["ITEMID"])?0: row["ITEMID"]);
                p.MATERIALID = Convert.ToInt32(Convert.IsDBNull(row["ID"]) ? 0 : row["ID"]);
                p.ISUSED = Convert.ToInt32(Convert.IsDBNull(row["ISUSED"]) ? 0 : row["ISUSED"]);
                // SUPPLIER and the remaining fields are read from the PROJECTMATERIALS columns,
                // because b adds only ISUSED and ITEMID to the result.
                p.SUPPLIER = row["SUPPLIER"].ToString();
                p.MATERIALTYPE = row["MATERIALTYPE"].ToString();
                p.MATERIALSUBTYPE = row["MATERIALSUBTYPE"].ToString();
                p.SPEC = row["SPEC"].ToString();
                p.PRICE = row["PRICE"].ToString();

                list.Add(p);
            }
            return list;
        }
        /// <summary>
        /// 更新项目秒速材料的使用情况
        /// </summary>
        /// <param name="itemID">项目编码</param>
        /// <param name="materialID">材料编码</param>
        /// <param name="supplier">供应商</param>
        /// <returns></returns>
        public Rnt UpdateMaterialUsed(string itemID, string materialID, string supplier)
        {
            Rnt rnt = new Rnt();
            try
            {
                string sqlsStr = string.Format(@"Select * from dbo.PROJECTBAGMATERIAL
                                    where ITEMID='{0}' and MATERIALID='{1}'", SqlText(itemID), SqlText(materialID));
                string errorText = "";
                // The record count from GetRecordCount chooses between delete and insert.
                // errorText is not examined afterwards.
                int suc = DatabaseHelper.BusinessDBInstance.GetRecordCount(sqlsStr, out errorText);

                if (suc > 0)
                {
                    sqlsStr = string.Format(@"Delete from dbo.PROJECTBAGMATERIAL
                                    where ITEMID='{0}' and MATERIALID='{1}'", SqlText(itemID), SqlText(materialID));
                }
                else
                {
                    sqlsStr = string.Format(@"insert into dbo.PROJECTBAGMATERIAL 
                            (ITEMID,MATERIALID,ISUSED,SUPPLIER) values 
                            ('{0}','{1}',1,'{2}')", SqlText(itemID), SqlText(materialID), SqlText(supplier));
                }


                suc = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sqlsStr);
                // Either branch affects one row when it works, so any positive count is success.
                if (suc > 0)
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
                rnt.msg = ex.ToString();
                return rnt;
            }
        }
        #endregion
    }
}
