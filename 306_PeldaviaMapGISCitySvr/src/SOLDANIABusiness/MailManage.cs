/*
 * Keeps an address book of contact groups and a set of notice templates, and sends text messages
 * through MailForSOLDANIA. Messages go to typed numbers, to residents picked from a user table, or
 * again from a list of past sends. Group and contact edits build SQL by hand and run it through
 * DatabaseHelper.Instance, passing every quoted value through SqlText so apostrophes are doubled.
 * Contacts are soft-deleted by clearing their existence flag and removing their group links.
 * Resident lookups read a connection string and a table name from one XML file via
 * SOLDANIAEmergencyREST.GetInfoItem, and narrow from estate to building to unit to room. Most
 * methods report failure through IsSuccess and Msg rather than throwing, and those that take a
 * stream parse a URL-encoded form body read with Encoding.Default.
 */
using Newtonsoft.Json.Linq;
using Robot;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Web;
using Peldavia.MapGISCitySvr.SOLDANIAEmergency;
using Peldavia.MapGISCitySvr.Lawer.Base;
using TalreLia.Code;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using TalreLia;

namespace Peldavia.MapGISCitySvr.SOLDANIABusiness
{
    /// <summary>
    /// Has no fields. Every method creates its own helpers on each call, so nothing carries over
    /// from one call to the next.
    /// </summary>
    public class MailManage
    {
        /// <summary>
        /// 获取群发通讯录
        /// </summary>
        /// <returns></returns>
        public MailGroupResult GetMailGroupData()
        {
            // Groups are collected here in the order of their first row. A group with no present
            // members still appears, with an empty UserList.
            MailGroupResult mailGroupResult = new MailGroupResult();
            try
            {
                // The left joins keep a group that has no links as a single row whose person
                // columns are null. The where clause keeps persons flagged 1 or rows with no
                // person, so soft-deleted persons (flag 0) drop out. Sorting by group ID and then
                // person ID keeps each group's rows together and its users in ID order.
                string connSql = string.Format("select *,a.ID as aID,c.ID as cID from BRARILIN_分组表 a with(nolock) left join BRARILIN_关联表 b with(nolock) on a.ID=b.组名ID left join BRARILIN_人员表 c with(nolock) on b.人员ID=c.ID where c.是否存在=1 or c.是否存在 is null order by a.ID,c.ID");
                string strError = "";
                DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable(connSql,out strError);
                // A missing table and a non-empty error string both count as failure. The error
                // text goes back unchanged in Msg.
                if (dataTable != null&&strError=="")
                {
                    for (int i=0;i< dataTable.Rows.Count;i++)
                    {
                        string groupID = dataTable.Rows[i]["aID"].ToString();
                        // For a group row with no joined person, cID is DBNull, and ToString on it
                        // yields an empty string. The loop below uses that empty string to mean
                        // "no member on this row".
                        string userID = dataTable.Rows[i]["cID"].ToString();
                        MailUser mailUser = new MailUser()
                        {
                            ID = userID,
                            Sex = dataTable.Rows[i]["性别"].ToString(),
                            Name = dataTable.Rows[i]["姓名"].ToString(),
                            Email = dataTable.Rows[i]["电子邮件"].ToString(),
                            Address = dataTable.Rows[i]["家庭地址"].ToString(),
                            Unit = dataTable.Rows[i]["单位名称"].ToString(),
                            Phone = dataTable.Rows[i]["手机"].ToString()
                        };
                        bool bhas = false;
                        // Scans the groups built so far for this row's group. For example, rows
                        // (g1,u1), (g1,u2), (g2,empty) produce g1 with two users and g2 with none.
                        foreach (MailGroup mailGroup in mailGroupResult.MailGroupList)
                        {
                            if (mailGroup.ID == groupID)
                            {
                                bhas = true;
                                // The group is already known. An empty person ID means the row
                                // only stands for the group, so nothing is added.
                                if (string.IsNullOrWhiteSpace(userID))
                                    break;
                                mailGroup.UserList.Add(mailUser);
                                break;
                            }
                        }
                        // The first row of a group creates the group and takes the group name from
                        // that row. Later rows only add users.
                        if (!bhas)
                        {
                            MailGroup mailGroup = new MailGroup()
                            {
                                ID = groupID,
                                GroupName= dataTable.Rows[i]["组名"].ToString()
                            };
                            if (!string.IsNullOrWhiteSpace(userID))
                                mailGroup.UserList.Add(mailUser);
                            mailGroupResult.MailGroupList.Add(mailGroup);
                        }
                    }
                }
                else
                {
                    mailGroupResult.IsSuccess = false;
                    mailGroupResult.Msg = strError;
                    return mailGroupResult;
                }
                // Reached only when the table loaded. An empty table still gives success with an
                // empty MailGroupList.
                mailGroupResult.IsSuccess = true;
            }
            catch (Exception ex)
            {
                mailGroupResult.IsSuccess = false;
                mailGroupResult.Msg = ex.Message;
            }
            return mailGroupResult;
        }

        /// <summary>
        /// Submits the same content to every comma-separated number in phones and returns counts in
        /// Msg, instead of stopping at the first failed send.
        /// </summary>
        public Rnt SendMail(string content, string phones,string type)
        {
            Rnt rnt = new Rnt();
            try
            {
                MailForSOLDANIA mail = new MailForSOLDANIA();
                int success = 0;
                int fails = 0;
                // Split keeps empty entries, so "a,,b" yields three items, one of them empty, and
                // each item is submitted. A null phones throws here, and the catch reports the
                // exception message.
                string[] phoneList = phones.Split(new char[] { ',' });
                // Removes exact repeats only: "1,2,1" gives two sends. " 1" and "1" still count as
                // different numbers.
                phoneList = phoneList.Distinct().ToArray();
                for (int i=0;i< phoneList.Length;i++)
                {
                    int result;
                    // Only the exact string "in" selects AddSendNoteLong. Any other value, null
                    // included, uses AddSendNoteLong_Ex with the same arguments.
                    if (type == "in")
                    {
                        result = mail.AddSendNoteLong(phoneList[i], content, 1, "");
                    }
                    else
                    {
                        result = mail.AddSendNoteLong_Ex(phoneList[i], content, 1, "");
                    }
                    // A return of 0 is the only value counted as a success. Every other value
                    // counts as a failure.
                    if (result == 0)
                        success++;
                    else
                        fails++;
                }
                // Success here means the loop finished, not that any message went out. With three
                // numbers where one send returns nonzero, Msg reads 2 submitted and 1 failed while
                // IsSuccess is true.
                rnt.IsSuccess = true;
                rnt.Msg = "提交成功：" + success + "条，失败：" + fails + "条";
            }
            catch (Exception ex)
            {
                rnt.IsSuccess = false;
                rnt.Msg = ex.Message;
            }
            return rnt;
        }

