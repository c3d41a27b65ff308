/*
 * Pulls DMA evaluation data from an HTTP interface into two database tables, then reads those
 * tables back for display. SynDailyDmaEvalInfo first loads the interface address and authorization
 * code from the data dictionary. It then makes five GET requests, one per value of the pj
 * parameter, projects each area's coordinates to planar x/y, and merges the batch into AH_DMA_INFO
 * and AH_DMA_EVAL_HIS, with the status going into a column chosen by the pass. GetDmaEvalInfo
 * reads AH_DMA_INFO and counts areas per status code 0 to 3 for each of the five status columns.
 * QueryDmaAnalysisData returns the daily history rows of one area over a date range.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using CityServer.Lawer;
using Newtonsoft.Json;
using CityWorkFlow.Module;

namespace CityServer.RenmeVex
{
    public class DmaInterfaceOper
    {
        /// <summary>
        /// 地址
        /// </summary>
        private string interfaceUrl = "http://dma.example:8091/openapi/getgeofq.php";
        /// <summary>
        /// 授权码
        /// </summary>
        private string lv_SSID = "YOUR_DMA_SSID";

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal built by
        /// interpolation; for example O'Neil becomes O''Neil. Null stays null, and interpolation
        /// renders null as empty text.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 定时处理DMA数据
        /// </summary>
        /// <returns></returns>
        public CityServer.Lawer.Status SynDailyDmaEvalInfo()
        {
            // Returns a Status that is not modified on success. The first failing merge returns
            // -1001 with the database message, and any thrown exception (network, JSON or
            // projection) gives -1002. Merges from passes that already ran are not undone here.
            CityServer.Lawer.Status sta = new CityServer.Lawer.Status();
            try
            {
                string pstrErr = "";
                // A missing dictionary node keeps the field's current value. Because the fields
                // are instance state, an override stays in place for later calls on the same
                // object.
                CityWorkFlow.Entity.DataDict dd = WorkFlowSupport.getNodeFromDataDic("地址", "DMA接口配置");
                if (dd != null)
                {
                    this.interfaceUrl = dd.NODEVALUE;
                }
                dd = WorkFlowSupport.getNodeFromDataDic("授权码", "DMA接口配置");
                if (dd != null)
                {
                    this.lv_SSID = dd.NODEVALUE;
                }
                // Each pass asks the interface for one indicator through pj=i, and i also picks
                // the target column below: 1 MnfAvgRate, 2 FlowPerPipe, 3 FlowPerService, 4 ILI,
                // and 5 (the default) NewLeakage.
                for (int i = 1; i <= 5; i++)
                {
                    System.Net.HttpWebRequest req = System.Net.WebRequest.Create($"{interfaceUrl}?bumen=25&lv_SSID={lv_SSID}&pj={i}") as System.Net.HttpWebRequest;
                    req.Method = "GET";
                    System.Net.WebResponse resp = req.GetResponse();
                    System.IO.StreamReader reader = new System.IO.StreamReader(resp.GetResponseStream(), Encoding.UTF8);
                    string strContext = reader.ReadToEnd();
                    // The whole body is already in strContext, so releasing the request, response
                    // and reader here does not cut the read short.
                    req.Abort();
                    resp.Close();
                    resp.Dispose();
                    reader.Close();
                    reader.Dispose();
                    // The body must deserialize into DmaInterfaceData. If fq comes back null, the
                    // foreach throws and the method returns -1002.
                    DmaInterfaceData did = JsonConvert.DeserializeObject<DmaInterfaceData>(strContext);
                    var selectList = new List<string>();
                    foreach (DmaInfo di in did.fq)
                    {
                        //坐标转换
                        double x = 0, y = 0;//高斯I
                        // Only positive qx and qy are projected. Otherwise x and y stay 0, so an
                        // area without coordinates is stored at planar (0,0).
                        if (di.qx > 0 && di.qy > 0)
                        {
                            // Degrees become radians before projection on the CGCS2000 ellipsoid;
                            // for example 30 degrees becomes about 0.5236. qy is passed before qx,
                            // and the outputs land in y then x.
                            CityServer.Lawer.CivCoorTrans.supportClasses.CoorTransUtils.GaussProjectForward(CityServer.Lawer.CivCoorTrans.supportClasses.Ellipsoid.GetEllipsoid("CGCS2000"), di.qy*Math.PI/180, di.qx*Math.PI/180, 2.0420352248333655, out y, out x);
                        }
                        // Each area becomes a one-row select of literals, and joining these with
                        // union forms the inline source table for both merges. Union also drops
                        // exact duplicate rows, so two identical area records collapse into one.
                        selectList.Add($"select '{SqlText(di.id)}' id,'{SqlText(di.name)}' name,{di.qx} qx,{di.qy} qy,{x} x,{y} y,{di.house} house,{di.status} status,{di.mnf} mnf,'{SqlText(di.riqi)}' riqi,{di.daysum} daysum,{di.avgpress} avgpress");
                    }
                    string col = "NewLeakage";
                    if (i == 1)
                    {
                        col = "MnfAvgRate";
                    }
                    else if (i == 2)
                    {
                        col = "FlowPerPipe";
                    }
                    else if (i == 3)
                    {
                        col = "FlowPerService";
                    }
                    else if (i == 4)
                    {
                        col = "ILI";
                    }
                    // Keyed on id, existing rows get name, coordinates, house and this pass's
                    // status in col. Ids missing from this batch are deleted, and new ids are
                    // inserted with only col set among the five status columns. Because every pass
                    // deletes the ids absent from its own batch, the table ends with the ids
                    // returned by the last pass.
                    string sql = $@"merge into AH_DMA_INFO x using (select * from ({string.Join(" union ", selectList)}) t) y on x.id=y.id 
                                when matched then update set x.name=y.name,x.qx=y.qx,x.qy=y.qy,x.x=y.x,x.y=y.y,x.house=y.house,x.{col}=y.status 
                                when not matched by source then delete 
                                when not matched by target then insert(id,name,qx,qy,x,y,house,{col}) values(y.id,y.name,y.qx,y.qy,y.x,y.y,y.house,y.status);";
                    DataBaseHelper.ExecuteNonQuery(sql, out pstrErr);
                    if (!string.IsNullOrEmpty(pstrErr))
                    {
                        sta.statusCode = "-1001";
                        sta.errMsg = pstrErr;
                        return sta;
                    }
                    // Keyed on area and riqi, this keeps one history row per area per day.
                    // Re-syncing the same day updates col and the mnf, daysum and avgpress values
                    // in place. Nothing is deleted, so history accumulates.
                    sql = $@"merge into AH_DMA_EVAL_HIS x using (select * from ({string.Join(" union ", selectList)}) t) y on x.DmaID=y.id and x.EvalDate=y.riqi 
                                when matched then update set x.{col}=y.status,x.mnf=y.mnf,x.daysum=y.daysum,x.avgpress=y.avgpress 
                                when not matched then insert(dmaid,evaldate,mnf,daysum,avgpress,{col}) values(y.id,y.riqi,y.mnf,y.daysum,y.avgpress,y.status);";
                    DataBaseHelper.ExecuteNonQuery(sql, out pstrErr);
                    if (!string.IsNullOrEmpty(pstrErr))
                    {
                        sta.statusCode = "-1001";
                        sta.errMsg = pstrErr;
                        return sta;
                    }
                }
            }
            catch (Exception error)
            {
                sta.statusCode = "-1002";
                sta.errMsg = error.Message;
            }
            return sta;
        }

        /// <summary>
        /// 获取DMA基础数据
        /// </summary>
        /// <returns></returns>
        public DmaEvalInfo GetDmaEvalInfo()
        {
            // Every AH_DMA_INFO row goes into dmaList, and each status column is then bucketed by
            // code. A query error surfaces as a thrown exception rather than as a status value.
            DmaEvalInfo info = new DmaEvalInfo();
            try
            {
                string pstrSql = "";
                string pstrErr = "";
                pstrSql = $@"select * from AH_DMA_INFO";
                DataTable dt = DataBaseHelper.ExecuteDataTable(pstrSql, out pstrErr);
                if (!string.IsNullOrEmpty(pstrErr))
                {
                    throw new Exception(pstrErr);
                }
                foreach (DataRow dr in dt.Rows)
                {
                    info.dmaList.Add(new DmaBaseInfo()
                    {
                        id = DBTool.ToString(dr["ID"]),
                        name = DBTool.ToString(dr["Name"]),
                        x = DBTool.ToDouble(dr["X"]),
                        y = DBTool.ToDouble(dr["Y"]),
                        house = DBTool.ToInt(dr["House"]),
                        mnfAvgRate = DBTool.ToInt(dr["MnfAvgRate"]),
                        flowPerPipe = DBTool.ToInt(dr["FlowPerPipe"]),
                        flowPerService = DBTool.ToInt(dr["FlowPerService"]),
                        ili = DBTool.ToInt(dr["ILI"]),
                        newLeakage = DBTool.ToInt(dr["NewLeakage"])
                    });
                }
                // dt.Select filters the in-memory table with a column expression. Codes are
                // labelled 0 offline, 1 good, 2 average and 3 poor. A row whose column is null
                // matches no code; for example, statuses 1, 1, 3 and null give counts 0, 2, 0 and
                // 1, which sum to fewer than the rows read.
                info.mnfAvgRate.AddRange(new SummaryItemData[] {
                    new SummaryItemData()
                    {
                        name = "离线",
                        value = dt.Select("MnfAvgRate=0").Length
                    },
                    new SummaryItemData()
                    {
                        name = "较好",
                        value = dt.Select("MnfAvgRate=1").Length
                    },
                    new SummaryItemData()
                    {
                        name = "一般",
                        value = dt.Select("MnfAvgRate=2").Length
                    },new SummaryItemData()
                    {
                        name = "较差",
                        value = dt.Select("MnfAvgRate=3").Length
                    }
                });
                // Same 0 to 3 bucketing and labels, applied to FlowPerPipe.
                info.flowPerPipe.AddRange(new SummaryItemData[] {
                    new SummaryItemData()
                    {
                        name = "离线",
                        value = dt.Select("FlowPerPipe=0").Length
                    },
                    new SummaryItemData()
                    {
                        name = "较好",
                        value = dt.Select("FlowPerPipe=1").Length
                    },
                    new SummaryItemData()
                    {
                        name = "一般",
                        value = dt.Select("FlowPerPipe=2").Length
                    },new SummaryItemData()
                    {
                        name = "较差",
                        value = dt.Select("FlowPerPipe=3").Length
                    }
                });
                // Same bucketing, applied to FlowPerService.
                info.flowPerService.AddRange(new SummaryItemData[] {
                    new SummaryItemData()
                    {
                        name = "离线",
                        value = dt.Select("FlowPerService=0").Length
                    },
                    new SummaryItemData()
                    {
                        name = "较好",
                        value = dt.Select("FlowPerService=1").Length
                    },
                    new SummaryItemData()
                    {
                        name = "一般",
                        value = dt.Select("FlowPerService=2").Length
                    },new SummaryItemData()
                    {
                        name = "较差",
                        value = dt.Select("FlowPerService=3").Length
                    }
                });
                // Same bucketing, applied to ILI.
                info.ili.AddRange(new SummaryItemData[] {
                    new SummaryItemData()
                    {
                        name = "离线",
                        value = dt.Select("ILI=0").Length
                    },
                    new SummaryItemData()
                    {
                        name = "较好",
                        value = dt.Select("ILI=1").Length
                    },
                    new SummaryItemData()
                    {
                        name = "一般",
                        value = dt.Select("ILI=2").Length
                    },new SummaryItemData()
                    {
                        name = "较差",
                        value = dt.Select("ILI=3").Length
                    }
                });
                // NewLeakage uses alert labels instead: 0 offline, 1 normal, 2 yellow warning and
                // 3 red warning.
                info.newLeakage.AddRange(new SummaryItemData[] {
                    new SummaryItemData()
                    {
                        name = "离线",
                        value = dt.Select("NewLeakage=0").Length
                    },
                    new SummaryItemData()
                    {
                        name = "正常",
                        value = dt.Select("NewLeakage=1").Length
                    },
                    new SummaryItemData()
                    {
                        name = "黄色预警",
                        value = dt.Select("NewLeakage=2").Length
                    },
                    new SummaryItemData()
                    {
                        name = "红色预警",
                        value = dt.Select("NewLeakage=3").Length
                    }
                });
            }
            catch (Exception error)
            {
                throw error;
            }
            return info;
        }

        /// <summary>
        /// 查询DMA统计信息
        /// </summary>
        /// <param name="dmaid"></param>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        public List<DmaAnalysisData> QueryDmaAnalysisData(string dmaid,string from,string to)
        {
            // Returns one entry per history row of the area whose EvalDate lies between from and
            // to inclusive, in the order the database returns them. from and to are compared as
            // text literals, so they must be in a form the database reads as a date, such as
            // yyyy-MM-dd.
            List<DmaAnalysisData> list = new List<DmaAnalysisData>();
            try
            {
                string pstrSql = "";
                string pstrErr = "";
                pstrSql = $@"select * from AH_DMA_EVAL_HIS where DmaID='{SqlText(dmaid)}' and EvalDate>='{SqlText(from)}' and EvalDate<='{SqlText(to)}'";
                DataTable dt = DataBaseHelper.ExecuteDataTable(pstrSql, out pstrErr);
                if (!string.IsNullOrEmpty(pstrErr))
                {
                    throw new Exception(pstrErr);
                }
                foreach (DataRow dr in dt.Rows)
                {
                    // Convert.ToDateTime throws on a null EvalDate, and that exception reaches the
                    // caller.
                    list.Add(new DmaAnalysisData()
                    {
                        date = Convert.ToDateTime(dr["EvalDate"]).ToString("yyyy-MM-dd"),
                        mnf = DBTool.ToDouble(dr["Mnf"]),
                        avgPress = DBTool.ToDouble(dr["AvgPress"]),
                        daySum = DBTool.ToDouble(dr["DaySum"])
                    });
                }
            }
            catch (Exception error)
            {
                throw error;
            }
            return list;
        }
    }
}
