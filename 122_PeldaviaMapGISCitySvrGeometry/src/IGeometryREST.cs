/*
 * WCF contract for the geometry REST endpoint: six operations, each marked OperationContract and
 * each carrying the same CityOperationInterceptor setting. GET routes take their arguments from
 * the query string. Each brace name binds to the method parameter of that name, and WCF converts
 * the text to that parameter's type, so f becomes an ExportEnum and dradius a double. The lengths
 * and areasAndLengths paths are also mapped for POST, each taking the raw body as a Stream that
 * GeometryREST parses itself.
 */
using System;
using System.Management;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.GeoMethod;
using System.IO;
using System.Configuration;  //ConfigurationManager命名空间还要using上System.Configuration
using System.ServiceModel.Web;
using System.ServiceModel.Description;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using LBase;
using Peldavia.MapGISCitySvr.Lawer.DataAccess;
using Peldavia.MapGISCitySvr.Lawer;

namespace Peldavia.MapGISCitySvr.Geometry
{
    /// <summary>
    /// Binding follows the parameter names in this interface, not those in GeometryREST, which
    /// calls the format parameter type. inSR and sr fill inputwkid, outSR fills outputwkid, and
    /// geometries, polylines and polygons fill pathpoints. Renaming a parameter here means renaming
    /// its brace name in the UriTemplate too. The lengths path has both a GET and a POST route, as
    /// does areasAndLengths, and WCF tells each pair apart by HTTP method. With a Stream as the
    /// only parameter, WCF hands the request body over unread.
    /// </summary>
    [ServiceContract(Namespace = "http://www.vendor.example/civ")]
    public interface IGeometryREST
    {
        #region 坐标转换
        /// <summary>
        /// 坐标转换
        /// </summary>
        /// <param name="inputwkid">输入坐标系</param>
        ///  <param name="outputwkid">输出坐标系</param>
        ///  <param name="pathpoints">点集</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "project?inSR={inputwkid}&outSR={outputwkid}&geometries={pathpoints}&f={f}")]
        [CityOperationInterceptor(Lawer.Base.InterceptionType.TraceLogPerf)]
        string Trancoordinator_path(string inputwkid, string outputwkid, string pathpoints, ExportEnum f);
         #endregion

        #region 计算点线面
        /// <summary>
        ///  获取中心的线长度
        /// </summary>
        /// <param name="inputwkid"></param>
        /// <param name="pathpoints"></param>
        /// <param name="type">JSON字符串</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "lengths?sr={inputwkid}&polylines={pathpoints}&f={f}")]
        [CityOperationInterceptor(Lawer.Base.InterceptionType.TraceLogPerf)]
        Length Calculatelength(string inputwkid, string pathpoints, ExportEnum f);
        /// <summary>
        /// 获取长度和面积
        /// </summary>
        /// <param name="inputwkid"></param>
        /// <param name="pathpoints"></param>
        /// <param name="type">JSON字符串</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "areasAndLengths?sr={inputwkid}&polygons={pathpoints}&f={f}")]
        [CityOperationInterceptor(Lawer.Base.InterceptionType.TraceLogPerf)]
        AreasAndLengths Calcuateareaandlength(string inputwkid, string pathpoints, ExportEnum f);
        #endregion
        /// <summary>
        ///  获取中心的线长度
        /// </summary>
        /// <param name="inputwkid"></param>
        /// <param name="pathpoints"></param>
        /// <param name="type">JSON字符串</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "lengths")]
        [CityOperationInterceptor(Lawer.Base.InterceptionType.TraceLogPerf)]
        Length CalculatelengthPost(Stream stream);
        /// <summary>
        /// 获取长度和面积
        /// </summary>
        /// <param name="inputwkid"></param>
        /// <param name="pathpoints"></param>
        /// <param name="type">JSON字符串</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "areasAndLengths")]
        [CityOperationInterceptor(Lawer.Base.InterceptionType.TraceLogPerf)]
        AreasAndLengths CalcuateareaandlengthPost(Stream stream);
        /// <summary>
        /// 缓冲分析服务
        /// </summary>
        /// <param name="ServerName">服务名称(可输入为空值）数据库用户名称/数据库名称/数据库连接字符串/数据表名称/字段名称（如:localhost/xads22/DBIITest/da8888/da%24ad)。（DBIType可输入为空值，必须为8）</param>
        /// <param name="strDotsInfo">字符串存放的点集(格式如；点个数！横坐标XX！纵坐标XX：点个数；横坐标XX！纵坐标XX)</param>
        /// <param name="strLineInfo">线集字符（格式如：线个数；线1ID！横坐标1！纵坐标1：线1ID！横坐标2！纵坐标2：线1ID！横坐标3！纵坐标3：线2ID！横坐标1！纵坐标1）</param>
        /// <param name="strRegInfo">面集字符（格式如：面个数；面1ID！横坐标1！纵坐标1：面1ID！横坐标2！纵坐标2：面1ID！横坐标3！纵坐标3：面2ID！横坐标1！纵坐标1）</param>
        /// <param name="dradius">分析半径</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "BufferCalculate?ServerName={ServerName}&strDotsInfo={strDotsInfo}&strLineInfo={strLineInfo}&strRegInfo={strRegInfo}&dradius={dradius}")]
        [CityOperationInterceptor(Lawer.Base.InterceptionType.TraceLogPerf)]
        BufferResult BufferCalculate(string ServerName, string strDotsInfo, string strLineInfo, string strRegInfo, double dradius);
    }
   
}