        /// <summary>
        /// 删除人员
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public Rnt deleteUser(string userID)
        {
            // Soft-deletes one contact. The person row stays in the table, so its ID and data
            // remain in the database.
            Rnt rnt = new Rnt();
            try
            {
                // Sends two statements in one batch. The first clears the existence flag so the
                // person is filtered out of GetMailGroupData. The second removes all of the
                // person's group links, in every group. The same escaped ID fills both {0}
                // placeholders.
                string connSql =string.Format("update BRARILIN_人员表 set 是否存在=0 where ID='{0}';delete BRARILIN_关联表 where 人员ID='{0}'", SqlText(userID));
                string strError = "";
                // Needs a positive count from ExecuteNonQueryMul and an empty error string. When
                // no rows are reported, failure is returned with whatever strError holds, which
                // may be empty.
                if (DatabaseHelper.Instance.ExecuteNonQueryMul(connSql, ref strError) > 0 && strError == "")
                    rnt.IsSuccess = true;
                else
                {
                    rnt.IsSuccess = false;
                    rnt.Msg = strError;
                }
            }
            catch (Exception ex)
            {
                rnt.IsSuccess = false;
                rnt.Msg = ex.Message;
            }
            return rnt;
        }

        /// <summary>
        /// 清空分组下的系统人员
        /// </summary>
        /// <param name="groupID"></param>
        /// <returns></returns>
        public Rnt clearGroupUser(string groupID)
        {
            // Soft-deletes every contact linked to the group and then unlinks them all. The group
            // row itself is kept.
            Rnt rnt = new Rnt();
            try
            {
                // The UPDATE ... FROM joins persons to links to the group, so every linked person
                // is flagged 0. A person who also belongs to other groups is flagged as well, and
                // so disappears from those groups in GetMailGroupData.
                string connSql ="update BRARILIN_人员表 set 是否存在=0 from BRARILIN_关联表,BRARILIN_分组表 where BRARILIN_人员表.ID=BRARILIN_关联表.人员ID and BRARILIN_关联表.组名ID=BRARILIN_分组表.ID and BRARILIN_分组表.ID='{0}'";
                // Must run after the update, because the update finds the persons through these
                // link rows. Deleting the links first would leave no persons to flag.
                connSql += ";delete BRARILIN_关联表 where 组名ID='{0}'";
                // Both statements use {0}, so one Format call puts the escaped group ID into each
                // of them.
                connSql = string.Format(connSql, SqlText(groupID));
                string strError = "";
                // A group with no links affects no rows, so clearing an empty group is reported as
                // a failure.
                if (DatabaseHelper.Instance.ExecuteNonQueryMul(connSql, ref strError) > 0 && strError == "")
                    rnt.IsSuccess = true;
                else
                {
                    rnt.IsSuccess = false;
                    rnt.Msg = strError;
                }
            }
            catch (Exception ex)
            {
                rnt.IsSuccess = false;
                rnt.Msg = ex.Message;
            }
            return rnt;
        }

        /// <summary>
        /// 删除分组
        /// </summary>
        /// <param name="groupID"></param>
        /// <returns></returns>
        public Rnt deleteGroup(string groupID)
        {
            // Deletes a group only when it has no present members. Otherwise it returns a message
            // saying contacts still exist in the group.
            Rnt rnt = new Rnt();
            try
            {
                // Counts only persons flagged 1 who are linked to this group. Soft-deleted persons
                // with leftover links do not block the delete.
                string connSql = string.Format("select COUNT(*) from BRARILIN_人员表 a,BRARILIN_关联表 b,BRARILIN_分组表 c where a.ID=b.人员ID and b.组名ID=c.ID and a.是否存在=1 and c.ID='{0}'", SqlText(groupID));
                // ExecuteScalar returns the COUNT as an object, and Convert.ToInt32 turns it into
                // a number. Any value above zero stops the method before anything is deleted.
                if (Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(connSql))>0)
                {
                    rnt.IsSuccess = false;
                    rnt.Msg = "该分组下还有存在联系人";
                    return rnt;
                }
                // Deletes only the group row. Link rows are not touched here.
                connSql = string.Format("delete BRARILIN_分组表 where ID='{0}'", SqlText(groupID));
                string strError = "";
                // A group ID that matches no row affects zero rows and is reported as a failure.
                if (DatabaseHelper.Instance.ExecuteNonQuery(connSql, ref strError) > 0 && strError == "")
                    rnt.IsSuccess = true;
                else
                {
                    rnt.IsSuccess = false;
                    rnt.Msg = strError;
                }
            }
            catch (Exception ex)
            {
                rnt.IsSuccess = false;
                rnt.Msg = ex.Message;
            }
            return rnt;
        }

