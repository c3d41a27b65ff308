using System.Collections.Generic;
using System.Xml.Serialization;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.Lawer.Map
{
     /// <summary>
     /// 坐标查询命中结果集
    /// 查询结果字符串
    ///  {
    ///         "results": [{
    ///             "layerId": "",
    ///             "layerName": "新建图层",
    ///             "value": "点",
    ///             "displayFieldName": "",
    ///             "attributes": {
    ///                 "AnnoText": "点",
    ///                 "Angle": "-6.94418e-023",
    ///                 "GRAPHIC_ID": "28269",
    ///                 "TEXT_HEIGHT": "2.82222",
    ///                 "TEXT_WIDTH": "2.4889",
    ///                 "A": "",
    ///                 "FEATURECLASS_EX": "1",
    ///                 "FONT_COLOR": "4294967295",
    ///                 "FONT_NAME": "宋体",
    ///                 "ID": "3228",
    ///                 "SUBTYPE_EX": "317",
    ///                 "TEXT_XSCALE": "100",
    ///                 "UPDATE_FLAG": "1",
    ///                 "VERSION": "1",
    ///                 "CLASS": "317",
    ///                 "FRONT_GRAPHIC_ID": "-1"
    ///             },
    ///             "geometryType": "esriGeometryPoint",
    ///             "geometry": {
    ///                 "X": 92528.6529534734,
    ///                 "Y": 35817.201634260653
    ///             }等等等等其他属性信息
    ///         }]
    ///     }
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example/civ")]
    public class SnapResult : IExtensibleDataObject
    {
        /// <summary>
        /// Keeps members unknown to this contract so they survive a round trip.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }


        public SnapResult()
        {
        }

        [DataMember(Order=0,Name="results")]
        public SnapResultItem[] results
        {
            // Returns a new array on each call; writing into it does not change the stored list.
            get { return itemLst.ToArray(); }
            // Copies the incoming array; a null value throws ArgumentNullException.
            set { itemLst = new List<SnapResultItem>(value); }
        }
        /// <summary>
        /// DataContractSerializer runs no field initializers, so on a received instance this list
        /// exists only once results has been read from the message.
        /// </summary>
        private List<SnapResultItem> itemLst = new List<SnapResultItem>();
    }
}
