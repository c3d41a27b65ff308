/*
 * Serves purchase-order data for work orders. Each method builds SQL text, runs it through
 * DatabaseHelper.Instance and maps the rows into SAPBean or CaiGouOrderBean lists. The lookup
 * methods read suppliers, tax codes and flow number prefixes. AddCaiGouOrder and DelCaiGouOrder
 * call SAPOperHelper first and then write the local record, entity, detail and result tables in
 * that order. Rows that AddCaiGouOrder writes to CIV_SAP_工单耗材结果表 are what the three Fetch…List
 * methods read back, and their RID is the ID that DelCaiGouOrder marks deleted. Every public
 * method except FlowStateInfo catches all exceptions and returns them as ResultCode -400 with the
 * exception message, where 200 means success; an empty query result also counts as an error.
 */
using MapgisCity_PatrolRepair_Lordazo.Code.Entity;
using Robot;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MapgisCity_PatrolRepair_Lordazo.Code.Module
{
    /// <summary>
    /// 采购订单相关服务地
    /// </summary>
    public class CaiGouOrderOper
    {
        // SQL字符串常量转义
        private static string EscapeSql(object val)
        {
            // Doubles each single quote so the value can sit inside a '...' SQL literal, e.g.
            // O'Neil becomes O''Neil; a null object becomes an empty string through
            // Convert.ToString.
            return Convert.ToString(val).Replace("'", "''");
        }

        /// <summary>
        /// 根据公司代码获取供应商
        /// </summary>
        public static ResultData<SAPBean> FetchGongYinShangByGSCode(string gsCode,string queryInfo)
        {
            ResultData<SAPBean> ret = new ResultData<SAPBean>();
            try
            {
                string sql = "";
                string msg = "";
                // Drops suppliers flagged LOEVM='X' and keeps only those linked to the company
                // code through GYS_RELATION. The optional name filter is appended below before
                // ORDER BY, so these concatenations must stay in this order.
                sql = "SELECT B.LIFNR,B.NAME1 FROM GYS_BASIC B LEFT JOIN GYS_RELATION R ON B.LIFNR=R.LIFNR WHERE B.LOEVM<>'X' AND R.BUKRS='" + EscapeSql(gsCode) + "'";
                if (!string.IsNullOrWhiteSpace(queryInfo))
                {
                    // queryInfo is matched as a substring of NAME1, e.g. abc gives NAME1 like
                    // '%abc%'; null or whitespace-only input adds no filter.
                    sql = string.Format("{0} and B.NAME1 like '%{1}%'", sql, EscapeSql(queryInfo));
                }
                sql += " ORDER BY B.NAME1";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref msg);
                // A non-empty msg from the helper signals a failed query; it is rethrown so the
                // catch below turns it into -400.
                if (!string.IsNullOrEmpty(msg)) throw new Exception(msg);
                // Finding no supplier counts as a failure, so callers get -400 and this message
                // rather than 200 with an empty list.
                if (dt == null || dt.Rows.Count == 0) throw new Exception("没有获取到供应商信息");
                foreach (DataRow dr in dt.Rows)
                {
                    SAPBean bean = new SAPBean();
                    bean.Code = Convert.ToString(dr["LIFNR"]);
                    bean.Name = Convert.ToString(dr["NAME1"]);

                    ret.DataList.Add(bean);
                }
                ret.ResultCode = 200;
                ret.ResultMessage = "";
            }
            catch (Exception ex)
            {
                // DataList may already hold rows added before the exception, so callers should
                // check ResultCode before reading it.
                ret.ResultCode = -400;
                ret.ResultMessage = ex.Message;
            }
            return ret;
        }

        /// <summary>
        /// 获取税码列表
        /// </summary>
        public static ResultData<string> FetchShuiMaList()
        {
            ResultData<string> ret = new ResultData<string>();
            try
            {
                // Tax codes are the child nodes of the dictionary node named 税码. The inner SELECT
                // is compared with =, so it must return at most one NODEID.
                string sql = "SELECT NODENAME FROM SYSDATADICTIONARY WHERE PARENTID=(SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME='税码')";
                string msg = "";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref msg);
                if (!string.IsNullOrEmpty(msg)) throw new Exception(msg);
                if (dt == null || dt.Rows.Count == 0) throw new Exception("没有获取到税码信息");
                foreach (DataRow dr in dt.Rows)
                {
                    ret.DataList.Add(Convert.ToString(dr["NODENAME"]));
                }
                ret.ResultCode = 200;
                ret.ResultMessage = "获取税码信息成功";
            }
            catch (Exception ex)
            {
                ret.ResultCode = -400;
                ret.ResultMessage = ex.Message;
            }
            return ret;
        }

        /// <summary>
        /// 根据流程名称获取前缀
        /// </summary>
        public static ResultData<string> FetchPreCodeByFlowName(string flowName)
        {
            ResultData<string> ret = new ResultData<string>();
            try
            {
                // Null or empty flowName is rejected before any query runs.
                if (string.IsNullOrEmpty(flowName)) throw new Exception("参数'流程名称'为空");
                string sql = "";
                // Reads only flows whose 流程状态 is '1'; {0} is filled with the escaped flowName
                // below, and each matching row adds one prefix to DataList.
                sql = "SELECT [编号前缀] FROM [FLOWCTRLTBL] WHERE [流程名称] = '{0}' and 流程状态 = '1';";
                string msg = "";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(string.Format(sql, EscapeSql(flowName)), ref msg);
                if (!string.IsNullOrEmpty(msg)) throw new Exception(msg);
                if (dt == null || dt.Rows.Count == 0) throw new Exception(string.Format("没有获取到'{0}'流程的编号前缀信息", flowName));
                foreach (DataRow dr in dt.Rows)
                {
                    ret.DataList.Add(Convert.ToString(dr["编号前缀"]));
                }
                ret.ResultCode = 200;
                ret.ResultMessage = "获取编号前缀信息成功";
            }
            catch (Exception ex)
            {
                ret.ResultCode = -400;
                ret.ResultMessage = ex.Message;
            }
            return ret;
        }

        // 根据2个字符判断
        private static bool validShuiMa(string val)
        {
            // A tax code is usable only if it is exactly two characters and starts with uppercase
            // J, L or X: 'J1' and 'X0' pass, while 'j1', '13' and 'J10' fail; null and empty fail
            // before val[0] is read.
            return !string.IsNullOrEmpty(val) && val.Length == 2 && new char[] { 'J', 'L', 'X' }.Contains(val[0]);
        }

        /// <summary>
        /// Creates the order in SAP and then records it locally. It validates the amount and tax
        /// code, calls SAPOperHelper.AddCaiGouOrder, inserts a record row, finds or inserts the
        /// entity row, and finally inserts the detail and result rows that point at those two IDs.
        /// </summary>
        public static ResultWithoutData AddCaiGouOrder(CaiGouOrderBean bean)
        {
            ResultWithoutData ret = new ResultWithoutData();
            try
            {
                // Zero or negative amounts are rejected before anything is sent to SAP.
                if (bean.Num <= 0) throw new Exception("采购订单金额非正数");

                string sql = "";
                string msg = "";
                // 1.判断税码合法性
                if (!validShuiMa(bean.ShuiMa))
                {
                    // A value that fails validShuiMa is taken as a NODENAME under 税码 and replaced
                    // by that node's NODEVALUE. The looked-up value must itself pass validShuiMa,
                    // e.g. a name whose value is 'J1' is accepted and stored as 'J1'.
                    sql = @"SELECT NODEVALUE FROM SYSDATADICTIONARY 
                            WHERE PARENTID=(SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME='税码') AND NODENAME='{0}'";
                    // When no node matches, the scalar result converts to an empty string, which
                    // fails the check below and throws "税码不可用".
                    string sm = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(string.Format(sql, EscapeSql(bean.ShuiMa)), ref msg));
                    if (validShuiMa(sm))
                    {
                        bean.ShuiMa = sm;
                    }
                    else
                    {
                        throw new Exception("税码不可用");
                    }
                }

                // 2.调接口在SAP中生成采购订单
                SAPOperHelper.AddCaiGouOrder(bean);

                // 3.记录耗材表
                sql = @"INSERT INTO CIV_SAP_耗材记录表(工单编号,业务流程编码,操作类型,操作时间,操作人,采购订单号,物料凭证) VALUES('{0}','{1}','{2}','{3}','{4}','{5}','{6}');SELECT @@IDENTITY";
                // The SAP call has already run at this point, so an exception from here on still
                // returns -400 even though SAP was called. An empty order number or voucher is
                // stored as '' in both inserts that use it.
                if (string.IsNullOrEmpty(bean.OrderNo)) bean.OrderNo = "";
                if (string.IsNullOrEmpty(bean.PinZhen)) bean.PinZhen = "";
                // Values fill the placeholders in column order; the operation type is a fixed
                // literal and is not escaped.
                sql = string.Format(sql, EscapeSql(bean.CaseNo), EscapeSql(bean.FlowCode), "生成采购订单", EscapeSql(bean.OperTime), EscapeSql(bean.OperMan), EscapeSql(bean.OrderNo), EscapeSql(bean.PinZhen));
                // SELECT @@IDENTITY in the same batch returns the new record row's identity, which
                // becomes the detail row's PID in step 5; an empty result stops the method before
                // any further insert.
                string pid = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, ref msg));
                if (!string.IsNullOrEmpty(msg)) throw new Exception(msg);
                if (string.IsNullOrEmpty(pid)) throw new Exception("插入耗材记录表失败");

                // 4.记录耗材实体表
                SAPBean gs = bean.GongSi;
                SAPBean gc = bean.GongChang;
                SAPBean cb = bean.ChenBenCenter;
                SAPBean gys = bean.GongYinShang;
                // Entity rows are shared, one for each combination of company, factory, cost
                // center and supplier codes. An existing ID is reused; otherwise a row is inserted
                // with the names, so names are stored only the first time a combination appears.
                // All four SAPBean properties must be non-null, or reading Code throws and the
                // call ends as -400.
                sql = "SELECT ID FROM CIV_SAP_耗材实体表 WHERE 公司代码='{0}' AND 工厂代码='{1}' AND 成本中心代码='{2}' AND 供应商代码='{3}'";
                sql = string.Format(sql, EscapeSql(gs.Code), EscapeSql(gc.Code), EscapeSql(cb.Code), EscapeSql(gys.Code));
                // An empty result, whether null or DBNull, means no matching entity and leads to
                // the insert below.
                var hcid = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
                if (string.IsNullOrEmpty(hcid))
                {
                    sql = @"INSERT INTO CIV_SAP_耗材实体表(公司代码,公司名称,工厂代码,工厂名称,成本中心代码,成本中心名称,供应商代码,供应商名称) VALUES('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}');SELECT @@IDENTITY";
                    sql = string.Format(sql, EscapeSql(gs.Code), EscapeSql(gs.Name), EscapeSql(gc.Code), EscapeSql(gc.Name), EscapeSql(cb.Code), EscapeSql(cb.Name), EscapeSql(gys.Code), EscapeSql(gys.Name));
                    hcid = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
                    if (string.IsNullOrEmpty(hcid)) throw new Exception("插入耗材实体表失败");
                }

                // 5.记录采购订单明细表
                sql = "INSERT INTO CIV_SAP_耗材记录明细表(PID,耗材ID,金额,税码) VALUES({0},{1},{2},'{3}')";
                // pid and hcid are inserted without quotes as numeric IDs.
                sql = string.Format(sql, pid, hcid, bean.Num, EscapeSql(bean.ShuiMa));
                DatabaseHelper.Instance.ExecuteNonQuery(sql, ref msg);
                if (!string.IsNullOrEmpty(msg)) throw new Exception(msg);

                // 6.新增工单耗材结果记录
                sql = @"INSERT INTO CIV_SAP_工单耗材结果表(工单编号,耗材ID,耗材类型,金额,税码,操作时间,操作人,采购订单号,物料凭证,是否已删除) VALUES('{0}',{1},'{2}',{3},'{4}','{5}','{6}','{7}','{8}',{9})";
                // The result row is created with 耗材类型 '采购' and 是否已删除 0, which is exactly what the
                // Fetch…List methods select, so it stays in the active list until DelCaiGouOrder
                // sets the flag.
                sql = string.Format(sql, EscapeSql(bean.CaseNo), hcid, "采购", bean.Num, EscapeSql(bean.ShuiMa), EscapeSql(bean.OperTime), EscapeSql(bean.OperMan), EscapeSql(bean.OrderNo), EscapeSql(bean.PinZhen), 0);
                DatabaseHelper.Instance.ExecuteNonQuery(sql, ref msg);
                if (!string.IsNullOrEmpty(msg)) throw new Exception(msg);

                ret.ResultCode = 200;
                ret.ResultMessage = "生成采购订单成功";
            }
            catch (Exception ex)
            {
                ret.ResultCode = -400;
                ret.ResultMessage = ex.Message;
            }
            return ret;
        }

        /// <summary>
        /// 删除采购订单
        /// </summary>
        public static ResultWithoutData DelCaiGouOrder(CaiGouOrderBean bean)
        {
            ResultWithoutData ret = new ResultWithoutData();
            try
            {
                // Both the material voucher and the purchase order number must be present before
                // SAP is called; both are also logged below.
                if (string.IsNullOrEmpty(bean.PinZhen) || string.IsNullOrEmpty(bean.OrderNo)) throw new Exception("未取到物料凭证或者采购订单号");

                // 1.调接口在SAP中删除采购订单
                SAPOperHelper.DelCaiGouOrder(bean);


                string sql = "";
                string msg = "";
                // 2.记录耗材表
                sql = @"INSERT INTO CIV_SAP_耗材记录表(工单编号,业务流程编码,操作类型,采购订单号,物料凭证,操作时间,操作人) VALUES('{0}','{1}','{2}','{3}','{4}','{5}','{6}');SELECT @@IDENTITY";
                sql = string.Format(sql, EscapeSql(bean.CaseNo), EscapeSql(bean.FlowCode), "删除采购订单", EscapeSql(bean.OrderNo), EscapeSql(bean.PinZhen), EscapeSql(bean.OperTime), EscapeSql(bean.OperMan));
                string pid = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, ref msg));
                if (!string.IsNullOrEmpty(msg)) throw new Exception(msg);
                if (string.IsNullOrEmpty(pid)) throw new Exception("插入耗材记录表失败");

                // 3.修改工单耗材结果
                sql = "UPDATE CIV_SAP_工单耗材结果表 SET 是否已删除=1,操作时间='{0}',操作人='{1}' WHERE ID={2}";
                sql = string.Format(sql, EscapeSql(bean.OperTime), EscapeSql(bean.OperMan), bean.ID);
                // Success depends only on msg; the number of affected rows is not checked.
                DatabaseHelper.Instance.ExecuteNonQuery(sql, ref msg);
                if (!string.IsNullOrEmpty(msg)) throw new Exception(msg);

                ret.ResultCode = 200;
                ret.ResultMessage = "删除采购订单成功";
            }
            catch (Exception ex)
            {
                ret.ResultCode = -400;
                ret.ResultMessage = ex.Message;
            }
            return ret;
        }


        /// <summary>
        /// 获取当前工单已使用的采购订单
        /// </summary>
        public static ResultData<CaiGouOrderBean> FetchUsedCaiGouOrderList(string caseNo)
        {
            ResultData<CaiGouOrderBean> ret = new ResultData<CaiGouOrderBean>();
            try
            {
                string sql = "";
                string msg = "";
                // 剔除已删除的
                sql = string.Concat("SELECT R.ID RID,R.金额,R.税码,R.采购订单号,R.物料凭证,E.* FROM CIV_SAP_工单耗材结果表 R,CIV_SAP_耗材实体表 E WHERE R.耗材ID=E.ID AND R.工单编号='", EscapeSql(caseNo), "' AND R.耗材类型='采购' AND R.是否已删除=0");
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref msg);
                if (!string.IsNullOrEmpty(msg)) throw new Exception(msg);
                // A work order with no active purchase orders is reported as -400 with this
                // message rather than as an empty success.
                if (dt == null || dt.Rows.Count == 0) throw new Exception("没有获取到已采购订单信息");
                foreach (DataRow dr in dt.Rows)
                {
                    CaiGouOrderBean bean = new CaiGouOrderBean();
                    bean.ID = Convert.ToInt32(dr["RID"]);
                    bean.GongSi = new SAPBean(Convert.ToString(dr["公司代码"]), Convert.ToString(dr["公司名称"]));
                    bean.GongChang = new SAPBean(Convert.ToString(dr["工厂代码"]), Convert.ToString(dr["工厂名称"]));
                    bean.ChenBenCenter = new SAPBean(Convert.ToString(dr["成本中心代码"]), Convert.ToString(dr["成本中心名称"]));
                    bean.GongYinShang = new SAPBean(Convert.ToString(dr["供应商代码"]), Convert.ToString(dr["供应商名称"]));
                    bean.Num = dr["金额"] == DBNull.Value ? 0 : Convert.ToDouble(dr["金额"]);
                    bean.ShuiMa = Convert.ToString(dr["税码"]);
                    bean.OrderNo = Convert.ToString(dr["采购订单号"]);
                    bean.PinZhen = Convert.ToString(dr["物料凭证"]);
                    ret.DataList.Add(bean);
                }
                ret.ResultCode = 200;
                ret.ResultMessage = "获取已采购订单成功";
            }
            catch (Exception ex)
            {
                ret.ResultCode = -400;
                ret.ResultMessage = ex.Message;
            }
            return ret;
        }

        /// <summary>
        /// 获取事件流程中已使用的采购订单
        /// </summary>
        public static ResultData<CaiGouOrderBean> FetchUsedCaiGouOrderListByEventCode(string eventCode)
        {
            ResultData<CaiGouOrderBean> ret = new ResultData<CaiGouOrderBean>();
            try
            {
                string sql = "";
                string msg = "";
                // FlowStateInfo returns the event's work order numbers as a quoted,
                // comma-separated list, or throws when there are none; that exception is caught
                // below and returned as -400.
                string sql2 = FlowStateInfo(eventCode);

                // The list is spliced into IN (...) as it is; its values were already escaped and
                // quoted by FlowStateInfo.
                sql = string.Format("SELECT R.ID RID,R.金额,R.税码,R.采购订单号,R.物料凭证,E.* FROM CIV_SAP_工单耗材结果表 R,CIV_SAP_耗材实体表 E WHERE R.耗材ID=E.ID AND R.工单编号 in ({0}) AND R.耗材类型='采购' AND R.是否已删除=0", sql2);
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref msg);
                if (!string.IsNullOrEmpty(msg)) throw new Exception(msg);
                if (dt == null || dt.Rows.Count == 0) throw new Exception("没有获取到已采购订单信息");
                foreach (DataRow dr in dt.Rows)
                {
                    CaiGouOrderBean bean = new CaiGouOrderBean();
                    bean.ID = Convert.ToInt32(dr["RID"]);
                    bean.GongSi = new SAPBean(Convert.ToString(dr["公司代码"]), Convert.ToString(dr["公司名称"]));
                    bean.GongChang = new SAPBean(Convert.ToString(dr["工厂代码"]), Convert.ToString(dr["工厂名称"]));
                    bean.ChenBenCenter = new SAPBean(Convert.ToString(dr["成本中心代码"]), Convert.ToString(dr["成本中心名称"]));
                    bean.GongYinShang = new SAPBean(Convert.ToString(dr["供应商代码"]), Convert.ToString(dr["供应商名称"]));
                    bean.Num = dr["金额"] == DBNull.Value ? 0 : Convert.ToDouble(dr["金额"]);
                    bean.ShuiMa = Convert.ToString(dr["税码"]);
                    bean.OrderNo = Convert.ToString(dr["采购订单号"]);
                    bean.PinZhen = Convert.ToString(dr["物料凭证"]);
                    ret.DataList.Add(bean);
                }
                ret.ResultCode = 200;
                ret.ResultMessage = "获取已采购订单成功";
            }
            catch (Exception ex)
            {
                ret.ResultCode = -400;
                ret.ResultMessage = ex.Message;
            }
            return ret;
        }

        //获取单次处置中耗材信息（采购订单）
        public static string FlowStateInfo(string eventCode)
        {
            string msg = string.Empty;
            string sql = string.Empty;
            List<string> caseNoList = new List<string>();
            // Unlike the other public methods, this one has no try/catch and returns SQL text
            // instead of a ResultData, so callers must catch its exception. msg is not inspected,
            // so a failed query that leaves dt null or empty also ends in the "没有获取到对应的工单信息"
            // exception.
            sql = string.Format("select * from [工单流程状态表] where 事件编号 = '{0}'", EscapeSql(eventCode));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref msg);
            if (dt == null || dt.Rows.Count == 0)
            {
                throw new Exception("没有获取到对应的工单信息");
            }
            foreach (DataRow dr in dt.Rows)
            {
                // Each number is escaped and wrapped in quotes, e.g. rows A1 and B'2 give
                // 'A1','B''2'; duplicates are kept.
                caseNoList.Add("'" + EscapeSql(dr["工单编号"].ToString()) + "'");
            }
            return string.Join(",", caseNoList);
        }


        /// <summary>
        /// 获取当前工单采购订单历史操作记录
        /// </summary>
        public static ResultData<CaiGouOrderBean> FetchUsedCaiGouOrderDetailList(string caseNo)
        {
            ResultData<CaiGouOrderBean> ret = new ResultData<CaiGouOrderBean>();
            try
            {
                string sql = "";
                string msg = "";
                // 所有的
                sql = string.Concat("SELECT R.ID RID,R.金额,R.税码,R.采购订单号,R.物料凭证,R.是否已删除,E.* FROM CIV_SAP_工单耗材结果表 R,CIV_SAP_耗材实体表 E WHERE R.耗材ID=E.ID AND R.工单编号='", EscapeSql(caseNo), "' AND R.耗材类型='采购'");
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref msg);
                if (!string.IsNullOrEmpty(msg)) throw new Exception(msg);
                if (dt == null || dt.Rows.Count == 0) throw new Exception("没有获取到已采购订单信息");
                foreach (DataRow dr in dt.Rows)
                {
                    CaiGouOrderBean bean = new CaiGouOrderBean();
                    bean.ID = Convert.ToInt32(dr["RID"]);
                    bean.GongSi = new SAPBean(Convert.ToString(dr["公司代码"]), Convert.ToString(dr["公司名称"]));
                    bean.GongChang = new SAPBean(Convert.ToString(dr["工厂代码"]), Convert.ToString(dr["工厂名称"]));
                    bean.ChenBenCenter = new SAPBean(Convert.ToString(dr["成本中心代码"]), Convert.ToString(dr["成本中心名称"]));
                    bean.GongYinShang = new SAPBean(Convert.ToString(dr["供应商代码"]), Convert.ToString(dr["供应商名称"]));
                    bean.Num = dr["金额"] == DBNull.Value ? 0 : Convert.ToDouble(dr["金额"]);
                    bean.ShuiMa = Convert.ToString(dr["税码"]);
                    bean.OrderNo = Convert.ToString(dr["采购订单号"]);
                    bean.PinZhen = Convert.ToString(dr["物料凭证"]);
                    // 是否已删除 is read into IsDel as 0 or 1; unlike 金额, a NULL here would make
                    // Convert.ToInt32 throw and the call return -400.
                    bean.IsDel = Convert.ToInt32(dr["是否已删除"]);
                    ret.DataList.Add(bean);
                }
                ret.ResultCode = 200;
                ret.ResultMessage = "获取已采购订单成功";
            }
            catch (Exception ex)
            {
                ret.ResultCode = -400;
                ret.ResultMessage = ex.Message;
            }
            return ret;
        }
    }
}
