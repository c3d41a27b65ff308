/*
 * Pushes patrol attribute reports from the CIV_PATROL_ATT_REPORT table into the GIS pipe network,
 * records the outcome on each report, and separately adds or edits place-name labels on a map
 * service. For each case number, UpdateGisPropertyData reads one report row and builds
 * comma-joined field name and value lists. It then picks delete, add, break or edit from the
 * geometry type and operation, calls the GIS edit service, writes returned keys back to the row,
 * marks it through UpdateFlag and attaches site photos through MergeGISImg. UpdateFlag alone sets
 * IsUpdate and starts the workflow hand-over, and the update, close and delete paths all reach it.
 * The place-name methods stand apart and send operations straight to the GIS server client.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Data;
using System.Net;
using System.Net.Sockets;
using Robot;
using System.Configuration;
using Peldavia.MapGISCitySvr.Map;
using System.IO;
using System.Web;
using CityWorkFlow.Entity;
using CityWorkFlow.Module;
using System.Web.Script.Serialization;
using Peldavia.MapGISCitySvr.Media;
using DBTool = CityServer.Lawer.DBTool;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    /// <summary>
    /// 巡视养护业务类
    /// </summary>
    public partial class MyPlan
    {
        /// <summary>
        /// Case numbers are comma separated and handled one at a time. A failure in one case is
        /// caught, logged and recorded as status 1004, and later cases still run. statusCode and
        /// errMsg are shared by every iteration, so the returned pair is whatever the last write
        /// left. A 1004 from an early case stays unless a later case's workflow hand-over sets
        /// statusCode again, and errMsg holds the message of the last case that set it.
        /// </summary>
        public static Robot.StatusEx UpdateGisPropertyData(string caseNo, string userID)
        {
            Robot.StatusEx SE = new Robot.StatusEx();
            string statusCode = "0000";
            string errMsg = "";
            if (string.IsNullOrWhiteSpace(caseNo))
            {
                SE.statusCode = "1001";
                SE.errMsg = "无效的工单编号";
                return SE;
            }

            // "A1,A2" gives two cases. Each piece, an empty one included, fails unless exactly one
            // report row carries that case number.
            string[] caseNos = caseNo.Split(new char[] { ',' });
            foreach (string tempCaseNo in caseNos)
            {
                try
                {
                    // The case number goes through EscapeSql before it is placed inside the quoted
                    // SQL literal; the same pattern is used for every string built into SQL in
                    // this method.
                    string strSql = string.Format("SELECT * FROM CIV_PATROL_ATT_REPORT WHERE [工单编号]='{0}'", EscapeSql(tempCaseNo));
                    DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, out errMsg);
                    // Exactly one row must match. Zero or several rows, or a failed query, throw
                    // with whatever errMsg the query left.
                    if (dt == null || dt.Rows.Count != 1)
                    {
                        throw new Exception(errMsg);
                    }
                    DataRow dr = dt.Rows[0];

                    //验证数据合法性
                    if (!TelnoDex.ToolMethod.GISDataValidated(dr, out errMsg) && DBTool.ToString(dr["Operation"]) != "删除")
                    {
                        throw new Exception("数据验证失败");
                    }

                    // IsUpdate "1" marks a row whose changes were already applied to GIS, so
                    // running it again fails the case instead of sending the edit twice.
                    if (DBTool.ToString(dr["IsUpdate"]) == "1")
                    {
                        throw new Exception("该数据已经更新到GIS中");
                    }

                    Peldavia.MapGISCitySvr.Edit.EditREST er = new Peldavia.MapGISCitySvr.Edit.EditREST();
                    // A non-empty MapServerNameEdit setting replaces MapServerName. Any error
                    // while reading it is ignored and the base name is kept.
                    string mapName = ConfigurationManager.AppSettings["MapServerName"];
                    try
                    {
                        string mapName2 = System.Configuration.ConfigurationManager.AppSettings["MapServerNameEdit"];
                        if (!string.IsNullOrEmpty(mapName2))
                        {
                            mapName = mapName2;
                        }
                    }
                    catch (Exception e)
                    {
                        ;
                    }
                    

                    if (string.IsNullOrEmpty(mapName))
                    {
                        throw new Exception("地图配置为空");
                    }

                    // The report's LayerName must equal a layer's FeatureName.
                    Peldavia.MapGISCitySvr.Lawer.Map.MapInfo mInf = Peldavia.MapGISCitySvr.Lawer.Base.SvrTool.GetMapInfo(mapName);
                    List<string> ls = new List<string>(new string[] { "管线", "管点" });
                    List<string> ls2 = new List<string>(new string[] { "新增", "编辑", "打断", "删除" });
                    string layerID = "";

                    try
                    {
                        // When no layer matches, Find returns null and the resulting exception is
                        // swallowed, leaving layerID empty so the check below raises the mismatch
                        // error.
                        layerID = mInf.Layers.Find(l => l.FeatureName == Convert.ToString(dr["LayerName"])).ID;
                    }
                    catch (Exception e)
                    {
                    }

                    if (string.IsNullOrWhiteSpace(layerID))
                    {
                        throw new Exception("手持中图层与GIS图层不符");
                    }

                    // Operation must be one of 新增, 编辑, 打断, 删除 and GeomType one of 管线, 管点; these
                    // same strings drive the switch further down.
                    if (!ls2.Contains(dr["Operation"].ToString()))
                    {
                        throw new Exception("意外的操作类型");
                    }

                    if (!ls.Contains(dr["GeomType"].ToString()))
                    {
                        throw new Exception("意外的几何类型");
                    }

                    bool isNew = false;
                    string fieldName = "";
                    // NewAtt holds the new attribute pairs and NewGeom the geometry text sent to
                    // the edit service.
                    string fieldValues = DBTool.ToString(dr["NewAtt"]);
                    string gemstr = DBTool.ToString(dr["NewGeom"]);

                    // Despite their names, fieldValuesss ends up holding the comma-joined field
                    // names and fieldNames the comma-joined values, and Edit2 receives them in
                    // that order.
                    string fieldNames = "";
                    string fieldValuesss = "";
                    string strLayerName = DBTool.ToString(dr["LayerName"]);
                    bool isdel = false;

                    // The literal text NULL in NewGeom is treated as no geometry.
                    if (gemstr == "NULL")
                    {
                        gemstr = "";
                    }


                    #region 工单表name

                    // The feedback sheet configured for this layer is the table whose column
                    // configuration decides which blank date-like values are dropped below.
                    string sheetName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar($"select top 1 反馈表名 from 工单设备编辑配置表 where 图层名称 = '{EscapeSql(strLayerName)}'"));

                    #endregion

                    // The literal text NULL in NewAtt, like a blank NewAtt, means no attribute
                    // pairs, and the configured operator fields below are then not added either.
                    if (!string.IsNullOrWhiteSpace(fieldValues) && fieldValues != "NULL")
                    {
                        //根据分隔符拆分普通字段(全是字符串类型,中间有特殊类型判断)
                        string[] strings = TelnoDex.ToolMethod.SplitGISStr(fieldValues);
                        //容器存储字段名和字段值
                        List<string> fields = new List<string>();
                        List<string> values = new List<string>();
                        foreach (string item in strings)
                        {
                            // Each item from SplitGISStr is split on ':'. Items without a ':' are
                            // ignored, and only the first two parts are used, so "管径:200" yields
                            // field 管径 with value 200.
                            string[] ss = item.Split(':');
                            if (ss.Length > 1)
                            {
                                //取出表所有列名判定所需更新字段是否都存在(字段配置可能更新)
                                if (DatabaseHelper.Instance.ExistColumn(sheetName, ss[0], out errMsg))
                                {
                                    //判定特殊字段是否有格式化问题,有问题暂不添加
                                    string formatType = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar($@"select 形态 from 工单表字段配置表 where 表名 = '{EscapeSql(sheetName)}' and 字段名 = '{EscapeSql(ss[0])}'"));
                                    // A pair is dropped only when its field exists in the feedback
                                    // sheet, is configured there as 日期, 时间, 仅时间 or 日期月份, and its
                                    // value is blank. Every other pair is kept, including fields
                                    // the sheet does not have.
                                    if ((formatType == "日期" || formatType == "时间" || formatType == "仅时间" || formatType == "日期月份") && string.IsNullOrWhiteSpace(ss[1]))
                                    {
                                        continue;
                                    }
                                }

                                fields.Add(ss[0]);
                                values.Add(ss[1]);
                            }
                        }
                        //获取额外属工单信息
                        List<DataDict> ddList = WorkFlowSupport.getDataDict("gis属性更新操作人配置");
                        if (ddList != null && ddList.Count > 0)
                        {
                            string operation = DBTool.ToString(dr["Operation"]);
                            DataDict addOPeraorKV = null;
                            if (operation == "新增")
                            {
                                addOPeraorKV = ddList.Find(item => item.NODENAME == "add");
                            }
                            else
                            {
                                addOPeraorKV = ddList.Find(item => item.NODENAME == "edit");
                            }
                            if (addOPeraorKV != null)
                            {
                                // The entry value is a comma list of items split on '-', e.g.
                                // "填写人-上报人,修改人-提交人". That adds field 填写人 from the row's 上报人名称 and
                                // field 修改人 from the submitting user's name. An item without '-'
                                // throws and fails the case.
                                string[] carry = addOPeraorKV.NODEVALUE.Split(',');
                                for (int ii = 0; ii < carry.Length; ii++)
                                {
                                    string[] keyValue = carry[ii].Split('-');
                                    string key = keyValue[0];
                                    string value = keyValue[1];

                                    string valValue = "";
                                    // Only the sources 上报人 and 提交人 are recognised. Any other
                                    // source, or a blank name, skips the item.
                                    if (value == "上报人")
                                    {
                                        valValue = DBTool.ToString(dr["上报人名称"]);
                                    }
                                    else if (value == "提交人")
                                    {
                                        valValue = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar($"select 名称 from flow_users where 用户ID = '{EscapeSql(userID)}'"));
                                    }
                                    if (string.IsNullOrWhiteSpace(valValue))
                                    {
                                        continue;
                                    }
                                    fields.Add(key);
                                    values.Add(valValue);
                                }
                            }
                        }

                        // The two lists stay index-aligned, so the nth name pairs with the nth
                        // value after joining.
                        fieldValuesss = string.Join(",", fields);
                        fieldNames = string.Join(",", values);
                    }
                    bool isCloseEdit = false;

                    string strGeom = DBTool.ToString(dr["GeomType"]);
                    // 管线 编辑 clears the geometry and edits. 管线 新增 adds. 管点 打断 sets both isdel and
                    // isNew. 管点 删除 is the only combination that takes the delete path. Any other
                    // 管线 operation leaves both flags false and continues as an edit.
                    switch (strGeom)
                    {
                        case "管线":
                            {
                                if (dr["Operation"].ToString() == "编辑")
                                {
                                    gemstr = "";
                                    isNew = false;
                                }
                                else if (dr["Operation"].ToString() == "新增")
                                {
                                    isNew = true;
                                }
                            }
                            break;
                        case "管点":
                            {
                                if (dr["Operation"].ToString() == "打断")
                                {
                                    isdel = true;
                                    isNew = true;
                                }
                                else if (dr["Operation"].ToString() == "编辑")
                                {
                                    isNew = false;
                                }
                                else if (dr["Operation"].ToString() == "新增")
                                {
                                    isNew = true;
                                }
                                else if (dr["Operation"].ToString() == "删除")
                                {
                                    isCloseEdit = true;
                                }

                            }
                            break;
                        default:
                            throw new Exception("意外的几何类型");
                    }

                    fieldName = DBTool.ToString(dr["FieldName"]);
                    string fieldValue = DBTool.ToString(dr["FieldValue"]);
                    // The delete path needs the row's FieldName and FieldValue to identify the GIS
                    // feature. A failed Del2 throws. The continue skips the edit, flag and photo
                    // steps that follow.
                    if (isCloseEdit)
                    {
                        bool closeEx = !string.IsNullOrWhiteSpace(fieldName) && !string.IsNullOrWhiteSpace(fieldValue);
                        if (!closeEx)
                        {
                            throw new Exception("FieldName和FieldValue不存在，不允许删除");
                        }

                        string delFindVal = GetDelFindVal(mapName, strLayerName, layerID, gemstr, fieldName, fieldValue);
                        bool ff = er.Del2(mapName, layerID, delFindVal);

                        if (ff)
                        {
                            // On success every report carrying the same FieldName and FieldValue
                            // is marked updated. That includes this row, since its own pair was
                            // used, so it is flagged here rather than by the UpdateFlag call at
                            // the end of the loop.
                            UpdateOtherCaseFlag(caseNo, userID, fieldName, fieldValue, out errMsg);
                        }
                        else
                        {
                            throw new Exception(string.Format("删除{0}失败", strLayerName));
                        }

                        continue;
                    }

                    //给编辑属性赋值补充上去用于服务端GIS编辑时对其进行补充
                    if (!isNew)
                    {
                        string geomName = "本点号";
                        if ((string.IsNullOrWhiteSpace(fieldValue) || fieldValue == "-") && strGeom == "管点" && fieldValuesss.IndexOf(geomName) > -1)
                        {
                            // Names "本点号,管径" with values "P12,200" give index 0, so P12 is queried
                            // and the 编号 or GUID found becomes FieldValue.
                            int index = fieldValuesss.Split(',').ToList<string>().IndexOf(geomName);
                            string valueKV = fieldNames.Split(',')[index];
                            fieldValue = GetBHByKV(mapName, gemstr, layerID, geomName, valueKV);
                            if (!string.IsNullOrWhiteSpace(fieldValue))
                            {
                                // A key found by the lookup is stored in the report row right
                                // away, before the edit is attempted.
                                strSql = $@"UPDATE [CIV_PATROL_ATT_REPORT] SET [FieldValue]='{EscapeSql(fieldValue)}' 
                                                             WHERE  [工单编号]='{EscapeSql(tempCaseNo)}'";
                                DatabaseHelper.Instance.ExecuteNonQuery(strSql);
                            }
                        }

                        // An edit still needs both FieldName and FieldValue, and '-' counts as
                        // missing. GetBHByKV can itself return '-', which then fails here.
                        if (!(!string.IsNullOrWhiteSpace(fieldName) && !string.IsNullOrWhiteSpace(fieldValue)) || fieldValue == "-")
                        {
                            throw new Exception("编辑时fieldName,fieldValue不允许为空");
                        }

                        // Configured extra pairs are appended, names from NODENAME and values from
                        // NODEVALUE, using the edit dictionary here and the add dictionary in the
                        // else branch.
                        List<DataDict> ddList = WorkFlowSupport.getDataDict("gis属性更新编辑额外添加属性键值对");
                        if (ddList != null && ddList.Count > 0)
                        {
                            for (int inx = 0; inx < ddList.Count; inx++)
                            {
                                fieldValuesss += "," + ddList[inx].NODENAME;
                                fieldNames += "," + ddList[inx].NODEVALUE;
                            }
                        }
                    }
                    else
                    {
                        List<DataDict> ddList = WorkFlowSupport.getDataDict("gis属性更新新增额外添加属性键值对");
                        if (ddList != null && ddList.Count > 0)
                        {
                            for (int inx = 0; inx < ddList.Count; inx++)
                            {
                                fieldValuesss += "," + ddList[inx].NODENAME;
                                fieldNames += "," + ddList[inx].NODEVALUE;
                            }
                        }
                    }
                    // The editor name passed to Edit2 is the submitting user's name from
                    // flow_users.
                    string editor = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar($"select 名称 from flow_users where 用户ID = '{EscapeSql(userID)}'"));
                    
                    Peldavia.MapGISCitySvr.Lawer.Map.SnapResult ret = er.Edit2(mapName, layerID, fieldValue, isNew, isdel, "", gemstr, 1, fieldValuesss, fieldNames, "", "", 1, editor);

                    // The edit counts as successful only when the first result item has a display
                    // field name and a value that DBTool.ToInt turns into a number above zero.
                    // Otherwise the case fails with 管网编辑失败.
                    if (ret == null || ret.results == null || ret.results.Length == 0)
                    {
                        throw new Exception("管网编辑失败");
                    }

                    Peldavia.MapGISCitySvr.Lawer.Map.SnapResultItem sr = ret.results[0];
                    string fName = sr.displayFieldName;
                    string fValue = sr.value;

                    if (string.IsNullOrWhiteSpace(fName) || string.IsNullOrWhiteSpace(fValue))
                    {
                        throw new Exception("管网编辑失败");
                    }

                    if (!(DBTool.ToInt(fValue) > 0))
                    {
                        throw new Exception("管网编辑失败");
                    }

                    //管点新增时更新存储流程反馈表中编号和对应字段
                    if (isNew)
                    {
                        //返回的属性可能存在多对相关的键值对(attUniqueField配置为多值时返回多对键值对)
                        //以编号或者GUID为准,如果都不存在则管点更新失败
                        if (sr.attributes != null && sr.attributes.Atts != null)
                        {
                            Dictionary<string, string> returnKVS = sr.attributes.Atts;
                            //以编号优先
                            if (returnKVS.ContainsKey("编号"))
                            {
                                string strBH = returnKVS["编号"];

                                if (!string.IsNullOrWhiteSpace(strBH))
                                {
                                    fName = "编号";
                                    fValue = strBH;
                                }
                            }
                            //GUID
                            else if (returnKVS.ContainsKey("GUID"))
                            {
                                string strGUID = returnKVS["GUID"];
                                if (!string.IsNullOrWhiteSpace(strGUID))
                                {
                                    fName = "GUID";
                                    fValue = strGUID;
                                }
                            }
                        }

                        if (string.IsNullOrWhiteSpace(fName) || string.IsNullOrWhiteSpace(fValue))
                        {
                            throw new Exception("管点新增失败");
                        }

                        // The chosen key name and value are written back to the report row, and
                        // the update must change exactly one row.
                        strSql = @"UPDATE [CIV_PATROL_ATT_REPORT] SET [FieldName]='{0}',[FieldValue]='{1}' WHERE  [工单编号]='{2}'";
                        strSql = string.Format(strSql, EscapeSql(fName), EscapeSql(fValue), EscapeSql(tempCaseNo));

                        int r = DatabaseHelper.Instance.ExecuteNonQuery(strSql, ref errMsg);
                        if (r != 1)
                        {
                            throw new Exception(errMsg);
                        }

                    }

                    // The row is marked updated and handed to the workflow before the photo
                    // upload. A photo failure is therefore only logged and does not fail or undo
                    // the case.
                    errMsg = UpdateFlag(userID, 1, ref statusCode, tempCaseNo);
                    try
                    {
                        MergeGISImg(mapName, layerID, isNew, mInf, sr, dr);
                    }
                    catch (Exception err)
                    {
                        Robot.AppUtil.WriteLog("多媒体更新失败！"+err.Message);
                        CityServer.LogManager.Logger.Append(System.DateTime.Now, "GIS多媒体更新", "UpdateGisPropertyData", 1, "更新失败", "失败原因："+ err.Message+"；", CityServer.Lawer.DBTool.GetClientIP());
                    }
                }
                catch (Exception e1)
                {
                    // The case's failure is recorded in the shared statusCode and errMsg, and the
                    // loop moves on to the next case number.
                    AppUtil.WriteLog("gis属性更新代码异常：" + e1.Message);
                    statusCode = "1004";
                    errMsg = e1.Message;
                }
            }

            SE.statusCode = statusCode;
            SE.errMsg = errMsg;
            return SE;
        }

        /// <summary>
        /// 合并GIS图层照片
        /// </summary>
        public static void MergeGISImg(string map, string layerID, bool bAdd, Peldavia.MapGISCitySvr.Lawer.Map.MapInfo mInf, Peldavia.MapGISCitySvr.Lawer.Map.SnapResultItem ret, System.Data.DataRow dr)
        {
            // Attaches the report's site photos (现场图片, comma-separated paths) to the edited
            // feature identified by the OID attribute from the edit result. Without photos or an
            // OID it does nothing. For edits, photos whose file names already exist on the feature
            // are dropped first; for adds all are sent. When MongoDB is configured, each photo is
            // copied from GridFS into a local upload buffer before upload, and the buffer files
            // are deleted afterwards.
            string strPic = DBTool.ToString(dr["现场图片"]);
            if (!string.IsNullOrWhiteSpace(strPic))
            {
                if (ret.attributes == null || ret.attributes.Atts == null || !ret.attributes.Atts.ContainsKey("OID"))
                {
                    return;
                }
                Peldavia.MapGISCitySvr.Media.MediaREST mediaRest = new Peldavia.MapGISCitySvr.Media.MediaREST();///从目标服务中提取下设备多媒体
                Peldavia.MapGISCitySvr.Media.MobileMediaData mdata = new Peldavia.MapGISCitySvr.Media.MobileMediaData();///更新设备多媒体数据到目标服务器
                string[] pathArr = strPic.Split(',');
                List<string> pathList = new List<string>(pathArr);
                string OID = "";
                ret.attributes.Atts.TryGetValue("OID", out OID);
                if (string.IsNullOrWhiteSpace(OID))
                {
                    return;
                }
                mdata.fldName = "OID";
                mdata.elemGuid = OID;
                // Errors while fetching the existing media list are ignored, so in that case every
                // photo is uploaded.
                if (!bAdd) {
                    try
                    {
                        MediaList mediaList = mediaRest.GetMediafilelist(map, layerID, OID, "xml");
                        bool bList = mediaList != null && mediaList.Success && mediaList.fileguid_path != null && mediaList.fileguid_path.Count > 0;
                        if (bList)
                        {
                            // FilterPaths removes matching entries from pathList in place.
                            FilterPaths(mediaList, pathList);
                        }
                    }
                    catch (Exception e)
                    {
                    }
                }
                
                // When every photo already exists on the feature, nothing is uploaded.
                if (pathList.Count == 0)
                {
                    return;
                }

                mdata.mapServerName = map;
                string mgisServerSaveDsn = mInf.LayersInfo.MapDataSource.DSN;///mapGIS服务器保存地址
                // The city server IP sent with the upload is derived from the map data source DSN.
                mdata.cityServerIp = GetCityServerIp(mgisServerSaveDsn);
                mdata.uploader = DBTool.ToString(dr["上报人名称"]);
                mdata.layerName = DBTool.ToString(dr["LayerName"]);
                mdata.isDelete = false;
                // The remaining paths are appended to mdata.path separated by commas, e.g. a/1.jpg
                // and a/2.jpg give "a/1.jpg,a/2.jpg".
                for (int ii = 0; ii < pathList.Count; ii++)
                {
                    if(ii == pathList.Count - 1)
                    {
                        mdata.path += pathList[ii];
                    }
                    else
                    {
                        mdata.path +=pathList[ii] + ",";
                    }
                }
                mdata.strBase64s = "";
                bool useMongo = CityServer.Lawer.MongoDBHelper.Instance.Database != null;
                if (useMongo)
                {
                    // A GridFS read tries the stored path first and then the same path with '/'
                    // replaced by '\'. If both fail, the photo is logged and not buffered, though
                    // it stays in mdata.path.
                    foreach (string listpath in pathList)
                    {
                        Stream strea = null;
                        try
                        {
                            strea = CityServer.Lawer.MongoDBHelper.Instance.GridFS.OpenRead(listpath);
                        }
                        catch (Exception e)
                        {
                            string path2 = listpath.Replace('/', '\\');
                            try
                            {
                                strea = CityServer.Lawer.MongoDBHelper.Instance.GridFS.OpenRead(path2);
                            }
                            catch (Exception e2)
                            {

                                Robot.AppUtil.WriteLog("多媒体挂接，步骤3.2：获取mogodb数据库的数据失败！str" + path2 + "，err:" + e2.Message);
                            }
                        }
                        // A path that maps outside the buffer directory is not written; its stream
                        // is disposed and the path logged.
                        string OutPath = strea != null ? GetUploadBufferPath(listpath) : null;
                        if (strea != null && OutPath == null)
                        {
                            strea.Dispose();
                            Robot.AppUtil.WriteLog("多媒体挂接：文件路径超出缓存目录，str" + listpath);
                        }
                        // Missing buffer folders are created before the GridFS stream is copied
                        // into the file.
                        if (strea != null && OutPath != null)
                        {
                            string dir = System.IO.Path.GetDirectoryName(OutPath);

                            if (!Directory.Exists(dir))
                            {
                                System.IO.Directory.CreateDirectory(dir);
                            }
                            using (FileStream sw = new FileStream(OutPath, FileMode.Create, FileAccess.Write))
                            {
                                strea.CopyTo(sw);
                                sw.Close();
                            }
                        }
                    }
                }
                var dres = mediaRest.UpLoadDeviceMediaFile(map, mdata);
                // Buffer files are removed through the same path mapping; paths that map outside
                // the buffer give null and are left alone.
                if (useMongo)
                {
                    for (int ii = 0; ii < pathList.Count; ii++)
                    {
                        string strOutPath = GetUploadBufferPath(pathList[ii]);
                        if (strOutPath != null)
                        {
                            File.Delete(strOutPath);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 关闭GIS属性更新
        /// </summary>
        public static Robot.StatusEx CloseGisPropertyData(string caseNo, string userID)
        {
            // Marks each comma-separated case as closed (IsUpdate 2) through UpdateFlag. Rows
            // already at 1 are left untouched, and the workflow hand-over runs only when a row
            // changed. Errors from UpdateFlag are not caught here and end the whole call.
            // statusCode starts empty and changes only through a hand-over, and errMsg is the last
            // case's result.
            Robot.StatusEx SE = new Robot.StatusEx();
            string statusCode = "";
            string errMsg = "";

            if (string.IsNullOrWhiteSpace(caseNo))
            {
                SE.statusCode = "1001";
                SE.errMsg = "无效的工单编号";
                return SE;
            }

            string[] caseNos = caseNo.Split(new char[] { ',' });
            foreach (string tempCaseNo in caseNos)
            {
                errMsg = UpdateFlag(userID, 2, ref statusCode, tempCaseNo);
            }
            SE.statusCode = statusCode;
            SE.errMsg = errMsg;
            return SE;
        }

        /// <summary>
        /// 根据字段名和字段值获取编号
        /// </summary>
        private static string GetBHByKV(string map, string geometry, string layerID, string fieldName, string fieldValue)
        {
            // Queries the layer, passing the geometry, for features where fieldName equals
            // fieldValue, and reads only the first feature. 编号 is preferred; GUID is tried when 编号
            // is missing, blank or '-'. If neither is usable the last value read is returned. For
            // example, 编号 '-' with no GUID key returns '-', and no match returns an empty string.
            Peldavia.MapGISCitySvr.Map.MapREST mapRest = new Peldavia.MapGISCitySvr.Map.MapREST();
            string where = string.Format("{0}='{1}'", fieldName, EscapeSql(fieldValue));
            //执行操作
            Peldavia.MapGISCitySvr.Lawer.Map.FindResult results = mapRest.MapQueryLayer(map, layerID,
                "Condition",
                geometry,
                 0,
                0, null
                , where, null, true,
                 0, null, "all",
                null, null, "json", null, null, 0, 0);

            string bh = "";
            if (results != null && results.Features != null && results.Features.Count() != 0)
            {
                if (results.Features[0].Attributes.Atts.ContainsKey("编号"))
                {
                    results.Features[0].Attributes.Atts.TryGetValue("编号", out bh);
                }
                if (!string.IsNullOrWhiteSpace(bh) && bh != "-")
                {
                    return bh;
                }
                if (results.Features[0].Attributes.Atts.ContainsKey("GUID"))
                {
                    results.Features[0].Attributes.Atts.TryGetValue("GUID", out bh);
                }
                if (!string.IsNullOrWhiteSpace(bh) && bh != "-")
                {
                    return bh;
                }
            }
            return bh;
        }

        /// <summary>
        /// 删除操作获取更新所需唯一字段
        /// </summary>
        private static string GetDelFindVal(string map, string layerName, string layerID, string geometry, string fieldName, string fieldValue)
        {
            // A FieldName of 编号 or GUID is already the key Del2 needs and is returned without a
            // query.
            if ("编号".Equals(fieldName) || "GUID".Equals(fieldName))
            {
                return fieldValue;
            }

            Peldavia.MapGISCitySvr.Map.MapREST mapRest = new Peldavia.MapGISCitySvr.Map.MapREST();
            // fieldValue is placed in the condition as given, without EscapeSql.
            string where = string.Format("{0}='{1}'", fieldName, fieldValue);
            //执行操作
            Peldavia.MapGISCitySvr.Lawer.Map.FindResult results = mapRest.MapQueryLayer(map, layerID,
                "Envelop",
                geometry,
                 0,
                0, null
                , where, null, true,
                 0, null, "all",
                null, null, "json", null, null, 0, 0);
            string ret = null;
            // The first matching feature supplies its 编号. GUID is read only when no 编号 key exists,
            // so a present but blank 编号 leads to the throw below, which fails the delete case.
            if (results != null && results.Features != null && results.Features.Count() != 0)
            {
                if (results.Features[0].Attributes.Atts.ContainsKey("编号"))
                {
                    results.Features[0].Attributes.Atts.TryGetValue("编号", out ret);
                }
                else if (results.Features[0].Attributes.Atts.ContainsKey("GUID"))
                {
                    results.Features[0].Attributes.Atts.TryGetValue("GUID", out ret);
                }
            }

            if (string.IsNullOrWhiteSpace(ret))
            {
                throw new Exception(string.Format("缺少删除{0}所需的关键字段", layerName));
            }

            return ret;
        }

        /// <summary>
        /// 更新状态(CIV_PATROL_ATT_REPORT)
        /// </summary>
        private static string UpdateFlag(string userID, int state, ref string statusCode, string tempCaseNo)
        {
            string errMsg = null;
            string strSql = "";
            // State 1 marks a row updated unconditionally. State 2 marks it closed only when it is
            // not already 1, so closing never overrides a completed update. Any other state leaves
            // the SQL empty.
            if (state == 1)
                strSql = string.Format("update CIV_PATROL_ATT_REPORT set IsUpdate={0} WHERE [工单编号] = '{1}'", state, EscapeSql(tempCaseNo));
            else if (state == 2)
                strSql = string.Format("update CIV_PATROL_ATT_REPORT set IsUpdate={0} WHERE [工单编号] = '{1}' and IsUpdate <> 1", state, EscapeSql(tempCaseNo));

            int ok = DatabaseHelper.Instance.ExecuteNonQuery(strSql, ref errMsg);
            // Any errMsg other than the empty string after the update is raised as an exception,
            // so callers see database failures as throws.
            if (errMsg != "")
            {
                throw new Exception(errMsg);
            }

            //成功时走工作流程
            if (!string.IsNullOrEmpty(userID) && ok == 1)
            {
                HandOverAttUpdateFlow(tempCaseNo, userID, out statusCode, out errMsg);
            }

            return errMsg;
        }

        /// <summary>
        /// 更新其它流程CIV_PATROL_ATT_REPORT表中GIS属性更新状态
        /// </summary>
        private static void UpdateOtherCaseFlag(string uploader, string userId, string fieldName, string fieldValue, out string errMsg)
        {
            // Marks every report that targets the same feature (same FieldName and FieldValue) and
            // is not yet at IsUpdate 1, running the workflow hand-over for each through
            // UpdateFlag. Errors are swallowed per row so one bad report does not stop the rest,
            // and errMsg stays empty.
            errMsg = "";
            string strSql = string.Format(@"SELECT * FROM CIV_PATROL_ATT_REPORT WHERE [FieldName]='{0}' AND [FieldValue]='{1}'", EscapeSql(fieldName), EscapeSql(fieldValue));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, errMsg);

            if (dt == null || dt.Rows.Count == 0)
            {
                // 无关联数据,不处理
            }
            else
            {
                string statusCode = "";
                foreach (DataRow dr in dt.Rows)
                {
                    try
                    {
                        if ("1".Equals(dr["IsUpdate"].ToString()))
                        {
                            continue;
                        }
                        UpdateFlag(userId, 1, ref statusCode, dr["工单编号"].ToString());
                    }
                    catch
                    {
                        //忽略
                    }
                }
            }
        }

        /// <summary>
        /// 获取城建服务器IP
        /// </summary>
        private static string GetCityServerIp(string gisServerIp)
        {
            // A GIS server at a loopback address is on this machine, which the host's entry (its interfaces' addresses) leaves out.
            IPAddress gisAddress;
            if (IPAddress.TryParse(gisServerIp, out gisAddress) && IPAddress.IsLoopback(gisAddress))
            {
                return gisServerIp;
            }
            string hostName = Dns.GetHostName();//本机名   
            IPHostEntry ipEntry = Dns.GetHostEntry(hostName);
            string cityServerIp = null;
            for (int i = 0; i < ipEntry.AddressList.Length; i++)
            {
                //从IP地址列表中筛选出IPv4类型的IP地址
                //AddressFamily.InterNetwork表示此IP为IPv4,
                //AddressFamily.InterNetworkV6表示此地址为IPv6类型
                if (ipEntry.AddressList[i].AddressFamily == AddressFamily.InterNetwork)
                {
                    cityServerIp = ipEntry.AddressList[i].ToString();
                    if (cityServerIp.Equals(gisServerIp))
                    {
                        break;
                    }
                }
            }

            return cityServerIp;
        }

        /// <summary>
        /// 过滤多媒体
        /// </summary>
        /// <param name="mediaList">数据库已有多媒体绝对路径</param>
        /// <param name="pathList">传入图片绝对路径</param>
        /// <returns>过滤后图片绝对路径</returns>
        private static List<string> FilterPaths(MediaList mediaList, List<string> pathList)
        {
            // Each path whose file name already appears among the media list's fileguid_name
            // values is collected first. The removals happen in a second pass because a List
            // cannot be changed while it is being enumerated. Names compare exactly, so a case
            // difference counts as a new photo.
            List<string> temp = new List<string>();
            foreach (var item in pathList)
            {
                var mediaName = GetMediaNameFromPath(item);
                if (mediaList.fileguid_name.ContainsValue(mediaName))
                {
                    temp.Add(item);
                }
            }
            foreach (var item in temp)
            {
                pathList.Remove(item);
            }
            return pathList;
        }

        /// <summary>
        /// 根据多媒体绝对路径获取多媒体名称
        /// </summary>
        private static string GetMediaNameFromPath(string path)
        {
            // The name is the text after the last '/'; a path without '/' (for example one using
            // '\') is returned whole.
            int index = path.LastIndexOf("/");
            return path.Substring(index + 1);
        }

        /// <summary>
        /// 获取多媒体缓存文件路径(不在缓存目录内时返回null)
        /// </summary>
        private static string GetUploadBufferPath(string relativePath)
        {
            // The buffer root is BaseDirectory\buffile\OutFiles\UpLoadFiles, and the relative path
            // is appended by plain concatenation. A path starting with a separator, such as
            // "/a/x.jpg", lands inside the root. "x.jpg" forms UpLoadFilesx.jpg beside it and is
            // rejected.
            string baseDir = Path.GetFullPath(System.IO.Path.Combine(CityServer.Lawer.AppHome.BaseDirectory, "buffile", Path.Combine(new string[] { "OutFiles", "UpLoadFiles" })));
            string fullPath = Path.GetFullPath(baseDir + relativePath);
            // The root is compared with a trailing separator and ignoring case, so a sibling
            // folder sharing the prefix, or a path climbing out with "..", returns null.
            string root = baseDir.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if (!fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            return fullPath;
        }

        /// <summary>
        /// 新增地名
        /// </summary>
        public static Robot.StatusEx AddLocName(string svrName, string locName, double dx, double dy, double dWidth, double dHeight, int nFontDir)
        {
            // Sends a G_AddLocalName operation to the GIS server given by the service's data
            // source: the DSN and the port parsed from Aux1 initialise the client, and Aux2
            // supplies the map name. Codes: 1001 blank service name, 1002 empty place name, 1003
            // map info not found, 1004 ErrFlag other than 1, 1005 any exception such as a
            // non-numeric Aux1.
            Robot.StatusEx SE = new Robot.StatusEx();

            if (string.IsNullOrWhiteSpace(svrName))
            {
                SE.statusCode = "1001";
                SE.errMsg = "无效的服务名";
                return SE;
            }
            if (string.IsNullOrEmpty(locName))
            {
                SE.statusCode = "1002";
                SE.errMsg = "无效的地名";
                return SE;
            }
            try
            {
                Peldavia.MapGISCitySvr.Lawer.Map.MapInfo mInf = Peldavia.MapGISCitySvr.Lawer.Base.SvrTool.GetMapInfo(svrName);
                if (mInf == null)
                {
                    SE.statusCode = "1003";
                    SE.errMsg = "根据服务名获取信息失败";
                    return SE;
                }

                Peldavia.MapgisK9.GisSever.Client.GisSeverClient client = new Peldavia.MapgisK9.GisSever.Client.GisSeverClient();
                client.InitWebSvr(mInf.LayersInfo.MapDataSource.DSN, int.Parse(mInf.LayersInfo.MapDataSource.Aux1), "", false);
                PwAddlocalNameOper oper = new PwAddlocalNameOper();
                oper.opName = "GVP_EditOper.G_AddLocalName";
                oper.mapName = mInf.LayersInfo.MapDataSource.Aux2;
                oper.strLocalName = locName;
                oper.dx = dx;
                oper.dy = dy;
                oper.dwidth = dWidth;
                oper.dheight = dHeight;
                oper.nFontDir = nFontDir;
                Peldavia.MapgisK9.GisSever.Client.BasDefine.BaseResultInfo obj = new Peldavia.MapgisK9.GisSever.Client.BasDefine.BaseResultInfo();

                obj = client.SendRequest(oper);
                if (obj.ErrFlag != 1)
                {
                    SE.statusCode = "1004";
                    SE.errMsg = "服务调用失败";
                    return SE;
                }
            }
            catch (Exception e)
            {
                SE.statusCode = "1005";
                SE.errMsg = e.Message;
                return SE;
            }
            return SE;
        }

        /// <summary>
        /// 编辑地名
        /// </summary>
        /// <param name="svrName">地图服务名称</param>
        /// <param name="keyValue">地名GUID</param>
        /// <param name="locName">地名</param>
        public static Robot.StatusEx EditLocName(string svrName, string keyValue, string locName, double dx, double dy, double dWidth, double dHeight, int nFontDir)
        {
            // Same flow and status codes as AddLocName, but sends G_UpdateLocalName with keyValue
            // identifying the label to change. A missing keyValue is reported with the same 1001
            // service-name message.
            Robot.StatusEx SE = new Robot.StatusEx();

            if (string.IsNullOrWhiteSpace(svrName)||string.IsNullOrEmpty(keyValue))
            {
                SE.statusCode = "1001";
                SE.errMsg = "无效的服务名";
                return SE;
            }
            if (string.IsNullOrEmpty(locName))
            {
                SE.statusCode = "1002";
                SE.errMsg = "无效的地名";
                return SE;
            }
            try
            {
                Peldavia.MapGISCitySvr.Lawer.Map.MapInfo mInf = Peldavia.MapGISCitySvr.Lawer.Base.SvrTool.GetMapInfo(svrName);
                if (mInf == null)
                {
                    SE.statusCode = "1003";
                    SE.errMsg = "根据服务名获取信息失败";
                    return SE;
                }

                Peldavia.MapgisK9.GisSever.Client.GisSeverClient client = new Peldavia.MapgisK9.GisSever.Client.GisSeverClient();
                client.InitWebSvr(mInf.LayersInfo.MapDataSource.DSN, int.Parse(mInf.LayersInfo.MapDataSource.Aux1), "", false);

                PwEditLocalNameOper oper = new PwEditLocalNameOper();
                oper.opName = "GVP_EditOper.G_UpdateLocalName";
                oper.mapName = mInf.LayersInfo.MapDataSource.Aux2;
                oper.strLocalName = locName;
                oper.dx = dx;
                oper.dy = dy;
                oper.dwidth = dWidth;
                oper.dheight = dHeight;
                oper.nFontDir = nFontDir;
                oper.strKeyValue = keyValue;

                Peldavia.MapgisK9.GisSever.Client.BasDefine.BaseResultInfo obj = new Peldavia.MapgisK9.GisSever.Client.BasDefine.BaseResultInfo();

                obj = client.SendRequest(oper);

                if (obj.ErrFlag != 1)
                {
                    SE.statusCode = "1004";
                    SE.errMsg = "服务调用失败";
                    return SE;
                }
            }
            catch (Exception e)
            {
                SE.statusCode = "1005";
                SE.errMsg = e.Message;
                return SE;
            }
            return SE;
        }
    }
}
