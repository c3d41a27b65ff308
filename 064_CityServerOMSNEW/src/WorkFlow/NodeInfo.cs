/*
 * Holds the data for one workflow node, with its id, order, parent, node type, branch mode and X/Y
 * position. The nested classes RoleLists, UserList and GeneralModal hold role, user and
 * display-text data alongside it.
 */
using System;
using System.Collections.Generic;
using CityServer.OMS;
using CityServer.Utility;
using CityWorkFlow.TaskControl;
using CityServer.OMS.Manager;
using CityWorkFlow.TaskControl.Mode;
using CityWorkFlow;
using Newtonsoft.Json;

namespace CityServer.OMSNEW.WorkFlow
{
    #region 结构体
    public class NodeInfo
    {
        /// <summary>
        /// Sets every property to a fixed default, so a new node has NODEVALUE 0, which the comment
        /// below marks as a start node.
        /// </summary>
        public NodeInfo()
        {
            this.NODEORDER = 0;
            this.NODEID = 0;
            // The name starts as an empty string rather than null.
            this.NODENAME = "";
            this.PARENTID = 0;
            this.NODEVALUE = 0;
            this.NODECHANGE = 0;
            this.NODEBACK = 0;
            this.X = 0;
            this.Y = 0;
            this.DELETE = 0;
            this.Edit = false;
        }
        public int NODEID { get; set; }
        public int NODEORDER { get; set; }

        public string NODENAME { get; set; }

        /// <summary>
        /// 父结点
        /// </summary>
        public int PARENTID { get; set; }

        /// <summary>
        /// 环节值 关联管理提交情况
        ///“0”代表开始节点，
        ///“1”代表结束节点，
        ///“2”代表一般节点。
        /// </summary>
        public int NODEVALUE { get; set; }

        /// <summary>
        /// 节点变换 
        /// 0：通过
        /// 1：判断
        /// </summary>
        public int NODECHANGE { get; set; }

        public int NODEBACK { get; set; }

        public int DELETE { get; set; }

        public decimal X { get; set; }

        public decimal Y { get; set; }

        public Boolean Edit { get; set; }
        /// <summary>
        /// Nested inside NodeInfo and also derived from it, so each instance carries all node
        /// properties as well as these public fields.
        /// </summary>
        public class RoleLists : NodeInfo
        {
            public int id;
            public string name;
            public int type;
            public int flowID;//流程
            /// <summary>
            /// Differs from the inherited NODEID only by letter case; the two are separate members.
            /// </summary>
            public int NodeID;//环节
            public string usename;
            /// <summary>
            /// No initializer, so this stays null until it is assigned.
            /// </summary>
            public List<UserList> userList;
        }
        public class UserList
        {
            public int id;
            public string name;
            public string workname;
            public string leaf;
        }

        public class GeneralModal
        {
            public string client;
            public string title;
            public string titleLogo;
        }

    }
    #endregion
}
