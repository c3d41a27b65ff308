/*
 * Pairs a ProjectInfo with its list of MapGisData items; the constructor stores both references as
 * given, and the parameterless one leaves both null.
 */
using System.Collections.Generic;

namespace CityServer.GISProject
{
    public class ProjectInfoDisplay
    {
        #region 字段

        /// <summary>
        /// 工程信息
        /// </summary>
        public ProjectInfo pojInfo;

        /// <summary>
        /// 标绘数据
        /// </summary>
        public List<MapGisData> gisData;
        #endregion

        #region 构造方法

        public ProjectInfoDisplay()
        { }

        public ProjectInfoDisplay(ProjectInfo ProjectInfo, List<MapGisData> gisDatas)
        {
            pojInfo = ProjectInfo;
            gisData = gisDatas;
        }

        #endregion
    }
}
