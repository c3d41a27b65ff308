/*
 * Provides static factory methods that return data-access objects for interfaces from
 * RalveNia.DAL.PRINOTO_IDAL, each created by reflection from the RalveNia.DAL.SoldeNex assembly.
 * Every method joins the namespace prefix in path with a class name, loads that assembly by name
 * and creates the type through its public parameterless constructor. It then casts the result to
 * the interface. No state is kept between calls, so each call yields a new object and callers
 * depend only on the interfaces.
 */
using System.Reflection;
using RalveNia.DAL.PRINOTO_IDAL;

namespace RalveNia.DAL.PelvoTo
{
    public sealed class DataAccess
    {
        /// <summary>
        /// The namespace prefix joined to each class name; it must match the namespaces inside the
        /// loaded assembly for the type lookup to succeed.
        /// </summary>
        static readonly string path = ("RalveNia.DAL.SoldeNex");

        public static IVelteFen CreateVelteFen()
        {
            string className = path + ".VelteFen";
            // Assembly.CreateInstance returns null when no type of that exact, case-sensitive name
            // exists, so this method then returns null; a type that exists but lacks the interface
            // throws InvalidCastException.
            return (IVelteFen)Assembly.Load("RalveNia.DAL.SoldeNex").CreateInstance(className);
        }
        public static IMeterExploreMgr CreateMeterExploreMgr()
        {
            string classname = path + ".MeterExploreMgr";
            return (IMeterExploreMgr)Assembly.Load("RalveNia.DAL.SoldeNex").CreateInstance(classname);
        }
        public static IMeterProjectMgr CreateMeterProjectMgr()
        {
            string classname = path + ".MeterProjectMgr";
            return (IMeterProjectMgr)Assembly.Load("RalveNia.DAL.SoldeNex").CreateInstance(classname);
        }
        public static IMaterialMgr CreateMaterialMgr()
        {
            string classname = path + ".MaterialMgr";
            return (IMaterialMgr)Assembly.Load("RalveNia.DAL.SoldeNex").CreateInstance(classname);
        }
        public static IMeterPayMgr CreateMeterPayMgr()
        {
            string classname = path + ".MeterPayMgr";
            return (IMeterPayMgr)Assembly.Load("RalveNia.DAL.SoldeNex").CreateInstance(classname);
        }
        public static IMeterListMaintenance CreateMeterListMainance()
        {
            string classname = path + ".MeterListMaintenance";
            return (IMeterListMaintenance)Assembly.Load("RalveNia.DAL.SoldeNex").CreateInstance(classname);
        }
        public static IMeterProjectFinishMgr CreateMeterFinishMgr()
        {
            string classname = path + ".MeterProjectFinishMgr";
            return (IMeterProjectFinishMgr)Assembly.Load("RalveNia.DAL.SoldeNex").CreateInstance(classname);
        }
        public static IMobileBussinessMgr CreateMobileBussinessMgr()
        {
            string classname = path + ".MobileBussinessMgr";
            return (IMobileBussinessMgr)Assembly.Load("RalveNia.DAL.SoldeNex").CreateInstance(classname);
        }
        public static IAttachmentInfoMgr createAttachmentInfoMgr()
        {
            string classname = path + ".AttachmentInfoMgr";
            return (IAttachmentInfoMgr)Assembly.Load("RalveNia.DAL.SoldeNex").CreateInstance(classname);
        }
        public static IPipeLineMgr createPipeLineMgr()
        {
            string classname = path + ".PipeLineMgr";
            // Here path plus ".PipeLineMgr" gives the lookup name
            // RalveNia.DAL.SoldeNex.PipeLineMgr.
            return (IPipeLineMgr)Assembly.Load("RalveNia.DAL.SoldeNex").CreateInstance(classname);
        }
    }
}
