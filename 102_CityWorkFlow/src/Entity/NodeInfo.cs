/*
 * Describes one node of a flow, with its X and Y position and its change, return and edit flags.
 * It also nests two list types for the roles and users attached to a node. The constructor zeroes
 * every numeric property, empties the name and sets Edit to false.
 */
using System.Collections.Generic;

namespace CityWorkFlow.Entity
{
    public class NodeInfo
    {
        public NodeInfo()
        {
            NODEORDER = 0; NODEID = 0; NODENAME = "";
            PARENTID = 0; NODEVALUE = 0; NODECHANGE = 0; NODEBACK = 0;
            X = 0; Y = 0; DELETE = 0;Edit = false;
        }
        public int NODEID { get; set; }   //节点ID
        public int NODEORDER { get; set; }    //节点编码
        public string NODENAME { get; set; }  //节点的名称
        public int PARENTID { get; set; }    //父类ID
        public int NODEVALUE { get; set; }    //节点值
        public int NODECHANGE { get; set; }   //是否能改节点值，不作返回
        public int NODEBACK { get; set; }       //是否能被退回，不作返回
        public int DELETE { get; set; }
        public decimal X { get; set; }      //X位置
        public decimal Y { get; set; }      //Y位置
        public bool Edit { get; set; }    //是否可编辑

        /// <summary>
        /// RoleList inherits every NodeInfo property and the constructor defaults, then adds public
        /// fields. Its NodeID field is separate from the inherited NODEID property, and userList
        /// stays null until assigned.
        /// </summary>
        public class RoleList : NodeInfo
        {
            public int id;
            public string name;     //名称
            public int type;     //是1角色 2用户
            public int flowID;      //流程ID
            public int NodeID;      //节点ID
            public string usename;     //编码
            public List<UserList> userList;
        }

        /// <summary>
        /// 角色(下挂)用户列表
        /// </summary>
        public class UserList
        {
            public int id;         //用户ID
            public string name;         //用户名称
            public string workname;     //编码
            public string leaf;
        }
    }
}
