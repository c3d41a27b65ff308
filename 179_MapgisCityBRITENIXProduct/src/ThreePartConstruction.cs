/*
 * Reads and writes third-party construction projects in CIV_THREEPART_CONSTRUCTION and their
 * follow-up records in CIV_THREEPART_CONSTUCTION_FOLLOW. It builds SQL text by concatenation and
 * runs it through DatabaseHelper.Instance, passing free text through ToSqlText and ids through
 * ToSqlNumber. Form controls are filtered against two fixed name lists to build either an
 * event-report payload, which CreatNumber prefixes with a daily sequence number counted from
 * stored reports, or a follow-up payload. Every listing and detail query reads only rows with
 * 是否存在=1 and wraps them into entities inside a result object that ends with Success or Exception.
 * FollowReport changes the project's state first and then inserts the follow row that later feeds
 * the follow lists and followCount.
 */
using MapgisCity_WorkFlowForm.Code.Entity.GD;
using Robot;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace MapgisCity_BRITENIX_Product
{
    /// <summary>
    /// 工程施工管理
    /// </summary>
    public class ThreePartConstruction
    {
        /// <summary>
        /// 三方施工事件上报需要的字段
        /// </summary>
        private static string[] threePartAllData = new string[] { "工程基本情况", "建设方", "甲方代表", "甲方联系电话", "施工地点", "施工方", "施工代表", "施工代表联系电话", "工程名称", "事件地址", "受影响区域", "发现时间", "开工日期", "完工日期", "工程状态", "上报人", "上报人ID", "上报人电话", "备注", "坐标", "照片", "上报时间", "处置部门" };

        /// <summary>
        /// 需要跟进的字段
        /// </summary>
        private static string[] followFiled = new string[] { "工作联系单编号", "保护协议编号", "图纸发放", "喷漆标志", "插旗", "现场交底", "工程状态", "上报人", "上报人ID", "照片", "备注" };

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string ToSqlText(string value)
        {
            // Doubles each single quote so the value can sit inside a '...' SQL literal, e.g.
            // O'Neil becomes O''Neil; a null stays null, which concatenation and string.Format
            // both render as empty text.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 校验SQL中的数字参数，非数字时返回NULL
        /// </summary>
        private static string ToSqlNumber(string value)
        {
            // The result is placed unquoted in SQL, so only a parsed integer or the keyword NULL
            // can reach the query text.
            long number;
            // Trims before parsing, so " 42 " yields "42", while "12a", "" or a value beyond the
            // long range yields "NULL"; a comparison such as ID=NULL matches no rows, so such
            // input gives empty results rather than an error.
            if (value != null && long.TryParse(value.Trim(), out number))
            {
                return number.ToString();
            }
            return "NULL";
        }

        /// <summary>
        /// 构造表单控件对象
        /// </summary>
        public static MapgisCity_WorkFlowForm.Code.Entity.GD.GDControlBase getGDControlBase(string name, string value)
        {
            // Only Name and Value are set; GetThreePartData uses this to add the generated event
            // number as one more control.
            return new MapgisCity_WorkFlowForm.Code.Entity.GD.GDControlBase() { Name = name, Value = value };
        }

        /// <summary>
        /// 根据工程上报管理（派发转主体）表单数据，获取三方施工事件上报封装对象
        /// </summary>
        /// <param name="controls">工程上报管理表单数据</param>
        /// <returns></returns>
        public static List<MapgisCity_WorkFlowForm.Code.Entity.GD.GDControlBase> GetThreePartData(List<MapgisCity_WorkFlowForm.Code.Entity.GD.GDControlBase> controls)
        {
            List<MapgisCity_WorkFlowForm.Code.Entity.GD.GDControlBase> controlBases = new List<MapgisCity_WorkFlowForm.Code.Entity.GD.GDControlBase>();
            if (controls != null)
            {
                // The event number is always the first entry and is generated only when controls
                // is non-null, so a null input skips the database count and returns an empty list.
                controlBases.Add(getGDControlBase("事件编号", CreatNumber()));
                for (int i = 0; i < controls.Count; i++)
                {                 
                    // Exact name match against threePartAllData; controls not in that list, such
                    // as the follow-only fields 插旗 or 现场交底, are dropped, while input order and
                    // duplicate names are kept.
                    if (threePartAllData.Contains( controls[i].Name))
                    {
                        controlBases.Add(controls[i]);
                    }
                }
            }
            return controlBases;
        }

        /// <summary>
        /// 生成单号
        /// </summary>       
        public static  string CreatNumber()
        {
            // The number is "SG", then the eight date digits, then a zero-padded sequence built
            // below.
            string date = "SG" + DateTime.Now.ToString("yyyyMMdd");
            // The counting window runs from midnight today up to the current second, with both
            // ends inclusive in the query.
            string start = DateTime.Now.ToString("yyyy-MM-dd") + " 00:00:00";
            string end= DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // Adding one makes the first report of the day number 1; the sequence comes from how
            // many stored rows have a 上报时间 inside today's window, so it depends on that column
            // being filled when reports are saved.
            int count = 1+ Convert.ToInt32( DatabaseHelper.Instance.ExecuteScalar("select count(*) from [CIV_THREEPART_CONSTRUCTION] where [上报时间]>='" + start+"' and 上报时间<='"+end+"'"));        
           string lenght = "";
                // Pads to three digits: count 7 gives "007", 42 gives "042", 123 gives "123"; from
                // 1000 on nothing is cut, so the suffix grows to four or more digits.
                if (count / 10 == 0)
                {
                    lenght = "00" + count;
                }
                else if (count / 100 == 0)
                {
                    lenght = "0" + count;
                }
                else
                {
                    lenght = ""+count;
                }
                date = date + lenght;
            return date;
        }

        /// <summary>
        /// 根据工程上报管理（派发转主体）表单数据，获取需要跟进的内容
        /// </summary>
        /// <param name="controls"></param>
        /// <returns></returns>
        public static List<MapgisCity_WorkFlowForm.Code.Entity.GD.GDControlBase> GetFollowFiled(List<MapgisCity_WorkFlowForm.Code.Entity.GD.GDControlBase> controls)
        {
            List<MapgisCity_WorkFlowForm.Code.Entity.GD.GDControlBase> controlBases = new List<MapgisCity_WorkFlowForm.Code.Entity.GD.GDControlBase>();
            if (controls != null)
            {
                for (int i = 0; i < controls.Count; i++)
                {
                    // Same filtering as GetThreePartData but against followFiled; no event number
                    // is added, and the follow time is not in the list because FollowReport stamps
                    // it itself.
                    if (followFiled.Contains(controls[i].Name))
                    {
                        controlBases.Add(controls[i]);
                    }
                }
            }
            return controlBases;
        }

        #region 三方施工事件上报
        /// <summary>
        /// 获取三方施工事件列表[通过工程状态、用户ID、上报人名称、事件名称模糊查询；按照上报时间倒序排序]
        /// </summary>
        /// <param name="uid">用户ID</param>
        /// <param name="type">工程状态</param>
        /// <param name="startTime">上报开始时间</param>
        /// <param name="endTime">上报结束时间</param>
        /// <param name="startIndex">请求当前页第一条在总数据的中的rank值</param>
        /// <param name="endIndex">请求当前页最后一条在总数据的中的rank值</param>
        /// <param name="key">工程名称、施工地点模糊查询条件</param>
        /// <param name="reportName">上报人姓名模糊查询条件</param>
        /// <returns></returns>
        public static ResultData<ThreePartConstructionEntity> FetchConstructList(string uid, string type, string startTime, string endTime, int startIndex, int endIndex, string key, string reportName)
        {
            ResultData<ThreePartConstructionEntity> result = new ResultData<ThreePartConstructionEntity>();
            try
            {
                string errorMsg = "";
                string usernameSql = "";//根据上报人名称模糊查询
                string keySql = "";//根据工程名称、施工地点模糊查询
                string startTimeSql = "";
                string endTimeSql = "";
                //根据用户ID
                string userIDSql = "";
                //根据工程状态
                string stateSql = "";
                //根据请求当前页第一条在总数据的中的rank值、请求当前页最后一条在总数据的中的rank值
                string rankSql = " temp.rank0 between " + startIndex + " and " + endIndex;
                // Each optional filter below is an " and ..." fragment that stays empty when its
                // input is missing, so the inner WHERE can always start with 是否存在=1.
                if (!string.IsNullOrEmpty(type))
                {
                    stateSql = " and [工程状态]= '" + ToSqlText(type) + "' ";
                }
                if (!string.IsNullOrEmpty(reportName))
                {
                    usernameSql = " and [上报人] like '%" + ToSqlText(reportName) + "%' ";
                }
                // The literal text "null" is treated as absent; a non-numeric uid becomes NULL
                // through ToSqlNumber and the list comes back empty.
                if (!string.IsNullOrEmpty(uid) && uid != "null")
                {
                    userIDSql = " and [上报人ID]= " + ToSqlNumber(uid) + " ";
                }
                if (!string.IsNullOrEmpty(key) && key != "null")
                {
                    keySql = " and ([工程名称] like '%" + ToSqlText(key) + "%' or [施工地点] like '%" + ToSqlText(key) + "%') ";
                }
                if (!string.IsNullOrEmpty(startTime) && startTime != "null")
                {
                    startTimeSql = " and [上报时间]>= '" + ToSqlText(startTime) + "' ";
                }
                if (!string.IsNullOrEmpty(endTime) && endTime != "null")
                {
                    endTimeSql = " and [上报时间]<= '" + ToSqlText(endTime) + "' ";
                }
                //按照上报时间倒序排序
                string sql = @"select temp.*,(select count(*) from CIV_THREEPART_CONSTUCTION_FOLLOW where 是否存在=1 and [CONSTRUCTIONID]=temp.ID) as followCount
                           from (select *,  ROW_NUMBER() OVER (ORDER BY [上报时间] desc) as rank0 from [CIV_THREEPART_CONSTRUCTION] where 是否存在=1 " + stateSql + userIDSql + startTimeSql + endTimeSql + keySql + usernameSql + ") as temp where " + rankSql;
                // The inner query applies the filters first and then numbers the remaining rows
                // newest first, so ranks count only matching rows; ROW_NUMBER starts at 1 and
                // BETWEEN is inclusive, so startIndex 11 and endIndex 20 return the second page of
                // ten. The correlated subquery adds each project's count of live follow rows as
                // followCount.
                System.Data.DataTable dtResult = DatabaseHelper.Instance.ExecuteDataTable(sql, out errorMsg);
                // A query error marks the result as an exception and returns it without
                // calling Success.
                if (!string.IsNullOrEmpty(errorMsg))
                {
                    result.Exception(new Exception(errorMsg));
                    return result;
                }
                if (dtResult != null)
                {
                    for (int i = 0; i < dtResult.Rows.Count; i++)
                    {
                        System.Data.DataRow row = dtResult.Rows[i];
                        ThreePartConstructionEntity infoEx = new  ThreePartConstructionEntity();
                        // Convert.ToInt32 throws on a missing or non-numeric ID, which lands in
                        // the catch and turns the whole call into an Exception result.
                        infoEx.ID = Convert.ToInt32(row["ID"]);
                        // Convert.ToString turns a DBNull column into an empty string, so null
                        // database fields reach the entity as "" instead of null.
                        infoEx.eventNum = Convert.ToString(row["事件编号"]);
                        infoEx.constructBaseInfo = Convert.ToString(row["工程基本情况"]);
                        infoEx.buildPart = Convert.ToString(row["建设方"]);
                        infoEx.partA = Convert.ToString(row["甲方代表"]);
                        infoEx.partATel = Convert.ToString(row["甲方联系电话"]);
                        infoEx.constructPart = Convert.ToString(row["施工方"]);
                        infoEx.constructPartRepresent = Convert.ToString(row["施工代表"]);
                        infoEx.constructPartRepresentTel = Convert.ToString(row["施工代表联系电话"]);
                        infoEx.pojName = Convert.ToString(row["工程名称"]);
                        infoEx.address = Convert.ToString(row["施工地点"]);
                        infoEx.effectArea = Convert.ToString(row["受影响区域"]);
                        infoEx.findTime = Convert.ToString(row["发现时间"]);
                        infoEx.startTime = Convert.ToString(row["开工日期"]);
                        infoEx.doneTime = Convert.ToString(row["完工日期"]);
                        infoEx.state = Convert.ToString(row["工程状态"]);
                        infoEx.reportName = Convert.ToString(row["上报人"]);
                        infoEx.reportTel = Convert.ToString(row["上报人电话"]);
                        infoEx.remark = Convert.ToString(row["备注"]);
                        infoEx.coordinate = Convert.ToString(row["坐标"]);
                        infoEx.imagesUrl = Convert.ToString(row["照片"]);
                        infoEx.reportTime = Convert.ToString(row["上报时间"]);
                        infoEx.handDepartment = Convert.ToString(row["处置部门"]);
                        //返回跟进记录总数
                        infoEx.followCount = Convert.ToString(row["followCount"]);                       
                        result.DataList.Add(infoEx);
                    }
                }
                // Reached even when no row matched, so an empty DataList is still a success.
                result.Success();
            }
            catch (Exception ex)
            {
                result.Exception(ex);
            }
            return result;
        }
        /// <summary>
        /// 工程列表
        /// </summary>
        /// <param name="departID">机构ID</param>
        /// <param name="userID">用户ID</param>
        /// <param name="state">工程状态</param>
        /// <param name="key">模糊查询关键字</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        public static ResultData<ConstructionBaseEntity> FetchConstructBaseList(string departID, string userID, string state,string key,string startTime, string endTime)
        {
            ResultData<ConstructionBaseEntity> result = new ResultData<ConstructionBaseEntity>();
            try
            {
                // Maps the numeric state code to the stored text; "0", any unknown code and null
                // all mean no state filter.
                switch (state)
                {
                    case "0":
                        state = "";//不限
                        break;
                    case "1":
                        state = "未完工";      
                        break;
                    case "2":
                        state = "暂停";      
                        break;
                    case "3":
                        state = "已完工";                      
                        break;
                    default:
                        state = "";//不限
                        break;
                }
                string condition = "是否存在=1";
                // With no state filter this becomes like '%%', which matches every non-null state
                // but still excludes rows whose 工程状态 is NULL; state is one of the fixed values
                // above, so it is not escaped.
                condition += "  and  工程状态 like '%" + state + "%'";
                // A user filter takes precedence and the department filter is then ignored; "0" or
                // blank means no filter for either.
                if (!string.IsNullOrWhiteSpace(userID) && userID != "0")
                {
                    condition = condition + " and 上报人ID=" + ToSqlNumber(userID) + "";
                }
                else if (!string.IsNullOrWhiteSpace(departID) && departID != "0")
                {
                 // Restricts to reporters who hold a role in the given 机构ID, via the FLOW_USERS
                 // and FLOW_USER_ROLE join.
                 condition = condition + " and 上报人ID in (SELECT a.用户ID FROM  FLOW_USERS a,FLOW_USER_ROLE b WHERE  a.用户ID = b.用户ID AND b.机构ID =" + ToSqlNumber(departID) + ")";
                }
                if (!string.IsNullOrWhiteSpace(key))
                {
                    condition = condition + " and (工程名称 like '%"+ToSqlText(key)+"%'  or  施工地点  like '%"+ToSqlText(key)+"%')";               
                }
                 if (!string.IsNullOrWhiteSpace(startTime))
                {
                    condition = condition + " and 上报时间>= '"+ ToSqlText(startTime) + "' ";             
                }
                 if (!string.IsNullOrWhiteSpace(endTime))
                {
                    condition = condition + " and 上报时间<= '" + ToSqlText(endTime) + "' ";                
                }

                // No paging here: every matching row is returned, ordered by 发现时间 ascending.
                string sql = string.Format(@"select * from CIV_THREEPART_CONSTRUCTION where {0} order by 发现时间", condition);
                System.Data.DataTable dtResult = DatabaseHelper.Instance.ExecuteDataTable(sql);
                // The entity carries fewer fields than in FetchConstructList; contact data, photos
                // and department are not read.
                if (dtResult != null && dtResult.Rows.Count > 0)
                {
                    for (int i = 0; i < dtResult.Rows.Count; i++)
                    {                      
                        ConstructionBaseEntity baseEntity = new ConstructionBaseEntity();
                        baseEntity.ID = Convert.ToInt32(dtResult.Rows[i]["ID"].ToString());
                        baseEntity.eventNum = dtResult.Rows[i]["事件编号"].ToString();
                        baseEntity.state = dtResult.Rows[i]["工程状态"].ToString();
                        baseEntity.reportTime = dtResult.Rows[i]["上报时间"].ToString();                    
                        baseEntity.pojName = dtResult.Rows[i]["工程名称"].ToString();
                        baseEntity.address = dtResult.Rows[i]["施工地点"].ToString();
                        baseEntity.findTime = dtResult.Rows[i]["发现时间"].ToString();
                        baseEntity.startTime = dtResult.Rows[i]["开工日期"].ToString();
                        baseEntity.doneTime = dtResult.Rows[i]["完工日期"].ToString();
                        baseEntity.reportName = dtResult.Rows[i]["上报人"].ToString();
                        baseEntity.remark = dtResult.Rows[i]["备注"].ToString();
                        baseEntity.coordinate = dtResult.Rows[i]["坐标"].ToString();
                        result.DataList.Add(baseEntity);
                    }
                }
                result.Success();
            }
            catch (Exception ex)
            {
                result.Exception(ex);
            }
            return result;
        }

        /// <summary>
        /// 工程详细页
        /// </summary>
        /// <returns></returns>
        public static ConstructionDetailResult GetConstructionDetaiByID(string id)
        {
            ConstructionDetailResult result = new ConstructionDetailResult();
            try
            {
                // A non-numeric id becomes ID=NULL, which finds nothing and leads to the -200
                // branch below.
                string sql = string.Format(@"select * from CIV_THREEPART_CONSTRUCTION where 是否存在=1  and  ID={0}", ToSqlNumber(id));
                System.Data.DataTable dtResult = DatabaseHelper.Instance.ExecuteDataTable(sql);
                if (dtResult != null && dtResult.Rows.Count > 0)
                {
                    // Only the first row is used.
                    result.entity.ID = Convert.ToInt32(dtResult.Rows[0]["ID"].ToString());
                    result.entity.eventNum = dtResult.Rows[0]["事件编号"].ToString();
                    result.entity.constructBaseInfo = dtResult.Rows[0]["工程基本情况"].ToString();
                    result.entity.buildPart = dtResult.Rows[0]["建设方"].ToString();
                    result.entity.partA = dtResult.Rows[0]["甲方代表"].ToString();
                    result.entity.partATel = dtResult.Rows[0]["甲方联系电话"].ToString();
                    result.entity.constructPart = dtResult.Rows[0]["施工方"].ToString();
                    result.entity.constructPartRepresent = dtResult.Rows[0]["施工代表"].ToString();
                    result.entity.constructPartRepresentTel = dtResult.Rows[0]["施工代表联系电话"].ToString();
                    result.entity.pojName = dtResult.Rows[0]["工程名称"].ToString();
                    result.entity.address = dtResult.Rows[0]["施工地点"].ToString();
                    result.entity.effectArea = dtResult.Rows[0]["受影响区域"].ToString();
                    result.entity.findTime = dtResult.Rows[0]["发现时间"].ToString();
                    result.entity.startTime = dtResult.Rows[0]["开工日期"].ToString();
                    result.entity.doneTime = dtResult.Rows[0]["完工日期"].ToString();
                    result.entity.state = dtResult.Rows[0]["工程状态"].ToString();
                    result.entity.reportName = dtResult.Rows[0]["上报人"].ToString();
                    result.entity.reportTel = dtResult.Rows[0]["上报人电话"].ToString();
                    result.entity.remark = dtResult.Rows[0]["备注"].ToString();
                    result.entity.coordinate = dtResult.Rows[0]["坐标"].ToString();
                    result.entity.imagesUrl = dtResult.Rows[0]["照片"].ToString();
                    result.entity.reportTime = dtResult.Rows[0]["上报时间"].ToString();
                    result.entity.handDepartment = dtResult.Rows[0]["处置部门"].ToString();
                }
                else
                {
                    // No row gives code -200 and a message, returning before Success so the code
                    // is not overwritten.
                    result.ResultCode = -200;
                    result.ResultMessage = "查询数据为空" ;
                    return result;
                }
                result.Success();
            }
            catch (Exception ex)
            {
                result.Exception(ex);
            }
            return result;
        } 
        
        /// <summary>
        /// 工程跟进详细信息
        /// </summary>
        /// <returns></returns>
        public static ResultData<ConstructionFollowEntity> GetConstructFollowList(string constructionID,string startTime, string endTime)
        {
            ResultData<ConstructionFollowEntity> result = new ResultData<ConstructionFollowEntity>();
            try
            {
                string condition = "是否存在=1";
                // A non-numeric constructionID becomes NULL, so the call succeeds with an empty
                // list.
                condition = condition + "  and CONSTRUCTIONID="+ ToSqlNumber(constructionID);
                 if (!string.IsNullOrWhiteSpace(startTime))
                {
                    condition = condition + " and 跟进时间>= '" + ToSqlText(startTime) + "' ";
                }
                if (!string.IsNullOrWhiteSpace(endTime))
                {
                    condition = condition + " and 跟进时间<= '" + ToSqlText(endTime) + "' ";                
                }
                // Oldest follow-up first; GetConstructLastFollow uses the opposite order to pick
                // the newest.
                string sql = string.Format(@"select * from CIV_THREEPART_CONSTUCTION_FOLLOW where {0}  order by 跟进时间", condition);
                var dtResult = DatabaseHelper.Instance.ExecuteDataTable(sql);
                if (dtResult != null && dtResult.Rows.Count > 0)
                {
                    for (int i = 0; i < dtResult.Rows.Count; i++)
                    {
                        ConstructionFollowEntity followEntity = new ConstructionFollowEntity();
                        followEntity.ID = dtResult.Rows[i]["ID"].ToString();
                        followEntity.CONSTRUCTIONID = dtResult.Rows[i]["CONSTRUCTIONID"].ToString();
                        followEntity.GZLXDBH = dtResult.Rows[i]["工作联系单编号"].ToString();
                        followEntity.BHXYBH = dtResult.Rows[i]["保护协议编号"].ToString();
                        followEntity.TZFF = dtResult.Rows[i]["图纸发放"].ToString();
                        followEntity.PQBZ = dtResult.Rows[i]["喷漆标志"].ToString();
                        followEntity.CQ = dtResult.Rows[i]["插旗"].ToString();
                        followEntity.XCJD = dtResult.Rows[i]["现场交底"].ToString();
                        followEntity.GJSJ = dtResult.Rows[i]["跟进时间"].ToString();
                        followEntity.state = dtResult.Rows[i]["工程状态"].ToString();
                        followEntity.BZ = dtResult.Rows[i]["备注"].ToString();
                        followEntity.SBRID = dtResult.Rows[i]["上报人ID"].ToString();
                        followEntity.SBR = dtResult.Rows[i]["上报人"].ToString();
                        followEntity.IMAGE = dtResult.Rows[i]["照片"].ToString();
                        result.DataList.Add(followEntity);
                    }
                }
               result.Success();
            }
           catch (Exception ex)
           {
               result.Exception(ex);
           }
            return result;
        }
        /// <summary>
        /// 工程跟进
        /// </summary>
        /// <param name="followEntity">工程跟进实体</param>
        /// <returns></returns>
        public static ResultWithoutData FollowReport(ConstructionFollowEntity followEntity)
        {
            ResultWithoutData result = new ResultWithoutData();
            // This message is reported when followEntity is null, because the method then falls
            // through to the final Exception.
            string errorMsg = "非法跟进";
            try
            {
                if (followEntity != null)
                {
                    //获取点击完工前工程的状态，如果原来的状态是已完工，则到此就返回success
                    var oldState= Convert.ToString(DatabaseHelper.Instance.ExecuteScalar("select 工程状态 from CIV_THREEPART_CONSTRUCTION where ID=" + ToSqlNumber(followEntity.CONSTRUCTIONID)));
                    // A completed project is left untouched: the call reports success without
                    // updating it or inserting a follow row. An unknown project id yields "" here,
                    // so processing continues and the update below matches no row.
                    if (oldState=="已完工")
                    {
                        result.Success();
                        return result;
                    }               
                    // Placeholder {0} is unquoted so the default "NULL" clears 完工日期 whenever the
                    // new state is not 已完工.
                    string sqlUpdate = "update [CIV_THREEPART_CONSTRUCTION] set [完工日期]={0},[工程状态]='{1}' where ID={2}";
                    //工程状态修改为已完工，则施工完工日期也修改为现在的时间
                    var doneTime = "NULL";
                    if(followEntity.state=="已完工"){                        
                        // The completion time is written in the current culture's default DateTime
                        // format, so the quoted form of the update is used.
                        doneTime= DateTime.Now.ToLocalTime().ToString();
                        sqlUpdate = "update [CIV_THREEPART_CONSTRUCTION] set [完工日期]='{0}',[工程状态]='{1}' where ID={2}";
                    }
                    //修改工程状态
                    int upNumber = DatabaseHelper.Instance.ExecuteNonQuery(string.Format(sqlUpdate, doneTime, ToSqlText(followEntity.state), ToSqlNumber(followEntity.CONSTRUCTIONID)));
                    //插入到工程跟进表
                    string sql = @"INSERT INTO [CIV_THREEPART_CONSTUCTION_FOLLOW] ([CONSTRUCTIONID],[工作联系单编号],[保护协议编号] ,[图纸发放] ,[喷漆标志],[插旗] ,[现场交底],[跟进时间] ,[照片],[工程状态],[备注] ,[上报人ID],[上报人],[是否存在]) VALUES({0},'{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}','{11}','{12}',1)";
                    // Success needs the insert count above zero, the update count above zero and
                    // an empty errorMsg from the insert. The follow time {7} is the current time
                    // formatted by string.Format, and 上报人ID is stored through a quoted text
                    // literal.
                    if (DatabaseHelper.Instance.ExecuteNonQuery(string.Format(sql, ToSqlNumber(followEntity.CONSTRUCTIONID), ToSqlText(followEntity.GZLXDBH), ToSqlText(followEntity.BHXYBH), ToSqlText(followEntity.TZFF), ToSqlText(followEntity.PQBZ), ToSqlText(followEntity.CQ), ToSqlText(followEntity.XCJD), DateTime.Now.ToLocalTime(), ToSqlText(followEntity.IMAGE), ToSqlText(followEntity.state), ToSqlText(followEntity.BZ), ToSqlText(followEntity.SBRID), ToSqlText(followEntity.SBR)), out errorMsg) > 0 && upNumber>0 && string.IsNullOrEmpty(errorMsg))
                    {
                        result.Success();
                        return result;
                    }   
                }  
            }
            catch (Exception ex)
            {
                // The exception message replaces any earlier message so that it is what the caller
                // sees.
                errorMsg = ex.Message;
            }
            // Every path that did not return early ends here, carrying "非法跟进", the insert's error
            // text or the caught exception's message.
            result.Exception(new Exception(errorMsg));
            return result;
        }

        /// <summary>
        /// 获取工程最新的一条跟进记录
        /// </summary>
        /// <returns></returns>
        public static ResultData<ConstructionFollowEntity> GetConstructLastFollow(string constructID)
        {
            ResultData<ConstructionFollowEntity> result = new ResultData<ConstructionFollowEntity>();
            try
            {
                string condition = "是否存在=1 and CONSTRUCTIONID=" + ToSqlNumber(constructID);
                // top(1) with descending 跟进时间 keeps only the newest live follow row, so the loop
                // below runs at most once.
                string sql = string.Format(@"select top(1) * from CIV_THREEPART_CONSTUCTION_FOLLOW where {0} order by 跟进时间 DESC", condition);
                var dtResult = DatabaseHelper.Instance.ExecuteDataTable(sql);
                if (dtResult != null && dtResult.Rows.Count > 0)
                {
                    for (int i = 0; i < dtResult.Rows.Count; i++)
                    {
                        // Only the follow content, time and state are copied; ID, CONSTRUCTIONID,
                        // reporter and photo fields stay unset in this result.
                        ConstructionFollowEntity followEntity = new ConstructionFollowEntity();                       
                        followEntity.GZLXDBH = dtResult.Rows[i]["工作联系单编号"].ToString();
                        followEntity.BHXYBH = dtResult.Rows[i]["保护协议编号"].ToString();
                        followEntity.TZFF = dtResult.Rows[i]["图纸发放"].ToString();
                        followEntity.PQBZ = dtResult.Rows[i]["喷漆标志"].ToString();
                        followEntity.CQ = dtResult.Rows[i]["插旗"].ToString();
                        followEntity.XCJD = dtResult.Rows[i]["现场交底"].ToString();
                        followEntity.GJSJ = dtResult.Rows[i]["跟进时间"].ToString();
                        followEntity.state = dtResult.Rows[i]["工程状态"].ToString();
                        followEntity.BZ = dtResult.Rows[i]["备注"].ToString();
                        result.DataList.Add(followEntity);
                    }
                }
                // A project with no follow rows still gives Success with an empty DataList.
                result.Success();
            }
            catch (Exception ex)
            {
                result.Exception(ex);
            }
            return result;
        }

        #endregion
    }
}
