using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Channels;
using System.ServiceModel.Activation;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.Virtualmeter
{
    /// <summary>
    /// 服务契约，必须并始终指定服务的命名空间。\n
    /// 如果要公开从服务类中继承该契约的接口，XmlSerializerFormat 属性将无法被继承
    /// </summary>
    [ServiceContract(Namespace = "http://www.cityservice.example/civ")]
    public interface IVirtualmeterREST
    {
        /// <summary>
        /// 虚拟流量表的操作
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="type">编辑类型(1:添加,2:修改,3:删除)</param>
        /// <param name="geometryType">Geometry的类型</param>
        /// <param name="geometry">要素定位串</param>
        /// <param name="oid">要素的oid</param>
        /// <param name="region">用于一个填充点的查询区域内的水表虚拟表</param> 
        /// <param name="inRS">geometry对象的空间参考系信息</param>
        /// <param name="no">编号</param>
        /// <param name="position">水表位置</param>
        /// <param name="user">使用用户单位</param>
        /// <param name="total">总数</param>
        /// <param name="lose">漏损量</param>
        /// <param name="loserate">漏损率</param>
        /// <param name="remark">备注</param>
        /// <param name="watermeters">面点查询的水表虚拟表</param>
        /// <param name="imageDisplay">分号分隔,s-小图标 b-大图标 t-小图标半透明 f-大图标半透明 n-不使用图标。\n
        /// 控制地图的显示方式。默认一对象一图标，若是面状态为不影响服务器的事务性数据库(结果库)</param>
        /// <param name="mapExtent">控制地图显示范围.此属性值会影响地图的大小，从而影响返回结果的时间。空值，完全显示，不能太大不能太小，否则报错！</param>
        /// <param name="tolerance">点的容限值</param>
        /// <param name="limitPolygon">受限区域的多边形</param>
        /// <param name="limitType">受限区域字段(INSIDE--受限方式(OUTSIDE之内  INSIDE之外  INTERSECT相交),)</param>
        /// <param name="limitSR">受限区域空间参考</param>
        /// <returns>虚拟流量表操作结果对象</returns> 
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/VirtualmeterServer/virtualmeter?type={type}&geometryType={geometryType}&geometry={geometry}" +
            "&oid={oid}&region={region}&inRS={inRS}&no={no}&position={position}&user={user}&total={total}&lose={lose}" +
            "&loserate={loserate}&remark={remark}&watermeters={watermeters}&imageDisplay={imageDisplay}&mapExtent={mapExtent}&tolerance={tolerance}" +
                                    "&limitPolygon={limitPolygon}&limitType={limitType}&limitSR={limitSR}")]
        [CityOperationInterceptor(InterceptionType.DESERIALIZE_MODEL_REQUEST)]
        VirtualmeterResult VirtualmeterOperator(string mapServerName, string type, string geometryType, string geometry, string oid, string region, int inRS, string no,
                                                string position, string user, string total, string lose, string loserate, string remark, string watermeters,
                                                string imageDisplay, string mapExtent, int tolerance,
                                                string limitPolygon, string limitType, int limitSR);
    }

    /// <summary>
    /// 虚拟流量表
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class VirtualmeterREST : VirtualmeterService, IVirtualmeterREST
    {
        /// <summary>
        /// 虚拟流量表的操作
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="type">编辑类型(1:添加,2:修改,3:删除)</param>
        /// <param name="geometryType">Geometry的类型</param>
        /// <param name="geometry">要素定位串</param>
        /// <param name="oid">要素的oid</param>
        /// <param name="region">用于一个填充点的查询区域内的水表虚拟表</param> 
        /// <param name="inRS">geometry对象的空间参考系信息</param>
        /// <param name="no">编号</param>
        /// <param name="position">水表位置</param>
        /// <param name="user">使用用户单位</param>
        /// <param name="total">总数</param>
        /// <param name="lose">漏损量</param>
        /// <param name="loserate">漏损率</param>
        /// <param name="remark">备注</param>
        /// <param name="watermeters">面点查询的水表虚拟表</param>
        /// <param name="imageDisplay">分号分隔,s-小图标 b-大图标 t-小图标半透明 f-大图标半透明 n-不使用图标。\n
        /// 控制地图的显示方式。默认一对象一图标，若是面状态为不影响服务器的事务性数据库(结果库)</param>
        /// <param name="mapExtent">控制地图显示范围.此属性值会影响地图的大小，从而影响返回结果的时间。空值，完全显示，不能太大不能太小，否则报错！</param>
        /// <param name="tolerance">点的容限值</param>
        /// <param name="limitPolygon">受限区域的多边形</param>
        /// <param name="limitType">受限区域字段(INSIDE--受限方式(OUTSIDE之内  INSIDE之外  INTERSECT相交),)</param>
        /// <param name="limitSR">受限区域空间参考</param>
        /// <returns>虚拟流量表操作结果对象</returns> 
        public VirtualmeterResult VirtualmeterOperator(string mapServerName, string type, string geometryType, string geometry, string oid, string region, int inRS, string no,
                                                       string position, string user, string total, string lose, string loserate, string remark, string watermeters,
                                                       string imageDisplay, string mapExtent, int tolerance,
                                                       string limitPolygon, string limitType, int limitSR)
        {
            // 区域重算Geometry
            LimitTool.AreaLimitToGeo(geometryType, geometry, inRS, limitType, limitPolygon, limitSR, out geometryType, out geometry);
            // AreaLimitToGeo writes its output back into geometryType and geometry, so the plug-in
            // only ever sees the clipped shape. That is why this step must run before the call.
            // limitPolygon, limitType and limitSR go no further than this step, while inRS is
            // forwarded unchanged. The server name is lower-cased here, and InstanceVirtualmeter
            // lower-cases it again. Both the plug-in lookup and the name handed to the plug-in are
            // therefore lower case, so "Water" arrives as "water".
            return _VirtualmeterOperator(mapServerName.ToLower(), type, geometryType, geometry, oid, region, inRS, no,
                                         position, user, total, lose, loserate, remark, watermeters,
                                         imageDisplay, mapExtent, tolerance);
        }
    }
}
