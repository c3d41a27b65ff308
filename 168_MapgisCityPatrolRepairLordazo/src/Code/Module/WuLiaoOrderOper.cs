/*
 * Serves a material workflow. It looks up the enterprise, company, factory, store and cost-center
 * tree for a user or a factory, and lists the material groups and materials a factory store
 * carries. It also posts a material order and records it in the local tables, and reads back what
 * a work order has drawn. Every public method returns a result whose ResultCode is 200 on success,
 * or -400 with the exception's message on any failure, so a thrown exception is how error text
 * reaches the caller. FetchWuLiaoZuByKu and FetchWuLiaoByZu take the factory and store codes that
 * the tree carries. All SQL is built as text, with string values passed through SafeSql first.
 */
using MapgisCity_PatrolRepair_Lordazo.Code.Entity;
using Robot;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;

namespace MapgisCity_PatrolRepair_Lordazo.Code.Module
{
    /// <summary>
    /// Holds no fields and every method is static. Each call runs its own queries through
    /// DatabaseHelper.Instance, so calls share nothing but the database.
    /// </summary>
    public class WuLiaoOrderOper
    {
        /// <summary>
        /// 获取物料成本列表【云端业务系统-Robot-Mobile接口】
        /// </summary>
        public static ResultData<QiYeBean> FetchWuLiaoChenBenList(int userID, string gcCode)
        {
            ResultData<QiYeBean> result = new ResultData<QiYeBean>();

            try
            {
                string sql = "";
                string err = "";

                // With no factory code given, the user's site is found first from their role
                // groups, and that site name picks the mapping rows. With a factory code given,
                // the mapping rows are selected by that code directly.
                if (string.IsNullOrEmpty(gcCode))
                {
                    //根据 '站点_' 开头获取站点名称
                    sql = "SELECT TOP 1 G.名称 FROM FLOW_USER_ROLE R LEFT JOIN FLOW_GROUPS G ON R.机构ID=G.机构ID WHERE R.用户ID=" + userID + " AND G.名称 LIKE '站点[_]%'";
                    // In the SQL Server LIKE pattern, [_] matches a literal underscore, so only
                    // group names that start with the exact prefix 站点_ qualify. TOP 1 keeps just
                    // one of them.
                    string zdName = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, ref err));
                    // The helper returns failure text through err. Every query in this class
                    // treats a non-empty err as an error and throws it, so the text becomes
                    // ResultMessage.
                    if (!string.IsNullOrEmpty(err)) throw new Exception(err);
                    // Convert.ToString turns a null or DBNull scalar into an empty string. A user
                    // with no matching group therefore ends here.
                    if (string.IsNullOrEmpty(zdName)) throw new Exception("未获取到人员站点信息");

                    sql = "SELECT * FROM CIV_SAP_属地对应表 WHERE 站点名称='" + SafeSql(zdName) + "'";
                }
                else
                    sql = "SELECT * FROM CIV_SAP_属地对应表 WHERE 工厂代码='" + SafeSql(gcCode) + "'";

                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref err);
                if (!string.IsNullOrEmpty(err)) throw new Exception(err);
                // An empty mapping is reported as a -400 error rather than as an empty tree.
                if (dt == null || dt.Rows.Count == 0) throw new Exception("属地对应表配置有误");

