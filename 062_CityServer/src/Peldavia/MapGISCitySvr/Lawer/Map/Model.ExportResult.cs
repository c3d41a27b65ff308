/*
 * Returns the name of an exported file as a data contract; only fileName is serialized, under that
 * same name.
 */
using System;
using System.Runtime.Serialization;
using Peldavia.MapGISCitySvr.Lawer.Base;
namespace Peldavia.MapGISCitySvr.Lawer.Map
{
    [DataContract(Namespace = "http://maps.example/civ")]
    public class ExportResult  :IExtensibleDataObject, ICloneable
    {
        /// <summary>
        /// Keeps undeclared members of incoming messages across a serialization round trip.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        public ExportResult()
        {
        }
        public ExportResult(string errorMsg)
        {
            this.errorMsg = errorMsg;
        }


        /// <summary>
        /// The copy carries only the file name; its error message starts empty again.
        /// </summary>
        public object Clone()
        {
            ExportResult findResult = new ExportResult();
            findResult.fileName = this.fileName;
            return findResult;
        }

        /// <summary>
        /// Excel文件名
        /// </summary>
        private string excelFileName = "";
        /// <summary>
        /// 错误消息
        /// </summary>
        private string errorMsg = "";

        /// <summary>
        /// Excel文件名
        /// </summary>
        [DataMember(Order = 0, Name = "fileName")]
        public string fileName { get => excelFileName; set => excelFileName = value; }
    }
}
