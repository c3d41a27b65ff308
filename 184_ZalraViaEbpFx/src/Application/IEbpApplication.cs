using System;
using System.Collections.Generic;

using ZalraVia.EbpFx.Event;


namespace ZalraVia.EbpFx.Application
{
    /// <summary>
    /// 程序插件宿主接口 
    /// 实现宿主和插件的消息分发，整体的程序组装，程序信息的传递
    /// 主要的接口:
    ///  1>.程序相关的接口 
    ///  2>.属性数据的
    ///  3>.日志调试的
    /// 其子类EbpApplication为调度中心，不同插件以widget存在，对ebp的动态性、可组装性起了至关重要的作用。
    /// </summary>
    public interface IEbpApplication
    {

        /// <summary>
        /// 上下文参数的替代方法
        /// </summary>
        /// <param name="key">上下参数的引用</param>
        /// <returns>相应上下文参数的值</returns>
        string GetContextParam(string key);

        /// <summary>
        /// 获取存储程序上下参数的集合
        /// </summary>
        /// <returns>key对应的上下参数</returns>
        List<string> GetContextParamNames();

        /// <summary>
        ///  获取应用程序的显示名字
        /// </summary>
        /// <returns>应用程序成序的显示名字</returns>
        string DisplayName{get;}

        /// <summary>
        /// 获取应用程序的物理路径
        /// </summary>
        /// <returns>应用程序成序的物理路径</returns>
        string PhysicalRootPath{get;}

        /// <summary>
        /// 绝对路径的定址方法
        /// </summary>
        /// <param name="subPath">子路径</param>
        /// <returns>绝对路径</returns>
        string GetRealPath(string subPath);

        /// <summary>
        /// 组合文件的路径
        /// </summary>
        /// <param name="path1">路径1</param>
        /// <param name="path2">路径2</param>
        /// <returns>组合后的路径</returns>
        string CombinPath(string path1, string path2);

        /// <summary>
        /// 获取程序启动的起始系统时间
        /// </summary>
        /// <returns>程序在启动时的系统时间</returns>
        DateTime StartupDate { get;}
       
        /// <summary>
        /// 存储应用程序的属性数据
        /// </summary>
        /// <param name="key">应用程序中数据的引用</param>
        /// <param name="val">属性数据的引用值</param>
        void SetAttribute(string key, object val);

        /// <summary>
        /// 获取应用程序中的属性数据
        /// </summary>
        /// <param name="key">属性数据的引用</param>
        /// <returns>获取属性数据引用值</returns>
        object GetAttribute(string key);

        /// <summary>
        /// 获取存储属性数据的集合
        /// </summary>
        /// <returns>存储属性数据集合集</returns>
        List<string> GetAttributeNames();

        /// <summary>
        /// 删除属性数据中对应属性
        /// </summary>
        /// <param name="key">属性数据的引用</param>
        void RemoveAttribute(string key);

        /// <summary>
        /// 为程序绑定事件处理程序
        /// </summary>
        /// <param name="msgType">响应事件信息类型</param>
        /// <param name="callBack">绑定消息信息的事件处理程序</param>
        void AddEventListener(string msgType, EbpEventHandler callBack);

        /// <summary>
        /// 将事件处理程序从特定类型中移除
        /// </summary>
        /// <param name="msgType">事件信息类型</param>
        /// <param name="callBack">事件处理程序</param>
        void RemoveEventListener(string msgType, EbpEventHandler callBack);

        /// <summary>
        /// 触发事件。主要程序通过此方法将内部功能传个应用程序外部，并可外部（例如ebp两个插件间）通过ebp框架进行相互通信。
        /// </summary>
        /// <param name="msgType">事件信息类型</param>
        /// <param name="sender">消息发送者</param>
        /// <param name="arg">事件信息</param>
        void FireEvent(string msgType, object sender, EventArgs arg);

        /// <summary>
        /// 初始化应用程序
        /// </summary>
        void InitApp();

        /// <summary>
        /// 释放应用程序占用的资源
        /// </summary>
        void Dispose();

        /// <summary>
        /// 跟随程序的日志文件记录
        /// </summary>
        /// <param name="loginfo">宿主程序的日志信息</param>
        void Log(string loginfo);
    }
}