                // Only one enterprise object is built. Its Code and Name are overwritten on every
                // row, so when rows differ the last row's 企业代码 and 企业名称 are the ones returned.
                QiYeBean model = new QiYeBean();
                foreach (DataRow dr in dt.Rows)
                {
                    model.Code = Convert.ToString(dr["企业代码"]);
                    model.Name = Convert.ToString(dr["企业名称"]);

                    string gsCode = Convert.ToString(dr["公司代码"]);
                    // A row with no company code still sets the enterprise fields above, but adds
                    // nothing below them.
                    if (string.IsNullOrEmpty(gsCode)) continue;

                    if (model.GongSiList == null) model.GongSiList = new List<GongSiBean>();
                    // Find does a linear search to merge rows that share a code. For example, rows
                    // (C1,F1,K1) and (C1,F1,K2) give one company C1 with one factory F1 that holds
                    // stores K1 and K2.
                    GongSiBean gsBean = model.GongSiList.Find(gs => gs.Code == gsCode);
                    if (gsBean == null)
                    {
                        gsBean = new GongSiBean();
                        gsBean.Code = gsCode;
                        gsBean.Name = Convert.ToString(dr["公司名称"]);
                        model.GongSiList.Add(gsBean);
                    }

                    string facCode = Convert.ToString(dr["工厂代码"]);
                    // Without a factory code, the row's store and cost center have no parent to
                    // attach to, so they are dropped.
                    if (string.IsNullOrEmpty(facCode)) continue;

                    if (gsBean.GongChangList == null) gsBean.GongChangList = new List<GongChangBean>();
                    GongChangBean gcBean = gsBean.GongChangList.Find(gc => gc.Code == facCode);
                    if (gcBean == null)
                    {
                        gcBean = new GongChangBean();
                        gcBean.Code = facCode;
                        gcBean.Name = Convert.ToString(dr["工厂名称"]);
                        gsBean.GongChangList.Add(gcBean);
                    }

                    string kuCode = Convert.ToString(dr["物料库代码"]);
                    // Store and cost center are checked separately, so a row may add either one,
                    // both or neither to the factory.
                    if (!string.IsNullOrEmpty(kuCode))
                    {
                        if (gcBean.WuLiaoKuList == null) gcBean.WuLiaoKuList = new List<WuLiaoKuBean>();
                        WuLiaoKuBean kuBean = gcBean.WuLiaoKuList.Find(ku => ku.Code == kuCode);
                        if (kuBean == null)
                        {
                            kuBean = new WuLiaoKuBean();
                            kuBean.Code = kuCode;
                            kuBean.Name = Convert.ToString(dr["物料库名称"]);
                            gcBean.WuLiaoKuList.Add(kuBean);
                        }
                    }

                    string cbCode = Convert.ToString(dr["成本中心代码"]);
                    if (!string.IsNullOrEmpty(cbCode))
                    {
                        if (gcBean.ChenBenCenterList == null) gcBean.ChenBenCenterList = new List<SAPBean>();
                        SAPBean cbBean = gcBean.ChenBenCenterList.Find(cb => cb.Code == cbCode);
                        if (cbBean == null)
                        {
                            cbBean = new SAPBean();
                            cbBean.Code = cbCode;
                            cbBean.Name = Convert.ToString(dr["成本中心名称"]);
                            gcBean.ChenBenCenterList.Add(cbBean);
                        }
                    }
                }

                result.ResultCode = 200;
                result.ResultMessage = "";
                // DataList always holds exactly one enterprise on success.
                result.DataList.Add(model);

