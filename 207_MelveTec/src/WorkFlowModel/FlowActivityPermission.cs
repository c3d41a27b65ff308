/*
 * Reads and writes workflow permission data through the IDataBaseHandler given at construction.
 * The data is role assignments per activity in FLOW_ROLE_PURVIEW and per-node attribute rows in
 * ZDBWF_TEMPNODEBUSSATT, keyed by node ID and a type code. Each attribute row can own one grant
 * row in ZDBWF_TEMPRIGHT, linked through the attribute row's UID. Lookups build an entity with
 * only the key fields set and pass it to a DAO as the query template, while deletes and list
 * queries use raw SQL strings. Because grant rows hang off attribute rows, the attribute row for a
 * node and type must exist, via SaveNodeBussAttData or SetEnabled, before SaveNodetempRightData is
 * called. The grant row stores a comma-separated list: readers treat entries without a hyphen as
 * users and hyphenated entries as groups whose leading digit picks the group kind.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalraVia.QuickDataBase;

using ZalraVia.Commons.Lang;
using MelveTec.DataTblCtrlLayer;

using MelveTec.WorkFlowModel.Entity;

namespace MelveTec.WorkFlowModel
{
    public class FlowActivityPermission
    {
        private IDataBaseHandler m_handler;
        /// <summary>
        /// Internal, so instances are only made inside this assembly; every query this object
        /// issues goes through the one handler stored here.
        /// </summary>
        internal FlowActivityPermission(IDataBaseHandler handler)
        {
            m_handler = handler;
        }

        /// <summary>
        /// 获取某个具体活动允许操作的角色组
        /// </summary>
        /// <param name="ActivityID"></param>
        /// <returns></returns>
        public MwFlowRolePurview[] GetActivityPermissions(int ActivityID)
        {
            // The entity with only HuoDongID set acts as the filter, so GetArrayList returns every
            // role-assignment row for that activity.
            FLOW_ROLE_PURVIEW p = new FLOW_ROLE_PURVIEW();
            p.HuoDongID = Convert.ToInt32(ActivityID);
            DAO4FLOW_ROLE_PURVIEW dao = new DAO4FLOW_ROLE_PURVIEW(p, m_handler);
            List<FLOW_ROLE_PURVIEW> list = dao.GetArrayList();
            // No assigned roles gives null, not an empty array, so callers must check for null
            // before iterating.
            if (list == null || list.Count == 0)
            {
                return null;
            }
            List<MwFlowRolePurview> mwList = new List<MwFlowRolePurview>();
            foreach (FLOW_ROLE_PURVIEW pp in list)
            {
                mwList.Add(new MwFlowRolePurview(pp));
            }
            return mwList.ToArray();
        }

        /// <summary>
        /// Returns the flow ID, activity ID and node name of each node whose activity has a
        /// FLOW_ROLE_PURVIEW row for any of the given role IDs, ordered by flow ID. A null or empty
        /// role array returns null without querying.
        /// </summary>
        public DataSet GetUserCanDoFlowNode(int[] RoleIDs)
        {
            if (RoleIDs != null && RoleIDs.Length > 0)
            {
                // The joined IDs are spliced straight into the IN clause, so they must form a
                // comma-separated list of integers.
                string strin = ArrayHelper.ArrayToString((Array)RoleIDs, ',');
                //和自己任务交集的用户的角色组集合中包含该机构ID
                string sql = "SELECT 流程ID, 活动ID ,节点名称 FROM FLOWNODE WHERE 活动ID in(SELECT 活动ID from FLOW_ROLE_PURVIEW where 机构ID "
                    + " in (" + strin + ")) order by 流程ID";

                DataSet ds = m_handler.ExecuteQuery(sql);
                return ds;
            }
            return null;
        }

        /// <summary>
        /// 查询用户在某个角色中是否拥有权限，返回的是流程ID
        /// </summary>
        /// <param name="RoleIDs"></param>
        /// <returns></returns>
        public string[] GetUserCanCreateCaseFlow(int[] RoleIDs)
        {
            //可发起的流程必须是启用状态，而与业务无关，无论是否有添加业务
            if (RoleIDs != null && RoleIDs.Length == 0)
            {
                // An empty role array returns an empty array without touching the database.
                return new string[0];
            }
            string strin = ArrayHelper.ArrayToString((Array)RoleIDs, ',');
            // Keeps only flows with 流程状态=1 that contain a node with 节点类型=1 whose activity is
            // assigned to one of the roles; the nested IN subqueries walk from role to activity to
            // flow.
            string sql = " SELECT * from FLOWCTRLTBL where 流程状态=1 AND 流程ID in (SELECT 流程ID from FLOWNODE where 节点类型=1 and 活动ID"
                            +" in(SELECT 活动ID from FLOW_ROLE_PURVIEW where 机构ID in (" + strin + ")))";
            DataSet ds = m_handler.ExecuteQuery(sql);
            // Only the 流程ID column of the result reaches the caller.
            return ArrayHelper.FillFieldToArray(ds, "流程ID");
        }

        /// <summary>
        /// 在数据库中删除活动分配的角色
        /// </summary>
        public void DeletePermission(int ActivetyId, int RoleId)
        {
            // Removes just this activity/role pair; other roles on the same activity stay.
            string sql = "DELETE FROM FLOW_ROLE_PURVIEW WHERE 活动ID=" + ActivetyId + " AND 机构ID=" + RoleId;
            m_handler.ExecuteNonQuery(sql);
        }

        public void DeletePermissionByActivityId(int ActiveId)
        {
            // Removes every role assignment of the activity.
            string sql = "delete from FLOW_ROLE_PURVIEW where 活动ID=" + ActiveId;
            m_handler.ExecuteNonQuery(sql);
        }

        public int DeletePermissionByRoleId(int roleID)
        {
            string sql = "delete from FLOW_ROLE_PURVIEW where 机构ID="+roleID;
            // Hands back the handler's ExecuteNonQuery result for the delete.
            return m_handler.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 保存角色组数据
        /// </summary>
        /// <param name="pur"></param>
        public void SaveData(MwFlowRolePurview pur)
        {
            // The activity/role pair is the lookup key; GetOne finds the existing assignment if
            // there is one.
            FLOW_ROLE_PURVIEW p = new FLOW_ROLE_PURVIEW();
            p.JiGouID = pur.GroupID;
            p.HuoDongID = pur.ActiveID;
            DAO4FLOW_ROLE_PURVIEW dao = new DAO4FLOW_ROLE_PURVIEW(p, m_handler);
            FLOW_ROLE_PURVIEW nP = dao.GetOne();
            if (nP == null)
            {
                // New row: default undertaker and note are copied as given, even when null.
                nP = new FLOW_ROLE_PURVIEW();
                nP.HuoDongID = pur.ActiveID;
                nP.JiGouID = pur.GroupID;
                nP.MoRenChengBanRen = pur.DefaultUnderTakeMan;
                nP.BeiZhu = pur.BeiZhu;
                dao.SetEntity(nP);
                dao.Save();
            }
            else
            {
                // Existing row: a null default undertaker or note is stored as an empty string, so
                // an update always overwrites both fields.
                if (pur.DefaultUnderTakeMan != null)
                    nP.MoRenChengBanRen = pur.DefaultUnderTakeMan;
                else
                    nP.MoRenChengBanRen = "";
                if (pur.BeiZhu != null)
                    nP.BeiZhu = pur.BeiZhu;
                else
                    nP.BeiZhu = "";
                dao.SetEntity(nP);
                dao.Save();
            }
        }

        /// <summary>
        /// 保存节点业务属性信息
        /// </summary>
        /// <param name="info"></param>
        /// <param name="nodeid"></param>
        /// <param name="type"></param>
        public void SaveNodeBussAttData(NodeBussAtt info,string nodeid,int type)
        {
            // Upsert keyed by node ID and type. A missing row is inserted with the three flags
            // through Save, while an existing row gets its flags replaced through Update.
            ZDBWF_TEMPNODEBUSSATT fValue = GetEntify(nodeid, type);
            if (fValue == null)
            {
                ZDBWF_TEMPNODEBUSSATT p = new ZDBWF_TEMPNODEBUSSATT();
                p.Type = type;
                // Convert.ToInt32 throws FormatException for a non-numeric nodeid, and a null
                // nodeid becomes 0.
                p.NodeId = Convert.ToInt32(nodeid);
                p.IsLinkToDep = info.isLinkToDep;
                p.IsToUsers = info.isToUser;
                p.IsAllUsers = info.isAllUsers;
                DAO4ZDBWF_TEMPNODEBUSSATT nDAO = new DAO4ZDBWF_TEMPNODEBUSSATT(p, m_handler);
                nDAO.Save();
            }
            else
            {
                fValue.IsLinkToDep = info.isLinkToDep;
                fValue.IsToUsers = info.isToUser;
                fValue.IsAllUsers = info.isAllUsers;
                DAO4ZDBWF_TEMPNODEBUSSATT nDAO = new DAO4ZDBWF_TEMPNODEBUSSATT(fValue, m_handler);
                nDAO.Update();
            }

        }

        /// <summary>
        /// Only makes sure an attribute row exists for the node and type, with no flags set; an
        /// existing row is left untouched. This gives SaveNodetempRightData a row to attach its
        /// grant to.
        /// </summary>
        public void SaveNodeBussAttData( string nodeid, int type)
        {
            ZDBWF_TEMPNODEBUSSATT fValue = GetEntify(nodeid, type);
            if (fValue == null)
            {
                ZDBWF_TEMPNODEBUSSATT p = new ZDBWF_TEMPNODEBUSSATT();
                p.Type = type;
                p.NodeId = Convert.ToInt32(nodeid);
                DAO4ZDBWF_TEMPNODEBUSSATT nDAO = new DAO4ZDBWF_TEMPNODEBUSSATT(p, m_handler);
                nDAO.Save();
            }
        }


        /// <summary>
        /// 保存节点临时权限信息
        /// </summary>
        /// <param name="Groups"></param>
        /// <param name="nodeid"></param>
        /// <param name="type"></param>
        /// <param name="GrantType"></param>
        public void SaveNodetempRightData(string Groups, string nodeid, int type,string GrantType)
        {
            // The grant row is found through the attribute row's UID, so the attribute row for
            // nodeid and type has to exist first or reading UID fails.
            ZDBWF_TEMPRIGHT fValue = GetTEMPRIGHTEntify(GetEntify(nodeid, type).UID);
            if (fValue == null)
            {
                ZDBWF_TEMPRIGHT p = new ZDBWF_TEMPRIGHT();
                p.NodeAttribleId = GetEntify(nodeid, type).UID;
                // GrantType arrives as a string and is converted to an int. Groups is stored as
                // given, as the comma-separated list that the GetTEMPRIGHT readers split.
                p.GrantType = Convert.ToInt32(GrantType);
                p.GrantObjId = Groups;
                DAO4ZDBWF_TEMPRIGHT nDAO = new DAO4ZDBWF_TEMPRIGHT(p, m_handler);
                nDAO.Save();
            }
            else
            {
                fValue.GrantType = Convert.ToInt32(GrantType);
                fValue.GrantObjId = Groups;
                DAO4ZDBWF_TEMPRIGHT nDAO = new DAO4ZDBWF_TEMPRIGHT(fValue, m_handler);
                nDAO.Update();
            }
        }

        /// <summary>
        /// 获取节点角色组信息
        /// </summary>
        /// <param name="nodeid"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public string GetTEMPRIGHTGroups(string nodeid, int type)
        {
            ZDBWF_TEMPRIGHT p = new ZDBWF_TEMPRIGHT();
            // Returns the raw stored list, or null when either the attribute row or its grant row
            // is missing.
            if (GetEntify(nodeid, type) != null)
            {
                p.NodeAttribleId = GetEntify(nodeid, type).UID;
                DAO4ZDBWF_TEMPRIGHT nDAO = new DAO4ZDBWF_TEMPRIGHT(p, m_handler);
                ZDBWF_TEMPRIGHT one = nDAO.GetOne();
                if (one != null)
                {
                    return one.GrantObjId;
                }
            }
            return null;
        }

        /// <summary>
        /// 设置是否可用
        /// </summary>
        public void SetEnabled(string nodeid, int type,string Enable)
        {
            // Same upsert as SaveNodeBussAttData but for the Enabled flag. The IsNodeID checks
            // below compare it to "Y", so any other value counts as disabled.
            ZDBWF_TEMPNODEBUSSATT fValue = GetEntify(nodeid, type);
            if (fValue == null)
            {
                ZDBWF_TEMPNODEBUSSATT p = new ZDBWF_TEMPNODEBUSSATT();
                p.Type = type;
                p.NodeId = Convert.ToInt32(nodeid);
                p.Enabled = Enable;
                DAO4ZDBWF_TEMPNODEBUSSATT nDAO = new DAO4ZDBWF_TEMPNODEBUSSATT(p, m_handler);
                nDAO.Save();
            }
            else
            {
                fValue.Enabled = Enable;
                DAO4ZDBWF_TEMPNODEBUSSATT nDAO = new DAO4ZDBWF_TEMPNODEBUSSATT(fValue, m_handler);
                nDAO.Update();
            }
        }

        /// <summary>
        /// 获取节点角色信息
        /// </summary>
        /// <param name="nodeid"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public string GetTEMPRIGHTUser(string nodeid, int type)
        {
            ZDBWF_TEMPRIGHT p = new ZDBWF_TEMPRIGHT();
            if (GetEntify(nodeid, type) != null)
            {
                p.NodeAttribleId = GetEntify(nodeid, type).UID;
                DAO4ZDBWF_TEMPRIGHT nDAO = new DAO4ZDBWF_TEMPRIGHT(p, m_handler);
                ZDBWF_TEMPRIGHT one = nDAO.GetOne();
                // A grant row whose list is null is treated like a missing row and gives null.
                if (one != null&&one.GrantObjId!=null)
                {
                    string[] values = one.GrantObjId.Split(',');
                    List<string> s = new List<string>();
                    for (int i = 0; i < values.Length; i++)
                    {
                        // Keeps entries without a hyphen: from "12,2-5,34" only 12 and 34 survive
                        // and are joined again with commas.
                        if (values[i].IndexOf("-") == -1)
                        {
                            s.Add(values[i]);
                        }
                    }
                    return ArrayHelper.ArrayToString(s, ',');
                }
            }
            return null;
        }

        /// <summary>
        /// 获取节点角色信息
        /// </summary>
        /// <param name="nodeid"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public string GetTEMPRIGHTRole(string nodeid, int type)
        {
            ZDBWF_TEMPRIGHT p = new ZDBWF_TEMPRIGHT();
            if (GetEntify(nodeid, type) != null)
            {
                p.NodeAttribleId = GetEntify(nodeid, type).UID;
                DAO4ZDBWF_TEMPRIGHT nDAO = new DAO4ZDBWF_TEMPRIGHT(p, m_handler);
                ZDBWF_TEMPRIGHT one = nDAO.GetOne();
                if (one != null && one.GrantObjId != null)
                {
                    string[] values = one.GrantObjId.Split(',');
                    List<string> s = new List<string>();
                    for (int i = 0; i < values.Length; i++)
                    {
                        // The opposite filter keeps only hyphenated entries, so "12,2-5,34" keeps
                        // just "2-5".
                        if (values[i].IndexOf("-") != -1)
                        {
                            s.Add(values[i]);
                        }
                    }
                    return ArrayHelper.ArrayToString(s, ',');
                }
            }
            return null;
        }

        /// <summary>
        /// 获取节点角色原始数据值
        /// </summary>
        /// <param name="nodeid"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public List<string> GetTEMPRIGHTAll(string nodeid, int type)
        {
            ZDBWF_TEMPRIGHT p = new ZDBWF_TEMPRIGHT();
            if (GetEntify(nodeid, type) != null)
            {
                p.NodeAttribleId = GetEntify(nodeid, type).UID;
                DAO4ZDBWF_TEMPRIGHT nDAO = new DAO4ZDBWF_TEMPRIGHT(p, m_handler);
                ZDBWF_TEMPRIGHT one = nDAO.GetOne();
                if (one != null && one.GrantObjId != null)
                {
                    // Returns every entry unfiltered. An empty stored string gives a list with one
                    // empty entry, because splitting "" yields one element.
                    string[] values = one.GrantObjId.Split(',');
                    List<string> s = new List<string>();
                    for (int i = 0; i < values.Length; i++)
                    {
                        s.Add(values[i]);
                    }
                    return s;
                }
            }
            return null;
        }

        /// <summary>
        /// 获取节点角色Groups
        /// </summary>
        /// <param name="nodeid"></param>
        /// <param name="type"></param>
        /// <param name="Grouptype">grouptype=3为人员组LCS，grouptype=2为行政组DZ，grouptype=1为用户Z</param>
        /// <returns></returns>
        public List<string> GetTEMPRIGHTAllUser(string nodeid, int type,string Grouptype)
        {
            ZDBWF_TEMPRIGHT p = new ZDBWF_TEMPRIGHT();
            if (GetEntify(nodeid, type) != null)
            {
                p.NodeAttribleId = GetEntify(nodeid, type).UID;
                DAO4ZDBWF_TEMPRIGHT nDAO = new DAO4ZDBWF_TEMPRIGHT(p, m_handler);
                ZDBWF_TEMPRIGHT one = nDAO.GetOne();
                // Unlike the other readers, an empty list string also returns null here.
                if (one != null && !string.IsNullOrEmpty(one.GrantObjId))
                {
                    string[] values = one.GrantObjId.Split(',');
                    List<string> s = new List<string>();
                    for (int i = 0; i < values.Length; i++)
                    {
                        // Grouptype "1" keeps entries without a hyphen. "2" and "3" keep
                        // hyphenated entries that begin with that digit, so from "12,2-5,3-8" type
                        // "2" keeps "2-5" and type "3" keeps "3-8". Any other Grouptype gives an
                        // empty list.
                        if (Grouptype.Equals("1"))
                        {
                            if (values[i].IndexOf("-") == -1)
                            {
                                s.Add(values[i]);
                            }
                        }
                        else if (Grouptype.Equals("2"))
                        {
                            if (values[i].IndexOf("-") != -1 && values[i].IndexOf(Grouptype) == 0)
                            {
                                s.Add(values[i]);
                            }
                        }
                        else if (Grouptype.Equals("3"))
                        {
                            if (values[i].IndexOf("-") != -1 && values[i].IndexOf(Grouptype) == 0)
                            {
                                s.Add(values[i]);
                            }
                        }
                    }
                    return s;
                }
            }
            return null;
        }


        public ZDBWF_TEMPRIGHT GetTEMPRIGHTEntify(int ID0)
        {
            ZDBWF_TEMPRIGHT p = new ZDBWF_TEMPRIGHT();
            // The grant row is looked up by the attribute row's UID; null when none exists.
            p.NodeAttribleId= ID0;
            DAO4ZDBWF_TEMPRIGHT nDAO = new DAO4ZDBWF_TEMPRIGHT(p, m_handler);
            ZDBWF_TEMPRIGHT one = nDAO.GetOne();

            return one;
        }

        public ZDBWF_TEMPNODEBUSSATT GetEntify(string nodeid, int type)
        {
            ZDBWF_TEMPNODEBUSSATT p = new ZDBWF_TEMPNODEBUSSATT();
            // Most methods here start from this lookup by node ID and type, which returns null
            // when no row matches.
            p.NodeId = Convert.ToInt32(nodeid);
            p.Type = type;
            DAO4ZDBWF_TEMPNODEBUSSATT nDAO = new DAO4ZDBWF_TEMPNODEBUSSATT(p, m_handler);
            ZDBWF_TEMPNODEBUSSATT one = nDAO.GetOne();

            return one;
        }

        /// <summary>
        /// 获取节点业务属性信息
        /// </summary>
        /// <param name="nodeid"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public NodeBussAtt GetTEMPNODEBUSSATTEntify(string nodeid, int type)
        {
            ZDBWF_TEMPNODEBUSSATT p = new ZDBWF_TEMPNODEBUSSATT();
            p.NodeId = Convert.ToInt32(nodeid);
            p.Type = type;
            DAO4ZDBWF_TEMPNODEBUSSATT nDAO = new DAO4ZDBWF_TEMPNODEBUSSATT(p, m_handler);
            // Same lookup as GetEntify, but the row is wrapped in a NodeBussAtt; null when no row
            // exists.
            ZDBWF_TEMPNODEBUSSATT one = nDAO.GetOne();
            if (one != null)
            {
                NodeBussAtt nfo= new NodeBussAtt(one);
                return nfo;
            }
            return null;
        }

        /// <summary>
        /// 获得办件业务标签是否可以转移
        /// </summary>
        /// <param name="nodeID"></param>
        /// <returns></returns>
        public bool IsNodeIDCanJoint(string nodeID)
        {
            ZDBWF_TEMPNODEBUSSATT p = new ZDBWF_TEMPNODEBUSSATT();
            p.NodeId = Convert.ToInt32(nodeID);
            // Looks at the attribute row with type 4; true only when the row exists and Enabled is
            // exactly "Y", so a missing row means false.
            p.Type = 4;
            DAO4ZDBWF_TEMPNODEBUSSATT nDAO = new DAO4ZDBWF_TEMPNODEBUSSATT(p, m_handler);
            ZDBWF_TEMPNODEBUSSATT one = nDAO.GetOne();
            if (one != null && one.Enabled == "Y")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获得办件业务标签是否可以修改
        /// </summary>
        /// <param name="nodeID"></param>
        /// <returns></returns>
        public bool IsNodeIDCanModify(string nodeID)
        {
            ZDBWF_TEMPNODEBUSSATT p = new ZDBWF_TEMPNODEBUSSATT();
            p.NodeId = Convert.ToInt32(nodeID);
            // Same rule as IsNodeIDCanJoint, applied to the row with type 2.
            p.Type = 2;
            DAO4ZDBWF_TEMPNODEBUSSATT nDAO = new DAO4ZDBWF_TEMPNODEBUSSATT(p, m_handler);
            ZDBWF_TEMPNODEBUSSATT one = nDAO.GetOne();
            if (one != null && one.Enabled == "Y")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获得办件是否可以查看
        /// </summary>
        /// <param name="nodeID"></param>
        /// <returns></returns>
        public bool IsNodeIDCanCaseViewDoing(string nodeID)
        {
            ZDBWF_TEMPNODEBUSSATT p = new ZDBWF_TEMPNODEBUSSATT();
            p.NodeId = Convert.ToInt32(nodeID);
            // Same rule, applied to the row with type 1.
            p.Type = 1;
            DAO4ZDBWF_TEMPNODEBUSSATT nDAO = new DAO4ZDBWF_TEMPNODEBUSSATT(p, m_handler);
            ZDBWF_TEMPNODEBUSSATT one = nDAO.GetOne();
            if (one != null && one.Enabled == "Y")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获得跳转节点是否可以查看
        /// </summary>
        /// <param name="nodeID"></param>
        /// <returns></returns>
        public bool IsNodeIDCanZDCaseViewDoing(string nodeID)
        {
            ZDBWF_TEMPNODEBUSSATT p = new ZDBWF_TEMPNODEBUSSATT();
            p.NodeId = Convert.ToInt32(nodeID);
            // Same rule, applied to the row with type 5.
            p.Type = 5;
            DAO4ZDBWF_TEMPNODEBUSSATT nDAO = new DAO4ZDBWF_TEMPNODEBUSSATT(p, m_handler);
            ZDBWF_TEMPNODEBUSSATT one = nDAO.GetOne();
            if (one != null && one.Enabled == "Y")
            {
                return true;
            }
            return false;
        }
        
    }
}
