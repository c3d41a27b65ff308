/*
 * Imports flow designs in the older XML format into the database. Each process element gets its
 * own transaction scope. Inside it, the flow record is made from the process attributes and
 * ProcessHeader children, then one node record and one layout record per activity, and then one
 * route line per transition through FlowRoute. Values come from attributes, child text and
 * ExtendedAttributes name/value pairs, with fixed fallbacks where they are missing or don't parse.
 * The returned list holds the new flow ids in document order, and only for processes whose scope
 * was completed.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MelveTec.DataTblCtrlLayer;
using MelveTec.WorkFlowModel.Entity;
using ZalraVia.QuickDataBase;
using ZalraVia.QuickDataBase.Common;

namespace MelveTec.WorkFlowModel.FlowDesignSerializer
{
    /// <summary>
    /// Reads the older flow design file (format 1, or no version), whose names XmlDictionaryCompatible
    /// holds: WorkFlowProcesses/WorkFlowProcess (Id, Name) with a ProcessHeader, Activities/Activitie
    /// (Id, Name, Icon, ExtendedAttributes named by the FLOWNODE columns) and Transitions/Transition
    /// (From, To, ExtendedAttributes named by the FLOWTEMPRLA columns). Each process is created anew,
    /// in its own transaction, and its new flow id is returned.
    /// </summary>
    public class WorkFlowDeserializerCompatible
    {
        private readonly IDataBaseHandler m_handler;
        /// <summary>
        /// Created once over the same handler that the DAO saves use, so lines and nodes go through
        /// one handler.
        /// </summary>
        private readonly FlowRoute m_FlowRoute;

        public WorkFlowDeserializerCompatible(IDataBaseHandler handler)
        {
            m_handler = handler;
            m_FlowRoute = WorkflowModelObjects.CreateFlowRoute(handler);
        }

        public List<string> CreateOldVersionWorkFlowByXml(XmlDocument xmlDoc)
        {
            List<string> flowIds = new List<string>();
            // The path is taken from the document node, so the root element must be the
            // WorkFlowProcesses one; otherwise no process is found and the list comes back empty.
            XmlNodeList processes = xmlDoc.SelectNodes(XmlDictionaryCompatible.WorkFlowProcesses + "/" + XmlDictionaryCompatible.WorkFlowProcess);
            foreach (XmlNode process in processes)
            {
                using (DbTransactionScope scope = new DbTransactionScope(m_handler))
                {
                    // Activities are saved before transitions, so each line's From/To ids name
                    // nodes already written for this flow.
                    string flowId = CreateFlow(process);
                    // An empty id means Save left LiuChengID at 0; throwing here skips Complete
                    // for this process.
                    if (string.IsNullOrEmpty(flowId)) throw new Exception("流程保存失败!");
                    foreach (XmlNode activity in process.SelectNodes(XmlDictionaryCompatible.Activities + "/" + XmlDictionaryCompatible.Activitie))
                        CreateActivity(activity, flowId);
                    foreach (XmlNode line in process.SelectNodes(XmlDictionaryCompatible.Transitions + "/" + XmlDictionaryCompatible.Transition))
                        CreateLine(line, flowId);
                    scope.Complete();
                    // Added only after Complete, so a failed process never shows up in the result.
                    flowIds.Add(flowId);
                }
            }
            return flowIds;
        }

        private static string Attr(XmlNode node, string name)
        {
            XmlAttribute a = node.Attributes[name];
            // A missing attribute gives "" rather than null, so every caller can parse or test it
            // without a null check.
            return a == null ? "" : a.Value;
        }

        private static string Child(XmlNode node, string name)
        {
            // A null node, such as an absent ProcessHeader, gives "" for each field, so CreateFlow
            // falls back to its defaults.
            XmlNode c = node == null ? null : node.SelectSingleNode(name);
            return c == null ? "" : c.InnerText;
        }

        private static Dictionary<string, string> Extended(XmlNode node)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (XmlNode a in node.SelectNodes(XmlDictionaryCompatible.ExtendedAttributes + "/" + XmlDictionaryCompatible.ExtendedAttribute))
                values[Attr(a, XmlDictionaryCompatible.Name)] = Attr(a, XmlDictionaryCompatible.Value);
            return values;
        }

        private static int Int(Dictionary<string, string> values, string name, int fallback)
        {
            string v;
            double d;
            // Parses invariant-culture floating text and truncates toward zero; e.g. "12.7" gives
            // 12, "-3.5" gives -3 and "1e2" gives 100. A missing or unparsable value gives the
            // fallback.
            if (values.TryGetValue(name, out v) && double.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d))
                return (int)d;
            return fallback;
        }

        private string CreateFlow(XmlNode process)
        {
            XmlNode header = process.SelectSingleNode(XmlDictionaryCompatible.ProcessHeader);
            FLOWCTRLTBL info = new FLOWCTRLTBL();
            int code;
            // A non-integer Id becomes code 0; a Duration that doesn't parse becomes 0, and an
            // unparsable Created date becomes the current time.
            info.LiuChengBianMa = int.TryParse(Attr(process, XmlDictionaryCompatible.Id), out code) ? code : 0;
            info.LiuChengMingCheng = Attr(process, XmlDictionaryCompatible.Name);
            info.LiuChengBanBen = Child(header, XmlDictionaryCompatible.Version);
            double duration;
            info.LiuChengShiXian = double.TryParse(Child(header, XmlDictionaryCompatible.Duration), out duration) ? duration : 0;
            info.ChuangJianRen = Child(header, XmlDictionaryCompatible.Creator);
            DateTime created;
            info.ChuangJianShiJian = DateTime.TryParse(Child(header, XmlDictionaryCompatible.Created), out created) ? created : DateTime.Now;
            info.BianHaoQianZhui = Child(header, XmlDictionaryCompatible.CaseNoPrefix);
            string catalog = Child(header, XmlDictionaryCompatible.SystemBelong);
            info.SuoShuXiTong = string.IsNullOrEmpty(catalog) ? "未分类" : catalog;
            info.LiuChengMiaoShu = Child(header, XmlDictionaryCompatible.Description);
            new DAO4FLOWCTRLTBL(info, m_handler).Save();
            // LiuChengID is read after Save has run; the caller treats the "" returned for 0 as a
            // failed save.
            return info.LiuChengID == 0 ? "" : info.LiuChengID.ToString();
        }

        private void CreateActivity(XmlNode activity, string flowId)
        {
            Dictionary<string, string> ext = Extended(activity);
            int id;
            // The activity id, or 1 when it isn't an integer, serves as JieDianID and XuHao and
            // links the layout record and the lines' From/To.
            if (!int.TryParse(Attr(activity, XmlDictionaryCompatible.Id), out id)) id = 1;
            string name = Attr(activity, XmlDictionaryCompatible.Name);
            if (string.IsNullOrEmpty(name)) name = "活动1";

            FLOWNODE node = new FLOWNODE();
            node.LiuChengID = Convert.ToInt32(flowId);
            node.JieDianID = id;
            node.XuHao = id;
            node.JieDianMingCheng = name;
            node.JieDianLeiXing = Int(ext, XmlDictionaryCompatible.节点类型, 0);
            string limit;
            decimal limitValue;
            // Parsed as an invariant-culture decimal and converted to double; missing or
            // unparsable text gives 0.
            node.BanLiShiXian = ext.TryGetValue(XmlDictionaryCompatible.办理时限, out limit) && decimal.TryParse(limit, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out limitValue) ? Convert.ToDouble(limitValue) : 0;
            node.BenJieDianXieBanBiaoZhi = Int(ext, XmlDictionaryCompatible.本节点协作标志, 1);
            node.ShiFouJianChaQianMianZaiBan = Int(ext, XmlDictionaryCompatible.是否检查前面在办, 1);
            node.JiaoSeGuoLvShenDu = Int(ext, XmlDictionaryCompatible.角色过滤深度, 0);
            node.LeiXing = Int(ext, XmlDictionaryCompatible.类型, 0);
            node.CanZhaoHuoDong = Int(ext, XmlDictionaryCompatible.参照活动, 0);
            // These fields are fixed for every imported node, whatever the file holds.
            node.LianHeBiaoZhi = 1;
            node.BuZhengGongNeng = 1;
            node.JiSuanShiXian = 1;
            node.ZiLiuChengID = 0;
            node.XianShiTiXing = "0.000000";
            new DAO4FLOWNODE(node, m_handler).Save();

            FLOWTEMPRNA layout = new FLOWTEMPRNA();
            layout.ZhengChangTuXiang = "";
            string icon = Child(activity, XmlDictionaryCompatible.Icon);
            // The Icon text is Base64-decoded into bytes; text that isn't valid Base64 throws
            // FormatException, which aborts this process's import.
            if (!string.IsNullOrEmpty(icon)) layout.ZhengChangTuXiangYuan = Convert.FromBase64String(icon);
            layout.LiuChengID = Convert.ToInt32(flowId);
            layout.JieDianID = id;
            // Coordinates are truncated by Int; e.g. xpos "120.6" gives X 120.
            layout.X = Int(ext, XmlDictionaryCompatible.xpos, 0);
            layout.Y = Int(ext, XmlDictionaryCompatible.ypos, 0);
            layout.JieDianMingCheng = name;
            new DAO4FLOWTEMPRNA(layout, m_handler).Save();
        }

        private void CreateLine(XmlNode line, string flowId)
        {
            Dictionary<string, string> ext = Extended(line);
            LineStruct entity = new LineStruct();
            entity.FlowId = Convert.ToInt32(flowId);
            // From goes straight to Convert.ToInt32, so a missing From ("") or a non-integer one
            // throws FormatException; a missing To gives 0 instead.
            entity.InnerStartNodeID = Convert.ToInt32(Attr(line, XmlDictionaryCompatible.From));
            string to = Attr(line, XmlDictionaryCompatible.To);
            entity.InnerEndNodeID = string.IsNullOrEmpty(to) ? 0 : Convert.ToInt32(to);
            entity.RuleID = Int(ext, XmlDictionaryCompatible.规则ID, 0);
            entity.Group = Int(ext, XmlDictionaryCompatible.分组, 0);
            entity.BackFlag = Int(ext, XmlDictionaryCompatible.退回标记, 0);
            string remark;
            entity.Remark = ext.TryGetValue(XmlDictionaryCompatible.备注, out remark) ? remark : "";
            m_FlowRoute.CreateLine(entity);
        }
    }
}
