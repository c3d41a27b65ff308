/*
 * Keeps the solution's micro service file as the record of sites and services, and drives those
 * services as processes on this machine. Every change runs through MicroServiceJob, which holds
 * one lock while it loads the file, runs the job and writes the file back only when the job
 * reports success. Services are started from their command line in their own folder or their
 * site's folder, and their saved pid is how later calls find the process again. Port, folder and
 * dictionary address checks sit beside these calls but do not hold the lock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel.Channels;
using System.Text;
using CityServer.Lawer;
using Newtonsoft.Json;

namespace CityServer.OMS
{
    /// <summary>
    /// The solution's micro services (ConfCenter/solution/MicroService.json): the sites, each a
    /// folder served behind a gateway port, and the services that run in them, each a program
    /// started from its site's folder by its command line.
    /// </summary>
    public class MicroServiceConfig
    {
        /// <summary>
        /// Initialised here so that a file whose JSON leaves out a list still deserializes with an
        /// empty list instead of null.
        /// </summary>
        public List<SiteBean> sites = new List<SiteBean>();
        public List<MicroServiceList> services = new List<MicroServiceList>();
    }

    /// <summary>
    /// The OMS service's micro service management (D_): the services of the solution's micro
    /// service file started, stopped and watched as processes of this machine, their sites
    /// added, started, stopped and taken down, the folders a site may be put in, and the
    /// dictionary's micro service address.
    /// </summary>
    public partial class REST
    {
        /// <summary>
        /// A single static lock for every request, so that a load, change and save happens as one
        /// step; without it, two jobs could load the same file and the later save would wipe out
        /// the earlier change.
        /// </summary>
        private static readonly object MicroServiceLock = new object();

        /// <summary>
        /// Worked out again on each read from the config center folder and the current solution
        /// name, so it always follows the solution now in use.
        /// </summary>
        private static string MicroServiceFile
        {
            get { return Path.Combine(AppHome.ConfigCenter, AppConfigXml.SolutionName, "MicroService.json"); }
        }

        private static MicroServiceConfig LoadMicroServices()
        {
            // The ?? binds tighter than ?:, so a missing file gives null, which callers turn into
            // a refusal, while a file whose JSON deserializes to null gives an empty config.
            return File.Exists(MicroServiceFile) ? JsonConvert.DeserializeObject<MicroServiceConfig>(File.ReadAllText(MicroServiceFile, Encoding.UTF8)) ?? new MicroServiceConfig() : null;
        }

        private static void SaveMicroServices(MicroServiceConfig config)
        {
            // Called before the existing file is overwritten. The text is then written as UTF-8
            // with no byte order mark.
            Utility.ToolSaveFile(MicroServiceFile);
            File.WriteAllText(MicroServiceFile, JsonConvert.SerializeObject(config, Formatting.Indented), new UTF8Encoding(false));
        }

        /// <summary>
        /// A job on the micro service file, which is written back when the job answers success.
        /// </summary>
        private static System.ServiceModel.Channels.Message MicroServiceJob(Func<MicroServiceConfig, BaseResult> job)
        {
            return Answer(() =>
            {
                // The lock covers the load, the job and the save. A job that throws leaves the
                // file unwritten.
                lock (MicroServiceLock)
                {
                    MicroServiceConfig config = LoadMicroServices();
                    if (config == null) return Refused("应用方案中没有微服务配置文件");
                    BaseResult result = job(config);
                    // Only a successful result is saved, so a job that refuses leaves the file as
                    // it was, even if it has already changed the loaded config.
                    if (result.success) SaveMicroServices(config);
                    return result;
                }
            });
        }

        /// <summary>
        /// The service's process while it runs (its pid alive and started for it), else null.
        /// </summary>
        private static Process Running(ServiceBean service)
        {
            // A pid of 0 or below means no process is recorded; StopService and the list refresh
            // set it to 0.
            if (service.pid <= 0) return null;
            try
            {
                var process = Process.GetProcessById(service.pid);
                return process.HasExited ? null : process;
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        private static void StartService(MicroServiceConfig config, ServiceBean service)
        {
            // A service whose saved process is still alive is left alone, so a restart must stop
            // it first.
            if (Running(service) != null) return;
            SiteBean site = config.sites.FirstOrDefault(s => s.name == service.site);
            // The service's own path wins, then its site's path; when neither names a folder that
            // exists, the process starts in this server's current directory.
            string folder = !string.IsNullOrEmpty(service.path) ? service.path : site == null ? "" : site.path;
            string command = (service.cmdLine ?? "").Trim();
            // Splits the program from its arguments. For "\"C:\\My App\\run.exe\" -p 80", the
            // closing quote's index + 1 ends the program, giving C:\My App\run.exe and "-p 80".
            // For "dotnet app.dll" the first space, at 6, gives "dotnet" and "app.dll". With no
            // space, or an unclosed quote (IndexOf gives -1, so space is 0), the whole text is the
            // program and there are no arguments.
            int space = command.StartsWith("\"") ? command.IndexOf('"', 1) + 1 : command.IndexOf(' ');
            var info = new ProcessStartInfo(space > 0 ? command.Substring(0, space).Trim('"') : command, space > 0 ? command.Substring(space).Trim() : "")
            {
                UseShellExecute = false,
                WorkingDirectory = Directory.Exists(folder) ? folder : Environment.CurrentDirectory
            };
            Process process = Process.Start(info);
            // The pid is what Running uses later to find this process; it reaches the file only
            // when the surrounding job succeeds.
            service.pid = process.Id;
            service.state = "运行中";
            service.startTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        private static void StopService(ServiceBean service)
        {
            Process process = Running(service);
            if (process != null)
            {
                process.Kill();
                // Waits up to 10 seconds for the killed process to end. The pid is then cleared
                // and the state set to stopped whether or not the process was still alive.
                process.WaitForExit(10000);
            }
            service.pid = 0;
            service.state = "已停止";
            service.stopTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// Whether the solution has a micro service file.
        /// </summary>
        public System.ServiceModel.Channels.Message D_CheckMicroService()
        {
            // Only checks that the file exists; its contents are not read.
            return Answer(() => File.Exists(MicroServiceFile) ? Done("true") : Refused("应用方案中没有微服务配置文件"));
        }

        /// <summary>
        /// The services by their groups, each with its process's state, CPU time and memory.
        /// </summary>
        public System.ServiceModel.Channels.Message D_GetMicroServiceList()
        {
            // Runs as a job so that the refreshed states and pids are written back to the file.
            return MicroServiceJob(config =>
            {
                foreach (var service in config.services)
                {
                    Process process = Running(service);
                    if (process == null)
                    {
                        // A service recorded as running whose process is gone is marked stopped;
                        // any other state is left as it is.
                        if (service.state == "运行中") service.state = "已停止";
                        service.pid = 0;
                        service.cpu = service.memory = "";
                    }
                    else
                    {
                        service.state = "运行中";
                        // Total CPU time used since the process began, rounded to two places:
                        // 2.345 s shows as "2.35s".
                        service.cpu = process.TotalProcessorTime.TotalSeconds.ToString("0.00") + "s";
                        // Integer division gives whole megabytes: a working set of 157286400 bytes
                        // shows as "150MB", and anything under 1 MB shows as "0MB".
                        service.memory = (process.WorkingSet64 / 1024 / 1024) + "MB";
                    }
                }
                var result = new GetMicroServiceList { success = true };
                // Services are listed by their group's order, then by their order within the
                // group.
                result.root.AddRange(config.services.OrderBy(s => s.groupOrder).ThenBy(s => s.order));
                result.totalProperty = result.root.Count;
                return result;
            });
        }

        /// <summary>
        /// The micro service address (or another address of the micro services) among the
        /// dictionary's common settings, changed when it is there.
        /// </summary>
        public System.ServiceModel.Channels.Message D_AddMicroServiceUrl(string nodeName, string nodeValue)
        {
            return Answer(() =>
            {
                if (string.IsNullOrWhiteSpace(nodeName)) return Refused("节点名称不能为空");
                Uri uri;
                // Only absolute http or https addresses pass, so a bare host such as
                // "localhost:8080" is refused.
                if (!Uri.TryCreate(nodeValue, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https")) return Refused("地址不正确：" + nodeValue);
                string common = DbOper.GetCommonConfigId();
                // Looks for the node by name among the common settings. A matching node keeps its
                // id and gets the new name and value; otherwise a new node is added.
                var node = DbOper.DataDictionaryGetList(common).Rows.Cast<System.Data.DataRow>().FirstOrDefault(r => Text(r, "NODENAME") == nodeName);
                if (node == null) DbOper.DataDictionaryAdd(common, nodeName, nodeValue);
                else DbOper.DataDictionaryEdit(Text(node, "NODEID"), nodeName, nodeValue);
                return Done();
            });
        }

        private static System.ServiceModel.Channels.Message ServiceJob(string guid, Action<MicroServiceConfig, ServiceBean> job)
        {
            return MicroServiceJob(config =>
            {
                var service = config.services.FirstOrDefault(s => s.guid == guid);
                if (service == null) return Refused("微服务[" + guid + "]不存在");
                job(config, service);
                // The answer carries the service's state after the job, so the caller sees running
                // or stopped.
                return Done(service.state);
            });
        }

        public System.ServiceModel.Channels.Message D_StartMicroService(string guid)
        {
            return ServiceJob(guid, StartService);
        }

        public System.ServiceModel.Channels.Message D_StopMicroService(string guid)
        {
            return ServiceJob(guid, (config, service) => StopService(service));
        }

        public System.ServiceModel.Channels.Message D_ReStartMicroService(string guid)
        {
            return ServiceJob(guid, (config, service) =>
            {
                StopService(service);
                StartService(config, service);
            });
        }

        private static System.ServiceModel.Channels.Message SiteJob(string name, Func<MicroServiceConfig, SiteBean, BaseResult> job)
        {
            return MicroServiceJob(config =>
            {
                var site = config.sites.FirstOrDefault(s => s.name == name);
                return site == null ? Refused("站点[" + name + "]不存在") : job(config, site);
            });
        }

        /// <summary>
        /// The site's services started; the site runs.
        /// </summary>
        public System.ServiceModel.Channels.Message D_StartMicroServiceSite(string name)
        {
            return SiteJob(name, (config, site) =>
            {
                // Every service of the site is started, and those already running are skipped. The
                // site is marked running whatever its services do.
                config.services.Where(s => s.site == name).ToList().ForEach(s => StartService(config, s));
                site.state = "运行中";
                return Done(site.state);
            });
        }

        public System.ServiceModel.Channels.Message D_StopMicroServiceSite(string name)
        {
            return SiteJob(name, (config, site) =>
            {
                // Each service's pid is cleared and its state set to stopped, even if its process
                // had already ended.
                config.services.Where(s => s.site == name).ToList().ForEach(StopService);
                site.state = "已停止";
                return Done(site.state);
            });
        }

        public System.ServiceModel.Channels.Message D_RestartMicroServiceSite(string name)
        {
            return SiteJob(name, (config, site) =>
            {
                // Each service is stopped and started again in turn, so only one of the site's
                // services is down at a time.
                foreach (var service in config.services.Where(s => s.site == name).ToList())
                {
                    StopService(service);
                    StartService(config, service);
                }
                site.state = "运行中";
                return Done(site.state);
            });
        }

        /// <summary>
        /// The site and its services taken down (their processes stopped); the site's folder
        /// stays.
        /// </summary>
        public System.ServiceModel.Channels.Message D_DestroyMicroServiceSite(string name)
        {
            return SiteJob(name, (config, site) =>
            {
                // ToList takes a copy first, because removing from config.services while
                // enumerating it directly would throw.
                foreach (var service in config.services.Where(s => s.site == name).ToList())
                {
                    StopService(service);
                    config.services.Remove(service);
                }
                // Only the site's entry in the file is removed; its folder on disk is not touched.
                config.sites.Remove(site);
                return Done();
            });
        }

        /// <summary>
        /// A site: a name not taken, a folder that is there and a free gateway port.
        /// </summary>
        public System.ServiceModel.Channels.Message D_AddMicroServiceSite(string name, string path, string port)
        {
            return MicroServiceJob(config =>
            {
                int number;
                if (string.IsNullOrWhiteSpace(name)) return Refused("站点名称不能为空");
                if (config.sites.Any(s => s.name == name)) return Refused("站点[" + name + "]已经存在");
                if (string.IsNullOrEmpty(path) || !Directory.Exists(path)) return Refused("目录[" + path + "]不存在");
                if (!int.TryParse(port, out number) || number < 1 || number > 65535) return Refused("端口不正确：" + port);
                // The port must be free both in the file's sites and on this machine.
                if (config.sites.Any(s => s.gatewayPort == number) || !PortFree(number)) return Refused("端口[" + port + "]已被占用");
                config.sites.Add(new SiteBean
                {
                    id = config.sites.Count == 0 ? 1 : config.sites.Max(s => s.id) + 1, name = name, path = path, gatewayPort = number,
                    createTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), state = "已停止"
                });
                return Done();
            });
        }

        private static bool PortFree(int port)
        {
            try
            {
                // Binding on every interface and releasing at once tests whether anything is
                // already listening. A SocketException from Start means the port is taken.
                var listener = new TcpListener(IPAddress.Any, port);
                listener.Start();
                listener.Stop();
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        /// <summary>
        /// Whether a port can take a site: free on this machine and no site's gateway.
        /// </summary>
        public System.ServiceModel.Channels.Message D_CheckMicroServicePort(string port)
        {
            return Answer(() =>
            {
                int number;
                if (!int.TryParse(port, out number) || number < 1 || number > 65535) return Refused("端口不正确：" + port);
                MicroServiceConfig config = LoadMicroServices();
                // Without a micro service file, only the machine's ports are checked. This reads
                // the file outside MicroServiceLock.
                if ((config != null && config.sites.Any(s => s.gatewayPort == number)) || !PortFree(number)) return Refused("端口[" + port + "]已被占用");
                return Done();
            });
        }

        /// <summary>
        /// The folders directly in a folder (the machine's roots without one), for choosing a
        /// site's folder.
        /// </summary>
        public System.ServiceModel.Channels.Message D_GetDirectories(string directory)
        {
            return Answer(() =>
            {
                IEnumerable<string> folders;
                if (string.IsNullOrEmpty(directory))
                {
                    // With no folder given, the roots of the drives that are ready are listed, so
                    // an empty removable drive is left out.
                    folders = DriveInfo.GetDrives().Where(d => d.IsReady).Select(d => d.RootDirectory.FullName);
                }
                else
                {
                    if (!Directory.Exists(directory)) return Refused("目录[" + directory + "]不存在");
                    folders = Directory.GetDirectories(directory).OrderBy(d => d);
                }
                var nodes = new List<FileBrowser>();
                foreach (string folder in folders)
                {
                    bool hasChildren;
                    try
                    {
                        // Reading whether a folder has children can be denied. Such a folder is
                        // shown as a leaf rather than failing the whole listing.
                        hasChildren = Directory.EnumerateDirectories(folder).Any();
                    }
                    catch (UnauthorizedAccessException)
                    {
                        hasChildren = false;
                    }
                    // Path.GetFileName gives "" for a root such as C:\, so roots show their full
                    // path as their text.
                    nodes.Add(new FileBrowser { id = folder, text = string.IsNullOrEmpty(Path.GetFileName(folder)) ? folder : Path.GetFileName(folder), path = folder, leaf = !hasChildren, iconCls = "folder" });
                }
                return nodes;
            });
        }
    }
}
