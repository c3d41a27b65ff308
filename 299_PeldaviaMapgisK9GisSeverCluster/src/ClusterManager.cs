/*
 * Balances requests across a configured set of GIS servers. A background thread polls each server
 * for performance readings and turns them into a per-server score called Gene. Config holds the
 * server list, counters, poll interval and monitoring switch, and a Hashtable keyed by server name
 * holds one GisServerStatus per server. Start launches ThreadProc, which runs Loop every Interval
 * seconds under statusLock: each due server is queried, CalculeteLoad folds its reply into its
 * Gene, and AdjustAllGene then adjusts scores for slow responders and near-ties.
 * GetBestGisServerInfo hands out the OK server with the highest Gene and lowers that score, so
 * later calls spread across servers.
 */
using System;
using Peldavia.MapgisK9.GisSever.Client;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;
using System.Collections;
using System.Threading;
using System.Net;
using System.Net.NetworkInformation;
using System.Globalization;

namespace Peldavia.MapgisK9.GisSever.Cluster
{
    public class ClusterManager
    {
        /// <summary>
        /// Holds the server list, counters, interval and monitoring switch; most public methods
        /// pass straight through to it.
        /// </summary>
        private Config conf;
        /// <summary>
        /// Maps server name to GisServerStatus; a server is polled or chosen only if it has an
        /// entry here, and ReadConfig and ApppendGisServer create the entries.
        /// </summary>
        private Hashtable mapGisSServerStatus;
        /// <summary>
        /// Start sets this and Stop clears it; GetBestGisServerInfo returns null while it is false,
        /// and ThreadProc leaves its loop when it drops.
        /// </summary>
        private bool IsStart;
        private Random random;
        /// <summary>
        /// Gene margin AdjustAllGene uses to decide which servers count as close to the top score.
        /// </summary>
        private int genelimit;

        public ClusterManager()
        {
            init();
        }
        private void init()
        {
            if (mapGisSServerStatus != null)
            {
                mapGisSServerStatus.Clear();
            }
            mapGisSServerStatus = new Hashtable(5);
            conf = new Config();
            IsStart = false;
            AppendDefPerformanceCounter();
            random = new Random(100);
            genelimit = 5;
            gisOpr = new GisSeverClient();

            // Resolves this host's own address, which Loop sends as the caller IP in every status
            // request.
            IPHostEntry IpHost = Dns.GetHostEntry(Dns.GetHostName());
            IPAddr = IpHost.AddressList[0].ToString();
            // If the first resolved address is shorter than seven characters and a second one
            // exists, the second is used instead.
            if (IPAddr.Length < 7 && IpHost.AddressList.Length > 1)
            {
                IPAddr = IpHost.AddressList[1].ToString();
            }
        }

        /// <summary>
        /// Only counters with unit "%" feed the score in CalculeteLoad. Here CPU.User.Time (weight
        /// 20) and CPU.Payload.Average (weight 50) can add up to 70 points. Task.Current.Payload
        /// has an empty unit, so it is requested from servers but adds nothing.
        /// </summary>
        private void AppendDefPerformanceCounter()
        {
            PerformanceCounter counter = new PerformanceCounter();
            counter.Name = "CPU.User.Time";
            counter.Category = "CPU";
            counter.Brief = "CPU User Time";
            counter.Unit = "%";
            counter.LoadWeight = 20;

            ApppendPerformanceCounter(counter);

            counter = new PerformanceCounter();
            counter.Name = "CPU.Payload.Average";
            counter.Category = "CPU";
            counter.Brief = "CPU Payload Average";
            counter.Unit = "%";
            counter.LoadWeight = 50;
            ApppendPerformanceCounter(counter);

            counter = new PerformanceCounter();
            counter.Name = "Task.Current.Payload";
            counter.Category = "Task";
            counter.Brief = "Current Task Payload";
            counter.Unit = "";
            counter.LoadWeight = 30;
            ApppendPerformanceCounter(counter);
        }
        public string GetConfigPath()
        {
            return conf.ConfigPath;
        }
        public void SetConfigPath(string configPath)
        {
            ReadConfig(configPath);
        }
        /// <summary>
        /// Rebuilds the status table from the loaded server list, even when conf.ReadConfig returns
        /// false. Every entry starts as UNKNOWN with Gene 0, so it is not chosen, and IsTimeLapse
        /// holds back its first poll until three intervals after the entry was created. Runs under
        /// statusLock, so a polling pass never sees a half-built table.
        /// </summary>
        private bool ReadConfig(string configPath)
        {
            lock (statusLock)
            {
                bool result = conf.ReadConfig(configPath);
                mapGisSServerStatus.Clear();

                ICollection infos = conf.GetGisServerInfos();
                foreach (GisServerInfo info in infos)
                {
                    GisServerStatus status = new GisServerStatus();
                    status.Gene = 0;
                    status.Status = "UNKNOWN";
                    status.Svrname = info.Name;
                    mapGisSServerStatus[status.Svrname] = status;
                }
                return result;
            }
        }

