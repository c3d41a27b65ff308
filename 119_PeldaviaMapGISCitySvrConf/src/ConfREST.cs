/*
 * Exposes the configuration lookups as a WCF REST service. Each public method implements an
 * IConfREST operation and hands its work to the inherited ConfService helpers, which obtain an
 * IConfFactory and call it. ConfOfWaterOrTip first packs its twelve query-string values into a
 * ConfInforOfWaterOrTip, while GetMapLayer and GetTransparams pass the ID straight through. The
 * class keeps no fields, so the Multiple concurrency setting lets calls overlap without shared
 * state inside this class.
 */
using System;

using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Activation;

namespace Peldavia.MapGISCitySvr.Conf
{
    /// <summary>
    /// REST服务
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class ConfREST : ConfService, IConfREST
    {
        /// <summary>
        /// 调用文件配置的方式获得标准搜索界面应该构建的结果
        /// </summary>
        /// <param name="ServerName">服务名</param>
        /// <param name="layerid">搜索图层ID</param>
        /// <param name="confname">文件中此图层的配置名</param>
        /// <param name="opertype">操作类型</param>
        /// <param name="queryname">查询参数控件名1字段名|查询参数控件名2字段名【例如：BJS_Button_1S_SCOPE_SEARCH_KEY|BJS_Button_1S，用此|分割】</param>
        /// <param name="queryoper">查询操作符，手动输入的参数使用,用此,分割，控件对应的操作符使用用此|分割【例如：==,like|&lt;&gt;&gt;=,&lt;&lt;=】</param>
        /// <param name="queryvalue">查询值【MapGIS强制要求某些值，可以用这个参数带著参数进来（例如等值查询，标签地类，这个地方就是这个值，这个参数是给MapGIS准备的）】</param>
        /// <param name="visible">控件是否是可见的【bool】</param>
        /// <param name="comboboxindex">控件是使用下拉框还是手动输入框,用缀|分隔【false:键盘输入,true:下拉框】</param>
        /// <param name="aux1">辅助1,缀|分隔</param>
        /// <param name="aux2">辅助2,缀|分隔</param>
        /// <param name="f">返回类型</param>
        /// <returns>返回搜索配置类</returns>
        public ReturnConfOfWaterOrTip  ConfOfWaterOrTip(string ServerName, string layerid, string confname, string opertype,
            string queryname, string queryoper, string queryvalue, string visible, string comboboxindex,
            string aux1, string aux2, string f)
        {
            // ServerName is lowered before it is wrapped, so the factory sees the same lowercase
            // name that InstanceConf validates. A null ServerName throws NullReferenceException
            // here.
            ConfInforOfWaterOrTip infor = new ConfInforOfWaterOrTip(ServerName.ToLower(), layerid, confname, opertype, queryname, queryoper,
                queryvalue, visible, comboboxindex, aux1, aux2, f);
            //调用配置方法并返回结果
            return _ConfOfWaterOrTip(infor);
        }

        /// <summary>
        /// 获取专题图层配置文件年份、季度、天数真实日期值
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public Conf_MapLayer GetMapLayer(string ID)
        {
            // Unlike ConfOfWaterOrTip, no server name is involved, so no server-name validation
            // happens on this path.
            return _GetMapLayer(ID);
        }
        /// <summary>
        /// 获取转换矢量的参数配置
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public Conf_Transparams GetTransparams(string ID)
        {
            // Same route as GetMapLayer: the ID goes unchanged to a factory obtained with an empty
            // server name.
            return _GetTransparams(ID);
        }
             
    }
}
