/*
 * Creates an object of a named class from an assembly file on disk by reflection, passing
 * constructor arguments. It loads the file, then prefers an assembly with the same full name
 * already present in the current AppDomain. It looks up the type there and instantiates it,
 * returning null when the type is not found.
 */
using System;
using System.Reflection;
using System.IO;
using System.Reflection.Emit;

namespace MelveTec.Utility
{
  /// <summary>
/// 描述.NET组件调用的类。
/// 对目标对象的类，进行实例化操作来实现，前后台组件的调用，
/// 前台可通过传递文件路径，必须类名，构造参数，实例化后台组件对象，
/// 进而可以传递参数，调用组件中的相关方法
/// </summary>
    public class InvokeHelper
    {
      /// <summary>
      /// 通过程序集路径，类名，实例化构造函数参数成员，加载组件类
      /// </summary>
      /// <param name="AssemblyPath">程序集名字，以.DLL结尾</param>
      /// <param name="classFullName">必须类名，包括命名空间</param>
      /// <param name="Parament">类实例化构造参数成员</param>
      /// <returns></returns>
      public static object CreateObjectInstance(string AssemblyPath, string classFullName, object[] Parament)
        {
            bool isExists = File.Exists(AssemblyPath);
            if (!isExists)//校验该路径是否存在对应文件
                throw new Exception("Assembly not Exists!");
            Assembly assembly = Assembly.LoadFrom(AssemblyPath);
            Assembly[] assemblyCurr = AppDomain.CurrentDomain.GetAssemblies();
            for (int i = 0; i < assemblyCurr.Length; i++)
            {
                // The first assembly in the domain's list with the same full name supplies the
                // type, not necessarily the one LoadFrom returned.
                if (assemblyCurr[i].FullName == assembly.FullName)
                {
                    assembly = assemblyCurr[i];
                    break;
                }
            }
            Type type = assembly.GetType(classFullName);//获取程序集中的类型
            if (type != null)
            {
                // The constructor is chosen to match the types of Parament; a null array selects
                // the parameterless one.
                object obj = assembly.CreateInstance(type.FullName, false, BindingFlags.CreateInstance, null, Parament, null, null);
                return obj;
            }
            return null;
        }
    }
   
}