        public bool SaveConfig()
        {
            return conf.SaveConfig();
        }

        public ICollection GetGisServerInfos()
        {
            return conf.GetGisServerInfos();
        }
        public ICollection GetPerformanceCounters()
        {
            return conf.GetPerformanceCounters();
        }
        /// <summary>
        /// Registers the new status as OK with Gene 0, so the next pass polls it at once, but it is
        /// not chosen until a reply gives it a positive Gene. The entry is written even if conf
        /// returns false, and it replaces any entry of the same name.
        /// </summary>
        public bool ApppendGisServer(GisServerInfo dcconf)
        {
            lock (statusLock)
            {
                bool result = conf.ApppendGisServer(dcconf);
                GisServerStatus status = new GisServerStatus();
                status.Gene = 0;
                status.Status = "OK";
                status.Svrname = dcconf.Name;
                mapGisSServerStatus[status.Svrname] = status;
                return result;
            }
        }
        /// <summary>
        /// Dropping the status entry stops the server from being polled or chosen.
        /// </summary>
        public bool RemoveGisServer(string svrName)
        {
            lock (statusLock)
            {
                bool result = conf.RemoveGisServer(svrName);
                mapGisSServerStatus.Remove(svrName);
                return result;
            }
        }
        /// <summary>
        /// Changes only the stored settings; the status entry, keyed by name, stays as it is.
        /// </summary>
        public bool UpdateGisServer(GisServerInfo dcconf)
        {
            return conf.UpdateGisServer(dcconf);
        }
        public bool ApppendPerformanceCounter(PerformanceCounter counter)
        {
            return conf.ApppendPerformanceCounter(counter);
        }
        public void RemovePerformanceCounter(string counterName)
        {
            conf.RemovePerformanceCounter(counterName);
        }
        public int GetInterval()
        {
            return conf.Interval;
        }
        public void SetInterval(int interval)
        {
            conf.Interval = interval;
        }
        public bool IsMswitch()
        {
            return conf.isMswitch();
        }
        /// <summary>
        /// Switching off resets every status to UNKNOWN with Gene 0, and Loop does nothing while
        /// the switch is off, so no server is chosen until polling resumes and servers answer
        /// again.
        /// </summary>
        public void SetMswitch(bool mswitch)
        {
            conf.setMswitch(mswitch);
            if (!mswitch)
            {
                foreach (GisServerStatus status in mapGisSServerStatus.Values)
                {
                    status.Gene = 0;
                    status.Status = "UNKNOWN";
                }
            }
        }

        /// <summary>
        /// Returns null when no status exists under that name.
        /// </summary>
        public GisServerStatus GetGisServerStatus(string name)
        {
            return (GisServerStatus)mapGisSServerStatus[name];
        }


        /// <summary>
        /// The new thread replaces mythread, so the old one finds on waking that it is no longer
        /// mythread and exits.
        /// </summary>
        public void Restart()
        {
            Stop();
            Start();
        }
        public void Start()
        {
            if (IsStart == true)	/// already start
            {
                return;
            }
            // Set before the thread starts, so ThreadProc's loop condition holds at its first
            // check.
            IsStart = true;
            mythread = new Thread(new ThreadStart(ThreadProc));
            mythread.Name = "GisSvrClusterMonitor";
            mythread.Start();
        }
        /// <summary>
        /// Does not wait for the thread: a pass already running finishes, and the thread leaves at
        /// its next check. Statuses are reset so old scores are not handed out after a later Start.
        /// </summary>
        public void Stop()
        {
            IsStart = false;

            foreach (GisServerStatus status in mapGisSServerStatus.Values)
            {
                status.Gene = 0;
                status.Status = "UNKNOWN";
            }
        }
        /// <summary>
        /// Yields "addr" or "addr:port" through GisServerInfo.toString, or null when nothing can be
        /// chosen.
        /// </summary>
        public string GetBestGisServerURL()
        {
            GisServerInfo info = GetBestGisServerInfo();
            if (info == null)
            {
                return null;
            }
            return info.toString();
        }


