// Stand-in for the host management platform's peer at a host's port 10086 (Thrift, multiplexed binary protocol), which
// 067's portal asks: MonitorService reports this machine (its load, memory, processes, network and disks, read from
// /proc and its drives) under the host id and address the test gives, keeping each report as the history it answers
// for a period; ManageService is a plain stand-in for the platform's tenant services (a server that commands other
// machines is not rebuilt): a service created gets a new id, and only a service it created can be dropped.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Platform.Admin.HostManage;
using Platform.Common.Entity;
using Thrift.Processor;
using Thrift.Server;
using Thrift.Transport;

namespace CityInterface.Stubs
{
    public sealed class HostPeer : IDisposable
    {
        private readonly TThreadPoolServer server;
        public readonly HostMonitor Monitor;
        public readonly HostManager Manager = new HostManager();

        public HostPeer(int port, string hostId, string address)
        {
            Monitor = new HostMonitor(hostId, address);
            var processor = new TMultiplexedProcessor();
            processor.RegisterProcessor("MonitorService", new MonitorService.Processor(Monitor));
            processor.RegisterProcessor("ManageService", new ManageService.Processor(Manager));
            server = new TThreadPoolServer(processor, new TServerSocket(port));
            new Thread(() => server.Serve()) { IsBackground = true }.Start();
            // Ready once the port takes a connection.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new System.Net.Sockets.TcpClient("127.0.0.1", port)) break;
                }
                catch (System.Net.Sockets.SocketException)
                {
                    Thread.Sleep(20);
                }
            }
        }

        public void Dispose()
        {
            server.Stop();
        }
    }

    public sealed class HostMonitor : MonitorService.Iface
    {
        private readonly string hostId, address;
        private readonly SortedDictionary<string, HostInfo> reports = new SortedDictionary<string, HostInfo>();
        private Dictionary<string, long[]> lastBytes;
        private DateTime lastTime;

        public HostMonitor(string hostId, string address)
        {
            this.hostId = hostId;
            this.address = address;
        }

        public List<HostInfo> GetHostInfos()
        {
            return new List<HostInfo> { Report() };
        }

        private HostInfo Report()
        {
            var info = new HostInfo { Hostid = hostId, Ipaddr = address, Http_running = true };
            string[] load = File.ReadAllText("/proc/loadavg").Split(' ');
            info.Cpuinfo.Proc_load1 = double.Parse(load[0], CultureInfo.InvariantCulture) / Environment.ProcessorCount;
            var memory = File.ReadAllLines("/proc/meminfo").Select(l => l.Split(':')).ToDictionary(p => p[0], p => double.Parse(p[1].Trim().Split(' ')[0], CultureInfo.InvariantCulture) * 1024);
            info.Memory.Total_mem = memory["MemTotal"];
            info.Memory.Free_mem = memory.ContainsKey("MemAvailable") ? memory["MemAvailable"] : memory["MemFree"];
            info.Num_of_processes = Directory.GetDirectories("/proc").Count(d => Path.GetFileName(d).All(char.IsDigit));
            var bytes = File.ReadAllLines("/proc/net/dev").Skip(2).Select(l => l.Split(':')).ToDictionary(p => p[0].Trim(),
                p => p[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(long.Parse).ToArray());
            DateTime now = DateTime.Now;
            double seconds = lastBytes == null ? 0 : (now - lastTime).TotalSeconds;
            foreach (var nic in bytes)
            {
                long[] before;
                bool known = seconds > 0 && lastBytes.TryGetValue(nic.Key, out before);
                info.Networks.Add(new NetworkInfo
                {
                    Name = nic.Key,
                    Incoming = known ? (nic.Value[0] - lastBytes[nic.Key][0]) * 8 / seconds : 0,
                    Outgoing = known ? (nic.Value[8] - lastBytes[nic.Key][8]) * 8 / seconds : 0
                });
            }
            lastBytes = bytes;
            lastTime = now;
            foreach (DriveInfo drive in DriveInfo.GetDrives().Where(d => d.IsReady && d.DriveType == DriveType.Fixed))
            {
                info.Diskinfo.Volumes.Add(new VolumeInfo { Name = drive.Name, Total_size = drive.TotalSize, Free = drive.AvailableFreeSpace });
            }
            lock (reports) reports[now.ToString("yyyy-MM-dd HH:mm:ss")] = info;
            return info;
        }

        /// <summary>The reports of the host in the filter's period.</summary>
        private List<KeyValuePair<string, HostInfo>> Period(HistoryFilter filter)
        {
            if (filter == null || filter.Hostid != hostId)
            {
                throw new ArgumentException("没有主机：" + (filter == null ? "" : filter.Hostid));
            }
            lock (reports)
                return reports.Where(r => (string.IsNullOrEmpty(filter.Datefrom) || string.CompareOrdinal(r.Key, filter.Datefrom) >= 0)
                    && (string.IsNullOrEmpty(filter.Dateto) || string.CompareOrdinal(r.Key, filter.Dateto) <= 0)).ToList();
        }

        public CpuHistory GetCpuHistory(HistoryFilter filter)
        {
            return new CpuHistory { Load1 = Period(filter).ToDictionary(r => r.Key, r => r.Value.Cpuinfo.Proc_load1) };
        }

        public MemoryHistory GetMemoryHistory(HistoryFilter filter)
        {
            var period = Period(filter);
            return new MemoryHistory { Free_mem = period.ToDictionary(r => r.Key, r => r.Value.Memory.Free_mem), Total_mem = period.ToDictionary(r => r.Key, r => r.Value.Memory.Total_mem) };
        }

        public ThreadHistory GetThreadHistory(HistoryFilter filter)
        {
            var period = Period(filter);
            return new ThreadHistory { Process = period.ToDictionary(r => r.Key, r => r.Value.Num_of_processes), Thread = new Dictionary<string, int>() };
        }

        public List<NetworkHistory> GetNetworkHistory(HistoryFilter filter, string name)
        {
            var period = Period(filter);
            return period.SelectMany(r => r.Value.Networks.Select(n => n.Name)).Distinct().Where(n => string.IsNullOrEmpty(name) || n == name).Select(n => new NetworkHistory
            {
                Name = n,
                Incoming = period.ToDictionary(r => r.Key, r => r.Value.Networks.Where(x => x.Name == n).Sum(x => x.Incoming)),
                Outgoing = period.ToDictionary(r => r.Key, r => r.Value.Networks.Where(x => x.Name == n).Sum(x => x.Outgoing))
            }).ToList();
        }

        public HardDiskHistory GetHardDiskHistory(HistoryFilter filter)
        {
            Period(filter);
            return new HardDiskHistory();
        }
    }

    public sealed class HostManager : ManageService.Iface
    {
        private readonly HashSet<string> services = new HashSet<string>();
        private int next;

        public Rep ResourceMaintainance(TenantServiceOperator operation)
        {
            lock (services)
            {
                switch (operation.Operation)
                {
                    case ResourceOperation.CREATE_SERVICE:
                        string id = "site" + Interlocked.Increment(ref next).ToString("D3");
                        services.Add(id);
                        return new Rep { Success = true, Description = id };
                    case ResourceOperation.DROP_SERVICE:
                        return services.Remove(operation.Serviceid ?? "") ? new Rep { Success = true, Description = "已销毁" + operation.Serviceid }
                            : new Rep { Success = false, Description = "服务不存在：" + operation.Serviceid };
                    default:
                        return new Rep { Success = false, Description = "不支持的操作" };
                }
            }
        }
    }
}
