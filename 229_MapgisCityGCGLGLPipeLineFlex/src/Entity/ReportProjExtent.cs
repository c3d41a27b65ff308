/*
 * Carries a project extent posted to savePipeProjExtent: geomID picks the row to update (blank or
 * "-1" for a new row), and geometry_CityIGSString is the stored text.
 */
using System.Runtime.Serialization;

namespace MapgisCity_GCGL_GL_PipeLine_Flex.Entity
{
    [DataContract()]
    public class ReportProjExtent
    {
        /// <summary>
        /// 范围ID
        /// </summary>
        [DataMember(Order = 1)]
        public string geomID;
       
        /// <summary>
        /// 范围
        /// </summary>
        [DataMember(Order = 2)]
        public string geometry_CityIGSString;

        /// <summary>
        /// JSON格式的范围
        /// </summary>
        [DataMember(Order = 3)]
        public string geometry_JsonString;
    }
}