        /// <summary>
        /// Picks the OK server with the highest Gene; on a tie, the first one met in Hashtable
        /// order wins. A Gene of 0 or less never qualifies, so the result is null when no OK server
        /// has scored above zero or the manager is stopped.
        /// </summary>
        public GisServerInfo GetBestGisServerInfo()
        {
            if (!IsStart)
            {
                return null;
            }
            int maxProb = 0;
            GisServerStatus svrStatus = null;
            int probTmp;
            foreach (GisServerStatus status in mapGisSServerStatus.Values)
            {
                if (status.Status != "OK")
                {
                    continue;
                }

                probTmp = status.Gene;
                if (probTmp > maxProb)
                {
                    svrStatus = status;
                    maxProb = probTmp;
                }
            }
            if (svrStatus == null)
            {
                return null;
            }

            // Each pick costs the winner 2 points while its Gene is above 2, spreading calls
            // between polls. Example: Genes 10 and 9 pick A (now 8), then B (now 7), then A (now
            // 6).
            if (maxProb > 2)
            {
                svrStatus.Gene = maxProb - 2;
            }

            // Null if conf no longer holds a server of that name.
            return conf.GetGisServerInfo(svrStatus.Svrname);
        }

        /// <summary>
        /// Stores a new Gene for server di together with the outcome text and the response time in
        /// milliseconds, and returns that Gene (0 if di has no status entry). A null result,
        /// meaning a failed or unreadable reply, sets Gene straight to 0 without SetAvgGene's
        /// averaging.
        /// </summary>
        private int CalculeteLoad(GisServerInfo di, ServerStatus result, string status, long useTime)
        {
            double value = 0.0;
            GisServerStatus sStatus = GetGisServerStatus(di.Name);
            if (sStatus == null)
            {
                return 0;
            }
            if (result == null)
            {
                sStatus.Gene = 0;
                sStatus.Status = status;
                sStatus.UseTime = useTime;
                return 0;
            }
            bool isOverLoad = false;

            double d;
            long lInter = -1;
            long count = result.InfoItems.Length;
            for (int i = 0; i < count; i++)
            {
                InfoItem infoItem = (InfoItem)result.InfoItems[i];
                string itemName = infoItem.name;
                PerformanceCounter counter = conf.GetPerformanceCounter(itemName);
                string valueStr = null;
                // Each configured "%" counter adds its weight scaled by the idle share (100 minus
                // the reading), so a lightly loaded server scores higher.
                if (counter != null)
                {
                    if (counter.Unit == "%")
                    {
                        valueStr = infoItem.value;
                        // "N" counts as fully idle and adds the full weight.
                        if (valueStr == "N")
                        {
                            value += counter.LoadWeight;
                            continue;
                        }
                        // A reading that does not parse adds nothing.
                        if (!System.Double.TryParse(valueStr, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out d))
                        {
                            continue;
                        }
                        // Readings are clamped: anything above 100 counts as 100, and a negative
                        // reading is taken as 50.
                        if (d > 100.0)
                        {
                            d = 100.0;
                        }
                        else
                        {
                            if (d < 0.0)
                            {
                                d = 50;
                            }
                        }
                        // Example with the default weights: CPU.User.Time 40 adds (100-40)*20/100
                        // = 12 and CPU.Payload.Average 80 adds (100-80)*50/100 = 10, so value is
                        // 22.
                        value += (100.0 - d) * counter.LoadWeight / 100;
                    }
                }
                else
                {
                    // When Task.Current.Number is not a configured counter, it is only compared
                    // with the server's Capacity, and "N" is read as 50 tasks.
                    if (itemName == "Task.Current.Number")
                    {
                        valueStr = infoItem.value;
                        if (valueStr == "N")
                        {
                            lInter = 50;
                        }
                        else if (!long.TryParse(valueStr, NumberStyles.Integer, CultureInfo.InvariantCulture, out lInter))
                        {
                            continue;
                        }
                        int capicty = di.Capacity;
                        // A Capacity of zero or less turns the check off; with the default 200, a
                        // reading of 201 marks the server overloaded.
                        if (capicty > 0 && lInter > capicty)
                        {
                            isOverLoad = true;
                        }
                    }
                }
            }
            // An overloaded server gets a new reading of 0, which SetAvgGene still averages with
            // the previous Gene, so the score halves rather than vanishing.
            if (isOverLoad)
            {
                value = 0;
            }
            // Rounds to the nearest integer (22.4 gives 22, 22.5 gives 23) before averaging.
            sStatus.SetAvgGene((int)(value + 0.5));

            sStatus.Status = status;
            sStatus.UseTime = useTime;
            return sStatus.Gene;
        }

