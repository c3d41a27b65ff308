/*
 * Sends material requisitions and purchase orders to remote web services and writes the returned
 * numbers back onto the caller's entity objects. Each public method first asks checkDB; when it
 * reports false, the method fills the entity with timestamp-based numbers (or, for deletion, does
 * nothing) and makes no remote call. Otherwise it reads the CalnobexSAP setting again to choose
 * the credential set and whether to rewrite the proxy URL. It then looks up business-type data
 * from local tables through DatabaseHelper, builds the request and checks RLT_FLAG in the reply.
 * PostWuLiaoOrder chains two calls, and the reservation number returned by the first is the only
 * input to the second.
 */
using System;
using System.Linq;
using Robot;
using System.Configuration;
using System.Data;
using MapgisCity_PatrolRepair_Lordazo.Code.Entity;

namespace MapgisCity_PatrolRepair_Lordazo.Code.Module
{
    public class SAPOperHelper
    {
        /// <summary>
        /// 检测数据库
        /// </summary>
        /// <returns></returns>
        public static bool checkDB()
        {

            // Returns true only when the CalnobexSAP app setting is missing, empty or exactly
            // "test"; any other value makes the callers skip the remote services and use local
            // placeholder values.
            string conn_ybz = ConfigurationManager.AppSettings["CalnobexSAP"];
            if (String.IsNullOrEmpty(conn_ybz) || conn_ybz == "test")
            {
                return true;
            }
            return false;

        
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. it's
        /// becomes it''s; null becomes an empty string, giving the literal ''.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// 提交一份物料预留SAP订单
        /// </summary>
        /// <param name="bean">物料预留订单所需的数据实体</param>
        public static string PostWuLiaoOrder(WuLiaoOrderBean bean)
        {
            try
            {
                // When checkDB is false no remote call is made: the reservation number becomes the
                // current time as a 14-digit yyyyMMddHHmmss string, and the order is marked as
                // sent.
                if (!checkDB())
                {
                    bean.YuLiuHao = (DateTime.Now).ToString("yyyyMMddHHmmss");
                    bean.IsSendFailed = 0;
                    return "";
                }
                string err = "";
              
                //创建SAP调用需要用到的参数
                SAP_RESERVE_CREATE.Z_DT_IOMP_CCS_297_RESERVE_CREATE_RESP SAPReserveOutput = new SAP_RESERVE_CREATE.Z_DT_IOMP_CCS_297_RESERVE_CREATE_RESP();
                SAP_RESERVE_CREATE.Z_O_MI_IOMP_CCS_297_RESERVE_CREATEService client = new SAP_RESERVE_CREATE.Z_O_MI_IOMP_CCS_297_RESERVE_CREATEService();
                if (SAPReserveOutput == null || client == null)
                {
                    throw new Exception("SAPReserveOutput or client is null");
                }
                // The setting is read again here to choose the endpoint; the empty catch leaves
                // conn_ybz as "" if reading it throws.
                string conn_ybz = "";
                try
                {
                    conn_ybz = ConfigurationManager.AppSettings["CalnobexSAP"];
                }
                catch (Exception ex)
                {
                }
                // A non-empty setting, which includes a missing one because null differs from "",
                // selects the rewritten host and the _Q credentials; only an empty string keeps
                // the proxy's default URL and uses the _P credentials.
                if (conn_ybz != "")
                {
                    client.Url = client.Url.Replace("10.0.36.100:8000", "10.0.146.102:8102");
                    client.Credentials = new System.Net.NetworkCredential(ConfigurationManager.AppSettings["CalnobexSAPUser_Q"], ConfigurationManager.AppSettings["CalnobexSAPPassword_Q"]);
                }
                else
                {
                    client.Credentials = new System.Net.NetworkCredential(ConfigurationManager.AppSettings["CalnobexSAPUser_P"], ConfigurationManager.AppSettings["CalnobexSAPPassword_P"]);
                }
                SAP_RESERVE_CREATE.Z_DT_IOMP_CCS_297_RESERVE_CREATE SAPReserveInput = new SAP_RESERVE_CREATE.Z_DT_IOMP_CCS_297_RESERVE_CREATE();
                if (bean == null || SAPReserveInput == null)
                {
                    throw new Exception("bean or SAPReserveInput is null");
                }
                string sql = "";
                // The flow code is matched as a comma-delimited item: for FlowCode A1 the pattern
                // is '%,A1,%', which matches a stored value such as ,A1,B2, but not ,A10, and only
                // where the stored list has commas on both sides of the code.
                sql = "select 业务范围,移动类型代码,有无成本中心 from CIV_SAP_业务类型表 where 业务流程编码 like '%," + EscapeSql(bean.FlowCode) + ",%' and 操作类型 = '" + EscapeSql(bean.OperType) + "' and 类型='物料'";
                DataTable dtOBusinessInfo = DatabaseHelper.Instance.ExecuteDataTable(sql,ref err);
                // A reported error and an empty result both abort with an exception; the second
                // message carries the SQL text so the failed lookup can be reproduced.
                if (!String.IsNullOrWhiteSpace(err))
                {
                    throw new Exception("获取业务范围,移动类型失败:" + err);
                }
                if (dtOBusinessInfo == null || dtOBusinessInfo.Rows.Count == 0)
                {
                    throw new Exception("获取业务范围,移动类型失败:" + sql);
                }
                string yidongleixingdaima = "";
                string yewufanwei = "";
                string youwuchengbenzhongxin = "";
                // If several rows match, each pass overwrites the three values, so the last row
                // wins.
                foreach (DataRow drow in dtOBusinessInfo.Rows)
                {
                    yidongleixingdaima = drow["移动类型代码"].ToString();
                    yewufanwei = drow["业务范围"].ToString();
                    youwuchengbenzhongxin = Convert.ToString(drow["有无成本中心"]);
                }
                // For requisitions the items come straight from the bean's list, one request line
                // per entry; every other operation type looks the items up by consumable ID
                // instead.
                if (bean.OperType == "领料")
                {
                    SAPReserveInput.BWART = yidongleixingdaima;//移动类型
                    SAPReserveInput.WEMPF = bean.CaseNo;
                    // A cost-center flag of "1" sends the cost center of the first list entry
                    // only, so that entry must exist and have a ChenBenCenter.
                    if (youwuchengbenzhongxin == "1")
                    {
                        SAPReserveInput.KOSTL = bean.WuLiaoList[0].ChenBenCenter.Code;
                    }
                    SAPReserveInput.RESERVE = new SAP_RESERVE_CREATE.Z_DT_IOMP_CCS_297_RESERVE_CREATEItem[bean.WuLiaoList.Count];
                    for (int i = 0; i < bean.WuLiaoList.Count; i++)
                    {
                        // Any failure while building a line, such as a null GongChang or WuLiaoKu,
                        // is rethrown with that entry's Code prefixed so the offending item can be
                        // identified.
                        try
                        {
                            SAPReserveInput.RESERVE[i] = new SAP_RESERVE_CREATE.Z_DT_IOMP_CCS_297_RESERVE_CREATEItem();
                            SAPReserveInput.RESERVE[i].MATNR = bean.WuLiaoList[i].Code;//物料代码
                            SAPReserveInput.RESERVE[i].WERKS = bean.WuLiaoList[i].GongChang.Code;//工厂
                            SAPReserveInput.RESERVE[i].BDMNG = Convert.ToString(bean.WuLiaoList[i].Num);
                             SAPReserveInput.RESERVE[i].LGORT = bean.WuLiaoList[i].WuLiaoKu.Code;//库位编码
                             SAPReserveInput.RESERVE[i].GSBER = yewufanwei;
                        }
                        catch (Exception ex)
                        {
                            throw new Exception(bean.WuLiaoList[i].Code + "--" + ex.Message);
                        }
                    }
                }
                else
                {
                    SAPReserveInput.BWART = yidongleixingdaima;//移动类型
                    SAPReserveInput.WEMPF = bean.CaseNo;
                    // Builds a quoted, escaped ID list; for IDs a and b it yields 'a','b', once
                    // the trailing comma is trimmed below.
                    string ids = "";
                    for (int i = 0; i < bean.WuLiaoList.Count; i++)
                    {
                        string cur_id = bean.WuLiaoList[i].HaoCaiID;
                        ids += "'" + EscapeSql(cur_id) + "',";
                    }
                    // Rows are sorted by cost center and then plant, so the request lines follow
                    // that order rather than the bean's list order, and the cost center taken
                    // below comes from the first row of that sort.
                    string sql2 = "select * from CIV_SAP_耗材实体表 where ID in ( "+ids.TrimEnd(',')+") Order by 成本中心代码,工厂代码";//id
                    DataTable dtHaocaiInfo = DatabaseHelper.Instance.ExecuteDataTable(sql2, ref err);
                    if (!String.IsNullOrWhiteSpace(err))
                    {
                        throw new Exception("获取耗材实体表失败:" + err);
                    }
                    if (dtHaocaiInfo == null || dtHaocaiInfo.Rows.Count == 0)
                    {
                        throw new Exception("获取耗材实体表失败:" + sql2);
                    }
                    if (youwuchengbenzhongxin == "1")
                    {
                        SAPReserveInput.KOSTL = dtHaocaiInfo.Rows[0]["成本中心代码"].ToString();
                    }
                    // One request line per returned row; an ID that has no row in the table
                    // produces no line.
                    SAPReserveInput.RESERVE = new SAP_RESERVE_CREATE.Z_DT_IOMP_CCS_297_RESERVE_CREATEItem[dtHaocaiInfo.Rows.Count];
                    for (int i = 0; i < dtHaocaiInfo.Rows.Count; i++)
                    {
                        SAPReserveInput.RESERVE[i] = new SAP_RESERVE_CREATE.Z_DT_IOMP_CCS_297_RESERVE_CREATEItem();
                        SAPReserveInput.RESERVE[i].MATNR = dtHaocaiInfo.Rows[i]["物料代码"].ToString();//物料代码
                        SAPReserveInput.RESERVE[i].WERKS = dtHaocaiInfo.Rows[i]["工厂代码"].ToString();//工厂
                        // The quantity is matched back to the bean by ID; if several entries share
                        // an ID the last one's Num is used, and a row with no matching entry
                        // leaves BDMNG unset.
                        for (int j = 0; j < bean.WuLiaoList.Count; j++)
                        {
                            if (bean.WuLiaoList[j].HaoCaiID == dtHaocaiInfo.Rows[i]["ID"].ToString())
                            {
                                SAPReserveInput.RESERVE[i].BDMNG = Convert.ToString(bean.WuLiaoList[j].Num);
                            }
                        }
                        SAPReserveInput.RESERVE[i].LGORT = dtHaocaiInfo.Rows[i]["物料库代码"].ToString();//库位编码
                        SAPReserveInput.RESERVE[i].GSBER = yewufanwei;
                    } 
                }
                SAPReserveOutput = client.Z_O_MI_IOMP_CCS_297_RESERVE_CREATE(SAPReserveInput);
                if (SAPReserveOutput == null)
                {
                    throw new Exception("调用物料预留SAP接口失败");
                }
                // Only RLT_FLAG "0" is treated as failure here, so a reply with any other flag
                // proceeds to the delivery call.
                if (SAPReserveOutput.RLT_FLAG == "0")
                {
                    throw new Exception("SAP物料预留服务失败："+SAPReserveOutput.FAIL_MEMO);
                }
                // The reservation number is stored on the bean before the second call, so it stays
                // set even if the delivery step below fails or throws.
                bean.YuLiuHao = SAPReserveOutput.RSNUM;
                //调用物料领料接口
                SAP_Delivery.Z_DT_IOMP_CCS_298_DELIVERY_RESP SAPDeliveryOutput = new SAP_Delivery.Z_DT_IOMP_CCS_298_DELIVERY_RESP();
                SAP_Delivery.Z_O_MI_IOMP_CCS_298_DELIVERYService SAPDelivery = new SAP_Delivery.Z_O_MI_IOMP_CCS_298_DELIVERYService();
                // The delivery proxy gets the same host and credential choice as the reservation
                // proxy.
                if (conn_ybz != "")
                {
                    SAPDelivery.Url = SAPDelivery.Url.Replace("10.0.36.100:8000", "10.0.146.102:8102");
                    SAPDelivery.Credentials = new System.Net.NetworkCredential(ConfigurationManager.AppSettings["CalnobexSAPUser_Q"], ConfigurationManager.AppSettings["CalnobexSAPPassword_Q"]);
                }
                else
                {
                    SAPDelivery.Credentials = new System.Net.NetworkCredential(ConfigurationManager.AppSettings["CalnobexSAPUser_P"], ConfigurationManager.AppSettings["CalnobexSAPPassword_P"]);
                }
                SAP_Delivery.Z_DT_IOMP_CCS_298_DELIVERY SAPDeliveryInput = new SAP_Delivery.Z_DT_IOMP_CCS_298_DELIVERY();
                // The delivery request carries only the reservation number returned by the first
                // call.
                SAPDeliveryInput.RSNUM = bean.YuLiuHao;
                SAPDeliveryOutput = SAPDelivery.Z_O_MI_IOMP_CCS_298_DELIVERY(SAPDeliveryInput);
                if (SAPDeliveryOutput==null)
                {
                    throw new Exception("调用发料SAP接口失败");
                }
                // Unlike the reservation step, a delivery failure does not throw: the bean is
                // flagged with IsSendFailed = 1 and the failure memo is returned, while an empty
                // string means success.
                if (SAPDeliveryOutput.RLT_FLAG == "1")
                {
                    bean.IsSendFailed = 0;
                    return "";
                }
                else
                {
                    bean.IsSendFailed = 1;
                    return SAPDeliveryOutput.FAIL_MEMO;
                }
            }
            catch (Exception ex)
            {
                // Every failure inside, including those thrown above, is rethrown as a new
                // exception whose message gets a bracketed prefix; the original exception is not
                // kept as InnerException.
                throw new Exception("[SAP]" + ex.Message);
            }
        }
        /// <summary>
        /// 添加采购订单
        /// </summary>
        /// <param name="bean"></param>
        public static void AddCaiGouOrder(CaiGouOrderBean bean)
        {
            try
            {
                if (!checkDB())
                {
                    // Both placeholder numbers use the timestamp form with suffixes 01 and 02;
                    // DateTime.Now is read twice, so the two can differ if the clock ticks over
                    // between the reads.
                    bean.OrderNo =( DateTime.Now).ToString("yyyyMMddHHmmss")+"01";
                    bean.PinZhen = (DateTime.Now).ToString("yyyyMMddHHmmss")+"02";
                    return;
                }
                string err = "";
                SAP_PURCHASE_ORDER.Z_DT_IOMP_CCS_299_PURCHASE_ORDER_RESP SAPCaiGouOrderOutput = new SAP_PURCHASE_ORDER.Z_DT_IOMP_CCS_299_PURCHASE_ORDER_RESP();
                SAP_PURCHASE_ORDER.Z_O_MI_IOMP_CCS_299_PURCHASE_ORDERService client = new SAP_PURCHASE_ORDER.Z_O_MI_IOMP_CCS_299_PURCHASE_ORDERService();
                string conn_ybz = "";
                try
                {
                    conn_ybz = ConfigurationManager.AppSettings["CalnobexSAP"];
                }
                catch (Exception ex)
                {
                }
                if (conn_ybz != "")
                {
                    client.Url = client.Url.Replace("10.0.36.100:8000", "10.0.146.102:8102");
                    client.Credentials = new System.Net.NetworkCredential(ConfigurationManager.AppSettings["CalnobexSAPUser_Q"], ConfigurationManager.AppSettings["CalnobexSAPPassword_Q"]);
                }
                else
                {
                    client.Credentials = new System.Net.NetworkCredential(ConfigurationManager.AppSettings["CalnobexSAPUser_P"], ConfigurationManager.AppSettings["CalnobexSAPPassword_P"]);
                }
                //调用SAP服务
                SAP_PURCHASE_ORDER.Z_DT_IOMP_CCS_299_PURCHASE_ORDER SAPCaiGouOrderInput = new SAP_PURCHASE_ORDER.Z_DT_IOMP_CCS_299_PURCHASE_ORDER();
                SAPCaiGouOrderInput.LIFNR = bean.GongYinShang.Code;//供应商
                string sql = "";
                string gongCangCode = "";
                
                // ExecuteScalar returns the first column of the first row, so with SELECT * the
                // purchasing organization is whichever column comes first in that table; no
                // matching row yields an empty string and the exception below.
                sql = "SELECT * FROM CIV_SAP_采购组织工厂表 WHERE 工厂='" + EscapeSql(bean.GongChang.Code) + "'";
                gongCangCode = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, ref err));
                if (!String.IsNullOrEmpty(err))
                {
                    throw new Exception(err);
                }
                if (String.IsNullOrEmpty(gongCangCode))
                {
                    throw new Exception("未找到对应的采购组织");
                }
                SAPCaiGouOrderInput.EKORG = gongCangCode;//采购组织
                SAPCaiGouOrderInput.BUKRS = bean.GongSi.Code;//公司
                SAPCaiGouOrderInput.EKGRP = "P07";//采购组
                // Uses the same comma-delimited flow code match as PostWuLiaoOrder, filtered to
                // the purchase-order type; the last matching row wins.
                sql = "select 业务范围,采购订单物料编号,有无成本中心 from CIV_SAP_业务类型表 where 业务流程编码 like '%," + EscapeSql(bean.FlowCode) + ",%' and 类型 = '采购订单'";
                DataTable dtOBusinessInfo = DatabaseHelper.Instance.ExecuteDataTable(sql, ref err);
                if (!String.IsNullOrWhiteSpace(err))
                {
                    throw new Exception("获取业务范围、采购订单物料编号信息失败:" + err);
                }
                if (dtOBusinessInfo == null || dtOBusinessInfo.Rows.Count == 0)
                {
                    throw new Exception("获取业务范围、采购订单物料编号信息失败:" + sql);
                }
                string yewufanwei = "";
                string caigouwuliaobianhao = "";
                string youwuchengbenzhongxin ="";
                foreach (DataRow drow in dtOBusinessInfo.Rows)
                {
                    yewufanwei = Convert.ToString(drow["业务范围"]);
                    caigouwuliaobianhao = Convert.ToString(drow["采购订单物料编号"]);
                    youwuchengbenzhongxin = Convert.ToString(drow["有无成本中心"]);
                }
                // A purchase order always carries exactly one line, with quantity 1 and the bean's
                // Num sent as the net price.
                SAPCaiGouOrderInput.ORDER_INFO = new SAP_PURCHASE_ORDER.Z_DT_IOMP_CCS_299_PURCHASE_ORDERORDER_INFO[1];
                SAPCaiGouOrderInput.ORDER_INFO[0] = new SAP_PURCHASE_ORDER.Z_DT_IOMP_CCS_299_PURCHASE_ORDERORDER_INFO();
                SAPCaiGouOrderInput.ORDER_INFO[0].MATNR = caigouwuliaobianhao;//物料
                SAPCaiGouOrderInput.ORDER_INFO[0].WERKS = bean.GongChang.Code;//工厂
                SAPCaiGouOrderInput.ORDER_INFO[0].NETPR = Convert.ToDecimal(bean.Num);//金额
                SAPCaiGouOrderInput.ORDER_INFO[0].LGORT = "1001";//库位编码
                SAPCaiGouOrderInput.ORDER_INFO[0].MENGE = 1;//采购订单物料数量
                SAPCaiGouOrderInput.ORDER_INFO[0].MWSKZ = bean.ShuiMa;//税码Tax
                SAPCaiGouOrderInput.ORDER_INFO[0].AFNAM = bean.CaseNo;
                // The Specified flags must be true for the XML serializer to emit the value-type
                // MENGE and NETPR fields; without them those fields are left out of the request.
                SAPCaiGouOrderInput.ORDER_INFO[0].MENGESpecified = true;
                SAPCaiGouOrderInput.ORDER_INFO[0].NETPRSpecified = true;
                if (youwuchengbenzhongxin == "1")
                {
                    SAPCaiGouOrderInput.ORDER_INFO[0].KOSTL = bean.ChenBenCenter.Code;//设置成本中心
                }
                SAPCaiGouOrderInput.ORDER_INFO[0].GSBER = yewufanwei;
                SAPCaiGouOrderOutput = client.Z_O_MI_IOMP_CCS_299_PURCHASE_ORDER(SAPCaiGouOrderInput);
                if (SAPCaiGouOrderOutput == null)
                {
                    throw new Exception("调用生成采购订单SAP接口失败");
                }
                if (SAPCaiGouOrderOutput.RLT_FLAG == "1")//为1成功，0失败
                {
                    // The order number and document number written back here are the pair that
                    // DelCaiGouOrder later sends to delete the order.
                    bean.OrderNo = SAPCaiGouOrderOutput.EBELN;
                    bean.PinZhen = SAPCaiGouOrderOutput.BELNR;//创建成功后得到的采购订单
                }
                else
                {
                    throw new Exception("生成采购订单失败: " + SAPCaiGouOrderOutput.FAIL_MEMO);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("[SAP]" + ex.Message);
            }
        }
        /// <summary>
        /// Deletes a purchase order identified by the OrderNo and PinZhen pair that AddCaiGouOrder
        /// stored, returning without any call when checkDB is false. Unlike the other methods it
        /// has no wrapping catch, so errors propagate with their own messages and no bracketed
        /// prefix.
        /// </summary>
        public static void DelCaiGouOrder(CaiGouOrderBean bean)
        {
            if (!checkDB())
            {
                return;
            }
            SAP_PURCHASE_DEL.Z_DT_IOMP_CCS_300_PURCHASE_DEL_RESP SAPCaiGouOrderOutput = new SAP_PURCHASE_DEL.Z_DT_IOMP_CCS_300_PURCHASE_DEL_RESP();
            SAP_PURCHASE_DEL.Z_O_MI_IOMP_CCS_300_PURCHASE_DELService client = new SAP_PURCHASE_DEL.Z_O_MI_IOMP_CCS_300_PURCHASE_DELService();
            string conn_ybz = "";
            try
            {
                conn_ybz = ConfigurationManager.AppSettings["CalnobexSAP"];
            }
            catch (Exception ex)
            {
            }
            // Same endpoint and credential choice as the other methods: only an empty setting uses
            // the default URL and the _P credentials.
            if (conn_ybz != "")
            {
                client.Url = client.Url.Replace("10.0.36.100:8000", "10.0.146.102:8102");
                client.Credentials = new System.Net.NetworkCredential(ConfigurationManager.AppSettings["CalnobexSAPUser_Q"], ConfigurationManager.AppSettings["CalnobexSAPPassword_Q"]);
            }
            else
            {
                client.Credentials = new System.Net.NetworkCredential(ConfigurationManager.AppSettings["CalnobexSAPUser_P"], ConfigurationManager.AppSettings["CalnobexSAPPassword_P"]);
            }
            SAP_PURCHASE_DEL.Z_DT_IOMP_CCS_300_PURCHASE_DEL SAPCaiGouOrderInput = new SAP_PURCHASE_DEL.Z_DT_IOMP_CCS_300_PURCHASE_DEL();
            SAPCaiGouOrderInput.EBELN = bean.OrderNo;
            SAPCaiGouOrderInput.BELNR = bean.PinZhen;
            
            SAPCaiGouOrderOutput = client.Z_O_MI_IOMP_CCS_300_PURCHASE_DEL(SAPCaiGouOrderInput);
            if (SAPCaiGouOrderOutput == null)
            {
                throw new Exception("调用删除采购订单SAP接口失败");
            }
            // Only RLT_FLAG "0" counts as failure; any other value, including null, returns
            // normally.
            if (SAPCaiGouOrderOutput.RLT_FLAG=="0")
            {
                throw new Exception("删除采购订单失败，Fail_Memo: " + SAPCaiGouOrderOutput.FAIL_MEMO);
            }
        }
    }
}
