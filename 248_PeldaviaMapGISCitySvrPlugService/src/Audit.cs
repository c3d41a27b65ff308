/*
 * Records submitted attribute, equipment and geometry edits as rows in the ATTR_AUDIT table, reads
 * them back with their attachments, and applies an approved edit to a map service. An Insert
 * method writes a row with status 未审核 and returns its ID. UpLoadPost stores attachment files in a
 * folder named by that ID, and GetAttrEdit or SelectAttrEdit read rows back, with GetAccessoryInfo
 * rebuilding file URLs from those same folders. SubmitEnteringData or UpdateAudit then writes the
 * audit result onto the row. All SQL except AlterAuditUser runs through
 * DatabaseHelper.PatrolDBInstance as concatenated text, with string values quote-doubled by
 * SqlText.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Configuration;
using System.Linq;
using System.Data.SqlClient;

using Peldavia.MapGISCitySvr.Audit;
using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;

using Peldavia.MapgisK9.GisSever.Client;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;
using Peldavia.MapgisK9.GisSever.Client.UserManagerServer;


using DatabaseDAL;
// The multipart reader of the Lawer (048's; the Peldavia Lawer holds none).
using HttpMultipartParser = CityServer.Lawer.HttpMultipartParser;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// Holds no fields, so every method works only from its arguments, the shared database helper
    /// and the upload root path; the only order the calls need is that a row is inserted before
    /// files are uploaded under its ID or it is audited.
    /// </summary>
    public class Audit : IAuditFactory, IServiceFactory, ICloneable
    {
        /// <summary>
        /// 属性修改提交
        /// </summary>
        /// <param name="ConnMsg"></param>
        /// <param name="MapFlag">图层标识</param>
        /// <param name="EquipFlag">设备标识</param>
        /// <param name="Oper">操作类型（属性修改，图形修改）</param>
        /// <param name="AttrField">属性字段</param>
        /// <param name="OldValue">原值</param>
        /// <param name="NewValue">新值</param>
        /// <param name="Reporter">提交人</param>
        /// <param name="AuditUser">审核人</param>
        /// <returns>返回ID，方便文件上传</returns>
        public InsertRnt InsertAttr(string ConnMsg, string MapFlag, string EquipFlag, string Oper, string AttrField, string OldValue, string NewValue, string Reporter,string AuditUser, string EventID)
        {
            InsertRnt Rnt = new InsertRnt();
            // Old and new values are quote-doubled once here and then concatenated directly below,
            // so they must not also go through SqlText, or each quote would be doubled twice.
            OldValue = OldValue.Replace("'", "''");
            NewValue = NewValue.Replace("'", "''");
            // A null or blank EventID becomes an empty string so that the EventID.ToString() in
            // the insert cannot fail on null.
            if (string.IsNullOrWhiteSpace(EventID))
            {
                EventID = "";
            }
            string Query = "";
            //写到audit表
            try
            {
                //首先查询是否已提交，此版本暂时先只验证图层标识、设备标识、操作、属性字段、原值、新值是否一样，把不可信任的的客户端都过滤掉
                Query = "select 1 from ATTR_AUDIT where 图层标识 = '" + SqlText(MapFlag) + "' and 设备标识='" + SqlText(EquipFlag) + "' and 操作='" + SqlText(Oper) + "' and 属性字段='" + SqlText(AttrField) + "' and 原值 like '" + OldValue + "' and 新值 like'" + NewValue + "'";
                // Runs the duplicate check: any existing row with the same layer, equipment,
                // operation, field, old value and new value counts as already submitted.
                DataTable dt =DatabaseHelper .PatrolDBInstance .ExcuteDataTable(Query);
                // A duplicate is reported as success, but Rnt.ID is left unset, so the caller gets
                // no ID to upload files under.
                if (dt != null && dt.Rows.Count > 0)
                {
                    Rnt.IsSuccess = true;
                }
                else
                {
                    // New rows always start with status 未审核, and the submit time from
                    // GetDbSystemDate is spliced in without quotes; the ConnMsg argument is not
                    // used for the connection.
                    Query = "insert into  ATTR_AUDIT (图层标识,设备标识,操作,属性字段,原值,新值,提交人,审核人,提交时间,审核状态,EVENT_ID) values('" + SqlText(MapFlag) + "','" + SqlText(EquipFlag) + "','" + SqlText(Oper) + "','" + SqlText(AttrField) + "','" + OldValue + "','" + NewValue + "','" + SqlText(Reporter) + "','" + SqlText(AuditUser) + "'," + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + ",'未审核','" + SqlText(EventID.ToString()) + "')";
                    // ExecuteNonQuery returns the affected row count, and any count above zero
                    // counts as inserted.
                    if (DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(Query) > 0)
                    {
                        Rnt.IsSuccess = true;
                    }
                    else
                    {
                        Rnt.IsSuccess = false;
                    }
                    // The new row's ID is read back as the largest ID among rows with the same
                    // values, which is the row just written unless another matching insert landed
                    // in between; this ID names the attachment folder used by UpLoadPost and
                    // GetAccessoryInfo.
                    Query = "select max(ID) from ATTR_AUDIT where 图层标识 = '" + SqlText(MapFlag) + "' and 设备标识='" + SqlText(EquipFlag) + "' and 操作='" + SqlText(Oper) + "' and 属性字段='" + SqlText(AttrField) + "' and 原值 like '" + OldValue + "' and 新值 like'" + NewValue + "'";
                    Rnt.ID = DatabaseHelper.PatrolDBInstance.ExecuteScalar(Query).ToString();
                }
            }
            catch (Exception e)
            {
                // Any database error ends here with its message in Msg, including a null scalar on
                // the ID read, which throws at ToString.
                Rnt.IsSuccess = false;
                Rnt.Msg = e.Message;
            }
            return Rnt ;
        }

        /// <summary>
        /// 设备数据错误提交
        /// </summary>
        /// <param name="ConnMsg"></param>
        /// <param name="MapFlag">地图名</param>
        /// <param name="EquipFlag">设备图层名</param>
        /// <param name="Oper">操作类型（Del删除,AddNew新增）</param>
        /// <param name="AttrField">新值([fieldkey1]='fieldvalue1';[fieldkey2]='fieldvalue2')</param>
        /// <param name="NewValue"></param>
        /// <param name="Reporter">提交人</param>
        /// <param name="AuditUser">审核人</param>
        /// <returns></returns>
        public InsertRnt InsertAttrForEquip(string ConnMsg, string MapFlag, string EquipFlag, string Oper, string AttrField, string NewValue, string Reporter, string AuditUser, string EventID,string Geometry,string GeometryType)
        {
            InsertRnt Rnt = new InsertRnt();
            // Only NewValue is quote-doubled in advance, because this path stores no old value;
            // geometry type and geometry text join the duplicate key instead.
            NewValue = NewValue.Replace("'", "''");
            if (string.IsNullOrWhiteSpace(EventID))
            {
                EventID = "";
            }
            string Query = "";
            //写到audit表
            try
            {
                //首先查询是否已提交，此版本暂时先只验证图层标识、设备标识、操作、属性字段、原值、新值是否一样，把不可信任的的客户端都过滤掉
                Query = "select 1 from ATTR_AUDIT where 图层标识 = '" + SqlText(MapFlag) + "' and 设备标识='" + SqlText(EquipFlag) + "' and 操作='" + SqlText(Oper) + "' and 属性字段='" + SqlText(AttrField) + "' and 新值 like'" + NewValue + "' and 几何类型 ='" + SqlText(GeometryType) + "' and 几何范围='" + SqlText(Geometry) + "'";
                DataTable dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(Query);
                if (dt != null && dt.Rows.Count > 0)
                {
                    Rnt.IsSuccess = true;
                }
                else
                {
                    // Geometry is stored exactly as given, and SubmitEnteringData later splits it
                    // as x,y pairs joined by semicolons, so the row can only be applied if this
                    // text has that form.
                    Query = "insert into  ATTR_AUDIT (图层标识,设备标识,操作,属性字段,新值,提交人,审核人,提交时间,审核状态,EVENT_ID,几何类型,几何范围) values('" + SqlText(MapFlag) + "','" + SqlText(EquipFlag) + "','" + SqlText(Oper) + "','" + SqlText(AttrField) + "','" + NewValue + "','" + SqlText(Reporter) + "','" + SqlText(AuditUser) + "'," + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + ",'未审核','" + SqlText(EventID.ToString()) + "','" + SqlText(GeometryType) + "','" + SqlText(Geometry) + "')";
                    if (DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(Query) > 0)
                    {
                        Rnt.IsSuccess = true;
                    }
                    else
                    {
                        Rnt.IsSuccess = false;
                    }
                    // Same largest-ID lookup as in InsertAttr, keyed on the same columns as the
                    // duplicate check.
                    Query = "select max(ID) from ATTR_AUDIT where 图层标识 = '" + SqlText(MapFlag) + "' and 设备标识='" + SqlText(EquipFlag) + "' and 操作='" + SqlText(Oper) + "' and 属性字段='" + SqlText(AttrField) + "' and 新值 like'" + NewValue + "' and 几何类型 ='" + SqlText(GeometryType) + "' and 几何范围='" + SqlText(Geometry) + "'";
                    Rnt.ID = DatabaseHelper.PatrolDBInstance.ExecuteScalar(Query).ToString();
                }
            }
            catch (Exception e)
            {
                Rnt.IsSuccess = false;
                Rnt.Msg = e.Message;
            }
            return Rnt;
        }

        /// <summary>
        /// 提交审核结果
        /// </summary>
        /// <param name="ConnectionString"></param>
        /// <returns></returns>
        public Rnt SubmitEnteringData(string ConnectionString, string ID, string AuditState, string Auditor, string AuditInfo,string mapServerName)
        {
            Rnt Rnt = new Rnt();
            // ID must parse as a long and name an existing row; both long.Parse and Rows[0] sit
            // outside any try, so a bad or unknown ID throws to the caller instead of returning a
            // Rnt.
            string Query = string.Format("select * from ATTR_AUDIT where ID={0}", long.Parse(ID));
            DataRow DR = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(Query).Rows[0];
            //读取地图服务
            MapInfo mInfo = SvrTool.GetMapInfo(mapServerName);
            if (mInfo == null)
            {
                Rnt.IsSuccess = false;
                Rnt.Msg = "服务不存在";
                return Rnt;
            }
            GisSeverClient gisSvrClient = new GisSeverClient();
            // Aux1 must be an integer string, otherwise int.Parse throws here.
            gisSvrClient.InitWebSvr(mInfo.LayersInfo.MapDataSource.DSN, int.Parse(mInfo.LayersInfo.MapDataSource.Aux1), "", false);
            //生成组装操作数据转储记录数据
            PwEditOper oper = new PwEditOper();
            oper.opName = "GVP_EditOper.Edit";
            oper.mapName = mInfo.LayersInfo.MapDataSource.Aux2;
             // The layer is found by matching the row's 图层标识 against feature layer names, giving
             // -1 when none matches.
             oper.layerID = GetLayerIDByLayerName(DR["图层标识"].ToString(), mInfo);
            // The edit is always sent as an add-new using the stored field key and new value,
            // whatever the row's 操作 column holds.
            oper.addnew = true;
            oper.fieldkey = DR["属性字段"].ToString();
            oper.fieldvalue = DR["新值"].ToString();
            string[] Geometry = DR["几何范围"].ToString().Split(new char[] { ';' });
            List<D_Dot> DotList = new List<D_Dot>();
            for (int i = 0; i < Geometry.Length; i++)
            {
                string[] Item = Geometry[i].Split(new char[] { ',' });
                D_Dot Dot = new D_Dot();
                Dot.x = Convert.ToDouble(Item[0]);
                Dot.y = Convert.ToDouble(Item[1]);
                DotList.Add(Dot);
                
            }
            oper.pXY = DotList.ToArray();
            oper.nXYLen = DotList.Count;
            BaseResultInfo ts = null;
            // Only the request itself is guarded, so a transport failure returns its message
            // without touching the audit row.
            try
            {
                ts = gisSvrClient.SendRequest(oper);
            }
            catch (Exception e)
            {
                Rnt.IsSuccess = false;
                Rnt.Msg = e.Message;
                return Rnt;
            }
            // ErrFlag 1 means the server accepted the edit; any other value fails with the
            // server's RtnCode and leaves the audit row unchanged.
            if (ts.ErrFlag != 1)
            {
                Rnt.IsSuccess = false;
                Rnt.Msg = ts.RtnCode;
                return Rnt;
            }
            //执行成功后，最后修改数据审核状态
            Query = string.Format("update ATTR_AUDIT set 审核时间= {0},审核状态 = '{1}',审核信息 = '{2}',审核人='{3}' where ID={4}",
                DatabaseHelper.PatrolDBInstance .Oper .GetDbSystemDate (), SqlText(AuditState), SqlText(AuditInfo), SqlText(Auditor), long.Parse(ID));
            // The status update runs only after the map edit succeeded, and exactly one updated
            // row counts as success; otherwise the map already holds the edit while the row keeps
            // its old status.
            if (DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(Query) == 1)
            {
                Rnt.IsSuccess = true;
                return Rnt;
            }
            Rnt.IsSuccess = false;
            Rnt.Msg = "数据库操作失败，请检查网络是否正常，语句是否正确";
            return Rnt;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. it's
        /// becomes it''s; null stays null, and string concatenation then renders it as an empty
        /// literal.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Searches the service's feature layers in order: the first layer whose FeatureName equals
        /// LayerName exactly, with case, gives its ID, and -1 comes back when none matches.
        /// </summary>
        private int GetLayerIDByLayerName(string LayerName, MapInfo mInfo)
        {
            foreach (FeatureLayer fLayer in mInfo.Layers)
            {
                if (fLayer.FeatureName == LayerName)
                {
                    return Convert.ToInt32(fLayer.ID);
                }
            }
            return -1;
        }

        /// <summary>
        /// 获取提交的属性数据修改记录
        /// </summary>
        /// <param name="AuditState">审核状态</param>
        /// <returns>未审核信息集合</returns>
        public AttrEditList GetAttrEdit(string ConnMsg, string AuditState)
        {
            AttrEditList AttrEditList = new AttrEditList();
            string Query = "";
            try
            {
                // A blank state means no filter, so every row of the table is returned.
                if (string.IsNullOrWhiteSpace(AuditState))
                {
                    Query = "select ID, 图层标识,设备标识,操作,属性字段,原值,新值,提交人,提交时间,审核状态, 审核信息, 几何类型, 几何范围, 描述,EVENT_ID  from ATTR_AUDIT ";
                }
                else
                {
                    Query = "select ID, 图层标识,设备标识,操作,属性字段,原值,新值,提交人,提交时间,审核状态, 审核信息, 几何类型, 几何范围, 描述,EVENT_ID from ATTR_AUDIT where 审核状态 = '" + SqlText(AuditState) + "'";
                }
                DataTable dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(Query);
                // An empty result is reported as failure with a message, not as success with an
                // empty list, so callers must read Msg to tell "nothing pending" from an error.
                if (dt == null || dt.Rows.Count <= 0)
                {
                    AttrEditList.rnt.IsSuccess = false;
                    AttrEditList.rnt.Msg = "没有需要审核的记录！";
                }
                else
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        AttrEditBase Base = new AttrEditBase();
                        // Columns are read by position, so these indexes must follow the select
                        // list above, where index 14 is EVENT_ID.
                        Base.ID = dt.Rows[i][0].ToString();
                        Base.MapFlag = dt.Rows[i][1].ToString();
                        Base.EquipFlag = dt.Rows[i][2].ToString();
                        Base.Oper = dt.Rows[i][3].ToString();
                        Base.AttrField = dt.Rows[i][4].ToString();
                        Base.OldValue = dt.Rows[i][5].ToString();
                        Base.NewValue = dt.Rows[i][6].ToString();
                        Base.Reporter = dt.Rows[i][7].ToString();
                        Base.Reporttime = dt.Rows[i][8].ToString();
                        Base.AuditState = dt.Rows[i][9].ToString();
                        Base.AuditInfo = dt.Rows[i][10].ToString();
                        Base.GeoType = dt.Rows[i][11].ToString();
                        Base.GeoJson = dt.Rows[i][12].ToString();
                        Base.Discribe = dt.Rows[i][13].ToString();
                        int EventID;
                        // A blank or non-numeric EVENT_ID leaves EventID at 0, because TryParse
                        // sets its out value to 0 on failure.
                        int.TryParse(dt.Rows[i][14].ToString(), out EventID);
                        Base.EventID = EventID;
                        // Each row triggers a directory lookup for its attachment files.
                        Base.AccessoryList = GetAccessoryInfo(Base.ID, Base.Oper);
                        AttrEditList.AttrEdit.Add(Base);
                    }
                    AttrEditList.rnt.IsSuccess = true;
                }
            }
            catch (Exception exp)
            {
                AttrEditList.rnt.IsSuccess = false;
                AttrEditList.rnt.Msg = exp.Message;
            }
            return AttrEditList;
        }


        /// <summary>
        /// Builds the attachment list for one audit row by listing the files in that row's ID
        /// folder under the upload root.
        /// </summary>
        private List<AccessoryInfo> GetAccessoryInfo(string id, string oper)
        {
            List<AccessoryInfo> Result = new List<AccessoryInfo>();
            // Rows whose 操作 is 图形修改 keep their files under DataLackFiles and all others under
            // CorrectPropertyFiles; UpLoadPost must have written them to the matching folder for
            // them to be listed.
            string FilePath="";
            string FileURL = "";
            //根据操作类型获取文件
            if (oper == "图形修改")
            {
                FilePath =EnvironmentTool.OutFilesUploadPath + "DataLackFiles\\" + id;
            }
            else
            {
                FilePath = EnvironmentTool.OutFilesUploadPath + "CorrectPropertyFiles\\" + id;
            }
            // A missing folder yields an empty list, not an error.
            if (Directory.Exists(FilePath))
            {
                string[] files = Directory.GetFiles(FilePath);
                foreach (string item in files)
                {
                    // Splitting on both slash kinds keeps only the file name, whichever separator
                    // GetFiles returned.
                    string FileName = item.Split(new char[] { '\\', '/' }).Last();
                    if (oper == "图形修改")
                    {
                        // For example, id 12 and file a.jpg give
                        // BufFile/OutFiles/UpLoadFiles/DataLackFiles/12/a.jpg, a relative URL with
                        // forward slashes.
                        FileURL = "BufFile/OutFiles/UpLoadFiles/" + "DataLackFiles/" + id + "/" + FileName;
                    }
                    else
                    {
                        FileURL = "BufFile/OutFiles/UpLoadFiles/" + "CorrectPropertyFiles/" + id + "/" + FileName;
                    }
                    Result.Add(new AccessoryInfo(FileURL, FileName));
                }
            }
            return Result;
        }

        /// <summary>
        /// 更新提交的属性数据修改记录
        /// </summary>
        /// <param name="AuditState">审核状态</param>
        /// <returns>执行结果</returns>
        public Rnt UpdateAudit(string ConnMsg, string ID, string AuditState, string AuditInfo, string Auditor, string CASENO)
        {
            Rnt Rnt = new Rnt();
            string Query = "";
            try
            {
                // Sets audit time, state, info, auditor and case number on one row; unlike
                // SubmitEnteringData, nothing is sent to the map service.
                Query = "update ATTR_AUDIT set 审核时间= " + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + ",审核状态 = '" + SqlText(AuditState) + "',审核信息 = '" + SqlText(AuditInfo) + "',审核人='" + SqlText(Auditor) + "', CASENO= '" + SqlText(CASENO) + "' where ID =" + long.Parse(ID);
                DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(Query);
                // Success is set whatever the affected row count is, so an ID that matches no row
                // still returns IsSuccess true; a non-numeric ID throws in long.Parse and lands in
                // the catch.
                Rnt.IsSuccess = true;
            }
            catch (Exception exp)
            {
                Rnt.IsSuccess = false;
                Rnt.Msg = exp.Message;
            }
            return Rnt;
        }


        public object Clone()
        {
            return null;
        }


        /// <summary>
        /// 增加几何范围提交
        /// </summary>
        /// <param name="ConnMsg"></param>
        /// <param name="Oper">操作类型（图形修改或者属性修改）</param>
        /// <param name="Reporter">提交人</param>
        /// <param name="GeoType">几何范围点线面</param>
        /// <param name="GeoExtent">几何范围json</param>
        /// <param name="Discribe">描述操作类型和坐标位置</param>
        /// <param name="AuditUser">审核人</param>
        /// <returns></returns>
        public InsertRnt InsertAttrForGeo(string ConnMsg, string Oper, string Reporter, string GeoType, string GeoExtent, string Discribe, string AuditUser)
        {
            InsertRnt Rnt = new InsertRnt();
            try
            {
                //首先查询是否已提交，此版本暂时先只验证操作、几何范围json、描述是否一样，把不可信任的的客户端都过滤掉
                string Query = "select 1 from ATTR_AUDIT where 操作 = '" + SqlText(Oper) + "' and 几何类型='" + SqlText(GeoType) + "' and 几何范围 LIKE'" + SqlText(GeoExtent) + "' and 描述 LIKE'" + SqlText(Discribe) + "'";
                // Duplicates are matched on operation, geometry type, geometry text and
                // description; here a duplicate is refused with a message, whereas InsertAttr
                // reports one as success.
                DataTable dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(Query);
                if (dt != null && dt.Rows.Count > 0)
                {
                    Rnt.IsSuccess = false;
                    Rnt.Msg = "此特定计划已经存在，请勿重复提交！";
                }
                else
                {
                    //写到audit表
                    Query = "insert into  ATTR_AUDIT (操作,提交人,提交时间,审核状态,几何类型,几何范围,描述,审核人) values('" + SqlText(Oper) + "','" + SqlText(Reporter) + "'," + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + ",'未审核','" + SqlText(GeoType) + "','" + SqlText(GeoExtent) + "','" + SqlText(Discribe) + "','" + SqlText(AuditUser) + "')";
                    // The insert's row count is not checked, and success is set as soon as the
                    // call returns.
                    DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(Query);
                    Rnt.IsSuccess = true;
                    // Reads back the new row's ID as the largest ID among rows with the same four
                    // values, for use as the attachment folder name.
                    Query = "select max(ID) from ATTR_AUDIT where 操作 = '" + SqlText(Oper) + "' and 几何类型='" + SqlText(GeoType) + "' and 几何范围 LIKE'" + SqlText(GeoExtent) + "' and 描述 LIKE'" + SqlText(Discribe) + "'";
                    Rnt.ID = DatabaseHelper.PatrolDBInstance.ExecuteScalar(Query).ToString();
                }
            }
            catch (SqlException exp)
            {
                Rnt.IsSuccess = false;
                Rnt.Msg = exp.Message;
            }

            return Rnt;
        }

        /// <summary>
        /// 保存文件
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="Folder">文件夹名称</param>
        /// <param name="stream"></param>
        /// <returns></returns>
        public Rnt UpLoadPost(string ID, string Folder, Stream stream)
        {
            Rnt Rnt = new Rnt();
            try
            {
                string FilePath = "";
                string FileName = "";
                // A blank Folder means DataLackFiles, the folder GetAccessoryInfo reads for 图形修改
                // rows; any other name is used as given under the upload root, e.g. Folder
                // CorrectPropertyFiles with ID 12 gives the root followed by
                // CorrectPropertyFiles\12.
                if (string.IsNullOrWhiteSpace(Folder))
                {
                    FilePath = EnvironmentTool.OutFilesUploadPath + "DataLackFiles\\" + ID;
                }
                else
                {
                    FilePath = EnvironmentTool.OutFilesUploadPath + Folder + "\\" + ID;
                }

                // Both paths are resolved with GetFullPath, which collapses .. segments, so a
                // Folder or ID that climbs out of the upload root fails the prefix test and is
                // rejected before any directory is created.
                string RootPath = Path.GetFullPath(EnvironmentTool.OutFilesUploadPath);
                if (!Path.GetFullPath(FilePath).StartsWith(RootPath, StringComparison.OrdinalIgnoreCase))
                {
                    Rnt.IsSuccess = false;
                    Rnt.Msg = "文件路径不合法";
                    return Rnt;
                }

                // Creates the ID folder on first upload; later uploads for the same ID add files
                // beside the earlier ones.
                if (!Directory.Exists(FilePath))
                {
                    Directory.CreateDirectory(FilePath);
                }
                // The multipart body is parsed for the field named filedata, and one file is saved
                // per request.
                HttpMultipartParser Parser = new HttpMultipartParser(stream, "filedata");
                if (string.IsNullOrWhiteSpace(Folder))
                {
                    // Path.GetFileName drops any directory part of the client's file name, so the
                    // file lands directly in the ID folder.
                    FileName = EnvironmentTool.OutFilesUploadPath + "DataLackFiles\\" + ID + "\\" + Path.GetFileName(Parser.Filename);
                }
                else
                {
                    FileName = EnvironmentTool.OutFilesUploadPath + Folder + "\\" + ID + "\\" + Path.GetFileName(Parser.Filename);
                }
                //保存文件
                using (FileStream fileStream = new FileStream(FileName, FileMode.Create, FileAccess.Write))
                {
                    fileStream.Write(Parser.FileContents, 0, Parser.FileContents.Length);
                    fileStream.Flush();
                }
            }
            catch (Exception e)
            {
                Rnt.IsSuccess = false;
                Rnt.Msg = e.Message;
                return Rnt;
            }
            Rnt.IsSuccess = true;
            return Rnt;
        }

        /// <summary>
        /// 查询提交的属性数据修改记录
        /// </summary>
        /// <param name="AuditState">审核状态</param>
        /// <returns>未审核信息集合</returns>
        public AttrEditList SelectAttrEdit(string ConnMsg, string AuditState, string Reporter, string StartTime, string EndTime, string Oper, string AuditUser)
        {
            AttrEditList AttrEditList = new AttrEditList();
            string Query = "";
            // Starting with 1=1 lets each optional filter be appended with a leading and; blank
            // arguments add no filter, so all blanks return every row.
            string WhereState = " where 1=1 ";
            if (!string.IsNullOrWhiteSpace(AuditState))
            {
                WhereState += " and 审核状态='" + SqlText(AuditState) + "' ";
            }
            if (!string.IsNullOrWhiteSpace(Reporter))
            {
                WhereState += " and 提交人='" + SqlText(Reporter) + "' ";
            }
            if (!string.IsNullOrWhiteSpace(Oper))
            {
                WhereState += " and 操作='" + SqlText(Oper) + "' ";
            }
            if (!string.IsNullOrWhiteSpace(AuditUser))
            {
                WhereState += " and 审核人='" + SqlText(AuditUser) + "' ";
            }
            if (!string.IsNullOrWhiteSpace(StartTime))
            {
                // With DataServerType set to SQLSERVER, 提交时间 is compared with a quoted string; any
                // other setting wraps the value in to_date with the yyyy-mm-dd hh24:mi:ss mask, so
                // times must use that layout there. Both bounds are inclusive.
                if (ConfigurationManager.AppSettings["DataServerType"] == "SQLSERVER")
                {
                    WhereState += " and 提交时间 >= '" + SqlText(StartTime) + "'";
                }
                else
                {
                    WhereState += " and 提交时间 >= to_date('" + SqlText(StartTime) + "','yyyy-mm-dd hh24:mi:ss')";
                }
            }
            if (!string.IsNullOrWhiteSpace(EndTime))
            {
                if (ConfigurationManager.AppSettings["DataServerType"] == "SQLSERVER")
                {
                    WhereState += " and  提交时间 <= '" + SqlText(EndTime) + "'";
                }
                else
                {
                    WhereState += " and 提交时间 <= to_date('" + SqlText(EndTime) + "','yyyy-mm-dd hh24:mi:ss')";
                }
            }
            
            try
            {
                // Index 14 here is 审核人 rather than EVENT_ID, so rows from this method carry
                // AuditUser and leave EventID at its default.
                Query = "select ID, 图层标识,设备标识,操作,属性字段,原值,新值,提交人,提交时间,审核状态, 审核信息, 几何类型, 几何范围, 描述,审核人 from ATTR_AUDIT" + WhereState;
                DataTable dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(Query);
                if (dt == null || dt.Rows.Count <= 0)
                {
                    // As in GetAttrEdit, no matching rows is reported as failure with a message.
                    AttrEditList.rnt.IsSuccess = false;
                    AttrEditList.rnt.Msg = "查询到0条记录！";
                }
                else
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        AttrEditBase Base = new AttrEditBase();
                        Base.ID = dt.Rows[i][0].ToString();
                        Base.MapFlag = dt.Rows[i][1].ToString();
                        Base.EquipFlag = dt.Rows[i][2].ToString();
                        Base.Oper = dt.Rows[i][3].ToString();
                        Base.AttrField = dt.Rows[i][4].ToString();
                        Base.OldValue = dt.Rows[i][5].ToString();
                        Base.NewValue = dt.Rows[i][6].ToString();
                        Base.Reporter = dt.Rows[i][7].ToString();
                        Base.Reporttime = dt.Rows[i][8].ToString();
                        Base.AuditState = dt.Rows[i][9].ToString();
                        Base.AuditInfo = dt.Rows[i][10].ToString();
                        Base.GeoType = dt.Rows[i][11].ToString();
                        Base.GeoJson = dt.Rows[i][12].ToString();
                        Base.Discribe = dt.Rows[i][13].ToString();
                        Base.AuditUser = dt.Rows[i][14].ToString();
                        Base.AccessoryList = GetAccessoryInfo(Base.ID, Base.Oper);
                        AttrEditList.AttrEdit.Add(Base);
                    }
                    AttrEditList.rnt.IsSuccess = true;
                }
            }
            catch (Exception exp)
            {
                AttrEditList.rnt.IsSuccess = false;
                AttrEditList.rnt.Msg = exp.Message;
            }
            return AttrEditList;
        }

        /// <summary>
        /// 获取有此审核组的用户名
        /// </summary>
        /// <param name="ConnMsg"></param>
        /// <param name="roleName"></param>
        /// <returns></returns>
        public AuditRoleUserNamesResult GetAuditRoleUserNames(string ConnMsg, string roleName)
        {
            AuditRoleUserNamesResult Rnt = new AuditRoleUserNamesResult();
            // A null or empty roleName skips the query and returns success with an empty NameList.
            if (!string.IsNullOrEmpty(roleName))
            {
                try
                {
                    // Joins groups to user roles by 机构ID and roles to users by 用户ID, returning
                    // each user name once for the group named roleName.
                    string Query = string.Format("select distinct FLOW_USERS.名称 from FLOW_GROUPS,FLOW_USER_ROLE,FLOW_USERS WHERE FLOW_GROUPS.名称='{0}' " +
                        "AND FLOW_USER_ROLE.机构ID=FLOW_GROUPS.机构ID " +
                        "AND FLOW_USER_ROLE.用户ID=FLOW_USERS.用户ID", SqlText(roleName));
                    DataTable dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(Query);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            Rnt.NameList.Add(dt.Rows[i][0].ToString());
                        }
                    }
                }
                catch (Exception exp)
                {
                    // On a query error, the names already collected stay in NameList, but
                    // IsSuccess is false.
                    Rnt.rnt.IsSuccess = false;
                    Rnt.rnt.Msg = exp.Message;
                    return Rnt;
                }
            }
            Rnt.rnt.IsSuccess = true;
            return Rnt;
        }


        /// <summary>
        /// 修改审核人
        /// </summary>
        /// <param name="ConnMsg"></param>
        /// <param name="AuditUser"></param>
        /// <returns></returns>
        public Rnt AlterAuditUser(string ConnMsg, string ID, string AuditUser)
        {
            // Unlike the other methods, this one opens its own SQL Server connection from ConnMsg
            // and uses parameters; the new auditor must belong to the group 管网审核.
            string SelectCommand = "select count(*) from flow_groups t1,flow_user_role t2,flow_users t3 where t1.名称='管网审核' and t3.名称=@AuditUser and t1.机构ID=t2.机构ID and t3.用户ID=t2.用户ID";
            string UpdateCommand = "update ATTR_AUDIT set 审核人=@AuditUser where ID=@ID";
            Rnt rnt = new Rnt();
            SqlConnection conn = new SqlConnection(ConnMsg);
            SqlCommand myComm = new SqlCommand(SelectCommand, conn);
            // Both parameters are bound up front, and the same command is reused for the update,
            // so @ID is already in place when CommandText switches; a null argument is sent as
            // DBNull.
            myComm.Parameters.AddWithValue("@AuditUser", (object)AuditUser ?? DBNull.Value);
            myComm.Parameters.AddWithValue("@ID", (object)ID ?? DBNull.Value);
            try
            {                
                conn.Open();
                // A count of zero means the user is not in the group; this path and the other
                // failure paths never set rnt.IsSuccess.
                if (Convert.ToInt32(myComm.ExecuteScalar()) <= 0)
                {
                    conn.Close();
                    rnt.Msg = "该用户没有审核权限";
                    return rnt;
                }
                myComm.CommandText = UpdateCommand;
                // Any updated row counts as success, and zero means no row had that ID.
                int s = myComm.ExecuteNonQuery();
                conn.Close();                
                if (s > 0)
                {
                    rnt.IsSuccess = true;
                    rnt.Msg = "修改审核人成功";
                    return rnt;
                }
                rnt.Msg = "修改审核人失败";
                return rnt;
            }
            catch (Exception exp)
            {
                // The connection is closed on the error path too, and the exception message is
                // returned in Msg.
                conn.Close();
                rnt.Msg = exp.Message.ToString();
                return rnt;
            }
        }

}

}