        /// <summary>
        /// One polling pass, run by ThreadProc under statusLock; it returns at once if monitoring
        /// is off or no counters or servers are configured.
        /// </summary>
        private void Loop()
        {
            if (!conf.isMswitch())
            {
                return;
            }
            int piNum = conf.GetPerformanceCounterNum();
            if (piNum < 1)
            {
                return;
            }
            int gisServerNum = conf.GetGisServerNum();
            if (gisServerNum < 1)
            {
                return;
            }
            // The request lists every counter name and then Task.Current.Number, separated by
            // semicolons, e.g.
            // "CPU.User.Time;CPU.Payload.Average;Task.Current.Payload;Task.Current.Number" with
            // the defaults.
            System.Text.StringBuilder sb = new System.Text.StringBuilder(50);
            ICollection counters = conf.GetPerformanceCounters();
            foreach (PerformanceCounter counter in counters)
            {
                sb.Append(counter.Name);
                sb.Append(";");
            }
            sb.Append("Task.Current.Number");

            GisServerStatus sStatus = null;
            long maxTime = 0;
            int maxGene = 0;
            ICollection gisServerInfos = conf.GetGisServerInfos();
            foreach (GisServerInfo di in gisServerInfos)
            {
                sStatus = (GisServerStatus)mapGisSServerStatus[di.Name];
                // Skips servers that have no status entry and non-OK servers still inside their
                // retry wait in IsTimeLapse.
                if (sStatus == null || sStatus.IsTimeLapse(conf.Interval))
                {
                    continue;
                }

                // The single client is re-pointed at each server in turn, so requests go out one
                // at a time.
                gisOpr.InitWebSvr(di.Addr, di.Port, "", false);

                BaseSerialOper operBase = new BaseSerialOper();
                operBase.IP = IPAddr;
                operBase.opName = "GVP_Manager.GetServerStatus";
                operBase.IOStr = sb.ToString();
                ServerStatus serverStatus = null;
                String resutlt = "OK";
                long startTime = DateTime.Now.Ticks;
                BaseResultInfo re = gisOpr.TrySendRequest(operBase);
                // ErrFlag 0 marks a failed request: the busy and timeout codes become TIMEOUT, and
                // every other code becomes REFUSED.
                if (re.ErrFlag == 0)
                {
                    resutlt = "REFUSED";
                    if (re.RtnCode == "ErrSocketConnect" || re.RtnCode == "ErrSendLength" ||
                        re.RtnCode == "ErrSendData" || re.RtnCode == "ErrRecvLength")
                    {
                        resutlt = "REFUSED";
                    }
                    if (re.RtnCode == "ErrServerBusy" || re.RtnCode == "ErrTimeout")
                    {
                        resutlt = "TIMEOUT";
                    }
                }
                else
                {
                    // A reply whose data does not parse as a status document also counts as
                    // REFUSED.
                    serverStatus = ServerStatus.DeserializerXml(re.rtnData);
                    if (serverStatus == null)
                    {
                        resutlt = "REFUSED";
                    }
                }
                // Ticks are 100 ns, so dividing by 10000 gives milliseconds.
                long interval = (DateTime.Now.Ticks - startTime) / 10000;
                // Only servers with a readable reply compete for the slowest time.
                if (interval > maxTime && serverStatus != null)
                {
                    maxTime = interval;
                }
                int gene = CalculeteLoad(di, serverStatus, resutlt, interval);
                if (gene > maxGene)
                {
                    maxGene = gene;
                }
            }
            // Runs after every due server has been scored, so the comparisons use this pass's
            // values.
            AdjustAllGene(maxTime, maxGene);
        }
        /// <summary>
        /// Prints each server's settings and score, then the server GetBestGisServerInfo picks;
        /// that call lowers the pick's Gene, just as any selection does.
        /// </summary>
        private void DispGisServerInfo()
        {
            Console.WriteLine("==================================================================");
            Console.WriteLine("time:{0},Interval:{1}sec", System.DateTime.Now, conf.Interval);
            Console.WriteLine("GisServer Number:{0}", conf.GetGisServerNum());
            foreach (GisServerStatus status in mapGisSServerStatus.Values)
            {
                if (status != null)
                {
                    GisServerInfo info = conf.GetGisServerInfo(status.Svrname);
                    if (info != null)
                    {
                        Console.WriteLine("SvrName:{0},IP:{1},Port:{2},Capacity:{3},Gene:{4},Status:{5}", status.Svrname, info.Addr, info.Port, info.Capacity, status.Gene, status.Status);
                    }
                }
            }
            GisServerInfo bestInfo=GetBestGisServerInfo();
            if (bestInfo == null)
            {
                Console.WriteLine("No Best GisServer!");
            }
            else
            {
                Console.WriteLine("Best GisServer Name:{0},IP:{1},Port:{2}", bestInfo.Name, bestInfo.Addr, bestInfo.Port);
            }
            Console.WriteLine("==================================================================");
        }
        /// <summary>
        /// Works on OK servers only. First, the server whose UseTime equals maxTime is scored down
        /// if that time is more than 50% above the average. Then, if more than one positive-scored
        /// server is within genelimit of maxGene, one of them is chosen at random and raised to
        /// maxGene + 1, so it is picked next.
        /// </summary>
        private void AdjustAllGene(long maxTime, int maxGene)
        {
            long totalTime = 0;
            long avgTime = 0;
            int num = 0;
            string tooLongSvr = null;

            int geneLowNum = 0;

            foreach (GisServerStatus status in mapGisSServerStatus.Values)
            {
                if (status == null || status.Status != "OK")
                {
                    continue;
                }
                long time = status.UseTime;
                // If several servers match maxTime, the last one met is kept.
                if (time == maxTime)
                {
                    tooLongSvr = status.Svrname;
                }
                totalTime += time;
                ++num;
                double gene = status.Gene;
                if (gene > 0)
                {
                    if (maxGene - gene < genelimit)
                    {
                        geneLowNum++;
                    }
                }

            }
            if (num > 0)
            {
                avgTime = totalTime / num;
            }

            // Example: times of 100, 100 and 400 ms average 200, so percent is (400-200)/200 = 1.0
            // and the 400 ms server is scored down.
            double percent = (maxTime - avgTime) * 1.0 / avgTime;
            if (tooLongSvr != null && percent > 0.5)
            {
                GisServerStatus status = (GisServerStatus)mapGisSServerStatus[tooLongSvr];
                // Blending 90% of the Gene with itself cuts it by about 5%: a Gene of 60 becomes
                // (60 + 54) / 2 = 57.
                status.SetAvgGene((int)(status.Gene * 0.9 + 0.5));
            }

            int cusor = 0;
            int endPoint = -1;
            if (geneLowNum > 1)
            {
                // endPoint is a random index from 0 to geneLowNum - 1. The walk counts OK servers
                // within genelimit of maxGene in Hashtable order and raises the one at that index.
                // Example: maxGene 50 with Genes 50, 47 and 46 gives geneLowNum 3.
                endPoint = random.Next(geneLowNum);
                foreach (GisServerStatus status in mapGisSServerStatus.Values)
                {
                    if (status.Status != "OK")
                    {
                        continue;
                    }
                    double lGene = status.Gene;
                    if ((maxGene - lGene) <= genelimit)
                    {
                        if (cusor == endPoint)
                        {
                            status.Gene = maxGene + 1;
                            break;
                        }
                        cusor++;
                    }
                }
            }
        }

