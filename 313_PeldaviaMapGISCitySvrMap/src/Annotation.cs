/*
 * Defines the result models the map service returns for attribute edits, file downloads, SDE query
 * condition strings, Excel export, annotation labels and theme maps, along with PostTranTool,
 * which turns a form-style POST body into typed parameters. Several result classes set a failure
 * state in their constructors, with Success false and an empty message, and create their lists up
 * front so callers can add items without null checks. Both PostTranTool methods parse the same
 * way: split the body on '&', take the text before the first '=' as the key and the rest as the
 * value, and assign the matching out parameter. Keys that are absent keep their defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.Map
{
    /// <summary>
    /// Holds a width and height as doubles together with two text labels; only ToString does any
    /// work.
    /// </summary>
    public class pxSize
    {
        public string name { get; set; }
        public double width { get; set; }
        public double height { get; set; }
        /// <summary>
        /// 分幅框名
        /// </summary>
        public string box { get; set; }

        /// <summary>
        /// Rounds both sides to the nearest integer and joins them as "width,height".
        /// Convert.ToInt32 rounds halves to the even neighbour, so 210.5 by 297.5 gives "210,298"
        /// and 210.6 by 297.4 gives "211,297". A value outside the Int32 range throws
        /// OverflowException.
        /// </summary>
        public override string ToString()
        {
            int iWidth = Convert.ToInt32(width);
            int iHeight = Convert.ToInt32(height);
            return iWidth.ToString() + "," + iHeight.ToString();
        }
    }

    /// <summary>
    /// 更新字段内容的返回模型
    /// </summary>
    [DataContract]
    public class ModifyAttInfo
    {
        /// <summary>
        /// Copies the five arguments into the properties one to one without checking them, so null
        /// or empty strings are stored as given. There is no parameterless constructor, so every
        /// instance needs all five values.
        /// </summary>
        public ModifyAttInfo(string ServerName, string layerid,
            string tag, string fieldkey, string fieldvalue) {
            this.ServerName = ServerName;
            this.layerid = layerid;
            this.tag = tag;
            this.fieldkey = fieldkey;
            this.fieldvalue = fieldvalue;
        }
         public string ServerName { get; set; }
        public string layerid { set; get; }
        public string tag { set; get; }
        public string fieldkey { set; get; }
        public string fieldvalue { set; get; }
    }
    /// <summary>
    /// 更新字段的返回模型
    /// </summary>
    [DataContract]
    public class ModifyAttResult
    {
        /// <summary>
        /// 成功返回错误为0 
        /// </summary>
        [DataMember(Order = 0)]
        public string Success{ set; get; }

        /// <summary>
        /// 错误信息
        /// </summary>
        [DataMember(Order = 1)]
        public string Message { set; get; }
    }
    #region 下载
    /// <summary>
    /// 文件下载列表
    /// </summary>
    [DataContract]
    public class Downloadlist
    {
        /// <summary>
        /// Creates Zipfilenames as an empty list so names can be added at once; Success and
        /// HasFolder start false and Pathroot starts null.
        /// </summary>
        public Downloadlist()
        {
            Zipfilenames = new List<string>();
        }
        /// <summary>
        /// 是否成功失败
        /// </summary>
        [DataMember(Order = 0)]
        public bool Success { set; get; }

        /// <summary>
        /// 传的出图范围是否为多个
        /// </summary>
        [DataMember(Order = 1)]
        public bool HasFolder { set; get; }

        /// <summary>
        /// 路径的跟
        /// </summary>
        [DataMember(Order = 2)]
        public string Pathroot { set; get; }

        /// <summary>
        /// 返回的构件文件的名称列表
        /// </summary>
        [DataMember(Order = 3)]
        public List<string> Zipfilenames { set; get; }
    }
    #endregion
    /// <summary>
    /// SDE查询条件生成US_QUERY语句结果模型
    ///</summary>
    [DataContract]
    public class OperateQueryWhereStrResult
    {
        /// <summary>
        /// Starts as a failure with an empty message, so a caller only sets Success to true once
        /// the work has completed.
        /// </summary>
        public OperateQueryWhereStrResult()
        {
            Success = false;
            Msg = "";
        }
        /// <summary>
        /// 是否成功标识
        /// </summary>
        [DataMember(Order = 0)]
        public bool Success { set; get; }
        /// <summary>
        /// 返回的操作信息
        /// </summary>
        [DataMember(Order = 1)]
        public string Msg { set; get; }
    }
    /// <summary>
    /// sde 中查询条件的结果模型
    /// </summary>
    [DataContract]
    public class GetQueryWhereStrResult
    {
        /// <summary>
        /// Starts as a failure with an empty message and an empty StrList, so a result returned
        /// early still carries a list instead of null.
        /// </summary>
        public GetQueryWhereStrResult()
        {
            Success = false;
            Msg = "";
            StrList = new List<string>();
        }
        /// <summary>
        /// 成功标识
        /// </summary>
        [DataMember(Order = 0)]
        public bool Success { set; get; }
        /// <summary>
        /// 返回的信息
        /// </summary>
        [DataMember(Order = 1)]
        public string Msg { set; get; }

        /// <summary>
        /// The returned strings; the list is empty, not null, unless a caller replaces it.
        /// </summary>
        [DataMember(Order = 2)]
        public List<string> StrList { set; get; }
    }



    /// <summary>
    /// Excel导出结果模型
    ///</summary>
    [DataContract]
    public class ExportExcelResult
    {
        /// <summary>
        /// Starts as a failure with an empty message and an empty file name, so a result returned
        /// before any export still holds non-null strings.
        /// </summary>
        public ExportExcelResult()
        {
            Success = false;
            Msg = "";
            fileName = "";
        }
        /// <summary>
        /// 是否导出成功标识
        /// </summary>
        [DataMember(Order = 0)]
        public bool Success { set; get; }
        /// <summary>
        /// 导出成功或失败下 返回信息
        /// </summary>
        [DataMember(Order = 1)]
        public string Msg { set; get; }
        /// <summary>
        /// 导出Excel文件名
        /// </summary>
        [DataMember(Order = 1)]
        public string fileName { set; get; }
    }
    /// <summary>
    ///GIS系统服务端接口POST中需对各参数进行处理即转换
    ///</summary>
    public class PostTranTool
    {
        /// <summary>
        /// The body is empty; both parsing methods are static and need no instance.
        /// </summary>
        public  PostTranTool()
        {



        }
        //MapQueryLayer图查询POST数据处理
        public static void MapQueryLayerPostTran(string post,out string geometryType,out string geometry
            ,out int inSR, out double bufdistance, out string text, out string where, out string spatialRel, 
            out bool returnGeometry, out int outSR, out string outFields, out string paging, 
            out string orderby, out string f
            ,out string limitPolygon, out string limitType, out int limitSR)
        {
            // Each out parameter gets its default before parsing starts: null for strings, 0 for
            // numbers and false for returnGeometry. Any key missing from the post keeps that
            // value.
            geometryType = null;
            geometry = null;
            inSR =0; 
            bufdistance = 0;
            text = null;
            where = null;
            spatialRel =null;
            returnGeometry = false;
            outSR =0 ;
            outFields = null;
            paging = null; 
            orderby = null;
            f =null;
            limitPolygon = null;
            limitType = null;
            limitSR = 0;

            // Splits the body into key=value pairs on '&'. A null post makes Split throw. Keys
            // that the switch below does not list are ignored, and if a key appears twice, the
            // later pair overwrites the earlier one.
            String[] POSTstrArray = post.Split('&');
            foreach (string item in POSTstrArray)
            {
                
                // A segment without '=', such as the empty piece left by a trailing '&', is
                // skipped entirely.
                if (item.Contains("="))
                {
                    string value = "";
                    // Rebuilds the value from every piece after the first '=', adding '=' after
                    // each one, so a value may itself contain '='. For "where=a=b" the pieces are
                    // "where", "a" and "b", and the value becomes "a=b=" before trimming.
                    for (int j = 1; j < item.Split('=').Count(); j++)
                    {
                        value = value + item.Split('=')[j] + "=";
                    }
                    // Removes the one trailing '=' the loop added. For "f=" the loop yields "=",
                    // and trimming leaves "", so an empty string is assigned instead of the
                    // default.
                    if (!string.IsNullOrEmpty(value))
                    {
                        value = value.Substring(0, value.Length - 1);
                    }
                    // The key is the text before the first '=' and is matched case-sensitively, so
                    // "InSR" does not match "inSR". Values are used exactly as received, with no
                    // percent or plus decoding applied here.
                    switch (item.Split('=')[0])
                    {
                        case "geometryType":
                            geometryType = value;
                            break;
                        case "geometry":
                            geometry = value;
                            break;
                        case "inSR":
                            // int.Parse throws FormatException on an empty or non-numeric value
                            // and OverflowException outside the Int32 range, which ends the whole
                            // parse. The same holds for outSR and limitSR.
                            inSR = int.Parse(value);
                            break;
                        case "text":
                            text = value;
                            break;
                        case "bufdistance":
                            // double.Parse uses the current culture, so the decimal separator it
                            // expects depends on the server's culture settings.
                            bufdistance = double.Parse(value);
                            break;
                        case "where":
                            where = value;
                            break;
                        case "spatialRel":
                            spatialRel = value;
                            break;
                        case "returnGeometry":
                            // bool.Parse accepts only "true" or "false" in any letter case, with
                            // surrounding whitespace allowed; "1" or an empty value throws
                            // FormatException.
                            returnGeometry = bool.Parse(value);
                            break;
                        case "outSR":
                            outSR = int.Parse(value);
                            break;
                        case "outFields":
                            outFields = value;
                            break;
                        case "paging":
                            paging  = value;
                            break;
                        case "orderby":
                            orderby = value;
                            break;
                        case "f":
                            f = value;
                            break;
                        case "limitPolygon":
                            limitPolygon = value;
                            break;
                        case "limitType":
                            limitType = value;
                            break;
                        case "limitSR":
                            limitSR = int.Parse(value);
                            break;

                    }
                }
            }
        }
        //MapDownload的POST数据转换
        public static void MapDownloadPostTran(string post, out string geometryType, out string geometry, out int bboxSR, out string direction, out string layers,
            out string papersize, out string pageedge, out string paperscale, out int printSR, out int dpi, out string printtype, out string dScale,
            out bool isUnzip, out string format, out string tempvar, out string tileserverurl, out string screensize, out string imgsize, out string framevar,
            out ExportEnum  f,
            out string limitPolygon, out string limitType, out int limitSR,
            out bool bRapidOut,out string classificationField)
        {
            // Defaults apply to every key missing from the post. Note that f defaults to
            // ExportEnum.image and bRapidOut defaults to true, not false.
            geometryType = null;
            geometry = null;
            bboxSR = 0;
            direction = null;
            layers = null;
            papersize = null;
            pageedge = null;
            paperscale = null;
            printSR = 0;
            dScale = null;
            dpi = 0;
            printtype = null;
            isUnzip = false;
            format = null;
            tempvar = null;
            tileserverurl = null;
            screensize = null;
            imgsize = null;
            framevar = null;
            f = ExportEnum.image;
            limitPolygon = null;
            limitType = null;
            limitSR = 0;
            bRapidOut = true;
            classificationField = null;

            // Parses pairs exactly as MapQueryLayerPostTran does. It skips segments without '=',
            // takes the key from before the first '=', and keeps any later '=' inside the value.
            String[] POSTstrArray = post.Split('&');
            foreach (string item in POSTstrArray)
            {

                if (item.Contains("="))
                {
                    string value = "";
                    for (int j = 1; j < item.Split('=').Count(); j++)
                    {
                        value = value + item.Split('=')[j] + "=";
                    }
                    if (!string.IsNullOrEmpty(value))
                    {
                        value = value.Substring(0, value.Length - 1);
                    }
                    switch (item.Split('=')[0])
                    {
                        case "geometryType":
                            geometryType = value;
                            break;
                        case "geometry":
                            geometry = value;
                            break;
                        case "bboxSR":
                            // bboxSR, printSR, dpi and limitSR all go through int.Parse, so an
                            // empty or non-numeric value throws and stops the parse.
                            bboxSR = int.Parse(value);
                            break;
                        case "direction":
                            direction = value;
                            break;
                        case "layers":
                            layers = value;
                            break;
                        case "papersize":
                            papersize = value;
                            break;
                        case "pageedge":
                            pageedge = value;
                            break;
                        case "paperscale":
                            paperscale = value;
                            break;
                        case "printSR":
                            printSR = int.Parse(value);
                            break;
                        case "dpi":
                            dpi = int.Parse(value);
                            break;
                        case "printtype":
                            printtype = value;
                            break;
                        case "dScale":
                            dScale = value;
                            break;
                        case "isUnzip":
                            // bool.Parse accepts only "true" or "false" in any letter case;
                            // anything else throws FormatException.
                            isUnzip = bool.Parse(value);
                            break;
                        case "format":
                            format = value;
                            break;
                        case "tempvar":
                            tempvar = value;
                            break;
                        case "tileserverurl":
                            tileserverurl = value;
                            break;
                        case "screensize":
                            screensize = value;
                            break;
                        case "imgsize":
                            imgsize = value;
                            break;
                        case "f":
                            // With ignoreCase false, the member name must match in exact case, and
                            // an unknown or empty name throws ArgumentException. A numeric string
                            // is also accepted and converted straight to the enum value.
                            f = (ExportEnum)Enum.Parse(typeof(ExportEnum),value,false);
                            break;
                        case "limitPolygon":
                            limitPolygon = value;
                            break;
                        case "limitType":
                            limitType = value;
                            break;
                        case "limitSR":
                            limitSR = int.Parse(value);
                            break;
                        case "bRapidOut":
                            // Here value is never null, so Convert.ToBoolean behaves like
                            // bool.Parse. Sending "false" in any letter case is the way to turn
                            // off the true default.
                            bRapidOut= Convert.ToBoolean(value);
                            break;
                        case "framevar":
                            framevar = value;
                            break;
                        case "classificationField":
                            classificationField = value;
                            break;
                    }
                }
            }

        }
    }

    #region 标注相关
    /// <summary>
    /// 获取动态注记图层名称及ID列表结果模型
    /// </summary>
    [DataContract]
    public class GetDispLabelOperResult
    {
        /// <summary>
        /// Success is a string here and starts as "false", with an empty message and an empty
        /// LayerInfoData list.
        /// </summary>
        public GetDispLabelOperResult()
        {
            Success = "false";
            Message = "";
            LayerInfoData = new List<LayerLabelInfo>();
        }
        /// <summary>
        /// 是否成功
        /// </summary>
        [DataMember(Order = 1)]
        public string Success { set; get; }
        /// <summary>
        /// 操作信息
        /// </summary>
        [DataMember(Order = 2)]
        public string Message { set; get; }

        /// <summary>
        /// The layer entries of the result; the list is empty, not null, unless replaced.
        /// </summary>
        [DataMember(Order = 3)]
        public List<LayerLabelInfo> LayerInfoData { set; get; }


    }

    /// <summary>
    /// 获取注记结果模型
    /// </summary>
    [DataContract]
    public class LayerLabelInfo
    {
        /// <summary>
        /// A new entry has LayerID "0", an empty label list and a FormatInfo whose properties all
        /// stay null until they are filled.
        /// </summary>
        public LayerLabelInfo()
        {
            LayerID = "0";
            LabelInfoData = new List<LabelInfo>();
            FormatInfoData = new FormatInfo();
        }

        /// <summary>
        /// 注记图层ID
        /// </summary>
        [DataMember(Order = 1)]
        public string LayerID { set; get; }
        /// <summary>
        /// 注记数据
        /// </summary>
        [DataMember(Order = 2)]
        public List<LabelInfo> LabelInfoData { set; get; }

        /// <summary>
        /// 注记样式
        /// </summary>
        [DataMember(Order = 3)]
        public FormatInfo FormatInfoData { set; get; }
    }

    /// <summary>
    /// 注记模型
    /// </summary>
    [DataContract]
    public class LabelInfo
    {
        /// <summary>
        /// 注记值
        /// </summary>
        [DataMember(Order = 1)]
        public string Text { set; get; }
        /// <summary>
        /// X 中心点
        /// </summary>
        [DataMember(Order = 2)]
        public string X { set; get; }
        /// <summary>
        /// Y
        /// </summary>
        [DataMember(Order = 3)]
        public string Y { set; get; }
        /// <summary>
        /// XMin
        /// </summary>
        [DataMember(Order = 4)]
        public string XMin { set; get; }
        /// <summary>
        /// XMax
        /// </summary>
        [DataMember(Order = 5)]
        public string XMax { set; get; }
        /// <summary>
        /// YMin
        /// </summary>
        [DataMember(Order = 6)]
        public string YMin { set; get; }
        /// <summary>
        /// YMax
        /// </summary>
        [DataMember(Order = 7)]
        public string YMax { set; get; }

        /// <summary>
        /// Angle is carried as text like the coordinates above, and this class sets no format for
        /// it.
        /// </summary>
        [DataMember(Order = 8)]
        public string Angle { set; get; }
    }

    /// <summary>
    /// 注记样式
    /// </summary>
    [DataContract]
    public class FormatInfo
    {
        /// <summary>
        /// Every style setting, including on/off values such as Bold and Underline, is a string, so
        /// the code that fills and reads them decides the text format.
        /// </summary>
        [DataMember(Order = 1)]
        public string Font { set; get; }
        [DataMember(Order = 2)]
        public string Color { set; get; }

        [DataMember(Order = 3)]
        public string Hvpl { set; get; }

        [DataMember(Order = 4)]
        public string Underline { set; get; }
        [DataMember(Order = 5)]
        public string Strikethought { set; get; }
        [DataMember(Order = 6)]
        public string Bold { set; get; }

        [DataMember(Order = 7)]
        public string Outline { set; get; }

        [DataMember(Order = 8)]
        public string Hollow { set; get; }
        [DataMember(Order = 9)]
        public string Shadow { set; get; }
        [DataMember(Order = 10)]
        public string bkFrmClr { set; get; }//表格注记内的颜色
    }
    #endregion

    #region 主题图

    #region 全专题图

    /// <summary>
    /// 获取主题图数据
    /// </summary>
    [DataContract]
    public class GetThemeListOperResult
    {
        /// <summary>
        /// Starts as a failure with an empty message and an empty themeLayers list.
        /// </summary>
        public GetThemeListOperResult()
        {
            this.success = false;
            this.message = "";
            this.themeLayers = new List<ThemeLayer>();
        }
        /// <summary>
        /// 是否操作成功
        /// </summary>
        [DataMember(Order = 1)]
        public  bool success { get; set; }
        /// <summary>
        /// 错误信息
        /// </summary>
        [DataMember(Order = 2)]
        public string message { get; set; }
        /// <summary>
        /// 图层主题
        /// </summary>
        [DataMember(Order = 3)]
        public List<ThemeLayer> themeLayers { get; set; }
    }

    [DataContract]
    public class ThemeLayer
    {

        /// <summary>
        /// Layer ID and name start as empty strings, not null, and themeList starts empty.
        /// </summary>
        public ThemeLayer()
        {
            this.layerID = "";
            this.layerName = "";
            this.themeList = new List<Theme>();
        }

        /// <summary>
        /// 图层ID
        /// </summary>
        [DataMember(Order = 1)]
        public string layerID { get; set; }
        /// <summary>
        /// 图层名称
        /// </summary>
        [DataMember(Order = 1)]
        public string layerName { get; set; }
        /// <summary>
        /// 图层专题图集合
        /// </summary>
        [DataMember(Order = 1)]
        public List<Theme> themeList { get; set; }
    }

    [DataContract]
    public class Theme
    {
        /// <summary>
        /// themeVisible starts false and sectionList empty, while themeType is not set and stays
        /// null.
        /// </summary>
        public Theme()
        {
            this.themeName = "";
            this.themeVisible = false;
            this.sectionList = new List<ThemeSection>();
        }
        /// <summary>
        /// 专题图名称
        /// </summary>
        [DataMember(Order = 1)]
        public string themeName { get; set; }
        /// <summary>
        /// 专题图可见性
        /// </summary>
        [DataMember(Order = 2)]
        public bool themeVisible { get; set; }
        /// <summary>
        /// 专题图类型
        /// </summary>
        [DataMember(Order = 3)]
        public string themeType { get; set; }
        /// <summary>
        /// 专题图子图层
        /// </summary>
        [DataMember(Order = 4)]
        public List<ThemeSection> sectionList { get; set; }
    }

    /// <summary>
    /// No member gets a default, so the strings start null and sectionVisible starts false;
    /// sectionIndex is carried as text, not as a number.
    /// </summary>
    [DataContract]
    public class ThemeSection
    {
        /// <summary>
        /// 子图名称
        /// </summary>
        [DataMember(Order = 1)]
        public string sectionName { get; set; }
        /// <summary>
        /// 子图别名
        /// </summary>
        [DataMember(Order = 2)]
        public string sectionAlias { get; set; }
        /// <summary>
        /// 子图索引
        /// </summary>
        [DataMember(Order = 3)]
        public string sectionIndex { get; set; }
        /// <summary>
        /// 是否可见
        /// </summary>
        [DataMember(Order = 4)]
        public bool sectionVisible { get; set; }

        [DataMember(Order = 5)]
        public string sectionLegend{set;get;}
    }

    #endregion

    #region 注记专题图

    /// <summary>
    /// 获取地图服务中注记专题图列表结果模型
    /// </summary>
    [DataContract]
    public class GetDynamicAnnotationListOperResult
    {
        /// <summary>
        /// Starts as a failure with an empty message and an empty layer list; mapServerName is left
        /// null.
        /// </summary>
        public GetDynamicAnnotationListOperResult()
        {
            this.success = false;
            this.message = "";
            this.dynamicAnnotationLayers = new List<DynamicAnnotationLayer>();
        }

        /// <summary>
        /// 操作是否执行成功
        /// </summary>
        [DataMember(Order = 1)]
        public bool success { get; set; }
        /// <summary>
        /// 操作相关信息
        /// </summary>
        [DataMember(Order = 2)]
        public string message { get; set; }

        [DataMember(Order = 3)]
        public string mapServerName { get; set; }
        /// <summary>
        /// 注记专题图列表
        /// </summary>
        [DataMember(Order = 4)]
        public List<DynamicAnnotationLayer> dynamicAnnotationLayers { get; set; }
    }

    /// <summary>
    /// Carries one layer's name and ID as strings, with no defaults set.
    /// </summary>
    [DataContract]
    public class DynamicAnnotationLayer
    {
        /// <summary>
        /// 图层名称
        /// </summary>
        [DataMember(Order = 1)]
        public string layerName { get; set; }
        /// <summary>
        /// 图层ID
        /// </summary>
        [DataMember(Order = 2)]
        public string layerID { get; set; }
    }
    #endregion
    #endregion
}
