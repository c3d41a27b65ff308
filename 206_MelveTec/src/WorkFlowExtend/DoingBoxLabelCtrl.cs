/*
 * Wraps the database work for case labels: FLOW_LABEL holds each label's name, colour, image and
 * remark, and FLOW_LABELSETTINGS links a user's case number to a label ID. Queries and deletes are
 * sent as SQL text through one IDataBaseHandler, which comes from the caller or from
 * DbConfigInfo's shared context. Saves go through the DAO classes for FLOW_LABEL and
 * FLOW_LABELSETTINGS. Results come back as DataSets, string arrays, a Hashtable keyed by case
 * number, or LabelColorSchema objects that carry a label's display data between callers and
 * SaveLabel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using ZalraVia.QuickDataBase;
using ZalraVia.DbConfiguration;
using ZalraVia.Commons.Lang;
using MelveTec.WorkFlowExtend.DataLayer;
namespace MelveTec.WorkFlowExtend
{
    /// <summary>
    /// DoingBox中标签的数据库操作功能封装
    /// </summary>
    public class DoingBoxLabelCtrl
    {
        /// <summary>
        /// Every method uses this handler; it is set once in a constructor and never replaced.
        /// </summary>
        IDataBaseHandler m_handler = null;
        public DoingBoxLabelCtrl(IDataBaseHandler handler)
        {
            // A null handler is refused at construction, so later calls do not fail on it.
            if (handler == null) throw new ArgumentNullException();
            m_handler = handler;
        }
        public DoingBoxLabelCtrl()
        {
            // This form takes the handler from DbConfigInfo's shared DataBaseContext instead of a
            // caller-supplied one.
            m_handler = DbConfigInfo.Instance.DataBaseContext.Handler;
        }
        /// <summary>
        /// 获取DoingBox中某用户的所有标签
        /// </summary>
        public DataSet GetUserLabes(int UserID)
        {
           string SeletSQL = " SELECT * FROM FLOW_LABEL WHERE 用户ID=" + UserID;
           return m_handler.ExecuteQuery(SeletSQL);
        }
        /// <summary>
        /// 删除某个标签，删除后，将删除所有引用到该标签的标签应用
        /// </summary>
        public void DeleteUserLabel(int LabelID0)
        {
            string SeletSQL = " DELETE FROM FLOW_LABEL WHERE ID0=" + LabelID0;
            string DeleteSQL = " DELETE FROM FLOW_LABELSETTINGS WHERE 标签ID=" + LabelID0;
            // Settings that reference the label are deleted first, so no setting is left pointing
            // at a removed label. The variable names are swapped: DeleteSQL removes the settings
            // and SeletSQL removes the label.
            m_handler.ExecuteNonQuery(DeleteSQL);//先删除应用
            m_handler.ExecuteNonQuery(SeletSQL);
        }
        /// <summary>
        /// 更改某个标签
        /// </summary>
        public void ChangeUserLabel(int LabelID0, string CaseNo, int UserID)
        {
            FLOW_LABELSETTINGS en = new FLOW_LABELSETTINGS();
            en.AnJianBianHao = CaseNo;
            en.YongHuID = UserID;
            DAO4FLOW_LABELSETTINGS dao = new DAO4FLOW_LABELSETTINGS(en, m_handler);
            // The entity carries only the case number and user. The first row GetArrayList returns
            // is taken as that pair's existing setting, and only its label ID is changed; any
            // further rows are left as they are.
            List<FLOW_LABELSETTINGS> list = dao.GetArrayList();
            FLOW_LABELSETTINGS entmp = null;
            if (list != null && list.Count > 0)
            {
                entmp = list[0];
                entmp.BiaoQianID = LabelID0;
            } 
            // With no existing row, a fresh setting is built for the pair, so the single Save call
            // below receives either the fetched entity or the new one.
            if (entmp == null)
            {
                entmp = new FLOW_LABELSETTINGS();
                entmp.AnJianBianHao = CaseNo;
                entmp.YongHuID = UserID;
                entmp.BiaoQianID = LabelID0;
            }
            DAO4FLOW_LABELSETTINGS daotmp = new DAO4FLOW_LABELSETTINGS(entmp, m_handler);
            daotmp.Save();
        }
        /// <summary>
        /// 取消用户关注案件
        /// </summary>
        public void CancelUserLabel(string CaseNo, int UserID)
        {
            // A null or empty case number does nothing. Single quotes are doubled, so case A'1 is
            // written as 'A''1' in the statement.
            if (string.IsNullOrEmpty(CaseNo)) return;
            string seletsql = " DELETE FROM FLOW_LABELSETTINGS WHERE 案件编号='{0}' AND 用户ID={1} ";
            string sql = string.Format(seletsql, CaseNo.Replace("'", "''"), UserID.ToString());
            m_handler.ExecuteNonQuery(sql);
        }
        /// <summary>
        ///  获取某人的标签应用情况
        /// </summary>
        public Hashtable GetUserLabelColorSchemes(int UserID, string[] CaseNoArray)
        {
            // The filter always limits to one user; a null or empty CaseNoArray leaves it there
            // and returns all of that user's settings.
            string strwhere = " A.用户ID=" + UserID;
            if (CaseNoArray != null && CaseNoArray.Length > 0)
            {
                if (CaseNoArray.Length == 1) strwhere += " AND 案件编号='" + CaseNoArray[0].Replace("'","") + "'";
                else
                {
                    // Several case numbers become an IN list: {"A1","B'2"} gives IN('A1','B''2'),
                    // and a null entry becomes ''.
                    string[] quoted = new string[CaseNoArray.Length];
                    for (int i = 0; i < CaseNoArray.Length; i++)
                    {
                        quoted[i] = "'" + (CaseNoArray[i] ?? string.Empty).Replace("'", "''") + "'";
                    }
                    strwhere += " AND 案件编号 IN(" + string.Join(",", quoted) + ")";
                }
            }
            string seletsql = " SELECT A.*,B.类型名称,B.类型颜色,B.图片路径 FROM FLOW_LABELSETTINGS A,FLOW_LABEL B WHERE ";
            // The join keeps only settings whose label ID matches a FLOW_LABEL row and adds that
            // label's name, colour and image path.
            seletsql = seletsql + strwhere + " AND B.ID0=A.标签ID";
            DataSet ds = m_handler.ExecuteQuery(seletsql);
            // When no row matches, the method returns null instead of an empty Hashtable, so
            // callers must check for null.
            if (ds != null && ds.Tables[0].Rows.Count>0)
            {
                Hashtable htbl = new Hashtable();
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    // Keyed by case number, so if two rows share a case number the one read later
                    // replaces the earlier. The four-argument constructor leaves Remark null.
                    htbl[Convert.ToString(dr["案件编号"])] = new LabelColorSchema(Convert.ToInt32(dr["用户ID"]), Convert.ToString(dr["类型名称"]),
                         Convert.ToString(dr["类型颜色"]), Convert.ToString(dr["图片路径"]));
                }
                return htbl;
            }
            return null;
        }
        public LabelColorSchema GetUserLabelColorSchemes(int UserID, string CaseNo)
        {
            // Reuses the array overload with a single case number and then looks that case up in
            // the result, giving null when nothing matched.
            Hashtable htbl = GetUserLabelColorSchemes(UserID, new string[] { CaseNo });
            if (htbl != null && htbl.Count > 0) return htbl[CaseNo] as LabelColorSchema;
            return null;
        }
        /// <summary>
        /// 获取单个标签
        /// </summary>
        public LabelColorSchema GetLabel(int LabelID0)
        {
            string seletsql = " SELECT * FROM FLOW_LABEL WHERE ID0=" + LabelID0;
            DataSet ds = m_handler.ExecuteQuery(seletsql);
            // Exactly one row is required, and zero rows gives null. Unlike the settings query,
            // this one also fills Remark from the 备注 column.
            if (ds != null && ds.Tables[0].Rows.Count == 1)
            {
                DataRow dr = ds.Tables[0].Rows[0];
                return new LabelColorSchema(Convert.ToInt32(dr["用户ID"]), Convert.ToString(dr["类型名称"]),
                    Convert.ToString(dr["类型颜色"]), Convert.ToString(dr["图片路径"]), Convert.ToString(dr["备注"]));
            }
            return null;
        }
        /// <summary>
        ///  根据标签应用ID取出应用的案件编号
        /// </summary>
        public string[] GetCaseNoByLabelID0(int UserID,int LabelID0)
        {
            string seletsql = " SELECT * FROM FLOW_LABELSETTINGS WHERE 标签ID=" + LabelID0;
            // Only a positive UserID narrows the search to that user; the overload below passes -1
            // to search every user's settings for the label.
            if (UserID > 0)
            {
                seletsql += " AND 用户ID="+UserID;
            }
            DataSet ds = m_handler.ExecuteQuery(seletsql);
            // The result's case-number column is handed to ArrayHelper.FillFieldToArray to form
            // the returned array.
            return ArrayHelper.FillFieldToArray(ds, "案件编号");
        }
        public string[] GetCaseNoByLabelID0( int LabelID0)
        {
            return GetCaseNoByLabelID0(-1, LabelID0);
        }
        /// <summary>
        /// 保存或修改标签
        /// 标签ID，传-1时保存，传标签ID时修改标签
        /// </summary>
        public void SaveLabel(int LabelID0, LabelColorSchema Schema)
        {
            FLOW_LABEL en = null;
            // A positive ID is looked up first. If no row is found, or the ID is zero or negative
            // such as the documented -1, a new FLOW_LABEL is filled instead, so an unknown ID adds
            // a label.
            if (LabelID0>0) {
                en = new FLOW_LABEL();
                en.ID0 = LabelID0;
                DAO4FLOW_LABEL dao = new DAO4FLOW_LABEL(en, m_handler);
                List<FLOW_LABEL> list = dao.GetArrayList();
                // en is cleared so that a missing row falls through to the new-entity branch,
                // rather than saving the entity that holds only an ID.
                en = null;
                if (list != null && list.Count > 0) en = list[0];
            }
            if (en == null) en = new FLOW_LABEL();
            // All five fields are overwritten from Schema, so a null Schema throws here. A Schema
            // built with the four-argument constructor writes a null remark.
            en.BeiZhu = Schema.Remark;
            en.LeiXingMingCheng = Schema.Text;
            en.LeiXingYanSe = Schema.vColor;
            en.TuPianLuJing = Schema.image;
            en.YongHuID = Schema.UserID;
            DAO4FLOW_LABEL daotmp = new DAO4FLOW_LABEL(en, m_handler);
            daotmp.Save();
        }
    }
    /// <summary>
    /// 标签的颜色属性
    /// </summary>
    public class LabelColorSchema
    {
        /// <summary>
        /// Plain public fields with no checks; vColor and image carry the label's colour and image
        /// path as read from FLOW_LABEL.
        /// </summary>
        public int UserID;
        public string Text;
        public string vColor;
        public string image;
        public string Remark;
        public LabelColorSchema()
        {
        }
        public LabelColorSchema(int userID, string text, string Color, string ImageUrl, string remark)
        {
            UserID = userID;
            Text = text;
            vColor = Color;
            image = ImageUrl;
            Remark = remark;
        }
        /// <summary>
        /// Leaves Remark null; GetUserLabelColorSchemes uses this form because its query does not
        /// select the remark column.
        /// </summary>
        public LabelColorSchema(int userID, string text, string Color, string ImageUrl)
        {
            UserID = userID;
            Text = text;
            vColor = Color;
            image = ImageUrl;
        }
    }
    
}
