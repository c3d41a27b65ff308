using System;

namespace CityServer.DataTypes
{
    /// <summary>
    /// Description of a single table. capabilities and supportedQueryFormats are comma-separated
    /// strings inside one value, not arrays.
    /// </summary>
    public class TableDetails
    {
        /// <summary>
        /// Type:Boolean
        /// 如果图层的用户可以更改图层定义，则为 true。只有管理员数据发布成服务后，用户才有权限更改该图层的定义。
        /// </summary>
        public bool canModifyLayer { get; set; }
        /// <summary>
        /// Type: String
        /// 单表允许应用于该图层的操作类型。可按逗号分隔的字符串形式使用以下值：
        //Query
        //Create
        //Delete
        //Update
        //Uploads
        //Editing
        /// </summary>
        public string capabilities { get; set; }
        /// <summary>
        /// Type: String
        /// 应用于该图层的定义表达式。该是要应用于图层的 SQL。
        /// </summary>
        public string definitionExpression { get; set; }
        /// <summary>
        /// Type: String
        /// 该图层的描述。
        /// </summary>
        public string description { get; set; }
        /// <summary>
        /// Type: String
        /// 表示通过标注显示的字段名称的字符串值。
        /// </summary>
        public string displayField { get; set; }
        /// <summary>
        /// Type: Array
        /// </summary>
        public Field[] fields { get; set; }
        /// <summary>
        /// Type: Boolean
        /// 当前客户图层如果具有“已启用附件”标记，则该值为 true；否则为 false。
        /// </summary>
        public bool hasAttachments { get; set; }
        /// <summary>
        /// Type: String
        /// 设置 HTML 单元中弹出窗口的属性。以下值有效：
        //civServerHTMLPopupTypeNone - 没有与图层关联的弹出窗口。
        //civServerHTMLPopupTypeAsHTMLText - 图层属性表以 HTML 文本的形式显示。
        //civServerHTMLPopupTypeAsURL - 弹出窗口是一个 URL。
        /// </summary>
        public string htmlPopupType { get; set; }
        /// <summary>
        /// Type: Integer
        /// 图层的 ID。该编号对应于附加有 MapServer 单表的 URL 中的最后一个数字。
        /// </summary>
        public int id { get; set; }
        /// <summary>
        /// Type: Boolean
        /// 布尔值，指明图层是否为数据版本化图层（true 表示是，false 表示不是）。
        /// </summary>
        public bool isDataVersioned { get; set; }
        /// <summary>
        /// Type: Integer
        /// 查询返回的记录的最大数目。举例：如果 maxRecordCount 为 500，则返回的记录数不会超过 500 条，不管实际上返回的记录是多少。
        /// </summary>
        public int maxRecordCount { get; set; }
        /// <summary>
        /// Type: String
        /// 图层的名称。
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// Type: String
        /// 对象 ID 字段的名称。
        /// </summary>
        public string objectIdField { get; set; }
        /// <summary>
        /// Type: Array
        /// 关系数组。
        /// </summary>
        public Relationship[] relationships { get; set; }
        /// <summary>
        /// Type: String
        /// 支持的查询格式，指定为按逗号分隔的字符串，如：JSON，Raw。若同时支持 JSON 所有请求及响应均使用 JSON 格式 (application/json)，若同时支持 PBF 仅要素结果集以 PBF 格式 (application/x-protobuf) 响应，其他所有请求及响应将继续使用 JSON 格式。
        /// </summary>
        public string supportedQueryFormats { get; set; }
        /// <summary>
        /// Type: Boolean
        /// 如果图层的服务器支持高级查询功能，则为 true；否则为 false。
        /// </summary>
        public bool supportsAdvancedQueries { get; set; }
        /// <summary>
        /// Type: Boolean
        /// 如果图层不支持表或视图数据库中的统计字段，则为 true；否则为 false。
        /// </summary>
        public bool supportsStatistics { get; set; }
        /// <summary>
        /// Type: Object
        /// 单表指定要素图层的时间信息。其中可能包括对要素图层时间的支持、指示如何操作时间维数据的时间序列以及指示如何表示有关时间的值的 timeReference。
        /// </summary>
        public TimeInfo timeInfo { get; set; }
        /// <summary>
        /// Type: String
        /// 图层类型，如：Feature Layer。
        /// </summary>
        public string type { get; set; }
        /// <summary>
        /// Type: String
        /// 要素类型的字段名称。
        /// </summary>
        public string typeIdField { get; set; }
        /// <summary>
        /// Type: Array
        /// 要素类型的数组。每种类型都可有类型特定的符号，以及类型特定的字段域值范围。type 值可用于表单级连接等功能。
        /// </summary>
        public FeatureType[] types { get; set; }
        /// <summary>
        /// Type: Boolean
        /// 如果 GeometryService 限制为使用图层服务器数据发布时针对特定的空间参考使用简化版本的 geometry，则为 true。此限制保证在开始使用时 geometry 一致且兼容。
        /// </summary>
        public bool useStandardizedQueries { get; set; }
        /// <summary>
        /// Type: Double
        /// 输出单表的地图服务的当前版本。
        /// </summary>
        public double currentVersion { get; set; }

