using System;

using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.Conf
{
    /// <summary>
    /// Conf工厂接口
    /// </summary>
    public interface IConfFactory : IServiceFactory, ICloneable
    {
        /// <summary>
        /// 调用文件配置的方式获得标准搜索界面应该构建的结果
        /// </summary>
        /// <param name="infor">ConfInfor缓冲区</param>
        /// <returns>返回搜索配置类</returns>
        ReturnConfOfWaterOrTip ConfOfWaterOrTip(ConfInforOfWaterOrTip infor);
        //获取专题图层配置文件年份、季度、天数真实日期值
        Conf_MapLayer GetMapLayer(string ID);
        //获取转换矢量的参数配置
        Conf_Transparams GetTransparams(string ID);
    }
}
