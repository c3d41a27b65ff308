/*
 * Category and CategoryResult are data-contract types for a directory listing. Each Category is
 * one node and holds its sub-nodes in its own children list, so any depth of tree can be built.
 * CategoryResult wraps the top-level list together with a success flag and a message. Members
 * serialize in the fixed Order given on each DataMember.
 */
using CityServer.DataTypes;
using MySql.Data.MySqlClient;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using MySql.Data;
using System.Data.OracleClient;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using System.Collections.Concurrent;
using Newtonsoft.Json.Linq;
namespace CityServer.IntegratedServer
{
    /// <summary>
    /// 目录
    /// </summary>
    [DataContract(Namespace = "http://www.gis-vendor.example/civ")]
    public class Category
    {
        //目录名称
        [DataMember(Order = 0)]
        public string name;
        //目录路径
        [DataMember(Order = 1)]
        public string path;
        //目录类型，1-图片；2-视频；3-音频；4-文本；5-文档；6-可执行文件；7-压缩文件；8-pdf；9-未知
        [DataMember(Order = 2)]
        public string type;
        /// <summary>
        /// Sub-nodes of this entry. Each is itself a Category, so recursion through this list walks
        /// the whole tree.
        /// </summary>
        [DataMember(Order = 3)]
        public List<Category> children;
        [DataMember(Order = 4)]
        public string relativePath;
        /// <summary>
        /// Set to an empty string rather than null when the object is constructed.
        /// </summary>
        [DataMember(Order = 5)]
        public string extension = string.Empty;

        
    }
    /// <summary>
    /// 目录查询结果
    /// </summary>
    [DataContract(Namespace = "http://www.gis-vendor.example/civ")]
    public class CategoryResult
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        [DataMember(Order = 0)]
        public bool success;
        /// <summary>
        /// 错误信息
        /// </summary>
        [DataMember(Order = 1)]
        public string msg;
        /// <summary>
        /// 目录列表
        /// </summary>
        [DataMember(Order = 2)]
        public List<Category> categories;
    }
}