        /// <summary>
        /// These are the values meant for htmlPopupType, which is a plain string and is not
        /// validated.
        /// </summary>
        public const string POPUP_NONE = "civServerHTMLPopupTypeNone";
        public const string POPUP_HTML_TEXT = "civServerHTMLPopupTypeAsHTMLText";
        public const string POPUP_URL = "civServerHTMLPopupTypeAsURL";

        /// <summary>
        /// Deep copy: the arrays and timeInfo are rebuilt, so editing the copy never touches this
        /// instance. Scalars and strings are copied as they are.
        /// </summary>
        public TableDetails Clone()
        {
            TableDetails tableDetails = new TableDetails();
            tableDetails.canModifyLayer = this.canModifyLayer;
            tableDetails.capabilities = this.capabilities;
            tableDetails.definitionExpression = this.definitionExpression;
            tableDetails.description = this.description;
            tableDetails.displayField = this.displayField;
            // A null array stays null in the copy. Each element must be non-null, because Clone is
            // called on it directly.
            if (this.fields != null)
            {
                tableDetails.fields = new Field[this.fields.Length];
                for (int i = 0; i < this.fields.Length; i++)
                {
                    tableDetails.fields[i] = this.fields[i].Clone();
                }
            }
            tableDetails.hasAttachments = this.hasAttachments;
            tableDetails.htmlPopupType = this.htmlPopupType;
            tableDetails.id = this.id;
            tableDetails.isDataVersioned = this.isDataVersioned;
            tableDetails.maxRecordCount = maxRecordCount;
            tableDetails.name = this.name;
            tableDetails.objectIdField = this.objectIdField;
            // The same rule applies as for fields: a null array is kept as null, and every element
            // is cloned.
            if (this.relationships != null)
            {
                tableDetails.relationships = new Relationship[this.relationships.Length];
                for (int i = 0; i < this.relationships.Length; i++)
                {
                    tableDetails.relationships[i] = this.relationships[i].Clone();
                }
            }
            tableDetails.supportedQueryFormats = supportedQueryFormats;
            tableDetails.supportsAdvancedQueries = supportsAdvancedQueries;
            tableDetails.supportsStatistics = supportsStatistics;
            // A null timeInfo is left null in the copy.
            if (this.timeInfo != null) tableDetails.timeInfo = this.timeInfo.Clone();
            tableDetails.type = this.type;
            tableDetails.typeIdField = this.typeIdField;
            if (this.types != null)
            {
                tableDetails.types = new FeatureType[this.types.Length];
                for (int i = 0; i < this.types.Length; i++)
                {
                    tableDetails.types[i] = this.types[i].Clone();
                }
            }
            tableDetails.useStandardizedQueries = useStandardizedQueries;
            tableDetails.currentVersion = currentVersion;
            return tableDetails;
        }
    }
}
