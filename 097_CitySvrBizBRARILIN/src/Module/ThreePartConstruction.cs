/*
 * Builds and reads records of third-party construction works and their follow-ups in
 * CIV_THREEPART_CONSTRUCTION and CIV_THREEPART_CONSTUCTION_FOLLOW through DatabaseHelper.Instance.
 * Every SQL statement is composed as text, and user values pass through SqlText first.
 * GetThreePartData and GetFollowFiled keep only incoming form controls whose names are in the two
 * static lists, and the first also adds a 事件编号 generated by CreatNumber. The Fetch and Get methods
 * query rows with 是否存在=1, copy columns onto entity fields and return result objects marked Success
 * or Exception instead of throwing. FollowReport updates the parent work's 工程状态 and 完工日期, then
 * inserts the follow row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Robot;
using CityServer.Lawer;
using MapgisCity_WorkFlowForm.Code.Entity.GD;
using System.Data;
using CitySvr_Biz_BRARILIN.Entity;

namespace CitySvr_Biz_BRARILIN.Module
{
    public class ThreePartConstruction
    {
        /// <summary>
        /// Control names that GetThreePartData keeps when building a new work record; any other
        /// name is dropped, including an incoming 事件编号, so the generated one is the only 事件编号
        /// passed on.
        /// </summary>
        static string[] threePartAllData = { "工程基本情况", "建设方", "甲方代表", "甲方联系电话", "施工地点", "施工方", "施工代表", "施工代表联系电话", "工程名称", "事件地址", "受影响区域", "发现时间", "开工日期", "完工日期", "工程状态", "上报人", "上报人ID", "上报人电话", "备注", "坐标", "照片", "上报时间", "处置部门"
       };
        /// <summary>
        /// Control names that GetFollowFiled keeps for a follow-up; 工程状态, 上报人, 上报人ID, 照片 and 备注
        /// appear in both lists.
        /// </summary>
        static string[] followFiled = new string[] { "工作联系单编号", "保护协议编号", "图纸发放", "喷漆标志", "插旗", "现场交底", "工程状态", "上报人", "上报人ID", "照片", "备注"
       };

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(string value)
        {
            // Doubling each single quote keeps the value inside its quoted SQL literal, e.g.
            // O'Neil becomes O''Neil; null is returned as null, which concatenation and
            // String.Format then write as nothing.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Pairs a name with a value as one form control, used here to add the generated 事件编号.
        /// </summary>
        public static GDControlBase getGDControlBase(string name, string value)
        {
            GDControlBase gdBase = new GDControlBase()
            {
                Name = name,
                Value = value
            };

            return gdBase;
        }

        /// <summary>
        /// 创建新的三方施工信息
        /// </summary>
        /// <param name="controls"></param>
        /// <returns></returns>
        public static List<GDControlBase> GetThreePartData(List<GDControlBase> controls)
        {
            List<GDControlBase> listPathBase = new List<GDControlBase>();
            // Null input returns an empty list and skips CreatNumber, so no count query runs.
            if (controls != null)
            {
                // The generated number always comes first, then the kept controls in their input
                // order; repeated names are all kept.
                listPathBase.Add(getGDControlBase("事件编号", CreatNumber()));
                for (int i = 0; i < controls.Count; i++)
                {
                    if (threePartAllData.Contains(controls[i].Name))
                    {
                        listPathBase.Add(controls[i]);
                    }
                }
            }
            return listPathBase;
        }
        public static string CreatNumber()
        {
            // The number is SG, then the current date as yyyyMMdd, then the day's sequence padded
            // to three digits.
            string k = "SG" + DateTime.Now.ToString("yyyyMMdd");
            string startTime = DateTime.Now.ToString("yyyy-MM-dd") + " 00:00:00";
            string endTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // The sequence is one more than the number of rows whose 上报时间 lies between today's
            // midnight and now, whatever their 是否存在; e.g. 4 such rows give 5.
            int count = 1 + Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar("select count(*) from [CIV_THREEPART_CONSTRUCTION] where [上报时间]>='" + startTime + "' and 上报时间<='" + endTime + "'"));
            string num = "";
            // count is at least 1, so count / 10 == 0 means 1 to 9: 5 becomes 005, 12 becomes 012,
            // and from 100 on no padding is added, so 1000 gives four digits.
            if (count / 10 == 0)
            {
                num = "00" + count;
            }
            else
            {
                if (count / 100 == 0)
                {
                    num = "0" + count;
                }
                else
                {
                    num = "" + count;
                }
            }
            return k + num;
        }

        /// <summary>
        /// 获取跟进信息
        /// </summary>
        /// <param name="controls"></param>
        /// <returns></returns>
        public static List<GDControlBase> GetFollowFiled(List<GDControlBase> controls)
        {
            List<GDControlBase> listPathBase = new List<GDControlBase>();
            // Keeps only controls named in followFiled, in input order; null input returns an
            // empty list rather than null.
            if (controls != null)
            {
                for (int i = 0; i < controls.Count; i++)
                {
                    if (followFiled.Contains(controls[i].Name))
                    {
                        listPathBase.Add(controls[i]);
                    }
                }
            }
            return listPathBase;
        }


        /// <summary>
        ///  获取三方施工数据列表
        /// </summary>
        /// <param name="uid">发现人ID</param>
        /// <param name="type">类型</param>
        /// <param name="startTime">收集时间（起始）</param>
        /// <param name="endTime">收集时间（截止）</param>
        /// <param name="startIndex">开始</param>
        /// <param name="endIndex">截至</param>
        /// <param name="key">关键字</param>
        /// <returns></returns>
        public static ResultData<ThreePartConstructionEntity> FetchConstructList(string uid, string type, string startTime, string endTime, int startIndex, int endIndex, string key,string reportName)
        {
            ResultData<ThreePartConstructionEntity> rd = new ResultData<ThreePartConstructionEntity>();
            try
            {
                string msg;
                string userSQL = "";
                string keyswhereSQL = "";
                string typeSQL = "";
                string startTimeSql = "";
                string endTimeSql = "";
                // 是否进行根据上报人id显示（工作流查询获取 list 时需要 ）
                string isUID = "";
                // ROW_NUMBER starts at 1 and between is inclusive, so startIndex 1 and endIndex 10
                // give the first ten rows and 11 to 20 the next page.
                string indexSQL = " temp.rank0 between " + startIndex + " and " + endIndex;

                // type and reportName are skipped only when empty, while uid, key and the two
                // times are also skipped when they hold the literal text null.
                if (!String.IsNullOrEmpty(type))
                {
                    typeSQL = " and [工程状态]= '" + SqlText(type) + "' ";
                }
                if (!String.IsNullOrEmpty(reportName))
                {
                    // reportName matches any 上报人 that contains it.
                    userSQL = " and [上报人] like '%"+ SqlText(reportName) + "%' ";
                }
                if (!String.IsNullOrEmpty(uid)&&uid!="null")
                {
                    isUID = " and [上报人ID]= '" + SqlText(uid) + "' ";
                }
                if (!String.IsNullOrEmpty(key) && key != "null")
                {
                    // The keyword matches either 工程名称 or 施工地点 as a substring.
                    keyswhereSQL = " and ([工程名称] like '%" + SqlText(key) + "%' or [施工地点] like '%" + SqlText(key) + "%') ";
                }
                if (!String.IsNullOrEmpty(startTime) && startTime != "null")
                {
                    // Both time bounds are inclusive, and the strings reach SQL as written, so
                    // their format must be one the database can compare with 上报时间.
                    startTimeSql = " and [上报时间]>= '" + SqlText(startTime) + "' ";
                }
                if (!String.IsNullOrEmpty(endTime) && endTime != "null")
                {
                    endTimeSql = " and [上报时间]<= '" + SqlText(endTime) + "' ";
                }
                // Rows are ranked newest report first inside the filtered set, so a page is chosen
                // only after every filter is applied. followCount counts the work's follow rows whose
                // 是否存在 is 1.
                string sql_query = @"select temp.*,(select count(*) from CIV_THREEPART_CONSTUCTION_FOLLOW where 是否存在=1 and [CONSTRUCTIONID]=temp.ID) as followCount
                           from (select *,  ROW_NUMBER() OVER (ORDER BY [上报时间] desc) as rank0 from [CIV_THREEPART_CONSTRUCTION] where 是否存在=1 " + typeSQL + isUID + startTimeSql + endTimeSql + keyswhereSQL + userSQL + ") as temp where " + indexSQL;

                // msg receives any database error text, and table may be null.
                DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql_query, out msg);

                // A database error message marks the result as an exception and returns it
                // without calling Success.
                if (!string.IsNullOrEmpty(msg))
                {
                    rd.Exception(new Exception(msg));
                    return rd;
                }
                // A null table still ends in Success with an empty DataList.
                if (table != null)
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        DataRow dr = table.Rows[i];


                        ThreePartConstructionEntity entity = new ThreePartConstructionEntity();
                        // A NULL ID makes Convert.ToInt32 throw, and the catch turns the whole
                        // call into an Exception result.
                        entity.ID = Convert.ToInt32(dr["ID"]);
                        entity.eventNum = Convert.ToString(dr["事件编号"]);
                        entity.constructBaseInfo = Convert.ToString(dr["工程基本情况"]);
                        entity.buildPart = Convert.ToString(dr["建设方"]);

                        entity.partA = Convert.ToString(dr["甲方代表"]);
                        entity.partATel = Convert.ToString(dr["甲方联系电话"]);

                        entity.constructPart = Convert.ToString(dr["施工方"]);
                        entity.constructPartRepresent = Convert.ToString(dr["施工代表"]);
                        entity.constructPartRepresentTel = Convert.ToString(dr["施工代表联系电话"]);
                        entity.pojName = Convert.ToString(dr["工程名称"]);
                        entity.address = Convert.ToString(dr["施工地点"]);
                        entity.effectArea = Convert.ToString(dr["受影响区域"]);
                        entity.findTime = Convert.ToString(dr["发现时间"]);
                        entity.startTime = Convert.ToString(dr["开工日期"]);
                        entity.doneTime = Convert.ToString(dr["完工日期"]);
                        entity.state = Convert.ToString(dr["工程状态"]);
                        entity.reportName = Convert.ToString(dr["上报人"]);
                        entity.reportTel = Convert.ToString(dr["上报人电话"]);
                        entity.remark = Convert.ToString(dr["备注"]);
                        entity.coordinate = Convert.ToString(dr["坐标"]);
                        entity.imagesUrl = Convert.ToString(dr["照片"]);

                        entity.reportTime = Convert.ToString(dr["上报时间"]);
                        entity.handDepartment = Convert.ToString(dr["处置部门"]);
                        // followCount comes from the subquery alias and is returned as text.
                        entity.followCount = Convert.ToString(dr["followCount"]);
                        entity.gkLevel = Convert.ToString(dr["管控级别"]);
                        rd.DataList.Add(entity);


                    }
                }
                rd.Success();
            }
            catch (Exception ex)
            {
                rd.Exception(ex);
            }
            return rd;
        }


        /// <summary>
        /// 获取施工基本地块列表
        /// </summary>
        /// <param name="departID"></param>
        /// <param name="userID"></param>
        /// <param name="state">管控状态</param>
        ///  <param name="key">搜索关键字</param>
        /// <returns></returns>
        public static ResultData<ConstructionBaseEntity> FetchConstructBaseList(string departID, string userID, string state, string key, string startTime, string endTime)
        {
            ResultData<ConstructionBaseEntity> rd = new ResultData<ConstructionBaseEntity>();
            try
            {
                // state is a code: 1, 2 and 3 select a fixed 工程状态 text, while 0 and any other
                // value, null included, become empty.
                switch (state)
                {
                    case "0":
                        state = "";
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
                        state = "";
                        break;
                }

                //fiter查询
                string fiter = "是否存在=1";
                // With state empty the pattern is '%%', which matches every non-null 工程状态, so no
                // state filter applies; state skips SqlText because it can only be one of the
                // fixed texts above.
                fiter += "  and  工程状态 like '%" + state + "%'";
                // userID takes precedence: departID is used only when userID is blank or 0, and
                // then limits reporters to users that hold a role in that 机构ID.
                if (!string.IsNullOrWhiteSpace(userID) && userID != "0")
                {
                    fiter += " and 上报人ID='" + SqlText(userID) + "'";
                }
                else if (!string.IsNullOrWhiteSpace(departID) && departID != "0")
                {
                    fiter += " and 上报人ID in (SELECT a.用户ID FROM  FLOW_USERS a,FLOW_USER_ROLE b WHERE  a.用户ID = b.用户ID AND b.机构ID ='" + SqlText(departID) + "')";
                }
                if (!string.IsNullOrWhiteSpace(key))
                {
                    fiter += " and (工程名称 like '%" + SqlText(key) + "%'  or  施工地点  like '%" + SqlText(key) + "%')";
                }
                if (!String.IsNullOrWhiteSpace(startTime))
                {
                    fiter += " and 上报时间>= '" + SqlText(startTime) + "' ";
                }
                if (!String.IsNullOrWhiteSpace(endTime))
                {
                    fiter += " and 上报时间<= '" + SqlText(endTime) + "' ";
                }
                // Unlike FetchConstructList, there is no paging and no followCount, and rows come
                // newest 发现时间 first.
                string sql = string.Format(@"select * from CIV_THREEPART_CONSTRUCTION where {0} order by 发现时间 desc", fiter);
                DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql);
                // A null or empty table still reports Success with an empty DataList.
                if (table != null && table.Rows.Count > 0)
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        ConstructionBaseEntity entity = new ConstructionBaseEntity();
                        // ID is parsed from its text, so a NULL ID gives empty text,
                        // Convert.ToInt32 throws FormatException, and the catch reports it.
                        entity.ID = Convert.ToInt32(table.Rows[i]["ID"].ToString());
                        entity.eventNum = table.Rows[i]["事件编号"].ToString();
                        entity.state = table.Rows[i]["工程状态"].ToString();
                        entity.reportTime = table.Rows[i]["上报时间"].ToString();

                        entity.pojName = table.Rows[i]["工程名称"].ToString();
                        entity.address = table.Rows[i]["施工地点"].ToString();
                        entity.findTime = table.Rows[i]["发现时间"].ToString();
                        entity.startTime = table.Rows[i]["开工日期"].ToString();
                        entity.doneTime = table.Rows[i]["完工日期"].ToString();
                        entity.reportName = table.Rows[i]["上报人"].ToString();
                        entity.remark = table.Rows[i]["备注"].ToString();
                        entity.coordinate = table.Rows[i]["坐标"].ToString();
                        entity.gkLevel = table.Rows[i]["管控级别"].ToString();
                        rd.DataList.Add(entity);
                    }
                }
                rd.Success();
            }
            catch (Exception ex)
            {
                rd.Exception(ex);
            }
            return rd;
        }



        /// <summary>
        /// 获取施工基本地块列表
        /// </summary>
        /// <param name="departID"></param>
        /// <param name="userID"></param>
        /// <param name="state">管控状态</param>
        ///  <param name="key">搜索关键字</param>
        /// <returns></returns>
        public static ResultData<ConstructionBaseEntity2> FetchConstructBaseList2(string departID, string userID, string state, string key, string startTime, string endTime)
        {
            ResultData<ConstructionBaseEntity2> rd = new ResultData<ConstructionBaseEntity2>();
            try
            {
                // Same code mapping and filter as FetchConstructBaseList; 0 or an unknown code
                // means no state filter.
                switch (state)
                {
                    case "0":
                        state = "";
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
                        state = "";
                        break;
                }

                //fiter查询
                string fiter = "是否存在=1";
                fiter += "  and  工程状态 like '%" + state + "%'";
                if (!string.IsNullOrWhiteSpace(userID) && userID != "0")
                {
                    fiter += " and 上报人ID='" + SqlText(userID) + "'";
                }
                else if (!string.IsNullOrWhiteSpace(departID) && departID != "0")
                {
                    fiter += " and 上报人ID in (SELECT a.用户ID FROM  FLOW_USERS a,FLOW_USER_ROLE b WHERE  a.用户ID = b.用户ID AND b.机构ID ='" + SqlText(departID) + "')";
                }
                if (!string.IsNullOrWhiteSpace(key))
                {
                    fiter += " and (工程名称 like '%" + SqlText(key) + "%'  or  施工地点  like '%" + SqlText(key) + "%')";
                }
                if (!String.IsNullOrWhiteSpace(startTime))
                {
                    fiter += " and 上报时间>= '" + SqlText(startTime) + "' ";
                }
                if (!String.IsNullOrWhiteSpace(endTime))
                {
                    fiter += " and 上报时间<= '" + SqlText(endTime) + "' ";
                }
                string sql = string.Format(@"select * from CIV_THREEPART_CONSTRUCTION where {0} order by 发现时间 desc", fiter);
                DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql);
                if (table != null && table.Rows.Count > 0)
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        ConstructionBaseEntity2 entity = new ConstructionBaseEntity2();
                        entity.ID = Convert.ToInt32(table.Rows[i]["ID"].ToString());
                        entity.eventNum = table.Rows[i]["事件编号"].ToString();
                        entity.state = table.Rows[i]["工程状态"].ToString();
                        entity.reportTime = table.Rows[i]["上报时间"].ToString();

                        entity.pojName = table.Rows[i]["工程名称"].ToString();
                        entity.address = table.Rows[i]["施工地点"].ToString();
                        entity.findTime = table.Rows[i]["发现时间"].ToString();
                        entity.startTime = table.Rows[i]["开工日期"].ToString();
                        entity.doneTime = table.Rows[i]["完工日期"].ToString();
                        entity.reportName = table.Rows[i]["上报人"].ToString();
                        entity.remark = table.Rows[i]["备注"].ToString();
                        entity.coordinate = table.Rows[i]["坐标"].ToString();
                        // 管控级别 goes to level here, where FetchConstructBaseList uses gkLevel.
                        entity.level = table.Rows[i]["管控级别"].ToString();
                        rd.DataList.Add(entity);
                    }
                }
                rd.Success();
            }
            catch (Exception ex)
            {
                rd.Exception(ex);
            }
            return rd;
        }
        /// <summary>
        /// 根据ID查询单个三方施工详情
        /// </summary>
        /// <param name="id">主键ID</param>
        /// <returns></returns>
        public static ConstructionDetailResult GetConstructionDetaiByID(string id)
        {
            ConstructionDetailResult res = new ConstructionDetailResult();
            try
            {
                // ID is compared as a quoted literal, and rows whose 是否存在 is not 1 are not found.
                string sql = string.Format(@"select * from CIV_THREEPART_CONSTRUCTION where 是否存在=1  and  ID='{0}'", SqlText(id));
                DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql);
                // Only the first row is read, and followCount is not filled here.
                if (table != null && table.Rows.Count > 0)
                {
                    res.entity.ID = Convert.ToInt32(table.Rows[0]["ID"].ToString());
                    res.entity.eventNum = table.Rows[0]["事件编号"].ToString();
                    res.entity.constructBaseInfo = table.Rows[0]["工程基本情况"].ToString();
                    res.entity.buildPart = table.Rows[0]["建设方"].ToString();

                    res.entity.partA = table.Rows[0]["甲方代表"].ToString();
                    res.entity.partATel = table.Rows[0]["甲方联系电话"].ToString();

                    res.entity.constructPart = table.Rows[0]["施工方"].ToString();
                    res.entity.constructPartRepresent = table.Rows[0]["施工代表"].ToString();
                    res.entity.constructPartRepresentTel = table.Rows[0]["施工代表联系电话"].ToString();

                    res.entity.pojName = table.Rows[0]["工程名称"].ToString();
                    res.entity.address = table.Rows[0]["施工地点"].ToString();
                    res.entity.effectArea = table.Rows[0]["受影响区域"].ToString();
                    res.entity.findTime = table.Rows[0]["发现时间"].ToString();
                    res.entity.startTime = table.Rows[0]["开工日期"].ToString();
                    res.entity.doneTime = table.Rows[0]["完工日期"].ToString();
                    res.entity.state = table.Rows[0]["工程状态"].ToString();
                    res.entity.reportName = table.Rows[0]["上报人"].ToString();
                    res.entity.reportTel = table.Rows[0]["上报人电话"].ToString();
                    res.entity.remark = table.Rows[0]["备注"].ToString();
                    res.entity.coordinate = table.Rows[0]["坐标"].ToString();
                    res.entity.imagesUrl = table.Rows[0]["照片"].ToString();


                    res.entity.reportTime = table.Rows[0]["上报时间"].ToString();
                    res.entity.handDepartment = table.Rows[0]["处置部门"].ToString();

                    res.entity.gkLevel = table.Rows[0]["管控级别"].ToString();
                }
                else
                {
                    // A missing row returns ResultCode -200 with a message and skips Success,
                    // unlike a database error, which goes through Exception in the catch.
                    res.ResultCode = -200;
                    res.ResultMessage = "查询数据为空";
                    return res;
                }
                res.Success();
            }
            catch (Exception ex)
            {
                res.Exception(ex);
            }
            return res;
        }

        /// <summary>
        /// 查询三方施工跟进信息列表
        /// </summary>
        /// <param name="constructionID">三方施工ID</param>
        /// <param name="startTime">跟进时间（起始）</param>
        /// <param name="endTime">跟进时间（截止）</param>
        /// <returns></returns>
        public static ResultData<ConstructionFollowEntity> GetConstructFollowList(string constructionID, string startTime, string endTime)
        {
            ResultData<ConstructionFollowEntity> rd = new ResultData<ConstructionFollowEntity>();
            try
            {
                string whereSQL = "是否存在=1";
                // Follow rows belong to a work through CONSTRUCTIONID, and the inclusive time
                // bounds apply to 跟进时间.
                whereSQL += "  and CONSTRUCTIONID='" + SqlText(constructionID) + "'";
                if (!String.IsNullOrWhiteSpace(startTime))
                {
                    whereSQL += " and 跟进时间>= '" + SqlText(startTime) + "' ";
                }
                if (!String.IsNullOrWhiteSpace(endTime))
                {
                    whereSQL += " and 跟进时间<= '" + SqlText(endTime) + "' ";
                }
                // Ascending order puts the oldest follow-up first, the reverse of
                // GetConstructLastFollow.
                string sql = string.Format(@"select * from CIV_THREEPART_CONSTUCTION_FOLLOW where {0}  order by 跟进时间", whereSQL);
                DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql);
                if (table != null && table.Rows.Count > 0)
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {

                        ConstructionFollowEntity entity = new ConstructionFollowEntity();
                        // ID stays text here, unlike the Int32 IDs of the work entities.
                        entity.ID = (table.Rows[i]["ID"].ToString());
                        entity.CONSTRUCTIONID = table.Rows[i]["CONSTRUCTIONID"].ToString();
                        entity.GZLXDBH = table.Rows[i]["工作联系单编号"].ToString();
                        entity.BHXYBH = table.Rows[i]["保护协议编号"].ToString();
                        entity.TZFF = table.Rows[i]["图纸发放"].ToString();
                        entity.PQBZ = table.Rows[i]["喷漆标志"].ToString();

                        entity.CQ = table.Rows[i]["插旗"].ToString();
                        entity.XCJD = table.Rows[i]["现场交底"].ToString();
                        entity.GJSJ = table.Rows[i]["跟进时间"].ToString();
                        entity.state = table.Rows[i]["工程状态"].ToString();
                        entity.BZ = table.Rows[i]["备注"].ToString();
                        entity.SBRID = table.Rows[i]["上报人ID"].ToString();
                        entity.SBR = table.Rows[i]["上报人"].ToString();
                        entity.IMAGE = table.Rows[i]["照片"].ToString();
                        rd.DataList.Add(entity);
                    }
                }
                rd.Success();
            }
            catch (Exception ex)
            {
                rd.Exception(ex);
            }
            return rd;
        }

        /// <summary>
        /// 跟进
        /// </summary>
        /// <param name="followEntity"></param>
        /// <returns></returns>
        public static ResultWithoutData FollowReport(ConstructionFollowEntity followEntity)
        {
            ResultWithoutData res = new ResultWithoutData();
            // msg starts as the text reported for a null followEntity, and it is also passed to
            // the insert by ref.
            string msg = "非法跟进";
            if (followEntity != null)
            {
                try
                {
                    // For a missing work, ExecuteScalar's null becomes an empty string, so the
                    // code goes on to an update that changes no rows.
                    string state_ = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar("select 工程状态 from CIV_THREEPART_CONSTRUCTION where ID='" + SqlText(followEntity.CONSTRUCTIONID) + "'"));
                    // A work already 已完工 takes no more follow-ups: the call reports Success
                    // without updating or inserting anything.
                    if (state_ == "已完工")
                    {
                        res.Success();
                        return res;
                    }

                    // In this template {0} is unquoted, so the word NULL reaches SQL as a real
                    // NULL and clears 完工日期 rather than storing text.
                    string sql_update = "update [CIV_THREEPART_CONSTRUCTION] set [完工日期]={0},[工程状态]='{1}' where ID='{2}'";
                    string CWTime = "NULL";

                    // Only a follow-up whose state is 已完工 stamps 完工日期 with the current local time,
                    // and it switches to a template that quotes that value.
                    if (followEntity.state == "已完工")
                    {
                        CWTime = DateTime.Now.ToLocalTime().ToString();
                        sql_update = "update [CIV_THREEPART_CONSTRUCTION] set [完工日期]='{0}',[工程状态]='{1}' where ID='{2}'";
                    }
                    // c counts the work rows updated; it is checked only after the insert below
                    // has already run.
                    int c = DatabaseHelper.Instance.ExecuteNonQuery(String.Format(sql_update, CWTime, SqlText(followEntity.state), SqlText(followEntity.CONSTRUCTIONID)));


                    string insertSql = "INSERT INTO [CIV_THREEPART_CONSTUCTION_FOLLOW] ([CONSTRUCTIONID],[工作联系单编号],[保护协议编号] ,[图纸发放] ,[喷漆标志],[插旗] ,[现场交底],[跟进时间] ,[照片],[工程状态],[备注] ,[上报人ID],[上报人],[是否存在]) VALUES('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}','{11}','{12}',1)"; ;
                    // The insert is evaluated first in this condition, so a follow row is written
                    // even when c is 0; 跟进时间 takes the current local time and 是否存在 is fixed at 1,
                    // and Success needs an inserted row, c above 0 and msg empty after the call.
                    if (DatabaseHelper.Instance.ExecuteNonQuery(String.Format(insertSql, SqlText(followEntity.CONSTRUCTIONID), SqlText(followEntity.GZLXDBH), SqlText(followEntity.BHXYBH), SqlText(followEntity.TZFF), SqlText(followEntity.PQBZ), SqlText(followEntity.CQ), SqlText(followEntity.XCJD), DateTime.Now.ToLocalTime(), SqlText(followEntity.IMAGE), SqlText(followEntity.state), SqlText(followEntity.BZ), SqlText(followEntity.SBRID), SqlText(followEntity.SBR)), ref msg) > 0 && c > 0 && string.IsNullOrEmpty(msg))
                    {
                        res.Success();
                        return res;
                    }


                }
                catch (Exception ex)
                {
                    // The exception's message replaces msg and is reported below.
                    msg = ex.Message;
                }
            }

            // Reached for a null followEntity, a thrown exception or a write that failed the
            // checks above.
            res.Exception(new Exception(msg));
            return res;
        }


        /// <summary>
        /// 获取施工最后一次跟进
        /// </summary>
        /// <param name="constructID"></param>
        /// <returns></returns>
        public static  ResultData<ConstructionFollowEntity> GetConstructLastFollow(string constructID)
        {
            ResultData<ConstructionFollowEntity> rd = new ResultData<ConstructionFollowEntity>();
            try
            {
                string whereSQL = "是否存在=1 and CONSTRUCTIONID='" + SqlText(constructID) + "'";
                // top(1) with descending 跟进时间 returns only the newest follow row, so DataList
                // holds zero or one entity.
                string sql = string.Format(@"select top(1) * from CIV_THREEPART_CONSTUCTION_FOLLOW where {0} order by 跟进时间 DESC", whereSQL);
                DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql);
                if (table != null && table.Rows.Count > 0)
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        ConstructionFollowEntity entity = new ConstructionFollowEntity();
                        // Only the form fields, 跟进时间 and 工程状态 are copied; ID, CONSTRUCTIONID, 上报人,
                        // 上报人ID and 照片 are not filled.
                        entity.GZLXDBH = table.Rows[i]["工作联系单编号"].ToString();
                        entity.BHXYBH = table.Rows[i]["保护协议编号"].ToString();
                        entity.TZFF = table.Rows[i]["图纸发放"].ToString();
                        entity.PQBZ = table.Rows[i]["喷漆标志"].ToString();
                        entity.CQ = table.Rows[i]["插旗"].ToString();
                        entity.XCJD = table.Rows[i]["现场交底"].ToString();
                        entity.GJSJ = table.Rows[i]["跟进时间"].ToString();
                        entity.state = table.Rows[i]["工程状态"].ToString();
                        entity.BZ = table.Rows[i]["备注"].ToString();
                        rd.DataList.Add(entity);
                    }
                }
                // A work with no follow row still gives Success with an empty DataList.
                rd.Success();
            }
            catch (Exception ex)
            {
                rd.Exception(ex);
            }
            return rd;
        }
    }
}
