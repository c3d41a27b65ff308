/*
 * Nested result shapes for per-user node handling: OverTimeCaseModel holds OverTimeCase entries,
 * each OverTimeCase holds nodesHandleNub groups, and each group holds FlowNodeHandleNub rows for
 * one 工单编号 at one 承办节点. DetailData groups per-user 承办 and 办结 counts with separate 挂起 and 撤销
 * tallies. Every list is created empty by its constructor or initializer, so callers can Add
 * straight away without null checks.
 */
using System.Collections.Generic;
using TelnoDex;
namespace CityServer.Maintenance.LORROVEX
{
    public class FlowNodeHandleNub
    {
        public string 工单编号;
        public string 受理号;
        public string 承办节点;
        public string 承办时间;
        public string 移交时间;
        /// <summary>
        /// 办理时长 is text like the time fields around it, so any arithmetic on it needs parsing
        /// first.
        /// </summary>
        public string 办理时长;
        public FlowNodeHandleNub()
        {
            工单编号 = "";
            受理号 = "";
            承办节点 = "";
            承办时间 = "";
            移交时间 = "";
            办理时长 = "";
        }
    }

    public class nodesHandleNub
    {
        public string name;
        public List<FlowNodeHandleNub> node;
        public nodesHandleNub()
        {
            name = "";
            node = new List<FlowNodeHandleNub>();
        }
    }
    public class OverTimeCase
    {
        public string userID;
        public string userName;
        public string deptName;
        /// <summary>
        /// 及时数 and 超期数 are plain counters starting at 0; nothing here recomputes them from the rows
        /// in nodes.
        /// </summary>
        public int 及时数;
        public int 超期数;
        //用户对应节点数据
        public List<nodesHandleNub> nodes;

        public OverTimeCase()
        {
            userID = "";
            userName = "";
            deptName = "";
            及时数 = 0;
            超期数 = 0;
            nodes = new List<nodesHandleNub>();
        }
    }
    public class OverTimeCaseModel
    {
        public List<TableValue> nodeTotal;
        public List<OverTimeCase> list;
        public OverTimeCaseModel()
        {
            nodeTotal = new List<TableValue>();
            list = new List<OverTimeCase>();
        }
    }
    public class DeptOverTimeCase
    {
        public string name;
        public int caseNumber;
        public int OverTimeCaseNumber;
        public DeptOverTimeCase()
        {
            name = "";
            caseNumber = 0;
            OverTimeCaseNumber = 0;
        }
    }
    public class DetailData
    {
        public string userID;
        public string userName;
        public List<ProcessDoingOrDone> doingOrDone;
        public hangUpData hangUp;//挂起
        public hangUpData cancellation;//撤销
        public  DetailData()
        {
            userID = "";
            userName = "";
            doingOrDone = new List<ProcessDoingOrDone>();
            // hangUp and cancellation get two distinct hangUpData objects, so counting one never
            // changes the other.
            hangUp = new hangUpData();
            cancellation = new hangUpData();
        }
    }
    //承办办结class
    public class ProcessDoingOrDone
    {
        public int processDoing;//承办
        public int processDone;//办结
        /// <summary>
        /// The code lists sit beside the counters without being tied to them; processDoing can
        /// differ from doingEventCodes.Count unless whoever fills them keeps both in step.
        /// </summary>
        public List<string> doingEventCodes = new List<string>();
        public List<string> doneEventCodes = new List<string>();
        public ProcessDoingOrDone()
        {
            processDoing = 0;
            processDone = 0;
        }
    }
    //挂起撤销class
    public class hangUpData
    {
        public int hangupNum = 0;
        public List<string> hangupEventCodes = new List<string>();
    }

    public class FlowDataList
    {
        //工程名称
        public string 工程名称;
        //受理号
        public string 受理号;
        //报装时间
        public string 报装时间;
        //申报地址
        public string 申报地址;
        //当前节点
        public string 当前节点;
        //状态（办理中，已办结）
        public string 状态;
        //申请号
        public string 申请号;
        public string 沉淀意见;
        public string 沉淀人;
        public FlowDataList()
        {
            工程名称 = "";
            受理号 = "";
            报装时间 = "";
            申报地址 = "";
            当前节点 = "";
            状态 = "";
            申请号 = "";
            沉淀意见 = "";
            沉淀人 = "";
        }
    }

}
