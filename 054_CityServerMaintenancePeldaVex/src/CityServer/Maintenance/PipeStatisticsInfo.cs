using System.Collections.Generic;

namespace CityServer.Maintenance
{
    /// <summary>
    /// Record for one road's drainage statistics. The constructor fills every string with "" and
    /// every number with 0, so readers of a freshly built record never meet null text or a null
    /// list.
    /// </summary>
    public class PipeStatisticsInfo
    {
        /// <summary>
        /// 表格名
        /// </summary>
        public List<pipeDetail> 道路信息;
        /// <summary>
        /// 标识（道路名称）
        /// </summary>
        public string 道路名称;

        /// <summary>
        /// 辅助（起点）
        /// </summary>
        public string 起点;

        /// <summary>
        /// 辅助（止点）
        /// </summary>
        public string 止点;

        /// <summary>
        /// 道路长度
        /// </summary>
        public double 道路长度;

        /// <summary>
        /// 各项明细总计(人工不用填写)
        /// </summary>
        public double 总计;
        
        /// <summary>
        ///附属设施==》检查井
        /// </summary>
        public int 检查井;

        /// <summary>
        /// 附属设施==》进水井
        /// </summary>
        public int 进水井;

        /// <summary>
        /// 备注
        /// </summary>
        public string 备注;

        /// <summary>
        /// Sets every field to its empty value, so a record serialized before any input carries
        /// blanks and zeros rather than nulls.
        /// </summary>
        public PipeStatisticsInfo()
        {
            //标识（道路名称）
            this.道路名称 = "";

            //辅助（起点）
            this.起点 = "";

            //辅助（止点）
            this.止点 = "";

            //道路长度
            this.道路长度 = 0;

            //各项明细总计(人工不用填写)
            this.总计 = 0;

            //附属设施==》检查井
            this.检查井 = 0;

            //附属设施==》进水井
            this.进水井 = 0;

            //备注
            this.备注 = "";
            // Starts with an empty list, so callers can add detail rows straight away without
            // checking for null.
            this.道路信息 = new List<pipeDetail>();
        }

    }
    /// <summary>
    /// One detail row under a road, keyed by drainage type, with four round-pipe and four
    /// box-culvert figures. The subtotal is a stored field that this class never computes from the
    /// others.
    /// </summary>
    public class pipeDetail
    {      

        /// <summary>
        /// 排水性质
        /// </summary>
        public string 排水性质;

        /// <summary>
        /// 管1
        /// </summary>
        public double 圆管1;
        
        /// <summary>
        /// 管2
        /// </summary>
        public double 圆管2;

        /// <summary>
        /// 管3
        /// </summary>
        public double 圆管3;

        /// <summary>
        /// 管4
        /// </summary>
        public double 圆管4;

        /// <summary>
        /// 沟1
        /// </summary>
        public double 方沟1;

        /// <summary>
        /// 沟2
        /// </summary>
        public double 方沟2;

        /// <summary>
        /// 沟3
        /// </summary>
        public double 方沟3;

        /// <summary>
        /// 沟4
        /// </summary>
        public double 方沟4;

        /// <summary>
        /// 小计
        /// </summary>
        public double 小计;

        /// <summary>
        /// 管道材质
        /// </summary>
        public string 管道材质;

        /// <summary>
        /// 建设年代
        /// </summary>
        public string 建设年代;

        /// <summary>
        /// Strings start as "" and numbers as 0, matching the parent record, so a partly filled row
        /// still has no nulls.
        /// </summary>
        public pipeDetail()
        {
            //排水性质
            this.排水性质 = "";
            //管1
            this.圆管1 = 0;

            //管2
            this.圆管2 = 0;

            //管3
            this.圆管3 = 0;

            //管4
            this.圆管4 = 0;

            //沟1
            this.方沟1 = 0;

            //沟2
            this.方沟2 = 0;

            //沟3
            this.方沟3 = 0;

            //沟4
            this.方沟4 = 0;

            //小计
            this.小计 = 0;

            //管道材质
            this.管道材质 = "";

            //建设年代
            this.建设年代 = "";
        }
    }
}
