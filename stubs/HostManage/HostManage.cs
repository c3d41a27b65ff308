// Stand-in for the host management platform's Thrift services, which no registry here serves: the two services
// 067's portal calls at a host's port 10086 over the multiplexed binary protocol (MonitorService: a host's state and
// its history; ManageService: a tenant's service created or dropped) and the entities they carry, written from those
// calls. Each struct's fields are its properties in the order declared here (field ids 1, 2, ...); a call's arguments
// are fields 1.. of "<call>_args", its answer field 0 of "<call>_result", as Thrift's generator lays them out. The
// peers that answer them are in stubs/HostManage/Peer (the tests start them).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Platform.Common.Entity;
using Thrift;
using Thrift.Processor;
using Thrift.Protocol;
using Thrift.Protocol.Entities;
using Thrift.Protocol.Utilities;

namespace Platform.Common.Entity
{
    public class CpuInfo
    {
        /// <summary>The load of the last minute, a fraction of all the processors.</summary>
        public double Proc_load1 { get; set; }
    }

    public class MemoryInfo
    {
        public double Total_mem { get; set; }
        public double Free_mem { get; set; }
    }

    public class NetworkInfo
    {
        public string Name { get; set; }
        /// <summary>Bits a second in and out.</summary>
        public double Incoming { get; set; }
        public double Outgoing { get; set; }
    }

    public class VolumeInfo
    {
        public string Name { get; set; }
        public double Total_size { get; set; }
        public double Free { get; set; }
    }

    public class DiskInfo
    {
        public List<VolumeInfo> Volumes { get; set; } = new List<VolumeInfo>();
    }

    public class HostInfo
    {
        public string Hostid { get; set; }
        public string Ipaddr { get; set; }
        public bool Http_running { get; set; }
        public CpuInfo Cpuinfo { get; set; } = new CpuInfo();
        public MemoryInfo Memory { get; set; } = new MemoryInfo();
        public List<NetworkInfo> Networks { get; set; } = new List<NetworkInfo>();
        public int Num_of_processes { get; set; }
        public DiskInfo Diskinfo { get; set; } = new DiskInfo();
    }

    /// <summary>A host and a period (times as yyyy-MM-dd HH:mm:ss).</summary>
    public class HistoryFilter
    {
        public string Hostid { get; set; }
        public string Datefrom { get; set; }
        public string Dateto { get; set; }
    }

    /// <summary>The histories: a value for each time of the period (yyyy-MM-dd HH:mm:ss).</summary>
    public class CpuHistory
    {
        public Dictionary<string, double> Load1 { get; set; } = new Dictionary<string, double>();
    }

    public class MemoryHistory
    {
        public Dictionary<string, double> Free_mem { get; set; } = new Dictionary<string, double>();
        public Dictionary<string, double> Total_mem { get; set; } = new Dictionary<string, double>();
    }

    public class ThreadHistory
    {
        public Dictionary<string, int> Thread { get; set; } = new Dictionary<string, int>();
        public Dictionary<string, int> Process { get; set; } = new Dictionary<string, int>();
    }

    public class NetworkHistory
    {
        public string Name { get; set; }
        public Dictionary<string, double> Incoming { get; set; } = new Dictionary<string, double>();
        public Dictionary<string, double> Outgoing { get; set; } = new Dictionary<string, double>();
    }

    public class HardDiskHistory
    {
        public Dictionary<string, double> F_read_pscd { get; set; } = new Dictionary<string, double>();
        public Dictionary<string, double> F_write_pscd { get; set; } = new Dictionary<string, double>();
    }

    public enum ResourceOperation
    {
        CREATE_SERVICE = 1,
        DROP_SERVICE = 2
    }

    public class TenantServiceOperator
    {
        public string Serviceid { get; set; }
        public ResourceOperation Operation { get; set; }
    }

    public class Rep
    {
        public bool Success { get; set; }
        public string Description { get; set; }
    }
}

namespace Platform.Admin.HostManage
{
    public partial class MonitorService
    {
        public interface Iface
        {
            List<HostInfo> GetHostInfos();
            CpuHistory GetCpuHistory(HistoryFilter filter);
            MemoryHistory GetMemoryHistory(HistoryFilter filter);
            ThreadHistory GetThreadHistory(HistoryFilter filter);
            List<NetworkHistory> GetNetworkHistory(HistoryFilter filter, string name);
            HardDiskHistory GetHardDiskHistory(HistoryFilter filter);
        }

