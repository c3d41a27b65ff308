using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer;

namespace Peldavia.MapGISCitySvr.Locator
{
    /// <summary>
    /// 工厂
    /// </summary>
    public interface ILocatorFactory : IServiceFactory, ICloneable
    {
        #region 1基于MapGIS地址定位
        /// <summary>
        /// 通过对比配置文档，执行基于MapGIS地址定位
        /// </summary>
        /// <param name="ServerName">发布名</param>
        /// <param name="keyfield">关键字查询</param>
        /// <param name="outfield">输出字段</param>
        /// <param name="type">返回值类型</param>
        /// <returns></returns>
        ListAddress _Locator_address(string ServerName, string keyfield, string outfield, ExportEnum type);

        /// <summary>
        /// 通过对比配置文档，执行基于MapGIS地址定位
        /// </summary>
        /// <param name="ServerName">发布名</param>
        /// <param name="keyfield">关键字查询</param>
        /// <param name="outfield">输出字段</param>
        /// <param name="userid">用户Id,为空时返回单户定位结果，否则返回多户定位结果</param>
        /// <param name="type">分词类型</param>
        /// <param name="f">返回值类型</param>
        /// <param name="paging">分页字符串</param>
        /// <returns></returns>
        ListCandidate _Locator_mapgis(string ServerName, string keyfield, string outfield, string userid, string type, ExportEnum f, string paging);
        #endregion

        #region 1.1 基于MapGIS的地址定位服务返回值类型为文件
        /// <summary>
        /// 基于MapGIS的地址定位服务返回值类型为文件
        /// </summary>
        /// <param name="infor">基于MapGIS的地址定位信息传入</param>
        /// <returns></returns>
        FindCandidateByFile _Locator_mapgisByFile(FindCandidateInfor infor);
        #endregion

        #region 1.2 基于定位联想
        /// <summary>
        /// 基于MapGIS与定位联想
        /// </summary>
        /// <param name="ServerName">发布名</param>
        /// <param name="keyfield">关键字查询</param>
        /// <param name="locationfield">已知分词信息</param>
        /// <param name="userid">用户ＩＤ</param>
        /// <param name="type">搜索分支</param>
        /// <param name="f">返回值类型</param>
        /// <returns></returns>
        TipCandidate _Locator_tip(string ServerName, string keyfield, string locationfield, string userid, string type, ExportEnum f);

        /// <summary>
        /// 基于MapGIS的联想地址查询
        /// </summary>
        /// <param name="ServerName">发布名</param>
        /// <param name="keyfield">关键字查询</param>
        /// <param name="outfield">输出字段</param>
        /// <param name="userid">用户ＩＤ</param>
        /// <param name="f">返回值类型</param>
        /// <returns></returns>
        ListAddress _Locator_findtip(string ServerName, string keyfield, string outfield, string userid, ExportEnum f);
        #endregion

        #region 3地址联想
        /// <summary>
        /// 地址联想
        /// </summary>
        /// <param name="ServerName">发布名</param>
        /// <returns></returns>
        ListAddress _Locator_tipall(string ServerName);
        #endregion

        #region 4热区管理功能
        /// <summary>
        /// 热区管理功能
        /// </summary>
        /// <param name="hotarea">热区信息传入</param>
        /// <returns></returns>
        HotArea _HotArea(HotArea hotarea);
        #endregion

        #region 5热区显示功能
        /// <summary>
        /// 热区显示功能
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <returns></returns>
        HotArea[] _AllHotArea(string mapServerName);
        #endregion

        #region 6查询定位指示线
        /// <summary>
        /// 查询定位指示线
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="locLinKey">查询条件,SQL语句片段，如果为空表示查询表中所有的定位指示线记录</param>
        /// <returns>查询到的目标要素－－－>Candidate[]</returns>
        ListCandidate _QueryLocLin(string mapServerName, string locLinKey);
        #endregion

        #region 7增加定位指示线记录
        /// <summary>
        /// 增加定位指示线记录
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="locName">一：主级定位名．如果不控制定位层次，则将一级定位层等同于二级定位层，这样的定位层次比较单一，如果后续还有其他定位范围的补充，定位层会自动变为三级定位场景</param>
        /// <param name="geometry">定位指示线图元Json字符串(简单要素)<![LDP[{"geoType":3,"pts"[{"y":2031156.5,"x":191616.26},...]}]]></param>
        /// <returns>增加定位指示线操作结果</returns>
        OperResult _AddLocLinOper(string mapServerName, string locName, string geometry);
        #endregion

        #region 8巡查区与定位指示线表的拓扑功能操作
        /// <summary>
        /// 巡查区与定位指示线表的拓扑功能操作
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <returns>定位点拓扑操作结果</returns>
        OperResult _PatrolAreaToLocLinOper(string mapServerName);
        #endregion

        #region 9根据主键删除定位指示线
        /// <summary>
        /// 根据主键删除定位指示线
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="OIDList">定位指示线编辑ＩＤ列表用“，”分开</param>
        /// <returns>删除定位指示线操作结果</returns>
        OperResult _DelLocLinOper(string mapServerName, string OIDList);

        #endregion

        #region 10编辑定位指示线表的属性字段
        /// <summary>
        /// 编辑定位指示线表的属性字段
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="OID">编辑ID</param>
        /// <param name="level">定位指示线类型</param>
        /// <param name="firstLoc">一级定位字段</param>
        /// <param name="secondLoc">二级定位字段</param>
        /// <param name="thirdLoc">三级定位字段</param>
        /// <param name="fourthLoc">四级定位字段</param>
        /// <returns>属性编辑操作结果</returns>
        OperResult _EditLocLinAttOper(string mapServerName, string OID, string level, string firstLoc, string secondLoc, string thirdLoc, string fourthLoc);
        #endregion

        #region 11编辑定位指示线表的几何字段
        /// <summary>
        /// 编辑定位指示线表的几何字段
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="OID">编辑ID</param>
        /// <param name="geometry">新的几何要素json字符串</param>
        /// <returns>几何编辑操作结果</returns>
        OperResult _EditLocLinGeoOper(string mapServerName, string OID, string geometry);
        #endregion

        #region 12根据位置差异量移动定位指示线图元
        /// <summary>
        /// 根据位置差异量移动定位指示线图元
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="OIDList">定位指示线ID列表，ID之间用“，”分开</param>
        /// <param name="dx">x位置差异量</param>
        /// <param name="dy">y位置差异量</param>
        /// <returns>移动定位指示线机械图元操作结果</returns>
        OperResult _MoveLocLinOper(string mapServerName, string OIDList,
            double dx, double dy);
        #endregion

        #region 13基于MapGIS地址定位
        /// <summary>
        /// 通过对比配置文档，执行基于MapGIS地址定位
        /// </summary>
        /// <param name="mapServerName">发布名</param>
        /// <param name="keyfield">关键字查询</param>
        /// <param name="paging">分页字符串</param>
        /// <returns></returns>
        ListCandidate _Locator_LordaZo(string mapServerName, string keyfield, string paging);
        #endregion

        #region 14获取路口两侧坐标
        /// <summary>
        /// 获取路口两侧坐标
        /// </summary>
        /// <param name="mapServerName">发布名</param>
        /// <param name="firstRoadName">第一个路名</param>
        /// <param name="secondRoadName">第二个路名</param>
        /// <returns>路口两侧坐标</returns>
        RoadCrossPos _GetRoadCrossPos(string mapServerName, string firstRoadName, string secondRoadName);
        #endregion
    }
}
