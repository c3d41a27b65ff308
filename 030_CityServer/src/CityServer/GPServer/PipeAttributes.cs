using System.Data;
using System.Drawing;

namespace CityServer.GPServer
{
    // The pipes that the cross-section drawing (ProfileMapAnly: REST.ProfileMap, REST.CrossSection, REST.SurveyDrawing.svc) cuts and
    // draws, and that no part holds: written from GetIntersectPipeArray, which fills them from the
    // pipe's model string (GM: round, square, open drain, block of pipes), and from the drawing code
    // that reads them (the drawing picks the shape by the class's name).
    public class BasePipeAttribute
    {
        public int FCLSID;
        public string FCLSName;
        public int OID;
        /// <summary>The pipe's row in its attribute table (MA{FCLSID}).</summary>
        public DataRow attributeRow;
        public Color color;
        /// <summary>The pipe's axis: start and end as x, y, z.</summary>
        public double[] startPoint;
        public double[] endPoint;
        /// <summary>Where the axis crosses the section plane (in the section's frame).</summary>
        public double[] crossPoint;
        public double 起点地面高程;
        public double 终点地面高程;
        public double 地面标高;
        public double 管中心高程;
        public double 埋深;
        public string 埋设方式;
        public string 管线类型;
        public string 材质;
        public string 规格;
        /// <summary>
        /// The drawn outline's extent in the section; each shape widens it from these starting
        /// values, so they start empty (min above max).
        /// </summary>
        public double xmin = double.MaxValue;
        public double ymin = double.MaxValue;
        public double xmax = double.MinValue;
        public double ymax = double.MinValue;
    }

    public class CirclePipeAttribute : BasePipeAttribute
    {
        public double radius;
    }

    public class SquarePipeAttribute : BasePipeAttribute
    {
        public double startWidth;
        public double startHeight;
        public double endWidth;
        public double endHeight;
        public double thick;
    }

    public class OpenDrainAttribute : BasePipeAttribute
    {
        public double startWidth;
        public double startHeight;
        public double endWidth;
        public double endHeight;
        public double thick;
    }

    public class BlockPipeAttribute : BasePipeAttribute
    {
        public double width;
        public double height;
        /// <summary>The holes of the block (排管信息).</summary>
        public string holeInfo;
    }
}
