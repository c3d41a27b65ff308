using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using MelveTec.EgovInterface;
using MelveTec.EgovInterface.Runtime;
using MelveTec.WorkFlowDotNet.Entity;
using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.BLL;

namespace Peldavia.MapGISCitySvr.PatrolService
{
    /// <summary>
    /// An event a patrol man reports (CaseInfo): the flows he may start one on, and the event started as a case of the flow he
    /// picks and kept in EVENTINFO under the case's number (its road, content and reporter; its pictures as one GZIP packet of
    /// files, as DetailProcessor reads them back).
    /// </summary>
    public class EventAdder
    {
        private readonly CaseInfo caseInfo;

        public EventAdder(CaseInfo caseInfo)
        {
            this.caseInfo = caseInfo;
        }

        /// <summary>The flows the user may start a case on, by name: their ids.</summary>
        public Dictionary<string, int> GetFlowNames()
        {
            Dictionary<string, int> flows = new Dictionary<string, int>();
            string[] ids = FlowManage.GetUserCanCreateCaseFlow(caseInfo.UserID);
            if (ids != null)
                foreach (string id in ids)
                {
                    string name = FlowManage.GetFlowNameByFlowID(Convert.ToInt64(id));
                    if (!string.IsNullOrEmpty(name) && !flows.ContainsKey(name))
                        flows.Add(name, Convert.ToInt32(id));
                }
            return flows;
        }

        /// <summary>The case's number, or an empty string when the case or the event could not be made.</summary>
        public string AddEvent()
        {
            MwCaseStep step;
            try
            {
                step = WFCaseDrivers.CreateNewCase(caseInfo.UserID, caseInfo.FlowID, "", caseInfo.CaseName, "", "");
            }
            catch (Exception)
            {
                return "";
            }
            if (step == null || string.IsNullOrEmpty(step.CaseNo))
                return "";
            if (!ComOpr.Instance.addEvent(step.CaseNo, caseInfo.UserName, caseInfo.RoadName, caseInfo.Content, caseInfo.UserID, "", null, null))
            {
                WFCaseDrivers.DeleteOneCase(step.CaseNo);
                return "";
            }
            if (caseInfo.Medias != null && caseInfo.Medias.Count > 0)
                ComOpr.Instance.updateEventMedia(step.CaseNo, Packet(caseInfo.Medias));
            return step.CaseNo;
        }

        private static byte[] Packet(Dictionary<string, byte[]> files)
        {
            MemoryStream packet = new MemoryStream();
            using (GZipStream zip = new GZipStream(packet, CompressionMode.Compress, true))
            using (BinaryWriter writer = new BinaryWriter(zip, Encoding.UTF8))
                foreach (KeyValuePair<string, byte[]> file in files)
                {
                    writer.Write(Path.GetFileName(file.Key));
                    writer.Write(file.Value.Length);
                    writer.Write(file.Value);
                }
            return packet.ToArray();
        }
    }
}
