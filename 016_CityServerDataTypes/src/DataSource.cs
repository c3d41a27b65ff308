/*
 * Holds the connection settings of a GIS server (address, a timeout value kept as a string, port
 * and server type) together with the layer and table descriptions it exposes. The get and set
 * methods store and return their private fields unchanged, with no validation. Layers and tables
 * sit in two lists that are filled only through the Add methods, which ignore null input. Lookups
 * go by id, or for layers also by name, and return the first matching entry.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace CityServer.DataTypes
{
    [DataContract(Namespace="http://www.civ-server.example/civ")]
    public class DataSource
    {
        /// <summary>
        /// Both lists are created with the object, so the getters and Find calls work before
        /// anything has been added.
        /// </summary>
        private List<LayerDetails> m_LayersDetails = new List<LayerDetails>();
        private List<TableDetails> m_TablesDetails = new List<TableDetails>();

        private string m_GISServerIP;
        /// <summary>
        /// 获取GIS服务器的IP地址
        /// </summary>
        /// <returns>GIS服务器的IP地址</returns>
        public string GetGISServerIP()
        {
            return m_GISServerIP;
        }

        /// <summary>
        /// 设置GIS服务器的IP地址
        /// </summary>
        public void SetGISServerIP(string GISServerIP)
        {
            m_GISServerIP = GISServerIP;
        }

        /// <summary>
        /// Kept as a string, so any parsing into a number or time span is left to the caller.
        /// </summary>
        private string m_GISServerTime;
        /// <summary>
        /// 获取GIS服务器的超时时间
        /// </summary>
        /// <returns>GIS服务器的超时时间</returns>
        public string GetGISServerTime()
        {
            return m_GISServerTime;
        }

        /// <summary>
        /// 设置GIS服务器的超时时间
        /// </summary>
        public void SetGISServerTIme(string GISServerTime)
        {
            m_GISServerTime = GISServerTime;
        }

        /// <summary>
        /// Stays 0 until SetGISServerPort is called.
        /// </summary>
        private int m_GISServerPort;
        /// <summary>
        /// 获取GIS服务器的端口号
        /// </summary>
        /// <returns>GIS服务器的端口号</returns>
        public int GetGISServerPort()
        {
            return m_GISServerPort;
        }

        /// <summary>
        /// 设置GIS服务器的端口号
        /// </summary>
        public void SetGISServerPort(int GISServerPort)
        {
            m_GISServerPort = GISServerPort;
        }

        private string m_ServerType;
        /// <summary>
        /// 获取GIS服务器类型
        /// </summary>
        /// <returns>GIS服务器的类型</returns>
        public string GetServerType()
        {
            return m_ServerType;
        }

        /// <summary>
        /// 设置GIS服务器类型
        /// </summary>
        public void SetServerType(string serverType)
        {
            m_ServerType = serverType;
        }

        /// <summary>
        /// 获取图层的详细信息
        /// </summary>
        /// <returns>包含图层详细信息的集合</returns>
        public List<LayerDetails> GetAllLayerDetails()
        {
            // Returns the internal list itself rather than a copy, so callers that add or remove
            // items change this DataSource directly.
            return m_LayersDetails;
        }

        /// <summary>
        /// List.Find returns the first layer whose id matches, or the default value (null for a
        /// class) when none does.
        /// </summary>
        public LayerDetails GetLayerDetails(int layerId)
        {
            return m_LayersDetails.Find((d) => d.id == layerId);
        }

        /// <summary>
        /// Uses string ==, so the match is ordinal and case-sensitive: "Roads" does not find
        /// "roads".
        /// </summary>
        public LayerDetails GetLayerDetails(string layerName)
        {
            return m_LayersDetails.Find((d) => d.name == layerName);
        }

        /// <summary>
        /// 把图层详细信息添加到集合中
        /// </summary>
        public void AddLayerDetails(LayerDetails layerDetails)
        {
            // A null argument is skipped without an error.
            if (layerDetails == null)
                return;
            // No duplicate check: adding two layers with the same id keeps both, and the id lookup
            // returns the one added first.
            m_LayersDetails.Add(layerDetails);
        }

        public void AddLayerDetailsRange(List<LayerDetails> layersDetails)
        {
            // Null or empty lists are skipped; otherwise every entry is appended in order, with no
            // check for duplicates.
            if (layersDetails == null || layersDetails.Count < 1)
                return;
            m_LayersDetails.AddRange(layersDetails);
        }

        /// <summary>
        /// Tables can only be looked up by id; the first match wins, and the default value is
        /// returned when there is none.
        /// </summary>
        public TableDetails GetTableDetails(int tableId)
        {
            return m_TablesDetails.Find((d) => d.id == tableId);
        }

        public void AddTableDetails(TableDetails tableDetails)
        {
            // Null is skipped without an error, as with layers.
            if (tableDetails == null)
                return;
            m_TablesDetails.Add(tableDetails);
        }

        public void AddTableDetailsRange(List<TableDetails> tablesDetails)
        {
            // Null or empty input adds nothing.
            if (tablesDetails == null || tablesDetails.Count < 1)
                return;
            m_TablesDetails.AddRange(tablesDetails);
        }



    }
}
