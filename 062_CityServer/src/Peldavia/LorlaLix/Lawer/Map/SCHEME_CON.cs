/*
 * Describes one data-extraction request as a data contract: the map server, the layers to export,
 * whether values are limited and the output format. The default constructor leaves an empty server
 * name, an empty layer set, no limit and the json format. The second constructor overrides the
 * server name, layers and format only where its argument is non-empty, while limitvalue is always
 * taken from its argument.
 */
using System;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.Lawer.Map {
    /// <summary>
    /// 该配置类作用主要是包装一次数据抽取需求
    /// </summary>
    [DataContract(Namespace = "http://www.gisvendor.example/civ")]
    public class SCHEME_CON : IExtensibleDataObject {

        #region 变量
        ExportFilterLayers layers = null;

        private string mapServerName;
        //是否限制最值
        private bool limitvalue;
        //返回数据格式类别
        private ExportEnum fType;
        #endregion

        #region 构造方法
        //默认构造方法
        public SCHEME_CON() {
            Init();
        }
        #endregion

        #region 属性
        public ExtensionDataObject ExtensionData {
            get;
            set;
        }

        private void Init() {
            mapServerName = "";
            layers = new ExportFilterLayers();
            fType = ExportEnum.html;
            // Being the last assignment, json is the format in effect after Init.
            fType = ExportEnum.json;
            limitvalue = false;
        }
        //空间条件查询构造方法
        public SCHEME_CON(string mapServerName, string layers, bool limitvalue, string f) {
            // A null or empty f keeps json. Otherwise f goes through the Type setter, so an
            // unknown name throws there.
            Init();
            if (!string.IsNullOrEmpty(mapServerName)) {
                this.mapServerName = mapServerName;
            }

            if (!string.IsNullOrEmpty(layers)) {
                this.layers.Serialization = layers;
            }
            this.limitvalue = limitvalue;
            if (!string.IsNullOrEmpty(f)) {
                this.Type = f;
            }
        }
        #endregion

        #region DataMember

        [DataMember(Order = 0)]
        public string ServerName {
            set { mapServerName = value; }
            get { return this.mapServerName; }
        }
        [DataMember(Order = 1)]
        public ExportFilterLayers LayerCon {
            get { return layers; }
            set { layers = value; }
        }

        [DataMember(Order = 2)]
        public bool LimitValue {
            get { return this.limitvalue; }
            set { this.limitvalue = value; }
        }

        [DataMember(Order = 3)]
        public string Type {
            get { return fType.ToString(); }
            // The parse is case-sensitive: "json" parses, while "JSON" or any name outside
            // ExportEnum throws ArgumentException.
            set { this.fType = (ExportEnum)Enum.Parse(typeof(ExportEnum), value, false); }
        }
        #endregion
    }
}
