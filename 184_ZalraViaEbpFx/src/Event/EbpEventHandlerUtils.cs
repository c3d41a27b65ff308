/*
 * Turns a configuration string into an EbpEventHandler delegate by reflection. The string is first
 * resolved as a method. If that fails, it is treated as the name of a type implementing
 * IEbpEventHandler, which is instantiated and its HandleEvent bound. Methods whose signature
 * already fits are wrapped directly; others go through an EbpEventHandlerAgent that invokes them
 * reflectively.
 */
using System;
using System.Reflection;
using ZalraVia.Commons.Reflection;
using ZalraVia.EbpFx.Exceptions;


namespace ZalraVia.EbpFx.Event
{
    /// <summary>
    /// Methodstring形式的事件处理的辅助类
    /// </summary>
    public class EbpEventHandlerUtils
    {
        /// <summary>
        /// 判断method签名是否满足事件处理函数的定义
        /// </summary>
        /// <param name="method"></param>
        /// <returns></returns>
        public static bool MatchEbpEventHandler(MethodInfo method)
        {
            ParameterInfo[] parames;
            if (method != null)
            {
                parames = method.GetParameters();
                // Requires a bool return, exactly two parameters, and a second parameter type
                // strictly derived from EventArgs. IsSubclassOf is false for EventArgs itself, so
                // a method taking plain EventArgs fails this test and is routed through the agent.
                // The first parameter's type is not checked.
                if (method.ReturnType == typeof(bool) && parames != null && parames.Length == 2 && parames[1].ParameterType.IsSubclassOf(typeof(EventArgs)))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 创建EventHandler委托
        /// </summary>
        /// <param name="DeclareString">事件处理函数的定义字符串
        /// 格式为：<br/>
        /// namespace.ClassName.methodName<br/>
        /// 或<br/>
        /// namespace.ClassName
        /// 后者要求ClassName必须实现ZalraVia.EbpFx.Event.IEbpEventHandler接口，并使用其HandleEvent方法
        /// 前者则根据methodname查找method
        /// </param>
        /// <returns>委托</returns>
        public static EbpEventHandler CreateEbpEventHandler(string DeclareString)
        {
            EbpEventHandler eventHandler = null;
            MethodInfo method;
            Class type;
            EbpEventHandlerAgent agent;
            MethodInfo handleMethod;
            // Method lookup is tried first, so a string that could name both a method and a type
            // resolves to the method.
            method = Class.GetMethod(DeclareString);
            if (method == null)
            {
                type = Class.ForName(DeclareString);
                if (type == null)
                {
                    throw new ConfigurationException("无法创建事件处理委托类型：" + DeclareString);
                }
                if (!type.IsSubClassOf(typeof(IEbpEventHandler)))
                {
                    throw new ConfigurationException("事件处理类型：" + DeclareString + "必须实现ZalraVia.EbpFx.Event.IEbpEventHandler接口");
                }
                // HandleEvent is an instance method, wrapped with a new object of the type as target.
                method = ReflectFactory.GetMethod(type.Type, "HandleEvent");
                // Activator.CreateInstance needs a public parameterless constructor. Each call
                // makes a new instance, so the same type listed twice gives two separate handler
                // objects.
                eventHandler = ReflectFactory.WrapMethod(typeof(EbpEventHandler), Activator.CreateInstance(type.Type), method) as EbpEventHandler;
            }
            else
            {
                if (!MatchEbpEventHandler(method))
                {
                    // The agent holds the mismatched method and its own HandleEvent becomes the
                    // delegate target, so any non-bool return value is reported as true.
                    agent = new EbpEventHandlerAgent();
                    agent.RealMethod = method;

                    handleMethod = ReflectFactory.GetMethod(typeof(EbpEventHandlerAgent), "HandleEvent");
                    eventHandler = ReflectFactory.WrapMethod(typeof(EbpEventHandler), agent, handleMethod) as EbpEventHandler;
                }
                else
                {
                    eventHandler = ReflectFactory.WrapMethod(typeof(EbpEventHandler), method) as EbpEventHandler;
                }
            }
            return eventHandler;
        }
    }
}