        Thread mythread;
        /// <summary>
        /// Guards the status table between the polling thread and ReadConfig, ApppendGisServer and
        /// RemoveGisServer.
        /// </summary>
        private readonly object statusLock = new object();

        /// <summary>
        /// Waits one Interval before each pass, so the first poll comes one interval after Start.
        /// The mythread check ends a thread that Restart has replaced.
        /// </summary>
        public void ThreadProc()
        {
            while (IsStart && mythread == Thread.CurrentThread)
            {
                // Interval is read before each wait, so SetInterval takes effect from the next
                // one.
                Thread.Sleep(conf.Interval * 1000);
                lock (statusLock)
                {
                    Loop();
                }
            }
        }

        private GisSeverClient gisOpr;
        /// <summary>
        /// This host's address as resolved in init.
        /// </summary>
        private string IPAddr;

    }

    /// <summary>
    /// Connection settings for one GIS server; Name is the key it shares with the status table.
    /// </summary>
    public class GisServerInfo
    {
        private string name;
        private string description;
        private int capacity;
        private string addr;
        private int port;

        /// <summary>
        /// Capacity 200 is the default task limit for the overload check, and port -1 means
        /// toString adds no port.
        /// </summary>
        public GisServerInfo()
        {
            capacity = 200;
            port = -1;
        }
        /// <summary>
        /// Example: addr "host" with port 8080 gives "host:8080", and with port -1 just "host".
        /// </summary>
        public string toString()
        {
            if (port < 1)
            {
                return addr;
            }
            return String.Format("{0}:{1}", addr, port);
        }
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public string Description
        {
            get { return description; }
            set { description = value; }
        }
        public int Capacity
        {
            get { return capacity; }
            set { capacity = value; }
        }
        public string Addr
        {
            get { return addr; }
            set { addr = value; }
        }
        public int Port
        {
            get { return port; }
            set { port = value; }
        }
    }
    /// <summary>
    /// Per-server runtime state: outcome text (OK, REFUSED, TIMEOUT or UNKNOWN, as the manager sets
    /// it), score, time of the last score update and last response time.
    /// </summary>
    public class GisServerStatus
    {
        static string UNKNOWN = "UNKNOWN";

