/*
 * Contract for the plugin that GeometryService obtains through AssemblyTool.IPlugInstance: three
 * measurement calls and the buffer call, each receiving the arguments the REST endpoint got. It
 * extends IServiceFactory, so an implementation must satisfy that interface as well.
 */
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer;



namespace Peldavia.MapGISCitySvr.Geometry
{
    public interface IGeometryFactory : IServiceFactory
    {
        /// <summary>
        /// Returns a plain string, while the length and area calls return data contract objects.
        /// </summary>
        string _Trancoordinator_path(string inputwkid, string outputwkid, string pathpoints, ExportEnum type);
        Length _Calculatelength(string inputwkid, string pathpoints, ExportEnum type);
        AreasAndLengths _Calcuateareaandlength(string inputwkid, string pathpoints, ExportEnum type);
        /// <summary>
        /// 缓冲分析服务
        /// </summary>
        /// <param name="ServerName">服务名称(可输入为空值）数据库用户名称/数据库名称/数据库连接字符串/数据表名称/字段名称（如:localhost/xads22/DBIITest/da8888/da%24ad)。（DBIType可输入为空值，必须为8）</param>
        /// <param name="strDotsInfo">字符串存放的点集(格式如；点个数！横坐标XX！纵坐标XX：点个数；横坐标XX！纵坐标XX)</param>
        /// <param name="strLineInfo">线集字符（格式如：线个数；线1ID！横坐标1！纵坐标1：线1ID！横坐标2！纵坐标2：线1ID！横坐标3！纵坐标3：线2ID！横坐标1！纵坐标1）</param>
        /// <param name="strRegInfo">面集字符（格式如：面个数；面1ID！横坐标1！纵坐标1：面1ID！横坐标2！纵坐标2：面1ID！横坐标3！纵坐标3：面2ID！横坐标1！纵坐标1）</param>
        /// <param name="dradius">分析半径</param>
        /// <returns></returns>
        BufferResult BufferCalculate(string ServerName, string strDotsInfo, string strLineInfo, string strRegInfo, double dradius);
    }
}
