using CityServer.GISProject;
using CityServer.Lawer;
using CityWorkFlow.Entity;
using CityWorkFlow.Module;
using MelveTec.WorkFlowDotNet;
using Newtonsoft.Json;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Robot;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Contexts;
using Peldavia.MapGISCitySvr.Edit;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;
using CityServer.DataTypes;
using TelnoDex;

namespace CityServer.GeneralPorject
{
    public partial class REST : IREST
    {
        public Status PointWarehousingOfNewlyAdded(string userId, string mapServerName, string targetServerName, string pojNo, string ip, string port,string ywNumber = "")
        {
            Status s = new Status();
            string errMsg = "";


            #region  数据部分

            List<DataDict> configDT = WorkFlowSupport.getDataDict("采集工程字段同步到GIS中配置字段");
            string userName = DBTool.ToString(DataBaseHelper.ExecuteScalar($"select 名称 from flow_users where 用户ID = '{userId?.Replace("'", "''")}'"));

            //表箱内属性信息新增点入库

            List<string> bxbms = new List<string>();

            //带过来的业务编号时指定业务编号
            if (!string.IsNullOrWhiteSpace(ywNumber))
            {
                bxbms.Add(ywNumber);
            }
            else
            {
                //没有指定业务编号时查找属性信息中新增的数据

                string sqlst = $@"select t1.* from CIV_PATROL_ATT_PROJECT t join CIV_PATROL_ATT_REPORT t1 on t.ID=t1.ProjectID where (t.是否删除 is null or t.是否删除<>1)
                             and (t1.是否删除 is null or t1.是否删除<>1) and Operation='新增' and t.事件编号='{pojNo?.Replace("'", "''")}'";
                DataTable dtst = DataBaseHelper.ExecuteDataTable(sqlst, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    s.statusCode = "0001";
                    s.errMsg = errMsg;
                    return s;
                }

                foreach (DataRow dr in dtst.Rows)     //表箱
                {
                    if (DBTool.ToString(dr["LayerName"]) == "给水表箱")
                    {
                        bxbms.Add(DBTool.ToString(dr["业务编码"]));
                    }
                }
                
            }

            if (bxbms.Count == 0)
            {
                return s;
            }
            CityServer.GISProject.REST server = new CityServer.GISProject.REST();
            EditREST editREST = new EditREST();

            List<DataDict> dataDicts = CityWorkFlow.Module.WorkFlowSupport.getDataDict("表箱内水表阀门图层配置");
            string waterMeterLayer = dataDicts.Find(item => item.NODENAME == "水表图层").NODEVALUE;
            string valveLayer = dataDicts.Find(item => item.NODENAME == "阀门图层").NODEVALUE;


            //表箱内水表入库
            //表箱内阀门入库

            string bzmapserver = ConfigurationManager.AppSettings["MapServerName"];
            string mapserveredit = ConfigurationManager.AppSettings["MapServerNameEdit"];

            //表箱内设备入库使用编辑服务
            if (!string.IsNullOrEmpty(mapserveredit))
            {
                bzmapserver = mapserveredit;
            }
            if (string.IsNullOrEmpty(bzmapserver))
            {
                s.errMsg = "地图配置为空";
                s.statusCode = "0001";
                return s;
            }

            string layerid = "";
            Peldavia.MapGISCitySvr.Lawer.Map.MapInfo mapsvr = Peldavia.MapGISCitySvr.Lawer.Base.SvrTool.GetMapInfo(bzmapserver);
            layerid = mapsvr.Layers.Find(l => l.FeatureName == Convert.ToString(waterMeterLayer))?.ID;
            if (string.IsNullOrWhiteSpace(layerid))
            {
                s.errMsg = "手持中图层与GIS图层不符";
                s.statusCode = "0001";
                return s;
            }

            List<string> heads = new List<string>();
            List<List<string>> reocrds = new List<List<string>>();

            #region 查表箱内设备的配置
            string chatst = "select 表名,STUFF((SELECT ',' + 字段名 FROM 工单表字段配置表 WHERE 表名 = s.表名 FOR XML PATH(''), TYPE).value('.[1]', 'VARCHAR(MAX)'), 1, 1, '') AS fields from 工单表字段配置表 s group by 表名";
            DataTable dtzd = DataBaseHelper.ExecuteDataTable(chatst, out errMsg);


            #endregion
            string valveLayerid = mapsvr.Layers.Find(l => l.FeatureName == Convert.ToString(valveLayer)).ID;


            #region 水表入库模板

            string xml = "";

            DataRow[] stzd = dtzd.Select("表名='表箱内水表属性信息'");
            if (stzd.Count() == 0)
            {
                s.statusCode = "0001";
                s.errMsg = "未查询到表箱内水表属性信息表的配置";
                return s;
            }


            #region 查询数据
            string sqljczd = "select " + stzd[0]["fields"] + ",本点号,业务编码 from 表箱内水表属性信息 where 父级业务编码 in ('" + string.Join("','", bxbms.Select(b => b?.Replace("'", "''"))) + "')";
            DataTable dt = DataBaseHelper.ExecuteDataTable(sqljczd, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                s.errMsg = errMsg;
                s.statusCode = "0001";
                return s;
            }
            string cdtxt = waterMeterLayer + "," + waterMeterLayer + "," + "2" + "," + "0";
            List<string> filedType = new List<string>();
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                if (!heads.Contains(dt.Columns[i].ColumnName)) { heads.Add(dt.Columns[i].ColumnName); }
                filedType.Add(dt.Columns[i].ColumnName + "," + dt.Columns[i].ColumnName + "," + "0" + "," + "2");
            }
            //增加配置中的字段
            if (configDT != null && configDT.Count > 0)
            {
                for (int i = 0; i < configDT.Count; i++)
                {
                    filedType.Add(configDT[i].NODEVALUE + "," + configDT[i].NODEVALUE + "," + "0" + "," + "2");
                }
            }
            cdtxt = cdtxt + ";" + string.Join("|", filedType);


            #region 阀门入库模板


            DataRow[] stzdf = dtzd.Select("表名='表箱内阀门属性信息'");
            if (stzdf.Count() == 0)
            {
                s.statusCode = "0001";
                s.errMsg = "未查询到表箱内阀门属性信息表的配置";
                return s;
            }
            string sqljczdf = "select " + stzdf[0]["fields"] + ",本点号,业务编码 from 表箱内阀门属性信息 where 父级业务编码 in ('" + string.Join("','", bxbms.Select(b => b?.Replace("'", "''"))) + "')";
            DataTable dtf = DataBaseHelper.ExecuteDataTable(sqljczdf, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                s.errMsg = errMsg;
                s.statusCode = "0001";
                return s;
            }



            string cdtxt2 = valveLayer + "," + valveLayer + "," + "2" + "," + "0";
            List<string> filedType2 = new List<string>();
            for (int i = 0; i < dtf.Columns.Count; i++)
            {
                if (!heads.Contains(dtf.Columns[i].ColumnName)) { heads.Add(dtf.Columns[i].ColumnName); }
                filedType2.Add(dtf.Columns[i].ColumnName + "," + dtf.Columns[i].ColumnName + "," + "0" + "," + "2");
            }
            //增加配置中的字段
            if (configDT != null && configDT.Count > 0)
            {
                for (int i = 0; i < configDT.Count; i++)
                {
                    filedType2.Add(configDT[i].NODEVALUE + "," + configDT[i].NODEVALUE + "," + "0" + "," + "2");
                    if (!heads.Contains(configDT[i].NODEVALUE)) { heads.Add(configDT[i].NODEVALUE); }
                }
            }

            cdtxt2 = cdtxt2 + ";" + string.Join("|", filedType2);

            xml = cdtxt + "#" + cdtxt2;

            #endregion xml
            foreach (DataRow dr in dt.Rows)
            {
                List<string> m = new List<string>();
                for (int i = 0; i < heads.Count; i++)
                {
                    if (dt.Columns.Contains(heads[i]))
                    {
                        m.Add(DBTool.ToString(dr[heads[i]]));
                    }
                    else { m.Add(""); }

                    if (heads[i] == "组分类型" && m[i]=="")
                    {
                        m[i] = waterMeterLayer;
                    }
                    if (configDT != null && configDT.Count > 0 && configDT.Find(it => it.NODEVALUE == heads[i]) != null)
                    {
                        string ziduan = configDT.Find(it => it.NODEVALUE == heads[i]).NODENAME;
                        m[i] = DBTool.ToString(DataBaseHelper.ExecuteScalar($"select {ziduan} from CIV_PATROL_ATT_PROJECT where 事件编号 = '{pojNo?.Replace("'", "''")}'"));
                    }

                }
                reocrds.Add(m);
            }

            #region 阀门
            foreach (DataRow dr in dtf.Rows)
            {
                List<string> m2 = new List<string>();
                for (int i = 0; i < heads.Count; i++)
                {
                    if (dtf.Columns.Contains(heads[i]))
                    {
                        m2.Add(DBTool.ToString(dr[heads[i]]));
                    }
                    else { m2.Add(""); }

                    if (heads[i] == "组分类型" && m2[i] == "")
                    {
                        m2[i] = valveLayer;
                    }
                    if (configDT != null && configDT.Count > 0 && configDT.Find(it => it.NODEVALUE == heads[i]) != null)
                    {
                        string ziduan = configDT.Find(it => it.NODEVALUE == heads[i]).NODENAME;
                        m2[i] = DBTool.ToString(DataBaseHelper.ExecuteScalar($"select {ziduan} from CIV_PATROL_ATT_PROJECT where 事件编号 = '{pojNo?.Replace("'", "''")}'"));
                    }

                }
                reocrds.Add(m2);
            }
            #endregion

            if (reocrds.Count == 0)
            {
                return s;
            }
            string guid = Guid.NewGuid().ToString();
            string csvDir = $"{AppHome.CityTemp}" + "\\DownLoadFiles\\ExportCSV\\云采集\\水箱内数据";
            string csvpath = csvDir + $"\\{pojNo}\\{guid}\\点合并.csv";
            if (!IsPathUnderFolder(csvpath, csvDir))
            {
                s.statusCode = "0001";
                s.errMsg = "事件编号无效";
                return s;
            }
            ProjectExportOper.CreateCsvFile(heads, reocrds, csvpath);
            if (!string.IsNullOrWhiteSpace(ip) && !string.IsNullOrWhiteSpace(port))
            {
                csvpath = $"http://{ip}:{port}/CityTemp/DownLoadFiles/ExportCSV/云采集/水箱内数据/{pojNo}/{guid}/点合并.csv";
            }
            CityWorkFlow.Entity.DataDict importIp = CityWorkFlow.Module.WorkFlowSupport.getNodeFromDataDic("点线表导入IP", "通用配置");
            if (importIp != null && !string.IsNullOrWhiteSpace(importIp.NODEVALUE))
            {
                string newIp = importIp.NODEVALUE;
                csvpath = $"http://{ newIp}/CityTemp/DownLoadFiles/ExportCSV/云采集/水箱内数据/{pojNo}/{guid}/点合并.csv";
            }

            Peldavia.MapGISCitySvr.Edit.OuterDataImportResult outerDataImportResult=new OuterDataImportResult();
            string bmValue = "";


            bmValue = CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("新采集入库编码字段配置");

            outerDataImportResult = new EditREST().OuterDataImport2(mapServerName, csvpath, "", "5", "", xml, "1", bmValue);
            //失败时
            if (outerDataImportResult == null || !outerDataImportResult.success)//失败
            {
                s.statusCode = "0007";
                s.message = "表箱内设备入库失败:" + outerDataImportResult?.message;
                return s;
            }
            #endregion

            #endregion

            #endregion 数据部分



            return s;
        }

        private static bool IsPathUnderFolder(string path, string folder)
        {
            string fullFolder = System.IO.Path.GetFullPath(folder).TrimEnd('\\', '/') + "\\";
            string fullPath = System.IO.Path.GetFullPath(path);
            return fullPath.StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase);
        }

        public Status PointWarehousingOfNewlyAddedOld(string userId, string mapServerName, string targetServerName, string pojNo, string ip, string port)
        {
            Status s = new Status();
            string errMsg = "";


            #region  数据部分

            CityServer.GISProject.REST server = new CityServer.GISProject.REST();
            EditREST editREST = new EditREST();

            List<DataDict> dataDicts = CityWorkFlow.Module.WorkFlowSupport.getDataDict("表箱内水表阀门图层配置");
            string waterMeterLayer = dataDicts.Find(item => item.NODENAME == "水表图层").NODEVALUE;
            string valveLayer = dataDicts.Find(item => item.NODENAME == "阀门图层").NODEVALUE;

            string bzmapserver = ConfigurationManager.AppSettings["MapServerName"];
            string mapserveredit = ConfigurationManager.AppSettings["MapServerNameEdit"];

            //表箱内设备入库使用编辑服务
            if (!string.IsNullOrEmpty(mapserveredit))
            {
                bzmapserver = mapserveredit;
            }
            if (string.IsNullOrEmpty(bzmapserver))
            {
                s.errMsg = "地图配置为空";
                s.statusCode = "0001";
                return s;
            }

            string layerid = "";
            Peldavia.MapGISCitySvr.Lawer.Map.MapInfo mapsvr = Peldavia.MapGISCitySvr.Lawer.Base.SvrTool.GetMapInfo(bzmapserver);
            layerid = mapsvr.Layers.Find(l => l.FeatureName == Convert.ToString(waterMeterLayer))?.ID;
            if (string.IsNullOrWhiteSpace(layerid))
            {
                s.errMsg = "手持中图层与GIS图层不符";
                s.statusCode = "0001";
                return s;
            }

            string username = DBTool.ToString(DataBaseHelper.ExecuteScalar($"select 名称 from flow_users where 用户ID = '{userId?.Replace("'", "''")}'"));


            //表箱内属性信息新增点入库

            string sqlst = $@"select t1.* from CIV_PATROL_ATT_PROJECT t join CIV_PATROL_ATT_REPORT t1 on t.ID=t1.ProjectID where (t.是否删除 is null or t.是否删除<>1)
                             and (t1.是否删除 is null or t1.是否删除<>1) and Operation='新增' and t.事件编号='{pojNo?.Replace("'", "''")}'";
            DataTable dtst = DataBaseHelper.ExecuteDataTable(sqlst, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                s.statusCode = "0001";
                s.errMsg = errMsg;
                return s;
            }
            //表箱
            List<string> bxbms = new List<string>();
            foreach (DataRow dr in dtst.Rows)
            {
                if (DBTool.ToString(dr["LayerName"]) == "给水表箱")
                {
                    bxbms.Add(DBTool.ToString(dr["业务编码"]));
                }
            }
            if (bxbms.Count == 0)
            {
                return s;
            }
            //表箱内水表入库
            //表箱内阀门入库


            #region 查表箱内设备的配置
            string chatst = "select 表名,STUFF((SELECT ',' + 字段名 FROM 工单表字段配置表 WHERE 表名 = s.表名 FOR XML PATH(''), TYPE).value('.[1]', 'VARCHAR(MAX)'), 1, 1, '') AS fields from 工单表字段配置表 s group by 表名";
            DataTable dtzd = DataBaseHelper.ExecuteDataTable(chatst, out errMsg);


            #endregion

            #region 水表入库模板
            DataRow[] stzd = dtzd.Select("表名='表箱内水表属性信息'");
            if (stzd.Count() == 0)
            {

                s.statusCode = "0001";
                s.errMsg = "未查询到表箱内水表属性信息表的配置";
                return s;
            }

            string sqljczd = "select " + stzd[0]["fields"] + ",本点号,业务编码 from 表箱内水表属性信息 where 父级业务编码 in ('" + string.Join("','", bxbms.Select(b => b?.Replace("'", "''"))) + "')";

            DataTable dt = DataBaseHelper.ExecuteDataTable(sqljczd, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                s.errMsg = errMsg;
                s.statusCode = "0001";
                return s;
            }

            foreach (DataRow dr in dt.Rows)
            {
                //业务编码和横纵坐标一定要有
                string points = dr["纵坐标"] + "," + dr["横坐标"];


                List<string> fields = new List<string>();
                List<string> datas = new List<string>();
                foreach (DataColumn column in dr.Table.Columns)
                {
                    fields.Add(column.ColumnName);
                    datas.Add(DBTool.ToString(dr[column.ColumnName]));


                }
                fields.Add("数据状态");
                datas.Add("新采集");

                string code = string.IsNullOrWhiteSpace(DBTool.ToString(dr["本点号"])) ? DBTool.ToString(dr["业务编码"]) : DBTool.ToString(dr["本点号"]);

                Peldavia.MapGISCitySvr.Lawer.Map.SnapResult snapResult = editREST.Edit2(bzmapserver, layerid, code, true, false, "", points, 1, String.Join(",", fields), string.Join(",", datas), "", "", 1, username);


            }
            #region 阀门入库
            DataRow[] stzdf = dtzd.Select("表名='表箱内阀门属性信息'");
            if (stzdf.Count() == 0)
            {

                s.statusCode = "0001";
                s.errMsg = "未查询到表箱内阀门属性信息表的配置";
                return s;
            }
            string sqljczdf = "select " + stzdf[0]["fields"] + ",本点号,业务编码 from 表箱内阀门属性信息 where 父级业务编码 in ('" + string.Join("','", bxbms.Select(b => b?.Replace("'", "''"))) + "')";
            DataTable dtf = DataBaseHelper.ExecuteDataTable(sqljczdf, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                s.errMsg = errMsg;
                s.statusCode = "0001";
                return s;
            }

            layerid = mapsvr.Layers.Find(l => l.FeatureName == Convert.ToString(valveLayer))?.ID;
            if (string.IsNullOrWhiteSpace(layerid))
            {
                s.errMsg = "手持中图层与GIS图层不符";
                s.statusCode = "0001";
                return s;
            }

            foreach (DataRow dr in dtf.Rows)
            {
                //业务编码和横纵坐标一定要有
                string points = dr["纵坐标"] + "," + dr["横坐标"];


                List<string> fields = new List<string>();
                List<string> datas = new List<string>();
                foreach (DataColumn column in dr.Table.Columns)
                {
                    fields.Add(column.ColumnName);
                    datas.Add(DBTool.ToString(dr[column.ColumnName]));
                }
                fields.Add("数据状态");
                datas.Add("新采集");

                string code = string.IsNullOrWhiteSpace(DBTool.ToString(dr["本点号"])) ? DBTool.ToString(dr["业务编码"]) : DBTool.ToString(dr["本点号"]);

                Peldavia.MapGISCitySvr.Lawer.Map.SnapResult snapResult = editREST.Edit2(bzmapserver, layerid, code, true, false, "", points, 1, string.Join(",", fields), string.Join(",", datas), "", "", 1, username);
            }
            #endregion
            #endregion

            #endregion 数据部分



            return s;
        }

        public Status GisPropertyUpdateOfWelroNia(string ID, string userID)
        {

            Status s = new Status();

            string errMsg = "";

            try
            {
                //数据软件直接更新

                Robot.StatusEx Ms = UpdateGisPropertyData(ID, userID);
                if (!string.IsNullOrWhiteSpace(Ms.errMsg))
                {
                    s.errMsg = Ms.errMsg;
                    s.statusCode = Ms.statusCode;
                    return s;
                }
                string userName = CityServer.Lawer.DBTool.ToString(CityServer.Lawer.DataBaseHelper.ExecuteScalar($"select 名称 from flow_users where 用户ID = '{userID?.Replace("'", "''")}'"));

                //属性表数据成果转入  CIV_PATROL_ATT_REPORT

                string[] jlids = ID.Split(',');

                string sqlatt = $"select * from  CIV_PATROL_ATT_REPORT  where (是否删除 is null or 是否删除<>1) and ID in ('{string.Join("','", jlids.Select(j => j.Replace("'", "''")))}')";
                DataTable dtatt = DataBaseHelper.ExecuteDataTable(sqlatt, out errMsg);

                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    s.errMsg = errMsg;
                    s.statusCode = "0001";
                    return s;

                }
                List<string> idszj = new List<string>();
                List<string> idsyfh = new List<string>();
                List<string> idssc = new List<string>();

                foreach (DataRow dr in dtatt.Rows)
                {
                    string bizhi = DBTool.ToString(dr["业务编码"]);
                    string op = DBTool.ToString(dr["Operation"]);
                    switch (op)
                    {
                        case "新增":
                            {
                                if (DBTool.ToString(dr["LayerName"]) == "给水表箱")
                                {
                                    idszj.Add(bizhi);
                                }

                                UpdateCaseDataState(dr, false, "新采集", userName);

                            }
                            break;
                        case "编辑":

                            if (DBTool.ToString(dr["LayerName"]) == "给水表箱")
                            {
                                string oldstr = DBTool.ToString(dr["OldAtt"]);
                                #region 子点号更新

                                if (!string.IsNullOrWhiteSpace(oldstr))
                                {
                                    string[] valuestrs = TelnoDex.ToolMethod.SplitGISStr(oldstr);

                                    for (int i = 0; i < valuestrs.Length; i++)
                                    {
                                        if (valuestrs[i].Split(':')[0] == "业务编码" && !string.IsNullOrWhiteSpace(valuestrs[i].Split(':')[1]))
                                        {
                                            //表箱内有设备时
                                            string upzst = $@"update 表箱内水表属性信息 set 父级业务编码 = '{bizhi?.Replace("'", "''")}' where 父级业务编码 = '{valuestrs[i].Split(':')[1].Replace("'", "''")}';
                                                                    update 表箱内阀门属性信息 set 父级业务编码 = '{bizhi?.Replace("'", "''")}' where 父级业务编码 = '{valuestrs[i].Split(':')[1].Replace("'", "''")}'";
                                            DataBaseHelper.ExecuteNonQuery(upzst, out errMsg);
                                            if (!string.IsNullOrWhiteSpace(errMsg))
                                            {
                                                s.errMsg = errMsg;
                                                s.statusCode = "0002";
                                                return s;
                                            }

                                        }

                                    }


                                }



                                #endregion
                                idsyfh.Add(bizhi);



                            }
                            UpdateCaseDataState(dr, false, "已复核", userName);

                            break;
                        case "删除":
                            {
                                if (DBTool.ToString(dr["LayerName"]) == "给水表箱")
                                {
                                    idssc.Add(bizhi);
                                }
                            }
                            break;
                    }

                }
                #region 空间审批入库
                //更新新增数据
                if (idszj.Count > 0)
                {
                    GisPropertyUpdate(idszj, true, "新采集", userName);
                }
                //更新修改数据
                if (idsyfh.Count > 0)
                {
                    GisPropertyUpdate(idsyfh, false, "已复核", userName);
                }

                if (idssc.Count > 0)
                {
                    GisPropertyDel(idssc);
                }

                #endregion
            }
            catch (Exception ex)
            {
                s.statusCode = "0001";
                s.errMsg = ex.Message;
                return s;
            }

            return s;
        }
    }
}