        public class Client : ThriftCalls.Client, Iface
        {
            public Client(TProtocol protocol) : base(protocol) { }
            public List<HostInfo> GetHostInfos() { return Call<List<HostInfo>>("GetHostInfos"); }
            public CpuHistory GetCpuHistory(HistoryFilter filter) { return Call<CpuHistory>("GetCpuHistory", filter); }
            public MemoryHistory GetMemoryHistory(HistoryFilter filter) { return Call<MemoryHistory>("GetMemoryHistory", filter); }
            public ThreadHistory GetThreadHistory(HistoryFilter filter) { return Call<ThreadHistory>("GetThreadHistory", filter); }
            public List<NetworkHistory> GetNetworkHistory(HistoryFilter filter, string name) { return Call<List<NetworkHistory>>("GetNetworkHistory", filter, name); }
            public HardDiskHistory GetHardDiskHistory(HistoryFilter filter) { return Call<HardDiskHistory>("GetHardDiskHistory", filter); }
        }

        public class Processor : ThriftCalls.Processor<Iface>
        {
            public Processor(Iface iface) : base(iface) { }
        }
    }

    public partial class ManageService
    {
        public interface Iface
        {
            Rep ResourceMaintainance(TenantServiceOperator operation);
        }

        public class Client : ThriftCalls.Client, Iface
        {
            public Client(TProtocol protocol) : base(protocol) { }
            public Rep ResourceMaintainance(TenantServiceOperator operation) { return Call<Rep>("ResourceMaintainance", operation); }
        }

        public class Processor : ThriftCalls.Processor<Iface>
        {
            public Processor(Iface iface) : base(iface) { }
        }
    }

    /// <summary>The calls' and structs' encoding, shared by the two services' clients and processors.</summary>
    public static class ThriftCalls
    {
        public abstract class Client : TBaseClient
        {
            protected Client(TProtocol protocol) : base(protocol, protocol) { }

            protected T Call<T>(string name, params object[] args)
            {
                return (T)CallAsync(name, typeof(T), args, CancellationToken.None).GetAwaiter().GetResult();
            }

            private async Task<object> CallAsync(string name, Type result, object[] args, CancellationToken ct)
            {
                await OutputProtocol.WriteMessageBeginAsync(new TMessage(name, TMessageType.Call, SeqId), ct);
                await WriteFields(OutputProtocol, name + "_args", args.Select((a, i) => new KeyValuePair<short, object>((short)(i + 1), a)), ct);
                await OutputProtocol.WriteMessageEndAsync(ct);
                await OutputProtocol.Transport.FlushAsync(ct);
                TMessage answer = await InputProtocol.ReadMessageBeginAsync(ct);
                if (answer.Type == TMessageType.Exception)
                {
                    TApplicationException x = await TApplicationException.ReadAsync(InputProtocol, ct);
                    await InputProtocol.ReadMessageEndAsync(ct);
                    throw x;
                }
                object[] fields = await ReadFields(InputProtocol, new[] { result }, 0, ct);
                await InputProtocol.ReadMessageEndAsync(ct);
                if (fields[0] == null)
                {
                    throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, name + " failed: unknown result");
                }
                return fields[0];
            }
        }

        public abstract class Processor<TIface> : ITAsyncProcessor
        {
            private readonly TIface iface;

            protected Processor(TIface iface)
            {
                this.iface = iface;
            }

