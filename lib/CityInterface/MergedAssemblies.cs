using System;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace CityInterface
{
    /// <summary>
    /// The libraries that the parts load by name (the DAL factories' Assembly.Load("CALDEMEX.DatabaseDAL")
    /// and the like) are built into this one assembly. The MergedAssemblies setting lists those
    /// names (separated by ';'); when the runtime finds no assembly of such a name, it is given this
    /// one, and the factory's CreateInstance finds the class in it by its full name.
    /// </summary>
    internal static class MergedAssemblies
    {
        [ThreadStatic]
        private static bool resolving;

        [ModuleInitializer]
        internal static void Register()
        {
            AppDomain.CurrentDomain.AssemblyResolve += Resolve;
        }

        private static Assembly Resolve(object sender, ResolveEventArgs args)
        {
            if (resolving)
                return null;
            resolving = true;
            try
            {
                string name = new AssemblyName(args.Name).Name;
                string merged = ConfigurationManager.AppSettings["MergedAssemblies"] ?? "";
                return merged.Split(';').Any(n => n.Trim().Equals(name, StringComparison.OrdinalIgnoreCase)) ? typeof(MergedAssemblies).Assembly : null;
            }
            finally
            {
                resolving = false;
            }
        }
    }
}

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Marks the method the runtime runs when this assembly is loaded (C# 9 module initializers;
    /// the .NET Framework 4.8 libraries do not hold the attribute).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
