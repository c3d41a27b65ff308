using System;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;

namespace Peldavia.MapGISCitySvr.Virtualmeter
{
    /// <summary>
    /// 虚拟流量表操作接口
    /// </summary>
    public interface IVirtualmeterFactory : IServiceFactory, ICloneable
    {
        /// <summary>
        /// 虚拟流量表的操作
        /// </summary>
        /// <param name="mapServerName">服务名称</param>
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
        /// <returns></returns>
        VirtualmeterResult VirtualmeterOperator(string mapServerName, string type, string geometryType, string geometry, string oid, string region, int inRS, string no,
                                                string position, string user, string total, string lose, string loserate, string remark, string watermeters,
                                                string imageDisplay, string mapExtent, int tolerance);
    }
}