            public async Task<bool> ProcessAsync(TProtocol iprot, TProtocol oprot, CancellationToken ct)
            {
                try
                {
                    TMessage call = await iprot.ReadMessageBeginAsync(ct);
                    MethodInfo method = typeof(TIface).GetMethod(call.Name);
                    if (method == null)
                    {
                        await TProtocolUtil.SkipAsync(iprot, TType.Struct, ct);
                        await iprot.ReadMessageEndAsync(ct);
                        await Fail(oprot, call, TApplicationException.ExceptionType.UnknownMethod, "Invalid method name: '" + call.Name + "'", ct);
                        return true;
                    }
                    object[] args = await ReadFields(iprot, method.GetParameters().Select(p => p.ParameterType).ToArray(), 1, ct);
                    await iprot.ReadMessageEndAsync(ct);
                    object result;
                    try
                    {
                        // Handler exceptions arrive wrapped by reflection, and the inner
                        // exception's message is sent to the caller. Thrift's generated processors
                        // instead answer any handler exception with InternalError and the fixed
                        // text " Internal error.".
                        result = method.Invoke(iface, args);
                    }
                    catch (TargetInvocationException ex)
                    {
                        await Fail(oprot, call, TApplicationException.ExceptionType.InternalError, ex.InnerException.Message, ct);
                        return true;
                    }
                    await oprot.WriteMessageBeginAsync(new TMessage(call.Name, TMessageType.Reply, call.SeqID), ct);
                    await WriteFields(oprot, call.Name + "_result", new[] { new KeyValuePair<short, object>(0, result) }, ct);
                    await oprot.WriteMessageEndAsync(ct);
                    await oprot.Transport.FlushAsync(ct);
                }
                catch (IOException)
                {
                    return false;
                }
                return true;
            }

            private static async Task Fail(TProtocol oprot, TMessage call, TApplicationException.ExceptionType type, string message, CancellationToken ct)
            {
                await oprot.WriteMessageBeginAsync(new TMessage(call.Name, TMessageType.Exception, call.SeqID), ct);
                await new TApplicationException(type, message).WriteAsync(oprot, ct);
                await oprot.WriteMessageEndAsync(ct);
                await oprot.Transport.FlushAsync(ct);
            }
        }

