/*
 * Builds a coordinate transformation object from an XML parameter file. The file is loaded into an
 * XPathDocument, and the transType element under the transparams root picks one of three
 * transformation classes. That type's parameter elements are parsed into a parameter object and
 * passed to its constructor together with middleLine and ellipseType. The single-argument overload
 * only supplies the default file in the application folder. Callers must handle a null result,
 * which is returned whenever the file cannot be used.
 */
using System;
using System.Xml;
using System.Xml.XPath;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    /// 四参数转换类的工厂类
    /// </summary>
    public class CivCoorTrans
    {
        /// <summary>
        /// The constructor is protected, so instances are not created from outside and the class is
        /// used through its static methods.
        /// </summary>
        protected CivCoorTrans() { }
        /// <summary>
        /// 根据编码返回对应的转换实例
        /// </summary>
        /// <param name="identity"></param>
        /// <param name="xmlPath">转换参数配置文件</param>
        /// <returns></returns>
        public static CoorTransBase CreateCoorTransInstance(string identity, string xmlPath)
        {
            // Stays null unless a case below completes, so a missing root, an unknown transType or
            // any exception all end in a null return.
            CoorTransBase ctb = null;
            try
            {
                // DTDs are skipped and no XmlResolver is set, so the reader does not fetch
                // external resources while loading the file.
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.DtdProcessing = DtdProcessing.Ignore;
                settings.XmlResolver = null;
                XPathDocument xml;
                using (XmlReader reader = XmlReader.Create(xmlPath, settings))
                {
                    xml = new XPathDocument(reader);
                }
                XPathNavigator xpath = xml.CreateNavigator();
                // Selects the document element only when it is named transparams; any other root
                // gives null.
                XPathNavigator xp1 = xpath.SelectSingleNode("transparams");
                if (xp1 == null)
                    return ctb;
                //暂时先不考虑参数编码
                string transType = xp1.SelectSingleNode("transType").Value;
                // "1" builds a four-parameter transform, "5" a two-parameter shift and "4" the
                // combined seven- and four-parameter transform; any other value falls through with
                // ctb still null.
                switch (transType)
                {
                    case "1":
                        string mid = xp1.SelectSingleNode("middleLine").Value;
                        string ellipse = xp1.SelectSingleNode("ellipseType").Value;


                        FourParam fp = new FourParam();
                        // A missing element makes SelectSingleNode return null and .Value throw,
                        // which the catch turns into a null result; number parsing follows the
                        // current culture's decimal separator.
                        fp.x_off = Convert.ToDouble(xp1.SelectSingleNode("four_param/x_off").Value);
                        fp.y_off = Convert.ToDouble(xp1.SelectSingleNode("four_param/y_off").Value);
                        fp.angle = Convert.ToDouble(xp1.SelectSingleNode("four_param/angle").Value);
                        fp.m = Convert.ToDouble(xp1.SelectSingleNode("four_param/m").Value);

                        ctb = new FourParamCoorTrans(fp, double.Parse(mid), int.Parse(ellipse));
                        break;

                    case "5":
                        string mid5 = xp1.SelectSingleNode("middleLine").Value;
                        string ellipse5 = xp1.SelectSingleNode("ellipseType").Value;


                        TwoParam t2p = new TwoParam();
                        t2p.x_off = Convert.ToDouble(xp1.SelectSingleNode("two_param/x_off").Value);
                        t2p.y_off = Convert.ToDouble(xp1.SelectSingleNode("two_param/y_off").Value);


                        ctb = new TwoParamCoorTrans(t2p, double.Parse(mid5), int.Parse(ellipse5));
                        break;

                    case "4":
                        string mid4 = xp1.SelectSingleNode("middleLine").Value;
                        string ellipse4 = xp1.SelectSingleNode("ellipseType").Value;


                        SevenFourParam p = new SevenFourParam();
                        p.x_off7 = Convert.ToDouble(xp1.SelectSingleNode("seven_four/seven_x_off").Value);
                        p.y_off7 = Convert.ToDouble(xp1.SelectSingleNode("seven_four/seven_y_off").Value);
                        p.z_off7 = Convert.ToDouble(xp1.SelectSingleNode("seven_four/seven_z_off").Value);
                        // The seven-parameter rotation angles are stored in arcseconds and
                        // converted here to radians, e.g. 1 becomes 1·π/180/3600 ≈ 4.85e-6; the
                        // four-parameter angle below stays in arcseconds because FourParamTrans
                        // converts it itself.
                        p.x_angle7 = Convert.ToDouble(xp1.SelectSingleNode("seven_four/seven_x_angle").Value)
                                     * Math.PI / 180 / 60 / 60;
                        p.y_angle7 = Convert.ToDouble(xp1.SelectSingleNode("seven_four/seven_y_angle").Value)
                                     * Math.PI / 180 / 60 / 60;
                        p.z_angle7 = Convert.ToDouble(xp1.SelectSingleNode("seven_four/seven_z_angle").Value)
                                     * Math.PI / 180 / 60 / 60;
                        p.m7 = Convert.ToDouble(xp1.SelectSingleNode("seven_four/seven_m").Value);

                        p.x_off4 = Convert.ToDouble(xp1.SelectSingleNode("seven_four/four_x_off").Value);
                        p.y_off4 = Convert.ToDouble(xp1.SelectSingleNode("seven_four/four_y_off").Value);
                        p.angle4 = Convert.ToDouble(xp1.SelectSingleNode("seven_four/four_angle").Value);
                        p.m4 = Convert.ToDouble(xp1.SelectSingleNode("seven_four/four_m").Value);


                        ctb = new SevenFourParamCoorTrans(p, double.Parse(mid4), int.Parse(ellipse4));
                        break;
                }
            }
            catch { }
            return ctb;
        }
        /// <summary>
        /// 根据编码返回对应的转换实例
        /// </summary>
        /// <param name="identity"></param>
        /// <returns></returns>
        public static CoorTransBase CreateCoorTransInstance(string identity)
        {
            // BaseDirectory normally ends with a separator, so the file is expected directly in
            // the application's base folder.
            string xmlPath = AppDomain.CurrentDomain.BaseDirectory + "CoorTransParams.xml";
            return CreateCoorTransInstance(identity, xmlPath);
        }

    }
}
