/*
 * Holds one set of data-source settings as ten string members. DataContractSerializer writes them
 * in a fixed Order and keeps unknown incoming members in ExtensionData. Every member starts as an
 * empty string, so an unset value serializes as empty text rather than null. Instances come from
 * the parameterless constructor, from Clone, or from XmlToDataSource, which fills them from the
 * first matching element of an XML configuration document.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    /// 数据源定义类
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example/civ")]
    public class DataSource : IExtensibleDataObject
    {
        /// <summary>
        /// The serializer fills this with members the contract does not declare, so they survive a
        /// read-and-write round trip; Clone does not carry it over, so a clone's ExtensionData
        /// stays null.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        private string format = "";
        /// <summary>
        /// Order values 0 to 9 fix the element sequence on the wire; changing any of them reorders
        /// the serialized elements.
        /// </summary>
        [DataMember(Order = 0)]
        public string Format
        {
            set { this.format = value; }
            get { return this.format; }
        }


        private string connectType = "";
        [DataMember(Order = 1)]
        public string ConnectType
        {
            set { this.connectType = value; }
            get { return this.connectType; }
        }

        private string dsn = "";
        [DataMember(Order = 2)]
        public string DSN
        {
            set { this.dsn = value; }
            get { return this.dsn; }
        }

        private string gdb = "";
        [DataMember(Order = 3)]
        public string GDB
        {
            set { this.gdb = value; }
            get { return this.gdb; }
        }

        private string loginid = "";
        [DataMember(Order = 4)]
        public string LoginID
        {
            set { this.loginid = value; }
            get { return this.loginid; }
        }
        private string psd = "";
        [DataMember(Order = 5)]
        public string Psd
        {
            set { this.psd = value; }
            get { return this.psd; }
        }
        private string mappath = "";
        [DataMember(Order = 6)]
        public string MapPath
        {
            set { this.mappath = value; }
            get { return this.mappath; }
        }

        private string aux1 = "";
        [DataMember(Order = 7)]
        public string Aux1
        {
            set { this.aux1 = value; }
            get { return this.aux1; }
        }

        private string aux2 = "";
        [DataMember(Order = 8)]
        public string Aux2
        {
            set { this.aux2 = value; }
            get { return this.aux2; }
        }

        private string aux3 = "";
        [DataMember(Order = 9)]
        public string Aux3
        {
            set { this.aux3 = value; }
            get { return this.aux3; }
        }



        public DataSource()
        {

        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public DataSource Clone()
        {
            // Copies each of the ten members through its property; the strings are immutable, so
            // later changes to either object do not show in the other.
            DataSource obj = new DataSource();
            obj.Format = this.Format;

            obj.ConnectType = this.ConnectType;
            obj.DSN = this.DSN;
            obj.GDB = this.GDB;
            obj.LoginID = this.LoginID;
            obj.Psd = this.Psd;
            obj.MapPath = this.MapPath;

            obj.Aux1 = this.Aux1;
            obj.Aux2 = this.Aux2;
            obj.Aux3 = this.Aux3;
            return obj;
        }

        #region  从XML配置中读取配置信息
        /// <summary>
        /// 从xml配置中获取xmldoc的第一个tagName值，并继续其ds属性
        /// 若不存在则返回 null
        /// </summary>
        /// <param name="xmldoc"></param>
        /// <param name="tagName"></param>
        /// <returns></returns>
        public static DataSource XmlToDataSource(System.Xml.XmlDocument xmldoc, string tagName)
        {
            // A null or empty tagName returns null before the document is touched; a null xmldoc
            // would throw at the next call.
            if (string.IsNullOrEmpty(tagName))
                return null;
            // GetElementsByTagName matches the qualified name at any depth in document order, so a
            // prefixed name must match the prefix exactly as written in the document.
            var tagNames = xmldoc.GetElementsByTagName(tagName);
            if (tagNames.Count < 1)
                return null;
            DataSource ds = new DataSource();
            // Only the first matching element is read: the break ends the loop after one pass, so
            // later elements with the same tag are ignored.
            foreach (System.Xml.XmlElement item in tagNames)
            {

                // Each lookup takes index 0 of a list that may be empty; XmlNodeList yields null
                // there, so a missing child such as gis:Format makes InnerText throw instead of
                // keeping the empty default. The lookup also searches nested descendants, so the
                // first element with that name in document order is used, whatever its depth.
                ds.Format = item.GetElementsByTagName("gis:Format")[0].InnerText;
                ds.ConnectType = item.GetElementsByTagName("gis:ConnectType")[0].InnerText;
                ds.DSN = item.GetElementsByTagName("gis:DSN")[0].InnerText;
                ds.GDB = item.GetElementsByTagName("gis:GDB")[0].InnerText;
                ds.LoginID = item.GetElementsByTagName("gis:LoginID")[0].InnerText;
                ds.Psd = item.GetElementsByTagName("gis:Psd")[0].InnerText;
                ds.MapPath = item.GetElementsByTagName("gis:MapPath")[0].InnerText;
                ds.Aux1 = item.GetElementsByTagName("gis:Aux1")[0].InnerText;
                ds.Aux2 = item.GetElementsByTagName("gis:Aux2")[0].InnerText;
                ds.Aux3 = item.GetElementsByTagName("gis:Aux3")[0].InnerText;
                break;
            }

            return ds;
        }
        #endregion

    }
}