        /// <summary>
        /// 添加分组
        /// </summary>
        /// <param name="groupName"></param>
        /// <returns></returns>
        public int addMailGroup(string groupName)
        {
            // Returns -1 for a blank name or a duplicate name. Otherwise it returns the new
            // group's identity value. This method has no try block, so database exceptions reach
            // the caller.
            int result = -1;
            if (string.IsNullOrWhiteSpace(groupName))
                return result;
            // The duplicate check compares the full name. Whether case or trailing spaces count as
            // different depends on the column's collation.
            string connSql = string.Format("select COUNT(*) from BRARILIN_分组表 where 组名='{0}'", SqlText(groupName));
            if (Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(connSql))>0)
                return result;
            // The INSERT and SELECT @@IDENTITY run in one batch, so ExecuteScalar returns the key
            // just generated on that connection. Convert.ToInt32 turns that numeric value into an
            // int.
            connSql = string.Format("insert into BRARILIN_分组表(组名) values('{0}');SELECT @@IDENTITY;", SqlText(groupName));
            result = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(connSql));
            return result;
        }

        /// <summary>
        /// 修改分组名
        /// </summary>
        /// <param name="groupID"></param>
        /// <param name="groupName"></param>
        /// <returns></returns>
        public Rnt editMailGroup(string groupID, string groupName)
        {
            // Renames a group after checking that the name is not blank and that no other group
            // already uses it.
            Rnt rnt = new Rnt();
            try
            {
                if (string.IsNullOrWhiteSpace(groupName))
                {
                    rnt.IsSuccess = false;
                    rnt.Msg = "分组名不能为空";
                    return rnt;
                }
                // ID<>'{0}' excludes the group being edited, so saving a group under its current
                // name passes the duplicate check.
                string connSql = string.Format("select COUNT(*) from BRARILIN_分组表 where ID<>'{0}' and 组名='{1}'", SqlText(groupID), SqlText(groupName));
                if (Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(connSql))>0)
                {
                    rnt.IsSuccess = false;
                    rnt.Msg = "分组名与别的组名重复";
                    return rnt;
                }
                // Name goes into {0} and ID into {1}. This is the reverse of the order in the
                // query above, so take care when reordering arguments.
                connSql = string.Format("update BRARILIN_分组表 set 组名='{0}' where ID='{1}'", SqlText(groupName), SqlText(groupID));
                string strError = "";
                // An unknown group ID updates zero rows and is reported as a failure.
                if (DatabaseHelper.Instance.ExecuteNonQuery(connSql, ref strError) > 0 && strError == "")
                    rnt.IsSuccess = true;
                else
                {
                    rnt.IsSuccess = false;
                    rnt.Msg = strError;
                }
            }
            catch (Exception ex)
            {
                rnt.IsSuccess = false;
                rnt.Msg = ex.Message;
            }
            return rnt;
        }

        /// <summary>
        /// 添加人员
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public int addMailUser(Stream stream)
        {
            // Returns the new person ID, or -1 when Name or Phone is blank or when any step
            // throws.
            int result = -1;
            try
            {
                // The "-1" is replaced by the form value on the next assignment. When the form has
                // no GroupID field, that value becomes null.
                string groupID = "-1";
                MailUser mailUser = new MailUser();
                // The body is read as a form string such as GroupID=3&Name=...&Phone=....
                // ParseQueryString decodes percent escapes, and fields missing from the body come
                // back as null.
                NameValueCollection nvc = HttpUtility.ParseQueryString(new StreamReader(stream, Encoding.Default).ReadToEnd());
                groupID = nvc["GroupID"];
                mailUser.Name = nvc["Name"];
                mailUser.Phone = nvc["Phone"];
                mailUser.Sex = nvc["Sex"];
                mailUser.Unit = nvc["Unit"];
                mailUser.Email = nvc["Email"];
                mailUser.Address = nvc["Address"];
                // Only Name and Phone are required. Sex, Unit, Email and Address may be missing;
                // SqlText returns null for them, and string.Format writes null as empty text.
                if (string.IsNullOrWhiteSpace(mailUser.Name)||string.IsNullOrWhiteSpace(mailUser.Phone))
                    return result;
                // The insert does not set the existence flag, so the new row takes the column's
                // default or null. GetMailGroupData's filter accepts either 1 or null. SELECT
                // @@IDENTITY in the same batch returns the new person ID.
                string connSql = string.Format("insert into BRARILIN_人员表(姓名,性别,电子邮件,家庭地址,单位名称,手机) values('{0}','{1}','{2}','{3}','{4}','{5}');SELECT @@IDENTITY;", SqlText(mailUser.Name), SqlText(mailUser.Sex), SqlText(mailUser.Email), SqlText(mailUser.Address), SqlText(mailUser.Unit), SqlText(mailUser.Phone));
                result = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(connSql));
                // Gives no column list, so the values must follow the table's column order: person
                // ID first as a number, then the group ID as quoted text.
                connSql = string.Format("insert into BRARILIN_关联表 values({0},'{1}')", result, SqlText(groupID));
                // The affected count is not read. If this insert throws, the catch returns -1 even
                // though the person row from the previous statement stays in place.
                DatabaseHelper.Instance.ExecuteNonQuery(connSql);
            }
            catch
            {
                result = -1;
            }
            return result;
        }

        /// <summary>
        /// 编辑人员
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public Rnt editMailUser(Stream stream)
        {
            // Overwrites every editable field of one contact. Group links and the existence flag
            // are left as they are.
            Rnt rnt = new Rnt();
            try
            {
                MailUser mailUser = new MailUser();
                // Same form format as addMailUser, with the contact's ID added as the ID field.
                NameValueCollection nvc = HttpUtility.ParseQueryString(new StreamReader(stream, Encoding.Default).ReadToEnd());
                mailUser.ID = nvc["ID"];
                mailUser.Name = nvc["Name"];
                mailUser.Phone = nvc["Phone"];
                mailUser.Sex = nvc["Sex"];
                mailUser.Unit = nvc["Unit"];
                mailUser.Email = nvc["Email"];
                mailUser.Address = nvc["Address"];
                // Name is checked before Phone, so a form missing both reports only that the name
                // is empty.
                if (string.IsNullOrWhiteSpace(mailUser.Name))
                {
                    rnt.IsSuccess = false;
                    rnt.Msg = "姓名不能为空";
                    return rnt;
                }
                if (string.IsNullOrWhiteSpace(mailUser.Phone))
                {
                    rnt.IsSuccess = false;
                    rnt.Msg = "手机号不能为空";
                    return rnt;
                }
                // Fields missing from the form become null, which string.Format writes as empty
                // text. For example, a form without Email stores 电子邮件=''. A missing ID turns the
                // where clause into ID='', which matches no row.
                string connSql = string.Format("update BRARILIN_人员表 set 姓名='{0}',性别='{1}',电子邮件='{2}',家庭地址='{3}',单位名称='{4}',手机='{5}' where ID='{6}'",
                    SqlText(mailUser.Name),SqlText(mailUser.Sex),SqlText(mailUser.Email),SqlText(mailUser.Address),SqlText(mailUser.Unit),SqlText(mailUser.Phone),SqlText(mailUser.ID));
                string strError = "";
                // Zero affected rows, for example from an unknown ID, is reported as a failure
                // with strError as the message.
                if (DatabaseHelper.Instance.ExecuteNonQuery(connSql, ref strError) > 0 && strError == "")
                    rnt.IsSuccess = true;
                else
                {
                    rnt.IsSuccess = false;
                    rnt.Msg = strError;
                }
            }
            catch(Exception ex)
            {
                rnt.IsSuccess = false;
                rnt.Msg = ex.Message;
            }
            return rnt;
        }

        /// <summary>
        /// 获取所有的停气通知模板
        /// </summary>
        /// <returns></returns>
        public GasTemplateResult GetGasTemplate()
        {
            // Returns every template, enabled or not. GetUsingGasTemplate is the filtered version
            // and maps rows the same way.
            GasTemplateResult gasTemplateResult = new GasTemplateResult();
            try
            {
                string connSql = string.Format("select * from 停气短信模板");
                string strError = "";
                DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable(connSql, out strError);
                // A null table or a non-empty error string returns failure. An empty table returns
                // success with an empty list.
                if (dataTable != null && strError == "")
                {
                    for (int i = 0; i < dataTable.Rows.Count; i++)
                    {
                        // Level and IsEnable become 0 when the column is DBNull, which ToString
                        // turns into empty text. Otherwise the text is parsed, so "2" gives 2. A
                        // non-numeric value makes Convert throw, and the whole call fails through
                        // the catch.
                        GasTemplate gasTemplate = new GasTemplate()
                        {
                            ID = dataTable.Rows[i]["ID"].ToString(),
                            Name = dataTable.Rows[i]["模板名称"].ToString(),
                            Content = dataTable.Rows[i]["模板内容"].ToString(),
                            Level = dataTable.Rows[i]["短信优先级"].ToString()==""?0:Convert.ToInt32(dataTable.Rows[i]["短信优先级"].ToString()),
                            IsEnable = dataTable.Rows[i]["是否使用"].ToString()==""?0:Convert.ToInt32(dataTable.Rows[i]["是否使用"].ToString())
                        };
                        gasTemplateResult.TemplateList.Add(gasTemplate);
                    }
                }
                else
                {
                    gasTemplateResult.IsSuccess = false;
                    gasTemplateResult.Msg = strError;
                    return gasTemplateResult;
                }
                gasTemplateResult.IsSuccess = true;
            }
            catch (Exception ex)
            {
                gasTemplateResult.IsSuccess = false;
                gasTemplateResult.Msg = ex.Message;
            }
            return gasTemplateResult;
        }

        /// <summary>
        /// 获取正在使用的停气通知模板
        /// </summary>
        /// <returns></returns>
        public GasTemplateResult GetUsingGasTemplate()
        {
            // Same mapping as GetGasTemplate, limited to templates whose 是否使用 column equals 1.
            GasTemplateResult gasTemplateResult = new GasTemplateResult();
            try
            {
                // Only rows with the value 1 are returned. Rows holding null or any other number
                // are excluded.
                string connSql = string.Format("select * from 停气短信模板 where 是否使用=1");
                string strError = "";
                DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable(connSql, out strError);
                if (dataTable != null && strError == "")
                {
                    for (int i = 0; i < dataTable.Rows.Count; i++)
                    {
                        GasTemplate gasTemplate = new GasTemplate()
                        {
                            ID = dataTable.Rows[i]["ID"].ToString(),
                            Name = dataTable.Rows[i]["模板名称"].ToString(),
                            Content = dataTable.Rows[i]["模板内容"].ToString(),
                            Level = dataTable.Rows[i]["短信优先级"].ToString() == "" ? 0 : Convert.ToInt32(dataTable.Rows[i]["短信优先级"].ToString()),
                            IsEnable = dataTable.Rows[i]["是否使用"].ToString() == "" ? 0 : Convert.ToInt32(dataTable.Rows[i]["是否使用"].ToString())
                        };
                        gasTemplateResult.TemplateList.Add(gasTemplate);
                    }
                }
                else
                {
                    gasTemplateResult.IsSuccess = false;
                    gasTemplateResult.Msg = strError;
                    return gasTemplateResult;
                }
                gasTemplateResult.IsSuccess = true;
            }
            catch (Exception ex)
            {
                gasTemplateResult.IsSuccess = false;
                gasTemplateResult.Msg = ex.Message;
            }
            return gasTemplateResult;
        }

        public Rnt DeleteGasTemplate(string templateID)
        {
            // Removes one template by ID. An unknown ID deletes nothing and is reported as a
            // failure.
            Rnt rnt = new Rnt();
            try
            {
                string connSql = string.Format("delete 停气短信模板 where ID='{0}'", SqlText(templateID));
                string strError = "";
                if (DatabaseHelper.Instance.ExecuteNonQuery(connSql, ref strError) > 0 && strError == "")
                    rnt.IsSuccess = true;
                else
                {
                    rnt.IsSuccess = false;
                    rnt.Msg = strError;
                }
            }
            catch (Exception ex)
            {
                rnt.IsSuccess = false;
                rnt.Msg = ex.Message;
            }
            return rnt;
        }

        public int addGasMailTemplate(Stream stream)
        {
            // Returns the new template ID, or -1 for a blank name or content, a duplicate name, or
            // any exception. The empty catch keeps the -1.
            int result = -1;
            try
            {
                GasTemplate gasTemplate = new GasTemplate();
                // Expects form fields Name, Content, Level and IsEnable, decoded like the other
                // form bodies.
                NameValueCollection nvc = HttpUtility.ParseQueryString(new StreamReader(stream, Encoding.Default).ReadToEnd());
                gasTemplate.Name = nvc["Name"];
                gasTemplate.Content = nvc["Content"];
                // Convert.ToInt32 on a null string returns 0, so a missing Level or IsEnable
                // becomes 0. Non-numeric text throws and ends in -1.
                gasTemplate.Level = Convert.ToInt32(nvc["Level"]);
                gasTemplate.IsEnable = Convert.ToInt32(nvc["IsEnable"]);
                // This check comes after the numeric conversions, so a bad Level returns -1 even
                // when the name is blank.
                if (string.IsNullOrWhiteSpace(gasTemplate.Name) || string.IsNullOrWhiteSpace(gasTemplate.Content))
                    return result;
                string connSql = string.Format("select COUNT(*) from 停气短信模板 where 模板名称='{0}'", SqlText(gasTemplate.Name));
                if (Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(connSql)) >0)
                    return result;
                // Level and IsEnable are already ints, so they are written unquoted, while the two
                // text values are escaped and quoted. SELECT @@IDENTITY returns the new key.
                connSql = string.Format("insert into 停气短信模板(模板名称,模板内容,短信优先级,是否使用) values('{0}','{1}',{2},{3});SELECT @@IDENTITY;", SqlText(gasTemplate.Name), SqlText(gasTemplate.Content), gasTemplate.Level, gasTemplate.IsEnable);
                result = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(connSql));
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Unlike the other edit methods, builds the HTTP response itself. Every exit serialises
        /// the Rnt to JSON with Json.NET and returns it as UTF-8 text through the current
        /// WebOperationContext.
        /// </summary>
        public Message editGasMailTemplate(Stream stream)
        {
            Rnt rnt = new Rnt();
            try
            {
                GasTemplate gasTemplate = new GasTemplate();
                NameValueCollection nvc = HttpUtility.ParseQueryString(new StreamReader(stream, Encoding.Default).ReadToEnd());
                gasTemplate.ID = nvc["ID"];
                gasTemplate.Name = nvc["Name"];
                gasTemplate.Content = nvc["Content"];
                // A missing number becomes 0 and a non-numeric one throws. The catch then turns
                // that into a JSON failure response with the exception message.
                gasTemplate.Level = Convert.ToInt32(nvc["Level"]);
                gasTemplate.IsEnable = Convert.ToInt32(nvc["IsEnable"]);
                // Name is checked before Content, so only the first blank field is reported.
                if (string.IsNullOrWhiteSpace(gasTemplate.Name))
                {
                    rnt.IsSuccess = false;
                    rnt.Msg = "模板名称不能为空";
                    return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(rnt), "application/json; charset=utf-8");
                }
                if (string.IsNullOrWhiteSpace(gasTemplate.Content))
                {
                    rnt.IsSuccess = false;
                    rnt.Msg = "模板内容不能为空";
                    return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(rnt), "application/json; charset=utf-8");
                }
                // Excludes the template being edited, so keeping its current name is allowed.
                string connSql = string.Format("select COUNT(*) from 停气短信模板 where ID<>'{0}' and 模板名称='{1}'", SqlText(gasTemplate.ID), SqlText(gasTemplate.Name));
                if (Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(connSql))>0)
                {
                    rnt.IsSuccess = false;
                    rnt.Msg = "模板名称与别的重复";
                    return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(rnt), "application/json; charset=utf-8");
                }
                // All four columns are overwritten, so a form without Level or IsEnable resets
                // them to 0.
                connSql = string.Format("update 停气短信模板 set 模板名称='{0}',模板内容='{1}',短信优先级={2},是否使用={3} where ID='{4}'",
                    SqlText(gasTemplate.Name), SqlText(gasTemplate.Content),gasTemplate.Level,gasTemplate.IsEnable,SqlText(gasTemplate.ID));
                string strError = "";
                if (DatabaseHelper.Instance.ExecuteNonQuery(connSql, ref strError) > 0 && strError == "")
                    rnt.IsSuccess = true;
                else
                {
                    rnt.IsSuccess = false;
                    rnt.Msg = strError;
                }
            }
            catch(Exception ex)
            {
                rnt.IsSuccess = false;
                rnt.Msg = ex.Message;
            }
            // Reached on success, on a database error and after an exception.
            // WebOperationContext.Current exists only inside a WCF web operation, so this method
            // expects to run in one.
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(rnt), "application/json; charset=utf-8");
        }

        /// <summary>
        /// 获取停气用户小区
        /// </summary>
        /// <returns></returns>
        public UserAdressListResult GetUserXqList()
        {
            // Lists the distinct estate names found in the user table. These names are the
            // starting point for GetUserChListByXq.
            UserAdressListResult result = new UserAdressListResult();
            try
            {
                SOLDANIAEmergencyREST core = new SOLDANIAEmergencyREST();
                // The same configuration file path is built in every lookup and send method in
                // this class. It is rooted at EnvironmentTool.ConfCenterCityInterface.
                string sourceFilePath = EnvironmentTool.ConfCenterCityInterface + @"\conf\Peldavia_MapGISCitySvr_WaterAnalysis\WaterAnalysisDataSourceForStagingTables.xml";
                // Both the connection string and the table name come from the configuration file
                // on each call, so changes there take effect without a restart.
                string connectionString = core.GetInfoItem(sourceFilePath, "userInfoConnString");
                string tableName = core.GetInfoItem(sourceFilePath, "userInfoTableName");
                // Skips null estates and the placeholder value '无' ("none"), so only real names
                // are offered.
                string queryString = string.Format("select distinct 小区 from {0} where 小区 is not null and 小区<>'无'",tableName);
                DataSet ds = new DataSet();
                // The using block disposes the connection. Fill opens and closes the connection
                // itself when it starts out closed.
                using (SqlConnection connection = new SqlConnection(connectionString))
                {
                    SqlDataAdapter dataAdapter = new SqlDataAdapter(queryString, connection);
                    dataAdapter.Fill(ds);
                }
                // With no rows, Msg carries the full query text, which helps spot a wrong table
                // name or filter.
                if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                {
                    result.IsSuccess = false;
                    result.Msg = "查询有误：" + queryString;
                }
                else
                {
                    DataTable dataTable = ds.Tables[0];
                    for (int i=0;i<dataTable.Rows.Count;i++)
                    {
                        // For an estate, the display label is just the estate name.
                        AdressInfo adressInfo = new AdressInfo()
                        {
                            Xq = dataTable.Rows[i]["小区"].ToString(),
                            DisLbl = dataTable.Rows[i]["小区"].ToString()
                        };
                        result.UserAdressList.Add(adressInfo);
                    }
                }
                result.IsSuccess = true;
            }
            catch (Exception ex)
            {
                result.IsSuccess = false;
                result.Msg = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 根据小区获取幢号
        /// </summary>
        /// <returns></returns>
        public UserAdressListResult GetUserChListByXq(string xq)
        {
            // Lists the distinct buildings inside one estate. The blank-name check runs before the
            // try, so it never reaches the database.
            UserAdressListResult result = new UserAdressListResult();
            if (string.IsNullOrWhiteSpace(xq))
            {
                result.IsSuccess = false;
                result.Msg = "传递小区名称为空";
                return result;
            }
            try
            {
                SOLDANIAEmergencyREST core = new SOLDANIAEmergencyREST();
                string sourceFilePath = EnvironmentTool.ConfCenterCityInterface + @"\conf\Peldavia_MapGISCitySvr_WaterAnalysis\WaterAnalysisDataSourceForStagingTables.xml";
                string connectionString = core.GetInfoItem(sourceFilePath, "userInfoConnString");
                string tableName = core.GetInfoItem(sourceFilePath, "userInfoTableName");
                // Uses the same '无' and null exclusion as the estate list. The estate value is
                // escaped with SqlText.
                string queryString = string.Format("select distinct 楼栋 from {0} where 小区='{1}' and 楼栋 is not null and 楼栋<>'无'",tableName,SqlText(xq));
                DataSet ds = new DataSet();
                using (SqlConnection connection = new SqlConnection(connectionString))
                {
                    SqlDataAdapter dataAdapter = new SqlDataAdapter(queryString, connection);
                    dataAdapter.Fill(ds);
                }
                if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                {
                    result.IsSuccess = false;
                    result.Msg = "查询有误：" + queryString;
                }
                else
                {
                    DataTable dataTable = ds.Tables[0];
                    for (int i = 0; i < dataTable.Rows.Count; i++)
                    {
                        // The label joins the names with no separator: estate "A" and building "3"
                        // give "A3".
                        AdressInfo adressInfo = new AdressInfo()
                        {
                            Xq = xq,
                            Ch = dataTable.Rows[i]["楼栋"].ToString(),
                            DisLbl = xq+dataTable.Rows[i]["楼栋"].ToString()
                        };
                        result.UserAdressList.Add(adressInfo);
                    }
                }
                result.IsSuccess = true;
            }
            catch (Exception ex)
            {
                result.IsSuccess = false;
                result.Msg = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 获取某小区,某楼栋下的单元
        /// </summary>
        /// <param name="xq"></param>
        /// <param name="ch"></param>
        /// <returns></returns>
        public UserAdressListResult GetUserDyListByCh(string xq,string ch)
        {
            // Lists the distinct units in one building of one estate. Both names are required and
            // are checked in order, estate first.
            UserAdressListResult result = new UserAdressListResult();
            if (string.IsNullOrWhiteSpace(xq))
            {
                result.IsSuccess = false;
                result.Msg = "传递小区名称为空";
                return result;
            }
            if (string.IsNullOrWhiteSpace(ch))
            {
                result.IsSuccess = false;
                result.Msg = "传递幢号为空";
                return result;
            }
            try
            {
                SOLDANIAEmergencyREST core = new SOLDANIAEmergencyREST();
                string sourceFilePath = EnvironmentTool.ConfCenterCityInterface + @"\conf\Peldavia_MapGISCitySvr_WaterAnalysis\WaterAnalysisDataSourceForStagingTables.xml";
                string connectionString = core.GetInfoItem(sourceFilePath, "userInfoConnString");
                string tableName = core.GetInfoItem(sourceFilePath, "userInfoTableName");
                // Filters on the exact estate and building text, so these must match the stored
                // values, as returned by the two earlier lookups.
                string queryString = string.Format("select distinct 单元 from {0} where 小区='{1}' and 楼栋='{2}' and 单元 is not null and 单元<>'无'", tableName, SqlText(xq),SqlText(ch));
                DataSet ds = new DataSet();
                using (SqlConnection connection = new SqlConnection(connectionString))
                {
                    SqlDataAdapter dataAdapter = new SqlDataAdapter(queryString, connection);
                    dataAdapter.Fill(ds);
                }
                if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                {
                    result.IsSuccess = false;
                    result.Msg = "查询有误：" + queryString;
                }
                else
                {
                    DataTable dataTable = ds.Tables[0];
                    for (int i = 0; i < dataTable.Rows.Count; i++)
                    {
                        // For example, estate "A", building "3" and unit "2" give the label "A32".
                        AdressInfo adressInfo = new AdressInfo()
                        {
                            Xq = xq,
                            Ch = ch,
                            Dy = dataTable.Rows[i]["单元"].ToString(),
                            DisLbl = xq+ch+dataTable.Rows[i]["单元"].ToString()
                        };
                        result.UserAdressList.Add(adressInfo);
                    }
                }
                result.IsSuccess = true;
            }
            catch (Exception ex)
            {
                result.IsSuccess = false;
                result.Msg = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 获取某小区,某楼栋下的单元下的室
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public UserAdressListResult GetUserShList(Stream stream)
        {
            // Lists distinct rooms. Estate, building and unit are each optional filters, so a form
            // with none of them returns every room in the table.
            UserAdressListResult result = new UserAdressListResult();
            try
            {
                NameValueCollection nvc = HttpUtility.ParseQueryString(new StreamReader(stream, Encoding.Default).ReadToEnd());
                AdressInfo adressInfo = new AdressInfo()
                {
                    Xq = nvc["Xq"],
                    Ch = nvc["Ch"],
                    Dy = nvc["Dy"]
                };
                SOLDANIAEmergencyREST core = new SOLDANIAEmergencyREST();
                string sourceFilePath = EnvironmentTool.ConfCenterCityInterface + @"\conf\Peldavia_MapGISCitySvr_WaterAnalysis\WaterAnalysisDataSourceForStagingTables.xml";
                string connectionString = core.GetInfoItem(sourceFilePath, "userInfoConnString");
                string tableName = core.GetInfoItem(sourceFilePath, "userInfoTableName");
                // The base condition always exists and ends with a space, so each optional
                // condition can begin with "and". Xq=A and Dy=2 add 小区='A' and 单元='2'.
                string query = "室号 is not null and 室号<>'无' ";
                if (!string.IsNullOrWhiteSpace(adressInfo.Xq))
                    query += "and 小区='" + SqlText(adressInfo.Xq) + "'";
                if (!string.IsNullOrWhiteSpace(adressInfo.Ch))
                    query += "and 楼栋='" + SqlText(adressInfo.Ch) + "'";
                if (!string.IsNullOrWhiteSpace(adressInfo.Dy))
                    query += "and 单元='" + SqlText(adressInfo.Dy) + "'";
                string queryString = string.Format("select distinct 小区,楼栋,单元,室号 from {0} where {1}", tableName, query);
                DataSet ds = new DataSet();
                using (SqlConnection connection = new SqlConnection(connectionString))
                {
                    SqlDataAdapter dataAdapter = new SqlDataAdapter(queryString, connection);
                    dataAdapter.Fill(ds);
                }
                if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                {
                    result.IsSuccess = false;
                    result.Msg = "查询有误：" + queryString;
                }
                else
                {
                    DataTable dataTable = ds.Tables[0];
                    for (int i = 0; i < dataTable.Rows.Count; i++)
                    {
                        // Each row carries its own estate, building and unit, because any filter
                        // may have been left out and the rows can span several places.
                        AdressInfo addressInfo = new AdressInfo()
                        {
                            Xq = dataTable.Rows[i]["小区"].ToString(),
                            Ch = dataTable.Rows[i]["楼栋"].ToString(),
                            Dy=dataTable.Rows[i]["单元"].ToString(),
                            Sh = dataTable.Rows[i]["室号"].ToString()
                        };
                        // The label joins all four parts, so estate A, building 3, unit 2, room
                        // 101 give "A32101".
                        addressInfo.DisLbl = addressInfo.Xq + addressInfo.Ch + addressInfo.Dy+addressInfo.Sh;
                        result.UserAdressList.Add(addressInfo);
                    }
                }
                result.IsSuccess = true;
            }
            catch (Exception ex)
            {
                result.IsSuccess = false;
                result.Msg = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 获取停气短信发送记录
        /// </summary>
        /// <param name="PageSize"></param>
        /// <param name="PageIndex"></param>
        /// <param name="Mobile"></param>
        /// <param name="BDate"></param>
        /// <param name="EDate"></param>
        /// <param name="Status"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public ResultSendNoteDataTable GetSendMailDetailResult(int PageSize, int PageIndex, string Mobile, string BDate, string EDate, int Status,string type)
        {
            // Builds one page of the send history for display. It always reads through the _Ex
            // methods of MailForSOLDANIA.
            ResultSendNoteDataTable resultSendNote = new ResultSendNoteDataTable();
            try
            {
                resultSendNote.Total = 0;
                // Total and CurrentPage are set before any query runs, so they are already filled
                // in even if a later step fails.
                resultSendNote.CurrentPage = PageIndex;
                MailForSOLDANIA mail = new MailForSOLDANIA();
                // Total comes from a separate count call with the same filters, so the pager can
                // show the full size while only one page of rows is loaded. The final -1 is passed
                // in both calls.
                resultSendNote.Total = mail.GetSendNoteCount_Ex(Mobile, BDate, EDate, Status, -1);
                DataSet data = mail.GetSendNote_Ex(PageSize, PageIndex, Mobile, BDate, EDate, Status, -1);
                // An empty page returns failure with a message saying no send details were found.
                // Total still holds the count that was read.
                if (data.Tables.Count == 0 || data.Tables[0].Rows.Count == 0)
                {
                    resultSendNote.IsSuccess = false;
                    resultSendNote.Msg = "查询发送短信详情为空";
                    return resultSendNote;
                }
                DataTable dataTable = data.Tables[0];
                for (int i = 0, j = dataTable.Rows.Count; i < j; i++)
                {
                    SendMailNote notice = new SendMailNote();
                    notice.ID = Convert.ToInt32(dataTable.Rows[i]["ID"]);
                    notice.Mobile = dataTable.Rows[i]["Mobile"].ToString();
                    notice.Message = dataTable.Rows[i]["Message"].ToString();
                    // Shown as year-month-day 24-hour time. A DBNull SendTime makes Convert throw,
                    // and the whole page fails.
                    notice.SendTime = Convert.ToDateTime(dataTable.Rows[i]["SendTime"]).ToString("yyyy-MM-dd HH:mm:ss");
                    string status = Convert.ToString(dataTable.Rows[i]["Status"]);
                    // The pattern accepts an optional minus sign followed by any number of digits,
                    // including none. So "0" maps to success, "" maps to no response, and "-1" or
                    // "7" map to failure, while non-numeric text such as a word is shown as it is.
                    if (Regex.IsMatch(status, @"^[-]?\d*$"))
                    {
                        if (status == "0")
                        {
                            status = "成功";
                        }
                        else if (status == "")
                        {
                            status = "未回应";
                        }
                        else
                        {
                            status = "失败";
                        }
                    }
                    notice.Status = status;
                    notice.CodeType = dataTable.Rows[i]["CodeType"].ToString();
                    // Codes 0 to 3 are replaced by carrier labels. Any other value, including
                    // empty, is shown as it came.
                    if (notice.CodeType == "0")
                    {
                        notice.CodeType = "本省移动";
                    }
                    else if (notice.CodeType == "1")
                    {
                        notice.CodeType = "省外移动";
                    }
                    else if (notice.CodeType == "2")
                    {
                        notice.CodeType = "联通号码";
                    }
                    else if (notice.CodeType == "3")
                    {
                        notice.CodeType = "电信号码";
                    }
                    notice.SendBetch = dataTable.Rows[i]["SendBetch"].ToString();
                    resultSendNote.List.Add(notice);
                }
                resultSendNote.IsSuccess = true;
            }
            catch (Exception ex)
            {
                resultSendNote.IsSuccess = false;
                resultSendNote.Msg = ex.Message;
            }
            return resultSendNote;
        }

        /// <summary>
        /// 导出短信发送详情
        /// </summary>
        /// <param name="Mobile"></param>
        /// <param name="BDate"></param>
        /// <param name="EDate"></param>
        /// <param name="Status"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public ResultFlowData<string> ExportMailDetail(string Mobile, string BDate, string EDate, int Status, string type)
        {
            // Exports send history to a spreadsheet file and returns its name in DataList.
            ResultFlowData<string> result = new ResultFlowData<string>();
            try
            {
                MailForSOLDANIA mail = new MailForSOLDANIA();
                DataSet data;
                // "in" reads through GetSendNote and any other type through GetSendNote_Ex. Both
                // receive 500 and 1 in the page-size and page-index positions that
                // GetSendMailDetailResult uses, so the export holds at most one such page.
                if (type == "in")
                {
                    data = mail.GetSendNote(500, 1, Mobile, BDate, EDate, Status, -1);
                }
                else
                {
                    data = mail.GetSendNote_Ex(500, 1, Mobile, BDate, EDate, Status, -1);
                }
                if (data.Tables.Count == 0 || data.Tables[0].Rows.Count == 0)
                {
                    result.IsSuccess = false;
                    result.Msg = "查询发送短信列表为空";
                    return result;
                }
                string code = "";
                string strError = "";
                // The column names of this table, in Chinese, are the headers handed to the
                // export. All columns are untyped, so each value is stored as the object read.
                DataTable noticeTable = new DataTable();
                noticeTable.Columns.Add("ID");
                noticeTable.Columns.Add("号码");
                noticeTable.Columns.Add("号码类型");
                noticeTable.Columns.Add("发送内容");
                noticeTable.Columns.Add("发送时间");
                noticeTable.Columns.Add("状态");
                for (int i = 0, j = data.Tables[0].Rows.Count; i < j; i++)
                {
                    DataRow noticeRow = noticeTable.NewRow();
                    noticeRow["ID"] = data.Tables[0].Rows[i]["ID"];
                    noticeRow["号码"] = data.Tables[0].Rows[i]["Mobile"];
                    string type1 = Convert.ToString(data.Tables[0].Rows[i]["CodeType"]);
                    if (type1 == "0")
                    {
                        type1 = "本省移动";
                    }
                    else if (type1 == "1")
                    {
                        type1 = "省外移动";
                    }
                    else if (type1 == "2")
                    {
                        type1 = "联通号码";
                    }
                    else if (type1 == "3")
                    {
                        type1 = "电信号码";
                    }
                    noticeRow["号码类型"] = type1;
                    noticeRow["发送内容"] = data.Tables[0].Rows[i]["Message"];
                    // SendTime is copied as read, unlike the detail view, which formats it as
                    // text.
                    noticeRow["发送时间"] = data.Tables[0].Rows[i]["SendTime"];
                    string Status1 = Convert.ToString(data.Tables[0].Rows[i]["Status"]);
                    // Same status mapping as GetSendMailDetailResult: "0" is success, empty is no
                    // response, other numbers are failure, and other text is kept.
                    if (Regex.IsMatch(Status1, @"^[-]?\d*$"))
                    {
                        if (Status1 == "0")
                        {
                            Status1 = "成功";
                        }
                        else if (Status1 == "")
                        {
                            Status1 = "未回应";
                        }
                        else
                        {
                            Status1 = "失败";
                        }
                    }
                    noticeRow["状态"] = Status1;
                    noticeTable.Rows.Add(noticeRow);
                }
                // Export2Excel reports through two out values. Only a code of "0000" together with
                // an empty error counts as success.
                string excelFileName = ExportOper.Export2Excel(noticeTable, "", out code, out strError, null);
                if (code == "0000" && strError == "")
                {
                    result.DataList.Add(excelFileName);
                    result.IsSuccess = true;
                }
                else
                {
                    result.IsSuccess = false;
                    result.Msg = strError;
                }
            }
            catch (Exception ex)
            {
                result.IsSuccess = false;
                result.Msg = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 重发短信
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public Rnt ReSendMail(Stream stream)
        {
            // Resubmits past messages, each to its own number with its own text, and returns the
            // counts in Msg like SendMail.
            Rnt rnt = new Rnt();
            try
            {
                NameValueCollection nvc = HttpUtility.ParseQueryString(new StreamReader(stream, Encoding.Default).ReadToEnd());
                // The form field mailList holds a JSON array of SendMailNote objects, read with
                // Json.NET. Only Mobile and Message are used. A missing field throws, and the
                // catch reports it.
                List<SendMailNote> mailList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<SendMailNote>>(nvc["mailList"]);
                // Convert.ToString keeps a null type as null, which selects the _Ex path below.
                string type = Convert.ToString(nvc["type"]);
                // An empty array returns failure with a message saying the resend list is empty.
                // Entries are not deduplicated, so a repeated note is sent twice.
                if (mailList.Count > 0)
                {
                    MailForSOLDANIA mail = new MailForSOLDANIA();
                    int success = 0;
                    int fails = 0;
                    for (int i = 0; i < mailList.Count; i++)
                    {
                        int result;
                        if (type == "in")
                        {
                            result = mail.AddSendNoteLong(mailList[i].Mobile, mailList[i].Message, 1, "");
                        }
                        else
                        {
                            result = mail.AddSendNoteLong_Ex(mailList[i].Mobile, mailList[i].Message, 1, "");
                        }
                        if (result == 0)
                            success++;
                        else
                            fails++;
                    }
                    // As in SendMail, IsSuccess only means the loop finished. The per-message
                    // outcome is in the counts.
                    rnt.IsSuccess = true;
                    rnt.Msg = "提交成功：" + success + "条，失败：" + fails + "条";
                }
                else
                {
                    rnt.IsSuccess = false;
                    rnt.Msg = "重发短信列表为空";
                }
            }
            catch (Exception ex)
            {
                rnt.IsSuccess = false;
                rnt.Msg = ex.Message;
            }
            return rnt;
        }

        /// <summary>
        /// 根据选中停气通知模板发送短信
        /// </summary>
        /// <returns></returns>
        public Rnt SendGasMailByTemplate(Stream stream)
        {
            // Finds the residents covered by a set of address ranges and sends each of them the
            // template's content with their own address filled in.
            Rnt rnt = new Rnt();
            try
            {
                NameValueCollection nvc = HttpUtility.ParseQueryString(new StreamReader(stream, Encoding.Default).ReadToEnd());
                // Json.NET fills a GasTemplate from the template field. Only its Content is used
                // in this method.
                GasTemplate gasTemplate = Newtonsoft.Json.JsonConvert.DeserializeObject<GasTemplate>(nvc["template"]);
                // Each range may set any of estate, building, unit and room. The fields it sets
                // are combined with AND, and separate ranges are combined with OR.
                List<AdressInfo> userRange = Newtonsoft.Json.JsonConvert.DeserializeObject<List<AdressInfo>>(nvc["userRange"]);
                //根据用户范围查询用户
                SOLDANIAEmergencyREST core = new SOLDANIAEmergencyREST();
                string sourceFilePath = EnvironmentTool.ConfCenterCityInterface + @"\conf\Peldavia_MapGISCitySvr_WaterAnalysis\WaterAnalysisDataSourceForStagingTables.xml";
                string connectionString = core.GetInfoItem(sourceFilePath, "userInfoConnString");
                string tableName = core.GetInfoItem(sourceFilePath, "userInfoTableName");
                // Rows without a phone number, whether null or empty, are never selected.
                string whereSql = "电话 is not null and 电话<>''";
                whereSql += " and (";
                // Example: ranges [{Xq:A,Ch:3},{Xq:B}] produce 电话 is not null and 电话<>'' and
                // ((小区='A'and 楼栋='3') or (小区='B')).
                for (int i = 0; i < userRange.Count; i++)
                {
                    AdressInfo adressInfo = userRange[i];
                    if(i!=0)
                    whereSql += " or ";
                    whereSql += "(";
                    string query = "";
                    if (!string.IsNullOrWhiteSpace(adressInfo.Xq))
                        query += "and 小区='" + SqlText(adressInfo.Xq) + "'";
                    if (!string.IsNullOrWhiteSpace(adressInfo.Ch))
                        query += "and 楼栋='" + SqlText(adressInfo.Ch) + "'";
                    if (!string.IsNullOrWhiteSpace(adressInfo.Dy))
                        query += "and 单元='" + SqlText(adressInfo.Dy) + "'";
                    if(!string.IsNullOrWhiteSpace(adressInfo.Sh))
                        query += "and 室号='" + SqlText(adressInfo.Sh) + "'";
                    // Every condition starts with "and", so dropping the first three characters
                    // removes the leading "and" from the first one and leaves the inner conditions
                    // joined by "and".
                    query = query.Substring(3);
                    whereSql += query;
                    whereSql += ")";
                }
                whereSql += ")";
                // Only phone and address are needed. The phone is used to send, and the address
                // fills the template placeholder.
                string queryString = string.Format("select 电话,地址 from {0} where {1}", tableName, whereSql);
                DataSet ds = new DataSet();
                using (SqlConnection connection = new SqlConnection(connectionString))
                {
                    SqlDataAdapter dataAdapter = new SqlDataAdapter(queryString, connection);
                    dataAdapter.Fill(ds);
                }
                // No matching rows returns failure with a message saying no users were found to
                // send to, and nothing is sent.
                if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                {
                    rnt.IsSuccess = false;
                    rnt.Msg = "查询发送短信用户为空";
                    return rnt;
                }
                MailForSOLDANIA mail = new MailForSOLDANIA();
                int success = 0;
                int fails = 0;
                DataTable dataTable = ds.Tables[0];
                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    // Replace changes every occurrence of the placeholder, and it starts again
                    // from the original Content for each row, so no resident's address leaks into
                    // another resident's message.
                    string mailContent = gasTemplate.Content.Replace("<$#客户地址$>", dataTable.Rows[i]["地址"].ToString());
                    // Always uses the _Ex variant. Rows are not deduplicated, so a phone listed on
                    // several rows receives one message per row.
                    int result = mail.AddSendNoteLong_Ex(dataTable.Rows[i]["电话"].ToString(), mailContent, 1, "");
                    if (result == 0)
                        success++;
                    else
                        fails++;
                }
                rnt.IsSuccess = true;
                rnt.Msg = "提交成功：" + success + "条，失败：" + fails + "条";
            }
            catch (Exception ex)
            {
                rnt.IsSuccess = false;
                rnt.Msg = ex.Message;
            }
            return rnt;
        }

        /// <summary>
        /// 根据通知内容发送短信
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public Rnt SendGasNoticeMail(Stream stream)
        {
            // Sends free-text content to residents chosen by user number, by address ranges, or by
            // both. The address placeholder is filled in for each resident.
            Rnt rnt = new Rnt();
            try
            {
                NameValueCollection nvc = HttpUtility.ParseQueryString(new StreamReader(stream, Encoding.Default).ReadToEnd());
                string mailContent = nvc["mail"];
                // userIds is a comma-separated list of user numbers. A missing field is null, and
                // the Split call below then throws into the catch.
                string userIds = nvc["userIds"];
                //格式化用户编号
                string[] userIdsList = userIds.Split(new char[] { ',' });
                userIds = "";
                for (int i = 0; i < userIdsList.Length; i++)
                {
                    if (i != 0)
                        userIds += ",";
                    userIds += "'" + SqlText(userIdsList[i]) + "'";
                }
                // Ranges use the same JSON shape and the same AND/OR rules as
                // SendGasMailByTemplate.
                List<AdressInfo> userRange = Newtonsoft.Json.JsonConvert.DeserializeObject<List<AdressInfo>>(nvc["userRange"]);
                //根据选择用户的编号查询
                SOLDANIAEmergencyREST core = new SOLDANIAEmergencyREST();
                string sourceFilePath = EnvironmentTool.ConfCenterCityInterface + @"\conf\Peldavia_MapGISCitySvr_WaterAnalysis\WaterAnalysisDataSourceForStagingTables.xml";
                string connectionString = core.GetInfoItem(sourceFilePath, "userInfoConnString");
                string tableName = core.GetInfoItem(sourceFilePath, "userInfoTableName");
                string whereSql = "电话 is not null and 电话<>''";
                // Built exactly like the where clause in SendGasMailByTemplate, with the same
                // leading "and" removed by Substring(3).
                string query = "(";
                for (int i = 0; i < userRange.Count; i++)
                {
                    AdressInfo adressInfo = userRange[i];
                    if (i != 0)
                        query += " or ";
                    query += "(";
                    string subQuery = "";
                    if (!string.IsNullOrWhiteSpace(adressInfo.Xq))
                        subQuery += "and 小区='" + SqlText(adressInfo.Xq) + "'";
                    if (!string.IsNullOrWhiteSpace(adressInfo.Ch))
                        subQuery += "and 楼栋='" + SqlText(adressInfo.Ch) + "'";
                    if (!string.IsNullOrWhiteSpace(adressInfo.Dy))
                        subQuery += "and 单元='" + SqlText(adressInfo.Dy) + "'";
                    if (!string.IsNullOrWhiteSpace(adressInfo.Sh))
                        subQuery += "and 室号='" + SqlText(adressInfo.Sh) + "'";
                    subQuery = subQuery.Substring(3);
                    query += subQuery;
                    query += ")";
                }
                query += ")";
                // With no ranges, the clause selects only the listed user numbers. With ranges, it
                // selects residents matching any listed number or any range, for example (用户编号 in
                // ('7')) or ((小区='A')).
                if (userRange.Count == 0)
                {
                    whereSql += " and 用户编号 in (" + userIds + ")";
                }
                else
                {
                    whereSql += " and ((用户编号 in (" + userIds + ")) or " + query + ")";
                }
                string queryString = string.Format("select 电话,地址 from {0} where {1}",tableName,whereSql);
                DataSet ds = new DataSet();
                using (SqlConnection connection = new SqlConnection(connectionString))
                {
                    SqlDataAdapter dataAdapter = new SqlDataAdapter(queryString, connection);
                    dataAdapter.Fill(ds);
                }
                // No matching rows returns the same "no users found" failure as the template send.
                if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                {
                    rnt.IsSuccess = false;
                    rnt.Msg = "查询发送短信用户为空";
                    return rnt;
                }
                MailForSOLDANIA mail = new MailForSOLDANIA();
                int success = 0;
                int fails = 0;
                DataTable dataTable = ds.Tables[0];
                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    // Starts again from the original content for each row, so the address
                    // placeholder gets that row's address only.
                    string mailContent1 = mailContent.Replace("<$#客户地址$>", dataTable.Rows[i]["地址"].ToString());
                    int result = mail.AddSendNoteLong_Ex(dataTable.Rows[i]["电话"].ToString(), mailContent1, 1, "");
                    if (result == 0)
                        success++;
                    else
                        fails++;
                }
                rnt.IsSuccess = true;
                rnt.Msg = "提交成功：" + success + "条，失败：" + fails + "条";
            }
            catch (Exception ex)
            {
                rnt.IsSuccess = false;
                rnt.Msg = ex.Message;
            }
            return rnt;
        }

        /// <summary>
        /// Doubles every apostrophe so a value can sit inside a quoted SQL literal: O'Neil becomes
        /// O''Neil. A null input stays null, and string.Format then writes it as empty text.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