        private static List<PropertyInfo> Properties(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance).OrderBy(p => p.MetadataToken).ToList();
        }

        private static TType TypeOf(Type type)
        {
            // Only string, bool, int, enums, long, double, dictionaries and lists are mapped to
            // their own wire types. Any other type, such as byte, short, a byte array or a set,
            // falls through to Struct and is written as the struct of its public properties.
            if (type == typeof(string)) return TType.String;
            if (type == typeof(bool)) return TType.Bool;
            if (type == typeof(int) || type.IsEnum) return TType.I32;
            if (type == typeof(long)) return TType.I64;
            if (type == typeof(double)) return TType.Double;
            if (typeof(IDictionary).IsAssignableFrom(type)) return TType.Map;
            if (typeof(IList).IsAssignableFrom(type)) return TType.List;
            return TType.Struct;
        }

        private static async Task WriteFields(TProtocol oprot, string name, IEnumerable<KeyValuePair<short, object>> fields, CancellationToken ct)
        {
            await oprot.WriteStructBeginAsync(new TStruct(name), ct);
            // A field is skipped only when its value is null. Value-typed properties (bool, int,
            // double, enums) are therefore always written, zero or false included. Thrift's
            // generated structs write such fields only when their isset flag has been set.
            foreach (var field in fields.Where(f => f.Value != null))
            {
                Type type = field.Value.GetType();
                await oprot.WriteFieldBeginAsync(new TField("f" + field.Key, TypeOf(type), field.Key), ct);
                await WriteValue(oprot, type, field.Value, ct);
                await oprot.WriteFieldEndAsync(ct);
            }
            await oprot.WriteFieldStopAsync(ct);
            await oprot.WriteStructEndAsync(ct);
        }

        private static async Task WriteValue(TProtocol oprot, Type type, object value, CancellationToken ct)
        {
            switch (TypeOf(type))
            {
                case TType.String: await oprot.WriteStringAsync((string)value, ct); break;
                case TType.Bool: await oprot.WriteBoolAsync((bool)value, ct); break;
                case TType.I32: await oprot.WriteI32Async(Convert.ToInt32(value), ct); break;
                case TType.I64: await oprot.WriteI64Async((long)value, ct); break;
                case TType.Double: await oprot.WriteDoubleAsync((double)value, ct); break;
                case TType.Map:
                    {
                        Type[] kv = type.GetGenericArguments();
                        var map = (IDictionary)value;
                        await oprot.WriteMapBeginAsync(new TMap(TypeOf(kv[0]), TypeOf(kv[1]), map.Count), ct);
                        foreach (DictionaryEntry entry in map)
                        {
                            await WriteValue(oprot, kv[0], entry.Key, ct);
                            await WriteValue(oprot, kv[1], entry.Value, ct);
                        }
                        await oprot.WriteMapEndAsync(ct);
                        break;
                    }
                case TType.List:
                    {
                        Type item = type.GetGenericArguments()[0];
                        var list = (IList)value;
                        await oprot.WriteListBeginAsync(new TList(TypeOf(item), list.Count), ct);
                        foreach (object element in list)
                        {
                            await WriteValue(oprot, item, element, ct);
                        }
                        await oprot.WriteListEndAsync(ct);
                        break;
                    }
                default:
                    await WriteFields(oprot, type.Name, Properties(type).Select((p, i) => new KeyValuePair<short, object>((short)(i + 1), p.GetValue(value))), ct);
                    break;
            }
        }

        /// <summary>The fields first, first + 1, ... of a struct as the types given (those not sent are null).</summary>
        private static async Task<object[]> ReadFields(TProtocol iprot, Type[] types, short first, CancellationToken ct)
        {
            object[] values = new object[types.Length];
            await iprot.ReadStructBeginAsync(ct);
            while (true)
            {
                TField field = await iprot.ReadFieldBeginAsync(ct);
                if (field.Type == TType.Stop)
                {
                    break;
                }
                int index = field.ID - first;
                // A field whose id falls outside the expected range, or whose wire type differs
                // from the property's, is skipped and leaves null. In the struct case below, null
                // means the property keeps its constructor default. For example, a missing Cpuinfo
                // stays a fresh CpuInfo, and a missing Num_of_processes stays 0.
                if (index >= 0 && index < types.Length && TypeOf(types[index]) == field.Type)
                {
                    values[index] = await ReadValue(iprot, types[index], ct);
                }
                else
                {
                    await TProtocolUtil.SkipAsync(iprot, field.Type, ct);
                }
                await iprot.ReadFieldEndAsync(ct);
            }
            await iprot.ReadStructEndAsync(ct);
            return values;
        }

        private static async Task<object> ReadValue(TProtocol iprot, Type type, CancellationToken ct)
        {
            switch (TypeOf(type))
            {
                case TType.String: return await iprot.ReadStringAsync(ct);
                case TType.Bool: return await iprot.ReadBoolAsync(ct);
                case TType.I32:
                    int number = await iprot.ReadI32Async(ct);
                    return type.IsEnum ? Enum.ToObject(type, number) : (object)number;
                case TType.I64: return await iprot.ReadI64Async(ct);
                case TType.Double: return await iprot.ReadDoubleAsync(ct);
                case TType.Map:
                    {
                        Type[] kv = type.GetGenericArguments();
                        var map = (IDictionary)Activator.CreateInstance(type);
                        TMap header = await iprot.ReadMapBeginAsync(ct);
                        for (int i = 0; i < header.Count; i++)
                        {
                            object key = await ReadValue(iprot, kv[0], ct);
                            map[key] = await ReadValue(iprot, kv[1], ct);
                        }
                        await iprot.ReadMapEndAsync(ct);
                        return map;
                    }
                case TType.List:
                    {
                        Type item = type.GetGenericArguments()[0];
                        var list = (IList)Activator.CreateInstance(type);
                        TList header = await iprot.ReadListBeginAsync(ct);
                        for (int i = 0; i < header.Count; i++)
                        {
                            list.Add(await ReadValue(iprot, item, ct));
                        }
                        await iprot.ReadListEndAsync(ct);
                        return list;
                    }
                default:
                    {
                        List<PropertyInfo> properties = Properties(type);
                        object[] values = await ReadFields(iprot, properties.Select(p => p.PropertyType).ToArray(), 1, ct);
                        object value = Activator.CreateInstance(type);
                        for (int i = 0; i < properties.Count; i++)
                        {
                            if (values[i] != null)
                            {
                                properties[i].SetValue(value, values[i]);
                            }
                        }
                        return value;
                    }
            }
        }
    }
}

/// <summary>The namespace of the platform's Thrift interface files, which 067's site manager imports and uses nothing of.</summary>
namespace ThriftInterface { }