                return result;
            }
            catch (Exception ex)
            {
                result.ResultCode = -400;
                result.ResultMessage = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// 获取物料组列表【云端业务系统-Robot-Mobile接口】
        /// </summary>
        public static ResultData<WuLiaoZuBean> FetchWuLiaoZuByKu(string gcCode, string kuCode)
        {
            ResultData<WuLiaoZuBean> result = new ResultData<WuLiaoZuBean>();

            try
            {
                string sql = "", err = "";
                // GROUP BY collapses the materials into distinct (MATKL, WGBEZ) pairs. The
                // subquery keeps only materials linked to the given WERKS and LGORT in
                // WL_RELATION. The type and LVORM filters drop other MTART values and rows flagged
                // 'X'.
                sql = "SELECT MATKL,WGBEZ FROM WL_BASIC WHERE MATNR IN (SELECT MATNR FROM WL_RELATION WHERE WERKS='" + SafeSql(gcCode) + "' AND LGORT='" + SafeSql(kuCode) + "') AND (MTART='ROH' OR MTART='ZMET') AND (LVORM IS NULL OR LVORM<>'X') GROUP BY MATKL,WGBEZ ORDER BY WGBEZ";

                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref err);
                if (!string.IsNullOrEmpty(err)) throw new Exception(err);
                // An empty result is returned as -400 with a message, not as 200 with an empty
                // list.
                if (dt == null || dt.Rows.Count == 0) throw new Exception("没有获取到物料组");

                foreach (DataRow dr in dt.Rows)
                {
                    WuLiaoZuBean model = new WuLiaoZuBean();
                    model.Code = Convert.ToString(dr["MATKL"]);
                    model.Name = Convert.ToString(dr["WGBEZ"]);
                    result.DataList.Add(model);
                }

                result.ResultCode = 200;
                result.ResultMessage = "";

                return result;
            }
            catch (Exception ex)
            {
                result.ResultCode = -400;
                result.ResultMessage = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// 获取物料列表【云端业务系统-Robot-Mobile接口】
        /// </summary>
        public static ResultData<WuLiaoBean> FetchWuLiaoByZu(string gcCode, string kuCode, string zuCode)
        {
            ResultData<WuLiaoBean> result = new ResultData<WuLiaoBean>();

            try
            {
                string sql = "", err = "";
                // Uses the same WERKS/LGORT link and the same type and LVORM filters as the group
                // query, narrowed to a single MATKL and sorted by MAKTX.
                sql = "SELECT MATNR,MAKTX,MSEHT FROM WL_BASIC WHERE MATKL='" + SafeSql(zuCode) + "' AND (MTART='ROH' OR MTART='ZMET') AND (LVORM IS NULL OR LVORM<>'X') AND MATNR IN (SELECT MATNR FROM WL_RELATION WHERE WERKS='" + SafeSql(gcCode) + "' AND LGORT='" + SafeSql(kuCode) + "') ORDER BY MAKTX";

                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref err);
                if (!string.IsNullOrEmpty(err)) throw new Exception(err);
                // As with the groups, finding no materials is reported as an error.
                if (dt == null || dt.Rows.Count == 0) throw new Exception("没有获取到物料信息");

                foreach (DataRow dr in dt.Rows)
                {
                    WuLiaoBean model = new WuLiaoBean();
                    model.Code = Convert.ToString(dr["MATNR"]);
                    model.Name = Convert.ToString(dr["MAKTX"]);
                    model.Unit = Convert.ToString(dr["MSEHT"]);
                    result.DataList.Add(model);
                }

                result.ResultCode = 200;
                result.ResultMessage = "";

                return result;
            }
            catch (Exception ex)
            {
                result.ResultCode = -400;
                result.ResultMessage = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// 推送物料订单【云端业务系统-Robot-Mobile接口】
        /// </summary>
        public static ResultWithoutData PostWuLiaoOrder(WuLiaoOrderBean bean)
        {
            ResultWithoutData result = new ResultWithoutData();

            try
            {
                string sql = "", err = "";

                // For a '退料' order, the work order must have no 耗材记录表 row with 是否发料失败=1. One such
                // row blocks the whole order before anything is sent.
                if (bean.OperType == "退料")
                {
                    sql = "SELECT COUNT(*) FROM CIV_SAP_耗材记录表 WHERE 工单编号='" + SafeSql(bean.CaseNo) + "' AND 是否发料失败=1";//检查是否有发料失败的记录
                    string temp = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
                    if (!string.IsNullOrEmpty(temp) && Convert.ToInt32(temp) > 0) throw new Exception("存在未发料成功的物料预留记录，不可退料");
                }

                // The order goes out through SAPOperHelper first. If it returns error text, the
                // method throws here and no local table is written.
                err = SAPOperHelper.PostWuLiaoOrder(bean);
                if (!string.IsNullOrEmpty(err)) throw new Exception(err);

                #region 数据库

                //--[1]耗材记录表
                sql = "INSERT INTO CIV_SAP_耗材记录表(工单编号,业务流程编码,操作类型,操作时间,操作人,预留号,是否发料失败) VALUES('{0}','{1}','{2}','{3}','{4}','{5}',{6});SELECT @@IDENTITY";
                // A missing reservation number is stored as an empty string. The change is made on
                // the caller's bean, so the caller sees it.
                if (string.IsNullOrEmpty(bean.YuLiuHao)) bean.YuLiuHao = "";
                // IsSendFailed is placed unquoted into a numeric column, while every text value is
                // escaped.
                sql = string.Format(sql, SafeSql(bean.CaseNo), SafeSql(bean.FlowCode), SafeSql(bean.OperType), SafeSql(bean.OperTime), SafeSql(bean.OperMan), SafeSql(bean.YuLiuHao), bean.IsSendFailed);

                // The trailing SELECT @@IDENTITY makes ExecuteScalar return the ID of the new
                // header row. That ID becomes the PID of every detail row below.
                string pID = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, ref err));
                if (!string.IsNullOrEmpty(err)) throw new Exception(err);
                if (string.IsNullOrEmpty(pID)) throw new Exception("插入耗材记录表失败");

                //--[2]耗材实体表
                string str_FetchID = "SELECT ID FROM CIV_SAP_耗材实体表 WHERE 公司代码='{0}' AND 工厂代码='{1}' AND 成本中心代码='{2}' AND 物料库代码='{3}' AND 物料组代码='{4}' AND 物料代码='{5}'";
                // The templates are filled with string.Format. A consumable entity is keyed by six
                // codes: company, factory, cost center, store, group and material. Numeric
                // placeholders are left unquoted.
                string str_Insert = "INSERT INTO CIV_SAP_耗材实体表(公司代码,公司名称,工厂代码,工厂名称,成本中心代码,成本中心名称,物料库代码,物料库名称,物料组代码,物料组名称,物料代码,物料名称,物料单位) VALUES('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}','{11}','{12}');SELECT @@IDENTITY";
                //--[3]耗材记录明细表
                string str_Insert2 = "INSERT INTO CIV_SAP_耗材记录明细表(PID,耗材ID,物料数量) VALUES({0},{1},{2})";
                //--[4]耗材结果表
                string str_Fetch3 = "SELECT ID FROM CIV_SAP_工单耗材结果表 WHERE 工单编号='{0}' AND 耗材ID={1}";
                string str_Insert3 = "INSERT INTO CIV_SAP_工单耗材结果表(工单编号,耗材ID,物料数量,耗材类型,操作时间,操作人) VALUES('{0}',{1},{2},'{3}','{4}','{5}');SELECT @@IDENTITY";

                int liaoCount = 0;

                foreach (WuLiaoBean wuLiaoBean in bean.WuLiaoList)
                {
                    // Lines with a zero or negative quantity write nothing and do not count.
                    if (wuLiaoBean.Num <= 0) continue;

                    //--[2]获取加入耗材实体表
                    string hcID = wuLiaoBean.HaoCaiID;
                    // An item that already carries HaoCaiID, as the used-material lists return it,
                    // reuses that entity. Otherwise the entity is found by its six codes and
                    // created if it is missing, so the same six codes always map to one entity
                    // row.
                    if (string.IsNullOrEmpty(hcID))
                    {
                        // These five references are read without a null check, so a new item must
                        // carry all of them.
                        SAPBean gsBean = wuLiaoBean.GongSi;
                        SAPBean gcBean = wuLiaoBean.GongChang;
                        SAPBean cbBean = wuLiaoBean.ChenBenCenter;
                        SAPBean kuBean = wuLiaoBean.WuLiaoKu;
                        SAPBean zuBean = wuLiaoBean.WuLiaoZu;
                        sql = string.Format(str_FetchID, SafeSql(gsBean.Code), SafeSql(gcBean.Code), SafeSql(cbBean.Code), SafeSql(kuBean.Code), SafeSql(zuBean.Code), SafeSql(wuLiaoBean.Code));
                        hcID = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
                        if (string.IsNullOrEmpty(hcID))
                        {
                            sql = string.Format(str_Insert, SafeSql(gsBean.Code), SafeSql(gsBean.Name), SafeSql(gcBean.Code), SafeSql(gcBean.Name), SafeSql(cbBean.Code), SafeSql(cbBean.Name), SafeSql(kuBean.Code), SafeSql(kuBean.Name), SafeSql(zuBean.Code), SafeSql(zuBean.Name),
                                SafeSql(wuLiaoBean.Code), SafeSql(wuLiaoBean.Name), SafeSql(wuLiaoBean.Unit));
                            hcID = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
                            if (string.IsNullOrEmpty(hcID)) throw new Exception("插入耗材实体表失败");
                        }
                    }

                    long hcIDValue;
                    // The ID is parsed as a long and written back, so only a plain integer reaches
                    // the unquoted SQL below. Anything non-numeric aborts the order with a
                    // message.
                    if (!long.TryParse(hcID, out hcIDValue)) throw new Exception("耗材ID无效");
                    hcID = hcIDValue.ToString();

                    //--[3]插入耗材记录明细表
                    sql = string.Format(str_Insert2, pID, hcID, wuLiaoBean.Num); ;
                    // One detail row links the header (pID), the entity (hcID) and this line's
                    // quantity.
                    int res = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref err);
                    if (!string.IsNullOrEmpty(err)) throw new Exception(err);

                    liaoCount += res;

                    //--[4]计入工单结果表
                    if (bean.OperType == "领料")
                    {
                        sql = string.Format(str_Fetch3, SafeSql(bean.CaseNo), hcID);
                        // For '领料', a missing result row is inserted with the quantity, and an
                        // existing one is increased. For example, 5 on hand plus a '领料' of 3 gives
                        // 8.
                        if (string.IsNullOrEmpty(Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql))))
                        {
                            sql = string.Format(str_Insert3, SafeSql(bean.CaseNo), hcID, wuLiaoBean.Num, "物料", SafeSql(bean.OperTime), SafeSql(bean.OperMan));
                            if (string.IsNullOrEmpty(Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql)))) throw new Exception("插入耗材结果表失败");
                        }
                        else
                        {
                            sql = "UPDATE CIV_SAP_工单耗材结果表 SET 物料数量=物料数量+" + wuLiaoBean.Num + ",操作时间='" + SafeSql(bean.OperTime) + "',操作人='" + SafeSql(bean.OperMan) + "' WHERE 工单编号='" + SafeSql(bean.CaseNo) + "' AND 耗材ID=" + hcID;
                            DatabaseHelper.Instance.ExecuteNonQuery(sql);
                        }
                    }
                    else
                    {
                        // Any other OperType subtracts the quantity. If no result row exists for
                        // the work order and entity, the update matches nothing and no row is
                        // created. For example, 8 minus 2 gives 6.
                        sql = "UPDATE CIV_SAP_工单耗材结果表 SET 物料数量=物料数量-" + wuLiaoBean.Num + ",操作时间='" + SafeSql(bean.OperTime) + "',操作人='" + SafeSql(bean.OperMan) + "' WHERE 工单编号='" + SafeSql(bean.CaseNo) + "' AND 耗材ID=" + hcID;
                        DatabaseHelper.Instance.ExecuteNonQuery(sql);
                    }
                }

                #endregion

                result.ResultCode = 200;
                // Status stays 200 either way. IsSendFailed == 1 only changes the message to say
                // that dispensing failed.
                if (bean.IsSendFailed == 1)
                    result.ResultMessage = "操作成功，但发料失败[" + err + "]";
                else
                    result.ResultMessage = "操作成功";
            }
            catch (Exception ex)
            {
                result.ResultCode = -400;
                result.ResultMessage = ex.Message;
            }

            return result;
        }

        #region 已使用物料

        /// <summary>
        /// 获取某工单已领物料的物料列表
        /// </summary>
        public static ResultData<WuLiaoBean> FetchUsedWuliaoList(string caseNo)
        {
            ResultData<WuLiaoBean> result = new ResultData<WuLiaoBean>();

            try
            {
                string sql = "", err = "";
                // Reads the running totals from the result table. Only 物料 rows with a positive
                // quantity are returned, so an item drawn 5 and returned 5 no longer appears.
                sql = "SELECT E.*,R.物料数量 FROM CIV_SAP_工单耗材结果表 R,CIV_SAP_耗材实体表 E WHERE R.耗材ID=E.ID AND R.工单编号='" + SafeSql(caseNo) + "' AND R.耗材类型='物料' AND 物料数量>0 ORDER BY E.物料名称";

                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref err);
                if (!string.IsNullOrEmpty(err)) throw new Exception(err);

                result.ResultCode = 200;
                result.ResultMessage = "获取已领物料成功";

                // Unlike the lookup methods, finding nothing is a success that returns an empty
                // list.
                if (dt == null || dt.Rows.Count == 0) return result;

                foreach (DataRow dr in dt.Rows)
                {
                    WuLiaoBean bean = new WuLiaoBean();
                    // The entity's ID is passed back as HaoCaiID. Sending the item to
                    // PostWuLiaoOrder then reuses that entity instead of looking it up by codes.
                    bean.HaoCaiID = Convert.ToString(dr["ID"]);
                    bean.GongSi = new SAPBean(Convert.ToString(dr["公司代码"]), Convert.ToString(dr["公司名称"]));
                    bean.GongChang = new SAPBean(Convert.ToString(dr["工厂代码"]), Convert.ToString(dr["工厂名称"]));
                    bean.ChenBenCenter = new SAPBean(Convert.ToString(dr["成本中心代码"]), Convert.ToString(dr["成本中心名称"]));
                    bean.WuLiaoKu = new SAPBean(Convert.ToString(dr["物料库代码"]), Convert.ToString(dr["物料库名称"]));
                    bean.WuLiaoZu = new SAPBean(Convert.ToString(dr["物料组代码"]), Convert.ToString(dr["物料组名称"]));
                    bean.Code = Convert.ToString(dr["物料代码"]);
                    bean.Name = Convert.ToString(dr["物料名称"]);
                    bean.Unit = Convert.ToString(dr["物料单位"]);
                    // A NULL quantity is read as 0. Convert.ToInt32 throws on a fractional
                    // non-integer string, and that throw becomes a -400 result.
                    bean.Num = dr["物料数量"] == DBNull.Value ? 0 : Convert.ToInt32(dr["物料数量"]);

                    result.DataList.Add(bean);
                }
            }
            catch (Exception ex)
            {
                result.ResultCode = -400;
                result.ResultMessage = ex.Message;
            }

            return result;
        }
        /// <summary>
        /// 获取某工单已使用的物料列表
        /// </summary>
        public static ResultData<WuLiaoBean> WebFetchUsedWuliaoList(string caseNo, string gcCode, string cbCenterCode)
        {
            ResultData<WuLiaoBean> result = new ResultData<WuLiaoBean>();

            try
            {
                string sql = "", err = "";
                // Same base query as FetchUsedWuliaoList. Each optional filter is added only when
                // its argument is not blank.
                sql = "SELECT E.*,R.物料数量 FROM CIV_SAP_工单耗材结果表 R,CIV_SAP_耗材实体表 E WHERE R.耗材ID=E.ID AND R.工单编号='" + SafeSql(caseNo) + "' AND R.耗材类型='物料' AND 物料数量>0 ";
                if (!string.IsNullOrWhiteSpace(gcCode))
                {
                    // The factory argument is compared with the 工厂名称 column, so a match needs the
                    // name as stored.
                    sql += string.Format(" and E.工厂名称='{0}'", SafeSql(gcCode));
                }
                if (!string.IsNullOrWhiteSpace(cbCenterCode))
                {
                    // The cost-center argument is likewise compared with 成本中心名称.
                    sql += string.Format(" and E.成本中心名称='{0}'", SafeSql(cbCenterCode));
                }
                sql += string.Format(" ORDER BY E.物料名称");
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref err);
                if (!string.IsNullOrEmpty(err)) throw new Exception(err);
                result.ResultCode = 200;
                result.ResultMessage = "获取已领物料成功";
                if (dt == null || dt.Rows.Count == 0) return result;
                foreach (DataRow dr in dt.Rows)
                {
                    WuLiaoBean bean = new WuLiaoBean();
                    bean.HaoCaiID = Convert.ToString(dr["ID"]);
                    bean.GongSi = new SAPBean(Convert.ToString(dr["公司代码"]), Convert.ToString(dr["公司名称"]));
                    bean.GongChang = new SAPBean(Convert.ToString(dr["工厂代码"]), Convert.ToString(dr["工厂名称"]));
                    bean.ChenBenCenter = new SAPBean(Convert.ToString(dr["成本中心代码"]), Convert.ToString(dr["成本中心名称"]));
                    bean.WuLiaoKu = new SAPBean(Convert.ToString(dr["物料库代码"]), Convert.ToString(dr["物料库名称"]));
                    bean.WuLiaoZu = new SAPBean(Convert.ToString(dr["物料组代码"]), Convert.ToString(dr["物料组名称"]));
                    bean.Code = Convert.ToString(dr["物料代码"]);
                    bean.Name = Convert.ToString(dr["物料名称"]);
                    bean.Unit = Convert.ToString(dr["物料单位"]);
                    bean.Num = dr["物料数量"] == DBNull.Value ? 0 : Convert.ToInt32(dr["物料数量"]);

                    result.DataList.Add(bean);
                }
            }
            catch (Exception ex)
            {
                result.ResultCode = -400;
                result.ResultMessage = ex.Message;
            }

            return result;
        }
        /// <summary>
        /// 获取某事件或工单已使用的物料列表
        /// </summary>
        public static ResultData<WuLiaoBean> FetchUsedWuliaoListByEventCode(string eventCode)
        {
            ResultData<WuLiaoBean> result = new ResultData<WuLiaoBean>();

            try
            {
                string sql = "", err = "";
                // The returned string is put inside IN (...) as it is, without SafeSql, so it must
                // already be a SQL list of quoted work order numbers.
                string caseNoStr = CaiGouOrderOper.FlowStateInfo(eventCode);
                sql = string.Format("SELECT E.*,R.物料数量 FROM CIV_SAP_工单耗材结果表 R,CIV_SAP_耗材实体表 E WHERE R.耗材ID=E.ID AND R.工单编号 in ({0}) AND R.耗材类型='物料' AND 物料数量>0 ORDER BY E.物料名称", caseNoStr);

                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref err);
                if (!string.IsNullOrEmpty(err)) throw new Exception(err);

                result.ResultCode = 200;
                result.ResultMessage = "获取已领物料成功";

                // As with the other used-material reads, no rows gives 200 and an empty list.
                if (dt == null || dt.Rows.Count == 0) return result;

                foreach (DataRow dr in dt.Rows)
                {
                    WuLiaoBean bean = new WuLiaoBean();
                    bean.HaoCaiID = Convert.ToString(dr["ID"]);
                    bean.GongSi = new SAPBean(Convert.ToString(dr["公司代码"]), Convert.ToString(dr["公司名称"]));
                    bean.GongChang = new SAPBean(Convert.ToString(dr["工厂代码"]), Convert.ToString(dr["工厂名称"]));
                    bean.ChenBenCenter = new SAPBean(Convert.ToString(dr["成本中心代码"]), Convert.ToString(dr["成本中心名称"]));
                    bean.WuLiaoKu = new SAPBean(Convert.ToString(dr["物料库代码"]), Convert.ToString(dr["物料库名称"]));
                    bean.WuLiaoZu = new SAPBean(Convert.ToString(dr["物料组代码"]), Convert.ToString(dr["物料组名称"]));
                    bean.Code = Convert.ToString(dr["物料代码"]);
                    bean.Name = Convert.ToString(dr["物料名称"]);
                    bean.Unit = Convert.ToString(dr["物料单位"]);
                    bean.Num = dr["物料数量"] == DBNull.Value ? 0 : Convert.ToInt32(dr["物料数量"]);

                    result.DataList.Add(bean);
                }
            }
            catch (Exception ex)
            {
                result.ResultCode = -400;
                result.ResultMessage = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// 判断业务类型是否存在成本中心
        /// </summary>
        public static ResultData<string> ExistCBCenter(string bizCode, string objType = "采购与领料")
        {
            ResultData<string> result = new ResultData<string>();
            try
            {
                // The code is wrapped in commas inside the LIKE pattern, so the column must hold
                // comma-delimited codes with a leading and trailing comma. For example,
                // ',A01,B02,' matches 'A01'. The commas stop 'A0' from matching inside 'A01'.
                string sql = "SELECT TOP 1 有无成本中心 FROM CIV_SAP_业务类型表 WHERE 业务流程编码 LIKE '%," + SafeSql(bizCode) + ",%' AND 类型 = '" + SafeSql(objType) + "'";
                string err = "";
                // When no row matches, the scalar is null, and Convert.ToString turns it into an
                // empty string.
                string val = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, ref err));
                if (!string.IsNullOrEmpty(err)) throw new Exception(err);
                result.ResultCode = 200;
                result.ResultMessage = "";
                // Always adds exactly one value on success. That value is an empty string when no
                // business type matched.
                result.DataList.Add(val);
            }
            catch (Exception ex)
            {
                result.ResultCode = -400;
                result.ResultMessage = ex.Message;
            }
            return result;
        }
        /// <summary>
        /// 获取某工单已领物料的物料列表明细
        /// </summary>
        public static ResultData<WuLiaoBean> FetchUsedWuliaoDetailList(string caseNo)
        {
            ResultData<WuLiaoBean> result = new ResultData<WuLiaoBean>();

            try
            {
                string sql = "", err = "";
                // Joins each entity to its detail rows and to their header, giving one output row
                // per posting rather than one per item. Both the header and the result row are
                // tied to the same work order. An item whose net total has dropped to zero loses
                // all its detail rows too.
                sql = "SELECT E.*,D.物料数量,L.预留号,L.操作类型 FROM" +
                    " CIV_SAP_工单耗材结果表 R,CIV_SAP_耗材实体表 E,CIV_SAP_耗材记录明细表 D,CIV_SAP_耗材记录表 L WHERE" +
                    " R.耗材ID=E.ID AND D.耗材ID = E.ID AND D.PID = L.ID AND L.工单编号='" + SafeSql(caseNo) + "' AND R.工单编号='" + SafeSql(caseNo) + "' AND R.耗材类型='物料' AND R.物料数量>0 ORDER BY E.物料名称,预留号";

                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref err);
                if (!string.IsNullOrEmpty(err)) throw new Exception(err);

                result.ResultCode = 200;
                result.ResultMessage = "获取已领物料明细成功";

                if (dt == null || dt.Rows.Count == 0) return result;

                foreach (DataRow dr in dt.Rows)
                {
                    WuLiaoBean bean = new WuLiaoBean();
                    bean.HaoCaiID = Convert.ToString(dr["ID"]);
                    bean.GongSi = new SAPBean(Convert.ToString(dr["公司代码"]), Convert.ToString(dr["公司名称"]));
                    bean.GongChang = new SAPBean(Convert.ToString(dr["工厂代码"]), Convert.ToString(dr["工厂名称"]));
                    bean.ChenBenCenter = new SAPBean(Convert.ToString(dr["成本中心代码"]), Convert.ToString(dr["成本中心名称"]));
                    bean.WuLiaoKu = new SAPBean(Convert.ToString(dr["物料库代码"]), Convert.ToString(dr["物料库名称"]));
                    bean.WuLiaoZu = new SAPBean(Convert.ToString(dr["物料组代码"]), Convert.ToString(dr["物料组名称"]));
                    bean.Code = Convert.ToString(dr["物料代码"]);
                    bean.Name = Convert.ToString(dr["物料名称"]);
                    bean.Unit = Convert.ToString(dr["物料单位"]);
                    // The quantity comes from the detail row, not from the running total. A
                    // posting that took quantity away is still positive here and is told apart
                    // only by OperType.
                    bean.Num = dr["物料数量"] == DBNull.Value ? 0 : Convert.ToInt32(dr["物料数量"]);
                    // 预留号 and 操作类型 come from the header row, so every line of one posting shares
                    // them.
                    bean.YuLiuHao = Convert.ToString(dr["预留号"]);
                    bean.OperType = Convert.ToString(dr["操作类型"]);

                    result.DataList.Add(bean);
                }
            }
            catch (Exception ex)
            {
                result.ResultCode = -400;
                result.ResultMessage = ex.Message;
            }

            return result;
        }

        #endregion

        /// <summary>
        /// 转义SQL字符串值中的单引号
        /// </summary>
        private static string SafeSql(object value)
        {
            // Convert.ToString of null gives an empty string. Doubling each single quote keeps the
            // value inside a quoted SQL literal, so O'Neil becomes O''Neil.
            string text = Convert.ToString(value);
            return text == null ? null : text.Replace("'", "''");
        }
    }
}
