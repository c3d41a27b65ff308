/*
 * Holds the query parameters a map service request carries, as three serializable data contracts.
 * Filter_Con_Field holds the attribute condition and the returned field list. Filter_Con_Result
 * holds the output options: geometry, sort order, format, coordinate system and fields.
 * Filter_Con_Paging holds the paging request. Each class runs a private Init to set defaults
 * before a constructor applies its arguments, and most string arguments replace a default only
 * when non-empty. Most Filter_Con_Result constructors build their Filter_Con_Paging from a paging
 * string, which that object turns either into a subset of input IDs or into a record range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Peldavia.MapGISCitySvr.Lawer.Base;
namespace Peldavia.MapGISCitySvr.Lawer.Map
{
    /// <summary>
    /// 定义外部访问独立服务时要素查询的一些属性
    /// </summary>
    [DataContract(Namespace = "http://www.geoplatform.example/civ")]
    public class Filter_Con_Field : IExtensibleDataObject
    {
        /// <summary>
        /// Keeps data members this contract doesn't know when an instance is read, so they are
        /// written back out when it is serialized again.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        #region 查询字段属性相关

        /// <summary>
        /// Backing string shared by SearchFields and StandardFields: a comma-separated list, empty
        /// when no fields are set.
        /// </summary>
        private string searchFields;//按属性查询时的查询字段
        /// <summary>
        /// Read back inverted through CaseSensitive, so the default true makes CaseSensitive false.
        /// </summary>
        private bool contains;//对字符串比较时是否大小写敏感
        #endregion

        private string standardFieldCon;

        #region 构造区

        private void Init()
        {
            contains = true;
            searchFields = string.Empty;
            standardFieldCon = string.Empty;
        }

        public Filter_Con_Field() { Init(); }

        /// <summary>
        /// Stores searchText as the condition string and searchFields as the raw comma-separated
        /// list, without splitting or checking either.
        /// </summary>
        public Filter_Con_Field(string searchText, bool contains, string searchFields)
        {
            Init();
            this.contains = contains;
            this.standardFieldCon = searchText;
            this.searchFields = searchFields;
        }

        /// <summary>
        /// Only where is kept, as the condition string; every other field keeps the default from
        /// Init.
        /// </summary>
        public Filter_Con_Field(string text, string where)
        {
            Init();
            this.standardFieldCon = where;
        }

        #endregion

        /// <summary>
        /// 要素查询返回属性字段
        /// </summary>
        [DataMember(Order = 0)]
        public string[] SearchFields
        {
            get
            {
                // An empty or null list reads as null rather than as an empty array; otherwise
                // "NAME,ADDR" gives {"NAME","ADDR"}, and any spaces around the commas are kept.
                if (string.IsNullOrEmpty(searchFields))
                    return null;
                return searchFields.Split(',');
            }
            set
            {
                // Joins the items with commas, e.g. {"NAME","ADDR"} becomes "NAME,ADDR". An empty
                // array leaves the string empty, so the getter returns null. A null value is
                // treated like an empty array.
                searchFields = string.Empty;
                foreach (var item in value ?? new string[0])
                {
                    searchFields += item;
                    searchFields += ",";
                }
                if (!string.IsNullOrEmpty(searchFields))
                {
                    // Removes the comma appended after the last item.
                    searchFields = searchFields.Remove(searchFields.Length - 1);
                }
            }
        }

        /// <summary>
        /// 字符串比较时是否区分大小写
        /// </summary>
        [DataMember(Order = 1)]
        public bool CaseSensitive
        {
            get
            {
                // Returns the inverse of contains; there is no setter, so only a constructor
                // changes it.
                if (contains)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// 标准属性条件字符串
        /// </summary>
        [DataMember(Order = 2)]
        public string StandardFieldCon
        {
            get { return standardFieldCon; }
            set { standardFieldCon = value; }
        }

        /// <summary>
        /// 返回字段列表(逗号分隔)
        /// </summary>
        [DataMember(Order = 3)]
        public string StandardFields
        {
            get
            {
                // Same backing string as SearchFields, unsplit; this member has the higher Order,
                // so when both arrive during deserialization its value is set last and kept.
                return searchFields;
            }
            set
            {
                searchFields = value;
            }
        }
    }

    /// <summary>
    /// 定义外部访问独立服务时查询结果返回的格式及分页返回的请求量
    /// </summary>
    [DataContract(Namespace = "http://www.geoplatform.example/civ")]
    public class Filter_Con_Result : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
        /// <summary>
        /// 初始化容器
        /// </summary>
        private void Init()
        {
            // Every constructor runs this first, so paging is never null, orderby and outfields
            // start empty, and sortType starts as "desc".
            paging = new Filter_Con_Paging();
            returnGeometry = true;
            orderby = "";
            sortType = "desc";
            fType = ExportEnum.html;
            // This later assignment replaces html, so the default Type is json.
            fType = ExportEnum.json;
            // outsr 0 and an empty outfields are the values for an option that was not given;
            // OutFieldLst reads an empty outfields as no list.
            outsr = 0;
            outfields = "";
        }

        public Filter_Con_Result() { Init(); }

        /// <summary>
        /// Type is set from f without a check, so here f must name an ExportEnum member exactly, or
        /// Enum.Parse throws; a null or empty f throws too.
        /// </summary>
        public Filter_Con_Result(bool returnGeometry, string paging, string orderby, string f)
        {
            Init();
            this.returnGeometry = returnGeometry;

            // An empty paging string leaves Paging empty, with a fresh GUID and the NONE type.
            this.paging = new Filter_Con_Paging(paging);
            if (!string.IsNullOrEmpty(orderby))
            {
                this.orderby = orderby;
            }
            this.Type = f;
        }

        public Filter_Con_Result(bool returnGeometry, string f)
        {
            Init();

            this.returnGeometry = returnGeometry;

            if (!string.IsNullOrEmpty(f))
            {
                this.Type = f;
            }
        }

        /// <summary>
        /// Like the four-argument constructor plus outSR and outFields; an empty outFields keeps
        /// "", and here an empty f keeps the json default instead of throwing.
        /// </summary>
        public Filter_Con_Result(bool returnGeometry, int outSR, string outFields, string paging, string orderby, string f)
        {
            Init();
            this.outsr = outSR;

            this.returnGeometry = returnGeometry;

            this.paging = new Filter_Con_Paging(paging);
            if (!string.IsNullOrEmpty(orderby))
            {
                this.orderby = orderby;
            }
            if (!string.IsNullOrEmpty(outFields))
            {
                this.OutFields = outFields;
            }
            if (!string.IsNullOrEmpty(f))
            {
                this.Type = f;
            }
        }
        /// <summary>
        /// Adds sortType to the previous overload; an empty sortType keeps "desc".
        /// </summary>
        public Filter_Con_Result(bool returnGeometry, int outSR, string outFields, string paging, string orderby, string sortType, string f)
        {
            Init();
            this.outsr = outSR;

            this.returnGeometry = returnGeometry;

            this.paging = new Filter_Con_Paging(paging);
            if (!string.IsNullOrEmpty(orderby))
            {
                this.orderby = orderby;
            }
            if (!string.IsNullOrEmpty(sortType))
            {
                this.sortType = sortType;
            }
            if (!string.IsNullOrEmpty(outFields))
            {
                this.OutFields = outFields;
            }
            if (!string.IsNullOrEmpty(f))
            {
                this.Type = f;
            }
        }

        private Filter_Con_Paging paging;
        /// <summary>
        /// 查询结果返回的请求量参数
        /// </summary>
        [DataMember(Order = 0)]
        public Filter_Con_Paging Paging
        {
            get { return paging; }
        }

        private bool returnGeometry;
        /// <summary>
        /// 返回的结果是否包含几何
        /// </summary>
        [DataMember(Order = 1)]
        public bool ReturnGeometry
        {
            get { return returnGeometry; }
        }

        private string orderby;
        /// <summary>
        /// 排序字段
        /// </summary>
        [DataMember(Order = 2)]
        public string Orderby
        {
            get { return orderby; }
        }

        /// <summary>
        /// 升序："asc" ,降序：其它字符
        /// </summary>
        private string sortType;

        /// <summary>
        /// 排序类型
        /// </summary>
        [DataMember(Order = 3)]
        public string SortType
        {
            get { return sortType; }
        }

        /// <summary>
        /// 查询结果返回的数据格式
        /// </summary>
        private ExportEnum fType;

        /// <summary>
        /// 外部访问独立服务时查询结果返回的数据格式(HTML,JSON,KML)
        /// </summary>
        [DataMember(Order = 4)]
        public string Type
        {
            get { return fType.ToString(); }
            // The parse is case-sensitive, so the text must match an ExportEnum name in case as
            // well as spelling, e.g. "json"; an unknown name throws ArgumentException.
            set { fType = (ExportEnum)Enum.Parse(typeof(ExportEnum), value, false); }
        }

        /// <summary>
        /// 输出的目标坐标系
        /// </summary>
        private int outsr;

        /// <summary>
        /// 输出到目标坐标系的参考系统ID
        /// </summary>
        [DataMember(Order = 5)]
        public int OutSR
        {
            get { return outsr; }
            set { outsr = value; }
        }

        /// <summary>
        /// 返回的属性字段，针对返回数据格式为json、kml等
        /// </summary>
        private string outfields;

        /// <summary>
        /// 返回的属性字段，针对返回数据格式为json、kml等
        /// </summary>
        [DataMember(Order = 6)]
        public string OutFields
        {
            get { return outfields; }
            set { outfields = value; }
        }

        /// <summary>
        /// 返回的属性字段，针对返回数据格式为json、kml等
        /// </summary>
        public string[] OutFieldLst
        {
            get
            {
                // "*" stands for all fields and reads as null, just like an empty value, so
                // callers get an array only for named fields: "NAME,ADDR" gives {"NAME","ADDR"}.
                if (string.IsNullOrEmpty(outfields) || outfields == "*")
                    return null;

                string[] items = outfields.Split(',');
                if (items == null || items.Length < 1)
                    return null;

                List<string> ret = new List<string>();
                for (int i = 0; i < items.Length; i++)
                {
                    ret.Add(items[i]);
                }

                return ret.ToArray();
            }
        }

    }

    /// <summary>
    /// 查询请求量
    /// </summary>
    [DataContract(Namespace = "http://www.geoplatform.example/civ")]
    public class Filter_Con_Paging : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
        /// <summary>
        /// 初始化容器
        /// </summary>
        private void Init()
        {
            // A new GUID each time, so instances made without a guid argument each get their own;
            // the three-argument constructor can replace it.
            guid = Guid.NewGuid().ToString();
            pagingtype = FILTER_CON.FilterConEnum.NONE;
            pagingtype = FILTER_CON.FilterConEnum.NONE;
            paging = "";
        }

        public Filter_Con_Paging() { Init(); }

        public Filter_Con_Paging(string paging)
        {
            Init();
            if (!string.IsNullOrEmpty(paging))
            {
                this.paging = paging;
            }
        }


        /// <summary>
        /// Each non-empty argument replaces its default; pagingtype goes through PagingType, so it
        /// must match a FilterConEnum name in case exactly or the parse throws.
        /// </summary>
        public Filter_Con_Paging(string guid, string pagingtype, string paging)
        {
            Init();

            if (!string.IsNullOrEmpty(guid))
            {
                this.guid = guid;
            }
            if (!string.IsNullOrEmpty(pagingtype))
            {
                this.PagingType = pagingtype;
            }
            if (!string.IsNullOrEmpty(paging))
            {
                this.paging = paging;
            }
        }

        private string guid;

        /// <summary>
        /// 外部访问独立服务时唯一标识集合GUID
        /// </summary>
        [DataMember(Order = 0)]
        public string GUID
        {
            get { return guid; }
        }

        /// <summary>
        /// 是用于横纵显示的区分码。
        /// NONE，代表不是横纵连接显示，空间查询，属性查询和全图显示
        /// HORIZ 横向，VERTI 纵向
        /// </summary>
        private FILTER_CON.FilterConEnum pagingtype;

        /// <summary>
        /// 函数调用特征码，用于横纵连接的点显示区分
        /// NONE，代表不是横纵连接显示，空间查询，属性查询和全图显示
        /// HORIZ 横向，VERTI 纵向
        /// </summary>
        [DataMember(Order = 1)]
        public string PagingType
        {
            get { return pagingtype.ToString(); }
            set { pagingtype = (FILTER_CON.FilterConEnum)Enum.Parse(typeof(FILTER_CON.FilterConEnum), value, false); }
        }

        /// <summary>
        /// 分页请求字符串包含了请求类型和请求量
        /// 分页请求字符串格式：
        /// 含Top请求示例：Top:10:Mid:3,5
        /// 含Mid请求示例：Mid:3,5  加逗号代表相应的起始与末尾
        /// 全部请求示例：Mid:ALL
        /// </summary>
        private string paging;

        /// <summary>
        /// 外部访问独立服务时查询结果返回的请求量
        /// </summary>
        [DataMember(Order = 2)]
        public string Paging
        {
            get { return paging; }
            set { paging = value; }
        }

        /// <summary>
        /// 外部访问独立服务时请求量参数转化为索引序号集合
        /// </summary>
        /// <param name="lstIdsInput"></param>
        /// <returns></returns>
        public int[] PagingToIDS(int[] lstIdsInput)
        {
            // With no input IDs or no paging request, this returns null rather than an empty
            // array.
            if (lstIdsInput == null || lstIdsInput.Length < 1 || string.IsNullOrEmpty(paging))
                return null;

            // Splitting on both ';' and ':' turns "Top:10:Mid:3,5" into Top, 10, Mid, 3,5, which
            // the loop reads as keyword and value pairs; a final keyword without a value is left
            // out by the loop bound.
            string[] type_item = paging.Split(';', ':');
            if (type_item.Length < 2)
                return null;

            List<int> resIDS = new List<int>();
            for (int i = 0; i < type_item.Length - 1; i += 2)
            {
                // Keywords match regardless of case, and any other keyword is skipped together
                // with its value; "bottom" passes this check but adds nothing below.
                if (type_item[i].ToLower() != "top" && type_item[i].ToLower() != "mid" &&
                    type_item[i].ToLower() != "bottom")
                    continue;

                if (type_item[i].ToLower() == "top" &&
                    !string.IsNullOrEmpty(type_item[i + 1]))
                {
                    // A non-numeric count makes int.Parse throw; a count below 1 adds nothing, and
                    // a count above the input length takes the whole input.
                    int ntm = int.Parse(type_item[i + 1]);
                    if (ntm < 1)
                        continue;

                    var topitems = lstIdsInput.Select(li => li).Take(ntm);
                    resIDS.AddRange(topitems);
                }
                if (type_item[i].ToLower() == "mid" &&
                    !string.IsNullOrEmpty(type_item[i + 1]))
                {
                    var rgit = type_item[i + 1].Split(',');
                    // A value without a comma, such as "ALL", has fewer than two parts and adds
                    // nothing.
                    if (rgit.Length < 2)
                        continue;

                    // Mid bounds are 1-based and inclusive and are clamped to the input: with 5
                    // input IDs, "Mid:3,5" gives indices 2 to 4 and "Mid:0,9" gives 0 to 4; if
                    // start exceeds end, nothing is added.
                    int startIdx = Math.Max(int.Parse(rgit[0]) - 1, 0);
                    int endIdx = Math.Min(int.Parse(rgit[1]), lstIdsInput.Length);
                    for (int ni = startIdx; ni < endIdx; ni++)
                    {
                        resIDS.Add(lstIdsInput[ni]);
                    }
                }
            }
            if (resIDS.Count < 1)
                return null;

            // Repeats from overlapping requests are dropped: input {7,8,9,10,11} with
            // "Top:2;Mid:2,4" collects 7,8,8,9,10 and returns four IDs.
            var ids = resIDS.Select(li => li).Distinct().ToList();
            resIDS.Clear();
            resIDS.AddRange(ids);
            return resIDS.ToArray();
        }

        /// <summary>
        /// Unlike PagingToIDS, this splits only on ':' and reads only the first keyword and value,
        /// giving a 0-based inclusive record range and its length. "Top:10" yields 0 to 9 and
        /// returns 10; "Mid:3,5" yields 2 to 4 and returns 3. Any other input returns 0 with both
        /// outputs 0, and nothing is clamped to a record count.
        /// </summary>
        public long GetPagingInfo(out long stRcdNo, out long edRcdNo)
        {
            stRcdNo = 0;
            edRcdNo = 0;

            if (string.IsNullOrEmpty(paging))
                return 0;

            // For "Top:10:Mid:3,5", only Top and 10 are read here.
            string[] type_item = paging.Split(':');
            if (type_item.Length < 2)
                return 0;

            if (type_item[0].ToLower() == "top" &&
                !string.IsNullOrEmpty(type_item[1]))
            {
                long ntm = long.Parse(type_item[1]);
                stRcdNo = 0;
                edRcdNo = int.Parse(type_item[1]) - 1;
                return ntm;
            }
            else if (type_item[0].ToLower() == "mid" &&
                   !string.IsNullOrEmpty(type_item[1]))
            {
                var rgit = type_item[1].Split(',');
                if (rgit.Length < 2)
                    return 0;

                stRcdNo = int.Parse(rgit[0]) - 1;
                edRcdNo = int.Parse(rgit[1]) - 1;
                return edRcdNo - stRcdNo + 1;
            }

            return 0;
        }

    }
}