        public GisServerStatus()
        {
            svrname = "server1";
            status = UNKNOWN;
            gene = 0;
            // Stamped at creation, so IsTimeLapse times a new UNKNOWN entry's wait from here.
            time = System.DateTime.Now;
        }
        private string svrname;
        private string status;
        private int gene;
        private DateTime time;
        private long useTime;

        public string Svrname
        {
            get { return svrname; }
            set { svrname = value; }
        }
        public string Status
        {
            get { return status; }
            set { status = value; }
        }
        public int Gene
        {
            get { return gene; }
            set { gene = value; }
        }
        public DateTime GetCalTime()
        {
            return time;
        }
        /// <summary>
        /// Records the time, then takes the integer mean of the old and new score when the old Gene
        /// is positive, or the new score alone otherwise. Example: old 40 and new 61 give 50.
        /// </summary>
        public void SetAvgGene(int gene)
        {
            time = DateTime.Now;
            if (this.gene > 0)
            {
                this.gene = (this.gene + gene) / 2;
                return;
            }
            this.gene = gene;
        }

        /// <summary>
        /// True while a non-OK server should not be polled yet: for three intervals after its last
        /// score update, or six for TIMEOUT. With Interval 10 s, a REFUSED server waits 30 s and a
        /// TIMEOUT one 60 s. The clock is GetCalTime, which only the constructor and SetAvgGene
        /// set.
        /// </summary>
        public bool IsTimeLapse(int interval)
        {
            if (Status != "OK")
            {
                // Milliseconds since the last score update.
                long unionTime = ((DateTime.Now.Ticks - this.GetCalTime().Ticks) / 10000);
                int unitTimes = 3;
                if (status == "TIMEOUT")
                {
                    unitTimes *= 2;
                }
                if (unionTime < unitTimes * interval * 1000)
                {
                    return true;
                }
            }
            return false;
        }
        public long UseTime
        {
            get { return useTime; }
            set { useTime = value; }
        }
    }
    /// <summary>
    /// One metric requested from servers; it adds up to LoadWeight points to the score only when
    /// Unit is "%".
    /// </summary>
    public class PerformanceCounter
    {
        private string category;

        public string Category
        {
            get { return category; }
            set { category = value; }
        }
        private string name;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        private string brief;

        public string Brief
        {
            get { return brief; }
            set { brief = value; }
        }
        private string unit;

        public string Unit
        {
            get { return unit; }
            set { unit = value; }
        }
        /// <summary>
        /// Weight used when LoadWeight is never set.
        /// </summary>
        private int loadWeight = 50;

        public int LoadWeight
        {
            get { return loadWeight; }
            set { loadWeight = value; }
        }
    }
}
