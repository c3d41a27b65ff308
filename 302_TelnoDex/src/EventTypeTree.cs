/*
 * Models a flow map as data: FlowMapData owns lists of Node and Route, and each Node owns a list
 * of UnderMan. Each constructor creates its lists empty, sets ints to zero and strings to empty,
 * so a fresh object has no null member.
 */
using System.Collections.Generic;
namespace TelnoDex
{
    /// <summary>
    /// 流程图对象
    /// </summary>
    public class FlowMapData
    {
        public List<Node> nodes;
        public List<Route> routes;
        public FlowMapData()
        {
            nodes = new List<Node>();
            routes = new List<Route>();
        }
    }
    /// <summary>
    /// 节点对象
    /// </summary>
    public class Node
    {
        public int nodeID;
        public int x;
        public int y;
        public string nodeName;
        public int nodeType;
        public List<UnderMan> underMan;
        public string undertakeMan;
        public string userNameMan;
        public string userTimeMan;
        public string nodeState;
        public string img;
        public string remark;
        public string finishTime;
        public string preFlowNode;
        /// <summary>
        /// A node keeps its predecessor twice, as the string preFlowNode and the int preNodeID, and
        /// nothing here keeps the two in step.
        /// </summary>
        public int preNodeID;
        public Node()
        {
            nodeID = 0;
            x = 0;
            y = 0;
            nodeName = "";
            nodeType = 0;
            underMan = new List<UnderMan>();
            nodeState = "";
            undertakeMan = "";
            img = "";
            finishTime = "";
            remark = "";
            userNameMan = "";
            userTimeMan = "";
            preFlowNode = "";
            preNodeID = 0;
        }
    }
    /// <summary>
    /// One entry in a node's underMan list; manID and type start at 0 and the string fields start
    /// empty.
    /// </summary>
    public class UnderMan
    {
        public int manID;
        public string manName;
        public int type;
        public string userName;
        public string userDept;
        public string userID;
        public string userTime;

        public UnderMan()
        {
            manID = 0;
            userID = "";
            manName = "";
            type = 0;
            userName = "";
            userDept = "";
            userTime = "";
        }
    }
    /// <summary>
    /// 路由对象
    /// </summary>
    public class Route
    {
        /// <summary>
        /// start and end are plain ints with no check against the nodes' nodeID values and default
        /// to 0.
        /// </summary>
        public int start;
        public int end;
        public int type;
        public string remark;
        public Route()
        {
            start = 0;
            end = 0;
            // type alone defaults to 1 rather than 0, so a Route built without setting it has type
            // 1.
            type = 1; remark = "";
        }
    }
}
