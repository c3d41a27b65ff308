/*
 * Sends offline-task commands for a map to a GIS server over a socket and reports the outcome in
 * an OfflineTaskResult. Each public operation resolves the map name from serverName, puts it and
 * the task name into a PwOffLineTaskOper, and passes that to a private overload. The overload sets
 * the server operation name and the client IP, then calls SocketOper2.SendNullQuery with the
 * address and port held by BaseClient. Constructors take the server address directly or look it up
 * from a server name.
 */
using System;
using CityServer.DataTypes;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.Lawer.GISServerK9.supportClasses.OfflineTask;

namespace CityServer.Lawer.GISServerK9
{
    /// <summary>
    /// 离线任务客户端
    /// </summary>
    public class OfflineTaskClient : BaseClient
    {
        public OfflineTaskClient(string serverIP, int port)
            : base(serverIP, port)
        { }


        public OfflineTaskClient(string serverIP, int port, string clientIP)
            : base(serverIP, port, clientIP)
        { }

        /// <summary>
        /// The address is resolved first and a null result throws ArgumentException before the port
        /// is looked up; the client IP comes from Utils.GetClientIP.
        /// </summary>
        public OfflineTaskClient(string serverName)
        {
            m_ip = GISServerK9ClientUtils.GetGISServerIPFromServer(serverName);
            if (m_ip == null)
                throw new System.ArgumentException("serverName");

            m_port = GISServerK9ClientUtils.GetGISServerPortFromServer(serverName);
            m_clientIP = Utils.GetClientIP();
        }

        /// <summary>
        /// Same lookup, but the caller's clientIP is sent in every request in place of the detected
        /// one.
        /// </summary>
        public OfflineTaskClient(string serverName, string clientIP)
        {
            m_ip = GISServerK9ClientUtils.GetGISServerIPFromServer(serverName);
            if (m_ip == null)
                throw new System.ArgumentException("serverName");

            m_port = GISServerK9ClientUtils.GetGISServerPortFromServer(serverName);
            m_clientIP = clientIP;
        }


        /// <summary>
        /// tResult.Success is set to "true" only when the send succeeds; otherwise it keeps
        /// whatever value OfflineTaskResult gives it at creation.
        /// </summary>
        public OfflineTaskResult CreateOfflineTask(string serverName, string taskName)
        {
            OfflineTaskResult tResult = new OfflineTaskResult();
            PwOffLineTaskOper pwOffLineTaskOper = new PwOffLineTaskOper();
            pwOffLineTaskOper.mapName = GISServerK9ClientUtils.GetMapNameFromServer(serverName);
            pwOffLineTaskOper.strTaskName = taskName;
            bool bSuccess = CreateOfflineTask(pwOffLineTaskOper);
            if (bSuccess)
            {
                tResult.Success = "true";
            }
            return tResult;
        }


        private bool CreateOfflineTask(PwOffLineTaskOper pwOffLineTaskOper)
        {
            pwOffLineTaskOper.opName = "GVP_EditOper.G_CheckOutTask";
            pwOffLineTaskOper.IP = m_clientIP;
            // The request counts as successful only when the reply's flag equals 1; any other flag
            // value gives false.
            return SocketOper2.SendNullQuery(pwOffLineTaskOper, m_ip, m_port, 1800000, 1800000).flag == 1;
        }




        /// <summary>
        /// Same steps as CreateOfflineTask, but the private overload sends G_CheckInTask.
        /// </summary>
        public OfflineTaskResult ReplyOfflineTask(string serverName, string taskName)
        {
            OfflineTaskResult tResult = new OfflineTaskResult();
            PwOffLineTaskOper pwOffLineTaskOper = new PwOffLineTaskOper();
            pwOffLineTaskOper.mapName = GISServerK9ClientUtils.GetMapNameFromServer(serverName);
            pwOffLineTaskOper.strTaskName = taskName;
            bool bSuccess = ReplyOfflineTask(pwOffLineTaskOper);
            if (bSuccess)
            {
                tResult.Success = "true";
            }
            return tResult;
        }


        private bool ReplyOfflineTask(PwOffLineTaskOper pwOffLineTaskOper)
        {
            pwOffLineTaskOper.opName = "GVP_EditOper.G_CheckInTask";
            pwOffLineTaskOper.IP = m_clientIP;
            return SocketOper2.SendNullQuery(pwOffLineTaskOper, m_ip, m_port, 1800000, 1800000).flag == 1;
        }



        /// <summary>
        /// Same steps as CreateOfflineTask, but the private overload sends G_DownloadTask.
        /// </summary>
        public OfflineTaskResult DownloadOfflineTask(string serverName, string taskName)
        {
            OfflineTaskResult tResult = new OfflineTaskResult();
            PwOffLineTaskOper pwOffLineTaskOper = new PwOffLineTaskOper();
            pwOffLineTaskOper.mapName = GISServerK9ClientUtils.GetMapNameFromServer(serverName);
            pwOffLineTaskOper.strTaskName = taskName;
            bool bSuccess = DownloadOfflineTask(pwOffLineTaskOper);
            if (bSuccess)
            {
                tResult.Success = "true";
            }
            return tResult;
        }


        private bool DownloadOfflineTask(PwOffLineTaskOper pwOffLineTaskOper)
        {
            pwOffLineTaskOper.opName = "GVP_EditOper.G_DownloadTask";
            pwOffLineTaskOper.IP = m_clientIP;
            return SocketOper2.SendNullQuery(pwOffLineTaskOper, m_ip, m_port, 1800000, 1800000).flag == 1;
        }


        /// <summary>
        /// Same steps as CreateOfflineTask, but the private overload sends G_UploadTask.
        /// </summary>
        public OfflineTaskResult UploadOfflineTask(string serverName, string taskName)
        {
            OfflineTaskResult tResult = new OfflineTaskResult();
            PwOffLineTaskOper pwOffLineTaskOper = new PwOffLineTaskOper();
            pwOffLineTaskOper.mapName = GISServerK9ClientUtils.GetMapNameFromServer(serverName);
            pwOffLineTaskOper.strTaskName = taskName;
            bool bSuccess = UploadOfflineTask(pwOffLineTaskOper);
            if (bSuccess)
            {
                tResult.Success = "true";
            }
            return tResult;
        }


        private bool UploadOfflineTask(PwOffLineTaskOper pwOffLineTaskOper)
        {
            pwOffLineTaskOper.opName = "GVP_EditOper.G_UploadTask";
            pwOffLineTaskOper.IP = m_clientIP;
            return SocketOper2.SendNullQuery(pwOffLineTaskOper, m_ip, m_port, 1800000, 1800000).flag == 1;
        }
    }
}
