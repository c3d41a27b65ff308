/*
 * Builds the detail view of one patrol event for the GetEventDetail call. It reads EventConfig.xml
 * from the service's Conf folder and takes the first row whose SourceName equals the event source.
 * From that row it assembles a select over EVENTINFO, PATROL_EVENTINFO, PATROLMAN, PATROL_PHONE
 * and an optional extra table, then fills the result's field names, values, equipment code and
 * type, and picture list from the first returned row. Any exception in that configured path,
 * including the one thrown when the file or row is absent, sends control to the catch block, which
 * runs a fixed query with fixed aliases. After either path, the "属性审核" source adds attribute rows
 * from ATTR_AUDIT, and when CIV_XJ_FILEINFO exists the attached image and sound files are listed,
 * each marked by whether it is present on disk.
 */
using System;
using System.Linq;
using System.Text;
using Peldavia.MapGISCitySvr.NewPatrol;
using System.IO;
using DatabaseDAL;
using System.Data;
using Robot;
using DatabaseHelper = DatabaseDAL.DatabaseHelper;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 新巡检
    /// </summary>
    public partial class NewPatrol : Peldavia.MapGISCitySvr.NewPatrol.INewPatrolFactory, Peldavia.MapGISCitySvr.Lawer.Base.IServiceFactory, ICloneable
    {              
        /// <summary>
        /// DBType must be exactly "SQLSERVER" or "ORACLE"; any other value returns status 1005 from
        /// whichever stage first tests it. The status is set to "0000" after the main or fallback
        /// path, and the audit and attachment stages may then overwrite it, so the status reflects
        /// the last stage that ran.
        /// </summary>
        public Peldavia.MapGISCitySvr.NewPatrol.GetEventDetailResult GetEventDetail(string DBType, string EventID, string EventSource)
        {
            Peldavia.MapGISCitySvr.NewPatrol.GetEventDetailResult result = new GetEventDetailResult();
            string sql = "";
            // Doubles every single quote and wraps the id in quotes, so it can be pasted into each
            // query as a string literal. For example, 4'2 becomes '4''2', and a null id becomes
            // ''.
            string safeEventId = "'" + (EventID ?? "").Replace("'", "''") + "'";
            try
            {
                // BaseDirectory normally ends with a separator, so plain concatenation yields a
                // full path under the service folder.
                string XMLPath = AppDomain.CurrentDomain.BaseDirectory + @"Services\Peldavia_MapGISCitySvr_NewPatrol\Conf\EventConfig.xml";
                if (File.Exists(XMLPath))
                {
                    // On .NET Framework, Encoding.Default is the system ANSI code page, so the XML
                    // is decoded with that code page. The file is loaded into a DataSet, whose
                    // first table holds one row per event source.
                    StreamReader xmlReader = new StreamReader(XMLPath, Encoding.Default);
                    DataSet configDS = new DataSet();
                    configDS.ReadXml(xmlReader);
                    xmlReader.Close();
                    xmlReader.Dispose();
                    DataRow[] drs1 = null;
                    // Quotes are doubled so that a source name containing an apostrophe still
                    // parses as a DataTable filter expression. When several rows share the name,
                    // only the first is used below.
                    drs1 = configDS.Tables[0].Select("SourceName='" + (EventSource ?? "").Replace("'", "''") + "'");
                    if (drs1 != null && drs1.Length > 0)
                    {
                    #region 初始化字段
                    // These are read by column name, so a config table that lacks one of these
                    // columns throws ArgumentException and falls through to the fixed fallback
                    // query.
                    string exTableName = drs1[0]["ExTableName"].ToString();
                    string foreignKey = drs1[0]["ForeignKey"].ToString();
                    string exPicField = drs1[0]["ExPicField"].ToString();
                    string exPicStoreType = drs1[0]["ExPicStoreType"].ToString();
                    string fieldName = drs1[0]["FieldName"].ToString();
                    string fieldAlias = drs1[0]["FieldAlias"].ToString();
                    string fieldSource = drs1[0]["FieldSource"].ToString();
                    string fieldShow = drs1[0]["FieldShow"].ToString();
                    string picPath = drs1[0]["PicPath"].ToString();
                    string fieldExInfo = drs1[0]["FieldExInfo"].ToString();
                    string exEquipField = drs1[0]["ExEquipField"].ToString();
                    string exLayerField = drs1[0]["ExLayerField"].ToString();

                    // The four list columns are required, and a blank one returns 3003 directly
                    // instead of using the fallback. The ex* columns and FieldExInfo are optional.
                    if (string.IsNullOrWhiteSpace(fieldName) || string.IsNullOrWhiteSpace(fieldAlias) || string.IsNullOrWhiteSpace(fieldSource) || string.IsNullOrWhiteSpace(fieldShow))
                    {
                        result.Say.StatusCode = "3003";
                        result.Say.Message = "配置文件有误，因此无法获取数据";
                        return result;
                    }
                    // The four lists are parallel by position: entry i of FieldName, FieldAlias,
                    // FieldSource and FieldShow describe one output column. For example, names
                    // "REPORTER,PIPEID" with sources "0,1" select EVENTINFO.REPORTER and
                    // PATROL_EVENTINFO.PIPEID under the matching aliases.
                    string[] fields = fieldName.Split(',');
                    string[] aliass = fieldAlias.Split(',');
                    string[] sources = fieldSource.Split(',');
                    string[] shows = fieldShow.Split(',');
                    string[] infos = null;

                    if (!string.IsNullOrWhiteSpace(fieldExInfo))
                    {
                        // Entries are separated by '|', and each is a comma list: [0] the field
                        // being displayed, [1] a lookup table, [2] that table's key column, [3]
                        // the column to show instead. For example, "TYPEID,T_T,ID,NAME" selects
                        // T_T.NAME, adds T_T to the from list and adds the join condition
                        // EVENTINFO.TYPEID = T_T.ID to the where clause.
                        infos = fieldExInfo.Split('|');
                    }
                    #endregion

                    sql = "select ";
                    #region 拼写select部分
                    // PATROLPOSITION is always the first selected column, matching the fixed first
                    // entry added to EventField below. This keeps names and values aligned by
                    // position.
                    string strSelect = " EVENTINFO.PATROLPOSITION,";
                    #endregion

                    #region 拼写from
                    string strFrom = " from ";
                    #endregion

                    #region 拼写where
                    string strWhere = " where ";
                    #endregion

                    // The three left joins attach the patrol record, the reporter and the
                    // reporter's phone. The trailing comma lets extra and lookup tables be
                    // appended as comma joins, which are then constrained in the where clause. The
                    // dangling comma is trimmed before the query is assembled.
                    strFrom = " from EVENTINFO left join PATROL_EVENTINFO on EVENTINFO.EVENT_SID = PATROL_EVENTINFO.ID left join PATROLMAN on EVENTINFO.REPORTERID = PATROLMAN.USERID left join PATROL_PHONE on PATROLMAN.PHONE_ID = PATROL_PHONE.PHONE_ID,";
                    if (!string.IsNullOrWhiteSpace(exTableName))
                    {
                        strFrom += exTableName + ",";
                    }
                    if (fields.Length == 0)
                        strSelect = " * ";
                    else
                    {
                        for (int i = 0; i < fields.Length; i++)
                        {
                            #region 如果展示方式是不展示就跳过
                            // FieldShow "1" hides a column. Such a column is neither selected nor
                            // listed in EventField, because the same test is repeated when the
                            // names are listed, and this keeps the names and values in step.
                            if (shows[i] == "1")
                            {
                                continue;
                            }
                            #endregion

                            // k is declared outside the inner loop so that afterwards it shows
                            // whether a FieldExInfo entry matched. A match breaks early with k
                            // below infos.Length. When no entry matches, k equals infos.Length and
                            // the plain column branch runs.
                            int k = 0;
                            #region 处理附属字段
                            if (infos != null && infos.Length > 0)
                            {
                                for (k = 0; k < infos.Length; k++)
                                {
                                    #region 先判断是否需要处理附属表字段
                                    string[] oneInfo = infos[k].Split(',');
                                    if (oneInfo[0] == fields[i])
                                    {
                                        // SQL Server receives a bare alias. Oracle receives a
                                        // double-quoted alias, which keeps its exact case and any
                                        // non-ASCII characters. Every branch below follows the
                                        // same pattern.
                                        strSelect += " " + oneInfo[1] + "." + oneInfo[3];
                                        if (DBType == "SQLSERVER")
                                        {
                                            strSelect += " " + aliass[i] + ",";
                                        }
                                        else if (DBType == "ORACLE")
                                        {
                                            strSelect += " \"" + aliass[i] + "\",";
                                        }
                                        else
                                        {
                                            result.Say.StatusCode = "1005";
                                            result.Say.Message = "仅支持SQLSERVER和ORACLE数据库";
                                            return result;
                                        }
                                        // The lookup table joins by comma, and FieldSource decides
                                        // whether the key it matches lives on EVENTINFO ("0") or
                                        // PATROL_EVENTINFO ("1"). Any other source value adds the
                                        // table without a join condition.
                                        strFrom += oneInfo[1] + ",";
                                        if (sources[i] == "0")
                                        {
                                            strWhere += "EVENTINFO." + oneInfo[0] + " = " + oneInfo[1] + "." + oneInfo[2] + " and ";
                                        }
                                        else if (sources[i] == "1")
                                        {
                                            strWhere += "PATROL_EVENTINFO." + oneInfo[0] + " = " + oneInfo[1] + "." + oneInfo[2] + " and ";
                                        }
                                        // Only the first matching FieldExInfo entry applies to a
                                        // field.
                                        break;
                                    }
                                    #endregion
                                }//先判断是否需要处理附属表字段

                            }
                            // Also reached when FieldExInfo is configured but did not name this
                            // field.
                            if (infos == null || k == infos.Length)
                            {
                                // FieldSource "0" reads the column straight from EVENTINFO.
                                if (sources[i] == "0")
                                {
                                    strSelect += "EVENTINFO." + fields[i];
                                    if (DBType == "SQLSERVER")
                                    {
                                        strSelect += " " + aliass[i] + ",";
                                    }
                                    else if (DBType == "ORACLE")
                                    {
                                        strSelect += " \"" + aliass[i] + "\",";
                                    }
                                    else
                                    {
                                        result.Say.StatusCode = "1005";
                                        result.Say.Message = "仅支持SQLSERVER和ORACLE数据库";
                                        return result;
                                    }
                                }
                                else if (sources[i] == "1")
                                {
                                    // The name PATROL_PHONE is a special entry that selects the
                                    // reporter's phone number from the PATROL_PHONE join instead
                                    // of a PATROL_EVENTINFO column.
                                    if (fields[i] == "PATROL_PHONE")
                                    {
                                        strSelect += "PATROL_PHONE.PHONE_NUMBER";
                                        if (DBType == "SQLSERVER")
                                        {
                                            strSelect += " " + aliass[i] + ",";
                                        }
                                        else if (DBType == "ORACLE")
                                        {
                                            strSelect += " \"" + aliass[i] + "\",";
                                        }
                                        else
                                        {
                                            result.Say.StatusCode = "1005";
                                            result.Say.Message = "仅支持SQLSERVER和ORACLE数据库";
                                            return result;
                                        }
                                    }
                                    else
                                    {
                                        //这是巡检表的字段
                                        strSelect += "PATROL_EVENTINFO." + fields[i];
                                        if (DBType == "SQLSERVER")
                                        {
                                            strSelect += " " + aliass[i] + ",";
                                        }
                                        else if (DBType == "ORACLE")
                                        {
                                            strSelect += " \"" + aliass[i] + "\",";
                                        }
                                        else
                                        {
                                            result.Say.StatusCode = "1005";
                                            result.Say.Message = "仅支持SQLSERVER和ORACLE数据库";
                                            return result;
                                        }
                                    }
                                }
                                else if (sources[i] == "2")
                                {
                                    //这是附属表的字段
                                    strSelect += exTableName + "." + fields[i];
                                    // With source "2", the column is qualified by the configured
                                    // extra table name.
                                    if (DBType == "SQLSERVER")
                                    {
                                        strSelect += " " + aliass[i] + ",";
                                    }
                                    else if (DBType == "ORACLE")
                                    {
                                        strSelect += " \"" + aliass[i] + "\",";
                                    }
                                    else
                                    {
                                        result.Say.StatusCode = "1005";
                                        result.Say.Message = "仅支持SQLSERVER和ORACLE数据库";
                                        return result;
                                    }
                                }
                                else
                                {
                                    // A source value other than 0, 1 or 2 drops the column from
                                    // the select, so keep FieldSource in step with the aliases
                                    // listed in EventField.
                                    continue;
                                }
                            }//如果不属于附属表案例
                            #endregion
                        }
                        #region 如果附属表和管线字段和图层字段都配置了，那就把特殊管线处理字段也关联出来
                        // When any of the extra table, equipment field or layer field is blank,
                        // the equipment code and layer come from PATROL_EVENTINFO. Otherwise they
                        // come from the extra table, aliased PIPEID0 and TABLENAME so the column
                        // reader below treats both cases alike. FIRSTPICS, EVENT_DESC and
                        // EVENT_TYPEID are added in both cases because the picture handling reads
                        // them by name.
                        if (string.IsNullOrWhiteSpace(exTableName) || string.IsNullOrWhiteSpace(exEquipField) || string.IsNullOrWhiteSpace(exLayerField))
                        {
                            strSelect += "PATROL_EVENTINFO.PIPEID0,PATROL_EVENTINFO.TABLENAME,PATROL_EVENTINFO.FIRSTPICS,PATROL_EVENTINFO.EVENT_DESC,PATROL_EVENTINFO.EVENT_TYPEID,";
                        }
                        else
                        {
                            strSelect += exTableName + "." + exEquipField + " PIPEID0," + exTableName + "." + exLayerField + " TABLENAME,PATROL_EVENTINFO.FIRSTPICS,PATROL_EVENTINFO.EVENT_DESC,PATROL_EVENTINFO.EVENT_TYPEID,";
                        }

                        // The extra picture column keeps its own name, which is how the column
                        // reader recognises it.
                        if (!string.IsNullOrWhiteSpace(exTableName) && !string.IsNullOrWhiteSpace(exPicField))
                        {
                            strSelect += exTableName + "." + exPicField + ",";
                        }
                        #endregion
                    }




                    // Each piece was built with a trailing comma, and trimming here leaves a valid
                    // list.
                    strSelect = strSelect.TrimEnd(',');
                    strFrom = strFrom.TrimEnd(',');
                    #region 拼写匹配附属表内容
                    if (!string.IsNullOrWhiteSpace(exTableName))
                    {
                        // The extra table is tied to the event through its configured foreign key
                        // column. Every where condition ends with " and ", and the EVENT_ID test
                        // appended next closes the chain.
                        strWhere += " EVENTINFO.EVENT_ID = " + exTableName + "." + foreignKey + " and ";
                    }
                    #endregion

                    // Both branches append the same condition, so this test only rejects
                    // unsupported database types.
                    if (DBType == "SQLSERVER")
                    {
                        strWhere += "EVENTINFO.EVENT_ID = " + safeEventId;
                    }
                    else if (DBType == "ORACLE")
                    {
                        strWhere += "EVENTINFO.EVENT_ID = " + safeEventId;
                    }
                    else
                    {
                        result.Say.StatusCode = "1005";
                        result.Say.Message = "仅支持SQLSERVER和ORACLE数据库";
                        return result;
                    }

                    #region 拼接查询语句
                    // The result has the form "select  EVENTINFO.PATROLPOSITION,EVENTINFO.REPORTER
                    // R  from EVENTINFO left join … where  EVENTINFO.EVENT_ID = '42' order by
                    // EVENTINFO.REPORT_TIME desc".
                    sql = sql + strSelect + " " + strFrom + " " + strWhere + " order by EVENTINFO.REPORT_TIME desc";

                    #region 附加固定字段
                    result.GetMe.EventField.Add("PATROLPOSITION");
                    #endregion

                    // The names are listed in the same order and with the same hidden-column test
                    // as the select loop. The values read below therefore line up with these names
                    // by position.
                    for (int i = 0; i < aliass.Length; i++)
                    {
                        if (shows[i] == "1")
                        {
                            continue;
                        }
                        else
                            result.GetMe.EventField.Add(aliass[i]);
                    }
                    #endregion

                    // Only the first row is used, which is the latest report because of the
                    // descending order on REPORT_TIME.
                    DataTable dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);

                    if (dt != null && dt.Rows.Count > 0)
                    {
                        #region 初始化图片路径
                        // PicPath is set before any pictures are decoded, because GetPicsFromByte
                        // receives result.GetMe.PicPath.
                        if (!string.IsNullOrWhiteSpace(picPath))
                        {
                            result.GetMe.PicPath = picPath;
                        }
                        #endregion

                        #region 处理图片
                        // The columns are walked in select order. The named special columns feed
                        // the equipment and picture fields, and every other column except
                        // EVENT_TYPEID is appended to EventValue, preserving the alignment with
                        // EventField.
                        for (int j = 0; j < dt.Columns.Count; j++)
                        {
                            if (dt.Columns[j].ColumnName == "PIPEID0")
                            {
                                result.GetMe.EquipCode = dt.Rows[0][j].ToString();
                            }
                            else if (dt.Columns[j].ColumnName == "TABLENAME")
                            {
                                result.GetMe.EquipType = dt.Rows[0][j].ToString();
                            }
                            else if (dt.Columns[j].ColumnName == "FIRSTPICS")
                            {
                                // An EVENT_TYPEID of "0" or NULL (DBNull prints as "") means
                                // FIRSTPICS holds binary data that GetPicsFromByte turns into a
                                // comma list.
                                if (dt.Rows[0]["EVENT_TYPEID"].ToString() == "0" || dt.Rows[0]["EVENT_TYPEID"].ToString() == "")
                                {
                                    //事故上报事件才有该字段
                                    if (dt.Rows[0]["FIRSTPICS"].ToString() != "")
                                    {
                                        // The cast requires FIRSTPICS to be a binary column. The
                                        // returned list is treated as comma-terminated, so
                                        // "a.jpg,b.jpg," adds two pictures and skips the empty
                                        // piece after the last comma.
                                        string pics = GetPicsFromByte((byte[])dt.Rows[0]["FIRSTPICS"], result.GetMe.PicPath);
                                        if (!string.IsNullOrWhiteSpace(pics))
                                        {
                                            string[] picsSplit = pics.Split(',');
                                            for (int m = 0; m < picsSplit.Length - 1; m++)
                                            {
                                                result.GetMe.Pics.Add(picsSplit[m]);
                                            }
                                        }
                                    }
                                }
                            }
                            else if (dt.Columns[j].ColumnName == "EVENT_DESC")
                            {
                                // For EVENT_TYPEID "1", EVENT_DESC is a plain comma list of
                                // picture names, and every piece is kept: "a,b" adds two.
                                if (dt.Rows[0]["EVENT_TYPEID"].ToString() == "1")
                                {
                                    //视频巡检才有该字段
                                    string pics = dt.Rows[0]["EVENT_DESC"].ToString();
                                    if (!string.IsNullOrWhiteSpace(pics))
                                    {
                                        string[] picsSplit = pics.Split(',');
                                        for (int m = 0; m < picsSplit.Length; m++)
                                        {
                                            result.GetMe.Pics.Add(picsSplit[m]);
                                        }
                                    }
                                }
                            }
                            else if (!string.IsNullOrWhiteSpace(exPicField) && dt.Columns[j].ColumnName == exPicField)
                            {
                                if (dt.Rows[0][exPicField].ToString() != "")
                                {
                                    // ExPicStoreType "0" means binary pictures decoded like
                                    // FIRSTPICS. "1" means a plain comma list. Any other value
                                    // adds no pictures.
                                    if (exPicStoreType == "0")
                                    {
                                        string pics = GetPicsFromByte((byte[])dt.Rows[0][exPicField], result.GetMe.PicPath);
                                        if (!string.IsNullOrWhiteSpace(pics))
                                        {
                                            string[] picsSplit = pics.Split(',');
                                            for (int m = 0; m < picsSplit.Length - 1; m++)
                                            {
                                                result.GetMe.Pics.Add(picsSplit[m]);
                                            }
                                        }
                                    }
                                    else if (exPicStoreType == "1")
                                    {
                                        string pics = dt.Rows[0][exPicField].ToString();
                                        if (!string.IsNullOrWhiteSpace(pics))
                                        {
                                            string[] picsSplit = pics.Split(',');
                                            for (int m = 0; m < picsSplit.Length; m++)
                                            {
                                                result.GetMe.Pics.Add(picsSplit[m]);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // EVENT_TYPEID only chooses how pictures are read and has no name
                                // in EventField, so it is kept out of the values.
                                if (dt.Columns[j].ColumnName != "EVENT_TYPEID")
                                {
                                    result.GetMe.EventValue.Add(dt.Rows[0][j].ToString());
                                }
                                continue;
                            }
                        }
                        #endregion
                    }
                    // Set even when the query returns no row, in which case only the field names
                    // are filled.
                    result.Say.StatusCode = "0000";
                    }
                    else
                    {
                        // A source name missing from the config is thrown so the catch block runs
                        // the fixed fallback query. An absent config file is handled the same way.
                        throw new Exception("没有配置文件或配置文件有误");
                    }
                }
                else
                {
                    throw new Exception("没有配置文件或配置文件有误");
                }
            }
            catch (Exception ex)
            {
                // The exception text is kept as the message, even though the status is later reset
                // to "0000".
                result.Say.Message = ex.Message;
                // The fallback uses fixed aliases and joins EVENTTYPE to get the type name. This
                // string serves SQL Server with bare aliases, and the ORACLE branch replaces it
                // with the same query using quoted aliases.
                sql = "select  EVENTINFO.PATROLPOSITION,EVENTINFO.REPORTER 上报人,EVENTINFO.REPORT_TIME 上报时间,PATROL_PHONE.PHONE_NUMBER 联系电话\r\n                        , EVENTTYPE.EVENT_TYPE 事件类型,EVENTINFO.EVENTDESC 事件内容,EVENTINFO.EVENTADDR 地址,PATROL_EVENTINFO.PIPEID0\r\n                        ,PATROL_EVENTINFO.TABLENAME,PATROL_EVENTINFO.FIRSTPICS,PATROL_EVENTINFO.EVENT_DESC,PATROL_EVENTINFO.EVENT_TYPEID  \r\n                        from EVENTINFO left join PATROL_EVENTINFO on EVENTINFO.EVENT_SID = PATROL_EVENTINFO.ID \r\n                        left join PATROLMAN on EVENTINFO.REPORTERID = PATROLMAN.USERID \r\n                        left join PATROL_PHONE on PATROLMAN.PHONE_ID = PATROL_PHONE.PHONE_ID,EVENTTYPE  \r\n                        where EVENTINFO.EVENT_TYPEID = EVENTTYPE.EVENT_TYPEID and EVENTINFO.EVENT_ID = " + safeEventId + " \r\n                        order by EVENTINFO.REPORT_TIME desc";
                if (DBType == "SQLSERVER")
                {
                }
                else if (DBType == "ORACLE")
                {
                    sql = "select  EVENTINFO.PATROLPOSITION,EVENTINFO.REPORTER \"上报人\",EVENTINFO.REPORT_TIME \"上报时间\",PATROL_PHONE.PHONE_NUMBER \"联系电话\", EVENTTYPE.EVENT_TYPE \"事件类型\",EVENTINFO.EVENTDESC \"事件内容\",EVENTINFO.EVENTADDR \"地址\",PATROL_EVENTINFO.PIPEID0,PATROL_EVENTINFO.TABLENAME,PATROL_EVENTINFO.FIRSTPICS,PATROL_EVENTINFO.EVENT_DESC,PATROL_EVENTINFO.EVENT_TYPEID  from EVENTINFO left join PATROL_EVENTINFO on EVENTINFO.EVENT_SID = PATROL_EVENTINFO.ID left join PATROLMAN on EVENTINFO.REPORTERID = PATROLMAN.USERID  left join PATROL_PHONE on PATROLMAN.PHONE_ID = PATROL_PHONE.PHONE_ID,EVENTTYPE   where EVENTINFO.EVENT_TYPEID = EVENTTYPE.EVENT_TYPEID and EVENTINFO.EVENT_ID = " + safeEventId + " order by EVENTINFO.REPORT_TIME desc";
                }
                else
                {
                    result.Say.StatusCode = "1005";
                    result.Say.Message = "仅支持SQLSERVER和ORACLE数据库";
                    return result;
                }

                #region 附加固定字段
                // The configured path may have filled some names or values before it threw, so
                // both lists are reset before the fixed seven names are added.
                result.GetMe.EventField.Clear();
                result.GetMe.EventValue.Clear();
                result.GetMe.EventField.Add("PATROLPOSITION");
                result.GetMe.EventField.Add("上报人");
                result.GetMe.EventField.Add("上报时间");
                result.GetMe.EventField.Add("联系电话");
                result.GetMe.EventField.Add("事件类型");
                result.GetMe.EventField.Add("事件内容");
                result.GetMe.EventField.Add("地址");
                #endregion

                DataTable dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);

                if (dt != null && dt.Rows.Count > 0)
                {
                    // The values are read by alias in the same order as the seven names added
                    // above.
                    result.GetMe.EventValue.Add(dt.Rows[0]["PATROLPOSITION"].ToString());
                    result.GetMe.EventValue.Add(dt.Rows[0]["上报人"].ToString());
                    result.GetMe.EventValue.Add(dt.Rows[0]["上报时间"].ToString());
                    result.GetMe.EventValue.Add(dt.Rows[0]["联系电话"].ToString());
                    result.GetMe.EventValue.Add(dt.Rows[0]["事件类型"].ToString());
                    result.GetMe.EventValue.Add(dt.Rows[0]["事件内容"].ToString());
                    result.GetMe.EventValue.Add(dt.Rows[0]["地址"].ToString());
                    result.GetMe.EquipType = dt.Rows[0]["TABLENAME"].ToString();
                    result.GetMe.EquipCode = dt.Rows[0]["PIPEID0"].ToString();
                    // Pictures follow the same EVENT_TYPEID rules as the configured path: binary
                    // FIRSTPICS for "0" or NULL, and a plain EVENT_DESC list for "1".
                    if (dt.Rows[0]["EVENT_TYPEID"].ToString() == "0" || dt.Rows[0]["EVENT_TYPEID"].ToString() == "")
                    {
                        //事故上报事件才有该字段
                        if (dt.Rows[0]["FIRSTPICS"].ToString() != "")
                        {
                            string pics = GetPicsFromByte((byte[])dt.Rows[0]["FIRSTPICS"], result.GetMe.PicPath);
                            if (!string.IsNullOrWhiteSpace(pics))
                            {
                                string[] picsSplit = pics.Split(',');
                                for (int m = 0; m < picsSplit.Length - 1; m++)
                                {
                                    result.GetMe.Pics.Add(picsSplit[m]);
                                }
                            }
                        }
                    }
                    else if (dt.Rows[0]["EVENT_TYPEID"].ToString() == "1")
                    {
                        //视频巡检才有该字段
                        string pics = dt.Rows[0]["EVENT_DESC"].ToString();
                        if (!string.IsNullOrWhiteSpace(pics))
                        {
                            string[] picsSplit = pics.Split(',');
                            for (int m = 0; m < picsSplit.Length; m++)
                            {
                                result.GetMe.Pics.Add(picsSplit[m]);
                            }
                        }
                    }
                }
            }
            // Marks success after either the configured or the fallback path, before the optional
            // stages run.
            result.Say.StatusCode = "0000";
            #region 如果事件来源是属性检查，需要额外处理属性比对字段信息

            // This is an exact string match on the source name. Only this source gets the
            // attribute comparison rows.
            if(EventSource == "属性审核")
            {
                string auditLayer = "ATTR_AUDIT";
                string auditFieldName = "属性字段,原值,新值";
                string auditFieldAlias = auditFieldName;
                // auditFieldName.Replace turns "a,b,c" into "a,t5.b,t5.c", and the "t5." written
                // before it qualifies the first name. The CTE picks the event with its ATTR_AUDIT
                // rows, then adds case-handling columns from FLOWDOINGCASE by case number and the
                // type name from EVENTTYPE. Only the three audit columns are read below.
                sql = "with temp as(" +
                    "select t1.EVENT_ID, t1.CASENO, t1.EVENT_SOURCE,t1.REPORT_Time,t1.EVENTDESC,t1.EVENTADDR,t1.TEL,t1.REPORTER,t1.PATROLPOSITION,t1.EVENT_TYPEID, t5." + auditFieldName.Replace(",", ",t5.") + " " +
                    ",t2.FIRSTPICS,t2.PIPEID0,t2.TABLENAME from EVENTINFO t1 left join PATROL_EVENTINFO t2 on t1.EVENT_SID = t2.ID" +
                    "  left join " + auditLayer + " t5 on t1.EVENT_ID = t5.EVENT_ID where t1.EVENT_ID = " + safeEventId +
                    ") select t.*,t3.承办意见,t3.承办时间,t4.EVENT_TYPE from temp t left outer join FLOWDOINGCASE t3 on t.CASENO = t3.案件编号 " +
                    "left outer join EVENTTYPE t4 on t.EVENT_TYPEID = t4.EVENT_TYPEID";
                try
                {
                    DataTable temp = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
                    if(temp != null && temp.Rows.Count > 0)
                    {
                    string[] fields = null;
                    string[] aliases = null;
                    // The aliases are the same list as the names, so each CField key is the column
                    // name itself.
                    if(!string.IsNullOrWhiteSpace(auditFieldName) && !string.IsNullOrWhiteSpace(auditFieldAlias))
                    {
                        fields = auditFieldName.Split(',');
                        aliases = auditFieldAlias.Split(',');
                    }
                    // Each returned row adds one key/value per audit column. For example, two
                    // ATTR_AUDIT rows for the event produce six CFields, three per row, in row
                    // order.
                    for(int i = 0;i < temp.Rows.Count; i++)
                    {
                        if(fields != null && fields.Length == aliases.Length)
                        {
                            for (int j = 0; j < fields.Length; j++)
                            {
                                if(fields[j] != "")
                                {
                                    Peldavia.MapGISCitySvr.NewPatrol.EventField item = new EventField();
                                    item.Key = aliases[j];
                                    item.Value = temp.Rows[i][fields[j]].ToString();
                                    result.GetMe.CFields.Add(item);
                                }
                            }
                        }
                    }
                    result.Say.StatusCode = "0000";
                    }
                }
                catch(Exception ep)
                {
                    result.Say.StatusCode = "0001";
                    result.Say.Message = ep.Message;
                }
            }
            #endregion

            #region 获取附件信息
            string error = "";
            // Attachments are looked up only when the table exists and the check reported no
            // error. Otherwise this stage is skipped silently.
            if (DatabaseHelper.PatrolDBInstance.ExistTable("CIV_XJ_FILEINFO", out error) && error == "")
            {
                // Rows whose EXIST is 1 or NULL are included, and only those belonging to event
                // records for this event id.
                sql = "select ID,FK,FILENAME,FILETYPE from CIV_XJ_FILEINFO where (EXIST = 1 or EXIST is null) and FILESRC = 'cityweb_eventinfo' and FK = " + safeEventId;
                DataTable dt_file = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sql, out error);
                // A failed query returns 1004 at once, along with whatever detail has been
                // gathered so far.
                if (dt_file == null || error != "")
                {
                    result.Say.StatusCode = "1004";
                    result.Say.Message = "获取附属文件信息失败";
                    return result;
                }
                string itemPath = AppDomain.CurrentDomain.BaseDirectory;
                // Directory.GetParent on a path ending in a separator returns that same directory.
                // Two calls therefore climb one level: for example, C:\app\svc\ gives C:\app\svc
                // and then C:\app.
                itemPath = Directory.GetParent(Directory.GetParent(itemPath).FullName).FullName;
                // These relative paths are returned to the caller, and only the disk check below
                // combines them with the climbed root.
                string bigImgPath = @"BufFile/OutFiles/UpLoadFiles/" + SyraTix.Util.PathManager.GetPathByFlag("CR_PEBP");
                string soundPath = @"BufFile/OutFiles/UpLoadFiles/" + SyraTix.Util.PathManager.GetPathByFlag("CR_PES");
                for (int i = 0; i < dt_file.Rows.Count; i++)
                {
                    // FILETYPE "1" rows go to BigImg and "2" rows go to Sound. Every other type is
                    // skipped.
                    string type = dt_file.Rows[i]["FILETYPE"].ToString();
                    string dirPath = "";
                    if (type == "1")
                        dirPath = itemPath + @"/" + bigImgPath;
                    else if (type == "2")
                        dirPath = itemPath + @"/" + soundPath;
                    else
                    {
                        continue;
                    }
                    FileInfoBase oneFile = new FileInfoBase();
                    oneFile.FileName = dt_file.Rows[i]["FILENAME"].ToString();
                    // The file is listed whether or not it exists, and Exist 1 or 0 tells the
                    // caller which case applies.
                    if (File.Exists(dirPath + @"/" + oneFile.FileName))
                    {
                        oneFile.Exist = 1;
                    }
                    else
                    {
                        oneFile.Exist = 0;
                    }
                    if (type == "1")
                    {
                        // Rows that repeat both the file name and the existence flag of a listed
                        // image are skipped. The sound list below is filtered the same way.
                        FileInfoBase fileOne = result.GetMe.BigImg.FileNames.FirstOrDefault(k => (k.Exist == oneFile.Exist) && (k.FileName == oneFile.FileName));
                        if (fileOne != null)
                        {
                            continue;
                        }
                        else
                        {
                            result.GetMe.BigImg.FileNames.Add(oneFile);
                        }
                    }
                    else if (type == "2")
                    {
                        FileInfoBase fileOne = result.GetMe.Sound.FileNames.FirstOrDefault(k => (k.Exist == oneFile.Exist) && (k.FileName == oneFile.FileName));
                        if (fileOne != null)
                        {
                            continue;
                        }
                        else
                        {
                            result.GetMe.Sound.FileNames.Add(oneFile);
                        }
                    }
                    else
                    {
                        continue;
                    }
                }
                // The relative folders are set even when no files were found.
                result.GetMe.BigImg.FilePath = bigImgPath;
                result.GetMe.Sound.FilePath = soundPath;
                // This overwrites any earlier status, including 0001 from the audit stage.
                result.Say.StatusCode = "0000";
            }
            #endregion

            // Reached after the main or fallback path, with the optional audit and attachment
            // stages applied when they ran.
            return result;
        }
    }
}
