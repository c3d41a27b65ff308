using System;
using System.Reflection;

namespace ZalraVia.Commons.Reflection
{
    /// <summary>
    /// A type found by its name as the configuration files write it: "Namespace.Class",
    /// "Namespace.Class, Assembly" or "Assembly:Namespace.Class". All parts are built into one
    /// assembly, so a name is looked up in every loaded assembly when its own assembly is not found.
    /// </summary>
    public class Class
    {
        private readonly Type m_type;

        private Class(Type type)
        {
            m_type = type;
        }

        public Type Type { get { return m_type; } }

        public static Class ForName(string name)
        {
            Type t = FindType(name);
            return t == null ? null : new Class(t);
        }

        /// <summary>
        /// The method that "Namespace.Class.Method" names (an assembly part, "Assembly:" before or
        /// ", Assembly" after, may be given), or null when there is no such class or method.
        /// </summary>
        public static MethodInfo GetMethod(string declare)
        {
            if (string.IsNullOrEmpty(declare)) return null;
            string name = declare.Trim();
            string assembly = "";
            if (name.Contains(":"))
            {
                assembly = ":" + name.Substring(0, name.IndexOf(':'));
                name = name.Substring(name.IndexOf(':') + 1).Trim().Trim('/');
                name = name.Replace('/', '.');
            }
            else if (name.Contains(","))
            {
                assembly = name.Substring(name.IndexOf(','));
                name = name.Substring(0, name.IndexOf(',')).Trim();
            }
            int dot = name.LastIndexOf('.');
            if (dot <= 0 || dot == name.Length - 1) return null;
            Type t = FindType(name.Substring(0, dot));
            if (t == null) return null;
            return ReflectFactory.GetMethod(t, name.Substring(dot + 1));
        }

        public object NewInstance()
        {
            return Activator.CreateInstance(m_type);
        }

        public bool IsSubClassOf(Type baseType)
        {
            return baseType.IsAssignableFrom(m_type);
        }

        private static Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            name = name.Trim();
            string typeName = name;
            if (name.Contains(":"))
                typeName = name.Substring(name.IndexOf(':') + 1).Trim();
            else if (name.Contains(","))
                typeName = name.Substring(0, name.IndexOf(',')).Trim();
            Type t = Type.GetType(name, false, true) ?? Type.GetType(typeName, false, true);
            if (t != null) return t;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                t = a.GetType(typeName, false, true);
                if (t != null) return t;
            }
            return null;
        }
    }

    /// <summary>Finds, wraps and calls methods by reflection.</summary>
    public class ReflectFactory
    {
        public static MethodInfo GetMethod(Type type, string methodName)
        {
            return type.GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.IgnoreCase);
        }

        /// <summary>A delegate of the given type over a static method, or over an instance method of a new object of its type.</summary>
        public static Delegate WrapMethod(Type delegateType, MethodInfo method)
        {
            if (method.IsStatic) return Delegate.CreateDelegate(delegateType, method);
            return Delegate.CreateDelegate(delegateType, Activator.CreateInstance(method.DeclaringType), method);
        }

        public static Delegate WrapMethod(Type delegateType, object target, MethodInfo method)
        {
            if (method.IsStatic) return Delegate.CreateDelegate(delegateType, method);
            return Delegate.CreateDelegate(delegateType, target, method);
        }

        /// <summary>Calls the method, on a new object of its type when it is not static.</summary>
        public static object InvokeMethod(MethodInfo method, object[] args)
        {
            object target = method.IsStatic ? null : Activator.CreateInstance(method.DeclaringType);
            return method.Invoke(target, args);
        }
    }
}
